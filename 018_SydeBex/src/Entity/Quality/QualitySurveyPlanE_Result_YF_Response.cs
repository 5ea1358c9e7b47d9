/*
 * Carries a survey plan's scalar fields alongside a list of QualitySurveyPlanE_QuestionDetail
 * items, all exposed through plain properties with no checks. The list property stores and hands
 * back the same list reference it receives and makes no copy. Changes made through either the
 * caller's reference or QuestionDetailList are therefore seen by both.
 */
using System.Collections.Generic;

namespace SydeBex.Entity.Quality
{
    public class QualitySurveyPlanE_Result_YF_Response
    {
        private long surveyPlanID;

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

        private string surveyPlanCode;

        public string SurveyPlanCode
        {
            get
            {
                return surveyPlanCode;
            }
            set
            {
                surveyPlanCode = value;
            }
        }

        private string surveyPlanName;

        public string SurveyPlanName
        {
            get
            {
                return surveyPlanName;
            }
            set
            {
                surveyPlanName = value;
            }
        }

        /// <summary>
        /// SurveyPlanType is a bare int with no enforced range, so any integer, negative ones
        /// included, is stored and returned unchanged.
        /// </summary>
        private int surveyPlanType;

        public int SurveyPlanType
        {
            get
            {
                return surveyPlanType;
            }
            set
            {
                surveyPlanType = value;
            }
        }

        private string surveyPlanRemark;

        public string SurveyPlanRemark
        {
            get
            {
                return surveyPlanRemark;
            }
            set
            {
                surveyPlanRemark = value;
            }
        }

        /// <summary>
        /// Null until assigned, so callers reading QuestionDetailList must handle null as well as
        /// an empty list.
        /// </summary>
        private List<QualitySurveyPlanE_QuestionDetail> questionDetailList;

        public List<QualitySurveyPlanE_QuestionDetail> QuestionDetailList
        {
            get
            {
                return questionDetailList;
            }
            set
            {
                questionDetailList = value;
            }
        }
    }
}
