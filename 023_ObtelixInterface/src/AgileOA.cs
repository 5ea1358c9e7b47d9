/*
 * Authenticates users against an external OA web service and decides whether a domain user may log
 * in automatically. checkLogin AES-encrypts "account::password" with a key that changes with the
 * date, posts it in a SOAP envelope through SendHttpPost and WebResponseGet, then decrypts the
 * reply into Entity and reads canLogin and note. CheckConnectAD tries to bind to the directory
 * with the given credentials. CanLogin runs AutoLoginByAD and then writes the outcome to
 * System_OperationLog. AutoLoginByAD checks the user record, the certificate prefix, the allowed
 * domains and, optionally, an internal-IP rule built from IsInnerIP, GetIpNum and IsInner. All
 * settings are read from SystemParamValue group "90100105".
 */
using System;
using System.Text;
using COSystemLib;
using System.Net;
using System.IO;
using Newtonsoft.Json;
using COSystemLib.Base;
using COSystemLib.Ado;
using System.DirectoryServices;
using COSystemLib.Log;

namespace Obtelix.Interface
{
    public class AgileOA
    {
        public static ILogger dbLog = new DBLogger();
        /// <summary>
        /// OA登录校验
        /// </summary>
        /// <param name="Account"></param>
        /// <param name="PassWord"></param>
        /// <returns></returns>
        public bool checkLogin(string Account, string PassWord, out string Note)
        {
            // FlagResult stays false unless the reply is fetched, decrypted and parsed, so any
            // failure denies the login and leaves Note empty.
            bool FlagResult = false;
            Note = string.Empty;
            string PassString = string.Empty;//拼接秘钥信息
            string DESKey = string.Empty;
            string AESHexString = string.Empty;//加密后的字符
            string MyUrl = "";//请求OA校验的URL
            PassString = Account + "::" + PassWord;//原文
            // The key is rebuilt on every call from a fixed prefix plus the server's date as
            // yyyyMMdd. The same key decrypts the reply, so both sides must use the same date.
            DESKey = "YOUR_AES_KEY_PREFIX" + System.DateTime.Now.ToString("yyyyMMdd");
            AESHexString = AES.EncodeAES(PassString, DESKey, "0102030405060708");
            try
            {
                // The encrypted string is the only payload, placed in the userInfo element of a
                // SOAP 1.2 envelope.
                string PostDataString = string.Format(@"
                    <soap:Envelope xmlns:soap=""http://www.w3.org/2003/05/soap-envelope"" xmlns:web=""http://webservice.organization.v3x.seeyon.com"">
                      <soap:Header/>
                     <soap:Body>
                          <web:loginInfo>
                             <!--Optional:-->
                           <web:userInfo>{0}</web:userInfo>
                         </web:loginInfo>
                     </soap:Body>
                    </soap:Envelope>
                   ", AESHexString);
                // A non-empty parameter "2" overrides the built-in service address.
                if (!string.IsNullOrEmpty(new SystemParamValue().getParamValue("90100105", "2")))
                {
                    MyUrl = new SystemParamValue().getParamValue("90100105", "2");
                }
                else
                {
                    MyUrl = "http://203.0.113.10:8114/seeyon/services/organizationWebservice?wsdl";
                }
                // The log entry records the account and the URL, but not the password.
                dbLog.LogMessage("示例集团OA登录校验,输入账号:" + Account + ",URL:" + MyUrl);
                //开始请求OA校验
                string webReturn = SendHttpPost(MyUrl, PostDataString);
                System.Xml.XmlDocument xml = new System.Xml.XmlDocument();
                // LoadXml throws on a reply that is not XML, and the catch below turns that into a
                // denied login.
                xml.LoadXml(webReturn);
                //返回加密的内容
                string resultString = xml.DocumentElement.InnerText.ToString();
                //解密
                string decodeString = AES.DecodeAES(resultString, DESKey, "0102030405060708");
                // If the decrypted JSON has no canLogin field, the bool defaults to false and the
                // login is denied.
                Entity entity = JsonConvert.DeserializeObject<Entity>(decodeString);
                dbLog.LogMessage("示例集团OA校验返回信息:" + decodeString);
                Note = entity.note;
                FlagResult = entity.canLogin;
            }
            catch (Exception ex)
            {
                // Exceptions are only logged, never passed on; the method then returns false.
                dbLog.LogException("校验发生异常,输入账号:" + Account, ex);
            }
            return FlagResult;
        }
        /// <summary>
        /// 校验域tyzhi是否可以连接
        /// </summary>
        /// <param name="userName"></param>
        /// <param name="userPwd"></param>
        /// <returns></returns>
        public bool CheckConnectAD(string userName, string userPwd)
        {
            // An empty domain setting (parameter "4", read when the object is built) returns false
            // without contacting the directory.
            if (string.IsNullOrEmpty(AdDomainName))
            {
                return false;
            }
            DirectoryEntry entry = new DirectoryEntry();
            try
            {
                entry.Path = string.Format("LDAP://{0}", AdDomainName);
                entry.Username = userName;
                entry.Password = userPwd;
                entry.AuthenticationType = AuthenticationTypes.Secure;
                // RefreshCache forces the bind. Wrong credentials or an unreachable server throw,
                // and the catch turns that into false.
                entry.RefreshCache();

                return true;
            }
            catch {
                return false;
            }
           
        }
        #region AD域自动登录判断
        //AD域名
        private string AdDomainName = new SystemParamValue().getParamValue("90100105", "4");
        
        /// <summary>
        /// 判断是否登录
        /// </summary>
        /// <param name="DomainUserName"></param>
        /// <returns></returns>
        public bool CanLogin(string DomainUserName)
        {
            // Msg gets the reason from AutoLoginByAD, which is empty when the login is allowed.
            string Msg = string.Empty;
            bool canlogin = AutoLoginByAD(DomainUserName, out Msg);
            //获取登录的IP地址
            string ip = System.Web.HttpContext.Current.Request.UserHostAddress != null ? System.Web.HttpContext.Current.Request.UserHostAddress.ToString() : "";
            //记录登录日志
            string sql = "insert into System_OperationLog(UserID,Summary,OperatorDate,IP,TypeID,BusinessID,TypeIDName) values(0,'AD域自动登录(" + SqlText(DomainUserName) + "):" + SqlText(Msg) + "','" + DateTime.Now + "','" + SqlText(ip) + "','0','','')";
            // The log row is written whether or not the login is allowed, with UserID 0. The user
            // name, message and IP pass through SqlText first.
            System.Data.DataSet ds = new System.Data.DataSet();
            DataSource.Query(sql, ds);

            return canlogin;
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string SqlText(string value)
        {
            // null becomes an empty string, and each single quote is doubled, so O'Brien becomes
            // O''Brien inside the SQL literal.
            return value == null ? "" : value.Replace("'", "''");
        }

        /// <summary>
        /// 自动登录
        /// </summary>
        /// <param name="DomainUserName"></param>
        /// <returns></returns>
        public bool AutoLoginByAD(string DomainUserName, out string Msg)
        {
            // The checks run in a fixed order: user record, certificate prefix, domain, then IP.
            // The first one that fails sets Msg and returns false.
            Msg = "";
            try
            {
                //域名\用户名
                string DomainName = DomainUserName.Split('\\')[0];
                string UserName = DomainUserName.Split('\\')[1];
                //查员工信息
                System.Data.DataTable dt = null;
                // The user is looked up by user name only; the domain part is checked separately
                // below.
                dt = new SystemUsers().Login(UserName);
                if (dt.Rows.Count > 0)
                {
                    // CertificateName must start with uppercase "A" or "B"; the match is
                    // case-sensitive.
                    if (!PublicFuction.CNullToStr(dt.Rows[0]["CertificateName"]).StartsWith("A") && !PublicFuction.CNullToStr(dt.Rows[0]["CertificateName"]).StartsWith("B"))
                    {
                        Msg = "非示例集团员工";
                        return false;
                    }
                    //判断域名  获取域的一级域名
                    string AdDomainName = new SystemParamValue().getParamValue("90100105", "5").ToLower();
                    string[] ADName = AdDomainName.Split(',');
                    if (Array.IndexOf(ADName, DomainName.ToLower()) == -1)
                    {
                        Msg = "不在域中";
                        return false;
                    }
                    //校验ip地址
                    if (new SystemParamValue().getParamValue("90100105", "6") == "1")
                    {
                        //获取客户端IP
                        string ipAddress = System.Web.HttpContext.Current.Request.UserHostAddress != null ? System.Web.HttpContext.Current.Request.UserHostAddress.ToString() : "";
                        // The IPv6 loopback "::1" skips the IP check. Any other address without
                        // dots makes GetIpNum throw, which the catch reports as a failed login.
                        if (ipAddress != "::1")
                        {
                            if (!IsInnerIP(ipAddress))
                            {
                                //检查局域网内ip的范围：10.0.0.0～10.255.255.255, 172.16.0.0～172.31.255.255,  192.168.0.0～192.168.255.255
                                Msg = "不在内网";
                                return false;
                            }
                        }
                    }
                }
                else
                {
                    // No matching user record means the login is denied.
                    Msg = "账号不存在";
                    return false;
                }
            }
            catch (Exception ex)
            {
                Msg = ex.Message;
                return false;
            }
            return true;
        }

        /// <summary>
        /// 判断是否是内网IP地址
        /// </summary>
        /// <param name="ipAddress">IP地址</param>
        /// <returns>true/false</returns>
        public bool IsInnerIP(string ipAddress)
        {
            bool isInnerIp = false;

            // A malformed address throws here, and the exception goes to the caller.
            long ipNum = GetIpNum(ipAddress);

            /**
                私有IP：A类 10.0.0.0-10.255.255.255  
                    B类 172.16.0.0-172.31.255.255  
                    C类 192.168.0.0-192.168.255.255 

           当然，还有127这个网段是环回地址
           **/

            long aBegin = GetIpNum("10.0.0.0");
            long aEnd = GetIpNum("10.255.255.255");

            long bBegin = GetIpNum("172.16.0.0");
            long bEnd = GetIpNum("172.31.255.255");

            long cBegin = GetIpNum("192.168.0.0");
            long cEnd = GetIpNum("192.168.255.255");

            isInnerIp = IsInner(ipNum, aBegin, aEnd) ||
                IsInner(ipNum, bBegin, bEnd) || IsInner(ipNum, cBegin, cEnd) || ipAddress.Equals("127.0.0.1");
            return isInnerIp;
        }

        /// <summary>
        /// 把IP地址转换为Long型数字
        /// </summary>
        /// <param name="ipAddress">IP地址</param>
        /// <returns></returns>
        public long GetIpNum(string ipAddress)
        {
            string[] ip = ipAddress.Split('.');
            long a = int.Parse(ip[0]);
            long b = int.Parse(ip[1]);
            long c = int.Parse(ip[2]);
            long d = int.Parse(ip[3]);

            long ipNum = a * 256 * 256 * 256 + b * 256 * 256 + c * 256 + d;
            return ipNum;
        }

        /// <summary>
        /// 判断用户IP地址是否在IP地址范围内
        /// </summary>
        /// <param name="userIp">用户IP</param>
        /// <param name="begin">IP段的起始IP</param>
        /// <param name="end">IP段的结束IP</param>
        /// <returns>true/false</returns>
        public bool IsInner(long userIp, long begin, long end)
        {
            // Both range ends are inclusive.
            return (userIp >= begin) && (userIp <= end);
        }

        #endregion

        #region HTTP相关方法

        /// <summary>
        /// 发送post请求
        /// </summary>
        public string SendHttpPost(string url, string data1)
        {
            //Post请求方式
            var request = WebRequest.Create(url) as HttpWebRequest;
            // Any non-success HTTP status makes GetResponse throw WebException, which reaches the
            // catch in checkLogin.
            request.Method = "POST";
            //内容类型
            request.ContentType = "application/soap+xml;charset=UTF-8";
            // The body is encoded as UTF-8 to match the charset declared in the content type.
            var data = Encoding.UTF8.GetBytes(data1);

            using (var stream = request.GetRequestStream())
            {
                stream.Write(data, 0, data.Length);
            }
            //发送请求并获取相应回应数据
            HttpWebResponse response = request.GetResponse() as HttpWebResponse;
            //直到request.GetResponse()程序才开始向目标网页发送Post请求
            return WebResponseGet(response);
        }



        /// <summary>
        /// /获取响应信息
        /// </summary>
        public string WebResponseGet(HttpWebResponse webResponse)
        {
            StreamReader sr = null;
            string str = "";
            try
            {
                // The whole response body is read as one string using the reader's default
                // encoding detection.
                sr = new StreamReader(webResponse.GetResponseStream());
                str = sr.ReadToEnd();
            }
            catch
            {
                throw;
            }
            finally
            {
                // The finally block closes the response stream and the reader whether or not
                // reading succeeded.
                webResponse.GetResponseStream().Close();
                sr.Close();
                sr = null;
            }
            return str;
        }
        #endregion
        /// <summary>
        /// Holds the decrypted OA reply. Only canLogin and note are read in this class.
        /// </summary>
        public class Entity
        {
            public string accountId { get; set; }

            public string accountName { get; set; }

            public bool canLogin { get; set; }

            public string departId { get; set; }

            public string departName { get; set; }

            public string levelName { get; set; }

            public string loginName { get; set; }

            public string name { get; set; }

            public string note { get; set; }

            public string postName { get; set; }

            public string ticket { get; set; }

            public string userId { get; set; }
        }
    }
}
