using System.IO;
using System.Net;
using System.Text;

namespace WyglClass.StoreHouseNew
{
    /// <summary>Posts JSON to the purchase platform and gives back its answer.</summary>
    public static class JsonPost
    {
        /// <summary>As the interface library posts JSON (Obtelix.Interface.JsonRequestInterface).</summary>
        public static string PostHttp(string url, string json)
        {
            return Obtelix.Interface.JsonRequestInterface.PostHttp(url, json);
        }

        /// <summary>Posts the JSON (UTF-8) and reads the answer, waiting timeout milliseconds at most.</summary>
        public static string PostHttp(string url, string json, int timeout)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = "POST";
            request.ContentType = "application/json";
            request.Timeout = timeout;
            byte[] data = Encoding.UTF8.GetBytes(json);
            request.ContentLength = data.Length;
            using (Stream stream = request.GetRequestStream())
            {
                stream.Write(data, 0, data.Length);
            }
            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
            using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
