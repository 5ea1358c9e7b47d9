/*
 * HouseInfo_QW_Req carries an externalUserId and a userId, and NCBillInfo carries a bill number
 * and a state string. Both also have the UsingDBAccess/DBID pair, and both store values as given
 * with no checks.
 */
namespace SydeBex.Entity.Charge
{
    public class HouseInfo_QW_Req
    {
        /// <summary>
        /// All three backing fields are declared up front, and the properties for externalUserId
        /// and userId come at the end of the class.
        /// </summary>
        private string _externalUserId;
        private string _userId;
        private int _usingDBAccess ;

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

        public string externalUserId
        {
            get { return _externalUserId; }
            set { _externalUserId = value; }
        }
        public string userId
        {
            get { return _userId; }
            set { _userId = value; }
        }

    }

    public class NCBillInfo
    {
        private string _BillNo;

        public string BillNo
        {
            get { return _BillNo; }
            set { _BillNo = value; }
        }
        /// <summary>
        /// State is free text, and no allowed values are defined here.
        /// </summary>
        private string _State;

        public string State
        {
            get { return _State; }
            set { _State = value; }
        }
        private int _usingDBAccess;

        public int UsingDBAccess
        {
            get { return _usingDBAccess; }
            set { _usingDBAccess = value; }
        }
        private string _DBID;

        public string DBID
        {
            get { return _DBID; }
            set { _DBID = value; }
        }
    }
}
