/*
 * Carries the input for resolving a database: a precinct short name, an access-mode int and a DBID
 * string, each a plain get/set property.
 */
namespace SydeBex.Entity.Charge
{
    public class DBRequest
    {
        //小区简称
        private string _precinctShortName;

        public string PrecinctShortName
        {
            get { return _precinctShortName; }
            set { _precinctShortName = value; }
        }



        /// <summary>
        /// The field stays 0 unless the caller assigns a value, and nothing here checks which
        /// values are allowed.
        /// </summary>
        private int _usingDBAccess;

        public int UsingDBAccess
        {
            get { return _usingDBAccess; }
            set { _usingDBAccess = value; }
        }


        // DBID
        private string _dbid;

        public string DBID
        {
            get { return _dbid; }
            set { _dbid = value; }
        }




    }
}
