/*
 * Models a nested reply: a message code and message text, with a data object whose only field is a
 * result string.
 */
namespace WyglClass.StoreHouseNew.Entity
{
    public class HTReturngMsg
    {
        private string _msgCode;

        public string msgCode
        {
            get { return _msgCode; }
            set { _msgCode = value; }
        }
        private string _message;

        public string message
        {
            get { return _message; }
            set { _message = value; }
        }
        /// <summary>
        /// data stays null until set, so check it before reading data.result.
        /// </summary>
        private HTReturngData _data;

        public HTReturngData data
        {
            get { return _data; }
            set { _data = value; }
        }
    }
    public class HTReturngData
    {
        private string _result;

        public string result
        {
            get { return _result; }
            set { _result = value; }
        }

    }
}
