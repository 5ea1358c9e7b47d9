/*
 * Defines plain data holders for an electronic invoice service: three request wrappers, the
 * invoice payloads they carry, invoice line items, a PDF lookup request and its result. Invoice,
 * Invoice2 and Invoice3 each pair access_token and serviceKey with one payload: LzInvoiceHYdata
 * (with line items), HzInvoiceHYdata (without them) and PdfByte, in that order. Every property is
 * a bare get/set over its own private field, with no constructors, defaults or checks. Null, empty
 * or malformed values pass through unchanged, and nested objects and lists stay null until a
 * caller assigns them.
 */
using System.Collections.Generic;
using System.Web;

namespace Obtelix.ElecInvoice
{
    /// <summary>
    /// 随单明细开票
    /// </summary>
    public class Invoice
    {
        /// <summary>
        /// The token and key are stored as given; nothing here checks that they are set, so an
        /// unassigned one reads back as null.
        /// </summary>
        private string _access_token;
        private string _serviceKey;
        /// <summary>
        /// Stays null until assigned; a caller must build an LzInvoiceHYdata and set it before
        /// anything reads data.
        /// </summary>
        private LzInvoiceHYdata _data;
        /// <summary>
        /// 授权码
        /// </summary>
        public string access_token
        {
            get { return _access_token; }
            set { _access_token = value; }
        }
        /// <summary>
        /// 服务码
        /// </summary>
        public string serviceKey
        {
            get { return _serviceKey; }
            set { _serviceKey = value; }
        }
        /// <summary>
        /// Returns the stored reference itself, so edits made through the returned object change
        /// this wrapper's payload too.
        /// </summary>
        public LzInvoiceHYdata data
        {
            get { return _data; }
            set { _data = value; }
        }
    }
    /// <summary>
    /// 杭州随单汇总开票
    /// </summary>
    public class Invoice2
    {
        /// <summary>
        /// Same credential pair as Invoice, but there is no shared base type or interface, so code
        /// filling credentials must handle each wrapper class separately.
        /// </summary>
        private string _access_token;
        private string _serviceKey;
        /// <summary>
        /// Unlike LzInvoiceHYdata, this payload has no line-item list and no amount fields, so
        /// totals cannot be carried in this request.
        /// </summary>
        private HzInvoiceHYdata _data;
        /// <summary>
        /// 授权码
        /// </summary>
        public string access_token
        {
            get { return _access_token; }
            set { _access_token = value; }
        }
        /// <summary>
        /// 服务码
        /// </summary>
        public string serviceKey
        {
            get { return _serviceKey; }
            set { _serviceKey = value; }
        }
        public HzInvoiceHYdata data
        {
            get { return _data; }
            set { _data = value; }
        }
    }
    /// <summary>
    /// 获取发票pdf文件
    /// </summary>
    public class Invoice3
    {
        /// <summary>
        /// Same credential pair again; only the payload type distinguishes the three wrappers.
        /// </summary>
        private string _access_token;
        private string _serviceKey;
        /// <summary>
        /// Null until set; it holds only the lookup keys, not invoice content.
        /// </summary>
        private PdfByte _data;
        /// <summary>
        /// 授权码
        /// </summary>
        public string access_token
        {
            get { return _access_token; }
            set { _access_token = value; }
        }
        /// <summary>
        /// 服务码
        /// </summary>
        public string serviceKey
        {
            get { return _serviceKey; }
            set { _serviceKey = value; }
        }
        public PdfByte data
        {
            get { return _data; }
            set { _data = value; }
        }
    }
    
    /// <summary>
    /// 发票业务数据
    /// </summary>
    public class LzInvoiceHYdata
    {
        /// <summary>
        /// Every scalar field is a string, including flags, amounts and counts, so the exact text a
        /// caller sets is kept and no numeric parsing or rounding happens here.
        /// </summary>
        private string _data_resources;
        /// <summary>
        /// Both nsrsbh and xsf_nsrsbh exist, and nothing links them: setting one leaves the other
        /// unchanged, so a caller that needs both filled must set both.
        /// </summary>
        private string _nsrsbh;
        private string _skph;
        private string _order_num;
        private string _bmb_bbh;
        /// <summary>
        /// Stored as text and never compared against "0" or "1"; any other string is accepted as
        /// is.
        /// </summary>
        private string _zsfs;
        private string _tspz;
        private string _xsf_nsrsbh;

        /// <summary>
        /// The xsf_ group and the gmf_ group have matching shapes, and each field is independent,
        /// with no requirement that any of them be filled.
        /// </summary>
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
        private string _yfp_dm;
        private string _yfp_hm;
        /// <summary>
        /// None of the totals is computed here: jshj, hjje and hjse are separate strings, so a
        /// caller that changes line items must recompute and set all three itself.
        /// </summary>
        private string _jshj;
        private string _hjje;
        private string _hjse;
        private string _kce;
        private string _bz;
        private string _kpzdbs;

        /// <summary>
        /// Null until assigned; calling Add through common_fpkj_xmxx before setting a list throws a
        /// NullReferenceException.
        /// </summary>
        private List<Common_fpkj_xmxx> _common_fpkj_xmxx;
        /// <summary>
        /// 系统来源室随心开
        /// </summary>
        public string data_resources
        {
            get { return _data_resources; }
            set { _data_resources = value; }
        }
        /// <summary>
        /// 销方纳税人识别号
        /// </summary>
        public string nsrsbh
        {
            get { return _nsrsbh; }
            set { _nsrsbh = value; }
        }
        /// <summary>
        /// 票类型
        /// </summary>
        public string skph
        {
            get { return _skph; }
            set { _skph = value; }
        }
        /// <summary>
        /// 系统订单号
        /// </summary>
        public string order_num
        {
            get { return _order_num; }
            set { _order_num = value; }
        }
        /// <summary>
        /// 编码表版本号，可以不填，如果要填就填"32.0"
        /// </summary>
        public string bmb_bbh
        {
            // Keeping this as a string preserves the text "32.0" exactly, where a numeric type
            // could store it as 32.
            get { return _bmb_bbh; }
            set { _bmb_bbh = value; }
        }
        /// <summary>
        /// 0 正数还是 1负数发票
        /// </summary>
        public string zsfs
        {
            get { return _zsfs; }
            set { _zsfs = value; }
        }
        /// <summary>
        /// 0 普通发票 还是 1 禽药品发票
        /// </summary>
        public string tspz
        {
            get { return _tspz; }
            set { _tspz = value; }
        }
        /// <summary>
        /// 销方纳税人识别号 
        /// </summary>
        public string xsf_nsrsbh
        {
            get { return _xsf_nsrsbh; }
            set { _xsf_nsrsbh = value; }
        }
        public string xsf_mc
        {
            get { return _xsf_mc; }
            set { _xsf_mc = value; }
        }
        public string xsf_dzdh
        {
            get { return _xsf_dzdh; }
            set { _xsf_dzdh = value; }
        }
        public string xsf_yhzh
        {
            get { return _xsf_yhzh; }
            set { _xsf_yhzh = value; }
        }
        public string gmf_nsrsbh
        {
            get { return _gmf_nsrsbh; }
            set { _gmf_nsrsbh = value; }
        }
        public string gmf_mc
        {
            get { return _gmf_mc; }
            set { _gmf_mc = value; }
        }
        public string gmf_dzdh
        {
            get { return _gmf_dzdh; }
            set { _gmf_dzdh = value; }
        }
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
        public string skr
        {
            get { return _skr; }
            set { _skr = value; }
        }
        public string fhr
        {
            get { return _fhr; }
            set { _fhr = value; }
        }
        /// <summary>
        /// 当为蓝字发票时候，这个字段将被忽略
        /// </summary>
        public string yfp_dm
        {
            // The value is stored whatever zsfs holds; nothing in this class clears it for a blue
            // invoice.
            get { return _yfp_dm; }
            set { _yfp_dm = value; }
        }
        /// <summary>
        /// 当为蓝字发票时候，这个字段将被忽略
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
        /// 可抵扣税额
        /// </summary>
        public string kce
        {
            get { return _kce; }
            set { _kce = value; }
        }
        /// <summary>
        /// 被征方备注
        /// </summary>
        public string bz
        {
            get { return _bz; }
            set { _bz = value; }
        }
        /// <summary>
        /// 可以从网站上获得开票终端标识符，要求唯一。注意就算是“今年第二税务局测试服务器(测试)”也要用正式的开票终端标识符
        /// </summary>
        public string kpzdbs
        {
            // Uniqueness is not enforced here; two instances can hold the same kpzdbs.
            get { return _kpzdbs; }
            set { _kpzdbs = value; }
        }
        /// <summary>
        /// The setter replaces the whole list reference, and the getter returns the live list, so
        /// items added through it become part of this invoice data.
        /// </summary>
        public List<Common_fpkj_xmxx> common_fpkj_xmxx
        {
            get { return _common_fpkj_xmxx; }
            set { _common_fpkj_xmxx = value; }
        }
    }

    /// <summary>
    /// 杭州开票发票业务数据
    /// </summary>
    public class HzInvoiceHYdata
    {
        /// <summary>
        /// Carries identifiers, people and codes only, with no amounts or items, and every field is
        /// a string stored without checks.
        /// </summary>
        private string _data_resources;
        private string _nsrsbh;
        private string _skph;
        private string _order_num;
        private string _kpr;
        private string _skr;
        private string _fhr;
        private string _yfp_dm;
        private string _yfp_hm;
        private string _kpzdbs;
        /// <summary>
        /// Stored as text so a code such as "01" keeps its leading zero; parsed as an int it would
        /// become 1.
        /// </summary>
        private string _sslkjly;
        /// <summary>
        /// Any string is accepted, so "22" and a code outside the listed ones, such as "99", are
        /// stored alike.
        /// </summary>
        private string _chyydm;
        private string _bz;

        /// <summary>
        /// 系统来源室随心开
        /// </summary>
        public string data_resources
        {
            get { return _data_resources; }
            set { _data_resources = value; }
        }
        public string nsrsbh
        {
            get { return _nsrsbh; }
            set { _nsrsbh = value; }
        }
        public string skph
        {
            get { return _skph; }
            set { _skph = value; }
        }
        /// <summary>
        /// 系统订单号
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
        public string skr
        {
            get { return _skr; }
            set { _skr = value; }
        }
        public string fhr
        {
            get { return _fhr; }
            set { _fhr = value; }
        }
        /// <summary>
        /// 蓝字发票的原发票代码
        /// </summary>
        public string yfp_dm
        {
            get { return _yfp_dm; }
            set { _yfp_dm = value; }
        }
        /// <summary>
        /// 蓝字发票的原发票号码
        /// </summary>
        public string yfp_hm
        {
            get { return _yfp_hm; }
            set { _yfp_hm = value; }
        }
        /// <summary>
        /// 可以从网站上获得开票终端标识符，要求唯一。注意就算是“今年第二税务局测试服务器(测试)”也要用正式的开票终端标识符
        /// </summary>
        public string kpzdbs
        {
            get { return _kpzdbs; }
            set { _kpzdbs = value; }
        }
        /// <summary>
        /// 算税口径来源
        ///  01 销方：开票方（商家）
        /// 02 购方：受票方（客户）
        /// </summary>
        public string sslkjly
        {
            get { return _sslkjly; }
            set { _sslkjly = value; }
        }
        /// <summary>
        /// 开票业务类型
        /// 15 不动产租赁
        /// 16 非货物运输服务
        /// 17 国际运输服务
        /// 22 一般销货
        /// 23 交通票
        /// 25 收费公路车
        /// 35 铁路车票通
        /// 73 保险产品
        /// 78 停车费
        /// </summary>
        public string chyydm
        {
            get { return _chyydm; }
            set { _chyydm = value; }
        }
        /// <summary>
        /// 被征方备注
        /// </summary>
        public string bz
        {
            get { return _bz; }
            set { _bz = value; }
        }
    }

    /// <summary>
    /// 发票明细业务数据
    /// </summary>
    public class Common_fpkj_xmxx
    {
        /// <summary>
        /// All quantities, prices, amounts and tax values are strings, and nothing here checks
        /// xmsl, xmdj, xmje, sl and se against each other; a caller that changes one must keep the
        /// others consistent itself.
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
        private string _xmsl;
        private string _xmdj;
        private string _xmje;
        /// <summary>
        /// Kept as the caller's text, so this class fixes no format for the rate.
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
    /// <summary>
    /// 获取发票pdf文件
    /// </summary>
    public class PdfByte
    {
        /// <summary>
        /// The pair nsrsbh and order_num has the same names as fields in LzInvoiceHYdata and
        /// HzInvoiceHYdata.
        /// </summary>
        private string _nsrsbh;
        private string _order_num;
        /// <summary>
        /// Only "1" and "0" are described, but any string, including null, is stored unchanged.
        /// </summary>
        private string _isimg;
        /// <summary>
        /// 销方纳税人识别号 税控id
        /// </summary>
        public string nsrsbh
        {
            get { return _nsrsbh; }
            set { _nsrsbh = value; }
        }
        /// <summary>
        /// 系统订单号
        /// </summary>
        public string order_num
        {
            get { return _order_num; }
            set { _order_num = value; }
        }
        /// <summary>
        /// 是否获取转成base64的图片  1 获取 0 不获取
        /// </summary>
        public string isimg
        {
            get { return _isimg; }
            set { _isimg = value; }
        }
    }
    /// <summary>
    /// Holds one reply: msg, result and total are strings not tied to each other, and rows is a
    /// single PdfRows object rather than a collection, whatever total says.
    /// </summary>
    public class PdfResult
    {
        private string _msg;
        private string _result;
        private string _total;
        /// <summary>
        /// Null until set, so a reader must check rows before reading fp_url, qd_url or qrcodeurl.
        /// </summary>
        private PdfRows _rows;

        public string msg
        {
            get { return _msg; }
            set { _msg = value; }
        }
        public string result
        {
            get { return _result; }
            set { _result = value; }
        }
        public string total
        {
            get { return _total; }
            set { _total = value; }
        }
        public PdfRows rows
        {
            get { return _rows; }
            set { _rows = value; }
        }
    }
    public class PdfRows
    {
        /// <summary>
        /// The three links are plain strings, not checked as URIs, and each may be null or empty
        /// independently of the others.
        /// </summary>
        private string _fp_url;
        private string _qd_url;
        private string _qrcodeurl;

        /// <summary>
        /// 电子发票pdf下载
        /// </summary>
        public string fp_url
        {
            get { return _fp_url; }
            set { _fp_url = value; }
        }
        /// <summary>
        /// 清单pdf下载
        /// </summary>
        public string qd_url
        {
            get { return _qd_url; }
            set { _qd_url = value; }
        }
        /// <summary>
        /// 电子发票二维码
        /// </summary>
        public string qrcodeurl
        {
            get { return _qrcodeurl; }
            set { _qrcodeurl = value; }
        }
    }
}
