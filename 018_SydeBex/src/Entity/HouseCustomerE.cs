/*
 * Pairs one customer with one house, along with the resource kind and name, room status code and
 * its label, house type and charge area. RoomStatusName here is a plain settable string, unlike
 * HouseE where the label is computed from RoomStatus, so the two can disagree unless the caller
 * keeps them in step. ChargeArea is a decimal and reads 0 when unset.
 */
namespace SydeBex.Entity
{
    public class HouseCustomerE
    {
        private long _CustomerID;
        public long CustomerID
        {
            get { return _CustomerID; }
            set { _CustomerID = value; }
        }

        private string _CustomerName;
        public string CustomerName
        {
            get { return _CustomerName; }
            set { _CustomerName = value; }
        }

        private string _ResKind;
        public string ResKind
        {
            get { return _ResKind; }
            set { _ResKind = value; }
        }
        private string _ResName;
        public string ResName
        {
            get { return _ResName; }
            set { _ResName = value; }
        }

        private long _HouseID;
        public long HouseID
        {
            get { return _HouseID; }
            set { _HouseID = value; }
        }
        private string _HouseName;
        public string HouseName
        {
            get { return _HouseName; }
            set { _HouseName = value; }
        }
        private string _RoomStatus;
        /// <summary>
        /// Stored as given; nothing here checks its length or derives RoomStatusName from it.
        /// </summary>
        public string RoomStatus
        {
            get { return _RoomStatus; }
            set { _RoomStatus = value; }
        }
        private string _RoomStatusName;
        public string RoomStatusName
        {
            get { return _RoomStatusName; }
            set { _RoomStatusName = value; }
        }
        private string _TypeID;
        public string TypeID
        {
            get { return _TypeID; }
            set { _TypeID = value; }
        }

        private string _TypeName;
        public string TypeName
        {
            get { return _TypeName; }
            set { _TypeName = value; }
        }

        private decimal _ChargeArea;
        public decimal ChargeArea
        {
            get { return _ChargeArea; }
            set { _ChargeArea = value; }
        }
    }
}
