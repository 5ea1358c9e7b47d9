/*
 * Holds one line of an arrival bill as a flat record: the bill it belongs to, the purchase and
 * purchase-request lines it traces back to, the material, and the quantity that arrived. Read
 * fills it from an ArrivalBillDetailEntity. It copies the bill links and the quantity directly,
 * and lifts the material's code, name, spec, unit and brand out of the entity's nested Material
 * object so callers have them without a second lookup. ArrivalBillE.Read builds one of these for
 * each stored detail line, so this shape sets what every line of an arrival bill carries.
 */
using WyglClass.StoreHouse.Model;

namespace SydeBex.Entity.StoreHouse
{
    /// <summary>
    /// 到货单（明细）
    /// </summary>
    public class ArrivalBillDetailE : COSystemLib.Base.NSEntityBase
    {
        #region 字段

        // 到货单明细ID
        long _ArrivalBillDetailID;
        // 到货单ID
        long _MaterialArrivalBillID;
        // 购买单ID
        long _MaterialBuyBillID;
        // 购买单明细ID
        long _MaterialBuyBillDetailID;
        // 申购单ID
        long _MaterialApplyBuyBillID;
        // 申购单明细ID
        long _MaterialApplyBuyBillDetailID;
        // 物料ID
        long _MaterialID;
        // 到货数量
        decimal _MaterialArrivalCount;
        // 物料编码
        string _MaterialCode;
        // 物料名称
        string _MaterialName;
        // 物料规格
        string _Spec;
        // 物料单位
        string _Unit;
        // 品牌
        string _Brand;

        #endregion

        /// <summary>
        /// 到货单明细ID
        /// </summary>
        public long ArrivalBillDetailID
        {
            get { return _ArrivalBillDetailID; }
            set { _ArrivalBillDetailID = value; }
        }

        /// <summary>
        /// 到货单ID
        /// </summary>
        public long MaterialArrivalBillID
        {
            get { return _MaterialArrivalBillID; }
            set { _MaterialArrivalBillID = value; }
        }

        /// <summary>
        /// 采购单ID
        /// </summary>
        public long MaterialBuyBillID
        {
            get { return _MaterialBuyBillID; }
            set { _MaterialBuyBillID = value; }
        }

        /// <summary>
        /// 采购单明细ID
        /// </summary>
        public long MaterialBuyBillDetailID
        {
            get { return _MaterialBuyBillDetailID; }
            set { _MaterialBuyBillDetailID = value; }
        }

        /// <summary>
        /// 申购单ID
        /// </summary>
        public long MaterialApplyBuyBillID
        {
            get { return _MaterialApplyBuyBillID; }
            set { _MaterialApplyBuyBillID = value; }
        }

        /// <summary>
        /// 申购单明细ID
        /// </summary>
        public long MaterialApplyBuyBillDetailID
        {
            get { return _MaterialApplyBuyBillDetailID; }
            set { _MaterialApplyBuyBillDetailID = value; }
        }

        /// <summary>
        /// 物料ID
        /// </summary>
        public long MaterialID
        {
            get { return _MaterialID; }
            set { _MaterialID = value; }
        }

        /// <summary>
        /// 物料到货数量
        /// </summary>
        public decimal MaterialArrivalCount
        {
            // Decimal, so a fractional quantity such as 2.5 keeps its exact value; the setter
            // stores any value, including zero or a negative one, without checks.
            get { return _MaterialArrivalCount; }
            set { _MaterialArrivalCount = value; }
        }

        /// <summary>
        /// 物料编码
        /// </summary>
        public string MaterialCode
        {
            get { return _MaterialCode; }
            set { _MaterialCode = value; }
        }

        /// <summary>
        /// 物料名称
        /// </summary>
        public string MaterialName
        {
            get { return _MaterialName; }
            set { _MaterialName = value; }
        }

        /// <summary>
        /// 规格
        /// </summary>
        public string Spec
        {
            get { return _Spec; }
            set { _Spec = value; }
        }

        /// <summary>
        /// 单位
        /// </summary>
        public string Unit
        {
            get { return _Unit; }
            set { _Unit = value; }
        }

        /// <summary>
        /// 品牌
        /// </summary>
        public string Brand
        {
            get { return _Brand; }
            set { _Brand = value; }
        }

        /// <summary>
        /// 读取
        /// </summary>
        public void Read(ArrivalBillDetailEntity from)
        {
            ArrivalBillDetailID = from.MaterialBuyBillDetailID;
            // This line and the other from.Material lines need the entity's Material to be set; if
            // it is null, the first access throws a NullReferenceException and this record is left
            // partly filled.
            Brand = from.Material.Brand;
            // CreateDateTime, CreateUserID, Remark, UpdateDateTime and UpdateUserID are not
            // declared in this class, so these assignments set members inherited from
            // NSEntityBase.
            CreateDateTime = from.CreateDateTime;
            CreateUserID = from.CreateUserID;
            MaterialApplyBuyBillDetailID = from.MaterialApplyBuyBillDetailID;
            MaterialApplyBuyBillID = from.MaterialApplyBuyBillID;
            MaterialArrivalBillID = from.MaterialArrivalBillID;
            MaterialArrivalCount = from.MaterialArrivalCount;
            MaterialBuyBillDetailID = from.MaterialBuyBillDetailID;
            MaterialBuyBillID = from.MaterialBuyBillID;
            MaterialCode = from.Material.MaterialCode;
            MaterialID = from.MaterialID;
            MaterialName = from.Material.MaterialName;
            Remark = from.Remark;
            Spec = from.Material.Spec;
            // The material's UnitName lands in Unit; it is the only material field copied under a
            // different name.
            Unit = from.Material.UnitName;
            UpdateDateTime = from.UpdateDateTime;
            UpdateUserID = from.UpdateUserID;
        }
    }
}
