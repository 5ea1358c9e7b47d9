// Stands in for Com.Alipay.Business.AlipayTradeImpl of the Alipay F2FPayDll.dll. The Alipay gateway is a
// billing service that cannot be reached here: the signed request goes to Gateway, which answers that
// the trade is not paid unless a test sets it to something else.
using System;
using System.Collections.Generic;
using Aop.Api;
using Aop.Api.Response;
using Com.Alipay.Domain;
using Com.Alipay.Model;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Com.Alipay.Business
{
    public class AlipayTradeImpl : IAlipayTradeService
    {
        /// <summary>
        /// Takes the signed request parameters and gives the gateway's JSON reply.
        /// </summary>
        public static Func<IDictionary<string, string>, string> Gateway = UnpaidGateway;

        /// <summary>
        /// Stored but never read: each request goes to the static Gateway delegate instead of being
        /// posted to this URL, as the Alipay library does.
        /// </summary>
        private string serverUrl;
        private string appId;
        private string merchant_private_key;
        private string format;
        private string version;
        private string sign_type;
        private string alipay_public_key;
        private string charset;

        public AlipayTradeImpl(string serverUrl, string appId, string merchant_private_key, string format, string version, string sign_type, string alipay_public_key, string charset)
        {
            this.serverUrl = serverUrl;
            this.appId = appId;
            this.merchant_private_key = merchant_private_key;
            this.format = format;
            this.version = version;
            this.sign_type = sign_type;
            this.alipay_public_key = alipay_public_key;
            this.charset = charset;
        }

        public AlipayF2FPayResult tradePay(AlipayTradePayContentBuilder builder, string notify_url)
        {
            AlipayF2FPayResult result = new AlipayF2FPayResult();
            string reply;
            try
            {
                reply = Send("alipay.trade.pay", builder.BuildJson(), notify_url);
            }
            catch (Exception)
            {
                result.Status = ResultEnum.UNKNOWN;
                return result;
            }
            result.response = Parse<AlipayTradePayResponse>(reply, "alipay_trade_pay_response");
            result.Status = StatusOf(result.response);
            return result;
        }

        public AlipayF2FPrecreateResult tradePrecreate(AlipayTradePrecreateContentBuilder builder, string notify_url)
        {
            AlipayF2FPrecreateResult result = new AlipayF2FPrecreateResult();
            string reply;
            try
            {
                reply = Send("alipay.trade.precreate", builder.BuildJson(), notify_url);
            }
            catch (Exception)
            {
                result.Status = ResultEnum.UNKNOWN;
                return result;
            }
            result.response = Parse<AlipayTradePrecreateResponse>(reply, "alipay_trade_precreate_response");
            result.Status = StatusOf(result.response);
            return result;
        }

        public AlipayF2FRefundResult tradeRefund(AlipayTradeRefundContentBuilder builder)
        {
            AlipayF2FRefundResult result = new AlipayF2FRefundResult();
            string reply;
            try
            {
                reply = Send("alipay.trade.refund", builder.BuildJson(), null);
            }
            catch (Exception)
            {
                result.Status = ResultEnum.UNKNOWN;
                return result;
            }
            result.response = Parse<AlipayTradeRefundResponse>(reply, "alipay_trade_refund_response");
            result.Status = StatusOf(result.response);
            return result;
        }

        private string Send(string method, string bizContent, string notify_url)
        {
            Dictionary<string, string> txtParams = new Dictionary<string, string>();
            txtParams["app_id"] = appId;
            txtParams["method"] = method;
            txtParams["format"] = format;
            txtParams["charset"] = charset;
            txtParams["sign_type"] = sign_type;
            txtParams["timestamp"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            txtParams["version"] = version;
            if (!string.IsNullOrEmpty(notify_url))
            {
                txtParams["notify_url"] = notify_url;
            }
            txtParams["biz_content"] = bizContent;
            txtParams["sign"] = DefaultAopClient.Sign(DefaultAopClient.GetSignContent(txtParams), merchant_private_key, sign_type, charset);
            return Gateway(txtParams);
        }

        private static T Parse<T>(string reply, string node) where T : AopResponse, new()
        {
            JObject json = JObject.Parse(reply);
            JToken body = json[node] ?? json;
            T response = body.ToObject<T>();
            response.Body = reply;
            return response;
        }

        /// <summary>
        /// A code such as 10003 (buyer still paying) falls through to UNKNOWN with no follow-up.
        /// The Alipay library's tradePay queries the trade again in that case.
        /// </summary>
        private static ResultEnum StatusOf(AopResponse response)
        {
            if (response.Code == "10000")
            {
                return ResultEnum.SUCCESS;
            }
            if (response.Code == "40004")
            {
                return ResultEnum.FAILED;
            }
            return ResultEnum.UNKNOWN;
        }

        private static string UnpaidGateway(IDictionary<string, string> request)
        {
            JObject body = new JObject();
            body["code"] = "40004";
            body["msg"] = "Business Failed";
            body["sub_code"] = "ACQ.TRADE_NOT_PAID";
            body["sub_msg"] = "unpaid";
            string method = request.ContainsKey("method") ? request["method"] : "alipay.trade";
            JObject reply = new JObject();
            reply[method.Replace('.', '_') + "_response"] = body;
            return reply.ToString(Formatting.None);
        }
    }
}
