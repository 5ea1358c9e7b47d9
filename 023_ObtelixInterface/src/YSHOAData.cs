/*
 * Fetches news and bulletin lists for the current user from a SOAP service and returns them as
 * Data lists or as JSON. Each query fills a fixed envelope with the user's CertificateName and
 * paging values, then posts it through PostSoap with a matching SOAPAction. The reply's root text
 * is read as JSON shaped like RootData. PostSoap logs the request and reply and returns an empty
 * string on any failure, which makes the later XML parse throw in the caller.
 */
using COSystemLib.Ado;
using COSystemLib.Log;
using Obtelix.DataAccess.BPM;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.IO;
using System.Net;
using System.Text;
using System.Xml;
using Newtonsoft.Json;

namespace Obtelix.Interface
{
    /// <summary>
    /// 协同办公对接通知
    /// </summary>
    public class YSHOAData
    {
        /// <summary>
        /// 对接地址
        /// </summary>
        string interfaceUrl = new SystemParamValue().getParamValue("90100902", "1");

        /// <summary>
        /// 获取新闻列表的JSON
        /// </summary>
        /// <returns></returns>
        public string GetNewsJsonStr()
        {
            // Uses the default paging, starting at item 1 with 10 items, and serializes the list
            // back to JSON.
            List<Data> rootData = QueryNews();
            return JsonConvert.SerializeObject(rootData);
        }

        /// <summary>
        /// 获取新闻信息列表
        /// </summary>
        /// <param name="firstNum">开始条数</param>
        /// <param name="pageSize">获取条数</param>
        /// <returns></returns>
        public List<Data> QueryNews(int firstNum = 1, int pageSize = 10)
        {
            List<Data> dataList = new List<Data>();

            string requestMsg = @"
                        <soapenv:Envelope xmlns:soapenv=""http://schemas.xmlsoap.org/soap/envelope/"" xmlns:web=""http://webservices.collaboration.v3x.seeyon.com"">
                           <soapenv:Header/>
                           <soapenv:Body>
                              <web:queryNewsYSH>
                                 <!--Optional:-->
                                 <web:code>{0}</web:code>
                                 <!--Optional:-->
                                 <web:firstNum>{1}</web:firstNum>
                                 <!--Optional:-->
                                 <web:pageSize>{2}</web:pageSize>
                                 <!--Optional:-->
                                 <web:paramName></web:paramName>
                                 <!--Optional:-->
                                 <web:paramValue></web:paramValue>
                                 <!--Optional:-->
                                 <web:type>1</web:type>
                              </web:queryNewsYSH>
                           </soapenv:Body>
                        </soapenv:Envelope>";

            // {0}, {1} and {2} take CertificateName, firstNum and pageSize, e.g. 1 and 10 fill the
            // paging elements; the values are inserted as plain text.
            requestMsg = string.Format(requestMsg, SystemUsers.CertificateName, firstNum, pageSize);

            // The SOAPAction header names the same operation as the queryNewsYSH body element.
            String responseMsg = PostSoap(interfaceUrl, requestMsg, "urn:queryNewsYSH");

            XmlDocument xmldoc = new XmlDocument();
            xmldoc.XmlResolver = null;
            //将xml字符串转换为xml对象
            xmldoc.LoadXml(responseMsg);

            //获取根节点
            XmlElement root = xmldoc.DocumentElement;
            // InnerText of the root joins all text nodes in the reply, so the reply must carry
            // only the JSON payload as text for this to deserialize.
            RootData rootData = JsonConvert.DeserializeObject<RootData>(root.InnerText);

            // A JSON reply without a list member leaves this null, and null is what the caller
            // gets.
            dataList = rootData.list;
            return dataList;
        }

        /// <summary>
        /// 获取公告列表的JSON
        /// </summary>
        /// <returns></returns>
        public string GetBulletinsJsonStr()
        {
            // Same default paging as the news list, serialized back to JSON.
            List<Data> rootData = QueryBulletins();
            return JsonConvert.SerializeObject(rootData);
        }

        /// <summary>
        /// 获取公告信息列表
        /// </summary>
        /// <param name="firstNum">开始条数</param>
        /// <param name="pageSize">获取条数</param>
        /// <returns></returns>
        public List<Data> QueryBulletins(int firstNum = 1, int pageSize = 10)
        {
            List<Data> dataList = new List<Data>();

            string requestMsg = @"
                        <soapenv:Envelope xmlns:soapenv=""http://schemas.xmlsoap.org/soap/envelope/"" xmlns:web=""http://webservices.collaboration.v3x.seeyon.com"">
                           <soapenv:Header/>
                           <soapenv:Body>
                              <web:queryBulletinsYSH>
                                 <!--Optional:-->
                                 <web:code>{0}</web:code>
                                 <!--Optional:-->
                                 <web:firstNum>{1}</web:firstNum>
                                 <!--Optional:-->
                                 <web:pageSize>{2}</web:pageSize>
                                 <!--Optional:-->
                                 <web:paramName></web:paramName>
                                 <!--Optional:-->
                                 <web:paramValue></web:paramValue>
                                 <!--Optional:-->
                                 <web:type>1</web:type>
                              </web:queryBulletinsYSH>
                           </soapenv:Body>
                        </soapenv:Envelope>";

            requestMsg = string.Format(requestMsg, SystemUsers.CertificateName, firstNum, pageSize);

            // Follows the same flow as QueryNews; only the operation name differs.
            String responseMsg = PostSoap(interfaceUrl, requestMsg, "urn:queryBulletinsYSH");

            XmlDocument xmldoc = new XmlDocument();
            xmldoc.XmlResolver = null;
            //将xml字符串转换为xml对象
            xmldoc.LoadXml(responseMsg);

            //获取根节点
            XmlElement root = xmldoc.DocumentElement;
            // total is read along with list, but only list is returned.
            RootData rootData = JsonConvert.DeserializeObject<RootData>(root.InnerText);

            dataList = rootData.list;
            return dataList;
        }

        /// <summary>
        /// Soap请求
        /// </summary>
        /// <param name="url">请求地址</param>
        /// <param name="requestMsg">请求报文</param>
        /// <param name="soapAction">UR标识</param>
        /// <returns>接口返回数据</returns>
        public string PostSoap(string url, string requestMsg, string soapAction)
        {
            // Stays empty on any failure or non-OK status, and that empty string is what callers
            // receive.
            string responseMsg = string.Empty;

            try
            {
                dbLog.LogMessage("请求地址:" + url + ",请求报文：" + requestMsg);

                var req = (HttpWebRequest)System.Net.WebRequest.Create(url);
                req.Method = "POST";
                req.ContentType = "text/xml;charset=UTF-8";//请求到服务端
                req.Headers["SOAPAction"] = soapAction;
                byte[] bytes = System.Text.Encoding.UTF8.GetBytes(requestMsg);
                // ContentLength is the UTF-8 byte count, not the character count; one Chinese
                // character counts as 3 bytes.
                req.ContentLength = bytes.Length;
                // The bytes written must match ContentLength before GetResponse sends the request.
                using (System.IO.Stream reqStream = req.GetRequestStream()) { reqStream.Write(bytes, 0, bytes.Length); }

                // GetResponse throws WebException for 4xx and 5xx, so the non-OK branch only sees
                // other non-200 codes.
                var res = (HttpWebResponse)req.GetResponse();
                if (res.StatusCode != HttpStatusCode.OK)
                {
                    string ErrMsg = string.Format("请求失败，返回状态为: {0}", res.StatusCode);
                    dbLog.LogMessage(ErrMsg);
                    res.Close();
                }
                else
                {
                    using (Stream sm = res.GetResponseStream())//获得响应流
                    {
                        using (StreamReader reader = new StreamReader(sm, Encoding.UTF8))
                        {
                            // The reply is decoded as UTF-8 regardless of the charset the response
                            // declares.
                            responseMsg = reader.ReadToEnd();
                            reader.Close();
                        }
                        sm.Close();
                    }

                    res.Close();
                    dbLog.LogMessage("返回报文:" + responseMsg);
                }

            }
            catch (Exception ex)
            {
                // Exceptions, including WebException for error statuses, are logged with the
                // request text and not rethrown.
                dbLog.LogException("接口异常,请求报文:" + requestMsg, ex);

            }
            return responseMsg;
        }

        /// <summary>
        /// Initialized when the instance is created, so it is ready before any method runs even
        /// though it is declared last.
        /// </summary>
        private ILogger dbLog = new DBLogger();

    }
}
