/*
 * Runs the workflow hooks for the "项目信息备案流程" process, each by calling one stored procedure with
 * the task id and the session user id. Each hook reads the first cell of the first result row as
 * "code|summary" and treats code 100 as success. DoCustomBusiness and Approved return an empty
 * string on success and the summary text otherwise. BeforeDelete returns true on success, or
 * throws NSBPMException to stop the deletion. Any exception inside a hook becomes code -999, with
 * the message passed through GetReplacedMessage.
 */
using System;
using System.Data;
using System.Web;
using COSystemLib;
using COSystemLib.Base;
using COSystemLib.BPMWorkFlow;

namespace ObteLix.Project.Service
{
    /// <summary>
    /// 项目信息备案流程
    /// </summary>
    public class ProjectInfoRecordFlow : CustomBPMHandler
    {
        /// <summary>
        /// The parameterless and task-id-only constructors set the same fixed process name, while
        /// the two-argument constructor takes the name from the caller.
        /// </summary>
        public ProjectInfoRecordFlow() { processName = "项目信息备案流程"; }

        /// <summary>
        /// 实例化处理类
        /// </summary>
        /// <param name="taskid">任务ID</param>
        /// <param name="processName">流程名称</param>
        public ProjectInfoRecordFlow(int taskid, string processName) : base(taskid, processName) { }

        public ProjectInfoRecordFlow(int taskid) : base(taskid) { processName = "项目信息备案流程"; }

        /// <summary>
        /// 自定义业务，关于显示字段的除填人、填人单位、填表日期、校核人外的所有数据处理，如保存
        /// </summary>
        /// <param name="TaskID">任务ＩＤ</param>
        /// <param name="StepID">步骤ＩＤ</param>
        /// <param name="Method">操作方式［HB(合并行)|NOTHB(非合并行)|BC(保存)］</param>
        /// <param name="IsFinished">操作方式［1(已办结)|2(未办结)］</param>
        /// <param name="doc">ＸＭＬ数据</param>
        /// <param name="isSaved">0(未保存过)|1(已保存)</param>
        /// <returns>返回消息 ""正确"其它错误"</returns>
        public override string DoCustomBusiness(string TaskID, string StepID, string Method, string IsFinished, System.Xml.XmlDocument doc, string isSaved)
        {
            DataTable dt = new DataTable();
            ReturnCode ret = new ReturnCode();

            try
            {
                ParameterList paramList = new ParameterList();
                paramList.addParameter("@TaskID", SqlDbType.VarChar, 50, TaskID);
                paramList.addParameter("@StepID", SqlDbType.VarChar, 50, StepID);
                paramList.addParameter("@IsSaved", SqlDbType.VarChar, 50, isSaved);
                paramList.addParameter("@IsFinished", SqlDbType.VarChar, 50, IsFinished);
                // When the session holds no UserID, "1" is sent as the user id; the same fallback
                // is used in every hook.
                paramList.addParameter("@UserID", SqlDbType.BigInt, 0, HttpContext.Current.Session["UserID"] != null ? HttpContext.Current.Session["UserID"].ToString() : "1");
                string procName = "Project_ProjectInfoRecord_BPM_CustomBusiness";
                // RunProc fills dt, and its ReturnCode stays the result unless the first cell
                // carries a code of its own.
                ret = DataSource.RunProc(procName, paramList, dt);

                if (dt != null && dt.Rows.Count > 0)
                {

                    string msg = dt.Rows[0][0].ToString();

                    // IndexOf > 0 needs at least one character before the pipe, so "100|ok" is
                    // parsed, while "|x" or "done" leave ret as RunProc returned it.
                    if (msg.IndexOf("|") > 0)
                    {
                        // Only the first two pipe segments are read, so "1|a|b" gives Code 1 and
                        // Summary "a"; the code text is converted by CNullToInt.
                        ret.Code = PublicFuction.CNullToInt(msg.Split('|')[0]);
                        ret.Summary = msg.Split('|')[1];
                    }
                }
            }
            catch (Exception err)
            {
                // -999 is never 100, so any exception makes the method return the summary text
                // instead of an empty string.
                ret.Summary = new PublicFrame().GetReplacedMessage(err.Message);
                ret.Code = -999;
            }
            // 100 is the only success code; the caller gets "" for success and the summary text
            // for every other code.
            return ret.Code == 100 ? "" : ret.Summary.ToString();
        }

        /// <summary>
        /// 删除任务之前的校验成功返回true, 用来中断退出用【终审时不能删除】
        /// </summary>
        /// <param name="fromBPM">是流程删除，还是单据删除</param>
        /// <returns>返回:true||false</returns>
        public override bool BeforeDelete(bool fromBPM)
        {
            DataTable dt = new DataTable();
            ReturnCode ret = new ReturnCode();

            try
            {
                ParameterList paramList = new ParameterList();
                // A TaskID that is not numeric makes Convert.ToInt32 throw, which is caught below
                // and turned into -999.
                paramList.addParameter("@TaskID", SqlDbType.Int, 0, Convert.ToInt32(this.TaskID));
                paramList.addParameter("@UserID", SqlDbType.BigInt, 0, HttpContext.Current.Session["UserID"] != null ? HttpContext.Current.Session["UserID"].ToString() : "1");
                string procName = "Project_ProjectInfoRecord_BPM_BeforeDelete";
                ret = DataSource.RunProc(procName, paramList, dt);
                if (dt != null && dt.Rows.Count > 0)
                {
                    string msg = dt.Rows[0][0].ToString();
                    if (msg.IndexOf("|") > 0)
                    {
                        ret.Code = PublicFuction.CNullToInt(msg.Split('|')[0]);
                        ret.Summary = msg.Split('|')[1];
                    }
                }
            }
            catch (Exception err)
            {
                ret.Summary = new PublicFrame().GetReplacedMessage(err.Message);
                ret.Code = -999;
            }
            // Any code other than 100, including -999 from a caught exception, falls through to
            // the throw, so the method never returns false.
            if (ret.Code == 100)
            {
                return true;
            }
            //中断退出
            throw new NSBPMException(ret.Summary.ToString());
        }

        /// <summary>
        /// 流程已通过
        /// </summary>
        /// <returns>返回消息 ""正确"其它错误"</returns>
        public override string Approved()
        {
            DataTable dt = new DataTable();
            ReturnCode ret = new ReturnCode();

            try
            {
                ParameterList paramList = new ParameterList();
                paramList.addParameter("@TaskID", SqlDbType.Int, 0, Convert.ToInt32(this.TaskID));
                paramList.addParameter("@UserID", SqlDbType.BigInt, 0, HttpContext.Current.Session["UserID"] != null ? HttpContext.Current.Session["UserID"].ToString() : "1");

                string procName = "Project_ProjectInfoRecord_BPM_Approved";
                // Same "code|summary" handling as DoCustomBusiness, with only the task id and user
                // id passed.
                ret = DataSource.RunProc(procName, paramList, dt);

                if (dt != null && dt.Rows.Count > 0)
                {

                    string msg = dt.Rows[0][0].ToString();

                    if (msg.IndexOf("|") > 0)
                    {
                        ret.Code = PublicFuction.CNullToInt(msg.Split('|')[0]);
                        ret.Summary = msg.Split('|')[1];
                    }
                }
            }
            catch (Exception err)
            {
                ret.Summary = new PublicFrame().GetReplacedMessage(err.Message);
                ret.Code = -999;
            }
            // Returns "" when code is 100, otherwise the summary text.
            return ret.Code == 100 ? "" : ret.Summary.ToString();
        }
    }
}
