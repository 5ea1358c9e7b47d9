using System;
using System.Collections.Generic;

namespace SydeBex.Entity.Quality
{
    /// <summary>
    /// One question under a survey item and question group, with its answer limits and the list of
    /// possible or given answers.
    /// </summary>
    public class QualitySurveyPlanE_QuestionDetail
    {
        /// <summary>
        /// 品质巡查ID
        /// </summary>
        private Int64 _SurveyPlanID;

        /// <summary>
        /// 品质巡查ID
        /// </summary>
        public Int64 SurveyPlanID
        {
            get { return _SurveyPlanID; }
            set { _SurveyPlanID = value; }
        }

        /// <summary>
        /// 品质巡查检查项ID
        /// </summary>
        private Int64 _SurveyItemID;

        /// <summary>
        /// 品质巡查检查项ID
        /// </summary>
        public Int64 SurveyItemID
        {
            // SurveyItemID and QuestionGroupID group questions for display. Each defaults to 0
            // when not set.
            get { return _SurveyItemID; }
            set { _SurveyItemID = value; }
        }

        /// <summary>
        /// 品质巡查检查项名称
        /// </summary>
        private string _SurveyItemName;

        /// <summary>
        /// 品质巡查检查项名称
        /// </summary>
        public string SurveyItemName
        {
            get { return _SurveyItemName; }
            set { _SurveyItemName = value; }
        }

        /// <summary>
        /// 问题分类ID
        /// </summary>
        private Int64 _QuestionGroupID;

        /// <summary>
        /// 问题分类ID
        /// </summary>
        public Int64 QuestionGroupID
        {
            get { return _QuestionGroupID; }
            set { _QuestionGroupID = value; }
        }

        /// <summary>
        /// 问题分类名称
        /// </summary>
        private string _QuestionGroupName;

        /// <summary>
        /// 问题分类名称
        /// </summary>
        public string QuestionGroupName
        {
            get { return _QuestionGroupName; }
            set { _QuestionGroupName = value; }
        }

        /// <summary>
        /// 问题ID
        /// </summary>
        private Int64 _QuestionID;

        /// <summary>
        /// 问题ID
        /// </summary>
        public Int64 QuestionID
        {
            get { return _QuestionID; }
            set { _QuestionID = value; }
        }

        /// <summary>
        /// 问题名称
        /// </summary>
        private string _QuestionName;

        /// <summary>
        /// 问题名称
        /// </summary>
        public string QuestionName
        {
            get { return _QuestionName; }
            set { _QuestionName = value; }
        }

        /// <summary>
        /// 问题分类
        /// </summary>
        private Int32 _QuestionKind;

        /// <summary>
        /// 问题分类
        /// </summary>
        public Int32 QuestionKind
        {
            // QuestionKind is a raw Int32 code. The note on ResultAnswerValue reads answers
            // differently for choice and text questions.
            get { return _QuestionKind; }
            set { _QuestionKind = value; }
        }

        /// <summary>
        /// 是否必答
        /// </summary>
        private Int64 _IsGotta;

        /// <summary>
        /// 是否必答
        /// </summary>
        public Int64 IsGotta
        {
            // IsGotta holds a yes/no as Int64 rather than bool, and defaults to 0.
            get { return _IsGotta; }
            set { _IsGotta = value; }
        }


        /// <summary>
        /// 最小回答数量
        /// </summary>
        private Int32 _MinAnswerCount;
        /// <summary>
        /// 最小回答数量
        /// </summary>
        public Int32 MinAnswerCount
        {
            get { return _MinAnswerCount; }
            set { _MinAnswerCount = value; }
        }

        /// <summary>
        /// 最大回答数量
        /// </summary>
        private Int32 _MaxAnswerCount;
        /// <summary>
        /// 最大回答数量
        /// </summary>
        public Int32 MaxAnswerCount
        {
            // The min and max counts are not checked against each other, so nothing stops Min from
            // exceeding Max. For example, Min 1 and Max 3 would allow one to three chosen answers.
            get { return _MaxAnswerCount; }
            set { _MaxAnswerCount = value; }
        }


        /// <summary>
        /// 最大输入长度
        /// </summary>
        private Int32 _MaxInputLength;
        /// <summary>
        /// 最大输入长度
        /// </summary>
        public Int32 MaxInputLength
        {
            // MaxInputLength is not enforced by this class and is 0 when unset.
            get { return _MaxInputLength; }
            set { _MaxInputLength = value; }
        }

        /// <summary>
        /// 答案列表
        /// </summary>
        private List<QualitySurveyPlanE_AnswerDetail> _AnswerDetailList;

        /// <summary>
        /// 答案列表
        /// </summary>
        public List<QualitySurveyPlanE_AnswerDetail> AnswerDetailList
        {
            // The list is null until assigned, and this class does not create an empty one.
            get { return _AnswerDetailList; }
            set { _AnswerDetailList = value; }
        }
    }
}
