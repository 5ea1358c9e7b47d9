/*
 * Data-only shapes for an invoice issue reply: each has a code, a describe text and a result, and
 * the two reply shapes differ only in whether result is a nested object or a plain string.
 */
namespace Obtelix.ElecInvoice
{
    /// <summary>
    /// Fits replies whose result is an object that carries the serial number.
    /// </summary>
    public class NNEnterpriseKpResult
    {
        #region 属性(Property)

        /// <summary>
        /// 这是全局标识，如果为E0000的话意味着接口请求成功，请求的主流水号会输出到数据在的result位置
        /// </summary>
        public string code { get; set; }

        /// <summary>
        /// 描述信息
        /// </summary>
        public string describe { get; set; }

        /// <summary>
        /// 单张发票的处理结果（主表是含有这个数据，子表没有这个数据），返回一个唯一诺诺主流水号，这个非常重要，是后续接口调用的数据索引
        /// </summary>
        public NNResultNum result { get; set; }
        #endregion
    }

    /// <summary>
    /// Matches NNEnterpriseKpResult field for field except that result is text, so it fits replies
    /// where result is a string.
    /// </summary>
    public class NNEnterpriseKpFailResult
    {
        #region 属性(Property)

        /// <summary>
        /// 这是全局标识，如果为E0000的话意味着接口请求成功，请求的主流水号会输出到数据在的result位置
        /// </summary>
        public string code { get; set; }

        /// <summary>
        /// 描述信息
        /// </summary>
        public string describe { get; set; }

        /// <summary>
        /// 批量发票请求的批次号
        /// </summary>
        public string result { get; set; }
        #endregion
    }

    /// <summary>
    /// Wraps the serial number so it can be read from a result object rather than a bare string.
    /// </summary>
    public class NNResultNum
    {
        #region 属性(Property)

        /// <summary>
        /// 诺诺发票主流水号
        /// </summary>
        public string invoiceSerialNum { get; set; }
        #endregion
    }
}
