// Stands in for the Nuonuo (诺诺) open-platform .NET SDK: getting a merchant or ISV access token
// and sending a signed synchronous call (a platform method with its JSON content) to the gateway.
using System;
using System.Configuration;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;

namespace NuonuoSDK
{
    public static class NNOpenSDK
    {
        /// <summary>The platform's token address; appSettings NuonuoTokenUrl may set another.</summary>
        private static string TokenUrl
        {
            get { return ConfigurationManager.AppSettings["NuonuoTokenUrl"] ?? "https://open.nuonuo.com/accessToken"; }
        }

        /// <summary>The token of a merchant's own app (client_credentials); the answer's JSON text.</summary>
        public static string getMerchantToken(string appKey, string appSecret)
        {
            string body = "client_id=" + Uri.EscapeDataString(appKey ?? string.Empty)
                + "&client_secret=" + Uri.EscapeDataString(appSecret ?? string.Empty)
                + "&grant_type=client_credentials";
            return Post(TokenUrl, body, "application/x-www-form-urlencoded;charset=UTF-8", null);
        }

        /// <summary>The token an ISV app gets for a merchant (authorization_code); the answer's JSON text.</summary>
        public static string getISVToken(string appKey, string appSecret, string code, string taxnum, string redirectUri)
        {
            string body = "client_id=" + Uri.EscapeDataString(appKey ?? string.Empty)
                + "&client_secret=" + Uri.EscapeDataString(appSecret ?? string.Empty)
                + "&code=" + Uri.EscapeDataString(code ?? string.Empty)
                + "&taxNum=" + Uri.EscapeDataString(taxnum ?? string.Empty)
                + "&redirect_uri=" + Uri.EscapeDataString(redirectUri ?? string.Empty)
                + "&grant_type=authorization_code";
            return Post(TokenUrl, body, "application/x-www-form-urlencoded;charset=UTF-8", null);
        }

        /// <summary>
        /// Posts the content to the gateway url for the method, signed with HMAC-SHA1 of the app
        /// secret over the call's parameters; gives back the answer's JSON text.
        /// </summary>
        public static string sendPostSyncRequest(string url, string senid, string appKey, string appSecret, string accessToken, string userTax, string method, string content)
        {
            string nonce = new Random().Next(10000000, 99999999).ToString();
            string timestamp = ((long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds).ToString();
            string signed = "a=services&l=v1&p=open&k=" + appKey + "&i=" + senid + "&n=" + nonce + "&t=" + timestamp + "&f=" + content;
            string sign;
            using (HMACSHA1 hmac = new HMACSHA1(Encoding.UTF8.GetBytes(appSecret ?? string.Empty)))
            {
                sign = Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(signed)));
            }
            string address = url + (url.Contains("?") ? "&" : "?") + "senid=" + Uri.EscapeDataString(senid ?? string.Empty)
                + "&nonce=" + nonce + "&timestamp=" + timestamp + "&appkey=" + Uri.EscapeDataString(appKey ?? string.Empty);
            WebHeaderCollection headers = new WebHeaderCollection();
            headers["X-Nuonuo-Sign"] = sign;
            headers["accessToken"] = accessToken ?? string.Empty;
            headers["userTax"] = userTax ?? string.Empty;
            headers["method"] = method ?? string.Empty;
            return Post(address, content, "application/json;charset=UTF-8", headers);
        }

        private static string Post(string url, string body, string contentType, WebHeaderCollection headers)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = "POST";
            request.ContentType = contentType;
            if (headers != null)
            {
                foreach (string name in headers.AllKeys)
                {
                    request.Headers[name] = headers[name];
                }
            }
            byte[] data = Encoding.UTF8.GetBytes(body ?? string.Empty);
            request.ContentLength = data.Length;
            using (Stream stream = request.GetRequestStream())
            {
                stream.Write(data, 0, data.Length);
            }
            using (WebResponse response = request.GetResponse())
            using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
