using System;

namespace SydeBex.Entity
{
    /// <summary>
    /// Repair record for one piece of equipment. CompletedDate is a non-nullable DateTime, so a
    /// repair not yet finished still carries a value, default(DateTime) unless the filler sets one.
    /// </summary>
    public class MaintainFaultE_QR
    {
        /// <summary>
        /// 报修记录标识
        /// </summary>
        public long ID { get; set; }
        /// <summary>
        /// 报修内容
        /// </summary>
        public string FaultContent { get; set; }
        /// <summary>
        /// 报修日期
        /// </summary>
        public DateTime FaultDate { get; set; }
        /// <summary>
        /// 报修人
        /// </summary>
        public string FaultUserName { get; set; }
        /// <summary>
        /// 维修类型名称
        /// </summary>
        public string maintainTypeName { get; set; }
        /// <summary>
        /// 维修单位名称
        /// </summary>
        public string MaintainCompanyName { get; set; }
        /// <summary>
        /// 完成日期
        /// </summary>
        public DateTime CompletedDate { get; set; }
        /// <summary>
        /// 维修费用
        /// </summary>
        public decimal MaintainAmount { get; set; }
    }
}
