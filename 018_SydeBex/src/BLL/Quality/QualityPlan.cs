/*
 * Wraps quality-inspection stored procedures and a few direct SQL reads for a handheld client.
 * Each method builds a ParameterList from a request entity, or from the current
 * SystemUsers.UserID, runs it through DataSource, and maps the result tables into entity lists
 * with ConvertHelper. Multi-table results are joined in memory: plans receive their detail rows,
 * and tasks receive check points, contents and problems, each picked out by parent ID with
 * DataTable.Select. The class holds no fields, so calls share no state and need no order. Most
 * query methods ignore the procedure's ReturnCode; only Report, Save, QualityTaskBegin, GetPoint
 * and GetQualityCheckCount hand it back.
 */
using System.Collections.Generic;
using COSystemLib.Ado;
using COSystemLib.Base;
using System.Data;
using COSystemLib;
using SydeBex.Entity.Quality;
using SydeBex.EntityCondition;
using COSystemLib.Base;
using COSystemLib.DbHelper;
using SydeBex.Entity.CheckHouse;

namespace SydeBex.BLL.Quality
{
    public class QualityPlan
    {

        /// <summary>
        /// 获取在线任务
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public List<QualityPlanE> GetOnlineByQuery(QualityPlanOnline_User o)
        {

            // Every filter from the request goes to the procedure unchanged, so zero or default
            // values are interpreted there, not here.
            var prs = new ParameterList();
            prs.addParameter("@PlanDate", System.Data.SqlDbType.DateTime, 8, o.PlanDate);
            prs.addParameter("@PlanUserID", System.Data.SqlDbType.BigInt, 8, o.PlanUserID);
            prs.addParameter("@HouseID", System.Data.SqlDbType.BigInt, 8, o.HouseID);
            prs.addParameter("@IsReported", System.Data.SqlDbType.BigInt, 8, o.IsReported);
            prs.addParameter("@CycleType", System.Data.SqlDbType.BigInt, 8, o.CycleType);
            DataSet ds = new DataSet();
            ReturnCode rc = DataSource.RunProc("Quality_QualityPlan_GetOnlineByQuery_PDA", prs, ds);

            // Stays null when the procedure returns fewer than two tables, so callers get null
            // rather than an empty list in that case.
            List<QualityPlanE> lst = null;
            if (ds.Tables.Count >= 2)
            {//增加计划记录集计划明细记录集                
                lst = ConvertHelper<QualityPlanE>.FillModel(ds.Tables[0]);
                // Each plan gets only the detail rows whose PlanID column equals its ID. For
                // example, plan 42 runs Select("PlanID=42") against table 1. A plan with no
                // matching rows is filled from an empty row array.
                if (lst.Count > 0)
                    lst.ForEach(p => p.PlanDetailList = ConvertHelper<QualityPlanDetailE>.FillModel(ds.Tables[1].Select("PlanID=" + p.ID)));
            }

            return lst;
        }

        /// <summary>
        /// 不可执行
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public ReturnCode Report(QualityPlanOnline_Report o)
        {
            // This starting Code of 1 is replaced by whatever RunProc returns, so it only matters
            // if the assignment below is removed.
            ReturnCode rc = new ReturnCode { Code = 1 };
            var prs = new ParameterList();

            // All selected IDs travel as one NVarChar(max) string; splitting that string is left
            // to the procedure.
            prs.addParameter("@IDs", System.Data.SqlDbType.NVarChar, -1, o.IDs);
            prs.addParameter("@IsReported", System.Data.SqlDbType.Int, 8, o.IsReported);
            // The reporting user always comes from the current session, never from the request
            // object.
            prs.addParameter("@ReportUserID", System.Data.SqlDbType.BigInt, 8, SystemUsers.UserID);
            prs.addParameter("@ReportReason", System.Data.SqlDbType.NVarChar, -1, o.ReportReason);

            rc = DataSource.RunProc("Quality_QualityPlan_Report_PDA", prs);
            return rc;
        }

        /// <summary>
        /// 根据编码获取任务
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public List<QualityPlanE> GetByQuery(GetListByQueryE o)
        {
            var prs = new ParameterList();
            prs.addParameter("@PageIndex", System.Data.SqlDbType.Int, 4, o.PageIndex);
            prs.addParameter("@PageSize", System.Data.SqlDbType.Int, 4, o.PageSize);
            prs.addParameter("@Condition", System.Data.SqlDbType.NVarChar, -1, o.Condition);
            prs.addParameter("@OrderBy", System.Data.SqlDbType.NVarChar, 250, o.OrderStr);
            DataSet ds = new DataSet();
            ReturnCode rc = DataSource.RunProc("Quality_QualityPlan_GetByQuery_PDA", prs, ds);

            // Table 0 is read without checking the table count, unlike the per-plan branch in
            // GetOnlineByQuery.
            var lst = ConvertHelper<QualityPlanE>.FillModel(ds.Tables[0]);
            if (ds.Tables.Count > 1 && lst.Count > 0)
            {
                // Only the first plan gets details, and it gets every row of table 1 without
                // filtering by PlanID.
                lst[0].PlanDetailList = ConvertHelper<QualityPlanDetailE>.FillModel(ds.Tables[1]);
            }

            return lst;
        }

        /// <summary>
        /// 获取需保存的计划ID列表
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public List<IDEntity> GetIDList(QualityPlanE_User o)
        {

            var prs = new ParameterList();
            prs.addParameter("@PlanDate", System.Data.SqlDbType.DateTime, 8, o.PlanDate);
            prs.addParameter("@PlanUserID", System.Data.SqlDbType.BigInt, 8, o.PlanUserID);
            prs.addParameter("@HouseID", System.Data.SqlDbType.BigInt, 8, o.HouseID);
            DataSet ds = new DataSet();
            ReturnCode rc = DataSource.RunProc("Quality_QualityPlan_GetIDList_PDA", prs, ds);
            // Each returned row becomes an IDEntity listing one plan ID for the given date, user
            // and house.
            return ConvertHelper<IDEntity>.FillModel(ds.Tables[0]);
        }

        /// <summary>
        /// 根据检查点查询检查点和巡检项
        /// 检查点ID
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public List<QualityPointE_QR> GetPoint(IDEntity o,out ReturnCode rc)
        {
            var prs = new ParameterList();
            prs.addParameter("@ID", System.Data.SqlDbType.BigInt, 8, o.ID);
            prs.addParameter("@UserID", System.Data.SqlDbType.BigInt, 8, SystemUsers.UserID);
            // The error-message parameter is added without a value; any text the procedure sets
            // there is not read in this method.
            prs.addParameter("@ErrMsg", System.Data.SqlDbType.NVarChar, 200);
            DataSet ds = new DataSet();
            // The return code is passed out so the caller can tell a failed lookup from an empty
            // one.
            rc = DataSource.RunProc("Quality_QualityPoint_GetByID_PDA", prs, ds);
            List<QualityPointE_QR> lst = null;
            if (ds.Tables.Count >= 2)
            {
                lst = ConvertHelper<QualityPointE_QR>.FillModel(ds.Tables[0]);
                if (lst.Count > 0)
                {
                    // Only the first point gets items, and it receives all rows of table 1
                    // unfiltered.
                    lst[0].QualityPointItemList = ConvertHelper<QualityPointItemE_QR>.FillModel(ds.Tables[1]);
                }

            }

            return lst;
        }

        /// <summary>
        /// 巡检项ID查询计划
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public List<QualityPlanE> GetPlanList(QualityPointItemIDEntity o)
        {
            var prs = new ParameterList();
            prs.addParameter("@ItemIDs", System.Data.SqlDbType.NVarChar,0, o.ItemIDs);
            DataSet ds = new DataSet();
            ReturnCode rc = DataSource.RunProc("Quality_QualityPlan_GetByItemID_PDA", prs, ds);
            var lst = ConvertHelper<QualityPlanE>.FillModel(ds.Tables[0]);
            if (lst.Count > 0 && ds.Tables.Count>1)
            {
                if (ds.Tables[0].Rows.Count > 0)
                {
                    // Details are grouped per plan by matching PlanID against each plan's ID, the
                    // same way as in GetOnlineByQuery.
                    lst.ForEach(p => p.PlanDetailList = ConvertHelper<QualityPlanDetailE>.FillModel(ds.Tables[1].Select("PlanID=" + p.ID)));
                }
            }
            return lst;
        }

        /// <summary>
        /// 保存质量计划列表
        /// </summary>
        /// <param name="lst"></param>
        /// <returns></returns>
        public ReturnCode Save(List<QualityPlanE_Save> lst)
        {
            ReturnCode rc = new ReturnCode { Code = 1 };
            // The whole list is serialized into one XML document, so the procedure receives all
            // plans in a single call.
            string xml = XmlHelper<QualityPlanE_Save>.EntityToXmlNew(lst);
            var prs = new ParameterList();
            prs.addParameter("@Xml", System.Data.SqlDbType.Xml, -1, xml);
            rc = DataSource.RunProc("Quality_QualityPlan_Save_PDA", prs);
            return rc;
        }

        /// <summary>
        /// 获取质量任务列表
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public List<QualityTaskE> GetQualityTaskByQuery(QualityTask_Request o)
        {
            var prs = new ParameterList();
            string strWhere = "";
            string strOrder = "";
            // OrderBy codes map to sort columns: 1 item code, 2 planned start, 3 planned end, 4
            // class type. Any other value leaves strOrder empty, and the procedure decides the
            // order.
            switch (o.OrderBy)
            {
                case 1:strOrder = " b.ItemCode  ";break;
                case 2:strOrder = " a.PlanStartDate ";break;
                case 3:strOrder = " a.PlanEndDate ";break;
                case 4:strOrder = " d.ClassType ";break;
                case 0:break;
                default:break;
            }
            // Each condition fragment begins with " and ", so fragments can be appended in any
            // order to the condition the procedure builds.
            if (o.PrecinctID > 0)
            {
                strWhere += " and a.PrecinctID =" + o.PrecinctID;
            }
            // Keeps tasks that started fewer than DateBefore days ago. With DateBefore 7, a start
            // 6 days ago passes and one 7 days ago does not; future starts give a negative
            // difference and also pass.
            if (o.DateBefore > 0)
            {
                strWhere += " and DateDiff(DD,a.PlanStartDate,GetDate())< " + o.DateBefore;
            }
            // Zero is a real filter here, because the test is >= 0. DateAfter 0 keeps only tasks
            // whose planned end is today or earlier, and only a negative value switches the filter
            // off.
            if (o.DateAfter >= 0)
            {
                strWhere += " and DateDiff(DD,GetDate(),a.PlanEndDate)<= " + o.DateAfter;
            }

            // Delay compares the planned end with the check end, or with today if there is no
            // check end yet. A planned end of the 10th and a check end of the 12th give -2, so the
            // task counts as delayed (IsDelay 1). Any value other than 0 or 1 adds no filter.
            switch (o.IsDelay)
            {
                case 0: strWhere += " and DateDiff(DD,IsNull(a.CheckEnd,GETDATE()),a.PlanEndDate)>=0 "; break; // 查询未延期的
                case 1: strWhere += " and DateDiff(DD,IsNull(a.CheckEnd,GETDATE()),a.PlanEndDate)<0"; break; // 查询延期的
            }
            // Only the values 0, 1 and 2 filter by check state; any other value returns tasks in
            // every state.
            switch (o.IsChecked)
            {
                case 1: strWhere += " and a.IsChecked=1 "; break;//已巡检
                case 2: strWhere += " and a.IsChecked=2 "; break;//已录入
                case 0: strWhere += " and a.IsChecked=0 "; break;//未巡检
            }
            if (o.ClassType > 0)
            {
                strWhere += " and d.ClassType=" + o.ClassType;
            }
            // With no user given, the current user is written back into the request object itself,
            // and that user is used below.
            if (o.CheckUserID <= 0)
                o.CheckUserID = SystemUsers.UserID;
            if (o.CycleType > 0)
            {
                strWhere += " and a.CycleType=" + o.CycleType;
            }

            // The user filter is always appended. Unchecked tasks match on y.UserID and checked or
            // entered tasks on a.PlanUserID. The aliases a, b, d and y must exist in the
            // procedure's query.
            strWhere += " and  case  when isnull(a.IsChecked,0)=0 then y.UserID when isnull(a.IsChecked,0)<>0 then a.PlanUserID End =" + o.CheckUserID;

            DataSet ds = new DataSet();
            prs.addParameter("@PageIndex", System.Data.SqlDbType.Int, 4, o.PageIndex);
            prs.addParameter("@PageSize", System.Data.SqlDbType.Int, 4, o.PageSize);
            prs.addParameter("@Condition", System.Data.SqlDbType.NVarChar, -1, strWhere);
            prs.addParameter("@OrderBy", System.Data.SqlDbType.NVarChar, 250, strOrder);

            ReturnCode rc = DataSource.RunProc("Quality_QualityTask_GetByQuery_PDA", prs, ds);

            var lst = ConvertHelper<QualityTaskE>.FillModel(ds.Tables[0]);
            // Child lists are filled only when at least five tables come back. Tables 2 to 4 are
            // used and table 1 is not read here.
            if (ds.Tables.Count >= 5 && lst.Count > 0)
            {//增加检查点集，检查内容集、问题清单集
                for (int i = 0; i < lst.Count; i++)
                {
                    // Each child table is filtered by TaskID, so every task receives only its own
                    // points, contents and problems.
                    lst[i].CheckPointList = ConvertHelper<CheckPointListE>.FillModel(ds.Tables[2].Select("TaskID=" + lst[i].ID));
                    lst[i].CheckContentList = ConvertHelper<CheckContentListE>.FillModel(ds.Tables[3].Select("TaskID=" + lst[i].ID));
                    lst[i].ItemProblemList = ConvertHelper<ItemProblemListE>.FillModel(ds.Tables[4].Select("TaskID=" +lst[i].ID));
                }
            }
            return lst;
        }

        public string GetQualityPhotoControl()
        {
            // Joins three ParamValue strings from one parameter type, value IDs 1 to 3, into one
            // string in that order.
            string QualityPhotoControl = @"  SELECT  (select ParamValue from System_ParamValue where ParamTypeID='30551540' and ParamValueID=1)+  (select ParamValue from System_ParamValue where ParamTypeID='30551540' and ParamValueID=2)+  (select ParamValue from System_ParamValue where ParamTypeID='30551540' and ParamValueID=3)";

            DataTable dt = new DataTable();
            // "111" is returned when the query throws, when it does not yield exactly one row, or
            // when the joined value is empty.
            string Value = "111";
            try
            {
                DataSource.Query(QualityPhotoControl, null, dt);
                if (dt != null && dt.Rows.Count == 1)
                {
                    Value = PublicFuction.CNullToStr(dt.Rows[0][0]) == "" ? "111" : PublicFuction.CNullToStr(dt.Rows[0][0]);
                }
            }
            catch (System.Exception)
            {
                return "111";
            }
            return Value;

        }

        /// <summary>
        /// 工作台获取质量管理月表面板数据
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public List<QualityPlanHomePageInfoE> GetQualityPlanHomePageInfo(QualityTask_Request o)
        {
            var prs = new ParameterList();
            prs.addParameter("@PrecinctID", System.Data.SqlDbType.BigInt, 8, o.PrecinctID);
            prs.addParameter("@PlanDate", System.Data.SqlDbType.DateTime, 8, o.PlanDate);
            // Unlike the report methods below, the user comes from the request, so the caller
            // chooses whose figures are shown.
            prs.addParameter("@CheckUserID", System.Data.SqlDbType.BigInt, 8, o.CheckUserID);
            DataSet ds = new DataSet();

            ReturnCode rc = DataSource.RunProc("Quality_QualityPlan_GetHomePageInfo_PDA", prs, ds);  
            
            // Only table 0 is mapped; any further tables from the procedure are ignored.
            var lst = ConvertHelper<QualityPlanHomePageInfoE>.FillModel(ds.Tables[0]);
            return lst;
        }

        /// <summary>
        /// 质量巡检开始
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public ReturnCode QualityTaskBegin(QualityTask_Request o)
        {
            var prs = new ParameterList();
            prs.addParameter("@ID", System.Data.SqlDbType.BigInt, 8, o.ID);
            prs.addParameter("@CheckUserID", System.Data.SqlDbType.BigInt, 8, o.CheckUserID);
            prs.addParameter("@PointIDs", System.Data.SqlDbType.NVarChar, -1, o.PointIDs);
            prs.addParameter("@ErrMsg", System.Data.SqlDbType.NVarChar, 200);
            // The task ID, the checking user and the point ID string go to the procedure as given,
            // and its ReturnCode is returned so the caller can see whether the start succeeded.
            ReturnCode rc = DataSource.RunProc("Quality_QualityTask_Start", prs);
            return rc;

        }

        /// <summary>
        /// 获取质量巡检平均分统计列表
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public List<QualityTaskReportE> QualityTaskReport(QualityTaskReport_Request o)
        {
            var prs = new ParameterList();
            prs.addParameter("@DepartmentID", System.Data.SqlDbType.BigInt, 8, o.DepartmentID);
            prs.addParameter("@ReportDate", System.Data.SqlDbType.Int, 4, o.ReportDate);
            // The report is always scoped to the current user, whatever the request holds.
            prs.addParameter("@CheckUserID", System.Data.SqlDbType.BigInt, 8, SystemUsers.UserID);
            prs.addParameter("@Level", System.Data.SqlDbType.Int, 4, o.Level);

            DataSet ds = new DataSet();

            ReturnCode rc = DataSource.RunProc("Quality_QualityTask_Report_PDA", prs, ds);

            var lst = ConvertHelper<QualityTaskReportE>.FillModel(ds.Tables[0]);

            return lst;
        }

        /// <summary>
        /// 质量巡检月表排名
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public List<QualityTaskRankE> QualityTaskRank(QualityTaskReport_Request o)
        {
            var prs = new ParameterList();
            prs.addParameter("@DepartmentID", System.Data.SqlDbType.BigInt, 8, o.DepartmentID);
            prs.addParameter("@ReportDate", System.Data.SqlDbType.Int, 4, o.ReportDate);
            // No user parameter is sent, so the ranking covers the department and level, not one
            // user.
            prs.addParameter("@RateType", System.Data.SqlDbType.Int, 8, o.RateType);
            prs.addParameter("@Level", System.Data.SqlDbType.Int, 4, o.Level);

            DataSet ds = new DataSet();

            ReturnCode rc = DataSource.RunProc("Quality_QualityTask_Rank_PDA", prs, ds);

            var lst = ConvertHelper<QualityTaskRankE>.FillModel(ds.Tables[0]);

            return lst;
        }

        /// <summary>
        /// 获取质量扣分原因及解决措施列表
        /// </summary>
        /// <returns></returns>
        public List<QualityReasonAndSolutionE> QualityReasonAndSolutionGetByQuery()
        {
            // Read directly without a procedure, sorted by ReasonType and then OrderID within each
            // type.
            string sql = "select * from Quality_QualityReasonAndSolution order by ReasonType,OrderID";

            DataSet ds = new DataSet();

            ReturnCode rc = DataSource.Query(sql, null, ds);

            var lst = ConvertHelper<QualityReasonAndSolutionE>.FillModel(ds.Tables[0]);

            return lst;
        }

        /// <summary>
        /// 获取已历质量巡检次数
        /// </summary>
        /// <param name="HouseID"></param>
        /// <param name="rc"></param>
        /// <returns></returns>
        public int GetQualityCheckCount(long HouseID, out ReturnCode rc)
        {
            var prs = new ParameterList();

            prs.addParameter("@UserID", System.Data.SqlDbType.BigInt, 8, SystemUsers.UserID);
            prs.addParameter("@HouseID", System.Data.SqlDbType.BigInt, 8, HouseID);

            int cou = 0;
            DataTable dt = new DataTable();
            // The procedure's return code goes out through rc, and the count comes from the filled
            // table.
            rc =  DataSource.RunProc("Quality_QualityCheckCount", prs, dt);
            // Anything other than exactly one row leaves the count at 0; otherwise the first
            // column is converted with CNullToInt.
            if (dt != null && dt.Rows.Count == 1)
            {
                 cou = PublicFuction.CNullToInt(dt.Rows[0][0]);
            }

            return cou;
        }
    }
}
