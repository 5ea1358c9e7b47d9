/*
 * Carries the fields of a bank information request and of a result holding only the signing flag.
 * All are plain string properties over private fields, with no validation.
 */
namespace SydeBex.Entity.Charge
{
    //请求银行信息
    public class BankInfoEntity
    {
        private string _orgCode;
        /// <summary>
        /// 机构号
        /// </summary>
        public string orgCode
        {
            get { return this._orgCode; }
            set { this._orgCode = value; }
        }
        /// <summary>
        /// This is the backing field for custId, not for a property of its own name; only custId
        /// reads or writes it.
        /// </summary>
        private string _diChargeTaskType;
        /// <summary>
        /// 客户号
        /// </summary>
        public string custId
        {
            get { return this._diChargeTaskType; }
            set { this._diChargeTaskType = value; }
        }

        private string _roomId;

        /// <summary>
        /// The one request property without a summary; it stores the room ID string as given.
        /// </summary>
        public string roomId
        {
            get { return this._roomId; }
            set { this._roomId = value; }
        }

        private string _bankCardNum;
        /// <summary>
        /// 卡号
        /// </summary>
        public string bankCardNum
        {
            get { return this._bankCardNum; }
            set { this._bankCardNum = value; }
        }

        private string _tranNo;
        /// <summary>
        /// 交易流水号
        /// </summary>
        public string tranNo
        {
            get { return this._tranNo; }
            set { this._tranNo = value; }
        }

        private string _tranDate;
        /// <summary>
        /// 交易日期
        /// </summary>
        public string tranDate
        {
            get { return this._tranDate; }
            set { this._tranDate = value; }
        }

        /// <summary>
        /// Y and N are the documented values, but any string is accepted and stored.
        /// </summary>
        private string _isSigned;
        /// <summary>
        /// 是否签约。 Y已签约，N未签约
        /// </summary>
        public string isSigned
        {
            get { return this._isSigned; }
            set { this._isSigned = value; }
        }
    }

    /// <summary>
    /// A result type carrying only isSigned, with the same Y/N text as the request's field.
    /// </summary>
    public class ResultBankInfoDJ
    {
        private string _isSigned;
        /// <summary>
        /// 是否签约。 Y已签约，N未签约
        /// </summary>
        public string isSigned
        {
            get { return this._isSigned; }
            set { this._isSigned = value; }
        }
    }
}
