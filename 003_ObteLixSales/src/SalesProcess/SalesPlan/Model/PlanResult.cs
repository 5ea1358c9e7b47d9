namespace ObteLix.Sales.SalesProcess.SalesPlan.Model
{
    /// <summary>
    /// 计划/结果
    /// </summary>
    public class PlanResult
    {
        /// <summary>
        /// 计划
        /// </summary>
        public string plan;
        /// <summary>
        /// 结果
        /// </summary>
        public string result;
        /// <summary>
        /// 文件ID
        /// </summary>
        public long fileid;
        /// <summary>
        /// json数据
        /// </summary>
        public string files;
    }
}
