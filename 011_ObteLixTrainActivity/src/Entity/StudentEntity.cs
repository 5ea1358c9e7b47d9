/*
 * Carries one student's enrolment in a training class as a plain data object. Numeric IDs tie the
 * record to a class, an activity, the member who attends and the member who enrolled them. Int
 * codes hold the check, insurance, participation, test and student states, and other fields hold
 * names, phones, site choices and remarks for display. Every settable property just stores and
 * returns its backing field with no validation, so no setter changes any other value. A few
 * read-only properties derive text or numbers from stored fields each time they are read, so those
 * source fields must be filled first.
 */
using System;
using COSystemLib.Base;
using COSystemLib;
using COSystemLib.Ado;

namespace ObteLix.TrainActivity.Entity
{
    /// <summary>
    /// Besides what NSEntityBase provides, all state lives in the private backing fields below. Any
    /// field left unset keeps the CLR default: 0 for numbers, null for strings and
    /// DateTime.MinValue for dates.
    /// </summary>
    public class StudentEntity : NSEntityBase
    {
        private long _classID;
        /// <summary>
        /// 开班ID（必填）
        /// </summary>
        public long ClassID
        {
            get { return _classID; }
            set { _classID = value; }
        }

        /// <summary>
        /// The attending member and the enrolling member are separate IDs, so one record can link
        /// two different people. Nothing here forces them to be equal or different.
        /// </summary>
        private long _joinMemberID;
        /// <summary>
        /// 学员ID（业主）（必填）
        /// </summary>
        public long JoinMemberID
        {
            get { return _joinMemberID; }
            set { _joinMemberID = value; }
        }

        private long _enrollMemberID;
        /// <summary>
        /// 报名人ID（员工）（必填）
        /// </summary>
        public long EnrollMemberID
        {
            get { return _enrollMemberID; }
            set { _enrollMemberID = value; }
        }

        private long _activityID;
        /// <summary>
        /// 活动ID
        /// </summary>
        public long ActivityID
        {
            get { return _activityID; }
            set { _activityID = value; }
        }

        /// <summary>
        /// State and type values from here on are stored as raw ints. No setter checks them against
        /// a range, so any int, including a code no enum defines, is kept as given.
        /// </summary>
        private int _checkState;
        /// <summary>
        /// 体检状态
        /// </summary>
        public int CheckState
        {
            get { return _checkState; }
            set { _checkState = value; }
        }

        private int _insuranceState;
        /// <summary>
        /// 保险状态
        /// </summary>
        public int InsuranceState
        {
            get { return _insuranceState; }
            set { _insuranceState = value; }
        }

        private int _joinState;
        /// <summary>
        /// 参予状态
        /// </summary>
        public int JoinState
        {
            get { return _joinState; }
            set { _joinState = value; }
        }
        
        private string _notJoinReason;
        /// <summary>
        /// 不参予原因
        /// </summary>
        public string NotJoinReason
        {
            get { return _notJoinReason; }
            set { _notJoinReason = value; }
        }

        private int _notJoinReasonType;
        /// <summary>
        /// 不参予原因类别
        /// </summary>
        public int NotJoinReasonType
        {
            get { return _notJoinReasonType; }
            set { _notJoinReasonType = value; }
        }

        private int _testResult;
        /// <summary>
        /// 考试结果
        /// </summary>
        public int TestResult
        {
            get { return _testResult; }
            set { _testResult = value; }
        }
        
        private int _classType;
        /// <summary>
        /// 班级类别
        /// </summary>
        public int ClassType
        {
            get { return _classType; }
            set { _classType = value; }
        }

        private int _studentState;
        /// <summary>
        /// 学员状态
        /// </summary>
        public int StudentState
        {
            get { return _studentState; }
            set { _studentState = value; }
        }

        /// <summary>
        /// The create and update time and user pairs are only stored here. Nothing in this class
        /// fills them in, so they stay at their defaults until assigned.
        /// </summary>
        private DateTime _createDateTime;
        /// <summary>
        /// 报名时间
        /// </summary>
        public DateTime CreateDateTime
        {
            get { return _createDateTime; }
            set { _createDateTime = value; }
        }

        private long _createUserID;
        /// <summary>
        /// 报名人ID
        /// </summary>
        public long CreateUserID
        {
            get { return _createUserID; }
            set { _createUserID = value; }
        }

        private DateTime _updateDateTime;
        /// <summary>
        /// 修改时间
        /// </summary>
        public DateTime UpdateDateTime
        {
            get { return _updateDateTime; }
            set { _updateDateTime = value; }
        }

        private long _updateUserID;
        /// <summary>
        /// 修改用户ID
        /// </summary>
        public long UpdateUserID
        {
            get { return _updateUserID; }
            set { _updateUserID = value; }
        }

        /// <summary>
        /// Fields from here on carry display data such as names, phones and site choices next to
        /// the IDs. Each is set on its own, so this class does not keep a name in step with its ID.
        /// </summary>
        private string _joinMemberName;
        /// <summary>
        /// 学员
        /// </summary>
        public string JoinMemberName
        {
            get { return _joinMemberName; }
            set { _joinMemberName = value; }
        }

        private DateTime _joinMemberDateOfBirth;
        /// <summary>
        /// 学员生日
        /// </summary>
        public DateTime JoinMemberDateOfBirth
        {
            get { return _joinMemberDateOfBirth; }
            set { _joinMemberDateOfBirth = value; }
        }

        private int _joinMemberSex;
        /// <summary>
        /// 学员性别
        /// </summary>
        public int JoinMemberSex
        {
            get { return _joinMemberSex; }
            set { _joinMemberSex = value; }
        }

        /// <summary>
        /// Read-only, with no backing field. It is recomputed on every access from
        /// JoinMemberDateOfBirth and the current clock, so its value can change between reads.
        /// </summary>
        public int JoinMemberAge
        {
            get
            {
                // A birth year of exactly 1900 means no known birthday and yields 0. Only that
                // year does, so an unset DateTime (year 1) still goes through the subtraction
                // below.
                if (this.JoinMemberDateOfBirth.Year == 1900)
                {
                    return 0;
                }

                // Only the years are compared; months and days are ignored. A member born near the
                // end of year Y, read early in year Y+10, gets 10 even though that birthday has
                // not yet come round.
                return DateTime.Now.Year - this.JoinMemberDateOfBirth.Year;
            }
        }

        private long _intentSiteID;
        /// <summary>
        /// 学员意向场地ID
        /// </summary>
        public long IntentSiteID
        {
            get { return _intentSiteID; }
            set { _intentSiteID = value; }
        }

        private string _intentSiteName;
        /// <summary>
        /// 学员意向场地
        /// </summary>
        public string IntentSiteName
        {
            get { return _intentSiteName; }
            set { _intentSiteName = value; }
        }

        /// <summary>
        /// The second site choice has its own ID and name pair, set independently of the first.
        /// Nothing here orders, compares or deduplicates the two choices.
        /// </summary>
        private long _secondIntentSiteID;
        /// <summary>
        /// 学员意向场地ID
        /// </summary>
        public long SecondIntentSiteID
        {
            get { return _secondIntentSiteID; }
            set { _secondIntentSiteID = value; }
        }

        private string _secondIntentSiteName;
        /// <summary>
        /// 学员意向场地 2
        /// </summary>
        public string SecondIntentSiteName
        {
            get { return _secondIntentSiteName; }
            set { _secondIntentSiteName = value; }
        }

        private string _actualSiteName;
        /// <summary>
        /// 实际加入场地
        /// </summary>
        public string ActualSiteName
        {
            get { return _actualSiteName; }
            set { _actualSiteName = value; }
        }

        private DateTime _intentJoinDate;
        /// <summary>
        /// 学员意向加入日期
        /// </summary>
        public DateTime IntentJoinDate
        {
            get { return _intentJoinDate; }
            set { _intentJoinDate = value; }
        }

        private string _className;
        /// <summary>
        /// 班级名称
        /// </summary>
        public string ClassName
        {
            get { return _className; }
            set { _className = value; }
        }

        private string _studentStateName;
        /// <summary>
        /// 学员状态名称
        /// </summary>
        public string StudentStateName
        {
            get { return _studentStateName; }
            set { _studentStateName = value; }
        }

        private string _enrollMemberName;
        /// <summary>
        /// 报名人姓名
        /// </summary>
        public string EnrollMemberName
        {
            get { return _enrollMemberName; }
            set { _enrollMemberName = value; }
        }

        private string _enrollMemberPhoneNumber;
        /// <summary>
        /// 报名人电话（手机）
        /// </summary>
        public string EnrollMemberPhoneNumber
        {
            get { return _enrollMemberPhoneNumber; }
            set { _enrollMemberPhoneNumber = value; }
        }

        private string _enrollMember2PhoneNumber;
        /// <summary>
        /// 报名人电话2（固话）
        /// </summary>
        public string EnrollMember2PhoneNumber
        {
            get { return _enrollMember2PhoneNumber; }
            set { _enrollMember2PhoneNumber = value; }
        }

        private int _enrollMemberType;
        /// <summary>
        /// 报名人类别
        /// </summary>
        public int EnrollMemberType
        {
            get { return _enrollMemberType; }
            set { _enrollMemberType = value; }
        }

        /// <summary>
        /// 报名人类别名称
        /// </summary>
        public string EnrollMemberTypeName
        {
            // Casts EnrollMemberType to Enums.EMemberType and returns the member name, which is
            // itself the Chinese label, so 2 gives 员工. A code with no defined member, such as 7,
            // comes back as the digits "7".
            get
            {
                return ((Enums.EMemberType)this.EnrollMemberType).ToString();
            }
        }

        private int _enrollMemberFrom;
        /// <summary>
        /// 报名人来源
        /// </summary>
        public int EnrollMemberFrom
        {
            get { return _enrollMemberFrom; }
            set { _enrollMemberFrom = value; }
        }

        /// <summary>
        /// 报名人来源名称
        /// </summary>
        public string EnrollMemberFromName
        {
            get
            {
                // Works the same way with Enums.EMemberFrom: 1 gives 房产 and 2 gives 物业. An
                // undefined code such as 5 returns "5".
                return ((Enums.EMemberFrom)this.EnrollMemberFrom).ToString();
            }
        }

        private string _enrollMemberSexName;
        /// <summary>
        /// 报名人性别
        /// </summary>
        public string EnrollMemberSexName
        {
            get { return _enrollMemberSexName; }
            set { _enrollMemberSexName = value; }
        }

        private string _enrollMemberUserName;
        /// <summary>
        /// 报名人所关联的OA用户姓名
        /// </summary>
        public string EnrollMemberUserName
        {
            get { return _enrollMemberUserName; }
            set { _enrollMemberUserName = value; }
        }

        private string _enrollMemberUserDepartment;
        /// <summary>
        /// 报名人所关联的OA用户部门
        /// </summary>
        public string EnrollMemberUserDepartment
        {
            get { return _enrollMemberUserDepartment; }
            set { _enrollMemberUserDepartment = value; }
        }

        /// <summary>
        /// 报名人所关联的OA用户部门（UI）
        /// </summary>
        public string EnrollMemberUserDepartmentDisplayName
        {
            get
            {
                // Computed on every read by passing EnrollMemberUserDepartment to
                // SystemDepartment.GetUnitNameFromAncestorName. There is no setter, so change the
                // department field to change this value.
                return SystemDepartment.GetUnitNameFromAncestorName(this.EnrollMemberUserDepartment);
            }
        }

        private string _userMobilePhone;
        /// <summary>
        /// 报名人相关OA用户电话（手机）
        /// </summary>
        public string UserMobilePhone
        {
            get { return _userMobilePhone; }
            set { _userMobilePhone = value; }
        }

        private string _userOfficePhone;
        /// <summary>
        /// 报名人相关OA用户电话（办公）
        /// </summary>
        public string UserOfficePhone
        {
            get { return _userOfficePhone; }
            set { _userOfficePhone = value; }
        }

        /// <summary>
        /// DateOfBirth is a separate field from JoinMemberDateOfBirth. JoinMemberAge reads only the
        /// latter, so setting this one leaves the computed age unchanged.
        /// </summary>
        private DateTime _dateOfBirth;
        /// <summary>
        /// 生日
        /// </summary>
        public DateTime DateOfBirth
        {
            get { return _dateOfBirth; }
            set { _dateOfBirth = value; }
        }

        /// <summary>
        /// 学员性别
        /// </summary>
        public string JoinMemberSexName
        {
            get
            {
                // Maps the stored sex code to a display label: 1 gives 男 and 2 gives 女.
                if(this.JoinMemberSex == 1)
                {
                    return "男";
                }
                else if(this.JoinMemberSex == 2)
                {
                    return "女";
                }
                else
                {
                    // Every other value falls through to 未知, including the 0 of an unset field.
                    return "未知";
                }
            }
        }
        
        private string _precinctName;
        /// <summary>
        /// 项目名称
        /// </summary>
        public string PrecinctName
        {
            get { return _precinctName; }
            set { _precinctName = value; }
        }

        /// <summary>
        /// Stored only as a raw int. Unlike EnrollMemberType and EnrollMemberFrom, no property here
        /// turns this code into a name.
        /// </summary>
        private int _intentTimePeroid;
        /// <summary>
        /// 意向训练时间段
        /// </summary>
        public int IntentTimePeroid
        {
            get { return _intentTimePeroid; }
            set { _intentTimePeroid = value; }
        }

        private string _joinMemberRemark;
        /// <summary>
        /// 学员备注
        /// </summary>
        public string JoinMemberRemark
        {
            get { return _joinMemberRemark; }
            set { _joinMemberRemark = value; }
        }

        private string _enrollMemberRemark;
        /// <summary>
        /// 报名人备注
        /// </summary>
        public string EnrollMemberRemark
        {
            get { return _enrollMemberRemark; }
            set { _enrollMemberRemark = value; }
        }

        /// <summary>
        /// Unlike the numeric IDs above, the project ID is held as a string, so an unset value is
        /// null rather than 0.
        /// </summary>
        private string _precinctID;
        /// <summary>
        /// 项目ID
        /// </summary>
        public string PrecinctID
        {
            get { return _precinctID; }
            set { _precinctID = value; }
        }

        private string _lastChangeStateUser;
        /// <summary>
        /// 最后一次状态变更的用户
        /// </summary>
        public string LastChangeStateUser
        {
            get { return _lastChangeStateUser; }
            set { _lastChangeStateUser = value; }
        }

        private string _testResultName;
        /// <summary>
        /// 考试结果名称
        /// </summary>
        public string TestResultName
        {
            get { return _testResultName; }
            set { _testResultName = value; }
        }

        /// <summary>
        /// A plain stored count that the class never computes from its own data. It reads 0 until
        /// something assigns it.
        /// </summary>
        private int _joinMemberCount;
        /// <summary>
        /// 学员人数
        /// </summary>
        public int JoinMemberCount
        {
            get { return _joinMemberCount; }
            set { _joinMemberCount = value; }
        }

        /// <summary>
        /// The age range and period are free text and are never parsed. Nothing in this class
        /// checks JoinMemberAge against ClassAgeRang.
        /// </summary>
        private string _classAgeRang;
        /// <summary>
        ///  班级年龄段限制
        /// </summary>
        public string ClassAgeRang
        {
            get { return _classAgeRang; }
            set { _classAgeRang = value; }
        }

        private string _classPeriod;
        /// <summary>
        ///  班级第几期
        /// </summary>
        public string ClassPeriod
        {
            get { return _classPeriod; }
            set { _classPeriod = value; }
        }
    }
}
