// Stand-in for ObteLix.O2O.Services.Dao.ServicesDao of the O2O mall platform,
// which keeps its data in its own database; no platform is reachable here, so every call fails.
using System.Data;
using ObteLix.O2O.Common;

namespace ObteLix.O2O.Services.Dao
{
    public class ServicesDao
    {
        public DataTable AddServices(ServiceQuery queryEntity)
        {
            throw O2OPlatform.Unreachable("ServicesDao.AddServices");
        }

        public DataTable DeleteService(ServiceQuery queryEntity)
        {
            throw O2OPlatform.Unreachable("ServicesDao.DeleteService");
        }

        public DataTable EvaluationServices(ServiceQuery queryEntity)
        {
            throw O2OPlatform.Unreachable("ServicesDao.EvaluationServices");
        }

        public DataTable GetServicesDetail(ServiceQuery queryEntity)
        {
            throw O2OPlatform.Unreachable("ServicesDao.GetServicesDetail");
        }

        public DataTable GetServicesList(ServiceQuery queryEntity, out int totalcount)
        {
            throw O2OPlatform.Unreachable("ServicesDao.GetServicesList");
        }

        public DataTable GetServicesStatus(QueryCode8078 queryEntity)
        {
            throw O2OPlatform.Unreachable("ServicesDao.GetServicesStatus");
        }

        public DataTable GetWyServiceInfo(ServiceQuery queryEntity)
        {
            throw O2OPlatform.Unreachable("ServicesDao.GetWyServiceInfo");
        }

        public DataTable UpdateServicesStatus(QueryCode8035 queryEntity)
        {
            throw O2OPlatform.Unreachable("ServicesDao.UpdateServicesStatus");
        }
    }
}
