using System;

namespace SydeBex.Entity
{
    /// <summary>
    /// Inspection plan result for a piece of equipment. CycErrDaySpanName and CycErrSpanName are
    /// display text, and CompleteRate is a decimal whose scale the shown code does not fix.
    /// PlanDate and OpStartTime are non-nullable, so an unstarted task still carries a time value.
    /// </summary>
    public class GetEquipInspectGXResponse
    {
        /// <summary>
        /// 计划名称
        /// </summary>
        public string ScheduleName { get; set; }
        /// <summary>
        /// 设备编号
        /// </summary>
        public string EquipCode { get; set; }
        /// <summary>
        /// 设备名称
        /// </summary>
        public string EquipName { get; set; }
        /// <summary>
        /// 计划日期
        /// </summary>
        public DateTime PlanDate { get; set; }
        /// <summary>
        /// 周期频率类型
        /// </summary>
        public string CycleName { get; set; }
        /// <summary>
        /// 周期频率
        /// </summary>
        public string CycErrDaySpanName { get; set; }
        /// <summary>
        /// 应巡次数
        /// </summary>
        public string CycErrSpanName { get; set; }
        /// <summary>
        /// 计划状态
        /// </summary>
        public string PlanStatus { get; set; }
        /// <summary>
        /// 完成率
        /// </summary>
        public decimal CompleteRate { get; set; }
        /// <summary>
        /// 执行人
        /// </summary>
        public string UserName { get; set; }
        /// <summary>
        /// 执行开始时间
        /// </summary>
        public DateTime OpStartTime { get; set; }
        /// <summary>
        /// 任务名称
        /// </summary>
        public string TaskName { get; set; }
    }
}
