/*
 * Returns a database connection ID as a single string property, null until set.
 */
namespace SydeBex.Entity.Charge
{
    public class DBResponse
    {
        //DBID
        private string _dbid;

        public string DBID
        {
            get { return _dbid; }
            set { _dbid = value; }
        }
    }
}
