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
            return new DBAccessPageUrl().GetServerConnStringByDBID(PublicFuction.CNullToInt(DBID));
        }
    }
}
