namespace WyglClass.StoreHouse.Model
{
    /// <summary>
    /// 物料盘点明细(SH_MaterialCheckScheme): one material of a stock-count plan detail (PlanDetailID), its
    /// book amount when the count began, the amount counted and the result (InventoryState: 2 盘亏, 3 盘盈,
    /// 4 盘实, 5 未盘).
    /// </summary>
    public class Sh_MaterialCheckScheme
    {
        public long ID { get; set; }
        public long PlanDetailID { get; set; }
        public long MaterialID { get; set; }
        public string MaterialCode { get; set; }
        public string MaterialName { get; set; }
        public long MaterialClassID { get; set; }
        public decimal AccountAmount { get; set; }
        public decimal ActualAmount { get; set; }
        public int InventoryResult { get; set; }
        public string Remark { get; set; }
        public long UpdateUserID { get; set; }
        /// <summary>
        /// 查询条件下的总条数
        /// </summary>
        public int TotalRecordCount { get; set; }
    }

    /// <summary>
    /// 物料盘点计划明细: a plan detail (InventoryPlanDetail) with its plan (InventoryPlan) and store house.
    /// </summary>
    public class MaterialInventoryPlanDetailEntity
    {
        public long ID { get; set; }
        public long PlanID { get; set; }
        public string PlanName { get; set; }
        public int InventoryType { get; set; }
        public int InventoryGrade { get; set; }
        public string PlanBeginDate { get; set; }
        public string PlanEndDate { get; set; }
        public int SchemeStatus { get; set; }
        public long StoreHouseID { get; set; }
        public string StoreHouseName { get; set; }
    }
}
