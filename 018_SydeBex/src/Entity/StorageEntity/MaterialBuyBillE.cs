/*
 * Defines two shapes for purchase orders. MaterialBuyBillE carries one order header: number,
 * department, dates, supplier contact copies, contract reference, approval and stock-in status
 * codes, bill state and audit fields. MaterialBuyBillPost carries query filters as strings
 * together with paging numbers. Neither class has logic beyond plain backing-field properties, so
 * values pass through unchanged and unassigned ones keep their type defaults.
 */
using System;
using Obtelix.Model;
using System.Xml.Serialization;

namespace SydeBex.Entity.StorageEntity
{
    /// <summary>
    /// 采购订单实体
    /// </summary>
    public class MaterialBuyBillE
    {
        /// <summary>
        /// Header key. Detail rows refer to a bill by a long ID, and this is the matching numeric
        /// field on the header.
        /// </summary>
        private long _id;
        public long ID
        {
            get { return _id; }
            set { _id = value; }
        }
        /// <summary>
        /// Bill number as free text. This class neither generates it nor checks that it is unique.
        /// </summary>
        private string _billno;
        /// <summary>
        /// 编号
        /// </summary>
        public string BillNo
        {
            get { return _billno; }
            set { _billno = value; }
        }
        private long _departmentid;
        /// <summary>
        /// 部门ID
        /// </summary>
        public long DepartmentID
        {
            get { return _departmentid; }
            set { _departmentid = value; }
        }
        /// <summary>
        /// Purchase date as a non-nullable DateTime. An unset date reads as DateTime.MinValue.
        /// </summary>
        private DateTime _buydate;
        /// <summary>
        /// 采购日期
        /// </summary>
        public DateTime BuyDate
        {
            get { return _buydate; }
            set { _buydate = value; }
        }
        /// <summary>
        /// Stock-in status is stored as a string code, while ApproveResult and BillState are ints.
        /// Comparisons must therefore use text such as "1", not the number 1.
        /// </summary>
        private string _inStoreHouseStatus;
        /// <summary>
        /// 入库状态
        ///  0：未入库
        ///  1：部分入库
        ///  2：完全入库
        /// </summary>
        public string InStoreHouseStatus
        {
            get { return _inStoreHouseStatus; }
            set { _inStoreHouseStatus = value; }
        }
        /// <summary>
        /// Operator and approver are stored by numeric ID only, with no names.
        /// </summary>
        private long _operatorid;
        /// <summary>
        /// 经办人ID
        /// </summary>
        public long OperatorID
        {
            get { return _operatorid; }
            set { _operatorid = value; }
        }
        private long _approverid;
        /// <summary>
        /// 审核人ID
        /// </summary>
        public long ApproverID
        {
            get { return _approverid; }
            set { _approverid = value; }
        }
        /// <summary>
        /// Approval date is not nullable. An order that has not been approved yet shows
        /// DateTime.MinValue here instead of null.
        /// </summary>
        private DateTime _approvedate;
        /// <summary>
        /// 审核日期
        /// </summary>
        public DateTime ApproveDate
        {
            get { return _approvedate; }
            set { _approvedate = value; }
        }
        /// <summary>
        /// Approval state as an int. The setter accepts any value, including ones outside the three
        /// listed states.
        /// </summary>
        private int _approveresult;
        /// <summary>
        /// 业务状态
        ///  0：“未通过”待修改
        ///  1：“审核中“待审核
        ///  2   审核通过”已审核
        /// </summary>
        public int ApproveResult
        {
            get { return _approveresult; }
            set { _approveresult = value; }
        }
        /// <summary>
        /// Rejection reason text. It is independent of ApproveResult, so it can stay filled after
        /// the state changes unless the caller clears it.
        /// </summary>
        private string _approveremark;
        /// <summary>
        /// 驳回原因
        /// </summary>
        public string ApproveRemark
        {
            get { return _approveremark; }
            set { _approveremark = value; }
        }
        /// <summary>
        /// Posting flag stored as an int. No meaning is attached to particular values inside this
        /// class.
        /// </summary>
        private int _ischeck;
        /// <summary>
        /// 是否入账
        /// </summary>
        public int IsCheck
        {
            get { return _ischeck; }
            set { _ischeck = value; }
        }
        /// <summary>
        /// The contract is referenced by a number string and a file ID. Both are optional in that
        /// they default to null and 0.
        /// </summary>
        private string _contractnumber;
        /// <summary>
        /// 合同编号
        /// </summary>
        public string ContractNumber
        {
            get { return _contractnumber; }
            set { _contractnumber = value; }
        }
        private long _contractfileid;
        /// <summary>
        /// 合同文件ID
        /// </summary>
        public long ContractFileID
        {
            get { return _contractfileid; }
            set { _contractfileid = value; }
        }
        /// <summary>
        /// Header-level price and count. They are not summed from the detail rows by this class, so
        /// any agreement with the details has to be kept by the caller.
        /// </summary>
        private decimal _buyprice;
        /// <summary>
        /// 采购价格
        /// </summary>
        public decimal BuyPrice
        {
            get { return _buyprice; }
            set { _buyprice = value; }
        }
        private decimal _buycount;
        /// <summary>
        /// 采购数量
        /// </summary>
        public decimal BuyCount
        {
            get { return _buycount; }
            set { _buycount = value; }
        }
        /// <summary>
        /// Supplier ID plus copied contact fields. Changing the ID leaves the name, contact, phone,
        /// address and fax strings as they were.
        /// </summary>
        private long _purveyid;
        /// <summary>
        /// 供应商ID
        /// </summary>
        public long PurveyID
        {
            get { return _purveyid; }
            set { _purveyid = value; }
        }
        private string _purveyname;
        /// <summary>
        /// 供应商名称
        /// </summary>
        public string PurveyName
        {
            get { return _purveyname; }
            set { _purveyname = value; }
        }
        private string _purveyusername;
        /// <summary>
        /// 供应商联系人
        /// </summary>
        public string PurveyUserName
        {
            get { return _purveyusername; }
            set { _purveyusername = value; }
        }
        private string _purveyphone;
        /// <summary>
        /// 供应商电话
        /// </summary>
        public string PurveyPhone
        {
            get { return _purveyphone; }
            set { _purveyphone = value; }
        }
        private string _purveyaddress;
        /// <summary>
        /// 供应商地址
        /// </summary>
        public string PurveyAddress
        {
            get { return _purveyaddress; }
            set { _purveyaddress = value; }
        }
        private string _purveyfax;
        /// <summary>
        /// 供应商传真
        /// </summary>
        public string PurveyFax
        {
            get { return _purveyfax; }
            set { _purveyfax = value; }
        }
        /// <summary>
        /// Bill state as an int. The two states named above have no numeric values assigned in this
        /// class, and any int is accepted.
        /// </summary>
        private int _billstate;
        /// <summary>
        /// 单据状态
        /// 暂存
        /// 有效
        /// </summary>
        public int BillState
        {
            get { return _billstate; }
            set { _billstate = value; }
        }
        private string _remark;
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark
        {
            get { return _remark; }
            set { _remark = value; }
        }
        /// <summary>
        /// Audit timestamps and user IDs are plain fields that nothing fills automatically.
        /// </summary>
        private DateTime _createdatetime;
        /// <summary>
        /// 创建日期
        /// </summary>
        public DateTime CreateDateTime
        {
            get { return _createdatetime; }
            set { _createdatetime = value; }
        }
        private long _createuserid;
        /// <summary>
        /// 创建人
        /// </summary>
        public long CreateUserID
        {
            get { return _createuserid; }
            set { _createuserid = value; }
        }
        private DateTime _updatedatetime;
        /// <summary>
        /// 修改日期
        /// </summary>
        public DateTime UpdateDateTime
        {
            get { return _updatedatetime; }
            set { _updatedatetime = value; }
        }
        private long _updateuserid;
        /// <summary>
        /// 修改人
        /// </summary>
        public long UpdateUserID
        {
            get { return _updateuserid; }
            set { _updateuserid = value; }
        }
        /// <summary>
        /// Supplier payment term counted in months, as a whole number.
        /// </summary>
        private int _purveyterm;
        /// <summary>
        /// 供应商账期 月
        /// </summary>
        public int PurveyTerm
        {
            get { return _purveyterm; }
            set { _purveyterm = value; }
        }
        /// <summary>
        /// The storehouse is stored both by ID and by name. Nothing ties the name to the ID.
        /// </summary>
        private long _storehouseid;
        /// <summary>
        /// 仓库ID
        /// </summary>
        public long StoreHouseID
        {
            get { return _storehouseid; }
            set { _storehouseid = value; }
        }
        private string _storehousename;
        /// <summary>
        /// 仓库名称
        /// </summary>
        public string StoreHouseName
        {
            get { return _storehousename; }
            set { _storehousename = value; }
        }
    }
    /// <summary>
    /// 采购订单查询实体
    /// </summary>
    public class MaterialBuyBillPost
    {
        /// <summary>
        /// Query input for purchase orders. Every filter is optional in the sense that an unset
        /// string is null and an unset number is 0.
        /// </summary>
        private long _ID;
        /// <summary>
        /// ID
        /// </summary>
        public long ID
        {
            get { return _ID; }
            set { _ID = value; }
        }
        private string _BillNo;
        /// <summary>
        /// 编号
        /// </summary>
        public string BillNo
        {
            get { return _BillNo; }
            set { _BillNo = value; }
        }
        /// <summary>
        /// Business-state filter kept as a string, whereas the entity's ApproveResult is an int.
        /// Callers comparing the two must convert.
        /// </summary>
        private string _TaksCheckStatus;
        /// <summary>
        /// 业务状态
        /// </summary>
        public string TaksCheckStatus
        {
            get { return _TaksCheckStatus; }
            set { _TaksCheckStatus = value; }
        }
        /// <summary>
        /// Posting filter as a string, whereas the entity's IsCheck is an int.
        /// </summary>
        private string _CheckType;
        /// <summary>
        /// 是否入账
        /// </summary>
        public string CheckType
        {
            get { return _CheckType; }
            set { _CheckType = value; }
        }
        private string _InStoreHouseStatus;
        /// <summary>
        /// 入库状态
        /// </summary>
        public string InStoreHouseStatus
        {
            get { return _InStoreHouseStatus; }
            set { _InStoreHouseStatus = value; }
        }
        /// <summary>
        /// Free-text keyword. It is null when the caller leaves it out.
        /// </summary>
        private string _KeyWord;
        /// <summary>
        /// 关键字
        /// </summary>
        public string KeyWord
        {
            get { return _KeyWord; }
            set { _KeyWord = value; }
        }
        /// <summary>
        /// Both paging values default to 0 when omitted. This class supplies no fallback size and
        /// does not clamp negative values.
        /// </summary>
        private int _pageSize;
        /// <summary>
        /// 每页数量
        /// </summary>
        public int PageSize
        {
            get { return _pageSize; }
            set { _pageSize = value; }
        }
        private int _pageIndex;
        /// <summary>
        /// 页码
        /// </summary>
        public int PageIndex
        {
            get { return _pageIndex; }
            set { _pageIndex = value; }
        }
    }
}
