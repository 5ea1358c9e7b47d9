/*
 * Wraps a single long user id, which reads 0 when not set.
 */
namespace SydeBex.Entity.System
{
    public class UserE_GetByUserID
    {
        private long _userID;
        public long UserID
        {
            set { _userID = value; }
            get { return _userID; }
        }
    }
}
