/*
 * Reads and writes rows of the news table through SqlLib, and caches read results in DoCache under
 * one parent key, the table name. Every write (Add, Update, Delete, DeleteForever) calls
 * RemoveAllCache, so all cached lookups, lists and rankings are dropped together rather than one
 * by one. Single-record reads map the first row of a DataTable into a NewsInfo through
 * RearderBind, while list reads return the DataTable itself. Delete only marks rows with the
 * DELETE status, and the lookup and list reads filter those rows out. The hit rankings count rows
 * in a read-log table inside a date window; GetThisWeekHits and GetThisMonthHits work out that
 * window and then call GetTopList.
 */
using System;
using System.Collections;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using Zalbevo.Common;
using Zalbevo.Model;

namespace Zalbevo.SqlServer
{
    /// <summary>
    /// 数据表 ProjectExpand_News 的数据存储类
    /// </summary>
    public class NewsDB
    {

        /// <summary>
        /// Serves both as the SQL table name and as the parent cache key, so every entry written
        /// through SetCache belongs to one group that RemoveAllCache clears.
        /// </summary>
        private static string tableName = "ProjectExpand_News";

        #region 删除所有缓存

        public static void RemoveAllCache()
        {
            // Drops every entry stored under the table's parent key, whichever read method created
            // it.
            DoCache.RemoveCacheByParentKey(tableName);
        }
        public static void RemoveCache(string key)
        {
            DoCache.RemoveCache(tableName, key);
        }
        public static void SetCache(string key, object val)
        {
            // Every entry gets the same fixed 60 passed to DoCache; callers cannot choose their
            // own value.
            DoCache.SetCache(tableName, key, val, 60);
        }
        public static object GetCache(string key)
        {
            // Callers treat a null result as a cache miss and then run their query.
            return DoCache.GetCache(tableName, key);
        }

        #endregion


        /// <summary>
        /// 获取实体信息
        /// </summary>
        /// <param name="dt">数据集</param>
        /// <returns>实体信息</returns>
        static NewsInfo RearderBind(DataTable dt)
        {
            // A null or empty table still yields a NewsInfo with default field values, never null,
            // so a missing record cannot be spotted by a null check; only the first row is read if
            // there are more.
            NewsInfo Info = new NewsInfo();
            if (dt != null && dt.Rows.Count > 0)
            {
                Info.NewsID = SqlLib.GetInt(dt.Rows[0]["NewsID"]);
                Info.ClassID = SqlLib.GetInt(dt.Rows[0]["ClassID"]);
                Info.Title = SqlLib.GetString(dt.Rows[0]["Title"]);
                Info.Title2 = SqlLib.GetString(dt.Rows[0]["Title2"]);
                Info.Images = SqlLib.GetString(dt.Rows[0]["Images"]);
                Info.Author = SqlLib.GetString(dt.Rows[0]["Author"]);
                Info.Source = SqlLib.GetString(dt.Rows[0]["Source"]);
                Info.Summary = SqlLib.GetString(dt.Rows[0]["Summary"]);
                Info.Details = SqlLib.GetString(dt.Rows[0]["Details"]);
                Info.OrderID = SqlLib.GetInt(dt.Rows[0]["OrderID"]);
                // Status is stored as the enum name, which Add and Update write with
                // Status.ToString(), so it is parsed back through ClassInfo.StringToStatusType.
                Info.Status = ClassInfo.StringToStatusType(dt.Rows[0]["Status"]);
                Info.Veiws = SqlLib.GetInt(dt.Rows[0]["Veiws"]);
                Info.Recommend = SqlLib.GetString(dt.Rows[0]["Recommend"]);
                Info.PublishTime = SqlLib.GetDateTime(dt.Rows[0]["PublishTime"]);
                Info.CreateUserID = SqlLib.GetInt(dt.Rows[0]["CreateUserID"]);
                Info.CreateDate = SqlLib.GetDateTime(dt.Rows[0]["CreateDate"]);
                Info.UpdateUserID = SqlLib.GetInt(dt.Rows[0]["UpdateUserID"]);
                Info.UpdateDate = SqlLib.GetDateTime(dt.Rows[0]["UpdateDate"]);
            }
            return Info;
        }

        #region 插入数据记录,传入NewsInfo

        /// <summary>
        /// 插入新闻
        /// </summary>
        /// <param name="Info">新闻实体</param>
        /// <returns>返回新闻新的ID</returns>
        public static int Add(NewsInfo Info)
        {
            // Stays 0 when the batch returns no row, so 0 tells the caller that no new ID came
            // back.
            int newsid = 0;
            SqlLib SqlHelper = new SqlLib();

            StringBuilder Sql = new StringBuilder();
            // The INSERT and a SELECT of @@IDENTITY run as one batch, so the new key returns as a
            // one-row result in column "newsid"; NewsID itself is left out of the column list
            // because the database assigns it.
            Sql.Append("INSERT INTO " + tableName + "(");
            Sql.Append("[ClassID],[Title],[Title2],[Images],[Author],[Source],[Summary],[Details],[OrderID],[Status],[Veiws],[Recommend],[PublishTime],[CreateUserID],[CreateDate],[UpdateUserID],[UpdateDate]");
            Sql.Append(")VALUES(");
            Sql.Append("@ClassID,@Title,@Title2,@Images,@Author,@Source,@Summary,@Details,@OrderID,@Status,@Veiws,@Recommend,@PublishTime,@CreateUserID,@CreateDate,@UpdateUserID,@UpdateDate");
            Sql.Append(")\r\n");
            Sql.Append("select @@IDENTITY as newsid");
            ArrayList Param = new ArrayList();
            Param.Add(SqlHelper.CreateParameter("@ClassID", SqlDbType.Int, Info.ClassID));
            Param.Add(SqlHelper.CreateParameter("@Title", SqlDbType.VarChar, Info.Title));
            Param.Add(SqlHelper.CreateParameter("@Title2", SqlDbType.VarChar, Info.Title2));
            Param.Add(SqlHelper.CreateParameter("@Images", SqlDbType.VarChar, Info.Images));
            Param.Add(SqlHelper.CreateParameter("@Author", SqlDbType.VarChar, Info.Author));
            Param.Add(SqlHelper.CreateParameter("@Source", SqlDbType.VarChar, Info.Source));
            Param.Add(SqlHelper.CreateParameter("@Summary", SqlDbType.VarChar, Info.Summary));
            Param.Add(SqlHelper.CreateParameter("@Details", SqlDbType.VarChar, Info.Details));
            Param.Add(SqlHelper.CreateParameter("@OrderID", SqlDbType.Int, Info.OrderID));
            Param.Add(SqlHelper.CreateParameter("@Status", SqlDbType.VarChar, Info.Status.ToString()));
            Param.Add(SqlHelper.CreateParameter("@Veiws", SqlDbType.Int, Info.Veiws));
            Param.Add(SqlHelper.CreateParameter("@Recommend", SqlDbType.VarChar, Info.Recommend));
            Param.Add(SqlHelper.CreateParameter("@PublishTime", SqlDbType.DateTime, Info.PublishTime));
            Param.Add(SqlHelper.CreateParameter("@CreateUserID", SqlDbType.Int, Info.CreateUserID));
            Param.Add(SqlHelper.CreateParameter("@CreateDate", SqlDbType.DateTime, Info.CreateDate));
            Param.Add(SqlHelper.CreateParameter("@UpdateUserID", SqlDbType.Int, Info.UpdateUserID));
            Param.Add(SqlHelper.CreateParameter("@UpdateDate", SqlDbType.DateTime, Info.UpdateDate));
            DataTable dt = SqlHelper.DoExecuteSqlString(Sql.ToString(), Param);
            if (dt != null && dt.Rows.Count > 0)
            {
                // The cache is cleared only when an ID row came back.
                RemoveAllCache();
                newsid = SqlLib.GetInt(dt.Rows[0]["newsid"]);
            }
            return newsid;
        }

        #endregion

        #region 更新数据

        /// <summary>
        /// 更新新闻
        /// </summary>
        /// <param name="Info">新闻实体</param>
        /// <returns>受影响的行数</returns>
        public static int Update(NewsInfo Info)
        {
            int result = 0;
            SqlLib SqlHelper = new SqlLib();
            StringBuilder Sql = new StringBuilder();
            // Every column except NewsID is overwritten, including CreateUserID and CreateDate, so
            // the caller must pass a fully filled NewsInfo, for example one loaded by GetInfo;
            // otherwise those fields take whatever defaults the object holds.
            Sql.Append("UPDATE " + tableName + " SET ");

            Sql.Append(" [ClassID] = @ClassID,[Title] = @Title,[Title2] = @Title2,[Images] = @Images");
            Sql.Append(",[Author] = @Author,[Source] = @Source,[Summary] = @Summary,[Details] = @Details,[OrderID] = @OrderID");
            Sql.Append(",[Status] = @Status,[Veiws] = @Veiws,[Recommend] = @Recommend,[PublishTime] = @PublishTime");
            Sql.Append(",[CreateUserID] = @CreateUserID,[CreateDate] = @CreateDate,[UpdateUserID] = @UpdateUserID,[UpdateDate] = @UpdateDate");

            Sql.Append(" WHERE NewsID=@NewsID");
            
            ArrayList Param = new ArrayList();
            Param.Add(SqlHelper.CreateParameter("@ClassID", SqlDbType.Int, Info.ClassID));
            Param.Add(SqlHelper.CreateParameter("@Title", SqlDbType.VarChar, Info.Title));
            Param.Add(SqlHelper.CreateParameter("@Title2", SqlDbType.VarChar, Info.Title2));
            Param.Add(SqlHelper.CreateParameter("@Images", SqlDbType.VarChar, Info.Images));
            Param.Add(SqlHelper.CreateParameter("@Author", SqlDbType.VarChar, Info.Author));
            Param.Add(SqlHelper.CreateParameter("@Source", SqlDbType.VarChar, Info.Source));
            Param.Add(SqlHelper.CreateParameter("@Summary", SqlDbType.VarChar, Info.Summary));
            Param.Add(SqlHelper.CreateParameter("@Details", SqlDbType.VarChar, Info.Details));
            Param.Add(SqlHelper.CreateParameter("@OrderID", SqlDbType.Int, Info.OrderID));
            Param.Add(SqlHelper.CreateParameter("@Status", SqlDbType.VarChar, Info.Status.ToString()));
            Param.Add(SqlHelper.CreateParameter("@Veiws", SqlDbType.Int, Info.Veiws));
            Param.Add(SqlHelper.CreateParameter("@Recommend", SqlDbType.VarChar, Info.Recommend));
            Param.Add(SqlHelper.CreateParameter("@PublishTime", SqlDbType.DateTime, Info.PublishTime));
            Param.Add(SqlHelper.CreateParameter("@CreateUserID", SqlDbType.Int, Info.CreateUserID));
            Param.Add(SqlHelper.CreateParameter("@CreateDate", SqlDbType.DateTime, Info.CreateDate));
            Param.Add(SqlHelper.CreateParameter("@UpdateUserID", SqlDbType.Int, Info.UpdateUserID));
            Param.Add(SqlHelper.CreateParameter("@UpdateDate", SqlDbType.DateTime, Info.UpdateDate));
            Param.Add(SqlHelper.CreateParameter("@NewsID", SqlDbType.Int, Info.NewsID));
            // The affected row count is 0 when no row has the given NewsID.
            result = SqlHelper.DoExecuteSqlStringNonQuery(Sql.ToString(), Param);

            // The cache is cleared even when no row matched.
            RemoveAllCache();
            return result;
        }

        #endregion

        #region  获取数据

        #region 获取单条数据
        /// <summary>
        /// 根据新闻编号获取新闻实体
        /// </summary>
        /// <param name="newsid">新闻编号</param>
        /// <returns>新闻实体</returns>
        public static NewsInfo GetInfo(int newsid)
        {
            ArrayList Param = new ArrayList();
            SqlLib SqlHelper = new SqlLib();
            Param.Add(SqlHelper.CreateParameter("@newsid", SqlDbType.Int, newsid));
            // Soft-deleted rows are skipped, so a deleted ID yields an empty NewsInfo; rows of any
            // other status are returned.
            string sql = "select * from " + tableName + " where newsid=@newsid and status!='" + StatusType.DELETE + "'";
            NewsInfo Info = RearderBind(SqlHelper.DoExecuteSqlString(sql, Param));
            return Info;
        }
        /// <summary>
        /// 根据分类编号获取新闻上一条的实体
        /// </summary>
        /// <param name="classid">分类编号</param>
        /// <param name="newsid">新闻编号</param>
        /// <returns>新闻实体</returns>
        public static NewsInfo GetPrevInfo(int classid, int newsid)
        {
            // For classid 3 and newsid 10 the key is "NewsGetPrevInfo@3$10".
            string cachekey = "NewsGetPrevInfo@" + classid + "$" + newsid;
            // RearderBind never returns null, so "no previous record" is cached too, as an empty
            // NewsInfo, and is served here without a query.
            if (GetCache(cachekey) != null) { return (NewsInfo)GetCache(cachekey); }
            ArrayList Param = new ArrayList();
            SqlLib SqlHelper = new SqlLib();
            Param.Add(SqlHelper.CreateParameter("@classid", SqlDbType.Int, classid));
            Param.Add(SqlHelper.CreateParameter("@newsid", SqlDbType.Int, newsid));
            // "Previous" is the highest NewsID below the given one in the same class with NORMAL
            // status; the order follows NewsID, not OrderID or PublishTime.
            string sql = "select top 1 * from " + tableName + " where newsid<@newsid and classid=@classid and status='" + StatusType.NORMAL + "' order by newsid desc";
            NewsInfo Info = RearderBind(SqlHelper.DoExecuteSqlString(sql, Param));
            SetCache(cachekey, Info);
            return Info;
        }
        /// <summary>
        /// 根据分类编号获取新闻下一条的实体
        /// </summary>
        /// <param name="classid">分类编号</param>
        /// <param name="newsid">新闻编号</param>
        /// <returns>新闻实体</returns>
        public static NewsInfo GetNextInfo(int classid, int newsid)
        {
            string cachekey = "NewsGetNextInfo@" + classid + "$" + newsid;
            if (GetCache(cachekey) != null) { return (NewsInfo)GetCache(cachekey); }
            ArrayList Param = new ArrayList();
            SqlLib SqlHelper = new SqlLib();
            Param.Add(SqlHelper.CreateParameter("@classid", SqlDbType.Int, classid));
            Param.Add(SqlHelper.CreateParameter("@newsid", SqlDbType.Int, newsid));
            // Mirrors GetPrevInfo: it takes the lowest NewsID above the given one, same class,
            // NORMAL status only.
            string sql = "select top 1 * from " + tableName + " where newsid>@newsid and classid=@classid and status='" + StatusType.NORMAL + "' order by newsid asc";
            NewsInfo Info = RearderBind(SqlHelper.DoExecuteSqlString(sql, Param));
            SetCache(cachekey, Info);
            return Info;
        }
        #endregion
        #region 获取列表

        /// <summary>
        /// 分页获取数据列表
        /// </summary>
        /// <param name="pagesize">每页大小</param>
        /// <param name="pageindex">当前页码</param>
        /// <param name="q">关健字</param>
        /// <param name="status">状态</param>
        /// <param name="classid">分类ID</param>
        /// <param name="recommend">推荐参数</param>
        /// <param name="startDate">开始时间</param>
        /// <param name="endDate">结束时间</param>
        /// <param name="isBetween">日期有效</param>
        /// <param name="ordercolumn">排序字段</param>
        /// <param name="ordertype">排序方式</param>
        /// <returns>包含实体的泛型集合</returns>
        #region GetList
        public static DataTable GetList(int pagesize, int pageindex, string q, StatusType status, int classid, string recommend, DateTime startDate, DateTime endDate, bool isBetween, string ordercolumn, OrderType ordertype)
        {
            ChangePage cp = new ChangePage();
            cp.SetPageSize = pagesize;
            cp.SetPageIndex = pageindex;
            // Paging and caching are handed to ChangePage; this method only builds the key, the
            // filter and the order.
            cp.IsCacheData = true;
            // The key folds in every argument, with dates cut to whole seconds. For example
            // pagesize 10, pageindex 1 and an empty q give a key that starts
            // "ProjectExpand_News$10$1$$".
            cp.SetCacheKey = tableName + "$" + pagesize + "$" + pageindex + "$" + q + "$" + status + "$" + classid + "$" + recommend + "$" + ordercolumn + "$" + ordertype + "$" + startDate.ToString("yyyy-MM-dd HH:mm:ss") + "$" + endDate.ToString("yyyy-MM-dd HH:mm:ss") + "$" + isBetween;
            SqlLib SqlHelper = new SqlLib();

            StringBuilder sb = new StringBuilder();
            // Each condition starts with " and", so sb is a tail of conditions that ChangePage
            // receives as the filter.
            sb.Append(" and status!='" + StatusType.DELETE + "'");
            ArrayList param = new ArrayList();

            // Only an empty string skips the keyword filter; a null q is not equal to "" and so is
            // added as a parameter.
            if (q != "")
            {
                // The wildcards are joined around the parameter in SQL, so q matches any substring
                // of title or Summary, and any % or _ inside q also act as LIKE wildcards.
                sb.Append(" and ([title] like '%' + @q + '%' or Summary like '%' + @q + '%')");
                param.Add(SqlHelper.CreateParameter("@q", SqlDbType.VarChar, q));
            }
            if (classid > 0)
            {
                // The filter covers the class and every child that ClassDB.GetAllChildsByParentID
                // returns. For classid 5 with children 7 and 9 it becomes "classid in(5,7,9)", and
                // the list holds only integers.
                DataTable ctable = ClassDB.GetAllChildsByParentID(classid);
                string cids = classid.ToString();
                for (int i = 0; i < ctable.Rows.Count; ++i)
                { cids += "," + SqlLib.GetInt(ctable.Rows[i]["classid"]); }
                sb.Append(" and classid in(" + cids + ")");
            }
            // StatusType.NULL means no status filter at all.
            if (status != StatusType.NULL)
            {
                sb.Append(" and ([status]=@status or @status='')");
                param.Add(SqlHelper.CreateParameter("@status", SqlDbType.VarChar, status.ToString()));
            }
            // Applied only when recommend is digits separated by commas, such as "1,3" (the
            // pattern also allows empty pieces like "1,"). A row matches if any listed value is a
            // whole item of its comma-separated Recommend column, because both sides are wrapped
            // in commas: "3" matches ",1,3," but not ",13,".
            if (Utils.IsMatch(recommend, @"^\d+(,\d*)*$"))
            {
                sb.Append(" and exists(select 1 from f_splitstr('" + recommend + "',',') where charindex(','+f1+',',',' + " + tableName + ".[Recommend] + ',')>0)");
            }
            if (isBetween)
            {
                sb.Append(" and PublishTime>=@startDate and PublishTime<=@endDate");
                param.Add(SqlHelper.CreateParameter("@startDate", SqlDbType.DateTime, startDate));
                param.Add(SqlHelper.CreateParameter("@endDate", SqlDbType.DateTime, endDate));
            }

            string strOrder = "orderid";
            // A null ordercolumn throws here. "hits" and "veiws" both sort by view count, and
            // "addtime" or any unknown name sorts by PublishTime, so the starting "orderid" value
            // is always replaced.
            switch (ordercolumn.ToLower())
            {
                case "classid": strOrder = "[classid]"; break;
                case "status" : strOrder = "status"; break;
                case "orderid": strOrder = "orderid"; break;
                case "hits" : case "veiws" : strOrder = "Veiws"; break;
                case "addtime": strOrder = "PublishTime"; break;
                default: strOrder = "PublishTime"; break;
            }
            // The name of the OrderType value is written directly after the column; newsid desc
            // breaks ties so rows with equal sort values keep a fixed order from page to page.
            DataTable dt = cp.GetDataTable(tableName, "*", "newsid", sb.ToString(), " order by " + strOrder + " " + ordertype + ",newsid desc", param);

            return dt;
        }

        public static DataTable GetList(int pagesize, int pageindex, StatusType status, int classid, string recommend, DateTime startDate, DateTime endDate, bool isBetween, string ordercolumn, OrderType ordertype)
        {
            // Same query without a keyword filter.
            return GetList(pagesize, pageindex, "", status, classid, recommend, startDate, endDate, isBetween, ordercolumn, ordertype);
        }
        #endregion

        /// <summary>
        /// 获取数据列表,根据逗号分隔符
        /// </summary>
        /// <param name="idList">ID列表</param>
        /// <returns>包含实体的泛型集合</returns>
        public static DataTable GetList(string idList)
        {
            // A list that fails SqlLib.IsIdList returns an empty table without a query or a cache
            // entry.
            if (!SqlLib.IsIdList(idList)) return new DataTable();

            string cachekey = "NewsGetListByIdList@" + idList;
            if (GetCache(cachekey) != null) { return (DataTable)GetCache(cachekey); }

            StringBuilder Sql = new StringBuilder();
            Sql.Append("select * from " + tableName + " as t");
            // Each newsid is converted to nvarchar and compared with the split pieces, so the
            // match is textual.
            Sql.Append(" where status!='" + StatusType.DELETE + "' and exists(select 1 from f_splitstr('" + idList + "',',') where [f1]=convert(nvarchar(36),t.newsid))");
            // The order follows each ID's position in the list wrapped in commas. For "8,3,5",
            // ",8," is found at 1, ",3," at 3 and ",5," at 5, so the rows come back as 8, 3, 5.
            Sql.Append(" order by charindex(',' + convert(nvarchar(36),newsid) + ',' , '," + idList + ",') asc");
            DataTable dt = new SqlLib().DoExecuteSqlString(Sql.ToString());

            // The key is the raw list, so the same IDs in a different order are cached separately.
            SetCache(cachekey, dt);
            return dt;
        }
        #endregion
        #region 获取数量
        /// <summary>
        /// 获取新闻最大的排序编号，该分类为空时为0
        /// </summary>
        /// <param name="classid">新闻分类编号</param>
        /// <returns>新闻最大排序编号</returns>
        public static int GetMaxOrderID(int classid)
        {
            SqlLib SqlHelper = new SqlLib();
            // Only the first row's orderid is used; soft-deleted rows count too, because there is
            // no status filter, and an empty class leaves the result at 0.
            string Sql = "select top 2 orderid from " + tableName + " where classid=" + classid + " order by orderid desc";
            DataTable dt = SqlHelper.DoExecuteSqlString(Sql);
            int result = 0;
            if (dt.Rows.Count > 0) result = SqlLib.GetInt(dt.Rows[0]["orderid"]);
            return result;
        }
        #endregion
        #endregion

        #region 在数据库中删除数据

        #region 删除数据

        /// <summary>
        /// 删除多条新闻记录(设置为删除)
        /// </summary>
        /// <param name="idlist">编号字符串</param>
        /// <returns>返回受影响的行数</returns>
        public static int Delete(string idlist)
        {
            // An invalid list returns 0 before the cache is touched.
            if (!SqlLib.IsIdList(idlist)) return 0;
            string Sql = "update [" + tableName + "] set [status]='" + StatusType.DELETE + "' where newsid in(" + idlist + ")";
            SqlLib SqlHelper = new SqlLib();
            RemoveAllCache();
            return SqlHelper.DoExecuteSqlStringNonQuery(Sql);
        }

        /// <summary>
        /// 删除一条新闻记录(设置为删除)
        /// </summary>
        /// <param name="newsid">新闻编号</param>
        /// <returns>返回受影响的行数</returns>
        public static int Delete(int newsid)
        {
            // Soft delete: the row stays and only its status changes, so an Update with another
            // status makes it visible again.
            string Sql = "update " + tableName + " set [status]='" + StatusType.DELETE + "' where newsid=" + newsid;
            SqlLib SqlHelper = new SqlLib();
            RemoveAllCache();
            return SqlHelper.DoExecuteSqlStringNonQuery(Sql);
        }

        /// <summary>
        /// 永久删除多条新闻记录
        /// </summary>
        /// <param name="idlist">编号字符串</param>
        /// <returns>返回受影响的行数</returns>
        public static int DeleteForever(string idlist)
        {
            if (!SqlLib.IsIdList(idlist)) return 0;
            // Removes the rows outright, whatever their status.
            string Sql = "delete " + tableName + " where newsid in(" + idlist + ")";
            SqlLib SqlHelper = new SqlLib();
            RemoveAllCache();
            return SqlHelper.DoExecuteSqlStringNonQuery(Sql);
        }

        /// <summary>
        /// 永久删除一条新闻记录
        /// </summary>
        /// <param name="newsid">新闻编号</param>
        /// <returns>返回受影响的行数</returns>
        public static int DeleteForever(int newsid)
        {
            string Sql = "delete " + tableName + " where newsid=" + newsid;
            SqlLib SqlHelper = new SqlLib();
            RemoveAllCache();
            return SqlHelper.DoExecuteSqlStringNonQuery(Sql);
        }
        #endregion
        #endregion

        public static DataTable GetTopList(int pagesize, StatusType status, DateTime startDate, DateTime endDate, bool isBetween)
        {
            // The key is built before pagesize is clamped, so 0 and 1 get separate entries with
            // the same result.
            string cachekey = "GetTopList@" + "$" + pagesize + "$" + status + "$" + startDate.ToString("yyyy-MM-dd HH:mm:ss") + "$" + endDate.ToString("yyyy-MM-dd HH:mm:ss") + "$" + isBetween;
            if (GetCache(cachekey) != null) { return (DataTable)GetCache(cachekey); }

            ArrayList param = new ArrayList();
            SqlLib SqlHelper = new SqlLib();
            StringBuilder Sql = new StringBuilder();

            // Raised to at least 1 so TOP always gets a positive count.
            if (pagesize < 1) pagesize = 1;
            Sql.AppendLine("SELECT top " + pagesize + " *,");
            // A correlated subquery counts read-log rows for each news row as Hits; the
            // unqualified [NewsID] refers to the read-log column, compared with y.NewsID from the
            // outer table.
            Sql.AppendLine("(SELECT COUNT([NewsID]) as Hits ");
            Sql.AppendLine(" FROM [ProjectExpand_NewsReadLog]");
            Sql.AppendLine(" where y.NewsID=[NewsID]");
            if (isBetween)
            {
                // With isBetween set, only reads logged inside the window count; news rows
                // themselves are not filtered by date.
                Sql.AppendLine("  and CreateDate>=@startDate and CreateDate<=@endDate");
                param.Add(SqlHelper.CreateParameter("@startDate", SqlDbType.DateTime, startDate));
                param.Add(SqlHelper.CreateParameter("@endDate", SqlDbType.DateTime, endDate));
            }
            Sql.AppendLine(") as Hits");
            Sql.AppendLine("FROM " + tableName + " as y");
            // "1=1" lets the optional status condition begin with "and".
            Sql.AppendLine(" where 1=1");
            if (status != StatusType.NULL)
            {
                Sql.AppendLine(" and (y.[status]=@status or @status='')");
                param.Add(SqlHelper.CreateParameter("@status", SqlDbType.VarChar, status.ToString()));
            }
            // Most-read first, with the newer NewsID first on ties; soft-deleted rows drop out
            // only through the status filter.
            Sql.AppendLine("  order by [Hits] desc, NewsID desc");
            DataTable dt = SqlHelper.DoExecuteSqlString(Sql.ToString(), param);

            SetCache(cachekey, dt);
            return dt;
        }

        /// <summary>
        /// 获取本周
        /// </summary>
        /// <param name="dt"></param>
        public static DateTime GetSunday(DateTime dt)
        {
            // An enum's hash code is its integer value, with Sunday 0 through Saturday 6, so a
            // Wednesday (3) goes back 3 days to the preceding Sunday; the time of day is kept.
            return dt.AddDays(-dt.DayOfWeek.GetHashCode());
        }

        /// <summary>
        /// 获得本周统计
        /// </summary>
        public static DataTable GetThisWeekHits(int pagesize)
        {
            DateTime StartWeek;

            // For a Wednesday the 15th this gives Sunday the 12th, and the next steps move it to
            // Monday the 13th.
            DateTime curSunday = GetSunday(DateTime.Now);
            // On a Sunday the current week began on the Monday six days earlier.
            if (DateTime.Now.DayOfWeek == DayOfWeek.Sunday) curSunday = curSunday.AddDays(-7);
            curSunday = curSunday.AddDays(1);
            // Formatting to a date and parsing it back sets the time to midnight.
            StartWeek = DateTime.Parse(curSunday.ToString("yyyy-MM-dd"));

            // Counts reads from Monday midnight up to now, for NORMAL news only.
            return GetTopList(pagesize, StatusType.NORMAL, StartWeek, DateTime.Now, true);
        }

        /// <summary>
        /// 获得本月统计
        /// </summary>
        public static DataTable GetThisMonthHits(int pagesize)
        {
            DateTime StartMonth;

            DateTime curDate = DateTime.Now;
            // Day 17 goes back 16 days to day 1 of the same month.
            curDate = curDate.AddDays(-DateTime.Now.Day + 1);
            // Cut to midnight, so the window starts at the month's first moment.
            StartMonth = DateTime.Parse(curDate.ToString("yyyy-MM-dd"));

            return GetTopList(pagesize, StatusType.NORMAL, StartMonth, DateTime.Now, true);
        }

        /// <summary>
        /// 获取我曾经读过的内容
        /// </summary>
        public static DataTable GetMyReadList(int pagesize, int userid, StatusType status)
        {
            // Cached per user, status and size, and cleared by any write.
            string cachekey = "GetMyReadList@" + tableName + "$" + pagesize + "$" + status + "$" + userid;
            if (GetCache(cachekey) != null) { return (DataTable)GetCache(cachekey); }

            ArrayList param = new ArrayList();
            SqlLib SqlHelper = new SqlLib();
            StringBuilder Sql = new StringBuilder();
            if (pagesize < 1) pagesize = 1;
            Sql.AppendLine("SELECT top " + pagesize + " *  FROM " + tableName);
            // The grouped subquery lists each news item the user has read once, however often it
            // was read.
            Sql.AppendLine("  where [NewsID] in(");
            Sql.AppendLine("  SELECT [NewsID] from [ProjectExpand_NewsReadLog]");
            Sql.AppendLine("  where [UserID]=@UserID group by [NewsID]");
            param.Add(SqlHelper.CreateParameter("@UserID", SqlDbType.Int, userid));
            Sql.AppendLine(") ");
            if (status != StatusType.NULL)
            {
                Sql.AppendLine(" and ([status]=@status or @status='')");
                param.Add(SqlHelper.CreateParameter("@status", SqlDbType.VarChar, status.ToString()));
            }
            // Results are sorted by NewsID, not by when the user read them.
            Sql.AppendLine("  order by NewsID desc");
            DataTable dt = SqlHelper.DoExecuteSqlString(Sql.ToString(), param);

            SetCache(cachekey, dt);
            return dt;
        }
    }
}
