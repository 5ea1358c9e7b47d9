/*
 * Stores one monthly closing row for a warehouse and material. It holds the year and month, then
 * opening, inbound, outbound and closing figures, each as a quantity and a money value. The class
 * only holds these values and derives none of the closing figures from the others, so keeping a
 * row consistent falls to the code that fills it.
 */
namespace SydeBex.Entity.StorageEntity
{
    public class ClosingBalanceE
    {
        private long _id;
        private int _closingyear;
        /// <summary>
        /// Year and month are plain ints with no range check. An unset row reads year 0 and month
        /// 0, and a month outside 1 to 12 is stored as given.
        /// </summary>
        private int _closingmonth;
        private long _storehouseid;
        private long _materialid;
        /// <summary>
        /// Every quantity and money figure is decimal, so base-ten amounts stay exact through
        /// adding and subtracting.
        /// </summary>
        private decimal _beginamount;
        private decimal _beginbalance;
        private decimal _inamount;
        private decimal _inbalance;
        private decimal _outamount;
        private decimal _outbalance;
        private decimal _endamount;
        private decimal _endbalance;
        /// <summary>
        /// 月结ID
        /// </summary>
        public long ID
        {
            get { return _id; }
            set { _id = value; }
        }
        /// <summary>
        /// 结存年份
        /// </summary>
        public int ClosingYear
        {
            get { return _closingyear; }
            set { _closingyear = value; }
        }
        /// <summary>
        /// 结存月份
        /// </summary>
        public int ClosingMonth
        {
            get { return _closingmonth; }
            set { _closingmonth = value; }
        }
        /// <summary>
        /// 仓库ID
        /// </summary>
        public long StoreHouseID
        {
            get { return _storehouseid; }
            set { _storehouseid = value; }
        }
        /// <summary>
        /// 物料ID
        /// </summary>
        public long MaterialID
        {
            get { return _materialid; }
            set { _materialid = value; }
        }
        /// <summary>
        /// 期初数量
        /// </summary>
        public decimal BeginAmount
        {
            get { return _beginamount; }
            set { _beginamount = value; }
        }
        /// <summary>
        /// 期初金额
        /// </summary>
        public decimal BeginBalance
        {
            get { return _beginbalance; }
            set { _beginbalance = value; }
        }
        /// <summary>
        /// 入库数量
        /// </summary>
        public decimal InAmount
        {
            get { return _inamount; }
            set { _inamount = value; }
        }
        /// <summary>
        /// 入库金额
        /// </summary>
        public decimal InBalance
        {
            get { return _inbalance; }
            set { _inbalance = value; }
        }
        /// <summary>
        /// 出库数量
        /// </summary>
        public decimal OutAmount
        {
            get { return _outamount; }
            set { _outamount = value; }
        }
        /// <summary>
        /// 出库金额
        /// </summary>
        public decimal OutBalance
        {
            get { return _outbalance; }
            set { _outbalance = value; }
        }
        /// <summary>
        /// 期末数量
        /// </summary>
        public decimal EndAmount
        {
            get { return _endamount; }
            // EndAmount is stored only as assigned. With BeginAmount 100, InAmount 40 and
            // OutAmount 30 set, EndAmount still reads 0 until a caller sets it, because no setter
            // derives it.
            set { _endamount = value; }
        }
        /// <summary>
        /// 期末金额
        /// </summary>
        public decimal EndBalance
        {
            get { return _endbalance; }
            set { _endbalance = value; }
        }
    }
}
