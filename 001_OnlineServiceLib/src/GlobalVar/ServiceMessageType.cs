namespace OnlineServiceLib.GlobalVar
{
    /// <summary>
    /// The messages a question's events send, under the names ServiceQuestion gives them; each is
    /// stored as the MessageType of the same meaning.
    /// </summary>
    public enum ServiceMessageType
    {
        /// <summary>回复</summary>
        Commented = MessageType.Reply,

        /// <summary>客服已读,问题处理中</summary>
        QuestReaded = MessageType.Deal,

        /// <summary>已解决</summary>
        Solved = MessageType.DealOver,

        /// <summary>已关闭</summary>
        Closed = MessageType.Closed
    }
}
