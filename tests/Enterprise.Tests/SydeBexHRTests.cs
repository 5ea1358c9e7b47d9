/*
 * Exercises the HR services behind the mobile API while the database connection points at an
 * address that cannot answer. Each check either stops at an input check before any database call,
 * or shows how the service answers a failed database call. The constructor sets the static
 * SysConfig.ConnectionString before every test, because xUnit builds a new instance for each test.
 * After that, each test asks one service or factory for its answer and reads the codes and
 * messages it returns.
 */
using COSystemLib.Base;
using HumanResourceLib.HumanInfo.BPM.Entity;
using SydeBex;
using SydeBex.Authority;
using SydeBex.Entity.HR.BasicSetting;
using SydeBex.HR.BasicSetting;
using SydeBex.HR.Salary;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>018: menu rights (Authority) and the HR interface's settings and salary audits.</summary>
    public class SydeBexHRTests
    {
        public SydeBexHRTests()
        {
            // Loopback port 1 with a one-second connect timeout makes opening a connection fail
            // quickly, so the later asserts can expect failure answers instead of data.
            SysConfig.ConnectionString = "Data Source=127.0.0.1,1;Connect Timeout=1";
        }

        [Fact]
        public void MenuRightsAreReadFromTheRolesAndNoneAreGrantedWhenTheyCannotBeRead()
        {
            // Rights built while the roles cannot be read come back with every flag off.
            AuthorityBase rights = AuthorityFactory.Create("7701");
            Assert.False(rights.Read || rights.Add || rights.Modify || rights.Delete || rights.Print);
            // Specials stays null rather than becoming an empty collection.
            Assert.Null(rights.Specials);
        }

        [Fact]
        public void SalaryAuditChecksItsInputThenReachesItsProcedure()
        {
            AuditSalary audit = new AuditSalary();
            // The checks run SalaryID, then Account, then Flag, and each case breaks only one
            // field so the message names it: SalaryID 0, an empty Account, then Flag 2, which is
            // outside the 1 and 0 that pass here.
            Assert.Equal("SalaryID参数不正确", audit.SalaryAudit(new SalaryAuditE { SalaryID = 0, Account = "a", Flag = 1 }).NWErrMsg);
            Assert.Equal("Account参数为空", audit.SalaryAudit(new SalaryAuditE { SalaryID = 5, Account = "", Flag = 1 }).NWErrMsg);
            Assert.Equal("Flag参数不正确", audit.SalaryAudit(new SalaryAuditE { SalaryID = 5, Account = "a", Flag = 2 }).NWErrMsg);
            // Every field is valid, so the checks pass and the answer carries code 1000.
            Assert.Equal("1000", audit.SalaryAudit(new SalaryAuditE { SalaryID = 5, Account = "a", Flag = 0, Remark = "ok" }).NWRespCode);
        }

        [Fact]
        public void SalaryAuditOfManySheetsStopsAtTheFirstBadOne()
        {
            AuditSalary audit = new AuditSalary();
            // An empty Detail array is refused before any sheet is looked at.
            Assert.Equal("Detail子项为空", audit.SalaryAuditMulti(new SalaryAuditMultiE { Detail = new SalaryAuditE[0] }).NWErrMsg);
            SalaryAuditMultiE sheets = new SalaryAuditMultiE
            {
                Detail = new[]
                {
                    new SalaryAuditE { SalaryID = 1, Account = "a", Flag = 1 },
                    new SalaryAuditE { SalaryID = 2, Account = "", Flag = 1 }
                }
            };
            // Sheet 1 is valid and sheet 2 has an empty Account, so the reply is -1000 with sheet
            // 2's Account message.
            ResponseData bad = audit.SalaryAuditMulti(sheets);
            Assert.Equal("-1000", bad.NWRespCode);
            Assert.Equal("Account参数为空", bad.NWErrMsg);
            // A default SalaryAuditPassE fails on its CAID check.
            Assert.Equal("CAID参数为空", audit.SalaryAuditPass(new SalaryAuditPassE()).NWErrMsg);
        }

        [Fact]
        public void SalaryAuditOfManySheetsFailsWhenTheSheetsCannotBeWritten()
        {
            SalaryAuditMultiE sheets = new SalaryAuditMultiE { Detail = new[] { new SalaryAuditE { SalaryID = 1, Account = "a", Flag = 1 } } };
            // The single sheet passes every check, so this -1000 comes from the failed write.
            Assert.Equal("-1000", new AuditSalary().SalaryAuditMulti(sheets).NWRespCode);
        }

        [Fact]
        public void SalaryLevelSyncNeedsItsIdsThenWritesTheSetting()
        {
            SalaryLevel level = new SalaryLevel();
            // A missing EHRID is refused with -100 before anything is written.
            ResponseData noEhr = level.GetSalaryLevel(new SalaryLevelE { SalaryLevelID = "3", SalaryLevelName = "A" });
            Assert.Equal("-100", noEhr.NWRespCode);
            Assert.Equal("薪酬档级唯一ID不能为空", noEhr.NWErrMsg);
            ResponseData synced = level.GetSalaryLevel(new SalaryLevelE { EHRID = "e3", SalaryLevelID = "3", SalaryLevelName = "A", Status = 1 });
            // With EHRID, ID, name and Status set, the sync answers code 1.
            Assert.Equal("1", synced.NWRespCode);
        }

        [Fact]
        public void GradeLevelSyncNeedsANameThenWritesTheSetting()
        {
            GradeLevel grade = new GradeLevel();
            // Without GradeLevelName the name check fails. With it, the success text also comes
            // back in NWErrMsg.
            Assert.Equal("职级名称不能为空", grade.GetGradeLevel(new GradeLevelE { EHRID = "g1", GradeLevelID = "1" }).NWErrMsg);
            Assert.Equal("职级信息同步成功！", grade.GetGradeLevel(new GradeLevelE { EHRID = "g1", GradeLevelID = "1", GradeLevelName = "P1", Status = 1 }).NWErrMsg);
        }

        [Fact]
        public void AttendanceClientThatCannotBeSavedIsAnsweredAsAFailure()
        {
            SydeBex.HR.WorkCheck.App app = new SydeBex.HR.WorkCheck.App();
            // With no ID, Add saves a new client. The failed save answers the library's
            // FailureCode and an empty Record.
            ResponseData added = app.Add(new SydeBex.Entity.HR.WorkCheck.AppE { AppName = "gate", Brands = "1" });
            Assert.Equal(COSystemLib.DataSource.FailureCode.ToString(), added.NWRespCode);
            Assert.Empty(added.Record);
            // ID 3 sends Add down the edit path, whose failure answer is the save-failed text.
            ResponseData edited = app.Add(new SydeBex.Entity.HR.WorkCheck.AppE { ID = 3, AppName = "gate", Brands = "1" });
            Assert.Equal("考勤客户端保存失败！", edited.NWErrMsg);
        }
    }
}
