using System.Collections.Generic;

#region 材料购买申请
namespace SydeBex.Entity.StorageEntity
{
    /// <summary>
    /// 材料购买申请单
    /// </summary>
    public class MaterialStoreHouseBill_ApplyBuyE
    {
        /// <summary>
        /// ID
        /// </summary>
        public long ID { get; set; }
        /// <summary>
        /// 材料购买申请单ID（虚拟生成）
        /// </summary>
        public long MaterialApplyBuyBillID { get; set; }
        /// <summary>
        /// 单据号
        /// </summary>
        public string BillNo { get; set; }
        /// <summary>
        /// 出入库日期
        /// </summary>
        public string InOutOpDateStr { get; set; }
        /// <summary>
        /// 出入库人员ID
        /// </summary>
        public long InOutOpUserID { get; set; }
        /// <summary>
        /// 出入库人员名称
        /// </summary>
        public string InOutOpUserName { get; set; }
        /// <summary>
        /// 仓库ID
        /// </summary>
        public long StoreHouseID { get; set; }
        /// <summary>
        /// 仓库名称
        /// </summary>
        public string StoreHouseName { get; set; }
        /// <summary>
        /// 领料部门ID
        /// </summary>
        public long DepartmentID { get; set; }
        /// <summary>
        /// 领料部门名称
        /// </summary>
        public string DepartmentName { get; set; }
        /// <summary>
        /// 入库类型
        /// </summary>
        public string BillType { get; set; }
        /// <summary>
        /// 入库类型-名称
        /// </summary>
        public string BillTypeName { get; set; }
        /// <summary>
        /// 发票编号
        /// </summary>
        public string InVoiceNo { get; set; }
        /// <summary>
        /// This is null until it is assigned. Code that enumerates it must guard against null or
        /// initialize it first.
        /// </summary>
        public List<MaterialStoreHouseBill_ApplyBuyDetailE> List { get; set; }
    }

    /// <summary>
    /// 材料购买申请单明细
    /// </summary>
    public class StoreHouseBill_ApplyBuyDetailE
    {
        /// <summary>
        /// ID
        /// </summary>
        private long _id;
        /// <summary>
        /// 出入库单ID
        /// </summary>
        private long _storehousebillid;
        /// <summary>
        /// 材料购买申请单明细ID
        /// </summary>
        private long _materialapplybuydetailid;
        /// <summary>
        /// 单价
        /// </summary>
        private decimal _price;
        /// <summary>
        /// 出入库数量
        /// </summary>
        private decimal _amount;
        /// <summary>
        /// 余额
        /// </summary>
        private decimal _balance;
        /// <summary>
        /// ID
        /// </summary>
        public long ID
        {
            set { _id = value; }
            get { return _id; }
        }
        /// <summary>
        /// 出入库单ID
        /// </summary>
        public long StoreHouseBillID
        {
            // This links the detail line to its goods-in or goods-out bill by that bill's ID.
            set { _storehousebillid = value; }
            get { return _storehousebillid; }
        }
        /// <summary>
        /// 材料购买申请单明细ID
        /// </summary>
        public long MaterialApplyBuyDetailID
        {
            // This ties the received line back to the purchase-request detail it fulfils.
            set { _materialapplybuydetailid = value; }
            get { return _materialapplybuydetailid; }
        }
        /// <summary>
        /// 单价
        /// </summary>
        public decimal Price
        {
            set { _price = value; }
            get { return _price; }
        }
        /// <summary>
        /// 出入库数量
        /// </summary>
        public decimal Amount
        {
            set { _amount = value; }
            get { return _amount; }
        }
        /// <summary>
        /// 余额
        /// </summary>
        public decimal Balance
        {
            // Balance is stored on its own and is not computed from Price and Amount. Nothing in
            // this class keeps the three consistent.
            set { _balance = value; }
            get { return _balance; }
        }
    }

    /// <summary>
    /// 材料明细
    /// </summary>
    public class MaterialStoreHouseBill_ApplyBuyDetailE
    {
        /// <summary>
        /// 材料购买申请单明细ID
        /// </summary>
        public long MaterialApplyBuyDetailID { get; set; }
        /// <summary>
        /// 材料ID
        /// </summary>
        public long MaterialID { get; set; }
        /// <summary>
        /// 物料编号
        /// </summary>
        public string MaterialCode { get; set; }
        /// <summary>
        /// 物料名称
        /// </summary>
        public string MaterialName { get; set; }
        /// <summary>
        /// 品牌
        /// </summary>
        public string Brand { get; set; }
        /// <summary>
        /// 规格
        /// </summary>
        public string Spec { get; set; }
        /// <summary>
        /// 单位
        /// </summary>
        public string Unit { get; set; }
        /// <summary>
        /// 数量
        /// </summary>
        public decimal Amount { get; set; }
        /// <summary>
        /// 单价
        /// </summary>
        public decimal Price { get; set; }
        /// <summary>
        /// 余额
        /// </summary>
        public decimal Balance { get; set; }
        /// <summary>
        /// 税率ID
        /// </summary>
        public string TaxRate { get; set; }
        /// <summary>
        /// 税率名称
        /// </summary>
        public string TaxRateName { get; set; }
        /// <summary>
        /// 不含税单价
        /// </summary>
        public decimal NoTaxPrice { get; set; }
        /// <summary>
        /// 不含税金额
        /// </summary>
        public decimal NoTaxAmount { get; set; }
        /// <summary>
        /// 入库数量
        /// </summary>
        public decimal InAmount { get; set; }
        /// <summary>
        /// 可入库数量
        /// </summary>
        public decimal CanInAmount { get; set; }
    }
}
#endregion
