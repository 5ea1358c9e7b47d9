/*
 * An outer request envelope of two strings, the company tax number and the request body, which
 * this class stores as given without encrypting or checking it.
 */
namespace Obtelix.ElecInvoice
{
    /// <summary>
    /// 电子发票开票请求报文
    /// </summary>
    public class SzAisinoDzfp
    {
        private string _QYSH;//企业税号

        public string QYSH
        {
            get { return _QYSH; }
            set { _QYSH = value; }
        }
        private string _CONTENT;//发票请求报文体,加密数据

        public string CONTENT
        {
            get { return _CONTENT; }
            set { _CONTENT = value; }
        }
    }
}
