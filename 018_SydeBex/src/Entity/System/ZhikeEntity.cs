/*
 * Defines the data shapes for syncing organisation data. ZhikeReqEntity filters a paged request by
 * account, department, parent department, role and last update time. The result shapes are
 * departments, which link into a tree through FatherDepartmentID, users, who point to departments
 * and roles through ID lists, and roles. Every ID and flag is a string, and only the paging fields
 * are numbers.
 */
namespace SydeBex.Entity.System
{
    /// <summary>
    /// 中科同步请求实体
    /// </summary>
    public class ZhikeReqEntity
    {
        /// <summary>
        /// 账号（工号）
        /// </summary>
        private string _Account;
        public string Account
        {
            get { return _Account; }
            set { _Account = value; }
        }
        /// <summary>
        /// 部门ID（为-1时表示地产配置）
        /// </summary>
        private string _DepartmentID;
        /// <summary>
        /// The -1 marker is text here, so it has to be compared as the string "-1" rather than as a
        /// number.
        /// </summary>
        public string DepartmentID
        {
            get { return _DepartmentID; }
            set { _DepartmentID = value; }
        }
        /// <summary>
        /// 上级部门ID（为-1时表示地产配置）
        /// </summary>
        private string _FatherDepartmentID;
        /// <summary>
        /// The parent department filter uses the same "-1" text marker as DepartmentID.
        /// </summary>
        public string FatherDepartmentID
        {
            get { return _FatherDepartmentID; }
            set { _FatherDepartmentID = value; }
        }
        /// <summary>
        /// 角色ID
        /// </summary>
        private string _RoleID;
        public string RoleID
        {
            get { return _RoleID; }
            set { _RoleID = value; }
        }
        /// <summary>
        /// 数据最后更新时间
        /// </summary>
        private string _LastUpdateTime;
        /// <summary>
        /// The update time is a string, so any incremental filtering depends on the format the
        /// caller uses.
        /// </summary>
        public string LastUpdateTime
        {
            get { return _LastUpdateTime; }
            set { _LastUpdateTime = value; }
        }
        /// <summary>
        /// 当前页
        /// </summary>
        private int _Page;
        /// <summary>
        /// Page and PageSize both default to 0 when unset; nothing here enforces a minimum or
        /// computes an offset.
        /// </summary>
        public int Page
        {
            get { return _Page; }
            set { _Page = value; }
        }
        /// <summary>
        /// 页面显示的记录数
        /// </summary>
        private int _PageSize;
        public int PageSize
        {
            get { return _PageSize; }
            set { _PageSize = value; }
        }
    }

   /// <summary>
   /// 部门实体
   /// </summary>
    public class ZhikeDepEntity
    {
        /// <summary>
        /// 部门ID
        /// </summary>
        private string _DepartmentID;
        public string DepartmentID
        {
            get { return _DepartmentID; }
            set { _DepartmentID = value; }
        }
        /// <summary>
        /// 部门名称
        /// </summary>
        private string _DepartmentName;
        public string DepartmentName
        {
            get { return _DepartmentName; }
            set { _DepartmentName = value; }
        }
        /// <summary>
        /// 上级部门ID
        /// </summary>
        private string _FatherDepartmentID;
        /// <summary>
        /// A department's parent is named by another department's DepartmentID, which lets the
        /// records be built into a tree.
        /// </summary>
        public string FatherDepartmentID
        {
            get { return _FatherDepartmentID; }
            set { _FatherDepartmentID = value; }
        }
        /// <summary>
        /// 部门类型
        /// </summary>
        private string _depType;
        public string depType
        {
           get { return _depType; }
            set { _depType = value; }
        }
        /// <summary>
        /// 项目ID
        /// </summary>
        private string _HouseID;
        /// <summary>
        /// Each department carries a project ID and project name, both as text.
        /// </summary>
        public string HouseID
        {
            get { return _HouseID; }
            set { _HouseID = value; }
        }
        /// <summary>
        /// 项目名称
        /// </summary>
        private string _HouseName;
        public string HouseName
        {
            get { return _HouseName; }
            set { _HouseName = value; }
        }
        /// <summary>
        /// 创建时间
        /// </summary>
        private string _CreateTime;
        public string CreateTime
        {
            get { return _CreateTime; }
            set { _CreateTime = value; }
        }
        /// <summary>
        /// 排序号
        /// </summary>
        private string _OrderId;
        /// <summary>
        /// The sort number is a string, so sorting it as text would put "10" before "9".
        /// </summary>
        public string OrderId
        {
            get { return _OrderId; }
            set { _OrderId = value; }
        }

    }

   /// <summary>
   /// 用户实体
   /// </summary>
    public class ZhikeUserEntity
    {
        /// <summary>
        /// 账号（工号）
        /// </summary>
        private string _Account;
        public string Account
        {
            get { return _Account; }
            set { _Account = value; }
        }
        /// <summary>
        /// 姓名
        /// </summary>
        private string _UserName;
        public string UserName
        {
            get { return _UserName; }
            set { _UserName = value; }
        }
        /// <summary>
        /// 部门ID（为-1时表示地产配置）
        /// </summary>
        private string _DepartmentID;
        /// <summary>
        /// A user's department uses the same "-1" text marker that appears in the request.
        /// </summary>
        public string DepartmentID
        {
            get { return _DepartmentID; }
            set { _DepartmentID = value; }
        }
        /// <summary>
        /// 是否难管理(1：难管理，0：非难管理)
        /// </summary>
        private string _IsDifficulty;
        /// <summary>
        /// The flag is the text "1" or "0", not a bool, so checks must compare strings.
        /// </summary>
        public string IsDifficulty
        {
            get { return _IsDifficulty; }
            set { _IsDifficulty = value; }
        }
        /// <summary>
        /// 用户状态(0:正常，1：停用)
        /// </summary>
        private string _UserStatus;
        /// <summary>
        /// The status codes run the opposite way to IsDifficulty: "0" means active and "1" means
        /// disabled.
        /// </summary>
        public string UserStatus
        {
            get { return _UserStatus; }
            set { _UserStatus = value; }
        }
        /// <summary>
        /// 角色ID(多个角色时使用，隔开)
        /// </summary>
        private string _RolesID;
        /// <summary>
        /// Several roles are joined into one delimited string, and each part is meant to match a
        /// ZhikeRoleEntity RoleID.
        /// </summary>
        public string RolesID
        {
            get { return _RolesID; }
            set { _RolesID = value; }
        }
        /// <summary>
        /// 管辖部门ID(多个部门时使用，隔开)
        /// </summary>
        private string _ManageDepartmentsID;
        /// <summary>
        /// The departments a user manages are a delimited list of DepartmentID values, separate
        /// from the user's own DepartmentID.
        /// </summary>
        public string ManageDepartmentsID
        {
            get { return _ManageDepartmentsID; }
            set { _ManageDepartmentsID = value; }
        }
    }

    /// <summary>
    /// 角色实体
    /// </summary>
    public class ZhikeRoleEntity
    {
        /// <summary>
        /// 角色ID
        /// </summary>
        private string _RoleID;
        /// <summary>
        /// A role is identified by text, matching the values listed in a user's RolesID.
        /// </summary>
        public string RoleID
        {
            get { return _RoleID; }
            set { _RoleID = value; }
        }
        /// <summary>
        /// 角色名称
        /// </summary>
        private string _RoleName;
        public string RoleName
        {
            get { return _RoleName; }
            set { _RoleName = value; }
        }
        /// <summary>
        /// 角色描述
        /// </summary>
        private string _Description;
        public string Description
        {
            get { return _Description; }
            set { _Description = value; }
        }


    }
}
