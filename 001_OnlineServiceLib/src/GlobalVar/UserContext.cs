namespace OnlineServiceLib.GlobalVar
{
    /// <summary>
    /// 用户上下文
    /// </summary>
    public class UserContext
    {
        /// <summary>
        /// All three fields are set only in the constructor and exposed read-only. A context
        /// therefore cannot change after it is created, and changing a user means building a new
        /// one.
        /// </summary>
        int _companyId;

        /// <summary>
        /// 用户公司ID
        /// </summary>
        public int CompanyId
        {
            get { return _companyId; }
        }
        
        RoleType _roleType;

        /// <summary>
        /// 用户角色类型
        /// </summary>
        public RoleType RoleType
        {
            get { return _roleType; }
        }
        long _userId;

        /// <summary>
        /// 用户ID
        /// </summary>
        public long UserId
        {
            get { return _userId; }
        }
 
        /// <summary>
        /// 构造用户
        /// </summary>
        /// <param name="companyId"></param>
        /// <param name="roleType"></param>
        public UserContext(int companyId, RoleType roleType,long userId)
        {
            this._companyId = companyId;
            this._roleType = roleType;
            this._userId = userId;
        }
    }
}
