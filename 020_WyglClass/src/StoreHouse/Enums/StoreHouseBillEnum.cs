namespace WyglClass.StoreHouse.Enums
{
    /// <summary>
    /// Codes of the store-house bills.
    /// </summary>
    public class StoreHouseBillEnum
    {
        /// <summary>
        /// 入库类型 (inStoreHouseType of addBill): 0-采购入库，1-领料入库，2-验收入库，3-物资采购入库.
        /// </summary>
        public enum InStoreHouseType
        {
            buy = 0,
            PutStore = 1,
            arrival = 2,
            play = 3
        }
    }
}
