using System;
using System.Collections.Generic;

#region 零星出库
namespace SydeBex.Entity.StorageEntity
{
    /// <summary>
    /// 零星物资出库表模型
    /// </summary>
    public class StoreHouseSLBill
    {
        /// <summary>
        /// This is null until it is assigned, because the auto-property has no initializer.
        /// </summary>
        public List<StoreHouseSLBillDetail> MaterialDetail { get; set; }
        /// <summary>
        /// ID
        /// </summary>
        private long _id;
        /// <summary>
        /// 单据编号
        /// </summary>
        private string _billno;
        /// <summary>
        /// 仓库ID
        /// </summary>
        private long _storehouseid;
        /// <summary>
        /// 仓库名称
        /// </summary>
        private string _storehousename;
        /// <summary>
        /// 领料ID
        /// </summary>
        private long _showOutBill;
        /// <summary>
        /// 关键字
        /// </summary>
        private string _keyWord;
        /// <summary>
        /// 出入日期
        /// </summary>
        private string _inoutopdate;
        /// <summary>
        /// 领料人ID
        /// </summary>
        private long _drawuserid;
        /// <summary>
        /// 领料人名称
        /// </summary>
        private string _drawuname;
        /// <summary>
        /// 审核人ID
        /// </summary>
        private long _checkuserid;
        /// <summary>
        /// 审核人名称
        /// </summary>
        private string _checkUserName;
        /// <summary>
        /// 审核日期
        /// </summary>
        private DateTime _checkDate;
        /// <summary>
        /// 备注
        /// </summary>
        private string _remark;
        /// <summary>
        /// 领料部门ID
        /// </summary>
        private string _drawdepartmentid;
        /// <summary>
        /// 领料部门名称
        /// </summary>
        private string _drawDepartmentName;
        /// <summary>
        /// 成本归集部门ID
        /// </summary>
        private string _costDepartmentID;
        /// <summary>
        /// 成本归集部门名称
        /// </summary>
        private string _costDepartmentName;
        /// <summary>
        /// 任务审核状态
        /// </summary>
        private string _taskCheckStatus;
        /// <summary>
        /// 是否确认
        /// </summary>
        private string _isCheck;
        /// <summary>
        /// 物料申请分类
        /// </summary>
        private long _materialApplyClassify;
        /// <summary>
        /// 物料申请分类名称
        /// </summary>
        private string _materialApplyClassifyName;
        /// <summary>
        /// 开始日期
        /// </summary>
        private string _beginDate;
        /// <summary>
        /// 结束日期
        /// </summary>
        private string _endDate;
        /// <summary>
        /// 总数量
        /// </summary>
        private long _totalMaterialNum;
        /// <summary>
        /// 总金额
        /// </summary>
        private long _totalBalance;
        /// <summary>
        /// 第一个材料名
        /// </summary>
        private string _fistMaterialName;
        /// <summary>
        /// 材料用途
        /// </summary>
        private string _usage;
        /// <summary>
        /// 领物业务ID
        /// </summary>
        private long _serviceID;
        /// <summary>
        /// 领物业务编号
        /// </summary>
        private string _serviceNo;
        /// <summary>
        /// 领物业务类型
        /// </summary>
        private long _serviceType;
        /// <summary>
        /// 物料ID组合
        /// </summary>
        private string _materialIDs;
        /// <summary>
        /// 小区发送人ID
        /// </summary>
        private string _sendUserID;
        /// <summary>
        /// 小区发送人名字
        /// </summary>
        private string _sendUserName;
        /// <summary>
        /// 每页的数量
        /// </summary>
        private int _pageSize;
        /// <summary>
        /// 当前页
        /// </summary>
        private int _pageIndex;
        /// <summary>
        /// 已审核总数
        /// </summary>
        private long _checkBtn = 0;
        /// <summary>
        /// 未审核总数
        /// </summary>
        private long _uncheckBtn = 0;
        /// <summary>
        /// 总单据数量（或总页数）
        /// </summary>
        private long _totalRecordCount = 0;

        /// <summary>
        /// ID
        /// </summary>
        public long ID
        {
            // This class mixes the bill's own fields with search criteria (KeyWord, BeginDate,
            // EndDate, paging) and result counters. One instance may therefore serve as both a
            // query and a result.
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
        /// 仓库ID
        /// </summary>
        public long StoreHouseID
        {
            set { _storehouseid = value; }
            get { return _storehouseid; }
        }
        /// <summary>
        /// 仓库名称
        /// </summary>
        public string StoreHouseName
        {
            set { _storehousename = value; }
            get { return _storehousename; }
        }
        /// <summary>
        /// 领料ID
        /// </summary>
        public long ShowOutBill
        {
            set { _showOutBill = value; }
            get { return _showOutBill; }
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
        /// 出入日期
        /// </summary>
        public string InOutOpdate
        {
            // The date is held as text, unlike the DateTime used on the in and out bills. Its
            // format is whatever the producer writes.
            set { _inoutopdate = value; }
            get { return _inoutopdate; }
        }
        /// <summary>
        /// 领料人ID
        /// </summary>
        public long DrawUserID
        {
            set { _drawuserid = value; }
            get { return _drawuserid; }
        }
        /// <summary>
        /// 领料人名称
        /// </summary>
        public string DrawUName
        {
            set { _drawuname = value; }
            get { return _drawuname; }
        }
        /// <summary>
        /// 审核人ID
        /// </summary>
        public long CheckUserID
        {
            set { _checkuserid = value; }
            get { return _checkuserid; }
        }
        /// <summary>
        /// 审核人名称
        /// </summary>
        public string CheckUserName
        {
            set { _checkUserName = value; }
            get { return _checkUserName; }
        }
        /// <summary>
        /// 审核日期
        /// </summary>
        public string CheckDate
        {
            // Parses the incoming text with Convert.ToDateTime, which uses the current culture. A
            // null string stores DateTime.MinValue, and text that cannot be parsed throws
            // FormatException.
            set { _checkDate = Convert.ToDateTime(value); }
            get
            {
                // Any stored value on or before the 1990-12-31 cutoff reads back as an empty
                // string, so an unset date (DateTime.MinValue) shows as blank. A value of exactly
                // midnight on the cutoff day also reads as blank, because the comparison is
                // strictly greater than.
                if (_checkDate > Convert.ToDateTime("1990-12-31"))
                {
                    // Only the date part is returned. A value set with a time of day, such as
                    // 14:30, loses the time when read back, so reading this property and assigning
                    // it again is lossy.
                    return _checkDate.ToString("yyyy-MM-dd");
                }
                else
                {
                    // Callers must treat an empty string as "no check date". The getter never
                    // returns null.
                    return "";
                }
            }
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
        /// 任务审核状态
        /// </summary>
        public string TaskCheckStatus
        {
            set { _taskCheckStatus = value; }
            get { return _taskCheckStatus; }
        }
        /// <summary>
        /// 是否确认
        /// </summary>
        public string IsCheck
        {
            // This is a string here, unlike the int IsCheck on the in and out bills.
            set { _isCheck = value; }
            get { return _isCheck; }
        }
        /// <summary>
        /// 物料申请分类
        /// </summary>
        public long MaterialApplyClassify
        {
            set { _materialApplyClassify = value; }
            get { return _materialApplyClassify; }
        }
        /// <summary>
        /// 物料申请分类名称
        /// </summary>
        public string MaterialApplyClassifyName
        {
            set { _materialApplyClassifyName = value; }
            get { return _materialApplyClassifyName; }
        }
        /// <summary>
        /// 开始日期
        /// </summary>
        public string BeginDate
        {
            // This is a search bound held as raw text. It is not parsed or validated here.
            set { _beginDate = value; }
            get { return _beginDate; }
        }
        /// <summary>
        /// 结束日期
        /// </summary>
        public string EndDate
        {
            set { _endDate = value; }
            get { return _endDate; }
        }
        /// <summary>
        /// 总数量
        /// </summary>
        public long TotalMaterialNum
        {
            // This is a long, while line-level Amount is decimal. Fractional quantities cannot be
            // represented in the total.
            set { _totalMaterialNum = value; }
            get { return _totalMaterialNum; }
        }
        /// <summary>
        /// 总金额
        /// </summary>
        public long TotalBalance
        {
            // This is a long, while line-level Price and Balance are decimal. Any fractional part
            // is lost if line totals are cast into it.
            set { _totalBalance = value; }
            get { return _totalBalance; }
        }
        /// <summary>
        /// 第一个材料名
        /// </summary>
        public string FistMaterialName
        {
            // Per the field name, this holds only the first material's name, for use as a list
            // summary.
            set { _fistMaterialName = value; }
            get { return _fistMaterialName; }
        }
        /// <summary>
        /// 材料用途
        /// </summary>
        public string Usage
        {
            set { _usage = value; }
            get { return _usage; }
        }
        /// <summary>
        /// 领物业务ID
        /// </summary>
        public long ServiceID
        {
            set { _serviceID = value; }
            get { return _serviceID; }
        }
        /// <summary>
        /// 领物业务编号
        /// </summary>
        public string ServiceNo
        {
            set { _serviceNo = value; }
            get { return _serviceNo; }
        }
        /// <summary>
        /// 领物业务类型
        /// </summary>
        public long ServiceType
        {
            set { _serviceType = value; }
            get { return _serviceType; }
        }
        /// <summary>
        /// 物料列表
        /// </summary>
        public string MaterialIDs
        {
            // A single string that carries several material IDs, in the format agreed by the
            // caller.
            set { _materialIDs = value; }
            get { return _materialIDs; }
        }
        /// <summary>
        /// 小区发送人ID
        /// </summary>
        public string SendUserID
        {
            set { _sendUserID = value; }
            get { return _sendUserID; }
        }
        /// <summary>
        /// 小区发送人名字
        /// </summary>
        public string SendUserName
        {
            set { _sendUserName = value; }
            get { return _sendUserName; }
        }
        /// <summary>
        /// 已审核总数
        /// </summary>
        public long CheckBtn
        {
            // This count is initialized explicitly to 0 and is set by whoever fills in the result.
            set { _checkBtn = value; }
            get { return _checkBtn; }
        }
        /// <summary>
        /// 未审核总数
        /// </summary>
        public long UnCheckBtn
        {
            set { _uncheckBtn = value; }
            get { return _uncheckBtn; }
        }
        /// <summary>
        /// 总单据数量（或总页数）
        /// </summary>
        public long TotalRecordCount
        {
            // Per its comment, this may hold either a record count or a page count. The filler of
            // the result decides which, so readers must know the source.
            set { _totalRecordCount = value; }
            get { return _totalRecordCount; }
        }
        /// <summary>
        /// 每页的数量
        /// </summary>
        public int PageSize
        {
            // This defaults to 0 when it is unset.
            set { _pageSize = value; }
            get { return _pageSize; }
        }
        /// <summary>
        /// 当前页
        /// </summary>
        public int PageIndex
        {
            set { _pageIndex = value; }
            get { return _pageIndex; }
        }
    }

    /// <summary>
    /// 零星物资出库明细表模型
    /// </summary>
    public class StoreHouseSLBillDetail
    {
        /// <summary>
        /// ID
        /// </summary>
        private long _id;
        /// <summary>
        /// 物料明细ID
        /// </summary>
        private long _materialid;
        /// <summary>
        /// 材料编码
        /// </summary>
        private string _materialcode;
        /// <summary>
        /// 材料名称
        /// </summary>
        private string _materialname;
        /// <summary>
        /// 数量
        /// </summary>
        private decimal _amount;
        /// <summary>
        /// 单价
        /// </summary>
        private decimal _price;
        /// <summary>
        /// 余额
        /// </summary>
        private decimal _balance;
        /// <summary>
        /// 已领取数量
        /// </summary>
        private decimal _getAmount;
        /// <summary>
        /// 来源明细ID（零星采购单明细ID）
        /// </summary>
        private string _fromDetialID;
        /// <summary>
        /// 单位
        /// </summary>
        private string _unit;
        /// <summary>
        /// 规格
        /// </summary>
        private string _spec;
        /// <summary>
        /// 品牌
        /// </summary>
        private string _brand;
        /// <summary>
        /// 备注
        /// </summary>
        private string _remark;
        /// <summary>
        /// 物料类型
        /// </summary>
        private string _materialClass;
        /// <summary>
        /// 仓库可出数量
        /// </summary>
        private decimal _stockLeftAmount;

        /// <summary>
        /// ID
        /// </summary>
        public long ID
        {
            set { _id = value; }
            get { return _id; }
        }
        /// <summary>
        /// 物料ID
        /// </summary>
        public long MaterialID
        {
            set { _materialid = value; }
            get { return _materialid; }
        }
        /// <summary>
        /// 材料编码
        /// </summary>
        public string MaterialCode
        {
            set { _materialcode = value; }
            get { return _materialcode; }
        }
        /// <summary>
        /// 材料名称
        /// </summary>
        public string MaterialName
        {
            set { _materialname = value; }
            get { return _materialname; }
        }
        /// <summary>
        /// 数量
        /// </summary>
        public decimal Amount
        {
            set { _amount = value; }
            get { return _amount; }
        }
        /// <summary>
        /// 单价
        /// </summary>
        public decimal Price
        {
            set { _price = value; }
            get { return _price; }
        }
        /// <summary>
        /// 余额
        /// </summary>
        public decimal Balance
        {
            // Balance is stored and is not derived from Amount and Price within this class.
            set { _balance = value; }
            get { return _balance; }
        }
        /// <summary>
        /// 已领取数量
        /// </summary>
        public decimal GetAmount
        {
            // This tracks the quantity already taken. It sits alongside Amount and is not checked
            // against it here.
            set { _getAmount = value; }
            get { return _getAmount; }
        }
        /// <summary>
        /// 来源明细ID（零星采购单明细ID）
        /// </summary>
        public string FromDetialID
        {
            // This is a string, while the other IDs in this class are long. Per its comment, it
            // refers to a line on a sporadic purchase bill.
            set { _fromDetialID = value; }
            get { return _fromDetialID; }
        }
        /// <summary>
        /// 单位
        /// </summary>
        public string Unit
        {
            set { _unit = value; }
            get { return _unit; }
        }
        /// <summary>
        /// 规格
        /// </summary>
        public string Spec
        {
            set { _spec = value; }
            get { return _spec; }
        }
        /// <summary>
        /// 品牌
        /// </summary>
        public string Brand
        {
            set { _brand = value; }
            get { return _brand; }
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
        /// 物料类型
        /// </summary>
        public string MaterialClass
        {
            set { _materialClass = value; }
            get { return _materialClass; }
        }
        /// <summary>
        /// 仓库可出数量
        /// </summary>
        public decimal StockLeftAmount
        {
            // This is the quantity the warehouse can still issue. Nothing here stops Amount from
            // exceeding it.
            set { _stockLeftAmount = value; }
            get { return _stockLeftAmount; }
        }
    }
}
#endregion
