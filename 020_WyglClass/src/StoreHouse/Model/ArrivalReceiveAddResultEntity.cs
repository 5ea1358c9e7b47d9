using System;
using COSystemLib.Base;

namespace WyglClass.StoreHouse.Model
{
    /// <summary>
    /// What adding the store-in bill for one received arrival bill gave: the bill, the file the
    /// store-in bill was filed under, when, and addBill's result.
    /// </summary>
    public class ArrivalReceiveAddResultEntity
    {
        public long ArrivalBillID { get; set; }
        public long FileID { get; set; }
        public DateTime OpDateTime { get; set; }
        public ReturnCode Result { get; set; }
    }
}
