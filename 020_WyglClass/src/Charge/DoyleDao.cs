/*
 * Bridges property charge payments to outside systems: a V10 contract API, a points service, a
 * work-order service and parking-gate vendors chosen by each precinct's DzCompany setting. Payment
 * and bill events enter through SendGD, SendBillDoyle and SendDoyle. These read payment rows with
 * SQL built by string.Format, post hand-built JSON and log most requests and responses twice,
 * through the static PublicTools field t and the DBLogger dbLog. Vehicle changes enter through
 * UpdateKTAutoInfo, AddKTAutoInfo and DelKTAutoInfo. They route either to the DD helpers (a token
 * cache table and monthly car calls) or to Kt calls signed with an MD5 of the parameters in ASCII
 * key order plus the app key. Failed gate pushes are stored in DoyleLogs by AddDoyleLog and
 * replayed by DoylePostAgain, which rebuilds each request from the stored data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Net;
using System.IO;
using System.Collections.Specialized;
using System.Text.RegularExpressions;
using System.Web;
using COSystemLib;
using COSystemLib.Base;
using COSystemLib.Log;
using COSystemLib.Ado;
using System.Data;
using Newtonsoft.Json;
using System.Security;
using Newtonsoft.Json.Linq;
using static COSystemLib.Base.PublicFuction;
namespace WyglClass.Charge
{
    /// <summary>
    /// Holds no instance state; its only fields are the two static log sinks, and every method
    /// reads its configuration from system parameters or CRM_HouseInfo rows on each call.
    /// </summary>
    public class DoyleDao
    {
        public DoyleDao()
        {

        }

        /// <summary>
        /// Returns the MD5 of the UTF-8 bytes of strText as 32 uppercase hex digits. This string is
        /// the signature for the older DD gate API in SendPOST, for the vendor using
        /// parkingspacebyplate, and for the Kt fee resend in DoylePostAgain. Any exception is
        /// logged, and the method then returns an empty string.
        /// </summary>
        public string MD5Encrypt(string strText)
        {

            // The local byte array named t hides the static logger field t only inside this try
            // block, so the catch block below uses the logger again.
            try
            {

                System.Security.Cryptography.MD5 myMD5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
                //以UTF - 8编码的Byte 数组计算 MD5 散列值
                Byte[] t = System.Text.Encoding.UTF8.GetBytes(strText);
                //以UTF - 8编码的Byte 数组计算 128位的哈希值
                t = myMD5.ComputeHash(t);
                //释放对象MD5所占有的内存
                myMD5.Clear();
                // Hex digits are appended per byte, so the result is built from the 16-byte hash
                // in order.
                string sTemp = "";
                for (int i = 0; i < t.Length; i++)
                {
                    // Convert.ToString with base 16 gives lowercase digits without a leading zero,
                    // so PadLeft turns 0x0A into "0a" instead of "a"; the 16 bytes then make
                    // exactly 32 characters.
                    sTemp += Convert.ToString(t[i], 16).PadLeft(2, '0');
                }

                // After 16 padded bytes the 32-character pad changes nothing; ToUpper turns "0a"
                // into "0A", the same form GetMd5Hash32Big produces.
                return sTemp.PadLeft(32, '0').ToUpper();

            }
            catch (Exception ex)
            { t.InsertSystemLog("道尔道闸MD5转化报错:" + ex.Message); dbLog.LogMessage("道尔道闸MD5转化报错:" + ex.Message); }
            // Reached only after the try threw; callers then sign with an empty string.
            return "";

        }

        /// <summary>
        /// Database log sink shared by all instances; each outbound request and response is written
        /// here and to t.
        /// </summary>
        private static COSystemLib.Log.ILogger dbLog = new COSystemLib.Log.DBLogger();
        /// <summary>
        /// Second log sink, reached through InsertSystemLog; the pair of log calls wraps most
        /// outbound calls in this class.
        /// </summary>
        private static Obtelix.ElecInvoice.PublicTools t = new Obtelix.ElecInvoice.PublicTools();


        /// <summary>
        /// Fetches a V10 bearer token on every call, with no caching, so SendGD, SendBillDoyle and
        /// SendDoyle each request a fresh one. Parameter group 30350293 entries 1 to 4 give the
        /// base URL, user account, appid and appsecret used in the query string. Returns "" when no
        /// token can be cut from the reply.
        /// </summary>
        public string GetV10Token()
        {
            string V8Url = COSystemLib.Base.PublicFuction.CNullToStr(new COSystemLib.Ado.SystemParamValue().getParamValue("30350293", "1"));
            //财务登录名
            string UserName = COSystemLib.Base.PublicFuction.CNullToStr(new COSystemLib.Ado.SystemParamValue().getParamValue("30350293", "2"));
            //ERP应用原始编码
            string appid = COSystemLib.Base.PublicFuction.CNullToStr(new COSystemLib.Ado.SystemParamValue().getParamValue("30350293", "3"));
            //ERP系统createCode
            string appsecret = COSystemLib.Base.PublicFuction.CNullToStr(new COSystemLib.Ado.SystemParamValue().getParamValue("30350293", "4"));
    
            // The logged URL shows *** in place of appsecret, while the real request below carries
            // the actual value.
            t.InsertSystemLog("V10获取Token请求:" + V8Url + "oauth/oauth/getToken?useraccount=" + UserName + "&appid=" + appid + "&appsecret=***&timestamp=202402011641");
            dbLog.LogMessage("V10获取Token请求:" + V8Url + "oauth/oauth/getToken?useraccount=" + UserName + "&appid=" + appid + "&appsecret=***&timestamp=202402011641");
            // Url is the empty request body passed as DoPostJson's first argument; all credentials
            // travel in the query string of the second argument.
            string Url = "";
            //取正文内容
            String sb = DoHttpPost.DoPostJson(Url, V8Url + "oauth/oauth/getToken?useraccount=" + UserName + "&appid=" + appid + "&appsecret=" + appsecret + "&timestamp=202402011641");

            t.InsertSystemLog("V10获取Token返回:" + sb);
            dbLog.LogMessage("V10获取Token返回:" + sb);

            // The token is cut out of the raw reply text between token":" and "},"pageNum instead
            // of being parsed as JSON. It is found only when the token field is the last member
            // before pageNum; any other layout yields "".
            string Token = ExtractBetween(sb, "token\":\"", "\"},\"pageNum");
            t.InsertSystemLog("V10获取Token:" + Token);
            dbLog.LogMessage("V10获取Token:" + Token);
            return Token;

        }

        /// <summary>
        /// Returns the text between the first occurrence of start and the nearest following end,
        /// with both delimiters removed. For the reply {"token":"abc"},"pageNum" and the delimiters
        /// GetV10Token passes, it returns abc. start and end enter the pattern unescaped, so regex
        /// metacharacters in them keep their regex meaning.
        /// </summary>
        public static String ExtractBetween(String input, String start, String end)
        {
            String pattern = start + "[\\s\\S]*?" + end;
            Regex regex = new Regex(pattern, RegexOptions.Singleline);
            // With no match, Match.Value is empty, so the method returns "".
            Match match = regex.Match(input);
            return match.Value.Replace(start, "").Replace(end, "");
        }


        /// <summary>
        /// Signs the Kt requests. It returns the MD5 of the UTF-8 input as 32 uppercase hex digits
        /// (X2 per byte), the same text MD5Encrypt gives, but it lets exceptions reach the caller.
        /// </summary>
        public string GetMd5Hash32Big(string input)
        {

            using (System.Security.Cryptography.MD5 md5Hash = System.Security.Cryptography.MD5.Create())
            {

                byte[] bt = md5Hash.ComputeHash(Encoding.UTF8.GetBytes(input));

                // MD5 always yields 16 bytes, so this copy takes the whole hash.
                byte[] first16Bytes = new byte[16];
                Array.Copy(bt, first16Bytes, 16);

                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < first16Bytes.Length; i++)
                {
                    sb.Append(first16Bytes[i].ToString("X2"));
                }
                return sb.ToString().ToUpper();

            }

        }

        //1.过滤10位：
        public long ConvertDateTimeToLong()
        {
            // DateTime(1970,1,1) has Unspecified kind, which ToLocalTime treats as UTC, so
            // startTime is the local clock reading at the Unix epoch; at UTC+8 it is 08:00 on that
            // day. Now minus startTime is therefore the Unix time in seconds (10 digits), sent as
            // create_time and orderPayTime.
            System.DateTime startTime = System.TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
            // The cast to long drops fractional seconds.
            long time = (long)(System.DateTime.Now - startTime).TotalSeconds;
            return time;
        }
        //2.支持13位：
        public long ConvertDateTimeToLong2()
        {
            // Same epoch base as ConvertDateTimeToLong, but counted in milliseconds (13 digits).
            // Kt requests send this value as ts and include it in their signature.
            System.DateTime startTime = System.TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));

            long time = (long)(System.DateTime.Now - startTime).TotalMilliseconds;
            return time;
        }

        /// <summary>
        /// 应收款状态修改（冲销、红冲）
        /// </summary>
        /// <param name="ChargePaymentIDs"></param>
        public void SendGD(string ChargePaymentIDs, string ChargeDetailIDs = "", string chargeStatusStr = "已支付")//已支付=收款，冲销=冲销，红冲=红冲
        {
            // The whole method runs under one catch that only logs, so an exception in the V10
            // part also skips the points and work-order parts that follow it.
            try
            {
                // Parameter group 30350298 holds the points service settings read here: entry 1 is
                // the base URL, entry 2 the client id, and entry 4 an optional list of charge item
                // IDs that limits which payments are reverted.
                string V8Url = COSystemLib.Base.PublicFuction.CNullToStr(new COSystemLib.Ado.SystemParamValue().getParamValue("30350298", "1"));
                string ClientID = COSystemLib.Base.PublicFuction.CNullToStr(new COSystemLib.Ado.SystemParamValue().getParamValue("30350298", "2"));
                string ChargeItemIDs = COSystemLib.Base.PublicFuction.CNullToStr(new COSystemLib.Ado.SystemParamValue().getParamValue("30350298", "4"));

                // Same base URL entry that GetV10Token reads; an empty value disables the V10
                // part.
                string V10Url = COSystemLib.Base.PublicFuction.CNullToStr(new COSystemLib.Ado.SystemParamValue().getParamValue("30350293", "1"));//V10 Url

                // The V10 and points parts both need ChargePaymentIDs; only the work-order part
                // further down can run on ChargeDetailIDs alone.
                if (V10Url != "" && ChargePaymentIDs != "")
                {
                    // Only payments whose charge detail has a V10 contract id are reverted in V10.
                    // The left join keeps payments that have no issued bill, and for those
                    // BillUsedID is null.
                    string sql = @"select a.ID as ChargePaymentID,e.ID as BillUsedID from Wygl_Charge_ChargePayment a with(nolock) 
inner join Wygl_Charge_CustomerChargeDetail b with(nolock) on a.ChargeDetailID=b.ID
left join Bill_BillUsed e with(nolock) on e.BillNum=a.BillNo and e.BillType=a.BillType and e.BillCode=a.BillCode
where a.ID in({0}) and isnull(b.ContractIDV10,0)>0";
                    // SqlIds strips everything but digits, commas, whitespace and hyphens before
                    // the list is placed inside IN (...).
                    sql = string.Format(sql, SqlIds(ChargePaymentIDs));
                    DataTable dt = new DataTable();
                    DataSource.Query(sql, null, dt);

                    // The rewrite only applies inside this block; the points block below compares
                    // against the value passed in.
                    string v10StatusStr = chargeStatusStr;
                    // With 红冲 rewritten to 冲销红冲, a red reversal runs both blocks below: the
                    // payments are deleted first, then the bill. A plain 冲销 runs only the first
                    // block.
                    if (v10StatusStr == "红冲") v10StatusStr = "冲销红冲";

                    if (v10StatusStr.Contains("冲销"))
                    {
                        if (dt != null && dt.Rows.Count > 0)
                        {
                            // A token is requested only when there are rows to send.
                            string Token = GetV10Token();
                            if (Token != "")
                            {
                                // One deletePaymentCost call is made per payment row; each
                                // response is logged but not checked.
                                foreach (System.Data.DataRow dr in dt.Rows)
                                {
                                    // v10PaidId is the local payment ID, the same key SendDoyle
                                    // sends when it creates the payment in V10.
                                    string pars = "{\"v10PaidId\":\"" + COSystemLib.Base.PublicFuction.CNullToStr(dr["ChargePaymentID"]) + "\"}";

                                    t.InsertSystemLog("v10冲销接口请求:" + pars);
                                    dbLog.LogMessage("v10冲销接口请求:" + pars);

                                    //取正文内容
                                    String returnStr = DoHttpPost.DoPostJsonDD(pars, Token, V10Url + "contract/chargeCenter/deletePaymentCost");
                                    t.InsertSystemLog("v10冲销接口返回:" + returnStr);
                                    dbLog.LogMessage("v10冲销接口返回:" + returnStr);


                                }
                            }
                        }
                    }

                    if (v10StatusStr.Contains("红冲"))
                    {

                        if (dt != null && dt.Rows.Count > 0)
                        {
                            string Token = GetV10Token();
                            // The bill is deleted once, using the BillUsedID of the first row
                            // only, and the call is skipped when that row has no bill.
                            if (Token != "" && COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["BillUsedID"]) != "")
                            {
                                // v10BillId is the Bill_BillUsed ID, the same value SendBillDoyle
                                // sends when it reports the bill.
                                string pars = "{\"v10BillId\":\"" + COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["BillUsedID"]) + "\"}";

                                t.InsertSystemLog("v10红冲开票请求:" + pars);
                                dbLog.LogMessage("v10红冲开票请求:" + pars);

                                //取正文内容
                                String returnStr = DoHttpPost.DoPostJsonDD(pars, Token, V10Url + "contract/chargeCenter/deletePaymentBill");
                                t.InsertSystemLog("v10红冲开票返回:" + returnStr);
                                dbLog.LogMessage("v10红冲开票返回:" + returnStr);
                            }
                        }

                    }

                }

                // The points reversal tests the status as passed in, so both 冲销 and 红冲 qualify
                // here, whatever the rewrite above produced.
                if (V8Url != "" && ChargePaymentIDs != "")
                {

                    if (chargeStatusStr == "冲销" || chargeStatusStr == "红冲")
                    {

                        // The points token is fetched once and shared by all rows.
                        string scoretoken = GetScoreToken();

                        // Phone choice: for a customer with no individual record, the first
                        // |-separated part of the group's LinkPhone; otherwise the first part of
                        // MobilePhone, then HomePhone, then WorkPhone. CEILING rounds the paid
                        // amount up to whole points, so 12.30 becomes 13.
                        string sql = @"select a.ID as ChargePaymentID,CEILING(a.ChargePaid) ChargePaid,case when isnull(c.ID,0)=0 then dbo.Get_StrArrayStrOfIndex(isnull(e.LinkPhone,''),'|',1) when isnull(c.MobilePhone,'')<>'' 
                        then dbo.Get_StrArrayStrOfIndex(isnull(c.MobilePhone,''),'|',1) when isnull(c.HomePhone,'')<>'' then isnull(c.HomePhone,'') else isnull(c.WorkPhone,'') end as 'Phone' 
                        from Wygl_Charge_ChargePayment a with(nolock) 
                        inner join Wygl_Tenement_CustomerInfo b with(nolock) on a.CustomerID=b.ID
                        left join Wygl_tenement_IndividualInfo c with(nolock) on c.CustomerID=b.ID
                        left join Wygl_Tenement_GroupInfo e with(nolock) on e.CustomerID=b.ID
                        where a.ID in({0}) {1} ";


                        string SaleIDS = "";
                        // When entry 4 lists charge items, only payments for those items are
                        // reverted; when it is empty, every listed payment is.
                        if (ChargeItemIDs != "")
                        {
                            SaleIDS = " and a.ChargeItemID in(" + SqlIds(ChargeItemIDs) + ")";
                        }
                        sql = string.Format(sql, SqlIds(ChargePaymentIDs), SaleIDS);
                        DataTable dt = new DataTable();
                        DataSource.Query(sql, null, dt);

                        if (dt != null && dt.Rows.Count > 0)
                        {
                            foreach (System.Data.DataRow dr in dt.Rows)
                            {
                                string ia = COSystemLib.Base.PublicFuction.CNullToStr(dr["ChargePaymentID"]);
                                string point = COSystemLib.Base.PublicFuction.CNullToStr(dr["ChargePaid"]);
                                // sn is "V8_" plus the payment id, the same serial format
                                // SendDoyle sends to /outer/point/sync when granting points.
                                string pars = "{\"access_token\":\"" + scoretoken + "\",\"phone\":\"" + COSystemLib.Base.PublicFuction.CNullToStr(dr["Phone"]) + "\",\"create_time\":\""
                                   + ConvertDateTimeToLong() + "\",\"client_id\":\"" + ClientID + "\",\"point\":\"" + point + "\",\"sn\":\"V8_" + ia + "\"}";

                                t.InsertSystemLog("积分商城发放冲销接口请求:" + pars);
                                dbLog.LogMessage("积分商城发放冲销接口请求:" + pars);

                                //取正文内容
                                String returnStr = DoHttpPost.DoPostJson(pars, V8Url + "/outer/point/redsync");
                                t.InsertSystemLog("积分商城发放冲销接口返回:" + returnStr);
                                dbLog.LogMessage("积分商城发放冲销接口返回:" + returnStr);
                            }
                        }
                    }
                }

                // Work-order push. Parameter group 3035250510 entry 1 is its base URL, and an
                // empty value skips this part.
                string WorkOrderUrl = COSystemLib.Base.PublicFuction.CNullToStr(new COSystemLib.Ado.SystemParamValue().getParamValue("3035250510", "1"));
                if (WorkOrderUrl != "")
                {

                    string sql = "";
                    DataTable dt = new DataTable();

                    // Payment IDs take precedence: this block ends with return, so ChargeDetailIDs
                    // is used only when ChargePaymentIDs is empty.
                    if (!string.IsNullOrEmpty(ChargePaymentIDs))
                    {
                        // Only details linked to a service (ServicesID not 0) and with IsCheck=1
                        // are pushed. Grouping collapses several payments of one detail into one
                        // row.
                        sql = @"select a.PrecinctID,a.ChargeDetailID,b.ChargeSum from Wygl_Charge_ChargePayment a with(nolock)
inner join Wygl_Charge_CustomerChargedetail b with(nolock) on a.ChargeDetailID=b.ID
where a.ID in({0}) and isnull(b.ServicesID,0)<>0 and b.IsCheck=1 group by a.PrecinctID,a.ChargeDetailID,b.ChargeSum";

                        // For 已支付 the detail must also have IsPaid=2.
                        if (chargeStatusStr == "已支付")
                        {
                            sql = @"select a.PrecinctID,a.ChargeDetailID,b.ChargeSum from Wygl_Charge_ChargePayment a with(nolock)
inner join Wygl_Charge_CustomerChargedetail b with(nolock) on a.ChargeDetailID=b.ID
where a.ID in({0}) and isnull(b.ServicesID,0)<>0 and b.IsCheck=1 and b.IsPaid=2 group by a.PrecinctID,a.ChargeDetailID,b.ChargeSum";
                        }

                        sql = string.Format(sql, SqlIds(ChargePaymentIDs));
                        DataSource.Query(sql, null, dt);
                        if (dt != null && dt.Rows.Count > 0)
                        {
                            // Only the first row is sent, even when several details match.
                            // Positions 0, 1 and 2 are PrecinctID, ChargeDetailID and ChargeSum
                            // from the select. orderPayTime is the current Unix time in seconds,
                            // not the payment time.
                            string data = "{\"chargeDetailId\":\"" + dt.Rows[0][1].ToString() + "\",\"orderAmount\":\"" + dt.Rows[0][2].ToString() + "\",\"orderPayTime\":" + ConvertDateTimeToLong() + ",\"exPrecinctId\":\"" + dt.Rows[0][0].ToString() + "\",\"remark\":\"\",\"chargeStatusStr\":\"" + chargeStatusStr + "\"}";
                            dbLog.LogMessage("应收款状态修改推送工单请求：" + data);
                            t.InsertSystemLog("应收款状态修改推送工单请求：" + data);

                            //取正文内容
                            String returnStr = DoHttpPost.DoPostJson(data, WorkOrderUrl + "/api/service/paid/third/chargeUpdate");

                            dbLog.LogMessage("应收款状态修改推送工单返回：" + returnStr);
                            t.InsertSystemLog("应收款状态修改推送工单返回：" + returnStr);
                        }
                        // Returning here also skips the ChargeDetailIDs branch when no payment row
                        // matched.
                        return;
                    }

                    if (!string.IsNullOrEmpty(ChargeDetailIDs))
                    {
                        // Detail-only variant with no IsPaid filter. Its columns come straight
                        // from the detail row, in the PrecinctID, ID, ChargeSum order that the
                        // JSON builder below indexes.
                        sql = @"select b.PrecinctID,b.ID,b.ChargeSum from Wygl_Charge_CustomerChargedetail b with(nolock) 
where b.ID in({0}) and isnull(b.ServicesID,0)<>0 and b.IsCheck=1";

                        sql = string.Format(sql, SqlIds(ChargeDetailIDs));
                        DataSource.Query(sql, null, dt);
                        if (dt != null && dt.Rows.Count > 0)
                        {
                            // Same body as the payment branch, built from the first detail row.
                            string data = "{\"chargeDetailId\":\"" + dt.Rows[0][1].ToString() + "\",\"orderAmount\":\"" + dt.Rows[0][2].ToString() + "\",\"orderPayTime\":" + ConvertDateTimeToLong() + ",\"exPrecinctId\":\"" + dt.Rows[0][0].ToString() + "\",\"remark\":\"\",\"chargeStatusStr\":\"" + chargeStatusStr + "\"}";
                            dbLog.LogMessage("应收款状态修改推送工单请求：" + data);
                            t.InsertSystemLog("应收款状态修改推送工单请求：" + data);

                            //取正文内容
                            String returnStr = DoHttpPost.DoPostJson(data, WorkOrderUrl + "/api/service/paid/third/chargeUpdate");

                            dbLog.LogMessage("应收款状态修改推送工单返回：" + returnStr);
                            t.InsertSystemLog("应收款状态修改推送工单返回：" + returnStr);
                        }
                        return;
                    }
                }
            }
            catch (Exception ex)
            { t.InsertSystemLog("应收款状态修改报错:" + ex.Message); dbLog.LogMessage("应收款状态修改报错:" + ex.Message); }

        }


        /// <summary>
        /// Token获取
        /// </summary>
        /// <returns></returns>
        public string GetDDToken(string appName, string parkId, string url)
        {
            // Token lookup runs in two steps: first a cached token younger than 110 minutes from
            // System_DoyleTokenInfo, otherwise a new one from url/api/index/auth/token, which is
            // stored with InsertDDToken. Any exception, including a reply that is not JSON,
            // returns "", and callers then skip the gate call.
            try
            {
                string Token = GetDDTokenByName(appName, parkId);
                if (!string.IsNullOrEmpty(Token))
                {
                    return Token;
                }

                //只有110分钟后再取

                var pars = "{\"appName\":\"" + appName + "\",\"parkId\":\"" + parkId + "\"}";

                t.InsertSystemLog("道尔获取Token请求:" + pars);
                dbLog.LogMessage("道尔获取Token请求:" + pars);

                //取正文内容

                String returnStr = DoHttpPost.DoPostJson(pars, url + "/api/index/auth/token");
                t.InsertSystemLog("道尔获取Token返回:" + returnStr);
                dbLog.LogMessage("道尔获取Token返回:" + returnStr);

                // A successful token reply has a top-level status of "1" and the token itself in
                // data; any other status falls through to "".
                var ss = Newtonsoft.Json.Linq.JObject.Parse(returnStr);
                string status = CNullToStr(ss["status"]);
                if (status == "1")
                {
                    // The token is cached before it is returned, so later calls for the same app
                    // and park reuse it for 110 minutes.
                    InsertDDToken(appName, parkId, PublicFuction.CNullToStr(ss["data"]));
                    return CNullToStr(ss["data"]);
                }
            }
            catch
            { return ""; }
            return "";
        }

        /// <summary>
        /// 查询有效的
        /// </summary>
        /// <param name="appName"></param>
        /// <param name="parkId"></param>
        /// <returns></returns>
        public string GetDDTokenByName(string appName, string parkId)
        {
            // A row counts as valid for 110 minutes after its AddTime. top 1 has no ORDER BY, so
            // when several valid rows exist any one of them may be returned. Both values are
            // quote-escaped by SqlStr.
            string strSql = @"select top 1 Token from System_DoyleTokenInfo with(nolock) where AppName='{0}' and parkId='{1}' and dateadd(Minute,110,AddTime)>GETDATE()";
            strSql = string.Format(strSql, SqlStr(appName), SqlStr(parkId));
            DataTable dt = new DataTable();
            DataSource.Query(strSql, null, dt);
            // With no valid row the result is "", which makes GetDDToken request a new token.
            if (dt != null && dt.Rows.Count > 0)
            { return PublicFuction.CNullToStr(dt.Rows[0]["Token"]); }
            return "";
        }
        /// <summary>
        /// 新增
        /// </summary>
        /// <param name="appName"></param>
        /// <param name="parkId"></param>
        /// <returns></returns>
        public void InsertDDToken(string appName, string parkId, string token)
        {
            // The values are positional (current time, app name, park id, token), so they must
            // follow the table's column order.
            string strSql = @"insert into System_DoyleTokenInfo
select GETDATE(),'{0}','{1}','{2}'";
            strSql = string.Format(strSql, SqlStr(appName), SqlStr(parkId), SqlStr(token));

            DataSource.Execute(strSql, null);
        }



        /// <summary>
        /// 车位销户
        /// </summary>
        /// <returns></returns>
        public string MonthlyCarDel(string token, string parkId, string carNo, string url)
        {
            // Removes a plate from the DD park through the token-authenticated POST. Returns "1"
            // only when head.status is 1, and "0" on any other status, a parse failure or an
            // exception; UpdateKTAutoInfo creates the replacement card only after a "1".
            try
            {
                var pars = "{\"carNo\":\"" + carNo + "\",\"parkId\":\"" + parkId + "\"}";

                t.InsertSystemLog("道尔销户MonthlyCarDel请求:" + pars);
                dbLog.LogMessage("道尔销户MonthlyCarDel请求:" + pars);

                //取正文内容

                String returnStr = DoHttpPost.DoPostJsonDD(pars, token, url + "/api/index/monthlycar/del");
                t.InsertSystemLog("道尔销户MonthlyCarDel返回:" + returnStr);
                dbLog.LogMessage("道尔销户MonthlyCarDel返回:" + returnStr);

                var ss = Newtonsoft.Json.Linq.JObject.Parse(returnStr);
                // DD vehicle calls report their result in head.status, unlike the token call,
                // which uses a top-level status.
                string status = CNullToStr(ss["head"]["status"]);
                if (status == "1")
                { return "1"; }
            }
            catch
            { return "0"; }
            return "0";
        }


        /// <summary>
        /// 车位开户
        /// </summary>
        /// <returns></returns>
        public string MonthlyCarCreate(string token, string parkId, string carNo, string contactName, string concatPhone, string url,string carGroupName)
        {
            try
            {
                // The carport group is looked up by name (the callers pass the parking space's
                // house name) and is created when it is missing; if both steps return "",
                // carportGroupId is sent empty.
                var DDCarGroupID = DDCarGroupSearch(token, parkId, carGroupName, url);
                if (string.IsNullOrEmpty(DDCarGroupID))
                {
                    DDCarGroupID = DDCarGroupAdd(token, parkId, carGroupName, url);
                }
                //开始时间
                string startTime = DateTime.Now.AddDays(-2).ToString("yyyy-MM-dd HH:mm:ss");
                //结束时间
                string endTime = DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd HH:mm:ss");

                // The card is opened as card type 11 with zero balance, pay type 0 and a one-day
                // window from two days ago to one day ago. SendDoyle sets the paid period later
                // through MonthlyCarNewDate.
                var pars = "{\"carNo\":\"" + carNo + "\",\"parkId\":\"" + parkId + "\",\"cardTypeId\":\"11\",\"startTime\":\"" + startTime + "\",\"endTime\":\"" + endTime + "\",\"balanceMoney\":\"0\",\"payType\":\"0\",\"contactName\":\"" + contactName + "\",\"concatPhone\":\"" + concatPhone + "\",\"carportGroupId\":\"" + DDCarGroupID + "\"}";

                t.InsertSystemLog("道尔开户MonthlyCarCreate请求:" + pars);
                dbLog.LogMessage("道尔开户MonthlyCarCreate请求:" + pars);

                //取正文内容
                String returnStr = DoHttpPost.DoPostJsonDD(pars, token, url + "/api/index/monthlycar/create");
                t.InsertSystemLog("道尔开户MonthlyCarCreate返回:" + returnStr);
                dbLog.LogMessage("道尔开户MonthlyCarCreate返回:" + returnStr);

                var ss = Newtonsoft.Json.Linq.JObject.Parse(returnStr);
                string status = CNullToStr(ss["head"]["status"]);
                if (status == "1")
                { return "1"; }
            }
            catch
            { return "0"; }
            return "0";
        }
        /// <summary>
        /// 查询车辆所属组
        /// </summary>
        /// <returns></returns>
        public string DDCarGroupSearch(string token, string parkId, string carPortName, string url)
        {
            // Returns objectId of the first group in body.list for the given group name and park.
            // A status other than 1, an empty list (where indexing [0] throws) or a parse failure
            // all return "".
            try
            {
                var pars = "{\"carportGroupName\":\"" + carPortName + "\",\"parkId\":\"" + parkId + "\"}";

                t.InsertSystemLog("道尔车位组信息查询get请求:" + pars);
                dbLog.LogMessage("道尔车位组信息查询get请求:" + pars);

                //取正文内容
                String returnStr = DoHttpPost.DoPostJsonDD(pars, token, url + "/api/index/group/get");
                t.InsertSystemLog("道尔车位组信息查询get返回:" + returnStr);
                dbLog.LogMessage("道尔车位组信息查询get返回:" + returnStr);

                var ss = Newtonsoft.Json.Linq.JObject.Parse(returnStr);
                string status = CNullToStr(ss["head"]["status"]);
                if (status == "1")
                {
                    return CNullToStr(ss["body"]["list"][0]["objectId"]);
                }
                else
                { return ""; }
            }
            catch
            { return ""; }
        }



        public string DDCarGroupAdd(string token, string parkId, string carPortName, string url)
        {
            // Creates a carport group of one space with fullHold 1 and returns body as text, which
            // MonthlyCarCreate uses as the group id; failures return "".
            try
            {
                var pars = "{\"carportGroupName\":\"" + carPortName + "\",\"parkId\":\"" + parkId + "\",\"carportNumber\":1,\"fullHold\":1}";

                t.InsertSystemLog("道尔车位组信息新增Save请求:" + pars);
                dbLog.LogMessage("道尔车位组信息新增Save请求:" + pars);

                //取正文内容
                String returnStr = DoHttpPost.DoPostJsonDD(pars, token, url + "/api/index/group/save");
                t.InsertSystemLog("道尔车位组信息新增Save返回:" + returnStr);
                dbLog.LogMessage("道尔车位组信息新增Save返回:" + returnStr);

                var ss = Newtonsoft.Json.Linq.JObject.Parse(returnStr);
                string status = CNullToStr(ss["head"]["status"]);
                if (status == "1")
                {
                    return CNullToStr(ss["body"]);
                }
                else
                { return ""; }
            }
            catch
            { return ""; }
        }

        /// <summary>
        /// 月租车续期
        /// </summary>
        /// <returns></returns>
        public string MonthlyCarNewDate(string token, string parkId, string carNo, string calcStartdate, string calcEndDate, decimal balanceMoney, int payType, string url)
        {
            // Renews a DD monthly car. yyyy-MM-dd dates become full-day bounds, so a period from
            // day A to day B covers A 00:00:00 to B 23:59:59. balanceMoney and payType are sent as
            // strings. Returns "1" when head.status is 1, otherwise "0".
            try
            {
                // Both dates must arrive without a time part, or the appended time duplicates one.
                calcStartdate = calcStartdate + " 00:00:00";
                calcEndDate = calcEndDate + " 23:59:59";

                var pars = "{\"carNo\":\"" + carNo + "\",\"parkId\":\"" + parkId + "\",\"newStartTime\":\"" + calcStartdate + "\",\"newEndTime\":\"" + calcEndDate + "\",\"balanceMoney\":\"" + balanceMoney + "\",\"payType\":\"" + payType + "\"}";

                t.InsertSystemLog("道尔月租车续期5.0请求:" + pars);
                dbLog.LogMessage("道尔月租车续期5.0请求:" + pars);

                //取正文内容
                String returnStr = DoHttpPost.DoPostJsonDD(pars, token, url + "/api/index/monthlycar/newdate");
                t.InsertSystemLog("道尔月租车续期5.0返回:" + returnStr);
                dbLog.LogMessage("道尔月租车续期5.0返回:" + returnStr);

                var ss = Newtonsoft.Json.Linq.JObject.Parse(returnStr);
                string status = CNullToStr(ss["head"]["status"]);
                if (status == "1")
                { return "1"; }
            }
            catch
            { return "0"; }
            return "0";
        }

        #region 科拓车辆接口
        /// <summary>
        /// 车辆信息修改
        /// </summary>
        /// <param name="newAutoID"></param>
        /// <param name="ownerCar"></param>
        /// <param name="mobilePhone"></param>
        /// <param name="oldAutoID"></param>
        public void UpdateKTAutoInfo(string oldAutoID, string newAutoID, string ownerCar, string mobilePhone, string HouseID, long ParkingSpaceID)
        {
            // Replaces plate oldAutoID with newAutoID on a parking space at the gate of HouseID's
            // precinct. The query reads the precinct's gate settings through {0} and the parking
            // space's name through {1}; the DD path uses that name as its carport group. The Kt
            // path reads DzID, DzUrl, DzSign and DzCompanyID by index 1 to 4, so the select order
            // matters.
            string sqlStr = @"select DzCompany,DzID,DzUrl,DzSign,DzCompanyID,DzUrl2,DzID2,DzAppName,(select HouseName from Crm_HouseInfo with(nolock) where ID={1}) HouseName
from CRM_HouseInfo where ID in(
select PrecinctID from CRM_HouseInfo where ID={0})";
            // HouseID passes through SqlIds; ParkingSpaceID is a long and is formatted directly.
            sqlStr = string.Format(sqlStr, SqlIds(HouseID), ParkingSpaceID);
            DataTable dt = new DataTable();
            DataSource.Query(sqlStr, null, dt);

            if (dt != null && dt.Rows.Count > 0)
            {
                // The two vendor checks are independent Contains tests on DzCompany; a value that
                // matches neither does nothing.
                string DzCompany = CNullToStr(dt.Rows[0][0]);

                if (DzCompany.Contains("道尔"))
                {
                    // The DD path has its own catch, so its errors are logged and the Kt check
                    // below still runs.
                    try
                    {
                        string parkId = CNullToStr(dt.Rows[0]["DzID2"]);
                        string url = CNullToStr(dt.Rows[0]["DzUrl2"]);
                        string appName = CNullToStr(dt.Rows[0]["DzAppName"]);
                        string carGroupName = CNullToStr(dt.Rows[0]["HouseName"]);
                        var Token = GetDDToken(appName, parkId, url);
                        if (Token != "")
                        {
                            //道尔先删除原来接口
                            string returnStr = MonthlyCarDel(Token, parkId, oldAutoID, url);

                            //删除成功，才新增
                            if (returnStr == "1")
                            {
                                // The create follows the delete only when the delete returned "1";
                                // after a failed delete the old plate stays on the gate and the
                                // new plate is not added.
                                MonthlyCarCreate(Token, parkId, newAutoID, ownerCar, mobilePhone, url, carGroupName);
                            }
                        }
                    }
                    catch (Exception ex)
                    { t.InsertSystemLog("道尔修改车位信息报错:" + ex.Message); dbLog.LogMessage("道尔修改车位信息报错:" + ex.Message); }
                }

                if (DzCompany.Contains("科拓"))
                {
                    // GetAutoIDS returns "other plates|record id" for the space, leaving out
                    // newAutoID. When other plates exist, the whole card is edited in update mode,
                    // with the other plates listed first and newAutoID last, an order that
                    // AddKTAutoInfoEdit relies on.
                    string AutoIDS = GetAutoIDS(ParkingSpaceID, newAutoID);

                    string editList = AutoIDS.Split('|')[0];
                    if (editList != "")
                    {
                        AddKTAutoInfoEdit(editList + "," + newAutoID, ownerCar, mobilePhone, HouseID, ParkingSpaceID, "update", oldAutoID);
                        return;
                    }
                    else
                    {
                        // Single-plate case: the card is found through the old plate, and that
                        // plate is then swapped with modifyCarCardNo.
                        string parkId = CNullToStr(dt.Rows[0][1]);
                        string url = CNullToStr(dt.Rows[0][2]);
                        string appKey = CNullToStr(dt.Rows[0][3]);
                        string appID = CNullToStr(dt.Rows[0][4]);

                        // ts is epoch milliseconds, and reqId is the first 16 hex characters of a
                        // new GUID, so each call gets a fresh request id.
                        string ts = ConvertDateTimeToLong2().ToString();
                        string reqId = System.Guid.NewGuid().ToString().Replace("-", "").Substring(0, 16);

                        // The signed text lists the request parameters in ASCII key order as
                        // key=value joined by &, followed by & and the app key (DzSign); its MD5
                        // becomes key. A request value changed here without the same change in the
                        // body makes the signature mismatch.
                        string queryStr = "parkId=" + parkId + "&plateNo=" + oldAutoID + "&reqId=" + reqId + "&serviceCode=getCarCardInfo&ts=" + ts + "&" + appKey;
                        string key = GetMd5Hash32Big(queryStr);
                        KtCarSearch car = new KtCarSearch
                        {
                            appId = appID,
                            ts = ts,
                            key = key,
                            plateNo = oldAutoID,
                            parkId = parkId,
                            reqId = reqId,
                            serviceCode = "getCarCardInfo"
                        };
                        string par = JsonConvert.SerializeObject(car);

                        t.InsertSystemLog("科拓修改车位信息查询请求:" + par);
                        dbLog.LogMessage("科拓修改车位信息查询请求:" + par);

                        //取正文内容
                        String returnStr = DoHttpPost.DoPostJsonKT(par, url + "/api/wec/GetCarCardInfo");
                        t.InsertSystemLog("科拓修改车位信息查询返回:" + returnStr);
                        dbLog.LogMessage("科拓修改车位信息查询返回:" + returnStr);

                        KtReturn kt = JsonConvert.DeserializeObject<KtReturn>(returnStr);

                        // resCode "0" with a non-empty data string means a card exists; data is
                        // itself JSON text and is parsed again.
                        if (kt.resCode == "0" && CNullToStr(kt.data) != "")
                        {
                            JObject data = JObject.Parse(kt.data);
                            string cardId = CNullToStr(data["cardId"]);

                            // carLotList arrives as a JSON array, so it is wrapped in an object
                            // before JObject.Parse. Only the first lot and the first plate entry
                            // are read.
                            string areaJson = "{\"carLotList\":" + CNullToStr(data["carLotList"]) + "}";
                            var carLotList = JObject.Parse(areaJson);
                            string carType = CNullToStr(carLotList["carLotList"][0]["carType"]);
                            string areaId = CNullToStr(carLotList["carLotList"][0]["areaId"]);


                            string plateNoInfoJson = "{\"plateNoInfo\":" + CNullToStr(data["plateNoInfo"]) + "}";
                            var plateNoInfoObj = JObject.Parse(plateNoInfoJson);
                            string etcNo = CNullToStr(plateNoInfoObj["plateNoInfo"][0]["etcNo"]);
                            // id, the plate entry id of the first plate, is used both as the lot
                            // id and as the id of the plate being replaced.
                            string id = CNullToStr(plateNoInfoObj["plateNoInfo"][0]["id"]);

                            List<string> areaIds = new List<string>();
                            areaIds.Add(areaId);

                            // areaName keeps its initial value only when reading the field throws.
                            string areaName = "地面";
                            try
                            {
                                areaName = CNullToStr(carLotList["carLotList"][0]["areaName"]);
                            }
                            catch
                            { areaName = "地面"; }
                            string lotCount = CNullToStr(carLotList["carLotList"][0]["lotCount"]);
                            string lotName = CNullToStr(carLotList["carLotList"][0]["lotName"]);

                            // The signed request needs a user: an unset SystemUsers.UserID becomes
                            // "1" and an empty user name becomes "admin".
                            string userId = CNullToInt(SystemUsers.UserID) == 0 ? "1" : SystemUsers.UserID.ToString();
                            string userName = CNullToStr(SystemUsers.UserName) == "" ? "admin" : CNullToStr(SystemUsers.UserName);

                            string sequence = "1";

                            // carType is always "1" in the request, whatever type the card
                            // reported.
                            CarLot ak = new CarLot()
                            {
                                id = id,
                                areaId = areaIds,
                                areaName = areaName,
                                carType = "1",
                                lotCount = lotCount,
                                lotName = lotName,
                                sequence = sequence
                            };

                            List<CarLot> ak2 = new List<CarLot>();
                            ak2.Add(ak);

                            CardInfo ci = new CardInfo()
                            {
                                cardID = cardId,
                                tel = mobilePhone,
                                useName = ownerCar
                            };

                            PlateNoInfo pi = new PlateNoInfo()
                            {
                                etcNo = etcNo,
                                id = id,
                                plateNo = newAutoID
                            };
                            List<PlateNoInfo> pi2 = new List<PlateNoInfo>();
                            pi2.Add(pi);


                            // Each Kt call gets its own ts and reqId, and the signature is
                            // recomputed with serviceCode modifyCarCardNo plus userId and
                            // userName.
                            ts = ConvertDateTimeToLong2().ToString();
                            reqId = System.Guid.NewGuid().ToString().Replace("-", "").Substring(0, 16);

                            queryStr = "parkId=" + parkId + "&reqId=" + reqId + "&serviceCode=modifyCarCardNo&ts=" + ts + "&userId=" + userId + "&userName=" + userName + "&" + appKey;
                            string key2 = GetMd5Hash32Big(queryStr);
                            KtModifyCarInfo kci = new KtModifyCarInfo
                            {
                                appId = appID,
                                carLotList = ak2,
                                cardInfo = ci,
                                key = key2,
                                parkId = parkId,
                                plateNoInfo = pi2,
                                reqId = reqId,
                                serviceCode = "modifyCarCardNo",
                                ts = ts,
                                userId = userId,
                                userName = userName
                            };

                            string par2 = JsonConvert.SerializeObject(kci);
                            t.InsertSystemLog("科拓修改车位信息修改Modify请求:" + par2);
                            dbLog.LogMessage("科拓修改车位信息修改Modify请求:" + par2);

                            //取正文内容
                            String returnStr2 = DoHttpPost.DoPostJsonKT(par2, url + "/api/wec/ModifyCarCardNo");
                            t.InsertSystemLog("科拓修改车位信息修改Modify返回:" + returnStr2);
                            dbLog.LogMessage("科拓修改车位信息修改Modify返回:" + returnStr2);
                        }
                        else
                        {
                            // The lookup succeeded but no card exists, so the new plate is
                            // registered as a new card; any other resCode does nothing.
                            if (kt.resCode == "0") //没查到新增
                            {
                                AddKTAutoInfo(newAutoID, ownerCar, mobilePhone, HouseID, ParkingSpaceID);
                            }

                        }
                    }
                }
            }

        }


        public string GetAutoIDS(long ParkingSpaceID, string AutoID)
        {
            // First column: the comma-joined AutoIDs of in-use records on the space other than
            // AutoID, built with FOR XML PATH, with STUFF removing the leading comma; it is NULL
            // when there are none. Second column: the ID of any record on the space with a
            // different plate, in use or not. Example: in-use plates A and B with AutoID C give
            // "A,B|id".
            string sqlStr = @"SELECT STUFF((SELECT ',' + AutoID 
FROM Wygl_Tenement_AutoRecord e2 with(nolock)
WHERE e2.IsUsing=1 and e2.ParkingSpaceID={0} and e2.AutoID<>'{1}'
FOR XML PATH('')), 1, 1, '') AS AutoIDS,(select top 1 ID from Wygl_Tenement_AutoRecord with(nolock) where ParkingSpaceID={0} and AutoID<>'{1}') AutoID";
            sqlStr = string.Format(sqlStr, ParkingSpaceID, SqlStr(AutoID));
            DataTable dt = new DataTable();
            DataSource.Query(sqlStr, null, dt);

            if (dt != null && dt.Rows.Count > 0)
            {
                // CNullToStr turns a NULL list into "", which callers test to choose between
                // editing a shared card and handling a single plate.
                return CNullToStr(dt.Rows[0][0]) + "|" + CNullToStr(dt.Rows[0][1]);
            }
            return "";
        }


        /// <summary>
        /// 科拓车辆修改（替换）
        /// </summary>
        /// <param name="newAutoID"></param>
        /// <param name="ownerCar"></param>
        /// <param name="mobilePhone"></param>
        public void AddKTAutoInfoEdit(string newAutoID, string ownerCar, string mobilePhone, string HouseID,
          long ParkingSpaceID, string ModeType = "", string nOldAutoID = "")
        {
            // newAutoID is a comma list in which callers put the existing plates first and the
            // plate being added, updated or removed last. ModeType add appends plates the card
            // lacks, update gives nOldAutoID's entry the last plate, and del blanks the last
            // plate. ParkingSpaceID 0 does nothing.
            string HouseName = "";
            if (ParkingSpaceID == 0) { } else
            {

                #region 兼容8.3.8上线通道表别修改版本
                // Same precinct settings query as AddKTAutoInfo but without the house name;
                // indexes 1 to 4 are DzID, DzUrl, DzSign and DzCompanyID. Only the Kt vendor is
                // handled in this method.
                string sqlStr = @"select DzCompany,DzID,DzUrl,DzSign,DzCompanyID,DzID2,DzUrl2,DzAppName
from CRM_HouseInfo where ID in(
select PrecinctID from CRM_HouseInfo where ID={0})";
                sqlStr = string.Format(sqlStr, SqlIds(HouseID));
                DataTable dt = new DataTable();
                DataSource.Query(sqlStr, null, dt);
                if (dt != null && dt.Rows.Count > 0)
                {
                    string DzCompany = CNullToStr(dt.Rows[0][0]);

                    if (DzCompany.Contains("科拓"))
                    {

                        string newAutoIDStr = newAutoID;//原ID
                        string parkId = CNullToStr(dt.Rows[0][1]);
                        string url = CNullToStr(dt.Rows[0][2]);
                        string appKey = CNullToStr(dt.Rows[0][3]);
                        string appID = CNullToStr(dt.Rows[0][4]);

                        string ts = ConvertDateTimeToLong2().ToString();
                        string reqId = System.Guid.NewGuid().ToString().Replace("-", "").Substring(0, 16);

                        // The card is found through the first listed plate, which is already
                        // registered, not through the plate being changed.
                        string plateNo = newAutoID.Split(',')[0];

                        string queryStr = "parkId=" + parkId + "&plateNo=" + plateNo + "&reqId=" + reqId + "&serviceCode=getCarCardInfo&ts=" + ts + "&" + appKey;
                        string key = GetMd5Hash32Big(queryStr);
                        KtCarSearch car = new KtCarSearch
                        {
                            appId = appID,
                            ts = ts,
                            key = key,
                            plateNo = plateNo,
                            parkId = parkId,
                            reqId = reqId,
                            serviceCode = "getCarCardInfo"
                        };
                        string par = JsonConvert.SerializeObject(car);

                        t.InsertSystemLog("科拓2.2.2固定车查询接口查询请求:" + par);
                        dbLog.LogMessage("科拓2.2.2固定车查询接口查询请求:" + par);

                        //取正文内容
                        String returnStr = DoHttpPost.DoPostJsonKT(par, url + "/api/wec/GetCarCardInfo");
                        t.InsertSystemLog("科拓2.2.2固定车查询接口查询返回:" + returnStr);
                        dbLog.LogMessage("科拓2.2.2固定车查询接口查询返回:" + returnStr);

                        KtReturn kt = JsonConvert.DeserializeObject<KtReturn>(returnStr);
                        if (kt.resCode == "0" && CNullToStr(kt.data) != "")
                        {
                            var fff = JObject.Parse(kt.data);
                            string cardId = CNullToStr(fff["cardId"]);

                            string fullCarNoStr = CNullToStr(fff["fullCarNoStr"]);

                            string areaJson = "{\"carLotList\":" + CNullToStr(fff["carLotList"]) + "}";
                            var carLotList = JObject.Parse(areaJson);
                            string carType = CNullToStr(carLotList["carLotList"][0]["carType"]);
                            string areaId = CNullToStr(carLotList["carLotList"][0]["areaId"]);

                            string plateNoInfoJson = "{\"plateNoInfo\":" + CNullToStr(fff["plateNoInfo"]) + "}";
                            var plateNoInfoObj = JObject.Parse(plateNoInfoJson);
                            string etcNo = CNullToStr(plateNoInfoObj["plateNoInfo"][0]["etcNo"]);
                            string id = CNullToStr(plateNoInfoObj["plateNoInfo"][0]["id"]);

                            // fullCarNoStr lists every plate on the card. Its count sizes kList,
                            // the id and plate pairs taken by position from plateNoInfo.
                            int iCount = fullCarNoStr.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Length;
                            List<KtCarInfo> kList = new List<KtCarInfo>();
                            for (int i = 0; i < iCount; i++)
                            {
                                KtCarInfo kt2 = new KtCarInfo
                                {
                                    id = CNullToStr(plateNoInfoObj["plateNoInfo"][i]["id"]),
                                    plateNo = CNullToStr(plateNoInfoObj["plateNoInfo"][i]["plateNo"])
                                };
                                kList.Add(kt2);
                            }

                            List<string> areaIds = new List<string>();
                            areaIds.Add(areaId);

                            string areaName = "地面";
                            try
                            {
                                areaName = CNullToStr(carLotList["carLotList"][0]["areaName"]);
                            }
                            catch
                            { areaName = "地面"; }
                            string lotCount = CNullToStr(carLotList["carLotList"][0]["lotCount"]);
                            // HouseName takes the card's current lot name so the edit keeps it,
                            // unless del clears it below.
                            HouseName = CNullToStr(carLotList["carLotList"][0]["lotName"]);

                            string userId = CNullToInt(SystemUsers.UserID) == 0 ? "1" : SystemUsers.UserID.ToString();
                            string userName = CNullToStr(SystemUsers.UserName) == "" ? "admin" : CNullToStr(SystemUsers.UserName);

                            // lotCount is sent as 1 whatever value the card holds.
                            lotCount = "1";

                            // A delete sends an empty area name and lot name; below, it also
                            // blanks sequence and etcNo.
                            if (ModeType == "del")
                            {
                                areaName = "";
                                carType = "";
                                HouseName = "";
                            }

                            CarLot ak = new CarLot()
                            {
                                id = id,
                                areaId = areaIds,
                                areaName = areaName,
                                carType = "1",
                                lotCount = lotCount,
                                lotName = HouseName,
                                sequence = "1"
                            };

                            // These run after the lot is built, so sequence is blanked on the lot
                            // object, while the cleared etcNo affects only the plate entries added
                            // below.
                            if (ModeType == "del")
                            {
                                ak.sequence = "";
                                carType = "";
                                etcNo = "";
                            }

                            List<CarLot> ak2 = new List<CarLot>();
                            ak2.Add(ak);

                            CardInfo ci = new CardInfo()
                            {
                                cardID = cardId,
                                tel = mobilePhone,
                                useName = ownerCar
                            };

                            List<PlateNoInfo> pi2 = new List<PlateNoInfo>();

                            //上传全部制定车位
                            int iCount2 = newAutoID.Split(',').Length;
                            // In add mode, each listed plate not found in fullCarNoStr is sent
                            // with an empty id, which marks it as new; the check is a substring
                            // test on the comma list.
                            for (int i = 0; i < iCount2; i++)
                            {
                                string plateNo2 = newAutoID.Split(',')[i];
                                if (ModeType == "add")
                                {
                                    if (!fullCarNoStr.Contains(plateNo2))
                                    {
                                        PlateNoInfo pi = new PlateNoInfo()
                                        {
                                            etcNo = etcNo,
                                            id = "",
                                            plateNo = plateNo2
                                        };
                                        pi2.Add(pi);
                                    }
                                }
                            }

                            t.InsertSystemLog("科拓2.2.2固定车查询接口查询返回4:" + id);
                            dbLog.LogMessage("科拓2.2.2固定车查询接口查询返回4:" + id);

                            // update and del send one entry with an existing id. For update, it is
                            // nOldAutoID's id with the last listed plate as the new number; for
                            // del, it is the last plate's id with an empty number. Find returns
                            // null when the plate is not on the card, and .id then throws to the
                            // caller.
                            if (ModeType == "update" || ModeType == "del")
                            {
                                if (ModeType == "update")
                                { id = kList.Find(i => i.plateNo == nOldAutoID).id; }
                                else
                                {
                                    id = kList.Find(i => i.plateNo == newAutoID.Split(',')[iCount2 - 1]).id;
                                }
                                PlateNoInfo pi = new PlateNoInfo();
                                pi.etcNo = etcNo;
                                pi.id = id;
                                pi.plateNo = newAutoID.Split(',')[iCount2 - 1];
                                if (ModeType == "del") { pi.plateNo = ""; }
                                pi2.Add(pi);
                            }

                            t.InsertSystemLog("科拓2.2.2固定车查询接口查询返回5:" + id);
                            dbLog.LogMessage("科拓2.2.2固定车查询接口查询返回5:" + id);

                            // Fresh reqId and ts for the modify call. The signature covers only
                            // the scalar fields parkId, reqId, serviceCode, ts, userId and
                            // userName, not the lot, card or plate lists.
                            reqId = System.Guid.NewGuid().ToString().Replace("-", "").Substring(0, 16);
                            ts = ConvertDateTimeToLong2().ToString();

                            queryStr = "parkId=" + parkId + "&reqId=" + reqId + "&serviceCode=modifyCarCardNo&ts=" + ts + "&userId=" + userId + "&userName=" + userName + "&" + appKey;
                            string key2 = GetMd5Hash32Big(queryStr);
                            KtModifyCarInfo kci = new KtModifyCarInfo
                            {
                                appId = appID,
                                carLotList = ak2,
                                cardInfo = ci,
                                key = key2,
                                parkId = parkId,
                                plateNoInfo = pi2,
                                reqId = reqId,
                                serviceCode = "modifyCarCardNo",
                                ts = ts,
                                userId = userId,
                                userName = userName
                            };

                            t.InsertSystemLog("科拓2.2.2固定车查询接口查询返回6:" + id);
                            dbLog.LogMessage("科拓2.2.2固定车查询接口查询返回6:" + id);

                            string par2 = JsonConvert.SerializeObject(kci);
                            t.InsertSystemLog("科拓修改车位信息修改Modify请求:" + par2);
                            dbLog.LogMessage("科拓修改车位信息修改Modify请求:" + par2);

                            //取正文内容
                            String returnStr2 = DoHttpPost.DoPostJsonKT(par2, url + "/api/wec/ModifyCarCardNo");
                            t.InsertSystemLog("科拓修改车位信息修改Modify返回:" + returnStr2);
                            dbLog.LogMessage("科拓修改车位信息修改Modify返回:" + returnStr2);
                        }
                        else if (ModeType != "del")
                        {
                            // No existing card and not a delete: the area is queried and a new card
                            // is added with every listed plate.
                            reqId = System.Guid.NewGuid().ToString().Replace("-", "").Substring(0, 16);
                            ts = ConvertDateTimeToLong2().ToString();
                            // getParkingPlaceArea is signed over parkId, reqId, serviceCode and ts
                            // only.
                            queryStr = "parkId=" + parkId + "&reqId=" + reqId + "&serviceCode=getParkingPlaceArea&ts=" + ts + "&" + appKey;
                            key = GetMd5Hash32Big(queryStr);
                            KTPublic areaSearch = new KTPublic
                            {
                                appId = appID,
                                ts = ts,
                                key = key,
                                parkId = parkId,
                                reqId = reqId,
                                serviceCode = "getParkingPlaceArea"
                            };
                            par = JsonConvert.SerializeObject(areaSearch);
                            //1.先查询出区域编号


                            t.InsertSystemLog("科拓新增车位信息查询GetParkingPlaceArea请求:" + par);
                            dbLog.LogMessage("科拓新增车位信息查询GetParkingPlaceArea请求:" + par);

                            //取正文内容
                            returnStr = DoHttpPost.DoPostJsonKT(par, url + "/api/wec/GetParkingPlaceArea");
                            t.InsertSystemLog("科拓新增车位信息查询GetParkingPlaceArea返回:" + returnStr);
                            dbLog.LogMessage("科拓新增车位信息查询GetParkingPlaceArea返回:" + returnStr);

                            kt = JsonConvert.DeserializeObject<KtReturn>(returnStr);
                            if (kt.resCode == "0" && CNullToStr(kt.data) != "")
                            {


                                //2.新增车辆
                                var data = JObject.Parse(kt.data);
                                // The first area returned is used, and its code becomes the only
                                // areaId.
                                string areaCode = CNullToStr(data["areaInfo"][0]["areaCode"]);
                                List<string> areaIds = new List<string>();
                                areaIds.Add(areaCode);
                                string areaName = "";

                                try
                                {
                                    areaName = CNullToStr(data["areaInfo"][0]["areaName"]);
                                }
                                catch
                                { areaName = "地面"; }

                                string lotCount = "1";

                                //通过房屋ID查询房屋名称
                                string strSql2 = "select HouseName from Crm_HouseInfo where ID=" + ParkingSpaceID.ToString();

                                // The lot name is the parking space's HouseName, looked up by
                                // ParkingSpaceID; with no row it stays empty.
                                DataTable dt2 = new DataTable();
                                DataSource.Query(strSql2, null, dt2);
                                if (dt2 != null && dt2.Rows.Count > 0)
                                {
                                    HouseName = CNullToStr(dt2.Rows[0][0]);
                                }

                                string userId = CNullToInt(SystemUsers.UserID) == 0 ? "1" : SystemUsers.UserID.ToString();
                                string userName = CNullToStr(SystemUsers.UserName) == "" ? "admin" : CNullToStr(SystemUsers.UserName);

                                CarLot ak = new CarLot()
                                {
                                    areaId = areaIds,
                                    areaName = areaName,
                                    carType = "1",
                                    lotCount = lotCount,
                                    lotName = HouseName,
                                    sequence = "1"
                                };
                                List<CarLot> ak2 = new List<CarLot>();
                                ak2.Add(ak);

                                // A new card has no cardID; cardName and useName both take the
                                // owner name.
                                CardInfo ci = new CardInfo()
                                {
                                    tel = mobilePhone,
                                    useName = ownerCar,
                                    cardName = ownerCar
                                };
                                List<PlateNoInfo> pi2 = new List<PlateNoInfo>();
                                // Every plate in the original list goes onto the new card, each
                                // without an id or etcNo.
                                int iCount2 = newAutoIDStr.Split(',').Length;
                                for (int i = 0; i < iCount2; i++)
                                {
                                    PlateNoInfo pi = new PlateNoInfo();
                                    pi.plateNo = newAutoIDStr.Split(',')[i];
                                    pi2.Add(pi);
                                }
                                reqId = System.Guid.NewGuid().ToString().Replace("-", "").Substring(0, 16);
                                ts = ConvertDateTimeToLong2().ToString();

                                // addCarCardNo is signed in the same way as modifyCarCardNo,
                                // including userId and userName.
                                queryStr = "parkId=" + parkId + "&reqId=" + reqId + "&serviceCode=addCarCardNo&ts=" + ts + "&userId=" + userId + "&userName=" + userName + "&" + appKey;
                                string key2 = GetMd5Hash32Big(queryStr);
                                KtModifyCarInfo kci = new KtModifyCarInfo
                                {
                                    appId = appID,
                                    carLotList = ak2,
                                    cardInfo = ci,
                                    key = key2,
                                    parkId = parkId,
                                    plateNoInfo = pi2,
                                    reqId = reqId,
                                    serviceCode = "addCarCardNo",
                                    ts = ts,
                                    userId = userId,
                                    userName = userName
                                };
                                string par2 = JsonConvert.SerializeObject(kci);

                                t.InsertSystemLog("科拓新增车位信息addCarCardNo请求:" + par2);
                                dbLog.LogMessage("科拓新增车位信息addCarCardNo请求:" + par2);

                                //取正文内容
                                String returnStr2 = DoHttpPost.DoPostJsonKT(par2, url + "/api/wec/AddCarCardNo");
                                t.InsertSystemLog("科拓新增车位信息addCarCardNo返回:" + returnStr2);
                                dbLog.LogMessage("科拓新增车位信息addCarCardNo返回:" + returnStr2);

                            }
                        }

                    }
                }
                #endregion
            }

        }

        /// <summary>
        /// 科拓车辆新增
        /// </summary>
        /// <param name="newAutoID"></param>
        /// <param name="ownerCar"></param>
        /// <param name="mobilePhone"></param>
        public void AddKTAutoInfo(string newAutoID, string ownerCar, string mobilePhone, string HouseID, long ParkingSpaceID)
        {
            // Registers newAutoID on parking space ParkingSpaceID at the gate of HouseID's
            // precinct; ParkingSpaceID 0 does nothing.
            string HouseName = "";
            if (ParkingSpaceID == 0) { } else
            {
                // {1} supplies the parking space name, which the DD path uses as the carport group
                // name. The Kt path reads DzID, DzUrl, DzSign and DzCompanyID by index 1 to 4.
                string sqlStr = @"select DzCompany,DzID,DzUrl,DzSign,DzCompanyID,DzID2,DzUrl2,DzAppName,(select HouseName from Crm_HouseInfo with(nolock) where ID={1}) HouseName
from CRM_HouseInfo where ID in(
select PrecinctID from CRM_HouseInfo where ID={0})";
                sqlStr = string.Format(sqlStr, SqlIds(HouseID), ParkingSpaceID);
                DataTable dt = new DataTable();
                DataSource.Query(sqlStr, null, dt);

                if (dt != null && dt.Rows.Count > 0)
                {
                    string DzCompany = CNullToStr(dt.Rows[0][0]);

                    if (DzCompany.Contains("道尔"))
                    {
                        // DD registration opens a card through MonthlyCarCreate; its errors are
                        // logged and do not stop the Kt check.
                        try
                        {
                            string parkId = CNullToStr(dt.Rows[0]["DzID2"]);
                            string url = CNullToStr(dt.Rows[0]["DzUrl2"]);
                            string appName = CNullToStr(dt.Rows[0]["DzAppName"]);
                            string carGroupName = CNullToStr(dt.Rows[0]["HouseName"]);
                            var Token = GetDDToken(appName, parkId, url);
                            if (Token != "")
                            {
                                MonthlyCarCreate(Token, parkId, newAutoID, ownerCar, mobilePhone, url, carGroupName);
                            }
                        }
                        catch (Exception ex)
                        { t.InsertSystemLog("道尔新增车位信息报错:" + ex.Message); dbLog.LogMessage("道尔新增车位信息报错:" + ex.Message); }
                    }

                    if (DzCompany.Contains("科拓"))
                    {

                        string parkId = CNullToStr(dt.Rows[0][1]);
                        string url = CNullToStr(dt.Rows[0][2]);
                        string appKey = CNullToStr(dt.Rows[0][3]);
                        string appID = CNullToStr(dt.Rows[0][4]);

                        // When the space already has other in-use plates, the new plate joins
                        // their card through AddKTAutoInfoEdit in add mode instead of getting its
                        // own card.
                        string AutoIDS = GetAutoIDS(ParkingSpaceID, newAutoID);

                        string[] AutoIDArr = AutoIDS.Split('|');

                        if (AutoIDArr[0] != "")
                        {
                            AddKTAutoInfoEdit(AutoIDArr[0] + "," + newAutoID, ownerCar, mobilePhone, HouseID, ParkingSpaceID, "add");
                            return;
                        }

                        string newAutoIDStr = newAutoID;//原ID
                        // With no other plates, the park's areas are queried and a new card is
                        // added for this plate.
                        string ts = ConvertDateTimeToLong2().ToString();
                        string reqId = System.Guid.NewGuid().ToString().Replace("-", "").Substring(0, 16);

                        string queryStr = "parkId=" + parkId + "&reqId=" + reqId + "&serviceCode=getParkingPlaceArea&ts=" + ts + "&" + appKey;
                        string key = GetMd5Hash32Big(queryStr);
                        KTPublic car = new KTPublic
                        {
                            appId = appID,
                            ts = ts,
                            key = key,
                            parkId = parkId,
                            reqId = reqId,
                            serviceCode = "getParkingPlaceArea"
                        };
                        string par = JsonConvert.SerializeObject(car);

                        t.InsertSystemLog("科拓新增车位信息查询GetParkingPlaceArea请求:" + par);
                        dbLog.LogMessage("科拓新增车位信息查询GetParkingPlaceArea请求:" + par);

                        //取正文内容
                        String returnStr = DoHttpPost.DoPostJsonKT(par, url + "/api/wec/GetParkingPlaceArea");
                        t.InsertSystemLog("科拓新增车位信息查询GetParkingPlaceArea返回:" + returnStr);
                        dbLog.LogMessage("科拓新增车位信息查询GetParkingPlaceArea返回:" + returnStr);

                        KtReturn kt = JsonConvert.DeserializeObject<KtReturn>(returnStr);
                        if (kt.resCode == "0" && CNullToStr(kt.data) != "")
                        {

                            JObject data = JObject.Parse(kt.data);
                            // Only the first area is used.
                            string areaCode = CNullToStr(data["areaInfo"][0]["areaCode"]);

                            List<string> areaIds = new List<string>();
                            areaIds.Add(areaCode);
                            string areaName = "";


                            try
                            {
                                areaName = CNullToStr(data["areaInfo"][0]["areaName"]);
                            }
                            catch
                            { areaName = "地面"; }

                            string lotCount = "1";

                            //通过房屋ID查询房屋名称
                            string strSql2 = "select HouseName from Crm_HouseInfo where ID=" + ParkingSpaceID.ToString();

                            // The lot name comes from the parking space's HouseName, looked up by
                            // ParkingSpaceID.
                            DataTable dt2 = new DataTable();
                            DataSource.Query(strSql2, null, dt2);
                            if (dt2 != null && dt2.Rows.Count > 0)
                            {
                                HouseName = CNullToStr(dt2.Rows[0][0]);
                            }

                            string userId = CNullToInt(SystemUsers.UserID) == 0 ? "1" : SystemUsers.UserID.ToString();
                            string userName = CNullToStr(SystemUsers.UserName) == "" ? "admin" : CNullToStr(SystemUsers.UserName);

                            CarLot ak = new CarLot()
                            {
                                areaId = areaIds,
                                areaName = areaName,
                                carType = "1",
                                lotCount = lotCount,
                                lotName = HouseName,
                                sequence = "1"
                            };
                            List<CarLot> ak2 = new List<CarLot>();
                            ak2.Add(ak);

                            CardInfo ci = new CardInfo()
                            {
                                tel = mobilePhone,
                                useName = ownerCar,
                                cardName = ownerCar
                            };

                            List<PlateNoInfo> pi2 = new List<PlateNoInfo>();
                            // newAutoID may itself be comma-separated; each part becomes a plate
                            // on the new card.
                            int iCount = newAutoIDStr.Split(',').Length;
                            for (int i = 0; i < iCount; i++)
                            {
                                PlateNoInfo pi = new PlateNoInfo();
                                pi.plateNo = newAutoIDStr.Split(',')[i];
                                pi2.Add(pi);
                            }
                            reqId = System.Guid.NewGuid().ToString().Replace("-", "").Substring(0, 16);
                            ts = ConvertDateTimeToLong2().ToString();

                            queryStr = "parkId=" + parkId + "&reqId=" + reqId + "&serviceCode=addCarCardNo&ts=" + ts + "&userId=" + userId + "&userName=" + userName + "&" + appKey;
                            string key2 = GetMd5Hash32Big(queryStr);
                            KtModifyCarInfo kci = new KtModifyCarInfo
                            {
                                appId = appID,
                                carLotList = ak2,
                                cardInfo = ci,
                                key = key2,
                                parkId = parkId,
                                plateNoInfo = pi2,
                                reqId = reqId,
                                serviceCode = "addCarCardNo",
                                ts = ts,
                                userId = userId,
                                userName = userName
                            };
                            string par2 = JsonConvert.SerializeObject(kci);

                            t.InsertSystemLog("科拓新增车位信息addCarCardNo请求:" + par2);
                            dbLog.LogMessage("科拓新增车位信息addCarCardNo请求:" + par2);

                            //取正文内容
                            String returnStr2 = DoHttpPost.DoPostJsonKT(par2, url + "/api/wec/AddCarCardNo");
                            t.InsertSystemLog("科拓新增车位信息addCarCardNo返回:" + returnStr2);
                            dbLog.LogMessage("科拓新增车位信息addCarCardNo返回:" + returnStr2);

                        }
                    }
                }
            }

        }


        /// <summary>
        /// 科拓车辆删除（替换）
        /// </summary>
        /// <param name="autoID"></param>
        public void DelKTAutoInfo(string autoID)
        {
            // autoID is a Wygl_Tenement_AutoRecord ID, not a plate; that record supplies the
            // plate, owner, phone, house and parking space. Everything runs under a catch that
            // discards exceptions, so an error ends the method silently.
            try
            {
                string AutoID = "";
                string CarOwnerCustomerName = "";
                string CarOwnerPhone = "";
                string HouseID = "";
                string ParkingSpaceID = "";

                // SqlIds keeps only digits, commas, whitespace and hyphens, so the ID is reduced
                // to those characters before it reaches the query.
                string strSql = @"select CarOwnerCustomerName,AutoID,CarOwnerPhone,ParkingSpaceID,HouseID from Wygl_Tenement_AutoRecord where ID=" + SqlIds(autoID);
                DataTable dt = new DataTable();
                DataSource.Query(strSql, null, dt);
                // With no record there is nothing to remove.
                if (dt == null || dt.Rows.Count == 0) return;

                AutoID = CNullToStr(dt.Rows[0]["AutoID"]);
                CarOwnerCustomerName = CNullToStr(dt.Rows[0]["CarOwnerCustomerName"]);
                CarOwnerPhone = CNullToStr(dt.Rows[0]["CarOwnerPhone"]);
                HouseID = CNullToStr(dt.Rows[0]["HouseID"]);
                ParkingSpaceID = CNullToStr(dt.Rows[0]["ParkingSpaceID"]);

                #region 兼容8.3.8上线通道表别修改版本
                string sqlStr = @"select DzCompany,DzID,DzUrl,DzSign,DzCompanyID,DzID2,DzUrl2,DzAppName
from CRM_HouseInfo where ID in(
select PrecinctID from CRM_HouseInfo where ID={0})";
                sqlStr = string.Format(sqlStr, SqlIds(HouseID));
                DataTable dt2 = new DataTable();
                DataSource.Query(sqlStr, null, dt2);

                if (dt2 != null && dt2.Rows.Count > 0)
                {
                    string DzCompany = CNullToStr(dt2.Rows[0][0]);

                    if (DzCompany.Contains("道尔"))
                    {
                        // The DD removal deletes the plate by number; its result is not checked.
                        try
                        {
                            string parkId = CNullToStr(dt2.Rows[0]["DzID2"]);
                            string url = CNullToStr(dt2.Rows[0]["DzUrl2"]);
                            string appName = CNullToStr(dt2.Rows[0]["DzAppName"]);
                            var Token = GetDDToken(appName, parkId, url);
                            if (Token != "")
                            {
                                string returnStr = MonthlyCarDel(Token, parkId, AutoID, url);
                            }
                        }
                        catch (Exception ex)
                        { t.InsertSystemLog("道尔删除车位信息报错:" + ex.Message); dbLog.LogMessage("道尔删除车位信息报错:" + ex.Message); }
                    }

                    if (DzCompany.Contains("科拓"))
                    {
                        // long.Parse throws on an empty ParkingSpaceID, and the outer catch
                        // swallows that. When other plates share the space, the card is edited in
                        // del mode with the removed plate listed last.
                        string AutoIDS = GetAutoIDS(long.Parse(ParkingSpaceID), AutoID);

                        string[] AutoIDArr = AutoIDS.Split('|');

                        if (AutoIDArr[0] != "")
                        {
                            AddKTAutoInfoEdit(AutoIDArr[0] + "," + AutoID, CarOwnerCustomerName, CarOwnerPhone, HouseID, long.Parse(ParkingSpaceID), "del");
                            return;
                        }
                        else
                        {
                            // Single-plate case: the card is found by plate and deleted whole with
                            // delCarCardInfo.
                            string parkId = CNullToStr(dt2.Rows[0][1]);
                            string url = CNullToStr(dt2.Rows[0][2]);
                            string appKey = CNullToStr(dt2.Rows[0][3]);
                            string appID = CNullToStr(dt2.Rows[0][4]);

                            string ts = ConvertDateTimeToLong2().ToString();
                            string reqId = System.Guid.NewGuid().ToString().Replace("-", "").Substring(0, 16);

                            string queryStr = "parkId=" + parkId + "&plateNo=" + AutoID + "&reqId=" + reqId + "&serviceCode=getCarCardInfo&ts=" + ts + "&" + appKey;
                            string key = GetMd5Hash32Big(queryStr);
                            KtCarSearch car = new KtCarSearch
                            {
                                appId = appID,
                                ts = ts,
                                key = key,
                                plateNo = AutoID,
                                parkId = parkId,
                                reqId = reqId,
                                serviceCode = "getCarCardInfo"
                            };
                            string par = JsonConvert.SerializeObject(car);

                            t.InsertSystemLog("科拓删除车位信息查询请求:" + par);
                            dbLog.LogMessage("科拓删除车位信息查询请求:" + par);

                            //取正文内容
                            String returnStr = DoHttpPost.DoPostJsonKT(par, url + "/api/wec/GetCarCardInfo");
                            t.InsertSystemLog("科拓删除车位信息查询返回:" + returnStr);
                            dbLog.LogMessage("科拓删除车位信息查询返回:" + returnStr);

                            KtReturn kt = JsonConvert.DeserializeObject<KtReturn>(returnStr);

                            if (kt.resCode == "0" && CNullToStr(kt.data) != "")
                            {
                                JObject data = JObject.Parse(kt.data);
                                string cardId = CNullToStr(data["cardId"]);


                                ts = ConvertDateTimeToLong2().ToString();
                                reqId = System.Guid.NewGuid().ToString().Replace("-", "").Substring(0, 16);

                                // delCarCardInfo is signed over cardId, parkId, reqId, serviceCode
                                // and ts, in key order.
                                queryStr = "cardId=" + cardId + "&parkId=" + parkId + "&reqId=" + reqId + "&serviceCode=delCarCardInfo&ts=" + ts + "&" + appKey;
                                key = GetMd5Hash32Big(queryStr);
                                KtCarDel kci = new KtCarDel
                                {
                                    appId = appID,
                                    ts = ts,
                                    key = key,
                                    cardId = cardId,
                                    parkId = parkId,
                                    reqId = reqId,
                                    serviceCode = "delCarCardInfo"
                                };

                                par = JsonConvert.SerializeObject(kci);
                                t.InsertSystemLog("科拓删除车位信息查询请求:" + par);
                                dbLog.LogMessage("科拓删除车位信息查询请求:" + par);

                                //取正文内容
                                returnStr = DoHttpPost.DoPostJsonKT(par, url + "/api/wec/DelCarCardInfo");
                                t.InsertSystemLog("科拓删除车位信息查询返回:" + returnStr);
                                dbLog.LogMessage("科拓删除车位信息查询返回:" + returnStr);

                            }
                        }

                    }
                }
                #endregion
            }
            catch
            { }
        }
        #endregion

        #region 获取第三方Token

        /// <summary>
        /// 获取积分商城Token
        /// </summary>
        /// <returns></returns>
        public string GetScoreToken()
        {
            //积分商城根目录
            string V8Url = COSystemLib.Base.PublicFuction.CNullToStr(new COSystemLib.Ado.SystemParamValue().getParamValue("30350298", "1"));
            //机密服务号
            string ClientID = COSystemLib.Base.PublicFuction.CNullToStr(new COSystemLib.Ado.SystemParamValue().getParamValue("30350298", "2"));
            //客户端密钥
            string ClietSecert = COSystemLib.Base.PublicFuction.CNullToStr(new COSystemLib.Ado.SystemParamValue().getParamValue("30350298", "3"));
            //收费项目id
            string ChargeItemIDs = COSystemLib.Base.PublicFuction.CNullToStr(new COSystemLib.Ado.SystemParamValue().getParamValue("30350298", "4"));

            // Requests a points-service token on every call, with no cache, using group 30350298
            // entries 1 to 3 (base URL, client id, secret). Only code "1100" counts as success and
            // returns data.access_token; any other code gives "", and a reply that is not JSON
            // throws to the caller.
            string pars = "{\"client_id\":\"" + ClientID + "\",\"client_secret\":\"" + ClietSecert + "\"}";
            // The log copy shows *** in place of the secret.
            string logPars = "{\"client_id\":\"" + ClientID + "\",\"client_secret\":\"***\"}";

            t.InsertSystemLog("积分商城获取Token请求:" + logPars);
            dbLog.LogMessage("积分商城获取Token请求:" + logPars);

            //取正文内容

            String returnStr = DoHttpPost.DoPostJson(pars, V8Url + "/outer/accredit/accessToken");
            t.InsertSystemLog("积分商城获取Token返回:" + returnStr);
            dbLog.LogMessage("积分商城获取Token返回:" + returnStr);
            var ss = Newtonsoft.Json.Linq.JObject.Parse(returnStr);
            string code = CNullToStr(ss["code"]);
            if (code == "1100")
            {
                return CNullToStr(ss["data"]["access_token"]);
            }


            return "";
        }

        #endregion

        /// <summary>
        /// 缴费单开票抵扣
        /// </summary>
        /// <param name="ChargePaymentIDs"></param>
        public void SendBillDoyle(string ChargePaymentIDs, string HouseID = "", int Today = 0)
        {
            // Reports the bill issued for a set of payments to V10 as one bill, then calls
            // SendDoyle with IsUpdate 1 to resend each payment with its bill number. The empty
            // catch discards any exception.
            if (string.IsNullOrEmpty(ChargePaymentIDs))
            {
                return;
            }

            try
            {
                //V8版，缴费单推送
                string V10Url = COSystemLib.Base.PublicFuction.CNullToStr(new COSystemLib.Ado.SystemParamValue().getParamValue("30350293", "1"));//V10 Url

                if (V10Url != "")
                {

                    // The token is requested before the query, so it is fetched even when no
                    // payment qualifies.
                    string Token = GetV10Token();
                    if (!string.IsNullOrEmpty(Token))
                    {
                        // A row needs a V10 contract on the detail, a bill number and a matching
                        // Bill_BillUsed row (inner join). TaxRate is the percentage divided by
                        // 100, so 6 becomes 0.06.
                        string sqlStr = @"select a.ID,a.PrecinctID,a.ChargePaid,convert(varchar(50),a.RealDoDate,120) RealDoDate,
                            c.UserName,d.CustomerName,a.ChargeDetailID,a.CustomerID,a.BillCode,a.BillNo,convert(decimal(18,2),isnull(a.TaxRate,0)/100) as TaxRate,
                            e.ID as BillUsedID,b.ContractIDV10,b.V10ChargeDetailID,a.BillType,a.TaxAmount
                            from Wygl_Charge_Chargepayment a with(nolock)
                            inner join Wygl_Charge_CustomerChargeDetail b with(nolock) on a.ChargeDetailID=b.ID
                            inner join System_Users c with(nolock) on c.UserID=a.UserID
                            inner join Wygl_tenement_CustomerInfo d with(nolock) on d.ID=a.CustomerID
                            inner join Bill_BillUsed e with(nolock) on e.BillNum=a.BillNo and e.BillType=a.BillType and e.BillCode=a.BillCode
                            where a.ID in({0}) and isnull(b.ContractIDV10,0)>0 and isnull(a.BillNo,'')<>''";
                        DataTable dt = new DataTable();
                        sqlStr = string.Format(sqlStr, SqlIds(ChargePaymentIDs));
                        DataSource.Query(sqlStr, null, dt);

                        if (dt != null && dt.Rows.Count > 0)
                        {

                            // Operator, bill code, bill number, bill id, bill type and tax come
                            // from the first row only, while billCost is summed over all rows.
                            decimal ChargePaid = 0;
                            string UserName = CNullToStr(dt.Rows[0]["UserName"]);
                            string BillCode = CNullToStr(dt.Rows[0]["BillCode"]);
                            string BillNo = CNullToStr(dt.Rows[0]["BillNo"]);
                            string BillUsedID = CNullToStr(dt.Rows[0]["BillUsedID"]);
                            string BillType = CNullToStr(dt.Rows[0]["BillType"]);
                            string contractReceivablesBillList = "";
                            string TaxRate = CNullToStr(dt.Rows[0]["TaxRate"]);
                            string TaxAmount = CNullToStr(dt.Rows[0]["TaxAmount"]);

                            foreach (System.Data.DataRow dr in dt.Rows)
                            {

                                // Example: rows of 100.00 and 50.50 give billCost 150.50 and two
                                // list entries.
                                ChargePaid+= CNullToDec(dr["ChargePaid"]);

                                contractReceivablesBillList = contractReceivablesBillList + "{\"receivablesBillCost\":\"" + CNullToDec(dr["ChargePaid"]) + "\",\"receivablesId\":\"" + CNullToStr(dr["V10ChargeDetailID"])+ "\",\"receivablesTaxFee\":\"" + CNullToStr(dr["TaxAmount"]) + "\"},";

                            }
                            // Removes the trailing comma the loop leaves, so the list forms a
                            // valid JSON array.
                            contractReceivablesBillList = contractReceivablesBillList.TrimEnd(',');

                            // taxFee is the first row's tax amount, while each list entry carries
                            // its own row's tax.
                            string pars = "{\"operateUserName\":\"" + UserName + "\",\"taxFee\":\"" + TaxAmount + "\",\"taxRate\":\"" + TaxRate + "\",\"billCode\":\"" + BillCode + "\",\"billStatus\":\"已开\",\"billType\":\"" + BillType + "\",\"billCost\":\"" + ChargePaid + "\",\"billDate\":\"" + DateTime.Now.ToString("yyyy-MM-dd") + "\",\"createUserName\":\"" + UserName + "\",\"createDateTime\":\"" + DateTime.Now.ToString("yyyy-MM-dd") + "\",\"payUserName\":\"" + UserName + "\",\"receiveCenterId\":\"\",\"enterpriseId\":\"107\",\"v10BillId\":\"" + BillUsedID + "\",\"billno\":\"" + BillNo
                                    + "\",\"contractReceivablesBillList\":[" + contractReceivablesBillList +
                                    "]}";

                            t.InsertSystemLog("v10同步开票请求:" + pars);
                            dbLog.LogMessage("v10同步开票请求:" + pars);

                            //取正文内容

                            String returnStr = DoHttpPost.DoPostJsonDD(pars, Token, V10Url + "contract/chargeCenter/insertOrUpdatePaymentBill");

                            t.InsertSystemLog("v10同步开票返回:" + returnStr);
                            // After the bill push, SendDoyle with IsUpdate 1 resends each payment
                            // with its BillNo and BillType and returns before the points and gate
                            // stages.
                            dbLog.LogMessage("v10同步开票返回:" + returnStr);

                            //开完票后 推送积分
                            SendDoyle(ChargePaymentIDs, "", 0, 1);

                        }

                    }

                }

            }
            catch
            { }
        }

        /// <summary>
        /// 推送收费记录给道闸
        /// </summary>
        /// <param name="ChargePaymentIDs"></param>
        public void SendDoyle(string ChargePaymentIDs, string HouseID = "", int Today = 0, int IsUpdate = 0)
        {
            // Runs in three stages. With payment IDs, it pushes each payment to V10 and, unless
            // IsUpdate is 1, grants points. Then, outside the try, it selects paid parking-fee
            // rows and pushes them to the gate vendor. IsUpdate 1 returns right after V10, even
            // after an exception, so the gate stage never runs for it; with no payment IDs only
            // the gate stage runs, driven by HouseID or Today.
            if (!string.IsNullOrEmpty(ChargePaymentIDs))
            {
                try
                {
                    //V8版，缴费单推送
                    string V10Url = COSystemLib.Base.PublicFuction.CNullToStr(new COSystemLib.Ado.SystemParamValue().getParamValue("30350293", "1"));//V10 Url

                    if (V10Url != "")
                    {

                        // One token serves all rows.
                        string Token = GetV10Token();
                        if (!string.IsNullOrEmpty(Token))
                        {
                            // Only payments whose detail has a V10 contract are pushed. TaxRate is
                            // the percentage divided by 100, and a missing TaxAmount becomes 0.
                            string sqlStr = @"select a.ID,a.PrecinctID,a.ChargePaid,convert(varchar(50),a.RealDoDate,120) RealDoDate,
                            c.UserName,d.CustomerName,a.ChargeDetailID,a.CustomerID,convert(decimal(18,2),isnull(a.TaxRate,0)/100) as TaxRate,isnull(a.TaxAmount,0) TaxAmount,
                            a.BillNo,a.BillType
                            from Wygl_Charge_Chargepayment a with(nolock)
                            inner join Wygl_Charge_CustomerChargeDetail b with(nolock) on a.ChargeDetailID=b.ID
                            inner join System_Users c with(nolock) on c.UserID=a.UserID
                            inner join Wygl_tenement_CustomerInfo d with(nolock) on d.ID=a.CustomerID
                            where a.ID in({0}) and isnull(b.ContractIDV10,0)>0";
                            DataTable dt = new DataTable();
                            sqlStr = string.Format(sqlStr, SqlIds(ChargePaymentIDs));
                            DataSource.Query(sqlStr, null, dt);

                            string logStr = "v10同步缴费";
                            // IsUpdate changes only the log label and adds the bill number and
                            // type; the endpoint, insertOrUpdatePaymentCost, is the same.
                            if (IsUpdate == 1)
                            {
                                logStr = "v10同步缴费修改";
                            }

                            if (dt != null && dt.Rows.Count > 0)
                            {
                                foreach (System.Data.DataRow dr in dt.Rows)
                                {


                                    // createDateTime is the push time, while paidDate is the
                                    // payment's RealDoDate in yyyy-mm-dd hh:mi:ss form (SQL style
                                    // 120).
                                    string operateTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                                    string UserName = CNullToStr(dr["UserName"]);
                                    string ID = CNullToStr(dr["ID"]);
                                    string CustomerName = CNullToStr(dr["CustomerName"]);
                                    string RealDoDate = CNullToStr(dr["RealDoDate"]);
                                    string PrecinctID = CNullToStr(dr["PrecinctID"]);
                                    string ChargePaid = CNullToStr(dr["ChargePaid"]);
                                    string ChargeDetailID = CNullToStr(dr["ChargeDetailID"]);
                                    string CustomerID = CNullToStr(dr["CustomerID"]);
                                    string TaxRate = CNullToStr(dr["TaxRate"]);
                                    string TaxAmount = CNullToStr(dr["TaxAmount"]);
                                    string BillNo = "";
                                    string BillType = "";
                                    if (IsUpdate == 1)
                                    {
                                        BillNo = CNullToStr(dr["BillNo"]);
                                        BillType = CNullToStr(dr["BillType"]);
                                    }
                                    // billStatus is always sent as 未开 here; receiveCenterId
                                    // carries the charge detail id and enterpriseId the customer
                                    // id.
                                    string pars = "{\"operateUserName\":\""+ UserName + "\",\"v10PaidId\":\"" + ID + "\",\"updateUserName\":\""+ UserName + 
                                    "\",\"warZone\":\"\",\"remark\":\"\",\"createUserName\":\""+ UserName+ "\",\"areaZone\":\"\",\"accountFromType\":\"V8缴费\",\"createDateTime\":\""+ operateTime+ "\",\"payee\":\""+ CustomerName+
                                    "\",\"projectNo\":\"\",\"paidDate\":\""+ RealDoDate+ "\",\"precinctId\":\""+ PrecinctID+ "\",\"paidCost\":\""+ ChargePaid+ "\",\"billStatus\":\"未开\",\"receiveCenterId\":\""+ChargeDetailID+"\",\"enterpriseId\":\""+ CustomerID+"\",\"collectionNo\":\"\",\"taxRate\":\""+TaxRate+"\",\"taxFee\":\""+ TaxAmount+ "\",\"billNo\":\""+BillNo+"\",\"billType\":\""+BillType+"\"}";

                                    t.InsertSystemLog(logStr + "请求:" + pars);
                                    dbLog.LogMessage(logStr + "请求:" + pars);

                                    //取正文内容

                                    String returnStr = DoHttpPost.DoPostJsonDD(pars, Token, V10Url + "contract/chargeCenter/insertOrUpdatePaymentCost");

                                    t.InsertSystemLog(logStr + "返回:" + returnStr);
                                    dbLog.LogMessage(logStr + "返回:" + returnStr);

                                }

                            }

                        }

                    }

                    if (IsUpdate == 1) return;
                    //V8版，积分商城推送
                    string V8Url = COSystemLib.Base.PublicFuction.CNullToStr(new COSystemLib.Ado.SystemParamValue().getParamValue("30350298", "1"));
                    string ClientID = COSystemLib.Base.PublicFuction.CNullToStr(new COSystemLib.Ado.SystemParamValue().getParamValue("30350298", "2"));
                    string ChargeItemIDs = COSystemLib.Base.PublicFuction.CNullToStr(new COSystemLib.Ado.SystemParamValue().getParamValue("30350298", "4"));
                    if (V8Url != "")
                    {
                        // Uses the same phone choice as the reversal in SendGD. a1 and a2 supply
                        // the precinct and house names, and CEILING rounds the amount up to whole
                        // points.
                        string sql = @"select a.ID as ChargePaymentID,case when isnull(c.ID,0)=0 then dbo.Get_StrArrayStrOfIndex(isnull(e.LinkPhone,''),'|',1) when isnull(c.MobilePhone,'')<>'' 
then dbo.Get_StrArrayStrOfIndex(isnull(c.MobilePhone,''),'|',1) when isnull(c.HomePhone,'')<>'' then isnull(c.HomePhone,'') else isnull(c.WorkPhone,'') end as 'Phone',
a1.HouseName as PrecinctName,a2.HouseName,CEILING(a.ChargePaid) ChargePaid
from Wygl_Charge_Chargepayment a with(nolock)
inner join Crm_HouseInfo a1 with(nolock) on a1.ID=a.PrecinctID
inner join Crm_HouseInfo a2 with(nolock) on a2.ID=a.HouseID
inner join Wygl_Tenement_CustomerInfo b with(nolock) on a.CustomerID=b.ID
left join Wygl_tenement_IndividualInfo c with(nolock) on c.CustomerID=b.ID
left join Wygl_Tenement_GroupInfo e with(nolock) on e.CustomerID=b.ID
where a.ID in ({0}) {1}";
                        string SaleIDS = "";
                        // Entry 4 limits points to the listed charge items.
                        if (ChargeItemIDs != "")
                        {
                            SaleIDS = " and a.ChargeItemID in(" + SqlIds(ChargeItemIDs) + ")";
                        }

                        sql = string.Format(sql, SqlIds(ChargePaymentIDs), SaleIDS);
                        // Without a token no points are sent and the query does not run.
                        string scoretoken = GetScoreToken();
                        if (scoretoken != "")
                        {

                            DataTable dt = new DataTable();
                            DataSource.Query(sql, null, dt);
                            if (dt != null && dt.Rows.Count > 0)
                            {
                                foreach (System.Data.DataRow dr in dt.Rows)
                                {
                                    string ia = CNullToStr(dr["ChargePaymentID"]);
                                    string phone = CNullToStr(dr["Phone"]);
                                    string estate = CNullToStr(dr["PrecinctName"]);
                                    string house = CNullToStr(dr["HouseName"]);
                                    string point = CNullToStr(dr["ChargePaid"]);
                                    // Payments whose customer has no phone are skipped.
                                    if (phone != "")
                                    {
                                        // sn "V8_" plus the payment id matches the serial SendGD
                                        // sends to /outer/point/redsync for reversals; point_type
                                        // is 1 and remark is 缴费.
                                        string pars = "{\"access_token\":\"" + scoretoken + "\",\"create_time\":\""
                                           + ConvertDateTimeToLong() + "\",\"client_id\":\"" + ClientID + "\",\"phone\":\"" + phone +
                                           "\",\"item_list\":[{\"point_type\":\"1\",\"estate\":\"" + estate + "\",\"house\":\"" + house + "\",\"sn\":\"V8_" + ia + "\",\"remark\":\"缴费\",\"point\":\"" + point + "\"}]}";

                                        t.InsertSystemLog("积分商城同步积分请求:" + pars);
                                        dbLog.LogMessage("积分商城同步积分请求:" + pars);

                                        //取正文内容

                                        String returnStr = DoHttpPost.DoPostJson(pars, V8Url + "/outer/point/sync");
                                        t.InsertSystemLog("积分商城同步积分返回:" + returnStr);
                                        dbLog.LogMessage("积分商城同步积分返回:" + returnStr);
                                    }
                                }

                            }

                        }


                    }
                }
                catch
                { if (IsUpdate == 1) return; }
            }

            // These fill the three placeholders of the gate query: an optional recursive CTE, its
            // join, and a leading WHERE fragment that ends in "and".
            string strHouseIDWhere = "";
            string ChargePaymentIDsWhere = "";
            string TodayIDsWhere = "";
            if (!string.IsNullOrEmpty(HouseID))
            {
                // HouseID selects that house and all its descendants through ParentID, and limits
                // rows to details starting on or after the first day of the previous month; in
                // March the bound is 1 February of that year.
                strHouseIDWhere = @";With House As (
		Select ID From CRM_HouseInfo Where ID ={0}
		Union All
		Select A.ID From CRM_HouseInfo A
		Inner Join House B On A.ParentID=B.ID
	)";
                strHouseIDWhere = string.Format(strHouseIDWhere, SqlIds(HouseID));
                ChargePaymentIDsWhere = "inner join House hh on hh.ID=a.HouseID";
                TodayIDsWhere = "a1.CalcStartDate>='" + DateTime.Now.AddMonths(-1).ToString("yyyy-MM") + "-01' and ";
            }

            // Payment IDs replace the date bound, but the CTE join stays when HouseID is also
            // given.
            if (!string.IsNullOrEmpty(ChargePaymentIDs))
            {
                TodayIDsWhere = "a.ID in(" + SqlIds(ChargePaymentIDs) + ") and ";
            }

            // Today 1 overrides both: it selects payments made since midnight today (style 23
            // gives yyyy-mm-dd) whose detail is not yet marked IsCarPush.
            if (Today == 1)
            {
                TodayIDsWhere = "a.RealDoDate>=CONVERT(varchar(100), GETDATE(), 23) and isnull(a1.IsCarPush,0)=0 and ";
            }

            // Gives one row per customer, car, house, pay date, payment method and gate settings;
            // ChargeSum is summed and the period runs from the earliest start to the latest end.
            // Only parking spaces (ResKind 9) with the 车位管理费 item, IsPaid=2, an uncancelled
            // payment and an in-use plate qualify, and the precinct needs DzUrl and DzSign.
            // Ordering by earliest start pushes earlier periods first.
            string sqlStr2 = @"
{0}
select CustomerName,MobilePhone,sum(ChargeSum) ChargeSum,RealDoDate,
MIN(CalcStartDate) CalcStartDate,MAX(CalcEndDate) CalcEndDate,DzCompany,DzID,DzUrl,DzUrl2,DzID2,DzAppName,
DzSign,CarNum,SquareTypeName,DzCompanyID,CarID,HouseName,HouseID
from(select e.CustomerName,f.MobilePhone,a1.ActualChargeSum ChargeSum,
convert(varchar(10),a1.CalcStartDate,120) as CalcStartDate,Convert(varchar(10),a1.CalcEndDate,120) as CalcEndDate,
b.DzCompany,b.DzID,b.DzUrl,b.DzSign,b.DzCompanyID,b.DzUrl2,b.DzID2,b.DzAppName,
sp.ParamValueName as SquareTypeName,
CONVERT(varchar(10), a.RealDoDate, 120) as RealDoDate,isnull(ar.AutoID,'') as CarNum,ar.ID as CarID,c.HouseName,a.HouseID
from Wygl_Charge_ChargePayment a with(nolock)
{1}
inner join Wygl_Charge_CustomerChargeDetail a1 with(nolock) on a.ChargeDetailID=a1.ID and a1.IsPaid=2
inner join CRM_HouseInfo b with(nolock) on a.PrecinctID=b.ID
inner join CRM_HouseInfo c with(nolock) on c.ID=a.HouseID
inner join Wygl_Charge_ChargeItem d with(nolock) on d.ID=a.ChargeItemID
inner join Wygl_tenement_CustomerInfo e with(nolock) on e.ID=a.CustomerID
left join Wygl_tenement_IndividualInfo f with(nolock) on f.CustomerID=e.ID
left join System_ParamValue sp with(nolock) on sp.ParamValue=a.SquareTypeID and sp.ParamTypeID=30350002
inner join Wygl_Tenement_AutoRecord ar with(nolock) on ar.ParkingSpaceID=a.HouseID and ar.IsUsing=1
where  {2} c.ResKind='9' and d.ChargeItemName='车位管理费' and a.IsCanceled=0
and isnull(ar.AutoID,'')<>'')gb 
where isnull(DzUrl,'')<>'' and isnull(DzSign,'')<>''
group by CustomerName,MobilePhone,RealDoDate,DzCompany,DzID,DzUrl,DzSign,DzCompanyID,DzUrl2,DzID2,DzAppName,CarNum,CarID,HouseName,HouseID,SquareTypeName
order by MIN(CalcStartDate)";

            sqlStr2 = string.Format(sqlStr2, strHouseIDWhere, ChargePaymentIDsWhere, TodayIDsWhere);


            DataTable dt3 = new DataTable();
            DataSource.Query(sqlStr2, null, dt3);
            if (dt3 == null || dt3.Rows.Count == 0) return;

            // The vendor of the first row decides the branch for all rows, even when later rows
            // come from precincts with other vendors.
            string DzCompany = CNullToStr(dt3.Rows[0]["DzCompany"]);

            if (DzCompany.Contains("科拓"))
            {
                foreach (System.Data.DataRow dr in dt3.Rows)
                {
                    // For Kt, DzCompanyID is the appId, DzSign the signing key, DzID the parkId
                    // and DzUrl the base address.
                    string DzCompanyID = CNullToStr(dr["DzCompanyID"]);//科拓用
                    string DzSign = CNullToStr(dr["DzSign"]);
                    string DzUrl = CNullToStr(dr["DzUrl"]);
                    string CarNum = CNullToStr(dr["CarNum"]);
                    string DzID = CNullToStr(dr["DzID"]);

                    string ts = ConvertDateTimeToLong2().ToString();
                    string reqId = System.Guid.NewGuid().ToString().Replace("-", "").Substring(0, 16);
                    // The card lookup is signed over parkId, plateNo, reqId, serviceCode and ts,
                    // followed by the key.
                    string queryStr = "parkId=" + DzID + "&plateNo=" + CarNum + "&reqId=" + reqId + "&serviceCode=getCarCardInfo&ts=" + ts + "&" + DzSign;
                    string key = GetMd5Hash32Big(queryStr);
                    KtCarSearch car = new KtCarSearch
                    {
                        appId = DzCompanyID,
                        ts = ts,
                        key = key,
                        plateNo = CarNum,
                        parkId = DzID,
                        reqId = reqId,
                        serviceCode = "getCarCardInfo"
                    };
                    string par = JsonConvert.SerializeObject(car);


                    t.InsertSystemLog("科拓道闸车位信息查询请求:" + par);
                    dbLog.LogMessage("科拓道闸车位信息查询请求:" + par);

                    //取正文内容
                    String returnStr = DoHttpPost.DoPostJsonKT(par, DzUrl + "/api/wec/GetCarCardInfo");
                    t.InsertSystemLog("科拓道闸车位信息查询返回:" + returnStr);
                    dbLog.LogMessage("科拓道闸车位信息查询返回:" + returnStr);

                    KtReturn kt = JsonConvert.DeserializeObject<KtReturn>(returnStr);

                    // Only a plate with a found card is charged; a plate without a card gets
                    // neither a push nor a DoyleLogs entry.
                    if (kt.resCode == "0" && CNullToStr(kt.data) != "")
                    {
                        var data = JObject.Parse(kt.data);
                        string cardId = CNullToStr(data["cardId"]);

                        //2.车位续费
                        ts = ConvertDateTimeToLong2().ToString();
                        reqId = System.Guid.NewGuid().ToString().Replace("-", "").Substring(0, 16);
                        string orderNo = System.Guid.NewGuid().ToString().Replace("-", "").Substring(0, 16);
                        // The Kt fee is sent in cents: a ChargeSum of 300.00 becomes 30000.
                        decimal amount = CNullToDec(dr["ChargeSum"]) * 100;

                        long CarID = CNullToInt64(dr["CarID"]);
                        string HouseName = CNullToStr(dr["HouseName"]);
                        string CarHouseID = CNullToStr(dr["HouseID"]);

                        // Full-day bounds of the grouped period.
                        string validTo = CNullToStr(dr["CalcEndDate"]) + " 23:59:59";
                        string validFrom = CNullToStr(dr["CalcStartDate"]) + " 00:00:00";
                        string userId = CNullToInt(SystemUsers.UserID) == 0 ? "1" : SystemUsers.UserID.ToString();
                        string userName = CNullToStr(SystemUsers.UserName) == "" ? "admin" : CNullToStr(SystemUsers.UserName);
                        // chargeNumber counts days inclusively: from day D 00:00:00 to day D+29
                        // 23:59:59 the TimeSpan is 29 days 23:59:59, so .Days is 29, and adding 1
                        // gives 30.
                        int chargeNumber = (Convert.ToDateTime(validTo) - Convert.ToDateTime(validFrom)).Days + 1;
                        string createTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                        int carType = 1;


                        string stype = CNullToStr(dr["SquareTypeName"]);

                        // The payment channel follows the payment method name. The checks run in
                        // order, so a later match overrides an earlier one, and with no match the
                        // value stays 1000.
                        int payChannel = 1000;//现金
                        if (stype.Contains("支付宝"))
                        {
                            payChannel = 1005;
                        }
                        if (stype.Contains("微信"))
                        {
                            payChannel = 1004;
                        }
                        if (stype.Contains("银联"))
                        {
                            payChannel = 1007;
                        }

                        string Amount = PublicFuction.CNullToInt(amount).ToString();

                        // Parameters appear in ASCII key order (carType before cardId), followed
                        // by & and the key; this text is hashed into the request key.
                        queryStr = "amount=" + Amount + "&carType=" + carType + "&cardId=" + cardId + "&chargeMethod=2&chargeNumber=" + chargeNumber + "&createTime=" + createTime + "&freeNumber=0&orderNo=" + orderNo + "&parkId=" + DzID + "&payChannel=" + payChannel
                            + "&remark=支付&reqId=" + reqId + "&serviceCode=payCarCardFee&ts=" + ts + "&userId=" + userId + "&userName=" + userName + "&validFrom=" + validFrom + "&validTo=" + validTo + "&" + DzSign;
                        // The log cuts DzSign's length off the end of the signed text and shows
                        // *** instead.
                        t.InsertSystemLog("科拓道闸车位充值KEY:" + queryStr.Substring(0, queryStr.Length - DzSign.Length) + "***");
                        dbLog.LogMessage("科拓道闸车位充值KEY:" + queryStr.Substring(0, queryStr.Length - DzSign.Length) + "***");

                        key = GetMd5Hash32Big(queryStr);

                        KtCarFee ktFee = new KtCarFee()
                        {
                            appId = DzCompanyID,
                            amount = Amount,
                            cardId = cardId,
                            carType = int.Parse(carType + ""),
                            chargeMethod = 2,
                            chargeNumber = chargeNumber,
                            createTime = createTime,
                            freeNumber = 0,
                            orderNo = orderNo,
                            payChannel = payChannel,
                            parkId = DzID,
                            remark = "支付",
                            reqId = reqId,
                            serviceCode = "payCarCardFee",
                            ts = ts,
                            userId = userId,
                            userName = userName,
                            validFrom = validFrom,
                            validTo = validTo,
                            key = key
                        };

                        string par2 = JsonConvert.SerializeObject(ktFee);
                        t.InsertSystemLog("科拓道闸车位充值查询请求:" + par2);
                        dbLog.LogMessage("科拓道闸车位充值查询请求:" + par2);

                        //取正文内容
                        String returnStr2 = DoHttpPost.DoPostJsonKT(par2, DzUrl + "/api/wec/PayCarCardFee");
                        t.InsertSystemLog("科拓道闸车位充值查询返回:" + returnStr2);
                        dbLog.LogMessage("科拓道闸车位充值查询返回:" + returnStr2);

                        KtReturn kt2 = JsonConvert.DeserializeObject<KtReturn>(returnStr2);


                        // resCode "0" means success.
                        if (kt2.resCode == "0")
                        {
                            //成功
                            string sql3 = @"
update a1 set a1.IsCarPush=1
from Wygl_Charge_ChargePayment a with(nolock)
inner join Wygl_Charge_CustomerChargeDetail a1 with(nolock) on a.ChargeDetailID=a1.ID and a1.IsPaid=2
inner join CRM_HouseInfo b with(nolock) on a.PrecinctID=b.ID
inner join CRM_HouseInfo c with(nolock) on c.ID=a.HouseID
inner join Wygl_Charge_ChargeItem d with(nolock) on d.ID=a.ChargeItemID
inner join Wygl_tenement_CustomerInfo e with(nolock) on e.ID=a.CustomerID
left join Wygl_tenement_IndividualInfo f with(nolock) on f.CustomerID=e.ID
left join System_ParamValue sp with(nolock) on sp.ParamValue=a.SquareTypeID and sp.ParamTypeID=30350002
inner join Wygl_Tenement_AutoRecord ar with(nolock) on ar.ParkingSpaceID=a.HouseID and ar.IsUsing=1
where  {0} c.ResKind='9' and d.ChargeItemName='车位管理费' and a.IsCanceled=0
and isnull(ar.AutoID,'')<>''";

                            // Marks as pushed the IsPaid=2 parking details of this car whose
                            // period lies inside the pushed window, so later Today runs skip them.
                            string ffff = "a1.CalcStartDate>='" + validFrom
                                + "' and a1.CalcEndDate<='" + validTo + "' and ar.ID="
                                + CarID + " and ";

                            sql3 = string.Format(sql3, ffff);
                            DataSource.Execute(sql3, null);

                            // ParkingExpiryEndDate keeps the later of the stored and pushed ends.
                            // ParkingExpiryBeginDate takes the earlier start, and an empty stored
                            // value, which SQL Server converts to a 1900 date, is replaced by the
                            // pushed start.
                            sql3 = @"update Wygl_Tenement_AutoRecord set ParkingExpiryEndDate=case when convert(datetime,isnull(ParkingExpiryEndDate,''))>'{0}' then ParkingExpiryEndDate else '{0}' end, 
ParkingExpiryBeginDate=case when convert(datetime,isnull(ParkingExpiryBeginDate,''))>'{1}' then '{1}' else (case when Year(convert(datetime,isnull(ParkingExpiryBeginDate,'')))=1900 then  '{1}' else ParkingExpiryBeginDate end) end
where ID={2}";
                            sql3 = string.Format(sql3, validTo, validFrom, CarID);
                            DataSource.Execute(sql3, null);
                        }
                        else
                        {
                            // A failure is queued in DoyleLogs as type 4 with the signed request
                            // JSON, which DoylePostAgain re-signs and resends.
                            AddDoyleLog(HouseName, CarHouseID, validFrom, validTo, CarNum, kt2.resMsg, DzUrl + "/api/wec/PayCarCardFee", 4, DzSign, "", par2, CarID);
                        }

                    }

                }
            }

            // This test is separate from the Kt test above, and the DD branch below is its else.
            if (DzCompany.Contains("通通"))
            {
                foreach (System.Data.DataRow dr in dt3.Rows)
                {
                    // This vendor takes numeric company and park ids; CurrentTime is the timestamp
                    // of both calls made for the row.
                    int DzCompanyID = CNullToInt(dr["DzCompanyID"]);
                    string DzSign = CNullToStr(dr["DzSign"]);
                    string CurrentTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                    int DzID = CNullToInt(dr["DzID"]);
                    string CarNum = CNullToStr(dr["CarNum"]);
                    string DzUrl = CNullToStr(dr["DzUrl"]);
                    decimal ChargeSum = CNullToDec(dr["ChargeSum"]);
                    string CalcEndDate = CNullToStr(dr["CalcEndDate"]);
                    string CalcStartDate = CNullToStr(dr["CalcStartDate"]);
                    long CarID = CNullToInt64(dr["CarID"]);
                    string HouseName = CNullToStr(dr["HouseName"]);
                    string CarHouseID = CNullToStr(dr["HouseID"]);

                    parkingspacebyplate parkingspacebyplate = new parkingspacebyplate
                    {
                        companyID = DzCompanyID,
                        parkID = DzID,
                        plate = CarNum
                    };
                    string param = JsonConvert.SerializeObject(parkingspacebyplate);

                    // The signature is MD5 of "param=<json>&timestamp=<time>&key=<sign key>". The
                    // same CurrentTime is reused for the delay call below, so both requests carry
                    // one timestamp.
                    string sign = MD5Encrypt("param=" + param + "&timestamp=" + CurrentTime + "&key=" + DzSign);
                    // The JSON param goes into the query string as is, followed by sign and
                    // timestamp, and is sent as a GET.
                    string url = string.Format("{0}?param={1}&sign={2}&timestamp={3}", DzUrl + "/getparkingspacebyplate", param, sign, CurrentTime);

                    t.InsertSystemLog("通通道闸车位信息查询请求:" + url);
                    dbLog.LogMessage("通通道闸车位信息查询请求:" + url);

                    string returnStr = SendGet(url);

                    t.InsertSystemLog("通通道闸车位信息查询返回:" + returnStr);
                    dbLog.LogMessage("通通道闸车位信息查询返回:" + returnStr);

                    ResponseSpaceByPlate dataMessage = JsonConvert.DeserializeObject<ResponseSpaceByPlate>(returnStr);
                    // An empty or unsuccessful lookup returns from the method and abandons the
                    // remaining rows, not just this car.
                    if (dataMessage == null || !dataMessage.success)
                    {
                        return;
                    }

                    // The first parking space returned for the plate is used; an empty list throws
                    // here and returns from the whole method.
                    int parkingSpaceID = 0;
                    try
                    {
                        parkingSpaceID = dataMessage.data.list[0].parkingspaceID;
                    }
                    catch
                    { return; }

                    int paymentUnit = dataMessage.data.list[0].paymentUnit;

                    string validEndTime = dataMessage.data.list[0].validEndTime;

                    int unit = 0;

                    // A space id of 0 also ends the method.
                    if (PublicFuction.CNullToInt(parkingSpaceID) == 0)
                    {
                        return;
                    }

                    // unit measures how far the paid period's end lies past the gate's current
                    // validEndTime, in the space's payment unit: days for 1, calendar months for 2
                    // and 3, years for 4 and 5, and 0 otherwise. With unit 2, an end in June after
                    // a validEndTime in March of the same year gives 3.
                    if (paymentUnit == 1)//日
                    {
                        unit = (Convert.ToDateTime(CalcEndDate) - Convert.ToDateTime(validEndTime)).Days;
                    }
                    if (paymentUnit == 2 || paymentUnit == 3)
                    {
                        unit = (Convert.ToDateTime(CalcEndDate).Year - Convert.ToDateTime(validEndTime).Year) * 12 + Convert.ToDateTime(CalcEndDate).Month - Convert.ToDateTime(validEndTime).Month;
                    }
                    if (paymentUnit == 4 || paymentUnit == 5)
                    {
                        unit = (Convert.ToDateTime(CalcEndDate).Year - Convert.ToDateTime(validEndTime).Year);
                    }
                    // A paid period ending before the gate's current end returns from the method,
                    // skipping the rows after it.
                    if (unit < 0)
                    {
                        return;
                    }


                    // paid is the summed ChargeSum in its stored unit, unlike the Kt call, which
                    // uses cents.
                    parkingspacedelay parkingspacedelay = new parkingspacedelay
                    {
                        companyID = DzCompanyID,
                        parkID = DzID,
                        plate = CarNum,
                        parkingSpaceID = parkingSpaceID,
                        paid = ChargeSum,
                        unit = unit
                    };
                    param = JsonConvert.SerializeObject(parkingspacedelay);
                    sign = MD5Encrypt("param=" + param + "&timestamp=" + CurrentTime + "&key=" + DzSign);
                    // This signed URL is also the retry data: AddDoyleLog stores it, and
                    // DoylePostAgain type 1 sends it again unchanged.
                    url = string.Format("{0}?param={1}&sign={2}&timestamp={3}", DzUrl + "/parkingsapcedelay", param, sign, CurrentTime);

                    t.InsertSystemLog("通通道闸车位延期请求:" + url);
                    dbLog.LogMessage("通通道闸车位延期请求:" + url);


                    returnStr = SendGet(url);

                    t.InsertSystemLog("通通道闸车位延期返回:" + returnStr);
                    dbLog.LogMessage("通通道闸车位延期返回:" + returnStr);

                    // A null deserialization becomes a default object whose success is false, so
                    // an empty reply is logged for retry.
                    ResponseSpaceByPlate dataMessage2 = JsonConvert.DeserializeObject<ResponseSpaceByPlate>(returnStr) ?? new ResponseSpaceByPlate();

                    if (dataMessage2.success)
                    {
                        //成功
                        string sql3 = @"
update a1 set a1.IsCarPush=1
from Wygl_Charge_ChargePayment a with(nolock)
inner join Wygl_Charge_CustomerChargeDetail a1 with(nolock) on a.ChargeDetailID=a1.ID and a1.IsPaid=2
inner join CRM_HouseInfo b with(nolock) on a.PrecinctID=b.ID
inner join CRM_HouseInfo c with(nolock) on c.ID=a.HouseID
inner join Wygl_Charge_ChargeItem d with(nolock) on d.ID=a.ChargeItemID
inner join Wygl_tenement_CustomerInfo e with(nolock) on e.ID=a.CustomerID
left join Wygl_tenement_IndividualInfo f with(nolock) on f.CustomerID=e.ID
left join System_ParamValue sp with(nolock) on sp.ParamValue=a.SquareTypeID and sp.ParamTypeID=30350002
inner join Wygl_Tenement_AutoRecord ar with(nolock) on ar.ParkingSpaceID=a.HouseID and ar.IsUsing=1
where  {0} c.ResKind='9' and d.ChargeItemName='车位管理费' and a.IsCanceled=0
and isnull(ar.AutoID,'')<>''";

                        string ffff = "a1.CalcStartDate>='" + CalcStartDate
                            + "' and a1.CalcEndDate<='" + CalcEndDate + "' and ar.ID="
                            + CarID + " and ";

                        sql3 = string.Format(sql3, ffff);
                        DataSource.Execute(sql3, null);

                        sql3 = @"update Wygl_Tenement_AutoRecord set ParkingExpiryEndDate=case when convert(datetime,isnull(ParkingExpiryEndDate,''))>'{0}' then ParkingExpiryEndDate else '{0}' end, 
ParkingExpiryBeginDate=case when convert(datetime,isnull(ParkingExpiryBeginDate,''))>'{1}' then '{1}' else (case when Year(convert(datetime,isnull(ParkingExpiryBeginDate,'')))=1900 then  '{1}' else ParkingExpiryBeginDate end) end
where ID={2}";
                        sql3 = string.Format(sql3, CalcEndDate, CalcStartDate, CarID);
                        DataSource.Execute(sql3, null);
                    }
                    else
                    {

                        // DzSign and parkID are stored empty for type 1, because the signed URL is
                        // all a resend needs.
                        AddDoyleLog(HouseName, CarHouseID, CalcStartDate, CalcEndDate, CarNum, dataMessage2.message, url, 1, "", "", "", CarID);
                    }

                }
            }
            else if (DzCompany.Contains("道尔"))
            {
                // dicParam is rebuilt for each row; its insertion order sets the order of the
                // signed query string in SendPOST.
                Dictionary<string, object> dicParam = new Dictionary<string, object>();

                foreach (System.Data.DataRow dr in dt3.Rows)
                {
                    dicParam = new Dictionary<string, object>();
                    string DzSign = CNullToStr(dr["DzSign"]);
                    string DzUrl = CNullToStr(dr["DzUrl"]);
                    string parkID = CNullToStr(dr["DzID"]);

                    string CarNum = CNullToStr(dr["CarNum"]);

                    string CalcStartDate = CNullToStr(dr["CalcStartDate"]);
                    string CalcEndDate = CNullToStr(dr["CalcEndDate"]);

                    decimal ChargeSum = CNullToDec(dr["ChargeSum"]);
                    string RealDoDate = CNullToStr(dr["RealDoDate"]);

                    string stype = CNullToStr(dr["SquareTypeName"]);
                    string CustomerName = CNullToStr(dr["CustomerName"]);
                    string MobilePhone = CNullToStr(dr["MobilePhone"]);

                    long CarID = CNullToInt64(dr["CarID"]);
                    string HouseName = CNullToStr(dr["HouseName"]);
                    string CarHouseID = CNullToStr(dr["HouseID"]);

                    // Pay type for the older DD API is set from the payment method name to 3, 2 or
                    // 1, as the payType comment below lists, and is 0 otherwise; later matches
                    // override earlier ones.
                    int cid = 0;
                    if (stype.Contains("支付宝"))
                    {
                        cid = 3;
                    }
                    if (stype.Contains("微信"))
                    {
                        cid = 2;
                    }

                    if (stype.Contains("银联"))
                    {
                        cid = 1;
                    }

                    // HeJsonStr, HeUrl and HeDoyleType describe the last call, for DoyleLogs if it
                    // fails. HeJsonStr is pipe-separated in the order DoylePostAgain splits it.
                    string HeJsonStr = "";
                    string HeUrl = "";
                    int HeDoyleType = 1;

                    string DzUrl2 = CNullToStr(dr["DzUrl2"]);
                    string DzID2 = CNullToStr(dr["DzID2"]);
                    string AppName = CNullToStr(dr["DzAppName"]);

                    // A DzUrl2 selects the token-based DD API. The pay type is recomputed as 1 or
                    // 2 from the method name, or 0 otherwise, and the period is renewed with
                    // MonthlyCarNewDate. A failure on this path is not written to DoyleLogs.
                    if (!string.IsNullOrEmpty(DzUrl2))
                    {
                        cid = 0;
                        if (stype.Contains("微信"))
                        {
                            cid = 1;
                        }
                        if (stype.Contains("支付宝"))
                        {
                            cid = 2;
                        }

                        var Token = GetDDToken(AppName, DzID2, DzUrl2);
                        string returnStr2 = MonthlyCarNewDate(Token, DzID2, CarNum, CalcStartDate, CalcEndDate,
                            ChargeSum, cid, DzUrl2);


                        if (returnStr2 == "1")
                        {
                            //成功
                            string sql3 = @"
update a1 set a1.IsCarPush=1
from Wygl_Charge_ChargePayment a with(nolock)
inner join Wygl_Charge_CustomerChargeDetail a1 with(nolock) on a.ChargeDetailID=a1.ID and a1.IsPaid=2
inner join CRM_HouseInfo b with(nolock) on a.PrecinctID=b.ID
inner join CRM_HouseInfo c with(nolock) on c.ID=a.HouseID
inner join Wygl_Charge_ChargeItem d with(nolock) on d.ID=a.ChargeItemID
inner join Wygl_tenement_CustomerInfo e with(nolock) on e.ID=a.CustomerID
left join Wygl_tenement_IndividualInfo f with(nolock) on f.CustomerID=e.ID
left join System_ParamValue sp with(nolock) on sp.ParamValue=a.SquareTypeID and sp.ParamTypeID=30350002
inner join Wygl_Tenement_AutoRecord ar with(nolock) on ar.ParkingSpaceID=a.HouseID and ar.IsUsing=1
where  {0} c.ResKind='9' and d.ChargeItemName='车位管理费' and a.IsCanceled=0
and isnull(ar.AutoID,'')<>''";

                            string ffff = "a1.CalcStartDate>='" + CalcStartDate
                                + "' and a1.CalcEndDate<='" + CalcEndDate + "' and ar.ID="
                                + CarID + " and ";
                            sql3 = string.Format(sql3, ffff);
                            DataSource.Execute(sql3, null);

                            sql3 = @"update Wygl_Tenement_AutoRecord set ParkingExpiryEndDate=case when convert(datetime,isnull(ParkingExpiryEndDate,''))>'{0}' then ParkingExpiryEndDate else '{0}' end, 
ParkingExpiryBeginDate=case when convert(datetime,isnull(ParkingExpiryBeginDate,''))>'{1}' then '{1}' else (case when Year(convert(datetime,isnull(ParkingExpiryBeginDate,'')))=1900 then  '{1}' else ParkingExpiryBeginDate end) end
where ID={2}";
                            sql3 = string.Format(sql3, CalcEndDate, CalcStartDate, CarID);
                            DataSource.Execute(sql3, null);
                        }
                    }
                    else
                    //parkID：道尔停车场ID ，必填（Dr.Parse小助手获取）
                    //carNo：车牌号(无需转换，直接传入，建议都大写)，必填
                    {
                        // Older API: the plate's monthly card is queried with a signed GET (type
                        // 1).
                        dicParam.Add("carNo", CarNum);
                        var returnStr = SendPOST(parkID, DzUrl + "/v2/car/monthlycar/monthlycarfee/parkid", DzSign, dicParam, 1);
                        t.InsertSystemLog("道尔道闸获取月卡信息返回:" + returnStr);
                        dbLog.LogMessage("道尔道闸获取月卡信息返回:" + returnStr);

                        // An empty response skips this car, since this method has no catch.
                        MonthResult mm = JsonConvert.DeserializeObject<MonthResult>(returnStr);
                        if (mm == null) continue;
                        // When a card is found, it is renewed by the payment call with its own
                        // cardTypeId, recorded as retry type 2.
                        if (mm.head.status == 1 && CNullToStr(mm.body.cardId) != "")
                        {
                            dicParam = new Dictionary<string, object>();
                            dicParam.Add("amount", ChargeSum);//实际金额，单位元
                            dicParam.Add("carNo", CarNum);//CarNum
                            dicParam.Add("cardTypeId", mm.body.cardTypeId);
                            dicParam.Add("endDate", CalcEndDate);//月租车到期日yyyy-MM-dd（必填）
                            dicParam.Add("payDate", RealDoDate);//支付日期yyyy-MM-dd（必填）
                            dicParam.Add("payType", cid);//支付方式（必填）1银联2微信3支付宝
                            dicParam.Add("paymentNumber", Guid.NewGuid().ToString());//交易流水号
                            dicParam.Add("startDate", CalcStartDate);//月租车开始日期yyyy-MM-dd（必填）
                            // Fields are joined by | in the order amount, plate, card type, end,
                            // pay date, pay type, serial, start, the indexes 0 to 7 that
                            // DoylePostAgain uses for type 2.
                            HeJsonStr = ChargeSum + "|" + CarNum + "|" + mm.body.cardTypeId + "|" + CalcEndDate + "|" + RealDoDate + "|" + cid + "|" + Guid.NewGuid().ToString()
                                + "|" + CalcStartDate;
                            HeDoyleType = 2;
                            HeUrl = DzUrl + "/v2/car/monthlycar/payment/parkid";

                            returnStr = SendPOST(parkID, DzUrl + "/v2/car/monthlycar/payment/parkid", DzSign, dicParam, 0);
                            t.InsertSystemLog("道尔道闸月租续费返回:" + returnStr);
                            dbLog.LogMessage("道尔道闸月租续费返回:" + returnStr);
                        }
                        else
                        {
                            // With no card, a new monthly card of type 11 is opened with the plate
                            // as contact name and the customer's phone, recorded as retry type 3.
                            dicParam.Clear();
                            dicParam.Add("amount", ChargeSum);//实际金额，单位元
                            dicParam.Add("carNo", CarNum);//CarNum
                            dicParam.Add("cardTypeId", "11");//10—长停类月租车   11—便捷类月租车   12—宽松类月租车   9999—脉冲月卡
                            dicParam.Add("contactName", CarNum);//contactName：车主姓
                            dicParam.Add("contactPhone", MobilePhone);//手机号码
                            dicParam.Add("endDate", CalcEndDate);//月租车到期日yyyy-MM-dd（必填）
                            dicParam.Add("payDate", RealDoDate);//支付日期yyyy-MM-dd（必填）
                            dicParam.Add("payType", cid);//支付方式（必填）0现金1银联2微信3支付宝（开放平台传参需隐藏参数，暂不开放）
                            dicParam.Add("paymentNumber", Guid.NewGuid().ToString());//交易流水号
                            dicParam.Add("startDate", CalcStartDate);//月租车开始日期yyyy-MM-dd（必填）
                            // The order amount, plate, 11, plate, phone, end, pay date, pay type,
                            // serial, start matches DoylePostAgain's type 3 indexes 0 to 9.
                            HeJsonStr = ChargeSum + "|" + CarNum + "|" + "11" + "|" + CarNum + "|" + MobilePhone + "|" + CalcEndDate + "|" + RealDoDate + "|" + cid + "|" + Guid.NewGuid().ToString()
                                + "|" + CalcStartDate;
                            HeDoyleType = 3;
                            HeUrl = DzUrl + "/v2/car/monthlycar/newcard/parkid";

                            returnStr = SendPOST(parkID, DzUrl + "/v2/car/monthlycar/newcard/parkid", DzSign, dicParam);
                            t.InsertSystemLog("道尔道闸月租卡开户返回:" + returnStr);
                            dbLog.LogMessage("道尔道闸月租卡开户返回:" + returnStr);
                        }

                        // A null or empty response from the POST helper is treated as a failure
                        // and logged for resending.
                        MonthResult mm2 = JsonConvert.DeserializeObject<MonthResult>(returnStr ?? "") ?? new MonthResult { head = new MotnHead() };
                        // head.status 1 means success, followed by the same detail marking and
                        // expiry updates as for the other vendors.
                        if (mm2.head.status == 1)
                        {
                            //成功
                            string sql3 = @"
update a1 set a1.IsCarPush=1
from Wygl_Charge_ChargePayment a with(nolock)
inner join Wygl_Charge_CustomerChargeDetail a1 with(nolock) on a.ChargeDetailID=a1.ID and a1.IsPaid=2
inner join CRM_HouseInfo b with(nolock) on a.PrecinctID=b.ID
inner join CRM_HouseInfo c with(nolock) on c.ID=a.HouseID
inner join Wygl_Charge_ChargeItem d with(nolock) on d.ID=a.ChargeItemID
inner join Wygl_tenement_CustomerInfo e with(nolock) on e.ID=a.CustomerID
left join Wygl_tenement_IndividualInfo f with(nolock) on f.CustomerID=e.ID
left join System_ParamValue sp with(nolock) on sp.ParamValue=a.SquareTypeID and sp.ParamTypeID=30350002
inner join Wygl_Tenement_AutoRecord ar with(nolock) on ar.ParkingSpaceID=a.HouseID and ar.IsUsing=1
where  {0} c.ResKind='9' and d.ChargeItemName='车位管理费' and a.IsCanceled=0
and isnull(ar.AutoID,'')<>''";

                            string ffff = "a1.CalcStartDate>='" + CalcStartDate
                                + "' and a1.CalcEndDate<='" + CalcEndDate + "' and ar.ID="
                                + CarID + " and ";
                            sql3 = string.Format(sql3, ffff);
                            DataSource.Execute(sql3, null);

                            sql3 = @"update Wygl_Tenement_AutoRecord set ParkingExpiryEndDate=case when convert(datetime,isnull(ParkingExpiryEndDate,''))>'{0}' then ParkingExpiryEndDate else '{0}' end, 
ParkingExpiryBeginDate=case when convert(datetime,isnull(ParkingExpiryBeginDate,''))>'{1}' then '{1}' else (case when Year(convert(datetime,isnull(ParkingExpiryBeginDate,'')))=1900 then  '{1}' else ParkingExpiryBeginDate end) end
where ID={2}";
                            sql3 = string.Format(sql3, CalcEndDate, CalcStartDate, CarID);
                            DataSource.Execute(sql3, null);
                        }

                        // Any other status queues the call for retry with its pipe data, signing
                        // key and park id.
                        if (mm2.head.status != 1)
                        {
                            AddDoyleLog(HouseName, CarHouseID, CalcStartDate, CalcEndDate, CarNum, mm2.head.message, HeUrl, HeDoyleType, DzSign, parkID, HeJsonStr, CarID);
                        }
                    }
                }
            }

        }

        /// <summary>
        /// 第三方推送重新推送
        /// </summary>
        /// <param name="dID"></param>
        /// <param name="url"></param>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <param name="DoyleType"></param>
        /// <param name="signatureKey"></param>
        /// <param name="parkID"></param>
        /// <param name="JsonStr"></param>
        /// <param name="CarID"></param>
        /// <returns></returns>
        public string DoylePostAgain(string dID, string url, string startDate, string endDate, int DoyleType,
            string signatureKey, string parkID, string JsonStr, long CarID)
        {
            // Resends DoyleLogs entry dID according to DoyleType: 4 resends the re-signed Kt fee,
            // 1 the stored GET URL, and 2 and 3 the DD calls rebuilt from the pipe list. On
            // success it marks the charge details pushed, widens the car's expiry dates, sets
            // IsPost=1 on the log row and returns "". On failure it returns 下发失败: followed by the
            // vendor message.
            dID = SqlIds(dID);
            // The dates are quote-escaped because they are spliced into the SQL below.
            startDate = SqlStr(startDate);
            endDate = SqlStr(endDate);

            if (DoyleType == 4)
            {
                //科拓车辆充值接口
                KtCarFee ktFee = JsonConvert.DeserializeObject<KtCarFee>(JsonStr);
                string createTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

                string ts = ConvertDateTimeToLong2().ToString();
                string reqId = System.Guid.NewGuid().ToString().Replace("-", "").Substring(0, 16);
                // The request gets a new timestamp, request ID and creation time, and the
                // signature is recomputed over them.
                ktFee.ts = ts;
                ktFee.reqId = reqId;
                ktFee.createTime = createTime;
                // Round-trips amount through int so the text matches the integer placed in the
                // signature; "30000" stays "30000", while text with a decimal point throws.
                ktFee.amount = int.Parse(ktFee.amount).ToString();

                // Same key order and layout as SendDoyle's Kt fee signature, with the stored card,
                // order and period and the new ts, reqId and createTime; MD5Encrypt gives the same
                // uppercase hex as GetMd5Hash32Big.
                string queryStr = "amount=" + int.Parse(ktFee.amount) + "&carType=" + ktFee.carType + "&cardId=" + ktFee.cardId + "&chargeMethod=2&chargeNumber=" + ktFee.chargeNumber + "&createTime=" + createTime + "&freeNumber=0&orderNo=" + ktFee.orderNo + "&parkId=" + ktFee.parkId + "&payChannel=" + ktFee.payChannel
                            + "&remark=支付&reqId=" + reqId + "&serviceCode=payCarCardFee&ts=" + ts + "&userId=" + ktFee.userId + "&userName=" + ktFee.userName + "&validFrom=" + ktFee.validFrom + "&validTo=" + ktFee.validTo + "&" + signatureKey;
                string key = MD5Encrypt(queryStr);

                ktFee.key = key;

                string par2 = JsonConvert.SerializeObject(ktFee);
                t.InsertSystemLog("科拓道闸车位充值查询请求Again:" + par2);
                dbLog.LogMessage("科拓道闸车位充值查询请求Again:" + par2);

                //取正文内容
                String returnStr2 = DoHttpPost.DoPostJsonKT(par2, url);
                t.InsertSystemLog("科拓道闸车位充值查询返回Again:" + returnStr2);
                dbLog.LogMessage("科拓道闸车位充值查询返回Again:" + returnStr2);

                KtReturn kt2 = JsonConvert.DeserializeObject<KtReturn>(returnStr2);


                if (kt2.resCode == "0")
                {
                    //成功
                    string sql3 = @"
update a1 set a1.IsCarPush=1
from Wygl_Charge_ChargePayment a with(nolock)
inner join Wygl_Charge_CustomerChargeDetail a1 with(nolock) on a.ChargeDetailID=a1.ID and a1.IsPaid=2
inner join CRM_HouseInfo b with(nolock) on a.PrecinctID=b.ID
inner join CRM_HouseInfo c with(nolock) on c.ID=a.HouseID
inner join Wygl_Charge_ChargeItem d with(nolock) on d.ID=a.ChargeItemID
inner join Wygl_tenement_CustomerInfo e with(nolock) on e.ID=a.CustomerID
left join Wygl_tenement_IndividualInfo f with(nolock) on f.CustomerID=e.ID
left join System_ParamValue sp with(nolock) on sp.ParamValue=a.SquareTypeID and sp.ParamTypeID=30350002
inner join Wygl_Tenement_AutoRecord ar with(nolock) on ar.ParkingSpaceID=a.HouseID and ar.IsUsing=1
where  {0} c.ResKind='9' and d.ChargeItemName='车位管理费' and a.IsCanceled=0
and isnull(ar.AutoID,'')<>''";

                    // startDate and endDate are the log row's period; for type 4 they include the
                    // time parts that AddDoyleLog stored.
                    string ffff = "a1.CalcStartDate>='" + startDate
                        + "' and a1.CalcEndDate<='" + endDate + "' and ar.ID="
                        + CarID + " and ";

                    sql3 = string.Format(sql3, ffff);
                    DataSource.Execute(sql3, null);

                    sql3 = @"update Wygl_Tenement_AutoRecord set ParkingExpiryEndDate=case when convert(datetime,isnull(ParkingExpiryEndDate,''))>'{0}' then ParkingExpiryEndDate else '{0}' end, 
ParkingExpiryBeginDate=case when convert(datetime,isnull(ParkingExpiryBeginDate,''))>'{1}' then '{1}' else (case when Year(convert(datetime,isnull(ParkingExpiryBeginDate,'')))=1900 then  '{1}' else ParkingExpiryBeginDate end) end
where ID={2}";
                    sql3 = string.Format(sql3, endDate, startDate, CarID);
                    DataSource.Execute(sql3, null);

                    sql3 = "update DoyleLogs set IsPost=1 where ID=" + dID;
                    DataSource.Execute(sql3, null);

                    return "";
                }
                else
                {
                    return "下发失败:" + kt2.resMsg;
                }
            }
            else if (DoyleType == 1)
            {
                // Type 1 replays the stored URL with its original timestamp and sign.
                string returnStr = SendGet(url);
                t.InsertSystemLog("通通道闸车位延期返回:" + returnStr);
                dbLog.LogMessage("通通道闸车位延期返回:" + returnStr);

                ResponseSpaceByPlate dataMessage2 = JsonConvert.DeserializeObject<ResponseSpaceByPlate>(returnStr);

                if (dataMessage2.success)
                {
                    //成功
                    string sql3 = @"
update a1 set a1.IsCarPush=1
from Wygl_Charge_ChargePayment a with(nolock)
inner join Wygl_Charge_CustomerChargeDetail a1 with(nolock) on a.ChargeDetailID=a1.ID and a1.IsPaid=2
inner join CRM_HouseInfo b with(nolock) on a.PrecinctID=b.ID
inner join CRM_HouseInfo c with(nolock) on c.ID=a.HouseID
inner join Wygl_Charge_ChargeItem d with(nolock) on d.ID=a.ChargeItemID
inner join Wygl_tenement_CustomerInfo e with(nolock) on e.ID=a.CustomerID
left join Wygl_tenement_IndividualInfo f with(nolock) on f.CustomerID=e.ID
left join System_ParamValue sp with(nolock) on sp.ParamValue=a.SquareTypeID and sp.ParamTypeID=30350002
inner join Wygl_Tenement_AutoRecord ar with(nolock) on ar.ParkingSpaceID=a.HouseID and ar.IsUsing=1
where  {0} c.ResKind='9' and d.ChargeItemName='车位管理费' and a.IsCanceled=0
and isnull(ar.AutoID,'')<>''";

                    string ffff = "a1.CalcStartDate>='" + startDate
                        + "' and a1.CalcEndDate<='" + endDate + "' and ar.ID="
                        + CarID + " and ";
                    sql3 = string.Format(sql3, ffff);
                    DataSource.Execute(sql3, null);

                    sql3 = @"update Wygl_Tenement_AutoRecord set ParkingExpiryEndDate=case when convert(datetime,isnull(ParkingExpiryEndDate,''))>'{0}' then ParkingExpiryEndDate else '{0}' end, 
ParkingExpiryBeginDate=case when convert(datetime,isnull(ParkingExpiryBeginDate,''))>'{1}' then '{1}' else (case when Year(convert(datetime,isnull(ParkingExpiryBeginDate,'')))=1900 then  '{1}' else ParkingExpiryBeginDate end) end
where ID={2}";
                    sql3 = string.Format(sql3, endDate, startDate, CarID);
                    DataSource.Execute(sql3, null);

                    sql3 = "update DoyleLogs set IsPost=1 where ID=" + dID;
                    DataSource.Execute(sql3, null);

                    return "";
                }
                else
                {
                    return "下发失败:" + dataMessage2.message;
                }
            }
            else
            {
                // Types 2 and 3 share the result handling below; other types leave returnStr
                // empty.
                Dictionary<string, object> dicParam = new Dictionary<string, object>();
                string returnStr = "";
                if (DoyleType == 2)
                {
                    dicParam = new Dictionary<string, object>();
                    // Pipe fields 0 to 7, in the order SendDoyle wrote them for a renewal.
                    var JsonStr2 = JsonStr.Split('|');
                    dicParam.Add("amount", JsonStr2[0]);//实际金额，单位元
                    dicParam.Add("carNo", JsonStr2[1]);//CarNum
                    dicParam.Add("cardTypeId", JsonStr2[2]);
                    dicParam.Add("endDate", JsonStr2[3]);//date	月租车到期日yyyy-MM-dd（必填）
                    dicParam.Add("payDate", JsonStr2[4]);//支付日期yyyy-MM-dd（必填）
                    dicParam.Add("payType", JsonStr2[5]);//支付方式（必填）1银联2微信3支付宝（开放平台传参需隐藏参数，暂不开放）
                    dicParam.Add("paymentNumber", JsonStr2[6]);//交易流水号
                    dicParam.Add("startDate", JsonStr2[7]);//月租车开始日期yyyy-MM-dd（必填）
                    // type defaults to 0, so resends use the form POST.
                    returnStr = SendPOST(parkID, url, signatureKey, dicParam);
                    t.InsertSystemLog("道尔道闸月租续费返回:" + returnStr);
                    dbLog.LogMessage("道尔道闸月租续费返回:" + returnStr);
                }

                if (DoyleType == 3)//开通月租
                {
                    dicParam = new Dictionary<string, object>();
                    // Pipe fields 0 to 9, in the order SendDoyle wrote them for a new card.
                    var JsonStr2 = JsonStr.Split('|');
                    dicParam.Add("amount", JsonStr2[0]);//实际金额，单位元
                    dicParam.Add("carNo", JsonStr2[1]);//CarNum
                    dicParam.Add("cardTypeId", JsonStr2[2]);
                    dicParam.Add("contactName", JsonStr2[3]);
                    dicParam.Add("contactPhone", JsonStr2[4]);
                    dicParam.Add("endDate", JsonStr2[5]);//date	月租车到期日yyyy-MM-dd（必填）
                    dicParam.Add("payDate", JsonStr2[6]);//支付日期yyyy-MM-dd（必填）
                    dicParam.Add("payType", JsonStr2[7]);//支付方式（必填）1银联2微信3支付宝（开放平台传参需隐藏参数，暂不开放）
                    dicParam.Add("paymentNumber", JsonStr2[8]);//交易流水号
                    dicParam.Add("startDate", JsonStr2[9]);//月租车开始日期yyyy-MM-dd（必填）
                    returnStr = SendPOST(parkID, url, signatureKey, dicParam);
                    t.InsertSystemLog("道尔道闸月租卡开户返回:" + returnStr);
                    dbLog.LogMessage("道尔道闸月租卡开户返回:" + returnStr);
                }

                // head.status 1 counts as success for both types.
                MonthResult mm2 = JsonConvert.DeserializeObject<MonthResult>(returnStr);
                if (mm2.head.status == 1)
                {
                    //成功
                    string sql3 = @"
update a1 set a1.IsCarPush=1
from Wygl_Charge_ChargePayment a with(nolock)
inner join Wygl_Charge_CustomerChargeDetail a1 with(nolock) on a.ChargeDetailID=a1.ID and a1.IsPaid=2
inner join CRM_HouseInfo b with(nolock) on a.PrecinctID=b.ID
inner join CRM_HouseInfo c with(nolock) on c.ID=a.HouseID
inner join Wygl_Charge_ChargeItem d with(nolock) on d.ID=a.ChargeItemID
inner join Wygl_tenement_CustomerInfo e with(nolock) on e.ID=a.CustomerID
left join Wygl_tenement_IndividualInfo f with(nolock) on f.CustomerID=e.ID
left join System_ParamValue sp with(nolock) on sp.ParamValue=a.SquareTypeID and sp.ParamTypeID=30350002
inner join Wygl_Tenement_AutoRecord ar with(nolock) on ar.ParkingSpaceID=a.HouseID and ar.IsUsing=1
where  {0} c.ResKind='9' and d.ChargeItemName='车位管理费' and a.IsCanceled=0
and isnull(ar.AutoID,'')<>''";

                    string ffff = "a1.CalcStartDate>='" + startDate
                        + "' and a1.CalcEndDate<='" + endDate + "' and ar.ID="
                        + CarID + " and ";
                    sql3 = string.Format(sql3, ffff);
                    DataSource.Execute(sql3, null);

                    sql3 = @"update Wygl_Tenement_AutoRecord set ParkingExpiryEndDate=case when convert(datetime,isnull(ParkingExpiryEndDate,''))>'{0}' then ParkingExpiryEndDate else '{0}' end, 
ParkingExpiryBeginDate=case when convert(datetime,isnull(ParkingExpiryBeginDate,''))>'{1}' then '{1}' else (case when Year(convert(datetime,isnull(ParkingExpiryBeginDate,'')))=1900 then  '{1}' else ParkingExpiryBeginDate end) end
where ID={2}";
                    sql3 = string.Format(sql3, endDate, startDate, CarID);
                    DataSource.Execute(sql3, null);


                    sql3 = "update DoyleLogs set IsPost=1 where ID=" + dID;
                    DataSource.Execute(sql3, null);

                    return "";
                }
                else
                {
                    return "下发失败:" + mm2.head.message;
                }
            }
        }

        /// <summary>
        /// 记录到道闸日志表
        /// </summary>
        /// <param name="HouseID"></param>
        /// <param name="HouseName"></param>
        /// <param name="CalcStartDate"></param>
        /// <param name="CalcEndDate"></param>
        /// <param name="CarNum"></param>
        /// <param name="ErrorMsg"></param>
        public void AddDoyleLog(string HouseName, string HouseID, string CalcStartDate, string CalcEndDate,
            string CarNum, string ErrorMsg, string Url, int DoyleType, string signatureKey, string parkID, string JsonData, long CarID)

        {
            //DoyleType:1，万奇通通；2，道尔月卡续费；3，道尔月卡开户;4，科拓车位充值接口

            string str = @"INSERT INTO [dbo].[DoyleLogs]
           ([HouseID]
           ,[HouseName]
           ,[CalcStartDate]
           ,[CalcEndDate]
           ,[CarNum]
           ,[ErrorMsg]
           ,[Url]
           ,[DoyleType]
           ,[SignatureKey]
           ,[ParkingID]
           ,[JsonData]
           ,[CarID])
     VALUES
           ({0}
           ,'{1}'
           ,'{2}'
           ,'{3}'
           ,'{4}'
           ,'{5}'
           ,'{6}'
           ,{7}
           ,'{8}'
           ,'{9}'
           ,'{10}'
           ,{11})";
            // HouseID is inserted unquoted after SqlIds, and DoyleType and CarID as numbers, while
            // every text value is quote-escaped. The parameter list puts HouseName before HouseID,
            // but the first column filled is HouseID. DoylePostAgain sets IsPost to 1 after a
            // successful resend.
            str = string.Format(str, SqlIds(HouseID), SqlStr(HouseName), SqlStr(CalcStartDate), SqlStr(CalcEndDate),
             SqlStr(CarNum), SqlStr(ErrorMsg), SqlStr(Url), DoyleType, SqlStr(signatureKey), SqlStr(parkID), SqlStr(JsonData), CarID);
            DataSource.Execute(str, null);
        }

        /// <summary>
        /// 道尔车位开户与充值
        /// </summary>
        /// <returns></returns>
        public string SendPOST(string parkID, string url, string signatureKey,
            Dictionary<string, object> JsonData, int type = 0)
        {
            // ts is Unix time in seconds: UTC ticks minus the ticks of 1970-01-01, divided by
            // 10,000,000 ticks per second.
            DateTime d1 = DateTime.Now;
            d1 = d1.ToUniversalTime();
            long ts = (d1.Ticks - 621355968000000000) / 10000000;
            // The park id is URL-encoded, uppercased and appended to the URL as a path segment.
            url = string.Format(url + "/{0}", HttpUtility.UrlEncode(parkID).ToUpper());
            List<string> stringList = new List<string>();
            if (JsonData != null)
            {
                foreach (string key in JsonData.Keys)
                {
                    object obj = (object)key;
                    // Each pair is key=value, with the value path-encoded and then uppercased, in
                    // dictionary insertion order; this uppercase form is what gets signed.
                    stringList.Add(string.Format("{0}={1}", (object)obj.ToString(), (object)HttpUtility.UrlPathEncode(JsonData[obj.ToString()].ToString()).ToUpper()));
                }
            }
            url = string.Format("{0}?{1}", (object)url, (object)string.Join("&", stringList.ToArray()));
            //加密
            string strText = string.Format("{0}@#{1}@#{2}", url, (object)ts, signatureKey);
            string returnStr = string.Empty;

            if (type == 1)
            {
                // Type 1 sends a GET: the URL is decoded back, then signature and t are added as
                // query parameters.
                url = string.Format("{0}&signature={1}&t={2}", (object)HttpUtility.UrlDecode(url), (object)MD5Encrypt(strText), (object)ts);

                returnStr = SendGet(url);
                return returnStr;
            }

            // The log shows *** in place of the key.
            string logText = string.Format("{0}@#{1}@#***", url, (object)ts);
            t.InsertSystemLog("道尔道闸加密路径url:" + logText);
            dbLog.LogMessage("道尔道闸加密路径url:" + logText);
            NameValueCollection PostVars = new NameValueCollection();
            // For the POST, each pair is split at = and its value decoded into a form field;
            // signature and t are added as form fields as well.
            foreach (string str in stringList)
            {
                object obj = (object)str;
                string[] strArray = obj.ToString().Split('=');
                PostVars.Add(strArray[0], HttpUtility.UrlDecode(strArray[1]));
            }
            PostVars.Add("signature", MD5Encrypt(strText));
            PostVars.Add("t", ts.ToString());

            returnStr = string.Empty;
            t.InsertSystemLog("道尔道闸POST请求url:" + url + "/" + parkID);
            dbLog.LogMessage("道尔道闸POST请求url:" + url + "/" + parkID);
            returnStr += "{" + Environment.NewLine;
            foreach (string key in PostVars.AllKeys)
            {
                object obj = (object)key;
                returnStr = returnStr + "  " + string.Format("'{0}':'{1}'", (object)obj.ToString(), (object)PostVars.Get(obj.ToString())) + Environment.NewLine;
            }
            returnStr = returnStr + "}" + Environment.NewLine;
            t.InsertSystemLog("道尔道闸POST请求:" + returnStr);
            dbLog.LogMessage("道尔道闸POST请求:" + returnStr);
            // sendPostReturnStr returns null on any error, which the JSON handling in the callers
            // must tolerate.
            returnStr = sendPostReturnStr(url + "/" + parkID, PostVars, "POST");
            return returnStr;
        }

        private static string sendPostReturnStr(string url, NameValueCollection PostVars, string method)
        {
            // Posts PostVars as a form through WebClient and decodes the reply as UTF-8; any
            // exception leaves the result null.
            string str = (string)null;
            try
            {
                WebClient webClient = new WebClient();

                // Expect100Continue is a process-wide ServicePointManager setting; false sends the
                // body without waiting for a 100 Continue reply.
                System.Net.ServicePointManager.Expect100Continue = false;

                string url2 = url;
                byte[] response = webClient.UploadValues(url2, method, PostVars);
                str = Encoding.UTF8.GetString(response);
            }
            catch (Exception)
            {
            }
            return str;
        }

        public string SendGet(string url)
        {
            // Plain GET that returns the body decoded as UTF-8. Any error, including a non-success
            // status that GetResponse raises as a WebException, returns "" and is written only to
            // the console.
            try
            {
                WebRequest wrt = WebRequest.Create(url);
                HttpWebRequest httpRequest = wrt as HttpWebRequest;
                httpRequest.Method = "GET";

                HttpWebResponse httpResponse = wrt.GetResponse() as HttpWebResponse;
                Stream st = httpResponse.GetResponseStream();

                StreamReader reader = new StreamReader(st, System.Text.Encoding.UTF8);
                string str = reader.ReadToEnd();
                reader.Close();

                return str;
            }
            catch (Exception exp)
            {
                System.Console.WriteLine(exp.Message);
                return "";
            }

        }

        private static string SqlStr(string value)
        {
            // Doubles single quotes so the value can sit inside '...' in SQL; null stays null.
            return value == null ? null : value.Replace("'", "''");
        }

        private static string SqlIds(string ids)
        {
            // Keeps only digits, commas, whitespace and hyphens, so "12, 34;x" becomes "12, 34";
            // null and empty values are returned unchanged.
            return string.IsNullOrEmpty(ids) ? ids : Regex.Replace(ids, @"[^0-9,\s\-]", "");
        }

        #region 实体
        /// <summary>
        /// Header of the older DD API replies: status 1 means success, and message is stored in
        /// DoyleLogs on failure.
        /// </summary>
        public class MotnHead
        {
            private int _status;
            private string _message;
            public int status
            {
                get
                {
                    return this._status;
                }
                set
                {
                    this._status = value;
                }
            }

            public string message
            {
                get
                {
                    return this._message;
                }
                set
                {
                    this._message = value;
                }
            }
        }
        /// <summary>
        /// Body of the DD monthly card query: a non-empty cardId means the plate already has a
        /// card, and its cardTypeId is reused for the renewal.
        /// </summary>
        public class MonthDate
        {
            private string _cardId;
            private string _startDate;
            private string _endDate;
            private int _cardTypeId;
            public string cardId
            {
                get
                {
                    return this._cardId;
                }
                set
                {
                    this._cardId = value;
                }
            }
            public string startDate
            {
                get
                {
                    return this._startDate;
                }
                set
                {
                    this._startDate = value;
                }
            }
            public string endDate
            {
                get
                {
                    return this._endDate;
                }
                set
                {
                    this._endDate = value;
                }
            }
            public int cardTypeId
            {
                get
                {
                    return this._cardTypeId;
                }
                set
                {
                    this._cardTypeId = value;
                }
            }
        }
        /// <summary>
        /// The {head, body} envelope of the older DD API replies read by SendDoyle and
        /// DoylePostAgain.
        /// </summary>
        public class MonthResult
        {
            private MotnHead _head;
            private MonthDate _body;
            public MotnHead head
            {
                get
                {
                    return this._head;
                }
                set
                {
                    this._head = value;
                }
            }
            public MonthDate body
            {
                get
                {
                    return this._body;
                }
                set
                {
                    this._body = value;
                }
            }
        }
        /// <summary>
        /// Serialized into the param of the delay call; the property names are the JSON keys, and
        /// that JSON is part of the signed text.
        /// </summary>
        public class parkingspacedelay
        {
            private int _companyID;
            private string _plate;
            private int _parkID;
            private int _unit;
            private decimal _paid;
            private int _parkingSpaceID;
            public int companyID
            {
                get { return _companyID; }
                set { _companyID = value; }
            }
            public string plate
            {
                get { return _plate; }
                set { _plate = value; }
            }
            public int parkID
            {
                get { return _parkID; }
                set { _parkID = value; }
            }
            public int unit
            {
                get { return _unit; }
                set { _unit = value; }
            }
            public decimal paid
            {
                get { return _paid; }
                set { _paid = value; }
            }
            public int parkingSpaceID
            {
                get { return _parkingSpaceID; }
                set { _parkingSpaceID = value; }
            }
        }
        /// <summary>
        /// The param of the space lookup by plate, signed in the same way as the delay call.
        /// </summary>
        public class parkingspacebyplate
        {
            private int _companyID;
            private string _plate;
            private int _parkID;
            public int companyID
            {
                get { return _companyID; }
                set { _companyID = value; }
            }
            public string plate
            {
                get { return _plate; }
                set { _plate = value; }
            }
            public int parkID
            {
                get { return _parkID; }
                set { _parkID = value; }
            }
        }
        /// <summary>
        /// Reply of both calls of this vendor: success decides the outcome, and data.list[0] gives
        /// the space.
        /// </summary>
        public class ResponseSpaceByPlate
        {
            private bool _success;
            private string _message;
            private ListParkingSpacees _data;
            public bool success
            {
                get { return _success; }
                set { _success = value; }
            }
            public string message
            {
                get { return _message; }
                set { _message = value; }
            }
            public ListParkingSpacees data
            {
                get { return _data; }
                set { _data = value; }
            }
        }
        /// <summary>
        /// Maps the list member of data.
        /// </summary>
        public class ListParkingSpacees
        {
            private List<ListParkingSpace> _list;
            public List<ListParkingSpace> list
            {
                get { return _list; }
                set { _list = value; }
            }
        }
        /// <summary>
        /// paymentUnit selects how SendDoyle counts unit (1 days, 2 and 3 months, 4 and 5 years);
        /// validEndTime is the gate's current end, compared with the paid period's end.
        /// </summary>
        public class ListParkingSpace
        {
            private int _parkingspaceID;
            private int _paymentUnit;
            private string _validEndTime;
            public int parkingspaceID
            {
                get { return _parkingspaceID; }
                set { _parkingspaceID = value; }
            }
            public int paymentUnit
            {
                get { return _paymentUnit; }
                set { _paymentUnit = value; }
            }
            public string validEndTime
            {
                get { return _validEndTime; }
                set { _validEndTime = value; }
            }
        }

        #region 科拓车辆信息实体
        /// <summary>
        /// Pairs a plate entry id with its plate number; AddKTAutoInfoEdit searches these pairs to
        /// find the id of a plate.
        /// </summary>
        public class KtCarInfo
        {
            private string _id;
            private string _plateNo;
            public string id
            {
                get { return _id; }
                set { _id = value; }
            }
            public string plateNo
            {
                get { return _plateNo; }
                set { _plateNo = value; }
            }

        }
        /// <summary>
        /// Fields shared by every Kt request: appId, the MD5 key, parkId, serviceCode, ts in
        /// milliseconds and a 16-character reqId. Callers set key from a signature over the other
        /// values, so any of them changed afterwards must be re-signed.
        /// </summary>
        public class KTPublic
        {
            private string _appId;
            private string _serviceCode;
            private string _parkId;
            private string _ts;
            private string _key;

            private string _reqId;
            public string appId
            {
                get { return _appId; }
                set { _appId = value; }
            }
            public string key
            {
                get { return _key; }
                set { _key = value; }
            }
            public string parkId
            {
                get { return _parkId; }
                set { _parkId = value; }
            }
            public string serviceCode
            {
                get { return _serviceCode; }
                set { _serviceCode = value; }
            }
            public string ts
            {
                get { return _ts; }
                set { _ts = value; }
            }
            public string reqId
            {
                get { return _reqId; }
                set { _reqId = value; }
            }


        }
        /// <summary>
        /// getCarCardInfo request; plateNo is part of the signed text.
        /// </summary>
        public class KtCarSearch : KTPublic
        {
            private string _plateNo;
            public string plateNo
            {
                get { return _plateNo; }
                set { _plateNo = value; }
            }
        }
        /// <summary>
        /// delCarCardInfo request; cardId is part of the signed text.
        /// </summary>
        public class KtCarDel : KTPublic
        {
            private string _cardId;
            public string cardId
            {
                get { return _cardId; }
                set { _cardId = value; }
            }
        }
        /// <summary>
        /// Kt request that adds a carType field.
        /// </summary>
        public class KtCarRuleSearch : KTPublic
        {
            private string _carType;
            public string carType
            {
                get { return _carType; }
                set { _carType = value; }
            }

        }

        /// <summary>
        /// payCarCardFee request. It is also stored as JSON in DoyleLogs and deserialized by
        /// DoylePostAgain, so renaming a property breaks resending of stored entries.
        /// </summary>
        public class KtCarFee : KTPublic
        {
            private string _userId;
            private string _userName;
            private string _cardId;
            private string _orderNo;
            private int _carType;
            private int _payChannel;
            private int _chargeMethod;
            private int _chargeNumber;
            private string _amount;
            private int _freeNumber;
            private string _validTo;
            private string _validFrom;
            private string _createTime;
            private string _remark;

            public string userId
            {
                get { return _userId; }
                set { _userId = value; }
            }
            public string userName
            {
                get { return _userName; }
                set { _userName = value; }
            }
            public string cardId
            {
                get { return _cardId; }
                set { _cardId = value; }
            }
            public string orderNo
            {
                get { return _orderNo; }
                set { _orderNo = value; }
            }
            public int carType
            {
                get { return _carType; }
                set { _carType = value; }
            }
            public int payChannel
            {
                get { return _payChannel; }
                set { _payChannel = value; }
            }
            public int chargeMethod
            {
                get { return _chargeMethod; }
                set { _chargeMethod = value; }
            }
            public int chargeNumber
            {
                get { return _chargeNumber; }
                set { _chargeNumber = value; }
            }
            public string amount
            {
                get { return _amount; }
                set { _amount = value; }
            }
            public int freeNumber
            {
                get { return _freeNumber; }
                set { _freeNumber = value; }
            }
            public string validTo
            {
                get { return _validTo; }
                set { _validTo = value; }
            }
            public string validFrom
            {
                get { return _validFrom; }
                set { _validFrom = value; }
            }
            public string createTime
            {
                get { return _createTime; }
                set { _createTime = value; }
            }
            public string remark
            {
                get { return _remark; }
                set { _remark = value; }
            }


        }
        /// <summary>
        /// Lot entry of a Kt card: areaId is a list, filled here with one area, and id is left
        /// empty for a new card.
        /// </summary>
        public class CarLot
        {
            private List<string> _areaId;
            private string _areaName;
            private string _carType;
            private string _lotCount;
            private string _lotName;
            private string _sequence;
            private string _id;

            public List<string> areaId
            {
                get { return _areaId; }
                set { _areaId = value; }
            }
            public string areaName
            {
                get { return _areaName; }
                set { _areaName = value; }
            }
            public string carType
            {
                get { return _carType; }
                set { _carType = value; }
            }
            public string lotCount
            {
                get { return _lotCount; }
                set { _lotCount = value; }
            }
            public string lotName
            {
                get { return _lotName; }
                set { _lotName = value; }
            }
            public string sequence
            {
                get { return _sequence; }
                set { _sequence = value; }
            }
            public string id
            {
                get { return _id; }
                set { _id = value; }
            }

        }
        /// <summary>
        /// Card owner data; cardID is left empty when a card is added.
        /// </summary>
        public class CardInfo
        {
            private string _cardID;
            private string _cardName;
            private string _tel;
            private string _useName;
            public string cardID
            {
                get { return _cardID; }
                set { _cardID = value; }
            }
            public string cardName
            {
                get { return _cardName; }
                set { _cardName = value; }
            }
            public string tel
            {
                get { return _tel; }
                set { _tel = value; }
            }
            public string useName
            {
                get { return _useName; }
                set { _useName = value; }
            }
        }


        /// <summary>
        /// Body of both modifyCarCardNo and addCarCardNo; only the inherited scalar fields and
        /// userId and userName enter the signature.
        /// </summary>
        public class KtModifyCarInfo : KTPublic
        {
            private List<CarLot> _carLotList;
            private CardInfo _cardInfo;
            private List<PlateNoInfo> _plateNoInfo;
            private string _userId;
            private string _userName;

            public List<CarLot> carLotList
            {
                get { return _carLotList; }
                set { _carLotList = value; }
            }
            public CardInfo cardInfo
            {
                get { return _cardInfo; }
                set { _cardInfo = value; }
            }

            public List<PlateNoInfo> plateNoInfo
            {
                get { return _plateNoInfo; }
                set { _plateNoInfo = value; }
            }
            public string userId
            {
                get { return _userId; }
                set { _userId = value; }
            }
            public string userName
            {
                get { return _userName; }
                set { _userName = value; }
            }


        }

        /// <summary>
        /// Plate entry: an empty id marks a plate to add, and an existing id with an empty plateNo
        /// is what del mode sends.
        /// </summary>
        public class PlateNoInfo
        {
            private string _id;
            private string _etcNo;
            private string _plateNo;
            public string id
            {
                get { return _id; }
                set { _id = value; }
            }
            public string etcNo
            {
                get { return _etcNo; }
                set { _etcNo = value; }
            }

            public string plateNo
            {
                get { return _plateNo; }
                set { _plateNo = value; }
            }
        }

        /// <summary>
        /// Kt reply envelope: resCode "0" means success, and data is kept as a JSON string that
        /// callers parse again with JObject.Parse.
        /// </summary>
        public class KtReturn
        {
            private string _resCode;
            private string _resMsg;
            private string _data;
            public string resCode
            {
                get { return _resCode; }
                set { _resCode = value; }
            }
            public string resMsg
            {
                get { return _resMsg; }
                set { _resMsg = value; }
            }
            public string data
            {
                get { return _data; }
                set { _data = value; }
            }

        }
        #endregion

        #endregion
    }
}
