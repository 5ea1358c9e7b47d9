/*
 * SQL helpers tied to the user in SystemUsers.UserID. One returns a department query as text; the
 * other checks whether that user may use a given page control property.
 */
using System;
using System.Linq;
using COSystemLib.Ado;
using System.Data;
using COSystemLib;

namespace ObteLix.BI.NewBI.Dao
{
    /// <summary>
    /// 基础SQL控制
    /// </summary>
    public class BaseDao
    {
        public BaseDao()
        {
        }
        /// <summary>
        /// 权限过滤
        /// </summary>
        public string DepartmentRight
        {
            // Only returns SQL text and runs nothing. The user ID is read again on every access.
            get { return "SELECT DepartmentID FROM dbo.System_UserDepartmentRight WHERE UserID = " + SystemUsers.UserID; }
        }
        /// <summary>
        /// 判断用户对界面控件的使用权限
        /// </summary>
        public static bool JudgeUserOperateRight(string MenuID, string PageName, string PropertyValue)
        {
            bool ret = false;
            DataTable dt = new DataTable();
            try
            {
                // The joins lead from a control property to its control, page, role rights and
                // role members. Any row with IsRight = 1 for the current user makes the result
                // true.
                string sql = @"select a.* from UI_ControlProperty a 
 inner join UI_Controls b on a.ControlID=b.ControlID 
 inner join UI_Page c on c.PageID=b.PageID 
 inner join ui_ControlRoleRights d on b.ControlID = d.ControlID 
 inner join System_RoleUser e on d.RoleID = e.RoleID 
 where c.MenuID='" + EscapeSql(MenuID) + @"' 
And c.PageName='" + EscapeSql(PageName) + @"'  
And e.UserID= " + SystemUsers.UserID.ToString() + @"  And d.IsRight=1 
and a.PropertyValue = '" + EscapeSql(PropertyValue) + "'";

                DataSource.Query(sql, null, dt);
                if (dt != null && dt.Rows.Count > 0)
                {
                    ret = true;
                }
            }
            catch (Exception)
            {
                // Any failure while running the query gives false, the same answer as no
                // permission.
                ret = false;
            }

            return ret;
        }

        private static string EscapeSql(string value)
        {
            // Doubling single quotes keeps each value inside its SQL string literal. Null is
            // passed on as null, which concatenation turns into an empty literal.
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
