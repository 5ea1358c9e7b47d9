/*
 * Maps rows of the ProjectExpand_CityNewsHouse table to CityNewsHouseInfo objects and back through
 * static methods that build SQL text and parameter lists and pass them to SqlLib. Single-record
 * reads (by id and newest row) first look in DoCache under the group named by tableName and store
 * what they load there. Writes clear that whole group so later reads go back to the database:
 * Update, AddList and DeleteForever(int) always do, Add only when the insert returns a row, and
 * the id-list delete only when some id survives filtering. RearderBind turns the first row of a
 * result into an entity. Paged listing is handed to ChangePage with a filter fragment and its
 * parameters.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Data.SqlClient;
using System.Data;
using Zalbevo;
using Zalbevo.Model;
using Zalbevo.Common;
namespace Zalbevo.SqlServer
{
    /// <summary>
    /// 市场动态-DB系列类
    /// </summary>
    public class CityNewsHouseDB
    {
        /// <summary>
        /// Serves both as the SQL table name and as the parent key of this class's cache group, so
        /// changing it moves both.
        /// </summary>
        static string tableName = "ProjectExpand_CityNewsHouse";

        /// <summary>
        /// 移除所有缓存
        /// </summary>
        public static void RemoveAllCache()
        {
            // Drops every entry stored under the tableName group, including the GetInfo and
            // GetNewsInfo entries; the write methods call this so those reads cannot return rows
            // from before the change.
            DoCache.RemoveCacheByParentKey(tableName);
        }

        /// <summary>
        /// 移除缓存
        /// </summary>
        /// <param name="key"></param>
        public static void RemoveCache(string key)
        {
            DoCache.RemoveCache(tableName, key);
        }

        /// <summary>
        /// 设置缓存
        /// </summary>
        /// <param name="key"></param>
        /// <param name="val"></param>
        public static void SetCache(string key, object val)
        {
            // Every entry is stored with 60 as the lifetime argument; the unit is whatever DoCache
            // applies.
            DoCache.SetCache(tableName, key, val, 60);
        }
        /// <summary>
        /// 获取缓存
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static object GetCache(string key)
        {
            // Callers treat a null result as a cache miss and then query the database.
            return DoCache.GetCache(tableName, key);
        }

        /// <summary>
        /// 只保留编号列表中的整数
        /// </summary>
        /// <param name="ids">逗号分隔的编号</param>
        /// <returns></returns>
        private static string SafeIdList(string ids)
        {
            // Collects the pieces that parse as int, rebuilt from the parsed value, so only
            // digits, minus signs and commas can reach SQL text that is built by concatenation.
            List<string> safe = new List<string>();
            if (!string.IsNullOrEmpty(ids))
            {
                foreach (string s in ids.Split(','))
                {
                    int n;
                    // Example: " 3, x,07,-2" splits into four pieces; "x" fails to parse and is
                    // dropped, "07" becomes "7", giving "3,7,-2".
                    if (int.TryParse(s.Trim(), out n)) safe.Add(n.ToString());
                }
            }
            // Null, empty or all-invalid input yields an empty string, which callers check before
            // building an IN list.
            return string.Join(",", safe.ToArray());
        }

        /// <summary>
        /// 读取与表对应实体
        /// </summary>
        /// <param name="dt">DataTable</param>
        /// <returns></returns>
        private static CityNewsHouseInfo RearderBind(DataTable dt)
        {
            // When the table is null or has no rows, the new object is returned with its
            // constructor defaults, so callers get an object rather than null for a missing
            // record.
            CityNewsHouseInfo info = new CityNewsHouseInfo();
            if (dt != null && dt.Rows.Count > 0)
            {
                // Only the first row is read; any further rows in the result are ignored.
                info.ID = SqlLib.GetInt(dt.Rows[0]["ID"]);
                info.StateID = SqlLib.GetString(dt.Rows[0]["StateID"]);
                info.ProvinceID = SqlLib.GetString(dt.Rows[0]["ProvinceID"]);
                info.CityID = SqlLib.GetString(dt.Rows[0]["CityID"]);
                info.CountyID = SqlLib.GetString(dt.Rows[0]["CountyID"]);
                info.Booking = SqlLib.GetInt(dt.Rows[0]["Booking"]);
                info.Clinchs = SqlLib.GetInt(dt.Rows[0]["Clinchs"]);
                info.AveragePrice = SqlLib.GetFloat(dt.Rows[0]["AveragePrice"]);
                info.SuggestedPrice = SqlLib.GetFloat(dt.Rows[0]["SuggestedPrice"]);
                // Status is stored as the text name of the enum (Add and Update write
                // Status.ToString()), and this shared converter turns it back.
                info.Status = ClassInfo.StringToStatusType(dt.Rows[0]["Status"]);
                info.PublishTime = SqlLib.GetDateTime(dt.Rows[0]["PublishTime"]);
                info.CreateUserID = SqlLib.GetInt(dt.Rows[0]["CreateUserID"]);
                info.CreateDate = SqlLib.GetDateTime(dt.Rows[0]["CreateDate"]);
                info.UpdateUserID = SqlLib.GetInt(dt.Rows[0]["UpdateUserID"]);
                info.UpdateDate = SqlLib.GetDateTime(dt.Rows[0]["UpdateDate"]);
            }
            return info;
        }

        /// <summary>
        /// 增加
        /// </summary>
        /// <param name="Info">市场动态Model</param>
        /// <returns></returns>
        public static int Add(CityNewsHouseInfo Info)
        {
            // Stays 0 when the batch returns no row, which callers can read as a failed insert.
            int result = 0;
            SqlLib sqlLib = new SqlLib();
            StringBuilder strSql = new StringBuilder();
            strSql.Append("INSERT INTO " + tableName + "(");
            strSql.Append("[StateID],[ProvinceID],[CityID],[CountyID],[Booking],[Clinchs],[AveragePrice],[SuggestedPrice],[Status],[PublishTime],[CreateUserID],[CreateDate],[UpdateUserID],[UpdateDate]");
            strSql.Append(")VALUES(");
            strSql.Append("@StateID,@ProvinceID,@CityID,@CountyID,@Booking,@Clinchs,@AveragePrice,@SuggestedPrice,@Status,@PublishTime,@CreateUserID,@CreateDate,@UpdateUserID,@UpdateDate");
            strSql.Append(")\r\n");
            // The second statement in the same batch returns the new identity value as a one-row
            // result column named newsid, which is read below.
            strSql.Append("select @@IDENTITY as newsid");
            ArrayList pmslist = new ArrayList();
            pmslist.Add(sqlLib.CreateParameter("@StateID", SqlDbType.Int, Info.StateID));
            pmslist.Add(sqlLib.CreateParameter("@ProvinceID", SqlDbType.Int, Info.ProvinceID));
            pmslist.Add(sqlLib.CreateParameter("@CityID", SqlDbType.Int, Info.CityID));
            pmslist.Add(sqlLib.CreateParameter("@CountyID", SqlDbType.Int, Info.CountyID));
            pmslist.Add(sqlLib.CreateParameter("@Booking", SqlDbType.Int, Info.Booking));
            pmslist.Add(sqlLib.CreateParameter("@Clinchs", SqlDbType.Int, Info.Clinchs));
            pmslist.Add(sqlLib.CreateParameter("@AveragePrice", SqlDbType.Float, Info.AveragePrice));
            pmslist.Add(sqlLib.CreateParameter("@SuggestedPrice", SqlDbType.Float, Info.SuggestedPrice));
            // Status goes in as the enum's name text, matching how RearderBind parses it and how
            // GetList compares it.
            pmslist.Add(sqlLib.CreateParameter("@Status", SqlDbType.VarChar, Info.Status.ToString()));
            pmslist.Add(sqlLib.CreateParameter("@PublishTime", SqlDbType.DateTime, Info.PublishTime));
            pmslist.Add(sqlLib.CreateParameter("@CreateUserID", SqlDbType.Int, Info.CreateUserID));
            pmslist.Add(sqlLib.CreateParameter("@CreateDate", SqlDbType.DateTime, Info.CreateDate));
            pmslist.Add(sqlLib.CreateParameter("@UpdateUserID", SqlDbType.Int, Info.UpdateUserID));
            pmslist.Add(sqlLib.CreateParameter("@UpdateDate", SqlDbType.DateTime, Info.UpdateDate));
            DataTable dt = sqlLib.DoExecuteSqlString(strSql.ToString(), pmslist);
            if (dt != null && dt.Rows.Count > 0)
            {
                // The cache is cleared only after the insert has returned a row.
                RemoveAllCache();
                result = SqlLib.GetInt(dt.Rows[0]["newsid"]);
            }
            return result;
        }

        /// <summary>
        /// 批量增加
        /// </summary>
        /// <param name="list">市场动态Model列表</param>
        /// <returns></returns>
        public static int AddList(List<CityNewsHouseInfo> list)
        {
            // Returns whatever DoTransaction reports for the whole batch.
            int result = 0;
            SqlLib sqlLib = new SqlLib();
            List<string> listSql = new List<string>();
            List<ArrayList> listPmt = new List<ArrayList>();
            // Builds one INSERT and one parameter list per entity; the parameter names repeat
            // across statements because each statement is paired with its own list.
            for (int i = 0; i < list.Count; i++)
            {
                CityNewsHouseInfo Info = list[i];
                StringBuilder strSql = new StringBuilder();
                strSql.Append("INSERT INTO " + tableName + "(");
                strSql.Append("[StateID],[ProvinceID],[CityID],[CountyID],[Booking],[Clinchs],[AveragePrice],[SuggestedPrice],[Status],[PublishTime],[CreateUserID],[CreateDate],[UpdateUserID],[UpdateDate]");
                strSql.Append(")VALUES(");
                strSql.Append("@StateID,@ProvinceID,@CityID,@CountyID,@Booking,@Clinchs,@AveragePrice,@SuggestedPrice,@Status,@PublishTime,@CreateUserID,@CreateDate,@UpdateUserID,@UpdateDate");
                strSql.Append(")\r\n");
                strSql.Append("select @@IDENTITY as newsid");
                ArrayList pmslist = new ArrayList();
                pmslist.Add(sqlLib.CreateParameter("@StateID", SqlDbType.Int, Info.StateID));
                pmslist.Add(sqlLib.CreateParameter("@ProvinceID", SqlDbType.Int, Info.ProvinceID));
                pmslist.Add(sqlLib.CreateParameter("@CityID", SqlDbType.Int, Info.CityID));
                pmslist.Add(sqlLib.CreateParameter("@CountyID", SqlDbType.Int, Info.CountyID));
                pmslist.Add(sqlLib.CreateParameter("@Booking", SqlDbType.Int, Info.Booking));
                pmslist.Add(sqlLib.CreateParameter("@Clinchs", SqlDbType.Int, Info.Clinchs));
                pmslist.Add(sqlLib.CreateParameter("@AveragePrice", SqlDbType.Float, Info.AveragePrice));
                pmslist.Add(sqlLib.CreateParameter("@SuggestedPrice", SqlDbType.Float, Info.SuggestedPrice));
                pmslist.Add(sqlLib.CreateParameter("@Status", SqlDbType.VarChar, Info.Status.ToString()));
                pmslist.Add(sqlLib.CreateParameter("@PublishTime", SqlDbType.DateTime, Info.PublishTime));
                pmslist.Add(sqlLib.CreateParameter("@CreateUserID", SqlDbType.Int, Info.CreateUserID));
                pmslist.Add(sqlLib.CreateParameter("@CreateDate", SqlDbType.DateTime, Info.CreateDate));
                pmslist.Add(sqlLib.CreateParameter("@UpdateUserID", SqlDbType.Int, Info.UpdateUserID));
                pmslist.Add(sqlLib.CreateParameter("@UpdateDate", SqlDbType.DateTime, Info.UpdateDate));
                // listSql and listPmt are filled in step, so entry i of one belongs to entry i of
                // the other; DoTransaction relies on that pairing.
                listSql.Add(strSql.ToString());
                listPmt.Add(pmslist);
            }
            // An empty input list passes two empty lists to DoTransaction.
            result = sqlLib.DoTransaction(listSql, listPmt);
            // The cache is cleared whatever DoTransaction returned.
            RemoveAllCache();
            return result;
        }

        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="Info">市场动态Model</param>
        /// <returns></returns>
        public static int Update(CityNewsHouseInfo Info)
        {
            int result = 0;
            SqlLib sqlLib = new SqlLib();
            StringBuilder strSql = new StringBuilder();
            strSql.Append("UPDATE " + tableName + " SET ");

            // Every column is overwritten, including CreateUserID and CreateDate, so the caller
            // must pass a fully filled entity (for example one loaded with GetInfo) to keep the
            // creation fields.
            strSql.Append(" [StateID] = @StateID,[ProvinceID] = @ProvinceID,[CityID] = @CityID,[CountyID] = @CountyID,[Booking] = @Booking,[Clinchs] = @Clinchs,[AveragePrice] = @AveragePrice,[SuggestedPrice] = @SuggestedPrice,[Status] = @Status,[PublishTime] = @PublishTime,[CreateUserID] = @CreateUserID,[CreateDate] = @CreateDate,[UpdateUserID] = @UpdateUserID,[UpdateDate] = @UpdateDate");
            strSql.Append(" WHERE ID=@ID");
            ArrayList pmslist = new ArrayList();
            pmslist.Add(sqlLib.CreateParameter("@StateID", SqlDbType.Int, Info.StateID));
            pmslist.Add(sqlLib.CreateParameter("@ProvinceID", SqlDbType.Int, Info.ProvinceID));
            pmslist.Add(sqlLib.CreateParameter("@CityID", SqlDbType.Int, Info.CityID));
            pmslist.Add(sqlLib.CreateParameter("@CountyID", SqlDbType.Int, Info.CountyID));
            pmslist.Add(sqlLib.CreateParameter("@Booking", SqlDbType.Int, Info.Booking));
            pmslist.Add(sqlLib.CreateParameter("@Clinchs", SqlDbType.Int, Info.Clinchs));
            pmslist.Add(sqlLib.CreateParameter("@AveragePrice", SqlDbType.Float, Info.AveragePrice));
            pmslist.Add(sqlLib.CreateParameter("@SuggestedPrice", SqlDbType.Float, Info.SuggestedPrice));
            pmslist.Add(sqlLib.CreateParameter("@Status", SqlDbType.VarChar, Info.Status.ToString()));
            pmslist.Add(sqlLib.CreateParameter("@PublishTime", SqlDbType.DateTime, Info.PublishTime));
            pmslist.Add(sqlLib.CreateParameter("@CreateUserID", SqlDbType.Int, Info.CreateUserID));
            pmslist.Add(sqlLib.CreateParameter("@CreateDate", SqlDbType.DateTime, Info.CreateDate));
            pmslist.Add(sqlLib.CreateParameter("@UpdateUserID", SqlDbType.Int, Info.UpdateUserID));
            pmslist.Add(sqlLib.CreateParameter("@UpdateDate", SqlDbType.DateTime, Info.UpdateDate));
            pmslist.Add(sqlLib.CreateParameter("@ID", SqlDbType.Int, Info.ID));
            // The value from DoExecuteSqlStringNonQuery is returned as is, and the cache is
            // cleared even if no row matched the ID.
            result = sqlLib.DoExecuteSqlStringNonQuery(strSql.ToString(), pmslist);
            RemoveAllCache();
            return result;
        }

        /// <summary>
        /// 根据Id获取市场动态Model
        /// </summary>
        /// <returns></returns>
        public static CityNewsHouseInfo GetInfo(int id)
        {
            // One cache entry per id, for example id 42 uses the key "CityNewsHouseGetInfo@42".
            string key = "CityNewsHouseGetInfo@" + id;
            if (GetCache(key) != null) { return (CityNewsHouseInfo)GetCache(key); }

            ArrayList list = new ArrayList();
            SqlLib sqlLib = new SqlLib();

            list.Add(sqlLib.CreateParameter("@id", SqlDbType.Int, id));
            string strSql = "select * from " + tableName + " where id=@id ";
            CityNewsHouseInfo Info = RearderBind(sqlLib.DoExecuteSqlString(strSql, list));
            // A missing record is cached too, as the empty entity from RearderBind; the write
            // methods here clear it.
            SetCache(key, Info);
            return Info;
        }
        /// <summary>
        /// 获取最新的市场动态Model
        /// </summary>
        /// <returns></returns>
        public static CityNewsHouseInfo GetNewsInfo()
        {
            // A single fixed key, because the query has no arguments.
            string key = "CityNewsHouseGetNewsInfo";
            if (GetCache(key) != null) { return (CityNewsHouseInfo)GetCache(key); }
            SqlLib sqlLib = new SqlLib();
            // "Newest" means the highest id; the query has no status filter, so a row whose status
            // is DELETE can still be returned.
            string strSql = "select top 1 * from " + tableName + " order by id desc";
            CityNewsHouseInfo Info = RearderBind(sqlLib.DoExecuteSqlString(strSql));
            SetCache(key, Info);
            return Info;
        }
        /// <summary>
        /// 根据Id物理删除记录
        /// </summary>
        /// <param name="id">编号</param>
        /// <returns></returns>
        public static int DeleteForever(int id)
        {
            // id is an int, so the concatenated text holds only digits and an optional minus sign.
            string strSql = "delete " + tableName + " where id=" + id;
            SqlLib sqlLib = new SqlLib();
            // The cache is cleared before the delete runs.
            RemoveAllCache();
            return sqlLib.DoExecuteSqlStringNonQuery(strSql);
        }
        /// <summary>
        /// 根据Ids物理删除记录
        /// </summary>
        /// <param name="ids">编号</param>
        /// <returns></returns>
        public static int DeleteForever(string ids)
        {
            // Only the integers kept by SafeIdList reach the IN list; with none, nothing runs.
            if (SafeIdList(ids).Length == 0) return 0;
            // SafeIdList is called again and rebuilds the same text; for "5,abc,6" the statement
            // ends with "in(5,6)".
            string strSql = "delete " + tableName + " where id in(" + SafeIdList(ids) + ")";
            SqlLib sqlLib = new SqlLib();
            RemoveAllCache();
            return sqlLib.DoExecuteSqlStringNonQuery(strSql);
        }

        /// <summary>
        /// 分页查询
        /// </summary>
        /// <param name="pagesize">每页条数</param>
        /// <param name="pageindex">页码</param>
        /// <param name="status">状态</param>
        /// <param name="startDate">开始时间</param>
        /// <param name="endDate">结束时间</param>
        /// <param name="isBetween">判断是否在时间段内</param>
        /// <returns></returns>
        public static DataTable GetList(int pagesize, int pageindex, StatusType status, DateTime startDate, DateTime endDate, bool isBetween)
        {
            ChangePage page = new ChangePage();
            page.SetPageSize = pagesize;
            page.SetPageIndex = pageindex;
            page.IsCacheData = true;
            // The key joins every argument, for example size 20, page 1, status NORMAL, isBetween
            // false gives "ProjectExpand_CityNewsHouse$20$1$NORMAL$<start>$<end>$False"; the dates
            // are part of the key even when isBetween is false.
            page.SetCacheKey = tableName + "$" + pagesize + "$" + pageindex + "$" + status.ToString() + "$" + startDate.ToString("yyyy-MM-dd HH:mm:ss") + "$" + endDate.ToString("yyyy-MM-dd HH:mm:ss") + "$" + isBetween.ToString() + "";
            SqlLib sqlLib = new SqlLib();
            //默认不读取删除的文章
            StringBuilder strSql = new StringBuilder();
            // Each fragment starts with " and" so it can follow an existing condition; rows whose
            // status text equals the DELETE name are always left out.
            strSql.Append(" and status!='" + StatusType.DELETE + "'");
            ArrayList list = new ArrayList();
            // StatusType.NULL means "any status", so no status condition or parameter is added.
            if (status != StatusType.NULL)
            {
                strSql.Append(" and ([status]=@status or @status='')");
                list.Add(sqlLib.CreateParameter("@status", SqlDbType.VarChar, status.ToString()));
            }
            if (isBetween)//判断是否搜索时间段
            {
                // Both ends of the range are inclusive.
                strSql.Append(" and PublishTime>=@startDate and PublishTime<=@endDate");
                list.Add(sqlLib.CreateParameter("@startDate", SqlDbType.DateTime, startDate));
                list.Add(sqlLib.CreateParameter("@endDate", SqlDbType.DateTime, endDate));
            }
            // The arguments are the table, the selected columns, the key column id, the filter
            // built above, the newest-first order and the matching parameters.
            DataTable dt = page.GetDataTable(tableName, "*", "id", strSql.ToString(), " order by id desc", list);
            return dt;
        }
    }
}
