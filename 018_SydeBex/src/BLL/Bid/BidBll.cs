/*
 * Starts bid-related approval workflows on a BPM server from mobile requests: tender applications,
 * award reviews and failed-bid reviews. Each public start method runs the same path. It reads the
 * server address from system parameters and refuses a second start for the same project code
 * through the matching Check method. It then looks up the operator by master data code, creates
 * and stores a credential, and builds an XML form with the matching Get…Xml builder. Finally it
 * posts the form, parses the JSON reply and looks up the new task's ID. The builders write the
 * chosen process name into ProcessName, which the later TaskID query reads, so a builder must run
 * before that query on the same instance.
 */
using COSystemLib;
using COSystemLib.Ado;
using COSystemLib.Base;
using COSystemLib.BPMWorkFlow;
using SydeBex.BLL.Bid.Entity;
using Newtonsoft.Json; 
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Xml;
namespace SydeBex.BLL.Bid
{
    /// <summary>
    /// 移动端招投标流程处理
    /// </summary> 
    public class BidBll
    {
        /// <summary>
        /// Holds the process name chosen by the last Get…Xml call. The TaskID lookup after a
        /// successful post filters on it. It stays an empty string when the group and purchase
        /// types matched no branch.
        /// </summary>
        public string ProcessName = "";
        /// <summary>
        /// 发起招标流程
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        public ResponseData SaveBPMTendering(TenderingEntity entity)
        {
            // Starts as success with code 100, and each exit below overwrites the code: -300 for
            // no server address, -200 for already started, -900 for an unknown operator, a
            // rejected post or any thrown exception.
            ResponseData Resp = new ResponseData();
            Resp.Record = new List<object>();
            Resp.NWRespCode = "100";
            Resp.NWErrMsg = "处理成功！";

            try
            {
                #region 参数验证
                //返回参数
                ReturnCode rc = new ReturnCode();
                //取得配置文件参数
                SystemParamValue cnfPV = new SystemParamValue();
                // The server address comes from system parameter configuration; an empty value
                // stops the flow before any database or network work.
                string ServerUrl = cnfPV.getParamValue("30320001", "1").ToString(); ;
                if (ServerUrl.Equals(""))
                {
                    Resp.NWRespCode = "-300";
                    Resp.NWErrMsg = "发起招标流程失败，原因:找不到对应的物业系统地址！";
                    return Resp;
                }

                //判断是否发起了该项目编号的招标流程了，如果已经发起了就不能再次发起
                if (CheckZBBPM(entity.ProjectCode))
                {
                    Resp.NWRespCode = "-200";
                    Resp.NWErrMsg = "发起招标流程失败，原因:该项目编号的流程已发起了，请不要重复发起！";
                    return Resp;
                }

                //根据主数据编码查询操作人账号
                DataTable dt = new DataTable();
                ParameterList userPm = new ParameterList();
                userPm.addParameter("@MDID", System.Data.SqlDbType.NVarChar, 100, PublicFuction.CNullToStr(entity.MDID));
                // The master data code selects the operator. Only the first matching row is used,
                // both for its UserID, which feeds the credential, and its Account, which fills
                // the approver fields of the form.
                DataSource.Query("SELECT UserID,Account  FROM System_Users WITH(NOLOCK) WHERE  MDID=@MDID", userPm, dt);
                if (dt == null || dt.Rows.Count == 0)
                {
                    Resp.NWRespCode = "-900";
                    Resp.NWErrMsg = "发起招标流程失败，原因:主数据编码不存在，请修改！";
                    return Resp;
                }
                //生成ExID凭证
                string exid = GetExID(PublicFuction.CNullToInt(dt.Rows[0]["UserID"].ToString()),"mac");
                //生成tocken保存信息
                string tocken = dt.Rows[0]["UserID"].ToString() + "_mac";
                // The credential is stored under the user ID plus _mac, e.g. UserID 15 gives the
                // key 15_mac, before the post that carries it as NWExID.
                new Login().MobileTokenKeySave(tocken, exid);
                #endregion

                // GetZBXml also sets ProcessName, which the TaskID query below depends on.
                string xml = GetZBXml(entity, dt.Rows[0]["Account"].ToString());
                // The request XML is logged before it is sent, ahead of any failure in the post.
                new Common().AddLog(0, xml, "", "SaveBPMTendering", 2);
                // UrlEncode lets the encoded credential travel as a query value whatever
                // characters it holds.
                string result = new Common().DoHttpPost(xml, ServerUrl + "/BPMSite/XMLService/PostForServer.aspx?NWExID=" + System.Web.HttpUtility.UrlEncode(exid));
                #region Newtonsoft.Json.JObject
                // 解析返回结果
                JObject jo = JObject.Parse(result);
                // A JSON boolean true turns into the text True, so the lowercase comparison
                // accepts both that and a string true. A missing success key makes the indexer
                // return null and ToString throw, which the catch turns into -900.
                string ss = jo["success"].ToString();
                if (ss.ToLower().Equals("true"))
                {
                    //发起流程成功的处理
                    //根据SN查询该招标流程的TaskID
                    string SN = jo["SN"].ToString();
                    DataTable TaskDT = new DataTable();
                    ParameterList taskPm = new ParameterList();
                    taskPm.addParameter("@SerialNum", System.Data.SqlDbType.NVarChar, 200, SN);
                    taskPm.addParameter("@ProcessName", System.Data.SqlDbType.NVarChar, 500, ProcessName);
                    // The serial number from the reply plus ProcessName identify the new
                    // instance's task rows; the DBNameSql prefix points the query at the workflow
                    // tables.
                    DataSource.Query("SELECT TaskID FROM " + BPMDBSetting.DBNameSql + "BPMInstTasks WITH(NOLOCK) WHERE SerialNum=@SerialNum and ProcessName=@ProcessName", taskPm, TaskDT);

                    Resp.NWRespCode = "100";
                    Resp.NWErrMsg = "成功！";
                    Dictionary<string, string> dic = new Dictionary<string, string>();
                    // Only the first task row's TaskID is returned. If no row is found, Rows[0]
                    // throws and the catch reports -900 even though the server accepted the post.
                    dic.Add("TaskID", TaskDT.Rows[0]["TaskID"].ToString());
                    Resp.Record.Add(dic);
                }
                else
                {
                    Resp.NWRespCode = "-900";
                    // The server's errorMessage is passed through as the reason text.
                    Resp.NWErrMsg = "发起招标流程失败，原因:" + jo["errorMessage"].ToString();
                }
                #endregion
            }
            catch (Exception exc)
            {
                // Any exception, including network, JSON parse and missing-key failures, is
                // reported as -900 with its message rather than propagated.
                Resp.NWRespCode = "-900";
                Resp.NWErrMsg = "发起招标流程失败，原因:" + exc.Message;
            }
            return Resp;
        }
        /// <summary>
        /// 发起决标流程
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        public ResponseData SendBPMAward(AwardEntity entity)
        {
            // Same sequence as SaveBPMTendering, but the duplicate check and form use award type 2
            // and GetJBXml picks an award-review process.
            ResponseData Resp = new ResponseData();
            Resp.Record = new List<object>();
            Resp.NWRespCode = "100";
            Resp.NWErrMsg = "处理成功！";

            try
            {
                #region 参数验证
                //返回参数
                ReturnCode rc = new ReturnCode();
                //取得配置文件参数
                SystemParamValue cnfPV = new SystemParamValue();
                string ServerUrl = cnfPV.getParamValue("30320001", "1").ToString(); ;
                if (ServerUrl.Equals(""))
                {
                    Resp.NWRespCode = "-300";
                    Resp.NWErrMsg = "发起决标流程失败，原因:找不到对应的物业系统地址！";
                    return Resp;
                }

                //判断是否发起了该项目编号的决标流程了，如果已经发起了就不能再次发起
                if (CheckJBBPM(entity.ProjectCode))
                {
                    Resp.NWRespCode = "-200";
                    Resp.NWErrMsg = "发起决标流程失败，原因:该项目编号的流程已发起了，请不要重复发起！";
                    return Resp;
                }

                //根据主数据编码查询操作人账号
                DataTable dt = new DataTable();
                ParameterList userPm = new ParameterList();
                userPm.addParameter("@MDID", System.Data.SqlDbType.NVarChar, 100, PublicFuction.CNullToStr(entity.MDID));
                DataSource.Query("SELECT UserID,Account  FROM System_Users WITH(NOLOCK) WHERE  MDID=@MDID", userPm, dt);
                if (dt == null || dt.Rows.Count == 0)
                {
                    Resp.NWRespCode = "-900";
                    Resp.NWErrMsg = "发起招标流程失败，原因:主数据编码不存在，请修改！";
                    return Resp;
                }
                //生成ExID凭证
                string exid = GetExID(PublicFuction.CNullToInt(dt.Rows[0]["UserID"].ToString()), "mac");
                //生成tocken保存信息
                string tocken = dt.Rows[0]["UserID"].ToString() + "_mac";
                new Login().MobileTokenKeySave(tocken, exid);
                #endregion

                // GetJBXml sets ProcessName for the TaskID query below.
                string xml = GetJBXml(entity, dt.Rows[0]["Account"].ToString());
                new Common().AddLog(0, xml, "", "SendBPMAward", 2);
                string result = new Common().DoHttpPost(xml, ServerUrl + "/BPMSite/XMLService/PostForServer.aspx?NWExID=" + System.Web.HttpUtility.UrlEncode(exid));
                #region Newtonsoft.Json.JObject
                // 解析返回结果
                JObject jo = JObject.Parse(result);
                string ss = jo["success"].ToString();
                if (ss.ToLower().Equals("true"))
                {
                    //发起流程成功的处理
                    //根据SN查询该流程的TaskID
                    string SN = jo["SN"].ToString();
                    DataTable TaskDT = new DataTable();
                    ParameterList taskPm = new ParameterList();
                    taskPm.addParameter("@SerialNum", System.Data.SqlDbType.NVarChar, 200, SN);
                    taskPm.addParameter("@ProcessName", System.Data.SqlDbType.NVarChar, 500, ProcessName);
                    // The lookup filters on the award process name set by GetJBXml, not on a
                    // tender name left over from an earlier call.
                    DataSource.Query("SELECT TaskID FROM " + BPMDBSetting.DBNameSql + "BPMInstTasks WITH(NOLOCK) WHERE SerialNum=@SerialNum and ProcessName=@ProcessName", taskPm, TaskDT);

                    Resp.NWRespCode = "100";
                    Resp.NWErrMsg = "成功！";
                    Dictionary<string, string> dic = new Dictionary<string, string>();
                    dic.Add("TaskID", TaskDT.Rows[0]["TaskID"].ToString());
                    Resp.Record.Add(dic);
                }
                else
                {
                    Resp.NWRespCode = "-900";
                    Resp.NWErrMsg = "发起决标流程失败，原因:" + jo["errorMessage"].ToString();
                }
                #endregion
            }
            catch (Exception exc)
            {
                Resp.NWRespCode = "-900";
                Resp.NWErrMsg = "发起决标流程失败，原因:" + exc.Message;
            }
            return Resp;
        }
        /// <summary>
        /// 发起流标流程
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        public ResponseData SendBPMBid(BidEntity entity)
        {
            // Same sequence again for a failed-bid review, with duplicates detected by
            // TenderingType 3.
            ResponseData Resp = new ResponseData();
            Resp.Record = new List<object>();
            Resp.NWRespCode = "100";
            Resp.NWErrMsg = "处理成功！";

            try
            {
                #region 参数验证
                //返回参数
                ReturnCode rc = new ReturnCode();
                //取得配置文件参数
                SystemParamValue cnfPV = new SystemParamValue();
                string ServerUrl = cnfPV.getParamValue("30320001", "1").ToString(); ;
                if (ServerUrl.Equals(""))
                {
                    Resp.NWRespCode = "-300";
                    Resp.NWErrMsg = "发起流标流程失败，原因:找不到对应的物业系统地址！";
                    return Resp;
                }

                //判断是否发起了该项目编号的流标流程了，如果已经发起了就不能再次发起
                if (CheckLBBPM(entity.ProjectCode))
                {
                    Resp.NWRespCode = "-200";
                    Resp.NWErrMsg = "发起流标流程失败，原因:该项目编号的流程已发起了，请不要重复发起！";
                    return Resp;
                }

                //根据主数据编码查询操作人账号
                DataTable dt = new DataTable();
                ParameterList userPm = new ParameterList();
                userPm.addParameter("@MDID", System.Data.SqlDbType.NVarChar, 100, PublicFuction.CNullToStr(entity.MDID));
                DataSource.Query("SELECT UserID,Account  FROM System_Users WITH(NOLOCK) WHERE  MDID=@MDID", userPm, dt);
                if (dt == null || dt.Rows.Count == 0)
                {
                    Resp.NWRespCode = "-900";
                    Resp.NWErrMsg = "发起招标流程失败，原因:主数据编码不存在，请修改！";
                    return Resp;
                }
                //生成ExID凭证
                string exid = GetExID(PublicFuction.CNullToInt(dt.Rows[0]["UserID"].ToString()), "mac");
                //生成tocken保存信息
                string tocken = dt.Rows[0]["UserID"].ToString() + "_mac";
                new Login().MobileTokenKeySave(tocken, exid);
                #endregion

                // GetLBXml picks the process by group type alone; purchase type plays no part in
                // this flow.
                string xml = GetLBXml(entity, dt.Rows[0]["Account"].ToString());
                new Common().AddLog(0, xml, "", "SendBPMBid", 2);
                string result = new Common().DoHttpPost(xml, ServerUrl + "/BPMSite/XMLService/PostForServer.aspx?NWExID=" + System.Web.HttpUtility.UrlEncode(exid));
                #region Newtonsoft.Json.JObject

                // 解析返回结果
                JObject jo = JObject.Parse(result);
                string ss = jo["success"].ToString();
                if (ss.ToLower().Equals("true"))
                {
                    //发起流程成功的处理
                    //根据SN查询该流程的TaskID
                    string SN = jo["SN"].ToString();
                    DataTable TaskDT = new DataTable();
                    ParameterList taskPm = new ParameterList();
                    taskPm.addParameter("@SerialNum", System.Data.SqlDbType.NVarChar, 200, SN);
                    taskPm.addParameter("@ProcessName", System.Data.SqlDbType.NVarChar, 500, ProcessName);
                    DataSource.Query("SELECT TaskID FROM " + BPMDBSetting.DBNameSql + "BPMInstTasks WITH(NOLOCK) WHERE SerialNum=@SerialNum and ProcessName=@ProcessName", taskPm, TaskDT);

                    Resp.NWRespCode = "100";
                    Resp.NWErrMsg = "成功！";
                    Dictionary<string, string> dic = new Dictionary<string, string>();
                    dic.Add("TaskID", TaskDT.Rows[0]["TaskID"].ToString());
                    Resp.Record.Add(dic);
                }
                else
                {
                    Resp.NWRespCode = "-900";
                    Resp.NWErrMsg = "发起流标流程失败，原因:" + jo["errorMessage"].ToString();
                }
                #endregion
            }
            catch (Exception exc)
            {
                Resp.NWRespCode = "-900";
                Resp.NWErrMsg = "发起招流标程失败，原因:" + exc.Message;
            }
            return Resp;
        }

        #region 招标方法
        /// <summary>
        /// Each matching row yields the constant 1, so the first cell converted to an integer is
        /// above zero exactly when an instance exists; no rows gives false. The inner join means
        /// only form rows tied to a workflow task count.
        /// </summary>
        public bool CheckZBBPM(string ProjectCode)
        {
            bool flag=false;
            string sqlstr = " SELECT 1 FROM " + BPMDBSetting.DBNameSql + "BPMInstTasks a ";
            sqlstr += " INNER JOIN " + BPMDBSetting.DBNameSql + "BPM_2018_流程表单步骤汇总表 b ON a.TaskID=b.TaskID ";
            // TenderingType 1 marks tender forms, and 自定义字段03_500 holds the project code written
            // by GetZBXmlData.
            sqlstr += " WHERE b.自定义字段03_500=@ProjectCode and b.TenderingType='1' ";
            ParameterList pm = new ParameterList();
            pm.addParameter("@ProjectCode", System.Data.SqlDbType.VarChar, 500, ProjectCode);
            DataTable dt = new DataTable();
            DataSource.Query(sqlstr, pm, dt);
            if (dt != null && dt.Rows.Count > 0)
            {
                if (PublicFuction.CNullToInt(dt.Rows[0][0])>0)
                {
                    flag = true;
                }
            }
            return flag;
        }

        /// <summary>
        /// Picks one of six process names from GroupType (1, 2 or 3) and PurchaseType (1 or 2);
        /// e.g. GroupType 2 with PurchaseType 1 selects the 33.1.19 process. Any other combination
        /// leaves the name empty, and that empty name is still written into the header and
        /// ProcessName.
        /// </summary>
        private string GetZBXml(TenderingEntity entity, string Account)
        {
            string xml = string.Empty;
            //根据类型判断发起哪个流程
            string BPMName = "";
            if (entity.GroupType.ToString() == "1")
            {
                //上市集团
                if (entity.PurchaseType.ToString() == "1") BPMName = "24.1.16 上市集团招标申请流程（非集中采购）V1.1";
                else if (entity.PurchaseType.ToString() == "2") BPMName = "24.1.17 上市集团招标申请流程（集中采购）v1.1";
            }
            else if (entity.GroupType.ToString() == "2")
            {
                //物业集团
                if (entity.PurchaseType.ToString() == "1") BPMName = "33.1.19 物业集团：招标申请流程（非集中采购）V1.2";
                else if (entity.PurchaseType.ToString() == "2") BPMName = "33.1.20 物业集团：招标申请流程（集中采购）v1.1";
            }
            else if (entity.GroupType.ToString() == "3")
            {
                //物业类分公司
                if (entity.PurchaseType.ToString() == "1") BPMName = "61.1.15 物业类分子公司：招标申请流程（非集中采购）V1.1";
                else if (entity.PurchaseType.ToString() == "2") BPMName = "61.1.17 物业类分子公司：招标申请流程（集中采购）V1.1";
            }

            // Stored on the instance so the caller's TaskID lookup filters on the same name that
            // is sent in the header.
            ProcessName = BPMName;
            xml += GetXmlHead(BPMName);
            // Form fields sit in an element named after the summary form table, and the closing
            // tags here finish the XForm element that GetXmlHead leaves open.
            xml += "<FormData><BPM_2018_流程表单步骤汇总表>";
            xml += GetZBXmlData(entity, BPMName, Account);
            xml += "</BPM_2018_流程表单步骤汇总表></FormData></XForm>";
            return xml;
        }

        /// <summary>
        /// Emits the fields in a fixed order. ProjectCode goes into 自定义字段03_500, the field
        /// CheckZBBPM queries, and TenderingType 1 tags the row as a tender. The operator account
        /// fills both the account and person fields of the department-head step.
        /// </summary>
        private string GetZBXmlData(TenderingEntity entity, string BPMName,string Account)
        {
            string xml = string.Empty;
            // ToString on a null Title or ProjectCode throws, which lands in the caller's catch as
            // -900; Cause is passed as is.
            xml += GetXmlNode("Title", entity.Title.ToString());
            xml += GetXmlNode("自定义字段03_500", entity.ProjectCode.ToString());
            xml += GetXmlNode("Amount1", entity.Amount.ToString());
            xml += GetXmlNode("Mode", entity.Mode.ToString());
            xml += GetXmlNode("流程内容", entity.Cause);
            xml += GetXmlNode("Category", entity.Category.ToString());
            xml += GetXmlNode("GroupType", entity.GroupType.ToString());
            xml += GetXmlNode("PurchaseType", entity.PurchaseType.ToString());
            xml += GetXmlNode("TenderingType","1");
            xml += GetXmlNode("送审部门负责人审核_Account", Account);
            xml += GetXmlNode("送审部门负责人审核_Preson", Account);
            return xml;
        }
        #endregion

        #region 决标方法
        /// <summary>
        /// Same lookup as CheckZBBPM, but for award-review forms tagged with TenderingType 2.
        /// </summary>
        public bool CheckJBBPM(string ProjectCode)
        {
            bool flag = false;
            string sqlstr = " SELECT 1 FROM " + BPMDBSetting.DBNameSql + "BPMInstTasks a ";
            sqlstr += " INNER JOIN " + BPMDBSetting.DBNameSql + "BPM_2018_流程表单步骤汇总表 b ON a.TaskID=b.TaskID ";
            sqlstr += " WHERE b.自定义字段03_500=@ProjectCode and b.TenderingType='2' ";
            ParameterList pm = new ParameterList();
            pm.addParameter("@ProjectCode", System.Data.SqlDbType.VarChar, 500, ProjectCode);
            DataTable dt = new DataTable();
            DataSource.Query(sqlstr, pm, dt);
            if (dt != null && dt.Rows.Count > 0)
            {
                if (PublicFuction.CNullToInt(dt.Rows[0][0]) > 0)
                {
                    flag = true;
                }
            }
            return flag;
        }
        /// <summary>
        /// Same six-way choice as GetZBXml, selecting award-review processes; e.g. GroupType 1 with
        /// PurchaseType 2 gives the 24.1.15 process, and unmatched values leave the name empty.
        /// </summary>
        private string GetJBXml(AwardEntity entity, string Account)
        {
            string xml = string.Empty;
            //根据类型判断发起哪个流程
            string BPMName = "";
            if (entity.GroupType.ToString() == "1")
            {
                //上市集团
                if (entity.PurchaseType.ToString() == "1") BPMName = "24.1.14 上市集团决标文件评审流程（非集中采购）V1.1";
                else if (entity.PurchaseType.ToString() == "2") BPMName = "24.1.15 上市集团决标文件评审流程（集中采购）V1.1";
            }
            else if (entity.GroupType.ToString() == "2")
            {
                //物业集团
                if (entity.PurchaseType.ToString() == "1") BPMName = "33.1.17 物业集团：决标文件评审流程（非集中采购）v1.2";
                else if (entity.PurchaseType.ToString() == "2") BPMName = "33.1.18 物业集团：决标文件评审流程（集中采购）v1.2";
            }
            else if (entity.GroupType.ToString() == "3")
            {
                //物业类分公司
                if (entity.PurchaseType.ToString() == "1") BPMName = "61.1.12 物业类分子公司：决标文件评审流程（非集中采购）V1.1";
                else if (entity.PurchaseType.ToString() == "2") BPMName = "61.1.14 物业类分子公司：决标文件评审流程（集中采购）V1.1";
            }
            ProcessName = BPMName;
            xml += GetXmlHead(BPMName);
            xml += "<FormData><BPM_2018_流程表单步骤汇总表>";
            xml += GetJBXmlData(entity, BPMName, Account);
            xml += "</BPM_2018_流程表单步骤汇总表></FormData></XForm>";
            return xml;
        }

        private string GetJBXmlData(AwardEntity entity, string BPMName,string Account)
        {
            string xml = string.Empty;
            xml += GetXmlNode("Title", entity.Title.ToString());
            xml += GetXmlNode("自定义字段03_500", entity.ProjectCode.ToString());
            // ProjectDate is written as a four-digit year, two-digit month and two-digit day
            // joined by hyphens.
            xml += GetXmlNode("自定义字段05_500", entity.ProjectDate.ToString("yyyy-MM-dd"));
            xml += GetXmlNode("流程内容", entity.Cause);
            xml += GetXmlNode("GroupType", entity.GroupType.ToString());
            xml += GetXmlNode("PurchaseType", entity.PurchaseType.ToString());
            xml += GetXmlNode("TenderingType", "2");
            // The account fills custom approval step 02 here, instead of the department-head step
            // used by the tender form.
            xml += GetXmlNode("自定义审批步骤02_Account", Account);
            xml += GetXmlNode("自定义审批步骤02_Preson", Account);
            return xml;
        }
        #endregion

        #region 流标方法
        /// <summary>
        /// Same lookup as CheckZBBPM, but for failed-bid forms tagged with TenderingType 3.
        /// </summary>
        public bool CheckLBBPM(string ProjectCode)
        {
            bool flag = false;
            string sqlstr = " SELECT 1 FROM " + BPMDBSetting.DBNameSql + "BPMInstTasks a ";
            sqlstr += " INNER JOIN " + BPMDBSetting.DBNameSql + "BPM_2018_流程表单步骤汇总表 b ON a.TaskID=b.TaskID ";
            sqlstr += " WHERE b.自定义字段03_500=@ProjectCode and b.TenderingType='3' ";
            ParameterList pm = new ParameterList();
            pm.addParameter("@ProjectCode", System.Data.SqlDbType.VarChar, 500, ProjectCode);
            DataTable dt = new DataTable();
            DataSource.Query(sqlstr, pm, dt);
            if (dt != null && dt.Rows.Count > 0)
            {
                if (PublicFuction.CNullToInt(dt.Rows[0][0]) > 0)
                {
                    flag = true;
                }
            }
            return flag;
        }
        /// <summary>
        /// Chooses by GroupType only: 1, 2 and 3 each map to one process, and any other value
        /// leaves the name empty.
        /// </summary>
        private string GetLBXml(BidEntity entity, string Account)
        {
            string xml = string.Empty;
            //根据类型判断发起哪个流程
            string BPMName = "";
            if (entity.GroupType.ToString() == "1")
            {
                //上市集团
                BPMName = "24.2.03上市集团：流标文件评审流程";
            }
            else if (entity.GroupType.ToString() == "2")
            {
                //物业集团
                BPMName = "33.2.03 物业集团：流标文件评审流程";
            }
            else if (entity.GroupType.ToString() == "3")
            {
                //物业类分公司
                BPMName = "61.1.21 物业类分子公司：流标文件评审流程";
            }
            ProcessName = BPMName;
            xml += GetXmlHead(BPMName);
            xml += "<FormData><BPM_2018_流程表单步骤汇总表>";
            xml += GetLBXmlData(entity, BPMName, Account);
            xml += "</BPM_2018_流程表单步骤汇总表></FormData></XForm>";
            return xml;
        }

        private string GetLBXmlData(BidEntity entity, string BPMName, string Account)
        {
            string xml = string.Empty;
            xml += GetXmlNode("Title", entity.Title.ToString());
            xml += GetXmlNode("自定义字段03_500", entity.ProjectCode.ToString());
            xml += GetXmlNode("自定义字段05_500", entity.ProjectDate.ToString("yyyy-MM-dd"));
            xml += GetXmlNode("流程内容", entity.Cause);
            xml += GetXmlNode("GroupType", entity.GroupType.ToString());
            // No PurchaseType field is written for this form, which matches the process choice
            // above that ignores it.
            xml += GetXmlNode("TenderingType", "3");
            // The account fills custom approval step 03 for failed-bid reviews.
            xml += GetXmlNode("自定义审批步骤03_Account", Account);
            xml += GetXmlNode("自定义审批步骤03_Preson", Account);
            return xml;
        }
        #endregion

        #region 私有方法
        /// <summary>
        /// Builds the XML declaration and the Header element and leaves XForm open for the caller
        /// to close. The header fixes the action and comment to submit, the version to 1.0 and TID
        /// to -1.
        /// </summary>
        private string GetXmlHead(string BPMName)
        {
            string xml = string.Empty;
            xml = @"<?xml version=""1.0""?><XForm><Header><Method>Post</Method><ProcessName>" + BPMName + "</ProcessName><ProcessVersion>1.0</ProcessVersion><DraftGuid></DraftGuid>";
            xml += "<OwnerMemberFullName></OwnerMemberFullName><Action>提交</Action><AgreeAction>NaN</AgreeAction><UrgentLevel>0</UrgentLevel>";
            xml += "<Comment>提交</Comment><InviteIndicateUsers></InviteIndicateUsers><TID>-1</TID></Header>";
            return xml;
        }

        /// <summary>
        /// Wraps the value in an element named by key. SecurityElement.Escape replaces &lt;, &gt;,
        /// &amp;, double quotes and apostrophes with entities, so a title such as A&amp;B becomes
        /// A&amp;amp;B. The key is inserted verbatim, so it must already be a valid element name.
        /// </summary>
        private string GetXmlNode(string key, string value)
        {
            string xml = string.Empty;
            xml = "<" + key + ">";
            xml += System.Security.SecurityElement.Escape(value);
            xml += "</" + key + ">";
            return xml;
        }
        /// <summary>
        /// The GUID in n format is 32 hex digits without hyphens; with UserID 15 the text before
        /// Util.Encode is those digits, a comma, 15, a comma and the given mac text.
        /// </summary>
        private string GetExID(long UserID,string mac)
        {
            string source = Guid.NewGuid().ToString("n") + "," + UserID.ToString()+","+ mac;
            source = Util.Encode(source);
            return source;
        }
        public XmlDocument ConvertStringToXmlDocument(string xmlString)
        {
            XmlDocument doc = new XmlDocument();
            // With no resolver, LoadXml does not fetch external DTDs or entities named in the
            // text.
            doc.XmlResolver = null;
            doc.LoadXml(xmlString);
            return doc;
        }
        #endregion
    }
}
