/*
 * Applies BPM personnel forms (leaving, contract, transfer) to HR data. Each method first calls
 * VerifyUser, which checks the task code and user and loads the user's row; the leaving and
 * transfer methods copy the current department, post and levels from that row into their change
 * record. An ActionCode other than 2 only logs. With ActionCode 2, the form is written, and
 * date-driven steps run only once the effective date has arrived. Apart from the IsVerify path in
 * SyncUserFire, every return comes from BPMWorkCheck.Addlog, with "-1000" for failure and "1000"
 * for success.
 */
namespace HumanResourceLib.HumanInfo.BPM.BLL
{
    using COSystemLib.Ado;
    using COSystemLib.Base;
    using HumanResourceLib.HumanInfo.BPM.Entity;
    using HumanResourceLib.HumanInfo.BPM.Entity.HR.HumanInfo;
    using System;
    using System.Collections;
    using System.Data;
    using COSystemLib.Tools.ESBEntity;
    using Newtonsoft.Json;

    /// <summary>
    /// 流程（BPM）人事单据同步：离职、劳动合同、调岗。ActionCode 1 任务同意、2 流程结束同意、3 驳回、5 撤回；
    /// 流程结束同意时才把单据写入人事，每一步都记同步日志。
    /// </summary>
    public class BPMUserBusiness
    {
        /// <summary>
        /// 员工离职：结束同意时写入离职记录（TypeID 4），删除离职日起的个人班次和考勤；
        /// 离职日期已到时解除合同，员工转为离职（IsDifficulty 3）。
        /// </summary>
        public ResponseData SyncUserFire(BPMUserResignE UserResignE, long OpUserID)
        {
            ResponseData res = new ResponseData();
            string json = JsonConvert.SerializeObject(UserResignE);
            DataTable dtUser;
            // On failure, VerifyUser has already logged and put the response into res, so it is
            // returned as is.
            if (!VerifyUser(UserResignE.TaskCode, UserResignE.UserID, "离职", json, out dtUser, ref res)) return res;
            // This dry-run check comes after validation, so a bad task code or unknown user still
            // fails and logs.
            if (UserResignE.IsVerify == 1)
            {
                res.NWRespCode = "1000";
                res.NWErrMsg = "校验成功！";
                return res;
            }
            if (UserResignE.ActionCode != 2)
            {
                return Addlog(UserResignE.ActionCode, "离职", json, UserResignE.UserID, UserResignE.TaskCode);
            }

            // Rows[0] exists because VerifyUser returned true only when the query found at least
            // one row.
            DataRow dr = dtUser.Rows[0];
            // The same yyyy-MM-dd string is used for the change record, the schedule and
            // attendance removal, the contract end and the user update.
            string fireDate = UserResignE.FireDate.ToString("yyyy-MM-dd");
            // Change type "4" records the leaving. Department, post, business, salary level,
            // status and levels come from the loaded row, so the record keeps the state at leaving
            // time. The fire date fills two date arguments.
            int id = new ChangeDetail().add("4", UserResignE.UserName + "离职", UserResignE.UserID.ToString(), dr["DepartmentID"].ToString(), dr["Post"].ToString(),
                dr["Business"].ToString(), dr["SalaryLevel"].ToString(), null, null, null, null, UserResignE.Remark, dr["IsDifficulty"].ToString(), "1",
                dr["CertificateName"].ToString(), fireDate, fireDate, null, OpUserID.ToString(), null, null, dr["GradeLevel"].ToString(), null,
                dr["BusinessLevel"].ToString(), null, null);
            // A negative id means the record was not saved. Nothing else has been changed yet, so
            // the method stops here.
            if (id < 0)
            {
                return new BPMWorkCheck().Addlog("-1000", "同步员工离职信息失败！json:" + json, "离职记录保存失败！", UserResignE.UserID.ToString(), "UserID", UserResignE.TaskCode);
            }
            // Schedules are removed from ForceDate (the fire date) on, and attendance from the
            // same date. Neither result is checked, so the flow continues either way.
            Hashtable userWorkHT = new Hashtable();
            userWorkHT.Add("UserID", UserResignE.UserID.ToString());
            userWorkHT.Add("ForceDate", fireDate);
            new HumanResourceLib.WorkClass.UserWorkClass().Del(userWorkHT);
            new HumanResourceLib.Assess.WorkCheck.WorkCheck().DelWorkCheck(fireDate, UserResignE.UserID.ToString());
            // The fire date's midnight is compared with the current time, so a fire date of today
            // counts as arrived. A future date leaves the contract and the user's status
            // unchanged.
            if (UserResignE.FireDate.Date <= DateTime.Now)
            {
                new Contract().Balk(fireDate, UserResignE.UserID.ToString());
                // The keys Children, IsDifficulty "3" and userStatus "2" are passed to
                // SystemUsers.upInfo as they stand.
                Hashtable userHT = new Hashtable();
                userHT.Add("Children", fireDate);
                userHT.Add("IsDifficulty", "3");
                userHT.Add("userStatus", "2");
                int code = new SystemUsers().upInfo(userHT, UserResignE.UserID.ToString());
                // At this point the change record and the removals are already done and are not
                // undone.
                if (code < 0)
                {
                    return new BPMWorkCheck().Addlog("-1000", "同步员工离职信息失败！json:" + json, "员工离职状态保存失败！", UserResignE.UserID.ToString(), "UserID", UserResignE.TaskCode);
                }
            }
            // The code 2 is passed directly because only the end-approval path reaches this line,
            // so the message reads 审核.
            return Addlog(2, "离职", json, UserResignE.UserID, UserResignE.TaskCode);
        }

        /// <summary>
        /// 员工签订劳动合同：结束同意时写入合同。
        /// </summary>
        public ResponseData SyncUserContract(LaborContractE LaborContractE, long OpUserID)
        {
            ResponseData res = new ResponseData();
            string json = JsonConvert.SerializeObject(LaborContractE);
            DataTable dtUser;
            // There is no IsVerify check here, so a verify-only request is handled like any other
            // action code.
            if (!VerifyUser(LaborContractE.TaskCode, LaborContractE.UserID, "合同", json, out dtUser, ref res)) return res;
            // The contract is added only on end approval. Its fields come straight from the form,
            // and the loaded user row is not used.
            if (LaborContractE.ActionCode == 2)
            {
                ReturnCode rc = new Contract().Add(LaborContractE.UserID, LaborContractE.contractCode, LaborContractE.contractType, LaborContractE.SignDate,
                    LaborContractE.BeginDate, LaborContractE.EndDate, LaborContractE.Remark);
                if (rc.Code < 0)
                {
                    return new BPMWorkCheck().Addlog("-1000", "同步员工合同信息失败！json:" + json, rc.Message, LaborContractE.UserID.ToString(), "UserID", LaborContractE.TaskCode);
                }
            }
            // The success log uses the form's own ActionCode, so 1, 3 and 5 log 申请, 拒绝 and 终止.
            return Addlog(LaborContractE.ActionCode, "合同", json, LaborContractE.UserID, LaborContractE.TaskCode);
        }

        /// <summary>
        /// 员工调岗：结束同意时写入变动记录（TypeID 3，新部门、新岗位），调岗日期已到时员工转到新部门、新岗位。
        /// </summary>
        public ResponseData SyncUserSideline(BPMUserSidelineE UserSidelineE, long OpUserID)
        {
            ResponseData res = new ResponseData();
            string json = JsonConvert.SerializeObject(UserSidelineE);
            DataTable dtUser;
            if (!VerifyUser(UserSidelineE.TaskCode, UserSidelineE.UserID, "调岗", json, out dtUser, ref res)) return res;
            // There is no IsVerify check in the transfer flow either. Every code except 2 only
            // logs.
            if (UserSidelineE.ActionCode != 2)
            {
                return Addlog(UserSidelineE.ActionCode, "调岗", json, UserSidelineE.UserID, UserSidelineE.TaskCode);
            }

            DataRow dr = dtUser.Rows[0];
            string changeDate = UserSidelineE.ChangeDate.ToString("yyyy-MM-dd");
            // An empty value, or one equal to the current value, becomes null, meaning no change.
            // Example: current DepartmentID "12": a request of "12" gives null, and "15" gives
            // "15". newPost follows the same rule.
            string newDep = string.IsNullOrEmpty(UserSidelineE.DepartmentID) || UserSidelineE.DepartmentID == dr["DepartmentID"].ToString() ? null : UserSidelineE.DepartmentID;
            string newPost = string.IsNullOrEmpty(UserSidelineE.Post) || UserSidelineE.Post == dr["Post"].ToString() ? null : UserSidelineE.Post;
            // Change type "3" carries the current values from the row and the new department and
            // post, which are null where unchanged.
            int id = new ChangeDetail().add1("3", UserSidelineE.UserName + "调岗", UserSidelineE.UserID.ToString(), dr["DepartmentID"].ToString(), dr["Post"].ToString(),
                dr["Business"].ToString(), dr["SalaryLevel"].ToString(), newDep, newPost, null, null, UserSidelineE.Remark, dr["IsDifficulty"].ToString(), null,
                changeDate, OpUserID.ToString(), dr["GradeLevel"].ToString(), null, dr["BusinessLevel"].ToString(), null);
            if (id < 0)
            {
                return new BPMWorkCheck().Addlog("-1000", "同步员工调岗信息失败！json:" + json, "调岗记录保存失败！", UserSidelineE.UserID.ToString(), "UserID", UserSidelineE.TaskCode);
            }
            // As with leaving, a change date of today or earlier counts as arrived. A later date
            // only writes the record.
            if (UserSidelineE.ChangeDate.Date <= DateTime.Now)
            {
                Hashtable userHT = new Hashtable();
                // Only changed fields are put in the table. When neither changed, upInfo receives
                // an empty Hashtable.
                if (newDep != null) userHT.Add("DepartmentID", newDep);
                if (newPost != null) userHT.Add("Post", newPost);
                int code = new SystemUsers().upInfo(userHT, UserSidelineE.UserID.ToString());
                // A failure here leaves the change record already saved.
                if (code < 0)
                {
                    return new BPMWorkCheck().Addlog("-1000", "同步员工调岗信息失败！json:" + json, "员工部门岗位保存失败！", UserSidelineE.UserID.ToString(), "UserID", UserSidelineE.TaskCode);
                }
            }
            return Addlog(2, "调岗", json, UserSidelineE.UserID, UserSidelineE.TaskCode);
        }

        /// <summary>
        /// 流程Code与员工必填，员工须存在
        /// </summary>
        private bool VerifyUser(string TaskCode, long UserID, string name, string json, out DataTable dtUser, ref ResponseData rdata)
        {
            // dtUser is set first because an out parameter must be assigned on every path,
            // including the early failures.
            dtUser = null;
            string errorMsg = null;
            // Checks run in order: task code, then a positive UserID, then existence. The database
            // is queried only after both inputs pass.
            if (string.IsNullOrEmpty(TaskCode))
            {
                errorMsg = "操作失败,流程Code不能为空！";
            }
            else if (UserID <= 0)
            {
                errorMsg = "操作失败,员工ID为空或者0！";
            }
            else
            {
                ParameterList pl = new ParameterList();
                pl.addParameter("@UserID", SqlDbType.BigInt, 0, UserID);
                // The user id is passed as a BigInt parameter and the condition is appended to the
                // SystemUsers query.
                dtUser = new SystemUsers().Query(" And A.UserID=@UserID", pl);
                if (dtUser == null || dtUser.Rows.Count == 0)
                {
                    errorMsg = "操作失败,员工不存在！";
                }
            }
            if (errorMsg == null) return true;
            // Only the failure path assigns rdata, so on success the caller's response object is
            // left as it was.
            rdata = new BPMWorkCheck().Addlog("-1000", "同步员工" + name + "信息失败，" + errorMsg + json, errorMsg, UserID.ToString(), "UserID", TaskCode);
            return false;
        }

        /// <summary>
        /// 按 ActionCode 记同步成功的日志
        /// </summary>
        private ResponseData Addlog(int ActionCode, string name, string json, long UserID, string TaskCode)
        {
            // This uses the same mapping as BPMSalary.Step: 1, 2 and 3 give 申请, 审核 and 拒绝, and any
            // other code gives 终止.
            string step = ActionCode == 1 ? "申请" : ActionCode == 2 ? "审核" : ActionCode == 3 ? "拒绝" : "终止";
            return new BPMWorkCheck().Addlog("1000", "同步员工" + name + "信息" + step + "成功！json:" + json, string.Empty, UserID.ToString(), "UserID", TaskCode);
        }
    }
}
