using System;
using System.Collections.Generic;

namespace WyglClass.StoreHouse.Model
{
    /// <summary>
    /// The receipt of an inspected arrival bill, as the mobile client uploads it (JSON): which
    /// arrival bill, who received it, and the count received per arrival line.
    /// </summary>
    public class ArrivalReceiveEntity
    {
        public long ArrivalBillID { get; set; }
        public long ReceiveUserID { get; set; }
        public string Remark { get; set; }
        public List<ArrivalReceiveDetailEntity> DetailList { get; set; }
    }

    /// <summary>
    /// One received line: the arrival bill line, its material and the count received.
    /// </summary>
    public class ArrivalReceiveDetailEntity
    {
        public long BillDetailID { get; set; }
        public long MaterialID { get; set; }
        public double MaterialReceiveCount { get; set; }
    }
}
