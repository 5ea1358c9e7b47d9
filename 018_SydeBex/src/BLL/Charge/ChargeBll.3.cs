/*
 * Reconciles and starts payments with three external gateways, and records confirmed payments
 * through ChargeDao.AlipayCharge. ZXBankNotifyRedirect and YouCuNotifyRedirect are batch jobs.
 * Each reads pending order numbers from the YouCuRedirectLog table, queries its gateway for every
 * order, and posts confirmed payments. Each then updates the row's runTimes, dBId and returnMsg,
 * which decides whether later runs pick the row up again. YouCuQRQWParseQr requests a QR payment
 * and inserts the log row those jobs read; EsayPayParseQr submits a scan payment and, while the
 * result is pending, polls through HttpPostYs. Gateway settings come from SystemParamValue groups
 * "30350209", "30350208" and "3035151099".
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Configuration;
using System.Data.SqlClient;
using COSystemLib;
using COSystemLib.Base;
using COSystemLib.Ado;
using COSystemLib.Log;
using WyglClass.Charge;
using System.Text;
using Newtonsoft.Json;
using SydeBex.Entity.Charge;
using System.IO;
using System.IO.Compression;
using Newtonsoft.Json.Linq;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using Org.BouncyCastle.Asn1.Cms;

namespace SydeBex.BLL.Charge
{
    /// <summary>
    /// 物业相关业务类
    /// </summary>
    public partial class ChargeBll
    {
        #region 中信聚合主扫_单笔订单查询(补单)
        /// <summary>
        /// 中信聚合主扫_单笔订单查询(补单)
        /// </summary>
        public void ZXBankNotifyRedirect()
        {
            // Settings come from parameter group "30350209". Index 1 is the endpoint, 2 and 3 are
            // the key values given to the SM2 helper, and 4 and 5 are appended to the signed text.
            // A row is selected while runTimes is below 10 and dBId is 0. Every handled row ends
            // either with runTimes set to 10 (closed) or with runTimes incremented and dBId reset
            // to 0 (retry). It keeps being picked up until runTimes reaches 10.
            string httpUrl = PublicFuction.CNullToStr(new SystemParamValue().getParamValue("30350209", "1"));
            string ZX_Prikey = PublicFuction.CNullToStr(new SystemParamValue().getParamValue("30350209", "2"));
            string ZX_Pubkey = PublicFuction.CNullToStr(new SystemParamValue().getParamValue("30350209", "3"));
            string channelId = PublicFuction.CNullToStr(new SystemParamValue().getParamValue("30350209", "4"));
            string platFormId = PublicFuction.CNullToStr(new SystemParamValue().getParamValue("30350209", "5"));
            string sql = "select orderNo,channelId from YouCuRedirectLog with(nolock) where runTimes<10 and dBId=0";
            DataTable dt = new DataTable();
            // The setting holds an encrypted connection string that PublicFuction.Decrypt turns
            // into a usable one. This single connection object serves both the select and the
            // per-row claim update below.
            String connectionString = System.Configuration.ConfigurationSettings.AppSettings["ConnectionString"].ToString();
            ResponseData r = new ResponseData();
            String DataBase = PublicFuction.Decrypt(connectionString);
            SqlConnection cnt = new SqlConnection(DataBase);
            r.NWRecordCount = COSystemLib.DataSource.Query(cnt, sql, null, dt);
            ILogger log = new DBLogger();
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // The row's orderNo is sent to the gateway as merchantTransNo, and its
                    // channelId column is sent as companyId.
                    string logid = PublicFuction.CNullToStr(dt.Rows[i]["orderNo"]);
                    string CBSCOM_ID = PublicFuction.CNullToStr(dt.Rows[i]["channelId"]);
                    ParameterList claim = new ParameterList();
                    claim.addParameter("@orderNo", SqlDbType.VarChar, 100, logid);
                    // Setting dBId to 1 before the gateway call claims the row: the select above
                    // requires dBId=0, so a run that starts meanwhile skips it. Every retry path
                    // below sets dBId back to 0 to release the claim, while the closing paths
                    // leave it at 1.
                    COSystemLib.DataSource.Execute(cnt, "update YouCuRedirectLog set dBId=1  where runTimes<10 and dBId=0 and orderNo=@orderNo", claim);
                    if (CBSCOM_ID != "")
                    {
                        // Exceptions are caught per order, so one failing order is recorded as a
                        // retry and the loop moves on to the next row.
                        try
                        {
                        #region 查询值接口
                        //明文JSON串
                        string enJsonStr = "{\"merchantTransNo\":\"" + logid + "\"," +
                            "\"companyId\":\"" + CBSCOM_ID + "\"}";


                        //初始化中信公钥，中信私钥，加密方式不加密,签名方式SM2 withSm3
                        CryptoHelper.SM2CryptoUtil sm2util = new CryptoHelper.SM2CryptoUtil(ZX_Pubkey, ZX_Prikey, CryptoHelper.SM2CryptoUtil.Mode.Plain, false);
                        // The Encrypt3 output becomes bizContent. The signature covers the plain
                        // JSON followed directly by channelId and platFormId, with no separators,
                        // so the gateway must rebuild exactly that concatenation to verify it.
                        string encryptStr = sm2util.Encrypt3(enJsonStr);
                        //签名密钥由  明文+一码通appkey+支付中心平台密钥
                        string signStr = enJsonStr + channelId + platFormId;
                        string signResu = sm2util.Sign3(signStr, null);

                        // The envelope is assembled by string concatenation with transCode
                        // XSC00003. The timestamp separates hours, minutes and seconds with dots
                        // (HH.mm.ss), not colons.
                        string sendJson = "{\"transCode\":\"XSC00003\"," +
                       "\"timeStamp\":\"" + DateTime.Now.ToString("yyyy-MM-dd HH.mm.ss") + "\"," +
                       "\"sign\":\"" + signResu + "\"," +
                       "\"bizContent\":\"" + encryptStr + "\"}";
                        log.LogMessage("中信订单查询请求：" + sendJson);
                        // The reply must be a JSON object. Any other reply makes the parse or the
                        // JObject cast throw, and the catch below then counts a retry.
                        var resu = DoHttpPost.DoPostJson(sendJson, httpUrl);
                        log.LogMessage("中信订单查询返回：" + resu);
                        JObject jo = (JObject)JsonConvert.DeserializeObject(resu);
                        string msg = "";
                        string editSql = "";
                        ParameterList editParams = null;
                        // Only retCode "AAAAAAA" counts as an answered query. Any other code
                        // stores the raw reply and releases the row for another attempt.
                        if (PublicFuction.CNullToStr(jo["retCode"]) == "AAAAAAA")//成功
                        {
                            // retContent is decrypted with the same helper instance. Its
                            // orderStatus then chooses the outcome: SUCCESS posts the payment,
                            // FAIL closes the row without posting, and any other status is a
                            // retry.
                            string resuJo = sm2util.Decrypt3(PublicFuction.CNullToStr(jo["retContent"]));
                            JObject retData = (JObject)JsonConvert.DeserializeObject(resuJo);

                            if (PublicFuction.CNullToStr(retData["orderStatus"]) == "SUCCESS")
                            {
                                string transferNo = PublicFuction.CNullToStr(retData["merchantTransNo"]);
                                string state = "0";
                                string liqOrderCode = PublicFuction.CNullToStr(retData["orderNo"]);
                                string return_code = "TRADE_SUCCESS";
                                //如果是单数据库，查询业主项目表的数据库ID
                                int IsUsingDBAccess = GetIsUsingDBAccess();
                                //调用接口入库
                                string OwnId = "";
                                // The settlement type passed to AlipayCharge depends on payType:
                                // "0001" gives "99", "0002" gives "101", and anything else,
                                // including a missing payType, keeps "120".
                                string squareTypeId = "120";
                                if (PublicFuction.CNullToStr(retData["payType"]) == "0001")
                                {
                                    squareTypeId = "99";

                                }
                                else if (PublicFuction.CNullToStr(retData["payType"]) == "0002")
                                {
                                    squareTypeId = "101";
                                }
                                // This AlipayCharge overload returns a status text and hands OwnId
                                // back through the out parameter. The gateway's echoed
                                // merchantTransNo identifies the order, and the gateway's own
                                // orderNo is passed as liqOrderCode.
                                msg = new ChargeDao().AlipayCharge(transferNo, 0, "", "", 0, liqOrderCode, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), return_code, 0, squareTypeId, IsUsingDBAccess, "", "", state, "", "", 1, 0, 0, "", out OwnId);
                                // A result of "1000" means the payment was posted. Setting
                                // runTimes to 10 ends ZX retries. A returnMsg starting with
                                // "1000|" also falls outside YouCuNotifyRedirect's "not like
                                // '1000%'" filter.
                                if (msg == "1000")
                                {
                                    editSql = "update YouCuRedirectLog set runTimes=10,returnMsg='" + msg.Replace("'", "''") + "|" + resuJo.Replace("'", "''") + "' where orderNo='" + transferNo.Replace("'", "''") + "'";
                                }
                                else
                                {
                                    // Any other AlipayCharge result is stored together with the
                                    // decrypted reply, and the row is released for another
                                    // attempt. This path is keyed on logid, whereas the success
                                    // path above is keyed on the echoed transferNo.
                                    editSql = "update YouCuRedirectLog set runTimes=runTimes+1,dBId=0,returnMsg=@returnMsg where orderNo=@orderNo";
                                    editParams = YouCuRedirectLogParams(logid, PublicFuction.CNullToStr(msg) + "|" + resuJo);
                                }
                            }
                            else if (PublicFuction.CNullToStr(retData["orderStatus"]) == "FAIL")
                            {
                                // FAIL closes the row at runTimes 10 without posting anything. msg
                                // is still empty here, so the stored returnMsg begins with "|".
                                editSql = "update YouCuRedirectLog set runTimes=10,returnMsg='" + msg + "|" + resuJo.Replace("'", "''") + "' where orderNo='" + logid.Replace("'", "''") + "'";
                            }
                            else
                            {
                                // A status other than SUCCESS or FAIL counts one attempt, releases
                                // the claim and stores the raw, still-encrypted reply.
                                editSql = "update YouCuRedirectLog set runTimes=runTimes+1,dBId=0,returnMsg='" + resu.Replace("'", "''") + "' where orderNo='" + logid.Replace("'", "''") + "'";
                            }
                        }
                        else
                        {
                            editSql = "update YouCuRedirectLog set runTimes=runTimes+1,dBId=0,returnMsg='" + resu.Replace("'", "''") + "' where orderNo='" + logid.Replace("'", "''") + "'";
                        }
                        if (editSql != "")
                        {
                            EditYouCuRedirectLog(editSql, editParams);
                        }
                        }
                        catch (Exception ex)
                        {
                            log.LogMessage("中信订单查询异常：" + ex.Message);
                            // The exception message is stored through SQL parameters. The row gets
                            // one more attempt counted and is released.
                            EditYouCuRedirectLog("update YouCuRedirectLog set runTimes=runTimes+1,dBId=0,returnMsg=@returnMsg where orderNo=@orderNo", YouCuRedirectLogParams(logid, ex.Message));
                        }
                        #endregion
                    }
                }
            }

        }
        #endregion

        #region 邮储订单查询(补单)
        /// <summary>
        /// 邮储订单查询(补单)
        /// </summary>
        public void YouCuNotifyRedirect()
        {
            // This job reads the same table with a different filter: every row whose returnMsg
            // does not start with "1000", whatever its runTimes or dBId. Settings come from group
            // "30350208": index 1 is the endpoint, 2 and 3 are the key settings for the SM2
            // helper, 4 is the channel id and 5 is the pay item number.
            string httpUrl = PublicFuction.CNullToStr(new SystemParamValue().getParamValue("30350208", "1"));
            string ServerPubKeyPath = PublicFuction.CNullToStr(new SystemParamValue().getParamValue("30350208", "2"));
            string ClientPriKeyPath = PublicFuction.CNullToStr(new SystemParamValue().getParamValue("30350208", "3"));
            string channelId = PublicFuction.CNullToStr(new SystemParamValue().getParamValue("30350208", "4"));
            string payItemNo = PublicFuction.CNullToStr(new SystemParamValue().getParamValue("30350208", "5"));
            string sql = "select orderNo,runTimes from YouCuRedirectLog with(nolock) where returnMsg not like '1000%'";
            DataTable dt = new DataTable();
            String connectionString = System.Configuration.ConfigurationSettings.AppSettings["ConnectionString"].ToString();
            ResponseData r = new ResponseData();
            String DataBase = PublicFuction.Decrypt(connectionString);
            SqlConnection cnt = new SqlConnection(DataBase);
            r.NWRecordCount = COSystemLib.DataSource.Query(cnt, sql, null, dt);
            ILogger log = new DBLogger();
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    string logid = PublicFuction.CNullToStr(dt.Rows[i]["orderNo"]);
                    int runTimes = PublicFuction.CNullToInt(dt.Rows[i]["runTimes"]);

                    // A row with 200 or more attempts is retired without a query. Prefixing "1000"
                    // to its returnMsg puts it outside the filter above; for example, "|timeout"
                    // becomes "1000|timeout".
                    if (runTimes >= 200)
                    {
                        string editSql = "update YouCuRedirectLog set returnMsg='1000'+returnMsg where orderNo='" + logid.Replace("'", "''") + "'";
                        EditYouCuRedirectLog(editSql);
                    }
                    else
                    {
                        #region 查询邮储接口
                        // This builds the "confirm" request. The head carries the version,
                        // trancode, a message id from GuidTo16String and the channel id; the body
                        // names the pay item and the order.
                        JObject joData = new JObject();
                        JObject joHead = new JObject();
                        //头域
                        joHead.Add("version", "1.0.0");
                        joHead.Add("trancode", "confirm");
                        joHead.Add("msgId", GuidTo16String());
                        joHead.Add("channelId", channelId); //渠道编号
                        string enJsonStr = "";
                        joData.Add("head", joHead);
                        JObject joBody = new JObject();
                        joBody.Add("payItemNo", payItemNo);
                        joBody.Add("orderNo", logid);//一码通自定义订单号　必填
                        joBody.Add("extends1", "");
                        joBody.Add("extends2", "");
                        joBody.Add("extends3", "");
                        joBody.Add("extends4", "");
                        joData.Add("body", joBody);
                        enJsonStr = JsonConvert.SerializeObject(joData);
                        log.LogMessage("邮储订单查询请求明文：" + enJsonStr);
                        // The helper is built from parameter values 3 and 2 in that order, with
                        // Mode.Security. Encrypt2 encrypts the JSON, and Sign2 signs the
                        // ciphertext rather than the plaintext. What goes on the wire is the
                        // signature, then "|+|", then the ciphertext.
                        CryptoHelper.SM2CryptoUtil sm2util = new CryptoHelper.SM2CryptoUtil(ClientPriKeyPath, ServerPubKeyPath, CryptoHelper.SM2CryptoUtil.Mode.Security, true);
                        string encryptStr = sm2util.Encrypt2(enJsonStr);
                        string signStr = sm2util.Sign2(encryptStr, null);
                        string sendJson = signStr + "|+|" + encryptStr;
                        log.LogMessage("邮储订单查询请求加签后报文：" + sendJson);
                        // The signed envelope is posted with content type text/xml.
                        var resu = DoHttpPost.DoPost(sendJson, httpUrl, "text/xml");
                        log.LogMessage("邮储订单查询返回：" + resu);
                        // The reply uses the same signature|+|ciphertext layout.
                        // RemoveEmptyEntries drops blank pieces. If fewer than two parts remain,
                        // for example a reply with no separator at all, the attempt is counted,
                        // "|" plus the raw reply is stored, and the loop moves to the next row.
                        string[] retStr = resu.Split(new string[] { "|+|" }, StringSplitOptions.RemoveEmptyEntries);
                        if (retStr.Length < 2)
                        {
                            EditYouCuRedirectLog("update YouCuRedirectLog set runTimes=runTimes+1,returnMsg=@returnMsg where orderNo=@orderNo", YouCuRedirectLogParams(logid, "|" + resu));
                            continue;
                        }

                        string resuHead = retStr[0];
                        // This method has no try/catch. An exception thrown here, or by the calls
                        // above, leaves YouCuNotifyRedirect, and any remaining rows wait for the
                        // next run.
                        string resuData = sm2util.Decrypt2(retStr[1]);
                        log.LogMessage("邮储订单查询返回明文：" + resuData);
                        JObject retData = (JObject)JsonConvert.DeserializeObject(resuData);
                        string msg = "";
                        // Only orderStatus "02" posts a payment. For any other status msg stays
                        // empty, and the row just gets one more attempt recorded below.
                        if (PublicFuction.CNullToStr(retData["body"]["orderStatus"]) == "02")
                        {
                            // The returned orderNo still carries the prefix that YouCuQRQWParseQr
                            // put in front of the order number. One character is split off:
                            // "3A100" gives "3", passed in the argument position where the ZX path
                            // passes state, and "A100", used as both the transfer number and
                            // liqOrderCode.
                            string squareTypeId = PublicFuction.CNullToStr(retData["body"]["orderNo"]);
                            string sqrureTypeidStr = squareTypeId.Substring(0, 1);
                            squareTypeId = squareTypeId.Substring(1);
                            //查询第一位，确定支付方式
                            string transferNo = squareTypeId;//一码通自定义订单号　必填
                            string liqOrderCode = squareTypeId;
                            string return_code = "TRADE_SUCCESS";
                            //如果是单数据库，查询业主项目表的数据库ID
                            int IsUsingDBAccess = GetIsUsingDBAccess();
                            //调用接口入库
                            string OwnId = "";
                            // The settlement type is fixed at "201" for this gateway.
                            msg = new ChargeDao().AlipayCharge(transferNo, 0, "", "", 0, liqOrderCode, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), return_code, 0, "201", IsUsingDBAccess, "", "", sqrureTypeidStr, "", "", 1, 0, 0, "", out OwnId);
                        }
                        // Every queried row counts an attempt and stores msg, "|" and the
                        // decrypted reply. When AlipayCharge returned "1000", the new returnMsg
                        // starts with "1000" and the row leaves this job's selection. Otherwise
                        // the row comes back on each run until it reaches 200 attempts.
                        string editSql = "update YouCuRedirectLog set runTimes=runTimes+1,returnMsg='" + PublicFuction.CNullToStr(msg).Replace("'", "''") + "|" + resuData.Replace("'", "''") + "' where orderNo='" + logid.Replace("'", "''") + "'";
                        EditYouCuRedirectLog(editSql);
                    }
                    #endregion
                }
            }

        }

        /// <summary>
        /// YouCuRedirectLog表操作
        /// </summary>
        /// <param name="sql"></param>
        private void EditYouCuRedirectLog(String sql, ParameterList pl = null)
        {
            // Each call opens a fresh connection from the decrypted configuration setting. pl is
            // null when the caller has already embedded the values in the SQL text.
            String connectionString = System.Configuration.ConfigurationSettings.AppSettings["ConnectionString"].ToString();
            String DataBase = PublicFuction.Decrypt(connectionString);
            SqlConnection cnt = new SqlConnection(DataBase);
            COSystemLib.DataSource.Execute(cnt, sql, pl);
        }

        private static ParameterList YouCuRedirectLogParams(string orderNo, string returnMsg)
        {
            // Builds the two parameters shared by the retry updates. orderNo uses the same
            // VarChar(100) definition as the claim update in ZXBankNotifyRedirect.
            ParameterList pl = new ParameterList();
            pl.addParameter("@orderNo", SqlDbType.VarChar, 100, orderNo);
            pl.addParameter("@returnMsg", SqlDbType.NVarChar, 0, returnMsg);
            return pl;
        }
        #endregion
        #region 邮储H5请求
        /// <summary>
        /// Returns 1 when Wygl_System_SubConnConfig has at least one row, otherwise 0. Callers pass
        /// this flag to AlipayCharge. It uses the Query overload that takes no explicit connection.
        /// </summary>
        public int GetIsUsingDBAccess()
        {
            //是否为单数据库
            int IsUsingDBAccess = 0;
            string strSql = "SELECT * FROM Wygl_System_SubConnConfig";
            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(strSql, null, dt);
            if (dt != null && dt.Rows.Count > 0)
            {
                IsUsingDBAccess = 1;
            }
            return IsUsingDBAccess;
        }

        /// <summary>
        /// 请求邮储二维码，返回数据给前端调用
        /// </summary>
        public ResponseData YouCuQRQWParseQr(EsayPayParseQrRequestEntity o, int isUsingDBAccess)
        {
            // The response starts out as success. The catch below rewrites it to code 4000 with
            // the exception message, so callers check NWRespCode instead of catching exceptions.
            ResponseData r = new ResponseData();
            r.Record = new List<object>();
            r.NWRespCode = "0000";
            r.NWErrMsg = "处理成功！";

            try
            {
                string httpUrl = PublicFuction.CNullToStr(new SystemParamValue().getParamValue("30350208", "1"));
                string ServerPubKeyPath = PublicFuction.CNullToStr(new SystemParamValue().getParamValue("30350208", "2"));
                string ClientPriKeyPath = PublicFuction.CNullToStr(new SystemParamValue().getParamValue("30350208", "3"));
                string channelId = PublicFuction.CNullToStr(new SystemParamValue().getParamValue("30350208", "4"));
                string payItemNo = PublicFuction.CNullToStr(new SystemParamValue().getParamValue("30350208", "5"));
                //转化为分
                string tradeAmt = (o.PayAmount * 100).ToString("0");

                string appId = PublicFuction.CNullToStr(new SystemParamValue().getParamValue("30350208", "6"));
                string notifyUrl = PublicFuction.CNullToStr(new SystemParamValue().getParamValue("30350208", "7"));
                string backUrl = PublicFuction.CNullToStr(new SystemParamValue().getParamValue("30350208", "8"));

                // The value from SubDBIDByPrecinctShortName is prefixed to the caller's order
                // number; for example, 3 and "A100" give "3A100". YouCuNotifyRedirect later strips
                // exactly one leading character. The same value is saved as the log row's dBId.
                int IsUsingDBAccess_New = SubDBIDByPrecinctShortName(o.PrecinctShortName);
                //说明：邮政传过来的OutTradeNo带不了？要改为取当地数据库(因为一个数据库包含多个小区)
                string outTradeno = IsUsingDBAccess_New + o.OutTradeNo;
                JObject joData = new JObject();
                JObject joHead = new JObject();
                //头域
                joHead.Add("version", "1.0.0");
                // trancode "qrcodePayOrder" asks the gateway for a QR payment order, and payMode
                // "D" selects the scan-a-code mode described in the inline comment.
                joHead.Add("trancode", "qrcodePayOrder");
                joHead.Add("msgId", GuidTo16String());
                joHead.Add("channelId", channelId); //渠道编号
                string enJsonStr = "";
                joData.Add("head", joHead);
                JObject joBody = new JObject();
                joBody.Add("appId", appId);//公众号、app、小程序
                joBody.Add("payMode", "D");// 付款模式 C：用户出示条码 D：扫二维
                joBody.Add("payItemNo", payItemNo);
                joBody.Add("orderNo", outTradeno);//一码通自定义订单号　必填
                joBody.Add("openId", "");//微信扫码支付需要用户关注公账号所以必填平台订单号
                joBody.Add("userNo", "");//账户号//签约方账户号
                joBody.Add("oweAmt", tradeAmt);  //分
                joBody.Add("orderDesc", PublicFuction.CNullToStr(o.Remark));
                joBody.Add("notifyUrl", notifyUrl);
                joBody.Add("backUrl", backUrl);
                // tradeTime is local server time in 24-hour yyyyMMddHHmmss form.
                joBody.Add("tradeTime", DateTime.Now.ToString("yyyyMMddHHmmss"));
                joBody.Add("accessMethod", "1");//接入方式 0:ATP/CONNECT接入 1:API
                joBody.Add("merchantNo", "");//商户号
                joBody.Add("input1", "");
                joBody.Add("input2", "");
                joBody.Add("input3", "");
                joBody.Add("input4", "");
                joBody.Add("input5", "");
                joData.Add("body", joBody);
                enJsonStr = JsonConvert.SerializeObject(joData);
                ILogger log = new DBLogger();
                log.LogMessage("邮储H5请求明文：" + enJsonStr);

                // The envelope is built exactly as in the confirm query: Sign2 over the Encrypt2
                // ciphertext, joined with "|+|".
                CryptoHelper.SM2CryptoUtil sm2util = new CryptoHelper.SM2CryptoUtil(ClientPriKeyPath, ServerPubKeyPath, CryptoHelper.SM2CryptoUtil.Mode.Security, true);
                string encryptStr = sm2util.Encrypt2(enJsonStr);
                string signStr = sm2util.Sign2(encryptStr, null);
                string sendJson = signStr + "|+|" + encryptStr;
                log.LogMessage("邮储H5请求加签后报文：" + sendJson);
                var resu = DoHttpPost.DoPost(sendJson, httpUrl, "text/xml");
                log.LogMessage("邮储H5返回：" + resu);
                string[] retStr = resu.Split(new string[] { "|+|" }, StringSplitOptions.RemoveEmptyEntries);

                // There is no length check here. A reply without "|+|" makes retStr[1] throw,
                // which ends in the 4000 branch with no log row inserted.
                string resuHead = retStr[0];
                string resuData = sm2util.Decrypt2(retStr[1]);
                JObject retData = (JObject)JsonConvert.DeserializeObject(resuData);
                // The decrypted reply is returned to the caller as it is; this method does not
                // inspect its fields.
                r.Record.Add(retData);
                r.RecordCount = 1;
                // The log row is written only after a reply was decrypted and parsed. runTimes 0
                // and an empty returnMsg place it inside YouCuNotifyRedirect's filter. It is
                // inside ZXBankNotifyRedirect's filter only when dBId is 0.
                string sql = "insert into YouCuRedirectLog(channelId,payItemNo,orderNo,createTime,runTimes,returnMsg,dBId)VALUES('" + channelId.Replace("'", "''") + "','" + payItemNo.Replace("'", "''") + "','"
                    + outTradeno.Replace("'", "''") + "',getdate(),0,'','" + IsUsingDBAccess_New + "')";
                AddYouCuRedirectLog(sql);
            }
            catch (Exception ex)
            {
                r.NWRespCode = "4000";
                r.NWErrMsg = "邮储H5处理失败：" + ex.Message;
            }
            return r;
        }
        #endregion

        #region 易生支付请求
        /// <summary>
        /// 易生支付请求
        /// </summary>
        public ResponseData EsayPayParseQr(EsayPayParseQrRequestEntity o, int isUsingDBAccess)
        {
            // Uses the same response contract as YouCuQRQWParseQr: it starts as 0000, and any
            // failure becomes 4000 with a message.
            ResponseData r = new ResponseData();
            r.Record = new List<object>();
            r.NWRespCode = "0000";
            r.NWErrMsg = "处理成功！";

            try
            {
                // InitParamStr supplies cusid, key and appid for the precinct. If a key is
                // missing, the Dictionary indexer throws KeyNotFoundException, which the outer
                // catch reports. The private key path and the endpoint come from group
                // "3035151099", indexes 4 and 1.
                System.Collections.Generic.Dictionary<string, string> dicStr = InitParamStr(o.PrecinctShortName);
                string orgId = PublicFuction.CNullToStr(dicStr["cusid"]);
                string orgMercode = PublicFuction.CNullToStr(dicStr["key"]);
                string privatePath = PublicFuction.CNullToStr(new SystemParamValue().getParamValue("3035151099", "4"));
                string orgTermno = PublicFuction.CNullToStr(dicStr["appid"]);

                // orgTrace is the first four and last four characters of orgId, then
                // yyyyMMddhhmmss (12-hour clock), then six random digits. For example, orgId
                // "ABCD12345678" gives "ABCD5678" followed by 20 digits. orgId must be at least
                // four characters long for the Substring calls.
                string orgTrace = orgId.Substring(0, 4) + orgId.Substring(orgId.Length - 4) + DateTime.Now.ToString("yyyyMMddhhmmss") + new Random().Next(100000, 999999);
                string httpUrl = PublicFuction.CNullToStr(new SystemParamValue().getParamValue("3035151099", "1"));

                string Mobile_Line = PublicFuction.CNullToStr(new SystemParamValue().getParamValue("3035151099", "5"));

                // If cusid, key, the private key path or the endpoint is empty, the method stops
                // with 4000 before any request is sent.
                if (orgId == "" || orgMercode == "" || privatePath == "" || httpUrl == "")
                {
                    r.NWRespCode = "4000";
                    r.NWErrMsg = "处理失败：必要参数不能为空";
                    return r;
                }
                // For company 258 only, the order's PayChannel is read from the first row of the
                // Wygl_Charge_Orders / Wygl_Charge_AliPay join. PayChannel "105" switches the
                // endpoint to parameter 5 and fails when that parameter is empty.
                if (COSystemLib.Ado.SystemCompany.Company.CompanyID == 258)
                {
                    //按支付渠道切换为第二地址
                    string str = @"select isnull(b.PayChannel,'') PayChannel
from Wygl_Charge_Orders a with(nolock)
inner join Wygl_Charge_AliPay b with(nolock) on a.ID=b.OrderID
where OrderNo='{0}'";
                    str = string.Format(str, PublicFuction.CNullToStr(o.OutTradeNo).Replace("'", "''"));
                    DataTable dtxk = new DataTable();
                    DataSource.Query(str, null, dtxk);
                    string PayChannel = "";
                    if (dtxk != null && dtxk.Rows.Count > 0)
                    {
                        PayChannel = PublicFuction.CNullToStr(dtxk.Rows[0][0]);
                    }
                    if (PayChannel == "105")
                    {
                        if (Mobile_Line == "")
                        {
                            r.NWRespCode = "4000";
                            r.NWErrMsg = "处理失败：必要参数第二地址不能为空";
                            return r;
                        }
                        httpUrl = Mobile_Line;
                    }
                }

                //转化为分
                string tradeAmt = (o.PayAmount * 100).ToString("0");
                // The signed text joins the three fields in fixed order with "&", without URL
                // encoding; for example, authCode=X&orderInfo=Y&tradeAmt=1234. The data object
                // below carries the same three values, so the body matches what was signed.
                string stringData = "authCode=" + o.AuthCode + "&orderInfo=" + o.Remark + "&tradeAmt=" + tradeAmt;
                // SHA256withRSA2 signs that text with the key at privatePath; signType "RSA2"
                // tells the gateway which scheme was used.
                string sign = WyglClass.Charge.ChargePoints.SHA256withRSA2(stringData, privatePath);
                string jsonStr = "";

                EsayQrData joData = new EsayQrData() { authCode = o.AuthCode, orderInfo = o.Remark, tradeAmt = tradeAmt };
                EsayQr es = new EsayQr()
                {
                    data = joData,
                    orgId = orgId,
                    orgMercode = orgMercode,
                    orgTermno = orgTermno,
                    orgTrace = orgTrace,
                    sign = sign,
                    signType = "RSA2"
                };
                jsonStr = JsonConvert.SerializeObject(es);
                ILogger log = new DBLogger();
                log.LogMessage("易生支付请求：" + jsonStr);

                // ServicePointManager settings apply to the whole process. The handler is added to
                // the callback again on every call, and the protocol set changes all later
                // connections as well.
                ServicePointManager.ServerCertificateValidationCallback += new System.Net.Security.RemoteCertificateValidationCallback(RemoteCertificateValidate);
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;

                // The payment request is posted as UTF-8 JSON to the endpoint plus
                // "/standard/scanPay".
                HttpWebRequest webRequest = (HttpWebRequest)HttpWebRequest.Create(httpUrl + "/standard/scanPay");
                webRequest.Method = "POST";
                webRequest.ContentType = "application/json;";
                byte[] bytes = Encoding.UTF8.GetBytes(jsonStr);
                webRequest.ContentLength = bytes.Length;
                Stream requesStream = webRequest.GetRequestStream();
                requesStream.Write(bytes, 0, bytes.Length);
                requesStream.Close();
                HttpWebResponse webResponse;
                try
                {
                    // An HTTP error status raises WebException, but its Response still carries the
                    // body, so error replies are read and parsed like normal ones. When no
                    // response exists at all, ee.Response is null, and reading it below throws
                    // into the outer catch.
                    webResponse = (HttpWebResponse)webRequest.GetResponse();
                }
                catch (WebException ee)
                {
                    webResponse = (HttpWebResponse)ee.Response;
                }
                StreamReader sr = new StreamReader(webResponse.GetResponseStream(), System.Text.Encoding.UTF8);
                string json2 = sr.ReadToEnd();

                log.LogMessage("易生支付返回：" + json2);
                sr.Close();
                sr.Dispose();
                webResponse.Close();
                webRequest.Abort();
                webRequest = null;

                //再做一次解码
                JObject jobResp = (JObject)JsonConvert.DeserializeObject(json2);
                // The raw gateway reply goes into Record before its codes are examined, so the
                // caller receives it whatever the outcome.
                r.Record.Add(jobResp);
                r.RecordCount = 1;

                ChargeDao dao = new ChargeDao();

                try
                {
                    string sysRetcode = PublicFuction.CNullToStr(jobResp["sysRetcode"]);
                    // sysRetcode "000000" means the call was accepted. data.finRetcode then
                    // decides the outcome: "00" means paid, "99" means pending and starts the
                    // polling loop, and any other code is a payment failure.
                    if (sysRetcode != "000000")
                    {
                        r.NWRespCode = "4000";
                        r.NWErrMsg = "处理失败：调用接口失败";
                    }
                    else
                    {
                        string finRetcode = PublicFuction.CNullToStr(jobResp["data"]["finRetcode"]);
                        if (finRetcode == "00")//支付成功直接入库
                        {
                            string pcTrace = PublicFuction.CNullToStr(jobResp["data"]["pcTrace"]);
                            //除了二维码支付ifpay=217外，都记作刷卡支付ifpay=215
                            string ifpay = "";
                            if (string.IsNullOrEmpty(pcTrace))
                            {
                                //有可能调用二维码那里已经传过来支付方式了（如果有该js文件的话作了处理）
                                ifpay = PublicFuction.CNullToStr(o.SquareTypeID);
                            }
                            else
                            {
                                // A pcTrace starting with "420" gives ifpay "217", and anything
                                // else gives "215"; for example, "420987" becomes "217". An empty
                                // pcTrace falls back to the caller's SquareTypeID. A pcTrace
                                // shorter than three characters throws into the inner catch.
                                ifpay = pcTrace.Substring(0, 3) == "420" ? "217" : "215";
                            }
                            String msg = "";
                            // This AlipayCharge overload returns OwnId and hands back its message
                            // through the out parameter. Neither value is checked, so the response
                            // stays at 0000.
                            string OwnId = dao.AlipayCharge(o.OutTradeNo, 0, "", 0, pcTrace, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), "TRADE_SUCCESS", 0, ifpay, isUsingDBAccess, o.PrecinctShortName, "", "0", "", "", "", 0, out msg, "");
                        }
                        else if (finRetcode != "99")
                        {
                            r.NWRespCode = "4000";
                            r.NWErrMsg = "处理失败：支付失败";
                        }
                        else
                        {
                            // The query identifies the original trade through oriOrgTrace, the
                            // first orgTrace. sign2 is computed once over "oriOrgTrace=" plus that
                            // trace and reused on every attempt, replacing the payment signature
                            // placed in es2 here. Each attempt gets a fresh orgTrace of its own.
                            EsayQrData2 joData2 = new EsayQrData2() { oriOrgTrace = orgTrace };
                            EsayQr2 es2 = new EsayQr2()
                            {
                                orgId = orgId,
                                orgMercode = orgMercode,
                                orgTermno = orgTermno,
                                orgTrace = orgTrace,
                                sign = sign,
                                signType = "RSA2",
                                data = joData2
                            };
                            //执行循环查询支付方式，15次后还未成功，查询下一个
                            int IQuery = 1;
                            string stringData2 = "oriOrgTrace=" + orgTrace;
                            string sign2 = WyglClass.Charge.ChargePoints.SHA256withRSA2(stringData2, privatePath);
                            es2.sign = sign2;
                            // Up to 15 queries run, each after a 21-second sleep, so this call can
                            // block for about 315 seconds (15 × 21). If no query returns "00", the
                            // loop ends and the response stays 0000 with the initial pending reply
                            // in Record.
                            while (IQuery <= 15)
                            {
                                #region 订单查询
                                orgTrace = orgId.Substring(0, 4) + orgId.Substring(orgId.Length - 4) + DateTime.Now.ToString("yyyyMMddhhmmss") + new Random().Next(100000, 999999);
                                es2.orgTrace = orgTrace;
                                jsonStr = JsonConvert.SerializeObject(es2);
                                System.Threading.Thread.Sleep(21000);//21秒循环查询一次
                                var strQueryResult = HttpPostYs(jsonStr, httpUrl);
                                JObject jobResp2 = (JObject)JsonConvert.DeserializeObject(strQueryResult);
                                // A query reply without a data object makes this indexing throw.
                                // The inner catch then reports 4000 and the polling stops.
                                string finRetcode2 = PublicFuction.CNullToStr(jobResp2["data"]["finRetcode"]);
                                if (finRetcode2 == "00")
                                {
                                    string pcTrace = PublicFuction.CNullToStr(jobResp2["data"]["pcTrace"]);
                                    //除了二维码支付ifpay=217外，都记作刷卡支付ifpay=215
                                    string ifpay = "";
                                    if (string.IsNullOrEmpty(pcTrace))
                                    {
                                        //有可能调用二维码那里已经传过来支付方式了（如果有该js文件的话作了处理）
                                        ifpay = PublicFuction.CNullToStr(o.SquareTypeID);
                                    }
                                    else
                                    {
                                        ifpay = pcTrace.Substring(0, 3) == "420" ? "217" : "215";
                                    }
                                    string msgY = "";
                                    string OwnId = dao.AlipayCharge(o.OutTradeNo, 0, "", 0, pcTrace, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), "TRADE_SUCCESS", 0, ifpay, isUsingDBAccess, o.PrecinctShortName, "", "0", "", "", "", 0, out msgY, "");
                                    //输出结果
                                    r.Record = new List<object>();
                                    r.Record.Add(jobResp2);
                                    break;
                                }
                                IQuery += 1;
                                #endregion
                            }

                        }
                    }


                }
                catch (Exception ex)
                {
                    // This catch covers reading reply codes, polling and posting. The outer catch
                    // below covers setup and the payment request.
                    r.NWRespCode = "4000";
                    r.NWErrMsg = "处理失败：" + ex.Message;
                }

            }
            catch (Exception ex)
            {
                r.NWRespCode = "4000";
                r.NWErrMsg = "处理失败：" + ex.Message;
            }
            return r;
        }
        /// <summary>
        /// 易生订单查询
        /// </summary>
        /// <param name="qrJson"></param>
        /// <param name="esayURL"></param>
        /// <returns></returns>
        public string HttpPostYs(string qrJson, string esayURL)
        {
            // Posts an already built query body to esayURL plus "/standard/tradeQuery" and returns
            // the raw reply text. It uses the same TLS setup and error-response reading as
            // EsayPayParseQr. Exceptions are not caught here; in EsayPayParseQr they reach the
            // inner catch and become 4000.
            string result = "";
            string jsonStr = qrJson;
            ILogger log = new DBLogger();
            log.LogMessage("易生查询支付请求：" + jsonStr);

            ServicePointManager.ServerCertificateValidationCallback += new System.Net.Security.RemoteCertificateValidationCallback(RemoteCertificateValidate);
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;

            HttpWebRequest webRequest = (HttpWebRequest)HttpWebRequest.Create(esayURL + "/standard/tradeQuery");
            webRequest.Method = "POST";
            webRequest.ContentType = "application/json;";
            byte[] bytes = Encoding.UTF8.GetBytes(jsonStr);
            webRequest.ContentLength = bytes.Length;
            Stream requesStream = webRequest.GetRequestStream();
            requesStream.Write(bytes, 0, bytes.Length);
            requesStream.Close();
            HttpWebResponse webResponse;
            try
            {
                webResponse = (HttpWebResponse)webRequest.GetResponse();
            }
            catch (WebException ee)
            {
                webResponse = (HttpWebResponse)ee.Response;
            }
            StreamReader sr = new StreamReader(webResponse.GetResponseStream(), System.Text.Encoding.UTF8);
            result = sr.ReadToEnd();

            log.LogMessage("易生查询支付返回：" + result);
            sr.Close();
            sr.Dispose();
            webResponse.Close();
            webRequest.Abort();
            webRequest = null;
            return result;
        }
        private static bool RemoteCertificateValidate(object sender, X509Certificate cert, X509Chain chain, System.Net.Security.SslPolicyErrors error)
        {
            // Accepts the server certificate only when the TLS stack reports no SslPolicyErrors.
            return error == System.Net.Security.SslPolicyErrors.None;
        }
            #endregion
    }
}
