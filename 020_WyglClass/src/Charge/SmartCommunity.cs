/*
 * Pushes customer, house and parking changes from the ERP database to a remote community platform
 * over HTTPS, and keeps a retry log for pushes that fail. Callers build a JSON body and call
 * Post2Community. It checks whether the body's precinct is enabled, may insert a parkErpId taken
 * from the house hierarchy, gets a token (the newest stored one, renewed by login) and posts
 * through HttpsPost. PostCommunityPostLog replays failed pushes by their log-row IDs so each
 * outcome updates the same row. It then stops rentals whose cease date is today in each tenant
 * database and pushes the resulting changes. Lookups use the instance's encrypted connection
 * string when one is set and the default DataSource otherwise, while token and retry-log tables
 * always use the ConnectionString app setting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using COSystemLib;
using COSystemLib.Ado;
using COSystemLib.Base;
using System.Data;
using System.Data.SqlClient;
using Newtonsoft.Json;
using System.Net;
using System.IO;
using Newtonsoft.Json.Linq;

namespace WyglClass.Charge
{
    /// <summary>
    /// 广联达智慧科技
    /// </summary>
    public class SmartCommunity
    {
        /// <summary>
        /// Holds the encrypted connection string. Each helper that checks it decrypts it with
        /// PublicFuction.Decrypt on every call, and an empty value sends those queries to the
        /// default DataSource instead.
        /// </summary>
        public string connStr = "";
        /// <summary>
        /// Leaves connStr empty, so every instance lookup that checks it runs on the default
        /// DataSource.
        /// </summary>
        public SmartCommunity()
        {
            this.connStr = "";
        }
        /// <summary>
        /// Expects the connection string in encrypted form, as stored in a DBAccess entry;
        /// PostCommunityPostLog builds one instance per tenant this way.
        /// </summary>
        public SmartCommunity(string connString)
        {
            this.connStr = connString;
        }

        #region 测试登录信息
        /// <summary>
        /// Reads the credentials from the ParamValueID 1 row of the given parameter type and splits
        /// its value on commas. The first part becomes username and the second password, so
        /// "user,pass" yields username "user" and password "pass", and anything after a second
        /// comma is dropped. Returns null when no row exists. A value without a comma makes arr[1]
        /// throw, and the exception goes to the caller.
        /// </summary>
        public LoginInfo GetLoginInfo()
        {
            string sql = "select ParamValue from System_ParamValue where ParamTypeID='60200061' and ParamValueID=1 ";
            DataTable dt = new DataTable();
            if (string.IsNullOrEmpty(this.connStr))
            {
                DataSource.Query(sql, null, dt);
            }
            else
            {
                // The stored string is encrypted and must be decrypted before it can open a
                // connection; the same pattern repeats in the other lookups below.
                SqlConnection conn = new SqlConnection(PublicFuction.Decrypt(this.connStr));
                DataSource.Query(conn, sql, null, dt);
            }
            if (dt != null && dt.Rows.Count > 0)
            {
                string[] arr = dt.Rows[0][0].ToString().Split(',');
                LoginInfo login = new LoginInfo()
                {
                    username = arr[0],
                    password = arr[1]
                };
                return login;
            }
            return null;
        }
        #endregion
        /// <summary>
        /// Sends a JSON POST and returns the response body as text, or an empty string if an
        /// exception occurs before the body is read; exceptions are logged, not rethrown. Request
        /// and response go to both the debug log and the operation log. When postWay is "Login",
        /// both bodies are written as *** so the credentials and the returned token stay out of the
        /// logs.
        /// </summary>
        public static string HttpsPost(string strUrl, string json, string postWay, string token)
        {
            bool hideBody = postWay == "Login";
            string logJson = hideBody ? "***" : json;
            dbLog.LogDebugTime($"智慧科技:{strUrl},调用接口:{postWay},请求参数:{logJson}");
            new SystemOperationLog().add($"智慧科技:{strUrl}，调用接口:{postWay},请求参数:{logJson}", "22222");
            string str = "";
            try
            {
                // Certificate checking is delegated to RemoteCertificateValidate. The protocol
                // setting is process-wide on ServicePointManager, so it also applies to other
                // requests made in the same process.
                ServicePointManager.ServerCertificateValidationCallback += RemoteCertificateValidate;
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12 | SecurityProtocolType.Tls11;
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(strUrl);
                request.Method = "POST";
                request.ContentType = "application/json;";
                request.Headers.Add("FrontType", "egc-third-access");
                // Only authenticated calls carry Authorization and a new traceId; the login call
                // passes an empty token and sends neither header.
                if (!string.IsNullOrEmpty(token))
                {
                    request.Headers.Add("Authorization", token);
                    request.Headers.Add("traceId", Guid.NewGuid().ToString());
                }
                byte[] data = Encoding.UTF8.GetBytes(json);
                // ContentLength is the UTF-8 byte count, not the character count, so a Chinese
                // character counts as three bytes and names or addresses in the body are sized
                // correctly.
                request.ContentLength = data.Length;
                Stream stream = request.GetRequestStream();
                stream.Write(data, 0, data.Length);
                stream.Close();
                HttpWebResponse myResponse;
                try
                {
                    // An HTTP error status raises WebException, but its Response still carries the
                    // server's body, which is then read so the caller can inspect the remote code.
                    // When no response exists at all, ex.Response is null and the read below
                    // throws into the outer catch, giving an empty result.
                    myResponse = (HttpWebResponse)request.GetResponse();
                }
                catch (WebException ex)
                {
                    myResponse = (HttpWebResponse)ex.Response;
                }
                StreamReader streamResponse = new StreamReader(myResponse.GetResponseStream(), Encoding.UTF8);
                str = streamResponse.ReadToEnd();
                
                string logStr = hideBody ? "***" : str;
                dbLog.LogDebugTime($"智慧科技，调用接口:{postWay},返回参数:{logStr}");
                new SystemOperationLog().add($"智慧科技，调用接口:{postWay},返回参数:{logStr}", "22222");
                streamResponse.Close();
                streamResponse.Dispose();
                myResponse.Close();
                request.Abort();
                request = null;
            }
            catch (Exception ex)
            {
                dbLog.LogException($"智慧科技调用接口[{postWay}]失败", ex);
                new SystemOperationLog().add($"智慧科技，调用接口[{postWay}]失败："+ex.Message, "22222");
            }
            return str;
        }
        /// <summary>
        /// Sends one JSON body to the configured base address plus url and records the outcome in
        /// the retry log. typeID 0 marks a first attempt, and a failure inserts a new log row. A
        /// positive typeID is the ID of a log row being replayed: success marks it done and failure
        /// adds one to its error count. Nothing is sent or logged when SmartCommunityUrl is empty
        /// or the precinct named by the body's courtErpId is not enabled.
        /// </summary>
        public void Post2Community(string json, string postWay, string url, int typeID)
        {
            try
            {
                if (!string.IsNullOrEmpty(json))
                {
                    // Strips every leading '(' and trailing ')', so a body wrapped as ({...})
                    // becomes {...} before it is parsed.
                    json = json.TrimStart('(').TrimEnd(')');
                }
                LoginInfo login = this.GetLoginInfo();
                // The base address comes from the SmartCommunityUrl app setting and url is
                // appended as plain text. Every url passed within this class begins with '/', for
                // example "/api/car/delCarFromErp".
                string SmartCommunityUrl = PublicFuction.CNullToStr(System.Configuration.ConfigurationSettings.AppSettings["SmartCommunityUrl"]);
                string precinctErpId = "";
                string houseErpId = "";
                string replaceStr = "";

                int IsPost2Community = 0;

                // Only courtErpId, carportErpId and carportErpIds are read from the body; its
                // other keys are ignored by the deserializer and remain in json unchanged for
                // sending.
                CommunitycourtErpId erpId = JsonConvert.DeserializeObject<CommunitycourtErpId>(json);
                if (erpId != null)
                {
                    precinctErpId = erpId.courtErpId;
                    // Carport, car, authorization and online-charge endpoints are recognised by a
                    // substring match on url. For those endpoints the carport ID names the house
                    // whose ancestor is looked up, and replaceStr records which quoted key the
                    // parkErpId is inserted in front of.
                    if (url.Contains("addCarportFromErp") || url.Contains("delCarportFromErp") || url.Contains("addCarFromErp") 
                        || url.Contains("modCarFromErp") || url.Contains("delCarFromErp") || url.Contains("modAuthPackageFromErp") || url.Contains("chargeOnline"))
                    {
                        houseErpId = erpId.carportErpId;
                        replaceStr = "\"carportErpId\"";
                        // When the singular carportErpId is empty, the first element of
                        // carportErpIds is used instead. A body with neither key throws here, and
                        // the outer catch then logs the post for resend.
                        if (string.IsNullOrEmpty(houseErpId))
                        {
                            houseErpId = erpId.carportErpIds[0];
                            replaceStr = "\"carportErpIds\"";
                        }
                    }
                }
                //车辆cust和车位id有几个父节点相同
                if (!string.IsNullOrEmpty(houseErpId))
                {
                    // Reads the carport's AncestorID, splits it on '|' and takes the first
                    // ancestor with ResKind 10. It then splices "parkErpId":"<id>", in front of
                    // the carport key. For example, {"carportErpId":"123"} with ancestor 55
                    // becomes {"parkErpId":"55","carportErpId":"123"}. Any exception here is
                    // swallowed, and the body is then sent without parkErpId.
                    try
                    {
                        DataTable dt = new DataTable();
                        string sql = @"declare @AncestorID varchar(500)
select @AncestorID=AncestorID from CRM_HouseInfo with(nolock) where ID=@HouseID
select top 1 ID from CRM_HouseInfo where ID in
(select F1 from dbo.f_splitstr(@AncestorID,'|') where F1 <>'')
and ResKind='10'";
                        ParameterList paralist = new ParameterList();
                        paralist.addParameter("@HouseID", System.Data.SqlDbType.BigInt, 0, houseErpId);
                        if (string.IsNullOrEmpty(this.connStr))
                        {
                            DataSource.Query(sql, paralist, dt);
                        }
                        else
                        {
                            SqlConnection conn = new SqlConnection(PublicFuction.Decrypt(this.connStr));
                            DataSource.Query(conn, sql, paralist, dt);
                        }
                        if (dt != null && dt.Rows.Count > 0)
                        {
                            string parkErpId = PublicFuction.CNullToStr(dt.Rows[0][0]);
                            // Replace inserts the new key in front of every occurrence of the
                            // quoted key text in the body, not just the first one.
                            json = json.Replace(replaceStr, "\"parkErpId\":\"" + parkErpId + "\"," + replaceStr);
                        }
                    }
                    catch
                    {

                    }
                }
                if (!string.IsNullOrEmpty(precinctErpId))
                {
                    // Any result other than 1, including the 0 that remains when the body has no
                    // courtErpId, prevents the request from being sent and leaves the retry log
                    // untouched.
                    IsPost2Community = IsPost2CommunityByPrecinct(precinctErpId);
                }
                if (!string.IsNullOrEmpty(SmartCommunityUrl) && IsPost2Community == 1)
                {
                    //获取token
                    string token = this.GetToken();
                    // Without a token the method returns without writing a log row, so a first
                    // attempt is not queued for resend and a replayed row keeps its current Flag
                    // and ErrorTimes.
                    if (string.IsNullOrEmpty(token))
                    {
                        dbLog.LogDebugTime($"智慧科技，调用接口[{postWay}]获取Token失败");
                        new SystemOperationLog().add($"智慧科技，调用接口[{postWay}]返回参数："+token, "22222");
                        return;
                    }
                    string Result = SmartCommunity.HttpsPost(SmartCommunityUrl + url, json, postWay, token);
                    // An empty or non-JSON response, for example after a transport failure in
                    // HttpsPost, throws here and is handled by the outer catch, which adds or
                    // updates the log row.
                    JObject job = (JObject)JsonConvert.DeserializeObject(Result);
                    // A code of 00000 counts as success, 00499 triggers one new login and a repeat
                    // of the post, and any other code is treated as a failure.
                    string code = PublicFuction.CNullToStr(job["code"]);
                    if (code == "00000")
                    {
                        // A first attempt that succeeds leaves no log row at all; only a replay
                        // has a row to mark as done.
                        if (typeID > 0)
                        {
                            UpdatePostLog(typeID, 1, Result);
                        }
                    }
                    else if (code == "00499")
                    {
                        //重新登录获取token
                        token = this.GetTokenByLogin();
                        if (string.IsNullOrEmpty(token))
                        {
                            dbLog.LogDebugTime($"智慧科技，调用接口[{postWay}]获取Token失败");
                            new SystemOperationLog().add($"智慧科技，调用接口[{postWay}]返回参数：" + token, "22222");
                            return;
                        }
                        // Only one retry is made with the new token. Any code it returns other
                        // than 00000, including 00499 again, is recorded as a failure.
                        Result = SmartCommunity.HttpsPost(SmartCommunityUrl + url, json, postWay, token);
                        job = (JObject)JsonConvert.DeserializeObject(Result);
                        code = PublicFuction.CNullToStr(job["code"]);
                        if (code == "00000")
                        {
                            if (typeID > 0)
                            {
                                UpdatePostLog(typeID, 1, Result);
                            }
                        }
                        else
                        {
                            if (typeID == 0)
                            {
                                AddPostLog(url, json, postWay);
                            }
                            else
                            {
                                UpdatePostLog(typeID, 0, Result);
                            }
                        }
                    }
                    else
                    {
                        // The body queued for resend is json after the parenthesis trim and after
                        // any parkErpId insertion above, not the string the caller passed in.
                        if (typeID == 0)
                        {
                            AddPostLog(url, json, postWay);
                        }
                        else 
                        {
                            UpdatePostLog(typeID, 0, Result);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Every exception above ends up here, including a non-JSON response and an error
                // from the precinct lookup, and is logged and queued the same way as a rejected
                // post. Errors raised while logging are swallowed, so Post2Community never throws
                // to its caller.
                try
                {
                    dbLog.LogException($"智慧科技调用接口[{postWay}]失败", ex);
                    if (typeID == 0)
                    {
                        AddPostLog(url, json, postWay);
                    }
                    else
                    {
                        // A replayed row stores the exception message in place of a response body.
                        UpdatePostLog(typeID, 0, ex.Message);
                    }
                }
                catch
                {
                }
            }
        }
        /// <summary>
        /// Sends a body as a first attempt (typeID 0), so a failure inserts a new retry row.
        /// </summary>
        public void Post2Community(string json, string postWay, string url)
        {
            Post2Community(json, postWay, url, 0);
        }
        /// <summary>
        /// 获取客户往来档案信息
        /// </summary>
        /// <param name="CustomerID">客户ID([""1""]不为空,多个客户以,分隔)</param>
        /// <param name="deleteFlag">1-客户在房屋关系里面被删除 4-客户在楼宇设置里被删除</param>
        /// <param name="HouseID">房屋ID(deleteFlag:["1"], [""0""] 为空)</param>
        /// <param name="UserType">客户类型(deleteFlag:["1"],[""0,1,2,3""]多个用","分割)</param>
        /// <returns></returns>
        public DataTable GetCustomerInfo(string CustomerID, int deleteFlag, string HouseID, string UserType, string nkernelUserErpId,string beginDate,string ceaseDate)
        {
            // Any exception inside returns null rather than an empty table, so callers have to
            // test for null as well as for zero rows.
            try
            {
                DataTable dt = new DataTable();
                ParameterList paralist = new ParameterList();
                paralist.addParameter("@CustomerID", System.Data.SqlDbType.BigInt, 0, CustomerID);
                paralist.addParameter("@deleteFlag", System.Data.SqlDbType.Int, 0, deleteFlag);
                paralist.addParameter("@HouseID", System.Data.SqlDbType.BigInt, 0, HouseID);
                paralist.addParameter("@UserType", System.Data.SqlDbType.Int, 0, UserType);
                paralist.addParameter("@beginDate", System.Data.SqlDbType.VarChar, 20, beginDate);
                paralist.addParameter("@nkernelUserErpId", System.Data.SqlDbType.VarChar, 20, nkernelUserErpId);
                paralist.addParameter("@ceaseDate", System.Data.SqlDbType.VarChar, 20, ceaseDate);
                // Runs on the default DataSource even when connStr is set. GetHouseCustomerInfo
                // calls the same procedure but honours connStr and also passes @Type and
                // @IsAutoRent.
                DataSource.RunProc("Wygl_Charge_GetCommunityCustomerInfo", paralist, dt);
                return dt;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Passes empty beginDate and ceaseDate to the full overload.
        /// </summary>
        public DataTable GetCustomerInfo(string CustomerID, int deleteFlag, string HouseID, string UserType, string nkernelUserErpId)
        {
            return GetCustomerInfo(CustomerID, deleteFlag, HouseID, UserType, nkernelUserErpId,"","");
        }

        /// <summary>
        /// Defaults HouseID to "0", UserType to "1" and nkernelUserErpId to an empty string.
        /// </summary>
        public DataTable GetCustomerInfo(string CustomerID, int deleteFlag)
        {
            return GetCustomerInfo(CustomerID, deleteFlag, "0", "1","");
        }
        /// <summary>
        /// Uses the same defaults as the two-argument overload, but with the caller's HouseID.
        /// </summary>
        public DataTable GetCustomerInfo(string CustomerID, int deleteFlag, string HouseID)
        {
            return GetCustomerInfo(CustomerID, deleteFlag, HouseID, "1","");
        }
        /// <summary>
        /// 人房关系
        /// </summary>
        /// <param name="CustomerID"></param>
        /// <param name="deleteFlag">1-客户在房屋关系里面被删除 4-客户在楼宇设置里被删除</param>
        /// <param name="HouseID"></param>
        /// <param name="nkernelUserErpId"></param>
        /// <param name="UserType"></param>
        /// <param name="IsAutoRent">0客户续租1系统自动续租</param>
        /// <returns></returns>
        public DataTable GetHouseCustomerInfo(string CustomerID, int deleteFlag, string HouseID, string nkernelUserErpId,string UserType,string beginDate,string ceaseDate,int IsAutoRent=0)
        {
            // Any exception returns null, so callers have to handle both null and an empty table.
            try
            {
                DataTable dt = new DataTable();
                ParameterList paralist = new ParameterList();
                paralist.addParameter("@CustomerID", System.Data.SqlDbType.BigInt, 0, CustomerID);
                paralist.addParameter("@deleteFlag", System.Data.SqlDbType.Int, 0, deleteFlag);
                paralist.addParameter("@HouseID", System.Data.SqlDbType.BigInt, 0, HouseID);
                // @Type is fixed at 1 for every call through this method; GetCustomerInfo never
                // passes it to the same procedure.
                paralist.addParameter("@Type", System.Data.SqlDbType.Int, 0, 1);
                paralist.addParameter("@UserType", System.Data.SqlDbType.Int, 0, UserType);
                paralist.addParameter("@beginDate", System.Data.SqlDbType.VarChar, 20, beginDate);
                paralist.addParameter("@ceaseDate", System.Data.SqlDbType.VarChar, 20, ceaseDate);
                paralist.addParameter("@nkernelUserErpId", System.Data.SqlDbType.VarChar, 20, nkernelUserErpId);
                // PostCommunityPostLog passes 1 here for rentals stopped automatically; the
                // shorter overloads pass 0 unless told otherwise.
                paralist.addParameter("@IsAutoRent", System.Data.SqlDbType.Int, 0, IsAutoRent);
                if (string.IsNullOrEmpty(this.connStr))
                {
                    DataSource.RunProc("Wygl_Charge_GetCommunityCustomerInfo", paralist, dt);
                }
                else
                {
                    SqlConnection conn = new SqlConnection(PublicFuction.Decrypt(this.connStr));
                    DataSource.RunProc(conn,"Wygl_Charge_GetCommunityCustomerInfo", paralist, dt);
                }
                return dt;
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// IsRentStop is forwarded as IsAutoRent, together with empty begin and cease dates.
        /// </summary>
        public DataTable GetHouseCustomerInfo(string CustomerID, int deleteFlag, string HouseID, string nkernelUserErpId, string UserType,int IsRentStop=0)
        {
            return GetHouseCustomerInfo(CustomerID, deleteFlag, HouseID, nkernelUserErpId,UserType,"","",IsRentStop);
        }
        /// <summary>
        /// 客户房屋关系
        /// </summary>
        /// <param name="CustomerID"></param>
        /// <param name="deleteFlag"></param>
        /// <param name="HouseID"></param>
        /// <param name="nkernelUserErpId"></param>
        /// <returns></returns>
        public DataTable GetHouseCustomerInfo(string CustomerID, int deleteFlag, string HouseID, string nkernelUserErpId)
        {
            // Defaults UserType to "1" and IsAutoRent to 0.
            return GetHouseCustomerInfo(CustomerID, deleteFlag, HouseID, nkernelUserErpId, "1",0);
        }
        /// <summary>
        /// 获取假退租之前最后一条记录的客户ID(必须10级)
        /// </summary>
        /// <param name="HouseID"></param>
        /// <returns></returns>
        public string GetOldCustomerID(string HouseID)
        {
            // Takes the newest Wygl_Tenement_Sales row with TenementStatus 0, ordered by ID, and
            // always queries the default DataSource whatever connStr holds. Returns an empty
            // string when the house has no such row.
            string sql = "select top 1 CustomerID from Wygl_Tenement_Sales with(nolock) where HouseID=@HouseID and TenementStatus=0 order by ID desc";
            ParameterList paralist = new ParameterList();
            paralist.addParameter("@HouseID", System.Data.SqlDbType.BigInt, 0, HouseID);
            DataTable dt = new DataTable();
            DataSource.Query(sql, paralist, dt);
            if (dt != null && dt.Rows.Count > 0)
            {
                return dt.Rows[0][0].ToString();
            }
            return "";
        }
        /// <summary>
        /// 获取当前出售信息客户ID(必须10级)
        /// </summary>
        /// <param name="HouseID"></param>
        /// <returns></returns>
        public string GetCurrentCustomerID(string HouseID)
        {
            // Runs the same lookup with TenementStatus 1 and honours connStr; returns an empty
            // string when no row matches.
            string sql = "select top 1 CustomerID from Wygl_Tenement_Sales with(nolock) where HouseID=@HouseID and TenementStatus=1 order by ID desc";
            ParameterList paralist = new ParameterList();
            paralist.addParameter("@HouseID", System.Data.SqlDbType.BigInt, 0, HouseID);
            DataTable dt = new DataTable();
            if (string.IsNullOrEmpty(this.connStr))
            {
                DataSource.Query(sql, paralist, dt);
            }
            else
            {
                SqlConnection conn = new SqlConnection(PublicFuction.Decrypt(this.connStr));
                DataSource.Query(conn, sql, paralist, dt);
            }
            if (dt != null && dt.Rows.Count > 0)
            {
                return dt.Rows[0][0].ToString();
            }
            return "";
        }
        /// <summary>
        /// 车位车辆信息获取
        /// </summary>
        /// <returns></returns>
        public DataTable GetHouseCarInfo(string HouseID, string CarNum, string CustomerID, string packageType, string Type)
        {
            try
            {
                DataTable dt = new DataTable();
                ParameterList paralist = new ParameterList();
                // CustomerID and packageType are converted with CNullToInt64 before binding, while
                // HouseID and Type are bound as the strings given.
                paralist.addParameter("@CustomerID", System.Data.SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(CustomerID));
                paralist.addParameter("@packageType", System.Data.SqlDbType.Int, 0, PublicFuction.CNullToInt64(packageType));
                paralist.addParameter("@HouseID", System.Data.SqlDbType.BigInt, 0, HouseID);
                paralist.addParameter("@Type", System.Data.SqlDbType.Int, 0, Type);
                paralist.addParameter("@CarNum", System.Data.SqlDbType.VarChar, 20, CarNum);

                if (string.IsNullOrEmpty(this.connStr))
                {
                    DataSource.RunProc("Wygl_Charge_GetCommunityCarInfo", paralist, dt);
                }
                else
                {
                    SqlConnection conn = new SqlConnection(PublicFuction.Decrypt(this.connStr));
                    DataSource.RunProc(conn, "Wygl_Charge_GetCommunityCarInfo", paralist, dt);
                }
                // Any exception in the procedure call returns null instead of a table.
                return dt;
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 判断是否车库
        /// </summary>
        /// <param name="HouseID"></param>
        /// <returns></returns>
        public bool IsCarRoom(string HouseID)
        {
            // Returns true only when the house row exists with ResKind 9. A missing row or any
            // query error yields false, and PostCommunityPostLog then handles the house as
            // residential.
            try
            {
                string sql = "select ResKind from Crm_HouseInfo with(nolock) where ID=@HouseID";
                ParameterList paralist = new ParameterList();
                paralist.addParameter("@HouseID", System.Data.SqlDbType.BigInt, 0, HouseID);
                DataTable dt = new DataTable();
                if (string.IsNullOrEmpty(this.connStr))
                {
                    DataSource.Query(sql, paralist, dt);
                }
                else
                {
                    SqlConnection conn = new SqlConnection(PublicFuction.Decrypt(this.connStr));
                    DataSource.Query(conn, sql, paralist, dt);
                }
                if (dt != null && dt.Rows.Count > 0)
                {
                    if (PublicFuction.CNullToInt(dt.Rows[0][0]) == 9)//车库
                    {
                        return true;
                    }
                }
                return false;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// 判断项目是否对接广联达智慧科技3.0
        /// </summary>
        /// <returns></returns>
        public int IsPost2CommunityByPrecinct(string PrecinctID)
        {
            // The filter already requires IsPost2Community=1, so the result is 1 when the precinct
            // has at least one such interface row and 0 otherwise. Exceptions are not caught here;
            // when called from Post2Community they reach its outer catch and the post is queued
            // for resend.
            DataTable dt = new DataTable();
            string msg = "select top 1 IsPost2Community from Wygl_Charge_NCInterface with(nolock) where IsPost2Community=1 and PrecinctID=@PrecinctID";
            ParameterList paralist = new ParameterList();
            paralist.addParameter("@PrecinctID", System.Data.SqlDbType.BigInt, 0, PrecinctID);
            if (string.IsNullOrEmpty(this.connStr))
            {
                DataSource.Query(msg, paralist, dt);
            }
            else
            {
                SqlConnection Conn = new SqlConnection(PublicFuction.Decrypt(this.connStr));
                DataSource.Query(Conn, msg, paralist, dt);
            }
            if (dt != null && dt.Rows.Count > 0)
            {
                return PublicFuction.CNullToInt(dt.Rows[0][0]);
            }
            return 0;
        }
        /// <summary>
        /// 获取Token
        /// </summary>
        /// <returns></returns>
        public string GetToken()
        {
            // Reuses the newest stored token by ID without checking its age. The stored token is
            // replaced only when Post2Community gets code 00499 and calls GetTokenByLogin. A login
            // happens here only when the table has no rows or the newest token is blank.
            string Token = "";
            // Token storage uses the ConnectionString app setting regardless of connStr, so every
            // instance, including per-tenant ones, reads and writes the same token table.
            string cn = PublicFuction.Decrypt(System.Configuration.ConfigurationSettings.AppSettings["ConnectionString"].ToString());
            string sql = "select Top 1 Token from CommunityTokenLog with(nolock) order by ID desc";
            DataTable dt = new DataTable();
            SqlConnection Conn = new SqlConnection(cn);
            DataSource.Query(Conn, sql, null, dt);
            if (dt != null && dt.Rows.Count > 0)
            {
                Token = PublicFuction.CNullToStr(dt.Rows[0][0]);
            }
            if (string.IsNullOrEmpty(Token))
            {
                Token = GetTokenByLogin();
            }
            return Token;
        }
        /// <summary>
        /// 获取Token
        /// </summary>
        /// <returns></returns>
        public string GetTokenByLogin()
        {
            // Posts the credentials to /admin/login with an empty token and postWay "Login", so
            // the body is masked in the logs. On code 00000 the value at data.token is appended to
            // CommunityTokenLog and returned. Any other code, or an empty response from HttpsPost,
            // returns an empty string. A response that is not a JSON object makes the parse or
            // cast throw to the caller.
            LoginInfo login = this.GetLoginInfo();
            string SmartCommunityUrl = PublicFuction.CNullToStr(System.Configuration.ConfigurationSettings.AppSettings["SmartCommunityUrl"]);
            string strResult = SmartCommunity.HttpsPost(SmartCommunityUrl + "/admin/login", JsonConvert.SerializeObject(login), "Login", "");
            if (!string.IsNullOrEmpty(strResult))
            {
                JObject jsonResult = (JObject)JsonConvert.DeserializeObject(strResult);
                string code = PublicFuction.CNullToStr(jsonResult["code"]);
                if (code == "00000")
                {
                    string token = Convert.ToString(jsonResult["data"]["token"]);
                    this.AddToken(token);
                    return token;
                }
            }
            return "";
        }
        /// <summary>
        /// 插入Token
        /// </summary>
        /// <param name="token"></param>
        public void AddToken(string token)
        {
            //更新token
            string cn = PublicFuction.Decrypt(System.Configuration.ConfigurationSettings.AppSettings["ConnectionString"].ToString());
            // Each successful login adds a new row instead of updating an existing one; GetToken
            // always picks the row with the highest ID.
            string sql = @"INSERT INTO [dbo].[CommunityTokenLog]
           ([Token]
           ,[AddTime])
     VALUES
           (@Token
           ,getdate())";
            ParameterList paralist = new ParameterList();
            paralist.addParameter("@Token", System.Data.SqlDbType.VarChar, 0, token);
            SqlConnection Conn = new SqlConnection(cn);
            DataSource.Execute(Conn, sql, paralist);
        }
        /// <summary>
        /// 获取最后续租表客户ID(必须租赁才会调用)
        /// </summary>
        /// <param name="HouseID"></param>
        /// <returns></returns>
        public string GetCurrentRentID(string HouseID)
        {
            DataTable dt = new DataTable();
            // Takes the newest RentMaster row with IsCeased 1 for the house on the default
            // DataSource, and returns an empty string when none exists.
            string sql = "select top 1 RentCustomerID from Wygl_Tenement_RentMaster with(nolock) where HouseID=@HouseID and IsCeased=1 order by ID desc";
            ParameterList paralist = new ParameterList();
            paralist.addParameter("@HouseID", System.Data.SqlDbType.BigInt, 0, HouseID);
            DataSource.Query(sql, paralist, dt);
            if (dt != null && dt.Rows.Count > 0)
            {
                return PublicFuction.CNullToStr(dt.Rows[0][0]);
            }
            return "";
        }
        public DataTable GetParkingInfo(string HouseID)
        {
            // Returns one row per Wygl_Tenement_AutoRecord whose ParkingSpaceID is the house.
            // Style 120 cut to varchar(10) keeps only the yyyy-MM-dd date part. The left joins
            // keep parking rows that have no owner or no current sale, leaving those IDs null.
            // Several TenementStatus 1 sales for the house repeat each parking row.
            string sql = @"select CONVERT(varchar(10),ParkingExpiryBeginDate,120) validStartDate,CONVERT(varchar(10),ParkingExpiryEndDate,120) validEndTime,b.ID as ownerErpId,
d.ID as userErpId 
from Wygl_Tenement_AutoRecord a with(nolock)
left join Wygl_Tenement_CustomerInfo b with(nolock) on a.OwnerCustomerID=b.ID
left join Wygl_Tenement_Sales c with(nolock) on c.HouseID=a.HouseID and c.TenementStatus=1
left join Wygl_Tenement_CustomerInfo d with(nolock) on d.ID=c.CustomerID
where a.ParkingSpaceID=@HouseID";
            ParameterList paralist = new ParameterList();
            paralist.addParameter("@HouseID", System.Data.SqlDbType.BigInt, 0, HouseID);
            DataTable dt = new DataTable();
            if (string.IsNullOrEmpty(this.connStr))
            {
                DataSource.Query(sql, paralist, dt);
            }
            else
            {
                SqlConnection conn = new SqlConnection(PublicFuction.Decrypt(this.connStr));
                DataSource.Query(conn, sql, paralist, dt);
            }
            return dt;
        }
        /// <summary>
        /// 添加操作日志
        /// </summary>
        public void AddPostLog(string url, string request, string postWay)
        {
            // Always writes to the ConnectionString database, whichever tenant the post came from.
            // PostWay is stored with the 补发_ prefix. Replays pass the stored value back into
            // Post2Community, which uses it in log text but never calls AddPostLog for a positive
            // typeID, so the prefix is not added a second time.
            string cn = PublicFuction.Decrypt(System.Configuration.ConfigurationSettings.AppSettings["ConnectionString"].ToString());
            SqlConnection Conn = new SqlConnection(cn);
            string sql = @"insert into Wygl_Tenement_CommunityPostLog(RequestStr,AddTime,Url,PostWay)
Values(@RequestStr,getdate(),@Url,@PostWay)";
            ParameterList paralist = new ParameterList();
            paralist.addParameter("@RequestStr", System.Data.SqlDbType.VarChar, 0, request);
            paralist.addParameter("@Url", System.Data.SqlDbType.VarChar, 0, url);
            paralist.addParameter("@PostWay", System.Data.SqlDbType.VarChar, 0, "补发_" + postWay);
            DataSource.Execute(Conn, sql, paralist);
        }
        /// <summary>
        /// 修改发送日志
        /// </summary>
        public void UpdatePostLog(int ID, int isSuccess, string Response)
        {
            string cn = PublicFuction.Decrypt(System.Configuration.ConfigurationSettings.AppSettings["ConnectionString"].ToString());
            SqlConnection Conn = new SqlConnection(cn);
            string sql = "";
            // Success sets Flag to 1, which removes the row from GetCommunityPostLog's selection.
            // Failure keeps Flag and adds one to ErrorTimes, counting toward the limit applied
            // there.
            if (isSuccess == 1)
            {
                sql = @"update Wygl_Tenement_CommunityPostLog set Flag=1,ResponseStr=@ResponseStr,UpdateTime=getdate() where ID=@ID";
            }
            else
            {
                sql = @"update Wygl_Tenement_CommunityPostLog set ResponseStr=@ResponseStr,UpdateTime=getdate(),ErrorTimes=ErrorTimes+1 where ID=@ID";
            }
            ParameterList paralist = new ParameterList();
            paralist.addParameter("@ResponseStr", System.Data.SqlDbType.VarChar, 0, Response);
            paralist.addParameter("@ID", System.Data.SqlDbType.Int, 0, ID);
            DataSource.Execute(Conn, sql, paralist);
        }
        /// <summary>
        /// 获取待补发数据
        /// </summary>
        /// <returns></returns>
        public DataTable GetCommunityPostLog()
        {
            string cn = PublicFuction.Decrypt(System.Configuration.ConfigurationSettings.AppSettings["ConnectionString"].ToString());
            SqlConnection Conn = new SqlConnection(cn);
            // Pending rows are those with Flag 0 and ErrorTimes below 5, oldest ID first. A row
            // whose ErrorTimes reaches 5 is never selected again, even though its Flag stays 0.
            string sql = "select * from Wygl_Tenement_CommunityPostLog with(nolock) where ErrorTimes<5 and Flag=0 order by ID";
            DataTable dt = new DataTable();
            DataSource.Query(Conn, sql, null, dt);
            return dt;
        }
        /// <summary>
        /// Runs in two phases. First, every pending retry-log row is replayed through
        /// Post2Community with the row ID as typeID, so each outcome updates that same row. Second,
        /// the method walks the DBAccess entries, runs Tenement_Rent_Stop for rentals whose cease
        /// date is today, and pushes the resulting relation, authorization and car changes through
        /// a SmartCommunity bound to that tenant.
        /// </summary>
        public void PostCommunityPostLog()
        {
            DataTable dt = GetCommunityPostLog();
            if (dt != null && dt.Rows.Count > 0)
            {
                // Replays run one after another in ID order, with a 10 ms pause between
                // consecutive requests.
                foreach (DataRow row in dt.Rows)
                {
                    string json = PublicFuction.CNullToStr(row["RequestStr"]);
                    string postWay = PublicFuction.CNullToStr(row["PostWay"]);
                    string URL = PublicFuction.CNullToStr(row["Url"]);
                    int ID = PublicFuction.CNullToInt(row["ID"]);
                    //推送到智慧科技
                    this.Post2Community(json, postWay, URL, ID);
                    System.Threading.Thread.Sleep(10);
                }
            }
            COSystemLib.Base.DBAccessPageUrl dbAccess = new COSystemLib.Base.DBAccessPageUrl();
            COSystemLib.Base.DBAccess[] dbAccessAry = dbAccess.GetDBAccessAll();
            string cn = string.Empty;
            foreach (COSystemLib.Base.DBAccess item in dbAccessAry)
            {
                cn = PublicFuction.Decrypt(item.ConnStr);
                // An entry is skipped only when its decrypted string equals
                // SysConfig.ConnectionString and its DBAccessID is 1 or less. An entry with a
                // higher ID is processed even if it points at the same database.
                if (cn != SysConfig.ConnectionString || item.DBAccessID > 1)
                {
                    DataTable dt1 = new DataTable();
                    // Compares the date part of CeaseDate (style 23, yyyy-mm-dd) with today's date
                    // on the database server. A rental is therefore picked up only by a run on its
                    // cease day.
                    string sql1 = @"select ID,HouseID,RentCustomerID from Wygl_Tenement_RentMaster with(nolock) where IsCeased=1 and CeaseDate is not null 
and CONVERT(varchar(100),CeaseDate,23)= CONVERT(varchar(100), GETDATE(), 23)";
                    SqlConnection Conn = new SqlConnection(cn);
                    DataSource.Query(Conn, sql1, null, dt1);

                    // Built with the still-encrypted item.ConnStr, which the instance decrypts per
                    // query. Its lookups therefore hit this tenant, while its token and retry-log
                    // writes still go to the ConnectionString database.
                    WyglClass.Charge.SmartCommunity com = new WyglClass.Charge.SmartCommunity(item.ConnStr);
                    foreach (DataRow row in dt1.Rows)
                    {
                        string HouseID = PublicFuction.CNullToStr(row["HouseID"]);
                        string RentCustomerID = PublicFuction.CNullToStr(row["RentCustomerID"]);
                        string day = DateTime.Now.ToString("yyyy-MM-dd");

                        //租赁自动退租
                        ParameterList paralist = new ParameterList();
                        // The automatic stop always passes CustomerID 0, DealUserID 1 and "-1" as
                        // cause and remark. @CeaseDate is today's date from the application clock,
                        // formatted yyyy-MM-dd.
                        paralist.addParameter("@CustomerID", System.Data.SqlDbType.BigInt, 0, 0);
                        paralist.addParameter("@HouseID", System.Data.SqlDbType.BigInt, 0, HouseID);
                        paralist.addParameter("@RentCustomerID", System.Data.SqlDbType.BigInt, 0, RentCustomerID);
                        paralist.addParameter("@Cause", System.Data.SqlDbType.VarChar, 20, "-1");
                        paralist.addParameter("@Remark", System.Data.SqlDbType.VarChar, 20, "-1");
                        paralist.addParameter("@DealUserID", System.Data.SqlDbType.Int, 0, 1);
                        paralist.addParameter("@CeaseDate", System.Data.SqlDbType.VarChar, 10, day);
                        paralist.addParameter("@SubletDate", System.Data.SqlDbType.VarChar, 10, null);
                        paralist.addParameter("@NewAddress", System.Data.SqlDbType.VarChar, 10, "");
                        paralist.addParameter("@NewContactInfo", System.Data.SqlDbType.VarChar, 10, "");
                        paralist.addParameter("@MoveHouseCard", System.Data.SqlDbType.VarChar, 10, "");
                        paralist.addParameter("@MoveHouseDate", System.Data.SqlDbType.VarChar, 10, null);
                        paralist.addParameter("@IsStopTransfer", System.Data.SqlDbType.Int, 0, 0);
                        ReturnCode result = DataSource.RunProc(Conn, "Tenement_Rent_Stop", paralist, dt);
                        // Only a return code of 0 from Tenement_Rent_Stop leads to any push or
                        // parking update for this rental.
                        if (result.Code == 0)
                        {
                            // For a house that is not a carport, fetches the renter's relation
                            // with deleteFlag 0, UserType "3" and IsAutoRent 1, and sends only the
                            // first returned row as JSON.
                            if (!com.IsCarRoom(HouseID))
                            {
                                //住宅
                                DataTable dt2 = com.GetHouseCustomerInfo(RentCustomerID, 0, HouseID, "", "3", 1);
                                if (dt2 != null && dt2.Rows.Count > 0)
                                {
                                    string json = PublicFunction.Data2Json(dt2.Rows[0]);
                                    com.Post2Community(json, "智慧科技/删除人房", "/api/user/syncUserHouseRel");
                                }
                            }
                            else
                            {
                                // If the carport has a current buyer (TenementStatus 1), the
                                // authorization is edited for that buyer (operationType 2).
                                // Without one, the renter becomes the customer for the car lookup
                                // and the authorization is deleted (operationType 3).
                                string CustomerID = com.GetCurrentCustomerID(HouseID);
                                DataTable dtCarInfo = new DataTable();
                                int CarType = 2;
                                if (string.IsNullOrEmpty(CustomerID))
                                {
                                    CarType = 3;
                                    CustomerID = RentCustomerID;
                                }
                                dtCarInfo = com.GetHouseCarInfo(HouseID, "", CustomerID, "1", "5");
                                DataTable dt3 = com.GetParkingInfo(HouseID);
                                // Nothing is sent when the car lookup returns no row. Otherwise
                                // only its first row supplies the carport, court and precinct
                                // values, even if it returns more.
                                if (dtCarInfo != null && dtCarInfo.Rows.Count > 0)
                                {
                                    if (dt3 != null && dt3.Rows.Count > 0)
                                    {
                                        // One authorization is posted per parking record, each
                                        // carrying that record's owner, user and validity dates.
                                        foreach (DataRow row1 in dt3.Rows)
                                        {
                                            WyglClass.Charge.SmartCommunity.authPackage auth = new WyglClass.Charge.SmartCommunity.authPackage()
                                            {
                                                operationType = CarType,
                                                carportErpId = dtCarInfo.Rows[0]["carportErpId"].ToString(),
                                                courtErpId = dtCarInfo.Rows[0]["courtErpId"].ToString(),
                                                packageType = "1",
                                                precinctShortName = dtCarInfo.Rows[0]["precinctShortName"].ToString(),
                                                ownerErpId = PublicFuction.CNullToStr(row1["ownerErpId"]),
                                                validStartDate = PublicFuction.CNullToStr(row1["validStartDate"]),
                                                validEndTime = PublicFuction.CNullToStr(row1["validEndTime"]),
                                                userErpId=PublicFuction.CNullToStr(row1["userErpId"])
                                            };
                                            string json = JsonConvert.SerializeObject(auth);
                                            // postWay reads 修改 when operationType is 2 and 删除 when
                                            // it is 3, so the log names the action actually sent.
                                            com.Post2Community(json, "智慧科技/" + (CarType==2?"修改":"删除")+ "车位授权", "/api/authPackage/modAuthPackageFromErp");
                                        }
                                    }
                                    else
                                    {
                                        {
                                            // With no parking records, a single authorization is
                                            // posted and its owner, user and date fields are left
                                            // null.
                                            WyglClass.Charge.SmartCommunity.authPackage auth = new WyglClass.Charge.SmartCommunity.authPackage()
                                            {
                                                operationType = CarType,
                                                carportErpId = dtCarInfo.Rows[0]["carportErpId"].ToString(),
                                                courtErpId = dtCarInfo.Rows[0]["courtErpId"].ToString(),
                                                packageType = "1",
                                                precinctShortName = dtCarInfo.Rows[0]["precinctShortName"].ToString()
                                            };
                                            string json = JsonConvert.SerializeObject(auth);
                                            com.Post2Community(json, "智慧科技/" + (CarType == 2 ? "修改" : "删除") + "车位授权", "/api/authPackage/modAuthPackageFromErp");
                                        }
                                    }
                                }
                            }
                            //删除延期停车
                            string sql2 = @"select distinct  a.ID,a.AutoID,a.ParkingExpiryBeginDate,a.ParkingExpiryEndDate,
d.HouseName as precinctShortName,c.PrecinctID as courtErpId 
from Wygl_Tenement_AutoRecord a with(nolock)
inner join Crm_HouseInfo b with(nolock) on a.ParkingSpaceID=b.ID
inner join CRM_RoomInfo c with(nolock) on c.HouseID=b.ID
inner join CRM_HouseInfo d with(nolock) on d.ID=c.PrecinctID
where a.ParkingSpaceID=@HouseID and ISNULL(a.AutoID,'')<>''";
                            // Finds the house's parking records that carry a car number (AutoID),
                            // together with the precinct name and ID reached through the room's
                            // precinct. This step runs for residential houses and carports alike.
                            ParameterList paralist2 = new ParameterList();
                            paralist2.addParameter("@HouseID", System.Data.SqlDbType.BigInt, 0, HouseID);
                            dt = new DataTable();
                            // Runs on this tenant's connection, and so does the IsUsing update
                            // below.
                            DataSource.Query(Conn, sql2, paralist2, dt);
                            if (dt != null && dt.Rows.Count > 0)
                            {
                                foreach (DataRow row1 in dt.Rows)
                                {
                                    string carNum = row1["AutoID"].ToString();
                                    string ID = row1["ID"].ToString();
                                    string BeginDate = PublicFuction.CNullToStr(row1["ParkingExpiryBeginDate"]);
                                    string EndDate = PublicFuction.CNullToStr(row1["ParkingExpiryEndDate"]);
                                    string precinctShortName = PublicFuction.CNullToStr(row1["precinctShortName"]);
                                    string courtErpId = PublicFuction.CNullToStr(row1["courtErpId"]);
                                    // The delete body takes a list of carport IDs; here the list
                                    // holds only this house.
                                    List<string> HouseIDList = new List<string>();
                                    HouseIDList.Add(HouseID);
                                    // Dates are reformatted to yyyy-MM-dd for the notifications
                                    // below, and empty values stay empty. A non-empty value that
                                    // DateTime.Parse cannot read throws out of
                                    // PostCommunityPostLog and ends the run.
                                    if (BeginDate != "")
                                    {
                                        BeginDate = DateTime.Parse(BeginDate).ToString("yyyy-MM-dd");
                                    }
                                    if (EndDate != "")
                                    {
                                        EndDate = DateTime.Parse(EndDate).ToString("yyyy-MM-dd");
                                    }
                                    sql2 = "update Wygl_Tenement_AutoRecord set IsUsing=0 where ID=@ID";
                                    ParameterList paralist3 = new ParameterList();
                                    paralist3.addParameter("@ID", System.Data.SqlDbType.BigInt, 0, ID);
                                    // The IsUsing=0 update is committed on the tenant connection
                                    // before either of the two notifications below is made.
                                    DataSource.Execute(Conn, sql2, paralist3);

                                    // Receives the same encrypted tenant string as com.
                                    WyglClass.ParingCloud.ParkingCloud pakingCloud = new WyglClass.ParingCloud.ParkingCloud(item.ConnStr);
                                    pakingCloud.PostCarDelaySystem(HouseID, carNum, BeginDate, EndDate, "1");
                                    //删除车辆
                                    WyglClass.Charge.SmartCommunity.CarFromErp car = new WyglClass.Charge.SmartCommunity.CarFromErp()
                                    {
                                        carNum = carNum,
                                        carportErpIds = HouseIDList,
                                        courtErpId =courtErpId,
                                        precinctShortName = precinctShortName

                                    };
                                    // The body has no carportErpId, so Post2Community takes
                                    // carportErpIds[0], which is this house, for the parkErpId
                                    // lookup and inserts parkErpId in front of "carportErpIds".
                                    com.Post2Community(JsonConvert.SerializeObject(car), "智慧科技/删除车辆", "/api/car/delCarFromErp");
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// SSL证书验证，仅接受没有错误的证书
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="cert"></param>
        /// <param name="chain"></param>
        /// <param name="error"></param>
        /// <returns></returns>
        private static bool RemoteCertificateValidate(object sender, System.Security.Cryptography.X509Certificates.X509Certificate cert, System.Security.Cryptography.X509Certificates.X509Chain chain, System.Net.Security.SslPolicyErrors error)
        {
            // Accepts the server certificate only when the platform reports no SSL policy errors
            // at all; HttpsPost registers this check before each request.
            return error == System.Net.Security.SslPolicyErrors.None;
        }
        /// <summary>
        /// Static logger shared by every instance and by the static HttpsPost; exceptions and the
        /// request and response texts are written through it.
        /// </summary>
        static COSystemLib.Log.ILogger dbLog = new COSystemLib.Log.DBLogger();

        /// <summary>
        /// JSON body for user synchronization. Property names serialize unchanged as the keys, so
        /// renaming a property changes what the remote side receives.
        /// </summary>
        public class syncUser
        {
            /// <summary>
            /// 客户信息是否删除。0：否；1：是;2:修改
            /// </summary>
            public int deleteFlag { get; set; }
            /// <summary>
            /// 人员客户ERPID
            /// </summary>
            public string userErpId { get; set; }
            /// <summary>
            /// 分部ERPID
            /// </summary>
            public string courtErpId { get; set; }
            /// <summary>
            /// 小区简称
            /// </summary>
            public string precinctShortName { get; set; }
            /// <summary>
            /// 性别
            /// </summary>
            public string sex { get; set; }
            /// <summary>
            /// 出生日期
            /// </summary>
            public string birth { get; set; }
            /// <summary>
            /// 证件类型
            /// </summary>
            public string idenType { get; set; }
            /// <summary>
            /// 证件号码
            /// </summary>
            public string idenNum { get; set; }
            /// <summary>
            /// 民族
            /// </summary>
            public string nation { get; set; }
            /// <summary>
            /// 所属单位，编码值1:政府机构2:企事业单位3:投资开发商单位
            /// </summary>
            public string company { get; set; }
            /// <summary>
            /// 手机号码
            /// </summary>
            public string phone { get; set; }
            /// <summary>
            /// 其他号码
            /// </summary>
            public string otherPhone { get; set; }
            /// <summary>
            /// 电子信箱
            /// </summary>
            public string email { get; set; }
            /// <summary>
            /// 备注
            /// </summary>
            public string description { get; set; }
            /// <summary>
            /// 房屋来源
            /// </summary>
            public string origin { get; set; }
            /// <summary>
            /// 部门
            /// </summary>
            public string dept { get; set; }
            /// <summary>
            /// 岗位
            /// </summary>
            public string station { get; set; }
            /// <summary>
            /// 关注人员 0:否，1:是，必须填
            /// </summary>
            public string focusOnPersonnel { get; set; }
            /// <summary>
            /// 启用状态 0:停用，1:启用,必须填
            /// </summary>
            public string acFlag { get; set; }
        }
        /// <summary>
        /// 创建关系
        /// </summary>
        public class syncUserHouseRel
        {
            /// <summary>
            /// 物业关系信息的状态根据ERP ID进行识别，以最近一次关系状态为准
            /// </summary>
            public int deleteFlag { get; set; }
            /// <summary>
            /// 用户ERP ID，必须填
            /// </summary>
            public string userErpId { get; set; }
            /// <summary>
            /// 房屋Erp Id
            /// </summary>
            public string houseErpId { get; set; }
            /// <summary>
            /// 分部Erp Id，必填
            /// </summary>
            public string courtErpId { get; set; }
            /// <summary>
            /// 小区简称，和courtErpId同时必填
            /// </summary>
            public string precinctShortName { get; set; }
            /// <summary>
            /// 客户类型
            /// </summary>
            public string userType { get; set; }
            /// <summary>
            /// Ngine用户ERPID
            /// </summary>
            public string kernelUserErpId { get; set; }
        }
        /// <summary>
        /// Holds the credentials read by GetLoginInfo and serialized as the /admin/login body,
        /// whose keys are password and username.
        /// </summary>
        public class LoginInfo
        {
            private string _password;
            private string _username;
            public string password
            {
                get { return _password; }
                set { _password = value; }
            }
            public string username
            {
                get { return _username; }
                set { _username= value; }
            }
        }
        /// <summary>
        /// 车位授权
        /// </summary>
        public class authPackage
        {
            /// <summary>
            /// 认证业主客户Erp Id
            /// </summary>
            public string ownerErpId { get; set; }
            /// <summary>
            /// 车位erpId
            /// </summary>
            public string carportErpId { get; set; }
            /// <summary>
            /// 授权类型(1-临时认证，2-固定认证，3-户外临时)，必填
            /// </summary>
            public string packageType { get; set; }
            /// <summary>
            /// 操作类型(2-编辑 3-删除)必填
            /// </summary>
            public int operationType { get; set; }
            /// <summary>
            /// 分部Erp Id
            /// </summary>
            public string courtErpId { get; set; }
            /// <summary>
            /// 小区简称
            /// </summary>
            public string precinctShortName { get; set; }
            /// <summary>
            /// 授权开始日期
            /// </summary>
            public string validStartDate { get; set; }
            /// <summary>
            /// 授权结束日期
            /// </summary>
            public string validEndTime { get; set; }
            /// <summary>
            /// 使用者erpId
            /// </summary>
            public string userErpId { get; set; }
        }
        /// <summary>
        /// 车辆同步(推送车辆编辑和删除)
        /// </summary>
        public class modCarFromErp
        {
            /// <summary>
            /// 新车牌号，新增必填
            /// </summary>
            public string carNum { get; set; }
            /// <summary>
            /// 车位erp Id
            /// </summary>
            public List<string> carportErpIds { get; set; }
            /// <summary>
            /// 分部Erp Id，必填
            /// </summary>
            public string courtErpId { get; set; }
            /// <summary>
            /// 小区简称
            /// </summary>
            public string precinctShortName { get; set; }
            /// <summary>
            /// 旧车牌号，修改时必填
            /// </summary>
            public string oldCarNum { get; set; }
            /// <summary>
            /// 车辆erpId 修改时必填
            /// </summary>
            public string erpId { get; set; }
        }
        /// <summary>
        /// Car body that PostCommunityPostLog builds for delCarFromErp. ownerErpId and packageType
        /// are not set there and serialize as null.
        /// </summary>
        public class CarFromErp
        {
            /// <summary>
            /// 车牌号码
            /// </summary>
            public string carNum { get; set; }
            /// <summary>
            /// 车主客户erp Id
            /// </summary>
            public string ownerErpId { get; set; }
            /// <summary>
            /// 车位erp Id
            /// </summary>
            public List<string> carportErpIds { get; set; }
            /// <summary>
            /// 分部Erp Id，必填
            /// </summary>
            public string courtErpId { get; set; }
            /// <summary>
            /// 小区简称
            /// </summary>
            public string precinctShortName { get; set; }
            /// <summary>
            /// 1-临时车2-固定车
            /// </summary>
            public string packageType { get; set; }
        }
        /// <summary>
        /// 分布和车位
        /// </summary>
        public class CommunitycourtErpId
        {
            /// <summary>
            /// Backing fields for the three keys Post2Community reads from each body; any member
            /// absent from the body stays null after deserialization.
            /// </summary>
            private string _courtErpId;
            private string _carportErpId;
            private List<string> _carportErpIds;
            /// <summary>
            /// 分部erpId
            /// </summary>
            public string courtErpId
            {
                get { return _courtErpId; }
                set { _courtErpId = value; }
            }
            /// <summary>
            /// 车位erpId
            /// </summary>
            public string carportErpId
            {
                get { return _carportErpId; }
                set { _carportErpId = value; }
            }
            /// <summary>
            /// 车位erpId
            /// </summary>
            public List<string> carportErpIds
            {
                get { return _carportErpIds; }
                set { _carportErpIds = value; }
            }
        }
    }
}
