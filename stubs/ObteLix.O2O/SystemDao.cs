// Stand-in for ObteLix.O2O.System.Dao's AppExceptionDao, CompanyDao and VersionDao of the O2O mall platform,
// which keeps its data in its own database; no platform is reachable here, so every call fails.
using System.Data;
using ObteLix.O2O.Common;
using ObteLix.O2O.System.Entity;

namespace ObteLix.O2O.System.Dao
{
    public class AppExceptionDao
    {
        public void Add(AppExceptionEntity queryEntity)
        {
            throw O2OPlatform.Unreachable("AppExceptionDao.Add");
        }
    }

    public class CompanyDao
    {
        public DataTable Dao8071(QueryCode8071 queryEntity)
        {
            throw O2OPlatform.Unreachable("CompanyDao.Dao8071");
        }
    }

    public class VersionDao
    {
        public DataTable GetLatestVersion(QueryCode8069 queryEntity)
        {
            throw O2OPlatform.Unreachable("VersionDao.GetLatestVersion");
        }
    }
}
