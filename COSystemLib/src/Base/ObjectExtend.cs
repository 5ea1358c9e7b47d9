using System;

namespace COSystemLib.Base
{
    /// <summary>The conversions of PublicFuction, called on the value.</summary>
    public static class ObjectExtend
    {
        public static int CNullToInt(this object value)
        {
            return PublicFuction.CNullToInt(value);
        }

        public static long CNullToInt64(this object value)
        {
            return PublicFuction.CNullToInt64(value);
        }

        public static string CStrToSqlStr(this string value)
        {
            return PublicFuction.CStrToSqlStr(value);
        }

        public static string CNullToStr(this object value)
        {
            return PublicFuction.CNullToStr(value);
        }

        /// <summary>CNullToStr under the name some callers use.</summary>
        public static string ToStr(this object value)
        {
            return PublicFuction.CNullToStr(value);
        }

        /// <summary>CNullToInt under the name some callers use.</summary>
        public static int ToInt32(this object value)
        {
            return PublicFuction.CNullToInt(value);
        }

        /// <summary>CNullToInt64 under the name some callers use.</summary>
        public static long ToInt64(this object value)
        {
            return PublicFuction.CNullToInt64(value);
        }

        public static decimal CNullToDec(this object value)
        {
            return PublicFuction.CNullToDec(value);
        }

        public static DateTime CNullToDate(this object value)
        {
            return PublicFuction.CNullToDate(value);
        }

        public static string CNullToDateString(this object value)
        {
            return PublicFuction.CNullToDateString(value);
        }

        public static byte CNullToByte(this object value)
        {
            return PublicFuction.CNullToByte(value);
        }

        /// <summary>The text that PublicFuction.Encrypt made, given back (a stored connection string).</summary>
        public static string Decrypt(this string value)
        {
            return PublicFuction.Decrypt(value);
        }

        /// <summary>The date in the given format; an empty date gives the current time.</summary>
        public static string CNullToDate(this object value, string format)
        {
            DateTime date = PublicFuction.CNullToDate(value);
            if (date == DateTime.MinValue)
            {
                date = DateTime.Now;
            }
            return date.ToString(format);
        }
    }
}
