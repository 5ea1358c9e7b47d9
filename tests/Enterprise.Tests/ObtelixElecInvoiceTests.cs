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

        public ObtelixElecInvoiceTests()
        {
            SysConfig.ConnectionString = "Data Source=127.0.0.1,1;Connect Timeout=1";
        }

        [Fact]
        public void IssuingThroughNuonuoRefusesWithoutTheServerAddressSetting()
        {
            Exception ex = Assert.Throws<Exception>(() => new InvoiceNuonuo().PostDZFPBillInfoCxfServerKp("T20260101001", "Test buyer", "1", "", "S1", 0, 1));
            Assert.Equal(NoServerAddress, ex.Message);
        }

        [Fact]
        public void QueryingAnIssueResultRefusesWithoutTheServerAddressSetting()
        {
            Exception ex = Assert.Throws<Exception>(() => new InvoiceNuonuoBillingNew().QueryElectricKp("1", "", "", "Q1", "Q1", 1));
            Assert.Equal(NoServerAddress, ex.Message);
        }

        [Fact]
        public void RedFlushingABillNotFoundSendsNothing()
        {
            RedResult result = new RedFlushInvoice().GetRedFlushInvoiceJson("00000001", "A001");
            Assert.Equal(0, result.status);
            Assert.Null(result.msg);
        }

        [Fact]
        public void SendingAnElectronicReceiptForABillNotFoundAnswersItsError()
        {
            string answer = new ElecInvoiceReceiptQiyuesuo().CreateBill("00000001", "A001", "1", "13800000000");
            Assert.Equal("{\"ResultCode\":-1,\"ResultMsg\":\"发票不存在\"}", answer);
        }

        [Fact]
        public void TheBaiwangTokenIsNotAskedForWithoutTheGatewaySetting()
        {
            Exception ex = Assert.Throws<Exception>(() => new Obtelix.ElecInvoice.InvoiceBaiWang().GetToken(new HouseTaxInfo()));
            Assert.Equal(NoServerAddress, ex.Message);
        }

        [Fact]
        public void ThePrintStringCarriesTheTaxNumberAndTheSignedPayload()
        {
            string print = new InvoiceNuonuoEnterprise().PrintInfo("1");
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
            Assert.Equal("没有发票", new Obtelix.ElecInvoice.InvoiceBaiWang().PrintInfo("1", "2", "3"));
            Assert.Equal(NoServerAddress, new Obtelix.ElecInvoice.InvoiceBaiWang().CancelInvoice(1));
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
    }
}
