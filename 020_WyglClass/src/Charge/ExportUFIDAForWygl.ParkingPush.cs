/*
 * Pushes finance voucher batches built by stored procedures to an external HTTP endpoint, then
 * records the endpoint's reply against each batch. The three PostCWToInterface overloads share one
 * flow: a procedure returns a header table and a detail table, details are grouped under headers
 * by VoucherBatchGuid, and each header is serialized as a one-element JSON array and posted to
 * postUrl + "/addGatherBillInfo". The ResultData reply then decides whether a returned pk or an
 * error text is written back through UpdateReceivePK or UpdateReceiveRemark. The closing-day
 * overload also runs ChargeAPIDayClosing after each recorded pk. The two DataSync methods run a
 * per-database push on each configured database whose DBAccessID is above 1.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using COSystemLib;
using COSystemLib.Ado;
using COSystemLib.Base;
using COSystemLib.Base.DataAccess;
using COSystemLib.Base.FunctionHelper;
using WyglClass;
using System.Web.Script.Serialization;
using Newtonsoft.Json;
using System.Data.Common;
using COSystemLib.WF;
using COSystemLib.Base.P2PInfc;
using COSystemLib.Base.Security;
using COSystemLib.Log;

namespace WyglClass.Charge
{
    #region 构建推送账单数据类
    /// <summary>
    /// 财务凭证
    /// </summary>
    public partial class ExportUFIDAForWygl
    {
        /// <summary>
        /// 推送财务数据到财务接口
        /// </summary>
        /// <param name="subconn">数据库连接池</param>
        /// <param name="VoucherNo">批次号-业务的唯一标识</param>
        /// <param name="ClosingDay">关账期间</param>
        /// <param name="PrecinctID">小区ID</param>
        /// <param name="UserID">操作用户ID</param>
        public void PostCWToInterface(SqlConnection subconn, string VoucherNo, string ClosingDay, long PrecinctID, long UserID)
        {
            // 获取主库的数据库连接
            DBAccessPageUrl dBAccessPageUrl = new DBAccessPageUrl();
            // The endpoint setting is read from the main database, not from subconn, so every
            // sub-database push targets the same base URL.
            string ConStr = dBAccessPageUrl.GetMainServer();
            // This connection is only handed to getParamValue; the method itself never opens it or
            // runs a query on it.
            SqlConnection conn = new SqlConnection(ConStr);
            // 获取服务器的地址
            SystemParamValue sysv = new SystemParamValue();
            // The system parameter supplies the base URL. This lookup happens before the try
            // block, so an exception here reaches the caller instead of the catch at the end. If
            // the value is empty, nothing is posted, responseStr stays empty and no batch gets a
            // write-back.
            string postUrl = sysv.getParamValue(conn, "30320002", "1").ToString();
            //请求参数转对象
            System.Web.Script.Serialization.JavaScriptSerializer j = new System.Web.Script.Serialization.JavaScriptSerializer();
            // JavaScriptSerializer refuses to produce output longer than its default
            // MaxJsonLength. Raising the limit lets a batch with many detail rows serialize
            // instead of throwing InvalidOperationException.
            j.MaxJsonLength = Int32.MaxValue;
            // This is replaced by each deserialized reply, so it only holds the reply for the
            // batch currently being processed.
            ResultData result = new ResultData();

            // responseStr and xmlString are declared outside the try so the catch can log the last
            // payload. responseStr keeps its previous value only when postUrl is empty, and in
            // that case it never leaves string.Empty.
            string responseStr = string.Empty;
            string xmlString = string.Empty;
            try
            {
                ParameterList dbParameters = new ParameterList();
                // UserID, PrecinctID, VoucherNo and the closing day select and stamp the rows that
                // the procedure gathers for this push.
                dbParameters.addParameter("@UserID", SqlDbType.BigInt, 0, UserID);
                dbParameters.addParameter("@PrecinctID", SqlDbType.BigInt, 0, PrecinctID);
                dbParameters.addParameter("@VoucherNo", SqlDbType.VarChar, 50, VoucherNo);
                // ClosingDay is sent as a string declared ten characters wide, which matches a
                // yyyy-MM-dd day.
                dbParameters.addParameter("@PaidDate", SqlDbType.VarChar, 10, ClosingDay);
                DataSet set = new DataSet();
                // The procedure fills the DataSet on the sub-database connection. Table 0 is read
                // as one row per voucher batch and table 1 as detail rows, and the two are tied
                // together by the VoucherBatchGuid column.
                DataSource.RunProc(subconn, "Charge_API_CarInterface_Save_Auto", dbParameters, set);
                // With fewer than two result tables nothing is pushed and nothing is logged, so an
                // empty or changed procedure result goes unnoticed.
                if (set.Tables.Count > 1)
                {
                    List<CWInterFaceMain2> cwInterFaceList = new List<CWInterFaceMain2>();
                    DataTable dataTable1 = set.Tables[0];
                    DataTable dataTable2 = set.Tables[1];
                    // Each header row gets its own HTTP request and its own reply handling, so one
                    // batch's reply never affects another batch's write-back.
                    for (int v = 0; v < dataTable1.Rows.Count; v++)
                    {
                        // The current time to the millisecond, such as the 17-digit pattern
                        // yyyyMMddHHmmssfff, becomes receiptid. The same value is passed as the
                        // serial to UpdateReceivePK and UpdateReceiveRemark, which ties the
                        // write-back to this request.
                        string iLegalBatchSno = DateTime.Now.ToString("yyyyMMddHHmmssfff");
                        // The batch key selects this header's detail rows below and is the batch
                        // passed to ChargeAPIDayClosing.
                        string iBatchGuid = PublicFuction.CNullToStr(dataTable1.Rows[v]["VoucherBatchGuid"]);
                        CWInterFaceMain2 cwInter = new CWInterFaceMain2();

                        cwInter.receiptid = iLegalBatchSno;
                        cwInter.org_code = PublicFuction.CNullToStr(dataTable1.Rows[v]["Org_Code"]);
                        cwInter.dept_code = PublicFuction.CNullToStr(dataTable1.Rows[v]["Dep_Code"]);
                        // billdate comes from ClosingDay, not from the row. A day-only value
                        // prints with a 00:00:00 time part.
                        cwInter.billdate = PublicFuction.CNullToDate(ClosingDay).ToString("yyyy-MM-dd HH:mm:ss");
                        cwInter.creator = PublicFuction.CNullToStr(dataTable1.Rows[v]["VoucherUserAccount"]);
                        // allpaymny and batchmny both take VoucherBatchAmount unformatted, so the
                        // two fields always carry the same text. Detail amounts, by contrast, are
                        // fixed at four decimals.
                        cwInter.allpaymny = PublicFuction.CNullToStr(dataTable1.Rows[v]["VoucherBatchAmount"]);
                        // billcount is taken from the procedure's column and is not computed from
                        // the number of detail rows matched below.
                        cwInter.billcount = PublicFuction.CNullToStr(dataTable1.Rows[v]["BillCount"]);
                        cwInter.batchmny = PublicFuction.CNullToStr(dataTable1.Rows[v]["VoucherBatchAmount"]);
                        cwInter.batchsno = PublicFuction.CNullToStr(dataTable1.Rows[v]["VoucherBatchGuid"]);
                        cwInter.servicetype = PublicFuction.CNullToStr(dataTable1.Rows[v]["ServiceType"]);
                        cwInter.raetype = PublicFuction.CNullToStr(dataTable1.Rows[v]["VoucherType"]);
                        cwInter.business = PublicFuction.CNullToStr(dataTable1.Rows[v]["ChargeItemBusiness"]);

                        List<CWInterFaceDetail> CWInterFaceDetailList = new List<CWInterFaceDetail>();
                        // Every detail row is scanned for every header, so the work grows as
                        // headers times details. A detail whose VoucherBatchGuid matches no header
                        // is never sent.
                        for (int i = 0; i < dataTable2.Rows.Count; i++)
                        {
                            CWInterFaceDetail CWInterFaceDetail = new CWInterFaceDetail();
                            //遍历记录
                            DataRow dr2 = dataTable2.Rows[i];
                            // String == is an ordinal, case-sensitive comparison, so a key that
                            // differs only in letter case from the header's does not match.
                            if (iBatchGuid == PublicFuction.CNullToStr(dr2["VoucherBatchGuid"]))
                            {
                                CWInterFaceDetail.customertype = PublicFuction.CNullToStr(dr2["CustomerType"]);
                                CWInterFaceDetail.project = PublicFuction.CNullToStr(dr2["ChargeItemCode"]);
                                CWInterFaceDetail.bankaccount = PublicFuction.CNullToStr(dr2["BankAccount"]);
                                CWInterFaceDetail.settlementmethod = PublicFuction.CNullToStr(dr2["SquareTypeCode"]);
                                CWInterFaceDetail.customer = PublicFuction.CNullToStr(dr2["CustomerCode"]);
                                CWInterFaceDetail.invoiceno = PublicFuction.CNullToStr(dr2["BillNum"]);
                                // The "0.0000" format pads or rounds to four decimals, so 12.5
                                // becomes "12.5000". The decimal separator follows the current
                                // thread culture.
                                CWInterFaceDetail.taxmny = PublicFuction.CNullToDec(dr2["TotalAmount"]).ToString("0.0000");
                                // The tax rate goes out as a whole-number string with no decimals,
                                // unlike the amount fields.
                                CWInterFaceDetail.taxrate = PublicFuction.CNullToInt(dr2["TaxRate"]).ToString();
                                CWInterFaceDetail.taxcount = PublicFuction.CNullToDec(dr2["TaxAmount"]).ToString("0.0000");
                                CWInterFaceDetail.pamount = PublicFuction.CNullToDec(dr2["BeforeYearAmount"]).ToString("0.0000");
                                CWInterFaceDetail.aamount = PublicFuction.CNullToDec(dr2["AfterAmount"]).ToString("0.0000");
                                CWInterFaceDetail.yeartaxmny = PublicFuction.CNullToDec(dr2["YearTaxmny"]).ToString("0.0000");
                                CWInterFaceDetail.yeartaxcount = PublicFuction.CNullToDec(dr2["YearTaxCount"]).ToString("0.0000");
                                CWInterFaceDetail.yearmount = PublicFuction.CNullToDec(dr2["YearMount"]).ToString("0.0000");
                                CWInterFaceDetail.pataxcount = PublicFuction.CNullToDec(dr2["PaTaxCount"]).ToString("0.0000");
                                CWInterFaceDetail.pataxmny = PublicFuction.CNullToDec(dr2["PaTaxmny"]).ToString("0.0000");
                                CWInterFaceDetail.aataxcount = PublicFuction.CNullToDec(dr2["AaTaxCount"]).ToString("0.0000");
                                CWInterFaceDetail.aataxmny = PublicFuction.CNullToDec(dr2["AaTaxmny"]).ToString("0.0000");
                                CWInterFaceDetail.remark = PublicFuction.CNullToStr(dr2["Remark"]);
                                CWInterFaceDetail.paymentno = PublicFuction.CNullToStr(dr2["PayBillNo"]);
                                // othermoney is passed as the raw column text, without the
                                // four-decimal formatting used for the other amounts.
                                CWInterFaceDetail.othermoney = PublicFuction.CNullToStr(dr2["NotTaxAmount"]);
                                // paymentdate keeps only the day part, with no time.
                                CWInterFaceDetail.paymentdate = PublicFuction.CNullToDate(dr2["PaymentDate"]).ToString("yyyy-MM-dd");
                                CWInterFaceDetailList.Add(CWInterFaceDetail);
                            }

                        }
                        // The matched details are attached even when none matched, which sends an
                        // empty receiptdetail array.
                        cwInter.receiptdetail = CWInterFaceDetailList;
                        cwInterFaceList.Clear();
                        // The serialized payload is always a JSON array with exactly this one
                        // batch object, carrying its receiptdetail list nested inside.
                        cwInterFaceList.Add(cwInter);
                        // cwInterFaceList is created once, before the batch loop, and is cleared
                        // before each batch is added. So each post carries only the current batch.
                        xmlString = j.Serialize(cwInterFaceList).Replace("\\u003e", ">");

                        // 推送到财务数据
                        if (!String.IsNullOrEmpty(postUrl))
                        {
                            // The fixed path is appended to the configured base URL, so the base
                            // URL should not already contain this path.
                            string requestUrl = postUrl + "/addGatherBillInfo";
                            // The request body is logged twice before sending: once into the
                            // sub-database through addLog and once through dbLog.
                            addLog(subconn, "推送财务数据到财务接口请求数据:" + xmlString, UserID);
                            dbLog.LogMessage("推送财务数据到财务接口请求数据:" + xmlString);
                            // The reply body text is kept in responseStr, and only that text
                            // drives the write-back below.
                            responseStr = DoHttpPost.DoPost(xmlString, requestUrl, "text/xml");
                        }
                        // An empty reply, or a batch that was never posted, leaves the batch
                        // without any write-back and without a result log entry.
                        if (PublicFuction.CNullToStr(responseStr) != "")
                        {
                            // A reply that is not valid JSON makes Newtonsoft.Json throw. The
                            // catch below then ends the whole loop, so later batches in this call
                            // are not posted.
                            result = JsonConvert.DeserializeObject<ResultData>(responseStr);
                            // Result "0" with at least one success entry counts as full success.
                            // Result "0" with an empty success list does not match the next test
                            // either, so it falls to the failure branch.
                            if (PublicFuction.CNullToStr(result.result).Equals("0") && result.success.Count > 0)
                            {
                                for (int k = 0; k < result.success.Count; k++)
                                {
                                    // Each success entry writes its pk back under its own batchno,
                                    // using this request's receiptid as the serial.
                                    UpdateReceivePK(subconn, result.success[k].batchno, result.success[k].pk, iLegalBatchSno);
                                    // Day closing runs once per success entry with the same
                                    // arguments, so a reply with three success entries closes the
                                    // same batch three times.
                                    ChargeAPIDayClosing(subconn, ClosingDay, UserID, iBatchGuid);
                                }
                                addLog(subconn, "推送财务数据到财务接口成功,responseStr:" + responseStr, UserID);
                                dbLog.LogMessage("推送财务数据到财务接口成功,responseStr:" + responseStr);
                            }
                            else if (PublicFuction.CNullToStr(result.result).Equals("1") && result.fail != null && result.fail.Count > 0)
                            {
                                // Result "1" is handled as a partial result: a fail entry that
                                // still carries a pk is treated like a success, and one without a
                                // pk gets its errorinfo stored as a remark.
                                for (int k = 0; k < result.fail.Count; k++)
                                {
                                    if (PublicFuction.CNullToStr(result.fail[k].pk).ToString() != "")
                                    {
                                        UpdateReceivePK(subconn, result.fail[k].batchno, result.fail[k].pk, iLegalBatchSno);
                                        ChargeAPIDayClosing(subconn, ClosingDay, UserID, iBatchGuid);
                                    }
                                    else
                                    {
                                        UpdateReceiveRemark(subconn, result.fail[k].batchno, result.fail[k].errorinfo, iLegalBatchSno);
                                    }
                                }
                                // This branch logs with the same success text as the "0" branch,
                                // so the log alone cannot tell a partial result from a full
                                // success.
                                addLog(subconn, "推送财务数据到财务接口成功,responseStr:" + responseStr, UserID);
                                dbLog.LogMessage("推送财务数据到财务接口成功,responseStr:" + responseStr);
                            }
                            else
                            {
                                // Any other result code lands here, including "0" with no success
                                // entries and "1" with no fail entries. The null test in the loop
                                // condition lets a reply without a fail list still be logged.
                                for (int k = 0; result.fail != null && k < result.fail.Count; k++)
                                {
                                    UpdateReceiveRemark(subconn, result.fail[k].batchno, result.fail[k].errorinfo, iLegalBatchSno);
                                }
                                addLog(subconn, "推送财务数据到财务接口失败,responseStr:" + responseStr, UserID);
                                dbLog.LogMessage("推送财务数据到财务接口失败,responseStr:" + responseStr);
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Every exception is swallowed here, so the caller never learns the push failed.
                // The log records the last serialized batch, or an empty string if the failure
                // came before the first serialization.
                addLog(subconn, "推送财务数据到财务接口失败,postUrl:" + xmlString, UserID);
            }
        }


        /// <summary>
        /// 推送财务数据到财务接口
        /// </summary>
        /// <param name="subconn">数据库连接</param>
        /// <param name="ChargePaymentID">卡充值明细ID</param>
        /// <param name="UserID">操作用户ID</param>
        public void PostCWToInterface(SqlConnection subconn, string ChargePaymentID, long UserID)
        {
            //获取批次号VoucherNo
            string VoucherNo = System.DateTime.Now.ToString("yyyyMMddHHmmssfff");

            // 缴费日期
            string VoucherCate = System.DateTime.Now.ToString("yyyy-MM-dd");

            // 获取主库的数据库连接
            DBAccessPageUrl dBAccessPageUrl = new DBAccessPageUrl();
            // As in the closing-day overload, the endpoint setting comes from the main database,
            // while the data and the write-back use subconn.
            string ConStr = dBAccessPageUrl.GetMainServer();
            SqlConnection conn = new SqlConnection(ConStr);
            // 获取登录服务的地址
            SystemParamValue sysv = new SystemParamValue();
            // This is read outside the try, so a failure here propagates to the caller. An empty
            // value skips every post.
            string postUrl = sysv.getParamValue(conn, "30320002", "1").ToString();
            //请求参数转对象
            System.Web.Script.Serialization.JavaScriptSerializer j = new System.Web.Script.Serialization.JavaScriptSerializer();
            // The limit is lifted for the same reason as above, so large batches serialize instead
            // of throwing.
            j.MaxJsonLength = Int32.MaxValue;
            ResultData result = new ResultData();


            // These two are kept outside the try so the catch can log the most recent payload.
            string responseStr = string.Empty;
            string xmlString = string.Empty;

            try
            {
                //需要推送的表(TodayChargePayment)
                ParameterList dbParameters = new ParameterList();
                // VoucherNo is the millisecond timestamp taken when this method starts, so every
                // batch from one call shares it, while each batch's receiptid is taken later
                // inside the loop.
                dbParameters.addParameter("@UserID", SqlDbType.BigInt, 0, UserID);
                dbParameters.addParameter("@VoucherNo", SqlDbType.VarChar, 50, VoucherNo);
                // PaidDate is today's date in yyyy-MM-dd form, taken at method start. A call that
                // runs across midnight still uses the earlier day.
                dbParameters.addParameter("@PaidDate", SqlDbType.VarChar, 50, VoucherCate);
                // Rows are chosen by ChargePaymentID instead of by precinct and closing day. The
                // string is passed to the procedure without parsing.
                dbParameters.addParameter("@ChargePaymentID", SqlDbType.VarChar, 0, ChargePaymentID);
                DataSet set = new DataSet();
                // This procedure differs from the closing-day one, but its two result tables are
                // read with the same column names and the same header-detail layout.
                DataSource.RunProc(subconn, "Charge_API_CarInterface_Save_Input", dbParameters, set);
                // Fewer than two tables means nothing is pushed, and this case is not logged.
                if (set.Tables.Count > 1)
                {
                    List<CWInterFaceMain2> cwInterFaceList = new List<CWInterFaceMain2>();
                    DataTable dataTable1 = set.Tables[0];
                    DataTable dataTable2 = set.Tables[1];
                    // One post per header row, with each reply handled before the next header is
                    // processed.
                    for (int v = 0; v < dataTable1.Rows.Count; v++)
                    {
                        // Each batch's receiptid is taken when the batch is built, so it differs
                        // from VoucherNo and from other batches processed in a later millisecond.
                        string iLegalBatchSno = DateTime.Now.ToString("yyyyMMddHHmmssfff");
                        string iBatchGuid = PublicFuction.CNullToStr(dataTable1.Rows[v]["VoucherBatchGuid"]);
                        CWInterFaceMain2 cwInter = new CWInterFaceMain2();

                        cwInter.receiptid = iLegalBatchSno;
                        cwInter.org_code = PublicFuction.CNullToStr(dataTable1.Rows[v]["Org_Code"]);
                        cwInter.dept_code = PublicFuction.CNullToStr(dataTable1.Rows[v]["Dep_Code"]);
                        // billdate uses today's date, taken at method start, rather than a closing
                        // day.
                        cwInter.billdate = PublicFuction.CNullToDate(VoucherCate).ToString("yyyy-MM-dd HH:mm:ss");
                        cwInter.creator = PublicFuction.CNullToStr(dataTable1.Rows[v]["VoucherUserAccount"]);
                        cwInter.allpaymny = PublicFuction.CNullToStr(dataTable1.Rows[v]["VoucherBatchAmount"]);
                        cwInter.billcount = PublicFuction.CNullToStr(dataTable1.Rows[v]["BillCount"]);
                        cwInter.batchmny = PublicFuction.CNullToStr(dataTable1.Rows[v]["VoucherBatchAmount"]);
                        cwInter.batchsno = PublicFuction.CNullToStr(dataTable1.Rows[v]["VoucherBatchGuid"]);
                        cwInter.servicetype = PublicFuction.CNullToStr(dataTable1.Rows[v]["ServiceType"]);
                        cwInter.raetype = PublicFuction.CNullToStr(dataTable1.Rows[v]["VoucherType"]);
                        cwInter.business = PublicFuction.CNullToStr(dataTable1.Rows[v]["ChargeItemBusiness"]);

                        // Details are collected by matching VoucherBatchGuid against this header,
                        // exactly as in the closing-day overload.
                        List<CWInterFaceDetail> CWInterFaceDetailList = new List<CWInterFaceDetail>();
                        for (int i = 0; i < dataTable2.Rows.Count; i++)
                        {
                            CWInterFaceDetail CWInterFaceDetail = new CWInterFaceDetail();
                            //遍历记录
                            DataRow dr2 = dataTable2.Rows[i];
                            // The key comparison is ordinal and case-sensitive, so keys must match
                            // exactly.
                            if (iBatchGuid == PublicFuction.CNullToStr(dr2["VoucherBatchGuid"]))
                            {
                                CWInterFaceDetail.customertype = PublicFuction.CNullToStr(dr2["CustomerType"]);
                                CWInterFaceDetail.project = PublicFuction.CNullToStr(dr2["ChargeItemCode"]);
                                CWInterFaceDetail.bankaccount = PublicFuction.CNullToStr(dr2["BankAccount"]);
                                CWInterFaceDetail.settlementmethod = PublicFuction.CNullToStr(dr2["SquareTypeCode"]);
                                CWInterFaceDetail.customer = PublicFuction.CNullToStr(dr2["CustomerCode"]);
                                CWInterFaceDetail.invoiceno = PublicFuction.CNullToStr(dr2["BillNum"]);
                                // Amounts are fixed at four decimals and use the current culture's
                                // decimal separator.
                                CWInterFaceDetail.taxmny = PublicFuction.CNullToDec(dr2["TotalAmount"]).ToString("0.0000");
                                CWInterFaceDetail.taxrate = PublicFuction.CNullToInt(dr2["TaxRate"]).ToString();
                                CWInterFaceDetail.taxcount = PublicFuction.CNullToDec(dr2["TaxAmount"]).ToString("0.0000");
                                CWInterFaceDetail.pamount = PublicFuction.CNullToDec(dr2["BeforeYearAmount"]).ToString("0.0000");
                                CWInterFaceDetail.aamount = PublicFuction.CNullToDec(dr2["AfterAmount"]).ToString("0.0000");
                                CWInterFaceDetail.yeartaxmny = PublicFuction.CNullToDec(dr2["YearTaxmny"]).ToString("0.0000");
                                CWInterFaceDetail.yeartaxcount = PublicFuction.CNullToDec(dr2["YearTaxCount"]).ToString("0.0000");
                                CWInterFaceDetail.yearmount = PublicFuction.CNullToDec(dr2["YearMount"]).ToString("0.0000");
                                CWInterFaceDetail.pataxcount = PublicFuction.CNullToDec(dr2["PaTaxCount"]).ToString("0.0000");
                                CWInterFaceDetail.pataxmny = PublicFuction.CNullToDec(dr2["PaTaxmny"]).ToString("0.0000");
                                CWInterFaceDetail.aataxcount = PublicFuction.CNullToDec(dr2["AaTaxCount"]).ToString("0.0000");
                                CWInterFaceDetail.aataxmny = PublicFuction.CNullToDec(dr2["AaTaxmny"]).ToString("0.0000");
                                CWInterFaceDetail.remark = PublicFuction.CNullToStr(dr2["Remark"]);
                                CWInterFaceDetail.paymentno = PublicFuction.CNullToStr(dr2["PayBillNo"]);
                                CWInterFaceDetail.othermoney = PublicFuction.CNullToStr(dr2["NotTaxAmount"]);
                                CWInterFaceDetail.paymentdate = PublicFuction.CNullToDate(dr2["PaymentDate"]).ToString("yyyy-MM-dd");
                                CWInterFaceDetailList.Add(CWInterFaceDetail);
                            }

                        }
                        // The list is cleared and refilled, so each request carries only the
                        // current batch.
                        cwInter.receiptdetail = CWInterFaceDetailList;
                        cwInterFaceList.Clear();
                        cwInterFaceList.Add(cwInter);
                        xmlString = j.Serialize(cwInterFaceList).Replace("\\u003e", ">");

                        // 推送到财务数据
                        if (!String.IsNullOrEmpty(postUrl))
                        {
                            // The endpoint path is the same as in the other overloads.
                            string requestUrl = postUrl + "/addGatherBillInfo";
                            addLog(subconn, "推送财务数据到财务接口请求数据:" + xmlString, UserID);
                            dbLog.LogMessage("推送财务数据到财务接口请求数据:" + xmlString);
                            // responseStr is overwritten for each posted batch. With an empty
                            // postUrl it stays empty, and the reply block is skipped.
                            responseStr = DoHttpPost.DoPost(xmlString, requestUrl, "text/xml");
                        }
                        // With an empty reply this batch gets neither a write-back nor a result
                        // log entry.
                        if (PublicFuction.CNullToStr(responseStr) != "")
                        {
                            // Malformed JSON throws into the catch and stops the remaining
                            // batches.
                            result = JsonConvert.DeserializeObject<ResultData>(responseStr);
                            // Unlike the closing-day overload, a successful push here records the
                            // pk only and never calls ChargeAPIDayClosing.
                            if (PublicFuction.CNullToStr(result.result).Equals("0") && result.success.Count > 0)
                            {
                                // Here the success entry is logged before the write-back, so a
                                // write-back that throws still leaves a success line in the log.
                                addLog(subconn, "推送财务数据到财务接口成功,responseStr:" + responseStr, UserID);
                                dbLog.LogMessage("推送财务数据到财务接口成功,responseStr:" + responseStr);
                                for (int k = 0; k < result.success.Count; k++)
                                {
                                    UpdateReceivePK(subconn, result.success[k].batchno, result.success[k].pk, iLegalBatchSno);
                                }
                            }
                            else if (PublicFuction.CNullToStr(result.result).Equals("1") && result.fail != null && result.fail.Count > 0)
                            {
                                addLog(subconn, "推送财务数据到财务接口成功,responseStr:" + responseStr, UserID);
                                dbLog.LogMessage("推送财务数据到财务接口成功,responseStr:" + responseStr);
                                // A fail entry that has a pk is stored as posted, and one without
                                // a pk gets its errorinfo stored as a remark.
                                for (int k = 0; k < result.fail.Count; k++)
                                {
                                    if (PublicFuction.CNullToStr(result.fail[k].pk) != "")
                                    {
                                        UpdateReceivePK(subconn, result.fail[k].batchno, result.fail[k].pk, iLegalBatchSno);
                                    }
                                    else
                                    {
                                        UpdateReceiveRemark(subconn, result.fail[k].batchno, result.fail[k].errorinfo, iLegalBatchSno);
                                    }
                                }
                            }
                            else
                            {
                                // Other result codes, or "0" with no success entries, or "1" with
                                // no fail entries, are logged as a failure. Whatever fail entries
                                // exist are stored as remarks.
                                addLog(subconn, "推送财务数据到财务接口失败,responseStr:" + responseStr, UserID);
                                dbLog.LogMessage("推送财务数据到财务接口失败,responseStr:" + responseStr);
                                for (int k = 0; result.fail != null && k < result.fail.Count; k++)
                                {
                                    UpdateReceiveRemark(subconn, result.fail[k].batchno, result.fail[k].errorinfo, iLegalBatchSno);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                // All exceptions stop here and are written to the sub-database log with the last
                // payload; nothing is rethrown to the caller.
                addLog(subconn, "推送财务数据到财务接口失败,postUrl:" + xmlString, UserID);
            }
        }


        /// <summary>
        /// 推送财务数据到财务接口
        /// </summary>
        /// <param name="ChargePaymentID">卡充值明细ID</param>
        /// <param name="UserID">操作用户ID</param>
        public void PostCWToInterface(string ChargePaymentID, long UserID)
        {
            //获取批次号VoucherNo
            string VoucherNo = System.DateTime.Now.ToString("yyyyMMddHHmmssfff");

            // 缴费日期
            string VoucherCate = System.DateTime.Now.ToString("yyyy-MM-dd");

            // 获取主库的数据库连接
            DBAccessPageUrl dBAccessPageUrl = new DBAccessPageUrl();
            // The endpoint setting is again read from the main database, even though this overload
            // takes no sub-database connection.
            string ConStr = dBAccessPageUrl.GetMainServer();
            SqlConnection conn = new SqlConnection(ConStr);
            // 获取登录服务的地址
            SystemParamValue sysv = new SystemParamValue();
            // This sits outside the try, so a lookup failure reaches the caller. An empty result
            // disables posting.
            string postUrl = sysv.getParamValue(conn, "30320002", "1").ToString();
            //请求参数转对象
            System.Web.Script.Serialization.JavaScriptSerializer j = new System.Web.Script.Serialization.JavaScriptSerializer();
            j.MaxJsonLength = Int32.MaxValue;
            ResultData result = new ResultData();


            string responseStr = string.Empty;
            string xmlString = string.Empty;

            try
            {
                //需要推送的表(TodayChargePayment)
                ParameterList dbParameters = new ParameterList();
                // The parameters match the connection overload: the timestamp VoucherNo, today's
                // date, and the ChargePaymentID string.
                dbParameters.addParameter("@UserID", SqlDbType.BigInt, 0, UserID);
                dbParameters.addParameter("@VoucherNo", SqlDbType.VarChar, 50, VoucherNo);
                dbParameters.addParameter("@PaidDate", SqlDbType.VarChar, 50, VoucherCate);
                dbParameters.addParameter("@ChargePaymentID", SqlDbType.VarChar, 0, ChargePaymentID);
                DataSet set = new DataSet();
                // The procedure runs through the RunProc overload that takes no connection
                // argument, so the database it reaches is the one DataSource chooses.
                DataSource.RunProc("Charge_API_CarInterface_Save_Input", dbParameters, set);
                // Without at least two result tables nothing is sent.
                if (set.Tables.Count > 1)
                {
                    List<CWInterFaceMain2> cwInterFaceList = new List<CWInterFaceMain2>();
                    DataTable dataTable1 = set.Tables[0];
                    DataTable dataTable2 = set.Tables[1];
                    for (int v = 0; v < dataTable1.Rows.Count; v++)
                    {
                        // The per-batch receiptid is both sent to the endpoint and used as the
                        // serial when the reply is written back.
                        string iLegalBatchSno = DateTime.Now.ToString("yyyyMMddHHmmssfff");
                        string iBatchGuid = PublicFuction.CNullToStr(dataTable1.Rows[v]["VoucherBatchGuid"]);
                        CWInterFaceMain2 cwInter = new CWInterFaceMain2();

                        cwInter.receiptid = iLegalBatchSno;
                        cwInter.org_code = PublicFuction.CNullToStr(dataTable1.Rows[v]["Org_Code"]);
                        cwInter.dept_code = PublicFuction.CNullToStr(dataTable1.Rows[v]["Dep_Code"]);
                        // billdate is today's date with a midnight time part.
                        cwInter.billdate = PublicFuction.CNullToDate(VoucherCate).ToString("yyyy-MM-dd HH:mm:ss");
                        cwInter.creator = PublicFuction.CNullToStr(dataTable1.Rows[v]["VoucherUserAccount"]);
                        cwInter.allpaymny = PublicFuction.CNullToStr(dataTable1.Rows[v]["VoucherBatchAmount"]);
                        cwInter.billcount = PublicFuction.CNullToStr(dataTable1.Rows[v]["BillCount"]);
                        cwInter.batchmny = PublicFuction.CNullToStr(dataTable1.Rows[v]["VoucherBatchAmount"]);
                        cwInter.batchsno = PublicFuction.CNullToStr(dataTable1.Rows[v]["VoucherBatchGuid"]);
                        cwInter.servicetype = PublicFuction.CNullToStr(dataTable1.Rows[v]["ServiceType"]);
                        cwInter.raetype = PublicFuction.CNullToStr(dataTable1.Rows[v]["VoucherType"]);
                        cwInter.business = PublicFuction.CNullToStr(dataTable1.Rows[v]["ChargeItemBusiness"]);

                        List<CWInterFaceDetail> CWInterFaceDetailList = new List<CWInterFaceDetail>();
                        for (int i = 0; i < dataTable2.Rows.Count; i++)
                        {
                            CWInterFaceDetail CWInterFaceDetail = new CWInterFaceDetail();
                            //遍历记录
                            DataRow dr2 = dataTable2.Rows[i];
                            if (iBatchGuid == PublicFuction.CNullToStr(dr2["VoucherBatchGuid"]))
                            {
                                CWInterFaceDetail.customertype = PublicFuction.CNullToStr(dr2["CustomerType"]);
                                CWInterFaceDetail.project = PublicFuction.CNullToStr(dr2["ChargeItemCode"]);
                                CWInterFaceDetail.bankaccount = PublicFuction.CNullToStr(dr2["BankAccount"]);
                                CWInterFaceDetail.settlementmethod = PublicFuction.CNullToStr(dr2["SquareTypeCode"]);
                                CWInterFaceDetail.customer = PublicFuction.CNullToStr(dr2["CustomerCode"]);
                                CWInterFaceDetail.invoiceno = PublicFuction.CNullToStr(dr2["BillNum"]);
                                CWInterFaceDetail.taxmny = PublicFuction.CNullToDec(dr2["TotalAmount"]).ToString("0.0000");
                                CWInterFaceDetail.taxrate = PublicFuction.CNullToInt(dr2["TaxRate"]).ToString();
                                CWInterFaceDetail.taxcount = PublicFuction.CNullToDec(dr2["TaxAmount"]).ToString("0.0000");
                                CWInterFaceDetail.pamount = PublicFuction.CNullToDec(dr2["BeforeYearAmount"]).ToString("0.0000");
                                CWInterFaceDetail.aamount = PublicFuction.CNullToDec(dr2["AfterAmount"]).ToString("0.0000");
                                CWInterFaceDetail.yeartaxmny = PublicFuction.CNullToDec(dr2["YearTaxmny"]).ToString("0.0000");
                                CWInterFaceDetail.yeartaxcount = PublicFuction.CNullToDec(dr2["YearTaxCount"]).ToString("0.0000");
                                CWInterFaceDetail.yearmount = PublicFuction.CNullToDec(dr2["YearMount"]).ToString("0.0000");
                                CWInterFaceDetail.pataxcount = PublicFuction.CNullToDec(dr2["PaTaxCount"]).ToString("0.0000");
                                CWInterFaceDetail.pataxmny = PublicFuction.CNullToDec(dr2["PaTaxmny"]).ToString("0.0000");
                                CWInterFaceDetail.aataxcount = PublicFuction.CNullToDec(dr2["AaTaxCount"]).ToString("0.0000");
                                CWInterFaceDetail.aataxmny = PublicFuction.CNullToDec(dr2["AaTaxmny"]).ToString("0.0000");
                                CWInterFaceDetail.remark = PublicFuction.CNullToStr(dr2["Remark"]);
                                CWInterFaceDetail.paymentno = PublicFuction.CNullToStr(dr2["PayBillNo"]);
                                CWInterFaceDetail.othermoney = PublicFuction.CNullToStr(dr2["NotTaxAmount"]);
                                CWInterFaceDetail.paymentdate = PublicFuction.CNullToDate(dr2["PaymentDate"]).ToString("yyyy-MM-dd");
                                CWInterFaceDetailList.Add(CWInterFaceDetail);
                            }

                        }
                        cwInter.receiptdetail = CWInterFaceDetailList;
                        cwInterFaceList.Clear();
                        cwInterFaceList.Add(cwInter);
                        // The same '>' unescaping is applied so the body carries a literal '>'.
                        xmlString = j.Serialize(cwInterFaceList).Replace("\\u003e", ">");

                        // 推送到财务数据
                        if (!String.IsNullOrEmpty(postUrl))
                        {
                            string requestUrl = postUrl + "/addGatherBillInfo";
                            // Logging goes through SystemOperationLog instead of addLog, because
                            // this overload has no connection to pass to addLog.
                            new SystemOperationLog().add("推送财务数据到财务接口请求数据:" + xmlString);
                            dbLog.LogMessage("推送财务数据到财务接口请求数据:" + xmlString);
                            // Each batch is posted separately, and the reply text drives the
                            // branches below.
                            responseStr = DoHttpPost.DoPost(xmlString, requestUrl, "text/xml");
                        }
                        if (PublicFuction.CNullToStr(responseStr) != "")
                        {
                            result = JsonConvert.DeserializeObject<ResultData>(responseStr);
                            // Result "0" needs a non-empty success list. Otherwise control goes to
                            // the partial check or to the failure branch.
                            if (PublicFuction.CNullToStr(result.result).Equals("0") && result.success.Count > 0)
                            {
                                new SystemOperationLog().add("推送财务数据到财务接口成功,responseStr:" + responseStr);
                                dbLog.LogMessage("推送财务数据到财务接口成功,responseStr:" + responseStr);
                                for (int k = 0; k < result.success.Count; k++)
                                {
                                    // The UpdateReceivePK overload without a connection records
                                    // the pk. No day closing runs here.
                                    UpdateReceivePK(result.success[k].batchno, result.success[k].pk, iLegalBatchSno);
                                }
                            }
                            else if (PublicFuction.CNullToStr(result.result).Equals("1") && result.fail != null && result.fail.Count > 0)
                            {
                                new SystemOperationLog().add("推送财务数据到财务接口成功,responseStr:" + responseStr);
                                dbLog.LogMessage("推送财务数据到财务接口成功,responseStr:" + responseStr);
                                for (int k = 0; k < result.fail.Count; k++)
                                {
                                    if (PublicFuction.CNullToStr(result.fail[k].pk) != "")
                                    {
                                        UpdateReceivePK(result.fail[k].batchno, result.fail[k].pk, iLegalBatchSno);
                                    }
                                    else
                                    {
                                        // A fail entry without a pk has its errorinfo stored as
                                        // the batch remark.
                                        UpdateReceiveRemark(result.fail[k].batchno, result.fail[k].errorinfo, iLegalBatchSno);
                                    }
                                }
                            }
                            else
                            {
                                // Other result codes are logged as a failure, and any fail entries
                                // are still stored as remarks.
                                new SystemOperationLog().add("推送财务数据到财务接口失败,responseStr:" + responseStr);
                                dbLog.LogMessage("推送财务数据到财务接口失败,responseStr:" + responseStr);
                                for (int k = 0; result.fail != null && k < result.fail.Count; k++)
                                {
                                    UpdateReceiveRemark(result.fail[k].batchno, result.fail[k].errorinfo, iLegalBatchSno);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Exceptions end the whole batch loop and are only logged, with the last
                // serialized payload.
                new SystemOperationLog().add("推送财务数据到财务接口失败,postUrl:" + xmlString);
            }
        }
        /// <summary>
        /// 推送数据到财务
        /// </summary>
        public void DataSyncCWToInterface()
        {
            // Every configured database access entry is fetched. An empty array means no work and
            // no error.
            DBAccess[] acccess = new DBAccessPageUrl().GetDBAccessAll();

            string connectStr = string.Empty;
            foreach (DBAccess access in acccess)
            {
                // The stored connection string is decrypted before use. This happens for each
                // entry, including entries that are skipped below.
                connectStr = PublicFuction.Decrypt(access.ConnStr);
                // Entries with DBAccessID 1 or lower are skipped, so only databases with higher
                // ids are pushed.
                if (access.DBAccessID > 1)
                {
                    // A new connection object is created for each database and handed to the push.
                    // An exception thrown by the push ends the loop, so later databases are not
                    // processed.
                    SqlConnection subconn = new SqlConnection(connectStr);
                    //推送数据到财务
                    CWToInterfaceAuto(subconn);
                }
            }
        }

        /// <summary>
        /// 推送数据到财务
        /// </summary>
        public void DataSyncCWToInterface2()
        {
            DBAccess[] acccess = new DBAccessPageUrl().GetDBAccessAll();

            string connectStr = string.Empty;
            // failure keeps only the first exception raised. Later ones are dropped, but they do
            // not stop the loop.
            Exception failure = null;
            foreach (DBAccess access in acccess)
            {
                connectStr = PublicFuction.Decrypt(access.ConnStr);
                if (access.DBAccessID > 1)
                {
                    SqlConnection subconn = new SqlConnection(connectStr);
                    //推送数据到财务
                    try
                    {
                        // Each database is pushed in turn, so one database's failure does not
                        // prevent the others from being attempted.
                        CWToInterfaceAuto2(subconn);
                    }
                    catch (Exception ex)
                    {
                        // Only the first exception is kept, so the rethrow below reports the
                        // earliest failing database.
                        if (failure == null)
                            failure = ex;
                    }
                }
            }
            // After every eligible database has been attempted, the first failure is rethrown in a
            // new Exception with the same message and the original as InnerException. If nothing
            // failed, the method returns normally.
            if (failure != null)
                throw new Exception(failure.Message, failure);
        }
    }
    #endregion
}
