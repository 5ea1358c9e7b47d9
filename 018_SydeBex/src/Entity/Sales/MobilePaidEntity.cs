/*
 * Summarises one payment for a mobile list: bill ID, house, customer, payment date, consultant,
 * amount and charge type. It carries a subset of the fields in MobilePaidDetailEntity and, unlike
 * that class, derives from NSEntityBase. Every property is a direct wrapper around its private
 * field.
 */
using COSystemLib.Base;

namespace SydeBex.Entity.Sales
{
    /// <summary>
    /// 已交款实体（移动端）
    /// </summary>
    public class MobilePaidEntity : NSEntityBase
    {
        private long iD;
        /// <summary>
        /// 账单ID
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
        /// Stored as text, so sorting by it compares strings rather than dates.
        /// </summary>
        private string realDoDate;
        /// <summary>
        /// 交纳日期
        /// </summary>
        public string RealDoDate
        {
            get { return realDoDate; }
            set { realDoDate = value; }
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
        /// A decimal, the same type as ChargePaid in MobilePaidDetailEntity.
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

        private string chargeTypeName;
        /// <summary>
        /// 费项名称
        /// </summary>
        public string ChargeTypeName
        {
            get { return chargeTypeName; }
            set { chargeTypeName = value; }
        }
    }
}
