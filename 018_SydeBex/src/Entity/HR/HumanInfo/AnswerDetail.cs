/*
 * Holds one answer option as a plain mutable record: QuestionID links it to the QuestionDetail
 * with the same ID, and lists of these sit in QuestionDetail.AnswerDetail.
 */
namespace SydeBex.Entity.HR.HumanInfo
{
    /// <summary>
    /// 问卷调查详情
    /// </summary>
    public class AnswerDetail
    {
        public AnswerDetail() { }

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

        private string _answerName;
        public string AnswerName
        {
            get { return _answerName; }
            set { _answerName = value; }
        }

        /// <summary>
        /// IsChecked is an int rather than a bool, and no range is enforced here; it starts at 0
        /// until set.
        /// </summary>
        private int _isChecked;
        public int IsChecked
        {
            get { return _isChecked; }
            set { _isChecked = value; }
        }

        private string _resultAnswerValue;
        public string ResultAnswerValue
        {
            get { return _resultAnswerValue; }
            set { _resultAnswerValue = value; }
        }
    }
}
