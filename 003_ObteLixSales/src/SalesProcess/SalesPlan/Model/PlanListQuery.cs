namespace ObteLix.Sales.SalesProcess.SalesPlan.Model
{
    /// <summary>
    /// 计划列表查询条件
    /// </summary>
    public class PlanListQuery
    {
        /// <summary>
        /// 查询类型
        /// </summary>
        public PlanType type { get; set; }
        /// <summary>
        /// 用户编号
        /// </summary>
        public long userid { get; set; }
        /// <summary>
        /// 项目编号
        /// </summary>
        public long precinctID { get; set; }
        /// <summary>
        /// 开始日期
        /// </summary>
        public string beginDate { get; set; }
        /// <summary>
        /// 结束日期
        /// </summary>
        public string endDate { get; set; }
        /// <summary>
        /// 计划状态
        /// </summary>
        public string sta { get; set; }
        /// <summary>
        /// 组织架构ID
        /// </summary>
        public string groupid { get; set; }
        /// <summary>
        /// 跳过按月获取时是否未填报过
        /// </summary>
        public bool unDo { get; set; }
        /// <summary>
        /// 仅待我审查询
        /// </summary>
        public bool isAudit { get; set; }
    }
}
