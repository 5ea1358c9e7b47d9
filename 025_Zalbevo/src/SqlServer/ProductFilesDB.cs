/*
 * Reads and writes rows of the ProjectExpand_ProductFiles table, each linking a product ID and a
 * file ID under a type that is stored as the enum's name text. GetInfo and GetInfoByFileid first
 * check the shared cache, keyed under the table name; on a miss they query, map the first row with
 * RearderBind and cache the result. Add, Update and all deletes clear every cache entry under the
 * table name so that later reads requery. GetList pages through ChangePage, which is given its own
 * cache key per argument combination.
 */
using System;
using System.Collections;
using System.Data;
using System.Web;
using System.Text;
using Zalbevo.Common;
using Zalbevo.Model;

namespace Zalbevo.SqlServer
{
    public class ProductFilesDB
    {

    
        /// <summary>
        /// Also used as the parent cache key, so it groups every entry this class caches.
        /// </summary>
        private static string tableName = "ProjectExpand_ProductFiles";


        #region 缓存相关
        /// <summary>
        /// 移除指定数据缓存
        /// </summary>
        public static void RemoveAllCache()
        {
            // Writers call this instead of RemoveCache because one row may be cached under several
            // keys (by id, by file id, inside list pages).
            DoCache.RemoveCacheByParentKey(tableName);
        }
        public static void RemoveCache(string key)
        {
            DoCache.RemoveCache(tableName, key);
        }
        public static void SetCache(string key, object val)
        {
            // The value 60 is passed to DoCache as the entry's lifetime.
            DoCache.SetCache(tableName, key, val, 60);
        }
        public static object GetCache(string key)
        {
            return DoCache.GetCache(tableName, key);
        }

        #endregion



        //实体物业绑定
        static ProductFilesInfo RearderBind(DataTable dt)
        {
            // A non-null object is returned even when no row comes back; its fields then keep
            // their defaults, so callers get an empty entity rather than null. Only the first row
            // is read.
            ProductFilesInfo Info = new ProductFilesInfo();
            if (dt != null && dt.Rows.Count>0)
            {
                Info.ID = SqlLib.GetInt(dt.Rows[0]["ID"]);
                Info.ProID = SqlLib.GetInt(dt.Rows[0]["ProID"]);
                // The type column holds text and is turned back into the enum here.
                Info.Type = ProductFilesInfo.StringToType(dt.Rows[0]["Type"]);
                Info.FileID = SqlLib.GetInt(dt.Rows[0]["FileID"]);

            }
            return Info;
        }


        #region 基础方法
        /// <summary>
        /// 添加
        /// </summary>
        /// <param name="Info"></param>
        /// <returns></returns>
        public static int Add(ProductFilesInfo Info)
        {
            int i = 0;
            SqlLib s = new SqlLib();

            StringBuilder strSql = new StringBuilder();
            strSql.Append("INSERT INTO " + tableName + "(");
            strSql.Append("[Type],[ProID],[FileID]");
            strSql.Append(")VALUES(");
            strSql.Append("@Type,@ProID,@FileID");
            strSql.Append(")\r\n");
            // The batch returns the new identity as a one-row result named newsid; if nothing
            // comes back, Add returns 0 and leaves the cache untouched.
            strSql.Append("select @@IDENTITY as newsid");

            ArrayList prams = new ArrayList();
            prams.Add(s.CreateParameter("@ProID", SqlDbType.Int, Info.ProID));
            // The enum is written by its name, which StringToType reads back in RearderBind.
            prams.Add(s.CreateParameter("@Type", SqlDbType.VarChar, ((ProductFilesType)Info.Type).ToString()));
            prams.Add(s.CreateParameter("@FileID", SqlDbType.Int, Info.FileID));
            DataTable dt = s.DoExecuteSqlString(strSql.ToString(), prams);
            if (dt != null && dt.Rows.Count > 0)
            {
                RemoveAllCache();
                i= SqlLib.GetInt(dt.Rows[0]["newsid"]);
            }
            return i;
        }      
        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="Info"></param>
        /// <returns></returns>
        public static int Update(ProductFilesInfo Info)
        {
            int i = 0;
            SqlLib s = new SqlLib();

            StringBuilder strSql = new StringBuilder();
            strSql.Append("UPDATE " + tableName + " SET ");
            strSql.Append(" [Type] = @Type,[ProID] = @ProID,[FileID] = @FileID");
            strSql.Append(" WHERE ID=@ID");

            ArrayList prams = new ArrayList();
            prams.Add(s.CreateParameter("@ProID", SqlDbType.Int, Info.ProID));
            prams.Add(s.CreateParameter("@Type", SqlDbType.VarChar, ((ProductFilesType)Info.Type).ToString()));
            prams.Add(s.CreateParameter("@FileID", SqlDbType.Int, Info.FileID));
            prams.Add(s.CreateParameter("@ID", SqlDbType.Int, Info.ID));
            // Returns the affected row count; the cache is cleared below whether or not any row
            // matched.
            i = s.DoExecuteSqlStringNonQuery(strSql.ToString(), prams);
            RemoveAllCache();
            return i;
        }


        /// <summary>
        /// 获取一个实体
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static ProductFilesInfo GetInfo(int id)
        {
            string cachekey = "ProductFilesGetInfo@" + id;
            // A cache hit skips the database entirely.
            if (GetCache(cachekey) != null)
            {
                return (ProductFilesInfo)GetCache(cachekey);
            }

            ArrayList prams = new ArrayList();
            SqlLib s = new SqlLib();
            prams.Add(s.CreateParameter("@id", SqlDbType.Int, id));

            string sql = "select * from " + tableName + " where id=@id ";
            ProductFilesInfo n = RearderBind(s.DoExecuteSqlString(sql, prams));

            // The empty entity for a missing id is cached too, so repeat lookups are answered from
            // cache until it expires or a write clears it.
            SetCache(cachekey, n);
            return n;
        }
        /// <summary>
        /// 获取一个实体
        /// </summary>
        /// <param name="fileid"></param>
        /// <returns></returns>
        public static ProductFilesInfo GetInfoByFileid(int fileid)
        {
            string cachekey = "ProductFilesGetInfoByFileid@" + fileid;
            if (GetCache(cachekey) != null)
            {
                return (ProductFilesInfo)GetCache(cachekey);
            }

            ArrayList prams = new ArrayList();
            SqlLib s = new SqlLib();
            prams.Add(s.CreateParameter("@fileid", SqlDbType.Int, fileid));

            string sql = "select * from " + tableName + " where fileid=@fileid ";
            // If several rows share this file id, only the first returned row is kept.
            ProductFilesInfo n = RearderBind(s.DoExecuteSqlString(sql, prams));

            SetCache(cachekey, n);
            return n;
        }
        /// <summary>
        /// 获取列表
        /// </summary>
        /// <param name="pagesize"></param>
        /// <param name="pageindex"></param>
        /// <param name="type"></param>
        /// <param name="proid"></param>
        public static DataTable GetList(int pagesize, int pageindex,ProductFilesType type, int proid)
        {
            ChangePage p = new ChangePage();

            p.SetPageSize = pagesize;
            p.SetPageIndex = pageindex;
            p.IsCacheData = true;
            // All four arguments go into the key, e.g. pagesize 10, pageindex 2, proid 5 gives
            // "ProjectExpand_ProductFiles$10$2$" + type name + "$5", so each page and filter
            // combination is cached separately.
            p.SetCacheKey = tableName + "$" + pagesize + "$" + pageindex + "$"+type.ToString()+"$"+proid;

            SqlLib s = new SqlLib();
            StringBuilder strWhere = new StringBuilder();
            ArrayList prams = new ArrayList();
            // A negative proid means no product filter; 0 and above filter on it.
            if (proid>=0)
            {
                strWhere.Append(" and proid=" + proid);
            }
            // ProductFilesType.NULL skips both the type clause and its parameter.
            if (type !=ProductFilesType.NULL)
            {
                strWhere.Append(" and ([type]=@type or @type='')");
                prams.Add(s.CreateParameter("@type", SqlDbType.VarChar, ((ProductFilesType)type).ToString()));
            }


            // Rows are paged on the id column and sorted by id descending, so the newest rows come
            // first.
            DataTable dt= p.GetDataTable(tableName, "*", "id", strWhere.ToString(), " order by id desc", prams);
            return dt;
        }
        /// <summary>
        /// 永久删除实体
        /// </summary>
        /// <param name="proid"></param>
        /// <returns></returns>
        public static int DeleteForeverByProID(int proid)
        {
            string sql = "delete " + tableName + " where proid="+proid;
            SqlLib s = new SqlLib();
            // The cache is cleared before the delete runs.
            RemoveAllCache();
            return s.DoExecuteSqlStringNonQuery(sql);                        
        }
        /// <summary>
        /// 永久删除
        /// </summary>
        /// <returns></returns>
        public static int DeleteForever(int id)
        {
            string sql = "delete " + tableName + " where id=" + id;
            SqlLib s = new SqlLib();
            RemoveAllCache();
            return s.DoExecuteSqlStringNonQuery(sql);
        }
        /// <summary>
        /// 永久删除
        /// </summary>
        /// <returns></returns>
        public static int DeleteForever(string ids)
        {
            StringBuilder idList = new StringBuilder();
            // A null list is treated as empty, and pieces that are not integers are dropped, e.g.
            // "3, x,7" builds "3,7".
            foreach (string part in (ids ?? "").Split(','))
            {
                int id;
                if (int.TryParse(part.Trim(), out id))
                {
                    if (idList.Length > 0) idList.Append(",");
                    idList.Append(id);
                }
            }
            // With no valid id, 0 is returned without querying the database or clearing the cache.
            if (idList.Length == 0) return 0;
            string sql = "delete " + tableName + " where id in ("+idList.ToString()+")";
            SqlLib s = new SqlLib();
            RemoveAllCache();
            return s.DoExecuteSqlStringNonQuery(sql);
        }
        #endregion
    }
}
