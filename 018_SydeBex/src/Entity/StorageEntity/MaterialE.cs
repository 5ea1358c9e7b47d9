/*
 * Represents a full material record with audit fields alongside identity, classification, stock
 * limits, ordering and pricing values. The audit fields are the creator and updater user IDs and
 * their DateTime stamps. Every property is a direct get and set over one private field, with no
 * validation and no automatic timestamps. CreateDate and UpdateDate therefore stay at
 * default(DateTime), which is DateTime.MinValue, until something assigns them. MaterialType is an
 * int here while MaterialP holds a string, so values moved between those classes need converting.
 */
namespace SydeBex.Entity.StorageEntity
{
    using global::System;

    public class MaterialE
    {
        /// <summary>
        /// AmountHigh and AmountLow default to 0 and are never checked against each other here.
        /// </summary>
        private decimal _amounthigh;
        private decimal _amountlow;
        private string _brand;
        /// <summary>
        /// Stored as plain text; the class offers no fixed set of allowed values.
        /// </summary>
        private string _costarithmetic;
        private DateTime _createdate;
        /// <summary>
        /// CreateUserID and UpdateUserID are longs that default to 0. This class never fills them
        /// itself.
        /// </summary>
        private long _createuserid;
        /// <summary>
        /// A long here, as in MaterialP, while MaterialPurchaseE keeps its FileID as a string.
        /// </summary>
        private long _fileid;
        /// <summary>
        /// A long defaulting to 0, so an object whose ID was never set reads as 0.
        /// </summary>
        private long _id;
        /// <summary>
        /// An int, not a bool, so values other than 0 and 1 are kept as they are.
        /// </summary>
        private int _isdisable;
        private string _materialbarcode;
        private string _materialcode;
        private long _materialclassid;
        private string _materialname;
        /// <summary>
        /// An int here, while MaterialP holds its MaterialType as a string, so moving a value
        /// between the two needs an explicit conversion.
        /// </summary>
        private int _materialtype;
        /// <summary>
        /// MinOrder and Package are decimals defaulting to 0. Fractional values are allowed and no
        /// minimum is enforced.
        /// </summary>
        private decimal _minorder;
        private decimal _package;
        private string _remark;
        private decimal _refprice;
        private string _spec;
        private long _updateuserid;
        /// <summary>
        /// Like CreateDate, this is not touched when other properties change; callers must set it
        /// themselves.
        /// </summary>
        private DateTime _updatedate;
        /// <summary>
        /// A single unit string. Unlike MaterialB, this class has no BigUnit or UnitExchangeRatio.
        /// </summary>
        private string _unit;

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

        public string CostArithmetic
        {
            get
            {
                return this._costarithmetic;
            }
            set
            {
                this._costarithmetic = value;
            }
        }

        public DateTime CreateDate
        {
            get
            {
                return this._createdate;
            }
            set
            {
                this._createdate = value;
            }
        }

        public long CreateUserID
        {
            get
            {
                return this._createuserid;
            }
            set
            {
                this._createuserid = value;
            }
        }

        public long FileID
        {
            get
            {
                return this._fileid;
            }
            set
            {
                this._fileid = value;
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

        public int IsDisable
        {
            get
            {
                return this._isdisable;
            }
            set
            {
                this._isdisable = value;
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

        public int MaterialType
        {
            get
            {
                return this._materialtype;
            }
            set
            {
                this._materialtype = value;
            }
        }

        public decimal MinOrder
        {
            get
            {
                return this._minorder;
            }
            set
            {
                this._minorder = value;
            }
        }

        public decimal Package
        {
            get
            {
                return this._package;
            }
            set
            {
                this._package = value;
            }
        }

        public string Remark
        {
            get
            {
                return this._remark;
            }
            set
            {
                this._remark = value;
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

        public long UpdateUserID
        {
            get
            {
                return this._updateuserid;
            }
            set
            {
                this._updateuserid = value;
            }
        }

        public DateTime UpdateDate
        {
            get
            {
                return this._updatedate;
            }
            set
            {
                this._updatedate = value;
            }
        }
    }
}
