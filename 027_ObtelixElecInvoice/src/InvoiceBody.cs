/*
 * Holds the data for one issued invoice: the bill identifiers, the invoice code and number, the
 * date and type, three decimal totals, and either a PDF link or an error message. InvoiceResult
 * carries one of these in its objects property, next to the reply's code and msg. Each property
 * reads and writes its own private field. Nothing converts, checks or links the fields, so every
 * value is exactly what was last assigned.
 */
namespace Obtelix.ElecInvoice
{
    using System.Xml.Serialization;
    /// <summary>
    /// 发票数据
    /// </summary>
    public class InvoiceBody
    {

        /// <summary>
        /// Like every string field here, this starts null until a value is assigned, because no
        /// field is given a default.
        /// </summary>
        private string billGuidField;

        private string billNoField;

        private string invCodeField;

        private string invNoField;

        /// <summary>
        /// The issue date is kept as text, so its format is whatever the sender used; nothing here
        /// parses or checks it.
        /// </summary>
        private string invDateField;

        private string invTypeField;

        /// <summary>
        /// The three decimal totals start at 0m, so an unset total looks the same as a real zero.
        /// Nothing in this class works out one total from the others, and each holds only what was
        /// assigned to it.
        /// </summary>
        private decimal totalTaxAmountField;

        private decimal totalAmountField;

        private decimal totalAmountWithoutTaxField;

        /// <summary>
        /// pdfUrl and pdfMsg are independent fields. Setting one does not clear the other, so a
        /// reader has to look at both to tell a PDF result from an error note.
        /// </summary>
        private string pdfUrlField;

        private string pdfMsgField;

        /// <summary>
        /// 发票票据唯一编码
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
        /// 业务单据唯一编码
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
        /// 发票代码
        /// </summary>
        public string invCode
        {
            get
            {
                return this.invCodeField;
            }
            set
            {
                this.invCodeField = value;
            }
        }

        /// <summary>
        /// 发票号码
        /// </summary>
        public string invNo
        {
            get
            {
                return this.invNoField;
            }
            set
            {
                this.invNoField = value;
            }
        }

        /// <summary>
        /// 开票日期
        /// </summary>
        public string invDate
        {
            get
            {
                return this.invDateField;
            }
            set
            {
                this.invDateField = value;
            }
        }

        /// <summary>
        /// 发票类型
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
        /// 合计金额（不含税）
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
        /// 价税合计（合计金额+税额）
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
        /// 发票pdf文件url路径
        /// </summary>
        public string pdfUrl
        {
            get
            {
                return this.pdfUrlField;
            }
            set
            {
                this.pdfUrlField = value;
            }
        }
        /// <summary>
        /// 开票异常返回说明
        /// </summary>
        public string pdfMsg
        {
            get
            {
                return this.pdfMsgField;
            }
            set
            {
                this.pdfMsgField = value;
            }
        }
    }
}
