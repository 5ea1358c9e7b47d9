/*
 * Holds one purchase request bill as a plain data object. Each public property reads and writes
 * its own private backing field, with no validation, conversion or side effect, so the object
 * carries exactly what was put in. Several values come in pairs that are stored separately, such
 * as an ID and a display name, or a date and a date string. Nothing here keeps the two halves of a
 * pair in step. Unset members keep the C# defaults: 0 for numbers, null for strings and
 * DateTime.MinValue for dates.
 */
using System;

namespace SydeBex.Entity.StorageEntity
{
    /// <summary>
    /// 采购申请表
    /// </summary>
    public class MaterialApplyBuyBillE
    {
        /// <summary>
        /// 记录ID
        /// </summary>
        private long _id;
        /// <summary>
        /// 记录ID
        /// </summary>
        public long ID
        {
            // Returns the stored ID unchanged. An object whose ID was never assigned reports 0, so
            // this class alone cannot tell an ID of 0 from an unassigned record.
            get { return _id; }
            set { _id = value; }
        }
        /// <summary>
        /// 采购申请单单号
        /// </summary>
        private string _billno;
        /// <summary>
        /// 采购申请单单号
        /// </summary>
        public string BillNo
        {
            // BillNo is null until set, and this class checks neither its format nor its
            // uniqueness.
            get { return _billno; }
            set { _billno = value; }
        }
        /// <summary>
        /// 申请部门
        /// </summary>
        private string _departmentid;
        /// <summary>
        /// 申请部门
        /// </summary>
        public string DepartmentID
        {
            // DepartmentID is held as a string, while OperatorID, ApproverID and the other IDs are
            // long. Comparing it with them needs an explicit conversion by the caller.
            get { return _departmentid; }
            set { _departmentid = value; }
        }
        /// <summary>
        /// 采购日期
        /// </summary>
        private DateTime _applybuydate;
        /// <summary>
        /// 采购日期
        /// </summary>
        public DateTime ApplyBuyDate
        {
            // An unset ApplyBuyDate reads as DateTime.MinValue rather than null, because DateTime
            // is a value type here.
            get { return _applybuydate; }
            set { _applybuydate = value; }
        }

        /// <summary>
        /// Kept apart from _applybuydate. Assigning ApplyBuyDate does not refresh this string, and
        /// assigning this string is not parsed into the date, so both must be set if both are read.
        /// </summary>
        private string _applybuydatestr;
        /// <summary>
        /// 采购日期字符
        /// </summary>
        public string ApplyBuyDateStr
        {
            get { return _applybuydatestr; }
            set { _applybuydatestr = value; }
        }

        /// <summary>
        /// 操作员
        /// </summary>
        private long _operatorid;
        /// <summary>
        /// 操作员
        /// </summary>
        public long OperatorID
        {
            get { return _operatorid; }
            set { _operatorid = value; }
        }

        /// <summary>
        /// Stored independently of _operatorid, so changing OperatorID leaves this name as it was.
        /// </summary>
        private string _operatorName;
        /// <summary>
        /// 操作员
        /// </summary>
        public string OperatorName
        {
            get { return _operatorName; }
            set { _operatorName = value; }
        }

        /// <summary>
        /// 审批人
        /// </summary>
        private long _approverid;
        /// <summary>
        /// 审批人
        /// </summary>
        public long ApproverID
        {
            get { return _approverid; }
            set { _approverid = value; }
        }
        /// <summary>
        /// 审批时间
        /// </summary>
        private DateTime _approvedate;
        /// <summary>
        /// 审批时间
        /// </summary>
        public DateTime ApproveDate
        {
            // Holds DateTime.MinValue until an approval time is assigned.
            get { return _approvedate; }
            set { _approvedate = value; }
        }
        /// <summary>
        /// 审批结果（1：同意，2：不同意）
        /// </summary>
        private int _approveresult;
        /// <summary>
        /// 审批结果（1：同意，2：不同意）
        /// </summary>
        public int ApproveResult
        {
            // Only the values 1 and 2 are described for this field, but the int accepts any number
            // and reads 0 when never set. Readers must handle values other than 1 and 2.
            get { return _approveresult; }
            set { _approveresult = value; }
        }
        /// <summary>
        /// 审批备注
        /// </summary>
        private string _approveremark;
        /// <summary>
        /// 审批备注
        /// </summary>
        public string ApproveRemark
        {
            get { return _approveremark; }
            set { _approveremark = value; }
        }
        /// <summary>
        /// 复核人
        /// </summary>
        private long _checkerid;
        /// <summary>
        /// 复核人
        /// </summary>
        public long CheckerID
        {
            get { return _checkerid; }
            set { _checkerid = value; }
        }
        /// <summary>
        /// 复核时间
        /// </summary>
        private DateTime _checkdate;
        /// <summary>
        /// 复核时间
        /// </summary>
        public DateTime CheckDate
        {
            // CheckDate defaults to DateTime.MinValue when unset, the same as ApproveDate.
            get { return _checkdate; }
            set { _checkdate = value; }
        }
        /// <summary>
        /// 是否复核
        /// </summary>
        private int _ischeck;
        /// <summary>
        /// 是否复核
        /// </summary>
        public int IsCheck
        {
            // IsCheck is an int, not a bool, and nothing here restricts it to 0 or 1.
            get { return _ischeck; }
            set { _ischeck = value; }
        }
        /// <summary>
        /// 申报价格
        /// </summary>
        private decimal _applyprice;
        /// <summary>
        /// 申报价格
        /// </summary>
        public decimal ApplyPrice
        {
            // Stored as a decimal, and this setter applies no rounding or range check.
            get { return _applyprice; }
            set { _applyprice = value; }
        }
        /// <summary>
        /// 备注
        /// </summary>
        private string _remark;
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark
        {
            get { return _remark; }
            set { _remark = value; }
        }

        //物资采购类型
        private string _buytype;
        /// <summary>
        /// 物资采购类型
        /// </summary>
        public string BuyType
        {
            // BuyType holds a code string, and its readable text is stored separately in
            // BuyTypeName.
            get { return _buytype; }
            set { _buytype = value; }
        }

        /// <summary>
        /// Not derived from _buytype, so both must be filled for a reader that shows the name.
        /// </summary>
        private string _buytypeName;
        /// <summary>
        /// 物资采购类型
        /// </summary>
        public string BuyTypeName
        {
            get { return _buytypeName; }
            set { _buytypeName = value; }
        }
        //物资采购类别
        private string _buyclass;
        /// <summary>
        /// 物资采购类别
        /// </summary>
        public string BuyClass
        {
            get { return _buyclass; }
            set { _buyclass = value; }
        }

        /// <summary>
        /// Same split as for BuyType: this name is not looked up from _buyclass.
        /// </summary>
        private string _buyclassName;
        /// <summary>
        /// 物资采购类别
        /// </summary>
        public string BuyClassName
        {
            get { return _buyclassName; }
            set { _buyclassName = value; }
        }

        //服务经理姓名
        //用于select绑定
        private string _servicemanagername;
        /// <summary>
        /// 服务经理姓名
        /// </summary>
        public string ServiceManagerName
        {
            // Held only as a name; the class has no matching ID field for it.
            get { return _servicemanagername; }
            set { _servicemanagername = value; }
        }


        //是否可以申请入库
        private int _canapplyin;
        /// <summary>
        /// 是否可以申请入库
        /// </summary>
        public int CanApplyIn
        {
            // CanApplyIn is an int with a default of 0, and the class does not limit its values.
            get { return _canapplyin; }
            set { _canapplyin = value; }
        }

        //工作流任务ID
        private long _taskid;
        /// <summary>
        /// 工作流任务ID
        /// </summary>
        public long TaskID
        {
            // Reads 0 when no workflow task ID has been assigned.
            get { return _taskid; }
            set { _taskid = value; }
        }

        //第一个节点
        private string _isfirstnode;
        /// <summary>
        /// 是否第一个节点
        /// </summary>
        public string IsFirstNode
        {
            // IsFirstNode is a string, not a bool, so callers must compare it against whatever
            // text was written. It is null when unset.
            get { return _isfirstnode; }
            set { _isfirstnode = value; }
        }
        /// <summary>
        /// 既然要创建工作流一定会有项目
        /// </summary>
        private long _projectid;
        /// <summary>
        /// 项目ID
        /// </summary>
        public long ProjectID
        {
            // ProjectID reads 0 when unset, even though the field comment expects a project to
            // exist.
            get { return _projectid; }
            set { _projectid = value; }
        }
        /// <summary>
        /// 进场日期
        /// </summary>
        private DateTime _materialcomeindate;
        /// <summary>
        /// 进场日期
        /// </summary>
        public DateTime MaterialComeinDate
        {
            // MaterialComeinDate reads DateTime.MinValue when unset.
            get { return _materialcomeindate; }
            set { _materialcomeindate = value; }
        }

        //分包单位，数据库view外链
        private long _laborcompanyid;
        /// <summary>
        /// 分包单位
        /// </summary>
        public long LaborCompanyID
        {
            get { return _laborcompanyid; }
            set { _laborcompanyid = value; }
        }
        //标段或施工队伍
        private string _bidsection;
        /// <summary>
        /// 标段或施工队伍
        /// </summary>
        public string BidSection
        {
            get { return _bidsection; }
            set { _bidsection = value; }
        }

        //送货地点
        private string _materialreceiveaddress;
        /// <summary>
        /// 送货地点
        /// </summary>
        public string MaterialReceiveAddress
        {
            get { return _materialreceiveaddress; }
            set { _materialreceiveaddress = value; }
        }

        //收料人，此处只有名用于展示，实际操作是用清单ID填写useid
        private string _materialreceiveusername;
        /// <summary>
        /// 收料人
        /// </summary>
        public string MaterialReceiveUserName
        {
            // Per the field comment this name is for display only. MaterialReceiveUserID below is
            // held separately, and the two are not kept in step.
            get { return _materialreceiveusername; }
            set { _materialreceiveusername = value; }
        }

        //收料人ID
        private long _materialreceiveuserid;
        /// <summary>
        /// 收料人ID
        /// </summary>
        public long MaterialReceiveUserID
        {
            get { return _materialreceiveuserid; }
            set { _materialreceiveuserid = value; }
        }

        //收料人电话
        //通常方便查询
        private string _materialreceiveuserphone;
        /// <summary>
        /// 收料人电话
        /// </summary>
        public string MaterialReceiveUserPhone
        {
            get { return _materialreceiveuserphone; }
            set { _materialreceiveuserphone = value; }
        }
        //采购员电话
        //通常方便查询
        private string _operatorphone;

        /// <summary>
        /// OperatorPhone is a plain stored string with no check and no link to OperatorID or
        /// OperatorName.
        /// </summary>
        public string OperatorPhone
        {
            get { return _operatorphone; }
            set { _operatorphone = value; }
        }


        //对方仓库
        private long _storehouseid;
        /// <summary>
        /// 对方仓库
        /// </summary>
        public long StoreHouseID
        {
            get { return _storehouseid; }
            set { _storehouseid = value; }
        }
        //对方仓库名称
        private string _storehousename;
        /// <summary>
        /// 对方仓库名称
        /// </summary>
        public string StoreHouseName
        {
            // This name is stored separately from StoreHouseID and is not looked up from it.
            get { return _storehousename; }
            set { _storehousename = value; }
        }
        /// <summary>
        /// 材料发票的抬头
        /// </summary>
        private string _invoicename;
        /// <summary>
        /// 材料发票的抬头
        /// </summary>
        public string InvoiceName
        {
            get { return _invoicename; }
            set { _invoicename = value; }
        }
        /// <summary>
        /// 发票的类型 （增值，专票）
        /// </summary>
        private string _invoicetype;
        /// <summary>
        /// 发票的类型 （增值，专票）
        /// </summary>
        public string InvoiceType
        {
            // InvoiceType is free text, and nothing restricts it to the two kinds the comment
            // lists.
            get { return _invoicetype; }
            set { _invoicetype = value; }
        }

        /// <summary>
        /// Not counted from any collection in this class. The value is whatever was assigned, and 0
        /// by default.
        /// </summary>
        private int _totalmaterialnum;
        public int TotalMaterialNum
        {
            get => _totalmaterialnum;
            set => _totalmaterialnum = value;
        }

        /// <summary>
        /// A plain stored string, null until set. This class holds no material list it could be
        /// derived from.
        /// </summary>
        private string _fistmaterialname;
        public string FistMaterialName
        {
            get => _fistmaterialname;
            set => _fistmaterialname = value;
        }
    }
}
