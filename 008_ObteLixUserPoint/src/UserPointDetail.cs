/*
 * Reads and writes rows of CRM_UserPointDetail. Insert and Update turn a Hashtable of column names
 * and values into SQL text, with blank values written as NULL. The Delete overloads remove rows by
 * one id or by a comma-separated list. The GetByQuery overloads page results with row_number.
 * Cancel and the Recharge overloads pass parameters to stored procedures and attach readable
 * summaries to known negative return codes. The class holds no state: each method builds its own
 * statement and hands it to DataSource.
 */
using System;
using System.Linq;
using System.Text;
using COSystemLib.Base;
using System.Data;
using COSystemLib;

namespace ObteLix.UserPoint
{
    public class UserPointDetail
    {
        /// <summary>
        /// Each Hashtable entry becomes one bracketed column and one quoted literal. The trailing
        /// select SCOPE_IDENTITY() returns the new identity as a one-row result set, which is read
        /// back into id.
        /// </summary>
        public ReturnCode Insert(System.Collections.Hashtable ht, out long id)
        {
            System.Collections.IDictionaryEnumerator enumInfo = ht.GetEnumerator();
            System.Text.StringBuilder SQL = new System.Text.StringBuilder();
            System.Text.StringBuilder TableField = new System.Text.StringBuilder();
            System.Text.StringBuilder TableFieldValue = new System.Text.StringBuilder();
            while (enumInfo.MoveNext())
            {
                // Spaces are stripped from the key and ']' is doubled, so the key "a]b" becomes
                // "[a]]b],". Every entry leaves a trailing comma, which the Substring calls below
                // cut off.
                TableField.Append("[" + COSystemLib.Base.PublicFuction.CStrToSqlStr(enumInfo.Key.ToString()).Replace(" ", "").Replace("]", "]]") + "],");
                // Only an exactly empty string becomes Null; whitespace is kept as a value here,
                // unlike in Update. The value must not be null, because ToString is called on it.
                if (!enumInfo.Value.ToString().Equals(""))
                {
                    TableFieldValue.Append("'" + COSystemLib.Base.PublicFuction.CStrToSqlStr(enumInfo.Value.ToString()) + "',");
                }
                else
                {
                    TableFieldValue.Append("Null,");
                }
            }

            // With an empty Hashtable nothing is appended, so empty command text is passed to
            // DataSource.Query.
            if (TableField.Length > 0)
            {
                SQL.AppendLine("Insert into CRM_UserPointDetail ");
                SQL.AppendLine("(");
                SQL.AppendLine(TableField.ToString().Substring(0, TableField.ToString().Length - 1));
                SQL.AppendLine(")");
                SQL.AppendLine("values");
                SQL.AppendLine("(");
                SQL.AppendLine(TableFieldValue.ToString().Substring(0, TableFieldValue.ToString().Length - 1));
                SQL.AppendLine(")");
                SQL.AppendLine("select SCOPE_IDENTITY()");
            }
            COSystemLib.Base.ReturnCode currentRC;
            
            DataTable dt = new DataTable();
            currentRC = DataSource.Query(SQL.ToString(), null, dt);
            // The first cell of the first row holds the identity. If no row comes back, id is 0.
            id = dt.Rows.Count > 0 ? PublicFuction.CNullToInt64(dt.Rows[0][0]) : 0;
            return currentRC;
        }

        /// <summary>
        /// Writes one assignment per Hashtable entry and limits the update to the row whose ID
        /// equals id.
        /// </summary>
        public COSystemLib.Base.ReturnCode Update(System.Collections.Hashtable ht, long id)
        {
            System.Text.StringBuilder SQL = new System.Text.StringBuilder();            
            System.Collections.IDictionaryEnumerator enumInfo;
            enumInfo = ht.GetEnumerator();
            SQL.AppendLine("Update CRM_UserPointDetail Set");
            int iCount = 1;
            while (enumInfo.MoveNext())
            {
                // iCount only separates the first entry from the rest. The first pass raises it to
                // 2 and every later pass prepends a comma, so keys A and B give
                // "[A]='x',[B]=Null".
                if (iCount > 1)
                {
                    SQL.Append(",");
                }
                else
                {
                    iCount++;
                }
                SQL.Append("[" + enumInfo.Key.ToString().Replace("]", "]]") + "]=");
                // Values are trimmed before the blank test, so a value of only spaces is stored as
                // Null.
                if (!enumInfo.Value.ToString().Trim().Equals(""))
                {
                    // Quotes are escaped here by doubling them directly, rather than through
                    // CStrToSqlStr as in Insert.
                    SQL.Append("'" + enumInfo.Value.ToString().Replace("'", "''") + "'");
                }
                else
                {
                    SQL.Append("Null");
                }
            }
            string where = string.Empty;
            if (SQL.Length > 0)
            {

                // SQL already holds the "Update ... Set" line, so this where clause is appended on
                // every call.
                SQL.AppendLine(" where ID=" + id);
            }
            COSystemLib.Base.ReturnCode currentRC;
            currentRC = COSystemLib.DataSource.Execute(SQL.ToString(), null);
            return currentRC;
        }

        public ReturnCode Delete(string ids)
        {
            ReturnCode currentRC = new ReturnCode();
            // Only numbers that ToIdList can parse reach the IN list.
            currentRC = DataSource.Execute("Delete from CRM_UserPointDetail where id in(" + ToIdList(ids) + ")", null);
            return currentRC;
        }

        /// <summary>
        /// Splits on commas, trims each part, and keeps only parts that parse as long. A null input
        /// is treated as empty. Example: "3, x,5" gives "3,5", and an input with no numbers gives
        /// an empty string.
        /// </summary>
        private static string ToIdList(string ids)
        {
            System.Collections.Generic.List<long> list = new System.Collections.Generic.List<long>();
            foreach (string part in (ids ?? string.Empty).Split(','))
            {
                long value;
                if (long.TryParse(part.Trim(), out value))
                {
                    list.Add(value);
                }
            }
            return string.Join(",", list);
        }

        public ReturnCode Delete(long id)
        {
            ReturnCode currentRC = new ReturnCode();
            currentRC = DataSource.Execute("Delete from CRM_UserPointDetail where id =" + id, null);
            return currentRC;
        }

        /// <summary>
        /// 查询
        /// </summary>
        /// <param name="pageSize">每页显示记录条数</param>
        /// <param name="currentPage">当前页</param>
        /// <returns></returns>
        public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // condition is appended after "where 1=1 and a.IsCancel = 0", so it must begin with
            // "and". currentPage counts from zero, and totalCount is the count of all matching
            // rows before paging.
            orderby = string.IsNullOrEmpty(orderby) ? "A.ID desc" : orderby;
            System.Text.StringBuilder sb = new System.Text.StringBuilder();

            sb.AppendLine("select * from ");
            sb.AppendLine("(");
            sb.AppendLine("	    select row_number()over (order by " + orderby + ") rowIndex,");
            // Maps SubjectCode values 1 to 4 to display names; any other value gives NULL for
            // SubjectCodeName.
            sb.AppendLine("         a.*,case SubjectCode when 1 then '充值' when 2 then '转让' when 3 then '购房' when 4 then '冲销' end SubjectCodeName,");
            sb.AppendLine("         b.UserName BusinessUserName");
            sb.AppendLine("     from CRM_UserPointDetail a");
            sb.AppendLine("         left join system_Users b on a.BusinessUserID=b.UserID");
            sb.AppendLine("     where 1=1 and a.IsCancel = 0 " + condition);
            sb.AppendLine(") mail");
            // With pageSize 20 and currentPage 2, the bounds are 20*2+1=41 and 20*3=60, so rows 41
            // to 60 are returned.
            sb.AppendLine("where mail.rowIndex between " + (pageSize * currentPage + 1).ToString() + " and  " + (pageSize * (currentPage + 1)).ToString());
            sb.AppendLine("");
            // This second result set uses the same join and filter, so its count matches the paged
            // set. It arrives as Tables[1].
            sb.AppendLine("select COUNT(*) from CRM_UserPointDetail a ");
            sb.AppendLine("         left join system_Users b on a.BusinessUserID=b.UserID");
            sb.AppendLine(" where 1=1 and a.IsCancel=0 " + condition);
            DataSet ds = new DataSet();
            DataSource.Query(sb.ToString(), ds);
            totalCount = COSystemLib.Base.PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }

        /// <summary>
        /// Unlike the overload above, this one has no IsCancel filter, no user join and no count,
        /// so cancelled rows are included and BusinessUserName is absent.
        /// </summary>
        public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby)
        {
            orderby = string.IsNullOrEmpty(orderby) ? "A.ID desc" : orderby;
            System.Text.StringBuilder sb = new System.Text.StringBuilder();

            sb.AppendLine("select * from ");
            sb.AppendLine("(");
            sb.AppendLine("	    select row_number()over (order by " + orderby + ") rowIndex,");
            sb.AppendLine("         a.*,case SubjectCode when 1 then '充值' when 2 then '转让' when 3 then '购房' when 4 then '冲销' end SubjectCodeName");
            sb.AppendLine("     from CRM_UserPointDetail a");
            sb.AppendLine("     where 1=1 " + condition);
            sb.AppendLine(") mail");
            sb.AppendLine("where mail.rowIndex between " + (pageSize * currentPage + 1).ToString() + " and  " + (pageSize * (currentPage + 1)).ToString());
            sb.AppendLine("");
            
            DataSet ds = new DataSet();
            DataSource.Query(sb.ToString(), ds);
            return ds.Tables[0];
        }

        public int GetByQueryCount(string condition)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();            
            // Uses the same filter as the four-argument GetByQuery, with no IsCancel condition, so
            // its count matches that overload's pages.
            sb.AppendLine("select COUNT(*) from CRM_UserPointDetail a where 1=1 " + condition);
            DataSet ds = new DataSet();
            DataSource.Query(sb.ToString(), ds);
            return COSystemLib.Base.PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);
        }

        /// <summary>
        /// 取得
        /// </summary>
        /// <param name="id">业务编号ID</param>
        /// <returns>满足条件的DataTable</returns>
        public DataTable Get(long id)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            // Joins System_Users twice, under separate aliases, to fetch both the business user
            // name and the operator user name. An unknown id gives an empty table.
            sb.AppendLine("select a.*,a10.UserName as BusinessUserName,a12.UserName as OperatorUserName from CRM_UserPointDetail a ");
            sb.AppendLine("     left join System_Users a10 on a.BusinessUserID=a10.UserID ");
            sb.AppendLine("     left join System_Users a12 on a.OperatorUserID=a12.UserID ");
            sb.AppendLine("where a.Id=" + id);
            DataTable dt = new DataTable();
            DataSource.Query(sb.ToString(), null, dt);
            return dt;
        }

        /// <summary>
        /// 积分作废
        /// </summary>
        /// <param name="iD"></param>
        /// <param name="remark"></param>
        /// <param name="userID"></param>
        /// <returns></returns>
        public ReturnCode Cancel(long iD, string remark,long userID)
        {
            ParameterList p = new ParameterList();
            p.addParameter("@ID", SqlDbType.BigInt, 8, iD);
            p.addParameter("@Remark", SqlDbType.NVarChar, 1000, remark);
            p.addParameter("@UserID", SqlDbType.Int, 4, userID);
            ReturnCode rc = DataSource.RunProc("CRM_UserPointDetail_CanCel", p);
            // Only these three codes get a summary here. Any other code keeps whatever summary
            // DataSource.RunProc returned.
            switch (rc.Code)
            {
                case -9030:
                    rc.Summary = "积分余额不足";
                    break;
                case -9020:
                    rc.Summary = "被冲销的积分必须大于0";
                    break;
                case -9010:
                    rc.Summary = "积分明细不存在";
                    break;
                default:
                    break;
            }

            return rc;
        }

        ///<summary>
        ///会员给别的会员充值积分
        ///</summary>
        ///<param name="userPointID">要充值会员积分账户id</param>
        ///<param name="occurPoint">充值积分额</param>
        ///<param name="remark">备注</param>
        ///<param name=" userID ">操作员ID</param>
        ///<returns></returns>
        public ReturnCode Recharge(long userPointID ,decimal occurPoint,string remark,long userID){
            // Credits occurPoint to the point account userPointID through a stored procedure. A
            // -9010 code receives a summary; any other code keeps the returned summary.
            ParameterList p = new ParameterList();
            p.addParameter("@UserPointID", SqlDbType.BigInt, 8, userPointID);
            p.addParameter("@OccurPoint", SqlDbType.Decimal, 18, occurPoint);
            p.addParameter("@Remark", SqlDbType.NVarChar, 1000, remark);
            p.addParameter("@UserID", SqlDbType.Int, 4, userID);
            ReturnCode rc = DataSource.RunProc("CRM_UserPointDetail_Recharge", p);
            switch (rc.Code)
            {
                case -9010:
                    rc.Summary = "积分余额表不存在";
                    break;
                default:
                    break;
            }
            return rc;
        }
        ///<summary>
        ///会员给别的会员充值积分
        ///</summary>
        ///<param name="CustomerID">客户编码</param>
        ///<param name="companyID">公司编码</param>
        ///<param name="occurPoint">充值积分额</param>
        ///<param name="remark">备注</param>
        ///<param name=" userID ">操作员ID</param>
        ///<returns></returns>
        public ReturnCode Recharge(long customerID,string companyID, decimal occurPoint, string remark, long userID)
        {
            // Same as the account-id overload, but the procedure locates the account from the
            // customer and company pair.
            ParameterList p = new ParameterList();
            p.addParameter("@CustomerID", SqlDbType.BigInt, 8, customerID);
            p.addParameter("@companyID", SqlDbType.VarChar, 16, companyID);
            p.addParameter("@OccurPoint", SqlDbType.Decimal, 18, occurPoint);
            p.addParameter("@Remark", SqlDbType.NVarChar, 1000, remark);
            p.addParameter("@UserID", SqlDbType.Int, 4, userID);
            ReturnCode rc = DataSource.RunProc("CRM_UserPointDetail_Recharge2", p);
            switch (rc.Code)
            {
                case -9010:
                    rc.Summary = "积分余额表不存在";
                    break;
                default:
                    break;
            }
            return rc;

        }

        
    }
}
