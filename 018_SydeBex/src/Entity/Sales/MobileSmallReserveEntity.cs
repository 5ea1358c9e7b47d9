/*
 * Summarises one small reservation deposit for the mobile client: ID, house, customer, date,
 * consultant, amount and a voided flag. It has the same shape as MobilePaidEntity but its own
 * names for the date and amount fields, and it stores every value as assigned.
 */
using COSystemLib.Base;

namespace SydeBex.Entity.Sales
{
    /// <summary>
    /// 小定实体(移动端)
    /// </summary>
    public class MobileSmallReserveEntity : NSEntityBase
    {
        private long iD;
        /// <summary>
        /// 信息ID
        /// </summary>
        public long ID
        {
            get { return iD; }
            set { iD = value; }
        }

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

        /// <summary>
        /// A string, so the date format depends on whatever assigns it.
        /// </summary>
        private string smallReserveDate;
        /// <summary>
        /// 交纳日期
        /// </summary>
        public string SmallReserveDate
        {
            get { return smallReserveDate; }
            set { smallReserveDate = value; }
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

        /// <summary>
        /// A decimal with no sign or range check.
        /// </summary>
        private decimal earnestSum;
        /// <summary>
        /// 金额
        /// </summary>
        public decimal EarnestSum
        {
            get { return earnestSum; }
            set { earnestSum = value; }
        }

        /// <summary>
        /// An int flag that nothing here restricts to two values, and setting it does not adjust
        /// EarnestSum.
        /// </summary>
        private int isNegative;
        /// <summary>
        /// 是否作废
        /// </summary>
        public int IsNegative
        {
            get { return isNegative; }
            set { isNegative = value; }
        }
    }
}
