/*
 * Pulls user records from a remote JSON-over-HTTP service into system_Users_third, then runs
 * Proc_System_DeptUsersSync. Sync takes a static lock, calls Login to get a token kept in the
 * static NWExID field, reads the last sync time from System_ParamValue, and starts GetInfo at page
 * 1. GetInfo posts one page request, upserts each returned user, and calls itself for the next
 * page until the reported total is covered. On the last page it stamps the sync time with the
 * database clock. The connection settings are static fields read once when the class is first
 * used, so later edits to those parameter rows are not seen by later calls in the same process.
 */
using COSystemLib;
using COSystemLib.Ado;
using COSystemLib.Base;
using COSystemLib.Log;
using Newtonsoft.Json.Linq;
using System;
using System.Data;
using System.IO;
using System.Net;
using System.Text;

namespace Obtelix.Interface
{
    public class ClientDataSync
    {
        private static ILogger logger_Err = new DBLogger();
        private static DateTime dt1970 = new DateTime(1970, 1, 1, 0, 0, 0, 0);
        private static SystemParamValue spv = new SystemParamValue();

        /// <summary>
        /// All settings come from parameter type 901040: value IDs 2, 3, 4, 5 and 7 supply the URL,
        /// account, password, role and the department written for every synced user.
        /// </summary>
        private static string url = spv.getParamValue("901040", "2");
        private static string LoginAccount = spv.getParamValue("901040", "3");
        private static string LoginPassword = spv.getParamValue("901040", "4");
        private static string RoleID = spv.getParamValue("901040", "5");
        private static string DefaultDepartmentID = spv.getParamValue("901040", "7");
        /// <summary>
        /// Page size has a floor of 50: a configured value of 20 becomes 50, while 200 stays 200.
        /// CNullToInt runs twice, once for the test and once for the result.
        /// </summary>
        private static int DefaultPageSize = PublicFuction.CNullToInt(spv.getParamValue("901040", "8")) < 50 ? 50 : PublicFuction.CNullToInt(spv.getParamValue("901040", "8"));
        /// <summary>
        /// Token from the last successful Login, sent in the head of every GetInfo request. Because
        /// it is static it is shared by all instances, and Sync holds _lock while it is written and
        /// used.
        /// </summary>
        private static string NWExID = string.Empty;
        static object _lock = new object();
        public void Sync()
        {
            // The lock is static, so two instances cannot interleave a login and a paging run and
            // overwrite each other's NWExID.
            lock (_lock)
            {
                // Without a token no data request is made; Login has already logged the cause.
                if (!Login())
                {
                    return;
                }
                // Fallback for a missing sync-time row, so a first run asks for everything changed
                // since 2000-01-01.
                var syncTime = Convert.ToDateTime("2000-01-01");
                // Reads value ID 6, the timestamp that GetInfo writes after its last page.
                string Sql = string.Format("Select ParamValue From System_ParamValue WITH(NOLOCK) Where ParamTypeID='901040' And ParamValueID='6' ");
                DataTable dtTime = new DataTable();
                DataSource.Query(Sql, null, dtTime);
                if (dtTime.Rows.Count > 0)
                    syncTime = PublicFuction.CNullToDate(dtTime.Rows[0][0]);

                // The pageSize argument is only nominal because GetInfo resets it to
                // DefaultPageSize. The stored procedure runs only when the page-1 call returns
                // true.
                if (GetInfo(1, DefaultPageSize, syncTime))
                {
                    DataSource.RunProc("Proc_System_DeptUsersSync", null);
                }
            }
        }

        /// <summary>
        /// Posts a login request with the configured account and the Util.Decode result of the
        /// stored password, then keeps Response.Head.NWExID from the decrypted reply. Returns
        /// false, after logging, on a non-OK status, any transport exception, or a missing or empty
        /// token.
        /// </summary>
        bool Login()
        {
            // The head differs from GetInfo's only in NWCode and NWExID; the NWExID here is a
            // fixed value because no token exists yet.
            string requestData = "{\"Request\":{\"Head\":{\"NWVersion\":\"1\",\"NWCode\":\"1\",\"NWGUID\":\"201109090001\",\"NWExID\":\"2011\"},\"Data\":{\"Account\":\"" + LoginAccount + "\",\"PassWord\":\"" + Util.Decode(LoginPassword) + "\",\"Mac\":\"mac\"}}}";

            string result = "";

            byte[] requestBytes = System.Text.Encoding.UTF8.GetBytes(requestData);
            try
            {
                HttpWebRequest httpreq = (HttpWebRequest)HttpWebRequest.Create(url);
                httpreq.Method = "POST";
                httpreq.ContentLength = requestBytes.Length;
                httpreq.ContentType = "text/xml";
                using (Stream reqstream = httpreq.GetRequestStream())
                {
                    reqstream.Write(requestBytes, 0, requestBytes.Length);
                }
                // GetResponse throws WebException for error statuses, so those reach the catch;
                // the status check handles replies that don't throw but aren't 200, such as other
                // 2xx codes.
                HttpWebResponse response = (HttpWebResponse)httpreq.GetResponse();
                if (response.StatusCode != HttpStatusCode.OK)
                {
                    logger_Err.LogException("[系统间数据同步]登录对方客户SydeBex失败 " + response.StatusCode + ":" + response.StatusDescription);
                    response.Close();
                    return false;
                }
                Stream respStream = response.GetResponseStream();
                // 用读取流类读取相应流
                StreamReader sr = new StreamReader(respStream);
                // 采用流操作方式去读取响应信息内容
                result = sr.ReadToEnd();
                sr.Close();
                respStream.Close();
                response.Close();
            }
            catch (Exception ex)
            {
                logger_Err.LogException("[系统间数据同步]登录对方客户SydeBex失败,异常：", ex);
                return false;
            }

            // Decryption and parsing sit outside the try block, so a reply that fails to decrypt
            // or parse throws to Sync's caller instead of returning false.
            result = COSystemLib.Base.PublicFunction.AppDecrypt(result);
            JObject jObjectOld = JObject.Parse(result.Replace("\r\n", ""));
            JToken NWExIDToken = jObjectOld.SelectToken("Response.Head.NWExID");
            if (NWExIDToken == null || string.IsNullOrEmpty(NWExIDToken.ToString()))
            {
                logger_Err.LogException("[系统间数据同步]获取的登录token为null,原文" + result);
                return false;
            }
            // Overwrites the static token used by every following page request in this run.
            NWExID = NWExIDToken.ToString();
            return true;
        }

        /// <summary>
        /// Fetches one page of users changed since LastUpdateDatetime, upserts them, and recurses
        /// for the next page; only the call for the last page updates the stored sync time. Returns
        /// false on a transport failure, a response code other than "0000", or a deserialization or
        /// database error.
        /// </summary>
        bool GetInfo(int page = 1, int pageSize = 50, DateTime? LastUpdateDatetime = null)
        {
            // The incoming pageSize is always replaced, and the totalPage calculation below uses
            // this same value.
            pageSize = DefaultPageSize;
            if (LastUpdateDatetime == null)
            {
                LastUpdateDatetime = Convert.ToDateTime("2000-01-01");
            }
            // LastSyncTime is sent as yyyyMMddHHmmss, so 2000-01-01 becomes 20000101000000; page
            // and size are sent as strings.
            string requestData = "{\"Request\":{\"Head\":{\"NWVersion\":\"1\",\"NWCode\":\"90\",\"NWGUID\":\"201109090001\",\"NWExID\":\"" + NWExID + "\"},\"Data\":{\"RoleID\":\"" + RoleID + "\",\"Page\":\"" + page + "\",\"PageSize\":\"" + pageSize + "\",\"LastSyncTime\":\"" + LastUpdateDatetime.Value.ToString("yyyyMMddHHmmss") + "\"}}}";

            string result = "";

            byte[] requestBytes = System.Text.Encoding.UTF8.GetBytes(requestData);
            try
            {
                HttpWebRequest httpreq = (HttpWebRequest)HttpWebRequest.Create(url);
                httpreq.Method = "POST";
                httpreq.ContentLength = requestBytes.Length;
                httpreq.ContentType = "text/xml";
                using (Stream reqstream = httpreq.GetRequestStream())
                {
                    reqstream.Write(requestBytes, 0, requestBytes.Length);
                }
                HttpWebResponse response = (HttpWebResponse)httpreq.GetResponse();
                if (response.StatusCode != HttpStatusCode.OK)
                {
                    logger_Err.LogException("[系统间数据同步]获取对方客户SydeBex接口数据失败 " + response.StatusCode + ":" + response.StatusDescription);
                    response.Close();
                    return false;
                }
                Stream respStream = response.GetResponseStream();
                // 用读取流类读取相应流
                StreamReader sr = new StreamReader(respStream);
                // 采用流操作方式去读取响应信息内容
                result = sr.ReadToEnd();
                sr.Close();
                respStream.Close();
                response.Close();
            }
            catch (Exception ex)
            {
                logger_Err.LogException("[系统间数据同步]获取对方客户SydeBex接口数据失败,异常：", ex);
                return false;
            }

            result = COSystemLib.Base.PublicFunction.AppDecrypt(result);
            JObject jObjectOld = JObject.Parse(result.Replace("\r\n", ""));

            JToken tokenCode = jObjectOld.SelectToken("Response.Data.NWRespCode");
            // Any other response code logs the whole decrypted reply to the operation log and
            // stops paging without changing the sync time.
            if (PublicFuction.CNullToStr(tokenCode) != "0000")
            {//表示没有找到数据信息
                string logMessage = "[系统间数据同步]向中间表插入人员失败(" + result + "):";
                //记录日志
                SystemOperationLog sol = new SystemOperationLog();
                sol.add(logMessage);
                return false;
            }
            JToken totaltoken = jObjectOld.SelectToken("Response.Data.TotalRecordCount");
            int total = PublicFuction.CNullToInt(PublicFuction.CNullToStr(totaltoken));
            // The decimal casts avoid integer division: 120 records at size 50 give ceil(2.4) = 3
            // pages, and a total of 0 gives 0 pages, so page 1 counts as the last.
            int totalPage = (int)Math.Ceiling((decimal)total / (decimal)pageSize);

            //对返回的记录进行数据解析
            JToken tokenData = jObjectOld.SelectToken("Response.Data.Record");
            try
            {
                // Record may be an array of users or an array whose first element is the user
                // array; both shapes reduce to one JSON array for deserialization.
                var recordToken = tokenData is JArray && tokenData.First is JArray ? tokenData.First : tokenData;
                var strRecord = PublicFuction.CObjToStr(recordToken).Replace("\r\n", "");
                var sharereceiveprocess = Newtonsoft.Json.JsonConvert.DeserializeObject<System.Collections.Generic.List<SyncUserBasic>>(strRecord);

                foreach (var item in sharereceiveprocess)
                {
                    //入总库
                    string Sql = @"if exists (select 1 from system_Users_third where UserID =@UserID)
begin
    update system_Users_third set 
      [Account]=@Account
      ,[Password]=@Password
      ,[UserName]=@UserName
      ,[DepartmentID]=@DepartmentID
      ,[UserStatus]=@UserStatus
      ,[IsDifficulty]=@IsDifficulty
      ,[UpdateTime]=getdate()
    where [UserID]=@UserID
end
Else
begin
    insert into system_Users_third 
      (UserID
      ,[Password]
      ,[Account]
      ,[UserName]
      ,[DepartmentID]
      ,[UserStatus]
      ,[IsDifficulty]
      ,[UpdateTime],[SourceType])
    values 
(@UserID,@Password,@Account,@UserName,@DepartmentID,@UserStatus,@IsDifficulty,getdate(),0)
end";
                    // The statement above updates the row with this UserID or inserts it with
                    // SourceType 0; UpdateTime comes from the database clock in both cases. There
                    // is no transaction, so if a later user fails, earlier rows from this page
                    // stay written.
                    ParameterList pl = new ParameterList();
                    pl.addParameter("@UserID", item.UserID);
                    pl.addParameter("@Password", item.Password);
                    pl.addParameter("@Account", item.Account);
                    pl.addParameter("@UserName", item.UserName);
                    // Every user gets DefaultDepartmentID; the record's own DepartmentID is not
                    // used.
                    pl.addParameter("@DepartmentID", DefaultDepartmentID);
                    // UserStatus and IsDifficulty are ints on SyncUserBasic and are sent as their
                    // string form.
                    pl.addParameter("@UserStatus", item.UserStatus.ToString());
                    pl.addParameter("@IsDifficulty", item.IsDifficulty.ToString());
                    DataSource.Execute(Sql, pl);
                }
            }
            catch (Exception ex)
            {
                string logMessage = "[系统间数据同步]向中间表插入人员失败:" + ex.Message;
                //记录日志
                SystemOperationLog sol = new SystemOperationLog();
                sol.add(logMessage);
                return false;
            }
            // Recursion depth equals the page count: 3 pages means two nested GetInfo calls, each
            // with the same LastUpdateDatetime.
            if (totalPage > page)
            {
                page++;
                GetInfo(page, DefaultPageSize, LastUpdateDatetime);
            }
            else
            {
                //更新同步日期，以方便以后只同步新增或更新部分
                string Sql = string.Format("update System_ParamValue set ParamValue=GETDATE() where ParamTypeID='901040' and ParamValueID='6'");
                // Stamping GETDATE() after the last page makes the next run request only records
                // changed after this point.
                ParameterList pl = new ParameterList();
                DataSource.Execute(Sql, pl);

                string logMessage = "[系统间数据同步]向中间表插入人员成功";
                //记录日志
                SystemOperationLog sol = new SystemOperationLog();
                sol.add(logMessage);
            }
            return true;
        }

    }


    /// <summary>
    /// Shape of one entry in Response.Data.Record; Json.NET fills these properties by name without
    /// regard to case.
    /// </summary>
    public class SyncUserBasic
    {
        public string UserID { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public string Account { get; set; }
        public string DepartmentID { get; set; }
        public int UserStatus { get; set; }
        public int IsDifficulty { get; set; }
    }
}
