/*
 * Handles the weekly report workflow. When the task is posted, it makes a published snapshot
 * version of the project's construction plan and points the report linked to the task at that new
 * version. It then tags the project's data with the task through SetDataTaskID. Any other method
 * does nothing and returns an empty string.
 */
using System;
using COSystemLib.BPMWorkFlow;
using ObteLix.Project.Dao;
using WyglClass;
using System.Xml;
using COSystemLib.Base;

namespace ObteLix.Project.Service
{
    public class ProjectPlanWeeklyReportFlow : CustomBPMHandler
    {
        public override string DoCustomBusiness(string TaskID, string StepID, string Method, string IsFinished, System.Xml.XmlDocument doc, string isSaved)
        {
            //"产生按快照"
            if (Method.Equals("Post"))
            {
                ProjectPlan pdao = new ProjectPlan();
                ProjectInfoDao projectDao = new ProjectInfoDao();
                ProjectPlanWeeklyReport prp = new ProjectPlanWeeklyReport();
                // If no report is linked to this task, the snapshot is skipped.
                Model.ProjectPlanWeeklyReportEntity prpentity = prp.QueryByTaskID(TaskID.CNullToInt());
                if (prpentity != null)
                {
                    Model.ProjectInfo proinfo = projectDao.GetModel(prpentity.ProjectID);
                    Model.ProjectPlanEntity pdentity = new Model.ProjectPlanEntity();
                    // The plan name combines the project name with the report's begin and end
                    // dates.
                    pdentity.PlanName = proinfo.ProjectName + "施工计划周报[" + prpentity.ReportBeginDate.ToDateString() + "至" + prpentity.ReportEndDate.ToDateString() + "]快照";
                    pdentity.VersionRemark = "周报流程自动生成";
                    // The entity takes the report's current plan ID. CreateNewVersion returns the
                    // new version's ID through newid.
                    pdentity.ID = prpentity.ProjectPlanID;
                    pdentity.ProjectID = proinfo.ID;
                    pdentity.CreateUserID = COSystemLib.Ado.SystemUsers.UserID;
                    pdentity.UpdateUserID = COSystemLib.Ado.SystemUsers.UserID;
                    pdentity.TaskID = TaskID.CNullToInt();
                    pdentity.IsPublish = 1;
                    long newid = 0;
                    ReturnCode rc = pdao.CreateNewVersion(pdentity, out newid);
                    if (rc.Code < 0)
                    {
                        return "创建施工计划快照失败，请联系管理员！原因:" + rc.Summary;
                    }
                    // The report is repointed at the new version. A failure here returns early, so
                    // SetDataTaskID does not run.
                    rc = prp.UpdatePlanID(TaskID.CNullToInt(), newid);
                    if (rc.Code < 0)
                    {
                        return "更新流程数据失败，请联系管理员！原因：" + rc.Summary;
                    }
                }
                // The report is looked up again, so SetDataTaskID runs whether or not a snapshot
                // was made.
                prpentity = prp.QueryByTaskID(int.Parse(TaskID));
                if (prpentity != null)
                {
                    prp.SetDataTaskID(TaskID, prpentity.ProjectID);
                }
            }
            return "";
        }
    }
}
