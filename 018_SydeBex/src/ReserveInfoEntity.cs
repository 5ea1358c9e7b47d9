/*
 * Holds one reserve row: IDs are long, while dates, area, prices and earnest amounts are strings
 * that must be parsed before any arithmetic.
 */
namespace SydeBex
{
    public class ReserveInfoEntity
    {

        public long ID;
        public string ReserveDate;
        /// <summary>
        /// CustomerID is a long here, whereas ContractInfoEntity stores it as a string.
        /// </summary>
        public long CustomerID;
        public string CustomerName;
        public long PrecinctID;
        public string PrecinctName;
        public long HouseID;
        public string HouseName;
        public string SalesArea;
        public string HouseSignPrice;
        public string ActualChargeSum;
        public string EarnestSum;
        public string PaidEarnestSum;
        public long ReserveUserID;
        public string ReserveUserName;
        public string IsSubmitCheckName;
        public string HouseTypeName;
        public string RoomTypeName;
    }
}
