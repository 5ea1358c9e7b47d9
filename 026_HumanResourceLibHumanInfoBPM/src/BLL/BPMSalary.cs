/*
 * Validates BPM salary payloads and reports each outcome through BPMWorkCheck.Addlog, whose
 * response is returned to the caller. SyncSalaryBaseSet only checks and logs. SyncSalaryAction
 * also runs HR_Interface_SalaryVerifyByGM when ActionCode is 2. Both methods serialize the payload
 * first so the log text carries the whole request, and neither logs when IsVerify is 1 and the
 * checks pass.
 */
namespace HumanResourceLib.HumanInfo.BPM.BLL
{
    using COSystemLib.Base;
    using HumanResourceLib.HumanInfo.BPM.Entity;
    using System.Data;
    using COSystemLib.Tools.ESBEntity;
    using Newtonsoft.Json;

    /// <summary>
    /// 流程（BPM）薪酬单据同步：个人基数设置（结束同意后由调用方写入基数）、薪酬审批（结束同意时发布薪资）。
    /// ActionCode 1 任务同意、2 流程结束同意、3 驳回、5 撤回，每一步都记同步日志。
    /// </summary>
    public class BPMSalary
    {
        /// <summary>
        /// 个人基数设置：校验流程Code、员工和基数明细
        /// </summary>
        public ResponseData SyncSalaryBaseSet(SalaryBaseSetE SalaryBaseSetE, long OpUserID)
        {
            string json = JsonConvert.SerializeObject(SalaryBaseSetE);
            // The checks run in order and the first failure wins: with an empty TaskCode and a
            // UserID of 0, only the TaskCode message is reported. A null or zero-length Detail
            // fails the third check.
            string errorMsg = string.IsNullOrEmpty(SalaryBaseSetE.TaskCode) ? "操作失败,流程Code不能为空！"
                : PublicFuction.CNullToInt64(SalaryBaseSetE.UserID) <= 0 ? "操作失败,员工ID为空或者0！"
                : SalaryBaseSetE.Detail == null || SalaryBaseSetE.Detail.Length == 0 ? "操作失败,基数明细Detail不能为空！" : null;
            if (errorMsg != null)
            {
                return new BPMWorkCheck().Addlog("-1000", "同步员工基数信息失败，" + errorMsg + json, errorMsg, SalaryBaseSetE.UserID, "UserID", SalaryBaseSetE.TaskCode);
            }
            // IsVerify 1 is a dry run: once validation has passed, success is returned without any
            // log entry.
            if (SalaryBaseSetE.IsVerify == 1)
            {
                return new ResponseData { NWRespCode = "1000", NWErrMsg = "校验成功！" };
            }
            return new BPMWorkCheck().Addlog("1000", "同步员工基数信息" + Step(SalaryBaseSetE.ActionCode) + "成功！json:" + json, string.Empty, SalaryBaseSetE.UserID, "UserID", SalaryBaseSetE.TaskCode);
        }

        /// <summary>
        /// 薪酬审批：结束同意时发布薪资批次（CAID）
        /// </summary>
        public ResponseData SyncSalaryAction(SalaryActionE SalaryActionE, long OpUserID)
        {
            string json = JsonConvert.SerializeObject(SalaryActionE);
            string errorMsg = string.IsNullOrEmpty(SalaryActionE.TaskCode) ? "操作失败,流程Code不能为空！"
                : string.IsNullOrEmpty(SalaryActionE.CAID) ? "操作失败,薪资批次CAID不能为空！" : null;
            if (errorMsg != null)
            {
                return new BPMWorkCheck().Addlog("-1000", "同步薪酬审批信息失败，" + errorMsg + json, errorMsg, SalaryActionE.CAID, "CAID", SalaryActionE.TaskCode);
            }
            // Only end approval (2) runs the procedure; codes 1, 3, 5 or any other go straight to
            // the success log.
            if (SalaryActionE.ActionCode == 2)
            {
                ParameterList paralist = new ParameterList();
                paralist.addParameter("@CAID", SalaryActionE.CAID);
                ReturnCode rc = COSystemLib.DataSource.RunProc("HR_Interface_SalaryVerifyByGM", paralist, new DataTable());
                // A negative Code means the procedure failed, so its Message is logged as the
                // error text and the success log is skipped.
                if (rc.Code < 0)
                {
                    return new BPMWorkCheck().Addlog("-1000", "同步薪酬审批信息失败！json:" + json, rc.Message, SalaryActionE.CAID, "CAID", SalaryActionE.TaskCode);
                }
            }
            return new BPMWorkCheck().Addlog("1000", "同步薪酬审批信息" + Step(SalaryActionE.ActionCode) + "成功！json:" + json, string.Empty, SalaryActionE.CAID, "CAID", SalaryActionE.TaskCode);
        }

        private static string Step(int ActionCode)
        {
            // Codes 1, 2 and 3 give 申请, 审核 and 拒绝; every other code, including 5, gives 终止.
            return ActionCode == 1 ? "申请" : ActionCode == 2 ? "审核" : ActionCode == 3 ? "拒绝" : "终止";
        }
    }
}
