/*
 * Builds single sign-on login URLs for an external travel platform from a local user account. The
 * constructor loads endpoint URLs, app credentials and a skin id from system parameter group
 * 10081005; every ParamValueID from 1 to 8 must exist, or indexing the empty Select result throws.
 * GetSsoLoginUrl reads the user's mdid from the database, gets an access token, and then either
 * exchanges it for a ticket (PC) or puts it straight into a mobile URL. The token is cached
 * application-wide in the ASP.NET cache, so a live HttpContext is needed. All calls go through
 * PostHttp, which logs traffic after MaskSecrets blanks secret values, and replies are parsed with
 * Newtonsoft.Json into the nested entity classes.
 */
using System;
using PN = Newtonsoft.Json;
using System.Text;
using System.Text.RegularExpressions;
using System.Data;
using COSystemLib.Base;
using System.IO;
using System.Net;
using COSystemLib;
using COSystemLib.Log;
using System.Web;

namespace Obtelix.Interface
{
    /// <summary>
    /// 差旅平台接口
    /// </summary>
    public class TravelInterface
    {
        /// <summary>
        /// 自定义日志
        /// </summary>
        ILogger dbLog = new DBLogger();

        #region 参数
        /// <summary>
        /// 应用Token URL
        /// </summary>
        public string mTokenUrl = string.Empty;
        /// <summary>
        /// SSOTicket获取URL
        /// </summary>
        public string mTicketUrl = string.Empty;
        /// <summary>
        /// PCSSO登录URL
        /// </summary>
        public string mPcSsoLoginUrl = string.Empty;
        /// <summary>
        /// 移动端SSO登陆URL
        /// </summary>
        public string mMobileLoginUrl = string.Empty;
        /// <summary>
        /// 应用Token
        /// </summary>
        public string mToken = string.Empty;
        /// <summary>
        /// SSOTicket
        /// </summary>
        public string mTicket = string.Empty;
        /// <summary>
        /// 接口调用URL
        /// </summary>
        public string mServiceUrl = string.Empty;
        /// <summary>
        /// 应用唯一标识
        /// </summary>
        public string mClient_id = string.Empty;
        /// <summary>
        /// 应用secret
        /// </summary>
        public string mclient_secret = string.Empty;
        /// <summary>
        /// 请求ID
        /// </summary>
        public string mRequestid = string.Empty;
        /// <summary>
        /// 应用唯一标识
        /// </summary>
        public string mAppid = string.Empty;
        /// <summary>
        /// 应用密钥
        /// </summary>
        public string mAppsecret = string.Empty;
        /// <summary>
        /// 皮肤ID
        /// </summary>
        public string mSkinid = string.Empty;
        /// <summary>
        /// 版本号
        /// </summary>
        public string mVersion = "0.0.1";
        /// <summary>
        /// 系统ID
        /// </summary>
        public string mSystemId = "20160512144219375328";
        /// <summary>
        /// 客户ID
        /// </summary>
        public string mMDConsumerID = string.Empty;

        #endregion

        #region 外部接口
        /// <summary>
        /// 构造方法
        /// </summary>
        public TravelInterface()
        {
            //获取参数
            DataTable dtParam = new COSystemLib.Ado.SystemParamValue().queryParam(10081005L);
            //获取Token URL
            mTokenUrl = PublicFuction.CNullToStr(dtParam.Select("ParamValueID=1")[0]["ParamValue"]);

            //获取应用唯一标识
            mAppid = PublicFuction.CNullToStr(dtParam.Select("ParamValueID=2")[0]["ParamValue"]);
            //获取应用密钥
            mAppsecret = PublicFuction.CNullToStr(dtParam.Select("ParamValueID=3")[0]["ParamValue"]);
            //获取请求ID
            mRequestid = DateTime.Now.ToString("yyyyMMddssfff");
            //获取皮肤ID
            mSkinid = PublicFuction.CNullToStr(dtParam.Select("ParamValueID=4")[0]["ParamValue"]);

            //获取移动端SSO登陆URL
            mMobileLoginUrl = PublicFuction.CNullToStr(dtParam.Select("ParamValueID=5")[0]["ParamValue"]);
            //获取PCSSO登录URL
            mPcSsoLoginUrl = PublicFuction.CNullToStr(dtParam.Select("ParamValueID=6")[0]["ParamValue"]);
            //获取SSOTicket获取URL
            mTicketUrl = PublicFuction.CNullToStr(dtParam.Select("ParamValueID=7")[0]["ParamValue"]);
            //获取接口调用URL
            mServiceUrl = PublicFuction.CNullToStr(dtParam.Select("ParamValueID=8")[0]["ParamValue"]);
        }
        /// <summary>
        /// 根据账号查询差旅平台SsoLogin地址
        /// </summary>
        /// <param name="account">账号</param>
        /// <param name="type">类型 PC 手机 Mobile</param>
        /// <returns>登陆地址</returns>
        public string GetSsoLoginUrl(string account, string type)
        {            
            // The consumer id is looked up before the token, and both are kept in instance fields,
            // so this instance reflects the last account it was asked about.
            string url = string.Empty;
            //获取客户ID
            mMDConsumerID = GetMDConsumerID(account);
            //获取Token
            mToken = GetToken();
            // An account with no mdid, or a failed token fetch, gives an empty string and no
            // ticket call is made.
            if (string.IsNullOrEmpty(mMDConsumerID) || string.IsNullOrEmpty(mToken))
            {
                return string.Empty;
            }
            // Only the exact, case-sensitive value "PC" takes this branch; "Mobile", "手机", null or
            // any other value builds the mobile URL.
            if (type == "PC")
            {
                //获取Ticket
                
                mTicket = GetTicket(mToken, mMDConsumerID);
                //跳转链接
                url = string.Format("{0}?ticket={1}", mPcSsoLoginUrl, mTicket);
            }
            else
            {
                // The mobile URL carries the token and consumer id directly in the query string
                // with a fixed type=1, so no ticket exchange is needed.
                url = string.Format("{0}?token={1}&account={2}&type=1&skinid={3}&appid={4}", mMobileLoginUrl, mToken, mMDConsumerID,mSkinid,mAppid);

            }
            // On the PC path a failed GetTicket leaves mTicket empty, so the URL still comes back
            // non-empty and ends in "?ticket=".
            return url;
        }
        /// <summary>
        /// 根据用户账号查询差旅平台客户ID
        /// </summary>
        /// <param name="account"></param>
        /// <returns></returns>
        public string GetMDConsumerID(string account)
        {
            StringBuilder sqlStr = new StringBuilder();
            DataTable dt = new DataTable();
            string mdid = string.Empty;
            // Single quotes are doubled so the account stays inside the SQL string literal, e.g.
            // ab'c becomes 'ab''c'; a null account becomes an empty string and matches only an
            // empty Account.
            sqlStr.AppendFormat("SELECT mdid FROM System_Users WHERE Account = '{0}'", (account ?? string.Empty).Replace("'", "''"));
            COSystemLib.DataSource.Query(sqlStr.ToString(), null, dt);
            // No matching row returns an empty string; if several rows match, only the first one's
            // mdid is used.
            if (dt != null && dt.Rows.Count > 0)
            {
                mdid = PublicFuction.CNullToStr(dt.Rows[0]["mdid"]);
            }
            return mdid;
        }
        #endregion

        #region 内部实现
        /// <summary>
        /// 获取Token
        /// </summary>
        /// <returns></returns>
        public string GetToken()
        {

            string strResult = string.Empty;
            string access_token = string.Empty;
            StringBuilder dataStr = new StringBuilder();
            #region token
            try
            {
                // A cached token is returned before any request is built. Outside a web request
                // HttpContext.Current is null; that exception is caught below, and an empty token
                // is returned.
                if (HttpContext.Current.Cache.Get("TravelApplyToken") != null && HttpContext.Current.Cache.Get("TravelApplyToken") != (object)string.Empty)
                {
                    access_token = HttpContext.Current.Cache.Get("TravelApplyToken").ToString();

                    return access_token;
                }
               
                //请求数据
                dataStr.Append("{");
                // The body has the shape {"data":{"appid","appsecret"},"requestid","version"},
                // with values copied in by concatenation.
                dataStr.Append("  \"data\": {");
                dataStr.Append("    \"appid\": \"" + this.mAppid + "\",");
                dataStr.Append("    \"appsecret\": \"" + this.mAppsecret + "\"");
                dataStr.Append("  },");
                dataStr.Append("  \"requestid\": \"" + this.mRequestid + "\",");
                dataStr.Append("  \"version\": \"" + this.mVersion + "\"");
                dataStr.Append("}");

                // At most three attempts, stopping at the first errcode 0. A retry happens only
                // when the reply is JSON with a nonzero errcode. An empty reply deserializes to
                // null and non-JSON text fails to parse; either way it throws, leaves the loop and
                // goes to the catch.
                for (int i = 0; i < 3; i++)
                {

                    strResult = PostHttp(mTokenUrl, dataStr.ToString(), "application/json;charset=utf-8");
                    TokenEntity resultModel = PN.JsonConvert.DeserializeObject<TokenEntity>(strResult);

                    if (resultModel.errcode == 0)
                    {
                        // Data is filled from the JSON key "data" because Newtonsoft matches
                        // property names case-insensitively.
                        access_token = resultModel.Data.access_token;
                        break;
                    }
                }
                
                
            }
            catch (Exception ex)
            {
                // The request body holds appsecret, so it is masked before it is logged.
                dbLog.LogException("请求过程发生异常,请求内容:" + MaskSecrets(dataStr.ToString()), ex);
            }
            #endregion
            // Only a non-empty token is cached, so a failed fetch is tried again on the next call
            // instead of being remembered.
            if (access_token != string.Empty)
            {
                // Absolute expiry of 3600 seconds with no sliding. The lifetime is fixed here and
                // does not depend on the response.
                HttpContext.Current.Cache.Insert("TravelApplyToken", access_token, null, DateTime.Now.AddSeconds(3600), System.Web.Caching.Cache.NoSlidingExpiration);
            }
            return access_token;
        }



        /// <summary>
        /// 获取Ticket
        /// </summary>
        /// <param name="token"></param>
        /// <param name="employeeID"></param>
        /// <returns></returns>
        public string GetTicket(string token, string employeeID)
        {
            // Makes one request for a single-use login ticket, with no retry and no caching.
            // GetSsoLoginUrl passes the consumer id as employeeID.
            string resultStr = string.Empty;
            string ticket = string.Empty;
            StringBuilder dataStr = new StringBuilder();
            try
            {
                //请求数据
                dataStr.Append("{");
                // access_token sits at the top level of this body, not inside "data". MaskSecrets
                // matches it there as well.
                dataStr.Append("  \"access_token\": \"" + token + "\",");
                dataStr.Append("  \"data\": {");
                dataStr.Append("    \"employeeID\": \"" + employeeID + "\",");
                dataStr.Append("    \"opType\": \"1\",");
                dataStr.Append("    \"systemId\": \"" + this.mSystemId + "\",");
                dataStr.Append("    \"uid\": \"\"");
                dataStr.Append("  },");
                // The same requestid set at construction is sent on both the token and the ticket
                // request of one instance.
                dataStr.Append("  \"requestid\": \"" + this.mRequestid + "\",");
                dataStr.Append("  \"version\": \"" + this.mVersion + "\"");
                dataStr.Append("}");
                resultStr = PostHttp(mTicketUrl, dataStr.ToString(), "application/json;charset=utf-8");
                
                TicketEntity resultModel = PN.JsonConvert.DeserializeObject<TicketEntity>(resultStr);
                // A nonzero errcode leaves the ticket empty. The raw reply, including errmsg, is
                // already in the PostHttp response log.
                if (resultModel.errcode == 0)
                {
                    ticket = resultModel.data.ticket;
                }
            }
            catch (Exception ex)
            {
                // Parse failures of an empty or non-JSON reply land here too, and the method
                // returns an empty ticket.
                dbLog.LogException("请求过程发生异常,请求内容:" + MaskSecrets(dataStr.ToString()), ex);
            }
            return ticket;
        }
        /// <summary>
        /// 发送Http请求
        /// </summary>
        /// <param name="url">请求URL</param>
        /// <param name="param">参数</param>
        /// <returns>返回数据</returns>
        public string PostHttp(string url, string param)
        {
            // POSTs param as a form-urlencoded body and returns the reply text. It differs from
            // the three-argument overload only in having a fixed content type.
            string strResult = string.Empty;
            try
            {
                dbLog.LogMessage("请求,url:" + url + ",param：" + MaskSecrets(param));
                HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);
                req.Method = "POST";
                req.ContentType = "application/x-www-form-urlencoded;charset=utf-8";
                // ContentLength must be the UTF-8 byte count, not the character count. For
                // example, "a中" is 2 characters but 4 bytes.
                byte[] postData = Encoding.UTF8.GetBytes(param);
                req.ContentLength = postData.Length;
                using (Stream reqStream = req.GetRequestStream())
                {
                    reqStream.Write(postData, 0, postData.Length);
                }
                // HttpWebRequest throws WebException for 4xx and 5xx statuses, so those go to the
                // catch. The check below only sees other non-200 statuses such as 204, which
                // return an empty string.
                HttpWebResponse response = (HttpWebResponse)req.GetResponse();
                if (response.StatusCode != HttpStatusCode.OK)
                {
                    string errorMessage = string.Format("请求失败，返回状态为: {0}", response.StatusCode);
                    dbLog.LogMessage(errorMessage);
                    response.Close();
                    return strResult;
                }
                Stream stream = response.GetResponseStream();
                // The body is always decoded as UTF-8, whatever charset the server declares.
                using (StreamReader reader = new StreamReader(stream, Encoding.UTF8))
                {
                    strResult = reader.ReadToEnd();
                    reader.Close();
                }
                stream.Close();
                response.Close();
                // The reply may contain a fresh access_token, so it is masked before it is logged.
                dbLog.LogMessage("响应内容:" + MaskSecrets(strResult));
            }
            catch (Exception ex)
            {
                // On failure the exception message is returned instead of an empty string. Callers
                // that parse the result as JSON will throw on it and rely on their own catch.
                strResult = ex.Message;
                dbLog.LogException("请求过程发生异常,请求内容:" + MaskSecrets(param), ex);
            }
            return strResult;
        }

        /// <summary>
        /// 发送Http请求
        /// </summary>
        /// <param name="url">请求URL</param>
        /// <param name="param">参数</param>
        /// <param name="ContentType">请求类型</param>
        /// <returns>返回数据</returns>
        public string PostHttp(string url, string param, string ContentType)
        {
            // Same steps as the two-argument overload, but the caller sets the content type.
            // GetToken and GetTicket pass JSON with a UTF-8 charset.
            string strResult = string.Empty;
            try
            {
                dbLog.LogMessage("请求,url:" + url + ",param：" + MaskSecrets(param));
                HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);
                req.Method = "POST";
                // The header should match how param is encoded. The body bytes are always UTF-8,
                // whatever charset is named here.
                req.ContentType = ContentType;
                byte[] postData = Encoding.UTF8.GetBytes(param);
                req.ContentLength = postData.Length;
                using (Stream reqStream = req.GetRequestStream())
                {
                    reqStream.Write(postData, 0, postData.Length);
                }
                HttpWebResponse response = (HttpWebResponse)req.GetResponse();
                if (response.StatusCode != HttpStatusCode.OK)
                {
                    string errorMessage = string.Format("请求失败，返回状态为: {0}", response.StatusCode);
                    dbLog.LogMessage(errorMessage);
                    response.Close();
                    return strResult;
                }
                Stream stream = response.GetResponseStream();
                using (StreamReader reader = new StreamReader(stream, Encoding.UTF8))
                {
                    strResult = reader.ReadToEnd();
                    reader.Close();
                }
                stream.Close();
                response.Close();
                dbLog.LogMessage("响应内容:" + MaskSecrets(strResult));
            }
            catch (Exception ex)
            {
                // As in the other overload, the caller gets exception text rather than JSON, so a
                // downstream parse fails and is caught there.
                strResult = ex.Message;
                dbLog.LogException("请求过程发生异常,请求内容:" + MaskSecrets(param), ex);
            }
            return strResult;
        }

        /// <summary>
        /// 日志内容中隐藏密钥和Token
        /// </summary>
        /// <param name="text">日志内容</param>
        /// <returns>处理后的内容</returns>
        private static string MaskSecrets(string text)
        {
            // Null or empty text is returned unchanged, so logging callers need no null check.
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }
            // Keeps the quoted key, the colon and the opening quote, and replaces the value up to
            // the next quote. For example, {"access_token": "xyz"} becomes {"access_token":
            // "***"}. Only appsecret and access_token are masked; appid, employeeID and ticket are
            // logged as they are.
            return Regex.Replace(text, "(\"(?:appsecret|access_token)\"\\s*:\\s*\")[^\"]*", "$1***");
        }
        #endregion

        #region 实体类定义

        /// <summary>
        /// Token实体
        /// </summary>
        public class TokenEntity
        {
            /// <summary>
            /// Zero means success. GetToken and GetTicket test only this field, not successful or
            /// errmsg.
            /// </summary>
            public int errcode { get; set; }

            public string errmsg { get; set; }

            /// <summary>
            /// Bound to the JSON key "data" through case-insensitive name matching. It stays null
            /// when the key is missing, so reading it after errcode 0 assumes the service always
            /// sends it.
            /// </summary>
            public TokenData Data { get; set; }
            public string successful { get; set; }
        }

        /// <summary>
        /// Token实体-data
        /// </summary>
        public class TokenData
        {
            /// <summary>
            /// Becomes the value cached under "TravelApplyToken" and passed into the ticket and
            /// mobile URLs.
            /// </summary>
            public string access_token { get; set; }
            public string expires_in { get; set; }
        }

        /// <summary>
        /// Ticket实体
        /// </summary>
        public class TicketEntity
        {
            /// <summary>
            /// Tested against zero in GetTicket before the ticket is read.
            /// </summary>
            public int errcode { get; set; }

            public string errmsg { get; set; }

            /// <summary>
            /// If the reply has errcode 0 but no "data" object, this stays null and reading the
            /// ticket throws into GetTicket's catch.
            /// </summary>
            public TicketData data { get; set; }
            public string successful { get; set; }
        }

        /// <summary>
        /// Ticket-data
        /// </summary>
        public class TicketData
        {
            /// <summary>
            /// On the PC path this value is appended to the PC login URL as the ticket query
            /// parameter.
            /// </summary>
            public string ticket { get; set; }
            public string returnUrl { get; set; }
        }


        /// <summary>
        /// 响应实体
        /// </summary>
        public class ResponseData
        {
            /// <summary>
            /// 返回头
            /// </summary>
            public Meta meta { get; set; }
        }

        /// <summary>
        /// 返回头
        /// </summary>
        public class Meta
        {
            /// <summary>
            /// 错误代码
            /// </summary>
            public int errcode { get; set; }
            /// <summary>
            /// 错误消息
            /// </summary>
            public string errmsg { get; set; }

        }
        #endregion
    }
}
