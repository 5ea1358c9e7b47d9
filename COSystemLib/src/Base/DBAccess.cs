namespace COSystemLib.Base
{
    /// <summary>
    /// A partition database the user may work in (System_ParamValue of type 90100585: ParamValueID,
    /// ParamValueName, ParamValue holding the connection string) and whether it is the one chosen.
    /// </summary>
    public class DBAccess
    {
        public long DBAccessID { get; set; }

        public string DBAccessName { get; set; }

        public string ConnStr { get; set; }

        /// <summary>1 where this database is the one chosen.</summary>
        public int IsChecked { get; set; }
    }
}
