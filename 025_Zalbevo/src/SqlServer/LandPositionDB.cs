/*
 * Reads and writes rows of the ProjectExpand_LandPosition table, each pairing a LandID with a
 * longitude, latitude, position type and tips text. GetInfo and GetList check the cache first, run
 * a query on a miss, and cache the result under a key built from the id or the LandID. Add, Update
 * and both deletes call RemoveAllCache, Add only when the insert returns a row. That drops every
 * entry filed under the table name, so a change to any one position also clears the cached lists
 * of every land.
 */
using System;
using System.Data;
using System.Text;
using System.Web;
using Zalbevo.Common.ChangePageModel;

///<summary>
/// 数据访问层
/// 文件:信息_LandPositionDB.cs
///</summary>

namespace Zalbevo.SqlServer
{
    /// <summary>
    /// Static only; the one shared field is tableName, which names the table and is the parent key
    /// for the cache entries.
    /// </summary>
    public class LandPositionDB
    {
        #region   使用缓存 格式：（Zalbevo.Model名字Tostring+_ClassName_方法名字_条件每个变量中间+分割）
        /// <summary>
        ///  清除当前类的所有缓存
        /// </summary>
        public static void RemoveAllCache()
        {
            // Asks DoCache to drop everything filed under tableName, the parent key SetCache uses,
            // so per-id and per-land entries are cleared together.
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
        /// <summary>
        /// A null result is treated as a miss by GetInfo and GetList.
        /// </summary>
        public static object GetCache(string key)
        {
            return Common.DoCache.GetCache(tableName, key);
        }
        #endregion

        #region 类实例化
        /// <summary>
        /// 类实例化
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        private static Zalbevo.Model.LandPositionInfo RearderBind(DataTable dt)
        {
            // Created before the row check, so a null or empty table gives a default-valued
            // entity, never null; only the first row is bound.
            Zalbevo.Model.LandPositionInfo info = new Zalbevo.Model.LandPositionInfo();
            if (dt != null && dt.Rows.Count > 0)
            {
                info.ID = SqlLib.GetInt(dt.Rows[0]["ID"]);
                info.LandID = SqlLib.GetInt(dt.Rows[0]["LandID"]);
                info.Longitude = SqlLib.GetFloat(dt.Rows[0]["Longitude"]);
                info.Latitude = SqlLib.GetFloat(dt.Rows[0]["Latitude"]);
                // Type is stored as text and converted back by StringToMapPositionType; Add and
                // Update write Type.ToString() to match.
                info.Type = Zalbevo.Model.LandPositionInfo.StringToMapPositionType(dt.Rows[0]["Type"]);
                info.Tips = SqlLib.GetString(dt.Rows[0]["Tips"]);
                info.CreateUserID = SqlLib.GetInt(dt.Rows[0]["CreateUserID"]);
                info.CreateDate = SqlLib.GetDateTime(dt.Rows[0]["CreateDate"]);
                info.UpdateUserID = SqlLib.GetInt(dt.Rows[0]["UpdateUserID"]);
                info.UpdateDate = SqlLib.GetDateTime(dt.Rows[0]["UpdateDate"]);
            }
            return info;
        }
        #endregion

        #region 添加
        /// <summary>
        /// 添加
        /// </summary>
        /// <returns>返回自增id</returns>
        public static int Add(Zalbevo.Model.LandPositionInfo Info)
        {
            // Stays 0 unless the batch returns a row carrying newsid.
            int id = 0;
            SqlLib sqlLib = new SqlLib();
            StringBuilder query = new StringBuilder();
            query.Append("INSERT INTO " + tableName + "(");
            query.Append("[LandID],[Longitude],[Latitude],[Type],[Tips],[CreateUserID],[CreateDate],[UpdateUserID],[UpdateDate]");
            query.Append(")VALUES(");
            query.Append("@LandID,@Longitude,@Latitude,@Type,@Tips,@CreateUserID,@CreateDate,@UpdateUserID,@UpdateDate");
            query.Append(")\r\n");
            // Runs in the same batch as the INSERT, so the returned table holds the last identity
            // value generated in the session.
            query.Append("select @@IDENTITY as newsid");
            System.Collections.ArrayList paramList = new System.Collections.ArrayList();
            paramList.Add(sqlLib.CreateParameter("@LandID", SqlDbType.Int, Info.LandID));
            paramList.Add(sqlLib.CreateParameter("@Longitude", SqlDbType.Float, Info.Longitude));
            paramList.Add(sqlLib.CreateParameter("@Latitude", SqlDbType.Float, Info.Latitude));
            paramList.Add(sqlLib.CreateParameter("@Type", SqlDbType.VarChar, Info.Type.ToString()));
            paramList.Add(sqlLib.CreateParameter("@Tips", SqlDbType.VarChar, Info.Tips));
            paramList.Add(sqlLib.CreateParameter("@CreateUserID", SqlDbType.Int, Info.CreateUserID));
            paramList.Add(sqlLib.CreateParameter("@CreateDate", SqlDbType.DateTime, Info.CreateDate));
            paramList.Add(sqlLib.CreateParameter("@UpdateUserID", SqlDbType.Int, Info.UpdateUserID));
            paramList.Add(sqlLib.CreateParameter("@UpdateDate", SqlDbType.DateTime, Info.UpdateDate));
            DataTable dt = sqlLib.DoExecuteSqlString(query.ToString(), paramList);
            if (dt != null && dt.Rows.Count > 0)
            {
                // The cache is cleared only when the id row came back.
                RemoveAllCache();
                id = SqlLib.GetInt(dt.Rows[0]["newsid"]);
            }
            return id;
        } 
        #endregion

        #region 更新
        /// <summary>
        /// 更新
        /// </summary>
        public static int Update(Zalbevo.Model.LandPositionInfo Info)
        {
            // Receives what DoExecuteSqlStringNonQuery returns, not the record id.
            int id = 0;
            SqlLib sqlLib = new SqlLib();
            StringBuilder query = new StringBuilder();
            query.Append("UPDATE " + tableName + " SET ");
            // All columns but ID are overwritten, so Info must hold the whole record, including
            // its original CreateUserID and CreateDate.
            query.Append(" [LandID] = @LandID,[Longitude] = @Longitude,[Latitude] = @Latitude,[Type] = @Type,[Tips] = @Tips,[CreateUserID] = @CreateUserID,[CreateDate] = @CreateDate,[UpdateUserID] = @UpdateUserID,[UpdateDate] = @UpdateDate");
            query.Append(" WHERE ID=@ID");
            System.Collections.ArrayList paramList = new System.Collections.ArrayList();
            paramList.Add(sqlLib.CreateParameter("@LandID", SqlDbType.Int, Info.LandID));
            paramList.Add(sqlLib.CreateParameter("@Longitude", SqlDbType.Float, Info.Longitude));
            paramList.Add(sqlLib.CreateParameter("@Latitude", SqlDbType.Float, Info.Latitude));
            paramList.Add(sqlLib.CreateParameter("@Type", SqlDbType.VarChar, Info.Type.ToString()));
            paramList.Add(sqlLib.CreateParameter("@Tips", SqlDbType.VarChar, Info.Tips));
            paramList.Add(sqlLib.CreateParameter("@CreateUserID", SqlDbType.Int, Info.CreateUserID));
            paramList.Add(sqlLib.CreateParameter("@CreateDate", SqlDbType.DateTime, Info.CreateDate));
            paramList.Add(sqlLib.CreateParameter("@UpdateUserID", SqlDbType.Int, Info.UpdateUserID));
            paramList.Add(sqlLib.CreateParameter("@UpdateDate", SqlDbType.DateTime, Info.UpdateDate));
            paramList.Add(sqlLib.CreateParameter("@ID", SqlDbType.Int, Info.ID));
            id = sqlLib.DoExecuteSqlStringNonQuery(query.ToString(), paramList);
            // Cleared whatever the update returned, which also drops the cached GetList results
            // for every LandID.
            RemoveAllCache();
            return id;
        } 
        #endregion

        #region 获得信息实体
        /// <summary>
        /// 获得信息实体:通过主键id查找
        /// </summary>
        public static Zalbevo.Model.LandPositionInfo GetInfo(int id)
        {
            // One entry per id, for example id 12 gives "LandPositionGetInfoById@12".
            string key = "LandPositionGetInfoById@" + id;
            if (GetCache(key) != null)
            {
                return (Zalbevo.Model.LandPositionInfo)GetCache(key);
            }
            else
            {
                System.Collections.ArrayList paramList = new System.Collections.ArrayList();
                SqlLib sqlLib = new SqlLib();
                paramList.Add(sqlLib.CreateParameter("@id", SqlDbType.Int, id));
                string query = "select * from " + tableName + " where id=@id ";
                // The bound entity is cached even when no row matched, so a missing id keeps
                // returning a default-valued entity until expiry or the next write.
                Zalbevo.Model.LandPositionInfo Info = RearderBind(sqlLib.DoExecuteSqlString(query, paramList));
                SetCache(key, Info);
                return Info;
            }
        }
        #endregion

        #region 获得信息集合
        /// <summary>
        ///获取地块标记点集合
        /// </summary>
        public static DataTable GetList(int LandID)
        {
            // One cached DataTable per land, for example LandID 3 is stored under
            // "LandPositionGetListByIdList@3".
            string key = "LandPositionGetListByIdList@" + LandID;
            if (GetCache(key) != null)
            {
                return (DataTable)GetCache(key);
            }
            else
            {
                StringBuilder query = new StringBuilder();
                query.Append("select * from " + tableName + " as t");
                // LandID is an int written into the SQL text, and rows come back in ascending id
                // order.
                query.Append(" where LandID=" + LandID);
                query.Append(" order by id asc");
                DataTable dt = new SqlLib().DoExecuteSqlString(query.ToString());
                // Kept for 60 minutes unless a write clears it first.
                SetCache(key, dt);
                return dt;
            }
        } 
        #endregion

        #region 永久删除信息
        /// <summary>
        /// 根据地块id永久删除
        /// </summary>
        /// <param name="LandID"></param>
        /// <returns></returns>
        public static int DeleteForeverByLandID(int LandID)
        {
            // Removes all positions belonging to the land, clearing the cache before the statement
            // runs.
            string query = "delete " + tableName + " where LandID=" + LandID;
            SqlLib sqlLib = new SqlLib();
            RemoveAllCache();
            return sqlLib.DoExecuteSqlStringNonQuery(query);
        }

        /// <summary>
        ///根据主键id永久删除
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static int DeleteForever(int id)
        {
            // Removes the row with this primary key and returns what DoExecuteSqlStringNonQuery
            // reports.
            string query = "delete " + tableName + " where id=" + id;
            SqlLib sqlLib = new SqlLib();
            RemoveAllCache();
            return sqlLib.DoExecuteSqlStringNonQuery(query);
        }
        #endregion

        #region 变量
        /// <summary>
        /// Both the table in every statement and the parent key of this class's cache entries.
        /// </summary>
        private static String tableName = "ProjectExpand_LandPosition";
        #endregion
    }
}
