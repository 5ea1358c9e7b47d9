/*
 * Checks the call-centre helpers without a recording server or SQL Server. A fetch from a closed
 * port yields an empty file name, and the statistics fall back to zero or to empty tables. The BI
 * extract is checked to write its date bounds the same way in any thread culture.
 */
using System;
using System.Data;
using COSystemLib.Base;
using Obtelix.CallCenter.Synway;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>024: call-centre recordings (AudioFileServer) and call statistics (CallTotalData).</summary>
    public class ObtelixCallCenterSynwayTests
    {
        [Fact]
        public void RecordingThatCannotBeFetchedGivesNoFile()
        {
            // Port 1 on the local machine takes no connection, so no file is saved and the path
            // returned is empty.
            Assert.Equal(string.Empty, AudioFileServer.GetAudioFile("127.0.0.1", 1, "rec-1", System.IO.Path.GetTempPath()));
        }

        [Fact]
        public void StatisticsReachTheDatabaseAndCountNothingWithoutOne()
        {
            SysConfig.ConnectionString = "Data Source=127.0.0.1,1;Connect Timeout=1";
            CallTotalData data = new CallTotalData();
            DateTime day = new DateTime(2026, 12, 1);
            // A failed read gives a zero rate rather than throwing.
            Assert.Equal(0d, data.TotalSatisfyRate(day, day, "1,2"));
            Assert.Equal(0, data.CallDuration(day, day, ""));
            Assert.Equal(0, data.TotalSatisfyRateByAgentID("8001", day, day).Rows.Count);
        }

        [Fact]
        public void TheBIExtractDatesDoNotFollowTheServerCulture()
        {
            SysConfig.ConnectionString = "Data Source=127.0.0.1,1;Connect Timeout=1";
            System.Globalization.CultureInfo culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            // en-GB writes dates day-first, so a query built with culture-dependent formatting
            // would change. The assertion needs the ISO form.
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("en-GB");
            try
            {
                string sql = DbLog.FailedSql(() => new CallTotalData().BI_ExtractCallSummary(new DateTime(2026, 12, 1), new DateTime(2026, 12, 2)));
                // The upper bound is the day after the end date, exclusive.
                Assert.Contains("StartTime >= '2026-12-01T00:00:00.000' and StartTime < '2026-12-02T00:00:00.000'", sql);
            }
            finally
            {
                // This is restored in finally, so later tests on the same thread do not run under
                // en-GB.
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
            }
        }
    }
}
