/*
 * Carries a house ID plus the UsingDBAccess and DBID pair seen on the other charge request types,
 * as plain read/write properties with nothing derived or checked.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
namespace SydeBex.Entity.Charge
{
    public class ProjectReportEntity
    {
        private long houseID;
        private int usingDBAccess;
        private string dBID;

        public long HouseID
        {
            get { return houseID; }
            set { houseID = value; }
        }

        public int UsingDBAccess
        {
            get { return usingDBAccess; }
            set { usingDBAccess = value; }
        }

        public string DBID
        {
            get { return dBID; }
            set { dBID = value; }
        }
    }
}
