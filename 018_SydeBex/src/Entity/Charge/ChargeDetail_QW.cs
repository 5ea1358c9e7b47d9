/*
 * Carries a paged query over charge details: several houses in one string, database-selection
 * values, and page size and index, all stored without validation.
 */
using SydeBex.Entity.Charge;
using SydeBex.Utility;
using Newtonsoft.Json;

namespace SydeBex.Entity.Charge
{
    public class ChargeDetail_QW
    {
        /// <summary>
        /// The houses travel as one string rather than a collection, so any splitting or format is
        /// left to whoever reads it.
        /// </summary>
        private string _houseArray;

        public string HouseArray
        {
            get { return _houseArray; }
            set { _houseArray = value; }
        }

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
        /// <summary>
        /// Page size and index read 0 when unset, and no range or starting index is enforced here.
        /// </summary>
        private int _pagesize;

        public int PageSize
        {
            get { return _pagesize; }
            set { _pagesize = value; }
        }

        private int _pageindex;

        public int PageIndex
        {
            get { return _pageindex; }
            set { _pageindex = value; }
        }
    }
}
