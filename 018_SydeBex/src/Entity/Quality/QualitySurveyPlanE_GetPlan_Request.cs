namespace SydeBex.Entity.Quality
{
    /// <summary>
    /// 客户查勘业务获取查勘任务列表
    /// </summary>
    public class QualitySurveyPlanE_GetPlan_Request
    {
        /// <summary>
        /// 房源ID
        /// </summary>
        private long _HouseID;

        /// <summary>
        /// 房源ID
        /// </summary>
        public long HouseID
        {
            // HouseID is a non-nullable long, so an omitted value arrives as 0. In
            // QualitySurveyPlanE_GetPlan_YF_Request, HouseID is long? instead.
            get { return _HouseID; }
            set { _HouseID = value; }
        }
    }
}
