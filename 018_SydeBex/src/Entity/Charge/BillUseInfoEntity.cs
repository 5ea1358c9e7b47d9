/*
 * Carries the filter for an invoice-usage lookup: one house and customer, a date window, and a
 * page size and index. Every member is a property over a private field with no checks, so unset
 * numbers read 0 and unset strings read null.
 */
namespace SydeBex.Entity.Charge
{
    /// <summary>
    /// in
    /// </summary>
    public class BillUseInfoEntity
    {
        /// <summary>
        /// 房屋ID
        /// </summary>
        private string _HouseID;
        public string HouseID
        {
            get { return _HouseID; }
            set { _HouseID = value; }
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
        /// 导出开始时间
        /// </summary>
        private string _BeginDate;
        public string BeginDate
        {
            get { return _BeginDate; }
            set { _BeginDate = value; }
        }

        /// <summary>
        /// 导出结束时间
        /// </summary>
        private string _EndDate;
        /// <summary>
        /// Both dates are kept as text, so their format is whatever the caller supplies, and
        /// nothing here parses them or checks that the begin date comes before the end date.
        /// </summary>
        public string EndDate
        {
            get { return _EndDate; }
            set { _EndDate = value; }
        }

        /// <summary>
        /// 分页大小
        /// </summary>
        private int _PageSize;
        public int PageSize
        {
            get { return _PageSize; }
            set { _PageSize = value; }
        }

        /// <summary>
        /// 页码
        /// </summary>
        private int _PageIndex;
        public int PageIndex
        {
            get { return _PageIndex; }
            set { _PageIndex = value; }
        }
    }
}
