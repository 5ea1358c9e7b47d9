namespace SydeBex.Entity.Wechat
{
    /// <summary>
    /// Description: 微信授权，接口必保参数
    /// </summary>
    public class WebAuthEntity
    {
        /// <summary>
        /// 组织id（公司id）
        /// </summary>
        public string appid { get; set; }

        /// <summary>
        /// 关联应用社区id（物业小区id）
        /// </summary>
        public string agentid { get; set; }

        /// <summary>
        /// 对接秘钥
        /// </summary>
        public string secret { get; set; }

        /// <summary>
        /// 验签随机字符串
        /// </summary>
        public string noncestr { get; set; }

        /// <summary>
        /// 验签的时间戳（秒级）
        /// </summary>
        public int timestamp { get; set; }

        /// <summary>
        /// 调用方当前访问的url地址
        /// </summary>
        public string url { get; set; }

        /// <summary>
        /// 授权码
        /// </summary>
        public string authcode { get; set; }
    }
}
