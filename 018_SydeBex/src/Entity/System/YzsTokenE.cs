/*
 * Gathers one login's values in a single mutable object: staff number, password, uid, a URL and an
 * apiUrl, an access token, a login count, and a session key and secret. Nothing here computes or
 * checks any of them, so keeping them consistent is up to the code that sets them.
 */
namespace SydeBex.Entity.System
{
    public class YzsTokenE
    {
        private string _staffNo;

        public string staffNo
        {
            get { return _staffNo; }
            set { _staffNo = value; }
        }

        private string _password;

        public string password
        {
            get { return _password; }
            set { _password = value; }
        }

        private string _uid;

        public string uid
        {
            get { return _uid; }
            set { _uid = value; }
        }

        private string _url;

        public string URL
        {
            get { return _url; }
            set { _url = value; }
        }

        private string _accessToken;

        public string accessToken
        {
            get { return _accessToken; }
            set { _accessToken = value; }
        }

        /// <summary>
        /// loginCount starts at 0 and changes only when a caller sets it; this class never
        /// increments it.
        /// </summary>
        private int _loginCount;

        public int loginCount
        {
            get { return _loginCount; }
            set { _loginCount = value; }
        }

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

        private string _apiUrl;

        public string apiUrl
        {
            get { return _apiUrl; }
            set { _apiUrl = value; }
        }
    }
}
