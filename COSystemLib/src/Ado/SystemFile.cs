using System.Data;
using COSystemLib.Base;

namespace COSystemLib.Ado
{
    /// <summary>The attachments (System_File), grouped under a FileID.</summary>
    public class SystemFile
    {
        /// <summary>A new FileID, one above the highest in use; 0 where the database cannot be read.</summary>
        public long getFileId()
        {
            DataTable dt = new DataTable();
            DataSource.Query("Select IsNull(Max(FileID),0)+1 As FileID From System_File WITH(UPDLOCK, HOLDLOCK)", null, dt);
            return dt.Rows.Count > 0 ? PublicFuction.CNullToInt64(dt.Rows[0][0]) : 0;
        }
    }
}
