// Stands in for Aop.Api.DefaultAopClient of the Alipay AopSdk.dll: builds and signs the request parameters; pageExecute makes the browser form.
// Execute hands the request to Gateway, which answers that nothing is paid (no Alipay gateway can be reached) unless a test sets it.
using System;
using System.Collections.Generic;
using System.Text;
using System.Web;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Security;

namespace Aop.Api
{
    public class DefaultAopClient : IAopClient
    {
        private string serverUrl;
        private string appId;
        private string privateKeyPem;
        private string format;
        private string version;
        private string signType;
        private string alipayPublicKey;
        private string charset;

        /// <summary>
        /// keyFromFile is ignored in this stub and privateKeyPem is always taken as the key text,
        /// unlike the AopSdk client, which reads the key from that path when it is true.
        /// </summary>
        public DefaultAopClient(string serverUrl, string appId, string privateKeyPem, string format, string version, string signType, string alipayPublicKey, string charset, bool keyFromFile)
        {
            this.serverUrl = serverUrl;
            this.appId = appId;
            this.privateKeyPem = privateKeyPem;
            this.format = format;
            this.version = version;
            this.signType = signType;
            this.alipayPublicKey = alipayPublicKey;
            this.charset = charset;
        }

        public DefaultAopClient(AlipayConfig config)
            : this(config.ServerUrl, config.AppId, config.PrivateKey, config.Format, "1.0", config.SignType, config.AlipayPublicKey, config.Charset, false)
        {
        }

        /// <summary>
        /// Takes the gateway's address and the signed request parameters and gives the gateway's JSON
        /// reply. No Alipay gateway can be reached here: it answers that nothing is paid, unless a test
        /// sets it to something else.
        /// </summary>
        public static Func<string, IDictionary<string, string>, string> Gateway = UnpaidGateway;

        /// <summary>
        /// Hands the signed request to Gateway and reads the "method_response" node of its JSON reply.
        /// </summary>
        public T Execute<T>(IAopRequest<T> request) where T : AopResponse, new()
        {
            // alipayPublicKey is never used here, so the sign in the reply is not checked, while
            // the AopSdk client verifies it against that key.
            string reply = Gateway(serverUrl + "?charset=" + charset, BuildParams(request));
            Newtonsoft.Json.Linq.JObject json = Newtonsoft.Json.Linq.JObject.Parse(reply);
            Newtonsoft.Json.Linq.JToken body = json[request.GetApiName().Replace('.', '_') + "_response"] ?? json;
            T response = body.ToObject<T>();
            response.Body = reply;
            return response;
        }

        /// <summary>
        /// "post" gives an auto-submitting form to the gateway, any other method a GET url.
        /// </summary>
        public T pageExecute<T>(IAopRequest<T> request, string accessToken, string httpMethod) where T : AopResponse, new()
        {
            // accessToken is ignored in this stub, while the AopSdk client adds it to the
            // parameters as auth_token when it is given.
            Dictionary<string, string> txtParams = BuildParams(request);

            T response = new T();
            if ("post".Equals(httpMethod, StringComparison.OrdinalIgnoreCase))
            {
                StringBuilder sb = new StringBuilder();
                sb.Append("<form id='alipaysubmit' name='alipaysubmit' action='" + serverUrl + "?charset=" + charset + "' method='POST'>");
                foreach (KeyValuePair<string, string> kv in txtParams)
                {
                    sb.Append("<input  name='" + kv.Key + "' value='" + HttpUtility.HtmlAttributeEncode(kv.Value) + "'/>");
                }
                sb.Append("<input type='submit' value='post' style='display:none;'></form>");
                sb.Append("<script>document.forms['alipaysubmit'].submit();</script>");
                response.Body = sb.ToString();
            }
            else
            {
                List<string> pairs = new List<string>();
                foreach (KeyValuePair<string, string> kv in txtParams)
                {
                    pairs.Add(kv.Key + "=" + HttpUtility.UrlEncode(kv.Value, Encoding.GetEncoding(charset)));
                }
                response.Body = serverUrl + "?" + string.Join("&", pairs.ToArray());
            }
            return response;
        }

        private static string UnpaidGateway(string url, IDictionary<string, string> request)
        {
            Newtonsoft.Json.Linq.JObject body = new Newtonsoft.Json.Linq.JObject();
            body["code"] = "40004";
            body["msg"] = "Business Failed";
            body["sub_code"] = "ACQ.TRADE_NOT_PAID";
            body["sub_msg"] = "unpaid";
            Newtonsoft.Json.Linq.JObject reply = new Newtonsoft.Json.Linq.JObject();
            reply[request["method"].Replace('.', '_') + "_response"] = body;
            return reply.ToString(Newtonsoft.Json.Formatting.None);
        }

        private Dictionary<string, string> BuildParams<T>(IAopRequest<T> request) where T : AopResponse
        {
            Dictionary<string, string> txtParams = new Dictionary<string, string>();
            txtParams["app_id"] = appId;
            txtParams["method"] = request.GetApiName();
            txtParams["format"] = format;
            txtParams["charset"] = charset;
            txtParams["sign_type"] = signType;
            txtParams["timestamp"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            txtParams["version"] = version;
            if (!string.IsNullOrEmpty(request.GetNotifyUrl()))
            {
                txtParams["notify_url"] = request.GetNotifyUrl();
            }
            if (!string.IsNullOrEmpty(request.GetReturnUrl()))
            {
                txtParams["return_url"] = request.GetReturnUrl();
            }
            if (request.GetBizModel() != null)
            {
                txtParams["biz_content"] = Newtonsoft.Json.JsonConvert.SerializeObject(request.GetBizModel(), new Newtonsoft.Json.JsonSerializerSettings { NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore });
            }
            txtParams["sign"] = Sign(GetSignContent(txtParams), privateKeyPem, signType, charset);
            return txtParams;
        }

        /// <summary>Sorted key=value pairs joined by '&amp;', empty values left out.</summary>
        public static string GetSignContent(IDictionary<string, string> parameters)
        {
            SortedDictionary<string, string> sorted = new SortedDictionary<string, string>(parameters, StringComparer.Ordinal);
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, string> kv in sorted)
            {
                if (!string.IsNullOrEmpty(kv.Key) && !string.IsNullOrEmpty(kv.Value))
                {
                    sb.Append(kv.Key).Append("=").Append(kv.Value).Append("&");
                }
            }
            return sb.ToString().TrimEnd('&');
        }

        /// <summary>RSA (SHA1) or RSA2 (SHA256) signature with a base64 PKCS#8 or PKCS#1 private key.</summary>
        public static string Sign(string data, string privateKey, string signType, string charset)
        {
            AsymmetricKeyParameter key = PrivateKeyFactory.CreateKey(Convert.FromBase64String(StripPem(privateKey)));
            ISigner signer = SignerUtilities.GetSigner("RSA2".Equals(signType) ? "SHA256withRSA" : "SHA1withRSA");
            signer.Init(true, key);
            byte[] bytes = Encoding.GetEncoding(string.IsNullOrEmpty(charset) ? "utf-8" : charset).GetBytes(data);
            signer.BlockUpdate(bytes, 0, bytes.Length);
            return Convert.ToBase64String(signer.GenerateSignature());
        }

        private static string StripPem(string key)
        {
            StringBuilder sb = new StringBuilder();
            foreach (string line in key.Split('\n'))
            {
                if (!line.StartsWith("-----"))
                {
                    sb.Append(line.Trim());
                }
            }
            return sb.ToString();
        }
    }

    public interface IAopRequest<T> where T : AopResponse
    {
        string GetApiName();

        string GetNotifyUrl();

        string GetReturnUrl();

        AopObject GetBizModel();
    }

    public abstract class AopObject
    {
    }

    public abstract class AopResponse
    {
        [Newtonsoft.Json.JsonProperty("code")]
        public string Code { get; set; }

        [Newtonsoft.Json.JsonProperty("msg")]
        public string Msg { get; set; }

        [Newtonsoft.Json.JsonProperty("sub_code")]
        public string SubCode { get; set; }

        [Newtonsoft.Json.JsonProperty("sub_msg")]
        public string SubMsg { get; set; }

        public string Body { get; set; }

        public bool IsError
        {
            get { return !string.IsNullOrEmpty(SubCode); }
        }
    }
}
