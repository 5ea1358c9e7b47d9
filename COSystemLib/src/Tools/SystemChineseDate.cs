using System;
using System.Globalization;

namespace COSystemLib.Tools
{
    /// <summary>Dates of the Chinese (lunar) calendar.</summary>
    public static class SystemChineseDate
    {
        /// <summary>The lunar date of a day as "yyyy-MM-dd" (a leap month counts as the month it repeats); empty outside the calendar's range.</summary>
        public static string GetChineseDateTime(DateTime date)
        {
            ChineseLunisolarCalendar calendar = new ChineseLunisolarCalendar();
            if (date < calendar.MinSupportedDateTime || date > calendar.MaxSupportedDateTime)
            {
                return string.Empty;
            }
            int year = calendar.GetYear(date);
            int month = calendar.GetMonth(date);
            int leapMonth = calendar.GetLeapMonth(year);
            if (leapMonth > 0 && month >= leapMonth)
            {
                month--;
            }
            return string.Format("{0:0000}-{1:00}-{2:00}", year, month, calendar.GetDayOfMonth(date));
        }
    }
}
