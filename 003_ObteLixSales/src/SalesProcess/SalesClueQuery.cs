/*
 * Holds the filter values for a clue search as plain get/set properties, with no validation and no
 * other logic. Date bounds are strings kept in begin/end pairs for invite, track, last visit, next
 * invite and first visit. Any parsing or format check therefore happens wherever the values are
 * used. The constructor sets TrackState and PrecinctProprietor to -1 and CustomerState to an empty
 * string. Every other int and long starts at 0 and every other string at null, so consumers see
 * different defaults for those three.
 */
namespace ObteLix.Sales.SalesProcess
{
    /// <summary>
    /// 电商线索查询条件
    /// </summary>
    public class SalesClueQuery
    {
        /// <summary>
        /// Backing fields, one per public property. Only the matching property reads or writes each
        /// field.
        /// </summary>
        private int _trackState;
        private string _inviteBeginDate;
        private string _inviteEndDate;
        private string _trackBeginDate;
        private string _trackEndDate;
        private string _lastVisitedBeginDate;
        private string _lastVisitedEndDate;
        private string _nextInviteBeginDate;
        private string _nextInviteEndDate;
        private string _customerState;
        private string _intentionLevel;
        private string _consultantUserName;
        private long _userID;
        private string _customerAge;
        private string _informedWay;
        private string _firstVisiteBeginDate;
        private string _firstVisiteEndDate;
        private string _customerName;
        private int _precinctProprietor;
        private string _propertyType;
        private int _includeUnderLings;
        private string _referrerName;
        private string _referrerUnit;
        private int _firstVisiteWay;
        private long _precinctID;
        private int _customerKind;
        private string _customerType;
        private string _houseArea;
        private int _canAcceptPrice;
        private string _groupID;
        private int _recentBirthOnly;
        private int _visiteWay;
        private int _channel;
        private int _isPublic;
        private int _isRecommend;
        private int _hasValidTrack;

        /// <summary>
        /// These three are the only properties given non-default starting values. A fresh object
        /// has TrackState and PrecinctProprietor at -1 rather than 0. CustomerState starts empty
        /// rather than null, so a null check on it fails while an empty-string check succeeds.
        /// </summary>
        public SalesClueQuery()
        {
            TrackState = -1;
            PrecinctProprietor = -1;
            CustomerState = "";
        }

        /// <summary>
        /// Starts at -1 from the constructor rather than the int default of 0. The class places no
        /// range on it.
        /// </summary>
        public int TrackState
        {
            get 
            {
                return _trackState;
            }
            set 
            {
                _trackState = value;
            }
        }

        /// <summary>
        /// Start of the invite date range. It is stored as given, with no check that it parses as a
        /// date or comes before InviteEndDate.
        /// </summary>
        public string InviteBeginDate
        {
            get 
            {
                return _inviteBeginDate;
            }
            set 
            {
                _inviteBeginDate = value;
            }
        }

        /// <summary>
        /// End of the invite range. Either bound may be left null without the other.
        /// </summary>
        public string InviteEndDate
        {
            get 
            {
                return _inviteEndDate;
            }
            set 
            {
                _inviteEndDate = value;
            }
        }

        /// <summary>
        /// Start of the track date range, stored unchecked like the other date bounds.
        /// </summary>
        public string TrackBeginDate
        {
            get 
            {
                return _trackBeginDate;
            }
            set 
            {
                _trackBeginDate = value;
            }
        }

        public string TrackEndDate
        {
            get 
            {
                return _trackEndDate;
            }
            set 
            {
                _trackEndDate = value;
            }
        }

        public string LastVisitedBeginDate
        {
            get
            {
                return _lastVisitedBeginDate;
            }
            set
            {
                _lastVisitedBeginDate = value;
            }
        }

        public string LastVisitedEndDate
        {
            get
            {
                return _lastVisitedEndDate;
            }
            set
            {
                _lastVisitedEndDate = value;
            }
        }

        public string NextInviteBeginDate
        {
            get
            {
                return _nextInviteBeginDate;
            }
            set
            {
                _nextInviteBeginDate = value;
            }
        }

        public string NextInviteEndDate
        {
            get
            {
                return _nextInviteEndDate;
            }
            set
            {
                _nextInviteEndDate = value;
            }
        }

        /// <summary>
        /// Set to an empty string by the constructor, while the other string filters start null.
        /// Assigning null is accepted and replaces that default.
        /// </summary>
        public string CustomerState
        {
            get 
            {
                return _customerState;
            }
            set 
            {
                _customerState = value;
            }
        }

        public string IntentionLevel
        { 
            get 
            {
                return _intentionLevel;
            }
            set 
            {
                _intentionLevel = value;
            }
        }

        public string ConsultantUserName
        {
            get 
            {
                return _consultantUserName;
            }
            set 
            {
                _consultantUserName = value;
            }
        }

        /// <summary>
        /// Long that starts at 0. Nothing here ties it to ConsultantUserName, so each can be set
        /// without the other.
        /// </summary>
        public long UserID
        {
            get 
            {
                return _userID;
            }
            set 
            {
                _userID = value;
            }
        }

        /// <summary>
        /// CustomerAge, like HouseArea further down, is a string, so any range or format it carries
        /// is not checked here.
        /// </summary>
        public string CustomerAge
        {
            get 
            {
                return _customerAge;
            }
            set 
            {
                _customerAge = value;
            }
        }        

        public string InformedWay
        {
            get 
            {
                return _informedWay;
            }
            set 
            {
                _informedWay = value;
            }
        }

        /// <summary>
        /// Start of the first visit range, an unchecked string like the other date bounds.
        /// </summary>
        public string FirstVisiteBeginDate
        {
            get 
            {
                return _firstVisiteBeginDate;
            }
            set 
            {
                _firstVisiteBeginDate = value;
            }
        }

        public string FirstVisiteEndDate
        {
            get 
            {
                return _firstVisiteEndDate;
            }
            set 
            {
                _firstVisiteEndDate = value;
            }
        }

        public string CustomerName
        {
            get 
            {
                return _customerName;
            }
            set 
            {
                _customerName = value;
            }
        }

        /// <summary>
        /// The second property the constructor sets to -1. Any int is accepted afterwards.
        /// </summary>
        public int PrecinctProprietor
        {
            get 
            {
                return _precinctProprietor;
            }
            set 
            {
                _precinctProprietor = value;
            }
        }

        public string PropertyType
        {
            get 
            {
                return _propertyType;
            }
            set 
            {
                _propertyType = value;
            }
        }

        /// <summary>
        /// An int rather than a bool, starting at 0. The class accepts any value, and how nonzero
        /// values are handled is left to the code that reads it.
        /// </summary>
        public int IncludeUnderLings
        {
            get 
            {
                return _includeUnderLings;
            }
            set 
            {
                _includeUnderLings = value;
            }
        }

        public string ReferrerName
        {
            get
            {
                return _referrerName;
            }
            set
            {
                _referrerName = value;
            }
        }

        public string ReferrerUnit
        {
            get
            {
                return _referrerUnit;
            }
            set
            {
                _referrerUnit = value;
            }
        }

        public int FirstVisiteWay
        {
            get
            {
                return _firstVisiteWay;
            }
            set
            {
                _firstVisiteWay = value;
            }
        }

        /// <summary>
        /// Long ID starting at 0, like UserID.
        /// </summary>
        public long PrecinctID
        {
            get
            {
                return _precinctID;
            }
            set
            {
                _precinctID = value;
            }
        }

        public int CustomerKind
        {
            get
            {
                return _customerKind;
            }
            set
            {
                _customerKind = value;
            }
        }

        public string CustomerType
        {
            get
            {
                return _customerType;
            }
            set
            {
                _customerType = value;
            }
        }

        public string HouseArea
        {
            get
            {
                return _houseArea;
            }
            set
            {
                _houseArea = value;
            }
        }

        /// <summary>
        /// An int starting at 0, unlike the string-typed HouseArea just above it.
        /// </summary>
        public int CanAcceptPrice
        {
            get
            {
                return _canAcceptPrice;
            }
            set
            {
                _canAcceptPrice = value;
            }
        }

        /// <summary>
        /// Kept as a string, unlike the long UserID and PrecinctID, so it starts null rather than
        /// 0.
        /// </summary>
        public string GroupID
        {
            get
            {
                return _groupID;
            }

            set
            {
                _groupID = value;
            }
        }

        /// <summary>
        /// An int starting at 0, stored without range checks like the other int filters below it.
        /// </summary>
        public int RecentBirthOnly
        {
            get
            {
                return _recentBirthOnly;
            }

            set
            {
                _recentBirthOnly = value;
            }
        }

        public int VisiteWay
        {
            get
            {
                return _visiteWay;
            }

            set
            {
                _visiteWay = value;
            }
        }

        public int Channel
        {
            get
            {
                return _channel;
            }

            set
            {
                _channel = value;
            }
        }

        /// <summary>
        /// IsPublic, IsRecommend and HasValidTrack are ints starting at 0. The class never limits
        /// them to 0 and 1.
        /// </summary>
        public int IsPublic 
        {
            get
            {
                return _isPublic;
            }
            set
            {
                _isPublic = value;
            }
        }

        public int IsRecommend
        {
            get
            {
                return _isRecommend;
            }
            set
            {
                _isRecommend = value;
            }
        }

        /// <summary>
        /// Last filter. A new filter needs a field above and a matching property here, plus a
        /// constructor line only if its default should differ from 0 or null.
        /// </summary>
        public int HasValidTrack
        {
            get
            {
                return _hasValidTrack;
            }
            set
            {
                _hasValidTrack = value;
            }
        }
    }
}
