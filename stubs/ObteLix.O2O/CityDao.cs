// Stand-in for ObteLix.O2O.Property.Dao.CityDao of the O2O mall platform,
// which keeps its data in its own database; no platform is reachable here, so every call fails.
using System.Data;
using ObteLix.O2O.Common;

namespace ObteLix.O2O.Property.Dao
{
    public class CityDao
    {
        public DataTable Dao8037(QueryCode8037 queryEntity)
        {
            throw O2OPlatform.Unreachable("CityDao.Dao8037");
        }

        public DataTable GetChildDistrict(DistrictQueryBase queryEntity)
        {
            throw O2OPlatform.Unreachable("CityDao.GetChildDistrict");
        }

        public DataTable GetChildHouse(HouseQueryBase queryEntity)
        {
            throw O2OPlatform.Unreachable("CityDao.GetChildHouse");
        }

        public DataTable GetCityList(CityQuery queryEntity)
        {
            throw O2OPlatform.Unreachable("CityDao.GetCityList");
        }

        public DataTable GetHomePagePics(HouseQueryBase queryEntity)
        {
            throw O2OPlatform.Unreachable("CityDao.GetHomePagePics");
        }

        public DataTable GetPrecinctDesktop(QueryCode8019 queryEntity)
        {
            throw O2OPlatform.Unreachable("CityDao.GetPrecinctDesktop");
        }

        public DataTable GetPrecinctList(CityQuery queryEntity, ref int recordCount)
        {
            throw O2OPlatform.Unreachable("CityDao.GetPrecinctList");
        }

        public DataTable GetPrecinctOwnerAddress(HouseQueryBase queryEntity)
        {
            throw O2OPlatform.Unreachable("CityDao.GetPrecinctOwnerAddress");
        }

        public DataTable GetPrecinctPageLink(HouseQueryBase queryEntity)
        {
            throw O2OPlatform.Unreachable("CityDao.GetPrecinctPageLink");
        }

        public DataTable SwitchPrecinct(HouseQueryBase queryEntity)
        {
            throw O2OPlatform.Unreachable("CityDao.SwitchPrecinct");
        }
    }
}
