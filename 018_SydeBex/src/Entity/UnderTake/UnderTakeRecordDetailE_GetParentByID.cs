/*
 * Carries the two keys, a parent ID and a record ID, used to fetch one parent entry; both default
 * to 0 and are neither checked nor combined here.
 */
namespace SydeBex.Entity.UnderTake
{
    /// <summary>
    /// 通过父项ID及承接查验记录ID，获取单个父项Entity
    /// </summary>
    public class UnderTakeRecordDetailE_GetParentByID
    {
        private long _ParentID;
        /// <summary>
        /// 父项
        /// </summary>
        public long ParentID
        {
            get { return _ParentID; }
            set { _ParentID = value; }
        }

        private long _UnderTakeRecordID;
        /// <summary>
        /// 承接查验记录ID
        /// </summary>
        public long UnderTakeRecordID
        {
            get { return _UnderTakeRecordID; }
            set { _UnderTakeRecordID = value; }
        }
    }
}
