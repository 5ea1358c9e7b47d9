using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Data;

using System.Web;
using System.Web.Security;
using System.Net;
using System.Windows.Forms;
using Obtelix.Interface.ZALNERA;
using COSystemLib.Log;


namespace Obtelix.Interface
{
    public class ZALNERAProcess : WorkFlowInterface
    {
        /// <summary>
        /// Backing field for App; it is public, so a caller can replace the service client
        /// directly.
        /// </summary>
        public ISysNotifyTodoWebServiceService _App = null;

        /// <summary>
        /// Logger that every workflow method uses to record success messages and failures.
        /// </summary>
        private ILogger dbLog = new DBLogger();

        /// <summary>
        /// Cache for the signing key that KEY returns; it is static, so all instances share it.
        /// </summary>
        private static string _KEY = null;

        public static string _SSO = null;

        /// <summary>
        /// Value sent as optType in the remove and done requests; defaults to 1.
        /// </summary>
        private int _optType = 1;

        public int type = 1;

        public Obtelix.Interface.ZALNERA.ISysNotifyTodoWebServiceService App
        {
            get
            {
                // Creates the client once per instance, with its Url taken from parameter
                // 100804/2. Later reads return the same client until the setter replaces it.
                if (_App != null) return _App;
                _App = new Obtelix.Interface.ZALNERA.ISysNotifyTodoWebServiceService();
                _App.Url = new COSystemLib.Ado.SystemParamValue().getParamValue("100804", "2");
                return _App;
            }
            set { _App = value; }
        }

        /// <summary>
        /// Builds the target selector in the JSON shape the service expects, for the currently
        /// signed-in system account; TestConnection uses it.
        /// </summary>
        public string targets
        {
            get
            {
                return "{\"LoginName\":\"" + COSystemLib.Ado.SystemUsers.Account + "\"}";
            }
        }

        /// <summary>
        /// Same JSON shape for any account, inserted as given: account "abc" gives
        /// {"LoginName":"abc"}.
        /// </summary>
        public string GetTargets(string Account)
        {
            return "{\"LoginName\":\"" + Account + "\"}";
        }

        private string _sysLink;
        public string SysLink
        {
            get { return _sysLink; }
            set { _sysLink = value; }
        }

        public int optType
        {
            get { return _optType; }
            set { _optType = value; }
        }

        public string link(int TaskID, int StepID, string Account)
        {
            if (string.IsNullOrEmpty(SysLink))
            {
                SysLink = new COSystemLib.Ado.SystemParamValue().getParamValue("100804", "4");
                // Only the last character is checked: a base "x/app" becomes "x/app/", and
                // "x/app/" is kept as it is.
                SysLink = SysLink.Substring(SysLink.Length - 1, 1).Equals("/") ? SysLink : SysLink + "/";
            }
            string Format = SysLink + "BPMSite/Forms/Process.aspx?tid={0}&pid={1}&session={2}";
            // TaskID fills tid, StepID fills pid, and the account, encrypted by OADes.EncryStrHex,
            // fills session. For example, task 12 and step 34 give
            // ".../Process.aspx?tid=12&pid=34&session=<encrypted account>".
            return string.Format(Format, TaskID, StepID, new OADes().EncryStrHex(Account));
        }

        public string AppName
        {
            get
            {
                // Read on every access with no caching; the built-in name is used when parameter
                // 100804/3 is null or empty.
                string APPName = new COSystemLib.Ado.SystemParamValue().getParamValue("100804", "3");
                return (!string.IsNullOrEmpty(APPName)) ? APPName : "物业管理平台";
            }
        }

        /// <summary>
        /// Probes the service with a getTodo request for the current user. A returnState of 1 or 2
        /// counts as reachable; any other state, or an exception, is logged and gives false.
        /// </summary>
        public bool TestConnection()
        {
            try
            {
                notifyTodoGetContext param = new Obtelix.Interface.ZALNERA.notifyTodoGetContext();
                param.targets = this.targets;
                notifyTodoAppResult rst = App.getTodo(param);

                if (rst.returnState == 2 || rst.returnState == 1)
                {
                    return true;
                }
                else
                {
                    dbLog.LogException("连接OA异常(returnState:" + rst.returnState.ToString() + ")", new Exception(rst.message));
                    return false;
                }
            }
            catch (System.Exception ex)
            {
                dbLog.LogException("连接OA失败(" + _App.Url + ")", ex);
                return false;
            }

        }


        #region SSO和账户关联

        public static string KEY
        {
            get
            {
                // The key is cached only once it is non-empty, so an empty parameter is read again
                // on every access.
                if (!String.IsNullOrEmpty(_KEY)) return _KEY;
                _KEY = new COSystemLib.Ado.SystemParamValue().getParamValue("100804", "6");  //KEY
                return _KEY;
            }
        }

        public static string SSO
        {
            get
            {
                // Same caching rule as KEY, for the SSO endpoint URL read from parameter 100804/5.
                if (!String.IsNullOrEmpty(_SSO)) return _SSO;
                _SSO = new COSystemLib.Ado.SystemParamValue().getParamValue("100804", "5"); //SSO
                return _SSO;
            }
        }

        /// <summary>
        /// Returns true only when the response body contains "OK". In every other case it throws
        /// with the response text, so callers must catch the exception to treat a rejection as a
        /// failed login.
        /// </summary>
        public bool VerifyOALoginInfo(string account, string password)
        {
            string need2validate = string.Format("{0}{1}{2}", account, password, KEY);
            // The sign is the lowercase hex MD5 of account, password and KEY joined in that order,
            // so the receiver has to hash the same string to match it.
            string sign = FormsAuthentication.HashPasswordForStoringInConfigFile(need2validate, "MD5").ToLower();

            IDictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("userid", account);
            dic.Add("password", password);
            dic.Add("sign", sign);
            StringBuilder sb = new StringBuilder();
            int i = 0;
            // Joins the pairs as key=value; i marks the first pair so no leading '&' is written.
            // Values are URL-encoded as gb2312, the same encoding used for the body bytes below.
            foreach (String key in dic.Keys)
            {
                if (i > 0)
                {
                    sb.AppendFormat("&{0}={1}", key, HttpUtility.UrlEncode(dic[key], Encoding.GetEncoding("gb2312")));
                }
                else
                {
                    sb.AppendFormat("{0}={1}", key, HttpUtility.UrlEncode(dic[key], Encoding.GetEncoding("gb2312")));
                }

                i++;
            }

            Encoding myEncoding = Encoding.GetEncoding("gb2312");
            byte[] postData = myEncoding.GetBytes(sb.ToString());


            string strRes = "";
            //创建web请求 
            HttpWebRequest req = (HttpWebRequest)WebRequest.Create(SSO);
            req.Method = "POST";
            // ContentLength is the byte count of the gb2312 body and must be set before the
            // request stream is opened.
            req.ContentLength = postData.Length;
            req.Headers.Add("X-Requested-With", "XMLHttpRequest");

            req.ContentType = "application/x-www-form-urlencoded";
            req.Accept = "*/*";

            Stream outputStream = req.GetRequestStream();
            try
            {
                outputStream.Write(postData, 0, postData.Length);
            }
            finally
            {
                // Disposing the request stream finishes the body before GetResponse is called.
                if (outputStream != null) outputStream.Dispose();
            }

            HttpWebResponse res = (HttpWebResponse)req.GetResponse();
            if (res.StatusCode != HttpStatusCode.OK)
            {
                // A non-200 status becomes the result text; that text contains no "OK", so it is
                // thrown below.
                strRes = string.Format("POST failed. Received HTTP {0}", res.StatusCode);
            }
            else
            {
                Stream ReceiveStream = res.GetResponseStream();
                StreamReader sr1 = new StreamReader(ReceiveStream);
                strRes = sr1.ReadToEnd();
                sr1.Close();
                ReceiveStream.Close();
            }
            res.Close();


            // This is a substring test: a response containing "OK" anywhere passes.
            if (strRes.IndexOf("OK") >= 0)
            {
                return true;
            }
            else
            {
                throw new System.Exception(strRes);
            }
        }
        #endregion

        #region IWorkFlowInterface 成员

        /// <summary>
        /// Makes no service call; it only checks the ids and logs the start. A zero TaskID returns
        /// -102 and a zero StepID returns -103 at once.
        /// </summary>
        public int ProcessStart(int TaskID, int StepID, string ProcessName, string Title, int Level, string UserAccount, DateTime StartDate, int ProcessTag)
        {
            int opFlag = 0; //status of result 

            if (Title.Length == 0) opFlag = -100;
            if (UserAccount.Length == 0) opFlag = -101;
            if (TaskID == 0) return -102;
            if (StepID == 0) return -103;

            try
            {
                opFlag = 100;
                dbLog.LogMessage("ProcessStart(" +
                    Level + ",'" + Title + "','" + UserAccount + "','" + StartDate.ToString("yyyy-MM-dd HH:mm:ss") + "'," + TaskID + ",'" + ProcessName + "'," + ProcessTag + ")");


            }
            catch (System.Exception ex)
            {
                opFlag = -110;
                dbLog.LogException("ProcessStart(" +
                    Level + ",'" + Title + "','" + UserAccount + "','" + StartDate.ToString("yyyy-MM-dd HH:mm:ss") + "'," + TaskID + ",'" + ProcessName + "'," + ProcessTag + ")", ex);
            }
            return opFlag;
        }

        /// <summary>
        /// Takes no action and returns 0.
        /// </summary>
        public int ProcessFinish(int TaskID, int StepID, string ProcessName, DateTime EndDate, int TaskState, int ProcessTag)
        {
            int opFlag = 0; //status of result            

            return opFlag;
        }

        /// <summary>
        /// Sends deleteTodo once for each row that HandleMinoFenOA.GetStepList returns, replacing
        /// the ProcessName argument with the row's value. opFlag is overwritten on each row, so it
        /// holds the last row's result; with no rows it stays 0. An exception stops the loop and
        /// gives -110.
        /// </summary>
        public int ProcessDelete(int TaskID, string ProcessName, int ProcessTag)
        {
            int opFlag = 0; //status of result 
            if (TaskID == 0) return -102;

            string sFun = "ProcessDelete(" + TaskID + "," + ProcessTag + ")";
            try
            {
                HandleMinoFenOA handle = new HandleMinoFenOA();
                System.Data.DataTable dtStep = handle.GetStepList(TaskID);

                for (int i = 0; i < dtStep.Rows.Count; i++)
                {
                    DataRow dr = dtStep.Rows[i];
                    string modelId = dr["StepID"].ToString();
                    ProcessName = dr["ProcessName"].ToString();

                    // This request carries no targets, unlike the one StepFinish builds.
                    notifyTodoRemoveContext param = new Obtelix.Interface.ZALNERA.notifyTodoRemoveContext();
                    param.appName = AppName;
                    param.modelId = modelId.ToString();
                    param.modelName = ProcessName;
                    param.optType = optType;

                    // The request is written to the operation log before the call, so the attempt
                    // is recorded even when deleteTodo throws.
                    string sMessage = string.Format("deleteTodo,AppName:{0},modelId:{1},modelName:{2},optType:{3}", param.appName, param.modelId, param.modelName, param.optType);
                    new COSystemLib.Ado.SystemOperationLog().add(sMessage);
                    notifyTodoAppResult rst = App.deleteTodo(param);
                    if (rst.returnState == 2)
                    {
                        opFlag = 100;
                        dbLog.LogMessage(sFun);
                    }
                    else
                    {
                        System.Exception ex = new System.Exception(rst.message);
                        opFlag = -100;
                        dbLog.LogException(sFun, ex);
                        new COSystemLib.Ado.SystemOperationLog().add(
                            string.Format("deleteTodo失败,returnState:{0},message:{1}", rst.returnState, rst.message));
                    }
                }
            }
            catch (System.Exception ex)
            {
                opFlag = -110;
                dbLog.LogException(sFun, ex);
                new COSystemLib.Ado.SystemOperationLog().add(
                    string.Format("deleteTodo失败,Message:{0},Source:{1}", ex.Message, ex.Source));

            }

            return opFlag;
        }

        public int StepInsert(int TaskID, int StepID, string Title, string StepName, string ProcessName, string UserAccount, DateTime ReceiveDate,
                                             string FromUserAccount, int ProcessTag)
        {

            int opFlag = 0; //status of result 

            if (StepName.Length == 0) opFlag = -100;
            if (UserAccount.Length == 0) opFlag = -101;
            if (TaskID == 0) return -102;

            String Format = "StepInsert:(TaskID:{0},StepID:{1},StepName:{2},UserAccount:{3},ReceiveDate:{4},FromUserAccount:{5},ProcessTag:{6})";
            string sFun = string.Format(Format, TaskID.ToString(), StepID.ToString(), StepName, UserAccount, ReceiveDate.ToString("yyyy-MM-dd HH:mm:ss"), FromUserAccount, ProcessTag.ToString());
            try
            {
                notifyTodoSendContext param = new Obtelix.Interface.ZALNERA.notifyTodoSendContext();
                param.type = type;
                param.appName = AppName;
                param.createTime = ReceiveDate.ToString("yyyy-MM-dd HH:mm:ss");
                // The link carries the task, the step and the recipient's encrypted account.
                param.link = link(TaskID, StepID, UserAccount);
                param.modelId = StepID.ToString();
                param.modelName = ProcessName;
                param.key = TaskID.ToString();
                param.param1 = TaskID.ToString();
                param.subject = Title;
                param.targets = GetTargets(UserAccount);


                string sMessage = "sendTodo,AppName:{0},link:{1},modelId:{2},modelName:{3},key:{4},param1:{5},subject:{6},targets:{7}";
                object[] oo = { param.appName, param.link, param.modelId, param.modelName, param.key, param.param1, param.subject, param.targets };
                var ss = string.Format(sMessage, oo);
                new COSystemLib.Ado.SystemOperationLog().add(ss);

                notifyTodoAppResult rst = App.sendTodo(param);
                if (rst.returnState == 2)
                {
                    opFlag = 100;
                    dbLog.LogMessage(sFun);
                }
                else
                {
                    System.Exception ex = new System.Exception(rst.message);
                    opFlag = -100;
                    dbLog.LogException(sFun, ex);
                    new COSystemLib.Ado.SystemOperationLog().add(
                        string.Format("sendTodo失败,returnState:{0},message:{1}", rst.returnState, rst.message));
                }
            }
            catch (System.Exception ex)
            {
                opFlag = -110;
                dbLog.LogException(sFun, ex);
                new COSystemLib.Ado.SystemOperationLog().add(
                    string.Format("sendTodo失败,Message:{0},Source:{1}", ex.Message, ex.Source));

            }
            return opFlag;
        }

        public int StepFinish(int TaskID, int StepID, string ProcessName, string UserAccount, DateTime EndDate, int ProcessTag)
        {
            int opFlag = 0; //status of result 
            if (TaskID == 0) return -102;

            notifyTodoRemoveContext param = new Obtelix.Interface.ZALNERA.notifyTodoRemoveContext();
            param.appName = AppName;
            param.modelId = StepID.ToString();
            param.modelName = ProcessName;
            param.optType = optType;
            param.targets = GetTargets(UserAccount);
            string sFun = "步骤结束(" + StepID + "," + TaskID + "," + ProcessName + "," + UserAccount + ",'" + EndDate.ToString("yyyy-MM-dd HH:mm:ss") + "'," + ProcessTag + ")";
            string sMessage = "setTodoDone,AppName:{0},modelId:{1},modelName:{2},optType:{3},targets:{4}";
            object[] oo = { param.appName, param.modelId, param.modelName, param.optType, param.targets };
            var ss = string.Format(sMessage, oo);
            new COSystemLib.Ado.SystemOperationLog().add(ss);

            try
            {
                notifyTodoAppResult rst = App.setTodoDone(param);
                if (rst.returnState == 2)
                {
                    opFlag = 100;
                    dbLog.LogMessage(sFun);
                }
                else
                {
                    System.Exception ex = new System.Exception(rst.message);
                    opFlag = -100;
                    dbLog.LogException(sFun, ex);
                    new COSystemLib.Ado.SystemOperationLog().add(
                        string.Format("setTodoDone失败，returnState=2,message:{0}", rst.message));
                }
            }
            catch (System.Exception ex)
            {
                opFlag = -110;
                dbLog.LogException("步骤结束(" + StepID + "," + TaskID + ",'" + EndDate.ToString("yyyy-MM-dd HH:mm:ss") + "'," + ProcessTag + ")", ex);
                new COSystemLib.Ado.SystemOperationLog().add(
                    string.Format("setTodoDone出错,message:{0},Source:{1}", ex.Message, ex.Source));
            }
            return opFlag;
        }

        #endregion

        //下载录音方法
        public static void DownLoadRecordingFile()
        {
            // Parameter 60300010/3 is the local root folder; the value "0" turns the copy off.
            // Rows are chosen when they have a remote RecordFileName but no LocalRecordFileName
            // yet.
            COSystemLib.Ado.SystemParamValue systemParam = new COSystemLib.Ado.SystemParamValue();
            //系统录音配置：
            string recordInfo = systemParam.getParamValue("60300010", "3");

            if (recordInfo != "0")
            {
                string sSql1 = " SELECT * FROM CRM_CallInOut WHERE LocalRecordFileName IS NULL AND RecordFileName IS NOT NULL ";

                DataTable dt1 = new DataTable();
                COSystemLib.DataSource.Query(sSql1, null, dt1);

                if (dt1.Rows.Count > 0)
                {
                    //文件路径：
                    string CallInOutFile = systemParam.getParamValue("60300010", "2");
                    for (int i = 0, j = dt1.Rows.Count; i < j; i++)
                    {
                        string recordAddress = dt1.Rows[i]["RecordFileName"].ToString();

                        string sId = dt1.Rows[i]["ID"].ToString();
                        try
                        {
                            // Rejects an address that does not start with the fixed server prefix,
                            // or whose remainder has a segment of only dots. This keeps the mapped
                            // local path inside the root. The throw is caught below, so the row is
                            // logged and left for a later run.
                            if (!recordAddress.StartsWith("http://203.0.113.10:8990", StringComparison.Ordinal)
                                || HasDotSegment(recordAddress.Substring("http://203.0.113.10:8990".Length)))
                            {
                                throw new InvalidOperationException("录音文件地址无效：" + recordAddress);
                            }

                            // Directory part of the address: everything before the last '/'.
                            string pathAddress = recordAddress.Substring(0, recordAddress.LastIndexOf("/"));

                            string path2 = pathAddress.Replace("http://203.0.113.10:8990", recordInfo);

                            // The prefix is swapped for the local root. With root "D:\rec", an
                            // address of prefix + "/x/a.wav" maps to "D:\rec/x/a.wav", in folder
                            // "D:\rec/x".
                            string recordAddress2 = recordAddress.Replace("http://203.0.113.10:8990", recordInfo);

                            if (!Directory.Exists(path2))
                            {
                                Directory.CreateDirectory(path2);
                            }

                            //下载文件
                            WebClient client = new WebClient();
                            // Downloads from the original remote address to the mapped local path.
                            client.DownloadFile(recordAddress, recordAddress2);

                            // Stores the local path without the root, which is "/x/a.wav" in the
                            // example above. Single quotes are doubled so the value stays inside
                            // the SQL literal.
                            COSystemLib.DataSource.Execute("UPDATE CRM_CallInOut SET LocalRecordFileName='" + recordAddress2.Replace(recordInfo, "").Replace("'", "''") + "' WHERE ID =" + sId, null);

                        }
                        catch (Exception ex)
                        {
                            // A failed row is logged and the loop moves on to the next row.
                            ILogger dblog = new DBLogger();
                            dblog.LogException("下载录音文件失败：" + ex.Message, ex);
                        }

                    }
                }

            }

        }

        /// <summary>
        /// Returns true when any segment, split on '/' or '\', is non-empty but made only of dots
        /// and spaces. For "/x/../a.wav" the segment ".." trims to empty, so the result is true.
        /// Empty segments from doubled slashes are ignored.
        /// </summary>
        private static bool HasDotSegment(string path)
        {
            foreach (string part in path.Split('/', '\\'))
            {
                if (part.Length > 0 && part.Trim('.', ' ').Length == 0) return true;
            }
            return false;
        }

    }
}
