/*
 * Holds one schedule record as plain mutable state. The parameterless constructor leaves every
 * field at its default. The 24-argument constructor copies its arguments into the matching backing
 * fields in the order given. Every property is a bare get/set over a private field, with no
 * validation, conversion or derived value, so callers can fill the object in any order. Fields
 * outside the constructor's list, such as HouseName, the cycle dates and the auditor, reviewer and
 * department data, can only be filled through their properties.
 */
using System;


namespace WyglClass.Equip
{
	public class EquipScheduleEntity
	{
		/// <summary>
		/// After this constructor, strings are null, numeric fields are zero and DateTime fields
		/// are DateTime.MinValue until they are assigned.
		/// </summary>
		public EquipScheduleEntity() {}
		/// <summary>
		/// Arguments bind by position. Swapping two arguments of the same type, such as
		/// createUserID and updateUserID (both Int64), still compiles and stores each value in the
		/// other's field. Xml, HouseName, CycleBegin, CycleEnd, IsGenerate and every property
		/// declared after TodayInspectFinishRate except FileID keep their defaults here.
		/// </summary>
		public EquipScheduleEntity(Int64 iD, String scheduleName, Int32 scheduleYear, DateTime scheduleDate, Int64 scheduleUserID, String scheduleUserName, Int64 houseID, Decimal finishRate, Byte isAudit, Int64 auditUserID, String auditUserName, DateTime auditDate, String remark, Int64 createUserID, String createUserName, DateTime createDate, Int64 updateUserID, String updateUserName, DateTime updateDate, String operationType, Int32 todayInspectCount, Int32 todayInspectFinishCount, String todayInspectFinishRate, Int64 fileID)
		{
			this._ID=iD;
			this._ScheduleName=scheduleName;
			this._ScheduleYear=scheduleYear;
			this._ScheduleDate=scheduleDate;
			this._ScheduleUserID=scheduleUserID;
			this._ScheduleUserName=scheduleUserName;
			this._HouseID=houseID;
			this._FinishRate=finishRate;
			this._IsAudit=isAudit;
			this._AuditUserID=auditUserID;
			this._AuditUserName=auditUserName;
			this._AuditDate=auditDate;
			this._Remark=remark;
			this._CreateUserID=createUserID;
			this._CreateUserName=createUserName;
			this._CreateDate=createDate;
			this._UpdateUserID=updateUserID;
			this._UpdateUserName=updateUserName;
			this._UpdateDate=updateDate;
			this._OperationType=operationType;
			this._TodayInspectCount=todayInspectCount;
			this._TodayInspectFinishCount=todayInspectFinishCount;
			this._TodayInspectFinishRate=todayInspectFinishRate;
			this._FileID=fileID;
		}
		/// <summary>
		/// Stored as given. Nothing in this class reads or parses the text.
		/// </summary>
		private String _Xml;
		public String Xml {
			get { return _Xml; }
			set { _Xml = value; }
		}
		private String _HouseName;
		public String HouseName {
			get { return _HouseName; }
			set { _HouseName = value; }
		}
		/// <summary>
		/// CycleBegin and CycleEnd are not compared here, so an end date before the begin date is
		/// kept unchanged.
		/// </summary>
		private DateTime _CycleBegin;
		public DateTime CycleBegin {
			get { return _CycleBegin; }
			set { _CycleBegin = value; }
		}
		private DateTime _CycleEnd;
		public DateTime CycleEnd {
			get { return _CycleEnd; }
			set { _CycleEnd = value; }
		}
		/// <summary>
		/// Byte flag, so any value from 0 to 255 is accepted, not just 0 and 1.
		/// </summary>
		private Byte _IsGenerate;
		public Byte IsGenerate {
			get { return _IsGenerate; }
			set { _IsGenerate = value; }
		}
		private Int64 _ID;
		public Int64 ID
		{
			get { return _ID;}
			set { _ID=value;}
		}
		private string _ScheduleName;
		public string ScheduleName
		{
			get { return _ScheduleName;}
			set { _ScheduleName=value;}
		}
		private Int32 _ScheduleYear;
		public Int32 ScheduleYear
		{
			get { return _ScheduleYear;}
			set { _ScheduleYear=value;}
		}
		private DateTime _ScheduleDate;
		public DateTime ScheduleDate
		{
			get { return _ScheduleDate;}
			set { _ScheduleDate=value;}
		}
		private Int64 _ScheduleUserID;
		public Int64 ScheduleUserID
		{
			get { return _ScheduleUserID;}
			set { _ScheduleUserID=value;}
		}
		private string _ScheduleUserName;
		public string ScheduleUserName
		{
			get { return _ScheduleUserName;}
			set { _ScheduleUserName=value;}
		}
		private Int64 _HouseID;
		public Int64 HouseID
		{
			get { return _HouseID;}
			set { _HouseID=value;}
		}
		/// <summary>
		/// Decimal, while TodayInspectFinishRate and CompletionRate are strings. Nothing here
		/// converts between them or recomputes one from another.
		/// </summary>
		private Decimal _FinishRate;
		public Decimal FinishRate
		{
			get { return _FinishRate;}
			set { _FinishRate=value;}
		}
		/// <summary>
		/// Byte like IsGenerate. No range check, so any byte value is stored.
		/// </summary>
		private Byte _IsAudit;
		public Byte IsAudit
		{
			get { return _IsAudit;}
			set { _IsAudit=value;}
		}
		private Int64 _AuditUserID;
		public Int64 AuditUserID
		{
			get { return _AuditUserID;}
			set { _AuditUserID=value;}
		}
		private string _AuditUserName;
		public string AuditUserName
		{
			get { return _AuditUserName;}
			set { _AuditUserName=value;}
		}
		/// <summary>
		/// Holds DateTime.MinValue when built with the parameterless constructor and never
		/// assigned, so readers cannot tell "no audit date" from an explicit minimum.
		/// </summary>
		private DateTime _AuditDate;
		public DateTime AuditDate
		{
			get { return _AuditDate;}
			set { _AuditDate=value;}
		}
		private string _Remark;
		public string Remark
		{
			get { return _Remark;}
			set { _Remark=value;}
		}
		private Int64 _CreateUserID;
		public Int64 CreateUserID
		{
			get { return _CreateUserID;}
			set { _CreateUserID=value;}
		}
		private string _CreateUserName;
		public string CreateUserName
		{
			get { return _CreateUserName;}
			set { _CreateUserName=value;}
		}
		private DateTime _CreateDate;
		public DateTime CreateDate
		{
			get { return _CreateDate;}
			set { _CreateDate=value;}
		}
		private Int64 _UpdateUserID;
		public Int64 UpdateUserID
		{
			get { return _UpdateUserID;}
			set { _UpdateUserID=value;}
		}
		private string _UpdateUserName;
		public string UpdateUserName
		{
			get { return _UpdateUserName;}
			set { _UpdateUserName=value;}
		}
		private DateTime _UpdateDate;
		public DateTime UpdateDate
		{
			get { return _UpdateDate;}
			set { _UpdateDate=value;}
		}
		private string _OperationType;
		public string OperationType
		{
			get { return _OperationType;}
			set { _OperationType=value;}
		}
		private Int32 _TodayInspectCount;
		public Int32 TodayInspectCount
		{
			get { return _TodayInspectCount;}
			set { _TodayInspectCount=value;}
		}
		/// <summary>
		/// Not checked against TodayInspectCount. For example, a finish count of 5 with a count of
		/// 3 is stored as is.
		/// </summary>
		private Int32 _TodayInspectFinishCount;
		public Int32 TodayInspectFinishCount
		{
			get { return _TodayInspectFinishCount;}
			set { _TodayInspectFinishCount=value;}
		}
		/// <summary>
		/// Free text. A caller that wants it to match the two counts above must format it itself,
		/// for example 2 of 4 as "50%".
		/// </summary>
		private string _TodayInspectFinishRate;
		public string TodayInspectFinishRate
		{
			get { return _TodayInspectFinishRate;}
			set { _TodayInspectFinishRate=value;}
		}
		/// <summary>
		/// AuditorID and AuditorName are separate from AuditUserID and AuditUserName. Setting one
		/// pair leaves the other unchanged.
		/// </summary>
		private Int64 _AuditorID;
		public Int64 AuditorID {
			get { return _AuditorID; }
			set { _AuditorID = value; }
		}
		private Int64 _FileID;
		public Int64 FileID
		{
			get { return _FileID;}
			set { _FileID=value;}
		}
		private string _AuditorName;
		public string AuditorName {
			get { return _AuditorName; }
			set { _AuditorName = value; }
		}
		private Int64 _ReviewerID;
		public Int64 ReviewerID {
			get { return _ReviewerID; }
			set { _ReviewerID = value; }
		}
		private string _ReviewerName;
		public string ReviewerName {
			get { return _ReviewerName; }
			set { _ReviewerName = value; }
		}
		private Int32 _PlanStatus;
		public Int32 PlanStatus {
			get { return _PlanStatus; }
			set { _PlanStatus = value; }
		}
		private string _CompletionRate;
		public string CompletionRate {
			get { return _CompletionRate; }
			set { _CompletionRate = value; }
		}
		/// <summary>
		/// Int32 with no lower bound, so negative counts are stored as given.
		/// </summary>
		private Int32 _BugCount;
		public Int32 BugCount {
			get { return _BugCount; }
			set { _BugCount = value; }
		}
		private Int64 _DepartmentID;
		public Int64 DepartmentID {
			get { return _DepartmentID; }
			set { _DepartmentID = value; }
		}
		private string _DepartmentName;
		public string DepartmentName {
			get { return _DepartmentName; }
			set { _DepartmentName = value; }
		}
		/// <summary>
		/// IsOrder and IsHoliday use Int32 rather than Byte like the other flags, so any int value,
		/// including negatives, is kept.
		/// </summary>
		private Int32 _IsOrder;
		public Int32 IsOrder {
			get { return _IsOrder; }
			set { _IsOrder = value; }
		}
		private Int32 _IsHoliday;
		public Int32 IsHoliday {
			get { return _IsHoliday; }
			set { _IsHoliday = value; }
		}
	}
}
