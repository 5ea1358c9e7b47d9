/*
 * Runs query text into a DataTable through a new Database instance per call and returns its
 * ReturnCode.
 */
using System.Data;
using COSystemLib.Base;

namespace ObteLix.BI.Base
{
    public class DataSource
    {
        public static ReturnCode Query(string commandText, DataTable dt)
        {
            Database _db = new Database();
            return _db.ExecuteDataset(commandText, dt);
        }
    }
}
