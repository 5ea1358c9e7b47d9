/*
 * Runs parts of the program against a database that cannot be reached and checks what they read,
 * send or answer. DbLog.FailedSql captures the SQL each call tried. The cases cover the charge
 * import reading Excel cells, a WCF client configured from the site's settings, invoice lookups
 * and voids, the mobile login and password change, and the LC OA client. FaultSiteTests instead
 * asks the running site, through SiteFixture in the "site" collection, for files from the mobile
 * download handler.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Linq;
using COSystemLib.Base;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using Newtonsoft.Json.Linq;
using static Enterprise.Tests.DbLog;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>
    /// Faults found by following the callers of the added code: the Excel cells the charge imports
    /// read, the download handler, the invoice members, the mobile login.
    /// </summary>
    public class FaultTests
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so this sets the static connection string to
        /// the unreachable address before every test in the class.
        /// </summary>
        public FaultTests()
        {
            SysConfig.ConnectionString = "Data Source=127.0.0.1,1;Connect Timeout=1";
        }

        [Fact]
        public void ChargeImportReadsAFormulaAndANumberByTheirValues()
        {
            // A fresh folder name for each run keeps earlier runs' files out of the import.
            string root = Path.Combine(Path.GetTempPath(), "fault" + Guid.NewGuid().ToString("N"));
            // The import is given only the root and the file name, and it looks for the file in
            // this Upload subfolder under the root.
            string path = root + "\\Upload\\CrmManagement\\MemberManagement\\charge.xlsx";
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            IWorkbook book = new XSSFWorkbook();
            ISheet sheet = book.CreateSheet("Sheet1");
            IRow header = sheet.CreateRow(0);
            // Only the first two columns are read by the assertions; 金额 is the amount column they
            // look up by name.
            string[] names = { "房号", "金额", "甲", "乙", "丙" };
            for (int i = 0; i < names.Length; i++)
            {
                header.CreateCell(i).SetCellValue(names[i]);
            }
            IRow row = sheet.CreateRow(1);
            row.CreateCell(0).SetCellValue("1-101");
            ICell sum = row.CreateCell(1);
            sum.SetCellFormula("SUM(C2:E2)");
            // The formula SUM(C2:E2) adds 1 + 2 + 3.5 to get 6.5, and the cached result is set to
            // that same 6.5 so the import can read the value without computing the formula.
            sum.SetCellValue(6.5); // the value Excel keeps beside the formula when it saves
            row.CreateCell(2).SetCellValue(1);
            row.CreateCell(3).SetCellValue(2);
            row.CreateCell(4).SetCellValue(3.5);
            IRow shown = sheet.CreateRow(2);
            shown.CreateCell(0).SetCellValue("1-102");
            ICell amount = shown.CreateCell(1);
            amount.SetCellValue(1234.5);
            amount.CellStyle = book.CreateCellStyle();
            // The "#,##0.00" format makes the cell display as 1,234.50, so the assertion below
            // shows the import reads the numeric value, not the displayed text.
            amount.CellStyle.DataFormat = book.CreateDataFormat().GetFormat("#,##0.00");
            using (FileStream stream = new FileStream(path, FileMode.Create))
            {
                book.Write(stream);
            }
            // Item 1 of the array ProcessDataForCharge returns is the table of imported rows.
            DataTable rows = (DataTable)new WyglClass.ProcessDataFromExcel().ProcessDataForCharge(root, "charge.xlsx")[1];
            Assert.Equal(6.5m, PublicFuction.CNullToDec(rows.Rows[0]["金额"]));
            Assert.Equal(1234.5m, PublicFuction.CNullToDec(rows.Rows[1]["金额"]));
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
            // The test config's system.serviceModel section must match the site's, so a client
            // made without arguments finds the same endpoint here as on the site.
            Assert.Equal(site.SelectSingleNode("/configuration/system.serviceModel").OuterXml, tests.SelectSingleNode("/configuration/system.serviceModel").OuterXml);

            Exception failed = Assert.ThrowsAny<Exception>(() => new WyglClass.House.BriviDexInfo().getERP_Project());
            Assert.StartsWith("查询明源房产失败：", failed.Message);
            // The message carries the caller's own prefix and no configuration error about an
            // endpoint, which shows the endpoint was found and only the call failed.
            Assert.DoesNotContain("endpoint", failed.Message);
        }
    
        [Fact]
        public void TheUsedBillIsLookedUpOnItsParkingLot()
        {
            // Starting at -1 makes the 0 asserted below prove that DestUsedID returned 0 when its
            // query failed.
            long id = -1;
            string sql = FailedSql(() => id = Obtelix.ElecInvoice.ElecInvoiceImpl.DestUsedID("1", "0001", "C1", 12));
            Assert.Equal(0, id);
            // The logged SQL shows the used bill is matched on its parking lot, with a missing lot
            // compared as 0.
            Assert.Contains("isnull(ParkingLotID,0)=@ParkingLotID", sql);
        }
    
        /// <summary>
        /// The void reads the bill's platform address (dzfpURL) from its company's tax setting and logs its GP_FPZF request; the
        /// content key it signs with is a setting of the database too, so without one the void answers the key's failure.
        /// </summary>
        [Fact]
        public void AGxInvoiceVoidReadsItsPlatformFromTheTaxSettingAndAnswersTheFailure()
        {
            string answer = null;
            string sql = FailedSql(() => answer = new Obtelix.ElecInvoice.InvoiceTorvomex().CancelInvoice(1));
            Assert.Contains("a.dzfpURL,a.Token,a.DzToken,a.KprUserName1 FROM dbo.Wygl_System_TaxSetting", sql);
            Assert.Contains("国信电子发票作废请求:{\"REQUEST_COMMON_FPZF\":{\"FPQQLSH\":", sql);
            // With no key read from the database, the void answers with the text of the
            // cryptographic exception.
            Assert.Equal("Specified key is not a valid size for this algorithm.", answer);
        }
    
        [Fact]
        public void TheMobileLoginAndThePasswordChangeCheckTheUserOnSystemUsers()
        {
            JObject login = null;
            using (MobileApi api = new MobileApi())
            {
                // NWCode "1" with an empty NWExID is the login request, and it checks the account
                // against System_Users.
                string sql = FailedSql(() => login = api.Post("1", "", "{\"Account\":\"admin\",\"PassWord\":\"secret\",\"Mac\":\"ios\"}"));
                Assert.Contains("from System_Users u", sql);
            }
            // A login that fails on the database answers DataSource.FailureCode in NWRespCode.
            Assert.Equal(COSystemLib.DataSource.FailureCode.ToString(), (string)login.SelectToken("Response.Data.NWRespCode"));

            SydeBex.Login change = new SydeBex.Login { Account = "admin", PassWord = "secret", NewPassWord = "" };
            // An empty new password is rejected with "-1" rather than the database failure code.
            Assert.Equal("-1", change.ChangePassWord().NWRespCode);
            change.NewPassWord = "better";
            // A non-empty new password goes on to the database and gets its failure code.
            Assert.Equal(COSystemLib.DataSource.FailureCode.ToString(), change.ChangePassWord().NWRespCode);
        }

        [Fact]
        public void TheLcOaFailsAsAnUnreachableService()
        {
            Obtelix.Interface.LCProcess oa = new Obtelix.Interface.LCProcess();
            // Each call below answers its own failure value when the OA cannot be reached: false,
            // -1 or -103, and none of them throws.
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
            // A unique folder under Upload holds the file the handler is allowed to serve.
            string folder = "Upload/t" + Guid.NewGuid().ToString("N") + "/";
            string path = Path.Combine(SiteFixture.RepositoryRoot(), "004_ServerDemo", "src", folder);
            Directory.CreateDirectory(path);
            File.WriteAllText(Path.Combine(path, "note.txt"), "uploaded");
            try
            {
                // A file inside Upload comes back as its raw content.
                Assert.Equal("uploaded", SiteFixture.Request("ServerDemo/SydeBex.aspx?DownloadFile=1&FilePath=" + folder + "&FileName=note.txt", null));
                // An empty path, a ../ step out of Upload and a path under bin are all refused
                // with the same answer, and none of those files is served.
                Assert.Equal("-1#文件路径不正确", SiteFixture.Request("ServerDemo/SydeBex.aspx?DownloadFile=1&FilePath=&FileName=Web.config", null));
                Assert.Equal("-1#文件路径不正确", SiteFixture.Request("ServerDemo/SydeBex.aspx?DownloadFile=1&FilePath=Upload/&FileName=../Web.config", null));
                Assert.Equal("-1#文件路径不正确", SiteFixture.Request("ServerDemo/SydeBex.aspx?DownloadFile=1&FilePath=bin/&FileName=COSystemLib.dll", null));
            }
            finally
            {
                // The finally block removes the folder from the site's source tree even when an
                // assertion fails.
                Directory.Delete(path, true);
            }
        }
    }
}
