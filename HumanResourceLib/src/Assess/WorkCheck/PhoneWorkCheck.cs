using System.Collections;
using System.Data;
using COSystemLib;
using COSystemLib.Base;

namespace HumanResourceLib.Assess.WorkCheck
{
    /// <summary>
    /// Attendance by phone: each employee's face file (HR_PhoneWorkCheckUserFile: the picture FileID of System_File, the phone
    /// he clocks in with, the audit of the picture, the changes of picture this month and the likeness required).
    /// </summary>
    public class PhoneWorkCheck
    {
        private const string FileColumns = "select U.UserID, U.UserName, U.PhotoID, U.Account, A.FileID, A.CurrentDeviceId, A.CurrentDeviceInfo, A.AuditStatus, "
            + "A.MonthSwitchNum, A.Approximation, F.DateTime FileUpdateTime ";

        private static DataTable Select(string sql, ParameterList pl)
        {
            DataTable dt = new DataTable();
            DataSource.Query(sql, pl, dt);
            return dt;
        }

        /// <summary>The face files (alias A) of the employees (alias U) that the condition picks.</summary>
        public DataTable QueryUserFile(string condition)
        {
            return Select(FileColumns + "from HR_PhoneWorkCheckUserFile A with(nolock) inner join System_Users U with(nolock) on U.UserID = A.UserID "
                + "left join System_File F with(nolock) on F.FileID = A.FileID where 1=1 " + condition, null);
        }

        /// <summary>The employees at work and their face files, of the supervisors (alias E, System_UserPermission) that the condition picks.</summary>
        public DataTable QueryChildUserFile(string condition)
        {
            return Select(FileColumns + "from System_UserPermission E with(nolock) inner join System_Users U with(nolock) on U.UserID = E.UserID "
                + "left join HR_PhoneWorkCheckUserFile A with(nolock) on A.UserID = U.UserID left join System_File F with(nolock) on F.FileID = A.FileID "
                + "where U.IsDifficulty in (1, 2) " + condition, null);
        }

        /// <summary>
        /// The employees at work whose direct supervisor is the user (UserID), with their face files, departments and, for the
        /// day (CheckDate, else today), the kinds of their day results (WorkRecord) and their clock-in times (RealRecord).
        /// </summary>
        public DataTable QueryChildUserInfo(Hashtable ht)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(ht["UserID"]));
            pl.addParameter("@CheckDate", SqlDbType.DateTime, 0, ht.ContainsKey("CheckDate") ? PublicFuction.CNullToDate(ht["CheckDate"]).Date : System.DateTime.Today);
            return Select(FileColumns + @", D.DepartmentName, D.AncestorName,
stuff((select ',' + T.WorkCheckName from HR_WorkCheck W with(nolock) inner join HR_WorkCheckType T with(nolock) on T.ID = W.TypeID
 where W.UserID = U.UserID and W.CheckDate = @CheckDate for xml path('')), 1, 1, '') WorkRecord,
stuff((select ',' + convert(varchar(5), R.CheckTime, 108) from HR_WorkCheckRecord R with(nolock)
 where R.UserID = U.UserID and R.CheckTime >= @CheckDate and R.CheckTime < dateadd(day, 1, @CheckDate) order by R.CheckTime for xml path('')), 1, 1, '') RealRecord
from System_UserPermission E with(nolock) inner join System_Users U with(nolock) on U.UserID = E.UserID
left join System_Department D with(nolock) on D.DepartmentID = U.DepartmentID
left join HR_PhoneWorkCheckUserFile A with(nolock) on A.UserID = U.UserID left join System_File F with(nolock) on F.FileID = A.FileID
where E.DirectSupervisor = @UserID and U.IsDifficulty in (1, 2) order by U.UserID", pl);
        }
    }
}
