/*
 * Records one answer given to a question: the question, the answering user, the business record,
 * the chosen answer option, and the answer's value and text form. It is a plain data holder with
 * no validation. QuestionEntity keeps a list of these as the recorded results for a question.
 */
using System;

namespace ServiceLib.Entity
{
    //问题答案实体类
    public class QuestionAnswerResultEntity : COSystemLib.Base.NSEntityBase
    {
        /// <summary>
        /// 问题ID
        /// </summary>
        private Int64 _questionID;
        public Int64 QuestionID
        {
            get { return _questionID; }
            set { _questionID = value; }
        }
        /// <summary>
        /// 回答的用户ID
        /// </summary>
        private Int64 _userID;
        public Int64 UserID
        {
            get { return _userID; }
            set { _userID = value; }
        }

        /// <summary>
        /// 业务ID
        /// </summary>
        private Int64 _businessID;
        public Int64 BusinessID
        {
            get { return _businessID; }
            set { _businessID = value; }
        }

        /// <summary>
        /// 问题答案ID
        /// </summary>
        private Int64 _answerID;
        public Int64 AnswerID
        {
            get { return _answerID; }
            set { _answerID = value; }
        }
        /// <summary>
        /// 问题答案值
        /// </summary>
        private string _answerValue;
        /// <summary>
        /// AnswerValue and AnswerString are both free strings, and nothing here keeps them
        /// consistent with AnswerID.
        /// </summary>
        public string AnswerValue
        {
            get { return _answerValue; }
            set { _answerValue = value; }
        }

        /// <summary>
        /// 问题答案文本值
        /// </summary>
        private string _answerString;
        public string AnswerString
        {
            get { return _answerString; }
            set { _answerString = value; }
        }

    }

}
