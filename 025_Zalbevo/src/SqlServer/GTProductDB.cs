/*
 * Serves paged, filtered listings from Knowledge_ProjectProduct, along with the distinct city,
 * district and category values used as filters. GetList always restricts to SalesStatus=1, adds a
 * parameterized condition for each non-empty filter string, and hands paging and result caching to
 * ChangePage. The three lookup methods follow one pattern: return the cached list if there is one,
 * otherwise run a GROUP BY query, copy the column into a list and cache it under a key scoped to
 * tableName.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Collections;
using Zalbevo.Common;

namespace Zalbevo.SqlServer
{
    public class GTProductDB
    {
         
        /// <summary>
        /// Used as the cache parent key. The lookup queries below name the table literally rather
        /// than through this field.
        /// </summary>
        private static string tableName = "Knowledge_ProjectProduct";
         
        #region  缓存
        public static void RemoveAllCache()
        {
            DoCache.RemoveCacheByParentKey(tableName);
        }
        public static void RemoveCache(string key)
        {
            DoCache.RemoveCache(tableName, key);
        }
        /// <summary>
        /// Entries go under the tableName parent key, so RemoveAllCache clears the lookup lists and
        /// any other entries stored here.
        /// </summary>
        public static void SetCache(string key, object val)
        {
            DoCache.SetCache(tableName, key, val, 60);
        }
        public static object GetCache(string key)
        {
            return DoCache.GetCache(tableName, key);
        }
        #endregion 
        #region 查询数据集

        /// <summary>
        /// 根据条件返回数据集
        /// </summary>
        public static DataTable GetList(int pagesize, int pageindex,string q,string ProjectCatagory,string CityName,string District, string ordercolumn, Model.OrderType ordertype)
        {
            ChangePage cp = new ChangePage();
            cp.SetPageSize = pagesize;
            cp.SetPageIndex = pageindex;
            // The key holds the raw filter strings, so every distinct combination of search text,
            // category, city, district and sort is cached separately.
            cp.IsCacheData = true;
            //[SetCacheKey]是缓存关键，关系到缓存的失效控制，哪些应该写下去，哪些不应该要写下去
            // 根据具体需要来进行选择，所谓”精准指控“
            cp.SetCacheKey = tableName + "$" + pagesize + "$" + pageindex + "$" + q + "$" + ProjectCatagory + "$" + CityName + "$" + District + "$" + ordercolumn + "$" + ordertype.ToString();

            #region 支持多条件的分页查询

            SqlLib sl = new SqlLib();
            StringBuilder sbWhere = new StringBuilder();
            ArrayList arr = new ArrayList();
            // This condition is always applied, so rows with any other SalesStatus never appear,
            // whatever the filters are.
            sbWhere.Append(" and SalesStatus=1"); //销售状态
            // Only the empty string skips a filter; any other value adds both the condition and
            // its parameter.
            if (q != "")
            {
                // The wildcards are added in SQL, so q is passed unchanged. For example, "Park"
                // matches any ProjectName containing it, and any % or _ the user types act as LIKE
                // wildcards.
                sbWhere.Append(" and (ProjectName like '%' + @q + '%')");
                arr.Add(sl.CreateParameter("@q", SqlDbType.VarChar, q));
            }
            //项目类型查询
            if (ProjectCatagory != "")
            {
                sbWhere.Append(" and [ProjectCatagory]=@ProjectCatagory");
                arr.Add(sl.CreateParameter("@ProjectCatagory", SqlDbType.VarChar, ProjectCatagory));
            }
            if (CityName != "")
            {
                sbWhere.Append(" and [CityName]=@CityName");
                arr.Add(sl.CreateParameter("@CityName", SqlDbType.VarChar, CityName));
            }
            if (District != "")
            {
                sbWhere.Append(" and [District]=@District");
                arr.Add(sl.CreateParameter("@District", SqlDbType.VarChar, District));
            }
            string order = "ProjectHouseID";
            // ordercolumn must not be null, because ToLower is called on it.
            ordercolumn = ordercolumn.ToLower();
            // Every branch sets ProjectHouseID, so the sort column is ProjectHouseID whatever
            // ordercolumn holds; only the direction varies.
            switch (ordercolumn)
            {
                case "ProjectHouseID":
                    order = "ProjectHouseID"; ;
                    break;
                default:
                    order = "ProjectHouseID";
                    break;
            }
            // The trailing "ID desc" breaks ties, so rows with equal sort values keep a stable
            // order across pages.
            DataTable dt = cp.GetDataTable(tableName, "*", "ID", sbWhere.ToString(), " order by " + order + " " + ordertype.ToString() + ", ID desc", arr);
            #endregion
            return dt;
        }
        #endregion
        #region 返回城市
        public static List<string> GetCityNames()
        {
            // The key has a fixed text, so there is one cached list of cities for the whole table.
            string cachekey = "Knowledge_ProjectProductGetCityNames@" + tableName;
            if (GetCache(cachekey) != null)
            {
                return (List<string>)GetCache(cachekey);
            }
            else
            {

                List<string> list = new List<string>();
                SqlLib sl = new SqlLib();
                // GROUP BY returns one row per distinct CityName, which yields the distinct set of
                // cities.
                string strsql = "select CityName from Knowledge_ProjectProduct group by CityName";
                DataTable dt = sl.DoExecuteSqlString(strsql);
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    list.Add(SqlLib.GetString(dt.Rows[i]["CityName"]));
                }
                // The list is cached only after it is fully built, so a partly filled list is
                // never stored.
                SetCache(cachekey, list);
                return list;
            }
        }
        #endregion
        #region 返回区
        /// <summary>
        /// Follows the same cache-then-GROUP BY pattern as GetCityNames, but for District.
        /// </summary>
        public static List<string> GetDistricts()
        {
            string cachekey = "Knowledge_ProjectProductGetDistricts@" + tableName;
            if (GetCache(cachekey) != null)
            {
                return (List<string>)GetCache(cachekey);
            }
            else
            {

                List<string> list = new List<string>();
                SqlLib sl = new SqlLib();
                string strsql = "select District from Knowledge_ProjectProduct group by District";
                DataTable dt = sl.DoExecuteSqlString(strsql);
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    list.Add(SqlLib.GetString(dt.Rows[i]["District"]));
                }
                SetCache(cachekey, list);
                return list;
            }
        }
        #endregion
        #region 返回物业类型
        /// <summary>
        /// Follows the same cache-then-GROUP BY pattern as GetCityNames, but for ProjectCatagory.
        /// </summary>
        public static List<string> GetCatagorys()
        {
            string cachekey = "Knowledge_ProjectProductGetProjectCatagorys@" + tableName;
            if (GetCache(cachekey) != null)
            {
                return (List<string>)GetCache(cachekey);
            }
            else
            {

                List<string> list = new List<string>();
                SqlLib sl = new SqlLib();
                string strsql = "select ProjectCatagory from Knowledge_ProjectProduct group by ProjectCatagory";
                DataTable dt = sl.DoExecuteSqlString(strsql);
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    list.Add(SqlLib.GetString(dt.Rows[i]["ProjectCatagory"]));
                }
                SetCache(cachekey, list);
                return list;
            }
        }
        #endregion
    }
}
