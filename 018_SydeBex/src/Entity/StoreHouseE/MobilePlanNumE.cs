/*
 * Holds three pairs of integer counts as plain get/set properties over private fields, each pair a
 * done count beside a total. All six start at 0. Nothing here derives one count from another or
 * keeps a done count at or below its total.
 */
namespace SydeBex.Entity.StoreHouseE
{
    /// <summary>
    /// 计划数量
    /// </summary>
    public class MobilePlanNumE
    {
        private int _InventoryAssetNum;
        /// <summary>
        /// 已盘资产数量
        /// </summary>
        public int InventoryAssetNum
        {
            get { return _InventoryAssetNum; }
            set { _InventoryAssetNum = value; }
        }
        /// <summary>
        /// A ratio built from these must guard against a zero total, which is also the value when
        /// the total was never set. For example, 3 done against an unset AllAssetNum would divide
        /// by 0.
        /// </summary>
        private int _AllAssetNum;
        /// <summary>
        /// 全部资产数量
        /// </summary>
        public int AllAssetNum
        {
            get { return _AllAssetNum; }
            set { _AllAssetNum = value; }
        }
        private int _InventoryMaterielNum;
        /// <summary>
        /// 已盘低耗数量
        /// </summary>
        public int InventoryMaterielNum
        {
            get { return _InventoryMaterielNum; }
            set { _InventoryMaterielNum = value; }
        }
        private int _AllMaterielNum;
        /// <summary>
        /// 全部低耗数量
        /// </summary>
        public int AllMaterielNum
        {
            get { return _AllMaterielNum; }
            set { _AllMaterielNum = value; }
        }
        /// <summary>
        /// 已盘物品数量
        /// </summary>
        private int _InventoryNum;
        /// <summary>
        /// InventoryNum and AllNum are not computed as sums of the asset and materiel counts. Each
        /// is set independently, so they can disagree with the other two pairs.
        /// </summary>
        public int InventoryNum
        {
            get { return _InventoryNum; }
            set { _InventoryNum = value; }
        }
        /// <summary>
        /// 全部物品数量
        /// </summary>
        private int _AllNum;
        public int AllNum
        {
            get { return _AllNum; }
            set { _AllNum = value; }
        }
    }
}
