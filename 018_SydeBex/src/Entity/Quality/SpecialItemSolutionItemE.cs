using System;

namespace SydeBex.Entity.Quality
{
    /// <summary>
    /// OA专项检查解决方案关联项
    /// </summary>
    public class SpecialItemSolutionItemE
    {
        /// <summary>
        /// 专项检查解决方案关联项ID
        /// </summary>
        private Int64 _ID;

        /// <summary>
        /// 专项检查解决方案关联项ID
        /// </summary>
        public Int64 ID
        {
            // Plain data record with no checks. An unset Int64 ID reads as 0, so "not assigned"
            // and an ID of 0 look the same.
            get { return _ID; }
            set { _ID = value; }
        }

        /// <summary>
        /// 专项检查解决方案
        /// </summary>
        private Int64 _SolutionID;

        /// <summary>
        /// 专项检查解决方案
        /// </summary>
        public Int64 SolutionID
        {
            // SolutionID and ItemID link this record to a solution and an inspection item. Nothing
            // here checks that either exists, and both default to 0.
            get { return _SolutionID; }
            set { _SolutionID = value; }
        }

        /// <summary>
        /// 检查项
        /// </summary>
        private Int64 _ItemID;

        /// <summary>
        /// 检查项
        /// </summary>
        public Int64 ItemID
        {
            get { return _ItemID; }
            set { _ItemID = value; }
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
            // OrderID defaults to 0, so records built without it all share the same sort position.
            get { return _OrderID; }
            set { _OrderID = value; }
        }


        /// <summary>
        /// 解决方案
        /// </summary>
        private string _SolutionName;

        /// <summary>
        /// 解决方案
        /// </summary>
        public string SolutionName
        {
            // SolutionName is held beside SolutionID, but nothing in this class keeps the two in
            // step.
            get { return _SolutionName; }
            set { _SolutionName = value; }
        }

        /// <summary>
        /// 计划表ID
        /// </summary>
        private Int64 _PlanID;

        /// <summary>
        /// 计划表ID
        /// </summary>
        public Int64 PlanID
        {
            // PlanID is a plain Int64 with no validation, so it is 0 when not set.
            get { return _PlanID; }
            set { _PlanID = value; }
        }


    }
}
