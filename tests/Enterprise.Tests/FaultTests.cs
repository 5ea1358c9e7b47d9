using System;
using System.Collections;
using System.Configuration;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using COSystemLib.Ado;
using COSystemLib.Base;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;
using Newtonsoft.Json.Linq;
using static Enterprise.Tests.DbLog;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>
    /// Faults found by following the callers of the added code: the Excel cells the charge imports
    /// read, the configured company, the payment stand-ins, the download handler, the invoice and
    /// check-house members, the mobile login.
    /// </summary>
    public class FaultTests
    {
        public FaultTests()
        {
            SysConfig.ConnectionString = "Data Source=127.0.0.1,1;Connect Timeout=1";
        }

        [Fact]
        public void ChargeImportReadsAFormulaAndANumberByTheirValues()
        {
            string root = Path.Combine(Path.GetTempPath(), "fault" + Guid.NewGuid().ToString("N"));
            string path = root + "\\Upload\\CrmManagement\\MemberManagement\\charge.xlsx";
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            IWorkbook book = new XSSFWorkbook();
            ISheet sheet = book.CreateSheet("Sheet1");
            IRow header = sheet.CreateRow(0);
            string[] names = { "房号", "金额", "甲", "乙", "丙" };
            for (int i = 0; i < names.Length; i++)
            {
                header.CreateCell(i).SetCellValue(names[i]);
            }
            IRow row = sheet.CreateRow(1);
            row.CreateCell(0).SetCellValue("1-101");
            ICell sum = row.CreateCell(1);
            sum.SetCellFormula("SUM(C2:E2)");
            sum.SetCellValue(6.5); // the value Excel keeps beside the formula when it saves
            row.CreateCell(2).SetCellValue(1);
            row.CreateCell(3).SetCellValue(2);
            row.CreateCell(4).SetCellValue(3.5);
            IRow shown = sheet.CreateRow(2);
            shown.CreateCell(0).SetCellValue("1-102");
            ICell amount = shown.CreateCell(1);
            amount.SetCellValue(1234.5);
            amount.CellStyle = book.CreateCellStyle();
            amount.CellStyle.DataFormat = book.CreateDataFormat().GetFormat("#,##0.00");
            using (FileStream stream = new FileStream(path, FileMode.Create))
            {
                book.Write(stream);
            }
            DataTable rows = (DataTable)new WyglClass.ProcessDataFromExcel().ProcessDataForCharge(root, "charge.xlsx")[1];
            Assert.Equal(6.5m, PublicFuction.CNullToDec(rows.Rows[0]["金额"]));
            Assert.Equal(1234.5m, PublicFuction.CNullToDec(rows.Rows[1]["金额"]));
        }

        [Fact]
        public void TheCompanyIsTheConfiguredOne()
        {
            Assert.Equal(9001, new SystemCompany().CompanyID);
            Assert.Equal(9001, SystemCompany.Company.CompanyID);
        }

        /// <summary>A merchant's signing certificate (pfx, password "pw") in a file.</summary>
        private static string MerchantPfx()
        {
            RsaKeyPairGenerator keys = new RsaKeyPairGenerator();
            keys.Init(new KeyGenerationParameters(new SecureRandom(), 1024));
            AsymmetricCipherKeyPair pair = keys.GenerateKeyPair();
            X509V3CertificateGenerator generator = new X509V3CertificateGenerator();
            generator.SetSerialNumber(Org.BouncyCastle.Math.BigInteger.One);
            generator.SetIssuerDN(new X509Name("CN=merchant"));
            generator.SetSubjectDN(new X509Name("CN=merchant"));
            generator.SetNotBefore(DateTime.UtcNow.AddDays(-1));
            generator.SetNotAfter(DateTime.UtcNow.AddDays(1));
            generator.SetPublicKey(pair.Public);
            Pkcs12Store store = new Pkcs12StoreBuilder().Build();
            store.SetKeyEntry("m", new AsymmetricKeyEntry(pair.Private), new[] { new X509CertificateEntry(generator.Generate(new Asn1SignatureFactory("SHA256WITHRSA", pair.Private))) });
            string pfx = Path.GetTempFileName();
            using (FileStream fs = File.Create(pfx))
            {
                store.Save(fs, "pw".ToCharArray(), new SecureRandom());
            }
            return pfx;
        }

        /// <summary>
        /// The payment stand-ins answer unpaid, in the fields their callers read: the Allinpay batch collection
        /// (ChargeRemittingBank.BiztranSend: a RET_CODE that is neither 0000 nor a waiting code sets the batch
        /// failed), the KFT collection (status other than 02: failed), Alipay's trade.create (PayBll.CallPayMini:
        /// no TradeNo, the SubMsg shown). Their callers read their settings from the database first.
        /// </summary>
        [Fact]
        public void PaymentStandInsAnswerUnpaid()
        {
            string pfx = MerchantPfx();
            com.aipg.AIPG aipg = new com.aipg.AIPG { url = "http://127.0.0.1:1/", SigneCert = new X509Certificate2(pfx, "pw", X509KeyStorageFlags.Exportable) };
            com.aipg.package.Response collected = aipg.Send(new com.aipg.package.BatchCollectionRequest("user", "pw", "B1", 5, "10600", "200000"));
            Assert.Equal("3999", collected.RetCode);
            Assert.Equal("unpaid", collected.ErrMsg);

            SzfsWebserviceV2Api.Response.TransResponse kft = new SzfsWebserviceV2Api.Response.TransResponse();
            new SzfsWebserviceV2Api.MsgSender(new SzfsWebserviceV2Api.MsgHeader(), new WyglClass.Charge.BatchAcpEntity(),
                new SzfsWebserviceV2Api.SendParamters { signPfxPath = pfx, signPfxPwd = "pw", wsAddr = "http://127.0.0.1:1/" }).Send(kft);
            Assert.Equal("01", kft.status);

            Aop.Api.Response.AlipayTradeCreateResponse trade = new Aop.Api.DefaultAopClient(new Aop.Api.AlipayConfig
            {
                ServerUrl = "https://openapi.alipay.com/gateway.do", AppId = "app", Format = "json", Charset = "UTF-8", SignType = "RSA2",
                PrivateKey = ConfigurationManager.AppSettings["Alipay_Private_key"]
            }).Execute(new Aop.Api.Request.AlipayTradeCreateRequest());
            Assert.True(string.IsNullOrEmpty(trade.TradeNo));
            Assert.Equal("unpaid", trade.SubMsg);
        }

        /// <summary>
        /// A WCF client made with no argument (the car-park sales system's BriviDex client here) finds its endpoint in
        /// the site's configuration and fails as an unreachable service, which its caller reports its way.
        /// </summary>
        [Fact]
        public void AWcfClientOfTheSiteFailsAsAnUnreachableService()
        {
            System.Xml.XmlDocument site = new System.Xml.XmlDocument();
            site.Load(Path.Combine(SiteFixture.RepositoryRoot(), "004_ServerDemo", "src", "Web.config"));
            System.Xml.XmlDocument tests = new System.Xml.XmlDocument();
            tests.Load(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile);
            Assert.Equal(site.SelectSingleNode("/configuration/system.serviceModel").OuterXml, tests.SelectSingleNode("/configuration/system.serviceModel").OuterXml);

            Exception failed = Assert.ThrowsAny<Exception>(() => new WyglClass.House.BriviDexInfo().getERP_Project());
            Assert.StartsWith("查询明源房产失败：", failed.Message);
            Assert.DoesNotContain("endpoint", failed.Message);
        }
    
        [Fact]
        public void ACheckResultKeepsItsCheckNo()
        {
            MethodInfo parameters = typeof(ObteLix.CheckHouseLib.CCheckResult).GetMethod("Parameters", BindingFlags.NonPublic | BindingFlags.Static);
            ParameterList pl = (ParameterList)parameters.Invoke(null, new object[] { new ObteLix.CheckHouseLib.CCheckResultBase { CheckNo = 2 } });
            Assert.Equal(2, pl.getParameter("@CheckNo").Value);
            DataTable dt = new DataTable();
            dt.Columns.Add("CheckNo");
            dt.Rows.Add("2");
            MethodInfo toEntity = typeof(ObteLix.CheckHouseLib.CCheckResult).GetMethod("ToEntity", BindingFlags.NonPublic | BindingFlags.Static);
            Assert.Equal(2, ((ObteLix.CheckHouseLib.CCheckResultBase)toEntity.Invoke(null, new object[] { dt.Rows[0] })).CheckNo);
        }

        [Fact]
        public void TheUsedBillIsLookedUpOnItsParkingLot()
        {
            long id = -1;
            string sql = FailedSql(() => id = Obtelix.ElecInvoice.ElecInvoiceImpl.DestUsedID("1", "0001", "C1", 12));
            Assert.Equal(0, id);
            Assert.Contains("isnull(ParkingLotID,0)=@ParkingLotID", sql);
        }
    
        [Fact]
        public void AGxInvoiceVoidIsSentToItsPlatform()
        {
            string answer = new Obtelix.ElecInvoice.InvoiceTorvomex().CancelInvoice(1);
            Assert.NotEqual("200", answer);
            Assert.NotEqual("电子发票只能红冲不能作废", answer);
            Assert.False(string.IsNullOrEmpty(answer));
        }
    
        [Fact]
        public void TheMobileLoginAndThePasswordChangeCheckTheUserOnSystemUsers()
        {
            JObject login = null;
            using (MobileApi api = new MobileApi())
            {
                string sql = FailedSql(() => login = api.Post("1", "", "{\"Account\":\"admin\",\"PassWord\":\"secret\",\"Mac\":\"ios\"}"));
                Assert.Contains("from System_Users u", sql);
            }
            Assert.Equal(COSystemLib.DataSource.FailureCode.ToString(), (string)login.SelectToken("Response.Data.NWRespCode"));

            SydeBex.Login change = new SydeBex.Login { Account = "admin", PassWord = "secret", NewPassWord = "" };
            Assert.Equal("-1", change.ChangePassWord().NWRespCode);
            change.NewPassWord = "better";
            Assert.Equal(COSystemLib.DataSource.FailureCode.ToString(), change.ChangePassWord().NWRespCode);
        }

        [Fact]
        public void TheLcOaFailsAsAnUnreachableService()
        {
            Obtelix.Interface.LCProcess oa = new Obtelix.Interface.LCProcess();
            Assert.False(oa.TestConnection());
            Assert.False(oa.VerifyOALoginInfo("admin", "secret"));
            Assert.Equal(-1, oa.ProcessStart(5, 1, "报修", "title", 1, "admin", DateTime.Now, 0));
            Assert.Equal(-103, oa.StepInsert(5, 0, "title", "step", "报修", "admin", DateTime.Now, "boss", 0));
        }
    }
}

namespace Enterprise.Tests
{
    /// <summary>The file download of the mobile API (SydeBex.aspx?DownloadFile=1), asked through the running site.</summary>
    [Collection("site")]
    public class FaultSiteTests
    {
        [Fact]
        public void TheDownloadServesOnlyTheUploadFolder()
        {
            string folder = "Upload/t" + Guid.NewGuid().ToString("N") + "/";
            string path = Path.Combine(SiteFixture.RepositoryRoot(), "004_ServerDemo", "src", folder);
            Directory.CreateDirectory(path);
            File.WriteAllText(Path.Combine(path, "note.txt"), "uploaded");
            try
            {
                Assert.Equal("uploaded", SiteFixture.Request("ServerDemo/SydeBex.aspx?DownloadFile=1&FilePath=" + folder + "&FileName=note.txt", null));
                Assert.Equal("-1#文件路径不正确", SiteFixture.Request("ServerDemo/SydeBex.aspx?DownloadFile=1&FilePath=&FileName=Web.config", null));
                Assert.Equal("-1#文件路径不正确", SiteFixture.Request("ServerDemo/SydeBex.aspx?DownloadFile=1&FilePath=Upload/&FileName=../Web.config", null));
                Assert.Equal("-1#文件路径不正确", SiteFixture.Request("ServerDemo/SydeBex.aspx?DownloadFile=1&FilePath=bin/&FileName=COSystemLib.dll", null));
            }
            finally
            {
                Directory.Delete(path, true);
            }
        }
    }
}
