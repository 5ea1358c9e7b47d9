/*
 * Posts a string body to a URL and returns the reply text, with no exception escaping to the
 * caller. SoapWebService sends the body as UTF-8 labelled text/json with a 20-second timeout and
 * logs both request and response. On failure it returns the exception message, and on a non-200
 * status that does not throw it returns an empty string. The private helpers build a SOAP envelope
 * from a Hashtable of parameters, flatten parameters to key=value text, and load an XML reply into
 * an XmlDocument.
 */
using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using COSystemLib.Ado;
using COSystemLib.Log;

namespace Obtelix.Interface
{
    public class WebServiceSoap
    {
        /// <summary>
        /// Static logger shared by all calls of this class.
        /// </summary>
        private static ILogger dbLog = new DBLogger();

        /// <summary>
        /// 调用WebService
        /// </summary>
        /// <param name="URL"></param>
        /// <param name="XmlData"></param>
        /// <returns></returns>
        public static string SoapWebService(string URL, string XmlData)
        {
            string result = string.Empty;
            string senderrorresult = "";
            try
            {
                // 创建httpWebRequest对象   
                HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(URL);
                // 定义请求的方式为POST 
                httpWebRequest.Method = "POST";
                httpWebRequest.ContentType = "text/json; charset=utf-8";
                // The timeout is in milliseconds: 20000 gives 20 seconds for getting the request
                // stream and for the response.
                httpWebRequest.Timeout = 20000;
                // The body is copied before encoding so both catch blocks can log what was being
                // sent; if Create throws, it is still empty.
                senderrorresult = XmlData;
                byte[] btBodys = Encoding.UTF8.GetBytes(XmlData);
                httpWebRequest.ContentLength = btBodys.Length;

                using (Stream stream = httpWebRequest.GetRequestStream())
                {
                    stream.Write(btBodys, 0, btBodys.Length);
                }

                dbLog.LogMessage("请求,url:" + URL + ",XmlData：" + senderrorresult);
                HttpWebResponse response = (HttpWebResponse)httpWebRequest.GetResponse();
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    Stream respStream = response.GetResponseStream();
                    using (StreamReader reader = new StreamReader(respStream, Encoding.UTF8))
                    {
                        result = reader.ReadToEnd();
                        reader.Close();
                    }
                    respStream.Close();
                    response.Close();
                    dbLog.LogMessage("响应内容:" + result);
                }
                else
                {
                    // The result stays empty for a non-200 status that GetResponse does not throw
                    // for.
                    string ex = string.Format("请求失败，返回状态为: {0}", response.StatusCode);
                    dbLog.LogMessage(ex);
                }
                
               
            }
            catch (WebException ex)
            {
                // Failures are returned as the exception's Message text, so a caller receives a
                // string either way and must tell errors from bodies by their content.
                result = ex.Message;
                dbLog.LogException("请求过程发生异常,请求内容:" + senderrorresult, ex);
            }

            catch (Exception ex)
            {

                result = ex.Message;
                dbLog.LogException("请求过程发生异常,请求内容:" + senderrorresult, ex);
            }
            return result;
        }

        private static XmlDocument ReadXmlResponse(WebResponse response)
        {
            // Reads the whole body as UTF-8; a body that is not well-formed XML makes LoadXml
            // throw XmlException to the caller.
            StreamReader sr = new StreamReader(response.GetResponseStream(), Encoding.UTF8);
            string retXml = sr.ReadToEnd();
            sr.Close();
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(retXml);
            return doc;

        }

        private static byte[] EncodeParsToSoap(Hashtable Pars, string MethodName)
        {
            XmlDocument soapReqDoc = new XmlDocument();
            // Builds the envelope root, then adds the declaration, the Body and a method element
            // with a default namespace; each parameter becomes a child named by its key. Example:
            // {id: 5} with method "Get" gives <Get><id>5</id></Get> inside soap:Body.
            soapReqDoc.LoadXml("<soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\"></soap:Envelope>");
            AddDelaration(soapReqDoc);
            // 添加soap标签
            XmlElement soapBody = soapReqDoc.CreateElement("soap", "Body", "http://schemas.xmlsoap.org/soap/envelope/");
            // 添加MethodName标签
            XmlElement soapMethod = soapReqDoc.CreateElement(MethodName);
            soapMethod.SetAttribute("xmlns", "http://tempuri.org/");
            foreach (string k in Pars.Keys)
            {
                XmlElement soapPar = soapReqDoc.CreateElement(k);
                soapPar.InnerXml = ObjectToSoapXml(Pars[k]);
                soapMethod.AppendChild(soapPar);
            }
            soapBody.AppendChild(soapMethod);
            soapReqDoc.DocumentElement.AppendChild(soapBody);
            return System.Text.Encoding.UTF8.GetBytes(soapReqDoc.OuterXml);
        }
        private static string ParsToString(Hashtable Pars)
        {
            StringBuilder sb = new System.Text.StringBuilder();
            // Joins entries as key=value with '&' between them, in Hashtable order, e.g. a=1&b=2;
            // values are used as their ToString text.
            foreach (string k in Pars.Keys)
            {
                if (sb.Length > 0)
                {
                    sb.Append("&" + k + "=" + Pars[k].ToString());
                }
                else
                {
                    sb.Append(k + "=" + Pars[k].ToString());
                }
            }
            return sb.ToString();
        }
        private static string ObjectToSoapXml(object o)
        {
            // Serializes with XmlSerializer and keeps only the root's inner XML, dropping the
            // type's wrapper element; e.g. an int 5 becomes "5".
            XmlSerializer mySerializer = new XmlSerializer(o.GetType());
            MemoryStream ms = new MemoryStream();
            mySerializer.Serialize(ms, o);
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(Encoding.UTF8.GetString(ms.ToArray()));
            if (doc.DocumentElement != null)
                return doc.DocumentElement.InnerXml;
            else
                return o.ToString();
        }
        private static void AddDelaration(XmlDocument doc)
        {
            // The declaration is placed before the existing root, so this must run after the root
            // element has been loaded.
            XmlDeclaration decl = doc.CreateXmlDeclaration("1.0", "utf-8", null);
            doc.InsertBefore(decl, doc.DocumentElement);
        }
    }
}
