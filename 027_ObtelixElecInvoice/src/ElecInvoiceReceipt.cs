/*
 * Produces and revokes signed electronic receipts for bills by calling a remote document-signing
 * HTTP service and writing the outcome back to the bill tables. Signature loads a bill through a
 * stored procedure and fills a PDF template request, which it posts. It then starts a signing flow
 * on the returned file key, polls that flow until it finishes, fetches the signed file and stores
 * its URL and flow id in Bill_BillUsed. InvalidBill later reads that flow id and signed file key
 * by row id and posts a revoke request. Service address, credentials and codes come from system
 * parameters with built-in fallbacks, and each service request and reply is logged; the nested
 * classes are the JSON shapes, and MoneyToUpper renders amounts in Chinese uppercase for the
 * template.
 */
using COSystemLib;
using COSystemLib.Ado;
using COSystemLib.Base;
using COSystemLib.Log;
using Obtelix.ElecInvoice;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.SqlClient;
using System.Net;
using System.Web;

namespace Obtelix.ElecInvoice
{
    /// <summary>
    /// Instances carry no fields of their own; the logger, the helper and the connection string are
    /// static, so every instance shares them.
    /// </summary>
    public class ElecInvoiceReceipt
    {
        private static ILogger dbLog = new DBLogger();
        private static PublicTools t = new PublicTools();
        /// <summary>
        /// Decrypted once, when the type is first used; if the ConnectionString app setting is
        /// absent, ToString throws there and the first use of the class fails with a
        /// type-initialization error.
        /// </summary>
        private static string ConnectionString = PublicFuction.Decrypt(ConfigurationSettings.AppSettings["ConnectionString"].ToString());
        /// <summary>
        /// Base address used by Signature and InvalidBill when the configured address comes back
        /// empty; the endpoint paths appended to it begin with '/', so a base ending in '/' would
        /// produce a double slash.
        /// </summary>
        private const string DefaultUrl = "http://203.0.113.10:8199";

        /// <summary>
        /// Optional extension block of the revoke request: the signed file to revoke, whether to
        /// apply a revoke seal, the revoke template, its field values and the one signer who seals
        /// it. Json.NET writes property names as declared, so this casing is the JSON field casing.
        /// </summary>
        public class ExtendParams
        {
            private string _revokeFilekey;
            public string revokeFilekey {
                get { return _revokeFilekey; }
                set { _revokeFilekey = value; }
            }

            private bool _isSignRevokeSeal;
            public bool isSignRevokeSeal {
                get { return _isSignRevokeSeal; }
                set { _isSignRevokeSeal = value; }
            }

            private string _templateId;
            public string templateId {
                 get { return _templateId; }
                 set { _templateId = value; }
            }

            /// <summary>
            /// Values for the revoke template's fields; InvalidBill fills them only when a signer
            /// user code is found.
            /// </summary>
            private List<ContentsControl> _contentsControl;
            public List<ContentsControl> contentsControl {
                 get { return _contentsControl; }
                 set { _contentsControl = value; }
            }

            /// <summary>
            /// A single signer object here, unlike the list that is sent when a flow is created.
            /// </summary>
            private SignerInfos _signerInfos;
            public SignerInfos signerInfos {
                 get { return _signerInfos; }
                 set { _signerInfos = value; }
            }
        }

        /// <summary>
        /// One template field: contentId selects the slot and contentValue is the text placed in
        /// it.
        /// </summary>
        public class ContentsControl
        {
            private string _contentId;
            public string contentId {
                get { return _contentId; }
                set { _contentId = value; }
            }
            private string _contentValue;
            public string contentValue {
                get { return _contentValue; }
                set { _contentValue = value; }
            }
        }

        /// <summary>
        /// Body posted to the revoke endpoint; InvalidBill sends businessNo as an empty string and
        /// identifies the flow by signFlowId alone.
        /// </summary>
        public class InvalidRequest
        {
            private string _reason;
             public string reason {
                 get { return _reason; }
                 set { _reason = value; }
             }

            private string _businessNo;
            public string businessNo {
                get { return _businessNo; }
                set { _businessNo = value; }
            }

            private string _signFlowId;
            public string signFlowId {
                get { return _signFlowId; }
                set { _signFlowId = value; }
            }

            /// <summary>
            /// Stays null when no customer row or user code is found; Json.NET includes null values
            /// by default, so the body then carries extendParams as null.
            /// </summary>
            private ExtendParams _extendParams;
            public ExtendParams extendParams {
                get { return _extendParams; }
                set { _extendParams = value; }
            }
        }

        /// <summary>
        /// Returns the public URL of the signed receipt on success. A non-200 reply returns that
        /// reply's message and an exception returns its message. More than five charge lines, or a
        /// flow that has not finished after polling, return an empty string, so callers must tell a
        /// URL from message text by its content.
        /// </summary>
        public string Signature(string BillNum, string BillCode,string BillType,
            string euDepartmentID, string euTitle, string BillTitle = "", string Phone = "")
        {
            string strResult = "";
            try
            {
                // This connection is only handed to getParamValue; the stored procedure and the
                // final update go through DataSource.
                SqlConnection conn = new SqlConnection(ConnectionString);
                SystemParamValue pv = new SystemParamValue();
                // All settings are read under the same first argument and differ by index: index 1
                // is sent as the Authorization value, and index 2 is the key for every signature
                // computation below.
                string Authorization = pv.getParamValue(conn, "3035200610", "1");
                string AccessKey = pv.getParamValue(conn, "3035200610", "2");
                string Url = pv.getParamValue(conn, "3035200610", "3");
                DLEQB quweb = new DLEQB(); 

                if (PublicFuction.CNullToStr(Url) == "")
                {
                    Url = DefaultUrl;
                }

                // This value and each setting below fall back to a fixed code when the configured
                // value is empty, so no setting reaches a request as an empty value.
                string OrganizationCode = pv.getParamValue(conn, "3035200610", "5");
                if(PublicFuction.CNullToStr(OrganizationCode) == "")
                {
                    OrganizationCode = "R2012005";
                }

                string templateId = pv.getParamValue(conn, "3035200610", "8");
                if (PublicFuction.CNullToStr(templateId)==""){
                    templateId = "d0cb8f90ea02986cda4d4242891201b6";
                }
                string businessTypeCode = pv.getParamValue(conn, "3035200610", "56");
                if (PublicFuction.CNullToStr(businessTypeCode) == "")
                {
                    businessTypeCode = "a8b09c5a7078a22d6f3764c587fbc4ad";
                }
                string initiatorCode = pv.getParamValue(conn, "3035200610", "57");
                if (PublicFuction.CNullToStr(initiatorCode) == "")
                {
                    initiatorCode = "1c1f58ab67ca427cb459fe4b6ad8a71c";
                }
                string signerCode = pv.getParamValue(conn, "3035200610", "58");
                if (PublicFuction.CNullToStr(signerCode) == "")
                {
                    signerCode = "c006ed3d235c49a19d2d74232bc19c45";
                }
                // Seal position on the page. A configured 0 cannot be told apart from a missing
                // value, so posX 0 becomes 212 and posY 0 becomes 169.
                decimal posX = PublicFuction.CNullToDec(pv.getParamValue(conn, "3035200610", "59"));
                if (posX == 0)
                {
                    posX = 212;
                }
                decimal posY = PublicFuction.CNullToDec(pv.getParamValue(conn, "3035200610", "60"));
                if (posY == 0)
                {
                    posY = 169;
                }

                ReceiptRequest rreq = new ReceiptRequest();
                ParameterList cmdp = new ParameterList();

                // A bill is identified by number, code and type together; the same three values
                // key the Bill_BillUsed update after signing.
                cmdp.addParameter("@BillNum", System.Data.SqlDbType.VarChar, 0, BillNum);
                cmdp.addParameter("@BillCode", System.Data.SqlDbType.VarChar, 0, BillCode);
                cmdp.addParameter("@BillType", System.Data.SqlDbType.VarChar, 0, BillType);
                cmdp.addParameter("@euDepartmentID", System.Data.SqlDbType.VarChar, 100, euDepartmentID);

                System.Data.DataSet ds = new System.Data.DataSet();
                // The procedure must return at least two tables: table 1 is the bill header
                // (UsedDate, BillTitle, HouseList, BillFund, UserName) and table 0 the charge
                // lines. With fewer tables the index below throws, and the catch returns the
                // exception message.
                ReturnCode rc = DataSource.RunProc("Charge_Bill_DisplayForReceipt", cmdp, ds);

                GeneratePdfFile gp = new GeneratePdfFile();
                // Each template field is appended to this one list; the content ids are fixed
                // slots of the PDF template.
                gp.contentsControl = new List<ContentsControlOne>();
                ContentsControlOne cc = new ContentsControlOne();
                // Header fields are filled only when the header table has a row; otherwise
                // templateId and fileName stay unset and only the charge-line fields, if any, are
                // sent.
                if (ds.Tables[1].Rows.Count > 0)
                {
                    System.Data.DataTable user = ds.Tables[1];
                    gp.templateId = templateId;
                    gp.fileName = "示例电子收据";
                    cc.contentId = "95fb2c9f4ba8193bd183eb624ca052df";
                    cc.contentValue = BillNum;
                    gp.contentsControl.Add(cc);

                    cc = new ContentsControlOne();
                    cc.contentId = "d5fd6ea0b6ccaecafe7725cd92f823c1";
                    // The usage date is printed as yyyy-MM-dd.
                    cc.contentValue = PublicFuction.CNullToDate(user.Rows[0]["UsedDate"]).ToString("yyyy-MM-dd");
                    gp.contentsControl.Add(cc);

                    cc = new ContentsControlOne();
                    cc.contentId = "26399dc624f2f4eeef2d7f8e460db1f1";
                    // A non-empty BillTitle argument overrides the title stored with the bill; an
                    // empty one keeps the stored title.
                    if (string.IsNullOrEmpty(BillTitle))
                    {
                        cc.contentValue = PublicFuction.CNullToStr(user.Rows[0]["BillTitle"]);
                    }
                    else
                    {
                        cc.contentValue = BillTitle;
                    }
                    gp.contentsControl.Add(cc);

                    cc = new ContentsControlOne();
                    cc.contentId = "b1c38e201be8c7eda10070d9a5368160";
                    string houselists = "";
                    houselists = PublicFuction.CNullToStr(user.Rows[0]["HouseList"]);
                    // Only the first comma-separated house is printed: "A-101,A-102" becomes
                    // "A-101".
                    if (!string.IsNullOrEmpty(houselists))
                    {
                        houselists = houselists.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries)[0];
                    }
                    cc.contentValue = houselists;
                    gp.contentsControl.Add(cc);

                    cc = new ContentsControlOne();
                    cc.contentId = "34699f0e3321976c754ba66977366ee1";
                    // Amount in words: a BillFund of 1205.3 is formatted as "1205.30" and
                    // converted to 壹仟贰佰零伍圆叁角整. The next field carries the same amount as digits.
                    cc.contentValue = MoneyToUpper(PublicFuction.CNullToDec(user.Rows[0]["BillFund"]).ToString("0.00"));
                    gp.contentsControl.Add(cc);

                    cc = new ContentsControlOne();
                    cc.contentId = "25cfe0c097cedd0dd70e4a2796d9e8b5";
                    cc.contentValue = PublicFuction.CNullToDec(user.Rows[0]["BillFund"]).ToString("0.00");
                    gp.contentsControl.Add(cc);

                    cc = new ContentsControlOne();
                    cc.contentId = "3429b63f90ab95be4079db118c49f2bc";
                    cc.contentValue = PublicFuction.CNullToStr(user.Rows[0]["UserName"]);
                    gp.contentsControl.Add(cc);
                }
                // Copy recipients of the flow; this list stays empty unless the first charge line
                // resolves to a user code.
                List<CCInfos> CCs = new List<CCInfos>();
               // Seal id for the signing config. It is taken from the first charge line, so it
               // stays empty when there are no charge lines.
               string signID = "";
                if (ds.Tables[0].Rows.Count > 0)
                {
                    System.Data.DataTable datas = ds.Tables[0];
                    // More than five charge lines ends the call with an empty string before any
                    // remote request is made.
                    if(datas.Rows.Count >5)
                    {
                        return "";
                    }
                    string SsignName = "";
                    // Only rows 0 to 2 have template slots. Row 3 matches no branch and adds
                    // nothing, and the loop stops at row 4, so at most three lines appear on the
                    // receipt.
                    for (int i = 0; i < datas.Rows.Count; i++)
                    {
                        if (i > 3)
                        {
                            break;
                        }
                        if (i == 0)
                        {
                            // The first line also supplies the copy recipient, looked up from
                            // Phone and the row's customer id and name, and the seal id.
                            SsignName = quweb.GetUserCode(Phone, PublicFuction.CNullToStr(datas.Rows[i]["CustomerID"]), PublicFuction.CNullToStr(datas.Rows[i]["CustomerName"]));
                            if (SsignName!="")
                            {
                                CCInfos CC = new CCInfos();
                                CC.userType = 2;
                                CC.userCode = SsignName;
                                CC.organizationCode = "GRXDF";
                                CCs.Add(CC);
                            }
                            signID = PublicFuction.CNullToStr(datas.Rows[i]["SignID"]);
                            cc = new ContentsControlOne();
                            cc.contentId = "c1eac2513448778c8bd5dd8aec8fad02";
                            // Item text is the charge item name followed directly by its calc
                            // date, with no separator.
                            cc.contentValue = PublicFuction.CNullToStr(datas.Rows[i]["ChargeItemName"]) + PublicFuction.CNullToStr(datas.Rows[i]["CalcDate"]);
                            gp.contentsControl.Add(cc);

                            cc = new ContentsControlOne();
                            cc.contentId = "d6666fe09b976adb2ea7a2a77f471e5f";
                            // Line amounts are printed with two decimals, so 88.5 appears as
                            // "88.50".
                            cc.contentValue = PublicFuction.CNullToDec(datas.Rows[i]["BillFund"]).ToString("0.00");
                            gp.contentsControl.Add(cc);

                        }else if (i == 1)
                        {
                            cc = new ContentsControlOne();
                            cc.contentId = "217903560cbad947b7d4674e39d1f6ee";
                            cc.contentValue = PublicFuction.CNullToStr(datas.Rows[i]["ChargeItemName"]) + PublicFuction.CNullToStr(datas.Rows[i]["CalcDate"]);
                            gp.contentsControl.Add(cc);

                            cc = new ContentsControlOne();
                            cc.contentId = "d54334108972a44230e6d7339f236adb";
                            cc.contentValue = PublicFuction.CNullToDec(datas.Rows[i]["BillFund"]).ToString("0.00");
                            gp.contentsControl.Add(cc);
                        }
                        else if (i == 2)
                        {
                            cc = new ContentsControlOne();
                            cc.contentId = "57abdd73f6ceb01a4a958255f619744f";
                            cc.contentValue = PublicFuction.CNullToStr(datas.Rows[i]["ChargeItemName"]) + PublicFuction.CNullToStr(datas.Rows[i]["CalcDate"]);
                            gp.contentsControl.Add(cc);

                            cc = new ContentsControlOne();
                            cc.contentId = "a30b22157aef23b882bbabb31170f05c";
                            cc.contentValue = PublicFuction.CNullToDec(datas.Rows[i]["BillFund"]).ToString("0.00");
                            gp.contentsControl.Add(cc);
                        }
                    }
                    
                }

                // strResult is reused for each request body in turn; the string that is signed is
                // exactly the string that is posted.
                strResult = JsonConvert.SerializeObject(gp);

                dbLog.LogMessage("电子收据generatePdfFile请求:" + strResult);
                t.InsertSystemLog("电子收据generatePdfFile请求:" + strResult);
                // The signature header is computed from AccessKey and the serialized body, so each
                // request needs its own, as every call below does.
                string XtimevaleSignature = quweb.GetXtimevaleSignature(AccessKey, strResult);
                string strResponseText = quweb.DoPostJson(Url + "/esign-docs/v1/documents/template/generatePdfFile", strResult, Authorization, XtimevaleSignature);
                dbLog.LogMessage("电子收据generatePdfFile返回:" + strResponseText);
                t.InsertSystemLog("电子收据generatePdfFile返回:" + strResponseText);
                // On code 200, data.fileKey names the generated PDF, which is not yet signed; any
                // other code returns the service message at the matching else.
                ResultMsg Result = JsonConvert.DeserializeObject<ResultMsg>(strResponseText);
                
                if (Result.code == 200)
                {
                    // The flow has one file and one signer. The organization signs it
                    // automatically at the configured position with the seal id from the first
                    // charge line, and the customer, if resolved, only receives a copy.
                    QSRequest req = new QSRequest();
                    // The subject combines the bill number with today's date in yyyy-MM-dd form.
                    req.subject = "标准签署流程-" + BillNum +"-"+DateTime.Now.ToString("yyyy-MM-dd");
                    req.businessTypeCode = businessTypeCode;
                    InitiatorInfo inf = new InitiatorInfo();
                    inf.userType = 1;
                    inf.userCode = OrganizationCode;
                    inf.organizationCode = initiatorCode;
                    req.initiatorInfo = inf;
                    req.signFiles = new List<SignFiles>();
                    SignFiles sf = new SignFiles();
                    // The generated file key is both the file to sign and the target of the seal
                    // configuration below.
                    sf.fileKey = Result.data.fileKey;
                    sf.fileOrder = 1;
                    req.signFiles.Add(sf);

                    req.signerInfos = new List<SignerInfos>();
                    SignerInfos sers = new SignerInfos();
                    // The same OrganizationCode value is userCode for both initiator and signer,
                    // with userType 1, while initiatorCode and signerCode go into
                    // organizationCode.
                    sers.userCode = OrganizationCode;
                    sers.userType = 1;
                    sers.organizationCode = signerCode;
                    sers.autoSign = true;
                    sers.signNode = 1;
                    sers.signMode = 0;
                    sers.sealInfos = new List<SealInfos>();
                    SealInfos ssl = new SealInfos();
                    ssl.fileKey = Result.data.fileKey;
                    ssl.signConfigs = new List<SignConfigs>();
                    SignConfigs sc = new SignConfigs();
                    sc.edgeScope = "0";
                    sc.pageNo = "";
                    sc.posX = posX;
                    sc.posY = posY;
                    sc.sealId = signID;
                    sc.signType = "";
                    sc.signatureType = "COMMON-SEAL";
                    sc.width = 95;
                    ssl.signConfigs.Add(sc);
                    sers.sealInfos.Add(ssl);
                    req.signerInfos.Add(sers);
                    // The new empty list is replaced at once by CCs, so the flow carries whatever
                    // copy recipients were gathered, possibly none.
                    req.CCInfos = new List<CCInfos>();
                    req.CCInfos = CCs;



                    strResult = JsonConvert.SerializeObject(req);
                    dbLog.LogMessage("电子收据createAndStart请求:" + strResult);
                    t.InsertSystemLog("电子收据createAndStart请求:" + strResult);
                    XtimevaleSignature = quweb.GetXtimevaleSignature(AccessKey, strResult);
                    strResponseText = quweb.DoPostJson(Url + "/esign-signs/v1/signFlow/createAndStart", strResult, Authorization, XtimevaleSignature);
                    dbLog.LogMessage("电子收据createAndStart返回:" + strResponseText);
                    t.InsertSystemLog("电子收据createAndStart返回:" + strResponseText);

                    QsResponse qsRet = JsonConvert.DeserializeObject<QsResponse>(strResponseText);

                    // Only a started flow is polled; a failed start returns the service message
                    // from the else branch.
                    if (qsRet.code == 200)
                    {
                        //查询是否已完成 1.4.8signDetailGet
                        System.Threading.Thread.Sleep(500);
                        // Polls signDetail up to four times: 500 ms before the first attempt and 2
                        // s before each later one, about 6.5 s of waiting in all. A non-200 reply
                        // or an unfinished status just moves on to the next attempt.
                        for (int n = 0; n < 4; n++)
                        {
                            if (n > 0)
                            {
                                System.Threading.Thread.Sleep(2 * 1000);
                            }
                            string signFlowId = qsRet.data.signFlowId;
                            dbLog.LogMessage("电子收据SignDetailGet请求:" + "/esign-signs/v1/signFlow/signDetail?businessNo=&signFlowId=" + signFlowId);
                            t.InsertSystemLog("电子收据SignDetailGet请求:" + "/esign-signs/v1/signFlow/signDetail?businessNo=&signFlowId=" + signFlowId);
                            // For GET calls the signature covers the query string without '?', the
                            // same text that is passed to HttpGet.
                            XtimevaleSignature = quweb.GetXtimevaleSignature(AccessKey, "businessNo=&signFlowId=" + signFlowId);
                            strResponseText = quweb.HttpGet(Url + "/esign-signs/v1/signFlow/signDetail",
                                "businessNo=&signFlowId=" + signFlowId, Authorization, XtimevaleSignature);
                            dbLog.LogMessage("电子收据SignDetailGet返回:" + strResponseText);
                            t.InsertSystemLog("电子收据SignDetailGet返回:" + strResponseText);

                            QsResponse getRet = JsonConvert.DeserializeObject<QsResponse>(strResponseText);

                            if (getRet.code == 200)
                            {
                                if (getRet.data.signFlowStatus == 2)//完成
                                {
                                    // Only the first signed file is read, matching the single file
                                    // submitted with fileOrder 1.
                                    dbLog.LogMessage("电子收据getFileStream请求:" + "/file/v1/getFileStream?fileKey=" + getRet.data.signFiles[0].signedFileKey);
                                    t.InsertSystemLog("电子收据getFileStream请求:" + "/file/v1/getFileStream?fileKey=" + getRet.data.signFiles[0].signedFileKey);
                                    XtimevaleSignature = quweb.GetXtimevaleSignature(AccessKey, "fileKey=" + getRet.data.signFiles[0].signedFileKey);
                                    // The string returned by HttpGetFile is appended to this
                                    // site's base address below, so it is used as a site-relative
                                    // path.
                                    strResponseText = quweb.HttpGetFile(Url + "/file/v1/getFileStream",
                                        "fileKey=" + getRet.data.signFiles[0].signedFileKey, Authorization, XtimevaleSignature);
                                    dbLog.LogMessage("电子收据getFileStream返回:" + strResponseText);
                                    t.InsertSystemLog("电子收据getFileStream返回:" + strResponseText);

                                    // The base is taken from the current web request: scheme, host
                                    // and port, with the port written out even when it is the
                                    // default (port 80 gives ":80"). This needs an active
                                    // HttpContext.
                                    string Url2 = HttpContext.Current.Request.Url.Scheme
                                       + "://" + HttpContext.Current.Request.Url.Host
                                       + ":" + HttpContext.Current.Request.Url.Port;
                                    string strUrl = Url2 + "/" + strResponseText;

                                    cmdp = new ParameterList();
                                    cmdp.addParameter("@BillNum", System.Data.SqlDbType.VarChar, 0, BillNum);
                                    cmdp.addParameter("@BillCode", System.Data.SqlDbType.VarChar, 0, BillCode);
                                    cmdp.addParameter("@BillType", System.Data.SqlDbType.VarChar, 0, BillType);
                                    cmdp.addParameter("@serialNumber", System.Data.SqlDbType.VarChar, 0, signFlowId);
                                    cmdp.addParameter("@BillUrl", System.Data.SqlDbType.VarChar, 0, strUrl);
                                    cmdp.addParameter("@SignedFileKey", System.Data.SqlDbType.VarChar, 0, getRet.data.signFiles[0].signedFileKey);
                                    // The same URL is stored as both the JPG and the PDF address,
                                    // with the flow id as serialNumber and the signed file key.
                                    // InvalidBill reads those two back by row id to revoke the
                                    // receipt.
                                    rc = DataSource.Execute(
                                    "update Bill_BillUsed set BillJPGUrl=@BillUrl,BillPDFUrl=@BillUrl,serialNumber=@serialNumber,SignedFileKey=@SignedFileKey where BillNum=@BillNum and BillCode=@BillCode and BillType=@BillType", cmdp);
                
                                    return strUrl;
                                }
                            }
                        }
                    }
                    else
                    {
                        return qsRet.message;
                    }
                }
                else
                {
                    // PDF generation failed, so the service message is returned instead of a URL.
                    return Result.message;
                }
            }
            catch (Exception ex)
            {
                // Any failure, including network and JSON parsing errors, comes back as the
                // exception text instead of being thrown.
                return (ex.Message);
            }
            // Reached when no poll saw the finished status; nothing is written to Bill_BillUsed in
            // that case.
            return "";
        }

        //parm string Reason作废原因
        public string InvalidBill(int rowID, string Reason)
        {
            // Revokes the signing flow stored for a Bill_BillUsed row. It returns a serialized
            // ResultPair: 1 with an empty message once the revoke call completes, or -1 with the
            // exception message. The service reply is logged but not parsed, so a rejected revoke
            // still yields 1.
            try
            {
                System.Data.DataTable dtb = new System.Data.DataTable();
                // Reads the flow id and signed file key that Signature wrote. An unknown row id
                // leaves the table empty, Rows[0] throws, and the catch returns -1.
                DataSource.Query("select serialNumber,SignedFileKey from Bill_BillUsed where id=" + rowID, null, dtb);
                string signFlowID = PublicFuction.CNullToStr(dtb.Rows[0][0]);
                string SignedFileKey = PublicFuction.CNullToStr(dtb.Rows[0][1]);
                // An empty reason is sent as 作废.
                if (string.IsNullOrEmpty(Reason))
                {
                    Reason = "作废";
                }

                SqlConnection conn = new SqlConnection(ConnectionString);
                SystemParamValue pv = new SystemParamValue();
                var Authorization = pv.getParamValue(conn, "3035200610", "1");
                var AccessKey = pv.getParamValue(conn, "3035200610", "2");
                var Url = pv.getParamValue(conn, "3035200610", "3");
                if (PublicFuction.CNullToStr(Url) == "")
                {
                    Url = DefaultUrl;
                }
                var opc = pv.getParamValue(conn, "3035200610", "5");


                var signerCode = pv.getParamValue(conn, "3035200610", "58");
                if (PublicFuction.CNullToStr(signerCode) == "")
                {
                    signerCode = "c006ed3d235c49a19d2d74232bc19c45";
                }
                if (PublicFuction.CNullToStr(opc) == "")
                {
                    opc = "R2012005";
                }
                InvalidRequest ireq = new InvalidRequest();
                ireq.businessNo = "";
                ireq.reason = Reason;
                ireq.signFlowId = signFlowID;

                DLEQB quw = new DLEQB();

                // Picks one customer from the bill's detail lines who also has an individual
                // record, with the mobile number passed through Get_StrArrayStrOfIndex when
                // present. top 1 has no ORDER BY, so with several matches any one of them may come
                // back.
                string strWhere = @"select top 1 a.CustomerID,b.CustomerName,
case when isnull(c.MobilePhone,'')='' then '' else dbo.Get_StrArrayStrOfIndex(c.MobilePhone,'|',1) end MobilePhone
from Bill_BillUsedDetail a with(nolock)
inner join Wygl_Tenement_CustomerInfo b with(nolock) on a.CustomerID=b.ID
inner join Wygl_Tenement_IndividualInfo c with(nolock) on c.CustomerID=a.CustomerID
where a.BillUsedID={0}";

                strWhere = string.Format(strWhere, rowID);
                dtb = new System.Data.DataTable();
                DataSource.Query(strWhere, null, dtb);

                // Revoke extension: the signed file key and the revoke-seal flag are set here, but
                // the block is attached to the request only when a user code is found below.
                ExtendParams ep = new ExtendParams();
                ep.isSignRevokeSeal = true;
                ep.revokeFilekey = SignedFileKey;
                ep.templateId = "b0b77d1ec1f8209c301ab796443b81cc";
                if (dtb != null && dtb.Rows.Count > 0)
                {
                    // The customer's user code is looked up from phone, id and name, as Signature
                    // does for its copy recipient; an empty result leaves extendParams off the
                    // request.
                    string SsignName = quw.GetUserCode(PublicFuction.CNullToStr(dtb.Rows[0]["MobilePhone"]), PublicFuction.CNullToStr(dtb.Rows[0]["CustomerID"]), PublicFuction.CNullToStr(dtb.Rows[0]["CustomerName"]));
                    if(SsignName!="")
                    { 
                        // The revoke seal is placed by keyword on page 1 with an empty seal id,
                        // and the customer signs automatically as userType 2 under signerCode.
                        SignConfigs signon = new SignConfigs();
                        signon.signatureType = "COMMON-SEAL";
                        signon.signType = "KEYWORD-SIGN";
                        signon.pageNo = "1";
                        signon.sealId = "";
                        List<SignConfigs> signono = new List<SignConfigs>();
                        signono.Add(signon);
                        SealInfos sealinfo = new SealInfos();
                        sealinfo.signConfigs = signono;
                        List<SealInfos> sealinfos = new List<SealInfos>();
                        sealinfos.Add(sealinfo);
                        SignerInfos signerinfo = new SignerInfos();
                        signerinfo.autoSign = true;
                        signerinfo.signNode = 1;
                        signerinfo.signMode = 0;
                        signerinfo.userCode = SsignName;
                        signerinfo.organizationCode = signerCode;
                        signerinfo.userType = 2;
                        signerinfo.sealInfos = sealinfos;
                        ep.signerInfos = signerinfo;

                        List<ContentsControl> lst = new List<ContentsControl>();
                        ContentsControl cc = new ContentsControl();

                        // Revoke template fields, in order: today's date, the receipt name, the
                        // revoked flow id and the signer code.
                        cc.contentId = "7caca240ed368f3a24ddaa380fd8a1fc";
                        cc.contentValue = DateTime.Now.ToString("yyyy-MM-dd");
                        lst.Add(cc);

                        cc = new ContentsControl();
                        cc.contentId = "7ee7bbc255cd6cac125e5e4aff2af7d1";
                        cc.contentValue = "示例电子收据";
                        lst.Add(cc);

                        cc = new ContentsControl();
                        cc.contentId = "76f822d3f43154a7a75a47755da17107";
                        cc.contentValue = signFlowID;
                        lst.Add(cc);

                        cc = new ContentsControl();
                        cc.contentId = "a7d40649c1972b1ab741b2c88ab5aa4f";
                        cc.contentValue = signerCode;
                        lst.Add(cc);
                        ep.contentsControl = lst;
                        ireq.extendParams = ep;
                    }
                }
                var strRequestText = JsonConvert.SerializeObject(ireq);

                dbLog.LogMessage("电子收据作废请求:" + strRequestText);
                t.InsertSystemLog("电子收据作废请求:" + strRequestText);

                // Signed over the exact body that is posted next.
                var strXt = quw.GetXtimevaleSignature(AccessKey, strRequestText);
                string strResponseText = quw.DoPostJson(Url + "/esign-docs/v1/signFlow/revoke", strRequestText, Authorization, strXt);

                dbLog.LogMessage("电子收据作废返回:" + strResponseText);
                t.InsertSystemLog("电子收据作废返回:" + strResponseText);
                
                return  JsonConvert.SerializeObject(new ResultPair<int, string>(1, ""));

            }
            catch (Exception ex)
            {
                // Failures are logged and returned as -1 with the exception text instead of being
                // thrown.
                dbLog.LogMessage("电子收据作废请求错误:" + ex.Message);
                t.InsertSystemLog("电子收据作废请求错误:" + ex.Message);
                return JsonConvert.SerializeObject(new ResultPair<int, string>(-1, ex.Message));
            }
        }

        /// <summary>
        /// Convenience overload with empty department, titles and phone, so the stored bill title
        /// is used and the copy-recipient lookup gets an empty phone.
        /// </summary>
        public string Signature(string BillNum, string BillCode, string BillType)
        {
            return Signature(BillNum, BillCode, BillType, "", "","","");
        }

        /// <summary>
        /// Saves a receipt URL for a bill through Charge_Bill_SaveElecInvoiceReceipt under the
        /// current SystemUsers.UserID and returns the BillPDFUrl of the procedure's first row. It
        /// returns an empty string when no row comes back or the call throws, and the exception is
        /// only logged.
        /// </summary>
        public string SaveSignature(string BillNum, string BillCode, string BillType, string BillUrl)
        {
            string strResult = "";
            try
            {
                ReceiptRequest rreq = new ReceiptRequest();
                ParameterList cmdp = new ParameterList();

                cmdp.addParameter("@BillNum", System.Data.SqlDbType.VarChar, 0, BillNum);
                cmdp.addParameter("@BillCode", System.Data.SqlDbType.VarChar, 0, BillCode);
                cmdp.addParameter("@BillType", System.Data.SqlDbType.VarChar, 0, BillType);
                cmdp.addParameter("@BillUrl", System.Data.SqlDbType.VarChar, 0, BillUrl);
                cmdp.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, SystemUsers.UserID);

                System.Data.DataTable dta = new System.Data.DataTable();
                ReturnCode rc = DataSource.RunProc("Charge_Bill_SaveElecInvoiceReceipt", cmdp, dta);
                if(dta.Rows.Count > 0)
                {
                    strResult = PublicFuction.CNullToStr( dta.Rows[0]["BillPDFUrl"]);
                }
            }
            catch (Exception ex)
            {
                dbLog.LogMessage("电子收据盖章返回:" + ex.Message);
                t.InsertSystemLog("电子收据盖章返回:" + ex.Message);
            }
            return strResult;
        }

        /// <summary>
        /// Same as the other SaveSignature, except that the procedure runs through the supplied
        /// connection and the incoming URL is logged first.
        /// </summary>
        public string SaveSignature(SqlConnection conn, string BillNum, string BillCode, string BillType, string BillUrl)
        {
            string strResult = "";
            try
            {
                dbLog.LogMessage("电子收据盖章返回:" + BillUrl);
                t.InsertSystemLog("电子收据盖章返回:" + BillUrl);
                ReceiptRequest rreq = new ReceiptRequest();
                ParameterList cmdp = new ParameterList();

                cmdp.addParameter("@BillNum", System.Data.SqlDbType.VarChar, 0, BillNum);
                cmdp.addParameter("@BillCode", System.Data.SqlDbType.VarChar, 0, BillCode);
                cmdp.addParameter("@BillType", System.Data.SqlDbType.VarChar, 0, BillType);
                cmdp.addParameter("@BillUrl", System.Data.SqlDbType.VarChar, 0, BillUrl);
                cmdp.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, SystemUsers.UserID);

                System.Data.DataTable dta = new System.Data.DataTable();
                ReturnCode rc = DataSource.RunProc(conn, "Charge_Bill_SaveElecInvoiceReceipt", cmdp, dta);
                if (dta.Rows.Count > 0)
                {
                    strResult = PublicFuction.CNullToStr(dta.Rows[0]["BillPDFUrl"]);
                }
            }
            catch (Exception ex)
            {
                dbLog.LogMessage("电子收据盖章返回:" + ex.Message);
                t.InsertSystemLog("电子收据盖章返回:" + ex.Message);
            }
            return strResult;
        }

        /// <summary>
        /// Reply shape shared by createAndStart and signDetail: createAndStart fills
        /// data.signFlowId, while signDetail fills signFlowStatus and signFiles. Fields absent from
        /// the JSON keep their defaults, so a missing status reads as 0.
        /// </summary>
        public class QsResponse
        {
            private int _code;
            public int code {
              get { return _code; }
              set { _code = value; }
            }

            private string _message;
            public string message {
              get { return _message; }
              set { _message = value; }
            }

            private qsData _data;
            public qsData data {
              get { return _data; }
              set { _data = value; }
            }
        }

        public class qsData
        {
            private string _signFlowId;
            public string signFlowId {
                  get { return _signFlowId; }
                  set { _signFlowId = value; }
            }
            /// <summary>
            /// Signature polls until this reads 2.
            /// </summary>
            private Int32 _signFlowStatus;
            public Int32 signFlowStatus {
                  get { return _signFlowStatus; }
                  set { _signFlowStatus = value; }
            }

            /// <summary>
            /// Signature reads only the first entry's signedFileKey.
            /// </summary>
            private List<QsSignFiles> _signFiles;
            public List<QsSignFiles> signFiles {
                  get { return _signFiles; }
                  set { _signFiles = value; }
            }
        }

        public class QsSignFiles
        {
            private string _signedFileKey;
            public string signedFileKey {
                  get { return _signedFileKey; }
                  set { _signedFileKey = value; }
            }
        }

        /// <summary>
        /// Reply shape with a code, a message and a single url inside data.
        /// </summary>
        public class GetPDFResponse
        {
            private int _code;
            public int code {
              get { return _code; }
              set { _code = value; }
            }

            private string _message;
            public string message {
              get { return _message; }
              set { _message = value; }
            }

            private UrlData _data;
            public UrlData data {
              get { return _data; }
              set { _data = value; }
            }
        }

        public class UrlData
        {
            private string _url;
            public string url {
                  get { return _url; }
                  set { _url = value; }
            }
        }
        #region
        /// <summary>
        /// Converts an amount string to Chinese uppercase currency text. Digits are read right to
        /// left after padding to two decimals, and each digit gets a unit by its position; a chain
        /// of replacements then folds runs of 零 and empty units. Example: "1205.30" builds
        /// 壹仟贰佰零拾伍圆叁角零分, which the replacements turn into 壹仟贰佰零伍圆叁角整. The input must be non-empty,
        /// and double.Parse throws on non-numeric text.
        /// </summary>
        public static string MoneyToUpper(string LowerMoney)
        {
            //数字转成中文大写数字
            string functionReturnValue = null;
            // 返回值
            bool IsNegative = false;
            // 是否是负数
            if (LowerMoney.Trim().Substring(0, 1) == "-")
            {
                // 是负数则先转为正数
                LowerMoney = LowerMoney.Trim().Remove(0, 1);
                IsNegative = true;
            }
            string strLower = null;
            string strUpart = null;
            string strUpper = null;
            int iTemp = 0;
            // Rounding and ToString drop trailing zeros: 5.10 becomes "5.1" and 5 becomes "5",
            // which the next branch pads back to "5.10" and "5.00".
            LowerMoney = Math.Round(double.Parse(LowerMoney), 2).ToString();
            // 四舍五入到二位小数
            if (LowerMoney.IndexOf(".") > 0)
            {
                if (LowerMoney.IndexOf(".") == LowerMoney.Length - 2)
                {
                    LowerMoney += "0";
                }
            }
            else
            {
                LowerMoney += ".00";
            }
            strLower = LowerMoney;
            iTemp = 1;
            strUpper = "";
            // iTemp counts positions from the right, starting at 1. Each step prepends the digit's
            // word plus its unit, so the text ends up in reading order.
            while (!(iTemp > strLower.Length))
            {
                switch (strLower.Substring(strLower.Length - iTemp, 1))
                {
                    case ".":
                        strUpart = "圆";
                        break;
                    case "0":
                        strUpart = "零";
                        break;
                    case "1":
                        strUpart = "壹";
                        break;
                    case "2":
                        strUpart = "贰";
                        break;
                    case "3":
                        strUpart = "叁";
                        break;
                    case "4":
                        strUpart = "肆";
                        break;
                    case "5":
                        strUpart = "伍";
                        break;
                    case "6":
                        strUpart = "陆";
                        break;
                    case "7":
                        strUpart = "柒";
                        break;
                    case "8":
                        strUpart = "捌";
                        break;
                    case "9":
                        strUpart = "玖";
                        break;
                }

                // Positions 3 and 4 add no unit: after the padding, position 3 is the '.', already
                // rendered as 圆, and position 4 is the ones digit. Positions beyond 16 also add
                // none.
                switch (iTemp)
                {
                    case 1:
                        strUpart += "分";
                        break;
                    case 2:
                        strUpart += "角";
                        break;
                    case 3:
                        strUpart = (strUpart == null ? "" : strUpart);
                        break;
                    case 4:
                        strUpart = (strUpart == null ? "" : strUpart);
                        break;
                    case 5:
                        strUpart += "拾";
                        break;
                    case 6:
                        strUpart += "佰";
                        break;
                    case 7:
                        strUpart += "仟";
                        break;
                    case 8:
                        strUpart += "万";
                        break;
                    case 9:
                        strUpart += "拾";
                        break;
                    case 10:
                        strUpart += "佰";
                        break;
                    case 11:
                        strUpart += "仟";
                        break;
                    case 12:
                        strUpart += "亿";
                        break;
                    case 13:
                        strUpart += "拾";
                        break;
                    case 14:
                        strUpart += "佰";
                        break;
                    case 15:
                        strUpart += "仟";
                        break;
                    case 16:
                        strUpart += "万";
                        break;
                    default:
                        strUpart = (strUpart == null ? "" : strUpart);
                        break;
                }
                strUpper = strUpart + strUpper;
                iTemp += 1;
            }
            // These steps collapse zeros: a zero before 拾, 佰 or 仟 loses its unit, runs of 零 shrink
            // to one, and a trailing 零角零分 or 零分 becomes 整.
            strUpper = strUpper.Replace("零拾", "零");
            strUpper = strUpper.Replace("零佰", "零");
            strUpper = strUpper.Replace("零仟", "零");
            strUpper = strUpper.Replace("零零零", "零");
            strUpper = strUpper.Replace("零零", "零");
            strUpper = strUpper.Replace("零角零分", "整");
            strUpper = strUpper.Replace("零分", "整");
            strUpper = strUpper.Replace("零角", "零");
            // These steps drop zero placeholders at the 亿, 万 and 圆 boundaries: 10000.00 reaches
            // 壹万零圆整 by this point and ends as 壹万圆整 once 零圆 is replaced.
            strUpper = strUpper.Replace("零亿零万零圆", "亿圆");
            strUpper = strUpper.Replace("亿零万零圆", "亿圆");
            strUpper = strUpper.Replace("零亿零万", "亿");
            strUpper = strUpper.Replace("零万零圆", "万圆");
            strUpper = strUpper.Replace("零亿", "亿");
            strUpper = strUpper.Replace("零万", "万");
            strUpper = strUpper.Replace("零圆", "圆");
            strUpper = strUpper.Replace("零零", "零");

            // 对壹圆以下的金额的处理
            if (strUpper.Substring(0, 1) == "圆")
            {
                // A leading 圆 means the yuan part was zero: 0.50 builds 零圆伍角零分, folds to 圆伍角整, and
                // ends here as 伍角整.
                strUpper = strUpper.Substring(1, strUpper.Length - 1);
            }
            if (strUpper.Substring(0, 1) == "零")
            {
                strUpper = strUpper.Substring(1, strUpper.Length - 1);
            }
            if (strUpper.Substring(0, 1) == "角")
            {
                strUpper = strUpper.Substring(1, strUpper.Length - 1);
            }
            if (strUpper.Substring(0, 1) == "分")
            {
                strUpper = strUpper.Substring(1, strUpper.Length - 1);
            }
            if (strUpper.Substring(0, 1) == "整")
            {
                // Zero ends here: 0.00 builds 零圆零角零分, folds to 圆整, loses the 圆 above and reads 整,
                // which is replaced by 零圆整.
                strUpper = "零圆整";
            }
            functionReturnValue = strUpper;

            // The minus sign removed at the start comes back as a 负 prefix.
            if (IsNegative == true)
            {
                return "负" + functionReturnValue;
            }
            else
            {
                return functionReturnValue;
            }

        }
        #endregion

        /// <summary>
        /// Returns the rows Charge_Bill_GetBillPDFURl yields for a Bill_BillUsed id, unchanged; the
        /// table is empty when the procedure returns no rows.
        /// </summary>
        public System.Data.DataTable GetBillPDFURl(long ID)
        {
            ParameterList cmdp = new ParameterList();
            cmdp.addParameter("@BillUsedID", System.Data.SqlDbType.BigInt, 0, ID);

            System.Data.DataTable dta = new System.Data.DataTable();
            ReturnCode rc = DataSource.RunProc("Charge_Bill_GetBillPDFURl", cmdp, dta);
            return dta;
        }
    }
}
