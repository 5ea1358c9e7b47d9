using COSystemLib.Base;
using COSystemLib.Tools.Tools;
using COSystemLib.Tools.CSV;
using COSystemLib.Tools.Date;
using AdministrationLib;


namespace SydeBex.BLL.OA
{
    /// <summary>
    /// 查询NC凭证返回结果
    /// </summary>
    public class QuerytVoucherResult
    {
        /// <summary>
        /// 凭证单号
        /// </summary>
        public string Number
        {
            get;
            set;
        }
        /// <summary>
        /// 单子名称
        /// </summary>
        public string Title
        {
            get;
            set;
        }
        /// <summary>
        /// 单子类型
        /// </summary>
        public string VoucherType
        {
            get;
            set;
        }
        /// <summary>
        /// 是否推送成功
        /// </summary>
        public string IsPush
        {
            // Kept as text rather than a bool, so callers test the string value itself.
            get;
            set;
        }
    }
    /// <summary>
    /// 新增凭证返回结果
    /// </summary>
    public class AddVoucherResult
    {
        /// <summary>
        /// 状态码
        /// </summary>
        public string ReturnCode
        {
            // Also text, not a number; compare it as a string.
            get;
            set;
        }
        /// <summary>
        /// 消息
        /// </summary>
        public string ReturnMessage
        {
            get;
            set;
        }
    }
}
