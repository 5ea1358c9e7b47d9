/*
 * Holds one obligate record; every field, including dates and the total, is a plain string.
 */
namespace SydeBex
{
    public class ObligateInfoEntity
    {
        public string ObligateDate;
        public string CustomerName;
        public string HouseName;
        public string TotalSum;
        public string StartDate;
        public string EndDate;
        public string ObligateUserName;
    }
}
