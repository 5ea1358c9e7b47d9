/*
 * Reads and writes payment-item rows in ProjectExpand_PaymentItems, each belonging to a record
 * identified by RecID and holding a title, end date, pay scale and pay count plus creator and
 * updater data. GetInfo returns one item mapped by RearderBind and GetList returns all items of a
 * record, both cached under keys grouped by the table name. Add, Update and both deletes clear
 * that whole group, so after any write the next read goes to the database.
 */
using System;
using System.Data;
using System.Collections;
using System.Data.SqlClient;
using System.Text;
using Zalbevo.Model;

namespace Zalbevo.SqlServer
{
    /// <summary>
    /// 领款项目表
    /// </summary>
	public class PaymentItemsDB
	{
        /// <summary>
        /// Serves as both the SQL table name and the cache parent key that RemoveAllCache clears.
        /// </summary>
        private static string tableName = "ProjectExpand_PaymentItems";

        #region 缓存的相关方法
        public static void RemoveAllCache()
        {
            Common.DoCache.RemoveCacheByParentKey(tableName);
        }
        public static void RemoveCache(string key)
        {
            Common.DoCache.RemoveCache(tableName, key);
        }
        public static void SetCache(string key, object val)
        {
            // 60 is passed through as the lifetime argument to Common.DoCache.SetCache for every
            // entry.
            Common.DoCache.SetCache(tableName, key, val, 60);
        }
        public static object GetCache(string key)
        {
            return Common.DoCache.GetCache(tableName, key);
        }
        #endregion

        #region 构造和解析
        /// <summary>
        /// 构造
        /// </summary>
		private static PaymentItemsInfo RearderBind(DataTable dt)
        {
            // The item is created before the check, so a null or empty table yields an object with
            // default values instead of null.
            PaymentItemsInfo info = new PaymentItemsInfo();
            if (dt != null && dt.Rows.Count > 0)
            {
                info.ItemID = SqlLib.GetInt(dt.Rows[0]["ItemID"]);
                info.RecID = SqlLib.GetInt(dt.Rows[0]["RecID"]);
                info.EndDate = SqlLib.GetDateTime(dt.Rows[0]["EndDate"]);
                // PayScale and PayCount are read with GetFloat and written as SqlDbType.Float by
                // Add and Update, so both sides must stay on the same numeric type.
                info.PayScale = SqlLib.GetFloat(dt.Rows[0]["PayScale"]);
                info.PayCount = SqlLib.GetFloat(dt.Rows[0]["PayCount"]);
                info.CreateUserID = SqlLib.GetInt(dt.Rows[0]["CreateUserID"]);
                info.CreateDate = SqlLib.GetDateTime(dt.Rows[0]["CreateDate"]);
                info.UpdateUserID = SqlLib.GetInt(dt.Rows[0]["UpdateUserID"]);
                // Title is written by Add and Update and read back here.
                info.Title = SqlLib.GetString(dt.Rows[0]["Title"]);
                info.UpdateDate = SqlLib.GetDateTime(dt.Rows[0]["UpdateDate"]);
            }
            return info;
        }
        #endregion

        #region 添加和修改

        /// <summary>
        /// 添加
        /// </summary>
        public static int Add(PaymentItemsInfo Info)
        {
            int rvalue = 0;
            SqlLib DB = new SqlLib();
            StringBuilder sql = new StringBuilder();
            sql.Append("INSERT INTO " + tableName + "(");
            sql.Append("[RecID],[Title],[EndDate],[PayScale],[PayCount],[CreateUserID],[CreateDate],[UpdateUserID],[UpdateDate]");
            sql.Append(")VALUES(");
            sql.Append("@RecID,@Title,@EndDate,@PayScale,@PayCount,@CreateUserID,@CreateDate,@UpdateUserID,@UpdateDate");
            sql.Append(")\r\n");
            // The new row's identity comes back in the same batch under the alias newsid, the
            // column read below; renaming one side alone makes the DataRow indexer throw for the
            // missing column.
            sql.Append("select @@IDENTITY as newsid");
            ArrayList parameters = new ArrayList();
            parameters.Add(DB.CreateParameter("@RecID", SqlDbType.Int, Info.RecID));            
            parameters.Add(DB.CreateParameter("@Title", SqlDbType.VarChar, Info.Title));
            parameters.Add(DB.CreateParameter("@EndDate", SqlDbType.DateTime, Info.EndDate));
            parameters.Add(DB.CreateParameter("@PayScale", SqlDbType.Float, Info.PayScale));
            parameters.Add(DB.CreateParameter("@PayCount", SqlDbType.Float, Info.PayCount));
            parameters.Add(DB.CreateParameter("@CreateUserID", SqlDbType.Int, Info.CreateUserID));
            parameters.Add(DB.CreateParameter("@CreateDate", SqlDbType.DateTime, Info.CreateDate));
            parameters.Add(DB.CreateParameter("@UpdateUserID", SqlDbType.Int, Info.UpdateUserID));
            parameters.Add(DB.CreateParameter("@UpdateDate", SqlDbType.DateTime, Info.UpdateDate));
            DataTable dt = DB.DoExecuteSqlString(sql.ToString(), parameters);
            if (dt != null && dt.Rows.Count > 0)
            {
                RemoveAllCache();
                rvalue = SqlLib.GetInt(dt.Rows[0]["newsid"]);
            }
            // Returns the new ItemID, or 0 when the batch yields no row.
            return rvalue;
        }
        /// <summary>
        /// 修改
        /// </summary>
        public static int Update(PaymentItemsInfo Info)
        {
            int rvalue = 0;
            SqlLib DB = new SqlLib();
            StringBuilder sql = new StringBuilder();
            sql.Append("UPDATE " + tableName + " SET ");
            // Every column is overwritten, including CreateUserID and CreateDate, so the Info
            // passed in must carry the stored creation values to keep them.
            sql.Append(" [RecID] = @RecID,[Title] = @Title,[EndDate] = @EndDate,[PayScale] = @PayScale,[PayCount] = @PayCount,[CreateUserID] = @CreateUserID,[CreateDate] = @CreateDate,[UpdateUserID] = @UpdateUserID,[UpdateDate] = @UpdateDate");
            // Rows are matched by ItemID, the same key GetInfo and DeleteForever use.
            sql.Append(" WHERE ItemID=@ItemID");
            ArrayList parameters = new ArrayList();
            parameters.Add(DB.CreateParameter("@RecID", SqlDbType.Int, Info.RecID));            
            parameters.Add(DB.CreateParameter("@Title", SqlDbType.VarChar, Info.Title));
            parameters.Add(DB.CreateParameter("@EndDate", SqlDbType.DateTime, Info.EndDate));
            parameters.Add(DB.CreateParameter("@PayScale", SqlDbType.Float, Info.PayScale));
            parameters.Add(DB.CreateParameter("@PayCount", SqlDbType.Float, Info.PayCount));
            parameters.Add(DB.CreateParameter("@CreateUserID", SqlDbType.Int, Info.CreateUserID));
            parameters.Add(DB.CreateParameter("@CreateDate", SqlDbType.DateTime, Info.CreateDate));
            parameters.Add(DB.CreateParameter("@UpdateUserID", SqlDbType.Int, Info.UpdateUserID));
            parameters.Add(DB.CreateParameter("@UpdateDate", SqlDbType.DateTime, Info.UpdateDate));
            parameters.Add(DB.CreateParameter("@ItemID", SqlDbType.Int, Info.ItemID));
            rvalue = DB.DoExecuteSqlStringNonQuery(sql.ToString(), parameters);
            // The cache is cleared even when no row matched.
            RemoveAllCache();
            return rvalue;
        }
        #endregion

        #region 查询信息
        /// <summary>
        /// 获取一条信息
        /// </summary>
        public static PaymentItemsInfo GetInfo(int itemid)
        {
            string key = "PaymentItemsGetInfoById@" + itemid;
            // A missing itemid still caches an object with default values, so repeated lookups of
            // it are answered from the cache.
            if (GetCache(key) != null)
            {
                return (PaymentItemsInfo)GetCache(key);
            }
            ArrayList para = new ArrayList();
            SqlLib DB = new SqlLib();
            para.Add(DB.CreateParameter("@itemid", SqlDbType.Int, itemid));
            string sql = "select * from " + tableName + " where itemid=@itemid ";
            PaymentItemsInfo info = RearderBind(DB.DoExecuteSqlString(sql, para));
            SetCache(key, info);
            return info;
        }
        /// <summary>
        /// 列表
        /// </summary>
        public static DataTable GetList(int recid)
        {
            // One cache entry per RecID; any write to the table clears all of them at once.
            string key = "PaymentItemsGetListByIdList@" + recid;
            if (GetCache(key) != null)
            {
                return (DataTable)GetCache(key);
            }
            StringBuilder sqlwhere = new StringBuilder();
            sqlwhere.Append("select * from " + tableName + " as t");
            sqlwhere.Append(" where recid=" + recid);
            // Items come back in ascending ItemID order, which for identity keys is the order they
            // were added.
            sqlwhere.Append(" order by itemid asc");
            SqlLib DB = new SqlLib();
            DataTable dt = DB.DoExecuteSqlString(sqlwhere.ToString());
            SetCache(key, dt);
            return dt;
        }
        #endregion

        #region 删除一条信息
        /// <summary>
        /// 删除记录byRecID
        /// </summary>
        public static int DeleteForeverByRecid(int recid)
        {
            // Removes every item belonging to the record, and the cache is cleared before the
            // statement runs.
            string sql = "delete " + tableName + " where recid=" + recid;
            SqlLib DB = new SqlLib();
            RemoveAllCache();
            return DB.DoExecuteSqlStringNonQuery(sql);
        }
        /// <summary>
        /// 永久删除
        /// </summary>
        public static int DeleteForever(int itemid)
        {
            // Deletes a single item by its ItemID and returns DoExecuteSqlStringNonQuery's result.
            string sql = "delete " + tableName + " where itemid=" + itemid;
            SqlLib DB = new SqlLib();
            RemoveAllCache();
            return DB.DoExecuteSqlStringNonQuery(sql);
        }
        #endregion
    }
}
