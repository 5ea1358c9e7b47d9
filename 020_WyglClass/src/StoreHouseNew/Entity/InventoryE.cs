namespace WyglClass.StoreHouseNew.Entity
{
    /// <summary>
    /// 实体表：盘点计划
    /// </summary>
    public class InventoryE
    {
        /// <summary>
        /// ID（主键）
        /// </summary>
        public long ID { get; set; }
        /// <summary>
        /// 盘点计划名称
        /// </summary>
        public string PlanName { get; set; }
        /// <summary>
        /// 企业ID
        /// </summary>
        public string CompanyId { get; set; }
        /// <summary>
        /// 企业名称
        /// </summary>
        public string CompanyName { get; set; }
        /// <summary>
        /// 盘点计划开始时间
        /// </summary>
        public string PlanBeginDate { get; set; }
        /// <summary>
        /// 盘点类型
        /// </summary>
        public string InventoryType { get; set; }
        /// <summary>
        /// 盘点计划结束时间
        /// </summary>
        public string PlanEndDate { get; set; }
        /// <summary>
        /// 盘点库房ID
        /// </summary>
        public string HouseIds { get; set; }
        /// <summary>
        /// 盘点库房
        /// </summary>
        public string HouseNames { get; set; }
        /// <summary>
        /// 盘点物料类型
        /// </summary>
        public string MaterialType { get; set; }
        /// <summary>
        /// 审批状态
        /// </summary>
        public int CheckStatus { get; set; }
        /// <summary>
        /// 审核人
        /// </summary>
        public long CheckUserId { get; set; }
        /// <summary>
        /// 是否已删除
        /// </summary>
        public int IsDel { get; set; }
        /// <summary>
        /// 创建人
        /// </summary>
        public int CreateUserID { get; set; }
        /// <summary>
        /// 创建时间
        /// </summary>
        public string CreateDate { get; set; }
        /// <summary>
        /// 修改人
        /// </summary>
        public long UpdateUserID { set; get; }
        /// <summary>
        /// 修改时间
        /// </summary>
        public string UpdateDate { set; get; }
        /// <summary>
        /// 库房ID
        /// </summary>
        public string StoreHouseIds { get; set; }
        /// <summary>
        /// 库房名称
        /// </summary>
        public string StoreHouseNames { get; set; }
        /// <summary>
        /// 物料分类ID
        /// </summary>
        public string ClassIds { get; set; }
        /// <summary>
        /// 物料分类名称
        /// </summary>
        public string ClassNames { get; set; }
        /// <summary>
        /// 抽盘率
        /// </summary>
        public int SamplingRatio { get; set; }
        /// <summary>
        /// 贵重物品抽盘率
        /// </summary>
        public int SamplingRatioGD { get; set; }
        /// <summary>
        /// 大宗物品盘点率
        /// </summary>
        public int SamplingRatioDZ { get; set; }
        /// <summary>
        /// 小宗物料抽盘率
        /// </summary>
        public int SamplingRatioWL { get; set; }
        /// <summary>
        /// 初步盘点比例
        /// </summary>
        public int SamplingRatioCB { get; set; }
        /// <summary>
        /// 初步盘点模式
        /// </summary>
        public string InventoryMold { get; set; }
        /// <summary>
        /// 库房类型
        /// </summary>
        public string StoreHouseTypeId { get; set; }
    }
}
