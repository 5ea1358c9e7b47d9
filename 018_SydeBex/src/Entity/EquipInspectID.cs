/*
 * Pairs an inspection record's ID with its ClientID, both longs that read as 0 until set, and
 * holds nothing else.
 */
namespace SydeBex.Entity
{
    /// <summary>
    /// 巡检
    /// </summary>
    public class EquipInspectID
    {
        private long _ID; //主键
        private long _ClientID;

        /// <summary>
        /// 主键
        /// </summary>
        public long ID
        {
            get { return _ID; }
            set { _ID = value; }
        }
        public long ClientID
        {
            get { return _ClientID; }
            set { _ClientID = value; }
        }
    }
}
