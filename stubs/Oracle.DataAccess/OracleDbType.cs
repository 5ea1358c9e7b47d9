// Stand-in for Oracle.DataAccess.Client.OracleDbType of Oracle's ODP.NET (Oracle.DataAccess.dll):
// the types the callers name, mapped to System.Data.OracleClient.OracleType.
using System.Data.OracleClient;

namespace Oracle.DataAccess.Client
{
    public enum OracleDbType
    {
        Int16,
        Long,
        RefCursor,
        Varchar2
    }

    internal static class OracleDbTypeMap
    {
        internal static OracleType ToOracleType(OracleDbType dbType)
        {
            switch (dbType)
            {
                case OracleDbType.Int16:
                    return OracleType.Int16;
                case OracleDbType.Long:
                    // ODP's Long is Oracle's LONG column type (long character data).
                    return OracleType.LongVarChar;
                case OracleDbType.RefCursor:
                    return OracleType.Cursor;
                default:
                    return OracleType.VarChar;
            }
        }
    }
}
