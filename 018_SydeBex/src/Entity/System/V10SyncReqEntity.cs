/*
 * Bundles the filter and paging values of one sync request: an account, a department and a parent
 * department, a role, a last-update time kept as a string, and a page number with a page size.
 */
namespace SydeBex.Entity.System
{
    public class V10SyncReqEntity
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
        /// 部门ID
        /// </summary>
        private string departmentID;

        public string DepartmentID
        {
            get { return departmentID; }
            set { departmentID = value; }
        }
        /// <summary>
        /// 父部门ID
        /// </summary>
        private string fatherDepartmentID;

        public string FatherDepartmentID
        {
            get { return fatherDepartmentID; }
            set { fatherDepartmentID = value; }
        }
        /// <summary>
        /// 角色ID
        /// </summary>
        private string roleID;

        public string RoleID
        {
            get { return roleID; }
            set { roleID = value; }
        }
        /// <summary>
        /// 最后更新时间
        /// </summary>
        private string lastUpdateTime;

        /// <summary>
        /// LastUpdateTime is kept as text, so its format is whatever the caller wrote; nothing here
        /// parses or compares it.
        /// </summary>
        public string LastUpdateTime
        {
            get { return lastUpdateTime; }
            set { lastUpdateTime = value; }
        }
        /// <summary>
        /// 分页
        /// </summary>
        private int page;

        /// <summary>
        /// Page and PageSize start at 0 and accept any int, negatives included, because the setters
        /// store the value unchecked.
        /// </summary>
        public int Page
        {
            get { return page; }
            set { page = value; }
        }

        /// <summary>
        /// 分页数
        /// </summary>
        private int pageSize;

        public int PageSize
        {
            get { return pageSize; }
            set { pageSize = value; }
        }
    }
}
