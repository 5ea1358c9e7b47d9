/*
 * Counts and fetches week plans of the current week that other users wrote and that the signed-in
 * user may see and has not yet opened. A plan is visible through a department share, a user share,
 * or the user's UnderLings list, and it is hidden once a Project_WeekPlan_ViewHistory row links it
 * to the user. Both public methods run the same query through QueryNeedRead, so each call reads
 * the database again and nothing is cached between them.
 */
using System;
using System.Data;
using COSystemLib;
using COSystemLib.Ado;
using COSystemLib.Base;
using COSystemLib.Tools.Date;
using ProjectManagerLib.WeekPlan.Entity;

namespace ProjectManagerLib.WeekPlan.Service
{
    /// <summary>
    /// The week plans (Project_WeekPlan) of this week that the current user may see (as ShareService
    /// lists them: shared with the user or the user's department, or the user's underlings) and has not
    /// viewed yet (Project_WeekPlan_ViewHistory).
    /// </summary>
    public class PlanService
    {
        private static DataTable QueryNeedRead()
        {
            DateTime firstMonday;
            // GetMonthWeekIndex gives the week index and returns firstMonday through its out
            // parameter; the month of firstMonday, not of today, decides PlanMonth below.
            int weekIndex = DateHelper.GetMonthWeekIndex(DateTime.Now, out firstMonday);
            // The three visibility tests are joined by OR, so a plan that qualifies several ways
            // still appears once; the user's own plans are left out by w.UserID <> @CurUserID.
            string sql = @"
SELECT w.ID,a.UserName,w.CreateDateTime,w.PlanMonth,w.WeekIndex
FROM dbo.Project_WeekPlan w WITH(NOLOCK) JOIN dbo.System_Users a WITH(NOLOCK) ON a.UserID = w.UserID
WHERE w.PlanMonth = @PlanMonth AND w.WeekIndex = @WeekIndex AND w.UserID <> @CurUserID AND
(
    EXISTS (SELECT 1 FROM dbo.Project_WeekPlan_Share_Department c WITH(NOLOCK) JOIN System_Users d WITH(NOLOCK) ON c.DepartmentID = d.DepartmentID AND w.UserID = c.PlanUserID AND d.UserID = @CurUserID)
 OR EXISTS (SELECT 1 FROM dbo.Project_WeekPlan_Share_User c WITH(NOLOCK) WHERE w.UserID = c.PlanUserID AND c.UserID = @CurUserID)
 OR w.UserID IN (SELECT F1 FROM f_splitstr((SELECT UnderLings FROM dbo.System_Users WITH(NOLOCK) WHERE UserID = @CurUserID),','))
)
AND NOT EXISTS (SELECT 1 FROM Project_WeekPlan_ViewHistory v WITH(NOLOCK) WHERE v.PlanID = w.ID AND v.UserID = @CurUserID)
ORDER BY w.CreateDateTime DESC";
            ParameterList param = new ParameterList();
            param.addParameter("@CurUserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            // PlanMonth is compared with the first day of firstMonday's month, so the time and day
            // of firstMonday are dropped before matching.
            param.addParameter("@PlanMonth", SqlDbType.DateTime, 0, new DateTime(firstMonday.Year, firstMonday.Month, 1));
            param.addParameter("@WeekIndex", SqlDbType.BigInt, 0, weekIndex);
            DataTable dt = new DataTable();
            DataSource.Query(sql, param, dt);
            return dt;
        }

        /// <summary>The number of week plans to read.</summary>
        public int GetNeedReadCount()
        {
            // The whole result set is loaded only to take its row count.
            return QueryNeedRead().Rows.Count;
        }

        /// <summary>The newest week plan to read, null where there is none.</summary>
        public PlanEntity GetNeedReadFirst()
        {
            DataTable dt = QueryNeedRead();
            // An empty result (nothing unread this week) gives null rather than an empty entity.
            if (dt.Rows.Count == 0)
            {
                return null;
            }
            // Row 0 is the newest plan because the query sorts by CreateDateTime descending.
            DataRow row = dt.Rows[0];
            // Title joins user name, month number and week index; e.g. user U, PlanMonth in month
            // 3 and WeekIndex 2 give "U3月第2周计划".
            return new PlanEntity
            {
                ID = PublicFuction.CNullToInt64(row["ID"]),
                UserName = PublicFuction.CNullToStr(row["UserName"]),
                CreateDateTime = PublicFuction.CNullToDate(row["CreateDateTime"]),
                Title = PublicFuction.CNullToStr(row["UserName"]) + PublicFuction.CNullToDate(row["PlanMonth"]).Month + "月第" + PublicFuction.CNullToStr(row["WeekIndex"]) + "周计划"
            };
        }
    }
}
