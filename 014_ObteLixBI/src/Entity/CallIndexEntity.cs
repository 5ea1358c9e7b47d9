/*
 * Carries satisfaction-survey counts and call totals for one statistics date, and derives a
 * satisfaction rate and an average call length from them on each read. The survey counts are split
 * into not surveyed (Satisfy0Num), satisfied, basically satisfied and not satisfied. The rate's
 * denominator removes the not-surveyed count from the overall total. All inputs are settable
 * decimals, so the derived values follow whatever the caller last set.
 */
using COSystemLib.Base;
using System;

namespace ObteLix.BI.Entity
{
    public class CallIndexEntity : NSEntityBase
    {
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
        /// 统计日期
        /// </summary>
        private DateTime summaryDate;

        public DateTime SummaryDate
        {
            get { return summaryDate; }
            set { summaryDate = value; }
        }
        /// <summary>
        /// 满意度回访总数
        /// </summary>
        private decimal totalSatisfyNum;

        public decimal TotalSatisfyNum
        {
            get { return totalSatisfyNum; }
            set { totalSatisfyNum = value; }
        }
        /// <summary>
        /// 未满意度调查数
        /// </summary>
        private decimal satisfy0Num;

        public decimal Satisfy0Num
        {
            get { return satisfy0Num; }
            set { satisfy0Num = value; }
        }
        /// <summary>
        /// 满意数量
        /// </summary>
        private decimal satisfy1Num;

        public decimal Satisfy1Num
        {
            get { return satisfy1Num; }
            set { satisfy1Num = value; }
        }
        /// <summary>
        /// 基本满意数量
        /// </summary>
        private decimal satisfy2Num;

        public decimal Satisfy2Num
        {
            get { return satisfy2Num; }
            set { satisfy2Num = value; }
        }
        /// <summary>
        /// 未满意数量
        /// </summary>
        private decimal satisfy3Num;

        public decimal Satisfy3Num
        {
            get { return satisfy3Num; }
            set { satisfy3Num = value; }
        }
        /// <summary>
        /// 回访总数
        /// </summary>
        public decimal TotalBackNum
        {
            // Overall total minus the not-surveyed count; for example, 100 minus 20 gives 80.
            get { return totalSatisfyNum - satisfy0Num; }
        }
        /// <summary>
        /// 满意总数
        /// </summary>
        public decimal TotalSatisfyNumber
        {
            // Adds only the satisfied and basically satisfied counts; Satisfy3Num is not included
            // here.
            get { return satisfy1Num + satisfy2Num; }
        }
        /// <summary>
        /// 满意率=满意总数/（满意度回访总数-未满意度调查数）
        /// </summary>
        public decimal SatisfyRate
        {
            get
            {
                // Guards the division below, so a zero denominator reports a rate of 0 instead of
                // throwing.
                if (TotalBackNum == 0)
                {
                    return 0;
                }
                // Returned as a fraction, not a percentage, and not rounded: (50 + 10) over 80
                // gives 0.75.
                return TotalSatisfyNumber / TotalBackNum;
            }
        }
        /// <summary>
        /// 通话总时长
        /// </summary>
        private decimal totalDuration;

        public decimal TotalDuration
        {
            get { return totalDuration; }
            set { totalDuration = value; }
        }
        /// <summary>
        /// 通话总数
        /// </summary>
        private decimal totalSummaryNum;

        public decimal TotalSummaryNum
        {
            get { return totalSummaryNum; }
            set { totalSummaryNum = value; }
        }
        /// <summary>
        /// 平均通话时长（通话总时长/通话总数）
        /// </summary>
        public int CallDuration
        {
            get {

                // No calls gives an average of 0 instead of a divide-by-zero.
                if (TotalSummaryNum == 0)
                {
                    return 0;
                }
                // The average per call is divided by 60, one is added, and the cast then truncates
                // to int: 600 over 4 calls gives 2.5 + 1 = 3.5, returned as 3. The 1 branch
                // applies only when that quotient is negative.
                return (int)(TotalDuration / TotalSummaryNum / 60 < 0 ? 1 : (TotalDuration / TotalSummaryNum / 60) + 1);
            }
        }
    }
}
