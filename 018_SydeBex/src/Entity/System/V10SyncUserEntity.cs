/*
 * Carries one user record in string form: account, name, department, a status value, role and
 * managed-department IDs, a mobile number, creation and last-update times, and a user ID. Every
 * property passes straight through, so no field is parsed, trimmed or validated here.
 */
namespace SydeBex.Entity.System
{
    public class V10SyncUserEntity
    {
        /// <summary>
        /// 账号
        /// </summary>
		private string account;

        public string Account
        {
            get { return account; }
            set { account = value; }
        }
        /// <summary>
        /// 姓名
        /// </summary>
		private string userName;

        public string UserName
        {
            get { return userName; }
            set { userName = value; }
        }
        /// <summary>
        /// 部门ID
        /// </summary>
		private string departmentID;

        public string DepartmentID
        {
            get { return departmentID; }
            set { departmentID = value; }
        }
        /// <summary>
        /// 执行组织
        /// </summary>
		private string isDifficulty;

        /// <summary>
        /// IsDifficulty and UserStatus accept any string; no set of allowed values is enforced
        /// here.
        /// </summary>
        public string IsDifficulty
        {
            get { return isDifficulty; }
            set { isDifficulty = value; }
        }
        /// <summary>
        /// 用户的状态，用来表示在职、不在职等
        /// </summary>
		private string userStatus;

        public string UserStatus
        {
            get { return userStatus; }
            set { userStatus = value; }
        }
        /// <summary>
        /// 角色ID集合
        /// </summary>
		private string rolesID;

        /// <summary>
        /// RolesID and ManageDepartmentsID each hold a single string, so several IDs, if present,
        /// sit inside one value, and splitting them into separate IDs is left to the code that
        /// reads them.
        /// </summary>
        public string RolesID
        {
            get { return rolesID; }
            set { rolesID = value; }
        }
        /// <summary>
        /// 负责的部门
        /// </summary>
		private string manageDepartmentsID;

        public string ManageDepartmentsID
        {
            get { return manageDepartmentsID; }
            set { manageDepartmentsID = value; }
        }
        /// <summary>
        /// 手机
        /// </summary>
		private string mobilePhone;

        public string MobilePhone
        {
            get { return mobilePhone; }
            set { mobilePhone = value; }
        }
        /// <summary>
        /// 创建时间
        /// </summary>
		private string createTime;

        public string CreateTime
        {
            get { return createTime; }
            set { createTime = value; }
        }
        /// <summary>
        /// 最后更新时间
        /// </summary>
		private string lastUpdateDateTime;

        public string LastUpdateDateTime
        {
            get { return lastUpdateDateTime; }
            set { lastUpdateDateTime = value; }
        }
        /// <summary>
        /// 用户ID
        /// </summary>
		private string userID;

        /// <summary>
        /// UserID is a string here while UserRankE.UserID is a long, so moving a value between the
        /// two needs a parse that can fail on non-numeric text.
        /// </summary>
        public string UserID
        {
            get { return userID; }
            set { userID = value; }
        }
    }
}
