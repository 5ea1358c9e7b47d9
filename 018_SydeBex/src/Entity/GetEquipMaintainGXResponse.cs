using System;

namespace SydeBex.Entity
{
    /// <summary>
    /// Maintenance plan and task record for a piece of equipment. IsReCheck is a string rather than
    /// a bool. BeginDate and EndDate bound the maintenance plan and are non-nullable, so an open
    /// plan still carries an EndDate value.
    /// </summary>
    public class GetEquipMaintainGXResponse
    {
        /// <summary>
        /// 设备编号
        /// </summary>
        public string EquipCode { get; set; }
        /// <summary>
        /// 设备名称
        /// </summary>
        public string EquipName { get; set; }
        /// <summary>
        /// 设备类型
        /// </summary>
        public string ClassName { get; set; }
        /// <summary>
        /// 位置
        /// </summary>
        public string Location { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string Comment { get; set; }
        /// <summary>
        /// 状态
        /// </summary>
        public string EquipStatus { get; set; }
        /// <summary>
        /// 计划类型
        /// </summary>
        public string TypeName { get; set; }
        /// <summary>
        /// 维保计划开始时间
        /// </summary>
        public DateTime BeginDate { get; set; }

        /// <summary>
        /// 维修工号
        /// </summary>
        public string SchduleCheckUserName { get; set; }

        /// <summary>
        /// 维修员工姓名
        /// </summary>
        public string ChargeUserName { get; set; }
        /// <summary>
        /// 是否复查
        /// </summary>
        public string IsReCheck { get; set; }
        /// <summary>
        /// 任务状态
        /// </summary>
        public string TaskStatus { get; set; }
        /// <summary>
        /// 异常完结原因
        /// </summary>
        public string UnusualFinishReason { get; set; }
        /// <summary>
        /// 维保计划结束时间
        /// </summary>
        public DateTime EndDate { get; set; }
    }
}
