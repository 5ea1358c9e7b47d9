/*
 * Data holders for the JSON body of a payment request, with every value held as a string. Request
 * carries the service name, the method and a RequestStr in param, and RequestStr carries the
 * order, product and URL fields. GetUrlParam in AllInUtil fills both from a dictionary and
 * serializes Request with Json.NET, which writes public properties under their exact names. The
 * property names here are therefore the JSON keys the gateway receives, and the signature covers
 * that JSON.
 */
namespace ObteLix.PayInterface.AllInpay
{
    /// <summary>
    /// Fields start as null, and Json.NET by default still writes a null property, for example as
    /// "service":null.
    /// </summary>
    public class Request
    {
        //请求服务名
        private string _service = null;

        //请求方法
        private string _method = null;
        //请求参数
        private RequestStr _param = null;


        /// <summary>
        /// The getter and setter only pass through to the backing field; nothing is validated or
        /// trimmed, so the string GetUrlParam copies in is serialized unchanged.
        /// </summary>
        public string service
        {
            get { return _service; }
            set { _service = value; }
        }

        /// <summary>
        /// 请求方法
        /// </summary>
        public string method
        {
            get { return _method; }
            set { _method = value; }
        }

        /// <summary>
        /// 请求参数
        /// </summary>
        public RequestStr param
        {
            // param is written as a nested JSON object under the key "param", not as a quoted
            // string.
            get { return _param; }
            set { _param = value; }
        }


    }

    /// <summary>
    /// Amounts and times arrive and leave exactly as the caller formatted them in the dictionary;
    /// for example, "100" for orderMoney is sent as "100", with no numeric conversion or range
    /// check.
    /// </summary>
    public class RequestStr
    {


        //前台跳转url
        private string _frontUrl = null;

        //后台接收url
        private string _backUrl = null;

        //语言
        private string _language = null;

        //订单号
        private string _orderNo = null;

        //商户订单金额
        private string _orderMoney = null;

        //商户订单时间
        private string _orderDatetime = null;

        //过期时间
        private string _ordErexpireDatetime = null;

        //交易类型
        private string _transactionType = null;

        //商品名称
        private string _productName = null;

        //商品描述
        private string _productDesc = null;

        //业务扩展参数
        private string _ext = null;

        //买家唯一标识
        private string _bizBuyerUserId = null;

        //卖家唯一标识
        private string _sellerUserId = null;

        //商户行业编码
        private string _industryCode = null;

        //商户行业名称
        private string _industryName = null;

        //风控规则
        private string _rulesId = null;

        //营销类型
        private string _subBusinessType = null;


        /// <summary>
        /// 前台跳转url
        /// </summary>
        public string frontUrl
        {
            get { return _frontUrl; }
            set { _frontUrl = value; }
        }

        /// <summary>
        /// 后台接收url
        /// </summary>
        public string backUrl
        {
            get { return _backUrl; }
            set { _backUrl = value; }
        }

        /// <summary>
        /// 语言
        /// </summary>
        public string language
        {
            get { return _language; }
            set { _language = value; }
        }

        /// <summary>
        /// 订单号
        /// </summary>
        public string orderNo
        {
            get { return _orderNo; }
            set { _orderNo = value; }
        }

        /// <summary>
        /// 商户订单金额
        /// </summary>
        public string orderMoney
        {
            get { return _orderMoney; }
            set { _orderMoney = value; }
        }

        /// <summary>
        /// 商户订单时间
        /// </summary>
        public string orderDatetime
        {
            get { return _orderDatetime; }
            set { _orderDatetime = value; }
        }
        /// <summary>
        /// 过期时间
        /// </summary>
        public string ordErexpireDatetime
        {
            // Renaming this property, even to change its capitalization, changes the JSON key
            // "ordErexpireDatetime" and with it the request body that gets signed.
            get { return _ordErexpireDatetime; }
            set { _ordErexpireDatetime = value; }
        }

        /// <summary>
        /// 交易类型
        /// </summary>
        public string transactionType
        {
            get { return _transactionType; }
            set { _transactionType = value; }
        }
        /// <summary>
        /// 商品名称
        /// </summary>
        public string productName
        {
            get { return _productName; }
            set { _productName = value; }
        }

        /// <summary>
        /// 商品描述
        /// </summary>
        public string productDesc
        {
            get { return _productDesc; }
            set { _productDesc = value; }
        }

        /// <summary>
        /// 业务扩展参数
        /// </summary>
        public string ext
        {
            get { return _ext; }
            set { _ext = value; }
        }


        /// <summary>
        /// 买家唯一标识
        /// </summary>
        public string bizBuyerUserId
        {
            get { return _bizBuyerUserId; }
            set { _bizBuyerUserId = value; }
        }

        /// <summary>
        /// 卖家唯一标识
        /// </summary>
        public string sellerUserId
        {
            get { return _sellerUserId; }
            set { _sellerUserId = value; }
        }

        /// <summary>
        /// 商户行业编码
        /// </summary>
        public string industryCode
        {
            get { return _industryCode; }
            set { _industryCode = value; }
        }
        /// <summary>
        /// 商户行业名称
        /// </summary>
        public string industryName
        {
            get { return _industryName; }
            set { _industryName = value; }
        }

        /// <summary>
        /// 风控规则
        /// </summary>
        public string rulesId
        {
            get { return _rulesId; }
            set { _rulesId = value; }
        }

        /// <summary>
        /// 营销类型
        /// </summary>
        public string subBusinessType
        {
            // Like every other property here, subBusinessType is always copied from
            // data["subBusinessType"], so that key must be present even when the caller has no
            // value for it.
            get { return _subBusinessType; }
            set { _subBusinessType = value; }
        }

    }
}
