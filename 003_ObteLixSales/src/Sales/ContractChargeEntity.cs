namespace ObteLix.Sales.Sales
{
    /// <summary>
    /// One receivable charge. ChargeType is a numeric code with its display name beside it.
    /// ShouldChargeDate is an unparsed string.
    /// </summary>
    public class ContractChargeEntity
    {
        /// <summary>
        /// 计费类型
        /// </summary>
        public int ChargeType { get; set; }
        /// <summary>
        /// 计费类型名称
        /// </summary>
        public string ChargeTypeName { get; set; }
        /// <summary>
        /// 应收金额
        /// </summary>
        public decimal ShouldChargeSum { get; set; }
        /// <summary>
        /// 应收日期
        /// </summary>
        public string ShouldChargeDate { get; set; }
    }
}
