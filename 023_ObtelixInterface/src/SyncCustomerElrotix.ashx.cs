/*
 * Pulls customer records from a remote SOAP service and stores each one through a stored
 * procedure. AutoSyncCustomerData first uses three parameter values (nowHour, lastSyncDate,
 * stepParamValue) to decide whether a run is due, and records the new run time. It then calls
 * SyncCustomerData once for every row combination of three parameter tables, all sharing one
 * window from the stored start date to today. SyncCustomerData posts a JSON query wrapped in a
 * SOAP envelope, checks the reply's return code and stores the JSON records it returns. The stored
 * start date moves to today only if every call returned true.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Web;
using System.Net;
using System.Xml;
using System.Data;
using System.IO;
using Newtonsoft.Json;
using COSystemLib.Base;
using COSystemLib.Log;
using COSystemLib.Ado;
using COSystemLib;

namespace Obtelix.Interface
{

    /// <summary>
    /// 恒大旅游客户接口类
    /// </summary>
    public class SyncCustomerElrotix
    {
        /// <summary>
        /// 自动同步数据
        /// </summary>
        public void AutoSyncCustomerData()
        {
            #region 是否自动同步校验

            //获取当前点数
            int nowHour = PublicFuction.CNullToInt(systemParamValue.getParamValue("3035151070", "40"));
            //上次自动同步时间
            string lastSyncDate = systemParamValue.getParamValue("3035151070", "77");
            //执行时间
            string stepParamValue = systemParamValue.getParamValue("3035151070", "41");

            // Picks the branch below. It ends false only when nowHour is positive, a last run time
            // is stored, that time plus nowHour hours has passed and no entry list is set. Every
            // other case leaves it true, including nowHour of zero and no stored time.
            bool isHourStep = false;

            //按时间间隔
            if (nowHour > 0 && !string.IsNullOrEmpty(lastSyncDate) && DateTime.Parse(lastSyncDate).AddHours(nowHour) < DateTime.Now)
            {
                isHourStep = !string.IsNullOrEmpty(stepParamValue);
            }
            else
            {
                isHourStep = true;
            }

            #region 按指定小时
            // Interval mode. Example: nowHour 6 and a stored time 7 hours ago trigger a run now.
            // The stored time then moves forward by exactly 6 hours, so it stays 1 hour behind the
            // clock and the next run is due 5 hours later, not 6.
            if (isHourStep == false)
            {
                //记录上次同步时间
                StringBuilder strSqlDescUpd = new StringBuilder();
                // The stored text is the default ToString form of the DateTime, which the interval
                // check parses again on the next call.
                strSqlDescUpd.AppendFormat(@" Update System_ParamValue Set ParamValue = '{0}' WHERE ParamTypeID = '{1}' AND ParamValueID = '{2}'; ", DateTime.Parse(lastSyncDate).AddHours(PublicFuction.CNullToInt(nowHour)), "3035151070", "77");
                // In all three running branches the run time is written before any data is
                // fetched, so it is recorded even when every sync call later fails.
                DataSource.Execute(strSqlDescUpd.ToString(), null);
            }
            else if (!string.IsNullOrEmpty(stepParamValue) && nowHour > 0)
            {
                //是否是固定的时间段
                bool isHour = false;
                // Fixed-slot mode. Each comma-separated entry is compared as text with today's day
                // of the month, and nowHour with the current hour. For example, entries "1,15"
                // with nowHour 8 match only on the 1st or 15th during the 8 o'clock hour. Entries
                // are not trimmed, so "1, 15" never matches the 15th.
                foreach (string hourVar in stepParamValue.Split(','))
                {
                    if (hourVar == DateTime.Now.Day.ToString() && nowHour == DateTime.Now.Hour)
                    {
                        isHour = true;
                    }
                }

                // With no matching entry the method ends without touching the stored time and
                // without logging.
                if (isHour == false)
                {
                    return;
                }

                //记录上次同步时间
                StringBuilder strSqlDescUpd2 = new StringBuilder();
                // The stored time plays no part in this branch, because the entry list decides.
                // Every call made during a matching hour therefore runs.
                strSqlDescUpd2.AppendFormat(@" Update System_ParamValue Set ParamValue = '{0}' WHERE ParamTypeID = '{1}' AND ParamValueID = '{2}'; ", DateTime.Now, "3035151070", "77");
                DataSource.Execute(strSqlDescUpd2.ToString(), null);
            }
            else if (string.IsNullOrEmpty(lastSyncDate))
            {
                //记录上次同步时间
                StringBuilder strSqlDescUpd3 = new StringBuilder();
                // Reached when no last run time is stored and the fixed-slot branch does not
                // apply: the method records now and syncs immediately.
                strSqlDescUpd3.AppendFormat(@" Update System_ParamValue Set ParamValue = '{0}' WHERE ParamTypeID = '{1}' AND ParamValueID = '{2}'; ", DateTime.Now, "3035151070", "77");
                DataSource.Execute(strSqlDescUpd3.ToString(), null);
            }
            else
            {
                // Reached when a run time is stored and either nowHour is zero or below, or the
                // interval has not passed and there is no entry list. A stored time with nowHour
                // of zero therefore never reaches the sync.
                return;
            }
            #endregion
            #endregion

            #region 记录执行时间
            dbLog.LogMessage(string.Format("{0},恒大旅游客户自动同步开始", DateTime.Now));
            dbOperationLog.add(string.Format("{0},恒大旅游客户自动同步开始", DateTime.Now));
            #endregion

            //配置同步开始时间
            string dateConfig = new SystemParamValue().GetParamValue(3035151070, 36);
            //取出今天同步时间
            string dateto = DateTime.Now.ToString("yyyy-MM-dd");

            //取出公司配置
            DataTable parkTable = new SystemParamValue().GetParamValueName("1016");
            //取出系统标识配置
            DataTable pricingTable = new SystemParamValue().GetParamValueName("1006");
            //取出客户组配置
            DataTable housingTable = new SystemParamValue().GetParamValueName("1001");

            // Cleared by any false return. If any parameter table is empty no call is made, so
            // this stays true and the start date still moves to today.
            bool allOk = true;
            // Each row of the first table is paired with each row of the second and third, and
            // their ParamValue columns become vkorg, zxtbs and ktokd. For example, 2 × 3 × 2 rows
            // give 12 remote calls, all with the same datefrom (the stored start date) and dateto
            // (today as yyyy-MM-dd).
            foreach (DataRow row in parkTable.Rows)
            {
                foreach (DataRow ytdRow2 in pricingTable.Rows)
                {
                    foreach (DataRow ytdRow3 in housingTable.Rows)
                    {
                        // A failed combination does not stop the others, but it blocks the date
                        // update below.
                        if (!SyncCustomerData(row["ParamValue"].ToString(), dateConfig, dateto, ytdRow2["ParamValue"].ToString(), ytdRow3["ParamValue"].ToString()))
                        {
                            allOk = false;
                        }
                    }
                }
            }

            //保存同步配置时间
            StringBuilder strSqlDescUpd4 = new StringBuilder();
            // The next run starts from today only when every combination succeeded; otherwise
            // the old start date is kept so the window is fetched again.
            strSqlDescUpd4.AppendFormat(@" Update System_ParamValue Set ParamValue = '{0}' WHERE ParamTypeID = '{1}' AND ParamValueID = '{2}' ", dateto, "3035151070", "36");
            if (allOk)
            {
                // The date is stored as yyyy-MM-dd, the same text the next run sends as DATEFROM.
                DataSource.Execute(strSqlDescUpd4.ToString(), null);
            }


            #region 记录执行时间
            dbLog.LogMessage(string.Format("{0},恒大旅游客户自动同步结束", DateTime.Now));
            dbOperationLog.add(string.Format("{0},恒大旅游客户自动同步结束", DateTime.Now));
            #endregion
        }

        /// <summary>
        /// 同步数据
        /// </summary>
        /// <param name="datefrom">更改时间起始日期（首次上传传入2000-01-01）</param>
        /// <param name="dateto">更改时间结束日期</param>
        /// <returns></returns>
        public bool SyncCustomerData(string vkorg, string datefrom, string dateto, string zxtbs, string ktokd)
        {
            // Every failure inside is caught below and turned into false, so the caller's loop
            // goes on. This covers a bad URL, network or HTTP errors, unparseable XML, missing
            // reply elements, bad JSON and database errors.
            try
            {
                SystemParamValue systemParam = new SystemParamValue();
                // The endpoint is read from the parameter store on every call; an empty or
                // malformed value makes WebRequest.Create throw.
                string url = systemParam.getParamValue("3035151070", "42");
                //创建请求
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                //获取系统参数中设置的URL
                request.Method = "POST"; // 定义提交方式  
                // This is the SOAP 1.2 media type, matching the envelope namespace used in the
                // body.
                request.ContentType = "application/soap+xml; charset=utf-8";
                XmlDocument xmldoc = new XmlDocument();

                //定义请求的对象，循环每个账套同步
                var requestModel = JsonConvert.SerializeObject(new { VKORG = vkorg, DATEFROM = datefrom, DATETO = dateto, ZXTBS = zxtbs, KTOKD = ktokd });

                string RequestID = systemParam.getParamValue("3035151070", "33");
                string TargetID = systemParam.getParamValue("3035151070", "34");
                string ServiceID = systemParam.getParamValue("3035151070", "32");

                // The query travels as JSON text inside SBODY, not as XML child elements, and the
                // header IDs are inserted as they are. Json.NET's default output escapes neither <
                // nor &, so a value containing either makes LoadXml below throw and the call
                // returns false. TIMESTAMP carries only the date.
                string postdata = "<soap:Envelope xmlns:soap=\"http://www.w3.org/2003/05/soap-envelope\" xmlns:urn=\"urn:sap-com:document:sap:rfc:functions\">"
                         + "<soap:Header/>"
                         + "<soap:Body>"
                             + "<urn:ZLEFM_SD_CUSTOMER2><SBODY>" + requestModel + "</SBODY><SHEAD>"
                             + "<REQUESTID>" + RequestID + "</REQUESTID>"
                             + "<TARGETID>" + TargetID + "</TARGETID>"
                             + "<SERVICEID>" + ServiceID + "</SERVICEID>"
                             + "<TIMESTAMP>" + DateTime.Now.ToString("yyyy-MM-dd") + "</TIMESTAMP>"
                             + "<USERID></USERID>"
                             + "<PASSWORD></PASSWORD>"
                             + "<SEQNO></SEQNO>"
                             + "<TRANSNO></TRANSNO>"
                             + "</SHEAD></urn:ZLEFM_SD_CUSTOMER2>"
                         + "</soap:Body>"
                     + "</soap:Envelope>";


                // Parsing confirms the assembled text is well-formed before anything is sent. The
                // bytes posted are serialized again from this document.
                xmldoc.LoadXml(postdata);

                // The full envelope goes to the database log, but only the JSON query goes to the
                // operation log.
                dbLog.LogMessage(string.Format("{1},恒大旅游客户同步接口传递XML：{0}", postdata, DateTime.Now));

                dbOperationLog.add(string.Format("{1},恒大旅游客户同步接口传递JSON：{0}", requestModel, DateTime.Now));

                //如果需要POST数据
                byte[] data = Encoding.UTF8.GetBytes(xmldoc.OuterXml);

                // This is the UTF-8 byte count, which is larger than the character count for
                // non-ASCII text. It must be set before the request stream is opened.
                request.ContentLength = data.Length;

                Stream stream = request.GetRequestStream();

                stream.Write(data, 0, data.Length);

                stream.Close();

                XmlDocument xmldoc2 = new XmlDocument();
                xmldoc2.XmlResolver = null;

                // GetResponse throws for non-success HTTP statuses, which lands in the catch.
                StreamReader reader = new StreamReader(request.GetResponse().GetResponseStream(), Encoding.UTF8);
                string str = reader.ReadToEnd();

                dbLog.LogMessage(string.Format("{1},恒大旅游客户同步接口返回JSON：{0}", str, DateTime.Now));

                reader.Close();
                // The reply is trimmed because leading whitespace before an XML declaration makes
                // LoadXml fail.
                xmldoc2.LoadXml(str.Trim());
                // Only the first RETCODE and RETMESSAGE elements are read. If either is absent the
                // indexer yields null, and the InnerText access below throws into the catch.
                XmlNode node1 = xmldoc2.GetElementsByTagName("RETCODE")[0];
                XmlNode node2 = xmldoc2.GetElementsByTagName("RETMESSAGE")[0];
                // Code 000000 falls through to the data. A non-zero code whose message contains
                // the no-matching-data text counts as success with nothing to store. Any other
                // non-zero code is an error and returns false.
                if (node1.InnerText != "000000" && !node2.InnerText.Contains("没有满足条件的数据"))
                {
                    dbLog.LogMessage(string.Format("{1},恒大旅游客户同步接口出错，错误原因：{0}", node2.InnerText, DateTime.Now));

                    dbOperationLog.add(string.Format("{1},恒大旅游客户同步接口出错，错误原因：{0}", node2.InnerText, DateTime.Now));

                    return false;
                }

                // An empty result is logged only to the operation log and still reported as true,
                // so it does not block the caller's date update.
                if (node1.InnerText != "000000" && node2.InnerText.Contains("没有满足条件的数据"))
                {
                    dbOperationLog.add(string.Format("{1},恒大旅游客户同步接口返回JSON：{0}", node2.InnerText, DateTime.Now));

                    return true;
                }

                // RET_INFO holds a JSON array of records, read as markup text. A missing RET_INFO
                // element after code 000000 throws here and the call returns false.
                string inner = xmldoc2.GetElementsByTagName("RET_INFO")[0].InnerXml;

                dbOperationLog.add(string.Format("{1},恒大旅游客户同步接口返回JSON：{0}", inner, DateTime.Now));

                // Json.NET matches JSON keys to RET_INFO property names without regard to case and
                // ignores keys that have no matching property.
                List<RET_INFO> rlist = JsonConvert.DeserializeObject<List<RET_INFO>>(inner);

                #region 更新客户信息
                ParameterList param2 = new ParameterList();

                // There is one stored-procedure call per record, in reply order. Nothing here
                // undoes earlier calls, so an exception part-way leaves earlier records written
                // while the method returns false.
                for (int i = 0; i < rlist.Count; i++)
                {
                    // A fresh list for each record keeps parameters from carrying over from the
                    // previous one.
                    param2 = new ParameterList();
                    // Twelve values come from the record, each declared VarChar(1000); a key
                    // absent from the JSON leaves its property null.
                    param2.addParameter("@KUNNR", System.Data.SqlDbType.VarChar, 1000, rlist[i].KUNNR);
                    param2.addParameter("@KTOKD", System.Data.SqlDbType.VarChar, 1000, rlist[i].KTOKD);
                    param2.addParameter("@VKORG", System.Data.SqlDbType.VarChar, 1000, rlist[i].VKORG);
                    param2.addParameter("@NAME1", System.Data.SqlDbType.VarChar, 1000, rlist[i].NAME1);
                    param2.addParameter("@LAND1", System.Data.SqlDbType.VarChar, 1000, rlist[i].LAND1);
                    param2.addParameter("@STREET", System.Data.SqlDbType.VarChar, 1000, rlist[i].STREET);
                    param2.addParameter("@TELF1", System.Data.SqlDbType.VarChar, 1000, rlist[i].TELF1);
                    param2.addParameter("@STCD5", System.Data.SqlDbType.VarChar, 1000, rlist[i].STCD5);
                    param2.addParameter("@BANKL", System.Data.SqlDbType.VarChar, 1000, rlist[i].BANKL);
                    param2.addParameter("@BANKN", System.Data.SqlDbType.VarChar, 1000, rlist[i].BANKN);
                    param2.addParameter("@KOINH", System.Data.SqlDbType.VarChar, 1000, rlist[i].KOINH);
                    param2.addParameter("@CHDAT", System.Data.SqlDbType.VarChar, 1000, rlist[i].CHDAT);
                    // This comes from the method argument, the same value this call sent in its
                    // query, not from the record.
                    param2.addParameter("@ZXTBS", System.Data.SqlDbType.VarChar, 1000, zxtbs);

                    DataSource.RunProc("Charge_API_SyncCustomerInfoELROTIX", param2);
                }

                #endregion


                return true;
            }
            catch (Exception ex)
            {
                // Message and stack trace are logged together to both logs. The false return keeps
                // AutoSyncCustomerData from advancing the start date.
                dbLog.LogMessage(string.Format("{1},恒大旅游客户同步接口出错，错误原因：{0}", ex.Message + "," + ex.StackTrace, DateTime.Now));

                dbOperationLog.add(string.Format("{1},恒大旅游客户同步接口出错，错误原因：{0}", ex.Message + "," + ex.StackTrace, DateTime.Now));

                return false;
            }
        }

        /// <summary>
        /// These are static, so one database logger and one operation log are shared by every
        /// instance and by both methods.
        /// </summary>
        private static COSystemLib.Log.ILogger dbLog = new COSystemLib.Log.DBLogger();
        private static COSystemLib.Ado.SystemOperationLog dbOperationLog = new COSystemLib.Ado.SystemOperationLog();

        /// <summary>
        /// This per-instance reader is used only by AutoSyncCustomerData; SyncCustomerData creates
        /// its own SystemParamValue on each call.
        /// </summary>
        private COSystemLib.Ado.SystemParamValue systemParamValue = new COSystemLib.Ado.SystemParamValue();

        #region 试图层返回参数实体
        /// <summary>
        /// One customer record from the reply's JSON array. Each property is a plain wrapper over a
        /// private string with no checks, so dates such as CHDAT stay as the service's text.
        /// </summary>
        public class RET_INFO
        {
            private string _KUNNR;
            /// <summary>
            /// 客户代码
            /// </summary>	
            public string KUNNR
            {
                get { return _KUNNR; }
                set { _KUNNR = value; }
            }

            private string _KTOKD;
            /// <summary>
            /// 账户组
            /// </summary>	
            public string KTOKD
            {
                get { return _KTOKD; }
                set { _KTOKD = value; }
            }

            private string _VKORG;
            /// <summary>
            /// 公司代码
            /// </summary>	
            public string VKORG
            {
                get { return _VKORG; }
                set { _VKORG = value; }
            }

            private string _NAME1;
            /// <summary>
            /// 姓名
            /// </summary>	
            public string NAME1
            {
                get { return _NAME1; }
                set { _NAME1 = value; }
            }

            private string _NAME2;
            /// <summary>
            /// 姓名2
            /// </summary>	
            public string NAME2
            {
                get { return _NAME2; }
                set { _NAME2 = value; }
            }

            private string _SORTL;
            /// <summary>
            /// 搜索词1
            /// </summary>	
            public string SORTL
            {
                get { return _SORTL; }
                set { _SORTL = value; }
            }

            private string _LAND1;
            /// <summary>
            /// 国家/地区代码
            /// </summary>	
            public string LAND1
            {
                get { return _LAND1; }
                set { _LAND1 = value; }
            }

            private string _STREET;
            /// <summary>
            /// 街道
            /// </summary>	
            public string STREET
            {
                get { return _STREET; }
                set { _STREET = value; }
            }

            private string _NAME_ORG3;
            /// <summary>
            /// 纳税人识别号
            /// </summary>	
            public string NAME_ORG3
            {
                get { return _NAME_ORG3; }
                set { _NAME_ORG3 = value; }
            }

            private string _TELF1;
            /// <summary>
            /// 第一电话
            /// </summary>	
            public string TELF1
            {
                get { return _TELF1; }
                set { _TELF1 = value; }
            }

            private string _TELFX;
            /// <summary>
            /// 传真
            /// </summary>	
            public string TELFX
            {
                get { return _TELFX; }
                set { _TELFX = value; }
            }

            private string _ZBRAN1;
            /// <summary>
            /// 客户分类
            /// </summary>	
            public string ZBRAN1
            {
                get { return _ZBRAN1; }
                set { _ZBRAN1 = value; }
            }

            private string _ZBRAN2;
            /// <summary>
            /// 客户分类1
            /// </summary>	
            public string ZBRAN2
            {
                get { return _ZBRAN2; }
                set { _ZBRAN2 = value; }
            }

            private string _ZBRAN3;
            /// <summary>
            /// 客户分类2（上级代理商编码）
            /// </summary>	
            public string ZBRAN3
            {
                get { return _ZBRAN3; }
                set { _ZBRAN3 = value; }
            }

            private string _BUKRS;
            /// <summary>
            /// 公司代码
            /// </summary>	
            public string BUKRS
            {
                get { return _BUKRS; }
                set { _BUKRS = value; }
            }

            private string _WERKS;
            /// <summary>
            /// 工厂
            /// </summary>	
            public string WERKS
            {
                get { return _WERKS; }
                set { _WERKS = value; }
            }

            private string _ZBRAN4;
            /// <summary>
            /// 行业归属
            /// </summary>	
            public string ZBRAN4
            {
                get { return _ZBRAN4; }
                set { _ZBRAN4 = value; }
            }

            private string _ZXTBS;
            /// <summary>
            /// 系统标识
            /// </summary>	
            public string ZXTBS
            {
                get { return _ZXTBS; }
                set { _ZXTBS = value; }
            }

            private string _ZBRAN5;
            /// <summary>
            /// 账户列表归属
            /// </summary>	
            public string ZBRAN5
            {
                get { return _ZBRAN5; }
                set { _ZBRAN5 = value; }
            }

            private string _LOEVM;
            /// <summary>
            /// 删除标记(X)
            /// </summary>	
            public string LOEVM
            {
                get { return _LOEVM; }
                set { _LOEVM = value; }
            }

            private string _KUNN2;
            /// <summary>
            /// 传真
            /// </summary>	
            public string KUNN2
            {
                get { return _KUNN2; }
                set { _KUNN2 = value; }
            }

            private string _STCD5;
            /// <summary>
            /// 银行编号表
            /// </summary>	
            public string STCD5
            {
                get { return _STCD5; }
                set { _STCD5 = value; }
            }

            private string _ZTERM;
            /// <summary>
            /// 付款条件
            /// </summary>	
            public string ZTERM
            {
                get { return _ZTERM; }
                set { _ZTERM = value; }
            }

            private string _BANKS;
            /// <summary>
            /// 银行国家
            /// </summary>	
            public string BANKS
            {
                get { return _BANKS; }
                set { _BANKS = value; }
            }

            private string _BANKL;
            /// <summary>
            /// 银行代码
            /// </summary>	
            public string BANKL
            {
                get { return _BANKL; }
                set { _BANKL = value; }
            }

            private string _BANKN;
            /// <summary>
            /// 银行账号
            /// </summary>	
            public string BANKN
            {
                get { return _BANKN; }
                set { _BANKN = value; }
            }

            private string _BKREF;
            /// <summary>
            /// 银行详细信息
            /// </summary>	
            public string BKREF
            {
                get { return _BKREF; }
                set { _BKREF = value; }
            }

            private string _KOINH;
            /// <summary>
            /// 银行账户持有人
            /// </summary>	
            public string KOINH
            {
                get { return _KOINH; }
                set { _KOINH = value; }
            }

            private string _BPEXT;
            /// <summary>
            /// 合作伙伴银行详细3
            /// </summary>	
            public string BPEXT
            {
                get { return _BPEXT; }
                set { _BPEXT = value; }
            }

            private string _CRDAT;
            /// <summary>
            /// 创建日期
            /// </summary>	
            public string CRDAT
            {
                get { return _CRDAT; }
                set { _CRDAT = value; }
            }

            private string _CHDAT;
            /// <summary>
            /// 修改日期
            /// </summary>	
            public string CHDAT
            {
                get { return _CHDAT; }
                set { _CHDAT = value; }
            }

            private string _NAME6;
            /// <summary>
            /// 联系人
            /// </summary>	
            public string NAME6
            {
                get { return _NAME6; }
                set { _NAME6 = value; }
            }

            private string _ZBZ1;
            /// <summary>
            /// 驻场/驻公司
            /// </summary>	
            public string ZBZ1
            {
                get { return _ZBZ1; }
                set { _ZBZ1 = value; }
            }

            private string _ZBZ2;
            /// <summary>
            /// 驻门店/公寓
            /// </summary>	
            public string ZBZ2
            {
                get { return _ZBZ2; }
                set { _ZBZ2 = value; }
            }

            private string _ZBZ3;
            /// <summary>
            /// 生产小区
            /// </summary>	
            public string ZBZ3
            {
                get { return _ZBZ3; }
                set { _ZBZ3 = value; }
            }

            private string _ZBZ4;
            /// <summary>
            /// 生产楼栋
            /// </summary>	
            public string ZBZ4
            {
                get { return _ZBZ4; }
                set { _ZBZ4 = value; }
            }

            private string _ZBZ5;
            /// <summary>
            /// 客户状态
            /// </summary>	
            public string ZBZ5
            {
                get { return _ZBZ5; }
                set { _ZBZ5 = value; }
            }
        }
        #endregion
    }
}
