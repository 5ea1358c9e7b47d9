/*
 * Models one user as a large set of read-write properties over private fields, inheriting from
 * NSEntityBase. No member computes, validates or links values, so each one holds exactly what its
 * last setter stored. Coded values sit beside separate display-name strings (Sex and SexName,
 * EduLevel and EduLevelName, Blood and BloodName, UserType and NameForUserType), and nothing here
 * keeps each pair in step. Profile, contact, organisation and workflow values all live on the same
 * object, so callers fill only the parts they need and the rest keep their type defaults.
 */
using System;
using COSystemLib.Base;
using COSystemLib.Common;
using static SydeBex.Common;

namespace SydeBex.Entity.System
{
    /// <summary>
    /// 用户表，放筐云系统中所有经过身份验证允许与云系统产生交互的用户
    /// </summary>
    public class UserE : NSEntityBase
    {
        #region Model
        /// <summary>
        /// These are two distinct fields whose names differ only in letter case. UserId and UserID
        /// read and write them independently, so setting one leaves the other at 0.
        /// </summary>
        private long _userId;
        private long _userID;
        private string _userName;
        private string _account;
        /// <summary>
        /// The department, ancestor and owner company ids are strings, while the user ids are
        /// longs, so they cannot be compared with the long ids without a conversion.
        /// </summary>
        private string _departmentID;
        private string _departmentName;
        private string _ancestorID;
        private string _ancestorName;
        private string _mobilePhone;
        /// <summary>
        /// The status is stored as text, so the codes listed on UserStatus must be compared as
        /// strings such as "2", not as integers.
        /// </summary>
        private string _userStatus;
        /// <summary>
        /// Sex and UpdateType are ints whose unset value 0 matches a documented code (unknown sex,
        /// and password not updated). An unset object therefore cannot be told apart from one
        /// explicitly set to 0.
        /// </summary>
        private int _sex;
        private int _updateType;
        /// <summary>
        /// ParamValue is a free-form string that nothing in this class parses or checks.
        /// </summary>
        private string _paramValue;
        /// <summary>
        /// One statement declares eight string fields, and each backs its own property further
        /// down.
        /// </summary>
        private string _homePhone, _officePhone, _companyPhone, _mobileCutty, _certificateName, _sexName, _postName, _businessName;
        /// <summary>
        /// This is a DateTime value, so a user who was never given a login time reads
        /// DateTime.MinValue, not null.
        /// </summary>
        private DateTime _lastLoginTime;
        /// <summary>
        /// PhotoUrl, NewPhotoUrl and HeadPicUrl are three independent strings, and NewPhotoID is
        /// not derived from or checked against NewPhotoUrl.
        /// </summary>
        private string _photoUrl;
        private string _newPhotoUrl;
        private long _newPhotoID;
        private string _email;
        /// <summary>
        /// Birthday, Workdate and JoinWorkDate are strings, so no date format is parsed or
        /// enforced.
        /// </summary>
        private string _birthday;
        private string _workdate, _joinWorkDate, _qq, _wechat;
        /// <summary>
        /// Two int fields are declared in one statement, and their display names are held apart in
        /// EduLevelName and BloodName.
        /// </summary>
        private int _eduLevel, _blood;
        private string _eduLevelName;
        private string _bloodName;
        private string _headPicUrl;
        private int _userType;
        private string _nameForUserType;
        /// <summary>
        /// This is stored as a long count that nothing here updates, so it stays at whatever the
        /// caller assigned.
        /// </summary>
        private long _processingCount;
        /// <summary>
        /// FlowID, CurrStepID, ActionID and IsGetCurrStepUser are carried as plain numbers, with no
        /// link between them inside this class.
        /// </summary>
        private long _flowID;
        private int _currStepID;
        private int _actionID;
        /// <summary>
        /// PrecinctID and HouseID are longs that read 0 when unset.
        /// </summary>
        private long _precinctID;
        private long _houseID;
        private int _isGetCurrStepUser;
        private int _isHidePhone;
        /// <summary>
        /// BusinessLevelName and BusinessName are two unrelated strings in this class.
        /// </summary>
        private string _businessLevelName;
        private string _asign;
        private string _ownerCompanyID;
        /// <summary>
        /// OwnerCompanyID and OwnerCompanyName are set independently, and the name is not looked up
        /// from the id.
        /// </summary>
        private string _ownerCompanyName;
        private string _roleNames;
        private string _tel;
        private string _homeAddress;
        private string _postTitle;

        public long UserId
        {
            set { _userId = value; }
            get { return _userId; }
        }
        /// <summary>
        /// 用户ID
        /// </summary>
        public long UserID
        {
            set { _userID = value; }
            get { return _userID; }
        }
        /// <summary>
        /// 用户名称
        /// </summary>
        public string UserName
        {
            set { _userName = value; }
            get { return _userName; }
        }
        /// <summary>
        /// 用户登录账号
        /// </summary>
        public string Account
        {
            // Account is a separate string from UserName and UserID, and nothing here ties the
            // three together.
            set { _account = value; }
            get { return _account; }
        }
        /// <summary>
        /// 用户所属部门ID
        /// </summary>
        public string DepartmentID
        {
            // This is a string id, so both an empty string and null are possible values, and they
            // differ from each other.
            set { _departmentID = value; }
            get { return _departmentID; }
        }
        /// <summary>
        /// 用户所属部门名称
        /// </summary>
        public string DepartmentName
        {
            set { _departmentName = value; }
            get { return _departmentName; }
        }
        /// <summary>
        /// 用户所属公司祖训
        /// </summary>
        public string AncestorID
        {
            set { _ancestorID = value; }
            get { return _ancestorID; }
        }
        /// <summary>
        /// AncestorName is paired with AncestorID by name only, and neither setter updates the
        /// other.
        /// </summary>
        public string AncestorName
        {
            set { _ancestorName = value; }
            get { return _ancestorName; }
        }
        /// <summary>
        /// 用户手机号码
        /// </summary>
        public string MobilePhone
        {
            set { _mobilePhone = value; }
            get { return _mobilePhone; }
        }
        /// <summary>
        /// 用户状态，1：启用；2，禁用；3：停用；4：未开启；5：用户已删除
        /// </summary>
        public string UserStatus
        {
            // Any string is accepted here, including null or codes outside 1 to 5.
            set { _userStatus = value; }
            get { return _userStatus; }
        }
        /// <summary>
        /// 0:未知，1,男，2，女
        /// </summary>
        public int Sex
        {
            // Values other than 0, 1 and 2 are stored as given.
            set { _sex = value; }
            get { return _sex; }
        }
        /// <summary>
        /// 用户是否已经更新了初始密码，0，未更新，1，已更新
        /// </summary>
        public int UpdateType
        {
            // Any int is accepted, and the 0 and 1 meanings above are not checked.
            set { _updateType = value; }
            get { return _updateType; }
        }
        /// <summary>
        /// 权限值
        /// </summary>
        public string ParamValue
        {
            set { _paramValue = value; }
            get { return _paramValue; }
        }
        /// <summary>
        /// 住宅电话
        /// </summary>
        public string HomePhone
        {
            set { _homePhone = value; }
            get { return _homePhone; }
        }
        /// <summary>
        /// 办公电话
        /// </summary>
        public string OfficePhone
        {
            set { _officePhone = value; }
            get { return _officePhone; }
        }
        /// <summary>
        /// 公司电话
        /// </summary>
        public string CompanyPhone
        {
            set { _companyPhone = value; }
            get { return _companyPhone; }
        }
        /// <summary>
        /// 小号
        /// </summary>
        public string MobileCutty
        {
            // MobileCutty is stored apart from MobilePhone, and neither is checked for format or
            // length.
            set { _mobileCutty = value; }
            get { return _mobileCutty; }
        }
        /// <summary>
        /// 证件号
        /// </summary>
        public string CertificateName
        {
            // CertificateName holds whatever text is assigned, with no check on its length or
            // format.
            set { _certificateName = value; }
            get { return _certificateName; }
        }
        /// <summary>
        /// 性别名称
        /// </summary>
        public string SexName
        {
            set { _sexName = value; }
            get { return _sexName; }
        }
        /// <summary>
        /// 岗位名称
        /// </summary>
        public string PostName
        {
            set { _postName = value; }
            get { return _postName; }
        }
        public string BusinessName
        {
            set { _businessName = value; }
            get { return _businessName; }
        }
        public DateTime LastLoginTime
        {
            set { _lastLoginTime = value; }
            get { return _lastLoginTime; }
        }
        public string PhotoUrl
        {
            set { _photoUrl = value; }
            get { return _photoUrl; }
        }
        /// <summary>
        /// 新的照片路径
        /// </summary>
        public string NewPhotoUrl
        {
            set { _newPhotoUrl = value; }
            get { return _newPhotoUrl; }
        }
        /// <summary>
        /// 照片ID
        /// </summary>
        public long NewPhotoID
        {
            set { _newPhotoID = value; }
            get { return _newPhotoID; }
        }
        /// <summary>
        /// 邮箱
        /// </summary>
        public string Email
        {
            set { _email = value; }
            get { return _email; }
        }
        /// <summary>
        /// 生日
        /// </summary>
        public string Birthday
        {
            set { _birthday = value; }
            get { return _birthday; }
        }
        /// <summary>
        /// 入职时间
        /// </summary>
        public string Workdate
        {
            set { _workdate = value; }
            get { return _workdate; }
        }
        /// <summary>
        /// 参加工作时间
        /// </summary>
        public string JoinWorkDate
        {
            set { _joinWorkDate = value; }
            get { return _joinWorkDate; }
        }
        /// <summary>
        /// QQ
        /// </summary>
        public string QQ
        {
            set { _qq = value; }
            // QQ and Wechat are free-text strings with no format check.
            get { return _qq; }
        }
        /// <summary>
        /// 微信
        /// </summary>
        public string Wechat
        {
            set { _wechat = value; }
            get { return _wechat; }
        }
        /// <summary>
        /// 学历
        /// </summary>
        public int EduLevel
        {
            set { _eduLevel = value; }
            get { return _eduLevel; }
        }
        /// <summary>
        /// 血型
        /// </summary>
        public int Blood
        {
            set { _blood = value; }
            get { return _blood; }
        }
        /// <summary>
        /// 学历名称
        /// </summary>
        public string EduLevelName
        {
            set { _eduLevelName = value; }
            get { return _eduLevelName; }
        }
        /// <summary>
        /// 血型名称
        /// </summary>
        public string BloodName
        {
            set { _bloodName = value; }
            get { return _bloodName; }
        }
        /// <summary>
        /// 头像
        /// </summary>
        public string HeadPicUrl
        {
            set { _headPicUrl = value; }
            get { return _headPicUrl; }
        }
        /// <summary>
        /// 用户类型，1,平台审核系统操作类型2,平台后台操作类型,3资产公司后台操作类型,4项目公司内部操作类型
        /// </summary>
        public int UserType
        {
            // Any int is accepted, and values outside 1 to 4 are stored as given.
            set { _userType = value; }
            get { return _userType; }
        }
        /// <summary>
        /// UserType名称
        /// </summary>
        public string NameForUserType
        {
            set { _nameForUserType = value; }
            get { return _nameForUserType; }
        }
        /// <summary>
        /// 待办数量
        /// </summary>
        public long ProcessingCount
        {
            set { _processingCount = value; }
            get { return _processingCount; }
        }
        /// <summary>
        /// 流程ID
        /// </summary>
        public long FlowID
        {
            set { _flowID = value; }
            get { return _flowID; }
        }
        /// <summary>
        /// 当前步骤ID
        /// </summary>
        public int CurrStepID
        {
            set { _currStepID = value; }
            get { return _currStepID; }
        }
        /// <summary>
        /// 当前动作ID
        /// </summary>
        public int ActionID
        {
            set { _actionID = value; }
            get { return _actionID; }
        }
        public long PrecinctID
        {
            set { _precinctID = value; }
            get { return _precinctID; }
        }
        public long HouseID
        {
            set { _houseID = value; }
            get { return _houseID; }
        }
        public int IsGetCurrStepUser
        {
            set { _isGetCurrStepUser = value; }
            get { return _isGetCurrStepUser; }
        }
        /// <summary>
        /// 手机号码是否隐藏1是0否
        /// </summary>
        public int IsHidePhone
        {
            // This reads 0 (not hidden, per the note) when unset. It only stores the flag, and
            // MobilePhone returns its value whatever this holds.
            set { _isHidePhone = value; }
            get { return _isHidePhone; }
        }
        public string BusinessLevelName
        {
            set { _businessLevelName = value; }
            get { return _businessLevelName; }
        }
        /// <summary>
        /// Y是包含，N是不包含
        /// </summary>
        public string Asign
        {
            // Any string is stored here, including lower-case or empty values besides Y and N.
            set { _asign = value; }
            get { return _asign; }
        }
        public string OwnerCompanyID
        {
            set { _ownerCompanyID = value; }
            get { return _ownerCompanyID; }
        }
        public string OwnerCompanyName
        {
            set { _ownerCompanyName = value; }
            get { return _ownerCompanyName; }
        }
        /// <summary>
        /// 角色名
        /// </summary>
        public string RoleNames
        {
            // RoleNames is a single string, and any list of roles it carries is not split or
            // parsed here.
            set { _roleNames = value; }
            get { return _roleNames; }
        }
        /// <summary>
        /// 座机
        /// </summary>
        public string Tel
        {
            // Tel is held separately from HomePhone, OfficePhone, CompanyPhone and MobilePhone.
            set { _tel = value; }
            get { return _tel; }
        }
        /// <summary>
        /// 家庭住址
        /// </summary>
        public string HomeAddress
        {
            set { _homeAddress = value; }
            get { return _homeAddress; }
        }
        /// <summary>
        /// 岗位职称
        /// </summary>
        public string PostTitle
        {
            // PostTitle is kept separate from PostName, and setting one does not fill the other.
            set { _postTitle = value; }
            get { return _postTitle; }
        }

        #endregion
    }
}
