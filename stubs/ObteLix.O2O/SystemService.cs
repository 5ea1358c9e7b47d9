// Stand-in for ObteLix.O2O.System.Service's CompanyService and MessageService of the O2O mall platform,
// which keeps its data in its own database; no platform is reachable here, so every call fails.
using ObteLix.O2O.System.Entity;

namespace ObteLix.O2O.System.Service
{
    public class CompanyService
    {
        public CompanyEntity Get(int companyID)
        {
            throw O2OPlatform.Unreachable("CompanyService.Get");
        }
    }

    public class MessageService
    {
        public void SendMessage(MessageEntity entity)
        {
            throw O2OPlatform.Unreachable("MessageService.SendMessage");
        }
    }
}
