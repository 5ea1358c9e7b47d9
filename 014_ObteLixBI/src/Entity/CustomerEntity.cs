/*
 * Customer-count row by customer type and project for one statistics date, carrying this year's
 * and last year's counts. The change between the two is derived on each read as an unsigned
 * amount. The year-on-year percentage is held as a ready-made string, which nothing in this class
 * computes or checks against the counts.
 */
using COSystemLib.Base;
using System;

namespace ObteLix.BI.Entity
{
    /// <summary>
    /// 客户档案实体类
    /// </summary>
    public class CustomerEntity : NSEntityBase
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
        /// 客户类型
        /// </summary>
        private string factCustomerTypeID;

        public string FactCustomerTypeID
        {
            get { return factCustomerTypeID; }
            set { factCustomerTypeID = value; }
        }
        /// <summary>
        /// 客户数量
        /// </summary>
        private int customerCount;

        public int CustomerCount
        {
            get { return customerCount; }
            set { customerCount = value; }
        }
        /// <summary>
        /// 项目名称
        /// </summary>
        private string precinctName;

        public string PrecinctName
        {
            get { return precinctName; }
            set { precinctName = value; }
        }
        /// <summary>
        /// 到本年绝对数
        /// </summary>
        private decimal toCurYearCount;

        public decimal ToCurYearCount
        {
            get { return toCurYearCount; }
            set { toCurYearCount = value; }
        }
        /// <summary>
        /// 上年绝对数
        /// </summary>
        private decimal toPreYearCount;

        public decimal ToPreYearCount
        {
            get { return toPreYearCount; }
            set { toPreYearCount = value; }
        }
        /// <summary>
        /// 到本年绝对数
        /// </summary>
        public decimal AbsoluteCount
        {
            get
            {
                // Absolute difference, so direction is lost: 80 this year against 100 last year
                // and 120 against 100 both give 20. The sign has to be read from the two stored
                // counts.
                return Math.Abs(ToCurYearCount - ToPreYearCount);
            }
        }
        /// <summary>
        /// 同比
        /// </summary>
        private string percentString;

        /// <summary>
        /// Free text set by the caller; any formatting, such as a percent sign, is whatever was
        /// assigned.
        /// </summary>
        public string PercentString
        {
            get { return percentString; }
            set { percentString = value; }
        }
    }
}
