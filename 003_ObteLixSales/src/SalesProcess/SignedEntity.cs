/*
 * Signing statistics for one consultant within a group. It holds month-to-date and year-to-date
 * counts of added customers and signed customers, and derives two read-only signing-rate
 * percentages from them. The four counts are plain settable values. MonthRate and YearRate are
 * recomputed on every read, so they always reflect the current counts. Both rates return 0 when
 * their customer count is zero, instead of dividing by zero.
 */
using COSystemLib.Base;
using System;

namespace ObteLix.Sales.SalesProcess
{
    public class SignedEntity : NSEntityBase//客户统计列表
    {
        private long _GroupID;
        private string _GroupName;
        private long _ConsultantID;
        private string _ConsultantName;
        /// <summary>
        /// MonthAdd and MonthSigned feed MonthRate; YearAdd and YearSigned feed YearRate.
        /// </summary>
        private int _MonthAdd;
        private int _MonthSigned;
        private int _YearAdd;
        private int _YearSigned;


        /// <summary>
        /// 小组编号
        /// </summary>
        public long GroupID
        {
            get { return _GroupID; }
            set { _GroupID = value; }
        }
        /// <summary>
        /// 小组名称
        /// </summary>
        public string GroupName
        {
            get { return _GroupName; }
            set { _GroupName = value; }
        }
        /// <summary>
        /// 置业顾问编号
        /// </summary>
        public long ConsultantID
        {
            get { return _ConsultantID; }
            set { _ConsultantID = value; }
        }
        /// <summary>
        /// 置业顾问姓名
        /// </summary>
        public string ConsultantName
        {
            get { return _ConsultantName; }
            set { _ConsultantName = value; }
        }




        /// <summary>
        /// 本月累计客户数
        /// </summary>
        public int MonthAdd
        {
            get { return _MonthAdd; }
            set { _MonthAdd = value; }
        }
        /// <summary>
        /// 本月累计签约数
        /// </summary>
        public int MonthSigned
        {
            get { return _MonthSigned; }
            set { _MonthSigned = value; }
        }
        /// <summary>
        /// 本年累计客户数
        /// </summary>
        public int YearAdd
        {
            get { return _YearAdd; }
            set { _YearAdd = value; }
        }
        /// <summary>
        /// 本年累计签约数
        /// </summary>
        public int YearSigned
        {
            get { return _YearSigned; }
            set { _YearSigned = value; }
        }

        /// <summary>
        /// 本月签约率
        /// </summary>
        public double MonthRate
        {
            get
            {
                if (MonthAdd != 0)
                {
                    // Multiplying by 100.0 makes the division floating-point; integer division
                    // would give 42 for 3 of 7. Here 3 of 7 gives 42.857..., rounded to 42.86.
                    // Math.Round uses banker's rounding at exact midpoints.
                    return Math.Round(MonthSigned*100.0/MonthAdd, 2);
                }

                // A month with no added customers reports a 0 rate, even when MonthSigned is
                // non-zero.
                return 0;
            }
        }


        /// <summary>
        /// 本年签约率
        /// </summary>
        public Double YearRate
        {
            get
            {
                if (YearAdd != 0)
                {
                    // This works the same way as MonthRate. For example, 1 signed of 8 added gives
                    // 12.5, and 5 of 3 gives 166.67, since nothing caps the rate at 100.
                    return Math.Round(YearSigned * 100.0 / YearAdd, 2);
                }

                return 0;
            }
        }


    }
}
