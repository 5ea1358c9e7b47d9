/*
 * Holds one contract row as public fields: IDs are long, while dates, areas, prices and money
 * amounts are all strings, so any arithmetic or date handling must parse them first.
 */
namespace SydeBex
{
    public class ContractInfoEntity
    {
        public long ID;
        public string ContractDate;
        /// <summary>
        /// CustomerID is a string here, unlike the other IDs in this class, which are long.
        /// </summary>
        public string CustomerID;
        public string CustomerName;
        public long PrecinctID;
        public string PrecinctName;
        public long HouseID;
        public string HouseName;
        public string SalesArea;
        public string HouseSignPrice;
        public string ActualChargeSum;
        public string PaidSum;
        public string Commission;
        public long ContractUserID;
        public string ContractUserName;
        public string IsSubmitCheckName;
        public string HouseTypeName;
        public string RoomTypeName;
    }
}
