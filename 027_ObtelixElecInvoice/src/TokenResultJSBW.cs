/*
 * Mirrors the msg, result and total envelope of BussResultJSBW, but its rows is a single TokenRows
 * object rather than a list. The three envelope members are held as text, not numbers, and rows
 * stays null until assigned.
 */
using System.Web;

namespace Obtelix.ElecInvoice
{
    public class TokenResultJSBW
    {
        private string _msg;
        private string _result;
        private string _total;
        private TokenRows _rows;
        /// <summary>
        /// 错误描述
        /// </summary>
        public string msg
        {
            get { return _msg; }
            set { _msg = value; }
        }
        /// <summary>
        /// 返回编码
        /// </summary>
        public string result
        {
            get { return _result; }
            set { _result = value; }
        }
        /// <summary>
        /// 返回对象
        /// </summary>
        public string total
        {
            get { return _total; }
            set { _total = value; }
        }
        /// <summary>
        /// 返回内容
        /// </summary>
        public TokenRows rows
        {
            get { return _rows; }
            set { _rows = value; }
        }
    }
}
