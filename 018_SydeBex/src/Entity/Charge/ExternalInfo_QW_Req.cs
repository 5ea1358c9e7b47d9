/*
 * Has the same parameters as BillInfo_QW_Req except realDoMonth: precinct, user, a detailType
 * selector, page size, page number and the UsingDBAccess/DBID pair, all stored without checks.
 */
namespace SydeBex.Entity.Charge
{
    public class ExternalInfo_QW_Req
    {
        private string _precinctId;

        public string precinctId
        {
            get { return _precinctId; }
            set { _precinctId = value; }
        }
        private string _userId;

        public string userId
        {
            get { return _userId; }
            set { _userId = value; }
        }

        /// <summary>
        /// detailType reads 0 when unset, and no allowed values are defined here.
        /// </summary>
        private int _detailType;

        public int detailType
        {
            get { return _detailType; }
            set { _detailType = value; }
        }
        /// <summary>
        /// Page size and page number are not range-checked, and both read 0 if never set.
        /// </summary>
        private int _pageSize;

        public int pageSize
        {
            get { return _pageSize; }
            set { _pageSize = value; }
        }
        private int _currentPage;

        public int currentPage
        {
            get { return _currentPage; }
            set { _currentPage = value; }
        }
        private int _usingDBAccess;

        public int UsingDBAccess
        {
            get { return _usingDBAccess; }
            set { _usingDBAccess = value; }
        }

        private string _dBID;

        public string DBID
        {
            get { return _dBID; }
            set { _dBID = value; }
        }

    }
}
