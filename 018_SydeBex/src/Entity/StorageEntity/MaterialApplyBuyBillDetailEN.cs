/*
 * Holds one material line as shown for a bill, adding code and name, the amounts already stored
 * and still allowed into storage, and notes. CanInAmount is stored as set, not worked out from
 * Mount and InAmount.
 */
namespace SydeBex.Entity.StorageEntity
{
    public class MaterialApplyBuyBillDetailEN
    {
        public long MaterialID { get; set; }  //物料ID


        public string MaterialCode { get; set; }  //物料编码


        public string MaterialName { get; set; }  //物料名称


        public decimal RefPrice { get; set; }  //参考价格


        public decimal Price { get; set; }  //单价

        public decimal Mount { get; set; }  //数量


        public decimal InAmount { get; set; }  //已入库数量


        public decimal CanInAmount { get; set; }  //可入库数量


        public decimal TotalPrice { get; set; }  //总价


        public string OverIntroduction { get; set; }  //超额说明


        public string Usage { get; set; }  //物料用途说明


        public string Remark { get; set; }  //说明
    }
}
