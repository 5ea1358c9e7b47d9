namespace SydeBex.Entity.Lock
{
    /// <summary>
    /// Lock status query; StatusType picks alarm records (0) or the latest record (1), and paging
    /// comes from PageIndex and PageSize.
    /// </summary>
    public class HomeLockQuery : HomeQueryBase
    {
        /// <summary>
        /// 门卡编号
        /// </summary>
        public long TFCardID { get; set; }

        /// <summary>
        /// 状态类型：0：报警状态；1：最新状态
        /// </summary>
        public byte StatusType { get; set; }

        /// <summary>
        /// 查询类型
        /// </summary>
        public byte InfoType { get; set; }

        /// <summary>
        /// 分页页码
        /// </summary>
        public int PageIndex { get; set; }
        /// <summary>
        /// 页面大小
        /// </summary>
        public int PageSize { get; set; }
    }
}
