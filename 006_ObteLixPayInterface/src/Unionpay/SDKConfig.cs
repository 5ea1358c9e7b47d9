/*
 * Holds the UnionPay settings in static fields, read once from the acpsdk.* appSettings entries
 * when the class is first used. Each setter replaces the value for all later readers in the
 * process and is not written back to the config. CertUtil reads the certificate path, password and
 * directory from here.
 */
using System.Configuration;

namespace ObteLix.PayInterface.Unionpay
{
    /// <summary>
    /// 银联全渠道支付配置，取自appSettings的acpsdk.*项，可在程序中改写。
    /// </summary>
    public class SDKConfig
    {
        /// <summary>
        /// Missing and empty entries both fall back to the default, which is empty for every
        /// setting except the encoding.
        /// </summary>
        private static string Setting(string key, string defaultValue)
        {
            string value = ConfigurationManager.AppSettings[key];
            return string.IsNullOrEmpty(value) ? defaultValue : value;
        }

        private static string merId = Setting("acpsdk.merId", "");
        private static string encoding = Setting("acpsdk.encoding", "UTF-8");
        private static string frontUrl = Setting("acpsdk.frontUrl", "");
        private static string backUrl = Setting("acpsdk.backUrl", "");
        private static string frontTransUrl = Setting("acpsdk.frontTransUrl", "");
        private static string signCertPath = Setting("acpsdk.signCert.path", "");
        private static string signCertPwd = Setting("acpsdk.signCert.pwd", "");
        /// <summary>
        /// CertUtil returns no verification key while this is empty or names a directory that does
        /// not exist.
        /// </summary>
        private static string validateCertDir = Setting("acpsdk.validateCert.dir", "");

        public static string MerId
        {
            get { return merId; }
            set { merId = value; }
        }

        public static string Encoding
        {
            get { return encoding; }
            set { encoding = value; }
        }

        public static string FrontUrl
        {
            get { return frontUrl; }
            set { frontUrl = value; }
        }

        public static string BackUrl
        {
            get { return backUrl; }
            set { backUrl = value; }
        }

        public static string FrontTransUrl
        {
            get { return frontTransUrl; }
            set { frontTransUrl = value; }
        }

        /// <summary>
        /// 签名证书（pfx）路径
        /// </summary>
        public static string SignCertPath
        {
            get { return signCertPath; }
            // Set this together with SignCertPwd, because CertUtil opens the pfx with both on
            // every call.
            set { signCertPath = value; }
        }

        public static string SignCertPwd
        {
            get { return signCertPwd; }
            set { signCertPwd = value; }
        }

        /// <summary>
        /// 验签证书（cer）所在目录
        /// </summary>
        public static string ValidateCertDir
        {
            get { return validateCertDir; }
            set { validateCertDir = value; }
        }
    }
}
