/*
 * Connects a market activity charge form to workflow engine events and turns each process move
 * into a budget operation through ActivityChargeDAO. Each override loads the form's stored record
 * for the current task through FindByTaskID. It then compares step names with FIRST_NODENAME to
 * decide the action. Leaving that step runs ActivityChargeStart, returning to it or abandoning the
 * process runs ActivityChargeCancel, and final approval runs ActivityChargeComplete. The Before*
 * hooks call ApplyMoneyValidate and throw NSBPMException to stop a move whose charge total exceeds
 * the remaining budget. Action methods return an empty string on success and a message otherwise.
 */
using System;
using System.Data;
using COSystemLib.BPMWorkFlow;
using System.Xml;
using System.Collections.Generic;
using System.Collections;
using System.Web;
using COSystemLib.Base;
using BudgetManageLib;
namespace ObteLix.Sales.Market
{
    /// <summary>
    /// Workflow handler whose overrides are called by the engine with TaskID and StepName already
    /// set on the base class; every budget action here reads the record for that TaskID.
    /// </summary>
    public class ActivityCharge : CustomBPMHandler
    {
        /// <summary>
        /// Every transition rule below tests whether the process leaves this step or comes back to
        /// it, so renaming the step in the process definition changes all of them.
        /// </summary>
        private const string FIRST_NODENAME = "提交申请";
        /// <summary>
        /// One DAO instance is shared by all methods of this handler instance.
        /// </summary>
        private ActivityChargeDAO dao = new ActivityChargeDAO();

        /// <summary>
        /// The parameterless and task-only constructors leave processName empty; the third
        /// constructor hands its name to the base instead.
        /// </summary>
        public ActivityCharge()
        {
            this.processName = "";
        }
        public ActivityCharge(int taskid)
            : base(taskid)
        {
            this.processName = "";
        }
        public ActivityCharge(int taskid, string processName)
            : base(taskid, processName)
        {

        }
        /// <summary>
        /// 在启动流程之前调用该方法。由方法GetCustomHandler()调用。
        /// </summary>
        /// <param name="TaskID">任务ID</param>
        /// <param name="StepID">步骤ID</param>
        /// <param name="Method">方法:Post/Process</param>
        /// <param name="isSaved">true:暂存;false:非暂存</param>
        /// <param name="doc">XML格式的表单数据</param>
        /// <returns>成功执行返回一个空字符串,否则应返回相应的出错信息</returns>
        public override string DoCustomBusiness(string TaskID, string StepID, string Method, string IsFinished, XmlDocument doc, string isSaved)
        {
            // Only the Post and Process methods do any work, compared case-insensitively; any
            // other method returns success with no budget action.
            if (!("post".Equals(Method.ToLower()) || "process".Equals(Method.ToLower())))
                return "";

            // A missing record is reported as an error before the draft flag is checked, so even a
            // draft save fails when no record exists.
            ActivityChargeDTO applyDto = FindByTaskID();
            if (applyDto != null)
            {
                // Only "0" means a real submit; any other isSaved value falls through and returns
                // success without touching the budget.
                if (isSaved == "0")
                {//非暂存
                    // An empty StepID on an existing task (not "-1") is treated as the launch of
                    // the process.
                    if (StepID == "" && TaskID != "-1")
                    {//启动流程
                        return ActivityChargeStart();
                    }
                    else if (StepID != "" && IsFinished == "0")
                    {//单步审批通过
                        // Approving a step runs the start operation only when that step is the
                        // first one; approvals at later steps return success here without a DAO
                        // call.
                        String stepName = BPMUtility.GetStepName(Convert.ToInt32(StepID));
                        if (stepName.Equals(FIRST_NODENAME))
                        {
                            return ActivityChargeStart();
                        }
                    }
                    else if (StepID != "" && IsFinished == "1")
                    {//流程完成

                        // IsFinished "1" with a step ID means the whole process has ended, so the
                        // charge is finalized; other IsFinished values end in the final empty
                        // return.
                        return ActivityChargeComplete();
                    }
                }
            }
            else
            {
                // The message reports the handler's own TaskID, not the TaskID argument.
                return "获取流程信息失败,Task=" + base.TaskID;
            }
            return "";
        }
        /// <summary>
        /// 是否可重启流程，若返回“1”，但自定义数据库处理不成功，用户不知道也无处反馈，所以此处返回处理结果是为了把自定义数据库处理过程中
        /// 的问题及时反馈给用户。
        /// </summary>
        /// <returns></returns>
        public override string RecedeRestart(bool fromBPM)
        {
            // A restart sends the form back to its start, so whatever the start operation recorded
            // is released.
            return ActivityChargeCancel();
        }
        public override string RecedeBack(bool fromBPM, int fromStepID, int[] toStepIDs)
        {
            // Example: moving from the first step to [approval] runs start; moving from approval
            // back to [first step, other] runs cancel; any other combination returns "" with no
            // DAO call.
            string[] toStepNames = GetStepNames(toStepIDs);
            string returnCode = "";
            string stepName = GetStepName(fromStepID);
            if (FIRST_NODENAME.Equals(stepName))
            {
                if (System.Array.IndexOf(toStepNames, FIRST_NODENAME) == -1)
                {
                    returnCode = ActivityChargeStart();
                }
            }
            else
            {
                if (System.Array.IndexOf(toStepNames, FIRST_NODENAME) > -1)
                {
                    returnCode = ActivityChargeCancel();
                }
            }
            return returnCode;
        }

        /// <summary>
        /// Guards the same case in which RecedeBack calls ActivityChargeStart, so the amount is
        /// checked before anything is started; all other cases are allowed.
        /// </summary>
        public override bool BeforeRecedeBack(int fromStepID, int[] toStepIDs)
        {
            string[] toStepNames = GetStepNames(toStepIDs);
            string stepName = GetStepName(fromStepID);
            if (FIRST_NODENAME.Equals(stepName))
            {
                if (System.Array.IndexOf(toStepNames, FIRST_NODENAME) == -1)
                {
                    // FindByTaskID can return null; ApplyMoneyValidate turns that into Code -1, so
                    // the move is blocked rather than failing with a null reference.
                    ReturnCode retCode = ApplyMoneyValidate(FindByTaskID());
                    if (retCode.Code < 0)
                    {
                        throw new NSBPMException(retCode.Summary);
                    }
                }
                
            }
            return true;
        }

        /// <summary>
        /// Pulling the form back to its restart point releases the recorded amounts in the same way
        /// as RecedeRestart.
        /// </summary>
        public override string PickBackRestart(bool fromBPM)
        {
            string returnCode = ActivityChargeCancel();
            return returnCode;
        }

        public override bool BeforeJump(bool fromBPM, int[] fromStepIds, string toStepName)
        {
            // Mirrors the start branch of Jump, so a jump is validated only when it leaves the
            // first step for another step.
            string[] fromStepNames = GetStepNames(fromStepIds);
            bool result = true;
            if (System.Array.IndexOf(fromStepNames, FIRST_NODENAME) > -1)
            {
                if (!FIRST_NODENAME.Equals(toStepName))
                {
                    ActivityChargeDTO dto = FindByTaskID();
                    ReturnCode retCode = ApplyMoneyValidate(dto);
                    if (retCode.Code < 0)
                    {
                        result = false;
                        // The exception is what stops the jump; the false assigned above is never
                        // returned on this path.
                        throw new NSBPMException(retCode.Summary);
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// “审批”按钮事件
        /// </summary>
        /// <returns>空字符串表示成功</returns>
        public override string StepApproved(int stepid)
        {
            // The step comes from the stepid argument, not from this.StepName.
            string stepName = BPMUtility.GetStepName(stepid);
            if (stepName.Equals(FIRST_NODENAME))
            {
                return ActivityChargeStart();
            }
            return "";
        }
        public override string Jump(bool fromBPM, int[] fromStepIds, string toStepName)
        {
            // A jump out of the first step starts the charge; a jump from elsewhere into the first
            // step cancels it; jumps between later steps do nothing.
            string[] fromStepNames = GetStepNames(fromStepIds);
            string returnCode = "";
            if (System.Array.IndexOf(fromStepNames, FIRST_NODENAME) > -1)
            {
                if (!FIRST_NODENAME.Equals(toStepName))
                {
                    returnCode = ActivityChargeStart();
                }
            }
            else
            {
                if (FIRST_NODENAME.Equals(toStepName))
                {
                    returnCode = ActivityChargeCancel();
                }
            }
            return returnCode;
        }
        /// <summary>
        /// “继续”动作用于因流程异常而非正常中断的情况。例如执行“回退”、“作废”动作后，回退步骤仍处于激活状态，
        /// 文件处理人员希望继续激活流程。此时，点击“继续”按钮将所有激活状态的步骤继续执行。
        /// 如果没有步骤被激活，但流程实例的状态是“运行”，则“继续”动作将触发用户最后访问的那一个步骤，如果该步骤也不存在，
        /// 则流程将被终止（状态为“撤销”）。
        /// </summary>
        /// <returns></returns>
        public override string Continue(bool fromBPM)
        {
            string returnCode = "";
            // Row 0 of GetLastHumanStep is taken as the step to be resumed; resuming at the first
            // step needs no start, and resuming at a later step starts the charge again.
            DataTable dtStep = GetLastHumanStep(fromBPM);
            if (dtStep.Rows.Count > 0)
            {
                if (FIRST_NODENAME.Equals(PublicFuction.CNullToStr(dtStep.Rows[0]["NodeName"])))
                {
                    return returnCode;
                }
                else
                {
                    return ActivityChargeStart();
                }
            }
            else
            {
                // No human step row means the process state cannot be judged, so an error message
                // is returned instead of guessing.
                returnCode = "流程步骤有误!";
                return returnCode;
            }

        }
        /// <summary>
        /// “作废”动作执行后，流程被挂起或终止，流程文档不可用。
        /// </summary>
        /// <returns></returns>
        public override string Abort(bool fromBPM)
        {
            // ActivityChargeStart is called here only once the process has moved past the first
            // step, so an abort while still at that step has nothing to cancel.
            DataTable dtStep = GetLastHumanStep(fromBPM);
            if (dtStep.Rows.Count > 0)
            {
                if (FIRST_NODENAME.Equals(PublicFuction.CNullToStr(dtStep.Rows[0]["NodeName"])))
                {
                    return "";
                }
                else
                {
                    return ActivityChargeCancel();
                }
            }
            else
            {
                return "流程步骤有误!";
            }
        }
        /// <summary>
        /// “重申”动作执行后，重新启动已激活的步骤。
        /// </summary>
        /// <returns></returns>
        public override string Reject(bool fromBPM)
        {
            // Same rule as Abort: a cancel is done only when the last human step is past the first
            // step.
            DataTable dtStep = GetLastHumanStep(fromBPM);
            if (dtStep.Rows.Count > 0)
            {
                if (FIRST_NODENAME.Equals(PublicFuction.CNullToStr(dtStep.Rows[0]["NodeName"])))
                {
                    return "";
                }
                else
                {
                    return ActivityChargeCancel();
                }
            }
            else
            {
                return "流程步骤有误!";
            }
        }

        /// <summary>
        /// Validates the amount in exactly the case where Continue will call ActivityChargeStart,
        /// and throws when there is no human step, matching Continue's error case.
        /// </summary>
        public override bool BeforeContinue(bool fromBPM)
        {
            bool result = true;
            DataTable dtStep = GetLastHumanStep(fromBPM);
            if (dtStep.Rows.Count > 0)
            {
                if (FIRST_NODENAME.Equals(PublicFuction.CNullToStr(dtStep.Rows[0]["NodeName"])))
                {
                    return result;
                }
                else
                {
                    ActivityChargeDTO dto = FindByTaskID();
                    ReturnCode retCode = ApplyMoneyValidate(dto);
                    if (retCode.Code < 0)
                    {
                        result = false;
                        throw new NSBPMException(retCode.Summary);
                    }
                }
            }
            else
            {
                result = false;
                throw new NSBPMException("流程步骤有误!");
            }
            
            return result;
        }

        public override bool BeforeDelete(bool fromBPM)
        {
            // The loaded record is not used by the check; deletion is refused only when the task's
            // trimmed State is "Approved", and a task with no row is allowed.
            bool result = true;
            ActivityChargeDTO dto = FindByTaskID();
            DataTable dtTask = BPMUtility.FindTask(TaskID);
            if (dtTask.Rows.Count > 0)
            {
                String taskState = PublicFuction.CNullToStr(dtTask.Rows[0]["State"]).Trim();

                if (taskState == "Approved")
                {
                    result = false;
                    throw new NSBPMException("流程已批准，不允许删除");
                }
                else
                {
                    result = true;
                }
            }
            return result;
        }
        /// <summary>
        /// “删除”按钮事件
        /// </summary>
        /// <returns>空字符串表示成功</returns>
        public override string TaskDelete(bool fromBPM)
        {
            // Maps the task's final state to the budget undo needed. Approved calls
            // UndoModifyActivityChargeData. Running past the first step calls
            // UnFreezeActivityChargeData. Rejected, Aborted, Running at the first step and unknown
            // states keep ReductionConfirm and make no DAO call.
            ActivityChargeDTO dto = FindByTaskID();
            if (dto != null)
            {
                DataTable dtStep = BPMUtility.GetLastStepAndLastHumanStep(fromBPM, TaskID);
                BudgetManageGlobal.AdjustModifyType adjustModifyType = BudgetManageGlobal.AdjustModifyType.ReductionConfirm;
                // Both rows are needed: row 0's Memo holds the task state and row 1's NodeName the
                // last human step; with fewer rows the default ReductionConfirm applies and
                // nothing is undone.
                if (dtStep.Rows.Count > 1)
                {
                    string taskState = PublicFuction.CNullToStr(dtStep.Rows[0]["Memo"]).Trim();
                    //表示提交申请节点删除了流程
                    string lastStepName = PublicFuction.CNullToStr(dtStep.Rows[1]["NodeName"]).Trim();
                    switch(taskState)
                    {
                        case "Approved":
                            adjustModifyType = BudgetManageGlobal.AdjustModifyType.BackModifyConfirmBp;
                            break;
                        case "Rejected":
                            adjustModifyType = BudgetManageGlobal.AdjustModifyType.ReductionConfirm;
                            break;
                        case "Aborted":
                            adjustModifyType = BudgetManageGlobal.AdjustModifyType.ReductionConfirm;
                            break;
                        case "Running":
                            if (lastStepName.Equals(FIRST_NODENAME))
                            {
                                adjustModifyType = BudgetManageGlobal.AdjustModifyType.ReductionConfirm;
                            }
                            else
                            {
                                adjustModifyType = BudgetManageGlobal.AdjustModifyType.OccupySingle;
                            }
                            break;
                        default:
                            break;
                    }
                    

                }
                List<Hashtable> recordList = new List<Hashtable>();
                // The stored records are only loaded when a DAO call will actually use them.
                if (adjustModifyType != BudgetManageGlobal.AdjustModifyType.ReductionConfirm)
                {
                    recordList = dto.ApplyDataRecordList;
                }
                ReturnCode retCode = null;
                if (adjustModifyType == BudgetManageGlobal.AdjustModifyType.OccupySingle)
                {
                    retCode =  dao.UnFreezeActivityChargeData(recordList, dto.BudgetPlanID, TaskID);
                }
                else if (adjustModifyType == BudgetManageGlobal.AdjustModifyType.BackModifyConfirmBp)
                {
                    retCode = dao.UndoModifyActivityChargeData(recordList, dto.BudgetPlanID, TaskID);
                   
                }
                // Success is either no DAO call (null) or Code 100; e.g. ReductionConfirm leaves
                // retCode null and returns "", while Code -1 returns the DAO's Message.
                return retCode == null ? "" : retCode.Code == 100 ? "" : retCode.Message;
            }
            else
            {
                return "查找业务数据失败";
            }
        }
        /// <summary>
        /// Final approval of the whole process finalizes the charge, the same action
        /// DoCustomBusiness takes when IsFinished is "1".
        /// </summary>
        public override string Approved()
        {

            return ActivityChargeComplete();
        }

        public override bool BeforeStepApproved(bool isBatchApproved,String Method, XmlDocument doc)
        {
            bool result = true;
            // Runs for Post, compared case-sensitively here unlike DoCustomBusiness, or for any
            // method while the current step is the first one.
            if ("Post".Equals(Method) || FIRST_NODENAME.Equals(this.StepName))
            {
                ActivityChargeDTO dto = null;
                if (isBatchApproved)
                {
                    // Batch approval has no submitted form, so the stored record is checked.
                    dto = FindByTaskID();
                }
                else
                {

                    // A single approval checks the values just submitted in the form XML, which
                    // may differ from the stored record; each missing node becomes an empty string
                    // or 0.
                    dto = new ActivityChargeDTO();
                    XmlNode nodeDetailData = doc.SelectSingleNode("XForm/FormData/Market_ActivityCharge/DetailData");
                    if (nodeDetailData != null)
                    {
                        dto.DetailData = nodeDetailData.InnerText;
                    }
                    else
                    {
                        dto.DetailData = "";
                    }
                    XmlNode nodeApplyMonth = doc.SelectSingleNode("XForm/FormData/Market_ActivityCharge/ApplyMonth");
                    if (nodeApplyMonth != null)
                    {
                        dto.ApplyMonth = nodeApplyMonth.InnerText;
                    }
                    else
                    {
                        dto.ApplyMonth = "";
                    }
                    XmlNode nodeApplyData = doc.SelectSingleNode("XForm/FormData/Market_ActivityCharge/ApplyData");
                    if (nodeApplyData != null)
                    {
                        dto.ApplyData = nodeApplyData.InnerText;
                    }
                    else
                    {
                        dto.ApplyData = "";
                    }
                    XmlNode nodeBudgetPlanID = doc.SelectSingleNode("XForm/FormData/Market_ActivityCharge/BudgetPlanID ");
                    if (nodeBudgetPlanID != null)
                    {
                        // CNullToInt converts the node text to the plan ID used by
                        // ApplyMoneyValidate to load the plan's budget details.
                        dto.BudgetPlanID = PublicFuction.CNullToInt(nodeBudgetPlanID.InnerText);
                    }
                    else
                    {
                        dto.BudgetPlanID = 0;
                    }
                }
                // Throwing aborts the approval and carries the validation Summary back to the
                // user.
                ReturnCode retCode = ApplyMoneyValidate(dto);
                if (retCode.Code < 0)
                {
                    result = false;
                    throw new NSBPMException(retCode.Summary);
                }
            }
            return result;
        }
        /// <summary>
        /// 流程审批完成的操作
        /// </summary>
        /// <returns></returns>
        public String ActivityChargeComplete()
        {
            // A missing record or a plan ID of 0 is an error; an empty ApplyData is treated as
            // success without calling the DAO.
            ActivityChargeDTO dto = FindByTaskID();
            if (dto != null)
            {
                if (dto.BudgetPlanID == 0)
                {
                    return "查找预算计划失败!";
                }
                if (!string.IsNullOrEmpty(dto.ApplyData))
                {
                    List<Hashtable> recordList = dto.ApplyDataRecordList;
                    ReturnCode retCode = dao.ActivityChargeComplete(recordList, dto, dto.BudgetPlanID);
                    // The DAO signals success with Code 100; any other code returns its Message.
                    if (retCode.Code != 100)
                    {
                        return retCode.Message;
                    }
                }
            }
            else
            {
                return "数据出错!";
            }
            return "";
        }

        /// <summary>
        /// 一单到底，流程启动的操作
        /// </summary>
        /// <returns></returns>
        private String ActivityChargeStart()
        {
            // Unlike ActivityChargeComplete, a missing record returns success here; a zero plan ID
            // is still an error, and empty ApplyData skips the DAO call.
            ActivityChargeDTO dto = FindByTaskID();
            if (dto != null)
            {

                if (dto.BudgetPlanID != 0)
                {
                    if (!string.IsNullOrEmpty(dto.ApplyData))
                    {
                        List<Hashtable> recordList = dto.ApplyDataRecordList;
                        ReturnCode retCode = dao.ActivityChargeStart(recordList, dto, dto.BudgetPlanID);
                        if (retCode.Code != 100)
                        {
                            return retCode.Message;
                        }
                    }
                }
                else
                {
                    return "查找预算计划失败!";
                }
            }
            return "";
        }

        /// <summary>
        /// Releases all recorded lines of the stored record against its plan; a missing record is
        /// reported as an error.
        /// </summary>
        private String ActivityChargeCancel()
        {
            ActivityChargeDTO dto = FindByTaskID();
            if (dto != null)
            {
                int planID = dto.BudgetPlanID;
                return ActivityChargeCancel(dto.ApplyDataRecordList, planID);
            }
            else
            {
                return "数据有误!";
            }
        }

        private String ActivityChargeCancel(List<Hashtable> recordList,int planID)
        {
            // Success is Code 100; any other code returns the DAO's Message.
            ReturnCode retCode = dao.UnFreezeActivityChargeData(recordList, planID, TaskID);
            if (retCode.Code != 100)
            {
                return retCode.Message;
            }
            return "";
        }

        /// <summary>
        /// 查找市场活动结算数据
        /// </summary>
        /// <returns></returns>
        public ActivityChargeDTO FindByTaskID()
        {
            // Only the first matching row is used; null is returned when the table is null or
            // empty, and callers check for that.
            DataTable temp = dao.findByTaskID(this.TaskID);
            ActivityChargeDTO t = null;
            if (temp != null && temp.Rows.Count > 0)
            {
                t = new ActivityChargeDTO();
                t.FillPropertyValueAuto<ActivityChargeDTO>(temp.Rows[0], t);
            }
            return t;
        }

        /// <summary>
        /// 验证市场活动结算金额之和是否大于预算和执行差异调整科目年度金额的合计减去年度已结算市场活动结算合计
        /// </summary>
        /// <param name="obj"></param>
        /// <returns>大于则返回Code为-1的结果,否则Code为100</returns>
        public ReturnCode ApplyMoneyValidate(ActivityChargeDTO obj)
        {
            // Code starts at 100 and is set to -1 on the first failed rule: null input, empty
            // ApplyData, a detail subject missing from the plan, or a total that exceeds what is
            // left.
            ReturnCode retCode = new ReturnCode();
            retCode.Code = 100;
            if (obj == null)
            {
                retCode.Code = -1;
                retCode.Summary = "数据有误";
                return retCode;
            }
            if (!string.IsNullOrEmpty(obj.ApplyData))
            {

                int currentMonth = obj.ApplyMonthValue;

                BudgetDetail bdetail = new BudgetDetail();
                List<BudgetDetailDTO> dr = bdetail.FindByBudgetPlanID(obj.BudgetPlanID.ToString());
                ActivityScheme activityScheme = new ActivityScheme(obj.ActivitySchemeID);
                DataTable dtActivity = new DataTable();
                dtActivity = activityScheme.ActivitySchemeDetail(obj.ActivitySchemeID);
                decimal ApplyYearAmount = 0;
                // Each detail line's ReportMoney is added to the total only after its SubjectCode
                // is found in the plan's budget details.
                for (int i = 0; i < obj.ActivityChargeDetailList.Count; i++)
                {
                    string subjectCode = obj.ActivityChargeDetailList[i].SubjectCode;
                    decimal currentYearMoney = obj.ActivityChargeDetailList[i].ReportMoney;

                    // Matches on exact SubjectCode; the first unknown code ends the check with
                    // that code in the Summary.
                    BudgetDetailDTO dre = dr.Find(new Predicate<BudgetDetailDTO>(b => b.SubjectCode == subjectCode));
                    if (dre == null)
                    {
                        retCode.Code = -1;
                        retCode.Summary = "预算计划中找不到结算科目:" + subjectCode;
                        return retCode;
                    }
                    else
                    {
                        ApplyYearAmount += currentYearMoney;
                    }
                }

                // The remaining amount is taken from the plan row whose SubjectCode is "60", not
                // from the subjects charged in the details.
                BudgetDetailDTO budgetTop = dr.Find(new Predicate<BudgetDetailDTO>(b => b.SubjectCode == "60"));

                // Each helper is called with 12 and true on that same row, and the four results
                // are combined below.
                decimal totalAmount = BudgetDetail.GetMonthPreMoney(12, budgetTop, true);
                decimal reduceAmount = BudgetDetail.GetMonthAdjustReduceFreezeMoney(12, budgetTop, true);
                decimal realAmount = BudgetDetail.GetMonthRealMoney(12, budgetTop, true);
                decimal reportAmount = BudgetDetail.GetMonthReportFreezeMoney(12, budgetTop, true);

                // Example: 1000 planned minus 100 reduced minus 300 spent minus 200 reported
                // leaves 400; a total of 450 fails, while exactly 400 passes because the test is
                // strictly less than.
                decimal other = totalAmount - reduceAmount - realAmount - reportAmount;

                if (other < ApplyYearAmount)
                {
                    retCode.Code = -1;
                    retCode.Summary = "本次结算金额之和大于所有科目年度预算金额减去年度已结算金额,本次上报金额之和:" + ApplyYearAmount + ",所有科目年度预算金额减去年度已结算金额:" + other;
                }
            }
            else
            {
                retCode.Code = -1;
                retCode.Summary = "结算数据为空";
            }
            return retCode;
        }


        /// <summary>
        /// 查询客户业务结算
        /// </summary>
        /// <param name="PageSize">每页显示记录数</param>
        /// <param name="CurrentPage">当前页数，必须大于0</param>
        /// <param name="Condition"></param>
        /// <param name="totalCount">返回总行数</param>
        /// <returns>表结构：ID，TaskID,FormID,ProjectID,Projectname,BudgetPlanID,SubmitDate,SubmitUser,ModifyDate,ModifyUser</returns>
        public DataTable ActivityChargeSearch(int PageSize, int CurrentPage, string Condition, out int totalCount)
        {
            // Passes paging and the condition straight to the DAO, which also sets totalCount.
            DataTable dt = dao.ActivityChargeSearch(PageSize, CurrentPage, Condition, out totalCount);
            return dt;
        }
        /// <summary>
        /// 查询客户业务结算
        /// </summary>
        /// <param name="Condition"></param>
        /// <returns>表结构：ID，TaskID,FormID,ProjectID,Projectname,BudgetPlanID,SubmitDate,SubmitUser,ModifyDate,ModifyUser</returns>
        public DataTable ActivityChargeSearch(string Condition)
        {
            // Unpaged form of the same search, with the condition passed unchanged to the DAO.
            DataTable dt = dao.ActivityChargeSearch(Condition);
            return dt;
        }
    }
}
