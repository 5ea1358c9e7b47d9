/*
 * Carries the parameters of a stock query: material ID, code, name, class and bar code, store
 * house, stock status, in/out type, a free query string and paging values. Every property stores
 * what it is given, so unset numbers read 0 and unset strings read null. Any special meaning of 0
 * or null is decided by the code that consumes the object.
 */
namespace SydeBex.Entity.StorageEntity
{
    public class StockCondition
    {

        private long _materialid;
        public long MaterialID
        {
            get { return _materialid; }
            set { _materialid = value; }
        }

        /// <summary>
        /// PageSize and PageIndex are not clamped or validated, and a fresh object has both at 0.
        /// Whether the index starts at 0 or 1 is not fixed here.
        /// </summary>
        private int _pageSize;
        public int PageSize
        {
            get { return _pageSize; }
            set { _pageSize = value; }
        }

        private int _pageIndex;
        public int PageIndex
        {
            get { return _pageIndex; }
            set { _pageIndex = value; }
        }

        private string _queryCondition;
        public string QueryCondition
        {
            get { return _queryCondition; }
            set { _queryCondition = value; }
        }

        private long _storeHouseID;
        public long StoreHouseID
        {
            get { return _storeHouseID; }
            set { _storeHouseID = value; }
        }

        private string _materialcode;
        public string MaterialCode
        {
            get { return _materialcode; }
            set { _materialcode = value; }
        }
        private string _materialname;
        public string MaterialName
        {
            get { return _materialname; }
            set { _materialname = value; }
        }

        private long _materialclassid;
        public long MaterialClassID
        {
            get { return _materialclassid; }
            set { _materialclassid = value; }
        }
        /// <summary>
        /// StockStatus and InOutType are plain ints with no range check.
        /// </summary>
        private int _stockStatus;
        public int StockStatus
        {
            get { return _stockStatus; }
            set { _stockStatus = value; }
        }

        private string _materialbarcode;
        public string MaterialBarCode
        {
            get { return _materialbarcode; }
            set { _materialbarcode = value; }
        }

        private int _inOutType;
        public int InOutType
        {
            get
            {
                return _inOutType;
            }

            set
            {
                _inOutType = value;
            }
        }
    }
}
