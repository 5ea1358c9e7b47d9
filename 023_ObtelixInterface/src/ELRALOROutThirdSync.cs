/*
 * Sends a signed, form-encoded notice to a remote endpoint saying that data of one type is ready
 * to sync, and marks the matching queue rows as noticed when the reply's code is "0". The
 * endpoint, app id and secret are read once from system parameters when the class is first used.
 * SendNoticeMessage calls GetParam, which builds the fields and gets a signature from getSign, and
 * then posts the result. Failures are logged, not thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using COSystemLib;
using COSystemLib.Base;
using COSystemLib.Ado;
using System.Web;
using COSystemLib.Log;

namespace Obtelix.Interface
{
    /// <summary>
    /// 外部同步方法
    /// </summary>
    public class ELRALOROutThirdSync
    {
        #region 声明

        static ILogger logger_Err = new DBLogger();
        static DateTime dt1970 = new DateTime(1970, 1, 1, 0, 0, 0, 0);
        static SystemParamValue spv = new SystemParamValue();
        /// <summary>
        /// Static initializers run in declaration order, so spv must stay above these fields; the
        /// values are fixed for the life of the process.
        /// </summary>
        private static readonly string url = spv.getParamValue("901030", "5");
        private static readonly string app_id = spv.getParamValue("901030", "6");
        private static readonly string app_secret = spv.getParamValue("901030", "7");
        #endregion

        #region 数据推送通知

        /// <summary>
        /// 数据同步通知
        /// </summary>
        public static void SendNoticeMessage(string dataType)
        {
            try
            {
                var noticeParam = GetParam(dataType);
                var retMsg = PublicFunction.PostWebRequest(url, noticeParam, Encoding.UTF8);

                logger_Err.LogMessage("dataType:" + dataType + ",retMsg:" + retMsg);

                // A non-JSON reply makes Parse throw, and a reply without "code" makes the
                // ToString call below throw; both end in the catch block.
                var objCon = Newtonsoft.Json.Linq.JObject.Parse(retMsg);
                var msg_cn = objCon.SelectToken("msg_cn");
                var errorcode = objCon.SelectToken("code");
                // Only the string "0" counts as success; any other code logs the reply's msg_cn
                // text.
                if (errorcode.ToString().Trim() != "0")
                {
                    logger_Err.LogException("云邻通通知告知对方同步信息发送失败:" + msg_cn.ToString().Trim(), null);
                }
                else
                {
                    logger_Err.LogMessage("云邻通通知告知对方同步信息发送成功");
                    // Flags every queue row of this operation type, not one row.
                    var sql = "update System_Sync_MessageQueue set IsNoticed=1 where operationType=@operationType";
                    var para = new ParameterList();
                    para.addParameter("@operationType", dataType);
                    DataSource.Execute(sql, para);
                }

            }
            catch (Exception ex)
            {
                logger_Err.LogException("云邻通通知告知对方同步信息发送失败", ex);
            }
        }
        #endregion

        #region 获取请求参数


        /// <summary>
        /// 通知参数拼接
        /// </summary>
        /// <param name="dataType"></param>
        /// <returns></returns>
        public static string GetParam(string dataType)
        {
            Random ran = new Random();

            // Ticks are 100 ns units, so dividing by 10000 gives milliseconds since 1970 UTC.
            long timestamp = (DateTime.UtcNow.Ticks - dt1970.Ticks) / 10000;
            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("app_id", app_id);
            param.Add("app_secret", app_secret);
            param.Add("ver", "1.0");
            param.Add("timestamp", timestamp.ToString());
            param.Add("method", "property.datasync.cooperation.notice");
            param.Add("params", "{\"dataType\":\"" + dataType + "\"}");

            //生成sign
            string sign = getSign(param, app_secret);

            StringBuilder sb = new StringBuilder();
            foreach (string key in param.Keys)
            {
                // The first pair has no leading "&", giving "app_id=...&app_secret=...".
                if (sb.Length == 0)
                {
                    sb.Append(key).Append("=").Append(HttpUtility.UrlEncode(param[key], Encoding.UTF8));
                }
                else
                {
                    sb.Append("&").Append(key).Append("=").Append(HttpUtility.UrlEncode(param[key], Encoding.UTF8));
                }
            }
            // The signature is appended last and is not URL-encoded; it was computed from the
            // values before encoding.
            sb.Append("&sign=").Append(sign);

            return sb.ToString();
        }

        /**
		 * 生成签名，传参格式为含有初始赋值的Dictionary集合
         * 应用域名生成签名方法
         * <p/>
         * param   需要排序的字典
		 * secret  应用密钥
         */
        public static string getSign(Dictionary<string, string> param, string secret)
        {
            string sign = "";
            StringBuilder sb = new StringBuilder();
            // Keys sorted give app_id, app_secret, method, params, timestamp, ver, so the input
            // reads "app_id<id>app_secret<secret>method...ver1.0" followed by the secret again.
            var dicSortByKeyBySelect = param.OrderBy(o => o.Key).ToDictionary(x => x.Key, x => x.Value);
            foreach (string key in dicSortByKeyBySelect.Keys)
            {
                var item = dicSortByKeyBySelect[key];
                sb.Append(key).Append(item);
            }
            sb.Append(secret);

            // If hashing throws, the error is swallowed and sign stays as initialized, yet the
            // request is still sent.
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
