/*
 * Combines an owner's name and mobile phone with a house's full address and ID on top of
 * NSEntityBase, as plain get/set storage.
 */
using COSystemLib.Base;

namespace SydeBex.Entity.System
{
    public class CustomerHouseE : NSEntityBase
    {

        private string _CustomerName;

        /// <summary>
        ///  业主姓名
        /// </summary>
        public string CustomerName
        {
            get { return _CustomerName; }
            set { _CustomerName = value; }
        }

        private string _MobilePhone;

        /// <summary>
        ///  业主电话
        /// </summary>
        public string MobilePhone
        {
            get { return _MobilePhone; }
            set { _MobilePhone = value; }
        }

        private string _HouseName;

        /// <summary>
        ///  详细地址
        /// </summary>
        public string HouseName
        {
            get { return _HouseName; }
            set { _HouseName = value; }
        }

        /// <summary>
        /// A string here, unlike the numeric IDs in other entities, so the value is carried as text
        /// without conversion.
        /// </summary>
        private string _HouseID;

        /// <summary>
        ///  房屋ID
        /// </summary>
        public string HouseID
        {
            get { return _HouseID; }
            set { _HouseID = value; }
        }

    }
}
