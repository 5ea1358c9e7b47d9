using System;

namespace SydeBex.Entity.Quality
{
    /// <summary>
    /// Holds a rectification reason, an extended reason and a solution text, with their sort order
    /// and type codes. Every member is a plain get/set with no validation.
    /// </summary>
    public class QualitySpecialReasonAndSolutionE
    {
        /// <summary>
        /// 专项检查解决方案关联ID
        /// </summary>
        private Int32 _ID;

        /// <summary>
        /// 专项检查解决方案关联ID
        /// </summary>
        public Int32 ID
        {
            // ID is Int32 here, while the other IDs in this namespace are Int64. Values above
            // Int32.MaxValue (2,147,483,647) cannot be held.
            get { return _ID; }
            set { _ID = value; }
        }

        /// <summary>
        /// 整改原因
        /// </summary>
        private string _ReviseReason;

        /// <summary>
        /// 整改原因
        /// </summary>
        public string ReviseReason
        {
            // ReviseReason, Revise2ndReason and ReviseSolution are independent strings. Any of
            // them may be null, and nothing links them.
            get { return _ReviseReason; }
            set { _ReviseReason = value; }
        }

        /// <summary>
        /// 拓展原因
        /// </summary>
        private string _Revise2ndReason;

        /// <summary>
        /// 拓展原因
        /// </summary>
        public string Revise2ndReason
        {
            get { return _Revise2ndReason; }
            set { _Revise2ndReason = value; }
        }

        /// <summary>
        /// 解决方案
        /// </summary>
        private string _ReviseSolution;

        /// <summary>
        /// 解决方案
        /// </summary>
        public string ReviseSolution
        {
            get { return _ReviseSolution; }
            set { _ReviseSolution = value; }
        }

        /// <summary>
        /// 排序
        /// </summary>
        private Int32 _OrderID;

        /// <summary>
        /// 排序
        /// </summary>
        public Int32 OrderID
        {
            get { return _OrderID; }
            set { _OrderID = value; }
        }

        /// <summary>
        /// 原因类型
        /// </summary>
        private Int32 _ReasonType;

        /// <summary>
        /// 原因类型
        /// </summary>
        public Int32 ReasonType
        {
            // ReasonType and ChooseType are raw Int32 codes. Their meanings are not defined in
            // this class, and both default to 0.
            get { return _ReasonType; }
            set { _ReasonType = value; }
        }

        /// <summary>
        /// 选择类型
        /// </summary>
        private Int32 _ChooseType;

        /// <summary>
        /// 选择类型
        /// </summary>
        public Int32 ChooseType
        {
            get { return _ChooseType; }
            set { _ChooseType = value; }
        }

    }
}
