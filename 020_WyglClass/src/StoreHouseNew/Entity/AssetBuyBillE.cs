/*
 * Holds the header of a purchase request: bill number, the owning company and warehouse, dates,
 * the applicant, the buyer and receiver, and a chain of approver account and name pairs, plus
 * workflow status, BPM link fields and audit fields. Each property is a direct pass-through to its
 * private field, with no validation and no link between properties. Numbers start at 0 and strings
 * at null. The coded integers therefore read as their 0 case until assigned, which matters most
 * for CheckStatus and ISDel.
 */
namespace WyglClass.StoreHouseNew.Entity{
	public class  AssetBuyBillE{
		private long _id;
		private string _billno;
		/// <summary>
		/// The company, warehouse and department identifiers are strings, while the bill's own ID
		/// and the user IDs below are longs. Matching them against numeric keys needs a conversion.
		/// </summary>
		private string _companyid;
		private string _houseid;
		/// <summary>
		/// This field starts at 0, so an unassigned instance reads as the 0 case listed on
		/// HouseType. Any other integer is also stored without complaint.
		/// </summary>
		private int _housetype;
		/// <summary>
		/// All dates on this type are plain strings with no format enforced. Sorting or comparing
		/// them as dates needs parsing first, and an empty or null value passes through unchanged.
		/// </summary>
		private string _submitdate;
		private string _applydate;
		private string _applyfinishdate;
		private string _applyuseraccount;
		private string _applyusername;
		private string _applydeptid;
		/// <summary>
		/// The invoice type and the invoice number are independent. An invoice number can be stored
		/// while InvoiceType is still 0, and the class does not clear it when the type changes.
		/// </summary>
		private int _invoicetype;
		private string _invoice;
		/// <summary>
		/// BuyType is free text with no list of allowed values in this class.
		/// </summary>
		private string _buytype;
		private string _buyeraccount;
		private string _buyername;
		/// <summary>
		/// The receiver's account, name, contact and address are four separate strings, and setting
		/// one does not fill any other.
		/// </summary>
		private string _receiveaccount;
		private string _receivename;
		private string _receivecontact;
		private string _receiveaddress;
		/// <summary>
		/// Each approver role from here to _deptapprovername is an account and display name pair.
		/// The two halves are set separately, so a maintainer updating one must update the other or
		/// they will disagree.
		/// </summary>
		private string _assetmanageraccount;
		private string _assetmanagername;
		private string _hrleaderaccount;
		private string _hrleadername;
		private string _companyleaderaccount;
		private string _companyleadername;
		private string _deptapproveraccount;
		private string _deptapprovername;
		/// <summary>
		/// This field starts at 0, not at the -1 listed for a new bill. An object that is built but
		/// never assigned a status therefore reads as the 0 status in the list on CheckStatus.
		/// </summary>
		private int _checkstatus;
		/// <summary>
		/// The BPM identifier and URL are opaque strings that this class stores as given.
		/// </summary>
		private string _bpmincident;
		private string _bpmurl;
		private string _remark;
		/// <summary>
		/// This field starts at 0, so a freshly built bill reads as the not-deleted case of the
		/// flag on ISDel. Deletion is only a value change here; nothing is removed.
		/// </summary>
		private int _isdel;
		/// <summary>
		/// The creator and updater are numeric user IDs, unlike the applicant and approvers above,
		/// who are held by account string.
		/// </summary>
		private long _createuserid;
		private string _createdate;
		private long _updateuserid;
		private string _updatedate;
		/// <summary>
		/// The attachment ID starts at 0 when no file is set, the same as on the detail type's
		/// picture ID.
		/// </summary>
		private long _fileid;
		private string _title;
		/// <summary>
		/// The engineering company, material department and property management department are each
		/// an ID and name pair of strings. They follow the same rule as the approver pairs: both
		/// halves must be kept in step by the caller.
		/// </summary>
		private string _companyengineering;
		private string _companyengineeringname;
		private string _chiefassetmanageraccount;
		private string _chiefassetmanager;
		private string _propertycentermanageraccount;
		private string _propertycentermanager;
		private string _departmentmaterial;
		private string _departmentmaterialname;
		private string _propertymanagement;
		private string _propertymanagementname;
		/// <summary>
		/// The supplier type codes listed on SupplierType are compared as raw text. The class does
		/// not restrict the value to those codes.
		/// </summary>
		private string _suppliertype;
		/// <summary>
		/// ThirdID and OrderSn are free strings with no format check, starting at null.
		/// </summary>
		private string _thirdid;
		private string _ordersn;
		public long ID
		{
			set{ _id=value;}
			get{return _id;}
		}
		/// <summary>
		///购买申请单号
		///</summary>
		public string BillNo
		{
			set{ _billno=value;}
			get{return _billno;}
		}
		/// <summary>
		///物管公司ID
		///</summary>
		public string CompanyId
		{
			set{ _companyid=value;}
			get{return _companyid;}
		}
		/// <summary>
		///使用仓库ID
		///</summary>
		public string HouseId
		{
			set{ _houseid=value;}
			get{return _houseid;}
		}
		/// <summary>
		///0：入驻前；10：运营中
		///</summary>
		public int HouseType
		{
			set{ _housetype=value;}
			get{return _housetype;}
		}
		/// <summary>
		///提交时间
		///</summary>
		public string SubmitDate
		{
			set{ _submitdate=value;}
			get{return _submitdate;}
		}
		/// <summary>
		///申请时间
		///</summary>
		public string ApplyDate
		{
			set{ _applydate=value;}
			get{return _applydate;}
		}
		/// <summary>
		///要求完成时间
		///</summary>
		public string ApplyFinishDate
		{
			set{ _applyfinishdate=value;}
			get{return _applyfinishdate;}
		}
		/// <summary>
		///申请人账号
		///</summary>
		public string ApplyUserAccount
		{
			set{ _applyuseraccount=value;}
			get{return _applyuseraccount;}
		}
		/// <summary>
		///申请人名称
		///</summary>
		public string ApplyUserName
		{
			set{ _applyusername=value;}
			get{return _applyusername;}
		}
		/// <summary>
		///申请部门ID
		///</summary>
		public string ApplyDeptId
		{
			set{ _applydeptid=value;}
			get{return _applydeptid;}
		}
		/// <summary>
		///标识购买的物资是否含有发票:0：不含有，1：含有，2;免征
		///</summary>
		public int InvoiceType
		{
			set{ _invoicetype=value;}
			get{return _invoicetype;}
		}
		/// <summary>
		///发票编号
		///</summary>
		public string Invoice
		{
			set{ _invoice=value;}
			get{return _invoice;}
		}
		/// <summary>
		///购买方式
		///</summary>
		public string BuyType
		{
			set{ _buytype=value;}
			get{return _buytype;}
		}
		/// <summary>
		///采购员账号
		///</summary>
		public string BuyerAccount
		{
			set{ _buyeraccount=value;}
			get{return _buyeraccount;}
		}
		/// <summary>
		///采购员名称
		///</summary>
		public string BuyerName
		{
			set{ _buyername=value;}
			get{return _buyername;}
		}
		/// <summary>
		///收货人账号
		///</summary>
		public string ReceiveAccount
		{
			set{ _receiveaccount=value;}
			get{return _receiveaccount;}
		}
		/// <summary>
		///收货人名称
		///</summary>
		public string ReceiveName
		{
			set{ _receivename=value;}
			get{return _receivename;}
		}
		/// <summary>
		///收货人联系方式
		///</summary>
		public string ReceiveContact
		{
			set{ _receivecontact=value;}
			get{return _receivecontact;}
		}
		/// <summary>
		///收货地址
		///</summary>
		public string ReceiveAddress
		{
			set{ _receiveaddress=value;}
			get{return _receiveaddress;}
		}
		/// <summary>
		///资产负责人账户
		///</summary>
		public string AssetManagerAccount
		{
			set{ _assetmanageraccount=value;}
			get{return _assetmanageraccount;}
		}
		/// <summary>
		///资产负责人
		///</summary>
		public string AssetManagerName
		{
			set{ _assetmanagername=value;}
			get{return _assetmanagername;}
		}
		/// <summary>
		///综管负责人账号
		///</summary>
		public string HRLeaderAccount
		{
			set{ _hrleaderaccount=value;}
			get{return _hrleaderaccount;}
		}
		/// <summary>
		///综管负责人
		///</summary>
		public string HRLeaderName
		{
			set{ _hrleadername=value;}
			get{return _hrleadername;}
		}
		/// <summary>
		///公司领导账户
		///</summary>
		public string CompanyLeaderAccount
		{
			set{ _companyleaderaccount=value;}
			get{return _companyleaderaccount;}
		}
		/// <summary>
		///公司领导
		///</summary>
		public string CompanyLeaderName
		{
			set{ _companyleadername=value;}
			get{return _companyleadername;}
		}
		/// <summary>
		///部门审批人账户
		///</summary>
		public string DeptApproverAccount
		{
			set{ _deptapproveraccount=value;}
			get{return _deptapproveraccount;}
		}
		/// <summary>
		///部门审批人
		///</summary>
		public string DeptApproverName
		{
			set{ _deptapprovername=value;}
			get{return _deptapprovername;}
		}
		/// <summary>
		///-1：新单；10：提交；20：通过；22：审通过；30：完成；40：变更中；0：已变更；
		///</summary>
		public int CheckStatus
		{
			set{ _checkstatus=value;}
			get{return _checkstatus;}
		}
		/// <summary>
		///BPM标识
		///</summary>
		public string BPMIncident
		{
			set{ _bpmincident=value;}
			get{return _bpmincident;}
		}
		/// <summary>
		///BPM URL
		///</summary>
		public string BPMURL
		{
			set{ _bpmurl=value;}
			get{return _bpmurl;}
		}
		/// <summary>
		///备注
		///</summary>
		public string Remark
		{
			set{ _remark=value;}
			get{return _remark;}
		}
		/// <summary>
		///0：未删除；1：已删除
		///</summary>
		public int ISDel
		{
			set{ _isdel=value;}
			get{return _isdel;}
		}
		/// <summary>
		///创建人ID
		///</summary>
		public long CreateUserID
		{
			set{ _createuserid=value;}
			get{return _createuserid;}
		}
		/// <summary>
		///创建时间
		///</summary>
		public string CreateDate
		{
			set{ _createdate=value;}
			get{return _createdate;}
		}
		/// <summary>
		///更新人
		///</summary>
		public long UpdateUserID
		{
			set{ _updateuserid=value;}
			get{return _updateuserid;}
		}
		/// <summary>
		///更新时间
		///</summary>
		public string UpdateDate
		{
			set{ _updatedate=value;}
			get{return _updatedate;}
		}
		/// <summary>
		///文件ID
		///</summary>
		public long FileID
		{
			set{ _fileid=value;}
			get{return _fileid;}
		}
		/// <summary>
		///标题
		///</summary>
		public string Title
		{
			set{ _title=value;}
			get{return _title;}
		}
		/// <summary>
		///工程归属表单公司ID
		///</summary>
		public string CompanyEngineering
		{
			set{ _companyengineering=value;}
			get{return _companyengineering;}
		}
		/// <summary>
		///工程归属表单公司
		///</summary>
		public string CompanyEngineeringName
		{
			set{ _companyengineeringname=value;}
			get{return _companyengineeringname;}
		}
		/// <summary>
		///固定资产部负责人账号
		///</summary>
		public string ChiefAssetManagerAccount
		{
			set{ _chiefassetmanageraccount=value;}
			get{return _chiefassetmanageraccount;}
		}
		/// <summary>
		///固定资产部负责人
		///</summary>
		public string ChiefAssetManager
		{
			set{ _chiefassetmanager=value;}
			get{return _chiefassetmanager;}
		}
		/// <summary>
		///物业中心负责人账号
		///</summary>
		public string PropertyCenterManagerAccount
		{
			set{ _propertycentermanageraccount=value;}
			get{return _propertycentermanageraccount;}
		}
		/// <summary>
		///物业中心负责人
		///</summary>
		public string PropertyCenterManager
		{
			set{ _propertycentermanager=value;}
			get{return _propertycentermanager;}
		}
		/// <summary>
		///物料申请部门ID
		///</summary>
		public string DepartmentMaterial
		{
			set{ _departmentmaterial=value;}
			get{return _departmentmaterial;}
		}
		/// <summary>
		///物料申请部门
		///</summary>
		public string DepartmentMaterialName
		{
			set{ _departmentmaterialname=value;}
			get{return _departmentmaterialname;}
		}
		/// <summary>
		///物业管理部ID
		///</summary>
		public string PropertyManagement
		{
			set{ _propertymanagement=value;}
			get{return _propertymanagement;}
		}
		/// <summary>
		///物业管理部
		///</summary>
		public string PropertyManagementName
		{
			set{ _propertymanagementname=value;}
			get{return _propertymanagementname;}
		}
		/// <summary>
		///供应商类型cg：采购供应商vg：供应合作供应商
		///</summary>
		public string SupplierType
		{
			set{ _suppliertype=value;}
			get{return _suppliertype;}
		}
		/// <summary>
		///第三方ID
		///</summary>
		public string ThirdID
		{
			set{ _thirdid=value;}
			get{return _thirdid;}
		}
		/// <summary>
		///购方单号 采购方单号
		///</summary>
		public string OrderSn
		{
			set{ _ordersn=value;}
			get{return _ordersn;}
		}
		
	}
}
