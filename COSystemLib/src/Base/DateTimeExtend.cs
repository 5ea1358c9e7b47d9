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
    }
}
