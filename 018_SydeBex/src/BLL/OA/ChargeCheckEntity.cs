namespace SydeBex.BLL.OA
{  
    /// <summary>
    /// Callback from finance carrying voucher status and collected amount as strings.
    /// </summary>
    public class ChargeCheckEntity
    {
        /// <summary>
        /// 凭证号
        /// </summary>
        public string VoucherNo { get; set; }
        /// <summary>
        /// 凭证状态
        /// </summary>
        public string ChargeStatus { get; set; }
        /// <summary>
        /// 回款金额
        /// </summary>
        public string ChargeCheckPaid { get; set; }
    }
}
