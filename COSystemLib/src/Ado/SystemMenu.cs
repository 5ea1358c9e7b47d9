using System.Data;

namespace COSystemLib.Ado
{
    /// <summary>The menus of the system (System_Menu).</summary>
    public class SystemMenu
    {
        /// <summary>The menus that match a condition, given as " And ..." SQL text.</summary>
        public DataTable query(string condition)
        {
            DataTable dt = new DataTable();
            DataSource.Query("select * from System_Menu WITH(NOLOCK) where 1=1 " + condition, null, dt);
            return dt;
        }
    

        /// <summary>Whether one of the user's roles holds the right on the menu.</summary>
        public bool IsMenuRightByUserID(long userID, string menuID)
        {
            return new SystemUtil().IsGranted(userID.ToString(), menuID);
        }
    }
}
