/*
 * Flattens one saved answer into a single row. PlanID, QuestionID and AnswerID mirror the IDs in
 * QuestionDetail and AnswerDetail, and JobSeekID matches JobSeek; all are longs starting at 0.
 */
namespace SydeBex.Entity.HR.HumanInfo
{
    public class SaveAnswerDetail
    {

        private long _planID;
        public long PlanID
        {
            get { return _planID; }
            set { _planID = value; }
        }

        private long _jobSeekID;
        public long JobSeekID
        {
            get { return _jobSeekID; }
            set { _jobSeekID = value; }
        }

        private long _questionID;
        public long QuestionID
        {
            get { return _questionID; }
            set { _questionID = value; }
        }

        private long _answerID;
        public long AnswerID
        {
            get { return _answerID; }
            set { _answerID = value; }
        }

        /// <summary>
        /// AnswerValue and AnswerString are separate strings with no link kept between them, and
        /// both start null.
        /// </summary>
        private string _answerValue;
        public string AnswerValue
        {
            get { return _answerValue; }
            set { _answerValue = value; }
        }

        private string _answerString;
        public string AnswerString
        {
            get { return _answerString; }
            set { _answerString = value; }
        }
    }
}
