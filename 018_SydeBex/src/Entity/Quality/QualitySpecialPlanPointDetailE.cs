using System;

namespace SydeBex.Entity.Quality
{
    /// <summary>
    /// Read-side view of one checked point, joining plan, item, house, point, rectifier and
    /// reviewer details. Status is exposed both as text (ReviseStateStr, CheckStateStr) and as int
    /// flags (IsChecked, IsDelay), so callers must not assume the two agree. Unset DateTime fields
    /// hold DateTime.MinValue, not null. FileCount is separate from FileID, which holds a single
    /// file reference.
    /// </summary>
    public class QualitySpecialPlanPointDetailE
    {
        /// <summary>
        /// ID
        /// </summary>
        public long ID { get; set; }
        /// <summary>
        /// 抽查计划ID
        /// </summary>
        public long PlanID { get; set; }
        /// <summary>
        /// Guid
        /// </summary>
        public string Guid { get; set; }
        /// <summary>
        /// 抽检项ID
        /// </summary>
        public long ItemID { get; set; }
        /// <summary>
        /// 抽查得分
        /// </summary>
        public decimal CheckScore { get; set; }
        /// <summary>
        /// 抽查备注
        /// </summary>
        public string CheckRemark { get; set; }
        /// <summary>
        /// 是否已检查
        /// </summary>
        public int IsChecked { get; set; }
        /// <summary>
        /// 抽查图片
        /// </summary>
        public long FileID { get; set; }
        /// <summary>
        /// 房间名称
        /// </summary>
        public string HouseName { get; set; }
        /// <summary>
        /// 抽查项
        /// </summary>
        public string ItemName { get; set; }
        /// <summary>
        /// 抽查点ID
        /// </summary>
        public long PointID { get; set; }
        /// <summary>
        /// 抽查点名称
        /// </summary>
        public string PointName { get; set; }
        /// <summary>
        /// 抽查点Guid
        /// </summary>
        public string PointGuid { get; set; }
        /// <summary>
        /// 整改人ID
        /// </summary>
        public long ReviseUserID { get; set; }
        /// <summary>
        /// 整改人名称
        /// </summary>
        public string ReviseUserName { get; set; }
        /// <summary>
        /// 复查人ID
        /// </summary>
        public long ReviewUserID { get; set; }
        /// <summary>
        /// 复查人名称
        /// </summary>
        public string ReviewUserName { get; set; }
        /// <summary>
        /// 是否延期
        /// </summary>
        public int IsDelay { get; set; }
        /// <summary>
        /// 整改状态
        /// </summary>
        public string ReviseStateStr { get; set; }
        /// <summary>
        /// 检查人定位地址
        /// </summary>
        public string AddrStr { get; set; }
        /// <summary>
        /// 纬度
        /// </summary>
        public string Pointlat { get; set; }
        /// <summary>
        /// 经度
        /// </summary>
        public string Pointlng { get; set; }
        /// <summary>
        /// 抽查时间
        /// </summary>
        public DateTime CheckDate { get; set; }
        /// <summary>
        /// 抽查问题列表
        /// </summary>
        public string PlanProblemList { get; set; }
        /// <summary>
        /// 抽查图片数
        /// </summary>
        public int FileCount { get; set; }
        /// <summary>
        /// 定位时间
        /// </summary>
        public DateTime LocationTime { get; set; }
        /// <summary>
        ///  最新更新检查项目的人员ID
        /// </summary>
        public long UpdateUserID { get; set; }
        /// <summary>
        /// 检查人设备MAC
        /// </summary>
        public string UserIDMac { get; set; }
        /// <summary>
        /// 定位记录ID
        /// </summary>
        public long LocationID { get; set; }
        /// <summary>
        /// 抽查状态
        /// </summary>
        public string CheckStateStr { get; set; }
    }
}
