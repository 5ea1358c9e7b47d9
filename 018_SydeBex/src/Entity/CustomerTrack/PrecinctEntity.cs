/*
 * Property bags for a house with its city, picture URL and map position; OperatorPrecinctEntity
 * inherits every field and adds a user ID.
 */
using COSystemLib.Base;

namespace SydeBex.Entity.CustomerTrack
{
    public class PrecinctEntity
    {
        public long HouseID { get; set; }

        public string HouseName { get; set; }

        public long CityID { get; set; }

        public string CityName { get; set; }

        public string PrecinctPicUrl { get; set; }

        /// <summary>
        /// Held as one string; nothing here splits or validates it.
        /// </summary>
        public string Baidu_LatLng { get; set; }
    }

    public class OperatorPrecinctEntity:PrecinctEntity
    {
        /// <summary>
        /// 用户ID
        /// </summary>
        public long UserID { get; set; }
    }
}
