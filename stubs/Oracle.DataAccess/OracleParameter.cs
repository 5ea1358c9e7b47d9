// Stand-in for Oracle.DataAccess.Client.OracleParameter and OracleParameterCollection of Oracle's ODP.NET
// (Oracle.DataAccess.dll): name, type, direction and value, turned into a System.Data.OracleClient parameter
// when the command runs.
using System.Collections.Generic;
using System.Data;

namespace Oracle.DataAccess.Client
{
    public class OracleParameter
    {
        public OracleParameter(string parameterName, OracleDbType oraType)
        {
            ParameterName = parameterName;
            OracleDbType = oraType;
            Direction = ParameterDirection.Input;
        }

        public OracleParameter(string parameterName, OracleDbType oraType, object obj, ParameterDirection direction)
            : this(parameterName, oraType)
        {
            Value = obj;
            Direction = direction;
        }

        public string ParameterName { get; set; }

        public OracleDbType OracleDbType { get; set; }

        public ParameterDirection Direction { get; set; }

        public object Value { get; set; }
    }

    /// <summary>
    /// ODP.NET's collection can also look up a parameter by name and add one from a name and type;
    /// this stub, a plain list, only accepts a whole OracleParameter and indexes by position.
    /// </summary>
    public class OracleParameterCollection : List<OracleParameter>
    {
        public new OracleParameter Add(OracleParameter parameter)
        {
            base.Add(parameter);
            return parameter;
        }
    }
}
