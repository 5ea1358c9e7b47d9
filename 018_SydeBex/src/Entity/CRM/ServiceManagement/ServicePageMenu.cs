/*
 * Defines two small carriers. ServicePageMenu holds a user ID and a precinct ID as longs, and
 * ServicePageMenuNum holds a menu ID, a name and a TackNum value as strings. No code links the two
 * types or checks their values.
 */
using SydeBex.Entity.BaseObj;

namespace SydeBex.Entity.CRM.ServiceManagement
{
    public class ServicePageMenu
    {
        private long _UserId;
        public long UserId
        {
            get { return _UserId; }
            set { _UserId = value; }
        }

        private long _PrecinctID;
        public long PrecinctID
        {
            get { return _PrecinctID; }
            set { _PrecinctID = value; }
        }
    }

    public class ServicePageMenuNum
    {
        private string _MenuID;
        public string MenuID
        {
            get { return _MenuID; }
            set { _MenuID = value; }
        }

        private string _MenuName;
        public string MenuName
        {
            get { return _MenuName; }
            set { _MenuName = value; }
        }

        /// <summary>
        /// Stored as a string, not a number.
        /// </summary>
        private string _TackNum;
        public string TackNum
        {
            get { return _TackNum; }
            set { _TackNum = value; }
        }

    }
}
