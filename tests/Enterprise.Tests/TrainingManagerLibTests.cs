/*
 * Runs training course, lesson, class, survey and investigation calls against SQL Server at a
 * closed port. The tests pin the failure codes, empty results or SQL these calls produce.
 */
using System.Collections;
using COSystemLib;
using COSystemLib.Base;
using TrainingManagerLib.Archives;
using TrainingManagerLib.Controllers;
using TrainingManagerLib.Survey;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>028: training (course previews, lessons, classes, surveys, investigations).</summary>
    public class TrainingManagerLibTests
    {
        public TrainingManagerLibTests()
        {
            // xUnit builds the class anew for each test, so every test starts with the closed
            // address set.
            SysConfig.ConnectionString = "Data Source=127.0.0.1,1;Connect Timeout=1";
        }

        [Fact]
        public void PreviewAddressThatDoesNotAnswerIsReported()
        {
            // Port 1 does not answer, and the check reports that with -2.
            Assert.Equal(-2, CourseController.VertifyPreViewUrl("http://127.0.0.1:1/course.pdf"));
        }

        [Fact]
        public void LessonQueryReachesTheDatabaseAndGivesNoRowsWithoutOne()
        {
            Hashtable ht = new Hashtable();
            ht.Add("@Keyword", "safety");
            Assert.Equal(0, new DevlopLesson().Query(ht).Rows.Count);
        }

        [Fact]
        public void ClassScoresAreSavedThroughTheDatabase()
        {
            // Records are split by ※, fields by § and names from values by ∝. The first record's
            // Remark holds an apostrophe and the second's is empty, and both reach the database.
            ReturnCode rc = new StudyClass().SaveUserScore("ID∝5§CheckType∝1§Satisfaction∝2§Remark∝it's fine※ID∝6§CheckType∝0§Satisfaction∝1§Remark∝");
            Assert.Equal(DataSource.FailureCode, rc.Code);
            Assert.Equal(DataSource.FailureCode, new StudyClass().DelUser("5,6").Code);
        }

        [Fact]
        public void SurveyEditReachesTheDatabase()
        {
            Hashtable ht = new Hashtable();
            ht.Add("SurveyName", "Q4");
            Assert.Equal(DataSource.FailureCode, new Survey().Edit(ht, 3).Code);
        }

        [Fact]
        public void InvestigationQuestionsAreEmptyWithoutTheDatabase()
        {
            // Failed reads give an empty JSON array rather than an error.
            Assert.Equal("[]", new Invest().GetQuestionJosn(1));
            Assert.Equal("[]", new Invest().GetAnswer(1, 7));
        }

        [Fact]
        public void UserResultsAreOrderedAfterTheGivenCondition()
        {
            string sql = DbLog.FailedSql(() => new Invest().QueryUserResult(" And A.SurveyID=5"));
            // The condition is inserted as given, with its own leading And, just before the
            // ordering by newest CreateTime.
            Assert.Contains("A.SurveyID=5 Order By A.CreateTime Desc", sql);
        }
    }
}
