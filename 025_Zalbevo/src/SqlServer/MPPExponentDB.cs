/*
 * Stores and reads money-supply rows (M0, M1 and M2 supply and growth values with a count time and
 * season) in a SQL Server table, and maps them to and from MPPExponentInfo. Every statement goes
 * through a new SqlLib per call, with values passed as parameters. Cache entries all sit under the
 * table name as parent key, so RemoveAllCache drops them together. Update, AddList and both
 * DeleteForever overloads clear that group, and Add clears it only when the insert returns its new
 * ID. GetInfo reads through a per-ID entry, RearderBind turns the first result row into a model,
 * and GetList hands paging and result caching to ChangePage.
 */
using System;
using System.Data;
using System.Collections;

namespace Zalbevo.SqlServer
{
	/// <summary>
	/// 货币供应量表
	/// </summary>
	public class MPPExponentDB
	{
        /// <summary>
        /// 数据表名称
        /// </summary>
        static string tableName = "ProjectExpand_MPPExponent";
        #region 缓存
        /// <summary>
        /// 移除更新所有的缓存
        /// </summary>
        public static void RemoveAllCache()
        {
            // Drops every entry under the table's parent key, including GetInfo's per-ID entries,
            // so reads after a write go back to the database.
            Zalbevo.Common.DoCache.RemoveCacheByParentKey(tableName);
        }

        /// <summary>
        /// 移除当前缓存
        /// </summary>
        public static void RemoveCache(string key)
        {
            Zalbevo.Common.DoCache.RemoveCache(tableName, key);
        }

        /// <summary>
        /// 设置缓存
        /// </summary>
        /// <param name="key"></param>
        /// <param name="val"></param>
        public static void SetCache(string key, object val)
        {
            // The entry is stored under the table name, and the 60 is passed to DoCache unchanged.
            Zalbevo.Common.DoCache.SetCache(tableName, key, val, 60);
        }

        /// <summary>
        /// 取缓存
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static object GetCache(string key)
        {
            return Zalbevo.Common.DoCache.GetCache(tableName, key);
        }

        /// <summary>
        /// 数据绑定
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
		static Zalbevo.Model.MPPExponentInfo RearderBind(DataTable dt)
        {
			// The model is created before the check, so callers always get a non-null object; with
			// a null or empty table its fields keep their defaults.
			Zalbevo.Model.MPPExponentInfo modelinfo = new Zalbevo.Model.MPPExponentInfo();
			if(dt != null && dt.Rows.Count > 0)
			{
				// Only the first row is read and any further rows are ignored; the column names
				// must match those returned by GetInfo's select *.
				modelinfo.ID = SqlLib.GetInt(dt.Rows[0]["ID"]);
				modelinfo.CountTime = SqlLib.GetDateTime(dt.Rows[0]["CountTime"]);
				modelinfo.Season = SqlLib.GetInt(dt.Rows[0]["Season"]);
				modelinfo.SupplyM0 = SqlLib.GetDecimal(dt.Rows[0]["SupplyM0"]);
				modelinfo.GrowthM0 = SqlLib.GetDecimal(dt.Rows[0]["GrowthM0"]);
				modelinfo.SupplyM1 = SqlLib.GetDecimal(dt.Rows[0]["SupplyM1"]);
				modelinfo.GrowthM1 = SqlLib.GetDecimal(dt.Rows[0]["GrowthM1"]);
				modelinfo.SupplyM2 = SqlLib.GetDecimal(dt.Rows[0]["SupplyM2"]);
				modelinfo.GrowthM2 = SqlLib.GetDecimal(dt.Rows[0]["GrowthM2"]);
				modelinfo.CreateUserID = SqlLib.GetInt(dt.Rows[0]["CreateUserID"]);
				modelinfo.CreateDate = SqlLib.GetDateTime(dt.Rows[0]["CreateDate"]);
				modelinfo.UpdateUserID = SqlLib.GetInt(dt.Rows[0]["UpdateUserID"]);
				modelinfo.UpdateDate = SqlLib.GetDateTime(dt.Rows[0]["UpdateDate"]);
			}
			return modelinfo;
		}
		#endregion
        /// <summary>
        /// 添加
        /// </summary>
        /// <param name="Info"></param>
		public static int  Add(Zalbevo.Model.MPPExponentInfo Info)
        {
			int newid = 0;
            SqlLib dbhelper = new SqlLib();
            System.Text.StringBuilder strSql = new System.Text.StringBuilder();
			// The INSERT and the identity select run as one batch, so the new key comes back in
			// the same result table under the alias newsid.
			strSql.Append("INSERT INTO " + tableName + "(");
			strSql.Append("[CountTime],[Season],[SupplyM0],[GrowthM0],[SupplyM1],[GrowthM1],[SupplyM2],[GrowthM2],[CreateUserID],[CreateDate],[UpdateUserID],[UpdateDate]");
			strSql.Append(")VALUES(");
			strSql.Append("@CountTime,@Season,@SupplyM0,@GrowthM0,@SupplyM1,@GrowthM1,@SupplyM2,@GrowthM2,@CreateUserID,@CreateDate,@UpdateUserID,@UpdateDate");
			strSql.Append(")\r\n");
			strSql.Append("select @@IDENTITY as newsid");
			ArrayList parlist = new ArrayList();
			parlist.Add(dbhelper.CreateParameter("@CountTime",SqlDbType.DateTime,Info.CountTime));
			parlist.Add(dbhelper.CreateParameter("@Season",SqlDbType.Int,Info.Season));
			parlist.Add(dbhelper.CreateParameter("@SupplyM0",SqlDbType.Decimal,Info.SupplyM0));
			parlist.Add(dbhelper.CreateParameter("@GrowthM0",SqlDbType.Decimal,Info.GrowthM0));
			parlist.Add(dbhelper.CreateParameter("@SupplyM1",SqlDbType.Decimal,Info.SupplyM1));
			parlist.Add(dbhelper.CreateParameter("@GrowthM1",SqlDbType.Decimal,Info.GrowthM1));
			parlist.Add(dbhelper.CreateParameter("@SupplyM2",SqlDbType.Decimal,Info.SupplyM2));
			parlist.Add(dbhelper.CreateParameter("@GrowthM2",SqlDbType.Decimal,Info.GrowthM2));
			parlist.Add(dbhelper.CreateParameter("@CreateUserID",SqlDbType.Int,Info.CreateUserID));
			parlist.Add(dbhelper.CreateParameter("@CreateDate",SqlDbType.DateTime,Info.CreateDate));
			parlist.Add(dbhelper.CreateParameter("@UpdateUserID",SqlDbType.Int,Info.UpdateUserID));
			parlist.Add(dbhelper.CreateParameter("@UpdateDate",SqlDbType.DateTime,Info.UpdateDate));
            // A null or empty result leaves newid at 0, which is what the caller gets when no ID
            // came back.
            DataTable dt = dbhelper.DoExecuteSqlString(strSql.ToString(), parlist);
            if (dt != null && dt.Rows.Count > 0)
            {
                // The cache is cleared only on this path, so an insert that returns no row leaves
                // cached reads in place.
                RemoveAllCache();
                newid = SqlLib.GetInt(dt.Rows[0]["newsid"]);
            }
			return newid;
        }

        /// <summary>
        /// 批量添加
        /// </summary>
        /// <param name="list"></param>
        /// <returns>成功返回1，不成功返回0</returns>
        public static int AddList(System.Collections.Generic.List<Zalbevo.Model.MPPExponentInfo> list)
        {
            int result = 0;
            SqlLib dbhelper = new SqlLib();
            System.Collections.Generic.List<string> sqllist = new System.Collections.Generic.List<string>();
            System.Collections.Generic.List<ArrayList> parlistlist = new System.Collections.Generic.List<ArrayList>();
            // Builds one statement and one parameter list per item in the same order, so index i
            // of sqllist pairs with index i of parlistlist inside DoTransaction; an empty list
            // passes two empty lists.
            for (int i = 0; i < list.Count; i++)
            {
                Zalbevo.Model.MPPExponentInfo Info = list[i];
                System.Text.StringBuilder strSql = new System.Text.StringBuilder();
                strSql.Append("INSERT INTO " + tableName + "(");
                strSql.Append("[CountTime],[Season],[SupplyM0],[GrowthM0],[SupplyM1],[GrowthM1],[SupplyM2],[GrowthM2],[CreateUserID],[CreateDate],[UpdateUserID],[UpdateDate]");
                strSql.Append(")VALUES(");
                strSql.Append("@CountTime,@Season,@SupplyM0,@GrowthM0,@SupplyM1,@GrowthM1,@SupplyM2,@GrowthM2,@CreateUserID,@CreateDate,@UpdateUserID,@UpdateDate");
                strSql.Append(")\r\n");
                // The identity select is appended to each statement, but its result is not read
                // here; AddList returns only DoTransaction's result.
                strSql.Append("select @@IDENTITY as newsid");
                ArrayList parlist = new ArrayList();
                parlist.Add(dbhelper.CreateParameter("@CountTime", SqlDbType.DateTime, Info.CountTime));
                parlist.Add(dbhelper.CreateParameter("@Season", SqlDbType.Int, Info.Season));
                parlist.Add(dbhelper.CreateParameter("@SupplyM0", SqlDbType.Decimal, Info.SupplyM0));
                parlist.Add(dbhelper.CreateParameter("@GrowthM0", SqlDbType.Decimal, Info.GrowthM0));
                parlist.Add(dbhelper.CreateParameter("@SupplyM1", SqlDbType.Decimal, Info.SupplyM1));
                parlist.Add(dbhelper.CreateParameter("@GrowthM1", SqlDbType.Decimal, Info.GrowthM1));
                parlist.Add(dbhelper.CreateParameter("@SupplyM2", SqlDbType.Decimal, Info.SupplyM2));
                parlist.Add(dbhelper.CreateParameter("@GrowthM2", SqlDbType.Decimal, Info.GrowthM2));
                parlist.Add(dbhelper.CreateParameter("@CreateUserID", SqlDbType.Int, Info.CreateUserID));
                parlist.Add(dbhelper.CreateParameter("@CreateDate", SqlDbType.DateTime, Info.CreateDate));
                parlist.Add(dbhelper.CreateParameter("@UpdateUserID", SqlDbType.Int, Info.UpdateUserID));
                parlist.Add(dbhelper.CreateParameter("@UpdateDate", SqlDbType.DateTime, Info.UpdateDate));
                sqllist.Add(strSql.ToString());
                parlistlist.Add(parlist);
            }
            result = dbhelper.DoTransaction(sqllist, parlistlist);
            // Cleared whatever DoTransaction returned, including for an empty list.
            RemoveAllCache();
            return result;
        }


        /// <summary>
        /// 按ID更新
        /// </summary>
        /// <param name="Info"></param>
        /// <returns></returns>
		public static int  Update(Zalbevo.Model.MPPExponentInfo Info)
        {
			int result = 0;
            SqlLib dbhelper = new SqlLib();
            System.Text.StringBuilder strSql = new System.Text.StringBuilder();
			strSql.Append("UPDATE " + tableName + " SET ");
			// CreateUserID and CreateDate are not set here. The stored values stay as they are, and
			// those fields on Info are ignored.
			strSql.Append(" [CountTime] = @CountTime,[Season] = @Season,[SupplyM0] = @SupplyM0,[GrowthM0] = @GrowthM0,[SupplyM1] = @SupplyM1,[GrowthM1] = @GrowthM1,[SupplyM2] = @SupplyM2,[GrowthM2] = @GrowthM2,[UpdateUserID] = @UpdateUserID,[UpdateDate] = @UpdateDate");
			strSql.Append(" WHERE ID=@ID");
			ArrayList parlist = new ArrayList();
			parlist.Add(dbhelper.CreateParameter("@CountTime",SqlDbType.DateTime,Info.CountTime));
			parlist.Add(dbhelper.CreateParameter("@Season",SqlDbType.Int,Info.Season));
			parlist.Add(dbhelper.CreateParameter("@SupplyM0",SqlDbType.Decimal,Info.SupplyM0));
			parlist.Add(dbhelper.CreateParameter("@GrowthM0",SqlDbType.Decimal,Info.GrowthM0));
			parlist.Add(dbhelper.CreateParameter("@SupplyM1",SqlDbType.Decimal,Info.SupplyM1));
			parlist.Add(dbhelper.CreateParameter("@GrowthM1",SqlDbType.Decimal,Info.GrowthM1));
			parlist.Add(dbhelper.CreateParameter("@SupplyM2",SqlDbType.Decimal,Info.SupplyM2));
			parlist.Add(dbhelper.CreateParameter("@GrowthM2",SqlDbType.Decimal,Info.GrowthM2));
			parlist.Add(dbhelper.CreateParameter("@UpdateUserID",SqlDbType.Int,Info.UpdateUserID));
			parlist.Add(dbhelper.CreateParameter("@UpdateDate",SqlDbType.DateTime,Info.UpdateDate));
			parlist.Add(dbhelper.CreateParameter("@ID", SqlDbType.Int, Info.ID));
            result = dbhelper.DoExecuteSqlStringNonQuery(strSql.ToString(), parlist);
            // Cleared whether or not any row matched Info.ID.
            RemoveAllCache();
            return result;
        }

        /// <summary>
        /// 得到对象实体
        /// </summary>
        /// <returns></returns>
		public static Zalbevo.Model.MPPExponentInfo GetInfo(int id)
        {
			// The key includes the ID, e.g. id 42 gives "MPPExponentInfo@42", stored under the
			// table's parent key so RemoveAllCache removes it.
			string cachekey = "MPPExponentInfo@" + id;
            if (GetCache(cachekey) != null)
            {
				// On a hit the cached object is returned as is, with no query, until a write
				// clears the group or DoCache drops it.
				return (Zalbevo.Model.MPPExponentInfo)GetCache(cachekey);
            }
			ArrayList parlist = new ArrayList();
            SqlLib dbhelper = new SqlLib();
			parlist.Add(dbhelper.CreateParameter("@id",SqlDbType.Int,id));			
		
			string strSql = "select * from " + tableName + " where id=@id ";			
			// An unknown ID gives RearderBind's default model, and that object is cached too, so
			// repeated lookups of a missing ID skip the database until the cache is cleared.
			Zalbevo.Model.MPPExponentInfo Info = RearderBind(dbhelper.DoExecuteSqlString(strSql, parlist));
            SetCache(cachekey, Info);
            return Info;
        }

        /// <summary>
        /// 根据ID永久删除
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static int DeleteForever(int id)
        {
            // id is an int, so the concatenated text holds only digits and an optional minus sign.
            string strSql = "delete " + tableName + " where id=" + id;
            SqlLib dbhelper = new SqlLib();
            // The cache is cleared before the delete runs.
            RemoveAllCache();
            return dbhelper.DoExecuteSqlStringNonQuery(strSql);
        }

        /// <summary>
        /// 根据ids批量永久删除
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public static int DeleteForever(string ids)
        {
            System.Collections.Generic.List<string> idlist = new System.Collections.Generic.List<string>();
            // Null becomes an empty string, whose single empty item fails TryParse. Items that
            // don't parse are skipped, so " 3, x,5" yields "3" and "5", and duplicates are kept.
            foreach (string item in (ids ?? string.Empty).Split(','))
            {
                int itemid;
                if (int.TryParse(item.Trim(), out itemid))
                {
                    // Writing the parsed int back out means only digits and a sign reach the SQL,
                    // so " 007" becomes "7".
                    idlist.Add(itemid.ToString());
                }
            }
            if (idlist.Count == 0)
            {
                // Nothing parsed, so no SQL runs and the cache stays as it was.
                return 0;
            }
            // For "3,5" this builds "delete ProjectExpand_MPPExponent where id in(3,5)".
            string strSql = "delete " + tableName + " where id in(" + string.Join(",", idlist) + ")";
            SqlLib dbhelper = new SqlLib();
            RemoveAllCache();
            return dbhelper.DoExecuteSqlStringNonQuery(strSql);
        }
		
        /// <summary>
        /// 分页筛选
        /// </summary>
        /// <param name="pagesize">页面大小</param>
        /// <param name="pageindex">当前页</param>
        /// <param name="startDate">开始日期</param>
        /// <param name="endDate">结束日期</param>
        /// <param name="isBetween">是否按统计日期筛选</param>
        /// <param name="ordercolumn">排序字段</param>
        /// <param name="ordertype">排序规则</param>
        /// <returns></returns>
        public static DataTable GetList(int pagesize, int pageindex, DateTime startDate, DateTime endDate, Boolean isBetween, string ordercolumn, Zalbevo.Model.OrderType ordertype)
        {
            ChangePage page = new ChangePage();
            page.SetPageSize = pagesize;
            page.SetPageIndex = pageindex;
            page.IsCacheData = true;
            // Joins every input with "$", with dates written to the second, so each page, filter
            // and ordering gets its own key. The key uses ordercolumn before the lowercasing
            // below, so "M0" and "m0" get separate keys.
            page.SetCacheKey = tableName + "$" + pagesize + "$" + pageindex + "$" + startDate.ToString("yyyy-MM-dd HH:mm:ss") + "$" + endDate.ToString("yyyy-MM-dd HH:mm:ss") + "$" + isBetween.ToString() + "$" + ordercolumn + "$" + ordertype.ToString();
            SqlLib dbhelper = new SqlLib();
            System.Text.StringBuilder strSql = new System.Text.StringBuilder();
            ArrayList parlist = new ArrayList();
            if (isBetween)
            {
                // Both bounds are inclusive. When isBetween is false the filter stays empty and
                // the dates are ignored, though they still form part of the cache key.
                strSql.Append(" and CountTime>=@startDate and CountTime<=@endDate");
                parlist.Add(dbhelper.CreateParameter("@startDate", SqlDbType.DateTime, startDate));
                parlist.Add(dbhelper.CreateParameter("@endDate", SqlDbType.DateTime, endDate));
            }            
            string ordersql = "CountTime";
            
            // Lowercasing makes the match case-insensitive. Only the four names below pick a
            // column and anything else sorts by CountTime, so the caller's text itself never
            // reaches the ORDER BY.
            ordercolumn = ordercolumn.ToLower();
            switch (ordercolumn)
            {
                case "counttime":
                    ordersql = "[CountTime]";
                    break;
                case "m0":
                    ordersql = "SupplyM0";
                    break;
                case "m1":
                    ordersql = "SupplyM1";
                    break;
                case "m2":
                    ordersql = "SupplyM2";
                    break;
                default:
                    ordersql = "CountTime";
                    break;
            }

            // The trailing id asc breaks ties, so rows with equal sort values keep a fixed order
            // across pages; e.g. "m2" gives " order by SupplyM2 " plus ordertype's name, then ",
            // id asc".
            DataTable dt = page.GetDataTable(tableName, "*", "id", strSql.ToString(), " order by " + ordersql + " " + ordertype.ToString() + ", id asc", parlist);
            return dt;
        }
    }
}
