/*
 * Loads UI metadata from the database into DataTables. It returns the toolbar items, menu items
 * and child controls that the session user's roles grant, page and control lists filtered by a
 * caller-supplied condition, and show-field and parameter lists. The role-filtered queries read
 * UserID from the current session, so they need an active HTTP request with that value set.
 * Show-field and parameter lookups load their whole table once into the application cache and
 * filter a copy on each call. The other methods query through DataSource.Query every time.
 */
using System;
using System.Data;
using System.Xml.Serialization;
using COSystemLib;
using System.Web;
using System.Web.Caching;
using COSystemLib.Base;


namespace Obtelix.Web.Control
{
    public class ObtelixUIData
    {
        /// <summary>
        /// Doubles each single quote so the value stays inside one quoted literal, both in SQL text
        /// and in DataTable.Select filters; for example it's becomes it''s, and null passes through
        /// as null.
        /// </summary>
        private static string EscapeQuote(string value)
        {
            if (value == null)
                return null;
            return value.Replace("'", "''");
        }

        /// <summary>
        /// Returns property rows of toolbar controls (ControlType 1) on the page whose path equals
        /// PageUrl, under the parent whose Name property equals ToolBarID, for which one of the
        /// session user's roles has IsRight=1. A control yields one row per property, repeated once
        /// per granting role.
        /// </summary>
        public DataTable GetToolBar(string PageUrl, string ToolBarID)
        {

            DataTable dr = new DataTable();
            // Session["UserID"] is concatenated without quotes, so it must be present and numeric;
            // if it is missing, ToString throws before any query runs.
            string sql = @"select a.*,e.UserID,b.FatherControlID,f.PropertyValue FatherControlName,c.PagePath  from UI_ControlProperty a 
 inner join UI_Controls b on a.ControlID=b.ControlID 
 inner join UI_Page c on c.PageID=b.PageID 
 inner join ui_ControlRoleRights d on b.ControlID = d.ControlID 
 inner join System_RoleUser e on d.RoleID = e.RoleID 
 inner join ( select ControlID,PropertyValue from UI_ControlProperty where PropertyName='Name') f on b.FatherControlID = f.ControlID 
 where b.ControlType=1 
 And c.PagePath='" + EscapeQuote(PageUrl) + @"' 
 And e.UserID=" + HttpContext.Current.Session["UserID"].ToString() + @"  And d.IsRight=1 
 And F.PropertyValue='" + EscapeQuote(ToolBarID) + @"' 
order by UserID,b.ControlID,b.OrderID ";
            DataSource.Query(sql, null, dr);
            return dr;
        }


        /// <summary>
        /// Same query shape as GetToolBar, but for menu controls (ControlType 8) under the parent
        /// named CortrolName.
        /// </summary>
        public DataTable GetMenu(string PageUrl, string CortrolName)
        {

            DataTable dr = new DataTable();
            string sql = @"select a.*,e.UserID,b.FatherControlID,f.PropertyValue FatherControlName,c.PagePath  from UI_ControlProperty a 
 inner join UI_Controls b on a.ControlID=b.ControlID 
 inner join UI_Page c on c.PageID=b.PageID 
 inner join ui_ControlRoleRights d on b.ControlID = d.ControlID 
 inner join System_RoleUser e on d.RoleID = e.RoleID 
 inner join ( select ControlID,PropertyValue from UI_ControlProperty where PropertyName='Name') f on b.FatherControlID = f.ControlID 
 where b.ControlType=8 
 And c.PagePath='" + EscapeQuote(PageUrl) + @"' 
 And e.UserID=" + HttpContext.Current.Session["UserID"].ToString() + @" And d.IsRight=1 
 And F.PropertyValue='" + EscapeQuote(CortrolName) + @"' 
order by UserID,b.ControlID,b.OrderID ";
            DataSource.Query(sql, null, dr);
            return dr;
        }


        /// <summary>
        /// Returns granted property rows for the direct children of ControlID, of any control type
        /// and on any page, since neither filter appears here.
        /// </summary>
        public DataTable GetChildControl(long ControlID)
        {

            DataTable dr = new DataTable();
            string sql = @"select a.*,e.UserID,b.FatherControlID,f.PropertyValue FatherControlName,c.PagePath  from UI_ControlProperty a 
 inner join UI_Controls b on a.ControlID=b.ControlID 
 inner join UI_Page c on c.PageID=b.PageID 
 inner join ui_ControlRoleRights d on b.ControlID = d.ControlID 
 inner join System_RoleUser e on d.RoleID = e.RoleID 
 inner join ( select ControlID,PropertyValue from UI_ControlProperty where PropertyName='Name') f on b.FatherControlID = f.ControlID 
 where b.FatherControlID=" + ControlID + @" 
 And e.UserID=" + HttpContext.Current.Session["UserID"].ToString() + @"  And d.IsRight=1 
order by UserID,b.ControlID,b.OrderID ";
            DataSource.Query(sql, null, dr);
            return dr;
        }





        public DataTable GetPage(string Condition)
        {
            // Condition is appended verbatim after Where 1=1, so it should start with AND, for
            // example " AND A.PageID=3"; null returns all pages.
            string sql = @"Select A.* from UI_Page A Where 1=1 
";
            if (Condition != null)
                sql += Condition;
            DataTable dr = new DataTable();
            DataSource.Query(sql, null, dr);
            return dr;
        }
        public DataTable GetControl(string Condition)
        {
            // The left join keeps controls without a Text property, and their ControlName is null.
            string sql = @"Select A.*,F.PropertyValue as ControlName from UI_Controls A 
Left join ( select ControlID,PropertyValue from UI_ControlProperty where PropertyName='Text') 
F ON A.ControlID = F.ControlID 
Where 1=1 
";
            if (Condition != null)
                sql += Condition;
            // The ordering is added after Condition, so Condition must not contain its own ORDER
            // BY.
            sql += @" Order By A.OrderID,A.ControlID 
";
            DataTable dr = new DataTable();
            DataSource.Query(sql, null, dr);
            return dr;
        }



        public DataTable GetShowField(string PageUrl, string ToolBarID)
        {

            DataTable dr = new DataTable();
            // The first call caches show-field rows for all pages with a one-year absolute expiry,
            // and later calls filter that shared table in memory. Rows are only reloaded after the
            // entry expires or is evicted.
            if (HttpRuntime.Cache["UI_ShowField"] == null)
            {
                DataTable drAll = new DataTable();
                DataSource.Query(@"select a.*,c.*,d.PagePath,e.PropertyValue from UI_ShowField a 
 inner join UI_Controls b on a.ControlID = b.ControlID 
 inner join UI_Page d on b.PageID = d.PageID 
 inner join Core_DataEntityCol c on a.EntityColID = c.EntityColID 
 inner join UI_ControlProperty e on a.ControlID = e.ControlID and e.PropertyName='Name' 
 order by a.orderid 
", null, drAll);
                System.Web.HttpRuntime.Cache.Add("UI_ShowField", drAll, null, System.DateTime.Now.AddYears(1), System.Web.Caching.Cache.NoSlidingExpiration, System.Web.Caching.CacheItemPriority.Normal, null);
            }
            // This is a DataTable.Select filter, not SQL; PropertyValue is the owning control's
            // Name from the join.
            string Condition = @" PagePath='" + EscapeQuote(PageUrl) + @"' AND PropertyValue = '" + EscapeQuote(ToolBarID) + @"'";
            DataRow[] sourceRows = ((DataTable)(HttpRuntime.Cache["UI_ShowField"])).Select(Condition);
            // Clone copies only the schema, and ImportRow copies each matching row, so callers can
            // edit the result without touching the cached table.
            dr = ((DataTable)(HttpRuntime.Cache["UI_ShowField"])).Clone();
            foreach (DataRow row in sourceRows)
            {
                dr.ImportRow(row);
            }
            return dr;
        }

        public DataTable GetParamValue(string ParamTypeID)
        {
            DataTable dr = new DataTable();
            // The same load-once caching as GetShowField, holding every parameter value ordered by
            // OrderId.
            if (HttpRuntime.Cache["system_paramvalue"] == null)
            {
                DataTable drAll = new DataTable();
                DataSource.Query(@"select ParamValueID,ParamValueName,ParamFlag ,ParamTypeID from system_paramvalue 
 Order by OrderId
", null, drAll);
                System.Web.HttpRuntime.Cache.Add("system_paramvalue", drAll, null, System.DateTime.Now.AddYears(1), System.Web.Caching.Cache.NoSlidingExpiration, System.Web.Caching.CacheItemPriority.Normal, null);
            }
            // ParamTypeID is compared as a quoted string, so the Select keeps the cached OrderId
            // order within one type.
            string Condition = " ParamTypeID='" + EscapeQuote(ParamTypeID) + @"'";
            DataRow[] sourceRows = ((DataTable)(HttpRuntime.Cache["system_paramvalue"])).Select(Condition);
            dr = ((DataTable)(HttpRuntime.Cache["system_paramvalue"])).Clone();
            foreach (DataRow row in sourceRows)
            {
                dr.ImportRow(row);
            }
            return dr;
        }


    }
}
