namespace Obtelix.ElecInvoice
{
    /// <summary>
    /// 发票平台开票返回数据
    /// </summary>
    public class CxfServerKpResult
    {
        #region 属性(Property)

        /// <summary>
        /// 状态码 0代表成功
        /// </summary>
        public string status { get; set; }

        /// <summary>
        /// 开票返回结果说明（成功时，返回成功代码，可以用来查询开票结果）
        /// </summary>
        public string message { get; set; }

        /// <summary>
        /// 发票请求唯一流水号
        /// </summary>
        public string fpqqlsh { get; set; }
        #endregion
    }
}
