using System;
using System.Collections.Generic;

namespace SydeBex.Entity.Quality
{
    /// <summary>
    /// 质量巡检计划
    /// </summary>
    public class QualityPlanE
    {
        /// <summary>
        /// NoPassCount and ItemCount are tallies for this plan; ItemCount of zero means no items to
        /// report against.
        /// </summary>
        public Int64 ID { get; set; }
        public int NoPassCount { get; set; }
        public int ItemCount { get; set; }
        /// <summary>
        /// 计划检查日期
        /// </summary>
        public DateTime PlanDate { get; set; }
        /// <summary>
        /// 计划检查结束日期
        /// </summary>
        public DateTime PlanEndDate { get; set; }
        /// <summary>
        /// 检查人
        /// </summary>
        public Int64 PlanUserID { get; set; }
        /// <summary>
        /// 是否已检查,0未查,1已查
        /// </summary>
        public Int16 IsChecked { get; set; }
        /// <summary>
        /// Who actually checked and when; may differ from PlanUserID, the planned inspector.
        /// </summary>
        public Int64 CheckUserID { get; set; }
        public string CheckUserName { get; set; }
        /// <summary>
        /// DateTime fields are non-nullable, so an unchecked plan carries DateTime.MinValue unless
        /// storage fills them.
        /// </summary>
        public DateTime CheckDate { get; set; }
        public DateTime CheckStart { get; set; }
        public DateTime CheckEnd { get; set; }
        public string CheckRemark { get; set; }
        /// <summary>
        /// 质量任务满分
        /// </summary>
        public decimal ItemScore { get; set; }
        /// <summary>
        /// Achieved score, read against ItemScore as the full mark.
        /// </summary>
        public decimal CheckScore { get; set; }
        /// <summary>
        /// 检查项ID
        /// </summary>
        public Int64 ItemID { get; set; }
        /// <summary>
        /// Display name of the item named by ItemID, carried along so the client needs no lookup.
        /// </summary>
        public string ItemName { get; set; }
        /// <summary>
        /// 检查点ID
        /// </summary>
        public Int64 PointID { get; set; }
        /// <summary>
        /// 检查点名称
        /// </summary>
        public string PointName { get; set; }
        /// <summary>
        /// 精装修小区ID
        /// </summary>
        public Int64 PrecinctID { get; set; }
        /// <summary>
        /// 检查点所属房间
        /// </summary>
        public string HouseName { get; set; }
        /// <summary>
        /// 是否已上传到WEB服务器
        /// </summary>
        public Int16 IsUpload { get; set; }
        /// <summary>
        /// 是否已提交整改；1未整改，2已整改，3已复检
        /// </summary>
        public Int16 IsImprove { get; set; }
        /// <summary>
        /// Examination flag kept apart from IsImprove's rectification states; do not merge the two.
        /// </summary>
        public Int16 IsExamin { get; set; }
        /// <summary>
        /// 复检循环次数
        /// </summary>
        public int CycleCount { get; set; }
        /// <summary>
        /// 可复检次数
        /// </summary>
        public int CycleType { get; set; }
        /// <summary>
        /// CycleValue
        /// </summary>
        public int CycleValue { get; set; }
        /// <summary>
        /// CycleName
        /// </summary>
        public string CycleName { get; set; }
        /// <summary>
        /// 检查间隔，小时
        /// </summary>
        public Int64 CheckInterval { get; set; }
        /// <summary>
        /// 0未开始，1进行中，2已完成
        /// </summary>
        public Int16 ItemStatus { get; set; }
        /// <summary>
        /// 计划生成规则: CheckContenType_7_Month_Text：沿用上一次计划数 CheckContentType_1_Month_15_锁定第几次TimeIndex
        /// </summary>
        public string SchduleRule { get; set; }
        /// <summary>
        /// Child detail rows of this plan; may be null when only the header is loaded.
        /// </summary>
        public List<QualityPlanDetailE> PlanDetailList { get; set; }
        /// <summary>
        /// 扫描检查点时的纬度
        /// </summary>
        public string Pointlat { get; set; }
        /// <summary>
        /// 扫描检查点时的经度
        /// </summary>
        public string Pointlng { get; set; }
        /// <summary>
        /// 验房人员所使用的手机的Mac
        /// </summary>
        public string UserIDMac { get; set; }
        /// <summary>
        /// 扫描检查点时所绘制的地址
        /// </summary>
        public string AddrStr { get; set; }
        /// <summary>
        /// 质量巡检房间ID
        /// </summary>
        public Int64 LocationID { get; set; }
        /// <summary>
        /// 是否进行验收上报
        /// </summary>
        public int IsReported { get; set; }
        /// <summary>
        /// 巡检上报是否已巡检
        /// </summary>
        public int IsReportExamined { get; set; }
        /// <summary>
        /// 巡检上报人ID
        /// </summary>
        public Int64 ReportUserID { get; set; }
        /// <summary>
        /// 巡检上报人
        /// </summary>
        public string ReportUserName { get; set; }
        /// <summary>
        /// 巡检上报时间
        /// </summary>
        public DateTime ReportDate { get; set; }
        /// <summary>
        /// 上报不通过原因
        /// </summary>
        public string ReportReason { get; set; }
        /// <summary>
        /// 是否为质量抽检、1是，0否
        /// </summary>
        public Int16 IsSpotCheck { get; set; }
        /// <summary>
        /// 抽检检查项该房间已历史抽检次数
        /// </summary>
        public int HistorySpotCheckCount { get; set; }
    }
}
