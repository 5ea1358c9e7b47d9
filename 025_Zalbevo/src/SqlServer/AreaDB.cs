/*
 * Reads single rows of the System_Area table, by area code or by area name, and keeps each result
 * in a cache group named after the table. Both lookups first check the cache under a key specific
 * to the method. On a miss they run a parameterized top-1 query, copy the row into an AreaInfo and
 * store that object for later calls. RemoveAllCache clears the whole group, and RemoveCache clears
 * one entry.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections;
using Zalbevo.Common;

namespace Zalbevo.SqlServer 
{
	/// <summary>
	///Zalbevo.SqlServer.AreaDB 读数据库中地区表数据
	/// </summary>
	public class AreaDB
	{
		/// <summary>
		/// Serves both as the queried table name and as the parent key of every cache entry this
		/// class writes, which is what lets RemoveAllCache drop all of them together.
		/// </summary>
		private static string tableName = "System_Area";//表名

        /// <summary>
        /// 清除所有关联缓存
        /// </summary>
        public static void RemoveAllCache()
        {
            DoCache.RemoveCacheByParentKey(tableName);
        }

		public static void RemoveCache(string key)
		{
			DoCache.RemoveCache(tableName,key);
		}

		public static void SetCache(string key,object val)
		{
			DoCache.SetCache(tableName,key,val,60);
		}

		public static object GetCache(string key)
		{
			return DoCache.GetCache(tableName,key);
		}

		#region 根据地区编码取地区数据
		/// <summary>
		/// 根据地区编码取地区数据
		/// </summary>
		/// <param name="AreaCode">地区编码</param>
		/// <returns>AreaInfo</returns>
		public static AreaInfo GetAreaInfo(string AreaCode)
		{
			// The prefix keeps code lookups apart from name lookups in the shared cache group; for
			// code "1101" the key is GetAreaInfoById@1101.
			string strCacheKey="GetAreaInfoById@"+AreaCode;
			if(GetCache(strCacheKey)!=null)
			{
				return (AreaInfo)GetCache(strCacheKey);
			}

			ArrayList al=new ArrayList();
			SqlLib sqllib=new SqlLib();
			AreaInfo info=new AreaInfo();
			al.Add(sqllib.CreateParameter("@AreaCode",SqlDbType.VarChar,AreaCode));
			string sql="select top 1 * from ["+tableName+"] where AreaCode=@AreaCode";
			DataTable tbl=sqllib.DoExecuteSqlString(sql,al);
			if(tbl.Rows.Count>0)
			{
				//数据处理
				info.ID=SqlLib.GetInt(tbl.Rows[0]["ID"]);
				info.AreaCode=SqlLib.GetString(tbl.Rows[0]["AreaCode"]);
				info.AreaName=SqlLib.GetString(tbl.Rows[0]["AreaName"]);
				info.ParentAreaCode=SqlLib.GetString(tbl.Rows[0]["ParentAreaCode"]);
				info.LatLng=SqlLib.GetString(tbl.Rows[0]["LatLng"]);
			}
			// A name that is not found or is blank becomes a full-width space, and the object is
			// cached either way, so a missing code also skips the database for as long as the
			// entry lives.
			if(info.AreaName.Equals(""))info.AreaName="　";
			SetCache(strCacheKey,info);
			return info;
		}
		#endregion 根据地区编码取地区数据

		#region 根据地区名取地区数据
		/// <summary>
		/// 根据地区名取地区数据
		/// </summary>
		/// <param name="AreaName">地区名</param>
		/// <returns>AreaInfo</returns>
		public static AreaInfo GetAreaInfoByAreaName(string AreaName)
		{
			string strCacheKey="GetAreaInfoByAreaName@"+AreaName;
			if(GetCache(strCacheKey)!=null)
			{
				return (AreaInfo)GetCache(strCacheKey);
			}

			ArrayList al=new ArrayList();
			SqlLib sqllib=new SqlLib();
			AreaInfo info=new AreaInfo();
			al.Add(sqllib.CreateParameter("@AreaName",SqlDbType.VarChar,AreaName));
			string sql="select top 1 * from ["+tableName+"] where AreaName=@AreaName";
			DataTable tbl=sqllib.DoExecuteSqlString(sql,al);
			if(tbl.Rows.Count>0)
			{
				//数据处理
				info.ID=SqlLib.GetInt(tbl.Rows[0]["ID"]);
				info.AreaCode=SqlLib.GetString(tbl.Rows[0]["AreaCode"]);
				info.AreaName=SqlLib.GetString(tbl.Rows[0]["AreaName"]);
				info.ParentAreaCode=SqlLib.GetString(tbl.Rows[0]["ParentAreaCode"]);
				info.LatLng=SqlLib.GetString(tbl.Rows[0]["LatLng"]);
			}
			// Unlike the code lookup, a blank name here becomes two hyphens.
			if(info.AreaName.Equals(""))info.AreaName="--";
			SetCache(strCacheKey,info);
			return info;
		}
		#endregion 根据地区名取地区数据
	}
}
