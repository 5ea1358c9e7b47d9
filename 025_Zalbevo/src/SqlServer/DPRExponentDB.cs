/*
 * Data access for the ProjectExpand_DPRExponent table: maps a row to DPRExponentInfo, inserts one
 * record or a batch, updates by ID, deletes by one or many IDs, reads a single record through a
 * cache, and returns filtered, sorted pages. Every method is static and creates its own SqlLib per
 * call, so no connection state is shared between calls. The only shared state is the cache grouped
 * under the table name. Each write clears that whole group, so GetInfo does not serve a row that
 * has since changed.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Collections;
using Zalbevo.Model;
using Zalbevo.Common;

namespace Zalbevo.SqlServer
{
	public class DPRExponentDB
	{
		/// <summary>
		/// Used both as the SQL table name and as the parent key for every cache entry, so renaming
		/// it changes both at once.
		/// </summary>
		static string tableName = "ProjectExpand_DPRExponent";

		#region 缓存
			/// <summary>
			/// 清除所有缓存
			/// </summary>
			public static void RemoveAllCache()
			{
				// Drops every entry stored under the table's parent key, including each entry that
				// SetCache wrote for GetInfo.
				DoCache.RemoveCacheByParentKey(tableName);
			}
			public static void RemoveCache(string key)
			{
				DoCache.RemoveCache(tableName, key);
			}
			public static void SetCache(string key, object val)
			{
				// Every entry is stored with the same lifetime argument of 60.
				DoCache.SetCache(tableName, key, val, 60);
			}
			public static object GetCache(string key)
			{
				return DoCache.GetCache(tableName, key);
			}
		#endregion

		#region 对象与数据对应
			/// <summary>
			/// 获取一个对象
			/// </summary>
			private static DPRExponentInfo RearderBind(DataTable dt)
			{
				// The caller always gets an object, never null; an empty or null table yields an
				// instance with its fields left unset.
				DPRExponentInfo Info=new DPRExponentInfo();
				if (dt != null && dt.Rows.Count > 0)
				{
					// Only the first row is read; any further rows in the table are ignored.
					Info.ID = SqlLib.GetInt(dt.Rows[0]["ID"]);
                    Info.CountTime = SqlLib.GetDateTime(dt.Rows[0]["CountTime"]);
					Info.Season = SqlLib.GetInt(dt.Rows[0]["Season"]);
					Info.BeforeAdjustment = SqlLib.GetDecimal(dt.Rows[0]["BeforeAdjustment"]);
					Info.AfterAdjustment = SqlLib.GetDecimal(dt.Rows[0]["AfterAdjustment"]);
					Info.Margin = SqlLib.GetDecimal(dt.Rows[0]["Margin"]);
					Info.BeforeAdjustment2 = SqlLib.GetDecimal(dt.Rows[0]["BeforeAdjustment2"]);
					Info.AfterAdjustment2 = SqlLib.GetDecimal(dt.Rows[0]["AfterAdjustment2"]);
					Info.Margin2 = SqlLib.GetDecimal(dt.Rows[0]["Margin2"]);
					Info.CreateUserID = SqlLib.GetInt(dt.Rows[0]["CreateUserID"]);
                    Info.CreateDate = SqlLib.GetDateTime(dt.Rows[0]["CreateDate"]);
					Info.UpdateUserID = SqlLib.GetInt(dt.Rows[0]["UpdateUserID"]);
                    Info.UpdateDate = SqlLib.GetDateTime(dt.Rows[0]["UpdateDate"]);
				}
				return Info;
			}
		#endregion

		#region Insert
			/// <summary>
			/// 添加
			/// </summary>
			public static int Add(DPRExponentInfo Info)
			{
				// Stays 0 when the insert returns no row, so 0 means no new ID was obtained.
				int Result = 0;
				SqlLib sqlLib = new SqlLib();
				StringBuilder strSql = new StringBuilder();
				strSql.Append("INSERT INTO " + tableName + "(");
					strSql.Append("[CountTime],[Season],[BeforeAdjustment],[AfterAdjustment],[Margin],[BeforeAdjustment2],[AfterAdjustment2],[Margin2],[CreateUserID],[CreateDate],[UpdateUserID],[UpdateDate]");
				strSql.Append(")VALUES(");
					strSql.Append("@CountTime,@Season,@BeforeAdjustment,@AfterAdjustment,@Margin,@BeforeAdjustment2,@AfterAdjustment2,@Margin2,@CreateUserID,@CreateDate,@UpdateUserID,@UpdateDate");
				strSql.Append(")\r\n");
				// The second statement returns the identity just generated in a column named
				// newsid, which the code reads below.
				strSql.Append("select @@IDENTITY as newsid");
				ArrayList parameterList = new ArrayList();
				// Each name here must match a placeholder in the VALUES list above, and the
				// SqlDbType must fit the column.
				parameterList.Add(sqlLib.CreateParameter("@CountTime", SqlDbType.DateTime, Info.CountTime));
				parameterList.Add(sqlLib.CreateParameter("@Season", SqlDbType.Int, Info.Season));
				parameterList.Add(sqlLib.CreateParameter("@BeforeAdjustment", SqlDbType.Decimal, Info.BeforeAdjustment));
				parameterList.Add(sqlLib.CreateParameter("@AfterAdjustment", SqlDbType.Decimal, Info.AfterAdjustment));
				parameterList.Add(sqlLib.CreateParameter("@Margin", SqlDbType.Decimal, Info.Margin));
				parameterList.Add(sqlLib.CreateParameter("@BeforeAdjustment2", SqlDbType.Decimal, Info.BeforeAdjustment2));
				parameterList.Add(sqlLib.CreateParameter("@AfterAdjustment2", SqlDbType.Decimal, Info.AfterAdjustment2));
				parameterList.Add(sqlLib.CreateParameter("@Margin2", SqlDbType.Decimal, Info.Margin2));
				parameterList.Add(sqlLib.CreateParameter("@CreateUserID", SqlDbType.Int, Info.CreateUserID));
				parameterList.Add(sqlLib.CreateParameter("@CreateDate", SqlDbType.DateTime, Info.CreateDate));
				parameterList.Add(sqlLib.CreateParameter("@UpdateUserID", SqlDbType.Int, Info.UpdateUserID));
				parameterList.Add(sqlLib.CreateParameter("@UpdateDate", SqlDbType.DateTime, Info.UpdateDate));
				DataTable dt = sqlLib.DoExecuteSqlString(strSql.ToString(), parameterList);
				if (dt != null && dt.Rows.Count > 0)
				{
					// The cache is cleared only when a row came back, right before the new ID is
					// read.
					RemoveAllCache();
					Result = SqlLib.GetInt(dt.Rows[0]["newsid"]);
				}

				return Result;
			}
            /// <summary>
            /// 添加List
            /// </summary>
            public static int AddList(List<DPRExponentInfo> list)
            {
                // Holds whatever DoTransaction returns; the newsid selects in each statement are
                // not read back here.
                int Result = 0;
                SqlLib sqlLib = new SqlLib();

                List<string> listSql = new List<string>();
                List<ArrayList> listParameterList = new List<ArrayList>();
                // Builds one INSERT per item and keeps its parameter list at the same index,
                // because DoTransaction takes the two lists in parallel. An empty input list sends
                // two empty lists.
                for (int i = 0; i < list.Count; i++)
                {
                    DPRExponentInfo Info = list[i];
                    StringBuilder strSql = new StringBuilder();
                    strSql.Append("INSERT INTO " + tableName + "(");
                    strSql.Append("[CountTime],[Season],[BeforeAdjustment],[AfterAdjustment],[Margin],[BeforeAdjustment2],[AfterAdjustment2],[Margin2],[CreateUserID],[CreateDate],[UpdateUserID],[UpdateDate]");
                    strSql.Append(")VALUES(");
                    strSql.Append("@CountTime,@Season,@BeforeAdjustment,@AfterAdjustment,@Margin,@BeforeAdjustment2,@AfterAdjustment2,@Margin2,@CreateUserID,@CreateDate,@UpdateUserID,@UpdateDate");
                    strSql.Append(")\r\n");
                    strSql.Append("select @@IDENTITY as newsid");
                    // A fresh parameter list is needed per statement, since every statement reuses
                    // the same placeholder names.
                    ArrayList parameterList = new ArrayList();
                    parameterList.Add(sqlLib.CreateParameter("@CountTime", SqlDbType.DateTime, Info.CountTime));
                    parameterList.Add(sqlLib.CreateParameter("@Season", SqlDbType.Int, Info.Season));
                    parameterList.Add(sqlLib.CreateParameter("@BeforeAdjustment", SqlDbType.Decimal, Info.BeforeAdjustment));
                    parameterList.Add(sqlLib.CreateParameter("@AfterAdjustment", SqlDbType.Decimal, Info.AfterAdjustment));
                    parameterList.Add(sqlLib.CreateParameter("@Margin", SqlDbType.Decimal, Info.Margin));
                    parameterList.Add(sqlLib.CreateParameter("@BeforeAdjustment2", SqlDbType.Decimal, Info.BeforeAdjustment2));
                    parameterList.Add(sqlLib.CreateParameter("@AfterAdjustment2", SqlDbType.Decimal, Info.AfterAdjustment2));
                    parameterList.Add(sqlLib.CreateParameter("@Margin2", SqlDbType.Decimal, Info.Margin2));
                    parameterList.Add(sqlLib.CreateParameter("@CreateUserID", SqlDbType.Int, Info.CreateUserID));
                    parameterList.Add(sqlLib.CreateParameter("@CreateDate", SqlDbType.DateTime, Info.CreateDate));
                    parameterList.Add(sqlLib.CreateParameter("@UpdateUserID", SqlDbType.Int, Info.UpdateUserID));
                    parameterList.Add(sqlLib.CreateParameter("@UpdateDate", SqlDbType.DateTime, Info.UpdateDate));

                    listSql.Add(strSql.ToString());
                    listParameterList.Add(parameterList);
                }
                Result = sqlLib.DoTransaction(listSql,listParameterList);
                // Clears the cache whatever the transaction returned.
                RemoveAllCache();
                return Result;
            }            
		#endregion

		#region Update
			/// <summary>
			/// 通过ID修改Info
			/// </summary>
			public static int Update(DPRExponentInfo Info)
			{
				int Result = 0;
				SqlLib sqlLib = new SqlLib();
				StringBuilder strSql = new StringBuilder();
				strSql.Append("UPDATE " + tableName + " SET ");
					// CreateUserID and CreateDate are left out of SET, so an update keeps the
					// values written at insert.
					strSql.Append(" [CountTime] = @CountTime,[Season] = @Season,[BeforeAdjustment] = @BeforeAdjustment,[AfterAdjustment] = @AfterAdjustment,[Margin] = @Margin,[BeforeAdjustment2] = @BeforeAdjustment2,[AfterAdjustment2] = @AfterAdjustment2,[Margin2] = @Margin2,[UpdateUserID] = @UpdateUserID,[UpdateDate] = @UpdateDate");
				strSql.Append(" WHERE ID=@ID");
				ArrayList parameterList = new ArrayList();
				parameterList.Add(sqlLib.CreateParameter("@CountTime", SqlDbType.DateTime, Info.CountTime));
				parameterList.Add(sqlLib.CreateParameter("@Season", SqlDbType.Int, Info.Season));
				parameterList.Add(sqlLib.CreateParameter("@BeforeAdjustment", SqlDbType.Decimal, Info.BeforeAdjustment));
				parameterList.Add(sqlLib.CreateParameter("@AfterAdjustment", SqlDbType.Decimal, Info.AfterAdjustment));
				parameterList.Add(sqlLib.CreateParameter("@Margin", SqlDbType.Decimal, Info.Margin));
				parameterList.Add(sqlLib.CreateParameter("@BeforeAdjustment2", SqlDbType.Decimal, Info.BeforeAdjustment2));
				parameterList.Add(sqlLib.CreateParameter("@AfterAdjustment2", SqlDbType.Decimal, Info.AfterAdjustment2));
				parameterList.Add(sqlLib.CreateParameter("@Margin2", SqlDbType.Decimal, Info.Margin2));
				parameterList.Add(sqlLib.CreateParameter("@UpdateUserID", SqlDbType.Int, Info.UpdateUserID));
				parameterList.Add(sqlLib.CreateParameter("@UpdateDate", SqlDbType.DateTime, Info.UpdateDate));
				// Added last, but it is bound by name to the WHERE clause, so its position in the
				// list does not matter.
				parameterList.Add(sqlLib.CreateParameter("@ID", SqlDbType.Int, Info.ID));
				Result = sqlLib.DoExecuteSqlStringNonQuery(strSql.ToString(), parameterList);
				// Cleared even when no row matched the ID.
				RemoveAllCache();

				return Result;
			}
		#endregion

		#region Select
			/// <summary>
			/// 获取信息
			/// </summary>
			public static DPRExponentInfo GetInfo(int id)
			{
				// For id 5 the key is "DPRExponentInfo@5", stored under the table's parent key.
				string key = "DPRExponentInfo@" + id;
				if (GetCache(key) != null)
				{
					return (DPRExponentInfo)GetCache(key);
				}
				else
				{
					ArrayList parameterList = new ArrayList();
					SqlLib sqlLib = new SqlLib();
					parameterList.Add(sqlLib.CreateParameter("@id", SqlDbType.Int, id));
					string sql = "select * from " + tableName + " where id=@id ";
					// A missing row still produces an empty object, and that object is cached too.
					// Repeated lookups of a missing id therefore hit the cache until the entry
					// expires or a write clears it.
					DPRExponentInfo info = RearderBind(sqlLib.DoExecuteSqlString(sql, parameterList));
					SetCache(key, info);
					return info;
				}
			}

			#region 删除
				/// <summary>
				/// 彻底删除
				/// </summary>
				public static int DeleteForever(int id)
				{
					// id is an int, so the concatenated text can only be an integer literal.
					string sql = "delete " + tableName + " where id=" + id;
					SqlLib sqlLib = new SqlLib();
					// The cache is cleared before the delete runs, whatever the delete returns.
					RemoveAllCache();
					return sqlLib.DoExecuteSqlStringNonQuery(sql);
				}
				/// <summary>
				/// 批量彻底删除
				/// </summary>
				public static int DeleteForever(string ids)
				{
					// Turns a comma list into integers and silently skips entries that fail to
					// parse. For example, "3, x,7" gives 3 and 7, and the statement becomes "where
					// id in(3,7)".
					List<string> idList = new List<string>();
					if (!string.IsNullOrEmpty(ids))
					{
						foreach (string part in ids.Split(','))
						{
							int parsedId;
							if (int.TryParse(part.Trim(), out parsedId))
							{
								// Only the integer's own formatting reaches the SQL text, not the
								// caller's raw string.
								idList.Add(parsedId.ToString());
							}
						}
					}
					// Null, empty or wholly unparseable input returns 0 without touching the
					// database or the cache.
					if (idList.Count == 0)
					{
						return 0;
					}
					string sql = "delete " + tableName + " where id in(" + string.Join(",", idList.ToArray()) + ")";
					SqlLib sqlLib = new SqlLib();
					RemoveAllCache();
					return sqlLib.DoExecuteSqlStringNonQuery(sql);
				}
			#endregion

			#region 获取列表方法
                /// <summary>
                /// Returns one page of rows, optionally limited to a CountTime range and sorted by
                /// a whitelisted column, with paging and caching handled by ChangePage.
                /// </summary>
                public static DataTable GetList(int pagesize, int pageindex, DateTime startDate, DateTime endDate, bool isBetween,string ordercolumn, OrderType ordertype)
				{
					ChangePage changePage = new ChangePage();
					changePage.SetPageSize = pagesize;
					changePage.SetPageIndex = pageindex;
					changePage.IsCacheData = true;
					// The key joins every argument with "$", so each combination of page, range,
					// flag and sort is cached separately. Any new argument must be added here, or
					// different queries would share one entry.
					changePage.SetCacheKey = tableName + "$" + pagesize + "$" + pageindex + "$" +startDate.ToString("yyyy-MM-dd HH:mm:ss")+"$"+endDate.ToString("yyyy-MM-dd HH:mm:ss")+"$"+isBetween+"$"+ordercolumn+"$"+ordertype.ToString();

					SqlLib sqlLib = new SqlLib();
					StringBuilder strSql = new StringBuilder();
					ArrayList parameterList = new ArrayList();
					//条件
					if(isBetween)
					{
                        // Both bounds are inclusive. When isBetween is false, no condition and no
                        // parameters are passed, and the dates matter only for the cache key.
                        strSql.Append(" and CountTime>=@startDate and CountTime<=@endDate");
                        parameterList.Add(sqlLib.CreateParameter("@startDate", SqlDbType.DateTime, startDate));
                        parameterList.Add(sqlLib.CreateParameter("@endDate", SqlDbType.DateTime, endDate));
					}
					//排序
					string orderc = "CountTime";
                    // Lowercasing makes the match case-insensitive; a null ordercolumn throws
                    // here.
                    ordercolumn = ordercolumn.ToLower();
                    // Only these five keys choose a column; every other value falls back to
                    // CountTime. The caller's text therefore never reaches ORDER BY directly.
                    switch (ordercolumn)
					{
                        case "counttime": orderc = "[CountTime]"; break;

                        case "bf1": orderc = "BeforeAdjustment"; break;
						case "af1": orderc = "AfterAdjustment"; break;

                        case "bf2": orderc = "BeforeAdjustment2"; break;
                        case "af2": orderc = "AfterAdjustment2"; break;

                        default: orderc = "CountTime"; break;
					}
					// The enum name becomes the sort direction. Adding "id asc" breaks ties
					// between equal sort values, so rows keep a fixed order across pages.
					return changePage.GetDataTable(tableName, "*", "id", strSql.ToString(), " order by " + orderc + " " + ordertype.ToString()+", id asc", parameterList);
				}
			#endregion
		#endregion
	}
}
