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
        /// <summary>Whether texts are kept in the cache: appSetting IsCacheEnabled is 1.</summary>
        public static bool isCacheEnabled
        {
            get { return System.Configuration.ConfigurationManager.AppSettings["IsCacheEnabled"] == "1"; }
        }

        /// <summary>The text kept under the key, or null when there is none.</summary>
        public static string GetStr(string key)
        {
            return HttpRuntime.Cache.Get(key) as string;
        }

        /// <summary>Keeps the text under the key while the cache is enabled.</summary>
        public static void AddStr(string key, string value)
        {
            if (isCacheEnabled && !string.IsNullOrEmpty(key) && value != null)
            {
                HttpRuntime.Cache.Insert(key, value);
            }
        }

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
