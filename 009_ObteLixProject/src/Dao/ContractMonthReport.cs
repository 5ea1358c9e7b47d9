/*
 * Reads and writes monthly project-department meeting reports in
 * Project_ProjectContract_MonthReport, plus the per-company detail rows linked to each report.
 * Writes go either through fixed, typed parameter lists or through SQL built from a Hashtable
 * whose keys become column names. Reads use stored procedures or SELECT statements, and rows are
 * mapped one by one by ConvertEntity into ContractMonthReportEntity. Paged procedures must return
 * the page of rows as the first result set and the total count as the second. Procedures that can
 * fail take @ErrMsg as their first parameter, and its value is copied into ReturnCode.Summary when
 * Code is negative.
 */
using System;
using System.Data;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using COSystemLib;
using COSystemLib.Base;
using ObteLix.Project.Model;


namespace ObteLix.Project.Dao
{

    public class ContractMonthReport : NSDAOBase
    {
        #region Insert
        /// <summary>
        /// 新建项目部会议月报
        /// </summary>
        /// <param name="projectSalesBiweeklySum">项目部会议月报实体</param>
        /// <returns>ReturnCode</returns>
        public ReturnCode Insert(ContractMonthReportEntity projectSalesBiweeklySum, out long id)
        {
            // ID is not passed because the insert procedure creates it and returns it. DateTime
            // and BigInt are declared with size 8, and the text columns with their maximum
            // lengths.
            ParameterList dbParams = new ParameterList();
            dbParams.addParameter("@Title", SqlDbType.NVarChar, 2000, projectSalesBiweeklySum.Title);
            dbParams.addParameter("@StatMonth", SqlDbType.DateTime, 8, projectSalesBiweeklySum.StatMonth);
            dbParams.addParameter("@StatDateBegin", SqlDbType.DateTime, 8, projectSalesBiweeklySum.StatDateBegin);
            dbParams.addParameter("@StatDateEnd", SqlDbType.DateTime, 8, projectSalesBiweeklySum.StatDateEnd);
            dbParams.addParameter("@Area2CompanyIDs", SqlDbType.VarChar, 8000, projectSalesBiweeklySum.Area2CompanyIDs);
            dbParams.addParameter("@CreateUserID", SqlDbType.BigInt, 8, projectSalesBiweeklySum.CreateUserID);
            dbParams.addParameter("@CreateDate", SqlDbType.DateTime, 8, projectSalesBiweeklySum.CreateDate);
            dbParams.addParameter("@UpdateUserID", SqlDbType.BigInt, 8, projectSalesBiweeklySum.UpdateUserID);
            dbParams.addParameter("@UpdateDate", SqlDbType.DateTime, 8, projectSalesBiweeklySum.UpdateDate);
            dbParams.addParameter("@Remark", SqlDbType.NVarChar, 2000, projectSalesBiweeklySum.Remark);
            #region Sql
            StringBuilder sbSql = new StringBuilder();
            DataTable ret = new DataTable();
            // The procedure must return the new key in the first column of the first row. That
            // value becomes the out id.
            ReturnCode rs = DataSource.RunProc("Project_ProjectContract_MonthReport_Insert", dbParams, ret);
            // If the procedure returns no row, id is 0 and the ReturnCode is still returned, so
            // callers can treat 0 as "no key returned".
            if (ret.Rows.Count > 0)
            {
                id = PublicFuction.CNullToInt64(ret.Rows[0][0]);
            }
            else
            {
                id = 0;
            }
            return rs;
            
            #endregion
        }
        #endregion Insert

        #region Update
        /// <summary>
        /// 更新项目部会议月报
        /// </summary>
        /// <param name="projectSalesBiweeklySum">项目部会议月报实体</param>
        /// <returns>ReturnCode</returns>
        public ReturnCode Update(ContractMonthReportEntity projectSalesBiweeklySum)
        {
            // Every column is overwritten, including CreateUserID and CreateDate. The entity must
            // therefore carry the stored creation values, or they are replaced by whatever the
            // entity holds.
            ParameterList dbParams = new ParameterList();
            dbParams.addParameter("@ID", SqlDbType.BigInt, 8, projectSalesBiweeklySum.ID);
            dbParams.addParameter("@Title", SqlDbType.NVarChar, 2000, projectSalesBiweeklySum.Title);
            dbParams.addParameter("@StatMonth", SqlDbType.DateTime, 8, projectSalesBiweeklySum.StatMonth);
            dbParams.addParameter("@StatDateBegin", SqlDbType.DateTime, 8, projectSalesBiweeklySum.StatDateBegin);
            dbParams.addParameter("@StatDateEnd", SqlDbType.DateTime, 8, projectSalesBiweeklySum.StatDateEnd);
            dbParams.addParameter("@Area2CompanyIDs", SqlDbType.VarChar, 8000, projectSalesBiweeklySum.Area2CompanyIDs);
            dbParams.addParameter("@CreateUserID", SqlDbType.BigInt, 8, projectSalesBiweeklySum.CreateUserID);
            dbParams.addParameter("@CreateDate", SqlDbType.DateTime, 8, projectSalesBiweeklySum.CreateDate);
            dbParams.addParameter("@UpdateUserID", SqlDbType.BigInt, 8, projectSalesBiweeklySum.UpdateUserID);
            dbParams.addParameter("@UpdateDate", SqlDbType.DateTime, 8, projectSalesBiweeklySum.UpdateDate);
            dbParams.addParameter("@Remark", SqlDbType.NVarChar, 2000, projectSalesBiweeklySum.Remark);
            #region Sql
            StringBuilder sbSql = new StringBuilder();
            sbSql.AppendLine("Update Project_ProjectContract_MonthReport set Title=@Title,StatMonth=@StatMonth,");
            sbSql.AppendLine("StatDateBegin=@StatDateBegin,StatDateEnd=@StatDateEnd,Area2CompanyIDs=@Area2CompanyIDs,");
            sbSql.AppendLine("CreateUserID=@CreateUserID,CreateDate=@CreateDate,UpdateUserID=@UpdateUserID,");
            sbSql.AppendLine("UpdateDate=@UpdateDate,Remark=@Remark");
            sbSql.AppendLine("where ID=@ID");

            ReturnCode rs = DataSource.Execute(sbSql.ToString(), dbParams);
            return rs;
            #endregion
        }
        #endregion Update

        #region Delete
        /// <summary>
        /// 删除项目部会议月报
        /// </summary>
        /// <param name="ids">用,分开的id串</param>
        /// <returns>ReturnCode</returns>
        public ReturnCode Delete(string ids)
        {
            // @ErrMsg must remain the first parameter because getParameter(0) reads it back after
            // the call. It holds at most 50 characters.
            ParameterList cmdParams = new ParameterList();
            cmdParams.addParameter("@ErrMsg", SqlDbType.NVarChar, 50);
            // ids is a comma-separated list such as "3,7,12", and the procedure splits it itself.
            cmdParams.addParameter("@IDs", SqlDbType.NVarChar, 4000, ids);
            ReturnCode myData = DataSource.RunProc("Project_ProjectContract_MonthReport_Delete", (ParameterList)cmdParams);
            // Only a negative code replaces Summary with the procedure's message. Zero and
            // positive codes pass through unchanged.
            if (myData.Code < 0)
                myData.Summary = cmdParams.getParameter(0).Value.ToString();
            return myData;
        }

        /// <summary>
        /// 删除项目部会议月报
        /// </summary>
        /// <param name="id">项目部会议月报id</param>
        /// <returns>ReturnCode</returns>
        public ReturnCode Delete(long id)
        {
            // A single id becomes a one-element list, e.g. 42 → "42", and takes the same procedure
            // path.
            return Delete(id.ToString());
        }

        #endregion Delete

        #region Get
        /// <summary>
        /// 获取项目部会议月报详细
        /// </summary>
        /// <param name="id">项目部会议月报id</param>
        /// <returns>项目部会议月报实体</returns>
        public ContractMonthReportEntity GetEntity(long id)
        {
            // The id must exist. With no matching row, Rows[0] throws instead of returning null.
            DataTable dt = Get(id);
            return ConvertEntity(dt.Rows[0]);
        }
        #endregion Get

        #region GetListByQuery
        /// <summary>
        /// 获取项目部会议月报
        /// </summary>
        /// <param name="pageSize">每页的记录数</param>
        /// <param name="currentPage">取第几页的数据</param>
        /// <param name="condition">查询条件</param>
        /// <param name="orderby">排序</param>
        /// <param name="totalCount">总记录数</param>
        /// <returns>项目部会议月报实体列表</returns>
        public List<ContractMonthReportEntity> GetListByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // Paging values are passed through unchanged. totalCount comes from the procedure's
            // second result set, not from the number of rows returned here.
            DataTable dt = GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);
            List<ContractMonthReportEntity> retAry = new List<ContractMonthReportEntity>();
            ContractMonthReportEntity ret;
            // The list keeps the row order produced by the procedure's @OrderBy.
            foreach (DataRow row in dt.Rows)
            {
                ret = ConvertEntity(row);
                retAry.Add(ret);
            }
            return retAry;
        }
        #endregion GetListByQuery

        #region 动态添加

        /// <summary>
        /// 插入
        /// </summary>
        /// <returns>ReturnCode</returns>
        public ReturnCode Insert(Hashtable ht, out long id)
        {
            // Hashtable order is not fixed. Columns and values are appended in the same pass, so
            // the two lists stay aligned whatever the order.
            IDictionaryEnumerator iDict = ht.GetEnumerator();
            StringBuilder sbSql = new StringBuilder();
            StringBuilder sbKeys = new StringBuilder();
            StringBuilder sbValues = new StringBuilder();
            ParameterList dbParams = new ParameterList();
            int paramIndex = 0;
            while (iDict.MoveNext())
            {
                // Each key has its spaces removed and any ']' doubled, then is wrapped in
                // brackets. For example, "Remark" becomes "[Remark],".
                sbKeys.Append("[" + PublicFuction.CStrToSqlStr(iDict.Key.ToString()).Replace(" ", "").Replace("]", "]]") + "],");
                // An empty value is written as the literal Null and gets no parameter. paramIndex
                // therefore counts parameters, not columns: {Title:"A", Remark:""} produces
                // "@Value0,Null".
                if (!iDict.Value.ToString().Equals(""))
                {
                    string value = iDict.Value.ToString();
                    sbValues.Append("@Value" + paramIndex + ",");
                    // The parameter size is the value's length. Empty values never reach this
                    // line, so the size is at least 1.
                    dbParams.addParameter("@Value" + paramIndex, SqlDbType.NVarChar, value.Length, value);
                    paramIndex++;
                }
                else
                {
                    sbValues.Append("Null,");
                }
            }
            // With an empty Hashtable no statement is built, and an empty SQL string is sent to
            // Query.
            if (sbKeys.Length > 0)
            {
                sbSql.AppendLine("Insert into Project_ProjectContract_MonthReport ");
                sbSql.AppendLine("(");
                // Substring drops the trailing comma left by the loop. The same is done for the
                // values on the next block.
                sbSql.AppendLine(sbKeys.ToString().Substring(0, sbKeys.ToString().Length - 1));
                sbSql.AppendLine(")");
                sbSql.AppendLine("values");
                sbSql.AppendLine("(");
                sbSql.AppendLine(sbValues.ToString().Substring(0, sbValues.ToString().Length - 1));
                sbSql.AppendLine(")");
                // SCOPE_IDENTITY returns the identity created by this insert in the same batch. It
                // becomes the single cell read back as id.
                sbSql.AppendLine("select SCOPE_IDENTITY()");
            }
            DataTable ret = new DataTable();
            ReturnCode rs = DataSource.Query(sbSql.ToString(), dbParams, ret);
            id = PublicFuction.CNullToInt64(ret.Rows[0][0]);
            return rs;
        }

        /// <summary>
        /// 更新
        /// </summary>
        /// <returns>ReturnCode</returns>
        public ReturnCode Update(Hashtable ht, long id)
        {
            StringBuilder sbSql = new StringBuilder();
            IDictionaryEnumerator iDict = ht.GetEnumerator();
            sbSql.AppendLine("Update Project_ProjectContract_MonthReport Set");

            ParameterList dbParams = new ParameterList();
            int paramIndex = 0;
            // indesx starts at 1. The first key only raises it to 2, and every later key is
            // prefixed with a comma. For example, two keys give "[Title]=@Value0,[Remark]=Null".
            int indesx = 1;
            while (iDict.MoveNext())
            {
                if (indesx > 1)
                {
                    sbSql.Append(",");
                }
                else
                {
                    indesx++;
                }
                // Unlike the Hashtable Insert, the key only has ']' doubled before bracketing.
                // Spaces are not removed and CStrToSqlStr is not applied.
                sbSql.Append("[" + iDict.Key.ToString().Replace("]", "]]") + "]=");
                // The value is trimmed before the test. Whitespace-only values therefore become
                // Null here, whereas Insert would store them as parameters.
                if (!iDict.Value.ToString().Trim().Equals(""))
                {
                    string value = iDict.Value.ToString();
                    sbSql.Append("@Value" + paramIndex);
                    dbParams.addParameter("@Value" + paramIndex, SqlDbType.NVarChar, value.Length, value);
                    paramIndex++;
                }
                else
                {
                    sbSql.Append("Null");
                }
            }
            string ret = string.Empty;
            // The builder already holds the Update line at this point, so the where clause is
            // always appended. id is a long, so only digits are concatenated.
            if (sbSql.Length > 0)
            {
                sbSql.AppendLine(" where ID=" + id);
            }
            ReturnCode rs = DataSource.Execute(sbSql.ToString(), dbParams);
            return rs;
        }
        #endregion

        #region 获取流程用人员默认属性
        /// <summary>
        /// 获取流程用人员默认属性
        /// </summary>
        /// <param name="userID">人员ID</param>
        /// <returns></returns>
        public DataTable GetFlowUserInfo(long userID)
        {
            ParameterList para = new ParameterList();
            para.addParameter("@UserID", SqlDbType.BigInt, 8, userID);
            // UserFlowName is built as AncestorName(Account)--UserName, e.g. "Dept(acc01)--Name".
            // With the left join, a user without a department gets NULL department columns. Under
            // SQL Server's default null concatenation, that also makes UserFlowName NULL.
            string sql = @"select a.UserID,a.UserName,a.Account,b.DepartmentName,b.AncestorName,b.DepartmentID, (b.AncestorName+'('+a.Account+')'+'--'+a.UserName) UserFlowName 
from System_Users a left join System_Department b on a.DepartmentID=b.DepartmentID where a.UserID=@UserID";
            DataTable dt = new DataTable();
            // The ReturnCode is discarded. A failed query or an unknown user yields an empty or
            // unfilled table rather than an error.
            DataSource.Query(sql, para, dt);
            return dt;
        }
        #endregion
        #region 项目部会议月报-明细操作
        /// <summary>
        /// 获取所有项目部
        /// </summary>
        /// <param name="sumID">月报ID主键</param>
        /// <param name="userID">用户ID</param>
        /// <returns></returns>
        public DataTable SubCompanyGetByMonthReportID(long sumID, long userID)
        {
            int totalCount = 0;
            // Page size 99999 with page 0 fetches every detail row of the report in one call. The
            // condition fragment starts with " and ", the form the query procedures take for
            // @Condition.
            return SubCompanyGetByQuery(99999, 0, " and A.MonthReportID=" + sumID, "", out totalCount, userID);
        }
        /// <summary>
        /// 通过主键ID获取月报
        /// </summary>
        /// <param name="biweeklyHouseID">月报明细ID主键</param>
        /// <returns>返回查询结果</returns>
        public DataTable SubCompanyGet(long biweeklyHouseID)
        {
            int totalCount = 0;
            // This path has no user, so the five-argument overload sends @UserID as 0.
            return SubCompanyGetByQuery(99999, 0, " and A.ID=" + biweeklyHouseID, "", out totalCount);
        }
        /// <summary>
        /// 项目部会议月报_发起前验证
        /// </summary>
        /// <param name="biweeklyHouseID">月报主键ID</param>
        /// <returns></returns>
        public ReturnCode SubCompanySendFlowValidate(long biweeklyHouseID)
        {
            ParameterList cmdParams = new ParameterList();
            cmdParams.addParameter("@ErrMsg", SqlDbType.NVarChar, 50);
            // The id is checked by the procedure before a flow is started. Any rejection comes
            // back as a negative Code with @ErrMsg in Summary.
            cmdParams.addParameter("@Report2CompanyID", SqlDbType.BigInt, 8, biweeklyHouseID);

            ReturnCode myData = DataSource.RunProc("Project_ProjectContract_MonthReportSubCompany_SendFlowValidate", (ParameterList)cmdParams);
            if (myData.Code < 0)
                myData.Summary = cmdParams.getParameter(0).Value.ToString();
            return myData;
        }
        /// <summary>
        /// The procedure must return two result sets. Tables[0] holds the rows, and Tables[1] holds
        /// the total count in its first cell; if either set is missing, indexing throws.
        /// </summary>
        private DataTable SubCompanyGetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount, long userID)
        {
            ParameterList parm = new ParameterList();
            parm.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            parm.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            parm.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            parm.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);
            parm.addParameter("@UserID", SqlDbType.BigInt, 8, userID);
            DataSet ds = new DataSet();
            ReturnCode myData = DataSource.RunProc("Project_ProjectContract_MonthReportSubCompany_GetByQuery", (ParameterList)parm, ds);
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }
        private DataTable SubCompanyGetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // 0 is passed as the user for callers that have no user context.
            return SubCompanyGetByQuery(pageSize, currentPage, condition, orderby, out totalCount, 0);
        }

        /// <summary>
        /// 保存全部
        /// </summary>
        /// <param name="sumID">月报ID主键</param>
        /// <param name="area2CompanyIDs">月报ID主键串</param>
        /// <param name="userID">用户ID</param>
        /// <returns></returns>
        public ReturnCode SubCompanyInsert(long sumID, string area2CompanyIDs, long userID)
        {
            // This ReturnCode is replaced by the result of RunProc below.
            ReturnCode retCode = new ReturnCode();
            ParameterList cmdParams = new ParameterList();
            // The message buffer here is 1000 characters, larger than the 50 used by the delete
            // and validate procedures.
            cmdParams.addParameter("@ErrMsg", SqlDbType.NVarChar, 1000);
            cmdParams.addParameter("@MonthReportID", SqlDbType.BigInt, 8, sumID);
            // area2CompanyIDs is a comma-separated id string, and the procedure creates detail
            // rows for the report from it. It is limited to 8000 characters.
            cmdParams.addParameter("@Area2CompanyIDs", SqlDbType.VarChar, 8000, area2CompanyIDs);
            cmdParams.addParameter("@UserID", SqlDbType.BigInt, 8, userID);
            retCode = DataSource.RunProc("Project_ProjectContract_MonthReportSubCompany_Insert", cmdParams);
            if (retCode.Code < 0)
            {
                retCode.Summary = cmdParams.getParameter(0).Value.ToString();
            }
            return retCode;
        }

        /// <summary>
        /// 项目部会议月报_删除
        /// </summary>
        /// <param name="biweeklyHouseIDs">月报ID主键串</param>
        /// <param name="userID">用户ID</param>
        /// <returns></returns>
        public ReturnCode SubCompanyDelete(string biweeklyHouseIDs, long userID)
        {
            ReturnCode retCode = new ReturnCode();
            ParameterList cmdParams = new ParameterList();
            cmdParams.addParameter("@ErrMsg", SqlDbType.NVarChar, 50);
            // Despite the parameter name, the string passed here is the set of detail-row ids
            // given by the caller.
            cmdParams.addParameter("@Area2CompanyIDs", SqlDbType.VarChar, 8000, biweeklyHouseIDs);
            cmdParams.addParameter("@UserID", SqlDbType.BigInt, 8, userID);
            retCode = DataSource.RunProc("Project_ProjectContract_MonthReportSubCompany_Delete", cmdParams);
            if (retCode.Code < 0)
            {
                retCode.Summary = cmdParams.getParameter(0).Value.ToString();
            }
            return retCode;
        }
        /// <summary>
        /// 获取该人上次填写的项目部会议月报
        /// </summary>
        /// <param name="userID">用户ID</param>
        /// <returns></returns>
        public DataTable SubCompanyGetLastest(long userID)
        {
            ReturnCode retCode = new ReturnCode();
            ParameterList cmdParams = new ParameterList();
            cmdParams.addParameter("@UserID", SqlDbType.BigInt, 8, userID);
            DataTable dt = new DataTable();
            // The ReturnCode is not inspected, and the table is returned as filled. When the user
            // has no earlier report, the table may have no rows.
            retCode = DataSource.RunProc("Project_ProjectContract_MonthReportSubCompany_GetLastest", cmdParams, dt);
            return dt;
        }
        #endregion

        #region 私有方法

        #region Get
        /// <summary>
        /// 获取项目部会议月报
        /// </summary>
        /// <param name="id">项目部会议月报id</param>
        /// <returns>项目部会议月报</returns>
        private DataTable Get(long id)
        {
            StringBuilder sbSql = new StringBuilder();
            // Both user joins are left joins, so a report whose creator or updater is missing is
            // still returned. The missing name columns become "" in ConvertEntity.
            sbSql.AppendLine("select a.*,a6.UserName as CreateUserName,a8.UserName as UpdateUserName from Project_ProjectContract_MonthReport a ");
            sbSql.AppendLine("          left join System_Users a6 on a.CreateUserID=a6.UserID ");
            sbSql.AppendLine("          left join System_Users a8 on a.UpdateUserID=a8.UserID ");
            sbSql.AppendLine("where a.Id=" + id);
            DataTable ret = new DataTable();
            // No parameters are needed because the id is inlined as digits.
            DataSource.Query(sbSql.ToString(), null, ret);
            return ret;
        }

        /// <summary>
        /// 将一行数据转换成实体类
        /// </summary>
        /// <param name="dr">数据行</param>
        /// <returns>项目部会议月报实体</returns>
        private ContractMonthReportEntity ConvertEntity(DataRow dr)
        {
            ContractMonthReportEntity ret = new ContractMonthReportEntity();

            // DBNull.ToString() gives "", so each nullable column is parsed only when it holds a
            // value. Otherwise the entity keeps its default.
            if (dr["ID"].ToString() != "")
            {
                ret.ID = long.Parse(dr["ID"].ToString());
            }
            // String columns are copied without a check, and a database NULL becomes "".
            ret.Title = dr["Title"].ToString();
            if (dr["StatMonth"].ToString() != "")
            {
                // The value goes through its string form and back using the current culture. This
                // round-trips as long as formatting and parsing run under the same culture.
                ret.StatMonth = DateTime.Parse(dr["StatMonth"].ToString());
            }
            if (dr["StatDateBegin"].ToString() != "")
            {
                ret.StatDateBegin = DateTime.Parse(dr["StatDateBegin"].ToString());
            }
            if (dr["StatDateEnd"].ToString() != "")
            {
                ret.StatDateEnd = DateTime.Parse(dr["StatDateEnd"].ToString());
            }
            ret.Area2CompanyIDs = dr["Area2CompanyIDs"].ToString();
            if (dr["CreateUserID"].ToString() != "")
            {
                ret.CreateUserID = long.Parse(dr["CreateUserID"].ToString());
            }
            ret.CreateUserName = dr["CreateUserName"].ToString();
            if (dr["CreateDate"].ToString() != "")
            {
                ret.CreateDate = DateTime.Parse(dr["CreateDate"].ToString());
            }
            if (dr["UpdateUserID"].ToString() != "")
            {
                ret.UpdateUserID = long.Parse(dr["UpdateUserID"].ToString());
            }
            ret.UpdateUserName = dr["UpdateUserName"].ToString();
            if (dr["UpdateDate"].ToString() != "")
            {
                ret.UpdateDate = DateTime.Parse(dr["UpdateDate"].ToString());
            }
            ret.Remark = dr["Remark"].ToString();
            return ret;
        }
        #endregion Get

        #region GetByQuery
        /// <summary>
        /// Page index, page size, filter fragment and sort are passed as separate parameters, and
        /// the procedure applies them. totalCount comes from the second result set.
        /// </summary>
        private DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            ParameterList parm = new ParameterList();
            parm.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            parm.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            parm.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            parm.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);
            DataSet ds = new DataSet();
            ReturnCode myData = DataSource.RunProc("Project_ProjectContract_MonthReport_GetByQuery", (ParameterList)parm, ds);
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }
        #endregion GetByQuery

        #region GetByQueryCount
        /// <summary>
        /// This overload is used when the caller does not need the total, which is discarded.
        /// </summary>
        private DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby)
        {
            int totalCount = 0;
            return GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);
        }
        /// <summary>
        /// The count procedure must return a single result set whose first cell is the number of
        /// matching reports.
        /// </summary>
        private int GetByQueryCount(string condition)
        {
            ParameterList parm = new ParameterList();
            parm.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            DataSet ds = new DataSet();
            ReturnCode myData = DataSource.RunProc("Project_ProjectContract_MonthReport_GetByQueryCount", (ParameterList)parm, ds);
            return PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);
        }
        #endregion GetByQueryCount

        #endregion
    }
}
