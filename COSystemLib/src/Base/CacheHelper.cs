using System;
using System.Web;
using System.Web.Caching;

namespace COSystemLib.Base
{
    /// <summary>Values kept in the process's cache for a number of seconds (tokens, tickets).</summary>
    public static class CacheHelper
    {
        /// <summary>The value under key, or null where there is none or it has expired.</summary>
        public static object GetCache(string key)
        {
            return HttpRuntime.Cache.Get(key);
        }

        /// <summary>Keeps value under key for the given seconds from now.</summary>
        public static void SetCache(string key, object value, int seconds)
        {
            HttpRuntime.Cache.Insert(key, value, null, DateTime.Now.AddSeconds(seconds), Cache.NoSlidingExpiration);
        }
    }
}
