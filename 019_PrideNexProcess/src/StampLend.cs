/*
 * Connects a seal-lending workflow to the stamp library: on launch it checks the requested seals,
 * registers a lend task and changes their status, and at later steps it hands the seals out and
 * takes them back at steps chosen by seal category. Form data is read straight from the BPM
 * database, whose name is looked up in System_ParamValue, through GetBPMTable. Reject, delete and
 * abort all undo the lend through Stamp_LendTask.Reject. Continue, jump, recede and pick-back are
 * refused by throwing, so a blocked task must be launched again.
 */
using System.Linq;
using System.Data.SqlClient;
using COSystemLib;
using COSystemLib.Ado;
using COSystemLib.Base;
using Obtelix.Interface;
using Obtelix.Model.Interface;
using COSystemLib.BPMWorkFlow;
using System.Xml;
using System.Data;
using System.Collections;
using AdministrationLib.Stamp;

namespace PrideNex.Process
{
    public class StampLend : COSystemLib.BPMWorkFlow.CustomBPMHandler
    {
        #region 构造函数
        public StampLend()
        {
            this.processName = "";
        }

        public StampLend(int taskid)
            : base(taskid)
        {
            base.TaskID = taskid;
            this.processName = "";
        }

        public StampLend(int taskid, string processName)
            : base(taskid, processName)
        {
        }
        #endregion

        public override string DoCustomBusiness(string TaskID, string StepID, string Method, string IsFinished, System.Xml.XmlDocument doc, string isSaved)
        {
            // A non-positive static user ID is read as an expired login, and the step is stopped
            // with an exception before any form data is read.
            if (COSystemLib.Ado.SystemUsers.UserID <= 0)
                throw (new NSBPMException("读取不到当前操作员信息，可能登录时间过长，请刷新后重试！"));

            return Process(TaskID, StepID, doc);
        }

        private string Process(string TaskID, string StepID, XmlDocument doc)
        {
            //流程发起
            if (StepID == "" && TaskID != "-1")
            {
                // Launch branch: an empty StepID with a real task ID. Rows[0] is indexed directly,
                // so the main form row must exist for the task or this throws.
                DataTable dt = GetBPMTable("BPM_印章外借审批流程", int.Parse(TaskID));
                long userid = 0;
                string u = "";
                u = dt.Rows[0]["DraftAccount"].ToString();
                // The lend task is registered under the user ID of the form's DraftAccount rather
                // than the session user.
                userid = new SystemUsers().GetUserIDByAccount(u);

                string serialnum = dt.Rows[0]["SerialNum"].ToString();

                DataTable list = GetBPMTable("BPM_印章外借审批流程_子表", int.Parse(TaskID));
                ArrayList arr = new ArrayList();
                foreach (DataRow dr in list.Rows)
                {
                    arr.Add(dr["印章ID"]);
                }
                // Seal IDs from every sub-table row are joined with commas, e.g. rows 3 and 7 give
                // "3,7"; the same string goes to the check, the lend task and the status update.
                string stampids = string.Join(",", arr.ToArray());
                //先验证可用性，待用A,启用D状态
                ReturnCode rc = new Stamp_LendTask().VerifyApply(stampids);
                // A negative check code returns its summary and stops before Apply and SetStatus
                // run.
                if (rc.Code < 0)
                {
                    return rc.Summary;
                }
                //生成操作流程
                new Stamp_LendTask().Apply(int.Parse(TaskID), serialnum, userid, stampids);
                //状态改待外借
                new StampManage().SetStatus(stampids, 2);
            }
            //流程进行中
            if (StepID != "" && TaskID != "-1")
            {
                // In-progress branch, exclusive with the launch branch because StepID is
                // non-empty; the step name drives every action below.
                string step = base.GetStepName(PublicFuction.CNullToInt(StepID));
                //点击提交后
                if (step == "开始")
                {
                    // At step "开始" the current sub-table seals are checked again with VerifyApply,
                    // and a negative code ends the call with its summary.
                    DataTable ds = GetBPMTable("BPM_印章外借审批流程_子表", int.Parse(TaskID));
                    ArrayList arr = new ArrayList();
                    foreach (DataRow dr in ds.Rows)
                    {
                        arr.Add(dr["印章ID"]);
                    }
                    string stampids = string.Join(",", arr.ToArray());
                    //先验证可用性，待用A,启用D状态
                    ReturnCode rc = new Stamp_LendTask().VerifyApply(stampids);
                    if (rc.Code < 0)
                    {
                        return rc.Summary;
                    }
                }

                DataTable dt = GetBPMTable("BPM_印章外借审批流程", int.Parse(TaskID));

                // The seal category on the main form picks the hand-out and return steps; a
                // category not listed in the switch triggers neither.
                string stampstatus = dt.Rows[0]["印章类别"].ToString();
                //外借类型：按印章类别区分
                switch (stampstatus)
                {
                    case "集团印章":
                    case "分公司印章":
                        //集团办中转点击提交后，外借合同(及其他盖章文件)由集团办领取
                        if (step == "集团办公室落实" && TaskID != "-1")
                        {
                            // A failed Lend returns its summary before any return step is checked.
                            ReturnCode rc = new Stamp_LendTask().Lend(TaskID); //外借手续办理接口服务
                            if (rc.Code < 0)
                            {
                                return rc.Summary;
                            }
                        }
                        //印章管理员收件落实点击提交后，印章已归还至印章管理员
                        if (step == "印章管理员收件落实" && TaskID != "-1")
                        {
                            new Stamp_LendTask().Return(TaskID);
                        }
                        break;

                    // This category and the specialist one return seals at the same step,
                    // 行政人事部专员归档, but hand them out at different manager steps.
                    case "子公司印章":
                        //城市公司总经理点击提交后，外借合同(及其他盖章文件)由行政人事专员领取
                        if (step == "城市公司总经理" && TaskID != "-1")
                        {
                            ReturnCode rc = new Stamp_LendTask().Lend(TaskID); //外借手续办理接口服务
                            if (rc.Code < 0)
                            {
                                return rc.Summary;
                            }
                        }
                        //行政人事部专员归档点击提交后，印章已归还至行政人事部专员
                        if (step == "行政人事部专员归档" && TaskID != "-1")
                        {
                            new Stamp_LendTask().Return(TaskID);
                        }
                        break;

                    case "专业子公司印章":
                        //专业子公司总经理点击提交后,外借合同(及其他盖章文件)由行政人事专员领取
                        if (step == "专业子公司总经理" && TaskID != "-1")
                        {
                            ReturnCode rc = new Stamp_LendTask().Lend(TaskID); //外借手续办理接口服务
                            if (rc.Code < 0)
                            {
                                return rc.Summary;
                            }
                        }
                        //行政人事部专员归档点击提交后，印章已归还至行政人事部专员
                        if (step == "行政人事部专员归档" && TaskID != "-1")
                        {
                            new Stamp_LendTask().Return(TaskID);
                        }
                        break;
                }
            }
            return "";
        }

        /// <summary>
        /// 审批发回时处理
        /// </summary>
        /// <returns></returns>
        public override string Reject(bool fromBPM)
        {
            // TaskDelete and Abort call the same Reject method, so all three end the lend the same
            // way.
            new Stamp_LendTask().Reject(TaskID.ToString());
            return "";
        }
        public override string RecedeRestart(bool fromBPM)
        {
            // Restart after a recede has its own library call rather than Reject.
            new Stamp_LendTask().RecedeRestart(TaskID.ToString());
            return "";
        }
        /// <summary>
        /// 任务删除时处理,流程终止或删除时
        /// </summary>
        /// <returns></returns>
        public override string TaskDelete(bool fromBPM)
        {
            new Stamp_LendTask().Reject(TaskID.ToString());
            return "";
        }

        /// <summary>
        /// 任务删除时处理,流程终止或删除时
        /// </summary>
        /// <returns></returns>
        public override string Abort(bool fromBPM)
        {
            new Stamp_LendTask().Reject(TaskID.ToString());
            return "";
        }

        /// <summary>
        /// 恢复之前处理,流程恢复时
        /// </summary>
        /// <returns></returns>
        public override bool BeforeContinue(bool fromBPM)
        {
            // This and the next three Before hooks throw every time, blocking resume, jump, recede
            // and pick-back for this process.
            throw new NSBPMException("流程设置不允许恢复，请重新发起流程!");
        }

        /// <summary>
        /// 流程步骤调度之前的处理
        /// </summary>
        /// <returns></returns>
        public override bool BeforeJump(bool fromBPM, int[] fromStepIds, string toStepName)
        {
            throw new NSBPMException("流程设置不允许调度，请重新发起流程!");
        }

        /// <summary>
        /// 退回之前处理
        /// </summary>
        /// <param name="fromStepID"></param>
        /// <param name="toStepIDs"></param>
        /// <returns></returns>
        public override bool BeforeRecedeBack(int fromStepID, int[] toStepIDs)
        {
            throw new NSBPMException("流程设置不允许退回，请重新发起流程!");
        }

        /// <summary>
        /// 取回之前处理
        /// </summary>
        /// <returns></returns>
        public override bool BeforePickBackRestart(bool fromBPM)
        {
            throw new NSBPMException("流程设置不允许取回，请重新发起流程!");
        }

        //取业务数据
        private DataTable GetBPMTable(string TableName, int TaskID)
        {
            DataTable dt = new DataTable();
            // Reads the BPM database name from System_ParamValue, then builds dynamic SQL joining
            // the requested form table to BPMInstTasks on TaskID, with the table name and the task
            // ID (as a quoted literal) placed in the text before exec runs it.
            string SQL = " DECLARE @BPMDB VARCHAR(20)   \n"
                       + " DECLARE @SQL  VARCHAR(4000)  \n"
                       + " SELECT @BPMDB = ParamValue FROM System_ParamValue WHERE ParamTypeID = 100801 AND ParamValueID = 2  \n"
                       + " SELECT @SQL=' SELECT * FROM ' "
                       + "    +@BPMDB+'.." + TableName + " A with(nolock) Inner Join '"
                       + "    +@BPMDB+'..BPMInstTasks B with(nolock) ON A.TaskID=B.TaskID "
                       + " Where A.TaskID=''" + TaskID + "''' "
                       + " exec(@SQL) ";
            DataSource.Query(SQL, null, dt);
            return dt;
        }
        //取流程实例
        private DataTable GetBPMInstTasks(int TaskID)
        {
            DataTable dt = new DataTable();
            // Same database lookup as GetBPMTable, but reads only the BPMInstTasks row for the
            // task, with no form table.
            string SQL = " DECLARE @BPMDB  VARCHAR(20)  \n"
                        + " DECLARE @SQL  VARCHAR(4000)  \n"
                       + " SELECT @BPMDB = ParamValue FROM System_ParamValue WHERE ParamTypeID = 100801 AND ParamValueID = 2  \n"
                       + " SELECT @SQL=' SELECT * FROM ' "
                       + "    +@BPMDB+'..BPMInstTasks with(nolock) "
                       + " Where TaskID=''" + TaskID + "''' "
                       + " exec(@SQL) ";
            DataSource.Query(SQL, null, dt);
            return dt;
        }
    }
}
