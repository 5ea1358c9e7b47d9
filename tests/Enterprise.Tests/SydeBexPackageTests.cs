/*
 * Drives the mobile API from its request entry through the MobileApi helper. Post sends an NWCode,
 * an optional NWExID token and JSON data, and its answer is read under Response.Head and
 * Response.Data. Call takes a method name, and its answer is read from Head and Data at the top. A
 * field instance lives for each test and is released through IDisposable, which xUnit calls after
 * the test. With no database reachable, the asserts cover routing, token checks, input checks and,
 * through DbLog.FailedSql, the SQL text a handler built.
 */
using System;
using System.IO;
using System.Web;
using System.Web.SessionState;
using COSystemLib.Base;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>
    /// 018: the mobile API's entry SydeBex.Package.DealRequest, called the way ServerDemo's SydeBex.aspx calls it
    /// (the posted text with '+' and ' ' kept, URL-decoded, then handed over). No SQL Server runs here.
    /// </summary>
    public class SydeBexPackageTests : IDisposable
    {
        private readonly MobileApi api = new MobileApi();

        public void Dispose()
        {
            api.Dispose();
        }

        /// <summary>
        /// Post and Call are thin wrappers over the field instance, so each test reads as the
        /// request it sends; both return the parsed JObject.
        /// </summary>
        private JObject Post(string nwCode, string nwExID, string data)
        {
            return api.Post(nwCode, nwExID, data);
        }

        private JObject Call(string method, string data)
        {
            return api.Call(method, data);
        }

        [Fact]
        public void UnknownNWCodeAnswersTheFailureCode()
        {
            // An NWCode with no handler answers 0001 and a message that begins with the failure
            // prefix.
            JObject response = Post("no-such-code", "", "{}");
            Assert.Equal("0001", (string)response.SelectToken("Response.Data.NWRespCode"));
            Assert.StartsWith("处理失败", (string)response.SelectToken("Response.Data.NWErrMsg"));
        }

        [Fact]
        public void LoginReachesItsProcedureAndAnswersTheFailedConnection()
        {
            // NWCode 1 is the login. With the connection down it answers FailureCode and an empty
            // NWExID, so no token is handed out.
            JObject response = Post("1", "", "{\"Account\":\"admin\",\"PassWord\":\"secret\",\"Mac\":\"ios\"}");
            Assert.Equal(COSystemLib.DataSource.FailureCode.ToString(), (string)response.SelectToken("Response.Data.NWRespCode"));
            Assert.Equal("", (string)response.SelectToken("Response.Head.NWExID"));
        }

        [Fact]
        public void ForgedOrMissingNWExIDIsRefused()
        {
            // A well-formed but unknown token (encoded GUID, number and device joined by commas)
            // gets -998. Text that does not decode as a token gets -111, so the two codes show
            // which check refused it.
            string forged = COSystemLib.Util.Encode(Guid.NewGuid().ToString("n") + ",7,ios");
            Assert.Equal("-998", (string)Post("2", forged, "{\"Mac\":\"ios\"}").SelectToken("Response.Data.NWRespCode"));
            Assert.Equal("-111", (string)Post("2", "not-a-token", "{\"Mac\":\"ios\"}").SelectToken("Response.Data.NWRespCode"));
        }

        [Fact]
        public void QualityTaskDeleteAnswersTheFailedConnection()
        {
            // Call routes by method name. The delete reaches the database and answers FailureCode.
            JObject response = Call("Quality_Task_Del", "{\"ID\":5}");
            Assert.Equal(COSystemLib.DataSource.FailureCode.ToString(), (string)response.SelectToken("Data.NWRespCode"));
        }

        [Fact]
        public void QualityTaskOverviewOfAnUnreadableDatabaseIsEmpty()
        {
            JObject response = Call("Quality_Task_GetOverview", "{\"PrecinctID\":3}");
            // A failed read is answered as success 0000 with an empty Record, unlike the writes
            // above.
            Assert.Equal("0000", (string)response.SelectToken("Data.NWRespCode"));
            Assert.Empty((JArray)response.SelectToken("Data.Record"));
        }

        [Fact]
        public void O2OLoginThatTheMallPlatformCannotCheckGivesNoToken()
        {
            // The mall platform cannot check the login, so the reply is 4000 with the failure
            // prefix and Head carries no NWExID.
            JObject response = Call("O2OLogin", "{\"Account\":\"13800000000\",\"Password\":\"secret\"}");
            Assert.Equal("4000", (string)response.SelectToken("Data.NWRespCode"));
            Assert.StartsWith("处理失败：", (string)response.SelectToken("Data.NWErrMsg"));
            Assert.True(string.IsNullOrEmpty((string)response.SelectToken("Head.NWExID")));
        }

        [Fact]
        public void LogoutWithASeededTokenReachesItsDatabaseCall()
        {
            // A separate instance whose two-argument Post sends the seeded token, so NWCode 2
            // passes the token check and fails only at its database call.
            using (MobileApi api = new MobileApi())
            {
                JObject response = api.Post("2", "{\"Mac\":\"ios\"}");
                Assert.Equal(COSystemLib.DataSource.FailureCode.ToString(), (string)response.SelectToken("Response.Data.NWRespCode"));
            }
        }

        [Fact]
        public void PushReadMarkByBusinessUsesTheSubIDOnlyWhenOneIsGiven()
        {
            // BusinessSubID 5 adds the sub-id condition. A value of 0 leaves only the BusinessID
            // and UserID conditions, so zero counts as no sub-id.
            string sql = DbLog.FailedSql(() => Call("SetPushMsgRead_ByBusinessID", "{\"BusinessKind\":3,\"BusinessID\":12,\"BusinessSubID\":5}"));
            Assert.Contains("BusinessSubID = @BusinessSubID", sql);
            sql = DbLog.FailedSql(() => Call("SetPushMsgRead_ByBusinessID", "{\"BusinessKind\":3,\"BusinessID\":12,\"BusinessSubID\":0}"));
            Assert.Contains("BusinessID = @BusinessID and UserID = @UserID", sql);
        }

        [Fact]
        public void CheckResultLogReadsTheLogOfTheHouseAndPlan()
        {
            // The house filter matches house 3 itself or any house whose AncestorID path holds
            // |3|, and CheckPlanID 4 is matched against CheckPlanDetailID.
            string sql = DbLog.FailedSql(() => Call("getCheckResultsLog", "{\"HouseID\":3,\"CheckPlanID\":4,\"CheckResultID\":0}"));
            Assert.Contains("inner join CheckHouse_CheckResultLog", sql);
            Assert.Contains("(a.[HouseID]=3 or b.[AncestorID] like '%|3|%')  and a.[CheckPlanDetailID]=4", sql);
        }

        [Fact]
        public void HRAppJoinThroughPackage11IsRefusedWithoutItsDate()
        {
            // The join date is missing, so the combined required-fields check refuses the join.
            JObject response = Call("SyncUserJoin", "{\"UserID\":5,\"UserCode\":\"E005\",\"UserName\":\"张三\"}");
            Assert.Equal("入职失败,员工ID、工号、姓名和入职日期不能为空！", (string)response.SelectToken("Data.NWErrMsg"));
        }

        [Fact]
        public void AttendanceClientThroughPackage62IsNotFoundWhenTheDatabaseCannotBeRead()
        {
            // The lookup fails at the database and answers 4000 rather than an empty success.
            JObject response = Call("GetAppID", "{\"ID\":3,\"ManageUserID\":7}");
            Assert.Equal("4000", (string)response.SelectToken("Data.NWRespCode"));
        }
    }
}
