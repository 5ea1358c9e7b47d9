/*
 * Carries a single long BusinessID with no base class or logic; an instance that was never
 * assigned one reports 0.
 */
using SydeBex.Entity.BaseObj;

namespace SydeBex.Entity.CRM.ServiceManagement
{
    /// <summary>
    /// 办件危墙事实跟踪
    /// </summary>
    public class ServiceFlowWQ
    {
        private long _BusinessID;
        /// <summary>
        /// 业务ID
        /// </summary>
        public long BusinessID
        {
            get { return _BusinessID; }
            set { _BusinessID = value; }
        }
    }
}
