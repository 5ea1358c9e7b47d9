/*
 * Carries one equipment inspection plan record: the equipment and date it covers, status and cycle
 * settings, progress counts, operator and creator/updater stamps, fault-handling and
 * uncompleted-handling details, and display data such as name, code, image and location. Every
 * property is a get/set pair over its own private field with no validation. OperationType is the
 * single exception: its getter substitutes "0000" for a null or empty value. Because DateTime is a
 * value type, unset dates read as DateTime.MinValue rather than null, so callers that must tell
 * "not set" apart have to test for that value.
 */
using System;

namespace SydeBex.Entity
{
    /// <summary>
    /// 巡检设备计划Entity
    /// </summary>
    public class EquipInspectPlanE
    {
        #region 字段
        /// <summary>
        /// Unset long and int fields read as 0, so an ID of 0 cannot be told apart from one that
        /// was never assigned.
        /// </summary>
        long _ID;
        long _EquipID;
        DateTime _PlanDate;
        int _EquipStatus;
        int _PlanStatus;
        int _CycleTypeID;
        int _CheckItemCount;
        int _CompleteCount;
        /// <summary>
        /// _CompleteRate is independent storage: nothing here computes it from _CompleteCount and
        /// _CheckItemCount. For example, setting CompleteCount to 3 and CheckItemCount to 4 leaves
        /// CompleteRate at whatever value it last held.
        /// </summary>
        decimal _CompleteRate;
        DateTime _OpStartTime;
        DateTime _OpEndTime;
        long _OpUserID;
        long _CreateUserID;
        DateTime _CreateDate;
        long _UpdateUserID;
        DateTime _UpdateDate;
        long _HouseID;
        /// <summary>
        /// _CycleName is free text kept beside the numeric _CycleTypeID; the two are not checked
        /// against each other.
        /// </summary>
        string _CycleName;
        int _ItemKind;
        int _BugCount;
        DateTime _BugDealDate;
        long _BugDealUserID;
        string _BugDealRemark;
        /// <summary>
        /// _BugDealIsDone and _UnCompIsDone are ints rather than bools, so any integer can be
        /// stored; this class gives no meaning to particular values.
        /// </summary>
        int _BugDealIsDone;
        int _UnCompIsDone;
        string _UnCompRemark;
        long _UnCompOpUserID;
        DateTime _UnCompOpDate;
        long _ScheduleID;
        /// <summary>
        /// The _CycErr fields hold a span, a day count and a begin/end date pair side by side with
        /// no rule linking them, so an end date before the begin date is accepted.
        /// </summary>
        int _CycErrSpan;
        int _CycErrDays;
        DateTime _CycErrBeginDate;
        DateTime _CycErrEndDate;
        long _TaskID;
        int _Seconds;
        long _ClassID;
        string _EquipName;
        string _EquipCode;
        string _ImageUrl;
        string _Location;
        /// <summary>
        /// _PlanIndex is not kept unique or ordered by this class.
        /// </summary>
        int _PlanIndex;
        /// <summary>
        /// _ParentID reads 0 until set, the same as an unset _ID.
        /// </summary>
        long _ParentID;
        string _OperationType;
        /// <summary>
        /// _DeviationBegin and _DeviationEnd are strings, so their time format is whatever the
        /// caller writes.
        /// </summary>
        string _DeviationBegin;
        string _DeviationEnd;
        int _Interval;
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

        public long EquipID
        {
            get
            {
                return _EquipID;
            }
            set
            {
                _EquipID = value;
            }
        }

        /// <summary>
        /// PlanDate carries date and time together, and this class does not strip the time part, so
        /// comparing it with a bare date depends on what the caller stored.
        /// </summary>
        public DateTime PlanDate
        {
            get
            {
                return _PlanDate;
            }
            set
            {
                _PlanDate = value;
            }
        }

        public int EquipStatus
        {
            get
            {
                return _EquipStatus;
            }
            set
            {
                _EquipStatus = value;
            }
        }

        public int PlanStatus
        {
            get
            {
                return _PlanStatus;
            }
            set
            {
                _PlanStatus = value;
            }
        }

        public int CycleTypeID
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

        public int CheckItemCount
        {
            get
            {
                return _CheckItemCount;
            }
            set
            {
                _CheckItemCount = value;
            }
        }

        public int CompleteCount
        {
            get
            {
                return _CompleteCount;
            }
            set
            {
                _CompleteCount = value;
            }
        }

        public decimal CompleteRate
        {
            get
            {
                return _CompleteRate;
            }
            set
            {
                _CompleteRate = value;
            }
        }

        /// <summary>
        /// OpStartTime and OpEndTime are not ordered against each other here; an end earlier than
        /// the start is accepted.
        /// </summary>
        public DateTime OpStartTime
        {
            get
            {
                return _OpStartTime;
            }
            set
            {
                _OpStartTime = value;
            }
        }

        public DateTime OpEndTime
        {
            get
            {
                return _OpEndTime;
            }
            set
            {
                _OpEndTime = value;
            }
        }

        public long OpUserID
        {
            get
            {
                return _OpUserID;
            }
            set
            {
                _OpUserID = value;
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

        public long UpdateUserID
        {
            get
            {
                return _UpdateUserID;
            }
            set
            {
                _UpdateUserID = value;
            }
        }

        public DateTime UpdateDate
        {
            get
            {
                return _UpdateDate;
            }
            set
            {
                _UpdateDate = value;
            }
        }

        public long HouseID
        {
            get
            {
                return _HouseID;
            }
            set
            {
                _HouseID = value;
            }
        }

        public int ItemKind
        {
            get
            {
                return _ItemKind;
            }

            set
            {
                _ItemKind = value;
            }
        }

        /// <summary>
        /// BugCount is separate from the fault-handling fields below it; setting it does not change
        /// BugDealIsDone or any other field.
        /// </summary>
        public int BugCount
        {
            get
            {
                return _BugCount;
            }
            set
            {
                _BugCount = value;
            }
        }

        public DateTime BugDealDate
        {
            get
            {
                return _BugDealDate;
            }
            set
            {
                _BugDealDate = value;
            }
        }

        public long BugDealUserID
        {
            get
            {
                return _BugDealUserID;
            }
            set
            {
                _BugDealUserID = value;
            }
        }

        public string BugDealRemark
        {
            get
            {
                return _BugDealRemark;
            }
            set
            {
                _BugDealRemark = value;
            }
        }

        public int BugDealIsDone
        {
            get
            {
                return _BugDealIsDone;
            }
            set
            {
                _BugDealIsDone = value;
            }
        }

        public int UnCompIsDone
        {
            get
            {
                return _UnCompIsDone;
            }
            set
            {
                _UnCompIsDone = value;
            }
        }

        public string UnCompRemark
        {
            get
            {
                return _UnCompRemark;
            }
            set
            {
                _UnCompRemark = value;
            }
        }

        public long UnCompOpUserID
        {
            get
            {
                return _UnCompOpUserID;
            }
            set
            {
                _UnCompOpUserID = value;
            }
        }

        /// <summary>
        /// UnCompOpDate reads DateTime.MinValue until set, even when UnCompIsDone has already been
        /// set.
        /// </summary>
        public DateTime UnCompOpDate
        {
            get
            {
                return _UnCompOpDate;
            }
            set
            {
                _UnCompOpDate = value;
            }
        }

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

        public int CycErrSpan
        {
            get
            {
                return _CycErrSpan;
            }
            set
            {
                _CycErrSpan = value;
            }
        }

        public int CycErrDays
        {
            get
            {
                return _CycErrDays;
            }
            set
            {
                _CycErrDays = value;
            }
        }

        public DateTime CycErrBeginDate
        {
            get
            {
                return _CycErrBeginDate;
            }
            set
            {
                _CycErrBeginDate = value;
            }
        }

        public DateTime CycErrEndDate
        {
            get
            {
                return _CycErrEndDate;
            }
            set
            {
                _CycErrEndDate = value;
            }
        }

        public long TaskID
        {
            get
            {
                return _TaskID;
            }
            set
            {
                _TaskID = value;
            }
        }

        /// <summary>
        /// Seconds is a bare int with no unit conversion here; turning it into a TimeSpan is left
        /// to callers.
        /// </summary>
        public int Seconds
        {
            get
            {
                return _Seconds;
            }
            set
            {
                _Seconds = value;
            }
        }
        public long ClassID
        {
            get
            {
                return _ClassID;
            }
            set
            {
                _ClassID = value;
            }
        }
        public string EquipName
        {
            get
            {
                return _EquipName;
            }
            set
            {
                _EquipName = value;
            }
        }
        public string EquipCode
        {
            get
            {
                return _EquipCode;
            }
            set
            {
                _EquipCode = value;
            }
        }
        /// <summary>
        /// ImageUrl and Location are stored as raw strings with no format check.
        /// </summary>
        public string ImageUrl
        {
            get
            {
                return _ImageUrl;
            }
            set
            {
                _ImageUrl = value;
            }
        }
        public string Location
        {
            get
            {
                return _Location;
            }
            set
            {
                _Location = value;
            }
        }
        public int PlanIndex
        {
            get
            {
                return _PlanIndex;
            }
            set
            {
                _PlanIndex = value;
            }
        }
        public long ParentID
        {
            get
            {
                return _ParentID;
            }
            set
            {
                _ParentID = value;
            }
        }
        /// <summary>
        /// When the backing field is null or empty, the getter writes "0000" into it, so the first
        /// read changes the object's state and later reads return the stored "0000". Setting null
        /// or empty again brings the substitution back on the next read.
        /// </summary>
        public string OperationType
        {
            get
            {
                // string.IsNullOrEmpty covers both null and ""; a whitespace-only value such as "
                // " is not replaced and is returned as is.
                if (string.IsNullOrEmpty(_OperationType))
                {
                    _OperationType = "0000";
                }
                return _OperationType;
            }
            set
            {
                // The setter accepts any string, including null, without validation; the "0000"
                // default is applied only on read.
                _OperationType = value;
            }
        }
        /// <summary>
        /// 偏移开始时间 只有周期类型是特定日期和周期规则类型是按时间日期 和 天偏移开始时间 = =  偏移开始时间
        /// </summary>
        public string DeviationBegin
        {
            get
            {
                return _DeviationBegin;
            }
            set
            {
                _DeviationBegin = value;
            }
        }

        /// <summary>
        /// 偏移结束时间 只有周期类型是特定日期和周期规则类型是按时间日期 和 天偏移结束时间 = =  偏移结束时间
        /// </summary>
        public string DeviationEnd
        {
            get
            {
                return _DeviationEnd;
            }
            set
            {
                _DeviationEnd = value;
            }
        }

        /// <summary>
        /// Interval has no range check, so zero or negative values are stored as given.
        /// </summary>
        public int Interval
        {
            get
            {
                return _Interval;
            }
            set
            {
                _Interval = value;
            }
        }
        #endregion

    }
}
