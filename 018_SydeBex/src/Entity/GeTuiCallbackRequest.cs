/*
 * Holds the fields of one push delivery receipt: which app, client and task it concerns, the
 * outcome code and description, a signature, a receive timestamp and an alias. Each property is a
 * lowercase get/set pair over a private field with no parsing or checking. Binders and serializers
 * see these lowercase member names, so renaming a property changes the name it maps to.
 */
namespace SydeBex.Entity
{
    /// <summary>
    /// 回执推送相关参数
    /// </summary>
    public class GeTuiCallbackRequest
    {
        private string _appid;
        /// <summary>
        /// appid，对应appid值，用于区分推送应用
        /// </summary>
        public string appid
        {
            get { return _appid; }
            set { _appid = value; }
        }

        private string _cid;
        /// <summary>
        /// 当前接收消息的cid,box重装会导致cid变化
        /// </summary>
        public string cid
        {
            get { return _cid; }
            set { _cid = value; }
        }

        private string _taskid;

        /// <summary>
        /// 个推任务ID
        /// </summary>
        public string taskid
        {
            get { return _taskid; }
            set { _taskid = value; }
        }

        private string _msgid;

        /// <summary>
        /// 消息标记符，可根据消息标记符判断消息是否有重复收到。
        /// </summary>
        public string msgid
        {
            // Stored as received; comparing it against earlier receipts to spot repeats is left to
            // the caller.
            get { return _msgid; }
            set { _msgid = value; }
        }

        private string _code;

        /// <summary>
        /// 执行结果，
        /// 0收到,
        /// 1离线收到,
        /// 2过期收到,
        /// 3展示失败,
        /// 4忽略推送,
        /// 5离线忽略,
        /// 6过期忽略,
        /// 7忽略置顶
        /// 9命中频控
        /// </summary>
        public string code
        {
            // A string, not a number, so result checks must compare against text such as "0"; a
            // value outside the listed codes is stored just the same.
            get { return _code; }
            set { _code = value; }
        }


        private string _desc;

        /// <summary>
        /// 描述，概括说明执行结果
        /// </summary>
        public string desc
        {
            get { return _desc; }
            set { _desc = value; }
        }

        private string _sign;
        /// <summary>
        /// 签名，用于验证身份的合法性
        /// </summary>
        public string sign
        {
            // Kept only as a value; no verification against it happens in this class.
            get { return _sign; }
            set { _sign = value; }
        }

        private string _actionId;
        /// <summary>
        /// 回执ID（可以不关注）
        /// </summary>
        public string actionId
        {
            get { return _actionId; }
            set { _actionId = value; }
        }

        private long _recvtime;
        /// <summary>
        /// 收到消息的时间戳
        /// </summary>
        public long recvtime
        {
            // A raw long with no unit conversion; this class never turns it into a DateTime.
            get { return _recvtime; }
            set { _recvtime = value; }
        }

        private string _alias;

        /// <summary>
        /// 别名
        /// </summary>
        public string alias
        {
            get { return _alias; }
            set { _alias = value; }
        }

    }
}
