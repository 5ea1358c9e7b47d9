/*
 * Reports a customer's bank-card signing state: a signed flag, the customer ID, the agreement
 * number, and the card's name, number, bank, type and bank code. The properties only wrap fields,
 * so numeric members read 0 and strings read null until set.
 */
namespace SydeBex.Entity.Charge
{
    /// <summary>
    /// out
    /// </summary>
    public class CustomerBankSigningEntity
    {
        /// <summary>
        /// 是否签约
        /// </summary>
        private int _IsSigned;
        /// <summary>
        /// Held as an int rather than a bool, so the code for signed versus unsigned comes from
        /// whoever fills it; the default is 0.
        /// </summary>
        public int IsSigned
        {
            get { return _IsSigned; }
            set { _IsSigned = value; }
        }

        /// <summary>
        /// 客户ID
        /// </summary>
        private long _CustomerID;
        public long CustomerID
        {
            get { return _CustomerID; }
            set { _CustomerID = value; }
        }

        /// <summary>
        /// 协议号
        /// </summary>
        private string _Agrmno;
        /// <summary>
        /// Agreement number, the same kind of value that AuthApplyEntity carries in Agrmno.
        /// </summary>
        public string Agrmno
        {
            get { return _Agrmno; }
            set { _Agrmno = value; }
        }

        /// <summary>
        /// 银行卡名称
        /// </summary>
        private string _BankCardName;
        public string BankCardName
        {
            get { return _BankCardName; }
            set { _BankCardName = value; }
        }

        /// <summary>
        /// 银行卡号
        /// </summary>
        private string _BankCardNumber;
        public string BankCardNumber
        {
            get { return _BankCardNumber; }
            set { _BankCardNumber = value; }
        }


        /// <summary>
        /// 银行
        /// </summary>
        private string _BankName;
        public string BankName
        {
            get { return _BankName; }
            set { _BankName = value; }
        }

        /// <summary>
        /// 银行类型
        /// </summary>
        private int _BankCardType;
        /// <summary>
        /// Card type as an int code whose values are not defined here.
        /// </summary>
        public int BankCardType
        {
            get { return _BankCardType; }
            set { _BankCardType = value; }
        }

        /// <summary>
        /// 银行代码
        /// </summary>
        private string _BankCode;
        public string BankCode
        {
            get { return _BankCode; }
            set { _BankCode = value; }
        }
    }
}
