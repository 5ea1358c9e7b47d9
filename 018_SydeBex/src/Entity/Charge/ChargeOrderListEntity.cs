/*
 * Holds the filter and paging values for a charge order list request. Each value is a plain
 * get/set property backed by its own private field, with no checks, so whatever a caller assigns
 * is read back unchanged. Members that are never set keep their type defaults: 0 for the int and
 * long ones, and null for the strings.
 */
namespace SydeBex.Entity.Charge
{
    public class ChargeOrderListEntity
    {
        private long _HouseID;
        public long HouseID
        {
            get { return _HouseID; }
            set { _HouseID = value; }
        }
        /// <summary>
        /// CustomerID is a string here, but ResultChargeOrderDetailEntity.CustomerID is a long, so
        /// moving a value between the two needs an explicit conversion.
        /// </summary>
        private string _CustomerID;
        public string CustomerID
        {
            get { return _CustomerID; }
            set { _CustomerID = value; }
        }

        private int _UsingDBAccess;
        public int UsingDBAccess
        {
            get { return _UsingDBAccess; }
            set { _UsingDBAccess = value; }
        }
        private string _PrecinctShortName;
        public string PrecinctShortName
        {
            get { return _PrecinctShortName; }
            set { _PrecinctShortName = value; }
        }
        /// <summary>
        /// StartDate and EndDate are kept as text. Nothing here parses them, checks their format or
        /// checks their order, so an EndDate earlier than StartDate is stored as given.
        /// </summary>
        private string _StartDate;
        public string StartDate
        {
            get { return _StartDate; }
            set { _StartDate = value; }
        }
        private string _EndDate;
        public string EndDate
        {
            get { return _EndDate; }
            set { _EndDate = value; }
        }
        private int _OrderStatus;
        public int OrderStatus
        {
            get { return _OrderStatus; }
            set { _OrderStatus = value; }
        }
        /// <summary>
        /// PageSize and PageIndex accept any int, including 0 or negative numbers. Nothing here
        /// clamps them or fixes whether PageIndex starts at 0 or 1.
        /// </summary>
        private int _PageSize;
        public int PageSize
        {
            get { return _PageSize; }
            set { _PageSize = value; }
        }
        private int _PageIndex;
        public int PageIndex
        {
            get { return _PageIndex; }
            set { _PageIndex = value; }
        }
        private string _KeyWord;
        public string KeyWord
        {
            get { return _KeyWord; }
            set { _KeyWord = value; }
        }
        private string _HouseShortName;
        public string HouseShortName
        {
            get { return _HouseShortName; }
            set { _HouseShortName = value; }
        }
        private int _DeviceType;
        public int DeviceType
        {
            get { return _DeviceType; }
            set { _DeviceType = value; }
        }

        /// <summary>
        /// ChargeCustomerID is a long that is separate from the string CustomerID, and this class
        /// does not tie the two together or keep them consistent.
        /// </summary>
        private long _ChargeCustomerID;
        public long ChargeCustomerID
        {
            get { return _ChargeCustomerID; }
            set { _ChargeCustomerID = value; }
        }
        private string _ChargeCustomerPhone;
        public string ChargeCustomerPhone
        {
            get { return _ChargeCustomerPhone; }
            set { _ChargeCustomerPhone = value; }
        }
        private int _IsRelatedFamily;
        public int IsRelatedFamily
        {
            get { return _IsRelatedFamily; }
            set { _IsRelatedFamily = value; }
        }

        private long _RoomID;
        public long RoomID
        {
            get { return _RoomID; }
            set { _RoomID = value; }
        }

        private string _SquareTypeID;
        public string SquareTypeID
        {
            get { return _SquareTypeID; }
            set { _SquareTypeID = value; }
        }
    }
}
