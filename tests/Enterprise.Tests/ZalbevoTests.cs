/*
 * Calls the data classes, mail, paging, ciphers, board config and Excel export directly. Calls
 * that touch the database run inside FreshDomain.Run. Its answer starts with SqlException when the
 * call threw, so a test can tell a call that reached the database from an early return. The pure
 * tools are checked on their output alone.
 */
using System;
using System.Data;
using System.IO;
using System.Web;
using Xunit;
using Zalbevo.Common;
using Zalbevo.Common.Mail;
using Zalbevo.Excel;
using Zalbevo.Model;
using Zalbevo.SqlServer;
using Zalbevo.XmlSource;

namespace Enterprise.Tests
{
    /// <summary>
    /// 025_Zalbevo: the models and their SQL Server access, the common tools (mail, paging, ciphers),
    /// the XML board source and the Excel export. The database settings point at a closed port.
    /// </summary>
    public class ZalbevoTests
    {
        [Fact]
        public void AddingSalesDataReachesTheDatabaseAndGivesNoIdWhenItFails()
        {
            // An answer beginning with SqlException means the insert reached the database and
            // threw, so no id was returned.
            string id = FreshDomain.Run(() => SalesDataDB.Add(new SalesDataInfo { CityName = "Test city", ProType = "House", PriceCount = 100m, AreaCount = 10m }).ToString());
            Assert.StartsWith("SqlException: ", id);
        }

        [Fact]
        public void LandDataReadsSurfaceTheFailedConnection()
        {
            string answer = FreshDomain.Run(() => DLandData.SearchMapLandData(1).Rows.Count.ToString());
            Assert.StartsWith("SqlException: ", answer);
        }

        [Fact]
        public void PagingAQueryWithoutADatabaseSurfacesTheFailedConnection()
        {
            string answer = FreshDomain.Run(() =>
            {
                ChangePage page = new ChangePage { SetPageSize = 10, SetPageIndex = 1 };
                // The paging query reaches the database before a row count or total can be read.
                DataTable table = page.GetDataTable("ProjectExpand_News", "", "NewsID", "", "order by NewsID desc", null);
                return table.Rows.Count + "/" + page.DataCount;
            });
            Assert.StartsWith("SqlException: ", answer);
        }

        [Fact]
        public void MailIsNotSentWithoutAServerOrARecipientAddress()
        {
            string answer = FreshDomain.RunAlone(() =>
            {
                // The empty MailDomain is checked first, and ErrorMsg names it.
                PostMail noServer = new PostMail { MailDomain = "" };
                // With a domain set, a recipient that is not an address leaves no valid recipient,
                // and Send refuses it.
                PostMail noRecipient = new PostMail { MailDomain = "127.0.0.1", Username = "sender@example.com", From = "sender@example.com", Recipient = new[] { "not-an-address" } };
                return noServer.Send() + " " + noServer.ErrorMsg + "|" + noRecipient.Send() + " " + noRecipient.ErrorMsg;
            });
            // Both sends answer False, each with its own check's message.
            Assert.Equal("False 邮箱域不能为空|False 收件人地址至少要填写一个", answer);
        }

        [Fact]
        public void TheBoardListIsReadFromTheConfigFile()
        {
            string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ProjectExpand", "config");
            Directory.CreateDirectory(dir);
            // The file is rewritten on every run under the test's base directory, where the board
            // list is looked up.
            File.WriteAllText(Path.Combine(dir, "BoardConfig.config"),
                "<root><item name=\"News\" key=\"News\" value=\"1\" boardid=\"7\" pagesize=\"12\" datediff=\"30\" orderby=\"PublishTime\" orderway=\"ASC\" recommendway=\"\" description=\"Latest news\" /></root>");
            // The list is cached in the request's cache, so it is read inside a request (System.Web).
            string answer = FreshDomain.RunAlone(() =>
            {
                // A bare request with an empty file name and query string gives the cache a
                // current context.
                HttpContext.Current = new HttpContext(new HttpRequest("", "http://127.0.0.1/", ""), new HttpResponse(new StringWriter()));
                // The key " news ", with spaces and in lower case, still finds the News board.
                BoardConfigInfo board = BoardConfig.GetBoardByKey(BoardConfig.GetBoardList, " news ");
                return board.Boardid + "/" + board.Pagesize + "/" + board.Orderway;
            });
            // The ASC attribute in the file comes back as Asc.
            Assert.Equal("7/12/Asc", answer);
        }

        [Fact]
        public void TheExcelExportIsAnHtmlTableWithEncodedText()
        {
            string html = FreshDomain.RunAlone(() =>
            {
                DataTable dt = new DataTable();
                // The angle brackets here and the ampersand below show that both the header and
                // the cells are HTML-encoded.
                dt.Columns.Add("Name<1>");
                dt.Rows.Add("A & B");
                return new ExcelSource().GetExcelString(dt);
            });
            Assert.Contains("<td style=\"font-weight:bold;white-space:nowrap;\">Name&lt;1&gt;</td>", html);
            Assert.Contains("<tr class=\"column-values\"><td>A &amp; B</td></tr>", html);
        }

        [Fact]
        public void TheCiphersGiveBackWhatTheyWereGiven()
        {
            // Round trips through AES and through DES with the same key return the mixed CJK and
            // ASCII text unchanged.
            Assert.Equal("楼盘 data 1", AES.Decode(AES.Encode("楼盘 data 1", "key"), "key"));
            Assert.Equal("楼盘 data 1", Zalbevo.Common.DES.Decode(Zalbevo.Common.DES.Encode("楼盘 data 1", "key"), "key"));
            // Text that is not a cipher decodes to an empty string instead of throwing.
            Assert.Equal("", AES.Decode("not a cipher", "key"));
        }

        [Fact]
        public void ColumnValuesFallBackToTheDefaultWhenTheyAreNoNumber()
        {
            // A numeric string is converted, and any other string falls back to the given default.
            Assert.Equal(42, Utility.GetValue((object)"42", 0));
            Assert.Equal(-1, Utility.GetValue((object)"abc", -1));
            // Nine digits at most: ten characters fall back although the value fits an int.
            Assert.Equal(-1, Utility.GetValue((object)"2147483647", -1));
        }

        [Fact]
        public void AFractionalNewsOrderIsReadAsIs()
        {
            DataTable table = new DataTable();
            table.Columns.Add("OrderID", typeof(double));
            table.Rows.Add(1.5);
            // The OrderID of 1.5 comes back unrounded.
            Assert.Equal(1.5, MProjectNews.Init(table.CreateDataReader())[0].OrderID);
        }

        [Fact]
        public void DeletingAnEmptySelectionRunsNothing()
        {
            string answer = FreshDomain.Run(() =>
            {
                // A lone comma and an empty string name no IDs.
                new DProjectNews().DeleteProjectNews(",");
                new DStatisticalBulletin().DeleteStatisticalBulletinByBulleinIDs(",");
                return ProductFilesDB.DeleteForever("").ToString();
            });
            // Run would answer with SqlException if any of the three calls had queried the closed
            // database, so 0 shows that none did.
            Assert.Equal("0", answer);
        }
    }
}
