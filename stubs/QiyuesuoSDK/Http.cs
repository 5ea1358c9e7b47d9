// Stands in for the Qiyuesuo (契约锁) e-signature .NET SDK: the client that signs each call with the
// access token and secret and sends it to the configured server, and the reading of its answers.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using QiyuesuoSDK.Bean.Request;
using QiyuesuoSDK.Bean.Response;

namespace QiyuesuoClient.Http
{
    public class SDKClient
    {
        private readonly string accessToken;
        private readonly string accessSecret;
        private readonly string serverUrl;

        public SDKClient(string accessToken, string accessSecret, string serverUrl)
        {
            this.accessToken = accessToken;
            this.accessSecret = accessSecret;
            this.serverUrl = serverUrl;
        }

        /// <summary>Sends the request and gives back the answer's JSON text.</summary>
        public string Service(SdkRequest request)
        {
            string timestamp = ((long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalMilliseconds).ToString();
            string signature;
            using (MD5 md5 = MD5.Create())
            {
                byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(accessToken + accessSecret + timestamp));
                signature = string.Concat(hash.Select(b => b.ToString("x2")));
            }
            string url = (serverUrl ?? string.Empty).TrimEnd('/') + request.GetPath();
            string method = request.GetMethod();
            string body = null;
            if (method == "GET")
            {
                string query = request.GetQuery();
                if (!string.IsNullOrEmpty(query))
                {
                    url += "?" + query;
                }
            }
            else
            {
                body = JsonConvert.SerializeObject(request.GetBody(), new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
            }
            HttpWebRequest http = (HttpWebRequest)WebRequest.Create(url);
            http.Method = method;
            http.Headers["x-qys-accesstoken"] = accessToken;
            http.Headers["x-qys-timestamp"] = timestamp;
            http.Headers["x-qys-signature"] = signature;
            if (body != null)
            {
                byte[] data = Encoding.UTF8.GetBytes(body);
                http.ContentType = "application/json; charset=utf-8";
                http.ContentLength = data.Length;
                using (Stream stream = http.GetRequestStream())
                {
                    stream.Write(data, 0, data.Length);
                }
            }
            using (WebResponse response = http.GetResponse())
            using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }
    }
}

namespace QiyuesuoClient.Tools
{
    public static class HttpJsonConvert
    {
        /// <summary>The answer {code, message, result} with result read as T.</summary>
        public static SdkResponse<T> DeserializeResponse<T>(string json)
        {
            return JsonConvert.DeserializeObject<SdkResponse<T>>(json);
        }
    }
}
