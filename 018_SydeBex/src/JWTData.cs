namespace SydeBex
{
    /// <summary>
    /// Java OA登录验证
    /// </summary>
    public class JWTData
    {
        /// <summary>
        /// 名称：用户姓名
        /// 类型：string
        /// 长度：500
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// 名称：用户账号
        /// 类型：string
        /// 长度：500
        /// </summary>
        public string UserID { get; set; }

        /// <summary>
        /// 名称：过期时间
        /// 类型：string
        /// 长度：500
        /// </summary>
        public string exp { get; set; }
    }
}
