namespace SydeBex.Entity.Charge
{
    /// <summary>
    /// 挂账明细表(按小票号分组合并)-明细
    /// </summary>
    public class ChargeHangResultGroupByBillNumDetail
    {
        /// <summary>
        /// Key of the underlying on-account charge row, used to match the detail back to the charge
        /// it came from.
        /// </summary>
        public long ID { get; set; }

        /// <summary>
        /// Charge item of this detail. A receipt group can hold several items, each listed as its
        /// own detail.
        /// </summary>
        public long ChargeItemID { get; set; }

        /// <summary>
        /// 费项名称
        /// </summary>
        public string ChargeItemName { get; set; }

        /// <summary>
        /// 费用起始日期
        /// </summary>
        public string CalcStartDate { get; set; }

        /// <summary>
        /// 费用截止日期
        /// </summary>
        public string CalcEndDate { get; set; }

        /// <summary>
        /// 未入账金额
        /// </summary>
        public decimal UnEnterAccountBalance { get; set; }
    }
}
