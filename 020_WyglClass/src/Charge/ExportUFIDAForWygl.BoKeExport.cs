/*
 * Sends charge vouchers from the subsidiary database to a finance HTTP service, one voucher per
 * request, and records the returned keys or error texts back against each voucher. It also logs
 * into a login web service to get a session id, and asks a delete service to remove a voucher by
 * its source id. When that delete succeeds, it clears the export flags of the matching local
 * voucher row. Separately, it streams voucher rows into an XML file through one XmlTextWriter,
 * which is kept in Session["FileHandler"] until the last row closes it. EASLogin replaces the
 * shared cookie field, and the remaining members are simple query wrappers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using System.Xml;
using System.Xml.XPath;
using COSystemLib;
using COSystemLib.Ado;
using COSystemLib.Base;
using COSystemLib.Models;
using System.Web;
using System.Net;
using System.Linq.Expressions;
using System.Web.UI;
using System.Web.SessionState;
using System.Web.UI.WebControls;
using System.ServiceModel;
using COSystemLib.Log;
using WyglClass.CyvaTorEasLoginVoucherSR;
using WyglClass.WSserviceForBACS;
using WyglClass.WSserviceForMidazo;
using WyglClass.EASLogin;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Web.Script.Serialization;
using Newtonsoft.Json.Linq;
using System.Net.NetworkInformation;

namespace WyglClass.Charge
{
    public partial class ExportUFIDAForWygl
    {
        #region 财务接口
        /// <summary>
        /// Runs Charge_API_CWInterface_Union on subconn and expects two tables: voucher headers
        /// first, then detail rows. Each header row becomes its own request, made of a one-element
        /// list holding the header and its matching details. The request is posted, and the JSON
        /// reply drives UpdateReceivePK, ChargeAPIDayClosing or UpdateReceiveRemark. Errors are
        /// caught per voucher so the rest still run, and the first error is raised again after the
        /// loop.
        /// </summary>
        public void CWToInterfaceAuto2(SqlConnection subconn)
        {

            //获取收费新财务接口配置，请求
            COSystemLib.Base.DBAccessPageUrl TyClass = new COSystemLib.Base.DBAccessPageUrl();
            // Only the endpoint setting is read through this main-server connection; all voucher
            // reads, updates and logs go through subconn.
            string mainconnstr = TyClass.GetMainServer();
            SqlConnection mainconn = new SqlConnection(mainconnstr);

            COSystemLib.Ado.SystemParamValue pval = new COSystemLib.Ado.SystemParamValue();
            // Parameter 30320002, value 1, is the base URL. When it is empty, nothing is posted
            // and responseStr stays empty, so no voucher is updated or marked.
            string url = pval.getParamValue(mainconn, "30320002", "1").ToString();
            JavaScriptSerializer serializer = new System.Web.Script.Serialization.JavaScriptSerializer();
            // Raised to the maximum so that a voucher with many detail rows does not exceed the
            // serializer's default length limit.
            serializer.MaxJsonLength = Int32.MaxValue;
            ResultData result = new ResultData();
            // Holds only the first per-voucher exception; later ones are logged and dropped.
            Exception failure = null;
            string responseStr = string.Empty;
            string requestStr = string.Empty;
            try
            {
                COSystemLib.Base.ParameterList parameters = new COSystemLib.Base.ParameterList();
                // The current user id and flag 4 select the voucher set that the procedure
                // returns.
                parameters.addParameter("@UserID", SqlDbType.BigInt, 0, COSystemLib.Ado.SystemUsers.UserID);
                parameters.addParameter("@Flag", SqlDbType.Int, 0, 4);

                DataSet dsInfo = new DataSet();
                COSystemLib.Base.ReturnCode rt = DataSource.RunProc(subconn, "Charge_API_CWInterface_Union", parameters, dsInfo);

                // With fewer than two result tables, the method returns without sending or raising
                // anything.
                if (dsInfo.Tables.Count > 1)
                {
                    DataTable dtVoucherInfo = dsInfo.Tables[0];
                    DataTable dtVoucherDetail = dsInfo.Tables[1];

                    for (int i = 0; i < dtVoucherInfo.Rows.Count; i++)
                    {
                        try
                        {
                        List<CWInterFaceMain2> list = new List<CWInterFaceMain2>();
                        string voucherNo = COSystemLib.Base.PublicFuction.CNullToStr(dtVoucherInfo.Rows[i]["VoucherNo"]);
                        string Guid = COSystemLib.Base.PublicFuction.CNullToStr(dtVoucherInfo.Rows[i]["VoucherBatchGuid"]);
                        // Normalised to yyyy-MM-dd because the same string feeds billdate and
                        // ChargeAPIDayClosing.
                        string VoucherDate = COSystemLib.Base.PublicFuction.CNullToDate(dtVoucherInfo.Rows[i]["VoucherDate"]).ToString("yyyy-MM-dd");
                        long VoucherUserID = COSystemLib.Base.PublicFuction.CNullToInt64(dtVoucherInfo.Rows[i]["VoucherUserID"]);

                        CWInterFaceMain2 c = new CWInterFaceMain2();
                        c.receiptid = voucherNo;///凭证号,对应接口表的 ReceiptID
                        c.org_code = COSystemLib.Base.PublicFuction.CNullToStr(dtVoucherInfo.Rows[i]["Org_Code"]);//公司编码
                        c.dept_code = COSystemLib.Base.PublicFuction.CNullToStr(dtVoucherInfo.Rows[i]["Dep_Code"]);//部门编码
                        // Re-parses the date-only string, so billdate always carries a time of
                        // 00:00:00.
                        c.billdate = COSystemLib.Base.PublicFuction.CNullToDate(VoucherDate).ToString("yyyy-MM-dd HH:mm:ss");
                        c.creator = COSystemLib.Base.PublicFuction.CNullToStr(dtVoucherInfo.Rows[i]["VoucherUserAccount"]);//制单人
                        // allpaymny and batchmny both take VoucherBatchAmount, so the two totals
                        // sent are always equal.
                        c.allpaymny = COSystemLib.Base.PublicFuction.CNullToStr(dtVoucherInfo.Rows[i]["VoucherBatchAmount"]);//总金额
                        c.billcount = COSystemLib.Base.PublicFuction.CNullToStr(dtVoucherInfo.Rows[i]["BillCount"]);
                        c.batchmny = COSystemLib.Base.PublicFuction.CNullToStr(dtVoucherInfo.Rows[i]["VoucherBatchAmount"]);
                        // The batch Guid doubles as the batch serial number and as the key that
                        // links detail rows to this header.
                        c.batchsno = COSystemLib.Base.PublicFuction.CNullToStr(dtVoucherInfo.Rows[i]["VoucherBatchGuid"]);
                        c.servicetype = COSystemLib.Base.PublicFuction.CNullToStr(dtVoucherInfo.Rows[i]["ServiceType"]);
                        c.raetype = COSystemLib.Base.PublicFuction.CNullToStr(dtVoucherInfo.Rows[i]["VoucherType"]);
                        c.business = COSystemLib.Base.PublicFuction.CNullToStr(dtVoucherInfo.Rows[i]["ChargeItemBusiness"]);

                        List<CWInterFaceDetail> listDetail = new List<CWInterFaceDetail>();
                        // Scans the whole detail table for every header and keeps rows whose
                        // VoucherBatchGuid equals this header's Guid. A header with no matching
                        // rows is still sent, with an empty receiptdetail list.
                        for (int j = 0; j < dtVoucherDetail.Rows.Count; j++)
                        {
                            CWInterFaceDetail b = new CWInterFaceDetail();
                            DataRow dr = dtVoucherDetail.Rows[j];
                            if (Guid == COSystemLib.Base.PublicFuction.CNullToStr(dr["VoucherBatchGuid"]))
                            {
                                b.customertype = COSystemLib.Base.PublicFuction.CNullToStr(dr["CustomerType"]);
                                b.project = COSystemLib.Base.PublicFuction.CNullToStr(dr["ChargeItemCode"]);//-收费项目信息
                                b.bankaccount = COSystemLib.Base.PublicFuction.CNullToStr(dr["BankAccount"]);//付款银行账户
                                b.settlementmethod = COSystemLib.Base.PublicFuction.CNullToStr(dr["SquareTypeCode"]);//结算方式
                                b.customer = COSystemLib.Base.PublicFuction.CNullToStr(dr["CustomerCode"]);
                                b.invoiceno = COSystemLib.Base.PublicFuction.CNullToStr(dr["BillNum"]);
                                // Money fields are written with four decimals, so 12.5 becomes
                                // "12.5000" and a null becomes "0.0000" only if CNullToDec maps
                                // null to zero.
                                b.taxmny = COSystemLib.Base.PublicFuction.CNullToDec(dr["TotalAmount"]).ToString("0.0000");
                                // TaxRate goes through an integer conversion, so the rate is sent
                                // as a whole-number string.
                                b.taxrate = COSystemLib.Base.PublicFuction.CNullToInt(dr["TaxRate"]).ToString();
                                b.taxcount = COSystemLib.Base.PublicFuction.CNullToDec(dr["TaxAmount"]).ToString("0.0000");
                                b.pamount = COSystemLib.Base.PublicFuction.CNullToDec(dr["BeforeYearAmount"]).ToString("0.0000");
                                b.aamount = COSystemLib.Base.PublicFuction.CNullToDec(dr["AfterAmount"]).ToString("0.0000");
                                b.yeartaxmny = COSystemLib.Base.PublicFuction.CNullToDec(dr["YearTaxmny"]).ToString("0.0000");
                                b.yeartaxcount = COSystemLib.Base.PublicFuction.CNullToDec(dr["YearTaxCount"]).ToString("0.0000");
                                b.yearmount = COSystemLib.Base.PublicFuction.CNullToDec(dr["YearMount"]).ToString("0.0000");
                                b.pataxcount = COSystemLib.Base.PublicFuction.CNullToDec(dr["PaTaxCount"]).ToString("0.0000");
                                b.pataxmny = COSystemLib.Base.PublicFuction.CNullToDec(dr["PaTaxmny"]).ToString("0.0000");
                                b.aataxcount = COSystemLib.Base.PublicFuction.CNullToDec(dr["AaTaxCount"]).ToString("0.0000");
                                b.aataxmny = COSystemLib.Base.PublicFuction.CNullToDec(dr["AaTaxmny"]).ToString("0.0000");
                                b.remark = COSystemLib.Base.PublicFuction.CNullToStr(dr["Remark"]);
                                b.paymentno = COSystemLib.Base.PublicFuction.CNullToStr(dr["PayBillNo"]);
                                // Unlike the other amounts, NotTaxAmount is passed through as its
                                // raw string, without four-decimal formatting.
                                b.othermoney = COSystemLib.Base.PublicFuction.CNullToStr(dr["NotTaxAmount"]);//其他收费金额
                                b.paymentdate = COSystemLib.Base.PublicFuction.CNullToDate(dr["PaymentDate"]).ToString("yyyy-MM-dd");

                                listDetail.Add(b);
                            }
                        }

                        c.receiptdetail = listDetail;
                        list.Add(c);
                        requestStr = serializer.Serialize(list).Replace("\\u003e", ">");

                        if (!string.IsNullOrEmpty(url))
                        {
                            string postUrl = url + "/addGatherBillInfo";
                            // The request is logged to both addLog and dbLog before the post, so
                            // it is on record even when the post throws.
                            addLog(subconn, "推送财务数据到财务接口请求数据:" + requestStr, VoucherUserID);

                            dbLog.LogMessage("推送财务数据到财务接口请求数据:" + requestStr);
                            responseStr = DoHttpPost.DoPost(requestStr, postUrl, "text/xml");
                        }
                        // An empty reply leaves the voucher untouched and writes no outcome log.
                        if (COSystemLib.Base.PublicFuction.CNullToStr(responseStr) != "")
                        {
                            result = Newtonsoft.Json.JsonConvert.DeserializeObject<ResultData>(responseStr);
                            // Result "0" with at least one success entry means everything was
                            // accepted. Each entry's pk is stored by batchno, and
                            // ChargeAPIDayClosing runs once per entry, so two entries close the
                            // same day twice. A null success list throws here and ends up in the
                            // per-voucher catch.
                            if (COSystemLib.Base.PublicFuction.CNullToStr(result.result).Equals("0") && result.success.Count > 0)
                            {
                                for (int m = 0; m < result.success.Count; m++)
                                {
                                    // voucherNo is passed along with the batchno returned by the
                                    // service.
                                    UpdateReceivePK(subconn, result.success[m].batchno, result.success[m].pk, voucherNo);
                                    ChargeAPIDayClosing(subconn, VoucherDate, VoucherUserID, Guid);

                                }
                                //0表示全部接收成功
                                addLog(subconn, "推送财务数据到财务接口成功,responseStr:" + responseStr, VoucherUserID);
                                dbLog.LogMessage("推送财务数据到财务接口成功,responseStr:" + responseStr);
                            }
                            else if (COSystemLib.Base.PublicFuction.CNullToStr(result.result).Equals("1") && result.fail != null && result.fail.Count > 0)
                            {
                                //接收部分未成功，如果有返回pk值说明成功
                                for (int m = 0; m < result.fail.Count; m++)
                                {
                                    // Under result "1", a fail entry that still carries a pk
                                    // counts as accepted and is recorded like a success; one
                                    // without a pk has its errorinfo stored as a remark.
                                    if (COSystemLib.Base.PublicFuction.CNullToStr(result.fail[m].pk) != "")
                                    {
                                        UpdateReceivePK(subconn, result.fail[m].batchno, result.fail[m].pk, voucherNo);
                                        ChargeAPIDayClosing(subconn, VoucherDate, VoucherUserID, Guid);

                                    }
                                    else
                                    {
                                        UpdateReceiveRemark(subconn, result.fail[m].batchno, result.fail[m].errorinfo, voucherNo);
                                    }
                                }
                                // The partial result is logged with the same success text as a
                                // full acceptance.
                                addLog(subconn, "推送财务数据到财务接口成功,responseStr:" + responseStr, VoucherUserID);
                                dbLog.LogMessage("推送财务数据到财务接口成功,responseStr:" + responseStr);
                            }
                            else
                            {
                                //接收失败，修改备注
                                for (int m = 0; result.fail != null && m < result.fail.Count; m++)
                                {
                                    // Reached for any other result, including "0" with an empty
                                    // success list. Every fail entry's errorinfo is stored, and
                                    // the loop condition tolerates a null fail list.
                                    UpdateReceiveRemark(subconn, result.fail[m].batchno, result.fail[m].errorinfo, voucherNo);
                                }
                                addLog(subconn, "推送财务数据到财务接口失败,responseStr:" + responseStr, VoucherUserID);
                                dbLog.LogMessage("推送财务数据到财务接口失败,responseStr:" + responseStr);
                            }
                        }
                        }
                        catch (Exception ex)
                        {
                            // Keeping the first exception lets every voucher be attempted while
                            // still reporting a failure to the caller.
                            if (failure == null)
                                failure = ex;
                            // Reads VoucherNo from the row again because the local voucherNo is
                            // scoped to the try block.
                            dbLog.LogMessage("推送财务数据到财务接口异常,VoucherNo:" + COSystemLib.Base.PublicFuction.CNullToStr(dtVoucherInfo.Rows[i]["VoucherNo"]) + "," + ex.ToString());
                        }
                    }
                    // The wrapper keeps the first error's message and holds it as the inner
                    // exception. Vouchers already updated in this run stay updated.
                    if (failure != null)
                        throw new Exception(failure.Message, failure);
                }


            }

            catch (Exception)
            {
                // The bare throw passes the exception on with its original stack trace.
                throw;
            }

        }
        #endregion
        /// <summary>
        /// Reads the login settings from parameter type 30320004: value 2 is the user name, 3 the
        /// password, 4 slnName, 5 dcName, 7 the server address and 8 dbType. Company 132 uses one
        /// service proxy and every other company uses the other. The returned session id goes
        /// through CNullToStr, so a null id comes back as an empty string.
        /// </summary>
        public string EASLogin()
        {
            //登录金蝶数据库，获取sessionID
            string sessionId = "";
            COSystemLib.Ado.SystemParamValue pval = new COSystemLib.Ado.SystemParamValue();
            // This branch alone attaches a cookie container, so later proxies given the same
            // container can send the cookies that login set.
            if (new SystemCompany().CompanyID == 132)
            {

                // The WSContext object here only collects the settings, which are then passed one
                // by one to login.
                WyglClass.CyvaTorEasLoginVoucherSR.WSContext cyvatorService = new WyglClass.CyvaTorEasLoginVoucherSR.WSContext();
                cyvatorService.userName = COSystemLib.Base.PublicFuction.CNullToStr(pval.getParamValue("30320004", "2"));
                cyvatorService.password = COSystemLib.Base.PublicFuction.CNullToStr(pval.getParamValue("30320004", "3"));
                cyvatorService.slnName = COSystemLib.Base.PublicFuction.CNullToStr(pval.getParamValue("30320004", "4"));
                cyvatorService.dcName = COSystemLib.Base.PublicFuction.CNullToStr(pval.getParamValue("30320004", "5"));
                cyvatorService.dbType = COSystemLib.Base.PublicFuction.CNullToInt(pval.getParamValue("30320004", "8"));
                string serverAddress = COSystemLib.Base.PublicFuction.CNullToStr(pval.getParamValue("30320004", "7"));
                WyglClass.CyvaTorEasLoginVoucherSR.EASLoginProxyService easLoginService = new WyglClass.CyvaTorEasLoginVoucherSR.EASLoginProxyService();
                // ServicePointManager is process-wide, so turning off Expect: 100-continue affects
                // every later HTTP request in the application, not just this login.
                System.Net.ServicePointManager.Expect100Continue = false;
                // Each call replaces the shared cookie field with a fresh container.
                cookie = new CookieContainer();
                easLoginService.CookieContainer = cookie;
                WyglClass.CyvaTorEasLoginVoucherSR.WSContext context = easLoginService.login(cyvatorService.userName, cyvatorService.password, cyvatorService.slnName, cyvatorService.dcName, serverAddress, cyvatorService.dbType);
                sessionId = COSystemLib.Base.PublicFuction.CNullToStr(context.sessionId);
            }
            else
            {
                string serverAddress = COSystemLib.Base.PublicFuction.CNullToStr(pval.getParamValue("30320004", "7"));
                int dbType = COSystemLib.Base.PublicFuction.CNullToInt(pval.getParamValue("30320004", "8"));
                WyglClass.EASLogin.WSContext ctx = new WyglClass.EASLogin.WSContext();
                ctx.userName = COSystemLib.Base.PublicFuction.CNullToStr(pval.getParamValue("30320004", "2"));
                ctx.password = COSystemLib.Base.PublicFuction.CNullToStr(pval.getParamValue("30320004", "3"));
                ctx.slnName = COSystemLib.Base.PublicFuction.CNullToStr(pval.getParamValue("30320004", "4"));
                ctx.dcName = COSystemLib.Base.PublicFuction.CNullToStr(pval.getParamValue("30320004", "5"));
                WyglClass.EASLogin.EASLoginProxyService easLoginService = new WyglClass.EASLogin.EASLoginProxyService();
                WyglClass.EASLogin.WSContext context = easLoginService.login(ctx.userName, ctx.password, ctx.slnName, ctx.dcName, serverAddress, dbType);
                sessionId = COSystemLib.Base.PublicFuction.CNullToStr(context.sessionId);
            }
            return sessionId;
        }
        #region 删除第三方接口发送金蝶的凭证数据
        /// <summary>
        /// Returns a message rather than throwing for service-level failures. Success returns
        /// "删除成功"; failure returns "删除失败:" plus the service message, and a failed login returns its
        /// own text. Sourcefunc values 2081 to 2086 also reset the local voucher through the int
        /// overload, with types 0 to 5 in order. Any other value deletes remotely but leaves local
        /// rows as they are.
        /// </summary>
        public string CancelVoucher_HX(string sourceBillId, string Sourcefunc)
        {
            string errMsg = "删除失败:";
            // The login acts as a gate: an empty session id stops the method before any delete
            // request is built.
            string sessionId = EASLogin();
            if (COSystemLib.Base.PublicFuction.CNullToStr(sessionId) == "")
            {
                errMsg = "金蝶删除单据接口登录失败";
                return errMsg;
            }
            COSystemLib.Ado.SystemParamValue pval = new COSystemLib.Ado.SystemParamValue();
            DeleteBySourceIdRequest request = new DeleteBySourceIdRequest();
            request.sourceBillId = sourceBillId;
            request.sourceFunc = Sourcefunc;
            request.sourceSys = "208";
            WyglClass.WSserviceForBACS.WSserviceForBACSSrvProxyService easLoginService = new WyglClass.WSserviceForBACS.WSserviceForBACSSrvProxyService();
            string responseStr = string.Empty;
            string requestStr = string.Empty;
            // The request object is sent as a JSON string argument of the service call, not as a
            // typed message.
            requestStr = Newtonsoft.Json.JsonConvert.SerializeObject(request);

            dbLog.LogMessage("金蝶删除单据接口请求:" + requestStr);

            responseStr = easLoginService.deleteBySourceId(requestStr);

            dbLog.LogMessage("金蝶删除单据接口返回:" + responseStr);

            DeleteBySourceIdResponse resp = Newtonsoft.Json.JsonConvert.DeserializeObject<DeleteBySourceIdResponse>(responseStr);
            if (resp.success)
            {
                errMsg = "删除成功";
                // The ReturnCode of the local reset is not inspected, so "删除成功" reflects only the
                // remote delete.
                if (Sourcefunc == "2081")
                    CancelVoucher_HX(sourceBillId, 0);
                if (Sourcefunc == "2082")
                    CancelVoucher_HX(sourceBillId, 1);
                if (Sourcefunc == "2083")
                    CancelVoucher_HX(sourceBillId, 2);
                if (Sourcefunc == "2084")
                    CancelVoucher_HX(sourceBillId, 3);
                if (Sourcefunc == "2085")
                    CancelVoucher_HX(sourceBillId, 4);
                if (Sourcefunc == "2086")
                    CancelVoucher_HX(sourceBillId, 5);
            }
            else
            {
                errMsg += COSystemLib.Base.PublicFuction.CNullToStr(resp.message);
            }
            return errMsg;
        }

        public COSystemLib.Base.ReturnCode CancelVoucher_HX(string voucherID, int type)
        {
            COSystemLib.Base.ParameterList parameters = new COSystemLib.Base.ParameterList();
            // The string id goes in as a BigInt parameter, so it must hold a whole number.
            parameters.addParameter("@VoucherID", SqlDbType.BigInt, 0, voucherID);
            parameters.addParameter("@UserID", SqlDbType.BigInt, 0, COSystemLib.Ado.SystemUsers.UserID);
            parameters.addParameter("@UserName", SqlDbType.VarChar, 100, COSystemLib.Ado.SystemUsers.UserName);
            System.Text.StringBuilder sql = new StringBuilder();

            if (type == 0)
            {
                sql.AppendLine("DECLARE @RecordCode VARCHAR(200)");
                // If no System_Users row matches, @RecordCode stays NULL and VoucherUserCode is
                // set to NULL.
                sql.AppendLine("SELECT @RecordCode=RecordCode FROM System_Users WITH(NOLOCK) WHERE UserID=@UserID");
                sql.AppendLine("UPDATE Wygl_Charge_VoucherBatch_HX SET IsExport=0,IsEasVoucher=0,VoucherUserID=@UserID,VoucherUserCode=@RecordCode,VoucherUserName=@UserName,VoucherDate=GETDATE() WHERE ID = @VoucherID");
            }
            else if (type == 1)
            {
                sql.AppendLine("DECLARE @RecordCode VARCHAR(200)");
                sql.AppendLine("SELECT @RecordCode=RecordCode FROM System_Users WITH(NOLOCK) WHERE UserID=@UserID");
                sql.AppendLine("UPDATE Wygl_Charge_VoucherRecognized_HX SET IsExport=0,IsEasVoucher=0,VoucherUserID=@UserID,VoucherUserCode=@RecordCode,VoucherUserName=@UserName,VoucherDate=GETDATE() WHERE ID = @VoucherID");
            }
            else if (type == 2)
            {
                sql.AppendLine("DECLARE @RecordCode VARCHAR(200)");
                sql.AppendLine("SELECT @RecordCode=RecordCode FROM System_Users WITH(NOLOCK) WHERE UserID=@UserID");
                sql.AppendLine("UPDATE Wygl_Charge_VoucherBatchGZ_HX SET IsExport=0,IsEasVoucher=0,VoucherUserID=@UserID,VoucherUserCode=@RecordCode,VoucherUserName=@UserName,VoucherDate=GETDATE() WHERE ID = @VoucherID");
            }
            else if (type == 3)
            {
                sql.AppendLine("DECLARE @RecordCode VARCHAR(200)");
                sql.AppendLine("SELECT @RecordCode=RecordCode FROM System_Users WITH(NOLOCK) WHERE UserID=@UserID");
                sql.AppendLine("UPDATE Wygl_Charge_VoucherBatchXZ_HX SET IsExport=0,IsEasVoucher=0,VoucherUserID=@UserID,VoucherUserCode=@RecordCode,VoucherUserName=@UserName,VoucherDate=GETDATE() WHERE ID = @VoucherID");
            }
            else if (type == 4)
            {
                sql.AppendLine("DECLARE @RecordCode VARCHAR(200)");
                sql.AppendLine("SELECT @RecordCode=RecordCode FROM System_Users WITH(NOLOCK) WHERE UserID=@UserID");
                sql.AppendLine("UPDATE Wygl_Charge_VoucherBatchDeposit_HX SET IsExport=0,IsEasVoucher=0,VoucherUserID=@UserID,VoucherUserCode=@RecordCode,VoucherUserName=@UserName,VoucherDate=GETDATE() WHERE ID = @VoucherID");
            }
            else if (type == 5)
            {
                sql.AppendLine("DECLARE @RecordCode VARCHAR(200)");
                sql.AppendLine("SELECT @RecordCode=RecordCode FROM System_Users WITH(NOLOCK) WHERE UserID=@UserID");
                sql.AppendLine("UPDATE Wygl_Charge_VoucherRecognizedGZ_HX SET IsExport=0,IsEasVoucher=0,VoucherUserID=@UserID,VoucherUserCode=@RecordCode,VoucherUserName=@UserName,VoucherDate=GETDATE() WHERE ID = @VoucherID");
            }

            return COSystemLib.DataSource.Execute(sql.ToString(), parameters);
        }

        #endregion
        /// <summary>
        /// Expects rows sorted so that rows with the same VoucherNumber are adjacent, and a
        /// repeated number later on starts a second Voucher element. For numbers A, A, B: row 0
        /// creates the file and opens Voucher A with rowno 1, and row 1 gets rowno 2. Row 2 closes
        /// A, opens B and restarts at rowno 1, and as the last row it also closes B and the file. A
        /// null or empty table creates no file.
        /// </summary>
        public void ExportBoKe(DataTable dt, string FileFullName)
        {
            if (dt != null)
            {
                XmlTextWriter tw = null;
                string tempVoucherNo = "";
                int index = 1;
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    if (i == 0)
                    {
                        tw = CreateFileBoKe(FileFullName, dt.Rows[i]);
                        // The open writer is parked in session under FileHandler and removed once
                        // the last row closes it.
                        Session["FileHandler"] = tw;
                    }
                    if (i > 0 && tw == null)
                    {
                        tw = Session["FileHandler"] as XmlTextWriter;
                    }

                    // A change of VoucherNumber, or the first row, starts a new Voucher element
                    // and resets the detail row counter to 1.
                    if (tempVoucherNo != dt.Rows[i]["VoucherNumber"].ToString() || tempVoucherNo == "")
                    {
                        index = 1;
                        if (tempVoucherNo != "")
                        {
                            // Closes VoucherDtls and then Voucher of the previous voucher before
                            // the next one opens.
                            tw.WriteEndElement();
                            tw.WriteEndElement();
                        }
                        tw.WriteStartElement("Voucher");
                        WriteFile_voucher_headBoKe(tw, dt.Rows[i]);
                        tw.WriteStartElement("VoucherDtls");

                        tempVoucherNo = dt.Rows[i]["VoucherNumber"].ToString();
                    }

                    WriteFileBoKe(tw, dt.Rows[i], index);
                    index++;

                    // The last row closes the final VoucherDtls and Voucher. The Vouchers root
                    // opened in CreateFileBoKe is not ended here before CloseFile.
                    if (i == dt.Rows.Count - 1)
                    {
                        tw.WriteEndElement();
                        tw.WriteEndElement();
                        CloseFile(tw);
                        Session.Remove("FileHandler");
                    }
                }
            }
        }

        /// <summary>
        /// Creates the file at FileFullName, replacing any existing file, and writes the Vouchers
        /// root and a Define block. Define lists the header fields (table 1) and the repeating
        /// detail fields (table 2, grouped under VoucherDtls). The writer is returned still inside
        /// Vouchers, so Voucher elements follow the Define block.
        /// </summary>
        public XmlTextWriter CreateFileBoKe(string FileFullName, DataRow row)
        {
            //创建XML文档
            string enco = "utf-8";
            XmlTextWriter tw = new XmlTextWriter(FileFullName, System.Text.Encoding.GetEncoding(enco));

            tw.Formatting = System.Xml.Formatting.Indented;/*这个是排版，不加出来的东西都紧紧的*/
            tw.WriteStartDocument();
            tw.WriteStartElement("Vouchers");
            //<define>
            tw.WriteStartElement("Define");
            // TableCount 2 matches the two definition blocks written below.
            tw.WriteAttributeString("TableCount", "2");
            //<VoucherHead>
            tw.WriteStartElement("VoucherHead");
            tw.WriteAttributeString("TableIndex", "1");
            tw.WriteStartElement("Fields");
            tw.WriteAttributeString("SourceType", "");
            tw.WriteAttributeString("SourceID", "");
            tw.WriteAttributeString("VoucherTypeID", "");
            tw.WriteAttributeString("SerialNo", "");
            tw.WriteAttributeString("TotalNo", "");
            tw.WriteAttributeString("BillDate", "");
            tw.WriteAttributeString("Attachment", "");
            tw.WriteAttributeString("PeriodID", "");
            tw.WriteAttributeString("Notes", "");
            tw.WriteAttributeString("MakerId", "");
            tw.WriteAttributeString("MakeDate", "");
            tw.WriteAttributeString("CheckerId", "");
            tw.WriteAttributeString("CheckDateTime", "");
            tw.WriteAttributeString("AuditorId", "");
            tw.WriteAttributeString("AuditDate", "");
            tw.WriteAttributeString("IsProfit", "");
            tw.WriteAttributeString("ManagerId", "");
            tw.WriteAttributeString("SumDebit", "");
            tw.WriteAttributeString("SumCredit", "");
            tw.WriteAttributeString("ReversalVoucher", "");
            tw.WriteEndElement();
            tw.WriteEndElement();
            //</VoucherHead>
            //<VoucherDtl>
            tw.WriteStartElement("VoucherDtl");
            tw.WriteAttributeString("TableIndex", "2");
            tw.WriteAttributeString("Mult", "Y");
            tw.WriteAttributeString("MultName", "VoucherDtls");
            tw.WriteStartElement("Fields");
            tw.WriteAttributeString("BusinessType", "");
            tw.WriteAttributeString("IsProfitMgt", "");
            tw.WriteAttributeString("RowNo", "");
            tw.WriteAttributeString("AccountID", "");
            tw.WriteAttributeString("VDirection", "");
            tw.WriteAttributeString("DepartmentID", "");
            tw.WriteAttributeString("DealerID", "");
            tw.WriteAttributeString("ProjectID", "");
            tw.WriteAttributeString("EmployeeID", "");
            tw.WriteAttributeString("MaterialID", "");
            tw.WriteAttributeString("WareHouseID", "");
            tw.WriteAttributeString("CashItemID", "");
            tw.WriteAttributeString("CurrencyID", "");
            tw.WriteAttributeString("Resume", "");
            tw.WriteAttributeString("SettleModeID", "");
            tw.WriteAttributeString("BizDate", "");
            tw.WriteAttributeString("BizCode", "");
            tw.WriteAttributeString("NativeMoney", "");
            // UnContraMoney and BankUnContraForeignMoney hold the name of another field instead of
            // an empty value. The detail rows fill each pair with the same Balance.
            tw.WriteAttributeString("UnContraMoney", "NativeMoney");
            tw.WriteAttributeString("ExchangeRate", "");
            tw.WriteAttributeString("ForeignMoney", "");
            tw.WriteAttributeString("BankUnContraForeignMoney", "ForeignMoney");
            tw.WriteAttributeString("Price", "");
            tw.WriteAttributeString("Amount", "");
            tw.WriteAttributeString("SD0Id", "");
            tw.WriteAttributeString("SD1Id", "");
            tw.WriteAttributeString("SD2Id", "");
            tw.WriteAttributeString("SD3Id", "");
            tw.WriteAttributeString("SD4Id", "");
            tw.WriteAttributeString("fieldstring1", "");
            tw.WriteAttributeString("fieldstring2", "");
            tw.WriteAttributeString("fieldnumber1", "");
            tw.WriteAttributeString("fieldnumber2", "");
            tw.WriteAttributeString("fielddate1", "");
            tw.WriteAttributeString("fielddate2", "");
            tw.WriteAttributeString("fielddict1", "");
            tw.WriteAttributeString("fielddict2", "");
            tw.WriteAttributeString("fieldenumdict1", "");
            tw.WriteAttributeString("fieldenumdict2", "");

            tw.WriteEndElement();
            tw.WriteEndElement();
            //</VoucherDtl>

            tw.WriteEndElement();
            return tw;
        }

        /// <summary>
        /// 博科凭证
        /// </summary>
        /// <param name="tw"></param>
        /// <param name="row"></param>
        /// <returns></returns>
        public XmlTextWriter WriteFile_voucher_headBoKe(XmlTextWriter tw, DataRow row)
        {
            // periodid takes characters 0–3 and 5–6 of the date text, so a "yyyy-MM-dd..." string
            // gives "yyyyMM". Text shorter than seven characters makes Substring throw.
            string VoucherDate = COSystemLib.Base.PublicFuction.CNullToStr(row["VoucherDate"]);
            string periodID = VoucherDate.Substring(0, 4) + VoucherDate.Substring(5, 2);

            string Remark = COSystemLib.Base.PublicFuction.CNullToStr(row["Remark"]);
            //<VoucherHead>
            tw.WriteStartElement("VoucherHead");
            // corpid comes from GetInterfaceSetInfo with key "100" and the row's PrecinctID, so
            // different precincts can map to different corp ids.
            string datavalue = GetInterfaceSetInfo("100", COSystemLib.Base.PublicFuction.CNullToStr(row["PrecinctID"]));
            tw.WriteAttributeString("corpid", datavalue);
            tw.WriteAttributeString("sourcetype", "IP");
            tw.WriteAttributeString("sourceid", "");
            tw.WriteAttributeString("vouchertypeid", "103");
            tw.WriteAttributeString("serialno", "1");
            tw.WriteAttributeString("totalno", "1");
            // Only the first row of each voucher reaches this method, so its date, remark and
            // totals stand for the whole voucher. billdate, makedate and auditdate all reuse that
            // date.
            tw.WriteAttributeString("billdate", VoucherDate);
            tw.WriteAttributeString("attachment", "1");
            tw.WriteAttributeString("periodid", periodID);
            tw.WriteAttributeString("notes", Remark);
            tw.WriteAttributeString("makerid", "ZFF");
            tw.WriteAttributeString("makedate", VoucherDate);
            tw.WriteAttributeString("checkerid", "");
            tw.WriteAttributeString("auditorid", "");
            tw.WriteAttributeString("auditdate", VoucherDate);
            tw.WriteAttributeString("isprofit", "0");
            tw.WriteAttributeString("managerid", "");
            // The debit and credit totals are copied as stored strings, with no recalculation from
            // the detail lines.
            tw.WriteAttributeString("sumdebit", COSystemLib.Base.PublicFuction.CNullToStr(row["TotalBalance"]));
            tw.WriteAttributeString("sumcredit", COSystemLib.Base.PublicFuction.CNullToStr(row["CreditTotalBalance"]));
            tw.WriteAttributeString("reversalvoucher", "0");
            tw.WriteEndElement();
            //</VoucherHead>
            return tw;
        }
        /// <summary>
        /// 博科凭证
        /// </summary>
        /// <param name="tw"></param>
        /// <param name="row"></param>
        /// <param name="index"></param>
        private void WriteFileBoKe(XmlTextWriter tw, DataRow row, int index)
        {
            // Writes one VoucherDtl line for a row, with rowno set from the caller's running
            // index.
            string VoucherDate = COSystemLib.Base.PublicFuction.CNullToStr(row["VoucherDate"]);
            string DebitCode = COSystemLib.Base.PublicFuction.CNullToStr(row["DebitCode"]);
            string CreditCode = COSystemLib.Base.PublicFuction.CNullToStr(row["CreditCode"]);
            string Balance = COSystemLib.Base.PublicFuction.CNullToStr(row["Balance"]);

            // A row with a DebitCode posts to it with direction "1". Otherwise CreditCode is used
            // with direction "-1", and a row holding both codes is treated as debit only.
            string vdirection = "1";
            string code = DebitCode;
            if (string.IsNullOrEmpty(DebitCode))
            {
                code = CreditCode;
                vdirection = "-1";
            }

            //<VoucherDtls>
            tw.WriteStartElement("VoucherDtl");
            tw.WriteAttributeString("businesstype", "0");
            tw.WriteAttributeString("isprofitmgt", "0");
            tw.WriteAttributeString("rowno", index.ToString());
            tw.WriteAttributeString("accountid", code);
            tw.WriteAttributeString("vdirection", vdirection);
            tw.WriteAttributeString("departmentid", ""); //页面是否显示
            tw.WriteAttributeString("dealerid", ""); // 页面是否显示
            tw.WriteAttributeString("projectid", COSystemLib.Base.PublicFuction.CNullToStr(row["NC_DepartmentCode"]));
            tw.WriteAttributeString("employeeid", COSystemLib.Base.PublicFuction.CNullToStr(row["NC_UserCode"]));

            // materialid depends on the account code prefix. "112501" or any code starting 2205,
            // 6001 or 6301 gets "02999"; "112201" gets "1001998"; any other code, including an
            // empty one, gets an empty value.
            if (code.StartsWith("1125") || code.StartsWith("2205") || code.StartsWith("6001") || code.StartsWith("6301"))
            {
                tw.WriteAttributeString("materialid", "02999"); //其他账户默认
            }
            else if (code.StartsWith("1122"))
            {
                tw.WriteAttributeString("materialid", "1001998"); //收费合作单位默认
            }
            else
            {
                tw.WriteAttributeString("materialid", ""); //页面是否显示
            }

            tw.WriteAttributeString("warehouseid", "");
            tw.WriteAttributeString("cashitemid", "");
            tw.WriteAttributeString("currencyid", "RMB");
            tw.WriteAttributeString("resume", COSystemLib.Base.PublicFuction.CNullToStr(row["Remark"]));
            tw.WriteAttributeString("settlemodeid", "");
            tw.WriteAttributeString("bizdate", VoucherDate);
            tw.WriteAttributeString("bizcode", "");
            // The same Balance fills native, uncontra, foreign and bank-uncontra money, which
            // matches the fixed exchange rate of 1.0 and RMB currency.
            tw.WriteAttributeString("nativemoney", Balance);
            tw.WriteAttributeString("uncontramoney", Balance);
            tw.WriteAttributeString("exchangerate", "1.0");
            tw.WriteAttributeString("foreignmoney", Balance);
            tw.WriteAttributeString("bankuncontraforeignmoney", Balance);
            tw.WriteAttributeString("price", "0.0");
            tw.WriteAttributeString("amount", "0.0");
            tw.WriteAttributeString("sd0id", "-1");
            tw.WriteAttributeString("sd1id", "-1");
            tw.WriteAttributeString("sd2id", "-1");
            tw.WriteAttributeString("sd3id", "-1");
            tw.WriteAttributeString("sd4id", "-1");
            tw.WriteAttributeString("fieldstring1", "");
            tw.WriteAttributeString("fieldstring2", "");
            tw.WriteAttributeString("fieldnumber1", "0.0");
            tw.WriteAttributeString("fieldnumber2", "0.0");
            // Both date fields repeat the voucher date.
            tw.WriteAttributeString("fielddate1", VoucherDate);
            tw.WriteAttributeString("fielddate2", VoucherDate);
            tw.WriteAttributeString("fielddict1", "-1");
            tw.WriteAttributeString("fielddict2", "-1");
            tw.WriteAttributeString("fieldenumdict1", "-1");
            tw.WriteAttributeString("fieldenumdict2", "-1");

            tw.WriteEndElement();
            //</VoucherDtl>
        }
        /// <summary>
        /// Returns ParamValue and ParamValueName for parameter type 30350016, limited to values '1'
        /// and '2' and ordered by OrderId.
        /// </summary>
        public DataTable GetDisCountSelect()
        {
            DataTable dt = new DataTable();
            try
            {
                string sql = "select ParamValue,ParamValueName from System_ParamValue WITH(NOLOCK) where ParamTypeID = '30350016'  and ParamValue  in ('1','2') order by OrderId";
                COSystemLib.Base.ReturnCode rt = COSystemLib.DataSource.Query(sql, null, dt);
                if (dt == null)
                {
                    throw new Exception();
                }
                return dt;
            }
            catch (Exception ex)
            {
                // Any failure resurfaces as a plain Exception that carries only the original
                // message.
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Returns every Wygl_Charge_NcDisCount row for the house, or an empty table when there is
        /// none.
        /// </summary>
        public DataTable GetDisCountInfo(long HouseID)
        {
            DataTable dt = new DataTable();
            try
            {
                string sql = "select * from Wygl_Charge_NcDisCount WITH(NOLOCK) where HouseID=@HouseID";
                COSystemLib.Base.ParameterList parameters = new COSystemLib.Base.ParameterList();
                parameters.addParameter("@HouseID", SqlDbType.BigInt, 0, HouseID);
                COSystemLib.Base.ReturnCode rt = COSystemLib.DataSource.Query(sql, parameters, dt);
                if (dt == null)
                {
                    throw new Exception();
                }
                return dt;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }

        }

        /// <summary>
        /// Runs Charge_DayClosing_CheckBill and returns the first column of its first row as the
        /// message. It returns an empty string when the procedure returns no rows.
        /// </summary>
        public string DayClosingCheckBill(string SessionID, long InterfaceMainID)
        {
            string errMsg = "";
            COSystemLib.Base.ParameterList pars = new COSystemLib.Base.ParameterList();
            pars.addParameter("@SessionID", SqlDbType.VarChar, 0, COSystemLib.Base.PublicFuction.CNullToStr(SessionID));
            // The id is converted to a string but is bound as a BigInt parameter.
            pars.addParameter("@InterfaceMainID", SqlDbType.BigInt, 0, COSystemLib.Base.PublicFuction.CNullToStr(InterfaceMainID));
            DataTable dt = new DataTable();
            COSystemLib.Base.ReturnCode rt = COSystemLib.DataSource.RunProc("Charge_DayClosing_CheckBill", pars, dt);
            if (dt.Rows.Count > 0)
            {
                errMsg = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0][0]);
            }
            return errMsg;
        }
    }


}
