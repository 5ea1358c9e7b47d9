/*
 * Adds a shorter overload of DZFPBillInputSave to the partial BillTax class that forwards to a
 * longer overload with fixed default values.
 */
using System.Web;
using System.Web.UI;
using System.Data;
using Lib.Data;
using InvoiceBaiWang;
using ICSharpCode.SharpZipLib.Zip;
using Obtelix.ElecInvoice;

namespace WyglClass.Charge
{
    public partial class BillTax
    {
        /// <summary>
        /// Message is set by the longer overload, and nBillType defaults to 0 when omitted.
        /// </summary>
        public DataTable DZFPBillInputSave(string FPQQLSH, string CustomerName, string CustomerTaxCode, string CustomerAddressPhone, string CustomerBankAccount, string Remark, string ChargePaymentID, string ChargePreID, string kPRUserName, string fHRUserName,
            string sKRUserName, string MobilePhone, string SessionID, int IsAlipayCharge, int DBID, out string Message, int nBillType = 0)
        {
            // Caller arguments keep their order, with empty strings and 0 filling the extra
            // positions.
            return DZFPBillInputSave(FPQQLSH, CustomerName, CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount, Remark, ChargePaymentID, ChargePreID, kPRUserName, fHRUserName, sKRUserName, MobilePhone, SessionID, IsAlipayCharge, DBID, "", "", "", 0, out Message, "", nBillType, "");
        }
    }
}
