/*
 * Reads and writes rows of CRM_InvestAnswer by building SQL text. Insert and Update turn a
 * Hashtable of column names and values into one statement, the two Delete methods remove rows by
 * ID, and the GetByQuery methods page rows with row_number under a caller-supplied filter and
 * ordering. The filters are raw SQL fragments appended after WHERE 1=1, so they must start with
 * AND and may refer to the table as alias a. GetLinkDetail is the only parameterized query,
 * listing the results recorded for one question and answer pair.
 */
using System;
using System.Linq;
using System.Text;
using COSystemLib.Base;
using System.Data;

namespace WyglClass.Invest
{
    /// <summary>
    /// Keeps no state between calls; each method builds and runs its own SQL through
    /// COSystemLib.DataSource.
    /// </summary>
    public class InvestAnswer
    {
        /// <summary>
        /// 新增调查问卷
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public COSystemLib.Base.ReturnCode Insert(System.Collections.Hashtable ht, out long id)
        {
            // Columns and values are appended in the same pass over the hashtable, so they line up
            // even though Hashtable order is not defined; for example, {X:"a", Y:""} can give
            // ([X],[Y]) values ('a',Null). Empty-string values become NULL, and a null value makes
            // ToString throw.
            System.Collections.IDictionaryEnumerator ide = ht.GetEnumerator();
            StringBuilder sbSql = new StringBuilder();
            StringBuilder sbField = new StringBuilder();
            StringBuilder sbValue = new StringBuilder();
            //遍历HT取的字段和值
            while (ide.MoveNext())
            {
                sbField.Append("[" + PublicFuction.CStrToSqlStr(ide.Key.ToString()).Replace(" ", "") + "],");
                if (!ide.Value.ToString().Equals(""))
                {
                    sbValue.Append("'" + PublicFuction.CStrToSqlStr(ide.Value.ToString()) + "',");
                }
                else
                {
                    sbValue.Append("Null,");
                }
            }
            //拼接SQL
            if (sbField.Length > 0)
            {
                sbSql.AppendLine("Insert into CRM_InvestAnswer ");
                sbSql.AppendLine("(");
                // Substring drops the trailing comma left by the loop; it runs only when at least
                // one field exists, so Length - 1 is never negative.
                sbSql.AppendLine(sbField.ToString().Substring(0, sbField.ToString().Length - 1));
                sbSql.AppendLine(")");
                sbSql.AppendLine("values");
                sbSql.AppendLine("(");
                sbSql.AppendLine(sbValue.ToString().Substring(0, sbValue.ToString().Length - 1));
                sbSql.AppendLine(")");
                // SCOPE_IDENTITY in the same batch returns the identity created by this insert,
                // which comes back as the single result row.
                sbSql.AppendLine("select SCOPE_IDENTITY()");
            }

            //执行保存
            DataTable dt = new DataTable();
            ReturnCode rc=COSystemLib.DataSource.Query(sbSql.ToString(), null,dt);
            // id falls back to 0 when no row comes back, so check rc for the actual outcome.
            id = dt.Rows.Count > 0 ? PublicFuction.CNullToInt64(dt.Rows[0][0]) : 0;
            return rc;
        }
        /// <summary>
        /// 更新调查问卷
        /// </summary>
        /// <returns></returns>
        public COSystemLib.Base.ReturnCode Update(System.Collections.Hashtable ht,long id)
        {
            StringBuilder sbSql = new StringBuilder();
            System.Collections.IDictionaryEnumerator ide = ht.GetEnumerator();
            //遍历HT取的字段和值
            sbSql.AppendLine("Update CRM_InvestAnswer Set");
            // count only flags the first pair: it moves from 1 to 2 once, so every later pair gets
            // a leading comma, giving Set [A]='x',[B]=Null.
            int count = 1;
            while (ide.MoveNext())
            {
                if (count > 1)
                {
                    sbSql.Append(",");
                }
                else
                {
                    count++;
                }
                sbSql.Append("[" + ide.Key.ToString() + "]=");
                // A value that is blank after trimming is written as NULL; other values keep their
                // original spacing and have single quotes doubled.
                if (!"".Equals(ide.Value.ToString().Trim()))
                {
                    sbSql.Append("'" + ide.Value.ToString().Replace("'", "''") + "'");
                }
                else
                {
                    sbSql.Append("Null");
                }
            }
            string strSQL = string.Empty;

            if (sbSql.Length > 0)
                sbSql.AppendLine(" where ID=" + id);

            //执行更新
            COSystemLib.Base.ReturnCode rc = COSystemLib.DataSource.Execute(sbSql.ToString(), null);
            return rc;
        }
        /// <summary>
        /// 删除调查问卷
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public COSystemLib.Base.ReturnCode Delete(string ids)
        {
            COSystemLib.Base.ReturnCode rc = new COSystemLib.Base.ReturnCode();
            StringBuilder sbIds = new StringBuilder();
            // Every item must parse as a long after trimming spaces and single quotes, so "'3', 5"
            // becomes in(3,5). The first bad item returns Code -100 and nothing is deleted, and a
            // null or empty ids yields one empty item that fails the same way.
            foreach (string item in (ids ?? "").Split(','))
            {
                long lngID;
                if (!long.TryParse(item.Trim().Trim('\''), out lngID))
                {
                    rc.Code = -100;
                    rc.Summary = "无效的ID：" + item;
                    return rc;
                }
                if (sbIds.Length > 0)
                {
                    sbIds.Append(",");
                }
                sbIds.Append(lngID);
            }
            rc = COSystemLib.DataSource.Execute("Delete from CRM_InvestAnswer where id in(" + sbIds.ToString() + ")", null);
            return rc;
        }
        /// <summary>
        /// 删除调查问卷
        /// </summary>
        /// <returns></returns>
        public COSystemLib.Base.ReturnCode Delete(long id)
        {
            COSystemLib.Base.ReturnCode rc = new COSystemLib.Base.ReturnCode();
            rc = COSystemLib.DataSource.Execute("Delete from CRM_InvestAnswer where id =" + id, null);
            return rc;
        }
        /// <summary>
        /// 根据条件查询调查问卷
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="currentPage"></param>
        /// <param name="condition"></param>
        /// <returns></returns>
        public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // orderby is raw SQL placed in the OVER clause, so it must name columns of
            // CRM_InvestAnswer, reachable through alias a.
            orderby = string.IsNullOrEmpty(orderby) ? "A.ID desc" : orderby;

            StringBuilder sbSql = new StringBuilder();
            sbSql.AppendLine("select * from ");
            sbSql.AppendLine("(");
            sbSql.AppendLine("	    select row_number()over (order by " + orderby + ") rowIndex,");
            sbSql.AppendLine("         a.*");
            sbSql.AppendLine("     from CRM_InvestAnswer a");
            sbSql.AppendLine("     where 1=1 " + condition);
            sbSql.AppendLine(") mail");
            // currentPage is zero-based: pageSize 10 and currentPage 2 select rowIndex 21 through
            // 30.
            sbSql.AppendLine("where mail.rowIndex between " + ((pageSize) * currentPage + 1) + " and  " + (pageSize) * (currentPage + 1));
            
            sbSql.AppendLine("");
            // The second statement counts every matching row regardless of paging and is read from
            // the second result table into totalCount; condition appears in both statements, so it
            // must be valid in each.
            sbSql.AppendLine("select COUNT(*) from CRM_InvestAnswer a where 1=1 " + condition);

            DataSet ds = new DataSet();
            COSystemLib.DataSource.Query(sbSql.ToString(), ds);
            totalCount = COSystemLib.Base.PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);

            return ds.Tables[0];
        }
        /// <summary>
        /// 根据条件查询调查问卷
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="currentPage"></param>
        /// <param name="condition"></param>
        /// <returns></returns>
        public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby)
        {
            // Runs the same paging query as the overload above without the count statement, so
            // only the page table is returned.
            orderby = string.IsNullOrEmpty(orderby) ? "A.ID desc" : orderby;

            StringBuilder sbSql = new StringBuilder();
            sbSql.AppendLine("select * from ");
            sbSql.AppendLine("(");
            sbSql.AppendLine("	    select row_number()over (order by " + orderby + ") rowIndex,");
            sbSql.AppendLine("         a.*");
            sbSql.AppendLine("     from CRM_InvestAnswer a");
            sbSql.AppendLine("     where 1=1 " + condition);
            sbSql.AppendLine(") mail");
            sbSql.AppendLine("where mail.rowIndex between " + ((pageSize) * currentPage + 1) + " and  " + (pageSize) * (currentPage + 1));

            sbSql.AppendLine("");

            DataSet ds = new DataSet();
            COSystemLib.DataSource.Query(sbSql.ToString(), ds);

            return ds.Tables[0];
        }
        /// <summary>
        /// 根据条件查询调查问卷条数
        /// </summary>
        /// <param name="condition"></param>
        /// <returns></returns>
        public int GetByQueryCount(string condition)
        {
            StringBuilder sbSql = new StringBuilder();
            // Uses the same alias a as the paging queries, so one condition string works unchanged
            // in both.
            sbSql.AppendLine("select COUNT(*) from CRM_InvestAnswer a where 1=1 " + condition);

            DataSet ds = new DataSet();
            COSystemLib.DataSource.Query(sbSql.ToString(), ds);
           return COSystemLib.Base.PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);

        }
        /// <summary>
        /// 查询单条调查问卷
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public DataTable Get(long id)
        {
            StringBuilder sbSql = new StringBuilder();
            sbSql.AppendLine("select a.* from CRM_InvestAnswer a ");
            // Returns an empty table when no row has this ID.
            sbSql.AppendLine("where a.Id=" + id);
            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(sbSql.ToString(), null, dt);
            return dt;
        }
        
        /// <summary>
        /// 查询问卷关联情况
        /// </summary>
        /// <param name="QuestionID"></param>
        /// <param name="AnswerID"></param>
        /// <returns></returns>
        public DataTable GetLinkDetail(string QuestionID, string AnswerID)
        {
            // The LEFT JOINs keep every result row even when its user, department, question or
            // answer is missing, leaving those columns NULL. ISNULL stops FullName from turning
            // NULL when one side is absent; for example, department "Sales" with no user gives
            // "Sales->". A.RowID is matched against System_Users.UserID.
            string strSQL = @"SELECT ISNULL(C.AncestorName,'')+'->'+ISNULL(B.UserName,'') AS FullName,D.QuestionName,E.AnswerName,A.AnswerValue
                        FROM CRM_InvestResult A
                        LEFT JOIN System_Users B ON A.RowID=B.UserID
                        LEFT JOIN System_Department C ON B.DepartmentID=C.DepartmentID
                        LEFT JOIN CRM_InvestQuestion D ON A.QuestionID=D.ID
                        LEFT JOIN CRM_InvestAnswer E ON A.QuestionID=E.QuestionID AND A.AnswerID=E.ID
                        WHERE A.QuestionID=@QuestionID AND A.AnswerID=@AnswerID";

            // Both IDs are sent as VarChar(50) parameters and compared with the result's
            // QuestionID and AnswerID columns.
            ParameterList pl = new ParameterList();
            pl.addParameter("@QuestionID", SqlDbType.VarChar, 50, QuestionID);
            pl.addParameter("@AnswerID", SqlDbType.VarChar, 50, AnswerID);
            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(strSQL, pl, dt);
            return dt;
        }
    }
}
