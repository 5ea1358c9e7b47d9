namespace SydeBex.BLL.OA
{  
    /// <summary>
    /// Request for voucher lookup and generation, keyed by document number.
    /// </summary>
    public class VoucherBudgetEntity
    {
        /// <summary>
        /// 单据编号
        /// </summary>
        public string Number { get; set; }

        /// <summary>
        /// 操作人
        /// </summary>
        public string UserID { get; set; }
    }
}
