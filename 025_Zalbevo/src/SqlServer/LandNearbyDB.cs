/*
 * Reads and writes rows of the ProjectExpand_LandNearby table and keeps a cache in front of the
 * reads. GetInfo looks up one record by id or by area id: it checks the cache first, runs a
 * parameterized query on a miss, binds the first row with RearderBind and stores the result with
 * SetCache. GetList hands paging, and the caching of pages, to ChangePage under a key built from
 * its arguments. Add, Update and the DeleteForever variants call RemoveAllCache, Add only when the
 * insert returns a row, so the next lookup reloads from the database.
 */
using System;
using System.Data;
using System.Text;
using System.Web;
using Zalbevo.Common.ChangePageModel;

///<summary>
/// 数据访问层
/// 文件:信息_LandNearbyDB.cs
///</summary>

namespace Zalbevo.SqlServer
{
    /// <summary>
    /// All members are static and share only the tableName field, so callers never create an
    /// instance; each data method builds its own SqlLib.
    /// </summary>
    public class LandNearbyDB
    {
        #region   使用缓存 格式：（Zalbevo.Model名字Tostring+_ClassName_方法名字_条件每个变量中间+分割）
        /// <summary>
        ///  清除当前类的所有缓存
        /// </summary>
        public static void RemoveAllCache()
        {
            // Asks DoCache to drop entries filed under tableName, the same parent key SetCache
            // uses, so per-id and per-area entries are cleared together.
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
            // Files the value under tableName as parent key, which is what lets RemoveAllCache
            // clear it together with the class's other entries.
            Common.DoCache.SetCache(tableName, key, val, 60); //缓存60分钟，除非有修改更新缓存
        }
        /// <summary>
        /// A null result is treated as a miss by both GetInfo overloads; any non-null value is cast
        /// to the type they stored.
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
        private static Zalbevo.Model.LandNearbyInfo RearderBind(DataTable dt)
        {
            // Created before the row check, so a null or empty table yields a default-valued
            // LandNearbyInfo rather than null; a missing record shows only through field values
            // such as ID left at its default.
            Zalbevo.Model.LandNearbyInfo info = new Zalbevo.Model.LandNearbyInfo();
            if (dt != null && dt.Rows.Count > 0)
            {
                // Only the first row is read; any further rows are ignored.
                info.ID = SqlLib.GetInt(dt.Rows[0]["ID"]);
                info.RecID = SqlLib.GetInt(dt.Rows[0]["RecID"]);  
                info.Title = SqlLib.GetString(dt.Rows[0]["Title"]);
                info.AreaID = SqlLib.GetString(dt.Rows[0]["AreaID"]);
                info.Removing = SqlLib.GetFloat(dt.Rows[0]["Removing"]);
                info.LandArea = SqlLib.GetFloat(dt.Rows[0]["LandArea"]);
                info.UseType = SqlLib.GetString(dt.Rows[0]["UseType"]);
                info.FAR = SqlLib.GetString(dt.Rows[0]["FAR"]);
                info.PriceTransfer = SqlLib.GetFloat(dt.Rows[0]["PriceTransfer"]);
                info.ToPriceStarting = SqlLib.GetFloat(dt.Rows[0]["ToPriceStarting"]);
                info.ConstructionArea = SqlLib.GetFloat(dt.Rows[0]["ConstructionArea"]);
                info.Remark = SqlLib.GetString(dt.Rows[0]["Remark"]);
                // Status is stored as text, since Add and Update write Status.ToString(), and
                // ClassInfo.StringToStatusType turns it back into the enum.
                info.Status = Zalbevo.Model.ClassInfo.StringToStatusType(dt.Rows[0]["Status"]);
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
        public static int Add(Zalbevo.Model.LandNearbyInfo Info)
        {
            // Stays 0 when the batch returns no row, so a 0 result means no new id was read back.
            int id = 0;
            SqlLib sqlLib = new SqlLib();
            StringBuilder query = new StringBuilder();
            query.Append("INSERT INTO " + tableName + "(");
            query.Append("[RecID],[Title],[AreaID],[Removing],[LandArea],[UseType],[FAR],[PriceTransfer],[ToPriceStarting],[ConstructionArea],[Remark],[Status],[CreateUserID],[CreateDate],[UpdateUserID],[UpdateDate]");
            query.Append(")VALUES(");
            query.Append("@RecID,@Title,@AreaID,@Removing,@LandArea,@UseType,@FAR,@PriceTransfer,@ToPriceStarting,@ConstructionArea,@Remark,@Status,@CreateUserID,@CreateDate,@UpdateUserID,@UpdateDate");
            // The line break separates the INSERT from the SELECT in one batch, so the same
            // command returns @@IDENTITY, the last identity value generated in the session, as a
            // one-row table with column newsid.
            query.Append(")\r\n");
            query.Append("select @@IDENTITY as newsid");
            System.Collections.ArrayList paramList = new System.Collections.ArrayList();
            paramList.Add(sqlLib.CreateParameter("@RecID", SqlDbType.Int, Info.RecID));
            paramList.Add(sqlLib.CreateParameter("@Title", SqlDbType.VarChar, Info.Title));
            paramList.Add(sqlLib.CreateParameter("@AreaID", SqlDbType.VarChar, Info.AreaID));
            paramList.Add(sqlLib.CreateParameter("@Removing", SqlDbType.Float, Info.Removing));
            paramList.Add(sqlLib.CreateParameter("@LandArea", SqlDbType.Float, Info.LandArea));
            paramList.Add(sqlLib.CreateParameter("@UseType", SqlDbType.VarChar, Info.UseType));
            paramList.Add(sqlLib.CreateParameter("@FAR", SqlDbType.VarChar, Info.FAR));
            paramList.Add(sqlLib.CreateParameter("@PriceTransfer", SqlDbType.Float, Info.PriceTransfer));
            paramList.Add(sqlLib.CreateParameter("@ToPriceStarting", SqlDbType.Float, Info.ToPriceStarting));
            paramList.Add(sqlLib.CreateParameter("@ConstructionArea", SqlDbType.Float, Info.ConstructionArea));
            paramList.Add(sqlLib.CreateParameter("@Remark", SqlDbType.VarChar, Info.Remark));
            // Written as the enum's name so that RearderBind can read it back with
            // StringToStatusType.
            paramList.Add(sqlLib.CreateParameter("@Status", SqlDbType.VarChar, Info.Status.ToString()));
            paramList.Add(sqlLib.CreateParameter("@CreateUserID", SqlDbType.Int, Info.CreateUserID));
            paramList.Add(sqlLib.CreateParameter("@CreateDate", SqlDbType.DateTime, Info.CreateDate));
            paramList.Add(sqlLib.CreateParameter("@UpdateUserID", SqlDbType.Int, Info.UpdateUserID));
            paramList.Add(sqlLib.CreateParameter("@UpdateDate", SqlDbType.DateTime, Info.UpdateDate));
            // DoExecuteSqlString is used rather than the non-query call because the batch ends
            // with a SELECT whose row carries the new id.
            DataTable dt = sqlLib.DoExecuteSqlString(query.ToString(), paramList);
            if (dt != null && dt.Rows.Count > 0)
            {
                // The cache is cleared only when the id row came back; otherwise cached entries
                // are left as they were.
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
        public static int Update(Zalbevo.Model.LandNearbyInfo Info)
        {
            // Receives whatever DoExecuteSqlStringNonQuery returns for the UPDATE, not the
            // record's ID, despite the name.
            int id = 0;
            SqlLib sqlLib = new SqlLib();
            StringBuilder query = new StringBuilder();
            query.Append("UPDATE " + tableName + " SET ");
            // Every column except ID is overwritten, including CreateUserID and CreateDate, so
            // Info must carry the full record, for example one loaded by GetInfo and then
            // modified.
            query.Append(" [RecID] = @RecID,[Title] = @Title,[AreaID]=@AreaID,[Removing] = @Removing,[LandArea] = @LandArea,[UseType] = @UseType,[FAR] = @FAR,[PriceTransfer] = @PriceTransfer,[ToPriceStarting] = @ToPriceStarting,[ConstructionArea] = @ConstructionArea,[Remark] = @Remark,[Status] = @Status,[CreateUserID] = @CreateUserID,[CreateDate] = @CreateDate,[UpdateUserID] = @UpdateUserID,[UpdateDate] = @UpdateDate");
            query.Append(" WHERE ID=@ID");
            System.Collections.ArrayList paramList = new System.Collections.ArrayList();
            paramList.Add(sqlLib.CreateParameter("@RecID", SqlDbType.Int, Info.RecID));
            paramList.Add(sqlLib.CreateParameter("@Title", SqlDbType.VarChar, Info.Title));
            paramList.Add(sqlLib.CreateParameter("@AreaID", SqlDbType.VarChar, Info.AreaID));
            paramList.Add(sqlLib.CreateParameter("@Removing", SqlDbType.Float, Info.Removing));
            paramList.Add(sqlLib.CreateParameter("@LandArea", SqlDbType.Float, Info.LandArea));
            paramList.Add(sqlLib.CreateParameter("@UseType", SqlDbType.VarChar, Info.UseType));
            paramList.Add(sqlLib.CreateParameter("@FAR", SqlDbType.VarChar, Info.FAR));
            paramList.Add(sqlLib.CreateParameter("@PriceTransfer", SqlDbType.Float, Info.PriceTransfer));
            paramList.Add(sqlLib.CreateParameter("@ToPriceStarting", SqlDbType.Float, Info.ToPriceStarting));
            paramList.Add(sqlLib.CreateParameter("@ConstructionArea", SqlDbType.Float, Info.ConstructionArea));
            paramList.Add(sqlLib.CreateParameter("@Remark", SqlDbType.VarChar, Info.Remark));
            paramList.Add(sqlLib.CreateParameter("@Status", SqlDbType.VarChar, Info.Status.ToString()));
            paramList.Add(sqlLib.CreateParameter("@CreateUserID", SqlDbType.Int, Info.CreateUserID));
            paramList.Add(sqlLib.CreateParameter("@CreateDate", SqlDbType.DateTime, Info.CreateDate));
            paramList.Add(sqlLib.CreateParameter("@UpdateUserID", SqlDbType.Int, Info.UpdateUserID));
            paramList.Add(sqlLib.CreateParameter("@UpdateDate", SqlDbType.DateTime, Info.UpdateDate));
            // ID only selects the row in the WHERE clause; it is never changed.
            paramList.Add(sqlLib.CreateParameter("@ID", SqlDbType.Int, Info.ID));
            id = sqlLib.DoExecuteSqlStringNonQuery(query.ToString(), paramList);
            // Cleared after the statement runs whatever count it returned, so cached lookups of
            // unrelated rows are dropped too.
            RemoveAllCache();
            return id;
        } 
        #endregion

        #region 获得信息实体
        /// <summary>
        /// 获得信息实体
        /// </summary>
        public static Zalbevo.Model.LandNearbyInfo GetInfo(int id)
        {
            // One entry per id, for example id 7 gives "LandNearbyGetInfo@7".
            string key="LandNearbyGetInfo@"+ id;
            if (GetCache(key) != null)
            {
                return (Zalbevo.Model.LandNearbyInfo)GetCache(key);
            }
            else
            {            
                // On a miss the result is cached even when no row matched, so a lookup for a
                // missing id keeps returning the default-valued entity until the entry expires or
                // a write clears it.
                System.Collections.ArrayList paramList = new System.Collections.ArrayList();
                SqlLib sqlLib = new SqlLib();
                paramList.Add(sqlLib.CreateParameter("@id", SqlDbType.Int, id));
                string query = "select * from " + tableName + " where id=@id ";
                Zalbevo.Model.LandNearbyInfo Info = RearderBind(sqlLib.DoExecuteSqlString(query, paramList));
                SetCache(key, Info);
                return Info;
            }
        }

        /// <summary>
        /// Same cache-then-query steps as GetInfo(int), filtered on areaid under the prefix
        /// "LandNearbyAreaid@", so id and area lookups never share entries.
        /// </summary>
        public static Zalbevo.Model.LandNearbyInfo GetInfo(string areaid)
        {
            string key = "LandNearbyAreaid@" + areaid;
            if (GetCache(key) != null)
            {
                return (Zalbevo.Model.LandNearbyInfo)GetCache(key);
            }
            else
            {
                System.Collections.ArrayList paramList = new System.Collections.ArrayList();
                SqlLib sqlLib = new SqlLib();
                paramList.Add(sqlLib.CreateParameter("@areaid", SqlDbType.VarChar, areaid));
                string query = "select * from " + tableName + " where areaid=@areaid ";
                // The query has no ORDER BY, so when several rows share an areaid, the one
                // RearderBind binds depends on the order the database returns them in.
                Zalbevo.Model.LandNearbyInfo Info = RearderBind(sqlLib.DoExecuteSqlString(query, paramList));
                SetCache(key, Info);
                return Info;
            }
        } 
        #endregion

        #region 获得信息集合
        /// <summary>
        ///获取信息集合
        /// </summary>
        public static DataTable GetList(int pagesize, int pageindex, Zalbevo.Model.StatusType status,int recid)
        {
            ChangePage pageData = new ChangePage();
            pageData.SetPageSize = pagesize;
            pageData.SetPageIndex = pageindex;
            pageData.IsCacheData = true;
            // Joins every argument with '$', so each combination gets its own page entry; for
            // example pagesize 20, pageindex 3, a status named S and recid 5 give
            // "ProjectExpand_LandNearby$20$3$S$5".
            pageData.SetCacheKey = tableName + "$" + pagesize + "$" + pageindex + "$" + status.ToString()+"$"+recid;
            SqlLib sqlLib = new SqlLib();
            // Each condition appended here starts with " and"; the first one always leaves out
            // rows whose status text equals the DELETE name.
            StringBuilder where = new StringBuilder();
            where.Append(" and status!='" + Zalbevo.Model.StatusType.DELETE + "'");//不取回收站状态数据
            System.Collections.ArrayList paramList = new System.Collections.ArrayList();
            // A recid of 0 or less means no recid filter; a positive value is written into the SQL
            // text as a number.
            if (recid > 0)
            {
                where.Append(" and recid=" + recid);
            }
            // StatusType.NULL means no status filter; any other value adds the condition and its
            // parameter together, so @status is bound only when the SQL refers to it.
            if (status != Zalbevo.Model.StatusType.NULL)
            {
                where.Append(" and ([status]=@status or @status='')");
                paramList.Add(sqlLib.CreateParameter("@status", SqlDbType.VarChar, status.ToString()));
            }
            // Arguments are the table, the column list, the key column "id", the WHERE fragment,
            // ascending id order and the parameters; the page comes back as ChangePage's
            // DataTable.
            DataTable dt = pageData.GetDataTable(tableName, "*", "id", where.ToString(), " order by id asc", paramList);
            return dt;
        } 
        #endregion

        #region 永久删除信息
        /// <summary>
        /// 根据隶属关系删除
        /// </summary>
        /// <param name="recid"></param>
        /// <returns></returns>
        public static int DeleteForeverByRecid(int recid)
        {
            // Removes every row with this recid, not a single record; the int is written into the
            // SQL text.
            string query = "delete " + tableName + " where recid=" + recid;
            SqlLib sqlLib = new SqlLib();
            // The cache is cleared before the delete executes, and the method returns what
            // DoExecuteSqlStringNonQuery reports.
            RemoveAllCache();
            return sqlLib.DoExecuteSqlStringNonQuery(query);
        }

        /// <summary>
        /// 根据地块id删除
        /// </summary>
        /// <param name="areaid"></param>
        /// <returns></returns>
        public static int DeleteForever(string areaid)
        {
            // Deletes every row whose areaid matches the VarChar parameter, which can be more than
            // one row.
            string query = "delete " + tableName + " where areaid=@areaid";
            SqlLib sqlLib = new SqlLib();
            System.Collections.ArrayList paramList = new System.Collections.ArrayList();
            paramList.Add(sqlLib.CreateParameter("@areaid", SqlDbType.VarChar, areaid));
            RemoveAllCache();
            return sqlLib.DoExecuteSqlStringNonQuery(query, paramList);
        }

        /// <summary>
        /// 根据主键id删除
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static int DeleteForever(int id)
        {
            // Removes the row with this primary key, in the same clear-then-delete order as the
            // other deletes.
            string query = "delete " + tableName + " where id=" + id;
            SqlLib sqlLib = new SqlLib();
            RemoveAllCache();
            return sqlLib.DoExecuteSqlStringNonQuery(query);
        }
        #endregion

        #region 变量
        /// <summary>
        /// Used both as the table name in every statement and as the parent key for the class's
        /// cache entries, so changing it moves both.
        /// </summary>
        private static String tableName = "ProjectExpand_LandNearby";
        #endregion
    }
}
