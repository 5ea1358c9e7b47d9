/*
 * Workflow handler for the engineering settlement approval process. Query returns a project's
 * latest settlement flow record joined with its task from the workflow database. When a flow
 * instance finishes, DoCustomBusiness has ProjectInfoDao update the project from that task's
 * settlement summary.
 */
using System;
using COSystemLib;
using COSystemLib.Ado;
using System.Data;
using COSystemLib.Base;
using System.Xml;
using COSystemLib.SqlCommon;
using COSystemLib.BPMWork.UserAssignment;
using COSystemLib.BPMWorkFlow;
using System.Web;
using ObteLix.Project.Dao;

namespace ObteLix.Project.Service
{
    /// <summary>
    /// 月度结算工作流实体
    /// </summary>
    public class FundsSummaryFlow : CustomBPMHandler
    {
        /// <summary>
        /// 月度结算工作流实体
        /// </summary>
        public FundsSummaryFlow()
        {
            processName = "工程结算审批流程";
        }
        /// <summary>
        /// 月度结算工作流实体
        /// </summary>
        /// <param name="taskid">工作流任务ID</param>
        public FundsSummaryFlow(int taskid)
            : base(taskid)
        {
            processName = "工程结算审批流程";
        }
        /// <summary>
        /// 月度结算工作流实体
        /// </summary>
        /// <param name="taskid">工作流任务ID</param>
        /// <param name="processName">工作流任务名</param>
        public FundsSummaryFlow(int taskid, string processName)
            : base(taskid, processName)
        {

        }

        public DataTable Query(long projectID)
        {
            // The workflow database name comes from BPMDBSetting and is joined into the SQL text.
            // Ordering by taskID descending with top 1 keeps the newest task. The task state is
            // aliased TaskState beside all columns. A project without a flow yields an empty
            // table.
            string sql = @"SELECT top 1 t.CreateAt,t.FinishAt, t.State as TaskState , * FROM dbo.Project_FundsSummary_Flow f," + BPMDBSetting.DBName + @"..BPMInstTasks t
WHERE f.TaskID = t.TaskID and f.ProjectID=@ProjectID order by t.taskID desc";

            ParameterList pl = new ParameterList();
            pl.addParameter("@ProjectID", SqlDbType.Int, 0, projectID);

            DataTable dt = new DataTable();
            DataSource.Query(sql, pl, dt);
            return dt;
        }

        #region 自定义流程业务开始


        public override string DoCustomBusiness(string TaskID, string StepID, string Method, string IsFinished, XmlDocument doc, string isSaved)
        {
            //如果流程结束，数据保存到相应的业务表
            if (IsFinished.Equals("1"))
            {
                // Uses the int taskID field. A negative code returns its summary as the handler's
                // message; any other result returns "".
                ReturnCode rc = new ProjectInfoDao().UpdateByProjectSummary(taskID);
                if (rc.Code < 0)
                {
                    return rc.Summary;
                }
            }

            return "";
        }

        #endregion
    }


}
