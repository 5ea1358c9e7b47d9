/*
 * Defines status and type codes as enums nested in the Enums class, reached as Enums.BusType,
 * Enums.CheckStatus and so on. Every member has an explicit value, so stored integers keep their
 * meaning if members are reordered. ToString returns the member's name text.
 */
namespace WyglClass.StoreHouseNew.Entity
{
    public class Enums
    {
        /// <summary>
        /// Values fall in blocks of hundreds from 9000 to 9703, and names are unique only within
        /// this enum: 年中盘点 here is 9701, while InventoryType.年中盘点 is 2.
        /// </summary>
        public enum BusType
        {
            资产购置 = 9000,
            购置入库 = 9001,
            赠品礼品入库 = 9101,
            盘盈入库 = 9102,
            自有资产入库 = 9103,
            跨系统调拨入库 = 9104,
            回收材料入库 = 9105,
            地产账购置入库 = 9106,
            客户服务类出库 = 9201,
            秩序维护类出库 = 9202,
            案场服务类出库 = 9203,
            采购经营类出库 = 9204,
            工程维护类出库 = 9205,
            人事行政类出库 = 9206,
            培训类出库 = 9207,
            借用出库 = 9208,
            盘亏出库 = 9209,
            维保修类 = 9210,
            会所经营类 = 9211,
            物业系统内调拨 = 9301,
            跨分区调拨出库 = 9302,
            跨分区调拨入库 = 9303,
            跨集团调拨出库 = 9304,
            资产报废 = 9401,
            资产归还 = 9501,
            资产报废处理 = 9601,
            年中盘点 = 9701,
            年度盘点 = 9702,
            资产赔偿 = 9703
        }
        /// <summary>
        /// Casting an int that has no member, such as 6, still succeeds; ToString then returns "6"
        /// and Enum.IsDefined returns false.
        /// </summary>
        public enum CheckStatus
        {
            未审核 = 0,
            已审核 = 1,
            审核中 = 2,
            已退回 = 3,
            已拒绝 = 4,
            已作废 = 5
        }
        public enum MaterialType
        {
            甲供 = 0,
            非甲供合同内 = 1,
            非甲供合同外 = 2
        }
        public enum InventoryMode
        {
            PC盘点 = 1,
            APP盘点 = 2
        }
        public enum InventoryMold
        {
            计划类盘点 = 1,
            临时性盘点 = 2,
            数据调整盘点 = 3
        }
        public enum InventoryState
        {
            差异数据 = 1,
            盘亏 = 2,
            盘盈 = 3,
            盘实 = 4,
            未盘 = 5
        }
        /// <summary>
        /// 已作废 is 6 here but 5 in CheckStatus, so the two status sets cannot share one stored
        /// value.
        /// </summary>
        public enum InventoryStatus
        {
            未开盘 = 0,
            已开盘 = 1,
            已结盘待提交 = 2,
            已提交 = 3,
            已审批 = 4,
            已撤回 = 5,
            已作废 = 6
        }
        public enum InventoryType
        {
            年度盘点 = 1,
            年中盘点 = 2,
            月度盘点 = 3,
            管理抽检盘点 = 4,
            工作交接盘点 = 5,
            数据盘点 = 6,
            季度盘点 = 7
        }

        //推送招采状态
        public enum PushBiddingPurchaseFlagName
        {
            无需推送 = 0,

            成功 = 1,

            失败 = 2
        }

        //开票类型：0-物业，1-地产
        public enum InvoiceTypeName
        {

            物业 = 0,

            地产 = 1
        }
        public enum AssetStatus
        {
            在用 = 1,
            闲置 = 2,
            报废中 = 3,
            报废待处理 = 4,
            调拨中 = 5,
            已报废 = 6,
            已遗失 = 7,
            数据盘亏 = 8,
            盘亏待处理 = 9,
            已赔偿 = 10,
            赔偿中 = 11
        }
    }
}
