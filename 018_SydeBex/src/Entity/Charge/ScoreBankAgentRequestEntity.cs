/*
 * Declares three data carriers: a bank agent API request, a house rule lookup key and a house rule
 * result. The request holds the address, app ID, secret, interface code and payload as strings.
 * The result names the precinct, charge item and merchant. All properties are get/set pairs over
 * private fields with no checks, so numeric IDs default to 0 and strings to null until set.
 */
namespace SydeBex.Entity.Charge
{
    public class ScoreBankAgentRequestEntity
    {
        private string _URL;
        /// <summary>
        /// 请求Url
        /// </summary>
        public string Url
        {
            get { return this._URL; }
            set { this._URL = value; }
        }
        private string _Appid;
        /// <summary>
        /// appId
        /// </summary>
        public string Appid
        {
            get { return this._Appid; }
            set { this._Appid = value; }
        }
        /// <summary>
        /// Holds a credential as a plain string in memory; no masking or encoding happens in this
        /// class.
        /// </summary>
        private string _Secret;
        /// <summary>
        /// secret
        /// </summary>
        public string Secret
        {
            get { return this._Secret; }
            set { this._Secret = value; }
        }

        private string _ApiCode;
        /// <summary>
        /// 接口编码
        /// </summary>
        public string ApiCode
        {
            get { return this._ApiCode; }
            set { this._ApiCode = value; }
        }

        /// <summary>
        /// Exposed as ReqData over the field _Req_data; the payload is whatever string the caller
        /// builds.
        /// </summary>
        private string _Req_data;
        /// <summary>
        /// 请求参数
        /// </summary>
        public string ReqData
        {
            get { return this._Req_data; }
            set { this._Req_data = value; }
        }
    }

    /// <summary>
    /// Key for looking up a house rule: precinct, data type and charge item. DBID, per its summary,
    /// stores the serData taken from a result.
    /// </summary>
    public class HouseRuleEntity
    {
        private long _PrecinctID;
        /// <summary>
        /// 小区ID
        /// </summary>
        public long PrecinctID
        {
            get { return this._PrecinctID; }
            set { this._PrecinctID = value; }
        }
        /// <summary>
        /// By the summary, 1 means property fees and 2 parking fees; any other int is accepted
        /// unchanged.
        /// </summary>
        private int _DataType;
        /// <summary>
        /// 1物业费，2停车费
        /// </summary>
        public int DataType
        {
            get { return this._DataType; }
            set { this._DataType = value; }
        }
        private string _DBID;
        /// <summary>
        /// 结果里存储的serData
        /// </summary>
        public string DBID
        {
            get { return this._DBID; }
            set { this._DBID = value; }
        }
        private long _ChargeItemID;
        /// <summary>
        /// 费项Id
        /// </summary>
        public long ChargeItemID
        {
            get { return this._ChargeItemID; }
            set { this._ChargeItemID = value; }
        }
    }

    /// <summary>
    /// Result shape that repeats PrecinctID, DataType and ChargeItemID from the key and adds their
    /// names, plus the merchant name and code and the order organization code.
    /// </summary>
    public class HouseRuleReturnEntity
    {
        private long _PrecinctID;
        /// <summary>
        /// 小区ID
        /// </summary>
        public long PrecinctID
        {
            get { return this._PrecinctID; }
            set { this._PrecinctID = value; }
        }
        private string _PrecinctName;
        /// <summary>
        /// 小区名称
        /// </summary>
        public string PrecinctName
        {
            get { return this._PrecinctName; }
            set { this._PrecinctName = value; }
        }
        private int _DataType;
        /// <summary>
        /// 1物业缴费，2停车缴费
        /// </summary>
        public int DataType
        {
            get { return this._DataType; }
            set { this._DataType = value; }
        }
        private long _ChargeItemID;
        /// <summary>
        /// 费项Id
        /// </summary>
        public long ChargeItemID
        {
            get { return this._ChargeItemID; }
            set { this._ChargeItemID = value; }
        }
        private string _ChargeItemName;
        /// <summary>
        /// 费项名称
        /// </summary>
        public string ChargeItemName
        {
            get { return this._ChargeItemName; }
            set { this._ChargeItemName = value; }
        }
        private string _SubMerName;
        /// <summary>
        /// 商户名称
        /// </summary>
        public string SubMerName
        {
            get { return this._SubMerName; }
            set { this._SubMerName = value; }
        }
        private string _SubMerID;
        /// <summary>
        /// 商户编码
        /// </summary>
        public string SubMerID
        {
            get { return this._SubMerID; }
            set { this._SubMerID = value; }
        }
        private string _OrderOrg;
        /// <summary>
        /// 订单机构编码
        /// </summary>
        public string OrderOrg
        {
            get { return this._OrderOrg; }
            set { this._OrderOrg = value; }
        }
    }

}
