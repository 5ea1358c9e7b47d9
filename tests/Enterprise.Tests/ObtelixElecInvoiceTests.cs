using System;
using COSystemLib.Base;
using Obtelix.ElecInvoice;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>
    /// 027_ObtelixElecInvoice: issuing, querying, red-flushing and sending electronic invoices and
    /// receipts, with their tokens and signatures. No SQL Server runs here: each job reads its
    /// settings or bills from the database, gets nothing, and ends the way its code says.
    /// </summary>
    public class ObtelixElecInvoiceTests
    {
        private const string NoServerAddress = "未设置税控电子开票服务器地址,参数[3035200605]";

        [Fact]
        public void IssuingThroughNuonuoRefusesWithoutTheServerAddressSetting()
        {
            string answer = FreshDomain.Run(() => Newtonsoft.Json.JsonConvert.SerializeObject(new InvoiceNuonuo().PostDZFPBillInfoCxfServerKp("T20260101001", "Test buyer", "1", "", "S1", 0, 1)));
            Assert.Equal("Exception: " + NoServerAddress, answer);
        }

        [Fact]
        public void QueryingAnIssueResultRefusesWithoutTheServerAddressSetting()
        {
            string answer = FreshDomain.Run(() => Newtonsoft.Json.JsonConvert.SerializeObject(new InvoiceNuonuoBillingNew().QueryElectricKp("1", "", "", "Q1", "Q1", 1)));
            Assert.Equal("Exception: " + NoServerAddress, answer);
        }

        [Fact]
        public void RedFlushingABillNotFoundSendsNothing()
        {
            string answer = FreshDomain.Run(() => Newtonsoft.Json.JsonConvert.SerializeObject(new RedFlushInvoice().GetRedFlushInvoiceJson("00000001", "A001")));
            Assert.Equal("{\"msg\":null,\"status\":0,\"data\":0}", answer);
        }

        [Fact]
        public void SendingAnElectronicReceiptForABillNotFoundAnswersItsError()
        {
            string answer = FreshDomain.Run(() => new ElecInvoiceReceiptQiyuesuo().CreateBill("00000001", "A001", "1", "13800000000"));
            Assert.Equal("{\"ResultCode\":-1,\"ResultMsg\":\"发票不存在\"}", answer);
        }

        [Fact]
        public void TheBaiwangTokenIsNotAskedForWithoutTheGatewaySetting()
        {
            string answer = FreshDomain.Run(() => new Obtelix.ElecInvoice.InvoiceBaiWang().GetToken(new HouseTaxInfo()));
            Assert.Equal("Exception: " + NoServerAddress, answer);
        }

        [Fact]
        public void ThePrintStringCarriesTheTaxNumberAndTheSignedPayload()
        {
            string print = FreshDomain.Run(() => new InvoiceNuonuoEnterprise().PrintInfo("1"));
            string[] parts = print.Split('!');
            Assert.Equal(3, parts.Length);
            Assert.Equal("", parts[0]);
            Assert.Equal("01", parts[2]);
            // One RSA block of the 1024-bit platform key.
            Assert.Equal(128, Convert.FromBase64String(parts[1]).Length);
        }

        [Fact]
        public void PaperInvoiceJobsAnswerWithATextInsteadOfThrowing()
        {
            Assert.Equal("没有发票", FreshDomain.Run(() => new Obtelix.ElecInvoice.InvoiceBaiWang().PrintInfo("1", "2", "3")));
            Assert.Equal(NoServerAddress, FreshDomain.Run(() => new Obtelix.ElecInvoice.InvoiceBaiWang().CancelInvoice(1)));
        }

        [Theory]
        [InlineData("1005.20", "壹仟零伍元贰角整")]
        [InlineData("-100010.05", "壹拾万零壹拾元零伍分")]
        [InlineData("0", "零元整")]
        [InlineData("10000000000000", "溢出")]
        public void ReceiptAmountsAreWrittenInCapitalNumerals(string amount, string expected)
        {
            Assert.Equal(expected, SendByCategory.ConvertDX(decimal.Parse(amount, System.Globalization.CultureInfo.InvariantCulture)));
        }

        [Fact]
        public void TheRedUploadFlagIsSetOnTheOriginalInvoiceCodeOnly()
        {
            string sql = FreshDomain.Run(() => DbLog.FailedSql(() => new InvoiceBaiWangTong("00000001", "A001", "", "", "").UpDateIsUpload("00000001", "T1", "2")));
            Assert.Contains("where BillNum='00000001' and BillCode=@BillCode", sql);
        }

        [Fact]
        public void LeshuiIssuingStopsWhenTheBillLinesCannotBeRead()
        {
            string answer = FreshDomain.Run(() => new InvoiceLeShui().PostDZFPBillInfoSL("T20260101001", "Test buyer", "1", "", "S1", "", 0).msg);
            Assert.Equal("获取电子发票开票数据失败:-999", answer);
        }
    }

    /// <summary>
    /// Runs code in another AppDomain that reads the test's App.config, with the database at a
    /// closed port, and gives back its text or "ExceptionType: message". Under Mono, once code of
    /// System.Web has run in a domain, ConfigurationManager there stops reading the App.config
    /// (mono/mono#20205), while the code under test reads its settings from there. Run shares one
    /// such domain; code that runs System.Web goes through RunAlone, in a domain of its own. The
    /// code given must capture nothing, so that it can cross to the other domain.
    /// </summary>
    internal static class FreshDomain
    {
        private static readonly Lazy<Runner> shared = new Lazy<Runner>(() => CreateRunner(CreateDomain()));

        public static string Run(Func<string> body)
        {
            return shared.Value.Run(new Work(body));
        }

        public static string RunAlone(Func<string> body)
        {
            AppDomain domain = CreateDomain();
            try
            {
                return CreateRunner(domain).Run(new Work(body));
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }

        private static AppDomain CreateDomain()
        {
            return AppDomain.CreateDomain("FreshDomain", null, AppDomain.CurrentDomain.SetupInformation);
        }

        private static Runner CreateRunner(AppDomain domain)
        {
            return (Runner)domain.CreateInstanceAndUnwrap(typeof(Runner).Assembly.FullName, typeof(Runner).FullName);
        }

        private sealed class Runner : MarshalByRefObject
        {
            public Runner()
            {
                SysConfig.ConnectionString = "Data Source=127.0.0.1,1;Connect Timeout=1";
            }

            public string Run(Work work)
            {
                try
                {
                    return work.Body();
                }
                catch (Exception ex)
                {
                    return ex.GetType().Name + ": " + ex.Message;
                }
            }

            public override object InitializeLifetimeService()
            {
                return null;
            }
        }

        [Serializable]
        private sealed class Work
        {
            public Work(Func<string> body)
            {
                Body = body;
            }

            public Func<string> Body { get; private set; }
        }
    }
}
