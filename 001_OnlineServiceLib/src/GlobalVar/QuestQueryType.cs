namespace OnlineServiceLib.GlobalVar
{
    /// <summary>
    /// 查询类型
    /// </summary>
    public enum QuestQueryType
    {
        /// <summary>
        /// 查询
        /// </summary>
        Search = 0,

        /// <summary>
        /// 最近查看
        /// </summary>
        Recent = 1
    }
}
