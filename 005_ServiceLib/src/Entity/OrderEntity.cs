using System;

namespace ServiceLib.Entity
{
    /// <summary>A dispatch (派单) of a service request: to whom, their post and department, when and by when.</summary>
    public class OrderEntity
    {
        public string OrderUserID { get; set; }

        public string OrderUserName { get; set; }

        public long OrderPostID { get; set; }

        public string OrderPostName { get; set; }

        public long OrderDepartment { get; set; }

        public string OrderDepartmentName { get; set; }

        public DateTime FinishiTime { get; set; }

        public DateTime DispatchingTime { get; set; }

        public string Remark { get; set; }
    }
}
