/*
 * Holds one role as three strings: an ID, a name and a description. The properties store and
 * return their fields unchanged, and all three stay null until set.
 */
namespace SydeBex.Entity.System
{
    public class V10SyncRoleEntity
    {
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
        /// 角色名
        /// </summary>
        private string roleName;

        public string RoleName
        {
            get { return roleName; }
            set { roleName = value; }
        }
        /// <summary>
        /// 描述
        /// </summary>
        private string description;

        public string Description
        {
            get { return description; }
            set { description = value; }
        }
    }
}
