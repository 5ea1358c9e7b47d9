namespace OnlineServiceLib.GlobalVar
{
    /// <summary>
    /// 用户提交的问题的状态
    /// </summary>
    public enum QuestState
    {
        /// <summary>
        /// 客户端搜索的时候,用于传送显示全部的状态
        /// </summary>
        All=-1,//客户端,搜索时使用

        /// <summary>
        /// 内部客服管理员处理流程中
        /// </summary>
        AdminDealing=-99,

        /// <summary>
        /// 等待客服处理
        /// </summary>
        WaitDeal=0,

        /// <summary>
        /// 客服处理中
        /// </summary>
        Dealing=1,

        /// <summary>
        /// 客服已解决
        /// </summary>
        Solved=2,

        /// <summary>
        /// 已关闭
        /// </summary>
        Closed=3,

        /// <summary>
        /// 问题动态
        /// </summary>
        ADaynamic=-2

    }
}
