/*
 * Issues, queries, prints, invalidates and red-reverses electronic tax invoices for charge
 * payments and prepayments, over two kinds of remote call. The BOP client path logs in through
 * GetToken and sends typed requests, while PostQ (certificate-signed query string) and PostDX
 * (HMAC-signed Base64 envelope) post hand-built JSON. Each issuing method loads tax settings, runs
 * Charge_Bill_DisplayForDZFP for the lines and totals them. It then saves a pending record, posts,
 * and either polls or re-saves on success, or clears the record through DoFailDzBill on rejection.
 * Instance fields carry buyer data, and a non-empty YFPHM turns issuing into red invoices.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using com.baiwang.bop.client;
using com.baiwang.bop.client.impl;
using com.baiwang.bop.request;
using com.baiwang.bop.request.Impl.invoice.common;
using com.baiwang.bop.request.Impl.invoice.impl;
using com.baiwang.bop.request.impl;
using com.baiwang.bop.response.entity;
using COSystemLib.Ado;
using COSystemLib.Base;
using COSystemLib.Log;
using Newtonsoft.Json;

using Newtonsoft.Json.Linq;
using System.Threading;


namespace Obtelix.ElecInvoice
{
    /// <summary>
    /// 百望发票接口
    /// </summary>
    public class InvoiceBaiWang
    {
        /// <summary>
        /// Static logger shared by all instances. Every request and reply below is written both
        /// here and through t.InsertSystemLog.
        /// </summary>
        static COSystemLib.Log.ILogger dbLog = new COSystemLib.Log.DBLogger();

        /// <summary>
        /// Static PublicTools instance shared by all instances. It supplies tax settings, record
        /// saving, house lists and the system log.
        /// </summary>
        static PublicTools t = new PublicTools();

        #region 开票请求订单
        /// <summary>
        /// Body of the kp_async and ch_async calls in PostDZFPBillInfoBwQ. Newtonsoft uses the
        /// property names as JSON keys exactly as written, including the capitalised SerialNo. For
        /// red invoices the method throws the serialized object away and sends a four-field string
        /// instead.
        /// </summary>
        public class OrderD
        {
            public string SerialNo { get; set; }
            public string postTime { get; set; }
            public string originalCode { get; set; }
            public string reason { get; set; }
            public dOrder order { get; set; }
            public dInvoice invoice { get; set; }
            public List<dNotices> notices { get; set; }

            /// <summary>
            /// 动态参数
            /// </summary>
            public DynamicParams dynamicParams { get; set; }

            /// <summary>
            /// 扩展参数
            /// </summary>
            public ExtendedParams extendedParams { get; set; }
        }

        /// <summary>
        /// 动态参数
        /// </summary>
        public class DynamicParams
        {
            /// <summary>
            /// 回调地址
            /// </summary>
            public string callbackUrl { get; set; }
        }

        /// <summary>
        /// 扩展参数
        /// </summary>
        public class ExtendedParams
        {
            /// <summary>
            /// 数据库标识
            /// </summary>
            public string DBID { get; set; }
        }


        /// <summary>
        /// Body of the chinaeinv.api.invoice.v3.cx query. PostDZFPBillInfoBwQ and GetQPDF both send
        /// a single criterion named singlesSerialNo whose value is the request serial, so the reply
        /// describes that one request.
        /// </summary>
        public class OrderS
        {
            public string SerialNo { get; set; }
            public string postTime { get; set; }
            public List<Criteria> criteria { get; set; }

        }

        /// <summary>
        /// Name/value pair inside OrderS.criteria. The shown callers only ever use the
        /// singlesSerialNo name.
        /// </summary>
        public class Criteria
        {
            public string name { get; set; }
            public string value { get; set; }
        }
        #endregion

        #region 开票请求参数
        /// <summary>
        /// orderNo is filled with the same FPQQLSH that is used as SerialNo.
        /// </summary>
        public class dOrder
        {
            /// <summary>
            /// 订单编号
            /// </summary>
            public string orderNo { get; set; }
        }

        /// <summary>
        /// Invoice section of OrderD. Amounts arrive as strings already formatted with two
        /// decimals. totalAmount is the signed tax-inclusive sum of all lines. tdyslxdm stays empty
        /// unless a real-estate row is present, in which case bdcjyzlfw is filled too.
        /// </summary>
        public class dInvoice
        {
            /// <summary>
            /// 销货方纳税人识别号
            /// </summary>
            public string taxpayerCode { get; set; }
            /// <summary>
            /// 销货方名称
            /// </summary>
            public string taxpayerName { get; set; }
            /// <summary>
            /// 购货方名称
            /// </summary>
            public string customerName { get; set; }
            /// <summary>
            /// 购货方纳税人识别号
            /// </summary>
            public string customerCode { get; set; }
            /// <summary>
            /// 商户编号
            /// </summary>
            public string shopCode { get; set; }
            /// <summary>
            /// 商户名称
            /// </summary>
            public string shopName { get; set; }
            /// <summary>
            /// 票种: w=增值税发票q=全电电子发票（不含XML交付）
            /// </summary>
            public string invoiceType { get; set; }
            /// <summary>
            /// 开票人
            /// </summary>
            public string drawer { get; set; }
            /// <summary>
            /// 收款人
            /// </summary>
            public string payee { get; set; }
            /// <summary>
            /// 复核人
            /// </summary>
            public string reviewer { get; set; }
            /// <summary>
            /// 总金额
            /// </summary>
            public string totalAmount { get; set; }
            /// <summary>
            /// 备注
            /// </summary>
            public string remark { get; set; }
            /// <summary>
            /// 特定要素类型代码,特定业务发票需传入，例如不动产发票传入06
            /// </summary>
            public string tdyslxdm { get; set; }
            /// <summary>
            /// One entry per row returned by Charge_Bill_DisplayForDZFP, in row order.
            /// </summary>
            public List<dItem> items { get; set; }
            /// <summary>
            /// 不动产信息
            /// </summary>
            public BDCJYZLFW bdcjyzlfw { get; set; }
        }

        /// <summary>
        /// 不动产信息
        /// </summary>
        public class BDCJYZLFW
        {
            /// <summary>
            /// 房屋产证号码:房屋产证号码和不动产证号码必须二选一填写
            /// </summary>
            public string fwcqzshm { get; set; }
            /// <summary>
            /// 不动产地址
            /// </summary>
            public string bdcdz { get; set; }
            /// <summary>
            /// 不动产详细地址
            /// </summary>
            public string bdcxxdz { get; set; }
            /// <summary>
            /// 租赁期起
            /// </summary>
            public string zlqq { get; set; }
            /// <summary>
            /// 租赁期止
            /// </summary>
            public string zlqz { get; set; }
            /// <summary>
            /// 可抵扣税额标志
            /// </summary>
            public string kdsbz { get; set; }
            /// <summary>
            /// 面积单位
            /// </summary>
            public string mjdw { get; set; }
        }

        /// <summary>
        /// amount carries the signed tax-inclusive line total and price is amount over quantity
        /// rounded to six places. taxRate is the stored percentage divided by 100, e.g. 6 becomes
        /// "0.06". zeroTaxRateFlg is filled only for zero-rate lines.
        /// </summary>
        public class dItem
        {
            /// <summary>
            /// 项目类型0自行输入1特殊配置项2优惠政策
            /// </summary>
            public string type { get; set; }
            /// <summary>
            /// 商品名称
            /// </summary>
            public string name { get; set; }
            /// <summary>
            /// 税率
            /// </summary>
            public string taxRate { get; set; }
            /// <summary>
            /// 不含税金额
            /// </summary>
            public string amount { get; set; }
            /// <summary>
            /// 商品编码
            /// </summary>
            public string catalogCode { get; set; }
            /// <summary>
            /// 是否使用优惠政策
            /// </summary>
            public string preferentialPolicyFlg { get; set; }
            /// <summary>
            /// 增值税特别管理
            /// </summary>
            public string addedValueTaxFlg { get; set; }
            /// <summary>
            /// 零税率标识
            /// </summary>
            public string zeroTaxRateFlg { get; set; }

            /// <summary>
            /// 商品单价
            /// </summary>
            public string price { get; set; }
            /// <summary>
            /// 商品数量
            /// </summary>
            public string quantity { get; set; }
        }

        /// <summary>
        /// PostDZFPBillInfoBwQ adds at most one sms entry and one email entry, each only when its
        /// value is non-empty.
        /// </summary>
        public class dNotices
        {
            /// <summary>
            /// 推送信息方式，sms 短信，email 邮箱
            /// </summary>
            public string type { get; set; }
            /// <summary>
            /// 推送信息的接收方地址，填写手机号，邮箱地址
            /// </summary>
            public string value { get; set; }
        }
        #endregion

        #region 返回信息
        /// <summary>
        /// Reply shape shared by the kp_async, ch_async and cx calls. Only code and message are
        /// read to choose between polling and failing. Deserializing into this base type drops the
        /// invoice list, which is why the replies are parsed a second time to reach it.
        /// </summary>
        public class dReturn
        {
            /// <summary>
            /// 业务返回代码
            /// </summary>
            public string code { get; set; }
            /// <summary>
            /// 业务返回信息描述
            /// </summary>
            public string message { get; set; }
        }

        /// <summary>
        /// Full cx reply used by GetQPDF, which reads only the first invoice.
        /// </summary>
        public class dReturnBill : dReturn
        {
            public List<invoiceReturn> invoices { get; set; }
        }

        /// <summary>
        /// Only the first entry is read: code becomes the returned invoice number and viewUrl the
        /// link handed back to the caller.
        /// </summary>
        public class invoiceReturn
        {
            /// <summary>
            /// 发票代码
            /// </summary>
            public string code { get; set; }
            /// <summary>
            /// 发票pdf文件地址
            /// </summary>
            public string pdfUrl { get; set; }
            /// <summary>
            /// 发票pdf文件查看地址
            /// </summary>
            public string viewUrl { get; set; }
        }

        /// <summary>
        /// Extends the library's open request with seller name and bank account. The 4.0 path fills
        /// both from the tax settings, joining BankName and BankNo with no separator.
        /// </summary>
        public class InvoiceOpenRequest1 : InvoiceOpenRequest
        {
            public string sellerName { get; set; }

            public string sellerBankAccount { get; set; }
        }

        /// <summary>
        /// 订单批次信息
        /// </summary>
        public class DDPCXX
        {
            /// <summary>
            /// 订单批流水号
            /// </summary>
            public string DDQQPCH { get; set; }
            /// <summary>
            /// 纳税人识别号
            /// </summary>
            public string NSRSBH { get; set; }
            /// <summary>
            /// 发票类型代码
            /// </summary>
            public string FPLXDM { get; set; }
            /// <summary>
            /// 企业
            /// </summary>
            public string ENTID { get; set; }
            /// <summary>
            /// 开票方式
            /// </summary>
            public string KPFS { get; set; }
            /// <summary>
            /// 企业编码
            /// </summary>
            public string ENTCODE { get; set; }
        }

        /// <summary>
        /// 订单信息
        /// </summary>
        public class DDZXX
        {
            /// <summary>
            /// 订单头
            /// </summary>
            public DDTXX DDTXX { get; set; }
            /// <summary>
            /// 清单头
            /// </summary>
            public QDTXX QDTXX { get; set; }
            /// <summary>
            /// 订单明细信息
            /// </summary>
            public List<DDMXXX> DDMXXX { get; set; }
        }


        /// <summary>
        /// 开票请求对象
        /// </summary>
        public class DXREQUEST01
        {
            /// <summary>
            /// 订单批次信息
            /// </summary>
            public DDPCXX DDPCXX { get; set; }
            /// <summary>
            /// 订单信息
            /// </summary>
            public List<DDZXX> DDZXX { get; set; }
        }

        /// <summary>
        /// 订单头
        /// </summary>
        public class DDTXX
        {
            /// <summary>
            /// 订单请求流水号
            /// </summary>
            public string DDQQLSH { get; set; }
            /// <summary>
            /// 开票类型
            /// </summary>
            public string KPLX { get; set; }
            /// <summary>
            /// 发票类型
            /// </summary>
            public string FPLXDM { get; set; }
            /// <summary>
            /// 销货方识别号
            /// </summary>
            public string XHFSBH { get; set; }
            /// <summary>
            /// 销货方名称
            /// </summary>
            public string XHFMC { get; set; }
            /// <summary>
            /// 销货方地址
            /// </summary>
            public string XHFDZ { get; set; }
            /// <summary>
            /// 销货方电话
            /// </summary>
            public string XHFDH { get; set; }
            /// <summary>
            /// 销货方开户行
            /// </summary>
            public string XHFYH { get; set; }
            /// <summary>
            /// 销货方账号
            /// </summary>
            public string XHFZH { get; set; }
            /// <summary>
            /// 购货方识别号
            /// </summary>
            public string GMFSBH { get; set; }
            /// <summary>
            /// 购货方名称
            /// </summary>
            public string GMFMC { get; set; }
            /// <summary>
            /// 购货方地址
            /// </summary>
            public string GMFDZ { get; set; }
            /// <summary>
            /// 购货方电话
            /// </summary>
            public string GMFDH { get; set; }
            /// <summary>
            /// 购货方开户行
            /// </summary>
            public string GMFYH { get; set; }
            /// <summary>
            /// 购货方账号
            /// </summary>
            public string GMFZH { get; set; }
            /// <summary>
            /// GMFSJH and GMFDZYY are sent as empty strings by PostDZFPBillInfoBwDXQ.
            /// </summary>
            public string GMFSJH { get; set; }
            public string GMFDZYY { get; set; }
            /// <summary>
            /// Each of KPR, SKR and FHR is filled in this order of preference: the configured user
            /// name, then the current user's name when UserID is positive, then "admin".
            /// </summary>
            public string KPR { get; set; }
            public string SKR { get; set; }
            public string FHR { get; set; }
            /// <summary>
            /// 原发票代码
            /// </summary>
            public string YFPDM { get; set; }
            /// <summary>
            /// 原发票号码
            /// </summary>
            public string YFPHM { get; set; }
            /// <summary>
            /// 原发票类型
            /// </summary>
            public string YFPLX { get; set; }
            /// <summary>
            /// 原发票开票日期
            /// </summary>
            public string YFPKPRQ { get; set; }
            /// <summary>
            /// 冲红原因
            /// </summary>
            public string CHYY { get; set; }
            /// <summary>
            /// 价税合计
            /// </summary>
            public string JSHJ { get; set; }
            /// <summary>
            /// 合计金额
            /// </summary>
            public string HJJE { get; set; }
            /// <summary>
            /// 合计税额
            /// </summary>
            public string HJSE { get; set; }
            /// <summary>
            /// 备注
            /// </summary>
            public string BZ { get; set; }
            /// <summary>
            /// 红字信息表编号
            /// </summary>
            public string HZXXBBH { get; set; }
            /// <summary>
            /// 订单来源
            /// </summary>
            public string DDLY { get; set; }
        }


        /// <summary>
        /// 清单头
        /// </summary>
        public class QDTXX
        {
            /// <summary>
            /// 特定要素类型
            /// </summary>
            public string TDYS { get; set; }
            /// <summary>
            /// 不动产注册信息
            /// </summary>
            public BDCZLXX BDCZLXX { get; set; }
            /// <summary>
            /// 扣除额种类代码为02表示差额扣除
            /// </summary>
            public string CEZSLXDM { get; set; }
            /// <summary>
            /// 扣除明细信息
            /// </summary>
            public CEZSLIST CEZSLIST { get; set; }
        }


        /// <summary>
        /// 扣除额信息
        /// </summary>
        public class CEZSLIST
        {
            /// <summary>
            /// 扣除明细序号
            /// </summary>
            public string XH { get; set; }
            /// <summary>
            /// 票证类型
            /// </summary>
            public string PZLX { get; set; }
            /// <summary>
            /// 发票代码
            /// </summary>
            public string FPDM { get; set; }
            /// <summary>
            /// 发票号码
            /// </summary>
            public string FPHM { get; set; }
            /// <summary>
            /// 作废发票号码
            /// </summary>
            public string ZZFPHM { get; set; }
            /// <summary>
            /// 票证号码
            /// </summary>
            public string PZHM { get; set; }
            /// <summary>
            /// The only shown builder of CEZSLIST sends this empty.
            /// </summary>
            public string KJRQ { get; set; }
            /// <summary>
            /// 含价金额
            /// </summary>
            public string HJJE { get; set; }
            /// <summary>
            /// 扣除额
            /// </summary>
            public string KCE { get; set; }
            /// <summary>
            /// 备注
            /// </summary>
            public string BZ { get; set; }
            /// <summary>
            /// 录入方式
            /// </summary>
            public string LRFS { get; set; }
            /// <summary>
            /// 本次扣除金额
            /// </summary>
            public string BCKCJE { get; set; }
            /// <summary>
            /// 票证合计金额
            /// </summary>
            public string PZHJJE { get; set; }
        }


        /// <summary>
        /// 不动产注册信息
        /// </summary>
        public class BDCZLXX
        {
            /// <summary>
            /// 不动产地址
            /// </summary>
            public string BDCDZ { get; set; }
            /// <summary>
            /// 可抵扣税额标志
            /// </summary>
            public string KDSBZ { get; set; }
            /// <summary>
            /// 产权证书号
            /// </summary>
            public string CQZSH { get; set; }
            /// <summary>
            /// 面积单位
            /// </summary>
            public string MJDW { get; set; }
            /// <summary>
            /// 租赁期起止
            /// </summary>
            public string ZLQQZ { get; set; }
            /// <summary>
            /// 车牌号
            /// </summary>
            public string CPH { get; set; }
        }

        /// <summary>
        /// 订单明细信息
        /// </summary>
        public class DDMXXX
        {
            /// <summary>
            /// 序号，唯一标识
            /// </summary>
            public string XH { get; set; }
            /// <summary>
            /// 对应蓝字发票明细序号
            /// </summary>
            public string DYLZFPMXXH { get; set; }
            /// <summary>
            /// 发票行性质
            /// </summary>
            public string FPHXZ { get; set; }
            /// <summary>
            /// 商品编码
            /// </summary>
            public string SPBM { get; set; }
            /// <summary>
            /// 优惠政策标识
            /// </summary>
            public string YHZCBS { get; set; }
            /// <summary>
            /// 零税率标识
            /// </summary>
            public string LSLBS { get; set; }
            /// <summary>
            /// 增值税特殊管理
            /// </summary>
            public string ZZSTSGL { get; set; }
            /// <summary>
            /// 项目名称
            /// </summary>
            public string XMMC { get; set; }
            /// <summary>
            /// 规格型号
            /// </summary>
            public string GGXH { get; set; }
            /// <summary>
            /// 单位
            /// </summary>
            public string DW { get; set; }
            /// <summary>
            /// 商品数量
            /// </summary>
            public string SPSL { get; set; }
            /// <summary>
            /// 项目单价
            /// </summary>
            public string DJ { get; set; }
            /// <summary>
            /// 项目金额
            /// </summary>
            public string JE { get; set; }
            /// <summary>
            /// 含税标志
            /// </summary>
            public string HSBZ { get; set; }
            /// <summary>
            /// 税率
            /// </summary>
            public string SL { get; set; }
            /// <summary>
            /// 项目税额
            /// </summary>
            public string SE { get; set; }
            /// <summary>
            /// Per-line deduction. PostDZFPBillInfoBwDXQ copies the NKCE argument onto every line
            /// when it is non-empty, and otherwise sends an empty string.
            /// </summary>
            public string KCE { get; set; }
        }
        #endregion

        #region 申请请求对象
        /// <summary>
        /// Query body for GetOrderInfoAndInvoiceInfo. Lookups normally go by DDQQLSH.
        /// PostDZFPBillInfoBwDXQCX clears DDQQLSH and fills HZQRDBH when it is given a
        /// confirmation-form number. Both callers send BSWJ "1".
        /// </summary>
        public class DDCXOBJ
        {
            /// <summary>
            /// 纳税人识别号
            /// </summary>
            public string NSRSBH { get; set; }
            /// <summary>
            /// 税务机关代码
            /// </summary>
            public string BSWJ { get; set; }
            /// <summary>
            /// 订单请求流水号
            /// </summary>
            public string DDQQLSH { get; set; }
            /// <summary>
            /// 红字信息表编号
            /// </summary>
            public string HZQRDBH { get; set; }
        }

        /// <summary>
        /// 红字确认单请求对象
        /// </summary>
        public class DXRedApply
        {
            /// <summary>
            /// 蓝字发票填开情形
            /// </summary>
            public string LRFSF { get; set; }
            /// <summary>
            /// 销售方纳税人识别号
            /// </summary>
            public string XSFNSRSBH { get; set; }

            /// <summary>
            /// 销售方名称
            /// </summary>
            public string XSFMC { get; set; }

            /// <summary>
            /// 购买方纳税人识别号
            /// </summary>
            public string GMFNSRSBH { get; set; }
            /// <summary>
            /// 购买方名称
            /// </summary>
            public string GMFMC { get; set; }
            /// <summary>
            /// 是否作废原发票标志代码
            /// </summary>
            public string SFZZFPBZ { get; set; }


            /// <summary>
            /// 蓝字发票填开日期
            /// </summary>
            public string LZKPRQ { get; set; }
            /// <summary>
            /// 蓝字发票合计金额
            /// </summary>
            public string LZHJJE { get; set; }
            /// <summary>
            /// 蓝字发票合计税额
            /// </summary>
            public string LZHJSE { get; set; }
            /// <summary>
            /// 蓝字发票票种代码
            /// </summary>
            public string LZFPPZDM { get; set; }
            /// <summary>
            /// 蓝字发票特定要素填开类型代码
            /// </summary>
            public string LZFPTDYSLXDM { get; set; }
            /// <summary>
            /// 蓝字发票清单号码
            /// </summary>
            public string LZFPQDHM { get; set; }


            /// <summary>
            /// 红字冲销金额
            /// </summary>
            public string HZCXJE { get; set; }
            /// <summary>
            /// 红字冲销税额
            /// </summary>
            public string HZCXSE { get; set; }
            /// <summary>
            /// 冲红原因代码 01：开票有误 02：取消交易 03：发生销货退回 04：发生服务中止
            /// </summary>
            public string CHYYDM { get; set; }
            /// <summary>
            /// One entry per source row, built only when YFPHM is set. XH and LZMXXH are both the
            /// 1-based row index, so each red line refers to the same position on the original
            /// invoice.
            /// </summary>
            public List<HZQRDMXLIST> HZQRDMXLIST { get; set; }
        }


        /// <summary>
        /// 红字确认对象
        /// </summary>
        public class HZQRDMXLIST
        {
            /// <summary>
            /// 序号
            /// </summary>
            public string XH { get; set; }
            /// <summary>
            /// 蓝字发票明细序号
            /// </summary>
            public string LZMXXH { get; set; }
            /// <summary>
            /// 商品和服务类型分类编码
            /// </summary>
            public string SPHFWSSFLHBBM { get; set; }
            /// <summary>
            /// 单位
            /// </summary>
            public string DW { get; set; }
            /// <summary>
            /// 项目名称
            /// </summary>
            public string XMMC { get; set; }
            /// <summary>
            /// 不含税金额
            /// </summary>
            public string JE { get; set; }
            /// <summary>
            /// 税率
            /// </summary>
            public string SLV { get; set; }
            /// <summary>
            /// 税额
            /// </summary>
            public string SE { get; set; }
        }
        #endregion

        #region 红字信息确认单对象
        /// <summary>
        /// 红字确认单确认对象
        /// </summary>
        public class RedConfirm
        {
            public string NSRSBH { get; set; }
            /// <summary>
            /// 红字确认单申请回调返回的UUID
            /// </summary>
            public string UUID { get; set; }
            /// <summary>
            /// 红字信息表编号
            /// </summary>
            public string HZQRDBH { get; set; }
            /// <summary>
            /// 确认类型：01：确认信息无误 04：拒绝
            /// </summary>
            public string QRLX { get; set; }
        }
        #endregion

        /// <summary>
        /// Buyer data and remark copied into every request the instance builds. The constructors
        /// default them to empty strings, so the CNullToStr checks treat them as absent.
        /// </summary>
        public string CustomerTaxCode;
        public string CustomerAddressPhone;
        public string CustomerBankAccount;
        public string BillRemark;

        /// <summary>
        /// Becomes an sms notice in PostDZFPBillInfoBwQ when non-empty. The third constructor
        /// leaves it null, and the notice is skipped then as well.
        /// </summary>
        public string MobilePhone;

        /// <summary>
        /// A non-empty YFPHM makes every issuing method produce a red invoice in three ways.
        /// Positive row amounts are negated, and the remark is replaced by a reference to YFPDM and
        /// YFPHM. PostDZFPBillInfoBwDXQ also files a red confirmation form before the order.
        /// </summary>
        public string YFPHM;
        public string YFPDM;

        /// <summary>
        /// Names sent as drawer, reviewer and payee. When one is empty, the methods fall back to
        /// the logged-in user name or "admin".
        /// </summary>
        public string KPRUserName;//开票人
        public string FHRUserName;//复核人
        public string SKRUserName;//收款人

        /// <summary>
        /// Leaves the three user-name fields null. Every reader passes them through CNullToStr, so
        /// null behaves like an empty string.
        /// </summary>
        public InvoiceBaiWang()
        {
            YFPHM = "";
            YFPDM = "";
            CustomerTaxCode = "";
            CustomerAddressPhone = "";
            CustomerBankAccount = "";
            BillRemark = "";
            MobilePhone = "";
        }

        /// <summary>
        /// Removes spaces, tabs, CR and LF from the remark, e.g. "A 1\r\nB" becomes "A1B". Remark
        /// must not be null, because Replace is called on it directly.
        /// </summary>
        public InvoiceBaiWang(string TaxCode, string AddressPhone, string BankAccount, string Remark,string kPRUserName, string fHRUserName, string sKRUserName, string mobilePhone)
        {
            CustomerTaxCode = TaxCode;
            CustomerAddressPhone = AddressPhone;
            CustomerBankAccount = BankAccount;
            BillRemark = Remark.Replace(" ", "").Replace("\n", "").Replace("\t", "").Replace("\r", "");
            YFPHM = "";
            YFPDM = "";
            KPRUserName = kPRUserName;
            FHRUserName = fHRUserName;
            SKRUserName = sKRUserName;
            MobilePhone = mobilePhone;

        }


        /// <summary>
        /// 获取冲红的原蓝字发票信息
        /// </summary>
        /// <param name="yFPHM">原发票号码</param>
        /// <param name="yFPDM">原发票代码</param>
        public InvoiceBaiWang(string yFPHM, string yFPDM, string TaxCode, string AddressPhone, string BankAccount)
        {
            // Setting the original number and code here makes later issuing calls produce red
            // invoices against that original. The remark is cleared, and each issuing method
            // writes its own reference text.
            YFPHM = yFPHM;
            YFPDM = yFPDM;
            CustomerTaxCode = TaxCode;
            CustomerAddressPhone = AddressPhone;
            CustomerBankAccount = BankAccount;
            BillRemark = "";
        }

        /// <summary>
        ///    票据打印
        /// </summary>
        /// <param name="billType">票据类型</param>
        /// <param name="billNum">发票编号</param>
        /// <param name="billCode">发票代码</param>
        public string PrintInfo(string billType, string billNum, string billCode)
        {
            // Finds the Bill_BillUsed row for the type, code and number. Only the first match's ID
            // is used. Without a match the method returns "没有发票" before any remote call.
            string sqlc = "select ID from Bill_BillUsed with(nolock) where BillType=@BillType and BillCode=@BillCode and BillNum=@BillNum";
            ParameterList plistc = new ParameterList();
            plistc.addParameter("@BillType", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(billType));
            plistc.addParameter("@BillCode", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(billCode));
            plistc.addParameter("@BillNum", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(billNum));
            DataTable dtc = new DataTable();
            COSystemLib.DataSource.Query(sqlc, plistc, dtc);
            long BillUsedID = 0;
            if (dtc != null && dtc.Rows.Count > 0)
            {
                BillUsedID = PublicFuction.CNullToInt64(dtc.Rows[0][0]);
            }
            if (BillUsedID == 0)
            {
                return "没有发票";
            }
            // Settings are reloaded by that ID. The seller tax number, serial, invoice code and
            // number sent below therefore come from the stored record, not from the arguments.
            HouseTaxInfo houseTaxInfo = new HouseTaxInfo();
            houseTaxInfo = t.GetHouseTaxSetting(BillUsedID);

            string appKey = houseTaxInfo.AppKey;
            string appid = houseTaxInfo.AppID;
            string InvoiceTerminalCode = houseTaxInfo.InvoiceTerminalCode;
            COSystemLib.Ado.SystemParamValue a = new COSystemLib.Ado.SystemParamValue(); ;
            // Empty per-record AppKey, AppID and terminal code fall back to entries 7, 6 and 18 of
            // system parameter group 3035200605. Every BOP-based method in this class uses the
            // same fallbacks.
            if (string.IsNullOrEmpty(appKey))
            {
                appKey = a.getParamValue("3035200605", "7");
            }
            if (string.IsNullOrEmpty(appid))
            {
                appid = a.getParamValue("3035200605", "6");
            }
            //终端机器码
            if (string.IsNullOrEmpty(InvoiceTerminalCode))
            {
                InvoiceTerminalCode = a.getParamValue("3035200605", "18");
            }
            // The terminal setting may hold two codes separated by '|'. Records with DZTaxType
            // above 1 use the second code and the rest use the first. With no second part, index 1
            // throws and the catch falls back to the first, e.g. "T1" gives T1 for every type,
            // while "T1|T2" gives T2 for type 2.
            string[] InvoiceTerminalCodes = InvoiceTerminalCode.Split('|');
            if (houseTaxInfo.DZTaxType > 1)
            {
                try
                {
                    InvoiceTerminalCode = InvoiceTerminalCodes[1];
                }
                catch
                {
                    InvoiceTerminalCode = InvoiceTerminalCodes[0];
                }
            }
            else
            {
                InvoiceTerminalCode = InvoiceTerminalCodes[0];
            }
            // Gateway URL for BopRestClient. It is always read from the global parameter, with no
            // per-record override.
            string gw = a.getParamValue("3035200605", "5");
            {
                try
                {
                    // The invoice type code defaults to "007" and becomes "004" only for DZTaxType
                    // 3. CancelInvoice applies the same rule.
                    string gn = "007";
                    if (houseTaxInfo.DZTaxType == 3)
                    {
                        gn = "004";
                    }
                    com.baiwang.bop.request.Impl.invoice.impl.InvoicePrintRequest request = new com.baiwang.bop.request.Impl.invoice.impl.InvoicePrintRequest()
                    {
                        sellerTaxNo = houseTaxInfo.TaxNo,
                        deviceType = "0",
                        serialNo = houseTaxInfo.Fpqqlsh,
                        invoiceTypeCode = gn,//发票类型代码
                        invoiceTerminalCode = InvoiceTerminalCode,//企业编码
                        taxDiskNo = "",
                        invoiceCode = houseTaxInfo.BillCode,
                        invoiceNo = houseTaxInfo.BillNum,
                        invoicePrintType = "0",
                        invoicePrintMode = "1"
                    };
                    // The full request is serialized and written to both logs before sending.
                    string G1 = JsonConvert.SerializeObject(request);
                    dbLog.LogMessage("纸质发票打印请求:" + G1);
                    t.InsertSystemLog("纸质发票打印请求:" + G1);
                    // A fresh token is requested for each print. GetToken returns an empty string
                    // after a BopException, and that empty token is still passed to execute.
                    string token = GetToken(houseTaxInfo);
                    // The client takes the gateway, app ID and app key resolved above; the token
                    // travels separately with each execute call.
                    IBopClient client = new BopRestClient(gw, appid, appKey);
                    InvoicePrintResponse J1 = client.execute<InvoicePrintResponse>(request, token);
                    string G3 = JsonConvert.SerializeObject(J1);
                    dbLog.LogMessage("纸质发票打印返回:" + G3);
                    t.InsertSystemLog("纸质发票打印返回:" + G3);
                    // The service message is returned as the print result. Any exception,
                    // including a null response, is caught and turned into its message, so the
                    // caller always receives a string.
                    return J1.message;
                }
                catch (Exception ex)
                {
                    return ex.Message;
                }
            }
        }

        /// <summary>
        ///  作废发票
        /// </summary>
        public string CancelInvoice(long BillUsedID)
        {
            // ElectronicInvResult only carries code and msg through to the final return.
            ElectronicInvResult invoice = new ElectronicInvResult();
            HouseTaxInfo houseTaxInfo = new HouseTaxInfo();
            houseTaxInfo = t.GetHouseTaxSetting(BillUsedID);
            // DZTaxType 4 and above is refused before any remote call, e.g. type 4 returns the
            // message without contacting the service.
            if (houseTaxInfo.DZTaxType > 3)
            {
                return "全电发票不允许作废，只能红冲";
            }
            string appKey = houseTaxInfo.AppKey;
            string appid = houseTaxInfo.AppID;
            string InvoiceTerminalCode = houseTaxInfo.InvoiceTerminalCode;
            COSystemLib.Ado.SystemParamValue a = new COSystemLib.Ado.SystemParamValue();
            if (string.IsNullOrEmpty(appKey))
            {
                appKey = a.getParamValue("3035200605", "7");
            }
            if (string.IsNullOrEmpty(appid))
            {
                appid = a.getParamValue("3035200605", "6");
            }
            //终端机器码
            if (string.IsNullOrEmpty(InvoiceTerminalCode))
            {
                InvoiceTerminalCode = a.getParamValue("3035200605", "18");
            }
            // Same '|' split and fallback as in PrintInfo, chosen by the stored DZTaxType.
            string[] InvoiceTerminalCodes = InvoiceTerminalCode.Split('|');
            if (houseTaxInfo.DZTaxType > 1)
            {
                try
                {
                    InvoiceTerminalCode = InvoiceTerminalCodes[1];
                }
                catch
                {
                    InvoiceTerminalCode = InvoiceTerminalCodes[0];
                }
            }
            else
            {
                InvoiceTerminalCode = InvoiceTerminalCodes[0];
            }
            string gw = a.getParamValue("3035200605", "5");
            try
            {
                // The invalidating operator is the current user name, or an empty string when none
                // is set.
                string invalidOperator = PublicFuction.CNullToStr(SystemUsers.UserName);
                string gn = "007";
                if (houseTaxInfo.DZTaxType == 3)
                {
                    gn = "004";
                }
                // invoiceInvalidType "1" and deviceType "0" are fixed values. The code and number
                // come from the stored record, not from the caller.
                InvoiceInvalidRequest request = new InvoiceInvalidRequest()
                {
                    deviceType = "0",
                    invoiceInvalidType = "1",
                    sellerTaxNo = houseTaxInfo.TaxNo,
                    invoiceTypeCode = gn,//发票类型代码
                    invoiceTerminalCode = InvoiceTerminalCode,//企业编码
                    invoiceCode = houseTaxInfo.BillCode,
                    invoiceNo = houseTaxInfo.BillNum,
                    taxDiskNo = "",
                    invoiceInvalidOperator = invalidOperator
                };
                string G1 = JsonConvert.SerializeObject(request);
                dbLog.LogMessage("纸质发票作废请求:" + G1);
                t.InsertSystemLog("纸质发票作废请求:" + G1);
                string token = GetToken(houseTaxInfo);
                IBopClient client = new BopRestClient(gw, appid, appKey);
                InvoiceInvalidResponse response = client.execute<InvoiceInvalidResponse>(request, token);
                string G2 = JsonConvert.SerializeObject(response);
                dbLog.LogMessage("电子发票开票返回:" + G2);
                t.InsertSystemLog("电子发票开票返回:" + G2);
                // Success is judged only by the response echoing an invoiceCode; an empty code
                // means failure and its message is returned. Exceptions also end as the returned
                // message, because invoice.code then never becomes "200".
                if (!string.IsNullOrEmpty(response.invoiceCode))
                {
                    invoice.code = "200";
                }
                else
                {
                    invoice.msg = response.message;
                }
            }
            catch (Exception ex)
            {
                invoice.msg = ex.Message;
            }
            if (invoice.code == "200")
                return "200";
            else
                return invoice.msg;
        }

        #region 电子发票版本号3.0
        /// <summary>
        /// 开具电子发票
        /// </summary>
        /// <param name="FPQQLSH">开票请求序列号</param>
        /// <param name="billTitle">开票对象抬头名称</param>
        /// <param name="paymentIDs">开票付款信息ID号</param>
        /// <param name="preIDs">开票预收信息ID号</param>
        /// <param name="SessionID">开票SessionID</param>
        /// <param name="DBID">项目ID</param>
        public InvoiceOpenResponse PostDZFPBillInfoBw(string FPQQLSH, string billTitle, string paymentIDs, string preIDs, string SessionID, int DBID, string spdetails = "")
        {
            // Keeps the shorter signature working: it forwards with invoice type 1 and no Email.
            // Overload resolution picks this overload when the seventh argument is a string rather
            // than an int.
            return PostDZFPBillInfoBw(FPQQLSH, billTitle, paymentIDs, preIDs, SessionID, DBID, 1, spdetails);
        }



        /// <summary>
        /// Issues a fully digital invoice through PostQ instead of the BOP client; the 4.0 method
        /// sends every invType above 3 here. It loads the lines, builds an OrderD and saves a
        /// pending record, then posts kp_async, or ch_async for a red invoice. It polls the cx
        /// query up to ten times and returns the view URL in message and the number in invoiceNo.
        /// Only BopException is caught; the plain exceptions thrown inside reach the caller.
        /// </summary>
        public InvoiceOpenResponse PostDZFPBillInfoBwQ(string FPQQLSH, string billTitle, string paymentIDs, string preIDs, string SessionID, int DBID, int invType, string spdetails = "", string Email = "")
        {
            string gn = "026";
            InvoiceOpenResponse data = new InvoiceOpenResponse();
            List<BillDetail> Andetails = new List<BillDetail>();
            HouseTaxInfo houseTaxInfo = new HouseTaxInfo();
            // Settings come from the payment IDs when any are given, otherwise from the prepayment
            // IDs.
            if (PublicFuction.CNullToStr(paymentIDs) == "")
            {
                houseTaxInfo = t.GetHouseTaxSetting2(preIDs, DBID);
            }
            else
            {
                houseTaxInfo = t.GetHouseTaxSetting(paymentIDs, DBID);
            }
            string appKey = houseTaxInfo.AppKey;
            string appid = houseTaxInfo.AppID;
            string InvoiceTerminalCode = houseTaxInfo.InvoiceTerminalCode;
            COSystemLib.Ado.SystemParamValue a = new COSystemLib.Ado.SystemParamValue();
            if (string.IsNullOrEmpty(appKey))
            {
                appKey = a.getParamValue("3035200605", "7");
            }
            if (string.IsNullOrEmpty(appid))
            {
                appid = a.getParamValue("3035200605", "6");
            }
            //终端机器码
            if (string.IsNullOrEmpty(InvoiceTerminalCode))
            {
                InvoiceTerminalCode = a.getParamValue("3035200605", "18");
            }
            string[] InvoiceTerminalCodes = InvoiceTerminalCode.Split('|');
            // A BillDetailType of 1 makes each line use PeriodCnt as its quantity. Any other value
            // keeps quantity 1.
            int BillDetailType = PublicFuction.CNullToInt(a.getParamValue("3035200605","19"));
            // The endpoint on this path is entry 3 of group 30350138, not the BOP gateway
            // parameter. Entries 1 and 2 of the same group go to PostQ as app code and certificate
            // password.
            string gw = a.getParamValue("30350138", "3");
            long billusedid = 0;
            int ErrReturn = 0;
            // spdetails "10" is a marker. It is cleared before the procedure call and sets
            // ErrReturn, so a rejection does not mark the record failed. Through spr it also skips
            // the pending-duplicate check below.
            string spr = spdetails;
            if (PublicFuction.CNullToStr(spdetails) == "10")
            {
                ErrReturn = 1;
                spdetails = "";
            }
            // Remark template that is applied once per line in the loop below.
            string strdetailsbz = PublicFuction.CNullToStr(a.getParamValue("303534090", "1"));

            string strRemark2 = "";
            try
            {
                // kpzf becomes -1 at the first negative row and is never reset. That row and all
                // later rows are negated, while rows before it keep their sign.
                int kpzf = 1;//看是否是红字发票
                string strRemark = "";
                decimal je = 0;
                decimal se = 0;
                decimal hj = 0;
                string fpxz = "0";


                DataTable dt = new DataTable();//
                ReturnCode code = new ReturnCode();
                ParameterList plist = new ParameterList();
                // Parameters of Charge_Bill_DisplayForDZFP, which fills dt with the rows the loop
                // reads: BillFund, NotTaxAmount, TaxAmount, TaxRate, GoodsTaxNo, CalcDate and the
                // first-row header columns.
                plist.addParameter("@PaymentIDs", SqlDbType.VarChar, 0, paymentIDs);
                plist.addParameter("@SessionID", SqlDbType.VarChar, 1000, SessionID);
                plist.addParameter("@PreIDs", SqlDbType.VarChar, 0, preIDs);
                plist.addParameter("@spdetails", SqlDbType.VarChar, 0, spdetails);
                plist.addParameter("@UserID", SqlDbType.BigInt, 0, COSystemLib.Ado.SystemUsers.UserID);
                string str = "";
                string cnn = "";
                //从数据库获取要开票的数据
                if (DBID > 1)
                {
                    // Projects with DBID above 1 use another database. Its encrypted connection
                    // string is looked up by DBID, decrypted, and used for every query in this
                    // block.
                    str = t.SubConnStringRouteByDBID(DBID);
                    SqlConnection conn = new SqlConnection(PublicFuction.Decrypt(str));
                    // Unless this is the "10" call, a payment that already has a Bill_DzBillInfo
                    // row with IsBill 0 is refused. This stops a second issue request while one is
                    // still pending.
                    if (PublicFuction.CNullToStr(paymentIDs) != "" && PublicFuction.CNullToStr(spr) != "10")
                    {
                        string sql = "select Count(1) rCount from Bill_DzBillInfo with(nolock) where IsBill=0 and ChargePaymentID=@ChargePaymentID";
                        ParameterList plistx = new ParameterList();
                        plistx.addParameter("@ChargePaymentID", SqlDbType.VarChar, 0, paymentIDs);
                        DataTable dtx = new DataTable();
                        COSystemLib.DataSource.Query(conn, sql, plistx, dtx);
                        // COUNT always returns one row, so Rows[0] exists. Any positive count sets
                        // ErrReturn and throws.
                        if (PublicFuction.CNullToInt(dtx.Rows[0][0]) >0 )
                        {
                            ErrReturn = 1;
                            throw new Exception("数据已经在待开票，请去待开票获取发票！");
                        }
                    }
                    // Runs the display procedure on the routed connection. Its ReturnCode is
                    // checked after the branch.
                    code = COSystemLib.DataSource.RunProc(conn, "Charge_Bill_DisplayForDZFP", plist, dt);
                    // cnn is the database marker sent in extendedParams. For routed projects it is
                    // the DBID itself.
                    cnn = DBID.ToString();
                }
                else { 
                    if (PublicFuction.CNullToStr(paymentIDs) != "" && PublicFuction.CNullToStr(spr) != "10")
                    {
                        string sql = "select Count(1) rCount from Bill_DzBillInfo with(nolock) where IsBill=0 and ChargePaymentID=@ChargePaymentID";
                        ParameterList plistx = new ParameterList();
                        plistx.addParameter("@ChargePaymentID", SqlDbType.VarChar, 0, paymentIDs);
                        DataTable dtx = new DataTable();
                        COSystemLib.DataSource.Query( sql, plistx, dtx);
                        if (PublicFuction.CNullToInt(dtx.Rows[0][0]) > 0)
                        {
                            throw new Exception("数据已经在待开票，请去待开票获取发票！");
                        }
                    }
                    code = COSystemLib.DataSource.RunProc("Charge_Bill_DisplayForDZFP", plist, dt);
                    // For the default database, the marker is the first ParamValueID of type
                    // 90100585 other than 1. With no such row, cnn stays empty and extendedParams
                    // is not sent.
                    string sqlc = "select top 1 ParamValueID from System_ParamValue with(nolock) where ParamTypeID='90100585' and ParamValueID<>1";
                    DataTable dtc = new DataTable();
                    COSystemLib.DataSource.Query(sqlc, null, dtc);
                    if (dtc != null && dtc.Rows.Count > 0)
                    {
                        cnn = PublicFuction.CNullToStr(dtc.Rows[0][0]);
                    }
                }
                List<dItem> lsdItem = new List<dItem>();
                #region 明细
                string strsday = "";
                string sEday = "";
                string strpz = "";
                string strpzbs = "";
                string strAddress = "";
                string strAddressBm = "";
                int bankKj=0;
                // A ReturnCode.Code above 0 means the procedure succeeded. Otherwise the method
                // throws with that code, and nothing is saved or sent.
                if (code.Code > 0)
                {
                    int iscalcx = t.IsShowCalc2();
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        // Period dates, shop name and code, and the real-estate addresses are
                        // taken from the first row only.
                        if (i == 0)
                        {
                            strsday = PublicFuction.CNullToStr(dt.Rows[i]["NCalcStartDate"]);
                            sEday = PublicFuction.CNullToStr(dt.Rows[i]["NCalcEndDate"]);
                            strpz = PublicFuction.CNullToStr(dt.Rows[i]["ShopName"]);
                            strpzbs = PublicFuction.CNullToStr(dt.Rows[i]["ShopCode"]);
                            strAddress = PublicFuction.CNullToStr(dt.Rows[i]["bdcdz"]);
                            strAddressBm = PublicFuction.CNullToStr(dt.Rows[i]["bdcxxdz"]);
                        }
                        // A single row with IsBdc above 1 makes the whole invoice a real-estate
                        // invoice.
                        if (PublicFuction.CNullToInt(dt.Rows[i]["IsBdc"]) > 1)
                            bankKj = 1;
                        string strdetails = strdetailsbz;
                        DataRow dr = dt.Rows[i];
                        CxfServerKpDetail detail = new CxfServerKpDetail();
                        decimal BillFund = PublicFuction.CNullToDec(dr["BillFund"]);
                        // With YFPHM set, positive amounts are flipped so the invoice is issued as
                        // red. A zero BillFund stays zero and does not flip kpzf.
                        if (BillFund > 0 && PublicFuction.CNullToStr(YFPHM) != "")
                        {
                            BillFund = 0 - BillFund;
                        }
                        if (BillFund < 0)
                        {
                            kpzf = -1;
                            fpxz = "1";
                        }

                        // Tax rate is stored as a percentage, so 9 becomes "0.09". zje is the
                        // signed tax-inclusive line amount, e.g. NotTaxAmount 100 and TaxAmount 9
                        // under kpzf -1 give "-109.00".
                        string strTaxRate = (PublicFuction.CNullToDec(dr["TaxRate"]) / 100).ToString("0.00");
                        string zje = ((PublicFuction.CNullToDec(dr["NotTaxAmount"]) + PublicFuction.CNullToDec(dr["TaxAmount"])) * kpzf).ToString("0.00");
                        string zjehanshui = (PublicFuction.CNullToDec(dr["NotTaxAmount"]) + PublicFuction.CNullToDec(dr["TaxAmount"])).ToString("0.00");
                        // With BillDetailType 1, PeriodCnt becomes the quantity. A PeriodCnt of 0
                        // makes the decimal price division below throw DivideByZeroException.
                        decimal subCnt = 1;
                        if (BillDetailType == 1)
                        {
                            subCnt = PublicFuction.CNullToDec(dr["PeriodCnt"]);
                        }
                        // strsumname is the name saved with the BillDetail. It includes the period
                        // text only when IsShowCalc2 returns non-zero and CalcDate is not "-". The
                        // dItem sent out always uses the bare ChargeItemName.
                        string strsumname = PublicFuction.CNullToStr(dr["ChargeItemName"]) + PublicFuction.CNullToStr(dr["CalcDate"]);
                        if (iscalcx==0)
                        {
                            strsumname = PublicFuction.CNullToStr(dr["ChargeItemName"]);
                        }
                        string strsDate = PublicFuction.CNullToStr(dt.Rows[i]["CalcDate"]);
                        if (PublicFuction.CNullToStr(dt.Rows[i]["CalcDate"]) == "-")
                        {
                            strsDate = "";
                            strsumname = PublicFuction.CNullToStr(dr["ChargeItemName"]);
                        }
                        // price is the amount over the quantity, rounded to six places: 300.00
                        // over 3 gives "100.000000" with quantity "3.000000". type "0" marks a
                        // manually entered line.
                        dItem subx = new dItem()
                        {
                            amount = zje,
                            catalogCode = PublicFuction.CNullToStr(dr["GoodsTaxNo"]),
                            name = PublicFuction.CNullToStr(dr["ChargeItemName"]),
                            preferentialPolicyFlg = PublicFuction.CNullToInt(dr["TaxPre"]).ToString(),//是否使用优惠政策
                            addedValueTaxFlg = PublicFuction.CNullToStr(dr["ZZSTSGL"]),//增值税特别管理
                            taxRate = strTaxRate,
                            type = "0",
                            price = Math.Round(PublicFuction.CNullToDec(zje)/subCnt,6).ToString("0.000000"),
                            quantity = subCnt.ToString("0.000000"),
                        };
                        // Zero-rate lines send rate "0" instead of "0.00" and add the zero-rate
                        // flag taken from Lslbs.
                        if (PublicFuction.CNullToDec(dr["TaxRate"]) == 0)
                        {
                            subx.taxRate = "0";
                            subx.zeroTaxRateFlg = PublicFuction.CNullToInt(dr["Lslbs"]).ToString();
                        }
                        lsdItem.Add(subx);
                        // Each line adds one copy of the remark template, with [计费周期] replaced by
                        // that line's CalcDate. The "[房产全称]," placeholder survives only in the
                        // first copy, so the house list is inserted once.
                        strdetails = strdetails.Replace("[计费周期]", PublicFuction.CNullToStr(dt.Rows[i]["CalcDate"]));

                        if (i > 0)
                        {
                            strdetails = strdetails.Replace("[房产全称],", "");
                        }
                        strRemark2 = strRemark2 + strdetails + ";";
                        // Running totals are signed by kpzf. je is the tax-exclusive sum and se
                        // the tax. hj is the tax-inclusive sum used for the quota check and
                        // totalAmount.
                        je = je + PublicFuction.CNullToDec(dr["NotTaxAmount"]) * kpzf;
                        se = se + PublicFuction.CNullToDec(dr["TaxAmount"]) * kpzf;
                        hj = hj + (PublicFuction.CNullToDec(dr["NotTaxAmount"]) + PublicFuction.CNullToDec(dr["TaxAmount"])) * kpzf;
                        // BillDetail mirrors the line for SaveBillDetail. XMSL holds the sign, "1"
                        // or "-1", while XMDJ holds the unsigned tax-exclusive amount.
                        BillDetail billDetail = new BillDetail();
                        billDetail.GoodsTaxNo = PublicFuction.CNullToStr(dr["GoodsTaxNo"]);
                        billDetail.SPMC = strsumname;
                        billDetail.XMDJ = PublicFuction.CNullToDec(dr["NotTaxAmount"]).ToString("0.00");
                        billDetail.XMSL = kpzf.ToString();
                        billDetail.NotTaxAmount = PublicFuction.CNullToDec(dr["NotTaxAmount"]) * kpzf;
                        billDetail.TaxAmount = PublicFuction.CNullToDec(dr["TaxAmount"]) * kpzf;
                        billDetail.TaxRate = PublicFuction.CNullToDec(dr["TaxRate"]);
                        Andetails.Add(billDetail);
                    }
                }
                else
                {
                    throw new Exception("获取电子发票开票数据失败:" + code.Code);
                }
                #endregion
                // The generated remark is used only for payment IDs when no remark was given. The
                // trailing ';' is dropped, the placeholder becomes the house list plus ';', and
                // "->" becomes "-". For template "[房产全称],[计费周期]" and rows A and B this gives
                // H;A;B, where H is the house list.
                if (PublicFuction.CNullToStr(paymentIDs) != "" && PublicFuction.CNullToStr(BillRemark) == "")
                {
                    if (strRemark2 != "")
                    {
                        strRemark = strRemark2.Substring(0, strRemark2.Length - 1);
                    }
                    strRemark = strRemark.Replace("[房产全称],", t.GetHouseList(paymentIDs, DBID) + ";");
                    strRemark = PublicFuction.CNullToStr(strRemark).Replace("->", "-");
                }
                else
                {
                    strRemark = PublicFuction.CNullToStr(BillRemark).Replace("->", "-");
                }


                // A Quota of 0 or less disables the limit. Otherwise the absolute total is
                // compared, so with Quota 1000 both 1200.00 and -1200.00 are refused.
                if (houseTaxInfo.Quota > 0 && houseTaxInfo.Quota < Math.Abs(PublicFuction.CNullToDec(hj.ToString()))) {

                    throw new Exception("开具单笔发票金额最大不能超过"+ houseTaxInfo.Quota);
                }
                // Red invoices replace any remark with a reference to the original code and
                // number.
                if (kpzf == -1)
                {
                    strRemark = "对应正数发票代码:" + PublicFuction.CNullToStr(YFPDM) + "号码:" + PublicFuction.CNullToStr(YFPHM);
                }
                // The remark is cut to 450 characters on this path. The BOP and DX paths cut it to
                // 100.
                if (strRemark.Length > 450)
                {
                    strRemark = strRemark.Substring(0, 450);
                }
                // drawer, payee and reviewer take the configured name, else the current user name,
                // else "admin". invoiceType "q" is sent only for invType 4; any higher type sends
                // "w".
                dInvoice invoice = new dInvoice()
                {
                    customerName = billTitle,
                    customerCode = CustomerTaxCode,
                    drawer = (PublicFuction.CNullToStr(KPRUserName) == "" ? (PublicFuction.CNullToStr(SystemUsers.UserName) == "" ? "admin" : SystemUsers.UserName) : PublicFuction.CNullToStr(KPRUserName)),
                    payee = (PublicFuction.CNullToStr(SKRUserName) == "" ? (PublicFuction.CNullToStr(SystemUsers.UserName) == "" ? "admin" : SystemUsers.UserName) : PublicFuction.CNullToStr(SKRUserName)),
                    reviewer = (PublicFuction.CNullToStr(FHRUserName) == "" ? (PublicFuction.CNullToStr(SystemUsers.UserName) == "" ? "admin" : SystemUsers.UserName) : PublicFuction.CNullToStr(FHRUserName)),
                    invoiceType = (invType == 4 ? "q" : "w"),
                    items = lsdItem,
                    remark = strRemark,
                    taxpayerCode = PublicFuction.CNullToStr(houseTaxInfo.TaxNo),
                    taxpayerName = PublicFuction.CNullToStr(houseTaxInfo.CompanyName),
                    totalAmount = hj.ToString("0.00"),
                    tdyslxdm = "",
                    shopCode = strpzbs,
                    shopName = strpz
                };
                //不动产
                if (bankKj == 1)
                {
                    // Real-estate invoices send the lease period from the first row's
                    // NCalcStartDate and NCalcEndDate, together with that row's addresses. The
                    // certificate number is the literal "无" and the area unit "平方米".
                    invoice.tdyslxdm = "06";
                    BDCJYZLFW bdcFW = new BDCJYZLFW()
                    {
                        fwcqzshm = "无",
                        bdcdz = strAddress,
                        bdcxxdz = strAddressBm,
                        zlqq = strsday,
                        zlqz = sEday,
                        kdsbz = "N",
                        mjdw = "平方米"
                    };
                    invoice.bdcjyzlfw = bdcFW;
                }
                // The sms notice is built every time but added only when MobilePhone is non-empty.
                // An empty notice list is still sent.
                dNotices notice =  new dNotices()
                {
                    type = "sms",
                    value = MobilePhone
                };
                List<dNotices> mm = new List<dNotices>();
                if (!string.IsNullOrEmpty(MobilePhone))
                {
                    mm.Add(notice);
                }
                if (!string.IsNullOrEmpty(Email))
                {
                    dNotices notice1 = new dNotices()
                    {
                        type = "email",
                        value = Email
                    };
                    mm.Add(notice1);
                }
                dOrder dOrder = new dOrder() { orderNo = FPQQLSH };
                // originalCode and reason are filled only when kpzf is -1.
                OrderD ders = new OrderD()
                {
                    invoice = invoice,
                    SerialNo = FPQQLSH,
                    originalCode = (kpzf == -1 ?  YFPHM : ""),
                    reason = (kpzf == -1 ? "开票有误" : ""),
                    notices = mm,
                    postTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                    order = dOrder
                   
                };

                // A callback URL is attached only when parameter 3035250515 entry 1 is set.
                // Otherwise dynamicParams stays null, and Newtonsoft writes it as null.
                string callback = PublicFuction.CNullToStr(a.getParamValue("3035250515","1"));
                if (callback != "")
                {
                    DynamicParams dynamicParams = new DynamicParams()
                    {
                        callbackUrl = callback
                    };
                    ders.dynamicParams = dynamicParams;
                }

                //数据库链接
                if (PublicFuction.CNullToStr(cnn) != "")
                {
                    // The DBID key carries cnn, the routed DBID or the ParamValueID chosen above.
                    ExtendedParams extendedParams = new ExtendedParams()
                    {
                        DBID = cnn
                    };
                    ders.extendedParams = extendedParams;
                }
                string c = JsonConvert.SerializeObject(ders);
                // Red requests replace the serialized OrderD with a four-field JSON string built
                // by concatenation. Invoice lines, notices and extended parameters are therefore
                // not sent.
                if (kpzf == -1)
                {
                    //红字发票,只需要原发票号码等参数
                    c = "{\"SerialNo\":\"" + FPQQLSH + "\",\"postTime\":\"" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "\",\"originalCode\":\"" + YFPHM + "\",\"reason\":\"开票有误\"}";
                }
                  
                dbLog.LogMessage("全电发票开票请求:" + c);
                t.InsertSystemLog("全电发票开票请求:" + c);
                // The record is saved before the remote call with an empty first serial argument
                // and flag 0. Its details are saved only when the save returns a positive ID. This
                // is the ID that DoFailDzBill clears if the service rejects the request.
                billusedid = t.SaveDzBillInfo(houseTaxInfo.PrecinctID, paymentIDs, preIDs, SessionID, billTitle
                    , CustomerTaxCode
                    , CustomerAddressPhone, CustomerBankAccount, "", FPQQLSH, houseTaxInfo.TaxNo, appKey, strRemark, "", 0, DBID, invType);
                if (billusedid > 0)
                {
                    t.SaveBillDetail(Andetails, billusedid, DBID);

                }
                // kp_async issues and ch_async reverses. Both answer asynchronously, so the
                // finished invoice is fetched with the cx query below.
                string interfacedm = "chinaeinv.api.invoice.v3.kp_async";
                if (kpzf == -1)
                    interfacedm = "chinaeinv.api.invoice.v3.ch_async";
                // PostQ signs the JSON with the certificate. App code and certificate password
                // come from group 30350138 entries 1 and 2, and gw is the endpoint.
                string rstring = PostQ(c, interfacedm, a.getParamValue("30350138", "1"), gw,a.getParamValue("30350138", "2"));
                dbLog.LogMessage("全电发票开票返回:" + rstring);
                t.InsertSystemLog("全电发票开票返回:" + rstring);
                dReturn returnObj = JsonConvert.DeserializeObject<dReturn>(rstring);
                // Code "0" is accepted, and so are a code 5 reply whose message contains "重复操作"
                // and a code 401 reply whose message contains "原发票已经被冲红过". A repeated request
                // therefore still goes on to query the existing result.
                if (returnObj.code == "0" || (returnObj.code == "5" && returnObj.message.Contains("重复操作")) || (returnObj.code == "401" && returnObj.message.Contains("原发票已经被冲红过")))
                {
                    //执行查询
                    Criteria dor = new Criteria()
                    {
                        name = "singlesSerialNo",
                        value = FPQQLSH
                    };
                    List<Criteria> ls = new List<Criteria>();
                    ls.Add(dor);
                    OrderS orders = new OrderS()
                    {
                        SerialNo = FPQQLSH,
                        postTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                        criteria = ls
                    };
                    string postString = JsonConvert.SerializeObject(orders);
                    // Polls at most ten times. Code "0" saves the record again with FPQQLSH and
                    // flag 1 and fills data. Codes 6 and 401 wait 7 seconds and retry, up to 70
                    // seconds of waiting in all. Any other code throws its message. If every poll
                    // returns 6 or 401, the loop ends and data is returned unfilled.
                    for (int i = 0; i < 10; i++)
                    {
                        dbLog.LogMessage("全电发票查询请求:" + postString);
                        t.InsertSystemLog("全电发票查询请求:" + postString);
                        string rstring1 = PostQ(postString, "chinaeinv.api.invoice.v3.cx", a.getParamValue("30350138", "1"), gw, a.getParamValue("30350138", "2"));
                        dbLog.LogMessage("全电发票查询返回:" + rstring1);
                        t.InsertSystemLog("全电发票查询返回:" + rstring1);
                        dReturn returnObj1 = JsonConvert.DeserializeObject<dReturn>(rstring1);
                        if (returnObj1.code == "0")
                        {
                            billusedid = t.SaveDzBillInfo(houseTaxInfo.PrecinctID, paymentIDs, preIDs, SessionID, billTitle
                                , CustomerTaxCode
                                , CustomerAddressPhone, CustomerBankAccount, FPQQLSH, FPQQLSH, houseTaxInfo.TaxNo, appKey, strRemark, data.invoiceDate, 1, DBID, invType);


                            // The raw reply is parsed again because dReturn has no invoice list.
                            // The first invoice supplies viewUrl as message and code as invoiceNo,
                            // and invoiceCode and invoiceDate are set empty.
                            JObject o1 = JObject.Parse(rstring1);

                            data.message = PublicFuction.CNullToStr(o1["invoices"][0]["viewUrl"]);
                            data.invoiceCode = "";
                            data.invoiceNo = PublicFuction.CNullToStr(o1["invoices"][0]["code"]);
                            data.invoiceDate = "";
                            break;
                        }
                        if (returnObj1.code == "6" || returnObj1.code == "401")
                        {
                            Thread.Sleep(7000);
                            continue;
                        }
                        throw new Exception(returnObj1.message);
                    }

                }

                else
                {
                    // A rejected request marks the saved record failed only while ErrReturn is 0.
                    // The "10" marker suppresses this, so the existing record is left as it is.
                    if (ErrReturn == 0)
                    {
                        t.DoFailDzBill(billusedid, DBID, returnObj.message);
                    }
                    throw new Exception(returnObj.message);
                }
            }
            catch (com.baiwang.bop.client.BopException e)
            {
                // Only BopException is caught here. Its four parts are logged and the sub-message
                // becomes data.message. Unless ErrReturn is set, this class's own DoFailDzBill
                // clears the record.
                t.InsertSystemLog("全电发票开票返回异常" + e.getErrCode());
                t.InsertSystemLog("全电发票开票返回异常" + e.getErrMsg());
                t.InsertSystemLog("全电发票开票返回异常" + e.getSubMessage());
                t.InsertSystemLog("全电发票开票返回异常" + e.getSubCode());
                data.message = e.getSubMessage();
                if (ErrReturn == 0)
                {
                   DoFailDzBill(billusedid, DBID, e.getSubMessage());
                }
            }
            return data;
        }



        /// <summary>
        /// Signs the request JSON for PostQ. It loads PTTEST17.pfx from the application base
        /// directory with the given password and copies the private RSA key into a new provider. It
        /// then signs the UTF-8 bytes with MD5 and returns Base64. The Exportable flag is what lets
        /// ExportParameters(true) read the private key. A wrong password or a missing file throws
        /// from the X509Certificate2 constructor.
        /// </summary>
        private string GetSign(string kpParams,string password)
        {
            string path = System.AppDomain.CurrentDomain.BaseDirectory; //取应用程序的当前工作目录
            dbLog.LogMessage("全电发票签名凭证地址:" + path);
            t.InsertSystemLog("全电发票签名凭证地址:" + path);
            var cert = new X509Certificate2(path + "PTTEST17.pfx", password, X509KeyStorageFlags.Exportable);
            var rsa = cert.PrivateKey as RSACryptoServiceProvider;
            //----------步骤2-----------
            byte[] dataToSignByte = System.Text.Encoding.UTF8.GetBytes(kpParams);//签名的原文串
            RSACryptoServiceProvider rsaprov = new RSACryptoServiceProvider();
            rsaprov.ImportParameters(rsa.ExportParameters(true));

            //----------步骤3----------
            //使用c#自带的签名方式签名
            byte[] signByte = rsaprov.SignData(dataToSignByte, "MD5");//签名
            return Convert.ToBase64String(signByte);
        }


        /// <summary>
        /// Encodes one character at a time with HttpUtility.UrlEncode. Only the characters that
        /// changed are upper-cased, giving escapes like "%2B" instead of "%2b" while unchanged
        /// characters keep their case.
        /// </summary>
        private string UrlEncode(string temp, Encoding encoding)
        {
            StringBuilder builder = new StringBuilder();
            for (int i = 0; i < temp.Length; i++)
            {
                string t = temp[i].ToString();
                string k = System.Web.HttpUtility.UrlEncode(t, encoding);
                if (t == k)
                {
                    builder.Append(t);
                }
                else
                {
                    builder.Append(k.ToUpper());
                }
            }
            return builder.ToString();
        }



        /// <summary>
        /// 按企业编码发起POST请求
        /// </summary>
        /// <param name="requestJson">请求内容</param>
        /// <param name="cmdName">接口名称，固定值，不可修改，参照https://dzfp.baiwang.com/#/overview</param>
        /// <param name="appCode">应用编码</param>
        /// <param name="apiUrl">接口地址</param>
        /// <param name="password">签名证书密码</param>
        public string PostQ(string requestJson, string cmdName, string appCode,string apiUrl,string password)
        {
            // The signature covers exactly the JSON posted below, so the body must not be altered
            // after this call.
            string sign = GetSign(requestJson, password);
            dbLog.LogMessage("全电发票生成签名:" + sign);
            t.InsertSystemLog("全电发票生成签名:" + sign);
            string rstring;
            using (var _wc = new WebClient())
            {
                _wc.Encoding = Encoding.UTF8;
                _wc.QueryString.Add("appCode", appCode);
                _wc.QueryString.Add("cmdName", cmdName);
                // The signature is URL-encoded twice: '+' becomes "%2B" and then "%252B", '/' ends
                // as "%252F", and '=' ends as "%253D".
                _wc.QueryString.Add("sign", UrlEncode(UrlEncode(sign,Encoding.UTF8), Encoding.UTF8));
                // UploadString posts the JSON in UTF-8 and returns the raw reply. Error statuses
                // surface as WebException, which the issuing method does not catch.
                rstring = _wc.UploadString(apiUrl, requestJson);
            }
            return rstring;
        }



        #endregion


        #region 电子发票版本号4.0
        /// <summary>
        /// Issues through the BOP client for invTypes 1 to 3 and hands higher types to
        /// PostDZFPBillInfoBwQ. Type 2 sends invoice type code "007", type 3 sends "004", and the
        /// rest send "026". Only type 1 asks for a layout file after success. The record is saved
        /// before sending and saved again when an invoice number comes back. Otherwise it is
        /// cleared through DoFailDzBill.
        /// </summary>
        public com.baiwang.bop.response.entity.InvoiceOpenResponse PostDZFPBillInfoBw(string FPQQLSH, string billTitle, 
            string paymentIDs, string preIDs, string SessionID, 
            int DBID, int invType, string spdetails = "", string Email = "")
        {
            string gn = "026";
            if (invType == 2)
                gn = "007";
            if (invType == 3)
                gn = "004";
            if (invType > 3)
            {
                com.baiwang.bop.response.entity.InvoiceOpenResponse xxx = PostDZFPBillInfoBwQ(FPQQLSH, billTitle, paymentIDs, preIDs, SessionID, DBID, invType, spdetails, Email);
                return xxx;
            }
            // The "10" marker is only cleared here. Unlike the PostQ path, it does not suppress
            // the failure clean-up.
            if (PublicFuction.CNullToStr(spdetails) == "10")
            {
                spdetails = "";
            }
            InvoiceOpenResponse data = new InvoiceOpenResponse();
            List<BillDetail> Andetails = new List<BillDetail>();
            HouseTaxInfo houseTaxInfo = new HouseTaxInfo();
            if (PublicFuction.CNullToStr(paymentIDs) == "")
            {
                houseTaxInfo = t.GetHouseTaxSetting2(preIDs, DBID);
            }
            else
            {
                houseTaxInfo = t.GetHouseTaxSetting(paymentIDs, DBID);
            }
            string appKey = houseTaxInfo.AppKey;
            string appid = houseTaxInfo.AppID;
            string InvoiceTerminalCode = houseTaxInfo.InvoiceTerminalCode;
            COSystemLib.Ado.SystemParamValue a = new COSystemLib.Ado.SystemParamValue();
            if (string.IsNullOrEmpty(appKey))
            {
                appKey = a.getParamValue("3035200605", "7");
            }
            if (string.IsNullOrEmpty(appid))
            {
                appid = a.getParamValue("3035200605", "6");
            }
            //终端机器码
            if (string.IsNullOrEmpty(InvoiceTerminalCode))
            {
                InvoiceTerminalCode = a.getParamValue("3035200605", "18");
            }
            string[] InvoiceTerminalCodes = InvoiceTerminalCode.Split('|');
            // Here the terminal choice depends on invType, not on the stored DZTaxType. Types
            // above 1 take the part after '|' and fall back to the first part.
            if (invType > 1)
            {
                try
                {
                    InvoiceTerminalCode = InvoiceTerminalCodes[1];
                }
                catch
                {
                    InvoiceTerminalCode = InvoiceTerminalCodes[0];
                }
            }
            else
            {
                InvoiceTerminalCode = InvoiceTerminalCodes[0];
            }
            string gw = a.getParamValue("3035200605", "5");
            long billusedid = 0;
            try
            {

                // The token is fetched before the data load. An empty token from a failed login is
                // still used for the execute call.
                string token = GetToken(houseTaxInfo);

                #region 创建请求对象
                List<com.baiwang.bop.request.Impl.invoice.common.InvoiceDetails> invoiceDetailsList = new List<com.baiwang.bop.request.Impl.invoice.common.InvoiceDetails>();
                int kpzf = 1;//看是否是红字发票
                string strRemark = "";
                decimal je = 0;
                decimal se = 0;
                decimal hj = 0;
                string fpxz = "0";


                DataTable dt = new DataTable();//
                ReturnCode code = new ReturnCode();
                ParameterList plist = new ParameterList();
                plist.addParameter("@PaymentIDs", SqlDbType.VarChar, 0, paymentIDs);
                plist.addParameter("@SessionID", SqlDbType.VarChar, 1000, SessionID);
                plist.addParameter("@PreIDs", SqlDbType.VarChar, 0, preIDs);
                plist.addParameter("@spdetails", SqlDbType.VarChar, 0, spdetails);
                plist.addParameter("@UserID", SqlDbType.BigInt, 0, COSystemLib.Ado.SystemUsers.UserID);
                //从数据库获取要开票的数据
                if (DBID > 1)
                {
                    string str = t.SubConnStringRouteByDBID(DBID);
                    SqlConnection conn = new SqlConnection(PublicFuction.Decrypt(str));
                    code = COSystemLib.DataSource.RunProc(conn, "Charge_Bill_DisplayForDZFP", plist, dt);
                }
                else
                {
                    code = COSystemLib.DataSource.RunProc("Charge_Bill_DisplayForDZFP", plist, dt);
                }
                #region 明细
                if (code.Code > 0)
                {
                    int iscalcx = t.IsShowCalc2();
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        DataRow dr = dt.Rows[i];
                        CxfServerKpDetail detail = new CxfServerKpDetail();
                        decimal BillFund = PublicFuction.CNullToDec(dr["BillFund"]);
                        if (BillFund > 0 && PublicFuction.CNullToStr(YFPHM) != "")
                        {
                            BillFund = 0 - BillFund;
                        }
                        if (BillFund < 0)
                        {
                            kpzf = -1;
                            fpxz = "1";
                        }

                        string strTaxRate = (PublicFuction.CNullToDec(dr["TaxRate"]) / 100).ToString("0.00");
                        string zje = ((PublicFuction.CNullToDec(dr["NotTaxAmount"]) + PublicFuction.CNullToDec(dr["TaxAmount"])) * kpzf).ToString("0.00");
                        string zjehanshui = (PublicFuction.CNullToDec(dr["NotTaxAmount"]) + PublicFuction.CNullToDec(dr["TaxAmount"])).ToString("0.00");

                        
                        // zjehanshui2 is the detail name saved with BillDetail and is not part of
                        // the request. The period text is added under the same IsShowCalc2 and "-"
                        // rules as the other paths.
                        string zjehanshui2 = PublicFuction.CNullToStr(dr["ChargeItemName"]) + PublicFuction.CNullToStr(dr["CalcDate"]);
                        if (iscalcx == 0)
                        {
                            zjehanshui2 = PublicFuction.CNullToStr(dr["ChargeItemName"]);
                        }
                        //结转详细
                        string strsDate = PublicFuction.CNullToStr(dt.Rows[i]["CalcDate"]);
                        if (PublicFuction.CNullToStr(dt.Rows[i]["CalcDate"]) == "-")
                        {
                            strsDate = "";
                            zjehanshui2 = PublicFuction.CNullToStr(dr["ChargeItemName"]);
                        }

                        // goodsLineNo is the 1-based row index, and goodsSpecification carries the
                        // period text, or empty when CalcDate is "-". goodsTotalPrice is the
                        // signed tax-inclusive amount and goodsTotalTax the signed tax, sent with
                        // priceTaxMark "1".
                        com.baiwang.bop.request.Impl.invoice.common.InvoiceDetails subx = new com.baiwang.bop.request.Impl.invoice.common.InvoiceDetails();
                        subx.goodsLineNo = (i + 1).ToString();
                        subx.goodsLineNature = "0";
                        subx.goodsCode = PublicFuction.CNullToStr(dr["GoodsTaxNo"]);
                        subx.goodsExtendCode = "";
                        subx.goodsName = PublicFuction.CNullToStr(dr["ChargeItemName"]);
                        subx.goodsTaxItem = "";
                        subx.goodsSpecification = strsDate;
                        subx.goodsUnit = "";
                        subx.goodsQuantity = "";
                        subx.goodsPrice = "";
                        subx.goodsTotalPrice = zje;
                        subx.goodsTotalTax = (PublicFuction.CNullToDec(dr["TaxAmount"]) * kpzf).ToString("0.00");
                        subx.goodsTaxRate = strTaxRate;
                        subx.goodsDiscountLineNo = "";
                        subx.vatSpecialManagement = "";
                        subx.freeTaxMark = "";

                        // Zero-rate lines put the Lslbs flag into freeTaxMark. Other lines leave
                        // it empty.
                        if (PublicFuction.CNullToDec(dr["TaxRate"]) == 0)
                        {
                            string strzero = PublicFuction.CNullToInt(dr["Lslbs"]).ToString();
                            subx.freeTaxMark = strzero;
                        }
                        subx.priceTaxMark = "1";
                        subx.preferentialMark = "0";

                        invoiceDetailsList.Add(subx);
                        je = je + PublicFuction.CNullToDec(dr["NotTaxAmount"]) * kpzf;
                        se = se + PublicFuction.CNullToDec(dr["TaxAmount"]) * kpzf;
                        hj = hj + (PublicFuction.CNullToDec(dr["NotTaxAmount"]) + PublicFuction.CNullToDec(dr["TaxAmount"])) * kpzf;
                        BillDetail billDetail = new BillDetail();
                        billDetail.GoodsTaxNo = PublicFuction.CNullToStr(dr["GoodsTaxNo"]);
                        billDetail.SPMC = zjehanshui2;
                        billDetail.XMDJ = PublicFuction.CNullToDec(dr["NotTaxAmount"]).ToString("0.00");
                        billDetail.XMSL = kpzf.ToString();
                        billDetail.NotTaxAmount = PublicFuction.CNullToDec(dr["NotTaxAmount"]) * kpzf;
                        billDetail.TaxAmount = PublicFuction.CNullToDec(dr["TaxAmount"]) * kpzf;
                        billDetail.TaxRate = PublicFuction.CNullToDec(dr["TaxRate"]);
                        Andetails.Add(billDetail);
                    }
                }
                else
                {
                    throw new Exception("获取电子发票开票数据失败:" + code.Code);
                }
                #endregion
                InvoiceOpenRequest1 request = new InvoiceOpenRequest1();//创建开票实例


                // Same quota rule as the PostQ path, checked once all lines are totalled and
                // before anything is saved.
                if (houseTaxInfo.Quota > 0 && houseTaxInfo.Quota < Math.Abs(PublicFuction.CNullToDec(hj.ToString())))
                {

                    throw new Exception("开具单笔发票金额最大不能超过" + houseTaxInfo.Quota);
                }

                // The remark always starts from BillRemark here, with no generated template. Red
                // invoices replace it, and it is cut to 100 characters.
                strRemark = PublicFuction.CNullToStr(BillRemark).Replace("->","-");
                if (kpzf == -1)
                {
                    strRemark = "对应正数发票代码:" + PublicFuction.CNullToStr(YFPDM) + "号码:" + PublicFuction.CNullToStr(YFPHM);
                }
                if (strRemark.Length > 100)
                {
                    strRemark = strRemark.Substring(0, 100);
                }

                request.sellerTaxNo = houseTaxInfo.TaxNo;//销售方纳税人识别号
                request.deviceType = "0";
                request.organizationCode = "";
                request.serialNo = FPQQLSH;//批次号
                request.invoiceSpecialMark = "00";
                request.invoiceTypeCode = gn;//发票类型代码
                request.invoiceTerminalCode = InvoiceTerminalCode;//企业编码
                request.buyerTaxNo = PublicFuction.CNullToStr(CustomerTaxCode);
                request.buyerName = billTitle;//发票抬头
                request.buyerAddressPhone = PublicFuction.CNullToStr(CustomerAddressPhone);
                request.buyerBankAccount = PublicFuction.CNullToStr(CustomerBankAccount);
                request.drawer = (PublicFuction.CNullToStr(KPRUserName) == "" ? (PublicFuction.CNullToStr(SystemUsers.UserName) == "" ? "admin" : SystemUsers.UserName) : PublicFuction.CNullToStr(KPRUserName));//开票人
                request.checker = (PublicFuction.CNullToStr(FHRUserName) == "" ? (PublicFuction.CNullToStr(SystemUsers.UserName) == "" ? "admin" : SystemUsers.UserName) : PublicFuction.CNullToStr(FHRUserName)); //复核人
                request.payee = (PublicFuction.CNullToStr(SKRUserName) == "" ? (PublicFuction.CNullToStr(SystemUsers.UserName) == "" ? "admin" : SystemUsers.UserName) : PublicFuction.CNullToStr(SKRUserName));//收款人
                request.invoiceType = fpxz;//0:正票，1：红票
                // More than 8 rows sets the list mark to "1", so 9 rows give "1" and 8 give "0".
                request.invoiceListMark = (dt.Rows.Count > 8) ? "1" : "0";
                request.redInfoNo = "";
                // Original code and number are empty for blue invoices and hold YFPDM and YFPHM
                // for red ones.
                request.originalInvoiceCode = PublicFuction.CNullToStr(YFPDM);
                request.originalInvoiceNo = PublicFuction.CNullToStr(YFPHM);
                request.taxationMode = "0";
                request.deductibleAmount = "";
                // Totals are the signed sums from the loop, so for a fully red invoice all three
                // are negative.
                request.invoiceTotalPrice = je.ToString("0.00");//发票不含税总金额
                request.invoiceTotalTax = se.ToString("0.00");//发票总税额
                request.invoiceTotalPriceTax = hj.ToString("0.00");//价税合计

                request.signatureParameter = "0000004282000000";
                request.taxDiskNo = "";
                request.taxDiskKey = "";
                request.taxDiskPassword = "";
                request.goodsCodeVersion = "";
                request.consolidatedTaxRate = "";
                request.notificationNo = "";
                request.remarks = strRemark;
                request.invoiceDetailsList = invoiceDetailsList;
                request.sellerName = houseTaxInfo.CompanyName;
                // Bank name and number are joined without a separator.
                request.sellerBankAccount = houseTaxInfo.BankName + houseTaxInfo.BankNo;


                string G1 = JsonConvert.SerializeObject(request);

                dbLog.LogMessage("发票开票请求:" + G1);
                t.InsertSystemLog("发票开票请求:" + G1);
                // Pending save with an empty first serial argument and flag 0. Details follow only
                // for a positive ID.
                billusedid = t.SaveDzBillInfo(houseTaxInfo.PrecinctID, paymentIDs, preIDs, SessionID, billTitle
                    , CustomerTaxCode
                    , CustomerAddressPhone, CustomerBankAccount, "", FPQQLSH, houseTaxInfo.TaxNo, appKey, strRemark, "", 0, DBID, invType);
                if (billusedid > 0)
                {
                    t.SaveBillDetail(Andetails, billusedid, DBID);

                }
                //创建请求客户端
                IBopClient client = new BopRestClient(gw, appid, appKey);
                //调用接口
                data = client.execute<InvoiceOpenResponse>(request, token);

                string G2 = JsonConvert.SerializeObject(data);
                dbLog.LogMessage("发票开票返回:" + G2);
                t.InsertSystemLog("发票开票返回:" + G2);
                #endregion
                //成功
                if (PublicFuction.CNullToStr(data.invoiceNo) != "")
                {
                    // A returned invoice number is the only success test. The record is then saved
                    // again with the serial, the returned invoice date and flag 1.
                    billusedid = t.SaveDzBillInfo(houseTaxInfo.PrecinctID, paymentIDs, preIDs, SessionID, billTitle
                        , CustomerTaxCode
                        , CustomerAddressPhone, CustomerBankAccount, FPQQLSH, FPQQLSH, houseTaxInfo.TaxNo, appKey, strRemark, data.invoiceDate, 1, DBID, invType);
                    // Only invType 1 fetches a layout file. message is replaced by its URL, or by
                    // an empty string when GetPdf returns none.
                    if (invType == 1)
                    {
                        //生成PDF
                        data.message = GetPdf(houseTaxInfo, FPQQLSH, data.invoiceCode, data.invoiceNo, token);

                    }
                }
                else
                {
                    // Without an invoice number, the service's message stays in data.message and
                    // the pending record is marked failed.
                    t.DoFailDzBill(billusedid, DBID, data.message);
                }
            }
            catch (com.baiwang.bop.client.BopException e)
            {
                t.InsertSystemLog("发票开票返回异常" + e.getErrCode());
                t.InsertSystemLog("发票开票返回异常" + e.getErrMsg());
                t.InsertSystemLog("发票开票返回异常" + e.getSubMessage());
                t.InsertSystemLog("发票开票返回异常" + e.getSubCode());
                data.message = e.getSubMessage();
                // On this path the clean-up runs for every BopException, including one raised
                // before the save, when billusedid is still 0.
                DoFailDzBill(billusedid, DBID, e.getSubMessage());
            }
            return data;
        }

        #endregion

        /// <summary>
        /// 异常情况下处理方法
        /// </summary>
        /// <param name="DzID"></param>
        public void DoFailDzBill(long DzID,int DBID,string remark)
        {
            // Marks a pending record as failed and detaches its payments. Only a Bill_DzBillInfo
            // row with this ID and an empty Fpqqlsh is touched. Its IsBill becomes 2 with the
            // remark, and ChargePayment and PrePaymentDetail rows pointing at it get DzID 0. A
            // record whose Fpqqlsh is filled is left alone, so a completed invoice is not undone.
            // DzID is a long, so only a number is concatenated into the SQL.
            string sqlx = " if exists(select 1 from Bill_DzBillInfo with(nolock) where ID=" + DzID + " and Fpqqlsh='' ) ";
            sqlx += " begin   update Bill_DzBillInfo set IsBill=2,remark=@Remark where Fpqqlsh='' and ID=" + DzID;
            sqlx += "  update Wygl_Charge_ChargePayment set DzID=0 where DzID=" + DzID;
            sqlx += "  update Wygl_Charge_PrePaymentDetail set DzID=0 where DzID=" + DzID;
            sqlx += " end ";
            ParameterList plist = new ParameterList();
            plist.addParameter("@Remark", SqlDbType.NVarChar, 0, PublicFuction.CNullToStr(remark));
            // Projects with DBID above 1 run the batch on their own database, routed through this
            // class's SubConnStringRouteByDBID.
            if (DBID > 1)
            {
                string str = SubConnStringRouteByDBID(DBID);
                SqlConnection conn = new SqlConnection(PublicFuction.Decrypt(str));
                COSystemLib.DataSource.Execute(conn, sqlx, plist);

            }
            else
            {
                COSystemLib.DataSource.Execute(sqlx, plist);
            }
        }


        #region  根据DBID获取连接
        /// <summary>
        /// Reads a project's connection string by DBID from Wygl_System_SubConnConfig on the
        /// default database, whose own string is decrypted from the ConnectionString app setting.
        /// Returns the stored value still encrypted, or an empty string when no row matches.
        /// Callers decrypt it.
        /// </summary>
        private  string  SubConnStringRouteByDBID(int DBID)
        {
            //获取默认数据库连接字符串
            string defaultConnString =PublicFuction.Decrypt( System.Configuration.ConfigurationSettings.AppSettings["ConnectionString"].ToString());
            SqlConnection conn = new SqlConnection(defaultConnString);

            //返回值
            string ret = "";

            string sql = "SELECT ConnString FROM Wygl_System_SubConnConfig WHERE DBID=@DBID";
            ParameterList plist = new ParameterList();
            plist.addParameter("@DBID", SqlDbType.Int, 0, DBID);
            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(conn, sql, plist, dt);

            if (dt != null && dt.Rows.Count > 0)
            {
                ret = PublicFuction.CNullToStr(dt.Rows[0]["ConnString"]);
            }

            return ret;
        }
        #endregion
        #region 生成PDF
        /// <summary>
        /// Looks up a fully digital invoice by its request serial with one cx call and no retry.
        /// Returns the first invoice's viewUrl, or an empty string when the code is not "0".
        /// </summary>
        public string GetQPDF(string serialNo)
        {
            COSystemLib.Ado.SystemParamValue a = new COSystemLib.Ado.SystemParamValue();
            Criteria dor = new Criteria()
            {
                name = "singlesSerialNo",
                value = serialNo
            };
            List<Criteria> ls = new List<Criteria>();
            ls.Add(dor);
            OrderS orders = new OrderS()
            {
                SerialNo = serialNo,
                postTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                criteria = ls
            };
            string postString = JsonConvert.SerializeObject(orders);
            
            dbLog.LogMessage("全电发票查询请求:" + postString);
            t.InsertSystemLog("全电发票查询请求:" + postString);
            // Endpoint, app code and password come from group 30350138 entries 3, 1 and 2,
            // matching PostDZFPBillInfoBwQ.
            string rstring1 = PostQ(postString, "chinaeinv.api.invoice.v3.cx", a.getParamValue("30350138", "1"), a.getParamValue("30350138", "3"), a.getParamValue("30350138", "2"));
            dbLog.LogMessage("全电发票查询返回:" + rstring1);
            t.InsertSystemLog("全电发票查询返回:" + rstring1);
            dReturn returnObj1 = JsonConvert.DeserializeObject<dReturn>(rstring1);
            if (returnObj1.code == "0")
            {
                // Parsed a second time as dReturnBill because dReturn carries no invoice list.
                dReturnBill returnObj2 = JsonConvert.DeserializeObject<dReturnBill>(rstring1);
                return returnObj2.invoices[0].viewUrl;
            }
            else
                return "";
        }
        /// <summary>
        ///   获取电子发票版式文件地址
        /// </summary>
        /// <param name="serialNo">开票请求流水号</param>
        public string GetPdf(HouseTaxInfo houseTaxInfo, string serialNo,string invoiceCode,string invoiceNo,string token)
        {
            // A dzfpType above 3 gets its link from GetQPDF. Lower types request a layout file
            // through the BOP client.
            if (PublicFuction.CNullToInt(houseTaxInfo.dzfpType) > 3)
                return GetQPDF(serialNo);
            string pdfurl = "";
            #region 开票
            try
            {
                // An empty token triggers a fresh login. FPCFDZDZPT relies on this by passing an
                // empty string.
                if (token == "")
                {
                    token = GetToken(houseTaxInfo);
                }
                COSystemLib.Ado.SystemParamValue a = new COSystemLib.Ado.SystemParamValue();
                string appKey = houseTaxInfo.AppKey;
                string appid = houseTaxInfo.AppID;
                if (string.IsNullOrEmpty(appKey))
                {
                    appKey = a.getParamValue("3035200605", "7");
                }
                if (string.IsNullOrEmpty(appid))
                {
                    appid = a.getParamValue("3035200605", "6");
                }
                string gw = a.getParamValue("3035200605", "5");
                FormatfileBuildRequest request = new FormatfileBuildRequest();

                request.sellerTaxNo = houseTaxInfo.TaxNo;
                request.serialNo = serialNo;
                request.invoiceCode = invoiceCode;
                request.invoiceNo = invoiceNo;
                // pushType "0" is fixed. Code and number may be empty when called from FPCFDZDZPT,
                // leaving the serial as the only key.
                request.pushType = "0";
                IBopClient client = new BopRestClient(gw, appid, appKey);
                FormatfileBuildResponse response = client.execute<FormatfileBuildResponse>(request, token);

                // Only a reply containing "http" is returned as the URL; anything else yields an
                // empty string. A BopException is logged and also yields an empty string, while
                // other exceptions propagate.
                if (response.data.Contains("http"))
                {
                    pdfurl = response.data;
                }
            }
            catch (com.baiwang.bop.client.BopException e)
            {
                t.InsertSystemLog("电子发票版式文件生成" + e.getErrCode());
                t.InsertSystemLog("电子发票版式文件生成" + e.getErrMsg());
                t.InsertSystemLog("电子发票版式文件生成" + e.getSubMessage());
                t.InsertSystemLog("电子发票版式文件生成" + e.getSubCode());
            }
            #endregion

            return pdfurl;
        }
        #endregion


        #region 电子发票获取Token
        /// <summary>
        /// 获取TOKEN
        /// </summary>
        public string GetToken(HouseTaxInfo houseTaxInfo)
        {
            /************************ 1. 请求参数对象创建 ************************/
            //动态token返回结果
            string data = "";
            #region 请求参数对象创建

            //请求参数对象
            try
            {
                // Gateway and app credentials must be present, or a plain Exception is thrown.
                // That is not a BopException, so it is not caught here and reaches the caller.
                COSystemLib.Ado.SystemParamValue a = new COSystemLib.Ado.SystemParamValue();
                string gw = a.getParamValue("3035200605", "5");
                string appKey = houseTaxInfo.AppKey;
                string appid = houseTaxInfo.AppID;
                string username = houseTaxInfo.UserName;
                string password = houseTaxInfo.Password;
                string salt = houseTaxInfo.UserSalt;
                if (string.IsNullOrEmpty(appKey))
                {
                    appKey = a.getParamValue("3035200605", "7");
                }
                if (string.IsNullOrEmpty(appid))
                {
                    appid = a.getParamValue("3035200605", "6");
                }
                if (string.IsNullOrEmpty(gw))
                {
                    throw new Exception("未设置税控电子开票服务器地址,参数[3035200605]");
                }
                if (string.IsNullOrEmpty(appid) || string.IsNullOrEmpty(appKey))
                {
                    throw new Exception("未设置税控电子开票秘钥");
                }
                // User name, password and salt fall back to entries 15, 16 and 17. The password is
                // passed unchanged into passwordMd5.
                if (string.IsNullOrEmpty(username))
                {
                    username = a.getParamValue("3035200605", "15");
                }
                if (string.IsNullOrEmpty(password))
                {
                    password = a.getParamValue("3035200605", "16");
                }
                if (string.IsNullOrEmpty(salt))
                {
                    salt = a.getParamValue("3035200605", "17");
                }

                LoginRequest loginRequest = new LoginRequest();
                // appkey receives the AppID value and appSecret receives the AppKey value.
                loginRequest.appkey = appid;
                loginRequest.appSecret = appKey;
                loginRequest.passwordMd5 = password;
                loginRequest.userName = username;
                loginRequest.userSalt = salt;

                com.baiwang.com.baiwang.bop.client.ILoginClient client = new com.baiwang.bop.client.impl.PostLogin(gw);
                LoginResponse response = client.login(loginRequest);
                //动态token，需动态获取，每次获取有效期为6个小时
                data = response.access_token;
                #endregion
            }
            catch (com.baiwang.bop.client.BopException e)
            {
                // On BopException the error parts are logged and the empty initial value is
                // returned. Later calls pass that empty value on as the token.
                t.InsertSystemLog("电子发票获取token" + e.getErrCode());
                t.InsertSystemLog("电子发票获取token" + e.getErrMsg());
                t.InsertSystemLog("电子发票获取token" + e.getSubMessage());
                t.InsertSystemLog("电子发票获取token" + e.getSubCode());
            }
            return data;
        }
        #endregion

        /// <summary>
        /// 发票查询打印
        /// </summary>
        public string FPCFDZDZPT(string serialNo,long BillUsedID)
        {
            // Looks up settings by BillUsedID and asks GetPdf for the layout file with empty code,
            // number and token, so a new login is made each time.
            HouseTaxInfo houseTaxInfo = new HouseTaxInfo();
            houseTaxInfo = t.GetHouseTaxSetting(BillUsedID);
            string ss = GetPdf(houseTaxInfo, serialNo,"","","");
            return ss;
        }

        #region 红字发票操作----------------------------------------------------------------

        /// <summary>
        /// 获取红字发票是否申请信息单接收信息
        /// </summary>
        /// <param name="YFPHM">原发票号码</param>
        public DataTable GetIsUploadDataTable(string YFPHM)
        {
            // Matches on BillNum alone, so every row with that number is returned. Column 0 is
            // IsRedUpload and column 1 is XXBBH, which PostDZFPBillInfoBwDXQ reads by index.
            DataTable dtreturn = new DataTable();
            string sql = "select IsRedUpload,XXBBH from Bill_BillUsed where BillNum=@BillNum";
            ParameterList plist = new ParameterList();
            plist.addParameter("@BillNum", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(YFPHM));
            COSystemLib.DataSource.Query(sql, plist, dtreturn);
            return dtreturn;
        }
        /// <summary>
        /// 更新临时申请信息表
        /// </summary>
        /// <param name="YFPHM">原发票号码</param>
        public void UpDateIsUpload(string YFPHM,string FPQQLSH,string typeBz)
        {
            // Updates every Bill_BillUsed row with that number. PostDZFPBillInfoBwDXQCX calls it
            // with the confirmation-form number and flag "0" after a failed lookup.
            string sql = "update Bill_BillUsed set IsRedUpload=@IsRedUpload,XXBBH=@XXBBH where BillNum=@BillNum";
            ParameterList plist = new ParameterList();
            plist.addParameter("@IsRedUpload", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(typeBz));
            plist.addParameter("@XXBBH", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(FPQQLSH));
            plist.addParameter("@BillNum", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(YFPHM));
            COSystemLib.DataSource.Execute(sql, plist);
        }



        /// <summary>
        /// 红字发票操作
        /// </summary>
        /// <param name="FPQQLSH">开票请求序列号</param>
        /// <param name="billTitle">开票对象抬头名称</param>
        /// <param name="paymentIDs">开票付款信息ID号</param>
        /// <param name="preIDs">开票预收信息ID号</param>
        /// <param name="SessionID">开票SessionID</param>
        /// <param name="DBID">项目ID</param>
        /// <param name="invType">发票类型</param>
        /// <param name="spdetails">大小写配置参数</param>
        /// <param name="hzqrdbh">红字信息单编号</param>
        public com.baiwang.bop.response.entity.InvoiceOpenResponse PostDZFPBillInfoBwDXQCX(string FPQQLSH, string billTitle, string paymentIDs, string preIDs, 
                                                                                                               string SessionID, int DBID, int invType, string spdetails = "", string hzqrdbh = "")
        {
            // Looks up a fully digital invoice once through PostDX and returns its date, view URL
            // and number. Failures inside the lookup do not throw: they come back as an empty
            // invoiceNo with the reason in message.
            com.baiwang.bop.response.entity.InvoiceOpenResponse data = new com.baiwang.bop.response.entity.InvoiceOpenResponse();
            data.invoiceNo = "";
            COSystemLib.Ado.SystemParamValue a = new COSystemLib.Ado.SystemParamValue();
            String url = "";
            String IpAddress = "";
            #region 查询默认值
            HouseTaxInfo houseTaxInfo = new HouseTaxInfo();
            if (PublicFuction.CNullToStr(paymentIDs) == "")
            {
                houseTaxInfo = t.GetHouseTaxSetting2(preIDs, DBID);
            }
            else
            {
                houseTaxInfo = t.GetHouseTaxSetting(paymentIDs, DBID);
            }
            string strDepartment = houseTaxInfo.AppDepartment;
            // IpAddress and url start empty, so they always come from group 30350259 entries 2 and
            // 3. PostDX receives them as secretId and secretKey, with entry 1 as the base URL.
            if (string.IsNullOrEmpty(IpAddress))
            {
                //应用编码
                IpAddress = a.getParamValue("30350259", "2");
            }
            if (string.IsNullOrEmpty(url))
            {
                //访问接口url
                url = a.getParamValue("30350259", "3");
            }
            int BillDetailType = PublicFuction.CNullToInt(a.getParamValue("3035200605", "19"));
            string gw = a.getParamValue("30350259", "1");
            #endregion
            #region 查询请求方式
            DDCXOBJ ddcx = new DDCXOBJ()
            {
                BSWJ = "1",
                NSRSBH = houseTaxInfo.TaxNo,
                DDQQLSH = FPQQLSH
            };
            // With a confirmation-form number, the lookup goes by HZQRDBH and the request serial
            // is cleared.
            if (PublicFuction.CNullToStr(hzqrdbh) != "")
            {
                ddcx.DDQQLSH = "";
                ddcx.HZQRDBH = hzqrdbh;
            }
            try
            {
                string subData = JsonConvert.SerializeObject(ddcx);
                // The method blocks for ten seconds and then queries once, with no retry loop.
                System.Threading.Thread.Sleep(10000);
                string retStr = PostDX(gw, IpAddress, url, subData, "GetOrderInfoAndInvoiceInfo");
                JObject Txml = JObject.Parse(retStr);
                // The outer envelope must report returnCode "000000". Its content field is Base64
                // JSON that is decoded and parsed next.
                if (PublicFuction.CNullToStr(Txml["returnCode"]) != "000000")
                {
                    throw new Exception(PublicFuction.CNullToStr(Txml["returnMessage"]));
                }
                string ContentTx = PublicFuction.CNullToStr(Txml["content"]);
                dbLog.LogMessage("全电发票查询返回Content:" + ContentTx);
                t.InsertSystemLog("全电发票查询返回Content:" + ContentTx);
                string Encodexml = DecodeBase64(Encoding.UTF8, ContentTx);
                dbLog.LogMessage("全电发票查询返回ContentBase64解码:" + Encodexml);
                t.InsertSystemLog("全电发票查询返回ContentBase64解码:" + Encodexml);

                // Success needs ZTDM "000000" and a first order with DDZT "030000". The date, view
                // URL and number are then copied from that order's DDFPXX. Any other status
                // returns a message built from ZTXX.
                JObject xml = JObject.Parse(Encodexml);
                //获取发票成功之后
                if (PublicFuction.CNullToStr(xml["ZTDM"]) == "000000" && PublicFuction.CNullToStr(xml["DDFPZXX"][0]["DDFPXX"]["DDZT"]) == "030000")
                {
                    //获取发票成功之后
                    data.invoiceDate = PublicFuction.CNullToStr(xml["DDFPZXX"][0]["DDFPXX"]["KPRQ"]);
                    data.message = PublicFuction.CNullToStr(xml["DDFPZXX"][0]["DDFPXX"]["FPYXURL"]);
                    data.invoiceCode = "";
                    data.invoiceNo = PublicFuction.CNullToStr(xml["DDFPZXX"][0]["DDFPXX"]["FPHM"]);
                    return data;
                }
                else
                {
                    data.invoiceNo = "";
                    data.message = "全电发票查询异常:" + PublicFuction.CNullToStr(xml["ZTXX"]) + ",请重新获取发票";
                    //查询失败后，获取红字信息表编号 作废
                    if (PublicFuction.CNullToStr(hzqrdbh) != "")
                    {
                        // On failure with a form number, the upload flag stored for YFPHM is reset
                        // to "0" and the number is written into XXBBH. YFPHM here is the instance
                        // field.
                        UpDateIsUpload(YFPHM, hzqrdbh, "0");
                    }
                }
            }
            catch (Exception ex)
            {
                data.invoiceNo = "";
                data.message = "全电发票查询异常:" + ex.Message;
            }
            return data;
            #endregion
        }
        /// <summary>
        /// 电子发票红字申请
        /// </summary>
        /// <param name="FPQQLSH">开票请求序列号</param>
        /// <param name="billTitle">开票对象抬头名称</param>
        /// <param name="paymentIDs">开票付款信息ID号</param>
        /// <param name="preIDs">开票预收信息ID号</param>
        /// <param name="SessionID">开票SessionID</param>
        /// <param name="DBID">项目ID</param>
        /// <param name="invType">发票类型</param>
        /// <param name="spdetails">大小写配置参数</param>
        public com.baiwang.bop.response.entity.InvoiceOpenResponse PostDZFPBillInfoBwDXQ(string FPQQLSH, string billTitle,string paymentIDs, string preIDs, string SessionID, int DBID,
                                                                                                                        int invType, string spdetails = "", string NKCE = "", string CarNum = "")
        {
            // Issues a fully digital invoice through PostDX. For red invoices (YFPHM set) it first
            // files a red confirmation form and requires it to come back accepted. It builds
            // DDMXXX lines from Charge_Bill_DisplayForDZFP, adds real-estate, deduction and bank
            // data, posts the order and saves the pending record. It then waits ten seconds and
            // queries once. It returns normally only on success, when the original is already
            // reversed, or after a BopException; other failures throw.
            com.baiwang.bop.response.entity.InvoiceOpenResponse data = new com.baiwang.bop.response.entity.InvoiceOpenResponse();
            List<BillDetail> Andetails = new List<BillDetail>();
            #region 红字申请开具
            HouseTaxInfo houseTaxInfo = new HouseTaxInfo();
            if (PublicFuction.CNullToStr(paymentIDs) == "")
            {
                houseTaxInfo = t.GetHouseTaxSetting2(preIDs, DBID);
            }
            else
            {
                houseTaxInfo = t.GetHouseTaxSetting(paymentIDs, DBID);
            }
            COSystemLib.Ado.SystemParamValue a = new COSystemLib.Ado.SystemParamValue();
            String url = "";
            String IpAddress = "";
            string strDepartment = houseTaxInfo.AppDepartment;
            if (string.IsNullOrEmpty(IpAddress))
            {
                //应用编码
                IpAddress = a.getParamValue("30350259", "2");
            }
            if (string.IsNullOrEmpty(url))
            {
                //访问接口url
                url = a.getParamValue("30350259", "3");
            }
            int BillDetailType = PublicFuction.CNullToInt(a.getParamValue("3035200605", "19"));
            string gw = a.getParamValue("30350259", "1");
            long billusedid = 0;
            // ErrReturn becomes 1 once the order has been accepted. After that, a BopException
            // sets invoiceCode "1" instead of clearing the record.
            int ErrReturn = 0;
            string hzqrdbh = "";
            string uuid = "";
            string xxbbh = "";
            // Vehicle number for the real-estate block; null becomes empty.
            string carnum = PublicFuction.CNullToStr(CarNum);
            try
            {
                int kpzf = 1;//看是否是红字发票
                string strRemark = "";
                decimal je = 0;
                decimal se = 0;
                decimal hj = 0;
                string fpxz = "0";
                DataTable dt = new DataTable();//
                ReturnCode code = new ReturnCode();
                ParameterList plist = new ParameterList();
                plist.addParameter("@PaymentIDs", SqlDbType.VarChar, 0, paymentIDs);
                plist.addParameter("@SessionID", SqlDbType.VarChar, 1000, SessionID);
                plist.addParameter("@PreIDs", SqlDbType.VarChar, 0, preIDs);
                plist.addParameter("@spdetails", SqlDbType.VarChar, 0, spdetails);
                plist.addParameter("@UserID", SqlDbType.BigInt, 0, COSystemLib.Ado.SystemUsers.UserID);
                //从数据库获取要开票的数据
                if (DBID > 1)
                {
                    string connStr = t.SubConnStringRouteByDBID(DBID);
                    SqlConnection conn = new SqlConnection(PublicFuction.Decrypt(connStr));
                    code = COSystemLib.DataSource.RunProc(conn, "Charge_Bill_DisplayForDZFP", plist, dt);
                }
                else
                {
                    code = COSystemLib.DataSource.RunProc("Charge_Bill_DisplayForDZFP", plist, dt);
                }

                #region 红字申请表明细
                List<DDMXXX> details = new List<DDMXXX>();//订单明细信息
                List<HZQRDMXLIST> hzdetails = new List<HZQRDMXLIST>();
                string strsday = "";
                string sEday = "";
                string strpz = "";
                string strpzbs = "";
                string strAddress = "";
                string strAddressBm = "";
                int bankKj = 0;
                // Ensures the " 00:00" time is added to the period dates only once, even when
                // several parking lines exist.
                bool parkSuffix = false;
                #region 获取发票日期
                string yfpqy = "";
                string fpdate = "";
                if (PublicFuction.CNullToStr(YFPHM) != "")
                {
                    try
                    {
                        // Original invoice date for the red form. Style 20 gives "yyyy-MM-dd
                        // HH:mm:ss", so varchar(10) keeps the date and varchar(100) the full
                        // timestamp. Only used invoices (IsUsed 1) match. With no row, Rows[0]
                        // throws and both values fall back to empty.
                        string sv = "select CONVERT(varchar(10),UsedDate,20) a1,CONVERT(varchar(100),UsedDate,20) a2 from Bill_BillUsed with(nolock) where BillNum=@BillNum and BillCode=@BillCode and IsUsed=1";
                        ParameterList plistv = new ParameterList();
                        plistv.addParameter("@BillNum", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(YFPHM));
                        plistv.addParameter("@BillCode", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(YFPDM));
                        DataTable dtc = new DataTable();
                        COSystemLib.DataSource.Query(sv, plistv, dtc);
                        yfpqy = PublicFuction.CNullToStr(dtc.Rows[0][0]);
                        fpdate = PublicFuction.CNullToStr(dtc.Rows[0][1]);
                    }
                    catch
                    {
                        yfpqy = "";
                        fpdate = "";
                    }
                }
                #endregion
                if (code.Code > 0)
                {
                    int iscalcx = t.IsShowCalc2();
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        if (i == 0)
                        {
                            strsday = PublicFuction.CNullToStr(dt.Rows[i]["NCalcStartDate"]);
                            sEday = PublicFuction.CNullToStr(dt.Rows[i]["NCalcEndDate"]);
                            strpz = PublicFuction.CNullToStr(dt.Rows[i]["ShopName"]);
                            strpzbs = PublicFuction.CNullToStr(dt.Rows[i]["ShopCode"]);
                            strAddress = PublicFuction.CNullToStr(dt.Rows[i]["bdcdz"]);
                            strAddressBm = PublicFuction.CNullToStr(dt.Rows[i]["bdcxxdz"]);
                        }
                        if (PublicFuction.CNullToInt(dt.Rows[i]["IsBdc"]) > 1)
                            bankKj = 1;
                        DataRow dr = dt.Rows[i];
                        CxfServerKpDetail detail = new CxfServerKpDetail();
                        decimal BillFund = PublicFuction.CNullToDec(dr["BillFund"]);
                        if (BillFund > 0 && PublicFuction.CNullToStr(YFPHM) != "")
                        {
                            BillFund = 0 - BillFund;
                        }
                        if (BillFund < 0)
                        {
                            kpzf = -1;
                            fpxz = "1";
                        }

                        string strTaxRate = (PublicFuction.CNullToDec(dr["TaxRate"]) / 100).ToString("0.00");
                        string zje = ((PublicFuction.CNullToDec(dr["NotTaxAmount"]) + PublicFuction.CNullToDec(dr["TaxAmount"])) * kpzf).ToString("0.00");
                        string zjehanshui = (PublicFuction.CNullToDec(dr["NotTaxAmount"]) + PublicFuction.CNullToDec(dr["TaxAmount"])).ToString("0.00");
                        decimal subCnt = 1;
                        if (BillDetailType == 1)
                        {
                            subCnt = PublicFuction.CNullToDec(dr["PeriodCnt"]);
                        }
                        // Names come from ChargeItemName2 on this path, with the period appended
                        // under the same IsShowCalc2 and "-" rules as the other methods.
                        string strsum = PublicFuction.CNullToStr(dr["ChargeItemName2"]) + PublicFuction.CNullToStr(dr["CalcDate"]);
                        string strsumx = "";
                        if (iscalcx == 0)
                        {
                            strsum = PublicFuction.CNullToStr(dr["ChargeItemName2"]);
                        }
                        string strsDate = PublicFuction.CNullToStr(dt.Rows[i]["CalcDate"]);
                        if (PublicFuction.CNullToStr(dt.Rows[i]["CalcDate"]) == "-")
                        {
                            strsDate = "";
                            strsum = PublicFuction.CNullToStr(dr["ChargeItemName2"]);
                        }
                        // This goods code turns the item into a parking-service line: it renames
                        // the item, appends " 00:00" to the first-row period dates and sets the
                        // unit. The suffix is added only once.
                        if (PublicFuction.CNullToStr(dr["GoodsTaxNo"]) == "3040502020200000000")
                        {
                            strsum = "*经营租赁*车辆停放服务";
                            if (!parkSuffix)
                            {
                                strsday += " 00:00";
                                sEday += " 00:00";
                                parkSuffix = true;
                            }
                            strsumx = "平方米";
                        }
                        // YHZCBS becomes "1" whenever ZZSTSGL is non-empty. LSLBS is filled from
                        // Lslbs only for zero-rate lines.
                        string strYHZCBS = "0";
                        string strZzsTsgl = "";
                        string strLStax = "";
                        strZzsTsgl = PublicFuction.CNullToStr(dr["ZZSTSGL"]);
                        if (PublicFuction.CNullToStr(strZzsTsgl) != "")
                        {
                            strYHZCBS = "1";
                        }
                        if (PublicFuction.CNullToDec(dr["TaxRate"]) == 0)
                        {
                            strLStax = PublicFuction.CNullToInt(dr["Lslbs"]).ToString();
                        }
                        // SPSL is the signed quantity, e.g. quantity 1 on a red invoice gives
                        // "-1". JE and SE are the signed tax-exclusive amount and tax. DJ stays
                        // empty and HSBZ is "0".
                        DDMXXX details1 = new DDMXXX()
                        {
                            XH = (i + 1).ToString(),//序号，唯一标识
                            DYLZFPMXXH = "",//对应蓝字发票明细序号
                            FPHXZ = "0",//发票行性质
                            SPBM = PublicFuction.CNullToStr(dr["GoodsTaxNo"]),//商品编码
                            YHZCBS = strYHZCBS,//优惠政策标识
                            LSLBS = strLStax,//零税率标识
                            ZZSTSGL = strZzsTsgl,//增值税特殊管理
                            XMMC = strsum,//项目名称
                            GGXH = "",//规格型号
                            DJ = "",//单价
                            SPSL = (subCnt * kpzf).ToString(),//商品数量
                            JE = (PublicFuction.CNullToDec(dr["NotTaxAmount"])*kpzf).ToString("0.00"),//项目金额
                            SE = (PublicFuction.CNullToDec(dr["TaxAmount"])*kpzf).ToString("0.00"),//项目税额
                            SL = strTaxRate,//税率
                            HSBZ = "0",//含税标志
                            KCE="",
                            DW = strsumx
                        };
                        // Once a real-estate row has been seen, this line and every later one get
                        // unit "平方米". Earlier lines keep their own unit.
                        if (bankKj >= 1)
                        {
                            details1.DW = "平方米";
                        }
                        // On red invoices each line refers to the same-numbered line of the
                        // original.
                        if (PublicFuction.CNullToStr(YFPHM) != "")
                        {
                            details1.DYLZFPMXXH = details1.XH;
                        }
                        if (PublicFuction.CNullToStr(NKCE) != "")
                        {
                            details1.KCE = NKCE;
                        }
                        details.Add(details1);
                        if (PublicFuction.CNullToStr(YFPHM) != "")
                        {
                            // Red confirmation lines mirror the order lines with signed amounts.
                            // The rate is computed the same way, e.g. 9 gives "0.09", and the unit
                            // is sent empty.
                            HZQRDMXLIST hz1 = new HZQRDMXLIST()
                            {
                                LZMXXH = (i + 1).ToString(),
                                XH = (i + 1).ToString(),//序号
                                SPHFWSSFLHBBM = PublicFuction.CNullToStr(dr["GoodsTaxNo"]),//商品和服务类型分类编码
                                XMMC = strsum,//项目名称
                                JE = (PublicFuction.CNullToDec(dr["NotTaxAmount"])*kpzf).ToString("0.00"),//不含税金额
                                SLV = (PublicFuction.CNullToDec(dr["TaxRate"]) / 100).ToString("0.00"),//税率
                                SE = (PublicFuction.CNullToDec(dr["TaxAmount"])*kpzf).ToString("0.00"),//税额
                                DW = "",//单位
                            };
                            hzdetails.Add(hz1);
                        }
                        je = je + PublicFuction.CNullToDec(dr["NotTaxAmount"]) * kpzf;
                        se = se + PublicFuction.CNullToDec(dr["TaxAmount"]) * kpzf;
                        hj = hj + (PublicFuction.CNullToDec(dr["NotTaxAmount"]) + PublicFuction.CNullToDec(dr["TaxAmount"])) * kpzf;
                        BillDetail billDetail = new BillDetail();
                        billDetail.GoodsTaxNo = PublicFuction.CNullToStr(dr["GoodsTaxNo"]);
                        billDetail.SPMC = strsum;
                        billDetail.XMDJ = PublicFuction.CNullToDec(dr["NotTaxAmount"]).ToString("0.00");
                        billDetail.XMSL = kpzf.ToString();
                        billDetail.NotTaxAmount = PublicFuction.CNullToDec(dr["NotTaxAmount"]) * kpzf;
                        billDetail.TaxAmount = PublicFuction.CNullToDec(dr["TaxAmount"]) * kpzf;
                        billDetail.TaxRate = PublicFuction.CNullToDec(dr["TaxRate"]);
                        Andetails.Add(billDetail);
                    }
                }
                else
                {
                    throw new Exception("获取电子发票开票数据失败:" + code.Code);
                }
                #endregion
                #region  开票总额限制
                if (houseTaxInfo.Quota > 0 && houseTaxInfo.Quota < Math.Abs(PublicFuction.CNullToDec(hj.ToString())))
                {
                    throw new Exception("开具单笔发票金额最大不能超过" + houseTaxInfo.Quota);
                }
                #endregion
                strRemark = PublicFuction.CNullToStr(BillRemark).Replace("->", "-");
                if (kpzf == -1)
                {
                    strRemark = "对应正数发票代码:" + PublicFuction.CNullToStr(YFPDM) + "号码:" + PublicFuction.CNullToStr(YFPHM);
                }
                // A deduction amount goes in front of the remark before truncation, e.g. NKCE "50"
                // gives "扣除额:50。" followed by the remark. The result is then cut to 100
                // characters.
                if (PublicFuction.CNullToStr(NKCE)!="")
                {
                    strRemark = "扣除额:"+ NKCE + "。" + strRemark;
                }
                if (strRemark.Length > 100)
                {
                    strRemark = strRemark.Substring(0, 100);
                }
                QDTXX qdxxx = new QDTXX()
                {
                    TDYS = "",//特定要素类型
                };
                // Red only: the confirmation form is filed before the order, and the order is sent
                // only if the form comes back accepted.
                if (PublicFuction.CNullToStr(YFPHM) != "")
                {
                    #region 红字申请
                    //开具红字信息表
                    DXRedApply redxx = new DXRedApply()
                    {
                        LRFSF = "0",//0开票方1受票方
                        XSFNSRSBH = houseTaxInfo.TaxNo,//销售方纳税人识别号
                        XSFMC = houseTaxInfo.CompanyName,//销售方名称
                        GMFNSRSBH =PublicFuction.CNullToStr(CustomerTaxCode),//购买方
                        GMFMC =  PublicFuction.CNullToStr(billTitle), //购买方名称
                        SFZZFPBZ = "N",//是否作废原发票标志代码
                        LZKPRQ = fpdate,//蓝字发票填开日期
                        LZHJJE = (je* new decimal(-1)).ToString("0.00"),//蓝字发票合计金额
                        LZHJSE = (se * new decimal(-1)).ToString("0.00"),//蓝字发票合计税额
                        LZFPPZDM = "02",//蓝字发票票种代码
                        LZFPTDYSLXDM = "",//蓝字发票特定要素填开类型代码
                        LZFPQDHM = YFPHM,//蓝字发票清单号码
                        HZCXJE = je.ToString("0.00"),//红字冲销金额
                        HZCXSE = se.ToString("0.00"),//红字冲销税额
                        CHYYDM = "01",//冲红原因代码
                        HZQRDMXLIST = hzdetails
                    };
                    // The original's totals are the negated red totals, so je -100.00 gives LZHJJE
                    // "100.00" and HZCXJE "-100.00". The original's type code is "02" unless
                    // invType is above 4. Real-estate originals also get "06" just below.
                    if (invType > 4)
                    {
                        redxx.LZFPPZDM = "01";
                    }
                    if (bankKj >= 1)
                    {
                        redxx.LZFPTDYSLXDM = "06";
                    }
                    string hzxxd = JsonConvert.SerializeObject(redxx);
                    // RedConfirmationApply goes through the same signed envelope. The outer
                    // returnCode must be "000000", and the decoded content is checked next.
                    string hz = PostDX(gw, IpAddress, url, hzxxd, "RedConfirmationApply");
                    JObject xmlredx = JObject.Parse(hz);
                    if (PublicFuction.CNullToStr(xmlredx["returnCode"]) != "000000")
                    {
                        throw new Exception(PublicFuction.CNullToStr(xmlredx["returnMessage"]));
                    }
                    string ContentHz = PublicFuction.CNullToStr(xmlredx["content"]);
                    dbLog.LogMessage("全电发票红字申请返回Content:" + ContentHz);
                    t.InsertSystemLog("全电发票红字申请返回Content:" + ContentHz);
                    string EncodeJsonHz = DecodeBase64(Encoding.UTF8, ContentHz);
                    dbLog.LogMessage("全电发票红字申请返回ContentBase64解码:" + EncodeJsonHz);
                    t.InsertSystemLog("全电发票红字申请返回ContentBase64解码:" + EncodeJsonHz);
                    JObject JsonHz = JObject.Parse(EncodeJsonHz);
                    // Any status other than "000000" fails, except the "发票已冲红" text, which is
                    // handled below instead of throwing.
                    if (PublicFuction.CNullToStr(JsonHz["ZTDM"]) != "000000" && PublicFuction.CNullToStr(JsonHz["ZTXX"]) != "发票已冲红")
                    {
                        throw new Exception(PublicFuction.CNullToStr(JsonHz["ZTXX"]));
                    }
                    // Already reversed: if a form number is stored for YFPHM, the method returns
                    // the PostDZFPBillInfoBwDXQCX lookup of that form (empty title and session,
                    // invType 0). Without a stored number the status text is thrown.
                    if (PublicFuction.CNullToStr(JsonHz["ZTXX"]) == "发票已冲红")
                    {
                        DataTable dtis = GetIsUploadDataTable(YFPHM);
                        string XXBBH = "";
                        if (dtis != null && dtis.Rows.Count > 0)
                        {
                            XXBBH = PublicFuction.CNullToStr(dtis.Rows[0][1]);
                        }
                        if (PublicFuction.CNullToStr(XXBBH) != "")
                        {
                            return PostDZFPBillInfoBwDXQCX(FPQQLSH, "", paymentIDs, preIDs, "", DBID, 0, "", XXBBH);
                        }
                        else
                        {
                            throw new Exception(PublicFuction.CNullToStr(JsonHz["ZTXX"]));
                        }
                    }
                    // hzqrdbh holds the form's status code at this point. Only "01" and "04" let
                    // the order proceed; any other code is thrown. The form number and UUID are
                    // then read from the same DATA object.
                    hzqrdbh = PublicFuction.CNullToStr(JsonHz["DATA"]["HZQRXXZTDM"]);
                    if (hzqrdbh != "01" && hzqrdbh != "04")
                    {
                        throw new Exception("红字申请单购销双方未确认：" + hzqrdbh);
                    }
                    xxbbh = PublicFuction.CNullToStr(JsonHz["DATA"]["HZFPXXQRDBH"]);
                    uuid = PublicFuction.CNullToStr(JsonHz["DATA"]["UUID"]);
                    #endregion
                }
                // PostDX appends this sub-path to the base URL. Real-estate orders switch to the
                // real-estate variant.
                string subtype = "GenerateQdInvoice";//开票类型
                if (bankKj >= 1)
                {
                    #region 不动产清单
                    qdxxx.TDYS = "06";
                    // The lease period is start and end joined by a space, e.g. "S 00:00 E 00:00"
                    // after a parking line has added its suffix. CPH carries the vehicle number.
                    BDCZLXX bdczl = new BDCZLXX()
                    {
                        BDCDZ = strAddress,//不动产地址
                        KDSBZ = "N",//可抵扣税额标志
                        CQZSH = "无",//产权证书号
                        MJDW = "平方米",//面积单位
                        ZLQQZ = strsday + " " + sEday //租赁期起止
                    };
                    bdczl.CPH = carnum;
                    qdxxx.BDCZLXX = bdczl;
                    subtype = "GenerateQdBdczlInvoice";
                    #endregion
                }

                // With NKCE, the list header gets deduction type "02" and a single deduction
                // entry. Its deducted, current and voucher totals all equal NKCE.
                if (PublicFuction.CNullToStr(NKCE) != "")
                {
                    #region 差额征税
                    qdxxx.CEZSLXDM = "02";
                    CEZSLIST subcc = new CEZSLIST()
                    {
                        XH = "1",
                        PZLX = "05",
                        FPDM = "",
                        FPHM = "",
                        ZZFPHM = "",
                        PZHM = "",
                        KJRQ = "",//时间yyyyMMdd
                        HJJE = "",
                        KCE = NKCE,
                        BZ = "",
                        LRFS = "",
                        BCKCJE = NKCE,
                        PZHJJE = NKCE
                    };
                    qdxxx.CEZSLIST = subcc;
                    #endregion
                }
                #region 去银行账户数字
                // Splits the buyer bank text into bank and account. Trailing digits are collected
                // from the end up to the first non-digit, reversed back into order, and removed
                // with Replace. "XYZ Bank 123456" gives GMFYH "XYZ Bank " and GMFZH "123456".
                // Replace removes every occurrence of that digit run, not only the trailing one.
                string sINT = "";
                if (PublicFuction.CNullToStr(CustomerBankAccount) != "")
                {
                    int sCnt = CustomerBankAccount.Length;
                    int isT = 0;
                    for (int ir = sCnt - 1; ir >= 0; ir--)
                    {
                        string sas = CustomerBankAccount.Substring(ir, 1);
                        if (int.TryParse(sas, out isT))
                        {
                            sINT += sas;
                        }
                        else
                        {
                            break;
                        }
                    }
                }
                string sCarNum = "";
                string sCarAccount = CustomerBankAccount;
                if (sINT != "")
                {
                    for (int ir = sINT.Length - 1; ir >= 0; ir--)
                    {
                        sCarNum = sCarNum + sINT[ir].ToString();
                    }
                    sCarAccount = sCarAccount.Replace(sCarNum, "");
                }
                #endregion
                //开具发票
                DDTXX ddxx = new DDTXX()
                {
                    DDQQLSH = FPQQLSH,//订单请求号
                    KPLX = fpxz,//开票类型
                    FPLXDM = (invType == 5 ? "001" : "002"),//发票类型
                    XHFSBH = houseTaxInfo.TaxNo,//销货方识别号
                    XHFMC = houseTaxInfo.CompanyName,//销货方名称
                    XHFDZ = houseTaxInfo.Address,//销货方地址
                    XHFDH = houseTaxInfo.LinkPhone,//销货方电话
                    XHFYH = houseTaxInfo.BankName,//销货方开户行
                    XHFZH = houseTaxInfo.BankNo,//销货方账号
                    GMFSBH = PublicFuction.CNullToStr(CustomerTaxCode),//购货方识别号
                    GMFMC = PublicFuction.CNullToStr(billTitle), //购货方名称
                    GMFDZ = "",//购货方地址
                    GMFDH = "",//购货方电话
                    GMFDZYY = "",
                    GMFSJH = "",
                    GMFYH = sCarAccount, //购货方开户行
                    GMFZH = sCarNum,  //购货方账号
                    HJSE =se.ToString("0.00"),//合计税额
                    HJJE = je.ToString("0.00"),  //合计金额
                    JSHJ = hj.ToString("0.00"),//价税合计
                    BZ =strRemark,
                    CHYY = "1",//冲红原因
                    SKR = (PublicFuction.CNullToStr(SKRUserName) == "" ? (SystemUsers.UserID>0?SystemUsers.UserName:"admin") : PublicFuction.CNullToStr(SKRUserName)),
                    FHR = (PublicFuction.CNullToStr(FHRUserName) == "" ? (SystemUsers.UserID > 0 ? SystemUsers.UserName : "admin") : PublicFuction.CNullToStr(FHRUserName)),
                    KPR = (PublicFuction.CNullToStr(KPRUserName) == "" ? (SystemUsers.UserID > 0 ? SystemUsers.UserName : "admin") : PublicFuction.CNullToStr(KPRUserName)), //开票人
                    HZXXBBH = xxbbh,//红字信息表编号
                    YFPDM = "",//原发票代码
                    YFPHM = YFPHM,//原发票号码
                    YFPKPRQ = yfpqy,//原发票开票日期yyyy-MM-dd
                    YFPLX = (invType == 5 ? "001" : "002"),//原发票类型
                    DDLY = "",//订单来源,13发票信息单
                };
                // DDLY "13" is set only for orders that follow a red confirmation form. FPLXDM and
                // YFPLX above are "001" only for invType 5 and "002" otherwise.
                if (PublicFuction.CNullToStr(YFPHM) != "")
                {
                    ddxx.DDLY = "13";
                }
                DDZXX dxx = new DDZXX()
                {
                    DDTXX = ddxx,
                    QDTXX = qdxxx,
                    DDMXXX = details
                };
                // ENTCODE comes from the settings' AppDepartment. The batch carries exactly one
                // order.
                DDPCXX ddpx = new DDPCXX()
                {
                    DDQQPCH = FPQQLSH,
                    NSRSBH = houseTaxInfo.TaxNo,
                    FPLXDM = (invType == 5 ? "001" : "002"),//发票类型
                    ENTID = "",
                    KPFS = "0",//开票方式
                    ENTCODE = strDepartment//企业编码
                };
                List<DDZXX> djzx = new List<DDZXX>();
                djzx.Add(dxx);
                DXREQUEST01 doxs = new DXREQUEST01()
                {
                    DDPCXX = ddpx,
                    DDZXX = djzx
                };
                // The batch is serialized whole and sent to the sub-path chosen above.
                string postData = JsonConvert.SerializeObject(doxs);
                string str = PostDX(gw, IpAddress, url, postData, subtype);
                JObject xml = JObject.Parse(str);
                if (PublicFuction.CNullToStr(xml["returnCode"]) != "000000")
                {
                    throw new Exception(PublicFuction.CNullToStr(xml["returnMessage"]));
                }
                string Content = PublicFuction.CNullToStr(xml["content"]);
                dbLog.LogMessage("全电发票开具返回Content:" + Content);
                t.InsertSystemLog("全电发票开具返回Content:" + Content);
                string EncodeJson = DecodeBase64(Encoding.UTF8, Content);
                dbLog.LogMessage("全电发票开具返回ContentBase64解码:" + EncodeJson);
                t.InsertSystemLog("全电发票开具返回ContentBase64解码:" + EncodeJson);
                JObject Json = JObject.Parse(EncodeJson);
                // Order acceptance is status "010000", unlike the "000000" that lookups return.
                // Anything else throws ZTXX.
                if (PublicFuction.CNullToStr(Json["ZTDM"]) != "010000")
                {
                    throw new Exception(PublicFuction.CNullToStr(Json["ZTXX"]));
                }
                #endregion
                #region 请求成功之后作轮询
                // From here the order is with the service, so ErrReturn 1 stops a later
                // BopException from clearing the record. The pending record is saved only now,
                // after acceptance.
                ErrReturn = 1;
                billusedid = t.SaveDzBillInfo(houseTaxInfo.PrecinctID, paymentIDs, preIDs, SessionID, billTitle
                    , CustomerTaxCode
                    , CustomerAddressPhone, CustomerBankAccount, "", FPQQLSH, houseTaxInfo.TaxNo, FPQQLSH, strRemark, "", 0, DBID, invType);
                if (billusedid > 0)
                {
                    t.SaveBillDetail(Andetails, billusedid, DBID);
                }
                // The lookup uses the batch number echoed back as DDQQPCH.
                string fpqqlsh = PublicFuction.CNullToStr(Json["DDQQPCH"]);
                DDCXOBJ ddcx = new DDCXOBJ()
                {
                    BSWJ = "1",
                    NSRSBH = houseTaxInfo.TaxNo,
                    DDQQLSH = fpqqlsh
                };
                try
                {
                    string subData = JsonConvert.SerializeObject(ddcx);
                    // One lookup after ten seconds. If the invoice is not finished yet, the thrown
                    // message asks the user to retry the reversal later and to fetch the blue
                    // invoice from the pending list.
                    System.Threading.Thread.Sleep(10000);
                    string retStr = PostDX(gw, IpAddress, url, subData, "GetOrderInfoAndInvoiceInfo");
                    JObject Txml = JObject.Parse(retStr);
                    if (PublicFuction.CNullToStr(Txml["returnCode"]) != "000000")
                    {
                        throw new Exception(PublicFuction.CNullToStr(Txml["returnMessage"]));
                    }
                    string ContentTx = PublicFuction.CNullToStr(Txml["content"]);
                    dbLog.LogMessage("全电发票查询返回Content:" + ContentTx);
                    t.InsertSystemLog("全电发票查询返回Content:" + ContentTx);
                    string Encodexml = DecodeBase64(Encoding.UTF8, ContentTx);
                    dbLog.LogMessage("全电发票查询返回ContentBase64解码:" + Encodexml);
                    t.InsertSystemLog("全电发票查询返回ContentBase64解码:" + Encodexml);

                    Json = JObject.Parse(Encodexml);
                    //获取发票成功之后
                    if (PublicFuction.CNullToStr(Json["ZTDM"]) == "000000" && PublicFuction.CNullToStr(Json["DDFPZXX"][0]["DDFPXX"]["DDZT"])=="030000")
                    {
                        //获取发票成功之后
                        data.invoiceDate = PublicFuction.CNullToStr(Json["DDFPZXX"][0]["DDFPXX"]["KPRQ"]);
                        data.message = PublicFuction.CNullToStr(Json["DDFPZXX"][0]["DDFPXX"]["FPYXURL"]);
                        data.invoiceCode = "";
                        data.invoiceNo = PublicFuction.CNullToStr(Json["DDFPZXX"][0]["DDFPXX"]["FPHM"]);
                            // The final save passes FPQQLSH as the serial, the returned date and
                            // flag 1.
                            billusedid = t.SaveDzBillInfo(houseTaxInfo.PrecinctID, paymentIDs, preIDs, SessionID, billTitle
                                , CustomerTaxCode
                                , CustomerAddressPhone, CustomerBankAccount, FPQQLSH, FPQQLSH, houseTaxInfo.TaxNo, FPQQLSH, strRemark, data.invoiceDate, 1, DBID, invType);
                        return data;
                    }
                    else
                    {
                        throw new Exception("全电查询失败:" + PublicFuction.CNullToStr(Json["ZTXX"]) + ",请晚点再重新点击红冲，蓝票去待开票重新获取发票");
                    }
                }
                catch (Exception ccx)
                {
                    // Every failure in the lookup is wrapped and rethrown as a plain Exception,
                    // which the BopException handler below does not catch.
                    throw new Exception("全电发票查询异常:" + ccx.Message);
                }
                #endregion
            }
            catch (com.baiwang.bop.client.BopException e)
            {
                t.InsertSystemLog("全电发票开票返回异常" + e.getErrCode());
                t.InsertSystemLog("全电发票开票返回异常" + e.getErrMsg());
                t.InsertSystemLog("全电发票开票返回异常" + e.getSubMessage());
                t.InsertSystemLog("全电发票开票返回异常" + e.getSubCode());
                data.message = e.getSubMessage();
                if (ErrReturn == 0)
                {
                    DoFailDzBill(billusedid, DBID, e.getSubMessage());
                }
                else
                {
                    // invoiceCode "1" marks a BopException raised after the order was accepted.
                    data.invoiceCode = "1";
                }
            }
            return data;
        }


        /// <summary>
        /// Converts Base64 text to a string in the given encoding, and returns the input unchanged
        /// if that conversion fails. Text that is not valid Base64 throws FormatException from
        /// FromBase64String, which sits outside the try.
        /// </summary>
        public static string DecodeBase64(Encoding encode, string result)
        {
            string decode = "";
            byte[] bytes = Convert.FromBase64String(result);
            try
            {
                decode = encode.GetString(bytes);
            }
            catch
            {
                decode = result;
            }
            return decode;
        }


        #endregion

        #region 电子发票操作
        /// <summary>
        /// Sends content to url plus way inside a signed envelope. content is Base64-encoded and
        /// the exchange id is a 14-digit timestamp plus an 8-digit random number, 22 characters.
        /// The signature is HMAC-SHA1 over "POST", the URL without scheme, the path and the sorted
        /// query fields. The envelope is posted as JSON and the raw reply returned. Callers pass
        /// group 30350259 entry 2 as secretId and entry 3 as secretKey.
        /// </summary>
        public string PostDX(string url, string secretId, string secretKey, string content,string way)
        {
            #region 传参


            Random ran = new Random();
            // Next's upper bound is exclusive, so the value is always 8 digits, from 10000000 to
            // 99999998.
            int RandKey = ran.Next(10000000, 99999999);
            string dataExchangeId = DateTime.Now.ToString("yyyyMMddHHmmss") + RandKey;
            string content1 = t.ToBase64String(content);

            string a = "POST" + url.Replace("http://", "").Replace("https://", "") + way +"?content=" +
                content1 + "&dataExchangeId=" + dataExchangeId + "&encryptCode=0&secretId=" + secretId + "&zipCode=0";
            string signature = HMACSHA1Encrypt(a, secretKey);

            PostJson pData = new PostJson()
            {
                secretId = secretId,
                content = content1,
                dataExchangeId = dataExchangeId,
                encryptCode = "0",
                zipCode = "0",
                signature = signature
            };
            string Pdatas = JsonConvert.SerializeObject(pData);
            dbLog.LogMessage("全电发票开票请求:" + url + way+"|" + Pdatas );
            t.InsertSystemLog("全电发票开票请求:" + url + way + "|" + Pdatas);
            // The reply is returned unparsed. Callers check returnCode and decode content
            // themselves.
            string rstring = COSystemLib.Base.DoHttpPost.DoPostJson(Pdatas, url + way);
            dbLog.LogMessage("全电发票开票返回:" + rstring);
            t.InsertSystemLog("全电发票开票返回:" + rstring);
            return rstring;
            #endregion
        }


        //ToBase64String 不允许有'='方法
        public string ToBase64StringURLSafe(byte[] bytes)
        {
            // Swaps '+' and '/' for '-' and '_' and drops padding, e.g. "ab+/cd==" becomes
            // "ab-_cd". A 20-byte hash gives 28 Base64 characters, which become 27 once the single
            // '=' is removed.
            string base64String = Convert.ToBase64String(bytes);
            return base64String.Replace("+", "-").Replace("/", "_").Replace("=", "");
        }

        /// <summary>
        /// 加密字符串
        /// </summary>
        /// <param name="EncryptText">加密文本</param>
        /// <param name="EncryptKey">加密秘钥</param>
        public string HMACSHA1Encrypt(string EncryptText, string EncryptKey)
        {
            // Key and text are both UTF-8 encoded. The 20-byte hash is returned URL-safe and
            // without padding.
            using (System.Security.Cryptography.HMACSHA1 hmacSha1 = new System.Security.Cryptography.HMACSHA1(Encoding.UTF8.GetBytes(EncryptKey)))
            {
                byte[] hashBytes = hmacSha1.ComputeHash(Encoding.UTF8.GetBytes(EncryptText));
                return ToBase64StringURLSafe(hashBytes);
            }
        }
        #endregion

        #region 对HTTP请求的JSON类
        /// <summary>
        /// Envelope posted by PostDX. Its values must equal those placed in the signed string.
        /// </summary>
        public class PostJson
        {
            public string secretId { get; set; }
            public string dataExchangeId { get; set; }
            public string encryptCode { get; set; }
            public string zipCode { get; set; }
            public string content { get; set; }
            public string signature { get; set; }
        }
        #endregion
    }
}
