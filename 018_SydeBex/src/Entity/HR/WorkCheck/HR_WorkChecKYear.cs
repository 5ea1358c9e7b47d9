/*
 * Holds one user's leave balances for a given year as an NSEntityBase subclass. It covers overall
 * totals, this year's earned, used, deducted and remaining amounts, out-of-office service leave,
 * and parental leave figures. Each property only stores a value and none is computed from the
 * others, so keeping totals and remainders consistent is up to the code that fills the object.
 */
using COSystemLib.Base;
using COSystemLib.Base.Attributes;

namespace SydeBex.Entity.HR.WorkCheck
{
    public class HR_WorkChecKYear: NSEntityBase
    {
        /// <summary>
        /// checkYear is an int that defaults to 0, so an unset year reads as 0 rather than missing.
        /// </summary>
        private int checkYear;
        /// <summary>
        /// 年份
        /// </summary>
        public int CheckYear
        {
            get { return checkYear; }
            set { checkYear = value; }
        }
        /// <summary>
        /// Decimal keeps fractional leave amounts exact, and each balance defaults to 0 until
        /// assigned.
        /// </summary>
        private decimal yearSum;
        /// <summary>
        /// 年假总计
        /// </summary>
        public decimal YearSum
        {
            get { return yearSum; }
            set { yearSum = value; }
        }
        private long userID;
        /// <summary>
        /// 人员编码
        /// </summary>
        public long UserID
        {
            get { return userID; }
            set { userID = value; }
        }
        /// <summary>
        /// The property intoSum begins with a lowercase letter, unlike its siblings, so name-based
        /// lookups must use that spelling.
        /// </summary>
        private decimal _intoSum;
        /// <summary>
        /// 进项
        /// </summary>
        public decimal intoSum
        {
            get { return _intoSum; }
            set { _intoSum = value; }
        }
        private decimal useSum;
        /// <summary>
        /// 已用
        /// </summary>
        public decimal UseSum
        {
            get { return useSum; }
            set { useSum = value; }
        }
        /// <summary>
        /// No member ties LastSum to YearSum and UseSum. For example, YearSum 10 with UseSum 3
        /// leaves LastSum at 0, not 7, unless the filling code sets it.
        /// </summary>
        private decimal lastSum;
        /// <summary>
        /// 余假
        /// </summary>
        public decimal LastSum
        {
            get { return lastSum; }
            set { lastSum = value; }
        }
        private decimal lastLeftHoliday;
        /// <summary>
        /// 上年结余假
        /// </summary>
        public decimal LastLeftHoliday
        {
            get { return lastLeftHoliday; }
            set { lastLeftHoliday = value; }
        }

        private decimal totalHoliday;
        /// <summary>
        /// 本年产生假
        /// </summary>
        public decimal TotalHoliday
        {
            get { return totalHoliday; }
            set { totalHoliday = value; }
        }

        private decimal totalUsed;
        /// <summary>
        /// 本年已用假
        /// </summary>
        public decimal TotalUsed
        {
            get { return totalUsed; }
            set { totalUsed = value; }
        }

        private decimal totalDeduct;
        /// <summary>
        /// 本年扣假
        /// </summary>
        public decimal TotalDeduct
        {
            get { return totalDeduct; }
            set { totalDeduct = value; }
        }

        /// <summary>
        /// LeftHoliday is likewise not derived from TotalHoliday, TotalUsed and TotalDeduct inside
        /// this class.
        /// </summary>
        private decimal leftHoliday;
        /// <summary>
        /// 本年剩余假
        /// </summary>
        public decimal LeftHoliday
        {
            get { return leftHoliday; }
            set { leftHoliday = value; }
        }

        private decimal totaloutWork;
        /// <summary>
        /// 外出服务假
        /// </summary>
        public decimal TotaloutWork
        {
            get { return totaloutWork; }
            set { totaloutWork = value; }
        }

        /// <summary>
        /// The three parental leave values are also stored independently, so LeftParentalLeave has
        /// to be set along with the other two.
        /// </summary>
        private decimal totalParentalLeave;
        /// <summary>
        /// 本年可用育儿假
        /// </summary>
        public decimal TotalParentalLeave
        {
            get { return totalParentalLeave; }
            set { totalParentalLeave = value; }
        }

        private decimal parentalLeaveUse;
        /// <summary>
        /// 育儿假已用
        /// </summary>
        public decimal ParentalLeaveUse
        {
            get { return parentalLeaveUse; }
            set { parentalLeaveUse = value; }
        }

        private decimal leftParentalLeave;
        /// <summary>
        /// 育儿假余额
        /// </summary>
        public decimal LeftParentalLeave
        {
            get { return leftParentalLeave; }
            set { leftParentalLeave = value; }
        }


    }
}
