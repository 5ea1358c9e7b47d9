/*
 * Flat record of one service order's details. It holds the numeric servicesId, serviceTypeId and
 * urgentNum, plus strings for the order number, type name, building, unit, floor and room numbers,
 * customer and proxy contacts, question details and remarks. Every property is a lowercase
 * pass-through to its own field with no validation. Reflection- or serializer-based mapping
 * therefore sees these exact lowercase names, and renaming one changes that mapping.
 */
namespace SydeBex.Entity.CRM.ServiceManagement
{
    public  class ServiceTransferE
    {
        //id
        private long _servicesId;
        /// <summary>
        /// servicesId is a long; the string id further down is a separate value, and nothing keeps
        /// the two related.
        /// </summary>
        public long servicesId
        {
            get { return _servicesId; }
            set { _servicesId = value; }
        }
        //服务类型
        private int _serviceTypeId;
        /// <summary>
        /// This is an int, while ServiceTypeE.ServiceTypeID is a long, so copying from that type
        /// needs an explicit cast. In an unchecked context that cast wraps silently for values
        /// above 2147483647.
        /// </summary>
        public int serviceTypeId
        {
            get { return _serviceTypeId; }
            set { _serviceTypeId = value; }
        }
        /// <summary>
        /// Kept beside serviceTypeId with no link between them; changing one does not update the
        /// other.
        /// </summary>
        private string _serviceTypeName;

        public string serviceTypeName
        {
            get { return _serviceTypeName; }
            set { _serviceTypeName = value; }
        }
        //订单单号
        private string _id;

        public string id
        {
            get { return _id; }
            set { _id = value; }
        }
        //推送工号
        private string _agentCode;

        public string agentCode
        {
            get { return _agentCode; }
            set { _agentCode = value; }
        }
        //楼栋号
        private string _buildNum;

        public string buildNum
        {
            get { return _buildNum; }
            set { _buildNum = value; }
        }
        private string _buweiName;

        public string buweiName
        {
            get { return _buweiName; }
            set { _buweiName = value; }
        }
        /// <summary>
        /// callInNumber and the telnum fields are strings, so leading zeros and symbols such as '+'
        /// are kept exactly as typed.
        /// </summary>
        private string _callInNumber;

        public string callInNumber
        {
            get { return _callInNumber; }
            set { _callInNumber = value; }
        }
        private string _customerName;

        public string customerName
        {
            get { return _customerName; }
            set { _customerName = value; }
        }
        /// <summary>
        /// The proxy's phone and user name are stored apart from customerTelnum and customerName;
        /// neither pair falls back to the other.
        /// </summary>
        private string _customerProxyTelnum;

        public string customerProxyTelnum
        {
            get { return _customerProxyTelnum; }
            set { _customerProxyTelnum = value; }
        }
        private string _customerProxyUsername;

        public string customerProxyUsername
        {
            get { return _customerProxyUsername; }
            set { _customerProxyUsername = value; }
        }

        private string _customerTelnum;

        public string customerTelnum
        {
            get { return _customerTelnum; }
            set { _customerTelnum = value; }
        }
        private string _customerType;

        public string customerType
        {
            get { return _customerType; }
            set { _customerType = value; }
        }
        private string _floorNum;

        public string floorNum
        {
            get { return _floorNum; }
            set { _floorNum = value; }
        }
        private string _jianchaxiangName;

        public string jianchaxiangName
        {
            get { return _jianchaxiangName; }
            set { _jianchaxiangName = value; }
        }
        private string _landName;

        public string landName
        {
            get { return _landName; }
            set { _landName = value; }
        }
        private string _projectName;
        public string projectName
        {
            get { return _projectName; }
            set { _projectName = value; }
        }
        private string _questionName;

        public string questionName
        {
            get { return _questionName; }
            set { _questionName = value; }
        }
        private string _questionRemarks;

        public string questionRemarks
        {
            get { return _questionRemarks; }
            set { _questionRemarks = value; }
        }
        /// <summary>
        /// remarks is a separate field from questionRemarks.
        /// </summary>
        private string _remarks;

        public string remarks
        {
            get { return _remarks; }
            set { _remarks = value; }
        }
        private string _roomNum;

        public string roomNum
        {
            get { return _roomNum; }
            set { _roomNum = value; }
        }
        private string _unitNum;

        public string unitNum
        {
            get { return _unitNum; }
            set { _unitNum = value; }
        }
        /// <summary>
        /// urgentNum defaults to 0 and accepts any int; no range is enforced.
        /// </summary>
        private int _urgentNum;
        public int urgentNum
        {
            get { return _urgentNum; }
            set { _urgentNum = value; }
        }


    }
}
