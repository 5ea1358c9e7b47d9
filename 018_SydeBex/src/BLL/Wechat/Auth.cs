/*
 * Handles WeChat web authorization. It turns an OAuth code into a WeChat user ID, matches that ID
 * to a row in system_users and logs in with that row's account. It can also sign a page URL for
 * the JS-SDK. WebAuthLogin first tries a direct match on WechatUserID. When none is found, it
 * fetches the user's mobile number from WeChat, binds the ID to users with that number and tries
 * again. GetSignature builds the ticket string for signing and GenarateSignature hashes it.
 * Results are written into the caller's AuthResultEntity, which is also returned as the single
 * record of a ResponseData.
 */
using COSystemLib;
using COSystemLib.Base;
using Obtelix.MobileEntity;
using SydeBex.Entity;
using SydeBex.Entity.Wechat;
using Obtelix.Interface.Wechat;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace SydeBex.BLL.Wechat
{
    public class Auth
    {
        /// <summary>
        /// authResultEntity is supplied by the caller and filled in place. It must be non-null
        /// whenever an auth code or the signature fields are present, because its properties are
        /// assigned directly.
        /// </summary>
        public ResponseData WebAuthLogin(WebAuthEntity authInfo, ref AuthResultEntity authResultEntity)
        {
            ResponseData rep = new ResponseData();
            rep.Record = new List<Object>();
            rep.NWRespCode = "0000";
            rep.NWErrMsg = "处理成功";

            LoginInfoEntity loginInfo = new LoginInfoEntity();
            try
            {
                string userId = "";
                string user_ticket = "";
                string encryptString = "";
                // The access token is requested before any branch, so if this call fails, both the
                // login and the signature paths end in the catch below.
                string accessToken = WechatInterface.GetAccessTokenValue(authInfo.appid, authInfo.secret);
                if (authInfo.authcode != null && authInfo.authcode != "")
                {
                    string result = WechatInterface.GetUserInfo(accessToken, authInfo.authcode);
                    JObject res = JObject.Parse(result);
                    // The user-info reply must carry errcode "0". Any other value aborts with
                    // WeChat's errmsg as the exception message.
                    if (PublicFuction.CNullToStr(res["errcode"]) == "0")
                    {
                        userId = PublicFuction.CNullToStr(res["UserId"]);
                        user_ticket = PublicFuction.CNullToStr(res["user_ticket"]);
                    }
                    else
                    {
                        throw new Exception(PublicFuction.CNullToStr(res["errmsg"]));
                    }

                    // 取服务器用户信息
                    loginInfo = LoginByWechatUserID(userId);
                    // A non-empty Account means the WeChat ID is already bound and the system
                    // login succeeded. LoginByWechatUserID returns an entity without an Account
                    // both when no row matches and when the login is rejected.
                    if (PublicFuction.CNullToStr(loginInfo.Account) != "")
                    {
                        //如果系统用户表中有，则不用从服务器取 用户信息

                        authResultEntity.loginInfo = loginInfo;
                    }
                    else
                    {
                        //从微信获取用户信息
                        string detail = WechatInterface.GetUserDetail(accessToken, user_ticket);
                        JObject detailRes = JObject.Parse(detail);
                        string userid = PublicFuction.CNullToStr(detailRes["userid"]);
                        string mobile = PublicFuction.CNullToStr(detailRes["mobile"]);
                        // Both userid and mobile are needed before binding. Otherwise loginInfo
                        // stays the unmatched entity from the first lookup and is still handed
                        // back to the caller.
                        if (userid != "" && mobile != "")
                        {
                            //用微信返回的手机号，匹配物业系统的用户，如果匹配到则登录，否则就返回一个微信授权信息对象
                            loginInfo = LoginByWechatUserIDAndMobile(userid, mobile);
                        }
                        authResultEntity.loginInfo = loginInfo;
                    }
                }

                //是否返回晒单的签名
                if (PublicFuction.CNullToStr(authInfo.appid) != ""
                    && PublicFuction.CNullToStr(authInfo.secret) != ""
                    && PublicFuction.CNullToStr(authInfo.noncestr) != ""
                    && PublicFuction.CNullToStr(authInfo.timestamp) != ""
                    && PublicFuction.CNullToStr(authInfo.url) != "")
                {
                    // A signature is produced only when appid, secret, noncestr, timestamp and url
                    // are all non-empty. An empty string stored here means GetSignature failed
                    // internally.
                    encryptString = GetSignature(authInfo);
                    authResultEntity.encryptString = encryptString;
                }

                // The caller's entity is added as the only record whether or not a login or a
                // signature was filled in.
                rep.RecordCount = 1;
                rep.Record.Add(authResultEntity);
            }
            catch (Exception ex)
            {
                rep.NWRespCode = "-999";
                rep.NWErrMsg = ex.Message;
                throw ex;
            }
            return rep;
        }

        /// <summary>
        /// 获取签名值
        /// </summary>
        /// <param name="AuthInfo"></param>
        /// <returns></returns>
        public string GetSignature(WebAuthEntity AuthInfo)
        {
            string res = "";
            try
            {
                string accessToken = WechatInterface.GetAccessTokenValue(AuthInfo.appid, AuthInfo.secret);
                string ticket = "";
                // Any non-null agentid, even an empty string, selects the agent ticket. Only null
                // falls back to the ordinary jsapi ticket.
                if (AuthInfo.agentid != null)
                {
                    ticket = WechatInterface.GetAgentTicketValue(accessToken);
                }
                else
                {
                    ticket = WechatInterface.GetTicketValue(accessToken);
                }
                // Fields are joined in the fixed order jsapi_ticket, noncestr, timestamp, url,
                // without escaping. With ticket T, noncestr abc, timestamp 1 and url u the result
                // is "jsapi_ticket=T&noncestr=abc&timestamp=1&url=u".
                string sMsgEncrypt = string.Format("jsapi_ticket={0}&noncestr={1}&timestamp={2}&url={3}", ticket, AuthInfo.noncestr, AuthInfo.timestamp, AuthInfo.url);
                res = GenarateSignature(sMsgEncrypt);
            }
            catch
            {
            }
            // Any exception from the token, ticket or hashing step is swallowed, so the caller
            // gets an empty string instead of an error.
            return res;
        }

        /// <summary>
        /// sha1签名
        /// </summary>
        /// <param name="sMsgEncrypt"></param>
        /// <returns></returns>
        public string GenarateSignature(string sMsgEncrypt)
        {
            SHA1 sha;
            ASCIIEncoding enc;
            string hash = "";

            try
            {
                sha = new SHA1CryptoServiceProvider();
                // ASCIIEncoding replaces each non-ASCII character with '?', so text containing
                // such characters is hashed in that altered form.
                enc = new ASCIIEncoding();
                byte[] sMsg = enc.GetBytes(sMsgEncrypt);
                byte[] sRsp = sha.ComputeHash(sMsg);
                // SHA-1 yields 20 bytes, which BitConverter renders as dash-separated pairs.
                // Removing the dashes and lowering the case gives 40 lowercase hex characters; for
                // example, AB-01 becomes ab01.
                hash = BitConverter.ToString(sRsp).Replace("-", "");
                hash = hash.ToLower();
            }
            catch (Exception Ex)
            {
                throw;
            }
            return hash;

        }

        public LoginInfoEntity LoginByWechatUserIDAndMobile(string wcUserID, string mobile)
        {
            // Binds the WeChat ID to every user row whose MobilePhone equals the number WeChat
            // reported. If several rows share that number, the lookup that follows finds more than
            // one match and throws.
            string sql = "update system_users set WechatUserID  = @WechatUserID where MobilePhone=@MobilePhone";
            ParameterList p = new ParameterList();
            p.addParameter("@WechatUserID", SqlDbType.VarChar, 0, wcUserID);
            p.addParameter("@MobilePhone", SqlDbType.VarChar, 0, mobile);
            DataSource.Execute(sql, p);
            return LoginByWechatUserID(wcUserID);
        }

        public LoginInfoEntity LoginByWechatUserID(string wcUserID)
        {
            DataTable Res = new DataTable();
            LoginInfoEntity loginInfo = new LoginInfoEntity();
            try
            {
                #region 根据微信 WechatUserID 取物业系统中的 UserFid 和 password
                string sql = "select * from system_users with(nolock) where WechatUserID  = @WechatUserID";
                ParameterList p = new ParameterList();
                p.addParameter("@WechatUserID", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(wcUserID));
                DataSource.Query(sql, p, Res);

                // With no bound user, the method returns an empty LoginInfoEntity rather than
                // null, and WebAuthLogin detects this by its empty Account.
                if (Res.Rows.Count == 0)
                {
                    return loginInfo;
                }
                else if (Res.Rows.Count > 1)
                {
                    // Two or more rows bound to one WeChat ID stop the login instead of picking
                    // one of them.
                    throw new Exception("物业系统中匹配到多个用户");
                }
                #endregion

                #region 查出 UserFid 和 password
                string account = PublicFuction.CNullToStr(Res.Rows[0]["Account"]);
                string lastpassword = PublicFuction.CNullToStr(Res.Rows[0]["Password"]);
                // The stored password is decrypted so that the normal account-and-password login
                // in Login.Auth can run for the WeChat user.
                string password = PublicFuction.Decrypt(lastpassword);
                #endregion

                #region 物业系统登录
                long operatorId = 0;
                Login loginCom = new Login();
                loginCom.Account = account;
                loginCom.PassWord = password;
                loginCom.Mac = "mac";
                ResponseData responseData = loginCom.Auth(ref operatorId);
                // Only a "0000" response with at least one record counts as success. Otherwise the
                // empty entity is returned without raising an error.
                if (responseData.NWRespCode == "0000" && responseData.Record.Count > 0)
                {
                    loginInfo = (LoginInfoEntity)responseData.Record[0];
                }
                #endregion

                return loginInfo;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
