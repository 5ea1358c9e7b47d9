namespace SydeBex.Entity.Quality
{
    /// <summary>
    /// 获取查勘计划请求
    /// </summary>
    public class QualitySurveyPlanE_GetPlan_YF_Request
    {
        /// <summary>
        /// 客户ID
        /// </summary>
        private long _SurveyCustomerID;

        /// <summary>
        /// 客户ID
        /// </summary>
        public long SurveyCustomerID
        {
            // SurveyCustomerID is non-nullable, so an omitted value arrives as 0.
            get { return _SurveyCustomerID; }
            set { _SurveyCustomerID = value; }
        }

        /// <summary>
        /// 房源ID
        /// </summary>
        private long? _HouseID;

        /// <summary>
        /// 房源ID
        /// </summary>
        public long? HouseID
        {
            // HouseID is long? here, so "not given" is null and distinct from 0. The plain GetPlan
            // request uses a non-nullable long.
            get { return _HouseID; }
            set { _HouseID = value; }
        }
    }
}
