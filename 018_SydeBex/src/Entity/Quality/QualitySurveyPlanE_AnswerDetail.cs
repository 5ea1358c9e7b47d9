using System;

namespace SydeBex.Entity.Quality
{
    /// <summary>
    /// 询问答案
    /// </summary>
    public class QualitySurveyPlanE_AnswerDetail
    {
        /// <summary>
        /// 问题ID
        /// </summary>
        private Int64 _QuestionID;

        /// <summary>
        /// 问题ID
        /// </summary>
        public Int64 QuestionID
        {
            // QuestionID repeats the owning question's ID, but nothing here keeps the two equal.
            get { return _QuestionID; }
            set { _QuestionID = value; }
        }

        /// <summary>
        /// 答案ID
        /// </summary>
        private Int64 _AnswerID;

        /// <summary>
        /// 答案ID
        /// </summary>
        public Int64 AnswerID
        {
            get { return _AnswerID; }
            set { _AnswerID = value; }
        }

        /// <summary>
        /// 答案名称
        /// </summary>
        private string _AnswerName;

        /// <summary>
        /// 答案名称
        /// </summary>
        public string AnswerName
        {
            get { return _AnswerName; }
            set { _AnswerName = value; }
        }

        /// <summary>
        /// 是否选中
        /// </summary>
        private Int32 _IsChecked;

        /// <summary>
        /// 是否选中
        /// </summary>
        public Int32 IsChecked
        {
            // IsChecked is an Int32 flag, not a bool, and defaults to 0.
            get { return _IsChecked; }
            set { _IsChecked = value; }
        }

        /// <summary>
        /// 保存时传入的答案内容（问题类型为单选或多选时为AnswerID，文本框时是文本，多选时用，分隔）
        /// </summary>
        private string _ResultAnswerValue;

        /// <summary>
        /// 保存时传入的答案内容（问题类型为单选或多选时为AnswerID，文本框时是文本，多选时用，分隔）
        /// </summary>
        public string ResultAnswerValue
        {
            // For a multi-choice answer this holds several AnswerIDs in one string, joined as the
            // note above describes. For example, two choices with IDs 12 and 15 give one joined
            // value.
            get { return _ResultAnswerValue; }
            set { _ResultAnswerValue = value; }
        }
    }
}
