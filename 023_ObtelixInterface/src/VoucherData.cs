namespace Obtelix.Interface
{
    /// <summary>
    /// 凭证数据
    /// </summary>
    public class VoucherData
    {
        /// <summary>
        /// 数据主键
        /// </summary>
        public string BID { get; set; }

        /// <summary>
        /// 是否删除
        /// </summary>
        public int BDeleted { get; set; }

        /// <summary>
        /// 是否已生成凭证
        /// </summary>
        public int IfVouchered { get; set; }

        /// <summary>
        /// 凭证编号
        /// </summary>
        public string VoucherID { get; set; }

        /// <summary>
        /// 凭证时间
        /// </summary>
        public string VoucherTime { get; set; }
    }
}
