/*
 * Describes a material together with stock details: amounts, pricing, class and store house names,
 * a batch number, a creation date, a computed balance and a picture ID. The earlier properties use
 * block accessors and the later ones use expression-bodied accessors, but both kinds only read and
 * write their own field. ComputedBalance is a stored decimal, and nothing in the class calculates
 * it from Amount or anything else. MaterialType is a string here and FileID a long, unlike
 * MaterialE's int MaterialType.
 */
namespace SydeBex.Entity.StorageEntity
{
    using global::System;

    public class MaterialP
    {
        /// <summary>
        /// Amount, AmountHigh and AmountLow are separate decimals starting at 0, with no ordering
        /// between them enforced.
        /// </summary>
        private decimal _amount;
        private decimal _amounthigh;
        private decimal _amountlow;
        private string _brand;
        private long _id;
        /// <summary>
        /// FileID is a long while PicID is a string. Both are kept independently, with no link made
        /// between them here.
        /// </summary>
        private long _fileid;
        /// <summary>
        /// MinOrder and Package are decimals defaulting to 0 and accept fractional or negative
        /// values without complaint.
        /// </summary>
        private decimal _minorder;
        private string _materialbarcode;
        private string _materialcode;
        private long _materialclassid;
        private string _materialdesc;
        private string _materialname;
        /// <summary>
        /// Kept as a string here, so a numeric type code taken from MaterialE must be converted to
        /// text before it is assigned.
        /// </summary>
        private string _materialtype;
        private decimal _package;
        private string _remark;
        private decimal _refprice;
        private string _spec;
        private string _unit;
        /// <summary>
        /// MaterialClassName and StoreHouseName are stored text, not looked up from
        /// MaterialClassID. They can drift from the ID if only one side is updated.
        /// </summary>
        private string _materialClassName;
        private string _storeHouseName;
        /// <summary>
        /// A DateTime defaulting to DateTime.MinValue until assigned; it is not set automatically
        /// on construction.
        /// </summary>
        private DateTime _createDate;
        /// <summary>
        /// Stored as text, so batch numbers with letters or leading zeros are kept exactly.
        /// </summary>
        private string _batchNo;
        /// <summary>
        /// Holds whatever value is assigned. Changing Amount does not change it, so an object with
        /// Amount 10 keeps its old ComputedBalance until a caller sets a new one.
        /// </summary>
        private decimal _computedBalance;
        private string _picID;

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

        public string MaterialType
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

        public string StoreHouseName
        {
            get => this._storeHouseName;
            set => this._storeHouseName = value;
        }

        public DateTime CreateDate
        {
            get => this._createDate;
            set => this._createDate = value;
        }

        public string BatchNo
        {
            get => this._batchNo;
            set => this._batchNo = value;
        }

        public decimal ComputedBalance
        {
            get => this._computedBalance;
            set => this._computedBalance = value;
        }

        public string PicID
        {
            get => this._picID;
            set => this._picID = value;
        }
    }
}
