/*
 * Synchronises local customer records with an external user service over signed HTTP, and provides
 * the HTTP helpers that this work uses. Each request body or query is signed with HMAC-SHA256
 * under a stored secret, and the project id, hex signature and algorithm name travel as headers.
 * SendPeople reads the secret, project id, base URL and last-run date from system parameters, then
 * stamps today as the new run date and queries sale and rent customers. For each customer it calls
 * the detail, create or update endpoint through DoPostJson and writes any returned userCode back
 * with UpdateUserCode. GetUserCode does one lookup-or-create by mobile number and returns the code
 * instead of storing it, while the nested classes are the JSON shapes Json.NET writes and reads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using COSystemLib.Base;
using System.Net;
using COSystemLib.Ado;
using Newtonsoft.Json;
using System.IO;
using System.Data;

namespace Obtelix.ElecInvoice
{
    /// <summary>
    /// The class has no fields, and every method builds its own request, parameters and loggers, so
    /// an instance carries no state from one call to the next.
    /// </summary>
    public class DLEQB
    {
        public DLEQB()
        {
            
        }

        /// <summary>
        /// 获取签名
        /// </summary>
        /// <param name="secret"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public string GetXtimevaleSignature(string secret,string data)
        {
            // Key and message are both UTF-8 encoded, and callers sign the exact JSON or query
            // string that they then send, so the signature covers the bytes that actually go on
            // the wire.
            byte[] keyByte = Encoding.UTF8.GetBytes(secret);
            byte[] messageBytes = Encoding.UTF8.GetBytes(data);
            using (var hmacsha256 = new System.Security.Cryptography.HMACSHA256(keyByte))
            {
                byte[] hashmessage = hmacsha256.ComputeHash(messageBytes);

                StringBuilder sb = new StringBuilder();
                foreach (byte b in hashmessage)
                {
                    // Each hash byte becomes two lowercase hex digits, for example 0x0A gives
                    // "0a", so the 32-byte HMAC-SHA256 result always yields a 64-character string.
                    sb.Append(b.ToString("x2"));
                }
                return sb.ToString();
            }
        }

        /// <summary>
        /// http协议发送post
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        public string HttpPostData(string url,string data,string projectId,string signature)
        {
            // Writes the UTF-8 body and returns the raw response text. There is no try block, so a
            // failed connection, or an error status that GetResponse raises as a WebException,
            // reaches the caller instead of becoming the result string as it does in DoPostJson.
            string value = string.Empty;
            // 转为byte[]
            byte[] bytes = Encoding.UTF8.GetBytes(data);
            // 初始化http，并配置请求
            HttpWebRequest http = WebRequest.Create(url) as HttpWebRequest;
            Encoding encoding = Encoding.UTF8;
            http.Method = "POST";
            // These headers match those sent by DoPostJson, HttpGet and HttpGetFile: the project
            // id, the hex signature from GetXtimevaleSignature and the name of the algorithm it
            // uses.
            http.Headers.Add("X-timevale-project-id", projectId);
            http.Headers.Add("X-timevale-signature", signature);
            http.Headers.Add("X-timevale-signature-algorithm", "HmacSHA256");
            http.Headers.Add("Charset", "UTF-8");
            http.ContentType = "application/json";

            // The body must be fully written and the stream closed before GetResponse is called.
            Stream stream = http.GetRequestStream();
            stream.Write(bytes, 0, bytes.Length);
            stream.Close();
            //响应
            HttpWebResponse response = http.GetResponse() as HttpWebResponse;
            Stream responseStream = response.GetResponseStream();
            StreamReader streamReader = new StreamReader(responseStream, Encoding.GetEncoding("UTF-8"));
            string result = streamReader.ReadToEnd();
            value = result;
            // Closing the reader also closes the response stream it wraps.
            streamReader.Close();

            return value;
        }

        /// <summary>
        /// https协议发送post
        /// </summary>
        /// <param name="url"></param>
        /// <param name="json"></param>
        /// <returns></returns>
        public string DoPostJson(string url, string json, string projectId, string signature)
        {
            // Once the body is encoded, no request failure escapes. Any exception, and any non-200
            // status that GetResponse returns rather than throws, is turned into a message string,
            // so callers can tell an error from a reply only by failing to parse it as JSON.
            string result = "";
            byte[] bytes = Encoding.UTF8.GetBytes(json);
            HttpWebRequest request = null;
            try
            {
                if (url.StartsWith("https", StringComparison.OrdinalIgnoreCase))
                {
                    // ServicePointManager.ServerCertificateValidationCallback is process-wide, so
                    // setting it here applies to every later HTTPS request in the application
                    // domain, not only to this one.
                    ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(CheckValidationResult);
                    request = WebRequest.Create(url) as HttpWebRequest;
                    request.ProtocolVersion = HttpVersion.Version10;
                }
                else
                {
                    request = WebRequest.Create(url) as HttpWebRequest;
                }
                request.Method = "POST";
                // ContentLength is the UTF-8 byte count, not the character count. For example "张"
                // is one character but three bytes.
                request.ContentLength = bytes.Length;
                request.ProtocolVersion = HttpVersion.Version10;
                request.Headers.Add("X-timevale-project-id", projectId);
                request.Headers.Add("X-timevale-signature", signature);
                request.Headers.Add("X-timevale-signature-algorithm", "HmacSHA256");
                request.Headers.Add("Charset", "UTF-8");
                request.ContentType = "application/json";
                // The using block disposes the request stream, which completes the body before
                // GetResponse is called.
                using (var writer = request.GetRequestStream())
                {
                    writer.Write(bytes, 0, bytes.Length);
                }

                //响应
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                // GetResponse throws a WebException for error statuses, and the catch below turns
                // that into the result. This branch only sees other statuses, such as 201, and
                // reports them as text.
                if (response.StatusCode != HttpStatusCode.OK)
                {
                    string message = String.Format("POST failed. Received HTTP {0}", response.StatusCode);
                    result = message;
                }
                else
                {
                    Stream responseStream = response.GetResponseStream();
                    StreamReader sr = new StreamReader(responseStream);
                    result = sr.ReadToEnd();

                    sr.Close();
                    responseStream.Close();
                }
                response.Close();
            }
            catch (WebException e)
            {
                // The exception message becomes the return value, so callers that deserialize it
                // as JSON will throw on it. SendPeople catches that per customer, while
                // GetUserCode lets it propagate.
                result = e.Message;
            } 
            catch (Exception e)
            {
                result = e.Message;
            }

            return result;
        }

        ///   证书验证
        private static bool CheckValidationResult(object sender, System.Security.Cryptography.X509Certificates.X509Certificate certificate, System.Security.Cryptography.X509Certificates.X509Chain chain, System.Net.Security.SslPolicyErrors sslPolicyErrors)
        {
            // Returns true only when the platform reported no certificate errors, so a name
            // mismatch or an untrusted chain still rejects the connection.
            return sslPolicyErrors == System.Net.Security.SslPolicyErrors.None;
        }

        /// <summary>
        /// HTTP GET方式请求数据.
        /// </summary>
        /// <param name="url">URL.</param>
        /// <returns></returns>
        public string HttpGet(string Url, string getDataStr, string projectId, string signature)
        {
            //拼接URL
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(Url + (getDataStr == "" ? "" : "?") + getDataStr);
            // The query string is appended after "?" only when getDataStr is non-empty. Url "base"
            // with "id=5" gives "base?id=5", and with "" it gives "base". getDataStr is appended
            // as given, with no escaping.
            request.Method = "GET";
            request.ProtocolVersion = HttpVersion.Version10;
            request.Headers.Add("X-timevale-project-id", projectId);
            request.Headers.Add("X-timevale-signature", signature);
            request.Headers.Add("X-timevale-signature-algorithm", "HmacSHA256");
            request.Headers.Add("Charset", "UTF-8");
            request.ContentType = "application/json;charset=UTF-8";
            //响应
            HttpWebResponse response = (HttpWebResponse)request.GetResponse();
            Stream responseStream = response.GetResponseStream();
            //读取流
            StreamReader sr = new StreamReader(responseStream, Encoding.GetEncoding("utf-8"));
            // As in HttpPostData, errors from GetResponse propagate to the caller, and the body is
            // decoded as UTF-8 whatever charset the server declares.
            string result = sr.ReadToEnd();
            sr.Close();
            responseStream.Close();
            return result;
        }

        /// <summary>
        /// HTTP GET方式请求文件.
        /// </summary>
        /// <param name="url">URL.</param>
        /// <returns></returns>
        public string HttpGetFile(string Url, string getDataStr, string projectId, string signature)
        {
            // Each download goes to a per-day folder under the application base directory, named
            // by the current yyyyMMdd. The return value is the same location relative to the base
            // directory, written with forward slashes.
            string today = DateTime.Now.ToString("yyyyMMdd");
            string dleqbPath = AppDomain.CurrentDomain.BaseDirectory + "dleqb\\" + today + "\\";
            string siteName = "";
            // The test site name is checked first because "sydebextest" also contains
            // "sydebex". IndexOf must be greater than zero, so a match at position 0 is
            // ignored.
            if (dleqbPath.ToLower().IndexOf("sydebextest") > 0)
            {
                siteName = "SydeBextest";
            }
            else if (dleqbPath.ToLower().IndexOf("sydebex") > 0)
            {
                siteName = "SydeBex";
            }
            // CreateDirectory also creates the dleqb parent folder when it is missing, so the
            // first download of a day needs no separate setup.
            if (!Directory.Exists(dleqbPath))//如果不存在就创建文件夹
            {
                Directory.CreateDirectory(dleqbPath);
            }
            // The file name is DateTime.Now.Ticks (in 100-nanosecond units), so names within a day
            // differ by the time of the call. The .pdf extension is fixed, whatever the server
            // returns.
            string saveName = DateTime.Now.Ticks.ToString() + ".pdf";
            string savedir = dleqbPath + saveName;
            // FileMode.Create overwrites an existing file with the same name.
            FileStream streamWirter = new FileStream(savedir, FileMode.Create);
            //拼接URL
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(Url + (getDataStr == "" ? "" : "?") + getDataStr);
            request.Method = "GET";
            request.ProtocolVersion = HttpVersion.Version10;
            request.Headers.Add("X-timevale-project-id", projectId);
            request.Headers.Add("X-timevale-signature", signature);
            request.Headers.Add("X-timevale-signature-algorithm", "HmacSHA256");
            request.Headers.Add("Charset", "UTF-8");
            request.ContentType = "application/octet-stream";
            //响应
            HttpWebResponse response = (HttpWebResponse)request.GetResponse();
            Stream responseStream = response.GetResponseStream();

            // The body is copied in 2048-byte chunks. Read may return fewer bytes than asked for,
            // so only bytesRead bytes of each chunk are written, and 0 marks the end of the
            // stream. For a 5000-byte file the reads return 2048, 2048, 904, then 0.
            int BufferSize = 2048;
            byte[] chunk = new byte[BufferSize];
            int bytesRead;
            while ((bytesRead = responseStream.Read(chunk, 0, chunk.Length)) > 0)
            {
                streamWirter.Write(chunk, 0, bytesRead);
            }
            responseStream.Close();
            streamWirter.Close();
            // Example: a base directory ending in "\SydeBex\" gives
            // "SydeBex/dleqb/<yyyyMMdd>/<ticks>.pdf". When no site name matched, the prefix is
            // dropped and the path starts at "dleqb/".
            if (siteName == "")
            {
                return "dleqb/" + today + "/" + saveName;
            }
            else
            {
                return siteName + "/dleqb/" + today + "/" + saveName;
            }
        }

        /// <summary>
        /// 同步人员外部系统dleqb
        /// </summary>
        public void SendPeople()
        {
            // The first parameter holds the last-run date written by UpdateLastTime. Secret,
            // project id and base URL share one parameter type and are told apart by value ids 2,
            // 1 and 3.
            string dleqbDate = new COSystemLib.Ado.SystemParamValue().getParamValue("90100538", "1");
            string secret = new COSystemLib.Ado.SystemParamValue().getParamValue("3035200610", "2");
            string projectId = new COSystemLib.Ado.SystemParamValue().getParamValue("3035200610", "1");
            string url = new COSystemLib.Ado.SystemParamValue().getParamValue("3035200610", "3");
            string otherWhere = " and b.LastUpdateDateTime>=convert(varchar(10),getdate(),120)";
            ParameterList lastDate = new ParameterList();
            // Without all three values the endpoints cannot be called. The method therefore exits
            // before UpdateLastTime runs, leaving the stored date unchanged.
            if (string.IsNullOrEmpty(secret) || string.IsNullOrEmpty(url) || string.IsNullOrEmpty(projectId))
            {
                return;
            }

            if (!string.IsNullOrEmpty(dleqbDate))
            {
                // Only calendar days are compared, so the sync runs at most once per day: a value
                // written earlier today by UpdateLastTime ends the call. An unparseable stored
                // value makes DateTime.Parse throw out of the method.
                if (DateTime.Parse(dleqbDate).ToString("yyyy-MM-dd") == DateTime.Now.ToString("yyyy-MM-dd"))
                {
                    return;
                }
                otherWhere = " and b.LastUpdateDateTime>=@LastDate";
                // The parameter is typed as a date with its time dropped, so the filter starts at
                // midnight of the last run day. Rows updated later on that same day are therefore
                // sent again on the next run.
                lastDate.addParameter("@LastDate", SqlDbType.Date, 0, DateTime.Parse(dleqbDate).Date);
            }
            else
            {
                // With no stored date, the filter is dropped and every active sale and rent
                // customer is sent. Otherwise only customers whose LastUpdateDateTime falls on or
                // after the midnight of the stored last-run date are sent. Style 120 truncated to
                // varchar(10) gives a yyyy-MM-dd string.
                otherWhere = "";
            }
            // The new run date is written before the query and the sends, so a run whose requests
            // fail still counts as done for today. Rows that failed here are picked up again only
            // if their LastUpdateDateTime falls on or after this day.
            UpdateLastTime();
            //获取客户数据
            string sql = @"
select distinct CustomerID,MobilePhone,Email,CustomerName
from(
select distinct b.ID CustomerID,dbo.Get_StrArrayStrOfIndex(b.CustomerName,'|',1) CustomerName,case when isnull(c.MobilePhone,'')='' then '' else dbo.Get_StrArrayStrOfIndex(c.MobilePhone,'|',1) end MobilePhone,
case when isnull(c.Email,'')='' then '' else isnull(c.Email,'') end Email
from Wygl_Tenement_Sales a with(nolock)
inner join Wygl_Tenement_CustomerInfo b with(nolock) on a.CustomerID=b.ID
inner join Wygl_Tenement_IndividualInfo c with(nolock) on c.CustomerID=a.CustomerID
where a.TenementStatus=1 {0}
union all
select distinct b.ID CustomerID,dbo.Get_StrArrayStrOfIndex(b.CustomerName,'|',1) CustomerName,case when isnull(c.MobilePhone,'')='' then '' else dbo.Get_StrArrayStrOfIndex(c.MobilePhone,'|',1) end MobilePhone,
case when isnull(c.Email,'')='' then '' else isnull(c.Email,'') end Email
from Wygl_Tenement_RentMaster a with(nolock)
inner join Wygl_Tenement_CustomerInfo b with(nolock) on a.RentCustomerID=b.ID
inner join Wygl_Tenement_IndividualInfo c with(nolock) on c.CustomerID=a.RentCustomerID
where a.IsCeased=1 {0}
)a";
            // {0} appears in both halves of the union, so the same filter, or none, applies to
            // sale rows with TenementStatus=1 and to rent rows with IsCeased=1. The outer distinct
            // removes a customer found in both halves. The filter text is fixed, and the date
            // travels only through @LastDate.
            sql = string.Format(sql, otherWhere);
            DataTable dt = new DataTable();
            // When no date is stored, lastDate is empty and the query runs without parameters.
            COSystemLib.DataSource.Query(sql, lastDate, dt);
            var Logger = new COSystemLib.Log.DBLogger();
            PublicTools pt = new PublicTools();
            // Each customer is sent on its own as a one-element list inside its own try block, so
            // one failure is logged and the loop moves on to the next row.
            foreach (DataRow dr in dt.Rows)
            {
                List<OuterPeople> people = new List<OuterPeople>();
                string customerID = PublicFuction.CNullToStr(dr["CustomerID"]);
                // The account number sent on create is "xsc" plus the local ID, so ID 1024 gives
                // "xsc1024". A create result is accepted only when the first success entry echoes
                // this value back.
                string customAccountNo = "xsc" + PublicFuction.CNullToStr(dr["CustomerID"]);
                string mobilePhone = PublicFuction.CNullToStr(dr["MobilePhone"]);
                string email = PublicFuction.CNullToStr(dr["Email"]);
                string customerName = PublicFuction.CNullToStr(dr["CustomerName"]);
                OuterPeople outer = new OuterPeople()
                {
                    customAccountNo = customAccountNo,
                    name = customerName,
                    mobile = mobilePhone,
                    email = email,
                };
                people.Add(outer);
                try
                {
                    // An empty filter means no date was stored, so this is a full run and
                    // customers are created directly without a lookup. Incremental runs (the else
                    // branch) look the mobile number up first and update an existing remote user
                    // instead.
                    if (otherWhere == "")
                    {
                        //批量新增客户
                        string json = JsonConvert.SerializeObject(people);
                        // Signs the exact JSON string that DoPostJson then sends.
                        string signature = GetXtimevaleSignature(secret, json);
                        Logger.LogMessage("电子收据同步人员请求:json:" + json + ";projectId:" + projectId + ";secret:" + signature);
                        pt.InsertSystemLog("电子收据同步人员请求:json:" + json + ";projectId:" + projectId + ";secret:" + signature);
                        string res = DoPostJson(url + "/manage/v1/outerUsers/create", json, projectId, signature);
                        Logger.LogMessage("电子收据同步人员返回:" + res);
                        pt.InsertSystemLog("电子收据同步人员返回:" + res);
                        OuterResponse addres = JsonConvert.DeserializeObject<OuterResponse>(res);
                        // The conditions are checked left to right, so data and successData are
                        // indexed only after code is 200 and successCount is positive. A null data
                        // with code 200 throws and is caught below.
                        if (addres.code == 200 && addres.data.successCount > 0 && addres.data.successData[0].customAccountNo == customAccountNo)
                        {
                            UpdateUserCode(addres.data.successData[0].userCode, customerID);
                        }
                        else if(addres.code == 200 && addres.data.failureCount > 0 && addres.data.failureData[0].message.Contains("手机不能重复"))
                        {
                            //获取客户数据
                            OuterPeople outer1 = new OuterPeople()
                            {
                                mobile = mobilePhone,
                            };
                            // When create fails with the fixed duplicate-mobile text, the userCode
                            // is fetched by mobile through the detail endpoint and stored locally.
                            // Only mobile is set here, so the other properties serialize as null
                            // under Json.NET's defaults.
                            string json1 = JsonConvert.SerializeObject(outer1);
                            string signature1 = GetXtimevaleSignature(secret, json1);
                            Logger.LogMessage("电子收据同步UserCode请求:json:" + json1 + ";projectId:" + projectId + ";secret:" + signature1);
                            pt.InsertSystemLog("电子收据同步UserCode请求:json:" + json1 + ";projectId:" + projectId + ";secret:" + signature1);
                            string res1 = DoPostJson(url + "/manage/v1/outerUsers/detail", json1, projectId, signature1);
                            Logger.LogMessage("电子收据同步UserCode返回:" + res1);
                            pt.InsertSystemLog("电子收据同步UserCode返回:" + res1);
                            OuterMsg msg1 = JsonConvert.DeserializeObject<OuterMsg>(res1);
                            // A 200 reply with an empty data list makes data[0] throw. The catch
                            // logs it and the row keeps its previous UserCode.
                            if (msg1.code == 200)
                            {
                                UpdateUserCode(msg1.data[0].userCode, customerID);
                            }
                        }
                    }
                    else
                    {
                        //获取客户数据
                        OuterPeople outer1 = new OuterPeople()
                        {
                            mobile = mobilePhone,
                        };
                        string json1 = JsonConvert.SerializeObject(outer1);
                        string signature1 = GetXtimevaleSignature(secret, json1);
                        string res1 = DoPostJson(url + "/manage/v1/outerUsers/detail", json1, projectId, signature1);
                        // OuterMsg2 has only code and message, so it reads the status without
                        // binding data, and the body is then parsed again as OuterMsg to check
                        // that a user came back. When data is absent, data?.Count is null and null
                        // > 0 is false, which sends the row to create.
                        OuterMsg2 msg1 = JsonConvert.DeserializeObject<OuterMsg2>(res1);
                        if (msg1.code == 200 && JsonConvert.DeserializeObject<OuterMsg>(res1).data?.Count > 0)
                        {
                            //修改客户
                            OuterMsg msg = JsonConvert.DeserializeObject<OuterMsg>(res1);
                            // The update keeps the remote user's own customAccountNo rather than
                            // "xsc" plus the ID. A user created earlier under another number, such
                            // as GetUserCode's ID+"a"+time form, is therefore updated in place.
                            outer.customAccountNo = msg.data[0].customAccountNo;
                            string json = JsonConvert.SerializeObject(outer);
                            string signature = GetXtimevaleSignature(secret, json);
                            Logger.LogMessage("电子收据同步人员请求:json:" + json + ";projectId:" + projectId + ";secret:" + signature1);
                            pt.InsertSystemLog("电子收据同步人员请求:json:" + json + ";projectId:" + projectId + ";secret:" + signature1);
                            string res = DoPostJson(url + "/manage/v1/outerUsers/update", json, projectId, signature);
                            Logger.LogMessage("电子收据同步人员返回:" + res);
                            pt.InsertSystemLog("电子收据同步人员返回:" + res);
                            // The update reply carries a single SuccessData rather than the batch
                            // shape, so it is read as OuterUpdateResponse.
                            OuterUpdateResponse updateRes = JsonConvert.DeserializeObject<OuterUpdateResponse>(res);
                            if (updateRes.code == 200)
                            {
                                UpdateUserCode(updateRes.data.userCode, customerID);
                            }
                        }
                        else
                        {
                            //批量新增客户
                            string json = JsonConvert.SerializeObject(people);
                            string signature = GetXtimevaleSignature(secret, json);
                            Logger.LogMessage("电子收据同步人员请求:json:" + json + ";projectId:" + projectId + ";secret:" + signature1);
                            pt.InsertSystemLog("电子收据同步人员请求:json:" + json + ";projectId:" + projectId + ";secret:" + signature1);
                            // The mobile was not found remotely, so the row goes through the same
                            // create call and duplicate-mobile fallback as a full run.
                            string res = DoPostJson(url + "/manage/v1/outerUsers/create", json, projectId, signature);
                            Logger.LogMessage("电子收据同步人员返回:" + res);
                            pt.InsertSystemLog("电子收据同步人员返回:" + res);
                            OuterResponse addres = JsonConvert.DeserializeObject<OuterResponse>(res);
                            if (addres.code == 200 && addres.data.successCount > 0 && addres.data.successData[0].customAccountNo == customAccountNo)
                            {
                                UpdateUserCode(addres.data.successData[0].userCode, customerID);
                            }
                            else if(addres.code == 200 && addres.data.failureCount > 0 && addres.data.failureData[0].message.Contains("手机不能重复"))
                            {
                                //获取客户数据
                                OuterPeople outer2 = new OuterPeople()
                                {
                                    mobile = mobilePhone,
                                };
                                string json2 = JsonConvert.SerializeObject(outer2);
                                string signature2 = GetXtimevaleSignature(secret, json2);
                                Logger.LogMessage("电子收据同步UserCode请求:json:" + json2 + ";projectId:" + projectId + ";secret:" + signature2);
                                pt.InsertSystemLog("电子收据同步UserCode请求:json:" + json2 + ";projectId:" + projectId + ";secret:" + signature2);
                                string res2 = DoPostJson(url + "/manage/v1/outerUsers/detail", json2, projectId, signature2);
                                Logger.LogMessage("电子收据同步UserCode返回:" + res2);
                                pt.InsertSystemLog("电子收据同步UserCode返回:" + res2);
                                OuterMsg msg2 = JsonConvert.DeserializeObject<OuterMsg>(res2);
                                if (msg2.code == 200)
                                {
                                    UpdateUserCode(msg2.data[0].userCode, customerID);
                                }
                            }
                        }
                    }
                }
                catch(Exception e)
                {
                    //记录失败日志
                    Logger.LogMessage("电子收据同步人员报错:" + e.Message);
                    // Only the exception message is logged, not the stack trace.
                    pt.InsertSystemLog("电子收据同步人员报错:" + e.Message);
                }
            }

        }

        /// <summary>
        /// 通过手机号从DLEQB获取客户
        /// </summary>
        public string GetUserCode(string mobilePhone, string customerID, string customerName)
        {
            // An empty mobile returns "" at once with no request, because the lookup below is
            // keyed by mobile alone.
            if (PublicFuction.CNullToStr(mobilePhone) == "") return "";
            string secret = new COSystemLib.Ado.SystemParamValue().getParamValue("3035200610", "2");
            string projectId = new COSystemLib.Ado.SystemParamValue().getParamValue("3035200610", "1");
            string url = new COSystemLib.Ado.SystemParamValue().getParamValue("3035200610", "3");
            var Logger = new COSystemLib.Log.DBLogger();
            PublicTools pt = new PublicTools();

            //获取客户信息
            OuterPeople outer1 = new OuterPeople()
            {
                mobile = mobilePhone,
            };
            string json1 = JsonConvert.SerializeObject(outer1);
            string signature1 = GetXtimevaleSignature(secret, json1);
            Logger.LogMessage("电子收据获取抄送人员信息请求:json:" + json1 + ";projectId:" + projectId + ";secret:" + signature1);
            pt.InsertSystemLog("电子收据获取抄送人员信息请求:json:" + json1 + ";projectId:" + projectId + ";secret:" + signature1);
            string res1 = DoPostJson(url + "/manage/v1/outerUsers/detail", json1, projectId, signature1);
            Logger.LogMessage("电子收据获取抄送人员信息返回:json:"+res1);
            pt.InsertSystemLog("电子收据获取抄送人员信息返回:json:" + res1);

            // The reply is parsed first as OuterMsg2 to read the code, then as OuterMsg to get the
            // user list. A non-JSON reply from DoPostJson, such as an exception message, makes
            // this throw, and nothing in this method catches it.
            OuterMsg2 response = JsonConvert.DeserializeObject<OuterMsg2>(res1);
            string userCode = "";
            if (response.code == 200)
            {
                OuterMsg msg1 = JsonConvert.DeserializeObject<OuterMsg>(res1);
                // When several users share the mobile, the first one in the list is taken.
                if (msg1.data!=null && msg1.data.Count > 0) userCode = msg1.data[0].userCode;
            }
            // An existing remote user is returned as it is. Unlike SendPeople, this method writes
            // no local UserCode.
            if (PublicFuction.CNullToStr(userCode) != "")
            {
                return userCode;
            }
            else
            {
                List<OuterPeople> people = new List<OuterPeople>();

                // The new account number is the customer ID, "a" and the time as yyyyMMddhhmmss,
                // where hh is the 12-hour clock hour, so at 14:05:09 the number ends in "020509".
                // Its form differs from the "xsc" numbers that SendPeople creates.
                string customAccountNo = customerID + "a" + DateTime.Now.ToString("yyyyMMddhhmmss");
                // No email is set, so that property serializes as null.
                OuterPeople outer = new OuterPeople()
                {
                    customAccountNo = customAccountNo,
                    name = customerName,
                    mobile = mobilePhone,
                };
                people.Add(outer);

                //批量新增客户
                string json = JsonConvert.SerializeObject(people);
                string signature = GetXtimevaleSignature(secret, json);
                Logger.LogMessage("电子收据新增外部人员请求:json:" + json + ";projectId:" + projectId + ";secret:" + signature1);
                pt.InsertSystemLog("电子收据新增外部人员请求:json:" + json + ";projectId:" + projectId + ";secret:" + signature1);
                string res = DoPostJson(url + "/manage/v1/outerUsers/create", json, projectId, signature);
                Logger.LogMessage("电子收据新增外部人员返回:" + res);
                pt.InsertSystemLog("电子收据新增外部人员返回:" + res);
                OuterResponse addres = JsonConvert.DeserializeObject<OuterResponse>(res);
                // Any create failure, including a duplicate mobile, yields "" here. There is no
                // detail-lookup fallback like the one in SendPeople.
                if (addres.code == 200 && addres.data.successCount > 0 && addres.data.successData[0].customAccountNo == customAccountNo)
                {
                    return addres.data.successData[0].userCode;
                }
                else
                {
                    return "";
                }
            }            
        }

        /// <summary>
        /// 更改时间
        /// </summary>
        public void UpdateLastTime()
        {
            // The date comes from the database server's clock, while SendPeople compares it with
            // the application's DateTime.Now. The once-per-day check holds only while both clocks
            // agree on the date.
            string sql = "update System_ParamValue set ParamValue=convert(varchar(10),getdate(),120) where ParamTypeID='90100538' and ParamValueID=1";
            COSystemLib.DataSource.Execute(sql, null);
        }

        /// <summary>
        /// 更改客户userCode
        /// </summary>
        /// <param name="userCode"></param>
        /// <param name="customerID"></param>
        public void UpdateUserCode(string userCode,string customerID)
        {
            // Quotes in both values are doubled before being placed inside the SQL literals, so
            // a'b becomes a''b. A null value becomes an empty string, which means a null userCode
            // sets the column to "".
            string sql = "update Wygl_Tenement_CustomerInfo set UserCode='{0}' where ID='{1}'";
            sql = string.Format(sql, (userCode ?? "").Replace("'", "''"), (customerID ?? "").Replace("'", "''"));
            // The UPDATE changes every row with that ID. An ID with no matching row changes
            // nothing and does not fail in SQL.
            COSystemLib.DataSource.Execute(sql, null);
        }

        /// <summary>
        /// dleqb人员接口属性
        /// </summary>
        public class OuterPeople
        {
            //外部账户ID
            private string customAccountNo1;
            //外部账户名称
            private string name1;
            //手机号
            private string mobile1;
            //email
            private string email1;
            //userCode
            private string userCode1;

            /// <summary>
            /// Property names are lower case because Json.NET writes and reads them as the JSON
            /// keys exactly as spelled, so renaming one changes the field sent or expected.
            /// </summary>
            public string customAccountNo { get => customAccountNo1; set => customAccountNo1 = value; }
            public string name { get => name1; set => name1 = value; }
            public string mobile { get => mobile1; set => mobile1 = value; }
            public string email { get => email1; set => email1 = value; }
            public string userCode { get => userCode1; set => userCode1 = value; }
        }

        /// <summary>
        /// dleqb人员返回属性
        /// </summary>
        public class OuterMsg
        {
            /// <summary>
            /// This is the shape of the detail reply. Callers read userCode and customAccountNo
            /// from the first entry of data.
            /// </summary>
            private int code1;
            private string message1;
            private List<OuterPeople> data1;

            public int code { get => code1; set => code1 = value; }
            public string message { get => message1; set => message1 = value; }
            public List<OuterPeople> data { get => data1; set => data1 = value; }
        }

        /// <summary>
        /// dleqb人员返回属性second
        /// </summary>
        public class OuterMsg2
        {
            /// <summary>
            /// Same as OuterMsg but without data, so the code can be read whatever data holds.
            /// Callers deserialize with this class first.
            /// </summary>
            private int code1;
            private string message1;

            public int code { get => code1; set => code1 = value; }
            public string message { get => message1; set => message1 = value; }
        }

        /// <summary>
        /// dlwqb新增修改用户返回属性
        /// </summary>
        public class OuterResponse
        {
            /// <summary>
            /// Reply to the create call, whose data holds the batch result.
            /// </summary>
            private int code1;
            private string message1;
            private OuterSuccess data1;

            public int code { get => code1; set => code1 = value; }
            public string message { get => message1; set => message1 = value; }
            public OuterSuccess data { get => data1; set => data1 = value; }
        }

        /// <summary>
        /// dlwqb修改成功返回属性
        /// </summary>
        public class OuterUpdateResponse
        {
            /// <summary>
            /// Reply to the update call, where data is a single user rather than a list.
            /// </summary>
            private int code1;
            private string message1;
            private SuccessData data1;

            public int code { get => code1; set => code1 = value; }
            public string message { get => message1; set => message1 = value; }
            public SuccessData data { get => data1; set => data1 = value; }
        }

        /// <summary>
        /// dlqb新增成功返回属性
        /// </summary>
        public class OuterSuccess
        {
            /// <summary>
            /// Holds the counts and per-entry lists of a batch create. Callers check only the first
            /// entry of each list, which matches the one-element lists they send.
            /// </summary>
            private int successCount1;
            private List<SuccessData> successData1;
            private int failureCount1;
            private List<FailureData> failureData1;

            public int successCount { get => successCount1; set => successCount1 = value; }
            public List<SuccessData> successData { get => successData1; set => successData1 = value; }
            public int failureCount { get => failureCount1; set => failureCount1 = value; }
            public List<FailureData> failureData { get => failureData1; set => failureData1 = value; }
        }
        
        /// <summary>
        /// dlqb新增成功后返回的成功数据详情返回属性
        /// </summary>
        public class SuccessData
        {
            //客户userCode
            private string userCode1;
            //本地userID
            private string customAccountNo1;
            /// <summary>
            /// userCode is the remote identifier written to Wygl_Tenement_CustomerInfo.UserCode.
            /// customAccountNo is the number from the create request, compared to confirm which
            /// customer the entry belongs to.
            /// </summary>
            public string userCode { get => userCode1; set => userCode1 = value; }
            public string customAccountNo { get => customAccountNo1; set => customAccountNo1 = value; }
        }

        /// <summary>
        /// dlqb新增后返回的失败数据详情返回属性
        /// </summary>
        public class FailureData
        {
            private string customAccountNo1;
            private string message1;

            public string customAccountNo { get => customAccountNo1; set => customAccountNo1 = value; }
            /// <summary>
            /// message is tested with Contains for the duplicate-mobile text, so any other wording
            /// sends the row down the path where nothing is stored.
            /// </summary>
            public string message { get => message1; set => message1 = value; }
        }
        
    }
}
