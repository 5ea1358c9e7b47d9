namespace WyglClass.StoreHouseNew.Entity
{
    /// <summary>
    /// Client-supplied material record. Price is the only numeric field; quantities such as
    /// UnitConvertRate, flags such as ISDel and dates such as CreateDate are all strings, so
    /// callers must parse and validate them and should expect empty or null values rather than
    /// defaults.
    /// </summary>
    public class PartyAMaterialE
    {
        /// <summary>
        /// ID
        /// </summary>
        public long ID { get; set; }
        /// <summary>
        /// 物料编码
        /// </summary>
        public string SAPCode { get; set; }
        /// <summary>
        /// 物料号
        /// </summary>
        public string MaterialCode { get; set; }
        /// <summary>
        /// 物料类型
        /// </summary>
        public string MaterialType { get; set; }
        /// <summary>
        /// 物料类型名称
        /// </summary>
        public string MaterialTypeName { get; set; }
        /// <summary>
        /// 物料分类
        /// </summary>
        public string MaterialCatagory { get; set; }
        /// <summary>
        /// 品牌
        /// </summary>
        public string Brand { get; set; }
        /// <summary>
        /// 规格
        /// </summary>
        public string Spec { get; set; }
        /// <summary>
        /// 型号
        /// </summary>
        public string Model { get; set; }
        /// <summary>
        /// 色号
        /// </summary>
        public string ColorNo { get; set; }
        /// <summary>
        /// 单位
        /// </summary>
        public string Unit { get; set; }
        /// <summary>
        /// 单位换算率
        /// </summary>
        public string UnitConvertRate { get; set; }
        /// <summary>
        /// 供应商编号
        /// </summary>
        public string SupplierCode { get; set; }
        /// <summary>
        /// 供应商
        /// </summary>
        public string Supplier { get; set; }
        /// <summary>
        /// 供应商版本
        /// </summary>
        public string SupplierVersion { get; set; }
        /// <summary>
        /// 供货周期
        /// </summary>
        public string SupplyCycle { get; set; }
        /// <summary>
        /// 使用部位
        /// </summary>
        public string UsePlace { get; set; }
        /// <summary>
        /// 价格
        /// </summary>
        public decimal Price { get; set; }
        /// <summary>
        /// 物料名称
        /// </summary>
        public string MaterialName { get; set; }
        /// <summary>
        /// 物料ID
        /// </summary>
        public string MaterialID { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }
        /// <summary>
        /// 删除状态
        /// </summary>
        public string ISDel { get; set; }
        /// <summary>
        /// 创建人
        /// </summary>
        public string CreateUserID { get; set; }
        /// <summary>
        /// 创建时间
        /// </summary>
        public string CreateDate { get; set; }
        /// <summary>
        /// 修改人
        /// </summary>
        public string UpdateUserID { get; set; }
        /// <summary>
        /// 修改时间
        /// </summary>
        public string UpdateDate { get; set; }
    }
}
