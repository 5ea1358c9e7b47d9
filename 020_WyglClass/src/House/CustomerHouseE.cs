using COSystemLib.Base;

namespace WyglClass.House
{
    /// <summary>
    /// A customer with one of their houses, as the top-five customer/house search returns it.
    /// </summary>
    public class CustomerHouseE : NSEntityBase
    {
        /// <summary>业主姓名</summary>
        public string CustomerName { get; set; }

        /// <summary>业主电话</summary>
        public string MobilePhone { get; set; }

        /// <summary>详细地址</summary>
        public string HouseName { get; set; }

        /// <summary>房屋ID</summary>
        public string HouseID { get; set; }
    }
}
