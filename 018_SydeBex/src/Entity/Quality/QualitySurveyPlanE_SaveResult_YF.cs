/*
 * Gathers, in one plain get/set object, the survey object and plan identifiers, a customer id,
 * name and mobile number, an optional house id and an answer string. Every property is a plain
 * pass-through to its field, with no validation or formatting. Nothing here parses AnswerInfo, so
 * its layout is decided entirely by the code that fills and reads it.
 */
namespace SydeBex.Entity.Quality
{
    public class QualitySurveyPlanE_SaveResult_YF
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
        /// HouseID is the only nullable field here. Null means no house was given, which stays
        /// distinct from 0, while the non-nullable long identifiers read 0 when unset.
        /// </summary>
        private long? houseID;

        public long? HouseID
        {
            get
            {
                return houseID;
            }
            set
            {
                houseID = value;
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

        /// <summary>
        /// SurveyCustomerID and SurveyCustomerName are stored independently, so nothing keeps the
        /// name matching the id.
        /// </summary>
        private long surveyCustomerID;

        public long SurveyCustomerID
        {
            get
            {
                return surveyCustomerID;
            }
            set
            {
                surveyCustomerID = value;
            }
        }

        private string surveyCustomerName;

        public string SurveyCustomerName
        {
            get
            {
                return surveyCustomerName;
            }
            set
            {
                surveyCustomerName = value;
            }
        }

        /// <summary>
        /// Stored as a string exactly as supplied, so leading zeros, spaces or a plus sign are kept
        /// and no number format is checked.
        /// </summary>
        private string mobilePhone;

        public string MobilePhone
        {
            get
            {
                return mobilePhone;
            }
            set
            {
                mobilePhone = value;
            }
        }

        /// <summary>
        /// AnswerInfo holds all answers as one string and is null until set.
        /// </summary>
        private string answerInfo;

        public string AnswerInfo
        {
            get
            {
                return answerInfo;
            }
            set
            {
                answerInfo = value;
            }
        }
    }
}
