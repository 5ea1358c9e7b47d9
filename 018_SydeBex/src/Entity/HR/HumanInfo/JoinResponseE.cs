/*
 * Wraps a single account string. Its property stores and returns the value as given, including
 * null, with no checks.
 */
using Obtelix.Common;

namespace SydeBex.Entity.HR.HumanInfo
{
    /// <summary>
    /// 入职反馈实体
    /// </summary>
    public class JoinResponseE
    {
        /// <summary>
        /// 账号
        /// </summary>
        private string _Account;
        public string Account
        {
            get { return _Account; }
            set { _Account = value; }
        }
    }
}
