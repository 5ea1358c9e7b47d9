/*
 * Report row for complaints grouped by service type. It carries the type's own ID, its parent ID
 * and a leaf flag, so rows can be arranged as a tree, plus business type, date and counts.
 * Processing time, satisfaction counts and the completed count are stored. Average processing
 * time, satisfaction share and completion rate are derived on each read, and each returns 0 when
 * its denominator is zero. ToCurYearCount is a stored value; nothing here computes it.
 */
using COSystemLib.Base;
using System;

namespace ObteLix.BI.Entity
{
    /// <summary>
    /// 投诉综合报表实体类
    /// </summary>
    public class ComplaintsEntity : NSEntityBase
    {
        /// <summary>
        /// 服务类型ID
        /// </summary>
        private int serviceTypeID;

        public int ServiceTypeID
        {
            get { return serviceTypeID; }
            set { serviceTypeID = value; }
        }
        /// <summary>
        /// 服务类型父ID
        /// </summary>
        private int fatherID;

        public int FatherID
        {
            get { return fatherID; }
            set { fatherID = value; }
        }
        /// <summary>
        /// 最子节点标识
        /// </summary>
        private int isleaf;

        /// <summary>
        /// Stored as an int flag; this class gives no meaning to particular values.
        /// </summary>
        public int Isleaf
        {
            get { return isleaf; }
            set { isleaf = value; }
        }
        /// <summary>
        /// 统计日期
        /// </summary>
        private DateTime summaryDate;

        public DateTime SummaryDate
        {
            get { return summaryDate; }
            set { summaryDate = value; }
        }
        /// <summary>
        /// 年份
        /// </summary>
        private DateTime year;

        public DateTime Year
        {
            get { return year; }
            set { year = value; }
        }
        /// <summary>
        /// 投诉数量
        /// </summary>
        private int complaintsCount;

        public int ComplaintsCount
        {
            get { return complaintsCount; }
            set { complaintsCount = value; }
        }
        /// <summary>
        /// 服务类型名称
        /// </summary>
        private string serviceTypeName;

        public string ServiceTypeName
        {
            get { return serviceTypeName; }
            set { serviceTypeName = value; }
        }
        /// <summary>
        /// 业务类型ID
        /// </summary>
        private string businessTypeID;

        public string BusinessTypeID
        {
            get { return businessTypeID; }
            set { businessTypeID = value; }
        }
        /// <summary>
        /// 业务类型
        /// </summary>
        private string businessTypeName;

        public string BusinessTypeName
        {
            get { return businessTypeName; }
            set { businessTypeName = value; }
        }
        /// <summary>
        /// 同比
        /// </summary>
        private decimal toCurYearCount;

        public decimal ToCurYearCount
        {
            get { return toCurYearCount; }
            set { toCurYearCount = value; }
        }
        /// <summary>
        /// 处理时长
        /// </summary>
        private int processingTime;

        public int ProcessingTime
        {
            get { return processingTime; }
            set { processingTime = value; }
        }
        /// <summary>
        /// 平均处理时长
        /// </summary>
        public int AvgProcessingDate
        {
            get
            {

                if (ComplaintsCount == 0)
                {
                    return 0;
                }
                // All the arithmetic is int, so each division truncates before the final +1. A
                // time of 100 over 2 complaints gives 50, then 50 / 24 = 2, so 3 is returned. Any
                // per-complaint time under 24, including 0, reports 1.
                return processingTime / ComplaintsCount / 24 + 1;
            }
        }
        /// <summary>
        /// 满意数
        /// </summary>
        private int satisfactionCount;

        public int SatisfactionCount
        {
            get { return satisfactionCount; }
            set { satisfactionCount = value; }
        }
        /// <summary>
        /// 不满意数
        /// </summary>
        private int unSatisfactionCount;

        public int UnSatisfactionCount
        {
            get { return unSatisfactionCount; }
            set { unSatisfactionCount = value; }
        }
        /// <summary>
        /// 满意度占比
        /// </summary>
        public decimal SatisfactionRate
        {
            get
            {
                // No satisfaction responses at all reports 0 instead of dividing by zero.
                if (SatisfactionCount + UnSatisfactionCount == 0)
                {
                    return 0;
                }
                else
                {
                    // The decimal cast stops the division from truncating to 0. The fraction is
                    // rounded to two places before it is scaled, so 2 satisfied and 1 unsatisfied
                    // give 0.67, returned as 67.00. Math.Round uses banker's rounding here, so an
                    // exact 0.125 becomes 0.12.
                    return Math.Round(SatisfactionCount / (decimal)(SatisfactionCount + UnSatisfactionCount), 2) * 100;
                }
            }
        }
        /// <summary>
        /// 办结数量
        /// </summary>
        private int completedCount;

        public int CompletedCount
        {
            get { return completedCount; }
            set { completedCount = value; }
        }
        /// <summary>
        /// 办结率
        /// </summary>
        public decimal CompletedRate
        {
            get {
                if (ComplaintsCount == 0)
                {
                    return 0;
                }
                // Uses the same rounding and scaling as the satisfaction share: 7 completed out of
                // 9 complaints gives 0.78, returned as 78.00. A CompletedCount above
                // ComplaintsCount gives a value over 100.
                return Math.Round(CompletedCount / (decimal)ComplaintsCount, 2) * 100; 
            }
        }
    }
}
