namespace SydeBex.Entity.Charge
{
    /// <summary>
    /// One SMS payment reminder record. The letter prefixes in the field comments are not in
    /// alphabetical order, and K is used twice, so they cannot serve as a column index.
    /// </summary>
    public class ChargeNoticeE
    {
        /// <summary>
        /// A自增ＩＤ
        /// </summary>
        private long id;
        /// <summary>
        /// B园区ＩＤ
        /// </summary>
        private long precinctID;
        /// <summary>
        /// C楼栋/房间ＩＤ
        /// </summary>
        private string houseIDs;
        /// <summary>
        /// D楼栋/房间名称
        /// </summary>
        private string houseNames;
        /// <summary>
        /// G客户ＩＤ
        /// </summary>
        private long customerID;
        /// <summary>
        /// K参考客户名称
        /// </summary>
        private string customerName;
        /// <summary>
        /// L参考客户手机号
        /// </summary>
        private string customerPhone;
        /// <summary>
        /// M短信总额
        /// </summary>
        private decimal chargeSum;
        /// <summary>
        /// N操作员ＩＤ
        /// </summary>
        private long createUserID;
        /// <summary>
        /// F操作员名称
        /// </summary>
        private string createUserName;
        /// <summary>
        /// H制单时间
        /// </summary>
        private string createTime;
        /// <summary>
        /// I通知类型
        /// </summary>
        private int noticeType;
        /// <summary>
        /// J发送状态
        /// </summary>
        private int noticeStatus;
        /// <summary>
        /// K失败明细
        /// </summary>
        private string noticeFailDesc;



        /// <summary>
        /// A自增ＩＤ
        /// </summary>
        public long ID
        {
            get { return id; }
            set { id = value; }
        }
        /// <summary>
        /// B园区ＩＤ
        /// </summary>
        public long PrecinctID
        {
            get { return precinctID; }
            set { precinctID = value; }
        }
        /// <summary>
        /// C楼栋/房间ＩＤ
        /// </summary>
        public string HouseIDs
        {
            // Several houses share one string field, and nothing here defines or checks how they
            // are separated. Keep it consistent with HouseNames, which holds the matching names.
            get { return houseIDs; }
            set { houseIDs = value; }
        }
        /// <summary>
        /// D楼栋/房间名称
        /// </summary>
        public string HouseNames
        {
            get { return houseNames; }
            set { houseNames = value; }
        }
        /// <summary>
        /// G客户ＩＤ
        /// </summary>
        public long CustomerID
        {
            get { return customerID; }
            set { customerID = value; }
        }
        /// <summary>
        /// K参考客户名称
        /// </summary>
        public string CustomerName
        {
            get { return customerName; }
            set { customerName = value; }
        }
        /// <summary>
        /// L参考客户手机号
        /// </summary>
        public string CustomerPhone
        {
            get { return customerPhone; }
            set { customerPhone = value; }
        }
        /// <summary>
        /// M短信总额
        /// </summary>
        public decimal ChargeSum
        {
            // This is a decimal amount, and it defaults to 0 when not set.
            get { return chargeSum; }
            set { chargeSum = value; }
        }
        /// <summary>
        /// N操作员ＩＤ
        /// </summary>
        public long CreateUserID
        {
            get { return createUserID; }
            set { createUserID = value; }
        }
        /// <summary>
        /// F操作员名称
        /// </summary>
        public string CreateUserName
        {
            get { return createUserName; }
            set { createUserName = value; }
        }
        /// <summary>
        /// H制单时间
        /// </summary>
        public string CreateTime
        {
            // The creation time is kept as a string with no format enforced, unlike a DateTime.
            get { return createTime; }
            set { createTime = value; }
        }
        /// <summary>
        /// I通知类型
        /// </summary>
        public int NoticeType
        {
            // These are plain ints with no enum or range check, so any integer is accepted. The
            // meaning of each value lives with whatever reads and writes them.
            get { return noticeType; }
            set { noticeType = value; }
        }
        /// <summary>
        /// J发送状态
        /// </summary>
        public int NoticeStatus
        {
            get { return noticeStatus; }
            set { noticeStatus = value; }
        }
        /// <summary>
        /// K失败明细
        /// </summary>
        public string NoticeFailDesc
        {
            // This is only meaningful when sending failed. Nothing here links it to NoticeStatus
            // or clears it.
            get { return noticeFailDesc; }
            set { noticeFailDesc = value; }
        }
    }

    /// <summary>
    /// Query filter and paging for reminders. All numeric fields default to 0, and no page number
    /// or size is validated or clamped here.
    /// </summary>
    public class ChargeNoticeQueryE
    {
        /// <summary>
        /// 园区ID
        /// </summary>
        private long precinctID;

        /// <summary>
        /// 发送状态
        /// </summary>
        private int noticeStatus;

        /// <summary>
        /// 创建年月
        /// </summary>
        private string createYearMonth;

        /// <summary>
        /// 页码
        /// </summary>
        private int pageIndex;

        /// <summary>
        /// 每页条数
        /// </summary>
        private int pageSize;


        /// <summary>
        /// 园区ID
        /// </summary>
        public long PrecinctID
        {
            get { return precinctID; }
            set { precinctID = value; }
        }
        /// <summary>
        /// 发送状态
        /// </summary>
        public int NoticeStatus
        {
            get { return noticeStatus; }
            set { noticeStatus = value; }
        }
        /// <summary>
        /// 创建年月
        /// </summary>
        public string CreateYearMonth
        {
            // The year and month are a free string. Its format must match what the query side
            // expects.
            get { return createYearMonth; }
            set { createYearMonth = value; }
        }
        /// <summary>
        /// 页码
        /// </summary>
        public int PageIndex
        {
            // Nothing here states whether the first page is 0 or 1. Keep it consistent with the
            // code that pages the results.
            get { return pageIndex; }
            set { pageIndex = value; }
        }
        /// <summary>
        /// 每页条数
        /// </summary>
        public int PageSize
        {
            get { return pageSize; }
            set { pageSize = value; }
        }
    }
}
