using System;
using System.Collections;
using System.Collections.Generic;
using System.Web;
using COSystemLib.Base;

namespace COSystemLib.Tools.NSCache
{
    /// <summary>
    /// Lists kept in the application cache under keys made by CacheKey.KeyRule.
    /// </summary>
    public static class CacheManage
    {
        /// <summary>The list kept under the key, or null when there is none.</summary>
        public static NSList<T> GetList<T>(string key) where T : new()
        {
            return HttpRuntime.Cache.Get(key) as NSList<T>;
        }

        public static void AddList<T>(string key, NSList<T> list) where T : new()
        {
            if (list == null)
            {
                HttpRuntime.Cache.Remove(key);
                return;
            }
            HttpRuntime.Cache.Insert(key, list);
        }

        /// <summary>Removes every entry whose key starts with one of the given keys.</summary>
        public static void DeleteLike(List<string> keys)
        {
            List<string> remove = new List<string>();
            IDictionaryEnumerator entries = HttpRuntime.Cache.GetEnumerator();
            while (entries.MoveNext())
            {
                string entryKey = entries.Key as string;
                if (entryKey == null)
                {
                    continue;
                }
                foreach (string key in keys)
                {
                    if (!string.IsNullOrEmpty(key) && entryKey.StartsWith(key, StringComparison.Ordinal))
                    {
                        remove.Add(entryKey);
                        break;
                    }
                }
            }
            foreach (string entryKey in remove)
            {
                HttpRuntime.Cache.Remove(entryKey);
            }
        }
    }
}
