/*
 * Records which user read which market analysis, from which client IP and when, in a SQL Server
 * table, and maps rows to MarketAnalysisReadLogInfo. It follows the same cache pattern as the
 * other table classes: all entries sit under the table name as parent key. Add clears that group
 * when it gets a new ID back, and Update and both deletes clear it every time. GetInfo and
 * GetInfoByUserID each read through their own keyed entry. GetList filters by analysis and
 * creation date and leaves paging and result caching to ChangePage.
 */
using System;
using System.Collections;
using System.Data;

namespace Zalbevo.SqlServer
{
	/// <summary>
	/// 市场分析阅读记录
	/// </summary>
	public class MarketAnalysisReadLogDB
	{
        /// <summary>
        /// 数据表名称
        /// </summary>
        static string tableName = "ProjectExpand_MarketAnalysisReadLog";

        #region 缓存
        /// <summary>
        /// 移除更新所有的缓存
        /// </summary>
        public static void RemoveAllCache()
        {
            Zalbevo.Common.DoCache.RemoveCacheByParentKey(tableName);
        }

        /// <summary>
        /// 移除当前缓存
        /// </summary>
        public static void RemoveCache(string key)
        {
            Zalbevo.Common.DoCache.RemoveCache(tableName, key);
        }

        /// <summary>
        /// 设置缓存
        /// </summary>
        /// <param name="key"></param>
        /// <param name="val"></param>
        public static void SetCache(string key, object val)
        {
            Zalbevo.Common.DoCache.SetCache(tableName, key, val, 60);
        }

        /// <summary>
        /// 取缓存
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static object GetCache(string key)
        {
            return Zalbevo.Common.DoCache.GetCache(tableName, key);
        }

        /// <summary>
        /// 数据绑定
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        static Zalbevo.Model.MarketAnalysisReadLogInfo RearderBind(DataTable dt)
        {
            // Returns a default model, never null, when the query found no row; callers cannot
            // tell a missing row from one whose fields hold defaults.
            Zalbevo.Model.MarketAnalysisReadLogInfo modelinfo = new Zalbevo.Model.MarketAnalysisReadLogInfo();
            if (dt != null && dt.Rows.Count > 0)
            {
                modelinfo.ID = SqlLib.GetInt(dt.Rows[0]["ID"]);
                modelinfo.AnalyID = SqlLib.GetInt(dt.Rows[0]["AnalyID"]);
                modelinfo.UserID = SqlLib.GetInt(dt.Rows[0]["UserID"]);
                // ClientIP is the only string column; the others are read as int or DateTime.
                modelinfo.ClientIP = SqlLib.GetString(dt.Rows[0]["ClientIP"]);
                modelinfo.CreateDate = SqlLib.GetDateTime(dt.Rows[0]["CreateDate"]);
            }
            return modelinfo;
        }
        #endregion
        /// <summary>
        /// 添加
        /// </summary>
        /// <param name="Info"></param>
        public static int Add(Zalbevo.Model.MarketAnalysisReadLogInfo Info)
        {
            int newid = 0;
            SqlLib dbhelper = new SqlLib();
            System.Text.StringBuilder strSql = new System.Text.StringBuilder();
            strSql.Append("INSERT INTO " + tableName + "(");
            strSql.Append("[AnalyID],[UserID],[ClientIP],[CreateDate]");
            strSql.Append(")VALUES(");
            strSql.Append("@AnalyID,@UserID,@ClientIP,@CreateDate");
            strSql.Append(")\r\n");
            // The new identity value comes back in the same batch under the alias newsid.
            strSql.Append("select @@IDENTITY as newsid");
            ArrayList parlist = new ArrayList();
            parlist.Add(dbhelper.CreateParameter("@AnalyID", SqlDbType.Int, Info.AnalyID));
            parlist.Add(dbhelper.CreateParameter("@UserID", SqlDbType.Int, Info.UserID));
            parlist.Add(dbhelper.CreateParameter("@ClientIP", SqlDbType.VarChar, Info.ClientIP));
            parlist.Add(dbhelper.CreateParameter("@CreateDate", SqlDbType.DateTime, Info.CreateDate));
            DataTable dt = dbhelper.DoExecuteSqlString(strSql.ToString(), parlist);
            // With no returned row the cache is left alone and 0 is returned.
            if (dt != null && dt.Rows.Count > 0)
            {
                RemoveAllCache();
                newid = SqlLib.GetInt(dt.Rows[0]["newsid"]);
            }
            return newid;
        }

        /// <summary>
        /// 按ID更新
        /// </summary>
        /// <param name="Info"></param>
        /// <returns></returns>
        public static int Update(Zalbevo.Model.MarketAnalysisReadLogInfo Info)
        {
            int result = 0;
            SqlLib dbhelper = new SqlLib();
            System.Text.StringBuilder strSql = new System.Text.StringBuilder();
            strSql.Append("UPDATE " + tableName + " SET ");
            // Unlike MPPExponentDB.Update, this also overwrites CreateDate with Info's value, so a
            // caller must pass the stored date to keep it.
            strSql.Append(" [AnalyID] = @AnalyID,[UserID] = @UserID,[ClientIP] = @ClientIP,[CreateDate] = @CreateDate");
            strSql.Append(" WHERE ID=@ID");
            ArrayList parlist = new ArrayList();
            parlist.Add(dbhelper.CreateParameter("@AnalyID", SqlDbType.Int, Info.AnalyID));
            parlist.Add(dbhelper.CreateParameter("@UserID", SqlDbType.Int, Info.UserID));
            parlist.Add(dbhelper.CreateParameter("@ClientIP", SqlDbType.VarChar, Info.ClientIP));
            parlist.Add(dbhelper.CreateParameter("@CreateDate", SqlDbType.DateTime, Info.CreateDate));
            parlist.Add(dbhelper.CreateParameter("@ID", SqlDbType.Int, Info.ID));
            result = dbhelper.DoExecuteSqlStringNonQuery(strSql.ToString(), parlist);
            // Cleared whether or not any row matched Info.ID.
            RemoveAllCache();
            return result;
        }

        /// <summary>
        /// 得到对象实体
        /// </summary>
        /// <returns></returns>
        public static Zalbevo.Model.MarketAnalysisReadLogInfo GetInfo(int ID)
        {
            // GetInfo and GetInfoByUserID use different prefixes, so ID 7 and user 7 map to
            // "MarketAnalysisReadLogGetInfo@7" and "MarketAnalysisReadLogGetInfoByUserID@7" and
            // never overwrite each other.
            string cachekey = "MarketAnalysisReadLogGetInfo@" + ID;
            if (GetCache(cachekey) != null)
            {
                return (Zalbevo.Model.MarketAnalysisReadLogInfo)GetCache(cachekey);
            }
            ArrayList parlist = new ArrayList();
            SqlLib dbhelper = new SqlLib();
            parlist.Add(dbhelper.CreateParameter("@ID", SqlDbType.Int, ID));
            string strSql = "select * from " + tableName + " where ID=@ID ";
            // An unknown ID yields a default model, which is cached like a found row.
            Zalbevo.Model.MarketAnalysisReadLogInfo Info = RearderBind(dbhelper.DoExecuteSqlString(strSql, parlist));
            SetCache(cachekey, Info);
            return Info;
        }

        /// <summary>
        /// 得到对象实体
        /// </summary>
        /// <returns></returns>
        public static Zalbevo.Model.MarketAnalysisReadLogInfo GetInfoByUserID(int UserID)
        {
            string cachekey = "MarketAnalysisReadLogGetInfoByUserID@" + UserID;
            if (GetCache(cachekey) != null)
            {
                return (Zalbevo.Model.MarketAnalysisReadLogInfo)GetCache(cachekey);
            }
            ArrayList parlist = new ArrayList();
            SqlLib dbhelper = new SqlLib();
            parlist.Add(dbhelper.CreateParameter("@UserID", SqlDbType.Int, UserID));
            // A user can have several rows, but RearderBind binds only the first one returned, and
            // the query has no ORDER BY to choose it.
            string strSql = "select * from " + tableName + " where UserID=@UserID ";
            Zalbevo.Model.MarketAnalysisReadLogInfo Info = RearderBind(dbhelper.DoExecuteSqlString(strSql, parlist));
            // This entry stays until a write clears the group; a later Add for the same user
            // refreshes it only through that clearing.
            SetCache(cachekey, Info);
            return Info;
        }

        /// <summary>
        /// 查询分页
        /// </summary>
        /// <param name="pagesize">每页条数</param>
        /// <param name="pageindex">当前页码</param>
        /// <param name="AnalyID">市场分析ID</param>
        /// <param name="startDate">开始日期</param>
        /// <param name="endDate">结束日期</param>
        /// <param name="isBetween">是否按日期筛选</param>
        /// <returns></returns>
        public static DataTable GetList(int pagesize, int pageindex, int AnalyID, DateTime startDate, DateTime endDate, Boolean isBetween)
        {
            ChangePage page = new ChangePage();
            page.SetPageSize = pagesize;
            page.SetPageIndex = pageindex;
            page.IsCacheData = true;
            // Every input is part of the key, so each page, analysis and date range is cached
            // separately.
            page.SetCacheKey = tableName + "$" + pagesize + "$" + pageindex + "$" + AnalyID + "$" + startDate.ToString("yyyy-MM-dd HH:mm:ss") + "$" + endDate.ToString("yyyy-MM-dd HH:mm:ss") + "$" + isBetween.ToString();

            SqlLib dbhelper = new SqlLib();
            System.Text.StringBuilder strSql = new System.Text.StringBuilder();
            ArrayList parlist = new ArrayList();
            // A zero or negative AnalyID applies no analysis filter; being an int, it adds only
            // digits to the SQL.
            if (AnalyID > 0)
            {
                strSql.Append(" and AnalyID=" + AnalyID);
            }
            if (isBetween)
            {
                // Both bounds are inclusive; with isBetween false the dates are ignored apart from
                // the cache key.
                strSql.Append(" and CreateDate>=@startDate and CreateDate<=@endDate");
                parlist.Add(dbhelper.CreateParameter("@startDate", SqlDbType.DateTime, startDate));
                parlist.Add(dbhelper.CreateParameter("@endDate", SqlDbType.DateTime, endDate));
            }
            // Highest id first, so each page holds the rows with the largest IDs that remain.
            DataTable dt = page.GetDataTable(tableName, "*", "id", strSql.ToString(), " order by id desc", parlist);
            return dt;
        }

        /// <summary>
        /// 根据市场分析ID永久删除
        /// </summary>
        /// <param name="AnalyID"></param>
        /// <returns></returns>
        public static int DeleteForeverByAnalyID(int AnalyID)
        {
            // Removes every read record for that analysis at once; the cache is cleared before the
            // delete runs.
            string strSql = "delete " + tableName + " where AnalyID=" + AnalyID;
            SqlLib dbhelper = new SqlLib();
            RemoveAllCache();
            return dbhelper.DoExecuteSqlStringNonQuery(strSql);
        }

        /// <summary>
        /// 根据ID永久删除
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static int DeleteForever(int id)
        {
            // The int id adds only digits and a sign to the SQL, and the cache is cleared before
            // the statement executes.
            string strSql = "delete " + tableName + " where id=" + id;
            SqlLib dbhelper = new SqlLib();
            RemoveAllCache();
            return dbhelper.DoExecuteSqlStringNonQuery(strSql);
        }
    }
}
