/*
 * Reads and writes rows of the ProjectExpand_CPIExponent table, with a per-table cache in front of
 * single-row reads. Each cache entry is stored under the table name as its parent key, so
 * RemoveAllCache can drop them as a group, and the insert, update and delete methods call it.
 * GetInfo maps the first result row onto a CPIExponentInfo through RearderBind and caches the
 * entity under an id-based key. GetList builds a date filter and a whitelisted order column, then
 * hands them to ChangePage, which is told to cache its pages under a key built from every
 * argument.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using COSystemLib.Base;

namespace Zalbevo.SqlServer
{
	/// <summary>
	/// 项目拓展_指数数据数据访问接口.
	/// </summary>
	/// -----------------------------------------
	/// 文件：CPIExponentDB.cs
	/// 版本：1.4.0.0
	/// 描述：
	///     注意：不要手写代码，仅供系统自动生成.
	///			生成器主版本：1.1.0.0
	///			生成器次版本：1.1.0.143
	/// -----------------------------------------
	public class CPIExponentDB
	{
		/// <summary>
		/// Both the SQL text and the parent key of each cache entry come from this name, so
		/// changing it moves the queries and the cache group together.
		/// </summary>
		private static string tableName = "ProjectExpand_CPIExponent";

		#region 缓存处理函数
		/// <summary>
		/// 批量移除当前缓存
		/// </summary>
		public static void RemoveAllCache()
		{
			// Drops every entry stored under the table's parent key, so an entity cached by
			// GetInfo is not reused after a write that reaches this call.
			Zalbevo.Common.DoCache.RemoveCacheByParentKey(tableName);
		}

		/// <summary>
		/// 按照缓存编号移除当前缓存
		/// </summary>
		/// <param name="key">键值</param>
		public static void RemoveCache(string key)
		{
            Zalbevo.Common.DoCache.RemoveCache(tableName, key);
		}

		/// <summary>
		/// 设置当前缓存
		/// </summary>
		/// <param name="key">键值</param>
		/// <param name="val">对象值</param>
		public static void SetCache(string key, object val)
		{
            // Entries go under the table name as parent key, which is what lets RemoveAllCache
            // clear them as a group; the 60 is passed to DoCache unchanged.
            Zalbevo.Common.DoCache.SetCache(tableName, key, val, 60);
		}

		/// <summary>
		/// 按照缓存编号获取缓存
		/// </summary>
		/// <param name="key">键值</param>
		/// <returns>返回对象</returns>
		public static object GetCache(string key)
		{
			return Zalbevo.Common.DoCache.GetCache(tableName, key);
		}
		#endregion

		#region 插入、读取并赋予实体、更新、删除等数据库基础函数
		/// <summary>
		/// 绑定数据
		/// </summary>
		/// <param name="dt">数据源</param>
		/// <returns>绑定后的实体对象</returns>
		private static Zalbevo.Model.CPIExponentInfo RearderBind(DataTable dt)
		{
			// A new entity is always returned. When the table is null or has no rows, none of its
			// fields are assigned here, so callers get an unfilled entity rather than null.
			Zalbevo.Model.CPIExponentInfo Info = new Zalbevo.Model.CPIExponentInfo();
			// Only row 0 is read; any further rows in the table are ignored.
			if(dt != null && dt.Rows.Count > 0)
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
		/// 新增一个项目拓展_指数数据实体
		/// </summary>
		/// <param name="Info">项目拓展_指数数据实体</param>
		/// <returns>新增记录的编号</returns>
		public static int Add(Zalbevo.Model.CPIExponentInfo Info)
		{
			int newid = 0;
			string sql = "";

			SqlLib objSql = new SqlLib();
			StringBuilder strSql=new StringBuilder();
			// ID is left out of the column list, so the database assigns it. The INSERT and a
			// SELECT of @@IDENTITY run as one batch, so the single returned row carries the new ID
			// in the newsid column.
			strSql.Append("INSERT INTO " + tableName + "(");
			strSql.Append("[CountTime],[Season],[Accumulative],[ThisMonth],[CreateUserID],[CreateDate],[UpdateUserID],[UpdateDate]");
			strSql.Append(")VALUES(");
			strSql.Append("@CountTime,@Season,@Accumulative,@ThisMonth,@CreateUserID,@CreateDate,@UpdateUserID,@UpdateDate");
			strSql.Append(")\r\n");
			strSql.Append("select @@IDENTITY as newsid");

			sql = strSql.ToString();

			ArrayList arrParas =new ArrayList();
			// Parameter names must match the placeholders above one for one; the values are taken
			// straight from Info.
			arrParas.Add(objSql.CreateParameter("@CountTime",SqlDbType.DateTime,Info.CountTime));
			arrParas.Add(objSql.CreateParameter("@Season",SqlDbType.Int,Info.Season));
			arrParas.Add(objSql.CreateParameter("@Accumulative",SqlDbType.Decimal,Info.Accumulative));
			arrParas.Add(objSql.CreateParameter("@ThisMonth",SqlDbType.Decimal,Info.ThisMonth));
			arrParas.Add(objSql.CreateParameter("@CreateUserID",SqlDbType.Int,Info.CreateUserID));
			arrParas.Add(objSql.CreateParameter("@CreateDate",SqlDbType.DateTime,Info.CreateDate));
			arrParas.Add(objSql.CreateParameter("@UpdateUserID",SqlDbType.Int,Info.UpdateUserID));
			arrParas.Add(objSql.CreateParameter("@UpdateDate",SqlDbType.DateTime,Info.UpdateDate));
			

			DataTable dt = objSql.DoExecuteSqlString(sql, arrParas);
			// When no row comes back, newid stays 0 and the cache is left as it is, so 0 is the
			// value callers must test for.
			if (dt != null && dt.Rows.Count > 0)
			{
                RemoveAllCache();
				newid = SqlLib.GetInt(dt.Rows[0]["newsid"]);
			}

			return newid;
		}

		/// <summary>
		/// 批量新增项目拓展_指数数据实体
		/// </summary>
		/// <param name="list">项目拓展_指数数据实体集合</param>
		/// <returns>新增记录的条数</returns>
		public static int AddList(List<Model.CPIExponentInfo> list)
		{
			int num = 0;
			string sql = "";

			SqlLib objSql = new SqlLib();
			List<string> listSql = new List<string>();
			List<ArrayList> listPara = new List<ArrayList>();

			// Each entity gets its own copy of the same INSERT text and its own parameter list,
			// stored at the same index in listSql and listPara so the two lists pair up inside
			// DoTransaction.
			for (int i = 0; i < list.Count; i++ )
			{
				Model.CPIExponentInfo Info = list[i];
				StringBuilder strSql=new StringBuilder();
				strSql.Append("INSERT INTO " + tableName + "(");
				strSql.Append("[CountTime],[Season],[Accumulative],[ThisMonth],[CreateUserID],[CreateDate],[UpdateUserID],[UpdateDate]");
				strSql.Append(")VALUES(");
				strSql.Append("@CountTime,@Season,@Accumulative,@ThisMonth,@CreateUserID,@CreateDate,@UpdateUserID,@UpdateDate");
				strSql.Append(")\r\n");
				strSql.Append("select @@IDENTITY as newsid");
	
				sql = strSql.ToString();

				ArrayList arrParas =new ArrayList();
				arrParas.Add(objSql.CreateParameter("@CountTime",SqlDbType.DateTime,Info.CountTime));
				arrParas.Add(objSql.CreateParameter("@Season",SqlDbType.Int,Info.Season));
				arrParas.Add(objSql.CreateParameter("@Accumulative",SqlDbType.Decimal,Info.Accumulative));
				arrParas.Add(objSql.CreateParameter("@ThisMonth",SqlDbType.Decimal,Info.ThisMonth));
				arrParas.Add(objSql.CreateParameter("@CreateUserID",SqlDbType.Int,Info.CreateUserID));
				arrParas.Add(objSql.CreateParameter("@CreateDate",SqlDbType.DateTime,Info.CreateDate));
				arrParas.Add(objSql.CreateParameter("@UpdateUserID",SqlDbType.Int,Info.UpdateUserID));
				arrParas.Add(objSql.CreateParameter("@UpdateDate",SqlDbType.DateTime,Info.UpdateDate));

				listSql.Add(sql);
				listPara.Add(arrParas);
			}

			// All statements go to DoTransaction in one call, and its return value is passed back
			// as the count; the cache is cleared afterwards whatever that count is.
			num = objSql.DoTransaction(listSql, listPara);
			RemoveAllCache();

			return num;
		}

		/// <summary>
		/// 更新一个项目拓展_指数数据实体
		/// </summary>
		/// <param name="Info">项目拓展_指数数据实体</param>
		/// <returns>受影响的行数</returns>
		public static int Update(Zalbevo.Model.CPIExponentInfo Info)
		{
			int resnum=0;
			string sql="";

			SqlLib objSql=new SqlLib();
			StringBuilder strSql=new StringBuilder();
			// CreateUserID and CreateDate are not in the SET list, so an update keeps the creation
			// fields written by Add, and only Info.ID selects the row.
			strSql.Append("UPDATE " + tableName + " SET ");
			strSql.Append(" [CountTime] = @CountTime,[Season] = @Season,[Accumulative] = @Accumulative,[ThisMonth] = @ThisMonth,[UpdateUserID] = @UpdateUserID,[UpdateDate] = @UpdateDate" );
			strSql.Append(" WHERE ID=@ID" );
			sql = strSql.ToString();

			ArrayList arrParas =new ArrayList();
			arrParas.Add(objSql.CreateParameter("@CountTime",SqlDbType.DateTime,Info.CountTime));
			arrParas.Add(objSql.CreateParameter("@Season",SqlDbType.Int,Info.Season));
			arrParas.Add(objSql.CreateParameter("@Accumulative",SqlDbType.Decimal,Info.Accumulative));
			arrParas.Add(objSql.CreateParameter("@ThisMonth",SqlDbType.Decimal,Info.ThisMonth));
			arrParas.Add(objSql.CreateParameter("@UpdateUserID",SqlDbType.Int,Info.UpdateUserID));
			arrParas.Add(objSql.CreateParameter("@UpdateDate",SqlDbType.DateTime,Info.UpdateDate));
			arrParas.Add(objSql.CreateParameter("@ID",SqlDbType.Int,Info.ID));
			

			// The cache is cleared after the statement whatever resnum is; a resnum of 0 means no
			// row had that ID.
			resnum = objSql.DoExecuteSqlStringNonQuery(sql,arrParas);
            RemoveAllCache();

			return resnum;
		}

		/// <summary>
		/// 按照编号获取一个实体
		/// </summary>
		/// <param name="id">编号</param>
		/// <returns>返回对象</returns>
		public static Zalbevo.Model.CPIExponentInfo GetInfo(int id)
		{
			// Key example: id 15 gives CPIExponentInfo@15, stored in the table's cache group.
			string objKey = "CPIExponentInfo@" + id;

			if(GetCache(objKey) != null)
			{
				return (Zalbevo.Model.CPIExponentInfo)GetCache(objKey);
			}

			ArrayList arrParams = new System.Collections.ArrayList();
			
			SqlLib objSql = new SqlLib();
			arrParams.Add(objSql.CreateParameter("@id",SqlDbType.Int,id));

			string sql = "select * from " + tableName + " where id=@id ";
			// An id with no row still yields the unfilled entity from RearderBind, and that entity
			// is cached too, so repeated lookups of a missing id are served from the cache until a
			// write clears it.
			Model.CPIExponentInfo info = RearderBind(objSql.DoExecuteSqlString(sql,arrParams));
			SetCache(objKey,info);
			
			return info;
		}


		/// <summary>
		/// 删除一个项目拓展_指数数据实体(永久删除)
		/// </summary>
		/// <param name="id">编号</param>
		/// <returns>受影响的行数</returns>
		public static int DeleteForever(int id)
		{
			// id is an int, so the concatenated text can only hold digits and a sign.
			string sql = "delete " + tableName + " where id=" + id;

            SqlLib objSql = new SqlLib();
            // The cache is cleared before the delete runs, not after it.
            RemoveAllCache();

			return objSql.DoExecuteSqlStringNonQuery(sql);
		}

		/// <summary>
		/// 批量删除项目拓展_指数数据实体(永久删除)
		/// </summary>
		/// <param name="ids">要删除的实体编号，用逗号分割</param>
		/// <returns>受影响的行数</returns>
		public static int DeleteForever(string ids)
		{
			List<string> safeIds = new List<string>();
			// A null ids is treated as empty. Each comma-separated part is trimmed, kept only if
			// it parses as an int, and written back from the parsed value. Example: " 3, x,07"
			// yields 3 and 7, so the statement ends with in(3,7).
			foreach (string part in (ids ?? "").Split(','))
			{
				int value;
				if (int.TryParse(part.Trim(), out value))
					safeIds.Add(value.ToString());
			}

			// When no part parses, nothing runs and 0 is returned.
			if (safeIds.Count == 0) return 0;
			string sql = "delete " + tableName + " where id in(" + string.Join(",", safeIds.ToArray()) + ")";

            SqlLib objSql = new SqlLib();
            RemoveAllCache();

			return objSql.DoExecuteSqlStringNonQuery(sql);
		}
		#endregion

		#region 列表函数
		/// <summary>
		/// 查找项目拓展_指数数据列表
		/// </summary>
		/// <param name="pagesize">每页记录数，小于0表示返回所有记录</param>
		/// <param name="pageindex">当前页，仅当pagesize大于0的时候有效</param>
        /// <param name="startDate">开始日期</param>
        /// <param name="endDate">结束日期</param>
        /// <param name="isBetween">时间类型</param>
        /// <param name="ordercolumn">排序字段</param>
        /// <param name="ordertype">排序规则</param>
		/// <returns>项目CPI列表</returns>
        public static DataTable GetList(int pagesize, int pageindex, DateTime startDate, DateTime endDate, Boolean isBetween, string ordercolumn, Zalbevo.Model.OrderType ordertype)
		{
			ChangePage chgPage = new ChangePage();
			chgPage.SetPageSize = pagesize;
			chgPage.SetPageIndex = pageindex;
			
			chgPage.IsCacheData = true;
            // Each argument is part of the key, so every combination of page, date range, filter
            // flag and ordering is cached on its own. The key uses ordercolumn before it is
            // lowercased, so "ThisMonth" and "thismonth" give different keys for the same query.
            chgPage.SetCacheKey = tableName + "$" + pagesize + "$" + pageindex + "$" + startDate.ToString("yyyy-MM-dd HH:mm:ss") + "$" + endDate.ToString("yyyy-MM-dd HH:mm:ss") + "$" + isBetween.ToString() + "$" + ordercolumn + "$" + ordertype.ToString();
			
            string where = "";

			SqlLib objSql = new SqlLib();

			StringBuilder sb = new StringBuilder();
			ArrayList arrParams = new ArrayList();

            // The date filter is added only when isBetween is true, and then both bounds are
            // inclusive; otherwise startDate and endDate only affect the cache key.
            if (isBetween)
            {
                sb.Append(" and CountTime>=@startDate and CountTime<=@endDate");
                arrParams.Add(objSql.CreateParameter("@startDate", SqlDbType.DateTime, startDate));
                arrParams.Add(objSql.CreateParameter("@endDate", SqlDbType.DateTime, endDate));
            }

            where = "CountTime";
            // A null ordercolumn throws here. The name is lowercased and mapped to a fixed column,
            // so only CountTime, Accumulative or ThisMonth can reach the ORDER BY; anything else,
            // for example "Season", falls back to CountTime.
            ordercolumn = ordercolumn.ToLower();
            switch (ordercolumn)
            {
                case "counttime":
                    where = "[CountTime]";
                    break;
                case "accumulative":
                    where = "Accumulative";
                    break;
                case "thismonth":
                    where = "ThisMonth";
                    break;
                default:
                    where = "CountTime";
                    break;
            }


            // The enum name of ordertype is placed directly after the column. id asc is added as a
            // second sort key so rows with equal values keep a fixed order across pages.
            DataTable dt = chgPage.GetDataTable(tableName, "*", "id", sb.ToString(), " order by " + where + " " + ordertype.ToString() + ", id asc", arrParams);
            return dt;
		}

		#endregion
	}
}
