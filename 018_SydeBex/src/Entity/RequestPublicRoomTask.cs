/*
 * Holds a RoomID, a UserID and a TaskStatus as mutable properties with no checks.
 */
namespace SydeBex.Entity
{
    public class RequestPublicRoomTask
    {
        private long _roomID;
        public long RoomID
        {
            get { return this._roomID; }
            set { this._roomID = value; }
        }

        private long _userID;
        public long UserID
        {
            get { return this._userID; }
            set { this._userID = value; }
        }

        /// <summary>
        /// TaskStatus is a bare int, so any status value is accepted, including 0 when it is never
        /// set.
        /// </summary>
        private int _taskStatus;
        public int TaskStatus
        {
            get { return this._taskStatus; }
            set { this._taskStatus = value; }
        }


    }
}
