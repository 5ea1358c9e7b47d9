/*
 * Holds one sale-control record as strings, including the total and the start and end dates.
 */
namespace SydeBex
{
    public class SaleControlInfoEntity
    {
        public string SaleControlDate;
        public string HouseName;
        public string TotalSum;
        public string StartDate;
        public string EndDate;
        public string SaleControlUserName;
        public string IsSubmitCheckName;
    }
}
