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
    }
}
