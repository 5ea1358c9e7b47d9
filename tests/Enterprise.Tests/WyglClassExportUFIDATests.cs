using System.Data;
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

            string result = new WyglClass.Charge.ExportUFIDAForWygl().SendVoucherToSAP("5", dt);

            Assert.Equal("-1", result);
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
            dt.Rows.Add("2", "C01", "C01", "张三");

            DataTable kept = new WyglClass.OA.UserInfoSyncForNC().DealDT(dt);

            Assert.Single(kept.Rows);
            Assert.Equal("zhangsan", kept.Rows[0]["Account"]);
        }
    }
}
