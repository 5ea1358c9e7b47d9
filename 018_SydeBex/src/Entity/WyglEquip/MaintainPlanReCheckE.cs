using System;

namespace SydeBex.Entity.WyglEquip
{
    /// <summary>
    /// Filter for listing plans by reviewer and review completion time. An unset time is
    /// DateTime.MinValue.
    /// </summary>
    public class MaintainPlanReCheckE_GetIDList
    {
   
        /// <summary>
        /// 验证人onlybuilding_header.id
        /// </summary>
        public long ReCheckUserID { get; set; }

        /// <summary>
        /// 验证完成时间
        /// </summary>
        public DateTime ReCheckTime { get; set; }

    }

    /// <summary>
    /// The supervision and review result saved against plan ID. The int flags default to 0 when the
    /// sender omits them.
    /// </summary>
    public class MaintainPlanReCheckE_Save
    {

        /// <summary>
        /// 维保计划ID
        /// </summary>
        public long ID { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string MonitorContent { get; set; }

        /// <summary>
        /// 监督人ID
        /// </summary>
        public long MonitorUserID { get; set; }

        /// <summary>
        /// 监督时间
        /// </summary>
        public DateTime MonitorDate { get; set; }

        /// <summary>
        /// 验证状态
        /// </summary>
        public int ReCheckStatus { get; set; }

        /// <summary>
        /// 验证是否通过
        /// </summary>
        public int IsReCheckPass { get; set; }

    }
}
