using System.Data;
using System.Data.SqlClient;
using COSystemLib.Base;

namespace COSystemLib.Ado
{
    /// <summary>The settings and code lists of System_ParamValue, by type and value.</summary>
    public class SystemParamValue
    {
        private const string NameSql = "select ParamValueName from System_ParamValue where ParamTypeID = @ParamTypeID and ParamValue = @ParamValue";

        private static ParameterList NameParameters(string paramTypeId, string paramValue)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ParamTypeID", SqlDbType.VarChar, 50, paramTypeId);
            pl.addParameter("@ParamValue", SqlDbType.VarChar, 50, paramValue);
            return pl;
        }

        private static string FirstCell(DataTable dt)
        {
            return dt.Rows.Count > 0 ? PublicFuction.CNullToStr(dt.Rows[0][0]) : string.Empty;
        }

        /// <summary>The name set for a value of a type; empty where there is none.</summary>
        public string getParamValue(string paramTypeId, string paramValue)
        {
            DataTable dt = new DataTable();
            DataSource.Query(NameSql, NameParameters(paramTypeId, paramValue), dt);
            return FirstCell(dt);
        }

        public string getParamValue(SqlConnection connection, string paramTypeId, string paramValue)
        {
            DataTable dt = new DataTable();
            DataSource.Query(connection, NameSql, NameParameters(paramTypeId, paramValue), dt);
            return FirstCell(dt);
        }

        /// <summary>All the values of a type, in their order.</summary>
        public DataTable queryParam(long paramTypeId)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ParamTypeID", SqlDbType.BigInt, 0, paramTypeId);
            DataTable dt = new DataTable();
            DataSource.Query("select * from System_ParamValue where ParamTypeID = @ParamTypeID order by ParamValueID", pl, dt);
            return dt;
        }
    }
}
