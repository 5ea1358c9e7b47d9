/*
 * Declares plain data holders for payment requests: YinHePayRequest with its gateway and database
 * routing fields, an auth entity, a generic code and message pair, and DirectPay, which nests an
 * ExtraParams object. Each property reads or writes only its own backing field, so no value is
 * checked, formatted or signed here, and amounts, times and signatures arrive as ready strings.
 * Most property names are lowercase or underscored, and a serializer that works by name would
 * write exactly those names, so renaming one changes the serialized keys.
 */
using System;
namespace SydeBex.Entity.Charge{
		/// <summary>
		/// Only YinHePayRequest carries this attribute; the four classes after it in this file do
		/// not, so a formatter that requires it cannot handle them.
		/// </summary>
		[Serializable]
		public class YinHePayRequest{
			/// <summary>
			/// Stored as given; this class does not relate the precinct to orgNo or merId.
			/// </summary>
			private string _precinctShortName;
			private string _orgNo;
			/// <summary>
			/// Only stored; the class does no encoding of its own with this value.
			/// </summary>
			private string _charset;
			/// <summary>
			/// The terminal number and terminal type are free strings, and no list of allowed types
			/// is checked here.
			/// </summary>
			private string _termNo;
			private string _termType;
			/// <summary>
			/// A string, so the time format is whatever the caller writes; nothing here parses or
			/// checks it.
			/// </summary>
			private string _txtTime;
			private string _signType;
			/// <summary>
			/// The class computes no signature: signValue holds whatever the caller supplies and is
			/// not updated when other fields change.
			/// </summary>
			private string _signValue;
			/// <summary>
			/// No uniqueness or format is enforced here, so two requests can carry the same value.
			/// </summary>
			private string _transNo;
			private string _merId;
			/// <summary>
			/// Held as a string, so an amount such as 12.50 passes through exactly as written, with
			/// no rounding or unit conversion in this class.
			/// </summary>
			private string _amt;
			private string _subject;
			/// <summary>
			/// Stored verbatim; the class does not check that it is a well-formed address.
			/// </summary>
			private string _backUrl;
			/// <summary>
			/// A string, so any pay type value is accepted without validation.
			/// </summary>
			private string _payType;
			/// <summary>
			/// A plain string with no address parsing.
			/// </summary>
			private string _ip;
			private string _appId;
			private string _openId;
			/// <summary>
			/// Exposed as lowercase houseID, while the QR code and customer modify requests use
			/// HouseID.
			/// </summary>
			private string _houseID;
			/// <summary>
			/// 0 when never set; the same int-plus-DBID pair of routing values appears in the other
			/// request classes.
			/// </summary>
			private int _usingDBAccess;
			/// <summary>
			/// The properties in this class start lowercase, except UsingDBAccess and DBID at the
			/// end, which are PascalCase.
			/// </summary>
			private string _dbID;public string precinctShortName {get { return this._precinctShortName; } set { this._precinctShortName = value; }}
			public string orgNo {get { return this._orgNo; } set { this._orgNo = value; }}
			public string charset {get { return this._charset; } set { this._charset = value; }}
			public string termNo {get { return this._termNo; } set { this._termNo = value; }}
			public string termType {get { return this._termType; } set { this._termType = value; }}
			public string txtTime {get { return this._txtTime; } set { this._txtTime = value; }}
			public string signType {get { return this._signType; } set { this._signType = value; }}
			public string signValue {get { return this._signValue; } set { this._signValue = value; }}
			public string transNo {get { return this._transNo; } set { this._transNo = value; }}
			public string merId {get { return this._merId; } set { this._merId = value; }}
			//付款人支付的金额
			public string amt {get { return this._amt; } set { this._amt = value; }}
			//支付账单信息
			public string subject {get { return this._subject; } set { this._subject = value; }}
			public string backUrl {get { return this._backUrl; } set { this._backUrl = value; }}
			public string payType {get { return this._payType; } set { this._payType = value; }}
			public string ip {get { return this._ip; } set { this._ip = value; }}
			public string appId {get { return this._appId; } set { this._appId = value; }}
			public string openId {get { return this._openId; } set { this._openId = value; }}
			public string houseID {get { return this._houseID; } set { this._houseID = value; }}
			public int UsingDBAccess {get { return this._usingDBAccess; } set { this._usingDBAccess = value; }}
			public string DBID {get { return this._dbID; } set { this._dbID = value; }}
		}
    /// <summary>
    /// This class is not marked [Serializable], and every value in it, order_amt included, is a
    /// string passed through untouched. The property auth_code reads and writes _authCodeType,
    /// while the separate authcode property has its own _authcode field, so setting one leaves the
    /// other unchanged.
    /// </summary>
    public class AiPayPreCreateAuthEntity
    {
        /// <summary>
        /// 版本号
        /// </summary>
        private string _version;

        /// <summary>
        /// 特约商户号
        /// </summary>
        private string _mchntCd;

        /// <summary>
        /// 随机字符串
        /// </summary>
        private string _randomStr;

        /// <summary>
        /// 订单类型
        /// </summary>
        private string _orderType;

        /// <summary>
        /// 订单金额(分)
        /// </summary>
        private string _orderAmt;

        /// <summary>
        /// 商户订单号
        /// </summary>
        private string _mchntOrderNo;

        /// <summary>
        /// 交易起始时间
        /// </summary>
        private string _txnBeginTs;

        /// <summary>
        /// 商品描述
        /// </summary>
        private string _goodsDes;

        /// <summary>
        ///  终端号
        /// </summary>
        private string _termId;
        
        /// <summary>
        ///  终端请求IP
        /// </summary>
        private string _termIp;

        /// <summary>
        /// 附加数据
        /// </summary>
        private string _addnInf;

        /// <summary>
        /// 接入类型
        /// </summary>
        private string _authCodeType;

        /// <summary>
        /// 签名方式
        /// </summary>
        private string _sign;

        /// <summary>
        /// 获取签名
        /// </summary>
        private string _authcode;

        /// <summary>
        /// 版本号
        /// </summary>
        public string version { get { return this._version; } set { this._version = value; } }
        /// <summary>
        /// 特约商户号
        /// </summary>
        public string mchnt_cd { get { return this._mchntCd; } set { this._mchntCd = value; } }
        /// <summary>
        /// 随机字符串
        /// </summary>
        public string random_str { get { return this._randomStr; } set { this._randomStr = value; } }
        /// <summary>
        /// 订单类型
        /// </summary>
        public string order_type { get { return this._orderType; } set { this._orderType = value; } }
        /// <summary>
        /// 订单金额(分)
        /// </summary>
        public string order_amt { get { return this._orderAmt; } set { this._orderAmt = value; } }
        /// <summary>
        /// 商户订单号
        /// </summary>
        public string mchnt_order_no { get { return this._mchntOrderNo; } set { this._mchntOrderNo = value; } }
        /// <summary>
        /// 交易起始时间
        /// </summary>
        public string txn_begin_ts { get { return this._txnBeginTs; } set { this._txnBeginTs = value; } }
        /// <summary>
        /// 商品描述
        /// </summary>
        public string goods_des { get { return this._goodsDes; } set { this._goodsDes = value; } }
        /// <summary>
        ///  终端号
        /// </summary>
        public string term_id { get { return this._termId; } set { this._termId = value; } }
        /// <summary>
        ///  终端请求IP
        /// </summary>
        public string term_ip { get { return this._termIp; } set { this._termIp = value; } }
        /// <summary>
        /// 附加数据
        /// </summary>
        public string addn_inf { get { return this._addnInf; } set { this._addnInf = value; } }
        /// <summary>
        /// 接入类型
        /// </summary>
        public string auth_code { get { return this._authCodeType; } set { this._authCodeType = value; } }
        /// <summary>
        /// 签名方式
        /// </summary>
        public string sign { get { return this._sign; } set { this._sign = value; } }
        /// <summary>
        /// 获取签名
        /// </summary>
        public string authcode { get { return this._authcode; } set { this._authcode = value; } }
    }
    /// <summary>
    /// A bare code and message pair, both null until set; nothing here restricts which codes are
    /// valid.
    /// </summary>
    public class dReturn
    {
        private string _code;
        private string _message;

        public string code { get { return this._code; } set { this._code = value; } }
        public string message { get { return this._message; } set { this._message = value; } }
    }
    /// <summary>
    /// extraParams starts null, so a caller must assign an ExtraParams instance before writing
    /// notifyUrl through it, or a NullReferenceException follows. authCode exists both here and
    /// inside ExtraParams as independent fields, and setting one does not fill the other.
    /// orderAmount is a string with no unit or format check.
    /// </summary>
    public class DirectPay
    {
        /// <summary>
        /// 第三方订单号
        /// </summary>
        private string _thirdOrderNo;
        /// <summary>
        /// 项目编码
        /// </summary>
        private string _projectCode;
        /// <summary>
        /// 业务类型
        /// </summary>
        private string _businessTypeCode;
        /// <summary>
        /// 接入方编码
        /// </summary>
        private string _accessPartyCode;
        /// <summary>
        /// 支付方式 银联B2C:1710
        /// </summary>
        private string _payChannel;
        /// <summary>
        /// 产品编码 银联商务扫码:null
        /// </summary>
        private string _productCode;
        /// <summary>
        /// 特别业务参数
        /// </summary>
        private ExtraParams _extraParams;
        /// <summary>
        /// 第三方用户户号
        /// </summary>
        private string _thirdUserId;
        /// <summary>
        /// 订单金额
        /// </summary>
        private string _orderAmount;
        /// <summary>
        /// 订单标题
        /// </summary>
        private string _orderTitle;
        /// <summary>
        /// 订单描述
        /// </summary>
        private string _orderDetail;
        /// <summary>
        /// openId
        /// </summary>
        private string _openId;
        /// <summary>
        ///  终端ip
        /// </summary>
        private string _requestIp;
        /// <summary>
        ///  只有支付宝和微信，付款码支付（条码支付，不叫被扫）必须传的参数，商家传给支付宝、微信的需要做支付的条码
        /// </summary>
        private string _authCode;
        
        /// <summary>
        /// 第三方订单号
        /// </summary>
        public string thirdOrderNo { get { return this._thirdOrderNo; } set { this._thirdOrderNo = value; } }
        /// <summary>
        /// 项目编码
        /// </summary>
        public string projectCode { get { return this._projectCode; } set { this._projectCode = value; } }
        /// <summary>
        /// 业务类型
        /// </summary>
        public string businessTypeCode { get { return this._businessTypeCode; } set { this._businessTypeCode = value; } }
        /// <summary>
        /// 接入方编码
        /// </summary>
        public string accessPartyCode { get { return this._accessPartyCode; } set { this._accessPartyCode = value; } }
        /// <summary>
        /// 支付方式 银联B2C:1710
        /// </summary>
        public string payChannel { get { return this._payChannel; } set { this._payChannel = value; } }
        /// <summary>
        /// 产品编码 银联商务扫码:null
        /// </summary>
        public string productCode { get { return this._productCode; } set { this._productCode = value; } }
        /// <summary>
        /// 特别业务参数
        /// </summary>
        public ExtraParams extraParams { get { return this._extraParams; } set { this._extraParams = value; } }
        /// <summary>
        /// 第三方用户户号
        /// </summary>
        public string thirdUserId { get { return this._thirdUserId; } set { this._thirdUserId = value; } }
        /// <summary>
        /// 订单金额
        /// </summary>
        public string orderAmount { get { return this._orderAmount; } set { this._orderAmount = value; } }
        /// <summary>
        /// 订单标题
        /// </summary>
        public string orderTitle { get { return this._orderTitle; } set { this._orderTitle = value; } }
        /// <summary>
        /// 订单描述
        /// </summary>
        public string orderDetail { get { return this._orderDetail; } set { this._orderDetail = value; } }
        /// <summary>
        /// openId
        /// </summary>
        public string openId { get { return this._openId; } set { this._openId = value; } }
        /// <summary>
        ///  终端ip
        /// </summary>
        public string requestIp { get { return this._requestIp; } set { this._requestIp = value; } }
        /// <summary>
        ///  只有支付宝和微信，付款码支付（条码支付，不叫被扫）必须传的参数，商家传给支付宝、微信的需要做支付的条码
        /// </summary>
        public string authCode { get { return this._authCode; } set { this._authCode = value; } }
    }
    /// <summary>
    /// Two independent string fields; an instance can only be reached from a DirectPay once it is
    /// assigned to that object's extraParams property.
    /// </summary>
    public class ExtraParams
    {
        /// <summary>
        /// 回调地址
        /// </summary>
        private string _notifyUrl;
        /// <summary>
        /// 只有支付宝和微信，付款码支付（条码支付，不叫被扫）必须传的参数，商家传给支付宝、微信的需要做支付的条码
        /// </summary>
        private string _authCode;

        /// <summary>
        /// 回调地址
        /// </summary>
        public string notifyUrl { get { return this._notifyUrl; } set { this._notifyUrl = value; } }
        /// <summary>
        /// 只有支付宝和微信，付款码支付（条码支付，不叫被扫）必须传的参数，商家传给支付宝、微信的需要做支付的条码
        /// </summary>
        public string authCode { get { return this._authCode; } set { this._authCode = value; } }
    }
}
