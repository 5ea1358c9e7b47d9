/*
 * Sends payment, query and refund requests to three payment gateways and returns each response as
 * a JObject. The first gateway takes form-encoded posts to SETVER_URL or SETVER_URL_ZD: InitParam
 * loads merchant ids and a signing key from the precinct's settings row, callers add order fields,
 * and DoRequest sorts, signs, posts and parses. PayGD, CancelGD and SearchGD build a JSON payload,
 * sign it with an RSA private key through Sign, wrap it Base64-encoded in an envelope, and decode
 * the Base64 respData from the reply. PayYL, PayYLOrder and CancelYL post JSON with an HMAC-SHA256
 * Authorization header built by GetAuthorization and sent by PostYL, taking endpoint and
 * credentials from SystemParamValue and merchant and terminal ids from CRM_HouseInfo.
 * getReturnCode, getReturnCodeGD and getReturnCodeYL turn each gateway's reply into a ReturnCode
 * where 100 means success, and requests and responses are written to dbLog along the way.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using COSystemLib;
using COSystemLib.Base;
using COSystemLib.Ado;
using System.Data;
using COSystemLib.Log;
using System.Security.Cryptography;
using ObteLix.PayInterface.Alipay;
using System.Configuration;
using System.IO;
using System.Data.SqlClient;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Security;

namespace ObteLix.PayInterface
{
    /// <summary>
    /// 通联支付
    /// </summary>
    public class Allinpay
    {
        // 收银宝服务请求地址（正式）
        private string SETVER_URL = "https://vsp.allinpay.com/apiweb/unitorder/";
        // 收银宝终端上送地址（正式）
        private string SETVER_URL_ZD = "https://vsp.allinpay.com/cusapi/merchantapi/";
        // 日志记录
        private ILogger dbLog = new DBLogger();

        /// <summary>
        /// 获取收银宝参数
        /// </summary>
        /// <param name="precinctShortName">分区编号</param>
        /// <param name="type">请求类型</param>
        /// <returns></returns>
        private Dictionary<string, string> InitParam(string precinctShortName, int type = 0)
        {
            // Reads the payment-setting row that the precinct's sub-config points to through its
            // AllInPay id; the row's columns become the merchant parameters for the form-posted
            // gateway.
            DataTable dt = new DataTable();

            ParameterList pList = new ParameterList();
            string sql = @" SELECT TOP 1 b.* FROM Wygl_System_SubPrecinctConfig a WITH(NOLOCK) INNER JOIN Wygl_System_WappaySetting b WITH(NOLOCK) ON b.ID = a.AllInPay WHERE a.PrecinctShortName = @PrecinctShortName";
            pList.addParameter("@PrecinctShortName", SqlDbType.VarChar, 200, PublicFuction.CNullToStr(precinctShortName));
            DataSource.Query(sql, pList, dt);

            // 构造结果
            Dictionary<string, string> param = new Dictionary<string, string>();
            // An empty result throws here rather than returning an empty dictionary, and InitParam
            // runs before DoRequest's try block, so Pay, ScanQrPay, Query and Cancel raise this
            // exception to their callers instead of returning a FAIL object.
            if (dt != null && dt.Rows.Count > 0)
            {
                // type 0 is the full set for order calls: the three ids, the signing key under
                // "key", subbranch and a fresh 32-character hex random string (Guid "N" format has
                // no hyphens). DoRequest signs "key" but leaves it out of the posted body.
                if (type == 0)
                {
                    param.Add("orgid", PublicFuction.CNullToStr(dt.Rows[0]["ParentMchID"]));
                    param.Add("cusid", PublicFuction.CNullToStr(dt.Rows[0]["AllInAccount"]));
                    param.Add("appid", PublicFuction.CNullToStr(dt.Rows[0]["PartitionID"]));
                    param.Add("key", PublicFuction.CNullToStr(dt.Rows[0]["AllInUUID"]));
                    param.Add("subbranch", PublicFuction.CNullToStr(dt.Rows[0]["Subbranch"]));
                    param.Add("randomstr", System.Guid.NewGuid().ToString("N"));
                }
                else if (type == 1)
                {
                    // type 1 returns only the three ids, with no key or random string; ScanQrPay
                    // uses it for the terminal calls and adds termno and signtype itself. Any
                    // other type value returns an empty dictionary when the row exists.
                    param.Add("orgid", PublicFuction.CNullToStr(dt.Rows[0]["ParentMchID"]));
                    param.Add("cusid", PublicFuction.CNullToStr(dt.Rows[0]["AllInAccount"]));
                    param.Add("appid", PublicFuction.CNullToStr(dt.Rows[0]["PartitionID"]));
                }
            }
            else
            {
                throw new Exception("支付参数未配置[" + precinctShortName + "]");
            }
            return param;
        }

        /// <summary>
        /// 包装异常消息
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        private JObject dealError(string msg)
        {
            // Builds a reply with the same retcode/retmsg fields the gateway uses for failures, so
            // getReturnCode maps it to Code -1 with msg as Message, just like a rejected call.
            return JObject.Parse("{\"retcode\":\"FAIL\",\"retmsg\":\"" + msg + "\"}");
        }

        /// <summary>
        /// 执行请求
        /// </summary>
        /// <param name="api">接口地址</param>
        /// <param name="param">参数</param>
        /// <returns></returns>
        private JObject DoRequest(string api, Dictionary<string, string> param, int uType = 0)
        {
            JObject result = new JObject();
            // Signing, posting and parsing all sit inside this try, so network errors, HTTP error
            // statuses and unparsable bodies come back as a FAIL JObject from dealError rather
            // than as exceptions.
            try
            {
                // Both the signature string and the body are built from this key-sorted copy, so
                // their order agrees; for example {trxamt, appid, key} becomes appid, key, trxamt.
                param = param.OrderBy(x => x.Key).ToDictionary(x => x.Key, y => y.Value);

                StringBuilder str = new StringBuilder();
                // Builds the string to sign, skipping null or empty values; with appid=A, key=K,
                // randomstr=R and an empty remark it becomes "appid=A&key=K&randomstr=R".
                foreach (var item in param)
                {
                    // 空值不参与签名
                    if (!string.IsNullOrEmpty(item.Value))
                    {
                        str.Append(str.Length > 0 ? "&" : "").Append(item.Key).Append("=").Append(item.Value);
                    }
                }
                // 生成签名
                string sign = AlipayMD5.Sign(str.ToString(), "", "UTF-8");

                // Same pairs as the signing string minus "key"; continuing the example, the body
                // is "appid=A&randomstr=R&sign=<sign>". Values are appended as they stand.
                StringBuilder postStr = new StringBuilder();
                foreach (var item in param)
                {
                    if (item.Key != "key" && !string.IsNullOrEmpty(item.Value))
                    {
                        postStr.Append(postStr.Length > 0 ? "&" : "").Append(item.Key).Append("=").Append(item.Value);
                    }
                }
                string data = postStr + "&sign=" + sign;
                // The logged copy replaces any "key=<value>" text with asterisks before it reaches
                // dbLog.
                string logData = param.ContainsKey("key") && !string.IsNullOrEmpty(param["key"]) ? data.Replace("key=" + param["key"], "key=******") : data;
                dbLog.LogMessage("通联收银宝请求：" + logData);

                HttpWebRequest wr = null;
                // uType 0 targets the order API under SETVER_URL; any other value targets the
                // terminal API under SETVER_URL_ZD, which ScanQrPay uses with uType 1 for qryterm
                // and addterm.
                if (uType == 0)
                {
                    wr = (HttpWebRequest)WebRequest.Create(SETVER_URL + api);
                }
                else
                {
                    wr = (HttpWebRequest)WebRequest.Create(SETVER_URL_ZD + api);
                }
                wr.Method = "POST";
                wr.ContentType = "application/x-www-form-urlencoded";
                // The body is sent as UTF-8 bytes, and the request stream is closed before
                // GetResponse is called.
                byte[] paybuf = Encoding.UTF8.GetBytes(data);
                System.IO.Stream reqStream = wr.GetRequestStream();
                reqStream.Write(paybuf, 0, paybuf.Length);
                reqStream.Close();
                string val;
                // GetResponse throws a WebException on a non-success HTTP status, which the catch
                // below turns into a FAIL reply.
                using (WebResponse wrp = wr.GetResponse())
                using (StreamReader sr = new StreamReader(wrp.GetResponseStream(), Encoding.UTF8))
                {
                    val = sr.ReadToEnd();
                }

                dbLog.LogMessage("通联收银宝响应：" + val);

                // The response must be a JSON object; anything else makes Parse throw, which is
                // also caught below.
                result = JObject.Parse(val);
            }
            catch (Exception e)
            {
                result = dealError(e.Message);
            }
            return result;
        }

        /// <summary>
        /// 改造返回体
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        public ReturnCode getReturnCode(JObject result)
        {
            // A two-level check. retcode SUCCESS means the gateway accepted the call, and
            // trxstatus "0000" then means the transaction went through (Code 100). An accepted
            // call with any other trxstatus, such as "2000", gives -2 with errmsg. A non-SUCCESS
            // retcode, including dealError replies, gives -1 with retmsg.
            ReturnCode returnCode = new ReturnCode();
            if ("SUCCESS".Equals(PublicFuction.CNullToStr(result["retcode"])))
            {
                // 交易成功
                if ("0000".Equals(PublicFuction.CNullToStr(result["trxstatus"])))
                {
                    returnCode.Code = 100;
                    returnCode.Message = "";
                }
                else
                {
                    returnCode.Code = -2;
                    returnCode.Message = PublicFuction.CNullToStr(result["errmsg"]);
                }
            }
            else
            {
                returnCode.Code = -1;
                returnCode.Message = PublicFuction.CNullToStr(result["retmsg"]);
            }
            return returnCode;
        }

        /// <summary>
        /// 改造返回体
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        public ReturnCode getReturnCodeGD(JObject result)
        {
            ReturnCode returnCode = new ReturnCode();
            // Only the code field decides the result: exactly "200" gives 100, and any other value
            // or a missing field gives -1 with the message field as text.
            if ("200".Equals(PublicFuction.CNullToStr(result["code"])))
            {
                returnCode.Code = 100;
                returnCode.Message = "";
            }
            else
            {
                returnCode.Code = -1;
                returnCode.Message = PublicFuction.CNullToStr(result["message"]);
            }
            return returnCode;
        }

        /// <summary>
        /// 改造返回体
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        public ReturnCode getReturnCodeYL(JObject result)
        {
            ReturnCode returnCode = new ReturnCode();
            // errCode must equal "SUCCESS" exactly (case-sensitive) to give 100; anything else
            // gives -1 with errMsg as text.
            if ("SUCCESS".Equals(PublicFuction.CNullToStr(result["errCode"])))
            {
                returnCode.Code = 100;
                returnCode.Message = "";
            }
            else
            {
                returnCode.Code = -1;
                returnCode.Message = PublicFuction.CNullToStr(result["errMsg"]);
            }
            return returnCode;
        }

        /// <summary>
        /// 生成二维码（统一下单）
        /// </summary>
        /// <param name="precinctShortName">分区编号：前期填写默认值即可</param>
        /// <param name="paytype">付款方式：1.支付宝WAP收银台 2.微信WAP服务窗 3.QQWAP
        /// 100.统一下单 11.支付宝扫码支付 12.微信扫码支付 13.集成银联二维码支付 14.QQWAP扫码支付 15.微信公众号支付(微生活小程序)</param>
        /// <param name="orderNo">订单号：商户平台内唯一订单号  （使用方法01）</param>
        /// <param name="payAmount">金额：单位（元）</param>
        /// <param name="notifyUrl">交易完成异步通知url</param>
        /// <param name="body">商品描述</param>
        /// <param name="remark">备注</param>
        /// <returns></returns>
        public JObject Pay(string precinctShortName, string paytype, string orderNo, string payAmount, string notifyUrl, string body, string remark, string acct = "")
        {
            // Starts from the type 0 set (ids, key, randomstr, subbranch) and adds order fields.
            // Dictionary.Add throws on a repeated key, so added names must not clash with those
            // InitParam already put in.
            Dictionary<string, string> param = InitParam(precinctShortName);
            param.Add("paytype", paytype);
            param.Add("reqsn", orderNo);
            param.Add("trxamt", payAmount);
            param.Add("notify_url", notifyUrl);
            param.Add("body", body);
            param.Add("remark", remark);
            // acct is only added when non-empty; DoRequest would drop an empty value from both the
            // signature and the body anyway.
            if (!string.IsNullOrEmpty(acct))
            {
                param.Add("acct", acct);
            }
            // The api name is appended to SETVER_URL, giving the "pay" endpoint under unitorder.
            return DoRequest("pay", param);
        }

        /// <summary>
        /// (光大)退款
        /// </summary>
        /// <param name="precinctShortName"></param>
        /// <param name="orderNo">新订单号</param>
        /// <param name="oldOrderNo">原支付订单号</param>
        /// <param name="payAmount"></param>
        /// <param name="paytype">交易方式 2:微信 0:支付宝</param>
        /// <returns></returns>
        public JObject CancelGD(string precinctShortName, string orderNo, string oldOrderNo, decimal payAmount, string paytype)
        {
            // Builds a refund request for the gateway used by PayGD. The flow is: plain JSON
            // payload, then an RSA signature over site, version, transaction code and payload,
            // then an envelope holding the payload in Base64, then a Base64 respData in the reply.
            JObject result = new JObject();


            Encoding encoding = Encoding.GetEncoding("UTF-8");
            String signMethod = ("MD5withRSA");

            // Site code, version and the Base64 private key come from one system-parameter group
            // under entries "2", "3" and "4". The key must be something CreateKEY can turn into a
            // private key, or Sign throws.
            String siteCode = PublicFuction.CNullToStr(new SystemParamValue().getParamValue("3035151097", "2"));
            String version = PublicFuction.CNullToStr(new SystemParamValue().getParamValue("3035151097", "3"));
            String deviceType = paytype;
            String transacCode = "TMRI_ORDER_REFUND_REQUEST";
            String charset = "utf-8";
            String key = PublicFuction.CNullToStr(new SystemParamValue().getParamValue("3035151097", "4"));

            Dictionary<string, string> paramsData = new Dictionary<string, string>();
            DataTable dt = new DataTable();
            string orderTime = "";
            string sql11;
            // When orderNo is non-empty, the original order's date is read as yyyyMMdd (SQL style
            // 112) using oldOrderNo. With no matching row, merOriginalOrderDate goes out as an
            // empty string.
            if (!string.IsNullOrEmpty(orderNo))
            {
                sql11 = " select convert(varchar(10),OrderTime,112) OrderTime from wygl_charge_Orders with(nolock) where OrderNo=@OrderNo";
                ParameterList pList = new ParameterList();
                pList.addParameter("@OrderNo", SqlDbType.VarChar, 200, PublicFuction.CNullToStr(oldOrderNo));

                DataSource.Query(sql11, pList, dt);
                if (dt != null && dt.Rows.Count > 0)
                {
                    orderTime = PublicFuction.CNullToStr(dt.Rows[0][0]);
                }
            }
            // merOrderDate and transTime use the local clock at the time of the call, not the
            // original order's time.
            paramsData.Add("merOrderNo", orderNo);
            paramsData.Add("merOrderDate", DateTime.Now.ToString("yyyyMMdd"));
            paramsData.Add("transTime", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            paramsData.Add("merOriginalOrderNo", oldOrderNo);
            paramsData.Add("merOriginalOrderDate", orderTime);
            // Original and refund amount are both payAmount, so each call asks for a refund of the
            // full stated amount; decimal 12.50m is sent as "12.50".
            paramsData.Add("orininalAmount", payAmount.ToString());
            paramsData.Add("refundAmount", payAmount.ToString());
            paramsData.Add("description", "退款");

            // This JSON text is used twice: as plain text inside signContent and, Base64-encoded,
            // as the envelope's reqdata. Both must come from the same string or the signature will
            // not match.
            String reqdata = Newtonsoft.Json.JsonConvert.SerializeObject(paramsData);
            dbLog.LogMessage("光大支付退款请求：" + reqdata);
            byte[] data = encoding.GetBytes(reqdata);
            String reqData = Convert.ToBase64String(data);

            // The four parts are joined with no separators, e.g. "S1" + "1.0" +
            // "TMRI_ORDER_REFUND_REQUEST" + "{\"merOrderNo\":...}".
            String signContent = siteCode + version + transacCode + reqdata;
            dbLog.LogMessage("光大支付退款签名参与参数：signContent =" + signContent);

            String signature = Sign(signContent, key);
            dbLog.LogMessage("光大支付退款签名：signature =" + signature);


            // deviceType and charset travel only in the envelope and are not part of the signed
            // content.
            Dictionary<string, string> paramsBody = new Dictionary<string, string> { { "siteCode", siteCode },{ "version", version },{ "deviceType", deviceType },{ "transacCode", transacCode },{ "charset", charset },{ "reqdata", reqData },{ "signature", signature }};
            // The base address comes from entry "9" of the same parameter group, followed by the
            // refund path.
            String url = PublicFuction.CNullToStr(new SystemParamValue().getParamValue("3035151097", "9")) + "/LifePayment/createCommonRefundOrder.json?_locale=zh_CN";
            String req = Newtonsoft.Json.JsonConvert.SerializeObject(paramsBody);
            String respData = DoHttpPost.DoPostJsonGD(req, url);
            dbLog.LogMessage("光大支付退款Response:" + respData);
            // The reply must be a flat JSON object of string values with a respData entry. A
            // missing entry throws KeyNotFoundException and invalid Base64 throws FormatException,
            // and nothing here catches them, unlike DoRequest.
            Dictionary<string, string> respMap = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, string>>(respData);
            String respData1 = respMap["respData"];
            // respData is Base64 of UTF-8 JSON; decoding and parsing it gives the object that
            // getReturnCodeGD reads.
            String respDataPlainText = encoding.GetString(Convert.FromBase64String(respData1));
            dbLog.LogMessage("光大支付退款respData:" + respDataPlainText);

            result = JObject.Parse(respDataPlainText);

            return result;
        }

        /// <summary>
        /// (光大)退款查询
        /// </summary>
        /// <param name="precinctShortName"></param>
        /// <param name="orderNo">新订单号</param>
        /// <param name="oldOrderNo">原支付订单号</param>
        /// <param name="payAmount"></param>
        /// <param name="paytype">交易方式 2:微信 0:支付宝</param>
        /// <returns></returns>
        public JObject SearchGD(string precinctShortName, string orderNo, string oldOrderNo, decimal payAmount, string paytype)
        {
            // Follows the same sign, wrap, post and decode steps as CancelGD, using transaction
            // code TMRI_ORDER_REFUND_QUERY and the queryRefundStatus endpoint.
            JObject result = new JObject();


            Encoding encoding = Encoding.GetEncoding("UTF-8");
            String signMethod = ("MD5withRSA");

            String siteCode = PublicFuction.CNullToStr(new SystemParamValue().getParamValue("3035151097", "2"));
            String version = PublicFuction.CNullToStr(new SystemParamValue().getParamValue("3035151097", "3"));
            String deviceType = paytype;
            String transacCode = "TMRI_ORDER_REFUND_QUERY";
            String charset = "utf-8";
            String key = PublicFuction.CNullToStr(new SystemParamValue().getParamValue("3035151097", "4"));

            Dictionary<string, string> paramsData = new Dictionary<string, string>();

            // The payload carries only the refund order number and today's date; CancelGD also
            // sent today's date as merOrderDate, so the two dates match when both calls fall on
            // the same calendar day.
            paramsData.Add("merOrderNo", orderNo);
            paramsData.Add("merOrderDate", DateTime.Now.ToString("yyyyMMdd"));

            String reqdata = Newtonsoft.Json.JsonConvert.SerializeObject(paramsData);
            dbLog.LogMessage("光大支付退款查询请求：" + reqdata);
            byte[] data = encoding.GetBytes(reqdata);
            String reqData = Convert.ToBase64String(data);

            // Signed content has the same layout as in CancelGD: site code, version, transaction
            // code and plain JSON payload, with no separators.
            String signContent = siteCode + version + transacCode + reqdata;
            dbLog.LogMessage("光大支付退款查询签名参与参数：signContent =" + signContent);

            String signature = Sign(signContent, key);
            dbLog.LogMessage("光大支付退款查询签名：signature =" + signature);


            Dictionary<string, string> paramsBody = new Dictionary<string, string> { { "siteCode", siteCode }, { "version", version }, { "deviceType", deviceType }, { "transacCode", transacCode }, { "charset", charset }, { "reqdata", reqData }, { "signature", signature } };
            String url = PublicFuction.CNullToStr(new SystemParamValue().getParamValue("3035151097", "9")) + "/LifePayment/queryRefundStatus.json?_locale=zh_CN";
            String req = Newtonsoft.Json.JsonConvert.SerializeObject(paramsBody);
            String respData = DoHttpPost.DoPostJsonGD(req, url);
            dbLog.LogMessage("光大支付退款查询Response:" + respData);
            // Same decoding as CancelGD: a string map with respData, then Base64 to UTF-8 JSON.
            // Failures here propagate as exceptions.
            Dictionary<string, string> respMap = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, string>>(respData);
            String respData1 = respMap["respData"];
            String respDataPlainText = encoding.GetString(Convert.FromBase64String(respData1));
            dbLog.LogMessage("光大支付退款查询respData:" + respDataPlainText);
            result = JObject.Parse(respDataPlainText);


            return result;
        }

        /// <summary>
        /// 生成二维码（统一下单）
        /// </summary>
        /// <param name="precinctShortName">分区编号：前期填写默认值即可</param>
        /// <param name="paytype">付款方式：1.支付宝WAP收银台 2.微信WAP服务窗 3.QQWAP
        /// 100.统一下单 11.支付宝扫码支付 12.微信扫码支付 13.集成银联二维码支付 14.QQWAP扫码支付 15.微信公众号支付(微生活小程序)</param>
        /// <param name="orderNo">订单号：商户平台内唯一订单号  （使用方法01）</param>
        /// <param name="payAmount">金额：单位（元）</param>
        /// <param name="notifyUrl">交易完成异步通知url</param>
        /// <param name="body">商品描述</param>
        /// <param name="remark">备注</param>
        /// <returns></returns>
        public JObject PayGD(string precinctShortName, string paytype, string orderNo, string payAmount, string notifyUrl, string body, string remark, string acct = "")
        {
            // Creates a payment order on the RSA-signed gateway, builds the payload and envelope
            // the same way as CancelGD, and afterwards records the order number in
            // YouCuRedirectLog.
            JObject result = new JObject();


            Encoding encoding = Encoding.GetEncoding("UTF-8");
            String signMethod = ("MD5withRSA");

            String siteCode = PublicFuction.CNullToStr(new SystemParamValue().getParamValue("3035151097", "2"));
            String version = PublicFuction.CNullToStr(new SystemParamValue().getParamValue("3035151097", "3"));
            String deviceType = paytype;
            String transacCode = "TMRI_ORDER_CREATE";
            String charset = "utf-8";
            String key = PublicFuction.CNullToStr(new SystemParamValue().getParamValue("3035151097", "4"));

            Dictionary<string, string> paramsData = new Dictionary<string, string>();
            DataTable dt = new DataTable();
            string itemCode = "";
            string sql11;
            // itemCode is PreSaleNo from the first non-deleted CRM_HouseInfo row with ResKind '1'
            // whose HouseShortName equals precinctShortName. It stays empty when the precinct is
            // empty or no row matches.
            if (!string.IsNullOrEmpty(precinctShortName))
            {
                sql11 = " SELECT TOP 1 PreSaleNo FROM CRM_HouseInfo WITH(NOLOCK) where ResKind='1' and HouseShortName=@HouseShortName and IsDelete=0";
                ParameterList pList = new ParameterList();
                pList.addParameter("@HouseShortName", SqlDbType.VarChar, 200, PublicFuction.CNullToStr(precinctShortName));
                DataSource.Query(sql11, pList, dt);
                if (dt != null && dt.Rows.Count > 0)
                {
                    itemCode = PublicFuction.CNullToStr(dt.Rows[0][0]);
                }
            }
            // paytype "8" changes three things in this method: a payType of ALIBMin is added to
            // the payload, miniOrApp "00" is added to the envelope, and the endpoint comes from
            // parameter "8" instead of "1". These three checks need to stay in step.
            if (paytype == "8")
            {
                paramsData.Add("payType", "ALIBMin");
            }
            paramsData.Add("itemCode", itemCode);
            paramsData.Add("merOrderNo", orderNo);
            paramsData.Add("merOrderDate", DateTime.Now.ToString("yyyyMMdd"));
            paramsData.Add("transTime", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            paramsData.Add("appName", "光大支付");
            paramsData.Add("appVersion", version);
            // billKey and userId are both filled with the order number, and payAmount is passed on
            // as the caller's string.
            paramsData.Add("payAmount", payAmount);
            paramsData.Add("billKey", orderNo);
            paramsData.Add("userId", orderNo);
            paramsData.Add("redirectUrl", "");
            string vv = "";
            try
            {
                // The notify address comes from the Notify_Url app setting; a missing setting or a
                // configuration error leaves it empty instead of failing the payment.
                vv = ConfigurationManager.AppSettings["Notify_Url"] == null ? "" : System.Configuration.ConfigurationManager.AppSettings["Notify_Url"];
            }
            catch
            {
                vv = "";
            }
            paramsData.Add("notifyUrl", vv);
            // commPara is a string that holds JSON, so serialization escapes it into a nested
            // string: "commPara":"{\"wholemsg\":{}}".
            paramsData.Add("commPara", "{\"wholemsg\":{}}");
            String reqdata = Newtonsoft.Json.JsonConvert.SerializeObject(paramsData);
            dbLog.LogMessage("光大支付请求：" + reqdata);
            byte[] data = encoding.GetBytes(reqdata);
            String reqData = Convert.ToBase64String(data);

            // Signed content is site code, version, TMRI_ORDER_CREATE and the plain payload JSON
            // joined together, the same layout the refund calls use.
            String signContent = siteCode + version + transacCode + reqdata;
            dbLog.LogMessage("光大支付签名参与参数：signContent =" + signContent);

            String signature = Sign(signContent, key);
            dbLog.LogMessage("光大支付签名：signature =" + signature);
            Dictionary<string, string> paramsBody = new Dictionary<string, string> { { "siteCode", siteCode },{ "version", version },{ "deviceType", deviceType },{ "transacCode", transacCode },{ "charset", charset }
                ,{ "reqdata", reqData },{ "signature", signature }};
            // miniOrApp goes into the envelope after signing, so it is not covered by the
            // signature.
            if (paytype == "8")
            {
                paramsBody.Add("miniOrApp", "00");
            }
            String url = PublicFuction.CNullToStr(new SystemParamValue().getParamValue("3035151097", "1"));
            if (paytype == "8")
            {
                url = PublicFuction.CNullToStr(new SystemParamValue().getParamValue("3035151097", "8"));
            }
            String req = Newtonsoft.Json.JsonConvert.SerializeObject(paramsBody);
            String respData = DoHttpPost.DoPostJsonGD(req, url);
            dbLog.LogMessage("光大支付Response:" + respData);
            // Same reply handling as the refund calls. An exception here happens before the log
            // insert below, so failed calls leave no YouCuRedirectLog row.
            Dictionary<string, string> respMap = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, string>>(respData);
            String respData1 = respMap["respData"];
            String respDataPlainText = encoding.GetString(Convert.FromBase64String(respData1));
            dbLog.LogMessage("光大支付respData:" + respDataPlainText);
            result = JObject.Parse(respDataPlainText);
            //记录日志
            string sql = "insert into YouCuRedirectLog(channelId,payItemNo,orderNo,createTime,runTimes,returnMsg,dBId)VALUES('" + DateTime.Now.ToString("yyyyMMdd") + "','',@OrderNo,getdate(),0,'','1')";
            ParameterList logParams = new ParameterList();
            logParams.addParameter("@OrderNo", SqlDbType.VarChar, 200, PublicFuction.CNullToStr(orderNo));
            AddYouCuRedirectLog(sql, logParams);


            return result;
        }

        /// <summary>
        /// Runs the insert through its own SqlConnection built from the decrypted ConnectionString
        /// app setting, separate from the DataSource.Query calls elsewhere in this class.
        /// </summary>
        private void AddYouCuRedirectLog(string sql, ParameterList pList)
        {
            // If the ConnectionString setting is absent, the indexer returns null and ToString
            // throws NullReferenceException.
            string connectionString = PublicFuction.Decrypt(ConfigurationSettings.AppSettings["ConnectionString"].ToString());
            SqlConnection objConn = new SqlConnection(connectionString);
            DataSource.Execute(objConn, sql, pList);
        }

        /// <summary>
        /// 取得Authorization 
        /// </summary>
        /// <param name="appid">应用ID</param>
        /// <param name="appkey">应用Key</param>
        /// <param name="timestamp">时间戳</param>
        /// <param name="nonce">64位长度以内的随机字符串</param>
        /// <param name="body">请求体JSON字符</param>
        /// <returns></returns>
        public string GetAuthorization(string appid, string appkey, string timestamp, string nonce, string body)
        {
            // First part of the header: the SHA-256 of the UTF-8 body as lowercase hex, two
            // characters per byte, 64 characters in all.
            SHA256 sha256 = new SHA256CryptoServiceProvider();

            // The body hashed here must be byte-for-byte what PostYL sends; the YL callers pass
            // the same pars string and UTF-8 to both, which keeps the digest valid.
            byte[] sha256Bytes = sha256.ComputeHash(Encoding.UTF8.GetBytes(body));
            StringBuilder strBuilder = new StringBuilder();

            for (int i = 0; i < sha256Bytes.Length; i++)
            {
                strBuilder.Append(sha256Bytes[i].ToString("x2"));
            }


            // The key and the message are read as ASCII, so any non-ASCII character in them would
            // be encoded as '?'.
            ASCIIEncoding encoding = new ASCIIEncoding();
            byte[] keyByte = encoding.GetBytes(appkey);
            // The HMAC message is appid + timestamp + nonce + hex digest with no separators, e.g.
            // "A1" + "T" + "N" + "9f86...".
            byte[] dataBytes = encoding.GetBytes(appid + timestamp + nonce + strBuilder.ToString());
            String authorization;
            // HMAC-SHA256 keyed with appkey and Base64-encoded, then placed in a header such as
            // OPEN-BODY-SIG AppId="A1", Timestamp="T", Nonce="N", Signature="...".
            using (var hmac = new HMACSHA256(keyByte))
            {
                byte[] hmacBytes = hmac.ComputeHash(dataBytes);
                String signature = Convert.ToBase64String(hmacBytes);
                authorization = ("OPEN-BODY-SIG AppId=\"" + appid + "\", Timestamp=\"" + timestamp + "\", Nonce=\"" + nonce + "\", Signature=\"" + signature + "\"");
            }
            return authorization;
        }

        /// <summary>
        /// Posts pars as JSON with the given Authorization header and returns the response body as
        /// text, including the body of HTTP error replies, so callers can parse the gateway's error
        /// JSON.
        /// </summary>
        public string PostYL(string url, string pars, string authorization, Encoding encode)
        {
            string result = "";
            HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);
            req.Method = "POST";
            req.ContentType = "application/json";
            req.Headers.Add("Authorization", authorization);
            byte[] p = encode.GetBytes(pars);
            // Content-Length is the byte count after encoding, not the character count, so
            // multibyte text is sized correctly.
            req.ContentLength = p.Length;

            // The request body is fully written and the stream disposed before GetResponse is
            // called.
            using (Stream reqStream = req.GetRequestStream())
            {
                reqStream.Write(p, 0, p.Length);
                reqStream.Close();
            }

            HttpWebResponse res;
            // A non-success HTTP status raises WebException, and its Response still carries the
            // gateway's body. When no response arrived at all, ex.Response is null and the read
            // below throws NullReferenceException.
            try
            {
                res = (HttpWebResponse)req.GetResponse();
                Stream stream = res.GetResponseStream();
            }
            catch (WebException ex)
            {
                res = (HttpWebResponse)ex.Response;
            }
            using (StreamReader reader = new StreamReader(res.GetResponseStream(), encode))
            {
                result = reader.ReadToEnd();

                // The body is also written to the console as well as returned.
                Console.WriteLine("result:" + result);
            }

            return result;
        }

        /// <summary>
        /// 退款
        /// </summary>
        /// <param name="precinctShortName"></param>
        /// <param name="orderNo">新订单号</param>
        /// <param name="oldOrderNo">原支付订单号</param>
        /// <param name="payAmount"></param>
        /// <returns></returns>
        public JObject CancelYL(string precinctShortName, string orderNo, string oldOrderNo, string payAmount)
        {
            // Sends a refund for a payment that PayYL created. The endpoint, appid, appkey,
            // instMid and bill-number prefix come from entries "3", "1", "2", "4" and "5" of one
            // parameter group.
            JObject result = new JObject();
            string url = PublicFuction.CNullToStr(new SystemParamValue().getParamValue("30350148", "3"));
            string appid = PublicFuction.CNullToStr(new SystemParamValue().getParamValue("30350148", "1"));
            string appkey = PublicFuction.CNullToStr(new SystemParamValue().getParamValue("30350148", "2"));
            string key = PublicFuction.CNullToStr(new SystemParamValue().getParamValue("30350148", "4"));
            string preStr = PublicFuction.CNullToStr(new SystemParamValue().getParamValue("30350148", "5"));
            // The refund address is made from the configured QR-code address, e.g.
            // ".../bills/get-qrcode" becomes ".../bills/refund"; a configured address without that
            // text is used as it is.
            url = url.Replace("get-qrcode", "refund");
            DataTable dt = new DataTable();
            string mid = "";//子商户号
            string tid = "";//终端号
            string sql = "";
            // mid and tid come from the precinct's CRM_HouseInfo row and stay empty when the
            // precinct is empty or no row matches.
            if (!string.IsNullOrEmpty(precinctShortName))
            {
                sql = " SELECT TOP 1 MID,TID FROM CRM_HouseInfo WITH(NOLOCK) where ResKind='1' and HouseShortName=@HouseShortName and IsDelete=0";
                ParameterList pList = new ParameterList();
                pList.addParameter("@HouseShortName", SqlDbType.VarChar, 200, PublicFuction.CNullToStr(precinctShortName));
                DataSource.Query(sql, pList, dt);
                if (dt != null && dt.Rows.Count > 0)
                {
                    mid = PublicFuction.CNullToStr(dt.Rows[0][0]);
                    tid = PublicFuction.CNullToStr(dt.Rows[0][1]);
                }
            }
            YLCancel obj = new YLCancel();
            // billDate defaults to today and is replaced by the original order's date in
            // yyyy-MM-dd (SQL style 23) when that order is found with a non-empty time.
            obj.billDate = DateTime.Now.ToString("yyyy-MM-dd");
            DataTable odt = new DataTable();
            ParameterList oList = new ParameterList();
            oList.addParameter("@OrderNo", SqlDbType.VarChar, 200, PublicFuction.CNullToStr(oldOrderNo));
            DataSource.Query(" select convert(varchar(10),OrderTime,23) OrderTime from wygl_charge_Orders with(nolock) where OrderNo=@OrderNo", oList, odt);
            if (odt != null && odt.Rows.Count > 0 && PublicFuction.CNullToStr(odt.Rows[0][0]) != "")
            {
                obj.billDate = PublicFuction.CNullToStr(odt.Rows[0][0]);
            }
            // billNo must match the one PayYL sent, so it uses the same prefix: prefix "P" and
            // original order "1001" give "P1001". The refund's own number in refundOrderId has no
            // prefix.
            obj.billNo = preStr + oldOrderNo;
            obj.instMid = key;
            obj.mid = mid;//商户号
            obj.requestTimestamp = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            obj.tid = tid;//终端号
            obj.refundAmount = payAmount;
            obj.refundOrderId = orderNo;
            string pars = Newtonsoft.Json.JsonConvert.SerializeObject(obj);
            // timestamp and nonce are the same second-resolution value (yyyyMMddHHmmss), so two
            // calls in the same second share a nonce.
            string timestamp = DateTime.Now.ToString("yyyyMMddHHmmss");
            string nonce = DateTime.Now.ToString("yyyyMMddHHmmss");
            dbLog.LogMessage("银联退款请求:" + pars);
            // The same pars string is hashed for the header and posted as the body, which is what
            // keeps the signature valid.
            string authorization = GetAuthorization(appid, appkey, timestamp, nonce, pars);
            dbLog.LogMessage("银联退款GetAuthorization返回:" + authorization);
            dbLog.LogMessage("银联退款请求下发:" + pars);
            string sJson = PostYL(url, pars, authorization, System.Text.Encoding.UTF8);
            dbLog.LogMessage("银联退款请求返回:" + sJson);
            // PostYL's text is parsed without a try here, so a non-JSON reply throws to the
            // caller.
            result = JObject.Parse(sJson);
            return result;
        }

        /// <summary>
        /// 生成二维码（统一下单）
        /// </summary>
        /// <param name="precinctShortName">分区编号：前期填写默认值即可</param>
        /// <param name="paytype">付款方式：1.支付宝WAP收银台 2.微信WAP服务窗 3.QQWAP
        /// 100.统一下单 11.支付宝扫码支付 12.微信扫码支付 13.集成银联二维码支付 14.QQWAP扫码支付 15.微信公众号支付(微生活小程序)</param>
        /// <param name="orderNo">订单号：商户平台内唯一订单号  （使用方法01）</param>
        /// <param name="payAmount">金额：单位（元）</param>
        /// <param name="notifyUrl">交易完成异步通知url</param>
        /// <param name="body">商品描述</param>
        /// <param name="remark">备注</param>
        /// <returns></returns>
        public JObject PayYL(string precinctShortName, string paytype, string orderNo, string payAmount, string notifyUrl, string body, string remark, string acct = "")
        {
            // Requests a payment QR bill from the HMAC-signed gateway, using the same parameter
            // group, the same precinct lookup and the same header flow as CancelYL.
            JObject result = new JObject();
            string url = PublicFuction.CNullToStr(new SystemParamValue().getParamValue("30350148", "3"));
            string appid = PublicFuction.CNullToStr(new SystemParamValue().getParamValue("30350148", "1"));
            string appkey = PublicFuction.CNullToStr(new SystemParamValue().getParamValue("30350148", "2"));
            string key = PublicFuction.CNullToStr(new SystemParamValue().getParamValue("30350148", "4"));
            string preStr = PublicFuction.CNullToStr(new SystemParamValue().getParamValue("30350148", "5"));
            string notifyUrl1 = "";
            try
            {
                // notifyUrl1 comes from the Notify_Url app setting and is empty when the setting
                // is missing or reading it fails.
                notifyUrl1 = ConfigurationManager.AppSettings["Notify_Url"] == null ? "" : System.Configuration.ConfigurationManager.AppSettings["Notify_Url"];
            }
            catch
            {
                notifyUrl1 = "";
            }
            DataTable dt = new DataTable();
            string mid = "";//子商户号
            string tid = "";//终端号
            string sql = "";
            // mid and tid come from the first matching CRM_HouseInfo row and stay empty when none
            // is found.
            if (!string.IsNullOrEmpty(precinctShortName))
            {
                sql = " SELECT TOP 1 MID,TID FROM CRM_HouseInfo WITH(NOLOCK) where ResKind='1' and HouseShortName=@HouseShortName and IsDelete=0";
                ParameterList pList = new ParameterList();
                pList.addParameter("@HouseShortName", SqlDbType.VarChar, 200, PublicFuction.CNullToStr(precinctShortName));
                DataSource.Query(sql, pList, dt);
                if (dt != null && dt.Rows.Count > 0)
                {
                    mid = PublicFuction.CNullToStr(dt.Rows[0][0]);
                    tid = PublicFuction.CNullToStr(dt.Rows[0][1]);
                }
            }
            YLObj obj = new YLObj();
            // billDate is today's date in yyyy-MM-dd. billNo is the prefix plus orderNo, the same
            // form CancelYL later rebuilds from the original order number.
            obj.billDate = DateTime.Now.ToString("yyyy-MM-dd");
            obj.billDesc = remark;
            obj.billNo = preStr + orderNo;
            obj.instMid = key;
            obj.mid = mid;
            obj.notifyUrl = notifyUrl1;
            obj.requestTimestamp = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            obj.tid = tid;
            obj.totalAmount = payAmount;
            // Json.NET writes YLObj's public properties under their declared names
            // (requestTimestamp, mid, ...); the private backing fields are not serialized, and
            // unset properties appear as null.
            string pars = Newtonsoft.Json.JsonConvert.SerializeObject(obj);
            string timestamp = DateTime.Now.ToString("yyyyMMddHHmmss");
            string nonce = DateTime.Now.ToString("yyyyMMddHHmmss");
            dbLog.LogMessage("银联支付请求:" + pars);
            // The header is computed over pars exactly as it will be posted; changing pars after
            // this line would invalidate the signature.
            string authorization = GetAuthorization(appid, appkey, timestamp, nonce, pars);
            dbLog.LogMessage("银联支付GetAuthorization返回:" + authorization);
            string sJson = PostYL(url, pars, authorization, System.Text.Encoding.UTF8);
            dbLog.LogMessage("银联支付返回:" + sJson);
            // The parsed reply is what getReturnCodeYL reads through errCode and errMsg.
            result = JObject.Parse(sJson);
            return result;
        }

        /// <summary>
        /// 生成二维码（统一下单）
        /// </summary>
        /// <param name="precinctShortName">分区编号：前期填写默认值即可</param>
        /// <param name="orderNo">订单号</param>
        /// <param name="payAmount">金额：单位（元）</param>
        /// <param name="notifyUrl">交易完成异步通知url</param>
        /// <param name="body">商品描述</param>
        /// <param name="remark">备注</param>
        /// <returns></returns>
        public JObject PayYLOrder(string precinctShortName, string subAppId, string orderNo, string payAmount, string notifyUrl, string body, string remark, string subOpenId = "")
        {
            // Places a mini-program order on the HMAC-signed gateway, with the same credentials,
            // precinct lookup and signing as PayYL.
            JObject result = new JObject();
            string url = PublicFuction.CNullToStr(new SystemParamValue().getParamValue("30350148", "3"));
            // The unified-order address comes from the configured QR address, e.g.
            // ".../bills/get-qrcode" becomes ".../wx/unified-order"; without that text the address
            // is left unchanged.
            url = url.Replace("bills/get-qrcode", "wx/unified-order");
            string appid = PublicFuction.CNullToStr(new SystemParamValue().getParamValue("30350148", "1"));
            string appkey = PublicFuction.CNullToStr(new SystemParamValue().getParamValue("30350148", "2"));
            string key = PublicFuction.CNullToStr(new SystemParamValue().getParamValue("30350148", "4"));
            string preStr = PublicFuction.CNullToStr(new SystemParamValue().getParamValue("30350148", "5"));
            string notifyUrl1 = "";
            try
            {
                notifyUrl1 = ConfigurationManager.AppSettings["Notify_Url"] == null ? "" : System.Configuration.ConfigurationManager.AppSettings["Notify_Url"];
            }
            catch
            {
                notifyUrl1 = "";
            }
            DataTable dt = new DataTable();
            string mid = "";//子商户号
            string tid = "";//终端号
            string sql = "";
            // mid and tid come from CRM_HouseInfo for the precinct and stay empty when nothing
            // matches.
            if (!string.IsNullOrEmpty(precinctShortName))
            {
                sql = " SELECT TOP 1 MID,TID FROM CRM_HouseInfo WITH(NOLOCK) where ResKind='1' and HouseShortName=@HouseShortName and IsDelete=0";
                ParameterList pList = new ParameterList();
                pList.addParameter("@HouseShortName", SqlDbType.VarChar, 200, PublicFuction.CNullToStr(precinctShortName));
                DataSource.Query(sql, pList, dt);
                if (dt != null && dt.Rows.Count > 0)
                {
                    mid = PublicFuction.CNullToStr(dt.Rows[0][0]);
                    tid = PublicFuction.CNullToStr(dt.Rows[0][1]);
                }
            }
            YLOrder obj = new YLOrder();
            obj.requestTimestamp = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            // merOrderId carries the same prefix as PayYL's billNo, so the order number the
            // gateway sees differs from orderNo by that prefix.
            obj.merOrderId = preStr + orderNo;
            obj.mid = mid;
            obj.tid = tid;
            obj.totalAmount = payAmount;
            obj.subAppId = subAppId;
            // tradeType is fixed to MINI, and originalAmount and totalAmount are both payAmount,
            // so no discount is expressed; subOpenId is sent as an empty string when not given.
            obj.tradeType = "MINI";
            obj.subOpenId = subOpenId;
            obj.notifyUrl = notifyUrl1;
            obj.orderDesc = remark;
            obj.originalAmount = payAmount;
            // Serialized from YLOrder's public properties; this string is both hashed by
            // GetAuthorization and posted by PostYL.
            string pars = Newtonsoft.Json.JsonConvert.SerializeObject(obj);
            string timestamp = DateTime.Now.ToString("yyyyMMddHHmmss");
            string nonce = DateTime.Now.ToString("yyyyMMddHHmmss");
            dbLog.LogMessage("银联订单支付请求:" + pars);
            string authorization = GetAuthorization(appid, appkey, timestamp, nonce, pars);
            dbLog.LogMessage("银联订单支付GetAuthorization返回:" + authorization);
            string sJson = PostYL(url, pars, authorization, System.Text.Encoding.UTF8);
            dbLog.LogMessage("银联订单支付返回:" + sJson);
            result = JObject.Parse(sJson);
            return result;
        }

        public string Sign(string content, String privatekey)
        {
            // Creates an MD5withRSA signature through BouncyCastle with the private key decoded by
            // CreateKEY, over the UTF-8 bytes of content.
            var encoding = Encoding.GetEncoding("UTF-8");
            var SIGN_ALGORITHMS = "MD5withRSA";

            var privateKey = CreateKEY(true, privatekey);

            var signer = SignerUtilities.GetSigner(SIGN_ALGORITHMS);
            signer.Init(true, privateKey);
            var data = encoding.GetBytes(content);
            signer.BlockUpdate(data, 0, data.Length);
            // GenerateSignature returns raw bytes as long as the RSA modulus, e.g. 128 bytes for a
            // 1024-bit key.
            var raw = signer.GenerateSignature();
            

            var base64Str = Convert.ToBase64String(raw);

            // Base64 is applied twice: raw bytes to Base64 text, then that text's UTF-8 bytes to
            // Base64 again. A 128-byte signature becomes 172 characters, then 232.
            return Convert.ToBase64String(encoding.GetBytes(base64Str));
        }

        static AsymmetricKeyParameter CreateKEY(bool isPrivate, string key)
        {
            // The key must be Base64 DER. Private keys go to PrivateKeyFactory, which reads
            // PKCS#8, and public keys to PublicKeyFactory, which reads SubjectPublicKeyInfo; bad
            // Base64 throws FormatException.
            var bytes = Convert.FromBase64String(key);
            return isPrivate ? PrivateKeyFactory.CreateKey(bytes) : PublicKeyFactory.CreateKey(bytes);
        }


        /// <summary>
        /// 扫码支付
        /// </summary>
        /// <param name="precinctShortName">分区编号：前期填写默认值即可</param>
        /// <param name="authcode">扫码结果</param>
        /// <param name="orderNo">订单号：商户平台内唯一订单号 （使用方法01）</param>
        /// <param name="payAmount">金额：单位（元）</param>
        /// <param name="body">商品描述</param>
        /// <param name="remark">备注</param>
        /// <param name="Devicetype">终端上送为设备类型（安卓） 00 苹果:01 电话:02 平板:03 云音箱:04 手机:05 微信:10 </param>
        /// <param name="Termno">公司标识，分体模式时必填，一体模式为空</param>
        /// <param name="appversion">APP版本号</param>
        /// <param name="longitude">经度</param>
        /// <param name="latitude">纬度</param>
        /// <param name="deviceip">设备IP</param>
        /// <returns></returns>
        public JObject ScanQrPay(string precinctShortName, string authcode, string orderNo, string payAmount, string body, string remark,
            string Devicetype = "", string Termno = "", string appversion = "", string longitude = "", string latitude = "", string deviceip = "")
        {
            // Takes a payment from a code shown by the customer and scanned by the merchant. It
            // may first make sure the terminal is registered, then posts scanqrpay and polls Query
            // when the reply reports a timeout.
            Dictionary<string, string> param = InitParam(precinctShortName);
            param.Add("authcode", authcode);
            param.Add("reqsn", orderNo);
            param.Add("trxamt", payAmount);
            param.Add("body", body);
            param.Add("remark", remark);

            /// -------------------
            /// terminfo 百富T1新增参数，没有设置termno值是返回2033无效的终端错误，如果终端唯一码对应多个终端才需要传送termno
            /// -------------------
            string terminfo;
            // terminfo is only sent when appversion is non-empty; its JSON is built by string
            // concatenation with termsn always empty.
            if (PublicFuction.CNullToStr(appversion) != "")
            {
                terminfo = "{\"termsn\":\"\",\"appversion\":\"" + appversion + "\",\"longitude\":\"" + longitude + "\",\"latitude\":\"" + latitude + "\",\"termno\":\"" + Termno + "\",\"devicetype\":\"" + Devicetype + "\",\"deviceip\":\"" + deviceip + "\"}";
                param.Add("terminfo", terminfo);
            }

            /// -------------------
            /// 百富T1新增，终端不存在时告知客户端，如果终端商户没有新增终端时接口返回应答码：2033
            /// -------------------
            Dictionary<string, string> termParam;
            JObject termResult;
            // The terminal check runs only for device type "11" with a Termno; other devices go
            // straight to the payment request.
            if (Devicetype == "11" && Termno != "")
            {
                // The terminal calls use the type 1 set (ids only, no key) plus termno and
                // signtype RSA, and go to SETVER_URL_ZD because uType is 1.
                termParam = InitParam(precinctShortName, 1);
                termParam.Add("termno", Termno);
                termParam.Add("signtype", "RSA");
                termResult = DoRequest("qryterm", termParam, 1);
                // Any retcode other than SUCCESS, including a FAIL from a network error, leads to
                // an addterm attempt that reuses termParam with the extra fields.
                if (!"SUCCESS".Equals(PublicFuction.CNullToStr(termResult["retcode"])))
                {
                    // 如果不存在终端则新增终端
                    termParam.Add("devicetype", Devicetype);
                    termParam.Add("operation", "00");
                    termParam.Add("termstate", "00");
                    termParam.Add("termaddress", "示例市示例区示例路1号示例花园");
                    termResult = DoRequest("addterm", termParam, 1);
                    // If adding the terminal also fails, that reply is returned and no payment
                    // request is sent.
                    if (!"SUCCESS".Equals(PublicFuction.CNullToStr(termResult["retcode"])))
                    {
                        // 如果不存在新增仍未生效则直接返回异常信息给客户端
                        return termResult;
                    }
                }
            }
            // Any failure here comes back as a FAIL object, so the caller reads the outcome
            // through getReturnCode.
            JObject result = DoRequest("scanqrpay", param);

            // 如果请求超时，则查询1分钟（12*5秒）看交易是否最终成功
            if ("2000".Equals(PublicFuction.CNullToStr(result["trxstatus"])))
            {
                // The result is preset to a timeout error so that, if every query still reports
                // "2000", the caller gets a FAIL reply that getReturnCode maps to -1.
                result = dealError("交易超时！");
                int i = 0;
                // The loop checks i before incrementing and runs for i = 0 through 12, so there
                // are at most 13 queries and 65 seconds of sleep.
                while (!(i++ > 12))
                {
                    // The sleep blocks the calling thread for the whole polling period.
                    System.Threading.Thread.Sleep(5000);
                    JObject queryResult = Query(precinctShortName, orderNo);
                    // Any reply without trxstatus "2000" ends the loop, including a FAIL object
                    // from a network error, which has no trxstatus. That reply becomes the result.
                    if (!"2000".Equals(PublicFuction.CNullToStr(queryResult["trxstatus"])))
                    {
                        result = queryResult;
                        break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// 订单查询
        /// </summary>
        /// <param name="precinctShortName">分区编号：前期填写默认值即可</param>
        /// <param name="orderNo">订单号：商户平台内唯一订单号 （使用方法01）</param>
        /// <returns></returns>
        public JObject Query(string precinctShortName, string orderNo)
        {
            // Looks up an order by the reqsn it was created with, using the type 0 parameter set.
            Dictionary<string, string> param = InitParam(precinctShortName);
            param.Add("reqsn", orderNo);
            // subbranch is taken out before signing, so it is neither signed nor sent for queries;
            // Remove does nothing if the key is absent.
            param.Remove("subbranch");
            return DoRequest("query", param);
        }

        /// <summary>
        /// 支持主扫被扫、消费撤销、预授权撤销、预授权完成撤销
        /// </summary>
        /// <param name="precinctShortName">分区编号：前期填写默认值即可</param>
        /// <param name="orderNo">订单号：商户平台内唯一订单号 （使用方法01）</param>
        /// <param name="oldOrderNo">原订单号：需要撤销的交易请求时传入的reqsn，原订单号，调用的时候注意原订单号不要写错，否则会产生未知关系或造成逻辑错误</param>
        /// <param name="payAmount">金额：单位（元）</param>
        /// <returns></returns>
        public JObject Cancel(string precinctShortName, string orderNo, string oldOrderNo, string payAmount)
        {
            // reqsn is the new cancel order's number and oldreqsn identifies the payment to
            // reverse; trxamt is the amount to cancel.
            Dictionary<string, string> param = InitParam(precinctShortName);
            param.Add("reqsn", orderNo);
            param.Add("oldreqsn", oldOrderNo);
            param.Add("trxamt", payAmount);
            return DoRequest("cancel", param);
        }
        /// <summary>
        /// Request body for PayYL. Json.NET writes each public property under its exact name, all
        /// values are strings, and unset properties go out as null.
        /// </summary>
        public class YLObj
        {
            private string _requestTimestamp;
            private string _mid;
            private string _tid;
            private string _instMid;
            private string _billNo;
            private string _billDate;
            private string _totalAmount;
            private string _notifyUrl;
            private string _billDesc;
            public string requestTimestamp
            {
                get { return _requestTimestamp; }
                set { _requestTimestamp = value; }
            }
            public string mid
            {
                get { return _mid; }
                set { _mid = value; }
            }
            public string tid
            {
                get { return _tid; }
                set { _tid = value; }
            }
            public string instMid
            {
                get { return _instMid; }
                set { _instMid = value; }
            }
            public string billNo
            {
                get { return _billNo; }
                set { _billNo = value; }
            }
            public string billDate
            {
                get { return _billDate; }
                set { _billDate = value; }
            }
            public string totalAmount
            {
                get { return _totalAmount; }
                set { _totalAmount = value; }
            }
            public string notifyUrl
            {
                get { return _notifyUrl; }
                set { _notifyUrl = value; }
            }
            public string billDesc
            {
                get { return _billDesc; }
                set { _billDesc = value; }
            }
        }
        /// <summary>
        /// Request body for PayYLOrder's mini-program order. The property names are the JSON field
        /// names, and merOrderId already carries the parameter-group prefix.
        /// </summary>
        public class YLOrder
        {
            private string _requestTimestamp;
            private string _merOrderId;
            private string _mid;
            private string _tid;
            private string _originalAmount;
            private string _totalAmount;
            private string _subAppId;
            private string _tradeType;
            private string _subOpenId;
            private string _notifyUrl;
            private string _orderDesc;
            public string requestTimestamp
            {
                get { return _requestTimestamp; }
                set { _requestTimestamp = value; }
            }
            public string merOrderId
            {
                get { return _merOrderId; }
                set { _merOrderId = value; }
            }
            public string mid
            {
                get { return _mid; }
                set { _mid = value; }
            }
            public string tid
            {
                get { return _tid; }
                set { _tid = value; }
            }
            public string originalAmount
            {
                get { return _originalAmount; }
                set { _originalAmount = value; }
            }
            public string totalAmount
            {
                get { return _totalAmount; }
                set { _totalAmount = value; }
            }
            public string subAppId
            {
                get { return _subAppId; }
                set { _subAppId = value; }
            }
            public string tradeType
            {
                get { return _tradeType; }
                set { _tradeType = value; }
            }
            public string subOpenId
            {
                get { return _subOpenId; }
                set { _subOpenId = value; }
            }
            public string notifyUrl
            {
                get { return _notifyUrl; }
                set { _notifyUrl = value; }
            }
            public string orderDesc
            {
                get { return _orderDesc; }
                set { _orderDesc = value; }
            }
        }
        /// <summary>
        /// Request body for CancelYL. billNo and billDate identify the original PayYL bill, and
        /// refundOrderId is the refund's own unprefixed order number.
        /// </summary>
        public class YLCancel
        {
            private string _requestTimestamp;
            private string _mid;
            private string _tid;
            private string _instMid;
            private string _billNo;
            private string _billDate;
            private string _refundAmount;
            private string _refundOrderId;
            public string requestTimestamp
            {
                get { return _requestTimestamp; }
                set { _requestTimestamp = value; }
            }
            public string mid
            {
                get { return _mid; }
                set { _mid = value; }
            }
            public string tid
            {
                get { return _tid; }
                set { _tid = value; }
            }
            public string instMid
            {
                get { return _instMid; }
                set { _instMid = value; }
            }
            public string billNo
            {
                get { return _billNo; }
                set { _billNo = value; }
            }
            public string billDate
            {
                get { return _billDate; }
                set { _billDate = value; }
            }
            public string refundAmount
            {
                get { return _refundAmount; }
                set { _refundAmount = value; }
            }
            public string refundOrderId
            {
                get { return _refundOrderId; }
                set { _refundOrderId = value; }
            }
        }

    }
}
