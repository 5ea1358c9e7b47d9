/*
 * Sends department headcount reminder messages. SendMsg reads its switches and the three message
 * titles from system parameters, then gets the departments to remind from a stored procedure. For
 * each department it checks the send log through ExistsSend, fetches recipient login IDs from an
 * HTTP service through GetDepLoginID and HttpPostWithHeader, builds the text with GetMsgContent,
 * pushes it through a message service and records the outcome with AddSendLog. The log table links
 * runs: rows written by AddSendLog are what ExistsSend finds later, so a department does not get
 * the same type of reminder twice within the configured day window.
 */
using System;
using System.Data;
using System.IO;
using System.Net;
using System.Text;
using COSystemLib.Log;
using Obtelix.Interface.GMFanWei;
using Newtonsoft.Json;

namespace Obtelix.Interface
{
    public static class RenteRenFixedPersonsSendMsg
    {
        /// <summary>
        /// Read once, on first use of the class, so a later change to the parameter is not seen by
        /// the running process. When true, each stage of SendMsg and the HTTP exchange is logged.
        /// </summary>
        static bool DeBugModel = new COSystemLib.Ado.SystemParamValue().getParamValue("60200071", "11").Equals("1");

        /// <summary>
        /// 部门编制提醒推送
        /// </summary>
        public static void SendMsg()
        {
            // The switches are read on every run. Only the exact string "1" turns a flag on; any
            // other value, including an empty one, counts as off.
            bool sendFlag = new COSystemLib.Ado.SystemParamValue().getParamValue("60200071", "1").Equals("1");
            string codeValue = new COSystemLib.Ado.SystemParamValue().getParamValue("60200071", "6");
            bool isTestEnv = new COSystemLib.Ado.SystemParamValue().getParamValue("60200071", "10").Equals("1");

            // With sending switched off, nothing is queried or written to the table. The note is
            // logged only in debug mode.
            if (!sendFlag)
            {
                if (DeBugModel)
                    new Logger().LogException("推送关闭！", new Exception("部门编制提醒"));
                return;
            }
            DataTable msgTitleTable = GetMsgTitle();

            if (DeBugModel)
                new Logger().LogException("开始获取消息标题！", new Exception("部门编制提醒"));

            // Each title row is matched by ParamValueName '1', '2' or '3', the same codes used for
            // MsgType. A missing title stops the whole run before any department is read, even if
            // no department needs that type. If several rows match, the first one is used.
            DataRow[] sumOverArr = msgTitleTable.Select(" ParamValueName = '1' ");
            if (sumOverArr == null || sumOverArr.Length == 0)
            {
                new Logger().LogException("提醒类型1未设置消息标题", new Exception("部门编制提醒"));
                return;
            }
            string sumOverTitle = sumOverArr[0]["ParamValue"].ToString();

            DataRow[] sumRateArr = msgTitleTable.Select(" ParamValueName = '2' ");
            if (sumRateArr == null || sumRateArr.Length == 0)
            {
                new Logger().LogException("提醒类型2未设置消息标题", new Exception("部门编制提醒"));
                return;
            }
            string sumRateTitle = sumRateArr[0]["ParamValue"].ToString();


            DataRow[] turnoverTitleArr = msgTitleTable.Select(" ParamValueName = '3' ");
            if (turnoverTitleArr == null || turnoverTitleArr.Length == 0)
            {
                new Logger().LogException("提醒类型3未设置消息标题", new Exception("部门编制提醒"));
                return;
            }
            string turnoverTitle = turnoverTitleArr[0]["ParamValue"].ToString();

            if (DeBugModel)
                new Logger().LogException("开始获取需要推送的部门！", new Exception("部门编制提醒"));

            // No threshold is compared here. Every returned row is a reminder to send unless it is
            // filtered out below, and each row must carry DepartmentID, AncestorName, Price and
            // MsgType.
            DataTable departmentTable = GetOverFixPerson();
            int succCount = 0;
            foreach (DataRow dataRow in departmentTable.Rows)
            {
                string departmentID = dataRow["DepartmentID"].ToString();
                string ancestorName = dataRow["AncestorName"].ToString();
                string price = dataRow["Price"].ToString();
                string msgType = dataRow["MsgType"].ToString();

                if (DeBugModel)
                    new Logger().LogException("进入处理需要推送部门！DepartmentID:" + departmentID + ";AncestorName:" + ancestorName + ";Price" + price + ";MsgType:" + msgType, new Exception("部门编制提醒"));

                // A department already reminded of this type within the window is skipped, and no
                // new table entry is written, so reruns do not repeat messages.
                if (ExistsSend(departmentID, msgType))
                {
                    new Logger().LogException("部门:" + departmentID + "已发送过提醒", new Exception("部门编制提醒"));
                    continue;
                }

                if (DeBugModel) 
                    new Logger().LogException("进入处理需要推送部门：通过验证！", new Exception("部门编制提醒"));

                //获取消息标题
                string title = msgType == "1" ? sumOverTitle : msgType == "2" ? sumRateTitle : msgType == "3" ? turnoverTitle : "";

                //获取通知人
                string loginIDs = GetDepLoginID(departmentID);

                if (DeBugModel)
                    new Logger().LogException("进入处理需要推送部门：获取推送人！", new Exception("部门编制提醒"));

                // With no recipients, whether from an empty service result or a logged failure,
                // the department is skipped without a table entry, so it is tried again on the
                // next run.
                if (string.IsNullOrEmpty(loginIDs))
                {
                    new Logger().LogException("获取的通知人为空", new Exception("部门编制提醒"));
                    continue;
                }

                if (DeBugModel)
                    new Logger().LogException("进入处理需要推送部门：开始设置推送内容", new Exception("部门编制提醒"));

                // A MsgType other than 1, 2 or 3 gives an empty title above and empty content
                // here, yet the message is still sent.
                string msgContent = GetMsgContent(ancestorName, msgType, price);

                // loginIDs is already a list of quoted strings such as "a","b", so it goes
                // straight between the array brackets. Title and content are inserted as they are.
                string jsonvisit = "{\"code\":\"" + codeValue + "\",\"title\":\"" + title + "\",\"context\":\""
                    + msgContent + "\",\"loginIdList\":[" + loginIDs + "],\"creater\":\"sysadmin\"}";

                if (DeBugModel)
                    new Logger().LogException("进入处理需要推送部门：设置推送内容：jsonvisit" + jsonvisit, new Exception("部门编制提醒"));

                try
                {
                    bool sendResult = false;
                    // The test flag only picks which service client is called; the payload is the
                    // same in both cases.
                    if (isTestEnv)
                        sendResult = new Obtelix.Interface.GMFanWeiTest.ServiceMessageCustom().sendCustomMessageSingle(jsonvisit);
                    else
                        sendResult = new Obtelix.Interface.GMFanWei.ServiceMessageCustom().sendCustomMessageSingle(jsonvisit);
                    // Every attempt that returns is logged, with state 1 for success and -1 when
                    // the service returns false. ExistsSend ignores SendState, so a failed send is
                    // also not retried within the window.
                    AddSendLog(departmentID, msgType, msgContent, sendResult ? "1" : "-1", jsonvisit, "");
                    if (sendResult)
                        succCount++;
                }
                catch (Exception err)
                {
                    // An exception from the message service ends the loop. This department gets no
                    // table entry, and the remaining rows are left for the next run.
                    new Logger().LogException("发送提醒消息错误，发送:" + jsonvisit + ";接收:" + err.Message, new Exception("部门编制提醒"));
                    break;
                }


            }
            // The total is the number of rows returned by the procedure, including those skipped
            // as already sent or without recipients, so it can exceed the success count.
            new Logger().LogException("发送结束，发送" + departmentTable.Rows.Count + "条,成功" + succCount, new Exception("部门编制提醒"));
        }

        /// <summary>
        /// 获取超编部门编码
        /// </summary>
        /// <returns></returns>
        static DataTable GetOverFixPerson()
        {
            DataTable dt = new DataTable();

            // The procedure takes no parameters, and its result set fills dt directly.
            COSystemLib.DataSource.RunProc("Proc_Get_OverFixPersonsDepartment", (COSystemLib.Base.ParameterList)null, dt);

            return dt;
        }

        /// <summary>
        /// 判断近期给同一部门是否已发送过指定类型消息
        /// </summary>
        /// <returns></returns>
        static bool ExistsSend(string DepartmentID, string MsgType)
        {
            // Parameter 2 is the window in days. A non-numeric value leaves dayCount at 0.
            string days = new COSystemLib.Ado.SystemParamValue().getParamValue("60200071", "2");
            int dayCount;
            int.TryParse(days, out dayCount);

            DataTable dt = new DataTable();

            // DateDiff(d, ...) counts calendar-day boundaries. With dayCount 0, only rows created
            // today match; with 7, a row created seven calendar days ago still matches.
            string mySql = "Select 1 From System_Department_FixedPersons_Msg Where DepartmentID='" + SqlText(DepartmentID) + "' And MsgType='" + SqlText(MsgType) + "' And DateDiff(d,CreateDate,getdate()) <= " + dayCount + "";

            COSystemLib.DataSource.Query(mySql, (COSystemLib.Base.ParameterList)null, dt);

            if (dt == null || dt.Rows.Count == 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 记录入库
        /// </summary>
        static void AddSendLog(string DepartmentID, string MsgType, string Content, string SendState, string SendMsg, string ErrMsg)
        {
            // Every value goes through SqlText before being placed between quotes. SendMsg stores
            // the full JSON payload that was sent.
            string mySql = "Insert Into System_Department_FixedPersons_Msg(DepartmentID,MsgType,Content,SendState,SendMsg,ErrMsg)Values('"
                + SqlText(DepartmentID) + "','" + SqlText(MsgType) + "','" + SqlText(Content) + "','" + SqlText(SendState) + "','" + SqlText(SendMsg) + "','" + SqlText(ErrMsg) + "')";

            COSystemLib.DataSource.Query(mySql, (COSystemLib.Base.ParameterList)null, new DataTable());
        }

        static string SqlText(string value)
        {
            // Doubles each single quote so the value stays inside its SQL string literal: O'Brien
            // becomes O''Brien. Null is returned as null, which the caller's string concatenation
            // turns into an empty literal ''.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 获取消息标题
        /// </summary>
        /// <returns></returns>
        static DataTable GetMsgTitle()
        {
            // Returns the name/value rows of parameter group 60200070. SendMsg reads their
            // ParamValueName and ParamValue columns.
            return new COSystemLib.Ado.SystemParamValue().GetParamValueName("60200070");
        }

        /// <summary>
        /// 获取消息
        /// </summary>
        static string GetMsgContent(string AncestorName, string MsgType, string Price)
        {
            // Year and month come from the current clock, not from the data, so a run just after a
            // month change names the new month. Price is inserted as the procedure returned it,
            // and the 85% and 3.5% limits are fixed text. For example, type 2 with Price 80 gives
            // "<name> <year>年<month>月累计满编率80%，小于满编率指标85%；".
            switch (MsgType)
            {
                case "1"://超编
                    return AncestorName + " " + DateTime.Now.Year + "年" + DateTime.Now.Month + "月超编";
                case "2"://满编率指标
                    return AncestorName + " " + DateTime.Now.Year + "年" + DateTime.Now.Month + "月累计满编率" + Price + "%，小于满编率指标85%；";
                case "3"://主动离职率指标
                    return AncestorName + " " + DateTime.Now.Year + "年" + DateTime.Now.Month + "月累计主动离职率" + Price + "%，大于主动离职率指标3.5%";
            }
            return "";

        }

        /// <summary>
        /// 根据部门获取消息接收人
        /// </summary>
        /// <param name="DepartmentID"></param>
        /// <returns></returns>
        static string GetDepLoginID(string DepartmentID)
        {
            // Parameter 3 holds the recipient service URL. The request body carries the department
            // ID under the key newid.
            string visitUrl = new COSystemLib.Ado.SystemParamValue().getParamValue("60200071", "3");

            string rtValue = string.Empty;
            string jsonvisit = "{\"newid\":\""
                                + DepartmentID + "\"}";

            if (DeBugModel)
                new Logger().LogException("进入处理需要推送部门：获取推送人:json:" + jsonvisit, new Exception("部门编制提醒"));

            string result = string.Empty;
            try
            {
                result = HttpPostWithHeader(visitUrl, jsonvisit);
                if (DeBugModel)
                    new Logger().LogException("进入处理需要推送部门：获取推送人返回:result:" + result, new Exception("部门编制提醒"));

                // A successful reply needs code 100 and an array at data.data whose items each
                // have a loginid. Any other code leaves the result empty. Missing tokens, or a
                // reply that is not JSON, throw and land in the catch below.
                Newtonsoft.Json.Linq.JObject jo = Newtonsoft.Json.Linq.JObject.Parse(result);
                Newtonsoft.Json.Linq.JToken token = jo.SelectToken("code");
                if (token.ToString() == "100")
                {
                    Newtonsoft.Json.Linq.JToken dataToken = jo.SelectToken("data");
                    Newtonsoft.Json.Linq.JToken innerDataToken = dataToken.SelectToken("data");

                    var jarr = (Newtonsoft.Json.Linq.JArray)JsonConvert.DeserializeObject(innerDataToken.ToString());
                    if (jarr.Count > 0)
                    {
                        foreach (Newtonsoft.Json.Linq.JToken item in jarr)
                        {
                            // Example: items with loginid a and b build "a,b,", which becomes
                            // "a,b" after the trim and "a","b" after the replace, ready for a JSON
                            // array.
                            rtValue += item.SelectToken("loginid").ToString() + ",";
                        }
                        rtValue = rtValue.TrimEnd(',');
                        rtValue = "\"" + rtValue.Replace(",", "\",\"") + "\"";
                    }
                }

            }
            catch (Exception err)
            {
                // Errors are logged with the raw reply and not rethrown, so SendMsg continues with
                // the next department.
                new Logger().LogException("根据部门获取通知人错误,result:" + result + ";错误:" + err.Message, new Exception("部门编制提醒"));
            }



            return rtValue;
        }

        /// <summary>
        /// 获取部门对应创建者接口
        /// </summary>
        /// <param name="visitUrl"></param>
        /// <param name="jsonvisit"></param>
        /// <returns></returns>
        static string HttpPostWithHeader(string visitUrl, string jsonvisit)
        {
            HttpWebRequest request = null;
            #region 初始化请求对象
            Uri httpURL = new Uri(visitUrl);
            // For HTTPS, the request uses HTTP/1.0 without keep-alive. TLS 1.0 to 1.2 are enabled
            // on ServicePointManager, a setting that applies to the whole process and not just
            // this request.
            if (httpURL.ToString().StartsWith("https", StringComparison.OrdinalIgnoreCase))
            {
                request = WebRequest.Create(httpURL) as HttpWebRequest;
                request.ProtocolVersion = HttpVersion.Version10;

                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;

                request.KeepAlive = false;
            }
            else
            {
                request = (HttpWebRequest)WebRequest.Create(httpURL);
            }
            #endregion

            // Parameters 4 and 5 are sent as the eventkey and appkey headers.
            string eventkey = new COSystemLib.Ado.SystemParamValue().getParamValue("60200071", "4");
            string appkey = new COSystemLib.Ado.SystemParamValue().getParamValue("60200071", "5");

            request.ContentType = "application/json";
            request.Method = "POST";
            request.Headers.Add("eventkey", eventkey);
            request.Headers.Add("appkey", appkey);

            // The body is written as UTF-8 before the response is requested. A connection failure
            // can already throw here, outside the try below, and reaches the caller's catch.
            using (Stream reqStream = request.GetRequestStream())
            {
                byte[] sendData = Encoding.UTF8.GetBytes(jsonvisit);
                reqStream.Write(sendData, 0, sendData.Length);
            }

            string resposeData = string.Empty;
            WebResponse response;
            // An HTTP error status raises WebException, and its Response is used so the error body
            // is still read and returned. When there is no response at all, response is null and
            // the read below throws to the caller.
            try
            {
                response = request.GetResponse();
            }
            catch (WebException e)
            {
                response = e.Response as HttpWebResponse;
            }
            using (StreamReader sr = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                resposeData = sr.ReadToEnd();
            }
            return resposeData;
        }

    }
}
