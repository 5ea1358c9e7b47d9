using System.Data;
using COSystemLib.Base;

namespace COSystemLib.Ado
{
    /// <summary>Kind of build a System_Version row holds (its SystemType: 0 android, 1 ios, 2 desktop).</summary>
    public enum EVersionType
    {
        APK = 0,    //android
    }

    /// <summary>The app versions of System_Version and their files in System_File.</summary>
    public class SystemVersion
    {
        /// <summary>
        /// The files of one version, newest first: FilePath is the file site (System_ParamValue
        /// 9010055010) and FName the file's URL under it, so FilePath + "/" + FName is the download
        /// address, as Package.GetVersionFiles builds it.
        /// </summary>
        public DataTable GetVersionFiles(int versionId)
        {
            string sql = @"declare @WebUrl varchar(1000)
select @WebUrl=ParamValue from System_ParamValue where ParamTypeID='9010055010'
select a.FileName,a.URL as FName,@WebUrl as FilePath,a.FileID from System_File a join System_Version b on a.FileID=convert(varchar(20),b.FileID)
where b.ID=@ID order by a.ID desc";
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.Int, 0, versionId);
            DataTable dt = new DataTable();
            DataSource.Query(sql, pl, dt);
            return dt;
        }
    }
}
