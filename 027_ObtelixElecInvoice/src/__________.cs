using Newtonsoft.Json;

namespace Obtelix.ElecInvoice
{
    /// <summary>
    /// 丢给前端的加密后的二维码信息
    /// InvoiceQr
    /// </summary>
    public class InvoiceQrResult
    {
        /// <summary>
        /// Newtonsoft writes these property names unchanged as the JSON keys, so renaming one
        /// changes what the front end receives.
        /// </summary>
        public string code { get; set; }
        public string msg { get; set; }
        public InvoiceQr data { get; set; }
    }

    /// <summary>
    /// 加密后的二维码数据
    /// </summary>
    public class InvoiceQr
    {
        /// <summary>
        /// 加密信息
        /// </summary>
        public string qrCode { get; set; }
    }
}
