/*
 * Carries a string of houses, a begin date and an end date as strings, plus the UsingDBAccess/DBID
 * pair. Nothing is parsed or validated here.
 */
namespace SydeBex.Entity.Charge
{
    public class QWChargeInfoReq
    {
        /// <summary>
        /// HouseArray is one string, not a collection, and this class does not define how several
        /// houses are packed into it.
        /// </summary>
        private string _HouseArray;

        public string HouseArray
        {
            get { return _HouseArray; }
            set { _HouseArray = value; }
        }

        /// <summary>
        /// Both dates are strings, and no parsing or begin-before-end check happens here.
        /// </summary>
        private string _BeginDate;

        public string BeginDate
        {
            get { return _BeginDate; }
            set { _BeginDate = value; }
        }

        private string _EndDate;

        public string EndDate
        {
            get { return _EndDate; }
            set { _EndDate = value; }
        }

        private int _UsingDBAccess;

        public int UsingDBAccess
        {
            get { return _UsingDBAccess; }
            set { _UsingDBAccess = value; }
        }

        private string _DBID;

        public string DBID
        {
            get { return _DBID; }
            set { _DBID = value; }
        }

    }
}
