/*
 * Defines two request shapes for push messages. One carries paging, filter and sort values for a
 * list query. The other holds the keys of one message and its business item for a read-state
 * change. Both are plain field holders with no base class, and none of the ranges described in
 * their comments is enforced, so the code that reads these objects must check the values.
 */
using Obtelix.Mobile.Base;

namespace SydeBex.Entity.System
{
    /// <summary>
    /// Paging and filter criteria for listing push messages. Fields left unset stay at 0 or null.
    /// </summary>
    public class PushMsgQueryE
    {
        #region 手机端查询字段

        /// <summary>
        /// 每页查询结果
        /// </summary>
        private int m_PageSize;
        public int PageSize
        {
            get { return this.m_PageSize; }
            set { this.m_PageSize = value; }
        }

        /// <summary>
        /// 起始页
        /// </summary>
        private int m_PageIndex;
        /// <summary>
        /// Whether PageIndex counts from 0 or 1 is not fixed here, and neither it nor PageSize is
        /// checked for being positive.
        /// </summary>
        public int PageIndex
        {
            get { return this.m_PageIndex; }
            set { this.m_PageIndex = value; }
        }

        /// <summary>
        /// 查询ID
        /// </summary>
        private long m_PushMsgID;
        public long PushMsgID
        {
            get { return this.m_PushMsgID; }
            set { this.m_PushMsgID = value; }
        }

        /// <summary>
        /// 查询参数，手机MAC地址
        /// </summary>
        private string m_Mac;
        public string Mac
        {
            get { return this.m_Mac; }
            set { this.m_Mac = value; }
        }

        /// <summary>
        /// 可用性状态：0 禁用；1 启用；-1 全部；
        /// </summary>
        private int m_IsEnabled;
        /// <summary>
        /// The comment uses -1 for all states, so a caller who forgets to set this field gets the
        /// default 0, which means disabled rather than no filter.
        /// </summary>
        public int IsEnabled
        {
            get { return this.m_IsEnabled; }
            set { this.m_IsEnabled = value; }
        }

        /// <summary>
        /// 排序
        /// </summary>
        private int m_OrderBy;
        public int OrderBy
        {
            get { return this.m_OrderBy; }
            set { this.m_OrderBy = value; }
        }

        /// <summary>
        /// 是否已读
        /// </summary>
        private string m_IsRead;
        /// <summary>
        /// IsRead and BusinessKind are strings here, unlike the int fields on PushMsgE, so an unset
        /// filter is null rather than 0.
        /// </summary>
        public string IsRead
        {
            get { return this.m_IsRead; }
            set { this.m_IsRead = value; }
        }

        /// <summary>
        /// 业务种类
        /// </summary>
        private string m_BusinessKind;
        public string BusinessKind
        {
            get { return this.m_BusinessKind; }
            set { this.m_BusinessKind = value; }
        }
        #endregion
    }

    /// <summary>
    /// Holds the keys of one read-state change: a message ID, the user, and the business item with
    /// its kind and sub id. Each key defaults to 0 when not set.
    /// </summary>
    public class PushMsgQueryE_SetRead
    {
        /// <summary>
        /// ID
        /// </summary>
        private long m_ID;
        public long ID
        {
            get { return this.m_ID; }
            set { this.m_ID = value; }
        }

        /// <summary>
        /// 业务种类
        /// </summary>
        private int m_BusinessKind;
        public int BusinessKind
        {
            get { return this.m_BusinessKind; }
            set { this.m_BusinessKind = value; }
        }

        /// <summary>
        /// 业务ID
        /// </summary>
        private long m_BusinessID;
        public long BusinessID
        {
            get { return this.m_BusinessID; }
            set { this.m_BusinessID = value; }
        }

        /// <summary>
        /// 用户ID
        /// </summary>
        private long m_UserID;
        public long UserID
        {
            get { return this.m_UserID; }
            set { this.m_UserID = value; }
        }

        /// <summary>
        /// 业务子ID
        /// </summary>
        private int m_BusinessSubID;
        /// <summary>
        /// This BusinessSubID is an int, while PushMsgE.BusinessSubID is a long. Copying a value
        /// from there needs an explicit cast, and values above int.MaxValue do not fit.
        /// </summary>
        public int BusinessSubID
        {
            get { return this.m_BusinessSubID; }
            set { this.m_BusinessSubID = value; }
        }
    }
}
