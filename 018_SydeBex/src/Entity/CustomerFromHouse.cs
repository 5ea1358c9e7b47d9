/*
 * Carries one record of a house-and-customer data exchange and shapes what is returned to the
 * front end. The first group of fields describes the exchange request: sub-database IDs, send
 * type, page, a start and end time, and the last sync time. The rest describe one room together
 * with its region, project, room type, handover dates and the customer's identity and contact
 * details. All dates and times are plain strings, and no field is checked or converted in this
 * class.
 */
namespace SydeBex.Entity
{
    /// <summary>
    /// 户数据交换接口1-8，返回前端使用
    /// </summary>
    public class CustomerFromHouse
    {
        /// <summary>
        /// This is a single string even though the name is plural; nothing here parses it into
        /// separate IDs.
        /// </summary>
        private string _SubDBConfigIDs;
        /// <summary>
        /// 分库ID
        /// </summary>
        public string SubDBConfigIDs
        {
            get { return _SubDBConfigIDs; }
            set { _SubDBConfigIDs = value; }
        }
        /// <summary>
        /// The codes 0 to 3 are only documented; the property accepts any int and, when unset,
        /// reads as 0, which is the "all" code.
        /// </summary>
        private int _SendType;
        /// <summary>
        /// 发送类型 0-全部 1-批量发送 2-新建 3-更新 
        /// </summary>
        public int SendType
        {
            get { return _SendType; }
            set { _SendType = value; }
        }
        /// <summary>
        /// Page defaults to 0 when unset, so a caller that needs a first page of 1 has to set it
        /// explicitly.
        /// </summary>
        private int _Page;
        /// <summary>
        /// 发送页数
        /// </summary>
        public int Page
        {
            get { return _Page; }
            set { _Page = value; }
        }

        /// <summary>
        /// The time window is passed as text, so its format depends on whoever fills it, and a
        /// start later than the end is not rejected.
        /// </summary>
        private string _StartTime;
        /// <summary>
        /// 开始时间
        /// </summary>
        public string StartTime
        {
            get { return _StartTime; }
            set { _StartTime = value; }
        }
        /// <summary>
        /// 结束时间
        /// </summary>
        private string _EndTime;
        public string EndTime
        {
            get { return _EndTime; }
            set { _EndTime = value; }
        }
        /// <summary>
        /// 同步时间
        /// </summary>
        private string _LastSyncDatetime;
        /// <summary>
        /// The last sync time is likewise kept as text and compared or parsed, if at all,
        /// elsewhere.
        /// </summary>
        public string LastSyncDatetime
        {
            get { return _LastSyncDatetime; }
            set { _LastSyncDatetime = value; }
        }
        /// <summary>
        /// 区域编号
        /// </summary>
        private string _AreaDepartmentID;
        /// <summary>
        /// Region and project IDs use different types: the region ID is a string while PrecinctID
        /// below is an int.
        /// </summary>
        public string AreaDepartmentID
        {
            get { return _AreaDepartmentID; }
            set { _AreaDepartmentID = value; }
        }
        /// <summary>
        /// 区域名称
        /// </summary>
        private string _AreaDepartmentName;
        public string AreaDepartmentName
        {
            get { return _AreaDepartmentName; }
            set { _AreaDepartmentName = value; }
        }
        /// <summary>
        /// 项目ID
        /// </summary>
        private int _PrecinctID;
        public int PrecinctID
        {
            get { return _PrecinctID; }
            set { _PrecinctID = value; }
        }
        /// <summary>
        /// 项目名称
        /// </summary>
        private string _PrecinctName;
        public string PrecinctName
        {
            get { return _PrecinctName; }
            set { _PrecinctName = value; }
        }
        /// <summary>
        /// 房屋ID
        /// </summary>
        private int _CustomerRoomID;
        /// <summary>
        /// The room ID is an int that reads 0 when no value was supplied, which cannot be told
        /// apart from a real ID of 0.
        /// </summary>
        public int CustomerRoomID
        {
            get { return _CustomerRoomID; }
            set { _CustomerRoomID = value; }
        }
        /// <summary>
        /// 房屋名称 
        /// </summary>
        private string _CustomerRoomName;
        public string CustomerRoomName
        {
            get { return _CustomerRoomName; }
            set { _CustomerRoomName = value; }
        }
        /// <summary>
        /// 联系手机号码 
        /// </summary>
        private string _OftenMobilePhone;
        /// <summary>
        /// This room-level contact number is separate from the customer's own MobilePhone further
        /// down, and the two may differ.
        /// </summary>
        public string OftenMobilePhone
        {
            get { return _OftenMobilePhone; }
            set { _OftenMobilePhone = value; }
        }
        /// <summary>
        /// 房屋分类
        /// </summary>
        private string _HouseKindID;
        /// <summary>
        /// Room category and room type each come as an ID and display-text pair, both held as
        /// strings.
        /// </summary>
        public string HouseKindID
        {
            get { return _HouseKindID; }
            set { _HouseKindID = value; }
        }
        /// <summary>
        /// 房屋分类
        /// </summary>
        private string _HouseKind;
        public string HouseKind
        {
            get { return _HouseKind; }
            set { _HouseKind = value; }
        }
        /// <summary>
        /// 房屋类型（单身宿舍，商住，写字楼，商铺，住宅等）
        /// </summary>
        private string _HouseTypeID;
        public string HouseTypeID
        {
            get { return _HouseTypeID; }
            set { _HouseTypeID = value; }
        }
        /// <summary>
        /// 房屋类型（单身宿舍，商住，写字楼，商铺，住宅等）
        /// </summary>
        private string _HouseType;
        public string HouseType
        {
            get { return _HouseType; }
            set { _HouseType = value; }
        }
        /// <summary>
        /// 合同签订时间（应交楼）
        /// </summary>
        private string _ContractGetHouseDate;
        /// <summary>
        /// Both handover dates are text, so an empty or missing date is simply an empty or null
        /// string.
        /// </summary>
        public string ContractGetHouseDate
        {
            get { return _ContractGetHouseDate; }
            set { _ContractGetHouseDate = value; }
        }
        /// <summary>
        /// 入住日期（实际交楼日期）
        /// </summary>
        private string _MoveInDate;
        public string MoveInDate
        {
            get { return _MoveInDate; }
            set { _MoveInDate = value; }
        }
        /// <summary>
        /// 客户ID 
        /// </summary>
        private int _CustomerID;
        /// <summary>
        /// Like the room ID, the customer ID reads 0 when unset.
        /// </summary>
        public int CustomerID
        {
            get { return _CustomerID; }
            set { _CustomerID = value; }
        }
        /// <summary>
        /// 客户名称 
        /// </summary>
        private string _CustomerName;
        public string CustomerName
        {
            get { return _CustomerName; }
            set { _CustomerName = value; }
        }
        /// <summary>
        /// 客户性别
        /// </summary>
        private string _Gender;
        public string Gender
        {
            get { return _Gender; }
            set { _Gender = value; }
        }
        /// <summary>
        /// 客户类型名称
        /// </summary>
        private string _CustomerType;
        public string CustomerType
        {
            get { return _CustomerType; }
            set { _CustomerType = value; }
        }
        /// <summary>
        /// 客户证件类型
        /// </summary>
        private string _IDType;
        public string IDType
        {
            get { return _IDType; }
            set { _IDType = value; }
        }
        /// <summary>
        /// 客户证件编号
        /// </summary>
        private string _IDNumber;
        /// <summary>
        /// The ID-document number is text, which keeps letters and leading zeros.
        /// </summary>
        public string IDNumber
        {
            get { return _IDNumber; }
            set { _IDNumber = value; }
        }
        /// <summary>
        /// 客户手机
        /// </summary>
        private string _MobilePhone;
        public string MobilePhone
        {
            get { return _MobilePhone; }
            set { _MobilePhone = value; }
        }
        /// <summary>
        /// 客户联系人
        /// </summary>
        private string _LinkMan;
        /// <summary>
        /// Contact person and emergency phone are free text with no format checks.
        /// </summary>
        public string LinkMan
        {
            get { return _LinkMan; }
            set { _LinkMan = value; }
        }
        /// <summary>
        /// 客户紧急联系电话
        /// </summary>
        private string _HurryPhone;
        public string HurryPhone
        {
            get { return _HurryPhone; }
            set { _HurryPhone = value; }
        }
        /// <summary>
        /// 客户标签
        /// </summary>
        private string _CustomerTag;
        public string CustomerTag
        {
            get { return _CustomerTag; }
            set { _CustomerTag = value; }
        }
        /// <summary>
        /// 客户地址
        /// </summary>
        private string _PermanentResidence;
        public string PermanentResidence
        {
            get { return _PermanentResidence; }
            set { _PermanentResidence = value; }
        }
        /// <summary>
        /// 客户备注信息 
        /// </summary>
        private string _ResComment;
        public string ResComment
        {
            get { return _ResComment; }
            set { _ResComment = value; }
        }
        /// <summary>
        /// 客户最后更新时间
        /// </summary>
        private string _LastUpdateDateTime;
        /// <summary>
        /// The customer's last update time is a string, like every other date field in this record.
        /// </summary>
        public string LastUpdateDateTime
        {
            get { return _LastUpdateDateTime; }
            set { _LastUpdateDateTime = value; }
        }
    }
}
