/*
 * Supplies the Alipay WAP settings as static properties that are read again on every access. URL,
 * partner and key values come from appSettings through Setting and fall back to built-in defaults,
 * while charset and sign type are fixed. Notify and Submit read the charset and sign type from
 * here, and the parameterless Notify constructor takes the partner and keys from here.
 */
using System.Configuration;

namespace ObteLix.PayInterface.Alipay
{
    /// <summary>
    /// 支付宝WAP支付基础配置：通知地址、返回地址、字符集与签名方式；地址可在appSettings里设置。
    /// </summary>
    public class Config
    {
        /// <summary>
        /// A missing key and an empty value both yield the default, so a config entry cannot set an
        /// empty value.
        /// </summary>
        private static string Setting(string key, string defaultValue)
        {
            string value = ConfigurationManager.AppSettings[key];
            return string.IsNullOrEmpty(value) ? defaultValue : value;
        }

        /// <summary>
        /// 服务器异步通知页面路径
        /// </summary>
        public static string Notify_url
        {
            get { return Setting("Alipay_Notify_url", "http://127.0.0.1:8080/ServerDemo/AlipayAsynNotify.aspx"); }
        }

        /// <summary>
        /// 操作完成返回的页面路径
        /// </summary>
        public static string Call_back_url
        {
            get { return Setting("Alipay_Call_back_url", "http://127.0.0.1:8080/"); }
        }

        /// <summary>
        /// 操作中断返回地址
        /// </summary>
        public static string Merchant_url
        {
            get { return Setting("Alipay_Merchant_url", "http://127.0.0.1:8080/"); }
        }

        /// <summary>
        /// 字符编码格式
        /// </summary>
        public static string Input_charset
        {
            get { return "utf-8"; }
        }

        /// <summary>
        /// 签名方式：0001 为RSA
        /// </summary>
        public static string Sign_type
        {
            // Submit and Notify compare this value with "0001" to decide whether to RSA-sign
            // requests and to decrypt notify and response data.
            get { return "0001"; }
        }

        /// <summary>
        /// 合作身份者ID（未按项目配置时使用）
        /// </summary>
        public static string Partner
        {
            get { return Setting("Alipay_Partner", ""); }
        }

        /// <summary>
        /// 商户私钥（未按项目配置时使用）
        /// </summary>
        public static string Private_key
        {
            get { return Setting("Alipay_Private_key", ""); }
        }

        /// <summary>
        /// 支付宝公钥（未按项目配置时使用）
        /// </summary>
        public static string Public_key
        {
            get { return Setting("Alipay_Public_key", ""); }
        }

        /// <summary>
        /// 支付宝通知真实性校验地址
        /// </summary>
        public static string Https_veryfy_url
        {
            // Notify appends its partner and notify_id parameters directly to this prefix, which
            // is why the default ends with "&".
            get { return Setting("Alipay_Veryfy_url", "https://mapi.alipay.com/gateway.do?service=notify_verify&"); }
        }
    }
}
