namespace WyglClass.StoreHouseNew.Entity
{
    /// <summary>
    /// Request for a workplace-messenger push. It carries the app credentials (corpID, corpSecret,
    /// agentID) along with the message content, so any instance holds a secret and should not be
    /// logged or echoed back to a client whole. An empty toUser means the message goes to everyone,
    /// not to no one.
    /// </summary>
    public class QWMessagePushE
    {
        /// <summary>
        /// 企微企业ID
        /// </summary>
        public string corpID { get; set; }
        /// <summary>
        /// 企微企业机密号
        /// </summary>
        public string corpSecret { get; set; }
        /// <summary>
        /// 企微应用ID
        /// </summary>
        public string agentID { get; set; }
        /// <summary>
        /// 企微推送人，为空则所有人
        /// </summary>
        public string toUser { get; set; }
        /// <summary>
        /// 企微消息标题
        /// </summary>
        public string title { get; set; }
        /// <summary>
        /// 企微消息描述
        /// </summary>
        public string description { get; set; }
        /// <summary>
        /// 点击消息要跳转的URL
        /// </summary>
        public string url { get; set; }
    }


    /// <summary>
    /// Generic service result. The code prefix tells success from error, so callers should branch
    /// on resultCode rather than on resultMsg. The paging values are strings and may be empty when
    /// a call returns no paged data.
    /// </summary>
    public class ResultMsg
    {
        /// <summary>
        /// 返回代码，00000XXX为正确返回，00001XXX为错误返回
        /// </summary>
        public string resultCode { get; set; }
        /// <summary>
        /// 完整的返回信息
        /// </summary>
        public string resultMsg { get; set; }
        /// <summary>
        /// 返回信息描述
        /// </summary>
        public string resultLog { get; set; }
        /// <summary>
        /// 若Post请求的参数是Json数据，则resultData返回的是json的Body内容；
        /// 若Post请求的参数是Form表单数据，则resultData返回接口返回的详细信息，可通过JObject解析该结果。
        /// </summary>
        public string resultData { get; set; }
        /// <summary>
        /// 分页页数
        /// </summary>
        public string pageNum { get; set; }
        /// <summary>
        /// 分页大小条数
        /// </summary>
        public string pageSize { get; set; }
        /// <summary>
        /// 总数
        /// </summary>
        public string total { get; set; }
    }
}
