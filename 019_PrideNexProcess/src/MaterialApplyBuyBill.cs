/*
 * Runs the business side of a material purchase application workflow: on submission it freezes
 * budget amounts in an external finance service, an agile cost-control service and an
 * expense-report stored procedure, and links and flags the SH_MaterialApplyBuyBill row. Rejection,
 * deletion, recede, pick-back, abort and approval undo those freezes and update the row's check
 * and approval columns. The undo handlers run the steps in a fixed order, though some handlers
 * skip steps: external unfreeze through GetV9Data (when IsShowBudget), expense-report reversal,
 * agile unfreeze through AgileWorkFlowAction, then an UpdateRecord overload. The first non-empty
 * message stops the chain and becomes the handler's return value. The two feature flags are read
 * from system parameters once for each handler instance.
 */
using System;
using System.Web;
using System.Linq;
using System.Xml;
using System.Data;
using System.Data.SqlClient;
using COSystemLib;
using COSystemLib.Base;
using COSystemLib.Ado;
using COSystemLib.BPMWorkFlow;
using System.Collections;
using Business;
using Obtelix.Interface;
using WyglClass.BudgetManage;
using WyglClass.HumanResource;
using Newtonsoft.Json.Linq;
using Obtelix.Facade.Finance;
using System.Text;

namespace PrideNex.Process
{
    /// <summary>
    /// Workflow event handler for the material purchase application form; each override returns ""
    /// on success and an error message otherwise.
    /// </summary>
    public class MaterialApplyBuyBill : CustomBPMHandler
    {
        #region 日志函数 +AddLog(string msg)
        /// <summary>
        /// Writes msg to System_OperationLog under the current user, with a blank IP and TypeID 0;
        /// it is used to record swallowed expense-report failures and every budget request and
        /// reply in GetV9Data.
        /// </summary>
        private void AddLog(string msg)
        {
            string sql = @"INSERT INTO dbo.System_OperationLog( UserID ,Summary ,OperatorDate ,IP ,TypeID )
                            VALUES (@UserID,@Summary,GETDATE(),'',0)";
            ParameterList p = new ParameterList();
            p.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            p.addParameter("@Summary", SqlDbType.VarChar, 0, msg);
            DataSource.Execute(sql, p);
        }
        #endregion

        /// <summary>
        /// 是否启用敏捷成本管控
        /// </summary>
        public bool IsAgileCostControl = new SystemParamValue().getParamValue("30502020", "5") == "1";

        /// <summary>
        /// 是否启动预算
        /// </summary>
        public bool IsShowBudget = new SystemParamValue().getParamValue("30502020", "95") == "1";

        /// <summary>
        /// Each constructor sets processName to "" after the base constructor has run.
        /// </summary>
        public MaterialApplyBuyBill() : base()
        {
            processName = "";
        }

        public MaterialApplyBuyBill(int taskid) : base(taskid)
        {
            processName = "";
        }

        public MaterialApplyBuyBill(int taskid, string processName) : base(taskid, processName)
        {
            processName = "";
        }

        /// <summary>
        /// 驳回
        /// </summary>
        /// <param name="fromBPM">是否在BPM流程中执行</param>
        public override string Reject(bool fromBPM)
        {
            // The external unfreeze runs first, so a reply other than "0000" returns before the
            // expense report, the agile service or the bill row are touched.
            if (IsShowBudget)
            {
                //调用原子服务解冻预算
                var json = GetV9Data("Fin_ForeignBudget_UnFrozen", TaskID.ToString());
                if (json.NWRespCode != "0000")
                {
                    return "解冻预算执行出错，错误码，【" + json.NWRespCode + "】，错误信息" + json.NWErrMsg;
                }
            }

            // Action 1 reverses the expense-report freeze; failures inside are only logged, so
            // they never stop the rejection.
            ApplyBuyBillExpenseReport(TaskID.ToString(), 1);
            // Returns "" when agile cost control is off or the unfreeze succeeded; any other text
            // is an error from that service.
            string err = AgileWorkFlowAction();
            if (err != "")
            {
                return err;
            }

            // The (int, string) overload finds the bill through the form table by TaskID; "Reject"
            // sets IsCheck 1 and ApproveResult 0 and stamps the current user and time as checker
            // and approver. Code 100 counts as success.
            ReturnCode r = UpdateRecord(Convert.ToInt32(TaskID), "Reject");
            if (r.Code != 100)
            {
                return r.Message;
            }
            return "";
        }


        /// <summary>
        /// 撤销申请
        /// </summary>
        /// <param name="fromBPM">是否在BPM流程中执行</param>
        public override string TaskDelete(bool fromBPM)
        {
            // Same unfreeze guard as Reject, so a failed external unfreeze leaves the bill
            // attached to the task.
            if (IsShowBudget)
            {
                //调用原子服务解冻预算
                var json = GetV9Data("Fin_ForeignBudget_UnFrozen", TaskID.ToString());
                if (json.NWRespCode != "0000")
                {
                    return "解冻预算执行出错，错误码，【" + json.NWRespCode + "】，错误信息" + json.NWErrMsg;
                }
            }

            ApplyBuyBillExpenseReport(TaskID.ToString(), 1);
            string err = AgileWorkFlowAction();
            if (err != "")
            {
                return err;
            }

            // "Delete" sets TaskID and IsCheck back to 0, clears the check and approval dates and
            // users, and sets ApproveResult to 100, which detaches the bill from this task.
            ReturnCode r = UpdateRecord(Convert.ToInt32(TaskID), "Delete");
            if (r.Code != 100)
            {
                return r.Message;
            }
            return "";
        }

        /// <summary>
        /// 收回重办
        /// </summary>
        /// <param name="fromBPM">是否在BPM流程中执行</param>
        public override string RecedeRestart(bool fromBPM)
        {
            // Recede follows the same sequence as Reject but only resets IsCheck.
            if (IsShowBudget)
            {
                //调用原子服务解冻预算
                var json = GetV9Data("Fin_ForeignBudget_UnFrozen", TaskID.ToString());
                if (json.NWRespCode != "0000")
                {
                    return "解冻预算执行出错，错误码，【" + json.NWRespCode + "】，错误信息" + json.NWErrMsg;
                }
            }

            ApplyBuyBillExpenseReport(TaskID.ToString(), 1);
            string err = AgileWorkFlowAction();
            if (err != "")
            {
                return err;
            }

            // "RecedeRestart" sets IsCheck back to 0 and leaves the approval columns as they are.
            ReturnCode r = UpdateRecord(Convert.ToInt32(TaskID), "RecedeRestart");
            if (r.Code != 100)
            {
                return r.Message;
            }
            return "";
        }

        /// <summary>
        /// 撤回重办
        /// </summary>
        /// <param name="fromBPM">是否在BPM流程中执行</param>
        public override string PickBackRestart(bool fromBPM)
        {
            // Pick-back unfreezes both budgets but does not call ApplyBuyBillExpenseReport with
            // action 1, so the expense-report freeze stays in place.
            if (IsShowBudget)
            {
                //调用原子服务解冻预算
                var json = GetV9Data("Fin_ForeignBudget_UnFrozen", TaskID.ToString());
                if (json.NWRespCode != "0000")
                {
                    return "解冻预算执行出错，错误码，【" + json.NWRespCode + "】，错误信息" + json.NWErrMsg;
                }
            }

            string err = AgileWorkFlowAction();
            if (err != "")
            {
                return err;
            }

            // The reset uses the same "RecedeRestart" update as RecedeRestart.
            ReturnCode r = UpdateRecord(Convert.ToInt32(TaskID), "RecedeRestart");
            if (r.Code != 100)
            {
                return r.Message;
            }
            return "";
        }



        /// <summary>
        /// 中止流程
        /// </summary>
        /// <param name="fromBPM">是否在BPM流程中执行</param>
        public override string Abort(bool fromBPM)
        {
            // Abort only unfreezes the external budget; the agile freeze, the expense report and
            // the bill row are left unchanged.
            if (IsShowBudget)
            {
                //调用原子服务解冻预算
                var json = GetV9Data("Fin_ForeignBudget_UnFrozen", TaskID.ToString());
                if (json.NWRespCode != "0000")
                {
                    return "解冻预算执行出错，错误码，【" + json.NWRespCode + "】，错误信息" + json.NWErrMsg;
                }
            }

            return "";
        }

        /// <summary>
        /// 当前步骤已审批通过，该方法启动一个线程执行，which must be implement
        /// </summary>
        /// <param name="stepid">已通过审批的步骤的ID，与数据库表BPMInstProcSteps的StepID一致</param>
        public override string StepApproved(int stepid)
        {
            // No work is done when a single step is approved.
            return "";
        }

        /// <summary>
        /// 退回事件处理
        /// </summary>
        /// <param name="fromBPM">是否在BPM流程中执行</param>
        /// <param name="fromStepID">目标步骤来自哪个步骤(连线)</param>
        /// <param name="toStepIDs">退回到哪些步骤</param>
        public override string RecedeBack(bool fromBPM, int fromStepID, int[] toStepIDs)
        {
            // Only the first target step is examined, so toStepIDs needs at least one element; its
            // node name comes from the BPM instance step table.
            string sql = " select NodeName from " + BPMDBSetting.DBName + @"..BPMInstProcSteps a where a.StepID=" + toStepIDs[0];
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            // If the step is not found, or the return goes to any node other than "开始", nothing is
            // undone and "" is returned.
            if (dt.Rows.Count == 1)
            {
                string nodeName = PublicFuction.CNullToStr(dt.Rows[0][0]).Trim();
                if (nodeName.Equals("开始"))
                {
                    // A return to the start node is treated like a recede: external unfreeze,
                    // expense-report reversal, agile unfreeze, then IsCheck reset to 0.
                    if (IsShowBudget)
                    {
                        //调用原子服务解冻预算
                        var json = GetV9Data("Fin_ForeignBudget_UnFrozen", TaskID.ToString());
                        if (json.NWRespCode != "0000")
                        {
                            return "解冻预算执行出错，错误码，【" + json.NWRespCode + "】，错误信息" + json.NWErrMsg;
                        }
                    }

                    ApplyBuyBillExpenseReport(TaskID.ToString(), 1);
                    string err = AgileWorkFlowAction();
                    if (err != "")
                    {
                        return err;
                    }

                    ReturnCode r = UpdateRecord(Convert.ToInt32(TaskID), "RecedeRestart");
                    if (r.Code != 100)
                    {
                        return r.Message;
                    }
                }
            }
            return "";
        }

        /// <summary>
        /// 自定义业务处理，在提交时调用，which must be implement, 默认直接返回true
        /// </summary>
        /// <param name="TaskID">任务ID, C#端可用Convert.ToInt32转换为整型</param>
        /// <param name="StepID">于当前操作相关联的步骤ID,如果是发起动作则StepID为空，C#端可用Convert.ToInt32转换为整型</param>
        /// <param name="Method">在提交时点击的按钮所定义的方法名，如果未定义或找不到定义的方法名，则为Submit</param>
        /// <param name="IsFinished">在提交时要进行的处理，0：保存、1：完成</param>
        /// <param name="doc">表单数据</param>
        /// <returns>true：成功、false：失败</returns>
        public override string DoCustomBusiness(string TaskID, string StepID, string Method, string IsFinished, XmlDocument doc, string isSaved)
        {
            // Either node can be null when the posted form lacks the field; later checks handle
            // null before reading InnerText.
            XmlNode nodeRecordID = doc.SelectSingleNode("XForm/FormData/BPM_标准_物料申购审核/RecordID");
            XmlNode nodeIsEditMaterial = doc.SelectSingleNode("XForm/FormData/BPM_标准_物料申购审核/IsEditMaterial");
            // The expense-report freeze (action 0) runs on every submit call, saving or finishing,
            // before any other check, and its failures are only logged.
            ApplyBuyBillExpenseReport(TaskID, 0);

            // The external freeze happens on the first launch (empty StepID) and again whenever
            // the form is resubmitted from the "开始" step, such as after a return to start.
            if ((StepID == "" || (StepID != "" && base.StepName == "开始")) && IsShowBudget)
            {
                //调用原子服务冻结预算
                var json = GetV9Data("Fin_ForeignBudget_Frozen", TaskID);
                if (json.NWRespCode != "0000")
                {
                    return "冻结预算执行出错，错误码，【" + json.NWRespCode + "】，错误信息" + json.NWErrMsg;
                }
            }

            #region 敏捷接口——发起申请时冻结成本控制费用
            // The agile freeze runs only on the first launch, not on resubmission from the start
            // step. It reads the first row of getProcessData, so the task must already have a form
            // row.
            if (StepID == "" && IsAgileCostControl)
            {
                DataTable dt = getProcessData(TaskID.ToString());
                // Builds a one-element JSON array by concatenation, e.g.
                // [{"PlanID":"7","ItemCode":"A1","ItemName":"x","Money":"100","ForeignID":"<TaskID>","Detail":"<Remarks>"}].
                // The whole string is then URL-encoded into the Detail field.
                string detail = "[{";

                detail += "\"PlanID\":\"" + PublicFuction.CNullToStr(dt.Rows[0]["BudgetPlanID"]) + "\",";
                detail += "\"ItemCode\":\"" + PublicFuction.CNullToStr(dt.Rows[0]["BudgetItemCode"]) + "\",";
                detail += "\"ItemName\":\"" + PublicFuction.CNullToStr(dt.Rows[0]["BudgetItemName"]) + "\",";
                detail += "\"Money\":\"" + PublicFuction.CNullToStr(dt.Rows[0]["Money"]) + "\",";
                detail += "\"ForeignID\":\"" + TaskID + "\",";
                detail += "\"Detail\":\"" + PublicFuction.CNullToStr(dt.Rows[0]["Remarks"]) + "\"";

                detail += "}]";

                Hashtable val = new Hashtable();
                val.Add("TaskID", TaskID);
                val.Add("Num", PublicFuction.CNullToStr(dt.Rows[0]["Number"]));
                val.Add("Detail", HttpUtility.UrlEncode(detail));

                var agile = new AgileCostControl();
                var result = agile.sendRequest("Fin_ForeignBudget_Frozen", val);
                // A non-empty reply is treated as an error and returned, so the bill row is
                // neither linked nor flagged.
                if (!string.IsNullOrEmpty(result))
                {
                    return result;
                }
            }
            #endregion

            // Save path (IsFinished "0"): it needs a non-empty RecordID and a real TaskID ("" and
            // "-1" are skipped). It stores the task on the bill, then sets IsCheck.
            if (IsFinished.Equals("0") && nodeRecordID != null && !nodeRecordID.InnerText.Equals("") && !TaskID.Equals("") && !TaskID.Equals("-1"))
            {
                // Convert.ToInt32 throws if RecordID is not numeric, and the exception is not
                // caught here.
                int id = Convert.ToInt32(nodeRecordID.InnerText);
                ReturnCode r = UpdateRecordInfo(id, Convert.ToInt32(TaskID));
                if (r.Code != 100)
                {
                    return r.Message;
                }

                // IsEditMaterial "0", empty or absent gives IsCheck 2; "1" gives IsCheck 0; any
                // other value leaves IsCheck unchanged after the TaskID link.
                if (nodeIsEditMaterial != null)
                {
                    if (nodeIsEditMaterial.InnerText.Equals("0") || nodeIsEditMaterial.InnerText.Equals(""))
                    {
                        ReturnCode r1 = UpdateRecord(id, 2, TaskID, StepID);
                        if (r1.Code != 100)
                        {
                            return r1.Message;
                        }
                    }
                    else if (nodeIsEditMaterial.InnerText.Equals("1"))
                    {
                        ReturnCode r1 = UpdateRecord(id, 0, TaskID, StepID);
                        if (r1.Code != 100)
                        {
                            return r1.Message;
                        }
                    }
                }
                else
                {
                    ReturnCode r1 = UpdateRecord(id, 2, TaskID, StepID);
                    if (r1.Code != 100)
                    {
                        return r1.Message;
                    }
                }
            }
            // Finish path (IsFinished "1"): both budgets are unfrozen first. The five-argument
            // UpdateRecord then marks the bill approved with result 1, and it may also copy check
            // prices or generate purchase bills, depending on system parameters.
            if (IsFinished.Equals("1") && nodeRecordID != null && !nodeRecordID.InnerText.Equals(""))
            {
                if (IsShowBudget)
                {
                    //调用原子服务解冻预算
                    var json = GetV9Data("Fin_ForeignBudget_UnFrozen", TaskID.ToString());
                    if (json.NWRespCode != "0000")
                    {
                        return "解冻预算执行出错，错误码，【" + json.NWRespCode + "】，错误信息" + json.NWErrMsg;
                    }
                }

                string err = AgileWorkFlowAction();
                if (err != "")
                {
                    return err;
                }

                int ApproveResult = 1;  //1审批同意

                int id = Convert.ToInt32(nodeRecordID.InnerText);
                ReturnCode r = UpdateRecord(id, 1, TaskID, StepID, ApproveResult);
                if (r.Code != 100)
                {
                    return r.Message;
                }
            }

            return "";
        }

        #region 更新 申购审核 方法



        /// <summary>
        /// Stores taskId on the bill row with ID id; both values are passed as SQL parameters.
        /// </summary>
        private ReturnCode UpdateRecordInfo(int id, int taskId)
        {
            string sql = @"update SH_MaterialApplyBuyBill set TaskID=@TaskID where ID=@RecordID";
            ParameterList pl = new ParameterList();
            pl.addParameter("@TaskID", SqlDbType.Int, 0, taskId);
            pl.addParameter("@RecordID", SqlDbType.BigInt, 0, id);
            return DataSource.Execute(sql, pl);
        }



        /// <summary>
        /// 仅更新 SH_MaterialApplyBuyBill
        /// </summary>
        /// <param name="id"></param>
        /// <param name="Status"></param>
        /// <param name="TaskID"></param>
        /// <param name="StepID"></param>
        /// <returns></returns>
        private ReturnCode UpdateRecord(int id, int Status, string TaskID, string StepID)
        {
            // This overload changes only IsCheck for bill id, with Status and id passed as
            // parameters.
            SystemParamValue pv = new SystemParamValue();
            string _dbName2 = pv.getParamValue("100801", "2"); //财务库
            string sql = "";
            sql += " declare @UserID bigint ";
            sql += "  select @UserID=" + SystemUsers.UserID + " ";
            sql += " update SH_MaterialApplyBuyBill set IsCheck=@Status where ID=@RecordID";

            ParameterList pl = new ParameterList();
            pl.addParameter("@Status", SqlDbType.Int, 0, Status);
            pl.addParameter("@RecordID", SqlDbType.BigInt, 0, id);
            return DataSource.Execute(sql, pl);
        }

        /// <summary>
        /// 更新记录  状态 ：0发起，1审批通过，2驳回
        /// </summary>
        /// <param name="id"></param>
        /// <param name="Status"></param>
        /// <param name="TaskID"></param>
        /// <param name="StepID"></param>
        /// <returns></returns>
        private ReturnCode UpdateRecord(int id, int Status, string TaskIDstring, string StepID,int ApproveResult)
        {
            // Builds one batch that stamps IsCheck, check and approval dates and the current user
            // as checker and approver. ApproveResult is written into the SQL text and the
            // remaining values go as parameters.
            SystemParamValue pv = new SystemParamValue();
            string _dbName2 = pv.getParamValue("100801", "2"); //财务库
            string sql = "";
            sql += " declare @UserID bigint ";
            sql += "  select @UserID=" + SystemUsers.UserID + " ";
            sql += " update SH_MaterialApplyBuyBill set IsCheck=@Status,CheckDate=getdate(),CheckerID=@UserID,ApproveDate=getdate(),ApproveResult=" + ApproveResult + ",ApproverID=@UserID where ID=@RecordID;";
            // When parameter 3050201515/1 is "1", each detail line's Price is overwritten with
            // CheckPrice, using 0 where CheckPrice is null.
            if(new SystemParamValue().getParamValue("3050201515", "1") == "1")
            {
                sql += " update SH_MaterialApplyBuyBillDetail set Price=IsNull(CheckPrice,0) where MaterialApplyBuyBillID=@RecordID;";
            }
            ParameterList pl = new ParameterList();
            //老项目使用，正常情况下，暂时不启用
            if (new SystemParamValue().getParamValue("30502020", "109") == "1") 
            {
                //如果申请单已通过，则自动生成对应的采购单
                sql += " declare @MaterialBuyBillID int ";
                // The statements added below join the same batch, so the update and all generated
                // purchase bills run in a single Execute call.
                var dt = new DataTable();
                var dtsql = "select * from SH_MaterialApplyBuyBill where ID=" + id + "";
                DataSource.Query(dtsql, null, dt);
                //get order by supplier
                var dtsupp = new DataTable();
                // Groups the application's detail lines by PurveyID, summing TotalPrice into
                // BuyPrice and Mount into BuyCount; each group becomes one purchase bill header.
                var dtsuppsql = "select sum(TotalPrice) BuyPrice,sum(Mount) BuyCount,PurveyID,max(Purvey) Purvey from SH_MaterialApplyBuyBillDetail where MaterialApplyBuyBillID=" + id + "  group by PurveyID ";
                DataSource.Query(dtsuppsql, null, dtsupp);
                if (dtsupp != null && dtsupp.Rows.Count > 0)
                {
                    int i = 0;
                    // Each supplier gets numbered parameters so names do not collide in the shared
                    // batch; with two suppliers the batch uses @BillNo1/@PurveyID1/@Purvey1 and
                    // @BillNo2/@PurveyID2/@Purvey2.
                    foreach (DataRow r in dtsupp.Rows)
                    {
                        var strBillno = "";
                        // A bill number is generated through GetRoleCode with code 30502050, with
                        // "&" removed, only when store-house bill numbers are not editable;
                        // otherwise BillNo is left empty.
                        if (!WyglClass.StoreHouse.StoreHouseBill.IsStoreHouseBillNoEditable())
                        {
                            strBillno = COSystemLib.Base.PublicFuction.GetRoleCode(null, "30502050").Replace("&", "");
                        }
                        i++;
                        pl.addParameter("@BillNo" + i, SqlDbType.VarChar, 0, strBillno);
                        pl.addParameter("@PurveyID" + i, SqlDbType.VarChar, 0, PublicFuction.CNullToStr(r["PurveyID"].ToString()));
                        pl.addParameter("@Purvey" + i, SqlDbType.NVarChar, 0, PublicFuction.CNullToStr(r["Purvey"].ToString()));
                        // The header copies department, store house and creator from the
                        // application, and takes receiver details from SH_StoreHouse through a
                        // left join. @@IDENTITY is captured at once into @MaterialBuyBillID so the
                        // next insert can attach its lines.
                        sql += "insert into SH_MaterialBuyBill(BillNo,DepartmentID,BuyDate,OperatorID,ContractNumber,ContractFileID,BuyPrice,BuyCount,PurveyID,PurveyName,PurveyUserName,	PurveyPhone,PurveyAddress,PurveyFax,BillState,Remark,CreateDateTime,CreateUserID,UpdateDateTime,UpdateUserID,PurveyTerm  ,StoreHouseID,StoreHouseName,InvoiceName,InvoiceType,MaterialReceiveUserName,MaterialReceiveUserID,MaterialReceiveUserPhone,MaterialReceiveAddress,PaymentWay,DeliveryDate,CompanyAddress,IdentificationNumber,OpeningBank,OpeningBankAccount,CompanyLinkPhone,HaveFollowUp,IsOverProof,OperatorPhone)"
                            + "select @BillNo" + i + ",sm.DepartmentID,getdate(),'" + SystemUsers.UserID.ToString() + "',null,null,'" + PublicFuction.CNullToDec(r["BuyPrice"]) + "','" + PublicFuction.CNullToDec(r["BuyCount"]) + "',@PurveyID" + i + ",@Purvey" + i + ",null,null,null,null,'0',null,getdate(),CreaterID,getdate(),CreaterID,0,sm.StoreHouseID,sm.StoreHouseName,null,null,ss.ConsigneeName,ss.ConsigneeID,ss.LinkPhone,ss.StoreHouseAddress,null,null,null,null,null,null,null,'0',null,null from SH_MaterialApplyBuyBill sm left join SH_StoreHouse ss on sm.StoreHouseID=ss.ID where sm.ID=@RecordID set @MaterialBuyBillID=@@IDENTITY";
                        // Copies that supplier's application lines into purchase detail lines
                        // under the new header, keeping the application header and line IDs.
                        // NoTaxPrice and NoTaxAmount are set to Price and TotalPrice.
                        sql += "  insert into SH_MaterialBuyBillDetail(MaterialBuyBillID,MaterialApplyBuyBillID,MaterialApplyBuyBillDetailID,MaterialID,BuyPrice,BuyMount,BuyTotalMoney,MaterialDeliveryDate,CreateUserID,UpdateUserID,Remark,TaxRate,NoTaxPrice,NoTaxAmount,PurveyID,PurveyChangeExplain,PriceChangeExplain,Usage,MaterialCategory,BigUnit,UnitExchangeRatio,StockAmount) select @MaterialBuyBillID,MaterialApplyBuyBillID,ID,MaterialID,Price,Mount,TotalPrice,null,'" + SystemUsers.UserID + "','" + SystemUsers.UserID + "',null,null,Price,TotalPrice,PurveyID,null,null,Usage,MaterialCategory,BigUnit,UnitExchangeRatio,StockAmount from SH_MaterialApplyBuyBillDetail where MaterialApplyBuyBillID=@RecordID and PurveyID=@PurveyID" + i + "; ";
                    }
                }
            }
            // @Status and @RecordID are added after the per-supplier parameters; they are shared
            // by every statement in the batch.
            pl.addParameter("@Status", SqlDbType.Int, 0, Status);
            pl.addParameter("@RecordID", SqlDbType.BigInt, 0, id);
            return DataSource.Execute(sql, pl);
        }

        private ReturnCode UpdateRecord(int TaskID, string TypeName)
        {
            SystemParamValue pv = new SystemParamValue();
            string _dbName2 = pv.getParamValue("100801", "2"); //财务库
            string sql = "";
            sql += " declare @RecordID bigint ";
            sql += " select @RecordID=RecordID from " + _dbName2 + "..BPM_标准_物料申购审核 a where a.TaskID=" + TaskID + " ";

            if (TypeName == "Reject")
            {
                // Reject records the current user as both checker and approver, with IsCheck 1 and
                // ApproveResult 0.
                sql += " declare @UserID bigint";
                sql += "  select @UserID=" + SystemUsers.UserID + " ";
                sql += " update SH_MaterialApplyBuyBill set IsCheck='1',CheckDate=getdate(),ApproveResult='0',ApproveDate=getdate(),ApproverID=@UserID,CheckerID=@UserID where ID=@RecordID ";

            }
            if (TypeName == "Delete")
                sql += " update SH_MaterialApplyBuyBill set TaskID='0',IsCheck='0',CheckDate=null,ApproveResult='100',ApproveDate=null,ApproverID=null,CheckerID=null where ID=@RecordID";

            if (TypeName == "RecedeRestart")
                sql += " update SH_MaterialApplyBuyBill set IsCheck='0' where ID=@RecordID";

            // The parameter list is empty because TaskID and the user ID are written straight into
            // the SQL text.
            ParameterList pl = new ParameterList();
            return DataSource.Execute(sql, pl);
        }
        #endregion

        /// <summary>
        /// 自定义的审批通过方法，which must be implement.
        /// </summary>
        public override string Approved()
        {
            // Final approval: both budgets are unfrozen before the bill is marked approved, and a
            // failure in either returns before the update.
            if (IsShowBudget)
            {
                //调用原子服务解冻预算
                var json = GetV9Data("Fin_ForeignBudget_UnFrozen", TaskID.ToString());
                if (json.NWRespCode != "0000")
                {
                    return "解冻预算执行出错，错误码，【" + json.NWRespCode + "】，错误信息" + json.NWErrMsg;
                }
            }

            string err = AgileWorkFlowAction();
            if (err != "")
            {
                return err;
            }

            SystemParamValue pv = new SystemParamValue();
            string _dbName2 = pv.getParamValue("100801", "2"); //财务库
            // The lookup here uses the BPM database (BPMDBSetting.DBName), while the (int, string)
            // UpdateRecord overload reads the form table through parameter 100801/2.
            string sql = " select RecordID from " + BPMDBSetting.DBName + @"..BPM_标准_物料申购审核 a where a.TaskID=" + TaskID;
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            int id = 0;
            // If the task does not map to exactly one form row, approval returns "" without
            // updating the bill.
            if (dt.Rows.Count == 1)
            {
                id = PublicFuction.CNullToInt(dt.Rows[0][0]);
                // Status 1 with ApproveResult 1; empty TaskID and StepID strings are passed.
                ReturnCode r = UpdateRecord(id, 1, "", "", 1);
                if (r.Code != 100)
                {
                    return r.Message;
                }
            }
            return "";
        }



        #region 敏捷成本管控接口

        /// <summary>
        /// 敏捷工作流驳回、撤销、收回重办、撤回重办——解冻敏捷成本管控费用
        /// </summary>
        /// <returns></returns>
        public string AgileWorkFlowAction()
        {
            // Sends the task's current workflow State with the unfreeze request; the task needs a
            // form row, because the first row of getProcessData is read without a count check.
            if (IsAgileCostControl)//敏捷成本管控
            {
                DataTable dt = getProcessData(TaskID.ToString());

                Hashtable val = new Hashtable();
                val.Add("TaskID", TaskID);
                val.Add("State", PublicFuction.CNullToStr(dt.Rows[0]["State"]));

                var agile = new AgileCostControl();
                var result = agile.sendRequest("Fin_ForeignBudget_UnFrozen", val);
                if (!string.IsNullOrEmpty(result))
                {
                    return result;
                }
            }

            return "";
        }

        /// <summary>
        /// 工单审核信息——敏捷工作流
        /// </summary>
        /// <param name="taskID">任务ID</param>
        /// <returns>数据集</returns>
        private DataTable getProcessData(string taskID)
        {
            // Joins the form table to the bill and to the BPM task table. Backslashes in the
            // remarks become full-width commas, and State is trimmed. The result carries the
            // number, amount, budget plan and item, and purchase level.
            SystemParamValue pv = new SystemParamValue();

            string sql = "SELECT Number,REPLACE(备注,'\\', '，') as Remarks,合计金额 as Money,RTRIM(LTRIM(c.State)) as State,b.BudgetPlanID,b.BudgetPlanName,b.BudgetItemCode,b.BudgetItemName,a.采购级别 FROM " + BPMDBSetting.DBName + @"..BPM_标准_物料申购审核 a 
                            LEFT JOIN SH_MaterialApplyBuyBill b ON a.RecordID = b.ID
                            LEFT JOIN " + BPMDBSetting.DBName + @"..BPMInstTasks c ON a.TaskID=c.TaskID
                            WHERE   a.TaskID=" + TaskID + " ";
            ParameterList pl = new ParameterList();

            DataTable dt = new DataTable();
            DataSource.Query(sql, pl, dt);
            return dt;
        }
        private DataTable getProcessData2(string TaskID)
        {
            SystemParamValue pv = new SystemParamValue();

            // Returns one row per budget plan and detail budget code, with the lines' TotalPrice
            // summed (nulls count as 0). Lines without a budget code, or bills without a plan, are
            // left out, so the result can be empty.
            string sql = @"SELECT Number,b.ApplyBuyDate,RTRIM(LTRIM(c.State)) as State,b.BudgetPlanID,b.BudgetPlanName,d.BudgetCode,d.BudgetName,SUM(ISNULL(d.TotalPrice,0)) BudgetPrice  FROM
                         " + BPMDBSetting.DBName + @"..BPM_标准_物料申购审核 a 
                         LEFT JOIN SH_MaterialApplyBuyBill b ON a.RecordID = b.ID
                         LEFT JOIN " + BPMDBSetting.DBName + @"..BPMInstTasks c ON a.TaskID=c.TaskID
                         LEFT JOIN SH_MaterialApplyBuyBillDetail d ON a.RecordID = d.MaterialApplyBuyBillID
                         WHERE   a.TaskID=@TaskID AND d.BudgetCode IS NOT NULL AND b.BudgetPlanID IS NOT NULL AND d.BudgetCode !='' AND b.BudgetPlanID !=''" + "\r\n                         GROUP BY Number,c.State,b.BudgetPlanID,b.BudgetPlanName,d.BudgetCode,d.BudgetName,b.ApplyBuyDate";
            ParameterList pl = new ParameterList();
            pl.addParameter("@TaskID", SqlDbType.Int, 0, PublicFuction.CNullToInt(TaskID));
            DataTable dt = new DataTable();
            DataSource.Query(sql, pl, dt);
            return dt;
        }
        /// <summary>
        /// 物料申购申请单
        /// </summary>
        /// <returns></returns>
        public void ApplyBuyBillExpenseReport(string TaskID, int Action)//Action 0 冻结  1解冻
        {
            // Skips the stored procedure for the two purchase levels "固定资产申购" and "商务车申购", and
            // runs it for all other levels. Action 0 freezes and 1 unfreezes.
            try
            {
                DataTable dt = getProcessData(TaskID);
                if (dt != null && dt.Rows.Count > 0)
                {
                    //固定资产申购和商务车申购 走另一套 报销统计
                    if (PublicFuction.CNullToStr(dt.Rows[0]["采购级别"]) == "固定资产申购" || PublicFuction.CNullToStr(dt.Rows[0]["采购级别"]) == "商务车申购")
                    {
                        return;
                    }
                }
                DataTable dtBudget = new DataTable();
                ParameterList p = new ParameterList();
                p.addParameter("@task_id", SqlDbType.Int, 0, PublicFuction.CNullToInt(TaskID));
                p.addParameter("@action", SqlDbType.Int, 0, Action);
                // Uses the session's UserID, or "1" when the session holds none.
                p.addParameter("@UserID", SqlDbType.BigInt, 0, System.Web.HttpContext.Current.Session["UserID"] != null ? System.Web.HttpContext.Current.Session["UserID"].ToString() : "1");
                DataSource.RunProc("BPM_Budget_ApplyBuyBill_ExpenseReport", p, dtBudget);
            }
            catch (Exception ex)
            {
                // Any exception, including a missing HTTP context, is logged and swallowed, so
                // callers cannot tell that the freeze or unfreeze failed.
                string m = string.Format("物料申购报销冻结TaskID={0} 失败," + ex.Message, TaskID);
                AddLog(m);
            }
        }


        /// <summary>
        /// 冻结解冻预算接口
        /// </summary>
        /// <param name="NWCode"></param>
        /// <param name="TaskID"></param>
        /// <returns></returns>
        private ReturnJson GetV9Data(string NWCode, string TaskID)
        {
            // Sends a freeze or unfreeze request for TaskID to the finance service and maps its
            // reply to a ReturnJson. NWCode chooses which fields are sent.
            var json = new ReturnJson();

            var dt = getProcessData2(TaskID.ToString());
            //支出费用子表明细
            int num = dt.Rows.Count;
            int cnt = 0;
            // With no budgeted detail lines there is nothing to freeze, so success "0000" is
            // returned without any HTTP call.
            if (num == 0)
            {
                json.NWRespCode = "0000";
                return json;
            }
            var d = new StringBuilder();
            //对接ERP接口
            TimeSpan ts = DateTime.Now - new DateTime(1970, 1, 1, 0, 0, 0, 0);
            // The request GUID is the number of milliseconds from 1970-01-01 to the local current
            // time, so two calls in the same millisecond share a value.
            string  EschId = Convert.ToInt64(ts.TotalMilliseconds).ToString();
            d.Append("[{");
            d.Append("'Request':{");
            d.Append("'Head': {");
            d.Append("'NWVersion': '01',");
            d.Append("'NWCode': '" + NWCode + "',");
            d.Append("'NWGUID': '" + EschId + "',");
            d.Append("'NWExID': '01'");

            d.Append("},");
            d.Append("'Data': {");
            d.Append("'TaskID': '" + TaskID + "',");



            // A freeze sends the bill number and the application date as yyyy-MM-dd; an unfreeze
            // sends the workflow State instead. Both read only the first row for these header
            // values.
            if (NWCode == "Fin_ForeignBudget_Frozen")
            {
                d.Append("'Num': '" + PublicFuction.CNullToStr(dt.Rows[0]["Number"]) + "',");
                d.Append("'loanDate': '" + Convert.ToDateTime(dt.Rows[0]["ApplyBuyDate"]).ToString("yyyy-MM-dd") + "',");
            }
            else if (NWCode == "Fin_ForeignBudget_UnFrozen")
            {
                d.Append("'State': '" + PublicFuction.CNullToStr(dt.Rows[0]["State"]) + "',");
            }



            d.Append("'Detail': [");
            // Only a freeze fills Detail; an unfreeze sends an empty Detail array.
            if (NWCode == "Fin_ForeignBudget_Frozen")
            {
                // cnt counts rows so the last object gets no trailing comma; with two rows the
                // array reads [{...},{...}].
                foreach (DataRow d1 in dt.Rows)
                {
                    cnt++;
                    d.Append("{");
                    // PlanID and Money are written unquoted as numbers, while ItemName is
                    // URL-encoded.
                    d.Append("'PlanID': " + d1["BudgetPlanID"].ToString() + ",");
                    d.Append("'ItemCode': '" + d1["BudgetCode"].ToString() + "',");
                    d.Append("'ItemName': '" + HttpUtility.UrlEncode(d1["BudgetName"].ToString()) + "',");
                    d.Append("'Money': " + d1["BudgetPrice"].ToString() + "");
                    if (cnt == num)
                    {
                        d.Append("}");
                    }
                    else
                    {
                        d.Append("},");
                    }
                }
            }
            d.Append("]");
            d.Append("}");
            d.Append("}");
            d.Append("}]");
            // The service address is parameter 9010050005/1 followed by a fixed service path.
            string route = new SystemParamValue().getParamValue("9010050005", "1") + "/ns-face-finance/service";

            string result = new DoHttpPost().PostHttp(route, d.ToString(), "application/json;charset=utf-8");
            // Every request and reply is written to the operation log.
            AddLog("冻结解冻触发，请求地址" + route + ",报文：" + d.ToString() + "；返回结果：" + result);
            try
            {
                // The reply must be a JSON array whose first element holds
                // Response.Data.NWRespCode and NWErrMsg. An empty array gives -1000 with the raw
                // reply; unparseable text or a missing field throws and is also mapped to -1000,
                // with the exception message prepended.
                JArray o = JArray.Parse(result);
                if (o.Count > 0)
                {
                    JObject o2 = JObject.Parse(o[0].ToString());
                    json.NWRespCode = o2["Response"]["Data"]["NWRespCode"].ToString();
                    json.NWErrMsg = o2["Response"]["Data"]["NWErrMsg"].ToString();
                }
                else
                {
                    json.NWRespCode = "-1000";
                    json.NWErrMsg = result.ToString();
                }
            }
            catch (Exception e)
            {
                json.NWRespCode = "-1000";
                json.NWErrMsg = e.Message + ":" + result.ToString();
            }
            return json;
        }

        /// <summary>
        /// Holds the finance service's reply code and message; bx backs NWErrMsg and bz backs
        /// NWRespCode, and both stay null until assigned. Callers treat only "0000" as success.
        /// </summary>
        public class ReturnJson
        {
            /// <summary>
            /// 返回内容
            /// </summary>
            private string bx;
            /// <summary>
            /// 返回码
            /// </summary>
            private string bz;

            /// <summary>
            /// 返回内容
            /// </summary>
            public string NWErrMsg { get => bx; set => bx = value; }
            /// <summary>
            /// 返回码
            /// </summary>
            public string NWRespCode { get => bz; set => bz = value; }

        }
        #endregion
    }
}
