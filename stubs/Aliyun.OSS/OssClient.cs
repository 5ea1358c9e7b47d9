// Stand-in for Aliyun.OSS.OssClient (Aliyun OSS SDK): puts an object through the OSS REST API (signature V1).
using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;

namespace Aliyun.OSS
{
    public class OssClient
    {
        private readonly string endpoint;
        private readonly string accessKeyId;
        private readonly string accessKeySecret;

        public OssClient(string endpoint, string accessKeyId, string accessKeySecret)
        {
            this.endpoint = endpoint;
            this.accessKeyId = accessKeyId;
            this.accessKeySecret = accessKeySecret;
        }

        /// <summary>Stores the content under the key in the bucket (PUT /key on bucket.endpoint).</summary>
        public PutObjectResult PutObject(string bucketName, string key, Stream content)
        {
            string host = endpoint.Contains("://") ? new Uri(endpoint).Host : endpoint.TrimEnd('/');
            string scheme = endpoint.StartsWith("http://", StringComparison.OrdinalIgnoreCase) ? "http://" : "https://";
            DateTime now = DateTime.UtcNow;
            string date = now.ToString("r", CultureInfo.InvariantCulture);
            const string contentType = "application/octet-stream";
            string toSign = "PUT\n\n" + contentType + "\n" + date + "\n/" + bucketName + "/" + key;
            string signature;
            using (HMACSHA1 hmac = new HMACSHA1(Encoding.UTF8.GetBytes(accessKeySecret ?? string.Empty)))
            {
                signature = Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(toSign)));
            }
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(scheme + bucketName + "." + host + "/" + key);
            request.Method = "PUT";
            request.ContentType = contentType;
            request.Date = now;
            request.Headers["Authorization"] = "OSS " + accessKeyId + ":" + signature;
            using (Stream body = request.GetRequestStream())
            {
                content.CopyTo(body);
            }
            // A failing status comes out as the WebException that GetResponse throws, where the
            // Aliyun SDK throws its OssException.
            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
            {
                return new PutObjectResult { ETag = response.Headers["ETag"] };
            }
        }
    }

    public class PutObjectResult
    {
        public string ETag { get; set; }
    }
}
