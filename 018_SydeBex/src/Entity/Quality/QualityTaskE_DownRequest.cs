/*
 * Bundles the paging and filter inputs for a task download request: page index and size, plan date
 * and checking user.
 */
using System;

namespace SydeBex.Entity.Quality
{
    public class QualityTaskE_DownRequest
    {
        /// <summary>
        /// 分页参数
        /// </summary>
        private int _PageIndex;

        /// <summary>
        /// PageIndex and PageSize are not validated, so zero or negative values pass through
        /// unchanged.
        /// </summary>
        public int PageIndex
        {
            get { return _PageIndex; }
            set { _PageIndex = value; }
        }
        /// <summary>
        /// 分页参数
        /// </summary>
        private int _PageSize;

        public int PageSize
        {
            get { return _PageSize; }
            set { _PageSize = value; }
        }
        /// <summary>
        /// 计划日期
        /// </summary>
        private DateTime _PlanDate;

        /// <summary>
        /// PlanDate is a DateTime value type, so when unset it holds DateTime.MinValue rather than
        /// null.
        /// </summary>
        public DateTime PlanDate
        {
            get { return _PlanDate; }
            set { _PlanDate = value; }
        }
        /// <summary>
        /// 检查人
        /// </summary>
        private long _CheckUserID;

        public long CheckUserID
        {
            get { return _CheckUserID; }
            set { _CheckUserID = value; }
        }
    }
}
