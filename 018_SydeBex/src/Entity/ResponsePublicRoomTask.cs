/*
 * Describes one task row from a PlanID, a RoomID with its RoomName, an EquipID with its EquipName,
 * and an ItemCount. Each ID sits beside its name as an independent property, so nothing keeps the
 * two in step.
 */
namespace SydeBex.Entity
{
    public class ResponsePublicRoomTask
    {
        private long _planID;
        public long PlanID
        {
            get { return this._planID; }
            set { this._planID = value; }
        }

        private long _roomID;
        public long RoomID
        {
            get { return this._roomID; }
            set { this._roomID = value; }
        }

        private string _roomName;
        public string RoomName
        {
            get { return this._roomName; }
            set { this._roomName = value; }
        }

        private long _equipID;
        public long EquipID
        {
            get { return this._equipID; }
            set { this._equipID = value; }
        }

        private string _equipName;
        public string EquipName
        {
            get { return this._equipName; }
            set { this._equipName = value; }
        }

        /// <summary>
        /// ItemCount is an int with no lower bound, so negative values are stored as given.
        /// </summary>
        private int _itemCount;
        public int ItemCount
        {
            get { return this._itemCount; }
            set { this._itemCount = value; }
        }


    }
}
