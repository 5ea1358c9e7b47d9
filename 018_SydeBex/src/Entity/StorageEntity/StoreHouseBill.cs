/*
 * Shapes for stock-bill lines and bill summary rows. StoreHouseInBillDetail and
 * StoreHouseOutBillDetail each describe a single material line, and neither carries serialization
 * attributes. The first adds big-unit fields; the second adds cost-item and apply-bill links.
 * StoreHouseInBillList and StoreHouseOutBillList are DataContract row types in which every
 * property is a DataMember. Each row holds a bill's check state, date, business code and name,
 * handler, first material, totals and related bill references. Each property only reads or writes
 * its own field, so totals and names are whatever the filling code put there.
 */
using System;
using System.Runtime.Serialization;

namespace SydeBex.Entity.StorageEntity
{
    /// <summary>
    /// 单据明细E
    /// </summary>
    public class StoreHouseInBillDetail
    {
        private long _materialid;
        private string _materialcode;
        private string _materialname;
        /// <summary>
        /// Amount, Price and Balance are stored separately, and no setter recomputes Balance. With
        /// Amount 3 and Price 2.5, Balance stays at whatever was assigned (not 7.5) until it is
        /// set.
        /// </summary>
        private decimal _amount;
        private decimal _price;
        private decimal _balance;
        /// <summary>
        /// Batch number as text. It is null until set.
        /// </summary>
        private string _batchno;
        private string _unit;
        /// <summary>
        /// An int flag rather than a bool. Any integer is accepted.
        /// </summary>
        private int _isShowBigUnit;
        /// <summary>
        /// A whole-number ratio stored as long, so a fractional ratio such as 2.5 cannot be held
        /// here. Multiplying it by a decimal amount converts it to decimal implicitly.
        /// </summary>
        private long _unitExchangeRatio;
        /// <summary>
        /// BigUnit, BigAmount and BigPrice are independent of Unit, Amount and Price. Nothing here
        /// converts between them through UnitExchangeRatio, so the caller must set all six
        /// consistently.
        /// </summary>
        private string _bigunit;
        private decimal _bigamount;
        private decimal _bigprice;

        /// <summary>
        /// 物料ID
        /// </summary>
        public long MaterialID
        {
            get { return _materialid; }
            set { _materialid = value; }
        }
        /// <summary>
        /// 物料编码
        /// </summary>
        public string MaterialCode
        {
            get { return _materialcode; }
            set { _materialcode = value; }
        }
        /// <summary>
        /// 物料名称
        /// </summary>
        public string MaterialName
        {
            get { return _materialname; }
            set { _materialname = value; }
        }
        /// <summary>
        /// 物料数量
        /// </summary>
        public decimal Amount
        {
            get { return _amount; }
            set { _amount = value; }
        }
        /// <summary>
        /// 物料单价
        /// </summary>
        public decimal Price
        {
            get { return _price; }
            set { _price = value; }
        }
        /// <summary>
        /// 物料金额
        /// </summary>
        public decimal Balance
        {
            get { return _balance; }
            set { _balance = value; }
        }
        /// <summary>
        /// 批次号
        /// </summary>
        public string BatchNo
        {
            get { return _batchno; }
            set { _batchno = value; }
        }
        /// <summary>
        /// 计量单位
        /// </summary>
        public string Unit
        {
            get { return _unit; }
            set { _unit = value; }
        }
        /// <summary>
        /// 是否显示大单位
        /// </summary>
        public int IsShowBigUnit
        {
            get { return _isShowBigUnit; }
            set { _isShowBigUnit = value; }
        }
        /// <summary>
        /// 大单位换算比率 大单位=QTY*比率+备用
        /// </summary>
        public long UnitExchangeRatio
        {
            get { return _unitExchangeRatio; }
            set { _unitExchangeRatio = value; }
        }
        /// <summary>
        /// 大单位
        /// </summary>
        public string BigUnit
        {
            get { return _bigunit; }
            set { _bigunit = value; }
        }

        public decimal BigAmount
        {
            get { return _bigamount; }
            set { _bigamount = value; }
        }

        public decimal BigPrice
        {
            get { return _bigprice; }
            set { _bigprice = value; }
        }
    }

    /// <summary>
    /// 单据明细E
    /// </summary>
    public class StoreHouseOutBillDetail
    {
        private long _materialid;
        private string _materialcode;
        private string _materialname;
        private decimal _amount;
        private decimal _price;
        private decimal _balance;
        private string _batchno;
        private string _unit;
        /// <summary>
        /// The cost item ID and its name are held separately, so the name is not looked up from the
        /// ID.
        /// </summary>
        private long _costcheckitemid;
        private string _costCheckItemName;
        /// <summary>
        /// A string here, while StoreHouseBillDetailE.ApplyBillDetailID is a long, so copying
        /// between the two needs a conversion.
        /// </summary>
        private string _applyBillDetailID;
        /// <summary>
        /// Both apply counts are strings and must be parsed before any arithmetic. This class
        /// neither parses them nor compares them with Amount.
        /// </summary>
        private string _applyNum;
        private string _applyOutNum;

        /// <summary>
        /// 物料ID
        /// </summary>
        public long MaterialID
        {
            get { return _materialid; }
            set { _materialid = value; }
        }
        /// <summary>
        /// 物料编码
        /// </summary>
        public string MaterialCode
        {
            get { return _materialcode; }
            set { _materialcode = value; }
        }
        /// <summary>
        /// 物料名称
        /// </summary>
        public string MaterialName
        {
            get { return _materialname; }
            set { _materialname = value; }
        }
        /// <summary>
        /// 物料数量
        /// </summary>
        public decimal Amount
        {
            get { return _amount; }
            set { _amount = value; }
        }
        /// <summary>
        /// 物料单价
        /// </summary>
        public decimal Price
        {
            get { return _price; }
            set { _price = value; }
        }
        /// <summary>
        /// 物料金额
        /// </summary>
        public decimal Balance
        {
            get { return _balance; }
            set { _balance = value; }
        }
        /// <summary>
        /// 批次号
        /// </summary>
        public string BatchNo
        {
            get { return _batchno; }
            set { _batchno = value; }
        }
        /// <summary>
        /// 计量单位
        /// </summary>
        public string Unit
        {
            get { return _unit; }
            set { _unit = value; }
        }
        /// <summary>
        /// 成本核算项ID
        /// </summary>
        public long CostCheckItemID
        {
            get { return _costcheckitemid; }
            set { _costcheckitemid = value; }
        }

        /// <summary>
        /// 成本核算项名称
        /// </summary>
        public string CostCheckItemName
        {
            get { return _costCheckItemName; }
            set { _costCheckItemName = value; }
        }

        /// <summary>
        /// 物料申请单明细ID
        /// </summary>
        public string ApplyBillDetailID
        {
            get { return _applyBillDetailID; }
            set { _applyBillDetailID = value; }
        }
        public string ApplyNum
        {
            get { return _applyNum; }
            set { _applyNum = value; }
        }
        public string ApplyOutNum
        {
            get { return _applyOutNum; }
            set { _applyOutNum = value; }
        }
    }

    #region 入库单_列表页面
    /// <summary>
    /// 出入库单_列表页面
    /// </summary>
    [DataContract]
    public class StoreHouseInBillList
    {
        private long _id;
        private string _billno;
        /// <summary>
        /// Audit state as an int. Any integer is accepted.
        /// </summary>
        private int _isCheck;
        private DateTime _inoutopdate;
        /// <summary>
        /// BusinessFlagName and BusinessFlag are two separate strings, and nothing here derives one
        /// from the other. A row needs both filled to show code and name together.
        /// </summary>
        private string _businessFlagName;
        private string _businessflag;
        /// <summary>
        /// The handler's ID and name are stored independently, so one can be set while the other
        /// stays 0 or null.
        /// </summary>
        private long _inoutuserid;
        private string _inOutUserName;
        /// <summary>
        /// Holds the ID and name of a single material for the row, not the bill's full set of
        /// lines.
        /// </summary>
        private long _materialID;
        private string _fistMaterialName;
        /// <summary>
        /// The totals are not summed here. They read 0 unless the filling code assigns them.
        /// </summary>
        private decimal _totalBalance;
        private decimal _totalMaterialNum;
        /// <summary>
        /// The purchase bill ID is a string in this row, while
        /// StoreHouseBillE_Save.MaterialBuyBillID is a long, so copying between them needs a
        /// conversion.
        /// </summary>
        private string _materialBuyBillID;
        private string _materialBuyBillNo;
        /// <summary>
        /// Storehouse and supplier appear by name only. This row type has no storehouse or supplier
        /// ID.
        /// </summary>
        private string _storeHouseName;
        private string _purveyCompanyName;
        /// <summary>
        /// 出入库单ID
        /// </summary>
        [DataMember]
        public long ID
        {
            get { return _id; }
            set { _id = value; }
        }
        /// <summary>
        /// 出入库单单号
        /// </summary>
        [DataMember]
        public string BillNo
        {
            get { return _billno; }
            set { _billno = value; }
        }
        /// <summary>
        /// 是否已审核
        /// </summary>
        [DataMember]
        public int IsCheck
        {
            get { return _isCheck; }
            set { _isCheck = value; }
        }
        /// <summary>
        /// 出入库日期
        /// </summary>
        [DataMember]
        public DateTime InOutOpdate
        {
            get { return _inoutopdate; }
            set { _inoutopdate = value; }
        }
        /// <summary>
        /// 业务类别
        /// </summary>
        [DataMember]
        public string BusinessFlagName
        {
            get { return _businessFlagName; }
            set { _businessFlagName = value; }
        }
        [DataMember]
        public string BusinessFlag
        {
            get { return _businessflag; }
            set { _businessflag = value; }
        }
        /// <summary>
        /// 出入库人员
        /// </summary>
        [DataMember]
        public long InOutUserID
        {
            get { return _inoutuserid; }
            set { _inoutuserid = value; }
        }
        /// <summary>
        /// 出入库人员姓名
        /// </summary>
        [DataMember]
        public string InOutUserName
        {
            get { return _inOutUserName; }
            set { _inOutUserName = value; }
        }
        /// <summary>
        ///第一物料id
        /// </summary>
        [DataMember]
        public long MaterialID
        {
            get { return _materialID; }
            set { _materialID = value; }
        }
        /// <summary>
        ///第一物料名
        /// </summary>
        [DataMember]
        public string FistMaterialName
        {
            get { return _fistMaterialName; }
            set { _fistMaterialName = value; }
        }
        /// <summary>
        ///总金额
        /// </summary>
        [DataMember]
        public decimal TotalBalance
        {
            get { return _totalBalance; }
            set { _totalBalance = value; }
        }
        /// <summary>
        ///总数量
        /// </summary>
        [DataMember]
        public decimal TotalMaterialNum
        {
            get { return _totalMaterialNum; }
            set { _totalMaterialNum = value; }
        }
        /// <summary>
        ///物料采购单ID
        /// </summary>
        [DataMember]
        public string MaterialBuyBillID
        {
            get { return _materialBuyBillID; }
            set { _materialBuyBillID = value; }
        }
        /// <summary>
        ///物料采购单号
        /// </summary>
        [DataMember]
        public string MaterialBuyBillNo
        {
            get { return _materialBuyBillNo; }
            set { _materialBuyBillNo = value; }
        }
        /// <summary>
        ///仓库名称
        /// </summary>
        [DataMember]
        public string StoreHouseName
        {
            get { return _storeHouseName; }
            set { _storeHouseName = value; }
        }
        /// <summary>
        ///供应商名称
        /// </summary>
        [DataMember]
        public string PurveyCompanyName
        {
            get { return _purveyCompanyName; }
            set { _purveyCompanyName = value; }
        }
    }
    #endregion

    #region 出库单_列表页面
    /// <summary>
    /// 出库单_列表页面
    /// </summary>
    [DataContract]
    public class StoreHouseOutBillList
    {
        /// <summary>
        /// Repeats the leading members of StoreHouseInBillList but shares no base class with it, so
        /// a change to one type does not carry over to the other.
        /// </summary>
        private long _id;
        private string _billno;
        private int _isCheck;
        private DateTime _inoutopdate;
        private string _businessFlagName;
        private string _businessflag;
        private long _inoutuserid;
        private string _inOutUserName;
        private long _materialID;
        private string _fistMaterialName;
        /// <summary>
        /// A string here, while StoreHouseBillE and StoreHouseBillE_Save hold StoreHouseID as a
        /// long.
        /// </summary>
        private string _storeHouseID;
        private string _storeHouseName;
        private decimal _totalBalance;
        private decimal _totalMaterialNum;
        /// <summary>
        /// The drawing user's ID and name are separate, and neither is derived from the other.
        /// </summary>
        private long _drawuserid;
        private string _drawUserName;
        /// <summary>
        /// Held as a string, matching StoreHouseBillE_Save.MaterialApllyBillID but not the long IDs
        /// used elsewhere.
        /// </summary>
        private string _applyBillID;
        private string _applyBillNo;

        /// <summary>
        /// 出入库单ID
        /// </summary>
        [DataMember]
        public long ID
        {
            get { return _id; }
            set { _id = value; }
        }
        /// <summary>
        /// 出入库单单号
        /// </summary>
        [DataMember]
        public string BillNo
        {
            get { return _billno; }
            set { _billno = value; }
        }
        /// <summary>
        /// 是否已审核
        /// </summary>
        [DataMember]
        public int IsCheck
        {
            get { return _isCheck; }
            set { _isCheck = value; }
        }
        /// <summary>
        /// 出入库日期
        /// </summary>
        [DataMember]
        public DateTime InOutOpdate
        {
            get { return _inoutopdate; }
            set { _inoutopdate = value; }
        }
        /// <summary>
        /// 业务类别
        /// </summary>
        [DataMember]
        public string BusinessFlagName
        {
            get { return _businessFlagName; }
            set { _businessFlagName = value; }
        }
        [DataMember]
        public string BusinessFlag
        {
            get { return _businessflag; }
            set { _businessflag = value; }
        }
        /// <summary>
        /// 出入库人员
        /// </summary>
        [DataMember]
        public long InOutUserID
        {
            get { return _inoutuserid; }
            set { _inoutuserid = value; }
        }
        /// <summary>
        /// 出入库人员姓名
        /// </summary>
        [DataMember]
        public string InOutUserName
        {
            get { return _inOutUserName; }
            set { _inOutUserName = value; }
        }
        /// <summary>
        ///第一物料id
        /// </summary>
        [DataMember]
        public long MaterialID
        {
            get { return _materialID; }
            set { _materialID = value; }
        }
        /// <summary>
        ///第一物料名
        /// </summary>
        [DataMember]
        public string FistMaterialName
        {
            get { return _fistMaterialName; }
            set { _fistMaterialName = value; }
        }
        /// <summary>
        ///仓库ID
        /// </summary>
        [DataMember]
        public string StoreHouseID
        {
            get { return _storeHouseID; }
            set { _storeHouseID = value; }
        }
        /// <summary>
        ///仓库名称
        /// </summary>
        [DataMember]
        public string StoreHouseName
        {
            get { return _storeHouseName; }
            set { _storeHouseName = value; }
        }
        /// <summary>
        ///总金额
        /// </summary>
        [DataMember]
        public decimal TotalBalance
        {
            get { return _totalBalance; }
            set { _totalBalance = value; }
        }
        /// <summary>
        ///总数量
        /// </summary>
        [DataMember]
        public decimal TotalMaterialNum
        {
            get { return _totalMaterialNum; }
            set { _totalMaterialNum = value; }
        }
        /// <summary>
        ///领用人
        /// </summary>
        [DataMember]
        public long DrawUserID
        {
            get { return _drawuserid; }
            set { _drawuserid = value; }
        }
        /// <summary>
        ///领用人
        /// </summary>
        [DataMember]
        public string DrawUserName
        {
            get { return _drawUserName; }
            set { _drawUserName = value; }
        }
        /// <summary>
        ///物料申请单ID
        /// </summary>
        [DataMember]
        public string ApplyBillID
        {
            get { return _applyBillID; }
            set { _applyBillID = value; }
        }
        /// <summary>
        ///物料申请单号
        /// </summary>
        [DataMember]
        public string ApplyBillNo
        {
            get { return _applyBillNo; }
            set { _applyBillNo = value; }
        }
    } 
    #endregion
}
