/*
 * Carries a PlanID and an EquipID as a plain mutable pair, with both reading 0 until set.
 */
namespace SydeBex.Entity
{
    public class RequestPublicRoomItem
    {
        private long _planID;
        public long PlanID
        {
            get { return this._planID; }
            set { this._planID = value; }
        }

        private long _equipID;
        public long EquipID
        {
            get { return this._equipID; }
            set { this._equipID = value; }
        }


    }
}
