/*
 * Holds one in/out stock bill as a mutable record. Every member is a private field exposed through
 * a get/set property that stores and returns the value unchanged. There is no validation, no
 * default beyond the language's, and no rule linking one field to another. The fields cover the
 * bill's identity, applicant and receiver, warehouse, invoice and totals, approval state, audit
 * stamps, the receiving side of a transfer, and named approvers with their accounts. Dates and
 * times are kept as strings, so no format is enforced. AssetCrossGroupBillE inherits all of this
 * and adds the receiving-side names.
 */
using System;

namespace WyglClass.StoreHouseNew.Entity
{
    /// <summary>
    /// 类名：AssetInOutStockBillE
    /// 描述：出入库表实体类
    /// </summary>
    public class AssetInOutStockBillE
    {
        /// <summary>
        /// On a new instance the numeric fields start at 0 and the strings at null. An unset _Id
        /// therefore reads as 0, and this class alone cannot tell that apart from a 0 that was
        /// assigned on purpose.
        /// </summary>
        private long _Id;
        private string _BillNo;
        private string _CompanyId;
        private string _HouseId;
        private string _HouseName;
        /// <summary>
        /// The dates and times in this group are strings, and nothing here parses or compares them.
        /// Any ordering, range or format check has to happen in the code that fills or reads them.
        /// </summary>
        private string _InOutStockDate;
        private string _SubmitDate;
        private string _ReceptionTime;
        private string _ApplyUserAccount;
        private string _ApplyUserName;
        private string _ApplyDeptId;
        /// <summary>
        /// These flags are Int32 rather than bool, so any integer can be stored; this class does
        /// not restrict them to 0 and 1.
        /// </summary>
        private Int32 _IsContainFixedAsset;
        private Int32 _IsContainFinancialAccountAsset;
        private Int32 _InvoiceType;
        private string _Invoice;
        private string _BusType;
        private long _StoreHouseId;
        private string _StoreHouseName;
        private Int32 _ApprovalRole;
        private string _DeptReceiverAccount;
        /// <summary>
        /// The totals are decimal, so amounts keep exact base-10 values (0.1m + 0.2m equals 0.3m
        /// exactly). They are never recomputed from detail lines here and change only when a caller
        /// sets them.
        /// </summary>
        private decimal _TotalBalance;
        private decimal _TotalMaterialNum;
        /// <summary>
        /// This is the backing field for the property named DeptReceiveName. The field and property
        /// are spelled differently, so code that maps by property name must use DeptReceiveName.
        /// </summary>
        private string _DeptReceiverName;
        private string _BuyerAccount;
        private string _BuyerName;
        private string _FinancialAccount;
        private string _FinancialName;
        private string _FromBuyBillId;
        private string _FromBillNo;
        /// <summary>
        /// CheckStatus and ApprovalRole together describe where the bill stands in approval, but
        /// this class keeps no link between them; either can change without the other.
        /// </summary>
        private Int32 _CheckStatus;
        private string _BPMIncident;
        private string _BPMURL;
        private string _Remark;
        /// <summary>
        /// This is the soft-delete marker. A new instance holds 0, which the ISDel documentation
        /// reads as not deleted, so a bill counts as live until a caller sets 1.
        /// </summary>
        private Int32 _ISDel;
        private string _DeptName;
        private string _CreateUserName;
        private long _CreateUserID;
        private string _CreateDate;
        private long _UpdateUserID;
        private string _UpdateDate;
        private Int32 _HouseType;
        private string _RepairNo;
        private string _DetailMaterialNames;
        private string _StockManager;
        private string _StockManagerUserID;
        private string _StockManagerContact;
        private long _FileID;
        private string _DeleteFileID;
        /// <summary>
        /// The fields from here through _InDeptId hold the In side of a move. They sit beside the
        /// outgoing StoreHouseId, CompanyId, HouseId and OutDeptId rather than replacing them, so
        /// both sides can be filled at once.
        /// </summary>
        private long _InStoreHouseId;
        private string _InCompanyId;
        private string _InHouseId;
        private string _InReason;
        private Int32 _MoveArea;
        private Int32 _MoveOutHouse;
        private Int32 _MoveInHouse;
        private Int32 _InvoiceBelongHouse;
        private string _OutDeptId;
        private string _InDeptId;
        /// <summary>
        /// The approver fields come in pairs of a display name and an account string. Neither half
        /// is kept in sync with the other, so setting one leaves its partner unchanged.
        /// </summary>
        private string _AssetManageName;
        private string _AssetManageAccount;
        private string _OutDeptCheckName;
        private string _OutDeptCheckAccount;
        private string _InDeptCheckName;
        private string _InDeptCheckAccount;
        private Int32 _AssetBelong;
        private string _TechName;
        private string _TechAccount;
        private string _BuyManager;
        private string _BuyManagerAccount;
        private string _CompanyLeader;
        private string _CompanyLeaderAccount;
        private string _InDeptAssetManager;
        private string _InDeptAssetManagerAccount;
        private string _ReturnDate;
        private string _Title;
        private string _ChiefAssetManager;
        private string _ChiefAssetManagerAccount;
        private string _PropertyCenterManager;
        private string _PropertyCenterManagerAccount;
        /// <summary>
        /// This is a long, the same width as _Id, and it reads 0 until it is assigned.
        /// </summary>
        private long _InventoryPlanDetailId;
        private Int32 _KeyLock;
        private string _PropertyManagement;
        private string _PropertyManagementName;
        private string _PropertyManagementLeader;
        private string _PropertyManagementLeaderName;
        private string _SupplierType;
        private string _Terminal;
        /// <summary>
        /// This is an Int32, unlike the long ID of this class, so it holds only values up to
        /// 2,147,483,647. A long ID larger than that would need a narrowing conversion before it
        /// could be stored here.
        /// </summary>
        private Int32 _CrossAreaRelationDBID;
        private string _CrossAreaRelationBillNo;
        private Int32 _CrossAreaRelationSuccess;
        /// <summary>
        /// From here to the end the fields pair a display name with an account, mirrored for the In
        /// and Out departments and then for company-level roles.
        /// </summary>
        private string _InDeptChargePersonName;
        private string _InDeptChargePerson;
        private string _OutDeptChargePersonName;
        private string _OutDeptChargePerson;
        private string _InDeptFixManageName;
        private string _InDeptFixManage;
        private string _OutDeptFixManageName;
        private string _OutDeptFixManage;
        private string _InDeptHeadPersonName;
        private string _InDeptHeadPerson;
        private string _OutDeptHeadPersonName;
        private string _OutDeptHeadPerson;
        private string _PropertyCompanyManager;
        private string _PropertyCompanyManagerAccount;
        private string _PropertyCompanyLeader;
        private string _PropertyCompanyLeaderAccount;
        private string _PurchaseInquirer;
        private string _PurchaseInquirerAccount;

        /// <summary>
        /// 主键ID（自增）
        /// </summary>
        public long ID
        {
            // ID is a long rather than an int, so it can reach 9,223,372,036,854,775,807. A fresh
            // object returns 0 until a value is assigned.
            get { return this._Id; }
            set { this._Id = value; }
        }

        /// <summary>
        /// 出入库编号
        /// </summary>
        public string BillNo
        {
            // BillNo is kept as a string, so leading zeros and any prefix survive unchanged.
            // Uniqueness is not checked here.
            get { return this._BillNo; }
            set { this._BillNo = value; }
        }

        /// <summary>
        /// 公司ID
        /// </summary>
        public string CompanyId
        {
            // Company and project IDs are strings while warehouse IDs are long, so comparing a
            // bill's IDs across these kinds needs an explicit conversion.
            get { return this._CompanyId; }
            set { this._CompanyId = value; }
        }

        /// <summary>
        /// 物业项目ID
        /// </summary>
        public string HouseId
        {
            get { return this._HouseId; }
            set { this._HouseId = value; }
        }

        /// <summary>
        /// 物业项目名称
        /// </summary>
        public string HouseName
        {
            get { return this._HouseName; }
            set { this._HouseName = value; }
        }

        /// <summary>
        /// 出入库日期
        /// </summary>
        public string InOutStockDate
        {
            // The value is stored as given. Null and an empty string are both possible, and this
            // class does not distinguish them.
            get { return this._InOutStockDate; }
            set { this._InOutStockDate = value; }
        }

        /// <summary>
        /// 填报日期
        /// </summary>
        public string SubmitDate
        {
            get { return this._SubmitDate; }
            set { this._SubmitDate = value; }
        }

        /// <summary>
        /// 送达时间
        /// </summary>
        public string ReceptionTime
        {
            get { return this._ReceptionTime; }
            set { this._ReceptionTime = value; }
        }

        /// <summary>
        /// 申请人工号
        /// </summary>
        public string ApplyUserAccount
        {
            get { return this._ApplyUserAccount; }
            set { this._ApplyUserAccount = value; }
        }

        /// <summary>
        /// 申请人姓名
        /// </summary>
        public string ApplyUserName
        {
            get { return this._ApplyUserName; }
            set { this._ApplyUserName = value; }
        }

        /// <summary>
        /// 申请部门
        /// </summary>
        public string ApplyDeptId
        {
            get { return this._ApplyDeptId; }
            set { this._ApplyDeptId = value; }
        }

        /// <summary>
        /// 包含固定资产
        /// </summary>
        public Int32 IsContainFixedAsset
        {
            // This Int32 flag accepts any integer. Readers that test for 1 and readers that test
            // for non-zero will disagree on a stored 2 or -1.
            get { return this._IsContainFixedAsset; }
            set { this._IsContainFixedAsset = value; }
        }

        /// <summary>
        /// 包含设备类资产
        /// </summary>
        public Int32 IsContainFinancialAccountAsset
        {
            get { return this._IsContainFinancialAccountAsset; }
            set { this._IsContainFinancialAccountAsset = value; }
        }

        /// <summary>
        /// 发票类型 
        /// </summary>
        public Int32 InvoiceType
        {
            // No invoice type values are listed in this class, and 0 is what an unset bill
            // reports.
            get { return this._InvoiceType; }
            set { this._InvoiceType = value; }
        }

        /// <summary>
        /// 发票号码
        /// </summary>
        public string Invoice
        {
            get { return this._Invoice; }
            set { this._Invoice = value; }
        }

        /// <summary>
        /// 业务类型
        /// </summary>
        public string BusType
        {
            get { return this._BusType; }
            set { this._BusType = value; }
        }

        /// <summary>
        /// 仓库ID
        /// </summary>
        public long StoreHouseId
        {
            // StoreHouseId is paired with StoreHouseName but not linked to it: changing the ID
            // leaves the name as it was.
            get { return this._StoreHouseId; }
            set { this._StoreHouseId = value; }
        }

        /// <summary>
        /// 仓库名称
        /// </summary>
        public string StoreHouseName
        {
            get { return this._StoreHouseName; }
            set { this._StoreHouseName = value; }
        }

        /// <summary>
        /// 当前的审核角色
        ///     1.经办人
        ///     2.审批人
        ///     3.领料部门第一负责人
        ///     4.发货人
        ///     5.采购员
        ///     6.资产负责人
        ///     7.库管员
        ///     8.发货
        /// </summary>
        public Int32 ApprovalRole
        {
            // The listed roles run from 1 to 8, but the setter accepts any Int32. A new object
            // reads 0, which is outside that list.
            get { return this._ApprovalRole; }
            set { this._ApprovalRole = value; }
        }

        /// <summary>
        /// 领料人工号
        /// </summary>
        public string DeptReceiverAccount
        {
            get { return this._DeptReceiverAccount; }
            set { this._DeptReceiverAccount = value; }
        }

        /// <summary>
        /// 合计金额
        /// </summary>
        public decimal TotalBalance
        {
            // The setter stores the value as it is. It is not checked against TotalMaterialNum or
            // any detail line, and negative values are accepted.
            get { return this._TotalBalance; }
            set { this._TotalBalance = value; }
        }

        /// <summary>
        /// 合计数量
        /// </summary>
        public decimal TotalMaterialNum
        {
            // This is a decimal, so fractional quantities such as 2.5 are kept exactly instead of
            // being rounded to whole units.
            get { return this._TotalMaterialNum; }
            set { this._TotalMaterialNum = value; }
        }

        /// <summary>
        /// 领料人姓名
        /// </summary>
        public string DeptReceiveName
        {
            // This pairs with DeptReceiverAccount as the receiver's name and account. The two are
            // set separately, and nothing here checks that they describe the same person.
            get { return this._DeptReceiverName; }
            set { this._DeptReceiverName = value; }
        }

        /// <summary>
        /// 采购员工号
        /// </summary>
        public string BuyerAccount
        {
            get { return this._BuyerAccount; }
            set { this._BuyerAccount = value; }
        }

        /// <summary>
        /// 采购员姓名
        /// </summary>
        public string BuyerName
        {
            get { return this._BuyerName; }
            set { this._BuyerName = value; }
        }

        /// <summary>
        /// 领料事由
        /// </summary>
        public string FinancialAccount
        {
            get { return this._FinancialAccount; }
            set { this._FinancialAccount = value; }
        }

        /// <summary>
        /// 负责人
        /// </summary>
        public string FinancialName
        {
            get { return this._FinancialName; }
            set { this._FinancialName = value; }
        }

        /// <summary>
        /// 源订单ID
        /// </summary>
        public string FromBuyBillId
        {
            // The source bill ID is a string, unlike this bill's long ID, so linking a bill to its
            // source needs a conversion on one side.
            get { return this._FromBuyBillId; }
            set { this._FromBuyBillId = value; }
        }

        /// <summary>
        /// 源订单编号
        /// </summary>
        public string FromBillNo
        {
            get { return this._FromBillNo; }
            set { this._FromBillNo = value; }
        }

        /// <summary>
        /// 状态
        /// </summary>
        public Int32 CheckStatus
        {
            // No status values are listed here. A new object reports 0 before any status is set.
            get { return this._CheckStatus; }
            set { this._CheckStatus = value; }
        }

        /// <summary>
        /// BPM实例ID
        /// </summary>
        public string BPMIncident
        {
            // BPMIncident and BPMURL are independent strings; having one set does not imply the
            // other is.
            get { return this._BPMIncident; }
            set { this._BPMIncident = value; }
        }

        /// <summary>
        /// BPM表单URL
        /// </summary>
        public string BPMURL
        {
            get { return this._BPMURL; }
            set { this._BPMURL = value; }
        }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark
        {
            get { return this._Remark; }
            set { this._Remark = value; }
        }

        /// <summary>
        /// 是否删除
        ///     0：未删除
        ///     1：已删除
        /// </summary>
        public Int32 ISDel
        {
            get { return this._ISDel; }
            set { this._ISDel = value; }
        }

        /// <summary>
        /// 领料部门/受物部门
        /// </summary>
        public string DeptName
        {
            get { return this._DeptName; }
            set { this._DeptName = value; }
        }

        /// <summary>
        /// 创建人姓名
        /// </summary>
        public string CreateUserName
        {
            get { return this._CreateUserName; }
            set { this._CreateUserName = value; }
        }

        /// <summary>
        /// 创建人ID
        /// </summary>
        public long CreateUserID
        {
            // CreateUserID and UpdateUserID are longs, while the applicant and approvers are
            // identified by account strings. User references in this class therefore come in two
            // forms.
            get { return this._CreateUserID; }
            set { this._CreateUserID = value; }
        }

        /// <summary>
        /// 创建日期
        /// </summary>
        public string CreateDate
        {
            get { return this._CreateDate; }
            set { this._CreateDate = value; }
        }

        /// <summary>
        /// 修改人
        /// </summary>
        public long UpdateUserID
        {
            get { return this._UpdateUserID; }
            set { this._UpdateUserID = value; }
        }

        /// <summary>
        /// 修改日期
        /// </summary>
        public string UpdateDate
        {
            // UpdateDate is a string like CreateDate, and no other setter updates it, so it
            // changes only when a caller assigns it.
            get { return this._UpdateDate; }
            set { this._UpdateDate = value; }
        }

        /// <summary>
        /// 类型1管理处2物业公司
        /// </summary>
        public Int32 HouseType
        {
            // The summary lists 1 and 2, but any other value, including the default 0, is still
            // stored.
            get { return this._HouseType; }
            set { this._HouseType = value; }
        }

        /// <summary>
        /// 返修单号
        /// </summary>
        public string RepairNo
        {
            get { return this._RepairNo; }
            set { this._RepairNo = value; }
        }

        /// <summary>
        /// 物料名称
        /// </summary>
        public string DetailMaterialNames
        {
            get { return this._DetailMaterialNames; }
            set { this._DetailMaterialNames = value; }
        }

        /// <summary>
        /// 库管员名称
        /// </summary>
        public string StockManager
        {
            get { return this._StockManager; }
            set { this._StockManager = value; }
        }

        /// <summary>
        /// 库管员工号
        /// </summary>
        public string StockManagerUserID
        {
            get { return this._StockManagerUserID; }
            set { this._StockManagerUserID = value; }
        }

        /// <summary>
        /// 库管员电话
        /// </summary>
        public string StockManagerContact
        {
            get { return this._StockManagerContact; }
            set { this._StockManagerContact = value; }
        }

        /// <summary>
        /// 附件组ID
        /// </summary>
        public long FileID
        {
            // This is a long group ID that reads 0 on a new object.
            get { return this._FileID; }
            set { this._FileID = value; }
        }

        /// <summary>
        /// 删除附件ID
        /// </summary>
        public string DeleteFileID
        {
            // DeleteFileID is a string, unlike FileID which is a long. Nothing in this class
            // parses it, so its content is whatever the caller passes.
            get { return this._DeleteFileID; }
            set { this._DeleteFileID = value; }
        }

        /// <summary>
        /// InStoreHouseId is the In-side counterpart of StoreHouseId. Nothing checks that the two
        /// differ, so a bill can name the same warehouse on both sides.
        /// </summary>
        public long InStoreHouseId
        {
            get { return this._InStoreHouseId; }
            set { this._InStoreHouseId = value; }
        }

        /// <summary>
        /// InCompanyId and InHouseId are strings like CompanyId and HouseId, so they can be
        /// compared with those directly without conversion.
        /// </summary>
        public string InCompanyId
        {
            get { return this._InCompanyId; }
            set { this._InCompanyId = value; }
        }

        public string InHouseId
        {
            get { return this._InHouseId; }
            set { this._InHouseId = value; }
        }

        /// <summary>
        /// InReason is free text with no length or content check in this class.
        /// </summary>
        public string InReason
        {
            get { return this._InReason; }
            set { this._InReason = value; }
        }

        /// <summary>
        /// MoveArea, MoveOutHouse, MoveInHouse and InvoiceBelongHouse are Int32 values with no
        /// listed codes. Each starts at 0 and accepts any integer.
        /// </summary>
        public Int32 MoveArea
        {
            get { return this._MoveArea; }
            set { this._MoveArea = value; }
        }

        public Int32 MoveOutHouse
        {
            get { return this._MoveOutHouse; }
            set { this._MoveOutHouse = value; }
        }

        public Int32 MoveInHouse
        {
            get { return this._MoveInHouse; }
            set { this._MoveInHouse = value; }
        }

        public Int32 InvoiceBelongHouse
        {
            get { return this._InvoiceBelongHouse; }
            set { this._InvoiceBelongHouse = value; }
        }

        /// <summary>
        /// OutDeptId and InDeptId sit alongside ApplyDeptId, and none of the three is derived from
        /// another. A bill can carry any mix of them, including all null.
        /// </summary>
        public string OutDeptId
        {
            get { return this._OutDeptId; }
            set { this._OutDeptId = value; }
        }

        public string InDeptId
        {
            get { return this._InDeptId; }
            set { this._InDeptId = value; }
        }

        /// <summary>
        /// AssetManageName and AssetManageAccount form a name-and-account pair. Like every pair
        /// below, the two halves are stored independently.
        /// </summary>
        public string AssetManageName
        {
            get { return this._AssetManageName; }
            set { this._AssetManageName = value; }
        }

        public string AssetManageAccount
        {
            get { return this._AssetManageAccount; }
            set { this._AssetManageAccount = value; }
        }

        public string OutDeptCheckName
        {
            get { return this._OutDeptCheckName; }
            set { this._OutDeptCheckName = value; }
        }

        public string OutDeptCheckAccount
        {
            get { return this._OutDeptCheckAccount; }
            set { this._OutDeptCheckAccount = value; }
        }

        public string InDeptCheckName
        {
            get { return this._InDeptCheckName; }
            set { this._InDeptCheckName = value; }
        }

        public string InDeptCheckAccount
        {
            get { return this._InDeptCheckAccount; }
            set { this._InDeptCheckAccount = value; }
        }

        /// <summary>
        /// AssetBelong is an Int32 with no listed codes, and it defaults to 0.
        /// </summary>
        public Int32 AssetBelong
        {
            get { return this._AssetBelong; }
            set { this._AssetBelong = value; }
        }

        public string TechName
        {
            get { return this._TechName; }
            set { this._TechName = value; }
        }

        public string TechAccount
        {
            get { return this._TechAccount; }
            set { this._TechAccount = value; }
        }

        /// <summary>
        /// BuyManager holds the display name and BuyManagerAccount the account. This Account-suffix
        /// pattern repeats for CompanyLeader and the asset manager pairs that follow.
        /// </summary>
        public string BuyManager
        {
            get { return this._BuyManager; }
            set { this._BuyManager = value; }
        }

        public string BuyManagerAccount
        {
            get { return this._BuyManagerAccount; }
            set { this._BuyManagerAccount = value; }
        }

        public string CompanyLeader
        {
            get { return this._CompanyLeader; }
            set { this._CompanyLeader = value; }
        }

        public string CompanyLeaderAccount
        {
            get { return this._CompanyLeaderAccount; }
            set { this._CompanyLeaderAccount = value; }
        }

        public string InDeptAssetManager
        {
            get { return this._InDeptAssetManager; }
            set { this._InDeptAssetManager = value; }
        }

        public string InDeptAssetManagerAccount
        {
            get { return this._InDeptAssetManagerAccount; }
            set { this._InDeptAssetManagerAccount = value; }
        }

        /// <summary>
        /// ReturnDate is a string like the other dates, so no date format or range is enforced.
        /// </summary>
        public string ReturnDate
        {
            get { return this._ReturnDate; }
            set { this._ReturnDate = value; }
        }

        /// <summary>
        /// Title is free text, stored as given.
        /// </summary>
        public string Title
        {
            get { return this._Title; }
            set { this._Title = value; }
        }

        public string ChiefAssetManager
        {
            get { return this._ChiefAssetManager; }
            set { this._ChiefAssetManager = value; }
        }

        public string ChiefAssetManagerAccount
        {
            get { return this._ChiefAssetManagerAccount; }
            set { this._ChiefAssetManagerAccount = value; }
        }

        public string PropertyCenterManager
        {
            get { return this._PropertyCenterManager; }
            set { this._PropertyCenterManager = value; }
        }

        public string PropertyCenterManagerAccount
        {
            get { return this._PropertyCenterManagerAccount; }
            set { this._PropertyCenterManagerAccount = value; }
        }

        /// <summary>
        /// InventoryPlanDetailId reads 0 on a bill that has not been given one.
        /// </summary>
        public long InventoryPlanDetailId
        {
            get { return this._InventoryPlanDetailId; }
            set { this._InventoryPlanDetailId = value; }
        }

        /// <summary>
        /// KeyLock is an Int32 stored as given, and nothing in this class reads it.
        /// </summary>
        public Int32 KeyLock
        {
            get { return this._KeyLock; }
            set { this._KeyLock = value; }
        }

        /// <summary>
        /// Unlike the Account-suffixed pairs above, this pair is told apart by a Name suffix. The
        /// class does not state which half holds the account.
        /// </summary>
        public string PropertyManagement
        {
            get { return this._PropertyManagement; }
            set { this._PropertyManagement = value; }
        }

        public string PropertyManagementName
        {
            get { return this._PropertyManagementName; }
            set { this._PropertyManagementName = value; }
        }

        public string PropertyManagementLeader
        {
            get { return this._PropertyManagementLeader; }
            set { this._PropertyManagementLeader = value; }
        }

        public string PropertyManagementLeaderName
        {
            get { return this._PropertyManagementLeaderName; }
            set { this._PropertyManagementLeaderName = value; }
        }

        /// <summary>
        /// SupplierType is a string, not numeric like InvoiceType and HouseType, so comparisons
        /// must use its text.
        /// </summary>
        public string SupplierType
        {
            get { return this._SupplierType; }
            set { this._SupplierType = value; }
        }

        /// <summary>
        /// 终端
        /// </summary>
        public string Terminal
        {
            // Terminal is a free-form string, and no set of allowed values is checked.
            get { return this._Terminal; }
            set { this._Terminal = value; }
        }

        /// <summary>
        /// 跨片区关联出入库申请的ID
        /// </summary>
        public Int32 CrossAreaRelationDBID
        {
            // CrossAreaRelationDBID reads 0 on a new object, and it is independent of
            // CrossAreaRelationBillNo, which may be set without it.
            get { return this._CrossAreaRelationDBID; }
            set { this._CrossAreaRelationDBID = value; }
        }

        /// <summary>
        /// 跨片区关联出入库申请的单据编号
        /// </summary>
        public string CrossAreaRelationBillNo
        {
            get { return this._CrossAreaRelationBillNo; }
            set { this._CrossAreaRelationBillNo = value; }
        }

        /// <summary>
        /// 跨片区关联出入库申请的状态（是否已生成跨片区关联出入库申请）
        /// </summary>
        public Int32 CrossAreaRelationSuccess
        {
            // The summary calls this a success state, but it is kept as an Int32. A new object
            // reads 0, and the class does not tie it to CrossAreaRelationDBID or
            // CrossAreaRelationBillNo being set.
            get { return this._CrossAreaRelationSuccess; }
            set { this._CrossAreaRelationSuccess = value; }
        }

        /// <summary>
        /// 受物部门分管领导名称
        /// </summary>
        public string InDeptChargePersonName
        {
            get { return this._InDeptChargePersonName; }
            set { this._InDeptChargePersonName = value; }
        }

        /// <summary>
        /// 受物部门分管领导账号
        /// </summary>
        public string InDeptChargePerson
        {
            // This holds the account while InDeptChargePersonName holds the display name. In these
            // later pairs the account has no suffix and the name has one, the reverse of the
            // ApplyUserAccount/ApplyUserName style.
            get { return this._InDeptChargePerson; }
            set { this._InDeptChargePerson = value; }
        }

        /// <summary>
        /// 领料部门分管领导
        /// </summary>
        public string OutDeptChargePersonName
        {
            get { return this._OutDeptChargePersonName; }
            set { this._OutDeptChargePersonName = value; }
        }

        /// <summary>
        /// 领料部门分管领导账号
        /// </summary>
        public string OutDeptChargePerson
        {
            // The Out side follows the same shape as the In side: the bare name is the account and
            // the Name suffix is the display name.
            get { return this._OutDeptChargePerson; }
            set { this._OutDeptChargePerson = value; }
        }

        /// <summary>
        /// 受物部门服务统筹人名称
        /// </summary>
        public string InDeptFixManageName
        {
            get { return this._InDeptFixManageName; }
            set { this._InDeptFixManageName = value; }
        }

        /// <summary>
        /// 受物部门服务统筹人账号
        /// </summary>
        public string InDeptFixManage
        {
            // Same shape again: InDeptFixManage is the account and InDeptFixManageName is the
            // display name.
            get { return this._InDeptFixManage; }
            set { this._InDeptFixManage = value; }
        }

        /// <summary>
        /// 领料部门服务统筹人名称
        /// </summary>
        public string OutDeptFixManageName
        {
            get { return this._OutDeptFixManageName; }
            set { this._OutDeptFixManageName = value; }
        }

        /// <summary>
        /// 领料部门服务统筹人账号
        /// </summary>
        public string OutDeptFixManage
        {
            get { return this._OutDeptFixManage; }
            set { this._OutDeptFixManage = value; }
        }

        /// <summary>
        /// 受物部门第一负责人名称
        /// </summary>
        public string InDeptHeadPersonName
        {
            get { return this._InDeptHeadPersonName; }
            set { this._InDeptHeadPersonName = value; }
        }

        /// <summary>
        /// 受物部门第一负责人账号
        /// </summary>
        public string InDeptHeadPerson
        {
            // The head-person pairs follow the same shape, with the bare name holding the account.
            get { return this._InDeptHeadPerson; }
            set { this._InDeptHeadPerson = value; }
        }

        /// <summary>
        /// 领料部门第一负责人名称
        /// </summary>
        public string OutDeptHeadPersonName
        {
            get { return this._OutDeptHeadPersonName; }
            set { this._OutDeptHeadPersonName = value; }
        }

        /// <summary>
        /// 领料部门第一负责人账号
        /// </summary>
        public string OutDeptHeadPerson
        {
            get { return this._OutDeptHeadPerson; }
            set { this._OutDeptHeadPerson = value; }
        }

        /// <summary>
        /// 物业品质部负责人
        /// </summary>
        public string PropertyCompanyManager
        {
            // Here the pattern flips back: the bare name is the display name and the Account
            // suffix marks the account.
            get { return this._PropertyCompanyManager; }
            set { this._PropertyCompanyManager = value; }
        }

        /// <summary>
        /// 物业品质部负责人账号
        /// </summary>
        public string PropertyCompanyManagerAccount
        {
            get { return this._PropertyCompanyManagerAccount; }
            set { this._PropertyCompanyManagerAccount = value; }
        }

        /// <summary>
        /// 物业总裁名称
        /// </summary>
        public string PropertyCompanyLeader
        {
            // PropertyCompanyLeader follows the same flipped shape as PropertyCompanyManager, with
            // the display name bare and the account suffixed.
            get { return this._PropertyCompanyLeader; }
            set { this._PropertyCompanyLeader = value; }
        }

        /// <summary>
        /// 物业总裁账号
        /// </summary>
        public string PropertyCompanyLeaderAccount
        {
            get { return this._PropertyCompanyLeaderAccount; }
            set { this._PropertyCompanyLeaderAccount = value; }
        }

        /// <summary>
        /// 采购询价人名称
        /// </summary>
        public string PurchaseInquirer
        {
            // The last pair has the same shape as PropertyCompanyLeader: the display name has no
            // suffix and the account carries the Account suffix.
            get { return this._PurchaseInquirer; }
            set { this._PurchaseInquirer = value; }
        }

        /// <summary>
        /// 采购询价人账号
        /// </summary>
        public string PurchaseInquirerAccount
        {
            get { return this._PurchaseInquirerAccount; }
            set { this._PurchaseInquirerAccount = value; }
        }
    }

}
