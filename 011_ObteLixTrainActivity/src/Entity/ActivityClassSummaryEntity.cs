namespace ObteLix.TrainActivity.Entity
{
    /// <summary>
    /// 班级统计信息
    /// </summary>
    public class ActivityClassSummaryEntity : COSystemLib.Base.NSEntityBase
    {

        #region 属性
        
        /// <summary>
        /// 所属活动期次
        /// </summary>
        public long ActivityID { get; set; }

        /// <summary>
        /// 班级地点
        /// </summary>
        public long SiteID { get; set; }

        /// <summary>
        /// 开课时段ID
        /// </summary>
        public int PeriodID { get; set; }

        /// <summary>
        /// 开课时段名称
        /// </summary>
        public string PeriodName { get; set; }

        /// <summary>
        /// 年龄分组
        /// </summary>
        public int AgeRange { get; set; }

        /// <summary>
        /// 年龄分组名称
        /// </summary>
        public string AgeRangeName { get; set; }

        /// <summary>
        /// 班级类型
        /// </summary>
        public int ClassType { get; set; }

        /// <summary>
        /// 班级类型名称
        /// </summary>
        public string ClassTypeName { get; set; }

        /// <summary>
        /// 开班人数
        /// </summary>
        public string ActualStu { get; set; }
        #endregion
    }

}
