/*
 * Data access for manager monthly reports. ManagerMonthSumEntity carries one report's header
 * fields, and ManagerMonthSum saves, copies, deletes, pages and reads reports and their items
 * through stored procedures and direct SQL on DataSource. Most section readers join a content
 * table to the workflow table on TaskID and to the item table on MonthItemID, and they skip
 * workflow rows whose ItemStatus is 5. They also splice a caller-built condition fragment into the
 * WHERE clause. Paged queries expect the procedure to return the page first and the total count
 * second. Several methods read UserID from the web session, so they need a live HttpContext.
 */
using System;
using System.Collections.Generic;
using System.Text;
using COSystemLib;
using COSystemLib.Base;
using System.Data;

namespace ObteLix.Sales.ManagerSum
{
    //实体类
    public class ManagerMonthSumEntity
    {
        public ManagerMonthSumEntity() { }

        /// <summary>
        /// Fills every header field except ItemXML and FileID. Those two keep their defaults (null
        /// and 0) until they are set through their properties.
        /// </summary>
        public ManagerMonthSumEntity(long iD, string title, DateTime statMonth, long createUserID, string createUserName, DateTime createDate, long updateUserID, string updateUserName, DateTime updateDate, string remark)
        {
            this._ID = iD;
            this._Title = title;
            this._StatMonth = statMonth;
            this._CreateUserID = createUserID;
            this._CreateUserName = createUserName;
            this._CreateDate = createDate;
            this._UpdateUserID = updateUserID;
            this._UpdateUserName = updateUserName;
            this._UpdateDate = updateDate;
            this._Remark = remark;
        }

        #region 属性
        private long _ID;
        /// <summary>
        /// 记录ID
        /// </summary>
        public long ID
        {
            set { _ID = value; }
            get { return _ID; }
        }
        private string _Title;
        /// <summary>
        /// 标题
        /// </summary>
        public string Title
        {
            set { _Title = value; }
            get { return _Title; }
        }
        private DateTime _StatMonth;
        /// <summary>
        /// 统计月
        /// </summary>
        public DateTime StatMonth
        {
            set { _StatMonth = value; }
            get { return _StatMonth; }
        }
        private long _CreateUserID;
        /// <summary>
        /// 创建人
        /// </summary>
        public long CreateUserID
        {
            set { _CreateUserID = value; }
            get { return _CreateUserID; }
        }
        private string _CreateUserName;
        /// <summary>
        /// 创建人姓名
        /// </summary>
        public string CreateUserName
        {
            set { _CreateUserName = value; }
            get { return _CreateUserName; }
        }
        private DateTime _CreateDate;
        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime CreateDate
        {
            set { _CreateDate = value; }
            get { return _CreateDate; }
        }
        private long _UpdateUserID;
        /// <summary>
        /// 修改人
        /// </summary>
        public long UpdateUserID
        {
            set { _UpdateUserID = value; }
            get { return _UpdateUserID; }
        }
        private string _UpdateUserName;
        /// <summary>
        /// 修改人姓名
        /// </summary>
        public string UpdateUserName
        {
            set { _UpdateUserName = value; }
            get { return _UpdateUserName; }
        }
        private DateTime _UpdateDate;
        /// <summary>
        /// 修改时间
        /// </summary>
        public DateTime UpdateDate
        {
            set { _UpdateDate = value; }
            get { return _UpdateDate; }
        }
        private string _Remark;
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark
        {
            set { _Remark = value; }
            get { return _Remark; }
        }
        /// <summary>
        /// Sent to the save procedure as VarChar with size int.MaxValue. ConvertEntity does not
        /// read it, so entities loaded through GetEntity or GetListByQuery hold null here.
        /// </summary>
        private string _ItemXML;
        /// <summary>
        /// ItemXML
        /// </summary>
        public string ItemXML
        {
            set { _ItemXML = value; }
            get { return _ItemXML; }
        }
        private long _FileID;
        /// <summary>
        /// FileID
        /// </summary>
        public long FileID
        {
            set { _FileID = value; }
            get { return _FileID; }
        }
        #endregion 属性
    }

    public class ManagerMonthSum
    {
        public ReturnCode Save(ManagerMonthSumEntity managerMonthSum, out long id)
        {
            ParameterList ps = new ParameterList();
            ps.addParameter("@ID", SqlDbType.BigInt, 8, managerMonthSum.ID);
            ps.addParameter("@Title", SqlDbType.NVarChar, 2000, managerMonthSum.Title);
            ps.addParameter("@StatMonth", SqlDbType.DateTime, 8, managerMonthSum.StatMonth);
            ps.addParameter("@UserID", SqlDbType.BigInt, 8, managerMonthSum.CreateUserID);
            ps.addParameter("@Remark", SqlDbType.NVarChar, 2000, managerMonthSum.Remark);
            ps.addParameter("@FileID", SqlDbType.BigInt, 8, managerMonthSum.FileID);
            ps.addParameter("@ItemXML", SqlDbType.VarChar, 2147483647, managerMonthSum.ItemXML);
            StringBuilder sb = new StringBuilder();
            DataTable dt = new DataTable();
            // id is taken from dt whatever rc holds, so a failed call that returns no rows gives
            // id 0.
            ReturnCode rc = DataSource.RunProc("Sales_BPM_ManagerMonthSum_Save", ps, dt);
            if (dt.Rows.Count > 0)
            {
                id = PublicFuction.CNullToInt64(dt.Rows[0][0]);
            }
            else
            {
                id = 0;
            }
            return rc;
        }
        /// <summary>
        /// 下发的工作项关联的表单
        /// </summary>
        /// <param name="taskid"></param>
        /// <returns></returns>
        public DataTable GetManagerMonthWorkFlowByTaskID(string taskid)
        {
            ParameterList ps = new ParameterList();
            ps.addParameter("@TaskID", SqlDbType.BigInt, 8, taskid);
            string sql = @"select a.*,b.SendCompanyID from Sales_BPM_ManagerMonthWorkFlow a JOIN 
Sales_BPM_ManagerMonthItem b 
ON a.MonthItemID=b.ID where a.TaskID=@TaskID";
            DataTable dt = new DataTable();
            DataSource.Query(sql, ps, dt);
            return dt;
        }

        /// <summary>
        /// 判断公司是否属于指定片区（AreaID=4）
        /// </summary>
        /// <returns></returns>
        public bool IsLorveLia(string companyID)
        {
            ParameterList ps = new ParameterList();
            ps.addParameter("@CompanyID", SqlDbType.NVarChar, 50, companyID);
            string sql = "SELECT 1 FROM dbo.CRM_Area2Company WHERE AreaID=4  AND CompanyID=@CompanyID";
            DataTable dt = new DataTable();
            DataSource.Query(sql, ps, dt);
            return dt.Rows.Count > 0;
        }

        /// <summary>
        /// 获取关注及问题的
        /// </summary>
        /// <param name="condition"></param>
        /// <returns></returns>
        public DataTable GetAttentionQuestionTaskID(string condition)
        {
            // condition goes after the fixed filters and before "order by A.MonthItemID", so it
            // must start with " and" and hold no ORDER BY; null adds nothing. The CASE sets AreaID
            // from the joined area row for CompanyType 1, to SendCompanyID for type 3, and to -1
            // otherwise. Type 1 is filtered out here, so a type 3 item with SendCompanyID 12 gets
            // AreaID 12 and a type 2 item gets -1. Only rows with ShowBloc 1 and non-empty Content
            // are kept.
            string sql = @"select A.*,B.OrderID, B.SendCompanyID,B.CompanyType,b.SendCompanyName,case B.CompanyType when 1 then C.AreaID when 3 then B.SendCompanyID else -1 end as AreaID from Sales_BPM_AttentionQuestion A
            inner join Sales_BPM_ManagerMonthWorkFlow D on A.TaskID = D.TaskID
            inner join Sales_BPM_ManagerMonthItem B on A.MonthItemID=B.ID left join CRM_Area2Company C on B.SendCompanyID = C.ID where D.ItemStatus!=5 and B.CompanyType!=1 and A.ShowBloc=1 and isnull(A.Content,'')!=''" + condition + " order by A.MonthItemID";

            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }

        /// <summary>
        /// 月度工作
        /// </summary>
        /// <returns></returns>
        public DataTable GetMonthWork(string condition)
        {
            // Uses the same AreaID CASE but keeps every CompanyType. A type 1 item takes C.AreaID,
            // which is null when no area row joins. condition follows "where 1=1 and
            // D.ItemStatus!=5", so it needs a leading " and". No ordering is applied.
            string sql = string.Format(@"select A.*,B.OrderID, B.SendCompanyID,B.CompanyType,b.SendCompanyName,case B.CompanyType when 1 then C.AreaID when 3 then B.SendCompanyID else -1 end as AreaID from Sales_BPM_MonthWork A 
                   inner join Sales_BPM_ManagerMonthWorkFlow D on A.TaskID = D.TaskID
                   inner join Sales_BPM_ManagerMonthItem B on A.MonthItemID=B.ID left join CRM_Area2Company C on B.SendCompanyID = C.ID  where 1=1 and D.ItemStatus!=5 {0}", string.IsNullOrEmpty(condition) ? "" : condition);

            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }

        /// <summary>
        /// 下月部门销售目标
        /// </summary>
        /// <returns></returns>
        public DataTable GetDepartSaleTargetWork(string condition)
        {
            // condition is placed before "order by B.OrderID", so it must be a WHERE fragment
            // only. Rows come back in item order.
            string sql = string.Format(@"select A.*, B.SendCompanyName from Sales_BPM_MonthDepartSaleInfo A inner join Sales_BPM_ManagerMonthWorkFlow D on A.TaskID = D.TaskID inner join Sales_BPM_ManagerMonthItem B on A.MonthItemID=B.ID  where 1=1 and D.ItemStatus!=5 {0} order by B.OrderID", string.IsNullOrEmpty(condition) ? "" : condition);

            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }

        /// <summary>
        /// 月度项目销售执行目标
        /// </summary>
        /// <returns></returns>
        public DataTable GetSaleTargetWork(string condition)
        {
            // Same shape, condition placement and OrderID ordering as GetDepartSaleTargetWork,
            // over the project sales table.
            string sql = string.Format(@"select A.*, B.SendCompanyName from Sales_BPM_MonthProjectSaleInfo A inner join Sales_BPM_ManagerMonthWorkFlow D on A.TaskID = D.TaskID inner join Sales_BPM_ManagerMonthItem B on A.MonthItemID=B.ID  where 1=1 and D.ItemStatus!=5 {0} order by B.OrderID", string.IsNullOrEmpty(condition) ? "" : condition);

            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }

        /// <summary>
        /// 工作亮点及建议
        /// </summary>
        /// <returns></returns>
        public DataTable GetImportWork(string condition)
        {
            // isnull(A.Content,'')!='' drops rows whose Content is null or empty. No ordering is
            // applied.
            string sql = string.Format(@"select A.*, B.SendCompanyName from Sales_BPM_ImportWork A inner join Sales_BPM_ManagerMonthWorkFlow D on A.TaskID = D.TaskID inner join Sales_BPM_ManagerMonthItem B on A.MonthItemID=B.ID  where 1=1 and D.ItemStatus!=5  and isnull(A.Content,'')!='' {0}", string.IsNullOrEmpty(condition) ? "" : condition);

            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }


        /// <summary>
        /// 提拔推荐
        /// </summary>
        /// <returns></returns>
        public DataTable GetWorkPromote(string condition)
        {
            // Same joins, AreaID CASE and condition placement as GetMonthWork, over the promotion
            // table.
            string sql = string.Format(@"select A.*,B.OrderID, B.SendCompanyID,B.CompanyType,b.SendCompanyName,case B.CompanyType when 1 then C.AreaID when 3 then B.SendCompanyID else -1 end as AreaID from Sales_BPM_WorkPromote A 
            inner join Sales_BPM_ManagerMonthWorkFlow D on A.TaskID = D.TaskID    
            inner join Sales_BPM_ManagerMonthItem B on A.MonthItemID=B.ID left join CRM_Area2Company C on B.SendCompanyID = C.ID where 1=1 and D.ItemStatus!=5 {0}", string.IsNullOrEmpty(condition) ? "" : condition);

            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }


        /// <summary>
        /// 优秀案例及典型问题
        /// </summary>
        /// <returns></returns>
        public DataTable GetWorkExcellentAndDesc(string condition)
        {
            // Adds only SendCompanyName from the item table, with no AreaID and no ordering.
            string sql = string.Format(@"select A.*, B.SendCompanyName from Sales_BPM_WorkExcellentAndDesc A  inner join Sales_BPM_ManagerMonthWorkFlow D on A.TaskID = D.TaskID inner join Sales_BPM_ManagerMonthItem B on A.MonthItemID=B.ID  where 1=1 and D.ItemStatus!=5 {0}", string.IsNullOrEmpty(condition) ? "" : condition);

            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }






        /// <summary>
        /// 获得月报完成统计
        /// </summary>
        /// <param name="condition">条件</param>
        /// <returns></returns>
        public DataTable GetMonthReportCompleteSum(string condition)
        {
            DataTable dt = new DataTable();
            ParameterList ps = new ParameterList();
            // Always asks for page index 0 with size 200 and an empty OrderBy. How many rows come
            // back, and in what order, is up to the procedure.
            ps.addParameter("@PageIndex", SqlDbType.Int, 50, 0);
            ps.addParameter("@PageSize", SqlDbType.Int, 50, 200);
            ps.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            ps.addParameter("@OrderBy", SqlDbType.NVarChar, 1000, "");
            // The current user comes from the session, and "0" is used when UserID is absent. The
            // procedure's ReturnCode is not checked, so a failure shows only in what dt holds.
            string userId = System.Web.HttpContext.Current.Session["UserID"] != null ? System.Web.HttpContext.Current.Session["UserID"].ToString() : "0";
            ps.addParameter("@UserID", SqlDbType.Int, 50, userId);
            ReturnCode rc = new ReturnCode();
            dt = new DataTable();
            rc = DataSource.RunProc("Sales_BPM_ManagerMonthCompleteSum_GetByQuery", ps, dt);
            return dt;
        }

        /// <summary>
        /// 复制月度报告
        /// </summary>
        /// <param name="sumID">复制ID</param>
        /// <returns></returns>
        public ReturnCode Copy(long sumID)
        {
            // The copy runs inside the procedure under the session user. Only its ReturnCode is
            // returned; the result table is not read.
            ParameterList ps = new ParameterList();
            ps.addParameter("@SumID", SqlDbType.BigInt, 8, sumID);
            ps.addParameter("@UserID", SqlDbType.BigInt, 8, PublicFuction.CNullToInt64(System.Web.HttpContext.Current.Session["UserID"]));

            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.RunProc("Sales_BPM_ManagerMonthSum_Copy", ps, dt);
            return rc;
        }

        /// <summary>
        /// 获取传阅人
        /// </summary>
        /// <param name="conditions"></param>
        /// <returns></returns>
        public DataTable GetFlowUserInfos(string conditions)
        {
            // Returns at most 10 users. UserFlowName is AncestorName(Account)--UserName, so
            // "HQ/Sales", "a01" and "Clerk" give "HQ/Sales(a01)--Clerk". conditions comes after
            // "where 1=1", so it needs a leading " and".
            string sql = @"select top 10 a.UserID,a.UserName,a.Account,b.DepartmentID,b.DepartmentName,b.AncestorName,(b.AncestorName+'('+a.Account+')'+'--'+a.UserName) UserFlowName 
from System_Users a left join System_Department b on a.DepartmentID=b.DepartmentID where 1=1" + (string.IsNullOrEmpty(conditions) ? "" : conditions);
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }

        /// <summary>
        /// 删除月度报告
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public ReturnCode Delete(string ids)
        {
            ParameterList ps = new ParameterList();
            // @ErrMsg must stay the first parameter, because on a negative Code its value is read
            // back by index 0 into rc.Summary. ids is handed to the procedure whole, as one
            // string.
            ps.addParameter("@ErrMsg", SqlDbType.NVarChar, 50);
            ps.addParameter("@IDs", SqlDbType.NVarChar, 4000, ids);
            ReturnCode rc = DataSource.RunProc("Sales_BPM_MonthReportSum_Delete", ps);
            if (rc.Code < 0) rc.Summary = ps.getParameter(0).Value.ToString();
            return rc;
        }

        /// <summary>
        /// 月度报告清理流转状态
        /// </summary>
        /// <param name="TaskID"></param>
        /// <returns></returns>
        public ReturnCode FlowClear(string TaskID)
        {
            ParameterList ps = new ParameterList();
            ps.addParameter("@ErrMsg", SqlDbType.NVarChar, 50);
            // The TaskID string is bound as Int. Errors come back through the same
            // @ErrMsg-at-index-0 pattern as Delete.
            ps.addParameter("@TaskID", SqlDbType.Int, 10, TaskID);
            ReturnCode rc = DataSource.RunProc("Sales_BPM_MonthReportFlow_Clear", ps);
            if (rc.Code < 0) rc.Summary = ps.getParameter(0).Value.ToString();
            return rc;
        }

        /// <summary>
        /// 删除月度报告
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public ReturnCode Delete(long id)
        {
            // Sends a single ID through the list-based Delete as its decimal text in @IDs.
            return Delete(id.ToString());
        }
        /// <summary>
        /// 获取公司组织架构表单
        /// </summary>
        /// <param name="condition"></param>
        /// <returns></returns>
        public DataTable GetCompanyGroupInfo(string condition)
        {
            // top 1 with no ORDER BY returns at most one row. When several rows match, the
            // database decides which one comes back.
            string sql = string.Format(@"select top 1 A.* from Sales_BPM_CompanyGroupInfo A inner join Sales_BPM_ManagerMonthWorkFlow D on A.TaskID = D.TaskID   where 1=1 and D.ItemStatus!=5 {0}", string.IsNullOrEmpty(condition) ? "" : condition);
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }

        //实体
        public ManagerMonthSumEntity GetEntity(long id)
        {
            // The ID must exist: with no matching row, Rows[0] throws IndexOutOfRangeException.
            DataTable dt = Get(id);
            return ConvertEntity(dt.Rows[0]);
        }

        //列表
        public List<ManagerMonthSumEntity> GetListByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // Each row of the requested page becomes one entity through ConvertEntity. totalCount
            // comes from the procedure's second result table.
            DataTable dt = GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);
            List<ManagerMonthSumEntity> result = new List<ManagerMonthSumEntity>();
            foreach (DataRow dr in dt.Rows)
            {
                ManagerMonthSumEntity managerMonthSum = ConvertEntity(dr);
                result.Add(managerMonthSum);
            }
            return result;
        }
        /// <summary>
        /// 获取传阅人
        /// </summary>
        /// <param name="userID"></param>
        /// <returns></returns>
        public DataTable GetFlowUserInfo(long userID)
        {
            ParameterList ps = new ParameterList();
            ps.addParameter("@UserID", SqlDbType.BigInt, 8, userID);
            // Single-user form of GetFlowUserInfos, bound by parameter. It does not select
            // DepartmentID.
            string sql = @"select a.UserID,a.UserName,a.Account,b.DepartmentName,b.AncestorName,(b.AncestorName+'('+a.Account+')'+'--'+a.UserName) UserFlowName 
from System_Users a left join System_Department b on a.DepartmentID=b.DepartmentID where a.UserID=@UserID";
            DataTable dt = new DataTable();
            DataSource.Query(sql, ps, dt);
            return dt;
        }

        /// <summary>
        /// 月度内容报送验证
        /// </summary>
        /// <param name="ItemID"></param>
        /// <returns></returns>
        public ReturnCode MonthItemSendFlowValidate(long ItemID)
        {
            ParameterList ps = new ParameterList();
            ps.addParameter("@ErrMsg", SqlDbType.NVarChar, 50);
            ps.addParameter("@ItemID", SqlDbType.BigInt, 8, ItemID);
            // The validation result is whatever Code the procedure returns. A negative Code brings
            // its message through @ErrMsg at index 0.
            ReturnCode rc = DataSource.RunProc("Sales_BPM_MonthItem_SendFlowValidate", ps);
            if (rc.Code < 0) rc.Summary = ps.getParameter(0).Value.ToString();
            return rc;
        }
        /// <summary>
        /// 月度内容报送列表查询
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="currentPage"></param>
        /// <param name="condition"></param>
        /// <param name="orderby"></param>
        /// <param name="totalCount"></param>
        /// <param name="userID"></param>
        /// <returns></returns>
        public DataTable MonthItemGetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount, long userID)
        {
            ParameterList ps = new ParameterList();
            ps.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            ps.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            ps.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            ps.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);
            ps.addParameter("@UserID", SqlDbType.BigInt, 8, userID);
            DataSet ds = new DataSet();
            // The procedure must return two tables: the page in Tables[0] and the total in
            // Tables[1].Rows[0][0]. With fewer tables the next line throws.
            ReturnCode rc = DataSource.RunProc("Sales_BPM_ManagerMonthItem_GetByQuery", ps, ds);
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }
        public DataTable MonthItemGetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // Takes the user from the session through CNullToInt, and the value is widened to long
            // for the main overload.
            return MonthItemGetByQuery(pageSize, currentPage, condition, orderby, out totalCount, PublicFuction.CNullToInt(System.Web.HttpContext.Current.Session["UserID"]));
        }

        /// <summary>
        /// 月报内容删除
        /// </summary>
        /// <param name="itemIDs"></param>
        /// <param name="userID"></param>
        /// <returns></returns>
        public ReturnCode MonthItemDelete(string itemIDs, long userID)
        {
            ReturnCode rc = new ReturnCode();
            ParameterList ps = new ParameterList();
            ps.addParameter("@ErrMsg", SqlDbType.NVarChar, 50);
            // Item IDs go as one VarChar(8000) string. Errors use the @ErrMsg-at-index-0 pattern.
            ps.addParameter("@ItemIDS", SqlDbType.VarChar, 8000, itemIDs);
            ps.addParameter("@UserID", SqlDbType.BigInt, 8, userID);
            rc = DataSource.RunProc("Sales_BPM_MonthItem_Delete", ps);
            if (rc.Code < 0)
            {
                rc.Summary = ps.getParameter(0).Value.ToString();
            }
            return rc;
        }

        /// <summary>
        /// 获取人员结构中的人员数量
        /// </summary>
        /// <returns></returns>
        public DataTable GetEmployee(string condition)
        {
            // condition is appended after the ItemStatus filter, so it needs a leading "and". Only
            // group type, names and counts are selected.
            string sql = @"select A.GroupType,A.Names,A.Num from Sales_BPM_Employee A 
            inner join Sales_BPM_ManagerMonthWorkFlow D on A.TaskID = D.TaskID    
            inner join Sales_BPM_ManagerMonthItem B on A.MonthItemID=B.ID where 1=1 and D.ItemStatus!=5 " + condition;

            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }

        /// <summary>
        /// 获取本月人员异动信息
        /// </summary>
        /// <returns></returns>
        public DataTable GetEmployeeChange(string condition)
        {
            // Same joins and condition handling as GetEmployee, over the employee change table.
            string sql = @"select A.GroupType,A.ChangeType,A.Name,A.Department,A.Remark from Sales_BPM_EmployeeChange A 
            inner join Sales_BPM_ManagerMonthWorkFlow D on A.TaskID = D.TaskID    
            inner join Sales_BPM_ManagerMonthItem B on A.MonthItemID=B.ID where 1=1 and D.ItemStatus!=5 " + condition;

            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }


        private DataTable Get(long id)
        {
            StringBuilder strSql = new StringBuilder();
            // The two left joins to System_Users fetch the creator and updater names. A missing
            // user row yields null names and does not drop the report.
            strSql.AppendLine("select a.*,a6.UserName as CreateUserName,a8.UserName as UpdateUserName from Sales_BPM_ManagerMonthSum a ");
            strSql.AppendLine(" left join System_Users a6 on a.CreateUserID=a6.UserID ");
            strSql.AppendLine(" left join System_Users a8 on a.UpdateUserID=a8.UserID ");
            // id is a long, so the appended text is only digits and a possible minus sign.
            strSql.AppendLine("where a.Id=" + id);
            DataTable dt = new DataTable();
            DataSource.Query(strSql.ToString(), null, dt);
            return dt;
        }

        private ManagerMonthSumEntity ConvertEntity(DataRow dr)
        {
            ManagerMonthSumEntity managerMonthSum = new ManagerMonthSumEntity();
            // DBNull.ToString() gives "", so each nullable column is parsed only when present. A
            // missing ID stays 0 and a missing date stays DateTime.MinValue, while null text
            // columns become "".
            if (dr["ID"].ToString() != "")
            {
                managerMonthSum.ID = long.Parse(dr["ID"].ToString());
            }
            managerMonthSum.Title = dr["Title"].ToString();
            if (dr["StatMonth"].ToString() != "")
            {
                // DateTime.Parse reads the string form with the current culture, so the culture
                // that wrote it must match.
                managerMonthSum.StatMonth = DateTime.Parse(dr["StatMonth"].ToString());
            }
            if (dr["CreateUserID"].ToString() != "")
            {
                managerMonthSum.CreateUserID = long.Parse(dr["CreateUserID"].ToString());
            }
            managerMonthSum.CreateUserName = dr["CreateUserName"].ToString();

            if (dr["CreateDate"].ToString() != "")
            {
                managerMonthSum.CreateDate = DateTime.Parse(dr["CreateDate"].ToString());
            }
            if (dr["UpdateUserID"].ToString() != "")
            {
                managerMonthSum.UpdateUserID = long.Parse(dr["UpdateUserID"].ToString());
            }
            managerMonthSum.UpdateUserName = dr["UpdateUserName"].ToString();

            if (dr["UpdateDate"].ToString() != "")
            {
                managerMonthSum.UpdateDate = DateTime.Parse(dr["UpdateDate"].ToString());
            }
            managerMonthSum.Remark = dr["Remark"].ToString();
            if (dr["FileID"].ToString() != "")
            {
                managerMonthSum.FileID = long.Parse(dr["FileID"].ToString());
            }

            return managerMonthSum;
        }

        private DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            ParameterList ps = new ParameterList();
            ps.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            ps.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            ps.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            ps.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);
            DataSet ds = new DataSet();
            ReturnCode rc = DataSource.RunProc("Sales_BPM_ManagerMonthSum_GetByQuery", ps, ds);
            // Uses the same two-table contract as MonthItemGetByQuery, against the report list
            // procedure.
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }

        private DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby)
        {
            int totalCount = 0;
            // Discards the count for callers that need only the page.
            return GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);
        }

        private int GetByQueryCount(string condition)
        {
            ParameterList ps = new ParameterList();
            ps.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            DataSet ds = new DataSet();
            ReturnCode rc = DataSource.RunProc("Sales_BPM_ManagerMonthSum_GetByQueryCount", ps, ds);
            // The count procedure returns its total in the first cell of the first table.
            return PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);
        }

    }
}
