/*
 * Pushes departments, posts and people from local stored procedures to a remote HTTP service,
 * after an RSA handshake that yields a token. SyncMainData takes a lock, starts a timer that
 * forces a token refresh every 10 minutes, calls GetToken, then runs SyncOrg, SyncPosition and
 * SyncProperty in that order. Each step reads rows with its watermark (mode "2") or a fixed
 * 2000-01-01 start (any other mode) and posts them through PostInfo and HttpPost. On success in
 * mode "2" it stores its start time as the next watermark. The static token and spk fields are
 * shared state: GetToken writes them, and every PostInfo call reads them, so GetToken must run
 * before any post.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using COSystemLib;
using System.Net;
using System.IO;

using System.Security.Cryptography;

using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Crypto;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Runtime;
using COSystemLib.Ado;
using System.Runtime.Serialization.Json;
using System.Data;
using COSystemLib.Base;
using System.Timers;
using System.Web;

namespace Obtelix.Interface
{
    /// <summary>
    /// 国贸数据同步类
    /// </summary>
    public class RenteRenSync
    {
        /// <summary>
        /// Every trace message, not only errors, goes through LogException with a freshly built
        /// exception, so request and response bodies land in the error log.
        /// </summary>
        private static COSystemLib.Log.ILogger logger_Err = new COSystemLib.Log.Logger();
        #region 参数
        /// <summary>
        /// These static initialisers read their parameters once, when the class is first used, so a
        /// later change to the stored values is not seen until the AppDomain reloads. SyncMainData
        /// runs only when this value is exactly "1".
        /// </summary>
        private static string OpenSync = new SystemParamValue().getParamValue("60200063", "1");

        /// <summary>
        /// Base address of the service. The sync calls trim a trailing '/' before appending their
        /// path, but the two handshake paths in GetToken are appended as is.
        /// </summary>
        private static string serviceUrl = new SystemParamValue().getParamValue("60200063", "2");

        /// <summary>
        /// XML-format RSA key loaded in GetToken; only its public part is exported and sent as the
        /// cpk header.
        /// </summary>
        private static string xmlPublicKey = new SystemParamValue().getParamValue("60200063", "7");

        private static string appid = new SystemParamValue().getParamValue("60200063", "8");

        /// <summary>
        /// This value is never sent as plain text: PostInfo encrypts it with the server key on each
        /// call.
        /// </summary>
        private static string userId = new SystemParamValue().getParamValue("60200063", "9");
        /// <summary>
        /// 异步锁
        /// </summary>
        private static object _lock = new object();
        #endregion

        /// <summary>
        /// 开始同步
        /// </summary>
        /// <param name="SyncMode">同步方式,1全量同步,2每日增量同步</param>
        /// <returns></returns>
        public static bool SyncMainData(string SyncMode = "1")
        {
            // Runs the whole push under one token and returns false when sync is switched off, a
            // step reports failure, or an exception reaches this level.
            if (OpenSync != "1") return false;
            // Serialises SyncMainData calls within this process. GetToken is not under this lock,
            // so the timer's Login handler can run it while a sync step is posting.
            lock (_lock)
            {
                // System.Timers.Timer raises Elapsed on a thread-pool thread. With an interval of
                // 600000 ms, Login forces a new token every 10 minutes for as long as the sync
                // runs.
                System.Timers.Timer t = new System.Timers.Timer();  //初始一个timer实例  
                t.Elapsed += new ElapsedEventHandler(Login);  //当前timer引用的函数  
                t.Interval = 600000;
                t.Enabled = true; //启用定时器  
                t.Start(); //启动定时器  
                // The finally below stops and disposes the timer on every exit path, including the
                // early return false and the catch.
                try
                {

                    // Must come before the sync steps, because PostInfo reads the token and spk
                    // fields that this call sets. A handshake failure throws into the catch below
                    // and makes the method return false.
                    GetToken();//拿token

                    // The call is written before "&& ok" so that each step runs even when an
                    // earlier one failed. For example, if SyncOrg returns false, SyncPosition and
                    // SyncProperty still run and ok stays false.
                    bool ok = SyncOrg(SyncMode); //部门
                    ok = SyncPosition(SyncMode) && ok; //岗位
                    ok = SyncProperty(SyncMode) && ok;//人员
                    if (!ok) return false;

                }
                catch (Exception ex) { logger_Err.LogException("国贸推送失败,错误信息" + ex.ToString(), ex);
                    return false;
                }
                finally
                {
                    t.Stop();
                    t.Dispose();
                }
            }
            return true;
        }

        /// <summary>
        /// Shared across threads: GetToken writes both fields, from the sync thread or the timer
        /// thread, and PostInfo reads them to build its headers.
        /// </summary>
        static string token = string.Empty;
        static string spk = string.Empty;
        /// <summary>
        /// 拿token
        /// </summary>
        /// <returns></returns>
        public static string GetToken(bool IsFresh = false)
        {

            // A new two-step handshake runs when either cache entry has expired or is missing, or
            // when IsFresh is true. Otherwise the cached pair is copied into the static fields.
            if (HttpRuntime.Cache.Get("RenteRenSync_Token") == null || HttpRuntime.Cache.Get("RenteRenSync_spk") == null || IsFresh)
            {
                //公钥加密 
                RSACryptoServiceProvider rsa = new RSACryptoServiceProvider();
                rsa.FromXmlString(xmlPublicKey);
                //第一步获取公钥
                Dictionary<string, string> headerdicspk = new Dictionary<string, string>();
                headerdicspk.Add("appid", appid);
                // ToXmlString(false) exports only the modulus and exponent, so the private part of
                // the configured key is not sent.
                headerdicspk.Add("cpk", rsa.ToXmlString(false));
                // Step one posts an empty body with appid and cpk headers. The JSON answer must
                // carry code "0" together with secrit and spk.
                string spkResult = HttpPost(serviceUrl + "/api/ec/dev/auth/regist", "", headerdicspk);
                JObject jobj = JObject.Parse(spkResult);
                logger_Err.LogException("国贸获取系统公钥，appid：" + appid + ",cpk:" + rsa.ToXmlString(false), new Exception("国贸获取系统公钥"));
                try
                {
                    // If the response has no code, codespk is null and ToString throws. The outer
                    // catch turns that failure into the generic exception below.
                    var codespk = jobj.SelectToken("code");
                    if (codespk.ToString() != "0")
                    {
                        logger_Err.LogException("国贸获取系统公钥失败，返回信息" + spkResult, new Exception("国贸获取系统公钥失败"));
                        throw new Exception("国贸获取系统公钥失败");
                    }
                    string secrit = jobj.SelectToken("secrit").ToString();
                    spk = jobj.SelectToken("spk").ToString();

                    // spk arrives as a base64 Java-style public key. It is converted to .NET XML
                    // form and then used to encrypt secrit for the secret header of step two.
                    string secrit2 = RSAEncrypt(RSAPublicKeyJava2DotNet2(spk), secrit);
                    Dictionary<string, string> headerdictoken = new Dictionary<string, string>();
                    headerdictoken.Add("appid", appid);
                    headerdictoken.Add("secret", secrit2);
                    headerdictoken.Add("time", "1800");

                    // Step two exchanges the encrypted secret for the token, again with an empty
                    // body and all data in headers.
                    string tokenResult = HttpPost(serviceUrl + "/api/ec/dev/auth/applytoken", "", headerdictoken);
                    JObject jobj2 = JObject.Parse(tokenResult);
                    logger_Err.LogException("国贸获取token，appid：" + appid, new Exception("国贸获取token"));
                    try
                    {
                        var code = jobj2.SelectToken("code");
                        if (code.ToString() != "0")
                        {
                            logger_Err.LogException("国贸获取token失败，返回信息" + spkResult, new Exception("国贸获取token失败"));
                            throw new Exception("国贸获取系统公钥失败");
                        }
                        // Cache entries are inserted only when absent, each with a 600-second
                        // absolute expiry. On a forced refresh while entries are still cached,
                        // only the static fields get the new values, and the cache keeps the old
                        // ones until they expire.
                        token = jobj2.SelectToken("token").ToString();
                        if (HttpRuntime.Cache.Get("RenteRenSync_Token") == null)
                            HttpRuntime.Cache.Insert("RenteRenSync_Token", token, null, DateTime.Now.AddSeconds(600), System.Web.Caching.Cache.NoSlidingExpiration);
                        if (HttpRuntime.Cache.Get("RenteRenSync_spk") == null)
                            HttpRuntime.Cache.Insert("RenteRenSync_spk", spk, null, DateTime.Now.AddSeconds(600), System.Web.Caching.Cache.NoSlidingExpiration);
                    }
                    catch
                    {
                        logger_Err.LogException("国贸获取token失败，返回信息" + spkResult, new Exception("国贸获取token失败"));
                        throw new Exception("国贸获取系统公钥失败");
                    }
                }
                catch
                {
                    logger_Err.LogException("国贸获取token失败，返回信息" + spkResult, new Exception("国贸获取token失败"));
                    throw new Exception("国贸获取系统公钥失败");
                }
            }
            else
            {
                // Cached path: both values come from HttpRuntime.Cache without any network call.
                token = HttpRuntime.Cache.Get("RenteRenSync_Token").ToString();
                spk = HttpRuntime.Cache.Get("RenteRenSync_spk").ToString();
            }
            return token;
        }

        /// <summary>
        /// Splits the string positionally: the last four characters become the exponent and the
        /// rest the modulus. For example, "xyz1234" gives modulus "xyz" and exponent "1234". A
        /// string shorter than four characters makes Remove throw.
        /// </summary>
        public static string RSAPublicKeyJava2DotNet(string publicKey)
        {
            string modulus = publicKey.Remove(publicKey.Length - 4);
            string exponent = publicKey.Substring(publicKey.Length - 4);
            return string.Format("<RSAKeyValue><Modulus>{0}</Modulus><Exponent>{1}</Exponent></RSAKeyValue>", modulus, exponent);
        }
        public static string RSAPublicKeyJava2DotNet2(string publicKey)
        {
            // Decodes the base64 DER public key with BouncyCastle; a key that is not RSA fails the
            // cast. The unsigned byte arrays have no leading sign byte, which is the form
            // FromXmlString expects for Modulus and Exponent.
            RsaKeyParameters publicKeyParam = (RsaKeyParameters)PublicKeyFactory.CreateKey(Convert.FromBase64String(publicKey));
            return string.Format("<RSAKeyValue><Modulus>{0}</Modulus><Exponent>{1}</Exponent></RSAKeyValue>",
                Convert.ToBase64String(publicKeyParam.Modulus.ToByteArrayUnsigned()),
                Convert.ToBase64String(publicKeyParam.Exponent.ToByteArrayUnsigned()));
        }
        /// <summary>  
        /// RSA加密  
        /// </summary>  
        /// <param name="xmlPublicKey">RSA公钥</param>  
        /// <param name="m_strEncryptString">待加密字符串</param>  
        /// <returns>加密后的字符串</returns>  
        public static string RSAEncrypt(string xmlPublicKey, string m_strEncryptString)
        {
            try
            {
                //加密类RSACryptoServiceProvider  
                RSACryptoServiceProvider Prov = new RSACryptoServiceProvider();
                //载入公钥  
                Prov.FromXmlString(xmlPublicKey);

                byte[] PlainBytes = new UTF8Encoding().GetBytes(m_strEncryptString);
                // The false argument selects PKCS#1 v1.5 padding. The input may be at most the key
                // size in bytes minus 11; for a 2048-bit key that is 245 UTF-8 bytes, and longer
                // input throws CryptographicException. The padding is random, so the output
                // differs on every call.
                byte[] EncryptedBytes = Prov.Encrypt(PlainBytes, false);
                string strBase64 = Convert.ToBase64String(EncryptedBytes);
                return strBase64;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #region 部门
        /// <summary>
        /// 组装json发送数据 并发送至国贸
        /// </summary>
        /// <param name="SyncMode"></param>
        public static bool SyncOrg(string SyncMode)
        {
            // Captured before the query runs; in mode "2" this is the value stored as the next
            // watermark.
            string NewTime = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            string OldTime = "2000-01-01 00:00:00";//全量同步不需要参考时间
            if (SyncMode == "2")
            {
                // The department watermark uses slot "3"; positions use "5" and people "4". Each
                // one is written back in the same yyyy-MM-dd HH:mm:ss format.
                OldTime = new SystemParamValue().getParamValue("60200063", "3");
            }

            string retStr = string.Empty;
            try
            {
                DataTable dt = new DataTable();
                ParameterList pl = new ParameterList();
                pl.addParameter("@LastUpdateTime", OldTime);
                // The procedure receives OldTime as @LastUpdateTime and fills dt with the rows to
                // push.
                DataSource.RunProc("Proc_System_GetRenteRenDept", pl, dt);//查取数据

                // An empty result still counts as success and advances the watermark in mode "2".
                if (dt.Rows.Count == 0) //数据为空
                {
                    if (SyncMode == "2")
                        new SystemParamValue().SetParamValue(60200063, 3, NewTime);
                    return true;
                }

                // Rows are posted one at a time, and the first rejected row throws, which skips
                // the rest. The watermark then stays put, so rows already sent in this run are
                // sent again next time.
                retStr = PostInfo(dt, serviceUrl.TrimEnd('/') + "/api/ixvalin/sync/org");//将值传到接口

            }
            catch (Exception e)
            {
                // retStr is assigned only after PostInfo returns, so it is still empty when
                // PostInfo is what threw.
                logger_Err.LogException("国贸推送部门出错,发送信息：" + retStr + ",错误信息:" + e.Message, e);
                return false;
            }
            if (SyncMode == "2")
                new SystemParamValue().SetParamValue(60200063, 3, NewTime);
            return true;
        }

        /// <summary>
        /// Sends each row of dt to visitUrl and returns the whole serialized table, which callers
        /// use only for logging. A row answered with a code other than "0" throws.
        /// </summary>
        private static string PostInfo(DataTable dt, string visitUrl)
        {
            string json;
            // Encrypted once per call with the current spk, then reused in the headers of every
            // row in this table.
            string encryptedUserId = RSAEncrypt(RSAPublicKeyJava2DotNet2(spk), userId);
            // Json.NET writes a DataTable as a JSON array with one object per row, keyed by column
            // name.
            json = JsonConvert.SerializeObject(dt);
            Dictionary<string, string> headerdic = new Dictionary<string, string>
                {
                    {"appid",appid}, {"token",token},{"userId",encryptedUserId}
                };

            JArray arry = GetToJsonList(json);
            // Indexing element 0 relies on the callers returning early on an empty table; with
            // zero rows this line would throw.
            var currjson = arry[0];
            string jsonvisit = "";
            do
            {
                // The row is written without indentation; spaces inside values are kept.
                jsonvisit = currjson.ToString(Newtonsoft.Json.Formatting.None);
                // Each iteration logs the whole table's JSON, not only the row about to be sent.
                logger_Err.LogException("国贸推送，发送信息：" + json, new Exception("国贸推送"));
                string str = HttpPost(visitUrl, jsonvisit, headerdic);//发送信息
                logger_Err.LogException("国贸推送，返回信息：" + str, new Exception("国贸推送"));
                // Convert.ToString(null) yields "", so a response without a code counts as a
                // failure. A body that is not JSON makes JObject.Parse throw.
                if (Convert.ToString(JObject.Parse(str).SelectToken("code")) != "0")
                    throw new Exception("国贸推送失败，返回信息" + str);
                // Next moves to the following sibling in the array and becomes null after the last
                // row, which ends the loop.
                currjson = currjson.Next;

            } while (currjson != null);
            return json;
        }

        /// <summary>
        /// Sends one prepared JSON body and returns it unchanged. A response whose code is not "0"
        /// throws, so the caller counts the record as failed.
        /// </summary>
        private static string PostInfo(string jsonvisit, string visitUrl)
        {
            // Headers are rebuilt on every call, so each record gets a freshly encrypted userId
            // and whatever token is current at that moment.
            string encryptedUserId = RSAEncrypt(RSAPublicKeyJava2DotNet2(spk), userId);
            Dictionary<string, string> headerdic = new Dictionary<string, string>
                {
                    {"appid",appid}, {"token",token},{"userId",encryptedUserId}
                };
            logger_Err.LogException("国贸推送，发送信息：" + jsonvisit, new Exception("国贸推送"));
            string str = HttpPost(visitUrl, jsonvisit, headerdic);
            logger_Err.LogException("国贸推送，返回信息：" + str, new Exception("国贸推送"));
            if (Convert.ToString(JObject.Parse(str).SelectToken("code")) != "0")
                throw new Exception("国贸推送失败，返回信息" + str);
            return jsonvisit;
        }

        #endregion
        #region 岗位
        /// <summary>
        /// 同步岗位
        /// </summary>
        /// <param name="SyncMode"></param>
        /// <returns></returns>
        public static bool SyncPosition(string SyncMode)
        {
            // Same flow as SyncOrg, but with watermark slot "5", its own procedure and the
            // jobTitle endpoint.
            string NewTime = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            string OldTime = "2000-01-01 00:00:00";//全量同步不需要参考时间
            if (SyncMode == "2")
            {
                OldTime = new SystemParamValue().getParamValue("60200063", "5");
            }

            string retStr = string.Empty;
            try
            {
                DataTable dt = new DataTable();
                ParameterList pl = new ParameterList();
                pl.addParameter("@LastUpdateTime", OldTime);
                DataSource.RunProc("Proc_System_GetRenteRenPosition", pl, dt);//查取数据

                // An empty result still advances the position watermark in mode "2" and reports
                // success.
                if (dt.Rows.Count == 0) //数据为空
                {
                    if (SyncMode == "2")
                        new SystemParamValue().SetParamValue(60200063, 5, NewTime);
                    return true;
                }

                // A rejected row throws and skips the rest of the table, leaving the watermark
                // unchanged.
                retStr = PostInfo(dt, serviceUrl.TrimEnd('/') + "/api/ixvalin/sync/jobTitle");//将值传到接口

            }
            catch (Exception e)
            {
                logger_Err.LogException("国贸推送岗位出错,发送信息：" + retStr, e);
                return false;
            }
            if (SyncMode == "2")
                new SystemParamValue().SetParamValue(60200063, 5, NewTime);
            return true;
        }
        #endregion
        #region 人员
        /// <summary>
        /// People are posted one record each, with their department and post pairs attached. Unlike
        /// the other two steps, a failing record does not stop the loop, and the method still
        /// returns true. Only the watermark update depends on every record succeeding.
        /// </summary>
        public static bool SyncProperty(string SyncMode)
        {
            string NewTime = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            string OldTime = "2000-01-01 00:00:00";//全量同步不需要参考时间
            if (SyncMode == "2")
            {
                OldTime = new SystemParamValue().getParamValue("60200063", "4");
            }
            string str = string.Empty;
            string json = string.Empty;
            bool rowFailed = false;
            try
            {
                DataTable dt = new DataTable();
                ParameterList pl = new ParameterList();
                pl.addParameter("@LastUpdateTime", OldTime);
                DataSource.RunProc("Proc_System_GetRenteRenProperty", pl, dt);//查取数据

                if (dt.Rows.Count == 0) //数据为空
                {
                    if (SyncMode == "2")
                        new SystemParamValue().SetParamValue(60200063, 4, NewTime);
                    return true;
                }
                #region  //参数值存进数据表
                // A row that fails is logged and skipped, and the loop goes on. The watermark
                // below moves only when no row failed.
                foreach (DataRow dr in dt.Rows)
                {
                    try
                    {
                        // A missing column throws ArgumentException, which the per-row catch
                        // handles. A DBNull cell's ToString gives "", so null columns are sent as
                        // empty strings.
                        var entity = new PropertyEntity
                        {
                            outKey = dr["outKey"].ToString(),
                            workCode = dr["workCode"].ToString(),
                            comOutKey = dr["comOutKey"].ToString(),
                            deptOutKey = dr["deptOutKey"].ToString(),
                            lastName = dr["lastName"].ToString(),
                            account = dr["account"].ToString(),
                            password = dr["password"].ToString(),

                            birthday = dr["birthday"].ToString(),
                            certNo = dr["certNo"].ToString(),
                            secLevel = dr["secLevel"].ToString(),
                            sex = dr["sex"].ToString(),
                            jobTitleOutKey = dr["jobTitleOutKey"].ToString(),

                            duty = dr["duty"].ToString(),
                            dutyType = dr["dutyType"].ToString(),
                            jobCall = dr["jobCall"].ToString(),
                            jobLevelId = dr["jobLevelId"].ToString(),
                            managerOutKey = dr["managerOutKey"].ToString(),

                            employeeType = dr["employeeType"].ToString(),
                            status = dr["status"].ToString(),
                            officeAddress = dr["officeAddress"].ToString(),
                            telephone = dr["telephone"].ToString(),
                            mobile = dr["mobile"].ToString(),

                            email = dr["email"].ToString(),
                            companyStartDate = dr["companyStartDate"].ToString(),
                            probationEndDate = dr["probationEndDate"].ToString(),
                            workStartDate = dr["workStartDate"].ToString(),
                            startDate = dr["startDate"].ToString(),

                            endDate = dr["endDate"].ToString(),

                        };
                        // Lists the department and post pairs for this user. Single quotes in
                        // outKey are doubled so the value stays inside the literal. Because of the
                        // LEFT JOINs, a department without a matching post still yields a row,
                        // with an empty jobTitleOutKey.
                        string sqlStr = @"select A.DepartmentID as deptOutKey,B.DepartmentName,C.ParamValueID as jobTitleOutKey,C.ParamValueName AS BusinessName
    from System_UserDepartment A WITH(nolock)
    LEFT JOIN System_Department B WITH(nolock) ON A.DepartmentID = B.DepartmentID
    LEFT JOIN System_ParamValue C WITH(nolock) ON A.PostID = C.ParamValue AND C.ParamTypeID = '30'
    where A.UserID ='" + entity.outKey.Replace("'", "''") + "'";
                        var ds = new DataSet();
                        COSystemLib.DataSource.Query(sqlStr, ds);
                        var belongto = new List<Belongto>();
                        // A user with no rows gets an empty list, which serialises as [] in
                        // belongto.
                        foreach (DataRow dr2 in ds.Tables[0].Rows)
                        {
                            Belongto item = new Belongto
                            {
                                deptOutKey = dr2["deptOutKey"].ToString(),
                                jobTitleOutKey = dr2["jobTitleOutKey"].ToString()
                            };
                            belongto.Add(item);
                        }

                        entity.belongto = belongto;
                        // json changes only here, so the catch below logs the body of the latest
                        // record that reached this line. If a record fails earlier, that is the
                        // previous record's body.
                        json = Newtonsoft.Json.JsonConvert.SerializeObject(entity);

                        str = PostInfo(json, serviceUrl.TrimEnd('/') + "/api/ixvalin/sync/user");//将值传到接口
                    }
                    catch (Exception e)
                    {

                        logger_Err.LogException("国贸推送人员出错,发送信息：" + json, e);
                        rowFailed = true;
                    }
                }

                #endregion

            }
            catch (Exception)
            {
                // A failure outside the per-row loop, such as the procedure call itself, returns
                // false without writing a log entry.
                return false;
            }
            // The watermark moves only in mode "2" and only when every record was accepted, so the
            // next run picks up all failed records again.
            if (SyncMode == "2" && !rowFailed)
                new SystemParamValue().SetParamValue(60200063, 4, NewTime);
            return true;
        }
        #endregion

        #region 发送HttpPost请求
        /// <summary>
        /// 发送HttpPost请求
        /// </summary>
        /// <param name="url">接口地址</param>
        /// <param name="json">发送内容</param>
        /// <param name="dic">header参数</param>
        /// <returns></returns>
        private static string HttpPost(string url, string json, Dictionary<string, string> dic = null)
        {
            HttpWebRequest _httpWebRequest = null;
            // This sets a process-wide callback on ServicePointManager on every call, so it
            // applies to all HttpWebRequest traffic in the AppDomain.
            ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(CheckValidationResult);
            Uri uri = new Uri(url);
            // HTTPS requests use HTTP/1.0 without keep-alive, and TLS 1.0 to 1.2 are enabled
            // process-wide before the connection opens.
            if (uri.ToString().StartsWith("https", StringComparison.OrdinalIgnoreCase))
            {
                _httpWebRequest = WebRequest.Create(uri) as HttpWebRequest;
                _httpWebRequest.ProtocolVersion = HttpVersion.Version10;
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
                _httpWebRequest.KeepAlive = false;
            }
            else
            {
                _httpWebRequest = (HttpWebRequest)WebRequest.Create(uri);
            }

            _httpWebRequest.ContentType = "application/json";
            _httpWebRequest.Method = "POST";

            if (dic.Count > 0)
            {
                foreach (var item in dic.Keys)
                {
                    // Header names and values are added exactly as given. HttpWebRequest throws on
                    // restricted header names.
                    _httpWebRequest.Headers.Add(item, dic[item]);
                }
            }

            // The body is written before the response is requested. The handshake calls pass "",
            // which gives a zero-length body.
            using (Stream _requestStream = _httpWebRequest.GetRequestStream())
            {
                byte[] _data = System.Text.Encoding.UTF8.GetBytes(json);
                _requestStream.Write(_data, 0, _data.Length);
            }

            string result = string.Empty;

            WebResponse response;
            try
            {
                // An HTTP error status raises WebException. Its response is read like a normal
                // one, so callers can still parse the code field.
                response = _httpWebRequest.GetResponse();
            }
            catch (System.Net.WebException ex)
            {
                // For failures with no response, such as a timeout or a name lookup error,
                // ex.Response is null. The GetResponseStream call below then throws.
                response = (HttpWebResponse)ex.Response;
            }
            using (StreamReader _streamReader = new StreamReader(response.GetResponseStream(), System.Text.Encoding.UTF8))
            {
                result = _streamReader.ReadToEnd();
            }

            return result;
        }
        /// <summary>
        /// 验证签名
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="certificate"></param>
        /// <param name="chain"></param>
        /// <param name="errors"></param>
        /// <returns></returns>
        private static bool CheckValidationResult(object sender, System.Security.Cryptography.X509Certificates.X509Certificate certificate, System.Security.Cryptography.X509Certificates.X509Chain chain, System.Net.Security.SslPolicyErrors errors)
        {
            // Accepts a server certificate only when the platform reported no policy errors.
            return errors == System.Net.Security.SslPolicyErrors.None;
        }
        #endregion

        /// <summary>
        /// 将json解成jarry
        /// </summary>
        /// <param name="json"></param>
        /// <returns></returns>
        public static JArray GetToJsonList(string json)
        {
            // The cast throws InvalidCastException when the JSON text is an object rather than an
            // array.
            JArray arry = (JArray)JsonConvert.DeserializeObject(json);
            return arry;
            
        }
        /// <summary>
        /// Builds one object per row by reflection. It sets each public property whose name matches
        /// a column, after converting the cell with Convert.ChangeType to the property type, or to
        /// the underlying type for Nullable&lt;T&gt;. A null table returns null.
        /// </summary>
        private static List<object> DataTableToList(DataTable dt, string className)
        {
            if (dt == null)
                return null;
            List<object> arry = new List<object>();


            foreach (DataRow row in dt.Rows)
            {
                // Type.GetType returns null when no type matches this name, and
                // Activator.CreateInstance then throws.
                Type type = Type.GetType("YourNamespace." + className);
                object obj = Activator.CreateInstance(type);
                System.Reflection.PropertyInfo[] propertyInfo = obj.GetType().GetProperties();
                foreach (System.Reflection.PropertyInfo key in propertyInfo)
                {
                    if (dt.Columns.Contains(key.Name))
                    {
                        object value = row[key.Name];
                        Type convertType = Nullable.GetUnderlyingType(key.PropertyType) ?? key.PropertyType;
                        object safeValue = (value == null) ? null : Convert.ChangeType(value, convertType);
                        if (safeValue != DBNull.Value)
                        {
                            key.SetValue(obj, safeValue, null);
                        }
                    }
                }
                arry.Add(obj);
            }

            return arry;
           
        }
        /// <summary>
        /// 定时执行事件
        /// </summary>
        /// <param name="source">出发事件的对象</param>
        /// <param name="e">ElapsedEventArgs包含事件数据</param>
        public static void Login(object source, ElapsedEventArgs e)
        {
            COSystemLib.Log.ILogger logger = new COSystemLib.Log.Logger();

            logger.LogException("国贸获取Token", new Exception("国贸获取Token"));
            //获取Token
            GetToken(true);

        }
    }
    #region 人员实体和信息类
    /// <summary>
    /// Json.NET serialises these public fields under their own names as the JSON keys of one user
    /// record. Every field is a string, filled from the procedure's columns of the same name.
    /// </summary>
    public class PropertyEntity
    {
        /// <summary>
        /// 外部key
        /// </summary>
        public string outKey;
        /// <summary>
        /// 工号
        /// </summary>
        public string workCode;
        /// <summary>
        /// 公司outkey
        /// </summary>
        public string comOutKey;
        /// <summary>
        /// 归属部门outkey
        /// </summary>
        public string deptOutKey;
        /// <summary>
        /// 姓名
        /// </summary>
        public string lastName;
        /// <summary>
        /// 账号
        /// </summary>
        public string account;
        /// <summary>
        /// 密码
        /// </summary>
        public string password;
        /// <summary>
        /// 出生日期
        /// </summary>
        public string birthday;
        /// <summary>
        /// 证件号
        /// </summary>
        public string certNo;
        /// <summary>
        /// 安全等级
        /// </summary>
        public string secLevel;
        /// <summary>
        /// 性别
        /// </summary>
        public string sex;
        /// <summary>
        /// 岗位名称outkey
        /// </summary>
        public string jobTitleOutKey;
        /// <summary>
        /// 行政职务为空传“”
        /// </summary>
        public string duty;
        /// <summary>
        /// 行政职务类别
        /// </summary>
        public string dutyType;
        /// <summary>
        /// 职位称谓
        /// </summary>
        public string jobCall;
        /// <summary>
        /// 职级id
        /// </summary>
        public string jobLevelId;
        /// <summary>
        /// 汇报领导
        /// </summary>
        public string managerOutKey;
        /// <summary>
        /// 员工类型
        /// </summary>
        public string employeeType;
        /// <summary>
        /// 状态
        /// </summary>
        public string status;
        /// <summary>
        /// 办公地点
        /// </summary>
        public string officeAddress;
        /// <summary>
        /// 座机号
        /// </summary>
        public string telephone;
        /// <summary>
        /// 手机号
        /// </summary>
        public string mobile;
        /// <summary>
        /// 邮箱
        /// </summary>
        public string email;
        /// <summary>
        /// 进入公司日期
        /// </summary>
        public string companyStartDate;
        /// <summary>
        /// 试用期结束日期
        /// </summary>
        public string probationEndDate;
        /// <summary>
        /// 参加工作日期
        /// </summary>
        public string workStartDate;
        /// <summary>
        /// 开始日期
        /// </summary>
        public string startDate;
        /// <summary>
        /// 结束日期
        /// </summary>
        public string endDate;
        /// <summary>
        /// 职位属于多个时json 部门id 岗位id　无则传“”
        /// </summary>
        public List<Belongto> belongto;

    }
    #endregion
    #region 职位归属
    /// <summary>
    /// One department and post pair for a user; a list of these becomes the belongto array of a
    /// user record.
    /// </summary>
    public class Belongto
    {
        public string deptOutKey;
        public string jobTitleOutKey;
    }
    #endregion
}
