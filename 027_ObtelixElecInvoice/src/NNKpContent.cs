namespace Obtelix.ElecInvoice
{
    /// <summary>
    /// Request body for the red (reversal) invoice call. senid is 0 for test authorisation and 1
    /// for production, so the wrong value sends the request to the other environment. token comes
    /// from an earlier getToken call, and method names the reversal operation. The reversed invoice
    /// reuses the same order shape as a normal issue.
    /// </summary>
    public class NNKpContent
    {
        #region 属性(Property)

        /// <summary>
        /// 唯一key值，诺诺网提供
        /// </summary>
        public string APPKey { get; set; }

        /// <summary>
        /// 唯一key值，诺诺网提供
        /// </summary>
        public string APPSecret { get; set; }

        /// <summary>
        /// 传入参数为0，表示获取测试授权；传入1
        ///表示获取正式部署的授权
        /// </summary>
        public string senid { get; set; }

        /// <summary>
        /// 企业税号  
        /// </summary>
        public string taxnum { get; set; }

        /// <summary>
        /// 使用getToken接口获取的token
        /// </summary>
        public string token { get; set; }

        /// <summary>
        /// 诺诺红票的开票方式：order.invoice.red.receipt 发票回退申请
        /// </summary>
        public string method { get; set; }

        /// <summary>
        /// 红票内容
        /// </summary>
        public CxfServerKpOrderSync order { get; set; }
        #endregion
    }
}
