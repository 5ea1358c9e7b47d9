/*
 * Static data access for the ProjectExpand_CityDataBase table of per-city statistics, with a cache
 * layer keyed under the table name. Writes (Add, AddList, Update, both DeleteForever overloads)
 * call RemoveAllCache, which drops every cached entry for the table, so reads never keep serving
 * rows from before a change. GetInfo, GetLastIds and GetCityNames check GetCache first and store
 * what they load with SetCache. The paged list methods hand caching to ChangePage through a key
 * built from every argument. Both GetLastList overloads rely on the cached GetLastIds result to
 * limit rows to the newest ID per city.
 */
using System;
using System.Data;
using System.Collections;
using System.Text;
using System.Web;
using System.Collections.Generic;
using Zalbevo.Model;
using Zalbevo.Common;
namespace Zalbevo.SqlServer
{
	public class CityDataBaseDB
	{
		/// <summary>
		/// Used as the SQL table name and as the parent key for every cache entry, so
		/// RemoveAllCache reaches all entries this class stores.
		/// </summary>
		private static string tableName = "ProjectExpand_CityDataBase";
		public static void RemoveAllCache()
		{
			DoCache.RemoveCacheByParentKey(tableName);
		}
		public static void RemoveCache(string key)
		{
			DoCache.RemoveCache(tableName, key);
		}
		public static void SetCache(string key, object val)
		{
			// Every entry goes under the table's parent key, with the fixed value 60 passed as the
			// last argument.
			DoCache.SetCache(tableName, key, val,60);
		}
		/// <summary>
		///根据键值取值
		/// </summary>
		/// <param name="key"></param>
		/// <returns></returns>
		public static object GetCache(string key)
		{
			return DoCache.GetCache(tableName, key);
		}
				/// <summary>
				/// Maps only the first row of the table onto a new model. A null or empty table
				/// returns a model left at its defaults rather than null, so callers cannot use
				/// null to tell that nothing was found.
				/// </summary>
				private static CityDataBaseInfo RearderBind(DataTable dt)
		{
			CityDataBaseInfo model=new CityDataBaseInfo();
			if (dt != null)
			{
				if (dt.Rows.Count > 0)
				{
				    model.ID=SqlLib.GetInt(dt.Rows[0]["ID"]);
				    model.CountDate=SqlLib.GetDateTime(dt.Rows[0]["CountDate"]);
				    model.CityName=SqlLib.GetString(dt.Rows[0]["CityName"]);
				    // Population and the other figures below are read as strings, matching the
				    // VarChar parameters the writes send.
				    model.Population=SqlLib.GetString(dt.Rows[0]["Population"]);
				    model.GDP=SqlLib.GetString(dt.Rows[0]["GDP"]);
				    model.GDPAvg=SqlLib.GetString(dt.Rows[0]["GDPAvg"]);
				    model.TertiaryStructure=SqlLib.GetString(dt.Rows[0]["TertiaryStructure"]);
				    model.Revenue=SqlLib.GetString(dt.Rows[0]["Revenue"]);
				    model.LocalRevenue=SqlLib.GetString(dt.Rows[0]["LocalRevenue"]);
				    model.TotalImpExp=SqlLib.GetString(dt.Rows[0]["TotalImpExp"]);
				    model.ForeignCapital=SqlLib.GetString(dt.Rows[0]["ForeignCapital"]);
				    model.AssetInvestment=SqlLib.GetString(dt.Rows[0]["AssetInvestment"]);
				    model.SalesOfConsumer=SqlLib.GetString(dt.Rows[0]["SalesOfConsumer"]);
				    model.DisposableIncome=SqlLib.GetString(dt.Rows[0]["DisposableIncome"]);
				    model.CreateDate=SqlLib.GetDateTime(dt.Rows[0]["CreateDate"]);
				}
			}
			return model;
		}
		/// <summary>
		/// 增加一条数据
		/// </summary>
		public static int Add(CityDataBaseInfo Info)
		{
			// Stays 0 when the insert returns no row, so 0 means no identity came back.
			int count = 0;
			SqlLib sqllib = new SqlLib();

			StringBuilder strSql=new StringBuilder();
			strSql.Append("INSERT INTO "+tableName+"(");
			strSql.Append("[CityName],[Population],[GDP],[GDPAvg],[TertiaryStructure],[Revenue],[LocalRevenue],[TotalImpExp],[ForeignCapital],[AssetInvestment],[SalesOfConsumer],[DisposableIncome],[CountDate],[CreateDate]");
			strSql.Append(")VALUES(");
			strSql.Append("@CityName,@Population,@GDP,@GDPAvg,@TertiaryStructure,@Revenue,@LocalRevenue,@TotalImpExp,@ForeignCapital,@AssetInvestment,@SalesOfConsumer,@DisposableIncome,@CountDate,@CreateDate");
			strSql.Append(")\r\n");
			// The insert and this SELECT run as one batch, so the returned table's single row
			// carries the new identity in the column newsid.
			strSql.Append("select @@IDENTITY as newsid");
            ArrayList pars = new ArrayList();
			// The list order differs from the column order in the SQL; each value is tied to its
			// placeholder by the parameter name.
			pars.Add(sqllib.CreateParameter("@CountDate", SqlDbType.DateTime,Info.CountDate));
			pars.Add(sqllib.CreateParameter("@CityName", SqlDbType.VarChar,Info.CityName));
			pars.Add(sqllib.CreateParameter("@Population", SqlDbType.VarChar,Info.Population));
			pars.Add(sqllib.CreateParameter("@GDP", SqlDbType.VarChar,Info.GDP));
			pars.Add(sqllib.CreateParameter("@GDPAvg", SqlDbType.VarChar,Info.GDPAvg));
			pars.Add(sqllib.CreateParameter("@TertiaryStructure", SqlDbType.VarChar,Info.TertiaryStructure));
			pars.Add(sqllib.CreateParameter("@Revenue", SqlDbType.VarChar,Info.Revenue));
			pars.Add(sqllib.CreateParameter("@LocalRevenue", SqlDbType.VarChar,Info.LocalRevenue));
			pars.Add(sqllib.CreateParameter("@TotalImpExp", SqlDbType.VarChar,Info.TotalImpExp));
			pars.Add(sqllib.CreateParameter("@ForeignCapital", SqlDbType.VarChar,Info.ForeignCapital));
			pars.Add(sqllib.CreateParameter("@AssetInvestment", SqlDbType.VarChar,Info.AssetInvestment));
			pars.Add(sqllib.CreateParameter("@SalesOfConsumer", SqlDbType.VarChar,Info.SalesOfConsumer));
			pars.Add(sqllib.CreateParameter("@DisposableIncome", SqlDbType.VarChar,Info.DisposableIncome));
			pars.Add(sqllib.CreateParameter("@CreateDate", SqlDbType.DateTime,Info.CreateDate));

			System.Data.DataTable dt = sqllib.DoExecuteSqlString(strSql.ToString(), pars);
			if (dt != null)
			{
				if (dt.Rows.Count > 0)
				{
					// Only a returned row clears the cache, so an insert that yields no identity
					// leaves the cache as it was.
					RemoveAllCache();
					count = SqlLib.GetInt(dt.Rows[0]["newsid"]);
				}
			}
			return count;
		}
		/// <summary>
		/// 批量增加数据
		/// </summary>
		/// <param name="list"></param>
		/// <returns></returns>
		public static int AddList(List<CityDataBaseInfo> list)
		{
			int count = 0;
			SqlLib sqllib = new SqlLib();
			// sqls and parss are parallel lists: entry i of each holds the statement and
			// parameters for list[i], and DoTransaction receives both together.
			List<string> sqls = new List<string>();
			List<ArrayList> parss = new List<ArrayList>();
			for (int i = 0; i < list.Count; i++)
			{

				CityDataBaseInfo Info = (CityDataBaseInfo)list[i];
				StringBuilder strSql = new StringBuilder();
				// Each item gets its own full INSERT plus identity select, the same text Add
				// builds.
				strSql.Append("INSERT INTO " + tableName + "(");
				strSql.Append("[CityName],[Population],[GDP],[GDPAvg],[TertiaryStructure],[Revenue],[LocalRevenue],[TotalImpExp],[ForeignCapital],[AssetInvestment],[SalesOfConsumer],[DisposableIncome],[CountDate],[CreateDate]");
				strSql.Append(")VALUES(");
				strSql.Append("@CityName,@Population,@GDP,@GDPAvg,@TertiaryStructure,@Revenue,@LocalRevenue,@TotalImpExp,@ForeignCapital,@AssetInvestment,@SalesOfConsumer,@DisposableIncome,@CountDate,@CreateDate");
				strSql.Append(")\r\n");
				strSql.Append("select @@IDENTITY as newsid");
                ArrayList pars = new ArrayList();
				pars.Add(sqllib.CreateParameter("@CountDate", SqlDbType.DateTime,Info.CountDate));
			pars.Add(sqllib.CreateParameter("@CityName", SqlDbType.VarChar,Info.CityName));
			pars.Add(sqllib.CreateParameter("@Population", SqlDbType.VarChar,Info.Population));
			pars.Add(sqllib.CreateParameter("@GDP", SqlDbType.VarChar,Info.GDP));
			pars.Add(sqllib.CreateParameter("@GDPAvg", SqlDbType.VarChar,Info.GDPAvg));
			pars.Add(sqllib.CreateParameter("@TertiaryStructure", SqlDbType.VarChar,Info.TertiaryStructure));
			pars.Add(sqllib.CreateParameter("@Revenue", SqlDbType.VarChar,Info.Revenue));
			pars.Add(sqllib.CreateParameter("@LocalRevenue", SqlDbType.VarChar,Info.LocalRevenue));
			pars.Add(sqllib.CreateParameter("@TotalImpExp", SqlDbType.VarChar,Info.TotalImpExp));
			pars.Add(sqllib.CreateParameter("@ForeignCapital", SqlDbType.VarChar,Info.ForeignCapital));
			pars.Add(sqllib.CreateParameter("@AssetInvestment", SqlDbType.VarChar,Info.AssetInvestment));
			pars.Add(sqllib.CreateParameter("@SalesOfConsumer", SqlDbType.VarChar,Info.SalesOfConsumer));
			pars.Add(sqllib.CreateParameter("@DisposableIncome", SqlDbType.VarChar,Info.DisposableIncome));
			pars.Add(sqllib.CreateParameter("@CreateDate", SqlDbType.DateTime,Info.CreateDate));
                sqls.Add(strSql.ToString());
                parss.Add(pars);
			}
            // The count comes straight from DoTransaction; the new IDs picked by each identity
            // select are not collected here.
            count = sqllib.DoTransaction(sqls, parss);
			// Runs whatever count came back, so the cache is cleared even when the batch added
			// nothing.
			RemoveAllCache();
			return count;
		}
		/// <summary>
		/// 修改数据
		/// </summary>
		/// <param name="Info"></param>
		/// <returns></returns>
		public static int Update(CityDataBaseInfo Info)
		{
			// Replaced by the row count that DoExecuteSqlStringNonQuery returns for the UPDATE.
			int count = 0;
			SqlLib sqllib = new SqlLib();

			StringBuilder strSql=new StringBuilder();
			strSql.Append("UPDATE "+tableName+" SET ");
			strSql.Append(" [CityName] = @CityName,[Population] = @Population,[GDP] = @GDP,[GDPAvg] = @GDPAvg,[TertiaryStructure] = @TertiaryStructure,[Revenue] = @Revenue,[LocalRevenue] = @LocalRevenue,[TotalImpExp] = @TotalImpExp,[ForeignCapital] = @ForeignCapital,[AssetInvestment] = @AssetInvestment,[SalesOfConsumer] = @SalesOfConsumer,[DisposableIncome] = @DisposableIncome,[CountDate] = @CountDate,[CreateDate] = @CreateDate");
			// Every column except ID is overwritten, so a caller must fill all fields of Info, not
			// just the changed ones.
			strSql.Append(" WHERE ID=@ID");
            ArrayList pars = new ArrayList();
			pars.Add(sqllib.CreateParameter("@CountDate", SqlDbType.DateTime,Info.CountDate));
			pars.Add(sqllib.CreateParameter("@CityName", SqlDbType.VarChar,Info.CityName));
			pars.Add(sqllib.CreateParameter("@Population", SqlDbType.VarChar,Info.Population));
			pars.Add(sqllib.CreateParameter("@GDP", SqlDbType.VarChar,Info.GDP));
			pars.Add(sqllib.CreateParameter("@GDPAvg", SqlDbType.VarChar,Info.GDPAvg));
			pars.Add(sqllib.CreateParameter("@TertiaryStructure", SqlDbType.VarChar,Info.TertiaryStructure));
			pars.Add(sqllib.CreateParameter("@Revenue", SqlDbType.VarChar,Info.Revenue));
			pars.Add(sqllib.CreateParameter("@LocalRevenue", SqlDbType.VarChar,Info.LocalRevenue));
			pars.Add(sqllib.CreateParameter("@TotalImpExp", SqlDbType.VarChar,Info.TotalImpExp));
			pars.Add(sqllib.CreateParameter("@ForeignCapital", SqlDbType.VarChar,Info.ForeignCapital));
			pars.Add(sqllib.CreateParameter("@AssetInvestment", SqlDbType.VarChar,Info.AssetInvestment));
			pars.Add(sqllib.CreateParameter("@SalesOfConsumer", SqlDbType.VarChar,Info.SalesOfConsumer));
			pars.Add(sqllib.CreateParameter("@DisposableIncome", SqlDbType.VarChar,Info.DisposableIncome));
			pars.Add(sqllib.CreateParameter("@CreateDate", SqlDbType.DateTime,Info.CreateDate));
			// Selects the row to change; if no row has this ID the UPDATE touches nothing.
			pars.Add(sqllib.CreateParameter("@ID", SqlDbType.Int,Info.ID));
            count = sqllib.DoExecuteSqlStringNonQuery(strSql.ToString(),pars);
			// Clears everything, including the GetInfo entry for this ID and every cached page of
			// lists.
			RemoveAllCache() ;
			return count;
		}
        /// <summary>
        /// 根据ID获取数据
        /// </summary>
		public static CityDataBaseInfo GetInfo(int id)
		{
            // For id 5 the key is "CityDataBaseInfo@5", stored under the table's parent key.
            string key = "CityDataBaseInfo@" + id.ToString();
            if (GetCache(key)!=null)
            {
                return (CityDataBaseInfo)GetCache(key);
            }

			ArrayList pars = new ArrayList();
		    SqlLib sqllib = new SqlLib(); 
			pars.Add(sqllib.CreateParameter("@id", SqlDbType.Int,id));
			string sqlString = "select * from "+tableName+" where id=@id ";
			// A missing id still gives a default model, and that model is cached under this key
			// just like a real row.
			CityDataBaseInfo model=RearderBind(sqllib.DoExecuteSqlString(sqlString, pars));
			
			SetCache(key, model);
			return model;
		}
        /// <summary>
        /// 永久删除
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static int DeleteForever(int id)
        { 
		        // id is an int, so the text joined into the SQL can only be digits and an optional
		        // minus sign.
		        string sqlString = "delete " + tableName + " where id="+id;
		        SqlLib sqllib = new SqlLib();
                // The cache is cleared before the DELETE runs.
                RemoveAllCache();
		        return sqllib.DoExecuteSqlStringNonQuery(sqlString);
        }

        /// <summary>
        /// 永久删除
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public static int DeleteForever(string ids)
        {
            // Rebuilds the list from pieces that parse as int. For " 3, x,7,," the pieces " 3" and
            // "7" parse and safeIds becomes "3,7"; "x" and empty pieces are dropped.
            StringBuilder safeIds = new StringBuilder();
            foreach (string part in (ids ?? "").Split(','))
            {
                int value;
                if (int.TryParse(part.Trim(), out value))
                {
                    if (safeIds.Length > 0) safeIds.Append(",");
                    safeIds.Append(value);
                }
            }
            // With no valid ID, nothing is deleted and the cache is left alone.
            if (safeIds.Length == 0) return 0;

            string sqlString = "delete " + tableName + " where id in(" + safeIds.ToString() + ")";
		    SqlLib sqllib = new SqlLib();
            RemoveAllCache();
            return sqllib.DoExecuteSqlStringNonQuery(sqlString);
        }
        /// <summary>
        /// 获取列表
        /// </summary>
		public static DataTable GetList(int pagesize,int pageindex,DateTime startDate,DateTime endDate,bool isBetween,string ordercolumn,OrderType ordertype)
		{
            ChangePage home = new ChangePage();
            home.SetPageSize = pagesize;
            home.SetPageIndex = pageindex;
            home.IsCacheData = true;
            // Every argument goes into the key, so each page, range and sort gets its own entry.
            // For example pagesize 10, pageindex 1, isBetween true and ordercolumn "cityname" give
            // the table name, "$10$1$", both dates as yyyy-MM-dd HH:mm:ss, then "$True$cityname$"
            // and the sort type.
            home.SetCacheKey = tableName + "$" + pagesize + "$" + pageindex + "$" + startDate.ToString("yyyy-MM-dd HH:mm:ss") + "$" + endDate.ToString("yyyy-MM-dd HH:mm:ss") + "$" + isBetween.ToString() + "$" + ordercolumn + "$" + ordertype.ToString();

            SqlLib sqllib = new SqlLib();
            StringBuilder where = new StringBuilder();
			ArrayList pars = new ArrayList();
			// With isBetween false, startDate and endDate only change the cache key and filter
			// nothing.
			if(isBetween)
			{
				where.Append(" and CountDate>=@startDate and CountDate<=@endDate");
			    pars.Add(sqllib.CreateParameter("@startDate", SqlDbType.DateTime,startDate));
			    pars.Add(sqllib.CreateParameter("@endDate", SqlDbType.DateTime,endDate));
			}

            string ordernames = "CountDate";
	        // ordercolumn is lowercased and matched against known names; its own text never
	        // reaches the SQL, only one of the column names below. "CityName" becomes "cityname"
	        // and sorts by CityName, while "Population" falls to the default CountDate.
	        ordercolumn = ordercolumn.ToLower();
	        switch (ordercolumn)
			{
	            case "counttime":
	            case "countdate":
	                ordernames = "[CountDate]";
	                break;
                case "cityname":
                    ordernames = "CityName";
                    break;
                default:
	                ordernames = "CountDate";
	                break;
	        }
            // id desc comes after the chosen column, so rows that tie on it keep a fixed order.
            DataTable dt= home.GetDataTable(tableName, "*", "id", where.ToString(), " order by " + ordernames + " " + ordertype.ToString()+", id desc", pars);
            return dt;

		}
        /// <summary>
        /// 获取每个城市最后一个id
        /// </summary>
        /// <returns></returns>
        public static List<int> GetLastIds()
        {
            // Shares the table's parent key, so any write clears this list too.
            string key = tableName + "@GetLastIds";
            if (GetCache(key)!=null)
            {
                return (List<int>)GetCache(key);
            }
            List<int> ids = new List<int>();
            SqlLib sqllib = new SqlLib();
            // One row per distinct CityName with its largest ID. Rows with IDs 1 and 4 for one
            // city and 2 and 3 for another give 4 and 3; with no ORDER BY the order of the list is
            // not fixed.
            string sqlString = "select max(ID) as ID from "+tableName+" group by CityName";
            System.Data.DataTable dt = sqllib.DoExecuteSqlString(sqlString);
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                ids.Add(SqlLib.GetInt(dt.Rows[i]["ID"]));
            }
            SetCache(key, ids);
            return ids;
        }


        /// <summary>
        /// The newest row per city, optionally cut down by a comma-separated city list and a
        /// CountDate range, in pages by descending id.
        /// </summary>
        public static DataTable GetLastList(int pagesize, int pageindex,string citys, DateTime startDate, DateTime endDate, bool isBetween)
        {
            ChangePage home = new ChangePage();
            home.SetPageSize = pagesize;
            home.SetPageIndex = pageindex;
            home.IsCacheData = true;
            // The "GetLastList" prefix keeps these entries apart from GetList's keys, which start
            // with the bare table name.
            home.SetCacheKey = "GetLastList"+ tableName + "$" + pagesize + "$" + pageindex + "$" + citys  + "$" + startDate.ToString("yyyy-MM-dd HH:mm:ss") + "$" + endDate.ToString("yyyy-MM-dd HH:mm:ss") + "$" + isBetween.ToString();

            SqlLib sqllib = new SqlLib();
            StringBuilder where = new StringBuilder();
			ArrayList pars = new ArrayList();
            StringBuilder ids=new StringBuilder();
            List<int> lastIds = GetLastIds();
            // An empty table returns an empty DataTable before paging, and also keeps the "id
            // in()" clause below from being built empty.
            if (lastIds.Count < 1) return new DataTable();
            for(int i=0;i<lastIds.Count;i++)
            {
                if(i>0) ids.Append(",");
                ids.Append(lastIds[i].ToString());
            }
            // A null citys is not equal to "", so it enters this branch and is sent as "" through
            // the ?? below.
            if(citys!="")
            {
                where.Append(" and exists(select 1 from f_splitstr(@citys,',') where [f1]=" + tableName + ".CityName)");
                pars.Add(sqllib.CreateParameter("@citys", SqlDbType.VarChar, citys ?? ""));
            }
			if(isBetween)
			{
				where.Append(" and CountDate>=@startDate and CountDate<=@endDate");
			    pars.Add(sqllib.CreateParameter("@startDate", SqlDbType.DateTime,startDate));
			    pars.Add(sqllib.CreateParameter("@endDate", SqlDbType.DateTime,endDate));
			}
            where.Append(" and id in("+ids+")");
            DataTable dt = home.GetDataTable(tableName, "*", "id", where.ToString(), " order by id desc", pars);
            return dt;

		}

        /// <summary>
        /// 获取每年的最后的列表
        /// </summary>
        /// <param name="pagesize"></param>
        /// <param name="pageindex"></param>
        /// <param name="citys">城市，英文逗号分隔</param>
        /// <param name="dateString">取年份的逗号分隔例如：2014,2015</param>
        /// <returns></returns>
        public static DataTable GetLastList(int pagesize, int pageindex, string citys, string dateString)
        {
            ChangePage home = new ChangePage();
            home.SetPageSize = pagesize;
            home.SetPageIndex = pageindex;
            home.IsCacheData = true;
            // The "GetLastList222" prefix keeps these entries apart from the date-range overload's
            // keys.
            home.SetCacheKey = "GetLastList222"+ tableName + "$" + pagesize + "$" + pageindex + "$" + citys + "$" + dateString;

            SqlLib sqllib = new SqlLib();
            StringBuilder where = new StringBuilder();
			ArrayList pars = new ArrayList();
            StringBuilder ids=new StringBuilder();
            List<int> lastIds = GetLastIds();
            // Same early exit as the other overload: no rows means an empty DataTable and no "id
            // in()" clause.
            if (lastIds.Count < 1) return new DataTable();
            for(int i=0;i<lastIds.Count;i++)
            {
                if(i>0) ids.Append(",");
                ids.Append(lastIds[i].ToString());
            }
            if(citys!="")
            {
                where.Append(" and exists(select 1 from f_splitstr(@citys,',') where [f1]=" + tableName + ".CityName)");
                pars.Add(sqllib.CreateParameter("@citys", SqlDbType.VarChar, citys ?? ""));
            }
            // The years are matched as text against the CountDate year converted to varchar. For
            // "2014,2015" only rows counted in those years stay, and only if that row is also its
            // city's newest ID.
            if (dateString!="")
            {
                where.Append(" and exists(select 1 from f_splitstr(@dateString,',') where [f1]=convert(varchar,DATEPART(year, " + tableName + ".CountDate))  )");
                pars.Add(sqllib.CreateParameter("@dateString", SqlDbType.VarChar, dateString ?? ""));
            }
            else
            {
                where.Append(" and 2<1");
            }
            
            where.Append(" and id in("+ids+")");
            DataTable dt = home.GetDataTable(tableName, "*", "id", where.ToString(), " order by id desc", pars);
            return dt;

		}
        /// <summary>
        /// 获取城市名
        /// </summary>
        /// <returns></returns>
        public static List<string> GetCityNames()
        {
            // Shares the table's parent key, so writes clear it.
            string key = tableName + "@GetCityNames";
            if (GetCache(key)!=null)
            {
                return (List<string>)GetCache(key);
            }
            List<string> ids = new List<string>();
            SqlLib sqllib = new SqlLib();
            // Reads from the view ProjectExpand_View_GetCityNames, not from the base table.
            string sqlString = "select CityName from ProjectExpand_View_GetCityNames";
            System.Data.DataTable dt = sqllib.DoExecuteSqlString(sqlString);
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                ids.Add(SqlLib.GetString(dt.Rows[i]["CityName"]));
            }
            // The list is cached as loaded, and later calls get the same instance back from the
            // cache.
            SetCache(key, ids);
            return ids;
        }




	}
		
}
