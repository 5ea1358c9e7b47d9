/*
 * Carries filter values and paging numbers: a material code, name and bar code, a class ID, a
 * store house ID, a stock status, a free-form query string, and a page index and size. Each
 * property only stores what it is given. Unset strings are null and unset numbers are 0, and the
 * class supplies no other defaults, so any reader that wants to treat null or 0 as "not given"
 * must do so itself.
 */
namespace SydeBex.Entity.StorageEntity
{
    public class MaterialCondition
    {
        private string _materialcode;
        private string _materialname;
        private long _materialclassid;
        private string _materialbarcode;
        /// <summary>
        /// A free-form string kept apart from the specific code, name and bar code values; nothing
        /// here combines it with them.
        /// </summary>
        private string _queryCondition;
        /// <summary>
        /// PageIndex and PageSize accept any int, including 0 and negatives. Whether the index
        /// counts from 0 or from 1 is decided by the code that reads it.
        /// </summary>
        private int _pageIndex;
        private int _pageSize;
        /// <summary>
        /// A long defaulting to 0, assigned independently of MaterialClassID.
        /// </summary>
        private long _storeHouseID;
        /// <summary>
        /// An int with no range check, so the meaning of each value lives with the caller.
        /// </summary>
        private int _stockStatus;

        public string MaterialCode
        {
            get
            {
                return this._materialcode;
            }
            set
            {
                this._materialcode = value;
            }
        }

        public string MaterialName
        {
            get
            {
                return this._materialname;
            }
            set
            {
                this._materialname = value;
            }
        }

        public long MaterialClassID
        {
            get
            {
                return this._materialclassid;
            }
            set
            {
                this._materialclassid = value;
            }
        }

        public string MaterialBarCode
        {
            get
            {
                return this._materialbarcode;
            }
            set
            {
                this._materialbarcode = value;
            }
        }

        public string QueryCondition
        {
            get
            {
                return this._queryCondition;
            }
            set
            {
                this._queryCondition = value;
            }
        }

        public int PageIndex
        {
            get
            {
                return this._pageIndex;
            }
            set
            {
                this._pageIndex = value;
            }
        }

        public int PageSize
        {
            get
            {
                return this._pageSize;
            }
            set
            {
                this._pageSize = value;
            }
        }

        public long StoreHouseID
        {
            get
            {
                return this._storeHouseID;
            }
            set
            {
                this._storeHouseID = value;
            }
        }

        public int StockStatus
        {
            get
            {
                return this._stockStatus;
            }
            set
            {
                this._stockStatus = value;
            }
        }
    }
}
