/*
 * Wraps WeChat enterprise API calls for access tokens, JS-API tickets and member lookups.
 * GetAccessTokenValue, GetTicketValue and GetAgentTicketValue look in CacheHelper first. On a miss
 * they call GetToken, GetTicket or GetAgentTicket, deserialize the reply, and cache the value for
 * the reply's expires_in. The two ticket methods need a token, normally the one from
 * GetAccessTokenValue. GetUserInfo and GetUserDetail return the raw JSON to the caller. API errors
 * and HTTP failures reach the caller as exceptions.
 */
using COSystemLib;
using COSystemLib.Base;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Web;

namespace Obtelix.Interface.Wechat
{
    /// <summary>
    /// 微信用接口对接类
    /// </summary>
    public class WechatInterface
    {
        /// <summary>
        /// 获取accesstoke的值，先判断是否有缓存，有则取缓存，如果没有则获取内容，并设置缓存
        /// </summary>
        /// <param name="AppKey">微信密钥</param>
        /// <param name="AppSecret">微信秘钥</param>
        /// <returns></returns>
        public static string GetAccessTokenValue(string AppKey, string AppSecret)
        {
            string token = string.Empty;
            try
            {
                // The cache key uses only AppSecret plus "_Token", so each secret has one cached
                // token; AppKey is not part of the key.
                string keyname = string.Format("{0}_{1}", AppSecret, "Token");
                Object CachAT = CacheHelper.GetCache(keyname);
                if (CachAT == null)
                {
                    string returnValue = GetToken(AppKey, AppSecret);
                    // The JObject is parsed only to read errmsg on failure. A reply that is not
                    // JSON throws here before the token is read.
                    JObject obj = JObject.Parse(returnValue);
                    TokenEntity ret = JsonConvert.DeserializeObject<TokenEntity>(returnValue);
                    // errcode 0 means success, and the reply's expires_in is passed to SetCache as
                    // the lifetime of the cached token.
                    if (ret.errcode == 0)
                    {
                        token = ret.access_token;
                        CacheHelper.SetCache(keyname, token, ret.expires_in);
                    }
                    else
                    {
                        // A nonzero errcode becomes an exception with the API's errmsg, and
                        // nothing is cached.
                        throw new Exception(PublicFuction.CNullToStr(obj["errmsg"]));
                    }
                }
                else
                {
                    token = CachAT.ToString();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return token;
        }

        /// <summary>
        /// 获取token
        /// </summary>
        /// <param name="AppKey"></param>
        /// <param name="AppSecret"></param>
        /// <returns></returns>
        public static string GetToken(string AppKey, string AppSecret)
        {
            string message = string.Empty;
            try
            {
                string postUrl = "https://qyapi.weixin.qq.com/cgi-bin/gettoken?corpid={0}&corpsecret={1}";
                postUrl = string.Format(postUrl, AppKey, AppSecret);
                // The raw JSON reply is returned unparsed, and GetAccessTokenValue checks its
                // errcode.
                message = HttpHelper.Get(postUrl, "");
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return message;
        }

        /// <summary>
        /// 获取Ticket
        /// </summary>
        /// <param name="token"></param>
        /// <returns></returns>
        public static string GetTicket(string token)
        {
            string message = string.Empty;
            try
            {
                string url = "https://qyapi.weixin.qq.com/cgi-bin/get_jsapi_ticket?access_token={0}";
                url = string.Format(url, token);
                // Returns the enterprise JS-API ticket reply for the given token, unparsed.
                message = HttpHelper.Get(url, "");
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return message;
        }

        /// <summary>
        /// 获取企业应用Ticket
        /// </summary>
        /// <param name="token"></param>
        /// <returns></returns>
        public static string GetAgentTicket(string token)
        {
            string message = string.Empty;
            try
            {
                // type=agent_config asks for the application-level ticket, which is different from
                // the enterprise ticket that GetTicket fetches.
                string url = "https://qyapi.weixin.qq.com/cgi-bin/ticket/get?access_token={0}&type=agent_config";
                url = string.Format(url, token);
                message = HttpHelper.Get(url, "");
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return message;
        }

        /// <summary>
        /// 根据access_token取ticket
        /// </summary>
        /// <param name="token"></param>
        /// <returns></returns>
        public static string GetTicketValue(string token)
        {
            string ticket = string.Empty;
            try
            {
                // The cache key is built from the token itself, so a new token starts a new cache
                // entry and the ticket is fetched again.
                string tkName = string.Format("{0}_{1}", token, "Ticket");
                Object CachAT = CacheHelper.GetCache(tkName);
                if (CachAT == null)
                {
                    string returnValue = WechatInterface.GetTicket(token);
                    TicketEntity ret = JsonConvert.DeserializeObject<TicketEntity>(returnValue);
                    // Only a reply with errcode 0 is cached; otherwise errmsg is thrown and the
                    // next call asks the API again.
                    if (ret.errcode == 0)
                    {
                        ticket = ret.ticket;
                        CacheHelper.SetCache(tkName, ticket, ret.expires_in);
                    }
                    else
                    {
                        throw new Exception(ret.errmsg);
                    }
                }
                else
                {
                    ticket = CachAT.ToString();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return ticket;
        }

        /// <summary>
        /// 根据access_token取企业应用ticket
        /// </summary>
        /// <param name="token"></param>
        /// <returns></returns>
        public static string GetAgentTicketValue(string token)
        {
            string ticket = string.Empty;
            try
            {
                // The "_AgentTicket" suffix keeps this entry apart from the enterprise ticket
                // cached under the same token.
                string tkName = string.Format("{0}_{1}", token, "AgentTicket");
                Object CachAT = CacheHelper.GetCache(tkName);
                if (CachAT == null)
                {
                    string returnValue = WechatInterface.GetAgentTicket(token);
                    TicketEntity ret = JsonConvert.DeserializeObject<TicketEntity>(returnValue);
                    // The agent ticket reply has the same shape as the enterprise one, so the same
                    // TicketEntity and errcode check are used.
                    if (ret.errcode == 0)
                    {
                        ticket = ret.ticket;
                        CacheHelper.SetCache(tkName, ticket, ret.expires_in);
                    }
                    else
                    {
                        throw new Exception(ret.errmsg);
                    }
                }
                else
                {
                    ticket = CachAT.ToString();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return ticket;
        }

        /// <summary>
        /// 根据微信获取成员UserID
        /// </summary>
        /// <param name="token"></param>
        /// <param name="code"></param>
        /// <returns></returns>
        public static string GetUserInfo(string token, string code)
        {
            string message = string.Empty;
            string postUrl = "https://qyapi.weixin.qq.com/cgi-bin/user/getuserinfo?access_token={0}&code={1}";
            postUrl = string.Format(postUrl, token, code);
            // Exchanges the code for member identity. The reply is returned unparsed and errcode
            // is not checked here.
            message = HttpHelper.Get(postUrl, "");
            return message;
        }

        /// <summary>
        /// 根据ticket获取成员信息
        /// </summary>
        /// <param name="token"></param>
        /// <param name="ticket"></param>
        /// <returns></returns>
        public static string GetUserDetail(string token, string ticket)
        {
            string message = string.Empty;
            string postUrl = "https://qyapi.weixin.qq.com/cgi-bin/auth/getuserdetail?access_token={0}";
            postUrl = string.Format(postUrl, token);
            // The ticket is sent in a JSON body as user_ticket; only the token goes in the query
            // string.
            string postData = PublicFunction.Object2Json(new { user_ticket = ticket });
            // The member detail reply is returned unparsed, so the caller must check errcode.
            message = HttpHelper.Post(postUrl, postData, "");
            return message;
        }
    }
}
