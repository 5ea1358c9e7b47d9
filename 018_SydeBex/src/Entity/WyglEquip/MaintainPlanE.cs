/*
 * Plain data carriers for a maintenance plan: a full plan record, three small lookup-parameter
 * types and a save type. Every property reads and writes its own private field directly, with no
 * check, conversion or side effect, so whatever a caller assigns is returned unchanged.
 * MaintainPlanE nests lists of MaintainPlanItemE and MaintainPlanMaterialE. MaintainPlanE_Save
 * nests the slimmer MaintainPlanItemE_Save and MaintainPlanMaterialE_Save types, which are
 * declared alongside those child types. No state is shared between instances and no call order is
 * needed, since the classes contain nothing but fields and accessors.
 */
using System;
using System.Collections.Generic;

namespace SydeBex.Entity.WyglEquip
{
    /// <summary>
    /// One instance holds a plan's own values next to display names for related records (equipment,
    /// house, users) and its two child lists. None of the ID and name pairs are linked in code:
    /// setting ChargeUserID, for example, leaves ChargeUserName as it was.
    /// </summary>
    public class MaintainPlanE
    {
        /// <summary>
        /// 维保计划ID
        /// </summary>
        private long _ID;
        /// <summary>
        /// The type is long, so an ID that was never set reads as 0; within this class a zero ID
        /// cannot be told apart from an unset one.
        /// </summary>
        public long ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        /// <summary>
        /// 关联设备ID
        /// </summary>
        private long _EquipID;
        /// <summary>
        /// EquipID and ServiceID are independent values, and nothing here checks that they refer to
        /// records that belong together.
        /// </summary>
        public long EquipID
        {
            get { return _EquipID; }
            set { _EquipID = value; }
        }

        /// <summary>
        /// 关联运营服务ID
        /// </summary>
        private long _ServiceID;
        public long ServiceID
        {
            get { return _ServiceID; }
            set { _ServiceID = value; }
        }

        /// <summary>
        /// 关联设备名称
        /// </summary>
        private string _EquipName;
        public string EquipName
        {
            get { return _EquipName; }
            set { _EquipName = value; }
        }

        /// <summary>
        /// 设备编码
        /// </summary>
        private string _EquipCode;
        public string EquipCode
        {
            get { return _EquipCode; }
            set { _EquipCode = value; }
        }

        /// <summary>
        /// 安装位置
        /// </summary>
        private string _Location;
        public string Location
        {
            get { return _Location; }
            set { _Location = value; }
        }

        /// <summary>
        /// 维保周期
        /// </summary>
        private string _ClassCycName;
        /// <summary>
        /// The cycle name and cycle value are both kept as text, so a cycle value is neither parsed
        /// nor range-checked here; a caller that needs a number must convert it itself and handle
        /// null or non-numeric text.
        /// </summary>
        public string ClassCycName
        {
            get { return _ClassCycName; }
            set { _ClassCycName = value; }
        }

        /// <summary>
        /// 班次周期值
        /// </summary>
        private string _ClassCycValue;
        public string ClassCycValue
        {
            get { return _ClassCycValue; }
            set { _ClassCycValue = value; }
        }

        /// <summary>
        /// 负责人ID
        /// </summary>
        private long _ChargeUserID;
        public long ChargeUserID
        {
            get { return _ChargeUserID; }
            set { _ChargeUserID = value; }
        }

        /// <summary>
        /// 负责人姓名
        /// </summary>
        private string _ChargeUserName;
        public string ChargeUserName
        {
            get { return _ChargeUserName; }
            set { _ChargeUserName = value; }
        }

        /// <summary>
        /// 房屋ID
        /// </summary>
        private long _HouseID;
        public long HouseID
        {
            get { return _HouseID; }
            set { _HouseID = value; }
        }

        /// <summary>
        /// 房屋名称
        /// </summary>
        private string _HouseName;
        public string HouseName
        {
            get { return _HouseName; }
            set { _HouseName = value; }
        }

        /// <summary>
        /// 根据小区层级ID列表查找，小区名称组合字符串
        /// </summary>
        private string _AncestorName;
        /// <summary>
        /// This holds one ready-made string; the class does not build it from any ID list, it only
        /// stores what it is given.
        /// </summary>
        public string AncestorName
        {
            get { return _AncestorName; }
            set { _AncestorName = value; }
        }

        /// <summary>
        /// Comment has its own field, separate from Remark below; both are free text and neither is
        /// copied into the other.
        /// </summary>
        private string _Comment;
        public string Comment
        {
            get { return _Comment; }
            set { _Comment = value; }
        }

        /// <summary>
        /// 备注
        /// </summary>
        private string _Remark;
        public string Remark
        {
            get { return _Remark; }
            set { _Remark = value; }
        }

        /// <summary>
        /// 完成日期
        /// </summary>
        private DateTime _CompletedDate;
        /// <summary>
        /// CompletedDate, CheckDate and BeginDate are non-nullable DateTime values, so an unset
        /// date reads as DateTime.MinValue, not null, and readers must treat that value as "no
        /// date". No order between begin, completion and check dates is enforced.
        /// </summary>
        public DateTime CompletedDate
        {
            get { return _CompletedDate; }
            set { _CompletedDate = value; }
        }

        /// <summary>
        /// 验收日期
        /// </summary>
        private DateTime _CheckDate;
        public DateTime CheckDate
        {
            get { return _CheckDate; }
            set { _CheckDate = value; }
        }

        /// <summary>
        /// 开始日期
        /// </summary>
        private DateTime _BeginDate;
        public DateTime BeginDate
        {
            get { return _BeginDate; }
            set { _BeginDate = value; }
        }

        /// <summary>
        /// 状态
        /// </summary>
        private string _Status;
        /// <summary>
        /// Status is text, while EquipStatus, VerifyStatus and FinishStatus are ints; no mapping
        /// between the text and the codes exists in this class.
        /// </summary>
        public string Status
        {
            get { return _Status; }
            set { _Status = value; }
        }

        /// <summary>
        /// 验收人
        /// </summary>
        private string _CheckerName;
        public string CheckerName
        {
            get { return _CheckerName; }
            set { _CheckerName = value; }
        }

        /// <summary>
        /// 设备状态
        /// </summary>
        private int _EquipStatus;
        public int EquipStatus
        {
            get { return _EquipStatus; }
            set { _EquipStatus = value; }
        }

        /// <summary>
        /// 保养人ID
        /// </summary>
        private long _MaintainUserID;
        public long MaintainUserID
        {
            get { return _MaintainUserID; }
            set { _MaintainUserID = value; }
        }

        /// <summary>
        /// 保养人姓名
        /// </summary>
        private string _MaintainUserName;
        public string MaintainUserName
        {
            get { return _MaintainUserName; }
            set { _MaintainUserName = value; }
        }

        /// <summary>
        /// 保养内容
        /// </summary>
        private string _MaintainContent;
        public string MaintainContent
        {
            get { return _MaintainContent; }
            set { _MaintainContent = value; }
        }

        /// <summary>
        /// 工时
        /// </summary>
        private double _ManHour;
        /// <summary>
        /// A double keeps fractional hours such as 1.5; no lower bound is applied, so a negative
        /// value is stored as given.
        /// </summary>
        public double ManHour
        {
            get { return _ManHour; }
            set { _ManHour = value; }
        }

        /// <summary>
        /// 检查内容
        /// </summary>
        private string _MonitorContent;
        public string MonitorContent
        {
            get { return _MonitorContent; }
            set { _MonitorContent = value; }
        }

        /// <summary>
        /// 监督时间
        /// </summary>
        private DateTime _MonitorDate;
        public DateTime MonitorDate
        {
            get { return _MonitorDate; }
            set { _MonitorDate = value; }
        }

        /// <summary>
        /// 监管人ID
        /// </summary>
        private long _MonitorUserID;
        public long MonitorUserID
        {
            get { return _MonitorUserID; }
            set { _MonitorUserID = value; }
        }

        /// <summary>
        /// 监管人姓名
        /// </summary>
        private string _MonitorUserName;
        public string MonitorUserName
        {
            get { return _MonitorUserName; }
            set { _MonitorUserName = value; }
        }

        /// <summary>
        /// 计划名
        /// </summary>
        private string _PlanName;
        public string PlanName
        {
            get { return _PlanName; }
            set { _PlanName = value; }
        }

        /// <summary>
        /// 验证状态
        /// </summary>
        private int _ReCheckStatus;
        /// <summary>
        /// ReCheckStatus and IsReCheckPass are plain ints with no range limit; setting one does not
        /// change the other.
        /// </summary>
        public int ReCheckStatus
        {
            get { return _ReCheckStatus; }
            set { _ReCheckStatus = value; }
        }

        /// <summary>
        /// 是否检查通过表示
        /// </summary>
        private int _IsReCheckPass;
        public int IsReCheckPass
        {
            get { return _IsReCheckPass; }
            set { _IsReCheckPass = value; }
        }

        /// <summary>
        /// 验证图片
        /// </summary>
        private long _ReCheckFileID;
        /// <summary>
        /// The image count is stored apart from the image ID, so a count of 3 with an ID of 0 is
        /// accepted as is; nothing here recounts files.
        /// </summary>
        public long ReCheckFileID
        {
            get { return _ReCheckFileID; }
            set { _ReCheckFileID = value; }
        }

        /// <summary>
        /// 验证图片数量
        /// </summary>
        private int _ReCheckFileCount;
        public int ReCheckFileCount
        {
            get { return _ReCheckFileCount; }
            set { _ReCheckFileCount = value; }
        }

        /// <summary>
        /// 保养图片
        /// </summary>
        private long _FileID;
        /// <summary>
        /// As with the check images, FileID and FileCount are set independently and are not
        /// recomputed from each other.
        /// </summary>
        public long FileID
        {
            get { return _FileID; }
            set { _FileID = value; }
        }

        private int _FileCount;
        /// <summary>
        /// 保养图片数量
        /// </summary>
        public int FileCount
        {
            get { return _FileCount; }
            set { _FileCount = value; }
        }

        /// <summary>
        /// 审核状态
        /// </summary>
        private int _VerifyStatus;
        public int VerifyStatus
        {
            get { return _VerifyStatus; }
            set { _VerifyStatus = value; }
        }

        /// <summary>
        /// 审核人
        /// </summary>
        private int _VerifyUserID;
        /// <summary>
        /// This is an int, unlike the long user IDs above, so assigning one of those long values to
        /// it needs an explicit cast.
        /// </summary>
        public int VerifyUserID
        {
            get { return _VerifyUserID; }
            set { _VerifyUserID = value; }
        }

        /// <summary>
        /// 审核人
        /// </summary>
        private string _VerifyUserName;
        public string VerifyUserName
        {
            get { return _VerifyUserName; }
            set { _VerifyUserName = value; }
        }

        /// <summary>
        /// 审核备注
        /// </summary>
        private string _VerifyRemark;
        public string VerifyRemark
        {
            get { return _VerifyRemark; }
            set { _VerifyRemark = value; }
        }

        /// <summary>
        /// 类型
        /// </summary>
        private string _TypeName;
        public string TypeName
        {
            get { return _TypeName; }
            set { _TypeName = value; }
        }

        /// <summary>
        /// 计划完成情况
        /// </summary>
        private string _FinishStatusName;
        /// <summary>
        /// FinishStatusName and FinishStatus are set separately, so nothing keeps the displayed
        /// name matching the numeric code.
        /// </summary>
        public string FinishStatusName
        {
            get { return _FinishStatusName; }
            set { _FinishStatusName = value; }
        }

        /// <summary>
        /// 计划完成情况
        /// </summary>
        private int _FinishStatus;
        public int FinishStatus
        {
            get { return _FinishStatus; }
            set { _FinishStatus = value; }
        }

        /// <summary>
        /// 未完成原因
        /// </summary>
        private string _UnusualFinishReason;
        public string UnusualFinishReason
        {
            get { return _UnusualFinishReason; }
            set { _UnusualFinishReason = value; }
        }


        /// <summary>
        /// Free text with no fixed set of values enforced here.
        /// </summary>
        private string _OperationType;
        /// <summary>
        /// 操作类型
        /// </summary>
        public string OperationType
        {
            get { return _OperationType; }
            set { _OperationType = value; }
        }


        /// <summary>
        /// 维保计划保养项目List
        /// </summary>
        private List<MaintainPlanItemE> _ItemList;
        /// <summary>
        /// Both lists stay null until assigned; code that iterates ItemList or MaterialList must
        /// handle null as well as an empty list.
        /// </summary>
        public List<MaintainPlanItemE> ItemList
        {
            get { return _ItemList; }
            set { _ItemList = value; }
        }

        /// <summary>
        /// 维保计划耗材List
        /// </summary>
        private List<MaintainPlanMaterialE> _MaterialList;
        public List<MaintainPlanMaterialE> MaterialList
        {
            get { return _MaterialList; }
            set { _MaterialList = value; }
        }
    }

    /// <summary>
    /// Three filter values for a lookup. Unset fields read as 0 or DateTime.MinValue, so an
    /// instance cannot show which filters were actually supplied.
    /// </summary>
    public class MaintainPlanE_GetIDList
    {
        /// <summary>
        /// 负责人ID
        /// </summary>
        private long _ChargeUserID;
        public long ChargeUserID
        {
            get { return _ChargeUserID; }
            set { _ChargeUserID = value; }
        }

        /// <summary>
        /// 开始时间
        /// </summary>
        private DateTime _BeginDate;
        public DateTime BeginDate
        {
            get { return _BeginDate; }
            set { _BeginDate = value; }
        }

        /// <summary>
        /// 房屋ID
        /// </summary>
        private long _HouseID;
        public long HouseID
        {
            get { return _HouseID; }
            set { _HouseID = value; }
        }
    }
	
	/// <summary>
	/// Pairs a plan ID with a service ID; both default to 0 when not set.
	/// </summary>
	public class MaintainPlanE_ServieID
    {
        /// <summary>
        /// ID
        /// </summary>
        private long _ID;
        public long ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        /// <summary>
        /// ServiceID
        /// </summary>
        private long _ServiceID;
        public long ServiceID
        {
            get { return _ServiceID; }
            set { _ServiceID = value; }
        }
    }

    //根据ID列表查询
    public class MaintainPlanE_GetByIDs
    {
        /// <summary>
        /// 多个ID通过','连接
        /// </summary>
        private string _IDs;
        /// <summary>
        /// The joined string is stored as is: it is not split, trimmed or validated here, and null
        /// or an empty string passes through unchanged.
        /// </summary>
        public string IDs
        {
            get { return _IDs; }
            set { _IDs = value; }
        }
    }

    /// <summary>
    /// Carries only the fields a completion save needs, a subset of MaintainPlanE, together with
    /// lists of the _Save child types, which hold fewer fields than the read-side MaintainPlanItemE
    /// and MaintainPlanMaterialE.
    /// </summary>
    public class MaintainPlanE_Save
    {
        /// <summary>
        /// 保养计划ID
        /// </summary>
        private long _ID;
        public long ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        /// <summary>
        /// 备注
        /// </summary>
        private string _Remark;
        public string Remark
        {
            get { return _Remark; }
            set { _Remark = value; }
        }

        /// <summary>
        /// 保养人ID
        /// </summary>
        private long _MaintainUserID;
        public long MaintainUserID
        {
            get { return _MaintainUserID; }
            set { _MaintainUserID = value; }
        }

        /// <summary>
        /// 保养人姓名
        /// </summary>
        private string _MaintainUserName;
        public string MaintainUserName
        {
            get { return _MaintainUserName; }
            set { _MaintainUserName = value; }
        }

        /// <summary>
        /// 保养内容
        /// </summary>
        private string _MaintainContent;
        public string MaintainContent
        {
            get { return _MaintainContent; }
            set { _MaintainContent = value; }
        }

        /// <summary>
        /// 状态
        /// </summary>
        private string _Status;
        public string Status
        {
            get { return _Status; }
            set { _Status = value; }
        }

        /// <summary>
        /// 完成日期
        /// </summary>
        private DateTime _CompletedDate;
        /// <summary>
        /// An unset CompletedDate reads as DateTime.MinValue, the same as in MaintainPlanE.
        /// </summary>
        public DateTime CompletedDate
        {
            get { return _CompletedDate; }
            set { _CompletedDate = value; }
        }

        /// <summary>
        /// 工时
        /// </summary>
        private double _ManHour;
        public double ManHour
        {
            get { return _ManHour; }
            set { _ManHour = value; }
        }

        /// <summary>
        /// 设备状态
        /// </summary>
        private int _EquipStatus;
        public int EquipStatus
        {
            get { return _EquipStatus; }
            set { _EquipStatus = value; }
        }

        /// <summary>
        /// 计划完成情况
        /// </summary>
        private int _FinishStatus;
        /// <summary>
        /// FinishStatus and UnusualFinishReason are independent, so a reason may be set alongside
        /// any status value and is never required by this class.
        /// </summary>
        public int FinishStatus
        {
            get { return _FinishStatus; }
            set { _FinishStatus = value; }
        }

        /// <summary>
        /// 未完成原因
        /// </summary>
        private string _UnusualFinishReason;
        public string UnusualFinishReason
        {
            get { return _UnusualFinishReason; }
            set { _UnusualFinishReason = value; }
        }

        /// <summary>
        /// 维保计划保养项目List
        /// </summary>
        private List<MaintainPlanItemE_Save> _ItemList;
        /// <summary>
        /// ItemList and MaterialList are null until assigned, so readers must check for null before
        /// iterating.
        /// </summary>
        public List<MaintainPlanItemE_Save> ItemList
        {
            get { return _ItemList; }
            set { _ItemList = value; }
        }

        /// <summary>
        /// 维保计划耗材List
        /// </summary>
        private List<MaintainPlanMaterialE_Save> _MaterialList;
        public List<MaintainPlanMaterialE_Save> MaterialList
        {
            get { return _MaterialList; }
            set { _MaterialList = value; }
        }
    }
}
