using System.Data;
using COSystemLib;
using COSystemLib.Ado;
using COSystemLib.Base;

namespace ServiceLib.Mobile
{
    /// <summary>The service requests as the mobile app works them.</summary>
    public class Service
    {
        /// <summary>
        /// Binds to FileID the files the current user uploaded that are not bound yet (FileID 0 or
        /// less) and whose URL holds the folder given.
        /// </summary>
        public ReturnCode SetFileID(long FileID, string Folder)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@FileID", SqlDbType.BigInt, 0, FileID);
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            pl.addParameter("@Folder", SqlDbType.VarChar, 200, Folder);
            return DataSource.Execute("Update System_File With(ROWLOCK) Set FileID=@FileID Where CreateUserID=@UserID And URL Like '%'+@Folder+'%' And FileID<=0", pl);
        }
    }
}
