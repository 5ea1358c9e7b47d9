using System;
using COSystemLib.Base;
using Newtonsoft.Json.Linq;

namespace COSystemLib.Tools.DingTalk
{
    /// <summary>Calls of DingTalk's open API that the callbacks need.</summary>
    public static class DingTalkHelper
    {
        /// <summary>
        /// The access token of an application (its key and secret), from DingTalk's gettoken call;
        /// an error that DingTalk answers is thrown with its message.
        /// </summary>
        public static string getToken(string appKey, string appSecret)
        {
            string response = HttpHelper.Get("https://oapi.dingtalk.com/gettoken", "appkey=" + Uri.EscapeDataString(appKey ?? "") + "&appsecret=" + Uri.EscapeDataString(appSecret ?? ""));
            JObject json = JObject.Parse(response);
            if (PublicFuction.CNullToInt(json["errcode"]) != 0)
            {
                throw new Exception(PublicFuction.CNullToStr(json["errmsg"]));
            }
            return PublicFuction.CNullToStr(json["access_token"]);
        }
    }
}
