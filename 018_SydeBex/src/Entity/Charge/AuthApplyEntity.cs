namespace SydeBex.Entity.Charge
{
    /// <summary>
    /// Request object for bank-card authorisation. Here CustomerID is a string, although the
    /// signing result holds it as a long.
    /// </summary>
    public class AuthApplyEntity
    {
        /// <summary>
        /// 客户ID
        /// </summary>
        private string _CustomerID;

        /// <summary>
        /// 客户ID
        /// </summary>
        public string CustomerID
        {
            get { return _CustomerID; }
            set { _CustomerID = value; }
        }

        /// <summary>
        /// 商户ID
        /// </summary>
        private string _MerChantID;

        /// <summary>
        /// 商户ID
        /// </summary>
        public string MerChantID
        {
            // MerChantID keeps this mixed-case spelling, and anything that binds by property name
            // depends on it.
            get { return _MerChantID; }
            set { _MerChantID = value; }
        }

        /// <summary>
        /// 银行账户
        /// </summary>
        private string _BankCardNumber;

        /// <summary>
        /// 银行账户
        /// </summary>
        public string BankCardNumber
        {
            get { return _BankCardNumber; }
            set { _BankCardNumber = value; }
        }

        /// <summary>
        /// 账户姓名
        /// </summary>
        private string _BankCardName;

        /// <summary>
        /// 账户姓名
        /// </summary>
        public string BankCardName
        {
            get { return _BankCardName; }
            set { _BankCardName = value; }
        }

        /// <summary>
        /// 银行名称
        /// </summary>
        private string _BankName;

        /// <summary>
        /// 银行名称
        /// </summary>
        public string BankName
        {
            get { return _BankName; }
            set { _BankName = value; }
        }

        /// <summary>
        /// 证件号码
        /// </summary>
        private string _CertificateNo;

        /// <summary>
        /// 证件号码
        /// </summary>
        public string CertificateNo
        {
            // CertificateNo is an identity document number and is stored as plain text in this
            // object.
            get { return _CertificateNo; }
            set { _CertificateNo = value; }
        }

        /// <summary>
        /// 银行卡手机号
        /// </summary>
        private string _MobileNo;

        /// <summary>
        /// 银行卡手机号
        /// </summary>
        public string MobileNo
        {
            // MobileNo must be the phone number registered with the bank card, since the
            // verification code is tied to it.
            get { return _MobileNo; }
            set { _MobileNo = value; }
        }

        /// <summary>
        /// 验证码
        /// </summary>
        private string _VerifyCode;

        /// <summary>
        /// 验证码
        /// </summary>
        public string VerifyCode
        {
            // VerifyCode is the verification code the user enters for this request.
            get { return _VerifyCode; }
            set { _VerifyCode = value; }
        }

        /// <summary>
        /// 交易流水（申请单号）
        /// </summary>
        private string _REQSN;

        /// <summary>
        /// 交易流水（申请单号）
        /// </summary>
        public string REQSN
        {
            // REQSN is the application serial number; it identifies this request and links it to
            // the verification step.
            get { return _REQSN; }
            set { _REQSN = value; }
        }

        /// <summary>
        /// 支付渠道类型代码
        /// </summary>
        private string _BankCode;

        /// <summary>
        /// 支付渠道类型代码
        /// </summary>
        public string BankCode
        {
            // Although it is named BankCode, this field holds the payment channel type code.
            get { return _BankCode; }
            set { _BankCode = value; }
        }

        /// <summary>
        /// 协议号
        /// </summary>
        private string _Agrmno;

        /// <summary>
        /// Agrmno is the agreement number and is named the same as in CustomerBankSigningEntity.
        /// </summary>
        public string Agrmno
        {
            get { return _Agrmno; }
            set { _Agrmno = value; }
        }
    }
}
