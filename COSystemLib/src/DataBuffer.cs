using System;
using System.Web;
using System.Web.Caching;

namespace COSystemLib
{
    /// <summary>
    /// Keeps query results between the requests of one list page (the key carries the session),
    /// for as long as a session would live without use.
    /// </summary>
    public class DataBuffer
    {
        private static readonly DataBuffer instance = new DataBuffer();

        public static DataBuffer Instance
        {
            get { return instance; }
        }

        public void SetData(string key, object value)
        {
            if (value == null)
            {
                HttpRuntime.Cache.Remove(key);
                return;
            }
            HttpRuntime.Cache.Insert(key, value, null, Cache.NoAbsoluteExpiration, TimeSpan.FromMinutes(20));
        }

        public object GetData(string key)
        {
            return HttpRuntime.Cache.Get(key);
        }
    }
}
