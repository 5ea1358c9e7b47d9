/*
 * Provides static SQL Server data access for city housing index records stored in the
 * ProjectExpand_CityHouseIndex table, mapping rows to CityHouseIndexInfo. Each method builds its
 * own SQL text and parameter list, runs it through a fresh SqlLib instance, and works with the row
 * cache kept by DoCache under the table name as parent key. Writes (Add, AddList, Update,
 * DeleteForever) clear that whole parent key, so single-record and latest-id entries are dropped
 * after a change. Paged queries go through ChangePage with their own cache keys built from every
 * argument. The GetLastList overloads first call GetLastIds to limit results to each city's newest
 * record.
 */
using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlClient; 
using System.Text;
using Zalbevo.Model;
using Zalbevo.Common;

namespace Zalbevo.SqlServer
{

    /*
     * 名称:cityhouseindex, 数据操作类
    */
    public class CityHouseIndexDB
    {

        #region 缓存设置

        public static void RemoveAllCache()
        {
            // Drops every entry stored under this table's parent key at once, including GetInfo's
            // per-id entries and the GetLastIds list, so no stale row survives a write.
            DoCache.RemoveCacheByParentKey(tableName);
        }
        /// <summary>
        /// 移除指定键的缓存
        /// </summary>
        /// <param name="key"></param>
        public static void RemoveCache(string key)
        {
            // Removes only the one named entry under the table's parent key, leaving the other
            // cached rows in place.
            DoCache.RemoveCache(tableName, key);
        }

        public static void SetCache(string key, object val)
        {
            // Every entry set here is passed 60 as its lifetime argument, whatever its key.
            DoCache.SetCache(tableName, key, val, 60);

        }

        public static object GetCache(string key)
        {

            // Returns null when nothing is stored under the key, which callers here treat as a
            // cache miss.
            return DoCache.GetCache(tableName, key);

        }
        #endregion


        #region 得到CityHouseIndexInfo类的信息


        /// <summary>
        /// 得到CityHouseIndexInfo类的实例信息
        /// </summary>
        /// <param name="dt">DataTable 数据源表</param>
        /// <returns>返回CityHouseIndexInfo类的信息</returns>
        private static CityHouseIndexInfo RearderBind(DataTable dt)
        {
            // Starts from a default instance, so a null or empty table yields an object with
            // default property values rather than null.
            CityHouseIndexInfo model = new CityHouseIndexInfo();
            // Only the first row is read; any further rows in the table are ignored.
            if (dt != null && dt.Rows.Count > 0)
            {
                { model.ID= SqlLib.GetInt(dt.Rows[0]["ID"]); }

                { model.CountDate = SqlLib.GetDateTime(dt.Rows[0]["CountDate"]); }

                { model.CityName = SqlLib.GetString(dt.Rows[0]["CityName"]); }

                { model.AreaConstruction = SqlLib.GetString(dt.Rows[0]["AreaConstruction"]); }

                { model.AreaCompleted = SqlLib.GetString(dt.Rows[0]["AreaCompleted"]); }

                { model.AreaSales = SqlLib.GetString(dt.Rows[0]["AreaSales"]); }

                { model.AreaHousingSales = SqlLib.GetString(dt.Rows[0]["AreaHousingSales"]); }

                { model.HousingSalesCount = SqlLib.GetString(dt.Rows[0]["HousingSalesCount"]); }

                { model.AmountOfSales = SqlLib.GetString(dt.Rows[0]["AmountOfSales"]); }

                { model.AvgOfSales = SqlLib.GetString(dt.Rows[0]["AvgOfSales"]); }

                { model.CreateDate = SqlLib.GetDateTime(dt.Rows[0]["CreateDate"]); }
                
                

            }

            // GetInfo caches whatever comes back here, so for an id with no row, the default
            // instance is what gets cached.
            return model;

        }


        #endregion 




        /// <summary>
        /// 增加一条数据
        /// </summary>
        public static int Add(CityHouseIndexInfo Info)
        {
            // Stays 0 unless the insert returns a row, so 0 signals that no new id came back.
            int iret = 0;

            SqlLib sqlLib = new SqlLib();
            StringBuilder Builder = new StringBuilder();

            // ID is left out of the column list because the database assigns it; the trailing
            // select returns that assigned value as newsid.
            Builder.Append("INSERT INTO " + tableName + "(");
            Builder.Append("[CityName],[AreaConstruction],[AreaCompleted],[AreaSales],[AreaHousingSales],[HousingSalesCount],[AmountOfSales],[AvgOfSales],[CountDate],[CreateDate]");
            Builder.Append(")VALUES(");
            Builder.Append("@CityName,@AreaConstruction,@AreaCompleted,@AreaSales,@AreaHousingSales,@HousingSalesCount,@AmountOfSales,@AvgOfSales,@CountDate,@CreateDate");
            Builder.Append(")\r\n");
            Builder.Append("select @@IDENTITY as newsid");

            ArrayList paras = new ArrayList();
            // The parameters are added in a different order from the column list; each is matched
            // to its placeholder by its @ name.
            paras.Add(sqlLib.CreateParameter("@CountDate", SqlDbType.DateTime, Info.CountDate));
            paras.Add(sqlLib.CreateParameter("@CityName", SqlDbType.VarChar, Info.CityName));
            paras.Add(sqlLib.CreateParameter("@AreaConstruction", SqlDbType.VarChar, Info.AreaConstruction));
            paras.Add(sqlLib.CreateParameter("@AreaCompleted", SqlDbType.VarChar, Info.AreaCompleted));
            paras.Add(sqlLib.CreateParameter("@AreaSales", SqlDbType.VarChar, Info.AreaSales));
            paras.Add(sqlLib.CreateParameter("@AreaHousingSales", SqlDbType.VarChar, Info.AreaHousingSales));
            paras.Add(sqlLib.CreateParameter("@HousingSalesCount", SqlDbType.VarChar, Info.HousingSalesCount));
            paras.Add(sqlLib.CreateParameter("@AmountOfSales", SqlDbType.VarChar, Info.AmountOfSales));
            paras.Add(sqlLib.CreateParameter("@AvgOfSales", SqlDbType.VarChar, Info.AvgOfSales));
            paras.Add(sqlLib.CreateParameter("@CreateDate", SqlDbType.DateTime, Info.CreateDate));

            DataTable dt = sqlLib.DoExecuteSqlString(Builder.ToString(), paras);
            // The cache is cleared only when the id row comes back; if no row is returned, the
            // method returns 0 and leaves the cache as it was.
            if (dt != null && dt.Rows.Count > 0)
            {
                RemoveAllCache();
                iret = SqlLib.GetInt(dt.Rows[0]["newsid"]);
            }
            return iret;
        }

        /// <summary>
        /// 添加数据列表，在一个事务中处理 
        /// </summary>
        /// <param name="list">cityhouseindex集合</param>
        /// <returns>返回事务执行结果</returns>
        public static int AddList(List<CityHouseIndexInfo> list)
        {
            // Holds the value from DoTransaction, which is passed back unchanged.
            int iRet = 0;
            //创建数据库访问对象
            SqlLib sqlLib = new SqlLib();

            List<string> listSql = new List<string>();
            List<ArrayList> listParas = new List<ArrayList>();

            // Builds one INSERT statement and its own parameter list per item, keeping listSql and
            // listParas in step by index so DoTransaction can pair statement i with parameters i.
            // An empty list passes two empty lists on.
            for (int i = 0; i < list.Count; i++)
            {
                CityHouseIndexInfo Info = list[i];
                //Sql语句执行体集合
                StringBuilder Builder = new StringBuilder();
                Builder.Append("INSERT INTO " + tableName + "(");
                Builder.Append("[CityName],[AreaConstruction],[AreaCompleted],[AreaSales],[AreaHousingSales],[HousingSalesCount],[AmountOfSales],[AvgOfSales],[CountDate],[CreateDate]");
                Builder.Append(")VALUES(");
                Builder.Append("@CityName,@AreaConstruction,@AreaCompleted,@AreaSales,@AreaHousingSales,@HousingSalesCount,@AmountOfSales,@AvgOfSales,@CountDate,@CreateDate");
                Builder.Append(")\r\n");
                Builder.Append("select @@IDENTITY as newsid");

                ArrayList paras = new ArrayList();
                paras.Add(sqlLib.CreateParameter("@CountDate", SqlDbType.DateTime, Info.CountDate));
                paras.Add(sqlLib.CreateParameter("@CityName", SqlDbType.VarChar, Info.CityName));
                paras.Add(sqlLib.CreateParameter("@AreaConstruction", SqlDbType.VarChar, Info.AreaConstruction));
                paras.Add(sqlLib.CreateParameter("@AreaCompleted", SqlDbType.VarChar, Info.AreaCompleted));
                paras.Add(sqlLib.CreateParameter("@AreaSales", SqlDbType.VarChar, Info.AreaSales));
                paras.Add(sqlLib.CreateParameter("@AreaHousingSales", SqlDbType.VarChar, Info.AreaHousingSales));
                paras.Add(sqlLib.CreateParameter("@HousingSalesCount", SqlDbType.VarChar, Info.HousingSalesCount));
                paras.Add(sqlLib.CreateParameter("@AmountOfSales", SqlDbType.VarChar, Info.AmountOfSales));
                paras.Add(sqlLib.CreateParameter("@AvgOfSales", SqlDbType.VarChar, Info.AvgOfSales));
                paras.Add(sqlLib.CreateParameter("@CreateDate", SqlDbType.DateTime, Info.CreateDate));

                listSql.Add(Builder.ToString());
                listParas.Add(paras);
            }

            // All statements are handed over together so they run in one transaction, as the
            // summary states; the cache is then cleared whatever the result.
            iRet = sqlLib.DoTransaction(listSql, listParas);
            RemoveAllCache();
            return iRet;
        }



        /// <summary>
        /// 更新记录 
        /// </summary>
        public static int Update(CityHouseIndexInfo Info)
        {
            int iret = 0;

            //创建数据库访问对象
            SqlLib sqlLib = new SqlLib();

            //Sql语句执行体
            StringBuilder Builder = new StringBuilder();
            // Every data column is overwritten, CreateDate included, so the caller must supply
            // full values, not just the fields that changed.
            Builder.Append("UPDATE " + tableName + " SET ");
            Builder.Append(" [CityName] = @CityName,[AreaConstruction] = @AreaConstruction,[AreaCompleted] = @AreaCompleted,[AreaSales] = @AreaSales,[AreaHousingSales] = @AreaHousingSales,[HousingSalesCount] = @HousingSalesCount,[AmountOfSales] = @AmountOfSales,[AvgOfSales] = @AvgOfSales,[CountDate] = @CountDate,[CreateDate] = @CreateDate");
            Builder.Append(" WHERE ID=@ID");


            ArrayList paras = new ArrayList();
            paras.Add(sqlLib.CreateParameter("@CountDate", SqlDbType.DateTime, Info.CountDate));
            paras.Add(sqlLib.CreateParameter("@CityName", SqlDbType.VarChar, Info.CityName));
            paras.Add(sqlLib.CreateParameter("@AreaConstruction", SqlDbType.VarChar, Info.AreaConstruction));
            paras.Add(sqlLib.CreateParameter("@AreaCompleted", SqlDbType.VarChar, Info.AreaCompleted));
            paras.Add(sqlLib.CreateParameter("@AreaSales", SqlDbType.VarChar, Info.AreaSales));
            paras.Add(sqlLib.CreateParameter("@AreaHousingSales", SqlDbType.VarChar, Info.AreaHousingSales));
            paras.Add(sqlLib.CreateParameter("@HousingSalesCount", SqlDbType.VarChar, Info.HousingSalesCount));
            paras.Add(sqlLib.CreateParameter("@AmountOfSales", SqlDbType.VarChar, Info.AmountOfSales));
            paras.Add(sqlLib.CreateParameter("@AvgOfSales", SqlDbType.VarChar, Info.AvgOfSales));
            paras.Add(sqlLib.CreateParameter("@CreateDate", SqlDbType.DateTime, Info.CreateDate));
            // The only parameter not in the SET list: it picks the row in the WHERE clause.
            paras.Add(sqlLib.CreateParameter("@ID", SqlDbType.Int, Info.ID));

            // The return value comes straight from DoExecuteSqlStringNonQuery; the cache is
            // cleared after the statement runs.
            iret = sqlLib.DoExecuteSqlStringNonQuery(Builder.ToString(), paras);
            RemoveAllCache();
            return iret;
        }

        /// <summary>
        /// 根据不同参数查询记录信息
        /// </summary>
        /// <param name="id">记录ID值</param>
        /// <returns>返回CityHouseIndexInfo类的实例</returns>
        public static CityHouseIndexInfo GetInfo(int id)
        {
            // For id 5 the key is "CityHouseIndexInfo@5", held under the table's parent key, so
            // any write clears it through RemoveAllCache.
            string key = "CityHouseIndexInfo@" + id;
            if (GetCache(key) != null)
            {
                return (CityHouseIndexInfo)GetCache(key);
            }

            //创建参数集合
            ArrayList paras = new ArrayList();
            //创建数据库访问对象
            SqlLib sqlLib = new SqlLib();
            paras.Add(sqlLib.CreateParameter("@id", SqlDbType.Int, id));
            //Sql语句执行体
            string sel = "select * from " + tableName + " where id=@id ";
            CityHouseIndexInfo retInfo = RearderBind(sqlLib.DoExecuteSqlString(sel, paras));
            // The result is cached even when no row matched, so repeat lookups of a missing id
            // return the default instance from cache until a write clears it.
            SetCache(key, retInfo);
            return retInfo;
        }



        /// <summary>
        /// 删除ID记录 
        /// </summary>
        public static int DeleteForever(int id)
        {
            // The id is an int, so it is written straight into the SQL text.
            string sel = "delete " + tableName + " where id=" + id;
            SqlLib sqlLib = new SqlLib();
            // The cache is cleared before the delete runs, so it is emptied even if the statement
            // then fails.
            RemoveAllCache();
            return sqlLib.DoExecuteSqlStringNonQuery(sel);
        }

        /// <summary>
        /// 删除ID记录列表 
        /// </summary>
        public static int DeleteForever(string ids)
        {
            // The ids string is handed as one parameter and split in SQL by f_splitstr on commas;
            // for "3,8,12" the rows with id 3, 8 and 12 are deleted.
            string sel = "delete " + tableName + " where id in(select [f1] from f_splitstr(@ids,','))";
            SqlLib sqlLib = new SqlLib();
            ArrayList paras = new ArrayList();
            paras.Add(sqlLib.CreateParameter("@ids", SqlDbType.VarChar, ids));
            RemoveAllCache();
            return sqlLib.DoExecuteSqlStringNonQuery(sel, paras);
        }


        /// <summary>
        /// 多功能记录列表
        /// </summary>
        /// <param name="pagesize">分页大小</param>
        /// <param name="pageindex">分页下标</param>
        /// <param name="startDate">起始日期</param>
        /// <param name="endDate">结束日期</param>
        /// <param name="isBetween">是否启用时间段查询</param>
        /// <param name="ordercolumn">排序字段</param>
        /// <param name="ordertype">排序方式</param>
        /// <returns>查询结果集</returns>
        public static DataTable GetList(int pagesize, int pageindex,
            DateTime startDate, DateTime endDate, bool isBetween, string ordercolumn, OrderType ordertype)
        {
            //调用分页方法
            ChangePage change = new ChangePage();
            change.SetPageSize = pagesize;
            change.SetPageIndex = pageindex;
            change.IsCacheData = true;
            // Every argument goes into the key, so each distinct page, range, sort column and
            // direction is cached separately by ChangePage.
            change.SetCacheKey = tableName + "$" + pagesize + "$" + pageindex + "$" + startDate.ToString("yyyy-MM-dd HH:mm:ss") + "$" + endDate.ToString("yyyy-MM-dd HH:mm:ss") + "$" + isBetween.ToString() + "$" + ordercolumn + "$" + ordertype.ToString();
            //查询的SQL语句和查询条件
            SqlLib sqlLib = new SqlLib();
            //查询条件,开始的where条件
            StringBuilder strWhere = new StringBuilder();

            ArrayList paras = new ArrayList();

            // Each condition begins with " and", so the where text is a run of and-clauses as
            // handed to GetDataTable. When isBetween is false, startDate and endDate only affect
            // the cache key.
            if (isBetween)
            {
                // Both ends are inclusive: a record whose CountDate equals startDate or endDate is
                // kept.
                strWhere.Append(" and CountDate>=@startDate and CountDate<=@endDate");

                paras.Add(sqlLib.CreateParameter("@startDate", SqlDbType.DateTime, startDate));

                paras.Add(sqlLib.CreateParameter("@endDate", SqlDbType.DateTime, endDate));

            }

            string sortColumn = "CountDate";

            // ordercolumn must not be null, because ToLower is called on it. Lowercasing makes the
            // match case-insensitive.
            ordercolumn = ordercolumn.ToLower();

            // Only known names reach the ORDER BY text: "counttime" and "countdate" both sort by
            // CountDate, "cityname" by CityName, and anything else falls back to CountDate.
            switch (ordercolumn)
            {

                case "counttime":
                case "countdate":
                    sortColumn = "[CountDate]";
                    break;
                case "cityname":  

                    sortColumn = "CityName";
                    break;

                // Also covers unknown or empty names, so whatever text arrives in ordercolumn
                // never reaches the ORDER BY itself.
                default:
                    sortColumn = "CountDate";
                    break;

            }

            //调用sql语句进行查询
            DataTable dtTemp = change.GetDataTable(tableName, "*", "id", strWhere.ToString(), " order by " + sortColumn + " " + ordertype.ToString() + ", id desc", paras);

            // The trailing "id desc" breaks ties between rows with the same sort value, keeping
            // page boundaries steady between requests.
            return dtTemp;
        }

        /// <summary>
        /// 各城市最后录入的记录ID
        /// </summary>
        /// <returns></returns>
        public static List<int>  GetLastIds()
        {
         

            // Held under the table's parent key, so every write clears it and the next call
            // queries again.
            string key = tableName + "@GetLastIds";

            if (GetCache(key) != null)
            {
                return (List<int>)GetCache(key); 
            }
            else
            {
                List<int> Ids = new List<int>();
                //创建数据库访问对象
                SqlLib sqlLib = new SqlLib();
                //Sql语句执行体 
                string strSql = "select max(ID) as ID from " + tableName + " group by CityName";
                // Grouping by CityName and taking max(ID) gives one id per city: rows A:3, A:7 and
                // B:5 give 7 and 5. No ORDER BY is given, so the order of the list is not fixed.
                DataTable dtTemp = sqlLib.DoExecuteSqlString(strSql);
                for (int i = 0; i < dtTemp.Rows.Count; i++)
                {
                    Ids.Add(SqlLib.GetInt(dtTemp.Rows[i]["ID"]));
                }

                SetCache(key, Ids);

                return Ids;  
            }


        }


        /// <summary>
        /// 各城市最后录入的记录列表
        /// </summary>
        /// <returns></returns>
        public static DataTable GetLastList(int pagesize, int pageindex, string citys, DateTime startDate, DateTime endDate, bool isBetween)
        {
            //调用分页方法
            ChangePage change = new ChangePage();
            change.SetPageSize = pagesize;
            change.SetPageIndex = pageindex;
            change.IsCacheData = true;
            // The key starts with "GetLastList" so it stays apart from the keys GetList builds for
            // the same table.
            change.SetCacheKey = "GetLastList" + tableName + "$" + pagesize + "$" + pageindex + "$" + citys + "$" + startDate.ToString("yyyy-MM-dd HH:mm:ss") + "$" + endDate.ToString("yyyy-MM-dd HH:mm:ss") + "$" + isBetween.ToString();
            //查询的SQL语句和查询条件
            SqlLib sqlLib = new SqlLib();
            //查询条件,开始的where条件
            StringBuilder strWhere = new StringBuilder();

            ArrayList paras = new ArrayList();

            StringBuilder ids = new StringBuilder();
            List<int> lids = CityHouseIndexDB.GetLastIds();
            // With no records at all, an empty DataTable without columns is returned before any
            // paged query runs.
            if (lids.Count < 1) return new DataTable();
            // Joins the ids with commas, for example 7 and 5 become "7,5". They are ints, so they
            // are written into the SQL text directly.
            for (int i = 0; i < lids.Count; i++)
            {

                if (i > 0) ids.Append(",");

                ids.Append(lids[i].ToString());
            }


            // An empty citys string means no city filter. Otherwise it is split on commas and
            // matched exactly against CityName.
            if (citys != "")
            {
                strWhere.Append(" and exists(select 1 from f_splitstr(@citys,',') where [f1]=" + tableName + ".CityName)");

                paras.Add(sqlLib.CreateParameter("@citys", SqlDbType.VarChar, citys));
            }
            if (isBetween)
            {
                strWhere.Append(" and CountDate>=@startDate and CountDate<=@endDate");

                paras.Add(sqlLib.CreateParameter("@startDate", SqlDbType.DateTime, startDate));

                paras.Add(sqlLib.CreateParameter("@endDate", SqlDbType.DateTime, endDate));

            }

            // This is applied after the other filters, so a city whose newest record falls outside
            // the date range is left out entirely rather than replaced by an older record.
            strWhere.Append(" and id in(" + ids + ")");

            //调用sql语句进行查询
            DataTable dtTemp = change.GetDataTable(tableName, "*", "id", strWhere.ToString(), " order by id desc", paras);

            return dtTemp;
        }

        public static DataTable GetLastList(int pagesize, int pageindex, string citys, string dateString)
        {
            //调用分页方法
            ChangePage change = new ChangePage();
            change.SetPageSize = pagesize;
            change.SetPageIndex = pageindex;
            change.IsCacheData = true;
            // The distinct prefix keeps these cache keys from colliding with the other overload's
            // keys for the same arguments.
            change.SetCacheKey = "GetLastList22222222" + tableName + "$" + pagesize + "$" + pageindex + "$" + citys + "$" + dateString;
            //查询的SQL语句和查询条件
            SqlLib sqlLib = new SqlLib();
            //查询条件,开始的where条件
            StringBuilder strWhere = new StringBuilder();

            ArrayList paras = new ArrayList();

            StringBuilder ids = new StringBuilder();
            List<int> lids = CityHouseIndexDB.GetLastIds();
            // Same early exit as the other overload: no records means an empty DataTable with no
            // columns.
            if (lids.Count < 1) return new DataTable();
            for (int i = 0; i < lids.Count; i++)
            {

                if (i > 0) ids.Append(",");

                ids.Append(lids[i].ToString());
            }


            if (citys != "")
            {
                strWhere.Append(" and exists(select 1 from f_splitstr(@citys,',') where [f1]=" + tableName + ".CityName)");

                paras.Add(sqlLib.CreateParameter("@citys", SqlDbType.VarChar, citys));
            }

            // Each comma-separated item is compared with CountDate's year and month joined by "-",
            // with no zero padding, so a March record gives "year-3" and an item written as
            // "year-03" doesn't match.
            if (dateString != "")
            {
                strWhere.Append(" and exists(select 1 from f_splitstr(@dateString,',') where [f1]=convert(varchar,DATEPART(year, " + tableName + ".CountDate)) + '-' + convert(varchar,DATEPART(MONTH, " + tableName + ".CountDate))  )");

                paras.Add(sqlLib.CreateParameter("@dateString", SqlDbType.VarChar, dateString));
            }
            else
            {

                // With no dateString, this condition can never be true, so the query returns no
                // rows instead of all latest records.
                strWhere.Append(" and 2<1");

            }
         

            // Limits results to each city's newest record, as taken from GetLastIds.
            strWhere.Append(" and id in(" + ids + ")");

            //调用sql语句进行查询
            DataTable dtTemp = change.GetDataTable(tableName, "*", "id", strWhere.ToString(), " order by id desc", paras);

            return dtTemp;
        }
          

        /// <summary>
        /// 数据库表名
        /// </summary>
        static string tableName = "ProjectExpand_CityHouseIndex";
    }
}
