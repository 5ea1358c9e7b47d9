// The service-request jobs the app's SydeBex ServiceTransfer asks of ServiceLib.Service.
using System.Data;
using COSystemLib;
using COSystemLib.Ado;
using COSystemLib.Base;

namespace ServiceLib
{
    public partial class Service
    {
        /// <summary>Ends the local service request once the real-estate system has taken it over as that type.</summary>
        public ReturnCode CloseSrTransfer(long ServicesID, string ServiceTypeName)
        {
            return Remove(ServicesID, "转地产:" + ServiceTypeName, SystemUsers.UserID);
        }
    }
}
