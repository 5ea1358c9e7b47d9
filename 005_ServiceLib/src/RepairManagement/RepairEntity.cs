/*
 * Carries one repair or service record as a plain property bag: identifiers, precinct and room,
 * customer and contact, request text, byte codes, workflow dates and create/update audit fields.
 * Some properties use explicit backing fields and the rest are auto-properties; none validates or
 * derives anything. The long constructor fills every backing-field property but leaves all
 * auto-properties at their defaults.
 */
using System;
namespace ServiceLib.RepairManagement
{
	public class RepairEntity
	{
		/// <summary>
		/// Leaves every property at its type default: 0 for numbers, null for strings and
		/// DateTime.MinValue for dates.
		/// </summary>
		public RepairEntity()
		{}
        /// <summary>
        /// ServiceID (long) and ServicesID (string) hold separate values; neither is derived from
        /// the other, and the long constructor sets only ServicesID.
        /// </summary>
        public long ServiceID
        { get; set; }
        public long ID
        {
            get { return _ID; }
            set { _ID = value; }
        }
        private long _ID;
		public string ServicesID
		{
			get{ return _ServicesID; }
			set{ _ServicesID = value; }
		}
		private string _ServicesID;
		/// <summary>
		/// Its backing field _PrecinctID is declared further down, after the auto-properties.
		/// </summary>
		public long PrecinctID
		{
			get{ return _PrecinctID; }
			set{ _PrecinctID = value; }
		}
        /// <summary>
        /// CustomerRoomName, PrecinctName, ServiceStateName and SourcesName are independent of the
        /// matching ID or code properties; setting one does not update the other.
        /// </summary>
        public string CustomerRoomName
        { get; set; }

        /// <summary>
        /// 楼盘名称
        /// </summary>
        public string PrecinctName
        { get; set; }

        /// <summary>
        /// 服务状态
        /// </summary>
        public string ServiceStateName
        { get; set; }

        /// <summary>
        /// 服务来源
        /// </summary>
        public string SourcesName
        { get; set; }

        /// <summary>
        /// ServiceState is a string while State is an int; nothing here keeps the two in step.
        /// </summary>
        public string ServiceState { get; set; }
        private long _PrecinctID;
		public long CustomerRoomID
		{
			get{ return _CustomerRoomID; }
			set{ _CustomerRoomID = value; }
		}
		private long _CustomerRoomID;
		public long CustomerID
		{
			get{ return _CustomerID; }
			set{ _CustomerID = value; }
		}
		private long _CustomerID;
		public string CustomerName
		{
			get{ return _CustomerName; }
			set{ _CustomerName = value; }
		}
		/// <summary>
		/// DeliverDate, ContractMoveInDate and NoticeMoveInDate are not set by the long
		/// constructor, so they stay DateTime.MinValue unless assigned.
		/// </summary>
		public System.DateTime DeliverDate { get; set; }
        private string _CustomerName;
        public DateTime ContractMoveInDate { get; set; }
        public DateTime NoticeMoveInDate { get; set; }

        /// <summary>
        /// 是否可回访
        /// </summary>
        public int EnableBack { get; set; }
        /// <summary>
        /// 是否已审核
        /// </summary>
        public int IsAudit { get; set; }

        public string Sources
        { get; set; }


        public int State { get; set; }
        public string LogID { get; set; }

		public string ContactName
		{
			get{ return _ContactName; }
			set{ _ContactName = value; }
		}
		private string _ContactName;
		public string ContactPhone
		{
			get{ return _ContactPhone; }
			set{ _ContactPhone = value; }
		}
		private string _ContactPhone;
		public string Title
		{
			get{ return _Title; }
			set{ _Title = value; }
		}
		private string _Title;
		public string Content
		{
			get{ return _Content; }
			set{ _Content = value; }
		}
		private string _Content;
		public string Remark
		{
			get{ return _Remark; }
			set{ _Remark = value; }
		}
		private string _Remark;
		/// <summary>
		/// ServiceKind, WhoRepair, IsBreak and MakeUpStatus are byte codes limited to 0 to 255 by
		/// their type; the class attaches no meaning to the values.
		/// </summary>
		public byte ServiceKind
		{
			get{ return _ServiceKind; }
			set{ _ServiceKind = value; }
		}
		private byte _ServiceKind;
		public byte WhoRepair
		{
			get{ return _WhoRepair; }
			set{ _WhoRepair = value; }
		}
		private byte _WhoRepair;
		public byte IsBreak
		{
			get{ return _IsBreak; }
			set{ _IsBreak = value; }
		}
		private byte _IsBreak;
		public byte MakeUpStatus
		{
			get{ return _MakeUpStatus; }
			set{ _MakeUpStatus = value; }
		}
		private byte _MakeUpStatus;
		/// <summary>
		/// Like every DateTime property here, MakeUpDate cannot be null; an unset value reads
		/// DateTime.MinValue.
		/// </summary>
		public System.DateTime MakeUpDate
		{
			get{ return _MakeUpDate; }
			set{ _MakeUpDate = value; }
		}
		private System.DateTime _MakeUpDate;
		public long ReceptionUserID
		{
			get{ return _ReceptionUserID; }
			set{ _ReceptionUserID = value; }
		}
		private long _ReceptionUserID;
		public string ReceptionUserName
		{
			get{ return _ReceptionUserName; }
			set{ _ReceptionUserName = value; }
		}
		private string _ReceptionUserName;
		public System.DateTime ReceptionDate
		{
			get{ return _ReceptionDate; }
			set{ _ReceptionDate = value; }
		}
		private System.DateTime _ReceptionDate;
		public System.DateTime ArriveDate
		{
			get{ return _ArriveDate; }
			set{ _ArriveDate = value; }
		}
		private System.DateTime _ArriveDate;
		public System.DateTime AccomplishTime
		{
			get{ return _AccomplishTime; }
			set{ _AccomplishTime = value; }
		}
		private System.DateTime _AccomplishTime;
		public System.DateTime BackDate
		{
			get{ return _BackDate; }
			set{ _BackDate = value; }
		}
		private System.DateTime _BackDate;
		public string Satisfaction
		{
			get{ return _Satisfaction; }
			set{ _Satisfaction = value; }
		}
		private string _Satisfaction;
		/// <summary>
		/// The audit fields keep the user's numeric ID and name as separate values; nothing checks
		/// that they belong together.
		/// </summary>
		public long CreateUserID
		{
			get{ return _CreateUserID; }
			set{ _CreateUserID = value; }
		}
		private long _CreateUserID;
		public string CreateUserName
		{
			get{ return _CreateUserName; }
			set{ _CreateUserName = value; }
		}
		private string _CreateUserName;
		public System.DateTime CreateDate
		{
			get{ return _CreateDate; }
			set{ _CreateDate = value; }
		}
		private System.DateTime _CreateDate;
		public long UpdateUserID
		{
			get{ return _UpdateUserID; }
			set{ _UpdateUserID = value; }
		}
		private long _UpdateUserID;
		public string UpdateUserName
		{
			get{ return _UpdateUserName; }
			set{ _UpdateUserName = value; }
		}
		private string _UpdateUserName;
		public System.DateTime UpdateDate
		{
			get{ return _UpdateDate; }
			set{ _UpdateDate = value; }
		}
		private System.DateTime _UpdateDate;

		/// <summary>
		/// Parameters follow the declared order of the backing-field properties from ID onward and
		/// skip the auto-properties; swapping two neighbours of the same type, such as the DateTime
		/// ones, still compiles.
		/// </summary>
		public RepairEntity(long iD,string servicesID,long precinctID,long customerRoomID,long customerID
			,string customerName,string contactName,string contactPhone,string title,string content
			,string remark,byte serviceKind,byte whoRepair,byte isBreak,byte makeUpStatus
			,System.DateTime makeUpDate,long receptionUserID,string receptionUserName,System.DateTime receptionDate,System.DateTime arriveDate
			,System.DateTime accomplishTime,System.DateTime backDate,string satisfaction,long createUserID,string createUserName
			,System.DateTime createDate,long updateUserID,string updateUserName,System.DateTime updateDate)
		{
			this._ID = iD;
			this._ServicesID = servicesID;
			this._PrecinctID = precinctID;
			this._CustomerRoomID = customerRoomID;
			this._CustomerID = customerID;
			this._CustomerName = customerName;
			this._ContactName = contactName;
			this._ContactPhone = contactPhone;
			this._Title = title;
			this._Content = content;
			this._Remark = remark;
			this._ServiceKind = serviceKind;
			this._WhoRepair = whoRepair;
			this._IsBreak = isBreak;
			this._MakeUpStatus = makeUpStatus;
			this._MakeUpDate = makeUpDate;
			this._ReceptionUserID = receptionUserID;
			this._ReceptionUserName = receptionUserName;
			this._ReceptionDate = receptionDate;
			this._ArriveDate = arriveDate;
			this._AccomplishTime = accomplishTime;
			this._BackDate = backDate;
			this._Satisfaction = satisfaction;
			this._CreateUserID = createUserID;
			this._CreateUserName = createUserName;
			this._CreateDate = createDate;
			this._UpdateUserID = updateUserID;
			this._UpdateUserName = updateUserName;
			this._UpdateDate = updateDate;
		}
	}
}
