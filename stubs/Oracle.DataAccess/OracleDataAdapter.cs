// Stand-in for Oracle.DataAccess.Client.OracleDataAdapter of Oracle's ODP.NET (Oracle.DataAccess.dll):
// fills a DataSet through System.Data.OracleClient, including from REF CURSOR output parameters.
using System.Data;

namespace Oracle.DataAccess.Client
{
    public class OracleDataAdapter
    {
        private readonly OracleCommand _selectCommand;

        public OracleDataAdapter(OracleCommand selectCommand)
        {
            _selectCommand = selectCommand;
        }

        public int Fill(DataSet dataSet)
        {
            using (System.Data.OracleClient.OracleCommand inner = _selectCommand.CreateInner(-1))
            {
                System.Data.OracleClient.OracleDataAdapter adapter = new System.Data.OracleClient.OracleDataAdapter(inner);
                int result = adapter.Fill(dataSet);
                _selectCommand.CopyOutputValues(inner);
                return result;
            }
        }
    }
}
