/*
 * Static data access for a table of news-read log rows: insert, update, lookup by row ID or user
 * ID, paged and filtered listing, and deletes, all run through SqlLib. Reads check DoCache first
 * and store what they load, passing 60 as the entry lifetime. Updates and deletes, and inserts
 * that return a row, clear every cache entry grouped under the table name, so later reads go back
 * to the database.
 */
using System;
using System.Collections;
using System.Data;
using System.Text;
using Zalbevo.Common;
using Zalbevo.Model;
namespace Zalbevo.SqlServer
{
    public class ProjectNewsReadLogDB
    {
        /// <summary>
        /// Serves both as the SQL table name and as the parent cache key, which lets RemoveAllCache
        /// drop every entry this class created.
        /// </summary>
        private static string tableName = "ProjectExpand_ProjectNewsReadLog";
        public static void RemoveAllCache()
        {
            Zalbevo.Common.DoCache.RemoveCacheByParentKey(tableName);
        }
        public static void RemoveCache(string key)
        {
            Zalbevo.Common.DoCache.RemoveCache(tableName, key);
        }
        public static void SetCache(string key, object val)
        {
            Zalbevo.Common.DoCache.SetCache(tableName, key, val, 60);
        }
        public static object GetCache(string key)
        {
            return Zalbevo.Common.DoCache.GetCache(tableName, key);
        }
        /// <summary>
        /// Maps only the first row; on a null or empty table it returns a fresh object with default
        /// field values, so callers never receive null.
        /// </summary>
        static NewsReadLogInfo RearderBind(DataTable dt)
        {
            NewsReadLogInfo Info = new NewsReadLogInfo();
            if (dt != null && dt.Rows.Count > 0)
            {
                Info.ID = SqlLib.GetInt(dt.Rows[0]["ID"]);
                Info.NewsID = SqlLib.GetInt(dt.Rows[0]["NewsID"]);
                Info.UserID = SqlLib.GetInt(dt.Rows[0]["UserID"]);
                Info.ClientIP = SqlLib.GetString(dt.Rows[0]["ClientIP"]);
                Info.CreateDate = SqlLib.GetDateTime(dt.Rows[0]["CreateDate"]);
            }
            return Info;
        }
        public static int Add(NewsReadLogInfo Info)
        {
            int id = 0;
            SqlLib sl = new SqlLib();
            StringBuilder sp = new StringBuilder();
            // The batch inserts the row and then selects @@IDENTITY aliased as newsid, so the
            // returned table's first row carries the new row's identity value.
            sp.Append("INSERT INTO " + tableName + "(");
            sp.Append("[NewsID],[UserID],[ClientIP],[CreateDate]");
            sp.Append(")VALUES(");
            sp.Append("@NewsID,@UserID,@ClientIP,@CreateDate");
            sp.Append(")\r\n");
            sp.Append("select @@IDENTITY as newsid");
            ArrayList alist = new ArrayList();
            alist.Add(sl.CreateParameter("@NewsID", SqlDbType.Int, Info.NewsID));
            alist.Add(sl.CreateParameter("@UserID", SqlDbType.Int, Info.UserID));
            alist.Add(sl.CreateParameter("@ClientIP", SqlDbType.VarChar, Info.ClientIP));
            alist.Add(sl.CreateParameter("@CreateDate", SqlDbType.DateTime, Info.CreateDate));
            DataTable dt = sl.DoExecuteSqlString(sp.ToString(), alist);
            if (dt != null && dt.Rows.Count > 0)
            {
                // The cache is cleared only when the batch returned a row; otherwise the method
                // returns 0 and leaves the cache as it was.
                RemoveAllCache();
                // The newsid column here is the new row's ID from the trailing SELECT, not the
                // NewsID field of the log entry.
                id = SqlLib.GetInt(dt.Rows[0]["newsid"]);
            }
            return id;
        }
        public static int Update(NewsReadLogInfo Info)
        {
            int id = 0;
            SqlLib sl = new SqlLib();
            StringBuilder sp = new StringBuilder();
            sp.Append("UPDATE " + tableName + " SET ");
            sp.Append(" [NewsID] = @NewsID,[UserID] = @UserID,[ClientIP] = @ClientIP,[CreateDate] = @CreateDate");
            sp.Append(" WHERE ID=@ID");
            ArrayList alist = new ArrayList();
            alist.Add(sl.CreateParameter("@NewsID", SqlDbType.Int, Info.NewsID));
            alist.Add(sl.CreateParameter("@UserID", SqlDbType.Int, Info.UserID));
            alist.Add(sl.CreateParameter("@ClientIP", SqlDbType.VarChar, Info.ClientIP));
            alist.Add(sl.CreateParameter("@CreateDate", SqlDbType.DateTime, Info.CreateDate));
            alist.Add(sl.CreateParameter("@ID", SqlDbType.Int, Info.ID));
            // Returns the result of DoExecuteSqlStringNonQuery rather than Info.ID.
            id = sl.DoExecuteSqlStringNonQuery(sp.ToString(), alist);
            // Runs whatever the update reported, so cached lookups and pages are discarded even
            // when no row matched.
            RemoveAllCache();
            return id;
        }
        public static NewsReadLogInfo GetInfo(int ID)
        {
            // For ID 5 the key is "NewsReadLogGetInfo@5"; the char concatenates as text.
            string key = "NewsReadLogGetInfo" + '@' + ID;
            // A cached result, including the empty object stored for an ID with no row, is
            // returned until the entry expires or a write clears the table's cache.
            if (GetCache(key) != null)
            {
                return (NewsReadLogInfo)(GetCache(key));
            }
            else
            {
                ArrayList alist = new ArrayList();
                SqlLib sl = new SqlLib();
                alist.Add(sl.CreateParameter("@ID", SqlDbType.Int, ID));
                string sp = "select * from " + tableName + " where ID=@ID ";
                NewsReadLogInfo result = RearderBind(sl.DoExecuteSqlString(sp, alist));
                SetCache(key, result);
                return result;
            }
        }
        public static NewsReadLogInfo GetInfoByUserID(int UserID)
        {
            string key = "NewsReadLogGetInfoByUserID" + '@' + UserID;
            if (GetCache(key) != null)
            {
                return (NewsReadLogInfo)(GetCache(key));
            }
            else
            {
                ArrayList alist = new ArrayList();
                SqlLib sl = new SqlLib();
                alist.Add(sl.CreateParameter("@UserID", SqlDbType.Int, UserID));
                // Several rows can share a UserID; without an ORDER BY, which one RearderBind
                // keeps is not defined.
                string sp = "select * from " + tableName + " where UserID=@UserID ";
                NewsReadLogInfo result = RearderBind(sl.DoExecuteSqlString(sp, alist));
                SetCache(key, result);
                return result;
            }
        }
        public static DataTable GetList(int pagesize, int pageindex, int NewsID, DateTime startDate, DateTime endDate, bool isBetween)
        {
            ChangePage cp = new ChangePage();
            cp.SetPageSize = pagesize;
            cp.SetPageIndex = pageindex;
            cp.IsCacheData = true;
            // Every filter input goes into the key, even the dates when isBetween is false, so
            // each page and filter combination is cached separately; dates are formatted to whole
            // seconds, so two values differing only in milliseconds share one entry.
            cp.SetCacheKey = tableName + "$" + pagesize + "$" + pageindex + "$" + NewsID + "$" + startDate.ToString("yyyy-MM-dd HH:mm:ss")+"$"+endDate.ToString("yyyy-MM-dd HH:mm:ss")+"$"+isBetween.ToString();
            SqlLib sql = new SqlLib();
            StringBuilder sbf = new StringBuilder();
            ArrayList alist = new ArrayList();
            // A NewsID of zero or less means no news filter; the value is an int, so it is
            // appended as literal text.
            if (NewsID > 0)
            { 
                sbf.Append(" and NewsID=" + NewsID);
            }
            if (isBetween)
            {
                // Both bounds are inclusive, and the dates go in as parameters that are only added
                // when this clause is used.
                sbf.Append(" and CreateDate>=@startDate and CreateDate<=@endDate");
                alist.Add(sql.CreateParameter("@startDate", SqlDbType.DateTime, startDate));
                alist.Add(sql.CreateParameter("@endDate", SqlDbType.DateTime, endDate));
            }
            // Rows come back newest ID first.
            DataTable dt = cp.GetDataTable(tableName, "*", "id", sbf.ToString(), " order by id desc",alist);
            return dt;
        }
        public static int DeleteForeverByNewsID(int NewsID)
        {
            int result;
            // Removes every log row for the given news item, not a single entry.
            string sp = "delete " + tableName + " where NewsID=" + NewsID;
            SqlLib sl = new SqlLib();
            RemoveAllCache();
            result = sl.DoExecuteSqlStringNonQuery(sp);
            return result;
        }
        public static int DeleteForever(int id)
        {
            int result;
            string sp = "delete " + tableName + " where id=" + id;
            SqlLib sl = new SqlLib();
            // The cache is cleared before the delete runs, so it is emptied even if the statement
            // then fails.
            RemoveAllCache();
            result = sl.DoExecuteSqlStringNonQuery(sp);
            return result;
        }
    }
}
