/*
 * Serves a voucher interface: it looks up a bill by number, generates a voucher for it through a
 * stored procedure and pushes the receipt, and records the voucher status and paid amount reported
 * back. The three public ResponseData methods start from a success envelope ("0000") and switch it
 * to "4000" when an exception is caught or an update fails, putting results in Record. The
 * SQL-building helpers double single quotes in inserted values and write the full statement to the
 * operation log through InsertSystemLog before running it via COSystemLib.DataSource.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions; 

namespace SydeBex.BLL.OA
{  
    public class VoucherBudgetInfo
    {
        private static COSystemLib.Log.ILogger DBLog = new COSystemLib.Log.DBLogger();


        #region 生成单据对接

        /// <summary>
        /// 根据单据编号得到凭证状态
        /// </summary>
        /// <param name="Number">单据编号</param>
        /// <returns></returns>
        public ResponseData GetVoucherBudgetInfo(VoucherBudgetEntity e)
        {
            // The envelope is pre-filled as a success, so a number with no matching row returns
            // "0000" with an empty Record.
            ResponseData model = new ResponseData(); 

            model.Record = new List<object>() { };
            model.NWRespCode = "0000";
            model.NWErrMsg = "处理成功！";
            try
            {
                DataTable dt = GetVoucherBudgetByNumber(e.Number);
                if (dt != null && dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        QuerytVoucherResult querytvoucher = new QuerytVoucherResult();
                        // Number, Title, VoucherType and IsPush are the column aliases from
                        // GetVoucherBudgetByNumber; IsPush is "1" when a voucher record already
                        // exists and "0" otherwise.
                        querytvoucher.Number = dt.Rows[i]["Number"].ToString();
                        querytvoucher.Title = dt.Rows[i]["Title"].ToString();
                        querytvoucher.VoucherType = dt.Rows[i]["VoucherType"].ToString();
                        querytvoucher.IsPush = dt.Rows[i]["IsPush"].ToString();
                        model.Record.Add(querytvoucher);
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception detail is discarded, and rows added before the failure stay in
                // Record.
                model.NWRespCode = "4000";
                model.NWErrMsg = "处理失败！";
            }

            return model;
        }


        /// <summary>
        /// 根据单据编号生产凭证
        /// </summary>
        /// <returns></returns>
        public ResponseData AddVoucherBudget(VoucherBudgetEntity e)
        {
            ResponseData model = new ResponseData(); 
            model.Record = new List<object>() { };
            model.NWRespCode = "0000";
            model.NWErrMsg = "处理成功！"; 
            try
            {
                // The stored procedure's code decides the outcome handled below: 0 means
                // generated, 1001 already generated, and 1002 an empty audit date.
                COSystemLib.Base.ReturnCode rc = AddVoucherByNumber(e.Number, e.UserID);

                AddVoucherResult returnmessage = new AddVoucherResult();
                if (rc.Code == 0)
                {
                    // The push result is split as "flag|message". Example: "1|ok" gives ReturnCode
                    // "2", while "0|timeout" gives "1" with "timeout" appended. A result without
                    // "|" also gives "1", and a null result fails at Contains and lands in the
                    // catch.
                    string pushresult = new WyglClass.Charge.PushBillHH().PushReceipt(e.Number);
                    if (pushresult != "" && pushresult.Contains("|"))
                    {
                        string[] p = pushresult.Split('|');
                        if (p[0] == "1")
                        {
                            returnmessage.ReturnCode = "2";
                            returnmessage.ReturnMessage = "生成凭证并推送成功!";
                        }
                        else
                        {
                            returnmessage.ReturnCode = "1";
                            returnmessage.ReturnMessage = "生成凭证成功,推送凭证失败,失败信息:" + p[1];
                        }

                    }
                    else
                    {
                        returnmessage.ReturnCode = "1";
                        returnmessage.ReturnMessage = "凭证生成,推送凭证推送失败";
                    }

                }
                if (rc.Code == 1001)
                {
                    returnmessage.ReturnCode = "0";
                    returnmessage.ReturnMessage = "凭证单据已生成,请误重复操作!";
                }
                if (rc.Code == 1002)
                {
                    returnmessage.ReturnCode = "0";
                    returnmessage.ReturnMessage = "凭证生成失败,流程审核日期为空!";
                }
                // Codes other than 0, 1001 and 1002 still add an AddVoucherResult, with its fields
                // left unset.
                model.Record.Add(returnmessage);

            }
            catch (Exception ex)
            {
                model.NWRespCode = "4000";
                model.NWErrMsg = "处理失败！";
            }

            return model;

        }

        /// <summary>
        /// 根据凭证号回传凭证状态和回款金额
        /// </summary>
        /// <returns></returns>
        public ResponseData UpdateVoucherHH(ChargeCheckEntity e)
        {
            ResponseData model = new ResponseData();
            model.Record = new List<object>() { };
            model.NWRespCode = "0000";
            model.NWErrMsg = "处理成功！";
            try
            {
                COSystemLib.Base.ReturnCode rc = UpdateVoucherByVoucherNo(e.VoucherNo, e.ChargeStatus, e.ChargeCheckPaid);
                // Any code other than 100 from the update is reported as failure, even though no
                // exception occurred.
                if (rc.Code != 100)
                {
                    model.NWRespCode = "4000";
                    model.NWErrMsg = "处理失败！";
                }
            }
            catch (Exception ex)
            {
                model.NWRespCode = "4000";
                model.NWErrMsg = "处理失败！";
            }

            return model;
        }
        /// <summary>
        /// 根据单据编号得到记录表信息
        /// </summary>
        /// <param name="Number">单据编号</param>
        /// <returns></returns>
        public DataTable GetVoucherBudgetByNumber(string Number)
        {
            System.Text.StringBuilder bb = new System.Text.StringBuilder();
            // The BPM database name comes from a system parameter and falls back to "bpmdb"; it is
            // inserted unquoted as the prefix of the cross-database table names.
            string dbname = new COSystemLib.Ado.SystemParamValue().getParamValue("100801", "2");
            string DBBPM = "bpmdb";
            if (dbname != "")
            {
                DBBPM = dbname + "";
            }
            bb.Append("declare @ExpenseReportNum varchar(200) ");
            bb.Append("declare @ProcessName varchar(200) ");
            bb.Append("declare @IsCreart BIGINT=0 ");
            // A null number becomes an empty string, and single quotes are doubled before the
            // value is placed into the T-SQL variable.
            bb.Append("set @ExpenseReportNum='" + (Number ?? "").Replace("'", "''") + "' ");
            // Takes the process name from a finished BPM task with this serial number; if none
            // exists, @ProcessName stays NULL and the ELSE branch runs.
            bb.Append("select top 1 @ProcessName=ProcessName from " + DBBPM + "..[BPMInstTasks] with(nolock) where SerialNum=@ExpenseReportNum and FinishAt is not null ");
            // @IsCreart becomes 1 when a voucher record for this number already exists, and it is
            // returned as IsPush on every row.
            bb.Append("if exists(select 1 from Wygl_Charge_VoucherBudget_VerHH with(nolock)  where Number=@ExpenseReportNum) ");
            bb.Append("begin ");
            bb.Append("set @IsCreart=1 ");
            bb.Append("end ");
            //保证金退付或者租金应付退付的查询
            bb.Append("if(@ProcessName='保证金退付流程' or @ProcessName='退付审批流程') ");
            bb.Append("begin ");
            bb.Append("select a.Title as Title,a.Number as Number,t.ProcessName as VoucherType ,@IsCreart as IsPush From " + DBBPM + "..BPM_dd退款审批流程 a WITH(NOLOCK) ");
            bb.Append("Left Join " + DBBPM + "..BPMInstTasks t WITH(NOLOCK) on A.TaskID=t.TaskID ");
            bb.Append("where A.Number=@ExpenseReportNum ");
            bb.Append("end ");
            bb.Append("else ");
            bb.Append("begin ");
            //批量-报销费用报销退付流程的查询
            bb.Append("select a.标题 as Title,a.ExpenseReportNum as Number,t.ProcessName as VoucherType ,@IsCreart as IsPush From " + DBBPM + "..Budget_ExpenseReport a WITH(NOLOCK)  ");
            bb.Append("Left Join " + DBBPM + "..BPMInstTasks t WITH(NOLOCK) on A.TaskID=t.TaskID  ");
            bb.Append("where A.ExpenseReportNum=@ExpenseReportNum ");
            bb.Append("end ");
            // The whole statement, including the inserted number, is logged before it runs.
            InsertSystemLog("GetVoucherBudgetByNumber:" + bb.ToString());
            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(bb.ToString(), null, dt);
            return dt;
        }

        /// <summary>
        /// 根据凭证号,回传凭证状态和回款金额到记录表
        /// </summary>
        /// <param name="VoucherNo">凭证号</param>
        /// <param name="ChargeStatus">凭证状态：0-成功,3-处理中,大于0的数字或null 回执  失败</param>
        /// <param name="ChargeCheckPaid">回款金额</param>
        /// <returns></returns>
        public COSystemLib.Base.ReturnCode UpdateVoucherByVoucherNo(string VoucherNo, string ChargeStatus, string ChargeCheckPaid)
        {
            System.Text.StringBuilder bb = new System.Text.StringBuilder();
            // Status is inserted unquoted, so only an optionally negative integer is kept: "3"
            // gives ChargeStatus=3 and "-1" is kept, while "3.5", "" or null give the SQL literal
            // null.
            string status = Regex.IsMatch(ChargeStatus ?? "", @"^-?\d+$") ? ChargeStatus : "null";
            // The paid amount is stored as a quoted string with quotes doubled; null becomes an
            // empty string.
            bb.Append("UPDATE Wygl_Charge_VoucherBudget_VerHH SET ChargeStatus=" + status + ",ChargeCheckPaid='" + (ChargeCheckPaid ?? "").Replace("'", "''") + "' ");
            bb.Append("where VoucherNo='" + (VoucherNo ?? "").Replace("'", "''") + "'");
            InsertSystemLog("UpdateVoucherByVoucherNo:" + bb.ToString());
            DataTable dt = new DataTable();
            // The update runs through Query with an empty table, and its return code is passed up
            // unchanged for UpdateVoucherHH to check.
            COSystemLib.Base.ReturnCode rc = COSystemLib.DataSource.Query(bb.ToString(), null, dt);
            return rc;
        }
        /// <summary>
        /// 根据单据编号生成凭证
        /// </summary>
        /// <param name="MainID"></param>
        /// <param name="UserID"></param>
        /// <returns></returns>
        public COSystemLib.Base.ReturnCode AddVoucherByNumber(string Number, string UserID)
        {
            DataTable dt = new DataTable();
            COSystemLib.Base.ParameterList p = new COSystemLib.Base.ParameterList();
            // Unlike the other helpers, this call passes values as typed parameters; UserID is
            // converted with CNullToInt before being sent as BigInt.
            p.addParameter("@ExpenseReportNum", System.Data.SqlDbType.VarChar, 500, Number);
            p.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, COSystemLib.Base.PublicFuction.CNullToInt( UserID));
            DataSet ds = new DataSet();
            // The procedure's return code is passed up unchanged; AddVoucherBudget interprets 0,
            // 1001 and 1002.
            COSystemLib.Base.ReturnCode returnx = COSystemLib.DataSource.RunProc("Charge_UFIDA_Expense_HH", p, ds);
            return returnx;
        }
        #endregion
        /// <summary>
        /// 写系统日志
        /// </summary>
        /// <param name="message"></param>
        public void InsertSystemLog(string message)
        {
            // Writes the message through SystemOperationLog, which both SQL-building helpers call
            // with their full statement text.
            COSystemLib.Ado.SystemOperationLog log = new COSystemLib.Ado.SystemOperationLog();
            log.add(message);
        }
    }
}
