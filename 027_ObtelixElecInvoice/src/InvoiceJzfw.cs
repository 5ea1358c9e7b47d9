/*
 * Holds the building-related block referenced by HzInvoiceTdywxx.jzfw; it shares kdsbz by name
 * with InvoiceBdcjyzlfw, but the two classes have no common base, so a kdsbz set on one is not
 * seen by the other.
 */
namespace Obtelix.ElecInvoice
{
    public class InvoiceJzfw
    {
        /// <summary>
        /// All five members are plain strings that start as null; no address format or code list is
        /// enforced.
        /// </summary>
        private string _jzfwfsd;
        private string _fsdxxdz;
        private string _jzxmmc;
        private string _kdsbz;
        private string _tdzzsxmbh;
        /// <summary>
        /// 建筑物方所在
        /// </summary>
        public string jzfwfsd
        {
            get { return _jzfwfsd; }
            set { _jzfwfsd = value; }
        }
        /// <summary>
        /// 坐落详细地址
        /// </summary>
        public string fsdxxdz
        {
            get { return _fsdxxdz; }
            set { _fsdxxdz = value; }
        }
        /// <summary>
        /// 建筑项目名称
        /// </summary>
        public string jzxmmc
        {
            get { return _jzxmmc; }
            set { _jzxmmc = value; }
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
        /// 土地证载宗项目编号
        /// </summary>
        public string tdzzsxmbh
        {
            get { return _tdzzsxmbh; }
            set { _tdzzsxmbh = value; }
        }
    }
}
