/*
 * Builds collection-voucher data from stored-procedure results, posts it as JSON to an external
 * finance endpoint, and writes the endpoint's answer for each batch back to the database. Both
 * overloads follow the same path. A save procedure returns a header table and a detail table, and
 * their rows are mapped into CWInterFaceMain2 objects, each holding a list of CWInterFaceDetail.
 * The list is serialized and posted to "/addGatherBillInfo" under a base URL read from a system
 * parameter. The ResultData reply then drives UpdateReceivePK with ChargeAPIDayClosing for batches
 * that got a pk, or UpdateReceiveRemark for those that got only an error text. The first overload
 * serves bank-statement write-off on its own connections; the second uses a caller-supplied
 * connection and, if the post throws, queries "/mappGatherbillPk" to recover a pk.
 */
using System;
using System.Collections.Generic;
using System.Web.Script.Serialization;
using System.Data;
using System.Data.SqlClient;
using Newtonsoft.Json;

namespace WyglClass.Charge
{
    /// <summary>
    /// 推送财务系统接口
    /// </summary>
    public partial class ExportUFIDAForWygl
    {
        /// <summary>
        /// 推送的核销程序
        /// </summary>
        /// <param name="Guid"></param>
        /// <param name="BillNo"></param>
        /// <param name="DiffMoney"></param>
        /// <param name="DiffCode"></param>
        public ResultData PostCWToInterface(string Guid, string BillNo, string BillUsedID, string DiffMoney, string DiffCode)
        {
            // The user ID comes from the current system session rather than from a parameter, and
            // it feeds both the save procedure and the day-closing calls below.
            long UserID = COSystemLib.Ado.SystemUsers.UserID;
            // VoucherNo is a 17-character timestamp running from year down to millisecond, so two
            // calls in the same millisecond would bind the same number.
            string VoucherNo = System.DateTime.Now.ToString("yyyyMMddHHmmssfff");
            // Only the day is kept here; it is re-parsed later for billdate and passed to
            // ChargeAPIDayClosing as the closing date.
            string VoucherDate = System.DateTime.Now.ToString("yyyy-MM-dd");
            // The serializer's default MaxJsonLength makes Serialize throw on long output, so the
            // limit is raised to Int32.MaxValue to let large batch lists through.
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            //解决序列化json数据异常的问题
            serializer.MaxJsonLength = Int32.MaxValue;

            // rd is what the method returns, so it stays a default ResultData whenever no post is
            // made, the reply is empty, or an exception is caught.
            ResultData rd = new ResultData();
            string returnStr = string.Empty;
            string json = string.Empty;
            //存储过程
            COSystemLib.Base.ParameterList pl = new COSystemLib.Base.ParameterList();
            // Only Guid and VoucherNo get an explicit size of 50; the other parameters pass size
            // 0.
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, UserID);//用户ID
            pl.addParameter("@Guid", SqlDbType.VarChar, 50, Guid);//银行流水号
            pl.addParameter("@BillNo", SqlDbType.VarChar, 0, BillNo);//账单号
            pl.addParameter("@BillUsedID", SqlDbType.VarChar, 0, BillUsedID);//账单清单ID
            // DiffMoney arrives as text and is converted with CNullToDec before it is bound as a
            // decimal.
            pl.addParameter("@DiffMoney", SqlDbType.Decimal, 0, COSystemLib.Base.PublicFuction.CNullToDec(DiffMoney));//差额
            pl.addParameter("@VoucherNo", SqlDbType.VarChar, 50, VoucherNo);//编号
            pl.addParameter("@DiffCode", SqlDbType.VarChar, 0, DiffCode);//客户代码
            DataSet ds = new DataSet();
            // The procedure is expected to return a header table followed by a detail table.
            COSystemLib.DataSource.RunProc("Charge_API_NCBankBillInterface_Save", pl, ds);
            // With both tables present the batches are pushed; with fewer than two tables nothing
            // is sent, and the bank-statement record is released instead.
            if (ds.Tables.Count > 1)
            {
                COSystemLib.Base.DBAccessPageUrl dburl = new COSystemLib.Base.DBAccessPageUrl();
                string connectionstring = dburl.GetMainServer();
                SqlConnection conn = new SqlConnection(connectionstring);
                COSystemLib.Ado.SystemParamValue param = new COSystemLib.Ado.SystemParamValue();
                // The base address is read from a system parameter through a connection to the
                // main server. The mappGatherbillPk and addGatherBillInfo paths are both appended
                // to this value.
                string paramvalue = param.getParamValue(conn, "30320002", "1").ToString();
                string posMappGatherbillPkurl = paramvalue + "/mappGatherbillPk";
                List<CWInterFaceMain2> cwList = new List<CWInterFaceMain2>();
                // dt holds one row per voucher batch, and dt1 holds the detail rows of all batches
                // mixed together, linked to their batch by VoucherBatchGuid.
                DataTable dt = ds.Tables[0];
                DataTable dt1 = ds.Tables[1];
                // Each header row becomes one CWInterFaceMain2, and the serialized array keeps
                // header order.
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    CWInterFaceMain2 cwmodel = new CWInterFaceMain2();
                    cwmodel.receiptid = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[i]["VoucherNo"]);
                    cwmodel.org_code = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[i]["Org_Code"]);
                    cwmodel.dept_code = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[i]["Dep_Code"]);
                    // Because VoucherDate holds only the day, the reformatted billdate carries
                    // 00:00:00 as its time part.
                    cwmodel.billdate = COSystemLib.Base.PublicFuction.CNullToDate(VoucherDate).ToString("yyyy-MM-dd HH:mm:ss");
                    cwmodel.creator = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[i]["VoucherUserAccount"]);
                    // allpaymny and batchmny are both filled from VoucherBatchAmount, so the
                    // header carries the same total twice.
                    cwmodel.allpaymny = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[i]["VoucherBatchAmount"]);
                    cwmodel.billcount = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[i]["BillCount"]);
                    cwmodel.batchmny = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[i]["VoucherBatchAmount"]);
                    cwmodel.batchsno = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[i]["VoucherBatchGuid"]);
                    cwmodel.servicetype = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[i]["ServiceType"]);
                    cwmodel.raetype = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[i]["VoucherType"]);
                    cwmodel.business = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[i]["ChargeItemBusiness"]);
                    List<CWInterFaceDetail> receiptlist = new List<CWInterFaceDetail>();
                    // The whole detail table is scanned once per header, so the work grows with
                    // headers times details; for example, 3 headers and 40 details make 120
                    // comparisons.
                    for (int j = 0; j < dt1.Rows.Count; j++)
                    {
                        CWInterFaceDetail cwDmodel = new CWInterFaceDetail();
                        DataRow dr = dt1.Rows[j];
                        // A detail belongs to this header when both VoucherBatchGuid values match
                        // as strings after CNullToStr. A detail whose GUID matches no header is
                        // never sent.
                        if (COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[i]["VoucherBatchGuid"]) == COSystemLib.Base.PublicFuction.CNullToStr(dr["VoucherBatchGuid"]))
                        {
                            cwDmodel.customertype = COSystemLib.Base.PublicFuction.CNullToStr(dr["CustomerType"]);
                            cwDmodel.project = COSystemLib.Base.PublicFuction.CNullToStr(dr["ChargeItemCode"]);
                            cwDmodel.bankaccount = COSystemLib.Base.PublicFuction.CNullToStr(dr["BankAccount"]);
                            cwDmodel.settlementmethod = COSystemLib.Base.PublicFuction.CNullToStr(dr["SquareTypeCode"]);
                            cwDmodel.customer = COSystemLib.Base.PublicFuction.CNullToStr(dr["CustomerCode"]);
                            cwDmodel.invoiceno = COSystemLib.Base.PublicFuction.CNullToStr(dr["BillNum"]);
                            // Money fields are written with four decimals, so 12.5 is sent as
                            // "12.5000"; a null column goes through CNullToDec first.
                            cwDmodel.taxmny = COSystemLib.Base.PublicFuction.CNullToDec(dr["TotalAmount"]).ToString("0.0000");//含税金额
                            // The tax rate goes through CNullToInt, so it is sent as a
                            // whole-number string, not in the four-decimal form.
                            cwDmodel.taxrate = COSystemLib.Base.PublicFuction.CNullToInt(dr["TaxRate"]).ToString();//税率
                            cwDmodel.taxcount = COSystemLib.Base.PublicFuction.CNullToDec(dr["TaxAmount"]).ToString("0.0000");//税额
                            cwDmodel.pamount = COSystemLib.Base.PublicFuction.CNullToDec(dr["BeforeYearAmount"]).ToString("0.0000");
                            cwDmodel.aamount = COSystemLib.Base.PublicFuction.CNullToDec(dr["AfterAmount"]).ToString("0.0000");
                            cwDmodel.yeartaxmny = COSystemLib.Base.PublicFuction.CNullToDec(dr["YearTaxmny"]).ToString("0.0000");
                            cwDmodel.yeartaxcount = COSystemLib.Base.PublicFuction.CNullToDec(dr["YearTaxCount"]).ToString("0.0000");
                            cwDmodel.yearmount = COSystemLib.Base.PublicFuction.CNullToDec(dr["YearMount"]).ToString("0.0000");
                            cwDmodel.pataxcount = COSystemLib.Base.PublicFuction.CNullToDec(dr["PaTaxCount"]).ToString("0.0000");
                            cwDmodel.pataxmny = COSystemLib.Base.PublicFuction.CNullToDec(dr["PaTaxmny"]).ToString("0.0000");
                            cwDmodel.aataxcount = COSystemLib.Base.PublicFuction.CNullToDec(dr["AaTaxCount"]).ToString("0.0000");
                            cwDmodel.aataxmny = COSystemLib.Base.PublicFuction.CNullToDec(dr["AaTaxmny"]).ToString("0.0000");
                            cwDmodel.remark = COSystemLib.Base.PublicFuction.CNullToStr(dr["Remark"]);
                            cwDmodel.paymentno = COSystemLib.Base.PublicFuction.CNullToStr(dr["PayBillNo"]);
                            // othermoney is passed as the column's raw string, without the
                            // four-decimal formatting used for the other amounts.
                            cwDmodel.othermoney = COSystemLib.Base.PublicFuction.CNullToStr(dr["NotTaxAmount"]);
                            // paymentdate is sent as the day only, with no time part.
                            cwDmodel.paymentdate = COSystemLib.Base.PublicFuction.CNullToDate(dr["PaymentDate"]).ToString("yyyy-MM-dd");

                            receiptlist.Add(cwDmodel);
                        }
                    }
                    cwmodel.receiptdetail = receiptlist;

                    cwList.Add(cwmodel);
                }

                json = serializer.Serialize(cwList).Replace("\\u003e", ">");
                try
                {
                    // If the parameter is empty, nothing is posted, returnStr stays empty, and the
                    // reply handling below is skipped.
                    if (!string.IsNullOrEmpty(paramvalue))
                    {
                        // paramvalue is overwritten with the full request address, so the catch
                        // block logs that address as postUrl.
                        paramvalue = paramvalue + "/addGatherBillInfo";
                        //记录推送日志
                        COSystemLib.Ado.SystemOperationLog logger = new COSystemLib.Ado.SystemOperationLog();
                        logger.add("推送财务数据到财务接口请求数据:" + json);
                        dbLog.LogMessage("推送财务数据到财务接口请求数据:" + json);
                        // DoPost sends the JSON text to the full address, and its response string
                        // is parsed below.
                        returnStr = COSystemLib.Base.DoHttpPost.DoPost(json, paramvalue, "text/xml");
                    }
                    if (COSystemLib.Base.PublicFuction.CNullToStr(returnStr) != "")
                    {
                        // The reply carries a result code plus success and fail lists, whose
                        // entries hold batchno, pk and errorinfo.
                        rd = JsonConvert.DeserializeObject<ResultData>(returnStr);
                        // Result "0" with at least one success entry means every listed batch was
                        // accepted: its pk is stored and its batch is day-closed.
                        if (COSystemLib.Base.PublicFuction.CNullToStr(rd.result).Equals("0") && rd.success.Count > 0)
                        {
                            for (int i = 0; i < rd.success.Count; i++)
                            {
                                UpdateReceivePK(rd.success[i].batchno, rd.success[i].pk);
                                // In this overload, day closing uses the batchno echoed back by
                                // the endpoint.
                                ChargeAPIDayClosing(VoucherDate, UserID, rd.success[i].batchno);
                            }
                            //记录推送日志
                            COSystemLib.Ado.SystemOperationLog logger = new COSystemLib.Ado.SystemOperationLog();
                            logger.add("推送财务数据到财务接口成功,postUrl:" + json);
                            logger.add("推送财务数据到财务接口成功,responseStr:" + returnStr);
                            dbLog.LogMessage("推送财务数据到财务接口成功,postUrl:" + json);
                            dbLog.LogMessage("推送财务数据到财务接口成功,responseStr:" + returnStr);
                        }
                        else if (COSystemLib.Base.PublicFuction.CNullToStr(rd.result).Equals("1") && rd.fail != null && rd.fail.Count > 0)
                        { 
                            // Result "1" with fail entries is a mixed reply. An entry that still
                            // carries a pk is handled as posted, and the rest get their error text
                            // stored as a remark. This branch logs with the success wording.
                            for (int i = 0; i < rd.fail.Count; i++)
                            {
                                if (COSystemLib.Base.PublicFuction.CNullToStr(rd.fail[i].pk) != "")
                                {
                                    UpdateReceivePK(rd.fail[i].batchno, rd.fail[i].pk);
                                    ChargeAPIDayClosing(VoucherDate, UserID, rd.fail[i].batchno);
                                }
                                else
                                {
                                    UpdateReceiveRemark(rd.fail[i].batchno,rd.fail[i].errorinfo);
                                }
                            }
                            //记录推送日志
                            COSystemLib.Ado.SystemOperationLog logger = new COSystemLib.Ado.SystemOperationLog();
                            logger.add("推送财务数据到财务接口成功,postUrl:" + json);
                            logger.add("推送财务数据到财务接口成功,responseStr:" + returnStr);
                            dbLog.LogMessage("推送财务数据到财务接口成功,postUrl:" + json);
                            dbLog.LogMessage("推送财务数据到财务接口成功,responseStr:" + returnStr);
                        }
                        else
                        {
                            // Any other reply lands here, for example result "0" with an empty
                            // success list, and each fail entry's error text is written to its
                            // batch.
                            for (int i = 0; i < rd.fail.Count; i++)
                            {
                                UpdateReceiveRemark(rd.fail[i].batchno, rd.fail[i].errorinfo);
                            }
                            //记录推送日志
                            COSystemLib.Ado.SystemOperationLog logger = new COSystemLib.Ado.SystemOperationLog();
                            logger.add("推送财务数据到财务接口失败,postUrl:" + json);
                            logger.add("推送财务数据到财务接口失败,responseStr:" + returnStr);
                            dbLog.LogMessage("推送财务数据到财务接口失败,postUrl:" + json);
                            dbLog.LogMessage("推送财务数据到财务接口失败,responseStr:" + returnStr);
                        }
                    }
                }
                catch (Exception ex)//推送给接口  访问接口返回异常
                {
                    //记录推送日志
                    COSystemLib.Ado.SystemOperationLog logger = new COSystemLib.Ado.SystemOperationLog();
                    // On any exception, the address is logged instead of the JSON, no batch is
                    // updated, and the exception is not rethrown, so the caller gets rd as it
                    // stood.
                    logger.add("推送财务数据到财务接口失败,postUrl:" + paramvalue);
                    logger.add("推送财务数据到财务接口失败,responseStr:" + returnStr);
                    dbLog.LogMessage("推送财务数据到财务接口失败,postUrl:" + paramvalue);
                    dbLog.LogMessage("推送财务数据到财务接口失败,responseStr:" + returnStr);
                }
            }
            else//推送银行流水不记录地调  更新状态为未核销
            {
                // No result-table pair: the bank-statement rows holding this Guid are released by
                // clearing Guid, resetting IsClaim to 0 and stamping UpdateDate. The connection
                // string is decrypted from the ConnectionString app setting.
                string DBConnectionString2 = COSystemLib.Base.PublicFuction.Decrypt(System.Configuration.ConfigurationSettings.AppSettings["ConnectionString"].ToString());
                SqlConnection DBConnection2 = new SqlConnection(DBConnectionString2);
                string sql = @" update Wygl_Charge_NC_BankWaterBill set Guid='',IsClaim=0,UpdateDate=getdate() where Guid =@Guid ";
                COSystemLib.Base.ParameterList sqlParams = new COSystemLib.Base.ParameterList();
                sqlParams.addParameter("@Guid", SqlDbType.VarChar, 50, COSystemLib.Base.PublicFuction.CNullToStr(Guid));
                COSystemLib.DataSource.Execute(DBConnection2, sql, sqlParams);
            }

            // rd is returned as the endpoint's parsed reply, or as the default object when no
            // reply was parsed.
            return rd;
        }

        /// <summary>
        /// The automatic variant runs its procedure and updates on the caller's subconn and returns
        /// nothing, so its outcome shows only in the database and the logs.
        /// </summary>
        public void PostCWToInterface(SqlConnection subconn, int BatchType, long PrecinctID, string ChargeItemBusiness, string ChargePaymentID, string ChargePreID, long UserID)
        {
            string VoucherNo = DateTime.Now.ToString("yyyyMMddHHmmssfff");
            // The batch GUID is generated here and passed to the procedure, and the same value
            // drives day closing and pk recovery later.
            string VoucherBatchGuid = GuidTo16String();
            string VoucherDate = System.DateTime.Now.ToString("yyyy-MM-dd");
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            //解决序列化json数据异常的问题
            serializer.MaxJsonLength = Int32.MaxValue;

            ResultData rd = new ResultData();
            string returnStr = string.Empty;
            string json = string.Empty;
            //存储过程
            COSystemLib.Base.ParameterList pl = new COSystemLib.Base.ParameterList();
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, UserID);//用户ID
            pl.addParameter("@VoucherBatchGuid", SqlDbType.VarChar, 50, VoucherBatchGuid);//编号
            pl.addParameter("@ChargePaymentID", SqlDbType.VarChar, 0, ChargePaymentID);//收款表ID
            pl.addParameter("@PrecinctID", SqlDbType.BigInt, 0, PrecinctID);//管理处ID
            pl.addParameter("@BatchType", SqlDbType.Int, 0, BatchType);//业务ID
            pl.addParameter("@VoucherNo", SqlDbType.VarChar, 50, VoucherNo);//编号
            pl.addParameter("@ChargePreID", SqlDbType.VarChar, 0, ChargePreID);//预收ID
            pl.addParameter("@ChargeItemBusiness", SqlDbType.VarChar, 100, ChargeItemBusiness);
            DataSet ds = new DataSet();
            // Running on subconn keeps the save and the later updates on the caller's connection.
            COSystemLib.DataSource.RunProc(subconn, "Charge_API_CWInterface_Save_Auto", pl, ds);
            if (ds.Tables.Count > 1)
            {
                // Only BatchType 2 or lower builds a payload. For example, BatchType 3 leaves json
                // empty, so the URL is still read but nothing is posted or updated.
                if (BatchType <= 2)//扣款 和收款 都销账
                {
                    List<CWInterFaceMain2> cwList = new List<CWInterFaceMain2>();
                    DataTable dt = ds.Tables[0];
                    DataTable dt1 = ds.Tables[1];
                    // A single header is built from the first row only, and every detail row is
                    // attached to it without comparing GUIDs, so the detail table is taken as
                    // belonging to that one batch.
                    CWInterFaceMain2 cwmodel = new CWInterFaceMain2();
                    cwmodel.receiptid = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["VoucherNo"]);
                    cwmodel.org_code = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["Org_Code"]);
                    cwmodel.dept_code = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["Dep_Code"]);
                    cwmodel.billdate = COSystemLib.Base.PublicFuction.CNullToDate(VoucherDate).ToString("yyyy-MM-dd HH:mm:ss");
                    cwmodel.creator = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["VoucherUserAccount"]);
                    cwmodel.allpaymny = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["VoucherBatchAmount"]);
                    cwmodel.billcount = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["BillCount"]);
                    cwmodel.batchmny = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["VoucherBatchAmount"]);
                    cwmodel.batchsno = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["VoucherBatchGuid"]);
                    cwmodel.servicetype = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["ServiceType"]);
                    cwmodel.raetype = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["VoucherType"]);
                    cwmodel.business = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["ChargeItemBusiness"]);
                    List<CWInterFaceDetail> receiptlist = new List<CWInterFaceDetail>();
                    for (int j = 0; j < dt1.Rows.Count; j++)
                    {
                        CWInterFaceDetail cwDmodel = new CWInterFaceDetail();
                        DataRow dr = dt1.Rows[j];
                        cwDmodel.customertype = COSystemLib.Base.PublicFuction.CNullToStr(dr["CustomerType"]);
                        cwDmodel.project = COSystemLib.Base.PublicFuction.CNullToStr(dr["ChargeItemCode"]);
                        cwDmodel.bankaccount = COSystemLib.Base.PublicFuction.CNullToStr(dr["BankAccount"]);
                        cwDmodel.settlementmethod = COSystemLib.Base.PublicFuction.CNullToStr(dr["SquareTypeCode"]);
                        cwDmodel.customer = COSystemLib.Base.PublicFuction.CNullToStr(dr["CustomerCode"]);
                        cwDmodel.invoiceno = COSystemLib.Base.PublicFuction.CNullToStr(dr["BillNum"]);
                        cwDmodel.taxmny = COSystemLib.Base.PublicFuction.CNullToDec(dr["TotalAmount"]).ToString("0.0000");//含税金额
                        cwDmodel.taxrate = COSystemLib.Base.PublicFuction.CNullToInt(dr["TaxRate"]).ToString();//税率
                        cwDmodel.taxcount = COSystemLib.Base.PublicFuction.CNullToDec(dr["TaxAmount"]).ToString("0.0000");//税额
                        cwDmodel.pamount = COSystemLib.Base.PublicFuction.CNullToDec(dr["BeforeYearAmount"]).ToString("0.0000");
                        cwDmodel.aamount = COSystemLib.Base.PublicFuction.CNullToDec(dr["AfterAmount"]).ToString("0.0000");
                        cwDmodel.yeartaxmny = COSystemLib.Base.PublicFuction.CNullToDec(dr["YearTaxmny"]).ToString("0.0000");
                        cwDmodel.yeartaxcount = COSystemLib.Base.PublicFuction.CNullToDec(dr["YearTaxCount"]).ToString("0.0000");
                        cwDmodel.yearmount = COSystemLib.Base.PublicFuction.CNullToDec(dr["YearMount"]).ToString("0.0000");
                        cwDmodel.pataxcount = COSystemLib.Base.PublicFuction.CNullToDec(dr["PaTaxCount"]).ToString("0.0000");
                        cwDmodel.pataxmny = COSystemLib.Base.PublicFuction.CNullToDec(dr["PaTaxmny"]).ToString("0.0000");
                        cwDmodel.aataxcount = COSystemLib.Base.PublicFuction.CNullToDec(dr["AaTaxCount"]).ToString("0.0000");
                        cwDmodel.aataxmny = COSystemLib.Base.PublicFuction.CNullToDec(dr["AaTaxmny"]).ToString("0.0000");
                        cwDmodel.remark = COSystemLib.Base.PublicFuction.CNullToStr(dr["Remark"]);
                        cwDmodel.paymentno = COSystemLib.Base.PublicFuction.CNullToStr(dr["PayBillNo"]);
                        cwDmodel.othermoney = COSystemLib.Base.PublicFuction.CNullToStr(dr["NotTaxAmount"]);
                        cwDmodel.paymentdate = COSystemLib.Base.PublicFuction.CNullToDate(dr["PaymentDate"]).ToString("yyyy-MM-dd");

                        receiptlist.Add(cwDmodel);
                    }
                    cwmodel.receiptdetail = receiptlist;

                    cwList.Add(cwmodel);

                    // This is the same '>' restoration as in the first overload.
                    json = serializer.Serialize(cwList).Replace("\\u003e", ">");
                }
            }

            COSystemLib.Base.DBAccessPageUrl dburl = new COSystemLib.Base.DBAccessPageUrl();
            string connectionstring = dburl.GetMainServer();
            SqlConnection conn = new SqlConnection(connectionstring);
            COSystemLib.Ado.SystemParamValue param = new COSystemLib.Ado.SystemParamValue();
            // The parameter is read even when no payload was built.
            string paramvalue = param.getParamValue(conn, "30320002", "1").ToString();
            // The recovery address is built before paramvalue gets the addGatherBillInfo suffix,
            // so it keeps the bare base.
            string posMappGatherbillPkurl = paramvalue + "/mappGatherbillPk";
            try
            {
                // Posting needs both a configured address and a built payload; if either is empty,
                // returnStr stays empty and nothing below runs.
                if (!string.IsNullOrEmpty(paramvalue) && !string.IsNullOrEmpty(json))
                {
                    paramvalue = paramvalue + "/addGatherBillInfo";
                    //记录推送日志
                    addLog(subconn, "推送财务数据到财务接口请求数据:" + json, UserID);
                    dbLog.LogMessage("推送财务数据到财务接口请求数据:" + json);
                    returnStr = COSystemLib.Base.DoHttpPost.DoPost(json, paramvalue, "text/xml");
                }
                if (COSystemLib.Base.PublicFuction.CNullToStr(returnStr) != "")
                {
                    rd = JsonConvert.DeserializeObject<ResultData>(returnStr);
                    if (COSystemLib.Base.PublicFuction.CNullToStr(rd.result).Equals("0") && rd.success.Count > 0)
                    {
                        for (int i = 0; i < rd.success.Count; i++)
                        {
                            UpdateReceivePK(subconn, rd.success[i].batchno, rd.success[i].pk);
                            // Unlike the first overload, closing uses the locally generated
                            // VoucherBatchGuid, not the echoed batchno. Each success entry repeats
                            // the call, so two entries close the same batch twice.
                            ChargeAPIDayClosing(subconn, VoucherDate, UserID, VoucherBatchGuid);
                        }
                        //记录推送日志
                        addLog(subconn, "推送财务数据到财务接口成功,postUrl:" + json, UserID);
                        addLog(subconn, "推送财务数据到财务接口成功,responseStr:" + returnStr, UserID);
                        dbLog.LogMessage("推送财务数据到财务接口成功,postUrl:" + json);
                        dbLog.LogMessage("推送财务数据到财务接口成功,responseStr:" + returnStr);
                    }
                    else if (COSystemLib.Base.PublicFuction.CNullToStr(rd.result).Equals("1") && rd.fail != null && rd.fail.Count > 0)
                    {
                        // This is a mixed reply: entries with a pk are stored and closed against
                        // this method's batch GUID, and entries without one get their error text
                        // as a remark.
                        for (int i = 0; i < rd.fail.Count; i++)
                        {
                            if (COSystemLib.Base.PublicFuction.CNullToStr(rd.fail[i].pk) != "")
                            {
                                UpdateReceivePK(subconn, rd.fail[i].batchno, rd.fail[i].pk);
                                ChargeAPIDayClosing(subconn, VoucherDate, UserID, VoucherBatchGuid);
                            }
                            else
                            {
                                UpdateReceiveRemark(subconn, rd.fail[i].batchno, rd.fail[i].errorinfo);
                            }
                        }
                        //记录推送日志
                        addLog(subconn, "推送财务数据到财务接口成功,postUrl:" + json, UserID);
                        addLog(subconn, "推送财务数据到财务接口成功,responseStr:" + returnStr, UserID);
                        dbLog.LogMessage("推送财务数据到财务接口成功,postUrl:" + json);
                        dbLog.LogMessage("推送财务数据到财务接口成功,responseStr:" + returnStr);
                    }
                    else
                    {
                        // In the failure branch, each fail entry's error text is written back to
                        // its batch on subconn.
                        for (int i = 0; i < rd.fail.Count; i++)
                        {
                            UpdateReceiveRemark(subconn, rd.fail[i].batchno, rd.fail[i].errorinfo);
                        }
                        //记录推送日志
                        addLog(subconn, "推送财务数据到财务接口失败,postUrl:" + json, UserID);
                        addLog(subconn, "推送财务数据到财务接口失败,responseStr:" + returnStr, UserID);
                        dbLog.LogMessage("推送财务数据到财务接口失败,postUrl:" + json);
                        dbLog.LogMessage("推送财务数据到财务接口失败,responseStr:" + returnStr);
                    }
                }
            }
            catch (Exception ex)//推送给接口  访问接口返回异常
            {
                // After a failed post, the method waits five seconds and then asks the endpoint by
                // batch GUID whether it recorded the batch anyway.
                System.Threading.Thread.Sleep(5000);
                string pk = MappGatherbillPk(VoucherBatchGuid,posMappGatherbillPkurl);
                // A non-empty pk means the endpoint holds the batch, so it is stored and
                // day-closed as if the post had succeeded. An empty pk leaves the batch untouched
                // and only logs the failure with the request address.
                if (pk != "")
                {
                    UpdateReceivePK(subconn, VoucherBatchGuid, pk);
                    ChargeAPIDayClosing(subconn, VoucherDate, UserID, VoucherBatchGuid);
                }
                else
                {
                    //记录推送日志
                    addLog(subconn, "推送财务数据到财务接口失败,postUrl:" + paramvalue, UserID);
                    addLog(subconn, "推送财务数据到财务接口失败,responseStr:" + returnStr, UserID);
                    dbLog.LogMessage("推送财务数据到财务接口失败,postUrl:" + paramvalue);
                    dbLog.LogMessage("推送财务数据到财务接口失败,responseStr:" + returnStr);
                }
            }
        }
    }
}
