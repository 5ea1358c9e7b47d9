/*
 * Holds the full detail of one payment record for the mobile client. It covers the house, customer
 * and consultant the payment belongs to, the charge type and subject, the amount, receipt number
 * and date, the bank account, and flags for posting and voiding. Unlike MobilePaidEntity, which
 * carries a subset of these values, this class has no base class. Each property wraps its own
 * private field and accepts any value without checks or conversion.
 */
using COSystemLib.Base;

namespace SydeBex.Entity.Sales
{
    /// <summary>
    /// 已交款详情实体（移动端）
    /// </summary>
    public class MobilePaidDetailEntity
    {
        private string houseName;
        /// <summary>
        /// 房间名称
        /// </summary>
        public string HouseName
        {
            get { return houseName; }
            set { houseName = value; }
        }

        private string customerName;
        /// <summary>
        /// 客户姓名
        /// </summary>
        public string CustomerName
        {
            get { return customerName; }
            set { customerName = value; }
        }

        private string chargeTypeName;
        /// <summary>
        /// 费项名称
        /// </summary>
        public string ChargeTypeName
        {
            get { return chargeTypeName; }
            set { chargeTypeName = value; }
        }

        private string subjectName;
        /// <summary>
        /// 科目名称
        /// </summary>
        public string SubjectName
        {
            get { return subjectName; }
            set { subjectName = value; }
        }

        /// <summary>
        /// A decimal keeps the exact amount without binary rounding, while its sign and scale stay
        /// as assigned.
        /// </summary>
        private decimal chargePaid;
        /// <summary>
        /// 金额
        /// </summary>
        public decimal ChargePaid
        {
            get { return chargePaid; }
            set { chargePaid = value; }
        }

        private string billNum;
        /// <summary>
        /// 收据编号
        /// </summary>
        public string BillNum
        {
            get { return billNum; }
            set { billNum = value; }
        }

        /// <summary>
        /// A string, not a DateTime, so its format is whatever the source supplied.
        /// </summary>
        private string realDoDate;
        /// <summary>
        /// 交款日期
        /// </summary>
        public string RealDoDate
        {
            get { return realDoDate; }
            set { realDoDate = value; }
        }

        private string dealUserName;
        /// <summary>
        /// 经手人
        /// </summary>
        public string DealUserName
        {
            get { return dealUserName; }
            set { dealUserName = value; }
        }

        /// <summary>
        /// This is display text, not a numeric flag, and it is separate from IsCanCheck, which is
        /// an int.
        /// </summary>
        private string isCheckName;
        /// <summary>
        /// 是否出账
        /// </summary>
        public string IsCheckName
        {
            get { return isCheckName; }
            set { isCheckName = value; }
        }

        private string businessUserName;
        /// <summary>
        /// 置业顾问
        /// </summary>
        public string BusinessUserName
        {
            get { return businessUserName; }
            set { businessUserName = value; }
        }

        private string remark;
        /// <summary>
        /// 账单摘要
        /// </summary>
        public string Remark
        {
            get { return remark; }
            set { remark = value; }
        }

        /// <summary>
        /// Defaults to 0 when never assigned.
        /// </summary>
        private long iD;
        /// <summary>
        /// 账单ID
        /// </summary>
        public long ID
        {
            get { return iD; }
            set { iD = value; }
        }

        /// <summary>
        /// This type key is a string, while ID and PrecinctID are long.
        /// </summary>
        private string squareTypeID;
        /// <summary>
        /// 支出类型ID
        /// </summary>
        public string SquareTypeID
        {
            get { return squareTypeID; }
            set { squareTypeID = value; }
        }

        private string squareTypeName;
        /// <summary>
        /// 支出类型
        /// </summary>
        public string SquareTypeName
        {
            get { return squareTypeName; }
            set { squareTypeName = value; }
        }

        /// <summary>
        /// The card number and the account name are separate plain strings, neither with a format
        /// check.
        /// </summary>
        private string bankAccountValue;
        /// <summary>
        /// 账户卡号
        /// </summary>
        public string BankAccountValue
        {
            get { return bankAccountValue; }
            set { bankAccountValue = value; }
        }

        private string bankAccountName;
        /// <summary>
        /// 账户名
        /// </summary>
        public string BankAccountName
        {
            get { return bankAccountName; }
            set { bankAccountName = value; }
        }

        
        /// <summary>
        /// An int with no range check, so any integer is kept as given.
        /// </summary>
        private int isCanCheck;
        /// <summary>
        /// 是否能作废
        /// </summary>
        public int IsCanCheck
        {
            get { return isCanCheck; }
            set { isCanCheck = value; }
        }

        /// <summary>
        /// Defaults to 0 when never assigned.
        /// </summary>
        private long precinctID;
        /// <summary>
        /// 项目ID
        /// </summary>
        public long PrecinctID
        {
            get { return precinctID; }
            set { precinctID = value; }
        }
    }
}
