/*
 * Holds a year-to-date value and the prior year's figure, and derives from them the size of the
 * change and a percentage change, both worked out again on every read rather than stored. Total is
 * carried alongside, but neither derived property uses it.
 */
using COSystemLib.Base;
using System;

namespace ObteLix.BI.Entity
{
    public class CalEntity
    {
        /// <summary>
        /// 统计总值
        /// </summary>
        private decimal total;

        public decimal Total
        {
            get { return total; }
            set { total = value; }
        }
        /// <summary>
        /// 年累计值
        /// </summary>
        private decimal curYear;

        public decimal CurYear
        {
            get { return curYear; }
            set { curYear = value; }
        }
        /// <summary>
        /// 上年累计值
        /// </summary>
        private decimal preYear;

        public decimal PreYear
        {
            get { return preYear; }
            set { preYear = value; }
        }
        /// <summary>
        /// 到本年绝对数（年累计值- 上年值）
        /// </summary>

        public decimal Absolute
        {
            get
            {
                // Absolute value of the difference, so a fall and a rise of the same size give the
                // same result: 90 against 120 and 150 against 120 both give 30.
                return Math.Abs(this.CurYear - this.PreYear);
            }
        }
        /// <summary>
        /// 较上年增长百分比
        /// </summary>

        public decimal Percent
        {
            get
            {
                // With no prior-year value the division below is skipped: any nonzero current
                // value reports 100, and both being zero reports 0.
                if (this.PreYear == 0 && this.CurYear != 0)
                {
                    return 100;
                }
                if (this.PreYear == 0 && this.CurYear == 0)
                {
                    return 0;
                }
                else
                {
                    // Rounded to two places: current 150 and prior 120 give 30 / 120 * 100 =
                    // 25.00, and current 90 also gives 25.00 because the difference is taken as
                    // absolute.
                    return Math.Round(Math.Abs(this.CurYear - this.PreYear) / this.PreYear * 100, 2);
                }
            }
        }


    }
}
