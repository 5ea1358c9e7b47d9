/*
 * Wraps the handheld-device side of quality inspection: checkpoints, inspection plans,
 * rectification and review items, RFID binding and inspector movement tracks. Most methods fill a
 * ParameterList and run one stored procedure through DataSource.RunProc, then map result tables to
 * entities with ConvertHelper.FillModel. A few build a complete SQL statement and run it through
 * DataSource.Execute or DataSource.Query. List queries share one shape: page index, page size, a
 * condition string of " and ..." clauses built here, and an order-by fragment. Save methods turn
 * an entity list into one XML parameter. Several filters read the current user from
 * SystemUsers.UserID, so their results depend on that shared state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;

using COSystemLib;
using COSystemLib.Ado;
using COSystemLib.Base;
namespace SydeBex.BLL.Quality
{
    /// <summary>
    /// Holds no fields; every method builds its own ParameterList and DataSet, so nothing carries
    /// over between calls.
    /// </summary>
    public class QualityPlanDetail
    {
        /// <summary>
        /// 根据条件获取检查点检查记录
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public List<Entity.Quality.QualityPlanDetailE> GetByQuery(EntityCondition.GetListByQueryE o)
        {
            ParameterList paramList = new ParameterList();

            paramList.addParameter("@PageIndex", SqlDbType.Int, 4, o.PageIndex);
            paramList.addParameter("@PageSize", SqlDbType.Int, 4, o.PageSize);
            // The caller's condition and order text go to the procedure unchanged; the condition
            // is sent with size -1 while OrderBy is limited to 250.
            paramList.addParameter("@Condition", SqlDbType.NVarChar, -1, o.Condition);
            paramList.addParameter("@OrderBy", SqlDbType.NVarChar, 250, o.OrderStr);
            DataSet ds = new DataSet();
            ReturnCode rc = DataSource.RunProc("Quality_QualityPlanDetail_GetByQuery_PDA", paramList, ds);
            // Only the first result table is mapped to entities.
            return SydeBex.BLL.ConvertHelper<Entity.Quality.QualityPlanDetailE>.FillModel(ds.Tables[0]);
        }
        /// <summary>
        /// 提交检查点检查详情记录
        /// </summary>
        /// <param name="lst"></param>
        /// <returns></returns>
        public ReturnCode Save(List<Entity.Quality.QualityPlanDetailE_Save> lst)
        {
            ReturnCode rc = new ReturnCode();
            rc.Code = 1;
            // The whole list becomes one XML document, so every record reaches the procedure in a
            // single call rather than one call per item.
            string xml = XmlHelper<SydeBex.Entity.Quality.QualityPlanDetailE_Save>.EntityToXmlNew(lst);

            ParameterList paramList = new ParameterList();
            paramList.addParameter("@Xml", SqlDbType.Xml, -1, xml);
            // The procedure's return code replaces the preset Code of 1 and is what the caller
            // receives.
            rc = DataSource.RunProc("Quality_QualityPlanDetail_Save_PDA", paramList);

            return rc;
        }
        /// <summary>
        /// 根据ID获取检查点明细
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public List<Entity.Quality.QualityPlanPointDetailE> GetByQualityTaskID(SydeBex.Entity.Quality.QualityTask_Request o)
        {
            ParameterList paramList = new ParameterList();
            string condtion = "";
            string orderby = "";
            // IDs goes through CNullToInt64 before it is appended; for example, IDs "125" gives "
            // and b.QualityTaskID =125".
            condtion = " and b.QualityTaskID =" + PublicFuction.CNullToInt64(o.IDs);
            paramList.addParameter("@PageIndex", SqlDbType.Int, 4, o.PageIndex);
            paramList.addParameter("@PageSize", SqlDbType.Int, 4,o.PageSize);
            paramList.addParameter("@Condition", SqlDbType.NVarChar, -1, condtion);
            // An empty OrderBy leaves the row order to the procedure.
            paramList.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);
            DataSet ds = new DataSet();
            ReturnCode rc = DataSource.RunProc("Quality_QualityPlanDetail_GetByQualityTaskID_PDA", paramList, ds);
            return SydeBex.BLL.ConvertHelper<Entity.Quality.QualityPlanPointDetailE>.FillModel(ds.Tables[0]);
        }
        /// <summary>
        /// 根据taskID获取整改项
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public List<Entity.Quality.QualityReviseE_ByTaskID> QualityReviseGetByTaskID(SydeBex.Entity.Quality.QualityTask_Request o)
        {
            ParameterList paramList = new ParameterList();
            string condtion = "";
            string orderby = "";
            // Unlike GetByQualityTaskID, this filter takes the task from o.ID rather than o.IDs.
            condtion = " and b.QualityTaskID =" + o.ID;

            paramList.addParameter("@PageIndex", SqlDbType.Int, 4, o.PageIndex);
            paramList.addParameter("@PageSize", SqlDbType.Int, 4, o.PageSize);
            paramList.addParameter("@Condition", SqlDbType.NVarChar, -1, condtion);
            paramList.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);
            DataSet ds = new DataSet();
            ReturnCode rc = DataSource.RunProc("Quality_QualityPlanDetail_QualityReviseGetByTaskID_PDA", paramList, ds);
            List<Entity.Quality.QualityReviseE_ByTaskID> lst = SydeBex.BLL.ConvertHelper<SydeBex.Entity.Quality.QualityReviseE_ByTaskID>.FillModel(ds.Tables[0]);
            // File rows come from the third result table (index 2), and the second table is not
            // read; the count check keeps a shorter result set from being indexed.
            if (lst.Count>0&&ds.Tables.Count>2)
            {
                for(int i=0;i<lst.Count;i++)
                {
                    // Each item gets only the file rows whose FileID equals its own; for example,
                    // FileID 7 selects with "FileID=7".
                    lst[i].FileList = SydeBex.BLL.ConvertHelper<SydeBex.Entity.Quality.FileE>.FillModel(ds.Tables[2].Select("FileID="+lst[i].FileID));
                }
            }
            return lst;
        }
        /// <summary>
        /// 根据taskID提交整改项
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public ReturnCode QualityReviseSubmitByTaskID(SydeBex.Entity.Quality.QualityTask_Request o)
        {
            ReturnCode rc = new ReturnCode();
            rc.Code = 1;

            ParameterList paramList = new ParameterList();
            // IDs is passed as one unparsed string, and the procedure handles whatever list it
            // holds.
            paramList.addParameter("@IDs", SqlDbType.NVarChar, -1, o.IDs);
            paramList.addParameter("@CheckUserID", SqlDbType.BigInt, 8, o.CheckUserID);
            DataSet ds = new DataSet();
            // Only the procedure's return code reaches the caller.
            rc = DataSource.RunProc("Quality_QualityPlanDetail_QualityReviseSubmitByTaskID_PDA", paramList,ds);

            return rc;
        }
        /// <summary>
        /// 开始整改
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public ReturnCode QualityReviseBegin(SydeBex.Entity.Quality.QualityTask_Request o)
        {
            ReturnCode rc = new ReturnCode();
            rc.Code = 1;
            ParameterList paramList = new ParameterList();
            // Marks one plan detail row as started: ReviewBeginDate gets the database server's
            // current time and ReviewStatus becomes 1.
            string sql = "update  Quality_QualityPlanDetail set ReviewBeginDate=getdate(),ReviewStatus=1   where ID=" + o.ID;
            // Runs the statement with no parameter list and returns Execute's code as it is.
            rc = DataSource.Execute(sql, null);
            return rc;
        }

        /// <summary>
        /// 保存整改详情记录
        /// </summary>
        /// <param name="lst"></param>
        /// <returns></returns>
        public ReturnCode QualityReviseSave(List<Entity.Quality.QualityReviseE_Save> lst)
        {
            ReturnCode rc = new ReturnCode();
            rc.Code = 1;
            // As in Save, all rectification records travel in one XML parameter to a single
            // procedure call.
            string xml = XmlHelper<SydeBex.Entity.Quality.QualityReviseE_Save>.EntityToXmlNew(lst);

            ParameterList paramList = new ParameterList();
            paramList.addParameter("@Xml", SqlDbType.Xml, -1, xml);
            rc = DataSource.RunProc("Quality_QualityPlanDetail_QualityReviseSave_PDA", paramList);

            return rc;
        }
        /// <summary>
        /// 保存复查记录
        /// </summary>
        /// <param name="lst"></param>
        /// <returns></returns>
        public ReturnCode QualityReviewSave(List<Entity.Quality.QualityReviewE_Save> lst)
        {
            ReturnCode rc = new ReturnCode();
            rc.Code = 1;
            // Review records are sent the same way, as one XML document in one call.
            string xml = XmlHelper<SydeBex.Entity.Quality.QualityReviewE_Save>.EntityToXmlNew(lst);

            ParameterList paramList = new ParameterList();
            paramList.addParameter("@Xml", SqlDbType.Xml, -1, xml);
            rc = DataSource.RunProc("Quality_QualityPlanDetail_QualityReviewSave_PDA", paramList);

            return rc;
        }
        /// <summary>
        /// 获取待整改任务
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public List<Entity.Quality.QualityReviseE> QualityReviseGetQuery(SydeBex.Entity.Quality.QualityTask_Request o)
        {
            ParameterList paramList = new ParameterList();
            string condtion = "";
            string orderby = "";
           

            // OrderBy 1, 2 and 3 sort by item code, point name or revise deadline; any other
            // value, 0 included, leaves orderby empty.
            switch (o.OrderBy)
            {
                case 1:
                    orderby = " c.ItemCode  ";
                    break;
                case 2:
                    orderby = " f1.PointName ";
                    break;
                case 3:
                    orderby = " a.ReviseLimit ";
                    break;
            }
            // IsDelay compares the deadline with the revise date, or with today if there is none.
            // For example, a deadline two days before the revise date gives DateDiff -2, so the
            // item matches case 1 (late) and not case 0. Other values add no filter.
            switch (o.IsDelay)
            {
                case 0:
                    condtion = condtion + " and DateDiff(DD,IsNull(a.ReviseDate,GETDATE()),a.ReviseLimit)>=0 ";
                    break;
                case 1:
                    condtion = condtion + " and DateDiff(DD,IsNull(a.ReviseDate,GETDATE()),a.ReviseLimit)<0";
                    break;
            }
            // A negative DateAfter switches this filter off. A value of 0 or more keeps deadlines
            // at most that many days from today; for example, 3 keeps deadlines up to three days
            // ahead and every past deadline.
            if (o.DateAfter>= 0)
                condtion = condtion + " and DateDiff(DD,GetDate(),a.ReviseLimit)<= "+o.DateAfter;

            // ReviseStatus 0, 1 or 2 selects that status, and status 2 also requires a revise date
            // within the last 30 days. Other values add no status filter.
            switch (o.ReviseStatus)
            {
                case 1:
                    condtion = condtion + " and a.ReviseStatus=1 ";
                    break;
                case 2:
                    condtion = condtion + " and a.ReviseStatus=2 ";
                    condtion = condtion + " and DateDiff(DD,IsNull(a.ReviseDate,GETDATE()),GETDATE())<=30 ";
                    break;
                case 0:
                    condtion = condtion + " and a.ReviseStatus=0 ";
                    break;
            }
            // Always appended: status-2 items must have a ReviseDate within 30 days, while other
            // statuses compare today with today and always pass. IsImprove must be 1, and the
            // reviser must be the current user.
            condtion = condtion + @" and DateDiff(DD,IsNull(case when isnull(a.ReviseStatus,0)=2 then ReviseDate else GETDATE() end,GETDATE()),GETDATE())<=30  and a.IsImprove=1 and  a.ReviseUserID = " + SystemUsers.UserID;
            paramList.addParameter("@PageIndex", SqlDbType.Int, 4, o.PageIndex);
            paramList.addParameter("@PageSize", SqlDbType.Int, 4, o.PageSize);
            paramList.addParameter("@Condition", SqlDbType.NVarChar, -1, condtion);
            paramList.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);
            DataSet ds = new DataSet();
            ReturnCode rc = DataSource.RunProc("Quality_QualityPlanDetail_QualityReviseGetByQuery_PDA", paramList, ds);

            List<Entity.Quality.QualityReviseE> lst = SydeBex.BLL.ConvertHelper<SydeBex.Entity.Quality.QualityReviseE>.FillModel(ds.Tables[0]);
            // Problem rows are in table 2 and solution rows in table 3, both keyed by DetailID.
            // Four tables are required so that both indexes exist, and table 1 is not read.
            if (lst.Count > 0 && ds.Tables.Count > 3)
            {
                for (int i = 0; i < lst.Count; i++)
                {
                    // Each item gets the rows whose DetailID equals its ID, so every item costs
                    // one Select per child table.
                    lst[i].ItemProblemList = SydeBex.BLL.ConvertHelper<SydeBex.Entity.Quality.PlanDetailProblemListE>.FillModel(ds.Tables[2].Select("DetailID=" + lst[i].ID));
                    lst[i].ItemSolutionList = SydeBex.BLL.ConvertHelper<SydeBex.Entity.Quality.PlanDetailSolutionItemE>.FillModel(ds.Tables[3].Select("DetailID=" + lst[i].ID));
                }
            }

            return lst;
        }

        /// <summary>
        /// 获取待复查任务
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public List<Entity.Quality.QualityReviseE> QualityReviewGetQuery(SydeBex.Entity.Quality.QualityTask_Request o)
        {
            ParameterList paramList = new ParameterList();
            string condtion = "";
            string orderby = "";


            // Uses the same sort choices as QualityReviseGetQuery, plus 0 for the highest ID
            // first.
            switch (o.OrderBy)
            {
                case 1:
                    orderby = " c.ItemCode  ";
                    break;
                case 2:
                    orderby = " f1.PointName ";
                    break;
                case 3:
                    orderby = " a.ReviseLimit ";
                    break;
                case 0:
                    orderby = " a.ID desc ";
                    break;
            }
            // Uses the same late and on-time test as QualityReviseGetQuery.
            switch (o.IsDelay)
            {
                case 0:
                    condtion = condtion + " and DateDiff(DD,IsNull(a.ReviseDate,GETDATE()),a.ReviseLimit)>=0 ";
                    break;
                case 1:
                    condtion = condtion + " and DateDiff(DD,IsNull(a.ReviseDate,GETDATE()),a.ReviseLimit)<0";
                    break;
            }
            if (o.DateAfter >= 0)
                condtion = condtion + " and DateDiff(DD,GetDate(),a.ReviseLimit)<= " + o.DateAfter;

            // Unlike the revise query, review status 2 carries no 30-day limit.
            switch (o.ReviewStatus)
            {
                case 1:
                    condtion = condtion + " and a.ReviewStatus=1 ";
                    break;
                case 2:
                    condtion = condtion + " and a.ReviewStatus=2 ";
                    break;
                case 0:
                    condtion = condtion + " and a.ReviewStatus=0 ";
                    break;
            }
            // PrecinctID filters only when it is positive.
            if (o.PrecinctID > 0)
                condtion = condtion + " and b.PrecinctID= " + o.PrecinctID;
            // Always keeps only items whose revise step is finished (ReviseStatus 2) and whose
            // reviewer is the current user.
            condtion = condtion + " and a.ReviseStatus=2 and a.ReviewUserID = " + SystemUsers.UserID;
            paramList.addParameter("@PageIndex", SqlDbType.Int, 4, o.PageIndex);
            paramList.addParameter("@PageSize", SqlDbType.Int, 4, o.PageSize);
            paramList.addParameter("@Condition", SqlDbType.NVarChar, -1, condtion);
            paramList.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);
            DataSet ds = new DataSet();
            // Shares its procedure with QualityReviseGetQuery; only the condition and order text
            // differ.
            ReturnCode rc = DataSource.RunProc("Quality_QualityPlanDetail_QualityReviseGetByQuery_PDA", paramList, ds);

            List<Entity.Quality.QualityReviseE> lst = SydeBex.BLL.ConvertHelper<SydeBex.Entity.Quality.QualityReviseE>.FillModel(ds.Tables[0]);
            // Child problem and solution lists are attached exactly as in QualityReviseGetQuery.
            if (lst.Count > 0 && ds.Tables.Count > 3)
            {
                for (int i = 0; i < lst.Count; i++)
                {
                    lst[i].ItemProblemList = SydeBex.BLL.ConvertHelper<SydeBex.Entity.Quality.PlanDetailProblemListE>.FillModel(ds.Tables[2].Select("DetailID=" + lst[i].ID));
                    lst[i].ItemSolutionList = SydeBex.BLL.ConvertHelper<SydeBex.Entity.Quality.PlanDetailSolutionItemE>.FillModel(ds.Tables[3].Select("DetailID=" + lst[i].ID));
                }
            }

            return lst;
        }
        /// <summary>
        /// 获取检查点
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public List<SydeBex.Entity.Quality.QualityPointE> QualityPointGetQuery(SydeBex.Entity.Quality.QualityPointE_Request o)
        {
            ParameterList paramList = new ParameterList();
            string condtion = "";
            string orderby = "";
            // A page size of 0 or less becomes 9999, and the value is written back onto the
            // request object.
            o.PageSize = o.PageSize > 0 ? o.PageSize : 9999;
            if (o.PointType > 0)
            {
                condtion += " and a.PointType=" + o.PointType;
            }
            if (o.KeyWord.Length > 0)
            {
                // Single quotes are doubled, so a keyword such as a'b becomes a''b and stays
                // inside the quoted LIKE pattern.
                condtion += " and a.PointName like '%" + o.KeyWord.Replace("'", "''") + "%'" ;
            }
            if (o.PrecinctID > 0)
            {
                condtion += " and a.PrecinctID =" + o.PrecinctID;
            }
            if (o.ItemID > 0)
            {
                // Keeps only points linked to the given item through Quality_QualityPointItem.
                condtion += " and a.ID in (select PointID from Quality_QualityPointItem  with (nolock) where ItemID=" + o.ItemID + " )";
            }
            // With a task given, points already planned for that task are excluded. If
            // CheckContentID is also set, only points planned with a detail for that check content
            // are excluded, so a point can be planned again for other content. Inside these
            // subqueries the alias a names Quality_QualityPlan, not the outer point table.
            if (o.QualityTaskID > 0)
            {
                if (o.CheckContentID > 0)
                {
                    condtion += " and a.ID not in (select b.PointID from Quality_QualityPlan a  with (nolock) join Quality_QualityPointItem b with (nolock) on a.PointItemID=b.ID join Quality_QualityPlanDetail c  with (nolock) on c.PlanID=a.ID  where c.ItemID=" + o.CheckContentID + "  and a.QualityTaskID=" + o.QualityTaskID + " )";
                }
                else
                {
                    condtion += " and a.ID not in (select b.PointID from Quality_QualityPlan a  with (nolock) join Quality_QualityPointItem b with (nolock) on a.PointItemID=b.ID where  a.QualityTaskID=" + o.QualityTaskID + " )";
                }
                
            }
            paramList.addParameter("@PageIndex", SqlDbType.Int, 4, o.PageIndex);
            paramList.addParameter("@PageSize", SqlDbType.Int, 4, o.PageSize);
            paramList.addParameter("@Condition", SqlDbType.NVarChar, -1, condtion);
            paramList.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);
            DataSet ds = new DataSet();
            ReturnCode rc = DataSource.RunProc("Quality_QualityPoint_GetByQuery_PDA", paramList, ds);
            List<SydeBex.Entity.Quality.QualityPointE> lst = SydeBex.BLL.ConvertHelper<SydeBex.Entity.Quality.QualityPointE>.FillModel(ds.Tables[0]);
            return lst;
        }
        /// <summary>
        /// 新增检查点
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public ReturnCode QualityPointAdd(SydeBex.Entity.Quality.QualityPointE_Add o)
        {
            ParameterList paramList = new ParameterList();
            // @ErrMsg is added first so that getParameter(0) reads it back after the call; adding
            // another parameter before it would shift that index.
            paramList.addParameter("@ErrMsg", SqlDbType.NVarChar, 50);
            paramList.addParameter("@PrecinctID", SqlDbType.BigInt, 8, o.PrecinctID);
            paramList.addParameter("@PointName", SqlDbType.VarChar, 100, o.PointName);
            paramList.addParameter("@PointType", SqlDbType.BigInt, 8, o.PointType);
            paramList.addParameter("@ItemID", SqlDbType.BigInt, 8, o.ItemID);
            ReturnCode rc = DataSource.RunProc("Quality_QualityPoint_Add_PDA", paramList);
            // Codes at or below -9010 copy the @ErrMsg text into Summary; other codes come back
            // without it.
            if(rc.Code <= -9010)
            { rc.Summary = paramList.getParameter(0).Value.ToString(); }
            return rc;
        }
        /// <summary>
        /// 新增检查计划
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public List<SydeBex.Entity.Quality.QualityPlanPointDetailE> QualityPlanAdd(SydeBex.Entity.Quality.QualityPointE_Add o,out ReturnCode rc)
        {
            // dtAdd gathers the single row that each successful plan add returns.
            DataTable dtAdd = new DataTable();
            rc = new ReturnCode();
           List<SydeBex.Entity.Quality.QualityPlanPointDetailE> qualityPlan = new List<Entity.Quality.QualityPlanPointDetailE>();
            // PointIDs is split on commas; an empty string sets Code -1 with a failure summary and
            // returns the empty list.
            if (o.PointIDs.Length>0)
            {
                string[] pointIDs = o.PointIDs.Split(',');
                bool flag = false;
                // Each point gets its own procedure call, and rc is replaced each time, so after
                // the loop it holds only the last point's outcome.
                for (int i = 0; i < pointIDs.Length; i++)
                {
                    rc.Summary = "";
                    rc.Code = 0;
                    ParameterList paramList = new ParameterList();
                    paramList.addParameter("@ErrMsg", SqlDbType.NVarChar, 50);
                    // For example, PointIDs "5,8" makes two calls, with PointID 5 and then 8.
                    paramList.addParameter("@PointID", SqlDbType.BigInt, 8,PublicFuction.CNullToInt64(pointIDs[i]));
                    paramList.addParameter("@QualityTaskID", SqlDbType.BigInt, 8, o.QualityTaskID);
                    paramList.addParameter("@CheckContentID", SqlDbType.BigInt, 8, o.CheckContentID);
                    paramList.addParameter("@CheckUserID", SqlDbType.BigInt, 8, SystemUsers.UserID);
                   DataTable dt = new DataTable();
                    rc = DataSource.RunProc("Quality_QualityPlan_Add_PDA", paramList, dt);
                    // Here only a code of exactly -9010 copies the message, unlike the at-or-below
                    // test in QualityPointAdd.
                    if (rc.Code == -9010)
                    { 
                        rc.Summary = paramList.getParameter(0).Value.ToString();
                        
                    }
                    // Only a result of exactly one row is kept; empty or multi-row results are
                    // skipped.
                    if (dt != null && dt.Rows.Count == 1)
                    {

                        // The first kept table is copied whole so that dtAdd gets its columns.
                        // Later rows are brought in with ImportRow, which fills columns of the
                        // same name.
                        if(!flag)
                        {
                            dtAdd = dt.Copy();
                            flag=true;
                        }
                        else
                        {
                            dtAdd.ImportRow(dt.Rows[0]);
                        }
                    }
                }
                // If no point produced a row, the empty list created at the start is returned.
                if (dtAdd.Rows.Count > 0)
                {
                    qualityPlan = SydeBex.BLL.ConvertHelper<SydeBex.Entity.Quality.QualityPlanPointDetailE>.FillModel(dtAdd);
                    
                }
            }
            else
            {
                rc.Code = -1;
                rc.Summary = "检查点获取失败";
            }
            return qualityPlan;
        }

        /// <summary>
        /// 删除检查点
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public ReturnCode QualityPlanDetailDelete(SydeBex.Entity.Quality.QualityTask_Request o)
        {
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@ErrMsg", SqlDbType.NVarChar, 50);
            // @ErrMsg sits at index 0 for the read-back below; IDs is limited to 200 characters.
            paramList.addParameter("@IDs", SqlDbType.NVarChar, 200, o.IDs);
            ReturnCode rc = DataSource.RunProc("Quality_QualityPlanDetail_Delete_PDA", paramList);
            if (rc.Code <= -9010)
            { rc.Summary = paramList.getParameter(0).Value.ToString(); }
            return rc;
        }
        /// <summary>
        /// 获取RFID列表
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public List<Entity.Quality.QualityPointE> GeRFIDList(SydeBex.Entity.ParkingRFIDRequest o)
        {
            string condition = "";
            // Filters apply only when set: PrecinctID above 0, IsRelated 0 or more with a null
            // IsRelated counted as 0, and a non-empty Keyword after CNullToStr.
            condition += o.PrecinctID > 0 ? " and a.PrecinctID=" + o.PrecinctID : "";
            condition += o.IsRelated >= 0 ? " and isnull(a.IsRelated,0)=" + o.IsRelated : "";
            condition += PublicFuction.CNullToStr(o.Keyword).Length > 0 ? " and a.PointName like '%" + o.Keyword.Replace("'", "''") + "%'" : "";
            // The default page size here is 10, not the 9999 used by QualityPointGetQuery, and the
            // condition is limited to 1000 characters.
            o.PageSize = o.PageSize > 0 ? o.PageSize : 10;

            ParameterList paramList = new ParameterList();
            paramList.addParameter("@PageIndex", SqlDbType.Int, 4, o.PageIndex);
            paramList.addParameter("@PageSize", SqlDbType.Int, 4, o.PageSize);
            paramList.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            paramList.addParameter("@OrderBy", SqlDbType.NVarChar, 250, "");
            DataSet ds = new DataSet();
            // Uses the same procedure as QualityPointGetQuery, with an empty order.
            ReturnCode rc = DataSource.RunProc("Quality_QualityPoint_GetByQuery_PDA", paramList, ds);
            return SydeBex.BLL.ConvertHelper<SydeBex.Entity.Quality.QualityPointE>.FillModel(ds.Tables[0]);
        }
        /// <summary>
        /// 品质检查人员移动轨迹
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public List<Entity.Quality.QualityPlanMoveTrackResponse> GetMoveTrack(Entity.Quality.QualityPlanMoveTrackRequest o)
        {
            // WorkTimes is a |-separated list whose parts become quoted literals for the IN list;
            // "A|B" becomes 'A','B'. Null or empty gives '', which matches no CheckDate.
            string workTimes = (string.IsNullOrEmpty(o.WorkTimes)) ? "''" : "'" + o.WorkTimes.Replace("'", "''").Replace("|", "','") + "'";
            // CheckDate is compared as the first ten characters of style 120 (yyyy-mm-dd). Rows
            // need a LocationID above 0 and coordinates inside the fixed latitude and longitude
            // bounds, and points are ordered by the location's Time.
            string sql = @" select '品质检查' as WorkContent,A.CheckDate as WorkTime,b.Latitude as WorkLatitude,b.Longitude as WorkLongitude from Quality_QualityPlan  A " +
                " join System_MobileTokenKeyLocation b on a.LocationID=b.ID " +
                " where A.CheckUserID=" + o.UserID + " AND CONVERT(varchar(10),a.CheckDate,120) in (" + workTimes + ") AND ISNULL(A.LocationID,0)>0 " +
                "  and b.Latitude>=3.86  and  b.Latitude <= 53.55 and b.Longitude>=73.66  and b.Longitude<=135.05  order by b.Time ";
            DataSet ds = new DataSet();
            // The statement is complete, so Query runs it with no parameters.
            ReturnCode rc = DataSource.Query(sql, null, ds);
            return SydeBex.BLL.ConvertHelper<Entity.Quality.QualityPlanMoveTrackResponse>.FillModel(ds.Tables[0]);
        }
        /// <summary>
        /// 设置RFID已绑定
        /// </summary>
        /// <param name="IDs"></param>
        /// <returns></returns>
        public ReturnCode SetRFID(string IDs)
        {
            List<string> idList = new List<string>();
            // Null IDs is treated as empty. Only parts that parse as long are kept, written back
            // by ToString; for example, " 12, x,7" yields 12,7.
            foreach (string s in (IDs ?? "").Split(','))
            {
                long id;
                if (long.TryParse(s.Trim(), out id))
                    idList.Add(id.ToString());
            }
            return DataSource.Execute("update Quality_QualityPoint set IsRelated=1 where ID in ( " + string.Join(",", idList) + " )" , null);
        }
    }
}
