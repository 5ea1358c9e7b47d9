/*
 * Builds a single-sign-on link into a WinMail web mail server for the current system user. It
 * reads its switch, host, API key, secret and admin credentials from system parameters, and takes
 * the mailbox name and decoded password from the user tables. It then calls the server's signed
 * login API. If login fails for a non-admin user, it logs in as the mail administrator, pushes the
 * local password to the mailbox with a user edit call, and retries once. Each error is reported
 * through the msg out parameter with an empty URL returned.
 */
using System;
using System.Data;
using System.Text;
using System.Runtime.Serialization.Json;

namespace Obtelix.Interface
{
    public class WinMail
    {
        /// <summary>
        /// DataContractJsonSerializer maps this class's public read/write properties by name, so
        /// result and info must match the JSON keys the server returns.
        /// </summary>
        public class WinMailReponse
        {
            string _result;
            public string result { get { return _result; } set { _result = value; } }

            WinMailReponseInfo _info;
            public WinMailReponseInfo info { get { return _info; } set { _info = value; } }
        }

        /// <summary>
        /// Carries the session id that a successful login hands back.
        /// </summary>
        public class WinMailReponseInfo
        {
            string _sessid;
            public string sessid { get { return _sessid; } set { _sessid = value; } }

            string _user;
            public string user { get { return _user; } set { _user = value; } }
        }

        /// <summary>
        /// 生成winmail连接
        /// </summary>
        public static string GetWinMailLoginUrl(bool haschange, out string msg)
        {
            // Callers start with haschange false; the method passes true only to itself, after it
            // has updated the mailbox password.
            msg = "";
            try
            {
                string url = string.Empty;
                msg = string.Empty;
                COSystemLib.Ado.SystemParamValue av = new COSystemLib.Ado.SystemParamValue();
                // When the switch parameter is anything other than "1", the method stops with an
                // empty URL and a message.
                if (av.getParamValue("90106003", "1") != "1")
                {
                    msg = "Winmail开关未开启";
                    return url;
                }
                string hostapp = av.getParamValue("90106003", "2") + "/openapi.php";
                string apikey = av.getParamValue("90106003", "3");
                string secret = av.getParamValue("90106003", "4");
                // The timestamp is Unix time in seconds, and Convert.ToInt64 rounds it to the
                // nearest second instead of truncating it.
                TimeSpan ts = DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0);
                string timestamp = Convert.ToInt64(ts.TotalSeconds).ToString();

                string method = "login", user;
                string username = string.Empty;
                string password = string.Empty;

                #region 得到用户对应的邮件账号，获取密码
                user = COSystemLib.Ado.SystemUsers.Account;
                username = string.Empty;
                password = string.Empty;
                DataTable userdt = new COSystemLib.Ado.SystemUsers().Login(user);
                if (userdt != null && userdt.Rows.Count > 0)
                {
                    DataRow userdr = userdt.Rows[0];
                    // Login can return several rows, so the row whose Account matches exactly is
                    // chosen, falling back to the first row.
                    if (userdt.Rows.Count > 1)
                    {
                        userdr = GetUser(userdt, user);
                    }

                    // The mailbox name is the user's Email with a fixed domain suffix removed; if
                    // the query returns no row, Rows[0] throws and the outer catch reports it.
                    username = new COSystemLib.Ado.SystemUsers().QuerySmartAdv(" AND (A.UserID='" + COSystemLib.Ado.SystemUsers.UserID + "')").Rows[0]["Email"].ToString().Replace("@mailcorp.example", "");
                    password = COSystemLib.Base.PublicFuction.CNullToStr(userdr["Password"]);
                    password = COSystemLib.Util.Decode(password);
                }
                if (string.IsNullOrEmpty(password))
                {
                    msg = "用户密码为空";
                    return url;
                }
                #endregion

                //请求登录
                string reqstr = secret + "apikey" + apikey + "method" + method + "pass" + password + "timestamp" + timestamp + "user" + username + secret;
                // The request string wraps the parameters, ordered by name and written as name
                // followed by value, between two copies of the secret; the signature is its
                // lowercase 32-character MD5.
                string sign1 = COSystemLib.Util.MD5_32(reqstr).ToLower();
                // Only the password is URL-escaped in the query, so the other values reach the
                // server as they stand.
                hostapp = hostapp + "?apikey=" + apikey + "&method=" + method + "&pass=" + Uri.EscapeDataString(password) + "&timestamp=" + timestamp + "&user=" + username + "&sign=" + sign1;

                string hhtml = COSystemLib.Base.PublicFunction.GetWebRequest(hostapp, null, "GET");
                string reszs = string.Empty;
                // An empty response leaves reszs empty and drops into the fallback path; malformed
                // JSON throws into the catch.
                if (hhtml != "")
                {
                    WinMailReponse wmr = JsonToObj<WinMailReponse>(hhtml);
                    if (wmr.result.ToLower() == "ok")
                    { 
                        reszs = wmr.info.sessid;
                    }
                }

                if (!string.IsNullOrEmpty(reszs))
                {
                    return av.getParamValue("90106003", "2") + "/main.php?act=login&sessid=" + reszs;
                }
                else
                {
                    // The admin account gets no password-sync fallback, because the fallback
                    // itself depends on admin credentials.
                    if (user.ToLower() == "admin")
                    {
                        msg += "请确认admin的密码";
                        return "";
                    }

                    // When this is already the retry after a password sync, the method stops here,
                    // so it recurses at most once.
                    if (haschange)
                    {
                        msg += "登录失败，请联系管理员";
                        return "";
                    }

                    string adminuser = av.getParamValue("90106003", "5");
                    string adminpass = av.getParamValue("90106003", "6");
                    string admindomain = av.getParamValue("90106003", "7");

                    // Administrative calls go to the openapi.php under /admin/ instead of the user
                    // endpoint.
                    string hostappadmin = av.getParamValue("90106003", "2") + "/admin/" + "openapi.php";

                    string reqstradmin = secret + "apikey" + apikey + "method" + method + "pass" + adminpass + "timestamp" + timestamp + "user" + adminuser + secret;
                    string sign1admin = COSystemLib.Util.MD5_32(reqstradmin).ToLower();

                    hostappadmin = hostappadmin + "?apikey=" + apikey + "&method=" + method + "&pass=" + Uri.EscapeDataString(adminpass) + "&timestamp=" + timestamp + "&user=" + adminuser + "&sign=" + sign1admin;

                    string hhtmladmin = COSystemLib.Base.PublicFunction.GetWebRequest(hostappadmin, null, "GET");
                    string reszsadmin = string.Empty;

                    if (hhtmladmin != "")
                    {
                        WinMailReponse wmr = JsonToObj<WinMailReponse>(hhtmladmin);
                        if (wmr.result.ToLower() == "ok")
                        {
                            reszsadmin = wmr.info.sessid;
                        }
                    }

                    if (string.IsNullOrEmpty(reszsadmin))
                    {
                        msg = "请确认admin的密码";
                        return "";
                    }

                    // The user.edited call sets the mailbox password to the local one and is
                    // signed the same way, now including domain and the admin sessid in name
                    // order.
                    method = "user.edited";
                    string reqstrn = secret + "apikey" + apikey + "domain" + admindomain + "method" + method + "name" + username + "password" + password + "sessid" + reszsadmin + "timestamp" + timestamp + secret;
                    string sign1n = COSystemLib.Util.MD5_32(reqstrn).ToLower();
                    string hostappn = hostappadmin + "?apikey=" + apikey + "&domain=" + admindomain + "&method=" + method + "&name=" + username + "&password=" + Uri.EscapeDataString(password) + "&sessid=" + reszsadmin + "&timestamp=" + timestamp + "&sign=" + sign1n;

                    string hhtmln = COSystemLib.Base.PublicFunction.GetWebRequest(hostappn, null, "GET");

                    if (hhtmln != "")
                    {
                        WinMailReponse wmrn = JsonToObj<WinMailReponse>(hhtmln);
                        if (wmrn.result.ToLower() == "ok")
                        {
                            // The retry runs with haschange true and overwrites msg with the
                            // retry's own message.
                            url = GetWinMailLoginUrl(true, out msg);
                        }
                    }
                }
                // The URL stays empty if the edit call returns nothing or a result other than ok.
                return url;
            }
            catch (Exception ex)
            {
                // The full exception text is appended to any message already set.
                msg += ex.ToString();
                return "";
            }
        }

        /// <summary>
        /// Encodes the text as UTF-8 and deserializes it into T; malformed or mismatched JSON
        /// throws to the caller.
        /// </summary>
        public static T JsonToObj<T>(string jsonString)
        {
            DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(T));
            using (var mem = new System.IO.MemoryStream(System.Text.Encoding.UTF8.GetBytes(jsonString)))
            {
                var obj = (T)serializer.ReadObject(mem);
                return obj;
            }
        }

        /// <summary>
        /// Compares Account with ordinal, case-sensitive Equals and falls back to the first row; an
        /// empty table makes that fallback throw.
        /// </summary>
        public static DataRow GetUser(DataTable dt, string Account)
        {
            for (int i = 0, j = dt.Rows.Count; i < j; i++)
            {
                if (dt.Rows[i]["Account"].ToString().Equals(Account))
                    return dt.Rows[i];
            }

            return dt.Rows[0];
        }
    }
}
