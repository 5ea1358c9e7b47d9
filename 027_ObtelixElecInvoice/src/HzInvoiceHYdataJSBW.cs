/*
 * Holds the business data that Invoice2JSBW.data carries for a reversal request: the issuer, the
 * order it belongs to, the people named on the invoice and the code and number of the original
 * invoice. All members are strings with plain get and set, so nothing is validated, trimmed or
 * defaulted, and unset members stay null.
 */
namespace Obtelix.ElecInvoice
{
    /// <summary>
    /// Unlike LzInvoiceHYdataJSBW it has no buyer, seller, totals or line-item list; it shares
    /// data_resources, nsrsbh, skph, order_num, kpr, skr, fhr, yfp_dm, yfp_hm and bz with that
    /// class by name, but the two types have no common base and no conversion between them exists
    /// in either class.
    /// </summary>
    public class HzInvoiceHYdataJSBW
    {
        private string _data_resources;
        private string _nsrsbh;
        private string _skph;
        private string _order_num;
        private string _kpr;
        private string _skr;
        private string _fhr;
        private string _yfp_dm;
        /// <summary>
        /// The class accepts null for yfp_dm and yfp_hm; nothing here enforces the requirement
        /// their comments state.
        /// </summary>
        private string _yfp_hm;
        private string _bz;
        private string _sslkjly;
        private string _chyydm;
        /// <summary>
        /// 数据来源
        /// </summary>
        public string data_resources
        {
            get { return _data_resources; }
            set { _data_resources = value; }
        }
        /// <summary>
        /// 纳税人识别号
        /// </summary>
        public string nsrsbh
        {
            get { return _nsrsbh; }
            set { _nsrsbh = value; }
        }
        /// <summary>
        /// 税控盘号
        /// </summary>
        public string skph
        {
            get { return _skph; }
            set { _skph = value; }
        }
        /// <summary>
        /// 订单号
        /// </summary>
        public string order_num
        {
            get { return _order_num; }
            set { _order_num = value; }
        }
        /// <summary>
        /// 开票人
        /// </summary>
        public string kpr
        {
            get { return _kpr; }
            set { _kpr = value; }
        }
        /// <summary>
        /// 收款人
        /// </summary>
        public string skr
        {
            get { return _skr; }
            set { _skr = value; }
        }
        /// <summary>
        /// 复核人
        /// </summary>
        public string fhr
        {
            get { return _fhr; }
            set { _fhr = value; }
        }
        /// <summary>
        /// 原发票代码(红必传)
        /// </summary>
        public string yfp_dm
        {
            get { return _yfp_dm; }
            set { _yfp_dm = value; }
        }
        /// <summary>
        /// 原发票号码(红必传)
        /// </summary>
        public string yfp_hm
        {
            get { return _yfp_hm; }
            set { _yfp_hm = value; }
        }
        /// <summary>
        /// 备注
        /// </summary>
        public string bz
        {
            get { return _bz; }
            set { _bz = value; }
        }
        /// <summary>
        /// 手输发票跨域代码
        /// </summary>
        public string sslkjly
        {
            get { return _sslkjly; }
            set { _sslkjly = value; }
        }
        /// <summary>
        /// 手输发票所在地（省市）行政区划代码
        /// </summary>
        public string chyydm
        {
            get { return _chyydm; }
            set { _chyydm = value; }
        }
    }
}
