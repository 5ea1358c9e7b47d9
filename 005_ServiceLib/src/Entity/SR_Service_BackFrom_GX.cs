using System;

namespace ServiceLib.Entity
{
    /// <summary>
    /// A service request that the real-estate platform sends back; each property goes to Services_TransferBackFromGX by its name.
    /// </summary>
    public class SR_Service_BackFrom_GX
    {
        public int ServiceID { get; set; }

        public string Reason { get; set; }
    }
}
