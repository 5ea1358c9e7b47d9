/*
 * Serves a user's BPM workflow tasks: it lists and counts open human steps, returns handled-task
 * history, approves steps singly or in batches, and reassigns or counts forwarded steps. Callers
 * set Account, PageIndex, StepID or StepIDs before calling the method that reads them. Some
 * methods ignore Account and use the logged-in SystemUsers.Account instead. Approve and
 * PickupShareTask build a BPMConnection from system parameter values, open it inside try and close
 * it in finally. BatchApprove drives Approve once per step ID.
 */
using System;
using System.Data;
using System.El.App;
using System.El.Ser;
using System.Text;
using System.Collections.Generic;
using COSystemLib;
using COSystemLib.Ado;
using COSystemLib.Base;
using COSystemLib.BPMWorkFlow;
using SydeBex.Entity.OA;
using ObteLix.Mobile.Framework;
using PrideNex;
using PrideNex.Client;
using System.Linq;
using ProjectManagerLib;
using ProjectManagerLib.Weixn;
using HumanResourceLib.Check;
using HumanResourceLib.Dao;
using ProjectManagerLib.Qutity;
using SystemCommonLib.Common;
using SystemCommonLib.Reagent;
using AdministrationLib.News;
using HumanResource.BPM;
 
using System.Web;
using MobileLib; 
using AdministrationLib.Online;
using ObteLix.ModelDataAccess.Bpm;
using HumanResourceLib.WorkTime;
using ObteLix.Sales.sale;

using HumanResourceLib.Recruitting;
using AdministrationLib.Welfare;
using COSystemLib.Security;
using COSystemLib.Ado;
using SystemCommonLib.Intf.Repository.CustomerRepository;
using ProjectManagerLib.Intf.Data.ProgectRepository;
using COSystemLib;
using SystemCommonLib.Intf.Repository;
using SystemCommonLib.Intf.Entity;
using SydeBex.BLL.HR;
using SystemCommonLib;
using CommLib;
using BPM;
using BPM.Client;
using Newtonsoft.Json;
using Obtelix.Interface;
using COSystemLib.Entity;
using COSystemLib.BPMWorkFlow.WfEntity;
using PrideNex.eform;

namespace SydeBex.BLL.OA
{
    /// <summary>
    /// 任务
    /// </summary>
    public class Task
    {
        private string _account;
        /// <summary>
        /// 账号
        /// </summary>
        public string Account
        {
            get { return _account; }
            set { _account = value; }
        }

        private int _pageIndex;
        /// <summary>
        /// 页码
        /// </summary>
        public int PageIndex
        {
            get { return _pageIndex; }
            set { _pageIndex = value; }
        }

        private int _stepId;
        /// <summary>
        /// Read only by PickupShareTask.
        /// </summary>
        public int StepID { get => _stepId; set => _stepId = value; }

        private string _stepIds;
        /// <summary>
        /// Comma-separated step IDs, read by BatchApprove and PickupShareStep.
        /// </summary>
        public string StepIDs { get => _stepIds; set => _stepIds = value; }


        /// <summary>
        /// Returns the open human steps assigned to Account, newest StepID first, joined with task,
        /// user and position data for display.
        /// </summary>
        public NSList<TaskE> GetTaskListByAccount()
        {
            StringBuilder sbSql = new StringBuilder();
            sbSql.Append("  SELECT  ps.TaskID,ps.StepID,t.ProcessName,t.UrgentLevel,");
            sbSql.Append("  p.MemberFullName  as OwnerPosition,t.OwnerAccount,u.UserName AS OwnerDisplayName,");
            sbSql.Append("  t.CreateAt,t.Description,ps.NodeName as StepName,ps.ReceiveAt,");
            sbSql.Append("  t.SerialNum ");
            // BPMDBSetting.DBNameSql is prefixed to each BPM table name; WITH(NOLOCK) lets the
            // read see uncommitted rows without waiting on locks.
            sbSql.Append("  FROM " + BPMDBSetting.DBNameSql + "BPMInstProcSteps ps With(NOLOCK) ");
            sbSql.Append("  LEFT JOIN  " + BPMDBSetting.DBNameSql + "BPMInstTasks t With(NOLOCK) ON ps.TaskID = t.TaskID ");
            sbSql.Append("  LEFT JOIN System_Users u With(NOLOCK) ON u.account = t.OwnerAccount ");
            sbSql.Append("     LEFT JOIN " + BPMDBSetting.DBNameSql + "BPMSysMemberIDMap p With(NOLOCK) ON t.OwnerPositionID = p.ID  ");
            // Filtering on t.State removes steps with no matching task row, so the LEFT JOIN to
            // BPMInstTasks behaves like an inner join.
            sbSql.Append("  WHERE t.State='Running' AND ps.FinishAt IS NULL ");
            sbSql.Append("  AND ps.HumanStep=1 AND (");
            // When a step has an agent, only the agent sees it; the owner sees only the steps that
            // have no agent.
            sbSql.Append("  (ps.AgentAccount IS NULL AND ps.OwnerAccount=@Account) ");
            sbSql.Append("  OR (ps.AgentAccount IS NOT NULL AND ps.AgentAccount=@Account)");
            sbSql.Append("  ) ORDER BY ps.StepID DESC");

            ParameterList param = new ParameterList();
            param.addParameter("@Account", SqlDbType.VarChar, 100, this.Account);
            DataTable dt = new DataTable();
            DataSource.Query(sbSql.ToString(), param, dt);
            return new NSList<TaskE>(dt);
        }

        /// <summary>
        /// 获取我的任务数
        /// </summary>
        /// <returns></returns>
        public int GetTaskCountByAccount()
        {
            // Repeats the WHERE clause of GetTaskListByAccount without the display joins; keep the
            // two in step so the count matches the list.
            StringBuilder sbSql = new StringBuilder();
            sbSql.Append("  SELECT  count(1) ");
            sbSql.Append("  FROM " + BPMDBSetting.DBNameSql + "BPMInstProcSteps ps With(NOLOCK) ");
            sbSql.Append("  LEFT JOIN  " + BPMDBSetting.DBNameSql + "BPMInstTasks t With(NOLOCK) ON ps.TaskID = t.TaskID ");
            sbSql.Append("  WHERE t.State='Running' AND ps.FinishAt IS NULL ");
            sbSql.Append("  AND ps.HumanStep=1 AND (");
            sbSql.Append("  (ps.AgentAccount IS NULL AND ps.OwnerAccount=@Account) ");
            sbSql.Append("  OR (ps.AgentAccount IS NOT NULL AND ps.AgentAccount=@Account)");
            sbSql.Append("  ) ");

            ParameterList param = new ParameterList();
            param.addParameter("@Account", SqlDbType.VarChar, 100, this.Account);
            DataTable dt = new DataTable();
            DataSource.Query(sbSql.ToString(), param, dt);

            // count(1) yields one row; the guard returns 0 if the table comes back empty.
            if (dt != null && dt.Rows.Count > 0)
            {
                return PublicFuction.CNullToInt(dt.Rows[0][0]);
            }
            return 0;
        }

        /// <summary>
		/// 获取我已处理的任务列表
		/// </summary>
		/// <returns>任务列表</returns>
        public NSList<NSTaskEntity> GetMyHandleTaskListByAccount()
        {
            SystemUsers sysUsers = new SystemUsers();
            // Account is concatenated into the condition, so single quotes are doubled and a null
            // Account becomes an empty string.
            DataTable userInfo = sysUsers.findCondition(" and a.Account='" + (Account ?? string.Empty).Replace("'", "''") + "'");
            // An unknown account returns an empty list without querying history.
            if (userInfo == null || userInfo.Rows.Count == 0)
            {
                return new NSList<NSTaskEntity>(new DataTable());
            }

            // Passes Account and the looked-up UserID, with page size fixed at 20 and the page
            // taken from PageIndex.
            NSList<NSTaskEntity> data = new NSTask().QueryHistory("", "", "", "", "", "", "", "",
                "", "", "", Account,
                PublicFuction.CNullToInt64(userInfo.Rows[0]["UserID"]), false, 1, PageIndex, 20);
            return data;
        }

        #region 转发集
        /// <summary>
        /// 转发集取回
        /// </summary>
        /// <returns></returns>
        public ReturnCode PickupShareTask()
        {
            ReturnCode ret = new ReturnCode();

            BPMConnection cnn = new BPMConnection();

            SystemParamValue paramValue = new SystemParamValue();

            // Approve builds its connection the same way, from items 5 and 6 of parameter group
            // 100801.
            string dbName = paramValue.getParamValue("100801", "5");
            int verifyType = PublicFuction.CNullToInt(paramValue.getParamValue("100801", "6"));
            // The connection is opened as the logged-in user (SystemUsers.Account), not as the
            // Account property.
            CnnData conData = new CnnData(
                dbName, SystemUsers.Account, "",
                verifyType);

            try
            {

                // Opening inside try means a connection failure is reported as code -101 along
                // with its message.
                cnn.Open(conData);

                BPMProcStep.PickupShareStep(cnn, StepID);

                ret.Code = 100;
            }
            catch (Exception ex)
            {
                ret.Code = -101;
                ret.Summary = "取回失败，原因：" + ex.Message;
            }
            finally
            {
                // Close runs even when Open threw.
                cnn.Close();
            }
            return ret;
        }
        #endregion

        #region 审批、批量审批
        /// <summary>
        /// 批量审批
        /// </summary>
        /// <returns></returns>
        public ReturnCode BatchApprove()
        {
            ReturnCode ret = new ReturnCode();
            // Starts as success, so a StepIDs value made only of commas, such as ",,", returns 100
            // without approving anything.
            ret.Code = 100;
            if (!string.IsNullOrEmpty(StepIDs))
            {
                string[] ret_StepIDs = StepIDs.Split(',');

                foreach (string staff in ret_StepIDs)
                {
                    if (!string.IsNullOrEmpty(staff))
                    {
                        // Each step gets its own Approve call and connection, and ret is
                        // overwritten, so on success the result is the last step's.
                        ret = Approve(PublicFuction.CNullToInt(staff));

                        if (ret.Code < 0)
                        {
                            // Stops at the first negative code; steps already approved stay
                            // approved, and the remaining IDs are skipped.
                            break;
                        }
                    }
                }
            }
            else
            {
                ret.Code = -101;
                ret.Summary = "处理失败，参数有误";
            }
            return ret;
        }

        /// <summary>
        /// 审批
        /// </summary> 
        public ReturnCode Approve(int stepid)
        {
            ReturnCode ret = new ReturnCode();
            BPMConnection cnn = new BPMConnection();

            int taskID = 0;
            SystemParamValue paramValue = new SystemParamValue();

            string dbName = paramValue.getParamValue("100801", "5");
            int verifyType = PublicFuction.CNullToInt(paramValue.getParamValue("100801", "6"));
            CnnData conData = new CnnData(
                dbName, SystemUsers.Account, "",
                verifyType);

            try
            {
                cnn.Open(conData);
                BPMProcStep step = BPMProcStep.Load(cnn, stepid);
                // taskID is captured early so the catch block can log it; it stays 0 if Load
                // throws.
                taskID = step.TaskID;

                // The handler is chosen per task.
                CustomBPMHandler handler = CustomBPMHandlerFactory.Create(step.TaskID);       //获取BPM处理类
                handler.StepID = stepid;
                handler.StepName = step.NodeName;
                // If the pre-approval check returns false, nothing is posted and ret is returned
                // as constructed.
                if (handler.BeforeStepApproved(true, "Process",null))
                {
                    PostResult postRet = BPMProcStep.Approve(cnn, stepid, "同意原文意见");

                    // After posting, the handler gets whether the result type is ToLast; a
                    // non-empty string means its follow-up failed.
                    string errMsg = handler.StepBtachApproved(postRet.PostResultType == PostResultType.ToLast, stepid);      //批量处理后事件

                    if (!string.IsNullOrEmpty(errMsg))
                    {
                        // The approval has already been posted; the task is opened only to put its
                        // process name and serial number into the failure message.
                        BPMTask task = new BPMTask();
                        task.Open(cnn, step.TaskID);

                        string body = "批量同意失败。\n流程名称：{0}，流水号：{1}\n原因：{2}。";
                        body = string.Format(body, task.ProcessName,
                            task.SerialNum, errMsg);
                        ret.Code = -101;
                        ret.Summary = body;
                    }
                    

                    //审批时调用我方接口，传递任务ID和环节ID
                    new Obtelix.Interface.HandleMinoFenOA().Approve(step.TaskID, stepid, postRet.PostResultType == PostResultType.ToLast);

                    if (string.IsNullOrEmpty(errMsg))
                    {
                        ret.Code = 100;
                    }
                }
            }
            catch (NSBPMException ex)
            {
                string body = "提交失败!原因:" + ex.Message;
                BPMUtility.RecordErrorLog(SystemUsers.UserID, taskID, "", body, "表单外调用");

                ret.Code = -102;
                ret.Summary = body;
            }
            finally
            {
                cnn.Close();
            }
            return ret;
        }
        #endregion

        #region 转发集
        private DataTable GetUserInfo(string account)
        {
            // Matches users to departments through DepartmentID and returns the user's ID and the
            // department's ID.
            string cmd = "SELECT u.ID AS UserID,d.ID AS DepartmentID  FROM dbo.System_Users u,dbo.System_Department d WHERE u.DepartmentID = d.DepartmentID and Account=@Account";
            ParameterList param = new ParameterList();
            param.addParameter("@Account", account);
            DataTable dt = new DataTable();
            DataSource.Query(cmd, param, dt);
            return dt;
        }

        /// <summary>
        /// 转发集取回
        /// </summary>
        /// <returns></returns>
        public ResponseData PickupShareStep()
        {
            ResponseData retData = new ResponseData();
            retData.Record = new List<object>();
            retData.NWRespCode = "0000";
            retData.NWErrMsg = "处理成功！";
            try
            {
                // Only entries that parse as integers are kept, re-rendered from the parsed value:
                // "12, x,7" becomes 12 and 7. This means only digits reach the concatenated IN
                // list.
                List<string> stepIdList = new List<string>();
                foreach (string id in (StepIDs ?? string.Empty).Split(','))
                {
                    int stepId;
                    if (int.TryParse(id.Trim(), out stepId))
                    {
                        stepIdList.Add(stepId.ToString());
                    }
                }
                ParameterList param = new ParameterList();
                param.addParameter("@Account", SystemUsers.Account);
                // The UPDATE is wrapped in an explicit transaction.
                string sql = "Begin Transaction \n";
                // Reassigns each listed step to the logged-in user, clears HandlerAccount, and
                // sets OwnerPositionID to the highest-ID member map row whose full name ends with
                // "/" plus that account.
                sql += "update " + BPMDBSetting.DBNameSql +"BPMInstProcSteps set OwnerAccount=@Account,HandlerAccount='',OwnerPositionID=" +
               "(select top 1 ID  from " + BPMDBSetting.DBNameSql + "BPMSysMemberIDMap  where MemberFullName like '%/' + @Account order by ID desc) where StepID in ("+ string.Join(",", stepIdList.ToArray()) +") \n";
                sql += "\n Commit Transaction";
                DataTable data = new DataTable();
                // If no entry parsed, the IN list is empty and the statement fails; the catch then
                // reports it as -999.
                DataSource.Query(sql, param, data);
            }
            catch (Exception ex)
            {

                retData.NWRespCode = "-999";
                retData.NWErrMsg = "处理失败！" + ex.Message;
            }
            return retData;
        }

        /// <summary>
        /// 获取转发集个数
        /// </summary>
        /// <returns></returns>
        public int GetMyShareTaskCount()
        {

          NSTask task = new NSTask();
          // Defaults to the logged-in account; a non-empty Account property overrides it.
          string ACCOUNT = SystemUsers.Account;

          if(!string.IsNullOrEmpty(Account))
          {
              ACCOUNT = Account;
          }

           NSBPMTaskListCollection btlc=  task.QueryMyShareTask(ACCOUNT);
           return btlc.Count;
          
        }
        #endregion





    }
}
