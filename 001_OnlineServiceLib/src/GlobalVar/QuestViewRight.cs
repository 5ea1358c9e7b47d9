namespace OnlineServiceLib.GlobalVar
{
    /// <summary>
    /// 查看权限
    /// </summary>
    public enum QuestViewRight
    {
        /// <summary>
        /// 公开
        /// </summary>
        Public = 0,

        /// <summary>
        /// 提问者和管理员可见
        /// </summary>
        CreaterAndAdmin = 1
    }
}
