/*
 * Decides which storage menus a user may open. GetStorageMenuList selects System_Menu rows whose
 * IDs are granted through any of the user's roles, restricted to a fixed ID list. That list
 * depends on model.Mode and, in mode 2, on system parameter 30502020/98. GetStorageMenu maps those
 * rows, then appends or renames entries according to the same mode and parameter.
 * GetMenuRightPerson lists the users who hold a given menu right and whose ID, name or account
 * contains a keyword.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using COSystemLib.Ado;
using COSystemLib;
using SydeBex.Entity.StorageEntity;
using SydeBex.Entity.System;
using MenuE = SydeBex.Entity.StorageEntity.MenuE;
using WyglClass.StoreHouse;
using System.Xml.Serialization;
using System.Data;


namespace SydeBex.BLL.StorageBll
{
    public class MenuRightBll
    {
        /// <summary>
        /// 获取物料管理菜单权限
        /// </summary>
        /// <param name="UserID">用户ID</param>
        /// <param name="model">实体类</param>
        /// <returns></returns>
        public List<MenuE> GetStorageMenu(long UserID, MenuPost model)
        {
            DataTable dt = GetStorageMenuList(UserID, model);
            List<MenuE> lstMenu = new List<MenuE>();
            //根据权限返回menuName
            lstMenu = ConvertHelper<MenuE>.FillModel(dt);
            // In mode 2, when menu 30505214 is granted, an extra entry 3050521401 is appended.
            if (dt.Select(" MenuID='30505214' ").Length > 0 && model.Mode == "2")
            {
                MenuE m = new MenuE();
                m.MenuID = "3050521401";
                m.MenuName = "资产申领及归还";
                lstMenu.Add(m);
            }

            //判断是否开启库存实时查询
            if (model.Mode == "2" && new SystemParamValue().getParamValue("30502020", "98") != "1")
            {
                // Added only in mode 2 when the parameter is not "1", the same condition under
                // which the SQL uses the longer ID list.
                MenuE m = new MenuE();
                m.MenuID = "30502000";
                m.MenuName = "查看库存";
                lstMenu.Add(m);
            }
            foreach (MenuE me in lstMenu)
            {
                // Outside mode 2, the first 30505245 entry is renamed and the loop stops.
                if (model.Mode != "2" && me.MenuID == "30505245")
                {
                    me.MenuName = "物料盘点";
                    break;
                }
            }
            return lstMenu;
        }

        private DataTable GetStorageMenuList(long UserID, MenuPost model)
        {
            bool isOpenLocalRealTimeStatus = new SystemParamValue().getParamValue("30502020", "98") == "1";
            System.Text.StringBuilder sql = new System.Text.StringBuilder();
            // The CASE renames four menus in the output. This line and the next open two nested IN
            // subqueries, which the mode branch below closes, so every branch string must end with
            // both closing brackets.
            sql.AppendLine(@"SELECT  b.MenuID, CASE WHEN b.MenuID='3050202305' THEN '申领单审核' WHEN b.MenuID='3050205505' THEN '退货单审核' WHEN b.MenuID='30505214' THEN '资产领用及归还' WHEN b.MenuID='30505210' THEN '资产档案' ELSE b.MenuName END AS MenuName, b.FatherMenuID, b.URL, b.Layer, b.IsLeaf FROM System_Menu b WHERE b.MenuID IN( ");
            // A right counts as granted when MenuRight contains a '1' at any position.
            sql.AppendLine(@" SELECT a.MenuID FROM System_RoleRight a WITH(NOLOCK) WHERE charindex('1',a.MenuRight) <> 0 AND a.RoleID IN( ");
            sql.AppendFormat(@" SELECT RoleID From System_RoleUser WITH(NOLOCK) WHERE UserID = {0} ",UserID);

            if (model.Mode == "2")
            {
                if (new SystemParamValue().getParamValue("30502020", "98") == "1")
                {
                    // With the parameter set to "1", mode 2 is limited to three menu IDs;
                    // otherwise it gets eight.
                    sql.AppendLine(@" ) AND a.MenuID IN('30505210','30505214','30505245'))  ");
                }
                else
                {
                    sql.AppendLine(@" ) AND a.MenuID IN('30502017','30502023','30502025','30502066','30505210','30505214','30505245','305015'))  ");
                }
            }
            else
            {
                sql.AppendLine(@" ) AND a.MenuID IN('30502020','30502022','30502023','30502025','30502027','30502055','3050202305','3050205505','30505245','305015')) ");
            }

            DataTable dt = new DataTable();
            DataSource.Query(sql.ToString(), dt);
            return dt;
        }

        /// <summary>
        /// 菜单权限-人员
        /// </summary>
        /// <param name="model">菜单及查询关键字</param>
        public List<UserESimple> GetMenuRightPerson(MenuE model)
        {
            // Users are found through any role whose MenuRight for the menu contains '1', and
            // DISTINCT removes users reached through several roles. An empty or null KeyWord gives
            // '%%', which matches any non-null value.
            string sql = @"SELECT DISTINCT su.UserID,su.UserName,su.Account FROM System_RoleUser sru
                            LEFT JOIN System_Users su ON su.UserID = sru.UserID
                            WHERE EXISTS (SELECT RoleID FROM System_RoleRight WHERE MenuID = '" + SqlStr(model.MenuID) + @"' AND sru.RoleID=RoleID AND charindex('1',MenuRight) <> 0)
                            AND (su.UserID LIKE '%" + SqlStr(model.KeyWord) + "%' OR su.UserName LIKE '%" + SqlStr(model.KeyWord) + "%' OR su.Account LIKE '%" + SqlStr(model.KeyWord) + "%')";

            DataTable d = new DataTable();
            DataSource.Query(sql, d);

            List<UserESimple> l_Entity = new List<UserESimple>();
            l_Entity = ConvertHelper<UserESimple>.FillModel(d);
            return l_Entity;

        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string SqlStr(string value)
        {
            // Doubles single quotes; null stays null and concatenates as an empty string.
            return value == null ? null : value.Replace("'", "''");
        }

        
    }
}
