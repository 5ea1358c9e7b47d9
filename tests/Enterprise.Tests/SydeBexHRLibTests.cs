/*
 * Drives the HR and stamp-approval library calls directly against a database connection that
 * cannot open. Each test asserts the answer a call gives when its input checks fail or when its
 * first database read fails. xUnit builds a new instance per test, so the constructor resets the
 * static connection string before every test. The stamp tests need an operator in the session, so
 * LogIn puts a context whose session holds UserID 7 into the static HttpContext.Current, and each
 * of those tests clears it in a finally block. FailedSql runs the action it is given and returns
 * text that the tests search for query fragments.
 */
using System;
using System.Collections.Generic;
using AdministrationLib.Stamp;
using COSystemLib;
using COSystemLib.Base;
using COSystemLib.BPMWorkFlow;
using HumanResourceLib.HumanInfo.BPM.Entity;
using PrideNex;
using SydeBex;
using SydeBex.Entity.HR.BasicSetting;
using SydeBex.Entity.HR.HumanInfo;
using SydeBex.Entity.HR.WorkCheck;
using SydeBex.HR.BasicSetting;
using SydeBex.HR.HumanInfo;
using SydeBex.HR.Salary;
using Xunit;
using static Enterprise.Tests.DbLog;

namespace Enterprise.Tests
{
    /// <summary>
    /// 018's HR interface over HumanResourceLib (personnel syncs, posts and groups, evaluations, scores, care, surveys,
    /// welfare, attendance and its clients) and 019's stamp lend and seal approvals as BPMService.asmx hands them to
    /// TSBPMHandlerFactory. No SQL Server runs here: each job reaches its database call or answers before it.
    /// </summary>
    public class SydeBexHRLibTests
    {
        /// <summary>
        /// NWRespCode is a string, so the numeric failure code is compared as its decimal text.
        /// </summary>
        private static readonly string Failure = DataSource.FailureCode.ToString();

        public SydeBexHRLibTests()
        {
            SysConfig.ConnectionString = "Data Source=127.0.0.1,1;Connect Timeout=1";
            // The site has every assembly of its bin loaded; here the one of the process handlers is loaded by name.
            System.Reflection.Assembly.Load("PrideNexProcess");
        }

        [Fact]
        public void UserSyncNeedsTheHRSystemsIdAndRefusesAnUserThatCannotBeRead()
        {
            // A user without EHRID is refused with -100 and the missing-id message. A user with an
            // EHRID whose row cannot be read gets a message built from his UserID, 5 here.
            ResponseData noId = new SystemUsers().SyncUserInfo(new UserInfoE { UserName = "张三" });
            Assert.Equal("-100", noId.NWRespCode);
            Assert.Equal("第三方系统ID不能为空", noId.NWErrMsg);
            Assert.Equal("5的员工不存在！", new SystemUsers().SyncUserInfo(new UserInfoE { EHRID = "e5", UserName = "张三", UserID = 5 }).NWErrMsg);
        }

        [Fact]
        public void PhotoSyncNeedsTheUserThenReadsHim()
        {
            Assert.Equal("员工编号不存在！", new SystemUsers().SyncUserPhoto(new UserPhotoE { FileName = "a.jpg", FileContent = "AA==" }).NWErrMsg);
            Assert.Equal("员工不存在！", new SystemUsers().SyncUserPhoto(new UserPhotoE { UserID = 5, FileName = "a.jpg", FileContent = "AA==" }).NWErrMsg);
        }

        [Fact]
        public void JoinNeedsItsDateThenReadsTheUser()
        {
            UserJoinE join = new UserJoinE { UserID = 5, UserCode = "E005", UserName = "张三" };
            // Id, code and name are set but JoinDate is not, and that alone fails the
            // required-fields check.
            Assert.Equal("入职失败,员工ID、工号、姓名和入职日期不能为空！", new ChangeDetail().SyncUserJoin(join).NWErrMsg);
            join.JoinDate = new DateTime(2024, 5, 6);
            ResponseData rd = null;
            // FailedSql runs the lambda, so rd is set by the time it returns. The employee lookup
            // by A.UserID is the query that fails, and the join answers -100 with the not-existing
            // message.
            Assert.Contains("A.UserID=@UserID", FailedSql(() => rd = new ChangeDetail().SyncUserJoin(join)));
            Assert.Equal("-100", rd.NWRespCode);
            Assert.Equal("入职失败,员工不存在！", rd.NWErrMsg);
        }

        [Fact]
        public void ConfirmationNeedsTheUsersNumberThenReadsHim()
        {
            UserZhuangZE confirm = new UserZhuangZE { UserID = 5, UserName = "张三", BeginWorkDate = new DateTime(2024, 5, 6) };
            // With no UserCode the number check answers first; once UserCode is set, the
            // unreadable user row is answered as not existing.
            Assert.Equal("转正失败,员工工号不能为空！", new ChangeDetail().SyncUserZhuanzheng(confirm).NWErrMsg);
            confirm.UserCode = "E005";
            Assert.Equal("转正失败,员工不存在！", new ChangeDetail().SyncUserZhuanzheng(confirm).NWErrMsg);
        }

        [Fact]
        public void ChangeAndLeaveReadTheUserFirst()
        {
            Assert.Equal("变动失败,员工不存在！", new ChangeDetail().SyncUserChange(new UserChangeE { UserID = 5, UserCode = "E005", UserName = "张三", ChangeDate = DateTime.Today }).NWErrMsg);
            // Change and leave look up the user, but leave checks the name first: without UserName
            // the name message comes back, and with it the lookup's not-existing message.
            Assert.Equal("离职失败,员工姓名不能为空！", new ChangeDetail().SyncUserFire(new UserFireE { UserID = 5, UserCode = "E005", FireDate = DateTime.Today }).NWErrMsg);
            Assert.Equal("离职失败,员工不存在！", new ChangeDetail().SyncUserFire(new UserFireE { UserID = 5, UserCode = "E005", UserName = "张三", FireDate = DateTime.Today }).NWErrMsg);
        }

        [Fact]
        public void GroupsPostsAndBusinessesAreSyncedOnlyOnWhatIsSyncedBefore()
        {
            // A group needs a name. A named group answers its success message even though the
            // database cannot be reached, while the post and business syncs both fail to find
            // their parent group or post and answer as missing.
            Assert.Equal("族群名称不能为空", new GroupsType().GetGroupType(new GroupsTypeE { EHRID = "g1", GroupsTypeID = "1" }).NWErrMsg);
            Assert.Equal("族群信息同步成功！", new GroupsType().GetGroupType(new GroupsTypeE { EHRID = "g1", GroupsTypeID = "1", GroupsTypeName = "管理", Status = 1 }).NWErrMsg);
            PostE post = new PostE { EHRID = "p1", PostID = "p1", PostName = "主管", GroupsTypeID = "1", Status = 1, PostLevel = "一级", PostType = "管理" };
            Assert.Equal("族群编号不存在系统中，请先同步对应族群信息！", new Post().GetPost(post).NWErrMsg);
            BusinessE business = new BusinessE { EHRID = "b1", BusinessID = "b1", BusinessName = "经理", PostID = "p1", GradeLevelID = "1", Status = 1 };
            Assert.Equal("岗位编号不存在系统中，请先同步对应岗位信息！", new SydeBex.HR.BasicSetting.Business().Getbusiness(business).NWErrMsg);
        }

        [Fact]
        public void EvaluationImportReachesTheUsersAndAnswersTheFailure()
        {
            ResponseData rd = new UserEvaluation().SetEvaluation(new UserEvalutionE { UserID = "5", Year = "2024", Evaluation = "良好" });
            Assert.Equal(Failure, rd.NWRespCode);
        }

        [Fact]
        public void ScoresThatCannotBeReadShowNone()
        {
            // An unreadable score list still answers Code 100, with CurrentScore "0" and no
            // by-year list.
            ReturnCode rc = new UserScore().GetScoreList(5);
            Assert.Equal(100, rc.Code);
            UserScorePad pad = (UserScorePad)rc.ReturnData;
            Assert.Equal("0", pad.CurrentScore);
            Assert.Null(pad.ScoreListByYear);
        }

        [Fact]
        public void CareThatCannotBeReadIsEmpty()
        {
            Assert.Equal("-1", new SystemUserRemind().GetUserRemind("5").NWRespCode);
        }

        [Fact]
        public void JobSeekerSurveyReachesItsQuestionsAndAnswers()
        {
            Assert.Equal(Failure, new JobSeekInvest().GetQuestion("5").NWRespCode);
            // An empty answer list answers 0000, while a list with one answer reaches the database
            // and answers -100.
            Assert.Equal("0000", new JobSeekInvest().SaveAnswer(new List<SaveAnswerDetail>()).NWRespCode);
            ResponseData saved = new JobSeekInvest().SaveAnswer(new List<SaveAnswerDetail> { new SaveAnswerDetail { JobSeekID = 5, QuestionID = 1, AnswerID = 2 } });
            Assert.Equal("-100", saved.NWRespCode);
        }

        [Fact]
        public void WelfareNeedsTheUserAndAKnownBase()
        {
            // A UserID left at its default is refused first. With UserID 5 the base name is looked
            // up and answered as unknown, and the multi-item set answers that the user does not
            // exist.
            Assert.Equal("员工UserID错误！", new UserWell().GetUserWell(new UserWellE { WellName = "住房" }).NWErrMsg);
            Assert.Equal("基数项不存在！", new UserWell().GetUserWell(new UserWellE { UserID = 5, WellName = "住房" }).NWErrMsg);
            UserWellMutiE set = new UserWellMutiE { UserID = 5, WellArray = new[] { new UserWellArrE { WellName = "住房", WellValue = "100" } } };
            Assert.Equal("员工不存在！", new UserWell().SetUserWell(set).NWErrMsg);
        }

        [Fact]
        public void AttendanceOfAMonthNeedsAMonthThenTheAccount()
        {
            SydeBex.HR.WorkCheck.WorkCheck check = new SydeBex.HR.WorkCheck.WorkCheck();
            // GetWorkCheckInfoByMonth refuses month 13, and a valid 2024-05 goes on to the account
            // lookup. The clock-in count refuses "2024", while "202405" answers 100 with
            // ClockCount 0 in its first record.
            Assert.Equal("考勤月份格式不正确！", check.GetWorkCheckInfoByMonth(new HR_WorkCheckInForByMonth { Account = "a", CheckMonth = "2024-13" }).NWErrMsg);
            Assert.Equal("员工账号不存在！", check.GetWorkCheckInfoByMonth(new HR_WorkCheckInForByMonth { Account = "a", CheckMonth = "2024-05" }).NWErrMsg);
            Assert.Equal("月份格式错误！", check.GetMonthClockInCount(new ClockInMonthReq { UserID = 5, Month = "2024" }).NWErrMsg);
            ResponseData days = check.GetMonthClockInCount(new ClockInMonthReq { UserID = 5, Month = "202405" });
            Assert.Equal("100", days.NWRespCode);
            Assert.Equal(0, ((Dictionary<string, int>)days.Record[0])["ClockCount"]);
        }

        [Fact]
        public void AttendanceClientsAndTheirUsersAreReadFromTheDatabase()
        {
            SydeBex.HR.WorkCheck.App app = new SydeBex.HR.WorkCheck.App();
            // The client lookup answers 4000 and its not-found message, and the user count of
            // client 3 answers 0.
            ResponseData client = app.GetAppID(new AppE { ID = 3, ManageUserID = 7 });
            Assert.Equal("4000", client.NWRespCode);
            Assert.Equal("没有找到您管理的客户端信息！", client.NWErrMsg);
            Assert.Equal("0", app.GetAppUserCount(new AppE { ID = 3 }).NWRespCode);
        }

        [Fact]
        public void DepartmentStaffOfAnUnknownDepartmentIsNotSet()
        {
            Assert.Equal("部门编制设置失败，部门不存在！", new DepartmentController().SetDepartmentStaff(new DepartmentStaff { DepartmentID = 12, StaffCount = 3 }).NWErrMsg);
        }

        [Fact]
        public void StampLendStepsRunThroughTheFactoryOnlyForALoggedInUser()
        {
            TSBPMHandlerFactory factory = new TSBPMHandlerFactory();
            string json = "{\"ProcessName\":\"StampLend\",\"TaskID\":\"5\"}";
            // The factory's handlers read the operator from the session that LogIn provides.
            LogIn();
            try
            {
                // Rework of a lend answers an empty string, while Continue throws NSBPMException
                // saying the process settings allow no resume.
                Assert.Equal("", factory.DoActive("Rework", json));
                Assert.Equal("流程设置不允许恢复，请重新发起流程!", Assert.Throws<NSBPMException>(() => factory.DoActive("Continue", json)).Message);
            }
            finally
            {
                // HttpContext.Current is static, so clearing it keeps user 7's session out of
                // every later test.
                System.Web.HttpContext.Current = null;
            }
            // Called directly, the lend and the verification of ids 3 and 7 reach the database and
            // answer the failure code, but an empty id list answers 100.
            Assert.Equal(DataSource.FailureCode, new Stamp_LendTask().Lend("5").Code);
            Assert.Equal(DataSource.FailureCode, new Stamp_LendTask().VerifyApply("3,7").Code);
            Assert.Equal(100, new Stamp_LendTask().VerifyApply("").Code);
        }

        [Fact]
        public void StampSealCountsOnlyAFinishedProcess()
        {
            LogIn();
            try
            {
                // CreateResult for a seal answers an empty string; counting the seal afterwards
                // fails at the database.
                Assert.Equal("", new TSBPMHandlerFactory().DoActive("CreateResult", "{\"ProcessName\":\"StampSeal\",\"TaskID\":\"5\"}"));
            }
            finally
            {
                System.Web.HttpContext.Current = null;
            }
            Assert.Equal(DataSource.FailureCode, new StampManage().AddSealCount("3,3").Code);
        }

        /// <summary>
        /// Builds just enough of a web request for code that reads Session["UserID"]: an
        /// HttpContext, an attached session and the operator id 7.
        /// </summary>
        private static void LogIn()
        {
            // A bare request to the loopback address and a response writing to a StringWriter are
            // enough to construct the context.
            System.Web.HttpContext.Current = new System.Web.HttpContext(new System.Web.HttpRequest("", "http://127.0.0.1/", ""), new System.Web.HttpResponse(new System.IO.StringWriter()));
            // HttpContext.Session stays null until a session container is attached. This one is
            // in-process, has id "t" and a 20-minute timeout, and is marked as new.
            System.Web.SessionState.SessionStateUtility.AddHttpSessionStateToContext(System.Web.HttpContext.Current,
                new System.Web.SessionState.HttpSessionStateContainer("t", new System.Web.SessionState.SessionStateItemCollection(), new System.Web.HttpStaticObjectsCollection(), 20, true,
                    System.Web.HttpCookieMode.UseCookies, System.Web.SessionState.SessionStateMode.InProc, false));
            System.Web.HttpContext.Current.Session["UserID"] = 7;
        }
    }

    /// <summary>The stamp lend approval as the running site's BPMService.asmx hands it to the handler it finds by name.</summary>
    [Collection("site")]
    public class StampLendServiceTests
    {
        /// <summary>
        /// Tests in the "site" collection share that collection's fixture, and xUnit does not run
        /// them in parallel with each other.
        /// </summary>
        [Fact]
        public void BPMServiceFindsTheStampLendHandlerWhichRefusesAStartWithoutALoggedInUser()
        {
            // The json field is form-encoded and posted to CreateResult. HtmlDecode turns any
            // character references in the reply back into text before the message is searched.
            string answer = System.Net.WebUtility.HtmlDecode(SiteFixture.Request("ServerDemo/BPMService.asmx/CreateResult",
                "json=" + Uri.EscapeDataString("{\"ProcessName\":\"StampLend\",\"TaskID\":\"5\"}")));
            Assert.Contains("读取不到当前操作员信息，可能登录时间过长，请刷新后重试！", answer);
        }
    }
}
