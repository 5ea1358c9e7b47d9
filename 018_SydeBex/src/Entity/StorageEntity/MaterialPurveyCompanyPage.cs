/*
 * Carries a company name, a phone, a price and an expiry date, with no IDs. On its own, it cannot
 * be traced back to a MaterialPurveyCompanyE row. Each property only stores its value; Phone is
 * text with no format check, and ExpiryDate defaults to DateTime.MinValue.
 */
namespace SydeBex.Entity.StorageEntity
{
    using global::System;

    public class MaterialPurveyCompanyPage
    {
        private string _companyName;
        private DateTime _expirydate;
        private decimal _price;
        private string _phone;

        public string CompanyName
        {
            get
            {
                return this._companyName;
            }
            set
            {
                this._companyName = value;
            }
        }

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

        public string Phone
        {
            get
            {
                return this._phone;
            }
            set
            {
                this._phone = value;
            }
        }
    }
}
