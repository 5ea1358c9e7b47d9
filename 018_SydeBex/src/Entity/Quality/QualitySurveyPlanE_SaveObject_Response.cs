namespace SydeBex.Entity.Quality
{
    /// <summary>
    /// 保存品质查勘对象响应
    /// </summary>
    public class QualitySurveyPlanE_SaveObject_Response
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
            // SurveyObjectID of the saved object. It is 0 if the response is built without setting
            // it.
            get { return _SurveyObjectID; }
            set { _SurveyObjectID = value; }
        }
    }
}
