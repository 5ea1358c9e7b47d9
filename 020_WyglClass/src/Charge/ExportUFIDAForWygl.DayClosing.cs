/*
 * Builds the finance-interface payload for a batch of charge records, posts it over HTTP and
 * writes the outcome back to the intermediate tables. PostCWToInterface runs a stored procedure
 * that fills the intermediate tables and returns header and detail rows. It turns those rows into
 * JSON and posts it to an endpoint whose base address comes from a system parameter. For each
 * batch that comes back with a primary key, it calls UpdateReceivePK and then ChargeAPIDayClosing;
 * otherwise it records the error text with UpdateReceiveRemark. If the post or the parsing throws,
 * it waits, looks up the key by batch GUID, and takes the same path. The other methods are helpers
 * over the same tables, keyed by VoucherBatchGuid or VoucherNo, plus a call that voids a receipt.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Script.Serialization;
using System.Data.SqlClient;
using COSystemLib;
using COSystemLib.Base;
using COSystemLib.Ado;
using COSystemLib.Log;
using WyglClass.NWIBMS;

namespace WyglClass.Charge
{
    public partial class ExportUFIDAForWygl
    {
        /// <summary>
        /// 推送财务数据到财务接口
        /// </summary>
        /// <param name="PrecinctID"></param>
        /// <param name="ChargeItemBusiness"></param>
        public void PostCWToInterface(int BatchType, long PrecinctID, string ChargeItemBusiness, string ChargePaymentID,string ChargePreID,long UserID)
        {
            // Timestamp with millisecond precision (17 digits), sent to the procedure as the
            // voucher number; two calls in the same millisecond produce the same value.
            string VoucherNo = DateTime.Now.ToString("yyyyMMddHHmmssfff");
            // One GUID-derived key for the whole call; it ties together the rows the procedure
            // writes, the batchno values in the response, day closing, and the fallback key lookup
            // in the catch block.
            string VoucherBatchGuid = GuidTo16String();
            // Date only; the conversion below turns it back into a DateTime, so billdate is always
            // sent with a 00:00:00 time part.
            string ClosingDay = DateTime.Now.ToString("yyyy-MM-dd");

            System.Web.Script.Serialization.JavaScriptSerializer js = new System.Web.Script.Serialization.JavaScriptSerializer();
            // Raised to the maximum so a batch with many detail rows does not exceed the
            // serializer's default length limit.
            js.MaxJsonLength = int.MaxValue;
            ResultData info = new ResultData();
            string responseStr = string.Empty;
            // Despite its name this holds the JSON request body; it stays empty when fewer than
            // two tables come back or BatchType is above 2, and an empty body is then what gets
            // posted.
            string postUrl = string.Empty;
            //写中间表
            ParameterList subPL = new ParameterList();
            // The procedure both writes the intermediate tables and returns the rows used to build
            // the payload, so these parameters decide what goes into the batch.
            subPL.addParameter("@UserID", SqlDbType.BigInt, 0, UserID);
            subPL.addParameter("@VoucherBatchGuid", SqlDbType.VarChar, 50, VoucherBatchGuid);
            
            //付款单相关
            subPL.addParameter("@ChargePaymentID", SqlDbType.VarChar, 0, ChargePaymentID);
            //公共参数
            subPL.addParameter("@PrecinctID", SqlDbType.BigInt, 0, PrecinctID);
            // BatchType also selects below whether a payload is built at all.
            subPL.addParameter("@BatchType", SqlDbType.Int, 0, BatchType);
            subPL.addParameter("@VoucherNo", SqlDbType.VarChar, 50, VoucherNo);
            //预交款相关
            subPL.addParameter("@ChargePreID", SqlDbType.VarChar, 0, ChargePreID);
            subPL.addParameter("@ChargeItemBusiness", SqlDbType.VarChar, 100, ChargeItemBusiness);

            DataSet ds = new DataSet();
            // Expected result: table 0 holds the batch header and table 1 holds one row per detail
            // line.
            DataSource.RunProc("Charge_API_CWInterface_Save_Auto", subPL, ds);

            // Both the header and the detail table are needed; with only one table the payload
            // stays empty.
            if (ds.Tables.Count > 1)
            {
                // Only batch types 1 and 2 or lower are turned into a payload here; higher types
                // fall through with an empty body.
                if (BatchType <= 2)
                {
                    // Only row 0 of the header table is read, so that table must have at least one
                    // row or Rows[0] throws before the try block.
                    int i = 0;//写入付款单(只有一条数据)
                    List<CWInterFaceMain2> mainInterface = new List<CWInterFaceMain2>();
                    DataTable dtMain = ds.Tables[0];
                    DataTable dtDetail = ds.Tables[1];
                    CWInterFaceMain2 main = new CWInterFaceMain2();

                    main.receiptid = PublicFuction.CNullToStr(dtMain.Rows[0]["VoucherNo"]);//单据编号
                    main.org_code = PublicFuction.CNullToStr(dtMain.Rows[0]["Org_Code"]);//业务单元编码
                    main.dept_code = PublicFuction.CNullToStr(dtMain.Rows[0]["Dep_Code"]);//部门编码
                    main.billdate = PublicFuction.CNullToDate(ClosingDay).ToString("yyyy-MM-dd HH:mm:ss");//单据日期
                    main.creator = PublicFuction.CNullToStr(dtMain.Rows[0]["VoucherUserAccount"]);//制单人
                    // allpaymny and batchmny are both taken from the same VoucherBatchAmount
                    // column.
                    main.allpaymny = PublicFuction.CNullToStr(dtMain.Rows[0]["VoucherBatchAmount"]);//总付款金额
                    main.billcount = PublicFuction.CNullToStr(dtMain.Rows[0]["BillCount"]);//单据总数
                    // batchsno carries the batch GUID that the server later echoes back as
                    // batchno, which the update calls use as the key.
                    main.batchmny = PublicFuction.CNullToStr(dtMain.Rows[0]["VoucherBatchAmount"]);//批次总额
                    main.batchsno = PublicFuction.CNullToStr(dtMain.Rows[0]["VoucherBatchGuid"]);//批次号
                    main.servicetype = PublicFuction.CNullToStr(dtMain.Rows[0]["ServiceType"]);//服务类型
                    main.raetype = PublicFuction.CNullToStr(dtMain.Rows[0]["VoucherType"]);//收款单类型
                    main.business = PublicFuction.CNullToStr(dtMain.Rows[0]["ChargeItemBusiness"]);//业务类型

                    List<CWInterFaceDetail> receiptdetail = new List<CWInterFaceDetail>();
                    // One detail object per row of table 1, in the order the procedure returns
                    // them; an empty table gives an empty receiptdetail list.
                    for (i = 0; i < dtDetail.Rows.Count; i++)
                    {
                        CWInterFaceDetail detail = new CWInterFaceDetail();
                        DataRow dr = dtDetail.Rows[i];
                        detail.customertype = PublicFuction.CNullToStr(dr["CustomerType"]);//客商类型

                        detail.project = PublicFuction.CNullToStr(dr["ChargeItemCode"]);//项目
                        detail.bankaccount = PublicFuction.CNullToStr(dr["BankAccount"]);//银行账户
                        detail.settlementmethod = PublicFuction.CNullToStr(dr["SquareTypeCode"]);//结算方式
                        detail.customer = PublicFuction.CNullToStr(dr["CustomerCode"]);//客商
                        detail.invoiceno = PublicFuction.CNullToStr(dr["BillNum"]);
                        // Amounts are formatted with four decimal places, e.g. a TotalAmount of
                        // 12.5 is sent as "12.5000".
                        detail.taxmny = PublicFuction.CNullToDec(dr["TotalAmount"]).ToString("0.0000");//价税合计金额
                        // Tax rate goes through the integer conversion, so it is sent without a
                        // decimal part.
                        detail.taxrate = PublicFuction.CNullToInt(dr["TaxRate"]).ToString();//税率
                        detail.taxcount = PublicFuction.CNullToDec(dr["TaxAmount"]).ToString("0.0000");//税额
                        detail.pamount = PublicFuction.CNullToDec(dr["BeforeYearAmount"]).ToString("0.0000");//往期未开票金额=往期金额
                        detail.aamount = PublicFuction.CNullToDec(dr["AfterAmount"]).ToString("0.0000");//本期总计未开票金额=往期金额+本期+本期优惠+优惠调整+以前期间补欠费+停车费调减
                        detail.yeartaxmny = PublicFuction.CNullToDec(dr["YearTaxmny"]).ToString("0.0000");//往年金额
                        detail.yeartaxcount = PublicFuction.CNullToDec(dr["YearTaxCount"]).ToString("0.0000");//往年税额
                        detail.yearmount = PublicFuction.CNullToDec(dr["YearMount"]).ToString("0.0000");//往年不含税金额
                        detail.pataxcount = PublicFuction.CNullToDec(dr["PaTaxCount"]).ToString("0.0000");//往期税额
                        detail.pataxmny = PublicFuction.CNullToDec(dr["PaTaxmny"]).ToString("0.0000");//往期价税
                        detail.aataxcount = PublicFuction.CNullToDec(dr["AaTaxCount"]).ToString("0.0000");//本期总计税额
                        detail.aataxmny = PublicFuction.CNullToDec(dr["AaTaxmny"]).ToString("0.0000");//本期总计价税
                        detail.remark = PublicFuction.CNullToStr(dr["Remark"]);//备注
                        detail.paymentno = PublicFuction.CNullToStr(dr["PayBillNo"]);//原收款单
                        // Unlike the other amounts, othermoney is passed through as its raw
                        // string, without four-decimal formatting.
                        detail.othermoney = PublicFuction.CNullToStr(dr["NotTaxAmount"]);//合计不含税金额
                        // Only the date part of PaymentDate is sent.
                        detail.paymentdate = PublicFuction.CNullToDate(dr["PaymentDate"]).ToString("yyyy-MM-dd");//付款日期
                        receiptdetail.Add(detail);
                    }
                    main.receiptdetail = receiptdetail;
                    mainInterface.Add(main);
                    postUrl = js.Serialize(mainInterface).Replace("\\u003e",">");//将\u003e转换为>
                }
            }

            DBAccessPageUrl connFactory = new DBAccessPageUrl();
            string mainServer = connFactory.GetMainServer();
            SqlConnection mainConn = new SqlConnection(mainServer);
            COSystemLib.Ado.SystemParamValue subSys = new COSystemLib.Ado.SystemParamValue();
            // The endpoint base address is read from a system parameter over a connection to the
            // main server; an empty value means nothing is posted.
            string interfaceURL = subSys.getParamValue(mainConn, "30320002", "1").ToString(); //账单接口地址

            //接口地址
            string find_interfaceURL = interfaceURL + "/mappGatherbillPk";

            // Any exception from posting, deserializing or the update calls sends control to the
            // fallback lookup in the catch block.
            try
            {
                //写入单据头
                if (!string.IsNullOrEmpty(interfaceURL))
                {
                    // The add endpoint is appended here, after the lookup URL was built, so the
                    // lookup URL keeps only the base address.
                    interfaceURL = interfaceURL + "/addGatherBillInfo";
                    new SystemOperationLog().add("推送财务数据到财务接口请求数据:" + postUrl);
                    dbLog.LogMessage("推送财务数据到财务接口请求数据:" + postUrl);
                    responseStr = DoHttpPost.DoPost(postUrl, interfaceURL, "text/xml");
                }

                // An empty response (including no post at all) skips all write-back and logging.
                if (PublicFuction.CNullToStr(responseStr) != "")
                {
                    // A body that is not valid JSON throws here and lands in the catch block.
                    info = Newtonsoft.Json.JsonConvert.DeserializeObject<ResultData>(responseStr);
                    // Result "0" with at least one success: every success entry gets its key
                    // written back with Remark '成功', followed by a day-closing attempt.
                    if ((PublicFuction.CNullToStr(info.result).Equals("0")) && (info.success).Count > 0)
                    {
                        for (int i = 0; i < (info.success).Count; i++)
                        {
                            //更新凭证推送接口返回的唯一键
                            UpdateReceivePK(info.success[i].batchno, info.success[i].pk);
                            // Day closing runs once per success entry, each time with the same
                            // batch GUID; its failures are logged inside ChargeAPIDayClosing and
                            // do not stop the loop.
                            ChargeAPIDayClosing(ClosingDay, UserID, VoucherBatchGuid);//判断是否完全推送成功，成功日结
                        }
                        new SystemOperationLog().add("推送财务数据到财务接口成功,postUrl:" + postUrl);
                        new SystemOperationLog().add("推送财务数据到财务接口成功,responseStr:" + responseStr);
                        dbLog.LogMessage("推送财务数据到财务接口成功,postUrl:" + postUrl);
                        dbLog.LogMessage("推送财务数据到财务接口成功,responseStr:" + responseStr);
                    }
                    else if (PublicFuction.CNullToStr(info.result).Equals("1") && info.fail != null && info.fail.Count > 0)
                    {
                        // Result "1" with failures: an entry that still carries a pk is handled
                        // like a success, and one without a pk only gets its errorinfo stored as
                        // the Main remark.
                        for (int i = 0; i < info.fail.Count; i++)
                        {
                            if (PublicFuction.CNullToStr(info.fail[i].pk) != "")
                            {
                                //更新凭证推送接口返回的唯一键
                                UpdateReceivePK(info.fail[i].batchno, info.fail[i].pk);
                                ChargeAPIDayClosing(ClosingDay, UserID, VoucherBatchGuid);//判断是否完全推送成功，成功日结
                            }
                            else
                            {
                                // Only the Main row's Remark changes; ReceiveID and the detail
                                // rows stay as they were.
                                UpdateReceiveRemark(info.fail[i].batchno, info.fail[i].errorinfo);
                            }
                        }
                        new SystemOperationLog().add("推送财务数据到财务接口成功,postUrl:" + postUrl);
                        new SystemOperationLog().add("推送财务数据到财务接口成功,responseStr:" + responseStr);
                        dbLog.LogMessage("推送财务数据到财务接口成功,postUrl:" + postUrl);
                        dbLog.LogMessage("推送财务数据到财务接口成功,responseStr:" + responseStr);
                    }
                    else
                    {
                        // Any other result: each fail entry's errorinfo is stored as the remark
                        // and no day closing happens.
                        for (int i = 0; i < info.fail.Count; i++)
                        {
                            UpdateReceiveRemark(info.fail[i].batchno, info.fail[i].errorinfo);
                        }
                        new SystemOperationLog().add("推送财务数据到财务接口失败,postUrl:" + postUrl);
                        new SystemOperationLog().add("推送财务数据到财务接口失败,responseStr:" + responseStr);
                        dbLog.LogMessage("推送财务数据到财务接口失败,postUrl:" + postUrl);
                        dbLog.LogMessage("推送财务数据到财务接口失败,responseStr:" + responseStr);
                    }
                }
            }
            catch (Exception)
            {
                // Waits five seconds before asking the server whether the batch was registered, so
                // that a request which the server processed but whose reply was lost can still be
                // matched.
                System.Threading.Thread.Sleep(5000);
                // The lookup uses the batch GUID and the base address plus /mappGatherbillPk; a
                // non-empty result counts as a successful push.
                string find_pk = MappGatherbillPk(VoucherBatchGuid, find_interfaceURL);
                if (find_pk != "")
                {
                    // Same write-back and day closing as the success path, keyed by this call's
                    // batch GUID.
                    UpdateReceivePK(VoucherBatchGuid, find_pk);
                    ChargeAPIDayClosing(ClosingDay, UserID, VoucherBatchGuid);//判断是否完全推送成功，成功日结
                }
                else
                {
                    // By this point interfaceURL may already include the /addGatherBillInfo
                    // suffix, which is what gets logged.
                    new SystemOperationLog().add("推送财务数据到财务接口失败,postUrl:" + interfaceURL);
                    new SystemOperationLog().add("推送财务数据到财务接口失败,responseStr:" + responseStr);
                    dbLog.LogMessage("推送财务数据到财务接口失败,postUrl:" + interfaceURL);
                    dbLog.LogMessage("推送财务数据到财务接口失败,responseStr:" + responseStr);
                }
            }
        }

        /// <summary>
        /// 封装日结方法
        /// </summary>
        /// <param name="ClosingDay"></param>
        /// <param name="UserID"></param>
        /// <param name="VoucherBatchGuid"></param>
        public void ChargeAPIDayClosing(string ClosingDay, long UserID, string VoucherBatchGuid)
        {
            // Runs the day-closing procedure for the batch on the default data source; a negative
            // return code and any exception are only logged, never rethrown, so callers keep
            // going.
            try
            {
                DataTable dt = new DataTable();
                ParameterList subPL = new ParameterList();
                subPL.addParameter("@ClosingDay", SqlDbType.VarChar, 10, ClosingDay);
                subPL.addParameter("@UserID", SqlDbType.VarChar, 10, UserID);
                subPL.addParameter("@VoucherBatchGuid", SqlDbType.VarChar, 50, VoucherBatchGuid);

                ReturnCode rc = DataSource.RunProc("Charge_DayClosing_ByList2", subPL, dt);
                if (rc.Code < 0)
                {
                    new SystemOperationLog().add("推送财务数据到财务接口失败:[" + VoucherBatchGuid + "]" + rc.Summary);
                    dbLog.LogMessage("推送财务数据到财务接口失败:[" + VoucherBatchGuid + "]" + rc.Summary);
                }
            }
            catch (Exception ex)
            {
                new SystemOperationLog().add("推送财务数据到财务接口失败:[" + VoucherBatchGuid + "]" + ex.Message);
                dbLog.LogMessage("推送财务数据到财务接口失败:[" + VoucherBatchGuid + "]" + ex.Message);
            }
        }

        /// <summary>
        /// 封装日结方法
        /// </summary>
        /// <param name="ClosingDay"></param>
        /// <param name="UserID"></param>
        /// <param name="VoucherBatchGuid"></param>
        public void ChargeAPIDayClosing(SqlConnection subconn, string ClosingDay, long UserID, string VoucherBatchGuid)
        {
            // Same as the overload above, but it runs on the caller's connection and writes its
            // log entry through addLog on that same connection.
            try
            {
                DataTable dt = new DataTable();
                ParameterList subPL = new ParameterList();
                subPL.addParameter("@ClosingDay", SqlDbType.VarChar, 10, ClosingDay);
                subPL.addParameter("@UserID", SqlDbType.VarChar, 10, UserID);
                subPL.addParameter("@VoucherBatchGuid", SqlDbType.VarChar, 50, VoucherBatchGuid);

                ReturnCode rc = DataSource.RunProc(subconn, "Charge_DayClosing_ByList2", subPL, dt);
                if (rc.Code < 0)
                {
                    addLog(subconn, "推送财务数据到财务接口失败:[" + VoucherBatchGuid + "]" + rc.Summary, UserID);
                    dbLog.LogMessage("推送财务数据到财务接口失败:[" + VoucherBatchGuid + "]" + rc.Summary);
                }
            }
            catch (Exception ex)
            {
                addLog(subconn, "推送财务数据到财务接口失败:[" + VoucherBatchGuid + "]" + ex.Message, UserID);
                dbLog.LogMessage("推送财务数据到财务接口失败:[" + VoucherBatchGuid + "]" + ex.Message);
            }
        }

        /// <summary>
        /// 根据Guid生成16位唯一码,保存时可减少编码长度
        /// </summary>
        /// <returns></returns>
        private string GuidTo16String()
        {
            // Multiplies (byte + 1) for all 16 GUID bytes in a long; the product wraps in
            // unchecked arithmetic. Subtracting the current Ticks can give a negative number,
            // which {0:x} prints in two's-complement form, so the result has at most 16 hex
            // digits.
            long i = 1;
            foreach (byte b in Guid.NewGuid().ToByteArray())
                i *= ((int)b + 1);
            return string.Format("{0:x}", i - DateTime.Now.Ticks);
        }

        /// <summary>
        /// 修改日终反写凭证编码
        /// </summary>
        /// <param name="voucherBatchGuid"></param>
        public void UpdateReceivePK(string voucherBatchGuid, string receivePK, string VoucherNo)
        {
            // Sets the returned key and the voucher number on the Main row, and the key on the
            // detail rows, in one batch of two statements keyed by the batch GUID.
            ParameterList pl = new ParameterList();
            pl.addParameter("@receivePK", SqlDbType.VarChar, 0, receivePK);
            pl.addParameter("@VoucherNo", SqlDbType.VarChar, 0, VoucherNo);
            pl.addParameter("@voucherBatchGuid", SqlDbType.VarChar,0,voucherBatchGuid);
            StringBuilder sqlText = new StringBuilder();
            sqlText.AppendLine("UPDATE dbo.Wygl_Charge_CW_Interface_Main SET ReceiveID=@receivePK,VoucherNo=@VoucherNo WHERE VoucherBatchGuid=@voucherBatchGuid");
            sqlText.AppendLine("UPDATE dbo.Wygl_Charge_CW_Interface_Detail SET ReceiveID=@receivePK WHERE VoucherBatchGuid=@voucherBatchGuid");
            DataSource.Execute(sqlText.ToString(), pl);
        }

        /// <summary>
        /// 修改日终反写凭证编码
        /// </summary>
        /// <param name="voucherBatchGuid"></param>
        public void UpdateReceivePK(SqlConnection conn,string voucherBatchGuid, string receivePK, string VoucherNo)
        {
            // Same as the overload above, but it runs on the caller's connection.
            ParameterList pl = new ParameterList();
            pl.addParameter("@receivePK", SqlDbType.VarChar, 0, receivePK);
            pl.addParameter("@VoucherNo", SqlDbType.VarChar, 0, VoucherNo);
            pl.addParameter("@voucherBatchGuid", SqlDbType.VarChar, 0, voucherBatchGuid);
            StringBuilder sqlText = new StringBuilder();
            sqlText.AppendLine("UPDATE dbo.Wygl_Charge_CW_Interface_Main SET ReceiveID=@receivePK,VoucherNo=@VoucherNo WHERE VoucherBatchGuid=@voucherBatchGuid");
            sqlText.AppendLine("UPDATE dbo.Wygl_Charge_CW_Interface_Detail SET ReceiveID=@receivePK WHERE VoucherBatchGuid=@voucherBatchGuid");
            DataSource.Execute(conn,sqlText.ToString(), pl);
        }

        /// <summary>
        /// 修改日终反写凭证编码
        /// </summary>
        /// <param name="voucherBatchGuid"></param>
        public void UpdateReceivePK(string voucherBatchGuid, string receivePK)
        {
            // The overload PostCWToInterface uses: it also marks both Main and Detail rows with
            // Remark '成功'.
            ParameterList pl = new ParameterList();
            pl.addParameter("@receivePK", SqlDbType.VarChar, 0, receivePK);
            pl.addParameter("@voucherBatchGuid", SqlDbType.VarChar, 0, voucherBatchGuid);
            StringBuilder sqlText = new StringBuilder();
            sqlText.AppendLine("UPDATE dbo.Wygl_Charge_CW_Interface_Main SET ReceiveID=@receivePK,Remark='成功' WHERE VoucherBatchGuid=@voucherBatchGuid");
            sqlText.AppendLine("UPDATE dbo.Wygl_Charge_CW_Interface_Detail SET ReceiveID=@receivePK,Remark='成功'  WHERE VoucherBatchGuid=@voucherBatchGuid");
            DataSource.Execute(sqlText.ToString(), pl);
        }

        /// <summary>
        /// 修改日终反写凭证编码
        /// </summary>
        /// <param name="voucherBatchGuid"></param>
        public void UpdateReceivePK(SqlConnection conn, string voucherBatchGuid, string receivePK)
        {
            // Connection-bound variant that writes only ReceiveID and leaves Remark untouched.
            ParameterList pl = new ParameterList();
            pl.addParameter("@receivePK", SqlDbType.VarChar, 0, receivePK);
            pl.addParameter("@voucherBatchGuid", SqlDbType.VarChar, 0, voucherBatchGuid);
            StringBuilder sqlText = new StringBuilder();
            sqlText.AppendLine("UPDATE dbo.Wygl_Charge_CW_Interface_Main SET ReceiveID=@receivePK WHERE VoucherBatchGuid=@voucherBatchGuid");
            sqlText.AppendLine("UPDATE dbo.Wygl_Charge_CW_Interface_Detail SET ReceiveID=@receivePK WHERE VoucherBatchGuid=@voucherBatchGuid");
            DataSource.Execute(conn, sqlText.ToString(), pl);
        }

        /// <summary>
        /// 更新Main备注
        /// </summary>
        /// <param name="voucherBatchGuid"></param>
        /// <param name="Remark"></param>
        public void UpdateReceiveRemark(SqlConnection conn, string voucherBatchGuid, string Remark, string VoucherNo)
        {
            // Only the Main table is updated; detail rows keep their previous remark.
            ParameterList pl = new ParameterList();
            pl.addParameter("@Remark", SqlDbType.VarChar, 0, Remark);
            pl.addParameter("@VoucherNo", SqlDbType.VarChar, 0, VoucherNo);
            pl.addParameter("@voucherBatchGuid", SqlDbType.VarChar, 0, voucherBatchGuid);
            StringBuilder sqlText = new StringBuilder();
            sqlText.AppendLine("UPDATE dbo.Wygl_Charge_CW_Interface_Main SET Remark=@Remark,VoucherNo=@VoucherNo WHERE VoucherBatchGuid=@voucherBatchGuid");
            DataSource.Execute(conn, sqlText.ToString(), pl);
        }

        /// <summary>
        /// 更新Main备注
        /// </summary>
        /// <param name="voucherBatchGuid"></param>
        /// <param name="Remark"></param>
        public void UpdateReceiveRemark(string voucherBatchGuid, string Remark, string VoucherNo)
        {
            // Same as the overload above, but it runs on the default data source.
            ParameterList pl = new ParameterList();
            pl.addParameter("@Remark", SqlDbType.VarChar, 0, Remark);
            pl.addParameter("@VoucherNo", SqlDbType.VarChar, 0, VoucherNo);
            pl.addParameter("@voucherBatchGuid", SqlDbType.VarChar, 0, voucherBatchGuid);
            StringBuilder sqlText = new StringBuilder();
            sqlText.AppendLine("UPDATE dbo.Wygl_Charge_CW_Interface_Main SET Remark=@Remark,VoucherNo=@VoucherNo WHERE VoucherBatchGuid=@voucherBatchGuid");
            DataSource.Execute(sqlText.ToString(), pl);
        }

        /// <summary>
        /// 更新Main备注
        /// </summary>
        /// <param name="voucherBatchGuid"></param>
        /// <param name="Remark"></param>
        public void UpdateReceiveRemark(SqlConnection conn, string voucherBatchGuid, string Remark)
        {
            // Writes only the remark on the caller's connection; VoucherNo is left as it was.
            ParameterList pl = new ParameterList();
            pl.addParameter("@Remark", SqlDbType.VarChar, 0, Remark);
            pl.addParameter("@voucherBatchGuid", SqlDbType.VarChar, 0, voucherBatchGuid);
            StringBuilder sqlText = new StringBuilder();
            sqlText.AppendLine("UPDATE dbo.Wygl_Charge_CW_Interface_Main SET Remark=@Remark WHERE VoucherBatchGuid=@voucherBatchGuid");
            DataSource.Execute(conn, sqlText.ToString(), pl);
        }

        /// <summary>
        /// 更新Main备注
        /// </summary>
        /// <param name="voucherBatchGuid"></param>
        /// <param name="Remark"></param>
        public void UpdateReceiveRemark(string voucherBatchGuid, string Remark)
        {
            // The overload PostCWToInterface uses to store a server error message for a batch.
            ParameterList pl = new ParameterList();
            pl.addParameter("@Remark", SqlDbType.VarChar, 0, Remark);
            pl.addParameter("@voucherBatchGuid", SqlDbType.VarChar, 0, voucherBatchGuid);
            StringBuilder sqlText = new StringBuilder();
            sqlText.AppendLine("UPDATE dbo.Wygl_Charge_CW_Interface_Main SET Remark=@Remark WHERE VoucherBatchGuid=@voucherBatchGuid");
            DataSource.Execute(sqlText.ToString(), pl);
        }

        /// <summary>
        /// 修改日终反写凭证编码
        /// </summary>
        /// <param name="VoucherNo"></param>
        public void UpdateReceivePK(string VoucherNo)
        {
            // Marks the batch as 'error' by voucher number; the detail statement finds its batch
            // GUIDs through Main's VoucherNo, which the first statement does not change, so it
            // still matches after it.
            ParameterList pl = new ParameterList();
            pl.addParameter("@VoucherNo", SqlDbType.VarChar, 0, VoucherNo);
            StringBuilder sqlText = new StringBuilder();
            sqlText.AppendLine("UPDATE dbo.Wygl_Charge_CW_Interface_Main SET ReceiveID='error' WHERE VoucherNo=@VoucherNo");
            sqlText.AppendLine("UPDATE dbo.Wygl_Charge_CW_Interface_Detail SET ReceiveID='error' WHERE VoucherBatchGuid in (select VoucherBatchGuid from Wygl_Charge_CW_Interface_Main WHERE VoucherNo=@VoucherNo)");
            DataSource.Execute(sqlText.ToString(), pl);
        }

        /// <summary>
        /// 根据中间表的VoucherBatchGuid反写缴费业务表
        /// </summary>
        /// <param name="voucherBatchGuid"></param>
        public void DeleteVoucherBatchGuid(string voucherBatchGuid)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@voucherBatchGuid", SqlDbType.VarChar, 0, voucherBatchGuid);
            StringBuilder sqlText = new StringBuilder();
            // The empty-GUID check skips the update, so rows whose VoucherBatchGuid is already ''
            // are not matched.
            if (PublicFuction.CNullToStr(voucherBatchGuid) != "")
            {
                // Clearing the GUID and resetting IsDayClosing to 0 in the payment, prepayment and
                // deposit tables detaches those rows from the batch so they can be picked up
                // again.
                sqlText.AppendLine("UPDATE dbo.Wygl_Charge_ChargePayment SET VoucherBatchGuid='',IsDayClosing=0 WHERE VoucherBatchGuid=@voucherBatchGuid");
                sqlText.AppendLine("UPDATE dbo.Wygl_Charge_PrePaymentDetail SET VoucherBatchGuid='',IsDayClosing=0 WHERE VoucherBatchGuid=@voucherBatchGuid");
                sqlText.AppendLine("UPDATE dbo.Wygl_Charge_ChargeDepositDetail SET VoucherBatchGuid='',IsDayClosing=0 WHERE VoucherBatchGuid=@voucherBatchGuid");
                DataSource.Execute(sqlText.ToString(), pl);
            }
        }

        /// <summary>
        /// 根据凭证号清除缴费业务表的VoucherBatchGuid
        /// </summary>
        /// <param name="VoucherNo"></param>
        public void DeleteVoucherNo(string VoucherNo)
        {
            // Same reset as DeleteVoucherBatchGuid, but the batch GUIDs are resolved from Main by
            // voucher number, and there is no empty-value guard.
            ParameterList pl = new ParameterList();
            pl.addParameter("@VoucherNo", SqlDbType.VarChar, 0, VoucherNo);
            StringBuilder sqlText = new StringBuilder();
            sqlText.AppendLine("UPDATE dbo.Wygl_Charge_ChargePayment SET VoucherBatchGuid='',IsDayClosing=0 WHERE VoucherBatchGuid in (select VoucherBatchGuid from Wygl_Charge_CW_Interface_Main WHERE VoucherNo=@VoucherNo)");
            sqlText.AppendLine("UPDATE dbo.Wygl_Charge_PrePaymentDetail SET VoucherBatchGuid='',IsDayClosing=0 WHERE VoucherBatchGuid in (select VoucherBatchGuid from Wygl_Charge_CW_Interface_Main WHERE VoucherNo=@VoucherNo)");
            sqlText.AppendLine("UPDATE dbo.Wygl_Charge_ChargeDepositDetail SET VoucherBatchGuid='',IsDayClosing=0 WHERE VoucherBatchGuid in (select VoucherBatchGuid from Wygl_Charge_CW_Interface_Main WHERE VoucherNo=@VoucherNo)");
            DataSource.Execute(sqlText.ToString(), pl);
        }

        /// <summary>
        /// 根据Session获取计算金额
        /// </summary>
        /// <returns></returns>
        public decimal GetVoucherAmount(string SessionID)
        {
            decimal VoucherAmount = 0;
            ParameterList subPL = new ParameterList();
            // The amount is computed for the current user's ID together with the given session ID.
            subPL.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            subPL.addParameter("@SessionID", SqlDbType.VarChar,50, SessionID);
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.RunProc("Charge_API_CWInterface_VoucherAmount", subPL, dt); //计算推送给财务的金额
            // Returns the first column of the first row, or 0 when the procedure returns no rows;
            // the return code is not checked.
            if (dt.Rows.Count > 0)
            {
                VoucherAmount = PublicFuction.CNullToDec(dt.Rows[0][0]);
            }
            return VoucherAmount;
        }

        /// <summary>
        /// 作废收款单
        /// </summary>
        /// <param name="ReceiveID"></param>
        /// <returns></returns>
        public ResultData DelGatherBill(string ReceiveID,int VoucherType)
        {
            ResultData info = new ResultData();
            string responseStr = string.Empty;
            //收款单
            DBAccessPageUrl connFactory = new DBAccessPageUrl();
            string mainServer = connFactory.GetMainServer();
            SqlConnection mainConn = new SqlConnection(mainServer);
            COSystemLib.Ado.SystemParamValue subSys = new COSystemLib.Ado.SystemParamValue();
            string interfaceURL = subSys.getParamValue(mainConn, "30320002", "1").ToString(); //账单接口地址

            // With no configured address no request is sent, responseStr stays empty, and an empty
            // ResultData is returned.
            if (!string.IsNullOrEmpty(interfaceURL))
            {
                // Voucher types 3 to 9 go to /delRecBillInfo; every other value, 2 and below or 10
                // and above, goes to /createSubmitBill.
                if (VoucherType > 2 && VoucherType < 10)
                {
                    interfaceURL = interfaceURL + "/delRecBillInfo";
                }
                else if (VoucherType <= 2)
                {
                    interfaceURL = interfaceURL + "/createSubmitBill";
                }
                else
                {
                    interfaceURL = interfaceURL + "/createSubmitBill";
                }
                // The body is a one-element JSON array carrying the receipt ID and the current
                // user's account as creator.
                string jsonStr = "[{\"receiveid\":\"" + ReceiveID + "\",\"creator\":\""+SystemUsers.Account+"\"}]";
                new SystemOperationLog().add("推送财务数据到财务接口请求,requestStr:" + jsonStr);
                dbLog.LogMessage("推送财务数据到财务接口请求,requestStr:" + jsonStr);
                responseStr = DoHttpPost.DoPost(jsonStr, interfaceURL, "text/xml");
            }
            if (PublicFuction.CNullToStr(responseStr) != "")
            {
                try
                {
                    info = Newtonsoft.Json.JsonConvert.DeserializeObject<ResultData>(responseStr);
                    // Success needs result "0" and a non-empty success list; every other outcome
                    // is logged as a failure but still returned to the caller for inspection.
                    if ((PublicFuction.CNullToStr(info.result).Equals("0")) && (info.success != null))
                    {
                        if ((info.success).Count > 0)
                        {
                            new SystemOperationLog().add("推送财务数据到财务接口成功,postUrl:" + interfaceURL);
                            new SystemOperationLog().add("推送财务数据到财务接口成功,responseStr:" + responseStr);
                            dbLog.LogMessage("推送财务数据到财务接口成功,postUrl:" + interfaceURL);
                            dbLog.LogMessage("推送财务数据到财务接口成功,responseStr:" + responseStr);
                        }
                        else
                        {
                            new SystemOperationLog().add("推送财务数据到财务接口失败,postUrl:" + interfaceURL);
                            new SystemOperationLog().add("推送财务数据到财务接口失败,responseStr:" + responseStr);
                            dbLog.LogMessage("推送财务数据到财务接口失败,postUrl:" + interfaceURL);
                            dbLog.LogMessage("推送财务数据到财务接口失败,responseStr:" + responseStr);
                        }
                    }
                    else
                    {
                        new SystemOperationLog().add("推送财务数据到财务接口失败,postUrl:" + interfaceURL);
                        new SystemOperationLog().add("推送财务数据到财务接口失败,responseStr:" + responseStr);
                        dbLog.LogMessage("推送财务数据到财务接口失败,postUrl:" + interfaceURL);
                        dbLog.LogMessage("推送财务数据到财务接口失败,responseStr:" + responseStr);
                    }
                }
                catch (Exception)
                {
                    new SystemOperationLog().add("推送财务数据到财务接口失败,postUrl:" + interfaceURL);
                    new SystemOperationLog().add("推送财务数据到财务接口失败,responseStr:" + responseStr);
                    dbLog.LogMessage("推送财务数据到财务接口失败,postUrl:" + interfaceURL);
                    dbLog.LogMessage("推送财务数据到财务接口失败,responseStr:" + responseStr);
                    // Any parsing or handling error is rethrown as a new exception whose message
                    // is the raw response body, after logging it.
                    throw new Exception(responseStr);
                }
            }

            // Returns the parsed response, or a new empty ResultData when nothing was sent or the
            // response was empty.
            return info;
        }
    }
}
