/*
 * Holds one enrollment record for a training activity: the applicant's name, type, source, sex,
 * contact numbers, department, residence, intended join date, time period and up to two intended
 * sites. It also holds creator and updater data, an audit flag and a list of accompanying
 * relatives and friends as JoinMemberEntity objects. Every property except one reads and writes
 * its own private field with no checks. Unset values keep the C# defaults: null strings and list,
 * 0 numbers, false, and DateTime.MinValue. CreateDepartmentDisplayName has no field and is
 * recomputed from CreateDepartmentAncestorName on every read, so that property must be set before
 * the display name is useful.
 */
using System;
using System.Collections.Generic;
using COSystemLib.Base;

namespace ObteLix.TrainActivity.Entity
{
    /// <summary>
    /// 实体类 。(属性说明自动提取数据库字段的描述信息)
    /// </summary>
    public class EnrollMemberEntity : NSEntityBase
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public EnrollMemberEntity()
        {
        }

        /// <summary>
        /// 报名者姓名
        /// </summary>
        public string MemberName
        {
            get { return _MemberName; }
            set { _MemberName = value; }
        }
        /// <summary>
        /// The name is stored exactly as assigned, with no trimming or length check, and is null
        /// until a caller sets it.
        /// </summary>
        private string _MemberName;

        /// <summary>
        /// 市民类别
        /// </summary>
        public int MemberType
        {
            get { return _MemberType; }
            set { _MemberType = value; }
        }
        /// <summary>
        /// MemberType, MemberFrom and MemberSex are plain int codes with no range check. An unset
        /// value reads as 0, so code that decodes them cannot tell "not set" apart from a code of
        /// 0.
        /// </summary>
        private int _MemberType;

        /// <summary>
        /// 学员来源
        /// </summary>
        public int MemberFrom
        {
            get { return _MemberFrom; }
            set { _MemberFrom = value; }
        }
        private int _MemberFrom;

        /// <summary>
        /// 性别
        /// </summary>
        public int MemberSex
        {
            get { return _MemberSex; }
            set { _MemberSex = value; }
        }
        private int _MemberSex;

        /// <summary>
        /// 部门ID
        /// </summary>
        public string DepartmentID
        {
            get { return _DepartmentID; }
            set { _DepartmentID = value; }
        }
        /// <summary>
        /// DepartmentID is a string, unlike the long IDs used for province, city, sites and
        /// precinct, so any comparison against it has to be a string comparison.
        /// </summary>
        private string _DepartmentID;

        /// <summary>
        /// 部门名称
        /// </summary>
        public string DepartmentName
        {
            get { return _DepartmentName; }
            set { _DepartmentName = value; }
        }
        private string _DepartmentName;

        /// <summary>
        /// 电话号码
        /// </summary>
        public string PhoneNumber
        {
            get { return _PhoneNumber; }
            set { _PhoneNumber = value; }
        }
        /// <summary>
        /// PhoneNumber and the auxiliary Phone2Number are separate strings; neither is checked for
        /// format, and either may be null.
        /// </summary>
        private string _PhoneNumber;

        /// <summary>
        /// 居住省份
        /// </summary>
        public long LiveProvinceID
        {
            get { return _LiveProvinceID; }
            set { _LiveProvinceID = value; }
        }
        /// <summary>
        /// LiveProvinceID and LiveCityID are independent longs. Nothing here checks that the city
        /// lies in the province, and 0 stands for unset.
        /// </summary>
        private long _LiveProvinceID;

        /// <summary>
        /// 居住城市
        /// </summary>
        public long LiveCityID
        {
            get { return _LiveCityID; }
            set { _LiveCityID = value; }
        }
        private long _LiveCityID;

        /// <summary>
        /// 居住地居住备注
        /// </summary>
        public string LiveRemark
        {
            get { return _LiveRemark; }
            set { _LiveRemark = value; }
        }
        private string _LiveRemark;

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark
        {
            get { return _Remark; }
            set { _Remark = value; }
        }
        private string _Remark;

        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime CreateDateTime
        {
            get { return _CreateDateTime; }
            set { _CreateDateTime = value; }
        }
        /// <summary>
        /// DateTime is a value type, so an entity that was never given a creation time reports
        /// DateTime.MinValue rather than null.
        /// </summary>
        private DateTime _CreateDateTime;

        /// <summary>
        /// 创建人
        /// </summary>
        public long CreateUserID
        {
            get { return _CreateUserID; }
            set { _CreateUserID = value; }
        }
        /// <summary>
        /// CreateUserID and CreateUserName are separate copies; changing one does not update the
        /// other.
        /// </summary>
        private long _CreateUserID;

        /// <summary>
        /// 创建人姓名
        /// </summary>
        public string CreateUserName
        {
            get { return _CreateUserName; }
            set { _CreateUserName = value; }
        }
        private string _CreateUserName;

        /// <summary>
        /// 更新时间
        /// </summary>
        public DateTime UpdateDateTime
        {
            get { return _UpdateDateTime; }
            set { _UpdateDateTime = value; }
        }
        /// <summary>
        /// The update time, ID and name stay at MinValue, 0 and null until a caller assigns them,
        /// because nothing in this class stamps them.
        /// </summary>
        private DateTime _UpdateDateTime;

        /// <summary>
        /// 更新人
        /// </summary>
        public long UpdateUserID
        {
            get { return _UpdateUserID; }
            set { _UpdateUserID = value; }
        }
        private long _UpdateUserID;

        /// <summary>
        /// 更新人姓名
        /// </summary>
        public string UpdateUserName
        {
            get { return _UpdateUserName; }
            set { _UpdateUserName = value; }
        }
        private string _UpdateUserName;

        /// <summary>
        /// 期望参训时间
        /// </summary>
        public System.DateTime IntentJoinDate
        {
            get
            {
                return this._IntentJoinDate;
            }
            set
            {
                this._IntentJoinDate = value;
            }
        }
        /// <summary>
        /// IntentJoinDate holds only a DateTime; free text about the date goes in
        /// IntentJoinDateRemark, and the two are never checked against each other.
        /// </summary>
        private System.DateTime _IntentJoinDate;

        /// <summary>
        /// 活动ID
        /// </summary>
        public long ActivityID
        {
            get
            {
                return this._ActivityID;
            }
            set
            {
                this._ActivityID = value;
            }
        }
        /// <summary>
        /// ActivityID and ActivityName are stored side by side and are not kept in sync.
        /// </summary>
        private long _ActivityID;

        /// <summary>
        /// 活动名称
        /// </summary>
        public string ActivityName
        {
            get
            {
                return this._ActivityName;
            }
            set
            {
                this._ActivityName = value;
            }
        }
        private string _ActivityName;

        /// <summary>
        /// 期望参训时间的备注
        /// </summary>
        public string IntentJoinDateRemark
        {
            get
            {
                return this._IntentJoinDateRemark;
            }
            set
            {
                this._IntentJoinDateRemark = value;
            }
        }
        private string _IntentJoinDateRemark;

        /// <summary>
        /// 期望参训校区
        /// </summary>
        public long IntentSiteID
        {
            get
            {
                return this._IntentSiteID;
            }
            set
            {
                this._IntentSiteID = value;
            }
        }
        /// <summary>
        /// IntentSiteID and IntentSiteName are set separately. A caller that changes the ID must
        /// also set the name, or the two will disagree.
        /// </summary>
        private long _IntentSiteID;

        /// <summary>
        /// 期望参训校区
        /// </summary>
        public string IntentSiteName
        {
            get
            {
                return this._IntentSiteName;
            }
            set
            {
                this._IntentSiteName = value;
            }
        }
        private string _IntentSiteName;

        /// <summary>
        /// 辅助电话
        /// </summary>
        public string Phone2Number
        {
            get
            {
                return this._Phone2Number;
            }
            set
            {
                this._Phone2Number = value;
            }
        }
        private string _Phone2Number;

        /// <summary>
        /// 市民居住区
        /// </summary>
        public long PrecinctID
        {
            get
            {
                return this._PrecinctID;
            }
            set
            {
                this._PrecinctID = value;
            }
        }
        /// <summary>
        /// PrecinctID and PrecinctName follow the same ID-plus-name pattern, and 0 means no
        /// precinct was set.
        /// </summary>
        private long _PrecinctID;

        /// <summary>
        /// 第二个期望参训校区
        /// </summary>
        public long SecondIntentSiteID
        {
            get
            {
                return this._SecondIntentSiteID;
            }
            set
            {
                this._SecondIntentSiteID = value;
            }
        }
        /// <summary>
        /// The second intended site uses the same ID-plus-name pairing. Nothing stops it from being
        /// equal to IntentSiteID or being set while the first site is 0.
        /// </summary>
        private long _SecondIntentSiteID;

        /// <summary>
        /// 第二个期望参训校区
        /// </summary>
        public string SecondIntentSiteName
        {
            get
            {
                return this._SecondIntentSiteName;
            }
            set
            {
                this._SecondIntentSiteName = value;
            }
        }
        private string _SecondIntentSiteName;

        /// <summary>
        /// 居住区名称
        /// </summary>     
        public string PrecinctName
        {
            get
            {
                return this._PrecinctName;
            }
            set
            {
                this._PrecinctName = value;
            }
        }
        private string _PrecinctName;

        /// <summary>
        /// 创建用户所属部门ID
        /// </summary>
        public string CreateDepartmentID
        {
            get
            {
                return this._CreateDepartmentID;
            }
            set
            {
                this._CreateDepartmentID = value;
            }
        }
        /// <summary>
        /// The creator's department ID is a string, like DepartmentID, and is independent of the
        /// applicant's own department.
        /// </summary>
        private string _CreateDepartmentID;

        /// <summary>
        /// 创建用户所属部门祖先名称
        /// </summary>
        public string CreateDepartmentAncestorName
        {
            get
            {
                return this._CreateDepartmentAncestorName;
            }
            set
            {
                this._CreateDepartmentAncestorName = value;
            }
        }
        /// <summary>
        /// This value is the sole input to CreateDepartmentDisplayName below. What that property
        /// returns for null or empty input depends entirely on GetUnitNameFromAncestorName.
        /// </summary>
        private string _CreateDepartmentAncestorName;

        /// <summary>
        /// 创建用户所属机构
        /// </summary>
        public string CreateDepartmentDisplayName
        {
            get
            {
                // The property is read-only and not cached. Each read calls
                // SystemDepartment.GetUnitNameFromAncestorName with the current ancestor name, so
                // reading it in a loop repeats the call, and the result changes as soon as
                // CreateDepartmentAncestorName is reassigned.
                return COSystemLib.Ado.SystemDepartment.GetUnitNameFromAncestorName(this.CreateDepartmentAncestorName);
            }
        }

        /// <summary>
        /// 电话
        /// </summary>     
        public string CreateUserMobilePhone
        {
            get
            {
                return this._CreateUserMobilePhone;
            }
            set
            {
                this._CreateUserMobilePhone = value;
            }
        }
        /// <summary>
        /// The creator's mobile and office phone numbers are two independent strings with no format
        /// check.
        /// </summary>
        private string _CreateUserMobilePhone;

        /// <summary>
        /// 联系电话
        /// </summary>     
        public string CreateUserOfficePhone
        {
            get
            {
                return this._CreateUserOfficePhone;
            }
            set
            {
                this._CreateUserOfficePhone = value;
            }
        }
        private string _CreateUserOfficePhone;

        /// <summary>
        /// 期望参训时间段,上午/下午
        /// </summary>
        public int IntentTimePeroid
        {
            get
            {
                return this._IntentTimePeroid;
            }
            set
            {
                this._IntentTimePeroid = value;
            }
        }
        /// <summary>
        /// IntentTimePeroid is an int code with no range check. JoinMemberEntity has a property
        /// with the same name and type, but nothing here copies this value into the relatives.
        /// </summary>
        private int _IntentTimePeroid;
        
        /// <summary>
        /// 亲友信息列表
        /// </summary>
        public List<JoinMemberEntity> JoinMemberList
        {
            get
            {
                return this._JoinMemberList;
            }
            set
            {
                this._JoinMemberList = value;
            }
        }
        /// <summary>
        /// This is null until assigned, because the constructor does not create a list, so callers
        /// must check for null before iterating or adding. The setter stores the reference itself,
        /// so the entity and the caller share one list, and changes made through either are visible
        /// to both.
        /// </summary>
        private List<JoinMemberEntity> _JoinMemberList;

        /// <summary>
        /// 是否已审核
        /// </summary>
        public bool IsAudit
        {
            get
            {
                return this._IsAudit;
            }
            set
            {
                this._IsAudit = value;
            }
        }
        /// <summary>
        /// IsAudit is false by default, so a freshly built entity reads as not audited.
        /// </summary>
        private bool _IsAudit;

        /// <summary>
        /// 学员ID
        /// </summary>
        public long Activity2EnrollMemberID
        {
            get
            {
                return this._Activity2EnrollMemberID;
            }
            set
            {
                this._Activity2EnrollMemberID = value;
            }
        }
        /// <summary>
        /// Activity2EnrollMemberID defaults to 0, which cannot be told apart from an ID that was
        /// never assigned.
        /// </summary>
        private long _Activity2EnrollMemberID;
    }
}
