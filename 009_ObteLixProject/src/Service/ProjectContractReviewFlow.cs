/*
 * Connects the contract review workflow to its database logic. Each workflow hook sends the task
 * ID and the session user to a stored procedure and reads back one "code|summary" cell. The check
 * hooks share one procedure, told apart by a CheckType value, and they pass only when the code is
 * 100; any other code throws to stop the workflow action. The change hooks share an undo
 * procedure, told apart by an OpType value, and return an empty string for success or the summary
 * for a negative code. A positive code from a finished save or from approval rebuilds the
 * contract's payment terms through InsertPayCondition.
 */
using System;
using System.Data;
using System.Web;
using COSystemLib;
using COSystemLib.Base;
using COSystemLib.BPMWorkFlow;

namespace ObteLix.Project.Service
{
    /// <summary>
    /// 工程合同评审流程
    /// </summary>
    public class ProjectContractReviewFlow : CustomBPMHandler
    {
        /// <summary>
        /// Sets the fixed process name that the base handler uses; the constructor below that takes
        /// only a task ID sets the same name.
        /// </summary>
        public ProjectContractReviewFlow() { processName = "工程合同评审流程"; }

        /// <summary>
        /// 实例化处理类
        /// </summary>
        /// <param name="taskid">任务ID</param>
        /// <param name="processName">流程名称</param>
        public ProjectContractReviewFlow(int taskid, string processName) : base(taskid, processName) { }

        public ProjectContractReviewFlow(int taskid) : base(taskid) { processName = "工程合同评审流程"; }

        /// <summary>
        /// 自定义业务，关于显示字段的除填人、填人单位、填表日期、校核人外的所有数据处理，如保存
        /// </summary>
        /// <param name="TaskID">任务ＩＤ</param>
        /// <param name="StepID">步骤ＩＤ</param>
        /// <param name="Method">操作方式［HB(合并行)|NOTHB(非合并行)|BC(保存)］</param>
        /// <param name="IsFinished">操作方式［1(已办结)|2(未办结)］</param>
        /// <param name="doc">ＸＭＬ数据</param>
        /// <param name="isSaved">0(未保存过)|1(已保存)</param>
        /// <returns>返回消息 ""正确"其它错误"</returns>
        public override string DoCustomBusiness(string TaskID, string StepID, string Method, string IsFinished, System.Xml.XmlDocument doc, string isSaved)
        {
            // dt receives the procedure's result set; ret starts as an empty ReturnCode and is
            // then replaced by what RunProc returns.
            DataTable dt = new DataTable();
            ReturnCode ret = new ReturnCode();

            try
            {
                // Here every ID and flag is sent as VarChar(50) text, while the other hooks send
                // TaskID as an int.
                ParameterList paramList = new ParameterList();
                paramList.addParameter("@TaskID", SqlDbType.VarChar, 50, TaskID);
                paramList.addParameter("@StepID", SqlDbType.VarChar, 50, StepID);
                paramList.addParameter("@IsSaved", SqlDbType.VarChar, 50, isSaved);
                paramList.addParameter("@IsFinished", SqlDbType.VarChar, 50, IsFinished);
                // When the session has no UserID, user "1" is sent. If HttpContext.Current is
                // null, the exception is caught below and returned as a -999 message.
                paramList.addParameter("@UserID", SqlDbType.BigInt, 0, HttpContext.Current.Session["UserID"] != null ? HttpContext.Current.Session["UserID"].ToString() : "1");
                string procName = "Project_ContractReview_BPM_CustomBusiness";
                ret = DataSource.RunProc(procName, paramList, dt);

                // The first column of the first row holds the reply. With no row, ret keeps the
                // code that RunProc returned.
                if (dt != null && dt.Rows.Count > 0)
                {

                    string msg = dt.Rows[0][0].ToString();

                    // The reply must contain a pipe after at least one character. For "100|ok",
                    // Code becomes 100 and Summary becomes "ok". For "1|a|b", Summary takes only
                    // "a". A reply that starts with "|" or has no pipe leaves ret unchanged.
                    if (msg.IndexOf("|") > 0)
                    {
                        ret.Code = PublicFuction.CNullToInt(msg.Split('|')[0]);
                        ret.Summary = msg.Split('|')[1];
                        // Payment terms are rebuilt only when the procedure reports a positive
                        // code and the task is finished ("1"). The result of InsertPayCondition is
                        // then returned directly, so an empty string still means success.
                        if (ret.Code > 0 && IsFinished.Equals("1"))
                            return InsertPayCondition(TaskID);
                    }
                }
            }
            catch (Exception err)
            {
                // Any failure in the call, the parsing or the payment term rebuild becomes code
                // -999 with a replaced message, so the caller gets text instead of an exception.
                ret.Summary = new PublicFrame().GetReplacedMessage(err.Message);
                ret.Code = -999;
            }
            // Only a negative code produces a message. Zero, a positive code, or a code that was
            // never set all give "", which the workflow treats as success.
            return ret.Code < 0 ? ret.Summary.ToString() : "";
        }

        /// <summary>
        /// 流程已通过
        /// </summary>
        /// <returns>返回消息 ""正确"其它错误"</returns>
        public override string Approved()
        {
            DataTable dt = new DataTable();
            ReturnCode ret = new ReturnCode();

            try
            {
                ParameterList paramList = new ParameterList();
                // TaskID is converted to an int. A value that does not convert throws, and the
                // catch below turns that into code -999.
                paramList.addParameter("@TaskID", SqlDbType.Int, 0, Convert.ToInt32(this.TaskID));
                paramList.addParameter("@UserID", SqlDbType.BigInt, 0, HttpContext.Current.Session["UserID"] != null ? HttpContext.Current.Session["UserID"].ToString() : "1");

                string procName = "Project_ContractReview_BPM_Approved";
                ret = DataSource.RunProc(procName, paramList, dt);

                if (dt != null && dt.Rows.Count > 0)
                {

                    string msg = dt.Rows[0][0].ToString();

                    if (msg.IndexOf("|") > 0)
                    {
                        ret.Code = PublicFuction.CNullToInt(msg.Split('|')[0]);
                        ret.Summary = msg.Split('|')[1];
                        // Unlike DoCustomBusiness, approval rebuilds the payment terms for any
                        // positive code, with no finished flag needed.
                        if (ret.Code > 0)
                            return InsertPayCondition(this.TaskID.ToString());
                    }
                }
            }
            catch (Exception err)
            {
                ret.Summary = new PublicFrame().GetReplacedMessage(err.Message);
                ret.Code = -999;
            }
            return ret.Code < 0 ? ret.Summary.ToString() : "";
        }

        /// <summary>
        /// 删除任务之前的校验成功返回true, 用来中断退出用【终审时不能删除】
        /// </summary>
        /// <param name="fromBPM">是流程删除，还是单据删除</param>
        /// <returns>返回:true||false</returns>
        public override bool BeforeDelete(bool fromBPM)
        {
            DataTable dt = new DataTable();
            ReturnCode ret = new ReturnCode();

            try
            {
                ParameterList paramList = new ParameterList();
                paramList.addParameter("@TaskID", SqlDbType.Int, 0, Convert.ToInt32(this.TaskID));
                paramList.addParameter("@UserID", SqlDbType.BigInt, 0, HttpContext.Current.Session["UserID"] != null ? HttpContext.Current.Session["UserID"].ToString() : "1");
                // CheckType 1 marks a delete check. The same check procedure runs with 2 for
                // reject, 3 for recede or restart, and 4 for abort.
                paramList.addParameter("@CheckType", SqlDbType.Int, 0, 1);
                string procName = "Project_ContractReview_BPM_Check";
                ret = DataSource.RunProc(procName, paramList, dt);
                if (dt != null && dt.Rows.Count > 0)
                {
                    string msg = dt.Rows[0][0].ToString();
                    if (msg.IndexOf("|") > 0)
                    {
                        ret.Code = PublicFuction.CNullToInt(msg.Split('|')[0]);
                        ret.Summary = msg.Split('|')[1];
                    }
                }
            }
            catch (Exception err)
            {
                ret.Summary = new PublicFrame().GetReplacedMessage(err.Message);
                ret.Code = -999;
            }
            // Only code 100 lets the delete go ahead. Every other code, including -999 from the
            // catch, throws NSBPMException carrying the summary, so the BPM delete is stopped.
            if (ret.Code == 100)
            {
                return true;
            }
            //中断退出
            throw new NSBPMException(ret.Summary.ToString());
        }

        /// <summary>
        /// 删除任务【更改信息,如往待办状态改信息】
        /// </summary>
        /// <param name="fromBPM">是流程删除，还是单据删除</param>
        /// <returns>返回流程中删除信息</returns>
        public override String TaskDelete(bool fromBPM)
        {
            DataTable dt = new DataTable();
            ReturnCode ret = new ReturnCode();

            try
            {
                ParameterList paramList = new ParameterList();
                paramList.addParameter("@TaskID", SqlDbType.Int, 0, Convert.ToInt32(this.TaskID));
                paramList.addParameter("@UserID", SqlDbType.BigInt, 0, HttpContext.Current.Session["UserID"] != null ? HttpContext.Current.Session["UserID"].ToString() : "1");
                // OpType 3 asks the undo procedure to reverse data for a delete. Reject sends 1
                // and recede or restart sends 2.
                paramList.addParameter("@OpType", SqlDbType.Int, 0, 3);
                string procName = "Project_ContractReview_BPM_Undo";
                ret = DataSource.RunProc(procName, paramList, dt);
                if (dt != null && dt.Rows.Count > 0)
                {
                    string msg = dt.Rows[0][0].ToString();
                    if (msg.IndexOf("|") > 0)
                    {
                        ret.Code = PublicFuction.CNullToInt(msg.Split('|')[0]);
                        ret.Summary = msg.Split('|')[1];
                    }
                }
            }
            catch (Exception err)
            {
                ret.Summary = new PublicFrame().GetReplacedMessage(err.Message);
                ret.Code = -999;
            }
            return ret.Code < 0 ? ret.Summary.ToString() : "";
        }

        /// <summary>
        /// 驳回任务之前的校验
        /// </summary>
        /// <returns>交易成功标志 True|False</returns>
        public override bool BeforeReject(bool fromBPM)
        {
            DataTable dt = new DataTable();
            ReturnCode ret = new ReturnCode();

            try
            {
                ParameterList paramList = new ParameterList();
                paramList.addParameter("@TaskID", SqlDbType.Int, 0, Convert.ToInt32(this.TaskID));
                paramList.addParameter("@UserID", SqlDbType.BigInt, 0, HttpContext.Current.Session["UserID"] != null ? HttpContext.Current.Session["UserID"].ToString() : "1");
                // CheckType 2 makes the shared check procedure validate a reject.
                paramList.addParameter("@CheckType", SqlDbType.Int, 0, 2);
                string procName = "Project_ContractReview_BPM_Check";
                ret = DataSource.RunProc(procName, paramList, dt);
                if (dt != null && dt.Rows.Count > 0)
                {
                    string msg = dt.Rows[0][0].ToString();
                    if (msg.IndexOf("|") > 0)
                    {
                        ret.Code = PublicFuction.CNullToInt(msg.Split('|')[0]);
                        ret.Summary = msg.Split('|')[1];
                    }
                }
            }
            catch (Exception err)
            {
                ret.Summary = new PublicFrame().GetReplacedMessage(err.Message);
                ret.Code = -999;
            }
            // As in BeforeDelete, anything but 100 throws and stops the reject.
            if (ret.Code == 100)
            {
                return true;
            }
            //中断退出
            throw new NSBPMException(ret.Summary.ToString());
        }

        /// <summary>
        /// 驳回所做的业务，更改自定义表的状态数据等操作
        /// </summary>
        /// <returns>返回消息 ""正确"其它错误"</returns>
        public override string Reject(bool fromBPM)
        {
            DataTable dt = new DataTable();
            ReturnCode ret = new ReturnCode();

            try
            {
                ParameterList paramList = new ParameterList();
                paramList.addParameter("@TaskID", SqlDbType.Int, 0, Convert.ToInt32(this.TaskID));
                paramList.addParameter("@UserID", SqlDbType.BigInt, 0, HttpContext.Current.Session["UserID"] != null ? HttpContext.Current.Session["UserID"].ToString() : "1");
                // OpType 1 reverses the business data for a reject.
                paramList.addParameter("@OpType", SqlDbType.Int, 0, 1);
                string procName = "Project_ContractReview_BPM_Undo";
                ret = DataSource.RunProc(procName, paramList, dt);
                if (dt != null && dt.Rows.Count > 0)
                {
                    string msg = dt.Rows[0][0].ToString();
                    if (msg.IndexOf("|") > 0)
                    {
                        ret.Code = PublicFuction.CNullToInt(msg.Split('|')[0]);
                        ret.Summary = msg.Split('|')[1];
                    }
                }
            }
            catch (Exception err)
            {
                ret.Summary = new PublicFrame().GetReplacedMessage(err.Message);
                ret.Code = -999;
            }
            return ret.Code < 0 ? ret.Summary.ToString() : "";
        }

        /// <summary>
        /// 退回、重启任务之前的校验
        /// </summary>
        /// <returns>交易成功标志 True|False</returns>
        public override bool BeforeRecedeRestart(bool fromBPM)
        {
            DataTable dt = new DataTable();
            ReturnCode ret = new ReturnCode();

            try
            {
                ParameterList paramList = new ParameterList();
                paramList.addParameter("@TaskID", SqlDbType.Int, 0, Convert.ToInt32(this.TaskID));
                paramList.addParameter("@UserID", SqlDbType.BigInt, 0, HttpContext.Current.Session["UserID"] != null ? HttpContext.Current.Session["UserID"].ToString() : "1");
                // CheckType 3 covers both a recede and a restart.
                paramList.addParameter("@CheckType", SqlDbType.Int, 0, 3);
                string procName = "Project_ContractReview_BPM_Check";
                ret = DataSource.RunProc(procName, paramList, dt);
                if (dt != null && dt.Rows.Count > 0)
                {
                    string msg = dt.Rows[0][0].ToString();
                    if (msg.IndexOf("|") > 0)
                    {
                        ret.Code = PublicFuction.CNullToInt(msg.Split('|')[0]);
                        ret.Summary = msg.Split('|')[1];
                    }
                }
            }
            catch (Exception err)
            {
                ret.Summary = new PublicFrame().GetReplacedMessage(err.Message);
                ret.Code = -999;
            }
            // A code other than 100 throws, which blocks the recede or restart.
            if (ret.Code == 100)
            {
                return true;
            }
            //中断退出
            throw new NSBPMException(ret.Summary.ToString());
        }

        /// <summary>
        /// 退回、重启所做的业务，更改自定义表的状态数据等操作
        /// </summary>
        /// <returns>返回消息 ""正确"其它错误"</returns>
        public override string RecedeRestart(bool fromBPM)
        {
            DataTable dt = new DataTable();
            ReturnCode ret = new ReturnCode();

            try
            {
                ParameterList paramList = new ParameterList();
                paramList.addParameter("@TaskID", SqlDbType.Int, 0, Convert.ToInt32(this.TaskID));
                paramList.addParameter("@UserID", SqlDbType.BigInt, 0, HttpContext.Current.Session["UserID"] != null ? HttpContext.Current.Session["UserID"].ToString() : "1");
                // OpType 2 reverses data for a recede or restart. The return value follows the
                // same rule: "" unless the code is negative.
                paramList.addParameter("@OpType", SqlDbType.Int, 0, 2);
                string procName = "Project_ContractReview_BPM_Undo";
                ret = DataSource.RunProc(procName, paramList, dt);
                if (dt != null && dt.Rows.Count > 0)
                {
                    string msg = dt.Rows[0][0].ToString();
                    if (msg.IndexOf("|") > 0)
                    {
                        ret.Code = PublicFuction.CNullToInt(msg.Split('|')[0]);
                        ret.Summary = msg.Split('|')[1];
                    }
                }

            }
            catch (Exception err)
            {
                ret.Summary = new PublicFrame().GetReplacedMessage(err.Message);
                ret.Code = -999;
            }
            return ret.Code < 0 ? ret.Summary.ToString() : "";
        }

        /// <summary>
        /// 终止任务之前的校验
        /// </summary>
        /// <returns>交易成功标志 True|False</returns>
        public override bool BeforeAbort(bool fromBPM)
        {
            DataTable dt = new DataTable();
            ReturnCode ret = new ReturnCode();

            try
            {
                ParameterList paramList = new ParameterList();
                paramList.addParameter("@TaskID", SqlDbType.Int, 0, Convert.ToInt32(this.TaskID));
                paramList.addParameter("@UserID", SqlDbType.BigInt, 0, HttpContext.Current.Session["UserID"] != null ? HttpContext.Current.Session["UserID"].ToString() : "1");
                // CheckType 4 validates an abort.
                paramList.addParameter("@CheckType", SqlDbType.Int, 0, 4);
                string procName = "Project_ContractReview_BPM_Check";
                ret = DataSource.RunProc(procName, paramList, dt);
                if (dt != null && dt.Rows.Count > 0)
                {
                    string msg = dt.Rows[0][0].ToString();
                    if (msg.IndexOf("|") > 0)
                    {
                        ret.Code = PublicFuction.CNullToInt(msg.Split('|')[0]);
                        ret.Summary = msg.Split('|')[1];
                    }
                }
            }
            catch (Exception err)
            {
                ret.Summary = new PublicFrame().GetReplacedMessage(err.Message);
                ret.Code = -999;
            }
            // A code other than 100 throws, which stops the abort.
            if (ret.Code == 100)
            {
                return true;
            }
            //中断退出
            throw new NSBPMException(ret.Summary.ToString());
        }

        /// <summary>
        /// 插入合同支付条款
        /// </summary>
        private string InsertPayCondition(string TaskID)
        {
            // The contract's payment terms are replaced with the rows stored in the flow's
            // DetailData. The caller returns this method's string as its own result, so "" means
            // success.
            DataTable dataTable = new DataTable();
            ParameterList queryParams = new ParameterList();
            queryParams.addParameter("@TaskID", SqlDbType.VarChar, 50, TaskID);
            // The left join gives a row even when no contract has this task as its ReviewTaskID;
            // the ID is then empty. Only the first row is used.
            DataSource.Query(@"select c.ID,f.DetailData from Project_ContractReview_Flow f left join Project_ContractInfo c on f.TaskID = c.ReviewTaskID where f.TaskID = @TaskID", queryParams, dataTable);
            if (dataTable != null && dataTable.Rows.Count > 0)
            {
                string contractid = dataTable.Rows[0]["ID"].ToString();
                string detaildata = dataTable.Rows[0]["DetailData"].ToString();

                // With no linked contract, the terms cannot be saved, and a failure message is
                // returned.
                if (string.IsNullOrEmpty(contractid))
                    return "保存合同支付条款失败！";
                // An empty DetailData skips the rebuild entirely, so the existing terms stay and
                // "" is returned.
                if (!string.IsNullOrEmpty(detaildata))
                {

                    System.Text.StringBuilder sql = new System.Text.StringBuilder();
                    // With xact_abort on, a failing statement in the batch rolls back the whole
                    // transaction, so the delete and the inserts take effect together or not at
                    // all.
                    sql.Append("set xact_abort on begin transaction ");
                    // All existing terms for the contract are removed first, and the inserts below
                    // then write the full set again.
                    sql.AppendLine(" delete from Project_ContractPayCondition where ContractID = " + contractid);
                    // Rows are separated by '§', and empty rows, such as the one after a trailing
                    // separator, are skipped.
                    string[] rows = detaildata.Split('§');
                    string[] datalist;
                    foreach (string row in rows)
                    {
                        if (string.IsNullOrEmpty(row)) continue;
                        datalist = row.Split('∝');
                        // Each row must have exactly four '∝'-separated fields. Returning here
                        // discards the batch before it runs, so the existing terms are not
                        // changed.
                        if (datalist.Length != 4)
                        {
                            return "合同支付条款明细有误！";
                        }
                        string completionrate = "";
                        // The first field is the completion rate. Three named stages map to the
                        // codes 4, 5 and 6; any other text is used as the rate itself.
                        switch (PublicFuction.CNullToStr(datalist[0]))
                        {
                            case "竣工验收":
                                completionrate = "4";
                                break;
                            case "工程结算":
                                completionrate = "5";
                                break;
                            case "售后质保":
                                completionrate = "6";
                                break;
                            default:
                                completionrate = datalist[0];
                                break;
                        }
                        // The row "50∝20∝text∝x" inserts CompletionRate 50, PayRate 20 and
                        // PayCondition 'text'. The fourth field is not used, and single quotes in
                        // the condition are doubled.
                        sql.Append(" insert into Project_ContractPayCondition(ContractID,CompletionRate,PayRate,PayCondition) values(").Append(contractid).Append(",")
                                                                      .Append(PublicFuction.CNullToDec(completionrate)).Append(",")
                                                                      .Append(PublicFuction.CNullToDec(datalist[1])).Append(",'")
                                                                      .Append(datalist[2].Replace("'", "''")).Append("') \r\n");
                    }
                    sql.Append("commit transaction ");
                    // The whole batch, with its delete, inserts and commit, runs in one Execute
                    // call with no parameters.
                    DataSource.Execute(sql.ToString(), null);
                }
            }

            // "" is also returned when the query finds no row at all.
            return "";
        }
    }
}
