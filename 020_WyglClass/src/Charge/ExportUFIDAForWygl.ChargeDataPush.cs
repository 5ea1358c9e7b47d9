/*
 * Builds JSON payloads of charge vouchers from stored-procedure results and posts them over HTTP
 * to a finance interface whose base URL is read from system parameter "30320002". It then writes
 * the returned keys or error texts back through UpdateReceivePK, UpdateReceiveRemark and the
 * delete helpers. PostCWToInterface pushes one batch: it reads the first row of table 0 as the
 * header and every row of table 1 as its detail, picks the endpoint by BatchType, and on an
 * exception queries mappGatherbillPk for a key. PostCWToEnterAccountInterface pushes several
 * batches in one request, grouping detail rows under their header by VoucherBatchGuid, and runs
 * ChargeAPIDayClosing for each batch that gets a key. addLog inserts a single row into
 * System_OPerationLog.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Data.SqlClient;
using COSystemLib.Base;
using COSystemLib.Ado;
using System.Web.Script.Serialization;
using COSystemLib;
using System.Data;
using ICSharpCode.SharpZipLib.Zip;
using System.Threading;
using SOFAtl_proxy;
using System.Web.Services;


namespace WyglClass.Charge
{
    /// <summary>
    /// 接口数据导出
    /// </summary>
    public partial class ExportUFIDAForWygl
    {
		/// <summary>
        /// 将收费数据推送到财务接口
        /// </summary>
        public ResultData PostCWToInterface(int BatchType,string SessionID,long PrecinctID, string VoucherNo, decimal VoucherAmount, string VoucherBatchGuid,string CW_Code,string ChargeItemBusiness
            , string ClosingDay, int IsCarInterface)
        {
            // JavaScriptSerializer limits output to 2097152 characters by default and throws
            // beyond that, so the limit is raised to let batches with many detail rows serialize.
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            serializer.MaxJsonLength = Int32.MaxValue;
            ResultData resultData = new ResultData();
            String responseStr = string.Empty;
            String params1 = String.Empty;  
            // UserID is taken from the static COSystemLib.Ado.SystemUsers.UserID rather than from
            // an argument; the other parameters pass the caller's values straight to the save
            // procedure.
            ParameterList parms = new ParameterList();
            parms.addParameter("@UserID", SqlDbType.BigInt, 0, COSystemLib.Ado.SystemUsers.UserID);
            parms.addParameter("@VoucherBatchGuid", SqlDbType.VarChar, 50, VoucherBatchGuid);     
            parms.addParameter("@SessionID", SqlDbType.VarChar, 50, SessionID);
            parms.addParameter("@PrecinctID", SqlDbType.BigInt, 0, PrecinctID);
            parms.addParameter("@BatchType", SqlDbType.Int, 0, BatchType);
            parms.addParameter("@VoucherNo", SqlDbType.VarChar, 50, VoucherNo);     
            parms.addParameter("@VoucherAmount", SqlDbType.Decimal, 50, VoucherAmount);     
            parms.addParameter("@CW_Code", SqlDbType.VarChar, 100, CW_Code);
            parms.addParameter("@ChargeItemBusiness", SqlDbType.VarChar, 100, ChargeItemBusiness);
            parms.addParameter("@IsCarInterface", SqlDbType.Int, 0, IsCarInterface);            

            DataSet ds = new DataSet();      
            // The procedure is expected to return the header in table 0 and the detail lines in
            // table 1; with fewer than two tables params1 stays empty, yet the URL lookup and post
            // below still run with an empty body.
            DataSource.RunProc("Charge_API_CWInterface_Save", parms, ds);
            if (ds.Tables.Count > 1)
            {
                //收款单
                if (BatchType > 2 && BatchType < 10)
                {
                    List<CWInterFaceMain> chargemain = new List<CWInterFaceMain>();
                    DataTable dtMain = ds.Tables[0];
                    DataTable dtDetail = ds.Tables[1];
                    //主体
                    CWInterFaceMain cf = new CWInterFaceMain();
                    // Only row 0 of the header table is read, so table 0 must hold at least one
                    // row; any further header rows are ignored.
                    cf.receiveid = PublicFuction.CNullToStr(dtMain.Rows[0]["VoucherNo"]);
                    cf.org_code = PublicFuction.CNullToStr(dtMain.Rows[0]["Org_Code"]);
                    cf.dept_code = PublicFuction.CNullToStr(dtMain.Rows[0]["Dep_Code"]);
                    // billdate comes from the ClosingDay argument, not from the data set; a
                    // date-only ClosingDay gives a time part of 00:00:00 in 24-hour format.
                    cf.billdate = PublicFuction.CNullToDate(ClosingDay).ToString("yyyy-MM-dd HH:mm:ss");
                    cf.creator = PublicFuction.CNullToStr(dtMain.Rows[0]["VoucherUserAccount"]);
                    // allpaymny and batchmny both come from VoucherBatchAmount; Math.Abs turns a
                    // negative batch total positive and the default ToString keeps the scale the
                    // database returned.
                    cf.allpaymny = Math.Abs(PublicFuction.CNullToDec(dtMain.Rows[0]["VoucherBatchAmount"])).ToString();
                    cf.billcount = PublicFuction.CNullToStr(dtMain.Rows[0]["BillCount"]);
                    cf.batchmny = Math.Abs(PublicFuction.CNullToDec(dtMain.Rows[0]["VoucherBatchAmount"])).ToString();
                    cf.batchsno = PublicFuction.CNullToStr(dtMain.Rows[0]["VoucherBatchGuid"]);
                    cf.servicetype = PublicFuction.CNullToStr(dtMain.Rows[0]["ServiceType"]);
                    // VoucherType is passed through unchanged here, whereas the payment-bill
                    // branch maps values above 10 to "3".
                    cf.raetype = PublicFuction.CNullToStr(dtMain.Rows[0]["VoucherType"]);
                    cf.business = PublicFuction.CNullToStr(dtMain.Rows[0]["ChargeItemBusiness"]);

                    List<CWInterFaceDetail> chargeDe = new List<CWInterFaceDetail>();
                    // Every detail row becomes one entry with no filtering, since the procedure
                    // returns the rows of a single batch.
                    for (int i = 0; i < dtDetail.Rows.Count; i++)
                    {
                        CWInterFaceDetail cfdetail = new CWInterFaceDetail();
                        DataRow dr = dtDetail.Rows[i];                        
                        cfdetail.customertype = PublicFuction.CNullToStr(dr["CustomerType"]);
                        cfdetail.project = PublicFuction.CNullToStr(dr["ChargeItemCode"]);                       
                        cfdetail.bankaccount = PublicFuction.CNullToStr(dr["BankAccount"]);
                        cfdetail.settlementmethod = PublicFuction.CNullToStr(dr["SquareTypeCode"]);
                        cfdetail.customer = PublicFuction.CNullToStr(dr["CustomerCode"]);
                        cfdetail.invoiceno = PublicFuction.CNullToStr(dr["BillNum"]);
                        // Amounts are made positive and fixed to four decimals, so a TotalAmount
                        // of -12.5 is sent as "12.5000".
                        cfdetail.taxmny = Math.Abs(PublicFuction.CNullToDec(dr["TotalAmount"])).ToString("0.0000");
                        // The tax rate is converted to an integer before formatting, so it is sent
                        // with no decimal places.
                        cfdetail.taxrate =  Math.Abs(PublicFuction.CNullToInt(dr["TaxRate"])).ToString();
                        cfdetail.taxcount = Math.Abs(PublicFuction.CNullToDec(dr["TaxAmount"])).ToString("0.0000");
                        cfdetail.pamount = Math.Abs(PublicFuction.CNullToDec(dr["BeforeYearAmount"])).ToString("0.0000");
                        cfdetail.aamount = Math.Abs(PublicFuction.CNullToDec(dr["AfterAmount"])).ToString("0.0000");
                        cfdetail.yeartaxmny = Math.Abs(PublicFuction.CNullToDec(dr["YearTaxmny"])).ToString("0.0000");
                        cfdetail.yeartaxcount = Math.Abs(PublicFuction.CNullToDec(dr["YearTaxCount"])).ToString("0.0000");
                        cfdetail.yearmount = Math.Abs(PublicFuction.CNullToDec(dr["YearMount"])).ToString("0.0000");
                        cfdetail.pataxcount = Math.Abs(PublicFuction.CNullToDec(dr["PaTaxCount"])).ToString("0.0000");
                        cfdetail.pataxmny = Math.Abs(PublicFuction.CNullToDec(dr["PaTaxmny"])).ToString("0.0000");
                        cfdetail.aataxcount = Math.Abs(PublicFuction.CNullToDec(dr["AaTaxCount"])).ToString("0.0000");
                        cfdetail.aataxmny = Math.Abs(PublicFuction.CNullToDec(dr["AaTaxmny"])).ToString("0.0000");
                        cfdetail.remark = PublicFuction.CNullToStr(dr["Remark"]);
                        cfdetail.paymentno = PublicFuction.CNullToStr(dr["PayBillNo"]);
                        // othermoney uses the default decimal ToString rather than "0.0000", so
                        // its number of decimals follows the value.
                        cfdetail.othermoney = Math.Abs(PublicFuction.CNullToDec(dr["NotTaxAmount"])).ToString();
                        // Only the date part of PaymentDate is sent.
                        cfdetail.paymentdate = PublicFuction.CNullToDate(dr["PaymentDate"]).ToString("yyyy-MM-dd");
                        chargeDe.Add(cfdetail);

                    }
                    cf.receivdetail = chargeDe;
                    chargemain.Add(cf);

                    //收费数据
                    params1 = serializer.Serialize(chargemain).Replace("\\u003e", ">");   
                    
                }
                else
                {
                    //缴费单
                    List<CWInterFaceMain2> chargemain = new List<CWInterFaceMain2>();
                    // Payment-bill branch for BatchType 2 or less and 10 or more; the same two
                    // tables are read but the header type uses receiptid and receiptdetail.
                    DataTable dtMain = ds.Tables[0];
                    DataTable dtDetail = ds.Tables[1];
                    //主体
                    CWInterFaceMain2 cf = new CWInterFaceMain2();
                    cf.receiptid = PublicFuction.CNullToStr(dtMain.Rows[0]["VoucherNo"]);
                    cf.org_code = PublicFuction.CNullToStr(dtMain.Rows[0]["Org_Code"]);
                    cf.dept_code = PublicFuction.CNullToStr(dtMain.Rows[0]["Dep_Code"]);
                    cf.billdate = PublicFuction.CNullToDate(ClosingDay).ToString("yyyy-MM-dd HH:mm:ss");
                    cf.creator = PublicFuction.CNullToStr(dtMain.Rows[0]["VoucherUserAccount"]);
                    // Batch amounts are passed as the raw text of the column, without Math.Abs or
                    // fixed decimals, so a negative total keeps its sign.
                    cf.allpaymny = PublicFuction.CNullToStr(dtMain.Rows[0]["VoucherBatchAmount"]);
                    cf.billcount = PublicFuction.CNullToStr(dtMain.Rows[0]["BillCount"]);
                    cf.batchmny = PublicFuction.CNullToStr(dtMain.Rows[0]["VoucherBatchAmount"]);
                    cf.batchsno = PublicFuction.CNullToStr(dtMain.Rows[0]["VoucherBatchGuid"]);
                    cf.servicetype = PublicFuction.CNullToStr(dtMain.Rows[0]["ServiceType"]);
                    // VoucherType above 10 is collapsed to "3"; for example 12 is sent as "3" and
                    // 7 is sent as "7".
                    cf.raetype = PublicFuction.CNullToInt(dtMain.Rows[0]["VoucherType"]) > 10 ? "3" : PublicFuction.CNullToStr(dtMain.Rows[0]["VoucherType"]);
                    cf.business = PublicFuction.CNullToStr(dtMain.Rows[0]["ChargeItemBusiness"]);

                    List<CWInterFaceDetail> chargeDe = new List<CWInterFaceDetail>();
                    for (int i = 0; i < dtDetail.Rows.Count; i++)
                    {
                        CWInterFaceDetail cfdetail = new CWInterFaceDetail();
                        DataRow dr = dtDetail.Rows[i];
                        cfdetail.customertype = PublicFuction.CNullToStr(dr["CustomerType"]);
                        cfdetail.project = PublicFuction.CNullToStr(dr["ChargeItemCode"]);
                        cfdetail.bankaccount = PublicFuction.CNullToStr(dr["BankAccount"]);
                        cfdetail.settlementmethod = PublicFuction.CNullToStr(dr["SquareTypeCode"]);
                        cfdetail.customer = PublicFuction.CNullToStr(dr["CustomerCode"]);
                        cfdetail.invoiceno = PublicFuction.CNullToStr(dr["BillNum"]);
                        // Unlike the receive branch, signs are kept: a TotalAmount of -12.5 is
                        // sent as "-12.5000".
                        cfdetail.taxmny = PublicFuction.CNullToDec(dr["TotalAmount"]).ToString("0.0000");
                        cfdetail.taxrate = PublicFuction.CNullToInt(dr["TaxRate"]).ToString();
                        cfdetail.taxcount = PublicFuction.CNullToDec(dr["TaxAmount"]).ToString("0.0000");
                        cfdetail.pamount = PublicFuction.CNullToDec(dr["BeforeYearAmount"]).ToString("0.0000");
                        cfdetail.aamount = PublicFuction.CNullToDec(dr["AfterAmount"]).ToString("0.0000");
                        cfdetail.yeartaxmny = PublicFuction.CNullToDec(dr["YearTaxmny"]).ToString("0.0000");
                        cfdetail.yeartaxcount = PublicFuction.CNullToDec(dr["YearTaxCount"]).ToString("0.0000");
                        cfdetail.yearmount = PublicFuction.CNullToDec(dr["YearMount"]).ToString("0.0000");
                        cfdetail.pataxcount = PublicFuction.CNullToDec(dr["PaTaxCount"]).ToString("0.0000");
                        cfdetail.pataxmny = PublicFuction.CNullToDec(dr["PaTaxmny"]).ToString("0.0000");
                        cfdetail.aataxcount = PublicFuction.CNullToDec(dr["AaTaxCount"]).ToString("0.0000");
                        cfdetail.aataxmny = PublicFuction.CNullToDec(dr["AaTaxmny"]).ToString("0.0000");
                        cfdetail.remark = PublicFuction.CNullToStr(dr["Remark"]);
                        cfdetail.paymentno = PublicFuction.CNullToStr(dr["PayBillNo"]);
                        // othermoney is the column's text as returned, not a formatted decimal.
                        cfdetail.othermoney = PublicFuction.CNullToStr(dr["NotTaxAmount"]);
                        cfdetail.paymentdate = PublicFuction.CNullToDate(dr["PaymentDate"]).ToString("yyyy-MM-dd");
                        
                        chargeDe.Add(cfdetail);
                    }
                    // The detail list is attached under receiptdetail, the field name this header
                    // type serializes.
                    cf.receiptdetail = chargeDe;
                    chargemain.Add(cf);

                    // Same '>' restoration as in the receive branch, so both payloads are escaped
                    // alike.
                    params1 = serializer.Serialize(chargemain).Replace("\\u003e", ">");
                }       
            }

                //记录推送财务接口配置
                COSystemLib.Base.DBAccessPageUrl db = new COSystemLib.Base.DBAccessPageUrl();
                // These lines sit outside the try block, so a failure reading the URL parameter
                // reaches the caller directly without the retry lookup in the catch.
                string strConn = db.GetMainServer();
                SqlConnection conn = new SqlConnection(strConn);
                COSystemLib.Ado.SystemParamValue para = new COSystemLib.Ado.SystemParamValue();
                // postUrl2 is built from the base URL before an endpoint suffix is added to
                // postUrl, so it stays base plus "/mappGatherbillPk" and is used only by the catch
                // block.
                string postUrl = para.getParamValue(conn, "30320002", "1").ToString();
                string postUrl2 = postUrl + "/" + "mappGatherbillPk";
                try
                {
                    // With no configured URL nothing is posted, responseStr stays empty, and
                    // control reaches the empty-response branch that resets and deletes by
                    // VoucherNo.
                    if(!string.IsNullOrEmpty(postUrl))
                    {
                        // BatchType 3 to 9 posts to addRecBillInfo; the two other branches both
                        // post to addGatherBillInfo.
                        if (BatchType > 2 && BatchType < 10) //冲差
                        {
                            postUrl = postUrl + "/addRecBillInfo";
                        }
                        else if (BatchType <= 2) //收费
                        {
                            postUrl = postUrl + "/addGatherBillInfo";
                        }
                        else   //大额支出
                        {
                              postUrl = postUrl + "/addGatherBillInfo";
                        }
                        // The request body is logged to both SystemOperationLog and dbLog before
                        // sending, so it is recorded even if the post throws.
                        new COSystemLib.Ado.SystemOperationLog().add("推送财务数据到财务接口请求数据:" + params1);
                        dbLog.LogMessage("推送财务数据到财务接口请求数据:" + params1);
                        responseStr = DoHttpPost.DoPost(params1, postUrl, "text/xml");
                    }


                    // A non-empty reply is parsed into ResultData with Newtonsoft.Json; result,
                    // success and fail drive the three branches below.
                    if (PublicFuction.CNullToStr(responseStr) != "")
                    {
                        resultData = Newtonsoft.Json.JsonConvert.DeserializeObject<ResultData>(responseStr);

                        // Result "0" with at least one success entry: each entry's pk is stored
                        // against its batchno through UpdateReceivePK.
                        if (PublicFuction.CNullToStr(resultData.result).Equals("0") && resultData.success.Count > 0)
                        {
                            for (int k = 0; k < resultData.success.Count; k++)
                            {
                                UpdateReceivePK(resultData.success[k].batchno, resultData.success[k].pk);
                            }
                            new COSystemLib.Ado.SystemOperationLog().add("推送财务数据到财务接口成功,postUrl:" + postUrl);
                            new COSystemLib.Ado.SystemOperationLog().add("推送财务数据到财务接口成功,responseStr:" + responseStr);
                            dbLog.LogMessage("推送财务数据到财务接口成功,postUrl:" + postUrl);
                            dbLog.LogMessage("推送财务数据到财务接口成功,responseStr:" + responseStr);
                        }
                        else if (PublicFuction.CNullToStr(resultData.result).Equals("1") && resultData.fail != null && resultData.fail.Count > 0)
                        {
                            for (int a = 0; a < resultData.fail.Count; a++)
                            {
                                if (PublicFuction.CNullToStr(resultData.fail[a].pk) != "")
                                {
                                    UpdateReceivePK(resultData.fail[a].batchno, resultData.fail[a].pk);
                                }
                            }
                            new COSystemLib.Ado.SystemOperationLog().add("推送财务数据到财务接口成功,postUrl:" + postUrl);
                            new COSystemLib.Ado.SystemOperationLog().add("推送财务数据到财务接口成功,responseStr:" + responseStr);
                            dbLog.LogMessage("推送财务数据到财务接口成功,postUrl:" + postUrl);
                            dbLog.LogMessage("推送财务数据到财务接口成功,responseStr:" + responseStr);
                        }
                        else
                        {
                            // Any other reply: each failed batch is first marked with pk "error"
                            // and then removed through DeleteVoucherBatchGuid, in that order for
                            // every entry.
                            for (int b = 0; b < resultData.fail.Count; b++)
                            {
                                UpdateReceivePK(resultData.fail[b].batchno, "error");
                                DeleteVoucherBatchGuid(resultData.fail[b].batchno);
                            }
                            new COSystemLib.Ado.SystemOperationLog().add("推送财务数据到财务接口失败,postUrl:" + postUrl);
                            new COSystemLib.Ado.SystemOperationLog().add("推送财务数据到财务接口失败,responseStr:" + responseStr);
                            dbLog.LogMessage("推送财务数据到财务接口失败,postUrl:" + postUrl);
                            dbLog.LogMessage("推送财务数据到财务接口失败,responseStr:" + responseStr);
                        }
                    }
                    else
                    {
                        // An empty reply, including the no-URL case, resets the receive key by
                        // VoucherNo through the one-argument overload and deletes that voucher
                        // number.
                        UpdateReceivePK(VoucherNo);
                        DeleteVoucherNo(VoucherNo);
                        new COSystemLib.Ado.SystemOperationLog().add("推送财务数据到财务接口失败,postUrl:" + postUrl);
                        new COSystemLib.Ado.SystemOperationLog().add("推送财务数据到财务接口失败,responseStr:" + responseStr);
                        dbLog.LogMessage("推送财务数据到财务接口失败,postUrl:" + postUrl);
                        dbLog.LogMessage("推送财务数据到财务接口失败,responseStr:" + responseStr);
                    }
                }
                catch (Exception ex) {
                    // Any exception from the post or the parsing leads to a five-second wait and a
                    // lookup on mappGatherbillPk by VoucherBatchGuid, which lets the query see a
                    // batch the remote side recorded even though the call failed.
                    Thread.Sleep(5000);
                    string PK = MappGatherbillPk(VoucherBatchGuid, postUrl2);
                    // A non-empty key with BatchType below 10 is reported as a success: result
                    // becomes "0" with one success entry holding only pk, batchno is left unset,
                    // and UpdateReceivePK is not called here.
                    if (PK != "" && BatchType < 10)
                    {
                        resultData.result = "0";
                        ResultSuccess result = new ResultSuccess();
                        result.pk = PK;
                        List<ResultSuccess> success = new List<ResultSuccess>();
                        success.Add(result);
                        resultData.success = success;
                    }
                    else
                    {
                        new COSystemLib.Ado.SystemOperationLog().add("推送财务数据到财务接口失败,postUrl:" + postUrl);
                        new COSystemLib.Ado.SystemOperationLog().add("推送财务数据到财务接口失败,responseStr:" + responseStr);
                        dbLog.LogMessage("推送财务数据到财务接口失败,postUrl:" + postUrl);
                        dbLog.LogMessage("推送财务数据到财务接口失败,responseStr:" + responseStr);
                        // Otherwise the failure is logged and a new exception is thrown whose
                        // message is responseStr, which is empty when the error came before any
                        // reply; the caught exception's details are not carried over.
                        throw new Exception(responseStr);
                    }                     
                }
            // Returns the parsed reply, the success built in the catch, or a new empty ResultData
            // when nothing was received and nothing was thrown.
            return resultData;
        }

        /// <summary>
        /// Inserts one log row on the given connection, with empty IP and TypeID and the server's
        /// getdate() as OperatorDate, returning DataSource.Execute's ReturnCode; any exception is
        /// turned into a ReturnCode with Code -999 and the exception message as Summary.
        /// </summary>
        public COSystemLib.Base.ReturnCode addLog(SqlConnection conn, string summary, long UserID)
        {
            COSystemLib.Base.ReturnCode rc = new COSystemLib.Base.ReturnCode();

            string strSQL = "Insert Into System_OPerationLog (UserID,Summary,IP,TypeID,OperatorDate) values (@UserID,@Summary,@IP,@TypeID,getdate())";
            try
            {
                ParameterList parms = new ParameterList();
                parms.addParameter("@UserID", SqlDbType.BigInt, 0, UserID);
                parms.addParameter("@ip", SqlDbType.VarChar, 0, "");
                parms.addParameter("@summary", SqlDbType.VarChar, 0, summary);
                parms.addParameter("@TypeID", SqlDbType.VarChar, 0, "");

                return DataSource.Execute(conn, strSQL, parms);
            }
            catch (Exception exx)
            {
                rc.Summary = exx.Message;
                rc.Code = -999;
                return rc;
            }
        }

		/// <summary>
        /// 收款单推送财务接口
        /// </summary>
        /// <param name="BillUsedID"></param>
        public  string PostCWToEnterAccountInterface(string BillUsedID)
        {
            // Collects errorinfo texts from the finance reply, or an exception message; an empty
            // string returned means no error text was received.
            string respose = "";

            long UserID = SystemUsers.UserID;
            // The voucher number is the current time to the millisecond as 17 digits, so two calls
            // in the same millisecond get the same number; ClosingDay is today's date.
            string VoucherNo = DateTime.Now.ToString("yyyyMMddHHmmssfff");
            string ClosingDay = DateTime.Now.ToString("yyyy-MM-dd");
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            serializer.MaxJsonLength = Int32.MaxValue;
            ResultData resultData = new ResultData();
            string responseStr = string.Empty;                   
            String params1 = String.Empty;

            ParameterList parms = new ParameterList();            
            parms.addParameter("@UserID", SqlDbType.BigInt, 0, UserID);
            parms.addParameter("@BillUsedID", SqlDbType.VarChar, 0, BillUsedID);
            parms.addParameter("@VoucherNo", SqlDbType.VarChar, 50, VoucherNo);

          
            DataSet ds = new DataSet();
            // The procedure takes BillUsedID and the generated VoucherNo and may return several
            // header rows, each a batch, with the detail lines of all batches in table 1.
            DataSource.RunProc("Wygl_Charge_EnterAccountInterface_Save", parms, ds);
            if (ds.Tables.Count > 1)
            {   
                List<CWInterFaceMain> chargemain = new List<CWInterFaceMain>();
                DataTable dtMain = ds.Tables[0];
                DataTable dtDetail = ds.Tables[1];
                // An empty header table skips the whole push and the method returns "".
                if (dtMain.Rows.Count > 0)
                {
                    //每个Main里面都是一个批次组装后Json对象(由多个detail构成)
                    for (int i = 0; i < dtMain.Rows.Count; i++)
                    {
                        //主体
                        CWInterFaceMain cf = new CWInterFaceMain();
                        cf.receiveid = PublicFuction.CNullToStr(dtMain.Rows[i]["VoucherNo"]);
                        cf.org_code = PublicFuction.CNullToStr(dtMain.Rows[i]["Org_Code"]);
                        cf.dept_code = PublicFuction.CNullToStr(dtMain.Rows[i]["Dep_Code"]);
                        // billdate is today at midnight, since ClosingDay holds only a date.
                        cf.billdate = PublicFuction.CNullToDate(ClosingDay).ToString("yyyy-MM-dd HH:mm:ss");
                        cf.creator = PublicFuction.CNullToStr(dtMain.Rows[i]["VoucherUserAccount"]);
                        // Amounts are sent as raw column text with no Math.Abs, and this header
                        // sets no business field.
                        cf.allpaymny = PublicFuction.CNullToStr(dtMain.Rows[i]["VoucherBatchAmount"]);
                        cf.billcount = PublicFuction.CNullToStr(dtMain.Rows[i]["BillCount"]);
                        cf.batchmny = PublicFuction.CNullToStr(dtMain.Rows[i]["VoucherBatchAmount"]);
                        cf.batchsno = PublicFuction.CNullToStr(dtMain.Rows[i]["VoucherBatchGuid"]);
                        cf.servicetype = PublicFuction.CNullToStr(dtMain.Rows[i]["ServiceType"]);
                        cf.raetype = PublicFuction.CNullToStr(dtMain.Rows[i]["VoucherType"]);

                        List<CWInterFaceDetail> chargeDe = new List<CWInterFaceDetail>();
                        //明细
                        for (int j = 0; j < dtDetail.Rows.Count; j++)
                        {
                            CWInterFaceDetail cfdetail = new CWInterFaceDetail();
                            DataRow dr = dtDetail.Rows[j];

                            // A detail row joins the batch whose VoucherBatchGuid matches as text;
                            // rows matching no header are left out of the payload.
                            if (PublicFuction.CNullToStr(dtMain.Rows[i]["VoucherBatchGuid"]) == PublicFuction.CNullToStr(dr["VoucherBatchGuid"]))
                            {
                                cfdetail.customertype = PublicFuction.CNullToStr(dr["CustomerType"]);
                                cfdetail.project = PublicFuction.CNullToStr(dr["ChargeItemCode"]);
                                cfdetail.bankaccount = PublicFuction.CNullToStr(dr["BankAccount"]);
                                cfdetail.settlementmethod = PublicFuction.CNullToStr(dr["SquareTypeCode"]);
                                cfdetail.customer = PublicFuction.CNullToStr(dr["CustomerCode"]);
                                cfdetail.invoiceno = PublicFuction.CNullToStr(dr["BillNum"]);
                                cfdetail.taxmny = PublicFuction.CNullToDec(dr["TotalAmount"]).ToString("0.0000");
                                cfdetail.taxrate = PublicFuction.CNullToInt(dr["TaxRate"]).ToString();
                                cfdetail.taxcount = PublicFuction.CNullToDec(dr["TaxAmount"]).ToString("0.0000");
                                cfdetail.pamount = PublicFuction.CNullToDec(dr["BeforeYearAmount"]).ToString("0.0000");
                                cfdetail.aamount = PublicFuction.CNullToDec(dr["AfterAmount"]).ToString("0.0000");
                                cfdetail.yeartaxmny = PublicFuction.CNullToDec(dr["YearTaxmny"]).ToString("0.0000");
                                cfdetail.yeartaxcount = PublicFuction.CNullToDec(dr["YearTaxCount"]).ToString("0.0000");
                                cfdetail.yearmount = PublicFuction.CNullToDec(dr["YearMount"]).ToString("0.0000");
                                cfdetail.pataxcount = PublicFuction.CNullToDec(dr["PaTaxCount"]).ToString("0.0000");
                                cfdetail.pataxmny = PublicFuction.CNullToDec(dr["PaTaxmny"]).ToString("0.0000");
                                cfdetail.aataxcount = PublicFuction.CNullToDec(dr["AaTaxCount"]).ToString("0.0000");
                                cfdetail.aataxmny = PublicFuction.CNullToDec(dr["AaTaxmny"]).ToString("0.0000");
                                cfdetail.remark = PublicFuction.CNullToStr(dr["Remark"]);
                                cfdetail.paymentno = PublicFuction.CNullToStr(dr["PayBillNo"]);
                                cfdetail.othermoney = PublicFuction.CNullToStr(dr["NotTaxAmount"]);
                                cfdetail.paymentdate = PublicFuction.CNullToDate(dr["PaymentDate"]).ToString("yyyy-MM-dd");

                                chargeDe.Add(cfdetail);
                            }
                        }
                        cf.receivdetail = chargeDe;
                        chargemain.Add(cf);
                    }
                    // All batches go out together as one JSON array, with '>' restored as in
                    // PostCWToInterface.
                    params1 = serializer.Serialize(chargemain).Replace("\\u003e", ">");     

                    // Here the try also covers the URL lookup, so any failure, including reading
                    // the parameter, becomes the returned message instead of an exception.
                    try
                    {                       
                        //记录推送财务接口配置
                        COSystemLib.Base.DBAccessPageUrl db = new COSystemLib.Base.DBAccessPageUrl();
                        string strConn = db.GetMainServer();
                        SqlConnection conn = new SqlConnection(strConn);                    
                        COSystemLib.Ado.SystemParamValue para = new COSystemLib.Ado.SystemParamValue();
                        string postUrl = para.getParamValue(conn, "30320002", "1").ToString();
                        string postUrl2 = postUrl + "/" + "mappGatherbillPk";
                        // With no configured URL nothing is posted and the empty-response branch
                        // only writes logs, so the method returns "".
                        if(!string.IsNullOrEmpty(postUrl))
                        {
                            // This method posts to addRecBillInfo whatever the batch type.
                            postUrl = postUrl + "/addRecBillInfo";
                             new COSystemLib.Ado.SystemOperationLog().add("推送财务数据到财务接口请求数据:" + params1);
                             dbLog.LogMessage("推送财务数据到财务接口请求数据:" + params1);
                            responseStr = DoHttpPost.DoPost(params1, postUrl, "text/xml");
                        }
                       
                        if (PublicFuction.CNullToStr(responseStr) != "")
                        {
                            resultData = Newtonsoft.Json.JsonConvert.DeserializeObject<ResultData>(responseStr);
                            // Full success: each batch first gets its pk stored, then
                            // ChargeAPIDayClosing runs for it with today's ClosingDay and the same
                            // UserID.
                            if (PublicFuction.CNullToStr(resultData.result).Equals("0") && resultData.success.Count>0 )
                            {
                                for (int k = 0; k < resultData.success.Count; k++)
                                {
                                    UpdateReceivePK(resultData.success[k].batchno, resultData.success[k].pk);
                                    ChargeAPIDayClosing(ClosingDay, UserID, resultData.success[k].batchno);
                                }
                                new COSystemLib.Ado.SystemOperationLog().add("推送财务数据到财务接口成功,postUrl:" + postUrl);
                                new COSystemLib.Ado.SystemOperationLog().add("推送财务数据到财务接口成功,responseStr:" + responseStr);
                                dbLog.LogMessage("推送财务数据到财务接口成功,postUrl:" + postUrl);
                                dbLog.LogMessage("推送财务数据到财务接口成功,responseStr:" + responseStr);
                            }
                            else if (PublicFuction.CNullToStr(resultData.result).Equals("1") && resultData.fail != null && resultData.fail.Count > 0)
                            {
                                // Partial result: a batch with a pk is stored and closed like a
                                // success; one without a pk gets its errorinfo saved through
                                // UpdateReceiveRemark and appended to the returned text.
                                for (int a = 0; a < resultData.fail.Count; a++)
                                {
                                    if (PublicFuction.CNullToStr(resultData.fail[a].pk) != "")
                                    {
                                        UpdateReceivePK(resultData.fail[a].batchno, resultData.fail[a].pk);
                                        ChargeAPIDayClosing(ClosingDay, UserID, resultData.fail[a].batchno);
                                    }
                                    else 
                                    {
                                        UpdateReceiveRemark(resultData.fail[a].batchno, resultData.fail[a].errorinfo);
                                        // Error texts are joined with no separator, so two
                                        // failures give one run-on string.
                                        respose += resultData.fail[a].errorinfo;
                                    }     
                                }
                                new COSystemLib.Ado.SystemOperationLog().add("推送财务数据到财务接口成功,postUrl:" + postUrl);
                                new COSystemLib.Ado.SystemOperationLog().add("推送财务数据到财务接口成功,responseStr:" + responseStr);
                                dbLog.LogMessage("推送财务数据到财务接口成功,postUrl:" + postUrl);
                                dbLog.LogMessage("推送财务数据到财务接口成功,responseStr:" + responseStr);
                            }
                            else
                            {
                                // Any other reply: each failed batch's errorinfo is saved and
                                // appended, and no batch is deleted or marked "error", unlike
                                // PostCWToInterface.
                                for (int b = 0; b < resultData.fail.Count; b++)
                                {
                                    UpdateReceiveRemark(resultData.fail[b].batchno, resultData.fail[b].errorinfo);
                                    respose += resultData.fail[b].errorinfo;
                                }
                                new COSystemLib.Ado.SystemOperationLog().add("推送财务数据到财务接口失败,postUrl:" + postUrl);
                                new COSystemLib.Ado.SystemOperationLog().add("推送财务数据到财务接口失败,responseStr:" + responseStr);
                                dbLog.LogMessage("推送财务数据到财务接口失败,postUrl:" + postUrl);
                                dbLog.LogMessage("推送财务数据到财务接口失败,responseStr:" + responseStr);
                            }
                        }
                        else
                        {                           
                            // An empty reply is only logged; no batch is reset or deleted and the
                            // method returns whatever respose holds, which is "" at this point.
                            new COSystemLib.Ado.SystemOperationLog().add("推送财务数据到财务接口失败,postUrl:" + postUrl);
                            new COSystemLib.Ado.SystemOperationLog().add("推送财务数据到财务接口失败,responseStr:" + responseStr);
                            dbLog.LogMessage("推送财务数据到财务接口失败,postUrl:" + postUrl);
                            dbLog.LogMessage("推送财务数据到财务接口失败,responseStr:" + responseStr);
                        }
                    }
                    catch (Exception ex)
                    {
                        // The exception message replaces any error texts gathered before the
                        // exception.
                        respose = ex.Message;
                    }
                }
            }
            // The caller receives "" on success or when nothing was pushed, otherwise the
            // collected error text or exception message.
            return respose;
        }       
    }
}
