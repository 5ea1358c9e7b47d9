namespace ObteLix.ESBClient.Entity
{
    /// <summary>
    /// 接口请求的请求头实体
    /// </summary>
    public class ESBRequstHeadEntity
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
       
        /// <summary>
        /// 签名
        /// </summary>
        public string BSignature;

        /// <summary>
        /// 随机数
        /// </summary>
        public string BNonce;
        /// <summary>
        /// 时间
        /// </summary>
        public string BTimestamp;
    }
}
