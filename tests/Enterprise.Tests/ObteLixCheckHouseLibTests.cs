using System;
using System.Collections.Generic;
using COSystemLib.Base;
using ObteLix.CheckHouseLib;
using Xunit;
using static Enterprise.Tests.DbLog;

namespace Enterprise.Tests
{
    /// <summary>
    /// 022 ObteLixCheckHouseLib: house-check plans, templates, classes, results and their logs,
    /// summaries, prints and support companies. No SQL Server runs here: each job reaches its
    /// database call and handles the failed connection the way the code does.
    /// </summary>
    public class ObteLixCheckHouseLibTests
    {
        public ObteLixCheckHouseLibTests()
        {
            SysConfig.ConnectionString = "Data Source=127.0.0.1,1;Connect Timeout=1";
        }

        [Fact]
        public void PlanListOnFailedDatabaseIsEmpty()
        {
            int total;
            List<CCheckPlanBase> plans = new CCheckPlan().List(10, 1, " where 1=1", out total);
            Assert.Empty(plans);
            Assert.Equal(0, total);
        }

        [Fact]
        public void TemplateDetailsOnFailedDatabaseAreEmpty()
        {
            Assert.Empty(new CCheckTemplateDetail().List(5L));
        }

        [Fact]
        public void TemplateDetailDeleteReportsTheFailedConnection()
        {
            Assert.Equal(-999, new CCheckTemplateDetail().Delete(" and TemplateID=5").Code);
        }

        [Fact]
        public void ClassPageNeedsThePagingProcedure()
        {
            int total;
            // The paging procedure's second table is read without a check, so a failed call throws.
            Assert.ThrowsAny<Exception>(() => new CCheckClass().List(10, 1, "", out total));
        }

        /// <summary>
        /// A result is saved only after the house's latest result on the plan detail is read (the check-in conflict);
        /// when that read fails, neither the insert nor the update (which keep @CheckNo) runs.
        /// </summary>
        [Fact]
        public void ResultAddReadsTheHousesLatestResultFirstAndWritesNothingWhenItCannot()
        {
            int id = -1, flag = -1;
            bool added = true;
            string sql = FailedSql(() => added = new CCheckResult().Add(new CCheckResultBase { HouseID = "3", CheckPlanDetailID = "4" }, out id, out flag));
            Assert.Equal("select top 1 ID,CheckInTime from CheckHouse_CheckResult where HouseID=@HouseID and CheckPlanDetailID=@CheckPlanDetailID order by ID desc", sql);
            Assert.False(added);
            Assert.Equal(0, id);
            Assert.Equal(0, flag);
        }

        [Fact]
        public void ResultDetailAddOnFailedDatabaseGivesNoID()
        {
            CCheckResultDetailBase detail = new CCheckResultDetailBase { CheckResultID = "1", CheckClassID = "2", Result = "0", CreateUserID = "1", UpdateUserID = "1", CreateDate = DateTime.Now, UpdateDate = DateTime.Now };
            int id;
            Assert.False(new CCheckResultDetail().Add(detail, out id));
            Assert.Equal(0, id);
        }

        [Fact]
        public void ResultLogAddOnFailedDatabaseGivesNoID()
        {
            CCheckHouse_CheckResultLogBase log = new CCheckHouse_CheckResultLogBase { CheckResultID = "1", OCheckResultID = "2", OResult = "1", CreateUserID = "1" };
            int id;
            Assert.False(new CCheckHouse_CheckResultLog().Add(log, out id));
            Assert.Equal(0, id);
        }

        /// <summary>
        /// The log list joins the log table it selects from, and a house's own-or-below match stays
        /// inside the plan filter; a failed query gives an empty list.
        /// </summary>
        [Fact]
        public void ResultLogListJoinsTheLogAndKeepsThePlanFilterForAHouse()
        {
            List<CCheckHouse_CheckResultLogBase> logs = null;
            string sql = FailedSql(() => logs = new CCheckHouse_CheckResultLog().ListCheckResultLog(3, 4, 0));
            Assert.Contains("inner join CheckHouse_CheckResultLog c on c.CheckResultID = a.ID ", sql);
            Assert.Contains(" where 1=1  and (a.[HouseID]=3 or b.[AncestorID] like '%|3|%')  and a.[CheckPlanDetailID]=4 order by ID desc", sql);
            Assert.Empty(logs);
        }

        [Fact]
        public void SummaryOnFailedDatabaseHoldsOnlyTheTotalRow()
        {
            List<CCheckSummaryBase> rows = new CCheckSummary().ListSummary(3);
            CCheckSummaryBase total = Assert.Single(rows);
            Assert.Equal("-9", total.Result);
            Assert.Equal("总计", total.ResultText);
            Assert.Equal(0L, total.ICount);
        }

        [Fact]
        public void PrintRemarkIsTheFirstDetailOfTheClass()
        {
            List<CCheckResultDetailBase> details = new List<CCheckResultDetailBase>
            {
                new CCheckResultDetailBase { CheckClassID = "7", Remark = "裂缝" },
                new CCheckResultDetailBase { CheckClassID = "7", Remark = "渗水" }
            };
            Assert.Equal("裂缝", new CCheckPrint().GetRemark(details, "7"));
            Assert.Equal("", new CCheckPrint().GetRemark(details, "8"));
        }

        [Fact]
        public void SupportCompanyPageOnFailedDatabaseIsEmpty()
        {
            int total;
            Assert.Empty(new CSupprtCompany().List(10, 1, "", out total));
            Assert.Equal(0, total);
        }

        [Fact]
        public void ResultLogRefusesIdsThatAreNoNumbers()
        {
            CCheckHouse_CheckResultLogBase log = new CCheckHouse_CheckResultLogBase { CheckResultID = "1 or 1=1", OCheckResultID = "2", OResult = "1", CreateUserID = "1" };
            int id;
            Assert.False(new CCheckHouse_CheckResultLog().Add(log, out id));
        }

        [Fact]
        public void PrintListsRecordsOnlyForADetailWithProblems()
        {
            // Result 1 (no problem) gives an empty list without a query.
            Assert.Empty(new CCheckPrint().listDetailRecord(new CCheckResultDetailBase { ID = "4", Result = "1" }));
        }
    }
}
