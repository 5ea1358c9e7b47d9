/*
 * Holds one binding of a house to an area, together with the creating and updating users' IDs and
 * names and the time of each. It has no behaviour beyond storing the values.
 */
using System;

namespace WyglClass.Equip
{
   public class PrecinctAreaBindEntity
    {
        /// <summary>
        /// Leaves the long fields at 0, the strings null and the dates at DateTime.MinValue, for
        /// callers that set the properties one by one.
        /// </summary>
        public PrecinctAreaBindEntity()
        { }

        /// <summary>
        /// Fills every field in one step, in the order ID, house, area, remark, creator, then
        /// updater; each argument is stored as given, with no checks.
        /// </summary>
        public PrecinctAreaBindEntity(long iD, long houseID, String houseName, long areaID, String remark, long createUserID, String createUserName, DateTime createDate, long updateUserID, String updateUserName, DateTime updateDate)
        {
            this._ID = iD;
            this._HouseID = houseID;
            this._HouseName = houseName;
            this._AreaID = areaID;
            this._Remark = remark;
            this._CreateUserID = createUserID;
            this._CreateUserName = createUserName;
            this._CreateDate = createDate;
            this._UpdateUserID = updateUserID;
            this._UpdateUserName = updateUserName;
            this._UpdateDate = updateDate;
        }

        private long _ID;
        public long ID
        {
            get { return _ID; }
            set { _ID = value; }
        }
        private long _HouseID;
        public long HouseID
        {
            get { return _HouseID; }
            set { _HouseID = value; }
        }
        private String _HouseName;
        public String HouseName
        {
            get { return _HouseName; }
            set { _HouseName = value; }
        }
        /// <summary>
        /// AreaID is only a number here; no area name is kept beside it, unlike HouseID and the
        /// user IDs.
        /// </summary>
        private long _AreaID;
        public long AreaID
        {
            get { return _AreaID; }
            set { _AreaID = value; }
        }
        private String _Remark;
        public String Remark
        {
            get { return _Remark; }
            set { _Remark = value; }
        }
        private long _CreateUserID;
        public long CreateUserID
        {
            get { return _CreateUserID; }
            set { _CreateUserID = value; }
        }
        private String _CreateUserName;
        public String CreateUserName
        {
            get { return _CreateUserName; }
            set { _CreateUserName = value; }
        }
        private DateTime _CreateDate;
        public DateTime CreateDate
        {
            get { return _CreateDate; }
            set { _CreateDate = value; }
        }
        private long _UpdateUserID;
        public long UpdateUserID
        {
            get { return _UpdateUserID; }
            set { _UpdateUserID = value; }
        }
        private String _UpdateUserName;
        public String UpdateUserName
        {
            get { return _UpdateUserName; }
            set { _UpdateUserName = value; }
        }
        private DateTime _UpdateDate;
        public DateTime UpdateDate
        {
            get { return _UpdateDate; }
            set { _UpdateDate = value; }
        }
        
    }
}
