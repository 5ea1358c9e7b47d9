/*
 * Carries response shapes of the form code, message, data. In TokenEntity, data is a nested
 * DataEntity that holds a token string. In RetEntity, data is a plain string. All three types are
 * plain get/set properties with no logic.
 */
namespace WyglClass.Charge.Entity
{
    public class TokenEntity
    {
        private string _code;
        public string code
        {
            get { return _code; }
            set { _code = value; }
        }

        private string _message;
        public string message
        {
            get { return _message; }
            set { _message = value; }
        }

        /// <summary>
        /// This is null until it is assigned, so read data.token only after checking data.
        /// </summary>
        private DataEntity _data;
        public DataEntity data
        {
            get { return _data; }
            set { _data = value; }
        }       
    }

    public class RetEntity
    {
        private string _code;
        public string code
        {
            get { return _code; }
            set { _code = value; }
        }

        private string _message;
        public string message
        {
            get { return _message; }
            set { _message = value; }
        }

        /// <summary>
        /// Unlike TokenEntity, the payload here is a raw string with no nested object.
        /// </summary>
        private string _data;
        public string data
        {
            get { return _data; }
            set { _data = value; }
        }
    }

    public class DataEntity
    {
        private string _token;
        public string token
        {
            get { return _token; }
            set { _token = value; }
        }
    }
}
