/*
 * Reads and maintains bank quota records in Wygl_Charge_BankQuota, keyed by bank entries stored as
 * System_ParamValue rows. Query pages through every bank entry with its quota details, and
 * GetBankQuotaByID loads a single quota row. AddBankQuota, EditBankQuota and Delete write changes
 * through DataSource.Execute. The methods share no state, so they can be called in any order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using COSystemLib.Base;
using COSystemLib;
using System.Data;

namespace WyglClass.Charge
{
    /// <summary>
    /// 通联银行
    /// </summary>
    public class ChargeAllinpayBank
    {
        /// <summary>
        /// 查询银行
        /// </summary>
        public DataTable Query(int pageSize, int currentPage, out int totalCount)
        {
            // The inner query starts from the parameter table and left-joins the quota table, so
            // banks with no quota row are still listed, with TaxID set to 0 and the quota columns
            // null.
            StringBuilder sbSql = new StringBuilder();
            sbSql.AppendLine("SELECT ROW_NUMBER() OVER(ORDER BY p.OrderID) RowIndex,* FROM(");
            sbSql.AppendLine("select a.OrderID, a.ParamValue as BankID, ISNULL(b.ID,0) AS TaxID,b.BankCode,b.Quota,b.Remark,b.UpdateDate,u.UserName,c.ParamValueName as BankCardTypeName,a.ParamValueName as BankName  from  System_ParamValue a with(nolock) ");
            sbSql.AppendLine(" left join Wygl_Charge_BankQuota b with(nolock) on a.ParamValue=b.BankID ");
            sbSql.AppendLine(" left join System_ParamValue C with(nolock) on c.ParamValue=b.BankCardType and c.ParamTypeID='30250020' ");
            sbSql.AppendLine(" left join System_Users u with(nolock) on u.UserID=b.UpdateUserID ");
            sbSql.AppendLine(" where a.ParamTypeID='30250025'  ) p");

            // currentPage is zero-based: with pageSize 20, page 0 covers RowIndex 1 to 20 and page
            // 2 covers 41 to 60, both bounds inclusive.
            int prevPage = currentPage * pageSize + 1;
            int nextPage = (currentPage + 1) * pageSize;

            //客户端分页
            StringBuilder sbClient = new StringBuilder();
            // Both statements go out in one batch, so the page of rows becomes the first result
            // table and the total count becomes the second.
            sbClient.AppendLine("SELECT * FROM (");
            sbClient.AppendLine(sbSql.ToString()); //数据查询SQL
            sbClient.AppendLine(") t");
            sbClient.AppendLine("WHERE t.RowIndex BETWEEN " + prevPage + " AND " + nextPage);

            //SQL查询记录总数
            sbClient.AppendLine("SELECT COUNT(*) CNT FROM (");
            sbClient.AppendLine(sbSql.ToString());
            sbClient.AppendLine(") t");

            DataSet ds = new DataSet();
            DataSource.QueryDataSet(sbClient.ToString(), null, ds);
            // The count covers the whole unpaged query, so callers can work out how many pages
            // there are.
            totalCount = ds.Tables[1].Rows[0][0].CNullToInt();
            return ds.Tables[0];
        }
        /// <summary>
        /// 根据ID获取银行额度
        /// </summary>
        /// <param name="id">银行额度ID</param>
        /// <returns>符合条件的银行额度数据表</returns>
        public System.Data.DataTable GetBankQuotaByID(long id)
        {
            System.Data.DataTable dt = new System.Data.DataTable();
            // The id is a long, so only a number can be concatenated into the WHERE clause; an
            // unknown id returns an empty table.
            string strSql = @"SELECT a.* 
                        FROM dbo.Wygl_Charge_BankQuota a WITH(NOLOCK) 
                        WHERE a.ID=" + id;

            DataSource.Query(strSql, null, dt);
            return dt;
        }
        /// <summary>
        /// 增加银行通道
        /// </summary>
        /// <param name="ht">参数列表</param>
        /// <returns></returns>
        public ReturnCode AddBankQuota(Hashtable ht)
        {
            // A bank that already has a quota row is left unchanged, and the call still returns
            // whatever Execute reports. CreateDate and CreateUserID reuse the update parameters,
            // so a new row starts with matching create and update stamps.
            string strSQL = @"
                IF NOT EXISTS (SELECT 1 FROM Wygl_Charge_BankQuota WITH(NOLOCK) WHERE BankID=@BankID)
                BEGIN                
                    INSERT INTO dbo.Wygl_Charge_BankQuota(BankID,BankCode,BankCardType,Quota,Remark,CreateDate,CreateUserID,UpdateDate,UpdateUserID)
                    values(@BankID,@BankCode,@BankCardType,@Quota,@Remark,@UpdateDate,@UpdateUserID,@UpdateDate,@UpdateUserID)
                END
            ";

            ParameterList parameterList = new ParameterList();
            
            parameterList.addParameter("@BankID", SqlDbType.Int, 0, ht["BankID"].CNullToInt());
            parameterList.addParameter("@BankCode", SqlDbType.VarChar, 100, ht["BankCode"].CNullToStr());
            parameterList.addParameter("@BankCardType", SqlDbType.Int, 0, ht["BankCardType"].CNullToInt());
            parameterList.addParameter("@Quota", SqlDbType.Int, 0, ht["Quota"].CNullToInt());            
            parameterList.addParameter("@Remark", SqlDbType.VarChar, 0, ht["Remark"].CNullToStr());
            // The acting user comes from the current system user, not from the hashtable.
            parameterList.addParameter("@UpdateUserID", SqlDbType.BigInt, 0, COSystemLib.Ado.SystemUsers.UserID);
            parameterList.addParameter("@UpdateDate", SqlDbType.DateTime, 0, DateTime.Now);
            
            ReturnCode result = DataSource.Execute(strSQL, parameterList);
            return result;
        }

        /// <summary>
        /// 修改银行
        /// </summary>
        /// <param name="ht">参数列表</param>
        public ReturnCode EditBankQuota(Hashtable ht)
        {
            #region 语句
            System.Text.StringBuilder sbSql = new System.Text.StringBuilder();
            ReturnCode retValue = null;
            sbSql.Append("Update Wygl_Charge_BankQuota Set ");

            // With no ID, the method returns a new ReturnCode without touching the database.
            if (ht["ID"] != null)
            {
                long temp_ID = Convert.ToInt32(ht["ID"]);
                // ID is removed from the caller's hashtable, so every remaining entry becomes a
                // SET column and the table passed in is changed.
                ht.Remove("ID");
                ParameterList parameterList = new ParameterList();
                int paramIndex = 0;
                IDictionaryEnumerator myEnumerator = ht.GetEnumerator();
                while (myEnumerator.MoveNext())
                {
                    string paramName = "@p" + paramIndex++;
                    // Each key becomes a bracketed column name with any ] doubled, and each value
                    // is bound as an NVarChar string. For {ID=5, Quota=100} the statement is
                    // "Update Wygl_Charge_BankQuota Set [Quota]=@p0 where ID=5".
                    sbSql.Append("\n [" + myEnumerator.Key.ToString().Replace("]", "]]") + "]=");
                    sbSql.Append(paramName + ",");
                    parameterList.addParameter(paramName, SqlDbType.NVarChar, 0, myEnumerator.Value.ToString());
                }
                if (sbSql.Length > 0)
                {
                    // This removes the comma left after the last assignment.
                    sbSql.Remove(sbSql.Length - 1, 1);
                }
                sbSql.Append(" where ID=").Append(temp_ID);
                retValue = DataSource.Execute(sbSql.ToString(), parameterList);
            }
            else
            {
                retValue = new ReturnCode();
            }
            return retValue;
            #endregion
        }

        /// <summary>
        /// 删除银行
        /// </summary>
        /// <param name="taxIDs">银行额度ID列表</param>
        public ReturnCode Delete(string taxIDs)
        {
            List<string> ids = new List<string>();
            // Each comma-separated part is trimmed of spaces and single quotes and kept only if it
            // parses as a long. For example, "'3', 7,abc" becomes "3,7" in the IN list.
            foreach (string part in (taxIDs ?? string.Empty).Split(','))
            {
                long id;
                if (long.TryParse(part.Trim().Trim('\''), out id))
                {
                    ids.Add(id.ToString());
                }
            }
            string strSql = @"DELETE FROM Wygl_Charge_BankQuota WHERE ID IN(" + string.Join(",", ids) + ")";
            ReturnCode returnValue = DataSource.Execute(strSql, null);
            return returnValue;
        }
    }
}
