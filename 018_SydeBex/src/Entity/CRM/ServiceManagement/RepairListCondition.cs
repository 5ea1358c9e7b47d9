namespace SydeBex.Entity.CRM.ServiceManagement
{
    /// <summary>
    /// 查询报修列表的条件
    /// </summary>
    public class RepairListCondition
    {
        /// <summary>
        /// 第几页
        /// </summary>
        private int _PageIndex;

        /// <summary>
        /// 第几页
        /// </summary>
        public int PageIndex
        {
            // There is no range check here. Whether paging starts at 0 or 1 is decided by the
            // consumer.
            get { return _PageIndex; }
            set { _PageIndex = value; }
        }

        /// <summary>
        /// 一页最多返回几条数据
        /// </summary>
        private int _PageSize;

        /// <summary>
        /// 一页最多返回几条数据
        /// </summary>
        public int PageSize
        {
            // Not validated. Zero or negative sizes reach the consumer unchanged.
            get { return _PageSize; }
            set { _PageSize = value; }
        }

        /// <summary>
        /// 项目ID
        /// </summary>
        private long _PrecinctID;

        /// <summary>
        /// 项目ID
        /// </summary>
        public long PrecinctID
        {
            // Long ids default to 0 when unset. How 0 is read as a filter is left to the consumer.
            get { return _PrecinctID; }
            set { _PrecinctID = value; }
        }

        /// <summary>
        /// 客户房间ID
        /// </summary>
        private long _CustomerRoomID;

        /// <summary>
        /// 客户房间ID
        /// </summary>
        public long CustomerRoomID
        {
            get { return _CustomerRoomID; }
            set { _CustomerRoomID = value; }
        }

        /// <summary>
        /// 客诉工单的编码ID
        /// </summary>
        private string _ServicesID;

        /// <summary>
        /// 客诉工单的编码ID
        /// </summary>
        public string ServicesID
        {
            get { return _ServicesID; }
            set { _ServicesID = value; }
        }

        /// <summary>
        /// 报事开始日期
        /// </summary>
        private string _ReceptionBeginDate;

        /// <summary>
        /// 报事开始日期
        /// </summary>
        public string ReceptionBeginDate
        {
            // Kept as strings, so the date format and the begin-before-end order are not checked
            // here.
            get { return _ReceptionBeginDate; }
            set { _ReceptionBeginDate = value; }
        }

        /// <summary>
        /// 报事结束日期
        /// </summary>
        private string _ReceptionEndDate;

        /// <summary>
        /// 报事结束日期
        /// </summary>
        public string ReceptionEndDate
        {
            get { return _ReceptionEndDate; }
            set { _ReceptionEndDate = value; }
        }

        /// <summary>
        /// 报修状态(待指派#合格#退回#指派#返工#已完工#回访)
        /// </summary>
        private string _ServiceState;
        
        /// <summary>
        /// 报修状态(待指派#合格#退回#指派#返工#已完工#回访)
        /// </summary>
        public string ServiceState
        {
            // Holds several states joined by '#', in the form shown in the summary above. It is
            // split by the consumer, and a null or empty value is passed on unchanged.
            get { return _ServiceState; }
            set { _ServiceState = value; }
        }
    }
}
