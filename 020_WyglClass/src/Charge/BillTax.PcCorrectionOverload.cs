/*
 * Adds a shorter PostBillInfo overload to the partial BillTax class that passes its sixteen
 * arguments, in the same order, to a longer overload and adds default values for the remaining
 * ones.
 */
using System.Data.SqlClient;
using Newtonsoft.Json.Linq;
using System.Web.Services.Protocols;
using System.Web;
using Newtonsoft.Json;
using System.ServiceModel;
using System.IO.Compression;
using Obtelix.ElecInvoice;

namespace WyglClass.Charge
{
    /// <summary>
    /// 开票记录接口
    /// </summary>
    public partial class BillTax
    {
        /// <summary>
        /// 发起开票之后存储数据库记录
        /// </summary>
        public string PostBillInfo(string BillNum, string BillCode, string BillTitle, string Remark, string ChargePaymentID, string ChargePreID, string NewBillTitle, string CustomerTaxCode, string CustomerAddressPhone, string CustomerBankAccount, int IsRefunds, string bankCardNumber, long CustomerID, int isCharge, int DBID, int invType)
        {
            // The ten extra arguments are defaults: six empty strings, 0M for the decimal and 0L
            // for the three long values. The string the longer overload returns is passed straight
            // back to the caller.
            return this.PostBillInfo(BillNum, BillCode, BillTitle, Remark, ChargePaymentID, ChargePreID, NewBillTitle, CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount, IsRefunds, bankCardNumber, CustomerID, isCharge, DBID, invType, "", 0M, "", "", "", 0L, "", 0L, 0L, "");
        }
    }
}
