/*
 * Defines the nested request shape used as the ESB write-back entry. ESBReqEntity wraps an
 * I_REQUEST, which pairs a REQ_BASEINFO header with a MESSAGE carrying one REQ_ITEM. Every leaf
 * property is a string, including counts, times, retry numbers and the success flag, so callers
 * format and parse them. No class has a constructor that creates its children, so each level is
 * null until a caller assigns it. Property names keep their wire-style spelling, so any name-based
 * serializer reads and writes those exact keys.
 */
namespace WyglClass.StoreHouse.Model
{
    #region 申请单
    /// <summary>
    /// REQ_BASEINFO
    /// </summary>
    public class REQ_BASEINFO
    {
        #region 字段

        private string _reqTraceId;
        private string _reqSendTime;
        private string _reqSrcSys;
        private string _reqTarSys;
        private string _reqServerName;
        private string _reqSynFlag;
        private string _reqBsnId;
        /// <summary>
        /// Retry count kept as text, so a non-numeric value is accepted without error.
        /// </summary>
        private string _reqRetryTimes;
        private string _reqRepeatFlag;
        private string _reqRepeatCycle;
        private string _bizTransactionId;
        private string _count;
        #endregion 字段

        #region 属性

        #region REQ_TRACE_ID
        /// <summary>
        /// Property names are upper case with underscores, matching the header keys. Renaming one
        /// changes the key that a name-based serializer produces or expects.
        /// </summary>
        public string REQ_TRACE_ID
        {
            get { return _reqTraceId; }
            set { _reqTraceId = value; }
        }
        #endregion

        #region REQ_SEND_TIME
        public string REQ_SEND_TIME
        {
            get { return _reqSendTime; }
            set { _reqSendTime = value; }
        }
        #endregion

        #region REQ_SRC_SYS
        public string REQ_SRC_SYS
        {
            get { return _reqSrcSys; }
            set { _reqSrcSys = value; }
        }
        #endregion

        #region REQ_TAR_SYS
        public string REQ_TAR_SYS
        {
            get { return _reqTarSys; }
            set { _reqTarSys = value; }
        }
        #endregion

        #region REQ_SERVER_NAME
        public string REQ_SERVER_NAME
        {
            get { return _reqServerName; }
            set { _reqServerName = value; }
        }
        #endregion

        #region REQ_SYN_FLAG
        public string REQ_SYN_FLAG
        {
            get { return _reqSynFlag; }
            set { _reqSynFlag = value; }
        }
        #endregion

        #region REQ_BSN_ID
        public string REQ_BSN_ID
        {
            get { return _reqBsnId; }
            set { _reqBsnId = value; }
        }
        #endregion

        #region REQ_RETRY_TIMES
        public string REQ_RETRY_TIMES
        {
            get { return _reqRetryTimes; }
            set { _reqRetryTimes = value; }
        }
        #endregion

        #region REQ_REPEAT_FLAG
        public string REQ_REPEAT_FLAG
        {
            get { return _reqRepeatFlag; }
            set { _reqRepeatFlag = value; }
        }
        #endregion

        #region REQ_REPEAT_CYCLE
        public string REQ_REPEAT_CYCLE
        {
            get { return _reqRepeatCycle; }
            set { _reqRepeatCycle = value; }
        }
        #endregion

        #region BIZTRANSACTIONID
        public string BIZTRANSACTIONID
        {
            get { return _bizTransactionId; }
            set { _bizTransactionId = value; }
        }
        #endregion

        #region COUNT
        public string COUNT
        {
            get { return _count; }
            set { _count = value; }
        }
        #endregion

        #endregion
    }
    #endregion

    #region 明细
    /// <summary>
    /// One approval step record. bSuccess, iProcInstID and dtTime carry type-like prefixes but are
    /// all strings, so parsing is left to whoever reads them.
    /// </summary>
    public class REQ_ITEM
    {
        #region 字段

        private string _btId;
        private string _boId;
        private string _success;
        private string _procInstId;
        private string _procUrl;
        private string _message;
        private string _stepName;
        private string _approverId;
        private string _action;
        private string _comment;
        private string _time;
        private string _processInstanceResult;
        #endregion 字段

        #region 属性

        #region strBTID
        /// <summary>
        /// Prefixed mixed-case names are kept as they stand. Renaming them changes the keys seen by
        /// name-based mapping.
        /// </summary>
        public string strBTID
        {
            get { return _btId; }
            set { _btId = value; }
        }
        #endregion

        #region strBOID
        public string strBOID
        {
            get { return _boId; }
            set { _boId = value; }
        }
        #endregion

        #region bSuccess
        /// <summary>
        /// Success is text, so checks against it are string comparisons. Nothing here limits it to
        /// true/false values.
        /// </summary>
        public string bSuccess
        {
            get { return _success; }
            set { _success = value; }
        }
        #endregion

        #region iProcInstID
        public string iProcInstID
        {
            get { return _procInstId; }
            set { _procInstId = value; }
        }
        #endregion

        #region procURL
        public string procURL
        {
            get { return _procUrl; }
            set { _procUrl = value; }
        }
        #endregion

        #region strMessage
        public string strMessage
        {
            get { return _message; }
            set { _message = value; }
        }
        #endregion

        #region strStepName
        public string strStepName
        {
            get { return _stepName; }
            set { _stepName = value; }
        }
        #endregion

        #region strApproverId
        public string strApproverId
        {
            get { return _approverId; }
            set { _approverId = value; }
        }
        #endregion

        #region eAction
        public string eAction
        {
            get { return _action; }
            set { _action = value; }
        }
        #endregion

        #region strComment
        public string strComment
        {
            get { return _comment; }
            set { _comment = value; }
        }
        #endregion

        #region dtTime
        /// <summary>
        /// Time held as unparsed text; no date format is enforced.
        /// </summary>
        public string dtTime
        {
            get { return _time; }
            set { _time = value; }
        }
        #endregion

        #region eProcessInstanceResult
        public string eProcessInstanceResult
        {
            get { return _processInstanceResult; }
            set { _processInstanceResult = value; }
        }
        #endregion

        #endregion
    }
    #endregion

    #region 待办/已办/常用单据编号集合
    /// <summary>
    /// Holds a single REQ_ITEM rather than a list, so assigning a new item replaces the previous
    /// one.
    /// </summary>
    public class MESSAGE
    {
        #region 字段

        private REQ_ITEM _reqItem;
        #endregion 字段

        #region 属性

        #region REQ_ITEM
        /// <summary>
        /// The property shares its type's name, which C# allows. It is null until set.
        /// </summary>
        public REQ_ITEM REQ_ITEM
        {
            get { return _reqItem; }
            set { _reqItem = value; }
        }
        #endregion

        #endregion
    }
    #endregion

    #region 返回统一
    /// <summary>
    /// Request body that pairs the header with the message. Both start null.
    /// </summary>
    public class I_REQUEST
    {
        #region 字段

        private REQ_BASEINFO _reqBaseInfo;
        private MESSAGE _message;
        #endregion 字段

        #region 属性

        #region REQ_BASEINFO
        public REQ_BASEINFO REQ_BASEINFO
        {
            get { return _reqBaseInfo; }
            set { _reqBaseInfo = value; }
        }
        #endregion

        #region MESSAGE
        public MESSAGE MESSAGE
        {
            get { return _message; }
            set { _message = value; }
        }
        #endregion

        #endregion
    }
    #endregion

    #region 回写入口实例
    /// <summary>
    /// Outermost wrapper. Building a request means creating ESBReqEntity, I_REQUEST, REQ_BASEINFO,
    /// MESSAGE and REQ_ITEM and linking each one in turn. Setting a property through an unassigned
    /// level throws NullReferenceException.
    /// </summary>
    public class ESBReqEntity
    {
        #region 字段

        private I_REQUEST _request;
        #endregion 字段

        #region 属性

        #region I_REQUEST
        public I_REQUEST I_REQUEST
        {
            get { return _request; }
            set { _request = value; }
        }
        #endregion

        #endregion
    }
    #endregion
}
