/*
 * Groups plain parameter and record classes for maintenance plans. Each class is a set of
 * read-write properties over private backing fields, with no logic, validation or shared state.
 * Values pass in and out unchanged, so any format, range or ordering rule belongs to whatever code
 * fills or reads these objects. Unset long and int members read 0, doubles 0.0, DateTime members
 * DateTime.MinValue and strings null. Dates appear both as DateTime and as string, and nothing
 * here converts between the two.
 */
using System;

namespace SydeBex.Entity.WyglEquip
{
    /// <summary>
    /// Filter set for a list query: a user ID, a DateTime start, and string filters for equipment
    /// name, the two statuses and a plan date range.
    /// </summary>
    public class MaintainPlanE_GetHHDList
    {
        private long _ChargeUserID;
        /// <summary>
        /// Unlike PlanBeginDate and PlanEndDate below, this start is a DateTime, so an unset value
        /// is DateTime.MinValue rather than null.
        /// </summary>
        private DateTime _BeginDate;
        private string _EquipName;
        private string _Status;
        private string _FinishStatus;
        /// <summary>
        /// Stored as text exactly as assigned; no parsing or format check happens here, so a reader
        /// cannot assume any particular date layout.
        /// </summary>
        private string _PlanBeginDate;
        private string _PlanEndDate;
        /// <summary>
        /// 当前用户
        /// </summary>
        public long ChargeUserID
        {
            get { return _ChargeUserID; }
            set { _ChargeUserID = value; }
        }
        /// <summary>
        /// 开始日期
        /// </summary>
        public DateTime BeginDate
        {
            get { return _BeginDate; }
            set { _BeginDate = value; }
        }
        /// <summary>
        /// 设备名称
        /// </summary>
        public string EquipName
        {
            get { return _EquipName; }
            set { _EquipName = value; }
        }
        /// <summary>
        /// 执行状态
        /// </summary>
        public string Status
        {
            get { return _Status; }
            set { _Status = value; }
        }
        /// <summary>
        /// 完成状态
        /// </summary>
        public string FinishStatus
        {
            get { return _FinishStatus; }
            set { _FinishStatus = value; }
        }
        /// <summary>
        /// 计划开始日期
        /// </summary>
        public string PlanBeginDate
        {
            get { return _PlanBeginDate; }
            set { _PlanBeginDate = value; }
        }
        /// <summary>
        /// 计划结束日期
        /// </summary>
        public string PlanEndDate
        {
            get { return _PlanEndDate; }
            set { _PlanEndDate = value; }
        }
    }

    /// <summary>
    /// Identifies one record by ID together with the user it is requested for; both read 0 when not
    /// assigned.
    /// </summary>
    public class MaintainPlanE_GetIDDetail
    {
        private long _ID;
        private long _ChargeUserID;
        /// <summary>
        /// ID
        /// </summary>
        public long ID
        {
            get { return _ID; }
            set { _ID = value; }
        }
        /// <summary>
        /// 当前用户
        /// </summary>
        public long ChargeUserID
        {
            get { return _ChargeUserID; }
            set { _ChargeUserID = value; }
        }
    }

    /// <summary>
    /// Carries the values recorded when a plan execution is saved: who did it, what was done, when
    /// it finished, the hours spent, and the resulting equipment and finish states.
    /// </summary>
    public class MaintainPlanE_PlanSave
    {
        private long _ID;
        private string _Remark;
        private long _MaintainUserID;
        private string _MaintainUserName;
        private string _MaintainContent;
        private string _Status;
        /// <summary>
        /// A DateTime, so leaving it unset yields DateTime.MinValue, not an empty or null value.
        /// </summary>
        private DateTime _CompletedDate;
        /// <summary>
        /// Hours are a double, and nothing limits them to non-negative or whole values; for
        /// example, 1.5 is stored as given.
        /// </summary>
        private double _ManHour;
        /// <summary>
        /// The documented values are 1 and 2, but the int accepts anything, and an unassigned
        /// instance holds 0, which matches neither.
        /// </summary>
        private int _EquipStatus;
        private int _FinishStatus;
        /// <summary>
        /// This field is independent of FinishStatus: the setter accepts a reason whatever
        /// FinishStatus holds, and nothing clears it when FinishStatus is 1.
        /// </summary>
        private string _UnusualFinishReason;
        /// <summary>
        /// ID
        /// </summary>
        public long ID
        {
            get { return _ID; }
            set { _ID = value; }
        }
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark
        {
            get { return _Remark; }
            set { _Remark = value; }
        }
        /// <summary>
        /// 执行人ID
        /// </summary>
        public long MaintainUserID
        {
            get { return _MaintainUserID; }
            set { _MaintainUserID = value; }
        }
        /// <summary>
        /// 执行人名称
        /// </summary>
        public string MaintainUserName
        {
            get { return _MaintainUserName; }
            set { _MaintainUserName = value; }
        }
        /// <summary>
        /// 维护内容
        /// </summary>
        public string MaintainContent
        {
            get { return _MaintainContent; }
            set { _MaintainContent = value; }
        }
        /// <summary>
        /// 执行状态
        /// </summary>
        public string Status
        {
            get { return _Status; }
            set { _Status = value; }
        }
        /// <summary>
        /// 完成日期
        /// </summary>
        public DateTime CompletedDate
        {
            get { return _CompletedDate; }
            set { _CompletedDate = value; }
        }
        /// <summary>
        /// 工时
        /// </summary>
        public double ManHour
        {
            get { return _ManHour; }
            set { _ManHour = value; }
        }
        /// <summary>
        /// 设备状态 1-正常 2-异常
        /// </summary>
        public int EquipStatus
        {
            get { return _EquipStatus; }
            set { _EquipStatus = value; }
        }
        /// <summary>
        /// 完成状态 1-正常 2-异常
        /// </summary>
        public int FinishStatus
        {
            get { return _FinishStatus; }
            set { _FinishStatus = value; }
        }
        /// <summary>
        /// 未完成的原因
        /// </summary>
        public string UnusualFinishReason
        {
            get { return _UnusualFinishReason; }
            set { _UnusualFinishReason = value; }
        }
    }

    /// <summary>
    /// Holds an ID, a user, a Type discriminator and a maintenance start date.
    /// </summary>
    public class MaintainPlanE_SaveDetail
    {
        private long _ID;
        private long _ChargeUserID;
        private int _Type;
        /// <summary>
        /// ID
        /// </summary>
        public long ID
        {
            get { return _ID; }
            set { _ID = value; }
        }
        /// <summary>
        /// 用户ID
        /// </summary>
        public long ChargeUserID
        {
            get { return _ChargeUserID; }
            set { _ChargeUserID = value; }
        }
        /// <summary>
        /// This backing field sits among the properties. It belongs to MaintainBeginDate below,
        /// which exposes it unchanged.
        /// </summary>
        private DateTime _MaintainBeginDate;
        /// <summary>
        /// 类型 0 -手持设备 1-设备维护中填写的
        /// </summary>
        public int Type
        {
            // The default 0 coincides with the first documented value, so an instance whose Type
            // is never set reads as that case.
            get { return _Type; }
            set { _Type = value; }
        }

        public DateTime MaintainBeginDate
        {
            get { return _MaintainBeginDate; }
            set { _MaintainBeginDate = value; }
        }
    }

    /// <summary>
    /// Holds a user and a date range as strings. No check keeps BeginDate before EndDate, and any
    /// text passes through untouched.
    /// </summary>
    public class MaintainPlanE_GetByIDHistory
    {
        private long _ChargeUserID;
        private string _BeginDate;
        private string _EndDate;
        /// <summary>
        /// 用户ID
        /// </summary>
        public long ChargeUserID
        {
            get { return _ChargeUserID; }
            set { _ChargeUserID = value; }
        }
        /// <summary>
        /// 开始日期
        /// </summary>
        public string BeginDate
        {
            get { return _BeginDate; }
            set { _BeginDate = value; }
        }
        /// <summary>
        /// 结束日期
        /// </summary>
        public string EndDate
        {
            get { return _EndDate; }
            set { _EndDate = value; }
        }
    }

    /// <summary>
    /// Flat record combining a maintenance entry, its check and its verification. PlanID and
    /// MaintainID are plain longs that nothing here resolves or checks.
    /// </summary>
    public class MaintainPlanE_VerifyLog
    {
        private long _ID;
        private long _PlanID;
        private long _MaintainID;
        private string _CheckContent;
        private string _Remark;
        private string _MaintainContent;
        private string _MaintainUserName;
        private long _MaintainUserID;
        /// <summary>
        /// FileID is only a number and reads 0 when unset.
        /// </summary>
        private long _FileID;
        private string _CheckUserName;
        private DateTime _CheckDate;
        /// <summary>
        /// No rule requires MaintainEndDate to be later than MaintainBeginDate. ManHour is stored
        /// separately rather than derived from the two dates, so a begin of 08:00 and an end of
        /// 10:00 need not give a ManHour of 2.
        /// </summary>
        private DateTime _MaintainBeginDate;
        private DateTime _MaintainEndDate;
        private double _ManHour;
        /// <summary>
        /// The verifier fields are separate from MaintainUserID and CheckUserName, so one object
        /// can hold three different user identities.
        /// </summary>
        private long _VerifyUserID;
        private string _VerifyUserName;
        private string _VerifyRemark;

        public long ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        public long PlanID
        {
            get { return _PlanID; }
            set { _PlanID = value; }
        }

        public long MaintainID
        {
            get { return _MaintainID; }
            set { _MaintainID = value; }
        }

        public string CheckContent
        {
            get { return _CheckContent; }
            set { _CheckContent = value; }
        }

        public string Remark
        {
            get { return _Remark; }
            set { _Remark = value; }
        }

        public string MaintainContent
        {
            get { return _MaintainContent; }
            set { _MaintainContent = value; }
        }

        public string MaintainUserName
        {
            get { return _MaintainUserName; }
            set { _MaintainUserName = value; }
        }

        public long MaintainUserID
        {
            get { return _MaintainUserID; }
            set { _MaintainUserID = value; }
        }

        public long FileID
        {
            get { return _FileID; }
            set { _FileID = value; }
        }

        public string CheckUserName
        {
            get { return _CheckUserName; }
            set { _CheckUserName = value; }
        }

        public DateTime CheckDate
        {
            get { return _CheckDate; }
            set { _CheckDate = value; }
        }

        public DateTime MaintainBeginDate
        {
            get { return _MaintainBeginDate; }
            set { _MaintainBeginDate = value; }
        }

        public DateTime MaintainEndDate
        {
            get { return _MaintainEndDate; }
            set { _MaintainEndDate = value; }
        }

        public double ManHour
        {
            get { return _ManHour; }
            set { _ManHour = value; }
        }

        public long VerifyUserID
        {
            get { return _VerifyUserID; }
            set { _VerifyUserID = value; }
        }

        public string VerifyUserName
        {
            get { return _VerifyUserName; }
            set { _VerifyUserName = value; }
        }

        public string VerifyRemark
        {
            get { return _VerifyRemark; }
            set { _VerifyRemark = value; }
        }
    }

    /// <summary>
    /// Single-field parameter holding a plan ID, which reads 0 if never assigned.
    /// </summary>
    public class MaintenanceLog_GetByPlanID
    {
        private long _PlanID;
        public long PlanID
        {
            get { return _PlanID; }
            set { _PlanID = value; }
        }
    }
}
