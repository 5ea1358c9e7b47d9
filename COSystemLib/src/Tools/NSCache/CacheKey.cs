using System;

namespace COSystemLib.Tools.NSCache.CacheKey
{
    /// <summary>Names of the system's cache areas and of their parts.</summary>
    public static class SystemCacheKey
    {
        public const string HouseInfoTree = "HouseInfoTree";
        public const string All = "All";
        public const string Child = "Child";
        public const string News = "News";
        public const string PageDocuments = "PageDocuments";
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

        /// <summary>The key of an area and its parts.</summary>
        public static string GenKey(string area, string[] parts)
        {
            return area + "_" + string.Join("_", parts);
        }
    }
}
