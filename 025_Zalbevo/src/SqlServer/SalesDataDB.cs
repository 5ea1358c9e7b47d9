/*
 * Reads and writes sales statistics rows in the ProjectExpand_SalesData table and builds grouped
 * summaries from them. Each write method calls RemoveAllCache afterwards or beforehand, asking
 * DoCache to drop the entries filed under the table name, which include the single records GetInfo
 * stores. Reads come in three kinds: GetInfo maps one row through RearderBind and caches the
 * model, Count aggregates the table directly, and GetList and GetGroupList hand a table or view
 * name, a WHERE fragment and an ORDER BY to ChangePage for paged, cached results. Caller-supplied
 * sort and group names go through switch statements that map them to fixed column expressions
 * before any text is concatenated into SQL.
 */
using System;
using System.Data;
using System.Text;
using System.Data.SqlClient;
using System.Collections;
using System.Collections.Generic;
using Zalbevo.Model;
namespace Zalbevo.SqlServer
{
    public class SalesDataDB
    {
        /// <summary>
        /// Serves both as the SQL table name and as the parent cache key, which ties every entry
        /// stored through SetCache to this table.
        /// </summary>
        private static readonly string tableName = "ProjectExpand_SalesData";

        #region 缓存操作
        public static void RemoveAllCache()
        {
            Zalbevo.Common.DoCache.RemoveCacheByParentKey(tableName);
        }

        public static void RemoveCache(string key)
        {
            Zalbevo.Common.DoCache.RemoveCache(tableName, key);
        }

        /// <summary>
        /// The value 60 is passed unchanged to DoCache for every entry this class stores.
        /// </summary>
        public static void SetCache(string key, object val)
        {
            Zalbevo.Common.DoCache.SetCache(tableName, key, val, 60);
        }

        public static object GetCache(string key)
        {
            return Zalbevo.Common.DoCache.GetCache(tableName, key);
        }
        #endregion

        #region DataTable转换实体
        /// <summary>
        /// 对象实体绑定数据
        /// </summary>
        /// <param name="dt">datatable数据</param>
        private static SalesDataInfo RearderBind(DataTable dt)
        {
            SalesDataInfo model = new SalesDataInfo();
            if (null != dt && dt.Rows.Count > 0)
            {
                model.ID = SqlLib.GetInt(dt.Rows[0]["ID"]);
                model.Addtime = SqlLib.GetDateTime(dt.Rows[0]["Addtime"]);
                model.Statisticsdate = SqlLib.GetDateTime(dt.Rows[0]["Statisticsdate"]);
                model.CityName = SqlLib.GetString(dt.Rows[0]["CityName"]);
                model.AreaName = SqlLib.GetString(dt.Rows[0]["AreaName"]);
                model.ProType = SqlLib.GetString(dt.Rows[0]["ProType"]);
                model.PriceCount = SqlLib.GetDecimal(dt.Rows[0]["PriceCount"]);
                model.PriceAverage = SqlLib.GetDecimal(dt.Rows[0]["PriceAverage"]);
                model.AreaCount = SqlLib.GetDecimal(dt.Rows[0]["AreaCount"]);
            }
            return model;
        }
        #endregion

        #region 方法
        /// <summary>
        /// 新增一条数据
        /// </summary>
        public static int Add(SalesDataInfo Info)
        {
            int Id = 0;
            SqlLib Sql = new SqlLib();
            StringBuilder strSql = new StringBuilder();
            strSql.Append("INSERT INTO "+tableName+"(");
            strSql.Append("[Addtime] ,[Statisticsdate], [CityName] ,[AreaName],[ProType] ,[PriceCount] ,[PriceAverage],[AreaCount]");
            strSql.Append(")VALUES(");
            strSql.Append("@Addtime,@Statisticsdate, @CityName,@AreaName,@ProType,@PriceCount,@PriceAverage,@AreaCount");
            strSql.Append(")\r\n");
            strSql.Append("select @@IDENTITY as newsid");
            // 创建内容字段
            ArrayList p = new ArrayList();
            p.Add(Sql.CreateParameter("@Addtime", SqlDbType.DateTime, Info.Addtime));
            p.Add(Sql.CreateParameter("@Statisticsdate", SqlDbType.DateTime, Info.Statisticsdate));
            p.Add(Sql.CreateParameter("@CityName", SqlDbType.VarChar, Info.CityName));
            p.Add(Sql.CreateParameter("@AreaName", SqlDbType.VarChar, Info.AreaName));
            p.Add(Sql.CreateParameter("@ProType", SqlDbType.VarChar, Info.ProType));
            p.Add(Sql.CreateParameter("@PriceCount", SqlDbType.Decimal, Info.PriceCount));
            p.Add(Sql.CreateParameter("@PriceAverage", SqlDbType.Decimal, Info.PriceAverage));
            p.Add(Sql.CreateParameter("@AreaCount", SqlDbType.Decimal, Info.AreaCount));
            DataTable dt = Sql.DoExecuteSqlString(strSql.ToString(), p);
            if (null != dt && dt.Rows.Count > 0)
            {
                // 清除缓存
                RemoveAllCache();
                Id = SqlLib.GetInt(dt.Rows[0]["newsid"]);
            }
            return Id;
        }

        /// <summary>
        /// Builds one INSERT and one parameter list per item, keeping the two lists index-aligned,
        /// and hands them to DoTransaction together. The identity select in each statement is
        /// built, but its value is not read here. The cache is cleared whatever DoTransaction
        /// returns, and an empty list still reaches DoTransaction as two empty lists.
        /// </summary>
        public static int AddList(List<SalesDataInfo> list)
        {
            int Result = 0;
            SqlLib Sql = new SqlLib();
            List<string> sqlList = new List<string>();
            List<ArrayList> parametersList = new List<ArrayList>();
            for (int i = 0; i < list.Count; i++)
            {
                SalesDataInfo Info = list[i];
                StringBuilder strSql = new StringBuilder();
                strSql.Append("INSERT INTO " + tableName + "(");
                strSql.Append("[Addtime] ,[Statisticsdate], [CityName] ,[AreaName],[ProType] ,[PriceCount] ,[PriceAverage],[AreaCount]");
                strSql.Append(")VALUES(");
                strSql.Append("@Addtime,@Statisticsdate, @CityName,@AreaName,@ProType,@PriceCount,@PriceAverage,@AreaCount");
                strSql.Append(")\r\n");
                strSql.Append("select @@IDENTITY as newsid");
                // 创建内容字段
                ArrayList p = new ArrayList();
                p.Add(Sql.CreateParameter("@Addtime", SqlDbType.DateTime, Info.Addtime));
                p.Add(Sql.CreateParameter("@Statisticsdate", SqlDbType.DateTime, Info.Statisticsdate));
                p.Add(Sql.CreateParameter("@CityName", SqlDbType.VarChar, Info.CityName));
                p.Add(Sql.CreateParameter("@AreaName", SqlDbType.VarChar, Info.AreaName));
                p.Add(Sql.CreateParameter("@ProType", SqlDbType.VarChar, Info.ProType));
                p.Add(Sql.CreateParameter("@PriceCount", SqlDbType.Decimal, Info.PriceCount));
                p.Add(Sql.CreateParameter("@PriceAverage", SqlDbType.Decimal, Info.PriceAverage));
                p.Add(Sql.CreateParameter("@AreaCount", SqlDbType.Decimal, Info.AreaCount));
                sqlList.Add(strSql.ToString());
                parametersList.Add(p);
            }
            Result = Sql.DoTransaction(sqlList, parametersList);
            RemoveAllCache();
            return Result;
        }


        /// <summary>
        /// 更新一条数据
        /// </summary>
        public static int Update(SalesDataInfo Info)
        {
            int Result = 0;
            SqlLib Sql = new SqlLib();
            StringBuilder strSql = new StringBuilder();
            strSql.Append("UPDATE " + tableName + " SET ");
            strSql.Append(" [Addtime]=@Addtime ,[Statisticsdate]=@Statisticsdate, [CityName]=@CityName ,[AreaName]=@AreaName,[ProType]=@ProType ,[PriceCount]=@PriceCount ,[PriceAverage]=@PriceAverage,[AreaCount]=@AreaCount");
            strSql.Append(" WHERE ID=@ID");
            // 创建内容字段
            ArrayList p = new ArrayList();
            p.Add(Sql.CreateParameter("@Addtime", SqlDbType.DateTime, Info.Addtime));
            p.Add(Sql.CreateParameter("@Statisticsdate", SqlDbType.DateTime, Info.Statisticsdate));
            p.Add(Sql.CreateParameter("@CityName", SqlDbType.VarChar, Info.CityName));
            p.Add(Sql.CreateParameter("@AreaName", SqlDbType.VarChar, Info.AreaName));
            p.Add(Sql.CreateParameter("@ProType", SqlDbType.VarChar, Info.ProType));
            p.Add(Sql.CreateParameter("@PriceCount", SqlDbType.Decimal, Info.PriceCount));
            p.Add(Sql.CreateParameter("@PriceAverage", SqlDbType.Decimal, Info.PriceAverage));
            p.Add(Sql.CreateParameter("@AreaCount", SqlDbType.Decimal, Info.AreaCount));
            p.Add(Sql.CreateParameter("@ID", SqlDbType.Int, Info.ID));
            Result = Sql.DoExecuteSqlStringNonQuery(strSql.ToString(), p);
            // 清除缓存
            RemoveAllCache();
            return Result;
        }

        /// <summary>
        /// 得到一个对象实体
        /// </summary>
        public static SalesDataInfo GetInfo(int id)
        {
            string key = "SalesDataInfoGetInfo@" + id;
            if (null != GetCache(key))
            {
                return (SalesDataInfo)GetCache(key);
            }
            else
            {
                ArrayList p = new ArrayList();
                SqlLib Sql = new SqlLib();
                p.Add(Sql.CreateParameter("@id", SqlDbType.Int, id));
                string strSql = "select * from " + tableName + " where id=@id ";
                // 得到对象并且绑定
                SalesDataInfo model = RearderBind(Sql.DoExecuteSqlString(strSql, p));
                // 执行缓存
                SetCache(key, model);
                return model;
            }
        }

        /// <summary>
        /// Groups the whole table, or only rows whose Statisticsdate lies inside the range when
        /// isBetween is true, and returns one row per group with its largest id, earliest date,
        /// sums, averaged PriceAverage and row count. Both ordercolumn and groupByColumn must be
        /// non-null because they are lower-cased first. The dates are ignored when isBetween is
        /// false.
        /// </summary>
        public static DataTable Count(string groupByColumn, DateTime startDate, DateTime endDate, bool isBetween, string ordercolumn, OrderType ordertype)
        {
            DataTable Result = new DataTable();
            string column = "PriceCount";
            // Lower-casing first makes the match case-insensitive, and unknown names fall back to
            // PriceCount.
            ordercolumn = ordercolumn.ToLower();
            switch (ordercolumn)
            {
                case "price":
                    column = "PriceCount";
                    break;
                case "average":
                case "priceaverage":
                    column = "PriceAverage";
                    break;
                case "area":
                case "salesarea":
                    column = "AreaCount";
                    break;
                // countdate is not a table column but an alias defined in the inner query. It can
                // be used because the ORDER BY sits on the outer select over t.
                case "countdate":
                    column = "countdate";
                    break;
                default:
                    column = "PriceCount";
                    break;
            }
            groupByColumn = groupByColumn.ToLower();
            // Unknown group names fall back to ProType, so the text placed into GROUP BY is always
            // one of these fixed expressions.
            switch (groupByColumn)
            {
                case "type":
                case "protype":
                case "projecttype":
                    groupByColumn = "ProType";
                    break;
                case "city":
                case "cityname":
                    groupByColumn = "CityName";
                    break;
                case "area":
                case "areaname":
                    groupByColumn = "AreaName";
                    break;
                case "date":
                case "countdate":
                case "statisticsdate":
                    groupByColumn = "statisticsdate";
                    break;
                // week and month group by the datepart number alone, so month 3 of two different
                // years falls into a single group.
                case "week":
                    groupByColumn = "datepart(WEEK,statisticsdate)";
                    break;
                case "month":
                    groupByColumn = "datepart(MONTH,statisticsdate)";
                    break;
                default:
                    groupByColumn = "ProType";
                    break;
            }

            SqlLib Sql = new SqlLib();
            StringBuilder strSql = new StringBuilder();
            ArrayList p = new ArrayList();
            strSql.Append("select * from (");
            // max(Id) gives each group a key that serves as the tiebreaker in the final "id asc".
            strSql.Append("SELECT max([Id]) as id");
            strSql.Append("," + groupByColumn + " as [name]");
            strSql.Append(",min([Statisticsdate]) as [countdate]");
            strSql.Append(",sum([PriceCount]) as [PriceCount]");
            // This is a plain mean of the stored per-row averages, not weighted by area: rows
            // holding 10000 and 20000 give 15000 whatever their AreaCount.
            strSql.Append(",sum([PriceAverage])/COUNT(id) as [PriceAverage]");
            strSql.Append(",sum([AreaCount]) as [AreaCount]");
            strSql.Append(",COUNT(id) as counts");
            strSql.Append(" FROM " + tableName);
            if (isBetween)
            {
                // Both bounds are inclusive DateTime comparisons, so with an endDate at midnight,
                // rows stamped later that same day are excluded.
                strSql.Append(" where [Statisticsdate]>=@startDate and [Statisticsdate]<=@endDate");
                p.Add(Sql.CreateParameter("@startDate", SqlDbType.DateTime, startDate));
                p.Add(Sql.CreateParameter("@endDate", SqlDbType.DateTime, endDate));
            }
            strSql.Append(" group by " + groupByColumn + ") t ");
            // ordertype is written as its enum name, straight into the SQL text after the sort
            // column.
            strSql.Append(" order by " + column + " " + ordertype.ToString() + ", id asc");
            return Sql.DoExecuteSqlString(strSql.ToString(), p);
        }

        /// <summary>
        /// Each GetGroupBy…List wrapper fixes the type argument of GetGroupList and passes
        /// everything else through unchanged.
        /// </summary>
        public static DataTable GetGroupByTypeList(int pagesize, int pageindex, DateTime startDate, DateTime endDate, bool isBetween, string ordercolumn, OrderType ordertype)
        {
            return GetGroupList(pagesize, pageindex, "type", startDate, endDate, isBetween, ordercolumn, ordertype);
        }

        public static DataTable GetGroupByCityList(int pagesize, int pageindex, DateTime startDate, DateTime endDate, bool isBetween, string ordercolumn, OrderType ordertype)
        {
            return GetGroupList(pagesize, pageindex, "city", startDate, endDate, isBetween, ordercolumn, ordertype);
        }

        public static DataTable GetGroupByAreaList(int pagesize, int pageindex, DateTime startDate, DateTime endDate, bool isBetween, string ordercolumn, OrderType ordertype)
        {
            return GetGroupList(pagesize, pageindex, "area", startDate, endDate, isBetween, ordercolumn, ordertype);
        }
        public static DataTable GetGroupByDateList(int pagesize, int pageindex, DateTime startDate, DateTime endDate, bool isBetween, string ordercolumn, OrderType ordertype)
        {
            return GetGroupList(pagesize, pageindex, "date", startDate, endDate, isBetween, ordercolumn, ordertype);
        }
        public static DataTable GetGroupByMonthList(int pagesize, int pageindex, DateTime startDate, DateTime endDate, bool isBetween, string ordercolumn, OrderType ordertype)
        {
            return GetGroupList(pagesize, pageindex, "month", startDate, endDate, isBetween, ordercolumn, ordertype);
        }
        public static DataTable GetGroupByWeekList(int pagesize, int pageindex, DateTime startDate, DateTime endDate, bool isBetween, string ordercolumn, OrderType ordertype)
        {
            return GetGroupList(pagesize, pageindex, "week", startDate, endDate, isBetween, ordercolumn, ordertype);
        }
        /// <summary>
        /// Pages over one of six views chosen by type. For example, "City" lower-cases to "city"
        /// and reads ProjectExpand_View_SalesDataBycity. An empty or unrecognised type falls back
        /// to "type", and a null type throws at Equals.
        /// </summary>
        public static DataTable GetGroupList(int pagesize, int pageindex, string type, DateTime startDate, DateTime endDate, bool isBetween, string ordercolumn, OrderType ordertype)
        {
            ChangePage Page = new ChangePage();
            Page.SetPageSize = pagesize;
            Page.SetPageIndex = pageindex;
            Page.IsCacheData = true;
            if (type.Equals("")) type = "type";
            type = type.ToLower();
            switch (type)
            {
                case "type":
                case "city":
                case "area":
                case "date":
                case "week":
                case "month":
                    break;
                default:
                    type = "type";
                    break;
            }
            string Table = "ProjectExpand_View_SalesDataBy" + type;
            // Every argument that shapes the result appears in the key, separated by $, so
            // different pages, ranges or sort orders are cached apart.
            Page.SetCacheKey = Table + "$" + pagesize + "$" + pageindex + "$" + startDate.ToString("yyyy-MM-dd HH:mm:ss") + "$" + endDate.ToString("yyyy-MM-dd HH:mm:ss") + "$" + isBetween.ToString() + "$" + ordercolumn + "$" + ordertype.ToString();
            SqlLib Sql = new SqlLib();
            StringBuilder strSqlWhere = new StringBuilder();
            ArrayList p = new ArrayList();
            if (isBetween)
            {
                // A view row is kept when either its startDate or its endDate falls inside the
                // range, with bounds inclusive. A row whose dates both lie outside the range on
                // opposite sides is therefore not matched.
                strSqlWhere.Append(" and (([startDate] between @startDate and @endDate) or ([endDate] between @startDate and @endDate))");
                p.Add(Sql.CreateParameter("@startDate", SqlDbType.DateTime, startDate));
                p.Add(Sql.CreateParameter("@endDate", SqlDbType.DateTime, endDate));
            }

            string column = "startDate";
            ordercolumn = ordercolumn.ToLower();
            switch (ordercolumn)
            {
                case "start":
                case "startdate":
                // countdate, the name Count uses for its date column, also sorts by startDate
                // here. Unknown names fall back to startDate too.
                case "countdate":
                    column = "[startDate]";
                    break;
                case "end":
                case "enddate":
                    column = "[endDate]";
                    break;
                case "price":
                    column = "PriceCount";
                    break;
                case "average":
                case "priceaverage":
                    column = "PriceAverage";
                    break;
                case "area":
                case "salesarea":
                    column = "AreaCount";
                    break;
                default:
                    column = "startDate";
                    break;
            }
            return Page.GetDataTable(Table, "*", "id", strSqlWhere.ToString(), " order by " + column + " " + ordertype.ToString() + ", id asc", p);
        }
        /// <summary>
        /// Pages over raw table rows, optionally limited to a Statisticsdate range and to rows
        /// whose CityName contains q. An empty q adds no city filter. The cache key ends with q, so
        /// each search text gets its own cached pages.
        /// </summary>
        public static DataTable GetList(int pagesize, int pageindex, DateTime startDate, DateTime endDate, bool isBetween, string q, string ordercolumn, OrderType ordertype)
        {
            ChangePage Page = new ChangePage();
            Page.SetPageSize = pagesize;
            Page.SetPageIndex = pageindex;
            Page.IsCacheData = true;
            Page.SetCacheKey = tableName + "$" + pagesize + "$" + pageindex + "$" + startDate.ToString("yyyy-MM-dd HH:mm:ss") + "$" + endDate.ToString("yyyy-MM-dd HH:mm:ss")+ "$" + isBetween.ToString() + "$" + ordercolumn + "$" + ordertype.ToString() +"$"+ q;
            SqlLib Sql = new SqlLib();
            StringBuilder strSqlWhere = new StringBuilder();
            ArrayList p = new ArrayList();
            if (isBetween)
            {
                // Each WHERE fragment in this class begins with " and", so the optional clauses
                // can be appended one after another.
                strSqlWhere.Append(" and [Statisticsdate]>=@startDate and [Statisticsdate]<=@endDate");
                p.Add(Sql.CreateParameter("@startDate", SqlDbType.DateTime, startDate));
                p.Add(Sql.CreateParameter("@endDate", SqlDbType.DateTime, endDate));
            }
            if (q != "")
            {
                // The wildcards are concatenated in SQL around the parameter, so q is matched as a
                // substring: "abc" becomes LIKE '%abc%'. Any % or _ inside q still acts as a LIKE
                // wildcard.
                strSqlWhere.Append(" and CityName like '%' + @q + '%'");
                p.Add(Sql.CreateParameter("@q", SqlDbType.VarChar, q));
            }

            // Unknown sort names fall back to Statisticsdate, ascending or descending according to
            // ordertype.
            string column = "Statisticsdate";
            ordercolumn = ordercolumn.ToLower();
            switch (ordercolumn)
            {
                case "counttime":
                    column = "[Statisticsdate]";
                    break;
                case "price":
                    column = "PriceCount";
                    break;
                case "average":
                case "priceaverage":
                    column = "PriceAverage";
                    break;
                case "area":
                case "salesarea":
                    column = "AreaCount";
                    break;
                default:
                    column = "Statisticsdate";
                    break;
            }
            return Page.GetDataTable(tableName, "*", "id", strSqlWhere.ToString(), " order by " + column + " " + ordertype.ToString() + ", id asc", p);
        }
        /// <summary>
        /// Because id is an int, the concatenated text can hold only digits and an optional minus
        /// sign. The cache is cleared before the delete runs, including when no row matches.
        /// </summary>
        public static int DeleteForever(int id)
        {
            string strSql = "delete " + tableName + " where id=" + id;
            SqlLib Sql = new SqlLib();
            // 清除缓存
            RemoveAllCache();
            return Sql.DoExecuteSqlStringNonQuery(strSql);
        }

        /// <summary>
        /// Takes a comma-separated id list, trimming each entry and dropping any that does not
        /// parse as an int. For example, " 3, x,7" runs "where id in(3,7)". A null ids is treated
        /// as an empty string.
        /// </summary>
        public static int DeleteForever(string ids)
        {
            List<string> idList = new List<string>();
            foreach (string s in (ids ?? "").Split(','))
            {
                int n;
                // Adding n.ToString() rather than s puts only normalised integer text into the
                // SQL, so "007" becomes "7".
                if (int.TryParse(s.Trim(), out n)) idList.Add(n.ToString());
            }
            // If no entry parses, nothing runs and 0 is returned.
            if (idList.Count == 0) return 0;
            string strSql = "delete " + tableName + " where id in(" + string.Join(",", idList) + ")";
            SqlLib Sql = new SqlLib();
            // 清除缓存
            RemoveAllCache();
            return Sql.DoExecuteSqlStringNonQuery(strSql);
        }


        #endregion 方法
    }
}
