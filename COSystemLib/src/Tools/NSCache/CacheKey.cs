using System;

namespace COSystemLib.Tools.NSCache.CacheKey
{
    /// <summary>Names of the system's cache areas and of their parts.</summary>
    public static class SystemCacheKey
    {
        public const string HouseInfoTree = "HouseInfoTree";
        public const string All = "All";
        public const string Child = "Child";
    }

    /// <summary>
    /// How a cache key is made: its parts joined by "_", from the widest to the narrowest, so the
    /// key of a wider part is a prefix of every narrower key under it.
    /// </summary>
    public static class KeyRule
    {
        public static string GenKey(params string[] parts)
        {
            return string.Join("_", parts);
        }
    }
}
