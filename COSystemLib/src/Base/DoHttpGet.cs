using System.IO;
using System.Net;
using System.Text;

namespace COSystemLib.Base
{
    /// <summary>Gets a URL and gives back the answer's text.</summary>
    public static class DoHttpGet
    {
        /// <summary>GET on the URL, with the query text appended when there is one.</summary>
        public static string HttpGet(string url, string query)
        {
            string address = string.IsNullOrEmpty(query) ? url : url + (url.Contains("?") ? "&" : "?") + query;
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(address);
            request.Method = "GET";
            using (WebResponse response = request.GetResponse())
            using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
