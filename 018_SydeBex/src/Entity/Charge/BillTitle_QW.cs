/*
 * Groups the input for a bill-title lookup: a house ID, a charge item ID and two
 * database-selection values, all held as plain get/set properties with no checks.
 */
using SydeBex.Entity.Charge;
using SydeBex.Utility;
using Newtonsoft.Json;

namespace SydeBex.Entity.Charge
{
    public class BillTitle_QW
    {
        private string _houseID;
        /// <summary>
        /// 房屋ID
        /// </summary>
        public string HouseID
        {
            get { return _houseID; }
            set { _houseID = value; }
        }

        private string _chargeItemID;
        /// <summary>
        /// 费项ID
        /// </summary>
        public string ChargeItemID
        {
            get { return _chargeItemID; }
            set { _chargeItemID = value; }
        }


        /// <summary>
        /// Held as an int, so it reads 0 when never set, while the two string IDs above stay null.
        /// </summary>
        private int _usingDBAccess;

        public int UsingDBAccess
        {
            get { return _usingDBAccess; }
            set { _usingDBAccess = value; }
        }

        private string _dbid;

        public string DBID
        {
            get { return _dbid; }
            set { _dbid = value; }
        }
    }
}
