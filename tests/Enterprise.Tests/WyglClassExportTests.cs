using System.Data;
using COSystemLib.Base;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>
    /// 020_WyglClass pushes to other companies' finance and HR services (NC bills, payroll bank
    /// accounts) and rent contracts, through the part's own classes on a database that is not there.
    /// </summary>
    public class WyglClassExportTests
    {
        private const string NoDatabase = "Data Source=127.0.0.1,1;Connect Timeout=1";

        public WyglClassExportTests()
        {
            SysConfig.ConnectionString = NoDatabase;
        }

        [Fact]
        public void RentContractBillNumbersAreEmptyWithoutDatabase()
        {
            DataTable dt = new WyglClass.Rent.RentContract().GetBillStorageNo("7");

            Assert.Equal(0, dt.Rows.Count);
        }

        [Fact]
        public void PayrollBankAccountPushReportsFailedQuery()
        {
            string result = new WyglClass.HumanResource.SyncBankAccount().PushCollection("T1", "2", "0");

            Assert.Equal("-999§HR_BPM_GetBankAccount查询结果异常,TaskID：T1", result);
        }

        [Fact]
        public void CollectionBillPushSendsNothingWithoutSites()
        {
            Assert.Equal(0, new WyglClass.Charge.PushBill().PushCollection(NoDatabase));
        }
    }
}
