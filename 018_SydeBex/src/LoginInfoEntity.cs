/// <summary>
/// 类名:LoginInfoEntity
/// </summary>
namespace SydeBex
{
    /// <summary>
    /// Holds one user's login session data. It mixes public fields (pass, UserId, UserName,
    /// MobilePhone and others) with auto-properties, so code that reflects over properties only
    /// will miss the fields. The pass field keeps the password inside the entity, so any code that
    /// serialises or logs this object carries it too.
    /// </summary>
    public class LoginInfoEntity
    {
        #region 基本参数
        /// <summary>
        /// 名称：密码
        /// 类型：string
        /// 长度：50
        /// </summary>
		public string pass;
        /// <summary>
        /// 名称：密码是否提醒修改
        /// 类型：string
        /// 长度：50
        /// </summary>
        public string BackIsRemind;
        /// <summary>
        /// 名称：密码是否已经修改
        /// 类型：string
        /// 长度：50
        /// </summary>
        public string BackIsChangePassword;
        /// <summary>
        /// 名称：当前登录组织标识
        /// 类型：string
        /// </summary>
        public string UnderLings { get; set; }

        /// <summary>
        /// 名称：用户标识
        /// 类型：int
        /// </summary>
		public int UserId;
        /// <summary>
        /// 名称：
        /// 类型：string
        /// 长度：50
        /// </summary>
		public string UserToken { get; set; }
        /// <summary>
        /// 名称：
        /// 类型：string
        /// 长度：50
        /// </summary>
		public string UserName;

        /// <summary>
        /// 名称：
        /// 类型：string
        /// 长度：50
        /// </summary>
        public string MobilePhone;
        /// <summary>
        /// 部门标识
        /// </summary>
        public string DepartmentID;
        /// <summary>
        /// 部门名称
        /// </summary>
        public string DepartmentName;
        /// <summary>
        /// 第一级部门名称
        /// </summary>
        public string AncestorName;
        /// <summary>
        /// 用户角色Id
        /// </summary>
        public int AppRoleID { get; set; }
        /// <summary>
        /// 名称：
        /// 类型：string
        /// 长度：50
        /// </summary>
		public string Account { get; set; }

        /// <summary>
        /// CompanyID is kept as a string while UserId is an int, so comparisons against the user id
        /// need a conversion.
        /// </summary>
        public string CompanyID { get; set; }
        /// <summary>
        /// Stored as an int rather than a bool, so callers test it against a number.
        /// </summary>
        public int IsShowStartTask { get; set; }
        public string AppSetting { get; set; }

        //单点应用登录，获取Java web api url
        public string JavaApiURL { get; set; }

        //第三方HR系统传入账号
        public string AccountForThirdSystem { get; set; }

        /// <summary>
        /// 证书名称
        /// </summary>
        public string Certificatename { get; set; }

        /// <summary>
        /// 业务名称
        /// </summary>
        public string BusinessName { get; set; }
        /// <summary>
        /// 业务信息URL
        /// </summary>
        public string ywxxURL { get; set; }
        /// <summary>
        /// 业务反馈URL
        /// </summary>
        public string ywfkURL { get; set; }
        /// <summary>
        /// 业务咨询URL
        /// </summary>
        public string ywkfURL { get; set; }
        #endregion
    }
}
