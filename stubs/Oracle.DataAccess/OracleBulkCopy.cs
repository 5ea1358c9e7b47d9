// Stand-in for Oracle.DataAccess.Client.OracleBulkCopy of Oracle's ODP.NET (Oracle.DataAccess.dll):
// writes the rows of a DataTable into the destination table, one parameterised INSERT a row,
// columns matched by the DataTable's column names.
using System;
using System.Data;
using System.Text;

namespace Oracle.DataAccess.Client
{
    public class OracleBulkCopy
    {
        private readonly OracleConnection _connection;

        public OracleBulkCopy(OracleConnection connection)
        {
            _connection = connection;
        }

        public string DestinationTableName { get; set; }

        /// <summary>
        /// Unlike ODP.NET's OracleBulkCopy, which loads by direct path and offers ColumnMappings
        /// and BatchSize, this stub has neither, so each DataTable column must carry its
        /// destination column's name.
        /// </summary>
        public void WriteToServer(DataTable table)
        {
            StringBuilder columns = new StringBuilder();
            StringBuilder values = new StringBuilder();
            for (int i = 0; i < table.Columns.Count; i++)
            {
                columns.Append(i == 0 ? "" : ", ").Append(table.Columns[i].ColumnName);
                values.Append(i == 0 ? ":p" : ", :p").Append(i);
            }
            string sqlText = "INSERT INTO " + DestinationTableName + " (" + columns + ") VALUES (" + values + ")";

            foreach (DataRow row in table.Rows)
            {
                using (System.Data.OracleClient.OracleCommand cmd = new System.Data.OracleClient.OracleCommand(sqlText, _connection.Inner))
                {
                    for (int i = 0; i < table.Columns.Count; i++)
                    {
                        cmd.Parameters.AddWithValue("p" + i, row[i] ?? DBNull.Value);
                    }
                    cmd.ExecuteNonQuery();
                }
            }
        }
    }
}
