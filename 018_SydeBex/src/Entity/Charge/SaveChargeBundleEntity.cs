/*
 * Data for a charge bundle and the bundle ID that identifies one. SaveChargeBundleEntity carries a
 * user ID, a string of charge detail IDs and three separate lists of TempDetail rows. Each row
 * describes one charge by precinct, house, customer, charge item, balance and date strings. All
 * properties are plain get/set pairs with no validation, and until set the lists are null, IDs are
 * 0 and balances are 0m.
 */
using System.Collections.Generic;

namespace SydeBex.Entity.Charge
{
    public class SaveChargeBundleEntity
    {
        private long _UserID;
        /// <summary>
        /// ChargeDetailIDs is a single string rather than a list, so this type does not define how
        /// several IDs are joined or separated.
        /// </summary>
        private string _ChargeDetailIDs;
        /// <summary>
        /// PreDetail, DepositDetail and TempDetail share the element type TempDetail, so only the
        /// list a row sits in tells one group from another.
        /// </summary>
        private List<TempDetail> _PreDetail;
        private List<TempDetail> _DepositDetail;
        private List<TempDetail> _TempDetail;

        public long UserID { get { return this._UserID ; } set { this._UserID = value; } }
        public string ChargeDetailIDs { get { return this._ChargeDetailIDs ; } set { this._ChargeDetailIDs = value; } }
        public List<TempDetail> PreDetail { get { return this._PreDetail ; } set { this._PreDetail = value; } }
        public List<TempDetail> DepositDetail { get { return this._DepositDetail; } set { this._DepositDetail = value; } }
        public List<TempDetail> TempDetail { get { return this._TempDetail ; } set { this._TempDetail = value; } }
    }

    /// <summary>
    /// Property names here are lower camel case, unlike the other classes, so any name-matched
    /// mapping sees precinctID rather than PrecinctID.
    /// </summary>
    public class TempDetail
    {
        private string _uniqueNum;
        private long _precinctID;
        private string _precinctName;
        private long _houseID;
        private string _houseName;
        private long _customerID;
        private string _customerName;
        private long _chargeItemID;
        private string _chargeItemName;
        /// <summary>
        /// balance is a decimal that defaults to 0m, while calcStartDate, calcEndDate and
        /// shouldChargeDate are unparsed strings.
        /// </summary>
        private decimal _balance;
        private string _calcStartDate;
        private string _calcEndDate;
        private string _shouldChargeDate;

        public string uniqueNum { get { return this._uniqueNum ; } set { this._uniqueNum = value; } }
        public long precinctID { get { return this._precinctID ; } set { this._precinctID = value; } }
        public string precinctName { get { return this._precinctName; } set { this._precinctName = value; } }
        public long houseID { get { return this._houseID ; } set { this._houseID = value; } }
        public string houseName { get { return this._houseName ; } set { this._houseName = value; } }
        public long customerID { get { return this._customerID ; } set { this._customerID = value; } }
        public string customerName { get { return this._customerName ; } set { this._customerName = value; } }
        public long chargeItemID { get { return this._chargeItemID ; } set { this._chargeItemID = value; } }
        public string chargeItemName { get { return this._chargeItemName ; } set { this._chargeItemName = value; } }
        public decimal balance { get { return this._balance ; } set { this._balance = value; } }
        public string calcStartDate { get { return this._calcStartDate ; } set { this._calcStartDate = value; } }
        public string calcEndDate { get { return this._calcEndDate ; } set { this._calcEndDate = value; } }
        public string shouldChargeDate { get { return this._shouldChargeDate ; } set { this._shouldChargeDate = value; } }

    }

    /// <summary>
    /// Holds only ChargeBundleID, a long that stays 0 until set, so a 0 cannot be told apart from
    /// an unset value.
    /// </summary>
    public class ChargeBundleEntity
    {
        private long _ChargeBundleID;

        public long ChargeBundleID { get { return this._ChargeBundleID ; } set { this._ChargeBundleID = value; } }
    }
}
