/*
 * Carries search and paging input for bills. IsCheck and InStoreHouseStatus are strings, and unset
 * PageSize and PageIndex read 0.
 */
namespace SydeBex.Entity.StorageEntity
{
    public class MaterialApplyBuyBillPost
    {
        public long ID { get; set; }  //物料申领/采购申请单ID

        public string BillNo { get; set; }  //单据编号


        public long StoreHouseID { get; set; }  //仓库ID

        public string IsCheck { get; set; }  //是否提交审核


        public string InStoreHouseStatus { get; set; }  //入库状态（0未入库，1已部分入库，2已全部入库）


        public int PageSize { get; set; }  //每页数据条数


        public int PageIndex { get; set; }  //页码
    }
}
