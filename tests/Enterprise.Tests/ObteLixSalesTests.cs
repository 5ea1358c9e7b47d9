/*
 * Runs the sales services against an unreachable database inside a simulated web request, and
 * asserts on the code, empty table, exception or SQL each job gives when its query fails. The
 * constructor sets the connection string, builds an HttpContext with an in-process session holding
 * UserID 7 as a long, and makes it the current context. Dispose clears that context after each
 * test so the request does not carry over into other test classes. Many calls take condition
 * strings of key=value pairs joined by §.
 */
using System;
using System.Data;
using System.IO;
using System.Web;
using System.Web.SessionState;
using COSystemLib.Base;
using ObteLix.Sales.Biweekly;
using ObteLix.Sales.Brokerage;
using COSystemLib.BPMWorkFlow;
using ObteLix.Sales.ManagerSum;
using ObteLix.Sales.Market;
using ObteLix.Sales.Middleman;
using ObteLix.Sales.Sales;
using ObteLix.Sales.SalesGroup;
using ObteLix.Sales.SalesMap;
using ObteLix.Sales.SalesProcess.SalesPlan.Model;
using ObteLix.Sales.SalesProcess.SalesPlan.Service;
using Obtelix.Sales;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>
    /// 003 ObteLixSales: the sales process (contract, payment plans, sales plans), the sales map,
    /// sales groups, middlemen and brokerage, biweekly and manager summaries and the interfaces to
    /// outside sales systems. No SQL Server runs here: each job reaches its database call and
    /// handles the failed connection the way the code does.
    /// </summary>
    public class ObteLixSalesTests : IDisposable
    {
        public ObteLixSalesTests()
        {
            SysConfig.ConnectionString = "Data Source=127.0.0.1,1;Connect Timeout=1";
            HttpContext context = new HttpContext(new HttpRequest("", "http://127.0.0.1/", ""), new HttpResponse(new StringWriter()));
            // An in-process session container with a 20-minute timeout and cookie mode;
            // AddHttpSessionStateToContext attaches it so that context.Session can be used.
            HttpSessionStateContainer session = new HttpSessionStateContainer("test", new SessionStateItemCollection(), new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false);
            SessionStateUtility.AddHttpSessionStateToContext(context, session);
            // The session user is the long 7, the same user ID that several calls below pass
            // explicitly.
            context.Session["UserID"] = 7L;
            HttpContext.Current = context;
        }

        public void Dispose()
        {
            // HttpContext.Current is static, so leaving it set would carry this request into later
            // tests.
            HttpContext.Current = null;
        }

        [Fact]
        public void SalesPlanOfAWeekNeedsTheDatabase()
        {
            // The plan list reads the first table of its query without a check, so a failed query stops the lookup.
            Assert.ThrowsAny<Exception>(() => new PlanService().Get("7", "3", new DateTime(2026, 12, 9), PlanType.Week, true));
        }

        [Fact]
        public void SalesPlanRefusesADayPlanType()
        {
            // Unlike the week case, Day is refused with an ArgumentException from the argument
            // check rather than with a failure from the query.
            Assert.Throws<ArgumentException>(() => new PlanService().Get("7", "3", new DateTime(2026, 12, 9), PlanType.Day, true));
        }

        [Fact]
        public void ContractRegisterAddReportsTheFailedConnection()
        {
            // The condition string is parsed before the insert, and the failed insert returns
            // -999.
            Assert.Equal(-999, new ContractRegister().ContractRegisterAdd("HouseID=5§Remark=x").Code);
        }

        [Fact]
        public void PaymentPlanAddReportsTheFailedConnection()
        {
            // Only a negative code is asserted here, not a specific value.
            Assert.True(new FundPlan().FundPlanAdd("Title=2026§Remark=x").Code < 0);
        }

        [Fact]
        public void SalesMapCitiesOnFailedDatabaseAreEmpty()
        {
            // The city lookup returns an empty table rather than null when its query fails.
            Assert.Equal(0, new SalesHouseDao().GetProjectCity().Rows.Count);
        }

        [Fact]
        public void SalesGroupCarContractNeedsTheNameCheck()
        {
            // The duplicate-name check reads the first row of a count without a check, so a failed
            // query stops the add.
            Assert.ThrowsAny<Exception>(() => new SalesCarContract().Add(3, "车位协议", "", "", 10, "", "0", 7));
        }

        [Fact]
        public void MiddlemanRecommendThatCannotBeReadIsNotDeleted()
        {
            // The recommendation cannot be read, so the check refuses with -1 and a message
            // instead of allowing the delete.
            ReturnCode rc = new SalesWatchRecommend().BeforeDeleteVerify(11, 7);
            Assert.Equal(-1, rc.Code);
            Assert.Equal("对应的数据不存在,请联系管理员", rc.Summary);
        }

        [Fact]
        public void BrokerageRatioAddReportsTheFailedConnection()
        {
            Assert.True(new Commission().CommissionRatioAdd("Title=一月§MonthValue=2026-01§Remark=x").Code < 0);
        }

        [Fact]
        public void BiweeklySumInsertOnFailedDatabaseGivesNoID()
        {
            long id;
            ProjectSalesBiweeklySumEntity sum = new ProjectSalesBiweeklySumEntity { Title = "双周", StatMonth = new DateTime(2026, 12, 1), StatDateBegin = new DateTime(2026, 12, 1), StatDateEnd = new DateTime(2026, 12, 14), CreateDate = DateTime.Now, UpdateDate = DateTime.Now };
            // Insert reports -999 and leaves the out id at 0.
            Assert.Equal(-999, new ProjectSalesBiweeklySum().Insert(sum, out id).Code);
            Assert.Equal(0L, id);
        }

        [Fact]
        public void ManagerSummaryCompanyCheckOnFailedDatabaseIsFalse()
        {
            // A lookup that fails counts as false.
            Assert.False(new ManagerMonthSum().IsLorveLia("12"));
        }

        [Fact]
        public void OutsideSalesSystemPushIsSkippedWhenSwitchedOff()
        {
            // The switch (System_ParamValue 250598/1) cannot be read, so it is not "1" and nothing is sent.
            Assert.Equal("", new ZJYInterface().CustomerStateInderface());
        }

        [Fact]
        public void MarketEfficiencyReportDeleteIsStoppedWhenTheCheckFails()
        {
            // BeforeDelete with true runs the check, which cannot read its data and throws the
            // workflow exception that stops the delete.
            Assert.Throws<NSBPMException>(() => new MarketEfficiency(5).BeforeDelete(true));
        }

        [Fact]
        public void MarketEfficiencyReportApprovalThatFailsIsReportedToTheWorkflow()
        {
            // Both calls return their failure as non-empty text; the test asserts only that
            // something is reported, not its wording.
            Assert.NotEqual("", new MarketEfficiency(5).Approved());
            Assert.NotEqual("", new MarketEfficiency(5).DoCustomBusiness("5", "2", "", "0", null, "1"));
        }

        [Fact]
        public void ReservationsAndSmallReservationsComeBackEmptyWhenTheSearchFails()
        {
            // Both searches return an empty table, not null, when the query fails.
            Assert.Equal(0, new Reserve().ReserveSearch("HouseName=A§CustomerName=B").Rows.Count);
            Assert.Equal(0, new SmallReserve().SmallReserveSearch("HouseName=A").Rows.Count);
        }

        [Fact]
        public void AreaSupplementAndChangeSearchesWithNoFiltersReachTheDatabase()
        {
            // An empty condition string and one ending in a trailing § both still reach the query.
            Assert.Equal(0, new AreaSupplement().AreaSupplementSearch("").Rows.Count);
            Assert.Equal(0, new ObteLix.Sales.Sales.Change().ChangeSearch("CustomerName=A§").Rows.Count);
        }

        [Fact]
        public void AChangeWithNoCheckDateReadsItsChangeDateAsEmpty()
        {
            // isnull on the datetime itself would turn '' into 1900-01-01; the text is made first.
            string sql = DbLog.FailedSql(() => new ObteLix.Sales.Sales.Change().GetChangeInfo("5"));
            Assert.Contains("isnull(convert(varchar(10),b1.ChangeCheckDate,120),'')", sql);
            Assert.Contains("isnull(convert(varchar(10),b2.ChangeCheckDate,120),'')", sql);
        }

        [Fact]
        public void AReservationTheDatabaseCannotTakeIsReportedAsACode()
        {
            // The decimal area and the price are parsed from the condition string, and the failed
            // insert comes back as a negative code.
            ReturnCode rc = new Reserve().ReserveAdd("HouseID=1§SalesArea=90.5§HousePrice=1000");
            Assert.True(rc.Code < 0);
        }

        [Fact]
        public void CustomerInventoryParamsAnswerAnEmptyTableWhenTheQueryReturnsNothing()
        {
            // The answer is code 1 with an empty DataTable as its result, so an empty query result
            // counts as success rather than as an error.
            ObteLix.Sales.SalesProcess.ReturnMsg msg = new ObteLix.Sales.SalesProcess.SalesCustomerInventory().GetParamsValueByTypeID("1");
            Assert.Equal(1, msg.Code);
            Assert.Equal(0, ((DataTable)msg.Result).Rows.Count);
        }

        [Fact]
        public void ARelatedCustomerThatCannotBeStoredIsReportedAsMinus999()
        {
            // -999 is the failed-connection code that the other stores in these tests also return.
            ReturnCode rc = new ObteLix.Sales.SalesProcess.SalesClueRelationCustomer().AddRelationCustomer("ClueID=5§CustomerName=王小五§MobilePhone=13800000000§RelationType=2");
            Assert.Equal(-999, rc.Code);
        }

        [Fact]
        public void ClueSourceSummaryIsEmptyWhenTheProcedureFails()
        {
            // The query parameters are set as properties; when the summary procedure fails, the
            // result is an empty table.
            ObteLix.Sales.SalesProcess.AnalysisQuery query = new ObteLix.Sales.SalesProcess.AnalysisQuery { UserID = 7, PrecinctID = 3, ContractState = 1, BeginDate = "2026-01-01", EndDate = "2026-01-31" };
            Assert.Equal(0, new ObteLix.Sales.SalesProcess.SalesCustomerClue().SummaryInformedWay(query).Rows.Count);
        }

        [Fact]
        public void TrackOperateRightIsDeniedWhenTheRightsCannotBeRead()
        {
            // Rights that cannot be read deny the operation: the call returns false rather than
            // throwing.
            Assert.False(new ObteLix.Sales.SalesProcess.SalesCustomerTrack().JudgeUserOperateRight("250513", "客户跟踪", "删除", 7));
        }

        [Fact]
        public void IcbcContractWithoutACompanyNumberIsRefusedBeforeSending()
        {
            string server;
            // Only cno is set and the company number is empty, so the call stops before anything
            // is sent.
            ObteLix.Sales.EContractResultModel result = new ObteLix.Sales.ICBCInterface().PostEcontract(new ObteLix.Sales.EContractModel { cno = "HT-1" }, true, out server);
            Assert.Equal("公司编号不能为空，可以在系统参数进行配置", result.ObtelixError);
            // server comes back empty because no request was made.
            Assert.Equal("", server);
        }
    }
}
