/*
 * Describes one question with its plan, item and group IDs and names, its kind, its answer limits
 * and the answer options under it. The options are an AnswerDetail list whose entries carry the
 * same QuestionID. Every member is a plain get/set pair with no checks, so numbers start at 0, and
 * the strings and the list start null.
 */
using System.Collections.Generic;

namespace SydeBex.Entity.HR.HumanInfo
{
    public class QuestionDetail
    {

        private long _planID;
        public long PlanID
        {
            get { return _planID; }
            set { _planID = value; }
        }


        private long _itemID;
        public long ItemID
        {
            get { return _itemID; }
            set { _itemID = value; }
        }

        private string _itemName;
        public string ItemName
        {
            get { return _itemName; }
            set { _itemName = value; }
        }


        private long _questionGroupID;
        public long QuestionGroupID
        {
            get { return _questionGroupID; }
            set { _questionGroupID = value; }
        }

        private string _questionGroupName;
        public string QuestionGroupName
        {
            get { return _questionGroupName; }
            set { _questionGroupName = value; }
        }

        private long _questionID;
        public long QuestionID
        {
            get { return _questionID; }
            set { _questionID = value; }
        }

        private string _questionName;
        public string QuestionName
        {
            get { return _questionName; }
            set { _questionName = value; }
        }

        private int _questionKind;
        public int QuestionKind
        {
            get { return _questionKind; }
            set { _questionKind = value; }
        }

        /// <summary>
        /// IsGotta is held as a long, unlike the int limits that follow.
        /// </summary>
        private long _isGotta;
        public long IsGotta
        {
            get { return _isGotta; }
            set { _isGotta = value; }
        }

        /// <summary>
        /// Nothing here keeps MinAnswerCount at or below MaxAnswerCount; any pair of ints is stored
        /// as given.
        /// </summary>
        private int _minAnswerCount;
        public int MinAnswerCount
        {
            get { return _minAnswerCount; }
            set { _minAnswerCount = value; }
        }

        private int _maxAnswerCount;
        public int MaxAnswerCount
        {
            get { return _maxAnswerCount; }
            set { _maxAnswerCount = value; }
        }

        private int _maxInputLength;
        public int MaxInputLength
        {
            get { return _maxInputLength; }
            set { _maxInputLength = value; }
        }

        /// <summary>
        /// Stays null until a list is assigned, and the getter returns that same list instance, so
        /// a caller that adds options changes this object.
        /// </summary>
        private List<AnswerDetail> _answerDetail;
        public List<AnswerDetail> AnswerDetail
        {
            get { return _answerDetail; }
            set { _answerDetail = value; }
        }
    }
}
