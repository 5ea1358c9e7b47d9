/*
 * Turns one voucher batch, made of header rows in dtMain and detail rows in dtDetail, into a
 * single JSON bill and posts it to a finance endpoint whose base address comes from a system
 * parameter. The first header row's VoucherType picks the bill shape: above 10 gives a receivable
 * bill, 2 a collection statement, and 3 a reimbursement refund. Each of these builders copies the
 * same header fields and then maps every detail row into a line item. The JSON response becomes
 * the returned result. On success UpdateReceivePK records the batch guid, and on a reported
 * failure UpdateReceiveRemark stores the returned message.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Web.Script.Serialization;
using Newtonsoft.Json;
using System.Collections.Generic;
using COSystemLib.Base;

namespace WyglClass.Charge
{
    /// <summary>
    /// 导出凭证到畅捷通T6
    /// </summary>
    public partial class ExportUFIDAForWygl
    {
        #region 推送财务数据到财务接口
        /// <summary>
        /// 推送财务数据到财务接口
        /// </summary>
        /// <param name="dtMain"></param>
        /// <param name="dtDetail"></param>
        /// <param name="ClosingDay"></param>
        public ECSSalesResult PostCWToECSInterface(DataTable dtMain, DataTable dtDetail,string ClosingDay)
        {
            // Starts as a default instance and is returned unchanged when dtMain has no rows, the
            // URL parameter is empty or the response is empty.
            ECSSalesResult Result = new ECSSalesResult();

            JavaScriptSerializer jss = new JavaScriptSerializer();
            // Raises the serializer's length limit so that batches with many detail rows can
            // serialize without hitting the default cap.
            jss.MaxJsonLength = Int32.MaxValue;
            
            string responseStr = string.Empty;
            string jsonStr = string.Empty;
            // With no header rows, no request is built or sent.
            if (dtMain.Rows.Count > 0)
            {
                COSystemLib.Ado.SystemParamValue ado = new COSystemLib.Ado.SystemParamValue();
                // Only the base address is read here; the endpoint path is appended inside the try
                // block according to VoucherType.
                string PostUrl = ado.getParamValue("30320002", "1").ToString();
                // Only the first header row is read, so the type, batch guid, dates and
                // organisation fields of that row stand for the whole batch.
                int VoucherType = PublicFuction.CNullToInt(dtMain.Rows[0]["VoucherType"]);
                string VoucherBatchGuid = PublicFuction.CNullToStr(dtMain.Rows[0]["VoucherBatchGuid"]);


                // 应收类型（YSLX01租金 YSLX02积分调整 YSLX03 调整金额）
                // 收入类型（01物业费  02经营性租赁 03车位费  04中央空调）
                if (VoucherType > 10)
                {
                    // Types above 10 share one receivable bill shape and differ only in income
                    // type: "02" by default, "03" for 13 or 15, and "04" for 14. For example, type
                    // 15 gives "03" and type 12 gives "02".
                    string incomeType = "02";
                    if (VoucherType == 13 || VoucherType == 15)
                    {
                        incomeType = "03";
                    }
                    if (VoucherType == 14)
                    {
                        incomeType = "04";
                    }

                    #region 应收单

                    ECSReceivable preject = new ECSReceivable();
                    // The title is the closing day as yyyyMMdd, a dash, PreSaleNo, the fixed
                    // label, and then the voucher begin and end dates as yyyyMMdd inside brackets.
                    // The collection and refund bills use the same format.
                    preject.title = PublicFuction.CNullToDate(ClosingDay).ToString("yyyyMMdd") + "-" + PublicFuction.CNullToStr(dtMain.Rows[0]["PreSaleNo"]) + "收入入账【" + PublicFuction.CNullToDate(dtMain.Rows[0]["VoucherBeginDate"]).ToString("yyyyMMdd") + "-" + PublicFuction.CNullToDate(dtMain.Rows[0]["VoucherEndDate"]).ToString("yyyyMMdd") + "】";
                    // The batch guid is the business number sent to the endpoint, and it is also
                    // the key written back once the push succeeds.
                    preject.busiSysNo = VoucherBatchGuid;
                    preject.sourceSys = "002";
                    preject.applyName = PublicFuction.CNullToStr(dtMain.Rows[0]["Account"]);
                    preject.applyDept = PublicFuction.CNullToStr(dtMain.Rows[0]["DepartmentID"]);
                    preject.applyTime = PublicFuction.CNullToDate(ClosingDay).ToString("yyyy-MM-dd");
                    preject.propertyPro = PublicFuction.CNullToStr(dtMain.Rows[0]["PreSaleNo"]);
                    preject.busiComp = PublicFuction.CNullToStr(dtMain.Rows[0]["Org_Code"]);
                    preject.customer = "";
                    preject.remarks = "";
                    List<IncomeDetailArea> IncomeDetail = new List<IncomeDetailArea>();
                    for (int Detail = 0; Detail < dtDetail.Rows.Count; Detail++)
                    {
                        IncomeDetailArea Detail_Item = new IncomeDetailArea();
                        DataRow dr = dtDetail.Rows[Detail];

                        Detail_Item.incomeType = incomeType;
                        Detail_Item.chargePro = PublicFuction.CNullToStr(dr["ChargeItemCode"]);
                        Detail_Item.busiDept = PublicFuction.CNullToStr(dtMain.Rows[0]["Dep_Code"]);
                        // Receivable amounts are formatted to exactly two decimals, so a stored
                        // 100 is sent as "100.00".
                        Detail_Item.receivableAmount = PublicFuction.CNullToDec(dr["TotalAmount"]).ToString("0.00");
                        // TaxRate is held as a percentage and is sent as a fraction rounded to two
                        // places. For example, 9 becomes "0.09", and 6.5 gives 0.065, which
                        // decimal midpoint-to-even rounding turns into "0.06".
                        Detail_Item.tariffReat = Math.Round((PublicFuction.CNullToDec(dr["TaxRate"]) / 100), 2).ToString("0.00");
                        Detail_Item.amountExcludTax = PublicFuction.CNullToDec(dr["NotTaxAmount"]).ToString("0.00");
                        Detail_Item.taxAmount = PublicFuction.CNullToDec(dr["TaxAmount"]).ToString("0.00");
                        // A row whose IsModify converts to 1 is sent as YSLX02; any other value is
                        // sent as YSLX01.
                        Detail_Item.receivableType = PublicFuction.CNullToInt(dr["IsModify"]) == 1 ? "YSLX02" : "YSLX01";
                        IncomeDetail.Add(Detail_Item);
                    }

                    preject.incomeDetailArea = IncomeDetail;

                    jsonStr = jss.Serialize(preject).Replace("\\u003e", ">");
                    #endregion
                }
                else if (VoucherType == 2) // 收款单
                {
                    #region 收款单
                    ECSSales sales = new ECSSales();
                    sales.title = PublicFuction.CNullToDate(ClosingDay).ToString("yyyyMMdd") + "-" + PublicFuction.CNullToStr(dtMain.Rows[0]["PreSaleNo"]) + "收入入账【" + PublicFuction.CNullToDate(dtMain.Rows[0]["VoucherBeginDate"]).ToString("yyyyMMdd") + "-" + PublicFuction.CNullToDate(dtMain.Rows[0]["VoucherEndDate"]).ToString("yyyyMMdd") + "】";
                    sales.busiSysNo = VoucherBatchGuid;
                    sales.sourceSys = "002";
                    sales.applyName = PublicFuction.CNullToStr(dtMain.Rows[0]["Account"]);
                    sales.applyDept = PublicFuction.CNullToStr(dtMain.Rows[0]["DepartmentID"]);
                    sales.applyTime = PublicFuction.CNullToDate(ClosingDay).ToString("yyyy-MM-dd");
                    sales.propertyPro = PublicFuction.CNullToStr(dtMain.Rows[0]["PreSaleNo"]);
                    sales.busiComp = PublicFuction.CNullToStr(dtMain.Rows[0]["Org_Code"]);
                    sales.collNo = "";
                    // The payment amount is the header's batch total passed as its plain string
                    // form, without the two-decimal formatting used in the receivable bill.
                    sales.paymentAmount = PublicFuction.CNullToStr(dtMain.Rows[0]["VoucherBatchAmount"]);
                    // The paid amount and the total commission are sent as "0" on every collection
                    // statement.
                    sales.paidAmount = "0";
                    sales.totalCommission = "0";
                    sales.paymentPeriod = PublicFuction.CNullToDate(dtMain.Rows[0]["VoucherBeginDate"]).ToString("yyyyMMdd") + "-" + PublicFuction.CNullToDate(dtMain.Rows[0]["VoucherEndDate"]).ToString("yyyyMMdd");
                    sales.remarks = "";
                    List<SalesDetailArea> SalesDetail = new List<SalesDetailArea>();
                    for (int Detail = 0; Detail < dtDetail.Rows.Count; Detail++)
                    {
                        SalesDetailArea SalesDetail_Item = new SalesDetailArea();
                        DataRow dr = dtDetail.Rows[Detail];

                        SalesDetail_Item.merchants = "";
                        SalesDetail_Item.chargePro = PublicFuction.CNullToStr(dr["ChargeItemCode"]);
                        SalesDetail_Item.busiDept = PublicFuction.CNullToStr(dtMain.Rows[0]["Dep_Code"]);
                        SalesDetail_Item.paymentMethod = PublicFuction.CNullToStr(dr["SquareTypeCode"]);// 01银行转账 02 支票 03 汇票 04 电汇 05 现金  06 其他 个人

                        // The payment type is "0" placed before the detail row's own VoucherType,
                        // so a row type of 1 is sent as "01".
                        SalesDetail_Item.paymentType = "0" + PublicFuction.CNullToStr(dr["VoucherType"]);// 01预收款 02暂存款 03应收款 04 预收款抵扣 05 暂存款抵扣 06 应收款抵扣
                        SalesDetail_Item.receivableAmount = PublicFuction.CNullToStr(dr["TotalAmount"]);
                        // Collection lines send the tax rate as a whole-number string from
                        // CNullToInt, not the fraction that receivable lines send.
                        SalesDetail_Item.tariffReat = PublicFuction.CNullToInt(dr["TaxRate"]).ToString();
                        SalesDetail_Item.amountExcludTax = PublicFuction.CNullToStr(dr["NotTaxAmount"]);
                        SalesDetail_Item.taxAmount = PublicFuction.CNullToStr(dr["TaxAmount"]);
                        SalesDetail.Add(SalesDetail_Item);
                    }

                    sales.salesDetailArea = SalesDetail;
                    jsonStr = jss.Serialize(sales).Replace("\\u003e", ">");
                    #endregion
                }

                else if (VoucherType == 3) // 报销付款单
                {
                    #region 报销付款单
                    ECSRefund refund = new ECSRefund();
                    refund.title = PublicFuction.CNullToDate(ClosingDay).ToString("yyyyMMdd") + "-" + PublicFuction.CNullToStr(dtMain.Rows[0]["PreSaleNo"]) + "收入入账【" + PublicFuction.CNullToDate(dtMain.Rows[0]["VoucherBeginDate"]).ToString("yyyyMMdd") + "-" + PublicFuction.CNullToDate(dtMain.Rows[0]["VoucherEndDate"]).ToString("yyyyMMdd") + "】";
                    refund.busiSysNo = VoucherBatchGuid;
                    refund.sourceSys = "002";
                    refund.applyName = PublicFuction.CNullToStr(dtMain.Rows[0]["Account"]);
                    refund.applyDept = PublicFuction.CNullToStr(dtMain.Rows[0]["DepartmentID"]);
                    refund.applyTime = PublicFuction.CNullToDate(ClosingDay).ToString("yyyy-MM-dd");
                    refund.propertyPro = PublicFuction.CNullToStr(dtMain.Rows[0]["PreSaleNo"]);
                    refund.busiComp = PublicFuction.CNullToStr(dtMain.Rows[0]["Org_Code"]);

                    // The refund total comes from the header's batch amount, while each line below
                    // carries its own TotalAmount.
                    refund.refundAmount = PublicFuction.CNullToStr(dtMain.Rows[0]["VoucherBatchAmount"]);
                    refund.paymentPeriod = PublicFuction.CNullToDate(dtMain.Rows[0]["VoucherBeginDate"]).ToString("yyyyMMdd") + "-" + PublicFuction.CNullToDate(dtMain.Rows[0]["VoucherEndDate"]).ToString("yyyyMMdd");
                    refund.remarks = "";
                    List<RefundInformArea> Detail = new List<RefundInformArea>();
                    for (int i = 0; i < dtDetail.Rows.Count; i++)
                    {
                        RefundInformArea Detail_Item = new RefundInformArea();
                        DataRow dr = dtDetail.Rows[i];

                        Detail_Item.merchants = "";
                        Detail_Item.chargePro = PublicFuction.CNullToStr(dr["ChargeItemCode"]);
                        Detail_Item.refundAmount = PublicFuction.CNullToStr(dr["TotalAmount"]);
                        Detail_Item.tariffReat = PublicFuction.CNullToInt(dr["TaxRate"]).ToString();
                        Detail_Item.amountExcludTax = PublicFuction.CNullToStr(dr["NotTaxAmount"]);
                        Detail_Item.taxAmount = PublicFuction.CNullToStr(dr["TaxAmount"]);
                        Detail.Add(Detail_Item);
                    }

                    refund.refundInformArea = Detail;
                    jsonStr = jss.Serialize(refund).Replace("\\u003e", ">");
                    #endregion
                }

                // The post, the parse and the write-backs all run inside this block. Any exception
                // from them is logged with the URL and the response text and then rethrown with
                // only the response text as its message.
                try
                {
                    // The default log label covers the receivable case; the branches below replace
                    // it for the other two bill types.
                    string LogTitle = "应收单";
                    // With an empty base address, nothing is posted or logged and the default
                    // result is returned.
                    if (!string.IsNullOrEmpty(PostUrl))
                    {
                        // 接口访问地址
                        if (VoucherType > 10)
                        {
                            PostUrl = PostUrl + "/fssc/bill/receivable";
                        }
                        else if (VoucherType == 2)
                        {
                            PostUrl = PostUrl + "/fssc/bill/receivablesStatement";// 收款单
                            LogTitle = "收款单";
                        }
                        else
                        {
                            PostUrl = PostUrl + "/fssc/bill/refundReimbursement";// 报销付款单
                            LogTitle = "报销单";
                        }

                        // The request body is logged before the call, so it appears in both logs
                        // even if the post then throws.
                        new COSystemLib.Ado.SystemOperationLog().add("推送财务数据到财务接口请求数据[" + LogTitle + "]:" + jsonStr);
                        dbLog.LogMessage("推送财务数据到财务接口请求数据[" + LogTitle + "]:" + jsonStr);
                        responseStr = COSystemLib.Base.DoHttpPost.DoPostJson(jsonStr, PostUrl);
                        // An empty response is logged as a failure. No write-back happens, and the
                        // caller receives the default result.
                        if (PublicFuction.CNullToStr(responseStr) != "")
                        {
                            // The parsed response becomes the value returned to the caller. Its
                            // success flag decides whether the batch guid is written back or the
                            // returned message is stored as the batch remark.
                            Result = Newtonsoft.Json.JsonConvert.DeserializeObject<ECSSalesResult>(responseStr);
                            if (Result.success)
                            {
                                #region 更新数据
                                // 回写表头 SynReturnPK  字段
                                UpdateReceivePK(VoucherBatchGuid, VoucherBatchGuid);
                                new COSystemLib.Ado.SystemOperationLog().add("推送财务数据到财务接口成功[" + LogTitle + "]:" + responseStr);
                                dbLog.LogMessage("推送财务数据到财务接口成功[" + LogTitle + "]:" + responseStr);
                                #endregion
                            }
                            else
                            {
                                // The endpoint's failure message is stored against the batch, so
                                // the reason is kept with the data as well as in the logs.
                                UpdateReceiveRemark(VoucherBatchGuid, Result.message);
                                new COSystemLib.Ado.SystemOperationLog().add("推送财务数据到财务接口失败[" + LogTitle + "]:" + responseStr);
                                dbLog.LogMessage("推送财务数据到财务接口失败[" + LogTitle + "]" + responseStr);

                            }
                        }
                        else
                        {
                            new COSystemLib.Ado.SystemOperationLog().add("推送财务数据到财务接口失败,responseStr:" + responseStr);
                            dbLog.LogMessage("推送财务数据到财务接口失败[" + LogTitle + "]:" + responseStr);
                        }
                    }
                }
                catch (Exception)
                {
                    // Both the URL and the response text are logged, because the exception that is
                    // rethrown below keeps only the response text.
                    new COSystemLib.Ado.SystemOperationLog().add("推送财务数据到财务接口失败,postUrl:" + PostUrl);
                    new COSystemLib.Ado.SystemOperationLog().add("推送财务数据到财务接口失败,responseStr:" + responseStr);
                    dbLog.LogMessage("推送财务数据到财务接口失败,postUrl:" + PostUrl);
                    dbLog.LogMessage("推送财务数据到财务接口失败,responseStr:" + responseStr);
                    throw new Exception(responseStr);
                }
            }

            // The caller receives either the parsed endpoint response or the default instance when
            // no response was parsed.
            return Result;
        }
        #endregion
    }
}
