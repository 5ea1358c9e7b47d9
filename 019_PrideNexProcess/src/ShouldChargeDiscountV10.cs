/*
 * Bridges approval events from this BPM workflow to an external V10 discount service. Each
 * workflow hook (finish, batch approval, re-application, reject, abort) maps to a status code and
 * calls DoPostApproval. DoPostApproval loads RefTaskID and IsPass for the current task from
 * Wygl_BPM_ShouldChargeDiscount, posts a JSON body to the V10 approval endpoint and turns the
 * reply into a return string. Across these hooks an empty string means success or nothing to do,
 * and any other text is an error message for the caller.
 */
using System;
using System.Xml;
using System.Data.OleDb;
using System.Xml.Serialization;
using System.Data;
using COSystemLib;
using COSystemLib.BPMWorkFlow;
using COSystemLib.Ado;
using COSystemLib.Base;
using COSystemLib.CCRule;
using XFormDesigner.Framework;
using Wygl.MobileApp.Home;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;


namespace PrideNex.Process
{
    public class ShouldChargeDiscountV10 : CustomBPMHandler
    {
        /// <summary>
        /// Used by every DoPostApproval call to look up the V10 base address.
        /// </summary>
        SystemParamValue paramValue = new SystemParamValue();//获取V10环境地址

        //构造函数
        public ShouldChargeDiscountV10()
        {
            this.processName = "V10减免流程";
        }
        public ShouldChargeDiscountV10(int taskid)
            : base(taskid)
        {
            this.processName = "V10减免流程";
        }
        public ShouldChargeDiscountV10(int taskid, string processName)
            : base(taskid, processName)
        {
            // The fixed name replaces whatever processName was passed to the base constructor.
            this.processName = "V10减免流程";
        }
        private void AddLog(string msg)
        {
            //日志
            string sqlLog = @"INSERT INTO dbo.System_OperationLog( UserID ,Summary ,OperatorDate ,IP ,TypeID )
                            VALUES (@UserID,@Summary,GETDATE(),'',0)";
            ParameterList paramLog = new ParameterList();
            // Logs under the current user's id, unlike InsertSystemLog, which goes through
            // SystemOperationLog.
            paramLog.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, SystemUsers.UserID);
            paramLog.addParameter("@Summary", System.Data.SqlDbType.VarChar, 500, msg);
            DataSource.Execute(sqlLog, paramLog);
        }

        public override string DoCustomBusiness(string TaskID, string StepID, string Method, string IsFinished, System.Xml.XmlDocument doc, string isSaved)
        {
            string msg = string.Format("应收数减免申请TaskID={0} DoCustomBusiness开始 StepID={1} IsFinished={2}",
                TaskID, StepID, IsFinished);
            AddLog(msg);
            COSystemLib.Base.ReturnCode returnCode = new COSystemLib.Base.ReturnCode();
            try
            {
                // A step that finishes the whole task sends status "1".
                if (StepID != "" && IsFinished == "1")
                {
                    return DoPostApproval("1");
                }
                //重新申请通过
                else if (StepID == "" && TaskID != " -1")
                {
                    // An empty StepID with a task id that differs from the literal " -1" is
                    // handled as an approved re-application and sends status "3".
                    return DoPostApproval("3");
                }
            }
            catch (Exception ex)
            {
                // returnCode is filled only on this path, to build the logged message; the caller
                // receives the full exception text instead.
                returnCode.Summary = new PublicFrame().GetReplacedMessage(ex.Message);
                returnCode.Code = -999;
                string msgException = string.Format("应收数减免申请TaskID={0} DoCustomBusiness异常[{1}]", TaskID, returnCode.Summary);
                AddLog(msgException);
                return ex.ToString();
            }
            // Exceptions are logged and their text returned; an empty string means success.
            return string.Empty;
        }
        public override string StepApproved(int stepid)
        {
            // A single step approval does nothing here; the V10 call happens only once the task is
            // finished.
            return "";
        }
        /// <summary>
        /// 同意批量审批处理
        /// </summary>
        /// <param name="stepid"></param>
        /// <returns></returns>
        public override string StepBtachApproved(bool isTaskFinish, int stepid)
        {
            //写入日志
            InsertSystemLog("批量同意审批通过-请求,步骤编号:" + stepid + ",isTaskFinish:" + isTaskFinish);

            //批量同意逻辑
            if (stepid != 0 && isTaskFinish == true) //判断步骤号不为0 并且 流程已经结束
            {
               return DoPostApproval("1");
            }
            return "";
        }

        public override string Reject(bool fromBPM)
        {
            try
            {
                // Reject and Abort both send status "2". Exceptions are returned as text here but
                // not written to the log.
                return DoPostApproval("2");
            }
            catch (Exception ex)
            {
                return ex.ToString();
            }
        }

        public override string Abort(bool fromBPM)
        {
            try
            {
                return DoPostApproval("2");
            }
            catch (Exception ex)
            {
                return ex.ToString();
            }
        }
        /// <summary>
        /// status is placed into the JSON unquoted, so callers pass only "1", "2" or "3". The
        /// TaskID used below is the inherited task id, not a parameter.
        /// </summary>
        protected string DoPostApproval(string status)
        {
            //获取V10环境地址
            string v10path = paramValue.getParamValue("303500166", "2");
            string url = v10path + "/api/owner/discountProcess/remote/call/systemDiscountApproval";
            string sql = @"SELECT RefTaskID,IsPass FROM Wygl_BPM_ShouldChargeDiscount  WHERE TaskID = @TaskID";
            ParameterList paramQuery = new ParameterList();
            paramQuery.addParameter("@TaskID", System.Data.SqlDbType.VarChar, 50, Convert.ToString(TaskID));
            System.Data.DataTable dt = new System.Data.DataTable();
            DataSource.Query(sql, paramQuery, dt);
            if (dt != null && dt.Rows.Count > 0)
            {
                string IsPass = PublicFuction.CNullToStr(dt.Rows[0]["IsPass"]);
                // Once IsPass is "1", approvals and re-applications skip the V10 call and report
                // success, while status "2" is still sent. For example, IsPass "1" with status "1"
                // returns "" without any HTTP request.
                if (IsPass == "1" && status != "2")
                {
                    return "";
                }
                // Without a RefTaskID there is no V10 record to update, so the error text (with
                // the query appended) is returned instead.
                if (PublicFuction.CNullToStr(dt.Rows[0]["RefTaskID"]) != "")
                {
                    string RefTaskID = PublicFuction.CNullToStr(dt.Rows[0]["RefTaskID"]);
                    //拼接替代输入
                    string Json = @"{""taskSerialNumber"":" + RefTaskID + @",""approvalState"":" + status + @",""procInstID"":""" + TaskID + @"""}";
                    InsertSystemLog("减免流程审核-请求:" + url + ",Json:" + Json);
                    string res = COSystemLib.Base.DoHttpPost.DoPostJson(Json, url);
                    InsertSystemLog("减免流程审核-返回:" + res);
                    if (res == "")
                    {
                        // An empty reply is treated as a failure and is not parsed.
                        return "V10Json返回空值";
                    }
                    JObject json_o = JObject.Parse(res);//解析返回的Json文件
                    // A reply without resultCode or resultMsg makes the indexer return null and
                    // ToString throws; in Reject and Abort the exception text is returned, and in
                    // DoCustomBusiness it is logged and its text is returned.
                    string resultCode = json_o["resultCode"].ToString();
                    string resultMsg = json_o["resultMsg"].ToString();
                    // Only a trimmed resultCode of exactly "200" counts as success. Any other code
                    // returns resultMsg, which can itself be empty and so read as success to the
                    // caller.
                    if (resultCode.Trim().Equals("200"))
                    {
                        return "";
                    }
                    else
                    {
                        return resultMsg;
                    }
                }
                else
                {
                    return "TaskID查询为空" + sql;
                }
            }
            else
            {
                // Returned when the table has no row for this task.
                return "TaskID查询失败" + sql;
            }
        }
        /// <summary>
        /// 写入系统日志
        /// </summary>
        /// <param name="message"></param>
        private void InsertSystemLog(string message)
        {
            COSystemLib.Ado.SystemOperationLog logOperator = new COSystemLib.Ado.SystemOperationLog();
            // Unlike AddLog, this writes through the library's log helper, so the user id and
            // other columns are left to SystemOperationLog.
            logOperator.add(message);
        }
    }
}
