using System.Data;
using COSystemLib.Base;
using System.Text;
using System.Web;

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

        /// <summary>Gives the attachments that the current user uploaded and the condition (" And ...") keeps the FileID.</summary>
        public ReturnCode SetFileID(long fileId, string condition)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@FileID", SqlDbType.BigInt, 0, fileId);
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            return DataSource.Execute("update System_File set FileID = @FileID where CreateUserID = @UserID " + condition, pl);
        }

        /// <summary>The attachments of a FileID as download links, one a line.</summary>
        public string GetDowloadList(long fileId)
        {
            StringBuilder sb = new StringBuilder();
            foreach (DataRow row in QueryFile(fileId).Rows)
            {
                sb.AppendFormat("<a href=\"{0}\" target=\"_blank\">{1}</a><br />", HttpUtility.HtmlAttributeEncode(PublicFuction.CNullToStr(row["URL"])), HttpUtility.HtmlEncode(PublicFuction.CNullToStr(row["FileName"])));
            }
            return sb.ToString();
        }

        /// <summary>The attachments of a FileID as download links, each with the file's ID for the page to delete it by.</summary>
        public string GetEditList(long fileId)
        {
            StringBuilder sb = new StringBuilder();
            foreach (DataRow row in QueryFile(fileId).Rows)
            {
                sb.AppendFormat("<span id=\"file_{0}\"><a href=\"{1}\" target=\"_blank\">{2}</a> <a href=\"javascript:void(0);\" data-fileid=\"{0}\">删除</a><br /></span>", PublicFuction.CNullToInt64(row["ID"]), HttpUtility.HtmlAttributeEncode(PublicFuction.CNullToStr(row["URL"])), HttpUtility.HtmlEncode(PublicFuction.CNullToStr(row["FileName"])));
            }
            return sb.ToString();
        }
    

        /// <summary>One file of System_File, as callers hold it.</summary>
        public class FileInfo
        {
        }

        /// <summary>Adds one attachment row; each key of the table names a column of System_File and gives its value.</summary>
        public ReturnCode Add(System.Collections.Hashtable ht)
        {
            ParameterList pl = new ParameterList();
            StringBuilder columns = new StringBuilder();
            StringBuilder values = new StringBuilder();
            int i = 0;
            foreach (System.Collections.DictionaryEntry entry in ht)
            {
                if (i > 0)
                {
                    columns.Append(",");
                    values.Append(",");
                }
                columns.Append("[").Append(entry.Key.ToString().Replace("]", "]]")).Append("]");
                values.Append("@p").Append(i);
                pl.addParameter("@p" + i, entry.Value ?? System.DBNull.Value);
                i++;
            }
            return DataSource.Execute("insert into System_File(" + columns + ") values(" + values + ")", pl);
        }

        /// <summary>Deletes the one attachment row of that ID.</summary>
        public ReturnCode Delete(long id)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.BigInt, 0, id);
            return DataSource.Execute("delete from System_File where ID = @ID", pl);
        }
    }
}
