using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace WyglClass.ParingCloud
{
    /// <summary>
    /// Process-wide static cache shared by all threads; every access locks the Dictionary, so
    /// concurrent writes and the expiry removal run one at a time.
    /// </summary>
    public class CacheHelper
    {
        private static Dictionary<string, object> CacheDictionary = new Dictionary<string, object>();

        /// <summary>
        /// 添加缓存值
        /// </summary>
        public static void Add(string key, object value)
        {
            // Throws ArgumentException if the key already exists; use Set to overwrite.
            lock (CacheDictionary) { CacheDictionary.Add(key, value); }
        }
        /// <summary>
        /// 获取缓存值
        /// </summary>
        public static T Get<T>(string key)
        {
            // Throws KeyNotFoundException for a missing or expired key, and InvalidCastException
            // if T does not match the stored type; check Exsits first.
            lock (CacheDictionary) { return (T)CacheDictionary[key]; }
        }

        /// <summary>
        /// 设置key的值，如果存在则替换，如果不存在则创建
        /// </summary>
        public static void Set(string key, object value)
        {
            lock (CacheDictionary) { CacheDictionary[key] = value; }
        }
        /// <summary>
        /// 判断缓存key是否存在
        /// </summary>
        public static bool Exsits(string key)
        {
            lock (CacheDictionary) { return CacheDictionary.ContainsKey(key); }
        }
        /// <summary>
        /// 设置超期时间
        /// </summary>
        public static async Task SetDateTime(string key, int seconds)
        {
            // Returns at once; a pool thread sleeps and then removes the key. For example, seconds
            // 30 removes the key after about 30000 ms, even if Set replaced the value in between.
            ThreadPool.QueueUserWorkItem(o =>
            {
                Thread.Sleep(1000 * seconds);
                lock (CacheDictionary) { CacheDictionary.Remove(key); }
            });
        }
    }
}
