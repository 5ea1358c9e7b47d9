namespace ObteLix.Sales.SalesProcess.SalesPlan.Model
{
    /// <summary>
    /// 计划/结果
    /// </summary>
    public class PlanNextVisit
    {
        /// <summary>
        /// 日度接访计划 计划
        /// </summary>
        public string nextplan;
        /// <summary>
        /// 日度接访计划 实际
        /// </summary>
        public string nextresult;
    }
}
