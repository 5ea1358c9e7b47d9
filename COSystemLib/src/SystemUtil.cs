using System.Data;
using COSystemLib.Base;

namespace COSystemLib
{
    /// <summary>The rights of the users, through their roles (System_RoleUser, System_RoleRight).</summary>
    public class SystemUtil
    {
        /// <summary>Whether one of the user's roles holds the right (menu) given.</summary>
        public bool IsGranted(string UserID, string RightID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(UserID));
            pl.addParameter("@MenuID", SqlDbType.VarChar, 50, RightID);
            DataTable dt = new DataTable();
            DataSource.Query("Select Top 1 1 From System_RoleUser RU WITH(NOLOCK) Inner Join System_RoleRight RR WITH(NOLOCK) On RR.RoleID = RU.RoleID Where RU.UserID = @UserID And RR.MenuID = @MenuID", pl, dt);
            return dt.Rows.Count > 0;
        }
    }
}
