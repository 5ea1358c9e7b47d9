/*
 * Holds the openid and appsecret pair as plain strings that stay null until set and are not
 * validated.
 */
namespace Obtelix.ElecInvoice
{
    public class TokenJSBW
    {
        private string _openid;
        private string _appsecret;
        /// <summary>
        /// openid
        /// </summary>
        public string openid
        {
            get { return _openid; }
            set { _openid = value; }
        }
        /// <summary>
        /// 秘钥
        /// </summary>
        public string appsecret
        {
            get { return _appsecret; }
            set { _appsecret = value; }
        }
    }
}
