/*
 * Wraps one service reply. code and msg describe the outcome, and objects holds the returned
 * InvoiceBody; each is a plain property over a private field with no checks.
 */
namespace Obtelix.ElecInvoice
{
    using System.Xml.Serialization;

    public class InvoiceResult
    {

        private string codeField;

        private string msgField;

        /// <summary>
        /// This starts null and is filled only by assignment, so check it for null before reading
        /// invoice data from it.
        /// </summary>
        private InvoiceBody objectsField;

        /// <summary>
        /// 接口返回代码，参照返回说明
		/// </summary>
		public string code
        {
            get
            {
                return this.codeField;
            }
            set
            {
                this.codeField = value;
            }
        }
        /// <summary>
        /// 接口返回说明，参照返回说明
        /// </summary>
        public string msg
        {
            get
            {
                return this.msgField;
            }
            set
            {
                this.msgField = value;
            }
        }
        /// <summary>
        /// 发票数据
        /// </summary>
        public InvoiceBody objects
        {
            get
            {
                return this.objectsField;
            }
            set
            {
                this.objectsField = value;
            }
        }
    }

}
