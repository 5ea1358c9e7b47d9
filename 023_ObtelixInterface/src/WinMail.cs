/*
 * Builds a sign-on URL that opens the current user's session on a web mail server. Switch, base
 * URL, API key and secret come from system parameters, and every call is signed with an MD5 hash.
 * It first tries a "login" call with the user's decoded password; if a session id comes back, that
 * id is put into the main-page URL. Otherwise (except for admin, or when already retrying) it logs
 * in with a configured admin account, sends the user's password through a "user.edited" call, and
 * then calls itself once more with haschange set. JsonToObj and the two response classes decode
 * every reply, and GetUser chooses the row when the account lookup returns more than one.
 */
using System;
using System.Text;
using System.Data;
using System.Security.Cryptography;
using System.Runtime.Serialization.Json;
using System.IO;
using System.DirectoryServices;
using COSystemLib;
using COSystemLib.Ado;
using COSystemLib.Base;

namespace Obtelix.Interface
{
    public class WinMail
    {

        /// <summary>
        /// haschange is true only for the retry after a password sync. An empty return value means
        /// no URL, and msg then holds a readable reason or exception text.
        /// </summary>
        public static string GetWinMailLoginUrl(bool haschange, out string msg)
        {
            msg = "";
            try
            {
                string url = string.Empty;
                msg = string.Empty;
                SystemParamValue param = new SystemParamValue();
                // Unless the switch value is exactly "1", the method returns an empty URL without
                // making any network call.
                if (param.getParamValue("90106003", "1") != "1")
                {
                    msg = "Winmail开关未开启";
                    return url;
                }

                //WINMAIL
                string adminurl = param.getParamValue("90106003", "2") + "/openapi.php";
                string adminkey = param.getParamValue("90106003", "3");
                string adminsecret = param.getParamValue("90106003", "4");

                //shijianchuo
                TimeSpan startTime = DateTime.UtcNow - new DateTime(1970, 1, 1);
                // This is Unix time in whole seconds, and Convert.ToInt64 rounds the double, so
                // 1700000000.6 becomes 1700000001. The same value is signed and sent in all three
                // calls.
                string now = Convert.ToInt64(startTime.TotalSeconds).ToString();

                string method = "login";
                string username = SystemUsers.Account;
                string usermail = string.Empty;
                string userpass = string.Empty;
                DataTable dt2 = new SystemUsers().Login(username);
                if (dt2 != null && dt2.Rows.Count > 0)
                {
                    DataRow dr = dt2.Rows[0];
                    // When the login lookup returns more than one row, GetUser picks the one whose
                    // Account matches exactly.
                    if (dt2.Rows.Count > 1)
                    {
                        dr = GetUser(dt2, username);
                    }
                    // The mail user name is the Email of the current UserID with a fixed domain
                    // suffix removed. If no row comes back, Rows[0] throws and the catch below
                    // puts the exception text into msg.
                    usermail = new SystemUsers().QuerySmartAdv(" AND (A.UserID='" + SystemUsers.UserID + "')").Rows[0]["Email"].ToString().Replace("@corp.example", "");
                    userpass = PublicFuction.CNullToStr(dr["Password"]);
                    // The stored password is decoded before use, and an empty result stops the
                    // method with a message.
                    userpass = Util.Decode(userpass);
                }
                if (string.IsNullOrEmpty(userpass))
                {
                    msg = "用户密码为空";
                    return url;
                }
                // Sign input is the secret, then each parameter name and its raw value in
                // alphabetical order (apikey, method, pass, timestamp, user), then the secret
                // again. The hash uses the unescaped values, while the URL carries escaped ones.
                string plaintext = adminsecret + "apikey" + adminkey + "method" + method + "pass" + userpass
                            + "timestamp" + now + "user" + usermail + adminsecret;
                string FirstSign = Util.MD5_32(plaintext).ToLower();
                string FirstUrl = adminurl + "?apikey=" + adminkey + "&method=" + method + "&pass=" + Uri.EscapeDataString(userpass)
                            + "&timestamp=" + now + "&user=" + Uri.EscapeDataString(usermail) + "&sign=" + FirstSign;
                string FirstPostData = PublicFunction.GetWebRequest(FirstUrl, null, "GET");
                string sessid = string.Empty;
                // An empty reply, or a result other than "ok", leaves sessid empty and sends
                // control into the fallback branch below.
                if (FirstPostData != "")
                {
                    WinMailReponse firstresult = JsonToObj<WinMailReponse>(FirstPostData);
                    if (firstresult.result.ToLower() == "ok")
                    {
                        sessid = firstresult.info.sessid;
                    }

                }
                if (!string.IsNullOrEmpty(sessid))
                {
                    return param.getParamValue("90106003", "2") + "/main.php?act=login&sessid=" + sessid;
                }
                else
                {
                    // Admin gets no password sync, so a failed admin login ends here.
                    if (username.ToLower() == "admin")
                    {
                        msg = msg + "请确认admin的密码";
                        return "";
                    }
                    // This is the retry after a successful sync. Stopping here keeps the recursion
                    // at a single extra call.
                    if (haschange)
                    {
                        msg = msg + "登录失败，请联系管理员";
                        return "";
                    }
                    // Admin account, its password and the mail domain for the sync come from
                    // further entries of the same parameter group.
                    string adminautouser = param.getParamValue("90106003", "5");
                    string adminnewpass = param.getParamValue("90106003", "6");
                    string admindomain = param.getParamValue("90106003", "7");
                    // Admin calls go to the /admin/openapi.php path rather than /openapi.php.
                    string secondurl = param.getParamValue("90106003", "2") + "/admin/openapi.php";
                    method = "login";
                    plaintext = adminsecret + "apikey" + adminkey + "method" + method + "pass" + adminnewpass
                       + "timestamp" + now + "user" + adminautouser + adminsecret;
                    string SecondSign = Util.MD5_32(plaintext).ToLower();
                    string SecondUrl = secondurl + "?apikey=" + adminkey + "&method=" + method + "&pass=" + Uri.EscapeDataString(adminnewpass)
                            + "&timestamp=" + now + "&user=" + adminautouser + "&sign=" + SecondSign;
                    string SecondPostData = PublicFunction.GetWebRequest(SecondUrl, null, "GET");
                    string adminsessid = string.Empty;
                    if (SecondPostData != "")
                    {
                        WinMailReponse secondresult = JsonToObj<WinMailReponse>(SecondPostData);
                        if (secondresult.result.ToLower() == "ok")
                        {
                            adminsessid = secondresult.info.sessid;
                        }
                    }
                    if (string.IsNullOrEmpty(adminsessid))
                    {
                        msg = "请确认admin的密码";
                        return "";
                    }
                    else
                    {
                        method = "user.edited";
                        // Same signing scheme, with the parameters in alphabetical order: domain,
                        // method, name, password, sessid, timestamp.
                        plaintext = adminsecret + "apikey" + adminkey + "domain" + admindomain + "method" + method + "name" + usermail
                            + "password" + userpass + "sessid" + adminsessid + "timestamp" + now + adminsecret;
                        string ThirdSign = Util.MD5_32(plaintext).ToLower();
                        string ThirdUrl = secondurl + "?apikey=" + adminkey + "&domain=" + admindomain + "&method=" + method + "&name=" + Uri.EscapeDataString(usermail)
                            + "&password=" + Uri.EscapeDataString(userpass) + "&sessid=" + adminsessid + "&timestamp=" + now + "&sign=" + ThirdSign;
                        string ThirdPostData = PublicFunction.GetWebRequest(ThirdUrl, null, "GET");
                        if (ThirdPostData != "")
                        {
                            WinMailReponse thirdresult = JsonToObj<WinMailReponse>(ThirdPostData);
                            if (thirdresult.result.ToLower() == "ok")
                            {
                                // Retries with haschange=true, and msg is replaced by the retry's
                                // message. If the sync reply is empty or not "ok", url stays
                                // empty.
                                url = GetWinMailLoginUrl(true, out msg);
                            }
                        }
                    }



                }

                return url;
            }
            catch (Exception ex)
            {
                // Appends the exception text to any message already set and returns an empty URL.
                msg = msg + ex.ToString();
                return "";
            }

        }

        /// <summary>
        /// 把json 字符串还原为对象
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="jsonString"></param>
        /// <returns></returns>
        public static T JsonToObj<T>(string jsonString)
        {
            // With no data-contract attributes, the serializer matches JSON keys to the public
            // property names, so "result", "info", "sessid" and "user" must match the lowercase
            // properties below.
            DataContractJsonSerializer ser = new DataContractJsonSerializer(typeof(T));
            using (MemoryStream ms = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(jsonString)))
            {
                return (T)ser.ReadObject(ms);
            }
        }
        /// <summary>
        /// 接口返回实体
        /// </summary>
        public class WinMailReponse
        {
            private string _result;

            public string result
            {
                get { return _result; }
                set { _result = value; }
            }
  
            private WinMailReponseInfo _info;

            public WinMailReponseInfo info
            {
                get { return _info; }
                set { _info = value; }
            }
        }
        public class WinMailReponseInfo
        {
            private string _sessid;

            public string sessid
            {
                get { return _sessid; }
                set { _sessid = value; }
            }
            private string _user;

            public string user
            {
                get { return _user; }
                set { _user = value; }
            }
        }

        /// <summary>
        /// Compares the Account column with exact, case-sensitive equality and falls back to the
        /// first row when none match. It therefore needs at least one row.
        /// </summary>
        public static DataRow GetUser(DataTable dt, string Account)
        {
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                if (dt.Rows[i]["Account"].ToString().Equals(Account))
                    return dt.Rows[i];
            }
            return dt.Rows[0];
        }


    }
}
