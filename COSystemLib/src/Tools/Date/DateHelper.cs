using System;
using System.Collections.Generic;

namespace COSystemLib.Tools.Date
{
    /// <summary>The week (Monday to Sunday) and the month a day falls in.</summary>
    public static class DateHelper
    {
        public static DateRange GetWeekRange(DateTime date)
        {
            DateTime day = date.Date;
            int offset = ((int)day.DayOfWeek + 6) % 7;
            DateTime begin = day.AddDays(-offset);
            return new DateRange(begin, begin.AddDays(6));
        }

        public static DateRange GetMonthRange(DateTime date)
        {
            DateTime begin = new DateTime(date.Year, date.Month, 1);
            return new DateRange(begin, begin.AddMonths(1).AddDays(-1));
        }

        /// <summary>
        /// The weeks of a month: each week (Monday to Sunday) belongs to the month its Monday falls in,
        /// so the last week may end in the next month.
        /// </summary>
        public static List<DateRange> GetMonthWeekRange(DateTime date)
        {
            List<DateRange> weeks = new List<DateRange>();
            DateTime monday = FirstMonday(date.Year, date.Month);
            while (monday.Month == date.Month)
            {
                weeks.Add(new DateRange(monday, monday.AddDays(6)));
                monday = monday.AddDays(7);
            }
            return weeks;
        }

        /// <summary>
        /// The week of the month (from 1) the day's week is, in the month its Monday falls in;
        /// firstMonday gives that month's first Monday.
        /// </summary>
        public static int GetMonthWeekIndex(DateTime date, out DateTime firstMonday)
        {
            DateTime monday = GetWeekRange(date).Begin;
            firstMonday = FirstMonday(monday.Year, monday.Month);
            return (monday - firstMonday).Days / 7 + 1;
        }

        private static DateTime FirstMonday(int year, int month)
        {
            DateTime first = new DateTime(year, month, 1);
            return first.AddDays((8 - (int)first.DayOfWeek) % 7);
        }
    }
}
