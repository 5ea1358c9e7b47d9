/*
 * Carries a result as an integer code and a text message; code starts at 0 and message at null,
 * and no code values are defined here.
 */
namespace SydeBex.Entity.Association
{
    /// <summary>
    /// 返回信息
    /// </summary>
    public class Message
    {
        private int _code;
        private string _message;
        /// <summary>
        /// 返回代码
        /// </summary>
        public int code
        {
            get { return _code; }
            set { _code = value; }
        }
        /// <summary>
        /// 错误信息
        /// </summary>
        public string message
        {
            get { return _message; }
            set { _message = value; }
        }
    }
}
