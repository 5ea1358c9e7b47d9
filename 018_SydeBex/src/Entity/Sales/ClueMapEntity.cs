/*
 * Describes one region for a clue map by its name, a coordinate string and a clue count, all kept
 * as plain strings.
 */
using COSystemLib.Base;

namespace SydeBex.Entity.Sales
{
    /// <summary>
    /// 线索客户地域属性
    /// </summary>
    public class ClueMapEntity : NSEntityBase
    {
        private string precinctName;
        /// <summary>
        /// 区域名称
        /// </summary>
        public string PrecinctName
        {
            get { return precinctName; }
            set { precinctName = value; }
        }
    
        /// <summary>
        /// Latitude and longitude share one string, and nothing here parses it or checks its
        /// format.
        /// </summary>
        private string precinctLngLat;
        /// <summary>
        /// 区域经纬度
        /// </summary>
        public string PrecinctLngLat
        {
            get { return precinctLngLat; }
            set { precinctLngLat = value; }
        }

        /// <summary>
        /// Kept as a string, not a number, so callers must parse it before summing it or sorting by
        /// it numerically.
        /// </summary>
        private string clueCount;
        /// <summary>
        /// 线索数量
        /// </summary>
        public string ClueCount
        {
            get { return clueCount; }
            set { clueCount = value; }
        }
    }
}
