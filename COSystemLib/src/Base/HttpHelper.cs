using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;

namespace COSystemLib.Base
{
    /// <summary>HTTP calls of the interfaces (UTF-8 both ways); each answers the reply text.</summary>
    public static class HttpHelper
    {
        private static string Read(HttpWebRequest request)
        {
            using (WebResponse response = request.GetResponse())
            using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }

        private static string Send(string url, string data, string contentType, IDictionary<string, string> headers)
        {
            WebHeaderCollection headerCollection = new WebHeaderCollection();
            if (headers != null)
            {
                foreach (KeyValuePair<string, string> header in headers)
                {
                    headerCollection[header.Key] = header.Value;
                }
            }
            return COSystemLib.Service.DoPostHttps.Send(data, url, headerCollection, "POST", "", contentType, "", Encoding.UTF8);
        }

        /// <summary>GET of url, with param (name=value&amp;...) appended as its query where given.</summary>
        public static string Get(string url, string param)
        {
            return GetHeader(url, param, null);
        }

        /// <summary>GET of url (param appended as for Get) with the given request headers.</summary>
        public static string GetHeader(string url, string param, Dictionary<string, string> headers)
        {
            string address = string.IsNullOrEmpty(param) ? url : url + (url.Contains("?") ? "&" : "?") + param;
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(address);
            request.Method = "GET";
            if (headers != null)
            {
                foreach (KeyValuePair<string, string> header in headers)
                {
                    request.Headers[header.Key] = header.Value;
                }
            }
            return Read(request);
        }

        /// <summary>POST of data; the content type is set where one is given.</summary>
        public static string Post(string url, string data, string contentType)
        {
            return Send(url, data, contentType, null);
        }

        /// <summary>POST of a JSON body with the given request headers.</summary>
        public static string PostHeader(string url, string data, Dictionary<string, string> headers)
        {
            return Send(url, data, "application/json", headers);
        }
    }
}
