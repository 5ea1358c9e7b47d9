// Stand-in for ObteLix.O2O.Customer.Service.OwnerService of the O2O mall platform,
// which keeps its data in its own database; no platform is reachable here, so every call fails.
using System.Data;
using ObteLix.O2O.Common;

namespace ObteLix.O2O.Customer.Service
{
    public class OwnerService
    {
        public DataTable AddOwnerAddress(QueryCode8009 queryEntity)
        {
            throw O2OPlatform.Unreachable("OwnerService.AddOwnerAddress");
        }
    }
}
