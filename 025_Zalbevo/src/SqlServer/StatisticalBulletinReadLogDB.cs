/*
 * Reads and writes bulletin read-log rows in one SQL Server table and maps each row to
 * StatisticalBulletinReadLogInfo. Lookups by ID or by user first check a cache group named after
 * the table, and they store whatever they load there. Every insert, update and delete clears that
 * whole group, so later lookups reload from the database. Paged lists go through ChangePage, with
 * a cache key built from all the filter arguments.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using System.Collections;
using Zalbevo.Model;
using Zalbevo.Common;
namespace Zalbevo.SqlServer{

	/// <summary>
	/// 公告统计数据访问类
	/// </summary>
	public class StatisticalBulletinReadLogDB
	{
        /// <summary>
        /// The table name, used both in the SQL text and as the parent key that groups this class's
        /// cache entries.
        /// </summary>
        private static string tableName = "ProjectExpand_StatisticalBulletinReadLog";

        #region 权限操作========================
        /// <summary>
        /// 删除缓存
        /// </summary>
        public static void RemoveAllCache()
        {
            // Drops the group that SetCache always writes to, so one call invalidates every lookup
            // this class has cached.
            Common.DoCache.RemoveCacheByParentKey(tableName);
        }
        /// <summary>
        /// 删除缓存
        /// </summary>
        public static void RemoveCache(string key)
        {
            Common.DoCache.RemoveCache(tableName, key);
        }
        /// <summary>
        /// 设置缓存
        /// </summary>
        /// <param name="key"></param>
        /// <param name="val"></param>
        public static void SetCache(string key, object val)
        {
            // Stores the value in the table-name group and passes 60 as the last argument to
            // DoCache.
            Common.DoCache.SetCache(tableName, key, val, 60);
        }
        /// <summary>
        /// 获取缓存
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static object GetCache(string key)
        {
            return Common.DoCache.GetCache(tableName, key);
        }
        #endregion

        /// <summary>
		/// 读取实体字段
		/// </summary>
		/// <param name="dt">dt</param>
		/// <returns></returns>
		private static StatisticalBulletinReadLogInfo RearderBind(DataTable dt)
		{
			// The object is created up front and returned even when no row is found, so callers
			// get an instance with default field values, never null.
			StatisticalBulletinReadLogInfo info = new StatisticalBulletinReadLogInfo();
			
			if(dt != null && dt.Rows.Count > 0 )
			{
				// Only the first row is mapped, and any further rows in the table are ignored.
				info.ID = SqlLib.GetInt(dt.Rows[0]["ID"]);
				info.BulleinID = SqlLib.GetInt(dt.Rows[0]["BulleinID"]);
				info.UserID = SqlLib.GetInt(dt.Rows[0]["UserID"]);
				info.ClientIP = SqlLib.GetString(dt.Rows[0]["ClientIP"]);
				info.CreateDate = SqlLib.GetDateTime(dt.Rows[0]["CreateDate"]);
			}
			return info;
		}

		#region  增加一条数据
		/// <summary>
		/// 增加
		/// </summary>
		public static int Add(Zalbevo.Model.StatisticalBulletinReadLogInfo Info)
		{
			int r = 0;
			SqlLib dal = new SqlLib();
			
        	StringBuilder strSql=new StringBuilder();
    		// The INSERT and a SELECT of @@IDENTITY run as one batch, so the same call returns the
    		// new row's identity in the column newsid.
    		strSql.Append("INSERT INTO " + tableName + "(");            
			strSql.Append("[BulleinID],[UserID],[ClientIP],[CreateDate]");
            strSql.Append(")VALUES(");            
			strSql.Append("@BulleinID,@UserID,@ClientIP,@CreateDate");
			strSql.Append(")\r\n");            
			strSql.Append("select @@IDENTITY as newsid");
            ArrayList arrayList = new ArrayList();  
			arrayList.Add(dal.CreateParameter("@BulleinID",SqlDbType.Int,Info.BulleinID)); 
			arrayList.Add(dal.CreateParameter("@UserID",SqlDbType.Int,Info.UserID)); 
			arrayList.Add(dal.CreateParameter("@ClientIP",SqlDbType.VarChar,Info.ClientIP)); 
			arrayList.Add(dal.CreateParameter("@CreateDate",SqlDbType.DateTime,Info.CreateDate));
            DataTable dt = dal.DoExecuteSqlString(strSql.ToString(), arrayList);
            // The cache is cleared and the new ID read only when the batch returned a row;
            // otherwise the method returns 0.
            if (dt != null && dt.Rows.Count > 0)
            {
                RemoveAllCache();
                r = SqlLib.GetInt(dt.Rows[0]["newsid"]);
            }
			return r;
		}
		#endregion

		#region 更新一条数据
		/// <summary>
		/// 更新
		/// </summary>
		public static int Update(Zalbevo.Model.StatisticalBulletinReadLogInfo Info)
		{
			int r = 0;
			SqlLib dal = new SqlLib();
			
        	StringBuilder strSql=new StringBuilder();
			strSql.Append("UPDATE " + tableName + " SET ");            
			strSql.Append(" [BulleinID] = @BulleinID,[UserID] = @UserID,[ClientIP] = @ClientIP,[CreateDate] = @CreateDate");
			strSql.Append(" WHERE ID=@ID");
            ArrayList arrayList = new ArrayList();  
			arrayList.Add(dal.CreateParameter("@BulleinID",SqlDbType.Int,Info.BulleinID)); 
			arrayList.Add(dal.CreateParameter("@UserID",SqlDbType.Int,Info.UserID)); 
			arrayList.Add(dal.CreateParameter("@ClientIP",SqlDbType.VarChar,Info.ClientIP)); 
			arrayList.Add(dal.CreateParameter("@CreateDate",SqlDbType.DateTime,Info.CreateDate));
			arrayList.Add(dal.CreateParameter("@ID",SqlDbType.Int,Info.ID));
			// Returns what DoExecuteSqlStringNonQuery reports, and the cache group is cleared
			// afterwards whatever that result is.
			r = dal.DoExecuteSqlStringNonQuery(strSql.ToString(), arrayList);
            RemoveAllCache();
			return r;
		}
		#endregion

		#region  获得一条信息
		/// <summary>
		/// 获得信息
		/// </summary>
		public static StatisticalBulletinReadLogInfo GetInfo(int ID)
		{
            string cacheKey = "StatisticalBulletinReadLogGetInfo@" + ID;
            // RearderBind never returns null, so an ID with no row is cached as an empty object
            // and served from the cache until a write clears the group.
            if (GetCache(cacheKey) != null)
            {
                return (StatisticalBulletinReadLogInfo)GetCache(cacheKey);
            }
            else
            {
                ArrayList arrayList = new ArrayList();  
                SqlLib dal = new SqlLib();
                arrayList.Add(dal.CreateParameter("@ID",SqlDbType.Int,ID));
                string strSql = "select * from " + tableName + " where ID=@ID ";
                StatisticalBulletinReadLogInfo info = RearderBind(dal.DoExecuteSqlString(strSql, arrayList));
                SetCache(cacheKey, info);
                return info;
            }
		}
        /// <summary>
        /// 获得用户信息
        /// </summary>
        public static StatisticalBulletinReadLogInfo GetInfoByUserID(int UserID)
        {
            string cacheKey = "StatisticalBulletinReadLogInfoByUserID@" + UserID;
            if (GetCache(cacheKey) != null)
            {
                return (StatisticalBulletinReadLogInfo)GetCache(cacheKey);
            }
            else
            {
                ArrayList arrayList = new ArrayList();  
                SqlLib dal = new SqlLib();
                arrayList.Add(dal.CreateParameter("@UserID", SqlDbType.Int, UserID));
                // Several rows can share a UserID, and RearderBind keeps only the first row the
                // query returns.
                string strSql = "select * from " + tableName + " where UserID=@UserID ";
                StatisticalBulletinReadLogInfo info = RearderBind(dal.DoExecuteSqlString(strSql, arrayList));
                SetCache(cacheKey, info);
                return info;
            }
        }
		#endregion

        #region  获得列表
        /// <summary>
        /// 获得所有信息
        /// </summary>
        public static DataTable GetList(int pagesize, int pageindex, int BulleinID, DateTime startDate, DateTime endDate, bool isBetween)
        {
            ChangePage cp = new ChangePage();
            cp.SetPageSize = pagesize;
            cp.SetPageIndex = pageindex;
            cp.IsCacheData = true;
            // Every argument is part of the key, so each page, filter and date range gets its own
            // entry. Dates are cut to whole seconds, so for example 10:00:00.250 and 10:00:00.900
            // produce the same key.
            cp.SetCacheKey = tableName + "$" + pagesize + "$" + pageindex + "$" + BulleinID + "$" + startDate.ToString("yyyy-MM-dd HH:mm:ss") + "$" + endDate.ToString("yyyy-MM-dd HH:mm:ss") + "$" + isBetween.ToString();

            SqlLib dal = new SqlLib();

            StringBuilder condition = new StringBuilder();
            ArrayList arrayList = new ArrayList();
            // A BulleinID of zero or less adds no filter, so rows for all bulletins are listed.
            if (BulleinID > 0)
            {
                condition.Append(" and BulleinID=" + BulleinID);
            }
            // The bounds are inclusive at both ends and are applied and passed as parameters only
            // when isBetween is true; otherwise startDate and endDate affect only the cache key.
            if (isBetween)
            {
                condition.Append(" and CreateDate>=@startDate and CreateDate<=@endDate");
                arrayList.Add(dal.CreateParameter("@startDate", SqlDbType.DateTime, startDate));
                arrayList.Add(dal.CreateParameter("@endDate", SqlDbType.DateTime, endDate));
            }
            // The result is ordered by id descending, so the newest rows come first.
            DataTable dt = cp.GetDataTable(tableName, "*", "id", condition.ToString(), " order by id desc", arrayList);
            return dt;
        }
		#endregion

        #region  删除一条数据
        /// <summary>
        /// 删除
        /// </summary>
        public static int DeleteForeverByBulleinID(int BulleinID)
        {
            //彻底删除
            string strSql = "delete " + tableName + " where BulleinID=" + BulleinID;
            SqlLib dal = new SqlLib();
            // The cache is cleared before the delete runs, and the return value is whatever
            // DoExecuteSqlStringNonQuery reports.
            RemoveAllCache();
            return dal.DoExecuteSqlStringNonQuery(strSql);
        }
        #endregion

        #region  删除一条数据
        /// <summary>
		/// 删除
		/// </summary>
        public static int DeleteForever(int id)
        {
            //彻底删除
            string strSql = "delete " + tableName + " where id=" + id;
            SqlLib dal = new SqlLib();
            // Same order as above: the whole cache group is dropped, then the row with this id is
            // deleted.
            RemoveAllCache();
            return dal.DoExecuteSqlStringNonQuery(strSql);
        }
		#endregion

	}
} 
