using System.Data;

namespace COSystemLib.Base
{
    /// <summary>
    /// The partition databases (分库) the main database lists in Wygl_System_SubConnConfig.
    /// </summary>
    public class DBAccessPageUrl
    {
        /// <summary>
        /// The stored (encrypted) connection string of the partition database DBID, or "" when none is listed.
        /// </summary>
        public string GetServerConnStringByDBID(int dbid)
        {
            string sql = "SELECT ConnString FROM Wygl_System_SubConnConfig WHERE DBID = @DBID";
            ParameterList list = new ParameterList();
            list.addParameter("@DBID", SqlDbType.Int, 0, dbid);
            DataTable tb = new DataTable();
            DataSource.Query(sql, list, tb);
            if (tb.Rows.Count > 0)
            {
                return PublicFuction.CNullToStr(tb.Rows[0]["ConnString"]);
            }
            return "";
        }
    }
}
