using System;
using System.Collections.Generic;

namespace SydeBex.Entity.WyglBuild
{
    /// <summary>
    /// 设备维保工单表
    /// </summary>
    public class MaintainPlanE
    {
        /// <summary>
        /// ID
        /// </summary>
        public long ID
        {
            get;
            set;
        }

        /// <summary>
        /// 设备ID
        /// </summary>
        public long BuildID
        {
            // Both IDs and display names such as BuildName are carried, and nothing here keeps
            // them consistent.
            get;
            set;
        }

        /// <summary>
        /// 服务商ID
        /// </summary>
        public long ServiceID
        {
            get;
            set;
        }

        /// <summary>
        /// 设备名称
        /// </summary>
        public string BuildName
        {
            get;
            set;
        }

        /// <summary>
        /// 设备编码
        /// </summary>
        public string BuildCode
        {
            get;
            set;
        }

        /// <summary>
        /// 设备地点
        /// </summary>
        public string Location
        {
            get;
            set;
        }

        /// <summary>
        /// 设备周期名称
        /// </summary>
        public string ClassCycName
        {
            get;
            set;
        }

        /// <summary>
        /// 设备类型值
        /// </summary>
        public string ClassCycValue
        {
            get;
            set;
        }

        /// <summary>
        /// 设备负责人
        /// </summary>
        public long ChargeUserID
        {
            get;
            set;
        }

        /// <summary>
        /// 设备负责人名称
        /// </summary>
        public string ChargeUserName
        {
            get;
            set;
        }

        /// <summary>
        /// 楼栋ID
        /// </summary>
        public long HouseID
        {
            get;
            set;
        }

        /// <summary>
        /// 楼栋名称
        /// </summary>
        public string HouseName
        {
            get;
            set;
        }

        /// <summary>
        /// 小区名称
        /// </summary>
        public string AncestorName
        {
            get;
            set;
        }

        /// <summary>
        /// 说明
        /// </summary>
        public string Comment
        {
            get;
            set;
        }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark
        {
            get;
            set;
        }

        /// <summary>
        /// 完工时间
        /// </summary>
        public DateTime CompletedDate
        {
            // CompletedDate and the other dates are non-nullable, so an unfinished order has
            // DateTime.MinValue here unless the filler sets something else.
            get;
            set;
        }

        /// <summary>
        /// 检测时间
        /// </summary>
        public DateTime CheckDate
        {
            get;
            set;
        }

        /// <summary>
        /// 保养开始时间
        /// </summary>
        public DateTime BeginDate
        {
            get;
            set;
        }

        /// <summary>
        /// 状态:未完成/已完成
        /// </summary>
        public string Status
        {
            // The text Status and the integer FinishStatus both describe completion and are set
            // independently. A change to one does not update the other.
            get;
            set;
        }

        /// <summary>
        /// 复查人名称
        /// </summary>
        public string CheckerName
        {
            get;
            set;
        }

        /// <summary>
        /// 设备状态
        /// </summary>
        public int BuildStatus
        {
            get;
            set;
        }

        /// <summary>
        /// 保养人ID
        /// </summary>
        public long MaintainUserID
        {
            get;
            set;
        }

        /// <summary>
        /// 保养人名称
        /// </summary>
        public string MaintainUserName
        {
            get;
            set;
        }

        /// <summary>
        /// 保养内容
        /// </summary>
        public string MaintainContent
        {
            get;
            set;
        }

        /// <summary>
        /// 消耗工时
        /// </summary>
        public double ManHour
        {
            // ManHour is a double, so fractional hours are allowed and no lower bound is enforced.
            get;
            set;
        }

        /// <summary>
        /// 监控内容
        /// </summary>
        public string MonitorContent
        {
            get;
            set;
        }

        /// <summary>
        /// 监控时间
        /// </summary>
        public DateTime MonitorDate
        {
            get;
            set;
        }

        /// <summary>
        /// 监控人ID
        /// </summary>
        public long MonitorUserID
        {
            get;
            set;
        }

        /// <summary>
        /// 监控人名称
        /// </summary>
        public string MonitorUserName
        {
            get;
            set;
        }

        /// <summary>
        /// 复查状态
        /// </summary>
        public int ReCheckStatus
        {
            get;
            set;
        }

        /// <summary>
        /// 复核结果
        /// </summary>
        public int IsReCheckPass
        {
            // This is an int rather than a bool, so values other than 0 and 1 are representable.
            get;
            set;
        }

        /// <summary>
        /// 复查的附件ID
        /// </summary>
        public long ReCheckFileID
        {
            get;
            set;
        }

        /// <summary>
        /// 复查的附件个数
        /// </summary>
        public int ReCheckFileCount
        {
            // The count is stored apart from ReCheckFileID and is not derived from any file list
            // here. The same holds for FileID and FileCount.
            get;
            set;
        }

        /// <summary>
        /// 附件ID
        /// </summary>
        public long FileID
        {
            get;
            set;
        }

        /// <summary>
        /// 附件个数
        /// </summary>
        public int FileCount
        {
            get;
            set;
        }

        /// <summary>
        /// 设备类型
        /// </summary>
        public string TypeName
        {
            get;
            set;
        }

        /// <summary>
        /// 完成状态
        /// </summary>
        public string FinishStatusName
        {
            get;
            set;
        }

        /// <summary>
        /// 完成状态
        /// </summary>
        public int FinishStatus
        {
            get;
            set;
        }

        /// <summary>
        /// 未完成原因
        /// </summary>
        public string UnusualFinishReason
        {
            // The reason is only meaningful when FinishStatus marks the order unfinished, but
            // nothing here ties the two together.
            get;
            set;
        }

        /// <summary>
        /// 设备计划名称
        /// </summary>
        public string PlanName
        {
            get;
            set;
        }

        /// <summary>
        /// 项目反馈快照
        /// </summary>
        public List<MaintainPlanItemE> ItemList
        {
            // This list and MaterialList are null until assigned, so readers must handle null as
            // well as empty.
            get;
            set;
        }

        /// <summary>
        /// 材料快照
        /// </summary>
        public List<MaintainPlanMaterialE> MaterialList
        {
            get;
            set;
        }
    }

    /// <summary>
    /// This is a query filter: the person responsible plus a start date. A zero ChargeUserID or an
    /// unset BeginDate is passed through as is.
    /// </summary>
    public class MaintainPlanE_GetIDList
    {
        /// <summary>
        /// 设备负责人
        /// </summary>
        public long ChargeUserID
        {
            get;
            set;
        }

        /// <summary>
        /// 保养开始时间
        /// </summary>
        public DateTime BeginDate
        {
            get;
            set;
        }
    }

    /// <summary>
    /// This pairs one work order with one service provider, so assigning a provider to several
    /// orders takes several instances.
    /// </summary>
    public class MaintainPlanE_ServieID
    {
        /// <summary>
        /// ID
        /// </summary>
        public long ID
        {
            get;
            set;
        }

        /// <summary>
        /// 服务商ID
        /// </summary>
        public long ServiceID
        {
            get;
            set;
        }
    }

    public class MaintainPlanE_GetByIDs
    {
        /// <summary>
        /// ID
        /// </summary>
        public string IDs
        {
            // Several IDs travel in one string, and its separator and format are not validated
            // here. An empty or null string is passed on unchanged.
            get;
            set;
        }
    }

    /// <summary>
    /// 保存维护保健工单
    /// </summary>
    public class MaintainPlanE_Save
    {
        /// <summary>
        /// ID
        /// </summary>
        public long ID
        {
            // The save payload carries only the editable fields. Device, location and schedule
            // data are not part of it, so they cannot be changed through this type.
            get;
            set;
        }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark
        {
            get;
            set;
        }

        /// <summary>
        /// 保养人ID
        /// </summary>
        public long MaintainUserID
        {
            get;
            set;
        }

        /// <summary>
        /// 保养人名称
        /// </summary>
        public string MaintainUserName
        {
            get;
            set;
        }

        /// <summary>
        /// 保养内容
        /// </summary>
        public string MaintainContent
        {
            get;
            set;
        }

        /// <summary>
        /// 状态:未完成/已完成
        /// </summary>
        public string Status
        {
            get;
            set;
        }

        /// <summary>
        /// 完工时间
        /// </summary>
        public DateTime CompletedDate
        {
            get;
            set;
        }

        /// <summary>
        /// 消耗工时
        /// </summary>
        public double ManHour
        {
            get;
            set;
        }

        /// <summary>
        /// 设备状态
        /// </summary>
        public int BuildStatus
        {
            get;
            set;
        }

        /// <summary>
        /// 完成状态
        /// </summary>
        public int FinishStatus
        {
            get;
            set;
        }

        /// <summary>
        /// 未完成原因
        /// </summary>
        public string UnusualFinishReason
        {
            get;
            set;
        }

        /// <summary>
        /// 项目反馈快照
        /// </summary>
        public List<MaintainPlanItemE_Save> ItemList
        {
            // This uses the _Save item types rather than MaintainPlanItemE, so the shape posted on
            // save can differ from the shape returned on read.
            get;
            set;
        }

        /// <summary>
        /// 材料快照
        /// </summary>
        public List<MaintainPlanMaterialE_Save> MaterialList
        {
            get;
            set;
        }
    }

    /// <summary>
    /// 保养工单项目反馈快照
    /// </summary>
    public class MaintainPlanItemE
    {
        /// <summary>
        /// ID
        /// </summary>
        public long ID
        {
            get;
            set;
        }

        /// <summary>
        /// 维护保健计划ID
        /// </summary>
        public long MaintainPlanID
        {
            get;
            set;
        }

        /// <summary>
        /// 项目名称
        /// </summary>
        public string ItemName
        {
            get;
            set;
        }

        /// <summary>
        /// 项目顺序ID
        /// </summary>
        public int ItemOrderID
        {
            // This is the ordering key for the checklist. Duplicates are not prevented here, so
            // ties would have no defined order.
            get;
            set;
        }

        /// <summary>
        /// 是否完成
        /// </summary>
        public int IsChecked
        {
            // This is an int flag rather than a bool, and only its numeric value is carried.
            get;
            set;
        }

        /// <summary>
        /// 完成人ID
        /// </summary>
        public long ProjectCompletor
        {
            // This is the completer's user ID, and ProjectCompletorName is a separate copy of the
            // name.
            get;
            set;
        }

        /// <summary>
        /// 完成人姓名
        /// </summary>
        public string ProjectCompletorName
        {
            get;
            set;
        }

        /// <summary>
        /// 完成时间
        /// </summary>
        public string ProjectCompletTime
        {
            // The completion time is a string, not a DateTime, so its format is not checked and it
            // may be empty.
            get;
            set;
        }
    }
}
