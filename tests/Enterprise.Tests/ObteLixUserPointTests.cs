/*
 * Tests the user-point jobs against a closed local port. Login gives an empty table, a recharge
 * reports the failure code with a message, and the send-detail query is matched as SQL text. The
 * digit check needs no database.
 */
using COSystemLib;
using COSystemLib.Base;
using ObteLix.UserPoint;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>008_ObteLixUserPoint: login points and point details against a database that cannot be reached.</summary>
    public class ObteLixUserPointTests
    {
        public ObteLixUserPointTests()
        {
            SysConfig.ConnectionString = "Data Source=127.0.0.1,1;Connect Timeout=1";
        }

        [Fact]
        public void Login_FailedConnection_GivesNoUser()
        {
            // The failed login query still yields a table, which has zero rows.
            Assert.Equal(0, new UserPointLogin().Login("440101199001011234", "011234").Rows.Count);
        }

        [Fact]
        public void Recharge_FailedConnection_GivesTheConnectionMessage()
        {
            ReturnCode rc = new UserPointDetail().Recharge(1, 10m, "top up", 1);

            Assert.Equal(DataSource.FailureCode, rc.Code);
            // The summary carries the connection failure message, so it is never empty here.
            Assert.False(string.IsNullOrEmpty(rc.Summary));
        }

        [Fact]
        public void GetSendDetail_BeginAndEndDate_KeepsTheTwoFiltersApart()
        {
            // The two dates sit in the third and fourth '|'-separated fields, and every other
            // field is empty.
            string sql = DbLog.FailedSql(() => new UserPointBll().GetSendDetail("||2024-01-01|2024-01-31||||||", false));
            // The begin filter and the end filter stay two separate comparisons, each bound to its
            // own parameter.
            Assert.Contains("@BeginSendDate and convert(varchar(10),d.SendDate,120) <= @EndSendDate order by", sql);
        }

        [Theory]
        [InlineData("123", true)]
        [InlineData("12a", false)]
        [InlineData("", false)]
        public void IsNumber_OnlyDigits(string text, bool expected)
        {
            Assert.Equal(expected, new UserPoint().IsNumber(text));
        }
    }
}
