/*
 * Wraps the ASP.NET Cache and Application state of HttpContext.Current, and adds grouped entries.
 * A grouped value goes into Cache under Utils.MD5 of its key, and Utils.MD5 of a parent key maps
 * in Application state to a list of those hashed keys, so one call can drop a whole group. Removal
 * from Cache works by writing an already expired empty string, and GetCache treats blank values as
 * missing, so these two methods must stay in step. Every method needs HttpContext.Current to be
 * set.
 */
using System;
using System.Collections.Generic;
using System.Web;

namespace Zalbevo.Common
{
     /// <summary>
    /// 缓存处理类
    /// </summary>
    public class DoCache
    {
        #region 写入页面缓存
        /// <summary>
        /// 设置缓存值
        /// </summary>
        /// <param name="key">缓存键名</param>
        /// <param name="val">缓存键值</param>
        /// <param name="i">缓存时间(秒)</param>
        public static void SetCache(string key, object val, int i)
        {
            if (val==null) return;
            // The entry has an absolute expiry i seconds from now and no sliding window: i = 600
            // keeps it ten minutes whether it is read or not. A null value is skipped and leaves
            // any older entry in place.
            HttpContext.Current.Cache.Insert(
                key,
                val,
                null,
                DateTime.Now.AddSeconds(i),
                TimeSpan.Zero);
        }

        /// <summary>
        /// 设置缓存值
        /// </summary>
        /// <param name="key">缓存键名</param>
        /// <param name="val">缓存键值</param>
        public static void SetCache(string key, object val)
        {
            SetCache(key, val, 10);
        }
        #endregion

        #region 读取页面缓存
        /// <summary>
        /// 通过页面缓存特性调用缓存
        /// </summary>
        /// <param name="mykey"></param>
        /// <returns></returns>
        public static object GetCache(string mykey)
        {
            object obj = HttpContext.Current.Cache[mykey];
            if (obj != null)
            {
                // Any value whose text trims to empty counts as absent, which is how entries
                // overwritten by RemoveCache read as removed.
                if (obj.ToString().Trim() == "")
                    obj = null;
            }
            return obj;
        }
        #endregion

        #region 移除页面缓存
        /// <summary>
        /// 移除缓存值
        /// </summary>
        /// <param name="key">缓存键名</param>
        public static void RemoveCache(string key)
        {
            if (GetCache(key) != null)
            {
                // Instead of being deleted, the entry is replaced by an empty string whose expiry
                // lies one minute in the past. It expires at once, and GetCache would read it as
                // null anyway.
                HttpContext.Current.Cache.Insert(
                key,
                "",
                null,
                DateTime.Now.AddMinutes(-1),
                TimeSpan.Zero);
            }
        }
        #endregion

        #region 写入全局缓存
        /// <summary>
        /// 写缓存
        /// </summary>
        /// <param name="key">缓存键名</param>
        /// <param name="val">缓存键值</param>
        public static void SetApplication(string key, object val)
        {
            // Null is stored as an empty string. A parent key set this way later fails the cast in
            // GetKeys and is read as an empty list.
            if (val == null) val = "";
            //使用Lock()与UnLock()方法对缓存进行线程锁定，在编辑缓存的前后以保证在线程安全。
            HttpContext.Current.Application.Lock();
            HttpContext.Current.Application.Set(key, val);
            HttpContext.Current.Application.UnLock();
        }
        #endregion

        #region 读取全局缓存
        /// <summary>
        /// 读缓存
        /// </summary>
        /// <param name="key">缓存键名</param>
        /// <returns></returns>
        public static object GetApplication(string key)
        {
            return HttpContext.Current.Application.Get(key);
        }
        #endregion

        #region 移除全局缓存
        /// <summary>
        /// 移除缓存值
        /// </summary>
        /// <param name="key">缓存键名</param>
        public static void RemoveApplication(string key)
        {
            if (GetApplication(key) != null)
            {
                HttpContext.Current.Application.Lock();
                HttpContext.Current.Application.Remove(key);
                HttpContext.Current.Application.UnLock();
            }
        }
        #endregion

        #region 指定缓存
        private static List<string> GetKeys(string parentKey)
        {
            List<string> keys = new List<string>();
            if (GetApplication(parentKey) != null)
            {
                // If the stored value is not a List<string>, the cast throws and the empty list
                // made above is returned instead.
                try
                {
                    keys = (List<string>)GetApplication(parentKey);
                }
                catch (Exception) { }
            }
            return keys;

        }

        private static void AppendKey(string parentKey, string key)
        {
            List<string> keys = GetKeys(parentKey);
            // A key is recorded once, however often the same key is set under this parent.
            if (!keys.Contains(key))
                keys.Add(key);
            SetApplication(parentKey, keys);
        }

        private static void RemoveKey(string parentKey, string key)
        {
            List<string> keys = GetKeys(parentKey);
            if (keys.Contains(key))
                keys.Remove(key);
            // An empty group is removed from Application state rather than stored as an empty
            // list.
            if (keys.Count > 0)
                SetApplication(parentKey, keys);
            else
                RemoveApplication(parentKey);
        }

        /// <summary>
        /// 自定义缓存
        /// </summary>
        /// <param name="parentKey"></param>
        /// <param name="key"></param>
        /// <param name="val"></param>
        public static void SetCache(string parentKey, string key, object val, int exp)
        {
            // Both keys are hashed first, so grouped entries live apart from plain keys given to
            // SetCache(string, object, int). The group's key list is not trimmed when the cached
            // value expires; it changes only through the remove methods.
            parentKey = Utils.MD5(parentKey);
            key = Utils.MD5(key);
            SetCache(key, val, exp);
            AppendKey(parentKey, key);
        }

        /// <summary>
        /// 自定义缓存
        /// </summary>
        /// <param name="parentKey"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public static object GetCache(string parentKey, string key)
        {
            parentKey = Utils.MD5(parentKey);
            key = Utils.MD5(key);
            return GetCache(key);
        }

        /// <summary>
        /// 自定义缓存
        /// </summary>
        /// <param name="parentKey"></param>
        /// <param name="key"></param>
        public static void RemoveCache(string parentKey, string key)
        {
            parentKey = Utils.MD5(parentKey);
            key = Utils.MD5(key);
            List<string> keys = GetKeys(parentKey);
            // Nothing is removed unless this hashed key was recorded under this parent.
            if (keys.Contains(key))
            {
                RemoveCache(key);
                RemoveKey(parentKey, key);
            }
        }

        /// <summary>
        /// 自定义缓存
        /// </summary>
        /// <param name="parentKey"></param>
        public static void RemoveCacheByParentKey(string parentKey)
        {
            parentKey = Utils.MD5(parentKey);
            // The loop walks a copy, because RemoveKey changes the stored list and would shift its
            // indices. The list already holds hashed keys, so they go to RemoveCache(string)
            // without being hashed again.
            List<string> keys = new List<string>(GetKeys(parentKey));
            for (int i = 0; i < keys.Count; i++)
            {
                RemoveCache(keys[i]);
                RemoveKey(parentKey, keys[i]);
            }
        }
        #endregion
    }
}
