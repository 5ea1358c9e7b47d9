/*
 * Application lifecycle handler for the web root. At start it patches web.config, configures
 * log4net and decrypts connection strings from appSettings into static holders. It then starts the
 * workflow runtime, restores the workflow action container from a binary file under the
 * application lock, and starts a five-minute timer. Unhandled errors are unwound to a BPM
 * exception or to the innermost one, then turned into a redirect or a JSON error package written
 * by WriteAppException. Session end and application end write operation log entries, and
 * application end also posts to a configured server address.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Xml;
using System.IO;
using Obtelix.Interface;
using COSystemLib.Ado;
using COSystemLib.Business;
using COSystemLib.Business.Workflow;
using File = System.IO.File;
using Obtelix.Interface.OWS;
using System.ComponentModel;
using log4net.Config;
using log4net;

namespace WebRoot
{
    public class Global : System.Web.HttpApplication
    {
        /// <summary> 
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Starts one day back, so the first timer tick sees a different day and records the
        /// current time.
        /// </summary>
        DateTime RunDateTime = DateTime.Now.AddDays(-1);
        public Global()
        {
            // 默认情况下，Web 窗体设计器要求此调用。
            InitializeComponent();
        }

        #region Web 窗体设计器生成的代码
        protected void Application_Start(Object sender, EventArgs e)
        {
            // 设置当前应用程序错误为空
            Application["LastError"] = null;
            // Kept in application state so that the BPMServerName property can read it later.
            Application["BPMServerName"] = System.Web.Configuration.WebConfigurationManager.AppSettings["BPMServerName"];
            // Runs before any setting is read; saving web.config makes ASP.NET restart the
            // application.
            UpdateConfig();

            // The relative file name is resolved against the process's current directory, not
            // against the site folder.
            log4net.Config.XmlConfigurator.Configure(new System.IO.FileInfo("log4net.config"));

            // ConnectionString must be present, since ToString is called on it directly; the OA
            // and BPM strings fall back to empty, and the history string is set only when it is
            // non-empty.
            COSystemLib.Base.SysConfig.ConnectionString = COSystemLib.Base.PublicFuction.Decrypt(System.Configuration.ConfigurationSettings.AppSettings["ConnectionString"].ToString());
            Obtelix.DataAccess.Oracle.OracleHelper.ConnectionString = System.Configuration.ConfigurationSettings.AppSettings["ConnectionString_OA"] != null
                    ? COSystemLib.Base.PublicFuction.Decrypt(System.Configuration.ConfigurationSettings.AppSettings["ConnectionString_OA"].ToString()) : string.Empty;

            Obtelix.Interface.HandleMinoFenOA.BPMConnectionString = System.Configuration.ConfigurationSettings.AppSettings["ConnectionString_BPM"] != null
                    ? COSystemLib.Base.PublicFuction.Decrypt(System.Configuration.ConfigurationSettings.AppSettings["ConnectionString_BPM"].ToString()) : string.Empty;
            if (!string.IsNullOrEmpty(System.Configuration.ConfigurationSettings.AppSettings["ConnectionString_History"]))
            {
                COSystemLib.Base.SysConfig.HistoryConnectionString = COSystemLib.Base.PublicFuction.Decrypt(System.Configuration.ConfigurationSettings.AppSettings["ConnectionString_History"].ToString());
            }

            //工作流部分
            COSystemLib.Business.Runtime.start();
            //保存容器
            Application.Lock();
            // The container file lives in the application's physical root.
            COSystemLib.Business.Workflow.ActionContainer.FilePath = Context.Server.MapPath(Context.Request.ApplicationPath) + "/MyFile.bin";
            // A stored container replaces the singleton instance; when no file exists, getInstance
            // supplies one.
            COSystemLib.Business.Workflow.ActionContainer container = GetInstanceFromPersistent(COSystemLib.Business.Workflow.ActionContainer.FilePath);
            if (container != null)
            {
                COSystemLib.Business.Workflow.ActionContainer.setInstance(container);
            }
            else
            {
                container = COSystemLib.Business.Workflow.ActionContainer.getInstance();
            }

            Application.UnLock();

            //bv定时器
            System.Timers.Timer timer = new System.Timers.Timer();
            // Elapsed is raised on a thread-pool thread, outside any request, so the handler has
            // no HttpContext.
            timer.Elapsed += new System.Timers.ElapsedEventHandler(OnTimedEvent);
            timer.Interval = 300000;//设置计时器事件间隔执行时间5分钟
            timer.Enabled = true;

        }

        //定时器触发操作
        protected void OnTimedEvent(object source, System.Timers.ElapsedEventArgs e)
        {
            // RunDateTime moves to now only when the day of the month differs; days are compared
            // by number alone, so the 5th of two different months counts as the same day.
            if (DateTime.Now.Day == RunDateTime.Day)
            {

            }
            else
            {
                RunDateTime = DateTime.Now;
            }
        }

        protected void Session_Start(Object sender, EventArgs e)
        {
        }

        protected void Application_BeginRequest(Object sender, EventArgs e)
        {
        }

        protected void Application_EndRequest(Object sender, EventArgs e)
        {
        }

        protected void Application_AuthenticateRequest(Object sender, EventArgs e)
        {

        }
        /// <summary>
        /// Turns any unhandled error into a response body, then clears the error and ends the
        /// request.
        /// </summary>
        protected void Application_Error(Object sender, EventArgs e)
        {
            // 最后一个错误
            Exception ex = Server.GetLastError();

            // 转到最后一个错误，有些错误是由BPM的错误导致的。
            while (ex != null)
            {
                // 如果是BPM的错误
                if (ex is BPM.BPMException)
                {
                    // The walk goes from the outside in and stops at the first BPMException it
                    // finds.
                    break;
                }

                // 如果已经没有把柄了
                if (ex.InnerException == null)
                {
                    // If no BPM exception is found, the walk ends at the innermost exception,
                    // whose message is then shown.
                    break;
                }

                // 取下一个错误
                ex = ex.InnerException;
            }

            // 如果异常是BPM的异常
            if (ex is BPM.BPMException)
            {
                BPM.BPMException bpmex = ex as BPM.BPMException;

                // 如果BPM异常不为空
                if (bpmex != null)
                {
                    // 是否存在合适的错误页面
                    string prexKey = "Error_";
                    string errRedirectUrl = null;

                    // Takes the first appSettings key that NameCompare.EquName matches against the
                    // prefix; that key's value is the redirect target.
                    foreach (string key in System.Web.Configuration.WebConfigurationManager.AppSettings.AllKeys)
                    {
                        // 找到Error_开头的配置
                        if (BPM.NameCompare.EquName(key, prexKey))
                        {
                            errRedirectUrl = System.Web.Configuration.WebConfigurationManager.AppSettings[key];
                            break;
                        }
                    }

                    // 如果配置了出错页面
                    if (!string.IsNullOrEmpty(errRedirectUrl))
                    {
                        // The error is cleared before redirecting; Response.Redirect ends the
                        // response, so the code after this block does not run on this path.
                        Server.ClearError();

                        this.Response.Redirect(errRedirectUrl);
                    }
                    else
                    {
                        // 清除前面的输出
                        Response.Clear();

                        // 输出BPM异常
                        this.WriteAppException(bpmex.Message);

                    }
                }
            }
            // 如果出现了其它异常
            else if (ex is PlatformNotSupportedException)
            {
                // 清除前面的输出
                Response.Clear();
                // PlatformNotSupportedException gets a fixed message asking the user to press
                // refresh and log in again.
                this.WriteAppException("请按“刷新”按钮，重新登录。");
            }
            else if (ex != null)
            {
                // 清除前面的输出
                Response.Clear();
                // Any other exception shows its own message to the caller.
                this.WriteAppException(ex.Message);
            }
            else
            {
                // 清除前面的输出
                Response.Clear();
                //未知错误
                this.WriteAppException("发生了未知的异常。");
            }

            // Clearing the error and ending the response keeps ASP.NET from replacing the written
            // package with its own error page.
            Server.ClearError();

            Response.End();
        }

        protected void Session_End(Object sender, EventArgs e)
        {
            /// 如果用户长时间没有动作，系统将自动退出
            /// 并记录一条日志
            /// "超时退出"
            try
            {
                // Only sessions that stored a UserID are logged; any failure is ignored, since
                // Session_End has no request to report to.
                object userId = Session["UserID"] != null ? Session["UserID"] : null;
                if (userId != null)
                {
                    string operatorId = userId.ToString();
                    SystemOperationLog log = new SystemOperationLog();
                    log.add(operatorId, "超时退出", string.Empty, "0");
                }
            }
            catch
            { }            
        }

        protected void Application_End(Object sender, EventArgs e)
        {
            // When ServerUrl is missing or empty, shutdown logs nothing and posts nothing.
            string serverUrl = System.Configuration.ConfigurationSettings.AppSettings["ServerUrl"] != null ? System.Configuration.ConfigurationSettings.AppSettings["ServerUrl"] : string.Empty;
            if (!String.IsNullOrEmpty(serverUrl))
            {
                SystemOperationLog log = new SystemOperationLog();
                log.add("SydeBex_Application_End", "123456789");
                // Posts an empty body to ServerUrl as text/xml.
                COSystemLib.Base.DoHttpPost.DoPost("", serverUrl, "text/xml");
            }
        }

        /// <summary>
        /// Returns the container deserialized from FilePath, or null when the file does not exist;
        /// the file must hold a serialized ActionContainer or the cast fails.
        /// </summary>
        public ActionContainer GetInstanceFromPersistent(String FilePath)
        {
            if (File.Exists(FilePath))
            {

                System.Runtime.Serialization.IFormatter formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                // Read sharing lets other readers open the file at the same time.
                System.IO.Stream istream = new FileStream(FilePath, FileMode.Open, FileAccess.Read, FileShare.Read);
                ActionContainer action = (ActionContainer)formatter.Deserialize(istream);
                istream.Close();

                return action;
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// Adds missing entries to web.config and saves only when something was added; any error,
        /// such as a missing file or no write access, is swallowed so startup continues.
        /// </summary>
        private void UpdateConfig()
        {
            #region 更新配置文件
            try
            {
                XmlDocument doc = new XmlDocument();
                string filePath = Context.Server.MapPath(Context.Request.ApplicationPath) + "/web.config";
                doc.Load(filePath);

                XmlNode n = doc.SelectSingleNode("//appSettings");
                // Each key is added with value False only when no add element with that key exists
                // anywhere in the document.
                string[] arraystr = new string[4]{
					   "DXEnableResourceMerging"
					   ,"DXEnableCallbackCompression"
					   ,"DXEnableResourceCompression"
					   ,"DXEnableHtmlCompression"};
                bool isSave = false;
                if (n != null)
                {
                    foreach (string tmp in arraystr)
                    {
                        XmlNode item = doc.SelectSingleNode("//add[@key='" + tmp + "']");
                        if (item == null)
                        {
                            XmlElement xe = doc.CreateElement("add");
                            xe.SetAttribute("key", tmp);
                            xe.SetAttribute("value", "False");
                            n.AppendChild(xe);
                            isSave = true;
                        }
                    }
                }
                // Registers the handler module under system.web/httpModules unless an entry with
                // that name exists, creating the httpModules section first when it is absent.
                XmlNode n1 = doc.SelectSingleNode("//system.web/httpModules/add[@name='ASPxHttpHandlerModule']");
                if (n1 == null)
                {
                    XmlNode tt = doc.SelectSingleNode("//system.web/httpModules");
                    if (tt == null)
                    {
                        tt = doc.SelectSingleNode("//system.web");
                        XmlNode t2 = doc.CreateNode(XmlNodeType.Element, "httpModules", "httpModules");
                        tt.AppendChild(t2);
                    }
                    tt = doc.SelectSingleNode("//system.web/httpModules");
                    XmlElement tt2 = doc.CreateElement("add");
                    tt2.SetAttribute("name", "ASPxHttpHandlerModule");
                    tt2.SetAttribute("type", "DevExpress.Web.ASPxClasses.ASPxHttpHandlerModule, DevExpress.Web.v9.1, Version=9.1.3.0, Culture=neutral, PublicKeyToken=e3b0a355edba5ec2");
                    tt.AppendChild(tt2);
                    isSave = true;
                }
                // Writing only on change avoids rewriting web.config, and so restarting the
                // application, on every start.
                if (isSave) doc.Save(filePath);
            }
            catch
            {
            }
            #endregion 更新配置文件
        }
        #region 异常显示方法
        /// <summary>
        /// Writes the stack text into a hidden div, so it appears in the page source but is not
        /// displayed.
        /// </summary>
        private void WriteStack(string strstack)
        {
            Response.Write("\n<div style=\"visibility:hidden\">");
            Response.Write("\nStack:");
            Response.Write("\n" + strstack);
            Response.Write("\n</div>");
        }
        /// <summary>
        /// Renders an HTML error page; the message is HTML-encoded first and only then are its
        /// newlines turned into &lt;br&gt;, so those breaks are the only markup it adds.
        /// </summary>
        private void WriteException(string errmsg)
        {
            errmsg = Server.HtmlEncode(errmsg);

            Response.Write("<body style=\"overflow-y:hidden\">");
            Response.Write("<table style=\"height:100%;width:100%;text-align:center;vertical-align:middle;\"><tr><td>");
            Response.Write("<table cellspacing=\"0px\" style=\"border:solid 1;vertical-align:middle;background-color:#f8f8ff;\">");
            Response.Write("<tr><td colspan=2 style=\"border-bottom:1px solid;background-color:#eee8aa;color:#9900ff;padding-left:6px;padding-top:2px;padding-bottom:2px;font-family:Tahoma;font-size:12px;letter-spacing:2px\">系统发生错误，请联系软件开发商</td></tr>");
            Response.Write("<tr>");
            // The image path gets the application path as a prefix, except at the site root, where
            // that would double the slash.
            Response.Write("<td style=\"padding:12px;\"><img src=\"" + (Request.ApplicationPath == "/" ? string.Empty : Request.ApplicationPath) + "/Images/com_stop.gif\" /></td>");
            Response.Write("<td style=\"padding-top:8px;padding-bottom:8px;padding-left:0px;padding-right:8px;color:#660000;font-family:Tahoma;font-size:12px;letter-spacing:2px\">" + errmsg.Replace("\n", "<br>") + "</td>");
            Response.Write("</tr>");
            Response.Write("</table>");
            Response.Write("</td></tr></table>");
            Response.Write("</body>");

        }
        //WebService 异常提示
        private void WriteAppException(string errmsg)
        {
            // Encodes the message, so a<b becomes a&lt;b, then wraps it in a response package with
            // NWRespCode "-999".
            errmsg = Server.HtmlEncode(errmsg);
            SydeBex.RsponsePackage response = new SydeBex.RsponsePackage();
            response.Data = new SydeBex.ResponseData();
            response.Data.NWErrMsg = errmsg;
            response.Data.NWRespCode = "-999";
            string data = Newtonsoft.Json.JsonConvert.SerializeObject(response);
            // The serialized package is nested under a Response property, giving
            // {"Response":{...}}.
            data = "{\"Response\":" + data + "}";
            // When encryption is on, the whole JSON text is encrypted with EncryptKey, or with the
            // literal key in the code if no key has been loaded.
            if (SydeBex.Package.IsEncrypt)
            {
                data = new SydeBex.Common().Encrypt(data, 
                    String.IsNullOrEmpty(SydeBex.Package.EncryptKey) ? "01234567890123456789012345678901" 
                    : SydeBex.Package.EncryptKey);
            }
            Response.Write(data);
        }
        #endregion

        public string BPMServerName
        {
            get
            {
                // Null until Application_Start has stored the setting, and also when the setting
                // is absent.
                return Application["BPMServerName"] as string;
            }
        }

        public string XFormShellCodebase
        {
            get
            {
                return "~/ClientSupport/XFormShell.cab#Version=1,0,0,3";
            }
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
    }
        #endregion
}
