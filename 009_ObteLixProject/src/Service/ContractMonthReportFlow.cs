/*
 * Workflow handler for the project contract fill-in process. When a flow instance finishes,
 * DoCustomBusiness first copies the task's contract detail rows into the project and contract
 * tables within one SQL transaction. If that succeeds, it rebuilds the task's fund plan rows from
 * a delimited string stored with the flow. Approved rebuilds only the fund plan. InsertFundPlan
 * deletes the task's existing plan rows before inserting, so repeated calls replace rows instead
 * of adding duplicates. The current user is read from HttpContext.Current.Session, so fund plan
 * writes need a web request.
 */
using System;
using System.Linq;
using System.Text;
using COSystemLib.BPMWorkFlow;
using System.Xml;
using COSystemLib;
using COSystemLib.Base;
using COSystemLib.Ado;
using System.Data;
using System.Web;

namespace ObteLix.Project.Service
{
    public class ContractMonthReportFlow : CustomBPMHandler
    {
        /// <summary>
        /// 项目月份填报流程服务
        /// </summary>
        public ContractMonthReportFlow()
        {
            // The parameterless and task-only constructors fix the process name; the two-argument
            // constructor takes it from the caller.
            processName = "项目合同填报流程";
        }

        /// <summary>
        /// 项目月份填报流程服务
        /// </summary>
        /// <param name="taskid">流程实例任务ID</param>
        public ContractMonthReportFlow(int taskid)
            : base(taskid)
        {
            processName = "项目合同填报流程";
        }

        /// <summary>
        /// 项目月份填报流程服务
        /// </summary>
        /// <param name="taskid">流程实例任务ID</param>
        /// <param name="processName">流程实例名称</param>
        public ContractMonthReportFlow(int taskid, string processName)
            : base(taskid, processName)
        {

        }

        #region 自定义流程业务开始

        /// <summary>
        /// 自定义流程业务接口，定义成功通过执行结束的业务处理
        /// </summary>
        /// <param name="TaskID">BPM流程任务ID</param>
        /// <param name="StepID">BPM环节步骤ID</param>
        /// <param name="Method">BPM工作流处理方法</param>
        /// <param name="IsFinished">BPM流程实例是否结束</param>
        /// <param name="doc">BPM表单Xml</param>
        /// <returns>返回业务处理后的文本信息（如无具体信息则返回空""）</returns>
        public override string DoCustomBusiness(string TaskID, string StepID, string Method, string IsFinished, XmlDocument doc, string isSaved)
        {
            //如果流程结束，数据保存到相应的业务表
            if (IsFinished.Equals("1"))
            {
                // Uses the handler's int taskID field, while InsertFundPlan receives the TaskID
                // string argument. A negative code stops the flow before any fund plan is written,
                // and its summary becomes the handler's message.
                ReturnCode rc=UpdateProjectContractInfo(taskID);
                if (rc.Code < 0)
                {
                    return rc.Summary;
                }

                // Returns an empty string on success, or an error text when the plan detail is
                // malformed.
                return InsertFundPlan(TaskID);
            }

            return "";
        }
        #endregion


        /// <summary>
        /// Rebuilds the fund plan for this task without touching the project or contract tables.
        /// </summary>
        public override string Approved()
        {
            return InsertFundPlan(this.TaskID.ToString());
        }

        private ReturnCode UpdateProjectContractInfo(int taskId)
        {
            // Runs four updates, each followed by an @@ERROR check that rolls back and returns.
            // Projects whose detail ContractState is not 2 or 3 also get ProjectRate; those in 2
            // or 3 do not. Contracts of type 3 in state 2 or 3 receive number, state, money, name
            // and sign date, while all others receive only the state. Amounts are multiplied by
            // 10000, so a BidMoney of 12.5 is stored as 125000. The left joins leave a manager ID
            // null when no user has the given account.
            string sql = @"BEGIN TRANSACTION
		             UPDATE a 
		             SET a.BidDate= b.BidDate,
			            a.BidMoney = b.BidMoney*10000,
			            a.BidType = b.BidType,
			            a.BuildBeginDate = b.BuildBeginDate,
			            a.BuildEndDate = b.BuildEndDate,
			            a.BuildPeriod = b.BuildPeriod,
			            a.ContractManagerUserID = uc.UserID,
                        a.ProjectManagerUserID = up.UserID,
                        a.ProjectRate=b.ContractMoney*10000
		             FROM Project_ProjectInfo a,dbo.Project_ProjectContract_Detail b
                    left join System_Users uc on uc.Account = b.ContractManagerAccount
                    left join System_Users up on up.Account = b.ProjectManagerAccount
		             WHERE a.ID=b.ProjectID AND b.TaskID=@TaskID and b.ContractState not in (2,3)
                    IF @@ERROR>0 BEGIN ROLLBACK TRANSACTION RETURN END

                    UPDATE a 
		             SET a.BidDate= b.BidDate,
			            a.BidMoney = b.BidMoney*10000,
			            a.BidType = b.BidType,
			            a.BuildBeginDate = b.BuildBeginDate,
			            a.BuildEndDate = b.BuildEndDate,
			            a.BuildPeriod = b.BuildPeriod,
			            a.ContractManagerUserID = uc.UserID,
                        a.ProjectManagerUserID = up.UserID
		             FROM Project_ProjectInfo a,dbo.Project_ProjectContract_Detail b
                    left join System_Users uc on uc.Account = b.ContractManagerAccount
                    left join System_Users up on up.Account = b.ProjectManagerAccount
		             WHERE a.ID=b.ProjectID AND b.TaskID=@TaskID and  b.ContractState  in (2,3)
                    IF @@ERROR>0 BEGIN ROLLBACK TRANSACTION RETURN END
            		
		             UPDATE a 
		             SET a.ContractNumber= b.ContractNumber,
			             a.ContractState = b.ContractState,
			             a.ContractMoney = b.ContractMoney*10000,
			             a.ContractName = b.ContractName,
                         a.ContractSignDate=b.ContractSignDate
		             FROM dbo.Project_ContractInfo a,dbo.Project_ProjectContract_Detail b
		             WHERE a.ProjectID=b.ProjectID AND b.TaskID=@TaskID	and a.ID=b.ContractID
		             AND a.ContractType = 3 and b.ContractState in (2,3)
                    IF @@ERROR>0 BEGIN ROLLBACK TRANSACTION RETURN END

                UPDATE a 
		             SET a.ContractState = b.ContractState
		             FROM dbo.Project_ContractInfo a,dbo.Project_ProjectContract_Detail b
		             WHERE a.ProjectID=b.ProjectID AND b.TaskID=@TaskID	and a.ID=b.ContractID
		             AND a.ContractType = 3 and b.ContractState not in (2,3)
                    IF @@ERROR>0 BEGIN ROLLBACK TRANSACTION RETURN END
		             COMMIT TRANSACTION";

            ParameterList pl = new ParameterList();
            // The task ID is bound as an Int parameter.
            pl.addParameter("@TaskID", SqlDbType.Int, 0, taskId);

            return DataSource.Execute(sql, pl);
        }

        /// <summary>
        /// 生成预算生成单
        /// </summary>
        /// <param name="TaskID"></param>
        private string InsertFundPlan(string TaskID)
        {
            // Reads only the first flow row for the task. If there is no row or the detail is
            // empty, nothing is written and the method returns "".
            ParameterList queryParas = new ParameterList();
            queryParas.addParameter("@TaskID", SqlDbType.VarChar, 50, TaskID);

            DataTable dt = new DataTable();
            DataSource.Query("select StatMonth,FundPlanDetail from Project_ProjectContract_Flow where TaskID = @TaskID", queryParas, dt);

            if (dt != null && dt.Rows.Count > 0)
            {
                string statMonth = dt.Rows[0]["StatMonth"].ToString();
                string detail = dt.Rows[0]["FundPlanDetail"].ToString();

                if (!string.IsNullOrEmpty(detail))
                {

                    long userID = PublicFuction.CNullToInt64(HttpContext.Current.Session["UserID"]);
                    ParameterList planParas = new ParameterList();
                    planParas.addParameter("@TaskID", SqlDbType.VarChar, 50, TaskID);
                    planParas.addParameter("@StatMonth", SqlDbType.VarChar, 50, statMonth);
                    StringBuilder sb = new StringBuilder();
                    // With xact_abort on, a runtime error in any statement rolls back the delete
                    // and all inserts together.
                    sb.Append("set xact_abort on begin transaction ");

                    sb.AppendLine(" delete from Project_ProjectFundPlan where TaskID = @TaskID");

                    int stateID = 0;
                    // Records are split on the § separator, and empty segments, such as one after
                    // a trailing separator, are skipped. A record without exactly 17 fields
                    // returns an error before anything is executed, so earlier records are not
                    // written either.
                    string[] arr = detail.Split('§');
                    for (int i = 0; i < arr.Length; i++)
                    {
                        if (string.IsNullOrEmpty(arr[i]))
                        {
                            continue;
                        }
                        string[] items = arr[i].Split('∝');
                        if (items.Length != 17)
                        {
                            return "计划明细数据有误！";
                        }
                        // Field 14 is the project state. When it is above 1 it is stored as the
                        // finish rate in place of field 13; the business state is always 2
                        // (approved), since these rows are written only on approval or flow end.
                        stateID = items[14].CNullToInt();
                        // The parameter name carries the loop index, giving each record its own
                        // @ProjectIDn. Skipped segments still advance i, so the names stay unique.
                        planParas.addParameter("@ProjectID" + i, SqlDbType.VarChar, 50, items[15]);

                        // Fields 4 to 12 map in order to MaterialAmount through TotalOutput and
                        // are written as decimal literals. Field 15 is bound as the ProjectID
                        // parameter, and fields 0 to 3 and 16 are not used.
                        sb.Append(" insert into Project_ProjectFundPlan(TaskID,ProjectID,StatMonth,MaterialAmount,")
                            .Append("LabourAmount,OtherAmount,GuaranteeAmount,TaxAmount,ExpendAmount,IncomeAmount,")
                            .Append("MonthOutput,TotalOutput,FinishRate,BusinessState,ProjectState,CreateUserID,UpdateUserID) values(")
                            .Append("@TaskID,@ProjectID").Append(i).Append(",@StatMonth,")
                            .Append(items[4].CNullToDec()).Append(",")
                            .Append(items[5].CNullToDec()).Append(",")
                            .Append(items[6].CNullToDec()).Append(",")
                            .Append(items[7].CNullToDec()).Append(",")
                            .Append(items[8].CNullToDec()).Append(",")
                            .Append(items[9].CNullToDec()).Append(",")
                            .Append(items[10].CNullToDec()).Append(",")
                            .Append(items[11].CNullToDec()).Append(",")
                            .Append(items[12].CNullToDec()).Append(",")
                            .Append((stateID > 1 ? items[14] : items[13]).CNullToDec()).Append(",")
                            .Append(2).Append(",")
                            .Append(items[14].CNullToInt()).Append(",")
                            .Append(userID).Append(",")
                            .Append(userID).Append(") \r\n");
                    }


                    sb.Append("commit transaction ");//结束事务处理

                    // The method then returns an empty string; the ReturnCode from Execute is not
                    // examined.
                    DataSource.Execute(sb.ToString(), planParas);
                }
            }

            return "";
        }

    }
}
