/*
 * Gathers the fields of a cancel request: appID, time and token for authentication, the seller's
 * name, tax number and machine number, and the type, code and number that pick out one invoice.
 * The class only stores these values, and each property reads and writes its own private string
 * field with no checks. InvoicePrintRequest repeats these nine fields under the same names and
 * adds two print options.
 */
namespace Obtelix.ElecInvoice
{
    /// <summary>
    /// 电子发票作废请求
    /// </summary>
    public class InvoiceCancelRequest
    {


        private string appIDField;

        /// <summary>
        /// The millisecond timestamp is a string, so the caller decides its text form; nothing here
        /// fills it from the clock.
        /// </summary>
        private string timeField;

        /// <summary>
        /// This only stores the MD5 text it is given. Nothing in this class computes it or ties it
        /// to time, so whoever builds the request must set both; if they are left unset, they stay
        /// null.
        /// </summary>
        private string tokenField;

        private string sellNameField;

        private string sellTaxNoField;

        private string sellMachineNoField;

        /// <summary>
        /// invType, invCode and invNo together name the invoice the request is about. All three
        /// start null, and nothing checks that they match an existing invoice.
        /// </summary>
        private string invTypeField;

        private string invCodeField;

        private string invNoField;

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
        /// 销方企业名称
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
        /// 销方税号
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
        /// 开票机号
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
    }
}
