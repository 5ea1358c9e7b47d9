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

        public static System.DateTime CNullToDate(this object value)
        {
            return PublicFuction.CNullToDate(value);
        }
    }
}
