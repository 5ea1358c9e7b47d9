/*
 * Validates the rows of the annual personal performance review form and passes workflow events for
 * its task to the HR_BPM_Achievements stored procedure. Validation runs before a step is approved.
 * It reads either the submitted form XML or the saved form tables, and checks the project manager
 * rows or the division general manager rows according to the form's role choice. Each row needs an
 * existing employee and a non-empty year, must have no stored review record or running review task
 * for that employee and year, and must not repeat another row of the same form. Failures are
 * thrown as exceptions carrying a user-facing message.
 */
using COSystemLib;
using COSystemLib.Base;
using COSystemLib.BPMWorkFlow;
using COSystemLib.Ado;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Data;
using System.Web;
using System.Xml;

namespace PrideNex.Process
{
    /// <summary>
    /// The validation helpers report failure only by throwing, so every bool they return is true.
    /// </summary>
    public class UserAchievements : CustomBPMHandler
    {
        public UserAchievements()
            : base()
        {
            this.processName = "绩效考核";
        }

        public UserAchievements(int taskid)
            : base(taskid)
        {
            this.processName = "绩效考核";
        }

        public UserAchievements(int taskid, string processName)
            : base(taskid, processName)
        {
            processName = "绩效考核";
        }

        /// <summary>
        /// Nothing is done on abort; the empty string is the result DoCustomBusiness also gives on
        /// success.
        /// </summary>
        public override string Abort(bool fromBPM)
        {
            return string.Empty;
        }

        /// <summary>
        /// Deletion is not blocked here; the procedure call for a deleted task is made in
        /// TaskDelete.
        /// </summary>
        public override bool BeforeDelete(bool fromBPM)
        {
            return true;
        }

        public override string TaskDelete(bool fromBPM)
        {
            // Sends the Delete action with an empty step id. The returned ReturnCode is not read,
            // so the method returns an empty string whatever the procedure reports.
            this.Business2BPM(TaskID.ToString(), "", "Delete");
            return string.Empty;
        }

        /// <summary>
        /// When the stored procedure fails or throws, its message is returned to the caller; on
        /// success the method returns an empty string.
        /// </summary>
        public override string DoCustomBusiness(string TaskID, string StepID, string Method, string IsFinished, System.Xml.XmlDocument doc, string isSaved)
        {
            ReturnCode result = new ReturnCode();
            try
            {
                // An empty action name keeps @ActionName out of the call. A negative Code ends the
                // method with the procedure's summary as its message.
                result = this.Business2BPM(TaskID, StepID, "");
                if (result.Code < 0)
                    return result.Summary;
            }
            catch (System.Exception ex)
            {
                // An exception is returned like a failed procedure: its text goes through
                // GetReplacedMessage and Code becomes -999.
                result.Summary = new COSystemLib.PublicFrame().GetReplacedMessage(ex.Message);
                result.Code = -999;
                return result.Summary;
            }
            return "";
        }

        public override string Approved()
        {
            // Reads the task's BPM info to find its step. With no rows nothing is sent to the
            // procedure, and the result is an empty string either way.
            System.Data.DataTable dt = new BPMUtility().GetBPMInfo(this.TaskID);
            if (dt.Rows.Count > 0)
            {
                // Only the first row's StepID is used, and the empty action name keeps @ActionName
                // out of the call.
                this.Business2BPM(this.TaskID.ToString(), dt.Rows[0]["StepID"].ToString(), "");
            }
            return string.Empty;
        }

        public override bool BeforeStepApproved(bool isBatchApproved, string Method, XmlDocument doc)
        {
            // Method is lower-cased before comparing, so "Post" and "POST" also match. Any method
            // other than post or process skips validation.
            if (Method.ToLower().Equals("post"))
            {
                // Posting validates the submitted form XML; a failed check is thrown out of this
                // method rather than returned as false.
                CheckAssess(doc, TaskID);
            }
            else if (Method.ToLower().Equals("process"))
            {
                if (!isBatchApproved)
                {
                    CheckAssess(doc, TaskID);
                }
                else
                {
                    // For batch approval the form XML is not used and the saved form tables for
                    // the task are checked instead; a TaskID of 0 skips validation.
                    if (TaskID != 0)
                    {
                        CheckAssess(TaskID);
                    }
                }
            }
            // Reaching this line means every check passed, so true is the only value this method
            // returns.
            return true;
        }

        public DataTable GetBPMTable(string TableName, int TaskID)
        {
            DataTable dt = new DataTable();
            // Joins the named form table in the BPM database with BPMInstTasks, so each row has
            // both form and task columns. with(nolock) reads without shared locks and may see
            // uncommitted rows. TableName goes into the SQL text as given.
            string sql = $@" 
            SELECT * FROM {BPMDBSetting.DBName}..{TableName} A with(nolock) 
            Inner Join {BPMDBSetting.DBName}..BPMInstTasks B with(nolock) ON A.TaskID=B.TaskID
            Where A.TaskID={taskID} ";
            DataSource.Query(sql, null, dt);
            return dt;
        }

        /// <summary>
        /// 检查员工是否存在
        /// </summary>
        /// <param name="UserID">员工ID</param>
        /// <returns></returns>
        public bool CheckUserIsExists(string UserID)
        {
            string sqlWhere = "";//查询条件
            // Null and empty ids are both rejected before any query runs.
            if (string.IsNullOrEmpty(UserID))
            {
                throw new Exception("员工不存在，请重新选择！");
            }
            DataTable dt = new DataTable();
            // The id sits in a quoted SQL literal, with its apostrophes doubled by EscapeSql.
            sqlWhere = " AND (A.UserID='" + EscapeSql(UserID) + "')";
            dt = new SystemUsers().QuerySmartAdv(sqlWhere);
            if (dt.Rows.Count == 0)
            {
                throw new Exception(string.Format("UserID[{0}]员工不存在，请重新选择！", UserID));
            }
            // A match means at least one user row exists. An unknown employee is reported only by
            // the exception above.
            return true;
        }

        /// <summary>
        /// 检查员工年度考核是否存在
        /// </summary>
        /// <param name="UserID">员工ID</param>
        /// <param name="Year">考核年度</param>
        /// <returns></returns>
        public bool CheckAchievementsIsExists(string UserID, string Year, int TaskID)
        {
            // The checks throw on the first failure, in this order: empty id, unknown user, an
            // HR_UserAchievements record for the user and year, a running division general manager
            // task, and a running project manager task.
            if (string.IsNullOrEmpty(UserID))
            {
                throw new Exception("员工不存在，请重新选择！");
            }
            DataTable dt = new DataTable();
            string sql = @"SELECT B.UserName FROM HR_UserAchievements A WITH(NOLOCK) 
 LEFT JOIN System_Users B WITH(NOLOCK) ON A.UserID = B.UserID WHERE A.UserID=@UserID AND A.CheckYear=@Year "; 
            ParameterList pl = new ParameterList();
            pl.addParameter("@UserID", SqlDbType.VarChar, 0, UserID);
            pl.addParameter("@Year", SqlDbType.VarChar, 0, Year);
            // The stored-record query is parameterised. Its result is acted on only after the
            // user's name is read, so the duplicate message can show the name.
            DataSource.Query(sql, pl, dt);
            //系统员工
            DataTable userdt = new DataTable();
            // The name lookup comes before the duplicate test, so an unknown id throws the
            // not-found message even if review records exist for it.
            userdt = new SystemUsers().Query(" AND A.UserID='" + EscapeSql(UserID) + "'");
            string UserName = "";
            if (userdt.Rows.Count == 0)
            {
                throw new Exception("员工不存在！");
            }
            UserName = userdt.Rows[0]["UserName"].ToString();
            if (dt.Rows.Count > 0)
            {
                throw new Exception(string.Format("员工[{0}]已经存在年度[{1}]的考核！", UserName, Year));
            }
            //检查个人事业部总经理年度审批流程
            DataTable dtCeo = new DataTable();
            // Both role tables are searched whatever role is being validated, so a running task in
            // either one blocks the same employee and year in the other. Only tasks in the Running
            // state count, and A.TaskID<>TaskID keeps the task being validated from matching
            // itself.
            sql = string.Format(@"SELECT DISTINCT B.SerialNum FROM BPM_个人绩效_事业部总经理 A WITH(NOLOCK) 
 INNER JOIN BPMInstTasks B WITH(NOLOCK) ON A.TaskID=B.TaskID AND B.State IN('Running') 
 WHERE A.UserID  ='{0}' AND A.[年份] ='{1}' AND A.TaskID<>{2} ", EscapeSql(UserID), EscapeSql(Year), TaskID);
            COSystemLib.BPMWorkFlow.BPMDataSource.Query(sql, null, dtCeo);
            if (dtCeo.Rows.Count > 0)
            {
                // DISTINCT removes repeated serial numbers; the first one found is named in the
                // message.
                string BPMSerialNum = dtCeo.Rows[0]["SerialNum"].ToString();
                throw new Exception(string.Format("员工[{0}]已经发起年度[{1}]的事业部总经理考核流程，流水号[{2}]！", UserName, Year, BPMSerialNum));
            }
            //检查个人项目经理年度审批流程
            DataTable dtPM = new DataTable();
            sql = string.Format(@"SELECT DISTINCT B.SerialNum FROM BPM_个人绩效_项目经理 A WITH(NOLOCK) 
 INNER JOIN BPMInstTasks B WITH(NOLOCK) ON A.TaskID=B.TaskID AND B.State IN('Running') 
 WHERE A.UserID  ='{0}' AND A.[年份] ='{1}' AND A.TaskID<>{2} ", EscapeSql(UserID), EscapeSql(Year), TaskID);
            COSystemLib.BPMWorkFlow.BPMDataSource.Query(sql, null, dtPM);
            if (dtPM.Rows.Count > 0)
            {
                string BPMSerialNum = dtPM.Rows[0]["SerialNum"].ToString();
                throw new Exception(string.Format("员工[{0}]已经发起年度[{1}]的项目经理考核流程，流水号[{2}]！", UserName, Year, BPMSerialNum));
            }
            return true;
        }

        public bool CheckAssess(XmlDocument doc, int TaskID)
        {
            // Only the first role node is read. User and year nodes are read as lists, one item
            // per form row.
            XmlNode datatype = doc.SelectSingleNode("XForm/FormData/BPM_年度个人绩效审批流程/角色选择");

            XmlNodeList PMUserID = doc.SelectNodes("XForm/FormData/BPM_个人绩效_项目经理/UserID");
            XmlNodeList PMYear = doc.SelectNodes("XForm/FormData/BPM_个人绩效_项目经理/年份");

            XmlNodeList CeoUserID = doc.SelectNodes("XForm/FormData/BPM_个人绩效_事业部总经理/UserID");
            XmlNodeList CeoYear = doc.SelectNodes("XForm/FormData/BPM_个人绩效_事业部总经理/年份");
            string type = "";
            string UserID = "";
            string CheckYear = "";
            if (datatype == null)
            {
                throw new Exception("角色类型未选择！");
            }
            type = datatype.InnerText;
            if (PMUserID == null && CeoUserID == null)
            {
                throw new Exception("员工不存在，请重新选择！");
            }
            if (PMYear == null && CeoYear == null)
            {
                throw new Exception("年份不存在，请重新选择！");
            }

            #region 新增重復校驗

            // A role value other than "2" or "1" passes without any row checks, and so does a role
            // whose list has no rows.
            if (type == "2")//事业部总经理
            {
                if (CeoUserID != null && CeoUserID.Count > 0)
                {
                    for (int i = 0; i < CeoUserID.Count; i++)
                    {
                        //第一行员工ID
                        UserID = CeoUserID[i].InnerText;
                        // Rows are paired by index: the i-th UserID node is taken with the i-th 年份
                        // node of the same table.
                        CheckUserIsExists(UserID);
                        //第一行年度
                        CheckYear = CeoYear[i].InnerText;
                        if (CheckYear == "")
                        {
                            throw new Exception("事业部总经理第" + (i + 1) + "行年份为空，请重新选择！");
                        }
                        // The database checks for row i run before that row is compared with later
                        // rows, so a stored conflict is reported ahead of a repeat inside the
                        // form.
                        CheckAchievementsIsExists(UserID, CheckYear, TaskID);
                        //依次比较后面是否和第一行重复
                        for (int j = i + 1; j < CeoUserID.Count; j++)
                        {
                            //后面员工ID
                            string UserIDNext = CeoUserID[j].InnerText;
                            //后面年度
                            string CheckYearNext = CeoYear[j].InnerText;
                            // Each row is compared only with the rows after it, so every pair is
                            // tested once. For rows (A, Y), (B, Y), (A, Y), the pass with i = 0
                            // meets j = 2 and reports rows 1 and 3, since the numbers shown are
                            // 1-based.
                            if (UserIDNext == UserID && CheckYearNext == CheckYear)
                            {
                                throw new Exception("事业部总经理第" + (i + 1) + "行和第" + (j + 1) + "行员工重复，请重新选择！");
                            }
                        }

                    }
                }
            }
            else if (type == "1")//项目经理
            {
                // Project manager rows go through the same per-row steps, using the project
                // manager lists.
                if (PMUserID != null && PMUserID.Count > 0)
                {
                    for (int i = 0; i < PMUserID.Count; i++)
                    {
                        //第一行员工ID
                        UserID = PMUserID[i].InnerText;
                        CheckUserIsExists(UserID);
                        //第一行年度
                        CheckYear = PMYear[i].InnerText;
                        if (CheckYear == "")
                        {
                            throw new Exception("项目经理第" + (i + 1) + "行年份为空，请重新选择！");
                        }
                        CheckAchievementsIsExists(UserID, CheckYear, TaskID);
                        //依次比较后面是否和第一行重复
                        for (int j = i + 1; j < PMUserID.Count; j++)
                        {
                            //后面员工ID
                            string UserIDNext = PMUserID[j].InnerText;
                            //后面年度
                            string CheckYearNext = PMYear[j].InnerText;
                            if (UserIDNext == UserID && CheckYearNext == CheckYear)
                            {
                                throw new Exception("项目经理第" + (i + 1) + "行和第" + (j + 1) + "行员工重复，请重新选择！");
                            }
                        }

                    }
                }
            }

            #endregion




            return true;
        }

        public bool CheckAssess(int TaskID)
        {
            // The header table supplies the role and the two detail tables supply the rows. All
            // three are loaded for the same task through GetBPMTable.
            DataTable UserDt = GetBPMTable("BPM_年度个人绩效审批流程", TaskID);
            DataTable CeoDt = GetBPMTable("BPM_个人绩效_事业部总经理", TaskID);
            DataTable PMDt = GetBPMTable("BPM_个人绩效_项目经理", TaskID);
            string type = "";//2:事业部总经理 1:项目经理
            string UserID = "";
            string CheckYear = "";

            // A task with no header row cannot be checked and is rejected.
            if (UserDt.Rows.Count == 0)
            {
                throw new Exception("个人绩效审批流程不存在！");
            }
            // Only the first header row supplies the role, read as text from the 角色选择 column.
            type = UserDt.Rows[0]["角色选择"].ToString();
            // At least one detail table must have rows, even if it is not the one the role
            // selects. If the selected table is empty, the check then passes.
            if (CeoDt.Rows.Count == 0 && PMDt.Rows.Count == 0)
            {
                throw new Exception("事业部总经理和项目经理数据不存在！");
            }
            #region 新增重復校驗
            // In this overload the role codes map the same way as in the XML overload: "2"
            // checks the division general manager rows and "1" checks the project manager rows.
            if (type == "2")//事业部总经理
            {
                if (CeoDt.Rows.Count > 0)
                {
                    for (int i = 0; i < CeoDt.Rows.Count; i++)
                    {
                        //第一行员工ID
                        UserID = CeoDt.Rows[i]["UserID"].ToString();
                        //第一行年度
                        CheckYear = CeoDt.Rows[i]["年份"].ToString();
                        CheckUserIsExists(UserID);
                        // DataRow values go through ToString, so a database null year becomes ""
                        // and triggers this empty-year error.
                        if (CheckYear == "")
                        {
                            throw new Exception("事业部总经理第" + (i + 1) + "行年份为空，请重新选择！");
                        }
                        CheckAchievementsIsExists(UserID, CheckYear, TaskID);
                        //依次比较后面是否和第一行重复
                        for (int j = i + 1; j < CeoDt.Rows.Count; j++)
                        {
                            //后面员工ID
                            string UserIDNext = CeoDt.Rows[j]["UserID"].ToString();
                            //后面年度
                            string CheckYearNext = CeoDt.Rows[j]["年份"].ToString();
                            // Same pairwise comparison as the XML overload, using column values
                            // instead of node text.
                            if (UserIDNext == UserID && CheckYearNext == CheckYear)
                            {
                                throw new Exception("事业部总经理第" + (i + 1) + "行和第" + (j + 1) + "行员工重复，请重新选择！");
                            }
                        }
                    }
                }
            }
            else if (type == "1")//项目经理
            {
                // Project manager rows follow the same per-row steps.
                if (PMDt.Rows.Count > 0)
                {
                    for (int i = 0; i < PMDt.Rows.Count; i++)
                    {
                        //第一行员工ID
                        UserID = PMDt.Rows[i]["UserID"].ToString();
                        //第一行年度
                        CheckYear = PMDt.Rows[i]["年份"].ToString();
                        CheckUserIsExists(UserID);
                        if (CheckYear == "")
                        {
                            throw new Exception("项目经理第" + (i + 1) + "行年份为空，请重新选择！");
                        }
                        CheckAchievementsIsExists(UserID, CheckYear, TaskID);
                        //依次比较后面是否和第一行重复
                        for (int j = i + 1; j < PMDt.Rows.Count; j++)
                        {
                            //后面员工ID
                            string UserIDNext = PMDt.Rows[j]["UserID"].ToString();
                            //后面年度
                            string CheckYearNext = PMDt.Rows[j]["年份"].ToString();
                            if (UserIDNext == UserID && CheckYearNext == CheckYear)
                            {
                                throw new Exception("项目经理第" + (i + 1) + "行和第" + (j + 1) + "行员工重复，请重新选择！");
                            }
                        }

                    }
                }

            }
            #endregion




            return true;
        }

        /// <summary>
        /// Runs HR_BPM_Achievements for this task. TaskID is sent only when non-empty, StepID only
        /// when it converts to a positive number, and ActionName only when not empty, so the
        /// procedure must cope with any of these being absent. The current user's ID is always
        /// sent. The procedure's result is returned.
        /// </summary>
        public ReturnCode Business2BPM(string TaskID, string StepID, string ActionName)
        {
            ParameterList pl = new ParameterList();
            if (!string.IsNullOrEmpty(TaskID))
                pl.addParameter("@TaskID", System.Data.SqlDbType.VarChar, 20, TaskID);
            if (PublicFuction.CNullToInt(StepID) > 0)
                pl.addParameter("@StepID", System.Data.SqlDbType.BigInt, 0, StepID);
            if (ActionName != "")
            {
                pl.addParameter("@ActionName", System.Data.SqlDbType.VarChar, 20, ActionName);
            }
            // The operator is the current user from SystemUsers.UserID, and this parameter is
            // always added.
            pl.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, SystemUsers.UserID);
            return DataSource.RunProc("HR_BPM_Achievements", pl);
        }

        private static string EscapeSql(string value)
        {
            // Doubles each apostrophe so the value stays inside a single-quoted SQL literal; null
            // is returned unchanged.
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
