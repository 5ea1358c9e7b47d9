/*
 * Runs the voucher and staff-sync classes on hand-built DataTables, so most checks need no
 * database. The NCC JSON and the voucher XML file are built from the rows given, and the staff
 * filter works on the rows alone. Only the voucher send tries to connect, and it is pinned by its
 * -1.
 */
using System.Data;
using System.Linq;
using COSystemLib.Base;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>
    /// 020_WyglClass vouchers sent to other companies' accounting systems (ExportUFIDAForWygl) and
    /// the staff sync for NC, through the part's own classes on a database that is not there.
    /// </summary>
    public class WyglClassExportUFIDATests
    {
        public WyglClassExportUFIDATests()
        {
            SysConfig.ConnectionString = "Data Source=127.0.0.1,1;Connect Timeout=1";
        }

        [Fact]
        public void VoucherToSapFailsWhenTheCompanyDoesNotConnect()
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("PrecinctID");
            dt.Rows.Add("17060");

            // One row with a PrecinctID is enough to reach the connection, whose failure answers
            // -1.
            string result = new WyglClass.Charge.ExportUFIDAForWygl().SendVoucherToSAP("5", dt);

            Assert.Equal("-1", result);
        }

        [Fact]
        public void NccVoucherLineWithoutAuxiliaryCodesGetsNoAuxiliaryEntries()
        {
            DataTable dt = new DataTable();
            // The 22 columns the voucher rows carry; cells left unset stay DBNull.
            foreach (string c in new[] { "VoucherDate", "EnterUserCode", "DebitCode", "CreditCode", "Balance", "NC_VoucherCode", "Remark", "Remark2", "CalcYear",
                "NC_UserCode", "NC_CustomerCode", "BankCode", "NC_DepartmentCode", "DepositCode", "CashDepositCode", "CompanyCode", "CashCode", "ChargeCode",
                "BusinessCode", "XMLBCode", "BankAccountCode", "Ass_DepartmentCode" })
            {
                dt.Columns.Add(c);
            }
            // A debit line with a customer code, the only auxiliary code it carries.
            DataRow first = dt.Rows.Add();
            first["VoucherDate"] = "2024-05-31";
            first["DebitCode"] = "1122";
            first["Balance"] = "100";
            first["NC_CustomerCode"] = "K01";
            // A credit line for the same 100, with no auxiliary code.
            DataRow second = dt.Rows.Add();
            second["CreditCode"] = "6001";
            second["Balance"] = "100";

            string json = new WyglClass.Charge.ExportUFIDAForWygl().GetNCCSendJson(dt, "1");

            Newtonsoft.Json.Linq.JArray details = (Newtonsoft.Json.Linq.JArray)Newtonsoft.Json.Linq.JObject.Parse(json)["detail"];
            // The detail array follows the row order. The first line gets one ass entry for its
            // customer code, and the second gets none.
            Assert.Single(details[0]["ass"]);
            Assert.Empty(details[1]["ass"]);
        }

        [Fact]
        public void NcVoucherFileHoldsEveryVoucher()
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("VoucherNumber");
            dt.Columns.Add("UUID");
            dt.Columns.Add("VoucherDate");
            dt.Columns.Add("EnterUserCode");
            dt.Rows.Add("1", "u1", "2024-05-31", "A");
            dt.Rows.Add("2", "u2", "2024-05-31", "A");
            // GetTempFileName creates an empty file, and the finally block deletes it even when
            // the assertion fails.
            string file = System.IO.Path.GetTempFileName();
            try
            {
                new WyglClass.Charge.ExportUFIDAForWygl("1", "1", 0).SysExport(dt, file);

                // Two rows yield two voucher elements under the root.
                Assert.Equal(2, System.Xml.Linq.XDocument.Load(file).Root.Elements("voucher").Count());
            }
            finally
            {
                System.IO.File.Delete(file);
            }
        }

        [Fact]
        public void StaffSyncForNcDropsAccountsWithChineseCharacters()
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("ID");
            dt.Columns.Add("CW_Code");
            dt.Columns.Add("CW_CompanyCode");
            dt.Columns.Add("Account");
            dt.Rows.Add("1", "C01", "C01", "zhangsan");
            // The second account consists of CJK characters and is dropped; the ASCII one is kept.
            dt.Rows.Add("2", "C01", "C01", "张三");

            DataTable kept = new WyglClass.OA.UserInfoSyncForNC().DealDT(dt);

            Assert.Single(kept.Rows);
            Assert.Equal("zhangsan", kept.Rows[0]["Account"]);
        }
    }
}
