/*
 * Holds one quality plan task record as plain data. It has a parameterless constructor and a
 * constructor that sets the 41 backing fields in declaration order, and the properties expose each
 * field without checks. It does not compute one field from another, so rates, counts and names
 * stay exactly as supplied. Four more display properties (ItemName, ItemCode, PositionName,
 * IsCheckedName) are not set by either constructor and stay null until assigned.
 */
using COSystemLib.Base;
using System;
using System.Web;
namespace WyglClass.Quality
{
    /// <summary>
    /// 质量计划任务书表
    /// </summary>
    public class QualityTaskEntity
    {
        /// <summary>
        /// Leaves every field at its type default: 0 for numbers and flags, null for strings and
        /// SendDate, and DateTime.MinValue for the other dates.
        /// </summary>
        public QualityTaskEntity() { }

        /// <summary>
        /// Arguments are stored in the same order as the fields are declared, so a caller passing
        /// positional values must keep that order; sendDate is taken as a plain DateTime, so an
        /// object built here always has a SendDate.
        /// </summary>
        public QualityTaskEntity(long iD, long schduleID, long itemID, long frequencyID, string schduleName, string keyCode, int cycleCount, int cycleType, int cycleValue, int itemCount, System.DateTime planStartDate, System.DateTime planEndDate, long planUserID, string planUserName, byte isChecked, System.DateTime checkStart, System.DateTime checkEnd, int checkCount, int noPassCount, decimal passRate, decimal coverRate, byte isReform, byte reformStatus, long reformUserID, string reformUserName, byte isRecheck, byte recheckStatus, long recheckUserID, string recheckUserName, long createUserID, string createUserName, System.DateTime createDate, long updateUserID, string updateUserName, System.DateTime updateDate, long precinctID, string precinctName, string improveStatus, System.DateTime sendDate, string followUserName ,string followDepartmentName)
        {
            this._ID = iD;
            this._SchduleID = schduleID;
            this._ItemID = itemID;
            this._FrequencyID = frequencyID;
            this._SchduleName = schduleName;
            this._KeyCode = keyCode;
            this._CycleCount = cycleCount;
            this._CycleType = cycleType;
            this._CycleValue = cycleValue;
            this._ItemCount = itemCount;
            this._PlanStartDate = planStartDate;
            this._PlanEndDate = planEndDate;
            this._PlanUserID = planUserID;
            this._PlanUserName = planUserName;
            this._IsChecked = isChecked;
            this._CheckStart = checkStart;
            this._CheckEnd = checkEnd;
            this._CheckCount = checkCount;
            this._NoPassCount = noPassCount;
            this._PassRate = passRate;
            this._CoverRate = coverRate;
            this._IsReform = isReform;
            this._ReformStatus = reformStatus;
            this._ReformUserID = reformUserID;
            this._ReformUserName = reformUserName;
            this._IsRecheck = isRecheck;
            this._RecheckStatus = recheckStatus;
            this._RecheckUserID = recheckUserID;
            this._RecheckUserName = recheckUserName;
            this._CreateUserID = createUserID;
            this._CreateUserName = createUserName;
            this._CreateDate = createDate;
            this._UpdateUserID = updateUserID;
            this._UpdateUserName = updateUserName;
            this._UpdateDate = updateDate;
            this._PrecinctID = precinctID;
            this._PrecinctName = precinctName;
            this._ImproveStatus = improveStatus;
            this._SendDate = sendDate;
            this._FollowUserName = followUserName;
            this._FollowDepartmentName = followDepartmentName;
        }

        /// <summary>
        /// Backing fields for the properties below; each property reads and writes its field
        /// directly, with no checks.
        /// </summary>
        private long _ID;
        private long _SchduleID;
        private long _ItemID;
        private long _FrequencyID;
        /// <summary>
        /// The Schdule spelling is used the same way in the field, the property and the constructor
        /// parameter, so any name-based mapping must use it exactly as written.
        /// </summary>
        private string _SchduleName;
        private string _KeyCode;
        private int _CycleCount;
        private int _CycleType;
        private int _CycleValue;
        private int _ItemCount;
        private DateTime _PlanStartDate;
        private DateTime _PlanEndDate;
        private long _PlanUserID;
        private string _PlanUserName;
        /// <summary>
        /// The byte fields IsChecked, IsReform, ReformStatus, IsRecheck and RecheckStatus hold
        /// values in the range 0 to 255; this class gives no meaning to particular values.
        /// </summary>
        private byte _IsChecked;
        private DateTime _CheckStart;
        private DateTime _CheckEnd;
        private int _CheckCount;
        private int _NoPassCount;
        /// <summary>
        /// PassRate and CoverRate are stored as given; nothing here derives them from CheckCount,
        /// NoPassCount or ItemCount.
        /// </summary>
        private decimal _PassRate;
        private decimal _CoverRate;
        private byte _IsReform;
        private byte _ReformStatus;
        private long _ReformUserID;
        private string _ReformUserName;
        private byte _IsRecheck;
        private byte _RecheckStatus;
        private long _RecheckUserID;
        private string _RecheckUserName;
        private long _CreateUserID;
        private string _CreateUserName;
        private DateTime _CreateDate;
        private long _UpdateUserID;
        private string _UpdateUserName;
        private DateTime _UpdateDate;
        private long _PrecinctID;
        private string _PrecinctName;
        private string _ImproveStatus;
        /// <summary>
        /// SendDate is the only nullable date, so it alone can record "no value"; the other dates
        /// use DateTime.MinValue when unset.
        /// </summary>
        private DateTime? _SendDate;
        private string _FollowUserName;
        private string _FollowDepartmentName;


        /// <summary>
        /// ID and the other ID properties below are plain longs with no range checks, so 0 or a
        /// negative value is kept as is.
        /// </summary>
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
        public long SchduleID
        {
            get
            {
                return _SchduleID;
            }
            set
            {
                _SchduleID = value;
            }
        }
        public long ItemID
        {
            get
            {
                return _ItemID;
            }
            set
            {
                _ItemID = value;
            }
        }
        public long FrequencyID
        {
            get
            {
                return _FrequencyID;
            }
            set
            {
                _FrequencyID = value;
            }
        }
        /// <summary>
        /// SchduleName is stored next to SchduleID with no link between them; changing one does not
        /// update the other.
        /// </summary>
        public string SchduleName
        {
            get
            {
                return _SchduleName;
            }
            set
            {
                _SchduleName = value;
            }
        }
        public string KeyCode
        {
            get
            {
                return _KeyCode;
            }
            set
            {
                _KeyCode = value;
            }
        }
        /// <summary>
        /// CycleCount, CycleType and CycleValue are independent ints; no combination is checked
        /// here.
        /// </summary>
        public int CycleCount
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
        public int CycleType
        {
            get
            {
                return _CycleType;
            }
            set
            {
                _CycleType = value;
            }
        }
        public int CycleValue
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
        public int ItemCount
        {
            get
            {
                return _ItemCount;
            }
            set
            {
                _ItemCount = value;
            }
        }
        /// <summary>
        /// PlanStartDate and PlanEndDate are not checked against each other, so an end before the
        /// start is kept.
        /// </summary>
        public DateTime PlanStartDate
        {
            get
            {
                return _PlanStartDate;
            }
            set
            {
                _PlanStartDate = value;
            }
        }
        public DateTime PlanEndDate
        {
            get
            {
                return _PlanEndDate;
            }
            set
            {
                _PlanEndDate = value;
            }
        }
        public long PlanUserID
        {
            get
            {
                return _PlanUserID;
            }
            set
            {
                _PlanUserID = value;
            }
        }
        /// <summary>
        /// Each user name property sits beside its user ID, and nothing here keeps the two in step.
        /// </summary>
        public string PlanUserName
        {
            get
            {
                return _PlanUserName;
            }
            set
            {
                _PlanUserName = value;
            }
        }
        /// <summary>
        /// Takes any byte; the textual form used elsewhere is kept separately in IsCheckedName,
        /// which this class never fills from this value.
        /// </summary>
        public byte IsChecked
        {
            get
            {
                return _IsChecked;
            }
            set
            {
                _IsChecked = value;
            }
        }
        /// <summary>
        /// CheckStart and CheckEnd default to DateTime.MinValue when built with the parameterless
        /// constructor.
        /// </summary>
        public DateTime CheckStart
        {
            get
            {
                return _CheckStart;
            }
            set
            {
                _CheckStart = value;
            }
        }
        public DateTime CheckEnd
        {
            get
            {
                return _CheckEnd;
            }
            set
            {
                _CheckEnd = value;
            }
        }
        public int CheckCount
        {
            get
            {
                return _CheckCount;
            }
            set
            {
                _CheckCount = value;
            }
        }
        /// <summary>
        /// NoPassCount is not limited to CheckCount.
        /// </summary>
        public int NoPassCount
        {
            get
            {
                return _NoPassCount;
            }
            set
            {
                _NoPassCount = value;
            }
        }
        public decimal PassRate
        {
            get
            {
                return _PassRate;
            }
            set
            {
                _PassRate = value;
            }
        }
        public decimal CoverRate
        {
            get
            {
                return _CoverRate;
            }
            set
            {
                _CoverRate = value;
            }
        }
        public byte IsReform
        {
            get
            {
                return _IsReform;
            }
            set
            {
                _IsReform = value;
            }
        }
        /// <summary>
        /// ReformStatus and RecheckStatus are set separately from their IsReform and IsRecheck
        /// flags, so the two can disagree.
        /// </summary>
        public byte ReformStatus
        {
            get
            {
                return _ReformStatus;
            }
            set
            {
                _ReformStatus = value;
            }
        }
        public long ReformUserID
        {
            get
            {
                return _ReformUserID;
            }
            set
            {
                _ReformUserID = value;
            }
        }
        public string ReformUserName
        {
            get
            {
                return _ReformUserName;
            }
            set
            {
                _ReformUserName = value;
            }
        }
        public byte IsRecheck
        {
            get
            {
                return _IsRecheck;
            }
            set
            {
                _IsRecheck = value;
            }
        }
        public byte RecheckStatus
        {
            get
            {
                return _RecheckStatus;
            }
            set
            {
                _RecheckStatus = value;
            }
        }
        public long RecheckUserID
        {
            get
            {
                return _RecheckUserID;
            }
            set
            {
                _RecheckUserID = value;
            }
        }
        public string RecheckUserName
        {
            get
            {
                return _RecheckUserName;
            }
            set
            {
                _RecheckUserName = value;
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
        public string CreateUserName
        {
            get
            {
                return _CreateUserName;
            }
            set
            {
                _CreateUserName = value;
            }
        }
        /// <summary>
        /// The create and update audit fields are kept as given; nothing here stamps the current
        /// time or user.
        /// </summary>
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
        public string UpdateUserName
        {
            get
            {
                return _UpdateUserName;
            }
            set
            {
                _UpdateUserName = value;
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
        /// <summary>
        /// PrecinctName travels with PrecinctID for display; neither is looked up here.
        /// </summary>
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
        /// <summary>
        /// ImproveStatus is a string, unlike the byte status fields above.
        /// </summary>
        public string ImproveStatus
        {
            get
            {
                return _ImproveStatus;
            }
            set
            {
                _ImproveStatus = value;
            }
        }
        /// <summary>
        /// Returns null when the value was never set through the parameterless constructor or was
        /// assigned null.
        /// </summary>
        public DateTime? SendDate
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

        /// <summary>
        /// FollowUserName and FollowDepartmentName are set by the full constructor but stay null
        /// under the parameterless one.
        /// </summary>
        public string FollowUserName
        {
            get
            {
                return _FollowUserName;
            }
            set
            {
                _FollowUserName = value;
            }
        }
        public string FollowDepartmentName
        {
            get
            {
                return _FollowDepartmentName;
            }
            set
            {
                _FollowDepartmentName = value;
            }
        }

        /// <summary>
        /// ItemName is outside both constructors and must be assigned after construction.
        /// </summary>
        string _ItemName;
        public string ItemName
        {
            get
            {
                return _ItemName;
            }
            set
            {
                _ItemName = value;
            }
        }

        string _ItemCode;
        public string ItemCode
        {
            get
            {
                return _ItemCode;
            }
            set
            {
                _ItemCode = value;
            }
        }

        /// <summary>
        /// PositionName follows the same pattern: set only through its setter.
        /// </summary>
        string _PositionName;
        public string PositionName
        {
            get
            {
                return _PositionName;
            }
            set
            {
                _PositionName = value;
            }
        }


        /// <summary>
        /// IsCheckedName is a separate string and is not derived from IsChecked.
        /// </summary>
        string _IsCheckedName;
        public string IsCheckedName
        {
            get
            {
                return _IsCheckedName;
            }
            set
            {
                _IsCheckedName = value;

            }
        }
    }

}
