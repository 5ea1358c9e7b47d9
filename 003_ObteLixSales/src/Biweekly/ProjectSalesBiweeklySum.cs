/*
 * Reads and writes biweekly sales summary records in the table Sales_BPM_ProjectSalesBiweeklySum,
 * and runs the stored procedures for their per-project items and for the area and nationwide
 * report tables, all through the COSystemLib DataSource. Entity inserts, deletes and paged lists
 * go through stored procedures. Single-row fetches, entity updates and the Hashtable-based insert
 * and update build SQL text in this class. GetEntity and GetListByQuery both turn rows into
 * ProjectSalesBiweeklySumEntity through ConvertEntity. Where a procedure takes @ErrMsg as its
 * first parameter, a negative ReturnCode.Code copies that message into Summary. The class has no
 * fields, so every call stands alone.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using COSystemLib;
using COSystemLib.Base;

namespace ObteLix.Sales.Biweekly
{

    /// <summary>
    /// 楼盘双周统计事件 数据库访问层
    /// </summary>
    public class ProjectSalesBiweeklySum 
    {
        #region 基本操作

        /// <summary>
        /// 楼盘双周统计事件 新增数据操作
        /// </summary>
        /// <param name="projectSalesBiweeklySum">楼盘双周统计事件 数据实体</param>
        /// <param name="id">返回新增的主键值</param>
        public ReturnCode Insert(ProjectSalesBiweeklySumEntity projectSalesBiweeklySum, out long id)
        {
            // The ID column is not sent, because the insert procedure supplies the new key and
            // returns it in its result table.
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@Title", SqlDbType.NVarChar, 2000, projectSalesBiweeklySum.Title);
            // The sizes passed here (8 for DateTime and BigInt, 1 for TinyInt) are the SQL Server
            // storage sizes of those types.
            parameterList.addParameter("@StatMonth", SqlDbType.DateTime, 8, projectSalesBiweeklySum.StatMonth);
            parameterList.addParameter("@StatDateBegin", SqlDbType.DateTime, 8, projectSalesBiweeklySum.StatDateBegin);
            parameterList.addParameter("@StatDateEnd", SqlDbType.DateTime, 8, projectSalesBiweeklySum.StatDateEnd);
            parameterList.addParameter("@Area2CompanyIDs", SqlDbType.VarChar, 8000, projectSalesBiweeklySum.Area2CompanyIDs);
            parameterList.addParameter("@CreateUserID", SqlDbType.BigInt, 8, projectSalesBiweeklySum.CreateUserID);
            parameterList.addParameter("@CreateDate", SqlDbType.DateTime, 8, projectSalesBiweeklySum.CreateDate);
            parameterList.addParameter("@UpdateUserID", SqlDbType.BigInt, 8, projectSalesBiweeklySum.UpdateUserID);
            parameterList.addParameter("@UpdateDate", SqlDbType.DateTime, 8, projectSalesBiweeklySum.UpdateDate);
            parameterList.addParameter("@StatMonthType", SqlDbType.TinyInt, 1, projectSalesBiweeklySum.StatMonthType);
            parameterList.addParameter("@Remark", SqlDbType.NVarChar, 2000, projectSalesBiweeklySum.Remark);
            parameterList.addParameter("@StatMonthOfWeek", SqlDbType.TinyInt, 1, projectSalesBiweeklySum.StatMonthOfWeek);
            parameterList.addParameter("@FileID", SqlDbType.BigInt, 8, projectSalesBiweeklySum.FileID);
            DataTable dt = new DataTable();
            // The insert procedure is expected to return the new key as the first cell of its
            // first row.
            ReturnCode rs = DataSource.RunProc("Sales_BPM_ProjectSalesBiweeklySum_Insert", parameterList, dt);
            if (dt.Rows.Count > 0)
            {
                // For example, if the procedure returns a single row whose first cell is 57, then
                // id becomes 57.
                id = PublicFuction.CNullToInt64(dt.Rows[0][0]);
            }
            else
            {
                // No result row gives id 0, so callers can treat 0 as "no key returned" next to
                // the ReturnCode.
                id = 0;
            }
            return rs;
        }


        /// <summary>
        /// 楼盘双周统计事件 更新数据操作
        /// </summary>
        /// <param name="projectSalesBiweeklySum">楼盘双周统计事件 数据实体</param>
        public ReturnCode Update(ProjectSalesBiweeklySumEntity projectSalesBiweeklySum)
        {
            ParameterList parameterList = new ParameterList();
            // @ID is used only in the where clause, so an ID with no matching row changes nothing.
            parameterList.addParameter("@ID", SqlDbType.BigInt, 8, projectSalesBiweeklySum.ID);
            parameterList.addParameter("@Title", SqlDbType.NVarChar, 2000, projectSalesBiweeklySum.Title);
            parameterList.addParameter("@StatMonth", SqlDbType.DateTime, 8, projectSalesBiweeklySum.StatMonth);
            parameterList.addParameter("@StatDateBegin", SqlDbType.DateTime, 8, projectSalesBiweeklySum.StatDateBegin);
            parameterList.addParameter("@StatDateEnd", SqlDbType.DateTime, 8, projectSalesBiweeklySum.StatDateEnd);
            parameterList.addParameter("@Area2CompanyIDs", SqlDbType.VarChar, 8000, projectSalesBiweeklySum.Area2CompanyIDs);
            // Every column is overwritten, including CreateUserID and CreateDate. The entity must
            // therefore carry the stored creation values, normally the ones loaded through
            // GetEntity, or they are replaced.
            parameterList.addParameter("@CreateUserID", SqlDbType.BigInt, 8, projectSalesBiweeklySum.CreateUserID);
            parameterList.addParameter("@CreateDate", SqlDbType.DateTime, 8, projectSalesBiweeklySum.CreateDate);
            parameterList.addParameter("@UpdateUserID", SqlDbType.BigInt, 8, projectSalesBiweeklySum.UpdateUserID);
            parameterList.addParameter("@UpdateDate", SqlDbType.DateTime, 8, projectSalesBiweeklySum.UpdateDate);
            parameterList.addParameter("@StatMonthType", SqlDbType.TinyInt, 1, projectSalesBiweeklySum.StatMonthType);
            parameterList.addParameter("@Remark", SqlDbType.NVarChar, 2000, projectSalesBiweeklySum.Remark);
            parameterList.addParameter("@StatMonthOfWeek", SqlDbType.TinyInt, 1, projectSalesBiweeklySum.StatMonthOfWeek);
            parameterList.addParameter("@FileID", SqlDbType.BigInt, 8, projectSalesBiweeklySum.FileID);
            System.Text.StringBuilder strSql = new StringBuilder();
            // The statement is parameterised, so the entity values are passed as parameters and
            // not written into the SQL text.
            strSql.AppendLine("Update Sales_BPM_ProjectSalesBiweeklySum set Title=@Title,StatMonth=@StatMonth,StatDateBegin=@StatDateBegin,StatDateEnd=@StatDateEnd,Area2CompanyIDs=@Area2CompanyIDs,CreateUserID=@CreateUserID,CreateDate=@CreateDate,UpdateUserID=@UpdateUserID,UpdateDate=@UpdateDate,StatMonthType=@StatMonthType,Remark=@Remark,StatMonthOfWeek=@StatMonthOfWeek,FileID=@FileID");
            strSql.AppendLine("where ID=@ID");
            ReturnCode rs = DataSource.Execute(strSql.ToString(), parameterList);
            return rs;
        }


        /// <summary>
        /// 楼盘双周统计事件 根据主键删除数据
        /// </summary>
        /// <param name="ids">主键值(逗号分割)</param>
        public ReturnCode Delete(string ids)
        {
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@ErrMsg", SqlDbType.NVarChar, 50);
            // ids is a comma-separated list of keys, for example "3,8,12". Its parsing is done
            // inside the delete procedure.
            parameterList.addParameter("@IDs", SqlDbType.NVarChar, 4000, ids);
            ReturnCode rs = DataSource.RunProc("Sales_BPM_ProjectSalesBiweeklySum_Delete", parameterList);
            // Only a negative code replaces Summary, so on success any text in @ErrMsg is ignored.
            if (rs.Code < 0) rs.Summary = parameterList.getParameter(0).Value.ToString();
            return rs;
        }

        /// <summary>
        /// 楼盘双周统计事件 根据主键删除一条数据
        /// </summary>
        /// <param name="id">主键值</param>
        public ReturnCode Delete(long id)
        {
            // A single key is sent as a one-item list, so a single delete and a bulk delete run
            // the same procedure.
            return Delete(id.ToString());
        }

        /// <summary>
        /// 楼盘双周统计事件 根据主键ID得到一个实体类
        /// </summary>
        /// <param name="id">主键值</param>
        public ProjectSalesBiweeklySumEntity GetEntity(long id)
        {
            // Get returns an empty table when no row has this ID, and dt.Rows[0] then throws.
            // Callers must pass an existing ID.
            System.Data.DataTable dt = Get(id);
            return ConvertEntity(dt.Rows[0]);
        }

        /// <summary>
        /// 楼盘双周统计事件 根据获取分割后多行数据
        /// </summary>
        /// <param name="pageSize">每页大小</param>
        /// <param name="currentPage">索引</param>
        /// <param name="condition">查询条件{不带where关键字}</param>
        /// <param name="orderby">排序条件不带order by {示例:id desc}</param>
        /// <param name="totalCount">总行数</param>
        /// <returns>楼盘双周统计事件实体集</returns>
        public List<ProjectSalesBiweeklySumEntity> GetListByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // totalCount is the full match count reported by the procedure, not the number of rows
            // on this page.
            System.Data.DataTable dt = GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);
            List<ProjectSalesBiweeklySumEntity> entityList = new List<ProjectSalesBiweeklySumEntity>();
            foreach (System.Data.DataRow dr in dt.Rows)
            {
                // Each row must contain every column ConvertEntity reads, including CreateUserName
                // and UpdateUserName, or the row indexer throws.
                ProjectSalesBiweeklySumEntity d_entity = ConvertEntity(dr);
                entityList.Add(d_entity);
            }
            return entityList;
        }

        /// <summary>
        /// 插入数据 键值表
        /// </summary>
        /// <param name="ht">键值表</param>
        /// <param name="id">新增的id</param>
        public ReturnCode Insert(Hashtable ht, out long id)
        {
            // The same enumeration adds the column list and the value list in one pass, so each
            // column name and its value land in matching positions whatever order the Hashtable
            // yields.
            System.Collections.IDictionaryEnumerator idenum = ht.GetEnumerator();
            StringBuilder strSql = new StringBuilder();
            StringBuilder strKeys = new StringBuilder();
            StringBuilder strValues = new StringBuilder();

            while (idenum.MoveNext())
            {
                // Each key is wrapped in square brackets after spaces are removed and ']' is
                // doubled. For example, the key "Title" becomes "[Title],".
                strKeys.Append("[" + PublicFuction.CStrToSqlStr(idenum.Key.ToString()).Replace(" ", "").Replace("]", "]]") + "],");
                // A value that is exactly the empty string becomes SQL Null. Whitespace-only text
                // is kept as a quoted string here, whereas Update(Hashtable) trims before it
                // checks. Values must not be null, because ToString() is called on each one.
                if (!idenum.Value.ToString().Equals(""))
                {
                    // The value is passed through PublicFuction.CStrToSqlStr and written as a
                    // quoted literal, followed by a comma separator.
                    strValues.Append("'" + PublicFuction.CStrToSqlStr(idenum.Value.ToString()) + "',");
                }
                else
                {
                    strValues.Append("Null,");
                }
            }

            // With no entries, no statement text is built at all.
            if (strKeys.Length > 0)
            {
                strSql.AppendLine("Insert into Sales_BPM_ProjectSalesBiweeklySum ");
                strSql.AppendLine("(");
                // Substring drops the trailing comma left by the loop. For example,
                // "[Title],[Remark]," becomes "[Title],[Remark]".
                strSql.AppendLine(strKeys.ToString().Substring(0, strKeys.ToString().Length - 1));
                strSql.AppendLine(")");
                strSql.AppendLine("values");
                strSql.AppendLine("(");
                strSql.AppendLine(strValues.ToString().Substring(0, strValues.ToString().Length - 1));
                strSql.AppendLine(")");
                // SCOPE_IDENTITY() returns the identity value created by this INSERT in the same
                // scope, so the batch yields the new key as a one-cell result.
                strSql.AppendLine("select SCOPE_IDENTITY()");
            }

            DataTable dt = new DataTable();
            // The statement runs with no parameters, because all values are already in the text.
            ReturnCode rs = DataSource.Query(strSql.ToString(), null, dt);
            // A missing result row gives id 0, matching the entity-based Insert.
            id = dt.Rows.Count > 0 ? PublicFuction.CNullToInt64(dt.Rows[0][0]) : 0;
            return rs;
        }

        /// <summary>
        /// 更新数据 键值表
        /// </summary>
        /// <param name="ht">键值表</param>
        /// <param name="id">更新的id</param>
        public ReturnCode Update(Hashtable ht, long id)
        {
            StringBuilder strSql = new StringBuilder();
            IDictionaryEnumerator idenum = ht.GetEnumerator();
            strSql.AppendLine("Update Sales_BPM_ProjectSalesBiweeklySum Set");
            // k only marks the first field, so that a comma goes before every field except the
            // first one.
            int k = 1;
            while (idenum.MoveNext())
            {
                if (k > 1) { strSql.Append(","); } else { k++; }
                // Only ']' in the key is doubled, so each key must be an exact column name.
                strSql.Append("[" + idenum.Key.ToString().Replace("]", "]]") + "]=");
                // Values that are empty after trimming become Null. For example, {Title:"B",
                // Remark:" "} with id 7 builds "Set" then "[Title]='B',[Remark]=Null where ID=7"
                // (the field order follows the Hashtable).
                if (!idenum.Value.ToString().Trim().Equals(""))
                {
                    // Single quotes inside the value are doubled, so "O'Neil" is written as
                    // 'O''Neil'.
                    strSql.Append("'" + idenum.Value.ToString().Replace("'", "''") + "'");
                }
                else
                {
                    strSql.Append("Null");
                }
            }
            // strSql already holds the "Update ... Set" line, so this test is always true and the
            // where clause is always added.
            if (strSql.Length > 0)
            {
                // id is a long, so it is written as plain digits.
                strSql.AppendLine(" where ID=" + id);
            }
            ReturnCode rs = DataSource.Execute(strSql.ToString(), null);
            return rs;
        }

        #endregion

        /// <summary>
        /// 获取流程发起人信息
        /// </summary>
        public System.Data.DataTable GetFlowUserInfo(long userID)
        {
            // The user's department name, ancestor name and a display string come back in one row.
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@UserID", SqlDbType.BigInt, 8, userID);
            // The left join still returns a user with no matching department, with the department
            // columns as NULL. With SQL Server's default null concatenation, UserFlowName is then
            // NULL as well. For example, AncestorName "HQ/Sales", Account "u01" and UserName "N"
            // give "HQ/Sales(u01)--N".
            string sql = @"select a.UserID,a.UserName,a.Account,b.DepartmentName,b.AncestorName,(b.AncestorName+'('+a.Account+')'+'--'+a.UserName) UserFlowName 
from System_Users a left join System_Department b on a.DepartmentID=b.DepartmentID where a.UserID=@UserID";
            DataTable dt = new DataTable();
            // The ReturnCode of the query is not used. An empty table means that no user has this
            // ID.
            DataSource.Query(sql, parameterList, dt);
            return dt;
        }

        /// <summary>
        /// 获取双周统计内容
        /// </summary>
        /// <param name="sumID">双周统计ID</param>
        public System.Data.DataTable BiweeklyHouseGetBySumID(long sumID,long userID)
        {
            // Page index 0 and page size 99999 ask for one large page, and the total count is
            // thrown away. For example, sumID 15 sends the condition " and A.BiweeklySumID=15".
            int count = 0;
            // The condition is a fragment that starts with " and " and uses the alias A, so it
            // must fit the where clause inside the query procedure. The userID passed here is
            // forwarded to that procedure.
            return this.BiweeklyHouseGetByQuery(99999, 0, " and A.BiweeklySumID=" + sumID, "", out count, userID);
        }

        /// <summary>
        /// 获取统计项目
        /// </summary>
        public System.Data.DataTable BiweeklyHouseGet(long biweeklyHouseID)
        {
            // Unlike BiweeklyHouseGetBySumID, this call uses the overload that sends @UserID as 0.
            int count = 0;
            // The item ID is a long, so the condition holds only digits. For example, ID 9 gives "
            // and A.ID=9".
            return this.BiweeklyHouseGetByQuery(99999, 0, " and A.ID="+biweeklyHouseID, "", out count);
        }

        /// <summary>
        /// 校验送审项目是否符合条件
        /// </summary>
        /// <param name="biweeklyHouseID">双周统计项目（楼盘）ID</param>
        /// <returns>返回结果</returns>
        public ReturnCode BiweeklyHouseSendFlowValidate(long biweeklyHouseID)
        {
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@ErrMsg", SqlDbType.NVarChar, 50);
            parameterList.addParameter("@BiweeklyHouseID", SqlDbType.BigInt, 8, biweeklyHouseID);

            // Pass or fail is carried by rs.Code, and a negative code means the item does not meet
            // the conditions for sending.
            ReturnCode rs = DataSource.RunProc("Sales_BPM_ProjectSalesBiweeklyHouse_SendFlowValidate", parameterList);
            if (rs.Code < 0) rs.Summary = parameterList.getParameter(0).Value.ToString();
            return rs;
        }

        /// <summary>
        /// 获取统计项目
        /// </summary>
        private System.Data.DataTable BiweeklyHouseGetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount,long userID)
        {
            // Parameter names and sizes match GetByQuery, with an extra @UserID for the item query
            // procedure.
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            parameterList.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            parameterList.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            parameterList.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);
            parameterList.addParameter("@UserID", SqlDbType.BigInt, 8, userID);

            System.Data.DataSet ds = new System.Data.DataSet();
            // The procedure must return two tables: the page rows first, then a table whose first
            // cell is the total count. If there is no second table, ds.Tables[1] throws.
            ReturnCode rs = DataSource.RunProc("Sales_BPM_ProjectSalesBiweeklyHouse_GetByQuery", parameterList, ds);
            // The count is read from the second table, which is separate from the rows of the
            // page.
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }

        private System.Data.DataTable BiweeklyHouseGetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // userID 0 is sent when no user is given. What 0 means is decided by the procedure.
            return this.BiweeklyHouseGetByQuery(pageSize, currentPage, condition, orderby, out totalCount, 0);
        }

        /// <summary>
        /// 添加统计项
        /// </summary>
        /// <param name="sumID">上级主单据ID</param>
        /// <param name="area2CompanyIDs">统计项目范围</param>
        /// <param name="userID">当前用户ID</param>
        /// <returns>返回结果</returns>
        public ReturnCode BiweeklyHouseInsert(long sumID ,string area2CompanyIDs,long userID)
        {
            ReturnCode rs = new ReturnCode();
            ParameterList pl = new ParameterList();
            // Here @ErrMsg is 1000 characters wide, unlike the 50 used by the other procedures in
            // this class, so longer messages can come back from this insert.
            pl.addParameter("@ErrMsg", SqlDbType.NVarChar, 1000);
            pl.addParameter("@BiweeklySumID", SqlDbType.BigInt, 8, sumID);
            // The area/company ID list is passed through as text (VarChar 8000). Its format is
            // whatever the insert procedure parses.
            pl.addParameter("@Area2CompanyIDs", SqlDbType.VarChar, 8000, area2CompanyIDs);
            pl.addParameter("@UserID", SqlDbType.BigInt, 8, userID);
            // The procedure creates the item rows under sumID for the given range, with userID as
            // the acting user.
            rs = DataSource.RunProc("Sales_BPM_ProjectSalesBiweeklyHouse_Insert", pl);
            if (rs.Code < 0)
            {
                // Index 0 is @ErrMsg, because it was added first.
                rs.Summary = pl.getParameter(0).Value.ToString();
            }
            return rs;
        }

        /// <summary>
        /// 删除统计项
        /// </summary>
        /// <param name="biweeklyHouseIDs">统计项ID(逗号分割)</param>
        public ReturnCode BiweeklyHouseDelete(string biweeklyHouseIDs, long userID)
        {
            ReturnCode rs = new ReturnCode();
            ParameterList pl = new ParameterList();
            pl.addParameter("@ErrMsg", SqlDbType.NVarChar, 50);
            // biweeklyHouseIDs is a comma-separated key list, passed as VarChar 8000 to the delete
            // procedure.
            pl.addParameter("@BiweeklyHouseIDs", SqlDbType.VarChar, 8000, biweeklyHouseIDs);
            pl.addParameter("@UserID", SqlDbType.BigInt, 8, userID);
            rs = DataSource.RunProc("Sales_BPM_ProjectSalesBiweeklyHouse_Delete", pl);
            if (rs.Code < 0)
            {
                // Index 0 is @ErrMsg, because it was added first.
                rs.Summary = pl.getParameter(0).Value.ToString();
            }
            return rs;
        }

        /// <summary>
        /// 获取最新的统计信息
        /// </summary>
        public System.Data.DataTable BiweeklyHouseGetLastest(long userID)
        {
            // rs holds the procedure result but is not returned. Callers only see the table, which
            // is empty when the call fills nothing.
            ReturnCode rs = new ReturnCode();
            ParameterList pl = new ParameterList();
            pl.addParameter("@UserID", SqlDbType.BigInt, 8, userID);
            System.Data.DataTable dt = new DataTable();
            // Only the first result table of the procedure goes into dt.
            rs = DataSource.RunProc("Sales_BPM_ProjectSalesBiweeklyHouse_GetLastest", pl, dt);
            return dt;
        }

        /// <summary>
        /// 获取销售总结-区域
        /// </summary>
        public System.Data.DataTable ActSumArea(string statDateBegin_B, string statDateBegin_E, string statDateEnd_B, string statDateEnd_E, string statMonth, string statMonthType, string statMonthOfWeek, string areaIDs, long userID)
        {
            // The seven filter values are passed as VarChar(50) text, not as typed dates or
            // numbers, so their format is whatever the procedure parses. An empty string is sent
            // as-is.
            ParameterList pl = new ParameterList();
            pl.addParameter("@StatDateBegin_B", SqlDbType.VarChar, 50, statDateBegin_B);
            pl.addParameter("@StatDateBegin_E", SqlDbType.VarChar, 50, statDateBegin_E);
            pl.addParameter("@StatDateEnd_B", SqlDbType.VarChar, 50, statDateEnd_B);
            pl.addParameter("@StatDateEnd_E", SqlDbType.VarChar, 50, statDateEnd_E);
            pl.addParameter("@StatMonth", SqlDbType.VarChar, 50, statMonth);
            pl.addParameter("@StatMonthType", SqlDbType.VarChar, 50, statMonthType);
            pl.addParameter("@StatMonthOfWeek", SqlDbType.VarChar, 50, statMonthOfWeek);
            // @AreaIDs (VarChar 500) is the only parameter this area variant has beyond ActSumAll.
            // The *Area and *All pairs below differ in the same way.
            pl.addParameter("@AreaIDs", SqlDbType.VarChar, 500, areaIDs);
            pl.addParameter("@UserID", SqlDbType.BigInt, 8, userID);
            DataTable dt = new DataTable();
            // The ReturnCode is not surfaced, so a failed call looks like an empty table to the
            // caller.
            ReturnCode rs = DataSource.RunProc("Sales_BPM_ProjectSalesBiweekly_ActSumArea", pl, dt);
            return dt;
        }

        /// <summary>
        /// 获取销售总结-全国
        /// </summary>
        public System.Data.DataTable ActSumAll(string statDateBegin_B, string statDateBegin_E, string statDateEnd_B, string statDateEnd_E, string statMonth, string statMonthType, string statMonthOfWeek, long userID)
        {
            // Same filter parameters as ActSumArea, without @AreaIDs.
            ParameterList pl = new ParameterList();
            pl.addParameter("@StatDateBegin_B", SqlDbType.VarChar, 50, statDateBegin_B);
            pl.addParameter("@StatDateBegin_E", SqlDbType.VarChar, 50, statDateBegin_E);
            pl.addParameter("@StatDateEnd_B", SqlDbType.VarChar, 50, statDateEnd_B);
            pl.addParameter("@StatDateEnd_E", SqlDbType.VarChar, 50, statDateEnd_E);
            pl.addParameter("@StatMonth", SqlDbType.VarChar, 50, statMonth);
            pl.addParameter("@StatMonthType", SqlDbType.VarChar, 50, statMonthType);
            pl.addParameter("@StatMonthOfWeek", SqlDbType.VarChar, 50, statMonthOfWeek);
            pl.addParameter("@UserID", SqlDbType.BigInt, 8, userID);
            DataTable dt = new DataTable();
            // Only the first result table is kept.
            ReturnCode rs = DataSource.RunProc("Sales_BPM_ProjectSalesBiweekly_ActSumAll", pl, dt);
            return dt;
        }

        /// <summary>
        /// 获取业主到访_区域
        /// </summary>
        public System.Data.DataTable OwnerVisitArea(string statDateBegin_B, string statDateBegin_E, string statDateEnd_B, string statDateEnd_E, string statMonth, string statMonthType, string statMonthOfWeek, string areaIDs, long userID)
        {
            // Parameter list identical to ActSumArea, sent to the owner-visit area procedure.
            ParameterList pl = new ParameterList();
            pl.addParameter("@StatDateBegin_B", SqlDbType.VarChar, 50, statDateBegin_B);
            pl.addParameter("@StatDateBegin_E", SqlDbType.VarChar, 50, statDateBegin_E);
            pl.addParameter("@StatDateEnd_B", SqlDbType.VarChar, 50, statDateEnd_B);
            pl.addParameter("@StatDateEnd_E", SqlDbType.VarChar, 50, statDateEnd_E);
            pl.addParameter("@StatMonth", SqlDbType.VarChar, 50, statMonth);
            pl.addParameter("@StatMonthType", SqlDbType.VarChar, 50, statMonthType);
            pl.addParameter("@StatMonthOfWeek", SqlDbType.VarChar, 50, statMonthOfWeek);
            pl.addParameter("@AreaIDs", SqlDbType.VarChar, 500, areaIDs);
            pl.addParameter("@UserID", SqlDbType.BigInt, 8, userID);
            DataTable dt = new DataTable();
            // Only the first result table is kept, and the ReturnCode is not returned.
            ReturnCode rs = DataSource.RunProc("Sales_BPM_ProjectSalesBiweekly_OwnerVisitArea", pl, dt);
            return dt;
        }

        /// <summary>
        /// 获取业主到访_全国
        /// </summary>
        public System.Data.DataTable OwnerVisitAll(string statDateBegin_B, string statDateBegin_E, string statDateEnd_B, string statDateEnd_E, string statMonth, string statMonthType, string statMonthOfWeek, long userID)
        {
            // Parameter list identical to ActSumAll, sent to the nationwide owner-visit procedure.
            ParameterList pl = new ParameterList();
            pl.addParameter("@StatDateBegin_B", SqlDbType.VarChar, 50, statDateBegin_B);
            pl.addParameter("@StatDateBegin_E", SqlDbType.VarChar, 50, statDateBegin_E);
            pl.addParameter("@StatDateEnd_B", SqlDbType.VarChar, 50, statDateEnd_B);
            pl.addParameter("@StatDateEnd_E", SqlDbType.VarChar, 50, statDateEnd_E);
            pl.addParameter("@StatMonth", SqlDbType.VarChar, 50, statMonth);
            pl.addParameter("@StatMonthType", SqlDbType.VarChar, 50, statMonthType);
            pl.addParameter("@StatMonthOfWeek", SqlDbType.VarChar, 50, statMonthOfWeek);
            pl.addParameter("@UserID", SqlDbType.BigInt, 8, userID);
            DataTable dt = new DataTable();
            // Only the first result table is kept.
            ReturnCode rs = DataSource.RunProc("Sales_BPM_ProjectSalesBiweekly_OwnerVisitAll", pl, dt);
            return dt;
        }

        /// <summary>
        /// 获取实际开工销售巡查_区域
        /// </summary>
        public System.Data.DataTable ActVisitArea(string statDateBegin_B, string statDateBegin_E, string statDateEnd_B, string statDateEnd_E, string statMonth, string statMonthType, string statMonthOfWeek, string areaIDs, long userID)
        {
            // Parameter list identical to ActSumArea, sent to the ActVisitArea procedure.
            ParameterList pl = new ParameterList();
            pl.addParameter("@StatDateBegin_B", SqlDbType.VarChar, 50, statDateBegin_B);
            pl.addParameter("@StatDateBegin_E", SqlDbType.VarChar, 50, statDateBegin_E);
            pl.addParameter("@StatDateEnd_B", SqlDbType.VarChar, 50, statDateEnd_B);
            pl.addParameter("@StatDateEnd_E", SqlDbType.VarChar, 50, statDateEnd_E);
            pl.addParameter("@StatMonth", SqlDbType.VarChar, 50, statMonth);
            pl.addParameter("@StatMonthType", SqlDbType.VarChar, 50, statMonthType);
            pl.addParameter("@StatMonthOfWeek", SqlDbType.VarChar, 50, statMonthOfWeek);
            pl.addParameter("@AreaIDs", SqlDbType.VarChar, 500, areaIDs);
            pl.addParameter("@UserID", SqlDbType.BigInt, 8, userID);
            DataTable dt = new DataTable();
            // Only the first result table is kept, and the ReturnCode is not returned.
            ReturnCode rs = DataSource.RunProc("Sales_BPM_ProjectSalesBiweekly_ActVisitArea", pl, dt);
            return dt;
        }

        /// <summary>
        /// 获取实际开工销售巡查_全国
        /// </summary>
        public System.Data.DataTable ActVisitAll(string statDateBegin_B, string statDateBegin_E, string statDateEnd_B, string statDateEnd_E, string statMonth, string statMonthType, string statMonthOfWeek, long userID)
        {
            // Parameter list identical to ActSumAll, sent to the ActVisitAll procedure.
            ParameterList pl = new ParameterList();
            pl.addParameter("@StatDateBegin_B", SqlDbType.VarChar, 50, statDateBegin_B);
            pl.addParameter("@StatDateBegin_E", SqlDbType.VarChar, 50, statDateBegin_E);
            pl.addParameter("@StatDateEnd_B", SqlDbType.VarChar, 50, statDateEnd_B);
            pl.addParameter("@StatDateEnd_E", SqlDbType.VarChar, 50, statDateEnd_E);
            pl.addParameter("@StatMonth", SqlDbType.VarChar, 50, statMonth);
            pl.addParameter("@StatMonthType", SqlDbType.VarChar, 50, statMonthType);
            pl.addParameter("@StatMonthOfWeek", SqlDbType.VarChar, 50, statMonthOfWeek);
            pl.addParameter("@UserID", SqlDbType.BigInt, 8, userID);
            DataTable dt = new DataTable();
            // Only the first result table is kept.
            ReturnCode rs = DataSource.RunProc("Sales_BPM_ProjectSalesBiweekly_ActVisitAll", pl, dt);
            return dt;
        }

        /// <summary>
        /// 获取准现房销售巡查_区域
        /// </summary>
        public System.Data.DataTable ForVisitArea(string statDateBegin_B, string statDateBegin_E, string statDateEnd_B, string statDateEnd_E, string statMonth, string statMonthType, string statMonthOfWeek, string areaIDs, long userID)
        {
            // Parameter list identical to ActSumArea, sent to the ForVisitArea procedure.
            ParameterList pl = new ParameterList();
            pl.addParameter("@StatDateBegin_B", SqlDbType.VarChar, 50, statDateBegin_B);
            pl.addParameter("@StatDateBegin_E", SqlDbType.VarChar, 50, statDateBegin_E);
            pl.addParameter("@StatDateEnd_B", SqlDbType.VarChar, 50, statDateEnd_B);
            pl.addParameter("@StatDateEnd_E", SqlDbType.VarChar, 50, statDateEnd_E);
            pl.addParameter("@StatMonth", SqlDbType.VarChar, 50, statMonth);
            pl.addParameter("@StatMonthType", SqlDbType.VarChar, 50, statMonthType);
            pl.addParameter("@StatMonthOfWeek", SqlDbType.VarChar, 50, statMonthOfWeek);
            pl.addParameter("@AreaIDs", SqlDbType.VarChar, 500, areaIDs);
            pl.addParameter("@UserID", SqlDbType.BigInt, 8, userID);
            DataTable dt = new DataTable();
            // Only the first result table is kept, and the ReturnCode is not returned.
            ReturnCode rs = DataSource.RunProc("Sales_BPM_ProjectSalesBiweekly_ForVisitArea", pl, dt);
            return dt;
        }

        /// <summary>
        /// 获取准现房销售巡查_全国
        /// </summary>
        public System.Data.DataTable ForVisitAll(string statDateBegin_B, string statDateBegin_E, string statDateEnd_B, string statDateEnd_E, string statMonth, string statMonthType, string statMonthOfWeek, long userID)
        {
            // Parameter list identical to ActSumAll, sent to the ForVisitAll procedure.
            ParameterList pl = new ParameterList();
            pl.addParameter("@StatDateBegin_B", SqlDbType.VarChar, 50, statDateBegin_B);
            pl.addParameter("@StatDateBegin_E", SqlDbType.VarChar, 50, statDateBegin_E);
            pl.addParameter("@StatDateEnd_B", SqlDbType.VarChar, 50, statDateEnd_B);
            pl.addParameter("@StatDateEnd_E", SqlDbType.VarChar, 50, statDateEnd_E);
            pl.addParameter("@StatMonth", SqlDbType.VarChar, 50, statMonth);
            pl.addParameter("@StatMonthType", SqlDbType.VarChar, 50, statMonthType);
            pl.addParameter("@StatMonthOfWeek", SqlDbType.VarChar, 50, statMonthOfWeek);
            pl.addParameter("@UserID", SqlDbType.BigInt, 8, userID);
            DataTable dt = new DataTable();
            // Only the first result table is kept.
            ReturnCode rs = DataSource.RunProc("Sales_BPM_ProjectSalesBiweekly_ForVisitAll", pl, dt);
            return dt;
        }

        /// <summary>
        /// 获取展示区考核情况_区域
        /// </summary>
        public System.Data.DataTable TrainVisitArea(string statDateBegin_B, string statDateBegin_E, string statDateEnd_B, string statDateEnd_E, string statMonth, string statMonthType, string statMonthOfWeek, string areaIDs, long userID)
        {
            // Parameter list identical to ActSumArea, sent to the TrainVisitArea procedure.
            ParameterList pl = new ParameterList();
            pl.addParameter("@StatDateBegin_B", SqlDbType.VarChar, 50, statDateBegin_B);
            pl.addParameter("@StatDateBegin_E", SqlDbType.VarChar, 50, statDateBegin_E);
            pl.addParameter("@StatDateEnd_B", SqlDbType.VarChar, 50, statDateEnd_B);
            pl.addParameter("@StatDateEnd_E", SqlDbType.VarChar, 50, statDateEnd_E);
            pl.addParameter("@StatMonth", SqlDbType.VarChar, 50, statMonth);
            pl.addParameter("@StatMonthType", SqlDbType.VarChar, 50, statMonthType);
            pl.addParameter("@StatMonthOfWeek", SqlDbType.VarChar, 50, statMonthOfWeek);
            pl.addParameter("@AreaIDs", SqlDbType.VarChar, 500, areaIDs);
            pl.addParameter("@UserID", SqlDbType.BigInt, 8, userID);
            DataTable dt = new DataTable();
            // Only the first result table is kept, and the ReturnCode is not returned.
            ReturnCode rs = DataSource.RunProc("Sales_BPM_ProjectSalesBiweekly_TrainVisitArea", pl, dt);
            return dt;
        }

        /// <summary>
        /// 获取展示区考核情况_全国
        /// </summary>
        public System.Data.DataTable TrainVisitAll(string statDateBegin_B, string statDateBegin_E, string statDateEnd_B, string statDateEnd_E, string statMonth, string statMonthType, string statMonthOfWeek, long userID)
        {
            // Parameter list identical to ActSumAll, sent to the TrainVisitAll procedure.
            ParameterList pl = new ParameterList();
            pl.addParameter("@StatDateBegin_B", SqlDbType.VarChar, 50, statDateBegin_B);
            pl.addParameter("@StatDateBegin_E", SqlDbType.VarChar, 50, statDateBegin_E);
            pl.addParameter("@StatDateEnd_B", SqlDbType.VarChar, 50, statDateEnd_B);
            pl.addParameter("@StatDateEnd_E", SqlDbType.VarChar, 50, statDateEnd_E);
            pl.addParameter("@StatMonth", SqlDbType.VarChar, 50, statMonth);
            pl.addParameter("@StatMonthType", SqlDbType.VarChar, 50, statMonthType);
            pl.addParameter("@StatMonthOfWeek", SqlDbType.VarChar, 50, statMonthOfWeek);
            pl.addParameter("@UserID", SqlDbType.BigInt, 8, userID);
            DataTable dt = new DataTable();
            // Only the first result table is kept.
            ReturnCode rs = DataSource.RunProc("Sales_BPM_ProjectSalesBiweekly_TrainVisitAll", pl, dt);
            return dt;
        }

        /// <summary>
        /// 预估满足现房完成情况
        /// </summary>
        public System.Data.DataTable EstimateComplete(string statDateBegin_B, string statDateBegin_E, string statDateEnd_B, string statDateEnd_E, string statMonth, string statMonthType, string statMonthOfWeek, long userID)
        {
            // Same parameters as the nationwide report methods. This method has no area variant.
            ParameterList pl = new ParameterList();
            pl.addParameter("@StatDateBegin_B", SqlDbType.VarChar, 50, statDateBegin_B);
            pl.addParameter("@StatDateBegin_E", SqlDbType.VarChar, 50, statDateBegin_E);
            pl.addParameter("@StatDateEnd_B", SqlDbType.VarChar, 50, statDateEnd_B);
            pl.addParameter("@StatDateEnd_E", SqlDbType.VarChar, 50, statDateEnd_E);
            pl.addParameter("@StatMonth", SqlDbType.VarChar, 50, statMonth);
            pl.addParameter("@StatMonthType", SqlDbType.VarChar, 50, statMonthType);
            pl.addParameter("@StatMonthOfWeek", SqlDbType.VarChar, 50, statMonthOfWeek);
            pl.addParameter("@UserID", SqlDbType.BigInt, 8, userID);
            DataTable dt = new DataTable();
            // Only the first result table is kept, and the ReturnCode is not returned.
            ReturnCode rs = DataSource.RunProc("Sales_BPM_ProjectSalesBiweekly_EstimateComplete", pl, dt);
            return dt;
        }

        #region 内部函数
        /// <summary>
        /// 获取一条数据
        /// </summary>
        /// <param name="id">主键值</param>
        private System.Data.DataTable Get(long id)
        {
            System.Text.StringBuilder strSql = new StringBuilder();
            // The table is joined twice to System_Users, under two aliases, so that both the
            // creator's and the updater's names come back as CreateUserName and UpdateUserName.
            // ConvertEntity needs both columns.
            strSql.AppendLine("select a.*,a6.UserName as CreateUserName,a8.UserName as UpdateUserName from Sales_BPM_ProjectSalesBiweeklySum a ");
            // Left joins keep the summary row even when a user ID has no user. The name columns
            // are then NULL and map to empty strings.
            strSql.AppendLine("          left join System_Users a6 on a.CreateUserID=a6.UserID ");
            strSql.AppendLine("          left join System_Users a8 on a.UpdateUserID=a8.UserID ");
            // id is a long, so it is written as plain digits. For example, 42 gives "where
            // a.Id=42".
            strSql.AppendLine("where a.Id=" + id);
            System.Data.DataTable dt = new DataTable();
            DataSource.Query(strSql.ToString(), null, dt);
            return dt;
        }

        /// <summary>
        ///  内部转换方法
        /// </summary>
        /// <param name="dr">行数据</param>
        /// <returns>楼盘双周统计事件实体</returns>
        private ProjectSalesBiweeklySumEntity ConvertEntity(System.Data.DataRow dr)
        {
            ProjectSalesBiweeklySumEntity projectSalesBiweeklySumEntity = new ProjectSalesBiweeklySumEntity();
            // DBNull.ToString() returns the empty string, so each nullable column is parsed only
            // when it is not empty. A NULL column leaves the entity's default value.
            if (dr["ID"].ToString() != "")
            {
                // long.Parse reads the text form of the value. For example, a BIGINT 42 becomes
                // "42" and parses back to 42.
                projectSalesBiweeklySumEntity.ID = long.Parse(dr["ID"].ToString());
            }
            // String columns are copied directly. NULL becomes "", not null.
            projectSalesBiweeklySumEntity.Title = dr["Title"].ToString();
            if (dr["StatMonth"].ToString() != "")
            {
                // The DateTime is turned into text and parsed back with the same current culture,
                // which brings back the value to the second. Fractional seconds are dropped by the
                // default text form.
                projectSalesBiweeklySumEntity.StatMonth = DateTime.Parse(dr["StatMonth"].ToString());
            }
            if (dr["StatDateBegin"].ToString() != "")
            {
                projectSalesBiweeklySumEntity.StatDateBegin = DateTime.Parse(dr["StatDateBegin"].ToString());
            }
            if (dr["StatDateEnd"].ToString() != "")
            {
                projectSalesBiweeklySumEntity.StatDateEnd = DateTime.Parse(dr["StatDateEnd"].ToString());
            }
            projectSalesBiweeklySumEntity.Area2CompanyIDs = dr["Area2CompanyIDs"].ToString();
            if (dr["CreateUserID"].ToString() != "")
            {
                projectSalesBiweeklySumEntity.CreateUserID = long.Parse(dr["CreateUserID"].ToString());
            }
            // CreateUserName and UpdateUserName are not columns of the summary table itself. The
            // row must come from a query that adds them, such as Get, or this indexer throws.
            projectSalesBiweeklySumEntity.CreateUserName = dr["CreateUserName"].ToString();
            if (dr["CreateDate"].ToString() != "")
            {
                projectSalesBiweeklySumEntity.CreateDate = DateTime.Parse(dr["CreateDate"].ToString());
            }
            if (dr["UpdateUserID"].ToString() != "")
            {
                projectSalesBiweeklySumEntity.UpdateUserID = long.Parse(dr["UpdateUserID"].ToString());
            }
            projectSalesBiweeklySumEntity.UpdateUserName = dr["UpdateUserName"].ToString();
            if (dr["UpdateDate"].ToString() != "")
            {
                projectSalesBiweeklySumEntity.UpdateDate = DateTime.Parse(dr["UpdateDate"].ToString());
            }
            if (dr["StatMonthType"].ToString() != "")
            {
                // byte.Parse accepts only 0 to 255, which matches the TINYINT range of this
                // column.
                projectSalesBiweeklySumEntity.StatMonthType = byte.Parse(dr["StatMonthType"].ToString());
            }
            projectSalesBiweeklySumEntity.Remark = dr["Remark"].ToString();
            if (dr["StatMonthOfWeek"].ToString() != "")
            {
                projectSalesBiweeklySumEntity.StatMonthOfWeek = byte.Parse(dr["StatMonthOfWeek"].ToString());
            }
            if (dr["FileID"].ToString() != "")
            {
                projectSalesBiweeklySumEntity.FileID = long.Parse(dr["FileID"].ToString());
            }
            return projectSalesBiweeklySumEntity;
        }

        /// <summary>
        /// 查询分页获取结果集
        /// </summary>
        /// <param name="pageSize">每页大小</param>
        /// <param name="currentPage">索引</param>
        /// <param name="condition">查询条件</param>
        /// <param name="orderby">排序条件</param>
        /// <param name="totalCount">返回总数</param>
        private System.Data.DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            ParameterList parameterList = new ParameterList();
            // @PageIndex is filled from currentPage, and the procedure decides whether it counts
            // from 0 or 1.
            parameterList.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            parameterList.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            // condition is written without the where keyword, and orderby without order by, for
            // example "id desc".
            parameterList.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            parameterList.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);
            System.Data.DataSet ds = new System.Data.DataSet();
            // The procedure must return two tables: the page rows, then a table whose first cell
            // is the total count.
            ReturnCode rs = DataSource.RunProc("Sales_BPM_ProjectSalesBiweeklySum_GetByQuery", parameterList, ds);
            // If the second table or its first row is missing, the index throws before any rows
            // are returned.
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }

        /// <summary>
        /// 查询分页获取结果集
        /// </summary>
        /// <param name="pageSize">每页大小</param>
        /// <param name="currentPage">索引</param>
        /// <param name="condition">查询条件</param>
        /// <param name="orderby">排序条件</param>
        private System.Data.DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby)
        {
            // The total count is read and then discarded. Use the five-argument overload when it
            // is needed.
            int totalCount = 0;
            return this.GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);
        }

        /// <summary>
        /// 获取查询结果总数
        /// </summary>
        /// <param name="condition">查询条件</param>
        private int GetByQueryCount(string condition)
        {
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            System.Data.DataSet ds = new System.Data.DataSet();
            // The count procedure takes only the condition and returns the number in the first
            // cell of its first table.
            ReturnCode rs = DataSource.RunProc("Sales_BPM_ProjectSalesBiweeklySum_GetByQueryCount", parameterList, ds);
            // The first cell is converted with PublicFuction.CNullToInt. If the procedure returns
            // no table or no row, the index throws.
            return PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);
        }
        #endregion
    }
}
