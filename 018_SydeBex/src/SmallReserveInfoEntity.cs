/*
 * Holds one small-reserve row. It keeps the long IDs of ReserveInfoEntity but has ChargeSum in
 * place of area, sign price and actual charge, and it keeps amounts as strings.
 */
namespace SydeBex
{
    public class SmallReserveInfoEntity
    {
        public long ID;
        public string SmallReserveDate;
        public long CustomerID;
        public string CustomerName;
        public long PrecinctID;
        public string PrecinctName;
        public long HouseID;
        public string HouseName;
        public string ChargeSum;
        public string EarnestSum;
        public string PaidEarnestSum;
        public long SmallReserveUserID;
        public string SmallReserveUserName;
        public string IsSubmitCheckName;
        public string HouseTypeName;
        public string RoomTypeName;
    }
}
