/*
 * Links a customer to a house by ID and carries display names for both. Nothing ties the names to
 * the IDs, so after changing an ID the caller has to update the matching name.
 */
namespace SydeBex.Entity
{
    public class HouseCustomerFamilyRelationE
    {
        private long _CustomerID;
        public long CustomerID
        {
            get { return _CustomerID; }
            set { _CustomerID = value; }
        }

        private long _HouseID;
        public long HouseID
        {
            get { return _HouseID; }
            set { _HouseID = value; }
        }

        private string _CustomerName;
        public string CustomerName
        {
            get { return _CustomerName; }
            set { _CustomerName = value; }
        }
        private string _HouseName;
        public string HouseName
        {
            get { return _HouseName; }
            set { _HouseName = value; }
        }
    }
}
