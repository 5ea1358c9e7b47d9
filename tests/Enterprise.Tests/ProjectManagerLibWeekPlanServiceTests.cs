/*
 * Shares week plans through ShareService while the connection string points at loopback port 1, so
 * each call stops at the database.
 */
using System;
using COSystemLib;
using COSystemLib.Base;
using ProjectManagerLib.WeekPlan.Service;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>013: sharing week plans (ShareService).</summary>
    public class ProjectManagerLibWeekPlanServiceTests
    {
        public ProjectManagerLibWeekPlanServiceTests()
        {
            SysConfig.ConnectionString = "Data Source=127.0.0.1,1;Connect Timeout=1";
        }

        [Fact]
        public void SharingReachesTheDatabaseAndReportsTheFailedConnection()
        {
            ShareService service = new ShareService();
            // Save takes a comma list of IDs and a target ID and gives the failure code with a
            // summary, while the list read gives empty and IsShare gives false.
            ReturnCode rc = service.Save("3,5", "7");
            Assert.Equal(DataSource.FailureCode, rc.Code);
            Assert.False(string.IsNullOrEmpty(rc.Summary));
            Assert.Empty(service.GetShareMeUserList(new DateTime(2026, 12, 1), 1));
            Assert.False(service.IsShare(7));
        }
    }
}
