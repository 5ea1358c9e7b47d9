/*
 * Filters a user's messages within a project by push client ID and read state, with page index and
 * page size for paging. The properties store their values unchanged.
 */
namespace SydeBex.Entity.Sales
{
    public class MsssageQuery
    {
        private long precinctID;//项目ID
        private long userID;//用户ID
        private string pushClientID;   //用户推送客户端ID
        /// <summary>
        /// The value -1 selects all messages. An unset int is 0, so a new instance filters to
        /// unread messages only.
        /// </summary>
        private int isRead;//0未读1已读 -1   全部
        /// <summary>
        /// Paging here uses PageIndex, while the other query classes use CurrentPage. Both paging
        /// values default to 0.
        /// </summary>
        private int pageIndex;	//分页当前第几页
        private int pageSize;	//分页每页条数

        /// <summary>
        /// 项目ID
        /// </summary>
        public long PrecinctID
        {
            get { return precinctID; }
            set { precinctID = value; }
        }
        /// <summary>
        /// 用户ID
        /// </summary>
        public long UserID
        {
            get { return userID; }
            set { userID = value; }
        }
        /// <summary>
        /// 用户推送客户端ID
        /// </summary>
        public string PushClientID
        {
            get { return pushClientID; }
            set { pushClientID = value; }
        }
        /// <summary>
        /// 0未读1已读 -1   全部
        /// </summary>
        public int IsRead
        {
            get { return isRead; }
            set { isRead = value; }
        }
        /// <summary>
        /// 分页当前第几页
        /// </summary>
        public int PageIndex
        {
            get { return pageIndex; }
            set { pageIndex = value; }
        }
        /// <summary>
        /// 分页每页条数
        /// </summary>
        public int PageSize
        {
            get { return pageSize; }
            set { pageSize = value; }
        }
    }
}
