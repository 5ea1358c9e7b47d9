/*
 * Holds a resident's vehicle record: the parking space it uses, the site, the plate text and the
 * vehicle type name. It derives from NSEntityBase and adds only plain stored string properties
 * with no checks or conversion.
 */
using COSystemLib.Base;

namespace SydeBex.Entity.WyglClassEntity.Tenement
{
    /// <summary>
    /// 业主车辆实体
    /// </summary>
    public class AutoRecordE : NSEntityBase
    {
        private string m_ParkingSpaceName;
        /// <summary>
        /// 车位名称
        /// </summary>
        public string ParkingSpaceName
        {
            get
            {
                return m_ParkingSpaceName;
            }
            set
            {
                m_ParkingSpaceName = value;
            }
        }

        /// <summary>
        /// The space ID is a string, not a number, so IDs are compared and stored as text.
        /// </summary>
        private string m_ParkingSpaceID;
        /// <summary>
        /// 车位ID
        /// </summary>
        public string ParkingSpaceID
        {
            get
            {
                return m_ParkingSpaceID;
            }
            set
            {
                m_ParkingSpaceID = value;
            }
        }

        /// <summary>
        /// Kept separately from ParkingSpaceID; nothing here relates the two values.
        /// </summary>
        private string m_SiteID;
        /// <summary>
        /// 库位
        /// </summary>
        public string SiteID
        {
            get
            {
                return m_SiteID;
            }
            set
            {
                m_SiteID = value;
            }
        }

        /// <summary>
        /// Despite the ID-style name, its doc comment marks this as the plate number, held as free
        /// text.
        /// </summary>
        private string m_AutoID;
        /// <summary>
        /// 车牌号
        /// </summary>
        public string AutoID
        {
            get
            {
                return m_AutoID;
            }
            set
            {
                m_AutoID = value;
            }
        }

        /// <summary>
        /// Only the type's display name is carried; no type code field exists alongside it.
        /// </summary>
        private string m_AutoTypeName;
        /// <summary>
        /// 车类型
        /// </summary>
        public string AutoTypeName
        {
            get
            {
                return m_AutoTypeName;
            }
            set
            {
                m_AutoTypeName = value;
            }
        }
    }
}
