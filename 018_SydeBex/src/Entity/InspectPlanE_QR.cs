using System;
using ObteLix.Check.Entity;

namespace SydeBex.Entity
{
    /// <summary>
    /// 巡查计划设备数据（temp_machine）
    /// </summary>
    public class InspectPlanE_QR
    {
        /// <summary>
        /// 设备任务ID
        /// </summary>
        public long ID { get; set; }
        /// <summary>
        /// 计划日期
        /// </summary>
        public DateTime PlanDate { get; set; }
        /// <summary>
        /// 巡查结果
        /// </summary>
        public string PlanStatus { get; set; }
        /// <summary>
        /// 巡查结果名称
        /// </summary>
        public string PlanStatusName { get; set; }
        /// <summary>
        /// 周期频率类型
        /// </summary>
        public long CycleTypeID { get; set; }
        /// <summary>
        /// 周期频率类型名称
        /// </summary>
        public string CycleTypeName { get; set; }
        /// <summary>
        /// 缺陷数量
        /// </summary>
        public int BugCount { get; set; }
        /// <summary>
        /// 附件数量
        /// </summary>
        public int FileCount { get; set; }
        /// <summary>
        /// 项目总数
        /// </summary>
        public int CheckItemCount { get; set; }
        /// <summary>
        /// 完成数量
        /// </summary>
        public int CompleteCount { get; set; }
        /// <summary>
        /// 用时
        /// </summary>
        public int Seconds { get; set; }
        /// <summary>
        /// 执行人
        /// </summary>
        public string OpUserName { get; set; }
    }
}
