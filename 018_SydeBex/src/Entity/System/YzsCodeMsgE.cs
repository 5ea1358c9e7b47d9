/*
 * Wraps a result as an int code, two message strings and a payload of type T, each readable and
 * writable with no checks.
 */
namespace SydeBex.Entity.System
{
    public class YzsCodeMsgE<T>
    {
        private int _code;

        public int code
        {
            get { return _code; }
            set { _code = value; }
        }

        private string _msgCn;

        public string msg_cn
        {
            get { return _msgCn; }
            set { _msgCn = value; }
        }

        private string _msgEn;

        public string msg_en
        {
            get { return _msgEn; }
            set { _msgEn = value; }
        }

        /// <summary>
        /// T has no constraint, so data starts as default(T), which is null for a reference type.
        /// </summary>
        private T _data;

        public T data
        {
            get { return _data; }
            set { _data = value; }
        }
    }
}
