namespace ObteLix.ESBClient.Entity
{
    /// <summary>
    /// 返回结果实体
    /// </summary>
    public class ESBResponseEntity
    {
        /// <summary>
        /// 返回结果实体
        /// </summary>
        public ESBResponseE Response;
    }

    /// <summary>
    /// 返回实体
    /// </summary>
    public class ESBResponseE
    {
        /// <summary>
        /// 返回头实体
        /// </summary>
        public ESBResponseHeadEntity Head;

        /// <summary>
        /// 返回数据实体
        /// </summary>
        public ESBResponseDataEntity Data;
    }

    /// <summary>
    /// 返回头实体
    /// </summary>
    public class ESBResponseHeadEntity
    {
        /// <summary>
        /// 请求码
        /// </summary>
        public string BMsgType;

        /// <summary>
        /// 处理码
        /// </summary>
        public string BHandlerType;

        /// <summary>
        /// 请求日期
        /// </summary>
        public string BReqTime;

        /// <summary>
        /// 审核流水
        /// </summary>
        public string BAuditNo;

        /// <summary>
        /// 调用方代码
        /// </summary>
        public string BClientCode;

        /// <summary>
        /// bank Admin Code
        /// </summary>
        public string BAdminCode;
    }

    /// <summary>
    /// 返回数据实体
    /// </summary>
    public class ESBResponseDataEntity
    {
        /// <summary>
        /// 返回代码
        /// </summary>
        public string BRespCode;

        /// <summary>
        /// 错误信息
        /// </summary>
        public string BErrMsg;

        /// <summary>
        /// 状态
        /// </summary>
        public string BStateMsg;
    }
}
