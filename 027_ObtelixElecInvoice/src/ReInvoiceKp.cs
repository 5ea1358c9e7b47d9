namespace Obtelix.ElecInvoice
{
    /// <summary>
    /// 电子发票开票重试请求对象类（百望）: the company (identity) and the invoice request to issue
    /// again (reInvoice.do), sent DES-encrypted as the "order" form field.
    /// </summary>
    public class ReInvoiceKp
    {
        /// <summary>
        /// 企业标号
        /// </summary>
        public string identity { get; set; }

        /// <summary>
        /// 要重试的发票请求
        /// </summary>
        public ReInvoiceOrder order { get; set; }
    }

    /// <summary>
    /// The invoice request to issue again, by its request serial number (fpqqlsh) or by its order
    /// number (orderno); the other one is empty.
    /// </summary>
    public class ReInvoiceOrder
    {
        /// <summary>
        /// 发票请求流水号
        /// </summary>
        public string fpqqlsh { get; set; }

        /// <summary>
        /// 订单号
        /// </summary>
        public string orderno { get; set; }
    }
}
