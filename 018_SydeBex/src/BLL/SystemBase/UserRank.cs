/*
 * Two data helpers share this namespace: one reads a user's most recent work-rank record, and the
 * other logs in to an external HTTP API and returns a token. GetToken makes two calls. The first
 * fetches a session key and secret. The second signs a login request with that secret and posts
 * it. The key pair and the API URL it used are then written onto the returned data.
 */
using System;
using System.Collections.Generic;
using COSystemLib;
using System.Linq;
using SydeBex.Entity.System;
using System.Data;
using COSystemLib.Base;
using Newtonsoft.Json;
using ObteLix.PayInterface.Alipay;

namespace SydeBex.BLL.SystemBase
{
    public class UserRank
    {
        public List<UserRankE> GetUserRankInfo(long userID) {
            DataTable dt = new DataTable();
            // The subquery picks the user's latest CreateDate, so only the newest snapshot is
            // returned; if several rows share that date, all of them come back.
            string query = @" select a.UserID,a.BMPRank,a.BMPRankPer,a.CreateDate,a.DocumentRank,a.DocumentRankPer,a.MailRank,a.MailRankPer,a.ID from System_Users_WorkRank a with(nolock)   where a.UserID=" + userID + " and a.CreateDate=(select MAX(CreateDate) from System_Users_WorkRank with(nolock) where UserID=" + userID + " )";
            DataSource.Query(query, null, dt);
            List<UserRankE> result = ConvertHelper<UserRankE>.FillModel(dt);
            return result;
        }
    }
}
namespace SydeBex.BLL.SystemBase
{
    public class YzsHelper
    {
        public YzsCodeMsgE<YzsTokenE> GetToken(string apiUrl, YzsTokenE user,out ReturnCode rc)
        {
            if (string.IsNullOrEmpty(apiUrl))
            {
                apiUrl = "http://api.property-service.example/app.do?";
            }
            // LastIndexOf gives -1 when there is no '?', so one is appended; a URL that already
            // contains '?' is used as given, so it should end with it.
            if (apiUrl.LastIndexOf('?') < 0)
            {
                apiUrl +="?";
            }
            YzsCodeMsgE<YzsTokenE> info = new YzsCodeMsgE<YzsTokenE>();
            var rtnJson = new Common().DoHttpPost("", apiUrl + "method=account.authority.getkey",out rc);
            if (rc.Code > 0)
            {
                var md5 = JsonConvert.DeserializeObject<YzsCodeMsgE<YzsMd5KeyE>>(rtnJson);
                //获取时间戳
                DateTime startTime = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1, 0, 0, 0, 0));
                // A tick is 100 ns, so dividing by 10,000,000 gives whole seconds since the Unix
                // epoch; e.g. a difference of 17,000,000,000,000,000 ticks becomes 1,700,000,000.
                long timestamp = (DateTime.Now.Ticks - startTime.Ticks) / 10000000;

                // JsonConvert.ToString quotes and escapes each value, and a null password or staff
                // number becomes an empty string.
                string postData = "{\"loginType\":104,\"password\":" + JsonConvert.ToString(user.password ?? "") + ",\"staffNo\":" + JsonConvert.ToString(user.staffNo ?? "") + "}";
                string pms = "appInfo=APP_INFO_PLACEHOLDER&method=property.login.doLogin&params=" + postData + "&session_key=" + md5.data.session_key + "&timestamp=" + timestamp;
                // The signature covers the unescaped params text, while the request actually sent
                // carries the URI-escaped form, so both strings must keep the same fields in the
                // same order.
                var sign = AlipayMD5.Sign(pms, md5.data.session_secret, "utf-8");
                string sendPms = "appInfo=APP_INFO_PLACEHOLDER&method=property.login.doLogin&params=" + Uri.EscapeDataString(postData) + "&session_key=" + md5.data.session_key + "&timestamp=" + timestamp;
                rtnJson = new Common().DoHttpPost("", apiUrl + sendPms + "&sign=" + sign,out rc);
                if (rc.Code > 0)
                {
                    info = JsonConvert.DeserializeObject<YzsCodeMsgE<YzsTokenE>>(rtnJson);
                }
                // The session key and secret from the first call are written onto the login result
                // so they travel with the token.
                info.data.session_key = md5.data.session_key;
                info.data.session_secret = md5.data.session_secret;
            }
            info.data.apiUrl = apiUrl;
            return info;
        }
    }
}
