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
        /// Whether a role of the user is granted (ui_ControlRoleRights.IsRight = 1) the control whose
        /// property value is functionName on the page pageName of the menu functionID, as
        /// SalesCustomerTrack.JudgeUserOperateRight asks the same UI_ tables.
        /// </summary>
        public static bool VerifyFunctionIDRight(string functionID, string pageName, string functionName, long userID)
        {
            string sql = @"select a.* from UI_ControlProperty a with(nolock)
 inner join UI_Controls b with(nolock) on a.ControlID=b.ControlID
 inner join UI_Page c with(nolock) on c.PageID=b.PageID
 inner join ui_ControlRoleRights d with(nolock) on b.ControlID = d.ControlID
 inner join System_RoleUser e with(nolock) on d.RoleID = e.RoleID
 where c.MenuID=@MenuID And c.PageName=@PageName And e.UserID=@UserID And d.IsRight=1 and a.PropertyValue=@PropertyValue";
            ParameterList pl = new ParameterList();
            pl.addParameter("@MenuID", SqlDbType.NVarChar, 500, functionID ?? "");
            pl.addParameter("@PageName", SqlDbType.NVarChar, 500, pageName ?? "");
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, userID);
            pl.addParameter("@PropertyValue", SqlDbType.NVarChar, 500, functionName ?? "");
            DataTable dt = new DataTable();
            DataSource.Query(sql, pl, dt);
            return dt.Rows.Count > 0;
        }
    }
}
