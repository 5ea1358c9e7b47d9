/*
 * Tests BPMWorkCheck's leave approval and clock-in sync, with an unreachable database set before
 * each test. Leave builds a valid one-row leave request, and each test changes one field of it.
 * Rule violations come back as "-1000" with a fixed message and no database call. A valid request
 * reaches the database and reports that failure. With IsVerify set to 1, the request only runs the
 * checks, so it answers "1000" even though no database is reachable.
 */
using COSystemLib.Base;
using COSystemLib.Tools.ESBEntity;
using HumanResourceLib.HumanInfo.BPM.BLL;
using HumanResourceLib.HumanInfo.BPM.Entity;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>026: work-check approval through the BPM (BPMWorkCheck over BPMWorkCheckInfo).</summary>
    public class HumanResourceLibHumanInfoBPMTests
    {
        public HumanResourceLibHumanInfoBPMTests()
        {
            SysConfig.ConnectionString = "Data Source=127.0.0.1,1;Connect Timeout=1";
        }

        /// <summary>
        /// actionCode and remark are the only parts the tests vary. The single detail row is
        /// otherwise a one-day leave for user 7.
        /// </summary>
        private static WorkCheckE Leave(int actionCode, string remark)
        {
            return new WorkCheckE
            {
                BPMType = "Hotent",
                TaskCode = "T-1",
                UserID = 7,
                UserName = "Zhang",
                ActionCode = actionCode,
                Detail = new[]
                {
                    new WorkCheckDetailE { UserID = 7, LeaveTypeID = "1", BeginDate = "2026-12-01 09:00", EndDate = "2026-12-01 18:00", LeaveTime = "1", LeaveTimeUnit = "0", Remark = remark }
                }
            };
        }

        [Fact]
        public void WorkCheckReachesItsTablesAndReportsTheFailedConnection()
        {
            // The input passes every rule, so the "-1000" here comes from the failed connection,
            // and the reason is prefixed with 失败原因:.
            ResponseData res = new BPMWorkCheck().SyncWorkCheck(Leave(1, "ill"), 1);
            Assert.Equal("-1000", res.NWRespCode);
            Assert.StartsWith("失败原因:", res.NWErrMsg);
        }

        [Fact]
        public void WorkCheckRulesAreCheckedBeforeAnythingIsSaved()
        {
            WorkCheckE noCode = Leave(1, "ill");
            noCode.TaskCode = "";
            ResponseData res = new BPMWorkCheck().SyncWorkCheck(noCode, 1);
            Assert.Equal("-1000", res.NWRespCode);
            Assert.Equal("操作失败,流程Code不能为空！", res.NWErrMsg);

            WorkCheckE noDetail = Leave(1, "ill");
            noDetail.Detail = new WorkCheckDetailE[0];
            Assert.Equal("操作失败,详情Detail不能为空！", new BPMWorkCheck().SyncWorkCheck(noDetail, 1).NWErrMsg);

            // A remark of 801 characters is rejected by the length rule before anything is saved.
            res = new BPMWorkCheck().SyncWorkCheck(Leave(1, new string('x', 801)), 1);
            Assert.Equal("考勤审核失败,备注内容过长,最长备注内容为400！", res.NWErrMsg);

            WorkCheckE verifyOnly = Leave(1, "ill");
            verifyOnly.IsVerify = 1;
            // IsVerify 1 runs only the checks, and it succeeds although the database is
            // unreachable.
            res = new BPMWorkCheck().SyncWorkCheck(verifyOnly, 1);
            Assert.Equal("1000", res.NWRespCode);
            Assert.Equal("校验成功！", res.NWErrMsg);
        }

        [Fact]
        public void ClockInNeedsAUserOnEveryRow()
        {
            ClockInE clockIn = new ClockInE
            {
                BPMType = "Hotent",
                TaskCode = "T-2",
                UserID = 7,
                ActionCode = 1,
                Detail = new[] { new ClockInDetailE { UserID = "0", FillDate = "2026-12-01 09:00" } }
            };
            // A detail row whose UserID is "0" is rejected even though the request's own UserID is
            // 7.
            ResponseData res = new BPMWorkCheck().SyncClockIn(clockIn, 1);
            Assert.Equal("-1000", res.NWRespCode);
            Assert.Equal("考勤审核失败,员工ID为空或者0！", res.NWErrMsg);
        }
    }
}
