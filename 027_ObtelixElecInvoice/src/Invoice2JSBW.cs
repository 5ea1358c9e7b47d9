/*
 * Wraps a reversal request: access_token and serviceKey sit beside a HzInvoiceHYdataJSBW in data,
 * which stays null until assigned and is held by reference, so editing that object after
 * assignment changes what this wrapper holds.
 */
using System.Web;

namespace Obtelix.ElecInvoice
{
    public class Invoice2JSBW
    {
        private string _access_token;
        private string _serviceKey;
        private HzInvoiceHYdataJSBW _data;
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
        /// 红冲业务数据
        /// </summary>
        public HzInvoiceHYdataJSBW data
        {
            get { return _data; }
            set { _data = value; }
        }
    }
}
