namespace Obtelix.Interface.Wechat
{
    /// <summary>
    /// 微信 gettoken 的返回
    /// </summary>
    public class TokenEntity
    {
        public int errcode { get; set; }
        public string errmsg { get; set; }
        public string access_token { get; set; }
        /// <summary>有效期(秒)</summary>
        public int expires_in { get; set; }
    }

    /// <summary>
    /// 微信 jsapi ticket 的返回
    /// </summary>
    public class TicketEntity
    {
        public int errcode { get; set; }
        public string errmsg { get; set; }
        public string ticket { get; set; }
        /// <summary>有效期(秒)</summary>
        public int expires_in { get; set; }
    }
}
