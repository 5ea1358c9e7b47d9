/*
 * Wraps a PDF download request in the same shape as Invoice2JSBW: access_token and serviceKey sit
 * beside a PdfByteJSBW in data, which names the taxpayer and order through nsrsbh and order_num.
 * No member is checked or defaulted.
 */
using System.Web;

namespace Obtelix.ElecInvoice
{
    public class Invoice3JSBW
    {
        private string _access_token;
        private string _serviceKey;
        private PdfByteJSBW _data;
        /// <summary>
        /// 秘钥
        /// </summary>
        public string access_token
        {
            get { return _access_token; }
            set { _access_token = value; }
        }
        /// <summary>
        /// 服务key
        /// </summary>
        public string serviceKey
        {
            get { return _serviceKey; }
            set { _serviceKey = value; }
        }
        /// <summary>
        /// PDF下载业务数据
        /// </summary>
        public PdfByteJSBW data
        {
            get { return _data; }
            set { _data = value; }
        }
    }
}
