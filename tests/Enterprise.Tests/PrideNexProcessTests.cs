/*
 * Tests the PrideNex.Process workflow handlers against a database that refuses connections,
 * checking the codes, messages and exceptions each handler gives back when its query or procedure
 * cannot run. The constructor sets the shared connection string before each test. Handlers that
 * read the web session run inside WithSession, which builds an HttpContext with an in-process
 * session, runs the step and clears the context again. Most checks only require a non-empty
 * message, which shows that the failure was reported and not swallowed.
 */
using System;
using COSystemLib.Base;
using COSystemLib.BPMWorkFlow;
using PrideNex.Process;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>
    /// 019 PrideNexProcess: the approval processes answered to the BPM system (appointments,
    /// achievements, stamp use, small-reserve quit, charge discounts). No SQL Server runs here:
    /// each handler reaches its database call and handles the failed connection the way it does.
    /// </summary>
    public class PrideNexProcessTests
    {
        public PrideNexProcessTests()
        {
            // Loopback port 1 with a one-second timeout, so each database call fails quickly.
            SysConfig.ConnectionString = "Data Source=127.0.0.1,1;Connect Timeout=1";
        }

        [Fact]
        public void DelayDiscountRejectReachesItsProcedureAndReportsTheFailure()
        {
            // A bare request and a response writing to a StringWriter are enough for an
            // HttpContext that can carry a session.
            System.Web.HttpContext.Current = new System.Web.HttpContext(new System.Web.HttpRequest("", "http://127.0.0.1/", ""), new System.Web.HttpResponse(new System.IO.StringWriter()));
            // The session container is attached by hand because no ASP.NET pipeline runs in the
            // test.
            System.Web.SessionState.SessionStateUtility.AddHttpSessionStateToContext(System.Web.HttpContext.Current,
                new System.Web.SessionState.HttpSessionStateContainer("t", new System.Web.SessionState.SessionStateItemCollection(), new System.Web.HttpStaticObjectsCollection(), 20, true,
                    System.Web.HttpCookieMode.UseCookies, System.Web.SessionState.SessionStateMode.InProc, false));
            try
            {
                // Reject returns a message naming the failed procedure; an empty string would mean
                // nothing was reported.
                Assert.NotEqual("", new ShouldChargeDelayDiscount(5).Reject(true));
            }
            finally
            {
                // HttpContext.Current is cleared in finally so no later code in this thread sees
                // this context.
                System.Web.HttpContext.Current = null;
            }
        }

        [Fact]
        public void DelayDiscountStepReportsTheFailedProcedure()
        {
            // The step arguments match the other DoCustomBusiness calls; only a non-empty answer
            // is required.
            Assert.NotEqual("", WithSession(() => new ShouldChargeDelayDiscount(5).DoCustomBusiness("5", "2", "", "0", null, "1")));
        }

        [Fact]
        public void SmallReserveQuitApprovalAndStepReportTheFailedProcedure()
        {
            // Approved and DoCustomBusiness each run in their own new session, since WithSession
            // clears the context after every step.
            Assert.NotEqual("", WithSession(() => new SmallReserveQuitApprove(5).Approved()));
            Assert.NotEqual("", WithSession(() => new SmallReserveQuitApprove(5).DoCustomBusiness("5", "2", "", "0", null, "1")));
        }

        [Fact]
        public void AchievementStepReportsTheFailedProcedure()
        {
            // This step runs without a session.
            Assert.NotEqual("", new UserAchievements(5).DoCustomBusiness("5", "2", "", "0", null, "1"));
        }

        /// <summary>
        /// Runs one step with an HttpContext holding an empty in-process session and gives back its
        /// string result; the context is removed even if the step throws.
        /// </summary>
        private static string WithSession(Func<string> step)
        {
            System.Web.HttpContext.Current = new System.Web.HttpContext(new System.Web.HttpRequest("", "http://127.0.0.1/", ""), new System.Web.HttpResponse(new System.IO.StringWriter()));
            System.Web.SessionState.SessionStateUtility.AddHttpSessionStateToContext(System.Web.HttpContext.Current,
                new System.Web.SessionState.HttpSessionStateContainer("t", new System.Web.SessionState.SessionStateItemCollection(), new System.Web.HttpStaticObjectsCollection(), 20, true,
                    System.Web.HttpCookieMode.UseCookies, System.Web.SessionState.SessionStateMode.InProc, false));
            try
            {
                return step();
            }
            finally
            {
                System.Web.HttpContext.Current = null;
            }
        }

        [Fact]
        public void AppointmentOfAnUserThatCannotBeReadIsRefused()
        {
            // The user ID is given and the account is empty; the query for the user fails, so the
            // answer is the refusal code -100 with the ID in brackets in the message.
            ReturnCode rc = new UserAppoint().CheckUserIsExists("12", "");
            Assert.Equal(-100, rc.Code);
            Assert.Equal("UserID[12]员工不存在，请重新选择！", rc.Summary);
        }

        [Fact]
        public void AppointmentWithoutUserOrAccountIsRefusedBeforeAnyQuery()
        {
            // With both ID and account empty, the message has no bracketed ID, which matches
            // refusing before any query is run.
            ReturnCode rc = new UserAppoint().CheckUserIsExists("", "");
            Assert.Equal(-100, rc.Code);
            Assert.Equal("员工不存在，请重新选择！", rc.Summary);
        }

        [Fact]
        public void AppointmentApprovalReportsTheFailedBusinessProcedure()
        {
            string code = "", message = "";
            // The step data comes as JSON with taskid and stepid; results come back only through
            // the ref parameters.
            new UserAppoint().Approved("{\"taskid\":5,\"stepid\":\"2\"}", ref code, ref message);
            // "-999" is the code the approval gives when its business procedure fails.
            Assert.Equal("-999", code);
            Assert.NotEqual("", message);
        }

        [Fact]
        public void AchievementOfAnUserThatCannotBeReadIsRefused()
        {
            // Unlike the appointment check, the achievement check throws, with the same message
            // text.
            Exception ex = Assert.ThrowsAny<Exception>(() => new UserAchievements(5).CheckUserIsExists("12"));
            Assert.Equal("UserID[12]员工不存在，请重新选择！", ex.Message);
        }

        [Fact]
        public void StampApplyDetailsWithoutBPMConnectionAreEmpty()
        {
            // With no BPM connection the detail query gives an empty table, not null and not an
            // exception.
            Assert.Equal(0, new StampUserApply(5).GetUserdDetail().Rows.Count);
        }

        [Fact]
        public void SmallReserveQuitDeleteIsStoppedWhenTheCheckFails()
        {
            // The failed check surfaces as NSBPMException, which stops the delete.
            Assert.Throws<NSBPMException>(() => new SmallReserveQuitApprove(5).BeforeDelete(true));
        }

        [Fact]
        public void SmallReserveQuitFirstSubmitAlwaysPasses()
        {
            // The first submit gives code 100 and "ok" even though nothing can be read from the
            // database.
            ReturnCode rc = new SmallReserveQuitApprove(5).FirstSubmitValidate();
            Assert.Equal(100, rc.Code);
            Assert.Equal("ok", rc.Summary);
        }

        [Fact]
        public void ChargeDiscountStepReportsTheFailedLookupToTheWorkflow()
        {
            // The discount row cannot be read, so nothing is posted to V10 and the message names the query.
            string answer = new ShouldChargeDiscountV10(5).DoCustomBusiness("5", "", "", "0", null, "0");
            // The answer starts with a fixed prefix followed by the SQL that failed, so the query
            // can be read from the workflow message.
            Assert.StartsWith("TaskID查询失败SELECT RefTaskID,IsPass FROM Wygl_BPM_ShouldChargeDiscount", answer);
        }

        [Fact]
        public void MaterialApplyBuyRejectReportsTheFailedUpdateOfTheBill()
        {
            // Budget and agile cost control read as off; the release is only logged, and the bill update fails.
            Assert.NotEqual("", new MaterialApplyBuyBill(5).Reject(true));
        }
    }
}
