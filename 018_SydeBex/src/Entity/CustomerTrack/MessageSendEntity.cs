using COSystemLib.Base;

namespace SydeBex.Entity.CustomerTrack
{
    /// <summary>
    /// Carries one outgoing text message to a customer; the number is kept here as well as the
    /// customer ID, so a message can go to a phone other than the customer's stored one.
    /// </summary>
    public class MessageSendEntity
    {
        /// <summary>
        /// 发送ID
        /// </summary>
        public long ID { get; set; }

        /// <summary>
        /// 客户ID
        /// </summary>
        public long CustomerID { get; set; }

        /// <summary>
        /// 手机号码
        /// </summary>
        public string MsgPhone { get; set; }

        /// <summary>
        /// 短信内容
        /// </summary>
        public string MsgContent { get; set; }
    }
}
