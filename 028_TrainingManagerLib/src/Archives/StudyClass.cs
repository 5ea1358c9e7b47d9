/*
 * Handles study-class archives: querying classes, results and report lists, adding and deleting
 * score rows, listing a task's lessons, and saving evaluations. Procedure calls take a caller
 * hashtable plus the current user's ID. SaveUserScore instead parses a delimited save string and
 * sends one batch of Update statements. UserScore loads the score rows that SaveUserScore later
 * updates by ID.
 */
using System;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using System.Data;
using System.Data.SqlClient;
using COSystemLib;
using COSystemLib.Base;
using COSystemLib.Ado;


namespace TrainingManagerLib.Archives
{
    public class StudyClass : BusinessBase
    {
        public StudyClass()
            : base("TR_Archives_StudyClass")
        {
        }

        #region 查询
        public DataTable Query(System.Collections.Hashtable ht)
        {
            ParameterList pl = PublicFunction.Hashtable2Pl(ht);
            DataTable Table = new DataTable();
            // The same pattern is used by every hashtable method in this class: build parameters
            // from ht, add the current user's ID, then run a procedure that fills a fresh
            // DataTable.
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            DataSource.RunProc("TR_Archives_StudyClass_Query", pl, Table);
            return Table;
        }

        public DataTable Query(String Condition)
        {
            String Sql = @"Select A.* From TR_Archives_StudyClass A WITH(NOLOCK) Where 1=1 ";
            // Condition is joined after "Where 1=1 " and must start with " And". Null or empty
            // returns every class.
            Sql += Condition;

            DataTable Table = new DataTable();
            DataSource.Query(Sql, null, Table);
            return Table;
        }

        /// <summary>
        /// 结果查询
        /// </summary>
        /// <param name="ht"></param>
        /// <returns></returns>
        public DataTable QueryResult(System.Collections.Hashtable ht)
        {
            ParameterList pl = PublicFunction.Hashtable2Pl(ht);
            DataTable Table = new DataTable();
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            DataSource.RunProc("TR_Archives_StudyClass_Result_Query", pl, Table);
            return Table;
        }

        /// <summary>
        /// 获取课程信息报表统计
        /// </summary>
        /// <param name="ht"></param>
        /// <returns></returns>
        public DataTable ReportArchivesList(System.Collections.Hashtable ht)
        {
            ParameterList pl = PublicFunction.Hashtable2Pl(ht);
            pl.addParameter("@UserID", SqlDbType.Int, 0, SystemUsers.UserID);

            DataTable Table = new DataTable();
            DataSource.RunProc("TR_Archives_Archives_List", pl, Table);
            return Table;
        }

        /// <summary>
        /// 添加用户
        /// </summary>
        /// <param name="ht"></param>
        /// <returns></returns>
        public ReturnCode AddUser(System.Collections.Hashtable ht)
        {
            ParameterList pl = PublicFunction.Hashtable2Pl(ht);
            pl.addParameter("@UserID", SqlDbType.Int, 0, SystemUsers.UserID);

            DataTable Table = new DataTable();
            // The code from RunProc is passed by reference, with the procedure's result table, to
            // PublicFunction.Data2Code before it is returned.
            ReturnCode c = DataSource.RunProc("TR_Archives_StudyClass_Result_AddUser", pl, Table);
            PublicFunction.Data2Code(Table, ref c);
            return c;
        }

        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="UID"></param>
        /// <returns></returns>
        public ReturnCode DelUser(String UID)
        {
            StringBuilder Sb = new StringBuilder();
            // UID is an ID list that PublicFuction.FormatIN turns into the IN list. The rows
            // deleted are TR_Archives_Lesson_UserScore score rows, matched on their own ID.
            Sb.Append("Delete  TR_Archives_Lesson_UserScore Where ID IN (" + PublicFuction.FormatIN(UID) + ") ");
            ReturnCode c= DataSource.Execute(Sb.ToString(), null);
            return c;
        }
        #endregion

        #region 课件结果
        public DataTable GetLesson(Int32 TaskID)
        {
            // Returns the lessons of one task in ID order. TaskID is bound as a parameter.
            String Sql = @"Select A.* From TR_Archives_Lesson A WITH(NOLOCK) Where A.TaskID=@TaskID Order By A.ID ";
            ParameterList pl = new ParameterList();
            pl.addParameter("@TaskID", SqlDbType.Int, 0, TaskID);
            DataTable Table = new DataTable();
            DataSource.Query(Sql, pl, Table);
            return Table;
        }

        /// <summary>
        /// 获取课件得分明细
        /// </summary>
        /// <param name="ht"></param>
        /// <returns></returns>
        public DataTable UserScore(System.Collections.Hashtable ht)
        {
            ParameterList pl = PublicFunction.Hashtable2Pl(ht);
            pl.addParameter("@UserID", SqlDbType.Int, 0, SystemUsers.UserID);
            DataTable Table = new DataTable();
            DataSource.RunProc("TR_Archives_StudyClass_Result_LoadUser", pl, Table);
            return Table;
        }
        /// <summary>
        /// 保存评定结果
        /// </summary>
        /// <returns></returns>
        public ReturnCode SaveUserScore(String SaveString)
        {
            // SaveString holds one record per segment, split on PublicFunction.ars. Each segment
            // is parsed by Str2HashTable into field names and values.
            String[] Rows = SaveString.Split(PublicFunction.ars);
            StringBuilder Sb = new StringBuilder();
            for (int i = 0, j = Rows.Length; i < j; i++)
            {
                System.Collections.Hashtable Row = PublicFunction.Str2HashTable(Rows[i]);
                // Segments without an ID are skipped, and each remaining one becomes one Update.
                // For example, a segment with ID=5 and another without an ID give a single "Update
                // ... Where ID=5".
                if (Row["ID"] != null)
                {
                    // CheckType and Satisfaction pass through CNullToInt and ID through
                    // CNullToInt64. Remark goes through CStrToSqlStr and is placed inside quotes.
                    // The updater is the current user, and UpdateTime is the server's GetDate().
                    Sb.AppendLine(String.Format(@"Update TR_Archives_Lesson_UserScore 
                    Set 
                    CheckType={0},
                    Satisfaction={1},
                    Remark='{2}',
                   UpdateUserID={3},UpdateTime=GetDate() 
                   Where ID={4} ", PublicFuction.CNullToInt(Row["CheckType"]),
                        PublicFuction.CNullToInt(Row["Satisfaction"]),
                        PublicFuction.CStrToSqlStr(Row["Remark"].ToString()), SystemUsers.UserID, PublicFuction.CNullToInt64(Row["ID"])));
                }
            }
            // All collected Updates run together in this one Execute call.
            ReturnCode c = DataSource.Execute(Sb.ToString(), null);
            return c;
        }
        #endregion
    }
}
