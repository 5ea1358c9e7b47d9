/*
 * Reads the ProjectExpand_MapMarkerType rows of one MarkerType, ordered by MarkerID, and caches
 * each type's DataTable for 60 minutes under a key such as "GetMarkerList@marker". GetMarkerList
 * and GetDrawingList are fixed-argument shortcuts over GetList. The class has no write methods, so
 * an entry leaves the cache only by expiry or when something calls RemoveAllCache or RemoveCache.
 */
using System;
using System.Data;
using System.Text;
using System.Web;
using Zalbevo.Common.ChangePageModel;

///<summary>
/// 数据访问层
/// 文件:信息_MapMarkerTypeDB.cs
///</summary>

namespace Zalbevo.SqlServer
{
    public class MapMarkerTypeDB
    {
        #region   使用缓存 格式：（Zalbevo.Model名字Tostring+_ClassName_方法名字_条件每个变量中间+分割）
        /// <summary>
        ///  清除当前类的所有缓存
        /// </summary>
        public static void RemoveAllCache()
        {
            Common.DoCache.RemoveCacheByParentKey(tableName);
        }
        /// <summary>
        ///  清除当前Key关键词的缓存
        /// </summary>
        public static void RemoveCache(string key)
        {
            Common.DoCache.RemoveCache(tableName, key);
        }
        /// <summary>
        ///  当前类缓存的方法，应用程序中自定义的key
        ///  RemoveCacheByParentKey类！全部清空，别清空其他的
        ///  RemoveCache key
        /// </summary>
        public static void SetCache(string key, Object val)
        {
            Common.DoCache.SetCache(tableName, key, val, 60); //缓存60分钟，除非有修改更新缓存
        }
        public static object GetCache(string key)
        {
            return Common.DoCache.GetCache(tableName, key);
        }
        #endregion


        #region  获得信息列表
        /// <summary>
        ///  获得信息列表
        /// </summary>
        public static DataTable GetList(string MarkerType)
        {
            // Each MarkerType string gets its own entry; the type is bound as a parameter, not
            // written into the SQL.
            string key = "GetMarkerList@" + MarkerType;
            if (GetCache(key) != null)
            {
                return (DataTable)GetCache(key);
            }
            else
            {
                SqlLib sqlLib = new SqlLib();
                StringBuilder query = new StringBuilder();
                query.Append("select * from " + tableName + " as t");
                query.Append(" where MarkerType=@MarkerType");
                query.Append(" order by MarkerID asc");
                System.Collections.ArrayList paramList = new System.Collections.ArrayList();
                paramList.Add(sqlLib.CreateParameter("@MarkerType", SqlDbType.VarChar,MarkerType));
                DataTable dt = sqlLib.DoExecuteSqlString(query.ToString(), paramList);
                SetCache(key, dt);
                return dt;
            }
        }

        /// <summary>
        /// Same as GetList("marker") and shares its cache entry.
        /// </summary>
        public static DataTable GetMarkerList()
        {
            return GetList("marker");
        }

        /// <summary>
        /// Same as GetList("drawing") and shares its cache entry.
        /// </summary>
        public static DataTable GetDrawingList()
        {
            return GetList("drawing");
        }

        #endregion

        #region 变量
        /// <summary>
        /// Table queried by GetList and parent key for this class's cache entries.
        /// </summary>
        private static String tableName = "ProjectExpand_MapMarkerType";
        #endregion
    }
}
