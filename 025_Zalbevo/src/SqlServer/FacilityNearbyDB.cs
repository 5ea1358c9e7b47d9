/*
 * Stores and reads rows of the ProjectExpand_FacilityNearby table, each tied to a parent record
 * through RecID, using SqlLib and a DoCache group keyed by the table name. Add and Update write
 * parameterized statements and then call RemoveAllCache so cached records do not outlive a change.
 * GetInfo caches single records, and the paged GetList hands its filter and cache key to
 * ChangePage. The delete methods remove rows outright, either one by id or all those of one parent
 * by RecID. RearderBind turns the first returned row into a FacilityNearbyInfo.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections;
using System.Text;
using Zalbevo.Common;
using Zalbevo.Model;

namespace Zalbevo.SqlServer {
    /// <summary>
    /// 数据库操作类-FacilityNearby
    /// </summary>
    public class FacilityNearbyDB {

        // 数据表名称设置
        private static string tableName = "ProjectExpand_FacilityNearby";

        #region v3.50 数据缓存设置

        /// <summary>
        /// 删除所有数据缓存
        /// </summary>
        /// <returns>void</returns>
        public static void RemoveAllCache() {
            // Drops the entries stored under the table-name parent key; Add, Update and the delete
            // methods call it after changing rows.
            DoCache.RemoveCacheByParentKey(tableName);
        }

        /// <summary>
        /// 删除某个数据缓存
        /// </summary>
        /// <param name="key">KEY</param>
        /// <returns>void</returns>
        public static void RemoveCache(string key) {
            // Removes a single entry from the group, leaving the others in place.
            DoCache.RemoveCache(tableName, key);
        }

        /// <summary>
        /// 插入数据缓存
        /// </summary>
        /// <param name="key">KEY</param>
        /// <returns>void</returns>
        public static void SetCache(string key, Object val) {
            // Entries go under tableName as their parent key, which is the key RemoveAllCache
            // clears by.
            DoCache.SetCache(tableName, key, val, 60);
        }

        /// <summary>
        /// 获取数据缓存
        /// </summary>
        /// <param name="key">KEY</param>
        /// <returns>缓存对象</returns>
        public static Object GetCache(string key) {
            // GetInfo treats a null result here as a miss.
            return DoCache.GetCache(tableName, key);
        }

        #endregion

        /// <summary>
        /// 绑定数据
        /// </summary>
        /// <param name="dt">数据表</param>
        /// <returns>model</returns>
        private static FacilityNearbyInfo RearderBind(DataTable dt) {
            // A null or empty table gives back the unfilled model rather than null.
            FacilityNearbyInfo model = new FacilityNearbyInfo();
            if (dt != null && dt.Rows.Count > 0) {
                // Only the first row is read; any further rows are ignored.
                model.ID = SqlLib.GetInt(dt.Rows[0]["ID"]);
                model.RecID = SqlLib.GetInt(dt.Rows[0]["RecID"]);
                model.Title = SqlLib.GetString(dt.Rows[0]["Title"]);
                // Removing is read as a float, matching the SqlDbType.Float that Add and Update
                // send.
                model.Removing = SqlLib.GetFloat(dt.Rows[0]["Removing"]);
                model.Remark = SqlLib.GetString(dt.Rows[0]["Remark"]);
                // Status text is converted back to the enum, the reverse of the Status.ToString()
                // written on insert and update.
                model.Status = ClassInfo.StringToStatusType(dt.Rows[0]["Status"]);
                model.CreateUserID = SqlLib.GetInt(dt.Rows[0]["CreateUserID"]);
                model.CreateDate = SqlLib.GetDateTime(dt.Rows[0]["CreateDate"]);
                model.UpdateUserID = SqlLib.GetInt(dt.Rows[0]["UpdateUserID"]);
                model.UpdateDate = SqlLib.GetDateTime(dt.Rows[0]["UpdateDate"]);
            }
            return model;
        }

        /// <summary>
        /// 添加一条数据
        /// </summary>
        /// <param name="Info">实例化对象</param>
        /// <returns>新增ID</returns>
        public static int Add(FacilityNearbyInfo Info) {
            // Stays 0 when the batch returns no row.
            int NewID = 0;
            SqlLib myData = new SqlLib();
            StringBuilder mySql = new StringBuilder();
            mySql.Append("INSERT INTO " + tableName + "(");
            // ID is omitted because the database assigns it; the identity select below reads it
            // back as newsid.
            mySql.Append("[RecID],[Title],[Removing],[Remark],[Status],[CreateUserID],[CreateDate],[UpdateUserID],[UpdateDate]");
            mySql.Append(")VALUES(");
            mySql.Append("@RecID,@Title,@Removing,@Remark,@Status,@CreateUserID,@CreateDate,@UpdateUserID,@UpdateDate");
            mySql.Append(")\r\n");
            mySql.Append("select @@IDENTITY as newsid");
            ArrayList oParm = new ArrayList();
            oParm.Add(myData.CreateParameter("@RecID", SqlDbType.Int, Info.RecID));
            oParm.Add(myData.CreateParameter("@Title", SqlDbType.VarChar, Info.Title));
            oParm.Add(myData.CreateParameter("@Removing", SqlDbType.Float, Info.Removing));
            oParm.Add(myData.CreateParameter("@Remark", SqlDbType.VarChar, Info.Remark));
            oParm.Add(myData.CreateParameter("@Status", SqlDbType.VarChar, Info.Status.ToString()));
            oParm.Add(myData.CreateParameter("@CreateUserID", SqlDbType.Int, Info.CreateUserID));
            oParm.Add(myData.CreateParameter("@CreateDate", SqlDbType.DateTime, Info.CreateDate));
            oParm.Add(myData.CreateParameter("@UpdateUserID", SqlDbType.Int, Info.UpdateUserID));
            oParm.Add(myData.CreateParameter("@UpdateDate", SqlDbType.DateTime, Info.UpdateDate));

            DataTable dt = myData.DoExecuteSqlString(mySql.ToString(), oParm);
            if (dt != null && dt.Rows.Count > 0) {
                // The cache is cleared only when a new ID came back.
                RemoveAllCache();
                NewID = SqlLib.GetInt(dt.Rows[0]["newsid"]);
            }
            return NewID;
        }

        /// <summary>
        /// 修改一条数据
        /// </summary>
        /// <param name="Info">实例化对象</param>
        /// <returns>被影响的行</returns>
        public static int Update(FacilityNearbyInfo Info) {
            int affectedRow = 0;
            SqlLib myData = new SqlLib();
            StringBuilder mySql = new StringBuilder();
            mySql.Append("UPDATE " + tableName + " SET ");
            // All columns are overwritten, CreateUserID and CreateDate included, so the model must
            // be fully loaded before calling.
            mySql.Append(" [RecID] = @RecID,[Title] = @Title,[Removing] = @Removing,[Remark] = @Remark,[Status] = @Status,[CreateUserID] = @CreateUserID,[CreateDate] = @CreateDate,[UpdateUserID] = @UpdateUserID,[UpdateDate] = @UpdateDate");
            mySql.Append(" WHERE ID=@ID");
            ArrayList oParm = new ArrayList();
            oParm.Add(myData.CreateParameter("@RecID", SqlDbType.Int, Info.RecID));
            oParm.Add(myData.CreateParameter("@Title", SqlDbType.VarChar, Info.Title));
            oParm.Add(myData.CreateParameter("@Removing", SqlDbType.Float, Info.Removing));
            oParm.Add(myData.CreateParameter("@Remark", SqlDbType.VarChar, Info.Remark));
            oParm.Add(myData.CreateParameter("@Status", SqlDbType.VarChar, Info.Status.ToString()));
            oParm.Add(myData.CreateParameter("@CreateUserID", SqlDbType.Int, Info.CreateUserID));
            oParm.Add(myData.CreateParameter("@CreateDate", SqlDbType.DateTime, Info.CreateDate));
            oParm.Add(myData.CreateParameter("@UpdateUserID", SqlDbType.Int, Info.UpdateUserID));
            oParm.Add(myData.CreateParameter("@UpdateDate", SqlDbType.DateTime, Info.UpdateDate));

            // An ID that matches no row gives 0 affected rows.
            oParm.Add(myData.CreateParameter("@ID", SqlDbType.Int, Info.ID));

            affectedRow = myData.DoExecuteSqlStringNonQuery(mySql.ToString(), oParm);
            // The cache is cleared even when nothing changed.
            RemoveAllCache();
            return affectedRow;
        }
        #region 而外方法
        
        /// <summary>
        /// 获取一条记录
        /// </summary>
        /// <param name="id">编号</param>
        /// <returns>实体类</returns>
        public static FacilityNearbyInfo GetInfo(int id) {
            // For example id 7 gives "FacilityNearbyGetInfo@7"; a missing record is cached as an
            // empty model too.
            string strKey = "FacilityNearbyGetInfo@" + id;
            if (GetCache(strKey) != null) {
                return (FacilityNearbyInfo)GetCache(strKey);
            } else {
                // 通过SqlParameter传参方式，有效防止SQL注入漏洞
                ArrayList oParm = new ArrayList();
                SqlLib myData = new SqlLib();
                oParm.Add(myData.CreateParameter("@id", SqlDbType.Int, id));
                string strSql = @"select * from " + tableName + " where id=@id ";
                FacilityNearbyInfo Info = RearderBind(myData.DoExecuteSqlString(strSql, oParm));
                SetCache(strKey, Info);
                return Info;
            }
        }

        /// <summary>
        /// 取分页列表数据返回table
        /// </summary>
        /// <param name="pagesize">每页显示数</param>
        /// <param name="pageindex">页码</param>
        /// <param name="status">状态</param>
        /// <param name="recid">上级编号</param>
        /// <returns>DataTable</returns>
        public static DataTable GetList(int pagesize, int pageindex, StatusType status, int recid) {
            ChangePage myPage = new ChangePage();
            myPage.SetPageSize = pagesize;
            myPage.SetPageIndex = pageindex;
            myPage.IsCacheData = true;
            // recid is part of the key because it changes which rows are returned.
            myPage.SetCacheKey = tableName + "$" + pagesize + "$" + pageindex + "$" + status + "$" + recid;
            SqlLib myData = new SqlLib();
            StringBuilder myWhere = new StringBuilder();
            // Rows with status DELETE are always left out.
            myWhere.Append(" and status!='" + StatusType.DELETE + "'");
            ArrayList oParm = new ArrayList();
            // A recid of 0 or below lists rows of every parent; since recid is an int, only its
            // digits enter the SQL.
            if (recid > 0) {
                myWhere.Append(" and recid=" + recid + "");
            }
            // StatusType.NULL means no status filter.
            if (status != StatusType.NULL) {
                myWhere.Append(" and ([status]=@status or @status='')");
                oParm.Add(myData.CreateParameter("@status", SqlDbType.VarChar, status.ToString()));
            }

            // The order is fixed to ascending id, whatever the filter.
            DataTable dt = myPage.GetDataTable(tableName, "*", "id", myWhere.ToString(), " order by id asc", oParm);
            return dt;
        }

        /// <summary>
        /// 根据条件彻底删除数据(慎用)
        /// </summary>
        /// <param name="recid">上级编号</param>
        /// <returns>被影响的行</returns>
        public static int DeleteForeverByRecid(int recid) {
            // Removes every row of one parent at once; for example, a RecID with three facilities
            // returns 3, and the cache is cleared before the statement runs.
            string strSql = "delete " + tableName + " where recid=" + recid + "";
            SqlLib myData = new SqlLib();
            RemoveAllCache();
            return myData.DoExecuteSqlStringNonQuery(strSql);
        }

        /// <summary>
        /// 根据条件彻底删除数据(慎用)
        /// </summary>
        /// <param name="id">编号</param>
        /// <returns>被影响的行</returns>
        public static int DeleteForever(int id) {
            // Removes a single row by id, clearing the cache first.
            string strSql = "delete " + tableName + " where id=" + id + "";
            SqlLib myData = new SqlLib();
            RemoveAllCache();
            return myData.DoExecuteSqlStringNonQuery(strSql);
        }
        #endregion
    }
}
