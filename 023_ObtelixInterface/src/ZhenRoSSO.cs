/*
 * Implements an OAuth-style single sign-on login: it builds the authorize redirect, exchanges the
 * returned code for an access token, then fetches the user profile and returns its id. All
 * endpoints, client credentials and the callback address are read once into static fields from the
 * system parameter store. GetUserByOAuthcode drives the flow, using getAccessTokenParam and
 * getUserParam to build form bodies. Both bodies are signed by getSign with app_key followed by
 * client_secret. Callers must send the user to GetRedirectUrl first so that a code comes back to
 * url.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Security.Cryptography;

namespace Obtelix.Interface
{
    /// <summary>
    /// 甄云SSO
    /// </summary>
    public class ZhenRoSSO
    {
        /// <summary>
        /// 日志记录
        /// </summary>
        static COSystemLib.Log.ILogger logger_Err = new COSystemLib.Log.DBLogger();

        /// <summary>
        /// Epoch reference for the oauth_timestamp values, which are counted in milliseconds since
        /// 1970 by dividing the tick difference by 10000, so 10,000,000 ticks (one second) gives
        /// 1000.
        /// </summary>
        static DateTime dt1970 = new DateTime(1970, 1, 1, 0, 0, 0, 0);

        #region 私有变量
        
        /// <summary>
        /// Declared before the fields that call it, because static field initializers run in text
        /// order and the later getParamValue calls would otherwise meet a null spv.
        /// </summary>
        private static COSystemLib.Ado.SystemParamValue spv = new COSystemLib.Ado.SystemParamValue();

        /// <summary>
        /// 授权地址
        /// </summary>
        private static string urlAuthorize = spv.getParamValue("90106001", "2");

        /// <summary>
        /// 获取Access Token地址
        /// </summary>
        private static string urlAccessToken = spv.getParamValue("90106001", "3");

        /// <summary>
        /// 获取用户资料/account/profile地址
        /// </summary>
        private static string urlProfile = spv.getParamValue("90106001", "4");

        /// <summary>
        /// 应用唯一标识
        /// </summary>
        private static string client_id = spv.getParamValue("90106001", "5");

        /// <summary>
        /// 应用秘钥
        /// </summary>
        private static string client_secret = spv.getParamValue("90106001", "6");

        /// <summary>
        /// 应用Key
        /// </summary>
        private static string app_key = spv.getParamValue("90106001", "7");

        /// <summary>
        /// 访问地址
        /// </summary>
        public static string url = spv.getParamValue("90106001", "8");

        /// <summary>
        /// 退出调回接口
        /// </summary>
        public static string urllougout = spv.getParamValue("90106001", "9");

        #endregion

        #region 授权
        /// <summary>
        /// 获取授权跳转URL
        /// </summary>
        /// <returns></returns>
        public static string GetRedirectUrl()
        {
            // Only the callback address is URL-encoded here. The same unencoded url is later sent
            // as redirect_uri in the token request.
            string url1 = string.Format("{0}?client_id={1}&response_type=code&redirect_uri={2}&oauth_timestamp={3}",
                                       urlAuthorize, client_id,  System.Web.HttpUtility.UrlEncode(url), ((DateTime.UtcNow.Ticks - dt1970.Ticks) / 10000).ToString());
            logger_Err.LogMessage(url1);
            return url1;
        }

        /// <summary>
        /// 通过OAuthcode获取登录名
        /// </summary>
        /// <param name="OAuthcode"></param>
        /// <returns></returns>
        public static string GetUserByOAuthcode(string OAuthcode)
        {
            // Any failure in either request, in JSON parsing or in a missing status or msg token
            // is caught and logged, so callers only ever see the empty string.
            try
            {
                string AccessTokenParam = getAccessTokenParam(client_id, client_secret, url, OAuthcode, app_key);
                string retAccessToken = COSystemLib.Base.PublicFunction.PostWebRequest(urlAccessToken, AccessTokenParam, Encoding.UTF8);
                logger_Err.LogMessage("AccessToken requested");
                Newtonsoft.Json.Linq.JObject jsonObject = Newtonsoft.Json.Linq.JObject.Parse(retAccessToken);
                Newtonsoft.Json.Linq.JToken status = jsonObject.SelectToken("status");
                Newtonsoft.Json.Linq.JToken msg = jsonObject.SelectToken("msg");
                // Both status must be "200" and msg must be "SUCCESS" after trimming. Otherwise
                // control falls through to return an empty string.
                if (status.ToString().Trim() == "200" && msg.ToString().Trim() == "SUCCESS")
                {
                    string access_token = jsonObject.SelectToken("access_token").ToString();
                    string userParam = getUserParam(client_id, client_secret, access_token, app_key);
                    // The profile request is signed with a fresh nonce and timestamp, built by its
                    // own getUserParam call.
                    string retProfile = COSystemLib.Base.PublicFunction.PostWebRequest(urlProfile, getUserParam(client_id, client_secret, access_token, app_key), Encoding.UTF8);
                    logger_Err.LogMessage("retProfile:" + retProfile);
                    Newtonsoft.Json.Linq.JObject jsonObject2 = Newtonsoft.Json.Linq.JObject.Parse(retProfile);
                    status = jsonObject2.SelectToken("status");
                    msg = jsonObject2.SelectToken("msg");
                    if (status.ToString().Trim() == "200" && msg.ToString().Trim() == "SUCCESS")
                    {
                        // The login name returned to callers is the profile's "id" field as text.
                        string ret = jsonObject2.SelectToken("id").ToString();
                        logger_Err.LogMessage("retProfile:" + retProfile + " id:" + ret);
                        return ret;
                    }
                }
            }
            catch (Exception ex) {
                logger_Err.LogException("单点登录出现问题，请联系管理员", ex);
            }

            // The empty string signals that no user could be resolved.
            return "";
        }
        #endregion

        #region 参数及签名处理
        /// <summary>
        /// 拼接参数(获取AccessToken)
        /// </summary>
        /// <param name="client_ID"></param>
        /// <param name="client_secret"></param>
        /// <param name="redirect_uri"></param>
        /// <param name="code"></param>
        /// <param name="app_key"></param>
        /// <returns></returns>
        public static string getAccessTokenParam(string client_ID, string client_secret, string redirect_uri, string code,string app_key)
        {
            System.Random rand = new Random();
            // The nonce is the 14-digit local time followed by one digit from 1 to 9, because
            // Random.Next excludes its upper bound.
            String nonce_str = DateTime.Now.ToString("yyyyMMddHHmmss") + rand.Next(1, 10);
            String api_key = app_key;
            long oauth_timestamp = (DateTime.UtcNow.Ticks - dt1970.Ticks) / 10000;
            // The keys added here are both the signed fields and the request fields, so a key
            // added later is signed automatically.
            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("client_id", client_ID);
            param.Add("client_secret", client_secret);
            param.Add("nonce_str", nonce_str);
            param.Add("oauth_timestamp", oauth_timestamp.ToString());
            param.Add("code", code);
            param.Add("redirect_uri", redirect_uri);
            param.Add("grant_type", "authorization_code");
            // The signing secret is app_key and client_secret joined with no separator.
            string signInfo = getSign(param, api_key + client_secret);
            // 获取token请求参数
            StringBuilder sb = new StringBuilder();
            // Builds key=value pairs joined by "&" in the dictionary's enumeration order. The
            // values are appended as they are.
            foreach (string key in param.Keys)
            {
                if (sb.Length == 0)
                {
                    sb.Append(key).Append("=").Append(param[key]);
                }
                else
                {
                    sb.Append("&").Append(key).Append("=").Append(param[key]);
                }
            }
            // sign is appended last and is itself not part of the signed set.
            sb.Append("&sign=").Append(signInfo);
            return sb.ToString();
        }

        /// <summary>
        /// 拼接参数(获取User)
        /// </summary>
        /// <param name="client_ID"></param>
        /// <param name="client_secret"></param>
        /// <param name="token"></param>
        /// <param name="app_key"></param>
        /// <returns></returns>
        public static string getUserParam(string client_ID, string client_secret, string token,string app_key)
        {
            System.Random rand = new Random();
            String nonce_str = DateTime.Now.ToString("yyyyMMddHHmmss") + rand.Next(1, 10).ToString();
            String api_key = app_key;
            long oauth_timestamp = (DateTime.UtcNow.Ticks - dt1970.Ticks) / 10000;
            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("client_id", client_ID);
            param.Add("client_secret", client_secret);
            param.Add("nonce_str", nonce_str);
            param.Add("oauth_timestamp", oauth_timestamp.ToString());
            // Accepts either a bare token or a query-style string. For
            // "access_token=abc&expires=3600", start is 0 and end is 16. The cut gives
            // "access_token=abc", and dropping the 13-character prefix leaves "abc". This path
            // expects "&expires" to follow the token.
            if (token.Contains("access_token="))
            {
                int start = token.IndexOf("access_token=");
                int end = token.IndexOf("&expires");
                string at = token.Substring(start, end - start).Substring("access_token=".Length);
                param.Add("access_token", at);
            }
            else
            {
                param.Add("access_token", token);
            }

            // Signed the same way as the token request, so both depend on getSign seeing identical
            // key sets and values.
            string signInfo = getSign(param, api_key + client_secret);
            // 获取token请求参数
            StringBuilder sb = new StringBuilder();
            foreach (string key in param.Keys)
            {
                if (sb.Length == 0)
                {
                    sb.Append(key).Append("=").Append(param[key]);
                }
                else
                {
                    sb.Append("&").Append(key).Append("=").Append(param[key]);
                }
            }
            sb.Append("&sign=").Append(signInfo);

            return sb.ToString();
        }

        /// <summary>
        /// 对参数进行sign加密
        /// </summary>
        /// <param name="param"></param>
        /// <param name="secret"></param>
        /// <returns></returns>
        public static string getSign(Dictionary<string, string> param, string secret)
        {
            string sign = "";
            StringBuilder signStr = new StringBuilder();
            // Sorts by key with the default string comparer before concatenating, so the signature
            // does not depend on insertion order.
            Dictionary<string, string> paramDIC = param.OrderBy(o => o.Key).ToDictionary(x => x.Key, x => x.Value);
            foreach (string key in paramDIC.Keys)
            {
                string var = paramDIC[key];
                // Keys and values are joined with no separators. For example, {b:"2", a:"1"} with
                // secret "S" becomes "a1b2appkeyS".
                signStr.Append(key).Append(var);
            }
            signStr.Append("appkey").Append(secret);

            // 32位MD5加密
            try
            {
                // The digest comes from COSystemLib.Util.MD5_32 and is upper-cased. If that call
                // throws, sign stays empty and an empty sign is sent.
                sign = COSystemLib.Util.MD5_32(signStr.ToString()).ToUpper();
            }
            catch (Exception)
            {
            }
            return sign;
        }
        #endregion
    }
}
