// Stand-in for ObteLix.O2O.Mall.Service.OrderService of the O2O mall platform,
// which keeps its data in its own database; no platform is reachable here, so every call fails.
using ObteLix.O2O.Mall.Common.Enum;
using COSystemLib.Base;

namespace ObteLix.O2O.Mall.Service
{
    public class OrderService
    {
        public ReturnCode ChangeStatus(long orderID, OrderStatus status, int userID, string remark)
        {
            throw O2OPlatform.Unreachable("OrderService.ChangeStatus");
        }
    }
}
