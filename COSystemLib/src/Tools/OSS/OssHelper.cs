using System.Configuration;
using System.IO;
using Aliyun.OSS;

namespace COSystemLib.Tools.OSS
{
    /// <summary>The account of the Aliyun OSS store (appSettings OSSEndpoint, OSSBucketName, OSSAccessKeyId, OSSAccessKeySecret).</summary>
    public class OssConfig
    {
        public string Endpoint { get; set; }
        public string BucketName { get; set; }
        public string AccessKeyId { get; set; }
        public string AccessKeySecret { get; set; }
    }

    /// <summary>Keeps uploaded files in the Aliyun OSS store.</summary>
    public static class OssHelper
    {
        public static OssConfig OssConfig
        {
            get
            {
                return new OssConfig
                {
                    Endpoint = ConfigurationManager.AppSettings["OSSEndpoint"],
                    BucketName = ConfigurationManager.AppSettings["OSSBucketName"],
                    AccessKeyId = ConfigurationManager.AppSettings["OSSAccessKeyId"],
                    AccessKeySecret = ConfigurationManager.AppSettings["OSSAccessKeySecret"]
                };
            }
        }

        /// <summary>Stores the stream in the configured bucket under the key (a path such as "MonoPhoto/201901/a.jpg").</summary>
        public static void UploadPart(string key, Stream stream)
        {
            OssConfig config = OssConfig;
            new OssClient(config.Endpoint, config.AccessKeyId, config.AccessKeySecret).PutObject(config.BucketName, key, stream);
        }
    }
}
