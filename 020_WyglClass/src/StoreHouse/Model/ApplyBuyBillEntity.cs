using System;
using System.Collections.Generic;
using COSystemLib.Base;

namespace WyglClass.StoreHouse.Model
{
    /// <summary>
    /// The apply-to-buy bill of a purchase or arrival line, as the line queries read it.
    /// </summary>
    public class ApplyBuyBillEntity : NSEntityBase
    {
        public long ID { get; set; }

        public string BillNo { get; set; }

        public string DepartmentName { get; set; }

        public string ProjectName { get; set; }

        public long MaterialReceiveUserID { get; set; }

        public string MaterialReceiveAddress { get; set; }

        public string MaterialReceiveUserName { get; set; }

        public string MaterialReceiveUserPhone { get; set; }
    }
}
