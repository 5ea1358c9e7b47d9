using System;
using COSystemLib.Base;

namespace ServiceLib.Entity
{
    /// <summary>
    /// A customer to be added to a house: project, house, relation and contact.
    /// </summary>
    public class CustomerEntity : NSEntityBase
    {
        public long PrecinctID { get; set; }

        public long HouseID { get; set; }

        public int RelationID { get; set; }

        public string CustomerName { get; set; }

        public string MobilePhone { get; set; }

        public string Gender { get; set; }

        public string CustomerType { get; set; }

        public string Remark { get; set; }
    }
}
