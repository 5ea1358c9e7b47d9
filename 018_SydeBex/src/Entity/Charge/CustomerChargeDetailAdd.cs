namespace SydeBex.Entity.Charge
{
    /// <summary>
    /// 账单列表详情历史-费用明细
    /// </summary>
    public class CustomerChargeDetailAdd
    {
        /// <summary>
        /// 收费项目
        /// </summary>
        private string _ChargeItemCode;
        /// <summary>
        /// 收费项目
        /// </summary>
        public string ChargeItemCode
        {
            // Getter and setter only store and return the field, with no validation or trimming,
            // so null and empty codes pass through unchanged.
            get { return _ChargeItemCode; }
            set { _ChargeItemCode = value; }
        }
        /// <summary>
        /// 楼盘
        /// </summary>
        private string _PrecinctName;
        /// <summary>
        /// 楼盘
        /// </summary>
        public string PrecinctName
        {
            // Null is stored as given; nothing here checks that the name matches a known precinct.
            get { return _PrecinctName; }
            set { _PrecinctName = value; }
        }
        /// <summary>
        /// 截止日期
        /// </summary>
        private string _ShouldChargeDate;
        /// <summary>
        /// 截止日期
        /// </summary>
        public string ShouldChargeDate
        {
            // The date is held as a string, so its format is whatever the caller supplies, and
            // string comparison of two such values only orders them correctly when both use the
            // same zero-padded layout.
            get { return _ShouldChargeDate; }
            set { _ShouldChargeDate = value; }
        }
        /// <summary>
        /// 计费起始日
        /// </summary>
        private string _CalcStartDate;
        /// <summary>
        /// 计费起始日
        /// </summary>
        public string CalcStartDate
        {
            // Stored as text with no parsing, so a start date later than CalcEndDate is not
            // rejected here.
            get { return _CalcStartDate; }
            set { _CalcStartDate = value; }
        }
        /// <summary>
        /// 计费结束日
        /// </summary>
        private string _CalcEndDate;
        /// <summary>
        /// 计费结束日
        /// </summary>
        public string CalcEndDate
        {
            // Like CalcStartDate, this text is kept as given; any range check must happen where
            // the two are read together.
            get { return _CalcEndDate; }
            set { _CalcEndDate = value; }
        }
        /// <summary>
        /// 税率
        /// </summary>
        private decimal _TaxRate;
        /// <summary>
        /// 税率
        /// </summary>
        public decimal TaxRate
        {
            // A decimal with no range limit: whether 6 or 0.06 stands for six percent is not fixed
            // by this class, so both scales can be stored.
            get { return _TaxRate; }
            set { _TaxRate = value; }
        }
        /// <summary>
        /// 账单金额
        /// </summary>
        private decimal _ChargeSum;
        /// <summary>
        /// 账单金额
        /// </summary>
        public decimal ChargeSum
        {
            // Decimal keeps the amount exact, so 0.1 plus 0.2 sums to exactly 0.3; negative values
            // are not blocked.
            get { return _ChargeSum; }
            set { _ChargeSum = value; }
        }
        /// <summary>
        /// 客商名称
        /// </summary>
        private string _ContractCustomerName;
        /// <summary>
        /// 客商名称
        /// </summary>
        public string ContractCustomerName
        {
            get { return _ContractCustomerName; }
            set { _ContractCustomerName = value; }
        }
        /// <summary>
        /// 合同客商编码
        /// </summary>
        private string _ContractCustomerCode;
        /// <summary>
        /// 合同客商编码
        /// </summary>
        public string ContractCustomerCode
        {
            // The code and ContractCustomerNo are separate fields, and nothing here keeps them
            // consistent with each other or with ContractCustomerName.
            get { return _ContractCustomerCode; }
            set { _ContractCustomerCode = value; }
        }
        /// <summary>
        /// 合同客商编号(租户结算组编号)
        /// </summary>
        private string _ContractCustomerNo;
        /// <summary>
        /// 合同客商编号(租户结算组编号)
        /// </summary>
        public string ContractCustomerNo
        {
            get { return _ContractCustomerNo; }
            set { _ContractCustomerNo = value; }
        }

        /// <summary>
        /// 合同编号
        /// </summary>
        private string _ContractName;
        /// <summary>
        /// 合同编号
        /// </summary>
        public string ContractName
        {
            // Despite its name, the field's own comment calls this value the contract number; it
            // is stored as free text.
            get { return _ContractName; }
            set { _ContractName = value; }
        }
        /// <summary>
        /// 所属公司
        /// </summary>
        private string _ChargePro;
        /// <summary>
        /// 所属公司
        /// </summary>
        public string ChargePro
        {
            // No check links this value to any other field of the line.
            get { return _ChargePro; }
            set { _ChargePro = value; }
        }
    }
}
