/*
 * Handles the material-plan approval process. On a post or process call, it loads the plan record
 * for the task and, for certain update flags, passes its DetailData to the DAO to store the detail
 * rows, returning any failure message to the flow.
 */
using System;
using COSystemLib.BPMWorkFlow;
using COSystemLib.Base;
using System.Xml;
using System.Data;

namespace ObteLix.Project.Service
{
    public class MaterialPlanFlow : CustomBPMHandler
    {

        public MaterialPlanFlow()
        {
            this.processName = "材材料计划审批流程";
        }

        public MaterialPlanFlow(int taskid, string processName)
            : base(taskid, processName)
        {
        }

        public MaterialPlanFlow(int taskid)
            : base(taskid)
        {
            this.processName = "材材料计划审批流程";
        }

        /// <summary>
        /// 自定义表单的业务实现
        /// </summary>
        /// <param name="TaskID">TaskID</param>
        /// <param name="StepID">StepID</param>
        /// <param name="Method">方法</param>
        /// <param name="IsFinished">是否完成</param>
        public override string DoCustomBusiness(string TaskID, string StepID, string Method, string IsFinished, System.Xml.XmlDocument doc, string isSaved)
        {
            // Method is compared in lower case, so "POST" and "Process" also qualify. Any other
            // method does nothing.
            if ("post".Equals(Method.ToLower()) || "process".Equals(Method.ToLower()))
            {
                ObteLix.Project.Dao.MaterialPlan dao = new ObteLix.Project.Dao.MaterialPlan();
                DataTable dt = dao.QueryByTaskID(taskID);
                // Exactly one plan row is required. Zero or several rows skip the work and return
                // an empty string.
                if (dt != null && dt.Rows.Count == 1)
                {
                    int updateFlag = PublicFuction.CNullToInt(dt.Rows[0]["UpdateFlag"]);
                    // Only UpdateFlag 1, 2 or 3 adds details; any other flag skips it.
                    if (updateFlag == 1 || updateFlag == 2 || updateFlag == 3)
                    {
                        string detailStr  = PublicFuction.CNullToStr(dt.Rows[0]["DetailData"]);
                        int projectID = PublicFuction.CNullToInt( dt.Rows[0]["ProjectID"]);
                        if (!string.IsNullOrEmpty(detailStr))
                        {
                            // A negative code from AddMaterialDetail is returned as the message. A
                            // code of zero or more falls through to the empty string.
                            ReturnCode result = dao.AddMaterialDetail(taskID, projectID, detailStr);
                            if (result.Code < 0)
                            {
                                return result.Summary;
                            }
                        }
                    }
                }
            }
            return "";
        }
    }
}
