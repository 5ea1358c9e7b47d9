namespace Obtelix.ElecInvoice
{
    /// <summary>
    /// Query for one issued invoice, identified by the seller together with the billGuid of a bill
    /// that was issued successfully.
    /// </summary>
    public class InvoicePdfResultRequest
    {
        /// <summary>
        /// appID
        /// </summary>
        public string appID { get; set; }
        /// <summary>
        /// 请求时间 yyyyMMddHHmmSS
        /// </summary>
        public string time { get; set; }
        /// <summary>
        /// Token：sha1(“二级商户名称”+“token值”) 小写
        /// </summary>
        public string token { get; set; }
        /// <summary>
        /// 二级商户名称
        /// </summary>
        public string sellName { get; set; }
        public string sellTaxNo { get; set; }
        /// <summary>
        /// 二级商户开票成功票据GUID
        /// </summary>
        public string billGuid { get; set; }
    }

    /// <summary>
    /// The code "0000" means success. Here objects is a single invoice, not a list as in
    /// ElectronicInvResult.
    /// </summary>
    public class InvoicePdfResult
    {
        private string _code;
        private string _msg;
        private InvoicePdfObject _objects;
        /// <summary>
        /// 返回码（0000表示成功，其他异常）
        /// </summary>
        public string code
        {
            set { _code = value; }
            get { return _code; }
        }
        /// <summary>
        /// 描述
        /// </summary>
        public string msg
        {
            set { _msg = value; }
            get { return _msg; }
        }
        public InvoicePdfObject objects
        {
            set { _objects = value; }
            get { return _objects; }
        }
    }

    /// <summary>
    /// Details of one issued invoice. status is "00" when issued and "01" when reversed with a red
    /// invoice, and cancelDate applies only in the reversed case.
    /// </summary>
    public class InvoicePdfObject
    {
        /// <summary>
        /// 二级商户开票成功票据GUID
        /// </summary>
        public string billGuid { get; set; }
        /// <summary>
        /// 二级商户开票成功票据编号
        /// </summary>
        public string billNo {
            get;
            set;
        }
        /// <summary>
        /// 发票种类
        /// 01：普通发票（纸票）
        /// 02：专用发票（纸票）
        /// 11：普票（电子发票）
        /// 12：专票（电子发票）
        /// </summary>
        public string invType { get; set; }
        /// <summary>
        /// 真票发票代码
        /// </summary>
        public string invCode { get; set; }
        /// <summary>
        /// 真票发票号码
        /// </summary>
        public string invNo { get; set; }
        /// <summary>
        /// 开票日期
        /// </summary>
        public string invDate { get; set; }
        /// <summary>
        /// 销方单位名称
        /// </summary>
        public string sellName { get; set; }
        /// <summary>
        /// 销方单位税号
        /// </summary>
        public string sellTaxNo { get; set; }
        /// <summary>
        /// 总税额（明细税额相加）
        /// </summary>
        public decimal totalTaxAmount { get; set; }
        /// <summary>
        /// 总金额（明细金额相加）
        /// </summary>
        public decimal totalAmount { get; set; }
        /// <summary>
        /// 总金额（合计金额+税额）
        /// </summary>
        public decimal totalAmountWithoutTax { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string note { get; set; }

        /// <summary>
        /// 发票单状态
        /// 00：已开票
        /// 01：已冲红
        /// </summary>
        public string status { get; set; }
        /// <summary>
        /// 冲红时间
        /// </summary>
        public string cancelDate { get; set; }
        /// <summary>
        /// 电子发票pdfURL
        /// </summary>
        public string pdfUrl { get; set; }
        /// <summary>
        /// 电子发票二维码picUrl
        /// </summary>
        public string pdfMsg { get; set; }
    }
}
