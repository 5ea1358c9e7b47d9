/*
 * Holds the property block referenced by HzInvoiceTdywxx.bdcjyzlfw, with every field, including
 * the start and end values and the area unit, kept as a string and no checks between them.
 */
namespace Obtelix.ElecInvoice
{
    public class InvoiceBdcjyzlfw
    {
        private string _fwcqzshm;
        private string _bdcdz;
        private string _bdcxxdz;
        private string _zlqq;
        /// <summary>
        /// zlqq and zlqz are stored independently, so the class accepts an end value earlier than
        /// the start; no ordering check happens in this class.
        /// </summary>
        private string _zlqz;
        private string _kdsbz;
        /// <summary>
        /// mjdw takes its code as text; a value such as "3", outside the two listed codes, is
        /// stored without complaint.
        /// </summary>
        private string _mjdw;

        /// <summary>
        /// 房屋产权证产权人
        /// </summary>
        public string fwcqzshm
        {
            get { return _fwcqzshm; }
            set { _fwcqzshm = value; }
        }
        /// <summary>
        /// 不动产定着
        /// </summary>
        public string bdcdz
        {
            get { return _bdcdz; }
            set { _bdcdz = value; }
        }
        /// <summary>
        /// 不动产详细地址
        /// </summary>
        public string bdcxxdz
        {
            get { return _bdcxxdz; }
            set { _bdcxxdz = value; }
        }
        /// <summary>
        /// 证件起期
        /// </summary>
        public string zlqq
        {
            get { return _zlqq; }
            set { _zlqq = value; }
        }
        /// <summary>
        /// 证件止期
        /// </summary>
        public string zlqz
        {
            get { return _zlqz; }
            set { _zlqz = value; }
        }
        /// <summary>
        /// 可调剂使用标志
        /// </summary>
        public string kdsbz
        {
            get { return _kdsbz; }
            set { _kdsbz = value; }
        }
        /// <summary>
        /// 1-公顷，2-平方米
        /// </summary>
        public string mjdw
        {
            get { return _mjdw; }
            set { _mjdw = value; }
        }
    }
}
