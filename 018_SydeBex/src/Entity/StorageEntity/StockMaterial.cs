/*
 * Holds storage data for several views. StockMaterial describes one stocked material with price,
 * limits, quantity, batch and images. StockByMaterial and StorageHomePage carry aggregate figures.
 * The out/return bill types form a query object, a bill header with its detail list, the detail
 * row itself, and a minimal list row. Every property is a plain get/set over its own field, so all
 * totals, balances and button flags hold only what the caller assigns. Collection fields start as
 * null, and unset dates are DateTime.MinValue except on the nullable query bounds.
 */
using System;
using Obtelix.Model;
using System.Xml.Serialization;
using System.Collections.Generic;

namespace SydeBex.Entity.StorageEntity
{
    /// <summary>
    /// 仓储管理——物资——库存材料
    /// </summary>
    public class StockMaterial
    {
        /// <summary>
        /// Material key. Note that no storehouse ID is stored, only StoreHouseName further down.
        /// </summary>
        private long _id;
        public long ID
        {
            get { return _id; }
            set { _id = value; }
        }
        private String _materialcode;
        /// <summary>
        /// 编号
        /// </summary>
        public string MaterialCode
        {
            get { return _materialcode; }
            set { _materialcode = value; }
        }
        private String _materialname;
        /// <summary>
        /// 名称
        /// </summary>
        public string MaterialName
        {
            get { return _materialname; }
            set { _materialname = value; }
        }
        /// <summary>
        /// The category is given as a single path string, not as a category ID.
        /// </summary>
        private String _ancestorName;
        /// <summary>
        /// 分类
        /// </summary>        
        public string AncestorName
        {
            get { return _ancestorName; }
            set { _ancestorName = value; }
        }
        private String _spec;
        /// <summary>
        /// 规格
        /// </summary>
        public string Spec
        {
            get { return _spec; }
            set { _spec = value; }
        }
        private String _unit;
        /// <summary>
        /// 单位
        /// </summary>
        public string Unit
        {
            get { return _unit; }
            set { _unit = value; }
        }
        /// <summary>
        /// Price and Amount are decimals, so fractional quantities and prices can be held.
        /// </summary>
        private decimal _price;
        /// <summary>
        /// 价格
        /// </summary>
        public decimal Price
        {
            get { return _price; }
            set { _price = value; }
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
        /// The lower and upper stock limits are not enforced against Amount. An Amount of 5 with an
        /// AmountLow of 10 is stored as is.
        /// </summary>
        private decimal _amountlow;
        /// <summary>
        /// 库存数量下限
        /// </summary>
        public decimal AmountLow
        {
            get { return _amountlow; }
            set { _amountlow = value; }
        }
        /// <summary>
        /// Material type as a string code. Values outside the two listed are accepted.
        /// </summary>
        private string _materialtype;
        /// <summary>
        /// 材料类型
        /// 1：一般材料
        /// 2：特殊材料
        /// </summary>
        public string MaterialType
        {
            get { return _materialtype; }
            set { _materialtype = value; }
        }
        private string _materialbarcode;
        /// <summary>
        /// 材料条形码
        /// </summary>
        public string MaterialBarCode
        {
            get { return _materialbarcode; }
            set { _materialbarcode = value; }
        }
        /// <summary>
        /// The file reference is a long, while PicID is a string. They are separate fields and
        /// neither is derived from the other.
        /// </summary>
        private long _fileid;
        /// <summary>
        /// 文件ID
        /// </summary>
        public long FileID
        {
            get { return _fileid; }
            set { _fileid = value; }
        }
        /// <summary>
        /// Package size and minimum order are plain decimals. No quantity is rounded up to a
        /// multiple of either by this class.
        /// </summary>
        private decimal _package;
        /// <summary>
        /// 包装
        /// </summary>
        public decimal Package
        {
            get { return _package; }
            set { _package = value; }
        }
        private decimal _minorder;
        /// <summary>
        /// 最小订货量
        /// </summary>
        public decimal MinOrder
        {
            get { return _minorder; }
            set { _minorder = value; }
        }
        private decimal _amounthigh;
        /// <summary>
        /// 库存数量上限
        /// </summary>
        public decimal AmountHigh
        {
            get { return _amounthigh; }
            set { _amounthigh = value; }
        }
        /// <summary>
        /// Current stock quantity. Its setter is declared before the getter, which makes no
        /// difference to behavior.
        /// </summary>
        private decimal _Amount;
        /// <summary>
        /// 库存数量
        /// </summary>
        public decimal Amount
        {
            set { _Amount = value; }
            get { return _Amount; }
        }
        private string _StoreHouseName;
        /// <summary>
        /// 仓库名称
        /// </summary>
        public string StoreHouseName
        {
            get { return _StoreHouseName; }
            set { _StoreHouseName = value; }
        }
        /// <summary>
        /// CreateDate is backed by the field _Date. Searching for a _CreateDate field will not find
        /// it.
        /// </summary>
        private DateTime _Date;
        /// <summary>
        /// 日期
        /// </summary>
        public DateTime CreateDate
        {
            get { return _Date; }
            set { _Date = value; }
        }
        /// <summary>
        /// Batch identifier as free text.
        /// </summary>
        private string _BatchNo;
        /// <summary>
        ///  批次
        /// </summary>
        public string BatchNo
        {
            get { return _BatchNo; }
            set { _BatchNo = value; }
        }
        /// <summary>
        /// Not computed from Amount and Price here. With Amount 4 and Price 2.5, ComputedBalance
        /// stays 0 until a caller sets 10.
        /// </summary>
        private decimal _ComputedBalance;
        /// <summary>
        /// 计算余额
        /// </summary>
        public decimal ComputedBalance
        {
            get { return _ComputedBalance; }
            set { _ComputedBalance = value; }
        }
        /// <summary>
        /// Image identifier kept as a string, as distinct from the numeric FileID.
        /// </summary>
        private string _PicID;
        /// <summary>
        /// 图片ID
        /// </summary>
        public string PicID
        {
            get
            {
                return _PicID;
            }
            set
            {
                _PicID = value;
            }
        }
    }
    /// <summary>
    /// 材料统计
    /// </summary>
    public class StockByMaterial
    {
        /// <summary>
        /// Aggregate figures only. There is no material ID or name, so these objects have to be
        /// matched to a material by whoever builds or reads them.
        /// </summary>
        private decimal _refprice;
        /// <summary>
        /// 参考价格
        /// </summary>
        public decimal RefPrice
        {
            get
            {
                return _refprice;
            }
            set
            {
                _refprice = value;
            }
        }
        /// <summary>
        /// Lower and upper limits copied into the summary. They are not checked against any
        /// quantity here.
        /// </summary>
        private decimal _amountlow;
        /// <summary>
        /// 下线
        /// </summary>
        public decimal AmountLow
        {
            get
            {
                return _amountlow;
            }
            set
            {
                _amountlow = value;
            }
        }

        private decimal _amounthigh;
        /// <summary>
        /// 上线
        /// </summary>
        public decimal AmountHigh
        {
            get
            {
                return _amounthigh;
            }
            set
            {
                _amounthigh = value;
            }
        }
        /// <summary>
        /// Average in and out prices are stored as given. No averaging is done by this class.
        /// </summary>
        private decimal _inAveragePrice;
        /// <summary>
        /// 入库均价
        /// </summary>
        public decimal InAveragePrice
        {
            get
            {
                return _inAveragePrice;
            }
            set
            {
                _inAveragePrice = value;
            }
        }
        private decimal _outAveragePrice;
        /// <summary>
        /// 出库均价
        /// </summary>
        public decimal OutAveragePrice
        {
            get
            {
                return _outAveragePrice;
            }
            set
            {
                _outAveragePrice = value;
            }
        }
        /// <summary>
        /// Total value figure, set by the caller and not summed here.
        /// </summary>
        private decimal _totalBalance;
        /// <summary>
        /// 总金额
        /// </summary>
        public decimal TotalBalance
        {
            get
            {
                return _totalBalance;
            }
            set
            {
                _totalBalance = value;
            }
        }
    }
    /// <summary>
    /// 材料统计首页
    /// </summary>
    public class StorageHomePage
    {
        /// <summary>
        /// Dashboard totals. Every value is whatever the caller fills in, and none is calculated by
        /// this class.
        /// </summary>
        private decimal _total;
        /// <summary>
        /// 库存材料总数
        /// </summary>
        public decimal Total
        {
            get
            {
                return _total;
            }
            set
            {
                _total = value;
            }
        }
        private decimal _totalAmount;
        /// <summary>
        /// 库存材料总金额
        /// </summary>
        public decimal TotalAmount
        {
            get
            {
                return _totalAmount;
            }
            set
            {
                _totalAmount = value;
            }
        }
        /// <summary>
        /// The "today" counters are never reset by this object. Which day they cover depends
        /// entirely on the code that fills them.
        /// </summary>
        private decimal _todayInNum;
        /// <summary>
        /// 今日入库数量
        /// </summary>
        public decimal TodayInNum
        {
            get
            {
                return _todayInNum;
            }
            set
            {
                _todayInNum = value;
            }
        }
        private decimal _todayInAmount;
        /// <summary>
        /// 今日入库金额
        /// </summary>
        public decimal TodayInAmount
        {
            get
            {
                return _todayInAmount;
            }
            set
            {
                _todayInAmount = value;
            }
        }
        private decimal _todayOutNum;
        /// <summary>
        /// 今日出库数量
        /// </summary>
        public decimal TodayOutNum
        {
            get
            {
                return _todayOutNum;
            }
            set
            {
                _todayOutNum = value;
            }
        }
        private decimal _todayOutAmount;
        /// <summary>
        /// 今日出库金额
        /// </summary>
        public decimal TodayOutAmount
        {
            get
            {
                return _todayOutAmount;
            }
            set
            {
                _todayOutAmount = value;
            }
        }
        /// <summary>
        /// The two count fields are ints because they count materials, while the quantity and money
        /// totals above are decimals.
        /// </summary>
        private int _lessTotal;
        /// <summary>
        /// 库存不足的个数
        /// </summary>
        public int LessTotal
        {
            get
            {
                return _lessTotal;
            }
            set
            {
                _lessTotal = value;
            }
        }
        /// <summary>
        /// Count of materials over their upper limit, as assigned by the caller.
        /// </summary>
        private int _moreTatal;
        /// <summary>
        /// 库存过多的个数
        /// </summary>
        public int MoreTatal
        {
            get
            {
                return _moreTatal;
            }
            set
            {
                _moreTatal = value;
            }
        }
    }
    /// <summary>
    /// 物资——出库退库单 查询实体
    /// </summary>
    public class MaterialBillReturnedQueryE
    {
        /// <summary>
        /// Query parameters for out/return bills. Unset numeric filters read 0 and unset strings
        /// read null.
        /// </summary>
        private long _id;
        /// <summary>
        /// ID
        /// </summary>        
        public long ID
        {
            get { return _id; }
            set { _id = value; }
        }
        /// <summary>
        /// Filter on the source outbound bill by ID. The bill numbers below are separate strings.
        /// </summary>
        private long _storeHouseBillID;
        /// <summary>
        /// 出库单ID
        /// </summary>        
        public long StoreHouseBillID
        {
            get { return _storeHouseBillID; }
            set { _storeHouseBillID = value; }
        }
        private String _billNo;
        /// <summary>
        /// 出库退库单编号
        /// </summary>        
        public string BillNo
        {
            get { return _billNo; }
            set { _billNo = value; }
        }
        private String _returnBillNo;
        /// <summary>
        /// 出库单编号
        /// </summary>        
        public string ReturnBillNo
        {
            get { return _returnBillNo; }
            set { _returnBillNo = value; }
        }
        /// <summary>
        /// The person is filtered by numeric ID here, while MaterialBillReturnedE exposes only a
        /// name string.
        /// </summary>
        private long _returnUserID;
        /// <summary>
        /// 领料人ID
        /// </summary>        
        public long ReturnUserID
        {
            get { return _returnUserID; }
            set { _returnUserID = value; }
        }
        /// <summary>
        /// Both bounds are nullable, so an omitted bound stays null and is not confused with
        /// DateTime.MinValue. Nothing here checks that StartDate is not after EndDate.
        /// </summary>
        private DateTime? _startDate;
        /// <summary>
        /// 开始日期
        /// </summary>
        public DateTime? StartDate
        {
            get { return _startDate; }
            set { _startDate = value; }
        }
        private DateTime? _endDate;
        /// <summary>
        /// 结束日期
        /// </summary>
        public DateTime? EndDate
        {
            get { return _endDate; }
            set { _endDate = value; }
        }
        /// <summary>
        /// Posting filter as a string, while MaterialBillReturnedE.IsCheck is a long.
        /// </summary>
        private String _isCheck;
        /// <summary>
        /// 是否入账
        /// </summary>
        public string IsCheck
        {
            get { return _isCheck; }
            set { _isCheck = value; }
        }
        private long _storeHouseID;
        /// <summary>
        /// 仓库ID
        /// </summary>        
        public long StoreHouseID
        {
            get { return _storeHouseID; }
            set { _storeHouseID = value; }
        }
        /// <summary>
        /// Type filter as a string, so the "all" case can be expressed as an empty or null value.
        /// The entity's BillType, by contrast, is a long.
        /// </summary>
        private String _billType;
        /// <summary>
        /// 类型
        /// 1:出库
        /// 2:退库
        /// 空:全部
        /// </summary>        
        public string BillType
        {
            get { return _billType; }
            set { _billType = value; }
        }
        /// <summary>
        /// Paging values default to 0 and are not validated or clamped by this class.
        /// </summary>
        private Int32 _pageSize;
        public int PageSize
        {
            get { return _pageSize; }
            set { _pageSize = value; }
        }
        private Int32 _pageIndex;
        public int PageIndex
        {
            get { return _pageIndex; }
            set { _pageIndex = value; }
        }
    }
    /// <summary>
    /// 物资——出库退库单 实体
    /// </summary>
    public class MaterialBillReturnedE
    {
        /// <summary>
        /// Out/return bill header with optional detail rows and UI button flags.
        /// </summary>
        private long _id;
        /// <summary>
        /// ID
        /// </summary>        
        public long ID
        {
            get { return _id; }
            set { _id = value; }
        }
        private String _returnBillNo;
        /// <summary>
        /// 编号
        /// </summary>        
        public string ReturnBillNo
        {
            get { return _returnBillNo; }
            set { _returnBillNo = value; }
        }
        private String _billNo;
        /// <summary>
        /// 出库退库单编号
        /// </summary>        
        public string BillNo
        {
            get { return _billNo; }
            set { _billNo = value; }
        }
        /// <summary>
        /// Link to the source outbound bill and to the storehouse, both by numeric ID.
        /// </summary>
        private long _storeHouseBillID;
        /// <summary>
        /// 出库ID
        /// </summary>        
        public long StoreHouseBillID
        {
            get { return _storeHouseBillID; }
            set { _storeHouseBillID = value; }
        }
        private long _storeHouseID;
        /// <summary>
        /// 仓库ID
        /// </summary>        
        public long StoreHouseID
        {
            get { return _storeHouseID; }
            set { _storeHouseID = value; }
        }
        private String _storeHouseName;
        /// <summary>
        /// 仓库名称
        /// </summary>        
        public string StoreHouseName
        {
            get { return _storeHouseName; }
            set { _storeHouseName = value; }
        }
        private String _returnUserName;
        /// <summary>
        /// 领料人
        /// </summary>        
        public string ReturnUserName
        {
            get { return _returnUserName; }
            set { _returnUserName = value; }
        }
        /// <summary>
        /// Type as a long, with any value accepted. Compare it with the string filter in
        /// MaterialBillReturnedQueryE.
        /// </summary>
        private Int64 _billType;
        /// <summary>
        /// 类型
        ///  1:出库
        ///  2:退库
        /// </summary>        
        public long BillType
        {
            get { return _billType; }
            set { _billType = value; }
        }
        /// <summary>
        /// Non-nullable date, so an unset value reads DateTime.MinValue.
        /// </summary>
        private DateTime _returnDate;
        /// <summary>
        /// 出库退库日期
        /// </summary>        
        public DateTime ReturnDate
        {
            get { return _returnDate; }
            set { _returnDate = value; }
        }
        /// <summary>
        /// The posting state and the two button flags are independent fields. Setting IsCheck to 1
        /// leaves BtnCheck and BtnUnCheck at 0 until they are assigned too.
        /// </summary>
        private Int64 _isCheck;
        /// <summary>
        /// 是否入账
        ///  0：未入账
        ///  1：已入账
        /// </summary>        
        public long IsCheck
        {
            get { return _isCheck; }
            set { _isCheck = value; }
        }
        private String _remark;
        /// <summary>
        /// 备注
        /// </summary>        
        public string Remark
        {
            get { return _remark; }
            set { _remark = value; }
        }
        /// <summary>
        /// FirstMaterialName and DetailCount are summary strings supplied by the caller. They are
        /// not read from MaterialDetail, so they can disagree with the list.
        /// </summary>
        private String _firstMaterialName;
        /// <summary>
        /// 第一条材料名称
        /// </summary>        
        public string FirstMaterialName
        {
            get { return _firstMaterialName; }
            set { _firstMaterialName = value; }
        }
        private String _detailCount;
        /// <summary>
        /// 详细统计
        /// </summary>        
        public string DetailCount
        {
            get { return _detailCount; }
            set { _detailCount = value; }
        }
        /// <summary>
        /// Total as a long, holding whole numbers only. It is not summed from the detail balances
        /// here.
        /// </summary>
        private Int64 _totalBalance;
        /// <summary>
        /// 总金额
        /// </summary>        
        public long TotalBalance
        {
            get { return _totalBalance; }
            set { _totalBalance = value; }
        }
        private Int64 _btnCheck;
        /// <summary>
        /// 入账按钮
        ///  0：禁用
        ///  1：开启
        /// </summary>        
        public long BtnCheck
        {
            get { return _btnCheck; }
            set { _btnCheck = value; }
        }
        private Int64 _btnUnCheck;
        /// <summary>
        /// 反账按钮
        ///  0:禁用
        ///  1:开启
        /// </summary>        
        public long BtnUnCheck
        {
            get { return _btnUnCheck; }
            set { _btnUnCheck = value; }
        }
        /// <summary>
        /// The detail list is null until assigned. Code that adds rows to a fresh object must first
        /// assign a list, and the getter then returns that same instance.
        /// </summary>
        private List<MaterialBillReturnedDetailE> _materialdetails;
        /// <summary>
        /// 明细
        /// </summary>
        public List<MaterialBillReturnedDetailE> MaterialDetail
        {
            get { return _materialdetails; }
            set { _materialdetails = value; }
        }
    }
    /// <summary>
    /// 物资——出库退库单 实体
    /// </summary>
    public class MaterialBillReturnedDetailE
    {
        /// <summary>
        /// One material line of an out/return bill.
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
        /// <summary>
        /// Material and category details are copied in as strings, with no IDs to link them to
        /// their records.
        /// </summary>
        private String _materialCode;
        /// <summary>
        /// 材料编码
        /// </summary>        
        public string MaterialCode
        {
            get { return _materialCode; }
            set { _materialCode = value; }
        }
        private String _materialClassCode;
        /// <summary>
        /// 材料类别编码
        /// </summary>        
        public string MaterialClassCode
        {
            get { return _materialClassCode; }
            set { _materialClassCode = value; }
        }
        private String _materialClassName;
        /// <summary>
        /// 材料类别名称
        /// </summary>        
        public string MaterialClassName
        {
            get { return _materialClassName; }
            set { _materialClassName = value; }
        }
        private String _materialName;
        /// <summary>
        /// 材料名称
        /// </summary>        
        public string MaterialName
        {
            get { return _materialName; }
            set { _materialName = value; }
        }
        private String _spec;
        /// <summary>
        /// 材料规格
        /// </summary>        
        public string Spec
        {
            get { return _spec; }
            set { _spec = value; }
        }
        private String _brand;
        /// <summary>
        /// 品牌
        /// </summary>        
        public string Brand
        {
            get { return _brand; }
            set { _brand = value; }
        }
        private String _unitName;
        /// <summary>
        /// 单位名称
        /// </summary>        
        public string UnitName
        {
            get { return _unitName; }
            set { _unitName = value; }
        }
        /// <summary>
        /// Batch as free text, matching the string BatchNo on StockMaterial.
        /// </summary>
        private String _batchNo;
        /// <summary>
        /// 批次
        /// </summary>        
        public string BatchNo
        {
            get { return _batchNo; }
            set { _batchNo = value; }
        }
        /// <summary>
        /// Amount, Price and Balance are longs, so they carry whole numbers only. Balance is not
        /// computed here: with Amount 3 and Price 7, it stays 0 until someone sets 21.
        /// </summary>
        private Int64 _amount;
        /// <summary>
        /// 申请数量
        /// </summary>        
        public long Amount
        {
            get { return _amount; }
            set { _amount = value; }
        }
        private Int64 _price;
        /// <summary>
        /// 价格
        /// </summary>        
        public long Price
        {
            get { return _price; }
            set { _price = value; }
        }
        private Int64 _balance;
        /// <summary>
        /// 金额
        /// </summary>        
        public long Balance
        {
            get { return _balance; }
            set { _balance = value; }
        }
        /// <summary>
        /// The bill quantity and the returned quantity are stored side by side. Nothing checks that
        /// ReturnenfAmount does not exceed fAmount.
        /// </summary>
        private Int64 _fAmount;
        /// <summary>
        /// 单据数量
        /// </summary>        
        public long fAmount
        {
            get { return _fAmount; }
            set { _fAmount = value; }
        }
        private Int64 _returnenfAmount;
        /// <summary>
        /// 退库数量
        /// </summary>        
        public long ReturnenfAmount
        {
            get { return _returnenfAmount; }
            set { _returnenfAmount = value; }
        }
        /// <summary>
        /// Free-text remark for the line.
        /// </summary>
        private String _remark;
        /// <summary>
        /// 备注
        /// </summary>        
        public string Remark
        {
            get { return _remark; }
            set { _remark = value; }
        }      
    }
    /// <summary>
    /// 物资——出库退库单据统一查询实体
    /// </summary>
    public class MaterialBillList
    {
        /// <summary>
        /// Minimal row for a combined list of out/return bills, carrying just the key, number,
        /// department name and type.
        /// </summary>
        private long _id;
        /// <summary>
        /// ID
        /// </summary>        
        public long ID
        {
            get { return _id; }
            set { _id = value; }
        }
        private String _billNo;
        /// <summary>
        /// 单据编号
        /// </summary>        
        public string BillNo
        {
            get { return _billNo; }
            set { _billNo = value; }
        }
        private String _departmentName;
        /// <summary>
        /// 领用部门
        /// </summary>        
        public string DepartmentName
        {
            get { return _departmentName; }
            set { _departmentName = value; }
        }
        /// <summary>
        /// Bill type as a long. Its values are not defined in this class, and any long is accepted.
        /// </summary>
        private long _billType;
        /// <summary>
        /// 单据类型
        /// </summary>        
        public long BillType
        {
            get { return _billType; }
            set { _billType = value; }
        }
    }
}
