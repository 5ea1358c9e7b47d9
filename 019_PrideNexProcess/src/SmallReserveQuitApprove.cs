/*
 * Handles the workflow callbacks for the approval process that backs out a small reservation,
 * handing the business work of reject, delete, abort, approval and custom steps to stored
 * procedures named Sales_SmallReserveQuitApprove_BPM_*. Each database-backed hook sends the task
 * ID and the session user, using 1 when there is none, and reads a "code|summary" string from the
 * first cell of the result, where code 100 means success. The Before* hooks run the BeforeDelete
 * procedure and throw NSBPMException to block the action. The matching action hooks run the Delete
 * procedure and return the summary as an error text. Step-routing hooks compare step names with
 * FIRST_NODENAME to decide when to call the validation and restart helpers.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Xml;
using System.Web;
using COSystemLib;
using COSystemLib.Interface;
using COSystemLib.Ado;
using COSystemLib.Base;
using COSystemLib.DataUtil;
using COSystemLib.BPMWorkFlow;
using Obtelix.Interface;
using Obtelix.Model;
using Obtelix.Model.HX;
using Obtelix.Model.Interface;
using Obtelix.Model.Akjg;
using ObteLix.Sales;
namespace PrideNex.Process
{
    /// <summary>
    /// 退小订审批
    /// </summary>
    public class SmallReserveQuitApprove : COSystemLib.BPMWorkFlow.CustomBPMHandler
    {

        #region 构造函数
        /// <summary>
        /// Step name that the routing hooks treat as the first node; moving into or out of it
        /// decides whether validation, ProcessStartAgain or ProcessToFirstStep runs, so it must
        /// match the stored step name exactly, as Equals and Array.IndexOf compare ordinally and
        /// case-sensitively.
        /// </summary>
        private const string FIRST_NODENAME = "申请登记";  //发起流程后的第一个节点名称
        public SmallReserveQuitApprove()
        {
            // The process name is built at construction from the configured small-reserve display
            // name, e.g. a display name X gives "退X审批流程".
            this.processName = "退" + ObteLix.Sales.Sales.Sale.SystemSmallReserveName + "审批流程";
        }
        #region 构造函数
        public SmallReserveQuitApprove(int taskid)
            : base(taskid)
        {
            this.processName = "退" + ObteLix.Sales.Sales.Sale.SystemSmallReserveName + "审批流程";
        }
        /// <summary>
        /// This overload keeps the processName handed to the base constructor by the caller instead
        /// of building one.
        /// </summary>
        public SmallReserveQuitApprove(int taskid, string processName)
            : base(taskid, processName)
        {


        }
        #endregion
        #endregion

        #region 任务删除时相关业务对应的删除处理
        /// <summary>
        /// 审批发回之前处理
        /// </summary>
        /// <returns></returns>
        public override bool BeforeReject(bool fromBPM)
        {
            DataTable dtInfo = new DataTable();
            // rc starts empty and is then replaced by RunProc's result; if the procedure returns
            // no row, or a value without a usable pipe, that result's Code alone decides the
            // outcome below.
            ReturnCode rc = new ReturnCode();
            try
            {
                ParameterList parameterList = new ParameterList();
                parameterList.addParameter("@TaskID", SqlDbType.Int, 0, Convert.ToInt32(TaskID));
                // With no UserID in the session the value "1" is sent; if there is no current HTTP
                // context the access throws, and the catch turns that into code -999.
                parameterList.addParameter("@UserID", SqlDbType.BigInt, 0, HttpContext.Current.Session["UserID"] != null ? HttpContext.Current.Session["UserID"].ToString() : "1");
                // Rejection is checked with the same pre-delete procedure used by BeforeDelete and
                // BeforeAbort, so all three share one rule.
                string procName = "Sales_SmallReserveQuitApprove_BPM_BeforeDelete";
                rc = DataSource.RunProc(procName, parameterList, dtInfo);
                if (dtInfo != null && dtInfo.Rows.Count > 0)
                {
                    string retrunStr = dtInfo.Rows[0][0].ToString();
                    // Only a pipe after position 0 is parsed: "100|ok" gives Code 100 and Summary
                    // "ok", "|ok" or "ok" leave rc as RunProc returned it, and "-1|a|b" keeps only
                    // "a" as the summary.
                    if (retrunStr.IndexOf("|") > 0)
                    {
                        rc.Code = PublicFuction.CNullToInt(retrunStr.Split('|')[0]);
                        rc.Summary = retrunStr.Split('|')[1];
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, including a failed procedure call, becomes code -999 with the
                // message passed through GetReplacedMessage, so it lands in the blocking branch
                // below.
                rc.Summary = new PublicFrame().GetReplacedMessage(ex.Message);
                rc.Code = -999;
            }
            // Any code other than 100 blocks the reject by throwing, carrying the summary text
            // back to the workflow engine.
            if (rc.Code == 100)
                return true;
            else
                throw new NSBPMException(rc.Summary.ToString());
        }

        /// <summary>
        /// 审批发回时处理
        /// </summary>
        /// <returns></returns>
        public override string Reject(bool fromBPM)
        {
            DataTable dtInfo = new DataTable();
            ReturnCode rc = new ReturnCode();
            try
            {
                ParameterList parameterList = new ParameterList();
                parameterList.addParameter("@TaskID", SqlDbType.Int, 0, Convert.ToInt32(TaskID));
                parameterList.addParameter("@UserID", SqlDbType.BigInt, 0, HttpContext.Current.Session["UserID"] != null ? HttpContext.Current.Session["UserID"].ToString() : "1");
                // Once the pre-check has passed, rejection runs the delete procedure, the same one
                // used by TaskDelete and Abort.
                string procName = "Sales_SmallReserveQuitApprove_BPM_Delete";
                rc = DataSource.RunProc(procName, parameterList, dtInfo);
                if (dtInfo != null && dtInfo.Rows.Count > 0)
                {
                    string retrunStr = dtInfo.Rows[0][0].ToString();
                    if (retrunStr.IndexOf("|") > 0)
                    {
                        rc.Code = PublicFuction.CNullToInt(retrunStr.Split('|')[0]);
                        rc.Summary = retrunStr.Split('|')[1];
                    }
                }
            }
            catch (Exception ex)
            {
                rc.Summary = new PublicFrame().GetReplacedMessage(ex.Message);
                rc.Code = -999;
            }
            // Unlike BeforeReject, failure here comes back as a returned message rather than an
            // exception; "" stands for success.
            if (rc.Code == 100)
                return "";
            else
                return rc.Summary;
        }
        public override string RecedeRestart(bool fromBPM)
        {
            // Restarting after a recede is handled exactly like returning to the first step.
            return ProcessToFirstStep();
        }

        /// <summary>
        /// 任务删除之前处理
        /// </summary>
        /// <returns></returns>
        public override bool BeforeDelete(bool fromBPM)
        {
            DataTable dtInfo = new DataTable();
            ReturnCode rc = new ReturnCode();
            try
            {
                ParameterList parameterList = new ParameterList();
                parameterList.addParameter("@TaskID", SqlDbType.Int, 0, Convert.ToInt32(TaskID));
                parameterList.addParameter("@UserID", SqlDbType.BigInt, 0, HttpContext.Current.Session["UserID"] != null ? HttpContext.Current.Session["UserID"].ToString() : "1");
                // Same parse-and-throw pattern as BeforeReject; deletion goes ahead only when the
                // pre-delete procedure answers 100.
                string procName = "Sales_SmallReserveQuitApprove_BPM_BeforeDelete";
                rc = DataSource.RunProc(procName, parameterList, dtInfo);
                if (dtInfo != null && dtInfo.Rows.Count > 0)
                {
                    string retrunStr = dtInfo.Rows[0][0].ToString();
                    if (retrunStr.IndexOf("|") > 0)
                    {
                        rc.Code = PublicFuction.CNullToInt(retrunStr.Split('|')[0]);
                        rc.Summary = retrunStr.Split('|')[1];
                    }
                }
            }
            catch (Exception ex)
            {
                rc.Summary = new PublicFrame().GetReplacedMessage(ex.Message);
                rc.Code = -999;
            }
            if (rc.Code == 100)
                return true;
            else
                throw new NSBPMException(rc.Summary.ToString());
        }

        /// <summary>
        /// 任务删除时处理
        /// </summary>
        /// <returns></returns>
        public override string TaskDelete(bool fromBPM)
        {
            DataTable dtInfo = new DataTable();
            ReturnCode rc = new ReturnCode();
            try
            {
                ParameterList parameterList = new ParameterList();
                parameterList.addParameter("@TaskID", SqlDbType.Int, 0, Convert.ToInt32(TaskID));
                parameterList.addParameter("@UserID", SqlDbType.BigInt, 0, HttpContext.Current.Session["UserID"] != null ? HttpContext.Current.Session["UserID"].ToString() : "1");
                // Runs the delete procedure; an exception here is returned as the -999 summary
                // text instead of being thrown.
                string procName = "Sales_SmallReserveQuitApprove_BPM_Delete";
                rc = DataSource.RunProc(procName, parameterList, dtInfo);
                if (dtInfo != null && dtInfo.Rows.Count > 0)
                {
                    string retrunStr = dtInfo.Rows[0][0].ToString();
                    if (retrunStr.IndexOf("|") > 0)
                    {
                        rc.Code = PublicFuction.CNullToInt(retrunStr.Split('|')[0]);
                        rc.Summary = retrunStr.Split('|')[1];
                    }
                }
            }
            catch (Exception ex)
            {
                rc.Summary = new PublicFrame().GetReplacedMessage(ex.Message);
                rc.Code = -999;
            }
            if (rc.Code == 100)
                return "";
            else
                return rc.Summary;
        }

        /// <summary>
        /// 终止之前处理
        /// </summary>
        /// <returns></returns>
        public override bool BeforeAbort(bool fromBPM)
        {
            DataTable dtInfo = new DataTable();
            ReturnCode rc = new ReturnCode();
            try
            {
                ParameterList parameterList = new ParameterList();
                parameterList.addParameter("@TaskID", SqlDbType.Int, 0, Convert.ToInt32(TaskID));
                parameterList.addParameter("@UserID", SqlDbType.BigInt, 0, HttpContext.Current.Session["UserID"] != null ? HttpContext.Current.Session["UserID"].ToString() : "1");
                // Aborting is gated by the same pre-delete procedure, so abort and delete follow
                // one rule.
                string procName = "Sales_SmallReserveQuitApprove_BPM_BeforeDelete";
                rc = DataSource.RunProc(procName, parameterList, dtInfo);
                if (dtInfo != null && dtInfo.Rows.Count > 0)
                {
                    string retrunStr = dtInfo.Rows[0][0].ToString();
                    if (retrunStr.IndexOf("|") > 0)
                    {
                        rc.Code = PublicFuction.CNullToInt(retrunStr.Split('|')[0]);
                        rc.Summary = retrunStr.Split('|')[1];
                    }
                }
            }
            catch (Exception ex)
            {
                rc.Summary = new PublicFrame().GetReplacedMessage(ex.Message);
                rc.Code = -999;
            }
            if (rc.Code == 100)
                return true;
            else
                throw new NSBPMException(rc.Summary.ToString());
        }

        /// <summary>
        /// 任务终止时处理
        /// </summary>
        /// <returns></returns>
        public override string Abort(bool fromBPM)
        {
            DataTable dtInfo = new DataTable();
            ReturnCode rc = new ReturnCode();
            try
            {
                ParameterList parameterList = new ParameterList();
                parameterList.addParameter("@TaskID", SqlDbType.Int, 0, Convert.ToInt32(TaskID));
                parameterList.addParameter("@UserID", SqlDbType.BigInt, 0, HttpContext.Current.Session["UserID"] != null ? HttpContext.Current.Session["UserID"].ToString() : "1");
                // Abort undoes the business data through the delete procedure, exactly like
                // TaskDelete.
                string procName = "Sales_SmallReserveQuitApprove_BPM_Delete";
                rc = DataSource.RunProc(procName, parameterList, dtInfo);
                if (dtInfo != null && dtInfo.Rows.Count > 0)
                {
                    string retrunStr = dtInfo.Rows[0][0].ToString();
                    if (retrunStr.IndexOf("|") > 0)
                    {
                        rc.Code = PublicFuction.CNullToInt(retrunStr.Split('|')[0]);
                        rc.Summary = retrunStr.Split('|')[1];
                    }
                }
            }
            catch (Exception ex)
            {
                rc.Summary = new PublicFrame().GetReplacedMessage(ex.Message);
                rc.Code = -999;
            }
            if (rc.Code == 100)
                return "";
            else
                return rc.Summary;
        }

        /// <summary>
        /// 恢复之前处理
        /// </summary>
        /// <returns></returns>
        public override bool BeforeContinue(bool fromBPM)
        {
            // Resuming is always refused by throwing, so a task of this process cannot be
            // continued through this handler.
            throw new NSBPMException("流程对应的业务已删除或已撤销");
        }
        #endregion

        #region "流程审批时处理的方法"
        /// <summary>
        /// 流程审批通过后的回调方法
        /// </summary>
        /// <returns></returns>
        public override string Approved()
        {
            // Approval returns an empty string only when the approval procedure reports code 100;
            // otherwise the summary is passed back as the failure message.
            DataTable dtInfo = new DataTable();
            ReturnCode rc = new ReturnCode();
            try
            {
                ParameterList parameterList = new ParameterList();
                parameterList.addParameter("@TaskID", SqlDbType.Int, 0, Convert.ToInt32(TaskID));
                parameterList.addParameter("@UserID", SqlDbType.BigInt, 0, HttpContext.Current.Session["UserID"] != null ? HttpContext.Current.Session["UserID"].ToString() : "1");
                // Final approval runs the _Approved procedure with the same task and user
                // parameters as the delete hooks.
                string procName = "Sales_SmallReserveQuitApprove_BPM_Approved";
                rc = DataSource.RunProc(procName, parameterList, dtInfo);
                if (dtInfo != null && dtInfo.Rows.Count > 0)
                {
                    string retrunStr = dtInfo.Rows[0][0].ToString();
                    if (retrunStr.IndexOf("|") > 0)
                    {
                        rc.Code = PublicFuction.CNullToInt(retrunStr.Split('|')[0]);
                        rc.Summary = retrunStr.Split('|')[1];
                    }
                }
            }
            catch (Exception ex)
            {
                rc.Summary = new PublicFrame().GetReplacedMessage(ex.Message);
                rc.Code = -999;
            }
            if (rc.Code == 100)
                return "";
            else
                return rc.Summary;
        }
        #endregion

        #region 根据具体流程定制具体的处理逻辑

        /// <summary>
        /// 自定义自己的业务逻辑
        /// </summary>
        /// <param name="TaskID">流程任务ID</param>
        /// <param name="StepID">流程步骤ID</param>
        /// <param name="Method">流程动作</param>
        /// <param name="IsFinished">是否办结</param>
        /// <param name="doc">要处理的Xml文档</param>
        /// <param name="isSaved">是否保存</param>
        public override string DoCustomBusiness(string TaskID, string StepID, string Method, string IsFinished, XmlDocument doc, string isSaved)
        {
            DataTable dtInfo = new DataTable();
            ReturnCode rc = new ReturnCode();
            try
            {
                ParameterList parameterList = new ParameterList();
                // Unlike the other hooks, the task ID is sent as the string received (VarChar 50)
                // rather than converted with Convert.ToInt32, and the step, saved and finished
                // flags are passed as given; Method and doc are not sent.
                parameterList.addParameter("@TaskID", SqlDbType.VarChar, 50, TaskID);
                parameterList.addParameter("@StepID", SqlDbType.VarChar, 50, StepID);
                parameterList.addParameter("@IsSaved", SqlDbType.VarChar, 50, isSaved);
                parameterList.addParameter("@IsFinished", SqlDbType.VarChar, 50, IsFinished);
                parameterList.addParameter("@UserID", SqlDbType.BigInt, 0, HttpContext.Current.Session["UserID"] != null ? HttpContext.Current.Session["UserID"].ToString() : "1");
                string procName = "Sales_SmallReserveQuitApprove_BPM_CustomBusiness";
                rc = DataSource.RunProc(procName, parameterList, dtInfo);
                if (dtInfo != null && dtInfo.Rows.Count > 0)
                {
                    string retrunStr = dtInfo.Rows[0][0].ToString();
                    if (retrunStr.IndexOf("|") > 0)
                    {
                        rc.Code = PublicFuction.CNullToInt(retrunStr.Split('|')[0]);
                        rc.Summary = retrunStr.Split('|')[1];
                    }
                }
            }
            catch (Exception ex)
            {
                rc.Summary = new PublicFrame().GetReplacedMessage(ex.Message);
                rc.Code = -999;
            }
            // Custom business reports success only when the procedure returns code 100.
            if (rc.Code == 100)
                return "";
            else
                return rc.Summary;
        }
        #endregion

        #region 退回之前需要先验证退回来源步骤必填项是否填写
        /// <summary>
        /// 退回之前处理
        /// </summary>
        /// <param name="fromStepID"></param>
        /// <param name="toStepIDs"></param>
        /// <returns></returns>
        public override bool BeforeRecedeBack(int fromStepID, int[] toStepIDs)
        {
            bool ret = true;
            string[] toSn = GetStepNames(toStepIDs);
            string fromSn = GetStepName(fromStepID);
            // Validation runs only when receding from FIRST_NODENAME to targets that exclude it:
            // from FIRST_NODENAME to ["B"] validates, while FIRST_NODENAME to [FIRST_NODENAME,
            // "B"] or "B" to anything does not.
            if (FIRST_NODENAME.Equals(fromSn) && Array.IndexOf<string>(toSn, FIRST_NODENAME) == -1)
            { //在第一个节点上面点击退回按钮
                ReturnCode code = FirstSubmitValidate();
                if (code.Code < 0)
                {
                    ret = false;
                    // A negative validation code blocks the recede by throwing with its summary.
                    throw new NSBPMException(code.Summary);
                }
            }
            return ret;
        }
        #endregion

        #region 退回时相关的业务处理
        /// <summary>
        /// 退回时的处理逻辑
        /// </summary>
        /// <param name="fromStepID"></param>
        /// <param name="toStepIDs"></param>
        /// <returns></returns>
        public override string RecedeBack(bool fromBPM, int fromStepID, int[] toStepIDs)
        {
            // Mirrors BeforeRecedeBack: leaving the first node for other steps calls
            // ProcessStartAgain, and coming back into it from any other step calls
            // ProcessToFirstStep; other moves return "".
            string[] toSn = GetStepNames(toStepIDs);
            string result = "";
            //获取当前节点名称:
            string fromSn = GetStepName(fromStepID);
            //如果从第一个节点上面退回
            if (FIRST_NODENAME.Equals(fromSn))
            {
                // A recede from the first node whose targets include the first node does nothing.
                if (Array.IndexOf<string>(toSn, FIRST_NODENAME) == -1)
                {
                    result = ProcessStartAgain();
                }
            }
            else
            {
                //从非第一个节点上退回
                if (Array.IndexOf<string>(toSn, FIRST_NODENAME) > -1)
                {
                    // Any target list containing the first node counts, e.g. from "B" to ["A",
                    // FIRST_NODENAME].
                    result = ProcessToFirstStep();
                }
            }
            return result;
        }
        #endregion

        #region 取回时的相关业务处理
        /// <summary>
        /// 取回后重启时的业务处理
        /// </summary>
        /// <returns></returns>
        public override string PickBackRestart(bool fromBPM)
        {
            // Taking a task back and restarting is handled like a return to the first step.
            return ProcessToFirstStep();
        }
        #endregion

        #region 流程步骤调度时增加的业务处理逻辑

        #region 流程步骤调度之前的处理
        /// <summary>
        /// 流程步骤调度之前的处理
        /// </summary>
        /// <returns></returns>
        public override bool BeforeJump(bool fromBPM, int[] fromStepIds, string toStepName)
        {
            string[] fromNames = GetStepNames(fromStepIds);
            bool pass = true;
            // If any source step is the first node and the target is not, the first-submit
            // validation runs; jumping from [FIRST_NODENAME, "B"] to "C" validates, from ["B"] to
            // "C" does not.
            if (Array.IndexOf<string>(fromNames, FIRST_NODENAME) > -1)
            {
                if (FIRST_NODENAME.Equals(toStepName) == false)
                { //从第一个节点调到第一个节点外的节点.必填项验证
                    ReturnCode code = FirstSubmitValidate();
                    if (code.Code < 0)
                    {
                        pass = false;
                        throw new NSBPMException(code.Summary);
                    }
                }
            }
            return pass;
        }
        #endregion

        #region 流程步骤调度的
        /// <summary>
        /// 流程步骤调度时的处理逻辑
        /// </summary>
        /// <returns></returns>
        public override string Jump(bool fromBPM, int[] fromStepIds, string toStepName)
        {
            string[] fromNames = GetStepNames(fromStepIds);
            string result = "";
            // Same rule as RecedeBack over a set of source steps: leaving the first node calls
            // ProcessStartAgain, entering it from elsewhere calls ProcessToFirstStep, and a jump
            // from the first node to itself does nothing.
            if (Array.IndexOf<string>(fromNames, FIRST_NODENAME) > -1)
            {
                if (FIRST_NODENAME.Equals(toStepName) == false)
                {
                    result = ProcessStartAgain();
                }
            }
            else if (FIRST_NODENAME.Equals(toStepName))
            {
                result = ProcessToFirstStep();
            }
            return result;
        }
        #endregion

        #endregion

        #region 流程步骤审批时增加的业务处理逻辑

        #region 步骤审批之前的处理
        /// <summary>
        /// 步骤审批之前的处理
        /// </summary>
        /// <param name="isBatchApproved">是否批量审批</param>
        /// <param name="Method">提交动作</param>
        /// <param name="doc">流程的Xml文档</param>
        /// <returns></returns>
        public override bool BeforeStepApproved(bool isBatchApproved, string Method, XmlDocument doc)
        {
            bool pass = true;
            // Validation needs both a batch approval and either the Post method or the current
            // step being the first node; a single approval passes straight through, e.g. Method
            // "Post" with isBatchApproved false.
            if ("Post".Equals(Method) || FIRST_NODENAME.Equals(StepName))
            {
                if (isBatchApproved)
                {
                    ReturnCode code = FirstSubmitValidate();
                    if (code.Code < 0)
                    {
                        pass = false;
                        throw new NSBPMException(code.Summary);
                    }
                }
            }
            return pass;
        }
        #endregion

        #region 步骤审批时
        /// <summary>
        /// 步骤审批时处理
        /// </summary>
        /// <param name="stepid">步骤ID</param>
        /// <returns></returns>
        public override string StepApproved(int stepid)
        {
            // The step name comes from BPMUtility rather than the base GetStepName used by the
            // other hooks; approving the first node calls ProcessStartAgain.
            string name = BPMUtility.GetStepName(stepid);
            if (name.Equals(FIRST_NODENAME))
            {
                return ProcessStartAgain();
            }
            else return "";
        }
        #endregion

        #endregion

        #region 具体自定义的方法

        /// <summary>
        /// 重新开始
        /// </summary>
        /// <returns></returns>
        private string ProcessStartAgain()
        {
            // Does no work and returns "", which RecedeBack, Jump and StepApproved pass on as
            // their success result.
            return "";
        }

        /// <summary>
        /// 处理回到第一个节点时处理
        /// </summary>
        /// <returns></returns>
        private string ProcessToFirstStep()
        {
            // Does no work and returns "", passed on by RecedeRestart, RecedeBack, PickBackRestart
            // and Jump as their result.
            return "";
        }
        /// <summary>
        /// 第一节点提交验证时用到的验证方法
        /// </summary>
        /// <returns></returns>
        public ReturnCode FirstSubmitValidate()
        {
            ReturnCode rc = new ReturnCode();
            DataTable dtInfo = new DataTable();

            // Always reports code 100 with "ok", so the Code < 0 checks in BeforeRecedeBack,
            // BeforeJump and BeforeStepApproved let the action through.
            rc.Code = 100;
            rc.Summary = "ok";
            return rc;
        }
        #endregion

    }
}
