/*
 * Reads and writes repair records for the service module through a shared DataSource, mostly by
 * calling stored procedures and otherwise by running inline SQL. The write paths are Save and
 * Audit, which read an error text back on failure, and Insert and Update, which build SQL from a
 * Hashtable of column names and values. The read paths fill DataTables or DataSets. GetEntity and
 * GetListByQuery turn rows into RepairEntity objects through ConvertEntity. Comma-separated ID
 * strings pass through ToIdList before they are placed in IN lists. ToService and GetOpRoleList
 * take the current user from the static SystemUsers.UserID.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Data;
using COSystemLib;
using COSystemLib.Base;
using COSystemLib.Ado;

namespace ServiceLib.RepairManagement
{
    /// <summary>
    /// 维修管理
    /// </summary>
    public class Repair
    {
        #region 保存

        /// <summary>
        ///  保存时间，时间格式为：yyyy-MM-dd 时:分:秒
        /// </summary>
        /// <param name="repair"></param>
        /// <returns></returns>
        public ReturnCode Save(RepairEntity repair, string saveStr)
        {
            // @ErrMsg must stay the first parameter, because getParameter(0) below reads it back
            // after the procedure runs; it is added with no value.
            ParameterList ps = new ParameterList();
            ps.addParameter("@ErrMsg", SqlDbType.NVarChar, 50);
            ps.addParameter("@ID", SqlDbType.BigInt, 8, repair.ID);
            ps.addParameter("@ServiceID", SqlDbType.BigInt, 8, repair.ServiceID);
            ps.addParameter("@ServicesID", SqlDbType.VarChar, 500, repair.ServicesID);
            ps.addParameter("@PrecinctID", SqlDbType.BigInt, 8, repair.PrecinctID);
            ps.addParameter("@CustomerRoomID", SqlDbType.BigInt, 8, repair.CustomerRoomID);
            ps.addParameter("@CustomerRoomName", SqlDbType.NVarChar, 255, repair.CustomerRoomName);
            ps.addParameter("@CustomerID", SqlDbType.BigInt, 8, repair.CustomerID);
            ps.addParameter("@CustomerName", SqlDbType.NVarChar, 255, repair.CustomerName);
            ps.addParameter("@ContactName", SqlDbType.VarChar, 500, repair.ContactName);
            ps.addParameter("@ContactPhone", SqlDbType.VarChar, 500, repair.ContactPhone);
            ps.addParameter("@Remark", SqlDbType.NVarChar, 500, repair.Remark);
            ps.addParameter("@ServiceKind", SqlDbType.TinyInt, 1, repair.ServiceKind);
            ps.addParameter("@ReceptionUserID", SqlDbType.BigInt, 8, repair.ReceptionUserID);
            ps.addParameter("@ReceptionDate", SqlDbType.DateTime, 8, repair.ReceptionDate);
            ps.addParameter("@ArriveDate", SqlDbType.DateTime, 8, repair.ArriveDate);
            ps.addParameter("@AccomplishTime", SqlDbType.DateTime, 8, repair.AccomplishTime);
            ps.addParameter("@BackDate", SqlDbType.DateTime, 8, repair.BackDate);
            ps.addParameter("@Satisfaction", SqlDbType.VarChar, 20, repair.Satisfaction);
            ps.addParameter("@Sources", SqlDbType.VarChar, 20, repair.Sources);
            ps.addParameter("@IsBreak", SqlDbType.TinyInt, 1, repair.IsBreak);
            ps.addParameter("@MakeUpStatus", SqlDbType.TinyInt, 1, repair.MakeUpStatus);
            ps.addParameter("@MakeUpDate", SqlDbType.DateTime, 8, repair.MakeUpDate);
            ps.addParameter("@SaveStr", SqlDbType.NVarChar, -1, saveStr);
            // The operating user sent to the procedure is the entity's CreateUserID. The method
            // has no separate user argument.
            ps.addParameter("@OpUserID", SqlDbType.BigInt, 8, repair.CreateUserID);
            ps.addParameter("@LogID", SqlDbType.VarChar, 500, repair.LogID);
            // Procedure codes of -9010 or lower count as failures. For example, -9010 or -9500
            // replaces Summary with the @ErrMsg text, while -9009 or 0 leaves the Summary from
            // RunProc as it is.
            ReturnCode rc = DataSource.RunProc("SR_Repair_Save", ps);
            if(!(rc.Code>-9010))
            {
                rc.Summary= ps.getParameter(0).Value.ToString();
            }
            return rc;
        }
        #endregion

        #region 删除
        /// <param name="ids">ID逗号分格</param>
        public ReturnCode Delete(string ids)
        {
            // ids is a comma-separated list passed whole to the procedure in one NVarChar(4000)
            // parameter, so a single call can delete several records.
            ParameterList ps = new ParameterList();
            ps.addParameter("@IDs", SqlDbType.NVarChar, 4000, ids);
            ReturnCode rc = DataSource.RunProc("SR_Repair_Delete", ps);
            return rc;
        }
        public ReturnCode Delete(long id)
        {
            // Formats the single ID as text and reuses the list overload, so both paths run the
            // same procedure.
            return Delete(id.ToString());
        }
        #endregion

        #region GetEntity
        public RepairEntity GetEntity(long id)
        {
            // Get forwards to GetByID. The caller must pass an ID that exists, because Rows[0]
            // throws when the procedure returns no row.
            DataTable dt = Get(id);
            return ConvertEntity(dt.Rows[0]);
        }
        #endregion

        #region 通过查询条件获取实体列表集
        public List<RepairEntity> GetListByQuery(int pageSize, int currentPage, string condition, string orderby,long userID, out int totalCount)
        {
            // Pages through the public GetByQuery with the given user. Each row of the returned
            // page becomes one entity, and totalCount holds the count over all pages, not just
            // this one.
            DataTable dt = GetByQuery(pageSize, currentPage, condition, orderby, userID, out totalCount);
            List<RepairEntity> entities = new List<RepairEntity>();
            foreach (DataRow dr in dt.Rows)
            {
                RepairEntity entity = ConvertEntity(dr);                
                entities.Add(entity);
            }
            return entities;
        }

        public List<RepairEntity> GetListByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // This overload goes through the private GetByQuery, which sends userID 0 to the
            // procedure.
            DataTable dt = GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);           
            List<RepairEntity> entities = new List<RepairEntity>();
            foreach (DataRow dr in dt.Rows)
            {
                RepairEntity entity = ConvertEntity(dr);                
                entities.Add(entity);
            }           
            return entities;
        }
        #endregion

        #region 插入

        public ReturnCode Insert(Hashtable ht, out long id)
        {
            // Columns and values are built in the same single pass over the Hashtable. Their
            // positions therefore line up even though Hashtable order is not fixed.
            IDictionaryEnumerator IDE = ht.GetEnumerator();
            StringBuilder sbSql = new StringBuilder();
            StringBuilder sbColumns = new StringBuilder();
            StringBuilder sbValues = new StringBuilder();
            while (IDE.MoveNext())
            {
                // Each key is put in brackets with spaces removed and any ']' doubled, so a key
                // such as "Contact Name" becomes [ContactName].
                sbColumns.Append("[" + PublicFuction.CStrToSqlStr(IDE.Key.ToString()).Replace(" ", "").Replace("]", "]]") + "],");
                // A value whose text is exactly empty is written as SQL Null. Whitespace-only text
                // is quoted as it stands, unlike Update, which trims first. Null values cannot be
                // stored here, because ToString is called on every value.
                if (!IDE.Value.ToString().Equals(""))
                    sbValues.Append("'" + PublicFuction.CStrToSqlStr(IDE.Value.ToString()) + "',");

                else
                    sbValues.Append("Null,");
            }

            // Both builders end with a trailing comma, which the Substring calls strip. For
            // example, {Title:"Leak", Remark:""} yields ([Title],[Remark]) values ('Leak',Null),
            // though the pair order may differ.
            if (sbColumns.Length > 0)
            {
                sbSql.AppendLine("Insert into SR_Repair ");
                sbSql.AppendLine("(");
                sbSql.AppendLine(sbColumns.ToString().Substring(0, sbColumns.ToString().Length - 1));
                sbSql.AppendLine(")");
                sbSql.AppendLine("values");
                sbSql.AppendLine("(");
                sbSql.AppendLine(sbValues.ToString().Substring(0, sbValues.ToString().Length - 1));
                sbSql.AppendLine(")");
                // SCOPE_IDENTITY runs in the same batch as the insert, so the single-cell result
                // is the identity of the row just added.
                sbSql.AppendLine("select SCOPE_IDENTITY()");                
            }
            DataTable ds = new DataTable();
            ReturnCode rc = DataSource.Query(sbSql.ToString(), null, ds);
            // id stays 0 when the query returns no rows.
            id = ds.Rows.Count > 0 ? PublicFuction.CNullToInt64(ds.Rows[0][0]) : 0;

            return rc;
        }
        #endregion

        #region 更新
        public ReturnCode Update(Hashtable ht, long id)
        {
            StringBuilder sbSql = new StringBuilder();
            IDictionaryEnumerator IDE = ht.GetEnumerator();
            sbSql.AppendLine("Update SR_Repair Set");
            // num only marks whether the first pair has been written. Every later pair gets a
            // leading comma, so {A:"x", B:""} becomes [A]='x',[B]=Null.
            int num = 1;
            while (IDE.MoveNext())
            {
                if (num > 1)
                {
                    sbSql.Append(",");
                }
                else
                {
                    num++;
                }
                sbSql.Append("[" + IDE.Key.ToString().Replace("]", "]]") + "]=");
                // A value that is empty after trimming becomes Null. Otherwise single quotes are
                // doubled inside a quoted literal, so O'Neil becomes 'O''Neil'.
                if (!IDE.Value.ToString().Trim().Equals(""))
                {
                    sbSql.Append("'" + IDE.Value.ToString().Replace("'", "''") + "'");
                }
                else
                {
                    sbSql.Append("Null");
                }
            }
            string wherStr = string.Empty;
            // The header line is always in sbSql, so this test always passes and the ID filter is
            // always appended. id is a long and is written as digits.
            if (sbSql.Length > 0)
            {
                sbSql.AppendLine(" where ID=" + id); 
            }
            ReturnCode rc = DataSource.Execute(sbSql.ToString(), null);
            return rc;
        }
        #endregion

        #region 通过维修ID读取其详细列表
        /// <summary>
        /// 通过维修ID读取其详细列表
        /// </summary>
        /// <param name="id">维修ID</param>
        /// <returns>DataSet</returns>
        public DataSet GetRepairDetailList(long id)
        {
            DataSet ds = new DataSet();
            ParameterList ps = new ParameterList();
            ps.addParameter("@ID", SqlDbType.BigInt, 8, id);
            ReturnCode rtnCode = DataSource.RunProc("SR_Repair_GetDetailList", ps, ds);
            // The three tables are renamed only when the procedure returns at least three.
            // Otherwise callers see the default DataSet table names.
            if (ds.Tables.Count >= 3)
            {
                ds.Tables[0].TableName = "RepairList";
                ds.Tables[1].TableName = "ProblemList";
                ds.Tables[2].TableName = "DetailList";
            }
            return ds;
        }
        #endregion

        #region 获取初始化信息
        /// <summary>
        ///  获取初始化信息
        /// </summary>
        /// <param name="userID">当前登录人</param>
        public DataSet GetInitData(long userID)
        {
            DataSet ds = new DataSet();
            ParameterList ps = new ParameterList();
            ps.addParameter("@UserID", SqlDbType.BigInt, 8, userID); 
            ReturnCode rtnCode = DataSource.RunProc("SR_Repair_GetInitData", ps, ds);
            // Callers look these tables up by name, so the order in which the procedure returns
            // its result sets must match this mapping.
            if (ds.Tables.Count >= 5)
            {
                ds.Tables[0].TableName = "HouseList";
                ds.Tables[1].TableName = "SatisfactionList";
                ds.Tables[2].TableName = "TaxRateList";
                ds.Tables[3].TableName = "OpRoleList";
                ds.Tables[4].TableName = "SourcesList";
            }
            return ds;
        }
        #endregion

        public string GetIsAudit(long id)
        {
            // Returns "0" when the record does not exist. A null IsAudit returns an empty string,
            // because that is what DBNull converts to as text.
            string result = "0";
            DataTable dt = new DataTable();
            ParameterList ps = new ParameterList();
            ps.addParameter("@RepairID", SqlDbType.BigInt, 0, id);
            string sql = "select IsAudit from SR_Repair with(nolock) where ID=@RepairID";
            DataSource.Query(sql, ps, dt);
            if (dt.Rows.Count != 0)
            {
                result = dt.Rows[0][0].ToString();
            }
            return result;
        }

        /// <summary>
        /// 通过维修ID获取项目ID
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public long GetPrecinctIDByID(long id)
        {
            long returnvalue = 0;
            DataTable dt = new DataTable();
            ParameterList ps = new ParameterList();
            ps.addParameter("@ID", SqlDbType.BigInt, 0, id);
            // The inner join means a repair whose ServiceID matches no SR_Services row yields no
            // row, so the method returns 0.
            string sql = "select b.precinctID from SR_Repair a with(nolock) inner join SR_Services b with(nolock) on b.ID=a.ServiceID where a.ID=@ID";
            DataSource.Query(sql, ps, dt);
            if (dt.Rows.Count != 0)
            {
                returnvalue = PublicFuction.CNullToInt64(dt.Rows[0][0]);
            }
            return returnvalue;
        }

        /// <summary>
        /// 维修表作废-走存储过程
        /// </summary>
        /// <returns></returns>
        public ReturnCode Discard(string ids)
        {
            ParameterList ps = new ParameterList();
            // Like Delete, this takes a comma-separated list of IDs in one NVarChar(4000)
            // parameter.
            ps.addParameter("@IDs", SqlDbType.NVarChar, 4000, ids);
            ReturnCode rc = DataSource.RunProc("SR_Repair_Discard", ps);
            return rc;
        }

        /// <summary>
        /// 审核
        /// </summary>
        /// <param name="id"></param>
        /// <param name="userID"></param>
        /// <param name="auditRemark"></param>
        /// <returns></returns>
        public ReturnCode Audit(long id, long userID, string auditRemark)
        {
            ParameterList ps = new ParameterList();
            // As in Save, @ErrMsg must be first so that getParameter(0) can read it after the
            // call. The same cutoff of -9010 or lower decides when Summary is replaced.
            ps.addParameter("@ErrMsg", SqlDbType.NVarChar, 50);
            ps.addParameter("@RepairID", SqlDbType.BigInt, 8, id);
            ps.addParameter("@UserID", SqlDbType.BigInt, 8, userID);
            ps.addParameter("@AuditRemark", SqlDbType.NVarChar, 500, auditRemark);
            ReturnCode rc = DataSource.RunProc("SR_Repair_Audit", ps);
            if (!(rc.Code > -9010))
            {
                rc.Summary = ps.getParameter(0).Value.ToString();
            }
            return rc;
        }

        #region private DataTable Get(long id)
        private DataTable Get(long id)
        {
            return GetByID(id);
        }
        #endregion

        #region private RepairEntity ConvertEntity(DataRow dr)
        private RepairEntity ConvertEntity(DataRow dr)
        {
            RepairEntity entity = new RepairEntity();
            // Each numeric or date column is parsed only when its text is non-empty. Database
            // nulls convert to "" and leave the entity's default in place, so a NULL BackDate
            // keeps BackDate unset. Every listed column must exist in the row, or the indexer
            // throws.
            if (dr["ID"].ToString() != "") entity.ID = long.Parse(dr["ID"].ToString());
            entity.ServicesID = dr["ServicesID"].ToString();
            if (dr["PrecinctID"].ToString() != "") entity.PrecinctID = long.Parse(dr["PrecinctID"].ToString());
            if (dr["CustomerRoomID"].ToString() != "") entity.CustomerRoomID = long.Parse(dr["CustomerRoomID"].ToString());
            if (dr["CustomerID"].ToString() != "") entity.CustomerID = long.Parse(dr["CustomerID"].ToString());            
            entity.PrecinctName = dr["PrecinctName"].ToString();
            entity.CustomerRoomName = dr["CustomerRoomName"].ToString();
            entity.CustomerName = dr["CustomerName"].ToString();
            entity.ContactName = dr["ContactName"].ToString();
            entity.ContactPhone = dr["ContactPhone"].ToString();
            entity.Title = dr["Title"].ToString();
            entity.Content = dr["Content"].ToString();
            entity.Remark = dr["Remark"].ToString();
            entity.ServiceStateName = dr["ServiceStateName"].ToString();
            entity.ServiceState = dr["ServiceState"].ToString();
            entity.SourcesName = dr["SourcesName"].ToString();
            entity.Sources = dr["Sources"].ToString();
            if (dr["IsAudit"].ToString() != "") entity.IsAudit = int.Parse(dr["IsAudit"].ToString());
            if (dr["ServiceKind"].ToString() != "") entity.ServiceKind = byte.Parse(dr["ServiceKind"].ToString());
            if (dr["WhoRepair"].ToString() != "") entity.WhoRepair = byte.Parse(dr["WhoRepair"].ToString());
            if (dr["IsBreak"].ToString() != "") entity.IsBreak = byte.Parse(dr["IsBreak"].ToString());
            if (dr["MakeUpStatus"].ToString() != "") entity.MakeUpStatus = byte.Parse(dr["MakeUpStatus"].ToString());
            // DateTime.Parse uses the current culture. The text written by the DataRow's ToString
            // is read back under that same culture.
            if (dr["DeliverDate"].ToString() != "") entity.DeliverDate = DateTime.Parse(dr["DeliverDate"].ToString());
            if (dr["ContractMoveInDate"].ToString() != "") entity.ContractMoveInDate = DateTime.Parse(dr["ContractMoveInDate"].ToString());
            if (dr["NoticeMoveInDate"].ToString() != "") entity.NoticeMoveInDate = DateTime.Parse(dr["NoticeMoveInDate"].ToString());
            if (dr["MakeUpDate"].ToString() != "") entity.MakeUpDate = DateTime.Parse(dr["MakeUpDate"].ToString());
            if (dr["ReceptionUserID"].ToString() != "") entity.ReceptionUserID = long.Parse(dr["ReceptionUserID"].ToString());
            entity.ReceptionUserName = dr["ReceptionUserName"].ToString();
            if (dr["ReceptionDate"].ToString() != "") entity.ReceptionDate = DateTime.Parse(dr["ReceptionDate"].ToString());
            if (dr["ArriveDate"].ToString() != "") entity.ArriveDate = DateTime.Parse(dr["ArriveDate"].ToString());
            if (dr["AccomplishTime"].ToString() != "") entity.AccomplishTime = DateTime.Parse(dr["AccomplishTime"].ToString());
            if (dr["BackDate"].ToString() != "") entity.BackDate = DateTime.Parse(dr["BackDate"].ToString());
            entity.Satisfaction = dr["Satisfaction"].ToString();            
            if (dr["CreateUserID"].ToString() != "") entity.CreateUserID = long.Parse(dr["CreateUserID"].ToString());
            entity.CreateUserName = dr["CreateUserName"].ToString();
            if (dr["CreateDate"].ToString() != "") entity.CreateDate = DateTime.Parse(dr["CreateDate"].ToString());
            if (dr["UpdateUserID"].ToString() != "") entity.UpdateUserID = long.Parse(dr["UpdateUserID"].ToString());
            entity.UpdateUserName = dr["UpdateUserName"].ToString();
            if (dr["UpdateDate"].ToString() != "") entity.UpdateDate = DateTime.Parse(dr["UpdateDate"].ToString());
            // int.Parse throws on non-integer text, so a State column holding decimal text would
            // stop the conversion.
            if (dr["State"].ToString() != "") entity.State = int.Parse(dr["State"].ToString());
            return entity;
        }
        #endregion

        #region 通过查询条件获取结果集
        /// <param name="pageSize">每页最大行数</param>
        /// <param name="currentPage">当前页，第一页就传1</param>
        /// <param name="condition">以and开头的查询条件</param>
        /// <param name="orderby">排序字段</param>
        public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby,long userID, out int totalCount)
        {
            ParameterList ps = new ParameterList();
            // The procedure returns two result sets. Table 0 holds the requested page of rows, and
            // table 1 holds a single cell with the total row count across all pages.
            ps.addParameter("@UserID", SqlDbType.BigInt, 4, userID);
            ps.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            ps.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            // condition is sent as text to be added to the procedure's filter. As the parameter
            // notes say, it must start with "and", for example " and a.State=1".
            ps.addParameter("@Condition", SqlDbType.NVarChar, 0, condition);
            ps.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);
            DataSet ds = new DataSet();
            ReturnCode rtnCode = DataSource.RunProc("SR_Repair_GetByQuery", ps, ds);
            // ds.Tables[1].Rows[0] must exist, so the procedure has to return its count set even
            // when the page is empty.
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);          
            return ds.Tables[0];
        }

        /// <summary>
        /// 通过ID获取结果集
        /// </summary>
        /// <param name="ID">ID</param>
        /// <returns></returns>
        public DataTable GetByID(long ID)
        {
            ParameterList ps = new ParameterList();
            // The single result set of SR_Repair_GetByID is loaded into the DataTable. GetEntity
            // reads only its first row.
            ps.addParameter("ID", SqlDbType.BigInt, 4, ID);
            DataTable ds = new DataTable();
            ReturnCode rtnCode = DataSource.RunProc("SR_Repair_GetByID", ps, ds);
            return ds;
        }
       
        /// <summary> 问题
        /// 
        /// </summary>
        /// <param name="pageSize">每页最大行数</param>
        /// <param name="currentPage">当前页，第一页就传1</param>          
        /// <returns></returns>
        public DataTable GetProblemByID(long ID, int currentPage, int pageSize)
        {
            ParameterList ps = new ParameterList();
            // Pages are numbered from 1. For example, currentPage 2 with pageSize 10 asks the
            // procedure for the second group of ten problem rows of this repair.
            ps.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            ps.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);            
            ps.addParameter("ID", SqlDbType.BigInt, 4, ID);
            DataTable ds = new DataTable();
            ReturnCode rtnCode = DataSource.RunProc("SR_Repair_MobileGetProblem", ps, ds);
            return ds;
        }

        /// <summary> 订单
        /// 
        /// </summary>
        /// <param name="pageSize">每页最大行数</param>
        /// <param name="currentPage">当前页，第一页就传1</param>          
        /// <returns></returns>
        public DataTable GetVisaByID(long ProblemID, int currentPage, int pageSize)
        {
            ParameterList ps = new ParameterList();
            ps.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            ps.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            // Same paging as GetProblemByID, but the visa rows are keyed by a problem ID rather
            // than a repair ID.
            ps.addParameter("@ProblemID", SqlDbType.BigInt, 4, ProblemID);
            DataTable ds = new DataTable();
            ReturnCode rtnCode = DataSource.RunProc("SR_RepairVisa_GetByProblemID", ps, ds);
            return ds;
        }

        /// <param name="pageSize">每页最大行数</param>
        /// <param name="currentPage">当前页，第一页就传1</param>
        /// <param name="condition">以and开头的查询条件</param>
        /// <param name="orderby">排序字段</param>
        private DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // Passes userID 0 to the public overload, which applies no particular user.
            return GetByQuery(pageSize, currentPage, condition, orderby, 0, out totalCount);
        }

        /// <param name="pageSize">每页最大行数</param>
        /// <param name="currentPage">当前页，第一页就传1</param>
        /// <param name="condition">以and开头的查询条件</param>
        /// <param name="orderby">排序字段</param>
        private DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby)
        {
            int totalCount = 0;
            // For callers that need only the page. The total count is computed and then dropped.
            return GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);
        }

        /// <param name="condition">以and开头的查询条件</param>
        private int GetByQueryCount(string condition)
        {
            ParameterList ps = new ParameterList();
            ps.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            DataSet ds = new DataSet();
            ReturnCode rtnCode = DataSource.RunProc("SR_Repair_GetByQueryCount", ps, ds);
            // Returns the first cell of the first result set as the total row count for the
            // condition.
            return PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);
        }
        #endregion

        #region 表单打印 
        /// <summary>
        /// 通过ID获取结果集
        /// </summary>
        /// <param name="ID">ID</param>
        /// <returns></returns>
        public DataTable GetPrintData(long ID)
        {
            // Builds one print row per repair. ID is a long, so the concatenated text is digits
            // only. Reception and completion dates equal to either of two fixed boundary values
            // print as empty, and other dates use CONVERT style 21. Subtotal and Total sum every
            // detail row of the repair. SonCompanyName uses the f1 department chosen from
            // f.AncestorID by dbo.Get_StrArrayStrOfIndex, and falls back to f when f1 has no name.
            // Subquery h joins on 1=1, so each row carries the first construction name with a
            // nonzero ConstructionID, or null.
            string sql = "select b.ServicesID,b.ContactName CustomerName,b.CustomerRoomName,b.ContactPhone MobilePhone,case when b.ReceptionDate='9999-12-31 23:59:59.000' or b.ReceptionDate='1900-01-01 00:00:00.000' then '' else CONVERT(varchar(50),b.ReceptionDate,21) end ReceptionDate, \n" +
            "case when b.AccomplishTime='9999-12-31 23:59:59.000' or b.AccomplishTime='1900-01-01 00:00:00.000' then '' else CONVERT(varchar(50),b.AccomplishTime,21) end AccomplishTime, \n"+
            " b.Remark,sum(g.Subtotal) Subtotal,sum(g.Total) Total,case when ISNULL(f1.DepartmentName,'')=''then f.DepartmentName else f1.DepartmentName end SonCompanyName,f.DepartmentName CompanyName,h.ConstructionName \n"+
            " from SR_Repair a with(nolock) \n"+
            " left join SR_Services b with(nolock) on b.ID=a.ServiceID \n"+
            " left join Wygl_Tenement_CustomerInfo c with(nolock) on c.ID=b.CustomerID\n"+
            " left join Wygl_Tenement_IndividualInfo d with(nolock) on d.CustomerID=c.ID\n"+
            " left join CRM_HouseInfo e with(nolock) on e.ID=b.precinctID\n" +
            " left join System_Department f with(nolock) on f.ID=e.DepartmentID \n"+
            " left join System_Department f1 with(nolock) on f1.ID=dbo.Get_StrArrayStrOfIndex(f.AncestorID,'|',4) \n" +
            " left join SR_RepairDetail g with(nolock) on g.RepairID=a.ID \n" +
            " left join (select top 1 b.ConstructionName from SR_RepairDetail a with(nolock) left join SR_RepairConstruction b with(nolock) on b.ID=a.ConstructionID where a.RepairID=" + ID + " and a.ConstructionID !=0) h on 1=1 where a.ID=" + ID + "  \n"+
            "group by a.ID ,b.ServicesID,b.ContactName,b.CustomerRoomName,b.ContactPhone,b.ReceptionDate,b.AccomplishTime,b.Remark,f1.DepartmentName,f.DepartmentName,h.ConstructionName";
            DataTable dt = new DataTable();
            // Left joins keep the repair row even when the service, customer or house rows are
            // missing. Their columns then come back null.
            DataSource.Query(sql, null, dt);
            return dt;
        }

        /// <summary>
        /// 通过ID获取结果集
        /// </summary>
        /// <param name="ID">ID</param>
        /// <returns></returns>
        public DataTable GetMergePrintData(string ID, string ProblemID)
        {
            ParameterList ps = new ParameterList();
            // Both IDs are passed as text of unlimited size. They are left for the procedure to
            // interpret, so a list string is forwarded unchanged.
            ps.addParameter("@ID", SqlDbType.VarChar, 0, ID);
            ps.addParameter("@RepairDetailID", SqlDbType.VarChar, 0, ProblemID);
            DataTable dt = new DataTable();
            ReturnCode rtnCode = DataSource.RunProc("SR_RepairGetMergeData", ps, dt);
            return dt;
        }

        /// <summary>
        /// 通过ID获取结果集
        /// </summary>
        /// <param name="ID">ID</param>
        /// <returns></returns>
        public DataTable GetSpecialTotal(string ID, string ProblemID)
        {
            ParameterList ps = new ParameterList();
            // Takes the same two text arguments as GetMergePrintData but calls the totals
            // procedure.
            ps.addParameter("@ID", SqlDbType.VarChar, 0, ID);
            ps.addParameter("@RepairDetailID", SqlDbType.VarChar, 0, ProblemID);
            DataTable dt = new DataTable();
            ReturnCode rtnCode = DataSource.RunProc("SR_RepairGetSpecialTotal", ps, dt);
            return dt;
        }

        /// <summary>
        /// 通过ID获取结果集
        /// </summary>
        /// <param name="RepairID">ID</param>
        /// <returns></returns>
        public DataSet GetRepairDetail(string RepairID, string ProblemID)
        {
            ParameterList ps = new ParameterList();
            // The whole result DataSet of SR_GetRepairFormData is returned, with no table
            // renaming.
            ps.addParameter("@RepairID", SqlDbType.VarChar, 0, RepairID);
            ps.addParameter("@RepairDetailID", SqlDbType.VarChar, 0, ProblemID);
            DataSet ds = new DataSet();
            ReturnCode rtnCode = DataSource.RunProc("SR_GetRepairFormData", ps, ds);
            return ds;
        }
        #endregion

        #region 获取操作菜单按钮列表
        public DataSet GetMenuList(long userID, string menuID)
        {
            ParameterList ps = new ParameterList();
            // menuID is limited to 16 characters by its parameter size.
            ps.addParameter("@UserID", SqlDbType.BigInt, 8, userID);            
            ps.addParameter("@MenuID", SqlDbType.VarChar, 16, menuID);            
            DataSet ds = new DataSet();
            ReturnCode rtnCode = DataSource.RunProc("System_Menu_GetByUserID", ps, ds);
            return ds;
        }
        #endregion

        #region 获取报表名称
        public string GetReportName(long ReportID)
        {
            string result = string.Empty;
            // ReportID is a long, so the concatenated text is digits only. Returns an empty string
            // when no report has that ID.
            string sql = " SELECT ReportName FROM System_ReportDefinition with(nolock) WHERE ID=" + ReportID.ToString();
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            if (dt.Rows.Count > 0)
            {
                result = dt.Rows[0][0].ToString();
            }
            return result;
        }
        #endregion

        #region 判断是否绑定
        /// <summary>
        /// 获取房屋编号
        /// </summary>
        /// <param name="RepairID"></param>
        /// <returns></returns>
        public DataTable GetHouseID(string RepairID)
        {
            // ToIdList parses each entry as a long before it enters the IN list. The GROUP BY
            // returns each CustomerRoomID once, even when several repairs share a room.
            string sql = " SELECT B.CustomerRoomID FROM SR_Repair A with(nolock) LEFT JOIN SR_Services B with(nolock) ON B.ID=A.ServiceID WHERE A.ID IN (" + ToIdList(RepairID) + ") GROUP BY B.CustomerRoomID"; 
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }

        public DataTable GetCreateDate(long HouseID)
        {
            // The aliases DeliverDate, ContractMoveInDate and NoticeMoveInDate match the column
            // names that ConvertEntity reads. The move-in row taken is the one with the highest ID
            // among those with MoveInFlag=0 for the house.
            string sql = "SELECT f.MoveInDate DeliverDate,a.ContractGetHouseDate ContractMoveInDate,a.NoticeGetHouseDate NoticeMoveInDate FROM CRM_HouseInfo a with(nolock) \n" +
                         "left join SR_RepairCheckDate b with(nolock) on b.CustomerRoomID=a.ID \n" +
                         "left join Wygl_Tenement_MoveInMaster f with(nolock) on f.HouseID=a.id and MoveInFlag=0 and f.id=(select max(id) from Wygl_Tenement_MoveInMaster x with(nolock) where x.HouseID=f.HouseID and x.MoveInFlag=0) \n" +
                         "WHERE a.ID=@HouseID";
            ParameterList ps = new ParameterList();
            ps.addParameter("@HouseID", SqlDbType.BigInt, 8, HouseID);
            DataTable dt = new DataTable();
            DataSource.Query(sql, ps, dt);
            return dt;
        }

        public DataTable GetCreateMessage(long HouseID)
        {
            // Returns one row per sales record of the house whose TenementStatus is '1'.
            // CustomerPhone is the element that dbo.Get_StrArrayStrOfIndex picks from MobilePhone
            // with '|' and 1.
            string sql = " select a.CustomerID,b.CustomerName,dbo.Get_StrArrayStrOfIndex(c.MobilePhone,'|',1) CustomerPhone,d.DeliverDate,e.CheckDate ContractMoveInDate,d.NoticeMoveInDate  \n" +
            " from Wygl_Tenement_Sales a with(nolock) \n"+
            " left join Wygl_Tenement_CustomerInfo b with(nolock) on b.ID=a.CustomerID \n" +
            " left join Wygl_Tenement_IndividualInfo c with(nolock) on c.CustomerID=b.ID \n" +
            " left join CRM_HouseInfo d with(nolock) on d.ID=a.HouseID \n" +
            " left join SR_RepairCheckDate e with(nolock) on e.CustomerRoomID=a.HouseID \n" +
            " where a.HouseID=@HouseID AND a.TenementStatus='1'";
            ParameterList ps = new ParameterList();
            ps.addParameter("@HouseID", SqlDbType.BigInt, 8, HouseID);
            DataTable dt = new DataTable();
            DataSource.Query(sql, ps, dt);
            return dt;
        }

        /// <summary>
        /// 项目名称模糊查询
        /// </summary>
        /// <returns></returns>
        public DataTable GetPrecinctByLike(string str)
        {
            // Matches only top-level houses (ParentID=0), at most ten. A null str becomes empty,
            // and an empty pattern matches every non-null HouseName.
            string sql = "select top 10 ID,HouseName from CRM_HouseInfo with(nolock) where ParentID=0 and HouseName like '%' + @Str + '%'";
            ParameterList ps = new ParameterList();
            ps.addParameter("@Str", SqlDbType.NVarChar, 0, str ?? string.Empty);
            DataTable dt = new DataTable();
            DataSource.Query(sql, ps, dt);
            return dt;
        }
        #endregion
        #region 表单打印

        #region  维修生效 
        public ReturnCode ToService(long RepairID)
        {
            ParameterList ps = new ParameterList();
            // The user recorded comes from the static SystemUsers.UserID, not from an argument, so
            // the current user must be set before this call.
            ps.addParameter("@RepairID", SqlDbType.BigInt, 0, RepairID);
            ps.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            ReturnCode rc = DataSource.RunProc("SR_Service_Enable", ps);
            return rc;
        }
        #endregion

        #region 联系电话查询
        /// <summary>
        /// 替换电话区分符
        /// </summary>
        /// <returns></returns>
        public string ReplaceDelimiter(string ContractPhone)
        {
            // Each of these separators, which include full-width comma, semicolon and colon, is
            // replaced with a newline, one after another. For example, "a,b；c d" becomes four
            // lines: a, b, c and d. The ASCII colon is not in the list. A null argument throws at
            // Contains.
            string[] delimiter = new string[]{",","，",";","；","/","：","|","\\"," "};
            foreach (string item in delimiter)
            {
                if (ContractPhone.Contains(item))
                {
                    ContractPhone = ContractPhone.Replace(item, "\n");
                }            
            }
            return ContractPhone;
        }
        #endregion

        /// <summary>
        /// 获取施工单位
        /// </summary>
        /// <returns></returns>
        public DataTable GetConstructionList(string DIDs)
        {
            // DIDs are repair detail IDs. ToIdList turns them into digits, and GROUP BY returns
            // each ConstructionID once.
            string sql = "select a.ConstructionID from SR_RepairDetail a with(nolock) \n"+
            "where a.ID in ("+ToIdList(DIDs)+") \n"+
            "group by a.ConstructionID";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }

        /// <summary>
        /// 获取报表
        /// </summary>
        /// <returns></returns>
        public DataTable GetReportName(string ID)
        {
            // Returns every column of the report definition, unlike the long overload, which
            // returns only the name.
            string sql = "select * from System_ReportDefinition with(nolock) where id=@ID";
            ParameterList ps = new ParameterList();
            ps.addParameter("@ID", SqlDbType.VarChar, 50, ID);
            DataTable dt = new DataTable();
            DataSource.Query(sql, ps, dt);
            return dt;
        }

        public DataTable GetSourceList()
        {
            // Loads the parameter values of one fixed type in OrderId order. The table is named
            // SourceList so that callers can find it by name.
            string sql = "select  ID,ParamValue,ParamValueID,ParamValueName from  System_ParamValue WITH(NOLOCK) where ParamTypeID='3015' order by OrderId \n";
            DataTable ds = new DataTable();
            DataSource.Query(sql, null, ds);
            ds.TableName = "SourceList";
            return ds;
        }

        public DataTable GetOpRoleList()
        {
            // Returns the 'Name' property rows of controls on the pages of one fixed menu,
            // restricted to controls granted to any role of the current SystemUsers.UserID. A user
            // holding several such roles can get repeated rows.
            string sql = "select b.* from [UI_ControlRoleRights] a with(nolock) \n"+
	                     "\tjoin UI_ControlProperty b with(nolock) on a.ControlID=b.ControlID and b.PropertyName='Name'\n"+
                         "where a.RoleID in(select RoleID from System_RoleUser with(nolock) where UserID=@UserID) \n"+
                         "and a.ControlID IN( \n"+
	                     "\tselect ControlID from UI_Controls with(nolock) where  PageID IN("+
	                                                                                      "\tselect PageID from UI_Page with(nolock) where  MenuID='602110'))\n";
            ParameterList ps = new ParameterList();
            ps.addParameter("@UserID", SqlDbType.BigInt, 8, SystemUsers.UserID);
            DataTable ds = new DataTable();
            DataSource.Query(sql, ps, ds);
            ds.TableName = "OpRoleList";
            return ds;
        }

        public DataTable IsExistsHouseRoom(string HouseID)
        {
            StringBuilder sbSql = new StringBuilder();
            // Only houses that are not flagged as deleted or stopped match, with a missing flag
            // counting as 0. An empty table means no usable house has that ID.
            sbSql.AppendLine("select ID,HouseName from CRM_HouseInfo with(nolock) where ISNULL(IsDelete,0)=0 and ISNULL(IsStop,0)=0 and id=@HouseID");
            ParameterList ps = new ParameterList();
            ps.addParameter("@HouseID", SqlDbType.VarChar, 50, HouseID);
            DataTable dt = new DataTable();
            DataSource.Query(sbSql.ToString(), ps, dt);
            return dt;
        }
        /// <summary> 房屋
        /// 
        /// </summary>
        public DataTable SelectCustomerRoom(string HelpInput, string UserID, string Condition)
        {
            string sql = string.Empty;
            // When UserID is the string "1", the query searches all rooms. Any other user sees
            // only rooms whose PrecinctID is listed for them in crm_operatorhouse.
            if (UserID == "1")
            {
                sql = "select top 10 a.HouseID,b.HouseName,b.OrderStr,a.PrecinctID \n"+
                " from CRM_RoomInfo a WITH(NOLOCK) \n"+
                " left join CRM_HouseInfo b WITH(NOLOCK) on a.HouseID=b.ID \n"+ 
                " where ISNULL(b.IsDelete,0)=0 and ISNULL(b.IsStop,0)=0 and a.HelpInput like '%' + @HelpInput + '%' \n";
            }
            else
            {
                StringBuilder sbSql = new StringBuilder();
                sbSql.AppendLine(" select top 10 a.HouseID,b.HouseName,b.OrderStr,a.PrecinctID ");
                sbSql.AppendLine(" from CRM_RoomInfo a WITH(NOLOCK) ");
                sbSql.AppendLine(" inner join crm_operatorhouse x WITH(NOLOCK) on x.operatorcode = @UserID and a.PrecinctID=x.HouseID ");
                sbSql.AppendLine(" inner join CRM_HouseInfo b WITH(NOLOCK) on a.HouseID=b.ID ");
                sbSql.AppendLine(" where ISNULL(b.IsDelete,0)=0 and ISNULL(b.IsStop,0)=0 and a.HelpInput like '%' + @HelpInput + '%'");  
                sql = sbSql.ToString();
            }
            // Condition is added to the end of the SQL text as it stands. It must start with a
            // space and "and", and it cannot be null, because Length is read first.
            if (Condition.Length > 0)
            {
                sql += Condition;
            }
            ParameterList ps = new ParameterList();
            ps.addParameter("@HelpInput", SqlDbType.NVarChar, 0, HelpInput ?? string.Empty);
            ps.addParameter("@UserID", SqlDbType.VarChar, 50, UserID ?? string.Empty);
            DataTable ds = new DataTable();
            // On any exception the table is returned as it stands, so callers cannot tell a failed
            // query from one with no matches.
            try
            {
                DataSource.Query(sql, ps, ds);
                return ds;
            }
            catch 
            {
                return ds;
            }            
        }
        /// <summary> 房屋
        /// 
        /// </summary>
        public DataTable SelectPrecinct(string UserID, string Condition)
        {
            string sql = string.Empty;
            // Same rule as SelectCustomerRoom: user "1" gets all houses, and other users get only
            // the houses listed for them. The where 1=1 lets Condition begin with "and".
            if (UserID == "1")
            {
                sql = " select top 10 ID,HouseName from CRM_HouseInfo WITH(NOLOCK) where 1=1 and ISNULL(IsDelete,0)=0 and ISNULL(IsStop,0)=0 \n";
            }
            else
            {
                StringBuilder sbSql = new StringBuilder();
                sbSql.AppendLine(" select top 10 A.ID,A.HouseName from CRM_HouseInfo a WITH(NOLOCK)");
                sbSql.AppendLine(" inner join crm_operatorhouse x WITH(NOLOCK) on x.operatorcode = @UserID and a.ID=x.HouseID ");
                sbSql.AppendLine(" where 1=1 and ISNULL(a.IsDelete,0)=0 and ISNULL(a.IsStop,0)=0 ");
                sql = sbSql.ToString(); 
            }
            if (Condition.Length > 0)
            {
                sql += Condition;
            }
            ParameterList ps = new ParameterList();
            ps.addParameter("@UserID", SqlDbType.VarChar, 50, UserID ?? string.Empty);
            DataTable ds = new DataTable();
            // Errors are swallowed in the same way, and the table is returned as it stands.
            try
            { 
                DataSource.Query(sql, ps, ds);
                return ds;
            }
            catch {
                return ds;
            }           
        }
        public DataTable GetHouseName(string HouseID)
        {
            StringBuilder sbSql = new StringBuilder();
            // Unlike IsExistsHouseRoom, this lookup returns the house even when it is deleted or
            // stopped.
            sbSql.AppendLine("select ID,HouseName from CRM_HouseInfo with(nolock) where id=@HouseID");
            ParameterList ps = new ParameterList();
            ps.addParameter("@HouseID", SqlDbType.VarChar, 50, HouseID);
            DataTable dt = new DataTable();
            DataSource.Query(sbSql.ToString(), ps, dt);
            return dt;
        }
        public DataTable GetOperatorHouse(long UserID)
        {
            StringBuilder sbSql = new StringBuilder();
            sbSql.AppendLine("select a.HouseID,b.housename from CRM_OperatorHouse a with(nolock) ");
            sbSql.AppendLine("left join crm_houseinfo b with(nolock) on b.id=a.houseid ");
            // UserID is a long, so it is appended as digits. The left join keeps operator rows
            // whose house has no CRM_HouseInfo row, with a null housename.
            sbSql.AppendLine(" where  a.OperatorCode =" + UserID.ToString());
            DataTable dt = new DataTable();
            DataSource.Query(sbSql.ToString(), null, dt);
            return dt;
        }
        /// <summary>
        /// Turns comma-separated text into a list of digits for SQL IN lists. Entries are trimmed
        /// of spaces and single quotes, and blank ones are skipped. For example, " '12', 7,"
        /// becomes "12,7". Any entry that is not a long, such as "x", makes long.Parse throw. Null
        /// input is treated as empty.
        /// </summary>
        private static string ToIdList(string ids)
        {
            List<string> list = new List<string>();
            foreach (string item in (ids ?? string.Empty).Split(','))
            {
                string s = item.Trim().Trim('\'').Trim();
                if (s.Length == 0) continue;
                list.Add(long.Parse(s).ToString());
            }
            return string.Join(",", list.ToArray());
        }
        public DataTable GetHomePageData(long PrecinctID)
        {
            DataTable dt = new DataTable();
            ParameterList ps = new ParameterList();
            ps.addParameter("@PrecinctID", SqlDbType.BigInt, 0, PrecinctID);
            // The procedure's single result set, for the given precinct, fills the returned table.
            DataSource.RunProc("SR_Repair_GetHomePage", ps,dt);
            return dt;
        }
        #endregion
    }
}
