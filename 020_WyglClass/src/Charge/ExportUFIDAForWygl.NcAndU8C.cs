/*
 * Builds, sends and interprets accounting vouchers and receipt bills for two finance interfaces:
 * an XML one rooted at ufinterface, and a JSON one under /u8cloud/api. XML payloads go out through
 * SendNCXml, which GetTokenSendNCXml can put behind a token from GetNCToken, or through
 * DoPostHttps.DoHttpPost. GetNodeValueFromParentNode reduces each XML reply to a message, a result
 * code and a voucher number. JSON payloads are built from DataTable rows by GetU8CSendJson or
 * GetU8CBillJson, posted by SendU8CJson with caller-supplied headers, and decoded by
 * GetU8CJsonValue into the same three outputs. Endpoints, credentials and switches come from
 * SystemParamValue entries; the static GetNCData overloads fetch reference lists, and
 * SaveNcInterface stores voucher settings through a stored procedure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using COSystemLib.Ado;
using COSystemLib.Base;
using System.Data;
using Newtonsoft.Json;
using System.Text;
using System.Xml;
using System.Net;
using System.IO;
using Newtonsoft.Json.Linq;
using System.Data.SqlClient;
using System.Security.Cryptography;
using Newtonsoft.Json.Converters;
using System.Web.Services.Protocols;
using System.ServiceModel;
using System.ServiceModel.Channels;
using COSystemLib.Service;
using System.Web.Security;
using System.Collections;
using WyglClass.Charge.Entity;
using System.Runtime.Serialization.Json;
using COSystemLib.Tools.Json;
using System.Text.RegularExpressions;

namespace WyglClass.Charge
{
    public partial class ExportUFIDAForWygl
    {
        /// <summary>
        /// 系统设置中，外观房屋凭证类型设置，有些客户凭证类型是根据自治组织不同
        /// </summary>
        /// <param name="houseId"></param>
        /// <returns></returns>
        public string GetVoucherType(string houseId)
        {
            // Default voucher type, returned unchanged whenever the query below yields no row.
            string result = "记账凭证";
            System.Text.StringBuilder sbSql = new StringBuilder();
            ParameterList pl = new ParameterList();
            // A null house ID becomes an empty string, which matches no house, so the EXISTS test
            // fails and the default is kept.
            pl.addParameter("@HouseID", SqlDbType.VarChar, 0, houseId ?? "");
            // The SELECT runs only when the house (ResKind = 1) belongs to a department whose
            // KindID and TypeID are both 2 or 3. Otherwise the batch returns no result set, dt
            // stays empty, and the default is kept.
            sbSql.Append("IF EXISTS(\r\n");
            sbSql.Append("SELECT * FROM dbo.System_Department \r\n");
            sbSql.Append("WHERE ID = (SELECT DepartmentID FROM dbo.CRM_HouseInfo  with (nolock) WHERE ID = @HouseID AND ResKind = 1) \r\n");
            sbSql.Append("AND  KindID IN(2,3) AND TypeID IN(2,3))\r\n");
            sbSql.Append("BEGIN\r\n");
            sbSql.Append("SELECT ResName FROM dbo.CRM_HouseInfo  with (nolock) WHERE ID = @HouseID AND ResKind = 1\r\n");
            sbSql.Append("END\r\n");
            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(sbSql.ToString(), pl, dt);
            // Only the first row is read, so the house's ResName becomes the voucher type.
            if (dt != null && dt.Rows.Count > 0)
            {
                result = PublicFuction.CNullToStr(dt.Rows[0]["ResName"]);
            }
            return result;
        }
        /// <summary>
        /// Same rule as GetVoucherType, keyed by a department's DepartmentID column rather than a
        /// house. When that department's KindID and TypeID are both 2 or 3, the ResName of a house
        /// attached to the department's ID is returned; otherwise "记账凭证" is kept.
        /// </summary>
        public string GetBudgetVoucherType(string departmentId)
        {
            string result = "记账凭证";
            System.Text.StringBuilder sbSql = new StringBuilder();
            ParameterList pl = new ParameterList();
            pl.addParameter("@DepartmentID", SqlDbType.VarChar, 0, departmentId ?? "");
            sbSql.Append("IF EXISTS(\r\n");
            sbSql.Append("SELECT 1 FROM dbo.System_Department  with (nolock) WHERE DepartmentID = @DepartmentID AND KindID IN(2,3) AND TypeID IN(2,3)\r\n");
            sbSql.Append(")\r\n");
            sbSql.Append("BEGIN\r\n");
            // The inner query maps the external DepartmentID to the department's ID. The outer
            // query can return several houses, and without an ORDER BY, which one comes first in
            // dt is not fixed.
            sbSql.Append("SELECT ResName FROM dbo.CRM_HouseInfo  with (nolock) WHERE DepartmentID = (\r\n");
            sbSql.Append("SELECT ID FROM dbo.System_Department  with (nolock) WHERE DepartmentID = @DepartmentID\r\n");
            sbSql.Append(")\r\n");
            sbSql.Append("END\r\n");
            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(sbSql.ToString(), pl, dt);
            if (dt != null && dt.Rows.Count > 0)
            {
                result = PublicFuction.CNullToStr(dt.Rows[0]["ResName"]);
            }
            return result;
        }

        public string SendNCXml(string url, string xml, out string ResultCode, out string VoucherNum)
        {
            // The token value is masked before logging: the regex replaces everything from
            // "token=" up to the next "&". For example, "a=1&token=abc&b=2" is logged as
            // "a=1&token=***&b=2".
            string log = string.Format("财务接口发送，发送地址：{0}，发送报文：{1}", Regex.Replace(url ?? "", "token=[^&]*", "token=***"), xml);
            InsertSystemLog(log);
            string strReturn = string.Empty;
            // 设置参数
            byte[] bs = Encoding.UTF8.GetBytes(xml);
            System.Net.HttpWebRequest request = (System.Net.HttpWebRequest)WebRequest.Create(url);
            request.Method = "POST";
            request.ContentLength = bs.Length;
            request.ContentType = "text/xml";
            using (System.IO.Stream reqStream = request.GetRequestStream())
            {
                reqStream.Write(bs, 0, bs.Length);
            }
            // HttpWebRequest.GetResponse throws a WebException for error statuses such as 404 or
            // 500, and that exception reaches the caller. Only statuses it returns normally get to
            // the check below.
            System.Net.HttpWebResponse response = (System.Net.HttpWebResponse)request.GetResponse();
            if (response.StatusCode == HttpStatusCode.OK)
            {
                System.IO.Stream stream = response.GetResponseStream();
                System.IO.StreamReader reader = new System.IO.StreamReader(stream);
                string resposeString = PublicFuction.CNullToStr(reader.ReadToEnd());
                log = string.Format("财务接口返回，返回报文:{0}", resposeString);
                InsertSystemLog(log);
                XmlDocument xmlResp = new XmlDocument();
                // A reply that is not well-formed XML makes LoadXml throw, and the exception
                // reaches the caller.
                xmlResp.LoadXml(resposeString);
                // If the reply's root is not named ufinterface, root is null.
                // GetNodeValueFromParentNode then returns an empty message with ResultCode "1" and
                // an empty VoucherNum.
                XmlNode root = xmlResp.SelectSingleNode("ufinterface");
                strReturn = GetNodeValueFromParentNode(root, out ResultCode, out VoucherNum);
                stream.Close();
            }
            else
            {
                string msg = string.Format("发送失败， HTTP错误码： {0}", response.StatusCode);
                strReturn = msg;
                // "-2" marks a non-200 HTTP status, separate from the codes parsed out of a reply.
                ResultCode = "-2";
                VoucherNum = "";
            }
            return strReturn;
        }

        /// <summary>
        /// NC U8C发送删除财务接口
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="VoucherBatchID">凭证批次ID</param>
        /// <param name="ResultCode">返回代号</param>
        /// <returns></returns>
        public string SendNCDeleteXml(DataTable dt, int VoucherBatchID,out string ResultCode)
        {
            // Builds a voucherdel request from the first row's NCVoucherNo and NC_UserCode, posts
            // it to the URL held in system parameter 10000000/160, and parses the ufinterface
            // reply the same way as a send. Any exception is turned into ResultCode "-1" with the
            // exception message as the return value.
            string ReturnCodeString = string.Empty;
            try
            {
                // An empty dt throws here, and the catch reports it as ResultCode "-1".
                string NCVoucherNo = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["NCVoucherNo"]);
                string NC_UserCode = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["NC_UserCode"]);
                // The values are concatenated straight into the markup, together with the class's
                // sender value, so they appear in the request exactly as stored.
                string sendXml = "<?xml version=\"1.0\" encoding='UTF-8'?> \r\n"
           + "<ufinterface account=\"develop\" billtype=\"voucherdel\" "
           + "filename=\"\" groupcode=\"\" isexchange=\"Y\" replace=\"Y\" "
           + "roottag=\"\" sender=\"" + sender + "\"> \r\n"
           + "    <voucher id=\"\"> \r\n"
           + "        <voucherhead> \r\n"
           + "            <pk_voucher>" + NCVoucherNo + "</pk_voucher> \r\n"
           + "            <pk_prepared>" + NC_UserCode + "</pk_prepared> \r\n"
           + "        </voucherhead> \r\n"
           + "    </voucher> \r\n"
           + "</ufinterface>";
                COSystemLib.Ado.SystemParamValue paramvalue = new SystemParamValue();
                string SendURL = PublicFuction.CNullToStr(paramvalue.GetParamValue(10000000L, 160));
                InsertSystemLog("NC删除凭证接口,发送URL:" + SendURL + ",发送XML:" + sendXml);

                #region 其他NC接口连接方式
                string returnXml = DoPostHttps.DoHttpPost(sendXml, SendURL);
                #endregion
                InsertSystemLog("NC删除凭证接口,返回XML:" + returnXml);
                string VoucherNum = string.Empty;
                XmlDocument xmlResp = new XmlDocument();
                xmlResp.LoadXml(returnXml);
                XmlNode root = xmlResp.SelectSingleNode("ufinterface");
                // The parsing runs on a new instance. ResultCode is "1" unless some result node
                // carries a negative code.
                ReturnCodeString = new ExportUFIDAForWygl().GetNodeValueFromParentNode(root, out ResultCode, out VoucherNum);
            }
            catch (Exception ex)
            {
                ResultCode = "-1";
                ReturnCodeString = ex.Message;
            }
            return ReturnCodeString;
        }

        /// <summary>
        /// 生成财务接口XML文件
        /// </summary>
        /// <param name="dt">数据</param>
        public string GetNCBillXml(DataTable dt)
        {
            // The path is resolved relative to the current request, so this needs a live
            // HttpContext. The folder must already exist, or the XmlTextWriter constructor throws.
            string xmlPath = HttpContext.Current.Server.MapPath("../InterfaceFile/Send/");
            string fileName = "";
            // The timestamp goes down to the second, so two calls within the same second build the
            // same name, and the second call overwrites the first file.
            fileName = "收款单" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".xml";
            string xmlFile = xmlPath + fileName;
            string strCode = "utf-8";
            // Opening the writer creates or truncates the file immediately, before any rows are
            // read.
            XmlTextWriter writer = new XmlTextWriter(xmlFile, Encoding.GetEncoding(strCode));
            writer.Formatting = System.Xml.Formatting.Indented;
            writer.WriteStartDocument();
            writer.WriteStartElement("ufinterface");
            writer.WriteAttributeString("roottag", "voucher");
            writer.WriteAttributeString("billtype", "D2");
            #region U8系统新建收款明细必须attribute
            writer.WriteAttributeString("subtype", "run");
            #endregion
            writer.WriteAttributeString("replace", "Y");
            writer.WriteAttributeString("receiver", receiver);
            writer.WriteAttributeString("sender", sender);
            writer.WriteAttributeString("proc", "add");
            writer.WriteAttributeString("isexchange", "Y");
            writer.WriteAttributeString("filename", (fileName ?? ""));
            writer.WriteStartElement("voucher");
            // The voucher id and the head's inputOp come from the first row only; an empty table
            // throws here.
            writer.WriteAttributeString("id", PublicFuction.CNullToStr(dt.Rows[0]["VoucherUUID"]));
            #region U8系统新建收款明细必须attribute
            writer.WriteAttributeString("subdoctype", "");
            #endregion
            writer.WriteStartElement("voucher_head");
            writer.WriteElementString("djdl", "sk");
            writer.WriteElementString("prepay", "n");
            writer.WriteElementString("corp", "");
            writer.WriteElementString("businessType", "D2");
            writer.WriteElementString("billDate", "");
            writer.WriteElementString("sysid", "1");
            writer.WriteElementString("initFlag", "n");
            writer.WriteElementString("inputOp", PublicFuction.CNullToStr(dt.Rows[0]["NC_UserCode"]));
            writer.WriteElementString("scomment", "");
            writer.WriteElementString("billstatus", "");
            writer.WriteEndElement();

            #region 发送明细
            writer.WriteStartElement("voucher_body");
            // One entry element is written per row, in table order. The head describes the whole
            // batch, and the body holds every row.
            foreach (DataRow dr in dt.Rows)
            {
                writer.WriteStartElement("entry");
                //项目名称
                writer.WriteElementString("freeitem1", PublicFuction.CNullToStr(dr["HouseName"]));
                //客户编码
                writer.WriteElementString("customer", PublicFuction.CNullToStr(dr["CustomerCode"]));
                //费用项目
                writer.WriteElementString("szxmmc", PublicFuction.CNullToStr(dr["ChargeItemName"]));
                //发票号
                writer.WriteElementString("note_num", PublicFuction.CNullToStr(dr["BillNum"]));
                //结算方式
                writer.WriteElementString("settleType", PublicFuction.CNullToStr(dr["SquareTypeName"]));
                //本币贷方金额
                writer.WriteElementString("local_sum", PublicFuction.CNullToStr(dr["ChargePaid"]));
                //不含税金额
                writer.WriteElementString("freeitem3", PublicFuction.CNullToStr(dr["NotTaxAmount"]));
                //摘要
                writer.WriteElementString("scomment", "");
                //税率
                writer.WriteElementString("tax_rate", PublicFuction.CNullToStr(dr["TaxRate"]));
                //税额
                writer.WriteElementString("freeitem4", PublicFuction.CNullToStr(dr["TaxAmount"]));
                //含税金额
                writer.WriteElementString("freeitem5", PublicFuction.CNullToStr(dr["Amount"]));
                //结算日期
                writer.WriteElementString("freeitem6", PublicFuction.CNullToStr(dr["CalcDate"]));
                writer.WriteElementString("freeitem7", PublicFuction.CNullToStr(dr["SubjectName"]));
                //UUID
                writer.WriteElementString("freeitem8", PublicFuction.CNullToStr(dr["VoucherUUID"]));
                //币种
                writer.WriteElementString("currencyId", PublicFuction.CNullToStr(dr["Remark"]));
                writer.WriteElementString("incomeFlag", "y");

                writer.WriteEndElement();
            }
            #endregion

            // These three calls close voucher_body, voucher and ufinterface, in that order;
            // voucher_head was already closed after its fields.
            writer.WriteEndElement();
            writer.WriteEndElement();
            writer.WriteEndElement();
            writer.WriteEndDocument();
            writer.Flush();
            writer.Close();
            // Returns the full physical path of the written file, not its contents.
            return PublicFuction.CNullToStr(xmlFile);
        }

/// <summary>
/// 财务tocken发送
/// </summary>
/// <param name="url"></param>
/// <param name="xml"></param>
/// <param name="ResultCode">返回状态码</param>
/// <param name="VoucherNum">返回凭证号</param>
/// <returns></returns>
        public string GetTokenSendNCXml(string url, string xml, out string ResultCode, out string VoucherNum)
        {
            // Fetches a fresh token on every call, using the user code and password from system
            // parameters 30352007051/3 and 30352007051/4, then delegates to SendNCXml. The token
            // is requested before the URL is checked, so an empty URL still costs one token
            // request before the exception.
            string resulstrring = string.Empty;
            string _NCUserCode = PublicFuction.CNullToStr(new SystemParamValue().GetParamValue(30352007051L, 3));
            String _NCUserPwd = PublicFuction.CNullToStr(new SystemParamValue().GetParamValue(30352007051L, 4));
            string _NCToken = GetNCToken(_NCUserCode, _NCUserPwd);
            if (!string.IsNullOrEmpty(url))
            {
                // The token is appended with "&", so the configured URL is expected to already
                // carry a query string. SendNCXml masks this value in its log.
                url = url + "&token=" + _NCToken;
                resulstrring = SendNCXml(url, xml, out ResultCode, out VoucherNum);
            }
            else
            {
                throw new Exception("请设置发送Url！");
            }
            return resulstrring;
        }

        /// <summary>
        /// 获取token
        /// </summary>
        /// <returns></returns>
        public string GetNCToken(string Usercode,string PWD)
        {
            // HashPasswordForStoringInConfigFile returns uppercase hex; lowering it yields
            // lowercase MD5 and SHA1 digests of the same password for the query string.
            string md5 = FormsAuthentication.HashPasswordForStoringInConfigFile(PWD, "MD5").ToLower();
            string sha = FormsAuthentication.HashPasswordForStoringInConfigFile(PWD, "SHA1").ToLower();
            // The token service address is system parameter 30352007051/2. The user code and both
            // digests are appended as plain query parameters.
            string TokenUrl = PublicFuction.CNullToStr(new SystemParamValue().GetParamValue(30352007051L, 2));
            string returnJson;
            if (!string.IsNullOrEmpty(TokenUrl))
            {
                TokenUrl = TokenUrl + "?usercode=" + Usercode+ "&md5pwd="+ md5+ "&shapwd="+ sha;
            }
            else
            {
                throw new Exception("请设置TokenUrl！");
            }
            // An empty body is posted, and the raw reply text is returned as the token without any
            // parsing.
            returnJson = DoPostHttps.DoHttpPost("", TokenUrl);
            return returnJson;
        }

        /// <summary>
        /// 返回节点值
        /// </summary>
        /// <param name="parentNode"></param>
        /// <returns></returns>
        public string GetNodeValueFromParentNode(XmlNode parentNode, out string ResultCode, out string VoucherNum)
        {
            // Walks every child of the reply root, appending each description followed by CRLF to
            // the returned message. ResultCode starts at "1", and a later child's voucher number
            // overwrites an earlier one. A null parent leaves all three outputs at their starting
            // values.
            string ReturnCodeString =  "";
            string ResultCodeString = "1";
            VoucherNum = "";
            if (parentNode != null)
            {
                foreach (XmlNode childNode in parentNode.ChildNodes)
                {
                    // For company 194 the reply carries its data as attributes (succeed, dsc,
                    // voucher_id) on each child. Here the last child's succeed value becomes the
                    // result code, whatever its value. A child lacking one of these attributes
                    // throws a NullReferenceException.
                    if (SystemCompany.Company.CompanyID == 194)
                    {
                        string returnCode = childNode.Attributes["succeed"].Value;
                        ResultCodeString = returnCode;
                        ReturnCodeString = ReturnCodeString + childNode.Attributes["dsc"].Value + "\r\n";
                        VoucherNum = PublicFuction.CNullToStr(childNode.Attributes["voucher_id"].Value);
                    }
                    else 
                    {
                        XmlNode returnCodeNode = childNode.SelectSingleNode("resultcode");
                        if (returnCodeNode != null)
                        {
                            string returnCode = returnCodeNode.InnerText;
                            #region 写ResultCode
                            try
                            {
                                // Only a negative integer replaces the "1" default. Zero, positive
                                // values and non-numeric text are all ignored, so one failing
                                // child in a batch is enough to mark the whole reply as failed.
                                if (Convert.ToInt32(returnCode) < 0)
                                {
                                    ResultCodeString = returnCode;
                                }
                            }
                            catch
                            {

                            }
                            #endregion
                        }
                        XmlNode returnDetailNode = childNode.SelectSingleNode("resultdescription");
                        if (returnDetailNode != null)
                        {
                            ReturnCodeString = ReturnCodeString + returnDetailNode.InnerText + "\r\n";
                        }
                        // The content element holds the voucher identifier returned by the finance
                        // side. If no child has it, VoucherNum stays empty.
                        XmlNode ncVoucherIDNode = childNode.SelectSingleNode("content");
                        if (ncVoucherIDNode != null)
                        {
                            VoucherNum = PublicFuction.CNullToStr(ncVoucherIDNode.InnerText);
                        }
                    }
                }
            }
            ResultCode = ResultCodeString;
            return ReturnCodeString;
        }

        /// <summary>
        /// 获取U8C发送Json数据
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="PrecinctID">管理处ID</param>
        /// <returns></returns>
        public string GetU8CSendJson(DataTable dt,string PrecinctID)
        {
            try
            {
                // Builds one voucher holding a detail line for every row. Header values come from
                // the first row, and the account book and voucher type come from per-precinct
                // settings. Any exception, including a missing column or an unparsable Balance,
                // makes the method return an empty string.
                string strJson = string.Empty;
                DataRow dr = dt.Rows[0];
                List<voucher> VoucherList = new List<voucher>();
                List<details> detailsList = new List<details>();
                List<ass> assList = new List<ass>();
                VoucherU8CSendModel model = new VoucherU8CSendModel();
                voucher voucherModel =   new voucher();
                details detailsModel = new details();
                ass assModel = new ass();
                voucherModel.attachment = "";
                voucherModel.explanation = "";
                voucherModel.hasCashflowModified = "N";
                voucherModel.isdifflag = "false";
                voucherModel.no = "";
                voucherModel.pk_corp = company;
                // The account book code is the precinct's "company" setting with "-0003" appended;
                // a setting of "A01", for example, gives "A01-0003".
                voucherModel.pk_glorgbook = GetSetInfoForPrecinct(PrecinctID, "company") + "-0003";
                voucherModel.pk_prepared = PublicFuction.CNullToStr(dr["EnterUserCode"]);
                voucherModel.pk_vouchertype = GetSetInfoForPrecinct(PrecinctID, "voucher_type");
                voucherModel.prepareddate = PublicFuction.CNullToStr(dr["VoucherDate"]);
                voucherModel.voucherkind = "";
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    detailsModel = new WyglClass.Charge.Entity.details();
                    string debitCode = PublicFuction.CNullToStr(dt.Rows[i]["DebitCode"]);
                    string creditCode = PublicFuction.CNullToStr(dt.Rows[i]["CreditCode"]);
                    // Balance is parsed from the cell's text, so a DBNull cell gives an empty
                    // string and makes decimal.Parse throw into the catch.
                    decimal balance = decimal.Parse(dt.Rows[i]["Balance"].ToString());
                    // A row with both codes is written with both amounts set, and because the
                    // debit check runs second, pk_accsubj ends up as the debit code. For example,
                    // Balance 100.50 with CreditCode "2202" and an empty DebitCode gives
                    // creditamount "100.50", an empty debitamount, and pk_accsubj "2202".
                    if (!string.IsNullOrEmpty(creditCode))
                    {
                        detailsModel.creditamount = balance + "";
                        detailsModel.localcreditamount = balance + "";
                        detailsModel.pk_accsubj = creditCode;
                    }
                    else 
                    {
                        detailsModel.creditamount = "";
                        detailsModel.localcreditamount = "";
                    }

                    if (!string.IsNullOrEmpty(debitCode))
                    {
                        detailsModel.debitamount = balance + "";
                        detailsModel.localdebitamount = balance + "";
                        detailsModel.pk_accsubj = debitCode;
                    }
                    else 
                    {
                        detailsModel.debitamount = "";
                        detailsModel.localdebitamount = "";
                    }
                    detailsModel.debitquantity = "";
                    detailsModel.creditquantity = "";
                    // Detail indexes are 1-based and follow the table's row order.
                    detailsModel.detailindex = (i + 1).ToString();
                    detailsModel.excrate2 = "";
                    // Company 295 takes the line explanation from Remark2; every other company
                    // uses Remark.
                    if (SystemCompany.Company.CompanyID == 295)
                    {
                        detailsModel.explanation = PublicFuction.CNullToStr(dt.Rows[i]["Remark2"])??"";
                    }
                    else
                    {
                        detailsModel.explanation = PublicFuction.CNullToStr(dt.Rows[i]["Remark"]) ?? "";
                    }
                    detailsModel.pk_currtype = "CNY";
                    detailsModel.price = "";
                    // The ass list, with a single item, is attached only when the row has an NC
                    // customer code. The item's checktypecode is filled from NC_CustomerName.
                    if (!string.IsNullOrEmpty(PublicFuction.CNullToStr(dt.Rows[i]["NC_CustomerCode"]))) 
                    {
                        assModel = new ass();
                        assModel.checktypecode = PublicFuction.CNullToStr(dt.Rows[i]["NC_CustomerName"]);
                        assModel.checkvaluecode = PublicFuction.CNullToStr(dt.Rows[i]["NC_CustomerCode"]);
                        assList = new List<ass>();
                        assList.Add(assModel);
                        detailsModel.ass = assList;
                    }

                    detailsList.Add(detailsModel);
                }
                voucherModel.details = detailsList;
                VoucherList.Add(voucherModel);
                model.voucher = VoucherList;

                strJson = JsonHelper.ModelToJson<VoucherU8CSendModel>(model);
                return strJson;
            }
            catch (Exception ex)
            {
                return "";
            }
        }

        /// <summary>
        /// 获取U8C收款单Json数据
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        public string GetU8CBillJson(DataTable dt)
        {
            try
            {
                // Each row becomes one parentvo and one children entry, added to two parallel
                // lists, so index i in both lists describes the same row. Any exception makes the
                // method return an empty string.
                string strJson = string.Empty;
                VoucherU8CBillModel voucherModel = new VoucherU8CBillModel();
                U8Cbillvo billvoModel = new U8Cbillvo();
                U8Cparentvo parentvo =  new U8Cparentvo();
                U8Cchildren children = new U8Cchildren();
                List<U8Cparentvo> parentvoList = new List<U8Cparentvo>(); 
                List<U8Cchildren> childrenList = new List<U8Cchildren>();
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    parentvo = new U8Cparentvo();
                    parentvo.zyx1 = PublicFuction.CNullToStr(dt.Rows[i]["HouseName"]);
                    parentvo.hbbm = PublicFuction.CNullToStr(dt.Rows[i]["CustomerName"]);
                    parentvo.pj_num = PublicFuction.CNullToStr(dt.Rows[i]["BillNum"]);
                    parentvo.pj_jsfs = PublicFuction.CNullToStr(dt.Rows[i]["SquareTypeName"]);
                    // The bill type code and business code come from the row's subject columns.
                    parentvo.djlxbm = PublicFuction.CNullToStr(dt.Rows[i]["SubjectCode"]);
                    parentvo.ywbm = PublicFuction.CNullToStr(dt.Rows[i]["SubjectName"]);
                    // zyx3 carries the voucher UUID. GetU8CJsonValue reads it back as the voucher
                    // number when IsBill is nonzero.
                    parentvo.zyx3 = PublicFuction.CNullToStr(dt.Rows[i]["VoucherUUID"]);
                    parentvo.bzbm = "CNY";
                    parentvoList.Add(parentvo);
                    children = new U8Cchildren();

                    children.szxmid = PublicFuction.CNullToStr(dt.Rows[i]["ChargeItemName"]);
                    children.dfbbje = PublicFuction.CNullToStr(dt.Rows[i]["ChargePaid"]);
                    children.dfbbwsje = PublicFuction.CNullToStr(dt.Rows[i]["NotTaxAmount"]);
                    children.scomment = PublicFuction.CNullToStr(dt.Rows[i]["Remark"]);
                    //税率
                    children.sl = PublicFuction.CNullToStr(dt.Rows[i]["TaxRate"]);
                    //含税金额
                    children.dfbbsj = PublicFuction.CNullToStr(dt.Rows[i]["Amount"]);
                    // Every children entry gets zyx1 set to "0".
                    children.zyx1 = "0";
                    //结算日期
                    children.zyx2 = PublicFuction.CNullToStr(dt.Rows[i]["CalcDate"]);
                    childrenList.Add(children);
                }
                billvoModel.parentvo = parentvoList;
                billvoModel.children = childrenList;
                voucherModel.billvo = billvoModel;

                strJson = JsonHelper.ModelToJson<VoucherU8CBillModel>(voucherModel);
                return strJson;
            }
            catch (Exception ex)
            {
                return "";
            }
        }

        /// <summary>
        /// U8C发送接口中
        /// </summary>
        /// <param name="head">请求头</param>
        /// <param name="url"></param>
        /// <param name="json"></param>
        /// <returns></returns>
        public string SendU8CJson(WebHeaderCollection head, string url, string json)
        {
            // The full JSON body is logged. The header values, including any credentials passed in
            // head, are not logged.
            string log = string.Format("财务U8C接口,地址：{0},报文：{1}", url, json);
            InsertSystemLog(log);
            string returnString = string.Empty;
            // 设置参数
            byte[] bs = Encoding.UTF8.GetBytes(json);
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = "POST";
            request.ContentLength = bs.Length;
            request.Accept = "text/html, application/xhtml+xml, */*";
            request.ContentType = "application/json";
            #region sheader信息
            //添加请求头报文
            request.Headers.Add(head);
            #endregion
            using (Stream reqStream = request.GetRequestStream())
            {
                reqStream.Write(bs, 0, bs.Length);
            }
            // GetResponse throws a WebException for error statuses, so the else branch only sees
            // non-200 statuses that come back without an exception. Unlike SendNCXml, the raw
            // reply is returned here, and parsing is left to the caller.
            HttpWebResponse response = (HttpWebResponse)request.GetResponse();
            if (response.StatusCode == HttpStatusCode.OK)
            {
                Stream stream = response.GetResponseStream();
                StreamReader reader = new StreamReader(stream);
                string resposeString = PublicFuction.CNullToStr(reader.ReadToEnd());
                returnString = resposeString;
                log = string.Format("财务U8C接口返回，返回报文:{0}", resposeString);
                InsertSystemLog(log);
                stream.Close();
            }
            else
            {
                string msg = string.Format("发送失败， HTTP错误码： {0}", response.StatusCode);
                returnString = msg;
            }
            return returnString;
        }

        /// <summary>
        /// U8C删除凭证
        /// </summary>
        /// <param name="dt">数据</param>
        /// <param name="VoucherBatchID">凭证批次ID</param>
        /// <param name="ResultCode">返回代码</param>
        /// <returns></returns>
        public string SendU8CDeleteJson(DataTable dt, int VoucherBatchID, out string ResultCode)
        {
            // Deletes a voucher through two JSON calls. First the voucher whose number range
            // covers just NCVoucherNo is deleted. Then, if system parameter 10000000/168 equals 1
            // and that call succeeded, the receipt bill numbered NCVoucherID is deleted too. Both
            // URLs are built on system parameter 10000000/160. Exceptions become ResultCode "-1"
            // with the exception message.
            string ReturnCodeString = string.Empty;
            string VoucherNum = string.Empty;
            bool IsDeleteResult = (PublicFuction.CNullToInt(new SystemParamValue().GetParamValue(10000000L, 168)) == 1 ? true : false);
            try
            {
                string VoucherDeleteUrl = PublicFuction.CNullToStr(new SystemParamValue().GetParamValue(10000000L, 160));

                
                string NCVoucherNo = PublicFuction.CNullToStr(dt.Rows[0]["NCVoucherNo"]);//NC凭证号
                string NC_UserCode = PublicFuction.CNullToStr(dt.Rows[0]["NC_UserCode"]);//NC制单人代码
                string NCVoucherCode = PublicFuction.CNullToStr(dt.Rows[0]["NC_VoucherCode"]);//NC账套代码
                //先传JSON找到我的凭证唯一ID
                string returnJson = "";
                // no_from and no_to are both NCVoucherNo, so the query matches that single voucher
                // number within the account book NCVoucherCode.
                returnJson = JsonHelper.ModelToJson<VoucherU8CDeleteModel>(new VoucherU8CDeleteModel
                {
                    no_from = NCVoucherNo,
                    no_to = NCVoucherNo,
                    page_now = "1",
                    page_size = "10",
                    pk_casher = "",
                    pk_checked = "",
                    pk_glorgbook = NCVoucherCode,
                    pk_manager = "",
                    pk_prepared = "",
                    pk_system = "",
                    pk_vouchertype = "",
                    prepareddate_from = "",
                    prepareddate_to = ""
                });


                string _NCUserCode = PublicFuction.CNullToStr(new SystemParamValue().GetParamValue(30352007051L, 3));
                String _NCUserPwd = PublicFuction.CNullToStr(new SystemParamValue().GetParamValue(30352007051L, 4));
                // System parameter 10000000/162 supplies the system header. The same header set is
                // reused for both delete calls.
                string U8CSystemModule = PublicFuction.CNullToStr(new SystemParamValue().GetParamValue(10000000L, 162));

                WebHeaderCollection myWebHead = new WebHeaderCollection();
                myWebHead.Add("trantype", "code");
                myWebHead.Add("system", U8CSystemModule);
                myWebHead.Add("usercode", _NCUserCode);
                myWebHead.Add("password", _NCUserPwd);

                string returnJson1 = SendU8CJson(myWebHead, VoucherDeleteUrl+"/u8cloud/api/gl/voucher/delete", returnJson);
                // IsDelete = 1, so on success ResultCode is "1", and the reply's data text becomes
                // the returned message.
                ReturnCodeString = GetU8CJsonValue(returnJson1, 1, 0, out ResultCode, out VoucherNum);
                //U8C凭证删除成功后删除收款记录
                if (PublicFuction.CNullToInt(ResultCode) > 0 && IsDeleteResult == true)
                {
                    string voucherNoID = PublicFuction.CNullToStr(dt.Rows[0]["NCVoucherID"]);
                    VoucherU8CBillDeleteModel deleteBillModel = new VoucherU8CBillDeleteModel();
                    U8Cdeleteinfo deleteModel = new U8Cdeleteinfo();
                    U8Cqueryinfo queryModel = new U8Cqueryinfo();
                    deleteModel.coperator = NC_UserCode;
                    deleteModel.date_delete = "";
                    queryModel.deptid = "";
                    queryModel.djbh_from = voucherNoID;
                    queryModel.djbh_to = voucherNoID;
                    queryModel.djrq_from = "";
                    queryModel.djrq_to = "";
                    queryModel.djzt = "";
                    queryModel.dwbm = company;
                    queryModel.hbbm = "";
                    queryModel.lrr = "";
                    queryModel.page_now = "1";
                    queryModel.page_size = "10";
                    queryModel.shr = "";
                    queryModel.wldx = "";
                    queryModel.ywybm = "";
                    deleteBillModel.deleteinfo = deleteModel;
                    deleteBillModel.queryinfo = queryModel;
                    deleteBillModel.trantype = "code";
                    returnJson = JsonHelper.ModelToJson<VoucherU8CBillDeleteModel>(deleteBillModel);
                    // The reply to the receipt deletion is not parsed. ResultCode and the returned
                    // message reflect the voucher deletion alone.
                    SendU8CJson(myWebHead, VoucherDeleteUrl+"/u8cloud/api/arap/sk/delete", returnJson);
                }
            }
            catch (Exception ex)
            {
                ResultCode = "-1";
                ReturnCodeString = ex.Message;
            }
            return ReturnCodeString;
        }

        /// <summary>
        /// 获取U8C返回值
        /// </summary>
        /// <param name="ReturnJson">返回json</param>
        /// <param name="IsDelete">是否删除</param>
        /// <param name="IsBill">是否收款单</param>
        /// <param name="ResultCode">返回状态码</param>
        /// <param name="VoucherNum">返回凭证号</param>
        /// <returns></returns>
        public string GetU8CJsonValue(string ReturnJson, int IsDelete, int IsBill, out string ResultCode, out string VoucherNum)
        {
            // Maps a reply to a message, a ResultCode and a VoucherNum. An empty reply or any
            // exception gives "-1". A reply whose status is not "success" gives its errorcode and
            // errormsg. A successful reply gives "1".
            string isSucceed = "";
            try
            {
                if (string.IsNullOrEmpty(ReturnJson))
                {
                    ResultCode = "-1";
                    VoucherNum = "";
                    isSucceed = "返回json为空！";
                    return isSucceed;
                }
                U8CReturn u8cReturn;//u8c返回基类
                u8cReturn = JsonConvert.DeserializeObject<U8CReturn>(ReturnJson);//json转换
                if (u8cReturn.status == "success")
                {
                    if (IsDelete == 0)
                    {
                        // For sends, data is itself a JSON array string. Only the first element is
                        // read, so an empty array throws, and the catch turns it into "-1".
                        List<JObject> nccBillList = JsonConvert.DeserializeObject<List<JObject>>(u8cReturn.data);
                        ResultCode = "1";
                        if (IsBill == 0)
                        {
                            VoucherNum = PublicFuction.CNullToStr(nccBillList[0]["no"]);
                        }
                        else 
                        {
                            // For receipt bills, the voucher number is the zyx3 value that
                            // GetU8CBillJson filled with the voucher UUID.
                            VoucherNum = PublicFuction.CNullToStr(nccBillList[0]["parentvo"]["zyx3"]);
                        }
                        
                        isSucceed = "发送成功！";
                    }
                    else
                    {
                        ResultCode = "1";
                        // For deletions there is no voucher number, so taskNumber is returned in
                        // its place, and data becomes the message.
                        VoucherNum = u8cReturn.taskNumber;
                        isSucceed = u8cReturn.data;
                    }
                }
                else
                {
                    ResultCode = u8cReturn.errorcode;
                    VoucherNum = "";
                    isSucceed = u8cReturn.errormsg;
                }
            }
            catch (Exception ex)
            {
                ResultCode = "-1";
                VoucherNum = "";
                isSucceed = "返回异常："+ex.Message;
            }
            return isSucceed;
        }

        /// <summary>
        /// 获取NC数据
        /// </summary>
        /// <param name="Flag">1：组织 2：部门 3：结算方式 4：收支项目 5：客户 6：银行账号 7：项目 </param>
        /// <returns></returns>
        public static List<DetailData> GetNCData(int Flag,string cw_CompanyCode,string condition)
        {
            // Builds a lookup URL of the form base/endpoint?name=json, where the base is system
            // parameter 30320002/1. The JSON is made by GetUrlParam. For example, Flag 2 with
            // company "01" and condition "A" requests
            // base/mappOrgdept?orgdept={"parm1":"01","parm2":"A"}. Any exception is logged, and
            // the method returns the list built so far, which is empty.
            List<DetailData> ListResult = new List<DetailData>();
            string url = string.Empty;
            try
            {
                DBAccessPageUrl dataCon = new DBAccessPageUrl();
                string connectString = dataCon.GetMainServer();
                // The connection is passed to getParamValue so the setting is read from the main
                // server's database.
                System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(connectString);
                SystemParamValue paramvalue = new SystemParamValue();
                string baseUrl = paramvalue.getParamValue(conn, "30320002", "1").ToString();
                if (string.IsNullOrEmpty(baseUrl))
                {
                    return ListResult;
                }
                string param = string.Empty;
                switch (Flag)
                {
                    case 1:
                        url = "mappOrgs";
                        // Flags 1 and 3 use the one-level form, which carries only the condition.
                        param = "orgs="+GetUrlParam(1,"", condition);
                        break;
                    case 2:
                        url = "mappOrgdept";
                        param = "orgdept=" + GetUrlParam(2, cw_CompanyCode, condition);
                        break;
                    case 3:
                        url = "mappBalatype";
                        param = "balatype=" + GetUrlParam(1, "", condition);
                        break;
                    case 4:
                        url = "mappInoutbusi";
                        // Flag 4 uses the two-level form but passes an empty company code, so
                        // parm1 is always empty for this lookup.
                        param = "inoutbusi=" + GetUrlParam(2, "", condition);
                        break;
                    case 5:
                        url = "mappCustomerInfo";
                        param = "customerinfo=" + GetUrlParam(2, cw_CompanyCode, condition);
                        break;
                    case 6:
                        url = "mappBankaccbas";
                        param = "bankaccbas=" + GetUrlParam(2, cw_CompanyCode, condition);
                        break;
                    case 7:
                        url = "mappProjectInfo";
                        param = "projectinfo=" + GetUrlParam(2, cw_CompanyCode, condition);
                        break;
                }
                ListResult = GetResonseData(baseUrl + "/" + url + "?"+ param);

            }
            catch (Exception ex)
            {
                dbLog.LogException("NC接口数据(GetPostData):", ex);
            }
            return ListResult;
        }

        /// <summary>
        /// 获取NC数据
        /// </summary>
        /// <param name="Flag">1：组织 2：部门</param>
        /// <returns></returns>
        public static List<DetailData> GetNCData(int Flag, string condition)
        {
            // The second overload handles only Flag 1 (organisations) and Flag 2 (departments). It
            // posts to fixed service paths under the same base URL, and the reply is a JSON array
            // that is deserialized into DetailData.
            List<DetailData> ListResult = new List<DetailData>();
            string url = string.Empty;
            try
            {
                SystemParamValue paramvalue = new SystemParamValue();
                string baseUrl = paramvalue.getParamValue("30320002", "1");
                if (string.IsNullOrEmpty(baseUrl))
                {
                    return ListResult;
                }

                switch (Flag)
                {
                    case 1:
                        url = "/service/queryorg";
                        break;
                    case 2:
                        url = "/service/querydept";
                        break;
                }
                // Each Flag value has its own cache key, "NCCDetailData" plus the Flag. An empty condition always
                // forces a fresh request. Otherwise the cached text is used whenever it exists.
                string obj = PublicFuction.CNullToStr(System.Web.HttpRuntime.Cache.Get("NCCDetailData" + Flag));
                // On a cache miss, or when condition is empty, the service is called again. The
                // condition itself is never sent; it only decides whether the cache may be used.
                if (string.IsNullOrEmpty(condition) || string.IsNullOrEmpty(obj))
                {
                    obj = GetPostData(baseUrl + url);
                }
                if (!string.IsNullOrEmpty(obj))
                {
                    // Every non-empty result is written back to the cache without an expiry, so a
                    // fresh fetch replaces the earlier text for that Flag.
                    System.Web.HttpRuntime.Cache.Insert("NCCDetailData" + Flag, obj);
                    ListResult = JsonConvert.DeserializeObject<List<DetailData>>(obj);
                }
            }
            catch (Exception ex)
            {
                dbLog.LogException("NC接口数据(GetPostData):", ex);
            }
            return ListResult;
        }

        /// <summary>
        /// 获取Url参数
        /// </summary>
        /// <param name="flag">1：一级 2：二级</param>
        /// <param name="cw_CompanyCode"></param>
        /// <param name="condition"></param>
        /// <returns></returns>
        private static string GetUrlParam(int flag, string cw_CompanyCode, string condition)
        {
            // Builds the JSON text embedded in the lookup query string, with values inserted
            // as-is. For example, flag 1 with condition "X" gives {"parm1":"X"}, and flag 2 with
            // company "01" and condition "X" gives {"parm1":"01","parm2":"X"}.
            string param = string.Empty;
            if (flag == 1)
            {
                param = "{\"parm1\":\"" + condition + "\"}";
            }
            else 
            {
                param = "{\"parm1\":\"" + cw_CompanyCode + "\",\"parm2\":\"" + condition + "\"}";
            }
            return param;
        }


        /// <summary>
        /// NC设置生成凭证方式（外观凭证）
        /// </summary>
        /// <returns></returns>
        public static ReturnCode SaveNcInterface(Hashtable ht, string bankList,string posList,string disCountList)
        {
            // The hashtable entries become procedure parameters. The current user's ID and the
            // three list strings are added to them, and Charge_Interface_NC_Save performs the
            // save. Its ReturnCode is returned unchanged.
            ReturnCode _returncode = new ReturnCode();
            ParameterList pl = PublicFunction.Hashtable2Pl(ht);
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            pl.addParameter("@BankList", SqlDbType.VarChar, 0, bankList);
            pl.addParameter("@PosList", SqlDbType.VarChar, 0, posList);
            pl.addParameter("@DisCountList", SqlDbType.VarChar, 0, disCountList);
            _returncode = COSystemLib.DataSource.RunProc("Charge_Interface_NC_Save", pl);
            return _returncode;
        }

    }


}
