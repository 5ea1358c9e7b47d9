/*
 * Validates personnel appointment (人事任免) workflow tasks and passes their workflow events to the
 * HR_BMP_Business2BPM procedure. Each entry point parses a JSON string and reads taskid from it.
 * BeforePost and Approved run CheckAppoint on the form section in the JSON when it is present,
 * else on the saved form row, and Approved then runs Business2BPM. Rejected, RecedeRestart, Abort
 * and TaskDelete pass an action name to GOBPM. Every check returns a ReturnCode whose Code is 100
 * on pass and negative on failure, and a failure's summary is put into RMsg.
 */
using COSystemLib;
using COSystemLib.Ado;
using COSystemLib.Base;
using COSystemLib.BPMWorkFlow;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Data;
using System.Web;

namespace PrideNex.Process
{
    public class UserAppoint
    {
        /// <summary>
        /// Post执行2相关功能验证
        /// </summary>
        /// <param name="DataJson">BPMInstTasks数据</param>
        /// <param name="RCode">返回码</param>
        /// <param name="RMsg">返回信息</param>
        public void BeforePost(string DataJson, ref string RCode, ref string RMsg)
        {
            //解析数据
            JObject jData = JObject.Parse(DataJson);
            // The taskid token is converted with PublicFuction.CNullToInt. The JSON must also
            // carry a lower-case stepid key: a missing key yields null, and ToString on null
            // throws.
            int TaskID = PublicFuction.CNullToInt(jData["taskid"]);
            string StepID = jData["stepid"].ToString();
            ReturnCode rCode = new ReturnCode();
            //人事任免
            if (jData["BPM_人事任免"] != null)
            {
                rCode = CheckAppoint(jData, TaskID);
            }
            else
            {
                rCode = CheckAppoint(TaskID);
            }
            // Only a negative Code counts as failure; on success RMsg is left as the caller passed
            // it.
            if (rCode.Code < 0)
            {
                RCode = rCode.Code.ToString();
                RMsg = rCode.Summary;
            }
            else
            {
                RCode = "0000";
            }
        }

        /// <summary>
        /// 审批前执行相关方法
        /// </summary>
        /// <param name="DataJson"></param>
        /// <returns></returns>
        public void Approved(string DataJson, ref string RCode, ref string RMsg)
        {
            //解析数据
            JObject jData = JObject.Parse(DataJson);
            int TaskID = PublicFuction.CNullToInt(jData["taskid"]);
            string StepID = jData["stepid"].ToString();
            ReturnCode rCode = new ReturnCode();
            //人事任免
            if (jData["BPM_人事任免"] != null)
            {
                rCode = CheckAppoint(jData, TaskID);
            }
            else
            {
                rCode = CheckAppoint(TaskID);
            }
            if (rCode.Code < 0)
            {
                RCode = rCode.Code.ToString();
                RMsg = rCode.Summary;
            }
            else
            {
                // The business procedure is run only after every check has passed, with business
                // code 1004 and status 1; its failure is answered like a failed check.
                rCode = Business2BPM(TaskID.ToString(), StepID, "1004", "1");
                // Business2BPM does not catch exceptions, so a failure in its log write or
                // procedure call leaves Approved as an exception rather than through RCode.
                if (rCode.Code < 0)
                {
                    RCode = rCode.Code.ToString();
                    RMsg = rCode.Summary;
                }
                else
                {
                    RCode = "0000";
                }
            }
        }

        /// <summary>
        /// 审批退回执行
        /// </summary>
        /// <param name="DataJson">BPMInstTasks数据</param>
        /// <param name="RCode">返回码</param>
        /// <param name="RMsg">返回信息</param>
        public void Rejected(string DataJson, string RCode, ref string RMsg)
        {
            ReturnCode rCode = new ReturnCode();
            JObject jData = JObject.Parse(DataJson);
            int TaskID = PublicFuction.CNullToInt(jData["taskid"]);
            // These action handlers read "StepID" with that capitalisation, unlike BeforePost and
            // Approved. The key must be present, since ToString is called on it.
            string StepID = jData["StepID"].ToString();
            Hashtable ht = new Hashtable();
            // Only @TaskID and @ActionName are set here; GOBPM adds the current user.
            ht.Add("@TaskID", TaskID);
            ht.Add("@ActionName", "Reject");
            // GOBPM catches exceptions and returns Code -999, so a failed call still ends in the
            // negative-code branch.
            rCode = GOBPM(ht);
            if (rCode.Code < 0)
            {
                RCode = rCode.Code.ToString();
                RMsg = rCode.Summary;
            }
            else
            {
                RCode = "0000";
            }
        }

        /// <summary>
        /// 审批退回重提
        /// </summary>
        /// <param name="DataJson"></param>
        public void RecedeRestart(string DataJson, string RCode, ref string RMsg)
        {
            ReturnCode rCode = new ReturnCode();
            JObject jData = JObject.Parse(DataJson);
            int TaskID = PublicFuction.CNullToInt(jData["taskid"]);
            string StepID = jData["StepID"].ToString();
            Hashtable ht = new Hashtable();
            ht.Add("@TaskID", TaskID);
            // Same flow as Rejected, with the action RecedeRestart.
            ht.Add("@ActionName", "RecedeRestart");
            rCode = GOBPM(ht);
            if (rCode.Code < 0)
            {
                RCode = rCode.Code.ToString();
                RMsg = rCode.Summary;
            }
            else
            {
                RCode = "0000";
            }
        }

        /// <summary>
        /// 审批中止
        /// </summary>
        /// <param name="DataJson"></param>
        public void Abort(string DataJson, string RCode, ref string RMsg)
        {
            ReturnCode rCode = new ReturnCode();
            JObject jData = JObject.Parse(DataJson);
            int TaskID = PublicFuction.CNullToInt(jData["taskid"]);
            string StepID = jData["StepID"].ToString();
            Hashtable ht = new Hashtable();
            ht.Add("@TaskID", TaskID);
            // Same flow as Rejected, with the action Abort.
            ht.Add("@ActionName", "Abort");
            rCode = GOBPM(ht);
            if (rCode.Code < 0)
            {
                RCode = rCode.Code.ToString();
                RMsg = rCode.Summary;
            }
            else
            {
                RCode = "0000";
            }
        }

        /// <summary>
        /// 流程删除
        /// </summary>
        /// <param name="DataJson"></param>
        public void TaskDelete(string DataJson, string RCode, ref string RMsg)
        {
            ReturnCode rCode = new ReturnCode();
            JObject jData = JObject.Parse(DataJson);
            int TaskID = PublicFuction.CNullToInt(jData["taskid"]);
            string StepID = jData["StepID"].ToString();
            Hashtable ht = new Hashtable();
            ht.Add("@TaskID", TaskID);
            // Same flow as Rejected, with the action Delete.
            ht.Add("@ActionName", "Delete");
            rCode = GOBPM(ht);
            if (rCode.Code < 0)
            {
                RCode = rCode.Code.ToString();
                RMsg = rCode.Summary;
            }
            else
            {
                RCode = "0000";
            }
        }

        #region 人事任免公共方法
        /// <summary>
        /// 人事任免验证
        /// </summary>
        /// <param name="Data">BMP_人事任免JONS数据</param>
        /// <param name="TaskID">任务ID</param>
        /// <returns></returns>
        public ReturnCode CheckAppoint(JObject Data, int TaskID)
        {
            ReturnCode returnCode = new ReturnCode();
            // Code 100 is the pass value. Each failing check returns at once with -100 or the
            // callee's code, so no later check runs after a failure.
            returnCode.Code = 100;

            // The section is parsed again from its text, so it must be a JSON object. A parse
            // failure is not caught here and leaves the method as an exception.
            JObject jData = JObject.Parse(Data["BPM_人事任免"].ToString());
            string UserID = "";
            string Account = "";
            string ForceDate = "";
            string sqlWhere = "";//查询条件
            DateTime? curdate = null;
            // Absent fields stay empty strings, which the helpers treat as not given.
            if (jData["UserID"] != null)
            {
                UserID = jData["UserID"].ToString();
            }
            if (jData["Account"] != null)
            {
                Account = jData["Account"].ToString();
            }
            if (jData["ForceDate"] != null)
            {
                ForceDate = jData["ForceDate"].ToString();
            }
            //判断员工是否存在
            returnCode = CheckUserIsExists(UserID, Account);
            if (returnCode.Code < 0)
            {
                return returnCode;
            }
            //判断是否有正在走的人事任免审批流程
            returnCode = IsExistsRunningBPM(UserID, Account, TaskID);
            if (returnCode.Code < 0)
            {
                return returnCode;
            }
            //判断员工状态是否为试用或正常状态
            sqlWhere = " AND (A.UserID='" + EscapeSql(UserID) + "' OR A.Account='" + EscapeSql(Account) + "') AND A.IsDifficulty in(1,2) ";
            DataTable USERDT = new DataTable();
            USERDT = new SystemUsers().QuerySmartAdv(sqlWhere);
            if (USERDT.Rows.Count == 0)
            {
                returnCode.Code = -100;
                returnCode.Summary = "员工状态不为试用或正常，不能进行任免！";
                return returnCode;
            }
            //判断变动日期是否大于最后一次操作员工变动时间
            //如果为空取现在时间
            if (ForceDate == "")
            {
                ForceDate = DateTime.Now.ToString("yyyy-MM-dd");
            }
            try
            {
                // The parse only validates the text, under the current culture; CheckUserDate
                // receives the ForceDate string, not the parsed value.
                curdate = DateTime.Parse(ForceDate);
            }
            catch
            {
                returnCode.Code = -100;
                returnCode.Summary = "变动时间格式不正确！";
                return returnCode;
            }
            DataTable UserchangeDt = new DataTable();
            string tmpFlag;
            if (ForceDate != "")
            {
                tmpFlag = CheckUserDate(UserID, Account, ForceDate);
                // CheckUserDate answers "-200" when a change record is dated strictly after
                // ForceDate. A record on the same day as ForceDate does not block the change.
                if (tmpFlag == "-200")
                {
                    returnCode.Code = -100;
                    returnCode.Summary = "变动时间小于最后一次变动时间，不能进行任免！";
                    return returnCode;
                }
            }
            return returnCode;
        }

        /// <summary>
        /// 人事任免验证
        /// </summary>
        /// <param name="TaskID">任务ID</param>
        /// <returns></returns>
        public ReturnCode CheckAppoint(int TaskID)
        {
            ReturnCode returnCode = new ReturnCode();
            returnCode.Code = 100;

            // The join with BPMInstTasks also supplies the serial number that prefixes each
            // failure message in this overload.
            DataTable dtUser = GetBPMTable("BPM_人事任免", TaskID);
            string UserID = "";
            string Account = "";
            string ForceDate = "";
            string sqlWhere = "";//查询条件
            DateTime? curdate = null;
            string SerialNum = "";
            // With no saved form row the task passes with Code 100 and no checks run.
            if (dtUser.Rows.Count == 0)
            {
                return returnCode;
            }
            if (dtUser.Rows.Count > 0)
            {
                // Only the first row is used. DataRow ToString turns a database null into "", so a
                // missing date falls back to today below.
                ForceDate = dtUser.Rows[0]["ForceDate"].ToString();
                UserID = dtUser.Rows[0]["UserID"].ToString();
                Account = dtUser.Rows[0]["Account"].ToString();
                SerialNum = dtUser.Rows[0]["SerialNum"].ToString();
            }
            //判断员工是否存在
            returnCode = CheckUserIsExists(UserID, Account);
            if (returnCode.Code < 0)
            {
                return returnCode;
            }
            //判断是否有正在走的人事任免审批流程
            //验证是否有正在走的审批流程
            returnCode = IsExistsRunningBPM(UserID, Account, TaskID);
            if (returnCode.Code < 0)
            {
                return returnCode;
            }
            //判断员工状态是否为在职状态
            sqlWhere = " AND (A.UserID='" + EscapeSql(UserID) + "' OR A.Account='" + EscapeSql(Account) + "') AND A.IsDifficulty in(1,2) ";
            DataTable USERDT = new DataTable();
            USERDT = new SystemUsers().QuerySmartAdv(sqlWhere);
            if (USERDT.Rows.Count == 0)
            {
                returnCode.Code = -100;
                returnCode.Summary = "流水号：" + SerialNum + ",员工状态不为试用或正常，不能进行任免！";
                return returnCode;
            }
            //判断变动日期是否大于最后一次操作员工变动时间
            //如果为空取现在时间
            if (ForceDate == "")
            {
                ForceDate = DateTime.Now.ToString("yyyy-MM-dd");
            }
            try
            {
                curdate = DateTime.Parse(ForceDate);
            }
            catch
            {
                returnCode.Code = -100;
                returnCode.Summary = "流水号：" + SerialNum + ",变动时间格式不正确！";
                return returnCode;
            }
            DataTable UserchangeDt = new DataTable();
            string tmpFlag;
            if (ForceDate != "")
            {
                tmpFlag = CheckUserDate(UserID, Account, ForceDate);
                if (tmpFlag == "-200")
                {
                    returnCode.Code = -100;
                    returnCode.Summary = "流水号：" + SerialNum + ",变动时间小于最后一次变动时间,不能进行任免！";
                    return returnCode;
                }
            }
            return returnCode;
        }


        /// <summary>
        /// 获取自定义BPM表数据
        /// </summary>
        /// <param name="TableName">表名</param>
        /// <param name="TaskID">任务ID</param>
        /// <returns></returns>
        public DataTable GetBPMTable(string TableName, int TaskID)
        {
            DataTable dt = new DataTable();
            // The database name, table name and task id are formatted straight into the SQL text.
            // Each row joins the form table to its BPMInstTasks record, read with nolock.
            string sql = string.Format(@" 
            SELECT * FROM {0}..{1} A with(nolock) 
            Inner Join {0}..BPMInstTasks B with(nolock) ON A.TaskID=B.TaskID
            Where A.TaskID={2} ", BPMDBSetting.DBName, TableName, TaskID);
            DataSource.Query(sql, null, dt);
            return dt;
        }

        /// <summary>
        /// 检查员工是否存在
        /// </summary>
        /// <param name="UserID">员工ID</param>
        /// <param name="Account">员工帐号</param>
        /// <returns></returns>
        public ReturnCode CheckUserIsExists(string UserID, string Account)
        {
            ReturnCode returnCode = new ReturnCode();
            returnCode.Code = 100;
            string sqlWhere = "";//查询条件
            // Empty strings mark absent values, and this test compares only with "". When both are
            // empty the check fails at once.
            if (UserID == "" && Account == "")
            {
                returnCode.Code = -100;
                returnCode.Summary = "员工不存在，请重新选择！";
                return returnCode;
            }
            DataTable dt;
            // UserID takes priority: when it is given, the account is not looked up at all, even
            // if it names another user.
            if (!string.IsNullOrEmpty(UserID))
            {
                dt = new DataTable();
                sqlWhere = " AND (A.UserID='" + EscapeSql(UserID) + "')";
                dt = new SystemUsers().QuerySmartAdv(sqlWhere);
                if (dt.Rows.Count == 0)
                {
                    returnCode.Code = -100;
                    returnCode.Summary = string.Format("UserID[{0}]员工不存在，请重新选择！", UserID);
                    return returnCode;
                }
            }
            else
            {
                // The account is used only when UserID is empty.
                if (!string.IsNullOrEmpty(Account))
                {
                    dt = new DataTable();
                    sqlWhere = " AND (A.Account='" + EscapeSql(Account) + "')";
                    dt = new SystemUsers().QuerySmartAdv(sqlWhere);
                    if (dt.Rows.Count == 0)
                    {
                        returnCode.Code = -100;
                        returnCode.Summary = string.Format("帐号[{0}]员工不存在，请重新选择！", Account);
                        return returnCode;
                    }
                }
            }

            // Code stays 100 when the chosen lookup finds a row.
            return returnCode;
        }

        /// <summary>
        /// 是否最后一次工作时间
        /// </summary>
        ///<param name="UserId">员工ID</param>
        ///<param name="WorkDate">工作日期</param>
        ///<returns></returns>
        public string CheckUserDate(string UserID, string Account, string WorkDate)
        {
            DataTable dt = new DataTable();
            // Returns "-200" if HR_ChangeDetail_View has any row for the user with a ForceDate
            // after WorkDate, otherwise "100". The UserID filter wins over Account.
            string sql = @"SELECT 1 FROM dbo.HR_ChangeDetail_View A ";
            if (UserID != "")
            {
                sql += " WHERE A.UserID='" + EscapeSql(UserID) + "' AND A.ForceDate>'" + EscapeSql(WorkDate) + "'";
                DataSource.Query(sql, null, dt);
            }
            else if (Account != "")
            {
                // By account, change rows are matched through their System_Users record.
                sql += @" LEFT JOIN dbo.System_Users B WITH(NOLOCK) ON A.UserId=B.UserID 
                WHERE B.Account='" + EscapeSql(Account) + "' AND A.ForceDate>'" + EscapeSql(WorkDate) + "'";
                DataSource.Query(sql, null, dt);
            }
            // With both ids empty no query runs, dt stays empty and the result is "100".
            if (dt.Rows.Count > 0)
            {
                return "-200";
            }
            return "100";
        }


        /// <summary>
        /// 检查是否存在正在走的人事任免审批流程
        /// </summary>
        /// <param name="UserID">员工ID</param>
        /// <param name="Account">员工编号</param>
        /// <param name="TaskID">当前任务ID</param>
        /// <returns></returns>
        public ReturnCode IsExistsRunningBPM(string UserID, string Account, int TaskID)
        {

            ReturnCode returnCode = new ReturnCode();
            returnCode.Code = 100;
            // Looks for any WF_BusinessUserBPM record with Status 0 under one of the listed
            // business codes. It joins the task and the task owner's name for the message.
            string sql = string.Format(@"SELECT C.SerialNum,C.OwnerAccount,U.UserName
                FROM dbo.WF_BusinessUserBPM A WITH(NOLOCK)
                LEFT JOIN dbo.System_Users B WITH(NOLOCK) ON A.UserID=B.UserID
                LEFT JOIN {0}..BPMInstTasks C WITH(NOLOCK) ON A.TaskID=C.TaskID
                LEFT JOIN dbo.System_Users U WITH(NOLOCK) ON C.OwnerAccount=U.Account
                WHERE A.BusinessCode IN('1001','1002','1003','1004','1005','1006') AND A.Status=0 ", BPMDBSetting.DBName);
            // The current task is excluded, so a task never conflicts with itself. The filter uses
            // UserID when given, otherwise the account of the joined user.
            string CondtionSql = " AND A.TaskID<>'" + TaskID + "'";
            if (!string.IsNullOrEmpty(UserID))
            {
                CondtionSql = CondtionSql + " AND A.UserID='" + EscapeSql(UserID) + "'";
            }
            else
            {
                CondtionSql = CondtionSql + " AND B.Account='" + EscapeSql(Account) + "'";
            }
            sql += CondtionSql;
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            if (dt.Rows.Count > 0)
            {
                // Only the first match is reported.
                string SerialNum = dt.Rows[0]["SerialNum"].ToString();
                string UserName = dt.Rows[0]["UserName"].ToString();
                returnCode.Code = -100;
                returnCode.Summary = "该员工有正在走的人事流程，不能发起流程！流水号：" + SerialNum + ",发起人：" + UserName + "。";
                return returnCode;
            }
            return returnCode;
        }

        /// <summary>
        /// 人事任免处理 GOBPM
        /// </summary>
        /// <param name="TaskID">任务ID</param>
        /// <param name="StepID">步骤ID</param>
        /// <param name="BusinessCode">业务类型</param>
        /// <param name="Status">状态</param>
        /// <returns>The procedure's result: its "code|summary" answer, else the result of the run.</returns>
        public ReturnCode Business2BPM(string TaskID, string StepID, string BusinessCode, string Status)
        {
            // An operation log entry describing the call is written first; its ReturnCode is
            // replaced by the procedure result below.
            string OpName = "人事流程业务执行,TaskID：" + TaskID + ",StepID:" + StepID + ",BusinessCode:" + BusinessCode + ",Status:" + Status;
            ReturnCode rCode = new SystemOperationLog().add(OpName, "10400510");
            ParameterList pl = new ParameterList();
            // Task and step ids are sent only when they convert to a positive number; business
            // code, status and operator are always sent.
            if (PublicFuction.CNullToInt(TaskID) > 0)
                pl.addParameter("@TaskID", System.Data.SqlDbType.BigInt, 0, TaskID);
            if (PublicFuction.CNullToInt(StepID) > 0)
                pl.addParameter("@StepID", System.Data.SqlDbType.BigInt, 0, StepID);
            pl.addParameter("@BusinessCode", System.Data.SqlDbType.BigInt, 0, BusinessCode);
            pl.addParameter("@Status", System.Data.SqlDbType.BigInt, 0, Status);
            //操作人账号
            pl.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, SystemUsers.UserID);
            DataTable dtOut = new DataTable();
            rCode = DataSource.RunProc("HR_BMP_Business2BPM", pl, dtOut);
            // A first output cell with "|" after its first character overrides the run result:
            // "-100|text" gives Code -100 and Summary "text". Text after a second "|" is dropped,
            // and a cell that starts with "|" is ignored.
            if (dtOut.Rows.Count > 0 && dtOut.Rows[0][0].ToString().IndexOf("|") > 0)
            {
                rCode.Code = PublicFuction.CNullToInt(dtOut.Rows[0][0].ToString().Split('|')[0]);
                rCode.Summary = dtOut.Rows[0][0].ToString().Split('|')[1];
            }
            return rCode;
        }

        /// <summary>
        /// 执行人事流程业务
        /// </summary>
        /// <param name="ht">参数Htatable(TaskID任务ID</param>
        /// <returns></returns>
        public ReturnCode GOBPM(Hashtable ht)
        {
            // A caller-supplied @UserID is kept; otherwise the current user is added, which also
            // changes the caller's Hashtable.
            if (ht["@UserID"] == null) ht.Add("@UserID", SystemUsers.UserID);

            ParameterList pl = PublicFunction.Hashtable2Pl(ht);
            DataTable dtOut = new DataTable();
            ReturnCode rCode = new ReturnCode();
            // The initial 100 is replaced by RunProc's result when the call returns.
            rCode.Code = 100;
            try
            {
                rCode = DataSource.RunProc("HR_BMP_Business2BPM", pl, dtOut);

                // The output cell is read the same way as in Business2BPM: a code, then a summary
                // after the first "|".
                if (dtOut != null && dtOut.Rows.Count > 0)
                {
                    string OutPut = dtOut.Rows[0][0].ToString();
                    if (OutPut.IndexOf("|") > 0)
                    {
                        rCode.Code = PublicFuction.CNullToInt(OutPut.Split('|')[0]);
                        rCode.Summary = OutPut.Split('|')[1];
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception becomes Code -999 with its text passed through GetReplacedMessage,
                // so callers need only test for a negative code.
                rCode.Summary = new COSystemLib.PublicFrame().GetReplacedMessage(ex.Message);
                rCode.Code = -999;
            }
            return rCode;
        }

        private static string EscapeSql(string value)
        {
            // Doubles each apostrophe so the value stays inside a single-quoted SQL literal; null
            // is returned unchanged.
            return value == null ? null : value.Replace("'", "''");
        }
        #endregion
    }
}
