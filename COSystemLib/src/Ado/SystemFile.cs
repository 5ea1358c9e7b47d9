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
        }
    

        /// <summary>One file of System_File, as callers hold it.</summary>
        public class FileInfo
        {
        }
    }
}
