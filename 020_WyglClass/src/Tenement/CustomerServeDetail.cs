/*
 * Reads, inserts, updates and deletes CRM_CustomerServeDetail rows. Query attaches the customer
 * name and serving user name to each row. Insert and Update take a Hashtable of values and let a
 * library helper build the SQL text. The two Delete overloads remove one row by ID or several by a
 * comma-separated ID list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using COSystemLib;
using System.Data;
using COSystemLib.Base;
namespace WyglClass.Tenement
{
    
    public class CustomerServeDetail
    {

        /// <summary>
        /// Query
        /// </summary>
        /// <param name="condition"></param>
        /// <returns></returns>
        public DataTable Query(string condition)
        {
            StringBuilder strSQL = new StringBuilder();

           // The LEFT JOINs keep a service row even when its customer or serving user is missing,
           // with NULL for that name.
           strSQL.AppendLine("select a.*,f.UserName as ServeUserName ,b.CustomerName");
           strSQL.AppendLine("from CRM_CustomerServeDetail a");
           strSQL.AppendLine("left join Wygl_Tenement_CustomerInfo b on a.CustomerID=b.ID");
           strSQL.AppendLine("left join System_Users f on f.UserID =a.ServeUserID");
		   strSQL.AppendLine("");
              strSQL.AppendLine("where 1=1 ");
              // The condition is appended on its own line after "where 1=1", so it must be empty
              // or start with AND.
              strSQL.AppendLine(condition);
              strSQL.AppendLine("order by A.id desc");

            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(strSQL.ToString(), null, dt);
            return dt;
        }

		/// <summary>
        /// Insert
        /// </summary>
        /// <param name="ht"></param>
        /// <returns></returns>
        public ReturnCode Insert(Hashtable ht)
        {
            // The helper turns ht into the INSERT statement, and the ReturnCode from Execute is
            // returned as is.
            string strSQl=COSystemLib.Base.PublicFunction.GetInsertSql(ht, "CRM_CustomerServeDetail");
            return COSystemLib.DataSource.Execute(strSQl, null);
        }
        /// <summary>
        /// Update
        /// </summary>
        /// <param name="ht"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public ReturnCode Update(Hashtable ht,long id)
        {
            string strSQl=COSystemLib.Base.PublicFunction.GetUpdateSql(ht, "CRM_CustomerServeDetail", id);
            return COSystemLib.DataSource.Execute(strSQl, null);
        }
        
        /// <summary>
        /// Delete
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public ReturnCode Delete(long id)
        {
            string strSQl = "Delete from CRM_CustomerServeDetail where ID=" + id;
            return COSystemLib.DataSource.Execute(strSQl, null);
        }
        /// <summary>
        /// Delete
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public ReturnCode Delete(string ids)
        {
            // Each item is trimmed and parsed as a long, and only the parsed numbers are joined
            // back. For example "1, 2,x" becomes "1,2". A null ids is treated as an empty string,
            // and when nothing parses, the IN list is left empty.
            List<string> idList = new List<string>();
            foreach (string item in (ids ?? "").Split(','))
            {
                long itemID;
                if (long.TryParse(item.Trim(), out itemID)) idList.Add(itemID.ToString());
            }
            string strSQl = "Delete from CRM_CustomerServeDetail where ID in (" + string.Join(",", idList) + ")";
            return COSystemLib.DataSource.Execute(strSQl, null);
        }
    }
    
}
