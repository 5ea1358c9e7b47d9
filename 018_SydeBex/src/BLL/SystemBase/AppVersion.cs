/*
 * Looks up the newest app release for a given current version, OS type, app type and company by
 * calling a stored procedure. It first rejects a version string that is empty or not exactly 11
 * characters long.
 */
using System;
using System.Data;
using COSystemLib;
using COSystemLib.Base;
using COSystemLib.Ado;
using SydeBex.Entity.System;

namespace SydeBex.BLL.SystemBase
{
    /// <summary>
    /// App版本管理服务类
    /// </summary>
    public class AppVersion
    {
        /// <summary>
        /// 获取最新版本
        /// </summary>
        /// <returns></returns>
        public static NSList<AppVersionEntity> GetLatestVersion(AppVersionQuery query)
        {
            if (string.IsNullOrEmpty(query.VersionNumber))
            {
                // Both checks throw rather than return an empty list, so callers must be ready to
                // catch these exceptions.
                throw new Exception("版本号不能为空");
            }
            // Only the length is tested here. The characters themselves are not, and the parameter
            // below allows up to 16.
            if (query.VersionNumber.Length != 11)
            {
                throw new Exception("版本号格式不正确");
            }
            ParameterList pl = new ParameterList();
            pl.addParameter("@VersionNumber", SqlDbType.VarChar, 16, query.VersionNumber);
            pl.addParameter("@OSType", SqlDbType.TinyInt, 0, query.OSType);
            pl.addParameter("@AppType", SqlDbType.TinyInt, 0, query.AppType);
            pl.addParameter("@CompanyID", SqlDbType.BigInt, 0, query.CompanyID);
            DataTable dt = new DataTable();
            DataSource.RunProc("System_App_GetLatestVersion", pl, dt);
            return new NSList<AppVersionEntity>(dt);
        }
    }
}
