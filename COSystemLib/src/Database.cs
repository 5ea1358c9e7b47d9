using System.Data;
using COSystemLib.Base;

namespace COSystemLib
{
    /// <summary>Runs SQL text on the program's database (through DataSource).</summary>
    public class Database
    {
        /// <summary>Fills the table with the rows of the SQL; the answer is that of DataSource.Query.</summary>
        public ReturnCode ExecuteDataset(string sql, ParameterList pl, DataTable dt)
        {
            return DataSource.Query(sql, pl, dt);
        }

        /// <summary>Runs the SQL; the answer is that of DataSource.Execute.</summary>
        public ReturnCode Execute(string sql, ParameterList pl)
        {
            return DataSource.Execute(sql, pl);
        }
    }
}
