/*
 * Wraps a single long service identifier in an object.
 */
using System.Web;

namespace SydeBex.Entity.CRM.ServiceManagement
{
    public class EldadexServiceID
    {
        public long ServiceID { get; set; }
    }
}
