/*
 * Gets a login token from a remote service for the current user and provides the SHA-256 helper
 * used to sign that request. GetUrl reads the endpoint URL, API key and secret from parameter
 * group 90106003. It signs a salt made from the user id and the current time, posts the JSON, and
 * returns the reply's data token when code is "0". Failures are written to the operation log and
 * return an empty string. msg holds an error text only when the phone number is missing; otherwise
 * it holds the request JSON.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using COSystemLib;
using COSystemLib.Ado;
using COSystemLib.Base;
using COSystemLib.Interface;
using COSystemLib.Log;
using Obtelix.DataAccess.Oracle;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Obtelix.Interface
{
    /// <summary>
    /// 对接云学堂
    /// </summary>
    public class yxt
    {
        #region 登录调用待办接口
        public static string GetUrl(out string msg)
        {
            msg = "";
            try
            {
                SystemParamValue paramValue = new SystemParamValue();
                // Parameter ids 9, 10 and 11 of group 90106003 supply the URL, API key and secret,
                // in that order.
                string url = paramValue.getParamValue(90106003.ToString(), "9");
                string apikey = paramValue.getParamValue(90106003.ToString(), "10");
                string secretky = paramValue.getParamValue(90106003.ToString(), "11");

                string phone = SystemUsers.Phone;
                // Without a phone number no request is made; msg gets the error text and the
                // result is empty.
                if (string.IsNullOrEmpty(phone))
                {
                    msg = "手机号码为空";
                    return "";
                }
                // salt is the user id followed by the 14-digit local time. User 25 at 09:05:03
                // gives "25", then yyyyMMdd, then "090503".
                string salt = SystemUsers.UserID + DateTime.Now.ToString("yyyyMMddHHmmss");
                // sha256 returns uppercase hex, so ToLower yields 64 lowercase hex characters of
                // SHA-256(secret + salt).
                string signature = sha256(secretky + salt).ToLower();
                // The phone number is sent as uname, next to the API key, salt and signature.
                string data = "{\"apikey\": \"" + apikey + "\",\"salt\": \"" + salt + "\",\"signature\": \"" + signature + "\",\"uname\":\"" + phone + "\"}";
                // The caller receives the full request JSON, including the signature, even if the
                // request fails afterwards.
                msg = data;

                //构造请求体
                byte[] mybyte = System.Text.Encoding.UTF8.GetBytes(data);
                Stream stream1 = null;
                StreamReader sr = null;

                HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);
                // The request is forced to HTTP/1.0.
                req.ProtocolVersion = HttpVersion.Version10;
                req.ContentType = "application/json";
                req.Method = "POST";
                req.ContentLength = mybyte.Length;
                using (Stream stream = req.GetRequestStream())
                {
                    stream.Write(mybyte, 0, mybyte.Length);
                }

                using (HttpWebResponse resp = (HttpWebResponse)req.GetResponse())
                {
                    // Stays empty unless a 200 reply carries code "0". Error statuses surface as a
                    // WebException from GetResponse and go to the outer catch.
                    string tokenData = string.Empty;
                    //读取数据 
                    if (resp.StatusCode == HttpStatusCode.OK)
                    {
                        using (stream1 = resp.GetResponseStream())
                        using (sr = new StreamReader(stream1))
                        {
                            string s = sr.ReadToEnd();

                            //解析数据
                            try
                            {
                                JObject jsonres = JObject.Parse(s);
                                // SelectToken returns null when code is absent. Calling ToString
                                // on that null throws, and the inner catch logs it with the raw
                                // reply.
                                if (jsonres.SelectToken("code").ToString()=="0")
                                {
                                    JToken json_data = jsonres.SelectToken("data");
                                    // A string data value comes back without quotes; an object
                                    // comes back as indented JSON text.
                                    tokenData = json_data.ToString();
                                }
                                else
                                {
                                    SystemOperationLog log = new SystemOperationLog();
                                    log.add("远帆云学堂登录失败,返回报文：" + s);
                                }
                            }
                            catch (Exception ex)
                            {
                                SystemOperationLog log = new SystemOperationLog();
                                log.add("远帆云学堂登录失败,返回报文：" + s+" "+ex.Message);
                            }
                        }
                    }
                                    
                    return tokenData;
                }
            }
            catch (Exception ex)
            {
                SystemOperationLog log = new SystemOperationLog();
                log.add("远帆云学堂登录失败 " + ex.Message);
                return "";
            }
        }

        public static string sha256(string data)
        {
            // Hashes the UTF-8 bytes and writes each of the 32 hash bytes as two uppercase hex
            // digits, giving 64 characters; byte 0x3F becomes "3F".
            byte[] bs = Encoding.UTF8.GetBytes(data);
            byte[] hs = SHA256.Create().ComputeHash(bs);
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < hs.Length; i++)  //计算指定 Byte数组的哈希值。
            {
                sb.Append(hs[i].ToString("X2"));
            }
            return sb.ToString();
        }
        #endregion

    }
}
