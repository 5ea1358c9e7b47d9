// Stands in for WxPayAPI.HttpService of the WeChat Pay SDK. The pay API is a billing service that cannot be
// reached here: Post hands the request to PayServer, which answers that nothing is paid unless a test sets
// it to something else. Get really fetches the URL.
using System;
using System.IO;
using System.Net;
using System.Text;

namespace WxPayAPI
{
    public class HttpService
    {
        /// <summary>
        /// Takes the URL and the XML posted and gives the XML reply.
        /// </summary>
        public static Func<string, string, string> PayServer = UnpaidServer;

        public static string Post(string xml, string url, bool isUseCert, int timeout)
        {
            return PayServer(url, xml);
        }

        /// <summary>
        /// The merchant's client certificate (certPath, password mch id) must exist, as the real call needs it.
        /// </summary>
        public static string Post(string xml, string url, string certPath, string mchid, bool isUseCert, int timeout)
        {
            if (isUseCert && !File.Exists(certPath))
            {
                throw new WxPayException("证书不存在:" + certPath);
            }
            return PayServer(url, xml);
        }

        public static string Get(string url)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = "GET";
            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
            using (StreamReader sr = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                return sr.ReadToEnd().Trim();
            }
        }

        private static string UnpaidServer(string url, string xml)
        {
            return "<xml><return_code><![CDATA[FAIL]]></return_code><return_msg><![CDATA[unpaid]]></return_msg></xml>";
        }
    }
}
