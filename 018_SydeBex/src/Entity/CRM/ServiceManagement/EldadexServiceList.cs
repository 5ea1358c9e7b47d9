/*
 * Holds customer and room identifiers plus page size and index; unset ints stay zero.
 */
using System.Web;

namespace SydeBex.Entity.CRM.ServiceManagement
{
    public class EldadexServiceList
    {
        public long CustomerID { get; set; }

        public long CustomerRoomID { get; set; }

        public int pageSize { get; set; }

        public int pageindex { get; set; }
    }
}
