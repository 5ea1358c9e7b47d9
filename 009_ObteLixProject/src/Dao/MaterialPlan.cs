/*
 * Loads and saves material-plan data for workflow tasks: detail rows keyed by TaskID, flow rows,
 * and paged lists produced by two stored procedures. Every method that returns an
 * NSList<MaterialPlanDetailEntity> passes it through PriceEncrypt, which masks the bid price
 * unless the current user holds the matching function right. AddMaterialDetail replaces all of a
 * task's detail rows from a delimited string in one transaction. Task approval state is read from
 * the BPMInstTasks table in the database named by BPMDBSetting.DBName.
 */
using System;
using System.Data;
using System.Text;
using System.Data.SqlClient;
using COSystemLib;
using COSystemLib.Ado;
using COSystemLib.Base;


using ObteLix.Project.Model;

namespace ObteLix.Project.Dao
{
    public class MaterialPlan: NSDAOBase
    {
        /// <summary>
        /// 初始审批 ，第二次物资计划，之前不是对全部数据无删除法插入还是对变更的item行进行设置IsCancel=1,
        /// 这样其它页面需要显示原始数据，变为要么查询当前行的TaskID状态，要么只查询Approved状态行
        /// 改动比较大，重新改成： 原始数据也一样是在Project_MaterialPlan_Detail，任何任务删除旧的重新插入
        /// 如果是重新历史， 先把旧数据由Project_MaterialPlan_Detail转移到Project_MaterialPlan_Detail_History，
        /// 然后新赠行改为IsHistory=1,HistoryTermID =旧行ID.
        /// 显示原始材料计划： 将Project_MaterialPlan_Detail_History的旧行显示为最初状态， 最近的一个任务，Project_MaterialPlan_Detail
        /// 有哪些行显示为IsHistory=1 的行。IsHistory=1 的行只能修改不能删除。IsHistory=0 指可以修改也可以删除。
        /// 
        /// 
        /// </summary>
        /// <param name="projectID"></param>
        /// <param name="taskID">获取指定materialplan实例加载的数据，任何</param>
        /// <returns></returns>
        public NSList<MaterialPlanDetailEntity> GetHistoryMaterialPlanDetail(long projectID,int taskID) {

            // Collects the project's original plan rows (IsHistory=0) from approved tasks other
            // than the given one. It then drops any row whose TermID is named as HistoryTermID by
            // a cancelled IsHistory=1 row in another approved or running task. The trailing blanks
            // in the state literals do not affect the = and IN tests, because SQL Server pads
            // strings before comparing them.
            string sql = @"select d.* from Project_MaterialPlan_Detail d , " + COSystemLib.BPMWorkFlow.BPMDBSetting.DBName + @"..BPMInstTasks t where d.TaskID=t.TaskID  and t.State='Approved  ' 
                        and ProjectID=@ProjectID and d.TaskID<>@TaskID and IsHistory=0 
                        and TermID not in (select HistoryTermID from Project_MaterialPlan_Detail d1," + COSystemLib.BPMWorkFlow.BPMDBSetting.DBName + @"..BPMInstTasks t1   
                            where d1.TaskID=t1.TaskID and   t1.State in ('Approved  ' ,'Running  ') and  ProjectID=@ProjectID and d1.TaskID<>@TaskID and IsHistory=1 and IsCancel=1)";

            ParameterList parlist = new ParameterList();

            parlist.addParameter("@ProjectID", SqlDbType.Int,0, projectID );
            parlist.addParameter("@TaskID", SqlDbType.Int, 0, taskID );
            DataTable dt1 = new DataTable();
            DataSource.Query(sql, parlist, dt1);

            NSList<MaterialPlanDetailEntity> list = new NSList<MaterialPlanDetailEntity>(dt1);
            PriceEncrypt(list);
            
            return list;
        }

        private void PriceEncrypt(NSList<MaterialPlanDetailEntity> list)
        {
            // The right is checked once per call, not per row; without it every BidPriceStr
            // becomes "****", while BidPrice itself keeps its value.
            bool can = SystemRoleRight.VerifyFunctionIDRight("20100515", "材料计划", "查看投标价格", SystemUsers.UserID);
            foreach (MaterialPlanDetailEntity entity in list)
            {
                entity.BidPriceStr = can ? entity.BidPrice.ToString() : "****";
            }
        }

        /// <summary>
        /// 显示原始材料计划： 将Project_MaterialPlan_Detail_History的旧行显示为最初状态， 最近的一个任务，Project_MaterialPlan_Detail
        /// 有哪些行显示为IsHistory=1 的行。IsHistory=1 的行只能修改不能删除。IsHistory=0 指可以修改也可以删除。
        /// </summary>
        public NSList<MaterialPlanDetailEntity> GetHistoryMaterialPlanDetailInCurrTask(int taskID)
        {
            // Reads the current task's rows carried over from earlier plans (IsHistory=1), while
            // GetMaterialPlanDetailInCurrTask reads the IsHistory=0 rows of the same task.
            string sql = @"select * from Project_MaterialPlan_Detail where TaskID=@TaskID and IsHistory=1 ";

            ParameterList parlist = new ParameterList();

            parlist.addParameter("@TaskID", SqlDbType.Int, 0, taskID );
            DataTable dt1 = new DataTable();
            DataSource.Query(sql, parlist, dt1);

            NSList<MaterialPlanDetailEntity> list = new NSList<MaterialPlanDetailEntity>(dt1);
            PriceEncrypt(list);
            return list;
        }

        /// <summary>
        /// 显示原始材料计划： 将Project_MaterialPlan_Detail_History的旧行显示为最初状态， 最近的一个任务，Project_MaterialPlan_Detail
        /// 有哪些行显示为IsHistory=1 的行。IsHistory=1 的行只能修改不能删除。IsHistory=0 指可以修改也可以删除。
        /// </summary>
        public NSList<MaterialPlanDetailEntity> GetMaterialPlanDetailInCurrTask(int taskID)
        {
            // Reads the rows added in this task, the ones that may also be deleted.
            string sql = @"select * from Project_MaterialPlan_Detail where TaskID=@TaskID and IsHistory=0 ";

            ParameterList parlist = new ParameterList();

            parlist.addParameter("@TaskID", SqlDbType.Int, 0, taskID);
            DataTable dt1 = new DataTable();
            DataSource.Query(sql, parlist, dt1);

            NSList<MaterialPlanDetailEntity> list = new NSList<MaterialPlanDetailEntity>(dt1);
            PriceEncrypt(list);
            return list;
        }


        public DataTable QueryByTaskID(int taskID ) {

            // Flow rows are returned as a plain DataTable, with no price masking.
            string sql = @" select * from Project_MaterialPlan_Flow where  TaskID=@TaskID";

            ParameterList parlist = new ParameterList();

            parlist.addParameter("@TaskID", SqlDbType.Int, 0, taskID );
            DataTable dt1 = new DataTable();
            DataSource.Query(sql, parlist, dt1);
            return dt1;
        }
        internal ReturnCode AddMaterialDetail(int taskID, int  projectID, string detailData)
        {
            StringBuilder sb = new StringBuilder();
            ReturnCode code = new ReturnCode();

            // xact_abort makes any failing statement roll back the whole batch, so the delete and
            // the inserts succeed or fail together, and a bad row leaves the old details in place.
            sb.Append(@"set xact_abort on begin transaction ");

            // All existing rows of the task are removed first, so an empty detailData just clears
            // the task.
            sb.AppendLine(@" delete Project_MaterialPlan_Detail where TaskID=" + taskID);

            // Rows are separated by '§' and fields by '∝'; empty row segments, such as one after a
            // trailing separator, are skipped.
            string[] detials = detailData.Split('§'); 

            for (int j = 0; j < detials.Length; j++)
            {
                if (string.IsNullOrEmpty(detials[j]))
                    continue;

                string[] drsubitem = detials[j].Split('∝');
                // A row with any field count other than 13 returns before anything is sent to the
                // database, so nothing is deleted.
                if (drsubitem.Length != 13) {
                    {
                        code.Code = -1;
                        code.Summary = "材料明细数据有误!";
                        return code;
                    }
                }

                // Field order differs from column order. Fields 0 to 2 are name, brand and
                // pattern, 3 is MeasureUnit, 4 MaterialCount, 5 BidPrice, 6 ComeInDate, 7
                // ProvidedCycle and 8 ContractSignDate, followed by 11 IsHistory, 12
                // HistoryTermID, 9 IsCancel and 10 Remark. Text fields have single quotes doubled
                // so they stay inside their literals, and the other fields go through the CNullTo
                // converters.
                sb.Append(@" insert into Project_MaterialPlan_Detail(
                                        TaskID,	ProjectID	,MaterialName,BrandName,Pattern	,MeasureUnit,MaterialCount,BidPrice,
                                        ComeInDate,ProvidedCycle,ContractSignDate,IsHistory,HistoryTermID,IsCancel,Remark) 
                                        values(").Append(taskID).Append(",").Append(projectID).Append(
                                        ",'").Append(drsubitem[0].Replace("'", "''")).Append("','").Append(drsubitem[1].Replace("'", "''")).Append("','").Append(drsubitem[2].Replace("'", "''")).Append("',").Append(PublicFuction.CNullToInt(drsubitem[3])).Append(",").Append(PublicFuction.CNullToInt(drsubitem[4])).Append(",").Append(PublicFuction.CNullToDec(drsubitem[5])).Append(",'").Append(PublicFuction.CNullToDate(drsubitem[6]).ToSqlDateTime().ToDateString()).Append("',").Append(PublicFuction.CNullToInt(drsubitem[7])).Append(",'").Append(PublicFuction.CNullToDate(drsubitem[8]).ToSqlDateTime().ToDateString()).Append("',").Append(PublicFuction.CNullToInt(drsubitem[11])).Append(",").Append(PublicFuction.CNullToInt(drsubitem[12])).Append(",").Append(PublicFuction.CNullToInt(drsubitem[9])).Append(",'").Append(drsubitem[10].Replace("'", "''")).Append("')");
                    
            }
            // The commit closes the transaction opened at the start, and the batch is executed
            // without parameters.
            sb.Append(@"commit transaction ");
            return DataSource.Execute(sb.ToString(), (ParameterList)null);
        }

        public DataTable GetListByQuery(
            int pageSize,
            int currentPage,
            string condition,
            out int totalCount)
        {
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            parameterList.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);

            parameterList.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            parameterList.addParameter("@OrderBy", SqlDbType.NVarChar, 250, " A.CreateDate desc ");

            DataSet ds = new DataSet();
            ReturnCode rc = DataSource.RunProc("Project_MaterialPlan_Flow_GetByQuery", parameterList, ds);
            // The procedure's first table holds the page rows and the first cell of its second
            // table holds the total count.
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }


        public DataTable GetListByProject(long projectID)
        {
            int cou = 0;
            // Requests page 0 with a page size of 1000 for the project's approved flows and
            // discards the total count.
            return GetListByQuery(1000, 0, " and A.ProjectID=" + projectID + " and t.State ='Approved' ", out cou);
        }
        public NSList<MaterialPlanDetailEntity> GetDetailListByQuery(
            int pageSize,
            int currentPage,
            long projectID, int showCancel,
            string condition,
            out int totalCount)
        {
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            parameterList.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            parameterList.addParameter("@ProjectID", SqlDbType.Int, 0, projectID);
            parameterList.addParameter("@ShowCancel", SqlDbType.Int, 0, showCancel);
            parameterList.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            // Detail pages are ordered by ContractSignDate, then TaskID, and showCancel and
            // condition are passed on to the procedure; the returned page is masked like the other
            // detail reads.
            parameterList.addParameter("@OrderBy", SqlDbType.NVarChar, 250, " A.ContractSignDate ,A.TaskID  ");

            DataSet ds = new DataSet();
            ReturnCode rc = DataSource.RunProc("Project_MaterialPlan_Detail_GetByQuery", parameterList, ds);
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            NSList<MaterialPlanDetailEntity> list = new NSList<MaterialPlanDetailEntity>(ds.Tables[0]);
            PriceEncrypt(list);
            return list;
            
        }
    }
}
