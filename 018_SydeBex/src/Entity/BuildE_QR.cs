using System;
using System.Collections.Generic;

namespace SydeBex.Entity
{
    /// <summary>
    /// 设备详情对象
    /// </summary>
    public class BuildE_QR
    {
        /// <summary>
        /// Detail view of one piece of equipment, filled when a code is scanned, carrying supplier
        /// data and its maintenance, inspection and fault histories.
        /// </summary>
        public long ID { get; set; }
        /// <summary>
        /// 设备编号
        /// </summary>
        public string BuildID { get; set; }
        /// <summary>
        /// 设备名称
        /// </summary>
        public string BuildName { get; set; }
        /// <summary>
        /// 分类ID
        /// </summary>
        public long ClassID { get; set; }
        /// <summary>
        /// 分类名称
        /// </summary>
        public string ClassName { get; set; }
        /// <summary>
        /// 设备类型
        /// </summary>
        public string AncestorName { get; set; }
        /// <summary>
        /// 负责人名称
        /// </summary>
        public string IncumbentName { get; set; }
        /// <summary>
        /// 房屋ID
        /// </summary>
        public long HouseID { get; set; }
        /// <summary>
        /// 房屋名称
        /// </summary>
        public string HouseName { get; set; }
        /// <summary>
        /// 具体位置
        /// </summary>
        public string Location { get; set; }
        /// <summary>
        /// 负责人员
        /// </summary>
        public long IncumbentID { get; set; }
        /// <summary>
        /// 规格型号
        /// </summary>
        public string Specifications { get; set; }
        /// <summary>
        /// 设备描述
        /// </summary>
        public string Depict { get; set; }
        /// <summary>
        /// 制造商
        /// </summary>
        public string MadeCompany { get; set; }
        /// <summary>
        /// 制造日期
        /// </summary>
        public DateTime AnnualDate { get; set; }
        /// <summary>
        /// 质保日期
        /// </summary>
        public DateTime QualityDate { get; set; }
        /// <summary>
        /// 保养周期类型
        /// </summary>
        public string MaintainCycle { get; set; }

        /// <summary>
        /// 额定电压
        /// </summary>
        public string SpecifiedVoltage { get; set; }

        /// <summary>
        /// 额定电流
        /// </summary>
        public string SpecifiedCurrent { get; set; }

        /// <summary>
        /// 频率
        /// </summary>
        public string Frequency { get; set; }

        /// <summary>
        /// 功率
        /// </summary>
        public string Power { get; set; }

        /// <summary>
        /// 运行时间
        /// </summary>
        public string Runtime { get; set; }

        /// <summary>
        /// 累积电量
        /// </summary>
        public string TotalPower { get; set; }
        /// <summary>
        /// 供应商名称
        /// </summary>
        public string DoupCompanyName { get; set; }
        /// <summary>
        /// 供应商ID
        /// </summary>
        public long DoupCompanyID { get; set; }
        /// <summary>
        /// 数量
        /// </summary>
        public string DoupAmount { get; set; }
        /// <summary>
        /// 状态;0草稿；1正常
        /// </summary>
        public int Status { get; set; }
        /// <summary>
        /// 状态名称
        /// </summary>
        public string StatusName { get; set; }
        /// <summary>
        /// 供应开始日期
        /// </summary>
        public DateTime DoupBeginDate { get; set; }
        /// <summary>
        /// 供应截止日期
        /// </summary>
        public DateTime DoupEndDate { get; set; }
        /// <summary>
        /// Supplier contact name and phone, kept as free text.
        /// </summary>
        public string LinkName { get; set; }
        public string LinkTel { get; set; }
        /// <summary>
        /// The lists have no initializer and are null until assigned; code that reads them has to
        /// allow for null as well as empty.
        /// </summary>
        public List<BuildMaintainPlanE_QR> MaintainList { get; set; }
        public List<BuildInspectPlanE_QR> InspectList { get; set; }
        public List<BuildMaintainFaultE_QR> MaintainFaultList { get; set; }
        /// <summary>
        /// 是否关联;1是；0否
        /// </summary>
        public int IsRelated { get; set; }
        /// <summary>
        /// 安装日期
        /// </summary>
        public DateTime InstallDate { get; set; }

        /// <summary>
        /// RunningState is an int kept separate from Status and its StatusName text.
        /// </summary>
        public int RunningState { get; set; }
    }

    /// <summary>
    /// One maintenance plan row in the detail view; Status is a string here, whereas
    /// BuildE_QR.Status is an int.
    /// </summary>
    public class BuildMaintainPlanE_QR
    {
        /// <summary>
        /// 计划日期
        /// </summary>
        public DateTime BeginDate { get; set; }
        public string Status { get; set; }
        public string StatusName { get; set; }
        public long ChargeUserID { get; set; }
        public string ChargeUserName { get; set; }
        /// <summary>
        /// 设备保养类型
        /// </summary>
        public string CycClassName { get; set; }

    }

    /// <summary>
    /// One inspection plan row; CycleTypeID and CycleTypeName travel together so the name can be
    /// shown without a lookup.
    /// </summary>
    public class BuildInspectPlanE_QR
    {
        /// <summary>
        /// 计划日期
        /// </summary>
        public DateTime PlanDate { get; set; }
        public string PlanStatus { get; set; }
        public string PlanStatusName { get; set; }
        public long CycleTypeID { get; set; }
        public string CycleTypeName { get; set; }
        public string OpUserName { get; set; }
    }


    /// <summary>
    /// One fault record with its repair; CompletedDate reads as DateTime.MinValue while unset, and
    /// MaintainAmount is decimal to keep money amounts exact.
    /// </summary>
    public class BuildMaintainFaultE_QR
    {
        /// <summary>
        /// 故障内容
        /// </summary>
        public string FaultContent { get; set; }
        /// <summary>
        /// 故障日期
        /// </summary>
        public DateTime FaultDate { get; set; }
        /// <summary>
        /// 故障上报人
        /// </summary>
        public string FaultUserName { get; set; }
        /// <summary>
        /// The lower-case property name is part of the serialized shape, so renaming it changes the
        /// field name any serializer produces.
        /// </summary>
        public string maintainTypeName { get; set; }
        public string MaintainCompanyName { get; set; }
        public DateTime CompletedDate { get; set; }
        public decimal MaintainAmount { get; set; }
    }


    /// <summary>
    /// Request body holding only the equipment record ID.
    /// </summary>
    public class BuildDocumentRequest
    {
        public long ID { get; set; }
    }
}
