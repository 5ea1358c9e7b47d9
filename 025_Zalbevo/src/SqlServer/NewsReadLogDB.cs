/*
 * Reads and writes rows of the ProjectExpand_NewsReadLog table, each tying a news ID to a user ID,
 * client IP and creation date. Lookups by ID or by user go through a cache whose entries are
 * grouped under the table name, and RearderBind maps the first returned row onto a
 * NewsReadLogInfo. Add, Update and both deletes call RemoveAllCache, so after any write the next
 * lookup queries the database again. GetList hands filtering, paging and its own caching to
 * ChangePage.
 */
using System;
using System.Data;
using System.Collections;
using System.Data.SqlClient;
using System.Text;
using Zalbevo.Model;

namespace Zalbevo.SqlServer
{
    /// <summary>
    /// 附属功能_新闻阅读记录
    /// </summary>
	public class NewsReadLogDB
	{
        /// <summary>
        /// Used both as the SQL table name and as the parent cache key, so changing it changes the
        /// table queried and the cache group cleared together.
        /// </summary>
        private static string tableName = "ProjectExpand_NewsReadLog";

        #region 缓存的相关方法
        /// <summary>
        /// Drops every entry stored under the table-name parent key, which covers all keys written
        /// through SetCache in this class.
        /// </summary>
        public static void RemoveAllCache()
        {
            Common.DoCache.RemoveCacheByParentKey(tableName);
        }
        public static void RemoveCache(string key)
        {
            Common.DoCache.RemoveCache(tableName, key);
        }
        public static void SetCache(string key, object val)
        {
            // Each entry goes under the table-name parent key, with 60 passed as the lifetime
            // argument to Common.DoCache.SetCache.
            Common.DoCache.SetCache(tableName, key, val, 60);
        }
        public static object GetCache(string key)
        {
            return Common.DoCache.GetCache(tableName, key);
        }
        #endregion

        #region 构造和解析
        /// <summary>
        /// 构造
        /// </summary>
        private static NewsReadLogInfo RearderBind(DataTable dt)
        {
            // A fresh object is returned even for a null or empty table, so callers never get null
            // and a missing row shows up as an object holding NewsReadLogInfo's defaults.
            NewsReadLogInfo info = new NewsReadLogInfo();
            if (dt != null && dt.Rows.Count > 0)
            {
                info.ID = SqlLib.GetInt(dt.Rows[0]["ID"]);
                info.NewsID = SqlLib.GetInt(dt.Rows[0]["NewsID"]);
                info.UserID = SqlLib.GetInt(dt.Rows[0]["UserID"]);
                info.ClientIP = SqlLib.GetString(dt.Rows[0]["ClientIP"]);
                info.CreateDate = SqlLib.GetDateTime(dt.Rows[0]["CreateDate"]);
            }
            return info;
        }
        #endregion

        #region 添加和修改
        /// <summary>
        /// 添加
        /// </summary>
        public static int Add(NewsReadLogInfo Info)
        {
            int rvalue = 0;
            SqlLib DB = new SqlLib();
            StringBuilder sql = new StringBuilder();
            sql.Append("INSERT INTO " + tableName + "(");
            sql.Append("[NewsID],[UserID],[ClientIP],[CreateDate]");
            sql.Append(")VALUES(");
            sql.Append("@NewsID,@UserID,@ClientIP,@CreateDate");
            sql.Append(")\r\n");
            // Runs in the same batch as the insert, so the result table carries the new identity
            // value in a column aliased newsid, which is read back below.
            sql.Append("select @@IDENTITY as newsid");
            ArrayList parameters = new ArrayList();
            parameters.Add(DB.CreateParameter("@NewsID", SqlDbType.Int, Info.NewsID));
            parameters.Add(DB.CreateParameter("@UserID", SqlDbType.Int, Info.UserID));
            parameters.Add(DB.CreateParameter("@ClientIP", SqlDbType.VarChar, Info.ClientIP));
            parameters.Add(DB.CreateParameter("@CreateDate", SqlDbType.DateTime, Info.CreateDate));
            DataTable dt = DB.DoExecuteSqlString(sql.ToString(), parameters);
            // Caches are cleared only when the insert returned a row; a failed insert throws and
            // leaves them.
            if (dt != null && dt.Rows.Count > 0)
            {
                RemoveAllCache();
                rvalue = SqlLib.GetInt(dt.Rows[0]["newsid"]);
            }
            return rvalue;
        }
        /// <summary>
        /// 修改
        /// </summary>
        public static int Update(NewsReadLogInfo Info)
        {
            int rvalue = 0;
            SqlLib DB = new SqlLib();
            StringBuilder sql = new StringBuilder();
            sql.Append("UPDATE " + tableName + " SET ");
            // All four data columns are overwritten, including CreateDate, so the Info passed in
            // must carry the stored values for any column that should stay unchanged.
            sql.Append(" [NewsID] = @NewsID,[UserID] = @UserID,[ClientIP] = @ClientIP,[CreateDate] = @CreateDate");
            sql.Append(" WHERE ID=@ID");
            ArrayList parameters = new ArrayList();
            parameters.Add(DB.CreateParameter("@NewsID", SqlDbType.Int, Info.NewsID));
            parameters.Add(DB.CreateParameter("@UserID", SqlDbType.Int, Info.UserID));
            parameters.Add(DB.CreateParameter("@ClientIP", SqlDbType.VarChar, Info.ClientIP));
            parameters.Add(DB.CreateParameter("@CreateDate", SqlDbType.DateTime, Info.CreateDate));
            parameters.Add(DB.CreateParameter("@ID", SqlDbType.Int, Info.ID));
            rvalue = DB.DoExecuteSqlStringNonQuery(sql.ToString(), parameters);
            // The cache is cleared whatever the result, even when no row matched the ID.
            RemoveAllCache();
            return rvalue;
        }
        #endregion

        #region 查询信息
        /// <summary>
        /// 获取一条信息
        /// </summary>
        public static NewsReadLogInfo GetInfo(int ID)
        {
            string key = "NewsReadLogGetInfo@" + ID;
            // Because RearderBind never returns null, a lookup for an ID with no row caches an
            // empty object, and later calls get it from the cache until it is cleared or expires.
            if (GetCache(key) != null)
            {
                return (NewsReadLogInfo)GetCache(key);
            }
            ArrayList para = new ArrayList();
            SqlLib DB = new SqlLib();
            para.Add(DB.CreateParameter("@ID", SqlDbType.Int, ID));
            string sql = "select * from " + tableName + " where ID=@ID ";
            NewsReadLogInfo info = RearderBind(DB.DoExecuteSqlString(sql, para));
            SetCache(key, info);
            return info;
        }
        /// <summary>
        /// 获取一条信息by用户ID
        /// </summary>
        public static NewsReadLogInfo GetInfoByUserID(int UserID)
        {
            string key = "NewsReadLogGetInfoByUserID@" + UserID;
            if (GetCache(key) != null)
            {
                return (NewsReadLogInfo)GetCache(key);
            }
            ArrayList para = new ArrayList();
            SqlLib DB = new SqlLib();
            para.Add(DB.CreateParameter("@UserID", SqlDbType.Int, UserID));
            // No ORDER BY is given and RearderBind reads only the first row, so when a user has
            // several log rows, which one is returned is not fixed by this query.
            string sql = "select * from " + tableName + " where UserID=@UserID ";
            NewsReadLogInfo info = RearderBind(DB.DoExecuteSqlString(sql, para));
            SetCache(key, info);
            return info;
        }
        /// <summary>
        /// 获取一组查询信息
        /// </summary>
        public static DataTable GetList(int pagesize, int pageindex,
            int NewsID,
            DateTime startDate, DateTime endDate, bool isBetween)
        {
            ChangePage pagec = new ChangePage();
            pagec.SetPageSize = pagesize;
            pagec.SetPageIndex = pageindex;
            pagec.IsCacheData = true;
            // Every argument is part of the key, so each page and filter combination is cached
            // separately; dates are formatted to whole seconds, so dates differing only in
            // milliseconds share a key, and the dates count even when isBetween is false.
            pagec.SetCacheKey = tableName + "$" + pagesize + "$" + pageindex + "$" + NewsID + "$" + startDate.ToString("yyyy-MM-dd HH:mm:ss") + "$" + endDate.ToString("yyyy-MM-dd HH:mm:ss") + "$" + isBetween;

            SqlLib DB = new SqlLib();
            StringBuilder strWhere = new StringBuilder();
            ArrayList para = new ArrayList();
            // A NewsID of 0 or less adds no filter, so rows for all news items are listed.
            if (NewsID > 0)
            {
                strWhere.Append(" and NewsID=" + NewsID);
            }
            if (isBetween)
            {
                // Both bounds are inclusive; with isBetween false no date parameters are added and
                // the date arguments only affect the cache key.
                strWhere.Append(" and CreateDate>=@startDate and CreateDate<=@endDate");
                para.Add(DB.CreateParameter("@startDate", SqlDbType.DateTime, startDate));
                para.Add(DB.CreateParameter("@endDate", SqlDbType.DateTime, endDate));
            }
            DataTable dt = pagec.GetDataTable(tableName, "*","id", strWhere.ToString(), " order by id desc", para);
            return dt;
        }
        #endregion

        #region 删除一条信息
        /// <summary>
        /// 删除记录by新闻ID
        /// </summary>
        public static int DeleteForeverByNewsID(int NewsID)
        {
            // Removes every log row for that news item, not just one.
            string sql = "delete " + tableName + " where NewsID=" + NewsID;
            SqlLib DB = new SqlLib();
            RemoveAllCache();
            return DB.DoExecuteSqlStringNonQuery(sql);
        }
        /// <summary>
        /// 永久删除
        /// </summary>
        public static int DeleteForever(int id)
        {
            string sql = "delete " + tableName + " where id=" + id;
            SqlLib DB = new SqlLib();
            RemoveAllCache();
            return DB.DoExecuteSqlStringNonQuery(sql);
        }
        #endregion
    }
}
