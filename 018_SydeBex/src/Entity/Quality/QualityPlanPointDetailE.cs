using System;
using Newtonsoft.Json;

namespace SydeBex.Entity.Quality
{
    /// <summary>
    /// 质检计划检查点明细
    /// </summary>
    public class QualityPlanPointDetailE
    {
        /// <summary>
        /// ID
        /// </summary>
        public long ID { get; set; }
        /// <summary>
        /// GUID
        /// </summary>
        public string Guid { get; set; }
        /// <summary>
        /// 质检作业ID
        /// </summary>
        public long QualityTaskID { get; set; }
        /// <summary>
        /// 质检作业设施类型计划ID
        /// </summary>
        public long ItemPlanID { get; set; }
        /// <summary>
        /// 检查内容ID
        /// </summary>
        public long CheckContentID { get; set; }
        /// <summary>
        /// 检查内容
        /// </summary>
        public string CheckContent { get; set; }
        /// <summary>
        /// 作业规则
        /// </summary>
        public string SchduleRule { get; set; }
        /// <summary>
        /// 计划ID
        /// </summary>
        public long PlanID { get; set; }
        /// <summary>
        /// 检查方法明细
        /// </summary>
        public string CheckMethodDetail { get; set; }
        /// <summary>
        /// 检查方法
        /// </summary>
        public string CheckMethod { get; set; }
        /// <summary>
        /// 检查开始
        /// </summary>
        public DateTime CheckStart { get; set; }
        /// <summary>
        /// 检查结束
        /// </summary>
        public DateTime CheckEnd { get; set; }
        /// <summary>
        /// 最后更新人
        /// </summary>
        public long UpdateUserID{ get; set; }
        /// <summary>
        /// 最后更新时间
        /// </summary>
        public DateTime UpdateDate { get; set; }
        /// <summary>
        /// 是否延期
        /// </summary>
        public int IsDelay { get; set; }
        /// <summary>
        /// 部位ID
        /// </summary>
        public long PointID { get; set; }
        /// <summary>
        /// 部位名称
        /// </summary>
        public string PointName { get; set; }
        /// <summary>
        /// 部位GUID
        /// </summary>
        public string PointGuid { get; set; }
        /// <summary>
        /// 检查项ID
        /// </summary>
        public long ItemID { get; set; }
        /// <summary>
        /// 处置方法
        /// </summary>
        public string PlanProblemList { get; set; }
        /// <summary>
        /// 是否通过
        /// </summary>
        public int IsPass { get; set; }
        /// <summary>
        /// 得分
        /// </summary>
        public decimal CheckScore { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string CheckRemark { get; set; }
        /// <summary>
        /// 附件ID
        /// </summary>
        public long FileID { get; set; }
        /// <summary>
        /// 质检过程中是否向被检查方下发整改单
        /// </summary>
        public int IsImprove { get; set; }
        /// <summary>
        /// 纬度
        /// </summary>
        public string Pointlat { get; set; }
        /// <summary>
        /// 经度
        /// </summary>
        public string Pointlng { get; set; }
        /// <summary>
        /// Mac码
        /// </summary>
        public string UserIDMac { get; set; }
        /// <summary>
        /// 地址
        /// </summary>
        public string AddrStr { get; set; }
        /// <summary>
        /// 定位对象ID
        /// </summary>
        public long LocationID { get; set; }
        /// <summary>
        /// 整改人员ID
        /// </summary>
        public long ReviseUserID { get; set; }
        /// <summary>
        /// 整改人员姓名
        /// </summary>
        public string ReviseUserName { get; set; }
        /// <summary>
        /// 复查人员ID
        /// </summary>
        public long ReviewUserID { get; set; }
        /// <summary>
        /// 复查人员姓名
        /// </summary>
        public string ReviewUserName { get; set; }
        /// <summary>
        /// 检查阶段字符串
        /// </summary>
        public string CheckStateStr { get; set; }
        /// <summary>
        /// 是否提交
        /// </summary>
        public int IsChecked { get; set; }
        /// <summary>
        /// 是否整改通知单：0：未整改，1：整改通知单
        /// </summary>
        public int IsRevise { get; set; }
        /// <summary>
        /// 缺陷类别
        /// </summary>
        public int ReviseType { get; set; }
        /// <summary>
        /// 整改截止日期
        /// </summary>
        public DateTime ReviseLimit { get; set; }
        /// <summary>
        /// 是否增值项
        /// </summary>
        public int IsNewPoint { get; set; }
        /// <summary>
        /// 附件数量
        /// </summary>
        public int FileCount { get; set; }
        /// <summary>
        /// 整改天数
        /// </summary>
        public int DeadlineDays { get; set; }
        /// <summary>
        /// 整改阶段字符串
        /// </summary>
        public string ReviseStateStr { get; set; }
        /// <summary>
        /// 定位时间
        /// </summary>
        public DateTime LocationTime { get; set; }
    }
}
