/*
 * Calls the mobile API's business classes directly rather than through the request entry. The
 * constructor points the static SysConfig.ConnectionString at a loopback port with a one-second
 * timeout before each test. Checks that need no database, such as the version-number format,
 * task-time display text and the encrypt–decrypt round trip, assert exact results. The others
 * assert how each class answers a failed database call (a FailureCode, a failure message with an
 * empty Record, or an empty list), or use DbLog.FailedSql to see which SQL text it built.
 */
using System;
using COSystemLib.Base;
using SydeBex.BLL;
using SydeBex.BLL.OA;
using SydeBex.BLL.Quality;
using SydeBex.BLL.Sales;
using SydeBex.BLL.StorageBll;
using SydeBex.BLL.SystemBase;
using SydeBex.Entity.OA;
using SydeBex.Entity.System;
using SydeBex.EntityCondition;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>018: the business behind the mobile API that builds so far (system base, OA, storage, sales, quality, equipment).</summary>
    public class SydeBexTests
    {
        public SydeBexTests()
        {
            // SysConfig is static, so each test class sets the same value again before its tests.
            SysConfig.ConnectionString = "Data Source=127.0.0.1,1;Connect Timeout=1";
        }

        [Fact]
        public void AppVersionChecksTheVersionNumberThenReachesItsProcedure()
        {
            Exception empty = Assert.Throws<Exception>(() => AppVersion.GetLatestVersion(new AppVersionQuery { VersionNumber = "" }));
            Assert.Equal("版本号不能为空", empty.Message);
            Exception format = Assert.Throws<Exception>(() => AppVersion.GetLatestVersion(new AppVersionQuery { VersionNumber = "1.0" }));
            Assert.Equal("版本号格式不正确", format.Message);
            Assert.Empty(AppVersion.GetLatestVersion(new AppVersionQuery { VersionNumber = "01.02.03.04" }));
        }

        [Fact]
        public void GoOutSaveReachesItsProcedureAndReportsTheFailedConnection()
        {
            GoOutE goOut = new GoOutE { UserID = 7, Title = "site visit", BeginTime = new DateTime(2026, 12, 1, 9, 0, 0), EndTime = new DateTime(2026, 12, 1, 11, 0, 0) };
            // The save reaches its procedure, so its Code is FailureCode.
            Assert.Equal(COSystemLib.DataSource.FailureCode, new GoOut().Save(goOut).Code);
        }

        [Fact]
        public void StorageBusinessFlagsAreReadOnlyForTheTwoKnownKinds()
        {
            // Both kinds give an empty list here.
            Assert.Empty(new ParamValueBll().GetBusinessFlagList(3));
            Assert.Empty(new ParamValueBll().GetBusinessFlagList(1));
        }

        [Fact]
        public void SalesTaskTimesShowAsTodayYesterdayOrTheDayBefore()
        {
            MobileTask task = new MobileTask();
            // Times are built from today's date, so the test holds whenever it runs. 23:59 on the
            // day before today shows the yesterday label with HH:mm, and 08:05 two days back shows
            // the day-before label.
            DateTime yesterday = DateTime.Now.Date.AddDays(-1).AddHours(23).AddMinutes(59);
            Assert.Equal("昨天 23:59", task.GetDateTimeDisplayStr(yesterday));
            Assert.Equal("前天 08:05", task.GetDateTimeDisplayStr(DateTime.Now.Date.AddDays(-2).AddHours(8).AddMinutes(5)));
        }

        [Fact]
        public void QualityScreenAndEquipmentPlansReadNothingWithoutTheDatabase()
        {
            Assert.Empty(new QualityLargeScreen().GetOnlineItemCount());
            Assert.Empty(new EquipInspectPlanBll().GetIDList(new GetListByQueryE { Condition = "", PageIndex = 1, PageSize = 10 }));
        }
    

        [Fact]
        public void ApiTextIsEncryptedWithTheKeyAndDecryptedBack()
        {
            SydeBex.Common common = new SydeBex.Common();
            // With a 32-character key, the cipher must differ from the request, and Decrypt with
            // the same key must return the request unchanged.
            string key = "01234567890123456789012345678901";
            string request = "{\"Request\":{\"Head\":{\"NWCode\":\"1\"},\"Data\":{}}}";
            string cipher = common.Encrypt(request, key);
            Assert.NotEqual(request, cipher);
            Assert.Equal(request, common.Decrypt(cipher, key));
            // Text that is not a cipher comes back as it was sent.
            Assert.Equal("plain text", common.Decrypt("plain text", key));
        }

        [Fact]
        public void PushMessageReadMarkReachesTheDatabaseAndReportsTheFailedConnection()
        {
            // The read mark reaches the database, so its Code is FailureCode.
            Assert.Equal(COSystemLib.DataSource.FailureCode, new PushMessage().SetPushMsgRead(5, 7, "mac").Code);
        }
            [Fact]
        public void HouseStatusCountsReportTheFailedQuery()
        {
            // A failed query gives the failure text and an empty Record, not an exception.
            SydeBex.ResponseData resp = new SydeBex.HouseTree().GetHouseStatusNum(12, 0);
            Assert.Equal("处理失败！", resp.NWErrMsg);
            Assert.Empty(resp.Record);
        }

        [Fact]
        public void AHouseTreePageKeepsTheUsersHouses()
        {
            // The paged tree is a CTE read back from cte c, and the last argument, 7, stays in it
            // as OperatorCode=7.
            string sql = DbLog.FailedSql(() => new SydeBex.HouseTree().GetHouseTreeList(0, 4, 10, 2, "", 7));
            Assert.Contains("OperatorCode=7", sql);
            Assert.Contains("from cte c", sql);
        }

        [Fact]
        public void HouseNodeByIdReportsTheFailedQuery()
        {
            SydeBex.ResponseData resp = new SydeBex.HouseTree().GetHouseById(12, 0, 7);
            Assert.Equal("处理失败！", resp.NWErrMsg);
            Assert.Empty(resp.Record);
        }

        [Fact]
        public void ReserveRefusedByTheDatabaseAnswers4000()
        {
            // The reserve insert fails and answers 4000 with an empty Record.
            SydeBex.ResponseData resp = new SydeBex.Reserve().AddReserve(12, "Li", "110101199001011234", 7, "认筹", 3);
            Assert.Equal("4000", resp.NWRespCode);
            Assert.Empty(resp.Record);
        }

        [Fact]
        public void IpadMapReportsTheFailedQuery()
        {
            SydeBex.ResponseData resp = new SydeBex.SalesMap().GetIpadMapInfo(12);
            Assert.Equal("处理失败！", resp.NWErrMsg);
            Assert.Empty(resp.Record);
        }

        [Fact]
        public void CustomerNameTopUpTakesNoHouseFromThePrecinctID()
        {
            // In the by-name search, customer rows come with HouseID 0 and an empty HouseName, and
            // PrecinctID is never matched against a house ID.
            string sql = DbLog.FailedSql(() => Assert.Empty(new CustomerHouseSearch { KeywordType = 1, PrecinctID = 12, Keyword = "Li" }.Search()));
            Assert.Contains("ci.CustomerName,0 AS HouseID,'' AS HouseName", sql);
            Assert.DoesNotContain("hi.ID=ci.PrecinctID", sql);
        }

        [Fact]
        public void CustomerSearchOfPrecinctOneTakesNoHousesOfPrecinctTwelve()
        {
            // Precinct 1 filters on AncestorID prefix |0|1|%. The trailing | keeps precinct 12,
            // whose path begins |0|12|, out of both the name and the phone search.
            string byName = DbLog.FailedSql(() => new CustomerHouseSearch { KeywordType = 1, PrecinctID = 1, Keyword = "Li" }.Search());
            string byPhone = DbLog.FailedSql(() => new CustomerHouseSearch { KeywordType = 2, PrecinctID = 1, Keyword = "138" }.Search());
            Assert.Contains("hi.AncestorID LIKE '|0|1|%'", byName);
            Assert.Contains("hi.AncestorID LIKE '|0|1|%'", byPhone);
        }

        [Fact]
        public void BuildListIsEmptyWithoutTheDatabase()
        {
            int total;
            // The extra where text is passed in raw. With no database the list is empty and total
            // is set to 0.
            Assert.Empty(new Build().GetListByQuery(10, 1, " and a.HouseID=12", "", out total));
            Assert.Equal(0, total);
        }
    }
}
