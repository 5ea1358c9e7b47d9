using System;
using System.Security.Cryptography;
using System.Text;
using COSystemLib.Base;
using Newtonsoft.Json;

namespace WyglClass.Charge
{
    /// <summary>
    /// 积分银行对接：one call of the points bank service at the address the order or the app gives,
    /// with the app's id and secret. The answer is the service's JSON (code, msg, ...) as text.
    /// </summary>
    public class ChargeScoreBankAgent
    {
        private string Url;
        private string Appid;
        private string Secret;

        public ChargeScoreBankAgent(string url, string appid, string secret)
        {
            Url = url;
            Appid = appid;
            Secret = secret;
        }

        /// <summary>
        /// Posts the interface code and its request data as JSON, signed with MD5 of
        /// appid + apiCode + reqData + timestamp + secret (upper-case hex).
        /// </summary>
        public string doRequest(string apiCode, string reqData)
        {
            string timestamp = DateTime.Now.ToString("yyyyMMddHHmmss");
            string sign;
            using (MD5 md5 = MD5.Create())
            {
                byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(Appid + apiCode + reqData + timestamp + Secret));
                sign = BitConverter.ToString(hash).Replace("-", "");
            }
            string body = JsonConvert.SerializeObject(new { appid = Appid, apiCode = apiCode, reqData = reqData, timestamp = timestamp, sign = sign });
            return DoHttpPost.DoPostJson(body, Url);
        }
    }
}
