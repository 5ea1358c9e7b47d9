/*
 * Carries the argument for listing the parent entries under one record, plus two pass-through
 * values: a count flag and a total. None of the three is validated, and all of them start at 0.
 */
namespace SydeBex.Entity.UnderTake
{
    /// <summary>
    /// 根据承接查验记录ID，获取下层的父项Entity
    /// </summary>
    public class UnderTakeRecordDetailE_GetParentIDsByRecordID
    {
        private long _UnderTakeRecordID;
        /// <summary>
        /// 承接查验记录ID
        /// </summary>
        public long UnderTakeRecordID
        {
            get { return _UnderTakeRecordID; }
            set { _UnderTakeRecordID = value; }
        }


        private int _IsGetCount;
        /// <summary>
        /// 是否获取数量，若获取数量则为0，增加速度
        /// </summary>
        public int IsGetCount
        {
            get { return _IsGetCount; }
            set { _IsGetCount = value; }
        }
        /// <summary>
        /// Set by the caller rather than computed here, so it stays 0 until something assigns it.
        /// </summary>
        private long _TotalQuantity;
        /// <summary>
        /// 总数量，这个肯定是之前获取了，现在额外返回，方便下层调用
        /// </summary>
        public long TotalQuantity
        {
            get { return _TotalQuantity; }
            set { _TotalQuantity = value; }
        }
    }
}
