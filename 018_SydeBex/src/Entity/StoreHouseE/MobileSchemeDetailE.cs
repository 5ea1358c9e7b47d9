/*
 * Holds one line of a check detail as plain get/set properties over private fields. The fields are
 * material identity and code, asset code, unit name, unit price and three decimal quantities. No
 * member computes anything: the quantities and the price start at 0 and are stored as given, so
 * any difference or value is worked out by the caller.
 */
namespace SydeBex.Entity.StoreHouseE
{
    /// <summary>
    /// 盘点详细 移动端
    /// </summary>
    public class MobileSchemeDetailE
    {
        /// <summary>
        /// MaterialID is a long here, while InStockMaterial and OutStockMaterial hold MaterialID as
        /// a string.
        /// </summary>
        private long _MaterialID;
        /// <summary>
        /// 物料ID
        /// </summary>
        public long MaterialID
        {
            get { return _MaterialID; }
            set { _MaterialID = value; }
        }
        private string _MaterialName;
        /// <summary>
        /// 物料名称
        /// </summary>
        public string MaterialName
        {
            get { return _MaterialName; }
            set { _MaterialName = value; }
        }
        private string _AssetCode;
        /// <summary>
        /// 资产编码
        /// </summary>
        public string AssetCode
        {
            get { return _AssetCode; }
            set { _AssetCode = value; }
        }
        /// <summary>
        /// Price is a decimal here, whereas InStockMaterial.Price is a string.
        /// </summary>
        private decimal _Price;
        /// <summary>
        /// 单价
        /// </summary>
        public decimal Price
        {
            get { return _Price; }
            set { _Price = value; }
        }
        /// <summary>
        /// AccountAmount, UseAmount and ActualAmount are independent. An account of 5 and an actual
        /// of 3 give a gap of 2 only if a caller subtracts them, since nothing here does.
        /// </summary>
        private decimal _AccountAmount;
        /// <summary>
        /// 账上数量
        /// </summary>
        public decimal AccountAmount
        {
            get { return _AccountAmount; }
            set { _AccountAmount = value; }
        }
        private decimal _UseAmount;
        /// <summary>
        /// 后台账上数量
        /// </summary>
        public decimal UseAmount
        {
            get { return _UseAmount; }
            set { _UseAmount = value; }
        }
        private decimal _ActualAmount;
        /// <summary>
        /// 实际数量
        /// </summary>
        public decimal ActualAmount
        {
            get { return _ActualAmount; }
            set { _ActualAmount = value; }
        }
        private string _MateialCode;
        /// <summary>
        /// 物料编码
        /// </summary>
        public string MateialCode
        {
            get { return _MateialCode; }
            set { _MateialCode = value; }
        }
        private string _UnitName;
        /// <summary>
        /// 单位名称
        /// </summary>
        public string UnitName
        {
            get { return _UnitName; }
            set { _UnitName = value; }
        }
    }
}
