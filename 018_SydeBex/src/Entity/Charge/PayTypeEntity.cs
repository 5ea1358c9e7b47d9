/*
 * Payment configuration shapes. PaySettingEntity carries the selection values: precinct, pay type,
 * pay channel and database selection. ResultPaySettingEntity holds general merchant keys, IDs and
 * credentials, and CCB_ResultPaySettingEntity holds the CCB_-prefixed settings. The classes only
 * store strings, ints and a long. Which result class goes with which PayType or PayChannel is not
 * decided here, so callers must choose it themselves.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
namespace SydeBex.Entity.Charge
{
    public class PaySettingEntity
    {
        private long precinctID;
        private int payType;
        private string precinctShortName;
        private int usingDBAccess;
        private string dBID;
        /// <summary>
        /// PayChannel and PayType are independent ints, and the class does not restrict how they
        /// combine.
        /// </summary>
        private int payChannel;

        public long PrecinctID
        {
            get { return precinctID; }
            set { precinctID = value; }
        }

        public int PayType
        {
            get { return payType; }
            set { payType = value; }
        }

        public string PrecinctShortName
        {
            get { return precinctShortName; }
            set { precinctShortName = value; }
        }

        public int UsingDBAccess
        {
            get { return usingDBAccess; }
            set { usingDBAccess = value; }
        }

        public string DBID
        {
            get { return dBID; }
            set { dBID = value; }
        }

        public int PayChannel
        {
            get { return payChannel; }
            set { payChannel = value; }
        }
    }

    /// <summary>
    /// Holds key text, secrets and a password as ordinary string properties, so they go wherever an
    /// instance is passed, copied or serialized; keep that in mind when logging or returning one.
    /// </summary>
    public class ResultPaySettingEntity
    {
        private string sellerEmail;
        private string rSAPrivateKey;
        private string rSAPublicKey;
        private string partnerID;
        private string appID;
        private string mCHID;
        private string kEY;
        private string aPPSECRET;
        private string merchantId;
        private string mallId;
        private string cancelPassword;
        private string remark;
    private string subbranch;
        public string SellerEmail
        {
            get { return sellerEmail; }
            set { sellerEmail = value; }
        }

        /// <summary>
        /// Key text is stored exactly as given; nothing here checks its format or that
        /// RSAPrivateKey and RSAPublicKey belong together.
        /// </summary>
        public string RSAPrivateKey
        {
            get { return rSAPrivateKey; }
            set { rSAPrivateKey = value; }
        }

        public string RSAPublicKey
        {
            get { return rSAPublicKey; }
            set { rSAPublicKey = value; }
        }

        public string PartnerID
        {
            get { return partnerID; }
            set { partnerID = value; }
        }

        public string AppID
        {
            get { return appID; }
            set { appID = value; }
        }

        public string MCHID
        {
            get { return mCHID; }
            set { mCHID = value; }
        }

        public string KEY
        {
            get { return kEY; }
            set { kEY = value; }
        }

        public string APPSECRET
        {
            get { return aPPSECRET; }
            set { aPPSECRET = value; }
        }

        public string MerchantId
        {
            get { return merchantId; }
            set { merchantId = value; }
        }

        public string MallId
        {
            get { return mallId; }
            set { mallId = value; }
        }

        public string CancelPassword
        {
            get { return cancelPassword; }
            set { cancelPassword = value; }
        }

        public string Remark
        {
            get { return remark; }
            set { remark = value; }
        }

        /// <summary>
        /// Written with expression-bodied accessors, but it behaves like the other properties: a
        /// direct read and write of subbranch.
        /// </summary>
        public string Subbranch { get => subbranch; set => subbranch = value; }
    }

    /// <summary>
    /// 建行支付设置
    /// </summary>
    public class CCB_ResultPaySettingEntity
    {
        /// <summary>
        /// All six settings are strings with no defaults, so any that the source does not fill
        /// stays null.
        /// </summary>
        private string cCB_BranchID;
        private string cCB_MerchantID;
        private string cCB_Pub;
        private string cCB_UserID;
        private string cCB_UserPassword;
        private string cCB_PosID;
        /// <summary>
        /// 建行分行编号
        /// </summary>
        public string CCB_BranchID
        {
            get { return cCB_BranchID; }
            set { cCB_BranchID = value; }
        }
        /// <summary>
        /// 建行商户编号
        /// </summary>
        public string CCB_MerchantID
        {
            get { return cCB_MerchantID; }
            set { cCB_MerchantID = value; }
        }
        /// <summary>
        /// 建行明文公钥
        /// </summary>
        public string CCB_Pub
        {
            // Stored as plain text; the class does no decoding into a key object.
            get { return cCB_Pub; }
            set { cCB_Pub = value; }
        }
        /// <summary>
        /// 建行POST方式提交的收银员代码
        /// </summary>
        public string CCB_UserID
        {
            get { return cCB_UserID; }
            set { cCB_UserID = value; }
        }
        /// <summary>
        /// 建行POST方式提交的收银员密码
        /// </summary>
        public string CCB_UserPassword
        {
            get { return cCB_UserPassword; }
            set { cCB_UserPassword = value; }
        }
        /// <summary>
        /// 建行POST方式提交的商户设备名称
        /// </summary>
        public string CCB_PosID
        {
            get { return cCB_PosID; }
            set { cCB_PosID = value; }
        }
    }
}
