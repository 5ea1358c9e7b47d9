/*
 * Stores and reads sales tracking records in Sales_SalesTrack and its four child tables, and runs
 * a paged query over customer tracks. Insert and Update build SQL from a Hashtable of column name
 * to value, turning empty values into NULL. Delete turns the id text into validated integers, then
 * removes child rows before the parent rows in one batch. The paged queries number rows over a
 * caller-given order and append caller-given condition text after "where 1=1", so that text must
 * begin with an operator such as "and". Reads and saves of the child data go through stored
 * procedures with typed parameters.
 */
using System;
using System.Text;
using System.Data;
using System.Web;
using COSystemLib;
using COSystemLib.Base;
namespace ObteLix.Sales.SalesTrack
{
    public class SalesTrack
	{
        /// <summary>
        /// 插入
        /// </summary>
        /// <param name="id">出参，新添记录Id</param>
        public ReturnCode Insert(System.Collections.Hashtable ht, out long id)
        {            
            // Hashtable order is not fixed, but columns and values are appended in the same loop,
            // so each value stays aligned with its column.
            System.Collections.IDictionaryEnumerator em = ht.GetEnumerator();
            System.Text.StringBuilder strSql = new System.Text.StringBuilder();
            System.Text.StringBuilder strSqlField = new System.Text.StringBuilder();
            System.Text.StringBuilder strSqlValue = new System.Text.StringBuilder();
            while (em.MoveNext())
            {
                // Column names are bracket-quoted with spaces removed and ']' doubled. An
                // empty-string value becomes NULL; any other value becomes a quoted literal.
                strSqlField.Append("[" + PublicFuction.CStrToSqlStr(em.Key.ToString()).Replace(" ", "").Replace("]", "]]") + "],");
                if (!em.Value.ToString().Equals(""))
                    strSqlValue.Append("'" + PublicFuction.CStrToSqlStr(em.Value.ToString()) + "',");
                else
                    strSqlValue.Append("Null,");
            }
            // An empty Hashtable leaves the SQL text empty, and id then becomes 0 unless a row
            // comes back.
            if (strSqlField.Length > 0)
            {
                strSql.AppendLine("Insert into Sales_SalesTrack ");
                strSql.AppendLine("(");
                // Substring drops the trailing comma left by the loop; e.g. "[A],[B]," becomes
                // "[A],[B]".
                strSql.AppendLine(strSqlField.ToString().Substring(0,strSqlField.ToString().Length-1));
                strSql.AppendLine(")");
                strSql.AppendLine("values");
                strSql.AppendLine("(");
                strSql.AppendLine(strSqlValue.ToString().Substring(0,strSqlValue.ToString().Length-1));
                strSql.AppendLine(")");
                // SCOPE_IDENTITY in the same batch returns the identity created by this insert,
                // which the query reads back as the new id.
                strSql.AppendLine("select SCOPE_IDENTITY()");
            }
            DataTable dataTable = new DataTable();
            ReturnCode returnCode = DataSource.Query(strSql.ToString(), null, dataTable);
            // id is 0 when the query returns no rows.
            id = dataTable.Rows.Count > 0 ? PublicFuction.CNullToInt64(dataTable.Rows[0][0]) : 0;
            return returnCode;
        }
        public ReturnCode Update(System.Collections.Hashtable ht, long id)
        {
            StringBuilder strSql = new StringBuilder();
            System.Collections.IDictionaryEnumerator em = ht.GetEnumerator();
            strSql.AppendLine("Update Sales_SalesTrack Set");
            // log only decides the separator: the first pair gets no comma and every later pair is
            // prefixed with one. Example {A:"x", B:""} gives [A]='x',[B]=Null.
            int log = 1;
            while (em.MoveNext())
            {
                if (log > 1)
                    strSql.Append(",");
                else
                    log++;
                strSql.Append("[" + em.Key.ToString().Replace("]", "]]") + "]=");
                // Unlike Insert, the value is trimmed before the emptiness test, so a
                // whitespace-only value becomes NULL. Quotes are doubled here rather than passed
                // through CStrToSqlStr.
                if (!em.Value.ToString().Trim().Equals(""))
                    strSql.Append("'" + em.Value.ToString().Replace("'", "''") + "'");
                else
                    strSql.Append("Null");
            }
            string where = string.Empty;
            // The header line is always appended first, so the length is never 0 and the where
            // clause is always added.
            if (strSql.Length > 0)
                strSql.AppendLine(" where ID=" + id);

            ReturnCode returnCode = DataSource.Execute(strSql.ToString(), null);
            return returnCode;
        }
        public ReturnCode Delete(string ids)
        {
            ReturnCode returnCode = new ReturnCode();
            // Runs before any SQL is built, so only parsed integers reach the IN lists.
            ids = ToIdList(ids);
            StringBuilder strSql = new StringBuilder();
            // Child tables are cleared before Sales_SalesTrack, all in one batch.
            strSql.AppendLine("Delete from Sales_SalesTrackTeams where TrackID In(select ID from Sales_SalesTrack where id in(" + ids + ")  )");
            strSql.AppendLine("Delete from Sales_SalesTrackConfigs where TrackID In(select ID from Sales_SalesTrack where id in(" + ids + ")  )");
            strSql.AppendLine("Delete from Sales_SalesTrackPlanResult where TrackID In(select ID from Sales_SalesTrack where id in(" + ids + ")  )");
            strSql.AppendLine("Delete from Sales_SalesTrackCustomerPlanResult where TrackID In(select ID from Sales_SalesTrack where id in(" + ids + ")  )");
            strSql.AppendLine("Delete from Sales_SalesTrack where id in(" + ids + ") ");            
            returnCode = DataSource.Execute(strSql.ToString(), null);
            return returnCode;
        }
        public ReturnCode Delete(long id)
        {
            return this.Delete(id.ToString());
        }
        private static string ToIdList(string ids)
        {
            StringBuilder list = new StringBuilder();
            // Null becomes "", whose split yields one empty part, so null or empty input throws
            // ArgumentException. Each part is trimmed of spaces and then single quotes, e.g. "
            // '12', 5" gives "12,5".
            foreach (string part in (ids ?? string.Empty).Split(','))
            {
                long value;
                if (!long.TryParse(part.Trim().Trim('\''), out value))
                    throw new ArgumentException("ids");
                if (list.Length > 0)
                    list.Append(",");
                list.Append(value);
            }
            return list.ToString();
        }
        public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // Without an order the newest ids come first; the text goes straight into the OVER
            // clause.
            orderby = string.IsNullOrEmpty(orderby) ? "A.ID desc" : orderby;
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine("select * from ");
            strSql.AppendLine("(");
            strSql.AppendLine("	    select row_number()over (order by " + orderby + ") rowIndex,");
            // TrackStatus 0 and 1 get their own labels; any other value, including NULL, gets the
            // third label.
            strSql.AppendLine("         a.*, case a.TrackStatus when 0 then '待检查' when 1 then '检查中' else '已检查' end TrackStatusName");
            strSql.AppendLine("     from Sales_SalesTrack a with(nolock)");
            strSql.AppendLine("     where 1=1 " + condition);
            strSql.AppendLine(") mail");
            // currentPage is zero-based: pageSize 20 and currentPage 2 select rows 41 to 60.
            strSql.AppendLine("where mail.rowIndex between " + (pageSize * currentPage + 1) + " and  " + (pageSize * (currentPage + 1)) + "");
            strSql.AppendLine("");
            // A second result set counts all matching rows with the same condition; it is read
            // from Tables[1].
            strSql.AppendLine("select COUNT(*) from Sales_SalesTrack a with(nolock) where 1=1 " + condition);

            DataSet dataSet = new DataSet();
            DataSource.Query(strSql.ToString(), dataSet);
            totalCount = PublicFuction.CNullToInt(dataSet.Tables[1].Rows[0][0]);
            return dataSet.Tables[0];
        }
        /// <summary>
        /// The same page query without TrackStatusName or the total count.
        /// </summary>
        public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby)
        {
            orderby = string.IsNullOrEmpty(orderby) ? "A.ID desc" : orderby;
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine("select * from ");
            strSql.AppendLine("(");
            strSql.AppendLine("	    select row_number()over (order by " + orderby + ") rowIndex,");
            strSql.AppendLine("         a.*");
            strSql.AppendLine("     from Sales_SalesTrack a with(nolock)");
            strSql.AppendLine("     where 1=1 " + condition);
            strSql.AppendLine(") mail");
            strSql.AppendLine("where mail.rowIndex between " + (pageSize * currentPage + 1) + " and  " + (pageSize * (currentPage + 1)) + "");
            strSql.AppendLine("");

            DataSet dataSet = new DataSet();
            DataSource.Query(strSql.ToString(), dataSet);
            return dataSet.Tables[0];
        }
        /// <summary>
        /// Runs only the count part, for callers using the overload without totalCount.
        /// </summary>
        public int GetByQueryCount(string condition)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine("select COUNT(*) from Sales_SalesTrack a with(nolock) where 1=1 " + condition);

            DataSet dataSet = new DataSet();
            DataSource.Query(strSql.ToString(), dataSet);
            return PublicFuction.CNullToInt(dataSet.Tables[0].Rows[0][0]);
        }
        /// <summary>
        /// id is a long, so it is concatenated directly. The left joins keep the row when the
        /// creating or updating user no longer exists; an unknown id gives an empty table.
        /// </summary>
        public DataTable Get(long id)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine("select a.*,a11.UserName as CreateUserName,a13.UserName as UpdateUserName from Sales_SalesTrack a with(nolock) ");
            strSql.AppendLine("     left join System_Users a11 with(nolock) on a.CreateUserID=a11.UserID ");
            strSql.AppendLine("     left join System_Users a13 with(nolock) on a.UpdateUserID=a13.UserID ");
            strSql.AppendLine("where a.Id=" + id);
            DataTable dataTable = new DataTable();
            DataSource.Query(strSql.ToString(), null, dataTable);
            return dataTable;
        }
        /// <summary>
        /// Team rows for one track are read through a stored procedure, filtered by project.
        /// </summary>
        public DataTable SalesTrackTeamsGet(long trackID, long projectID)
        {
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@TrackID", System.Data.SqlDbType.BigInt, 8, trackID);
            parameterList.addParameter("@ProjectID", System.Data.SqlDbType.BigInt, 8, projectID);
            DataTable dataTable = new DataTable();
            DataSource.RunProc("Sales_SalesTrackTeamsGet", parameterList, dataTable);
            return dataTable;
        }
        /// <summary>
        /// Configuration rows for one track are read through a stored procedure, filtered by
        /// project.
        /// </summary>
        public DataTable SalesTrackConfigsGet(long trackID, long projectID)
        {
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@TrackID", System.Data.SqlDbType.BigInt, 8, trackID);
            parameterList.addParameter("@ProjectID", System.Data.SqlDbType.BigInt, 8, projectID);
            DataTable dataTable = new DataTable();
            DataSource.RunProc("Sales_SalesTrackConfigsGet", parameterList, dataTable);
            return dataTable;
        }
        /// <summary>
        /// Plan result rows for one track are read through a stored procedure.
        /// </summary>
        public DataTable SalesTrackPlanResultGet(long trackID)
        {
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@TrackID", System.Data.SqlDbType.BigInt, 8, trackID);
            DataTable dataTable = new DataTable();
            DataSource.RunProc("Sales_SalesTrackPlanResultGet", parameterList, dataTable);
            return dataTable;
        }
        /// <summary>
        /// Customer plan result rows for one track are read through a stored procedure.
        /// </summary>
        public DataTable SalesTrackCustomerPlanResultGet(long trackID)
        {
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@TrackID", System.Data.SqlDbType.BigInt, 8, trackID);
            DataTable dataTable = new DataTable();
            DataSource.RunProc("Sales_SalesTrackCustomerPlanResultGet", parameterList, dataTable);
            return dataTable;
        }
        /// <summary>
        /// 查询记录集（分页）
        /// </summary>
        /// <param name="pageSize">每页记录数</param>
        /// <param name="currentPage">当前页</param>
        /// <param name="totalCount">总记录数</param>
        /// <param name="condition">查询条件</param>
        /// <returns>记录集</returns>
        public DataTable GetByQueryCustomerTrack(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // Queries Sales_CustomerTrack, not Sales_SalesTrack, with the same default order and
            // paging as GetByQuery.
            orderby = string.IsNullOrEmpty(orderby) ? "A.ID desc" : orderby;
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine("select * from ");
            strSql.AppendLine("(");
            strSql.AppendLine("	    select row_number()over (order by " + orderby + ") rowIndex,");
            // InviteWay codes 1 to 6 get named labels, and any other value gets '其他'; CustomerSex
            // gives NULL for values other than 0 and 1.
            strSql.AppendLine("         a.*,case a.InviteWay when 1 then '电话' when 2 then '接待' when 3 then '拜访' when 4 then '短信'  when 5 then '邮件'  when 6 then'信函' else '其他' end InviteWayName, ");
            strSql.AppendLine("         case CustomerVisited when 1 then '是' else '否' end CustomerVisitedName,");
            strSql.AppendLine("         b.ClueName,b.CustomerAgeRange, case b.CustomerSex when 0 then '女' when 1 then '男' end  CustomerSexName,b.VocationID ,");
            strSql.AppendLine("         c.UserName ReceptionUserName,d.ParamValueName as VocationName,d2.ParamValueName as CustomerAgeRangeName");
            strSql.AppendLine("     from Sales_CustomerTrack a with(nolock)");
            strSql.AppendLine("         left join Sales_CustomerClue b with(nolock) on a.ClueID=b.ID");
            strSql.AppendLine("         left join Wygl_Tenement_CustomerInfo b2 with(nolock) on b.CustomerID=b2.ID");
            strSql.AppendLine("         left join CRM_HouseInfo b3 with(nolock) on b2.HouseID=b3.ID ");
            strSql.AppendLine("         left join System_Users c with(nolock) on a.ReceptionUserID = c.UserID");
            strSql.AppendLine("         left join System_ParamValue d with(nolock) on b.VocationID = d.ParamValue and d.ParamTypeID=1013");
            strSql.AppendLine("         left join System_ParamValue d2 with(nolock) on b.CustomerAgeRange = d2.ParamValue and d2.ParamTypeID=251001");
            strSql.AppendLine("     where 1=1 " + condition);
            strSql.AppendLine(") mail");
            strSql.AppendLine("where mail.rowIndex between " + (pageSize * currentPage + 1) + " and  " + (pageSize * (currentPage + 1)) + "");
            strSql.AppendLine("");
            // The count repeats every join of the page query, so a condition that names b, b2, b3,
            // c, d or d2 works in both statements.
            strSql.AppendLine("select COUNT(*) from Sales_CustomerTrack a with(nolock) ");
            strSql.AppendLine("         left join Sales_CustomerClue b with(nolock) on a.ClueID=b.ID");
            strSql.AppendLine("         left join Wygl_Tenement_CustomerInfo b2 with(nolock) on b.CustomerID=b2.ID");
            strSql.AppendLine("         left join CRM_HouseInfo b3 with(nolock) on b2.HouseID=b3.ID ");
            strSql.AppendLine("         left join System_Users c with(nolock) on a.ReceptionUserID = c.UserID");
            strSql.AppendLine("         left join System_ParamValue d with(nolock) on b.VocationID = d.ParamValue and d.ParamTypeID=1013");
            strSql.AppendLine("         left join System_ParamValue d2 with(nolock) on b.CustomerAgeRange = d2.ParamValue and d2.ParamTypeID=251001");
            strSql.AppendLine(" where 1=1 " + condition);

            DataSet dataSet = new DataSet();
            DataSource.Query(strSql.ToString(), dataSet);
            totalCount = PublicFuction.CNullToInt(dataSet.Tables[1].Rows[0][0]);

            return dataSet.Tables[0];
        }
        /// <summary>
        /// Saves all four child sets for one track in one stored procedure call. Each set is passed
        /// as text; size -1 makes the parameters varchar(max), and the procedure parses the text.
        /// </summary>
        public ReturnCode SalesTrackSubInfoSave(long trackID, string teamsSaveStr, string configSaveStr, string planResultSaveStr, string customerPlanResultSaveStr,long userID)
        {
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@TrackID", System.Data.SqlDbType.BigInt, 8, trackID);
            parameterList.addParameter("@UserID", System.Data.SqlDbType.BigInt, 8, userID);
            parameterList.addParameter("@TeamsSaveStr", System.Data.SqlDbType.VarChar, -1, teamsSaveStr);
            parameterList.addParameter("@ConfigSaveStr", System.Data.SqlDbType.VarChar, -1, configSaveStr);
            parameterList.addParameter("@PlanResultSaveStr", System.Data.SqlDbType.VarChar, -1, planResultSaveStr);
            parameterList.addParameter("@CustomerPlanResultSaveStr", System.Data.SqlDbType.VarChar, -1, customerPlanResultSaveStr);
            ReturnCode returnCode = DataSource.RunProc("Sales_SalesTrackSubInfoSave", parameterList);
            return returnCode;
        }
	}
}
