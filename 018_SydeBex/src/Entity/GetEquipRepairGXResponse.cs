using System;

namespace SydeBex.Entity
{
    /// <summary>
    /// Repair record returned by the code lookup. FaultDate is a string here, unlike the DateTime
    /// in MaintainFaultE_QR, while CompletedDate stays a non-nullable DateTime.
    /// </summary>
    public  class GetEquipRepairGXResponse
    {
        /// <summary>
        /// 报修内容
        /// </summary>
        public string FaultContent { get; set; }
        /// <summary>
        /// 报修日期
        /// </summary>
        public string FaultDate { get; set; }
        /// <summary>
        /// 报修人
        /// </summary>
        public string FaultUserName { get; set; }
        /// <summary>
        /// 维修类型名称
        /// </summary>
        public string MaintainTypeName { get; set; }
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
        /// <summary>
        /// 状态
        /// </summary>
        public string MaintainStateName { get; set; }
        /// <summary>
        /// 所用配件
        /// </summary>
        public string ServiceName { get; set; }
    }

}
