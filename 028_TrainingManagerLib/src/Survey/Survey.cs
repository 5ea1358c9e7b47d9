/*
 * Manages questionnaires in TR_Survey: listing with computed status labels, a per-user "my
 * surveys" view, saving through a stored procedure, editing through a generated update, and
 * deletion. Del first calls IsExistsResult and refuses to delete a survey that already has
 * answers. Both list queries take a raw filter fragment that the caller supplies.
 */
using COSystemLib;
using System.Data;
using System.Collections;
using System;
using COSystemLib.Ado;
using COSystemLib.Base;

namespace TrainingManagerLib.Survey
{
    //问卷调查
    public class Survey : BusinessBase
    {
        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        public Survey()
            : base("TR_Survey")
        {
        }
        #endregion

        #region 问卷管理

        /// <summary>
        /// 获取指定
        /// </summary>
        /// <param name="SurveyID"></param>
        /// <returns></returns>
        public DataTable Get(long SurveyID)
        {
            // For SurveyID 42, the SQL ends "Where 1=1  And A.ID=42 Order By A.ID Desc".
            return Query(" And A.ID=" + SurveyID);
        }
       
        /// <summary>
        /// 查询
        /// </summary>
        /// <param name="Condition"></param>
        /// <returns></returns>
        public DataTable Query(String Condition)
        {
            // SurveyStatus is computed from BeginDate and EndDate against the server time. A NULL
            // date makes its comparison false, so it falls to the Else label. StatusName gives one
            // label for Status=1 and the other for any other value, including NULL.
            String Sql =
                @"Select 
A.*,
Case 
When A.BeginDate>GetDate() Then '未开始' When A.EndDate<GetDate() Then '已结束' Else '进行中' End As SurveyStatus, Case 
When A.Status=1 Then '启用'
Else '停用' End As StatusName,
U.UserName As CreateUserName
From TR_Survey A WITH(NOLOCK) 
Left Join System_Users U WITH(NOLOCK) On A.CreateUserID=U.UserID 
Where 1=1 ";
            // Condition must start with " And". An empty or null value lists every survey, newest
            // ID first.
            Sql = Sql + Condition;
            Sql += " Order By A.ID Desc ";

            DataTable dt = new DataTable();
            DataSource.Query(Sql, null, dt);
            return dt;
        }

        /// <summary>
        /// 查询,我的问卷
        /// </summary>
        /// <param name="Condition"></param>
        /// <returns></returns>
        public DataTable MySurvey(String Condition)
        {
            // The Left Join to the current user's TR_SurveyUserResult rows leaves FinishTime NULL
            // for surveys the user has not answered. It also repeats a survey once per matching
            // result row.
            String Sql =
                @"Select 
A.*,
Case 
When A.BeginDate>GetDate() Then '未开始' When A.EndDate<GetDate() Then '已结束' Else '进行中' End As SurveyStatus, Case 
When A.Status=1 Then '启用'
Else '停用' End As StatusName,
U.UserName As CreateUserName,
 R.CreateTime As FinishTime From TR_Survey A WITH(NOLOCK) 
Left Join System_Users U WITH(NOLOCK)  On A.CreateUserID=U.UserID 
Left Join TR_SurveyUserResult R WITH(NOLOCK) On A.ID=R.SurveyID And R.UserID=" + SystemUsers.UserID + @" 
Where 1=1 
";
            Sql = Sql + Condition;
            Sql += " Order By A.ID Desc ";

            DataTable dt = new DataTable();
            DataSource.Query(Sql, null, dt);
            return dt;
        }

        /// <summary>
        /// 删除问卷
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public ReturnCode Del(long ID)
        {
            ReturnCode R = new ReturnCode();
            //判断问卷是否已经有内容，如果有则不允许删除
            if (IsExistsResult(ID))
            {
                R.Code = -100;
                R.Summary = "已经存在调查内容不能删除！";
                return R;
            }
            // One batch deletes the survey's items first, then the survey itself, both bound to
            // the same @SurveyID.
            String Sql = "Delete TR_SurveyItem Where SurveyID=@SurveyID \n Delete TR_Survey Where ID=@SurveyID \n";
            ParameterList Pl = new ParameterList();
            Pl.addParameter("@SurveyID", SqlDbType.BigInt, 0, ID);
            return DataSource.Execute(Sql, Pl);
        }

        /// <summary>
        /// 保存问卷
        /// </summary>
        /// <param name="ht"></param>
        /// <returns></returns>
        public ReturnCode Save(Hashtable ht)
        {
            // The signed-in user is used only when the caller has not supplied @UserID.
            if (ht["@UserID"] == null)
            {
                ht.Add("@UserID", SystemUsers.UserID);
            }
            ParameterList pl = PublicFunction.Hashtable2Pl(ht);
            DataTable Table = new DataTable();
            ReturnCode c = DataSource.RunProc("TR_Survey_SurveySave", pl, Table);
            c = PublicFunction.Data2Code(Table, ref c);
            return c;
        }

        /// <summary>
        /// 编辑问卷
        /// </summary>
        /// <param name="ht"></param>
        /// <param name="ID"></param>
        /// <returns></returns>
        public ReturnCode Edit(Hashtable ht, long ID)
        {
            // Hashtable.Add throws on an existing key, so ht must not already contain UpdateUserID
            // or UpdateTime.
            ht.Add("UpdateUserID", SystemUsers.UserID);
            ht.Add("UpdateTime", "GetDate()");
            String Sql = PublicFunction.GetUpdateSql(ht, "TR_Survey", ID);
            return DataSource.Execute(Sql, null);
        }

       
        /// <summary>
        /// 获取问卷项目
        /// </summary>
        /// <returns></returns>
        public DataTable GetSurveyItem(long SurveyID)
        {
            String Sql =
@"Select 
A.* 
From TR_SurveyItem A WITH(NOLOCK) 
Where A.SurveyID=@SurveyID
Order By A.OrderID
";
            ParameterList pl = new ParameterList();
            pl.addParameter("@SurveyID", SqlDbType.BigInt, 0, SurveyID);
            DataTable dt = new DataTable();
            DataSource.Query(Sql, pl, dt);
            return dt;
        }

        public bool IsExistsResult(long SurveyID)
        {
            // "Top 1 1" stops at the first matching result, so only existence is checked. Any row
            // means true.
            String Sql = "Select Top 1 1 From TR_SurveyResult WITH(NOLOCK)  Where SurveyID=@SurveyID";
            ParameterList pl = new ParameterList();
            pl.addParameter("@SurveyID", SqlDbType.BigInt, 8, SurveyID);
            DataTable Table = new DataTable();
            ReturnCode c = DataSource.Query(Sql, pl, Table);
            return Table.Rows.Count > 0;
        }
        #endregion
    }
}
