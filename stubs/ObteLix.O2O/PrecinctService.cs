// Stand-in for ObteLix.O2O.Property.Service.PrecinctService of the O2O mall platform, whose precinct
// register is kept by that platform and not by this program.
using ObteLix.O2O.Property.Entity;

namespace ObteLix.O2O.Property.Service
{
    public class PrecinctService
    {
        /// <summary>
        /// The address of the property system that serves a precinct, as the O2O platform registers it.
        /// No platform is reachable here, so no precinct has one: the callers then use their
        /// WyServerAddress setting.
        /// </summary>
        public string GetServerAddress(int precinctID)
        {
            return string.Empty;
        }

        public PrecinctEntity GetByName(string precinctName)
        {
            throw O2OPlatform.Unreachable("PrecinctService.GetByName");
        }
    }
}
