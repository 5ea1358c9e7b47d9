/*
 * Wraps an issuing request: access_token and serviceKey as in Invoice2JSBW and Invoice3JSBW, a
 * LzInvoiceHYdataJSBW in data, plus tdywxx and tdyslxdm for property details. All members start
 * null and are held by reference or as plain strings.
 */
using System.Web;

namespace Obtelix.ElecInvoice
{
    public class InvoiceBW
    {
        private string _access_token;
        private string _serviceKey;
        private HzInvoiceTdywxx _tdywxx;
        /// <summary>
        /// tdyslxdm is free text; nothing here links its value to which of tdywxx.jzfw or
        /// tdywxx.bdcjyzlfw is filled, so keeping the two consistent rests with whoever builds the
        /// object.
        /// </summary>
        private string _tdyslxdm;
        private LzInvoiceHYdataJSBW _data;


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
        /// 土地房产信息
        /// </summary>
        public HzInvoiceTdywxx tdywxx
        {
            get { return _tdywxx; }
            set { _tdywxx = value; }
        }
        /// <summary>
        /// 土地预审类型代码 0501：建筑物预审 0505：不动产登记预审
        /// </summary>
        public string tdyslxdm
        {
            get { return _tdyslxdm; }
            set { _tdyslxdm = value; }
        }
        /// <summary>
        /// 开票业务数据
        /// </summary>
        public LzInvoiceHYdataJSBW data
        {
            get { return _data; }
            set { _data = value; }
        }
    }
}
