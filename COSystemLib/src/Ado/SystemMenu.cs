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
    

        /// <summary>
        /// The menus of the mobile client (the "77" menus, as 7701 my work, 7710 work orders, 7752 mobile approval)
        /// that one of the user's roles grants (a '1' in System_RoleRight.MenuRight).
        /// </summary>
        public DataTable QueryMobile(long userID)
        {
            COSystemLib.Base.ParameterList pl = new COSystemLib.Base.ParameterList();
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, userID);
            DataTable dt = new DataTable();
            DataSource.Query(@"select * from System_Menu WITH(NOLOCK) where MenuID like '77%' and MenuID in (select a.MenuID from System_RoleRight a WITH(NOLOCK)
where charindex('1',a.MenuRight)<>0 and a.RoleID in (select RoleID from System_RoleUser WITH(NOLOCK) where UserID=@UserID)) order by MenuID", pl, dt);
            return dt;
        }

        /// <summary>
        /// QueryMobile, kept per user in the application cache while the cache is enabled (CacheManage.isCacheEnabled);
        /// a failed read is not kept.
        /// </summary>
        public DataTable QueryMobileFromCollection(long userID)
        {
            string key = "SystemMenu.QueryMobile." + userID;
            DataTable dt = System.Web.HttpRuntime.Cache.Get(key) as DataTable;
            if (dt == null)
            {
                dt = QueryMobile(userID);
                if (COSystemLib.Tools.NSCache.CacheManage.isCacheEnabled && dt.Columns.Count > 0)
                {
                    System.Web.HttpRuntime.Cache.Insert(key, dt);
                }
            }
            return dt.Copy();
        }

        /// <summary>Whether one of the user's roles holds the right on the menu.</summary>
        public bool IsMenuRightByUserID(long userID, string menuID)
        {
            return new SystemUtil().IsGranted(userID.ToString(), menuID);
        }
    }
}
