using System.IO;
using System.Net;
using System.Text;

namespace COSystemLib.Service
{
    /// <summary>Posts a body (XML/SOAP unless said otherwise) to an http or https address and gives back the answer's text.</summary>
    public static class DoPostHttps
    {
        public static string DoHttpPost(string data, string url)
        {
            return Send(data, url, null, "POST", "", "text/xml; charset=utf-8", "", Encoding.UTF8);
        }

        /// <summary>Sends data with the given method, headers, cookie (empty for none), content type and Host header; the answer is read as UTF-8.</summary>
        public static string DoHttpPost(string data, string url, WebHeaderCollection headers, string method, string cookie, string contentType, string host)
        {
            return Send(data, url, headers, method, cookie, contentType, host, Encoding.UTF8);
        }

        /// <summary>Posts a JSON body with the given request headers and gives back the answer's text.</summary>
        public static string DoHttpPost(string data, string url, WebHeaderCollection headers)
        {
            return Send(data, url, headers, "POST", "", "application/json;charset=utf-8", "", Encoding.UTF8);
        }

        /// <summary>Posts a body of the given content type and gives back the answer's text.</summary>
        public static string DoHttpPost(string data, string url, string contentType)
        {
            return Send(data, url, null, "POST", "", contentType, "", Encoding.UTF8);
        }

        /// <summary>Gets an http or https address and gives back the answer's text.</summary>
        public static string DoHttpGet(string url)
        {
            ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls12;
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = "GET";
            using (WebResponse response = request.GetResponse())
            using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }

        /// <summary>Posts a JSON body in GBK with the given headers; the answer is read as GBK.</summary>
        public static string DoHttpPostGBK(string data, string url, WebHeaderCollection headers)
        {
            return Send(data, url, headers, "POST", "", "application/json;charset=GBK", "", Encoding.GetEncoding("GBK"));
        }

        /// <summary>Writes a request body to the program's log.</summary>
        public static void AddLog(string message)
        {
            new COSystemLib.Log.Logger().LogMessage(message);
        }

        /// <summary>The one sending of the library's HTTP helpers: the body in the encoding, the answer read in it.</summary>
        internal static string Send(string data, string url, WebHeaderCollection headers, string method, string cookie, string contentType, string host, Encoding encoding)
        {
            ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls12;
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = method;
            request.ContentType = contentType;
            if (headers != null)
            {
                foreach (string name in headers.AllKeys)
                {
                    request.Headers[name] = headers[name];
                }
            }
            if (!string.IsNullOrEmpty(cookie))
            {
                request.Headers[HttpRequestHeader.Cookie] = cookie;
            }
            if (!string.IsNullOrEmpty(host))
            {
                request.Host = host;
            }
            byte[] body = encoding.GetBytes(data ?? string.Empty);
            request.ContentLength = body.Length;
            using (Stream stream = request.GetRequestStream())
            {
                stream.Write(body, 0, body.Length);
            }
            using (WebResponse response = request.GetResponse())
            using (StreamReader reader = new StreamReader(response.GetResponseStream(), encoding))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
