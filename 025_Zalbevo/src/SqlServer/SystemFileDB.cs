/*
 * Reads and writes file records (file ID, name, URL, save path, size, hits) in the System_File
 * table. Lookups by numeric ID, by URL and by ID list are cached in a group named after the table,
 * and every insert, update or delete clears that group. Comma-separated ID lists are reduced to
 * integers by SafeIdList before they are placed into IN clauses. GetFileID derives the next number
 * from the current largest ID.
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
	/// 资源表数据访问类
	/// </summary>
	public class SystemFileDB
	{
        /// <summary>
        /// The table name, used both in the SQL text and as the parent key of this class's cache
        /// group.
        /// </summary>
        private static string tableName = "System_File";

        #region 权限操作========================
        /// <summary>
        /// 删除缓存
        /// </summary>
        public static void RemoveAllCache()
        {
            // Drops the group that SetCache writes to, which removes cached single records and
            // cached ID-list tables alike.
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
		private static SystemFileInfo RearderBind(DataTable dt)
		{
            // Returned with default values when the table is null or empty, so lookups built on
            // this method never yield null.
            SystemFileInfo info = new SystemFileInfo();
			
			if(dt != null && dt.Rows.Count > 0 )
			{
				// Only the first row is read, so when several rows match a URL or file ID, the
				// others are dropped.
				info.ID = SqlLib.GetInt(dt.Rows[0]["ID"]);
				info.FileID = SqlLib.GetString(dt.Rows[0]["FileID"]);
				info.FileName = SqlLib.GetString(dt.Rows[0]["FileName"]);
				info.URL = SqlLib.GetString(dt.Rows[0]["URL"]);
				// AddTime is filled from the column named DateTime, the same column that Add and
				// Update write through the @DateTime parameter.
				info.AddTime = SqlLib.GetDateTime(dt.Rows[0]["DateTime"]);
				info.CreateUserID = SqlLib.GetInt(dt.Rows[0]["CreateUserID"]);
				info.FileSize = SqlLib.GetInt(dt.Rows[0]["FileSize"]);
				info.Hits = SqlLib.GetInt(dt.Rows[0]["Hits"]);
				info.SavePath = SqlLib.GetString(dt.Rows[0]["SavePath"]);
				info.FilePoint = SqlLib.GetInt(dt.Rows[0]["FilePoint"]);
			}
			return info;
		}

        /// <summary>
        /// 过滤ID列表
        /// </summary>
        private static string SafeIdList(string ids)
        {
            // Splits the input on commas, trims each piece, keeps only the pieces that parse as
            // int and rejoins them with commas; for example " 3, x,5 " becomes "3,5".
            StringBuilder list = new StringBuilder();
            if (!string.IsNullOrEmpty(ids))
            {
                foreach (string s in ids.Split(','))
                {
                    int n;
                    // TryParse also rejects the empty pieces left by doubled commas, such as the
                    // gap in "1,,2".
                    if (int.TryParse(s.Trim(), out n))
                    {
                        if (list.Length > 0) list.Append(",");
                        list.Append(n);
                    }
                }
            }
            // When nothing parses, including null or empty input, "0" is returned so the IN clause
            // still holds one value, and that value matches only a row whose id is 0.
            return list.Length > 0 ? list.ToString() : "0";
        }

		#region  增加一条数据
		/// <summary>
		/// 增加
		/// </summary>
		public static int Add(Zalbevo.Model.SystemFileInfo Info)
		{
			int r = 0;
			SqlLib dal = new SqlLib();
			
        	StringBuilder strSql=new StringBuilder();
    		strSql.Append("INSERT INTO " + tableName + "(");            
			strSql.Append("[FileID],[FileName],[URL],[DateTime],[CreateUserID],[FileSize],[Hits],[SavePath],[FilePoint]");
            strSql.Append(")VALUES(");            
			strSql.Append("@FileID,@FileName,@URL,@DateTime,@CreateUserID,@FileSize,@Hits,@SavePath,@FilePoint");
			strSql.Append(")\r\n");            
			// The insert and the identity select run as one batch, so the new ID comes back as the
			// column newsid in the same result.
			strSql.Append("select @@IDENTITY as newsid");
            ArrayList arrayList = new ArrayList();  
			arrayList.Add(dal.CreateParameter("@FileID",SqlDbType.VarChar,Info.FileID)); 
			arrayList.Add(dal.CreateParameter("@FileName",SqlDbType.VarChar,Info.FileName)); 
			arrayList.Add(dal.CreateParameter("@URL",SqlDbType.VarChar,Info.URL)); 
			arrayList.Add(dal.CreateParameter("@DateTime",SqlDbType.DateTime,Info.AddTime)); 
			arrayList.Add(dal.CreateParameter("@CreateUserID",SqlDbType.Int,Info.CreateUserID)); 
			arrayList.Add(dal.CreateParameter("@FileSize",SqlDbType.Int,Info.FileSize)); 
			arrayList.Add(dal.CreateParameter("@Hits",SqlDbType.Int,Info.Hits)); 
			arrayList.Add(dal.CreateParameter("@SavePath",SqlDbType.VarChar,Info.SavePath)); 
			arrayList.Add(dal.CreateParameter("@FilePoint",SqlDbType.Int,Info.FilePoint));
            DataTable dt = dal.DoExecuteSqlString(strSql.ToString(), arrayList);
            // On a null or empty result, no cache is cleared and 0 is returned.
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
		public static int Update(Zalbevo.Model.SystemFileInfo Info)
		{
			int r = 0;
			SqlLib dal = new SqlLib();
			
        	StringBuilder strSql=new StringBuilder();
			strSql.Append("UPDATE " + tableName + " SET ");            
			strSql.Append(" [FileID] = @FileID,[FileName] = @FileName,[URL] = @URL,[DateTime] = @DateTime,[CreateUserID] = @CreateUserID,[FileSize] = @FileSize,[Hits] = @Hits,[SavePath] = @SavePath,[FilePoint] = @FilePoint");
			strSql.Append(" WHERE ID=@ID");
            ArrayList arrayList = new ArrayList();  
			arrayList.Add(dal.CreateParameter("@FileID",SqlDbType.VarChar,Info.FileID)); 
			arrayList.Add(dal.CreateParameter("@FileName",SqlDbType.VarChar,Info.FileName)); 
			arrayList.Add(dal.CreateParameter("@URL",SqlDbType.VarChar,Info.URL)); 
			arrayList.Add(dal.CreateParameter("@DateTime",SqlDbType.DateTime,Info.AddTime)); 
			arrayList.Add(dal.CreateParameter("@CreateUserID",SqlDbType.Int,Info.CreateUserID)); 
			arrayList.Add(dal.CreateParameter("@FileSize",SqlDbType.Int,Info.FileSize)); 
			arrayList.Add(dal.CreateParameter("@Hits",SqlDbType.Int,Info.Hits)); 
			arrayList.Add(dal.CreateParameter("@SavePath",SqlDbType.VarChar,Info.SavePath)); 
			arrayList.Add(dal.CreateParameter("@FilePoint",SqlDbType.Int,Info.FilePoint)); 
			arrayList.Add(dal.CreateParameter("@ID",SqlDbType.Int,Info.ID));
			// Returns what DoExecuteSqlStringNonQuery reports, and the cache group is cleared
			// after it whatever the count.
			r = dal.DoExecuteSqlStringNonQuery(strSql.ToString(), arrayList);
            RemoveAllCache();
			return r;
		}
		#endregion

		#region  获得一条信息
		/// <summary>
		/// 获得信息
		/// </summary>
		public static SystemFileInfo GetInfo(int id)
		{
            string cacheKey = "SystemFileGetInfoById@" + id;
            // A missing ID is cached too, as the empty SystemFileInfo from RearderBind, and it is
            // served from the cache until a write clears the group.
            if (GetCache(cacheKey) != null)
            {
                return (SystemFileInfo)GetCache(cacheKey);
            }
            else
            {
                SqlLib dal = new SqlLib();
                ArrayList arrayList = new ArrayList();
                arrayList.Add(dal.CreateParameter("@id", SqlDbType.Int, id));
                string strSql = "select * from " + tableName + " where ID=@id ";
                SystemFileInfo info = RearderBind(dal.DoExecuteSqlString(strSql, arrayList));
                SetCache(cacheKey, info);
                return info;
            }
		}
        /// <summary>
        /// 获得文件信息
        /// </summary>
        public static SystemFileInfo GetInfo(string fileid)
        {
            // This overload reads from the database on every call: the key is built, but the cache
            // is neither checked nor filled.
            string cacheKey = "SystemFileGetInfoByFileId@" + fileid;
            SqlLib dal = new SqlLib();
            ArrayList arrayList = new ArrayList();
            arrayList.Add(dal.CreateParameter("@fileid", SqlDbType.VarChar, fileid));
            string strSql = "select * from " + tableName + " where Fileid=@fileid ";
            SystemFileInfo info = RearderBind(dal.DoExecuteSqlString(strSql, arrayList));
            return info;
        }
        /// <summary>
        /// 获得文件信息
        /// </summary>
        public static SystemFileInfo GetInfoByURL(string url)
        {
            string cacheKey = "SystemFileGetInfoByURL@" + url;
            // The raw URL string forms the cache key, and a URL with no match is cached as an
            // empty object.
            if (GetCache(cacheKey) != null)
            {
                return (SystemFileInfo)GetCache(cacheKey);
            }
            else
            {
                SqlLib dal = new SqlLib();
                ArrayList arrayList = new ArrayList();
                arrayList.Add(dal.CreateParameter("@url", SqlDbType.VarChar, url));
                string strSql = "select * from " + tableName + " where url=@url ";
                SystemFileInfo info = RearderBind(dal.DoExecuteSqlString(strSql, arrayList));
                SetCache(cacheKey, info);
                return info;
            }
        }
        /// <summary>
        /// 获得最大ID
        /// </summary>
        public static int GetFileID()
        {
            // The result is one more than the largest ID; with a maximum of 41, it returns 42.
            int maxid = 1;
            ArrayList arrayList = new ArrayList();
            SqlLib dal = new SqlLib();
            string sql = "select max([ID]) as FileID from " + tableName;
            DataTable dt = dal.DoExecuteSqlString(sql, arrayList);
            // An aggregate query without GROUP BY returns one row, and on an empty table MAX gives
            // NULL, which is passed to Utils.StrToInt as it is.
            if (dt.Rows.Count > 0)
            {
                maxid += Zalbevo.Common.Utils.StrToInt(dt.Rows[0]["FileID"]);
            }
            return maxid;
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
            // The cache is cleared before the delete statement runs.
            RemoveAllCache();
            return dal.DoExecuteSqlStringNonQuery(strSql);
        }
        /// <summary>
        /// 彻底删除
        /// </summary>
        public static int DeleteForever(string ids)
        {
            //彻底删除
            string strSql = "delete " + tableName + " where id in(" + SafeIdList(ids) + ")";
            // The id list passes through SafeIdList, so only integers reach the IN clause, and an
            // empty or unparseable list deletes at most the row with id 0.
            SqlLib dal = new SqlLib();
            RemoveAllCache();
            return dal.DoExecuteSqlStringNonQuery(strSql);
        }
		#endregion

        #region  获得列表
        /// <summary>
        /// 获得列表
        /// </summary>
        /// <returns></returns>
        public static DataTable GetList(string ids)
        {
            // The key uses the raw ids string rather than the filtered list, so "1,2" and "1, 2"
            // are cached separately even though they run the same query.
            string cacheKey = "SystemFileGetListByIdList@" + ids;
            if (GetCache(cacheKey) != null)
            {
                return (DataTable)GetCache(cacheKey);
            }
            else
            {
                SqlLib dal = new SqlLib();
                StringBuilder strSql = new StringBuilder();
                strSql.Append("select * from " + tableName + " as t");
                strSql.Append(" where id in(" + SafeIdList(ids) + ")");
                // Rows come back in whatever order the database returns them, because the query
                // has no ORDER BY.
                DataTable dt = dal.DoExecuteSqlString(strSql.ToString());
                SetCache(cacheKey, dt);
                return dt;
            }
        }
		#endregion
	}
} 
