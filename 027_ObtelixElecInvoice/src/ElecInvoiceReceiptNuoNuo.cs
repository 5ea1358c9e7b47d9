/*
 * Issues electronic receipts through the Nuonuo open platform and seals receipt PDFs through a
 * separate cloud-signing service, keeping tokens and settings in database parameter rows. For
 * Nuonuo, CreateBill loads bill rows from a stored procedure and GetContent turns them into a
 * template request. That request reuses a token cached on the tax setting, or obtains one through
 * GetTokenNew and GetToken. A 070301 reply makes CreateBill renew the token with GetTokenByRefresh
 * and resend once, and GetContent leaves its remark in RemarkBill for CreateBill's save. stampFile
 * gets a token from getTokenByAppId, fills a five-slot template, stores the sealed PDF and records
 * its URL.
 */
using NuonuoSDK;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using COSystemLib;
using COSystemLib.Ado;
using COSystemLib.Base;
using Newtonsoft.Json.Linq;
using System.Web;
using Org.BouncyCastle.Crypto.Signers;
namespace Obtelix.ElecInvoice
{
    /// <summary>
    /// Instance state is limited to the parameter reader and RemarkBill. RemarkBill links
    /// GetContent to the save step in CreateBill, so both must run on the same instance. Requests
    /// and replies of the outgoing HTTP calls are written to the shared static operation log.
    /// </summary>
    public class ElecInvoiceReceiptNuoNuo
    {
        /// <summary>
        /// 根据AccessCode获取Token
        /// </summary>
        /// <param name="AccessCode"></param>
        /// <param name="TaxNo"></param>
        /// <param name="IPATH"></param>
        /// <returns></returns>
        public string GetToken(string AccessCode, string TaxNo, string IPATH)
        {
            // Exchanges an authorization code for a token by posting a form to the Nuonuo
            // accessToken endpoint, and returns the raw response body unparsed. The caller,
            // GetTokenNew, tells success from error by looking for "error" in that text. Any
            // exception, including the WebException that HttpWebRequest.GetResponse throws for
            // HTTP error statuses, is logged and turned into an empty string.
            try
            {
                string result = "";
                // Parameter values 1 and 2 of the same parameter type serve as client_id and
                // client_secret; only the secret is masked before logging.
                string accessToken = systemParamValue.getParamValue("3035200610", "1");
                string accessSecret = systemParamValue.getParamValue("3035200610", "2");
                string queryCode = "authorization_code";
                string queryParams = "";

                if (IPATH.Contains("http"))
                {
                    queryParams = string.Format("code={3}&client_id={0}&client_secret={1}&grant_type={2}&redirect_uri={4}&taxNum={5}", accessToken, accessSecret, queryCode, AccessCode, IPATH + "/PropertyManagement/charge/ChargePay/ReceiptNuoNuoRedirect.aspx", TaxNo);
                }
                else
                {
                    queryParams = string.Format("code={3}&client_id={0}&client_secret={1}&grant_type={2}&redirect_uri={4}&taxNum={5}", accessToken, accessSecret, queryCode, AccessCode, "http://" + IPATH + "/PropertyManagement/charge/ChargePay/ReceiptNuoNuoRedirect.aspx", TaxNo);
                }

                // MaskSecret replaces every occurrence of the client secret with *** in the logged
                // copy; the request body itself keeps the real value.
                dbOperationLog.add(string.Format("电子收据，获取Token传递JSON：{0}", MaskSecret(queryParams, accessSecret)));

                // The form body is encoded as UTF-8, and its byte count, not its character count,
                // becomes ContentLength; for an ASCII-only body the two are equal.
                byte[] postData = Encoding.UTF8.GetBytes(queryParams);

                string uri = "https://open.nuonuo.com/accessToken";

                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(uri);

                request.Method = "POST";

                //An HTTP POST can have different content types.
                request.ContentType = "application/x-www-form-urlencoded";

                //Set the content length of the request.
                request.ContentLength = postData.Length;

                //Get a request stream and write the POST data to it.
                using (Stream requestStream = request.GetRequestStream())
                {
                    //Write the data to the request stream.
                    requestStream.Write(postData, 0, postData.Length);
                }

                //a response from the Internet resource.
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();

                //Make sure the response status code is OK.
                if (response.StatusCode != HttpStatusCode.OK)
                {
                    // Reached only for non-OK statuses that GetResponse does not throw on, such as
                    // other 2xx codes. This text has no "error" substring, so GetTokenNew goes on
                    // to parse it as a token reply, which fails and ends in its catch block.
                    result = string.Format("POST failed. Received HTTP {0}",
                               response.StatusCode);
                }
                else
                {
                    Stream responseStream = response.GetResponseStream();
                    StreamReader reader = new StreamReader(responseStream);
                    result = reader.ReadToEnd();
                    reader.Close();
                    responseStream.Close();
                }

                // Closing the response releases the underlying connection in both branches.
                response.Close();

                dbOperationLog.add(string.Format("电子收据，获取Token结束，返回值：{0}", result));

                // Returns the body as JSON text on success; the caller must still check it for an
                // error payload.
                return result;
            }
            catch (Exception ex)
            {
                // The empty string returned here contains no "error" substring. In GetTokenNew it
                // therefore reaches AuthToken deserialisation, yields no usable object, and ends
                // in that method's catch with a "0|..." result.
                dbOperationLog.add(string.Format("电子收据，获取Token失败，错误原因：{0}", ex.Message + "," + ex.StackTrace));
                return "";
            }
        }

        /// <summary>
        /// 根据RefreshAccessCode获取Token
        /// </summary>
        /// <param name="PrecinctID"></param>
        /// <param name="refreshToken"></param>
        /// <returns></returns>
        public string GetTokenByRefresh(long PrecinctID, string refreshToken)
        {
            // Renews the access token with the stored refresh value, which has the form
            // <refresh_token>_<suffix>. The first underscore-separated segment is sent as
            // refresh_token and the second as client_id. On success the new pair is written back
            // and the new access token returned. An error payload returns "error|description", and
            // any exception returns an empty string.
            try
            {
                string result = "";
                // accessToken holds parameter value 2, the value GetToken sends as client_secret;
                // it fills client_secret here too and is the text masked in the log.
                string accessToken = systemParamValue.getParamValue("3035200610", "2");
                string queryCode = "refresh_token";
                // Example: a stored value "r123_u9" sends refresh_token=r123 and client_id=u9. A
                // stored value without an underscore makes Split('_')[1] throw
                // IndexOutOfRangeException, which the catch turns into an empty return.
                string queryParams = string.Format("refresh_token={0}&client_id={1}&client_secret={2}&grant_type={3}", refreshToken.Split('_')[0], refreshToken.Split('_')[1], accessToken, queryCode);

                dbOperationLog.add(string.Format("电子收据，使用RefreshToken获取Token传递JSON：{0}", MaskSecret(queryParams, accessToken)));

                byte[] postData = Encoding.UTF8.GetBytes(queryParams);

                string uri = "https://open.nuonuo.com/accessToken";

                // Same request sequence as GetToken: UTF-8 form body, POST with a form content
                // type, and the same status handling.
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(uri);

                request.Method = "POST";

                //An HTTP POST can have different content types.
                request.ContentType = "application/x-www-form-urlencoded";

                //Set the content length of the request.
                request.ContentLength = postData.Length;

                //Get a request stream and write the POST data to it.
                using (Stream requestStream = request.GetRequestStream())
                {
                    //Write the data to the request stream.
                    requestStream.Write(postData, 0, postData.Length);
                }

                //a response from the Internet resource.
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();

                //Make sure the response status code is OK.
                if (response.StatusCode != HttpStatusCode.OK)
                {
                    result = string.Format("POST failed. Received HTTP {0}",
                               response.StatusCode);
                }
                else
                {
                    Stream responseStream = response.GetResponseStream();
                    StreamReader reader = new StreamReader(responseStream);
                    result = reader.ReadToEnd();
                    reader.Close();
                    responseStream.Close();
                }

                response.Close();

                dbOperationLog.add(string.Format("电子收据，使用RefreshToken获取Token传递JSON结束，返回值：{0}", result));

                // Any body containing the substring "error" is treated as a failure and parsed as
                // ErrorMsg. Its two fields are joined with | so the caller receives a single
                // string.
                if (result.Contains("error"))
                {
                    var errResult = Newtonsoft.Json.JsonConvert.DeserializeObject<ErrorMsg>(result);
                    return errResult.error + "|" + errResult.error_description;
                }
                else
                {
                    // RefreshAuthToken has no userId, so the suffix of the old stored value is
                    // reattached to keep the <refresh_token>_<suffix> form that the next refresh
                    // splits again. For example, a new refresh_token "r456" with the old value
                    // "r123_u9" is stored as "r456_u9".
                    var authTokenModel = Newtonsoft.Json.JsonConvert.DeserializeObject<RefreshAuthToken>(result);
                    string token = authTokenModel.access_token;

                    string refresh_token = authTokenModel.refresh_token;
                    string userID = "_" + refreshToken.Split('_')[1];
                    string refreshToken2 = refresh_token + userID;
                    // The subquery finds the tax numbers linked through department to the house
                    // row whose id equals PrecinctID. The outer update then writes the new pair to
                    // every tax-setting row with one of those numbers, not only the precinct's own
                    // row.
                    string sql = "UPDATE a SET a.Token = @Token,a.RefreshToken = @RefreshToken FROM dbo.Wygl_System_TaxSetting a WITH(NOLOCK) WHERE a.TaxNo IN (SELECT TaxNo FROM dbo.Wygl_System_TaxSetting a WITH(NOLOCK) INNER JOIN dbo.System_Department b WITH(NOLOCK) ON a.DepartmentID=b.DepartmentID INNER JOIN dbo.CRM_HouseInfo h WITH(NOLOCK) ON h.DepartmentID=b.ID WHERE h.id=" + PrecinctID + ")";
                    ParameterList parm = new ParameterList();
                    // A null access token is stored as an empty string, which GetTokenNew's cache
                    // check treats as no token.
                    parm.addParameter("@Token", SqlDbType.VarChar, 0, token ?? "");
                    parm.addParameter("@RefreshToken", SqlDbType.VarChar, 0, refreshToken2);
                    DataSource.Execute(sql, parm);

                    return token;
                }
            }
            catch (Exception ex)
            {
                dbOperationLog.add(string.Format("电子收据，使用RefreshToken获取Token失败，错误原因：{0}", ex.Message + "," + ex.StackTrace));
                return "";
            }
        }


        /// <summary>
        /// Returns the cached token for the precinct when the tax-setting row has one. Otherwise it
        /// exchanges AccessCode for a new token through GetToken and stores the access token and
        /// the combined &lt;refresh_token&gt;_&lt;userId&gt; value on all rows sharing the tax
        /// number. It then returns the access token. Error payloads come back as
        /// "error|description" and exceptions as "0|message", both in place of a token.
        /// </summary>
        public string GetTokenNew(string AccessCode, long PrecinctID, string TaxNo, string IPATH)
        {
            try
            {
                // Only the first row is read; if the joins match several tax settings, the row the
                // query returns first decides.
                string sql = "SELECT Token FROM dbo.Wygl_System_TaxSetting a WITH(NOLOCK) INNER JOIN dbo.System_Department b WITH(NOLOCK) ON a.DepartmentID=b.DepartmentID INNER JOIN dbo.CRM_HouseInfo h WITH(NOLOCK) ON h.DepartmentID=b.ID WHERE h.id=" + PrecinctID;
                var dt = new DataTable();
                DataSource.Query(sql, null, dt);
                // A NULL or empty Token (DBNull.ToString() gives an empty string) falls through to
                // a fresh authorization-code exchange.
                if (dt.Rows.Count > 0 && !string.IsNullOrEmpty(dt.Rows[0][0].ToString()))
                {
                    return COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0][0]);
                }

                // GetToken returns raw JSON, an empty string, or a "POST failed" text. Only JSON
                // containing "error" is handled here; the other two fail in deserialisation or
                // member access and end in the catch.
                string result = GetToken(AccessCode, TaxNo, IPATH);
                //返回错误信息
                if (result.Contains("error"))
                {
                    var errResult = Newtonsoft.Json.JsonConvert.DeserializeObject<ErrorMsg>(result);
                    return errResult.error + "|" + errResult.error_description;
                }
                var authTokenModel = Newtonsoft.Json.JsonConvert.DeserializeObject<AuthToken>(result);

                string token = authTokenModel.access_token;
                // Joins refresh token and userId with an underscore; GetTokenByRefresh later
                // splits this value on '_' to recover both parts.
                string refreshToken = authTokenModel.refresh_token + "_" + authTokenModel.userId;

                sql = "UPDATE a SET a.Token = @Token,a.RefreshToken = @RefreshToken FROM dbo.Wygl_System_TaxSetting a WITH(NOLOCK) WHERE a.TaxNo IN (SELECT TaxNo FROM dbo.Wygl_System_TaxSetting a WITH(NOLOCK) INNER JOIN dbo.System_Department b WITH(NOLOCK) ON a.DepartmentID=b.DepartmentID INNER JOIN dbo.CRM_HouseInfo h WITH(NOLOCK) ON h.DepartmentID=b.ID WHERE h.id=" + PrecinctID + ")";
                ParameterList parm = new ParameterList();
                parm.addParameter("@Token", SqlDbType.VarChar, 0, token ?? "");
                parm.addParameter("@RefreshToken", SqlDbType.VarChar, 0, refreshToken);
                DataSource.Execute(sql, parm);

                return token;
            }
            catch (Exception ex)
            {
                dbOperationLog.add(string.Format("电子收据，获取Token失败，失败原因：{0}", ex.Message));
                // The "0|" prefix marks an exception, unlike GetToken, which returns an empty
                // string.
                return "0|" + ex.Message;
            }
        }

        /// <summary>
        /// 系统生成全局唯一标识
        /// </summary>
        /// <returns></returns>
        public string GetSenId()
        {
            // Returns the persisted sender id from parameter value 20, creating and storing one on
            // first use so later requests reuse the same id.
            string senId = systemParamValue.getParamValue("3035200610", "20");

            if (string.IsNullOrEmpty(senId))
            {
                // Removing the four dashes from a GUID's default text leaves exactly 32 hex
                // digits, so Substring keeps all of them.
                senId = System.Guid.NewGuid().ToString().Replace("-", "").Substring(0, 32);
                StringBuilder sql = new StringBuilder();
                sql.AppendFormat(" Update System_ParamValue Set ParamValue = '{0}' WHERE ParamTypeID = '{1}' AND ParamValueID = '{2}'; ", senId, "3035200610", "20");

                // The UPDATE changes nothing if the parameter row does not exist; in that case a
                // new id is produced on every call.
                DataSource.Execute(sql.ToString(), null);
            }

            return senId;
        }


        /// <summary>
        /// 更新AccessCode参数
        /// </summary>
        /// <param name="code"></param>
        public void UpdateAccessCode(string code)
        {
            StringBuilder sql = new StringBuilder();
            // Writes the code into parameter value 18, the slot GetAccessCode reads;
            // getTokenByAppId also writes its token into this slot. A null code is stored as an
            // empty string.
            sql.AppendFormat(" Update System_ParamValue Set ParamValue = @Code WHERE ParamTypeID = '{0}' AND ParamValueID = '{1}'; ", "3035200610", "18");
            ParameterList parm = new ParameterList();
            parm.addParameter("@Code", SqlDbType.VarChar, 0, code ?? "");

            DataSource.Execute(sql.ToString(), parm);
        }

        /// <summary>
        /// 查询诺诺电子收据传参设置
        /// </summary>
        /// <param name="row">0：主栏 1：明细栏 2：合计栏</param>
        /// <returns></returns>
        public DataTable GetNuonuoConfig(int row)
        {
            // Returns every config row for the given Row number, whatever its Flag. CreateBill
            // reads ProcName from the first Row 0 entry, and GetContent uses the rows for Row i as
            // the field map for the i-th bill row.
            DataTable dt = new DataTable();
            StringBuilder Content = new StringBuilder();
            Content.AppendFormat(" SELECT * FROM Wygl_Charge_ReceiptNuonuoConfig WITH(NOLOCK) WHERE Row = " + row + "");
            DataSource.Query(Content.ToString(), null, dt);
            return dt;
        }

        /// <summary>
        /// 查询诺诺电子收据传参设置
        /// </summary>
        /// <param name="row">0：主栏 1：明细栏 2：合计栏</param>
        /// <param name="Flag">1：收费单 2：预存缴款单：3：押金</param>
        /// <returns></returns>
        public DataTable GetNuonuoConfig(int row, long Flag)
        {
            // Same lookup narrowed by Flag. For CompanyID 213, GetContent passes the value
            // returned by GetConfigPaymentID, converted with CNullToInt64.
            DataTable dt = new DataTable();
            StringBuilder Content = new StringBuilder();
            Content.AppendFormat(" SELECT * FROM  Wygl_Charge_ReceiptNuonuoConfig WITH(NOLOCK) WHERE  Row = " + row + " and Flag=" + Flag + "");
            DataSource.Query(Content.ToString(), null, dt);
            return dt;
        }

        /// <summary>
        /// 获取AccessCode
        /// </summary>
        /// <returns></returns>
        public string GetAccessCode()
        {
            // Parameter value 18 holds whatever UpdateAccessCode or getTokenByAppId wrote last.
            string accessCode = systemParamValue.getParamValue("3035200610", "18");

            return accessCode;
        }

        /// <summary>
        /// 获取 content 参数
        /// </summary>
        /// <param name="billNum">发票号</param>
        /// <returns></returns>
        public string GetContent(DataTable dt, string billNum, string accessCode, string accessTaxNum, string IPATH, string ChargeSource, string MobilePhone, out string token, out string refreshToken, out long precinctID, out string taxNum)
        {
            // Builds the JSON body for the Nuonuo template request from the bill rows in dt, with
            // the first row supplying the header values. Through the out parameters it also
            // reports the token, stored refresh value, precinct and tax number that CreateBill
            // needs to send the request and, on expiry, renew the token. It sets RemarkBill for
            // CreateBill's save. dt must hold at least one row.
            RequestEntity requestEntity = new RequestEntity();

            requestEntity.contractInfo = new ContractInfo();

            HouseTaxInfo houseTax = new HouseTaxInfo();

            // Flag on the first row chooses which tax-setting lookup resolves TbID: 1, 2 and 3
            // each use their own helper. Any other value keeps the freshly created HouseTaxInfo,
            // so token, tax number and precinct are whatever that new object holds.
            if (COSystemLib.Base.PublicFuction.CNullToInt(dt.Rows[0]["Flag"]) == 1)
            {
                houseTax = t.GetHouseTaxSetting(PublicFuction.CNullToStr(dt.Rows[0]["TbID"]), 0);
            }
            else if (COSystemLib.Base.PublicFuction.CNullToInt(dt.Rows[0]["Flag"]) == 2)
            {
                houseTax = t.GetHouseTaxSetting2(PublicFuction.CNullToStr(dt.Rows[0]["TbID"]), 0);
            }
            else if (COSystemLib.Base.PublicFuction.CNullToInt(dt.Rows[0]["Flag"]) == 3)
            {
                houseTax = t.GetHouseTaxSetting3(PublicFuction.CNullToStr(dt.Rows[0]["TbID"]), 0);
            }

            // "0" is the value outside CompanyID 213, where it is not read again. For 213 it is
            // replaced by the attribute found through GetConfigPaymentID, which later selects
            // config rows by Flag.
            string paymentIDs = "0";

            if (COSystemLib.Ado.SystemCompany.Company.CompanyID == 213)
            {
                paymentIDs = GetConfigPaymentID(PublicFuction.CNullToStr(dt.Rows[0]["TbID"]), PublicFuction.CNullToInt(dt.Rows[0]["Flag"]));

            }
            // The out parameters are set from the tax setting before any token fetch, so
            // refreshToken and precinctID describe the stored setting even when a new token is
            // obtained below.
            token = houseTax.Token;
            refreshToken = houseTax.RefreshToken;
            precinctID = houseTax.PrecinctID;
            taxNum = houseTax.TaxNo;

            // A token is requested only when none is stored and an authorization code was
            // supplied. A non-empty AccessTaxNum overrides the stored tax number for the exchange
            // only, while taxNum still reports the stored one.
            if (string.IsNullOrEmpty(token) && !string.IsNullOrEmpty(accessCode))
            {
                token = GetTokenNew(accessCode, houseTax.PrecinctID, string.IsNullOrEmpty(accessTaxNum) ? houseTax.TaxNo : accessTaxNum, IPATH);
            }

            // 合同名称 contractName
            requestEntity.contractInfo.contractName = System.Guid.NewGuid().ToString().Replace("-", "").Substring(0, 32);
            // contractName is a fresh 32-hex-digit GUID and orderNo reuses it, so each GetContent
            // call yields a distinct order number. CreateBill's retry after a token refresh
            // resends the same content and therefore the same order number.
            requestEntity.contractInfo.orderNo = requestEntity.contractInfo.contractName;

            //短信通知类型
            string msgPushSet = systemParamValue.getParamValue("3035200610", "53");
            // msgPushSetting is an array, so the single parameter value is wrapped in a
            // one-element array; a null parameter becomes [""] rather than [].
            requestEntity.contractInfo.msgPushSetting = new string[] { msgPushSet ?? "" };

            // 合同发起方
            requestEntity.contractInfo.originator = new Originator();
            // The originator phone and signFlag are fixed constants for every company; only the
            // signatory list below varies.
            requestEntity.contractInfo.originator.originatorPhone = "18100000001";
            requestEntity.contractInfo.originator.signFlag = "1";
            // CompanyID 49 and 194 each get one signatory entry with fixed coordinates on page 1.
            // Every other company leaves signatoryList null, which Json.NET writes as null by
            // default.
            if (PublicFuction.CNullToInt(COSystemLib.Ado.SystemCompany.Company.CompanyID) == 49)
            {
                requestEntity.contractInfo.originator.signatoryList = new List<SignatoryList>();
                SignatoryList signatory = new SignatoryList();
                signatory.signatoryCoordinateX = "183.9424";
                signatory.signatoryCoordinateY = "111.86";
                signatory.charterId = "";
                signatory.signatoryPageList = new List<int>();
                signatory.signatoryPageList.Add(1);
                requestEntity.contractInfo.originator.signatoryList.Add(signatory);
            }
            if (PublicFuction.CNullToInt(COSystemLib.Ado.SystemCompany.Company.CompanyID) == 194)
            {
                requestEntity.contractInfo.originator.signatoryList = new List<SignatoryList>();
                SignatoryList signatory = new SignatoryList();
                signatory.signatoryCoordinateX = "484.1654";
                signatory.signatoryCoordinateY = "96.4978";
                signatory.charterId = "";
                // A non-empty CharterId from the tax setting replaces the empty default; null and
                // empty both keep "".
                if (houseTax.CharterId != "" && houseTax.CharterId != null) { signatory.charterId = houseTax.CharterId; }
                signatory.signatoryPageList = new List<int>();
                signatory.signatoryPageList.Add(1);
                requestEntity.contractInfo.originator.signatoryList.Add(signatory);
            }
            // 合同抄送配置
            string isSendMsgPushSet = systemParamValue.getParamValue("3035200610", "54");
            // Carbon-copy details are attached only when parameter value 54 is exactly "1";
            // otherwise carbonCopies and certifyViewType stay null.
            if (isSendMsgPushSet == "1")
            {
                requestEntity.contractInfo.carbonCopies = new List<CarbonCopies>();
                CarbonCopies carbonCopie = new CarbonCopies();
                // 抄送类型
                carbonCopie.ccType = systemParamValue.getParamValue("3035200610", "51");
                // 抄送人姓名
                carbonCopie.ccUserName = dt.Rows[0]["CustomerName"].ToString();
                // 抄送人手机号、企业
                if (MobilePhone == "")
                    MobilePhone = dt.Rows[0]["MobilePhone"].ToString();

                // A non-empty MobilePhone argument is used as given, and an empty string falls
                // back to the first row's MobilePhone column. A null argument stays null, because
                // the check compares with "" only.
                carbonCopie.ccUserPhone = MobilePhone;
                carbonCopie.ccUserEnterpriseName = "";
                carbonCopie.ccUserEnterpriseNum = "";
                requestEntity.contractInfo.carbonCopies.Add(carbonCopie);
                //发送认证短信
                requestEntity.contractInfo.certifyViewType = systemParamValue.getParamValue("3035200610", "52");
            }
            // 模板及模板内容
            requestEntity.templateInfo = new TemplateInfo();
            // For CompanyID 213 with a non-empty UserName on the tax setting, that value supplies
            // template id and version as "<id>_<version>"; otherwise parameter value 8 must have
            // the same form. A value without an underscore makes Split('_')[1] throw, and
            // CreateBill's catch reports it.
            if (PublicFuction.CNullToInt(COSystemLib.Ado.SystemCompany.Company.CompanyID) == 213 && houseTax.UserName != "")
            {
                requestEntity.templateInfo.templateId = houseTax.UserName.Split('_')[0];
                requestEntity.templateInfo.version = houseTax.UserName.Split('_')[1];
            }
            else
            {
                requestEntity.templateInfo.templateId = systemParamValue.getParamValue("3035200610", "8").Split('_')[0];
                requestEntity.templateInfo.version = systemParamValue.getParamValue("3035200610", "8").Split('_')[1];
            }

            decimal BillFund = 0;
            string ChargeItemName = "";
            List<string> chargeItemNameList = new List<string>();

            // Sums BillFund over every row and collects item names. Distinct keeps first-seen
            // order, so rows A 10.50, B 20 and A 5 give ChargeItemName "A,B" and BillFund 35.50.
            // Both totals feed the CompanyID 49 field list.
            for (int k = 0; k < dt.Rows.Count; k++)
            {
                chargeItemNameList.Add(dt.Rows[k]["ChargeItemName"].ToString());
                BillFund += PublicFuction.CNullToDec(dt.Rows[k]["BillFund"].ToString());
            }
            ChargeItemName = string.Join(",", chargeItemNameList.Distinct().ToArray());

            string RemarkTemplate = PublicFuction.CNullToStr(systemParamValue.getParamValue("303534090", "1"));
            if (ChargeSource == "4")
            {
                RemarkTemplate = PublicFuction.CNullToStr(systemParamValue.getParamValue("303534090", "2"));
            }
            string Remark = RemarkTemplate;


            if (PublicFuction.CNullToDec(dt.Rows[0]["UseDegrees"]) > 0 && string.IsNullOrEmpty(dt.Rows[0]["OldBillNum"].ToString()))
            {
                string Info = "上期读数:" + PublicFuction.CNullToDec(dt.Rows[0]["LastReadDegree"]).ToString("0.00") + ",本期读数:" + PublicFuction.CNullToDec(dt.Rows[0]["CurrentReadDegree"]).ToString("0.00") + ",使用度数:" + PublicFuction.CNullToDec(dt.Rows[0]["UseDegrees"]).ToString("0.00");

                Remark = Remark.Replace("[仪表读数]", Info);
            }
            else
            {
                if (Remark.Contains(",[仪表读数]"))
                {
                    Remark = Remark.Replace(",[仪表读数]", "");
                }
                else
                {
                    Remark = Remark.Replace("[仪表读数],", "");
                }
            }

            //计费周期是否隐藏

            if (IsShowCalc(PublicFuction.CNullToStr(dt.Rows[0]["ChargeItem"])) == 1 && !Remark.Contains("[计费周期]"))
            {
                Remark = Remark.Replace("[收费项目]", PublicFuction.CNullToStr(dt.Rows[0]["ChargeItemName"]) + PublicFuction.CNullToStr(dt.Rows[0]["CalcDate"]));
            }
            else
            {
                Remark = Remark.Replace("[收费项目]", PublicFuction.CNullToStr(dt.Rows[0]["ChargeItemName"]));
            }

            Remark = Remark.Replace("[计费周期]", PublicFuction.CNullToStr(dt.Rows[0]["CalcDate"]));
            Remark = Remark.Replace("[单价]", "单价:" + PublicFuction.CNullToStr(dt.Rows[0]["Price"]));
            Remark = Remark.Replace("[面积/用量]", "面积/用量:" + PublicFuction.CNullToDec(dt.Rows[0]["Amount"]).ToString("0.00"));
            Remark = Remark.Replace("[房间计费面积]", "计费面积:" + PublicFuction.CNullToDec(dt.Rows[0]["Amount"]).ToString("0.00"));

            if (!string.IsNullOrEmpty(dt.Rows[0]["OldBillNum"].ToString()))
            {
                Remark = Remark.Replace("[金额]", "【对应正数发票代码:" + dt.Rows[0]["OldBillCode"].ToString() + "号码:" + dt.Rows[0]["OldBillNum"].ToString() + "】");
            }
            else
            {
                Remark = Remark.Replace("[金额]", "金额:" + PublicFuction.CNullToDec(dt.Rows[0]["BillFund"]).ToString("0.00"));
            }

            Remark = Remark.Replace("[房产全称]", PublicFuction.CNullToStr(dt.Rows[0]["HouseName"]));

            string RemarkContent = Remark + ";";

            // RemarkContent takes the first row's Remark column value; CompanyID 43 may replace it
            // below.
            RemarkContent = dt.Rows[0]["Remark"].ToString();

            // For CompanyID 43, a remark containing the text "正数" is kept, and otherwise MeterInfo
            // replaces it. If dt has no MeterInfo column, the DataRow indexer throws
            // ArgumentException and the catch restores the Remark value.
            if (COSystemLib.Ado.SystemCompany.Company.CompanyID == 43)
            {
                try
                {
                    if (RemarkContent.Contains("正数"))
                    {
                        RemarkContent = dt.Rows[0]["Remark"].ToString();
                    }
                    else
                    {
                        RemarkContent = PublicFuction.CNullToStr(dt.Rows[0]["MeterInfo"]);
                    }
                }
                catch
                {
                    RemarkContent = dt.Rows[0]["Remark"].ToString();
                }

            }

            // CreateBill reads this field when saving a successful result, after GetContent has
            // returned.
            RemarkBill = RemarkContent;

            requestEntity.templateInfo.textFields = new List<TextFields>();

            // CompanyID 49 uses a fixed list of field IDs filled from the first row and the totals
            // above. UsedDate is split into year, month and day, and the amount appears both as
            // figures with two decimals and as uppercase money text from MoneyToUpper.
            if (PublicFuction.CNullToInt(COSystemLib.Ado.SystemCompany.Company.CompanyID) == 49)
            {
                requestEntity.templateInfo.textFields.Add(new TextFields() { fieldId = "10341", content = PublicFuction.CNullToDate(dt.Rows[0]["UsedDate"].ToString()).Year.ToString() });
                requestEntity.templateInfo.textFields.Add(new TextFields() { fieldId = "10342", content = PublicFuction.CNullToDate(dt.Rows[0]["UsedDate"].ToString()).Month.ToString() });
                requestEntity.templateInfo.textFields.Add(new TextFields() { fieldId = "10343", content = PublicFuction.CNullToDate(dt.Rows[0]["UsedDate"].ToString()).Day.ToString() });
                requestEntity.templateInfo.textFields.Add(new TextFields() { fieldId = "10344", content = billNum.ToString() });
                requestEntity.templateInfo.textFields.Add(new TextFields() { fieldId = "10345", content = dt.Rows[0]["BillTitle"].ToString() });
                requestEntity.templateInfo.textFields.Add(new TextFields() { fieldId = "10346", content = ChargeItemName });
                requestEntity.templateInfo.textFields.Add(new TextFields() { fieldId = "10347", content = dt.Rows[0]["SquareTypeName"].ToString() });
                requestEntity.templateInfo.textFields.Add(new TextFields() { fieldId = "10348", content = ElecInvoiceReceipt.MoneyToUpper(BillFund.ToString("0.00")) });
                requestEntity.templateInfo.textFields.Add(new TextFields() { fieldId = "10349", content = BillFund.ToString("0.00") });
                requestEntity.templateInfo.textFields.Add(new TextFields() { fieldId = "10350", content = dt.Rows[0]["UserName"].ToString() });
                requestEntity.templateInfo.textFields.Add(new TextFields() { fieldId = "10351", content = RemarkBill });
            }
            else
            {
                // Every other company maps fields through the config table: data row i uses the
                // config rows whose Row equals i. A bill with three rows therefore reads the Row
                // 0, 1 and 2 configs, and rows without a matching Row number add nothing.
                // isremarkone lives outside the loop so the remark field is added once per
                // request, not once per row.
                int isremarkone = 0;
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DataTable dtNuoNuoConfig = null;
                    if (COSystemLib.Ado.SystemCompany.Company.CompanyID == 213)
                    {
                        dtNuoNuoConfig = GetNuonuoConfig(i, PublicFuction.CNullToInt64(paymentIDs));//按row从row开始取字段
                    }
                    else
                    {
                        dtNuoNuoConfig = GetNuonuoConfig(i);
                    }

                    for (int k = 0; k < dtNuoNuoConfig.Rows.Count; k++)
                    {
                        // FieldName names a column of dt; a name absent from dt makes the indexer
                        // throw ArgumentException, which ends the request in CreateBill's catch.
                        // TotalBillFundUp is converted to uppercase money text and added without
                        // the emptiness check applied to ordinary fields.
                        if (dtNuoNuoConfig.Rows[k]["FieldName"].ToString() == "TotalBillFundUp")
                        {
                            requestEntity.templateInfo.textFields.Add(new TextFields() { fieldId = dtNuoNuoConfig.Rows[k]["FieldID"].ToString(), content = ElecInvoiceReceipt.MoneyToUpper(dt.Rows[i][dtNuoNuoConfig.Rows[k]["FieldName"].ToString()].ToString()) });
                        }
                        else
                        {
                            //备注赋值只能赋值一次
                            if (dtNuoNuoConfig.Rows[k]["FieldID"].ToString() == "70109" && COSystemLib.Ado.SystemCompany.Company.CompanyID == 43)
                            {
                                // For CompanyID 43, field 70109 receives RemarkContent instead of
                                // a column value. Only its first occurrence across all rows is
                                // added; later config rows with that ID are skipped.
                                if (isremarkone == 0)
                                {
                                    isremarkone = 1;
                                    requestEntity.templateInfo.textFields.Add(new TextFields() { fieldId = dtNuoNuoConfig.Rows[k]["FieldID"].ToString(), content = RemarkContent });
                                }
                            }
                            else
                            {
                                // Ordinary fields are added only when the column value is
                                // non-empty; DBNull gives an empty string and is skipped.
                                if (!string.IsNullOrEmpty(dt.Rows[i][dtNuoNuoConfig.Rows[k]["FieldName"].ToString()].ToString()))
                                {
                                    requestEntity.templateInfo.textFields.Add(new TextFields() { fieldId = dtNuoNuoConfig.Rows[k]["FieldID"].ToString(), content = dt.Rows[i][dtNuoNuoConfig.Rows[k]["FieldName"].ToString()].ToString() });
                                }
                            }
                        }
                    }
                }
            }

            // Serialised with default Json.NET settings, so properties never assigned here, such
            // as notifyUrl and signatoryEndTime, appear as null.
            return JsonConvert.SerializeObject(requestEntity);
        }
        /// <summary>
        /// Returns 1 when the charge item appears in the comma-separated list in parameter type
        /// 303534050, value 1, and 0 otherwise. The list, wrapped in commas, is the text being
        /// matched and ',item,' is the pattern. For list "12,15", the text "%,12,15,%" matches the
        /// pattern "%,15,%", so item 15 gives 1; item 1 gives 0 because ",1," does not occur.
        /// </summary>
        public int IsShowCalc(string chargeitem)
        {
            int ret = 0;
            string strSql = " select 1 from System_ParamValue with(nolock) where ParamTypeID='303534050' and ParamValueID=1   and '%,'+ParamValue+',%' like '%,' + @ChargeItem + ',%'";
            ParameterList parm = new ParameterList();
            // A null item becomes empty and then matches only when the text holds ",,", for
            // example an empty list or "12,,15".
            parm.addParameter("@ChargeItem", SqlDbType.VarChar, 0, chargeitem ?? "");
            DataTable sys = new DataTable();
            DataSource.Query(strSql, parm, sys);
            if (sys.Rows.Count > 0)
            {
                ret = 1;
            }
            return ret;
        }

        /// <summary>
        /// 电子收据
        /// </summary>
        /// <param name="BillNum">发票号</param>
        /// <param name="BillCode">发票代码</param>
        /// <param name="BillType">发票类型</param>
        /// <param name="AccessCode">Access Code</param>
        /// <param name="IPATH">授权首页</param>
        /// <param name="ChargeSource">1：PC端收费,2：物管助手,3：业主客户端,4：手机扫码</param>
        /// <param name="MobilePhone">抄送短信手机号</param>
        /// <returns></returns>
        public string CreateBill(string BillNum, string BillCode, string BillType, string AccessCode, string AccessTaxNum, string IPATH, string ChargeSource = "1", string BillTitile = "", string MobilePhone = "")
        {
            // Issues one electronic receipt. It loads the bill rows through a configured stored
            // procedure, builds the request with GetContent and sends it through the Nuonuo SDK,
            // and on success saves the returned contract link with RemarkBill. Every return is a
            // JSON object with QueryResult 1 for success or -1 with a Message; exceptions are
            // logged and reported the same way.
            try
            {
                ParameterList parm = new ParameterList();
                parm.addParameter("@BillNum", SqlDbType.VarChar, 0, BillNum);
                parm.addParameter("@BillCode", SqlDbType.VarChar, 0, BillCode);
                parm.addParameter("@BillType", SqlDbType.VarChar, 0, BillType);

                #region 获取票据相关信息                     

                DataTable dt = new DataTable();

                // Row 0 of the config table names the stored procedure, and the first Row 0 entry
                // is used if there are several. CompanyID 49 ignores it and uses a fixed
                // procedure, while every other company gets -1 when no Row 0 entry or no ProcName
                // exists.
                DataTable dtNuoNuoConfig = GetNuonuoConfig(0);

                string procName = "";

                if (COSystemLib.Ado.SystemCompany.Company.CompanyID == 49)
                {
                    procName = "Charge_Bill_DisplayForReceiptNuonuo";
                }
                else
                {
                    if (dtNuoNuoConfig.Rows.Count == 0 || string.IsNullOrEmpty(dtNuoNuoConfig.Rows[0]["ProcName"].ToString()))
                    {
                        return JsonConvert.SerializeObject(new { QueryResult = -1, Message = "存储过程未配置" });
                    }
                    procName = dtNuoNuoConfig.Rows[0]["ProcName"].ToString();
                }

                // The procedure receives bill number, code and type and fills dt with the bill
                // rows; an empty result leads to the final -1 response.
                var ret = DataSource.RunProc(procName, parm, dt);

                #endregion

                if (dt.Rows.Count > 0)
                {
                    // Parameter values 1 and 2 are the same client id and secret used for the
                    // authorization exchange; provider (value 3) and terminalCode (value 21) pass
                    // to the SDK unchanged.
                    string provider = systemParamValue.getParamValue("3035200610", "3");
                    string senId = GetSenId();
                    string accessToken = systemParamValue.getParamValue("3035200610", "1");
                    string accessSecret = systemParamValue.getParamValue("3035200610", "2");
                    string token = "";
                    string refreshToken = "";
                    long precinctID = 0;
                    string taxNum = "";
                    string terminalCode = systemParamValue.getParamValue("3035200610", "21");

                    // GetContent must run before sending. Besides the body, it yields the token
                    // and tax number used for sending and the refresh value and precinct needed
                    // for a retry, and it sets RemarkBill for the save.
                    string content = GetContent(dt, BillNum, AccessCode, AccessTaxNum, IPATH, ChargeSource, MobilePhone, out token, out refreshToken, out precinctID, out taxNum);

                    dbOperationLog.add(string.Format("电子收据，获取content结束，返回值：{0}", content + "_" + taxNum));
                    // The reply is matched as plain text before any parsing; H200 is checked
                    // before 070301, so a body containing both counts as success.
                    string ret_json = NNOpenSDK.sendPostSyncRequest(provider, senId, accessToken, accessSecret, token, taxNum, terminalCode, content);
                    dbOperationLog.add(string.Format("电子收据，SDK返回报文：{0}", ret_json));

                    //发送成功
                    if (ret_json.Contains("H200"))
                    {
                        // Only contractUrl is used from the success reply;
                        // Charge_Bill_SaveElecInvoiceReceipt stores it as BillUrl together with
                        // RemarkBill and the current user.
                        var returnResult = Newtonsoft.Json.JsonConvert.DeserializeObject<ResponseEntity>(ret_json);

                        //显示返回值
                        parm = new ParameterList();
                        parm.addParameter("@BillNum", SqlDbType.VarChar, 0, BillNum);
                        parm.addParameter("@BillCode", SqlDbType.VarChar, 0, BillCode);
                        parm.addParameter("@BillType", SqlDbType.VarChar, 0, BillType);
                        parm.addParameter("@BillUrl", SqlDbType.VarChar, 0, returnResult.result.contractUrl);
                        parm.addParameter("@Remark", SqlDbType.VarChar, 0, RemarkBill);
                        parm.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);

                        dt = new DataTable();
                        ret = DataSource.RunProc("Charge_Bill_SaveElecInvoiceReceipt", parm, dt);
                        return JsonConvert.SerializeObject(new { QueryResult = 1, Message = "" });
                    }
                    else if (ret_json.Contains("070301"))   //token下载更新再推送一次
                    {
                        // 070301 triggers one token refresh through GetTokenByRefresh, using the
                        // stored refresh value and precinct, and then the same content is sent
                        // again with the new token. There is no further retry; a second reply
                        // without H200 leaves this branch and reaches the final -1 response.
                        ret_json = "";
                        token = GetTokenByRefresh(precinctID, refreshToken);
                        ret_json = NNOpenSDK.sendPostSyncRequest(provider, senId, accessToken, accessSecret, token, taxNum, terminalCode, content);

                        if (ret_json.Contains("H200"))
                        {
                            var returnResult = Newtonsoft.Json.JsonConvert.DeserializeObject<ResponseEntity>(ret_json);

                            //显示返回值
                            parm = new ParameterList();
                            parm.addParameter("@BillNum", SqlDbType.VarChar, 0, BillNum);
                            parm.addParameter("@BillCode", SqlDbType.VarChar, 0, BillCode);
                            parm.addParameter("@BillType", SqlDbType.VarChar, 0, BillType);
                            parm.addParameter("@BillUrl", SqlDbType.VarChar, 0, returnResult.result.contractUrl);
                            parm.addParameter("@Remark", SqlDbType.VarChar, 0, RemarkBill);
                            parm.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);

                            dt = new DataTable();
                            ret = DataSource.RunProc("Charge_Bill_SaveElecInvoiceReceipt", parm, dt);
                            return JsonConvert.SerializeObject(new { QueryResult = 1, Message = "" });
                        }
                    }
                    else
                    {

                        // Any other reply is parsed as ResponseErrorEntity and its describe text
                        // becomes the message; a reply that is not JSON throws and is reported by
                        // the catch.
                        var returnErrResult = Newtonsoft.Json.JsonConvert.DeserializeObject<ResponseErrorEntity>(ret_json);

                        return JsonConvert.SerializeObject(new { QueryResult = -1, Message = returnErrResult.describe });
                    }
                }

                // Reached when the procedure returned no rows, or when the resend after a token
                // refresh did not return H200.
                return JsonConvert.SerializeObject(new { QueryResult = -1, Message = "发票不存在" });
            }
            catch (Exception ex)
            {
                dbOperationLog.add(string.Format("电子收据，获取电子收据失败，失败原因：{0}", ex.Message));
                return JsonConvert.SerializeObject(new { QueryResult = -1, Message = ex.Message });
            }
        }
        /// <summary>
        /// 根据APPID获取Token
        /// </summary>
        /// <returns></returns>
        public string getTokenByAppId()
        {
            // Requests a fresh token from the cloud-signing service on every call by posting appId
            // and a millisecond timestamp, then stores token and expiry in parameter values 18 and
            // 19. The value already in slot 18 is returned only when an exception occurs, and a
            // non-200 status returns an empty string, which stampFile treats as failure. Slot 18
            // is also the one UpdateAccessCode writes.
            string Token = systemParamValue.getParamValue("3035200610", "18");

            string TokenExpires = systemParamValue.getParamValue("3035200610", "19");

            // appId comes from parameter type 3035200612, the group whose value 1 holds the
            // service base URL used below and by stampFile.
            string appId = systemParamValue.getParamValue("3035200612", "2");

            try
            {
                //时间戳，1970年1月1日UTC到指定时间的毫秒数		
                DateTime start = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
                DateTime dtExpires = new DateTime();
                if (!string.IsNullOrEmpty(TokenExpires))
                {
                    dtExpires = start.AddMilliseconds(PublicFuction.CNullToInt64(TokenExpires)).ToLocalTime();
                }


                string url = systemParamValue.getParamValue("3035200612", "1");
                url = url + "/mssgApi/CloudSignServer/v1/auth/getTokenByAppId";
                // Floor drops the fractional part, so the timestamp is a whole number of
                // milliseconds; for example, a TotalMilliseconds of 1234.7 is sent as "1234".
                string timestamp = Math.Floor((DateTime.Now - start).TotalMilliseconds).ToString();

                getTokenByAppId mode = new getTokenByAppId();
                mode.timestamp = timestamp;
                mode.appId = appId;

                string postData = Newtonsoft.Json.JsonConvert.SerializeObject(mode);
                dbOperationLog.add(string.Format("数字认证电子收据Token请求，传递JSON：{0}，发送地址{1}", postData, url));
                string res = DoHttpPost.DoPostJson(postData, url);
                dbOperationLog.add(string.Format("数字认证电子收据Token返回，返回JSON：{0}，发送地址{1}", res, url));
                // The reply is read as a loose JObject. A non-JSON reply, or a status-200 reply
                // without a data object, throws and ends in the catch, which returns the
                // previously stored token.
                JObject obj = (JObject)Newtonsoft.Json.JsonConvert.DeserializeObject(res);
                string status = PublicFuction.CNullToStr(obj["status"]);
                //返回错误信息
                if (status == "200")
                {
                    Token = PublicFuction.CNullToStr(obj["data"]["token"]);
                    // Token and expiry are written by two UPDATE statements sent in a single
                    // Execute call, with the values as parameters.
                    StringBuilder sql = new StringBuilder();
                    sql.AppendFormat(" Update System_ParamValue Set ParamValue = @Token WHERE ParamTypeID = '{0}' AND ParamValueID = '{1}'; ", "3035200610", "18");
                    sql.AppendFormat(" Update System_ParamValue Set ParamValue = @Expires WHERE ParamTypeID = '{0}' AND ParamValueID = '{1}'; ", "3035200610", "19");
                    ParameterList parm = new ParameterList();
                    parm.addParameter("@Token", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(obj["data"]["token"]));
                    parm.addParameter("@Expires", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(obj["data"]["expires"]));

                    DataSource.Execute(sql.ToString(), parm);
                }
                else
                {
                    // Any status other than "200" yields an empty token, even when a token was
                    // stored earlier.
                    Token = "";
                }
            }
            catch(Exception ex)
            {
                dbOperationLog.add(string.Format("数字认证电子收据Token失败，失败原因：{0}", ex.Message));
            }
            return Token;
        }

        /// <summary>
        /// 电子收据签章开具
        /// </summary>
        /// <param name="BillNum"></param>
        /// <param name="BillCode"></param>
        /// <param name="BillType"></param>
        /// <returns></returns>
        public string stampFile(string BillNum, string BillCode, string BillType)
        {
            // Produces a sealed PDF receipt through the cloud-signing stampFile API. It resolves
            // the bill id, obtains a token, loads master and detail rows through two stored
            // procedures, and fills a template with five item slots. It then posts the template
            // with seal and QR-code settings, saves the returned PDF under cloudSign\<yyyyMMdd>\
            // beneath the application directory, and records its URL on the bill. Every outcome is
            // returned as JSON with QueryResult 1 or -1.
            try
            {
                //获取票据Id
                #region 
                long ID = 0;
                // Null arguments are passed as empty strings. When several used-bill rows match,
                // the first one returned supplies ID, and an ID of 0 (no row, or a zero id) stops
                // with -1.
                string strSql = " select ID from Bill_BillUsed with(nolock) where BillType = @BillType and BillNum = @BillNum and BillCode = @BillCode ";
                ParameterList queryParm = new ParameterList();
                queryParm.addParameter("@BillType", SqlDbType.VarChar, 0, BillType ?? "");
                queryParm.addParameter("@BillNum", SqlDbType.VarChar, 0, BillNum ?? "");
                queryParm.addParameter("@BillCode", SqlDbType.VarChar, 0, BillCode ?? "");
                DataTable dt = new DataTable();
                DataSource.Query(strSql, queryParm, dt);
                if (dt.Rows.Count > 0)
                {
                    ID = PublicFuction.CNullToInt64(dt.Rows[0][0]);
                }
                if (ID == 0)
                {
                    return JsonConvert.SerializeObject(new { QueryResult = -1, Message = "数字认证电子收据失败，发票号码" + BillNum + "不存在" });
                }
                #endregion

                //根据AppId获取Token
                #region
                string token = getTokenByAppId();
                // getTokenByAppId returns an empty string on a non-200 reply and logs the reply,
                // so this message only points to the log.
                if (token == "")
                {
                    return JsonConvert.SerializeObject(new { QueryResult = -1, Message = "数字认证电子收据Token失败，具体失败原因系统日志进行查询" });
                }
                #endregion

                // Parameter value 3 is the default base64 content sent as fileB64 and value 4 the
                // default seal id; the bill's master row may override both below.
                string url = systemParamValue.getParamValue("3035200612", "1");
                string appId = systemParamValue.getParamValue("3035200612", "2");
                string imgbase64 = systemParamValue.getParamValue("3035200612", "3");
                string sealId = systemParamValue.getParamValue("3035200612", "4");
                string algo = systemParamValue.getParamValue("3035200612", "6");

                url = url + "/mssg2/cloudSign/stampFile";

                ParameterList parm = new ParameterList();
                parm.addParameter("@RowID", SqlDbType.BigInt, 0, ID);
                parm.addParameter("@PrintType", SqlDbType.Int, 0, 1);
                parm.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
                DataTable dtFilter = new DataTable();
                // The master procedure returns the bill header as its first row: customer,
                // numbers, totals, seal settings and QR content. Print type 1 and the current user
                // are passed as well.
                DataSource.RunProc("Charge_Bill_GetUsedMasterForAll", parm, dtFilter);

                //判读明细笔数
                ParameterList parm1 = new ParameterList();
                parm1.addParameter("@BillUsedID", SqlDbType.BigInt, 0, ID);
                parm1.addParameter("@PrintType", SqlDbType.Int, 0, 1);             
                DataTable dtDetail = new DataTable();
                // The detail procedure returns one row per charge item; their count decides
                // whether the template's five item slots are enough.
                DataSource.RunProc("Charge_Bill_DisplayForAll", parm1, dtDetail);

                // Both results must have rows; otherwise the bill is reported as having no detail
                // data.
                if (dtFilter.Rows.Count > 0 && dtDetail.Rows.Count > 0)
                {
                    // More than five detail rows are rejected because root has only the fields
                    // chargeItemName1 to chargeItemName5 and their companions; exactly five fill
                    // every slot.
                    if (dtDetail.Rows.Count > 5)
                    {
                        return JsonConvert.SerializeObject(new { QueryResult = -1, Message = "该票据类型不支持同时开具5个收费项目以上缴款，请重新选择笔数" });
                    }
                    //印章编号
                    if (PublicFuction.CNullToStr(dtFilter.Rows[0]["AppDepartment"])=="")
                    {
                        return JsonConvert.SerializeObject(new { QueryResult = -1, Message = "税号设置-印章编号未设置（部门门店）"});
                    }
                    // A non-empty KprAccount2 on the master row replaces the default content from
                    // parameter value 3. AppDepartment always replaces the default seal id, which
                    // is why an empty AppDepartment is rejected above.
                    if (PublicFuction.CNullToStr(dtFilter.Rows[0]["KprAccount2"]) !="")
                    {
                        imgbase64 = PublicFuction.CNullToStr(dtFilter.Rows[0]["KprAccount2"]);
                    }
                    sealId = PublicFuction.CNullToStr(dtFilter.Rows[0]["AppDepartment"]);


                    // The QR code content comes from the master row; size, page and margins are
                    // fixed values sent as strings.
                    codeBar codeBar = new codeBar();
                    codeBar.context = PublicFuction.CNullToStr(dtFilter.Rows[0]["发票二维码"]);
                    codeBar.barcodeWidth = "27";
                    codeBar.barcodeHeight = "27";
                    codeBar.page = "1";
                    codeBar.bottom = "169";
                    codeBar.top = "180";
                    codeBar.left = "115";
                    codeBar.right = "115";

                    offset offset = new offset();
                    offset.x = "3.0";
                    offset.y = "3.0";

                    // The rectangle rule and its offset make up the seal's ruleInfo below; like
                    // the QR settings, they are the same for every bill.
                    rectangleRule rectangleRule = new rectangleRule();
                    rectangleRule.page = "0";
                    rectangleRule.bottom = "300.0";
                    rectangleRule.top = "15.0";
                    rectangleRule.left = "300.0";
                    rectangleRule.right = "25.0";
                    rectangleRule.moveType = "CENTER";
                    rectangleRule.offset = offset;

                    ruleInfo ruleInfo = new ruleInfo();
                    ruleInfo.version = "1.0";
                    ruleInfo.ruleType = "RECTANGLE";
                    ruleInfo.rectangleRule = rectangleRule;


                    sealInfo sealInfo = new sealInfo();
                    sealInfo.sealId = sealId;
                    // Only sealId varies per bill; the algorithm is a fixed string.
                    sealInfo.algo = "SM3withSM2";

                    seal seal = new seal();
                    seal.sealInfo = sealInfo;
                    seal.ruleInfo = ruleInfo;

                    // root mirrors the template's variables; every item slot is first set to an
                    // empty string, so unused slots carry "".
                    root rt = new root();
                    rt.companyName = PublicFuction.CNullToStr(dtFilter.Rows[0]["CompanyName"]);
                    rt.customerName = PublicFuction.CNullToStr(dtFilter.Rows[0]["付款户名"]);
                    rt.billNum = PublicFuction.CNullToStr(dtFilter.Rows[0]["票据号码"]);
                    rt.billCode = PublicFuction.CNullToStr(dtFilter.Rows[0]["发票代码"]);
                    rt.houseName = PublicFuction.CNullToStr(dtFilter.Rows[0]["房号车位号"]);
                    rt.usedDate = PublicFuction.CNullToStr(dtFilter.Rows[0]["开票日期"]);
                    rt.BillFund = PublicFuction.CNullToStr(dtFilter.Rows[0]["合计人民币小写"]);
                    // MoneyToUpper receives the lowercase total exactly as the master row formats
                    // it.
                    rt.BillFundToUpper = ElecInvoiceReceipt.MoneyToUpper(rt.BillFund);
                    rt.squareTypeName = PublicFuction.CNullToStr(dtFilter.Rows[0]["付款方式"]);
                    rt.remark = PublicFuction.CNullToStr(dtFilter.Rows[0]["备注"]);
                    rt.UserName = PublicFuction.CNullToStr(dtFilter.Rows[0]["开票人"]);
                    rt.chargeItemName1 = "";
                    rt.calcDate1 = "";
                    rt.amount1 = "";
                    rt.price1 = "";
                    rt.chargePaid1 = "";
                    rt.chargeItemName2 = "";
                    rt.calcDate2 = "";
                    rt.amount2 = "";
                    rt.price2 = "";
                    rt.chargePaid2 = "";
                    rt.chargeItemName3 = "";
                    rt.calcDate3 = "";
                    rt.amount3 = "";
                    rt.price3 = "";
                    rt.chargePaid3 = "";
                    rt.chargeItemName4 = "";
                    rt.calcDate4 = "";
                    rt.amount4 = "";
                    rt.price4 = "";
                    rt.chargePaid4 = "";
                    rt.chargeItemName5 = "";
                    rt.calcDate5 = "";
                    rt.amount5 = "";
                    rt.price5 = "";
                    rt.chargePaid5 = "";
                    // Detail row i fills slot i+1. For three rows, slots 1 to 3 get item, period,
                    // area, price and amount, and slots 4 and 5 stay empty.
                    for (int i = 0; i < dtDetail.Rows.Count; i++)
                    {
                        if (i == 0)
                        {
                            rt.chargeItemName1 = PublicFuction.CNullToStr(dtDetail.Rows[i]["收费项目"]);
                            rt.calcDate1 = PublicFuction.CNullToStr(dtDetail.Rows[i]["计费周期"]);
                            rt.amount1 = PublicFuction.CNullToStr(dtDetail.Rows[i]["面积"]);
                            rt.price1 = PublicFuction.CNullToStr(dtDetail.Rows[i]["单价"]);
                            rt.chargePaid1 = PublicFuction.CNullToStr(dtDetail.Rows[i]["金额"]);
                        }
                        if (i == 1)
                        {
                            rt.chargeItemName2 = PublicFuction.CNullToStr(dtDetail.Rows[i]["收费项目"]);
                            rt.calcDate2 = PublicFuction.CNullToStr(dtDetail.Rows[i]["计费周期"]);
                            rt.amount2 = PublicFuction.CNullToStr(dtDetail.Rows[i]["面积"]);
                            rt.price2 = PublicFuction.CNullToStr(dtDetail.Rows[i]["单价"]);
                            rt.chargePaid2 = PublicFuction.CNullToStr(dtDetail.Rows[i]["金额"]);
                        }
                        if (i == 2)
                        {
                            rt.chargeItemName3 = PublicFuction.CNullToStr(dtDetail.Rows[i]["收费项目"]);
                            rt.calcDate3 = PublicFuction.CNullToStr(dtDetail.Rows[i]["计费周期"]);
                            rt.amount3 = PublicFuction.CNullToStr(dtDetail.Rows[i]["面积"]);
                            rt.price3 = PublicFuction.CNullToStr(dtDetail.Rows[i]["单价"]);
                            rt.chargePaid3 = PublicFuction.CNullToStr(dtDetail.Rows[i]["金额"]);
                        }
                        if (i == 3)
                        {
                            rt.chargeItemName4 = PublicFuction.CNullToStr(dtDetail.Rows[i]["收费项目"]);
                            rt.calcDate4 = PublicFuction.CNullToStr(dtDetail.Rows[i]["计费周期"]);
                            rt.amount4 = PublicFuction.CNullToStr(dtDetail.Rows[i]["面积"]);
                            rt.price4 = PublicFuction.CNullToStr(dtDetail.Rows[i]["单价"]);
                            rt.chargePaid4 = PublicFuction.CNullToStr(dtDetail.Rows[i]["金额"]);
                        }
                        if (i == 4)
                        {
                            rt.chargeItemName5 = PublicFuction.CNullToStr(dtDetail.Rows[i]["收费项目"]);
                            rt.calcDate5 = PublicFuction.CNullToStr(dtDetail.Rows[i]["计费周期"]);
                            rt.amount5 = PublicFuction.CNullToStr(dtDetail.Rows[i]["面积"]);
                            rt.price5 = PublicFuction.CNullToStr(dtDetail.Rows[i]["单价"]);
                            rt.chargePaid5 = PublicFuction.CNullToStr(dtDetail.Rows[i]["金额"]);
                        }
                    }

                    // templateData is assembled by hand as {"root":{...}}, with each value escaped
                    // by JsonText. It is then assigned as a string to file.templateData, so the
                    // final request carries it as an escaped JSON string inside the outer JSON
                    // rather than as a nested object.
                    string templateData = "{"
                       + "\"root\":{"
                       + "\"companyName\":\"" + JsonText(rt.companyName) + "\","
                       + "\"customerName\":\"" + JsonText(rt.customerName) + "\","
                       + "\"billNum\":\"" + JsonText(rt.billNum) + "\","
                       + "\"billCode\":\"" + JsonText(rt.billCode) + "\","
                       + "\"houseName\":\"" + JsonText(rt.houseName) + "\","
                       + "\"usedDate\":\"" + JsonText(rt.usedDate) + "\","
                       + "\"chargeItemName1\":\"" + JsonText(rt.chargeItemName1) + "\","
                       + "\"calcDate1\":\"" + JsonText(rt.calcDate1) + "\","
                       + "\"amount1\":\"" + JsonText(rt.amount1) + "\","
                       + "\"price1\":\"" + JsonText(rt.price1) + "\","
                       + "\"chargePaid1\":\"" + JsonText(rt.chargePaid1) + "\","
                       + "\"chargeItemName2\":\"" + JsonText(rt.chargeItemName2) + "\","
                       + "\"calcDate2\":\"" + JsonText(rt.calcDate2) + "\","
                       + "\"amount2\":\"" + JsonText(rt.amount2) + "\","
                       + "\"price2\":\"" + JsonText(rt.price2) + "\","
                       + "\"chargePaid2\":\"" + JsonText(rt.chargePaid2) + "\","
                       + "\"chargeItemName3\":\"" + JsonText(rt.chargeItemName3) + "\","
                       + "\"calcDate3\":\"" + JsonText(rt.calcDate3) + "\","
                       + "\"amount3\":\"" + JsonText(rt.amount3) + "\","
                       + "\"price3\":\"" + JsonText(rt.price3) + "\","
                       + "\"chargePaid3\":\"" + JsonText(rt.chargePaid3) + "\","
                       + "\"chargeItemName4\":\"" + JsonText(rt.chargeItemName4) + "\","
                       + "\"calcDate4\":\"" + JsonText(rt.calcDate4) + "\","
                       + "\"amount4\":\"" + JsonText(rt.amount4) + "\","
                       + "\"price4\":\"" + JsonText(rt.price4) + "\","
                       + "\"chargePaid4\":\"" + JsonText(rt.chargePaid4) + "\","
                       + "\"chargeItemName5\":\"" + JsonText(rt.chargeItemName5) + "\","
                       + "\"calcDate5\":\"" + JsonText(rt.calcDate5) + "\","
                       + "\"amount5\":\"" + JsonText(rt.amount5) + "\","
                       + "\"price5\":\"" + JsonText(rt.price5) + "\","
                       + "\"chargePaid5\":\"" + JsonText(rt.chargePaid5) + "\","
                       + "\"BillFundToUpper\":\"" + JsonText(rt.BillFundToUpper) + "\","
                       + "\"BillFund\":\"" + JsonText(rt.BillFund) + "\","
                       + "\"squareTypeName\":\"" + JsonText(rt.squareTypeName) + "\","
                       + "\"remark\":\"" + JsonText(rt.remark) + "\","
                       + "\"UserName\":\"" + JsonText(rt.UserName) + "\""
                       + "}" + "}";


                    //接收数据
                    file file = new file();
                    // The file block pairs the base64 content in fileB64 with templateData; title
                    // and description are fixed labels.
                    file.title = "电子收据签章";
                    file.fileSource = "TEMPLATE";
                    file.fileB64 = imgbase64;
                    file.fileType = "PDF";
                    file.templateData = templateData;
                    file.fileDesc = "模板签章";

                    // The request combines the token from getTokenByAppId, appId, the file block,
                    // the seal with its placement rule, and the QR code settings.
                    stampFile mod = new stampFile();
                    mod.token = token;
                    mod.appId = appId;
                    mod.file = file;
                    mod.seal = seal;
                    mod.codeBar = codeBar;

                    string postData = Newtonsoft.Json.JsonConvert.SerializeObject(mod);

                    dbOperationLog.add(string.Format("数字认证电子收据签章请求，传递JSON：{0}，发送地址{1}", postData, url));

                    string res = DoHttpPost.DoPostJson(postData, url);

                    dbOperationLog.add(string.Format("数字认证电子收据签章返回，返回JSON：{0}，发送地址{1}", res, url));


                    JObject obj = (JObject)Newtonsoft.Json.JsonConvert.DeserializeObject(res);
                    // Only status "200" counts as success; any other status returns the service's
                    // message field, and a non-JSON reply throws and is reported by the catch.
                    string status = PublicFuction.CNullToStr(obj["status"]);
                    //返回错误信息
                    if (status == "200")
                    {
                        // The sealed PDF comes back as base64 in data.file.fileB64 and is decoded
                        // before writing; invalid base64 throws FormatException, which the catch
                        // reports.
                        string fileB64 = PublicFuction.CNullToStr(obj["data"]["file"]["fileB64"]);
                        //往图片库存文件，反馈文件的路径
                        string path = DateTime.Now.ToString("yyyyMMdd");
                        // Output goes to cloudSign\<yyyyMMdd>\ under the application base
                        // directory, one folder per day, created on first use. The URL below uses
                        // the same cloudSign/<yyyyMMdd>/ path relative to the host.
                        string strPath = System.AppDomain.CurrentDomain.BaseDirectory + @"cloudSign\" + path + @"\";
                        if (!Directory.Exists(strPath))
                        {
                            Directory.CreateDirectory(strPath);
                        }
                        ///定义文件名
                        string fileName = BillNum + "_" + System.DateTime.Now.Ticks + ".pdf";
                        // Names combine bill number and DateTime.Now.Ticks, as
                        // <BillNum>_<ticks>.pdf, so stamping one bill again creates a separate
                        // PDF. FileMode.CreateNew throws IOException if the name already exists.
                        string filePath = strPath + fileName;

                        //根据返回的数据生成二进制数组，并保存到本地文件
                        byte[] byteArray = Convert.FromBase64String(fileB64);
                        FileStream fs = new FileStream(filePath, FileMode.CreateNew);
                        BinaryWriter bw = new BinaryWriter(fs);
                        bw.Write(byteArray, 0, byteArray.Length);
                        // Closing the BinaryWriter also closes the FileStream it wraps.
                        bw.Close();

                        //文件访问地址
                        string schema = HttpContext.Current.Request.Url.Scheme;
                        string host = HttpContext.Current.Request.Url.Host;
                        string Part = HttpContext.Current.Request.Url.Port.ToString();

                        string billUrl = schema + "://" + host + ":" + Part + "/cloudSign/" + path + "/" + fileName;

                        //显示返回值
                        ParameterList p = new ParameterList();
                        p.addParameter("@ID", SqlDbType.BigInt, 0, ID);
                        p.addParameter("@BillUrl", SqlDbType.VarChar, 0, billUrl);

                        // The same URL is stored as both the JPG and the PDF link of the used-bill
                        // row.
                        DataSource.Execute(" update Bill_BillUsed set BillJPGUrl=@BillUrl,BillPDFUrl=@BillUrl where ID=@ID ", p);

                        return JsonConvert.SerializeObject(new { QueryResult = 1, Message = "" });

                    }
                    else
                    {
                        return JsonConvert.SerializeObject(new { QueryResult = -1, Message = string.Format("数字认证电子收据签章失败，失败原因：{0}", PublicFuction.CNullToStr(obj["message"])) });
                    }
                }
                else
                {
                    return JsonConvert.SerializeObject(new { QueryResult = -1, Message = "数字认证电子收据失败，发票号码" + BillNum + "没有明细数据" });
                }
            }
            catch (Exception ex)
            {
                dbOperationLog.add(string.Format("数字认证电子收据签章失败，失败原因：{0}", ex.Message));
                return JsonConvert.SerializeObject(new { QueryResult = -1, Message = string.Format("数字认证电子收据签章失败，失败原因：{0}", ex.Message) });
            }

        }


        /// <summary>
        /// paymentID取k3接口设置税号
        /// </summary>
        /// <param name="paymentIDs"></param>
        /// <returns></returns>
        public string GetConfigPaymentID(string paymentIDs, int Flag)
        {
            // Looks up, for a comma-separated list of record ids, the Wygl_Charge_K3Interface
            // attribute with scope 156 keyed by the record's PrecinctID. It returns the first
            // value found, or "0" when no row matches. Flag 2 and 3 choose their own tables, and 1
            // or any other value uses Wygl_Charge_ChargePayment.
            string tablename = "Wygl_Charge_ChargePayment";

            if (Flag == 1)
            {
                tablename = "Wygl_Charge_ChargePayment";
            }
            else if (Flag == 2)
            {
                tablename = "Wygl_Charge_PrePaymentDetail";
            }
            else if (Flag == 3)
            {
                tablename = "Wygl_Charge_ChargeDepositDetail";
            }

            string taxNo = "0";
            StringBuilder sql = new StringBuilder();
            // The table name comes from three fixed strings, while the id list goes in as a
            // parameter and is split by dbo.f_splitstr. AttributeKey is compared with PrecinctID
            // converted to text, and the left join keeps records without an attribute row, whose
            // value comes back as NULL.
            sql.AppendLine("SELECT TOP 1 K156.AttributeValue FROM dbo." + tablename + " a WITH(NOLOCK) " +
               " left join Wygl_Charge_K3Interface K156 WITH(NOLOCK) on K156.AttributeScope=156 and K156.AttributeKey=convert(VARCHAR(100),a.PrecinctID) WHERE a.ID IN(Select F1 From dbo.f_splitstr(@PaymentIDs,','))");
            ParameterList parm = new ParameterList();
            parm.addParameter("@PaymentIDs", SqlDbType.VarChar, 0, paymentIDs ?? "");
            DataTable dt = new DataTable();
            DataSource.Query(sql.ToString(), parm, dt);
            if (dt.Rows.Count > 0)
            {
                // CNullToStr converts the database value; "0" remains only when the query returns
                // no rows.
                taxNo = PublicFuction.CNullToStr(dt.Rows[0][0]);
            }
            return taxNo;
        }

        /// <summary>
        /// JsonConvert.ToString returns the value as a quoted, escaped JSON string literal, and
        /// Substring strips its first and last characters, the quotes. Example: the text a"b
        /// becomes "a\"b" and then a\"b, ready to sit between the quotes stampFile writes around
        /// it; null is treated as an empty string.
        /// </summary>
        private static string JsonText(string value)
        {
            // Escapes the value for use inside a JSON string literal, without the surrounding quotes.
            string quoted = JsonConvert.ToString(value ?? "");
            return quoted.Substring(1, quoted.Length - 2);
        }

        /// <summary>
        /// Replaces every occurrence of secret in text with ***, so with secret s3 the text
        /// "client_secret=s3&amp;x=1" becomes "client_secret=***&amp;x=1". An empty or null secret
        /// returns the text unchanged, which also avoids the ArgumentException string.Replace
        /// throws for an empty old value; a null text is returned as null.
        /// </summary>
        private static string MaskSecret(string text, string secret)
        {
            return string.IsNullOrEmpty(secret) || text == null ? text : text.Replace(secret, "***");
        }


        #region 参数
        /// <summary>
        /// Static and shared by every instance; all log entries written by this class go through
        /// it.
        /// </summary>
        private static COSystemLib.Ado.SystemOperationLog dbOperationLog = new SystemOperationLog();
        /// <summary>
        /// Static helper that GetContent uses to resolve the tax setting (token, refresh value,
        /// precinct, tax number, user name and charter id) for a bill.
        /// </summary>
        private static PublicTools t = new PublicTools();
        /// <summary>
        /// Reads parameter values by type and value id; this class also updates some of the same
        /// entries directly in System_ParamValue.
        /// </summary>
        private SystemParamValue systemParamValue = new SystemParamValue();
        /// <summary>
        /// Set by GetContent and read by CreateBill when saving; it holds the remark from the last
        /// GetContent call on this instance.
        /// </summary>
        public string RemarkBill = "";

        #endregion
        #region 获取电子收据实体类
        /// <summary>
        /// 模板数据对象
        /// </summary>
        public class RequestEntity
        {
            /// <summary>
            /// 模板信息
            /// </summary>
            public TemplateInfo templateInfo { get; set; }

            /// <summary>
            /// 订单合同信息
            /// </summary>
            public ContractInfo contractInfo { get; set; }
        }

        /// <summary>
        /// 模板信息对象
        /// </summary>
        public class TemplateInfo
        {
            /// <summary>
            /// 模板 ID
            /// </summary>
            public string templateId { get; set; }

            /// <summary>
            /// 模板版本
            /// </summary>
            public string version { get; set; }

            /// <summary>
            /// 模板字段集
            /// </summary>
            public List<TextFields> textFields { get; set; }
        }

        /// <summary>
        /// 订单合同信息
        /// </summary>
        public class ContractInfo
        {
            /// <summary>
            /// 合同名称
            /// </summary>
            public string contractName { get; set; }

            /// <summary>
            /// 业务方唯一流水号 合同订单号
            /// </summary>
            public string orderNo { get; set; }

            /// <summary>
            /// 合同状态查询接口地址
            /// </summary>
            public string notifyUrl { get; set; }

            /// <summary>
            /// 消息推送开关	数组，取”SMS”和”EMAIL”。
            /// 1. [] 情况同4；
            /// 2. [“SMS”] 业务人员收到签约短信。
            /// 3. [“EMAIL”] 业务人员收到签署邮件。
            /// 4. [“EMAIL”,“SMS”] 业务人员收到签约短信及邮件。
            /// </summary>
            public string[] msgPushSetting { get; set; }

            /// <summary>
            /// 合同签约截止时间
            /// </summary> 
            public string signatoryEndTime { get; set; }

            /// <summary>
            /// 合同发起方
            /// </summary>
            public Originator originator { get; set; }

            /// <summary>
            /// 合同抄送人
            /// </summary>
            public List<CarbonCopies> carbonCopies { get; set; }

            /// <summary>
            /// 认证信息查看模式
            /// </summary>
            public string certifyViewType { get; set; }

        }

        /// <summary>
        /// 发起方参数对象
        /// </summary>
        public class Originator
        {
            /// <summary>
            /// 合同发起方的电话号码
            /// </summary>
            public string originatorPhone { get; set; }

            /// <summary>
            /// 合同发起方是否需要签约 // 0：表示合同发起方不需要签约  1：合同发起方需要签约    2：预签
            /// </summary>
            public string signFlag { get; set; }

            /// <summary>
            /// 合同发起方印章信息
            /// </summary>
            public List<SignatoryList> signatoryList { get; set; }

        }

        /// <summary>
        ///  合同签约方
        /// </summary>
        public class SignatoryList
        {
            /// <summary>
            /// 签章 X 轴绝对坐标
            /// </summary>
            public string signatoryCoordinateX { get; set; }

            /// <summary>
            ///  签章 Y 轴绝对坐标
            /// </summary>
            public string signatoryCoordinateY { get; set; }

            /// <summary>
            ///  发起方印章，传空，系统默认，传值，系统自动识别
            /// 例如：印章编码：432927172288675
            /// </summary>
            public string charterId { get; set; }

            /// <summary>
            ///  签章位置所在的页码
            ///  数字或数组类型。签章所在页码，传 0 为所有页均签章，若为数 组类型可以设置多页签章[1,2,3] ；
            /// </summary>
            public List<int> signatoryPageList { get; set; }
        }

        /// <summary>
        /// 合同抄送人
        /// </summary>
        public class CarbonCopies
        {
            /// <summary>
            /// 抄送类型  1：线上接收副本  非 1 代表线下接收副本
            /// </summary>
            public string ccType { get; set; }

            /// <summary>
            /// 抄送人姓名，ccType 选择 1 时，必填
            /// </summary>
            public string ccUserName { get; set; }

            /// <summary>
            /// 抄送人手机号，ccType 选择 1 时，必填
            /// </summary>
            public string ccUserPhone { get; set; }

            /// <summary>
            /// 企业名称
            /// </summary>
            public string ccUserEnterpriseName { get; set; }

            /// <summary>
            /// 企业编码
            /// </summary>
            public string ccUserEnterpriseNum { get; set; }
        }

        /// <summary>
        /// 模板字段
        /// </summary>
        public class TextFields
        {
            /// <summary>
            /// 模板字段集 ID
            /// </summary>
            public string fieldId { get; set; }

            /// <summary>
            /// 模板内容
            /// </summary>
            public string content { get; set; }
        }
        #endregion
        #region 开具电子收据实体类
        /// <summary>
        /// 响应报文
        /// </summary>
        public class ResponseEntity
        {
            /// <summary>
            /// 返回码
            /// </summary>
            public string code { get; set; }

            /// <summary>
            /// 返回描述
            /// </summary>
            public string describe { get; set; }

            /// <summary>
            /// 返回结果
            /// </summary>
            public Result result { get; set; }

        }
        /// <summary>
        /// Same shape as ResponseEntity but with result as a string; CreateBill uses it only for
        /// replies without H200 or 070301 and reads just describe.
        /// </summary>
        public class ResponseErrorEntity
        {
            /// <summary>
            /// 返回码
            /// </summary>
            public string code { get; set; }

            /// <summary>
            /// 返回描述
            /// </summary>
            public string describe { get; set; }

            /// <summary>
            /// 返回结果
            /// </summary>
            public string result { get; set; }

        }

        /// <summary>
        /// Success payload nested in ResponseEntity; CreateBill stores its contractUrl as the bill
        /// URL.
        /// </summary>
        public class Result
        {
            /// <summary>
            /// 合同订单编号
            /// </summary>
            public string contractNo { get; set; }

            /// <summary>
            /// 合同查看连接
            /// </summary>
            public string contractUrl { get; set; }
        }

        /// <summary>
        /// Token reply of the authorization-code exchange in GetToken; property names match the
        /// JSON keys of the reply.
        /// </summary>
        public class AuthToken
        {
            public string access_token { get; set; }
            public string expires_in { get; set; }
            public string refresh_token { get; set; }

            /// <summary>
            /// userId is appended after an underscore in the stored refresh value, and
            /// GetTokenByRefresh later sends it as client_id.
            /// </summary>
            public string userId { get; set; }

            public string oauthUser { get; set; }

        }
        /// <summary>
        /// Refresh reply; it has no userId, so GetTokenByRefresh carries the suffix over from the
        /// old stored value.
        /// </summary>
        public class RefreshAuthToken
        {
            public string access_token { get; set; }
            public string expires_in { get; set; }
            public string refresh_token { get; set; }


        }
        /// <summary>
        /// Error reply shape for both token calls; error and error_description are joined with |
        /// before being returned to the caller.
        /// </summary>
        public class ErrorMsg
        {
            public string error { get; set; }
            public string error_description { get; set; }
        }
        #endregion
    }
}
