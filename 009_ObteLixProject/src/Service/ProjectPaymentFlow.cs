/*
 * Handles workflow callbacks for a payment approval process and keeps
 * Project_ProjectPayment.BusinessState in step with the task: 1 on post, 2 on approval, 3 on
 * recede-restart, 4 on reject, 0 on task delete. Project_ProjectPayment_Flow links each TaskID to
 * its PaymentID, and every handler joins through it. On post, DoBusiness copies the payment's
 * detail rows into Project_ProjectPayment_Flow_Detail for the task. On save, the edited amounts in
 * the flow row's DetailData are written into those copied rows. On approval, DoApproved copies the
 * approved figures back to the source details and adds funds records. Handlers return an empty
 * string on success or a message on failure; BeforeDelete throws instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using WyglClass;
using COSystemLib;
using COSystemLib.BPMWorkFlow;
using System.Xml;
using System.Data;
using COSystemLib.Base;

namespace ObteLix.Project.Service
{
    public class ProjectPaymentFlow : CustomBPMHandler
    {
        /// <summary>
        /// The parameterless and task-only constructors set a fixed process name; the two-argument
        /// one keeps the name the caller passes to the base.
        /// </summary>
        public ProjectPaymentFlow() : base()
        {
            this.processName = "绿城装饰付款审批流程";
        }

        public ProjectPaymentFlow(int taskid, string processName)
            : base(taskid, processName)
        {
        }

        public ProjectPaymentFlow(int taskid)
            : base(taskid)
        {
            this.processName = "绿城装饰付款审批流程";
        }

        /// <summary>
        /// A Method of "POST" in any letter case rebuilds the detail copy and returns. Any other
        /// method is a save, which writes edited amounts and then runs approval when IsFinished is
        /// "1".
        /// </summary>
        public override string DoCustomBusiness(string TaskID, string StepID, string Method, string IsFinished, System.Xml.XmlDocument doc, string isSaved)
        {
            if (Method.ToUpper().Equals("POST"))
            {
                return DoBusiness(TaskID);
            }
            else  //保存
            {
                DataTable dtStep = new DataTable();
                ParameterList stepPl = new ParameterList();
                stepPl.addParameter("@StepID", SqlDbType.Int, 4, StepID);
                // The step's chosen action decides whether this save is really a resubmission.
                DataSource.Query(string.Format("select SelAction,TaskID from {0}BPMInstProcSteps where StepID = @StepID", BPMDBSetting.DBNameSql), stepPl, dtStep);
                if (dtStep != null && dtStep.Rows.Count > 0)
                {
                    // A resubmitted step is handled like a post: the detail copy is rebuilt, and
                    // the amount update and the approval check are skipped.
                    if (dtStep.Rows[0]["SelAction"].CNullToStr().Equals("提交"))  //当action is 提交，重新发起流程
                    {
                        return DoBusiness(TaskID);
                    }
                    DataTable dtDetail = new DataTable();
                    ParameterList detailPl = new ParameterList();
                    detailPl.addParameter("@TaskID", SqlDbType.Int, 4, dtStep.Rows[0]["TaskID"].ToString());
                    DataSource.Query("select DetailData from Project_ProjectPayment_Flow where TaskID = @TaskID", detailPl, dtDetail);
                    // The code expects a flow row for the step's task. With none, Rows[0] throws.
                    string details = dtDetail.Rows[0]["DetailData"].ToString();
                    if (!string.IsNullOrEmpty(details))
                    {
                        StringBuilder sql = new StringBuilder();
                        ParameterList pl = new ParameterList();
                        pl.addParameter("@TaskID", SqlDbType.Int, 4, TaskID);
                        sql.Append("begin transaction \r\n");
                        // Records are separated by '§' and fields by '∝'. Empty records, such as
                        // one after a trailing separator, are skipped. Field 20 is the detail ID,
                        // field 1 the actual pay date, and fields 14 to 18 the staged amounts.
                        string[] deta = details.Split('§');
                        for (int i = 0; i < deta.Length; i++)
                        {
                            if (string.IsNullOrEmpty(deta[i])) continue;
                            string[] field = deta[i].Split('∝');
                            // The batch runs only after the loop ends, so one malformed record
                            // aborts the whole save before any row is written.
                            if (field.Length != 22)
                            {
                                return "付款明细数据有误，请联系开发商！";
                            }
                            sql.Append("update Project_ProjectPayment_Flow_Detail set ");
                            // DetailID is always assigned, so the SET list is never empty even
                            // when every amount field is blank. Each parameter name carries the
                            // record index i, so record 2 adds @DetailID2, @ApproveAmount2 and so
                            // on to the shared list without clashing.
                            AppendValue(sql, pl, "DetailID", i, field[20]);
                            // A blank field adds no assignment, so that column keeps its stored
                            // value.
                            if (!string.IsNullOrEmpty(field[1])) AppendValue(sql, pl, "ActualPayDate", i, field[1]);
                            if (!string.IsNullOrEmpty(field[14])) AppendValue(sql, pl, "CountersignApproveAmount", i, field[14]);
                            if (!string.IsNullOrEmpty(field[15])) AppendValue(sql, pl, "EngineeManagerAmount", i, field[15]);
                            if (!string.IsNullOrEmpty(field[16])) AppendValue(sql, pl, "FinanceManagerAmount", i, field[16]);
                            if (!string.IsNullOrEmpty(field[17])) AppendValue(sql, pl, "FinanceLeaderAmount", i, field[17]);
                            if (!string.IsNullOrEmpty(field[18])) AppendValue(sql, pl, "ApproveAmount", i, field[18]);
                            // Values go in as parameters, so the last comma in the buffer is the
                            // one after this record's final assignment. That comma is removed
                            // before the WHERE clause.
                            sql.Remove(sql.ToString().LastIndexOf(','), 1).Append(" \r\n");
                            sql.AppendFormat("where TaskID=@TaskID and DetailID=@DetailID{0} \r\n", i);
                        }
                        sql.Append("commit transaction \r\n");
                        // All records update in one batch. Each value is sent as NVarChar(100),
                        // and SQL Server converts it to the column's type.
                        ReturnCode st = DataSource.Execute(sql.ToString(), pl);
                        // A failed update returns before the approval step.
                        if (st.Code < 0) return "更新付款明细失败：" + st.Summary;
                    }
                }
                // Approval runs on the finishing step even when DetailData was empty.
                if (IsFinished == "1")
                {
                    return DoApproved(TaskID);
                }
                return "";
            }
        }

        private static void AppendValue(StringBuilder sql, ParameterList pl, string column, int index, string value)
        {
            sql.AppendFormat("{0}=@{0}{1}, \r\n", column, index);
            pl.addParameter("@" + column + index, SqlDbType.NVarChar, 100, value);
        }

        /// <summary>
        /// Moves the payment linked to this task to state 3. The base TaskID is written directly
        /// into the SQL text.
        /// </summary>
        public override string RecedeRestart(bool fromBPM)
        {
            StringBuilder sql = new StringBuilder();
            sql.Append("update Project_ProjectPayment set BusinessState = 3 where ID = ( \r\n");
            sql.AppendFormat("select PaymentID from Project_ProjectPayment_Flow where TaskID = {0}) \r\n", TaskID);
            ReturnCode rc = DataSource.Execute(sql.ToString(), null);
            if (rc.Code < 0) return "更新付款状态失败：" + rc.Summary;
            else return "";
        }

        /// <summary>
        /// Moves the payment linked to this task to state 4.
        /// </summary>
        public override string Reject(bool fromBPM)
        {
            StringBuilder sql = new StringBuilder();
            sql.Append("update Project_ProjectPayment set BusinessState = 4 where ID = ( \r\n");
            sql.AppendFormat("select PaymentID from Project_ProjectPayment_Flow where TaskID = {0}) \r\n", TaskID);
            ReturnCode rc = DataSource.Execute(sql.ToString(), null);
            if (rc.Code < 0) return "更新付款状态失败：" + rc.Summary;
            else return "";
        }

        /// <summary>
        /// Counts this task's flow rows whose BPM task is in the 'Approved' state. The count query
        /// always returns one row. A nonzero count throws to block the delete; otherwise deletion
        /// is allowed.
        /// </summary>
        public override bool BeforeDelete(bool fromBPM)
        {
            StringBuilder sql = new StringBuilder();
            sql.Append("select count(1) from Project_ProjectPayment_Flow a \r\n");
            sql.AppendFormat("inner join {0}BPMInstTasks b on a.TaskID = b.TaskID \r\n", BPMDBSetting.DBNameSql);
            sql.AppendFormat("where b.State = 'Approved' and a.TaskID = {0} \r\n", TaskID);
            DataTable dt = new DataTable();
            DataSource.Query(sql.ToString(), null, dt);
            int count = dt.Rows[0][0].CNullToInt();
            if(count > 0) throw new NSBPMException("此流程已批准，不允许删除!");
            return true;
        }

        /// <summary>
        /// Resets the linked payment to state 0 and sets its TaskID to 0, which unlinks it from
        /// this task.
        /// </summary>
        public override string TaskDelete(bool fromBPM)
        {
            StringBuilder sql = new StringBuilder();
            sql.Append("update Project_ProjectPayment set BusinessState = 0, TaskID = 0 where ID = ( \r\n");
            sql.AppendFormat("select PaymentID from Project_ProjectPayment_Flow where TaskID = {0}) \r\n", TaskID);
            ReturnCode rc = DataSource.Execute(sql.ToString(), null);
            if (rc.Code < 0) return "更新付款状态失败：" + rc.Summary;
            else return "";
        }

        /// <summary>
        /// Runs the same approval logic as the finishing-step save, using the base TaskID.
        /// </summary>
        public override string Approved()
        {
            return DoApproved(TaskID.ToString());
        }

        /// <summary>
        /// If the task has no flow row, nothing is written and the result is still an empty string.
        /// </summary>
        private string DoBusiness(string TaskID)
        {
            DataTable dt = new DataTable();
            ParameterList pl = new ParameterList();
            pl.addParameter("@TaskID", SqlDbType.Int, 4, TaskID);
            DataSource.Query("select PaymentID from Project_ProjectPayment_Flow where TaskID = @TaskID", pl, dt);
            if (dt != null && dt.Rows.Count > 0)
            {
                string paymentID = dt.Rows[0]["PaymentID"].ToString();
                StringBuilder sql = new StringBuilder();
                // With xact_abort on, a runtime error in any statement rolls back the whole batch,
                // so a payment is never left in state 1 with a half-built detail copy.
                sql.Append("set xact_abort on \r\n");
                sql.Append("begin transaction \r\n");
                // This sets state 1 and links the payment to the task. The delete that follows
                // clears any earlier copy for the task, so a repost replaces rows instead of
                // duplicating them.
                sql.AppendFormat("update Project_ProjectPayment set BusinessState=1,TaskID=@TaskID where ID={0} \r\n", paymentID);
                //插入明细表
                sql.Append("delete from Project_ProjectPayment_Flow_Detail where TaskID = @TaskID \r\n");
                sql.Append("insert into Project_ProjectPayment_Flow_Detail( \r\n");
                sql.Append("TaskID,PaymentID,DetailID,UseType,Payee,InvoiceCompany,PayeeBank,PayeeAccount,PayType, \r\n");
                sql.Append("PayableTotal,PayedTotal,InvoiceTotal,DebtTotal,Invoice,ApplyAmount,Remark) \r\n");
                // DetailID keeps the source detail row's ID for the later write-back. UseType and
                // PayType are stored as display names from System_ParamValue under two fixed
                // parameter types. The left joins keep rows whose code has no match, leaving the
                // name null.
                sql.Append("select TaskID=@TaskID,p.PaymentID,DetailID=p.ID,UseType=s1.ParamValueName,Payee,InvoiceCompany,PayeeBank,PayeeAccount, \r\n");
                sql.Append("PayType=s2.ParamValueName,PayableTotal,PayedTotal,InvoiceTotal,DebtTotal,Invoice,ApplyAmount,p.Remark \r\n");
                sql.Append("from Project_ProjectPayment_Detail p \r\n");
                sql.Append("left join System_ParamValue s1 on p.UseType = s1.ParamValue and s1.ParamTypeID = 201065 \r\n");
                sql.Append("left join System_ParamValue s2 on p.PayType = s2.ParamValue and s2.ParamTypeID = 201070 \r\n");
                sql.AppendFormat("where p.PaymentID={0} \r\n", paymentID);
                sql.Append("commit transaction \r\n");
                ReturnCode rc = DataSource.Execute(sql.ToString(), pl);
                // This failure message carries no database summary.
                if (rc.Code < 0) return "处理付款明细失败！";
            }
            return "";
        }

        /// <summary>
        /// Sets state 2 and sets ApproveMoney to the sum of the copied ApproveAmount values, or 0
        /// when there are none. It then copies ActualPayDate and ApproveAmount back to the source
        /// details through DetailID. The payment update matches on Project_ProjectPayment.TaskID,
        /// which DoBusiness set at post.
        /// </summary>
        private string DoApproved(string TaskID)
        {
            StringBuilder sql = new StringBuilder();
            sql.Append("begin transaction \r\n");
            sql.Append("update Project_ProjectPayment set BusinessState=2, \r\n");
            sql.Append("ApproveMoney=ISNULL((select SUM(ApproveAmount) from Project_ProjectPayment_Flow_Detail where TaskID=@TaskID),0) \r\n");
            sql.Append("where TaskID = @TaskID \r\n");
            sql.Append("update a set a.ActualPayDate = b.ActualPayDate, a.ApproveAmount = b.ApproveAmount \r\n");
            sql.Append("from Project_ProjectPayment_Detail a inner join Project_ProjectPayment_Flow_Detail b on a.ID = b.DetailID \r\n");
            sql.Append("where b.TaskID = @TaskID \r\n");
            sql.Append("insert into Project_FundsRecord(ProjectID,FundsName,ContractID,FundsType,ReportMoney,PaidDate,IsPay,PayUnit,BankName, \r\n");
            sql.Append("BankAccount,Remark,CreateDateTime,CreateUserID,UpdateDateTime,UpdateUserID) select p.ProjectID, \r\n");
            sql.Append("FundsName=(select top 1 PaymentName from Project_ProjectPayment_Flow where TaskID=@TaskID), \r\n");
            // Funds records are made only for details whose UseType is '1' or '2'. '1' maps to
            // FundsType 2, '2' maps to 1, and ContractID is fixed at -1.
            sql.Append("-1,case d.UseType when '1' then 2 when '2' then 1 end as FundsType,f.ApproveAmount as ReportMoney, \r\n");
            sql.Append("f.ActualPayDate as PaidDate,IsPay=1,f.Payee as PayUnit,f.PayeeBank as BankName,f.PayeeAccount as BankAccount,f.Remark, \r\n");
            sql.Append("CreateDateTime=GETDATE(),CreateUserID=@UserID,UpdateDateTime=GETDATE(),UpdateUserID=@UserID \r\n");
            sql.Append("from Project_ProjectPayment_Flow_Detail f \r\n");
            sql.Append("left join Project_ProjectPayment p on f.PaymentID = p.ID \r\n");
            sql.Append("left join Project_ProjectPayment_Detail d on f.DetailID = d.ID \r\n");
            sql.Append("where d.UseType in ('1','2') and f.TaskID = @TaskID \r\n");
            sql.Append("commit transaction \r\n");

            ParameterList pl = new ParameterList();
            pl.addParameter("@TaskID", System.Data.SqlDbType.Int, 4, TaskID);
            // The current system user is recorded as both creator and updater of the funds
            // records.
            pl.addParameter("@UserID", System.Data.SqlDbType.BigInt, 8, COSystemLib.Ado.SystemUsers.UserID);
            ReturnCode rc = DataSource.Execute(sql.ToString(),pl);
            if (rc.Code < 0) return "更新付款信息失败：" + rc.Summary;
            else return "";
        }
    }
}
