/*
 * Holds the parameters of a print request. These are the same appID, time, token, seller and
 * invoice fields as in InvoiceCancelRequest, plus printType and confirmWin. Each property passes
 * straight through to a private string field, with no defaults or checks. The two options are
 * strings rather than numbers or enums, so any text can be stored in them.
 */
namespace Obtelix.ElecInvoice
{
    /// <summary>
    /// 发票打印请求
    /// </summary>
    public class InvoicePrintRequest
    {
        private string appIDField;

        private string timeField;

        /// <summary>
        /// This holds only the MD5 text it is given. time and token are separate fields, and
        /// nothing here keeps them in step.
        /// </summary>
        private string tokenField;

        private string sellNameField;

        private string sellTaxNoField;

        private string sellMachineNoField;

        /// <summary>
        /// invType, invCode and invNo are stored as independent strings. Nothing checks that
        /// together they name one existing invoice.
        /// </summary>
        private string invTypeField;

        private string invCodeField;

        private string invNoField;

        /// <summary>
        /// The default of "0" named in the summary is not applied here. The field starts null, and
        /// nothing in this class turns null into "0".
        /// </summary>
        private string printTypeField;

        /// <summary>
        /// Like printType, this starts null rather than "0". A caller that wants the dialog must
        /// assign "1", and any other text is stored as given.
        /// </summary>
        private string confirmWinField;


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

        /// <summary>
        /// 打印类型[0.一张发票打一张纸 (默认) 1.多张发票打一张纸]
        /// </summary>
        public string printType
        {
            get
            {
                return this.printTypeField;
            }
            set
            {
                this.printTypeField = value;
            }
        }

        /// <summary>
        /// 是否弹出对话框[0.不弹出对话框 (默认) 1.弹出对话框]
        /// </summary>
        public string confirmWin
        {
            get
            {
                return this.confirmWinField;
            }
            set
            {
                this.confirmWinField = value;
            }
        }
    }
}
