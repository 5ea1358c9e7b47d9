/*
 * Holds an account name and a password as two plain string properties; neither is validated,
 * trimmed or defaulted, so both read null until set.
 */
namespace SydeBex.Entity
{
    public class AccountUserInfo
    {
        private string _Account;
        private string _Password;
        /// <summary>
        /// 账户
        /// </summary>
        public string Account
        {
            get { return _Account; }
            set { _Account = value; }
        }
        /// <summary>
        /// 密码
        /// </summary>
        public string Password
        {
            get { return _Password; }
            set { _Password = value; }
        }
    }
}
