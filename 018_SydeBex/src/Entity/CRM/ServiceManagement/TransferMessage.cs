/*
 * Result envelope with code, message, data and now as strings, a bool success and an untyped
 * exData. success and code are separate fields, so nothing keeps them consistent.
 */
namespace SydeBex.Entity.CRM.ServiceManagement
{
    //所有转单结果的结构
    public class TransferMessage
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
        private string _data;
        public string data
        {
            get { return _data; }
            set { _data = value; }
        }

        private string _now;
        public string now
        {
            get { return _now; }
            set { _now = value; }
        }
        private bool _success;
        public bool success
        {
            get { return _success; }
            set { _success = value; }
        }
        /// <summary>
        /// exData is typed object, so readers must cast or type-check it, and a value type stored
        /// here is boxed.
        /// </summary>
        private object _exData;
        public object exData
        {
            get { return _exData; }
            set { _exData = value; }
        }

    }
}
