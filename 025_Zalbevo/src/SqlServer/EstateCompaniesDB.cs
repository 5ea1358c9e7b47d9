/*
 * Reads and writes rows of the ProjectExpand_EstateCompanies table through SqlLib, and keeps a
 * DoCache group keyed by the table name in step with those writes. Add, AddList and Update build
 * parameterized INSERT and UPDATE text, then call RemoveAllCache so that records cached by GetInfo
 * are dropped once the data changes; both DeleteForever overloads clear the group too. GetInfo
 * caches single records, and the paged GetList hands its filter, sort and cache key to ChangePage.
 * The second GetList totals sales figures per company name in one grouped query. RearderBind maps
 * the first row of a result to an EstateCompaniesInfo for the single-record reads.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using Zalbevo.Common;
using Zalbevo.Model;

namespace Zalbevo.SqlServer {
    /// <summary>
    /// 数据库操作类-EstateCompanies
    /// </summary>
    public class EstateCompaniesDB {

        // 数据表名称设置
        private static string tableName = "ProjectExpand_EstateCompanies";

        #region v3.50 数据缓存设置

        /// <summary>
        /// 删除所有数据缓存
        /// </summary>
        /// <returns>void</returns>
        public static void RemoveAllCache() {
            // Drops the entries stored under the table-name parent key; every write method in this
            // class calls it after changing rows.
            DoCache.RemoveCacheByParentKey(tableName);
        }

        /// <summary>
        /// 删除某个数据缓存
        /// </summary>
        /// <param name="key">KEY</param>
        /// <returns>void</returns>
        public static void RemoveCache(string key) {
            // Removes one entry from the same group that SetCache and GetCache use, leaving the
            // other entries in place.
            DoCache.RemoveCache(tableName, key);
        }

        /// <summary>
        /// 插入数据缓存
        /// </summary>
        /// <param name="key">KEY</param>
        /// <returns>void</returns>
        public static void SetCache(string key, Object val) {
            // Each entry is stored with tableName as its parent key, which is the key
            // RemoveAllCache clears by, so a single write empties every cached record of this
            // table.
            DoCache.SetCache(tableName, key, val, 60);
        }

        /// <summary>
        /// 获取数据缓存
        /// </summary>
        /// <param name="key">KEY</param>
        /// <returns>缓存对象</returns>
        public static Object GetCache(string key) {
            // GetInfo treats a null result from this lookup as a cache miss and goes to the
            // database.
            return DoCache.GetCache(tableName, key);
        }

        #endregion

        /// <summary>
        /// 绑定数据
        /// </summary>
        /// <param name="dt">数据表</param>
        /// <returns>model</returns>
        private static EstateCompaniesInfo RearderBind(DataTable dt) {
            // When the table is null or has no rows, the fresh model is returned unfilled, so
            // GetInfo and GetLastInfo hand back an object rather than null for a missing record.
            EstateCompaniesInfo model = new EstateCompaniesInfo();
            if (dt != null && dt.Rows.Count > 0) {
                // Only the first row is read and any further rows are ignored; each column name
                // must exist in the result, since the DataRow indexer throws ArgumentException for
                // an unknown column.
                model.ID = SqlLib.GetInt(dt.Rows[0]["ID"]);
                model.CountTime = SqlLib.GetDateTime(dt.Rows[0]["CountTime"]);
                model.CompanyID = SqlLib.GetString(dt.Rows[0]["CompanyID"]);
                model.CompanyName = SqlLib.GetString(dt.Rows[0]["CompanyName"]);
                model.Salesamount = SqlLib.GetDecimal(dt.Rows[0]["Salesamount"]);
                model.Salesaverage = SqlLib.GetDecimal(dt.Rows[0]["Salesaverage"]);
                model.SalesArea = SqlLib.GetDecimal(dt.Rows[0]["SalesArea"]);
                // Status is stored as text and turned back into the enum here, the counterpart of
                // the Status.ToString() that Add and Update write.
                model.Status = ClassInfo.StringToStatusType(dt.Rows[0]["Status"]);
                model.CreateUserID = SqlLib.GetInt(dt.Rows[0]["CreateUserID"]);
                model.CreateDate = SqlLib.GetDateTime(dt.Rows[0]["CreateDate"]);
                model.UpdateUserID = SqlLib.GetInt(dt.Rows[0]["UpdateUserID"]);
                model.UpdateDate = SqlLib.GetDateTime(dt.Rows[0]["UpdateDate"]);
            }
            return model;
        }

        /// <summary>
        /// 添加一条数据
        /// </summary>
        /// <param name="Info">实例化对象</param>
        /// <returns>新增ID</returns>
        public static int Add(EstateCompaniesInfo Info) {
            // Stays 0 when the batch returns no row, so a 0 result means no new ID was read back.
            int NewID = 0;
            SqlLib myData = new SqlLib();
            StringBuilder mySql = new StringBuilder();
            mySql.Append("INSERT INTO " + tableName + "(");
            // ID is not in the column list; the database assigns it, and the trailing select
            // @@IDENTITY in the same batch reads that value back.
            mySql.Append("[CountTime],[CompanyID],[CompanyName],[Salesamount],[Salesaverage],[SalesArea],[Status],[CreateUserID],[CreateDate],[UpdateUserID],[UpdateDate]");
            mySql.Append(")VALUES(");
            mySql.Append("@CountTime,@CompanyID,@CompanyName,@Salesamount,@Salesaverage,@SalesArea,@Status,@CreateUserID,@CreateDate,@UpdateUserID,@UpdateDate");
            mySql.Append(")\r\n");
            // Runs in the same batch as the INSERT, so the table DoExecuteSqlString returns holds
            // one row with the new identity under the column newsid.
            mySql.Append("select @@IDENTITY as newsid");
            ArrayList oParm = new ArrayList();
            // SqlClient matches parameters by name, so @CompanyName being added before @CompanyID
            // does not have to follow the column order above.
            oParm.Add(myData.CreateParameter("@CountTime", SqlDbType.DateTime, Info.CountTime));
            oParm.Add(myData.CreateParameter("@CompanyName", SqlDbType.VarChar, Info.CompanyName));
            oParm.Add(myData.CreateParameter("@CompanyID", SqlDbType.VarChar, Info.CompanyID));
            oParm.Add(myData.CreateParameter("@Salesamount", SqlDbType.Decimal, Info.Salesamount));
            oParm.Add(myData.CreateParameter("@Salesaverage", SqlDbType.Decimal, Info.Salesaverage));
            oParm.Add(myData.CreateParameter("@SalesArea", SqlDbType.Decimal, Info.SalesArea));
            // Status is sent as its enum name text, the same text the list queries compare
            // against, such as the DELETE name they exclude.
            oParm.Add(myData.CreateParameter("@Status", SqlDbType.VarChar, Info.Status.ToString()));
            oParm.Add(myData.CreateParameter("@CreateUserID", SqlDbType.Int, Info.CreateUserID));
            oParm.Add(myData.CreateParameter("@CreateDate", SqlDbType.DateTime, Info.CreateDate));
            oParm.Add(myData.CreateParameter("@UpdateUserID", SqlDbType.Int, Info.UpdateUserID));
            oParm.Add(myData.CreateParameter("@UpdateDate", SqlDbType.DateTime, Info.UpdateDate));

            DataTable dt = myData.DoExecuteSqlString(mySql.ToString(), oParm);
            // The cache is cleared only when a row with the new ID came back; otherwise the cache
            // is left as it was and 0 is returned.
            if (dt != null && dt.Rows.Count > 0) {
                RemoveAllCache();
                NewID = SqlLib.GetInt(dt.Rows[0]["newsid"]);
            }
            return NewID;
        }

        /// <summary>
        /// 批量添加(SQL会自动提交事务)
        /// </summary>
        /// <param name="list">数据列表</param>
        /// <returns>被影响的行</returns>
        public static int AddList(List<EstateCompaniesInfo> list) {
            int count = 0;
            SqlLib myData = new SqlLib();

            // The two lists are kept index-aligned: entry i of mySqlList is the statement for
            // list[i], and entry i of myParaList holds its parameters.
            List<string> mySqlList = new List<string>();
            List<ArrayList> myParaList = new List<ArrayList>();
            // A null list throws at list.Count; an empty list builds nothing but still reaches
            // DoTransaction and the cache clear below.
            for (int iRow = 0; iRow < list.Count; iRow++) {
                EstateCompaniesInfo Info = list[iRow];
                StringBuilder mySql = new StringBuilder();
                mySql.Append("INSERT INTO " + tableName + "(");
                mySql.Append("[CountTime],[CompanyID],[CompanyName],[Salesamount],[Salesaverage],[SalesArea],[Status],[CreateUserID],[CreateDate],[UpdateUserID],[UpdateDate]");
                mySql.Append(")VALUES(");
                mySql.Append("@CountTime,@CompanyID,@CompanyName,@Salesamount,@Salesaverage,@SalesArea,@Status,@CreateUserID,@CreateDate,@UpdateUserID,@UpdateDate");
                mySql.Append(")\r\n");
                // Each statement still ends with the identity select, but only the count from
                // DoTransaction is returned, so the new IDs are not collected here.
                mySql.Append("select @@IDENTITY as newsid");
                ArrayList oParm = new ArrayList();
                oParm.Add(myData.CreateParameter("@CountTime", SqlDbType.DateTime, Info.CountTime));
                oParm.Add(myData.CreateParameter("@CompanyID", SqlDbType.VarChar, Info.CompanyID));
                oParm.Add(myData.CreateParameter("@CompanyName", SqlDbType.VarChar, Info.CompanyName));
                oParm.Add(myData.CreateParameter("@Salesamount", SqlDbType.Decimal, Info.Salesamount));
                oParm.Add(myData.CreateParameter("@Salesaverage", SqlDbType.Decimal, Info.Salesaverage));
                oParm.Add(myData.CreateParameter("@SalesArea", SqlDbType.Decimal, Info.SalesArea));
                oParm.Add(myData.CreateParameter("@Status", SqlDbType.VarChar, Info.Status.ToString()));
                oParm.Add(myData.CreateParameter("@CreateUserID", SqlDbType.Int, Info.CreateUserID));
                oParm.Add(myData.CreateParameter("@CreateDate", SqlDbType.DateTime, Info.CreateDate));
                oParm.Add(myData.CreateParameter("@UpdateUserID", SqlDbType.Int, Info.UpdateUserID));
                oParm.Add(myData.CreateParameter("@UpdateDate", SqlDbType.DateTime, Info.UpdateDate));

                mySqlList.Add(mySql.ToString());
                myParaList.Add(oParm);
            }
            //提交事务 
            count = myData.DoTransaction(mySqlList, myParaList);            
            // Cleared whatever count comes back, including 0.
            RemoveAllCache();
            return count;
        }

        /// <summary>
        /// 修改一条数据
        /// </summary>
        /// <param name="Info">实例化对象</param>
        /// <returns>被影响的行</returns>
        public static int Update(EstateCompaniesInfo Info) {
            int affectedRow = 0;
            SqlLib myData = new SqlLib();
            StringBuilder mySql = new StringBuilder();
            mySql.Append("UPDATE " + tableName + " SET ");
            // Every column is overwritten, including CreateUserID and CreateDate, so the caller
            // must pass a fully loaded model (for example one from GetInfo), or those fields take
            // whatever values the model holds.
            mySql.Append(" [CountTime] = @CountTime, [CompanyID]=@CompanyID,[CompanyName] = @CompanyName,[Salesamount] = @Salesamount,[Salesaverage] = @Salesaverage,[SalesArea] = @SalesArea,[Status] = @Status,[CreateUserID] = @CreateUserID,[CreateDate] = @CreateDate,[UpdateUserID] = @UpdateUserID,[UpdateDate] = @UpdateDate");
            mySql.Append(" WHERE ID=@ID");
            ArrayList oParm = new ArrayList();
            oParm.Add(myData.CreateParameter("@CountTime", SqlDbType.DateTime, Info.CountTime));
            oParm.Add(myData.CreateParameter("@CompanyID", SqlDbType.VarChar, Info.CompanyID));
            oParm.Add(myData.CreateParameter("@CompanyName", SqlDbType.VarChar, Info.CompanyName));
            oParm.Add(myData.CreateParameter("@Salesamount", SqlDbType.Decimal, Info.Salesamount));
            oParm.Add(myData.CreateParameter("@Salesaverage", SqlDbType.Decimal, Info.Salesaverage));
            oParm.Add(myData.CreateParameter("@SalesArea", SqlDbType.Decimal, Info.SalesArea));
            oParm.Add(myData.CreateParameter("@Status", SqlDbType.VarChar, Info.Status.ToString()));
            oParm.Add(myData.CreateParameter("@CreateUserID", SqlDbType.Int, Info.CreateUserID));
            oParm.Add(myData.CreateParameter("@CreateDate", SqlDbType.DateTime, Info.CreateDate));
            oParm.Add(myData.CreateParameter("@UpdateUserID", SqlDbType.Int, Info.UpdateUserID));
            oParm.Add(myData.CreateParameter("@UpdateDate", SqlDbType.DateTime, Info.UpdateDate));

            // @ID picks the row to change; an ID that matches no row leaves affectedRow at 0.
            oParm.Add(myData.CreateParameter("@ID", SqlDbType.Int, Info.ID));

            affectedRow = myData.DoExecuteSqlStringNonQuery(mySql.ToString(), oParm);
            // The cache is cleared even when no row matched.
            RemoveAllCache();
            return affectedRow;
        }
        #region 而外方法
        
        /// <summary>
        /// 获取一条记录
        /// </summary>
        /// <param name="id">编号</param>
        /// <returns>实体类</returns>
        public static EstateCompaniesInfo GetInfo(int id) {
            // The key carries the id, for example id 42 gives "EstateCompaniesGetInfo@42"; it sits
            // in the table's cache group, so any write in this class removes it.
            string strKey = "EstateCompaniesGetInfo@" + id;
            if (GetCache(strKey) != null) {
                return (EstateCompaniesInfo)GetCache(strKey);
            } else {
                // 通过SqlParameter传参方式，有效防止SQL注入漏洞
                ArrayList oParm = new ArrayList();
                SqlLib myData = new SqlLib();
                oParm.Add(myData.CreateParameter("@id", SqlDbType.Int, id));
                string strSql = @"select * from " + tableName + " where id=@id ";
                // For an id with no row, RearderBind returns an empty model and that empty model
                // is cached as well, so later lookups of the same id return it without a query
                // until the entry is removed.
                EstateCompaniesInfo Info = RearderBind(myData.DoExecuteSqlString(strSql, oParm));
                SetCache(strKey, Info);
                return Info;
            }
        }

        /// <summary>
        /// 获取最后一条记录
        /// </summary>
        /// <returns>实体类</returns>
        public static EstateCompaniesInfo GetLastInfo() {
            ArrayList oParm = new ArrayList();
            SqlLib myData = new SqlLib();
            // The highest id counts as the last record; this read is not cached, so every call
            // queries the database.
            string strSql = @"select top 1 * from " + tableName + " order by id desc";
            EstateCompaniesInfo Info = RearderBind(myData.DoExecuteSqlString(strSql, oParm));
            return Info;
        }

        /// <summary>
        /// 取分页列表数据返回table
        /// </summary>
        /// <param name="pagesize">每页显示数</param>
        /// <param name="pageindex">页码</param>
        /// <param name="status">状态</param>
        /// <param name="startDate">开始日期</param>
        /// <param name="endDate">结束日期</param>
        /// <param name="isBetween">是否开始日期到结束日期查询</param>
        /// <param name="q">查询</param>
        /// <returns>DataTable</returns>
        public static DataTable GetList(int pagesize, int pageindex, StatusType status, DateTime startDate, DateTime endDate, bool isBetween, string q, string ordercolumn, OrderType ordertype) {
            ChangePage myPage = new ChangePage();
            myPage.SetPageSize = pagesize;
            myPage.SetPageIndex = pageindex;
            myPage.IsCacheData = true;
            // The key joins every argument that shapes the result with '$', so different pages,
            // filters or sort orders get separate entries; for example pagesize 20 and pageindex 2
            // give a key starting "ProjectExpand_EstateCompanies$20$2$".
            myPage.SetCacheKey = tableName + "$" + pagesize + "$" + pageindex + "$" + status + "$" + startDate.ToString("yyyy-MM-dd HH:mm:ss") + "$" + endDate.ToString("yyyy-MM-dd HH:mm:ss") + "$" + isBetween + "$" + ordercolumn + "$" + ordertype + "$" + q;
            SqlLib myData = new SqlLib();
            StringBuilder myWhere = new StringBuilder();
            // Rows whose status is DELETE are left out whatever status is asked for; the enum name
            // goes into the SQL as literal text.
            myWhere.Append(" and status!='" + StatusType.DELETE + "'");
            ArrayList oParm = new ArrayList();
            // StatusType.NULL means no status filter; any other value adds an exact match on its
            // name.
            if (status != StatusType.NULL) {
                myWhere.Append(" and ([status]=@status or @status='')");
                oParm.Add(myData.CreateParameter("@status", SqlDbType.VarChar, status.ToString()));
            }

            // Both bounds are inclusive; when isBetween is false the dates only affect the cache
            // key.
            if (isBetween) {
                myWhere.Append(" and CountTime>=@startDate and CountTime<=@endDate");
                oParm.Add(myData.CreateParameter("@startDate", SqlDbType.DateTime, startDate));
                oParm.Add(myData.CreateParameter("@endDate", SqlDbType.DateTime, endDate));
            }
            // An empty q skips the filter; otherwise it is a substring match on CompanyName, for
            // example q "Land" also matches "Greenland Co".
            if (q != "") {
                myWhere.Append(" and CompanyName like '%' + @q + '%'");
                oParm.Add(myData.CreateParameter("@q", SqlDbType.VarChar, q));
            }

            // Only the fixed column names in this switch reach the ORDER BY text; unknown values
            // fall back to CountTime.
            string columnName = "CountTime";
            // Lower-casing makes the match case-insensitive, so "Amount" becomes "amount" and
            // sorts by Salesamount; a null ordercolumn throws here.
            ordercolumn = ordercolumn.ToLower();
            switch (ordercolumn) {
                case "counttime":
                    columnName = "[CountTime]";
                    break;
                case "amount":
                case "salesamount":
                    columnName = "Salesamount";
                    break;
                case "average":
                case "salesaverage":
                    columnName = "Salesaverage";
                    break;
                case "area":
                case "salesarea":
                    columnName = "SalesArea";
                    break;
                default:
                    columnName = "CountTime";
                    break;
            }

            // The direction is the OrderType name written into the SQL, and "id asc" breaks ties
            // so rows with equal sort values keep a fixed order from page to page.
            DataTable dt = myPage.GetDataTable(tableName, "*", "id", myWhere.ToString(), " order by " + columnName + " " + ordertype.ToString() + ", id asc", oParm);
            return dt;
        }

        /// <summary>
        /// 按公司汇总列表数据返回table
        /// </summary>
        /// <param name="startDate">开始日期</param>
        /// <param name="endDate">结束日期</param>
        /// <param name="isBetween">是否开始日期到结束日期查询</param>
        /// <returns>DataTable</returns>
        public static DataTable GetList(DateTime startDate, DateTime endDate, bool isBetween, string ordercolumn, OrderType ordertype) {
            string key = tableName + "$" + startDate.ToString("yyyy-MM-dd HH:mm:ss") + "$" + endDate.ToString("yyyy-MM-dd HH:mm:ss") + "$" + isBetween + "$" + ordercolumn + "$" + ordertype;
            key = Utils.MD5(key);
            SqlLib myData = new SqlLib();
            StringBuilder strSql = new StringBuilder();
            // The grouped query is wrapped as derived table t, and the ORDER BY after it refers to
            // t's output columns such as startdate and ID.
            strSql.Append("SELECT * from(");
            strSql.Append("select ");
            // One output row per company name: ID is the smallest id in the group, and startdate
            // and enddate are its earliest and latest CountTime.
            strSql.Append("min([ID]) as [ID]");
            strSql.Append(",min([CountTime]) as startdate");
            strSql.Append(",max([CountTime]) as enddate");
            strSql.Append(",[CompanyName]");
            strSql.Append(",sum([Salesamount]) as [Salesamount]");
            // Salesaverage is the plain mean of the rows' own averages, not weighted: rows of 10
            // and 20 for one company give (10+20)/2 = 15.
            strSql.Append(",(sum([Salesaverage])/count(CompanyName)) as [Salesaverage]");
            strSql.Append(",sum([SalesArea]) as [SalesArea]");
            strSql.Append(" from " + tableName);
            strSql.Append(" where status!='" + StatusType.DELETE + "'");

            ArrayList oParm = new ArrayList();
            // As in the paged list, rows marked DELETE are left out of the totals.
            if (isBetween) {
                // The range is applied before grouping, so the totals cover only rows inside it,
                // with both bounds inclusive.
                strSql.Append(" and CountTime>=@startDate and CountTime<=@endDate");
                oParm.Add(myData.CreateParameter("@startDate", SqlDbType.DateTime, startDate));
                oParm.Add(myData.CreateParameter("@endDate", SqlDbType.DateTime, endDate));
            }

            // Sorting defaults to total Salesamount; "counttime" sorts by each company's earliest
            // date and "name" by CompanyName.
            string cname = "Salesamount";
            ordercolumn = ordercolumn.ToLower();
            switch (ordercolumn) {
                case "name":
                    cname = "[CompanyName]";
                    break;
                case "counttime":
                    cname = "[startdate]";
                    break;
                case "amount":
                case "salesamount":
                    cname = "Salesamount";
                    break;
                case "average":
                case "salesaverage":
                    cname = "Salesaverage";
                    break;
                case "area":
                case "salesarea":
                    cname = "SalesArea";
                    break;
                default:
                    cname = "Salesamount";
                    break;
            }

            strSql.Append(" group by [CompanyName]) t");
            // Ties are broken by each group's smallest ID.
            strSql.Append(" order by " + cname + " " + ordertype + ", id asc");
            // This summary is not cached, so every call queries the database.
            DataTable dt = myData.DoExecuteSqlString(strSql.ToString(), oParm);
            return dt;
        }

        /// <summary>
        /// 根据条件彻底删除数据(慎用)
        /// </summary>
        /// <param name="id">编号</param>
        /// <returns>被影响的行</returns>
        public static int DeleteForever(int id) {
            // Removes the row itself, whereas a DELETE status only hides it from the lists; id is
            // an int, so only its digits enter the SQL text.
            string strSql = "delete " + tableName + " where id=" + id + "";
            SqlLib myData = new SqlLib();
            // The cache is cleared before the delete statement runs.
            RemoveAllCache();
            return myData.DoExecuteSqlStringNonQuery(strSql);
        }

        /// <summary>
        /// 根据条件彻底删除数据(慎用)
        /// </summary>
        /// <param name="ids">编号,以逗号分隔</param>
        /// <returns>被影响的行</returns>
        public static int DeleteForever(string ids) {
            StringBuilder idList = new StringBuilder();
            // Each comma-separated part is trimmed and kept only if it parses as an int, so "1,
            // 2,x,3" becomes "1,2,3" and the invalid part is dropped.
            foreach (string part in (ids ?? "").Split(',')) {
                int value;
                if (int.TryParse(part.Trim(), out value)) {
                    if (idList.Length > 0) {
                        idList.Append(",");
                    }
                    idList.Append(value);
                }
            }
            // When no part parses (a null, empty or fully invalid ids string), nothing runs and 0
            // is returned.
            if (idList.Length == 0) return 0;
            // The list holds only the re-joined integers, for example "delete ... where id
            // in(1,2,3)".
            string strSql = "delete " + tableName + " where id in(" + idList.ToString() + ")";
            SqlLib myData = new SqlLib();
            RemoveAllCache();
            return myData.DoExecuteSqlStringNonQuery(strSql);
        }
        #endregion
    }
}
