/*
 * Runs jobs of the service library against a SQL Server address that cannot be reached and checks
 * how each one reports the failure. The possible outcomes are a failure ReturnCode, an out id left
 * at zero, empty tables or collections, a thrown exception, or the SQL text captured by
 * DbLog.FailedSql. The constructor sets the static SysConfig.ConnectionString before each test,
 * because xUnit builds a new instance of the class per test. Binding a drop-down with no flows
 * read and mapping a style catalog to its flow title are checked by their results.
 */
using System;
using System.Web.UI.WebControls;
using COSystemLib;
using COSystemLib.Base;
using ServiceLib;
using ServiceLib.CallCenter;
using ServiceLib.Entity;
using ServiceLib.MessageGroupSend;
using ServiceLib.MessageTemplate;
using ServiceLib.RepairManagement;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>005_ServiceLib: its jobs against a database that cannot be reached.</summary>
    public class ServiceLibTests
    {
        public ServiceLibTests()
        {
            // Port 1 on the local machine with a one-second timeout, so each connection is
            // expected to fail quickly.
            SysConfig.ConnectionString = "Data Source=127.0.0.1,1;Connect Timeout=1";
        }

        [Fact]
        public void ServiceMessageAdd_FailedConnection_SaysTheCopyIsIncomplete()
        {
            // Even with a bill id and a copy user set, the failed call comes back with the summary
            // saying the bill or copy user is empty.
            ReturnCode rc = new Service().ServiceMessageAdd(new ServiceMessage { ServicesID = 5, MessageUserId = "7", Reason = "copy" });

            Assert.Equal(DataSource.FailureCode, rc.Code);
            Assert.Equal("单据或抄送人为空", rc.Summary);
        }

        [Fact]
        public void ServiceContentInsert_FailedConnection_GivesFailureAndNoID()
        {
            // The out id must still be assigned on failure, and it stays 0 because no row was
            // inserted.
            long id;
            ReturnCode rc = new ServiceContent().Insert(new ServiceContentEntity { HouseID = "1", StyleID = "W", Content = "leak" }, out id);

            Assert.Equal(DataSource.FailureCode, rc.Code);
            Assert.Equal(0, id);
        }

        [Fact]
        public void ServiceCustomerQuery_FailedConnection_ThrowsOnTheMissingCountTable()
        {
            int total;
            // With the query failing, the table the total is read from is never produced, so
            // IndexOutOfRangeException escapes instead of a failure code.
            Assert.Throws<IndexOutOfRangeException>(() => new ServiceLib.ServiceCustomer().GetByQuery(10, 1, 0, 0, "", "", "", out total));
        }

        [Fact]
        public void ReminderInsert_FailedConnection_GivesFailure()
        {
            ReturnCode rc = new ServiceRemindUsers().Insert(new ServiceRemindUsersEntity { RemindID = 1, RemindTargetType = 4, RemindTargetID = 2, CreateDateTime = DateTime.Now });

            Assert.Equal(DataSource.FailureCode, rc.Code);
            // GetEntity for the same remind id gives an empty collection, not null.
            Assert.Empty(new ServiceRemindUsers().GetEntity(1));
        }

        [Fact]
        public void FollowSave_FailedConnection_KeepsTheFollowUnsaved()
        {
            FollowAndFeedback e = new FollowAndFeedback { BusinessID = 3, ProcessInfo = "called the owner" };

            // Save takes the follow by ref, and a failed save must leave e.ID at its default 0.
            ReturnCode rc = new Follow().Save(ref e);

            Assert.Equal(DataSource.FailureCode, rc.Code);
            Assert.Equal(0, e.ID);
        }

        [Fact]
        public void FollowFeedBack_OfAnExistingFollow_WritesTheSupplierCompany()
        {
            FollowAndFeedback e = new FollowAndFeedback { ID = 4, FeedBackContent = "fixed", PurveyCompanyID = 9 };

            // An entity with ID 4 is treated as existing, so FollowFeedBack builds an update, and
            // the captured SQL must set PurveyCompanyID.
            string sql = DbLog.FailedSql(() => new Follow().FollowFeedBack(ref e));

            Assert.Contains("PurveyCompanyID=@PurveyCompanyID", sql);
        }

        [Fact]
        public void RepairTaxRateInsert_FailedConnection_GivesFailureAndNoID()
        {
            long id;
            // The id stays 0 because the insert never ran.
            ReturnCode rc = new RepairTaxRate().Insert(new RepairTaxRateEntity { PrecinctID = 1, TaxRate = 0.06m }, out id);

            Assert.Equal(DataSource.FailureCode, rc.Code);
            Assert.Equal(0, id);
        }

        [Fact]
        public void MessageTemplates_FailedConnection_GiveNoRows()
        {
            // Both queries answer an empty table with zero rows, not null, when the database
            // fails; Query takes a raw SQL fragment that begins with "and".
            Assert.Equal(0, new MessageHelp().GetTemplates("1").Rows.Count);
            Assert.Equal(0, new TemplateList().Query(" and a.ID=1").Rows.Count);
        }

        [Fact]
        public void GroupSendSave_FailedConnection_GivesTheConnectionMessage()
        {
            // An empty MessageEntity is enough to reach the connection, and the summary then
            // carries the connection message.
            ReturnCode rc = new MessageNew().Save(new MessageEntity());

            Assert.Equal(DataSource.FailureCode, rc.Code);
            Assert.False(string.IsNullOrEmpty(rc.Summary));
        }

        [Fact]
        public void CallStart_FailedConnection_GivesNoLog()
        {
            // Start answers 0 when no call log row could be written.
            Assert.Equal(0, new CallInOut().Start("1", "agent", "13800000000", "2026-01-01 10:00:00", "sheet", 0, "", "13800000000"));
        }

        [Fact]
        public void CallRecordAdd_FailedConnection_GivesFailureAndNoID()
        {
            // Record.Add takes its fields as a Hashtable keyed by names such as Title and
            // CallerNum.
            System.Collections.Hashtable ht = new System.Collections.Hashtable();
            ht.Add("Title", "no water");
            ht.Add("CallerNum", "13800000000");
            long id;

            ReturnCode rc = new ServiceLib.CallCenter.Record().Add(ht, out id);

            Assert.Equal(DataSource.FailureCode, rc.Code);
            Assert.Equal(0, id);
        }

        [Fact]
        public void BindWorkFlow_NoFlows_LeavesOnlyThePleaseChooseItemSelected()
        {
            DropDownList ddl = new DropDownList();

            // With no flows read, the list holds only the please-choose item, value "0", which
            // stays selected.
            new Service().BindWorkFlow(ddl, "W", "1", "");

            Assert.Single(ddl.Items);
            Assert.Equal("0", ddl.SelectedValue);
        }

        [Fact]
        public void PayServiceTypes_LeaveOutTypesThatHaveChildTypes()
        {
            // The captured SQL must compare b.FatherID with a.ServiceTypeID, the condition that
            // leaves out types that have children.
            string sql = DbLog.FailedSql(() => new Service().GetPayServiceTypeWList());

            Assert.Contains("where b.FatherID=a.ServiceTypeID", sql);
        }

        [Fact]
        public void InsertMonth_FailedConnection_Throws()
        {
            System.Collections.Hashtable ht = new System.Collections.Hashtable();
            ht.Add("@BeginDate", "2026-01-01");

            // Both overloads, the Hashtable one with @-prefixed keys and the one with separate
            // arguments, must throw exactly System.Exception, since Assert.Throws rejects
            // subclasses.
            Assert.Throws<Exception>(() => new Service().InsertMonth(ht));
            Assert.Throws<Exception>(() => new Service().InsertMonth("2026-01-01", "2026-01-31", "1", "1", "W", 1, "", "", "", ""));
        }

        /// <summary>
        /// Lowercase "w", the digit "8" and uppercase "K" each map to their flow title, and an
        /// unknown "X" gives the empty string.
        /// </summary>
        [Theory]
        [InlineData("w", "维修")]
        [InlineData("8", "投诉")]
        [InlineData("K", "咨询")]
        [InlineData("X", "")]
        public void FlowTitle_ByStyleCatalog(string styleCatalog, string title)
        {
            Assert.Equal(title, Service.getflowTitle(styleCatalog));
        }
    }
}
