/*
 * Gets a mobile single sign-on login URL for an account by calling TravelInterface.GetSsoLoginUrl
 * with the account and "Mobile".
 */
using Obtelix.Interface;

namespace SydeBex.BLL.OA
{
    public class TravelQueryE
    {
        private string _account;

        public string Account
        {
            get { return _account; }
            set { _account = value; }
        }

        public string GetSSOUrl(string account)
        {
            string url;

            TravelInterface sso = new TravelInterface();
            url = sso.GetSsoLoginUrl(account, "Mobile");
            return url;
        }
    }

}
