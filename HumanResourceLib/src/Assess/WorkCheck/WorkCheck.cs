using System.Data;
using COSystemLib;
using COSystemLib.Base;

namespace HumanResourceLib.Assess.WorkCheck
{
    /// <summary>The attendance of the employees: the day's results (HR_WorkCheck), the year's balances (HR_WorkChecKYear) and the clock-ins (HR_WorkCheckRecord).</summary>
    public class WorkCheck
    {
        /// <summary>Removes the employee's day results from the day on.</summary>
        public ReturnCode DelWorkCheck(string BeginDate, string UserID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(UserID));
            pl.addParameter("@BeginDate", SqlDbType.DateTime, 0, PublicFuction.CStrToDate(BeginDate));
            return DataSource.Execute("delete from HR_WorkCheck where UserID = @UserID and CheckDate >= @BeginDate", pl);
        }

        /// <summary>The year balances (alias A) that the condition picks, the latest year first.</summary>
        public DataTable GetHR_WorkChecKYearList(string condition)
        {
            DataTable dt = new DataTable();
            DataSource.Query("select A.* from HR_WorkChecKYear A with(nolock) where 1=1 " + condition + " order by A.CheckYear desc", dt);
            return dt;
        }

        /// <summary>The days with a clock-in (alias B) within the closing month (alias MC) that the condition picks.</summary>
        public int GetMonthClockInCount(string condition)
        {
            DataTable dt = new DataTable();
            DataSource.Query("select count(distinct convert(date, B.CheckTime)) from HR_WorkCheckRecord B with(nolock) inner join HR_MonthClosing MC with(nolock) "
                + "on B.CheckTime >= MC.BeginDate and B.CheckTime < dateadd(day, 1, MC.EndDate) where 1=1 " + condition, dt);
            return dt.Rows.Count > 0 ? PublicFuction.CNullToInt(dt.Rows[0][0]) : 0;
        }
    }
}
