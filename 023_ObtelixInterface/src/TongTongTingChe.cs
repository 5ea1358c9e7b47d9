/*
 * Builds a signed query string for the current user, sends it by HTTP GET to a configured endpoint
 * and returns the reply text, or an empty string on failure. Endpoint, user group ID and app key
 * come from system parameter type 901032 and are read once, when the class is first used. GetParam
 * assembles userName, userGroupID and a millisecond timestamp. getSign hashes their values
 * together with the app key, and GetParam appends the hash as key.
 */
using System;
using System.Collections.Generic;
using System.Text;
using COSystemLib;
using COSystemLib.Base;
using COSystemLib.Ado;
using System.Web;
using COSystemLib.Log;

namespace Obtelix.Interface
{
    /// <summary>
    /// 通通停车产权同步方法
    /// </summary>
    public class TongTongTingChe
    {
        #region 声明

        static ILogger logger_Err = new DBLogger();
        static DateTime dt1970 = new DateTime(1970, 1, 1, 0, 0, 0, 0);
        static SystemParamValue spv = new SystemParamValue();
        /// <summary>
        /// Static readonly, so a changed parameter value takes effect only when the class is loaded
        /// again.
        /// </summary>
        private static readonly string url = spv.getParamValue("901032", "1");
        private static readonly string userGroupID = spv.getParamValue("901032", "2");
        private static readonly string appKey = spv.getParamValue("901032", "3");
        #endregion

        /// <summary>
        /// 同步产权信息请求
        /// </summary>
        public static string GetTongTongTingCheUrl()
        {
            string retMsg = string.Empty;
            try
            {
                string noticeParam = GetParam();

                // Adds "?" unless the URL already ends with one.
                retMsg = PublicFunction.GetHttp(url + (url.EndsWith("?")? "": "?") + noticeParam);

                logger_Err.LogMessage("noticeParam:" + noticeParam + ",retMsg:" + retMsg);

            }
            catch (Exception ex)
            {
                // Failures are logged and swallowed, so the caller gets an empty string.
                logger_Err.LogException("云邻通通知告知对方同步信息发送失败", ex);
            }

            return retMsg;
        }
        #region 获取请求参数


        /// <summary>
        /// 参数拼接
        /// </summary>
        /// <returns></returns>
        public static string GetParam()
        {
            Random ran = new Random();

            // Milliseconds since the Unix epoch in UTC. Ticks are 100 ns, so dividing by 10000
            // gives ms; e.g. 10000000 ticks after the epoch gives 1000.
            long timestamp = (DateTime.UtcNow.Ticks - dt1970.Ticks) / 10000;
            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("userName", SystemUsers.Account.ToString());
            param.Add("userGroupID", userGroupID);
            param.Add("timestamp", timestamp.ToString());

            //生成sign
            string sign = getSign(param, appKey);

            StringBuilder sb = new StringBuilder();
            foreach (string key in param.Keys)
            {
                if (sb.Length == 0)
                {
                    // Values are URL-encoded in the query but signed raw in getSign.
                    sb.Append(key).Append("=").Append(HttpUtility.UrlEncode(param[key], Encoding.UTF8));
                }
                else
                {
                    sb.Append("&").Append(key).Append("=").Append(HttpUtility.UrlEncode(param[key], Encoding.UTF8));
                }
            }
            // The signature is appended last under the name key, unencoded, and is not itself part
            // of the signed values.
            sb.Append("&key=").Append(sign);

            return sb.ToString();
        }

        /**
	 * 生成签名，传参格式为含有初始赋值的Dictionary集合
     * 应用域名生成签名方法
     * <p/>
     * param   参数字典
	 * secret  应用密钥
     */
        public static string getSign(Dictionary<string, string> param, string secret)
        {
            string sign = "";
            StringBuilder sb = new StringBuilder();
            // Only values are concatenated, not key names. They follow the dictionary's
            // enumeration order, the same loop order GetParam uses for the query, and the secret
            // is appended before hashing with Util.MD5_32.
            foreach (string key in param.Keys)
            {
                var item = param[key];
                sb.Append(item);
            }
            sb.Append(secret);

            try
            {
                sign = Util.MD5_32(sb.ToString());
            }
            catch (System.Exception)
            {
            }
            return sign;
        }

        #endregion
    }
}
