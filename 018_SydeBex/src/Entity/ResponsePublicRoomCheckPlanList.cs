/*
 * Describes one row of a check-plan list as plain settable properties: a HouseID, four name
 * strings and two counts.
 */
namespace SydeBex.Entity
{
    public class ResponsePublicRoomCheckPlanList
    {
        private long _houseID;
        public long HouseID
        {
            get { return this._houseID; }
            set { this._houseID = value; }
        }

        private string _houseName;
        public string HouseName
        {
            get { return this._houseName; }
            set { this._houseName = value; }
        }

        /// <summary>
        /// CycleTypeName, ScheduleName and CycErrDaySpanName are text only, and no numeric codes
        /// are kept beside them in this class.
        /// </summary>
        private string _cycleTypeName;
        public string CycleTypeName
        {
            get { return this._cycleTypeName; }
            set { this._cycleTypeName = value; }
        }

        private string _scheduleName;
        public string ScheduleName
        {
            get { return this._scheduleName; }
            set { this._scheduleName = value; }
        }

        private string _cycErrDaySpanName;
        public string CycErrDaySpanName
        {
            get { return this._cycErrDaySpanName; }
            set { this._cycErrDaySpanName = value; }
        }

        /// <summary>
        /// ItemCount and CompleteCount are set independently. Nothing stops CompleteCount from
        /// exceeding ItemCount, so an ItemCount of 5 with a CompleteCount of 7 is stored as given.
        /// </summary>
        private int _itemCount;
        public int ItemCount
        {
            get { return this._itemCount; }
            set { this._itemCount = value; }
        }

        private int _completeCount;
        public int CompleteCount
        {
            get { return this._completeCount; }
            set { this._completeCount = value; }
        }


    }
}
