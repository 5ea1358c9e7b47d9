using System;

namespace SydeBex.Entity.StorageEntity
{
    /// <summary>
    /// 入库单表模型
    /// </summary>
    public class StoreHouseInBill
    {
        /// <summary>
        /// ID
        /// </summary>
        private long _id;
        /// <summary>
        /// 单据编号
        /// </summary>
        private string _billno;
        /// <summary>
        /// 质量评价
        /// </summary>
        private int _evaluation;
        /// <summary>
        /// 出入库日期
        /// </summary>
        private DateTime _inoutopdate;
        /// <summary>
        /// 业务标志名称
        /// </summary>
        private string _businessFlagName;
        /// <summary>
        /// 业务标志
        /// </summary>
        private string _businessflag;
        /// <summary>
        /// 出入库人员ID
        /// </summary>
        private long _inoutuserid;
        /// <summary>
        /// 出入库人员名称
        /// </summary>
        private string _inOutUserName;
        /// <summary>
        /// 备注
        /// </summary>
        private string _remark;
        /// <summary>
        /// 供货商ID
        /// </summary>
        private string _purveyid;
        /// <summary>
        /// 供货商名称
        /// </summary>
        private string _purveycompanyname;
        /// <summary>
        /// 单据来源（1：人工单据 2：外部调拨系统费用单）
        /// </summary>
        private int _billsource;
        /// <summary>
        /// 入库仓库ID（调拨单）
        /// </summary>
        private int _inStoreHouseID;
        /// <summary>
        /// 入库仓库名称（调拨单）
        /// </summary>
        private string _inStoreHouseName;
        /// <summary>
        /// 是否确认(-2推送失败操作。-1由于库存数量不正确，已反确认。0未确认、1已确认、2入账成功、3删除)
        /// </summary>
        private int _ischeck;

        /// <summary>
        /// ID
        /// </summary>
        public long ID
        {
            set { _id = value; }
            get { return _id; }
        }
        /// <summary>
        /// 单据编号
        /// </summary>
        public string BillNo
        {
            set { _billno = value; }
            get { return _billno; }
        }
        /// <summary>
        /// 质量评价
        /// </summary>
        public int Evaluation
        {
            set { _evaluation = value; }
            get { return _evaluation; }
        }
        /// <summary>
        /// 出入库日期
        /// </summary>
        public DateTime InOutOpdate
        {
            set { _inoutopdate = value; }
            get { return _inoutopdate; }
        }
        /// <summary>
        /// 业务标志-名
        /// </summary>
        public string BusinessFlagName
        {
            set { _businessFlagName = value; }
            get { return _businessFlagName; }
        }
        /// <summary>
        /// 业务标志-值
        /// </summary>
        public string BusinessFlag
        {
            set { _businessflag = value; }
            get { return _businessflag; }
        }
        /// <summary>
        /// 出入库人员ID
        /// </summary>
        public long InOutUserID
        {
            set { _inoutuserid = value; }
            get { return _inoutuserid; }
        }
        /// <summary>
        /// 出入库人员名称
        /// </summary>
        public string InOutUserName
        {
            set { _inOutUserName = value; }
            get { return _inOutUserName; }
        }
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark
        {
            set { _remark = value; }
            get { return _remark; }
        }
        /// <summary>
        /// 供货商ID
        /// </summary>
        public string PurveyID
        {
            set { _purveyid = value; }
            get { return _purveyid; }
        }
        /// <summary>
        /// 供货商名称
        /// </summary>
        public string PurveyCompanyName
        {
            set { _purveycompanyname = value; }
            get { return _purveycompanyname; }
        }
        /// <summary>
        /// 单据来源（1：人工单据 2：外部调拨系统费用单）
        /// </summary>
        public int BillSource
        {
            // The value is expected to be 1 for a manual bill or 2 for a fee bill from the
            // external transfer system. The int default of 0 matches neither.
            set { _billsource = value; }
            get { return _billsource; }
        }
        /// <summary>
        /// 入库仓库ID（调拨单）
        /// </summary>
        public int InStoreHouseID
        {
            // This is meaningful only for transfer bills. On other bills it stays at the int
            // default of 0.
            set { _inStoreHouseID = value; }
            get { return _inStoreHouseID; }
        }
        /// <summary>
        /// 入库仓库名称（调拨单）
        /// </summary>
        public string InStoreHouseName
        {
            set { _inStoreHouseName = value; }
            get { return _inStoreHouseName; }
        }
        /// <summary>
        /// 是否确认(-2推送失败操作。-1由于库存数量不正确，已反确认。0未确认、1已确认、2入账成功、3删除)
        /// </summary>
        public int IsCheck
        {
            // The status codes are -2 (push failed), -1 (unconfirmed again because the stock
            // quantity was wrong), 0 (unconfirmed), 1 (confirmed), 2 (posted) and 3 (deleted). A
            // freshly created object defaults to 0. Nothing here restricts the range, so callers
            // must keep the value within these codes.
            set { _ischeck = value; }
            get { return _ischeck; }
        }
    }

    /// <summary>
    /// 出库账单表模型
    /// </summary>
    public class StoreHouseOutBill
    {
        /// <summary>
        /// ID
        /// </summary>
        private long _id;
        /// <summary>
        /// 单据编号
        /// </summary>
        private string _billno;
        /// <summary>
        /// 是否暂估（0：暂估，1：非暂估）
        /// </summary>
        private int _isestimated;
        /// <summary>
        /// 出入库日期
        /// </summary>
        private DateTime _inoutopdate;
        /// <summary>
        /// 业务标志名称
        /// </summary>
        private string _businessFlagName;
        /// <summary>
        /// 业务标志
        /// </summary>
        private string _businessflag;
        /// <summary>
        /// 出入库人员ID
        /// </summary>
        private long _inoutuserid;
        /// <summary>
        /// 出入库人员名称
        /// </summary>
        private string _inOutUserName;
        /// <summary>
        /// 备注
        /// </summary>
        private string _remark;
        /// <summary>
        /// 材料用途
        /// </summary>
        private string _materialusage;
        /// <summary>
        /// 材料用途名称
        /// </summary>
        private string _materialUsageName;
        /// <summary>
        /// 领料部门ID
        /// </summary>
        private string _drawdepartmentid;
        /// <summary>
        /// 领料部门名称
        /// </summary>
        private string _drawDepartmentName;
        /// <summary>
        /// 领料人员ID
        /// </summary>
        private long _drawuserid;
        /// <summary>
        /// 领料人员名称
        /// </summary>
        private string _drawUserName;
        /// <summary>
        /// 是否确认
        /// </summary>
        private int _ischeck;
        /// <summary>
        /// 成本归集部门ID
        /// </summary>
        private string _costDepartmentID;
        /// <summary>
        /// 成本归集部门名称
        /// </summary>
        private string _costDepartmentName;
        /// <summary>
        /// 仓库ID
        /// </summary>
        private int _storeHouseID;
        /// <summary>
        /// 仓库名称
        /// </summary>
        private string _storeHouseName;
        /// <summary>
        /// （零星领料单）领料申请单ID
        /// </summary>
        private string _applyBillID;
        /// <summary>
        /// 领料申请单号
        /// </summary>
        private string _applyBillNo;

        /// <summary>
        /// ID
        /// </summary>
        public long ID
        {
            set { _id = value; }
            get { return _id; }
        }
        /// <summary>
        /// 单据编号
        /// </summary>
        public string BillNo
        {
            set { _billno = value; }
            get { return _billno; }
        }
        /// <summary>
        /// 是否暂估（0：暂估，1：非暂估）
        /// </summary>
        public int IsEstimated
        {
            // The flag is inverted relative to its name: 0 means estimated and 1 means not
            // estimated. The int default of 0 therefore marks a new bill as estimated until it is
            // set.
            set { _isestimated = value; }
            get { return _isestimated; }
        }
        /// <summary>
        /// 出入库日期
        /// </summary>
        public DateTime InOutOpdate
        {
            set { _inoutopdate = value; }
            get { return _inoutopdate; }
        }
        /// <summary>
        /// 业务标志-名
        /// </summary>
        public string BusinessFlagName
        {
            set { _businessFlagName = value; }
            get { return _businessFlagName; }
        }
        /// <summary>
        /// 业务标志-值
        /// </summary>
        public string BusinessFlag
        {
            set { _businessflag = value; }
            get { return _businessflag; }
        }
        /// <summary>
        /// 出入库人员ID
        /// </summary>
        public long InOutUserID
        {
            set { _inoutuserid = value; }
            get { return _inoutuserid; }
        }
        /// <summary>
        /// 出入库人员名称
        /// </summary>
        public string InOutUserName
        {
            set { _inOutUserName = value; }
            get { return _inOutUserName; }
        }
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark
        {
            set { _remark = value; }
            get { return _remark; }
        }
        /// <summary>
        /// 材料用途
        /// </summary>
        public string MaterialUsage
        {
            set { _materialusage = value; }
            get { return _materialusage; }
        }
        /// <summary>
        /// 材料用途名称
        /// </summary>
        public string MaterialUsageName
        {
            set { _materialUsageName = value; }
            get { return _materialUsageName; }
        }
        /// <summary>
        /// 领料部门ID
        /// </summary>
        public string DrawDepartmentID
        {
            set { _drawdepartmentid = value; }
            get { return _drawdepartmentid; }
        }
        /// <summary>
        /// 领料部门名称
        /// </summary>
        public string DrawDepartmentName
        {
            set { _drawDepartmentName = value; }
            get { return _drawDepartmentName; }
        }
        /// <summary>
        /// 领料人员ID
        /// </summary>
        public long DrawUserID
        {
            set { _drawuserid = value; }
            get { return _drawuserid; }
        }
        /// <summary>
        /// 领料人员名称
        /// </summary>
        public string DrawUserName
        {
            set { _drawUserName = value; }
            get { return _drawUserName; }
        }
        /// <summary>
        /// 是否确认
        /// </summary>
        public int IsCheck
        {
            // Unlike the goods-in bill, this class declares no code list for this field. It is a
            // plain int that defaults to 0.
            set { _ischeck = value; }
            get { return _ischeck; }
        }
        /// <summary>
        /// 成本归集部门ID
        /// </summary>
        public string CostDepartmentID
        {
            set { _costDepartmentID = value; }
            get { return _costDepartmentID; }
        }
        /// <summary>
        /// 成本归集部门名称
        /// </summary>
        public string CostDepartmentName
        {
            set { _costDepartmentName = value; }
            get { return _costDepartmentName; }
        }
        /// <summary>
        /// 仓库ID
        /// </summary>
        public int StoreHouseID
        {
            // This is an int, while StoreHouse.ID is a long. Copying a warehouse ID into this
            // field needs an explicit narrowing cast, and values above int.MaxValue would not fit.
            set { _storeHouseID = value; }
            get { return _storeHouseID; }
        }
        /// <summary>
        /// 仓库名称
        /// </summary>
        public string StoreHouseName
        {
            set { _storeHouseName = value; }
            get { return _storeHouseName; }
        }
        /// <summary>
        /// （零星领料单）领料申请单ID
        /// </summary>
        public string ApplyBillID
        {
            // This shares its backing field with MaterialApllyBillID, so the two properties always
            // return the same value.
            set { _applyBillID = value; }
            get { return _applyBillID; }
        }
        /// <summary>
        /// （零星领料单）领料申请单ID
        /// </summary>
        public string MaterialApllyBillID
        {
            // This property reads and writes the same backing field as ApplyBillID. Setting either
            // one changes both, and whichever is assigned last wins when both come from the same
            // source.
            set { _applyBillID = value; }
            get { return _applyBillID; }
        }
        /// <summary>
        /// 领料申请单号
        /// </summary>
        public string ApplyBillNo
        {
            set { _applyBillNo = value; }
            get { return _applyBillNo; }
        }
    }

    /// <summary>
    /// 出入库单筛选条件
    /// </summary>
    public class StoreBillCondition
    {
        /// <summary>
        /// 仓库ID
        /// </summary>
        private long _storeHouseID;
        /// <summary>
        /// 单号
        /// </summary>
        private string _billno;
        /// <summary>
        /// 每页数量
        /// </summary>
        private int _pageSize;
        /// <summary>
        /// 当前页索引
        /// </summary>
        private int _pageIndex;
        /// <summary>
        /// 起始日期
        /// </summary>
        private DateTime? _startDate;
        /// <summary>
        /// 结束日期
        /// </summary>
        private DateTime? _endDate;
        /// <summary>
        /// 材料列表ID
        /// </summary>
        private string _materialIDs;
        /// <summary>
        /// 业务标志Value
        /// </summary>
        private string _businessflag;
        /// <summary>
        /// 审核状态
        /// </summary>
        private string _checkType;
        /// <summary>
        /// 关键字
        /// </summary>
        private string _keyWord;
        /// <summary>
        /// 服务类型
        /// </summary>
        private long _serviceType;
        /// <summary>
        /// 服务ID（小区ID，合作社ID，房屋ID等）
        /// </summary>
        private long _serviceID;

        /// <summary>
        /// 关联的业务ID
        /// </summary>
        private string _businessID;

        /// <summary>
        /// 关联的业务主表名称
        /// </summary>
        private string _tableName;

        /// <summary>
        /// 仓库ID
        /// </summary>
        public long StoreHouseID
        {
            // This is a long here but an int on StoreHouseOutBill and StoreHouseInBill. Converting
            // between them needs care with large values.
            set { _storeHouseID = value; }
            get { return _storeHouseID; }
        }
        /// <summary>
        /// 单号
        /// </summary>
        public string BillNo
        {
            set { _billno = value; }
            get { return _billno; }
        }
        /// <summary>
        /// 每页数量
        /// </summary>
        public int PageSize
        {
            // This defaults to 0 if it is never set. Any paging arithmetic that divides by this
            // value or multiplies by it would then produce no rows or fail.
            set { _pageSize = value; }
            get { return _pageSize; }
        }
        /// <summary>
        /// 当前页索引
        /// </summary>
        public int PageIndex
        {
            // Whether the first page is 0 or 1 is not fixed by this class. The consumer of the
            // condition decides that.
            set { _pageIndex = value; }
            get { return _pageIndex; }
        }
        /// <summary>
        /// 起始日期
        /// </summary>
        public DateTime? StartDate
        {
            // This is nullable so that an absent bound can be told apart from a real date. Null
            // means the search has no lower limit, rather than meaning DateTime.MinValue.
            set { _startDate = value; }
            get { return _startDate; }
        }
        /// <summary>
        /// 结束日期
        /// </summary>
        public DateTime? EndDate
        {
            // Null means the search has no upper limit. When it is set, any time-of-day part is
            // kept as given.
            set { _endDate = value; }
            get { return _endDate; }
        }
        /// <summary>
        /// 材料列表ID
        /// </summary>
        public string MaterialIDs
        {
            // A single string that carries several material IDs. Its separator and format are
            // whatever the caller and consumer agree on.
            set { _materialIDs = value; }
            get { return _materialIDs; }
        }
        /// <summary>
        /// 业务标志Value
        /// </summary>
        public string BusinessFlag
        {
            set { _businessflag = value; }
            get { return _businessflag; }
        }
        /// <summary>
        /// 审核状态
        /// </summary>
        public string CheckType
        {
            // This is a string here, while the bill classes store their check status as an int.
            // The value has to be converted before it is compared with IsCheck.
            set { _checkType = value; }
            get { return _checkType; }
        }
        /// <summary>
        /// 关键字
        /// </summary>
        public string KeyWord
        {
            set { _keyWord = value; }
            get { return _keyWord; }
        }
        /// <summary>
        /// 关联的业务ID
        /// </summary>
        public string BusinessID
        {
            set { _businessID = value; }
            get { return _businessID; }
        }

        /// <summary>
        /// 关联的业务主表名称
        /// </summary>
        public string TableName
        {
            set { _tableName = value; }
            get { return _tableName; }
        }

        /// <summary>
        /// 服务ID（小区ID，合作社ID，房屋ID等）
        /// </summary>
        public long ServiceID
        {
            // A long default of 0 is indistinguishable from "no service selected".
            set { _serviceID = value; }
            get { return _serviceID; }
        }
        /// <summary>
        /// 服务类型
        /// </summary>
        public long ServiceType
        {
            set { _serviceType = value; }
            get { return _serviceType; }
        }
    }
}
