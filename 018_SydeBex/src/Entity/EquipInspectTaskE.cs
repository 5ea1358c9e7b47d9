/*
 * Represents one equipment inspection task: its number, name and remark, date and hour window,
 * assigned users, inspection progress and timestamps, dispatch state, equipment and completion
 * counts, cycle settings, order flags and the schedule it belongs to. All properties are plain
 * get/set pairs over private fields with no validation or derived values, so the object holds only
 * what a caller puts in it. Unset DateTime properties read as DateTime.MinValue and unset numbers
 * as 0.
 */
using System;

namespace SydeBex.Entity
{
    /// <summary>
    /// 巡检设备任务Entity
    /// </summary>
    public class EquipInspectTaskE
    {
        #region 字段
        long _ID;
        long _PrecinctID;
        string _TaskNo;
        string _TaskName;
        string _TaskRemark;
        DateTime _TaskDate;
        /// <summary>
        /// _BeginHour and _EndHour are full DateTime values even though they hold an hour window,
        /// so a date part travels with them; EquipInspectOnLineTaskE keeps the same items as
        /// strings.
        /// </summary>
        DateTime _BeginHour;
        DateTime _EndHour;
        /// <summary>
        /// _FirstUserID and _SecondUserID are separate from _TaskUserID and _SendUserID; this class
        /// does not keep any of them equal or distinct.
        /// </summary>
        long _FirstUserID;
        long _SecondUserID;
        /// <summary>
        /// _InspectStatus is an int with no range check here; any meaning of its values lives
        /// outside this class.
        /// </summary>
        int _InspectStatus;
        DateTime _InspectStartDate;
        DateTime _InspectEndDate;
        DateTime _SendExpireDate;
        /// <summary>
        /// _IsSend is an int, not a bool, and is not tied to _SendDate, so a task can read IsSend 0
        /// with a SendDate set, or the other way round.
        /// </summary>
        int _IsSend;
        DateTime _SendDate;
        long _SendUserID;
        long _TaskUserID;
        /// <summary>
        /// _EquipCount and _CompCount are independent, so nothing stops _CompCount from exceeding
        /// _EquipCount, for example 5 completed of 3.
        /// </summary>
        int _EquipCount;
        int _CompCount;
        string _PrecinctName;
        long _CreateUserID;
        DateTime _CreateDate;
        string _TaskUserName;
        /// <summary>
        /// The cycle fields are longs here, while EquipInspectPlanE keeps CycleTypeID as an int, so
        /// moving a value from this class into a plan narrows it and needs an explicit cast.
        /// </summary>
        long _CycleCount;
        long _CycleTypeID;
        long _CycleValue;
        string _CycleName;
        /// <summary>
        /// Despite the Str suffix, these two fields are DateTime, not text, so no parsing happens
        /// when they are set.
        /// </summary>
        DateTime _CycErrBeginDateStr;
        DateTime _CycErrEndDateStr;
        /// <summary>
        /// _OrderNo and _IsOrder are both longs, and _IsOrder is not restricted to 0 or 1.
        /// </summary>
        long _OrderNo;
        long _IsOrder;
        long _ScheduleID;
        string _ScheduleName;
        /// <summary>
        /// _ScheduleYear and _ScheduleDate are strings while _ScheduleCycleBegin and
        /// _ScheduleCycleEnd are DateTime, so the schedule's period is held in two forms that are
        /// not kept consistent here.
        /// </summary>
        string _ScheduleYear;
        string _ScheduleUserName;
        string _ScheduleDate;
        DateTime _ScheduleCycleBegin;
        DateTime _ScheduleCycleEnd;
        #endregion

        #region 原子属性
        public long ID
        {
            get
            {
                return _ID;
            }
            set
            {
                _ID = value;
            }
        }

        public long PrecinctID
        {
            get
            {
                return _PrecinctID;
            }
            set
            {
                _PrecinctID = value;
            }
        }

        public string TaskNo
        {
            get
            {
                return _TaskNo;
            }
            set
            {
                _TaskNo = value;
            }
        }

        public string TaskName
        {
            get
            {
                return _TaskName;
            }
            set
            {
                _TaskName = value;
            }
        }

        public string TaskRemark
        {
            get
            {
                return _TaskRemark;
            }
            set
            {
                _TaskRemark = value;
            }
        }

        /// <summary>
        /// TaskDate keeps a full DateTime, so a caller filtering tasks by day must compare only its
        /// Date part if a time was stored.
        /// </summary>
        public DateTime TaskDate
        {
            get
            {
                return _TaskDate;
            }
            set
            {
                _TaskDate = value;
            }
        }

        public DateTime BeginHour
        {
            get
            {
                return _BeginHour;
            }
            set
            {
                _BeginHour = value;
            }
        }

        public DateTime EndHour
        {
            get
            {
                return _EndHour;
            }
            set
            {
                _EndHour = value;
            }
        }

        public long FirstUserID
        {
            get
            {
                return _FirstUserID;
            }
            set
            {
                _FirstUserID = value;
            }
        }

        public long SecondUserID
        {
            get
            {
                return _SecondUserID;
            }
            set
            {
                _SecondUserID = value;
            }
        }

        public int InspectStatus
        {
            get
            {
                return _InspectStatus;
            }
            set
            {
                _InspectStatus = value;
            }
        }

        /// <summary>
        /// InspectStartDate and InspectEndDate read DateTime.MinValue until assigned; InspectStatus
        /// does not set or clear them.
        /// </summary>
        public DateTime InspectStartDate
        {
            get
            {
                return _InspectStartDate;
            }
            set
            {
                _InspectStartDate = value;
            }
        }

        public DateTime InspectEndDate
        {
            get
            {
                return _InspectEndDate;
            }
            set
            {
                _InspectEndDate = value;
            }
        }

        /// <summary>
        /// SendExpireDate is not compared with SendDate or TaskDate in this class, so an expiry
        /// before sending is accepted.
        /// </summary>
        public DateTime SendExpireDate
        {
            get
            {
                return _SendExpireDate;
            }
            set
            {
                _SendExpireDate = value;
            }
        }

        public int IsSend
        {
            get
            {
                return _IsSend;
            }
            set
            {
                _IsSend = value;
            }
        }

        public DateTime SendDate
        {
            get
            {
                return _SendDate;
            }
            set
            {
                _SendDate = value;
            }
        }

        public long SendUserID
        {
            get
            {
                return _SendUserID;
            }
            set
            {
                _SendUserID = value;
            }
        }

        public long TaskUserID
        {
            get
            {
                return _TaskUserID;
            }
            set
            {
                _TaskUserID = value;
            }
        }

        public int EquipCount
        {
            get
            {
                return _EquipCount;
            }
            set
            {
                _EquipCount = value;
            }
        }

        public int CompCount
        {
            get
            {
                return _CompCount;
            }
            set
            {
                _CompCount = value;
            }
        }

        /// <summary>
        /// PrecinctName is display text carried beside PrecinctID and is not looked up from it.
        /// </summary>
        public string PrecinctName
        {
            get
            {
                return _PrecinctName;
            }
            set
            {
                _PrecinctName = value;
            }
        }

        public long CreateUserID
        {
            get
            {
                return _CreateUserID;
            }
            set
            {
                _CreateUserID = value;
            }
        }

        public DateTime CreateDate
        {
            get
            {
                return _CreateDate;
            }
            set
            {
                _CreateDate = value;
            }
        }

        /// <summary>
        /// TaskUserName is set separately from TaskUserID, so changing the ID leaves the old name
        /// in place until the name is set too.
        /// </summary>
        public string TaskUserName
        {
            get
            {
                return _TaskUserName;
            }
            set
            {
                _TaskUserName = value;
            }
        }

        /// <summary>
        /// CycleCount, CycleTypeID and CycleValue are not validated against one another, and a zero
        /// CycleValue is stored as is.
        /// </summary>
        public long CycleCount
        {
            get
            {
                return _CycleCount;
            }
            set
            {
                _CycleCount = value;
            }
        }

        public long CycleTypeID
        {
            get
            {
                return _CycleTypeID;
            }
            set
            {
                _CycleTypeID = value;
            }
        }

        public long CycleValue
        {
            get
            {
                return _CycleValue;
            }
            set
            {
                _CycleValue = value;
            }
        }

        public string CycleName
        {
            get
            {
                return _CycleName;
            }
            set
            {
                _CycleName = value;
            }
        }

        /// <summary>
        /// 周期规则类型中 日期类型 的开始日期
        /// </summary>
        public DateTime CycErrBeginDateStr
        {
            get
            {
                return _CycErrBeginDateStr;
            }
            set
            {
                _CycErrBeginDateStr = value;
            }
        }

        /// <summary>
        /// 周期规则类型中 日期类型 的结束日期
        /// </summary>
        public DateTime CycErrEndDateStr
        {
            get
            {
                return _CycErrEndDateStr;
            }
            set
            {
                _CycErrEndDateStr = value;
            }
        }

        public long OrderNo
        {
            get
            {
                return _OrderNo;
            }

            set
            {
                _OrderNo = value;
            }
        }

        public long IsOrder
        {
            get
            {
                return _IsOrder;
            }
            set
            {
                _IsOrder = value;
            }
        }

        /// <summary>
        /// ScheduleID links to a schedule only by number; ScheduleName, ScheduleUserName and the
        /// other schedule text are carried separately and are not refreshed from it.
        /// </summary>
        public long ScheduleID
        {
            get
            {
                return _ScheduleID;
            }
            set
            {
                _ScheduleID = value;
            }
        }

        public string ScheduleName
        {
            get
            {
                return _ScheduleName;
            }
            set
            {
                _ScheduleName = value;
            }
        }

        public string ScheduleYear
        {
            get
            {
                return _ScheduleYear;
            }
            set
            {
                _ScheduleYear = value;
            }
        }

        public string ScheduleUserName
        {
            get
            {
                return _ScheduleUserName;
            }
            set
            {
                _ScheduleUserName = value;
            }
        }

        public string ScheduleDate
        {
            get
            {
                return _ScheduleDate;
            }
            set
            {
                _ScheduleDate = value;
            }
        }

        /// <summary>
        /// ScheduleCycleBegin and ScheduleCycleEnd accept any pair, including an end earlier than
        /// the begin.
        /// </summary>
        public DateTime ScheduleCycleBegin
        {
            get
            {
                return _ScheduleCycleBegin;
            }
            set
            {
                _ScheduleCycleBegin = value;
            }
        }


        public DateTime ScheduleCycleEnd
        {
            get
            {
                return _ScheduleCycleEnd;
            }
            set
            {
                _ScheduleCycleEnd = value;
            }
        }
        #endregion
    }
}
