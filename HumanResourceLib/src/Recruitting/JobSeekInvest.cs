using System.Data;
using COSystemLib;
using COSystemLib.Base;

namespace HumanResourceLib.Recruitting
{
    /// <summary>
    /// The surveys (CRM_InvestPlan, its items, question groups, questions and answers) a job seeker is to answer
    /// (JobSeeker_InvestPlan) and his answers (JobSeeker_InvestResult).
    /// </summary>
    public class JobSeekInvest
    {
        private const string PlanQuestionSql = @"Select A.ID As PlanID, A.PlanName From JobSeeker_InvestPlan J WITH(NOLOCK)
Inner Join CRM_InvestPlan A WITH(NOLOCK) On A.ID=J.PlanID Where J.JobSeekerID=@JobSeekerID Order By A.ID
Select A.ID As PlanID, B.ID As ItemID, B.InvestItemName As ItemName, C.ID As QuestionGroupID, C.QuestionGroupName, Q.ID As QuestionID, Q.*
From JobSeeker_InvestPlan J WITH(NOLOCK)
Inner Join CRM_InvestPlan A WITH(NOLOCK) On A.ID=J.PlanID
Inner Join CRM_InvestItem B WITH(NOLOCK) On A.ID=B.InvestID
Inner Join CRM_InvestQuestionGroup C WITH(NOLOCK) On B.ID=C.InvestItemID
Inner Join CRM_InvestQuestion Q WITH(NOLOCK) On C.ID=Q.QuestionGroupID
Where J.JobSeekerID=@JobSeekerID And Q.IsShow=1 Order By A.ID, B.Layer, C.OrderByID, Q.QuestionOrder
Select N.QuestionID, N.ID As AnswerID, N.*, Case When R.AnswerID Is Null Then 0 Else 1 End As IsChecked, R.AnswerValue As ResultAnswerValue
From JobSeeker_InvestPlan J WITH(NOLOCK)
Inner Join CRM_InvestItem B WITH(NOLOCK) On J.PlanID=B.InvestID
Inner Join CRM_InvestQuestionGroup C WITH(NOLOCK) On B.ID=C.InvestItemID
Inner Join CRM_InvestQuestion Q WITH(NOLOCK) On C.ID=Q.QuestionGroupID
Inner Join CRM_InvestAnswer N WITH(NOLOCK) On N.QuestionID=Q.ID
Left Join JobSeeker_InvestResult R WITH(NOLOCK) On R.JobSeekerID=J.JobSeekerID And R.QuestionID=N.QuestionID And R.AnswerID=N.ID
Where J.JobSeekerID=@JobSeekerID And Q.IsShow=1 Order By N.QuestionID, N.AnswerOrder";

        /// <summary>
        /// The surveys of the job seeker into ds: table 0 the surveys (PlanID, PlanName), table 1 their questions, table 2
        /// the answers of the questions, those he chose marked (IsChecked 1, with the value he gave).
        /// </summary>
        public ReturnCode QueryPlanQuestion(string JobSeekID, ref DataSet ds)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@JobSeekerID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(JobSeekID));
            return DataSource.Query(PlanQuestionSql, pl, ds);
        }
    }
}
