/*
 * Describes a house with its numeric ID, its name and an arrears flag held as text.
 */
namespace SydeBex.Entity.Charge
{
    public class QueryChargeHouseRP
    {
        private long _HouseID;
        /// <summary>
        /// House ID as a long, which reads 0 when unset.
        /// </summary>
        public long HouseID
        {
            get { return _HouseID; }
            set { _HouseID = value; }
        }
        /// <summary>
        /// 房屋名称
        /// </summary>
        private string _HouseName;
        /// <summary>
        /// 房屋名称
        /// </summary>
        public string HouseName
        {
            get { return _HouseName; }
            set { _HouseName = value; }
        }
        /// <summary>
        /// 欠费标识
        /// </summary>
        private string _IsArrears;
        /// <summary>
        /// 欠费标识
        /// </summary>
        public string IsArrears
        {
            // The arrears flag is text, not bool, so its true and false values are set by whoever
            // fills it.
            get { return _IsArrears; }
            set { _IsArrears = value; }
        }
    }

}
