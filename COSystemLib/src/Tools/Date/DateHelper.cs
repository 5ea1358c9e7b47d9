using System;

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
    }
}
