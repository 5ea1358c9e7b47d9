/*
 * Defines a paging query object and two subclasses that inherit all of its fields and add their
 * own filter fields. The base object holds PageSize, PageIndex, a Condition string, an OrderStr, a
 * HouseID and a totalCount. Nothing in these classes validates the values or builds a query from
 * them.
 */
namespace SydeBex.EntityCondition
{
    public class GetListByQueryE
    {
        /// <summary>
        /// PageSize and PageIndex are plain ints with no bounds, so 0 or negative values are stored
        /// as given.
        /// </summary>
        private int _pageSize;
        public int PageSize
        {
            get { return this._pageSize; }
            set { this._pageSize = value; }
        }

        private int _pageIndex;
        public int PageIndex
        {
            get { return this._pageIndex; }
            set { this._pageIndex = value; }
        }

        /// <summary>
        /// Condition and OrderStr are raw strings taken as set, and nothing here escapes or checks
        /// them.
        /// </summary>
        private string _condition;
        public string Condition
        {
            get { return this._condition; }
            set { this._condition = value; }
        }

        private string _orderStr;
        public string OrderStr
        {
            get { return this._orderStr; }
            set { this._orderStr = value; }
        }

        private long _houseID;
        public long HouseID
        {
            get { return this._houseID; }
            set { this._houseID = value; }
        }

        private int _totalCount;
        /// <summary>
        /// The property is named totalCount in lowercase, unlike the other properties, and it is
        /// settable like the query inputs.
        /// </summary>
        public int totalCount
        {
            get { return this._totalCount; }
            set { this._totalCount = value; }
        }


    }
    /// <summary>
    /// Adds only UpdateIsSend to the inherited paging and filter fields.
    /// </summary>
    public class GetListByQueryE_InspectTask
 : GetListByQueryE
    {
        private int _updateIsSend;
        public int UpdateIsSend
        {
            get { return this._updateIsSend; }
            set { this._updateIsSend = value; }
        }


    }
    /// <summary>
    /// Adds task filters on top of the inherited paging fields, and none of them is checked against
    /// the others.
    /// </summary>
    public class GetListByQueryE_InspectOnLineTask
  : GetListByQueryE
    {
        private int _taskUserID;
        public int TaskUserID
        {
            get { return this._taskUserID; }
            set { this._taskUserID = value; }
        }

        private string _taskName;
        public string TaskName
        {
            get { return this._taskName; }
            set { this._taskName = value; }
        }

        /// <summary>
        /// ReceiveState and InspectStatus read 0 when unset, so a filter value of 0 cannot be told
        /// apart from one never set.
        /// </summary>
        private int _receiveState;
        public int ReceiveState
        {
            get { return this._receiveState; }
            set { this._receiveState = value; }
        }

        private int _inspectStatus;
        public int InspectStatus
        {
            get { return this._inspectStatus; }
            set { this._inspectStatus = value; }
        }

        /// <summary>
        /// TaskDate is a DateTime value type, so when unset it reads DateTime.MinValue rather than
        /// null.
        /// </summary>
        private System.DateTime _taskDate;
        public System.DateTime TaskDate
        {
            get { return this._taskDate; }
            set { this._taskDate = value; }
        }

        private int _cycleType;
        public int CycleType
        {
            get { return this._cycleType; }
            set { this._cycleType = value; }
        }

        private string _location;
        public string Location
        {
            get { return this._location; }
            set { this._location = value; }
        }


    }
}
