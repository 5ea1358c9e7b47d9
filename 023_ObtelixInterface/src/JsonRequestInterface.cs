/*
 * Sends a JSON string by HTTP POST and returns the response body as text, logging the request, the
 * response and any failure to the database log.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using COSystemLib.Log;

namespace Obtelix.Interface
{
    public class JsonRequestInterface
    {
        public static ILogger dbLog = new DBLogger();

        public static string PostHttp(string url, string json)
        {
            var result = string.Empty;
            try
            {
                dbLog.LogMessage("请求,url:" + url + ",json：" + json);
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                request.Method = "POST";
                request.ContentType = "application/json";

                // ContentLength must be the UTF-8 byte count, which exceeds the character count
                // for non-ASCII text such as Chinese.
                byte[] data = Encoding.UTF8.GetBytes(json);
                request.ContentLength = data.Length;
                // 20000 ms, so 20 seconds for the request.
                request.Timeout = 20000;

                using (Stream stream = request.GetRequestStream())
                {
                    stream.Write(data, 0, data.Length);
                }

                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                {
                // Non-OK statuses that reach this point return an empty string. HttpWebRequest
                // raises WebException for error statuses such as 404 or 500, so those go to the
                // catch instead.
                if (response.StatusCode != HttpStatusCode.OK)
                {
                    string err = string.Format("请求失败，返回状态为: {0}", response.StatusCode);
                    dbLog.LogMessage(err);
                }
                else
                {
                    Stream result1 = response.GetResponseStream();
                    using (StreamReader reader = new StreamReader(result1, Encoding.UTF8))
                    {
                        result = reader.ReadToEnd();
                        reader.Close();
                    }
                    result1.Close();
                    response.Close();
                    dbLog.LogMessage("响应内容:" + result);
                }
                }
            }
            catch (Exception ex)
            {
                dbLog.LogException("请求过程发生异常,请求内容:" + json, ex);
                // The exception is logged together with the request body and then rethrown, so
                // callers still see it.
                throw ex;
            }
            return result;
        }
    }
}
