/*
 * Looks up a user's name by user ID in the System_Users table and caches each answer in a group
 * named after the table, so repeated lookups skip the database. RemoveAllCache drops that whole
 * group.
 */
using System.Data;
using System.Data.SqlClient;
using System.Text;
using System.Collections;
using Zalbevo.Model;
using Zalbevo.Common;
namespace Zalbevo.SqlServer{
	/// <summary>
	/// 会员管理数据访问
	/// </summary>
	public class UserDB
	{
        private static string tableName = "System_Users";

        #region 权限操作========================
        /// <summary>
        /// 删除缓存
        /// </summary>
        public static void RemoveAllCache()
        {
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



        #region  获得用户名方法
        /// <summary>
		/// 获得用户名
		/// </summary>
		/// <param name="userid">用户ID</param>
		/// <returns></returns>
		public static string GetUserName(int userid)
		{
            // The key holds only the user ID, so all callers asking for the same ID share one
            // entry.
            string cacheKey = "GetUserName@" + userid;
            if (GetCache(cacheKey) != null)
            {
                // The stored values are the strings set below, so ToString yields the cached name.
                return GetCache(cacheKey).ToString();
            }
            else
            {
                //定义查询
                ArrayList arrayList = new ArrayList();  
				SqlLib dal = new SqlLib();
				string r = "";

				arrayList.Add(dal.CreateParameter("@UserID", SqlDbType.VarChar, userid)); 

				//执行查询
				string strSql = "select top 1 * from " + tableName + " where UserID=@UserID";
				DataTable dt = dal.DoExecuteSqlString(strSql, arrayList);
				// When no user matches, r stays empty, and that empty string is cached and
				// returned just like a name that was found.
				if(dt.Rows.Count > 0)
				{
					// Only the UserName column of the first row is used, and top 1 already limits
					// the query to a single row.
					r = SqlLib.GetString(dt.Rows[0]["UserName"]);
					
				}

                SetCache(cacheKey, r);				
				return r;
            }
		}
		#endregion
	}
}
