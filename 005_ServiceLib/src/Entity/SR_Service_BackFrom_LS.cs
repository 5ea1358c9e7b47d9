using System;

namespace ServiceLib.Entity
{
    /// <summary>
    /// A service request that the group platform sends back; each property goes to Services_TransferBackFromLS by its name.
    /// </summary>
    public class SR_Service_BackFrom_LS
    {
        public int ServiceID { get; set; }

        public string Reason { get; set; }
    }
}
