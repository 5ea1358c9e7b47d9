/*
 * Holds a Url, a Remark, a UserID and an EncryptID as plain settable properties with no validation
 * or transformation.
 */
namespace SydeBex.Entity
{
    public class ShortUrlE
    {
        private string _url;
        public string Url
        {
            get { return this._url; }
            set { this._url = value; }
        }

        private string _remark;
        public string Remark
        {
            get { return this._remark; }
            set { this._remark = value; }
        }

        private long _userID;
        public long UserID
        {
            get { return this._userID; }
            set { this._userID = value; }
        }

        /// <summary>
        /// EncryptID is stored exactly as set. Nothing here encrypts or decrypts it, and it is not
        /// derived from UserID.
        /// </summary>
        private string _encryptID;
        public string EncryptID
        {
            get { return this._encryptID; }
            set { this._encryptID = value; }
        }


    }
}
