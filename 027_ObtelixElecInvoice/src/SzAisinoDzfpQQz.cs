namespace Obtelix.ElecInvoice
{
    /// <summary>
    /// 电子发票签章/查询请求内容 (SzAisinoDzfp.CONTENT before AES): the key of the invoice to seal or
    /// query, its request serial number in GJC1.
    /// </summary>
    public class SzAisinoDzfpQQz
    {
        /// <summary>
        /// 关键词1: 发票请求流水号
        /// </summary>
        public string GJC1 { get; set; }
    }
}
