/*
 * Holds the parsed reply of the room-to-customer fetch: RoomToCustomer is the envelope with a
 * string totalCount, an error flag and text, and a DataRows list of RoomToCustomerDetail rows.
 * getERP_RoomToCustomerDetail passes each row object unchanged to UpdateRoomToCustomerDetail,
 * which binds every property as a text parameter. All values are strings, including dates and
 * areas, so nothing is parsed when the JSON is read.
 */
using System.Collections.Generic;
using System.Web;

namespace WyglClass.House
{
    /// <summary>
    /// getERP_RoomToCustomerDetail reads only totalCount and DataRows from this envelope; IsError
    /// and ErrorInfo are filled from the JSON but not consulted by that method.
    /// </summary>
    public class RoomToCustomer
    {

        private string _totalCount;
        private bool _IsError;
        private string _ErrorInfo;
        private List<RoomToCustomerDetail> _DataRows;
        /// <summary>
        /// Stays text until the caller converts it; its value may differ from the number of rows in
        /// DataRows.
        /// </summary>
        public string totalCount
        {
            get
            {
                return _totalCount;
            }
            set
            {
                _totalCount = value;
            }
        }
        public bool IsError
        {
            get
            {
                return _IsError;
            }
            set
            {
                _IsError = value;
            }
        }
        public string ErrorInfo
        {
            get
            {
                return _ErrorInfo;
            }
            set
            {
                _ErrorInfo = value;
            }
        }
        public List<RoomToCustomerDetail> DataRows
        {
            get
            {
                return _DataRows;
            }
            set
            {
                _DataRows = value;
            }
        }
    }

    /// <summary>
    /// One room row: several pk_* keys, including pk_mybuilding and pk_myprojectid, which tie it to
    /// building and project rows, followed by descriptive fields and the *List fields. Every
    /// property is sent to CRM_HouseInfo_UpdateERP_RoomToCustomer, so a property added here reaches
    /// the database only if UpdateRoomToCustomerDetail also gets a matching parameter.
    /// </summary>
    public class RoomToCustomerDetail
    {
        private string _pk_brividexcusid;
        private string _pk_brividex;
        private string _pk_mybuilding;
        private string _pk_myprojectid;
        private string _pk_mycorp;
        private string _floornum;
        private string _infloor;
        private string _vhcell;
        private string _housecode;
        private string _housename;
        private string _vhnum;
        private string _contdate;
        private string _mysituationname;
        private string _begindate;
        private string _recearea;
        private string _custIDList;
        private string _cusnameList;
        private string _birthdayList;
        private string _fsexList;
        private string _addrList;
        private string _licensecodeList;
        private string _mobilephoneList;
        private string _postcodeList;
        private string _nbuildarea;
        /// <summary>
        /// pk_brividexcusid and pk_brividex are the first two values bound for each row; duplicates
        /// across rows are not detected here, and each row becomes its own procedure call.
        /// </summary>
        public string pk_brividexcusid
        {
            get
            {
                return _pk_brividexcusid;
            }
            set
            {
                _pk_brividexcusid = value;
            }
        }
        public string pk_brividex
        {
            get
            {
                return _pk_brividex;
            }
            set
            {
                _pk_brividex = value;
            }
        }
        /// <summary>
        /// Holds the same kind of key as BuildingBody.pk_mybuilding; getERP_RoomToCustomerDetail is
        /// called with a comma-separated list of such keys.
        /// </summary>
        public string pk_mybuilding
        {
            get
            {
                return _pk_mybuilding;
            }
            set
            {
                _pk_mybuilding = value;
            }
        }
        public string pk_myprojectid
        {
            get
            {
                return _pk_myprojectid;
            }
            set
            {
                _pk_myprojectid = value;
            }
        }
        public string pk_mycorp
        {
            get
            {
                return _pk_mycorp;
            }
            set
            {
                _pk_mycorp = value;
            }
        }
        public string floornum
        {
            get
            {
                return _floornum;
            }
            set
            {
                _floornum = value;
            }
        }
        public string infloor
        {
            get
            {
                return _infloor;
            }
            set
            {
                _infloor = value;
            }
        }
        public string vhcell
        {
            get
            {
                return _vhcell;
            }
            set
            {
                _vhcell = value;
            }
        }
        public string housecode
        {
            get
            {
                return _housecode;
            }
            set
            {
                _housecode = value;
            }
        }
        public string housename
        {
            get
            {
                return _housename;
            }
            set
            {
                _housename = value;
            }
        }
        public string vhnum
        {
            get
            {
                return _vhnum;
            }
            set
            {
                _vhnum = value;
            }
        }
        /// <summary>
        /// contdate and begindate are plain strings in whatever format the service sends, since
        /// nothing here parses them.
        /// </summary>
        public string contdate
        {
            get
            {
                return _contdate;
            }
            set
            {
                _contdate = value;
            }
        }
        public string mysituationname
        {
            get
            {
                return _mysituationname;
            }
            set
            {
                _mysituationname = value;
            }
        }
        public string begindate
        {
            get
            {
                return _begindate;
            }
            set
            {
                _begindate = value;
            }
        }
        public string recearea
        {
            get
            {
                return _recearea;
            }
            set
            {
                _recearea = value;
            }
        }
        /// <summary>
        /// The *List properties, from custIDList to postcodeList, are single strings, not
        /// collections; they are sent to the procedure as they arrive, without splitting.
        /// </summary>
        public string custIDList
        {
            get
            {
                return _custIDList;
            }
            set
            {
                _custIDList = value;
            }
        }
        public string cusnameList
        {
            get
            {
                return _cusnameList;
            }
            set
            {
                _cusnameList = value;
            }
        }
        public string birthdayList
        {
            get
            {
                return _birthdayList;
            }
            set
            {
                _birthdayList = value;
            }
        }
        public string fsexList
        {
            get
            {
                return _fsexList;
            }
            set
            {
                _fsexList = value;
            }
        }
        public string addrList
        {
            get
            {
                return _addrList;
            }
            set
            {
                _addrList = value;
            }
        }
        public string licensecodeList
        {
            get
            {
                return _licensecodeList;
            }
            set
            {
                _licensecodeList = value;
            }
        }
        public string mobilephoneList
        {
            get
            {
                return _mobilephoneList;
            }
            set
            {
                _mobilephoneList = value;
            }
        }
        public string postcodeList
        {
            get
            {
                return _postcodeList;
            }
            set
            {
                _postcodeList = value;
            }
        }
        /// <summary>
        /// nbuildarea is declared last but bound third in UpdateRoomToCustomerDetail; declaration
        /// order does not matter for deserialization, which matches by name.
        /// </summary>
        public string nbuildarea
        {
            get
            {
                return _nbuildarea;
            }
            set
            {
                _nbuildarea = value;
            }
        }
    }
}
