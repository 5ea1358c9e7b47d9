/*
 * Pushes the payroll bank card details of one approval task to a remote web service and records
 * the outcome in two places. PushCollection reads a head table and a detail table from the
 * HR_BPM_GetBankAccount procedure, maps them into a pushPsnBank request, and calls the service
 * client. It writes a SyncStatus onto the matching approval-table rows in the database named by a
 * system parameter. For service replies and exceptions it also saves an entry in
 * BPM_EventBusinessOpLog through Save, reusing any entry that Query finds for the same TaskID.
 * Results come back as a code and a message joined by '§'.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using System.Configuration;
using COSystemLib.Base;
using WyglClass.PushBankAccountService;
using COSystemLib.Ado;
using COSystemLib;
using COSystemLib.Log;

namespace WyglClass.HumanResource
{
    /// <summary>
    /// Holds no instance state, since each method works from its arguments, the static connection
    /// string and the shared data-access helpers, so a fresh instance per call is enough.
    /// </summary>
    public class SyncBankAccount
    {
        #region 推送发薪银行卡至NC接口
        /// <summary>
        /// 推送发薪银行卡至NC接口
        /// </summary>
        public string PushCollection(string TaskID, string StepID, string IsRepair)
        {
            // htOneLog collects the columns for the approval-table update: the editor and time
            // now, and a SyncStatus later on whichever branch ends the call.
            Hashtable htOneLog = new Hashtable();
            htOneLog.Add("UpdateUserID", SystemUsers.UserID);
            htOneLog.Add("UpdateTime", DateTime.Now.ToString());
            // strGQ is used as the database part of the three-part name strGQ..table below, so the
            // approval table is updated in whatever database this system parameter names.
            string strGQ = (new SystemParamValue()).getParamValue("100801", "2");
            // Doubling single quotes keeps a quote in TaskID inside the string literals of the
            // concatenated conditions; a null TaskID becomes an empty string here.
            string strTaskID = (TaskID ?? "").Replace("'", "''");
            // Looking up an existing log entry first lets a repeated or repair push reuse it: when
            // an ID is found, Save updates that row instead of inserting a second one.
            DataTable dtLogInfo = Query(" AND A.TaskID ='" + strTaskID + "'");
            Hashtable htLog = new Hashtable();
            if (dtLogInfo.Rows.Count > 0)
            {
                htLog.Add("ID", dtLogInfo.Rows[0]["ID"].ToString());
            }
            htLog.Add("TaskID", TaskID);
            htLog.Add("StepID", StepID);
            htLog.Add("EventName", "静态信息流程-->>同步NC");
            htLog.Add("ServiceName", "SyncBankAccount/service");
            htLog.Add("NWCode", "SyncBankAccount");
            htLog.Add("TypeID", "1");
            // RequestData is only a readable record of the inputs, not the payload sent to the
            // service; for example, TaskID 42 and StepID 3 give {TaskID:42,StepID:3}.
            string RequestDataStr = "{TaskID:" + TaskID + ",StepID:" + StepID + "}";
            htLog.Add("RequestData", RequestDataStr);
            // Only an IsRepair of exactly "1" stamps the repair columns; any other value,
            // including null, is treated as a first push and stamps the creation columns.
            if (IsRepair == "1")
            {
                htLog.Add("RepairDate", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                htLog.Add("RepairUserID", SystemUsers.UserID);
            }
            else
            {
                htLog.Add("CreateDate", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                htLog.Add("CreateUserID", SystemUsers.UserID);
            }

            try
            {
                string time = DateTime.Now.ToString("yyyyMMddHHmmss");
                string ID = GuidTo16String();
                ParameterList pl = new ParameterList();
                // Unlike the concatenated logging SQL, the procedure receives the original TaskID
                // as a parameter, so it needs no quote doubling.
                pl.addParameter("@TaskID", SqlDbType.VarChar, 50, TaskID);
                DataSet ds = new DataSet();
                COSystemLib.DataSource.RunProc("HR_BPM_GetBankAccount", pl, ds);
                // The procedure must return the head in table 0 and the detail rows in table 1;
                // fewer than two tables goes to the -999 branch. An empty table 0 makes the
                // Rows[0] reads throw, which lands in the catch block.
                if (ds.Tables.Count > 1)
                {
                    DataTable dt = (DataTable)ds.Tables[0];
                    DataTable dt1 = (DataTable)ds.Tables[1];
                    pushPsnBank pushBak = new pushPsnBank();
                    ESBPsnBankBodyVO psnBankBody = new ESBPsnBankBodyVO();
                    ESBPsnBankHeadVO psnBankHead = new ESBPsnBankHeadVO();

                    psnBankHead.lrr = PublicFuction.CNullToStr(dt.Rows[0]["OwnerAccount"]);
                    psnBankHead.docno = PublicFuction.CNullToStr(dt.Rows[0]["SerialNum"]);  //单据号码
                    psnBankHead.fromsys = "xsc";

                    if (dt1.Rows.Count > 0)  //明细
                    {
                        // Each detail row becomes one body entry at the same index, so the request
                        // carries exactly dt1.Rows.Count entries in the procedure's order.
                        ESBPsnBankBodyVO[] psnBankBody1 = new ESBPsnBankBodyVO[dt1.Rows.Count];
                        for (int i = 0; i < dt1.Rows.Count; i++)
                        {
                            psnBankBody1[i] = new ESBPsnBankBodyVO();
                            // type is sent empty, and the other fields are read by the procedure's
                            // column names, so a missing or renamed column throws and ends in the
                            // catch block with code -100.
                            psnBankBody1[i].type = "";
                            psnBankBody1[i].psncode = PublicFuction.CNullToStr(dt1.Rows[i]["员工编号"]);//员工编号
                            psnBankBody1[i].psnname = PublicFuction.CNullToStr(dt1.Rows[i]["员工姓名"]);//员工姓名
                            psnBankBody1[i].sex = PublicFuction.CNullToStr(dt1.Rows[i]["性别"]);//性别
                            psnBankBody1[i].corp = PublicFuction.CNullToStr(dt1.Rows[i]["公司名称"]);//公司名称
                            psnBankBody1[i].dept = PublicFuction.CNullToStr(dt1.Rows[i]["部门"]);
                            psnBankBody1[i].inputdate = PublicFuction.CNullToStr(dt1.Rows[i]["入职日期"]);
                            psnBankBody1[i].sealaccount = PublicFuction.CNullToStr(dt1.Rows[i]["需封存账号"]);
                            psnBankBody1[i].account = PublicFuction.CNullToStr(dt1.Rows[i]["账号"]);
                            psnBankBody1[i].banktype = PublicFuction.CNullToStr(dt1.Rows[i]["开户银行"]);
                            psnBankBody1[i].combineaccnum = PublicFuction.CNullToStr(dt1.Rows[i]["开户银行联行号"]);
                            psnBankBody1[i].areacode = PublicFuction.CNullToStr(dt1.Rows[i]["开户地区"]);
                            psnBankBody1[i].memo = PublicFuction.CNullToStr(dt1.Rows[i]["回合"]);
                            psnBankBody1[i].def1 = PublicFuction.CNullToStr(dt1.Rows[i]["银行全称"]);
                        }
                        pushBak.bodys = psnBankBody1;
                        pushBak.head = psnBankHead;
                        //调用NC接口
                        ESBPushPsnBankServicePortTypeClient esbPushPsnBankServiceHttpPort = new ESBPushPsnBankServicePortTypeClient();
                        // The call is synchronous; transport or service faults surface as
                        // exceptions and follow the catch path.
                        pushPsnBankResponse response = esbPushPsnBankServiceHttpPort.pushPsnBank(pushBak);

                        // @return escapes the C# keyword to reach the response's return member.
                        // Only a success value of exactly "1" counts as success; a null return
                        // object throws into the catch block.
                        BillReturn resReturn = response.@return;
                        if (resReturn.success == "1")
                        {
                            //日志
                            string Msg = "推送发薪银行卡数据到NC接口成功,TaskID：" + TaskID + resReturn.message;
                            // The message goes to the system operation log, which is separate from
                            // the BPM_EventBusinessOpLog entry saved below.
                            ReturnCode rcOne = (new SystemOperationLog()).add(Msg, "10400510");
                            //更新同步状态
                            htOneLog.Add("SyncStatus", 1);
                            // Sets SyncStatus 1 on every approval-table row with this TaskID,
                            // together with the editor and time gathered at the start.
                            DataSource.Execute(COSystemLib.Base.PublicFunction.GetUpdateSql(htOneLog, strGQ + "..BPM_ELRALOR_发薪银行卡审批表", " And TaskID='" + strTaskID + "'"), null);
                            // HandleStatus encodes run type and outcome: 0 means the first push
                            // succeeded, 1 that it failed, 2 that a repair succeeded and 3 that a
                            // repair failed.
                            if (IsRepair == "1")
                            {
                                htLog.Add("HandleStatus", 2);
                            }
                            else
                            {
                                htLog.Add("HandleStatus", 0);
                            }
                            // The ReturnCode from Save is not checked, so a failed log write does
                            // not change what the caller receives.
                            ReturnCode rclog = Save(htLog);
                            // Returns "1§" followed by the service message; callers split on '§'
                            // to separate code from text.
                            return resReturn.success + '§' + resReturn.message;
                        }
                        else
                        {
                            //日志
                            string Msg = "推送发薪银行卡数据到NC接口失败,TaskID：" + TaskID + ",流水号：" + dt.Rows[0]["SerialNum"] + resReturn.message;
                            ReturnCode rcOne = (new SystemOperationLog()).add(Msg, "10400510");
                            //更新同步状态
                            htOneLog.Add("SyncStatus", 2);
                            // SyncStatus 2 marks failure and is shared by the service-failure,
                            // empty-detail, bad-result and exception paths.
                            DataSource.Execute(COSystemLib.Base.PublicFunction.GetUpdateSql(htOneLog, strGQ + "..BPM_ELRALOR_发薪银行卡审批表", " And TaskID='" + strTaskID + "'"), null);
                            if (IsRepair == "1")
                            {
                                htLog.Add("HandleStatus", 3);
                                htLog.Add("FailReason", resReturn.message);
                            }
                            else
                            {
                                htLog.Add("HandleStatus", 1);
                                htLog.Add("FailReason", resReturn.message);
                            }
                            ReturnCode rclog = Save(htLog);
                            // A service-reported failure returns -100 with the service message,
                            // the same code the catch block uses for exceptions.
                            return "-100" + '§' + resReturn.message;
                        }
                    }
                    else //未查询到有效发薪银行列表数据
                    {
                        // With no detail rows nothing is sent and no BPM_EventBusinessOpLog entry
                        // is saved; only the operation log and SyncStatus 2 record it, and code
                        // -999 is returned.
                        string Msg = "未查询到有效发薪银行卡列表数据,TaskID：" + TaskID;
                        ReturnCode rcOne = (new SystemOperationLog()).add(Msg, "10400510");
                        //更新同步状态
                        htOneLog.Add("SyncStatus", 2);
                        DataSource.Execute(COSystemLib.Base.PublicFunction.GetUpdateSql(htOneLog, strGQ + "..BPM_ELRALOR_发薪银行卡审批表", " And TaskID='" + strTaskID + "'"), null);
                        return "-999" + '§' + Msg;
                    }
                }
                else //HR_BPM_GetBankAccount查询结果异常
                {
                    // Handled like the empty-detail case: code -999, SyncStatus 2 and no
                    // BPM_EventBusinessOpLog entry.
                    string Msg = "HR_BPM_GetBankAccount查询结果异常,TaskID：" + TaskID;
                    ReturnCode rcOne = (new SystemOperationLog()).add(Msg, "10400510");
                    //更新同步状态
                    htOneLog.Add("SyncStatus", 2);
                    DataSource.Execute(COSystemLib.Base.PublicFunction.GetUpdateSql(htOneLog, strGQ + "..BPM_ELRALOR_发薪银行卡审批表", " And TaskID='" + strTaskID + "'"), null);
                    return "-999" + '§' + Msg;
                }
            }
            catch (Exception ex)
            {
                // An exception from the procedure, the row mapping or the service call ends here
                // with SyncStatus 2, HandleStatus 1 or 3 plus the exception text as FailReason,
                // and code -100.
                string Msg = "推送发薪银行卡数据到NC接口失败," + ex.Message;
                ReturnCode rcOne = (new SystemOperationLog()).add(Msg, "10400510");
                //更新同步状态
                htOneLog.Add("SyncStatus", 2);
                DataSource.Execute(COSystemLib.Base.PublicFunction.GetUpdateSql(htOneLog, strGQ + "..BPM_ELRALOR_发薪银行卡审批表", " And TaskID='" + strTaskID + "'"), null);

                if (IsRepair == "1")
                {
                    htLog.Add("HandleStatus", 3);
                    htLog.Add("FailReason", ex.Message);
                }
                else
                {
                    htLog.Add("HandleStatus", 1);
                    htLog.Add("FailReason", ex.Message);
                }
                ReturnCode rclog = Save(htLog);
                return "-100" + '§' + ex.Message;
            }
        }

        /// <summary>
        /// 生成GUID码
        /// </summary>
        /// <returns></returns>
        private string GuidTo16String()
        {
            // Multiplies (byte + 1) over the 16 bytes of a new GUID, so no factor is zero; for
            // example, bytes 1 and 2 contribute 2 and 3. The product wraps on overflow in C#'s
            // default unchecked context. The current tick count is then subtracted and the result
            // printed as lowercase hex, where a negative difference shows as 16 two's-complement
            // digits and a positive one can be shorter.
            long i = 1;
            foreach (byte b in Guid.NewGuid().ToByteArray())
                i *= ((int)b + 1);
            return string.Format("{0:x}", i - DateTime.Now.Ticks);
        }
        /// <summary>
        /// 获取指定系统参数
        /// </summary>
        /// <param name="ParamTypeID">参数类型</param>
        /// <param name="ParamValueID">参数标识</param>
        /// <returns>参数值</returns>
        public string GetParamValue(long ParamTypeID, int ParamValueID)
        {
            // Queries through its own SqlConnection on mainConnStr, formatting both numeric
            // arguments straight into the SQL. It returns the first row's first column trimmed, or
            // an empty string when no row matches.
            SqlConnection SqlCON = new SqlConnection(mainConnStr);
            string SQLStr = string.Format("Select ParamValue From System_ParamValue  WITH(NOLOCK) Where ParamTypeID={0} And ParamValueID={1} ", ParamTypeID, ParamValueID);
            DataTable dt = new DataTable();
            DataSource.Query(SqlCON, SQLStr, null, dt);

            if (dt.Rows.Count > 0)
            {
                return dt.Rows[0][0].ToString().Trim();
            }
            else
                return string.Empty;
        }
        #endregion

        #region 日志控制

        private static ILogger DBLog = new DBLogger();

        /// <summary>
        /// Read and decrypted once, when the class is first used; a missing ConnectionString
        /// setting makes that first use throw a type-initialization error.
        /// </summary>
        public static string mainConnStr = PublicFuction.Decrypt(ConfigurationSettings.AppSettings["ConnectionString"].ToString());

        /// <summary>
        /// Writes one BPM_EventBusinessOpLog row through the BPM data source. A non-null ID is
        /// removed from the caller's hashtable and used as the key of an update; otherwise every
        /// entry becomes an insert. Because ID is removed, passing the same hashtable twice inserts
        /// on the second call. Errors are returned as Code -100 with the exception message instead
        /// of being thrown.
        /// </summary>
        public ReturnCode Save(Hashtable ht)
        {
            ReturnCode rc = new ReturnCode();
            StringBuilder sbSql = new StringBuilder();
            try
            {
                //如果ht包含ID
                if (ht["ID"] != null)
                {
                    long lngID = COSystemLib.Base.PublicFuction.CNullToInt64(ht["ID"]);
                    ht.Remove("ID");
                    sbSql.Append("Declare @ID bigint \nSelect @ID=" + lngID + " \n");
                    sbSql.Append(COSystemLib.Base.PublicFunction.GetUpdateSql(ht, "BPM_EventBusinessOpLog", lngID));
                }
                else
                {
                    sbSql.Append(COSystemLib.Base.PublicFunction.GetInsertSql(ht, "BPM_EventBusinessOpLog"));
                }

                if (sbSql.Length > 0)
                    rc = COSystemLib.BPMWorkFlow.BPMDataSource.Execute(sbSql.ToString(), null);
            }
            catch (Exception e)
            {
                rc.Code = -100;
                rc.Summary = e.Message;
            }
            return rc;
        }

        /// <summary>
        /// Condition is appended as raw SQL after WHERE 1=1, so it must begin with AND, as
        /// PushCollection's does; an empty or null Condition returns every log row.
        /// </summary>
        public DataTable Query(string Condition)
        {
            string strSQL = " SELECT * FROM BPM_EventBusinessOpLog A WITH(NOLOCK) WHERE 1=1 \n";
            if (Condition != "")
            {
                strSQL += Condition;
            }
            DataTable dt = new DataTable();
            COSystemLib.BPMWorkFlow.BPMDataSource.Query(strSQL, null, dt);
            return dt;
        }



        #endregion

    }
}
