namespace SydeBex.Entity.Sales
{
    /// <summary>
    /// 枚举：线索分析类型
    /// </summary>
    public enum SalesClueAnalysisType
    {
        /// <summary>
        /// 按照意向等级统计
        /// </summary>
        IntentionLevel = 1,
        /// <summary>
        /// 首问答案分布
        /// </summary>
        FirstPattern = 2,
        /// <summary>
        /// 面积打分统计
        /// </summary>
        HouseArea = 3,
        /// <summary>
        /// 价格统计
        /// </summary>
        CanAcceptPrice = 4,
        /// <summary>
        /// 居住区域统计
        /// </summary>
        LiveRegionID = 5,
        /// <summary>
        /// 年龄统计
        /// </summary>
        CustomerAgeRange = 6,
        /// <summary>
        /// 婚姻状态统计
        /// </summary>
        CustomerState = 7
    }

}
