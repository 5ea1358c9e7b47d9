/*
 * Exercises the online customer service library against a SQL Server address that cannot be
 * reached, so most tests check how each call reports the failed connection rather than any stored
 * data. The constructor sets the shared static SysConfig.ConnectionString before every test,
 * because xUnit builds a new instance of the class for each test. Some tests feed hand-built
 * DataTables or temporary .sql folders straight into the conversion and upgrade code. Others run a
 * call through DbLog.FailedSql and assert on clauses of the SQL text it returns.
 */
using System;
using System.Data;
using System.IO;
using COSystemLib;
using COSystemLib.Base;
using OnlineServiceLib.Ado;
using OnlineServiceLib.GlobalVar;
using OnlineServiceLib.Tool;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>001: the online customer service.</summary>
    public class OnlineServiceLibTests
    {
        public OnlineServiceLibTests()
        {
            // Port 1 on the local machine with a one-second timeout: connections are expected to
            // fail quickly, and the assertions on FailureCode and on exceptions depend on that.
            SysConfig.ConnectionString = "Data Source=127.0.0.1,1;Connect Timeout=1";
        }

        [Fact]
        public void NewQuestionReachesTheDatabaseAndFailsAsABusinessError()
        {
            // Add is expected to wrap the database failure in an NSBusinessException with a
            // non-empty message instead of letting the raw connection error through.
            NSBusinessException ex = Assert.Throws<NSBusinessException>(() =>
                new ServiceQuestion().Add("Title", "1001", "Content", QuestViewRight.Public, 0, 7, 1, "123"));
            Assert.False(string.IsNullOrEmpty(ex.Message));
        }

        [Fact]
        public void ChangeLogRowsBecomeEntitiesWithTheirTypeName()
        {
            // With no database, the log list of question 1 comes back as the empty JSON array
            // rather than null or an exception.
            Assert.Equal("[]", new ServiceQuestionChangeLog().GetLogListJson(1));

            DataTable dt = new DataTable();
            // Every column is added untyped, so each cell is a string and ConvetToList must parse
            // the numeric and enum fields itself; for example "2" becomes QuestID 2.
            foreach (string column in new[] { "ID", "QuestID", "BussinessID", "LogType", "OldSummary", "Summary", "CreateUserID", "CreateUserName", "CreateCompanyID", "CreateCompanyName", "CreateTime" })
            {
                dt.Columns.Add(column);
            }
            // The LogType cell holds the enum's integer as text, and ConvetToList is expected to
            // map it back to SubmitReply.
            dt.Rows.Add("1", "2", "3", ((int)QuestChangeLogType.SubmitReply).ToString(), "old", "new", "7", "Li", "9", "Acme", "2026-12-01");
            ServiceQuestionChangeLogEntity entity = new ServiceQuestionChangeLog().ConvetToList(dt)[0];
            Assert.Equal(2, entity.QuestID);
            Assert.Equal(QuestChangeLogType.SubmitReply, entity.LogType);
            Assert.Equal("Acme", entity.CreateCompanyName);
            Assert.Equal("提交回答", ServiceQuestionChangeLog.GetLogTypeName(entity.LogType));
            // An integer with no enum member, here 99, falls back to the name 未知 instead of
            // throwing.
            Assert.Equal("未知", ServiceQuestionChangeLog.GetLogTypeName((QuestChangeLogType)99));
        }

        [Fact]
        public void CompanyRegistrationCodeGivesItsLimitsAndExpires()
        {
            ServiceCompany company = new ServiceCompany();
            DataTable dt = new DataTable();
            dt.Columns.Add("CompanyID");
            dt.Columns.Add("ValidityDate");
            dt.Columns.Add("Register");
            // Fields between § marks carry the company id, a long-past date and the limits 50 and
            // 60; only the encrypted text goes in the Register column.
            dt.Rows.Add("1001", "2000-01-01", PublicFuction.Encrypt("§1001§2000-01-01§50§60§"));
            company.Datatable = dt;

            // Reading RegisterBaseinfo works from the assigned Datatable, and the test expects the
            // two limits back and IsReg false for the past date.
            RegisterBaseInfo info = company.RegisterBaseinfo;
            Assert.Equal(50, info.MaxProject);
            Assert.Equal(60, info.MaxAccount);
            Assert.False(info.IsReg);
        }

        [Fact]
        public void MessageReachesTheDatabaseAndReportsTheFailedConnection()
        {
            // Unlike ServiceQuestion.Add, CreateMessage reports the failed connection through
            // ReturnCode.Code instead of throwing.
            ReturnCode rc = new ServiceMessage().CreateMessage(1, 0, (int)ServiceMessageType.Commented, 7, 1);
            Assert.Equal(DataSource.FailureCode, rc.Code);
        }

        [Fact]
        public void NewsReachesTheDatabaseAndReportsTheFailedConnection()
        {
            ServiceNewsEntity news = new ServiceNewsEntity { Title = "Notice", Content = "Body", ClosingDate = "2026-12-31" };
            ReturnCode rc = new ServiceNews().Add(news, new UserContext(1, RoleType.ObteLixServicer, 7));
            Assert.Equal(DataSource.FailureCode, rc.Code);
        }

        [Fact]
        public void UpgradeWithoutScriptsFails()
        {
            // A GUID-named folder keeps runs apart, and the finally block deletes it with its
            // contents even when the assertion fails.
            string dir = Path.Combine(Path.GetTempPath(), "upgrade-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                // GetFiles on the empty folder yields no files, and ExcecuteSql answers false for
                // that empty list.
                Assert.False(new ServiceUpgradeManager(1).ExcecuteSql(new DirectoryInfo(dir).GetFiles("*.sql"), dir, 1));
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void UpgradeRunsTheStatementsAfterAnUpgradeRecordSectionEndedByUppercaseGo()
        {
            string dir = Path.Combine(Path.GetTempPath(), "upgrade-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                // The script opens an upgrade-record section with a Chinese comment line and ends
                // each batch with an uppercase GO line; it is written in Encoding.Default so the
                // comment is stored in the system code page.
                File.WriteAllText(Path.Combine(dir, "1.sql"), "--插入升级记录\ninsert into System_UpgradeRecord(Ver) values('2.0')\nGO\nupdate Service_company set VER='2.0'\nGO\n", System.Text.Encoding.Default);
                string sql = DbLog.FailedSql(() => new ServiceUpgradeManager(1).ExcecuteSql(new DirectoryInfo(dir).GetFiles("*.sql"), dir, 1));
                // The update after the record section must still be sent to the database, which
                // the captured SQL shows.
                Assert.Contains("update Service_company set VER='2.0'", sql);
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void ThePreviousQuestionIsTheNearestNewerOneAndTheNextTheNearestOlder()
        {
            // MobileApi is used as a disposable scope that makes HttpContext.Current available for
            // the session write below.
            using (new MobileApi())
            {
                // An empty SpecialFunction value is put in the session so that the key exists when
                // the query is built.
                System.Web.HttpContext.Current.Session["SpecialFunction"] = "";
                // true asks for the previous question, whose SQL takes ids greater than 5 in
                // ascending order (the nearest newer one). false takes smaller ids ordered by
                // CreateTime descending (the nearest older one). Both return null because the
                // query fails.
                string prev = DbLog.FailedSql(() => Assert.Null(new ServiceQuestion().QueryPrevOrNext(true, 5, DateTime.Now, QuestState.All)));
                Assert.Contains("q.id>@QuestID", prev);
                Assert.DoesNotContain("desc", prev);
                string next = DbLog.FailedSql(() => Assert.Null(new ServiceQuestion().QueryPrevOrNext(false, 5, DateTime.Now, QuestState.All)));
                Assert.Contains("q.id<@QuestID", next);
                Assert.Contains("order by CreateTime desc", next);
            }
        }

        [Fact]
        public void ReminderMailHasNoSettingsWithoutTheDatabase()
        {
            // ConfigMailSettings needs its settings from the database, so with no connection it
            // answers false.
            Assert.False(new OnlineServiceEmail().ConfigMailSettings());
        }
    }
}
