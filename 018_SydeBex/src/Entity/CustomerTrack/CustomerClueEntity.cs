/*
 * Defines two clue shapes: a query filter, and a clue record that extends ClueIDEntity with name,
 * contact, call-history, intention and state fields. Both are plain property bags with no checks.
 * Numeric fields default to 0 and strings to null. The record declares its own CustomerID, which
 * hides the inherited one, so the value a caller sees depends on the static type it accesses the
 * object through.
 */
using COSystemLib.Base;

namespace SydeBex.Entity.CustomerTrack
{
    /// <summary>
    /// 客户线索查询参数,如果某字段为0，则该字段不作为条件
    /// </summary>
    public class CustomerClueQueryEntity
    {
        #region "属性"
        private long _UserID;
        /// <summary>
        /// 用户id
        /// </summary>
        public long UserID
        {
            get { return _UserID; }
            set { _UserID = value; }
        }
        private long _PrecinctID;
        /// <summary>
        /// 楼盘id
        /// </summary>
        public long PrecinctID
        {
            get { return _PrecinctID; }
            set { _PrecinctID = value; }
        }
        private long _CustomerID;
        /// <summary>
        /// 客户id
        /// </summary>
        public long CustomerID
        {
            get { return _CustomerID; }
            set { _CustomerID = value; }
        }
        /// <summary>
        /// The rule in the summary is stated for fields set to 0. The string filters here,
        /// CustomerName, MobilePhone1 and BrokerName, default to null instead, so leaving them
        /// unset gives null, not 0.
        /// </summary>
        private string _CustomerName;
        /// <summary>
        /// 客户名称
        /// </summary>
        public string CustomerName
        {
            get { return _CustomerName; }
            set { _CustomerName = value; }
        }
        private string _MobilePhone1;
        /// <summary>
        /// 手机1，客户手机
        /// </summary>
        public string MobilePhone1
        {
            get { return _MobilePhone1; }
            set { _MobilePhone1 = value; }
        }
        private long _BrokerID;
        /// <summary>
        /// 经纪人ID
        /// </summary>
        public long BrokerID
        {
            get { return _BrokerID; }
            set { _BrokerID = value; }
        }

        private string _BrokerName;
        /// <summary>
        /// 经纪人名称
        /// </summary>
        public string BrokerName
        {
            get { return _BrokerName; }
            set { _BrokerName = value; }
        }
        private long _ConsultantID;
        /// <summary>
        /// 置业顾问员工ID
        /// </summary>
        public long ConsultantID
        {
            get { return _ConsultantID; }
            set { _ConsultantID = value; }
        }
        /// <summary>
        /// SourceType is an int code whose values are not defined in this class; it defaults to 0.
        /// </summary>
        private int _SourceType;
        /// <summary>
        /// 线索来源
        /// </summary>
        public int SourceType
        {
            get { return _SourceType; }
            set { _SourceType = value; }
        }
        #endregion "属性"
    }
    /// <summary>
    /// Inherits ClueID and CustomerID from ClueIDEntity. It does not derive from
    /// CustomerClueQueryEntity, even though the two share several field names, so values must be
    /// copied between them one property at a time.
    /// </summary>
    public class CustomerClueEntity:ClueIDEntity
    {
        #region "属性"
        private long _PrecinctID;
        /// <summary>
        /// 楼盘id
        /// </summary>
        public long PrecinctID
        {
            get { return _PrecinctID; }
            set { _PrecinctID = value; }
        }
        /// <summary>
        /// This CustomerID is a new field that hides ClueIDEntity.CustomerID. A reference typed as
        /// ClueIDEntity reads and writes the base field instead, so setting one does not change the
        /// other. For example, after clue.CustomerID = 5, ((ClueIDEntity)clue).CustomerID still
        /// returns 0.
        /// </summary>
        private long _CustomerID;
        /// <summary>
        /// 客户id
        /// </summary>
        public long CustomerID
        {
            get { return _CustomerID; }
            set { _CustomerID = value; }
        }
        
        private string _CustomerName;
        /// <summary>
        /// 客户名称
        /// </summary>
        public string CustomerName
        {
            get { return _CustomerName; }
            set { _CustomerName = value; }
        }
        /// <summary>
        /// Sex and Age are plain ints with no range check. Because 0 is both the default and a
        /// value that can be stored, an unset field cannot be told apart from one set to 0.
        /// </summary>
        private int _Sex;
        /// <summary>
        /// 性别
        /// </summary>
        public int Sex
        {
            get { return _Sex; }
            set { _Sex = value; }
        }
        private int _Age;
        /// <summary>
        /// 年龄
        /// </summary>
        public int Age
        {
            get { return _Age; }
            set { _Age = value; }
        }
        private string _MobilePhone1;
        /// <summary>
        /// 手机1，客户手机
        /// </summary>
        public string MobilePhone1
        {
            get { return _MobilePhone1; }
            set { _MobilePhone1 = value; }
        }
        private string _MobilePhone2;
        /// <summary>
        /// 手机2，客户手机
        /// </summary>
        public string MobilePhone2
        {
            get { return _MobilePhone2; }
            set { _MobilePhone2 = value; }
        }
        private string _CustomerHPhone;
        /// <summary>
        /// 客户住宅电话
        /// </summary>
        public string CustomerHPhone
        {
            get { return _CustomerHPhone; }
            set { _CustomerHPhone = value; }
        }
        /// <summary>
        /// First and last call times are strings, not DateTime, so no format is enforced and null
        /// is the default. Comparing two of them as strings orders them by text, not by time.
        /// </summary>
        private string _FirstCTime;
        /// <summary>
        /// 首次来电
        /// </summary>
        public string FirstCTime
        {
            get { return _FirstCTime; }
            set { _FirstCTime = value; }
        }

        private string _FirstCContent;
        /// <summary>
        /// 首次来电内容
        /// </summary>
        public string FirstCContent
        {
            get { return _FirstCContent; }
            set { _FirstCContent = value; }
        }
        private string _LastCTime;
        /// <summary>
        /// 上次来电时间
        /// </summary>
        public string LastCTime
        {
            get { return _LastCTime; }
            set { _LastCTime = value; }
        }
        private string _LastCContent;
        /// <summary>
        /// 上次来电内容
        /// </summary>
        public string LastCContent
        {
            get { return _LastCContent; }
            set { _LastCContent = value; }
        }
        /// <summary>
        /// Intention and CustomerState are int codes whose meanings are not defined in this class;
        /// any int can be stored.
        /// </summary>
        private int _Intention;
        /// <summary>
        /// 意向状况
        /// </summary>
        public int Intention
        {
            get { return _Intention; }
            set { _Intention = value; }
        }
        private int _CustomerState;
        /// <summary>
        /// 客户状态
        /// </summary>
        public int CustomerState
        {
            get { return _CustomerState; }
            set { _CustomerState = value; }
        }
        private long _ConsultantID;
        /// <summary>
        /// 置业顾问员工ID
        /// </summary>
        public long ConsultantID
        {
            get { return _ConsultantID; }
            set { _ConsultantID = value; }
        }


        #endregion "属性"
    }
}
