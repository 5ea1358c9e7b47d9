/*
 * Describes document status changes in three shapes. NcStateChangeEntity carries a document
 * number, bill type, state and reason, person, time and contact details, all as strings.
 * NcStateChangeRetEntity reports the result for one document with an integer state and error text.
 * NcStateChangeMsgEntity is a bare code-and-message pair. No class converts or checks any field,
 * so every parse or mapping between them is left to the caller.
 */
namespace SydeBex.Entity.Charge
{
    public class NcStateChangeEntity
    {
        private string _DocNo;
        public string DocNo
        {
            get { return _DocNo; }
            set { _DocNo = value; }
        }

        private string _BillType;
        public string BillType
        {
            get { return _BillType; }
            set { _BillType = value; }
        }

        /// <summary>
        /// Text here but int on NcStateChangeRetEntity, so moving a state across needs int.Parse or
        /// TryParse; an empty or non-numeric string will not convert.
        /// </summary>
        private string _State;
        public string State
        {
            get { return _State; }
            set { _State = value; }
        }

        private string _reDetails;
        public string reDetails
        {
            get { return _reDetails; }
            set { _reDetails = value; }
        }

        private string _rePerson;
        public string rePerson
        {
            get { return _rePerson; }
            set { _rePerson = value; }
        }

        private string _reNature;
        public string reNature
        {
            get { return _reNature; }
            set { _reNature = value; }
        }

        /// <summary>
        /// The time stays a string and is never parsed, so any format, or null, is accepted.
        /// </summary>
        private string _reTime;
        public string reTime
        {
            get { return _reTime; }
            set { _reTime = value; }
        }

        private string _stepReason;
        public string stepReason
        {
            get { return _stepReason; }
            set { _stepReason = value; }
        }

        private string _phone;
        public string phone
        {
            get { return _phone; }
            set { _phone = value; }
        }

        private string _email;
        public string email
        {
            get { return _email; }
            set { _email = value; }
        }

        private string _type;
        public string type
        {
            get { return _type; }
            set { _type = value; }
        }
    }

    public class NcStateChangeRetEntity
    {
        /// <summary>
        /// 单据号
        /// </summary>
        private string _DocNo;
        /// <summary>
        /// 单据号
        /// </summary>
        public string DocNo
        {
            get { return _DocNo; }
            set { _DocNo = value; }
        }

        /// <summary>
        /// 状态：-9表示异常
        /// </summary>
        private int _State;
        /// <summary>
        /// Defaults to 0 when never set, so an unset result cannot be told apart from an explicit
        /// state of 0.
        /// </summary>
        public int State
        {
            get { return _State; }
            set { _State = value; }
        }

        private string _ErrorMsg;
        public string ErrorMsg
        {
            get { return _ErrorMsg; }
            set { _ErrorMsg = value; }
        }
    }

    public class NcStateChangeMsgEntity
    {
        /// <summary>
        /// 代码
        /// </summary>
        private string _code;
        /// <summary>
        /// 代码
        /// </summary>
        public string code
        {
            // A string code, so comparisons are text comparisons and "0" and "00" count as
            // different.
            get { return _code; }
            set { _code = value; }
        }

        private string _msg;
        public string msg
        {
            get { return _msg; }
            set { _msg = value; }
        }
    }
}
