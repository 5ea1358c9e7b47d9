/*
 * Holds one stock material record as a plain data object, with each value in a private field
 * exposed through a get/set property that does no checking or conversion. AssetE derives from it,
 * so every field here is also part of an asset. Several values that look numeric or temporal, such
 * as the reference price and the creator, updater and date fields, are kept as strings, while
 * stock limits, order size and the unit ratio are decimals. Unset members keep the language
 * defaults: strings are null and numbers are 0.
 */
namespace WyglClass.StoreHouseNew.Entity
{
    /// <summary>
    /// 库存物资主表E
    /// </summary>
    public class MaterialE
    {
        private long _id;
        /// <summary>
        /// 物资ID
        /// </summary>
        public long ID
        {
            get { return _id; }
            set { _id = value; }
        }
        private string _materialcode;
        /// <summary>
        /// 物料编号
        /// </summary>
        public string MaterialCode
        {
            get { return _materialcode; }
            set { _materialcode = value; }
        }
        private string _materialname;
        /// <summary>
        /// 物料名称
        /// </summary>
        public string MaterialName
        {
            get { return _materialname; }
            set { _materialname = value; }
        }
        private long _materialclassid;
        /// <summary>
        /// 物资类型ID
        /// </summary>
        public long MaterialClassID
        {
            get { return _materialclassid; }
            set { _materialclassid = value; }
        }
        private string _spec;
        /// <summary>
        /// 	规格
        /// </summary>
        public string Spec
        {
            get { return _spec; }
            set { _spec = value; }
        }
        private string _unit;
        /// <summary>
        /// 单位
        /// </summary>
        public string Unit
        {
            get { return _unit; }
            set { _unit = value; }
        }
        /// <summary>
        /// Free-form string; no algorithm is looked up or applied here.
        /// </summary>
        private string _costarithmetic;
        /// <summary>
        /// 结算算法 （只在公司库使用，记录的是公司的结算算法）
        /// </summary>
        public string CostArithmetic
        {
            get { return _costarithmetic; }
            set { _costarithmetic = value; }
        }
        /// <summary>
        /// Kept as text, not a decimal, so any arithmetic needs the caller to parse it, and a null
        /// or non-numeric value reaches them unchanged.
        /// </summary>
        private string _refprice;
        /// <summary>
        /// 常用单价
        /// </summary>
        public string RefPrice
        {
            get { return _refprice; }
            set { _refprice = value; }
        }
        private string _createuserid;
        /// <summary>
        /// 创建人
        /// </summary>
        public string CreateUserID
        {
            get { return _createuserid; }
            set { _createuserid = value; }
        }
        /// <summary>
        /// Stored as a string rather than a DateTime, so the format is whatever the caller writes;
        /// no parsing happens here.
        /// </summary>
        private string _createdate;
        /// <summary>
        /// 创建时间
        /// </summary>
        public string CreateDate
        {
            get { return _createdate; }
            set { _createdate = value; }
        }
        private string _updateuserid;
        /// <summary>
        /// 修改人
        /// </summary>
        public string UpdateUserID
        {
            get { return _updateuserid; }
            set { _updateuserid = value; }
        }
        private string _updatedate;
        /// <summary>
        /// 修改时间
        /// </summary>
        public string UpdateDate
        {
            get { return _updatedate; }
            set { _updatedate = value; }
        }
        private string _remark;
        /// <summary>
        /// 描述
        /// </summary>
        public string Remark
        {
            get { return _remark; }
            set { _remark = value; }
        }        
        /// <summary>
        /// Nothing keeps AmountLow at or below AmountHigh, and both default to 0.
        /// </summary>
        private decimal _amountlow;
        /// <summary>
        /// 最低库存数量
        /// </summary>
        public decimal AmountLow
        {
            get { return _amountlow; }
            set { _amountlow = value; }
        }
        /// <summary>
        /// A new instance reads 0, which is not one of the three listed kinds, until set; the
        /// setter accepts any int.
        /// </summary>
        private int _materialtype;
        /// <summary>
        /// 物料种类FlagStorage(1:可维修备件 2：易耗品 3：资产)
        /// </summary>
        public int MaterialType
        {
            get { return _materialtype; }
            set { _materialtype = value; }
        }
        private string _materialbarcode;
        /// <summary>
        /// 条形编号
        /// </summary>
        public string MaterialBarCode
        {
            get { return _materialbarcode; }
            set { _materialbarcode = value; }
        }
        /// <summary>
        /// Reads 0 when no picture is linked, since long defaults to 0.
        /// </summary>
        private long _fileid;
        /// <summary>
        /// 物料图片ID
        /// </summary>
        public long FileID
        {
            get { return _fileid; }
            set { _fileid = value; }
        }
        private string _brand;
        /// <summary>
        /// 品牌
        /// </summary>
        public string Brand
        {
            get { return _brand; }
            set { _brand = value; }
        }
        private string _package;
        /// <summary>
        /// 大小包装规格
        /// </summary>
        public string Package
        {
            get { return _package; }
            set { _package = value; }
        }
        /// <summary>
        /// A decimal, so fractional quantities are representable; no minimum or sign is checked.
        /// </summary>
        private decimal _minorder;
        /// <summary>
        /// 最小定货量
        /// </summary>
        public decimal MinOrder
        {
            get { return _minorder; }
            set { _minorder = value; }
        }
        private decimal _amounthigh;
        /// <summary>
        /// 最高库存数量
        /// </summary>
        public decimal AmountHigh
        {
            get { return _amounthigh; }
            set { _amounthigh = value; }
        }
        /// <summary>
        /// Stores whatever int is set and defaults to 0, which the 0/1 convention above reads as
        /// not enabled; values other than 0 and 1 are not rejected.
        /// </summary>
        private int _isdisable;
        /// <summary>
        /// 是否启用零库存 0：不启用 1：启用
        /// </summary>
        public int IsDisable
        {
            get { return _isdisable; }
            set { _isdisable = value; }
        }
        /// <summary>
        /// The lower-case name is kept as it stands, and C# names are case-sensitive, so code that
        /// binds by name must use ischeck exactly.
        /// </summary>
        private int _ischeck;
        /// <summary>
        /// 是否存盘点
        /// </summary>
        public int ischeck
        {
            get { return _ischeck; }
            set { _ischeck = value; }
        }
        /// <summary>
        /// Holds JSON as a raw string even though the name ends in Id; the class never parses or
        /// validates it.
        /// </summary>
        private string _materialattributeid;
        /// <summary>
        /// 物料属性(Json格式，每个属性值以以LANSAVIA.StoreHouse.Data.MaterialAttributeDetailData格式传入)
        /// </summary>
        public string MaterialAttributeId
        {
            get { return _materialattributeid; }
            set { _materialattributeid = value; }
        }
        private string _model;
        /// <summary>
        /// 物资型号
        /// </summary>
        public string Model
        {
            get { return _model; }
            set { _model = value; }
        }

        /// <summary>
        /// NCCode, SAPCode, MaterialCode and MaterialBarCode are independent strings, and the class
        /// does not relate or check them against each other.
        /// </summary>
        private string _nccode;
        /// <summary>
        /// NC编码
        /// </summary>
        public string NCCode
        {
            get { return _nccode; }
            set { _nccode = value; }
        }

        private string _assistunit;
        /// <summary>
        /// 辅助单位(套|对|仓...)
        /// </summary>
        public string AssistUnit
        {
            get { return _assistunit; }
            set { _assistunit = value; }
        }

        /// <summary>
        /// Ratio between AssistUnit and Unit; a new instance reads 0, so a caller that divides by
        /// it must check it first.
        /// </summary>
        private decimal _assisttomain;
        /// <summary>
        /// 主辅单位换算比例
        /// </summary>
        public decimal AssistToMain
        {
            get { return _assisttomain; }
            set { _assisttomain = value; }
        }
        private string _sapcode;
        /// <summary>
        /// SAP系统物料编号
        /// </summary>
        public string SAPCode
        {
            get { return _sapcode; }
            set { _sapcode = value; }
        }
        private string _supplier;
        /// <summary>
        /// 供应商
        /// </summary>
        public string Supplier
        {
            get { return _supplier; }
            set { _supplier = value; }
        }
    }
}
