/*
 * Pairs two long identifiers, SurveyObjectID and SurveyPlanID, in a plain get/set object with no
 * validation. Both default to 0 when left unset, so a missing value reads the same as an explicit
 * 0.
 */
namespace SydeBex.Entity.Quality
{
    public class QualitySurveyPlanE_Result_YF_Request
    {
        /// <summary>
        /// 问卷人员ID
        /// </summary>
        private long surveyObjectID;

        /// <summary>
        /// 问卷人员ID
        /// </summary>
        public long SurveyObjectID
        {
            get
            {
                return surveyObjectID;
            }
            set
            {
                surveyObjectID = value;
            }
        }

        /// <summary>
        /// 问卷ID
        /// </summary>
        private long surveyPlanID;

        /// <summary>
        /// 问卷ID
        /// </summary>
        public long SurveyPlanID
        {
            get
            {
                return surveyPlanID;
            }
            set
            {
                surveyPlanID = value;
            }
        }
    }
}
