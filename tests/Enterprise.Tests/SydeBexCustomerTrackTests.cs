/*
 * Runs the sales app's customer-tracking business code against a database at loopback port 1, so
 * each call meets a failed connection. Version and list reads answer 0000 with defaults or empty
 * records, and saves report failure. Two tests check the SQL text captured by DbLog.FailedSql, and
 * one checks a refusal that throws.
 */
using System;
using COSystemLib.Base;
using SydeBex;
using SydeBex.BLL;
using SydeBex.Entity.CustomerTrack;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>018 BLL CustomerTrack and CustomerClue: the mobile sales app's versions, customers, tracks and texts, each up to its database call.</summary>
    public class SydeBexCustomerTrackTests
    {
        public SydeBexCustomerTrackTests()
        {
            SysConfig.ConnectionString = "Data Source=127.0.0.1,1;Connect Timeout=1";
        }

        [Fact]
        public void VersionCheckAnswersVersionZeroWhenNoVersionCanBeRead()
        {
            ResponseData data = new CustomerTrack().GetVersion("SalesApp", "");
            Assert.Equal("0000", data.NWRespCode);
            // With no version readable, the first record is a VersionEntity named 0.0.0.
            Assert.Equal("0.0.0", ((VersionEntity)data.Record[0]).VersionName);
        }

        [Fact]
        public void VersionFilesAreEmptyWhenTheFilesCannotBeRead()
        {
            ResponseData data = new CustomerTrack().GetVersionFiles(5);
            Assert.Equal("0000", data.NWRespCode);
            Assert.Empty(data.Record);
        }

        [Fact]
        public void CallsOfAClueAreLookedUpByTheClue()
        {
            // Passes 3, 9 and a phone number; the 9 must land in the ClueID filter, not in an ID
            // filter.
            string sql = DbLog.FailedSql(() => new CustomerTrack().QueryCallInOut(3, 9, "13800000000"));
            Assert.Contains("AND ClueID = 9", sql);
            Assert.DoesNotContain("AND ID = 9", sql);
        }

        [Fact]
        public void CustomersAskedForThroughTheAppAreTheCallersClues()
        {
            using (MobileApi api = new MobileApi())
            {
                // Through the mobile API, the customer query filters the consultant by the @UserID
                // parameter.
                Assert.Contains("cc.ConsultantID=@UserID", DbLog.FailedSql(() => api.Call("QueryCustomerInfo", "{\"PrecinctID\":11}")));
            }
        }

        [Fact]
        public void TextToCustomerIsNotSentWhenItCannotBeQueued()
        {
            // The answer still reads 0000, and the failure shows only in the record's IsSuccess.
            ResponseData data = new CustomerTrack().SendMsg(7, "13800000000", "您好");
            Assert.Equal("0000", data.NWRespCode);
            Assert.False(((MsgEntity)data.Record[0]).IsSuccess);
        }

        [Fact]
        public void NewCustomerFromTheAppFailsAtTheClueSave()
        {
            // The save fails with the generic failure message and no record.
            ResponseData data = new CustomerTrack().AddCustomerInfo(3, 11, "张三", 1, 2, "13800000000", "", "", "2024-03-01", 2);
            Assert.Equal("处理失败！", data.NWErrMsg);
            Assert.Empty(data.Record);
        }

        [Fact]
        public void TrackWithoutBrokerOutsideASessionIsRefused()
        {
            MobileCustomerTrackAddEntity entity = new MobileCustomerTrackAddEntity { ClueID = 9, ReceptionUserID = 0 };
            // With ReceptionUserID 0 and no web session, the track is refused by an Exception with
            // the empty-broker message.
            Exception ex = Assert.Throws<Exception>(() => new CustomerTrack().MobileAddCustomerTrack(entity, 3));
            Assert.Equal("经纪人为空不能保存", ex.Message);
        }

        [Fact]
        public void ClueCountSummaryIsEmptyWhenItsProcedureCannotRun()
        {
            MobileCustomerClueCountQueryEntity query = new MobileCustomerClueCountQueryEntity { PrecinctID = 11, GroupID = -1, ConsultantID = 3 };
            // GroupID -1 with consultant 3 answers 0000 with an empty record when the procedure
            // cannot run.
            ResponseData data = new CustomerClue().MobileCustomerClueCountSum(query, 3);
            Assert.Equal("0000", data.NWRespCode);
            Assert.Empty(data.Record);
        }
    }
}
