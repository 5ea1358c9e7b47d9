using System.Data;
using COSystemLib.Base;

namespace COSystemLib.Ado
{
    /// <summary>The files of the program as System_File lists them (FileID, FileName, URL, SavePath, FileSize, ...).</summary>
    public class SystemFile
    {
        /// <summary>The rows of one file id.</summary>
        public DataTable getFile(long fileId)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@FileID", SqlDbType.BigInt, 0, fileId);
            DataTable dt = new DataTable();
            DataSource.Query("select * from System_File where FileID = @FileID order by ID desc", pl, dt);
            return dt;
        }

        /// <summary>The rows that the given condition (" And Column=...") keeps, newest first.</summary>
        public DataTable QueryDesc(string condition)
        {
            DataTable dt = new DataTable();
            DataSource.Query("select * from System_File where 1=1 " + condition + " order by ID desc", null, dt);
            return dt;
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
