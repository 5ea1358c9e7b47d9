/*
 * Reads pending quality work for the user given by SystemUsers.UserID and returns it as DataTables
 * or counts. Methods come in pairs: a top-1 row and a count, for follow tasks, quality checks,
 * revisions (整改) and reviews (复核). Each method builds its SQL by concatenating that user ID into
 * the text. It then runs the SQL through DataSource.Query into a fresh DataTable. No state is kept
 * between calls, so the methods can be called in any order.
 */
using System.Linq;
using System.Data;
using COSystemLib;
using COSystemLib.Base;
using COSystemLib.Ado;

namespace ObteLix.Mobile.Common
{
   public class QualityMatter
    {

       /// <summary>
       /// Returns at most one row: the open task (TaskStatus null or 0) that has a step whose
       /// OpUserID is the user. The task whose step OpDate, or StartDate when OpDate is null or
       /// 1900-01-01, is latest comes first. The LastOPDate column falls back to CreateDate
       /// instead, so it can differ from the value used for ordering.
       /// </summary>
       public DataTable LastFollowTask()
       {
           string sql = "";
           // Department rule: if the user has any rows in System_UserDepartmentRight, the task's
           // department must be one of them; if the user has none, every department passes. Tasks
           // with no department always pass. Example: a user with rights to departments 3 and 5
           // sees a task in 5 (count 1) but not one in 7 (count 0).
           sql = " select  top 1 a.ID, a.TaskName,a.TaskStatus,a.FollowUserID,a.StartDate,b.TaskID,b.StepName,b.StepStatus,b.OpDate,b.OpUserID,b.OpRemark,c.UserName,case when ISNULL(b.OpDate,'1900-01-01')='1900-01-01' then a.CreateDate else b.OpDate  end LastOPDate from Quality_Task  a  left join Quality_TaskStep b  with (nolock) on a.ID=b.TaskID  left join System_Users c  with (nolock) on c.UserID=a.FollowUserID where isnull(TaskStatus,0)=0 and b.OpUserID=" + SystemUsers.UserID + "  and (1= (select case when (select COUNT(1) from System_UserDepartmentRight WITH(NOLOCK) where UserID=" + SystemUsers.UserID + " )>0 then  (select count(1) from System_UserDepartmentRight WITH(NOLOCK)  where UserID=" + SystemUsers.UserID + " and DepartmentID=a.DepartmentID) else 1 end) or isnull(a.DepartmentID,0)=0)   order by  case when ISNULL(b.OpDate,'1900-01-01')='1900-01-01' then a.StartDate else b.OpDate  end desc ";
           DataTable dt = new DataTable();
           DataSource.Query(sql, null, dt);
           return dt;
       }

       /// <summary>
       /// Counts open tasks where FollowUserID is the user and Flag is 0, under the same department
       /// rule. This set differs from LastFollowTask's, which matches on step OpUserID.
       /// </summary>
       public int FollowTaskCount()
       {
           string sql = " select COUNT(1) from Quality_Task  a   with (nolock) where isnull(TaskStatus,0)=0 and A.Flag=0 and a.FollowUserID=" + SystemUsers.UserID + "  and (1= (select case when (select COUNT(1) from System_UserDepartmentRight WITH(NOLOCK) where UserID=" + SystemUsers.UserID + " )>0 then  (select count(1) from System_UserDepartmentRight WITH(NOLOCK)  where UserID=" + SystemUsers.UserID + " and DepartmentID=a.DepartmentID) else 1 end) or isnull(a.DepartmentID,0)=0)  ";
           int count = 0;
           DataTable dt = new DataTable();
           DataSource.Query(sql, null, dt);
           // COUNT returns a single row; count stays 0 unless exactly one row comes back.
           if (dt != null && dt.Rows.Count == 1)
           {
               count = PublicFuction.CNullToInt(dt.Rows[0][0]);
           }
           return count;
       }

       /// <summary>
       /// Returns the unchecked quality task with the earliest PlanEndDate (ties broken by ID) for
       /// the user. The user is matched through the schedule users at the frequency's Position.
       /// OpRemark is built as "schedule name-&gt;item name".
       /// </summary>
       public DataTable LastFollowQualityCheck()
       {
           string sql = "";
           sql = @" select top 1 a.ID,c.ItemName PlanName,a.PlanEndDate LastOPDate,u.UserName,d.SchduleName+'->'+c.ItemName OpRemark  from Quality_QualityTask  a with (nolock)  join Quality_QualityFrequency b with (nolock) on a.FrequencyID=b.ID  join Quality_QualitySchduleUser y  with (nolock)on a.SchduleID=y.SchduleID and b.Position=y.Position  join Quality_QualityCheckStandardItem c with (nolock) on a.ItemID=c.ID  join System_Users u with (nolock) on u.UserID=y.UserID  join Quality_QualitySchdule d  with (nolock) on d.ID=a.SchduleID  where y.UserID=" + SystemUsers.UserID + " and ISNULL(a.IsChecked,0)=0   order by a.PlanEndDate,a.ID ";
           DataTable dt = new DataTable();
           DataSource.Query(sql, null, dt);
           return dt;
       }

       /// <summary>
       /// Matches the same tasks as LastFollowQualityCheck but without the inner joins to the
       /// standard item, users and schedule. A task missing one of those rows is counted here yet
       /// can never be the top row.
       /// </summary>
       public int FollowQualityCheckCount()
       {

           string sql = " select COUNT(1)   from Quality_QualityTask a  with (nolock)   join Quality_QualityFrequency b  with (nolock) on a.FrequencyID=b.ID   join Quality_QualitySchduleUser y  with (nolock) on a.SchduleID=y.SchduleID and b.Position=y.Position   where y.UserID=" + SystemUsers.UserID + "  and isnull(a.IsChecked,0)=0 ";
           int count = 0;
           DataTable dt = new DataTable();
           DataSource.Query(sql, null, dt);
           if (dt != null && dt.Rows.Count == 1)
           {
               count = PublicFuction.CNullToInt(dt.Rows[0][0]);
           }
           return count;
       }



       /// <summary>
       /// Returns the earliest-deadline (ReviseLimit, then ID) item awaiting revision by the user:
       /// IsImprove is 1 and ReviseStatus is anything but 2. PlanName joins point name and
       /// requirement with '+', so in SQL Server a null part makes it null under default settings.
       /// </summary>
       public DataTable LastFollowQualityRevise()
       {

           string sql = "";
           sql = @" select top 1 a1.ID,a1.ReviseLimit LastOPDate  ,'整改对象：'+f1.PointName+'，整改要求：'+a1.ReviseRequirement PlanName,u.UserName,a1.CheckRemark OpRemark   from Quality_QualityPlanDetail  a1  with (nolock)  join Quality_QualityPlan a  with (nolock) on a1.PlanID=a.ID  join Quality_QualityPointItem f  with (nolock) on a.PointItemID=f.ID join Quality_QualityPoint f1  with (nolock) on f.PointID=f1.ID join Quality_QualityCheckStandardItem f2  with (nolock) on f2.ID=f.ItemID join Quality_QualityCheckStandardItem f3  with (nolock) on f3.ID=a1.ItemID join System_Users u  on u.UserID=a1.ReviseUserID where a1.ReviseUserID=" + SystemUsers.UserID +@" and a1.IsImprove=1 and isnull(a1.ReviseStatus,0)<>2  order by a1.ReviseLimit ,a1.ID ";
           DataTable dt = new DataTable();
           DataSource.Query(sql, null, dt);
           return dt;
       }

       /// <summary>
       /// Uses the same revision conditions as LastFollowQualityRevise, joining only plan and
       /// detail.
       /// </summary>
       public int FollowQualityCheckyRevise()
       {

           string sql = " select COUNT(1)   from Quality_QualityPlan a  with (nolock)   join Quality_QualityPlanDetail a1  with (nolock) on a1.PlanID=a.ID   where a1.ReviseUserID=" + SystemUsers.UserID + "  and a1.IsImprove=1 and isnull(a1.ReviseStatus,0)<>2 ";
           int count = 0;
           DataTable dt = new DataTable();
           DataSource.Query(sql, null, dt);
           if (dt != null && dt.Rows.Count == 1)
           {
               count = PublicFuction.CNullToInt(dt.Rows[0][0]);
           }
           return count;
       }

       /// <summary>
       /// Returns the earliest-deadline item awaiting review by the user: revision is done
       /// (ReviseStatus 2) and review is not (ReviewStatus not 2). When an item's ReviseStatus
       /// reaches 2 it leaves the revision queries and enters these review queries.
       /// </summary>
       public DataTable LastFollowQualityReview()
       {

           string sql = "";
           sql = @" select top 1 a1.ID,a1.ReviseLimit LastOPDate  ,'复核对象：'+f1.PointName+'，整改要求：'+a1.ReviseRequirement PlanName,u.UserName,a1.CheckRemark OpRemark   from Quality_QualityPlanDetail  a1  with (nolock)  join Quality_QualityPlan a  with (nolock) on a1.PlanID=a.ID  join Quality_QualityPointItem f  with (nolock) on a.PointItemID=f.ID join Quality_QualityPoint f1  with (nolock) on f.PointID=f1.ID join Quality_QualityCheckStandardItem f2  with (nolock) on f2.ID=f.ItemID join Quality_QualityCheckStandardItem f3  with (nolock) on f3.ID=a1.ItemID join System_Users u  with (nolock)  on u.UserID=a1.ReviewUserID where a1.ReviewUserID=" + SystemUsers.UserID + @" and a1.IsImprove=1 and isnull(a1.ReviseStatus,0)=2 and  isnull(a1.ReviewStatus,0)<>2  order by a1.ReviseLimit ,a1.ID ";
           DataTable dt = new DataTable();
           DataSource.Query(sql, null, dt);
           return dt;
       }

       /// <summary>
       /// Counts the same review conditions, joining only plan and detail.
       /// </summary>
       public int FollowQualityCheckyReview()
       {

           string sql = " select COUNT(1)   from Quality_QualityPlan a  with (nolock)   join Quality_QualityPlanDetail a1  with (nolock) on a.ID=a1.PlanID   where a1.ReviewUserID=" + SystemUsers.UserID + " and a1.IsImprove=1 and isnull(a1.ReviseStatus,0)=2 and ISNULL(a1.ReviewStatus,0)<>2";
           int count = 0;
           DataTable dt = new DataTable();
           DataSource.Query(sql, null, dt);
           if (dt != null && dt.Rows.Count == 1)
           {
               count = PublicFuction.CNullToInt(dt.Rows[0][0]);
           }
           return count;
       }
    }
}
