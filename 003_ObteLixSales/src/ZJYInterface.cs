/*
 * Pushes customer state changes stored in the database to a remote JSON-over-HTTP service, then
 * records the outcome of each push. CustomerStateInderface checks an on/off system parameter and
 * loads rows whose PushState is 0 or 2. It then calls LoginInderface once to get a token and, for
 * each row, posts a JSON request through HttpRequest. Each reply is deserialized into the nested
 * ZJYReturnEntity → Response → Head/Data classes, which mirror the reply's JSON shape. Each row's
 * PushState is then updated and an operation log line is written. Which rows still need sending is
 * kept only in the database, so rows that fail are selected again on the next run.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using COSystemLib;
using COSystemLib.Base;
using COSystemLib.Ado;

namespace Obtelix.Sales
{
    #region 
    /// <summary>
    /// 诸葛云返回正确实体
    /// </summary>
    public class ZJYReturnEntity
    {
        /// <summary>
        /// 回复实体
        /// </summary>
        public ZJYReturnResponseEntity Response;
    }
    /// <summary>
    /// 诸葛云回复实体
    /// </summary>
    public class ZJYReturnResponseEntity
    {
        /// <summary>
        /// 回复头部
        /// </summary>
        public ZJYReturnHeadEntity Head;
        /// <summary>
        /// 回复数据
        /// </summary>
        public ZJYReturnDataEntity Data;
    }
    /// <summary>
    /// 诸葛云回复头部
    /// </summary>
    public class ZJYReturnHeadEntity
    {
        /// <summary>
        /// 接口版本
        /// </summary>
        public string gtVersion;
        /// <summary>
        /// 接口代码
        /// </summary>
        public string gtCode;
        /// <summary>
        /// 用来存储token
        /// </summary>
        public string gtExID;
    }
    /// <summary>
    /// 诸葛云回复数据，正常请求操作回复数据
    /// </summary>
    public class ZJYReturnDataEntity
    {
        /// <summary>
        /// 结果代码 200-成功其他失败
        /// </summary>
        public string gtRespCode;
        /// <summary>
        /// 结果消息，代表gtRespCode是什么意思
        /// </summary>
        public string gtRespMsg;
        /// <summary>
        /// 记录
        /// </summary>
        public ZJYReturnDataRecordEntity record;
    }
    /// <summary>
    /// 回复记录
    /// </summary>
    public class ZJYReturnDataRecordEntity
    {
        /// <summary>
        /// Newtonsoft.Json fills this from the reply's JSON property of the same name; nothing in
        /// this document reads it.
        /// </summary>
        public string decribe;
    }
    #endregion 诸葛云返回正确实体

    #region 诸葛云 代码
    
    /// <summary>
    /// 诸葛云 代码
    /// </summary>

    public class ZJYInterface
    {
        /// <summary>
        /// 登陆请求，获取token
        /// </summary>
        /// <returns></returns>
        public string LoginInderface()
        {
            // An empty token is the failure signal; CustomerStateInderface treats "" as a failed
            // login.
            string _token = "";
            // Every value below comes from the same parameter group; index 4 is the endpoint URL,
            // which the push requests also use.
            SystemParamValue Sys = new SystemParamValue();
            string _username = Sys.getParamValue("250598", "2");
            string _password = Sys.getParamValue("250598", "3");
            string _url = Sys.getParamValue("250598", "4");

            //拼接json请求数据
            string _json = "{\"Request\":{\"Head\":{\"gtVersion\":\"01\",\"gtCode\":\"1001\",\"gtExID\":\"\"},\"Data\":{\"account\":\"" + _username + "\",\"password\":\"" + _password + "\"}}}";
            //日志中不记录密码
            string _logJson = _json.Replace("\"password\":\"" + _password + "\"", "\"password\":\"******\"");

            //发送请求
            string _result = HttpRequest(_json, _url);
            // A reply that is not JSON makes deserialization throw. This covers exception text or
            // "POST failed…" returned by HttpRequest. A reply without Response/Data throws
            // NullReferenceException instead. Either way control reaches the catch, which logs the
            // raw text.
            try
            {
                //反序列JSON類別，需要引用Newtonsoft.Json.dll 此方法适用于多层嵌套对象
                ZJYReturnEntity _zjy_entity = Newtonsoft.Json.JsonConvert.DeserializeObject<ZJYReturnEntity>(_result);

                // This is a string comparison, so only the exact text "200" counts as success;
                // other codes leave the token empty but are still logged.
                if (_zjy_entity.Response.Data.gtRespCode == "200")
                {
                    // The token is read from Head.gtExID, not from the Data section.
                    _token = _zjy_entity.Response.Head.gtExID;
                }
                //添加日志
                AddOperationLog("[登陆] 请求报文：" + _logJson + "，返回结果：" + _zjy_entity.Response.Data.gtRespCode + "-" + _zjy_entity.Response.Data.gtRespMsg);
            }
            catch (Exception)
            {
                // The password is still masked here, because _logJson is used instead of _json.
                AddOperationLog("[登陆] 请求报文：" + _logJson + "，返回结果：" + _result);
            }
            return _token;
        }
        /// <summary>
        /// 客户状态
        /// </summary>
        /// <returns></returns>
        public string CustomerStateInderface()
        {
            SystemParamValue Sys = new SystemParamValue();
            // Any value other than "1", including an empty or missing parameter, disables pushing
            // and returns "" without querying the database.
            string _switch = Sys.getParamValue("250598", "1");
            if(_switch != "1"){
                return "";
            }
            // Nothing assigns _msg later, so the method returns "" whether pushes succeed or fail;
            // only a failed login returns a message.
            string _msg = "";
            string _url = Sys.getParamValue("250598", "4");

            //找出没有推送成功并且存在经纪人的客户数据
            DataTable _tbSource = GetCustomerStateNeedPush();
            //查是否存在客户数据
            if (_tbSource != null && _tbSource.Rows.Count > 0)
            {
                //发送数据之前进行登陆操作获取token
                string _token = LoginInderface();
                // A login failure aborts before any row is sent, so every row keeps its PushState
                // and is retried on the next call.
                if (_token == "")
                {
                    return "登陆失败";
                }

                // Rows arrive in ascending ID order from GetCustomerStateNeedPush, so older
                // changes are sent first.
                for (int i = 0; i < _tbSource.Rows.Count; i++)
                {
                    long _idRows = PublicFuction.CNullToInt64(_tbSource.Rows[i]["ID"]);//数据日志ID
                    long _precinctID = PublicFuction.CNullToInt64(_tbSource.Rows[i]["PrecinctID"]);//项目ID
                    string _precinctName = PublicFuction.CNullToStr(_tbSource.Rows[i]["PrecinctName"]);//项目名称
                    long _clueID = PublicFuction.CNullToInt64(_tbSource.Rows[i]["ClueID"]);//会员号，自然到访就没有，就传0
                    long _customerID = PublicFuction.CNullToInt64(_tbSource.Rows[i]["CustomerID"]);//客户ID
                    long _brokerID = PublicFuction.CNullToInt64(_tbSource.Rows[i]["BrokerID"]);//分配后的外部经纪人ID

                    string _mphone = PublicFuction.CNullToStr(_tbSource.Rows[i]["CustomerMphone"]);//客户手机号
                    string _customerName = PublicFuction.CNullToStr(_tbSource.Rows[i]["CustomerName"]);//客户姓名
                    int _stateFlag = PublicFuction.CNullToInt(_tbSource.Rows[i]["NewCustomerState"]);//状态变更后的状态，状态对应：1-变更前为已登记或已抢占，变更后为初次到访（今日）；2-变更前为已登记或已抢占，变更后为未到访 3-变更前为初次到访 变更后为已登记
                    string _changeTime = PublicFuction.CNullToStr(_tbSource.Rows[i]["OpDate"]);//状态变更时间
                    
                    //拼接json请求数据
                    string _json = "{\"Request\":{\"Head\":{\"gtVersion\":\"01\",\"gtCode\":\"2005\",\"gtExID\":\"" + _token + "\"},\"Data\":{\"mobile\":\"" + _mphone + "\",\"projectId\":\"" + _precinctID + "\",\"projectName\":\"" + _precinctName + "\",\"brokerId\":\"" + _brokerID + "\",\"status\":\"" + _stateFlag + "\",\"custId\":\"" + _customerID + "\",\"clubId\":\"" + _clueID + "\",\"changeTime\":\"" + _changeTime + "\"}}}";
                    //发送请求
                    string _result = HttpRequest(_json, _url);
                    // If this block throws, no PushState update runs, so the row stays at 0 or 2
                    // and is selected again next time.
                    try
                    {
                        //反序列JSON類別，需要引用Newtonsoft.Json.dll 此方法适用于多层嵌套对象
                        ZJYReturnEntity _zjy_entity = Newtonsoft.Json.JsonConvert.DeserializeObject<ZJYReturnEntity>(_result);

                        if (_zjy_entity.Response.Data.gtRespCode == "200")
                        {
                            // Setting state 1 removes the row from later queries, because the
                            // query only selects PushState 0 or 2.
                            UpdatetCustomerStatePushStatus(_idRows, 1, "推送成功");
                        }
                        else
                        {
                            // State 2 stores the service's message as the remark but keeps the row
                            // eligible. For example, a row rejected now with state 2 is sent again
                            // on the next call.
                            UpdatetCustomerStatePushStatus(_idRows, 2, _zjy_entity.Response.Data.gtRespMsg);
                        }
                        //添加日志
                        AddOperationLog("[登陆] 请求报文：" + _json + "，返回结果：" + _zjy_entity.Response.Data.gtRespCode + "-" + _zjy_entity.Response.Data.gtRespMsg);
                    }
                    catch (Exception)
                    {
                        AddOperationLog("[登陆] 请求报文：" + _json + "，返回结果：" + _result);
                    }

                }
            }
            return _msg;
        }
        /// <summary>
        /// 获取要推送的客户状态数据
        /// </summary>
        /// <returns></returns>
        private DataTable GetCustomerStateNeedPush() {
            // The query has only PushState 0 (never sent) or 2 (rejected), and only rows with
            // BrokerID > 0.
            DataTable _dtSource = new DataTable();
            // The left joins keep the row even without a matching house or broker record, so
            // PrecinctName and BrokerID can come back NULL. CONVERT style 120 formats OpDate as
            // "yyyy-mm-dd hh:mi:ss", which is 19 characters.
            string _sql = @"
                select a.ID,a.PrecinctID,b.HouseName as PrecinctName,a.ClueID,a.CustomerID,a.CustomerMphone,a.CustomerName
                ,c.OutBrokerID as BrokerID,a.NewCustomerState,CONVERT(varchar(19),a.OpDate,120) as OpDate
                from Sales_CustomerClue_CustomerState_Change a 
                left join CRM_HouseInfo b on b.ID = a.PrecinctID
                left join Sales_Broker c on c.ID = a.BrokerID
                where a.PushState in (0,2) and a.BrokerID > 0
                order by a.ID asc
                ";
            COSystemLib.DataSource.Query(_sql, null, _dtSource);
            return _dtSource;
        }
        /// <summary>
        /// 更新客户状态推送状态
        /// </summary>
        /// <param name="ID"></param>
        /// <param name="PushState"></param>
        /// <param name="PushRemark"></param>
        private void UpdatetCustomerStatePushStatus(long ID, int PushState, string PushRemark)
        {
            // Apostrophes are removed because the remark is placed directly inside a single-quoted
            // SQL literal.
            PushRemark = PushRemark.Replace("'", "");
            DataTable _dt = new DataTable();
            //修改
            string _sql = @"update Sales_CustomerClue_CustomerState_Change 
set PushState = "+PushState.ToString()+",PushRemark = '"+PushRemark+@"',PushDate=getdate()  
where ID = "+ID.ToString()+@" 
";
            // Errors are swallowed; on failure the row keeps its previous PushState and is picked
            // up again by the next query.
            try 
            {
                COSystemLib.DataSource.Execute(_sql, null);
            }
            catch 
            {
  
            }
        }
        /// <summary>
        /// 添加操作日志
        /// </summary>
        /// <param name="Summary"></param>
        private void AddOperationLog(string Summary)
        {

            long _userID = 0;
            // Outside a web request HttpContext.Current is null, so the lookup throws and the user
            // ID stays 0.
            try
            {
                _userID = PublicFuction.CNullToInt64(System.Web.HttpContext.Current.Session["UserID"]);
            }
            catch
            {
 
            }
            // Unlike the push remark, apostrophes here are doubled rather than removed, so "it's"
            // is stored as "it's" through the literal "it''s".
            string _pn = Summary.Replace("'", "''");

            DataTable _dt = new DataTable();
            // The IP column is left empty and TypeID is always 0 for these entries.
            string _sql = @"Insert Into System_OperationLog ( UserID,Summary,OperatorDate,IP,TypeID) 
values(" + _userID.ToString() + ",'" + _pn + "',getdate(),'',0) \r\n";
            // A failed log insert is ignored, so logging never interrupts the push loop.
            try
            {
                COSystemLib.DataSource.Execute(_sql, null);
            }
            catch
            {

            }


        }

        /// <summary>
        /// 使用HTTP以POST方式发送虚报给服务器并返回响应内容
        /// </summary>
        /// <param name="url">服务器的地址</param>
        /// <returns>服务器返回响应内容</returns>
        private string HttpRequest(string json,string url)
        {
            //定义返回响应内容的字符串对象
            string message = "";
            //UTF8编码
            byte[] bytes = Encoding.UTF8.GetBytes(json);

            //使用提供的URL路径创建HTTP对象
            System.Net.HttpWebRequest request = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(url);
            request.Method = "POST";
            //此方式URL后面不带东西，报文通过Post方式传
            request.ContentLength = bytes.Length;
            request.ContentType = "text/xml";

            // Any exception becomes the returned text. This includes a WebException, which
            // GetResponse raises for error HTTP statuses. Callers cannot tell it from a reply
            // except that deserializing it fails.
            try
            {
                using (System.IO.Stream reqstream = request.GetRequestStream())
                {
                    reqstream.Write(bytes, 0, bytes.Length);
                }

                //获取做出响应的HTTP对象
                System.Net.HttpWebResponse response = (System.Net.HttpWebResponse)request.GetResponse();
                // This branch handles success-range statuses other than 200 that GetResponse does
                // not throw for, returning a readable failure text instead of the body.
                if (response.StatusCode != System.Net.HttpStatusCode.OK)
                {
                    string errorMessage = string.Format("POST failed. Received HTTP {0}", response.StatusCode);
                    message = errorMessage;
                }
                else
                {
                    //获取包含响应内容的流对象
                    System.IO.Stream stream = response.GetResponseStream();
                    //创建用于读取流的对象
                    System.IO.StreamReader reader = new System.IO.StreamReader(stream);
                    // StreamReader decodes the body as UTF-8 by default, matching the encoding of
                    // the request.
                    message = reader.ReadToEnd();
                    reader.Close();
                    stream.Close();
                }

                response.Close();
            }
            catch (Exception ex) { message = ex.Message; }

            // The result is the response body, a "POST failed" message, or an exception message,
            // and never null.
            return message;
        }

    }
    
    #endregion 诸葛云 代码

}
