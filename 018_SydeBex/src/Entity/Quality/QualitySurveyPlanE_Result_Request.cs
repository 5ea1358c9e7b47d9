namespace SydeBex.Entity.Quality
{
    /// <summary>
    /// 客户查勘业务获取查勘结果
    /// </summary>
    public class QualitySurveyPlanE_Result_Request
    {
        /// <summary>
        /// 查勘对象ID
        /// </summary>
        private long _SurveyObjectID;

        /// <summary>
        /// 查勘对象ID
        /// </summary>
        public long SurveyObjectID
        {
            // SurveyObjectID is a long and defaults to 0 when omitted. It has the same name and
            // type as the ID returned in QualitySurveyPlanE_SaveObject_Response.
            get { return _SurveyObjectID; }
            set { _SurveyObjectID = value; }
        }
    }
}
