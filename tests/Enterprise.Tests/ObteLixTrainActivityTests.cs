/*
 * Exercises the training-activity DAOs with SQL Server unreachable. Inserts and the enrolment
 * delete all report COSystemLib.DataSource.FailureCode and leave the out ID at 0. Single-entity
 * reads give null and list reads give empty lists. The department display name is checked on the
 * entity alone.
 */
using COSystemLib.Base;
using ObteLix.TrainActivity;
using ObteLix.TrainActivity.DAO;
using ObteLix.TrainActivity.Entity;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>011: training activities (activities, sites, classes, daily records, students, enrolment, joining, attendance, change logs).</summary>
    public class ObteLixTrainActivityTests
    {
        public ObteLixTrainActivityTests()
        {
            // Set again before each test, because xUnit makes a new instance for each one.
            SysConfig.ConnectionString = "Data Source=127.0.0.1,1;Connect Timeout=1";
        }

        [Fact]
        public void NewSiteReachesItsInsertAndReportsTheFailedConnection()
        {
            long id;
            ReturnCode rc = new ActivitySite().Insert(new ActivitySiteEntity { SiteName = "Hall A", SiteCode = "A1" }, out id);
            Assert.Equal(COSystemLib.DataSource.FailureCode, rc.Code);
            // The out ID is only filled from a successful insert, so it stays 0 here.
            Assert.Equal(0, id);
        }

        [Fact]
        public void EnrolmentReachesItsInsertAndItsDeleteProcedure()
        {
            long id;
            ReturnCode rc = new EnrollMember().Insert(new EnrollMemberEntity { MemberName = "Li Lei", PhoneNumber = "13800000000" }, out id);
            Assert.Equal(COSystemLib.DataSource.FailureCode, rc.Code);
            // Delete fails with the same code as Insert, so both reach the database the same way.
            Assert.Equal(COSystemLib.DataSource.FailureCode, new EnrollMember().Delete(5, 1, 1).Code);
        }

        [Fact]
        public void ActivitiesClassesStudentsAttendanceAndLogsReadNothingWithoutTheDatabase()
        {
            // A single entity read gives null, while every list query below gives an empty list.
            Assert.Null(new ActivityInfo().GetEntity(1));
            Assert.Empty(new ActivityClass().QueryBySite(1, 1));
            Assert.Empty(new Student().QueryBySite(1, 1));
            Assert.Empty(new StudentAttendance().GetListByDailyID(1, 1));
            Assert.Empty(new StudentChangeLog().QueryByStudent(1));
            Assert.Empty(new JoinMember().QueryByEnrollMember(1));
        }

        [Fact]
        public void DisplayNamesShowTheUnitBelowTheGroup()
        {
            // The first "->" segment is dropped and the rest is kept: "Group->North Co->Sales"
            // becomes "North Co->Sales".
            Assert.Equal("North Co->Sales", new ActivityDailyEntity { DepartmentName = "Group->North Co->Sales" }.DepartmentDisplayName);
        }
    }
}
