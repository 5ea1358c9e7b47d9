/*
 * Reads and writes map positions in the ProjectExpand_RecommendPosition table. Each row is keyed
 * by LocID, tied to a RecID, and holds coordinates, a type, title, marker code, tips, zoom, area
 * and creator/updater fields. Reads check a shared cache filed under the table name and run a
 * parameterized SELECT on a miss. They then cache the result, which is either a DataTable or an
 * info object that RearderBind maps from the first row. Lookups go by LocID, by exact RecID plus
 * latitude and longitude, by RecID for a map center, or by RecID and area for lists. Every write
 * calls RemoveAllCache, clearing all cached reads for the table at once.
 */
using System;
using System.Data;
using System.Collections;
using System.Text;
using Zalbevo.Model;
namespace Zalbevo.SqlServer
{
    public class RecommendPositionDB
    {
        /// <summary>
        /// Serves both as the SQL table name and as the cache parent key used by the four cache
        /// helpers below.
        /// </summary>
        private static string tableName = "ProjectExpand_RecommendPosition";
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
            // Entries go under the table-name parent key with 60 passed through to DoCache, so
            // RemoveAllCache can drop them all.
            Zalbevo.Common.DoCache.SetCache(tableName, key, val, 60);
        }
        public static object GetCache(string key)
        {
            return Zalbevo.Common.DoCache.GetCache(tableName, key);
        }


        #region private function
        //绑定一行实体对象
        private static RecommendPositionInfo RearderBind(System.Data.DataTable dt)
        {
            RecommendPositionInfo Info = new RecommendPositionInfo();
            if (dt != null && dt.Rows.Count > 0)
            {
                Info.LocID = SqlLib.GetInt(dt.Rows[0]["LocID"]);
                Info.RecID = SqlLib.GetInt(dt.Rows[0]["RecID"]);
                Info.Longitude = SqlLib.GetFloat(dt.Rows[0]["Longitude"]);
                Info.Latitude = SqlLib.GetFloat(dt.Rows[0]["Latitude"]);
                // Type text is turned back into a map position type; Add and Update store it as
                // the enum member's name.
                Info.Type = RecommendPositionInfo.StringToMapPositionType(dt.Rows[0]["Type"]);
                Info.Title = SqlLib.GetString(dt.Rows[0]["Title"]);
                Info.MarkerCode = SqlLib.GetString(dt.Rows[0]["MarkerCode"]);
                Info.Tips = SqlLib.GetString(dt.Rows[0]["Tips"]);

                Info.Zoom = SqlLib.GetInt(dt.Rows[0]["Zoom"]);
                Info.AreaID = SqlLib.GetString(dt.Rows[0]["AreaID"]);
                Info.CreateUserID = SqlLib.GetInt(dt.Rows[0]["CreateUserID"]);
                Info.CreateDate = SqlLib.GetDateTime(dt.Rows[0]["CreateDate"]);
                Info.UpdateUserID = SqlLib.GetInt(dt.Rows[0]["UpdateUserID"]);
                Info.UpdateDate = SqlLib.GetDateTime(dt.Rows[0]["UpdateDate"]);
            }
            return Info;
        }
        #endregion
        #region Method

        /// <summary>
        /// 增加一条数据
        /// </summary>
        /// <returns></returns>
        public static int Add(RecommendPositionInfo Info)
        {

            int result = 0;

            SqlLib sql = new SqlLib();
            StringBuilder strSql = new StringBuilder();
            strSql.Append("INSERT INTO " + tableName + "(");
            // LocID is absent from the column list. The row's key comes back through the trailing
            // SELECT @@IDENTITY in the same batch and is returned from newsid, or 0 when no row is
            // returned.
            strSql.Append("[RecID],[Longitude],[Latitude],[Type],[Title],MarkerCode,[Tips],[Zoom], [AreaID],[CreateUserID],[CreateDate],[UpdateUserID],[UpdateDate]");
            strSql.Append(")VALUES(");

            strSql.Append("@RecID,@Longitude,@Latitude,@Type, @Title,@MarkerCode,@Tips, @Zoom, @AreaID,@CreateUserID,@CreateDate,@UpdateUserID,@UpdateDate");

            strSql.Append(")\r\n");
            strSql.Append("select @@IDENTITY as newsid");

            System.Collections.ArrayList alParams = new System.Collections.ArrayList();
            alParams.Add(sql.CreateParameter("@RecID", SqlDbType.Int, Info.RecID));
            alParams.Add(sql.CreateParameter("@Longitude", SqlDbType.Float, Info.Longitude));
            alParams.Add(sql.CreateParameter("@Latitude", SqlDbType.Float, Info.Latitude));
            alParams.Add(sql.CreateParameter("@Type", SqlDbType.VarChar, ((object)Info.Type).ToString()));
            alParams.Add(sql.CreateParameter("@MarkerCode", SqlDbType.VarChar, Info.MarkerCode));
            alParams.Add(sql.CreateParameter("@Title", SqlDbType.VarChar, Info.Title));
            alParams.Add(sql.CreateParameter("@Tips", SqlDbType.VarChar, Info.Tips));
            alParams.Add(sql.CreateParameter("@Zoom", SqlDbType.Int, Info.Zoom));
            alParams.Add(sql.CreateParameter("@AreaID", SqlDbType.VarChar, Info.AreaID));
            alParams.Add(sql.CreateParameter("@CreateUserID", SqlDbType.Int, Info.CreateUserID));
            alParams.Add(sql.CreateParameter("@CreateDate", SqlDbType.DateTime, Info.CreateDate));
            alParams.Add(sql.CreateParameter("@UpdateUserID", SqlDbType.Int, Info.UpdateUserID));
            alParams.Add(sql.CreateParameter("@UpdateDate", SqlDbType.DateTime, Info.UpdateDate));
            System.Data.DataTable dt = sql.DoExecuteSqlString(strSql.ToString(), alParams);
            if (dt != null && dt.Rows.Count > 0)
            {
                // The cache is cleared only when the insert produced an ID row.
                RemoveAllCache();
                result = SqlLib.GetInt(dt.Rows[0]["newsid"]);
            }
            return result;
        }

        /// <summary>
        /// 更新一条数据
        /// </summary>
        /// <returns></returns>
        public static int Update(RecommendPositionInfo Info)
        {
            int result = 0;
            SqlLib sql = new SqlLib();
            StringBuilder strSql = new StringBuilder();
            strSql.Append("UPDATE " + tableName + " SET ");
            // Every column except LocID is overwritten, CreateUserID and CreateDate included, so
            // callers must pass the stored creation values or those values are replaced.
            strSql.Append(" [RecID] = @RecID,[Longitude] = @Longitude,[Latitude] = @Latitude, MarkerCode=@MarkerCode,[Type] = @Type,[Title] = @Title, AreaID=@AreaID,[Tips] = @Tips, Zoom=@Zoom,[CreateUserID] = @CreateUserID,[CreateDate] = @CreateDate,[UpdateUserID] = @UpdateUserID,[UpdateDate] = @UpdateDate");
            // LocID picks the row to change; the cache is cleared afterwards regardless of how
            // many rows were affected.
            strSql.Append(" WHERE LocID=@LocID");
            System.Collections.ArrayList alParams = new System.Collections.ArrayList();
            alParams.Add(sql.CreateParameter("@RecID", SqlDbType.Int, Info.RecID));
            alParams.Add(sql.CreateParameter("@Longitude", SqlDbType.Float, Info.Longitude));
            alParams.Add(sql.CreateParameter("@Latitude", SqlDbType.Float, Info.Latitude));
            alParams.Add(sql.CreateParameter("@Type", SqlDbType.VarChar, ((object)Info.Type).ToString()));
            alParams.Add(sql.CreateParameter("@Title", SqlDbType.VarChar, Info.Title));
            alParams.Add(sql.CreateParameter("@MarkerCode", SqlDbType.VarChar, Info.MarkerCode));
            alParams.Add(sql.CreateParameter("@Tips", SqlDbType.VarChar, Info.Tips));
            alParams.Add(sql.CreateParameter("@Zoom", SqlDbType.Int, Info.Zoom));
            alParams.Add(sql.CreateParameter("@AreaID", SqlDbType.VarChar, Info.AreaID));
            alParams.Add(sql.CreateParameter("@CreateUserID", SqlDbType.Int, Info.CreateUserID));
            alParams.Add(sql.CreateParameter("@CreateDate", SqlDbType.DateTime, Info.CreateDate));
            alParams.Add(sql.CreateParameter("@UpdateUserID", SqlDbType.Int, Info.UpdateUserID));
            alParams.Add(sql.CreateParameter("@UpdateDate", SqlDbType.DateTime, Info.UpdateDate));
            alParams.Add(sql.CreateParameter("@LocID", SqlDbType.Int, Info.LocID));
            result = sql.DoExecuteSqlStringNonQuery(strSql.ToString(), alParams);
            RemoveAllCache();
            return result;
        }




        /// <summary>
        /// 得到一个对象实体
        /// </summary>
        /// <param name="id">ID</param>
        /// <returns></returns>
        public static RecommendPositionInfo GetInfo(int id)
        {
            // Despite the parameter name, id is matched against LocID, the same key Update and
            // DeleteForever(int) use.
            string cacheKey = "RecommendPositionGetInfoById@" + id;
            if (GetCache(cacheKey) != null)
            {
                return (RecommendPositionInfo)RecommendPositionDB.GetCache(cacheKey);

            }
            System.Collections.ArrayList alParams = new System.Collections.ArrayList();
            SqlLib sql = new SqlLib();

            alParams.Add(sql.CreateParameter("@id", System.Data.SqlDbType.Int, id));
            string strSrl = "select * from " + tableName + " where LocID=@id ";
            RecommendPositionInfo model = RearderBind(sql.DoExecuteSqlString(strSrl, alParams));

            // An empty info for a missing LocID is non-null, so it is cached too and returned
            // until a write clears the cache.
            SetCache(cacheKey, model);
            return model;
        }

        /// <summary>
        /// 获取数据表
        /// </summary>
        /// <param name="recid"></param>
        /// <returns></returns>
        public static DataTable GetDataTableInfo(int recid, float lat, float lng)
        {
            string cacheKey = "RecommendPositionGetInfoByRecIDLatLng@" + recid + "@"+lat+"@"+lng;
            if (GetCache(cacheKey) != null)
            {
                return (System.Data.DataTable)RecommendPositionDB.GetCache(cacheKey);

            }
            System.Collections.ArrayList alParams = new System.Collections.ArrayList();
            SqlLib sql = new SqlLib();

            alParams.Add(sql.CreateParameter("@recid", System.Data.SqlDbType.Int, recid));
            alParams.Add(sql.CreateParameter("@lat", System.Data.SqlDbType.Float, lat));
            alParams.Add(sql.CreateParameter("@lng", System.Data.SqlDbType.Float, lng));
            // Coordinates must equal the stored values exactly; the resulting table is cached
            // whether or not it has any rows.
            string strSrl = "select * from " + tableName + " where recid=@recid and Latitude=@lat and Longitude=@lng";
            DataTable model = sql.DoExecuteSqlString(strSrl, alParams);

            SetCache(cacheKey, model);
            return model;
        }

        /// <summary>
        /// Binds the first row of the table GetDataTableInfo returns, so both methods share one
        /// cache entry; with no match the result has LocID 0.
        /// </summary>
        public static RecommendPositionInfo GetInfo(int recid, float lat, float lng)
        {
            return RearderBind(GetDataTableInfo(recid, lat, lng));
        }

        /// <summary>
        /// 得到一个对象实体
        /// </summary>
        /// <param name="recid">RecID</param>
        /// <returns></returns>
        public static RecommendPositionInfo GetMapCenter(int recid)
        {
            string cacheKey = "GetMapCenter@" + recid;
            if (GetCache(cacheKey) != null)
            {
                return (RecommendPositionInfo)RecommendPositionDB.GetCache(cacheKey);

            }
            System.Collections.ArrayList alParams = new System.Collections.ArrayList();
            SqlLib sql = new SqlLib();

            alParams.Add(sql.CreateParameter("@recid", System.Data.SqlDbType.Int, recid));
            // First looks for this recid's row of type CENTER; GetMapCenter@recid caches whichever
            // result is finally chosen, even an empty one.
            string strSrl = "select * from " + tableName + " where recid=@recid and type='CENTER'";
            RecommendPositionInfo model = RearderBind(sql.DoExecuteSqlString(strSrl, alParams));
            // LocID below 1 means no CENTER row was found. The query then reruns with only the
            // recid filter, reusing the same parameter list, and maps whichever row the server
            // returns first, since that query has no ORDER BY.
            if (model.LocID <1)
            {
                strSrl = "select * from " + tableName + " where recid=@recid";
                model = RearderBind(sql.DoExecuteSqlString(strSrl, alParams));
            }

            SetCache(cacheKey, model);
            return model;
        }

        public static DataTable GetList(int recid, string areaid)
        {
            // The key includes recid and areaid, so each combination, including -1 for all recids,
            // is cached separately.
            string cacheKey = "RecommendPositionGetListByIdList@" + recid + "@" + areaid;
            if (GetCache(cacheKey) != null)
            {
                return (System.Data.DataTable)RecommendPositionDB.GetCache(cacheKey);
            }
            SqlLib sql = new SqlLib();
            System.Collections.ArrayList alParams = new System.Collections.ArrayList();
            System.Text.StringBuilder strSrl = new System.Text.StringBuilder();
            strSrl.Append("select * from " + tableName + " as t");
            // Returns rows with this recid, every row when recid is -1, and in all cases rows
            // whose recid is below 1; e.g. recid 5 yields rows with recid 5 plus those with recid
            // 0.
            strSrl.Append(" where (recid=@recid or @recid=-1 or recid<1)");
            // The area filter is added only for a non-empty areaid; @recid is added after this
            // branch because the query references it either way.
            if (areaid != "")
            {
                strSrl.Append(" and areaid=@areaid");
                alParams.Add(sql.CreateParameter("@areaid", System.Data.SqlDbType.VarChar, areaid));
            }
            // Rows come out grouped by area, then by LocID within each area.
            strSrl.Append(" order by areaid asc, LocID asc");

            alParams.Add(sql.CreateParameter("@recid", System.Data.SqlDbType.Int, recid));
            System.Data.DataTable model = sql.DoExecuteSqlString(strSrl.ToString(), alParams);
            SetCache(cacheKey, model);
            return model;
        }
        public static DataTable GetList(int recid)
        {
            // Lists this recid's positions, plus those with recid below 1, across all areas.
            return GetList(recid, "");
        }
        public static DataTable GetList()
        {
            // -1 matches every recid and no area filter is applied, so this lists the whole table.
            return GetList(-1, "");
        }

        public static int DeleteForeverByRecid(int recid)
        {
            //删除数据
            string strSql = "delete " + tableName + " where recid=" + recid;
            SqlLib sql = new SqlLib();
            // Deletes every position with this recid; the cache is cleared before the statement
            // runs.
            RemoveAllCache();
            return sql.DoExecuteSqlStringNonQuery(strSql);
        }

        public static int DeleteForever(int id)
        {
            // This int overload deletes by LocID, unlike RecommendFilesDB.DeleteForever(int),
            // which deletes by ID.
            string strSql = "delete " + tableName + " where LocID=" + id;
            SqlLib sql = new SqlLib();
            RemoveAllCache();
            return sql.DoExecuteSqlStringNonQuery(strSql);
        }
        /// <summary>
        /// This string overload takes an area ID, not an ID list, and removes every position in
        /// that area.
        /// </summary>
        public static int DeleteForever(string areaid)
        {
            string strSql = "delete " + tableName + " where areaid=@areaid";
            SqlLib sql = new SqlLib();
            System.Collections.ArrayList alParams = new System.Collections.ArrayList();
            alParams.Add(sql.CreateParameter("@areaid", System.Data.SqlDbType.VarChar, areaid));
            RemoveAllCache();
            return sql.DoExecuteSqlStringNonQuery(strSql, alParams);
        }
        public static int DeleteForever(int recid, float lat, float lng)
        {
            System.Collections.ArrayList alParams = new System.Collections.ArrayList();
            SqlLib sql = new SqlLib();
            alParams.Add(sql.CreateParameter("@recid", System.Data.SqlDbType.Int, recid));
            alParams.Add(sql.CreateParameter("@lat", System.Data.SqlDbType.Float, lat));
            alParams.Add(sql.CreateParameter("@lng", System.Data.SqlDbType.Float, lng));
            // Deletes only rows whose coordinates equal lat and lng exactly, the same match
            // GetDataTableInfo uses.
            string strSrl = "delete " + tableName + " where recid=@recid and Latitude=@lat and Longitude=@lng";
            RemoveAllCache();
            return sql.DoExecuteSqlStringNonQuery(strSrl, alParams);
        }
        #endregion  ExtensionMethod

    }
}
