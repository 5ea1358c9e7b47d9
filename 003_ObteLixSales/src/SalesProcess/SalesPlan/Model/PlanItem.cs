namespace ObteLix.Sales.SalesProcess.SalesPlan.Model
{
    /// <summary>
    /// 运营计划周计划月计划
    /// </summary>
    public class PlanItem
    {
        /// <summary>
        /// 名称
        /// </summary>
        public string name;
        /// <summary>
        /// 工作报告
        /// </summary>
        public string result;
        /// <summary>
        /// 文件ID
        /// </summary>
        public long fileid;
        /// <summary>
        /// 附件信息Json
        /// </summary>
        public string files;
        /// <summary>
        /// 1级验收时间
        /// </summary>
        public string finishDate1;
        /// <summary>
        /// 2级验收时间
        /// </summary>
        public string finishDate2;
        /// <summary>
        /// 完成情况验收权重
        /// </summary>
        public string weight;
    }
}
