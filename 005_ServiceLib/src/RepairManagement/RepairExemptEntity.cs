/*
 * Holds one record that links a precinct and a house by id, with a string NCID, creation and
 * update audit fields, and display values for precinct name, house room name and house type. Every
 * member is a private field behind a plain get/set property. Nothing is validated or derived, and
 * no code here reads or writes the database.
 */
using System;
using COSystemLib.Base;

namespace ServiceLib.RepairManagement
{
    public class RepairExemptEntity
    {
        private long _ID;
        private long _PrecinctID;
        private long _HouseID;
        private string _NCID;
        private long _CreateUserID;
        private string _CreateUserName;
        private DateTime _CreateDate;
        private long _UpdateUserID;
        private string _UpdateUserName;
        private DateTime _UpdateDate;
        /// <summary>
        /// Leaves every field at its default: ids and HouseType 0, strings null, dates
        /// DateTime.MinValue. Callers then fill properties one by one.
        /// </summary>
        public RepairExemptEntity()
        {

        }

        /// <summary>
        /// Sets the ten stored fields in argument order; PrecinctName, HouseRoomName and HouseType
        /// are not parameters and stay null or 0 until set.
        /// </summary>
        public RepairExemptEntity(long iD, long precinctID, long houseID, string nCID, long createUserID, string createUserName, DateTime createDate, long updateUserID, string updateUserName, DateTime updateDate)
        {
            _ID = iD;
            _PrecinctID = precinctID;
            _HouseID = houseID;
            _NCID = nCID;
            _CreateUserID = createUserID;
            _CreateUserName = createUserName;
            _CreateDate = createDate;
            _UpdateUserID = updateUserID;
            _UpdateUserName = updateUserName;
            _UpdateDate = updateDate;

        }

        public long ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        public long PrecinctID
        {
            get { return _PrecinctID; }
            set { _PrecinctID = value; }
        }

        public long HouseID
        {
            get { return _HouseID; }
            set { _HouseID = value; }
        }

        public string NCID
        {
            get { return _NCID; }
            set { _NCID = value; }
        }

        public long CreateUserID
        {
            get { return _CreateUserID; }
            set { _CreateUserID = value; }
        }

        public string CreateUserName
        {
            get { return _CreateUserName; }
            set { _CreateUserName = value; }
        }

        public DateTime CreateDate
        {
            get { return _CreateDate; }
            set { _CreateDate = value; }
        }

        public long UpdateUserID
        {
            get { return _UpdateUserID; }
            set { _UpdateUserID = value; }
        }

        public string UpdateUserName
        {
            get { return _UpdateUserName; }
            set { _UpdateUserName = value; }
        }

        public DateTime UpdateDate
        {
            get { return _UpdateDate; }
            set { _UpdateDate = value; }
        }

        /// <summary>
        /// These display values sit outside the constructor and can only be filled through their
        /// properties.
        /// </summary>
        private string _PrecinctName;
        public string PrecinctName
        {
            get { return _PrecinctName; }
            set { _PrecinctName = value; }
        }
        private string _HouseRoomName;
        public string HouseRoomName
        {
            get { return _HouseRoomName; }
            set { _HouseRoomName = value; }
        }

        private int _HouseType;
        public int HouseType
        {
            get { return _HouseType; }
            set { _HouseType = value; }
        }
    }
}
