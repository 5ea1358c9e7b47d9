/*
 * Holds the two outputs of WebAuthLogin: the matched system login, if there is one, and the JS-SDK
 * page signature.
 */
using SydeBex.Entity;

namespace SydeBex.BLL.Wechat
{
    public class AuthResultEntity
    {
        private LoginInfoEntity _loginInfo;
        public LoginInfoEntity loginInfo 
        {
            get { return _loginInfo; }
            set { _loginInfo = value; }
        }

        private string _encryptString;
        public string encryptString
        {
            get { return _encryptString; }
            set { _encryptString = value; }
        }
    }
}
