/*
 * Carries a ServicesID with a text Reason through plain pass-through properties; until they are
 * assigned, ServicesID reads 0 and Reason reads null.
 */
using System;

namespace SydeBex.Entity.CRM.ServiceManagement
{
    public class SR_ServiceHold
    {
        private Int64 servicesID;
        public Int64 ServicesID
        {
            get { return this.servicesID; }
            set { this.servicesID = value; }
        }

        private string reason;
        /// <summary>
        /// 备注
        /// </summary>
        public string Reason
        {
            get { return reason; }
            set { reason = value; }
        }


    }
}
