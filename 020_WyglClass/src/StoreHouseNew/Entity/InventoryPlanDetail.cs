namespace WyglClass.StoreHouseNew.Entity
{
    /// <summary>
    /// 盘点计划详情表
    /// </summary>
    public class InventoryPlanDetail
    {
        /// <summary>
        /// 盘点计划详情ID（主键）
        /// </summary>
        public long ID { get; set; }
        /// <summary>
        /// 计划ID
        /// </summary>
        public long PlanID { get; set; }
        /// <summary>
        /// 盘点组织
        /// </summary>
        public string DeptID { get; set; }
        /// <summary>
        /// 盘点库房ID
        /// </summary>
        public long StoreHouseID { get; set; }
        /// <summary>
        /// 物料分类名称
        /// </summary>
        public string MaterialClassNames { get; set; }
        /// <summary>
        /// 物料库管员姓名
        /// </summary>
        public string SHManageUserName { get; set; }
        /// <summary>
        /// 物料库管ID
        /// </summary>
        public string SHManageUserID { get; set; }
        /// <summary>
        /// 物料分类ID
        /// </summary>
        public string MaterialClassIds { get; set; }
        /// <summary>
        /// 方案ID
        /// </summary>
        public long SchemeID { get; set; }
    }
}
