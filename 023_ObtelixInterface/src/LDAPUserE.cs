/*
 * Carries one user record as a flat set of string properties, each a direct get/set over its own
 * private field. Nothing is parsed, validated or derived: dates, flags, statuses and order numbers
 * stay whatever text the caller sets, and setting one property never updates another. An instance
 * starts empty and is filled through the setters.
 */
namespace Obtelix.Interface
{
    public class LDAPUserE
    {
        /// <summary>
        /// Every backing field is a string that defaults to null, and several field names differ
        /// from their property names, so trace a property through the field its getter reads.
        /// </summary>
        string _UserName;
        string _EMSId;
        string _FullName;
        string _EmpNo;
        /// <summary>
        /// _DeptId and _DeptName are kept apart from _NuoKeDeptId and _NuoKeDeptName, and the class
        /// keeps no link between the two pairs, so a caller that wants them to agree must set both
        /// itself.
        /// </summary>
        string _DeptId;
        string _DeptName;
        string _Email;
        string _Pwd;
        string _IdNo;
        string _IdType;
        string _Sex;
        /// <summary>
        /// All date and time fields here are strings, so their format is whatever the source
        /// supplies, and comparing them as strings orders them correctly only when they all share
        /// one fixed-width format.
        /// </summary>
        string _BirthDate;
        string _EmpType;
        /// <summary>
        /// _EmpStatus here, and _UserWorkStatus and _AccountStatus below, are three separate
        /// fields; setting one leaves the others unchanged.
        /// </summary>
        string _EmpStatus;
        string _IdmAdditionalDeptId;// IDM兼职部门ID
        string _IdmAdditionalRoleInfo;//IDM兼职职位
        string _SecurityMobileNo;//密保电话
        string _Key;// 人员KEY
        string _AppRight;// 应用授权
        string _CreateDate;// 创建时间
        string _UpdateDate; // 上次修改日期
        string _MobileNo;// 手机号码
        string _OfficePhone;// 办公电话
        string _FaxNo;// 传真号码
        string _OfficeAddr;//办公地址
        string _ZipCode;//邮政编码
        string _HomePhone;//家庭电话
        string _HomeAddr;//家庭地址
        /// <summary>
        /// _OrderNo is text like the rest, and ordinal comparison ranks "10" ahead of "9".
        /// </summary>
        string _OrderNo;//显示顺序
        string _LoseDate;//失效时间
        string _PwdExpireDate;//密码过期时间
        string _AccountStatus;//账号状态
        string _NuoKeDeptId;//HR部门ID
        string _NuoKeDeptName;//HR部门名称
        string _JobCode;// 职位编码
        string _JobName;// 职位名称
        string _EntryDate;//入职日期
        string _LeaveTime;//离职时间
        string _CreateUser;//创建人
        string _UpdateUser;//上次修改人
        string _UpdateType;//更新类型
        /// <summary>
        /// Flag fields such as this one, _TempEnableFlag, _EmailModifyFlag and _IsOldPwd are
        /// strings rather than bool, so the class accepts any value and leaves its meaning to
        /// callers.
        /// </summary>
        string _NuoKeFlag;//同步HR标识
        string _TempEnableFlag;//临时启用标识
        string _AccountOwner;//账号归属人
        string _EmailModifyFlag;//邮箱权限标识
        string _UserWorkStatus;//用户在职状态
        string _IsOldPwd;//是否原始密码
        /// <summary>
        /// _ArchType/_ArchTypeName and _DutyLevel/_DutyLevelName are code and description pairs
        /// with no lookup between them, so each half is set separately.
        /// </summary>
        string _ArchType;//人事范围
        string _ArchTypeName;//人事范围描述
        string _DutyLevel;//职务层级
        string _DutyLevelName;//职务层级描述
        /// <summary>
        /// 账号（ID）
        /// </summary>
        public string 账号
        {
            // The public name differs from its backing field _UserName.
            get { return _UserName; }
            set { _UserName = value; }
        }
        public string EMS号
        {
            get { return _EMSId; }
            set { _EMSId = value; }
        }
        public string 姓名
        {
            get { return _FullName; }
            set { _FullName = value; }
        }
        public string 员工号
        {
            get { return _EmpNo; }
            set { _EmpNo = value; }
        }
        /// <summary>
        /// 部门ID returns _DeptId only and does not fall back to HR部门ID when that field is empty or
        /// null.
        /// </summary>
        public string 部门ID
        {
            get { return _DeptId; }
            set { _DeptId = value; }
        }
        public string 部门名称
        {
            get { return _DeptName; }
            set { _DeptName = value; }
        }
        public string 邮箱
        {
            get { return _Email; }
            set { _Email = value; }
        }
        /// <summary>
        /// The value passes through unchanged in both directions, exactly like every other property
        /// here.
        /// </summary>
        public string 密码
        {
            get { return _Pwd; }
            set { _Pwd = value; }
        }
        public string 证件号码
        {
            get { return _IdNo; }
            set { _IdNo = value; }
        }
        public string 证件类型
        {
            get { return _IdType; }
            set { _IdType = value; }
        }
        public string 性别
        {
            get { return _Sex; }
            set { _Sex = value; }
        }
        public string 出生日期
        {
            get { return _BirthDate; }
            set { _BirthDate = value; }
        }
        public string 员工类别
        {
            get { return _EmpType; }
            set { _EmpType = value; }
        }
        /// <summary>
        /// 员工在职状态 and 用户在职状态 read different fields, _EmpStatus and _UserWorkStatus, so they can
        /// hold differing values at the same time.
        /// </summary>
        public string 员工在职状态
        {
            get { return _EmpStatus; }
            set { _EmpStatus = value; }
        }

        /// <summary>
        /// IDM兼职部门ID
        /// </summary>
        public string idm兼职部门
        {
            get { return _IdmAdditionalDeptId; }
            set { _IdmAdditionalDeptId = value; }
        }
        /// <summary>
        /// IDM兼职职位
        /// </summary>
        public string idm兼职职位
        {
            get { return _IdmAdditionalRoleInfo; }
            set { _IdmAdditionalRoleInfo = value; }
        }
        /// <summary>
        /// 密保手机号码
        /// </summary>
        public string 密保手机号码
        {
            get { return _SecurityMobileNo; }
            set { _SecurityMobileNo = value; }
        }
        /// <summary>
        /// 人员KEY
        /// </summary>
        public string 人员KEY
        {
            // 人员KEY is an independent string; nothing here ties it to 账号, 员工号 or EMS号.
            get { return _Key; }
            set { _Key = value; }
        }
        /// <summary>
        /// 应用授权
        /// </summary>
        public string 应用授权
        {
            // 应用授权 is a single string, so any list inside it has to be encoded and decoded outside
            // this class.
            get { return _AppRight; }
            set { _AppRight = value; }
        }
        /// <summary>
        /// 创建时间
        /// </summary>
        public string 创建时间
        {
            get { return _CreateDate; }
            set { _CreateDate = value; }
        }
        /// <summary>
        /// 上次修改日期
        /// </summary>
        public string 上次修改日期
        {
            get { return _UpdateDate; }
            set { _UpdateDate = value; }
        }
        /// <summary>
        /// 手机号码
        /// </summary>
        public string 手机号码
        {
            get { return _MobileNo; }
            set { _MobileNo = value; }
        }
        /// <summary>
        /// 办公电话
        /// </summary>
        public string 办公电话
        {
            get { return _OfficePhone; }
            set { _OfficePhone = value; }
        }
        /// <summary>
        /// 传真号码
        /// </summary>
        public string 传真号码
        {
            get { return _FaxNo; }
            set { _FaxNo = value; }
        }
        /// <summary>
        /// 办公地址
        /// </summary>
        public string 办公地址
        {
            get { return _OfficeAddr; }
            set { _OfficeAddr = value; }
        }
        /// <summary>
        /// 邮政编码
        /// </summary>
        public string 邮政编码
        {
            get { return _ZipCode; }
            set { _ZipCode = value; }
        }
        /// <summary>
        /// 家庭电话
        /// </summary>
        public string 家庭电话
        {
            get { return _HomePhone; }
            set { _HomePhone = value; }
        }
        /// <summary>
        /// 家庭地址
        /// </summary>
        public string 家庭地址
        {
            get { return _HomeAddr; }
            set { _HomeAddr = value; }
        }
        /// <summary>
        /// 显示顺序
        /// </summary>
        public string 显示顺序
        {
            // 显示顺序 maps to _OrderNo, the same field name that LDAPDeptE uses for 排序号, though the
            // two classes share no state.
            get { return _OrderNo; }
            set { _OrderNo = value; }
        }
        /// <summary>
        /// 失效时间
        /// </summary>
        public string 失效时间
        {
            // 失效时间 is backed by _LoseDate, and nothing compares it with 密码过期时间 or 账号状态.
            get { return _LoseDate; }
            set { _LoseDate = value; }
        }
        /// <summary>
        /// 密码过期时间
        /// </summary>
        public string 密码过期时间
        {
            get { return _PwdExpireDate; }
            set { _PwdExpireDate = value; }
        }
        /// <summary>
        /// 账号状态
        /// </summary>
        public string 账号状态
        {
            // 账号状态 is not computed from 失效时间, 离职时间 or 临时启用标识; it returns only what was last set.
            get { return _AccountStatus; }
            set { _AccountStatus = value; }
        }
        /// <summary>
        /// HR部门ID
        /// </summary>
        public string HR部门ID
        {
            // HR部门ID and HR部门名称 read _NuoKeDeptId and _NuoKeDeptName, so renaming the properties
            // leaves those field names as they are.
            get { return _NuoKeDeptId; }
            set { _NuoKeDeptId = value; }
        }
        /// <summary>
        /// HR部门名称
        /// </summary>
        public string HR部门名称
        {
            get { return _NuoKeDeptName; }
            set { _NuoKeDeptName = value; }
        }
        /// <summary>
        /// 职位编码
        /// </summary>
        public string 职位编码
        {
            get { return _JobCode; }
            set { _JobCode = value; }
        }
        /// <summary>
        /// 职位名称
        /// </summary>
        public string 职位名称
        {
            get { return _JobName; }
            set { _JobName = value; }
        }
        /// <summary>
        /// 入职日期
        /// </summary>
        public string 入职日期
        {
            get { return _EntryDate; }
            set { _EntryDate = value; }
        }
        /// <summary>
        /// 离职时间
        /// </summary>
        public string 离职时间
        {
            get { return _LeaveTime; }
            set { _LeaveTime = value; }
        }
        /// <summary>
        /// 创建人
        /// </summary>
        public string 创建人
        {
            get { return _CreateUser; }
            set { _CreateUser = value; }
        }
        /// <summary>
        /// 上次修改人
        /// </summary>
        public string 上次修改人
        {
            get { return _UpdateUser; }
            set { _UpdateUser = value; }
        }
        /// <summary>
        /// 更新类型
        /// </summary>
        public string 更新类型
        {
            // 更新类型 is free text, and the class defines no set of allowed values.
            get { return _UpdateType; }
            set { _UpdateType = value; }
        }
        /// <summary>
        /// 同步HR标识
        /// </summary>
        public string 同步HR标识
        {
            // 同步HR标识 reads _NuoKeFlag, and like the other flags it is not a bool, so checking it
            // means comparing strings.
            get { return _NuoKeFlag; }
            set { _NuoKeFlag = value; }
        }
        /// <summary>
        /// 临时启用标识
        /// </summary>
        public string 临时启用标识
        {
            get { return _TempEnableFlag; }
            set { _TempEnableFlag = value; }
        }
        /// <summary>
        /// 账号归属人
        /// </summary>
        public string 账号归属人
        {
            get { return _AccountOwner; }
            set { _AccountOwner = value; }
        }
        /// <summary>
        /// 邮箱权限标识
        /// </summary>
        public string 邮箱权限标识
        {
            get { return _EmailModifyFlag; }
            set { _EmailModifyFlag = value; }
        }
        /// <summary>
        /// 用户在职状态
        /// </summary>
        public string 用户在职状态
        {
            get { return _UserWorkStatus; }
            set { _UserWorkStatus = value; }
        }
        /// <summary>
        /// 是否原始密码
        /// </summary>
        public string 是否原始密码
        {
            // 是否原始密码 reads _IsOldPwd and is not updated when 密码 changes.
            get { return _IsOldPwd; }
            set { _IsOldPwd = value; }
        }
        /// <summary>
        /// 人事范围
        /// </summary>
        public string 人事范围
        {
            // 人事范围 and 人事范围描述 are stored separately, and setting the code does not fill in the
            // description.
            get { return _ArchType; }
            set { _ArchType = value; }
        }
        /// <summary>
        /// 人事范围描述
        /// </summary>
        public string 人事范围描述
        {
            get { return _ArchTypeName; }
            set { _ArchTypeName = value; }
        }
        /// <summary>
        /// 职务层级
        /// </summary>
        public string 职务层级
        {
            // 职务层级 does not drive 职务层级描述 either, so the caller must set both.
            get { return _DutyLevel; }
            set { _DutyLevel = value; }
        }
        /// <summary>
        /// 职务层级描述
        /// </summary>
        public string 职务层级描述
        {
            get { return _DutyLevelName; }
            set { _DutyLevelName = value; }
        }

        /// <summary>
        /// The empty constructor leaves all fields null, so reading a property that was never set
        /// returns null rather than an empty string.
        /// </summary>
        public LDAPUserE()
        {
        }
    }
}
