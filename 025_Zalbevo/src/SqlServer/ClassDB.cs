/*
 * Reads and writes the ProjectExpand_Class table, whose rows form a tree through ParentID and an
 * AncestorID path text. Inserts and updates go through the stored procedures
 * ProjectExpand_Class_Add and ProjectExpand_Class_Update, while reads and deletes build SQL text
 * for SqlLib. Lookups by id, by code and of all descendants first check DoCache under the
 * tableName group; every write method clears that group. Delete only sets the status to the DELETE
 * name, and DeleteForever removes rows. IsExists and the descendant query depend on RearderBind
 * and the AncestorID values that the stored procedures save.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Data.SqlClient;
using System.Data;
using Zalbevo.Model;
using Zalbevo.Common;
namespace Zalbevo.SqlServer
{
    /// <summary>
    /// 栏目-DB系列类
    /// </summary>
    public class ClassDB
    {
        /// <summary>
        /// Used both as the table name in SQL text and as the parent key of this class's cache
        /// group.
        /// </summary>
        static string tableName = "ProjectExpand_Class";

        /// <summary>
        /// 移除所有缓存
        /// </summary>
        public static void RemoveAllCache()
        {
            // Clears every cached lookup of this table, both single entities and cached
            // DataTables.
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
            // Entries are stored with 60 as the lifetime argument of DoCache.
            DoCache.SetCache(tableName, key, val, 60);
        }
        /// <summary>
        /// 获取缓存
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static object GetCache(string key)
        {
            // A null result means a miss, and callers then query the database.
            return DoCache.GetCache(tableName, key);
        }

        /// <summary>
        /// 只保留编号列表中的整数
        /// </summary>
        /// <param name="ids">逗号分隔的编号</param>
        /// <returns></returns>
        private static string SafeIdList(string ids)
        {
            // Keeps only pieces that int.TryParse accepts, rebuilt from the parsed numbers; for
            // example "4, 9,z" becomes "4,9", and null or empty input becomes an empty string.
            List<string> safe = new List<string>();
            if (!string.IsNullOrEmpty(ids))
            {
                foreach (string s in ids.Split(','))
                {
                    int n;
                    if (int.TryParse(s.Trim(), out n)) safe.Add(n.ToString());
                }
            }
            return string.Join(",", safe.ToArray());
        }

        /// <summary>
        /// 读取与表对应实体
        /// </summary>
        /// <param name="dt">DataTable</param>
        /// <returns></returns>
        private static ClassInfo RearderBind(DataTable dt)
        {
            // With no rows, the object keeps its constructor defaults; IsExists relies on its
            // ClassID then not being above 0.
            ClassInfo info = new ClassInfo();
            if (dt != null && dt.Rows.Count > 0)
            {
                info.ClassID = SqlLib.GetInt(dt.Rows[0]["ClassID"]); ;
                info.ClassName = SqlLib.GetString(dt.Rows[0]["ClassName"]); ;
                info.ClassCode = SqlLib.GetString(dt.Rows[0]["ClassCode"]); ;
                info.ParentID = SqlLib.GetInt(dt.Rows[0]["ParentID"]); ;
                info.LayerID = SqlLib.GetInt(dt.Rows[0]["LayerID"]); ;
                info.OrderID = SqlLib.GetInt(dt.Rows[0]["OrderID"]); ;
                // AncestorID holds the path text that GetAllChildsByParentID searches for.
                info.AncestorID = SqlLib.GetString(dt.Rows[0]["AncestorID"]);
                info.AncestorName = SqlLib.GetString(dt.Rows[0]["AncestorName"]);
                info.Remark = SqlLib.GetString(dt.Rows[0]["Remark"]); ;
                // Status is stored as the enum name text and converted back here.
                info.Status = ClassInfo.StringToStatusType(dt.Rows[0]["Status"]); ;
                info.CreateUserID = SqlLib.GetInt(dt.Rows[0]["CreateUserID"]); ;
                info.CreateDate = SqlLib.GetDateTime(dt.Rows[0]["CreateDate"]); ;
                info.UpdateUserID = SqlLib.GetInt(dt.Rows[0]["UpdateUserID"]); ;
                info.UpdateDate = SqlLib.GetDateTime(dt.Rows[0]["UpdateDate"]); ;
            }
            return info;
        }

        /// <summary>
        /// 增加栏目
        /// </summary>
        /// <param name="Info">栏目实体</param>
        /// <returns></returns>
        public static int Add(ClassInfo Info)
        {
            // Stays 0 unless the procedure returns at least one row.
            int result = 0;
            SqlLib sqlLib = new SqlLib();
            ArrayList pmslist = new ArrayList();
            pmslist.Add(sqlLib.CreateParameter("@ClassCode", SqlDbType.VarChar, Info.ClassCode));
            pmslist.Add(sqlLib.CreateParameter("@ClassName", SqlDbType.VarChar, Info.ClassName));
            pmslist.Add(sqlLib.CreateParameter("@ParentID", SqlDbType.Int, Info.ParentID));
            pmslist.Add(sqlLib.CreateParameter("@LayerID", SqlDbType.Int, Info.LayerID));
            pmslist.Add(sqlLib.CreateParameter("@OrderID", SqlDbType.Int, Info.OrderID));
            pmslist.Add(sqlLib.CreateParameter("@AncestorID", SqlDbType.VarChar, Info.AncestorID));
            pmslist.Add(sqlLib.CreateParameter("@AncestorName", SqlDbType.VarChar, Info.AncestorName));
            pmslist.Add(sqlLib.CreateParameter("@Remark", SqlDbType.VarChar, Info.Remark));
            pmslist.Add(sqlLib.CreateParameter("@Status", SqlDbType.VarChar, Info.Status.ToString()));
            pmslist.Add(sqlLib.CreateParameter("@CreateUserID", SqlDbType.Int, Info.CreateUserID));
            pmslist.Add(sqlLib.CreateParameter("@CreateDate", SqlDbType.DateTime, Info.CreateDate));
            pmslist.Add(sqlLib.CreateParameter("@UpdateUserID", SqlDbType.Int, Info.UpdateUserID));
            pmslist.Add(sqlLib.CreateParameter("@UpdateDate", SqlDbType.DateTime, Info.UpdateDate));
            // The procedure must return a result set with a newsid column holding the new key.
            DataTable dt = sqlLib.DoExecuteProcedure("ProjectExpand_Class_Add", pmslist);
            if (dt != null && dt.Rows.Count > 0)
            {
                RemoveAllCache();
                result = SqlLib.GetInt(dt.Rows[0]["newsid"]);
            }
            return result;
        }
        /// <summary>
        /// 更新栏目信息
        /// </summary>
        /// <param name="Info">栏目实体</param>
        /// <returns></returns>
        public static int Update(ClassInfo Info)
        {
            int result = 0;
            SqlLib sqlLib = new SqlLib();
            ArrayList pmslist = new ArrayList();
            pmslist.Add(sqlLib.CreateParameter("@ClassCode", SqlDbType.VarChar, Info.ClassCode));
            pmslist.Add(sqlLib.CreateParameter("@ClassName", SqlDbType.VarChar, Info.ClassName));
            pmslist.Add(sqlLib.CreateParameter("@ParentID", SqlDbType.Int, Info.ParentID));
            pmslist.Add(sqlLib.CreateParameter("@LayerID", SqlDbType.Int, Info.LayerID));
            pmslist.Add(sqlLib.CreateParameter("@OrderID", SqlDbType.Int, Info.OrderID));
            pmslist.Add(sqlLib.CreateParameter("@AncestorID", SqlDbType.VarChar, Info.AncestorID));
            pmslist.Add(sqlLib.CreateParameter("@AncestorName", SqlDbType.VarChar, Info.AncestorName));
            pmslist.Add(sqlLib.CreateParameter("@Remark", SqlDbType.VarChar, Info.Remark));
            pmslist.Add(sqlLib.CreateParameter("@Status", SqlDbType.VarChar, Info.Status.ToString()));
            pmslist.Add(sqlLib.CreateParameter("@CreateUserID", SqlDbType.Int, Info.CreateUserID));
            pmslist.Add(sqlLib.CreateParameter("@CreateDate", SqlDbType.DateTime, Info.CreateDate));
            pmslist.Add(sqlLib.CreateParameter("@UpdateUserID", SqlDbType.Int, Info.UpdateUserID));
            pmslist.Add(sqlLib.CreateParameter("@UpdateDate", SqlDbType.DateTime, Info.UpdateDate));
            pmslist.Add(sqlLib.CreateParameter("@ClassID", SqlDbType.Int, Info.ClassID));
            // @ClassID picks the row to update; the procedure's return value is passed through and
            // the cache is cleared regardless.
            result = sqlLib.DoExecuteNonQuery("ProjectExpand_Class_Update", pmslist);
            RemoveAllCache();
            return result;
        }

        /// <summary>
        /// 根据ClassId获取栏目信息
        /// </summary>
        /// <param name="classid"></param>
        /// <returns></returns>
        public static ClassInfo GetInfo(int classid)
        {
            // Keyed by numeric id, separately from the by-code key, so one class can be cached
            // twice under two keys.
            string key = "ClassGetInfoById@" + classid;
            if (GetCache(key) != null) { return (ClassInfo)GetCache(key); }
            ArrayList list = new ArrayList();
            SqlLib sqlLib = new SqlLib();

            list.Add(sqlLib.CreateParameter("@classid", SqlDbType.Int, classid));
            string strSql = "select * from " + tableName + " where classid=@classid";
            // A class that is not found is cached as an empty entity until a write clears the
            // group.
            ClassInfo Info = RearderBind(sqlLib.DoExecuteSqlString(strSql, list));
            SetCache(key, Info);
            return Info;
        }

        /// <summary>
        /// 根据栏目代码获取栏目Model
        /// </summary>
        /// <param name="classcode"></param>
        /// <returns></returns>
        public static ClassInfo GetInfo(string classcode)
        {
            // The code is appended verbatim, so a null code gives the key "ClassGetInfoByCode@".
            string key = "ClassGetInfoByCode@" + classcode;
            if (GetCache(key) != null) { return (ClassInfo)GetCache(key); }
            ArrayList list = new ArrayList();
            SqlLib sqlLib = new SqlLib();

            list.Add(sqlLib.CreateParameter("@classcode", SqlDbType.VarChar, classcode));
            string strSql = "select * from " + tableName + " where classcode=@classcode";
            ClassInfo Info = RearderBind(sqlLib.DoExecuteSqlString(strSql, list));
            SetCache(key, Info);
            return Info;
        }

        /// <summary>
        /// 根据上级ID和状态读取栏目列表
        /// </summary>
        /// <param name="parentid">上级栏目ID</param>
        /// <param name="_status">状态</param>
        /// <returns></returns>
        public static DataTable GetListByParentID(int parentid, StatusType _status)
        {
            // Each call queries the database; the resulting table is then stored under this key.
            string key = "ClassGetListByParentid@" + parentid + "@" + _status.ToString();
            SqlLib sqlLib = new SqlLib();
            ArrayList list = new ArrayList();
            list.Add(sqlLib.CreateParameter("@parentid", SqlDbType.Int, parentid));
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select * from " + tableName + " where parentid=@parentid");
            // StatusType.NULL means no status filter, so rows of every status, deleted ones
            // included, are returned.
            if (_status != StatusType.NULL)
            {
                strSql.Append(" and status=@status");
                list.Add(sqlLib.CreateParameter("@status", SqlDbType.VarChar, _status.ToString()));
            }
            // Siblings sort by OrderID, and equal OrderIDs put the higher classid first.
            strSql.Append(" order by OrderID asc, classid desc");
            DataTable dt = sqlLib.DoExecuteSqlString(strSql.ToString(), list);
            SetCache(key, dt);
            return dt;
        }

        /// <summary>
        /// 根据上级ID读取栏目列表
        /// </summary>
        /// <param name="parentid">上级栏目ID</param>
        /// <returns></returns>
        public static DataTable GetListByParentID(int parentid)
        {
            // Defaults to NORMAL, so soft-deleted classes are left out.
            return GetListByParentID(parentid, StatusType.NORMAL);
        }

        /// <summary>
        /// 根据上级ID和状态读取所有子栏目列表
        /// </summary>
        /// <param name="parentid">上级栏目ID</param>
        /// <param name="_status">状态</param>
        /// <returns></returns>
        public static DataTable GetAllChildsByParentID(int parentid, StatusType _status)
        {
            string key = "ClassGetAllChildsByParentid@" + parentid + "@" + _status.ToString();
            if (GetCache(key) != null) { return (DataTable)GetCache(key); }
            SqlLib sqlLib = new SqlLib();
            ArrayList list = new ArrayList();
            list.Add(sqlLib.CreateParameter("@parentid", SqlDbType.Int, parentid));
            StringBuilder strSql = new StringBuilder();
            strSql.Append("declare @classpath varchar(380)\r\n");//获取栏目路径
            // Loads the parent's AncestorID path; if no row has that classid, @classpath is NULL.
            strSql.Append("set @classpath=(select top 1 AncestorID from " + tableName + " where classid=@parentid)\r\n");
            // A row matches when its AncestorID contains the parent's path text anywhere, which
            // includes the parent row itself; with a NULL path CHARINDEX yields NULL and no row
            // matches.
            strSql.Append("select * from " + tableName + " where charindex(@classpath,AncestorID)>0");
            if (_status != StatusType.NULL)
            {
                strSql.Append(" and status=@status");
                list.Add(sqlLib.CreateParameter("@status", SqlDbType.VarChar, _status.ToString()));
            }
            strSql.Append(" order by OrderID asc, classid desc");
            DataTable dt = sqlLib.DoExecuteSqlString(strSql.ToString(), list);
            SetCache(key, dt);
            return dt;
        }

        /// <summary>
        /// 根据上级ID读取子栏目列表
        /// </summary>
        /// <param name="parentid">上级栏目ID</param>
        /// <returns></returns>
        public static DataTable GetAllChildsByParentID(int parentid)
        {
            // Defaults to NORMAL, so soft-deleted descendants are excluded.
            return GetAllChildsByParentID(parentid, StatusType.NORMAL);
        }

        /// <summary>
        /// 判断是否存在此栏目代码
        /// </summary>
        /// <param name="code">栏目代码</param>
        /// <returns></returns>
        public static bool IsExists(string code)
        {
            // Goes through the cached GetInfo, so a class added through other code can show as
            // missing until the cache entry expires or is cleared.
            ClassInfo Info = ClassDB.GetInfo(code);
            // A missing code gives the empty entity from RearderBind, whose ClassID is not above
            // 0.
            if (Info.ClassID > 0) return true; else return false;
        }

        /// <summary>
        /// 判断是否存在此栏目Id
        /// </summary>
        /// <param name="classid">栏目Id</param>
        /// <returns></returns>
        public static bool IsExists(int classid)
        {
            ClassInfo Info = ClassDB.GetInfo(classid);
            if (Info.ClassID > 0) return true; else return false;
        }

        /// <summary>
        /// 根据栏目的上级目录读取最大排序号
        /// </summary>
        /// <param name="parentid">上级目录</param>
        /// <returns></returns>
        public static int GetMaxOrderID(int parentid)
        {
            SqlLib sqlLib = new SqlLib();
            // parentid is an int, so the concatenation holds only digits and a sign; only the
            // first of the two rows is read, which is the highest orderid.
            string strSql = "select top 2 orderid from " + tableName + " where parentid=" + parentid + " order by orderid desc";
            DataTable dt = sqlLib.DoExecuteSqlString(strSql);
            int orderid = 0;
            // A parent with no children yields 0.
            if (dt.Rows.Count > 0)
                orderid = SqlLib.GetInt(dt.Rows[0]["orderid"]);
            return orderid;
        }

        /// <summary>
        /// 批量删除至已删除
        /// </summary>
        /// <param name="idlist">栏目ID列表</param>
        /// <returns></returns>
        public static int Delete(string idlist)
        {
            if (SafeIdList(idlist).Length == 0) return 0;
            // Soft delete: the rows stay but their status becomes the DELETE name, which the
            // default NORMAL filters then exclude.
            string strSql = "update [" + tableName + "] set [status]='" + StatusType.DELETE + "' where classid in(" + SafeIdList(idlist) + ")";
            SqlLib sqlLib = new SqlLib();
            RemoveAllCache();
            return sqlLib.DoExecuteSqlStringNonQuery(strSql);
        }

        /// <summary>
        /// 设置栏目状态为已删除
        /// </summary>
        /// <param name="classid">栏目ID</param>
        /// <returns></returns>
        public static int Delete(int classid)
        {
            // Same soft delete for a single id; an id with no row changes nothing.
            string strSql = "update " + tableName + " set [status]='" + StatusType.DELETE + "' where classid=" + classid;
            SqlLib sqlLib = new SqlLib();
            RemoveAllCache();
            return sqlLib.DoExecuteSqlStringNonQuery(strSql);
        }

        /// <summary>
        /// 批量物理删除
        /// </summary>
        /// <param name="idlist">栏目ID列表</param>
        /// <returns></returns>
        public static int DeleteForever(string idlist)
        {
            if (SafeIdList(idlist).Length == 0) return 0;
            // Removes the rows themselves, for example "3,x,8" deletes classids 3 and 8; child
            // rows are not touched by this statement.
            string strSql = "delete " + tableName + " where classid in(" + SafeIdList(idlist) + ")";
            SqlLib sqlLib = new SqlLib();
            RemoveAllCache();
            return sqlLib.DoExecuteSqlStringNonQuery(strSql);
        }

        /// <summary>
        /// 物理删除
        /// </summary>
        /// <param name="classid">栏目ID</param>
        /// <returns></returns>
        public static int DeleteForever(int classid)
        {
            // Deletes one row by its int id, after the cache has been cleared.
            string strSql = "delete " + tableName + " where classid=" + classid;
            SqlLib sqlLib = new SqlLib();
            RemoveAllCache();
            return sqlLib.DoExecuteSqlStringNonQuery(strSql);
        }
    }
}
