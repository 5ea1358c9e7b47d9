/*
 * Groups an account, a mobile phone, a user id, the entered SMS code and both the old and new
 * passwords as plain strings and one long. It makes no checks and derives no values.
 */
namespace SydeBex.Entity.System
{
    /// <summary>
    /// 获取用户手机号校验手机验证码
    /// </summary>
    public class UserE_GetMobilePhone
    {
        private string _account;
        public string Account
        {
            set { _account = value; }
            get { return _account; }
        }

        private string _mobilePhone;
        public string MobilePhone
        {
            set { _mobilePhone = value; }
            get { return _mobilePhone; }
        }

        /// <summary>
        /// The passwords are held as plain strings, and this class applies no hashing, masking or
        /// comparison between Password and NewPassword.
        /// </summary>
        private string _newPassword;
        public string NewPassword
        {
            set { _newPassword = value; }
            get { return _newPassword; }
        }
        /// <summary>
        /// 用户输入的验证码
        /// </summary>
        private string _smsCode;
        public string SMSCode
        {
            set { _smsCode = value; }
            get { return _smsCode; }
        }
        /// <summary>
        /// This is a long that reads 0 if unset, and it is kept apart from Account.
        /// </summary>
        private long _userID;
        public long UserID
        {
            set { _userID = value; }
            get { return _userID; }
        }

        /// <summary>
        /// 原账号密码
        /// </summary>
        private string _password;
        public string Password
        {
            set { _password = value; }
            get { return _password; }
        }
    }
}
