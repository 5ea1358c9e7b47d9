/*
 * Reads and writes two SQL Server tables through DataSource: the tax classification table
 * Wygl_Charge_GoodsTax, and the per-house charge item tax settings in Wygl_ChargeItem_Tax_House.
 * Each method builds its own SQL text and parameter list, runs it, and returns a DataTable or the
 * ReturnCode from DataSource. The class keeps no state between calls. The current user comes from
 * the static SystemUsers.UserID, and both edit methods take a Hashtable keyed by column name and
 * remove its "ID" entry.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Collections;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using COSystemLib;
using COSystemLib.Ado;
using COSystemLib.Atl;
using COSystemLib.Base;

namespace WyglClass.Charge
{
    /// <summary>
    /// 税目分类管理
    /// </summary>
    public class GoodsTax
    {
        public GoodsTax()
        {
        }

        /// <summary>
        /// 查询
        /// </summary>
        /// <returns></returns>
        public System.Data.DataTable Query(string Condition)
        {
            // The two user joins supply display names for the updating and creating users, and
            // "where 1=1" lets any caller filter be appended directly.
            string sql = @"select a.* ,u.UserName as UpdateUserName,u2.UserName as CreateUserName 
from Wygl_Charge_GoodsTax a  with (nolock) 
Left Join System_Users u  with (nolock) on a.UpdateUserID = u.UserID 
Left Join System_Users u2  with (nolock) on a.CreateUserID = u2.UserID 
 where 1=1 ";
            // Condition is concatenated as raw SQL right after "where 1=1", so it must begin with
            // a connector such as " and a.GoodsTaxNo='x'"; null means no filter.
            if (Condition != null)
            {
                sql = sql + Condition;
            }
            sql = sql + @" order by a.CreateDate  ";
            System.Data.DataTable dt = new System.Data.DataTable();
            // No parameters are passed, so every value in the query comes from the SQL text
            // itself.
            DataSource.Query(sql, null, dt);
            return dt;
        }

        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="id">要被删除的ID</param>
        /// <returns>是否成功</returns>
        public ReturnCode Delete(long id)
        {
            ReturnCode rt = new ReturnCode();

            System.Data.DataTable dtComm = new System.Data.DataTable();
            ParameterList pm = new ParameterList();
            pm.addParameter("@ID", System.Data.SqlDbType.BigInt, 0, id);
            // The record is blocked only when its GoodsTaxNo and its GoodsTaxName each appear
            // somewhere in Wygl_Charge_ChargeItem, and they need not be in the same charge item
            // row; if only the number is in use, the delete still runs.
            string sqlComm = "select GoodsTaxNo from Wygl_Charge_GoodsTax  with (nolock) where ID=@ID and GoodsTaxNo in (select GoodsTaxNo " +
                             " from Wygl_Charge_ChargeItem)  AND GoodsTaxName IN (select GoodsTaxName " +
                             " from Wygl_Charge_ChargeItem)  ";
            DataSource.Query(sqlComm, pm, dtComm);
            // Any returned row means the classification is in use, so the delete is skipped and rt
            // carries code -1 with a message that quotes the number from the first row.
            if (dtComm.Rows.Count > 0)
            {
                rt.Summary = "收费项目设置中有此税目分类(" + dtComm.Rows[0]["GoodsTaxNo"] + ")，不能删除!";
                rt.Code = -1;
            }
            else
            {
                ParameterList pm2 = new ParameterList();
                pm2.addParameter("@ID", System.Data.SqlDbType.BigInt, 0, id);
                string sql = " delete Wygl_Charge_GoodsTax where ID=@ID";
                // rt is replaced by the result of the delete, so the default ReturnCode made above
                // is returned only on the in-use path.
                rt = DataSource.Execute(sql, pm2);
            }

            return rt;
        }

        /// <summary>
        /// 根据记录ID获取信息
        /// </summary>
        /// <param name="id">id号</param>
        /// <returns>税目分类信息</returns>
        public System.Data.DataTable Query(long id)
        {
            // Unlike Query(string), this single-record read has no user name joins and returns
            // only the table's own columns.
            string sql = @"select a.* from Wygl_Charge_GoodsTax a  with (nolock) where a.ID=@ID  
";
            System.Data.DataTable dt = new System.Data.DataTable();
            ParameterList pm = new ParameterList();
            pm.addParameter("@ID", System.Data.SqlDbType.BigInt, 0, id);
            DataSource.Query(sql, pm, dt);
            return dt;
        }

        /// <summary>
        /// 编辑
        /// </summary>
        /// <param name="ht">编辑哈希表信息</param>
        /// <returns>返回执行结果</returns>
        public ReturnCode Edit(System.Collections.Hashtable ht)
        {
            System.Text.StringBuilder strb = new System.Text.StringBuilder();
            ReturnCode rt = null;
            strb.Append("Update Wygl_Charge_GoodsTax Set ");
            // Without an "ID" entry nothing is executed and a fresh ReturnCode is returned as is.
            if (ht["ID"] != null)
            {
                // The ID goes through Convert.ToInt32, so it must fit the Int32 range or an
                // OverflowException is thrown before any SQL runs.
                long id = System.Convert.ToInt32(ht["ID"]);
                // ID is removed from the caller's Hashtable so that it is not written into the SET
                // list; the caller's table no longer holds ID afterwards.
                ht.Remove("ID");
                ParameterList pm = new ParameterList();
                int index = 0;
                System.Collections.IDictionaryEnumerator ide = ht.GetEnumerator();
                while (ide.MoveNext())
                {
                    // Each remaining key becomes a bracketed column name with "]" doubled. For
                    // example, {GoodsTaxName:"A", GoodsTaxNo:"1"} yields
                    // "[GoodsTaxName]=@P0,[GoodsTaxNo]=@P1", in the Hashtable's enumeration order
                    // rather than insertion order.
                    strb.Append("\n [" + ide.Key.ToString().Replace("]", "]]") + "]=");
                    string paramName = "@P" + index++;
                    strb.Append(paramName + ",");
                    // Every value is bound as VarChar and converted by SQL Server to the column
                    // type. Values must be non-null because ToString is called on each one.
                    pm.addParameter(paramName, System.Data.SqlDbType.VarChar, 0, ide.Value.ToString());
                }
                // Drops the comma that follows the last assignment.
                if (strb.Length > 0) strb.Remove(strb.Length - 1, 1);
                // The row key is appended as a numeric literal rather than as a parameter.
                strb.Append(" where ID=").Append(id);
                rt = DataSource.Execute(strb.ToString(), pm);
            }
            else
            {
                rt = new ReturnCode();
            }
            return rt;
        }

        /// <summary>
        /// 添加
        /// </summary>
        /// <param name="ht">含有添加哈希表信息</param>
        /// <returns>是否成功</returns>
        public ReturnCode Add(System.Collections.Hashtable ht)
        {
            string strSql = @"insert into Wygl_Charge_GoodsTax(GoodsTaxNo,GoodsTaxName,CreateUserID,UpdateUserID)values(@GoodsTaxNo,@GoodsTaxName,@CreateUserID,@UpdateUserID)";

            // Only the number and name come from ht, and both are bound as VarChar of length 500.
            string GoodsTaxNo = PublicFuction.CNullToStr(ht["GoodsTaxNo"]);
            string GoodsTaxName = PublicFuction.CNullToStr(ht["GoodsTaxName"]);

            ParameterList pm = new ParameterList();
            pm.addParameter("@GoodsTaxNo", System.Data.SqlDbType.VarChar, 500, GoodsTaxNo);
            pm.addParameter("@GoodsTaxName", System.Data.SqlDbType.VarChar, 500, GoodsTaxName);

            // The current user is recorded as both creator and updater of the new row.
            pm.addParameter("@CreateUserID", System.Data.SqlDbType.BigInt, 0, COSystemLib.Ado.SystemUsers.UserID);

            pm.addParameter("@UpdateUserID", System.Data.SqlDbType.BigInt, 0, COSystemLib.Ado.SystemUsers.UserID);


            return DataSource.Execute(strSql, pm);
        }

        #region 楼盘税目分类设置
        /// <summary>
        /// 分页取出楼盘收费项目税目设置
        /// </summary>
        /// <returns></returns>
        public DataTable GetChargeItemTaxByHouse(int pageSize, int currentPage, string houseID, string ChargeItemName, out int totalCount)
        {
            StringBuilder strSql = new StringBuilder();
            ParameterList pm = new ParameterList();

            // The outer ROW_NUMBER numbers the distinct inner rows by the house's OrderStr, and
            // the paging filter below uses that RowIndex.
            strSql.AppendLine("SELECT ROW_NUMBER() OVER(ORDER BY p.OrderStr) RowIndex,* FROM(");
            // DISTINCT collapses the duplicates that come from several charge standards for the
            // same house and item. TaxID is 0 where no tax setting row exists, and IsUseDzBill
            // defaults to 1 and IsYck to 0 for such pairs.
            strSql.AppendLine(@"SELECT DISTINCT a.ID AS HouseID,a.HouseName,c.ID AS ChargeItemID,c.ChargeItemName,d.TaxRate,d.GoodsTaxNo,d.GoodsTaxName,u.UserName,d.UpdateDate,a.OrderStr,ISNULL(d.ID,0) AS TaxID,isnull(d.IsUseDzBill,1) as IsUseDzBill,d.IsCompanyCode,d.Lslbs,isnull(d.IsYck,0) IsYck ");
            // The company name is the first department with TypeID 1 in the chain that
            // FN_System_Department_Father returns for the house's department.
            strSql.AppendLine(" ,(SELECT TOP 1 DepartmentName FROM  FN_System_Department_Father(sd.DepartmentID) WHERE TypeID = 1) AS CompanyName ");
            strSql.AppendLine("FROM dbo.CRM_HouseInfo a with (nolock) ");
            strSql.AppendLine("INNER JOIN dbo.Wygl_Charge_ChargeStandard b with (nolock) ON a.ID=b.HouseID");
            strSql.AppendLine("INNER JOIN dbo.Wygl_Charge_ChargeItem c with (nolock) ON b.ChargeItemID=c.ID");
            strSql.AppendLine("INNER JOIN dbo.CRM_OperatorHouse t with (nolock) ON t.HouseID=a.ID");
            // The LEFT JOIN keeps every house and charge item pair that has a charge standard,
            // whether or not a tax setting has been saved for it.
            strSql.AppendLine("LEFT JOIN Wygl_ChargeItem_Tax_House d with (nolock) ON d.HouseID=a.ID AND d.ChargeItemID=c.ID");
            strSql.AppendLine("LEFT JOIN dbo.System_Users u with (nolock) ON u.UserID=d.UserID");
            strSql.AppendLine(" LEFT JOIN dbo.System_Department sd WITH(nolock) ON sd.ID = a.DepartmentID ");
            // Only houses with ResKind 1 are listed, along with charge items whose IsWork is 1 or
            // null.
            strSql.AppendLine("WHERE 1=1 AND a.ResKind=1 and isnull(c.IsWork,1)=1 ");

            if (!String.IsNullOrEmpty(houseID))
            {

                // houseID is bound as VarChar and compared with the house ID column.
                strSql.AppendLine("AND a.ID=@HouseID");
                pm.addParameter("@HouseID", SqlDbType.VarChar, 0, houseID);
            }
            if (!String.IsNullOrEmpty(ChargeItemName))
            {

                // This is a substring match: "水" matches any item name that contains it.
                strSql.AppendLine("AND c.ChargeItemName like '%' + @ChargeItemName + '%' ");
                pm.addParameter("@ChargeItemName", SqlDbType.VarChar, 0, ChargeItemName);
            }
            // The list is limited to houses linked to the current operator in CRM_OperatorHouse,
            // and the user ID is inlined as a number.
            strSql.AppendLine("AND t.OperatorCode=" + SystemUsers.UserID);
            strSql.AppendLine(") p");
            // currentPage is zero-based. With pageSize 20 and currentPage 2, start is 41 and end
            // is 60.
            int start = currentPage * pageSize + 1;
            int end = (currentPage + 1) * pageSize;
            //分页处理
            StringBuilder pageSql = new StringBuilder();
            pageSql.AppendLine("SELECT * FROM (");
            pageSql.AppendLine(strSql.ToString());
            pageSql.AppendLine(") t");
            pageSql.AppendLine(String.Format("WHERE t.RowIndex BETWEEN {0} AND {1}", start, end));
            // A second statement in the same batch counts all matching rows with no paging, so the
            // DataSet gets two tables that share one parameter list.
            pageSql.AppendLine("SELECT COUNT(1) CNT FROM (");
            pageSql.AppendLine(strSql.ToString());
            pageSql.AppendLine(") t");
            DataSet ds = new DataSet();
            DataSource.QueryDataSet(pageSql.ToString(), pm, ds);
            // Table 1 holds the unpaged count for the caller's pager, and table 0 holds the
            // requested page.
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }

        /// <summary>
        /// 批量保存数据
        /// </summary>
        /// <param name="saveList">要保存的数据</param>
        /// <returns>ReturnCode</returns>
        public ReturnCode SaveChargeItemTax(string saveList)
        {
            ParameterList pm = new ParameterList();
            // saveList is passed through whole to Charge_ChargeItemTaxHouse_Save, whose stored
            // procedure defines its format, along with the current user ID.
            pm.addParameter("@SaveList", SqlDbType.VarChar, 0, saveList);
            pm.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            ReturnCode rt = DataSource.RunProc("Charge_ChargeItemTaxHouse_Save", pm);
            return rt;
        }

        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="taxIDs">记录的ID列表</param>
        /// <returns>ReturnCode</returns>
        public ReturnCode DeleteChargeItemTax(string taxIDs)
        {
            List<string> ids = new List<string>();
            // The input is split on commas, and each part is trimmed of spaces and single quotes;
            // only parts that parse as long are kept. For example, "'12', 7,abc" becomes "12,7",
            // and null is treated as an empty string.
            foreach (string part in (taxIDs ?? "").Split(','))
            {
                long taxID;
                if (long.TryParse(part.Trim().Trim('\''), out taxID))
                {
                    ids.Add(taxID.ToString());
                }
            }
            // The IN list is rebuilt only from the parsed numbers, so no original text reaches the
            // SQL.
            string strSql = "DELETE FROM Wygl_ChargeItem_Tax_House WHERE ID IN(" + string.Join(",", ids.ToArray()) + ")";
            ReturnCode rt = DataSource.Execute(strSql, null);
            return rt;
        }

        /// <summary>
        /// 获得收费项目设置表
        /// </summary>
        /// <param name="id">ID</param>
        /// <returns>DataTable</returns>
        public DataTable GetChargeItemSettingByID(long id)
        {
            DataTable dt = new DataTable();
            // The inner joins return a row only when the referenced charge item and house both
            // still exist; a.* repeats the leading columns, and id is inlined as a number.
            string strSql = @"SELECT a.ChargeItemID,a.TaxRate,a.GoodsTaxNo,a.HouseID,c.HouseName,a.* 
                        FROM dbo.Wygl_ChargeItem_Tax_House a WITH(NOLOCK) 
                        INNER JOIN Wygl_Charge_ChargeItem b WITH(NOLOCK) ON a.ChargeItemID=b.ID
                        INNER JOIN CRM_HouseInfo c WITH(NOLOCK) ON a.HouseID=c.ID
                        WHERE a.ID=" + id;
            DataSource.Query(strSql, null, dt);
            return dt;
        }

        /// <summary>
        /// 添加楼盘
        /// </summary>
        /// <param name="ht">HT</param>
        /// <returns>ReturnCode</returns>
        public ReturnCode AddHouseChargeItem(System.Collections.Hashtable ht)
        {
            string strSql = @"INSERT INTO dbo.Wygl_ChargeItem_Tax_House(HouseID,ChargeItemID,TaxRate,GoodsTaxNo,GoodsTaxName,UserID,UpdateDate,IsPreChargeBilling,IsPreChargeAutoBilling,IsChargeItemBilling,IsBeforeChargeToPre,IsBySchedul,Lslbs,TaxPre,TaxPreCon,CompanyName,TaxNo,Address,LinkPhone,BankName,BankNo,AppID,AppKey,invoiceTerminalCode,IsCompanyCode,PrintByChargeID,Taxcalculation,TaxcalculationName,RecAccount,BillType,BillTaxRate,ZZSTSGL,IsBdc,kprUserName,IsYck,Billtitle,IsToTax,IsAbandoningDiscount)
                        values(@HouseID,@ChargeItemID,@TaxRate,@GoodsTaxNo,@GoodsTaxName,@UpdateUserID,@UpdateDate,@IsPreChargeBilling,@IsPreChargeAutoBilling,@IsChargeItemBilling,@IsBeforeChargeToPre,@IsBySchedul,@Lslbs,@TaxPre,@TaxPreCon,@CompanyName,@TaxNo,@Address,@LinkPhone,@BankName,@BankNo,@AppID,@AppKey,@invoiceTerminalCode,@IsCompanyCode,@PrintByChargeID,@Taxcalculation,@TaxcalculationName,@RecAccount,@BillType,@BillTaxRate,@ZZSTSGL,@IsBdc,@kprUserName,@IsYck,@BillTitle,@IsToTax,@IsAbandoningDiscount)";

            // An empty TaxRate becomes null so that the Decimal parameter stores NULL instead of
            // trying to convert an empty string.
            string taxRate = PublicFuction.CNullToStr(ht["TaxRate"]);
            if (string.IsNullOrEmpty(taxRate)) taxRate = null;

            // BillTaxRate gets the same empty-to-null treatment as TaxRate.
            string billtaxRate = PublicFuction.CNullToStr(ht["BillTaxRate"]);
            if (string.IsNullOrEmpty(billtaxRate)) billtaxRate = null;

            ParameterList pm = new ParameterList();
            // Keys missing from ht fall back to whatever the PublicFuction converters return for
            // null, so the insert does not need every field to be present.
            pm.addParameter("@HouseID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(ht["HouseID"]));
            pm.addParameter("@ChargeItemID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(ht["ChargeItemID"]));
            pm.addParameter("@TaxRate", SqlDbType.Decimal, 0, taxRate);
            pm.addParameter("@GoodsTaxNo", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(ht["GoodsTaxNo"]));
            pm.addParameter("@GoodsTaxName", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(ht["GoodsTaxName"]));

            pm.addParameter("@IsPreChargeBilling", SqlDbType.VarChar, 0, PublicFuction.CNullToInt(ht["IsPreChargeBilling"]));
            pm.addParameter("@IsPreChargeAutoBilling", SqlDbType.Int, 0, PublicFuction.CNullToInt(ht["IsPreChargeAutoBilling"]));
            pm.addParameter("@IsChargeItemBilling", SqlDbType.VarChar, 0, PublicFuction.CNullToInt(ht["IsChargeItemBilling"]));
            pm.addParameter("@IsBeforeChargeToPre", SqlDbType.VarChar, 0, PublicFuction.CNullToInt(ht["IsBeforeChargeToPre"]));
            pm.addParameter("@IsBySchedul", SqlDbType.VarChar, 0, PublicFuction.CNullToInt(ht["IsBySchedul"]));

            pm.addParameter("@Lslbs", SqlDbType.Int, 0, PublicFuction.CNullToInt(ht["Lslbs"]));
            pm.addParameter("@TaxPre", SqlDbType.Int, 0, PublicFuction.CNullToInt(ht["TaxPre"]));
            pm.addParameter("@TaxPreCon", SqlDbType.Int, 0, PublicFuction.CNullToInt(ht["TaxPreCon"]));
            pm.addParameter("@CompanyName", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(ht["CompanyName"]));
            pm.addParameter("@TaxNo", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(ht["TaxNo"]));

            pm.addParameter("@Address", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(ht["Address"]));
            pm.addParameter("@LinkPhone", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(ht["LinkPhone"]));
            pm.addParameter("@BankName", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(ht["BankName"]));
            pm.addParameter("@BankNo", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(ht["BankNo"]));

            pm.addParameter("@AppID", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(ht["AppID"]));
            pm.addParameter("@AppKey", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(ht["AppKey"]));
            pm.addParameter("@invoiceTerminalCode", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(ht["invoiceTerminalCode"]));
            pm.addParameter("@IsCompanyCode", SqlDbType.Int, 0, PublicFuction.CNullToInt(ht["IsCompanyCode"]));
            pm.addParameter("@PrintByChargeID", SqlDbType.Int, 0, PublicFuction.CNullToInt(ht["PrintByChargeID"]));

            pm.addParameter("@Taxcalculation", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(ht["Taxcalculation"]));
            pm.addParameter("@TaxcalculationName", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(ht["TaxcalculationName"]));
            pm.addParameter("@RecAccount", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(ht["RecAccount"]));

            pm.addParameter("@BillTaxRate", SqlDbType.Decimal, 0, billtaxRate);
            pm.addParameter("@BillType", SqlDbType.Int, 0, PublicFuction.CNullToInt(ht["BillType"]));
            pm.addParameter("@ZZSTSGL", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(ht["ZZSTSGL"]));

            pm.addParameter("@IsBdc", SqlDbType.Int, 0, PublicFuction.CNullToInt(ht["IsBdc"]));
            pm.addParameter("@kprUserName", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(ht["kprUserName"]));
            // The UserID and UpdateDate columns come from the current session user and the web
            // server clock, not from ht.
            pm.addParameter("@UpdateUserID", SqlDbType.BigInt, 0, COSystemLib.Ado.SystemUsers.UserID);
            pm.addParameter("@UpdateDate", SqlDbType.DateTime, 0, System.DateTime.Now);
            pm.addParameter("@IsYck", SqlDbType.Int, 0, PublicFuction.CNullToInt(ht["IsYck"]));
            pm.addParameter("@BillTitle", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(ht["BillTitle"]));
            pm.addParameter("@IsToTax", SqlDbType.Int, 0, PublicFuction.CNullToInt(ht["IsToTax"]));
            pm.addParameter("@IsAbandoningDiscount", SqlDbType.Int, 0, PublicFuction.CNullToInt(ht["IsAbandoningDiscount"]));
            return DataSource.Execute(strSql, pm);
        }

        /// <summary>
        /// 编辑楼盘
        /// </summary>
        /// <param name="ht">HT</param>
        /// <returns>ReturnCode</returns>
        public ReturnCode EditHouseChargeItem(System.Collections.Hashtable ht)
        {
            StringBuilder strb = new StringBuilder();
            ReturnCode rt = null;
            strb.Append("Update Wygl_ChargeItem_Tax_House Set ");
            // This follows the same pattern as Edit: the ID must be present and fit Int32, it is
            // removed from the caller's table, and the remaining keys become the SET list.
            if (ht["ID"] != null)
            {
                long id = Convert.ToInt32(ht["ID"]);
                ht.Remove("ID");
                ParameterList pm = new ParameterList();
                int index = 0;
                System.Collections.IDictionaryEnumerator ide = ht.GetEnumerator();
                while (ide.MoveNext())
                {
                    strb.Append("\n [" + ide.Key.ToString().Replace("]", "]]") + "]=");
                    // An empty TaxRate or BillTaxRate is written as a literal null with no
                    // parameter, so the index does not advance. For example, {TaxRate:"",
                    // GoodsTaxNo:"x"} gives "[TaxRate]=null,[GoodsTaxNo]=@P0".
                    if (ide.Key.ToString() == "TaxRate" && ide.Value.ToString() == "")
                    {
                        strb.Append("null,");
                    }
                    else if (ide.Key.ToString() == "BillTaxRate" && ide.Value.ToString() == "")
                    {
                        strb.Append("null,");
                    }
                    else
                    {
                        string paramName = "@P" + index++;
                        strb.Append(paramName + ",");
                        // All other values are bound as VarChar and must be non-null, because
                        // ToString is called on each one.
                        pm.addParameter(paramName, SqlDbType.VarChar, 0, ide.Value.ToString());
                    }
                }
                if (strb.Length > 0) strb.Remove(strb.Length - 1, 1);
                // Unlike AddHouseChargeItem, this update sets UserID and UpdateDate only if the
                // caller includes them in ht.
                strb.Append(" where ID=").Append(id);
                rt = DataSource.Execute(strb.ToString(), pm);
            }
            else
            {
                rt = new ReturnCode();
            }
            return rt;
        }
        #endregion
    }
}
