/*
 * Describes one question under an item identified by InvestID, with its display and input
 * settings, the answer options it offers and the answers already recorded. IsMainQuestion, IsGotta
 * and IsShow are ints, not bools, so any integer passes through unchecked. MinAnswerCount,
 * MaxInputLength and ValidateExpression are only stored here; nothing in this class applies them.
 * ServiceInvestEntity holds a list of these, giving the shape item, then questions, then options
 * and results.
 */
using System;
using System.Collections.Generic;

using COSystemLib.Base;

namespace ServiceLib.Entity
{
    //问题实体类
    public class QuestionEntity : NSEntityBase
    {
        /// <summary>
        /// 事项ID
        /// </summary>
        private Int64 _investID;
        public Int64 InvestID
        {
            get { return _investID; }
            set { _investID = value; }
        }
        /// <summary>
        /// 问题名称
        /// </summary>
        private string _questionName;
        public string QuestionName
        {
            get { return _questionName; }
            set { _questionName = value; }
        }
        /// <summary>
        /// 是否为顶级问题
        /// </summary>
        private int _isMainQuestion;
        public int IsMainQuestion
        {
            get { return _isMainQuestion; }
            set { _isMainQuestion = value; }
        }
        /// <summary>
        /// 问题类型
        /// </summary>
        private int _questionKind;
        public int QuestionKind
        {
            get { return _questionKind; }
            set { _questionKind = value; }
        }

        /// <summary>
        /// 是否必填
        /// </summary>
        private int _isGotta;
        public int IsGotta
        {
            get { return _isGotta; }
            set { _isGotta = value; }
        }

        /// <summary>
        /// 至少选择/查询的答案数量
        /// </summary>
        private int _minAnswerCount;
        public int MinAnswerCount
        {
            get { return _minAnswerCount; }
            set { _minAnswerCount = value; }
        }
        /// <summary>
        /// 最大输入长度
        /// </summary>
        private Int64 _maxInputLength;
        public Int64 MaxInputLength
        {
            get { return _maxInputLength; }
            set { _maxInputLength = value; }
        }

        /// <summary>
        /// 验证表达式
        /// </summary>
        private string _validateExpression;
        public string ValidateExpression
        {
            get { return _validateExpression; }
            set { _validateExpression = value; }
        }
        /// <summary>
        /// 是否显示
        /// </summary>
        private int _isShow;
        public int IsShow
        {
            get { return _isShow; }
            set { _isShow = value; }
        }

        /// <summary>
        /// 答案列表
        /// </summary>
        private List<QuestionAnswerEntity> _answer;
        /// <summary>
        /// Both lists start as null and are filled only when a caller assigns them, so an empty
        /// question may have null rather than empty lists.
        /// </summary>
        public List<QuestionAnswerEntity> Answer
        {
            get { return _answer; }
            set { _answer = value; }
        }
        /// <summary>
        /// 回答结果列表
        /// </summary>
        private List<QuestionAnswerResultEntity> _answerResult;
        public List<QuestionAnswerResultEntity> AnswerResult
        {
            get { return _answerResult; }
            set { _answerResult = value; }
        }

        /// <summary>
        /// 问题答案ID
        /// </summary>
        private Int64 _answerID;
        /// <summary>
        /// AnswerID and AnswerValue sit directly on the question as well as inside AnswerResult
        /// entries. A question can therefore carry a single chosen answer without a result list,
        /// and nothing keeps the two in step.
        /// </summary>
        public Int64 AnswerID
        {
            get { return _answerID; }
            set { _answerID = value; }
        }
        /// <summary>
        /// 问题答案值
        /// </summary>
        private string _answerValue;
        public string AnswerValue
        {
            get { return _answerValue; }
            set { _answerValue = value; }
        }

    }

}
