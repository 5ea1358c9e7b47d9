using System;

namespace COSystemLib.Base
{
    /// <summary>The texts of a date that the SQL of the program takes.</summary>
    public static class DateTimeExtend
    {
        /// <summary>yyyy-MM-dd HH:mm:ss; DateTime.MinValue (no date) gives an empty string.</summary>
        public static string ToDateTimeString(this DateTime value)
        {
            return value == DateTime.MinValue ? string.Empty : value.ToString("yyyy-MM-dd HH:mm:ss");
        }

        /// <summary>The Monday of the week; withTime false gives the day at midnight, true the same (00:00:00).</summary>
        public static DateTime FirstDateOfWeek(this DateTime value, bool withTime)
        {
            int offset = ((int)value.DayOfWeek + 6) % 7;
            return value.Date.AddDays(-offset);
        }

        /// <summary>The Sunday of the week; withTime true gives its last second (23:59:59).</summary>
        public static DateTime LastDateOfWeek(this DateTime value, bool withTime)
        {
            DateTime last = FirstDateOfWeek(value, false).AddDays(6);
            return withTime ? last.AddDays(1).AddSeconds(-1) : last;
        }

        /// <summary>The first day of the month, at midnight.</summary>
        public static DateTime FirstDateOfMonth(this DateTime value, bool withTime)
        {
            return new DateTime(value.Year, value.Month, 1);
        }

        /// <summary>The last day of the month; withTime true gives its last second (23:59:59).</summary>
        public static DateTime LastDateOfMonth(this DateTime value, bool withTime)
        {
            DateTime last = FirstDateOfMonth(value, false).AddMonths(1).AddDays(-1);
            return withTime ? last.AddDays(1).AddSeconds(-1) : last;
        }

        /// <summary>yyyy-MM-dd; DateTime.MinValue (no date) gives an empty string.</summary>
        public static string ToDateString(this DateTime value)
        {
            return value == DateTime.MinValue ? string.Empty : value.ToString("yyyy-MM-dd");
        }

        /// <summary>yyyy-MM-dd for a date written into SQL text; DateTime.MinValue gives 1900-01-01, the smallest date SQL Server's datetime keeps that the program uses.</summary>
        public static string ToSqlDateString(this DateTime value)
        {
            return value == DateTime.MinValue ? "1900-01-01" : value.ToString("yyyy-MM-dd");
        }

        /// <summary>The date as SQL Server's datetime keeps it: DateTime.MinValue (no date) gives 1900-01-01.</summary>
        public static DateTime ToSqlDateTime(this DateTime value)
        {
            return value == DateTime.MinValue ? new DateTime(1900, 1, 1) : value;
        }

        /// <summary>yyyy-MM-dd HH:mm:ss of ToSqlDateTime.</summary>
        public static string ToSqlDateTimeString(this DateTime value)
        {
            return ToSqlDateTime(value).ToString("yyyy-MM-dd HH:mm:ss");
        }
    

        /// <summary>
        /// The time relative to now: 刚刚 under a minute, N分钟前 under an hour, N小时前 under a day,
        /// else the date (yyyy-MM-dd HH:mm).
        /// </summary>
        public static string ToFriendlyString(this DateTime value)
        {
            TimeSpan span = DateTime.Now - value;
            if (span.TotalMinutes < 1 && span.TotalMinutes >= 0)
            {
                return "刚刚";
            }
            if (span.TotalHours < 1 && span.TotalMinutes >= 0)
            {
                return (int)span.TotalMinutes + "分钟前";
            }
            if (span.TotalDays < 1 && span.TotalMinutes >= 0)
            {
                return (int)span.TotalHours + "小时前";
            }
            return value.ToString("yyyy-MM-dd HH:mm");
        }

        /// <summary>
        /// The day relative to today: 今天, 昨天 or 明天, else the date (yyyy-MM-dd).
        /// </summary>
        public static string ToFriendlyDateString(this DateTime value)
        {
            int days = (value.Date - DateTime.Today).Days;
            if (days == 0)
            {
                return "今天";
            }
            if (days == -1)
            {
                return "昨天";
            }
            if (days == 1)
            {
                return "明天";
            }
            return value.ToString("yyyy-MM-dd");
        }
    }
}
