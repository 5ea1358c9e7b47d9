/*
 * Wraps a single room ID, 0 by default, for requests that target one house.
 */
namespace SydeBex.Entity.Sales
{
    public class HouseQuery
    {
        private long houseID;

        /// <summary>
        /// 房间ID
        /// </summary>
        public long HouseID
        {
            get { return houseID; }
            set { houseID = value; }
        }
    }
}
