/*
 * Workflow handler for the labour contract review process, with each hook delegated to its own
 * stored procedure. Every hook passes the task ID and the session user, runs the procedure, and
 * lets the first cell of its first result row override the return code when that cell has the form
 * "code|summary". Any exception becomes Code -999. DoCustomBusiness throws NSBPMException only on
 * a negative code, while BeforeDelete and Approved require a code of exactly 100 and throw on
 * anything else.
 */
using System;
using System.Data;
using System.Web;
using System.Xml;
using COSystemLib;
using COSystemLib.Base;
using COSystemLib.BPMWorkFlow;

namespace ObteLix.Project.Service
{
    /// <summary>
    /// 劳务合同评审工作流
    /// </summary>
    public class LabourContractReviewFlow : CustomBPMHandler
    {
        /// <summary>
        /// 劳务合同评审工作流
        /// </summary>
        public LabourContractReviewFlow()
        {
            // The parameterless and task-only constructors fix the process name; the two-argument
            // constructor takes it from the caller.
            processName = "劳务合同评审流程";
        }

        /// <summary>
        /// 劳务合同评审工作流
        /// </summary>
        /// <param name="taskid">流程任务任务ID</param>
        public LabourContractReviewFlow(int taskid)
            : base(taskid)
        {
            processName = "劳务合同评审流程";
        }

        /// <summary>
        /// 劳务合同评审工作流
        /// </summary>
        /// <param name="taskid">流程任务任务ID</param>
        /// <param name="processName">流程任务名</param>
        public LabourContractReviewFlow(int taskid, string processName)
            : base(taskid, processName)
        {

        }

        #region 自定义流程业务开始

        /// <summary>
        /// 自定义流程业务接口，定义成功通过执行结束的业务处理
        /// </summary>
        /// <param name="TaskID">BPM流程任务ID</param>
        /// <param name="StepID">BPM环节步骤ID</param>
        /// <param name="Method">BPM工作流处理方法</param>
        /// <param name="IsFinished">BPM流程实例是否结束</param>
        /// <param name="doc">BPM表单Xml</param>
        /// <returns>返回业务处理后的文本信息（如无具体信息则返回空""）</returns>
        public override string DoCustomBusiness(string TaskID, string StepID, string Method, string IsFinished, XmlDocument doc, string isSaved)
        {
            DataTable dt = new DataTable();
            ReturnCode rc = new ReturnCode();
            try
            {
                ParameterList paras = new ParameterList();
                // Runs on every call, not only when the flow finishes. Task, step, saved flag and
                // finished flag are all passed as VarChar, so the procedure decides what each step
                // does.
                paras.addParameter("@TaskID", System.Data.SqlDbType.VarChar, 50, TaskID);
                paras.addParameter("@StepID", System.Data.SqlDbType.VarChar, 50, StepID);
                paras.addParameter("@IsSaved", System.Data.SqlDbType.VarChar, 50, isSaved);
                paras.addParameter("@IsFinished", System.Data.SqlDbType.VarChar, 50, IsFinished);
                // Falls back to user "1" when the session has no UserID. HttpContext.Current must
                // exist, or the resulting exception is turned into -999.
                paras.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, (HttpContext.Current.Session["UserID"] != null ? HttpContext.Current.Session["UserID"].ToString() : "1"));

                string sql = "Project_LabourContractReview_BPM_CustomBusiness";
                rc = COSystemLib.DataSource.RunProc(sql, paras, dt);
                if (dt != null && dt.Rows.Count > 0)
                {
                    string code = dt.Rows[0][0].ToString();
                    // IndexOf greater than 0 means a pipe exists and is not the first character.
                    // Example: "-2|No rights" gives Code -2 and Summary "No rights", while "5|a|b"
                    // keeps only "a". Without a pipe, the ReturnCode from RunProc stands.
                    if (code.IndexOf("|") > 0)
                    {
                        rc.Code = code.Split('|')[0].CNullToInt();
                        rc.Summary = code.Split('|')[1];
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are turned into code -999; a negative code is reported to the flow as an exception.
                rc.Summary = new PublicFrame().GetReplacedMessage(ex.Message);
                rc.Code = -999;
            }
            if (rc.Code < 0)
            {
                // Zero or positive codes let the step proceed with an empty message.
                throw new NSBPMException(rc.Summary.ToString());
            }
            return "";
        }
        /// <summary>
        ///  BPM流程 删除任务，调用外置业务逻辑
        /// </summary>
        /// <param name="fromBPM"></param>
        /// <returns></returns>
        public override bool BeforeDelete(bool fromBPM)
        {
            DataTable dt = new DataTable();
            ReturnCode rc = new ReturnCode();

            try
            {
                ParameterList paras = new ParameterList();
                // A TaskID that is not numeric makes Convert.ToInt32 throw, which ends as Code
                // -999 and so blocks the delete.
                paras.addParameter("@TaskID", System.Data.SqlDbType.Int, 0, Convert.ToInt32(TaskID));
                paras.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, (HttpContext.Current.Session["UserID"] != null ? HttpContext.Current.Session["UserID"].ToString() : "1"));

                string sql = "Project_LabourContractReview_BPM_BeforeDelete";
                rc = COSystemLib.DataSource.RunProc(sql, paras, dt);
                if (dt != null && dt.Rows.Count > 0)
                {
                    string code = dt.Rows[0][0].ToString();
                    if (code.IndexOf("|") > 0)
                    {
                        rc.Code = code.Split('|')[0].CNullToInt();
                        rc.Summary = code.Split('|')[1];
                    }
                }
            }
            catch (Exception ex)
            {
                rc.Summary = new PublicFrame().GetReplacedMessage(ex.Message);
                rc.Code = -999;
            }

            // Only 100 allows the deletion. Any other code, including 0 or a result without a
            // pipe, throws.
            if (rc.Code == 100)
            {
                return true;
            }
            else
            {
                throw new NSBPMException(rc.Summary.ToString());
            }
        }


        /// <summary>
        /// Runs the approval procedure. A code other than 100 is reported to the flow as an exception.
        /// </summary>
        public override string Approved()
        {
            DataTable dt = new DataTable();
            ReturnCode rc = new ReturnCode();
            try
            {
                ParameterList paras = new ParameterList();
                // Same parameters as BeforeDelete. The result cell follows the same "code|summary"
                // rule.
                paras.addParameter("@TaskID", System.Data.SqlDbType.Int, 0, Convert.ToInt32(TaskID));
                paras.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, (HttpContext.Current.Session["UserID"] != null ? HttpContext.Current.Session["UserID"].ToString() : "1"));

                string sql = "Project_LabourContractReview_BPM_Approved";
                rc = COSystemLib.DataSource.RunProc(sql, paras, dt);
                if (dt != null && dt.Rows.Count > 0)
                {
                    string code = dt.Rows[0][0].ToString();
                    if (code.IndexOf("|") > 0)
                    {
                        rc.Code = code.Split('|')[0].CNullToInt();
                        rc.Summary = code.Split('|')[1];
                    }

                }
            }
            catch (Exception ex)
            {
                rc.Summary = new PublicFrame().GetReplacedMessage(ex.Message);
                rc.Code = -999;
            }
            if (rc.Code != 100)
            {
                throw new NSBPMException(rc.Summary.ToString());
            }
            return "";
        }
        #endregion
    }
}
