/*
 * Exercises the ObteLix project models, DAOs and services against a database address that cannot
 * answer, so each call's failure path is what gets checked. DbLog.FailedSql captures the SQL text
 * that a failed call tried to run, which lets tests check the built query without a server. Pure
 * parsing helpers are fed hand-built DataTables or strings instead. Two pieces of shared state
 * matter: the static connection string, which the constructor sets, and HttpContext.Current, which
 * the last test sets and then clears.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using COSystemLib.Base;
using COSystemLib.Tools;
using ObteLix.Project.Common;
using ObteLix.Project.Dao;
using ObteLix.Project.Model;
using ObteLix.Project.Service;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>
    /// 009 ObteLixProject: the project models, DAOs and services (project plans and their common
    /// helpers). No SQL Server runs here: a job that needs it reaches its database call and
    /// handles the failed connection the way the code does.
    /// </summary>
    public class ObteLixProjectTests
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so each test starts with the unreachable
        /// connection string in place.
        /// </summary>
        public ObteLixProjectTests()
        {
            // Port 1 on the loopback address with a one-second timeout makes every connection
            // attempt fail fast instead of hanging.
            SysConfig.ConnectionString = "Data Source=127.0.0.1,1;Connect Timeout=1";
        }

        [Fact]
        public void ProjectInfoIsNotFoundForANonPositiveIdOrAFailedQuery()
        {
            // An id of 0 gives null, as the test name says for a non-positive id.
            Assert.Null(new ObteLix.Project.Service.ProjectInfoService().Get(0));
            // A positive id does reach the query, and the failed connection also gives null.
            Assert.Null(new ObteLix.Project.Service.ProjectInfoService().Get(12));
        }

        [Fact]
        public void ContractsToReportOfAllSubCompaniesNameNoSubCompany()
        {
            // An empty sub-company argument builds SQL for every sub-company, so neither the
            // filter clause nor its parameter may appear.
            string sql = DbLog.FailedSql(() => new ProjectInfoDao().QueryCanReportProjectContract(""));
            Assert.Contains("c.IsSupplyContract =1", sql);
            Assert.DoesNotContain("@SubCompanyID", sql);
            // Passing "12" adds the sub-company filter with its parameter.
            Assert.Contains("AND f.SubCompanyID=@SubCompanyID", DbLog.FailedSql(() => new ProjectInfoDao().QueryCanReportProjectContract("12")));
        }

        [Fact]
        public void PlanMaxVersionOnFailedDatabaseIsZero()
        {
            // With no database answer the highest version is reported as 0.
            Assert.Equal(0, new ProjectPlan().QueryMaxVersionID(12));
        }

        [Fact]
        public void PlanSummaryDetailSelectsCompletedProjectsByTheirOwnState()
        {
            // State 4 is passed, but the SQL carries clauses for both state 3 and state 4, and
            // @State picks between them when the query runs.
            string sql = DbLog.FailedSql(() => new ProjectPlan().GetProjectPlanSummaryDetailList("0", "", 4));
            Assert.Contains("(@State=3 and wi.StartDate is not null and wi.PercentageComplete<100", sql);
            Assert.Contains("(@State=4 and wi.StartDate is not null and wi.PercentageComplete=100", sql);
        }

        [Fact]
        public void WorkItemVersionCompareOnFailedDatabaseIsEmpty()
        {
            // The comparison of versions 1 and 2 yields an empty list when the query fails.
            Assert.Empty(new ProjectPlanWorkItem().GetWorkItemVersionCompare(1, 2));
        }

        [Fact]
        public void TargetSaveReportsTheFailedConnection()
        {
            ProjectTargetEntity target = new ProjectTargetEntity { BusinessType = 1, DepartmentID = 3, TargetYear = 2026 };
            // The save fails on the connection and returns code -999.
            ReturnCode rc = new ProjectTargetService().Save(target);
            Assert.Equal(-999, rc.Code);
            // The entity's ID keeps its default of 0, since no row was stored.
            Assert.Equal(0L, target.ID);
        }

        [Fact]
        public void TargetDeleteReachesTheDatabase()
        {
            // Delete also goes to the database and returns the same -999 code.
            Assert.Equal(-999, new ProjectTargetService().Delete(8).Code);
        }

        [Fact]
        public void MenuTreeHangsEachMenuUnderItsFather()
        {
            DataTable dt = new DataTable();
            foreach (string c in new[] { "MenuID", "MenuName", "Layer", "URL", "FatherMenuID", "MenuRight" })
            {
                dt.Columns.Add(c);
            }
            // Rows at layer 3 whose father is 201005 become the roots, taken in table order.
            dt.Rows.Add("201005001", "项目", "3", "", "201005", "1000");
            // This layer-4 row names 201005001 as its father, so it becomes the only leaf of the
            // first root.
            dt.Rows.Add("201005001001", "计划", "4", "plan.aspx", "201005001", "1100");
            dt.Rows.Add("201005002", "合同", "3", "", "201005", "1010");
            // The 3 marks the layer whose rows are returned as roots; the second root gets no
            // leaves.
            List<ProjectMenu> roots = ProjectMenu.ParseTree(dt, 3).ToList();
            Assert.Equal(2, roots.Count);
            ProjectMenu plan = Assert.Single(roots[0].Leaf);
            Assert.Equal("plan.aspx", plan.Url);
            // MenuRight is read as a binary number padded to four places: "1100" gives 12.
            Assert.Equal((ProjectRole)12, plan.Role);
            Assert.Empty(roots[1].Leaf);
        }

        [Fact]
        public void VersionCompareMarksAddedRemovedChangedAndUnchangedItems()
        {
            DataTable dt = new DataTable();
            foreach (string c in new[] { "ProjectPlanID1", "ProjectPlanID2", "Guid1", "Guid2", "ParentGuid1", "ParentGuid2", "Name1", "Name2", "LayerID1", "LayerID2", "PreStartDate1", "PreStartDate2", "PreFinishDate1", "PreFinishDate2", "PreDuration1", "PreDuration2" })
            {
                dt.Columns.Add(c, typeof(object));
            }
            // Only the side-2 columns are filled, so the item exists only in the newer plan and is
            // expected as Add, keyed by its side-2 Guid "n".
            dt.Rows.Add(DBNull.Value, 2, DBNull.Value, "n", DBNull.Value, "-1", DBNull.Value, "新", DBNull.Value, 1, DBNull.Value, new DateTime(2026, 1, 1), DBNull.Value, new DateTime(2026, 1, 5), DBNull.Value, 5);
            // Only side-1 columns are filled, so the item is expected as Remove.
            dt.Rows.Add(1, DBNull.Value, "o", DBNull.Value, "-1", DBNull.Value, "旧", DBNull.Value, 1, DBNull.Value, new DateTime(2026, 1, 1), DBNull.Value, new DateTime(2026, 1, 3), DBNull.Value, 3, DBNull.Value);
            // The start dates differ (Jan 1 against Jan 2) and so do the durations (9 against 8),
            // so Modify is expected, and StartDate2 holds the second side's date.
            dt.Rows.Add(1, 2, "m", "m", "-1", "-1", "基础", "基础", 1, 1, new DateTime(2026, 1, 1), new DateTime(2026, 1, 2), new DateTime(2026, 1, 9), new DateTime(2026, 1, 9), 9, 8);
            // Only the name differs while the dates and durations match, and the test still
            // expects NoChange, so a rename alone is not counted as a change.
            dt.Rows.Add(1, 2, "s", "s", "-1", "-1", "主体", "主体改名", 1, 1, new DateTime(2026, 2, 1), new DateTime(2026, 2, 1), new DateTime(2026, 2, 9), new DateTime(2026, 2, 9), 9, 9);
            List<TreeNode> nodes = WorkItemVersionEntity.Parse(dt);
            Assert.Equal(Enums.VersionChangeType.Add, ((WorkItemVersionEntity)nodes[0]).ChangeType);
            Assert.Equal("n", nodes[0].ID);
            Assert.Equal(Enums.VersionChangeType.Remove, ((WorkItemVersionEntity)nodes[1]).ChangeType);
            Assert.Equal(Enums.VersionChangeType.Modify, ((WorkItemVersionEntity)nodes[2]).ChangeType);
            Assert.Equal(new DateTime(2026, 1, 2), ((WorkItemVersionEntity)nodes[2]).StartDate2);
            Assert.Equal(Enums.VersionChangeType.NoChange, ((WorkItemVersionEntity)nodes[3]).ChangeType);
        }

        [Fact]
        public void RevisitRecordIsLoadedWithItsStoredType()
        {
            DataTable dt = new DataTable();
            foreach (string c in new[] { "ID", "ProjectID", "CompanyID", "GradeClean", "GradeCooperate", "GradeEffective", "GradeTimely", "RevisitType", "Remark", "GradeTotal", "CreateDateTime", "CreateUserID", "UpdateDateTime", "UpdateUserID", "VisitDate", "VisitUser" })
            {
                dt.Columns.Add(c);
            }
            dt.Rows.Add("7", "3", "5", "4", "4", "4", "4", "1", "", "16", "2026-01-05", "1", "2026-01-05", "1", "2026-01-05", "王工");
            // RevisitType arrives as the string "1" and must be read into the model as the integer
            // 1.
            Assert.Equal(1, new ProjectRevisitCompanyDao().DataRowToModel(dt.Rows[0]).RevisitType);
        }

        [Fact]
        public void ConditionStringBecomesATableOfDecodedValues()
        {
            // Pairs are split on '§' and then on '='; the empty segment and the pair with an empty
            // key are dropped, which leaves three entries.
            Hashtable ht = Project.StringToHashTable("HID=3§Name=%E6%B5%8B%E8%AF%95§§=x§Memo=a=b", '§', '=', true);
            Assert.Equal(3, ht.Count);
            Assert.Equal("3", ht["HID"]);
            // The percent-encoded value is URL-decoded to its characters.
            Assert.Equal("测试", ht["Name"]);
            // For "Memo=a=b" only the text between the first and second '=' is kept.
            Assert.Equal("a", ht["Memo"]);
        }

        [Fact]
        public void MaterialPlanHistoryIsEmptyWhenTheQueryFails()
        {
            Assert.Empty(new MaterialPlan().GetHistoryMaterialPlanDetail(12, 5));
        }

        [Fact]
        public void MaterialPlanFlowPostStoresNothingWithoutThePlanRow()
        {
            // Posting without the plan row returns an empty string.
            Assert.Equal("", new MaterialPlanFlow().DoCustomBusiness("5", "1", "Post", "0", null, "0"));
        }

        [Fact]
        public void ContractReviewUndoReportsTheFailedProcedure()
        {
            // The flow calls are given a current HTTP context with an empty in-process session
            // container attached.
            System.Web.HttpContext.Current = new System.Web.HttpContext(new System.Web.HttpRequest("", "http://127.0.0.1/", ""), new System.Web.HttpResponse(new System.IO.StringWriter()));
            System.Web.SessionState.SessionStateUtility.AddHttpSessionStateToContext(System.Web.HttpContext.Current,
                new System.Web.SessionState.HttpSessionStateContainer("t", new System.Web.SessionState.SessionStateItemCollection(), new System.Web.HttpStaticObjectsCollection(), 20, true,
                    System.Web.HttpCookieMode.UseCookies, System.Web.SessionState.SessionStateMode.InProc, false));
            try
            {
                // Each of the three calls must return a non-empty message when its procedure
                // fails.
                Assert.NotEqual("", new ProjectContractReviewFlow(5).TaskDelete(true));
                Assert.NotEqual("", new ProjectContractReviewFlow(5).Reject(true));
                Assert.NotEqual("", new ProjectContractReviewFlow(5).RecedeRestart(true));
            }
            finally
            {
                // Clearing the context in finally means it does not outlive this test, even if an
                // assertion fails.
                System.Web.HttpContext.Current = null;
            }
        }
    }
}
