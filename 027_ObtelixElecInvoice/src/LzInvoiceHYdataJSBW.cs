/*
 * Holds the business data of an issuing request, reached through InvoiceBW.data: issuer identity,
 * order, coding version, seller and buyer blocks, the people named on the invoice, a reference to
 * an original invoice, totals, remark, contact details, itype, invoice type and the list of line
 * items. Every scalar is a string and every accessor just stores or returns its field, so no total
 * is recomputed, no code is validated and any member left unassigned is null. The line items are
 * Common_fpkj_xmxxJSBW objects held in a list whose reference is kept exactly as assigned.
 */
using System.Collections.Generic;

namespace Obtelix.ElecInvoice
{
    /// <summary>
    /// Several of its fields overlap HzInvoiceHYdataJSBW by name, but the classes are separate, so
    /// code that builds both has to fill each one itself.
    /// </summary>
    public class LzInvoiceHYdataJSBW
    {
        private string _data_resources;
        private string _nsrsbh;
        private string _skph;
        private string _order_num;
        private string _bmb_bbh;
        private string _zsfs;
        private string _tspz;
        /// <summary>
        /// The xsf_ seller group and the gmf_ buyer group are parallel sets of four strings,
        /// _nsrsbh, _mc, _dzdh and _yhzh; the class requires none of them.
        /// </summary>
        private string _xsf_nsrsbh;
        private string _xsf_mc;
        private string _xsf_dzdh;
        private string _xsf_yhzh;
        private string _gmf_nsrsbh;
        private string _gmf_mc;
        private string _gmf_dzdh;
        private string _gmf_yhzh;
        private string _kpr;
        private string _skr;
        private string _fhr;
        /// <summary>
        /// yfp_dm and yfp_hm exist here as well as in HzInvoiceHYdataJSBW; the class stores them
        /// for any request and does not check whether the request is a reversal.
        /// </summary>
        private string _yfp_dm;
        private string _yfp_hm;
        /// <summary>
        /// jshj, hjje and hjse are not derived from each other or from the line items: with hjje
        /// "100" and hjse "13" set, jshj stays null until "113" is stored explicitly, and changing
        /// a line's xmje leaves all three untouched.
        /// </summary>
        private string _jshj;
        private string _hjje;
        private string _hjse;
        /// <summary>
        /// kce is likewise a plain string with no effect on the totals held here.
        /// </summary>
        private string _kce;
        private string _bz;
        /// <summary>
        /// jff_phone and jff_email are independent strings; the class accepts both, either or
        /// neither.
        /// </summary>
        private string _jff_phone;
        private string _jff_email;
        /// <summary>
        /// itype holds its code as text, so a value other than the two listed is stored as-is.
        /// </summary>
        private string _itype;
        private string _fplxdm;
        /// <summary>
        /// The list starts null, not empty; reading common_fpkj_xmxx before assigning it yields
        /// null, so a caller adding items has to assign a list first.
        /// </summary>
        private List<Common_fpkj_xmxxJSBW> _common_fpkj_xmxx;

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
        /// 编码表版本号
        /// </summary>
        public string bmb_bbh
        {
            get { return _bmb_bbh; }
            set { _bmb_bbh = value; }
        }
        /// <summary>
        /// 开票方式
        /// </summary>
        public string zsfs
        {
            get { return _zsfs; }
            set { _zsfs = value; }
        }
        /// <summary>
        /// 特殊票种
        /// </summary>
        public string tspz
        {
            get { return _tspz; }
            set { _tspz = value; }
        }
        /// <summary>
        /// 销方税号（红必传）
        /// </summary>
        public string xsf_nsrsbh
        {
            get { return _xsf_nsrsbh; }
            set { _xsf_nsrsbh = value; }
        }
        /// <summary>
        /// 销方名称（红必传）
        /// </summary>
        public string xsf_mc
        {
            get { return _xsf_mc; }
            set { _xsf_mc = value; }
        }
        /// <summary>
        /// 销方电话（红必传）
        /// </summary>
        public string xsf_dzdh
        {
            get { return _xsf_dzdh; }
            set { _xsf_dzdh = value; }
        }
        /// <summary>
        /// 销方账号（红必传）
        /// </summary>
        public string xsf_yhzh
        {
            get { return _xsf_yhzh; }
            set { _xsf_yhzh = value; }
        }
        /// <summary>
        /// 购方税号
        /// </summary>
        public string gmf_nsrsbh
        {
            get { return _gmf_nsrsbh; }
            set { _gmf_nsrsbh = value; }
        }
        /// <summary>
        /// 购方名称
        /// </summary>
        public string gmf_mc
        {
            get { return _gmf_mc; }
            set { _gmf_mc = value; }
        }
        /// <summary>
        /// 购方电话
        /// </summary>
        public string gmf_dzdh
        {
            get { return _gmf_dzdh; }
            set { _gmf_dzdh = value; }
        }
        /// <summary>
        /// 购方账号
        /// </summary>
        public string gmf_yhzh
        {
            get { return _gmf_yhzh; }
            set { _gmf_yhzh = value; }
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
        /// 价税合计
        /// </summary>
        public string jshj
        {
            get { return _jshj; }
            set { _jshj = value; }
        }
        /// <summary>
        /// 合计金额
        /// </summary>
        public string hjje
        {
            get { return _hjje; }
            set { _hjje = value; }
        }
        /// <summary>
        /// 合计税额
        /// </summary>
        public string hjse
        {
            get { return _hjse; }
            set { _hjse = value; }
        }
        /// <summary>
        /// 扣除额
        /// </summary>
        public string kce
        {
            get { return _kce; }
            set { _kce = value; }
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
        /// 联系电话
        /// </summary>
        public string jff_phone
        {
            get { return _jff_phone; }
            set { _jff_phone = value; }
        }
        /// <summary>
        /// 联系邮箱
        /// </summary>
        public string jff_email
        {
            get { return _jff_email; }
            set { _jff_email = value; }
        }
        /// <summary>
        /// 1-交付，2-领用
        /// </summary>
        public string itype
        {
            get { return _itype; }
            set { _itype = value; }
        }
        /// <summary>
        /// 发票类型
        /// </summary>
        public string fplxdm
        {
            get { return _fplxdm; }
            set { _fplxdm = value; }
        }
        /// <summary>
        /// 商品列表
        /// </summary>
        public List<Common_fpkj_xmxxJSBW> common_fpkj_xmxx
        {
            get { return _common_fpkj_xmxx; }
            // The setter keeps the caller's list reference rather than copying it, so items added
            // to that list afterwards appear here, and one list assigned to two instances is
            // shared.
            set { _common_fpkj_xmxx = value; }
        }
    }

}
