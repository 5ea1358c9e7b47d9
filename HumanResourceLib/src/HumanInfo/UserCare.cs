using System.Data;
using COSystemLib;
using COSystemLib.Base;

namespace HumanResourceLib.HumanInfo
{
    /// <summary>The care the system shows the employees (HR_UserCare: its content, page and pictures) and to whom on which day (HR_UserRemind).</summary>
    public class UserCare
    {
        /// <summary>The care to show the employee today.</summary>
        public DataTable UserRemindQuery(string UserID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(UserID));
            DataTable dt = new DataTable();
            DataSource.Query("select C.* from HR_UserRemind R with(nolock) inner join HR_UserCare C with(nolock) on C.ID = R.CareID "
                + "where R.UserID = @UserID and R.RemindDate = convert(date, getdate()) order by C.ID", pl, dt);
            return dt;
        }
    }
}
