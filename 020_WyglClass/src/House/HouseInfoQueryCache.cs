using System;
using COSystemLib.Base;

namespace WyglClass.House
{
    /// <summary>
    /// A house node as House_GetHouseByLevel and House_GetChildHouse return it, kept in the
    /// house-tree cache per user and database.
    /// </summary>
    [Serializable]
    public class HouseInfoQueryCache : NSEntityBase
    {
        public long ID { get; set; }
        public long ParentID { get; set; }
        public string ResName { get; set; }
        public int ResKind { get; set; }
        public string AncestorID { get; set; }
        public int OrderID { get; set; }
        public string RoomStatus { get; set; }
    }
}
