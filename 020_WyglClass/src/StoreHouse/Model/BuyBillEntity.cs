/*
 * Holds one purchase bill as a settable data object: header fields for department, operator,
 * approver, supplier, storehouse, invoice, delivery and the material applicant, plus read-only
 * properties computed from stored codes. ApproveResultName and IsCheckName turn numeric results
 * into Chinese labels, and EBillState casts BillState to the enum. DetailList loads the bill's
 * lines on its first read through BuyBillDetail.QueryByBuyBillID, using the bill's ID, and then
 * keeps them. DetailListMaterial and DetailListAssets never load anything and only hold what
 * callers assign.
 */
using System;
using System.Collections.Generic;

using COSystemLib.Base;
using WyglClass.StoreHouse.Common.Enums;

namespace WyglClass.StoreHouse.Model
{
    /// <summary>
    /// Derives from NSEntityBase. The ID that DetailList passes to the query is not declared in
    /// this class, so it comes from that base.
    /// </summary>
    public class BuyBillEntity:NSEntityBase
    {
        /// <summary>
        /// Cache for DetailList. Null means the lines are not loaded yet, so the getter queries on
        /// the next read. Assigning null through the setter therefore forces a fresh query.
        /// </summary>
        private List<BuyBillDetailEntity> _detailList=null;

        #region 字段
        private string _billNo;
        private long _departmentID;
        private string _departmentName;
        /// <summary>
        /// Kept as a string flag rather than a bool, and this class does not check which values it
        /// holds.
        /// </summary>
        private string _isReleaseBudget;
        private DateTime _buyDate;
        private long _operatorID;
        private string _operatorName;
        private string _operatorPhone;
        private long _approverID;
        private long _orgBuyBillID;
        private string _approverName;
        private string _deliveryState;
        private long _isDelivery;
        /// <summary>
        /// DateTime fields such as this one default to DateTime.MinValue until assigned, so an
        /// unset approval date reads as MinValue, not null.
        /// </summary>
        private DateTime _approveDate;
        /// <summary>
        /// Numeric approval result. ApproveResultName interprets it, and the meaning depends on a
        /// system parameter.
        /// </summary>
        private int _approveResult;
        private string _applyBuyDepartmentName;
        private DateTime _lastPrintTime;
        private int _printCount;
        private string _approveRemark;
        /// <summary>
        /// For IsCheckName, 0 means not reviewed and every other value counts as reviewed.
        /// </summary>
        private int _isCheck;
        private string _contractNumber;
        private long _contractFileID;
        private decimal _buyPrice;
        private decimal _buyCount;
        private long _purveyID;
        private string _purveyName;
        private string _purveyUserName;
        private string _purveyPhone;
        private string _purveyAddress;
        private string _purveyFax;
        private int _purveyTerm;
        /// <summary>
        /// Raw state code. BillState exposes it as an int, and the EBillState property casts it to
        /// the enum.
        /// </summary>
        private int _billState;
        private long _storeHouseID;
        private string _storeHouseName;
        private string _invoiceName;
        private string _invoiceType;
        private string _materialReceiveUserName;
        private long _materialReceiveUserID;
        private string _materialReceiveUserPhone;
        private string _materialReceiveAddress;
        private string _paymentWay;
        private DateTime _deliveryDate;
        private string _inStoreHouseStatus;
        private string _companyAddress;
        private string _identificationNumber;
        private string _openingBank;
        private string _openingBankAccount;
        private string _companyLinkPhone;
        private string _states;
        private string _haveFollowUp;
        private string _outSideApproveResultDes;
        private string _procInstID;
        private string _procInstUrl;
        private string _isOverProof;
        private long _materialApplyDepartmentID;
        private string _materialApplyDepartmentName;
        private long _materialApplyerID;
        private string _materialApplyerName;
        #endregion 字段

        #region 属性
        public string BillNo { get { return _billNo; } set { _billNo = value; } }
        public long DepartmentID { get { return _departmentID; } set { _departmentID = value; } }
        public string DepartmentName { get { return _departmentName; } set { _departmentName = value; } }
        public string IsReleaseBudget { get { return _isReleaseBudget; } set { _isReleaseBudget = value; } }
        public DateTime BuyDate { get { return _buyDate; } set { _buyDate = value; } }
        public long OperatorID { get { return _operatorID; } set { _operatorID = value; } }
        public string OperatorName { get { return _operatorName; } set { _operatorName = value; } }
        public string OperatorPhone { get { return _operatorPhone; } set { _operatorPhone = value; } }
        public long ApproverID { get { return _approverID; } set { _approverID = value; } }
        public long OrgBuyBillID { get { return _orgBuyBillID; } set { _orgBuyBillID = value; } }
        public string ApproverName { get { return _approverName; } set { _approverName = value; } }
        public string DeliveryState { get { return _deliveryState; } set { _deliveryState = value; } }
        public long IsDelivery { get { return _isDelivery; } set { _isDelivery = value; } }
        public DateTime ApproveDate { get { return _approveDate; } set { _approveDate = value; } }
        public int ApproveResult { get { return _approveResult; } set { _approveResult = value; } }
        public string ApplyBuyDepartmentName { get { return _applyBuyDepartmentName; } set { _applyBuyDepartmentName = value; } }
        public DateTime LastPrintTime { get { return _lastPrintTime; } set { _lastPrintTime = value; } }
        public int PrintCount { get { return _printCount; } set { _printCount = value; } }

        /// <summary>
        /// Label for ApproveResult, recomputed on every read. Nothing is cached, so each access
        /// creates a new SystemParamValue and reads the parameter again, which adds up when many
        /// bills are shown.
        /// </summary>
        public String ApproveResultName
        {
            get
            {
                // When the parameter value is exactly "1", the six-state scheme below applies. Any
                // other value, including null, selects the three-label scheme.
                if (new COSystemLib.Ado.SystemParamValue().getParamValue("30502020", "18") == "1")
                {
                    // Values 0 to 5 map to not started, passed, rejected, cancelled, returned and
                    // voided. Any other number, such as 6 or -1, falls through to "in approval".
                    // Example: ApproveResult 4 yields 已退回.
                    if (ApproveResult == 0)
                        return "未发起";
                    else if (ApproveResult == 1)
                        return "已通过";
                    else if (ApproveResult == 2)
                        return "已拒绝";
                    else if (ApproveResult == 3)
                        return "已取消";
                    else if (ApproveResult == 4)
                        return "已退回";
                    else if (ApproveResult == 5)
                        return "已作废";
                    else return "审批中";
                }
                else
                {
                    // Only 0 (not approved) and 1 (agreed) are singled out, and every other value
                    // reads as disagreed. So ApproveResult 2 gives 不同意 here but 已拒绝 under the
                    // other scheme.
                    if (ApproveResult == 0)
                        return "未审批";
                    else if (ApproveResult == 1)
                        return "同意";
                    else return "不同意";
                }
            }
        }

        public string ApproveRemark { get { return _approveRemark; } set { _approveRemark = value; } }
        public int IsCheck { get { return _isCheck; } set { _isCheck = value; } }

        /// <summary>
        /// Any nonzero IsCheck, not only 1, reads as 已审核. The label is derived on each read and has
        /// no setter.
        /// </summary>
        public string IsCheckName { get { return IsCheck == 0 ? "未审核" : "已审核"; } }
        public string ContractNumber { get { return _contractNumber; } set { _contractNumber = value; } }
        public long ContractFileID { get { return _contractFileID; } set { _contractFileID = value; } }
        /// <summary>
        /// BuyPrice and BuyCount are stored independently. Nothing in this class derives one from
        /// the other or from the detail lines.
        /// </summary>
        public decimal BuyPrice { get { return _buyPrice; } set { _buyPrice = value; } }
        public decimal BuyCount { get { return _buyCount; } set { _buyCount = value; } }
        public long PurveyID { get { return _purveyID; } set { _purveyID = value; } }
        public string PurveyName { get { return _purveyName; } set { _purveyName = value; } }
        public string PurveyUserName { get { return _purveyUserName; } set { _purveyUserName = value; } }
        public string PurveyPhone { get { return _purveyPhone; } set { _purveyPhone = value; } }
        public string PurveyAddress { get { return _purveyAddress; } set { _purveyAddress = value; } }
        public string PurveyFax { get { return _purveyFax; } set { _purveyFax = value; } }
        public int PurveyTerm { get { return _purveyTerm; } set { _purveyTerm = value; } }
        public int BillState { get { return _billState; } set { _billState = value; } }
        public long StoreHouseID { get { return _storeHouseID; } set { _storeHouseID = value; } }
        public string StoreHouseName { get { return _storeHouseName; } set { _storeHouseName = value; } }
        public string InvoiceName { get { return _invoiceName; } set { _invoiceName = value; } }
        public string InvoiceType { get { return _invoiceType; } set { _invoiceType = value; } }
        public string MaterialReceiveUserName { get { return _materialReceiveUserName; } set { _materialReceiveUserName = value; } }
        public long MaterialReceiveUserID { get { return _materialReceiveUserID; } set { _materialReceiveUserID = value; } }
        public string MaterialReceiveUserPhone { get { return _materialReceiveUserPhone; } set { _materialReceiveUserPhone = value; } }
        public string MaterialReceiveAddress { get { return _materialReceiveAddress; } set { _materialReceiveAddress = value; } }
        public string PaymentWay { get { return _paymentWay; } set { _paymentWay = value; } }
        public DateTime DeliveryDate { get { return _deliveryDate; } set { _deliveryDate = value; } }
        public string InStoreHouseStatus { get { return _inStoreHouseStatus; } set { _inStoreHouseStatus = value; } }
        public string CompanyAddress { get { return _companyAddress; } set { _companyAddress = value; } }
        public string IdentificationNumber { get { return _identificationNumber; } set { _identificationNumber = value; } }
        public string OpeningBank { get { return _openingBank; } set { _openingBank = value; } }
        public string OpeningBankAccount { get { return _openingBankAccount; } set { _openingBankAccount = value; } }
        public string CompanyLinkPhone { get { return _companyLinkPhone; } set { _companyLinkPhone = value; } }
        /// <summary>
        /// Casts without a range check, so a BillState with no matching EBillState member still
        /// comes back as that number typed as the enum.
        /// </summary>
        public EBillState EBillState { get { return (EBillState)this.BillState; } }  
 
        public string States { get { return _states; } set { _states = value; } }
        public string HaveFollowUp { get { return _haveFollowUp; } set { _haveFollowUp = value; } }

        /// <summary>
        /// Outside-approval data is held as plain strings: this result text, ProcInstID and
        /// ProcInstUrl. None of them is parsed or validated here.
        /// </summary>
        public string OutSideApproveResultDes {
            get { return _outSideApproveResultDes; }
            set { _outSideApproveResultDes = value; }
        }

        public string ProcInstID
        {
            get { return _procInstID; }
            set { _procInstID = value; }
        }

        public string ProcInstUrl
        {
            get { return _procInstUrl; }
            set { _procInstUrl = value; }
        }

        /// <summary>
        /// Another string flag; any text is accepted unchanged.
        /// </summary>
        public string IsOverProof
        {
            get { return _isOverProof; }
            set { _isOverProof = value; }
        }
        /// <summary>
        /// 领用单位ID
        /// </summary>
        public long MaterialApplyDepartmentID
        {
            get { return _materialApplyDepartmentID; }
            set { _materialApplyDepartmentID = value; }
        }
        /// <summary>
        /// 领用单位
        /// </summary>
        public string MaterialApplyDepartmentName
        {
            get { return _materialApplyDepartmentName; }
            set { _materialApplyDepartmentName = value; }
        }
        /// <summary>
        /// 领用人ID
        /// </summary>
        public long MaterialApplyerID
        {
            get { return _materialApplyerID; }
            set { _materialApplyerID = value; }
        }
        /// <summary>
        /// 领用人姓名
        /// </summary>
        public string MaterialApplyerName
        {
            get { return _materialApplyerName; }
            set { _materialApplyerName = value; }
        }

        /// <summary>
        /// Loads lazily. The first read with _detailList null calls QueryByBuyBillID(ID) and caches
        /// the result, so ID must be set before that read. Changing ID afterwards does not refresh
        /// the cached list.
        /// </summary>
        public List<BuyBillDetailEntity> DetailList
        {
           get {
                 if (_detailList == null) { 
                      // If the query returns null, the field stays null and the next read queries
                      // again.
                      _detailList = new BuyBillDetail().QueryByBuyBillID(ID);
                  }
                 return _detailList; 
           }          
            // Assigning a list skips the query entirely, and the getter then returns exactly the
            // assigned list.
            set { _detailList = value; }
        }
        private List<BuyBillDetailEntity> _detailListMaterial;
        /// <summary>
        /// Unlike DetailList, this property does no loading and stays null until a caller assigns
        /// it.
        /// </summary>
        public List<BuyBillDetailEntity> DetailListMaterial
        {
            get { return _detailListMaterial; }
            set { _detailListMaterial = value; }
        }
        private List<BuyBillDetailEntity> _detailListAssets;

        /// <summary>
        /// Works like DetailListMaterial: it is filled only by callers and is null by default.
        /// </summary>
        public List<BuyBillDetailEntity> DetailListAssets
        {
            get { return _detailListAssets; }
            set { _detailListAssets = value; }
        }
        private long _taskID;

        /// <summary>
        /// Plain holder; nothing in this class reads TaskID.
        /// </summary>
        public long TaskID
        {
            get { return _taskID; }
            set { _taskID = value; }
        }

        #endregion 

        /// <summary>
        /// Leaves every field at its default: strings and lists null, numbers 0 and dates
        /// DateTime.MinValue.
        /// </summary>
        public BuyBillEntity() { }
    }
}
