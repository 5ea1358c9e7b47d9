/*
 * Holds only a user's numeric id, display name and account as three independent read-write
 * properties. The id is not derived from or checked against the account.
 */
namespace SydeBex.Entity.System
{
    /// <summary>
    /// 用户自己的简单信息，用于组装发送消息关联用户ID和账号数据
    /// </summary>
    public class UserESimple
    {
        private long _userID;
        public long UserID
        {
            set { _userID = value; }
            get { return _userID; }
        }
        private string _userName;
        public string UserName
        {
            set { _userName = value; }
            get { return _userName; }
        }
        private string _account;
        public string Account
        {
            set { _account = value; }
            get { return _account; }
        }
    }
}
