/*
 * Holds a session_key and session_secret string pair, named the same as the matching properties of
 * YzsTokenE.
 */
namespace SydeBex.Entity.System
{
    public class YzsMd5KeyE
    {
        private string _sessionKey;

        public string session_key
        {
            get { return _sessionKey; }
            set { _sessionKey = value; }
        }

        private string _sessionSecret;

        public string session_secret
        {
            get { return _sessionSecret; }
            set { _sessionSecret = value; }
        }
    }

}
