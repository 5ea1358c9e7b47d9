using System.IO;
using System.Net;
using System.Text;
using System.Collections;

namespace COSystemLib.Base
{
    /// <summary>Posts a body to a URL and gives back the answer's text.</summary>
    public class DoHttpPost
    {
        public static string DoPost(string body, string url, string contentType)
        {
            return Post(url, body, contentType, Encoding.UTF8);
        }

        public static string DoPostJson(string body, string url)
        {
            return Post(url, body, "application/json", Encoding.UTF8);
        }

        internal static string Post(string url, string body, string contentType, Encoding encoding)
        {
            return COSystemLib.Service.DoPostHttps.Send(body, url, null, "POST", "", contentType, "", encoding);
        }

        /// <summary>Posts JSON to a path of the group platform, whose address is the setting LSUrl.</summary>
        public static string DoPostJsonForLS(string body, string path)
        {
            return DoPostJson(body, (System.Configuration.ConfigurationManager.AppSettings["LSUrl"] ?? "http://127.0.0.1").TrimEnd('/') + path);
        }

        /// <summary>Posts JSON to a path of the real-estate platform, whose address is the setting GXUrl.</summary>
        public static string DoPostJsonForGX(string body, string path)
        {
            return DoPostJson(body, (System.Configuration.ConfigurationManager.AppSettings["GXUrl"] ?? "http://127.0.0.1").TrimEnd('/') + path);
        }

        /// <summary>
        /// Posts JSON to the Everbright (光大) payment and score services, which want the charset in the content type.
        /// </summary>
        public static string DoPostJsonGD(string body, string url)
        {
            return Post(url, body, "application/json;charset=UTF-8", Encoding.UTF8);
        }
    

        /// <summary>Posts a JSON body with the given request headers.</summary>
        public static string DoPost(string body, string url, Hashtable headers)
        {
            return DoPost(body, url, headers, "application/json");
        }

        /// <summary>Posts a body of the given content type with the given request headers.</summary>
        public static string DoPost(string body, string url, Hashtable headers, string contentType)
        {
            WebHeaderCollection headerCollection = new WebHeaderCollection();
            if (headers != null)
            {
                foreach (DictionaryEntry header in headers)
                {
                    headerCollection[header.Key.ToString()] = header.Value == null ? string.Empty : header.Value.ToString();
                }
            }
            return COSystemLib.Service.DoPostHttps.Send(body, url, headerCollection, "POST", "", contentType, "", Encoding.UTF8);
        }

        /// <summary>Posts the fields url-encoded (UTF-8) as a form.</summary>
        public static string DoPostUtf8(System.Collections.Generic.IDictionary<string, string> fields, string url)
        {
            StringBuilder body = new StringBuilder();
            if (fields != null)
            {
                foreach (System.Collections.Generic.KeyValuePair<string, string> field in fields)
                {
                    if (body.Length > 0)
                    {
                        body.Append('&');
                    }
                    body.Append(System.Uri.EscapeDataString(field.Key)).Append('=').Append(System.Uri.EscapeDataString(field.Value ?? string.Empty));
                }
            }
            return Post(url, body.ToString(), "application/x-www-form-urlencoded; charset=utf-8", Encoding.UTF8);
        }

        /// <summary>
        /// Posts a body of the given content type (UTF-8) and gives back the answer's text, or the
        /// exception's message where the post fails.
        /// </summary>
        public string PostHttp(string url, string param, string contentType)
        {
            try
            {
                return Post(url, param, contentType, Encoding.UTF8);
            }
            catch (System.Exception ex)
            {
                return ex.Message;
            }
        }

        /// <summary>Posts a body that is already url-encoded form data ("name=value&amp;...").</summary>
        public static string DoPostUrlencoded(string body, string url)
        {
            return Post(url, body, "application/x-www-form-urlencoded; charset=utf-8", Encoding.UTF8);
        }

        /// <summary>Posts the fields url-encoded as a form (as DoPostUtf8).</summary>
        public static string DoPost(System.Collections.Generic.IDictionary<string, string> fields, string url)
        {
            return DoPostUtf8(fields, url);
        }

        /// <summary>Posts JSON to the Keytop (科拓) parking platform, which wants the charset in the content type.</summary>
        public static string DoPostJsonKT(string body, string url)
        {
            return Post(url, body, "application/json;charset=UTF-8", Encoding.UTF8);
        }

        /// <summary>Posts JSON with the platform's token in the Authorization header.</summary>
        public static string DoPostJsonDD(string body, string token, string url)
        {
            Hashtable headers = new Hashtable();
            headers.Add("Authorization", token);
            return DoPost(body, url, headers, "application/json;charset=UTF-8");
        }
    }
}
