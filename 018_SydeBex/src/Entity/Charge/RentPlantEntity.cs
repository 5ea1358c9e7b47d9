/*
 * Holds one line item of a rent contract: material, amount, price, unit, payment cycle settings,
 * start and end dates, and the settings for the first and next charge dates. Every property is a
 * string get/set pair over a private field, so amounts, prices, counts and dates are stored as raw
 * text with no parsing or range checks. The First* and Next* groups share one shape, a date type
 * plus month and day counts, and nothing links the two groups.
 */
namespace SydeBex.Entity.Charge
{
    public class RentPlantEntity
    {
        private string _MaterialName;
        private string _Amount;
        private string _Price;
        /// <summary>
        /// PaidCyc and PaidCycType are separate strings, and nothing here ties a cycle length to
        /// its type.
        /// </summary>
        private string _PaidCyc;
        private string _PaidCycType;
        private string _PreCycBalcnce;
        private string _BeginDate;
        private string _EndDate;
        /// <summary>
        /// The month and day counts stay strings, for example "1" and "15", and converting them to
        /// numbers is left to whoever reads this object.
        /// </summary>
        private string _FirstShouldChargeDateType;
        private string _FirstShouldChargeMonths;
        private string _FirstShouldChargeDays;
        private string _NextShouldChargeDateType;
        private string _NextShouldChargeMonths;
        private string _NextShouldChargeDays;
        private string _UnitName;

        public string MaterialName { get { return this._MaterialName; } set { this._MaterialName = value; } }
        public string Amount { get { return this._Amount; } set { this._Amount = value; } }
        public string Price { get { return this._Price; } set { this._Price = value; } }
        public string PaidCyc { get { return this._PaidCyc; } set { this._PaidCyc = value; } }
        public string PaidCycType { get { return this._PaidCycType; } set { this._PaidCycType = value; } }
        /// <summary>
        /// PreCycBalcnce keeps its spelling in both field and property; renaming the property
        /// changes the public member name that callers bind to.
        /// </summary>
        public string PreCycBalcnce { get { return this._PreCycBalcnce; } set { this._PreCycBalcnce = value; } }
        public string BeginDate { get { return this._BeginDate; } set { this._BeginDate = value; } }
        public string EndDate { get { return this._EndDate; } set { this._EndDate = value; } }
        public string FirstShouldChargeDateType { get { return this._FirstShouldChargeDateType; } set { this._FirstShouldChargeDateType = value; } }
        public string FirstShouldChargeMonths { get { return this._FirstShouldChargeMonths; } set { this._FirstShouldChargeMonths = value; } }
        public string FirstShouldChargeDays { get { return this._FirstShouldChargeDays; } set { this._FirstShouldChargeDays = value; } }
        public string NextShouldChargeDateType { get { return this._NextShouldChargeDateType; } set { this._NextShouldChargeDateType = value; } }
        public string NextShouldChargeMonths { get { return this._NextShouldChargeMonths; } set { this._NextShouldChargeMonths = value; } }
        public string NextShouldChargeDays { get { return this._NextShouldChargeDays; } set { this._NextShouldChargeDays = value; } }
        public string UnitName { get { return this._UnitName; } set { this._UnitName = value; } }


    }
}
