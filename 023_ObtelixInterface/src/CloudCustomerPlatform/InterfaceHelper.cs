/*
 * Sends one HTTP POST with a UTF-8 body and returns the reply body, read as UTF-8. On any failure
 * it logs the exception to the database and returns the exception's message in place of a reply.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using COSystemLib.Log;

namespace Obtelix.Interface.CloudCustomerPlatform
{
    /// <summary>
    /// 云客服平台接口的Http请求
    /// </summary>
    public class InterfaceHelper
    {
        private readonly ILogger dbLog = new DBLogger();

        /// <summary>
        /// Posts param (UTF-8) with the given content type and answers the reply text; a failure
        /// answers its message, as TravelInterface.PostHttp does.
        /// </summary>
        public string PostHttp(string url, string param, string ContentType)
        {
            string strResult = string.Empty;
            try
            {
                HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);
                req.Method = "POST";
                req.ContentType = ContentType;
                // A null param sends an empty body. ContentLength is the byte count, not the
                // character count, and it must be set before the request stream is opened.
                byte[] postData = Encoding.UTF8.GetBytes(param ?? string.Empty);
                req.ContentLength = postData.Length;
                using (Stream reqStream = req.GetRequestStream())
                {
                    reqStream.Write(postData, 0, postData.Length);
                }
                using (HttpWebResponse response = (HttpWebResponse)req.GetResponse())
                using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                {
                    strResult = reader.ReadToEnd();
                }
            }
            catch (Exception ex)
            {
                // GetResponse throws for error statuses too, so a 4xx or 5xx reply also lands here
                // and its body is not read; the caller receives only this message text.
                strResult = ex.Message;
                dbLog.LogException("请求过程发生异常,url:" + url, ex);
            }
            return strResult;
        }
    }
}
