/*
 * Stores, loads, lists and ranks market analysis records in the ProjectExpand_MarketAnalysis
 * table, and also reads the ProjectExpand_MarketAnalysisReadLog table to count reads and find what
 * a user has read. Insert, update and delete build parameterised SQL, run it through a SqlLib
 * instance, and then clear every cache entry filed under the table name. Those entries come from
 * three places: the paged GetList (cached by ChangePage), the hit ranking GetTopList, and the
 * per-user read list GetMyReadList. The weekly and monthly hit helpers only work out a start date
 * and then delegate to GetTopList, so they share its cache.
 */
using System.Data;
using System.Collections;
using Zalbevo.Common;
using Zalbevo.Model;
using System.Text;
using System;

namespace Zalbevo.SqlServer
{
    public class MarketAnalysisDB
    {
        /// <summary>
        /// Serves both as the SQL table name and as the parent key of this class's cache group, so
        /// clearing it drops every cached query built here; GetTopList and GetMyReadList spell the
        /// table names out literally instead of using this field.
        /// </summary>
        private static string tableName = "ProjectExpand_MarketAnalysis";

        #region 缓存
        
        /// <summary>
        /// 移除全部资料缓存
        /// </summary>       
        public static void RemoveAllCache() {
            // Every write path calls this so that cached pages and rankings never outlive a change
            // to the table.
            DoCache.RemoveCacheByParentKey(MarketAnalysisDB.tableName);
        }

        /// <summary>
        /// 移除指定资料缓存
        /// </summary>
        /// <param name="key">键</param>
        public static void RemoveCache(string key) {
            DoCache.RemoveCache(MarketAnalysisDB.tableName, key);
        }

        /// <summary>
        /// 设置缓存
        /// </summary>
        /// <param name="key">键</param>
        /// <param name="val">对应值</param>
        public static void SetCache(string key, object val) {
            // Every entry is stored with the value 60 as its lifetime argument; DoCache decides
            // the unit and the eviction behaviour.
            DoCache.SetCache(MarketAnalysisDB.tableName, key, val, 60);
        }
        /// <summary>
        /// 获得缓存
        /// </summary>
        /// <param name="key">键</param>
        /// <returns></returns>
        public static object GetCache(string key) {
            // A null result is treated by the callers below as a cache miss, which triggers a
            // fresh query.
            return DoCache.GetCache(MarketAnalysisDB.tableName, key);
        }

        #endregion
        #region 私有方法
        /// <summary>
        /// 将DataTable内容绑定到实体
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        private static MarketAnalysisInfo RearderBind(DataTable dt) {
            // The entity is created before the row check, so a null or empty table yields a fresh
            // MarketAnalysisInfo with only its constructor defaults, not null; callers cannot tell
            // "not found" from an empty record except by inspecting the fields.
            MarketAnalysisInfo Info = new MarketAnalysisInfo();
            // Only the first row is read, so if a query returns several rows the rest are ignored.
            if (dt != null && dt.Rows.Count > 0) {
                Info.AnalyID = SqlLib.GetInt(dt.Rows[0]["AnalyID"]);
                Info.AnalyCode = SqlLib.GetString(dt.Rows[0]["AnalyCode"]);
                Info.TypeID = SqlLib.GetString(dt.Rows[0]["TypeID"]);
                Info.Title = SqlLib.GetString(dt.Rows[0]["Title"]);
                Info.Title2 = SqlLib.GetString(dt.Rows[0]["Title2"]);
                Info.Images = SqlLib.GetString(dt.Rows[0]["Images"]);
                Info.Author = SqlLib.GetString(dt.Rows[0]["Author"]);
                Info.Source = SqlLib.GetString(dt.Rows[0]["Source"]);
                Info.Summary = SqlLib.GetString(dt.Rows[0]["Summary"]);
                Info.FilePath = SqlLib.GetString(dt.Rows[0]["FilePath"]);
                Info.FlashPath = SqlLib.GetString(dt.Rows[0]["FlashPath"]);
                // ChangeStatus and Status are stored as text and turned back into enums here; Add
                // and Update write them with ToString, so both sides depend on the enum names
                // matching the stored strings.
                Info.ChangeStatus = MarketAnalysisInfo.StringToChangeStatusType(dt.Rows[0]["ChangeStatus"]);
                Info.OrderID = SqlLib.GetFloat(dt.Rows[0]["OrderID"]);
                Info.Status = ClassInfo.StringToStatusType(dt.Rows[0]["Status"]);
                Info.Veiws = SqlLib.GetInt(dt.Rows[0]["Veiws"]);
                Info.VeiwUsers = SqlLib.GetInt(dt.Rows[0]["VeiwUsers"]);
                Info.Recommend = SqlLib.GetString(dt.Rows[0]["Recommend"]);
                Info.PublishTime = SqlLib.GetDateTime(dt.Rows[0]["PublishTime"]);
                Info.CreateUserID = SqlLib.GetInt(dt.Rows[0]["CreateUserID"]);
                Info.CreateDate = SqlLib.GetDateTime(dt.Rows[0]["CreateDate"]);
                Info.UpdateUserID = SqlLib.GetInt(dt.Rows[0]["UpdateUserID"]);
                Info.UpdateDate = SqlLib.GetDateTime(dt.Rows[0]["UpdateDate"]);

            }
            return Info;
        }
        #endregion
        #region 插入方法

        /// <summary>
        /// 添加资料
        /// </summary>
        /// <param name="Info">MarketAnalysisInfo信息实体</param>
        public static int Add(MarketAnalysisInfo Info) {
            // Stays 0 when the insert returns no row, so 0 signals that no new identity was
            // obtained.
            int id = 0;
            SqlLib sqllib = new SqlLib();
            StringBuilder sb = new StringBuilder();
            sb.Append("INSERT INTO " + tableName + "(");
            // AnalyID is left out of the column list because the database assigns it; its value is
            // read back by the select appended below.
            sb.Append("[AnalyCode],[TypeID],[Title],[Title2],[Images],[Author],[Source],[Summary],[FilePath],[FlashPath],[ChangeStatus],[OrderID],[Status],[Veiws],[VeiwUsers],[Recommend],[PublishTime],[CreateUserID],[CreateDate],[UpdateUserID],[UpdateDate]");
            sb.Append(")VALUES(");
            sb.Append("@AnalyCode,@TypeID,@Title,@Title2,@Images,@Author,@Source,@Summary,@FilePath,@FlashPath,@ChangeStatus,@OrderID,@Status,@Veiws,@VeiwUsers,@Recommend,@PublishTime,@CreateUserID,@CreateDate,@UpdateUserID,@UpdateDate");
            sb.Append(")\r\n");
            // Runs in the same batch as the insert, so @@IDENTITY gives the identity value
            // generated in this session, returned as the column newsid.
            sb.Append("select @@IDENTITY as newsid");
            System.Collections.ArrayList parameters = new System.Collections.ArrayList();
            parameters.Add(sqllib.CreateParameter("@AnalyCode", SqlDbType.VarChar, Info.AnalyCode));
            parameters.Add(sqllib.CreateParameter("@TypeID", SqlDbType.VarChar, Info.TypeID));
            parameters.Add(sqllib.CreateParameter("@Title", SqlDbType.VarChar, Info.Title));
            parameters.Add(sqllib.CreateParameter("@Title2", SqlDbType.VarChar, Info.Title2));
            parameters.Add(sqllib.CreateParameter("@Images", SqlDbType.VarChar, Info.Images));
            parameters.Add(sqllib.CreateParameter("@Author", SqlDbType.VarChar, Info.Author));
            parameters.Add(sqllib.CreateParameter("@Source", SqlDbType.VarChar, Info.Source));
            parameters.Add(sqllib.CreateParameter("@Summary", SqlDbType.VarChar, Info.Summary));
            parameters.Add(sqllib.CreateParameter("@FilePath", SqlDbType.VarChar, Info.FilePath));
            parameters.Add(sqllib.CreateParameter("@FlashPath", SqlDbType.VarChar, Info.FlashPath));
            // Enum values are saved by name, the same form RearderBind parses and the list filters
            // compare against.
            parameters.Add(sqllib.CreateParameter("@ChangeStatus", SqlDbType.VarChar, Info.ChangeStatus.ToString()));
            parameters.Add(sqllib.CreateParameter("@OrderID", SqlDbType.Float, Info.OrderID));
            parameters.Add(sqllib.CreateParameter("@Status", SqlDbType.VarChar, Info.Status.ToString()));
            parameters.Add(sqllib.CreateParameter("@Veiws", SqlDbType.Int, Info.Veiws));
            parameters.Add(sqllib.CreateParameter("@VeiwUsers", SqlDbType.Int, Info.VeiwUsers));
            parameters.Add(sqllib.CreateParameter("@Recommend", SqlDbType.VarChar, Info.Recommend));
            parameters.Add(sqllib.CreateParameter("@PublishTime", SqlDbType.DateTime, Info.PublishTime));
            parameters.Add(sqllib.CreateParameter("@CreateUserID", SqlDbType.Int, Info.CreateUserID));
            parameters.Add(sqllib.CreateParameter("@CreateDate", SqlDbType.DateTime, Info.CreateDate));
            parameters.Add(sqllib.CreateParameter("@UpdateUserID", SqlDbType.Int, Info.UpdateUserID));
            parameters.Add(sqllib.CreateParameter("@UpdateDate", SqlDbType.DateTime, Info.UpdateDate));

            DataTable dt = sqllib.DoExecuteSqlString(sb.ToString(), parameters);
            // The cache is cleared only when an id row came back; a failed insert leaves cached
            // lists untouched.
            if (dt != null && dt.Rows.Count > 0) {
                RemoveAllCache();
                id = SqlLib.GetInt(dt.Rows[0]["newsid"]);
            }
            return id;
        }

        #endregion

        #region 更新指定方法

        /// <summary>
        /// 修改资料
        /// </summary>
        /// <param name="Info">MarketAnalysisInfo信息实体</param> 
        public static int Update(MarketAnalysisInfo Info) {
            int i = 0;
            SqlLib sqllib = new SqlLib();
            StringBuilder sb = new StringBuilder();
            sb.Append("UPDATE " + tableName + " SET ");
            // Every column is overwritten, including CreateUserID and CreateDate, so the caller
            // must pass a fully loaded entity (for example one from GetInfo) or those fields are
            // replaced by whatever Info holds.
            sb.Append(" [AnalyCode] = @AnalyCode,[TypeID] = @TypeID,[Title] = @Title,[Title2] = @Title2,[Images] = @Images,[Author] = @Author,[Source] = @Source,[Summary] = @Summary,[FilePath] = @FilePath,[FlashPath] = @FlashPath,[ChangeStatus] = @ChangeStatus,[OrderID] = @OrderID,[Status] = @Status,[Veiws] = @Veiws,[VeiwUsers] = @VeiwUsers,[Recommend] = @Recommend,[PublishTime] = @PublishTime,[CreateUserID] = @CreateUserID,[CreateDate] = @CreateDate,[UpdateUserID] = @UpdateUserID,[UpdateDate] = @UpdateDate ");
            // AnalyID only selects the row and is never changed; it is supplied as the last
            // parameter below.
            sb.Append(" WHERE AnalyID=@AnalyID");
            System.Collections.ArrayList parameters = new System.Collections.ArrayList();
            parameters.Add(sqllib.CreateParameter("@AnalyCode", SqlDbType.VarChar, Info.AnalyCode));
            parameters.Add(sqllib.CreateParameter("@TypeID", SqlDbType.VarChar, Info.TypeID));
            parameters.Add(sqllib.CreateParameter("@Title", SqlDbType.VarChar, Info.Title));
            parameters.Add(sqllib.CreateParameter("@Title2", SqlDbType.VarChar, Info.Title2));
            parameters.Add(sqllib.CreateParameter("@Images", SqlDbType.VarChar, Info.Images));
            parameters.Add(sqllib.CreateParameter("@Author", SqlDbType.VarChar, Info.Author));
            parameters.Add(sqllib.CreateParameter("@Source", SqlDbType.VarChar, Info.Source));
            parameters.Add(sqllib.CreateParameter("@Summary", SqlDbType.VarChar, Info.Summary));
            parameters.Add(sqllib.CreateParameter("@FilePath", SqlDbType.VarChar, Info.FilePath));
            parameters.Add(sqllib.CreateParameter("@FlashPath", SqlDbType.VarChar, Info.FlashPath));
            parameters.Add(sqllib.CreateParameter("@ChangeStatus", SqlDbType.VarChar, Info.ChangeStatus.ToString()));
            parameters.Add(sqllib.CreateParameter("@OrderID", SqlDbType.Float, Info.OrderID));
            parameters.Add(sqllib.CreateParameter("@Status", SqlDbType.VarChar, Info.Status.ToString()));
            parameters.Add(sqllib.CreateParameter("@Veiws", SqlDbType.Int, Info.Veiws));
            parameters.Add(sqllib.CreateParameter("@VeiwUsers", SqlDbType.Int, Info.VeiwUsers));
            parameters.Add(sqllib.CreateParameter("@Recommend", SqlDbType.VarChar, Info.Recommend));
            parameters.Add(sqllib.CreateParameter("@PublishTime", SqlDbType.DateTime, Info.PublishTime));
            parameters.Add(sqllib.CreateParameter("@CreateUserID", SqlDbType.Int, Info.CreateUserID));
            parameters.Add(sqllib.CreateParameter("@CreateDate", SqlDbType.DateTime, Info.CreateDate));
            parameters.Add(sqllib.CreateParameter("@UpdateUserID", SqlDbType.Int, Info.UpdateUserID));
            parameters.Add(sqllib.CreateParameter("@UpdateDate", SqlDbType.DateTime, Info.UpdateDate));
            parameters.Add(sqllib.CreateParameter("@AnalyID", SqlDbType.Int, Info.AnalyID));
            
            // Returns the affected row count as reported by SqlLib, so 0 means no row had that
            // AnalyID.
            i = sqllib.DoExecuteSqlStringNonQuery(sb.ToString(), parameters);
            // Runs whether or not a row matched.
            RemoveAllCache();
            return i;
        }

        #endregion

        /// <summary>
        /// 取得资料
        /// </summary>
        /// <param name="AnalyID"></param>
        /// <returns></returns>
        public static MarketAnalysisInfo GetInfo(int AnalyID) {
            System.Collections.ArrayList parameters = new System.Collections.ArrayList();
            SqlLib sqllib = new SqlLib();
            parameters.Add(sqllib.CreateParameter("@AnalyID", SqlDbType.Int, AnalyID));
            string sql = "select * from " + tableName + " where AnalyID=@AnalyID ";
            MarketAnalysisInfo Info = RearderBind(sqllib.DoExecuteSqlString(sql, parameters));
            return Info;
        }
        #region 清除数据方法

        /// <summary>
        /// 删除指定资料
        /// </summary>
        /// <param name="AnalyID">资料编号</param>
        public static int DeleteForever(int AnalyID) {
            // The id is an int, so concatenating it can only produce digits and an optional minus
            // sign in the SQL text.
            string sql = "delete " + tableName + " where AnalyID=" + AnalyID;
            // The cache is cleared before the delete executes, not after it.
            SqlLib sqllib = new SqlLib(); RemoveAllCache();
            return sqllib.DoExecuteSqlStringNonQuery(sql);
        }

        /// <summary>
        /// 删除指定资料
        /// </summary>
        /// <param name="ids">资料编号列表</param>
        public static int DeleteForever(string ids) {
            // ids is pasted straight into the IN list, so any string that SqlLib.IsIdList rejects
            // returns 0 without touching the database.
            if (!SqlLib.IsIdList(ids)) return 0;
            string sql = "delete " + tableName + " where AnalyID in(" + ids + ")";
            SqlLib sqllib = new SqlLib(); RemoveAllCache();
            return sqllib.DoExecuteSqlStringNonQuery(sql);
        }
        #endregion
        /// <summary>
        /// 取得全部资料集（请使用ChangePage类进行分页）
        /// </summary>
        /// <param name="pagesize">每页记录数</param>
        /// <param name="pageindex">当前页码</param>
        /// <param name="q">模糊查询名称关键字(支持两个关键字以空格隔开)</param>
        /// <param name="status">查询状态</param>
        /// <param name="typeid">分类</param>
        /// <param name="recommend">推荐位</param>
        /// <param name="ordercolumn">排序字段</param>
        /// <param name="ordertype">排序类型</param>
        /// <returns></returns>
        public static DataTable GetList(int pagesize, int pageindex, string q, StatusType status, string typeid, string recommend, DateTime startDate, DateTime endDate, bool isBetween, ChangeStatusType chgStatus, string ordercolumn, OrderType ordertype) {
            ChangePage page = new ChangePage();
            // Every argument is joined into the cache key with a $ separator, and dates are
            // formatted to the second, so two calls share a cached page only when all filters,
            // page and ordering match exactly.
            page.SetCacheKey = tableName + "$" + pagesize + "$" + pageindex + "$" + q + "$" + status.ToString() + "$" + typeid + "$" + recommend + "$" + startDate.ToString("yyyy-MM-dd HH:mm:ss") + "$" + endDate.ToString("yyyy-MM-dd HH:mm:ss") + "$" + isBetween.ToString()
                + "$" + ordercolumn + "$" + ordertype.ToString() + "$" + chgStatus.ToString();
            page.SetPageSize = pagesize;
            page.SetPageIndex = pageindex;
            page.IsCacheData = true;
            SqlLib sqllib = new SqlLib();
            StringBuilder sb = new StringBuilder();
            // Rows whose status equals the name of StatusType.DELETE are always excluded, whatever
            // status filter is passed.
            sb.Append(" and status!='" + StatusType.DELETE + "'");
            System.Collections.ArrayList parameters = new System.Collections.ArrayList();
            // Only the exact empty string skips the keyword filter; any other value, null
            // included, adds the title/summary LIKE condition with @q.
            if (q != "") {
                sb.Append(" and ([title] like '%' + @q + '%' or Summary like '%' + @q + '%')");
                parameters.Add(sqllib.CreateParameter("@q", SqlDbType.VarChar, q));
            }
            if (SqlLib.IsIdList(typeid)) {
                // Matches whole items of a comma-separated typeid column: with typeid "3,12" and a
                // row value "1,12", the text ",1,12," contains ",12,", so the row matches, while a
                // row value "1" would not match "12". The text is inlined, so it must pass
                // IsIdList first.
                sb.Append(" and exists(select 1 from f_splitstr('" + typeid + "',',') where charindex(','+f1+',',',' + " + tableName + ".[typeid] + ',')>0)");
            }
            if (!(status == StatusType.NULL)) {
                // Skipped entirely for StatusType.NULL; otherwise the enum name is compared with
                // the stored status text.
                sb.Append(" and ([status]=@status or @status='')");
                parameters.Add(sqllib.CreateParameter("@status", SqlDbType.VarChar, status.ToString()));
            }
            if (SqlLib.IsIdList(recommend)) {
                // Uses the same whole-item comma match as the typeid filter, applied to the
                // Recommend column.
                sb.Append(" and exists(select 1 from f_splitstr('" + recommend + "',',') where charindex(','+f1+',',',' + " + tableName + ".[Recommend] + ',')>0)");
            }
            if (!(chgStatus == ChangeStatusType.NULL)) {
                sb.Append(" and ([ChangeStatus]=@ChangeStatus or @ChangeStatus='')");
                parameters.Add(sqllib.CreateParameter("@ChangeStatus", SqlDbType.VarChar, chgStatus.ToString()));
            }

            // Both bounds are inclusive, and when isBetween is false the date arguments still
            // affect the cache key but not the query.
            if (isBetween) {
                sb.Append(" and PublishTime>=@startDate and PublishTime<=@endDate");
                parameters.Add(sqllib.CreateParameter("@startDate", SqlDbType.DateTime, startDate));
                parameters.Add(sqllib.CreateParameter("@endDate", SqlDbType.DateTime, endDate));
            }
            string order = "PublishTime";
            // Only these names can reach the ORDER BY, and anything unrecognised sorts by
            // PublishTime; "hits" and "veiws" both sort by Veiws. A null ordercolumn throws here
            // because ToLower is called on it.
            switch (ordercolumn.ToLower()) {
                case "typeid":
                    order = "[typeid]"; break;
                case "status":
                    order = "status"; break;
                case "hits":
                case "veiws":
                    order = "Veiws"; break;
                case "veiwusers":
                    order = "VeiwUsers"; break;
                case "addtime":
                    order = "PublishTime"; break;
                default:
                    order = "PublishTime"; break;
            }

            // The AnalyID desc tie-breaker gives rows with equal sort values a fixed order across
            // pages; ChangePage also receives AnalyID as the key column and does the paging
            // itself.
            DataTable dt = page.GetDataTable(tableName, "*", "AnalyID", sb.ToString(), " order by " + order + " " + ordertype.ToString() + ",AnalyID desc", parameters);
            return dt;
        }


        /// <summary>
        /// 热门的市场分析
        /// </summary>
        /// <param name="pagesize"></param>
        /// <param name="typeid"></param>
        /// <returns></returns>
        public static DataTable GetTopList(int pagesize, StatusType status, string typeid, DateTime startDate, DateTime endDate, bool isBetween, ChangeStatusType chgStatus) {
            // The key does not include the table-name prefix used by GetList, but it is still
            // filed under the table's cache group, so writes clear it too.
            string key = "GetTopList@$" + pagesize + "$" + status.ToString() + "$" + typeid + "$" + startDate.ToString("yyyy-MM-dd HH:mm:ss") + "$" + endDate.ToString("yyyy-MM-dd HH:mm:ss") + "$" + isBetween.ToString() + "$" + chgStatus.ToString();
            if (GetCache(key) != null) { return GetCache(key) as DataTable; }

            System.Collections.ArrayList parameters = new System.Collections.ArrayList();
            SqlLib sqllib = new SqlLib();
            StringBuilder sb = new StringBuilder();
            // Clamping to 1 keeps the TOP clause valid when zero or a negative number is passed.
            if (pagesize < 1) pagesize = 1;
            sb.AppendLine("SELECT top " + pagesize + " *,");
            sb.AppendLine("(SELECT COUNT([AnalyID]) as Hits ");
            sb.AppendLine(" FROM [ProjectExpand_MarketAnalysisReadLog]");
            // Inside the subquery the unqualified [AnalyID] binds to the read-log table, so each
            // record's Hits is the number of log rows that point at it.
            sb.AppendLine(" where y.AnalyID=[AnalyID]");
            if (isBetween) {
                // The date range filters the log's CreateDate, so Hits counts reads in that
                // window, not records published in it.
                sb.AppendLine("  and CreateDate>=@startDate and CreateDate<=@endDate");
                parameters.Add(sqllib.CreateParameter("@startDate", SqlDbType.DateTime, startDate));
                parameters.Add(sqllib.CreateParameter("@endDate", SqlDbType.DateTime, endDate));
            }
            sb.AppendLine(") as Hits");
            sb.AppendLine("FROM [ProjectExpand_MarketAnalysis] as y");
            // The always-true condition lets every optional filter below begin with "and".
            sb.AppendLine(" where 1=1");

            if (!(chgStatus == ChangeStatusType.NULL)) {
                sb.AppendLine("  and y.ChangeStatus=@ChangeStatus");
                parameters.Add(sqllib.CreateParameter("@ChangeStatus", SqlDbType.VarChar, chgStatus.ToString()));
            }
            if (SqlLib.IsIdList(typeid)) {
                // Uses the same comma-wrapped whole-item match as GetList, qualified with the y
                // alias of the outer table.
                sb.AppendLine(" and exists(select 1 from f_splitstr('" + typeid + "',',') where charindex(','+f1+',',',' + y.[typeid] + ',')>0)");
            }
            if (!(status == StatusType.NULL)) {
                sb.AppendLine(" and (y.[status]=@status or @status='')");
                parameters.Add(sqllib.CreateParameter("@status", SqlDbType.VarChar, status.ToString()));
            }
            // Records with equal hit counts fall back to the highest AnalyID first.
            sb.AppendLine("  order by [Hits] desc, AnalyID desc");
            DataTable dt = sqllib.DoExecuteSqlString(sb.ToString(), parameters);
            // The result is cached even when it is null or empty, under a key that includes
            // endDate to the second.
            SetCache(key, dt);
            return dt;
        }

        /// <summary>
        /// 获取一周最后日期（周日）
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        public static DateTime GetSunday(DateTime dt) {
            // DayOfWeek counts Sunday as 0, so this returns the Sunday on or before dt, keeping
            // its time of day: for a Wednesday (3) it goes back three days, and for a Sunday it
            // returns the same day.
            return dt.AddDays(-(int)dt.DayOfWeek);
        }

        /// <summary>
        /// 本周热门的市场分析
        /// </summary>
        /// <param name="pagesize"></param>
        /// <returns></returns>
        public static DataTable GetThisWeekHits(int pagesize, string typeid) {

            // Stepping back one day before finding Sunday and then adding one gives the Monday of
            // a Monday-to-Sunday week: on a Monday this gives the same Monday, and on a Sunday it
            // gives the Monday six days earlier.
            DateTime dt = GetSunday(DateTime.Now.AddDays(-1));
            dt = dt.AddDays(1);
            // Formatting to a date and parsing again drops the time part, so the window starts at
            // midnight.
            DateTime startDate = DateTime.Parse(dt.ToString("yyyy-MM-dd"));
            // The end is DateTime.Now, so the cache key changes from one second to the next and a
            // cached ranking is only reused by calls made within the same second.
            return GetTopList(pagesize, StatusType.NORMAL, typeid, startDate, DateTime.Now, true, ChangeStatusType.DISPOSED);
        }
        /// <summary>
        /// 本周热门的市场分析
        /// </summary>
        /// <param name="pagesize"></param>
        /// <returns></returns>
        public static DataTable GetThisWeekHits(int pagesize) {
            // An empty typeid fails IsIdList in GetTopList, so no type filter is applied.
            return GetThisWeekHits(pagesize, "");
        }

        /// <summary>
        /// 本月热门的市场分析
        /// </summary>
        /// <param name="pagesize"></param>
        /// <param name="typeid">分类id</param>
        /// <returns></returns>
        public static DataTable GetThisMonthHits(int pagesize, string typeid) {
            DateTime dt = DateTime.Now;
            // Subtracting Day minus one days lands on the first of the month: on the 17th it goes
            // back 16 days to the 1st.
            dt = dt.AddDays(-DateTime.Now.Day + 1);
            DateTime startDate = DateTime.Parse(dt.ToString("yyyy-MM-dd"));
            return GetTopList(pagesize, StatusType.NORMAL, typeid, startDate, DateTime.Now, true, ChangeStatusType.DISPOSED);
        }
        /// <summary>
        /// 本月热门的市场分析
        /// </summary>
        /// <param name="pagesize"></param>
        /// <returns></returns>
        public static DataTable GetThisMonthHits(int pagesize) {
            return GetThisMonthHits(pagesize, "");
        }

        /// <summary>
        /// 获取我看过的市场分析列表
        /// </summary>
        /// <param name="pagesize"></param>
        /// <param name="userid"></param>
        /// <param name="chgStatus"></param>
        /// <returns></returns>
        public static DataTable GetMyReadList(int pagesize, int userid, StatusType status, string typeid, ChangeStatusType chgStatus) {
            // The user id is part of the key, so each user's read list is cached separately under
            // the table's cache group.
            string key = "GetMyReadList@$" + pagesize + "$" + status.ToString() + "$" + typeid + "$" + userid + "$" + chgStatus.ToString();
            if (GetCache(key) != null) { return GetCache(key) as DataTable; }
            System.Collections.ArrayList parameters = new System.Collections.ArrayList();
            SqlLib sqllib = new SqlLib();
            StringBuilder sb = new StringBuilder();
            if (pagesize < 1) pagesize = 1;
            // TOP picks the highest AnalyID values among the records the user has read, because of
            // the order by below, not the most recently read records.
            sb.AppendLine("SELECT top " + pagesize + " *  FROM [ProjectExpand_MarketAnalysis] ");
            sb.AppendLine("  where [AnalyID] in(");
            sb.AppendLine("  SELECT [AnalyID] from [ProjectExpand_MarketAnalysisReadLog]");
            // Grouping by AnalyID returns each read record once, however many log rows the user
            // has for it.
            sb.AppendLine("  where [UserID]=@UserID group by [AnalyID]");
            parameters.Add(sqllib.CreateParameter("@UserID", SqlDbType.Int, userid));
            sb.AppendLine(") ");
            if (!(chgStatus == ChangeStatusType.NULL)) {
                sb.AppendLine("  and ChangeStatus=@ChangeStatus");
                parameters.Add(sqllib.CreateParameter("@ChangeStatus", SqlDbType.VarChar, chgStatus.ToString()));
            }
            if (SqlLib.IsIdList(typeid)) {
                // Qualifying with the table name works because the outer FROM uses the table
                // without an alias.
                sb.AppendLine(" and exists(select 1 from f_splitstr('" + typeid + "',',') where charindex(','+f1+',',',' + " + tableName + ".[typeid] + ',')>0)");
            }
            if (!(status == StatusType.NULL)) {
                sb.AppendLine(" and ([status]=@status or @status='')");
                parameters.Add(sqllib.CreateParameter("@status", SqlDbType.VarChar, status.ToString()));
            }
            // The order is by record id only; read time in the log plays no part.
            sb.AppendLine("  order by AnalyID desc");
            DataTable dt = sqllib.DoExecuteSqlString(sb.ToString(), parameters);
            SetCache(key, dt);
            return dt;
        }
        /// <summary>
        /// 获取我看过的市场分析列表
        /// </summary>
        /// <param name="pagesize"></param>
        /// <param name="userid"></param>
        /// <returns></returns>
        public static DataTable GetMyReadList(int pagesize, int userid) {
            // Defaults to normal-status records with ChangeStatusType.DISPOSED and no type filter.
            return GetMyReadList(pagesize, userid, StatusType.NORMAL, "", ChangeStatusType.DISPOSED);
        }
    }
}
