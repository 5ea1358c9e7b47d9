/*
 * Serves investigation forms and their answers. GetQuestion and GetQuestionAnswer load a plan's
 * questions and the answer options for a list of question IDs. GetQuestionJosn combines the two
 * into nested JSON. GetAnswer returns a user's saved results as JSON. GetUserAnswer chains these
 * through GetUserResult to rebuild one submission. SaveAnswer and Del call stored procedures, and
 * QueryUserResult lists submissions limited by the current user's department rights.
 */
using COSystemLib;
using System.Data;
using System.Collections;
using System;
using System.Text;
using COSystemLib.Ado;
using COSystemLib.Base;

namespace TrainingManagerLib.Survey
{
    //调查表单
    public class Invest : BusinessBase
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public Invest()
            : base("CRM_InvestPlan")
        {
        }
        #region 调查表单数据
        /// <summary>
        /// 获取调查问题
        /// </summary>
        /// <param name="InvestID"></param>
        /// <returns></returns>
        public DataTable GetQuestion(long InvestID)
        {
            // Walks plan, item, question group and question. The Where tests Q columns, so items
            // or groups without a shown main question produce no rows despite the Left Joins. Rows
            // are ordered by item layer, group order, then question order.
            string Sql = @"Select
A.ID As PlanID,
A.PlanName,
B.InvestItemName,
C.QuestionGroupName,
C.InvestItemID,
C.QuestionGroupType,
C.ForwardGroupID,
C.DependenceGroupID,
C.NextGroupID,
C.OrderByID,
Q.*
 From CRM_InvestPlan A WITH(NOLOCK)
Left Join CRM_InvestItem B WITH(NOLOCK) On A.ID=B.InvestID
Left Join CRM_InvestQuestionGroup C WITH(NOLOCK) On B.ID=C.InvestItemID
Left Join CRM_InvestQuestion Q WITH(NOLOCK) On C.ID=Q.QuestionGroupID
Where A.ID=@InvestID And Q.IsShow=1 And Q.IsMainQuestion=1
Order By B.Layer,C.OrderByID,Q.QuestionOrder ";
            ParameterList pl = new ParameterList();
            pl.addParameter("@InvestID", SqlDbType.BigInt, 0, InvestID);
            DataTable dt = new DataTable();
            DataSource.Query(Sql, pl, dt);
            return dt;
        }

        /// <summary>
        /// 获取调查问题答案
        /// </summary>
        /// <param name="QID"></param>
        /// <returns></returns>
        public DataTable GetQuestionAnswer(String QID)
        {
            // QID is an ID list that PublicFuction.FormatIN turns into the IN list. Options come
            // out grouped by question, then in AnswerOrder.
            string Sql = "Select A.* From CRM_InvestAnswer A WITH(NOLOCK) Where A.QuestionID IN(" + PublicFuction.FormatIN(QID)+") Order By A.QuestionID, A.AnswerOrder " + "\n";
            DataTable dt = new DataTable();
            DataSource.Query(Sql, null, dt);
            return dt;
        }

        /// <summary>
        /// 获取回答
        /// </summary>
        /// <param name="SurveyID"></param>
        /// <returns></returns>
        public string GetAnswer(long SurveyID)
        {
            // Uses the signed-in user, so callers see only their own answers.
            return GetAnswer(SurveyID, SystemUsers.UserID);
        }

        /// <summary>
        /// 获取回答
        /// </summary>
        /// <param name="SurveyID"></param>
        /// <param name="UserID"></param>
        /// <returns></returns>
        public string GetAnswer(long SurveyID, long UserID)
        {
            // Links each TR_SurveyResult row for the survey and user to its CRM_InvestResult row
            // through RID. The result is serialized by Data2Json instead of being returned as a
            // table.
            string Sql = "Select\n" +
                "A.SurveyID,\n" +
                "A.ItemID,\n" +
                "R.*\n" +
                "From TR_SurveyResult A WITH(NOLOCK) \n" +
                "Inner Join CRM_InvestResult R WITH(NOLOCK) On A.RID=R.RID\n" +
                "Where A.SurveyID=@SurveyID And A.CreateUserID=@UserID \n";
            ParameterList pl = new ParameterList();
            pl.addParameter("@SurveyID", SqlDbType.BigInt, 0, SurveyID);
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, UserID);
            DataTable dt = new DataTable();
            DataSource.Query(Sql, pl, dt);
            return PublicFunction.Data2Json(dt);
        }

        /// <summary>
        /// 获取调查问题列表
        /// </summary>
        /// <param name="InvestID"></param>
        /// <returns></returns>
        public string GetQuestionJosn(long InvestID)
        {
            DataTable Table = GetQuestion(InvestID);
            // Table2Str collects the ID column of the question rows, so only those questions'
            // options are loaded.
            DataTable Answer = GetQuestionAnswer(PublicFunction.Table2Str(Table, "ID"));
            // The answer table goes in under the name "Answer", with the template "QuestionID={0}"
            // and the key column "ID". Options are therefore paired with questions by matching
            // QuestionID to each question's ID.
            return PublicFunction.Data2Json(Table, Answer, "Answer", "QuestionID={0}", "ID");
        }

        /// <summary>
        /// 保存答案
        /// </summary>
        /// <param name="ht"></param>
        /// <returns></returns>
        public ReturnCode SaveAnswer(Hashtable ht)
        {
            // @UserID is added only when absent, so a caller-supplied user takes precedence over
            // the signed-in user.
            if (ht["@UserID"]==null) ht.Add("@UserID", SystemUsers.UserID);
            ParameterList pl = PublicFunction.Hashtable2Pl(ht);
            DataTable Table = new DataTable();
            ReturnCode c = DataSource.RunProc("TR_Survey_Answer", pl, Table);
            // Data2Code both updates c by reference and returns a code, and that return value is
            // what the caller gets.
            c = PublicFunction.Data2Code(Table, ref c);
            return c;
        }
        
        #endregion

        #region 调查管理
        /// <summary>
        /// 查询
        /// </summary>
        /// <param name="Condition"></param>
        /// <returns></returns>
        public DataTable QueryUserResult(String Condition)
        {
            // The join to System_UserDepartmentRight on the current @UserID limits results to
            // users in departments that this user has a rights row for.
            String Sql =
                @"Select 
A.*,
S.Title,
U.UserName,
D.AncestorName,
D.DepartmentName
From TR_SurveyUserResult A WITH(NOLOCK)
Inner Join TR_Survey S WITH(NOLOCK) ON A.SurveyID=S.ID
Inner Join System_Users U WITH(NOLOCK) On A.UserID=U.UserID
Inner Join System_Department D WITH(NOLOCK) On U.DepartmentID=D.DepartmentID
Inner Join System_UserDepartmentRight DR WITH(NOLOCK) ON DR.UserID=@UserID And DR.DepartmentID=D.DepartmentID 
Where 1=1 ";
            // A non-empty Condition must begin with " And" because it follows "Where 1=1 ".
            if (!String.IsNullOrEmpty(Condition))
            {
                Sql = Sql + Condition;
            }
            // Newest submissions come first.
            Sql += " Order By A.CreateTime Desc";
            ParameterList pl = new ParameterList();
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            DataTable Table = new DataTable();
            DataSource.Query(Sql, pl, Table);
            return Table;
        }

        /// <summary>
        /// 删除调查结果
        /// </summary>
        /// <param name="CID"></param>
        /// <returns></returns>
        public ReturnCode Del(String CID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            // CID goes to TR_Survey_DelResult as a single varchar(8000) value, together with the
            // current user's ID.
            pl.addParameter("@CID", SqlDbType.VarChar, 8000, CID);
            DataTable Table = new DataTable();
            ReturnCode c = DataSource.RunProc("TR_Survey_DelResult", pl, Table);
            PublicFunction.Data2Code(Table, ref c);
            return c;
        }

        /// <summary>
        /// 获取用户结果
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public DataTable GetUserResult(long ID)
        {
            // Also returns S.InvestID, which GetUserAnswer needs to load the right question set.
            string Sql = @"Select 
A.*,
S.Title,S.InvestID 
From TR_SurveyUserResult A WITH(NOLOCK) 
Inner Join TR_Survey S WITH(NOLOCK) ON A.SurveyID=S.ID
Where A.ID=@ID ";
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.BigInt, 0, ID);
            DataTable Table = new DataTable();
            DataSource.Query(Sql, pl, Table);
            return Table;
        }

        /// <summary>
        /// 获取用户答案
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public string GetUserAnswer(long ID)
        {
            DataTable Table = GetUserResult(ID);
            long InvestID = 0;
            long UserID = 0;
            long SurveyID = 0;
            // If no row matches, InvestID, UserID and SurveyID stay 0, and the nested lookups run
            // with those zeros.
            if (Table.Rows.Count > 0)
            {
                DataRow Row = Table.Rows[0];
                InvestID = PublicFuction.CNullToInt64(Row["InvestID"]);
                UserID = PublicFuction.CNullToInt64(Row["UserID"]);
                SurveyID = PublicFuction.CNullToInt64(Row["SurveyID"]);
            }

            StringBuilder Sb = new StringBuilder();
            // Produces a parenthesized JavaScript-style literal with unquoted keys, not strict
            // JSON: "({Rows:<questions>,\nAnswer:<answers>})".
            Sb.Append("({Rows:" + new Invest().GetQuestionJosn(InvestID) + ",\n");
            Sb.Append("Answer:" + new Invest().GetAnswer(SurveyID, UserID) + "})");
            return Sb.ToString();
        }
        #endregion
    }
}
