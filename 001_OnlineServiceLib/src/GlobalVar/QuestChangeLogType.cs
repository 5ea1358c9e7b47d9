namespace OnlineServiceLib.GlobalVar
{
    /// <summary>
    /// These numbers are stored as change-log types. Add new values at the end instead of
    /// renumbering.
    /// </summary>
    public enum QuestChangeLogType
    {
        /// <summary>
        /// 创建问题
        /// </summary>
        CreateQuest = 1,

        /// <summary>
        /// 更新问题状态
        /// </summary>
        UpdateState = 2,

        /// <summary>
        /// 更新问题
        /// </summary>
        UpdateQuest = 3,

        /// <summary>
        /// 删除问题
        /// </summary>
        DeleteQuest = 4,

        /// <summary>
        /// 提交回复
        /// </summary>
        SubmitReply = 5,
        /// <summary>
        /// 修改查看权限
        /// </summary>
        UpdateViewRight = 6
    }
}
