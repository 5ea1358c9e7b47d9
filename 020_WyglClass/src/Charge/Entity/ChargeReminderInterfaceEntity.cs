/*
 * Holds the data for a charge reminder request: a court ERP ID, a precinct short name, a business
 * number, a query time and a list of FeeList entries. Each FeeList pairs a house ID with a list of
 * integer user types. All members are plain get/set properties over private fields, with no
 * checks.
 */
using System.Collections.Generic;

namespace WyglClass.Charge.Entity
{
    public class ChargeReminderInterfaceEntity
    {
        /// <summary>
        /// Court's ERP ID
        /// </summary>
        private string _courtErpId;

        public string courtErpId
        {
            get { return _courtErpId; }
            set { _courtErpId = value; }
        }

        /// <summary>
        /// Precinct's short name
        /// </summary>
        private string _precinctShortName;

        public string precinctShortName
        {
            get { return _precinctShortName; }
            set { _precinctShortName = value; }
        }

        /// <summary>
        /// Business number
        /// </summary>
        private string _businessNumber;

        public string businessNumber
        {
            get { return _businessNumber; }
            set { _businessNumber = value; }
        }

        /// <summary>
        ///  Query date
        /// </summary>
        private string _time;

        /// <summary>
        /// The query time is held as a string, so its format is set by whoever fills it in.
        /// </summary>
        public string time
        {
            get { return _time; }
            set { _time = value; }
        }
        
        /// <summary>
        /// This stays null until it is assigned, because no list is created by default.
        /// </summary>
        private List<FeeList> _feeList;

        public List<FeeList> feeList
        {
            get { return _feeList; }
            set { _feeList = value; }
        }
    }

    public class FeeList
    {
        private string _houseId;

        public string houseId
        {
            get { return _houseId; }
            set { _houseId = value; }
        }

        /// <summary>
        /// One house can carry several integer user types.
        /// </summary>
        private List<int> _userType;

        public List<int> userType
        {
            get { return _userType; }
            set { _userType = value; }
        }
    }
}
