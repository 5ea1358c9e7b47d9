// Stand-in for Oracle.DataAccess.Client.OracleTransaction of Oracle's ODP.NET (Oracle.DataAccess.dll):
// a System.Data.OracleClient transaction with the connection that began it.
namespace Oracle.DataAccess.Client
{
    public class OracleTransaction
    {
        internal readonly System.Data.OracleClient.OracleTransaction Inner;

        internal OracleTransaction(OracleConnection connection, System.Data.OracleClient.OracleTransaction inner)
        {
            Connection = connection;
            Inner = inner;
        }

        public OracleConnection Connection { get; private set; }

        public void Commit()
        {
            Inner.Commit();
        }

        public void Rollback()
        {
            Inner.Rollback();
        }
    }
}
