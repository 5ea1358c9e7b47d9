/*
 * Describes one issued invoice: its tax and financial numbers, type, title and amount, and the
 * customer's ID, kind, tax code, address and bank account. It also holds the payment record and
 * order the invoice belongs to, and links to JPG and PDF copies. Each property is a plain wrapper
 * over a private field, with no checks or conversion.
 */
namespace SydeBex.Entity.Charge
{
    /// <summary>
    /// out
    /// </summary>
    public class BillUseInfoResult
    {
        /// <summary>
        /// 税务发票号
        /// </summary>
        private string _BillNum;
        /// <summary>
        /// Holds the tax invoice number, which is kept apart from BillCode, the financial invoice
        /// number.
        /// </summary>
        public string BillNum
        {
            get { return _BillNum; }
            set { _BillNum = value; }
        }

        /// <summary>
        /// 财务发票号
        /// </summary>
        private string _BillCode;

        /// <summary>
        /// 财务发票号
        /// </summary>
        public string BillCode
        {
            get { return _BillCode; }
            set { _BillCode = value; }
        }

        /// <summary>
        /// BillType is free text, and this class does not fix its allowed values.
        /// </summary>
        private string _BillType;

        public string BillType
        {
            get { return _BillType; }
            set { _BillType = value; }
        }

        /// <summary>
        /// 发票抬头
        /// </summary>
        private string _BillTitle;

        /// <summary>
        /// 发票抬头
        /// </summary>
        public string BillTitle
        {
            get { return _BillTitle; }
            set { _BillTitle = value; }
        }

        /// <summary>
        /// 发票金额
        /// </summary>
        private decimal _BillFund;

        /// <summary>
        /// 发票金额
        /// </summary>
        public decimal BillFund
        {
            // Stored as decimal, so amounts keep exact cents and avoid binary floating-point
            // rounding.
            get { return _BillFund; }
            set { _BillFund = value; }
        }

        /// <summary>
        /// 客户id
        /// </summary>
        private long _CustomerID;

        /// <summary>
        /// Held as a long, while AuthApplyEntity keeps CustomerID as a string, so values must be
        /// converted when moving between the two.
        /// </summary>
        public long CustomerID
        {
            get { return _CustomerID; }
            set { _CustomerID = value; }
        }

        /// <summary>
        /// 客户类型
        /// </summary>
        private int _CustomerKind;

        /// <summary>
        /// Customer type as an int code whose meanings are not defined in this class; an unset
        /// value reads as 0.
        /// </summary>
        public int CustomerKind
        {
            get { return _CustomerKind; }
            set { _CustomerKind = value; }
        }

        /// <summary>
        /// 开票日期
        /// </summary>
        private string _UsedDate;

        /// <summary>
        /// 开票日期
        /// </summary>
        public string UsedDate
        {
            // The issue date is text rather than DateTime, so sorting or comparing it depends on
            // the format it was filled with.
            get { return _UsedDate; }
            set { _UsedDate = value; }
        }

        /// <summary>
        /// 客户纳税号
        /// </summary>
        private string _CustomerTaxCode;

        /// <summary>
        /// 客户纳税号
        /// </summary>
        public string CustomerTaxCode
        {
            get { return _CustomerTaxCode; }
            set { _CustomerTaxCode = value; }
        }

        /// <summary>
        /// 缴费记录id
        /// </summary>
        private string _BillNo;

        /// <summary>
        /// ID of the payment record the invoice was issued for, kept alongside OrderNo for the
        /// order.
        /// </summary>
        public string BillNo
        {
            get { return _BillNo; }
            set { _BillNo = value; }
        }

        /// <summary>
        /// 订单单号
        /// </summary>
        private string _OrderNo;

        /// <summary>
        /// 订单单号
        /// </summary>
        public string OrderNo
        {
            get { return _OrderNo; }
            set { _OrderNo = value; }
        }

        /// <summary>
        /// 客户单位、地址、电话
        /// </summary>
        private string _CustomerAddressPhone;

        /// <summary>
        /// 客户单位、地址、电话
        /// </summary>
        public string CustomerAddressPhone
        {
            get { return _CustomerAddressPhone; }
            set { _CustomerAddressPhone = value; }
        }

        /// <summary>
        /// 客户银行账户
        /// </summary>
        private string _CustomerBankAccount;

        /// <summary>
        /// 客户银行账户
        /// </summary>
        public string CustomerBankAccount
        {
            get { return _CustomerBankAccount; }
            set { _CustomerBankAccount = value; }
        }

        /// <summary>
        /// 发票jpg连接
        /// </summary>
        private string _BillJPGUrl;

        /// <summary>
        /// Link to the invoice as a JPG image; like BillPDFUrl below, it is null until assigned.
        /// </summary>
        public string BillJPGUrl
        {
            get { return _BillJPGUrl; }
            set { _BillJPGUrl = value; }
        }

        /// <summary>
        /// 发票pdf连接
        /// </summary>
        private string _BillPDFUrl;

        public string BillPDFUrl
        {
            get { return _BillPDFUrl; }
            set { _BillPDFUrl = value; }
        }
    }
}
