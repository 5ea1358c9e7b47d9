using System.Data;
using COSystemLib.Base;

namespace COSystemLib.Ado
{
    /// <summary>The rights the roles of a user hold on the menus (System_RoleRight, System_RoleUser).</summary>
    public class SystemRoleRight
    {
        /// <summary>The widest view right any role of the user holds on the menu.</summary>
        public EViewRight GetViewRight(long userID, string menuID)
        {
            string sql = "select max(s1.ViewRight) as ViewRight from System_RoleRight s1 inner join System_RoleUser s2 on s1.RoleID = s2.RoleID"
                       + " where s1.MenuID = @MenuID and s2.UserID = @UserID";
            ParameterList pl = new ParameterList();
            pl.addParameter("@MenuID", SqlDbType.VarChar, 100, menuID);
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, userID);
            DataTable dt = new DataTable();
            DataSource.Query(sql, pl, dt);
            if (dt.Rows.Count == 0)
            {
                return EViewRight.NoRight;
            }
            int right = PublicFuction.CNullToInt(dt.Rows[0]["ViewRight"]);
            if (right >= (int)EViewRight.CanClose)
            {
                return EViewRight.CanClose;
            }
            return right == (int)EViewRight.GeneralRight ? EViewRight.GeneralRight : EViewRight.NoRight;
        }

        /// <summary>
        /// Whether a role of the user holds the function (a System_Menu row named functionName under
        /// the page named pageName, within the menu functionID), as the menus under a menu are
        /// granted through System_RoleRight.
        /// </summary>
        public static bool VerifyFunctionIDRight(string functionID, string pageName, string functionName, long userID)
        {
            string sql = "select count(1) from System_Menu a with(nolock) inner join System_Menu f with(nolock) on f.MenuID = a.FatherMenuID"
                       + " inner join System_RoleRight b with(nolock) on b.MenuID = a.MenuID"
                       + " where a.MenuID like @MenuID + '%' and f.MenuName = @PageName and a.MenuName = @FunctionName"
                       + " and b.RoleID in (select RoleID from System_RoleUser with(nolock) where UserID = @UserID)";
            ParameterList pl = new ParameterList();
            pl.addParameter("@MenuID", SqlDbType.VarChar, 100, functionID);
            pl.addParameter("@PageName", SqlDbType.NVarChar, 100, pageName);
            pl.addParameter("@FunctionName", SqlDbType.NVarChar, 100, functionName);
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, userID);
            DataTable dt = new DataTable();
            DataSource.Query(sql, pl, dt);
            return dt.Rows.Count > 0 && PublicFuction.CNullToInt(dt.Rows[0][0]) > 0;
        }
    }
}
