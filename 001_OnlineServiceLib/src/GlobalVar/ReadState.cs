/*
 * Read flag values: zero for unread, one for read.
 */
namespace OnlineServiceLib.GlobalVar
{
    /// <summary>
    /// 已读未读对应的常量
    /// </summary>
    public enum ReadState
    {
        UnRead=0,

        Readed=1
    }
}
