/*
 * Releases frozen budget money in the cost-control system when a material bill is reversed.
 * ColseBillAndUnFreezeMoney first turns the incoming bill into the material purchase-application
 * IDs behind it. For each of those applications it queries the approved application's budget plan,
 * budget item and the amount still frozen. Where that amount differs from the application price,
 * it sends an unfreeze request through sendRequest. sendRequest passes the parameters to
 * V9DataInterface and turns the JSON reply into an error string that is empty on success. The
 * first non-empty error ends the loop and is returned to the caller.
 */
using COSystemLib;
using BPMWorkFlow = COSystemLib.BPMWorkFlow;
using COSystemLib.Ado;
using COSystemLib.Base;
using COSystemLib.Log;
using System;
using System.Collections;
using System.Data;
using System.Web;
using Newtonsoft.Json.Linq;


namespace Obtelix.Interface
{
    /// <summary>
    /// 成本管控对接
    /// </summary>
   public class AgileCostControl
    {
        public static ILogger dbLog = new DBLogger();
        /// <summary>
        /// 物料领用红冲时解冻金额
        /// </summary>
        /// <returns>错误信息</returns>
        public string ColseBillAndUnFreezeMoney( string BillType, string BillID)
        {           
            // BillType picks how BillID is resolved: "0" treats it as the purchase-application ID
            // itself, "1" as a purchase bill whose details name applications, and "2" as a
            // store-house bill linked to applications through purchase details.
            DataTable BillDT = new DataTable();
            string strSql = string.Empty;
            long billId;
            // Only an ID that parses as a long is placed in the SQL text; any other value returns
            // the error message before the database is queried.
            if (!long.TryParse(BillID, out billId))
            {
                return "单据ID无效";
            }
            if (BillType == "0")//物料申请购买单直接关闭
            {
                // For type 0 the query only selects the ID back, so the loop below receives one
                // row that holds the application ID itself.
                strSql = " SELECT " + billId;
            }
            else if (BillType == "1")// 物料采购单ID
            {
                // DISTINCT makes sure an application spread over several purchase detail lines
                // gives one row and is processed once.
                strSql = "SELECT DISTINCT MaterialApplyBuyBillID FROM dbo.SH_MaterialBuyBillDetail where MaterialBuyBillID=" + billId;
            }
            else if (BillType == "2")// 物料入/出库单
            {
                // A store-house detail with no matching purchase detail gives a null application
                // ID through the LEFT JOIN, and the loop skips that row.
                strSql = "SELECT DISTINCT MaterialApplyBuyBillID FROM SH_StoreHouseBill_BuyDetail a LEFT JOIN dbo.SH_MaterialBuyBillDetail b ON a.MaterialBuyDetailID = b.ID WHERE a.StoreHouseBillID=" + billId;
            }
            // For any BillType other than "0", "1" or "2", strSql is still empty when it reaches
            // this call.
            DataSource.Query(strSql, null, BillDT);
            if (BillDT != null && BillDT.Rows.Count > 0)
            {
                foreach (DataRow dr in BillDT.Rows)
                {
                    // Null or empty IDs are skipped, so an unlinked detail line does not stop the
                    // other applications from being processed.
                    if (dr[0] == DBNull.Value || string.IsNullOrEmpty(dr[0].ToString())) continue;
                    
                    // The inner query groups by application and by purchase bill (mb.ID), and sets
                    // InHouseMoney to the bought total minus the remaining store balance. The
                    // outer query then gives FreezeMoney as the total bought minus the total
                    // in-house. Example: bought 1000 with a balance of 300 gives InHouseMoney 700
                    // and FreezeMoney 300. If no balance rows exist, InHouseMoney is null and
                    // FreezeMoney equals the bought total. Only applications whose workflow task
                    // state is Approved in the BPM database are returned.
                    string sql = @"SELECT ID,TaskID,BudgetItemCode,BudgetItemName,BudgetPlanID,BudgetPlanName,ApplyPrice,ISNULL(SUM(BuyTotalMoney)- ISNULL(SUM(a.InHouseMoney),0),0) AS FreezeMoney FROM (
                                    SELECT  a.ID,f.TaskID,a.BudgetItemCode,a.BudgetItemName,a.BudgetPlanID,a.BudgetPlanName,a.ApplyPrice,SUM(c.BuyTotalMoney) AS BuyTotalMoney,
                                    SUM(c.BuyTotalMoney) - SUM(d.Balance) AS InHouseMoney
                                    FROM SH_MaterialApplyBuyBill a with(nolock)
                                    LEFT JOIN SH_MaterialApplyBuyBillDetail b with(nolock) ON a.ID=b.MaterialApplyBuyBillID 
                                    LEFT JOIN SH_MaterialBuyBillDetail c with(nolock) ON b.ID=c.MaterialApplyBuyBillDetailID
                                    LEFT JOIN SH_MaterialBuyBill mb with(nolock) ON mb.ID=c.MaterialBuyBillID 
                                    LEFT JOIN SH_StoreHouseBill_BuyDetail d with(nolock) ON d.MaterialBuyDetailID=c.ID
                                    LEFT JOIN SH_StoreHouseBill shb with(nolock) ON shb.ID =d.StoreHouseBillID 
                                    LEFT JOIN " + BPMWorkFlow.BPMDBSetting.DBName+ @"..BPM_标准_物料申购审核 f with(nolock) ON a.ID = f.RecordID
                                    LEFT JOIN " + BPMWorkFlow.BPMDBSetting.DBName + @"..BPMInstTasks g with(nolock) ON f.TaskID=g.TaskID 
                                    WHERE a.ID IN (" + PublicFuction.CNullToStr(dr[0].ToString())+ @")  

                                    AND g.State='Approved' GROUP BY a.ID,f.TaskID,a.BudgetItemCode,a.BudgetItemName,a.BudgetPlanID,a.BudgetPlanName,a.ApplyPrice,mb.ID

                                    )a
                                     GROUP BY ID,TaskID,BudgetItemCode,BudgetItemName,BudgetPlanID,BudgetPlanName,ApplyPrice";

                    DataTable ForeignBudgetTable = new DataTable();
                    DataSource.Query(sql, null, ForeignBudgetTable);
                    if (ForeignBudgetTable != null && ForeignBudgetTable.Rows.Count>0)
                    {
                        // Only the first result row is used, and ApplyPrice and FreezeMoney are
                        // compared as strings. If the two strings are equal, no request is sent
                        // for this application.
                        if (ForeignBudgetTable.Rows[0]["ApplyPrice"].ToString() != ForeignBudgetTable.Rows[0]["FreezeMoney"].ToString())
                        {
                            // Detail is a one-element JSON array built by hand. The field values
                            // are copied into it as they are, and ForeignID and the inner Detail
                            // are left empty.
                            string Detail = "[{";
                            Detail += "\"PlanID\":\"" + PublicFuction.CNullToStr(ForeignBudgetTable.Rows[0]["BudgetPlanID"]) + "\",";
                            Detail += "\"ItemCode\":\"" + PublicFuction.CNullToStr(ForeignBudgetTable.Rows[0]["BudgetItemCode"]) + "\",";
                            Detail += "\"ItemName\":\"" + PublicFuction.CNullToStr(ForeignBudgetTable.Rows[0]["BudgetItemName"]) + "\",";
                            Detail += "\"Money\":\"" + PublicFuction.CNullToStr(ForeignBudgetTable.Rows[0]["FreezeMoney"]) + "\",";
                            Detail += "\"ForeignID\":\"\",";
                            Detail += "\"Detail\":\"\"";
                            Detail += "}]";


                            Hashtable ht = new Hashtable();
                            ht.Add("TaskID", ForeignBudgetTable.Rows[0]["TaskID"]);
                            ht.Add("State", "Approved");

                            // The JSON text is URL-encoded before it goes into the parameter table
                            // that V9DataInterface sends.
                            ht.Add("Detail", HttpUtility.UrlEncode(Detail));

                            // "Fin_ForeignBudget_UnFrozen" is the interface code handed to
                            // V9DataInterface to select the remote operation.
                            string result = new AgileCostControl().sendRequest("Fin_ForeignBudget_UnFrozen", ht);

                            // The method returns on the first failure. Applications handled
                            // earlier in the loop have already had their unfreeze request sent.
                            if (!string.IsNullOrEmpty(result))
                            {
                                return result;
                            }

                        }
                    }
                }
            }
            // An empty string tells the caller that no request was needed or that every request
            // succeeded.
            return "";
        }

        /// <summary>
        /// 发送请求
        /// </summary>
        /// <param name="NWCode">参数编码</param>
        /// <param name="ht">请求的json内容</param>
        /// <returns></returns>
        public string sendRequest(string NWCode, Hashtable ht)
        {
            // retstr stays empty unless the reply reports an error or an exception occurs, so ""
            // means success.
            string retstr = string.Empty;
            string ResultMes = string.Empty;
            try
            {
                V9DataInterface v9dataInterface = new V9DataInterface();
                ResultMes = v9dataInterface.SendRequest(NWCode, ht);
                // Line breaks are removed before parsing, and the reply must be a JSON array for
                // this to work.
                JArray jArray = JArray.Parse(ResultMes.Replace("\r\n", ""));
                if (jArray.Count > 0)
                    {
                    JToken jt = jArray[0];
                    string resultCode = jt.SelectToken("Response.Data.NWRespCode").ToString();
                    // Only the first array element is checked. Its Response.Data.NWRespCode must
                    // be "0000" for success; any other code returns the code together with
                    // NWErrMsg.
                    if (!resultCode.Equals("0000"))
                    {
                       retstr = "Java执行出错，错误码，【" + resultCode+ "】，错误信息" + jt.SelectToken("Response.Data.NWErrMsg").ToString();
                    }
                }
                else
                {
                    // An empty array is treated as an error, not as success.
                    retstr = "接口数据返回为空！";
                }
            }
            catch (Exception ex)
            {
                // Any exception, such as a reply that is not JSON or a missing response token,
                // returns the raw reply joined to the exception message. The reply part is empty
                // if SendRequest itself threw.
                retstr = ResultMes + "," + ex.Message;
            }
            return retstr;
        }
    }
}
