/*
 * Holds one survey plan's fields as a plain data object. Each private field is read and written
 * only through its matching property, with no checks, conversion or side effects, so whatever a
 * caller assigns is returned unchanged. The plan's status, begin and end dates, survey date and
 * SurveyID are all kept as strings. Their format is therefore set by whoever fills the object, and
 * nothing here parses or compares them.
 */
namespace SydeBex.Entity.Quality
{
    public class QualitySurveyPlanE_GetPlan_YF_Response
    {
        /// <summary>
        /// Defaults to 0 until assigned, so a freshly constructed object cannot be told apart from
        /// one whose SurveyPlanID really is 0.
        /// </summary>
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
        /// Status is free text rather than a number or enum, so any string, including null or an
        /// empty string, is stored as given.
        /// </summary>
        private string surveyPlanStatus;

        public string SurveyPlanStatus
        {
            get
            {
                return surveyPlanStatus;
            }
            set
            {
                surveyPlanStatus = value;
            }
        }

        /// <summary>
        /// Begin and end dates are independent strings: nothing here checks that either is a valid
        /// date or that the end comes after the begin.
        /// </summary>
        private string surveyPlanBeginDate;

        public string SurveyPlanBeginDate
        {
            get
            {
                return surveyPlanBeginDate;
            }
            set
            {
                surveyPlanBeginDate = value;
            }
        }

        private string surveyPlanEndDate;

        public string SurveyPlanEndDate
        {
            get
            {
                return surveyPlanEndDate;
            }
            set
            {
                surveyPlanEndDate = value;
            }
        }

        /// <summary>
        /// 问卷ID
        /// </summary>
        private string surveyID;

        /// <summary>
        /// 问卷ID
        /// </summary>
        public string SurveyID
        {
            get
            {
                return surveyID;
            }
            set
            {
                surveyID = value;
            }
        }

        /// <summary>
        /// Like the other string fields, SurveyDate stays null until it is set.
        /// </summary>
        private string surveyDate;

        public string SurveyDate
        {
            get
            {
                return surveyDate;
            }
            set
            {
                surveyDate = value;
            }
        }
    }
}
