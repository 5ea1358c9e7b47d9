/*
 * Holds one row of a material listing: quantities, unit and big-unit data, prices, class name and
 * code, an ancestor name and a store house name. It has all of MaterialB's members except
 * MaterialClassID, and adds AncestorName, BigAmount, MaterialClassCode and StoreHouseName. Rows
 * therefore cannot be matched to a class by ID from this object alone. All properties are plain
 * get and set pairs, and none is derived from another.
 */
namespace SydeBex.Entity.StorageEntity
{
    public class MaterialQueryList
    {
        /// <summary>
        /// Amount, AmountHigh and AmountLow are separate decimals defaulting to 0, with no ordering
        /// enforced.
        /// </summary>
        private decimal _amount;
        private decimal _amounthigh;
        private decimal _amountlow;
        /// <summary>
        /// Stored text; no class hierarchy is walked here to produce it.
        /// </summary>
        private string _ancestorname;
        private string _bigunit;
        /// <summary>
        /// An independent stored decimal; setting Amount or UnitExchangeRatio leaves it unchanged.
        /// For example, changing Amount from 24 to 36 keeps whatever BigAmount already held.
        /// </summary>
        private decimal _bigamount;
        private string _brand;
        /// <summary>
        /// A long defaulting to 0, not tied to any class or store house ID.
        /// </summary>
        private long _id;
        /// <summary>
        /// An int switch with no range check, so any integer is kept.
        /// </summary>
        private int _isShowBigUnit;
        private string _materialClassName;
        /// <summary>
        /// MaterialClassCode and MaterialClassName are separate strings, so the code is not derived
        /// from the name or the other way round.
        /// </summary>
        private string _materialClassCode;
        private string _materialcode;
        private string _materialname;
        /// <summary>
        /// RefBigPrice and RefPrice are stored apart, and neither is recalculated when the other or
        /// UnitExchangeRatio changes.
        /// </summary>
        private decimal _refbigprice;
        private decimal _refprice;
        private string _spec;
        /// <summary>
        /// Plain text with no store house ID beside it in this class.
        /// </summary>
        private string _storehousename;
        /// <summary>
        /// A long ratio that reads 0 whenever it was never set.
        /// </summary>
        private long _unitExchangeRatio;
        private string _unit;

        public decimal Amount
        {
            get
            {
                return this._amount;
            }
            set
            {
                this._amount = value;
            }
        }

        public decimal AmountHigh
        {
            get
            {
                return this._amounthigh;
            }
            set
            {
                this._amounthigh = value;
            }
        }

        public decimal AmountLow
        {
            get
            {
                return this._amountlow;
            }
            set
            {
                this._amountlow = value;
            }
        }

        public string AncestorName
        {
            get
            {
                return this._ancestorname;
            }
            set
            {
                this._ancestorname = value;
            }
        }

        public string BigUnit
        {
            get
            {
                return this._bigunit;
            }
            set
            {
                this._bigunit = value;
            }
        }

        public decimal BigAmount
        {
            get
            {
                return this._bigamount;
            }
            set
            {
                this._bigamount = value;
            }
        }

        public string Brand
        {
            get
            {
                return this._brand;
            }
            set
            {
                this._brand = value;
            }
        }

        public long ID
        {
            get
            {
                return this._id;
            }
            set
            {
                this._id = value;
            }
        }

        public int IsShowBigUnit
        {
            get
            {
                return this._isShowBigUnit;
            }
            set
            {
                this._isShowBigUnit = value;
            }
        }

        public string MaterialClassName
        {
            get
            {
                return this._materialClassName;
            }
            set
            {
                this._materialClassName = value;
            }
        }

        public string MaterialClassCode
        {
            get
            {
                return this._materialClassCode;
            }
            set
            {
                this._materialClassCode = value;
            }
        }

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

        public decimal RefBigPrice
        {
            get
            {
                return this._refbigprice;
            }
            set
            {
                this._refbigprice = value;
            }
        }

        public decimal RefPrice
        {
            get
            {
                return this._refprice;
            }
            set
            {
                this._refprice = value;
            }
        }

        public string Spec
        {
            get
            {
                return this._spec;
            }
            set
            {
                this._spec = value;
            }
        }

        public string StoreHouseName
        {
            get
            {
                return this._storehousename;
            }
            set
            {
                this._storehousename = value;
            }
        }

        public long UnitExchangeRatio
        {
            get
            {
                return this._unitExchangeRatio;
            }
            set
            {
                this._unitExchangeRatio = value;
            }
        }

        public string Unit
        {
            get
            {
                return this._unit;
            }
            set
            {
                this._unit = value;
            }
        }
    }
}
