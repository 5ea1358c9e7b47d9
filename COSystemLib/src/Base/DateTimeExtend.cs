using System;

namespace COSystemLib.Base
{
    /// <summary>Dates as the pages show them.</summary>
    public static class DateTimeExtend
    {
        /// <summary>The date as yyyy-MM-dd.</summary>
        public static string ToDateString(DateTime value)
        {
            return value.ToString("yyyy-MM-dd");
        }

        /// <summary>
        /// The time relative to now: 刚刚 under a minute, N分钟前 under an hour, N小时前 under a day,
        /// else the date (yyyy-MM-dd HH:mm).
        /// </summary>
        public static string ToFriendlyString(DateTime value)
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
    }
}
