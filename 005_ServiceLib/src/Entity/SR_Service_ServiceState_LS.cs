using System;

namespace ServiceLib.Entity
{
    /// <summary>
    /// The group platform's state of a service request, by ID or number.
    /// </summary>
    public class SR_Service_ServiceState_LS
    {
        public int ServiceID { get; set; }

        public string ServiceCode { get; set; }

        public string ServiceState { get; set; }
    }
}
