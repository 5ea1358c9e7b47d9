/*
 * Forwards grid requests to a V9 server over HTTP POST. SendRequest and Submit share the same
 * path: GetPackageContent turns the caller's Hashtable into a one-element JSON array with a Head
 * carrying NWCode and a Data object, and GetServerUrl derives the endpoint from a configured base
 * address and the NWCode prefix. The package is then posted as UTF-8. SendRequest returns the raw
 * body, while Submit parses it and returns the Record token or throws with the server's error
 * message. Both log through dbLog, and both return an empty string without sending when no URL can
 * be built.
 */
using System;
using System.Collections;
using System.Net;
using System.IO;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using COSystemLib.Ado;
using COSystemLib.Base;
using COSystemLib.Log;

namespace Obtelix.Interface
{
    /// <summary> 
    /// V9数据接口类
    /// </summary>
    public class V9DataInterface
    {
        /// <summary>
        /// Database-backed logger used by both request methods; each package and response body is
        /// written to it in full.
        /// </summary>
        private ILogger dbLog = new DBLogger();
        #region V9请求
        /// <summary>
        /// 转发执行存储请求
        /// </summary>
        /// <param name="param">参数集</param>
        /// <returns>请求结果</returns>
        public string SendRequest(string NWCode, Hashtable param)
        {
            // The package is built before the URL check, so the caller's Hashtable gains uid and
            // userid even when no request is sent.
            string package = GetPackageContent(NWCode, param);
            string sUrl = GetServerUrl(NWCode);
            // A null URL means NWCode was null, empty or began with '_'; the caller then gets an
            // empty string, not an exception.
            if (sUrl == null)
                return "";
            string response = "";
            byte[] Datas = Encoding.UTF8.GetBytes(package);
            HttpWebRequest http = null;
            HttpWebResponse myHttpWebResponse = null;
            try
            {
                dbLog.LogMessage("转发请求,url:" + sUrl + ",package：" + package);
                http = (HttpWebRequest)WebRequest.Create(sUrl);
                http.Method = "POST";
                // ContentLength is the UTF-8 byte count, not the string length, so Chinese text in
                // the package is sized correctly.
                http.ContentLength = Datas.Length;
                http.ContentType = "text/xml;charset=utf-8";
                using (Stream stream = http.GetRequestStream())
                {
                    stream.Write(Datas, 0, Datas.Length);
                }

                //响应内容  
                myHttpWebResponse = (HttpWebResponse)http.GetResponse();
                // GetResponse raises WebException for error statuses, so this branch only covers
                // statuses it lets through, such as other 2xx codes; their status text is returned
                // in place of a body.
                if (myHttpWebResponse.StatusCode == HttpStatusCode.OK)
                {
                    Stream respStream = myHttpWebResponse.GetResponseStream();
                    StreamReader reader = new StreamReader(respStream, Encoding.UTF8);
                    response = reader.ReadToEnd();
                    reader.Close(); 
                    respStream.Close();
                    dbLog.LogMessage("响应内容:" + response);
                }
                else
                {
                    string ex = string.Format("请求失败，返回状态为: {0}", myHttpWebResponse.StatusCode);
                    response = ex;
                    dbLog.LogMessage(ex);
                }
            }
            catch (Exception ex)
            {
                dbLog.LogException("请求过程发生异常,请求内容:" + package, ex);
                // Callers see a new Exception carrying only the message text; the original
                // exception and its stack are kept only in the log.
                throw new Exception("请求过程发生异常,错误信息：" + ex.Message);
            }
            finally
            {
                // Closing the response and aborting the request releases the connection on every
                // path, including the rethrow above.
                if (myHttpWebResponse != null)
                {
                    myHttpWebResponse.Close();
                }
                if (http != null)
                {
                    http.Abort();
                }
            }
            return response;
        }

        /// <summary>
        /// 转发执行存储过程
        /// </summary>
        /// <param name="param">参数集</param>
        /// <returns>存储过程数据</returns>
        public string Submit(string NWCode, Hashtable param)
        {
            string package = GetPackageContent(NWCode, param);
            string sUrl = GetServerUrl(NWCode);
            if (sUrl == null)
                return "";
            string response = "";
            byte[] Datas = Encoding.UTF8.GetBytes(package);
            HttpWebRequest http = null;
            HttpWebResponse myHttpWebResponse = null;
            try
            {
                //采用同步请求 
                dbLog.LogMessage("转发请求Submit,url:" + sUrl + ",package：" + package);
                http = (HttpWebRequest)WebRequest.Create(sUrl);
                http.Method = "POST";
                http.ContentLength = Datas.Length;
                http.ContentType = "text/xml;charset=utf-8";
                using (Stream stream = http.GetRequestStream())
                {
                    stream.Write(Datas, 0, Datas.Length);
                }

                //响应内容  
                myHttpWebResponse = (HttpWebResponse)http.GetResponse();
                if (myHttpWebResponse.StatusCode == HttpStatusCode.OK)
                {
                    Stream respStream = myHttpWebResponse.GetResponseStream();
                    StreamReader reader = new StreamReader(respStream, Encoding.UTF8);
                    response = reader.ReadToEnd();
                    reader.Close();
                    respStream.Close();
                    dbLog.LogMessage("响应内容:" + response);

                    // Line breaks are stripped before parsing; the body must be a JSON array whose
                    // first element holds Response.Data.
                    JArray r = JArray.Parse(response.Replace("\r\n", ""));
                    if (r.Count > 0)
                    {
                        var res = r[0];
                        string code = res.SelectToken("Response.Data.NWRespCode").ToString();
                        // Success is "0000" or any code that CNullToInt turns into a non-negative
                        // number. Example: code "0000" returns Response.Data.Record as JSON text;
                        // when Record is absent, control falls through and the raw response body
                        // is returned.
                        if (code.Equals("0000") || PublicFuction.CNullToInt(code) >= 0) 
                        {
                            var record = res.SelectToken("Response.Data.Record");

                            if (record != null)
                            {
                                return record.ToString();
                            }
                        }
                        else
                        {
                            // The server's NWErrMsg is thrown here and caught by the catch below,
                            // so the caller receives it after the generic exception prefix; a
                            // missing NWRespCode ends the same way through a
                            // NullReferenceException.
                            string msg = res.SelectToken("Response.Data.NWErrMsg").ToString();
                            throw new Exception(msg);
                        }
                    }
                    else
                    {
                        // An empty array is treated as a malformed reply and also ends in the
                        // rewrapped exception.
                        throw new Exception("返回内容错误");
                    }
                }
                else
                {
                    string ex = string.Format("请求失败，返回状态为: {0}", myHttpWebResponse.StatusCode);
                    response = ex;
                    dbLog.LogMessage(ex);
                }
            }
            catch (Exception ex)
            {
                dbLog.LogException("请求过程发生异常,请求内容:" + package, ex);
                throw new Exception("请求过程发生异常,错误信息：" + ex.Message);
            }
            finally
            {
                if (myHttpWebResponse != null)
                {
                    myHttpWebResponse.Close();
                }
                if (http != null)
                {
                    http.Abort();
                }
            }
            return response;
        }
        #endregion
        #region 与V9交互相关

        /// <summary>
        /// 网格交互地址
        /// </summary>
        /// <param name="NWCode">网格编码</param>
        /// <returns>交互地址</returns>
        private string GetServerUrl(string NWCode)
        {
            string sUrl = string.Empty;
            // The base address comes from system parameter 9010050005, entry 7, with entry 1 used
            // when entry 7 is empty.
            sUrl = new SystemParamValue().getParamValue("9010050005","7").Trim();
            if(string.IsNullOrEmpty(sUrl))
            {
                sUrl = new SystemParamValue().getParamValue("9010050005", "1");
            }
            string nwServer = "";
            if (!string.IsNullOrEmpty(NWCode))
            {
                // Only the text before the first '_' picks the service, lower-cased. Example:
                // "EQB_Query" gives base + "/eqb", while "Grid_Query" gives base +
                // "/grid/service"; any prefix containing "eqb" skips the /service suffix.
                nwServer = NWCode.Split('_')[0].ToLower();
            }
            if (nwServer == "")
            {
                return null;
            }
            else if (nwServer.IndexOf("eqb") >= 0)
            {
                return sUrl+"/"+nwServer;
            }
            else
            {
                string url = sUrl + "/" + nwServer + "/service";
                return url;
            }

        }

        /// <summary>
        /// 拼装网格V9请求package
        /// </summary>
        /// <param name="NWCode"></param>
        /// <param name="param"></param>
        /// <returns></returns>
        private string GetPackageContent(string NWCode, Hashtable param)
        {
            StringBuilder sbData = new StringBuilder();

            // These Adds change the caller's Hashtable; existing uid or userid keys are left
            // untouched.
            if (!param.ContainsKey("uid")) 
            {
                param.Add("uid", SystemUsers.UserID);
            }
            if (!param.ContainsKey("userid"))
            {
                param.Add("userid", SystemUsers.UserID);
            }

            IDictionaryEnumerator idm = param.GetEnumerator();

            while (idm.MoveNext())
            {
                // Keys are JSON-escaped and quoted. Entries come out in Hashtable enumeration
                // order, which is not insertion order, and each value must be non-null for
                // ToString.
                string key = JsonConvert.ToString(idm.Key.ToString());
                string value = idm.Value.ToString();
                // A value containing both '[' and ']' is embedded as raw JSON when it parses, so
                // "[1,2]" becomes [1,2]. Text that fails to parse is quoted instead, and a value
                // with only braces, such as {"a":1}, is always sent as a quoted string.
                if (value.IndexOf("[") != -1 && value.IndexOf("]") != -1)
                {
                    sbData.Append(key + ":" + ToJsonFragment(value) + ",");
                }
                else
                {
                    sbData.Append(key + ":" + JsonConvert.ToString(value) + ",");//注意已经处理了JSONArray类型
                }

            }

            // Drops the trailing comma left by the loop; the table always holds at least uid and
            // userid here, so Data is never empty.
            if (sbData.Length > 0)
            {
                sbData.Remove(sbData.Length - 1, 1);
            }
            // Example: NWCode "abc_01" with {name: x} yields
            // [{"Request":{"Head":{"NWCode":"abc_01"},"Data":{"name":"x","uid":…,"userid":…}}}],
            // with the Data order varying. A null NWCode is sent as an empty string.
            string package = "[{\"Request\":{\"Head\":{\"NWCode\":" + JsonConvert.ToString(NWCode ?? "") + "},\"Data\":{" + sbData.ToString() + "}}}]";
            return package;
        }

        private static string ToJsonFragment(string value)
        {
            try
            {
                // Re-serializes the parsed JSON without indentation so the fragment fits the
                // single-line package; only a JsonReaderException triggers the quoted fallback.
                return JToken.Parse(value).ToString(Formatting.None);
            }
            catch (JsonReaderException)
            {
                return JsonConvert.ToString(value);
            }
        }
        #endregion
    }
}
