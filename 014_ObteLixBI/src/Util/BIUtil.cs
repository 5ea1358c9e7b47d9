/*
 * Looks up which child menus of a given parent menu the current user can read. GetMenuRights
 * builds a single SQL query that joins menus to role rights, limited to roles the current user
 * holds. It runs the query and turns each returned row into a MenuRight with a read flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using COSystemLib;
using COSystemLib.Ado;
using COSystemLib.Base;

namespace ObteLix.BI.Util
{
    public class BIUtil
    {
        /// <summary>
        /// Returns null, not an empty list, when no rows come back, so callers must check for null.
        /// </summary>
        public List<MenuRight> GetMenuRights(string menuId)
        {
            StringBuilder strbSql = new StringBuilder();
            strbSql.Append("SELECT * FROM dbo.System_Menu a\r\n");
            strbSql.Append("LEFT JOIN dbo.System_RoleRight b ON a.MenuID = b.MenuID\r\n");
            // A null menuId becomes an empty string, and single quotes are doubled so the value
            // stays inside the SQL string literal.
            strbSql.AppendFormat("WHERE a.FatherMenuID = '{0}'\r\n", (menuId ?? string.Empty).Replace("'", "''"));
            strbSql.Append("AND b.RoleID IN(\r\n");
            // Limits rights to roles linked to the current user's ID.
            strbSql.AppendFormat("Select RoleID From System_RoleUser Where UserID={0}\r\n", SystemUsers.UserID);
            strbSql.Append(")\r\n");

            DataTable menu = new DataTable();
            DataSource.Query(strbSql.ToString(), null, menu);

            List<MenuRight> mrs = null;
            if (menu != null && menu.Rows.Count > 0)
            {
                mrs = new List<MenuRight>();
                MenuRight mr = null;
                for (int i = 0; i < menu.Rows.Count; i++)
                {
                    mr = new MenuRight();

                    mr.MenuID = PublicFuction.CNullToStr(menu.Rows[i]["MenuID"]);

                    // Read is true only when the right string's first character is "1": "10" gives
                    // true, "01" or NULL give false, and an empty string throws
                    // ArgumentOutOfRangeException.
                    mr.Read = (menu.Rows[i].IsNull("MenuRight") ? 0 : (menu.Rows[i]["MenuRight"].ToString().Substring(0, 1).Equals("1") ? 1 : 0)) == 1 ? true : false;

                    // One entry per joined row, so a menu granted through two of the user's roles
                    // appears twice.
                    mrs.Add(mr);
                }
            }

            return mrs;
        }
    }

    /// <summary>
    /// Plain holder for a menu ID and its read flag.
    /// </summary>
    public class MenuRight
    {
        private string _menuID;
        private bool _read;
        public string MenuID { get { return _menuID; } set { _menuID = value; } }
        public bool Read { get { return _read; } set { _read = value; } }
    }
}
