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

        /// <summary>The attachments of a FileID, oldest first.</summary>
        public DataTable QueryFile(long fileId)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@FileID", SqlDbType.BigInt, 0, fileId);
            DataTable dt = new DataTable();
            DataSource.Query("select * from System_File with(nolock) where FileID = @FileID order by ID", pl, dt);
            return dt;
        }
    }
}
