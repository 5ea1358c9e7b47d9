/*
 * Holds configuration for payment channels and the shapes of POS trade messages, and does nothing
 * beyond storing values. Each property reads and writes one private field with no checks, so unset
 * strings stay null and unset numbers stay 0. UnionpayConfig, PayConfig and AllInpayConfig group
 * the merchant ids, keys, certificate paths and request or notify addresses of three channels.
 * PosPayTrade, TYPosPayTrade, PosTradeMessage and AdditionalContent carry POS trade fields under
 * lower-case property names. Nothing here loads, validates or sends these values; callers fill
 * them and read them.
 */
using System;
using System.Text;

namespace ObteLix.PayInterface
{
    /// <summary>
    /// Settings for UnionPay requests: merchant id, front and back notify URLs, signing certificate
    /// path, password and format, the encryption and validation certificate locations, one URL per
    /// request kind, and the message encoding. Paths and URLs are stored as given, and no file or
    /// address is checked when a value is set.
    /// </summary>
    public class UnionpayConfig
    {
        private String merId;
        //商户号
        public String MerId
        {
            get { return merId; }
            set { merId = value; }
        }
        private String frontUrl;

        //前台通知URL
        public String FrontUrl
        {
            get { return frontUrl; }
            set { frontUrl = value; }
        }
        private String backUrl;
        //后台通知URL
        public String BackUrl
        {
            get { return backUrl; }
            set { backUrl = value; }
        }
        /// <summary>
        /// Holds the full path of the private-key certificate. SignCertPwd holds its password and
        /// SignCertType its format.
        /// </summary>
        private String signCertPath;

        //私钥证书文件全路径
        public String SignCertPath
        {
            get { return signCertPath; }
            set { signCertPath = value; }
        }
        private String signCertPwd;
        //私钥证书密码
        public String SignCertPwd
        {
            get { return signCertPwd; }
            set { signCertPwd = value; }
        }
        private String signCertType;

        //签名证书格式
        public String SignCertType
        {
            get { return signCertType; }
            set { signCertType = value; }
        }
        private String encryptCertPath;

        //验证密码控件证书文件名
        public String EncryptCertPath
        {
            get { return encryptCertPath; }
            set { encryptCertPath = value; }
        }
        /// <summary>
        /// Holds a directory, unlike EncryptCertPath, which holds a single certificate file name.
        /// </summary>
        private String validateCertDir;
        //验密证书目录
        public String ValidateCertDir
        {
            get { return validateCertDir; }
            set { validateCertDir = value; }
        }
        /// <summary>
        /// Each request kind has its own URL property, from FrontTransUrl through AppRequestUrl, so
        /// a caller picks the address by the kind of request it sends.
        /// </summary>
        private String frontTransUrl;
        //前台请求
        public String FrontTransUrl
        {
            get { return frontTransUrl; }
            set { frontTransUrl = value; }
        }
        private String backTransUrl;
        //后台请求URL
        public String BackTransUrl
        {
            get { return backTransUrl; }
            set { backTransUrl = value; }
        }
        private String singleQueryUrl;
        //单笔交易查询请求         
        public String SingleQueryUrl
        {
            get { return singleQueryUrl; }
            set { singleQueryUrl = value; }
        }
        private String fileTransUrl;
        //文件传输类交易
        public String FileTransUrl
        {
            get { return fileTransUrl; }
            set { fileTransUrl = value; }
        }
        private String batTransUrl;
        //批量交易
        public String BatTransUrl
        {
            get { return batTransUrl; }
            set { batTransUrl = value; }
        }
        private String cardRequestUrl;
        //磁条卡交易请求URL
        public String CardRequestUrl
        {
            get { return cardRequestUrl; }
            set { cardRequestUrl = value; }
        }
        private String appRequestUrl;
        //app交易请求
        public String AppRequestUrl
        {
            get { return appRequestUrl; }
            set { appRequestUrl = value; }
        }
        /// <summary>
        /// Holds the encoding name as text. Inside this class the property name Encoding hides
        /// System.Text.Encoding, so code here that means the framework type must qualify it.
        /// </summary>
        private String encoding;
        //报文数据编码
        public String Encoding
        {
            get { return encoding; }
            set { encoding = value; }
        }
    }
    /// <summary>
    /// Settings for an Alipay-style channel: pay type, seller email, asynchronous and synchronous
    /// return URLs, merchant and service URLs, MD5 key, partner id, Alipay key, RSA key pair,
    /// signature type and input charset. SignType and InputCharset are text here, while
    /// AllInpayConfig stores the same settings as ints.
    /// </summary>
    public class PayConfig
    {
        /// <summary>
        /// PayType is an int here, while BarcodePay.CallPay takes its payType as a Byte.
        /// </summary>
        private int payType;//支付方式
        public int PayType
        {
            get { return payType; }
            set { payType = value; }
        }
        private String sellerEmail;//收款方邮箱
        public string SellerEmail
        {
            get { return sellerEmail; }
            set { sellerEmail = value; }
        }
        private String notifyUrl;//异步返回地址
        public String NotifyUrl
        {
            get { return notifyUrl; }
            set { notifyUrl = value; }
        }
		/// <summary>
        /// 同步返回地址
        /// </summary>
        private String callBackUrl;
        public String CallBackUrl
        {
            get { return callBackUrl; }
            set { callBackUrl = value; }
        }
		 /// <summary>
        /// 商家服务地址
        /// </summary>
        private String merchantUrl;
        public String MerchantUrl
        {
            get { return merchantUrl; }
            set { merchantUrl = value; }
        }
		 /// <summary>
        /// 服务地址(调用查询接口、回调接口)
        /// </summary>
        private String obtelixServeeUrl;
        public String ObtelixServeeUrl
        {
            get { return obtelixServeeUrl; }
            set { obtelixServeeUrl = value; }
        }
        /// <summary>
        /// MD5签名秘钥
        /// </summary>
        private String md5Key;
        //MD5签名秘钥
        public String MD5Key
        {
            get { return md5Key; }
            set { md5Key = value; }
        }
        private String partner;//合作者ID
        public String Partner
        {
            get { return partner; }
            set { partner = value; }
        }
        /// <summary>
        /// 阿里收款方PID
        /// </summary>
        private String alipayKey;
        //支付宝key
        public String AlipayKey
        {
            get { return alipayKey; }
            set { alipayKey = value; }
        }
        /// <summary>
        /// 私钥
        /// </summary>       
        private String rsaPrivateKey;
        /// <summary>
        /// RSAPrivateKey and RSAPublicKey hold key text as given, with no format check when set.
        /// </summary>
        public String RSAPrivateKey
        {
            get { return rsaPrivateKey; }
            set { rsaPrivateKey = value; }
        }
        /// <summary>
        /// 公钥
        /// </summary>
        private String rsaPublicKey;
        public String RSAPublicKey
        {
            get { return rsaPublicKey; }
            set { rsaPublicKey = value; }
        }
        /// <summary>
        /// 签名类型
        /// </summary>
        private String signType;
        public String SignType
        {
            get { return signType; }
            set { signType = value; }
        }
        /// <summary>
        /// 参数编码字符集
        /// </summary>
        private String inputCharset;
        public String InputCharset
        {
            get { return inputCharset; }
            set { inputCharset = value; }
        }
        
    }
    /// <summary>
    /// Settings for the 通联 channel: merchant id and communication id, front and back notify URLs,
    /// pay URL, version, language, signature type, charset, MD5 key, and certificate path and
    /// password. Language, SignType and InputCharset are stored as int codes, so callers supply
    /// numeric values rather than names.
    /// </summary>
    public class AllInpayConfig
    {
        private int payType;//支付方式
        public int PayType
        {
            get { return payType; }
            set { payType = value; }
        }
        /// <summary>
        /// MerchantId and MerchantUUID are separate properties, and setting one does not change the
        /// other.
        /// </summary>
        private String merchantId;//商户编号
        public String MerchantId
        {
            get { return merchantId; }
            set { merchantId = value; }
        }
        private String merchantUUID;//通联商户通讯编号
        public String MerchantUUID
        {
            get { return merchantUUID; }
            set { merchantUUID = value; }
        }
        private String pickupUrl;//前台通知地址
        public String PickupUrl
        {
            get { return pickupUrl; }
            set { pickupUrl = value; }
        }
        private String receiveUrl;//后台通知地址
        public String ReceiveUrl
        {
            get { return receiveUrl; }
            set { receiveUrl = value; }
        }
        private String payUrl;//支付请求地址
        public String PayUrl
        {
            get { return payUrl; }
            set { payUrl = value; }
        }
		/// <summary>
        /// 版本
        /// </summary>
        private String version;
        public String Version
        {
            get { return version; }
            set { version = value; }
        }
        /// <summary>
        /// 语言
        /// </summary>
        private int language;
        public int Language
        {
            get { return language; }
            set { language = value; }
        }
        /// <summary>
        /// 签名类型
        /// </summary>
        private int signType;
        public int SignType
        {
            get { return signType; }
            set { signType = value; }
        }
        /// <summary>
        /// 字符集
        /// </summary>
        private int inputCharset;
        public int InputCharset
        {
            get { return inputCharset; }
            set { inputCharset = value; }
        }
        /// <summary>
        /// MD5签名秘钥
        /// </summary>
        private String mD5key;
        public String MD5Key
        {
            get { return mD5key; }
            set { mD5key = value; }
        }
        /// <summary>
        /// CertPath and CertPwd form a pair, like SignCertPath and SignCertPwd in UnionpayConfig.
        /// </summary>
        private String certPath;//证书路径
        public String CertPath
        {
            get { return certPath; }
            set { certPath = value; }
        }
        private String certPwd;//证书密码
        public String CertPwd
        {
            get { return certPwd; }
            set { certPwd = value; }
        }

    }
    /// <summary>
    /// Top-level POS trade: tradeType plus tradeMessage. tradeMessage is kept as raw text, so
    /// reading its fields needs that text parsed separately, for example into PosTradeMessage.
    /// </summary>
    public class PosPayTrade
    {
        /// <summary>
        /// Backing fields carry a json_ prefix while the public properties use bare lower-case
        /// names. With default Json.NET settings the keys are therefore the property names, such as
        /// tradeType and tradeMessage, and not the field names.
        /// </summary>
        private string json_tradeType;
        public string tradeType
        {
            get { return json_tradeType; }
            set { json_tradeType = value; }
        }
        private string json_tradeMessage;
        public string tradeMessage
        {
            get { return json_tradeMessage; }
            set { json_tradeMessage = value; }
        }
    }
    /// <summary>
    /// POS order state and third-party order number, both kept as strings; orderState is not turned
    /// into a number or enum here.
    /// </summary>
    public class TYPosPayTrade
    {
        private string json_orderState;
        public string orderState
        {
            get { return json_orderState; }
            set { json_orderState = value; }
        }
        private string json_thirdOrderNo;
        public string thirdOrderNo
        {
            get { return json_thirdOrderNo; }
            set { json_thirdOrderNo = value; }
        }
    }
    /// <summary>
    /// Extra content of a POS trade: order number, channel type and transaction serial.
    /// PosTradeMessage.additionalContent is a string, not this type, so these values come from
    /// parsing that text separately.
    /// </summary>
    public class AdditionalContent
    {
        private string json_ordernumber;
        public string ordernumber
        {
            get {
                return json_ordernumber;
            }
            set {
                json_ordernumber = value;
            }
        }
        private string json_channelType;
        public string channelType
        {
            get {
                return json_channelType;
            }
            set {
                json_channelType = value;
            }
        }
        private string json_transSerial;
        public string transSerial
        {
            get {
                return json_transSerial;
            }
            set {
                json_transSerial = value;
            }
        }
    }
    /// <summary>
    /// Detail of a POS trade: order id, payment order id, the additional content as raw text,
    /// account number, trade type and merchant fee. All six are strings, so merchantFee must be
    /// parsed before any arithmetic.
    /// </summary>
    public class PosTradeMessage
    {
        private string json_orderId;
        public string orderId
        {
            get
            {
                return json_orderId;
            }
            set
            {
                json_orderId = value;
            }
        }
        private string json_payOrderId;
        public string payOrderId
        {
            get
            {
                return json_payOrderId;
            }
            set
            {
                json_payOrderId = value;
            }
        }
        private string json_additionalContent;
        public string additionalContent
        {
            get
            {
                return json_additionalContent;
            }
            set
            {
                json_additionalContent = value;
            }
        }
        private string json_accountNumber1;
        public string accountNumber1
        {
            get
            {
                return json_accountNumber1;
            }
            set
            {
                json_accountNumber1 = value;
            }
        }
        /// <summary>
        /// tradeType appears both here and on PosPayTrade. The two are separate properties, and
        /// neither copies its value from the other.
        /// </summary>
        private string json_tradeType;
        public string tradeType
        {
            get
            {
                return json_tradeType;
            }
            set
            {
                json_tradeType = value;
            }
        }
        private string json_merchantFee;
        public string merchantFee
        {
            get
            {
                return json_merchantFee;
            }
            set
            {
                json_merchantFee = value;
            }
        }
    }
}
