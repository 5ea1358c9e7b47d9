using System.Collections;
using System.Data;
using COSystemLib;
using COSystemLib.Base;

namespace HumanResourceLib.WorkClass
{
    /// <summary>
    /// The work classes (班次) of the employees by day (HR_UserWorkClass) and the attendance they give: the day's results
    /// (HR_WorkCheck: a kind of HR_WorkCheckType and its amount) and the year's balance (HR_WorkChecKYear).
    /// </summary>
    public class UserWorkClass
    {
        /// <summary>Removes the work classes of the employee (UserID) from the day (ForceDate) on.</summary>
        public ReturnCode Del(Hashtable ht)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(ht["UserID"]));
            pl.addParameter("@ForceDate", SqlDbType.DateTime, 0, PublicFuction.CNullToDate(ht["ForceDate"]));
            return DataSource.Execute("delete from HR_UserWorkClass where UserID = @UserID and WorkDate >= @ForceDate", pl);
        }

        /// <summary>The day's results (alias A) of the employees (alias U) that the condition picks, by day.</summary>
        public DataTable QueryWorkCheckInfoByMonth(string condition)
        {
            DataTable dt = new DataTable();
            DataSource.Query("select U.UserID, U.UserName, U.Account, A.CheckDate, A.Number, A.TypeID, T.WorkCheckName from HR_WorkCheck A with(nolock) "
                + "inner join System_Users U with(nolock) on U.UserID = A.UserID left join HR_WorkCheckType T with(nolock) on T.ID = A.TypeID "
                + "where 1=1 " + condition + " order by A.CheckDate, A.TypeID", dt);
            return dt;
        }

        /// <summary>
        /// The employee of the account with his balance of this year (LastSum, LeftHoliday) and the days this year he was
        /// absent (旷工) or late (迟到), as the kinds of HR_WorkCheckType name them.
        /// </summary>
        public DataTable QueryWorkCheckYearByAccount(string Account)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@Account", SqlDbType.VarChar, 50, Account);
            DataTable dt = new DataTable();
            DataSource.Query(@"select U.UserID, U.UserName, U.Account, Y.LastSum, Y.LeftHoliday,
(select isnull(sum(W.Number), 0) from HR_WorkCheck W with(nolock) inner join HR_WorkCheckType T with(nolock) on T.ID = W.TypeID
 where W.UserID = U.UserID and T.WorkCheckName = N'旷工' and year(W.CheckDate) = year(getdate())) AbsentDays,
(select isnull(sum(W.Number), 0) from HR_WorkCheck W with(nolock) inner join HR_WorkCheckType T with(nolock) on T.ID = W.TypeID
 where W.UserID = U.UserID and T.WorkCheckName = N'迟到' and year(W.CheckDate) = year(getdate())) LaterDays
from System_Users U with(nolock) left join HR_WorkChecKYear Y with(nolock) on Y.UserID = U.UserID and Y.CheckYear = year(getdate())
where U.Account = @Account", pl, dt);
            return dt;
        }
    }
}
