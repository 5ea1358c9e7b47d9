/*
 * Looks up parameter types and their option values: GetParamTypeInfo reads one System_ParamType
 * row, GetParamValues returns every System_ParamValue row of a type, and GetParamValuesName turns
 * a comma-separated list of values into the matching display names. Each result is cached under a
 * key built from its arguments and grouped under the System_ParamValue table name. No method here
 * writes to the tables.
 */
using System.Data;
using System.Collections;
using System.Data.SqlClient;
using System.Text;
using Zalbevo.Model;

namespace Zalbevo.SqlServer
{
    /// <summary>
    /// 参数值
    /// </summary>
	public class ParamValueDB
	{
        private static string tableName = "System_ParamValue";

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
            Common.DoCache.SetCache(tableName, key, val, 60);
        }
        public static object GetCache(string key)
        {
            return Common.DoCache.GetCache(tableName, key);
        }
        #endregion

        /// <summary>
        /// An unmatched ParamTypeID still returns and caches a new ParamTypeInfo holding its
        /// default field values.
        /// </summary>
        public static ParamTypeInfo GetParamTypeInfo(long ParamTypeID)
        {
            string key = "GetParamTypeInfoById@" + ParamTypeID;
            if (GetCache(key) != null)
            {
                return (ParamTypeInfo)GetCache(key);
            }
            ArrayList parameters = new ArrayList();
            SqlLib DB = new SqlLib();
            ParamTypeInfo Info = new ParamTypeInfo();
            parameters.Add(DB.CreateParameter("@ParamTypeID", SqlDbType.BigInt, ParamTypeID));
            // Reads from System_ParamType, while the cache key stays grouped under the
            // System_ParamValue table name.
            string sql = "select top 1 * from [System_ParamType] where ParamTypeID=@ParamTypeID";
            DataTable dt = DB.DoExecuteSqlString(sql, parameters);
            if (dt.Rows.Count > 0)
            {
                Info.ID = SqlLib.GetInt(dt.Rows[0]["ID"]);
                Info.ParamTypeID = SqlLib.GetInt(dt.Rows[0]["ParamTypeID"]);
                Info.ParamInModel = SqlLib.GetString(dt.Rows[0]["ParamInModel"]);
                Info.ParamTypeFlag = SqlLib.GetString(dt.Rows[0]["ParamTypeFlag"]);
                Info.ParamTypeName = SqlLib.GetString(dt.Rows[0]["ParamTypeName"]);
                Info.ModifyFlag = SqlLib.GetString(dt.Rows[0]["ModifyFlag"]);
                Info.Flag = SqlLib.GetString(dt.Rows[0]["Flag"]);
            } 
            SetCache(key, Info);
            return Info;
        }
        /// <summary>
        /// 根据ID获取名称
        /// </summary>
        public static string GetParamValuesName(long ParamTypeID,string ParamValues)
        {
            // Only an empty string short-cuts to ""; a null value goes on to the query with ""
            // bound as the parameter.
            if (ParamValues == "") return "";
            string key = "GetParamValuesName@" + ParamTypeID + "@" + ParamValues;
            if (GetCache(key) != null)
            {
                return GetCache(key).ToString();
            }
            ArrayList para = new ArrayList();
            SqlLib DB = new SqlLib();
            para.Add(DB.CreateParameter("@ParamTypeID", SqlDbType.BigInt, ParamTypeID));
            para.Add(DB.CreateParameter("@ParamValues", SqlDbType.VarChar, ParamValues ?? ""));
            // Keeps the rows of this type whose ParamValue equals any item f_splitstr returns in
            // column f1 for the comma-separated list; each matching row appears once even if its
            // value is listed twice.
            string sql = "select * from " + tableName + " as t where ParamTypeID=@ParamTypeID and exists(select 1 from f_splitstr(@ParamValues,',') where [f1]=t.ParamValue)";
            DataTable dt = DB.DoExecuteSqlString(sql, para);

            StringBuilder s = new StringBuilder();
            // Names are joined with commas in the order the query returns rows, not the order of
            // the input; for input "3,7" with both values matched the result is two names joined
            // by one comma, and with no match it is "".
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                if (i > 0) s.Append(",");
                s.Append(SqlLib.GetString(dt.Rows[i]["ParamValueName"]));
            }
            // An empty result is cached too, and since "" is not null it is served from the cache
            // on later calls.
            SetCache(key, s.ToString());
            return s.ToString();
        }
        /// <summary>
        /// 根据类型获取选项
        /// </summary>
        public static DataTable GetParamValues(long ParamTypeID)
        {
            string key = "GetParamValues@" + ParamTypeID;
            if (GetCache(key) != null)
            {
                return (DataTable)GetCache(key); 
            }
            ArrayList parameters = new ArrayList();
            SqlLib DB = new SqlLib();
            parameters.Add(DB.CreateParameter("@ParamTypeID", SqlDbType.BigInt, ParamTypeID));
            string sql = "select * from " + tableName + " where ParamTypeID=@ParamTypeID";
            DataTable dt = DB.DoExecuteSqlString(sql, parameters);
            SetCache(key, dt);
            return dt;
        }
    }
}
