/*
 * Reads and writes GDP index rows in the ProjectExpand_GDPExponent table through SqlLib, with a
 * cache scoped to that table name. GetInfo checks the cache, queries by id, maps the first row
 * through RearderBind and stores the result. The write methods clear the whole table-scoped cache
 * through RemoveAllCache instead of removing single keys, so per-id entries never outlive a change
 * made here. GetList builds an optional date-range filter and a whitelisted sort column, then
 * leaves paging and result caching to ChangePage under a key built from every argument.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Collections;
using System.Data.SqlClient;
using Zalbevo.Common;

namespace Zalbevo.SqlServer
{
    public class GDPExponentDB
    {   
        /// <summary>
        /// Serves both as the SQL table name and as the parent cache key, so renaming it changes
        /// both at once.
        /// </summary>
        private static string tableName = "ProjectExpand_GDPExponent";

        #region  缓存
        /// <summary>
        /// Drops every entry stored under tableName, including the per-id entries written by
        /// GetInfo.
        /// </summary>
        public static void RemoveAllCache()
        {
            DoCache.RemoveCacheByParentKey(tableName);
        }
        public static void RemoveCache(string key)
        {
            DoCache.RemoveCache(tableName, key);
        }
        /// <summary>
        /// Entries are stored under the tableName parent key, which is what lets RemoveAllCache
        /// clear them all together; the fixed 60 is passed to DoCache with each entry.
        /// </summary>
        public static void SetCache(string key, object val)
        {
            DoCache.SetCache(tableName, key, val, 60);
        }
        public static object GetCache(string key)
        {
            return DoCache.GetCache(tableName, key); 
        }
        #endregion

        #region  数据处理
        /// <summary>
        /// 数据绑定到一实体
        /// </summary>
        private static Model.GDPExponentInfo RearderBind(DataTable dt)
        {
            Model.GDPExponentInfo Info = new Model.GDPExponentInfo();
            // With a null or empty table the caller still gets a default-filled object, not null,
            // so an ID of 0 is how a missing row shows. Only the first row is read.
            if (dt != null && dt.Rows.Count > 0)
            {
                Info.ID = SqlLib.GetInt(dt.Rows[0]["ID"]);
                Info.CountTime = SqlLib.GetDateTime(dt.Rows[0]["CountTime"]);
                Info.Season = SqlLib.GetInt(dt.Rows[0]["Season"]);
                Info.Accumulative = SqlLib.GetDecimal(dt.Rows[0]["Accumulative"]);
                Info.Growth = SqlLib.GetDecimal(dt.Rows[0]["Growth"]);

                Info.CreateUserID = SqlLib.GetInt(dt.Rows[0]["CreateUserID"]);
                Info.CreateDate = SqlLib.GetDateTime(dt.Rows[0]["CreateDate"]);
                Info.UpdateUserID = SqlLib.GetInt(dt.Rows[0]["UpdateUserID"]);
                Info.UpdateDate = SqlLib.GetDateTime(dt.Rows[0]["UpdateDate"]);
            }
            return Info;
        }
         #endregion
        
        #region  CRUD

        /// <summary>
        /// 增
        /// </summary>
        public static int Add(Zalbevo.Model.GDPExponentInfo Info)
        {
            int id = 0;
            SqlLib sl = new SqlLib();

            StringBuilder sql = new StringBuilder();
            sql.Append("INSERT INTO " + tableName + "(");
            sql.Append("[CountTime],[Season],[Accumulative],[Growth],[CreateUserID],[CreateDate],[UpdateUserID],[UpdateDate]");

            sql.Append(")VALUES(");
            sql.Append("@CountTime,@Season,@Accumulative,@Growth,@CreateUserID,@CreateDate,@UpdateUserID,@UpdateDate");
            sql.Append(")\r\n");
            // The batch runs the insert and then returns the new identity in a column named
            // newsid, which is read below.
            sql.Append("select @@IDENTITY as newsid");

            ArrayList arr = new ArrayList();
            arr.Add(sl.CreateParameter("@CountTime", SqlDbType.DateTime, Info.CountTime));
            arr.Add(sl.CreateParameter("@Season", SqlDbType.Int, Info.Season));
            arr.Add(sl.CreateParameter("@Accumulative", SqlDbType.Decimal, Info.Accumulative));
            arr.Add(sl.CreateParameter("@Growth", SqlDbType.Decimal, Info.Growth));
            arr.Add(sl.CreateParameter("@CreateUserID", SqlDbType.Int, Info.CreateUserID));
            arr.Add(sl.CreateParameter("@CreateDate", SqlDbType.DateTime, Info.CreateDate));
            arr.Add(sl.CreateParameter("@UpdateUserID", SqlDbType.Int, Info.UpdateUserID));
            arr.Add(sl.CreateParameter("@UpdateDate", SqlDbType.DateTime, Info.UpdateDate));

            DataTable dt = sl.DoExecuteSqlString(sql.ToString(), arr);
            // If no row comes back, id stays 0 and the cache is left as it was; callers can treat
            // 0 as failure.
            if (dt != null && dt.Rows.Count > 0)
            {
                RemoveAllCache();
                id = SqlLib.GetInt(dt.Rows[0]["newsid"]);
            }
            return id;
        }

        /// <summary>
        /// 批量增
        /// </summary>
        public static int AddList(List<Zalbevo.Model.GDPExponentInfo> list)
        {
            int isok = 0;
            SqlLib sl = new SqlLib();
            List<string> strList = new List<string>();
            List<ArrayList> arrParamersList = new List<ArrayList>();
            // Each item gets its own statement and parameter list, added at the same index, so
            // DoTransaction can pair statement i with parameters i. An empty list passes two empty
            // lists.
            for (int i = 0; i < list.Count; i++)
            {
                Zalbevo.Model.GDPExponentInfo Info = list[i];
                StringBuilder sql = new StringBuilder();
                sql.Append("INSERT INTO " + tableName + "(");
                sql.Append("[CountTime],[Season],[Accumulative],[Growth],[CreateUserID],[CreateDate],[UpdateUserID],[UpdateDate]");
                sql.Append(")VALUES(");
                sql.Append("@CountTime,@Season,@Accumulative,@Growth,@CreateUserID,@CreateDate,@UpdateUserID,@UpdateDate");
                sql.Append(")\r\n");
                sql.Append("select @@IDENTITY as newsid");
                ArrayList arr = new ArrayList();
                arr.Add(sl.CreateParameter("@CountTime", SqlDbType.DateTime, Info.CountTime));
                arr.Add(sl.CreateParameter("@Season", SqlDbType.Int, Info.Season));
                arr.Add(sl.CreateParameter("@Accumulative", SqlDbType.Decimal, Info.Accumulative));
                arr.Add(sl.CreateParameter("@Growth", SqlDbType.Decimal, Info.Growth));
                arr.Add(sl.CreateParameter("@CreateUserID", SqlDbType.Int, Info.CreateUserID));
                arr.Add(sl.CreateParameter("@CreateDate", SqlDbType.DateTime, Info.CreateDate));
                arr.Add(sl.CreateParameter("@UpdateUserID", SqlDbType.Int, Info.UpdateUserID));
                arr.Add(sl.CreateParameter("@UpdateDate", SqlDbType.DateTime, Info.UpdateDate));
                strList.Add(sql.ToString());
                arrParamersList.Add(arr);

            }
            // The result of DoTransaction is returned unchanged, and the cache is cleared whatever
            // that result is.
            isok = sl.DoTransaction(strList, arrParamersList);
            RemoveAllCache();
            return isok;
        }
        /// <summary>
        /// 改
        /// </summary>
        public static int Update(Zalbevo.Model.GDPExponentInfo Info)
        {
            int id = 0;
            SqlLib sl = new SqlLib();

            StringBuilder sql = new StringBuilder();
            sql.Append("UPDATE " + tableName + " SET ");
            // CreateUserID and CreateDate are left out of the SET list, so creation fields keep
            // the values written by Add.
            sql.Append(" [CountTime] = @CountTime,[Season] = @Season,[Accumulative] = @Accumulative,[Growth] = @Growth,[UpdateUserID] = @UpdateUserID,[UpdateDate] = @UpdateDate");

            sql.Append(" WHERE ID=@ID");

            ArrayList arr = new ArrayList();
            arr.Add(sl.CreateParameter("@CountTime", SqlDbType.DateTime, Info.CountTime));
            arr.Add(sl.CreateParameter("@Season", SqlDbType.Int, Info.Season));
            arr.Add(sl.CreateParameter("@Accumulative", SqlDbType.Decimal, Info.Accumulative));
            arr.Add(sl.CreateParameter("@Growth", SqlDbType.Decimal, Info.Growth));
            arr.Add(sl.CreateParameter("@UpdateUserID", SqlDbType.Int, Info.UpdateUserID));
            arr.Add(sl.CreateParameter("@UpdateDate", SqlDbType.DateTime, Info.UpdateDate));
            arr.Add(sl.CreateParameter("@ID", SqlDbType.Int, Info.ID));

            // Returns the value from DoExecuteSqlStringNonQuery as it is; the cache is cleared
            // only after the statement has run.
            id = sl.DoExecuteSqlStringNonQuery(sql.ToString(), arr);
            RemoveAllCache();
            return id;
        }
        /// <summary>
        /// 获取一条数据
        /// </summary>
        public static Model.GDPExponentInfo GetInfo(int id)
        {
            // The key is per id, e.g. id 7 gives "GDPExponentInfo@7", and it lives under the
            // table's parent key.
            string cachekey = "GDPExponentInfo@" + id;
            if (GetCache(cachekey) != null)
            {
                return (Model.GDPExponentInfo)(GetCache(cachekey));
            }
            ArrayList arr = new ArrayList();
            SqlLib sl = new SqlLib();
            arr.Add(sl.CreateParameter("@id", SqlDbType.Int, id));
            string strsql = "select * from " + tableName + " where id=@id ";
            // A missing id still yields an empty object, and that object is cached too. Later
            // lookups of the same id then return it without a query until the cache is cleared.
            Model.GDPExponentInfo model = RearderBind(sl.DoExecuteSqlString(strsql, arr));
            SetCache(cachekey, model);
            return model; 

        }
        /// <summary>
        /// 删
        /// </summary>
        public static int DeleteForever(int id)
        {
            // id is an int, so the concatenation can only insert digits. The cache is cleared
            // before the delete runs.
            string strsql = "delete " + tableName + " where id=" + id;
            SqlLib sl = new SqlLib();
            RemoveAllCache();
            return sl.DoExecuteSqlStringNonQuery(strsql); 
        }
        /// <summary>
        /// 删
        /// </summary>
        /// <param name="ids">数组对式</param>
        public static int DeleteForever(string ids)
        {
            List<string> idList = new List<string>();
            // Tokens that are not integers are dropped. For example, "3, x,5" becomes 3 and 5,
            // giving "delete ... where id in(3,5)". A null ids is treated as an empty string.
            foreach (string part in (ids ?? "").Split(','))
            {
                int n;
                if (int.TryParse(part.Trim(), out n)) idList.Add(n.ToString());
            }
            // When nothing parses, no SQL runs and the cache is not cleared.
            if (idList.Count == 0) return 0;
            string strsql = "delete " + tableName + " where id in(" + string.Join(",", idList) + ")";
            SqlLib sl = new SqlLib();
            RemoveAllCache();
            return sl.DoExecuteSqlStringNonQuery(strsql);
        }
        #endregion
        #region 查询数据集

        /// <summary>
        /// 根据条件返回数据集
        /// </summary>
        public static DataTable GetList(int pagesize, int pageindex,  DateTime startDate,DateTime endDate,bool isBetween, string ordercolumn, Model.OrderType ordertype)
        {
            ChangePage cp = new ChangePage();
            cp.SetPageSize = pagesize;
            cp.SetPageIndex = pageindex;
            // The cache key covers every argument, with dates to the second. The dates are in the
            // key even when isBetween is false, so identical unfiltered queries with different
            // dates get separate entries.
            cp.IsCacheData = true;
            //[SetCacheKey]是缓存关键，关系到缓存的失效控制，哪些应该写下去，哪些不应该要写下去
            // 根据具体需要来进行选择，所谓”精准指控“
            cp.SetCacheKey = tableName + "$" + pagesize + "$" + pageindex + "$" + startDate.ToString("yyyy-MM-dd HH:mm:ss") + "$" + endDate.ToString("yyyy-MM-dd HH:mm:ss") + "$" + isBetween.ToString() + "$" + ordercolumn + "$" + ordertype.ToString();             
            #region 支持多条件的分页查询

            SqlLib sl = new SqlLib();
            StringBuilder sbWhere = new StringBuilder();
   
            ArrayList arr = new ArrayList();
            // Each condition starts with " and " so fragments can be chained; when isBetween is
            // false there is no filter and no parameters. Both bounds are inclusive.
            if (isBetween)
            {
                sbWhere.Append(" and CountTime>=@startDate and CountTime<=@endDate");
                arr.Add(sl.CreateParameter("@startDate", SqlDbType.DateTime, startDate));
                arr.Add(sl.CreateParameter("@endDate", SqlDbType.DateTime, endDate));
            }
            //order 排序
            string order = "CountTime";
            // ordercolumn must not be null, because ToLower is called on it. The match ignores
            // case, so "Growth" and "GROWTH" both sort by Growth.
            ordercolumn = ordercolumn.ToLower();
            // Only the names listed here reach the SQL, and any other value falls back to
            // CountTime. That keeps the caller's text out of the ORDER BY.
            switch (ordercolumn)
            {
                case "counttime":
                    order = "[CountTime]";
                    break;
                case "accumulative":
                    order = "Accumulative";
                    break;
                case "growth":
                    order = "Growth";
                    break;
                default:
                    order = "CountTime";
                    break;
            }
            // The sort direction comes from ordertype's name. The extra "id asc" gives rows with
            // equal sort values a fixed order across pages.
            DataTable dt = cp.GetDataTable(tableName, "*", "id", sbWhere.ToString(), " order by " + order + " " + ordertype.ToString() + ", id asc", arr);
            #endregion
            return dt;
        }
        #endregion


    }
}
