/*
 * Tracks one project's progress through its bidding, contract, construction and close-out stages
 * as a flat record. It holds many long references to stored documents, paired planned and actual
 * dates for construction phases, and audit stamps. Every property is a plain accessor on its
 * private field with no checks, so a record can hold any mix of filled and empty stages. It
 * neither derives from NSEntityBase nor carries the Serializable attribute.
 */
using System;
namespace ObteLix.Project.Model
{
	/// <summary>
	/// 实体类ProjectTrackEntity。
	/// </summary>
	public class ProjectTrackEntity
	{
		public ProjectTrackEntity()
		{}
		#region Model
		/// <summary>
		/// ID and ProjectID are plain longs with no validation, so a new instance reads 0 for both
		/// until the caller assigns them.
		/// </summary>
		private long _id;
		private long _projectid;
		/// <summary>
		/// Document reference fields are non-nullable longs that start at 0, so an unassigned
		/// reference reads as 0.
		/// </summary>
		private long _bidgoupfileid=0;
		private long _placefileid=0;
		private long _bidcommentfileid=0;
		private long _bidbookcommentfileid=0;
		private long _biddingbookfileid=0;
		private long _contractcommentfileid=0;
		private long _contractfileid=0;
		/// <summary>
		/// ContractID is the only nullable id here. It stays null until assigned, whereas the file
		/// ids beside it default to 0.
		/// </summary>
		private long? _contractid;
		private long _groupmemberfileid=0;
		private long _laborcontractfileid=0;
		private long _materialfileid=0;
		private long _workplanfileid=0;
		private long _materialplanfileid=0;
		private long _costcontrolfileid=0;
		private long _drawingcommentfileid=0;
		private long _designfileid=0;
		/// <summary>
		/// All schedule dates are nullable and start as null. This lets a stage that has not been
		/// planned or reached carry no date at all instead of DateTime.MinValue.
		/// </summary>
		private DateTime? _precomeindate;
		private DateTime? _comeindate;
		/// <summary>
		/// The numbered pairs line up by suffix, so PreFinishDate1 goes with FinishDate1, 2 with 2
		/// and 3 with 3, each a planned date followed by an actual one. The class does not check
		/// that either comes before the other or that the phases run in order.
		/// </summary>
		private DateTime? _prefinishdate1;
		private DateTime? _finishdate1;
		private DateTime? _prefinishdate2;
		private DateTime? _finishdate2;
		private DateTime? _prefinishdate3;
		private DateTime? _finishdate3;
		/// <summary>
		/// PicFinishDate, BuildFinshDate, PreAcceptDate and FinshApplyDate are single dates with no
		/// paired counterpart in this class, unlike the numbered planned and actual pairs above.
		/// </summary>
		private DateTime? _picfinishdate;
		private DateTime? _buildfinshdate;
		private DateTime? _preacceptdate;
		private DateTime? _finshapplydate;
		/// <summary>
		/// DeliverFileID, SummaryFileID, MoneySummaryFileID and ToAfterSalesFileID follow the same
		/// 0-default reference pattern as the earlier document fields.
		/// </summary>
		private long _deliverfileid=0;
		/// <summary>
		/// SummaryFinishDate is nullable while SummaryFileID next to it defaults to 0, so the
		/// planned date and the report reference are set independently.
		/// </summary>
		private DateTime? _summaryfinishdate;
		private long _summaryfileid=0;
		private long _moneysummaryfileid=0;
		private long _toaftersalesfileid=0;
		/// <summary>
		/// SummaryRecord is a long defaulting to 0, like the file reference fields.
		/// </summary>
		private long _summaryrecord=0;
		private string _remark;
		/// <summary>
		/// The audit fields are non-nullable. An unset CreateDateTime or UpdateDateTime reads as
		/// DateTime.MinValue, and an unset user id reads as 0.
		/// </summary>
		private DateTime _createdatetime;
		private long _createuserid;
		private DateTime _updatedatetime;
		private long _updateuserid;
		public long ID
		{
			set{ _id=value;}
			get{return _id;}
		}
		public long ProjectID
		{
			set{ _projectid=value;}
			get{return _projectid;}
		}
		/// <summary>
		/// 标书分组图片
		/// </summary>
		public long BidGoupFileID
		{
			set{ _bidgoupfileid=value;}
			get{return _bidgoupfileid;}
		}
		/// <summary>
		/// 现场四至图
		/// </summary>
		public long PlaceFileID
		{
			set{ _placefileid=value;}
			get{return _placefileid;}
		}
		/// <summary>
		/// 投标点评审查表
		/// </summary>
		public long BidCommentFileID
		{
			set{ _bidcommentfileid=value;}
			get{return _bidcommentfileid;}
		}
		/// <summary>
		/// 标书点评会
		/// </summary>
		public long BidBookCommentFileID
		{
			set{ _bidbookcommentfileid=value;}
			get{return _bidbookcommentfileid;}
		}
		/// <summary>
		/// 施工总承包研究投标文件
		/// </summary>
		public long BiddingBookFileID
		{
			set{ _biddingbookfileid=value;}
			get{return _biddingbookfileid;}
		}
		/// <summary>
		/// 合同商务点评会
		/// </summary>
		public long ContractCommentFileID
		{
			set{ _contractcommentfileid=value;}
			get{return _contractcommentfileid;}
		}
		/// <summary>
		/// 工程项目承包合同
		/// </summary>
		public long ContractFileID
		{
			set{ _contractfileid=value;}
			get{return _contractfileid;}
		}
		/// <summary>
		/// 项目经理责任状关键条款汇总表
		/// </summary>
		public long? ContractID
		{
			set{ _contractid=value;}
			get{return _contractid;}
		}
		/// <summary>
		/// 班子成员分工文件
		/// </summary>
		public long GroupMemberFileID
		{
			set{ _groupmemberfileid=value;}
			get{return _groupmemberfileid;}
		}
		/// <summary>
		/// 劳务分包合同
		/// </summary>
		public long LaborContractFileID
		{
			set{ _laborcontractfileid=value;}
			get{return _laborcontractfileid;}
		}
		/// <summary>
		/// 材料供应、加工生产商研究文档
		/// </summary>
		public long MaterialFileID
		{
			set{ _materialfileid=value;}
			get{return _materialfileid;}
		}
		/// <summary>
		/// 作业计划书
		/// </summary>
		public long WorkPlanFileID
		{
			set{ _workplanfileid=value;}
			get{return _workplanfileid;}
		}
		/// <summary>
		/// 材料进场计划
		/// </summary>
		public long MaterialPlanFileID
		{
			set{ _materialplanfileid=value;}
			get{return _materialplanfileid;}
		}
		/// <summary>
		/// 项目成本控制
		/// </summary>
		public long CostControlFileID
		{
			set{ _costcontrolfileid=value;}
			get{return _costcontrolfileid;}
		}
		/// <summary>
		/// 图纸会审记录
		/// </summary>
		public long DrawingCommentFileID
		{
			set{ _drawingcommentfileid=value;}
			get{return _drawingcommentfileid;}
		}
		/// <summary>
		/// 图纸研究文档
		/// </summary>
		public long DesignFileID
		{
			set{ _designfileid=value;}
			get{return _designfileid;}
		}
		/// <summary>
		/// 预计进场时间
		/// </summary>
		public DateTime? PreComeInDate
		{
			// PreComeInDate and ComeInDate form a planned-then-actual pair for site entry, in the
			// same way as the numbered finish dates do for later phases.
			set{ _precomeindate=value;}
			get{return _precomeindate;}
		}
		/// <summary>
		/// 实际进场时间
		/// </summary>
		public DateTime? ComeInDate
		{
			set{ _comeindate=value;}
			get{return _comeindate;}
		}
		/// <summary>
		/// 桩基阶段预计完成时间
		/// </summary>
		public DateTime? PreFinishDate1
		{
			set{ _prefinishdate1=value;}
			get{return _prefinishdate1;}
		}
		/// <summary>
		/// 桩基阶段实际完成时间
		/// </summary>
		public DateTime? FinishDate1
		{
			set{ _finishdate1=value;}
			get{return _finishdate1;}
		}
		/// <summary>
		/// 止0.00预计完成时间
		/// </summary>
		public DateTime? PreFinishDate2
		{
			set{ _prefinishdate2=value;}
			get{return _prefinishdate2;}
		}
		/// <summary>
		/// 止0.00实际完成时间
		/// </summary>
		public DateTime? FinishDate2
		{
			set{ _finishdate2=value;}
			get{return _finishdate2;}
		}
		/// <summary>
		/// 主体完成预计时间
		/// </summary>
		public DateTime? PreFinishDate3
		{
			set{ _prefinishdate3=value;}
			get{return _prefinishdate3;}
		}
		/// <summary>
		/// 主体完成实际时间
		/// </summary>
		public DateTime? FinishDate3
		{
			set{ _finishdate3=value;}
			get{return _finishdate3;}
		}
		/// <summary>
		/// 竣工图编绘完成时间
		/// </summary>
		public DateTime? PicFinishDate
		{
			set{ _picfinishdate=value;}
			get{return _picfinishdate;}
		}
		/// <summary>
		/// 实际竣工时间
		/// </summary>
		public DateTime? BuildFinshDate
		{
			set{ _buildfinshdate=value;}
			get{return _buildfinshdate;}
		}
		/// <summary>
		/// 预计报验时间
		/// </summary>
		public DateTime? PreAcceptDate
		{
			set{ _preacceptdate=value;}
			get{return _preacceptdate;}
		}
		/// <summary>
		/// 竣工报告申报时间
		/// </summary>
		public DateTime? FinshApplyDate
		{
			set{ _finshapplydate=value;}
			get{return _finshapplydate;}
		}
		/// <summary>
		/// 移交资料
		/// </summary>
		public long DeliverFileID
		{
			set{ _deliverfileid=value;}
			get{return _deliverfileid;}
		}
		/// <summary>
		/// 工程项目现场决算报告预计完成时间
		/// </summary>
		public DateTime? SummaryFinishDate
		{
			set{ _summaryfinishdate=value;}
			get{return _summaryfinishdate;}
		}
		/// <summary>
		/// 工程项目现场决算报告文件id
		/// </summary>
		public long SummaryFileID
		{
			set{ _summaryfileid=value;}
			get{return _summaryfileid;}
		}
		/// <summary>
		/// 工程项目决算报告文件id
		/// </summary>
		public long MoneySummaryFileID
		{
			set{ _moneysummaryfileid=value;}
			get{return _moneysummaryfileid;}
		}
		/// <summary>
		/// 移交售后文件ID
		/// </summary>
		public long ToAfterSalesFileID
		{
			set{ _toaftersalesfileid=value;}
			get{return _toaftersalesfileid;}
		}
		/// <summary>
		/// 项目完结总结记录
		/// </summary>
		public long SummaryRecord
		{
			set{ _summaryrecord=value;}
			get{return _summaryrecord;}
		}
		/// <summary>
		/// 备注
		/// </summary>
		public string Remark
		{
			set{ _remark=value;}
			get{return _remark;}
		}
		/// <summary>
		/// 创建时间
		/// </summary>
		public DateTime CreateDateTime
		{
			set{ _createdatetime=value;}
			get{return _createdatetime;}
		}
		/// <summary>
		/// 创建人
		/// </summary>
		public long CreateUserID
		{
			set{ _createuserid=value;}
			get{return _createuserid;}
		}
		/// <summary>
		/// 修改时间
		/// </summary>
		public DateTime UpdateDateTime
		{
			set{ _updatedatetime=value;}
			get{return _updatedatetime;}
		}
		/// <summary>
		/// 修改人
		/// </summary>
		public long UpdateUserID
		{
			set{ _updateuserid=value;}
			get{return _updateuserid;}
		}
		#endregion Model

	}
}
