/*
 * Starts, cancels and tracks purchase approval and purchase reimbursement workflows on a remote
 * BPM site, and stores the related order data in BPM tables whose names are prefixed with
 * BPMDBSetting.DBNameSql. The start and cancel methods read the BPM base address from a system
 * parameter and resolve the caller's account. They then build an NWExID token, save it through
 * Login, pass it in the query string, post an XML form (an empty body for cancel) and parse a JSON
 * reply that carries success, SN and errorMessage. After a successful start, the returned SN links
 * the local rows to the new task through BPMInstTasks.SerialNum. Each ResponseData method starts
 * with a success code and message and overwrites them on the first failure, and caught exceptions
 * become error codes.
 */
using COSystemLib;
using COSystemLib.Base;
using COSystemLib.Ado;
using SydeBex.Entity.Charge;
using COSystemLib.BPMWorkFlow;
using PrideNex.BPMGlobal;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Security;
using System.Web;

namespace SydeBex.BLL.Charge
{
    /// <summary>
    /// The class has no fields. Every method creates its own ReturnCode, ParameterList and
    /// DataTable, so an instance keeps no data between calls.
    /// </summary>
    public class CGAndBXBll
    {
        /// <summary>
        /// 发起采购流程
        /// </summary>
        public ResponseData SendBPMCaiGou(CGAndBXEntity entity)
        {
            // Starts as success (100). Each check below overwrites the code and message and
            // returns at once, so only the first failure is reported.
            ResponseData rdata = new ResponseData();
            // Record stays an empty list for this method; only GetTaskHistoryStep adds items to
            // it.
            rdata.Record = new List<object>();
            rdata.NWRespCode = "100";
            rdata.NWErrMsg = "处理成功！";
            try
            {
                ReturnCode rtc = new ReturnCode();
                SystemParamValue spv = new SystemParamValue();

                #region 返回地址
                // The BPM base URL comes from a system parameter. An empty value stops the call
                // with -300 before any database lookup or token creation.
                string noticeURL = spv.getParamValue("30320001", "1").ToString();
                //BPMURL 是物业BPM的访问地址
                if (noticeURL.Equals(""))
                {
                    rdata.NWRespCode = "-300";
                    rdata.NWErrMsg = "发起采购流程失败，原因:找不到对应的物业系统地址！";
                    return rdata;                 
                }
                #endregion

                #region 判断人员信息是否存在于系统中
                // Returns true when the account is NOT found. On success it writes UserID,
                // UserName and the department fields into entity. GetExID and GetCGXml below read
                // those fields, so this call has to come first.
                if (CheckUserAccount(entity))
                {
                    rdata.NWRespCode = "-100";
                    rdata.NWErrMsg = "发起采购流程失败，原因:该账号在系统中未找到，请联系管理员！";
                    return rdata;                 
                }
                #endregion

                #region 判断是否已发起过该采购流程
                // Blocks a second launch for the same CGSn while any earlier task for it has a
                // state other than Deleted or Rejected. A rejected or deleted flow can therefore
                // be launched again.
                if (CheckCGBPM(entity.CGSn))
                {
                    rdata.NWRespCode = "-200";
                    rdata.NWErrMsg = "发起采购流程失败，原因:该采购单号的流程已发起了，请不要重复发起！";
                    return rdata;                 
                }
                #endregion

                // The token is built from a new GUID, the resolved UserID and the literal "mac".
                // It is saved under "<UserID>_mac" before the post is sent, and the same value
                // then travels as NWExID.
                string exId = GetExID(entity.UserID, "mac");
                string mtkey = entity.UserID + "_mac";
                Login obj = new Login();
                obj.MobileTokenKeySave(mtkey, exId);

                // The XML is logged before it is sent, so the payload is in the log even when the
                // post fails.
                string xmlData = GetCGXml(entity);
                Common cm = new Common();
                cm.AddLog(0, xmlData, "", "SendBPMCaiGou", 2);

                // UrlEncode stops characters that are reserved in a query string from changing the
                // NWExID value.
                string url = noticeURL + "BPMSite/XMLService/PostForServer.aspx?NWExID=" + HttpUtility.UrlEncode(exId);
                string sent = cm.DoHttpPost(xmlData, url);
                // JObject.Parse throws on a reply that is not JSON. A missing "success", "SN" or
                // "errorMessage" key makes ToString run on null. Both cases reach the catch and
                // become -900.
                JObject json = JObject.Parse(sent);
                string success = json["success"].ToString();
                // The comparison ignores case, so "True" and "true" both count. Any other value
                // takes the errorMessage branch.
                if (success.ToLower().Equals("true"))
                {
                    // SN is the serial number of the new remote task. InsertOrderInfo uses it to
                    // find the task's TaskID in BPMInstTasks.
                    string SerialNum = json["SN"].ToString();
                    //插入采购单订单信息
                    string insertErr = InsertOrderInfo(entity, SerialNum);
                    if (!insertErr.Equals(""))
                    {
                        rdata.NWRespCode = "-900";
                        rdata.NWErrMsg = "发起采购流程失败，原因:" + insertErr;
                    }
                }
                else
                {
                    rdata.NWRespCode = "-900";
                    rdata.NWErrMsg = "发起采购流程失败，原因:" + json["errorMessage"].ToString();
                }
            }
            catch (Exception ex)
            {
                rdata.NWRespCode = "-900";
                rdata.NWErrMsg = "发起采购流程失败，原因:" + ex.Message;
                return rdata;
            }
            return rdata;
        }

        /// <summary>
        /// 发起采购报销流程
        /// </summary>
        public ResponseData SendBPMBaoXiao(CGAndBXEntity entity)
        {
            // Same code scheme as SendBPMCaiGou: 100 on success, -100, -200 or -300 from the
            // checks, -900 from the remote call or an exception.
            ResponseData rdata = new ResponseData();
            rdata.Record = new List<object>();
            rdata.NWRespCode = "100";
            rdata.NWErrMsg = "处理成功！";
            try
            {
                ReturnCode rtc = new ReturnCode();
                SystemParamValue spv = new SystemParamValue();

                #region 返回地址
                string noticeURL = spv.getParamValue("30320001", "1").ToString();
                //BPMURL 是物业BPM的访问地址
                if (noticeURL.Equals(""))
                {
                    rdata.NWRespCode = "-300";
                    rdata.NWErrMsg = "发起采购报销流程失败，原因:找不到对应的物业系统地址！";
                    return rdata;
                }
                #endregion

                #region 判断人员信息是否存在于系统中
                if (CheckUserAccount(entity))
                {
                    rdata.NWRespCode = "-100";
                    rdata.NWErrMsg = "发起采购报销流程失败，原因:该账号在系统中未找到，请联系管理员！";
                    return rdata;
                }
                #endregion

                #region 通过订单号找到对应采购流程获得一些采购信息
                // Must run before CheckBXBPM and GetBXXml. It overwrites entity.CGDate, CGName,
                // OrganName and CGSn with data from an approved purchase task that contains
                // entity.OrderSn, and returns an empty string on success.
                string errMsg = GetCGByOrderSn(entity);
                if (!errMsg.Equals(""))
                {
                    rdata.NWRespCode = "-300";
                    rdata.NWErrMsg = "发起采购报销流程失败，原因:" + errMsg;
                    return rdata;
                }
                #endregion

                #region 判断是否已发起过该采购报销流程
                // Same rule as CheckCGBPM, but keyed by OrderSn and checked against
                // Budget_ExpenseReport.
                if (CheckBXBPM(entity.OrderSn))
                {
                    rdata.NWRespCode = "-200";
                    rdata.NWErrMsg = "发起采购报销流程失败，原因:该订单号的流程已发起了，请不要重复发起！";
                    return rdata;
                }
                #endregion

                // The token is built with entity.UserID, which CheckUserAccount filled in above.
                string exId = GetExID(entity.UserID, "mac");
                string mtkey = entity.UserID + "_mac";
                Login obj = new Login();
                obj.MobileTokenKeySave(mtkey, exId);
                string xmlData = GetBXXml(entity);
                Common cm = new Common();
                cm.AddLog(0, xmlData, "", "SendBPMBaoXiao", 2);

                string url = noticeURL + "/BPMSite/XMLService/PostForServer.aspx?NWExID=" + HttpUtility.UrlEncode(exId);
                string sent = cm.DoHttpPost(xmlData, url);
                JObject json = JObject.Parse(sent);
                string success = json["success"].ToString();
                if (success.ToLower().Equals("true"))
                {
                    // The serial number of the new reimbursement task, used below to find its
                    // TaskID.
                    string SerialNum = json["SN"].ToString();
                    //更新订单已报销的taskid
                    UpdateOrderBXTaskID(entity,SerialNum);
                }
                else
                {
                    rdata.NWRespCode = "-900";
                    rdata.NWErrMsg = "发起采购报销流程失败，原因:" + json["errorMessage"].ToString();
                }
            }
            catch (Exception ex)
            {
                rdata.NWRespCode = "-900";
                rdata.NWErrMsg = "发起采购报销流程失败，原因:" + ex.Message;
                return rdata;
            }
            return rdata;
        }

        /// <summary>
        /// 获取采购和报销的流程审批信息
        /// </summary>
        public ResponseData GetBPMCGAndBXInfo(CGAndBXInfoEntity entity)
        {
            ResponseData rdata = new ResponseData();
            rdata.Record = new List<object>();
            rdata.NWRespCode = "100";
            rdata.NWErrMsg = "处理成功！";
            try
            {
                ReturnCode rtc = new ReturnCode();

                //根据单号获取流程审批信息
                GetTaskHistoryStep(entity.Number, entity.Type, rdata);
            }
            catch (Exception ex)
            {
                rdata.NWRespCode = "-900";
                rdata.NWErrMsg = "发起流程失败，原因:" + ex.Message;
                return rdata;
            }
            return rdata;
        }
    
        /// <summary>
        /// 取消采购流程
        /// </summary>
        public ResponseData CancelCGBPM(CGAndBXInfoEntity entity)
        {
            ResponseData rdata = new ResponseData();
            rdata.Record = new List<object>();
            rdata.NWRespCode = "100";
            rdata.NWErrMsg = "处理成功！";
            try
            {
                ReturnCode rtc = new ReturnCode();
                // Filled by the string overload of CheckUserAccount; it stays 0 when the account
                // is not found.
                Int64 userId = 0;
                SystemParamValue spv = new SystemParamValue();

                #region 返回地址
                // The address is checked before the account, in the same order as the start
                // methods.
                string noticeURL = spv.getParamValue("30320001", "1").ToString();
                //BPMURL 是物业BPM的访问地址
                if (noticeURL.Equals(""))
                {
                    rdata.NWRespCode = "-300";
                    rdata.NWErrMsg = "取消发起的采购流程失败，原因:找不到对应的物业系统地址！";
                    return rdata;
                }
                #endregion

                #region 判断人员信息是否存在于系统中
                // This overload only returns the UserID and does not touch any entity.
                if (CheckUserAccount(entity.UserAccount, out userId))
                {
                    rdata.NWRespCode = "-100";
                    rdata.NWErrMsg = "取消发起的采购流程失败，原因:该账号在系统中未找到，请联系管理员！";
                    return rdata;
                }
                #endregion

                //获取任务信息
                Int64 taskId = 0;
                Int64 stepId = 0;
                // Finds the latest TaskID for the number and that task's highest StepID. When
                // nothing matches, both stay 0 and are still sent.
                GetTaskInfo(entity.Number, entity.Type, out taskId, out stepId);

                // Example: taskId 57 and stepId 310 give "&tid=57&sid=310", which is appended
                // after IsCancel=1.
                string parStr = "&tid=" + taskId + "&sid=" + stepId + "";

                // The token is keyed by the looked-up userId, not by anything in the request
                // entity.
                string exId = GetExID(userId, "mac");
                string mtkey = userId + "_mac";
                Login obj = new Login();
                obj.MobileTokenKeySave(mtkey, exId);

                Common cm = new Common();

                string url = noticeURL + "BPMSite/XMLService/PostForServer.aspx?NWExID=" + HttpUtility.UrlEncode(exId) + "&IsCancel=1" + parStr;
                // The cancel call posts an empty body; the action is carried entirely by the query
                // string.
                string sent = cm.DoHttpPost("", url);
                JObject json = JObject.Parse(sent);
                string success = json["success"].ToString();
                if (success.ToLower().Equals("true"))
                {
                    // A true "success" from the remote page is not taken as proof. The task row is
                    // read again, and the call counts as done only when its state is exactly
                    // "Rejected".
                    bool res = IsRejectedSuccess(taskId);
                    if (!res)
                    {
                        rdata.NWRespCode = "-900";
                        rdata.NWErrMsg = "取消发起的采购流程失败，原因:操作者非当前步骤所有人或没有取消的权限!";
                    }
                }
                else
                {
                    rdata.NWRespCode = "-900";
                    rdata.NWErrMsg = "取消发起的采购流程失败，原因:" + json["errorMessage"].ToString();
                }
            }
            catch (Exception ex)
            {
                rdata.NWRespCode = "-900";
                rdata.NWErrMsg = "取消发起的采购流程失败，原因:" + ex.Message;
                return rdata;
            }
            return rdata;
        }

        /// <summary>
        /// 修改订单运费
        /// </summary>
        public ResponseData UpdateTransCost(OrderData entity)
        {
            ResponseData rdata = new ResponseData();
            rdata.Record = new List<object>();
            rdata.NWRespCode = "100";
            rdata.NWErrMsg = "处理成功！";
            try
            {
                ReturnCode rtc = new ReturnCode();
                Int64 userId = 0;
                SystemParamValue spv = new SystemParamValue();

                #region 返回地址
                string noticeURL = spv.getParamValue("30320001", "1").ToString();
                //BPMURL 是物业BPM的访问地址
                if (noticeURL.Equals(""))
                {
                    rdata.NWRespCode = "-300";
                    rdata.NWErrMsg = "发起修改订单运费失败，原因:找不到对应的物业系统地址！";
                    return rdata;
                }
                #endregion

                #region 判断人员信息是否存在于系统中
                // A missing account returns -100 before any database change is made.
                if (CheckUserAccount(entity.UserAccount, out userId))
                {
                    rdata.NWRespCode = "-100";
                    rdata.NWErrMsg = "发起修改订单运费失败，原因:该账号在系统中未找到，请联系管理员！";
                    return rdata;
                }
                #endregion

                #region 修改运费
                StringBuilder sb = new StringBuilder();
                // The batch runs in this order: capture the order's CGTaskID, write the new
                // TransCost, sum TransCost over all orders of that task, and store the sum as
                // Freight on the approval form. Example: two orders with 10 and 5.5 under one
                // task, the first changed to 12, give Freight 17.50.
                sb.AppendLine("DECLARE @TaskID BIGINT,@Freight DECIMAL(18,2)");
                // If OrderSn matches no row, @TaskID stays NULL and the statements keyed on it
                // update no rows.
                sb.AppendLine("SELECT @TaskID=CGTaskID FROM " + BPMDBSetting.DBNameSql + "BPM_采购订单表 WHERE OrderNumber=@OrderSn");
                sb.AppendLine("UPDATE " + BPMDBSetting.DBNameSql + "BPM_采购订单表 SET TransCost=@TransCost WHERE OrderNumber=@OrderSn");
                // TransCost is stored as text, so each row is converted to DECIMAL(18,2) before
                // summing. The sum must run after the update so it includes the new value.
                sb.AppendLine("SELECT @Freight=SUM(CONVERT(DECIMAL(18,2),TransCost)) FROM " + BPMDBSetting.DBNameSql + "BPM_采购订单表 WHERE CGTaskID=@TaskID");
                sb.AppendLine("UPDATE " + BPMDBSetting.DBNameSql + "BPM_采购审批单 SET Freight=@Freight WHERE TaskID=@TaskID");
            
                ParameterList par = new ParameterList();
                par.addParameter("@OrderSn", SqlDbType.BigInt, 0, entity.OrderSn);
                // TransCost is passed as VarChar to match its text column.
                par.addParameter("@TransCost", SqlDbType.VarChar, 200, PublicFuction.CNullToStr(entity.TransCost));
                rtc = DataSource.Execute(sb.ToString(), par);
               
                // Zero or below counts as failure. The data layer's own code becomes NWRespCode,
                // so callers can see it.
                if (rtc.Code <= 0)
                {
                    rdata.NWRespCode = rtc.Code.ToString();
                    rdata.NWErrMsg = "发起修改订单运费失败，原因:" + rtc.Summary;
                }
                #endregion
            }
            catch (Exception ex)
            {
                rdata.NWRespCode = "-900";
                rdata.NWErrMsg = "发起修改订单运费失败，原因:" + ex.Message;
                return rdata;
            }
            return rdata;
        }

        #region 采购集采订单审批流程
        /// <summary>
        /// 集采订单发起流程
        /// </summary>
        public ResponseData Budget_PurChaseReport(PurChaseReportEntity entity)
        {
            ResponseData rdata = new ResponseData();
            rdata.Record = new List<object>();
            // This method uses "0000" for success and "4000" for failure, not the codes the other
            // methods use.
            rdata.NWRespCode = "0000";
            rdata.NWErrMsg = "处理成功！";
            try
            {
                ReturnCode rtc = new ReturnCode();
                DataTable dt = new DataTable();
                ParameterList par = new ParameterList();

                par.addParameter("@SubjectCode", SqlDbType.VarChar, 100, PublicFuction.CNullToStr(entity.SubjectCode));
                par.addParameter("@ReportMoney", SqlDbType.Decimal, 0, PublicFuction.CNullToDec(entity.ReportMoney));
                par.addParameter("@ReportMonth", SqlDbType.Int, 0,PublicFuction.CNullToInt(entity.ReportMonth));
                par.addParameter("@BudgetPlanID", SqlDbType.BigInt, 100, PublicFuction.CNullToInt64(entity.BudgetPlanID));
                par.addParameter("@Status", SqlDbType.Int, 100, PublicFuction.CNullToInt(entity.Status));
                par.addParameter("@Remark", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(entity.Remark));
                par.addParameter("@Number", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(entity.Number));
                // The user comes from SystemUsers.UserID, not from the entity.
                par.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);

                // The procedure fills dt. On failure, the first cell of its first row, when
                // present, replaces rtc.Summary as the reason.
                rtc = DataSource.RunProc("BPM_Budget_PurChaseReport", par, dt);
                if (rtc.Code <= 0)
                {
                    rdata.NWRespCode = "4000";
                    rdata.NWErrMsg = "集采订单处理失败，原因:" + rtc.Summary;
                    if (dt.Rows.Count > 0)
                    {
                        rdata.NWErrMsg = "集采订单处理失败，原因:" + PublicFuction.CNullToStr(dt.Rows[0][0]);
                    }
                }
            }
            catch (Exception ex)
            {
                rdata.NWRespCode = "4000";
                rdata.NWErrMsg = "集采订单处理失败，原因:" + ex.Message;
                return rdata;
            }
            return rdata;
        }
        #endregion

        /// <summary>
        /// Joins a 32-digit hex GUID (format "n", no hyphens), the user ID and the given tag with
        /// commas, e.g. "&lt;32 hex&gt;,42,mac", then passes the result through Util.Encode. The
        /// fresh GUID makes each token distinct.
        /// </summary>
        private string GetExID(Int64 UserID, string mac)
        {
            string exId = Guid.NewGuid().ToString("n") + "," + UserID.ToString() + "," + mac;
            exId = Util.Encode(exId);
            return exId;
        }

        /// <summary>
        /// 通过账号检测
        /// </summary>
        /// <param name="userAccount">账号</param>
        /// <param name="userID">找到的用户ID</param>
        /// <returns>账号不存在时返回true</returns>
        private bool CheckUserAccount(string userAccount,out Int64 userID)
        {
            // The result depends on UserName alone: a row with a blank UserName counts as missing
            // even if a UserID was read.
            string userName = string.Empty;
            userID = 0;
            // ISNULL supplies "1" as the department ID when the user has none, and a placeholder
            // name when no department row matches.
            string querySql = " SELECT ISNULL(a.DepartmentID,'1') NewDepartmentID,ISNULL(b.AncestorName,'未设置') DepartmentName, a.* FROM System_Users a ";
            querySql += " LEFT JOIN dbo.System_Department b ON a.DepartmentID=b.DepartmentID ";
            querySql += " WHERE a.Account=@UserAccount ";
            ParameterList par = new ParameterList();
            par.addParameter("@UserAccount", SqlDbType.VarChar, 50, userAccount);
            DataTable dt = new DataTable();
            // Only the first row is read, so if accounts are duplicated the first row returned
            // wins.
            DataSource.Query(querySql, par, dt);
            if (dt != null)
            {
                if (dt.Rows.Count > 0)
                {
                    userName = PublicFuction.CNullToStr(dt.Rows[0]["UserName"]);
                    userID = PublicFuction.CNullToInt64(dt.Rows[0]["UserID"]);
                }
            }
            if (userName.Equals(""))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 通过账号检测
        /// </summary>
        /// <param name="entity">采购信息</param>
        /// <returns>账号不存在时返回true</returns>
        private bool CheckUserAccount(CGAndBXEntity entity)
        {
            bool isNull = false;
            string querySql = " SELECT ISNULL(a.DepartmentID,'1') NewDepartmentID,ISNULL(b.AncestorName,'未设置') DepartmentName, a.* FROM System_Users a ";
            querySql += " LEFT JOIN dbo.System_Department b ON a.DepartmentID=b.DepartmentID ";
            querySql += " WHERE a.Account=@UserAccount ";
            ParameterList par = new ParameterList();
            par.addParameter("@UserAccount", SqlDbType.VarChar, 50, entity.UserAccount);
            DataTable dt = new DataTable();
            DataSource.Query(querySql, par, dt);
            if (dt != null)
            {
                if (dt.Rows.Count > 0)
                {
                    // Writes back into the caller's entity. This is where both start methods get
                    // UserID, UserName and the department data used in their XML.
                    entity.UserName = PublicFuction.CNullToStr(dt.Rows[0]["UserName"]);
                    entity.UserID = PublicFuction.CNullToInt64(dt.Rows[0]["UserID"]);
                    entity.DepartmentID = PublicFuction.CNullToStr(dt.Rows[0]["NewDepartmentID"]);
                    entity.DepartmentName = PublicFuction.CNullToStr(dt.Rows[0]["DepartmentName"]);
                }
            }
            // Missing means a blank UserName or a UserID of 0. When no row matches, these fields
            // keep whatever the caller supplied.
            if (entity.UserName.Equals("") || entity.UserID == 0)
            {
                isNull = true;
            }
            return isNull;
        }
        public bool CheckCGBPM(Int64 CGSn)
        {
            bool isExist = false;
            // Any task joined to a form with this CGSn counts unless it is Deleted or Rejected, so
            // running and approved tasks both block a new launch.
            string queryCheckSql = " SELECT 1 FROM " + BPMDBSetting.DBNameSql + "BPMInstTasks a ";
            queryCheckSql += " INNER JOIN " + BPMDBSetting.DBNameSql + "BPM_采购审批单 b ON a.TaskID=b.TaskID ";
            queryCheckSql += " WHERE b.CGSn=@CGSn AND a.State <> 'Deleted' AND a.State <> 'Rejected' ";

            ParameterList par = new ParameterList();
            par.addParameter("@CGSn", SqlDbType.BigInt, 0, CGSn);
            DataTable dt = new DataTable();
            DataSource.Query(queryCheckSql, par, dt);
            // The query selects the constant 1, so any returned row makes the result true.
            if (dt != null && dt.Rows.Count > 0)
            {
                if (PublicFuction.CNullToInt(dt.Rows[0][0]) > 0)
                {
                    isExist = true;
                }
            }
            return isExist;
        }

        public bool CheckBXBPM(Int64 OrderSn)
        {
            bool isExist = false;
            // Mirrors CheckCGBPM, but joins Budget_ExpenseReport on OrderSn.
            string queryCheckSql = " SELECT 1 FROM " + BPMDBSetting.DBNameSql + "BPMInstTasks a ";
            queryCheckSql += " INNER JOIN " + BPMDBSetting.DBNameSql + "Budget_ExpenseReport b ON a.TaskID=b.TaskID ";
            queryCheckSql += " WHERE b.OrderSn=@OrderSn AND a.State <> 'Deleted' AND a.State <> 'Rejected' ";

            ParameterList par = new ParameterList();
            par.addParameter("@OrderSn", SqlDbType.BigInt, 0, OrderSn);
            DataTable dt = new DataTable();
            DataSource.Query(queryCheckSql, par, dt);
            if (dt != null && dt.Rows.Count > 0)
            {
                if (PublicFuction.CNullToInt(dt.Rows[0][0]) > 0)
                {
                    isExist = true;
                }
            }
            return isExist;
        }

        /// <summary>
        /// Builds the fixed XForm header: Post method, the given process name, action and comment
        /// both "下发", urgency 0 and TID -1. BPMName is inserted without escaping, so it must
        /// already be valid XML text.
        /// </summary>
        string GetXmlHead(string BPMName)
        {
            string strXmlDataHead = string.Empty;
            strXmlDataHead = "<?xml version=\"1.0\"?><XForm><Header><Method>Post</Method><ProcessName>" + BPMName + "</ProcessName><DraftGuid></DraftGuid>";
            strXmlDataHead += "<OwnerMemberFullName></OwnerMemberFullName><Action>下发</Action><AgreeAction>NaN</AgreeAction><UrgentLevel>0</UrgentLevel>";
            strXmlDataHead += "<Comment>下发</Comment><InviteIndicateUsers></InviteIndicateUsers><TID>-1</TID></Header>";
            return strXmlDataHead;
        }

        string GetXmlNode(string key, string value)
        {
            string xmlHead = string.Empty;
            xmlHead = "<" + key + ">";
            // SecurityElement.Escape replaces <, >, &, quotes and apostrophes, e.g. "A&B" becomes
            // "A&amp;B". The key is not escaped, so it must be a valid element name.
            xmlHead += SecurityElement.Escape(value);
            xmlHead = xmlHead + "</" + key + ">";
            return xmlHead;
        }

        #region 采购订单信息组XML
        private string GetCGXml(CGAndBXEntity entity)
        {
            string xmlString = string.Empty;
            // The process name selects the remote workflow and is also reused in the Title node.
            xmlString += GetXmlHead("02.03.09 采购审批流程");
            // The form fields sit inside an element named after the form table, the same table
            // CheckCGBPM and GetTaskHistoryStep query.
            xmlString += "<FormData><BPM_采购审批单>";
            xmlString += GetCGXmlData(entity, "02.03.09 采购审批流程");
            xmlString += "</BPM_采购审批单></FormData></XForm>";
            return xmlString;
        }

        /// <summary>
        /// 根据采购信息拼XML结构
        /// </summary>
        /// <param name="entity">采购信息</param>
        /// <param name="BPMName">流程名</param>
        /// <returns>表单XML</returns>
        private string GetCGXmlData(CGAndBXEntity entity, string BPMName)
         {
             string xmlString = string.Empty;
             // CGSn fills both the CGSn and the CGStrNo node.
             xmlString += GetXmlNode("CGSn", entity.CGSn.ToString());
             xmlString += GetXmlNode("CGStrNo", entity.CGSn.ToString());
             xmlString += GetXmlNode("CGDate", entity.CGDate);
             xmlString += GetXmlNode("CGName", entity.CGName);
             xmlString += GetXmlNode("OrganName", entity.OrganName);
             xmlString += GetXmlNode("CGAmount",entity.CGTotal);
             xmlString += GetXmlNode("CGReason", entity.CGReason);
             xmlString += GetXmlNode("UserName",entity.UserName);
             xmlString += GetXmlNode("UserAccount",entity.UserAccount);
             // Example: user X and CGTotal 120.50 give "02.03.09 采购审批流程 申请人[X][订单金额:120.50]".
             xmlString += GetXmlNode("Title", BPMName + " 申请人[" + entity.UserName + "][订单金额:"+entity.CGTotal+"]");

             // The handler fields repeat the applicant's account and name.
             xmlString += GetXmlNode("经办人_Account", entity.UserAccount);//经办人_Account
             xmlString += GetXmlNode("经办人_Name", entity.UserName);//经办人_Name      
             xmlString += GetXmlNode("FileSubject", "");      
             xmlString += GetXmlNode("FileFullName", "");     
             // Fixed notification flags: IM on, e-mail and SMS off. The attachment nodes are sent
             // empty.
             xmlString += GetXmlNode("IMWake", "1");    
             xmlString += GetXmlNode("EMailWake", "0");     
             xmlString += GetXmlNode("SMSWake", "0");     
             xmlString += GetXmlNode("FileID", ""); 
            return xmlString;
        }

        #endregion

        #region 采购报销订单信息组XML
        private string GetBXXml(CGAndBXEntity entity)
        {
            string xmlString = string.Empty;
            // Reimbursement uses its own process name and wraps its fields in
            // Budget_ExpenseReport, the table CheckBXBPM reads.
            xmlString += GetXmlHead("02.03.10 采购报销审批流程");
            xmlString += "<FormData><Budget_ExpenseReport>";
            xmlString += GetBXXmlData(entity, "02.03.10 采购报销审批流程");
            xmlString += "</Budget_ExpenseReport></FormData></XForm>";
            return xmlString;
        }

        /// <summary>
        /// 根据报销信息拼XML结构
        /// </summary>
        /// <param name="entity">报销信息</param>
        /// <param name="BPMName">流程名</param>
        /// <returns>表单XML</returns>
        private string GetBXXmlData(CGAndBXEntity entity, string BPMName)
        {
            string xmlString = string.Empty;
            // BudgetPlanID is always sent as 0.
            xmlString += GetXmlNode("BudgetPlanID", "0");
            xmlString += GetXmlNode("HandlePerson", entity.UserName);
            xmlString += GetXmlNode("HandleAccount", entity.UserAccount);
            xmlString += GetXmlNode("DepartmentName", entity.DepartmentName);
            // Sent as a fixed scheme prefix followed by "<id>-<name>". For example, id 12 and name
            // Ops give the prefix plus "12-Ops".
            xmlString += GetXmlNode("DepartmentID", "ObtelixOU://" + entity.DepartmentID + "-" + entity.DepartmentName);
            // ReportDate is the server's local date formatted as year-month-day.
            xmlString += GetXmlNode("ReportDate", DateTime.Now.ToString("yyyy-MM-dd"));
            // These fields come from GetCGByOrderSn, not from the caller.
            xmlString += GetXmlNode("CGDate", entity.CGDate);
            xmlString += GetXmlNode("CGName", entity.CGName);
            xmlString += GetXmlNode("OrganName", entity.OrganName);
            xmlString += GetXmlNode("CGSn", entity.CGSn.ToString());
            xmlString += GetXmlNode("IsOnline", PublicFuction.CNullToStr(entity.IsOnline));
            xmlString += GetXmlNode("OrderSn", entity.OrderSn.ToString());          
            // UserID, account and name were set by CheckUserAccount.
            xmlString += GetXmlNode("ReportUserID", entity.UserID.ToString());
            xmlString += GetXmlNode("ReportAccount", entity.UserAccount);
            xmlString += GetXmlNode("ReportUserName", entity.UserName);
            xmlString += GetXmlNode("FileSubject", "");
            xmlString += GetXmlNode("FileFullName", "");
            xmlString += GetXmlNode("IMWake", "1");
            xmlString += GetXmlNode("EMailWake", "0");
            xmlString += GetXmlNode("SMSWake", "0");
            xmlString += GetXmlNode("FileID", "");
            return xmlString;
        }

        /// <summary>
        /// 通过订单号获取采购单信息
        /// </summary>
        /// <returns>错误信息，成功时为空</returns>
        private string GetCGByOrderSn(CGAndBXEntity entity)
        {
            string errMsg = string.Empty;
            try
            {
                #region 找订单信息
                string queryCGSql = string.Empty;
                // The order row must be linked to a purchase form by both TaskID and CGSn, and
                // that task's state must be exactly "Approved".
                queryCGSql += " SELECT a.CGDate,a.CGSn,a.CGName,a.OrganName,* FROM " + BPMDBSetting.DBNameSql + "BPM_采购审批单 a WITH(NOLOCK) ";
                queryCGSql += " INNER JOIN " + BPMDBSetting.DBNameSql + "BPM_采购订单表 b WITH(NOLOCK) ON a.TaskID=b.CGTaskID AND a.CGSn=b.CGNumber ";
                queryCGSql += " INNER JOIN " + BPMDBSetting.DBNameSql + "BPMInstTasks c WITH(NOLOCK) ON a.TaskID=c.TaskID ";
                queryCGSql += " WHERE b.OrderNumber=@OrderNumber AND b.CGTaskID IS NOT NULL AND c.State = 'Approved' ";

                ParameterList par = new ParameterList();
                par.addParameter("@OrderNumber", SqlDbType.BigInt, 0, entity.OrderSn);
                DataTable dt = new DataTable();
                DataSource.Query(queryCGSql, par, dt);
                if (dt != null)
                {
                    if (dt.Rows.Count > 0)
                    {
                        // Only the first matching row is used, and its values overwrite what the
                        // caller put in entity.
                        entity.CGDate = PublicFuction.CNullToStr(dt.Rows[0]["CGDate"]);
                        entity.CGName = PublicFuction.CNullToStr(dt.Rows[0]["CGName"]);
                        entity.OrganName = PublicFuction.CNullToStr(dt.Rows[0]["OrganName"]);
                        entity.CGSn = PublicFuction.CNullToInt64(dt.Rows[0]["CGSn"]);
                    }
                    else
                    {
                        errMsg = "该订单号不在已审批完成的采购单流程中！";
                    }
                }
                else
                {
                    errMsg = "该订单号不在已审批完成的采购单流程中！";
                }
                #endregion
            }
            catch (Exception ex)
            {
                // An exception message is returned like a lookup failure, so SendBPMBaoXiao
                // answers -300 in both cases.
                errMsg = ex.Message;
            }
            return errMsg;
        }

        /// <summary>
        /// 更新订单已报销的taskid
        /// </summary>
        private void UpdateOrderBXTaskID(CGAndBXEntity entity,string SerialNum)
        {
            string errMsg = string.Empty;
            try
            {
                #region 更新订单信息
                string updateSql = string.Empty;
                updateSql += " DECLARE @TaskID BIGINT ";
                // The new task is found by its serial number. If no row matches yet, ISNULL writes
                // 0 into OrderTaskID.
                updateSql += " SELECT @TaskID=TaskID FROM " + BPMDBSetting.DBNameSql + "BPMInstTasks WITH(NOLOCK) WHERE SerialNum=@SerialNum ";
                // Only orders already tied to a purchase task (CGTaskID not null) get the
                // reimbursement task ID.
                updateSql += " UPDATE " + BPMDBSetting.DBNameSql + "BPM_采购订单表 SET OrderTaskID=ISNULL(@TaskID,0) WHERE OrderNumber=@OrderNumber AND CGTaskID IS NOT NULL ";
               
                ParameterList par = new ParameterList();
                par.addParameter("@SerialNum", SqlDbType.VarChar, 0, SerialNum);
                par.addParameter("@OrderNumber", SqlDbType.BigInt, 0, entity.OrderSn);
                DataSource.Execute(updateSql, par);
                #endregion
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
            }
        }
        #endregion

        #region 插入一些采购订单信息
        /// <summary>
        /// 插入一些订单信息
        /// </summary>
        /// <param name="entity">采购信息</param>
        /// <param name="SerialNum">流程流水号</param>
        private string InsertOrderInfo(CGAndBXEntity entity, string SerialNum)
        {
            string errMsg = string.Empty;
            try
            {
                #region 插入表
                // Freight adds up each order's TransCost as a decimal, e.g. "8" and "4.5" give
                // 12.5. The total is written to the approval form after the loop.
                decimal Freight = 0;//总运费
                Int64 taskId = 0;//任务ID
                string strSql = string.Empty; 

                // Each loop pass runs this whole batch: look up TaskID by SerialNum, insert one
                // order row, then return the new identity together with the task ID.
                strSql += " DECLARE @TaskID BIGINT ";
                strSql += " SELECT @TaskID=TaskID FROM " + BPMDBSetting.DBNameSql + "BPMInstTasks WITH(NOLOCK) WHERE SerialNum=@SerialNum ";
                strSql += " INSERT INTO " + BPMDBSetting.DBNameSql + "BPM_采购订单表(CGTaskID,CGNumber,OrderNumber,OrderAmount,ReceivingOrgName,BankAccount,BankName,GoodsSupplier,TransCost) ";
                strSql += " SELECT @TaskID,@CGNumber,@OrderNumber,@OrderAmount,@ReceivingOrgName,@BankAccount,@BankName,@GoodsSupplier,@TransCost ";
                // SCOPE_IDENTITY returns the identity created by the INSERT in this batch, so
                // OrderID belongs to the row just written.
                strSql += " SELECT SCOPE_IDENTITY() AS OrderID,@TaskID AS TaskID";
                List<OrderData> orderList = entity.OrderData;
                if (orderList != null && orderList.Count > 0)
                {
                    for (int j = 0; j < orderList.Count; j++)
                    {
                        OrderData GetOrderinfo = orderList[j];
                        ParameterList par = new ParameterList();
                        par.addParameter("@SerialNum", SqlDbType.VarChar, 0, SerialNum);
                        par.addParameter("@CGNumber", SqlDbType.BigInt, 0, entity.CGSn);
                        par.addParameter("@OrderNumber", SqlDbType.BigInt, 0, GetOrderinfo.OrderSn);
                        par.addParameter("@OrderAmount", SqlDbType.Decimal, 0, PublicFuction.CNullToDec(GetOrderinfo.OrderTotal));
                        par.addParameter("@ReceivingOrgName", SqlDbType.VarChar, 500, PublicFuction.CNullToStr(GetOrderinfo.ReceivingOrgName));
                        par.addParameter("@BankAccount", SqlDbType.VarChar, 500,PublicFuction.CNullToStr(GetOrderinfo.BankAccount));
                        par.addParameter("@BankName", SqlDbType.VarChar,200, PublicFuction.CNullToStr(GetOrderinfo.BankName));
                        par.addParameter("@GoodsSupplier", SqlDbType.VarChar,200,PublicFuction.CNullToStr(GetOrderinfo.GoodsStore));
                        par.addParameter("@TransCost", SqlDbType.VarChar,200,PublicFuction.CNullToStr(GetOrderinfo.TransCost));
                        Freight += PublicFuction.CNullToDec(GetOrderinfo.TransCost);
                        DataTable dt = new DataTable();
                        ReturnCode rc = DataSource.Query(strSql, par, dt);
                        // A negative code throws, ending the loop. The catch turns it into the
                        // returned message.
                        if (rc.Code < 0) throw new Exception(rc.Summary);
                        if (dt != null && dt.Rows.Count > 0)
                        {
                            Int64 orderID = PublicFuction.CNullToInt64(dt.Rows[0]["OrderID"]);
                            // taskId is overwritten on every pass, but every pass uses the same
                            // SerialNum, so the value stays the same.
                            taskId = PublicFuction.CNullToInt64(dt.Rows[0]["TaskID"]);
                            if (orderID > 0)
                            {
                                // Goods lines are stored only when an OrderID above 0 came back.
                                InsertGoodsInfo(orderID, GetOrderinfo.OrderSn, GetOrderinfo.GoodsInfo);
                            }
                        }
                    }
                }

                // With an empty or null order list, taskId stays 0 and Freight 0, so this update
                // targets TaskID 0.
                strSql = " UPDATE " + BPMDBSetting.DBNameSql + "BPM_采购审批单 SET Freight=" + Freight + " WHERE TaskID= " + taskId;
                DataSource.Execute(strSql, null);
                #endregion
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
            }
            return errMsg;
        }

        /// <summary>
        /// Inserts one detail row per goods item under the given order. A null or empty list
        /// inserts nothing, and a negative data-layer code throws, which ends InsertOrderInfo
        /// through its catch.
        /// </summary>
        private void InsertGoodsInfo(Int64 orderID,Int64 orderSn,List<GoodsInfo> list)
        {
            string strSql = string.Empty;
            strSql = " INSERT INTO " + BPMDBSetting.DBNameSql + "BPM_采购订单表明细表(OrderID,OrderNumber,GoodsName,GoodsPrice,GoodsNum,GoodsAmount) ";
            strSql += " SELECT @OrderID,@OrderSn,@GoodsName,@GoodsPrice,@GoodsNum,@GoodsAmount ";
            if (list != null && list.Count > 0)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    GoodsInfo info = list[i];
                    ParameterList par = new ParameterList();
                    par.addParameter("@OrderID", SqlDbType.BigInt, 0, orderID);
                    par.addParameter("@OrderSn", SqlDbType.BigInt, 0, orderSn);
                    par.addParameter("@GoodsName", SqlDbType.VarChar, 1000,PublicFuction.CNullToStr(info.GoodsName));
                    par.addParameter("@GoodsPrice", SqlDbType.Decimal, 0, PublicFuction.CNullToDec(info.GoodsPrice));
                    par.addParameter("@GoodsNum", SqlDbType.Int, 0, PublicFuction.CNullToInt(info.GoodsNum));
                    par.addParameter("@GoodsAmount", SqlDbType.Decimal, 0, PublicFuction.CNullToDec(info.GoodsAmount));
                    ReturnCode rc = DataSource.Execute(strSql, par);
                    if (rc.Code < 0) throw new Exception(rc.Summary);
                }
            }
        }
        #endregion

        /// <summary>
        /// 通过单号获取流程审批信息
        /// </summary>
        /// <param name="number">单号</param>
        /// <param name="type">0 采购 1 报销</param>
        /// <param name="rdata">返回数据</param>
        void GetTaskHistoryStep(Int64 number, int type, ResponseData rdata)
        {
            string queryCheckSql = string.Empty;
            ParameterList par = new ParameterList();
            // type 0 looks in the purchase form by CGSn; any other value looks in
            // Budget_ExpenseReport by OrderSn.
            if (type == 0)
            {
                queryCheckSql += " DECLARE @TaskID BIGINT ";
                // MAX(TaskID) picks the newest task when the same number was launched again after
                // a rejection.
                queryCheckSql += " SELECT @TaskID=MAX(TaskID) FROM " + BPMDBSetting.DBNameSql + "BPM_采购审批单 WITH(NOLOCK) WHERE CGSn=@Number ";
            }
            else
            {
                queryCheckSql += " DECLARE @TaskID BIGINT ";
                queryCheckSql += " SELECT @TaskID=MAX(TaskID) FROM " + BPMDBSetting.DBNameSql + "Budget_ExpenseReport WITH(NOLOCK) WHERE OrderSn=@Number ";
            }
            
            queryCheckSql += " SELECT a.NodeName,a.SelAction,CONVERT(VARCHAR(19),a.FinishAt,121) FinishAt,a.OwnerAccount,a.HandlerAccount,ISNULL(u.UserName,'') AS UserName ";
            // FlowStatus maps the task state by prefix: Approved gives 1, Rejected 2, Deleted 3,
            // anything else 0. CNullToStr reads it back as text.
            queryCheckSql += ",case when  t.State like 'Approved%' then '1' when t.State like 'Rejected%' then '2' when t.State like 'Deleted%' then 3 else '0' end as FlowStatus ";
            queryCheckSql += " FROM " + BPMDBSetting.DBNameSql + "BPMInstProcSteps a WITH(NOLOCK) ";
            queryCheckSql += " LEFT JOIN dbo.System_Users u WITH(NOLOCK) ON u.Account=a.HandlerAccount ";
            queryCheckSql += " LEFT JOIN  " + BPMDBSetting.DBNameSql + "BPMInstTasks t WITH(nolock) ON t.TaskID=a.TaskID ";
            // Only finished steps are listed, the system step "sysTaskOpt" is left out, and rows
            // come in StepID order. With no task, @TaskID is NULL and no rows return.
            queryCheckSql += " WHERE a.FinishAt IS NOT NULL AND a.NodeName <> 'sysTaskOpt' AND a.TaskID=@TaskID ORDER BY a.StepID ";

            par.addParameter("@Number", SqlDbType.BigInt, 0, number);
            DataTable dt = new DataTable();
            DataSource.Query(queryCheckSql, par, dt);
            if (dt != null)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DataRow dr = dt.Rows[i];
                    BPMStepInfoExpandEntity info = new BPMStepInfoExpandEntity();
                    info.ApprovalStep = PublicFuction.CNullToStr(dr["NodeName"]);
                    // SelAction is turned into a display name through StepAction.
                    info.ApprovalStatus = StepAction.GetStepActionName(PublicFuction.CNullToStr(dr["SelAction"]));
                    info.ApprovalDate = PublicFuction.CNullToStr(dr["FinishAt"]);
                    info.UserName = PublicFuction.CNullToStr(dr["UserName"]);
                    info.FlowStatus = PublicFuction.CNullToStr(dr["FlowStatus"]);
                    rdata.Record.Add(info);
                }
                // RecordCount equals the number of rows added, 0 when nothing is found.
                rdata.RecordCount = dt.Rows.Count;
            }
        }

        void GetTaskInfo(Int64 number,int type,out Int64 taskID,out Int64 stepID)
        {
            string queryCheckSql = string.Empty;
            taskID = 0;
            stepID = 0;
            ParameterList par = new ParameterList();
            queryCheckSql += " DECLARE @TaskID BIGINT ";
            if (type == 0)
            {
                // Same task lookup as GetTaskHistoryStep, so cancel acts on the newest task for
                // the number.
                queryCheckSql += " SELECT @TaskID=MAX(TaskID) FROM " + BPMDBSetting.DBNameSql + "BPM_采购审批单 WITH(NOLOCK) WHERE CGSn=@Number ";
            }
            else
            {
                queryCheckSql += " SELECT @TaskID=MAX(TaskID) FROM " + BPMDBSetting.DBNameSql + "Budget_ExpenseReport WITH(NOLOCK) WHERE OrderSn=@Number ";
            }
            // MAX(StepID) gives the task's latest step. Grouping returns one row, or none when the
            // task has no steps, which leaves both outputs at 0.
            queryCheckSql += "SELECT TaskID,MAX(StepID) AS StepID FROM " + BPMDBSetting.DBNameSql + "BPMInstProcSteps WHERE TaskID=@TaskID GROUP BY TaskID";

            par.addParameter("@Number", SqlDbType.BigInt, 0, number);
            DataTable dt = new DataTable();
            DataSource.Query(queryCheckSql, par, dt);
            if (dt != null)
            {
                if (dt.Rows.Count > 0)
                {
                    taskID = PublicFuction.CNullToInt64(dt.Rows[0]["TaskID"]);
                    stepID = PublicFuction.CNullToInt64(dt.Rows[0]["StepID"]);
                }
            }
        }

        bool IsRejectedSuccess(Int64 taskID)
        {
            string state = string.Empty;
            // taskID is an Int64 and is concatenated into the query directly, without a parameter
            // list.
            string queryCheckSql = "SELECT * FROM " + BPMDBSetting.DBNameSql + "BPMInstTasks WHERE TaskID=" + taskID + "";
            DataTable dt = new DataTable();
            DataSource.Query(queryCheckSql, null, dt);
            if (dt != null)
            {
                if (dt.Rows.Count > 0)
                {
                    // The state is trimmed and lower-cased, so only the exact word "rejected"
                    // counts. Unlike the prefix test in GetTaskHistoryStep, a state such as
                    // "Rejected..." with extra text does not match.
                    state = PublicFuction.CNullToStr(dt.Rows[0]["state"]).Trim();
                }
            }
            if (state.ToLower().Equals("rejected"))
            {
                return true;
            }
            return false;
        }
    }
}
