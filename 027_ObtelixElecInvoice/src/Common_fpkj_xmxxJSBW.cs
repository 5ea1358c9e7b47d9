/*
 * Carries one line item of an invoice and is collected in LzInvoiceHYdataJSBW.common_fpkj_xmxx.
 * Every value, including quantity, unit price, amount, rate and tax, is a string, so the class
 * does no arithmetic and enforces no relation among them; formatting such as decimal places is
 * left entirely to whoever fills it.
 */
namespace Obtelix.ElecInvoice
{
    public class Common_fpkj_xmxxJSBW
    {
        /// <summary>
        /// fphxz, yhzcbs, lslbs and zzstsgl are flag-like values held as free text; no set of
        /// allowed codes is enforced here.
        /// </summary>
        private string _fphxz;
        private string _spbm;
        private string _zxbm;
        private string _yhzcbs;
        private string _lslbs;
        private string _zzstsgl;
        private string _xmmc;
        private string _ggxh;
        private string _dw;
        /// <summary>
        /// xmsl, xmdj and xmje are independent: setting xmsl to "2" and xmdj to "50" leaves xmje
        /// untouched, still null or whatever was last set, so "100" appears only if a caller stores
        /// it.
        /// </summary>
        private string _xmsl;
        private string _xmdj;
        private string _xmje;
        /// <summary>
        /// sl and se are likewise unlinked; with xmje "100" and sl "0.13" the class does not
        /// produce se "13", and se keeps whatever value was set, or null.
        /// </summary>
        private string _sl;
        private string _se;
        /// <summary>
        /// 发票行性质
        /// </summary>
        public string fphxz
        {
            get { return _fphxz; }
            set { _fphxz = value; }
        }
        /// <summary>
        /// 商品编码
        /// </summary>
        public string spbm
        {
            get { return _spbm; }
            set { _spbm = value; }
        }
        /// <summary>
        /// 自行编码
        /// </summary>
        public string zxbm
        {
            get { return _zxbm; }
            set { _zxbm = value; }
        }
        /// <summary>
        /// 优惠政策标识
        /// </summary>
        public string yhzcbs
        {
            get { return _yhzcbs; }
            set { _yhzcbs = value; }
        }
        /// <summary>
        /// 零税率标识
        /// </summary>
        public string lslbs
        {
            get { return _lslbs; }
            set { _lslbs = value; }
        }
        /// <summary>
        /// 增值税特殊管理
        /// </summary>
        public string zzstsgl
        {
            get { return _zzstsgl; }
            set { _zzstsgl = value; }
        }
        /// <summary>
        /// 项目名称
        /// </summary>
        public string xmmc
        {
            get { return _xmmc; }
            set { _xmmc = value; }
        }
        /// <summary>
        /// 规格型号
        /// </summary>
        public string ggxh
        {
            get { return _ggxh; }
            set { _ggxh = value; }
        }
        /// <summary>
        /// 单位
        /// </summary>
        public string dw
        {
            get { return _dw; }
            set { _dw = value; }
        }
        /// <summary>
        /// 项目数量
        /// </summary>
        public string xmsl
        {
            get { return _xmsl; }
            set { _xmsl = value; }
        }
        /// <summary>
        /// 项目单价
        /// </summary>
        public string xmdj
        {
            get { return _xmdj; }
            set { _xmdj = value; }
        }
        /// <summary>
        /// 项目金额
        /// </summary>
        public string xmje
        {
            get { return _xmje; }
            set { _xmje = value; }
        }
        /// <summary>
        /// 税率
        /// </summary>
        public string sl
        {
            get { return _sl; }
            set { _sl = value; }
        }
        /// <summary>
        /// 税额
        /// </summary>
        public string se
        {
            get { return _se; }
            set { _se = value; }
        }
    }
}
