using System;

namespace COSystemLib.Base
{
    /// <summary>
    /// A database of the program (System_ParamValue of type 90100585: ParamValueID, ParamValueName,
    /// ParamValue holding the encrypted connection string), and whether it is the one chosen.
    /// </summary>
    [Serializable]
    public class DBAccess
    {
        public long DBAccessID { get; set; }

        public string DBAccessName { get; set; }

        /// <summary>The connection string as stored (encrypted; PublicFuction.Decrypt gives it plain).</summary>
        public string ConnStr { get; set; }

        public int IsChecked { get; set; }
    }
}
