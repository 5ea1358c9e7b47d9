/*
 * Describes one invoice entry inside BussResultJSBW.rows, with the same string fields as that
 * class's top-level invoice fields plus qpm; it is a bare holder with no parsing, so kprq and the
 * codes stay as the text they were given.
 */
namespace Obtelix.ElecInvoice
{
    public class BussRowsJSBW
    {
        private string _pdf_key;
        private string _fp_hm;
        private string _fp_dm;
        private string _kprq;
        private string _url;
        /// <summary>
        /// qpm exists only in this row type, not in BussResultJSBW, so reading it needs a row from
        /// rows rather than the top-level result.
        /// </summary>
        private string _qpm;
        /// <summary>
        /// pdf_key
        /// </summary>
        public string pdf_key
        {
            get { return _pdf_key; }
            set { _pdf_key = value; }
        }
        /// <summary>
        /// 发票号码
        /// </summary>
        public string fp_hm
        {
            get { return _fp_hm; }
            set { _fp_hm = value; }
        }
        /// <summary>
        /// 发票代码
        /// </summary>
        public string fp_dm
        {
            get { return _fp_dm; }
            set { _fp_dm = value; }
        }
        /// <summary>
        /// 开票日期
        /// </summary>
        public string kprq
        {
            get { return _kprq; }
            set { _kprq = value; }
        }
        /// <summary>
        /// 单张发票PDF下载地址
        /// </summary>
        public string url
        {
            get { return _url; }
            set { _url = value; }
        }
        /// <summary>
        /// 签票名
        /// </summary>
        public string qpm
        {
            get { return _qpm; }
            set { _qpm = value; }
        }
    }
}
