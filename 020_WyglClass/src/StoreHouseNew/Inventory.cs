using System.Data;
using COSystemLib;
using COSystemLib.Base;

namespace WyglClass.StoreHouseNew
{
    /// <summary>
    /// Stock taking across the store houses of the partitioned databases.
    /// </summary>
    public partial class Inventory
    {
        /// <summary>
        /// The connection string of a partition database (Wygl_System_SubConnConfig), or "" when
        /// the DBID has none.
        /// </summary>
        public string QuerySubHouseConnStr(string DBID)
        {
            string connString = "";
            ParameterList pl = new ParameterList();
            pl.addParameter("@DBID", SqlDbType.Int, 0, PublicFuction.CNullToInt(DBID));
            DataTable dt = new DataTable();
            DataSource.Query("SELECT ConnString FROM Wygl_System_SubConnConfig with(nolock) WHERE DBID=@DBID", pl, dt);
            if (dt.Rows.Count > 0)
            {
                connString = PublicFuction.CNullToStr(dt.Rows[0]["ConnString"]);
            }
            return connString;
        }
    }
}
