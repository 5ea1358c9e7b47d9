namespace SydeBex.Entity.Quality
{
    /// <summary>
    /// 保存品质查勘结果
    /// </summary>
    public class QualitySurveyPlanE_SaveResult
    {
        /// <summary>
        /// 查勘对象ID
        /// </summary>
        public long SurveyObjectID { get; set; }

        /// <summary>
        /// 反馈信息
        /// </summary>
        public string AnswerInfo { get; set; }

        /// <summary>
        /// 查勘纬度
        /// </summary>
        public string SurveyLat { get; set; }

        /// <summary>
        /// 查勘经度
        /// </summary>
        public string SurveyLng { get; set; }

        /// <summary>
        /// 查勘地点
        /// </summary>
        public string SurveyLocation { get; set; }

    }
}
