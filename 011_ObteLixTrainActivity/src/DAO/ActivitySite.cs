/*
 * Reads and writes rows of the TR_Activity_Site table through the DataSource helper, mapping them
 * to and from ActivitySiteEntity objects. Typed inserts and updates pass each column as a
 * parameter and stamp the current SystemUsers.UserID and getdate() on the audit columns. The
 * Hashtable variants build column lists and quoted literals from whatever keys the table holds.
 * Reads either return raw DataTables or wrap them as entity lists, and paged queries and total
 * counts come from stored procedures named after the table. Batch delete first reduces the id
 * string to plain numbers.
 */
using System;
using System.Text;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using COSystemLib;
using COSystemLib.Base;
using ObteLix.TrainActivity.Entity;
using COSystemLib.Ado;

namespace ObteLix.TrainActivity.DAO
{
    /// <summary>
    /// 控制训练基地管理点
    /// </summary>
    public class ActivitySite
    {
        /// <summary>
        /// 插入一条记录
        /// </summary>
        /// <param name="site"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public ReturnCode Insert(ActivitySiteEntity site, out long id)
        {

            // CreateUserID and UpdateUserID both get the current SystemUsers.UserID, so a new row
            // starts with its creator and last editor equal.
            ParameterList paras = new ParameterList();
            paras.addParameter("@SiteName", SqlDbType.NVarChar, 200, site.SiteName); 
            paras.addParameter("@SiteCode", SqlDbType.VarChar, 20, site.SiteCode); 
            paras.addParameter("@PrecinctID", SqlDbType.BigInt, 8, site.PrecinctID); 
            paras.addParameter("@ProvinceID", SqlDbType.BigInt, 8, site.ProvinceID); 
            paras.addParameter("@AreaCount", SqlDbType.Int, 4, site.AreaCount); 
            paras.addParameter("@Capacity", SqlDbType.Int, 4, site.Capacity); 
            paras.addParameter("@MaxCapacity", SqlDbType.Int, 4, site.MaxCapacity); 
            paras.addParameter("@Remark", SqlDbType.NVarChar, 2000, site.Remark); 
            paras.addParameter("@CreateUserID", SqlDbType.BigInt, 8, SystemUsers.UserID); 
            paras.addParameter("@UpdateUserID", SqlDbType.BigInt, 8, SystemUsers.UserID); 


            StringBuilder strSQL = new StringBuilder();
            strSQL.AppendLine("Insert into  TR_Activity_Site(SiteName,SiteCode,PrecinctID,ProvinceID,AreaCount,Capacity,MaxCapacity,Remark,CreateDateTime,CreateUserID,UpdateDateTime,UpdateUserID)");
            strSQL.AppendLine("     values(@SiteName,@SiteCode,@PrecinctID,@ProvinceID,@AreaCount,@Capacity,@MaxCapacity,@Remark,getdate(),@CreateUserID,getdate(),@UpdateUserID)");
            // SCOPE_IDENTITY() returns the identity generated by this insert in the same scope,
            // and it is read back below as the new id.
            strSQL.AppendLine("select SCOPE_IDENTITY()");
            DataTable dt = new DataTable();
            ReturnCode rt = DataSource.Query(strSQL.ToString(), paras, dt);
            // If the query produced no row, id is reported as 0, while the ReturnCode from Query
            // is returned as it came, so callers get both.
            if (dt.Rows.Count > 0)
            {
                id = PublicFuction.CNullToInt64(dt.Rows[0][0]);
            }
            else
            {
                id = 0;
            }
            return rt;
        }

        /// <summary>
        /// 更新一条记录
        /// </summary>
        /// <param name="site"></param>
        /// <returns></returns>
        public ReturnCode Update(ActivitySiteEntity site)
        {

            // CreateUserID and CreateDateTime are not touched, so only the update audit columns
            // change, and the row is matched by site.ID.
            ParameterList paras = new ParameterList();
            paras.addParameter("@ID", System.Data.SqlDbType.BigInt, 8, site.ID); 
            paras.addParameter("@SiteName", System.Data.SqlDbType.NVarChar, 200, site.SiteName); 
            paras.addParameter("@SiteCode", System.Data.SqlDbType.VarChar, 20, site.SiteCode); 
            paras.addParameter("@PrecinctID", System.Data.SqlDbType.BigInt, 8, site.PrecinctID); 
            paras.addParameter("@ProvinceID", System.Data.SqlDbType.BigInt, 8, site.ProvinceID); 
            paras.addParameter("@AreaCount", System.Data.SqlDbType.Int, 4, site.AreaCount); 
            paras.addParameter("@Capacity", System.Data.SqlDbType.Int, 4, site.Capacity); 
            paras.addParameter("@MaxCapacity", System.Data.SqlDbType.Int, 4, site.MaxCapacity); 
            paras.addParameter("@Remark", System.Data.SqlDbType.NVarChar, 2000, site.Remark); 
            paras.addParameter("@UpdateUserID", SqlDbType.BigInt, 8, SystemUsers.UserID); 


            StringBuilder strSQL = new StringBuilder();
            strSQL.AppendLine("Update TR_Activity_Site set SiteName=@SiteName,SiteCode=@SiteCode,PrecinctID=@PrecinctID,ProvinceID=@ProvinceID,AreaCount=@AreaCount,Capacity=@Capacity,MaxCapacity=@MaxCapacity,Remark=@Remark,UpdateDateTime=getdate(),UpdateUserID=@UpdateUserID");
            strSQL.AppendLine("where ID=@ID");

            // Execute is used instead of Query because no result set is read back.
            ReturnCode rt = DataSource.Execute(strSQL.ToString(), paras);

            return rt;
        }

        /// <summary>
        /// 通过ID字符串批量删除记录
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public ReturnCode Delete(string ids)
        {
            ReturnCode rt = new ReturnCode();

            // ToIdList turns the caller's string into a comma list of numbers before it is spliced
            // into the IN clause.
            rt = DataSource.Execute("Delete from TR_Activity_Site where id in(" + ToIdList(ids) + ")", null);
            return rt;

        }

        /// <summary>
        /// 只保留ID字符串中的数字ID
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        private static string ToIdList(string ids)
        {
            // A null or empty string is returned unchanged, so the IN clause then has nothing
            // between its parentheses.
            if (string.IsNullOrEmpty(ids))
            {
                return ids;
            }
            List<string> list = new List<string>();
            // Each comma-separated part is trimmed of spaces and single quotes and kept only if it
            // parses as a long. The parsed value is written back, so "12, '034',abc" yields
            // "12,34", and if no part parses the result is an empty string.
            foreach (string part in ids.Split(','))
            {
                long value;
                if (long.TryParse(part.Trim().Trim('\''), out value))
                {
                    list.Add(value.ToString());
                }
            }
            return string.Join(",", list);
        }

        /// <summary>
        /// 通过ID删除一笔记录
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public ReturnCode Delete(Int64 id)
        {
            // The id is formatted as a string and goes through the same filtering as a batch
            // delete.
            return Delete(id.ToString());
        }

        /// <summary>
        /// 通过ID取得一个业务实体
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public ActivitySiteEntity GetEntity(Int64 id)
        {
            // Get returns the row joined with creator and updater names, and Rows[0] requires that
            // the id exist, since an empty table throws here.
            DataTable dt = Get(id);
            ActivitySiteEntity mlist = new ActivitySiteEntity();
            mlist.FillPropertyValueAuto(dt.Rows[0], mlist);

            return mlist;
        }

        /// <summary>
        /// 按照条件查询业务实体
        /// </summary>
        /// <param name="pageSize">页的大小</param>
        /// <param name="currentPage">当前页</param> 
        /// <param name="condition">查询条件</param>
        /// <param name="orderby">排序条件</param>
        /// <param name="totalCount">记录总条数</param>
        /// <returns></returns>
        public List<ActivitySiteEntity> GetListByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // The total row count from the stored procedure flows out through totalCount, and only
            // the requested page becomes entities.
            DataTable dt = GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);
            NSList<ActivitySiteEntity> list = new NSList<ActivitySiteEntity>(dt);

            return list;
        }

        /// <summary>
        /// 查询所有站点
        /// </summary>
        /// <param name="limit">是否处于保密机构过滤权限之内</param>
        /// <returns></returns>
        public DataTable GetAll(bool limit)
        {
            // With limit set, only sites whose PrecinctID matches a HouseID linked to the current
            // user in CRM_OperatorHouse are returned.
            if (limit)
            {
                ParameterList paras = new ParameterList();
                paras.addParameter("@OperatorCode", SqlDbType.BigInt, 8, SystemUsers.UserID);
                string strsql = "select A.* from [TR_Activity_Site] A,CRM_OperatorHouse r where a.PrecinctID=r.HouseID   and r.OperatorCode=@OperatorCode";
                DataTable dt_resul = new DataTable();
                DataSource.Query(strsql, paras, dt_resul);
                return dt_resul;
            }
            // Without limit every site is returned, by passing an empty condition.
            return QueryByCondition("");
        }

        /// <summary>
        /// 查询指定分院院站点
        /// </summary>
        /// <param name="precinctID"></param>
        /// <returns></returns>
        public List<ActivitySiteEntity> QueryByPrecinct(long precinctID)
        {
            // The long is formatted into the SQL text, so only digits and an optional minus sign
            // reach the query.
            DataTable dt = QueryByCondition(" and a.PrecinctID=" + precinctID);
            return new NSList<ActivitySiteEntity>(dt);
        }

        /// <summary>
        /// 按条件获取站点
        /// </summary>
        /// <param name="condition"></param>
        /// <returns></returns>
        private DataTable QueryByCondition(string condition)
        {
            // The 1=1 lets callers append conditions that each begin with " and ". Condition text
            // is appended verbatim, so it has to be a SQL fragment that refers to the alias A.
            string strsql = "select A.* from [TR_Activity_Site] A where 1=1  ";
            if (!string.IsNullOrEmpty(condition))
            {
                strsql += condition;
            }
            DataTable dt = new DataTable();
            DataSource.Query(strsql, null, dt);
            return dt;
        }

        /// <summary>
        /// 通过Hashtable插入一条记录
        /// </summary>
        /// <param name="ht"></param>
        /// <param name="id">插入新生成的id</param>
        /// <returns></returns>
        public ReturnCode Insert(Hashtable ht, out long id)
        {
            // Keys become bracketed column names and values become quoted literals, built in one
            // pass so that field and value positions stay aligned.
            IDictionaryEnumerator em = ht.GetEnumerator();
            StringBuilder sbSQL = new StringBuilder();
            StringBuilder sbField = new StringBuilder();
            StringBuilder sbValue = new StringBuilder();

            while (em.MoveNext())
            {
                // Spaces are stripped from the key and any ] is doubled so the name stays inside
                // its brackets.
                sbField.Append("[" + PublicFuction.CStrToSqlStr(em.Key.ToString()).Replace(" ", "").Replace("]", "]]") + "],");
                // Only an exact empty string becomes SQL Null, because whitespace is not trimmed
                // here, unlike in the Hashtable Update.
                if (!em.Value.ToString().Equals(""))
                {
                    sbValue.Append("'" + PublicFuction.CStrToSqlStr(em.Value.ToString()) + "',");
                }
                else
                {
                    sbValue.Append("Null,");
                }

            }

            // The trailing comma of each list is cut with Substring, and with an empty Hashtable
            // no statement text is built.
            if (sbField.Length > 0)
            {
                sbSQL.AppendLine("Insert into TR_Activity_Site ");
                sbSQL.AppendLine("(");
                sbSQL.AppendLine(sbField.ToString().Substring(0, sbField.ToString().Length - 1));
                sbSQL.AppendLine(")");
                sbSQL.AppendLine("values");
                sbSQL.AppendLine("(");
                sbSQL.AppendLine(sbValue.ToString().Substring(0, sbValue.ToString().Length - 1));
                sbSQL.AppendLine(")");
                sbSQL.AppendLine("select SCOPE_IDENTITY()");
            }

            DataTable dt = new DataTable();
            ReturnCode rt = DataSource.Query(sbSQL.ToString(), null, dt);
            // As in the typed Insert, a missing result row gives id 0.
            id = dt.Rows.Count > 0 ? PublicFuction.CNullToInt64(dt.Rows[0][0]) : 0;

            return rt;
        }

        /// <summary>
        /// 通过Hashtable更新一条记录
        /// </summary>
        /// <param name="ht"></param>
        /// <param name="id">记录的ID</param>
        /// <returns></returns>
        public ReturnCode Update(Hashtable ht, long id)
        {
            StringBuilder strSQL = new StringBuilder();
            IDictionaryEnumerator em = ht.GetEnumerator();

            strSQL.AppendLine("Update TR_Activity_Site Set");

            // iIndex only marks whether the first pair has been written, so a comma precedes every
            // pair but the first. For a two-entry table the body reads
            // [SiteName]='A',[Remark]=Null.
            int iIndex = 1;
            while (em.MoveNext())
            {
                if (iIndex > 1)
                {
                    strSQL.Append(",");
                }
                else
                {
                    iIndex++;
                }
                strSQL.Append("[" + em.Key.ToString().Replace("]", "]]") + "]=");
                // Values that are empty after trimming become Null. Others are wrapped in single
                // quotes with inner single quotes doubled, so it's becomes 'it''s'.
                if (!em.Value.ToString().Trim().Equals(""))
                {
                    strSQL.Append("'" + em.Value.ToString().Replace("'", "''") + "'");
                }
                else
                {
                    strSQL.Append("Null");
                }

            }

            if (strSQL.Length > 0)
            {
                // The id is a long, so the where clause holds only a number.
                strSQL.AppendLine(" where ID=" + id);
            }

            ReturnCode rt = DataSource.Execute(strSQL.ToString(), null);

            return rt;

        }

        #region 扩展方法

        /// <summary>
        /// 获取一条记录
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        private DataTable Get(long id)
        {
            StringBuilder sb = new StringBuilder();
            // Two left joins on System_Users add CreateUserName and UpdateUserName, and left joins
            // keep the site row even when a user id has no match.
            sb.AppendLine("select a.*,a10.UserName as CreateUserName,a12.UserName as UpdateUserName from TR_Activity_Site a ");
            sb.AppendLine("          left join System_Users a10 on a.CreateUserID=a10.UserID ");
            sb.AppendLine("          left join System_Users a12 on a.UpdateUserID=a12.UserID ");
            sb.AppendLine("where a.Id=" + id);
            DataTable dt = new DataTable();
            DataSource.Query(sb.ToString(), null, dt);
            return dt;
        }

        /// <summary>
        /// 按照条件查询业务实体
        /// </summary>
        /// <param name="pageSize">页的大小</param>
        /// <param name="currentPage">当前页</param> 
        /// <param name="condition">查询条件</param>
        /// <param name="orderby">排序条件</param>
        /// <param name="totalCount">记录总条数</param>
        /// <returns></returns>
        private DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // Page index, page size, filter text, sort text and the current user id are all passed
            // to the stored procedure as parameters.
            ParameterList paras = new ParameterList();
            paras.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            paras.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            paras.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            paras.addParameter("@OpUserID", System.Data.SqlDbType.VarChar, 100, SystemUsers.UserID);
            paras.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);

            DataSet ds = new DataSet();
            ReturnCode rt = DataSource.RunProc("TR_Activity_Site_GetByQuery", paras, ds);

            // The procedure's second result table carries the total count in its first cell, while
            // its first table holds the page rows.
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }
        /// <summary>
        /// 查询训练基地
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="currentPage"></param>
        /// <param name="condition"></param>
        /// <param name="orderby"></param>
        /// <returns></returns>
        private DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby)
        {
            // Runs the same query and throws the total count away.
            int totalCount = 0;
            return GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);
        }

        /// <summary>
        /// 按照条件按分页获取记录数
        /// </summary>
        /// <param name="condition">查询条件</param>
        /// <returns></returns>
        private int GetByQueryCount(string condition)
        {
            ParameterList paras = new ParameterList();
            paras.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);

            DataSet ds = new DataSet();
            ReturnCode rt = DataSource.RunProc("TR_Activity_Site_GetByQueryCount", paras, ds);
            // The count is read from the first cell of the first result table.
            return PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);
        }

        #endregion

    }
}
