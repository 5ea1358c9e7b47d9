/*
 * Associates a MaterialID and a PurveyID with a price and an expiry date, all as plain settable
 * properties. ExpiryDate defaults to DateTime.MinValue and is never compared with the current time
 * here, so whether an entry has lapsed is decided by the caller.
 */
namespace SydeBex.Entity.StorageEntity
{
    using global::System;

    public class MaterialPurveyCompanyE
    {
        private DateTime _expirydate;
        private long _id;
        private long _materialid;
        /// <summary>
        /// A decimal price with default 0 and no lower bound.
        /// </summary>
        private decimal _price;
        private long _purveyid;

        public DateTime ExpiryDate
        {
            get
            {
                return this._expirydate;
            }
            set
            {
                this._expirydate = value;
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

        public long MaterialID
        {
            get
            {
                return this._materialid;
            }
            set
            {
                this._materialid = value;
            }
        }

        public decimal Price
        {
            get
            {
                return this._price;
            }
            set
            {
                this._price = value;
            }
        }

        public long PurveyID
        {
            get
            {
                return this._purveyid;
            }
            set
            {
                this._purveyid = value;
            }
        }
    }
}
