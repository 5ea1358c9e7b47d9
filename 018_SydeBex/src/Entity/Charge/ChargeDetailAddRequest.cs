/*
 * Carries the input for adding one charge detail: house, customer, charge name, amount, billing
 * period, contract and remarks, plus database-access settings and the operator. Every member is a
 * private field behind a plain get/set property with no validation, so any value a caller sets is
 * held unchanged. Strings left unset stay null and numbers stay 0.
 */
namespace SydeBex.Entity.Charge
{
    /// <summary>
    /// 新增账单详情（结转-基本信息确认使用）
    /// </summary>
    public class ChargeDetailAddRequest
    {
        /// <summary>
        /// 房屋ID
        /// </summary>
        private string _houseID;

        /// <summary>
        /// HouseID and CustomerID are strings here. ChargeDetailE in this namespace types the same
        /// IDs as Int64, so values need converting when moving between the two classes.
        /// </summary>
        public string HouseID
        {
            get { return _houseID; }
            set { _houseID = value; }
        }
        /// <summary>
        /// 费项名称
        /// </summary>
        private string _chargeName;

        public string ChargeName
        {
            get { return _chargeName; }
            set { _chargeName = value; }
        }
        /// <summary>
        /// 客户ID
        /// </summary>
        private string _customerID;

        public string CustomerID
        {
            get { return _customerID; }
            set { _customerID = value; }
        }
        /// <summary>
        /// 金额
        /// </summary>
        private decimal _amount;

        /// <summary>
        /// Amount is a decimal, so it holds currency values without binary rounding and defaults to
        /// 0 when never set. Nothing here checks its sign or scale.
        /// </summary>
        public decimal Amount
        {
            get { return _amount; }
            set { _amount = value; }
        }
        /// <summary>
        /// 计费开始日期
        /// </summary>
        private string _calcStartDate;

        /// <summary>
        /// The billing start and end dates, like ShouldChargeDate, are plain strings. Their format
        /// is whatever the caller supplies, and this class does no parsing and no start-before-end
        /// check.
        /// </summary>
        public string CalcStartDate
        {
            get { return _calcStartDate; }
            set { _calcStartDate = value; }
        }
        /// <summary>
        /// 计费结束日期
        /// </summary>
        private string _calcEndDate;

        public string CalcEndDate
        {
            get { return _calcEndDate; }
            set { _calcEndDate = value; }
        }
        /// <summary>
        /// 应收时间
        /// </summary>
        private string _shouldChargeDate;

        public string ShouldChargeDate
        {
            get { return _shouldChargeDate; }
            set { _shouldChargeDate = value; }
        }
        /// <summary>
        /// V10ChargeDetailID
        /// </summary>
        private string _chargeDetailID;

        /// <summary>
        /// ChargeDetailID and V10ChargeDetailID are separate fields behind separate properties, so
        /// setting one leaves the other unchanged.
        /// </summary>
        public string ChargeDetailID
        {
            get { return _chargeDetailID; }
            set { _chargeDetailID = value; }
        }
        /// <summary>
        /// 备注
        /// </summary>
        private string _remark;

        /// <summary>
        /// Remark, Remark2 and Remark3 are three independent strings, each null until assigned.
        /// </summary>
        public string Remark
        {
            get { return _remark; }
            set { _remark = value; }
        }
        /// <summary>
        /// 账单合同ID
        /// </summary>
        private string _contractID;

        /// <summary>
        /// ContractID is a string here, while ChargeDetailDeleteRequest holds its ContractID as an
        /// int.
        /// </summary>
        public string ContractID
        {
            get { return _contractID; }
            set { _contractID = value; }
        }
        /// <summary>
        /// 账单合同名称
        /// </summary>
        private string _contractName;

        public string ContractName
        {
            get { return _contractName; }
            set { _contractName = value; }
        }
        /// <summary>
        /// 旧的主键
        /// </summary>
        private string _v10ChargeDetailID;

        public string V10ChargeDetailID
        {
            get { return _v10ChargeDetailID; }
            set { _v10ChargeDetailID = value; }
        }
        /// <summary>
        /// 账单备注
        /// </summary>
        private string _remark2;

        public string Remark2
        {
            get { return _remark2; }
            set { _remark2 = value; }
        }
        /// <summary>
        /// 账单备注
        /// </summary>
        private string _remark3;

        public string Remark3
        {
            get { return _remark3; }
            set { _remark3 = value; }
        }
        /// <summary>
        /// 接口调用方式（1为使用参数内部连接数据库，2为使用外部DBID方式,0默认值为无效，公共对外所有服务都必须传参，对外服务统一用1）
        /// </summary>
        private int _usingDBAccess;

        /// <summary>
        /// Held as a plain int with no range check, so any integer the caller sets is kept as
        /// given.
        /// </summary>
        public int UsingDBAccess
        {
            get { return _usingDBAccess; }
            set { _usingDBAccess = value; }
        }
        
        /// <summary>
        /// 数据库连接ID（内外接口统一使用这种方式）
        /// </summary>
        private string _DBID;

        public string DBID
        {
            get { return _DBID; }
            set { _DBID = value; }
        }
        /// <summary>
        /// 操作人ID
        /// </summary>
        private string _userID;

        /// <summary>
        /// The operator ID is a string here, while ChargeDetailSplitE_Req stores its UserID as an
        /// Int64.
        /// </summary>
        public string UserID
        {
            get { return _userID; }
            set { _userID = value; }
        }

    }
}
