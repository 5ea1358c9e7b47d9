/*
 * Holds the payment settings as read-only static values, loaded once from the object returned by
 * Common.GetAllInpayConfig("", 0) the first time any member of AllInConfig is touched. The static
 * constructor copies each setting into a private static field, trimming the string ones, and the
 * properties only return those fields. Later changes to the source are therefore not seen until
 * the application domain restarts. AllInUtil reads CertPath and CertPwd from here to sign and
 * verify.
 */
using System;

namespace ObteLix.PayInterface.AllInpay
{
    /// <summary>
    /// 通联支付配置
    /// </summary>
    public class AllInConfig
    {

        /// <summary>
        /// These initial values never reach a caller, because C# runs the static constructor before
        /// the first access to any static member.
        /// </summary>
        private static int _payType = 0;
        private static string _merchantId = string.Empty;
        private static string _merchantUUID = string.Empty;
        private static string _pickupUrl = string.Empty;
        private static string _receiveUrl = string.Empty;
        private static string _payUrl = string.Empty;
        private static string _version = string.Empty;
        private static int _language = 0;
        private static int _signType = 0;
        private static int _inputCharset = 0;
        private static string _mD5Key = string.Empty;



        /// <summary>
        /// 证书路径
        /// </summary>
        private static string _certPath = string.Empty;

        /// <summary>
        /// 证书密码
        /// </summary>
        private static string _certPwd = string.Empty;


        public static int PayType
        {
            get { return _payType; }
        }

        public static String MerchantId
        {
            get { return _merchantId; }
        }

        public static String MerchantUUID
        {
            get { return _merchantUUID; }
        }

        public static String PickupUrl
        {
            get { return _pickupUrl; }
        }

        public static String ReceiveUrl
        {
            get { return _receiveUrl; }
        }

        public static String PayUrl
        {
            get { return _payUrl; }
        }

        public static String Version
        {
            get { return _version; }
        }

        public static int Language
        {
            get { return _language; }
        }

        public static int SignType
        {
            get { return _signType; }
        }

        public static int InputCharset
        {
            get { return _inputCharset; }
        }

        public static String MD5Key
        {
            get { return _mD5Key; }
        }



        public static string CertPath
        {
            get { return AllInConfig._certPath; }
        }

        public static string CertPwd
        {
            get { return AllInConfig._certPwd; }
        }



        /// <summary>
        /// Runs exactly once per application domain. A null config object or a null string setting
        /// makes Trim throw, which surfaces as TypeInitializationException and leaves every member
        /// of the class unusable until restart.
        /// </summary>
        static AllInConfig()
        {

            AllInpayConfig allinpay_payconfig = Common.GetAllInpayConfig("", 0);
            _payType = allinpay_payconfig.PayType;
            // Trimming strips stray spaces, so " M001 " is stored as "M001"; the int settings are
            // copied as they are.
            _merchantId = allinpay_payconfig.MerchantId.Trim();
            _merchantUUID = allinpay_payconfig.MerchantUUID.Trim();
            _pickupUrl = allinpay_payconfig.PickupUrl.Trim();
            _receiveUrl = allinpay_payconfig.ReceiveUrl.Trim();
            _payUrl = allinpay_payconfig.PayUrl.Trim();
            _version = allinpay_payconfig.Version.Trim();
            _language = allinpay_payconfig.Language;
            _signType = allinpay_payconfig.SignType;
            _inputCharset = allinpay_payconfig.InputCharset;
            _mD5Key = allinpay_payconfig.MD5Key.Trim();
            _certPath = allinpay_payconfig.CertPath.Trim();
            _certPwd = allinpay_payconfig.CertPwd.Trim();

        }
    }
}
