/*
 * Holds one material record as mutable properties, each a plain get and set over its own private
 * field, with no checks, conversion or change notification. Quantities and prices are decimals,
 * identifiers are longs, and text values are strings that stay null until set. Unit and BigUnit
 * sit side by side with the long UnitExchangeRatio and the int IsShowBigUnit. Nothing in the class
 * relates these values to each other, so any agreement between them has to be kept by the code
 * that fills the object.
 */
namespace SydeBex.Entity.StorageEntity
{
    public class MaterialB
    {
        /// <summary>
        /// Amount, AmountHigh and AmountLow are independent decimals that all start at 0. The class
        /// never compares them, so a low value above the high one is stored as given.
        /// </summary>
        private decimal _amount;
        private decimal _amounthigh;
        private decimal _amountlow;
        private string _bigunit;
        private string _brand;
        /// <summary>
        /// A long defaulting to 0, so an object whose ID was never assigned reads as 0.
        /// </summary>
        private long _id;
        /// <summary>
        /// Held as an int rather than a bool, so any integer is accepted and kept; how the value is
        /// read is left to the callers.
        /// </summary>
        private int _isShowBigUnit;
        private string _materialClassName;
        /// <summary>
        /// MaterialClassName and MaterialClassID are assigned separately. The name is not looked up
        /// from the ID here, so the two can disagree if only one is updated.
        /// </summary>
        private long _materialClassID;
        private string _materialcode;
        private string _materialname;
        /// <summary>
        /// RefBigPrice and RefPrice are not derived from each other or from UnitExchangeRatio, so
        /// each must be assigned on its own.
        /// </summary>
        private decimal _refbigprice;
        private decimal _refprice;
        private string _spec;
        /// <summary>
        /// A long, so only whole-number ratios can be held, and an object that never had it set
        /// carries a ratio of 0.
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

        public long MaterialClassID
        {
            get
            {
                return this._materialClassID;
            }
            set
            {
                this._materialClassID = value;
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
