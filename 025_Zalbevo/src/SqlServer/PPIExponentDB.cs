/*
 * Stores, reads, changes, deletes and pages rows of the ProjectExpand_PPIExponent table, each
 * holding a count time, a season and two decimal values, ThisMonth and Accumulative, plus create
 * and update user and date columns. Single rows come back as PPIExponentInfo, and GetInfo checks a
 * cache keyed "PPIExponentInfo@" plus the id before it queries. All cache entries sit under the
 * table name as parent key. Each write method clears that parent through RemoveAllCache; Add does
 * so only when the insert returns its identity row. GetList builds a filter fragment, its
 * parameters and an order clause, and hands them with a cache key to ChangePage.
 */
using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Zalbevo.Common;
using Zalbevo.Model;

namespace Zalbevo.SqlServer
{
    public class PPIExponentDB
    {
        /// <summary>
        /// Used both as the table name in every SQL string in this class and as the parent key for
        /// every DoCache call, so changing it moves the table and the cache scope together.
        /// </summary>
        private static string tableName = "ProjectExpand_PPIExponent";

        #region 缓存管理
        /// <summary>
        /// 清空所有缓存
        /// </summary>
        public static void RemoveAllCache()
        {
            // Clears every entry under the table-name parent, GetInfo entries included, so the
            // next GetInfo for any id queries the database.
            DoCache.RemoveCacheByParentKey(tableName);
        }
        /// <summary>
        /// 清除指定Key的缓存
        /// </summary>
        /// <param name="key">key</param>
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
            // Stores the value under the table-name parent; the 60 is handed to DoCache unchanged.
            DoCache.SetCache(tableName, key, val, 60);
        }
        /// <summary>
        /// 获取缓存
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static object GetCache(string key)
        {
            return DoCache.GetCache(tableName, key);
        }
        #endregion

        /// <summary>
        /// 读取数据ForCS
        /// </summary>
        /// <returns></returns>
        private static PPIExponentInfo RearderBind(DataTable dt)
        {
            // Only the first row is mapped. A null or empty table yields a new, unfilled
            // PPIExponentInfo rather than null, so callers must judge a missing row by its field
            // values.
            PPIExponentInfo Info = new PPIExponentInfo();
            if (dt != null && dt.Rows.Count > 0)
            {
                Info.ID = SqlLib.GetInt(dt.Rows[0]["ID"]);
                Info.CountTime = SqlLib.GetDateTime(dt.Rows[0]["CountTime"]);
                Info.Season = SqlLib.GetInt(dt.Rows[0]["Season"]);
                Info.ThisMonth = SqlLib.GetDecimal(dt.Rows[0]["ThisMonth"]);
                Info.Accumulative = SqlLib.GetDecimal(dt.Rows[0]["Accumulative"]);
                Info.CreateUserID = SqlLib.GetInt(dt.Rows[0]["CreateUserID"]);
                Info.CreateDate = SqlLib.GetDateTime(dt.Rows[0]["CreateDate"]);
                Info.UpdateUserID = SqlLib.GetInt(dt.Rows[0]["UpdateUserID"]);
                Info.UpdateDate = SqlLib.GetDateTime(dt.Rows[0]["UpdateDate"]);
            }
            return Info;
        }

        /// <summary>
        /// 添加
        /// </summary>
        /// <param name="Info"></param>
        /// <returns></returns>
        public static int Add(PPIExponentInfo Info)
        {
            // The method returns the new identity, or 0 when the batch gives back no row.
            int ret = 0;
            SqlLib lib = new SqlLib();
            StringBuilder sbSql = new StringBuilder();
            sbSql.Append("INSERT INTO " + tableName + "(");
            sbSql.Append("[CountTime],[Season],[Accumulative],[ThisMonth],[CreateUserID],[CreateDate],[UpdateUserID],[UpdateDate]");
            sbSql.Append(")VALUES(");
            sbSql.Append("@CountTime,@Season,@Accumulative,@ThisMonth,@CreateUserID,@CreateDate,@UpdateUserID,@UpdateDate");
            sbSql.Append(")\r\n");
            // Running SELECT @@IDENTITY in the same batch makes DoExecuteSqlString return a
            // one-row table whose newsid column holds the identity value just produced by the
            // insert.
            sbSql.Append("select @@IDENTITY as newsid");
            ArrayList sqlParam = new ArrayList();
            sqlParam.Add(lib.CreateParameter("@CountTime", SqlDbType.DateTime, Info.CountTime));
            sqlParam.Add(lib.CreateParameter("@Season", SqlDbType.Int, Info.Season));
            sqlParam.Add(lib.CreateParameter("@Accumulative", SqlDbType.Decimal, Info.Accumulative));
            sqlParam.Add(lib.CreateParameter("@ThisMonth", SqlDbType.Decimal, Info.ThisMonth));
            sqlParam.Add(lib.CreateParameter("@CreateUserID", SqlDbType.Int, Info.CreateUserID));
            sqlParam.Add(lib.CreateParameter("@CreateDate", SqlDbType.DateTime, Info.CreateDate));
            sqlParam.Add(lib.CreateParameter("@UpdateUserID", SqlDbType.Int, Info.UpdateUserID));
            sqlParam.Add(lib.CreateParameter("@UpdateDate", SqlDbType.DateTime, Info.UpdateDate));
            DataTable dt = lib.DoExecuteSqlString(sbSql.ToString(), sqlParam);
            // The cache is cleared only here. A null or empty result leaves ret at 0 and the
            // cached entries untouched.
            if (dt != null && dt.Rows.Count > 0)
            {
                RemoveAllCache();
                ret = SqlLib.GetInt(dt.Rows[0]["newsid"]);
            }
            return ret;
        }

        /// <summary>
        /// 批量添加
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        public static int AddList(List<PPIExponentInfo> list)
        {
            int ret = 0;
            SqlLib lib = new SqlLib();
            List<string> lisSql = new List<string>();
            List<ArrayList> lisParams = new List<ArrayList>();
            // Builds one INSERT and one parameter list per item, in matching positions, because
            // DoTransaction pairs lisSql[i] with lisParams[i]. The column and parameter order
            // matches Add.
            for (int i = 0; i < list.Count; i++)
            {
                PPIExponentInfo Info = list[i];
                StringBuilder sbSql = new StringBuilder();
                sbSql.Append("INSERT INTO " + tableName + "(");
            sbSql.Append("[CountTime],[Season],[Accumulative],[ThisMonth],[CreateUserID],[CreateDate],[UpdateUserID],[UpdateDate]");
                sbSql.Append(")VALUES(");
            sbSql.Append("@CountTime,@Season,@Accumulative,@ThisMonth,@CreateUserID,@CreateDate,@UpdateUserID,@UpdateDate");
                sbSql.Append(")\r\n");
                sbSql.Append("select @@IDENTITY as newsid");
                ArrayList sqlParam = new ArrayList();
                sqlParam.Add(lib.CreateParameter("@CountTime", SqlDbType.DateTime, Info.CountTime));
                sqlParam.Add(lib.CreateParameter("@Season", SqlDbType.Int, Info.Season));
                sqlParam.Add(lib.CreateParameter("@Accumulative", SqlDbType.Decimal, Info.Accumulative));
                sqlParam.Add(lib.CreateParameter("@ThisMonth", SqlDbType.Decimal, Info.ThisMonth));
                sqlParam.Add(lib.CreateParameter("@CreateUserID", SqlDbType.Int, Info.CreateUserID));
                sqlParam.Add(lib.CreateParameter("@CreateDate", SqlDbType.DateTime, Info.CreateDate));
                sqlParam.Add(lib.CreateParameter("@UpdateUserID", SqlDbType.Int, Info.UpdateUserID));
                sqlParam.Add(lib.CreateParameter("@UpdateDate", SqlDbType.DateTime, Info.UpdateDate));
                lisSql.Add(sbSql.ToString());
                lisParams.Add(sqlParam);
            }
            // The result is DoTransaction's return value. The cache is cleared afterwards
            // regardless of it, and an empty list still reaches DoTransaction as two empty lists.
            ret = lib.DoTransaction(lisSql, lisParams);
            RemoveAllCache();
            return ret;
        }

        /// <summary>
        /// 修改
        /// </summary>
        /// <param name="Info"></param>
        /// <returns></returns>
        public static int Update(PPIExponentInfo Info)
        {
            int ret = 0;
            SqlLib lib = new SqlLib();
            StringBuilder sbSql = new StringBuilder();
            sbSql.Append("UPDATE " + tableName + " SET ");
      // The date, season, two values and the update user and date change; the create user and
      // date columns keep their stored values.
      sbSql.Append(" [CountTime] = @CountTime,[Season] = @Season,[Accumulative] = @Accumulative,[ThisMonth] = @ThisMonth,[UpdateUserID] = @UpdateUserID,[UpdateDate] = @UpdateDate");
            // The row is chosen by Info.ID, so Info needs an id obtained earlier, for example from
            // GetInfo. If no row has that id nothing is updated, but the cache is still cleared
            // below.
            sbSql.Append(" WHERE ID=@ID");
            ArrayList sqlParam = new ArrayList();
            sqlParam.Add(lib.CreateParameter("@CountTime", SqlDbType.DateTime, Info.CountTime));
            sqlParam.Add(lib.CreateParameter("@Season", SqlDbType.Int, Info.Season));
            sqlParam.Add(lib.CreateParameter("@Accumulative", SqlDbType.Decimal, Info.Accumulative));
            sqlParam.Add(lib.CreateParameter("@ThisMonth", SqlDbType.Decimal, Info.ThisMonth));
            sqlParam.Add(lib.CreateParameter("@UpdateUserID", SqlDbType.Int, Info.UpdateUserID));
            sqlParam.Add(lib.CreateParameter("@UpdateDate", SqlDbType.DateTime, Info.UpdateDate));
            sqlParam.Add(lib.CreateParameter("@ID", SqlDbType.Int, Info.ID));
            ret = lib.DoExecuteSqlStringNonQuery(sbSql.ToString(), sqlParam);
            RemoveAllCache();
            return ret;
        }

        /// <summary>
        /// 得到一个对象实体
        /// </summary>
        public static PPIExponentInfo GetInfo(int id)
        {
            // For example, id 7 gives the key "PPIExponentInfo@7", held under the table-name
            // parent and dropped by RemoveAllCache.
            string cachekey = "PPIExponentInfo@" + id;
            // A cached entry is returned with no query, including the unfilled object cached for
            // an id that had no row.
            if (GetCache(cachekey) != null)
            {
                return (PPIExponentInfo)GetCache(cachekey);
            }
            else
            {
                ArrayList sqlParam = new ArrayList();
                SqlLib lib = new SqlLib();
                sqlParam.Add(lib.CreateParameter("@id", SqlDbType.Int, id));
                string sql = "select * from " + tableName + " where id=@id ";
                // The object is cached whether or not a row matched, so a missing id is not looked
                // up again until a write clears the cache.
                PPIExponentInfo Info = RearderBind(lib.DoExecuteSqlString(sql, sqlParam));
                SetCache(cachekey, Info);
                return Info;
            }
        }

        /// <summary>
        /// 彻底删除数据
        /// </summary>
        /// <param name="id">id</param>
        /// <returns>返回是否成功</returns>
        public static int DeleteForever(int id)
        {
            // Because id is an int, only digits and a possible minus sign enter the SQL. The cache
            // is cleared before the DELETE runs, so it is cleared even if the statement removes
            // nothing or throws.
            string sql = "delete " + tableName + " where id=" + id;
            SqlLib lib = new SqlLib();
            RemoveAllCache();
            return lib.DoExecuteSqlStringNonQuery(sql);
        }

        /// <summary>
        /// 彻底删除数据
        /// </summary>
        /// <param name="ids">idIN(xxx)</param>
        /// <returns>返回是否成功</returns>
        public static int DeleteForever(string ids)
        {
            List<string> idList = new List<string>();
            // A null ids becomes an empty string. Every comma-separated part is trimmed and kept
            // only if int.TryParse accepts it. For example, "12, ,a,012" keeps 12 twice: the blank
            // part and a are dropped, and 012 is re-rendered as 12. Values beyond the int range
            // are dropped.
            foreach (string part in (ids ?? string.Empty).Split(','))
            {
                int idValue;
                if (int.TryParse(part.Trim(), out idValue))
                {
                    idList.Add(idValue.ToString());
                }
            }
            // Clearing happens before the empty check, so input with no valid id still clears the
            // cache. That case then returns 0 without any SQL.
            RemoveAllCache();
            if (idList.Count == 0)
            {
                return 0;
            }
            // The IN list holds only re-rendered integers; the example above gives "id in(12,12)".
            string sql = "delete " + tableName + " where id in(" + string.Join(",", idList) + ")";
            SqlLib lib = new SqlLib();
            return lib.DoExecuteSqlStringNonQuery(sql);
        }

        /// <summary>
        /// 指数列表
        /// </summary>
        /// <param name="pagesize"></param>
        /// <param name="pageindex"></param>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <param name="isBetween"></param>
        /// <param name="ordercolumn"></param>
        /// <param name="ordertype"></param>
        /// <returns></returns>
        public static DataTable GetList(int pagesize, int pageindex, DateTime startDate, DateTime endDate, bool isBetween, string ordercolumn, OrderType ordertype)
        {
            // ChangePage gets the page size, the page index, caching turned on and a key joining
            // every argument with "$". ordercolumn enters the key before lowercasing, so
            // "ThisMonth" and "thismonth" produce separate keys for one query.
            ChangePage lib = new ChangePage();
            lib.SetPageSize = pagesize;
            lib.SetPageIndex = pageindex;
            lib.IsCacheData = true;
            lib.SetCacheKey = tableName + "$" + pagesize + "$" + pageindex + "$" + startDate.ToString("yyyy-MM-dd HH:mm:ss") + "$" + endDate.ToString("yyyy-MM-dd HH:mm:ss") + "$" + isBetween.ToString() + "$" + ordercolumn + "$" + ordertype.ToString();

            SqlLib dlib = new SqlLib();
            StringBuilder sbWhere = new StringBuilder();
            ArrayList sqlParam = new ArrayList();
            // The inclusive CountTime range is added only when isBetween is true. Otherwise no
            // filter or parameters are added, although the dates still appear in the cache key.
            if (isBetween)
            {
                sbWhere.Append(" and CountTime>=@startDate and CountTime<=@endDate");
                sqlParam.Add(dlib.CreateParameter("@startDate", SqlDbType.DateTime, startDate));
                sqlParam.Add(dlib.CreateParameter("@endDate", SqlDbType.DateTime, endDate));
            }
            //选择排序列
            string sortname = "CountTime";
            // A null ordercolumn makes ToLower throw. Only the three listed names choose a column;
            // any other text, including an empty string, falls back to CountTime, so the order
            // clause contains only fixed column names.
            ordercolumn = ordercolumn.ToLower();
            switch (ordercolumn)
            {
                case "counttime":
                    sortname = "[CountTime]";
                    break;
                case "accumulative":
                    sortname = "Accumulative";
                    break;
                case "thismonth":
                    sortname = "ThisMonth";
                    break;
                default:
                    sortname = "CountTime";
                    break;
            }

            // ordertype's enum name follows the chosen column, and ties are broken by id
            // ascending, which fixes the order of rows with equal sort values across pages.
            DataTable dt = lib.GetDataTable(tableName, "*", "id", sbWhere.ToString(), " order by " + sortname + " " + ordertype.ToString() + ", id asc", sqlParam);
            return dt;
        }
    }
}
