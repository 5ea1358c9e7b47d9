/*
 * Carries everything needed to ask for an invoice to be issued. This covers the appID, time and
 * token credentials, the bill identifiers and type codes, the buyer and seller details, the
 * cashier, checker and invoicer names, three totals, the original invoice and negative flag used
 * for a refund, and the list of InvoiceDetail lines. All members are plain properties over private
 * fields, with no checks, defaults or derived values. The caller must fill the header, build the
 * details list and make the header totals agree with the lines, because nothing here does any of
 * this.
 */
using System.Collections.Generic;

namespace Obtelix.ElecInvoice
{
    /// <summary>
    /// 开票请求参数
    /// </summary>
    public class InvoiceRequest
    {

        /// <summary>
        /// Until assigned, the string fields are null, the decimals are 0m and negativeFlag is 0.
        /// </summary>
        private string appIDField;
        private string timeField;
        private string tokenField;
        private string billGuidField;
        private string billNoField;
        /// <summary>
        /// billType, invType and billSource hold code strings. The defaults named in their
        /// summaries are not applied here, so each stays null unless it is assigned.
        /// </summary>
        private string billTypeField;
        private string invTypeField;
        private string billSourceField;
        /// <summary>
        /// The bill date is text, and nothing here parses it or checks its format.
        /// </summary>
        private string bizDateField;
        /// <summary>
        /// Per the summaries, a private buyer can be given fixed placeholder values for name and
        /// tax number. This class neither fills those in nor checks them.
        /// </summary>
        private string buyNameField;
        private string buyTaxNoField;
        private string buyBankAccountField;
        private string buyAddrTelField;
        /// <summary>
        /// The e-mail address is stored as given, and nothing here checks its form.
        /// </summary>
        private string buyEmailField;
        private string noteField;
        /// <summary>
        /// The summaries say that either sellName or sellTaxNo is enough. Both are optional fields
        /// here, and no check makes sure that at least one of them is set.
        /// </summary>
        private string sellNameField;
        private string sellTaxNoField;
        private string sellMachineNoField;
        private string sellAddrTelField;
        private string sellBankAccountField;
        private string goodsVersionField;
        /// <summary>
        /// The cashier, checker and invoicer names are free text, and each stays null unless
        /// assigned.
        /// </summary>
        private string cashierField;
        private string checkerField;
        private string invoicerField;
        /// <summary>
        /// The three totals are separate decimals with no link to each other or to details. Take
        /// two lines with amountWithoutTax of 100 and 50 and taxAmount of 13 and 6.5. The caller
        /// must work out 150, 19.5 and 169.5 and assign each to the matching total, because nothing
        /// sums the lines.
        /// </summary>
        private decimal totalTaxAmountField;
        private decimal totalAmountField;
        private decimal totalAmountWithoutTaxField;
        /// <summary>
        /// sourceinvCode and sourceinvNo name the original invoice of a refund. Nothing checks that
        /// they are set when negativeFlag is 1, or empty when it is 0.
        /// </summary>
        private string sourceinvCodeField;
        private string sourceinvNoField;
        /// <summary>
        /// This int starts at 0, so by the codes in its summary a request that never sets it is a
        /// positive invoice. Any other integer, such as 2, is stored without complaint.
        /// </summary>
        private int negativeFlagField;
        private string negNativeNoField;
        /// <summary>
        /// This starts null, so assign a new List&lt;InvoiceDetail&gt; before adding lines; calling
        /// details.Add on the unset property throws a NullReferenceException. The setter keeps the
        /// very list passed in, so later changes to that list show through this property.
        /// </summary>
        private List<InvoiceDetail> detailsField;

        /// <summary>
        /// 应用ID（由平台分配）
        /// </summary>
        public string appID
        {
            get
            {
                return this.appIDField;
            }
            set
            {
                this.appIDField = value;
            }
        }
        /// <summary>
        /// 时间戳（精确到毫秒）
        /// </summary>
        public string time
        {
            get
            {
                return this.timeField;
            }
            set
            {
                this.timeField = value;
            }
        }
        /// <summary>
        /// 鉴权码MD5
        /// </summary>
        public string token
        {
            get
            {
                return this.tokenField;
            }
            set
            {
                this.tokenField = value;
            }
        }

        /// <summary>
        /// 票据代码
        /// </summary>
        public string billGuid
        {
            get
            {
                return this.billGuidField;
            }
            set
            {
                this.billGuidField = value;
            }
        }
        /// <summary>
        /// 业务单据号/通知单号
        /// </summary>
        public string billNo
        {
            get
            {
                return this.billNoField;
            }
            set
            {
                this.billNoField = value;
            }
        }
        /// <summary>
        /// 单据类型[0.发票开具 (默认)1.一码通开具2.退货换开 3.ECS开票]
        /// </summary>
        public string billType
        {
            get
            {
                return this.billTypeField;
            }
            set
            {
                this.billTypeField = value;
            }
        }
        /// <summary>
        /// 发票类型[1.增票2.普票3.电子发票明细票 (默认)]
        /// </summary>
        public string invType
        {
            get
            {
                return this.invTypeField;
            }
            set
            {
                this.invTypeField = value;
            }
        }
        /// <summary>
        /// 票据来源[0.PC软件开 (默认)1.Web接口开 2.一码通开票 3.支付宝开票 4.微信开票5.搜付汇开票]
        /// </summary>
        public string billSource
        {
            get
            {
                return this.billSourceField;
            }
            set
            {
                this.billSourceField = value;
            }
        }
        /// <summary>
        /// 单据日期"
        /// </summary>
        public string bizDate
        {
            get
            {
                return this.bizDateField;
            }
            set
            {
                this.bizDateField = value;
            }
        }
        /// <summary>
        /// 购方名称（自然人时可传"个人"）
        /// </summary>
        public string buyName
        {
            get
            {
                return this.buyNameField;
            }
            set
            {
                this.buyNameField = value;
            }
        }
        /// <summary>
        /// 购方税号（自然人时可传“00000000”）
        /// </summary>
        public string buyTaxNo
        {
            get
            {
                return this.buyTaxNoField;
            }
            set
            {
                this.buyTaxNoField = value;
            }
        }
        /// <summary>
        /// 购方银行账号
        /// </summary>
        public string buyBankAccount
        {
            get
            {
                return this.buyBankAccountField;
            }
            set
            {
                this.buyBankAccountField = value;
            }
        }
        /// <summary>
        /// 购方电话地址
        /// </summary>
        public string buyAddrTel
        {
            get
            {
                return this.buyAddrTelField;
            }
            set
            {
                this.buyAddrTelField = value;
            }
        }
        /// <summary>
        /// 购方邮箱
        /// </summary>
        public string buyEmail
        {
            get
            {
                return this.buyEmailField;
            }
            set
            {
                this.buyEmailField = value;
            }
        }
        /// <summary>
        /// 订单备注
        /// </summary>
        public string note
        {
            get
            {
                return this.noteField;
            }
            set
            {
                this.noteField = value;
            }
        }
        /// <summary>
        /// 销方企业名称(省平台税号和企业名称两者取其一就可以)
        /// </summary>
        public string sellName
        {
            get
            {
                return this.sellNameField;
            }
            set
            {
                this.sellNameField = value;
            }
        }
        /// <summary>
        /// 销方税号(省平台税号和企业名称两者取其一就可以)
        /// </summary>
        public string sellTaxNo
        {
            get
            {
                return this.sellTaxNoField;
            }
            set
            {
                this.sellTaxNoField = value;
            }
        }
        /// <summary>
        /// 分机号（非必传）
        /// </summary>
        public string sellMachineNo
        {
            get
            {
                return this.sellMachineNoField;
            }
            set
            {
                this.sellMachineNoField = value;
            }
        }
        /// <summary>
        /// 销方电话地址（非必传）
        /// </summary>
        public string sellAddrTel
        {
            get
            {
                return this.sellAddrTelField;
            }
            set
            {
                this.sellAddrTelField = value;
            }
        }
        /// <summary>
        /// 销方银行账号（非必传)
        /// </summary>
        public string sellBankAccount
        {
            get
            {
                return this.sellBankAccountField;
            }
            set
            {
                this.sellBankAccountField = value;
            }
        }
        /// <summary>
        /// 商品编码版本号（非必传)
        /// </summary>
        public string goodsVersion
        {
            get
            {
                return this.goodsVersionField;
            }
            set
            {
                this.goodsVersionField = value;
            }
        }
        /// <summary>
        /// 收款人
        /// </summary>
        public string cashier
        {
            get
            {
                return this.cashierField;
            }
            set
            {
                this.cashierField = value;
            }
        }
        /// <summary>
        /// 复核员
        /// </summary>
        public string checker
        {
            get
            {
                return this.checkerField;
            }
            set
            {
                this.checkerField = value;
            }
        }
        /// <summary>
        /// 开票人（非必传)
        /// </summary>
        public string invoicer
        {
            get
            {
                return this.invoicerField;
            }
            set
            {
                this.invoicerField = value;
            }
        }
        /// <summary>
        /// 合计金额
        /// </summary>
        public decimal totalTaxAmount
        {
            get
            {
                return this.totalTaxAmountField;
            }
            set
            {
                this.totalTaxAmountField = value;
            }
        }
        /// <summary>
        /// 税额
        /// </summary>
        public decimal totalAmount
        {
            get
            {
                return this.totalAmountField;
            }
            set
            {
                this.totalAmountField = value;
            }
        }
        /// <summary>
        /// 价税合计（含税金额）
        /// </summary>
        public decimal totalAmountWithoutTax
        {
            get
            {
                return this.totalAmountWithoutTaxField;
            }
            set
            {
                this.totalAmountWithoutTaxField = value;
            }
        }
        /// <summary>
        /// 退票原发票代码
        /// </summary>
        public string sourceinvCode
        {
            get
            {
                return this.sourceinvCodeField;
            }
            set
            {
                this.sourceinvCodeField = value;
            }
        }
        /// <summary>
        /// 退票原发票号码
        /// </summary>
        public string sourceinvNo
        {
            get
            {
                return this.sourceinvNoField;
            }
            set
            {
                this.sourceinvNoField = value;
            }
        }
        /// <summary>
        /// 是否负数标识：0.正数，1.负数
        /// </summary>
        public int negativeFlag
        {
            get
            {
                return this.negativeFlagField;
            }
            set
            {
                this.negativeFlagField = value;
            }
        }
        /// <summary>
        /// 退票序列号
        /// </summary>
        public string negNativeNo
        {
            get
            {
                return this.negNativeNoField;
            }
            set
            {
                this.negNativeNoField = value;
            }
        }

        /// <summary>
        /// 发票明细
        /// </summary>
        public List<InvoiceDetail> details
        {
            get
            {
                return this.detailsField;
            }
            set
            {
                this.detailsField = value;
            }
        }
    }
}
