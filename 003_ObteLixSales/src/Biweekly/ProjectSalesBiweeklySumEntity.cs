using System;

namespace ObteLix.Sales.Biweekly
{
    /// <summary>
    /// ProjectSalesBiweeklySumEntity object for table 'tbProjectSalesBiweeklySum'.
    /// 双周销售统计表实体
    /// </summary>
    public class ProjectSalesBiweeklySumEntity
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ProjectSalesBiweeklySumEntity"/> class.
        /// </summary>
        public ProjectSalesBiweeklySumEntity()
        {}

        /// <summary>
        /// Initializes a new instance of the <see cref="ProjectSalesBiweeklySumEntity"/> class.
        /// </summary>
        /// <param name="iD">ID</param>
        /// <param name="title">统计周期名称</param>
        /// <param name="statMonth">统计月</param>
        /// <param name="statDateBegin">统计周期开始日期</param>
        /// <param name="statDateEnd">统计周期截止日期</param>
        /// <param name="area2CompanyIDs">统计范围（公司ID，逗号分隔）</param>
        /// <param name="createUserID">创建人ID</param>
        /// <param name="createUserName">创建人姓名</param>
        /// <param name="createDate">创建时间</param>
        /// <param name="updateUserID">更新人ID</param>
        /// <param name="updateUserName">更新人姓名</param>
        /// <param name="updateDate">更新时间</param>
        /// <param name="statMonthType">统计周期类型: 1.上、2.下</param>
        /// <param name="remark">备注</param>
        /// <param name="statMonthOfWeek">统计上下周期所属月: 1. 本月、2. 次月</param>
        public ProjectSalesBiweeklySumEntity(long iD, string title, DateTime statMonth, DateTime statDateBegin, DateTime statDateEnd, string area2CompanyIDs, long createUserID, string createUserName, DateTime createDate, long updateUserID, string updateUserName, DateTime updateDate, byte statMonthType, string remark, byte statMonthOfWeek)
        {
            this._ID = iD;
            this._Title = title;
            // StatMonth is a full DateTime even though only the month matters; nothing here trims
            // the day or time, so two values in the same month can still compare unequal.
            this._StatMonth = statMonth;
            this._StatDateBegin = statDateBegin;
            // No check ties StatDateEnd to StatDateBegin, so an end earlier than the begin is kept
            // as is.
            this._StatDateEnd = statDateEnd;
            // Kept as one comma-separated string of company IDs, not a list; the entity does no
            // splitting or validation, so an empty string or null passes through unchanged.
            this._Area2CompanyIDs = area2CompanyIDs;
            this._CreateUserID = createUserID;
            this._CreateUserName = createUserName;
            this._CreateDate = createDate;
            this._UpdateUserID = updateUserID;
            this._UpdateUserName = updateUserName;
            this._UpdateDate = updateDate;
            // Stored as given, with no range check: the documented codes are 1 for the first half
            // and 2 for the second half, so 0 or any other byte is accepted silently here.
            this._StatMonthType = statMonthType;
            this._Remark = remark;
            // Also stored unchecked: 1 means the half belongs to the current month and 2 to the
            // next month, per the parameter comment above.
            this._StatMonthOfWeek = statMonthOfWeek;
        }

        #endregion Constructors

        #region Instance Variables

        /// <summary>
        /// Each value-type field defaults to 0 or DateTime.MinValue, and each string to null, when
        /// the parameterless constructor is used.
        /// </summary>
        private long _ID; 
        private string _Title; 
        private DateTime _StatMonth; 
        private DateTime _StatDateBegin; 
        private DateTime _StatDateEnd; 
        private string _Area2CompanyIDs; 
        private long _CreateUserID; 
        private string _CreateUserName; 
        private DateTime _CreateDate; 
        private long _UpdateUserID; 
        private string _UpdateUserName; 
        private DateTime _UpdateDate; 
        private byte _StatMonthType; 
        private string _Remark; 
        private byte _StatMonthOfWeek; 
        /// <summary>
        /// FileID is the one field the full constructor does not set, so after that constructor it
        /// stays 0 until the property is assigned.
        /// </summary>
        private long _FileID;

        #endregion Instance Variables

        #region Public Properties

        /// <summary>
        /// ID: 
        /// </summary>
        public long ID
        {
            get {return _ID;}
            set {_ID = value;}
        }//End Property ID

        /// <summary>
        /// 统计周期名称: 
        /// </summary>
        public string Title
        {
            get {return _Title;}
            set {_Title = value;}
        }//End Property Title

        /// <summary>
        /// 统计月: 
        /// </summary>
        public DateTime StatMonth
        {
            get {return _StatMonth;}
            set {_StatMonth = value;}
        }//End Property StatMonth

        /// <summary>
        /// 统计周期开始日期: 
        /// </summary>
        public DateTime StatDateBegin
        {
            get {return _StatDateBegin;}
            set {_StatDateBegin = value;}
        }//End Property StatDateBegin

        /// <summary>
        /// 统计周期截止日期: 
        /// </summary>
        public DateTime StatDateEnd
        {
            get {return _StatDateEnd;}
            set {_StatDateEnd = value;}
        }//End Property StatDateEnd

        /// <summary>
        /// 统计范围（公司ID，逗号分隔）: 
        /// </summary>
        public string Area2CompanyIDs
        {
            get {return _Area2CompanyIDs;}
            set {_Area2CompanyIDs = value;}
        }//End Property Area2CompanyIDs

        /// <summary>
        /// 创建人ID: 
        /// </summary>
        public long CreateUserID
        {
            get {return _CreateUserID;}
            set {_CreateUserID = value;}
        }//End Property CreateUserID

        /// <summary>
        /// 创建人姓名: 
        /// </summary>
        public string CreateUserName
        {
            get {return _CreateUserName;}
            set {_CreateUserName = value;}
        }//End Property CreateUserName

        /// <summary>
        /// 创建时间: 
        /// </summary>
        public DateTime CreateDate
        {
            get {return _CreateDate;}
            set {_CreateDate = value;}
        }//End Property CreateDate

        /// <summary>
        /// 更新人ID: 
        /// </summary>
        public long UpdateUserID
        {
            get {return _UpdateUserID;}
            set {_UpdateUserID = value;}
        }//End Property UpdateUserID

        /// <summary>
        /// 更新人姓名: 
        /// </summary>
        public string UpdateUserName
        {
            get {return _UpdateUserName;}
            set {_UpdateUserName = value;}
        }//End Property UpdateUserName

        /// <summary>
        /// 更新时间: 
        /// </summary>
        public DateTime UpdateDate
        {
            get {return _UpdateDate;}
            set {_UpdateDate = value;}
        }//End Property UpdateDate

        /// <summary>
        /// 统计周期类型: 1.上、2.下
        /// </summary>
        public byte StatMonthType
        {
            // The setter does not restrict the value to 1 or 2.
            get {return _StatMonthType;}
            set {_StatMonthType = value;}
        }//End Property StatMonthType

        /// <summary>
        /// 备注: 
        /// </summary>
        public string Remark
        {
            get {return _Remark;}
            set {_Remark = value;}
        }//End Property Remark

        /// <summary>
        /// 统计上下周期所属月: 1. 本月、2. 次月
        /// </summary>
        public byte StatMonthOfWeek
        {
            // Same 1/2 coding as the constructor parameter; the setter stores any byte.
            get {return _StatMonthOfWeek;}
            set {_StatMonthOfWeek = value;}
        }//End Property StatMonthOfWeek
        /// <summary>
        /// FileID: 
        /// </summary>
        public long FileID
        {
            get { return _FileID; }
            set { _FileID = value; }
        }//End Property FileID

        #endregion Public Properties
    } // End Class
} // End Namespace
