/*
 * Carries a single user ID; nothing else is stored, and an unset instance reports 0.
 */
namespace SydeBex.Entity.UnderTake
{
    public class UnderTakeCheckStandardE_GetByUserID
    {
        private long _UserID;

        /// <summary>
        /// 创建人ID
        /// </summary>
        public long UserID
        {
            get { return _UserID; }
            set { _UserID = value; }
        }
    }
}
