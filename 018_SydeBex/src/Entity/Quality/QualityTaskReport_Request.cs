namespace SydeBex.Entity.Quality
{
    /// <summary>
    /// 质量工单统计请求类
    /// </summary>
    public class QualityTaskReport_Request
    {
        #region 属性
        /// <summary>
        /// 隔月查询日期 YYYYMM 例如 201904
        /// </summary>
        public int ReportDate { get; set; }     
        /// <summary>
        /// 比率类型 1 地产计划完成率 2 维修计划完成率 3 维修完成率 4工单逾期率 5 工单及时率 6 客户满意度 7工单总量，注意：此处不再做区分，6和7整合为计算客户满意度(即满意数量/回访总数 )
        /// </summary>
        public int RateType { get; set; }       
        /// <summary>
        /// 计划编制部门ID
        /// </summary>
        public long DepartmentID { get; set; }       
        /// <summary>
        /// 统计层次 1 分公司 2 城市公司 3 项目
        /// </summary>
        public int Level { get; set; }       
        /// <summary>
        /// 小区ID
        /// </summary>
        public long PrecinctID { get; set; }
        #endregion
    }
}
