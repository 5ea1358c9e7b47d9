/*
 * Reads and writes CRM_UserPoint records and their CRM_UserPointDetail rows through the shared
 * DataSource helper, building SQL text from hashtables, id lists and caller-supplied condition
 * strings. Insert and Update turn each hashtable pair into a column and value, with blank values
 * stored as Null. The string Delete first refuses the delete if any record has more than one
 * detail row, then removes details before headers. The query methods page either through stored
 * procedures or a row_number window, and IsNumber filters id lists for Delete.
 */
using COSystemLib.Base;
using COSystemLib;
using System;
using System.Linq;
using System.Text;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
namespace ObteLix.UserPoint {
    /// <summary>
    /// 业务实现类
    /// </summary>
    public class UserPoint
    {
        /// <summary>
        /// 插入新纪录
        /// </summary>
        /// <param name="ht">数据集</param>
        /// <param name="id">返回的ID值</param>
        /// <returns></returns>
        public ReturnCode Insert(Hashtable ht, out long id)
        {
            IDictionaryEnumerator dicE = ht.GetEnumerator();
            StringBuilder strSql = new StringBuilder();
            StringBuilder strKey = new StringBuilder();
            StringBuilder strValue = new StringBuilder();
            // Keys and values are appended in the same pass, so the column list and the value list
            // stay in matching order whatever order the hashtable yields.
            while (dicE.MoveNext())
            {
                strKey.Append("[" + dicE.Key.ToString().CStrToSqlStr().Replace(" ", "") + "],");
                // The check does not trim, so a value of only spaces is stored quoted rather than
                // as Null, unlike Update.
                if (!dicE.Value.ToString().Equals(""))
                {
                    strValue.Append("'" +dicE.Value.ToString().CStrToSqlStr() + "',");
                }
                else
                {
                    strValue.Append("Null,");
                }
            }
            // With an empty hashtable no statement is built and an empty command text reaches
            // Query.
            if (strKey.Length > 0)
            {
                strSql.AppendLine("Insert into CRM_UserPoint ");
                strSql.AppendLine("(");
                // Substring drops the trailing comma, e.g. "[Name],[Note]," becomes
                // "[Name],[Note]" and the values become "'a',Null".
                strSql.AppendLine(strKey.ToString().Substring(0, strKey.ToString().Length - 1));
                strSql.AppendLine(")");
                strSql.AppendLine("values");
                strSql.AppendLine("(");
                strSql.AppendLine(strValue.ToString().Substring(0, strValue.ToString().Length - 1));
                strSql.AppendLine(")");
                // SCOPE_IDENTITY in the same batch returns the identity created by this insert as
                // a one-cell result.
                strSql.AppendLine("select SCOPE_IDENTITY()");
            }
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.Query(strSql.ToString(), null, dt);
            // If the query returned no row, id is 0.
            id = dt.Rows.Count > 0 ? dt.Rows[0][0].CNullToInt64() : 0;
            return rc;
        }
        /// <summary>
        /// 更新新纪录
        /// </summary>
        /// <param name="ht">数据集</param>
        /// <param name="id">要修改的ID值</param>
        /// <returns></returns>
        public ReturnCode Update(Hashtable ht, long id)
        {
            StringBuilder strSql = new StringBuilder();
            IDictionaryEnumerator dicE = ht.GetEnumerator();
            strSql.AppendLine("Update CRM_UserPoint Set");
            // j marks whether a pair has been written: the first pair gets no comma and sets j to
            // 2, so every later pair is preceded by a comma.
            int j = 1;
            while (dicE.MoveNext())
            {
                if (j > 1)
                {
                    strSql.Append(",");
                }
                else
                {
                    j++;
                }
                strSql.Append("[" + dicE.Key.ToString() + "]=");
                // The value is trimmed before the test, so "   " is written as Null.
                if (!dicE.Value.ToString().Trim().Equals(""))
                {
                    strSql.Append("'" + dicE.Value.ToString().Replace("'", "''") + "'");
                }
                else
                {
                    strSql.Append("Null");
                }
            }
            string strResult = string.Empty;
            if (strSql.Length > 0)
            {
                // The builder already holds the Update header, so the where clause restricting the
                // update to this id is always added.
                strSql.AppendLine(" where ID=" + id);
            }

            ReturnCode rc = DataSource.Execute(strSql.ToString(), null);
            return rc;
        }
        /// <summary>
        /// 删除记录，多个用，号分割列如 ids="1,2,3,4"
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public ReturnCode Delete(string ids)
        {
            ReturnCode rc = new ReturnCode();
            // Keeps only all-digit entries after trimming, e.g. "1, 2,x,3" becomes "1,2,3".
            ids = string.Join(",", (ids ?? "").Split(',').Select(s => s.Trim()).Where(IsNumber));
            //是否已经产生重复的交易记录
            string select_account_sql = "select COUNT(*) from CRM_UserPointDetail where UserPointID IN(" + ids + ")  group by UserPointID having COUNT(*)> 1";
            DataSet ds_error = new DataSet();
            DataSource.Query(select_account_sql, ds_error);
            // A row here means at least one listed record has more than one detail row; the method
            // then returns code -9010 without deleting.
            if (ds_error.Tables[0].Rows.Count > 0)
            {
                rc.Code = -9010; 
                rc.Summary = "存在多条充值记录或者充值已被冲销,不能删除";
                return rc;
            }
            else
            {
                // Both deletes go in one batch, details first, so no detail row remains pointing
                // at a removed header.
                rc = DataSource.Execute("Delete from CRM_UserPointDetail where UserPointID in(" + ids + ") Delete from CRM_UserPoint where id in(" + ids + ")", null);
                return rc;
            }
        }
        /// <summary>
        /// 删除记录，
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public ReturnCode Delete(long id)
        {
            ReturnCode rc = new ReturnCode();
            // Only the CRM_UserPoint row is deleted, with no detail check.
            rc = DataSource.Execute("Delete from CRM_UserPoint where id =" + id, null);
            return rc;
        }

        /// <summary>
        /// 批量产生充值记录
        /// </summary>
        /// <param name="userID">上传人UesrID</param>
        /// <param name="saveStr">批量Insert语句</param>
        /// <returns></returns>
        public ReturnCode Upload(long userID, string saveStr, out DataTable dtErr)
        {
            ParameterList pList = new ParameterList();
            pList.addParameter("@UserID", SqlDbType.BigInt, 8, userID);
            // Size -1 sends the text as nvarchar(max), so long batches are not cut.
            pList.addParameter("@SaveStr", SqlDbType.NVarChar, -1, saveStr);
            DataTable dtErr1 = new DataTable();
            ReturnCode rc = DataSource.RunProc("Crm_UserPoint_Upload", pList, dtErr1);
            // dtErr receives whatever table the procedure returns, filled even when rc reports
            // failure.
            dtErr = dtErr1;
            return rc;
        }

        /// <summary>
        /// 获取分页及Where条件查询
        /// </summary>
        /// <param name="pageSize">页Size</param>
        /// <param name="pageIndex">开始Index</param>
        /// <param name="whereCondition">条件语句</param>
        /// <returns></returns>
        public DataTable GetByQuery(int pageSize, int pageIndex, string whereCondition, string orderby, out int totalCount)
        {
            ParameterList ht = new ParameterList();

            ht.addParameter("@PageIndex", SqlDbType.Int, 4, pageIndex);
            ht.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            ht.addParameter("@WhereCondition", SqlDbType.NVarChar, 500, whereCondition);//默认没条件
            ht.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);//排序
            DataSet ds = new DataSet();
            DataSource.RunProc("CRM_UserPoints_SelectDynamic", ht, ds);
            // The procedure returns the page in table 0 and the total match count in row 0, column
            // 0 of table 1.
            totalCount = ds.Tables[1].Rows[0][0].CNullToInt();
            return ds.Tables[0];
        }
        /// <summary>
        /// Same parameters as the paged query, but only table 0 of its procedure is returned and no
        /// total count is read.
        /// </summary>
        public DataTable GetByQueryForDownLoad(int pageSize, int pageIndex, string whereCondition, string orderby)
        {
            ParameterList ht = new ParameterList();

            ht.addParameter("@PageIndex", SqlDbType.Int, 4, pageIndex);
            ht.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            ht.addParameter("@WhereCondition", SqlDbType.NVarChar, 500, whereCondition);//默认没条件
            ht.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);//排序
            DataSet ds = new DataSet();
            DataSource.RunProc("CRM_UserPoints_SelectDynamic_ForDownLoad", ht, ds);
            return ds.Tables[0];
        }

        /// <summary>
        ///  获取分页及条件查询（自己拼语句）
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="currentPage"></param>
        /// <param name="condition"></param>
        /// <param name="orderby"></param>
        /// <returns></returns>
        public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby)
        {
            // Without an order the newest records come first by ID.
            orderby = string.IsNullOrEmpty(orderby) ? "A.ID desc" : orderby;
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine("select * from ");
            strSql.AppendLine("(");
            strSql.AppendLine("	    select row_number()over (order by " + orderby + ") rowIndex,");
            strSql.AppendLine("         a.*");
            strSql.AppendLine("     from CRM_UserPoint a");
            // condition is appended after "1=1", so it must begin with a connective such as "and".
            strSql.AppendLine("     where 1=1 " + condition);
            strSql.AppendLine(") mail");
            // currentPage is zero-based: with pageSize 20, page 0 covers rows 1 to 20 and page 2
            // covers rows 41 to 60.
            strSql.AppendLine("where mail.rowIndex between " + (pageSize * currentPage + 1) + " and  " + (pageSize * (currentPage + 1)));
            strSql.AppendLine("");
            DataSet ds = new DataSet();
            DataSource.Query(strSql.ToString(), ds);
            return ds.Tables[0];
        }
        /// <summary>
        /// 获取条件（自己拼语句）查询记录数
        /// </summary>
        /// <param name="condition"></param>
        /// <returns></returns>
        public int GetByQueryCount(string condition)
        {
            StringBuilder strSql = new StringBuilder();
            // Uses the same alias a and "1=1" prefix as the paged query, so one condition string
            // serves both.
            strSql.AppendLine("select COUNT(*) from CRM_UserPoint a where 1=1 " + condition);
            DataSet ds = new DataSet();
            DataSource.Query(strSql.ToString(), ds);
            // COUNT(*) without grouping always yields one row, so row 0 is present.
            return ds.Tables[0].Rows[0][0].CNullToInt();
        }

        /// <summary>
        /// 根据id 获取一个记录
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public DataTable Get(long id)
        {
            StringBuilder strSql = new StringBuilder();
            // Left joins keep the record when creator, updater, customer or company is absent;
            // those names are then null.
            strSql.AppendLine("select a.*,a5.UserName as CreateUserName,a7.UserName as UpdateUserName,e.CustomerName,c.DepartmentName as CompanyName from CRM_UserPoint a ");
            strSql.AppendLine("     left join System_Users a5 on a.CreateUserID=a5.UserID ");
            strSql.AppendLine("     left join System_Users a7 on a.UpdateUserID=a7.UserID ");
            strSql.AppendLine("     left join Wygl_Tenement_CustomerInfo  e on a.CustomerID=e.ID ");
            strSql.AppendLine("     left join system_department c on a.CompanyID=c.DepartmentID");
            // At most one row is expected, as the lookup is by Id.
            strSql.AppendLine("where a.Id=" + id);
            DataTable dt = new DataTable();
            DataSource.Query(strSql.ToString(), null, dt);
            return dt;
        }

        /// <summary>
        /// 获取交易明细
        /// </summary>
        /// <param name="condition">充值单ID</param>
        /// <returns></returns>
        public DataTable GetChangeDetail(string condition)
        {
            ParameterList pList = new ParameterList();
            DataTable dt = new DataTable();
            StringBuilder strSql = new StringBuilder();
            strSql.Append(@"select a.*,
(select UserName from System_Users where UserID = a.BusinessUserID) as BusinessName,
(select UserName from System_Users where UserId = a.OperatorUserID) as OperName
from CRM_UserPointDetail a
where a.IsCancel = 0 and a.UserPointID = @UserPointID
");
            // int.Parse throws on a non-numeric or out-of-range condition before any query runs.
            pList.addParameter("@UserPointID", SqlDbType.Int, 0, int.Parse(condition));
            DataSource.Query(strSql.ToString(), pList, dt);
            return dt;
        }
        /// <summary>
        /// Returns true only for one or more digits with nothing else, so an empty string or "-1"
        /// is rejected.
        /// </summary>
        public bool IsNumber(string s)
        {
            System.Text.RegularExpressions.Regex reg1 = new System.Text.RegularExpressions.Regex(@"^\d+$");
            return reg1.IsMatch(s);
        }
    }
}
