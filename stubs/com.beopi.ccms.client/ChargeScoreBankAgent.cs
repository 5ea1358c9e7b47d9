// Stands in for com.beopi.ccms.client.ChargeScoreBankAgent, the points bank (积分银行) client SDK:
// one call posts the interface code and its request data, signed with the app's secret, to the
// service address it is given and returns the service's JSON answer as text.
using System;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;

namespace com.beopi.ccms.client
{
    public class ChargeScoreBankAgent
    {
        private readonly string url;
        private readonly string appid;
        private readonly string secret;

        public ChargeScoreBankAgent(string url, string appid, string secret)
        {
            this.url = url;
            this.appid = appid;
            this.secret = secret;
        }

        /// <summary>Posts apiCode and reqData to the service; returns the answer body.</summary>
        public string doRequest(string apiCode, string reqData)
        {
            string timestamp = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds().ToString();
            string sign;
            using (MD5 md5 = MD5.Create())
            {
                byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(appid + apiCode + reqData + timestamp + secret));
                sign = BitConverter.ToString(hash).Replace("-", "");
            }
            string body = "{\"appid\":" + Quote(appid) + ",\"apiCode\":" + Quote(apiCode) + ",\"reqData\":" + Quote(reqData)
                + ",\"timestamp\":" + Quote(timestamp) + ",\"sign\":" + Quote(sign) + "}";
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = "POST";
            request.ContentType = "application/json;charset=utf-8";
            byte[] data = Encoding.UTF8.GetBytes(body);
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

        private static string Quote(string value)
        {
            StringBuilder sb = new StringBuilder("\"");
            foreach (char c in value ?? "")
            {
                if (c == '"' || c == '\\') sb.Append('\\').Append(c);
                else if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4"));
                else sb.Append(c);
            }
            return sb.Append('"').ToString();
        }
    }
}
