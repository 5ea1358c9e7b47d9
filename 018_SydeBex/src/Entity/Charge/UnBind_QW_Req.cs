/*
 * Holds an int customerId, an externalUserId, a userId and the UsingDBAccess/DBID pair, all stored
 * without checks.
 */
namespace SydeBex.Entity.Charge
{
    public class UnBind_QW_Req
    {
        /// <summary>
        /// An unset customerId reads 0, and nothing here distinguishes that from a real id.
        /// </summary>
        private int _customerId;

        public int customerId
        {
            get { return _customerId; }
            set { _customerId = value; }
        }
        private string _externalUserId;

        public string externalUserId
        {
            get { return _externalUserId; }
            set { _externalUserId = value; }
        }
        private string _userId;

        public string userId
        {
            get { return _userId; }
            set { _userId = value; }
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
