/*
 * Reads and writes rows of the ProjectExpand_RecommendFiles table, each linking a FileID and a
 * file type to a RecID and a LocID, and keeps read results in a shared cache. Single-row reads
 * first look in the cache under a method-specific key. On a miss they run a parameterized SELECT,
 * map its first row into a RecommendFilesInfo through RearderBind, and store the result. Every
 * insert, update and delete calls RemoveAllCache, which drops all entries filed under the table
 * name. Paged listing goes through ChangePage with its data caching turned off.
 */
using System;
using System.Data;
using System.Collections;
using System.Text;
using Zalbevo.Model;
namespace Zalbevo.SqlServer
{
    public class RecommendFilesDB
    {
        /// <summary>
        /// Serves both as the SQL table name and as the parent key for every cache entry this class
        /// stores, which is what lets RemoveAllCache clear them together.
        /// </summary>
        private static string tableName = "ProjectExpand_RecommendFiles";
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
            // Entries go under the table-name parent key, with 60 passed through to DoCache, so a
            // later RemoveAllCache drops them along with the rest of this table's entries.
            Zalbevo.Common.DoCache.SetCache(tableName, key, val, 60);
        }
        public static object GetCache(string key)
        {
            return Zalbevo.Common.DoCache.GetCache(tableName, key);
        }


        #region private function
        //绑定一行实体对象
        private static RecommendFilesInfo RearderBind(System.Data.DataTable dt)
        {
            RecommendFilesInfo Info = new RecommendFilesInfo();
            if (dt != null && dt.Rows.Count > 0)
            {
                Info.ID = SqlLib.GetInt(dt.Rows[0]["ID"]);
                Info.LocID = SqlLib.GetInt(dt.Rows[0]["LocID"]);
                Info.RecID = SqlLib.GetInt(dt.Rows[0]["RecID"]);
                // Type is stored as the enum member's name text (see Add and Update), and
                // StringToFileType turns that text back into a FileType.
                Info.Type = RecommendFilesInfo.StringToFileType(dt.Rows[0]["Type"]);
                Info.FileID = SqlLib.GetInt(dt.Rows[0]["FileID"]);
                
            }
            return Info;
        }
        #endregion
        #region Method

        /// <summary>
        /// 增加一条数据
        /// </summary>
        /// <returns></returns>
        public static int Add(RecommendFilesInfo Info)
        {

            int result = 0;

            SqlLib sql = new SqlLib();
            StringBuilder strSql = new StringBuilder();
            // The INSERT and a SELECT of @@IDENTITY run as one batch, so the returned table's
            // newsid column carries the ID generated for this row; the method returns 0 when no
            // row comes back.
            strSql.Append("INSERT INTO " + tableName + "(");
            strSql.Append("[Type],[LocID],[RecID],[FileID]");
            strSql.Append(")VALUES(");

            strSql.Append("@Type,@LocID,@RecID,@FileID");

            strSql.Append(")\r\n");
            strSql.Append("select @@IDENTITY as newsid");

            System.Collections.ArrayList alParams = new System.Collections.ArrayList();
            alParams.Add(sql.CreateParameter("@LocID", SqlDbType.Int, Info.LocID));
            alParams.Add(sql.CreateParameter("@RecID", SqlDbType.Int, Info.RecID));
            // ToString on the enum writes its member name, not its number, into the VarChar
            // column, matching what StringToFileType expects on the way back.
            alParams.Add(sql.CreateParameter("@Type", SqlDbType.VarChar, ((object)Info.Type).ToString()));
            alParams.Add(sql.CreateParameter("@FileID", SqlDbType.Int, Info.FileID));
            System.Data.DataTable dt = sql.DoExecuteSqlString(strSql.ToString(), alParams);
            if (dt != null && dt.Rows.Count > 0)
            {
                // The cache is cleared only when the insert returned an ID row.
                RemoveAllCache();
                result = SqlLib.GetInt(dt.Rows[0]["newsid"]);
            }
            return result;
        }

        /// <summary>
        /// 更新一条数据
        /// </summary>
        /// <returns></returns>
        public static int Update(RecommendFilesInfo Info)
        {
            int result = 0;
            SqlLib sql = new SqlLib();
            StringBuilder strSql = new StringBuilder();
            strSql.Append("UPDATE " + tableName + " SET ");
            strSql.Append(" [Type] = @Type, [LocID]=@LocID,[RecID] = @RecID,[FileID] = @FileID");
            strSql.Append(" WHERE ID=@ID");
            System.Collections.ArrayList alParams = new System.Collections.ArrayList();
            alParams.Add(sql.CreateParameter("@LocID", SqlDbType.Int, Info.LocID));
            alParams.Add(sql.CreateParameter("@RecID", SqlDbType.Int, Info.RecID));
            alParams.Add(sql.CreateParameter("@Type", SqlDbType.VarChar, ((object)Info.Type).ToString()));
            alParams.Add(sql.CreateParameter("@FileID", SqlDbType.Int, Info.FileID));
            alParams.Add(sql.CreateParameter("@ID", SqlDbType.Int, Info.ID));
            // Rows are matched on ID. The cache is cleared after the statement whatever its
            // outcome, and the value DoExecuteSqlStringNonQuery reports is returned.
            result = sql.DoExecuteSqlStringNonQuery(strSql.ToString(), alParams);
            RemoveAllCache();
            return result;
        }




        /// <summary>
        /// 得到一个对象实体
        /// </summary>
        /// <param name="id">ID</param>
        /// <returns></returns>
        public static RecommendFilesInfo GetInfo(int id)
        {
            // The key embeds the method name and the id, e.g. id 42 gives
            // "RecommendFilesGetInfo@42", so GetInfo and GetInfoByFileid never share entries.
            string cacheKey = "RecommendFilesGetInfo@" + id;
            if (GetCache(cacheKey) != null)
            {
                return (RecommendFilesInfo)RecommendFilesDB.GetCache(cacheKey);

            }
            System.Collections.ArrayList alParams = new System.Collections.ArrayList();
            SqlLib sql = new SqlLib();

            alParams.Add(sql.CreateParameter("@id", System.Data.SqlDbType.Int, id));
            string strSrl = "select * from " + tableName + " where id=@id ";
            RecommendFilesInfo model = RearderBind(sql.DoExecuteSqlString(strSrl, alParams));

            // A not-found result is cached too: RearderBind returns a non-null empty info with ID
            // 0, and repeat calls for that id get it from the cache until a write clears it.
            SetCache(cacheKey, model);
            return model;
        }

        /// <summary>
        /// 根据文件ID得到一个对象实体
        /// </summary>
        /// <param name="fileid">FileID</param>
        /// <returns></returns>
        public static RecommendFilesInfo GetInfoByFileid(int fileid)
        {
            // Matches on FileID and maps only the first row returned, so if several rows share a
            // FileID just one of them comes back.
            string cacheKey = "RecommendFilesGetInfoByFileid@" + fileid;
            if (GetCache(cacheKey) != null)
            {
                return (RecommendFilesInfo)RecommendFilesDB.GetCache(cacheKey);

            }
            System.Collections.ArrayList alParams = new System.Collections.ArrayList();
            SqlLib sql = new SqlLib();

            alParams.Add(sql.CreateParameter("@fileid", System.Data.SqlDbType.Int, fileid));
            string strSrl = "select * from " + tableName + " where fileid=@fileid ";
            RecommendFilesInfo model = RearderBind(sql.DoExecuteSqlString(strSrl, alParams));

            SetCache(cacheKey, model);
            return model;
        }



        /// <summary>
        /// 获得数据列表
        /// </summary>
        /// <returns></returns>
        public static System.Data.DataTable GetList(int pagesize, int pageindex, FileType type, int recid, int locid)
        {

            ChangePage dt = new ChangePage();
            dt.SetPageSize = pagesize;
            dt.SetPageIndex = pageindex;
            // ChangePage's data cache is off, so each call queries the database even though a key
            // built from every argument is still set.
            dt.IsCacheData = false;
            dt.SetCacheKey = tableName + "$" + pagesize + "$" + pageindex + "$" + ((object)type).ToString() + "$" + recid + "$" + locid;


            SqlLib sql = new SqlLib();
            StringBuilder strWhere = new StringBuilder();
            System.Collections.ArrayList alParams = new System.Collections.ArrayList();
            // A non-positive recid or locid adds no filter; positive values are appended as
            // integer literals, e.g. recid 7 and locid 0 give " and recid=7".
            if (recid > 0) strWhere.Append(" and recid=" + recid);
            if (locid > 0) strWhere.Append(" and locid=" + locid);

            // FileType.NULL means no type filter; any other value is compared as its name text
            // through the @type parameter.
            if (type != FileType.NULL)
            {
                strWhere.Append(" and ([type]=@type or @type='')");
                alParams.Add(sql.CreateParameter("@type", System.Data.SqlDbType.VarChar, ((Model.FileType)type).ToString()));
            }
            // Pages over all columns using id as the paging key, newest id first.
            System.Data.DataTable result = dt.GetDataTable(tableName, "*", "id", strWhere.ToString(), " order by id desc", alParams);
            return result;
        }

        //清除图片
        public static int DeleteForeverByRecid(int recid)
        {
            //删除数据
            string strSql = "delete " + tableName + " where recid=" + recid;
            SqlLib sql = new SqlLib();
            // The cache is cleared before the DELETE runs; the value DoExecuteSqlStringNonQuery
            // reports is returned.
            RemoveAllCache();
            return sql.DoExecuteSqlStringNonQuery(strSql);
        }

        //清除绑定地址
        public static int DeleteForeverByLocid(int locid)
        {
            //删除数据
            string strSql = "delete " + tableName + " where locid=" + locid;
            SqlLib sql = new SqlLib();
            RemoveAllCache();
            return sql.DoExecuteSqlStringNonQuery(strSql);
        }
        public static int DeleteForever(int id)
        {
            string strSql = "delete " + tableName + " where id=" + id;
            SqlLib sql = new SqlLib();
            RemoveAllCache();
            return sql.DoExecuteSqlStringNonQuery(strSql);
        }

        /// <summary>
        /// Takes a comma-separated ID list and keeps only the parts that parse as integers,
        /// rewriting each from its parsed value. For example, " 3, x,7" becomes "3,7" and deletes
        /// IDs 3 and 7. Null, or a list with no valid numbers, falls back to -1 so the IN list is
        /// never empty.
        /// </summary>
        public static int DeleteForever(string ids)
        {
            System.Collections.Generic.List<string> idList = new System.Collections.Generic.List<string>();
            foreach (string part in (ids ?? "").Split(','))
            {
                int value;
                if (int.TryParse(part.Trim(), out value)) idList.Add(value.ToString());
            }
            string strSql = "delete " + tableName + " where id in (" + (idList.Count > 0 ? string.Join(",", idList) : "-1") + ")";
            SqlLib sql = new SqlLib();
            RemoveAllCache();
            return sql.DoExecuteSqlStringNonQuery(strSql);
               
        }
        #endregion  ExtensionMethod

    }
}
