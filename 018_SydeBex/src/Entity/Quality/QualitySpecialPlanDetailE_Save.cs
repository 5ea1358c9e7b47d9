using System;

namespace SydeBex.Entity.Quality
{
    /// <summary>
    /// Save payload for one spot-check point result. Latitude and longitude travel as strings, so
    /// any parsing or range check happens wherever they are read. PlanProblemList is a single
    /// string, and its format is set by whoever builds it. IsDelete and IsChecked are ints, not
    /// bools, so values other than 0 and 1 are not prevented here.
    /// </summary>
    public class QualitySpecialPlanDetailE_Save
    {
        /// <summary>
        /// ID
        /// </summary>
        public long ID { get; set; }
        /// <summary>
        /// Guid
        /// </summary>
        public string Guid { get; set; }
        /// <summary>
        /// 抽查计划ID
        /// </summary>
        public Int64 PlanID { get; set; }
        /// <summary>
        /// 抽查内容ID
        /// </summary>
        public Int64 CheckContentID { get; set; }
        /// <summary>
        /// 抽查点ID
        /// </summary>
        public Int64 PointID { get; set; }
        /// <summary>
        /// 抽查点guid
        /// </summary>
        public string PointGuid { get; set; }
        /// <summary>
        /// 抽查点名称
        /// </summary>
        public string PointName { get; set; }
        /// <summary>
        /// 批量添加类型
        /// </summary>
        public int PointType { get; set; }
        /// <summary>
        /// 是否已删除
        /// </summary>
        public int IsDelete { get; set; }
        /// <summary>
        /// 整改说明
        /// </summary>
        public string CheckRemark { get; set; }
        /// <summary>
        /// 是否已整改 0未整改 1已整改
        /// </summary>
        public int IsChecked { get; set; }
        /// <summary>
        /// 整改图片
        /// </summary>
        public long FileID { get; set; }
        /// <summary>
        /// 修改人ID
        /// </summary>
        public long UpdateUserID { get; set; }
        /// <summary>
        /// 修改时间
        /// </summary>
        public DateTime UpdateDate { get; set; }
        /// <summary>
        /// 纬度
        /// </summary>
        public string Pointlat { get; set; }
        /// <summary>
        /// 经度
        /// </summary>
        public string Pointlng { get; set; }
        /// <summary>
        /// 检查人MAC
        /// </summary>
        public string UserIDMac { get; set; }
        /// <summary>
        /// 检查人定位地址
        /// </summary>
        public string AddrStr { get; set; }
        /// <summary>
        /// 存在问题列表
        /// </summary>
        public string PlanProblemList { get; set; }
        /// <summary>
        /// 定位记录ID
        /// </summary>
        public long LocationID { get; set; }
        /// <summary>
        /// 定位时间
        /// </summary>
        public DateTime LocationTime { get; set; }
    }
}
