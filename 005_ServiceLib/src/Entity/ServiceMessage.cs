using System;
using COSystemLib.Base;

namespace ServiceLib.Entity
{
    /// <summary>
    /// A copy of a service request sent to a user (SR_ServiceMessage): who gets it and why.
    /// </summary>
    public class ServiceMessage : NSEntityBase
    {
        public long ServicesID { get; set; }

        public string MessageUserId { get; set; }

        public string Reason { get; set; }

        public string MessageUserName { get; set; }

        public string UserName { get; set; }
    }
}
