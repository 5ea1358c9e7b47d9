/*
 * Two exception types each carry a fixed message; the second constructor of each puts a
 * caller-given prefix in front of it, joined by " - ".
 */
using System;

namespace SydeBex
{
    /// <summary>
    /// NWExID有效的用户Key
    /// </summary>
    public class NWExIDIsNullException : Exception
    {
        private const string msg = "NWExID为空！";
        public NWExIDIsNullException()
            : base(msg)
        {
        }

        /// <summary>
        /// With the prefix "Query", the message becomes "Query - " followed by the fixed text.
        /// </summary>
        public NWExIDIsNullException(string defineMsg)
            : base(string.Format("{0} - {1}", defineMsg, msg))
        {
        }
    }

    /// <summary>
    /// 登录信息错误
    /// </summary>
    public class BadRequestException : Exception
    {
        private const string msg = "您的登录信息已失效，请重新登录！";
        public BadRequestException()
            : base(msg)
        {
        }

        /// <summary>
        /// Builds the message the same way as the prefixed constructor above.
        /// </summary>
        public BadRequestException(string defineMsg)
            : base(string.Format("{0} - {1}", defineMsg, msg))
        {
        }
    }
}
