/*
 * Message kinds, numbered one to five from reply to news.
 */
namespace OnlineServiceLib.GlobalVar
{
    /// <summary>
    /// 消息类型
    /// </summary>
    public enum MessageType
    {
        Reply=1,

        Deal=2,

        DealOver=3,

        Closed=4,

        News=5
    }
}
