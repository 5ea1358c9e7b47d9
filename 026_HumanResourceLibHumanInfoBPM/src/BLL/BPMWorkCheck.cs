/*
 * Takes leave and attendance requests, punch-in corrections and shift changes that arrive from an
 * external workflow, checks them, stores them in staging tables and moves them through apply,
 * approve, reject, delete and terminate steps chosen by ActionCode. Each public Sync method
 * follows the same path: a Verify method turns away bad or out-of-state requests, an IsVerify of 1
 * stops after checking, a Control method writes the request to its staging table, and a switch
 * then runs the matching stored procedure, updates the stored task status and creates or updates
 * the workflow business record keyed by TaskCode. Every outcome goes through Addlog, which writes
 * a log row and builds the ResponseData. The last Addlog call on a path therefore decides what the
 * caller receives: "1000" for success or "-1000" for failure. The Entity2Json helpers render each
 * request, with its detail array, as text for those log summaries.
 */
namespace HumanResourceLib.HumanInfo.BPM.BLL
{
    using COSystemLib.Ado.LogTable;
    using COSystemLib.Base;
    using COSystemLib.Tools.Json;
    using HumanResourceLib.HumanInfo.BPM.DAL;
    using HumanResourceLib.HumanInfo.BPM.Entity;
    using System;
    using System.Data;
    using System.Text;
    using COSystemLib.Tools.ESBEntity;
    using static COSystemLib.Ado.SystemCompany;
    /// <summary>
    /// Holds no fields: every method creates its own data-access objects per call, so nothing
    /// carries over between requests except what is written to the database.
    /// </summary>
    public class BPMWorkCheck
    {
        /// <summary>
        /// Writes one log row through SystemEHRLog.addByBPM with the fixed string "10400511", the
        /// summary, the business ID and its type name, and the TaskCode. It then returns a new
        /// ResponseData that carries only the given code and NWErrMsg. The log write comes first,
        /// so an exception from it reaches the caller and no response is built. Callers assign the
        /// result over their current response, so a later Addlog replaces the code and message of
        /// an earlier one.
        /// </summary>
        public ResponseData Addlog(string code, string Summary, string NWErrMsg, string BusinessID, string TypeName, string TaskCode)
        {
            ResponseData res = new ResponseData();
            new SystemEHRLog().addByBPM(Summary, "10400511", BusinessID, TypeName, TaskCode);
            res.NWRespCode = code;
            res.NWErrMsg = NWErrMsg;
            return res;
        }

        /// <summary>
        /// Handles one leave/attendance request. ActionCode selects the step: 0 and 1 store the
        /// request, and 1 also creates the workflow record when none exists. 2 approves through
        /// HR_BPM_InterfaceWorkCheck. 3 records a rejection. 4 deletes by calling the same
        /// procedure with its Reject flag. 5 terminates by storing status 0. Any other value that
        /// passes verification matches no case.
        /// </summary>
        public ResponseData SyncWorkCheck(WorkCheckE WorkCheckE, long OpUserID)
        {
            ResponseData res = new ResponseData();
            // On failure, verification leaves a logged -1000 response in res. On success res is
            // still the fresh object created above.
            bool verify = VerifyWorkCheckData(WorkCheckE, ref res);
            if (!verify) return res;
            // With IsVerify of 1 the call is a dry run: all checks have run, including the detail
            // check procedure and the check-table rows it needs, but the request is not stored and
            // this success response is not logged.
            if (WorkCheckE.IsVerify == 1)
            {
                res.NWRespCode = "1000";
                res.NWErrMsg = "校验成功！";
                return res;
            }
            string successJson;
            switch (WorkCheckE.ActionCode)
            {
                // Cases 0 and 1 share one path. ControlWorkCheckData stores the request first, and
                // if it fails, its -1000 response is returned unchanged through the else branch
                // below.
                case 0:
                case 1:
                    if (ControlWorkCheckData(OpUserID, WorkCheckE, ref res))
                    {
                        // An empty result means no workflow business record exists yet for this
                        // TaskCode. Only ActionCode 1 creates one. ActionCode 0 only logs a start
                        // message, and an existing record only logs a modify message and is not
                        // changed here.
                        DataTable dt = new WFBusinessUserBPM().GetInfoByThirdTaskCode(WorkCheckE.TaskCode);
                        if (dt.Rows.Count == 0)
                        {
                            if (WorkCheckE.ActionCode == 1)
                            {
                                string summary = WorkCheckE.UserName + "考勤流程";
                                // Arguments are positional. Compared with the approval path below,
                                // the fifth argument here is 0 instead of 1. The applicant's
                                // UserID fills both user arguments, and InstanceID is passed last.
                                new WFBusinessUserBPM().Add("1010", summary, 0, 0, 0, WorkCheckE.UserID, WorkCheckE.UserID, 0, WorkCheckE.TaskCode,null,WorkCheckE.InstanceID);
                                successJson = "同步员工考勤信息申请成功！json:" + Entity2JsonForWorkCheckE(WorkCheckE);
                                res = Addlog("1000", successJson, string.Empty, WorkCheckE.UserID.ToString(), "UserID", WorkCheckE.TaskCode);
                            }
                            else
                            {
                                successJson = "同步员工考勤信息申请开始！json:" + Entity2JsonForWorkCheckE(WorkCheckE);
                                res = Addlog("1000", successJson, string.Empty, WorkCheckE.UserID.ToString(), "UserID", WorkCheckE.TaskCode);
                            }
                        }
                        else
                        {
                            // A workflow record already exists, for example from an earlier
                            // ActionCode 1 with the same TaskCode, so only a modify message is
                            // logged.
                            successJson = "同步员工考勤信息申请修改！json:" + Entity2JsonForWorkCheckE(WorkCheckE);
                            res = Addlog("1000", successJson, string.Empty, WorkCheckE.UserID.ToString(), "UserID", WorkCheckE.TaskCode);
                        }

                        // For company 376 only the stored action code is updated. For every other
                        // company, HR_BPM_InterfaceWorkCheck runs for the task first, and the code
                        // is updated only if the procedure returns a positive Code.
                        if (Company.CompanyID == 376)
                        {
                            new BPMWorkCheckInfo().UpdateBPMWorkCheckActionCode(WorkCheckE.TaskCode, WorkCheckE.ActionCode);
                        }
                        else
                        {
                            ParameterList parame1 = new ParameterList();
                            parame1.addParameter("@TaskCode", SqlDbType.VarChar, 50, WorkCheckE.TaskCode);
                            // The operator's ID, not the applicant's, is passed to the procedure
                            // as @UserID.
                            parame1.addParameter("@UserID", SqlDbType.VarChar, 50, OpUserID);
                            ReturnCode rstr1 = COSystemLib.DataSource.RunProc("HR_BPM_InterfaceWorkCheck", parame1);
                            // A Code above 0 counts as success. Otherwise the procedure's Message
                            // becomes the NWErrMsg of the -1000 response and the method returns.
                            if (rstr1.Code > 0)
                            {
                                // The status is written only after the procedure succeeds, so a
                                // failed call leaves the stored status as it was, while the
                                // staging data from ControlWorkCheckData remains stored.
                                new BPMWorkCheckInfo().UpdateBPMWorkCheckActionCode(WorkCheckE.TaskCode, WorkCheckE.ActionCode);

                                string successJson1 = "同步员工考勤信息开始成功！json:" + Entity2JsonForWorkCheckE(WorkCheckE);
                                res = Addlog("1000", successJson1, string.Empty, WorkCheckE.UserID.ToString(), "UserID", WorkCheckE.TaskCode);
                            }
                            else
                            {
                                string errorJson = "同步员工考勤信息开始失败！json:" + Entity2JsonForWorkCheckE(WorkCheckE);
                                res = Addlog("-1000", errorJson, rstr1.Message, WorkCheckE.UserID.ToString(), "UserID", WorkCheckE.TaskCode);
                                return res;
                            }
                        }
                    }
                    else
                    {
                        return res;
                    }
                    break;
                // Approval stores the request again through ControlWorkCheckData, then runs
                // HR_BPM_InterfaceWorkCheck. The stored status, ResetKQ and the workflow record
                // are touched only after the procedure reports success, and in that order.
                case 2:
                    if (ControlWorkCheckData(OpUserID, WorkCheckE, ref res))
                    {
                        ParameterList parame2 = new ParameterList();
                        parame2.addParameter("@TaskCode", SqlDbType.VarChar, 50, WorkCheckE.TaskCode);
                        parame2.addParameter("@UserID", SqlDbType.VarChar, 50, OpUserID);
                        // Only TaskCode and the operator's ID are sent. The procedure has to work
                        // from what is stored under that TaskCode.
                        ReturnCode rstr2 = COSystemLib.DataSource.RunProc("HR_BPM_InterfaceWorkCheck", parame2);
                        // On failure the early return below skips ResetKQ and the workflow record,
                        // so no approval trace is left beyond the staging data and the log row.
                        if (rstr2.Code > 0)
                        {
                            // Stores status 2 for the task. A later request for the same TaskCode
                            // is then refused by verification unless it is a delete.
                            new BPMWorkCheckInfo().UpdateBPMWorkCheckActionCode(WorkCheckE.TaskCode, WorkCheckE.ActionCode);

                            string successJson2 = "同步员工考勤信息审核成功！json:" + Entity2JsonForWorkCheckE(WorkCheckE);
                            res = Addlog("1000", successJson2, string.Empty, WorkCheckE.UserID.ToString(), "UserID", WorkCheckE.TaskCode);
                        }
                        else
                        {
                            string errorJson2 = "同步员工考勤信息失败！json:" + Entity2JsonForWorkCheckE(WorkCheckE);
                            res = Addlog("-1000", errorJson2, rstr2.Message, WorkCheckE.UserID.ToString(), "UserID", WorkCheckE.TaskCode);
                            return res;
                        }

                        // ResetKQ runs once per approved task, after the status update and before
                        // the workflow record is written.
                        new BPMWorkCheckInfo().ResetKQ(WorkCheckE.TaskCode);

                        DataTable dt = new WFBusinessUserBPM().GetInfoByThirdTaskCode(WorkCheckE.TaskCode);
                        // With no workflow record, for example a task first seen at approval
                        // without an earlier ActionCode 1, one is created with BPMType prefixed to
                        // its summary. Otherwise the existing record gets Update(1, TaskCode), the
                        // same call that reject, delete and terminate use.
                        if (dt.Rows.Count == 0)
                        {
                            string summary = WorkCheckE.BPMType + ":" + WorkCheckE.UserName + "考勤流程";
                            new WFBusinessUserBPM().Add("1010", summary, 0, 0, 1, WorkCheckE.UserID, WorkCheckE.UserID,0, WorkCheckE.TaskCode,null,WorkCheckE.InstanceID);
                        }
                        else
                        {
                            new WFBusinessUserBPM().Update(1, WorkCheckE.TaskCode);
                        }
                    }
                    else
                    {
                        return res;
                    }
                    break;
                // Rejection skips ControlWorkCheckData and the procedure. Verification has already
                // required a stored task with status 1 or higher, because ActionCode 3 is refused
                // when actionType is below 1.
                case 3:
                    new BPMWorkCheckInfo().UpdateBPMWorkCheckActionCode(WorkCheckE.TaskCode, WorkCheckE.ActionCode);
                    new WFBusinessUserBPM().Update(1, WorkCheckE.TaskCode);
                    successJson = "同步员工考勤信息拒绝成功！json:" + Entity2JsonForWorkCheckE(WorkCheckE);
                    res = Addlog("1000", successJson, string.Empty, WorkCheckE.UserID.ToString(), "UserID", WorkCheckE.TaskCode);
                    break;
                // Deletion calls the same procedure with @Reject set to 1. The stored status and
                // the workflow record change only on success. ResetKQ below runs whether or not
                // the procedure succeeded, because a failure still reaches the break and does not
                // return early.
                case 4:
                    ParameterList parame = new ParameterList();
                    parame.addParameter("@TaskCode", SqlDbType.VarChar, 50, WorkCheckE.TaskCode);
                    parame.addParameter("@Reject", SqlDbType.Bit, 50, 1);
                    parame.addParameter("@UserID", SqlDbType.VarChar, 50, OpUserID);
                    ReturnCode rstr = COSystemLib.DataSource.RunProc("HR_BPM_InterfaceWorkCheck", parame);
                    if (rstr.Code > 0)
                    {
                        new BPMWorkCheckInfo().UpdateBPMWorkCheckActionCode(WorkCheckE.TaskCode, WorkCheckE.ActionCode);

                        new WFBusinessUserBPM().Update(1, WorkCheckE.TaskCode);

                        string successJson3 = "同步员工考勤信息删除成功！json:" + Entity2JsonForWorkCheckE(WorkCheckE);
                        res = Addlog("1000", successJson3, string.Empty, WorkCheckE.UserID.ToString(), "UserID", WorkCheckE.TaskCode);
                    }
                    else
                    {
                        string errorJson3 = "同步员工考勤信息删除失败！json:" + Entity2JsonForWorkCheckE(WorkCheckE);
                        res = Addlog("-1000", errorJson3, rstr.Message, WorkCheckE.UserID.ToString(), "UserID", WorkCheckE.TaskCode);
                    }

                    // Runs after both branches, so the reset also follows a failed delete. The
                    // response still carries -1000 in that case.
                    new BPMWorkCheckInfo().ResetKQ(WorkCheckE.TaskCode);
                    break;
                // Termination sets ActionCode to 0 on the request object itself before storing it,
                // so both the stored status and the logged JSON show 0, not 5. Verification ran
                // with the original 5, which needs a stored task with status 1 or higher and a
                // non-empty Detail.
                case 5:
                     WorkCheckE.ActionCode=0;
                    new BPMWorkCheckInfo().UpdateBPMWorkCheckActionCode(WorkCheckE.TaskCode, WorkCheckE.ActionCode);

                    new WFBusinessUserBPM().Update(1, WorkCheckE.TaskCode);

                    successJson = "同步员工考勤信息终止成功！json:" + Entity2JsonForWorkCheckE(WorkCheckE);
                    res = Addlog("1000", successJson, string.Empty, WorkCheckE.UserID.ToString(), "UserID", WorkCheckE.TaskCode);
                    break;
                   
            }
            // Every case leaves in res the response from its last Addlog. An ActionCode that
            // matches no case returns the ResponseData created at the start, with no code set by
            // this method.
            return res;
        }

        /// <summary>
        /// Doubles each single quote so a value can sit inside a quoted SQL literal: it's becomes
        /// it''s. Null stays null, and string concatenation then turns it into empty text.
        /// </summary>
        private static string SqlEscape(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Runs checks in a fixed order and stops at the first failure, which it logs and stores in
        /// rdata before returning false. The order is: TaskCode present, InstanceID not already
        /// used at this status, Detail rows present and accepted by the check procedure, stored
        /// task still open for this action, then BPMType and remark size for actions 0–2. A return
        /// of true leaves rdata untouched.
        /// </summary>
        private bool VerifyWorkCheckData(WorkCheckE WorkCheckE, ref ResponseData rdata)
        {
            if (string.IsNullOrEmpty(WorkCheckE.TaskCode))
            {
                string errorJson = "同步员工考勤审核信息操作失败，流程Code不能为空！" + Entity2JsonForWorkCheckE(WorkCheckE);
                string errorMsg = "操作失败,流程Code不能为空！";
                rdata = Addlog("-1000", errorJson, errorMsg, WorkCheckE.UserID.ToString(), "UserID", WorkCheckE.TaskCode);
                return false;
            }

            // Runs only when InstanceID is given and ActionCode is above 0. It looks for a task of
            // a type other than clockin that is already at the requested status with the same
            // InstanceID, and refuses the request as a duplicate. ActionCode 0 skips this check.
            if (!string.IsNullOrEmpty(WorkCheckE.InstanceID) && WorkCheckE.ActionCode>0)
            {
                // The condition text is appended to the query built by GetBPMWorkCheck. ActionCode
                // is an integer and is inserted unquoted, while InstanceID is quoted after
                // SqlEscape.
                DataTable dt=new BPMWorkCheckInfo().GetBPMWorkCheck(" And TaskStatus = "+ WorkCheckE.ActionCode+" And Intype !='clockin' And InstanceID='"+ SqlEscape(WorkCheckE.InstanceID) +"'");

                if (dt != null && dt.Rows.Count>0)
                {
                    string errorJson = "同步员工考勤审核信息操作失败，流程InstanceID重复！" + Entity2JsonForWorkCheckE(WorkCheckE);
                    string errorMsg = "操作失败,流程InstanceID重复！";
                    rdata = Addlog("-1000", errorJson, errorMsg, WorkCheckE.UserID.ToString(), "UserID", WorkCheckE.TaskCode);
                    return false;
                }
            }

            // Reject (3) and delete (4) need no detail. Every other action must supply at least
            // one Detail row, and both a null array and an empty one are refused.
            if (WorkCheckE.ActionCode != 3 && WorkCheckE.ActionCode != 4)
            {
                if (WorkCheckE.Detail == null || WorkCheckE.Detail.Length == 0)
                {
                    string errorJson = "同步员工考勤审核信息操作失败，详情Detail不能为空！" + Entity2JsonForWorkCheckE(WorkCheckE);
                    string errorMsg = "操作失败,详情Detail不能为空！";
                    rdata = Addlog("-1000", errorJson, errorMsg, WorkCheckE.UserID.ToString(), "UserID", WorkCheckE.TaskCode);
                    return false;
                }

                #region 插入校验表
                string strSQL = string.Empty;

                // Builds one batch of INSERT statements into the check table, one per detail row,
                // each tagged with this request's TaskCode. String fields are quoted and passed
                // through SqlEscape. Missing fields become empty text, except LeaveTimeUnit, which
                // defaults to '0'. IsBack and IsLongLeave are added in their ToString form. For
                // two detail rows the text holds two statements ending in ';', run by the single
                // Execute below.
                foreach (WorkCheckDetailE entity in WorkCheckE.Detail)
                {
                    strSQL = strSQL + "Insert Into HR_BPM_WorkCheckDetail_CheckTemp (UserID,TaskCode,LeaveType,LeaveTypeID,BeginDate,EndDate,LeaveTime,LeaveTimeUnit,IsBack,IsLongLeave) values('"
                        + SqlEscape(Convert.ToString(entity.UserID)) + "','"
                        + SqlEscape(WorkCheckE.TaskCode) + "','"
                        + (string.IsNullOrEmpty(entity.LeaveType) ? "" : SqlEscape(entity.LeaveType)) + "','"
                        + (string.IsNullOrEmpty(entity.LeaveTypeID) ? "" : SqlEscape(entity.LeaveTypeID)) + "','"
                        + (string.IsNullOrEmpty(entity.BeginDate) ? "" : SqlEscape(entity.BeginDate)) + "','"
                        + (string.IsNullOrEmpty(entity.EndDate) ? "" : SqlEscape(entity.EndDate)) + "','"
                        + (string.IsNullOrEmpty(entity.LeaveTime) ? "" : SqlEscape(entity.LeaveTime)) + "','"
                        + (string.IsNullOrEmpty(entity.LeaveTimeUnit) ? "0" : SqlEscape(entity.LeaveTimeUnit)) + "','"
                        + entity.IsBack + "','"
                        + entity.IsLongLeave + "');";
                }

                // The rows are written before BPMWorkCheckDetailCheck is called with the same
                // TaskCode they were inserted under. This also happens on IsVerify dry runs.
                COSystemLib.DataSource.Execute(strSQL, null);

                DataTable dtResult = BPMWorkCheckDetailCheck(WorkCheckE.TaskCode);

                // Any row returned by the check procedure means rejection, but only the first is
                // reported. Its Summary serves as both log text and error message, and its UserID
                // as the log's business ID.
                if (dtResult != null && dtResult.Rows.Count > 0)
                {
                    string errorJson = dtResult.Rows[0]["Summary"].ToString() + ",json:"+Entity2JsonForWorkCheckE(WorkCheckE);
                    string code = dtResult.Rows[0]["Code"].ToString();
                    string errorMsg = dtResult.Rows[0]["Summary"].ToString();
                    string mod = dtResult.Rows[0]["UserID"].ToString();
                    rdata = Addlog("-1000", errorJson, errorMsg, mod, "UserID", WorkCheckE.TaskCode);
                    return false;
                }

                #endregion
            }

            #region 已存在的流程，不能再自己操作了

            // actionType holds the stored TaskStatus for this TaskCode, or -1 when no task is
            // stored. Only the first matching row is read, and int.Parse throws if the stored
            // value is not integer text.
            int actionType = -1;

            var bpmTable = new BPMWorkCheckInfo().GetBPMWorkCheck(" And TaskCode='" + SqlEscape(WorkCheckE.TaskCode) + "'");

            if (bpmTable != null && bpmTable.Rows.Count > 0)
                actionType = int.Parse(bpmTable.Rows[0]["TaskStatus"].ToString());

            // A stored status of 4 (deleted) blocks every action, including another delete.
            if (actionType == 4)
            {
                string errorJson = "同步员工考勤信息失败" + Entity2JsonForWorkCheckE(WorkCheckE);
                string errorMsg = "流程已经删除，不能再操作！";
                rdata = Addlog("-1000", errorJson, errorMsg, WorkCheckE.UserID.ToString(), "UserID", WorkCheckE.TaskCode);
                return false;
            }

            // A stored status of 3 (rejected) also blocks every action.
            if (actionType == 3)
            {
                string errorJson = "同步员工考勤信息失败" + Entity2JsonForWorkCheckE(WorkCheckE);
                string errorMsg = "流程已经被拒绝，不需要再操作！";
                rdata = Addlog("-1000", errorJson, errorMsg, WorkCheckE.UserID.ToString(), "UserID", WorkCheckE.TaskCode);
                return false;
            }

            // A stored status of 2 (approved) blocks everything except a delete. For example,
            // stored 2 with ActionCode 4 passes this check and the next one, because 2 is not
            // below 1.
            if (actionType == 2 && WorkCheckE.ActionCode != 4)
            {
                string errorJson = "同步员工考勤信息失败" + Entity2JsonForWorkCheckE(WorkCheckE);
                string errorMsg = "流程已经通过，不能再操作！";
                rdata = Addlog("-1000", errorJson, errorMsg, WorkCheckE.UserID.ToString(), "UserID", WorkCheckE.TaskCode);
                return false;
            }

            // Actions above 2 (reject, delete, terminate) need an actionType of at least 1, so
            // both 0 and -1 fail here. A reject for an unknown TaskCode, with actionType -1, is
            // refused. An apply (1) for an unknown task passes.
            if (WorkCheckE.ActionCode > 2 && actionType < 1)
            {
                var errorJson = "同步员工考勤信息失败" + Entity2JsonForWorkCheckE(WorkCheckE);
                string errorMsg = "流程不存在，不能再操作！";
                rdata = Addlog("-1000", errorJson, errorMsg, WorkCheckE.UserID.ToString(), "UserID", WorkCheckE.TaskCode);
                return false;
            }

            #endregion

            #region 特殊校验

            // Actions 0–2 also need BPMType, which the approval path places in the workflow
            // summary. Actions 3 and 4 need no further checks.
            switch (WorkCheckE.ActionCode)
            {
                case 0:
                case 1:
                case 2:
                    if (string.IsNullOrEmpty(WorkCheckE.BPMType))
                    {
                        string errorJson = "同步员工考勤信息失败" + Entity2JsonForWorkCheckE(WorkCheckE);
                        string errorMsg = "考勤审核失败,流程来源不能为空！";
                        rdata = Addlog("-1000", errorJson, errorMsg, WorkCheckE.UserID.ToString(), "UserID", WorkCheckE.TaskCode);
                        return false;
                    }

                    // Detail is not null here, because actions 0–2 passed the Detail check above.
                    // Remark length is measured in Encoding.Default bytes after trimming, so the
                    // 800-byte limit depends on that encoding. An 801-character ASCII remark is
                    // refused and one of 800 characters passes.
                    foreach (WorkCheckDetailE detail in WorkCheckE.Detail)
                    {
                        if (!string.IsNullOrEmpty(detail.Remark))
                        {
                            if (Encoding.Default.GetByteCount(detail.Remark.Trim()) > 800)
                            {
                                string errorJson = "同步员工考勤信息失败，备注内容过长！！" + Entity2JsonForWorkCheckE(WorkCheckE);
                                string errorMsg = "考勤审核失败,备注内容过长,最长备注内容为400！";
                                // Only the first remark over the limit is reported, and the log's
                                // business ID is that detail row's UserID rather than the
                                // request's.
                                rdata = Addlog("-1000", errorJson, errorMsg, detail.UserID.ToString(), "UserID", WorkCheckE.TaskCode);
                                return false;
                            }
                        }
                    }
                    break;
                case 3: break;
                case 4: break;
            }

            #endregion

            return true;
        }

        /// <summary>
        /// Stores the request through AddBPMWorkCheck with the operator's ID. A positive Code logs
        /// success and returns true. A non-positive Code or any exception logs -1000 with the
        /// message prefixed "失败原因:" and returns false. Exceptions are caught here, so callers only
        /// see the boolean and rdata.
        /// </summary>
        private bool ControlWorkCheckData(long OpUserID, WorkCheckE WorkCheckE, ref ResponseData rdata)
        {      
            try
            {
                ReturnCode res = new BPMWorkCheckInfo().AddBPMWorkCheck(OpUserID, WorkCheckE);
                if (res.Code > 0)
                {
                    string successJson = "同步员工考勤信息插入中间表成功！json:" + Entity2JsonForWorkCheckE(WorkCheckE);
                    // On success rdata also gets a 1000 response, but the caller later assigns the
                    // result of another Addlog over it, so this message is seen only in the log.
                    rdata = Addlog("1000", successJson, "同步员工考勤信息,插入中间表成功", WorkCheckE.UserID.ToString(), "UserID", WorkCheckE.TaskCode);
                    return true;
                }
                else
                {
                    string errorJson = "同步员工考勤信息插入中间表失败！json:" + Entity2JsonForWorkCheckE(WorkCheckE);
                    rdata = Addlog("-1000", errorJson, "失败原因:" + res.Message, WorkCheckE.UserID.ToString(), "UserID", WorkCheckE.TaskCode);
                    return false;
                }
            }
            catch (Exception ex)
            {
                // The exception's Message becomes the reason. The stack trace is not kept in the
                // log.
                string errorJson = "同步员工考勤信息插入中间表失败！json:" + Entity2JsonForWorkCheckE(WorkCheckE);
                rdata = Addlog("-1000", errorJson, "失败原因:" + ex.Message, WorkCheckE.UserID.ToString(), "UserID", WorkCheckE.TaskCode);
                return false;
            }

        }

        /// <summary>
        /// Runs HR_BPM_InterFaceWorkCheckDetailCheck for one TaskCode and returns the rows it fills
        /// into a new DataTable. VerifyWorkCheckData treats any row as failure and reads Summary,
        /// Code and UserID from the first one.
        /// </summary>
        public DataTable BPMWorkCheckDetailCheck(string TaskCode)
        {
            ParameterList parame = new ParameterList();
            parame.addParameter("@TaskCode", SqlDbType.VarChar, 50, TaskCode);
            DataTable dt = new DataTable();
            COSystemLib.DataSource.RunProc("HR_BPM_InterFaceWorkCheckDetailCheck", parame, dt);
            return dt;
        }

        /// <summary>
        /// Same flow as SyncWorkCheck for punch-in corrections, but it uses
        /// HR_BPM_InterfacePunchRetroactiveAdjustment as the procedure and ResetBK in place of
        /// ResetKQ. Only ActionCode 0–4 are handled, and there is no terminate case. Actions 0 and
        /// 1 always update the stored status without a company check. Reject runs ResetBK and
        /// delete does not.
        /// </summary>
        public ResponseData SyncClockIn(ClockInE ClockInE, long OpUserID)
        {
            ResponseData res = new ResponseData();
            bool verify = VerifyClockInData(ClockInE, ref res);
            if (!verify) return res;
            // The dry-run response is returned without logging. The request has not been stored at
            // this point.
            if (ClockInE.IsVerify == 1)
            {
                res.NWRespCode = "1000";
                res.NWErrMsg = "校验成功！";
                return res;
            }
            string successJson;
            switch (ClockInE.ActionCode)
            {
                case 0:
                case 1:
                    if (ControlClockInData(OpUserID, ClockInE, ref res))
                    {
                        // With no workflow record, only ActionCode 1 creates one, with a summary
                        // of the applicant's name followed by 考勤审批. Otherwise only a log message
                        // is written.
                        DataTable dt = new WFBusinessUserBPM().GetInfoByThirdTaskCode(ClockInE.TaskCode);
                        if (dt.Rows.Count == 0)
                        {
                            if (ClockInE.ActionCode == 1)
                            {
                                string summary = ClockInE.UserName + "考勤审批";
                                new WFBusinessUserBPM().Add("1010", summary, 0, 0, 0, ClockInE.UserID, ClockInE.UserID, 0, ClockInE.TaskCode,null,ClockInE.InstanceID);
                                successJson = "同步员工考勤信息申请成功！json:" + Entity2JsonForClockInE(ClockInE);
                                res = Addlog("1000", successJson, string.Empty, ClockInE.UserID.ToString(), "UserID", ClockInE.TaskCode);
                            }
                            else
                            {
                                successJson = "同步员工考勤信息申请开始！json:" + Entity2JsonForClockInE(ClockInE);
                                res = Addlog("1000", successJson, string.Empty, ClockInE.UserID.ToString(), "UserID", ClockInE.TaskCode);
                            }
                        }
                        else
                        {
                            successJson = "同步员工考勤信息申请修改！json:" + Entity2JsonForClockInE(ClockInE);
                            res = Addlog("1000", successJson, string.Empty, ClockInE.UserID.ToString(), "UserID", ClockInE.TaskCode);
                        }
                        // Runs after ControlClockInData succeeded, for both 0 and 1, whether or
                        // not a workflow record existed.
                        new BPMWorkCheckInfo().UpdateBPMWorkCheckActionCode(ClockInE.TaskCode, ClockInE.ActionCode);
                    }
                    else
                    {
                        return res;
                    }
                    break;
                case 2:
                    if (ControlClockInData(OpUserID, ClockInE, ref res))
                    {
                        // Approval passes the operator's ID as @UserID, and the procedure gets
                        // only the TaskCode to identify the request.
                        ParameterList parame1 = new ParameterList();
                        parame1.addParameter("@TaskCode", SqlDbType.VarChar, 50, ClockInE.TaskCode);
                        parame1.addParameter("@UserID", SqlDbType.VarChar, 50, OpUserID);
                        ReturnCode rstr1 = COSystemLib.DataSource.RunProc("HR_BPM_InterfacePunchRetroactiveAdjustment", parame1);
                        // On a non-positive Code the early return below skips the status update,
                        // ResetBK and the workflow record.
                        if (rstr1.Code > 0)
                        {
                            new BPMWorkCheckInfo().UpdateBPMWorkCheckActionCode(ClockInE.TaskCode, ClockInE.ActionCode);
                            
                            string successJson1 = "同步员工考勤信息审核成功！json:" + Entity2JsonForClockInE(ClockInE);
                            res = Addlog("1000", successJson1, string.Empty, ClockInE.UserID.ToString(), "UserID", ClockInE.TaskCode);
                        }
                        else
                        {
                            string errorJson = "同步员工考勤信息失败！json:" + Entity2JsonForClockInE(ClockInE);
                            res = Addlog("-1000", errorJson, rstr1.Message, ClockInE.UserID.ToString(), "UserID", ClockInE.TaskCode);
                            return res;
                        }

                        // ResetBK follows a successful procedure and status update. On failure the
                        // method has already returned.
                        new BPMWorkCheckInfo().ResetBK(ClockInE.TaskCode);

                        // Same create-or-update rule as leave approval: a missing record is
                        // created with BPMType before the applicant's name, and an existing one
                        // gets Update(1, TaskCode).
                        DataTable dt = new WFBusinessUserBPM().GetInfoByThirdTaskCode(ClockInE.TaskCode);
                        if (dt.Rows.Count == 0)
                        {
                            string summary = ClockInE.BPMType + ":" + ClockInE.UserName + "考勤审批";
                            new WFBusinessUserBPM().Add("1010", summary, 0, 0, 1, ClockInE.UserID, ClockInE.UserID,0, ClockInE.TaskCode,null,ClockInE.InstanceID);
                        }
                        else
                        {
                            new WFBusinessUserBPM().Update(1, ClockInE.TaskCode);
                        }
                    }
                    else
                    {
                        return res;
                    }
                    break;
                // Rejection updates the status and the workflow record, then runs ResetBK, without
                // calling the procedure. Verification has already required a stored task.
                case 3:
                    new BPMWorkCheckInfo().UpdateBPMWorkCheckActionCode(ClockInE.TaskCode, ClockInE.ActionCode);
                    new WFBusinessUserBPM().Update(1, ClockInE.TaskCode);
                    new BPMWorkCheckInfo().ResetBK(ClockInE.TaskCode);
                    successJson = "同步员工考勤信息拒绝成功！" + Entity2JsonForClockInE(ClockInE);
                    res = Addlog("1000", successJson, string.Empty, ClockInE.UserID.ToString(), "UserID", ClockInE.TaskCode);
                    break;
                // Deletion passes @Reject = 1. On failure nothing is updated, and unlike the leave
                // path no reset call follows in either branch.
                case 4:
                    ParameterList parame = new ParameterList();
                    parame.addParameter("@TaskCode", SqlDbType.VarChar, 50, ClockInE.TaskCode);
                    parame.addParameter("@Reject", SqlDbType.Bit, 50, 1);
                    parame.addParameter("@UserID", SqlDbType.VarChar, 50, OpUserID);
                    ReturnCode rstr = COSystemLib.DataSource.RunProc("HR_BPM_InterfacePunchRetroactiveAdjustment", parame);
                    if (rstr.Code > 0)
                    {
                        new BPMWorkCheckInfo().UpdateBPMWorkCheckActionCode(ClockInE.TaskCode, ClockInE.ActionCode);
                        new WFBusinessUserBPM().Update(1, ClockInE.TaskCode);

                        successJson = "同步员工考勤信息删除成功！json:" + Entity2JsonForClockInE(ClockInE);
                        res = Addlog("1000", successJson, string.Empty, ClockInE.UserID.ToString(), "UserID", ClockInE.TaskCode);
                    }
                    else
                    {
                        successJson = "同步员工考勤信息删除失败！json:" + Entity2JsonForClockInE(ClockInE);
                        res = Addlog("-1000", successJson, rstr.Message, ClockInE.UserID.ToString(), "UserID", ClockInE.TaskCode);
                    }
                    break;
            }
            // An ActionCode of 5 or any other unmatched value returns the initial ResponseData.
            return res;
        }

        /// <summary>
        /// Same check order as VerifyWorkCheckData, with two differences. The duplicate-InstanceID
        /// search looks only at clockin tasks. Detail rows are checked in code, not through a check
        /// table: each needs a non-zero UserID and a FillDate, and all UserIDs must exist.
        /// </summary>
        private bool VerifyClockInData(ClockInE ClockInE, ref ResponseData rdata)
        {
            if (string.IsNullOrEmpty(ClockInE.TaskCode))
            {
                string errorJson = "同步员工考勤审核信息操作失败，流程Code不能为空！json:" + Entity2JsonForClockInE(ClockInE);
                string errorMsg = "操作失败,流程Code不能为空！";
                rdata = Addlog("-1000", errorJson, errorMsg,ClockInE.UserID.ToString(), "UserID", ClockInE.TaskCode);
                return false;
            }

            // The Intype condition here is the opposite of the leave check, so a punch-in and a
            // leave request can share an InstanceID at the same status.
            if (!string.IsNullOrEmpty(ClockInE.InstanceID) && ClockInE.ActionCode > 0)
            {
                DataTable dt = new BPMWorkCheckInfo().GetBPMWorkCheck(" And TaskStatus = " + ClockInE.ActionCode + " And Intype ='clockin' And InstanceID='" + SqlEscape(ClockInE.InstanceID) + "'");

                if (dt != null && dt.Rows.Count > 0)
                {
                    string errorJson = "同步员工考勤审核信息操作失败，流程InstanceID重复！" + Entity2JsonForClockInE(ClockInE);
                    string errorMsg = "操作失败,流程InstanceID重复！";
                    rdata = Addlog("-1000", errorJson, errorMsg,ClockInE.UserID.ToString(), "UserID", ClockInE.TaskCode);
                    return false;
                }
            }


            if (ClockInE.ActionCode != 3 && ClockInE.ActionCode != 4)
            {
                if (ClockInE.Detail == null || ClockInE.Detail.Length == 0)
                {
                    string errorJson = "同步员工考勤审核信息操作失败，详情Detail不能为空！" + Entity2JsonForClockInE(ClockInE);
                    string errorMsg = "操作失败,详情Detail不能为空！";
                    rdata = Addlog("-1000", errorJson, errorMsg,ClockInE.UserID.ToString(), "UserID", ClockInE.TaskCode);
                    return false;
                }

                #region 明细校验
                string userids = string.Empty;
                // Collects each detail's UserID with a trailing comma while checking it. The first
                // failing row ends the loop.
                foreach (ClockInDetailE entity in ClockInE.Detail)
                {
                    userids = userids + entity.UserID + ",";

                    // A UserID that CNullToInt64 turns into 0 is refused and logged with business
                    // ID "0", because no usable user ID exists.
                    if (COSystemLib.Base.PublicFuction.CNullToInt64(entity.UserID) == 0)
                    {
                        string errorJson = "同步员工考勤信息失败，员工ID为空或者0！json:" + Entity2JsonForClockInE(ClockInE);
                        string errorMsg = "考勤审核失败,员工ID为空或者0！";
                        rdata = Addlog("-1000", errorJson, errorMsg, "0", "UserID", ClockInE.TaskCode);
                        return false;
                    }

                    if (string.IsNullOrEmpty(entity.FillDate))
                    {
                        string errorJson = "同步员工考勤信息失败，补卡时间不存在！" + Entity2JsonForClockInE(ClockInE);
                        string errorMsg = "考勤审核失败,补卡时间不存在！";
                        rdata = Addlog("-1000", errorJson, errorMsg,entity.UserID.ToString(), "UserID", ClockInE.TaskCode);
                        return false;
                    }
                }

                // Drops the final comma. Detail has at least one row here, so the string is never
                // empty: IDs 12 and 34 build "12,34," and become "12,34".
                userids = userids.Substring(0, userids.Length - 1);

                // CheckUserIDList checks the whole list in one call. A non-empty result is treated
                // as the unknown users, shown in the message and used as the log's business ID.
                string errorName = new COSystemLib.Ado.SystemUsers().CheckUserIDList(userids);

                if (errorName.Length > 0)
                {
                    string errorJson = "同步员工考勤信息失败，员工不存在！" + Entity2JsonForClockInE(ClockInE);
                    string errorMsg = "考勤审核失败,员工(UserID:" + errorName + ")不存在！";
                    rdata = Addlog("-1000", errorJson, errorMsg, errorName, "UserID", ClockInE.TaskCode);
                    return false;
                }
                #endregion
            }

            #region 已存在的流程，不能再自己操作了

            int actionType = -1;

            // The stored-status lookup by TaskCode has no Intype condition, unlike the duplicate
            // check above. The status rules that follow match the leave check.
            var bpmTable = new BPMWorkCheckInfo().GetBPMWorkCheck(" And TaskCode='" + SqlEscape(ClockInE.TaskCode) + "'");

            if (bpmTable != null && bpmTable.Rows.Count > 0)
                actionType = int.Parse(bpmTable.Rows[0]["TaskStatus"].ToString());

            if (actionType == 4)
            {
                string errorJson = "同步员工考勤信息失败,json:"+Entity2JsonForClockInE(ClockInE);
                string errorMsg = "流程已经删除，不能再操作！";
                rdata = Addlog("-1000", errorJson, errorMsg,ClockInE.UserID.ToString(), "UserID", ClockInE.TaskCode);
                return false;
            }

            if (actionType == 3)
            {
                string errorJson = "同步员工考勤信息失败,json:" + Entity2JsonForClockInE(ClockInE);
                string errorMsg = "流程已经被拒绝，不需要再操作！";
                rdata = Addlog("-1000", errorJson, errorMsg,ClockInE.UserID.ToString(), "UserID", ClockInE.TaskCode);
                return false;
            }

            if (actionType == 2 && ClockInE.ActionCode != 4)
            {
                string errorJson = "同步员工考勤信息失败,json:" + Entity2JsonForClockInE(ClockInE);
                string errorMsg = "流程已经通过，不能再操作！";
                rdata = Addlog("-1000", errorJson, errorMsg,ClockInE.UserID.ToString(), "UserID", ClockInE.TaskCode);
                return false;
            }

            // A reject or delete for a TaskCode with no stored task, or one stored at status 0, is
            // refused here.
            if (ClockInE.ActionCode > 2 && actionType < 1)
            {
                var errorJson = "同步员工考勤信息失败,json:" + Entity2JsonForClockInE(ClockInE);
                string errorMsg = "流程不存在，不能再操作！";
                rdata = Addlog("-1000", errorJson, errorMsg,ClockInE.UserID.ToString(), "UserID", ClockInE.TaskCode);
                return false;
            }

            #endregion

            #region 特殊校验

            switch (ClockInE.ActionCode)
            {
                case 0:
                case 1:
                case 2:
                    if (string.IsNullOrEmpty(ClockInE.BPMType))
                    {
                        string errorJson = "同步员工考勤信息失败,json:"+Entity2JsonForClockInE(ClockInE);
                        string errorMsg = "考勤审核失败,流程来源不能为空！";
                        rdata = Addlog("-1000", errorJson, errorMsg,ClockInE.UserID.ToString(), "UserID", ClockInE.TaskCode);
                        return false;
                    }

                    // Detail is not null here because actions 0–2 passed the Detail check. The
                    // byte limit works as in the leave check.
                    foreach (ClockInDetailE detail in ClockInE.Detail)
                    {
                        if (!string.IsNullOrEmpty(detail.Remark))
                        {
                            if (Encoding.Default.GetByteCount(detail.Remark.Trim()) > 800)
                            {
                                string errorJson = "同步员工考勤信息失败，备注内容过长！！" + Entity2JsonForClockInE(ClockInE);
                                string errorMsg = "考勤审核失败,备注内容过长,最长备注内容为400！";
                                rdata = Addlog("-1000", errorJson, errorMsg, detail.UserID.ToString(), "UserID", ClockInE.TaskCode);
                                return false;
                            }
                        }
                    }
                    break;
                case 3: break;
                case 4: break;
            }

            #endregion

            return true;
        }

        /// <summary>
        /// Stores the request through AddBPMClockIn and reports like ControlWorkCheckData: a
        /// positive Code gives true with a 1000 log, and anything else, including an exception,
        /// gives false with a -1000 response carrying the reason.
        /// </summary>
        private bool ControlClockInData(long OpUserID, ClockInE ClockInE, ref ResponseData rdata)
        {

            try
            {
                ReturnCode res = new BPMWorkCheckInfo().AddBPMClockIn(OpUserID, ClockInE);
                if (res.Code > 0)
                {
                    string successJson = "同步员工考勤信息插入中间表成功！" + Entity2JsonForClockInE(ClockInE);
                    rdata = Addlog("1000", successJson, "同步员工考勤信息,插入中间表成功", ClockInE.UserID.ToString(), "UserID", ClockInE.TaskCode);
                    return true;
                }
                else
                {
                    string errorJson = "同步员工考勤信息插入中间表失败！" + Entity2JsonForClockInE(ClockInE);
                    rdata = Addlog("-1000", errorJson, "失败原因:" + res.Message, ClockInE.UserID.ToString(), "UserID", ClockInE.TaskCode);
                    return false;
                }
            }
            catch (Exception ex)
            {
                string errorJson = "同步员工考勤信息插入中间表失败！" + Entity2JsonForClockInE(ClockInE);
                rdata = Addlog("-1000", errorJson, "失败原因:" + ex.Message, ClockInE.UserID.ToString(), "UserID", ClockInE.TaskCode);
                return false;
            }

        }

        public ResponseData SyncChangeClass(WorkShiftE workShiftE, long OpUserID)
        {
            ResponseData res = new ResponseData();
            bool verify = VerifyChangeClassData(workShiftE, ref res);
            if (!verify) return res;
            // As in the other Sync methods, a dry run returns after verification without storing
            // or logging.
            if(workShiftE.IsVerify==1)
            {
                res.NWRespCode = "1000";
                res.NWErrMsg = "校验成功！";
                return res;
            } 
            string successJson;
            switch (workShiftE.ActionCode)
            {
                case 0:
                case 1:
                    if (ControlChangeClassData(OpUserID, workShiftE, ref res))
                    {
                        DataTable dt = new WFBusinessUserBPM().GetInfoByThirdTaskCode(workShiftE.TaskCode);
                        if (dt.Rows.Count == 0)
                        {
                            if (workShiftE.ActionCode == 1)
                            {
                                // For an OpUserID of 1001 the summary reads UserID(1001)发起的调班审批.
                                string summary = "UserID(" + OpUserID + ")发起的调班审批";
                                new WFBusinessUserBPM().Add("1010", summary, 0, 0, 0, OpUserID, OpUserID, 0, workShiftE.TaskCode,null,workShiftE.InstanceID);
                                successJson = "同步员工调班信息申请成功！json:" + Entity2JsonForChangeClassE(workShiftE);
                                res = Addlog("1000", successJson, string.Empty, OpUserID.ToString(), "UserID", workShiftE.TaskCode);
                            }
                            else
                            {
                                successJson = "同步员工调班信息申请开始！json:" + Entity2JsonForChangeClassE(workShiftE);
                                res = Addlog("1000", successJson, string.Empty, OpUserID.ToString(), "UserID", workShiftE.TaskCode);
                            }
                        }
                        else
                        {
                            successJson = "同步员工调班信息申请修改！json:" + Entity2JsonForChangeClassE(workShiftE);
                            res = Addlog("1000", successJson, string.Empty, OpUserID.ToString(), "UserID", workShiftE.TaskCode);
                        }
                        // Runs after ControlChangeClassData succeeded, for both 0 and 1, whatever
                        // the workflow lookup found.
                        new BPMWorkCheckInfo().UpdateBPMChangeClassActionCode(workShiftE.TaskCode, workShiftE.ActionCode);
                    }
                    else
                    {
                        return res;
                    }
                    break;
                case 2:
                    if (ControlChangeClassData(OpUserID, workShiftE, ref res))
                    {

                        ParameterList parame1 = new ParameterList();
                        parame1.addParameter("@TaskCode", SqlDbType.VarChar, 50, workShiftE.TaskCode);
                        parame1.addParameter("@OpUserID", SqlDbType.VarChar, 50, OpUserID);
                        // A non-positive Code makes the response -1000 with the procedure's
                        // Message and returns before any status or workflow change.
                        ReturnCode rstr1 = COSystemLib.DataSource.RunProc("HR_BPM_InterFaceUserWorkClassAdjust", parame1);
                        if (rstr1.Code > 0)
                        {
                            new BPMWorkCheckInfo().UpdateBPMChangeClassActionCode(workShiftE.TaskCode, workShiftE.ActionCode);

                            string successJson1 = "同步员工调班信息审核成功！json:" + Entity2JsonForChangeClassE(workShiftE);
                            res = Addlog("1000", successJson1, string.Empty, OpUserID.ToString(), "UserID", workShiftE.TaskCode);
                        }
                        else
                        {
                            string errorJson = "同步员工调班信息失败！json:" + Entity2JsonForChangeClassE(workShiftE);
                            res = Addlog("-1000", errorJson, rstr1.Message, OpUserID.ToString(), "UserID", workShiftE.TaskCode);
                            return res;
                        }

                        // Approval calls ResetBK, the same reset that punch-in approval uses,
                        // after the status update.
                        new BPMWorkCheckInfo().ResetBK(workShiftE.TaskCode);

                        // A missing workflow record is created with BPMType before the operator's
                        // summary. An existing one gets Update(1, TaskCode).
                        DataTable dt = new WFBusinessUserBPM().GetInfoByThirdTaskCode(workShiftE.TaskCode);
                        if (dt.Rows.Count == 0)
                        {
                            string summary = workShiftE.BPMType + ":UserID(" + OpUserID + ")发起调班审批";
                            new WFBusinessUserBPM().Add("1010", summary, 0,0, 1, OpUserID, OpUserID, 0, workShiftE.TaskCode,null, workShiftE.InstanceID);
                        }
                        else
                        {
                            new WFBusinessUserBPM().Update(1, workShiftE.TaskCode);
                        }
                    }
                    else
                    {
                        return res;
                    }
                    break;
                // Rejection updates the status and the workflow record without a procedure call or
                // any reset.
                case 3:
                    new BPMWorkCheckInfo().UpdateBPMChangeClassActionCode(workShiftE.TaskCode, workShiftE.ActionCode);
                    new WFBusinessUserBPM().Update(1, workShiftE.TaskCode);

                    successJson = "同步员工调班信息拒绝成功！" + Entity2JsonForChangeClassE(workShiftE);
                    res = Addlog("1000", successJson, string.Empty, OpUserID.ToString(), "UserID", workShiftE.TaskCode);
                    break;
                // Deletion binds @Reject = 1 and @OpUserID. On failure the stored status and the
                // workflow record stay as they were.
                case 4:
                    ParameterList parame = new ParameterList();
                    parame.addParameter("@TaskCode", SqlDbType.VarChar, 50, workShiftE.TaskCode);
                    parame.addParameter("@Reject", SqlDbType.Bit, 50, 1);
                    parame.addParameter("@OpUserID", SqlDbType.VarChar, 50, OpUserID);
                    ReturnCode rstr = COSystemLib.DataSource.RunProc("HR_BPM_InterFaceUserWorkClassAdjust", parame);
                    if (rstr.Code > 0)
                    {
                        new BPMWorkCheckInfo().UpdateBPMChangeClassActionCode(workShiftE.TaskCode, workShiftE.ActionCode);
                        new WFBusinessUserBPM().Update(1, workShiftE.TaskCode);

                        successJson = "同步员工调班信息删除成功！json:" + Entity2JsonForChangeClassE(workShiftE);
                        res = Addlog("1000", successJson, string.Empty, OpUserID.ToString(), "UserID", workShiftE.TaskCode);
                    }
                    else
                    {
                        successJson = "同步员工调班信息删除失败！json:" + Entity2JsonForChangeClassE(workShiftE);
                        res = Addlog("-1000", successJson, rstr.Message, OpUserID.ToString(), "UserID", workShiftE.TaskCode);
                    }
                    break;
            }
            return res;
        }

        /// <summary>
        /// Same check order as the other two Verify methods. Errors found before the detail loop
        /// are logged against CreateUserID. The duplicate-InstanceID and stored-status lookups go
        /// through GetBPMChangeClass and have no Intype condition. Each detail must have a non-zero
        /// UserID, ChangeBeginDate, ChangeEndDate, BeforeClassID and LastClassID, checked in that
        /// order, and all UserIDs must exist.
        /// </summary>
        private bool VerifyChangeClassData(WorkShiftE workShiftE, ref ResponseData rdata)
        {
            if (string.IsNullOrEmpty(workShiftE.TaskCode))
            {
                string errorJson = "同步员工调班审核信息操作失败，流程Code不能为空！json:" + Entity2JsonForChangeClassE(workShiftE);
                string errorMsg = "操作失败,流程Code不能为空！";
                rdata = Addlog("-1000", errorJson, errorMsg,workShiftE.CreateUserID.ToString(), "UserID", workShiftE.TaskCode);
                return false;
            }

            if (!string.IsNullOrEmpty(workShiftE.InstanceID) && workShiftE.ActionCode > 0)
            {
                // Finds a stored shift change at the requested status with the same InstanceID.
                // ActionCode 0 skips this check.
                DataTable dt = new BPMWorkCheckInfo().GetBPMChangeClass(" And TaskStatus = " + workShiftE.ActionCode + " And InstanceID='" + SqlEscape(workShiftE.InstanceID) + "'");

                if (dt != null && dt.Rows.Count > 0)
                {
                    string errorJson = "同步员工调班审核信息操作失败，流程InstanceID重复！" + Entity2JsonForChangeClassE(workShiftE);
                    string errorMsg = "操作失败,流程InstanceID重复！";
                    rdata = Addlog("-1000", errorJson, errorMsg,workShiftE.CreateUserID.ToString(), "UserID", workShiftE.TaskCode);
                    return false;
                }
            }


            if (workShiftE.ActionCode != 3 && workShiftE.ActionCode != 4)
            {
                if (workShiftE.Detail == null || workShiftE.Detail.Length == 0)
                {
                    string errorJson = "同步员工调班审核信息操作失败，详情Detail不能为空！" + Entity2JsonForChangeClassE(workShiftE);
                    string errorMsg = "操作失败,详情Detail不能为空！";
                    rdata = Addlog("-1000", errorJson, errorMsg,workShiftE.CreateUserID.ToString(), "UserID", workShiftE.TaskCode);
                    return false;
                }

                #region 明细校验
                string userids = string.Empty;
                // Builds the comma-joined ID list while checking each row. The first row with a
                // missing field ends the check, with that row's UserID as the business ID.
                foreach (WorkShiftDetailE entity in workShiftE.Detail)
                {
                    userids = userids + entity.UserID + ",";

                    if (COSystemLib.Base.PublicFuction.CNullToInt64(entity.UserID) == 0)
                    {
                        string errorJson = "同步员工调班信息失败，员工ID为空或者0！json:" + Entity2JsonForChangeClassE(workShiftE);
                        string errorMsg = "调班审核失败,员工ID为空或者0！";
                        rdata = Addlog("-1000", errorJson, errorMsg, "0", "UserID", workShiftE.TaskCode);
                        return false;
                    }

                    if (string.IsNullOrEmpty(entity.ChangeBeginDate))
                    {
                        string errorJson = "同步员工调班信息失败，调班开始时间不存在！" + Entity2JsonForChangeClassE(workShiftE);
                        string errorMsg = "调班审核失败,调班开始时间不存在！";
                        rdata = Addlog("-1000", errorJson, errorMsg, entity.UserID.ToString(), "UserID", workShiftE.TaskCode);
                        return false;
                    }

                    if (string.IsNullOrEmpty(entity.ChangeEndDate))
                    {
                        string errorJson = "同步员工调班信息失败，调班截至时间不存在！" + Entity2JsonForChangeClassE(workShiftE);
                        string errorMsg = "调班审核失败,调班截至时间不存在！";
                        rdata = Addlog("-1000", errorJson, errorMsg, entity.UserID.ToString(), "UserID", workShiftE.TaskCode);
                        return false;
                    }

                    if (string.IsNullOrEmpty(entity.BeforeClassID))
                    {
                        string errorJson = "同步员工调班信息失败，现有班次不存在！" + Entity2JsonForChangeClassE(workShiftE);
                        string errorMsg = "调班审核失败,现有班次不存在！";
                        rdata = Addlog("-1000", errorJson, errorMsg, entity.UserID.ToString(), "UserID", workShiftE.TaskCode);
                        return false;
                    }

                    if (string.IsNullOrEmpty(entity.LastClassID))
                    {
                        string errorJson = "同步员工调班信息失败，调整班次不存在！" + Entity2JsonForChangeClassE(workShiftE);
                        string errorMsg = "调班审核失败,调整班次不存在！";
                        rdata = Addlog("-1000", errorJson, errorMsg, entity.UserID.ToString(), "UserID", workShiftE.TaskCode);
                        return false;
                    }
                }

                // Drops the final comma, as in the punch-in check. Detail has at least one row
                // here.
                userids = userids.Substring(0, userids.Length - 1);

                string errorName = new COSystemLib.Ado.SystemUsers().CheckUserIDList(userids);

                if (errorName.Length > 0)
                {
                    string errorJson = "同步员工调班信息失败，员工不存在！" + Entity2JsonForChangeClassE(workShiftE);
                    string errorMsg = "调班审核失败,员工(UserID:" + errorName + ")不存在！";
                    rdata = Addlog("-1000", errorJson, errorMsg, errorName, "UserID", workShiftE.TaskCode);
                    return false;
                }
                #endregion
            }

            #region 已存在的流程，不能再自己操作了

            // actionType is -1 when the task has no stored row. Statuses 4 and 3 block every
            // action, 2 blocks everything but a delete, and actions above 2 need a status of at
            // least 1.
            int actionType = -1;

            var bpmTable = new BPMWorkCheckInfo().GetBPMChangeClass(" And TaskCode='" + SqlEscape(workShiftE.TaskCode) + "'");

            if (bpmTable != null && bpmTable.Rows.Count > 0)
                actionType = int.Parse(bpmTable.Rows[0]["TaskStatus"].ToString());

            if (actionType == 4)
            {
                string errorJson = "同步员工调班信息失败,json:"+Entity2JsonForChangeClassE(workShiftE);
                string errorMsg = "流程已经删除，不能再操作！";
                rdata = Addlog("-1000", errorJson, errorMsg, workShiftE.CreateUserID.ToString(), "UserID", workShiftE.TaskCode);
                return false;
            }

            if (actionType == 3)
            {
                string errorJson = "同步员工调班信息失败,json:" + Entity2JsonForChangeClassE(workShiftE);
                string errorMsg = "流程已经被拒绝，不需要再操作！";
                rdata = Addlog("-1000", errorJson, errorMsg, workShiftE.CreateUserID.ToString(), "UserID", workShiftE.TaskCode);
                return false;
            }

            if (actionType == 2 && workShiftE.ActionCode != 4)
            {
                string errorJson = "同步员工调班信息失败,json:" + Entity2JsonForChangeClassE(workShiftE);
                string errorMsg = "流程已经通过，不能再操作！";
                rdata = Addlog("-1000", errorJson, errorMsg,workShiftE.CreateUserID.ToString(), "UserID", workShiftE.TaskCode);
                return false;
            }

            if (workShiftE.ActionCode > 2 && actionType < 1)
            {
                var errorJson = "同步员工调班信息失败,json:" + Entity2JsonForChangeClassE(workShiftE);
                string errorMsg = "流程不存在，不能再操作！";
                rdata = Addlog("-1000", errorJson, errorMsg, workShiftE.CreateUserID.ToString(), "UserID", workShiftE.TaskCode);
                return false;
            }

            #endregion

            #region 特殊校验

            switch (workShiftE.ActionCode)
            {
                case 0:
                case 1:
                case 2:
                    // BPMType is required for 0–2, and the approval path prefixes it to the
                    // workflow summary.
                    if (string.IsNullOrEmpty(workShiftE.BPMType))
                    {
                        string errorJson = "同步员工调班信息失败,json:" + Entity2JsonForChangeClassE(workShiftE);
                        string errorMsg = "调班审核失败,流程来源不能为空！";
                        rdata = Addlog("-1000", errorJson, errorMsg, workShiftE.CreateUserID.ToString(), "UserID", workShiftE.TaskCode);
                        return false;
                    }

                    // Detail is not null for actions 0–2. Remarks over 800 Encoding.Default bytes
                    // after trimming are refused.
                    foreach (WorkShiftDetailE detail in workShiftE.Detail)
                    {
                        if (!string.IsNullOrEmpty(detail.Remark))
                        {
                            if (Encoding.Default.GetByteCount(detail.Remark.Trim()) > 800)
                            {
                                string errorJson = "同步员工调班信息失败，备注内容过长！！" + Entity2JsonForChangeClassE(workShiftE);
                                string errorMsg = "调班审核失败,备注内容过长,最长备注内容为400！";
                                rdata = Addlog("-1000", errorJson, errorMsg, detail.UserID.ToString(), "UserID", workShiftE.TaskCode);
                                return false;
                            }
                        }
                    }
                    break;
                case 3: break;
                case 4: break;
            }

            #endregion

            return true;
        }

        /// <summary>
        /// Stores the request through AddBPMChangeClass and logs against OpUserID, not an employee
        /// ID. Otherwise it reports like the other Control methods: true with a 1000 log on a
        /// positive Code, false with a -1000 response on failure or exception.
        /// </summary>
        private bool ControlChangeClassData(long OpUserID, WorkShiftE workShiftE, ref ResponseData rdata)
        {

            try
            {
                ReturnCode res = new BPMWorkCheckInfo().AddBPMChangeClass(OpUserID, workShiftE);
                if (res.Code > 0)
                {
                    string successJson = "同步员工调班信息插入中间表成功！" + Entity2JsonForChangeClassE(workShiftE);
                    rdata = Addlog("1000", successJson, "同步员工调班信息,插入中间表成功", OpUserID.ToString(), "UserID", workShiftE.TaskCode);
                    return true;
                }
                else
                {
                    string errorJson = "同步员工调班信息插入中间表失败！" + Entity2JsonForChangeClassE(workShiftE);
                    rdata = Addlog("-1000", errorJson, "失败原因:" + res.Message, OpUserID.ToString(), "UserID", workShiftE.TaskCode);
                    return false;
                }
            }
            catch (Exception ex)
            {
                string errorJson = "同步员工调班信息插入中间表失败！" + Entity2JsonForChangeClassE(workShiftE); ;
                rdata = Addlog("-1000", errorJson, "失败原因:" + ex.Message,OpUserID.ToString(), "UserID", workShiftE.TaskCode);
                return false;
            }

        }

        /// <summary>
        /// Serializes the request with PublicFunction.Entity2Json, then builds the Detail array
        /// text separately. Each detail is serialized, its first and last characters are removed,
        /// and the pieces are joined with commas inside brackets. Every occurrence of the detail
        /// array's full type name in the request JSON is then replaced by that text. Details
        /// serialized as {A} and {B} give [A,B].
        /// </summary>
        private string Entity2JsonForClockInE(ClockInE obj)
        {
            string result = PublicFunction.Entity2Json<ClockInE>(obj);
            string detailJson = "[";
            if (obj.Detail != null)
            {
                foreach (ClockInDetailE detail in obj.Detail)
                {
                    var j = PublicFunction.Entity2Json<ClockInDetailE>(detail);
                    detailJson += j.Substring(1, j.Length - 2);
                    detailJson += ",";
                }
            }
            // Removes the trailing comma only when at least one detail was added. With none, "["
            // has length 1 and stays, so a null or empty Detail gives [].
            detailJson = detailJson.Length > 1 ? detailJson.Substring(0, detailJson.Length - 1) : detailJson;
            detailJson += "]";
            return result.Replace("HumanResourceLib.HumanInfo.BPM.Entity.ClockInDetailE[]", detailJson);
        }

        /// <summary>
        /// Same construction as Entity2JsonForClockInE, for leave requests. It is also used in
        /// failure logs where Detail may be null, and the null case yields [].
        /// </summary>
        private string Entity2JsonForWorkCheckE(WorkCheckE obj)
        {
            string result = PublicFunction.Entity2Json<WorkCheckE>(obj);
            string detailJson = "[";
            if (obj.Detail != null)
            {
                foreach (WorkCheckDetailE detail in obj.Detail)
                {
                    var j = PublicFunction.Entity2Json<WorkCheckDetailE>(detail);
                    detailJson += j.Substring(1, j.Length - 2);
                    detailJson += ",";
                }
            }
            detailJson = detailJson.Length > 1 ? detailJson.Substring(0, detailJson.Length - 1) : detailJson;
            detailJson += "]";
            return result.Replace("HumanResourceLib.HumanInfo.BPM.Entity.WorkCheckDetailE[]", detailJson);
        }

        /// <summary>
        /// Same construction for shift-change requests, replacing the WorkShiftDetailE array type
        /// name.
        /// </summary>
        private string Entity2JsonForChangeClassE(WorkShiftE obj)
        {
            string result = PublicFunction.Entity2Json<WorkShiftE>(obj);
            string detailJson = "[";
            if (obj.Detail != null)
            {
                foreach (WorkShiftDetailE detail in obj.Detail)
                {
                    var j = PublicFunction.Entity2Json<WorkShiftDetailE>(detail);
                    detailJson += j.Substring(1, j.Length - 2);
                    detailJson += ",";
                }
            }
            detailJson = detailJson.Length > 1 ? detailJson.Substring(0, detailJson.Length - 1) : detailJson;
            detailJson += "]";
            return result.Replace("HumanResourceLib.HumanInfo.BPM.Entity.WorkShiftDetailE[]", detailJson);
        }

    }
}
