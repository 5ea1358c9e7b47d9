/*
 * Holds an access token and its expire_in value, both as strings, so the expiry is never parsed
 * into a number or a time here; nothing in the class tracks when the token lapses.
 */
using System.Web;

namespace Obtelix.ElecInvoice
{
    public class TokenRowsJSBW
    {
        private string _expire_in;
        private string _access_token;
        /// <summary>
        /// 有效时间
        /// </summary>
        public string expire_in
        {
            get { return _expire_in; }
            set { _expire_in = value; }
        }
        /// <summary>
        /// token
        /// </summary>
        public string access_token
        {
            get { return _access_token; }
            set { _access_token = value; }
        }
    }
}
