using System;

namespace SydeBex
{
    /// <summary>
    /// 缓存Key相关类
    /// </summary>
    public class TokenKey
    {
        /// <summary>
        /// 用户Key
        /// </summary>
        public string NWExID
        {
            // Holds the same user key that clients send in Head.NWExID.
            get;
            set;
        }

        /// <summary>
        /// 失效时间
        /// </summary>
        public DateTime KeyTime
        {
            // Defaults to DateTime.MinValue until it is assigned.
            get;
            set;
        }

        /// <summary>
        /// 数据库失效时间
        /// </summary>
        public DateTime DBKeyTime
        {
            // Kept apart from KeyTime, so the cached expiry and the database expiry can differ.
            get;
            set;
        }
    }
}
