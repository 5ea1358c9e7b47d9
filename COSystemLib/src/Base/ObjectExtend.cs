namespace COSystemLib.Base
{
    /// <summary>The conversions of PublicFuction, called on the value.</summary>
    public static class ObjectExtend
    {
        public static int CNullToInt(this object value)
        {
            return PublicFuction.CNullToInt(value);
        }
    }
}
