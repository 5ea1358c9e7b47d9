/*
 * Pulls material-class records changed within a caller-given date window from a remote SOAP
 * service and writes them into the local database. SyncMaterialClassData wraps a JSON query
 * holding only the two dates in a SOAP envelope, adds header IDs from the parameter store, posts
 * it and reads RETCODE and RETMESSAGE from the reply. On success it deserializes the RET_INFO JSON
 * into records and stores each through a stored procedure. It then runs a cleanup procedure once.
 * Any exception is logged and reported as false.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Net;
using System.IO;
using System.Text;
using System.Xml;
using Newtonsoft.Json;
using COSystemLib.Ado;
using COSystemLib.Base;
using COSystemLib.Log;
using COSystemLib;

namespace Obtelix.Interface
{
    /// <summary>
    /// The class holds no instance state; the two static loggers below are shared across instances.
    /// </summary>
    public class SyncMaterialClassElrotix
    {
        /// <summary>
        /// 同步数据
        /// </summary>
        /// <param name="datefrom">更改时间起始日期（首次上传传入2000-01-01）</param>
        /// <param name="dateto">更改时间结束日期</param>
        /// <returns></returns>
        public bool SyncMaterialClassData(string datefrom, string dateto)
        {
            // Every failure below is caught and returned as false: bad URL, network or HTTP
            // errors, XML or JSON parsing, missing reply elements and database errors.
            try
            {
                SystemParamValue systemParam = new SystemParamValue();
                // The endpoint and header IDs come from their own parameter type, separate from
                // the customer sync's.
                string url = systemParam.getParamValue("30502015115", "1");
                //创建请求
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                //获取系统参数中设置的URL
                request.Method = "POST"; // 定义提交方式  
                request.ContentType = "application/soap+xml; charset=utf-8";
                XmlDocument xmldoc = new XmlDocument();

                //定义请求的对象，循环每个账套同步
                var requestModel = JsonConvert.SerializeObject(new { DATEFROM = datefrom, DATETO = dateto });

                string RequestID = systemParam.getParamValue("30502015115", "5");
                string TargetID = systemParam.getParamValue("30502015115", "6");
                string ServiceID = systemParam.getParamValue("30502015115", "7");

                // The envelope has the same shape as the customer sync, with a different body
                // element. The JSON carries only DATEFROM and DATETO, so one call covers all
                // classes changed in the window.
                string postdata = "<soap:Envelope xmlns:soap=\"http://www.w3.org/2003/05/soap-envelope\" xmlns:urn=\"urn:sap-com:document:sap:rfc:functions\">"
                         + "<soap:Header/>"
                         + "<soap:Body>"
                             + "<urn:ZLEFM_SD_GET_GOODSTYPE2><SBODY>" + requestModel + "</SBODY><SHEAD>"
                             + "<REQUESTID>" + RequestID + "</REQUESTID>"
                             + "<TARGETID>" + TargetID + "</TARGETID>"
                             + "<SERVICEID>" + ServiceID + "</SERVICEID>"
                             + "<TIMESTAMP>" + DateTime.Now.ToString("yyyy-MM-dd") + "</TIMESTAMP>"
                             + "<USERID></USERID>"
                             + "<PASSWORD></PASSWORD>"
                             + "<SEQNO></SEQNO>"
                             + "<TRANSNO></TRANSNO>"
                             + "</SHEAD></urn:ZLEFM_SD_GET_GOODSTYPE2>"
                         + "</soap:Body>"
                     + "</soap:Envelope>";


                xmldoc.LoadXml(postdata);

                dbLog.LogMessage(string.Format("{1},恒大旅游物料分类同步接口传递XML：{0}", postdata, DateTime.Now));

                dbOperationLog.add(string.Format("{1},恒大旅游物料分类同步接口传递JSON：{0}", requestModel, DateTime.Now));

                //如果需要POST数据
                byte[] data = Encoding.UTF8.GetBytes(xmldoc.OuterXml);

                // This is the UTF-8 byte count, set before the request stream is opened.
                request.ContentLength = data.Length;

                Stream stream = request.GetRequestStream();

                stream.Write(data, 0, data.Length);

                stream.Close();

                XmlDocument xmldoc2 = new XmlDocument();
                xmldoc2.XmlResolver = null;

                StreamReader reader = new StreamReader(request.GetResponse().GetResponseStream(), Encoding.UTF8);
                string str = reader.ReadToEnd();

                dbLog.LogMessage(string.Format("{1},恒大旅游物料分类同步接口返回JSON：{0}", str, DateTime.Now));

                reader.Close();
                // The reply is trimmed because leading whitespace before an XML declaration would
                // make parsing fail. A missing RETCODE or RETMESSAGE gives null and throws into
                // the catch.
                xmldoc2.LoadXml(str.Trim());
                XmlNode node1 = xmldoc2.GetElementsByTagName("RETCODE")[0];
                XmlNode node2 = xmldoc2.GetElementsByTagName("RETMESSAGE")[0];
                // Code 000000 continues to the data. A non-zero code whose message contains the
                // no-matching-data text returns true with nothing stored. Any other code returns
                // false.
                if (node1.InnerText != "000000" && !node2.InnerText.Contains("没有满足条件的数据"))
                {
                    dbLog.LogMessage(string.Format("{1},恒大旅游物料分类同步接口出错，错误原因：{0}", node2.InnerText, DateTime.Now));

                    dbOperationLog.add(string.Format("{1},恒大旅游物料分类同步接口出错，错误原因：{0}", node2.InnerText, DateTime.Now));

                    return false;
                }

                if (node1.InnerText != "000000" && node2.InnerText.Contains("没有满足条件的数据"))
                {
                    dbOperationLog.add(string.Format("{1},恒大旅游物料分类同步接口返回JSON：{0}", node2.InnerText, DateTime.Now));

                    // Returning here also skips the cleanup procedure.
                    return true;
                }

                string inner = xmldoc2.GetElementsByTagName("RET_INFO")[0].InnerXml;

                dbOperationLog.add(string.Format("{1},恒大旅游物料分类同步接口返回JSON：{0}", inner, DateTime.Now));

                // JSON keys map onto RET_INFO properties by name, ignoring case.
                List<RET_INFO> rlist = JsonConvert.DeserializeObject<List<RET_INFO>>(inner);

                #region 更新物料分类
                ParameterList param2 = new ParameterList();

                // Each record is stored by its own procedure call. An exception part-way leaves
                // earlier records written, skips the cleanup and returns false.
                for (int i = 0; i < rlist.Count; i++)
                {
                    param2 = new ParameterList();
                    // All six record fields are sent, each as VarChar(1000); the validity dates go
                    // as text, not as date values.
                    param2.addParameter("@CLASS", System.Data.SqlDbType.VarChar, 1000, rlist[i].CLASS);
                    param2.addParameter("@NAME", System.Data.SqlDbType.VarChar, 1000, rlist[i].NAME);
                    param2.addParameter("@ZPLJB", System.Data.SqlDbType.VarChar, 1000, rlist[i].ZPLJB);
                    param2.addParameter("@ZCLASS1", System.Data.SqlDbType.VarChar, 1000, rlist[i].ZCLASS1);
                    param2.addParameter("@ADATU", System.Data.SqlDbType.VarChar, 1000, rlist[i].ADATU);
                    param2.addParameter("@VDATU", System.Data.SqlDbType.VarChar, 1000, rlist[i].VDATU);

                    DataSource.RunProc("StoreHouse_API_SyncMaterialClassInfoELROTIX", param2);
                }
                //同步完后删除没有物料的物料分类
                DataSource.RunProc("SH_MaterialClass_DeleteNoWLZ", null);
                #endregion


                // This is reached only after the cleanup procedure has also run.
                return true;
            }
            catch (Exception ex)
            {
                // Message and stack trace go to both logs before false is returned.
                dbLog.LogMessage(string.Format("{1},恒大旅游物料分类同步接口出错，错误原因：{0}", ex.Message + "," + ex.StackTrace, DateTime.Now));

                dbOperationLog.add(string.Format("{1},恒大旅游物料分类同步接口出错，错误原因：{0}", ex.Message + "," + ex.StackTrace, DateTime.Now));

                return false;
            }
        }
        private static COSystemLib.Log.ILogger dbLog = new COSystemLib.Log.DBLogger();
        private static COSystemLib.Ado.SystemOperationLog dbOperationLog = new COSystemLib.Ado.SystemOperationLog();

        #region 试图层返回参数实体
        /// <summary>
        /// One material-class record from the reply's JSON array. The properties are plain string
        /// wrappers, so level and date fields stay as the service's text.
        /// </summary>
        public class RET_INFO
        {
            private string _CLASS;

            /// <summary>
            /// 物料分配类目编码
            /// </summary>	
            public string CLASS
            {
                set { _CLASS = value; }
                get { return _CLASS; }
            }


            private string _NAME;

            /// <summary>
            /// 物料分配类目名称
            /// </summary>	
            public string NAME
            {
                set { _NAME = value; }
                get { return _NAME; }
            }


            private string _ZPLJB;

            /// <summary>
            /// 物料层级 (1 大类 2 中类 3 小类)
            /// </summary>	
            public string ZPLJB
            {
                set { _ZPLJB = value; }
                get { return _ZPLJB; }
            }


            private string _ZCLASS1;

            /// <summary>
            /// 上级编码
            /// </summary>	
            public string ZCLASS1
            {
                set { _ZCLASS1 = value; }
                get { return _ZCLASS1; }
            }


            private string _ADATU;

            /// <summary>
            /// 有效期起始时间
            /// </summary>	
            public string ADATU
            {
                set { _ADATU = value; }
                get { return _ADATU; }
            }

            private string _VDATU;

            /// <summary>
            /// 有效期截至时间
            /// </summary>	
            public string VDATU
            {
                set { _VDATU = value; }
                get { return _VDATU; }
            }
        }
        #endregion
    }
}
