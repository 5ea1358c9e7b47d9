/*
 * Gathers a FitmentName, several keys, five dates, two status codes, three remarks and a UserID
 * into one mutable object with no validation or cross-field checks. Every date is a string, so an
 * order such as BeginDate before EndDate is neither parsed nor enforced.
 */
namespace SydeBex.EntityCondition
{
    public class EntityFitmentInfo
    {
        private string _fitmentName;
        public string FitmentName
        {
            get { return this._fitmentName; }
            set { this._fitmentName = value; }
        }

        /// <summary>
        /// CustomerID and MainDataCode are strings, FitmentID and UserID are longs, and DbID is an
        /// int. Nothing here ties these keys to each other.
        /// </summary>
        private string _customerID;
        public string CustomerID
        {
            get { return this._customerID; }
            set { this._customerID = value; }
        }

        private string _mainDataCode;
        public string MainDataCode
        {
            get { return this._mainDataCode; }
            set { this._mainDataCode = value; }
        }

        private long _fitmentID;
        public long FitmentID
        {
            get { return this._fitmentID; }
            set { this._fitmentID = value; }
        }

        /// <summary>
        /// ApplyDate, AuditDate, BeginDate, EndDate and CheckDate keep whatever text is set. An
        /// empty string and null remain different values, and comparing two of these dates as
        /// strings orders them by characters, not by time.
        /// </summary>
        private string _applyDate;
        public string ApplyDate
        {
            get { return this._applyDate; }
            set { this._applyDate = value; }
        }

        private string _auditDate;
        public string AuditDate
        {
            get { return this._auditDate; }
            set { this._auditDate = value; }
        }

        private string _beginDate;
        public string BeginDate
        {
            get { return this._beginDate; }
            set { this._beginDate = value; }
        }

        private string _endDate;
        public string EndDate
        {
            get { return this._endDate; }
            set { this._endDate = value; }
        }

        /// <summary>
        /// ProcessState and RoomStatus are bare ints that read 0 when unset, so a stored 0 cannot
        /// be told apart from a value never assigned.
        /// </summary>
        private int _processState;
        public int ProcessState
        {
            get { return this._processState; }
            set { this._processState = value; }
        }

        private int _roomStatus;
        public int RoomStatus
        {
            get { return this._roomStatus; }
            set { this._roomStatus = value; }
        }

        private string _checkDate;
        public string CheckDate
        {
            get { return this._checkDate; }
            set { this._checkDate = value; }
        }

        private int _dbID;
        public int DbID
        {
            get { return this._dbID; }
            set { this._dbID = value; }
        }

        /// <summary>
        /// Remark, CancelRemark and SuggestR are three separate text fields, and setting one leaves
        /// the others unchanged.
        /// </summary>
        private string _remark;
        public string Remark
        {
            get { return this._remark; }
            set { this._remark = value; }
        }

        private string _cancelRemark;
        public string CancelRemark
        {
            get { return this._cancelRemark; }
            set { this._cancelRemark = value; }
        }

        private string _suggestR;
        public string SuggestR
        {
            get { return this._suggestR; }
            set { this._suggestR = value; }
        }

        private long _userID;
        public long UserID
        {
            get { return this._userID; }
            set { this._userID = value; }
        }


    }
}
