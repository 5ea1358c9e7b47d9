/*
 * Carries the values saved when a quality check task is edited: counts of items, failed, checked
 * and revised items, the updating user, a checked flag, start and end times, pass and cover rates,
 * a remark, and a list of plan details. Every member is a plain field, and the class neither
 * computes the rates from the counts nor checks that the counts agree.
 */
using System;
using System.Collections.Generic;
//    质量检查编辑保存对象
namespace SydeBex.Entity.Quality
{
    public class QualityTaskE_Save
    {
        /// <summary>
        /// 质量检查任务ID
        /// </summary>
        private int _ID;

        /// <summary>
        /// ID is declared as int, while UpdateUserID and the task ids on the other entities here
        /// are long.
        /// </summary>
        public int ID
        {
            get { return _ID; }
            set { _ID = value; }
        }
        /// <summary>
        /// 检查项个数
        /// </summary>
        private int _ItemCount;

        public int ItemCount
        {
            get { return _ItemCount; }
            set { _ItemCount = value; }
        }
        /// <summary>
        /// 不合格项个数
        /// </summary>
        private int _NoPassCount;

        public int NoPassCount
        {
            get { return _NoPassCount; }
            set { _NoPassCount = value; }
        }
        /// <summary>
        /// 已检查项个数
        /// </summary>
        private int _CheckCount;

        /// <summary>
        /// CheckCount is not bounded by ItemCount here, and NoPassCount is not bounded by
        /// CheckCount.
        /// </summary>
        public int CheckCount
        {
            get { return _CheckCount; }
            set { _CheckCount = value; }
        }
        /// <summary>
        /// 已整改项个数
        /// </summary>
        private int _ReviseCount;

        public int ReviseCount
        {
            get { return _ReviseCount; }
            set { _ReviseCount = value; }
        }
        /// <summary>
        /// 修改人
        /// </summary>
        private long _UpdateUserID;

        public long UpdateUserID
        {
            get { return _UpdateUserID; }
            set { _UpdateUserID = value; }
        }
        /// <summary>
        /// 是否已检查
        /// </summary>
        private short _IsChecked;

        /// <summary>
        /// IsChecked is a short, so assigning an int flag such as QualityTask_Request.IsChecked to
        /// it needs an explicit cast.
        /// </summary>
        public short IsChecked
        {
            get { return _IsChecked; }
            set { _IsChecked = value; }
        }
        /// <summary>
        /// 检查任务开始时间
        /// </summary>
        private DateTime _CheckStart;

        /// <summary>
        /// CheckStart and CheckEnd default to DateTime.MinValue when unset, and nothing ensures
        /// CheckEnd is not earlier than CheckStart.
        /// </summary>
        public DateTime CheckStart
        {
            get { return _CheckStart; }
            set { _CheckStart = value; }
        }
        /// <summary>
        /// 检查任务结束时间
        /// </summary>
        private DateTime _CheckEnd;

        public DateTime CheckEnd
        {
            get { return _CheckEnd; }
            set { _CheckEnd = value; }
        }
        /// <summary>
        /// 合格率
        /// </summary>
        private decimal _PassRate;

        /// <summary>
        /// PassRate and CoverRate are stored as given and are not derived from the counts in this
        /// class.
        /// </summary>
        public decimal PassRate
        {
            get { return _PassRate; }
            set { _PassRate = value; }
        }
        /// <summary>
        /// 覆盖率
        /// </summary>
        private decimal _CoverRate;

        public decimal CoverRate
        {
            get { return _CoverRate; }
            set { _CoverRate = value; }
        }
        /// <summary>
        /// 检查备注
        /// </summary>
        private string _CheckRemark;

        public string CheckRemark
        {
            get { return _CheckRemark; }
            set { _CheckRemark = value; }
        }
        /// <summary>
        /// 计划明细
        /// </summary>
        private List<QualityPlanDetailE_Save> _PlanDetailList;

        /// <summary>
        /// PlanDetailList is null until a list is assigned, so code reading it should check for
        /// null before iterating.
        /// </summary>
        public List<QualityPlanDetailE_Save> PlanDetailList
        {
            get { return _PlanDetailList; }
            set { _PlanDetailList = value; }
        }
    }
}
