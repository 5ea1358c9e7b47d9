/*
 * Carries the parameters for a paged bill lookup: precinct, user, a month string, page size, page
 * number, a detailType selector and the UsingDBAccess/DBID pair. Each property only stores what it
 * is given.
 */
namespace SydeBex.Entity.Charge
{
    public class BillInfo_QW_Req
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
        /// realDoMonth is a string, and no month format is checked here.
        /// </summary>
        private string _realDoMonth;

        public string realDoMonth
        {
            get { return _realDoMonth; }
            set { _realDoMonth = value; }
        }
        /// <summary>
        /// Neither pageSize nor currentPage is range-checked, and both read 0 if never set.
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

        /// <summary>
        /// detailType reads 0 when unset, and this class defines no list of allowed values.
        /// </summary>
        private int _detailType;

        public int detailType
        {
            get { return _detailType; }
            set { _detailType = value; }
        }

    }
}
