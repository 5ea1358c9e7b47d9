/*
 * Connects an activity-scheme budget request to a BPM workflow by overriding the base handler's
 * lifecycle callbacks. Each callback decides from step names, compared with FIRST_NODENAME,
 * whether to run ActivitySchemeStart, release the plan through ActivitySchemeCancel
 * (UnFreezeActivitySchemeData), or finalize through ActivitySchemeComplete. The Before* hooks run
 * ApplyMoneyValidate and throw NSBPMException to stop the move when the requested money does not
 * fit the plan. No business state is kept in fields: every action reloads the record through
 * FindByTaskID, using the base TaskID. Action methods return an error string, and an empty string
 * means success; the search and detail methods at the end pass straight through to the DAO.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Data;
using System.Data.SqlClient;

using COSystemLib;
using COSystemLib.Base;
using COSystemLib.BPMWorkFlow;
using BudgetManageLib;

namespace ObteLix.Sales.Market
{
    public class ActivityScheme : COSystemLib.BPMWorkFlow.CustomBPMHandler
    {
        /// <summary>
        /// Every branch in this class compares a step name with this constant, so the workflow's
        /// applicant node must carry exactly this name or none of the first-step branches will
        /// fire.
        /// </summary>
        private const string FIRST_NODENAME = "提交申请";
        /// <summary>
        /// One DAO per handler instance; all record lookups and budget writes below go through it.
        /// </summary>
        private ActivitySchemeDAO dao = new ActivitySchemeDAO();
        public ActivityScheme() : base() { base.processName = ""; }

        public ActivityScheme(int taskid)
            : base(taskid)
        {
            base.processName = "";
        }

        

        public ActivityScheme(int taskid, string processName)
            : base(taskid, processName)
        {
            
        }

        #region 重写BPM流程方法

        /// <summary>
        /// Only the "post" and "process" methods reach the budget logic, and only when isSaved is
        /// "0", meaning a real submit rather than a temporary save. An empty StepID with a real
        /// TaskID (not "-1") is the initial submit and starts the scheme. An unfinished step whose
        /// name is the first node starts it again. A finished task completes it.
        /// </summary>
        public override string DoCustomBusiness(string TaskID, string StepID, string Method, string IsFinished, System.Xml.XmlDocument doc, string isSaved)
        {

            // The comparison lowercases Method, so "Post" and "POST" pass; any other method
            // returns success without touching the budget.
            if (!"post".Equals(Method.ToLower()) && !"process".Equals(Method.ToLower()))
                return "";

            var activityScheme = this.FindByTaskID();

            if (null != activityScheme)
            {
                //处理暂存操作
                if (isSaved == "0")
                {

                    //进入流程执行操作。如果这步是第一步 下一步不是第一步执行启动。如果是被退回的 下一步还是第一步且
                    //FIRST_NODENAME的人和当前操作人一致冻结结转预算操作
                    if (StepID == "" && TaskID != "-1")
                    {
                        // First submission: there is no step yet, so the budget records are
                        // started straight from the stored form.
                        return ActivitySchemeStart();
                    }
                    //中间步骤暂存已经启动流程需要根据判断
                    else if (StepID != "" && IsFinished == "0")
                    {
                        // StepID is parsed with Convert.ToInt32, so a non-numeric StepID throws
                        // here instead of returning a message.
                        string stepName = BPMUtility.GetStepName(Convert.ToInt32(StepID));
                        if (stepName.Equals(FIRST_NODENAME))
                        {
                            // The task was sent back to the applicant and is being resubmitted, so
                            // start runs again; steps with other names fall through and return "".
                            return ActivitySchemeStart(); 
                        }
                    }
                    else if (StepID != "" && IsFinished == "1")
                    {
                        // The workflow has finished at this step, so the applied amounts are
                        // finalized.
                        return ActivitySchemeComplete();
                    }
                }
            }
            else
            {
                // The business record for the task could not be read; the returned message carries
                // the TaskID.
                return "获取流程信息失败,Task=" + base.TaskID;
            }         
            return "";
        }

        //强行撤回重新启动
        public override string RecedeRestart(bool fromBPM)
        {
            return ActivitySchemeCancel();
        }

        /// <summary>
        /// 退回的数据不多，遍历所有退回步骤
        /// </summary>
        /// <param name="toStepIDs"></param>
        /// <returns></returns>
        public override string RecedeBack(bool fromBPM, int fromStepID, int[] toStepIDs)
        {
            // Mirrors BeforeRecedeBack. Leaving the first node toward steps that do not include it
            // runs start. Going back from a later step to a set that includes the first node runs
            // cancel, which unfreezes. For example, from the first node to [review] starts, and
            // from review to [first node] cancels. Other combinations return "".
            string[] stepNames = this.GetStepNames(toStepIDs);
            string errorMsg = "";
            string fromStepName = this.GetStepName(fromStepID);
            
            //从下一个步骤 退到到第一步
            if (FIRST_NODENAME.Equals(fromStepName))
            {
                if (Array.IndexOf(stepNames, FIRST_NODENAME) == -1)
                {                    
                    errorMsg = ActivitySchemeStart();                
                }                
            }
            else
            {
                if (Array.IndexOf(stepNames, FIRST_NODENAME) > -1)
                {
                    errorMsg = ActivitySchemeCancel();
                }
            }
            return errorMsg;
        }

        /// <summary>
        /// 退回前 判断
        /// </summary>
        /// <param name="fromStepID"></param>
        /// <param name="toStepIDs"></param>
        /// <returns></returns>
        public override bool BeforeRecedeBack(int fromStepID, int[] toStepIDs)
        {
            // This runs before RecedeBack and checks only the case where RecedeBack would start
            // the scheme. It throws, which blocks the move, when validation fails, so start is
            // never attempted with amounts that exceed the plan.
            string[] stepNames = this.GetStepNames(toStepIDs);
            string fromStepName = this.GetStepName(fromStepID);

            if (FIRST_NODENAME.Equals(fromStepName))
            {
                if (Array.IndexOf(stepNames, FIRST_NODENAME) == -1)
                {
                    // The stored record is validated; a null record yields Code -1, so this also
                    // blocks when the business data is missing.
                    var returnCode = this.ApplyMoneyValidate(this.FindByTaskID());

                    if (returnCode.Code < 0)
                    {
                        throw new COSystemLib.BPMWorkFlow.NSBPMException(returnCode.Summary);
                    }
                }
            }
            return true;
        }


        /// <summary>
        /// 拾回重新启
        /// </summary>
        /// <param name="fromBPM"></param>
        /// <returns></returns>
        public override string PickBackRestart(bool fromBPM)
        {
            // Pulling a task back for restart releases its budget through the unfreeze path, the
            // same as a forced recede.
            string errMsg = ActivitySchemeCancel();
            return errMsg;
        }

        /// <summary>
        /// Validates only when one of the source steps is the first node and the target is not,
        /// which is the case where Jump will start the scheme. Failure is signalled by the
        /// exception, not by the false return.
        /// </summary>
        public override bool BeforeJump(bool fromBPM, int[] fromStepIds, string toStepName)
        {
            string[] stepNames = this.GetStepNames(fromStepIds);
            bool retVal = true;

            if (Array.IndexOf(stepNames, FIRST_NODENAME) > -1)
            {
                //若不是第一步退回
                if (!FIRST_NODENAME.Equals(toStepName))
                {
                    ActivitySchemeDTO actSBTVPN = this.FindByTaskID();
                    var returnCode = this.ApplyMoneyValidate(actSBTVPN);
                    if (returnCode.Code < 0)
                    {
                        retVal = false;
                        throw new COSystemLib.BPMWorkFlow.NSBPMException(returnCode.Summary);
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// 步骤批准
        /// </summary>
        /// <param name="stepid"></param>
        /// <returns></returns>
        public override string StepApproved(int stepid)
        {
            // Approving the first node is the moment the scheme starts; approval of any other step
            // does nothing here.
            string stepname = BPMUtility.GetStepName(stepid);
            if (stepname.Equals(FIRST_NODENAME))
            {
                return (ActivitySchemeStart());
            }
            

            return "";
        }

        /// <summary>
        /// 任意退回操作
        /// </summary>
        /// <param name="fromBPM"></param>
        /// <param name="fromStepIds"></param>
        /// <param name="toStepName"></param>
        /// <returns></returns>
        public override string Jump(bool fromBPM, int[] fromStepIds, string toStepName)
        {
            //还原结转表
            string[] stepNames = this.GetStepNames(fromStepIds);           

            // Jumping from a set containing the first node to another step starts the scheme.
            // Jumping from later steps back to the first node cancels it. A jump from the first
            // node back to itself, or between two later steps, changes nothing.
            string errorMsg = "";
            if (Array.IndexOf(stepNames, FIRST_NODENAME) > -1)
            {
                //若不是第一步退回
                if (!FIRST_NODENAME.Equals(toStepName))
                {
                    errorMsg = ActivitySchemeStart();
                }
            }
            else
            {
                //若是第一步退回
                if (FIRST_NODENAME.Equals(toStepName))
                {
                    errorMsg = ActivitySchemeCancel();
                }
            }
            return errorMsg;
        }

        /// <summary>
        /// 发起申请
        /// </summary>
        /// <param name="fromBPM"></param>
        /// <returns></returns>
        public override string Continue(bool fromBPM)
        {

            //判断如果不是申请步骤
            var errMsg = "";
            // Row 0's NodeName is the last human step. If that step is the first node, the request
            // has not been started and nothing is done; otherwise the scheme starts.
            DataTable dtStep = this.GetLastHumanStep(fromBPM);
            if (dtStep.Rows.Count > 0)
            {
               
                if (FIRST_NODENAME.Equals(PublicFuction.CNullToStr(dtStep.Rows[0]["NodeName"])))
                {
                    return errMsg;
                }
                else
                {
                    return ActivitySchemeStart();
                }
                
            }
            else
            {
                // No human step was found, so the workflow state cannot be placed and an error is
                // returned.
                errMsg="流程步骤有误!";
                return errMsg;
            }            
        }

    

        /// <summary>
        /// 取消-释放资源
        /// </summary>
        /// <param name="fromBPM"></param>
        /// <returns></returns>
        public override string Abort(bool fromBPM)
        {

            //判断如果不是申请步骤

            DataTable dtStep = this.GetLastHumanStep(fromBPM);
            // Abort and Reject share this logic. At the first node nothing has been started, so
            // the task ends without budget work. Past it, the records are unfrozen. An empty step
            // table returns an error.
            if (dtStep.Rows.Count > 0)
            {
               //申请步骤时可以直接取消
                if (FIRST_NODENAME.Equals(PublicFuction.CNullToStr(dtStep.Rows[0]["NodeName"])))
                {
                    return "";
                }
                else
                {
                    return ActivitySchemeCancel();
                }

            }
            else
            {
                return "流程步骤有误!";
            }
        }


        /// <summary>
        /// 申请人撤回
        /// </summary>
        /// <param name="fromBPM"></param>
        /// <returns></returns>
        public override string Reject(bool fromBPM)
        {
            // Same decision as Abort: only a task that has moved past the first node needs its
            // budget unfrozen.
            DataTable dtStep = this.GetLastHumanStep(fromBPM);
            if (dtStep.Rows.Count > 0)
            {
               
                if (FIRST_NODENAME.Equals(PublicFuction.CNullToStr(dtStep.Rows[0]["NodeName"])))
                {
                    return "";
                }
                else
                {
                    return ActivitySchemeCancel();
                }
                
            }
            else
            {
                return "流程步骤有误!";
            }
        }

        /// <summary>
        /// 前置条件
        /// </summary>
        /// <param name="fromBPM"></param>
        /// <returns></returns>
        public override bool BeforeContinue(bool fromBPM)
        {
            // Validation runs only when the last human step is past the first node, which matches
            // when Continue starts the scheme. An empty step table throws, which blocks the
            // continue.
            bool retVal = true;

            DataTable dtStep = this.GetLastHumanStep(fromBPM);
            if (dtStep.Rows.Count > 0)
            {
               
                //若是申请步骤则直接通过
                if (FIRST_NODENAME.Equals(PublicFuction.CNullToStr(dtStep.Rows[0]["NodeName"])))
                {
                    return retVal;
                }


                ActivitySchemeDTO activitySchemeVPNFee = this.FindByTaskID();
                var returnCode = this.ApplyMoneyValidate(activitySchemeVPNFee);
                if (returnCode.Code < 0)
                {
                    retVal = false;
                    throw new COSystemLib.BPMWorkFlow.NSBPMException(returnCode.Summary);
                }                
            }
            else
            {
                retVal = false;
                throw new COSystemLib.BPMWorkFlow.NSBPMException("流程步骤有误!");
            }
            return retVal;
        }

        //删除前执行
        public override bool BeforeDelete(bool fromBPM)
        {
            // Deletion is refused only when the task's State is "Approved". A task with no row, or
            // any other state, may be deleted.
            bool retVal = true;
            ActivitySchemeDTO activitySchemeVPNFee = this.FindByTaskID();
            DataTable dt = BPMUtility.FindTask(TaskID);
            if (dt.Rows.Count > 0)
            {
                string state = PublicFuction.CNullToStr(dt.Rows[0]["State"]).Trim();
                if (state == "Approved")
                {
                    retVal = false;
                    throw new COSystemLib.BPMWorkFlow.NSBPMException("流程已批准，不允许删除");
                }
                else
                {
                    retVal = true;
                }
            }
            return retVal;
            
        }

        //删除走的步骤
        public override string TaskDelete(bool fromBPM)
        {
            // The delete type defaults to Delete, which performs no DAO call, so an unknown
            // workflow state deletes without touching the budget.
            ActivitySchemeDTO activitySchemeVPNFee = this.FindByTaskID();
            if (null != activitySchemeVPNFee)
            {
                // This needs at least two rows: row 0's Memo gives the task outcome and row 1's
                // NodeName gives the last human step. With fewer rows the default Delete stays.
                DataTable dt = BPMUtility.GetLastStepAndLastHumanStep(fromBPM, this.TaskID);
                //操作类型（冻结、结转、正常使用、重新分配、过期、删除）
                BudgetManageGlobal.AdjustModifyType modifyType = BudgetManageGlobal.AdjustModifyType.Delete;
                //若流程完成，则方法为正常使用恢复方法
                if (dt.Rows.Count > 1)
                {
                    string state = PublicFuction.CNullToStr(dt.Rows[0]["Memo"]).Trim();
                    string name = PublicFuction.CNullToStr(dt.Rows[1]["NodeName"]).Trim();
                    switch (state)
                    {
                        case "Approved":
                            modifyType = BudgetManageGlobal.AdjustModifyType.ReUse;
                            break;
                        case "Rejected":
                            modifyType = BudgetManageGlobal.AdjustModifyType.Delete;
                            break;
                        case "Aborted":
                            modifyType = BudgetManageGlobal.AdjustModifyType.Delete;
                            break;
                        case "Running":
                            // A running task still at the first node has not been started, so it
                            // is plain deleted. A running task further along has frozen amounts
                            // that must be unfrozen.
                            modifyType = name.Equals(FIRST_NODENAME) ? BudgetManageGlobal.AdjustModifyType.Delete : BudgetManageGlobal.AdjustModifyType.UnFrozen;
                            break;
                        default:
                            break;
                    }
                }

                // The records are loaded only for UnFrozen or ReUse; for Delete the list stays
                // empty and no DAO call follows.
                List<Hashtable> recordList = new List<Hashtable>();
                if (modifyType != BudgetManageGlobal.AdjustModifyType.Delete)
                {
                    recordList = activitySchemeVPNFee.ApplyDataRecordList;
                }

                ReturnCode returnCode = null;

                //解冻
                if (modifyType == BudgetManageGlobal.AdjustModifyType.UnFrozen)
                {
                    returnCode = dao.UnFreezeActivitySchemeData(recordList, activitySchemeVPNFee.BudgetPlanID, this.TaskID);
                }
                //撤销预算余额
                else if (modifyType == BudgetManageGlobal.AdjustModifyType.ReUse)
                {
                    // An approved task has consumed budget, so its usage is undone against the
                    // plan.
                    returnCode = dao.UndoModifyActivitySchemeData(recordList, activitySchemeVPNFee.BudgetPlanID, this.TaskID);
                }

                // A null returnCode (the Delete path) and Code 100 both count as success; any
                // other code returns the DAO message.
                return returnCode == null ? "" : (returnCode.Code == 100 ? "" : returnCode.Message);
            }
            else
            {
                return "查找业务数据失败";
            }
        }

        public override string Approved()
        {
            // Final approval of the whole task runs the same completion path that DoCustomBusiness
            // runs on a finished step.
            return ActivitySchemeComplete();
        }

        public override bool BeforeStepApproved(bool isBatchApproved, string Method, System.Xml.XmlDocument doc)
        {
            bool retVal = true;
            // Unlike DoCustomBusiness, "Post" is compared case-sensitively here; the check also
            // runs when the current step is the first node.
            if ("Post".Equals(Method) || FIRST_NODENAME.Equals(this.StepName))
            {
                ActivitySchemeDTO activitySchemeVPNFee = null;

                // In batch approval no form is posted, so the stored record is validated. A single
                // approval validates the submitted XForm instead, because it may differ from what
                // is saved.
                if (isBatchApproved)
                {
                    activitySchemeVPNFee = this.FindByTaskID();
                }
                else
                {
                    activitySchemeVPNFee = new ActivitySchemeDTO();
                    // Each missing form node falls back to "" or 0, so an absent ApplyData leads
                    // ApplyMoneyValidate to report empty data instead of throwing.
                    var node = doc.SelectSingleNode("XForm/FormData/Market_ActivityScheme/DetailData");
                    if (node != null)
                    {
                        activitySchemeVPNFee.DetailData = node.InnerText;
                    }
                    else
                    {
                        activitySchemeVPNFee.DetailData = "";
                    }

                    var node1 = doc.SelectSingleNode("XForm/FormData/Market_ActivityScheme/ApplyMonth");
                    if (node1 != null)
                    {
                        activitySchemeVPNFee.ApplyMonth = node1.InnerText;
                    }
                    else
                    {
                        activitySchemeVPNFee.ApplyMonth = "";
                    }

                    var node2 = doc.SelectSingleNode("XForm/FormData/Market_ActivityScheme/ApplyData");
                    if (node2 != null)
                    {
                        activitySchemeVPNFee.ApplyData = node2.InnerText;
                    }
                    else
                    {
                        activitySchemeVPNFee.ApplyData = "";
                    }

                    var node3 = doc.SelectSingleNode("XForm/FormData/Market_ActivityScheme/BudgetPlanID ");
                    if (node3 != null)
                    {
                        // CNullToInt converts the node text; a missing node gives BudgetPlanID 0.
                        activitySchemeVPNFee.BudgetPlanID = PublicFuction.CNullToInt(node3.InnerText);
                    }
                    else
                    {
                        activitySchemeVPNFee.BudgetPlanID = 0;
                    }
                }


                // A negative code aborts the approval through the exception; the false value is
                // never seen by the caller.
                ReturnCode returnCode = this.ApplyMoneyValidate(activitySchemeVPNFee);
                if (returnCode.Code < 0)
                {
                    retVal = false;
                    throw new COSystemLib.BPMWorkFlow.NSBPMException(returnCode.Summary);
                }
            }
            return retVal;
        }


        //操作业务逻辑
        public string ActivitySchemeComplete()
        {
            //更新申请科目
            ActivitySchemeDTO activitySchemeVPNFee = this.FindByTaskID();
            // A null record gives one error and a zero BudgetPlanID gives another. Empty ApplyData
            // returns success without any DAO call.
            if (null != activitySchemeVPNFee)
            {
                if (activitySchemeVPNFee.BudgetPlanID != 0)
                {
                    if (!string.IsNullOrEmpty(activitySchemeVPNFee.ApplyData))
                    {
                        List<Hashtable> recordList = activitySchemeVPNFee.ApplyDataRecordList;

                        ReturnCode returnCode = dao.ActivitySchemeComplete(recordList, activitySchemeVPNFee.BudgetPlanID);

                        // Code 100 is the DAO's success value; anything else returns its message.
                        if (returnCode.Code != 100)
                        {
                            return returnCode.Message;
                        }                      
                    }
                }
                else
                {
                    return "查找预算计划失败!";
                }
            }
            else
            {
                return "数据出错!";
            }
            return "";
        }

        /// <summary>
        /// Same guards as completion, except that a missing record returns "" here, so start
        /// quietly does nothing when no business data exists.
        /// </summary>
        private string ActivitySchemeStart()
        {
            ActivitySchemeDTO activitySchemeVPNFee = this.FindByTaskID();
            if (null != activitySchemeVPNFee)
            {
                if (activitySchemeVPNFee.BudgetPlanID != 0)
                {
                    if (!string.IsNullOrEmpty(activitySchemeVPNFee.ApplyData))
                    {
                        List<Hashtable> recordList = activitySchemeVPNFee.ApplyDataRecordList;

                        ReturnCode returnCode = dao.ActivitySchemeStart(recordList, activitySchemeVPNFee, activitySchemeVPNFee.BudgetPlanID);

                        if (returnCode.Code != 100)
                        {
                            return returnCode.Message;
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
        /// Loads the record and unfreezes all of its apply records against its plan. Unlike start
        /// and completion, a zero plan id is not checked here.
        /// </summary>
        private string ActivitySchemeCancel()
        {
            ActivitySchemeDTO activitySchemeVPNFee = this.FindByTaskID();

            if (null != activitySchemeVPNFee)
            {
                int planId = activitySchemeVPNFee.BudgetPlanID;

                return ActivitySchemeCancel(activitySchemeVPNFee.ApplyDataRecordList, planId);
            }
            else
            {
                return "数据有误!";
            }
        }

        //操作业务逻辑:解冻
        private string ActivitySchemeCancel(List<Hashtable> recordList, int planID)
        {
            // The unfreeze is keyed by TaskID as well as plan and records, and the DAO's non-100
            // message is passed back to the workflow as the error.
            ReturnCode returnCode = dao.UnFreezeActivitySchemeData(recordList, planID, this.TaskID);

            if (returnCode.Code != 100)
            {
                return returnCode.Message;
            }

            return "";
        }

        //业务逻辑操作
        public ActivitySchemeDTO FindByTaskID()
        {
            // Only the first row is mapped into the DTO. No rows, or a null table, gives null,
            // which each caller treats as an error or as nothing to do.
            DataTable dt = dao.findByTaskID(this.TaskID);
            ActivitySchemeDTO dataTransferObject = null;
            if (dt != null && dt.Rows.Count > 0)
            {
                dataTransferObject = new ActivitySchemeDTO();
                dataTransferObject.FillPropertyValueAuto<ActivitySchemeDTO>(dt.Rows[0], dataTransferObject);

            }
            return dataTransferObject;
        }

        /// <summary>
        /// 申请金额计算并验证
        /// </summary>
        /// <returns></returns>
        public ReturnCode ApplyMoneyValidate(ActivitySchemeDTO obj)
        {
            // Code 100 means valid; every failure sets Code -1 with a Summary, which the Before*
            // hooks raise as an exception.
            ReturnCode returnCode = new ReturnCode();
            returnCode.Code = 100;
            if (obj == null)
            {
                returnCode.Code = -1;
                returnCode.Summary = "数据有误";
                return returnCode;
            }

            if (!string.IsNullOrEmpty(obj.ApplyData))
            {
                //1-12
                int applyMonth = obj.ApplyMonthValue;
                BudgetDetail budgetDetail = new BudgetDetail();
                List<BudgetDetailDTO> list = budgetDetail.FindByBudgetPlanID(obj.BudgetPlanID.ToString());
                decimal sum = 0;
                // Every detail subject must appear in the plan's budget details; the first subject
                // that is missing stops the check. The money of the found subjects is summed along
                // the way.
                for (int i = 0; i < obj.ActivitySchemeDetailList.Count; i++)
                {
                    string subjectCode = obj.ActivitySchemeDetailList[i].SubjectCode;
                    decimal money = obj.ActivitySchemeDetailList[i].ApplyMoney;
                    BudgetDetailDTO dr = list.Find(b => b.SubjectCode == subjectCode);

                    //科目是否在预算计划中
                    if (dr == null)
                    {
                        returnCode.Code = -1;
                        returnCode.Summary = "预算计划中找不到申请科目:" + subjectCode;
                        return returnCode;
                    }



                    //计算申请的总金额
                    sum += money;
                }

                // The total is checked against one figure from GetCanApplyMoney(12, ...) for the
                // plan row whose SubjectCode is "60", not against each subject. For example,
                // details of 300 and 200 give a sum of 500; a balance of 450 fails with both
                // numbers in the Summary, and a balance of 500 passes.
                BudgetDetailDTO dtrow = list.Find(b => b.SubjectCode == "60");
                decimal corpBalance = BudgetDetail.GetCanApplyMoney(12, dtrow, true);
                if (corpBalance < sum)
                {
                    returnCode.Code = -1;
                    returnCode.Summary = "本次上报金额之和大于所有科目年度预算结余,本次上报金额之和:" + sum + ",所有科目年度预算结余:" + corpBalance;

                }
            }
            else
            {
                // A request with no ApplyData is never valid, so the Before* hooks block it.
                returnCode.Code = -1;
                returnCode.Summary = "申请数据为空";
            }
            return returnCode;
        }

        public DataTable ActivitySchemeSearch(int PageSize, int CurrentPage, string Condition, out int totalCount)
        {
            // Paged search; the DAO fills totalCount for the pager.
            DataTable dt = dao.ActivitySchemeSearch(PageSize, CurrentPage, Condition, out totalCount);

            return dt;
        }

        public DataTable ActivitySchemeSearch(string Condition)
        {
            DataTable dt = dao.ActivitySchemeSearch(Condition);

            return dt;
        }

        public DataTable ActivitySchemeDetail(int ActivitySchemeID)
        {
            DataTable dt = dao.ActivitySchemeDetail(ActivitySchemeID);

            return dt;
        }

        public ReturnCode EditIsExpire(string ID)
        {
            // Passes the DAO's ReturnCode back unchanged, so callers check its Code themselves.
            ReturnCode returnCode = dao.EditIsExpire(ID);

            return returnCode;
        }
        
        #endregion
    }
}
