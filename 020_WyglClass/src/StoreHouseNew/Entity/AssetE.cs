/*
 * Extends MaterialE, so an asset carries every material field plus the stock-in detail key, asset
 * code and storage place added here, each a plain field-backed property.
 */
using WyglClass.StoreHouseNew.Entity;

namespace WyglClass.StoreHouseNew.Entity

{
    /// <summary>
    /// 资产信息
    /// </summary>
    public class AssetE : MaterialE
    {
        /// <summary>
        /// Long key, so it reads 0 when no detail row is linked.
        /// </summary>
        private long _rkdetailid;
        /// <summary>
        /// 入库单详细ID
        /// </summary>
        public long RKDetailId
        {
            get { return _rkdetailid; }
            set { _rkdetailid = value; }
        }

        private string _assetcode;
        /// <summary>
        /// 资产编号
        /// </summary>
        public string AssetCode
        {
            get { return _assetcode; }
            set { _assetcode = value; }
        }

        private string _useplace;
        /// <summary>
        /// 资产存放位置
        /// </summary>
        public string UsePlace
        {
            get { return _useplace; }
            set { _useplace = value; }
        }
    }
}
