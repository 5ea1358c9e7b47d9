/*
 * Starts BPM approval workflows for third-party warranty contracts. AutoStartProcess first runs a
 * sync stored procedure, then reads the contract rows whose ProcessStatus is 0. For those rows it
 * saves a token key for user 1 through Login.MobileTokenKeySave and passes the generated NWExID in
 * the post URL. For each row it resolves user accounts with GetUserAccount and checks the required
 * responsible person for the row's SpType. It then builds an XML form with GetXmlHead and
 * GetXmlNode inside GetXMLString and posts it to the configured BPM address with DoHttpPost.
 * Failures are written to SystemOperationLog instead of being returned to the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Data;
using System.Web;
using COSystemLib;
using COSystemLib.Base;
using COSystemLib.Ado;
using Obtelix.DataAccess.Oracle;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Net;


namespace Obtelix.Interface
{
    #region  调用第三方工程保修合同自动发起流程

    public class ThirdContractAutoProcess
    {

        /// <summary>
        /// 同步第三方工程保修合同数据（先同步中间库，再由中间到bpm库）
        /// </summary>
        /// <returns></returns>
        private bool AutoSyncThirdContractData()
        {
            bool flag = false;

            ParameterList pListSync = new ParameterList();

            //取得SQL服务器中ROS的IP及名称（SQLService）
            string hostName = new SystemParamValue().getParamValue("90100580", "26").ToString();
            // Both names are read from the same system parameter group and are converted with
            // ToString before they are tested for empty.
            string dataBaseName = new SystemParamValue().getParamValue("90100580", "27").ToString();

            // Parameters are added only when both values are non-empty. Otherwise the missing
            // setting is logged and the procedure still runs with an empty parameter list.
            if (hostName != "" && dataBaseName != "")
            {
                pListSync.addParameter("@HostName", SqlDbType.VarChar, 50, hostName);
                pListSync.addParameter("@DataBaseName", SqlDbType.VarChar, 50, dataBaseName);
            }
            else
            {
                string errInfo = "ThirdContract第三方工程保修合同自动同步主机名称或数据库名称未设置！";
                new SystemOperationLog().add(errInfo);
            }
            DataTable dtSyncRes = new System.Data.DataTable();
            ReturnCode retSync = DataSource.RunProc("BPM_ThirdContract_Info_SyncData", pListSync, dtSyncRes);
            // Code 100 is treated as success here and in AutoStartProcess.
            if (retSync.Code == 100)
            {
                flag = true;
            }
            else
            {
                string errInfo = "BPM_ThirdContract_Info_SyncData存储过程同步失败！";
                new SystemOperationLog().add(errInfo);
            }
            return flag;
        }


        /// <summary>
        ///  自动对第三方工程保修合同中未提交至bpm的数据发起流程
        /// </summary>
        /// <returns></returns>
        public void AutoStartProcess()
        {
            // Any exception from the steps below is caught and logged with its full ToString text,
            // so nothing reaches the caller. This includes the exception raised when the query
            // fails.
            try
            {
                //1.先同步第三方工程保修合同数据
                AutoSyncThirdContractData();

                // The sync result is not checked, so the query runs even when the sync failed. It
                // selects the rows whose ProcessStatus is 0.
                ParameterList pListQuery = new ParameterList();
                pListQuery.addParameter("@ProcessStatus", SqlDbType.Int, 8, 0);
                System.Data.DataTable dtBill = new System.Data.DataTable();
                ReturnCode retQuery = DataSource.RunProc("BPM_ThirdContract_Info_Get", pListQuery, dtBill);
                // For a code other than 100, the exception thrown below carries the query's
                // Summary, or an empty message when Summary is null.
                if (retQuery.Code == 100)
                {
                    // With no rows, no token key is saved and no request is sent.
                    if (dtBill.Rows.Count > 0)
                    {
                        //生成对应的NWExID
                        string NWExID = GetExID(1, "mac");
                        // "1_mac" pairs with GetExID(1, "mac"). MobileTokenKeySave splits the key
                        // back into user ID 1, so the generated NWExID is stored before any post
                        // uses it.
                        string UserTokenKey = 1 + "_mac";
                        new Login().MobileTokenKeySave(UserTokenKey, NWExID);

                        //读取配置文件的URL
                        SystemParamValue cParam = new SystemParamValue();
                        // The path "BPMSite/..." is appended to this value directly, so the
                        // configured URL needs its trailing slash.
                        string BPMURL = cParam.getParamValue("30320001", "1").ToString();

                        foreach (DataRow row in dtBill.Rows)
                        {
                            // Runs one user query per contract row.
                            Dictionary<string, string> dic = GetUserAccount(row);
                            //判断相应人员是否在bpm系统中存在
                            if (row["SpType"].ToString().Equals("地产、物业会审类"))
                            {
                                // Rows of the "地产、物业会审类" type need the property-side person
                                // (WyFzr) to resolve to an active account, and other rows need
                                // GcbFzr. A missing person is logged and only that row is skipped.
                                // ParentPrincipaler is not checked at this point.
                                if (!dic.ContainsKey(row["WyFzr"].ToString()))
                                {
                                    string errInfo = "第三方工程保修合同物业负责人不存在或已禁用！";
                                    new SystemOperationLog().add(errInfo);
                                    continue;
                                }
                            }
                            else
                            {
                                if (!dic.ContainsKey(row["GcbFzr"].ToString()))
                                {
                                    string errInfo = "第三方工程保修合同工程部负责人不存在或已禁用！";
                                    new SystemOperationLog().add(errInfo);
                                    continue;
                                }
                            }
                            //拼接字符串
                            string jsonStr = GetXMLString(row, dic);
                            // NWExID is URL-encoded before it is put in the query string.
                            // DoHttpPost's result is not inspected here, because it logs its own
                            // failures.
                            DoHttpPost(jsonStr, BPMURL + "BPMSite/XMLService/PostForServer.aspx?NWExID=" + HttpUtility.UrlEncode(NWExID));
                        }
                    }
                }
                else
                {
                    throw new Exception(retQuery.Summary ?? "");
                }
            }
            catch (Exception ex)
            {
                string errInfo = "[示例地产第三方合同]" + ex.ToString();
                new SystemOperationLog().add(errInfo);
            }
        }

        /// <summary>
        /// 获取第三方工程保修合同中的人员账号
        /// </summary>
        /// <param name="dataRow"></param>
        /// <returns></returns>
        public Dictionary<string, string> GetUserAccount(DataRow dataRow)
        {
            // Builds a map from UserName to Account for the three names in the row
            // (ParentPrincipaler, WyFzr, GcbFzr). Only users with UserStatus below 2 are included.
            // Single quotes are doubled before the names go into the filter text.
            Dictionary<string, string> d = new Dictionary<string, string>();
            //拼接SQL语句
            System.Data.DataTable dt = new SystemUsers().QuerySmartAdv(string.Format("and UserName in ('{0}','{1}','{2}') and UserStatus < 2", dataRow["ParentPrincipaler"].ToString().Replace("'", "''"), dataRow["WyFzr"].ToString().Replace("'", "''"), dataRow["GcbFzr"].ToString().Replace("'", "''")));
            foreach (DataRow dr in dt.Rows)
            {
                // The first row seen for a name is kept. A later row with the same name replaces
                // it only when that row's Email equals the contract's email for one of the three
                // roles. For example, of two users with the same name, the one whose Email matches
                // WyFzrEmail wins.
                if (!d.ContainsKey(dr["UserName"].ToString())) {
                    d.Add(dr["UserName"].ToString(), dr["Account"].ToString());
                } else {
                    if ((dr["UserName"].ToString().Equals(dataRow["ParentPrincipaler"].ToString()) && dr["Email"].ToString().Equals(dataRow["ParentPrincipalerEmail"].ToString())) ||
                                (dr["UserName"].ToString().Equals(dataRow["WyFzr"].ToString()) && dr["Email"].ToString().Equals(dataRow["WyFzrEmail"].ToString())) ||
                                (dr["UserName"].ToString().Equals(dataRow["GcbFzr"].ToString()) && dr["Email"].ToString().Equals(dataRow["GcbFzrEmail"].ToString()))
                        ) {
                        d[dr["UserName"].ToString()] = dr["Account"].ToString();
                    }
                }
            }
            return d;
        }

        /// <summary>
        /// 生成表单的XML字符串
        /// </summary>
        /// <param name="dr"></param>
        /// <param name="dc"></param>
        /// <returns></returns>
        public string GetXMLString(DataRow dr, Dictionary<string, string> dc)
        {
            //拼接xml字符串
            StringBuilder sb = new StringBuilder();
            // The head opens <XForm> and contains the whole <Header>. The closing tags are
            // appended at the end of this method, so the head and the body only make a valid
            // document together.
            sb.Append(GetXmlHead("工程项目保修责任完结审批表"));
            sb.Append("<FormData><BPM_工程项目保修责任完结审批表>");
            sb.Append(GetXmlNode("Number", ""));
            // The current server time is formatted with the thread's default culture.
            sb.Append(GetXmlNode("CreateDate", System.DateTime.Now.ToString()));
            sb.Append(GetXmlNode("合同类别", dr["HtTypeName"].ToString()));
            sb.Append(GetXmlNode("项目名称", dr["ProjName"].ToString()));
            sb.Append(GetXmlNode("组团名称", dr["ztName"].ToString()));
            sb.Append(GetXmlNode("合同名称", dr["ContractName"].ToString()));
            sb.Append(GetXmlNode("合同编号", dr["ContractCode"].ToString()));
            sb.Append(GetXmlNode("合同金额", dr["TotalAmount"].ToString()));
            sb.Append(GetXmlNode("保修金额", dr["BxAmount"].ToString()));
            sb.Append(GetXmlNode("保修期起点日期", dr["SjEndDate"].ToString()));
            sb.Append(GetXmlNode("保修期截止日期", dr["BxJzDate"].ToString()));
            sb.Append(GetXmlNode("承建施工单位", dr["YfProviderName"].ToString()));
            sb.Append(GetXmlNode("是否海南", ""));
            sb.Append(GetXmlNode("工程所属区域公司", dr["BelongAreaName"].ToString()));
            sb.Append(GetXmlNode("施工单位联系人", dr["Corporation"].ToString()));
            // SpType maps to the type code: "地产、物业会审类" gives "1", "完全地产类" gives "2", and any other
            // value gives an empty string.
            sb.Append(GetXmlNode("类型", dr["SpType"].ToString().Equals("地产、物业会审类") ? "1" : dr["SpType"].ToString().Equals("完全地产类") ? "2" : ""));
            sb.Append(GetXmlNode("工程所属物业", ""));

            // Each person's name and email go into the numbered nodes; the many numbered nodes
            // after them are sent empty.
            sb.Append(GetXmlNode("一", dr["ParentPrincipaler"].ToString()));
            sb.Append(GetXmlNode("五", dr["ParentPrincipalerEmail"].ToString()));
            sb.Append(GetXmlNode("二", dr["GcbFzr"].ToString()));
            sb.Append(GetXmlNode("六", dr["GcbFzrEmail"].ToString()));
            sb.Append(GetXmlNode("十", ""));
            sb.Append(GetXmlNode("十三", ""));
            sb.Append(GetXmlNode("七一", ""));
            sb.Append(GetXmlNode("三", dr["WyFzr"].ToString()));
            sb.Append(GetXmlNode("七", dr["WyFzrEmail"].ToString()));
            sb.Append(GetXmlNode("十一", ""));
            sb.Append(GetXmlNode("十四", ""));
            sb.Append(GetXmlNode("七二", ""));
            sb.Append(GetXmlNode("四", ""));
            sb.Append(GetXmlNode("八", ""));
            sb.Append(GetXmlNode("十二", ""));
            sb.Append(GetXmlNode("十五", ""));
            sb.Append(GetXmlNode("七三", ""));


            sb.Append(GetXmlNode("七四", ""));
            sb.Append(GetXmlNode("七六", ""));
            sb.Append(GetXmlNode("七九", ""));
            sb.Append(GetXmlNode("八一", ""));
            sb.Append(GetXmlNode("八二", ""));
            sb.Append(GetXmlNode("十六", ""));

            sb.Append(GetXmlNode("二十", ""));
            sb.Append(GetXmlNode("二四", ""));
            sb.Append(GetXmlNode("二八", ""));
            sb.Append(GetXmlNode("三二", ""));
            sb.Append(GetXmlNode("三六", ""));
            sb.Append(GetXmlNode("十七", ""));

            sb.Append(GetXmlNode("二一", ""));
            sb.Append(GetXmlNode("二五", ""));
            sb.Append(GetXmlNode("二九", ""));
            sb.Append(GetXmlNode("三三", ""));
            sb.Append(GetXmlNode("十八", ""));

            sb.Append(GetXmlNode("二二", ""));
            sb.Append(GetXmlNode("二六", ""));
            sb.Append(GetXmlNode("三十", ""));
            sb.Append(GetXmlNode("三四", ""));
            sb.Append(GetXmlNode("十九", ""));

            sb.Append(GetXmlNode("二三", ""));
            sb.Append(GetXmlNode("二七", ""));
            sb.Append(GetXmlNode("三一", ""));
            sb.Append(GetXmlNode("三五", ""));
            sb.Append(GetXmlNode("八十", ""));

            sb.Append(GetXmlNode("三八", ""));
            sb.Append(GetXmlNode("八三", ""));
            sb.Append(GetXmlNode("八四", ""));
            sb.Append(GetXmlNode("三九", ""));

            sb.Append(GetXmlNode("四三", ""));
            sb.Append(GetXmlNode("四七", ""));
            sb.Append(GetXmlNode("五一", ""));
            sb.Append(GetXmlNode("五五", ""));

            sb.Append(GetXmlNode("五九", ""));
            sb.Append(GetXmlNode("四十", ""));
            sb.Append(GetXmlNode("四四", ""));
            sb.Append(GetXmlNode("四八", ""));

            sb.Append(GetXmlNode("五二", ""));
            sb.Append(GetXmlNode("五六", ""));
            sb.Append(GetXmlNode("四一", ""));
            sb.Append(GetXmlNode("四五", ""));
            sb.Append(GetXmlNode("四九", ""));

            sb.Append(GetXmlNode("五三", ""));
            sb.Append(GetXmlNode("五七", ""));
            sb.Append(GetXmlNode("四二", ""));
            sb.Append(GetXmlNode("四六", ""));

            sb.Append(GetXmlNode("五十", ""));
            sb.Append(GetXmlNode("五四", ""));
            sb.Append(GetXmlNode("五八", ""));

            // Account values come from the map built by GetUserAccount and are empty when the name
            // did not resolve. AutoStartProcess guarantees only one of WyFzr or GcbFzr, depending
            // on SpType.
            sb.Append(GetXmlNode("项目物业服务中心负责人_Account", dc.ContainsKey(dr["WyFzr"].ToString()) ? dc[dr["WyFzr"].ToString()] : ""));
            sb.Append(GetXmlNode("项目物业服务中心负责人_Preson", dr["WyFzr"].ToString()));
            sb.Append(GetXmlNode("区域物业品质管理部负责人_Account", ""));
            sb.Append(GetXmlNode("区域物业品质管理部负责人_Preson", ""));

            sb.Append(GetXmlNode("事业部工程部负责人_Account", dc.ContainsKey(dr["GcbFzr"].ToString()) ? dc[dr["GcbFzr"].ToString()] : ""));
            sb.Append(GetXmlNode("事业部工程部负责人_Preson", dr["GcbFzr"].ToString()));
            sb.Append(GetXmlNode("区域地产客户关系部负责人_Account", ""));
            sb.Append(GetXmlNode("区域地产客户关系部负责人_Preson", ""));

            sb.Append(GetXmlNode("事业部片区负责人_Account", dc.ContainsKey(dr["ParentPrincipaler"].ToString()) ? dc[dr["ParentPrincipaler"].ToString()] : ""));
            sb.Append(GetXmlNode("事业部片区负责人_Preson", dr["ParentPrincipaler"].ToString()));

            sb.Append(GetXmlNode("FileSubject", ""));
            sb.Append(GetXmlNode("FileFullName", ""));
            sb.Append(GetXmlNode("Fileid", ""));
            sb.Append(GetXmlNode("IMWake", "1"));
            sb.Append(GetXmlNode("EMailWake", "0"));
            sb.Append(GetXmlNode("SMSWake", "0"));
            // Closes the form element, FormData and the XForm root that GetXmlHead opened.
            sb.Append("</BPM_工程项目保修责任完结审批表></FormData></XForm>");

            return sb.ToString();
        }

        /// <summary>
        /// 发送http请求
        /// </summary>
        /// <param name="json"></param>
        /// <param name="url"></param>
        /// <returns></returns>
        public string DoHttpPost(string json, string url)
        {
            // Returns the response body on HTTP 200 and a "POST failed" message for any other
            // status that GetResponse returns without throwing. It returns "-10001" after a
            // WebException, which HttpWebRequest raises for error statuses and connection
            // failures, and "-10002" after any other exception. Both exception cases are logged.
            string re = "";
            byte[] bs = Encoding.UTF8.GetBytes(json);
            try
            {
                HttpWebRequest httpReq = (HttpWebRequest)WebRequest.Create(url);
                httpReq.Method = "POST";
                // ContentLength is the UTF-8 byte count, not the character count. Each Chinese
                // character in the form takes three bytes.
                httpReq.ContentLength = bs.Length;
                httpReq.ContentType = "text/xml";
                // The body is written and the request stream closed before GetResponse sends the
                // request.
                using (Stream reqStream = httpReq.GetRequestStream())
                {
                    reqStream.Write(bs, 0, bs.Length);
                }
                HttpWebResponse httpRes = (HttpWebResponse)httpReq.GetResponse();
                if (httpRes.StatusCode == HttpStatusCode.OK)
                {
                    Stream stream = httpRes.GetResponseStream();
                    StreamReader streamReader = new StreamReader(stream);
                    re = streamReader.ReadToEnd();
                    streamReader.Close();
                    stream.Close();
                }
                else
                {
                    string txt = string.Format("POST failed. Received HTTP {0}", httpRes.StatusCode);
                    re = txt;
                }
                httpRes.Close();
            }
            catch (WebException WebEx)
            {
                string errinof = "[示例地产第三方合同]" + WebEx.ToString();
                new SystemOperationLog().add(errinof);
                re = "-10001";
            }
            catch (Exception ex)
            {
                string errinof = "[示例地产第三方合同]" + ex.ToString();
                new SystemOperationLog().add(errinof);
                re = "-10002";
            }
            return re;
        }

        /// <summary>
        /// 生成NWExID
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="mac"></param>
        /// <returns></returns>
        private string GetExID(long UserID, string mac)
        {
            // Joins a 32-hex-digit GUID, the user ID and the mac with commas, as in
            // "<guid>,1,mac", and returns that text run through Util.Encode.
            string enc = System.Guid.NewGuid().ToString("n") + "," + UserID.ToString() + "," + mac;
            enc = Util.Encode(enc);
            return enc;
        }

        /// <summary>
        /// 当前 XML传输协议固定头
        /// </summary>
        /// <param name="BPMName"></param>
        /// <returns></returns>
        private string GetXmlHead(string BPMName)
        {
            string head = string.Empty;
            // BPMName is inserted without escaping. The header fields are fixed: a Post method,
            // the 同意 action, urgency 0, TID -1 and the start step 开始.
            head = "<?xml version=\"1.0\"?><XForm><Header><Method>Post</Method><ProcessName>" + BPMName + "</ProcessName><DraftGuid></DraftGuid>";
            head = head + "<OwnerMemberFullName></OwnerMemberFullName><Action>同意</Action><AgreeAction>1</AgreeAction><UrgentLevel>0</UrgentLevel>";
            head = head + "<Comment>同意原文意见</Comment><InviteIndicateUsers></InviteIndicateUsers><TID>-1</TID><StepName>开始</StepName></Header>";
            return head;
        }

        /// <summary>
        /// 拼接内容
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        private string GetXmlNode(string key, string value)
        {
            // With this method, GetXmlNode("合同编号", "A<1") yields "<合同编号>A&lt;1</合同编号>", and an
            // empty value yields an empty element.
            string xmlNode = string.Empty;
            // The key is not escaped; the value is escaped so that any &, < or > in the data is
            // kept as text inside the XML.
            xmlNode = "<" + key + ">";
            xmlNode = xmlNode + System.Security.SecurityElement.Escape(value);
            xmlNode = xmlNode + "</" + key + ">";
            return xmlNode;
        }
    }

    #endregion
}
