namespace Obtelix.ElecInvoice
{
    /// <summary>
    /// Query request for an earlier issuing result, keyed by the request serial number together
    /// with the seller's tax number and an encryption parameter.
    /// </summary>
    public class queryKpResult
    {
        #region 属性(Property)
        /// <summary>
        /// 请求流水号
        /// </summary>
        public string id { get; set; }

        /// <summary>
        /// 销方识别号
        /// </summary>
        public string nsrsbh { get; set; }

        /// <summary>
        /// 加密参数
        /// </summary>
        public string pkey { get; set; }
        #endregion
    }

    /// <summary>
    /// Credentials exchanged for an access token; the token is what later requests carry.
    /// </summary>
    public class GetTokenRequest
    {
        #region 属性（Property）

        /// <summary>
        /// appId
        /// </summary>
        public string appId { get; set; }

        /// <summary>
        /// appSecret
        /// </summary>
        public string appSecret { get; set; }

        #endregion
    }

    /// <summary>
    /// Looks up one issued invoice by its invoice code and number pair.
    /// </summary>
    public class GetfpRequest
    {
        #region 属性（Property）

        /// <summary>
        /// 发票代码
        /// </summary>
        public string fpdm { get; set; }

        /// <summary>
        /// 发票号码
        /// </summary>
        public string fphm { get; set; }

        /// <summary>
        /// 加密标识 可不传
        /// </summary>
        public string nsrsbh { get; set; }

        /// <summary>
        /// 加密参数
        /// </summary>
        public string pkey { get; set; }

        #endregion
    }
}
