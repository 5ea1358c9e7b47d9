namespace WyglClass.StoreHouseNew.Entity
{
    /// <summary>
    /// 实体表：盘点方案结果
    /// </summary>
    public class SchemeResultE
    {
        /// <summary>
        /// 盘点方案ID
        /// </summary>
        public long CheckSchemeID { get; set; }
        /// <summary>
        /// 物料ID
        /// </summary>
        public string MaterialID { get; set; }
        /// <summary>
        /// 账面库存
        /// </summary>
        public decimal AccountAmount { get; set; }
        /// <summary>
        /// 实际库存
        /// </summary>
        public decimal ActualAmount { get; set; }
        /// <summary>
        /// 账面单价
        /// </summary>
        public decimal AccountPrice { get; set; }
        /// <summary>
        /// 账面金额
        /// </summary>
        public decimal AccountBalance { get; set; }
        /// <summary>
        /// 调整数量
        /// </summary>
        public decimal AdjustAmount { get; set; }
        /// <summary>
        /// 调整金额
        /// </summary>
        public decimal AdjustBalance { get; set; }
        /// <summary>
        /// 资产编码
        /// </summary>
        public string AssetCode { get; set; }
        /// <summary>
        /// 物料库房ID
        /// </summary>
        public long StoreHouseID { get; set; }

    }
}
