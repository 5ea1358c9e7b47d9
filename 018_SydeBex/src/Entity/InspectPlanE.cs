/*
 * Holds the summary of one inspection plan as plain fields: identity, name and code, item and
 * completion tallies, a rate, a cycle type and a status. Every property reads and writes its
 * backing field directly, with no checks or side effects, so any value a caller sets is kept as
 * given.
 */
using System;

namespace SydeBex.Entity
{
    public class InspectPlanE
    {
		private Int64 _ID;
		private string _Name;
		private string _Code;
		private int _CheckItemCount;
		private int _CompleteCount;
		private int _BugCount;
		/// <summary>
		/// CompleteRate is stored on its own, not computed, so changing CheckItemCount or
		/// CompleteCount leaves it as it was; callers that change the counts must also set it if it
		/// should match them.
		/// </summary>
		private decimal _CompleteRate;
		private int _CycleTypeID;
		private Int16 _PlanStatus;

        /// <summary>
        /// 巡检计划标识
        /// </summary>
		public Int64 ID
		{
			get { return _ID; }
			set { _ID = value; }
		}
        /// <summary>
        /// 计划名称
        /// </summary>
		public string Name
		{
			get { return _Name; }
			set { _Name = value; }
		}
        /// <summary>
        /// 计划编号
        /// </summary>
		public string Code
		{
			get { return _Code; }
			set { _Code = value; }
		}
        /// <summary>
        /// 巡检项个数
        /// </summary>
		public int CheckItemCount
		{
			get { return _CheckItemCount; }
			set { _CheckItemCount = value; }
		}
        /// <summary>
        /// 已完成个数
        /// </summary>
		public int CompleteCount
		{
			get { return _CompleteCount; }
			set { _CompleteCount = value; }
		}
        /// <summary>
        /// 问题个数
        /// </summary>
		public int BugCount
		{
			get { return _BugCount; }
			set { _BugCount = value; }
		}
        /// <summary>
        /// 完成率
        /// </summary>
		public decimal CompleteRate
		{
			get { return _CompleteRate; }
			set { _CompleteRate = value; }
		}
        /// <summary>
        /// 周期类型
        /// </summary>
		public int CycleTypeID
		{
			get { return _CycleTypeID; }
			set { _CycleTypeID = value; }
		}
        /// <summary>
        /// 任务书状态
        /// </summary>
		public Int16 PlanStatus
		{
			get { return _PlanStatus; }
			set { _PlanStatus = value; }
		}
	}
}
