/*
 * Pushes signed sales contracts and sales workflow records of task types 2 to 9 to a remote
 * archive service, then records the outcome on each source row. Each push first reads an on/off
 * switch and its endpoints from system parameters. It then selects candidate rows whose
 * DocumentPushState is 0 or 2, logs in once for a token, builds a JSON payload by string
 * concatenation with links to the approval PDF and attachments, and posts it as a multipart form.
 * A success sets state 1, which removes the row from every later selection; a reported failure
 * sets state 2, which keeps the row eligible for another run. AutoDocumentPush drives the batch
 * variants from a parameter table, and each remote call and its outcome is written to
 * System_OperationLog with the token and password masked.
 */
using System;
using System.Linq;
using System.Text;
using COSystemLib.Base;
using COSystemLib.Ado;
using System.Web;
using System.Data;
using System.Net;
using System.IO;
using System.Collections.Specialized;
using Newtonsoft.Json;
namespace Obtelix.Sales
{
    /// <summary>
    /// 容方对接接口
    /// </summary>
    public class RFInterface
    {
        /// <summary>
        /// 容方接口登陆
        /// </summary>
        /// <returns></returns>
        public string LoginInderface()
        {
            // Returns the access token, or an empty string on any failure; every caller treats an
            // empty return as a failed login and stops before pushing anything. The token is not
            // cached, so each push method requests a fresh one.
            string Token = "";
            SystemParamValue psv = new SystemParamValue();
            // Settings group 250597 holds all of the remote credentials: slot 2 is the user name,
            // slot 3 the password, and slot 4 the API base URL.
            string UserName = psv.getParamValue("250597", "2");
            string PassWord = psv.getParamValue("250597", "3");
            // The base URL is joined directly to the endpoint paths here and in the push methods,
            // so it must end with a slash for the final URL to be valid.
            string ServerURL = psv.getParamValue("250597", "4");
            // Form-encoded body with fixed client id and scope. The user name and password are
            // URL encoded before they are joined.
            string LoginStr = "uname=" + Uri.EscapeDataString(UserName ?? "") + "&pwd=" + Uri.EscapeDataString(PassWord ?? "") + "&clientId=crm&scope=crm";
            // A separate copy built only for logging, so the password never reaches
            // System_OperationLog. The user name is logged in its raw, unencoded form.
            string LogLoginStr = "uname=" + UserName + "&pwd=******&clientId=crm&scope=crm";
            string context = LoginStr;
            // HttpRequest never throws. On a transport error or a failed status it returns the
            // error text instead of JSON, and that text fails to parse below and ends up in the
            // catch.
            string ret = HttpRequest(context, ServerURL + "oauth2/edm/token/code-auth");
            //返回信息包括登陆是否成功，并且返回相应登陆后的sessionid
            try
            {
                // An empty reply deserializes to null, so reading code throws. Both that case and
                // non-JSON text are handled by the catch, which logs the raw reply.
                RFLoginReturnEntity resRetJson = JsonConvert.DeserializeObject<RFLoginReturnEntity>(ret);
                // A code of 1 is the only value accepted as success. Any other code leaves Token
                // empty even if the reply contains a token.
                if (resRetJson.code == 1)
                {
                    Token = resRetJson.access_token;
                }
                // For a parsed reply only the numeric code is logged. The token itself is never
                // written to the log.
                this.AddOperationLog("[容方接口][登陆] 请求报文：" + LogLoginStr + "，返回结果：" + resRetJson.code);
            }
            catch (System.Exception ex)
            {
                // For an unparsable reply the raw response or error message is logged in place of
                // the code, and the empty token is returned.
                this.AddOperationLog("[容方接口][登陆] 请求报文：" + LogLoginStr + "，返回结果：" + ret);
            }

            return Token;
        }
        /// <summary>
        /// 合同归档接口
        /// </summary>
        public string ContractDocumentInderface(long ContractID)
        {
            // Archives one contract. The return is an empty string when the push succeeded or when
            // the contract was skipped for lacking an approval PDF. Otherwise it is a message: the
            // disabled-switch text, the login failure text, the not-eligible text when the query
            // finds no row, the service's msg on a rejected push, or the raw reply when the reply
            // could not be handled.
            SystemParamValue psv = new SystemParamValue();
            // Slot 1 of group 250597 is the archive switch. Only the exact string "1" enables
            // pushing; an empty or missing value disables it.
            string IsSet = psv.getParamValue("250597", "1");
            if (IsSet != "1")
            {
                return "没有开启归档功能";
            }
            string ExceptionMSG = "";
            // ServerURL is the API base used for login and submit. ServerURL2 is the base for
            // files served over HTTP, including approval PDFs under a PDF/ folder. NetDiskAddr,
            // with a slash appended, is the base for network-disk files and the BPM attachment
            // handler.
            string ServerURL = psv.getParamValue("250597", "4");
            string ServerURL2 = psv.getParamValue("250597", "5");
            string NetDiskAddr = psv.getParamValue("10000000", "143") + "/";
            //需要归档的合同
            DataTable dt = this.GetContractNeedPush(ContractID);
            if (dt != null && dt.Rows.Count > 0)//合同归档
            {
                //登陆
                string Token = LoginInderface();
                if (Token == "")
                {
                    return "登陆失败";
                }
                // Slot 1 of group 250596 supplies the workItem value sent with this contract. The
                // workflow push reads its value from the same group using the task type as the
                // slot.
                string pContractNumber = psv.getParamValue("250596", "1");//合同编号参数
                for (int j = 0; j < dt.Rows.Count; j++)
                {
                    long ID = COSystemLib.Base.PublicFuction.CNullToInt64(dt.Rows[j]["ID"]);
                    long HouseID = COSystemLib.Base.PublicFuction.CNullToInt64(dt.Rows[j]["HouseID"]);
                    string ResName = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[j]["ResName"]);
                    string HouseName = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[j]["HouseName"]);
                    string PrecinctName = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[j]["PrecinctName"]);
                    Decimal FloorSpace = COSystemLib.Base.PublicFuction.CNullToDec(dt.Rows[j]["FloorSpace"]);
                    Decimal HouseSignPrice = COSystemLib.Base.PublicFuction.CNullToDec(dt.Rows[j]["HouseSignPrice"]);
                    Decimal ActualChargeSum = COSystemLib.Base.PublicFuction.CNullToDec(dt.Rows[j]["ActualChargeSum"]);
                    string CustomerName = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[j]["CustomerName"]);
                    string IDNumber = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[j]["IDNumber"]);
                    string MobilePhone = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[j]["MobilePhone"]);
                    string IsPledge = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[j]["IsPledge"]);
                    string PaidTypeName = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[j]["PaidTypeName"]);
                    string ContractDate = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[j]["ContractDate"]);
                    string ContractUserName = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[j]["ContractUserName"]);

                    long ContractFileID = COSystemLib.Base.PublicFuction.CNullToInt64(dt.Rows[j]["ContractFileID"]);
                    long ContractApproveTaskID = COSystemLib.Base.PublicFuction.CNullToInt64(dt.Rows[j]["ContractApproveTaskID"]);

                    // Example: a HouseName of "P->B->R" becomes "P-B-R". Only the '>' characters
                    // are removed, so the dashes stay and the name remains readable as a label.
                    string ContractName = HouseName.Replace(">", "");//去掉栋座的符号
                    //获取合同附件
                    DataTable FileDt = new DataTable();
                    // Holds comma-joined JSON objects that become the document array. The approval
                    // PDF is not added here; it travels separately as the sheet object.
                    string DocumentDataStr = "";//sheet里必传的是PDF的url，其他附件都放这里
                    #region "附件组装"
                    //合同附件
                    if (ContractFileID > 0)
                    {
                        // Reads the System_File rows for this FileID. A zero or negative ID never
                        // gets here, and the query's own FileID > 0 condition repeats that guard.
                        FileDt = this.GetContractFileList(ContractFileID);
                        if (FileDt != null && FileDt.Rows.Count > 0)
                        {
                            for (int i = 0; i < FileDt.Rows.Count; i++)
                            {
                                string FileName = COSystemLib.Base.PublicFuction.CNullToStr(FileDt.Rows[i]["FileName"]);
                                string ftpUrl = COSystemLib.Base.PublicFuction.CNullToStr(FileDt.Rows[i]["URL"]);
                                string SavePath = COSystemLib.Base.PublicFuction.CNullToStr(FileDt.Rows[i]["SavePath"]);
                                string fileURL = "";
                                // Example: with SavePath set and URL "a/b.pdf", the link is
                                // ServerURL2 + "a/b.pdf". With an empty SavePath it is NetDiskAddr
                                // + "a/b.pdf". In both cases the stored URL is appended exactly as
                                // stored.
                                if (SavePath != "")//有保存路径，表示可以通过http看到内容
                                {
                                    fileURL = ServerURL2 + ftpUrl;
                                }
                                else//没有保存路径的，通过下面的网盘地址访问
                                {
                                    fileURL = NetDiskAddr + ftpUrl;
                                }
                                // The first object is written without a leading comma and later
                                // ones with one, so the joined text forms a valid array body.
                                // Example: two files give {...},{...}.
                                if (DocumentDataStr == "")
                                {
                                    // Contract files carry the contract ID as
                                    // externalDocumentNumber. The approval attachments added below
                                    // carry no external number.
                                    DocumentDataStr = DocumentDataStr + "{\"cm:type\":\"edp:document\",\"cm:name\":\"" + FileName + "\",\"cm:content\":\"" + fileURL + "\",\"edp:typeName\":\"房产销售合同\",\"edp:externalDocumentNumber\":\"" + ID + "\"}";
                                }
                                else
                                {
                                    DocumentDataStr = DocumentDataStr + ",{\"cm:type\":\"edp:document\",\"cm:name\":\"" + FileName + "\",\"cm:content\":\"" + fileURL + "\",\"edp:typeName\":\"房产销售合同\",\"edp:externalDocumentNumber\":\"" + ID + "\"}";
                                }
                            }
                        }
                    }


                    //审批单pdf 
                    string SheetDataStr = "";
                    // A contract without an approval task gets neither a sheet nor approval
                    // attachments, but it is still pushed with whatever contract files it has.
                    if (ContractApproveTaskID > 0)
                    {
                        // GetTaskPDFURL returns "" when the task has no converted archive or when
                        // the archived file is missing on this server's disk.
                        string PDFURL = GetTaskPDFURL(Convert.ToInt32(ContractApproveTaskID));
                        // An empty PDF URL ends this iteration. Nothing is posted, no push state
                        // is written and nothing is logged, so the contract stays in state 0 or 2
                        // and is selected again on the next run.
                        if (PDFURL != "") { PDFURL = ServerURL2 + "PDF/" + PDFURL; }
                        else { continue; }
                        // Always true at this point, because an empty URL has already left this
                        // iteration.
                        if (PDFURL != "")
                        {
                            // Starts with a comma because it is appended after the closing bracket
                            // of the document array. The resulting object looks like
                            // {"property":...,"document":[...],"sheet":{...}}.
                            SheetDataStr = ",\"sheet\":{ \"cm:type\":\"edp:document\",\"cm:name\":\"" + ContractName + "-签约审批单.pdf\",\"cm:content\":\"" + PDFURL + "\",\"edp:typeName\":\"签约审批单\"}";
                        }
                        //审批单附件
                        FileDt = new DataTable();
                        // Approval attachments are appended after the contract files, so the
                        // document array lists contract files first.
                        FileDt = this.GetTaskAttachment(Convert.ToInt32(ContractApproveTaskID));
                        if (FileDt != null && FileDt.Rows.Count > 0)
                        {
                            for (int m = 0; m < FileDt.Rows.Count; m++)
                            {
                                string FileID = COSystemLib.Base.PublicFuction.CNullToStr(FileDt.Rows[m]["FileID"]);
                                string FileName = COSystemLib.Base.PublicFuction.CNullToStr(FileDt.Rows[m]["Name"]);
                                string fileURL = "";
                                // NetDiskAddr already ends in a slash. The handler path follows,
                                // with the FileID as the raw query string.
                                fileURL = NetDiskAddr + "BPMSite/Attachment/default.ashx?" + FileID;
                                if (DocumentDataStr == "")
                                {
                                    DocumentDataStr = DocumentDataStr + "{\"cm:type\":\"edp:document\",\"cm:name\":\"" + FileName + "\",\"cm:content\":\"" + fileURL + "\",\"edp:typeName\":\"CRM附件\"}";
                                }
                                else
                                {
                                    DocumentDataStr = DocumentDataStr + ",{\"cm:type\":\"edp:document\",\"cm:name\":\"" + FileName + "\",\"cm:content\":\"" + fileURL + "\",\"edp:typeName\":\"CRM附件\"}";
                                }
                            }
                        }
                    }
                    #endregion
                    #region "合同数据"
                    string bd = HouseName;
                    // Splits the name on "->" to build a folder path that leaves out the last
                    // segment. Example: "P->B->R" gives ["P","B","R"], and the loop takes the
                    // first two to make "/P/B". A name with no "->" gives one segment and an empty
                    // path.
                    string[] strDong = bd.Split(new string[] { "->" }, StringSplitOptions.RemoveEmptyEntries);
                    string fullPath = "";
                    // For an empty HouseName the split yields an empty array, so the upper bound
                    // is -1 and the loop body never runs.
                    for (int gg = 0; gg < strDong.Length - 1; gg++)
                    {
                        if (!"".Equals(strDong[gg]))
                        {
                            fullPath = fullPath + "/" + strDong[gg];
                        }
                    }
                    //合同数据组装
                    string DataStr = "{\"property\":{\"system\":\"CRM\",\"workItem\":\"" + pContractNumber + "\",\"name\":\"" + ContractName + "签约信息" + "\",\"date\":\"" + System.DateTime.Now.ToString("yyyy.MM.dd") + "\",\"dataListItem\":[{\"dataListPath\":\"" + fullPath + "\",\"dataListItemName\":\"" + ResName + "\",\"edp:dataListItemType\":\"edc:estate\",\"edc:estateProject\":\"" + PrecinctName + "\",\"edc:estateRoom\":\"" + ResName + "\",\"edc:estateFloorArea\":\"" + FloorSpace + "\",\"edc:estateUnitPrice\":\"" + HouseSignPrice + "\",\"edc:estateContractAmount\":\"" + ActualChargeSum + "\",\"edc:estateClientName\":\"" + CustomerName + "\",\"edc:estateClientID\":\"" + IDNumber + "\",\"edc:estateClientPhone\":\"" + MobilePhone + "\",\"edc:estateGongdi\":\"" + IsPledge + "\",\"edc:estatePaymentMode\":\"" + PaidTypeName + "\",\"edc:estateContractDate\":\"" + ContractDate + "\",\"edc:estateAgent\":\"" + ContractUserName + "\"}]},\"document\": [" + DocumentDataStr + "]" + SheetDataStr + "}";
                    #endregion
                    // The service receives three form fields. token and data carry the values
                    // built above, and file is always sent empty.
                    NameValueCollection nvc = new NameValueCollection();
                    nvc.Add("token", Token);
                    nvc.Add("data", DataStr);
                    nvc.Add("file", "");//file传空
                    // The log copy replaces the token with asterisks but keeps the full data
                    // payload, so a rejected push can be checked against what was actually sent.
                    string logStr = "token=******&data=" + DataStr + "&file=";
                    // Uses the same base URL as login. Like HttpRequest, this call returns error
                    // text rather than throwing.
                    string rets = HttpRequestForFile(nvc, ServerURL + "s/udf/data/submit");
                    try
                    {
                        RFReturnEntity resRetJson = JsonConvert.DeserializeObject<RFReturnEntity>(rets);
                        //成功
                        if (resRetJson.success)
                        {
                            // State 1 excludes the contract from every eligibility query from now
                            // on. The service's data.id is stored as DocumentPushID.
                            this.UpdatetContractPushStatus(ID, 1, "归档成功", resRetJson.data.id);
                        }
                        else
                        {
                            // State 2 keeps the contract eligible for the next run. The service's
                            // message becomes both the stored remark and this method's return
                            // value.
                            this.UpdatetContractPushStatus(ID, 2, resRetJson.msg, "");
                            ExceptionMSG = resRetJson.msg;
                        }
                        this.AddOperationLog("[容方接口][合同归档] 请求报文：" + logStr + "，返回结果：" + resRetJson.success + "-" + resRetJson.code + resRetJson.msg);
                    }
                    catch (System.Exception ex)
                    {
                        // Reached on an unparsable reply or on any exception raised while handling
                        // a parsed one. The contract's push state is left as it was, and the raw
                        // reply becomes the return value.
                        this.AddOperationLog("[容方接口][合同归档] 请求报文：" + logStr + "，返回结果：" + rets);
                        ExceptionMSG = rets;
                    }
                }
            }
            else
            {
                // Only reached when the query returned no row. Login has not been attempted in
                // this case.
                ExceptionMSG = "当前合同不符合归档条件";
            }
            // Because at most one contract is processed, this holds that contract's error text, or
            // "" when it succeeded or was skipped.
            return ExceptionMSG;
        }
        /// <summary>
        /// 项目合同归档接口
        /// </summary>
        public string ContractDocumentInderfaceByPrecinct(long PrecinctID)
        {
            // Applies the single-contract push to every eligible contract of one project
            // (PrecinctID), with the same payload, status updates and logging. ExceptionMSG keeps
            // only the most recent failure text, and a later success does not clear it. A
            // non-empty return therefore shows that something failed, but not which row or how
            // many.
            SystemParamValue psv = new SystemParamValue();
            string IsSet = psv.getParamValue("250597", "1");
            if (IsSet != "1")
            {
                return "没有开启归档功能";
            }
            string ExceptionMSG = "";
            string ServerURL = psv.getParamValue("250597", "4");
            string ServerURL2 = psv.getParamValue("250597", "5");
            string NetDiskAddr = psv.getParamValue("10000000", "143") + "/";
            //需要归档的合同
            DataTable dt = this.GetContractNeedPushByPrecinct(PrecinctID);
            //登陆
            string Token = LoginInderface();
            if (Token == "")
            {
                return "登陆失败";
            }
            if (dt != null && dt.Rows.Count > 0)//合同归档
            {
                // A single workItem value is shared by all contracts pushed in this run.
                string pContractNumber = psv.getParamValue("250596", "1");//合同编号参数
                for (int j = 0; j < dt.Rows.Count; j++)
                {
                    long ID = COSystemLib.Base.PublicFuction.CNullToInt64(dt.Rows[j]["ID"]);
                    long HouseID = COSystemLib.Base.PublicFuction.CNullToInt64(dt.Rows[j]["HouseID"]);
                    string ResName = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[j]["ResName"]);
                    string HouseName = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[j]["HouseName"]);
                    string PrecinctName = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[j]["PrecinctName"]);
                    Decimal FloorSpace = COSystemLib.Base.PublicFuction.CNullToDec(dt.Rows[j]["FloorSpace"]);
                    Decimal HouseSignPrice = COSystemLib.Base.PublicFuction.CNullToDec(dt.Rows[j]["HouseSignPrice"]);
                    Decimal ActualChargeSum = COSystemLib.Base.PublicFuction.CNullToDec(dt.Rows[j]["ActualChargeSum"]);
                    string CustomerName = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[j]["CustomerName"]);
                    string IDNumber = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[j]["IDNumber"]);
                    string MobilePhone = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[j]["MobilePhone"]);
                    string IsPledge = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[j]["IsPledge"]);
                    string PaidTypeName = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[j]["PaidTypeName"]);
                    string ContractDate = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[j]["ContractDate"]);
                    string ContractUserName = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[j]["ContractUserName"]);

                    long ContractFileID = COSystemLib.Base.PublicFuction.CNullToInt64(dt.Rows[j]["ContractFileID"]);
                    long ContractApproveTaskID = COSystemLib.Base.PublicFuction.CNullToInt64(dt.Rows[j]["ContractApproveTaskID"]);

                    // Example: "P->B->R" becomes "P-B-R". This name is also used for the approval
                    // PDF file name.
                    string ContractName = HouseName.Replace(">", "");//去掉栋座的符号
                    //获取合同附件
                    DataTable FileDt = new DataTable();
                    string DocumentDataStr = "";//sheet里必传的是PDF的url，其他附件都放这里
                    #region "附件组装"
                    //合同附件
                    if (ContractFileID > 0)
                    {
                        FileDt = this.GetContractFileList(ContractFileID);
                        if (FileDt != null && FileDt.Rows.Count > 0)
                        {
                            for (int i = 0; i < FileDt.Rows.Count; i++)
                            {
                                string FileName = COSystemLib.Base.PublicFuction.CNullToStr(FileDt.Rows[i]["FileName"]);
                                string ftpUrl = COSystemLib.Base.PublicFuction.CNullToStr(FileDt.Rows[i]["URL"]);
                                string SavePath = COSystemLib.Base.PublicFuction.CNullToStr(FileDt.Rows[i]["SavePath"]);
                                string fileURL = "";
                                // The choice between the HTTP base and the network-disk base is
                                // made per file, so one contract can mix both kinds of link.
                                if (SavePath != "")//有保存路径，表示可以通过http看到内容
                                {
                                    fileURL = ServerURL2 + ftpUrl;
                                }
                                else//没有保存路径的，通过下面的网盘地址访问
                                {
                                    fileURL = NetDiskAddr + ftpUrl;
                                }
                                if (DocumentDataStr == "")
                                {
                                    DocumentDataStr = DocumentDataStr + "{\"cm:type\":\"edp:document\",\"cm:name\":\"" + FileName + "\",\"cm:content\":\"" + fileURL + "\",\"edp:typeName\":\"房产销售合同\",\"edp:externalDocumentNumber\":\"" + ID + "\"}";
                                }
                                else
                                {
                                    DocumentDataStr = DocumentDataStr + ",{\"cm:type\":\"edp:document\",\"cm:name\":\"" + FileName + "\",\"cm:content\":\"" + fileURL + "\",\"edp:typeName\":\"房产销售合同\",\"edp:externalDocumentNumber\":\"" + ID + "\"}";
                                }
                            }
                        }
                    }

                    //审批单pdf 
                    string SheetDataStr = "";
                    // Contracts without an approval task are pushed without a sheet.
                    if (ContractApproveTaskID > 0)
                    {
                        string PDFURL = GetTaskPDFURL(Convert.ToInt32(ContractApproveTaskID));
                        // A contract whose PDF cannot be found is skipped without a status update
                        // or log entry. The loop moves on to the remaining contracts.
                        if (PDFURL != "") { PDFURL = ServerURL2 + "PDF/" + PDFURL; }
                        else { continue; }
                        if (PDFURL != "")
                        {
                            SheetDataStr = ",\"sheet\":{ \"cm:type\":\"edp:document\",\"cm:name\":\"" + ContractName + "-签约审批单.pdf\",\"cm:content\":\"" + PDFURL + "\",\"edp:typeName\":\"签约审批单\"}";
                        }
                        //审批单附件
                        FileDt = new DataTable();
                        // Attachments are read through GetTaskAttachment, keyed by the contract's
                        // approval task.
                        FileDt = this.GetTaskAttachment(Convert.ToInt32(ContractApproveTaskID));
                        if (FileDt != null && FileDt.Rows.Count > 0)
                        {
                            for (int m = 0; m < FileDt.Rows.Count; m++)
                            {
                                string FileID = COSystemLib.Base.PublicFuction.CNullToStr(FileDt.Rows[m]["FileID"]);
                                string FileName = COSystemLib.Base.PublicFuction.CNullToStr(FileDt.Rows[m]["Name"]);
                                string fileURL = "";
                                fileURL = NetDiskAddr + "/BPMSite/Attachment/default.ashx?" + FileID;
                                if (DocumentDataStr == "")
                                {
                                    DocumentDataStr = DocumentDataStr + "{\"cm:type\":\"edp:document\",\"cm:name\":\"" + FileName + "\",\"cm:content\":\"" + fileURL + "\",\"edp:typeName\":\"CRM附件\"}";
                                }
                                else
                                {
                                    DocumentDataStr = DocumentDataStr + ",{\"cm:type\":\"edp:document\",\"cm:name\":\"" + FileName + "\",\"cm:content\":\"" + fileURL + "\",\"edp:typeName\":\"CRM附件\"}";
                                }
                            }
                        }
                    }
                    #endregion
                    #region "合同数据"
                    string bd = HouseName;
                    string[] strDong = bd.Split(new string[] { "->" }, StringSplitOptions.RemoveEmptyEntries);
                    string fullPath = "";
                    // Example: "P->B->R" gives the path "/P/B"; a single-segment name gives "".
                    for (int gg = 0; gg < strDong.Length - 1; gg++)
                    {
                        if (!"".Equals(strDong[gg]))
                        {
                            fullPath = fullPath + "/" + strDong[gg];
                        }
                    }
                    //合同数据组装
                    string DataStr = "{\"property\":{\"system\":\"CRM\",\"workItem\":\"" + pContractNumber + "\",\"name\":\"" + ContractName + "签约信息" + "\",\"date\":\"" + System.DateTime.Now.ToString("yyyy.MM.dd") + "\",\"dataListItem\":[{\"dataListPath\":\"" + fullPath + "\",\"dataListItemName\":\"" + ResName + "\",\"edp:dataListItemType\":\"edc:estate\",\"edc:estateProject\":\"" + PrecinctName + "\",\"edc:estateRoom\":\"" + ResName + "\",\"edc:estateFloorArea\":\"" + FloorSpace + "\",\"edc:estateUnitPrice\":\"" + HouseSignPrice + "\",\"edc:estateContractAmount\":\"" + ActualChargeSum + "\",\"edc:estateClientName\":\"" + CustomerName + "\",\"edc:estateClientID\":\"" + IDNumber + "\",\"edc:estateClientPhone\":\"" + MobilePhone + "\",\"edc:estateGongdi\":\"" + IsPledge + "\",\"edc:estatePaymentMode\":\"" + PaidTypeName + "\",\"edc:estateContractDate\":\"" + ContractDate + "\",\"edc:estateAgent\":\"" + ContractUserName + "\"}]},\"document\": [" + DocumentDataStr + "]" + SheetDataStr + "}";
                    #endregion
                    NameValueCollection nvc = new NameValueCollection();
                    nvc.Add("token", Token);
                    nvc.Add("data", DataStr);
                    nvc.Add("file", "");//file传空
                    string logStr = "token=******&data=" + DataStr + "&file=";
                    // One HTTP request is made per contract, all using the single token obtained
                    // before the loop.
                    string rets = HttpRequestForFile(nvc, ServerURL + "s/udf/data/submit");
                    try
                    {
                        RFReturnEntity resRetJson = JsonConvert.DeserializeObject<RFReturnEntity>(rets);
                        //成功
                        if (resRetJson.success)
                        {
                            // On success the push state becomes 1 and data.id is stored. An
                            // exception thrown while reading data.id is handled by the catch
                            // below.
                            this.UpdatetContractPushStatus(ID, 1, "归档成功", resRetJson.data.id);
                        }
                        else
                        {
                            // On a reported failure the push state becomes 2 and the service
                            // message is kept for the next attempt.
                            this.UpdatetContractPushStatus(ID, 2, resRetJson.msg, "");
                            ExceptionMSG = resRetJson.msg;
                        }
                        this.AddOperationLog("[容方接口][合同归档] 请求报文：" + logStr + "，返回结果：" + resRetJson.success + "-" + resRetJson.code + resRetJson.msg);
                    }
                    catch (System.Exception ex)
                    {
                        this.AddOperationLog("[容方接口][合同归档] 请求报文：" + logStr + "，返回结果：" + rets);
                        // The raw reply overwrites any earlier failure text from this run.
                        ExceptionMSG = rets;
                    }
                }
            }
            else
            {
                // With no eligible rows the return is this message, but only when login has
                // succeeded.
                ExceptionMSG = "当前没有归档条件的合同";
            }
            return ExceptionMSG;
        }
        /// <summary>
        /// 合同归档接口
        /// </summary>
        public string ContractDocumentInderfaceByTopNum(int TopNum)
        {
            // Batch push of up to TopNum eligible contracts across all projects, newest approval
            // task first. AutoDocumentPush calls it with the configured count, and it otherwise
            // behaves like the project-level push, including login before the row check.
            SystemParamValue psv = new SystemParamValue();
            string IsSet = psv.getParamValue("250597", "1");
            if (IsSet != "1")
            {
                return "没有开启归档功能";
            }
            string ExceptionMSG = "";
            string ServerURL = psv.getParamValue("250597", "4");
            string ServerURL2 = psv.getParamValue("250597", "5");
            string NetDiskAddr = psv.getParamValue("10000000", "143") + "/";
            //需要归档的合同
            DataTable dt = this.GetContractNeedPushByTopNum(TopNum);
            //登陆
            string Token = LoginInderface();
            if (Token == "")
            {
                return "登陆失败";
            }
            if (dt != null && dt.Rows.Count > 0)//合同归档
            {
                // A single workItem value is shared by all contracts in the batch.
                string pContractNumber = psv.getParamValue("250596", "1");//合同编号参数
                for (int j = 0; j < dt.Rows.Count; j++)
                {
                    long ID = COSystemLib.Base.PublicFuction.CNullToInt64(dt.Rows[j]["ID"]);
                    long HouseID = COSystemLib.Base.PublicFuction.CNullToInt64(dt.Rows[j]["HouseID"]);
                    string ResName = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[j]["ResName"]);
                    string HouseName = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[j]["HouseName"]);
                    string PrecinctName = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[j]["PrecinctName"]);
                    Decimal FloorSpace = COSystemLib.Base.PublicFuction.CNullToDec(dt.Rows[j]["FloorSpace"]);
                    Decimal HouseSignPrice = COSystemLib.Base.PublicFuction.CNullToDec(dt.Rows[j]["HouseSignPrice"]);
                    Decimal ActualChargeSum = COSystemLib.Base.PublicFuction.CNullToDec(dt.Rows[j]["ActualChargeSum"]);
                    string CustomerName = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[j]["CustomerName"]);
                    string IDNumber = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[j]["IDNumber"]);
                    string MobilePhone = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[j]["MobilePhone"]);
                    string IsPledge = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[j]["IsPledge"]);
                    string PaidTypeName = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[j]["PaidTypeName"]);
                    string ContractDate = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[j]["ContractDate"]);
                    string ContractUserName = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[j]["ContractUserName"]);

                    long ContractFileID = COSystemLib.Base.PublicFuction.CNullToInt64(dt.Rows[j]["ContractFileID"]);
                    long ContractApproveTaskID = COSystemLib.Base.PublicFuction.CNullToInt64(dt.Rows[j]["ContractApproveTaskID"]);

                    // Example: "P->B->R" becomes "P-B-R".
                    string ContractName = HouseName.Replace(">", "");//去掉栋座的符号
                    //获取合同附件
                    DataTable FileDt = new DataTable();
                    string DocumentDataStr = "";//sheet里必传的是PDF的url，其他附件都放这里
                    #region "附件组装"
                    //合同附件
                    if (ContractFileID > 0)
                    {
                        FileDt = this.GetContractFileList(ContractFileID);
                        if (FileDt != null && FileDt.Rows.Count > 0)
                        {
                            for (int i = 0; i < FileDt.Rows.Count; i++)
                            {
                                string FileName = COSystemLib.Base.PublicFuction.CNullToStr(FileDt.Rows[i]["FileName"]);
                                string ftpUrl = COSystemLib.Base.PublicFuction.CNullToStr(FileDt.Rows[i]["URL"]);
                                string SavePath = COSystemLib.Base.PublicFuction.CNullToStr(FileDt.Rows[i]["SavePath"]);
                                string fileURL = "";
                                // Example: an empty SavePath with URL "x.pdf" gives NetDiskAddr +
                                // "x.pdf".
                                if (SavePath != "")//有保存路径，表示可以通过http看到内容
                                {
                                    fileURL = ServerURL2 + ftpUrl;
                                }
                                else//没有保存路径的，通过下面的网盘地址访问
                                {
                                    fileURL = NetDiskAddr + ftpUrl;
                                }
                                if (DocumentDataStr == "")
                                {
                                    DocumentDataStr = DocumentDataStr + "{\"cm:type\":\"edp:document\",\"cm:name\":\"" + FileName + "\",\"cm:content\":\"" + fileURL + "\",\"edp:typeName\":\"房产销售合同\",\"edp:externalDocumentNumber\":\"" + ID + "\"}";
                                }
                                else
                                {
                                    DocumentDataStr = DocumentDataStr + ",{\"cm:type\":\"edp:document\",\"cm:name\":\"" + FileName + "\",\"cm:content\":\"" + fileURL + "\",\"edp:typeName\":\"房产销售合同\",\"edp:externalDocumentNumber\":\"" + ID + "\"}";
                                }
                            }
                        }
                    }


                    //审批单pdf 
                    string SheetDataStr = "";
                    // The sheet and approval attachments are added only when the contract has an
                    // approval task.
                    if (ContractApproveTaskID > 0)
                    {
                        string PDFURL = GetTaskPDFURL(Convert.ToInt32(ContractApproveTaskID));
                        // An empty PDF URL skips this contract. It stays eligible and keeps its
                        // place among the newest rows in the next batch.
                        if (PDFURL != "") { PDFURL = ServerURL2 + "PDF/" + PDFURL; }
                        else { continue; }
                        if (PDFURL != "")
                        {
                            SheetDataStr = ",\"sheet\":{ \"cm:type\":\"edp:document\",\"cm:name\":\"" + ContractName + "-签约审批单.pdf\",\"cm:content\":\"" + PDFURL + "\",\"edp:typeName\":\"签约审批单\"}";
                        }
                        //审批单附件
                        FileDt = new DataTable();
                        FileDt = this.GetTaskAttachment(Convert.ToInt32(ContractApproveTaskID));
                        if (FileDt != null && FileDt.Rows.Count > 0)
                        {
                            for (int m = 0; m < FileDt.Rows.Count; m++)
                            {
                                string FileID = COSystemLib.Base.PublicFuction.CNullToStr(FileDt.Rows[m]["FileID"]);
                                string FileName = COSystemLib.Base.PublicFuction.CNullToStr(FileDt.Rows[m]["Name"]);
                                string fileURL = "";
                                fileURL = NetDiskAddr + "/BPMSite/Attachment/default.ashx?" + FileID;
                                if (DocumentDataStr == "")
                                {
                                    DocumentDataStr = DocumentDataStr + "{\"cm:type\":\"edp:document\",\"cm:name\":\"" + FileName + "\",\"cm:content\":\"" + fileURL + "\",\"edp:typeName\":\"CRM附件\"}";
                                }
                                else
                                {
                                    DocumentDataStr = DocumentDataStr + ",{\"cm:type\":\"edp:document\",\"cm:name\":\"" + FileName + "\",\"cm:content\":\"" + fileURL + "\",\"edp:typeName\":\"CRM附件\"}";
                                }
                            }
                        }
                    }
                    #endregion
                    #region "合同数据"
                    string bd = HouseName;
                    string[] strDong = bd.Split(new string[] { "->" }, StringSplitOptions.RemoveEmptyEntries);
                    string fullPath = "";
                    // The last "->" segment is left out of the path. Example: "P->B->R" gives
                    // "/P/B".
                    for (int gg = 0; gg < strDong.Length - 1; gg++)
                    {
                        if (!"".Equals(strDong[gg]))
                        {
                            fullPath = fullPath + "/" + strDong[gg];
                        }
                    }
                    //合同数据组装
                    string DataStr = "{\"property\":{\"system\":\"CRM\",\"workItem\":\"" + pContractNumber + "\",\"name\":\"" + ContractName + "签约信息" + "\",\"date\":\"" + System.DateTime.Now.ToString("yyyy.MM.dd") + "\",\"dataListItem\":[{\"dataListPath\":\"" + fullPath + "\",\"dataListItemName\":\"" + ResName + "\",\"edp:dataListItemType\":\"edc:estate\",\"edc:estateProject\":\"" + PrecinctName + "\",\"edc:estateRoom\":\"" + ResName + "\",\"edc:estateFloorArea\":\"" + FloorSpace + "\",\"edc:estateUnitPrice\":\"" + HouseSignPrice + "\",\"edc:estateContractAmount\":\"" + ActualChargeSum + "\",\"edc:estateClientName\":\"" + CustomerName + "\",\"edc:estateClientID\":\"" + IDNumber + "\",\"edc:estateClientPhone\":\"" + MobilePhone + "\",\"edc:estateGongdi\":\"" + IsPledge + "\",\"edc:estatePaymentMode\":\"" + PaidTypeName + "\",\"edc:estateContractDate\":\"" + ContractDate + "\",\"edc:estateAgent\":\"" + ContractUserName + "\"}]},\"document\": [" + DocumentDataStr + "]" + SheetDataStr + "}";
                    #endregion
                    NameValueCollection nvc = new NameValueCollection();
                    nvc.Add("token", Token);
                    nvc.Add("data", DataStr);
                    nvc.Add("file", "");//file传空
                    string logStr = "token=******&data=" + DataStr + "&file=";
                    // Each contract is posted separately, so one failure does not stop the batch.
                    string rets = HttpRequestForFile(nvc, ServerURL + "s/udf/data/submit");
                    try
                    {
                        RFReturnEntity resRetJson = JsonConvert.DeserializeObject<RFReturnEntity>(rets);
                        //成功
                        if (resRetJson.success)
                        {
                            // State 1 removes the contract from future batches. This frees its
                            // place in the TOP selection for older eligible contracts.
                            this.UpdatetContractPushStatus(ID, 1, "归档成功", resRetJson.data.id);
                        }
                        else
                        {
                            // State 2 keeps the contract eligible, so it is selected again in the
                            // next batch.
                            this.UpdatetContractPushStatus(ID, 2, resRetJson.msg, "");
                            ExceptionMSG = resRetJson.msg;
                        }
                        this.AddOperationLog("[容方接口][合同归档] 请求报文：" + logStr + "，返回结果：" + resRetJson.success + "-" + resRetJson.code + resRetJson.msg);
                    }
                    catch (System.Exception ex)
                    {
                        this.AddOperationLog("[容方接口][合同归档] 请求报文：" + logStr + "，返回结果：" + rets);
                        // The raw reply is logged and returned. The contract's state is unchanged.
                        ExceptionMSG = rets;
                    }
                }
            }
            else
            {
                ExceptionMSG = "当前没有归档条件的合同";
            }
            return ExceptionMSG;
        }
        /// <summary>
        /// 流程归档接口
        /// </summary>
        /// <param name="TaskType">流程类型</param>
        /// <param name="pTaskID">流程ID</param>
        /// <param name="TopNum">流程类型归档默认条数</param>
        public string FlowDocumentInderface(int TaskType, long pTaskID, int TopNum)
        {

            // Archives workflow records of one task type. With pTaskID > 0 it handles that single
            // task; otherwise it handles the newest TopNum eligible tasks of the type. Types 2 to
            // 9 each map to a label, a source table and a status table. The return follows the
            // contract methods: empty when nothing failed, otherwise the most recent failure text.
            SystemParamValue psv = new SystemParamValue();
            string IsSet = psv.getParamValue("250597", "1");
            if (IsSet != "1")
            {
                return "没有开启归档功能";
            }
            string ExceptionMSG = "";
            string ServerURL = psv.getParamValue("250597", "4");
            string ServerURL2 = psv.getParamValue("250597", "5");
            string NetDiskAddr = psv.getParamValue("10000000", "143") + "/";

            //流程类型
            string sFlowType = "";
            // The label becomes part of the record name, the PDF file name and the sheet's
            // typeName. Any TaskType outside 2 to 9 leaves it empty.
            switch (TaskType)
            {
                case 2:
                    sFlowType = "退房申请审批单";
                    break;
                case 3:
                    sFlowType = "换房申请审批单";
                    break;
                case 4:
                    sFlowType = "更名审批单";
                    break;
                case 5:
                    sFlowType = "延期签约审批单";
                    break;
                case 6:
                    sFlowType = "应收款延期审批单";
                    break;
                case 7:
                    sFlowType = "退预定审批单";
                    break;
                case 8:
                    sFlowType = "合同变更审批单";
                    break;
                case 9:
                    sFlowType = "购房折扣审批单";
                    break;
            }
            //需要归档的流程
            DataTable dt = new DataTable();
            // A task ID takes priority over TopNum; TopNum is used only when no task ID is given.
            if (pTaskID > 0)
            {
                // Both helpers already drop rows whose archived PDF file is missing on this
                // server's disk.
                dt = this.GetFlowNeedPush(TaskType, pTaskID);
            }
            else
            {
                dt = this.GetFlowNeedPushByTaskType(TaskType, TopNum);
            }
            if (dt != null && dt.Rows.Count > 0)//流程归档
            {
                //登陆
                string Token = LoginInderface();
                // As in the single-contract push, login happens only when there are rows to push.
                if (Token == "")
                {
                    return "登陆失败";
                }
                // The slot in group 250596 equals the task type, so each workflow type can have
                // its own workItem value. Contracts use slot 1.
                string pContractNumber = psv.getParamValue("250596", TaskType.ToString()); //单据编号参数按流程类型区分
                for (int j = 0; j < dt.Rows.Count; j++)
                {
                    long TaskID = COSystemLib.Base.PublicFuction.CNullToInt64(dt.Rows[j]["TaskID"]);
                    long HouseID = COSystemLib.Base.PublicFuction.CNullToInt64(dt.Rows[j]["HouseID"]);
                    string ResName = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[j]["ResName"]);
                    string HouseName = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[j]["HouseName"]);
                    string PrecinctName = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[j]["PrecinctName"]);
                    Decimal FloorSpace = COSystemLib.Base.PublicFuction.CNullToDec(dt.Rows[j]["FloorSpace"]);
                    // The relative path of the archived approval PDF, taken from its System_File
                    // row.
                    string URL = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[j]["URL"]);
                    // Example: "P->B->R" becomes "P-B-R".
                    string FlowName = HouseName.Replace(">", "");//去掉栋座的符号

                    #region "附件组装"
                    DataTable FileDt;
                    string DocumentDataStr = "";
                    //审批单附件目前都使用PDF附件
                    string SheetDataStr = "";
                    // Unlike contracts, an empty URL does not skip the record. The record is
                    // pushed without a sheet.
                    if (URL != "")
                    {
                        URL = ServerURL2 + "PDF/" + URL;
                    }
                    if (URL != "")
                    {
                        // Example: with FlowName "P-B-R" and task type 4, the sheet file name is
                        // "P-B-R-" plus the type-4 label plus ".pdf", and the sheet typeName is
                        // that same label.
                        SheetDataStr = ",\"sheet\":{ \"cm:type\":\"edp:document\",\"cm:name\":\"" + FlowName + "-" + sFlowType + ".pdf\",\"cm:content\":\"" + URL + "\",\"edp:typeName\":\"" + sFlowType + "\"}";
                    }
                    //附件
                    FileDt = new DataTable();
                    // Attachments are looked up through GetTaskAttachment using the task's own ID.
                    FileDt = this.GetTaskAttachment(Convert.ToInt32(TaskID));
                    if (FileDt != null && FileDt.Rows.Count > 0)
                    {
                        for (int m = 0; m < FileDt.Rows.Count; m++)
                        {
                            string FileID = COSystemLib.Base.PublicFuction.CNullToStr(FileDt.Rows[m]["FileID"]);
                            string FileName = COSystemLib.Base.PublicFuction.CNullToStr(FileDt.Rows[m]["Name"]);
                            string fileURL = "";
                            // NetDiskAddr ends in a slash, followed by the handler path and the
                            // FileID as the query string.
                            fileURL = NetDiskAddr + "BPMSite/Attachment/default.ashx?" + FileID;
                            if (DocumentDataStr == "")
                            {
                                DocumentDataStr = DocumentDataStr + "{\"cm:type\":\"edp:document\",\"cm:name\":\"" + FileName + "\",\"cm:content\":\"" + fileURL + "\",\"edp:typeName\":\"CRM附件\"}";
                            }
                            else
                            {
                                DocumentDataStr = DocumentDataStr + ",{\"cm:type\":\"edp:document\",\"cm:name\":\"" + FileName + "\",\"cm:content\":\"" + fileURL + "\",\"edp:typeName\":\"CRM附件\"}";
                            }
                        }
                    }
                    #endregion
                    #region "流程数据"
                    string bd = HouseName;
                    string[] strDong = bd.Split(new string[] { "->" }, StringSplitOptions.RemoveEmptyEntries);
                    string fullPath = "";
                    // Example: "P->B->R" gives the path "/P/B". The segment loop is the same as in
                    // the contract methods.
                    for (int gg = 0; gg < strDong.Length - 1; gg++)
                    {
                        if (!"".Equals(strDong[gg]))
                        {
                            fullPath = fullPath + "/" + strDong[gg];
                        }
                    }
                    //流程数据组装
                    string DataStr = "{\"property\":{\"system\":\"CRM\",\"workItem\":\"" + pContractNumber + "\",\"name\":\"" + FlowName + "-" + sFlowType + "-" + TaskID + "\",\"date\":\"" + System.DateTime.Now.ToString("yyyy.MM.dd") + "\",\"dataListItem\":[{\"dataListPath\":\"" + fullPath + "\",\"dataListItemName\":\"" + ResName + "\",\"edp:dataListItemType\":\"edc:estate\",\"edc:estateProject\":\"" + PrecinctName + "\",\"edc:estateRoom\":\"" + ResName + "\",\"edc:estateFloorArea\":\"" + FloorSpace + "\"}]},\"document\": [" + DocumentDataStr + "]" + SheetDataStr + "}";
                    #endregion
                    NameValueCollection nvc = new NameValueCollection();
                    nvc.Add("token", Token);
                    nvc.Add("data", DataStr);
                    nvc.Add("file", "");//file传空
                    string logStr = "token=******&data=" + DataStr + "&file=";
                    string rets = HttpRequestForFile(nvc, ServerURL + "s/udf/data/submit");
                    try
                    {
                        RFReturnEntity resRetJson = JsonConvert.DeserializeObject<RFReturnEntity>(rets);
                        //成功
                        if (resRetJson.success)
                        {
                            // The task type passed here must be the one that selected the row,
                            // because UpdatetTaskPushStatus picks the table to update from it.
                            this.UpdatetTaskPushStatus(TaskType, TaskID, 1, "归档成功", resRetJson.data.id);
                        }
                        else
                        {
                            // State 2 keeps the record eligible for the next run, and the service
                            // message is stored as its remark.
                            this.UpdatetTaskPushStatus(TaskType, TaskID, 2, resRetJson.msg, "");
                            ExceptionMSG = resRetJson.msg;
                        }
                        this.AddOperationLog("[容方接口][流程归档] 请求报文：" + logStr + "，返回结果：" + resRetJson.success + "-" + resRetJson.code + resRetJson.msg);
                    }
                    catch (System.Exception ex)
                    {
                        this.AddOperationLog("[容方接口][流程归档] 请求报文：" + logStr + "，返回结果：" + rets);
                        // The raw reply replaces any earlier failure text. The record's push state
                        // is unchanged.
                        ExceptionMSG = rets;
                    }
                }
            }
            else
            {
                // Returned when no eligible row has an archived file on disk, or when the task ID
                // matched nothing.
                ExceptionMSG = "当前流程不符合归档条件";
            }
            return ExceptionMSG;
        }
        /// <summary>
        /// 自动归档
        /// </summary>
        public void AutoDocumentPush()
        {
            // Runs only when the current company ID is 26; for any other company it returns at
            // once without reading parameters.
            if (new SystemCompany().CompanyID != 26)
            {
                return;
            }
            DataTable dtSet = new DataTable();
            // Each row of parameter type 250595 is one job, run in OrderID order. ParamValueID
            // names the job and ParamValue gives the batch size.
            string sqlSet = @"
                 select ParamValueID,ParamValue, ParamValueName from System_ParamValue where ParamTypeID = '250595' order by OrderID 
                ";
            COSystemLib.DataSource.Query(sqlSet, null, dtSet);
            if (dtSet != null && dtSet.Rows.Count > 0)
            {
                for (int i = 0; i < dtSet.Rows.Count; i++)
                {
                    // Example: a row with ID 4 and value 20 pushes up to 20 records of task type
                    // 4. A row with ID 1 and value 50 pushes up to 50 contracts.
                    int ParamValueID = COSystemLib.Base.PublicFuction.CNullToInt(dtSet.Rows[i]["ParamValueID"]);
                    int ParamValue = COSystemLib.Base.PublicFuction.CNullToInt(dtSet.Rows[i]["ParamValue"]);
                    if (ParamValueID == 1)
                    {
                        // Return messages are discarded. Results can only be seen through the push
                        // states and the operation log.
                        this.ContractDocumentInderfaceByTopNum(ParamValue);//合同归档
                    }
                    else
                    {
                        // Passing 0 as the task ID selects the TopNum batch path. Any ID other
                        // than 1 is used directly as the task type.
                        this.FlowDocumentInderface(ParamValueID, 0, ParamValue);//流程归档
                    }
                }
            }
        }
        /// <summary>
        /// 需要归档的合同
        /// </summary>
        private DataTable GetContractNeedPush(long ContractID)
        {
            // These eligibility rules are shared by all three contract queries. Push state 0 marks
            // a contract never pushed and 2 a failed push; state 1 is excluded. Left joins keep
            // contracts whose house, room, customer, payment type or signer rows are missing, and
            // those columns come back as DBNull.
            DataTable dt = new DataTable();
            // IsPledge is returned as the strings 'true' or 'false'. ContractDate is cut to its
            // first ten characters in style 120, giving yyyy-mm-dd. The payment type name is
            // looked up in parameter type 25051505, with '' when there is no match.
            string sql = @"
                select a.ID,a.HouseID,h1.ResName,h1.HouseName,h2.HouseName as PrecinctName,r1.FloorSpace
                ,a.HouseSignPrice,a.ActualChargeSum,c1.CustomerName,I1.IDNumber,I1.MobilePhone
                ,case when a.IsPledge = 1 then 'true' else 'false' end as IsPledge
                ,ISNULL(p1.ParamValueName,'') as PaidTypeName,CONVERT(varchar(10),a.ContractDate,120) as ContractDate
                ,ISNULL(u1.UserName,'') as ContractUserName,a.ContractFileID,a.ContractApproveTaskID
                from Sales_Contract a with(nolock) 
                left join CRM_HouseInfo h1 with(nolock) on h1.ID = a.HouseID
                left join CRM_HouseInfo h2 with(nolock) on h2.ID = a.PrecinctID
                left join CRM_RoomInfo r1 with(nolock) on r1.HouseID = a.HouseID
                left join Wygl_Tenement_CustomerInfo c1 with(nolock) on c1.ID = a.CustomerID
                left join Wygl_Tenement_IndividualInfo I1 with(nolock) on I1.CustomerID = c1.ID 
                left join System_ParamValue p1 on p1.ParamTypeID='25051505' and p1.ParamValue = a.PaidType
                left join System_Users u1 with(nolock) on u1.UserID = a.ContractUserID
                where a.IsCanceled = 0 and a.IsSubmitCheck = 2 and a.BStatus = 0 
                and a.ContractApproveTaskID in (select TaskID from WF_Business_Archives where ConvertStatus = 1 )
                and a.QuitStatus = 0 and a.RenameStatus = 0 and a.ChangeStatus = 0 
                and a.DocumentPushState in (0,2)
                and a.ID = @ContractID
                ";
            ParameterList psc = new ParameterList();
            psc.addParameter("@ContractID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt(ContractID));
            // The query fills the caller-visible table in place. An unmatched ID leaves it with
            // columns and no rows.
            COSystemLib.DataSource.Query(sql, psc, dt);

            return dt;
        }
        /// <summary>
        /// 需要归档的合同
        /// </summary>
        private DataTable GetContractNeedPushByPrecinct(long PrecinctID)
        {
            // Uses the same filter as GetContractNeedPush, matched on the contract's PrecinctID
            // instead of its ID, so every eligible contract of the project is returned in one
            // table.
            DataTable dt = new DataTable();
            string sql = @"
                select a.ID,a.HouseID,h1.ResName,h1.HouseName,h2.HouseName as PrecinctName,r1.FloorSpace
                ,a.HouseSignPrice,a.ActualChargeSum,c1.CustomerName,I1.IDNumber,I1.MobilePhone
                ,case when a.IsPledge = 1 then 'true' else 'false' end as IsPledge
                ,ISNULL(p1.ParamValueName,'') as PaidTypeName,CONVERT(varchar(10),a.ContractDate,120) as ContractDate
                ,ISNULL(u1.UserName,'') as ContractUserName,a.ContractFileID,a.ContractApproveTaskID
                from Sales_Contract a with(nolock) 
                left join CRM_HouseInfo h1 with(nolock) on h1.ID = a.HouseID
                left join CRM_HouseInfo h2 with(nolock) on h2.ID = a.PrecinctID
                left join CRM_RoomInfo r1 with(nolock) on r1.HouseID = a.HouseID
                left join Wygl_Tenement_CustomerInfo c1 with(nolock) on c1.ID = a.CustomerID
                left join Wygl_Tenement_IndividualInfo I1 with(nolock) on I1.CustomerID = c1.ID 
                left join System_ParamValue p1 on p1.ParamTypeID='25051505' and p1.ParamValue = a.PaidType
                left join System_Users u1 with(nolock) on u1.UserID = a.ContractUserID
                where a.IsCanceled = 0 and a.IsSubmitCheck = 2 and a.BStatus = 0 
                and a.ContractApproveTaskID in (select TaskID from WF_Business_Archives where ConvertStatus = 1 )
                and a.QuitStatus = 0 and a.RenameStatus = 0 and a.ChangeStatus = 0 
                and a.DocumentPushState in (0,2)
                and a.PrecinctID = @PrecinctID
                ";
            ParameterList psc = new ParameterList();
            psc.addParameter("@PrecinctID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt(PrecinctID));
            COSystemLib.DataSource.Query(sql, psc, dt);

            return dt;
        }
        /// <summary>
        /// 获取需要归档的合同
        /// </summary>
        private DataTable GetContractNeedPushByTopNum(int TopNum)
        {
            // Uses the same filter as GetContractNeedPush without the ID condition. It is limited
            // to TopNum rows, taking the highest ContractApproveTaskID first.
            DataTable dt = new DataTable();
            string sql = @"select top " + TopNum.ToString() + @" a.ID,a.HouseID,h1.ResName,h1.HouseName,h2.HouseName as PrecinctName,r1.FloorSpace 
,a.HouseSignPrice,a.ActualChargeSum,c1.CustomerName,I1.IDNumber,I1.MobilePhone 
,case when a.IsPledge = 1 then 'true' else 'false' end as IsPledge 
,ISNULL(p1.ParamValueName,'') as PaidTypeName,CONVERT(varchar(10),a.ContractDate,120) as ContractDate 
,ISNULL(u1.UserName,'') as ContractUserName,a.ContractFileID,a.ContractApproveTaskID 
from Sales_Contract a with(nolock)  
left join CRM_HouseInfo h1 with(nolock) on h1.ID = a.HouseID 
left join CRM_HouseInfo h2 with(nolock) on h2.ID = a.PrecinctID 
left join CRM_RoomInfo r1 with(nolock) on r1.HouseID = a.HouseID 
left join Wygl_Tenement_CustomerInfo c1 with(nolock) on c1.ID = a.CustomerID 
left join Wygl_Tenement_IndividualInfo I1 with(nolock) on I1.CustomerID = c1.ID  
left join System_ParamValue p1 on p1.ParamTypeID='25051505' and p1.ParamValue = a.PaidType 
left join System_Users u1 with(nolock) on u1.UserID = a.ContractUserID 
where a.IsCanceled = 0 and a.IsSubmitCheck = 2 and a.BStatus = 0  
and a.ContractApproveTaskID in (select TaskID from WF_Business_Archives where ConvertStatus = 1 ) 
and a.QuitStatus = 0 and a.RenameStatus = 0 and a.ChangeStatus = 0  
and a.DocumentPushState in (0,2) 
order by a.ContractApproveTaskID desc 
";
            // No parameters are needed, because the row count is already written into the
            // statement text.
            COSystemLib.DataSource.Query(sql, null, dt);

            return dt;
        }
        /// <summary>
        /// 需要归档的流程
        /// </summary>
        private DataTable GetFlowNeedPush(int TaskType, long TaskID)
        {
            // Builds the query for the given task type. Types 2 to 4 take the project name from
            // CRM_HouseInfo and exclude cancelled records. Types 5 to 9 take PrecinctName from the
            // source row and have no cancellation filter. Type 3 reads the old house and old
            // project of a room change. Every branch requires a converted archive through inner
            // joins, plus push state 0 or 2.
            DataTable dt = new DataTable();
            string sql = "";
            if (TaskType == 2)
            {
                sql = @"
                select a.TaskID,a.HouseID,h1.ResName,h1.HouseName,h2.HouseName as PrecinctName,r1.FloorSpace,f.URL,f.SavePath
                from Sales_Quit a with(nolock) 
                inner join WF_Business_Archives ba with(nolock) on ba.TaskID = a.TaskID
                inner join System_File f with(nolock) on f.FileID = ba.FileID
                left join CRM_HouseInfo h1 with(nolock) on h1.ID = a.HouseID
                left join CRM_HouseInfo h2 with(nolock) on h2.ID = a.PrecinctID
                left join CRM_RoomInfo r1 with(nolock) on r1.HouseID = a.HouseID 
                where isnull(a.IsCanceled,0) = 0 
                and ba.ConvertStatus = 1 
                and a.DocumentPushState in (0,2)
                and a.TaskID = @TaskID
                ";
            }
            else if (TaskType == 3)
            {
                sql = @"
                select a.TaskID,a.OldHouseID as HouseID,h1.ResName,h1.HouseName,h2.HouseName as PrecinctName,r1.FloorSpace,f.URL,f.SavePath
                from Sales_Change a with(nolock) 
                inner join WF_Business_Archives ba with(nolock) on ba.TaskID = a.TaskID
                inner join System_File f with(nolock) on f.FileID = ba.FileID
                left join CRM_HouseInfo h1 with(nolock) on h1.ID = a.OldHouseID
                left join CRM_HouseInfo h2 with(nolock) on h2.ID = a.OldPrecinctID
                left join CRM_RoomInfo r1 with(nolock) on r1.HouseID = a.OldHouseID 
                where isnull(a.IsCanceled,0) = 0 
                and ba.ConvertStatus = 1 
                and a.DocumentPushState in (0,2)
                and a.TaskID = @TaskID
                ";
            }
            else if (TaskType == 4)
            {
                sql = @"
                select a.TaskID,a.HouseID,h1.ResName,h1.HouseName,h2.HouseName as PrecinctName,r1.FloorSpace,f.URL,f.SavePath
                from Sales_Rename a with(nolock) 
                inner join WF_Business_Archives ba with(nolock) on ba.TaskID = a.TaskID
                inner join System_File f with(nolock) on f.FileID = ba.FileID
                left join CRM_HouseInfo h1 with(nolock) on h1.ID = a.HouseID
                left join CRM_HouseInfo h2 with(nolock) on h2.ID = a.PrecinctID
                left join CRM_RoomInfo r1 with(nolock) on r1.HouseID = a.HouseID 
                where isnull(a.IsCanceled,0) = 0 
                and ba.ConvertStatus = 1 
                and a.DocumentPushState in (0,2)
                and a.TaskID = @TaskID
                ";
            }
            else if (TaskType == 5)
            {
                sql = @"
                select a.TaskID,a.HouseID,h1.ResName,h1.HouseName,a.PrecinctName,r1.FloorSpace,f.URL,f.SavePath
                from Sales_ReserveDelaySignApprove a with(nolock) 
                inner join WF_Business_Archives ba with(nolock) on ba.TaskID = a.TaskID
                inner join System_File f with(nolock) on f.FileID = ba.FileID
                left join CRM_HouseInfo h1 with(nolock) on h1.ID = a.HouseID 
                left join CRM_RoomInfo r1 with(nolock) on r1.HouseID = a.HouseID 
                where ba.ConvertStatus = 1 
                and a.DocumentPushState in (0,2) 
                and a.TaskID = @TaskID
                ";
            }
            else if (TaskType == 6)
            {
                sql = @"
                select a.TaskID,a.HouseID,h1.ResName,h1.HouseName,a.PrecinctName,r1.FloorSpace,f.URL,f.SavePath
                from Sales_ShouldChargeDelayApprove a with(nolock) 
                inner join WF_Business_Archives ba with(nolock) on ba.TaskID = a.TaskID
                inner join System_File f with(nolock) on f.FileID = ba.FileID
                left join CRM_HouseInfo h1 with(nolock) on h1.ID = a.HouseID 
                left join CRM_RoomInfo r1 with(nolock) on r1.HouseID = a.HouseID 
                where ba.ConvertStatus = 1 
                and a.DocumentPushState in (0,2) 
                and a.TaskID = @TaskID
                ";
            }
            else if (TaskType == 7)
            {
                sql = @"
                select a.TaskID,a.HouseID,h1.ResName,h1.HouseName,a.PrecinctName,r1.FloorSpace,f.URL,f.SavePath
                from Sales_ReserveUndoApprove a with(nolock) 
                inner join WF_Business_Archives ba with(nolock) on ba.TaskID = a.TaskID
                inner join System_File f with(nolock) on f.FileID = ba.FileID
                left join CRM_HouseInfo h1 with(nolock) on h1.ID = a.HouseID 
                left join CRM_RoomInfo r1 with(nolock) on r1.HouseID = a.HouseID 
                where ba.ConvertStatus = 1 
                and a.DocumentPushState in (0,2) 
                and a.TaskID = @TaskID
                ";
            }
            else if (TaskType == 8)
            {
                sql = @"
                select a.TaskID,a.HouseID,h1.ResName,h1.HouseName,a.PrecinctName,r1.FloorSpace,f.URL,f.SavePath
                from Sales_ContractAlterApprove a with(nolock) 
                inner join WF_Business_Archives ba with(nolock) on ba.TaskID = a.TaskID
                inner join System_File f with(nolock) on f.FileID = ba.FileID
                left join CRM_HouseInfo h1 with(nolock) on h1.ID = a.HouseID 
                left join CRM_RoomInfo r1 with(nolock) on r1.HouseID = a.HouseID 
                where ba.ConvertStatus = 1 
                and a.DocumentPushState in (0,2) 
                and a.TaskID = @TaskID
                ";
            }
            else if (TaskType == 9)
            {
                sql = @"
                select a.TaskID,a.HouseID,h1.ResName,h1.HouseName,a.PrecinctName,r1.FloorSpace,f.URL,f.SavePath
                from Sales_DiscountApprove a with(nolock) 
                inner join WF_Business_Archives ba with(nolock) on ba.TaskID = a.TaskID
                inner join System_File f with(nolock) on f.FileID = ba.FileID
                left join CRM_HouseInfo h1 with(nolock) on h1.ID = a.HouseID 
                left join CRM_RoomInfo r1 with(nolock) on r1.HouseID = a.HouseID 
                where ba.ConvertStatus = 1 
                and a.DocumentPushState in (0,2) 
                and a.TaskID = @TaskID
                ";
            }
            ParameterList psc = new ParameterList();
            psc.addParameter("@TaskID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt(TaskID));
            // Only types 2 to 9 have a query. For any other type the statement text stays empty.
            COSystemLib.DataSource.Query(sql, psc, dt);
            DataTable newDT = new DataTable();
            // Clone copies the column layout but no rows, giving an empty table with the same
            // shape to fill with the rows that pass the file check.
            newDT = dt.Clone();
            if (dt != null && dt.Rows.Count > 0)
            {
                //判断文件是否存在,不存在的文件不推送
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DataRow dro = dt.Rows[i];
                    // The disk path is SavePath followed by URL. Example: SavePath "X" and URL "Y"
                    // check the file "XY". A row whose file is absent is dropped silently and
                    // stays in state 0 or 2 for later runs.
                    string savepath = PublicFuction.CNullToStr(dro["SavePath"]) + PublicFuction.CNullToStr(dro["URL"]);
                    if (System.IO.File.Exists(savepath))
                    {
                        // ItemArray copies the values, because a DataRow that belongs to one table
                        // cannot be added to another.
                        newDT.Rows.Add(dro.ItemArray);
                    }
                }
            }
            return newDT;
        }
        /// <summary>
        /// 需要归档的流程
        /// </summary>
        private DataTable GetFlowNeedPushByTaskType(int TaskType, int TopNum)
        {
            // Uses the same branches as GetFlowNeedPush, but with TOP TopNum and newest TaskID
            // first in place of a TaskID filter. The file check runs after TOP, so fewer than
            // TopNum rows may come back even when more eligible records exist further down.
            DataTable dt = new DataTable();
            string sql = "";
            if (TaskType == 2)
            {
                sql = @"select top " + TopNum.ToString() + @" a.TaskID,a.HouseID,h1.ResName,h1.HouseName,h2.HouseName as PrecinctName,r1.FloorSpace,f.URL,f.SavePath 
from Sales_Quit a with(nolock)  
inner join WF_Business_Archives ba with(nolock) on ba.TaskID = a.TaskID 
inner join System_File f with(nolock) on f.FileID = ba.FileID 
left join CRM_HouseInfo h1 with(nolock) on h1.ID = a.HouseID 
left join CRM_HouseInfo h2 with(nolock) on h2.ID = a.PrecinctID 
left join CRM_RoomInfo r1 with(nolock) on r1.HouseID = a.HouseID  
where isnull(a.IsCanceled,0) = 0  
and ba.ConvertStatus = 1  
and a.DocumentPushState in (0,2) 
order by a.TaskID desc  
";
            }
            else if (TaskType == 3)
            {
                sql = @"select top " + TopNum.ToString() + @" a.TaskID,a.OldHouseID as HouseID,h1.ResName,h1.HouseName,h2.HouseName as PrecinctName,r1.FloorSpace,f.URL,f.SavePath 
from Sales_Change a with(nolock)  
inner join WF_Business_Archives ba with(nolock) on ba.TaskID = a.TaskID 
inner join System_File f with(nolock) on f.FileID = ba.FileID 
left join CRM_HouseInfo h1 with(nolock) on h1.ID = a.OldHouseID 
left join CRM_HouseInfo h2 with(nolock) on h2.ID = a.OldPrecinctID 
left join CRM_RoomInfo r1 with(nolock) on r1.HouseID = a.OldHouseID  
where isnull(a.IsCanceled,0) = 0  
and ba.ConvertStatus = 1  
and a.DocumentPushState in (0,2) 
order by a.TaskID desc  
";
            }
            else if (TaskType == 4)
            {
                sql = @"select top " + TopNum.ToString() + @" a.TaskID,a.HouseID,h1.ResName,h1.HouseName,h2.HouseName as PrecinctName,r1.FloorSpace,f.URL,f.SavePath 
from Sales_Rename a with(nolock)  
inner join WF_Business_Archives ba with(nolock) on ba.TaskID = a.TaskID 
inner join System_File f with(nolock) on f.FileID = ba.FileID 
left join CRM_HouseInfo h1 with(nolock) on h1.ID = a.HouseID 
left join CRM_HouseInfo h2 with(nolock) on h2.ID = a.PrecinctID 
left join CRM_RoomInfo r1 with(nolock) on r1.HouseID = a.HouseID  
where isnull(a.IsCanceled,0) = 0  
and ba.ConvertStatus = 1  
and a.DocumentPushState in (0,2) 
order by a.TaskID desc  
";
            }
            else if (TaskType == 5)
            {
                sql = @"select top " + TopNum.ToString() + @" a.TaskID,a.HouseID,h1.ResName,h1.HouseName,a.PrecinctName,r1.FloorSpace,f.URL,f.SavePath 
from Sales_ReserveDelaySignApprove a with(nolock)  
inner join WF_Business_Archives ba with(nolock) on ba.TaskID = a.TaskID 
inner join System_File f with(nolock) on f.FileID = ba.FileID 
left join CRM_HouseInfo h1 with(nolock) on h1.ID = a.HouseID  
left join CRM_RoomInfo r1 with(nolock) on r1.HouseID = a.HouseID  
where ba.ConvertStatus = 1  
and a.DocumentPushState in (0,2)  
order by a.TaskID desc  
";
            }
            else if (TaskType == 6)
            {
                sql = @"select top " + TopNum.ToString() + @" a.TaskID,a.HouseID,h1.ResName,h1.HouseName,a.PrecinctName,r1.FloorSpace,f.URL,f.SavePath 
from Sales_ShouldChargeDelayApprove a with(nolock)  
inner join WF_Business_Archives ba with(nolock) on ba.TaskID = a.TaskID 
inner join System_File f with(nolock) on f.FileID = ba.FileID 
left join CRM_HouseInfo h1 with(nolock) on h1.ID = a.HouseID  
left join CRM_RoomInfo r1 with(nolock) on r1.HouseID = a.HouseID  
where ba.ConvertStatus = 1  
and a.DocumentPushState in (0,2)  
order by a.TaskID desc  
";
            }
            else if (TaskType == 7)
            {
                sql = @"select top " + TopNum.ToString() + @" a.TaskID,a.HouseID,h1.ResName,h1.HouseName,a.PrecinctName,r1.FloorSpace,f.URL,f.SavePath 
from Sales_ReserveUndoApprove a with(nolock)  
inner join WF_Business_Archives ba with(nolock) on ba.TaskID = a.TaskID 
inner join System_File f with(nolock) on f.FileID = ba.FileID 
left join CRM_HouseInfo h1 with(nolock) on h1.ID = a.HouseID  
left join CRM_RoomInfo r1 with(nolock) on r1.HouseID = a.HouseID  
where ba.ConvertStatus = 1  
and a.DocumentPushState in (0,2)  
order by a.TaskID desc  
";
            }
            else if (TaskType == 8)
            {
                sql = @"select top " + TopNum.ToString() + @" a.TaskID,a.HouseID,h1.ResName,h1.HouseName,a.PrecinctName,r1.FloorSpace,f.URL,f.SavePath  
from Sales_ContractAlterApprove a with(nolock)  
inner join WF_Business_Archives ba with(nolock) on ba.TaskID = a.TaskID 
inner join System_File f with(nolock) on f.FileID = ba.FileID 
left join CRM_HouseInfo h1 with(nolock) on h1.ID = a.HouseID  
left join CRM_RoomInfo r1 with(nolock) on r1.HouseID = a.HouseID  
where ba.ConvertStatus = 1  
and a.DocumentPushState in (0,2)  
order by a.TaskID desc  
";
            }
            else if (TaskType == 9)
            {
                sql = @"select top " + TopNum.ToString() + @" a.TaskID,a.HouseID,h1.ResName,h1.HouseName,a.PrecinctName,r1.FloorSpace,f.URL,f.SavePath 
from Sales_DiscountApprove a with(nolock)  
inner join WF_Business_Archives ba with(nolock) on ba.TaskID = a.TaskID 
inner join System_File f with(nolock) on f.FileID = ba.FileID 
left join CRM_HouseInfo h1 with(nolock) on h1.ID = a.HouseID  
left join CRM_RoomInfo r1 with(nolock) on r1.HouseID = a.HouseID  
where ba.ConvertStatus = 1  
and a.DocumentPushState in (0,2)  
order by a.TaskID desc  
";
            }
            // A type with no branch leaves the statement empty. The clone and filter below then
            // work on whatever table the query leaves.
            COSystemLib.DataSource.Query(sql, null, dt);
            DataTable newDT = new DataTable();
            newDT = dt.Clone();
            if (dt != null && dt.Rows.Count > 0)
            {
                //判断文件是否存在,不存在的文件不推送
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DataRow dro = dt.Rows[i];
                    // Rows whose file is missing on disk keep taking places in the top selection
                    // on every run.
                    string savepath = PublicFuction.CNullToStr(dro["SavePath"]) + PublicFuction.CNullToStr(dro["URL"]);
                    if (System.IO.File.Exists(savepath))
                    {
                        newDT.Rows.Add(dro.ItemArray);
                    }
                }
            }
            return newDT;
        }
        /// <summary>
        /// 获取审批单PDF的url
        /// </summary>
        private string GetTaskPDFURL(int TaskID)
        {
            // Returns the relative URL of the task's converted archive file, but only when
            // SavePath + URL exists on this server's disk; otherwise it returns "". TOP 1 has no
            // ORDER BY, so when several archives exist the one returned is not fixed.
            string retStr = "";
            DataTable dt = new DataTable();
            string sql = @"
                select top 1 f.URL,f.SavePath from WF_Business_Archives a with(nolock) 
                inner join System_File f with(nolock) on f.FileID = a.FileID
                where a.ConvertStatus = 1 
                and a.TaskID = @TaskID
                ";

            ParameterList psc = new ParameterList();
            psc.addParameter("@TaskID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt(TaskID));
            COSystemLib.DataSource.Query(sql, psc, dt);
            if (dt != null && dt.Rows.Count > 0)
            {
                string savepath = PublicFuction.CNullToStr(dt.Rows[0]["SavePath"]) + PublicFuction.CNullToStr(dt.Rows[0]["URL"]);
                // The existence check uses the local file system. The returned link, however,
                // points at the HTTP base the caller adds.
                if (System.IO.File.Exists(savepath))
                {
                    // Only URL is returned. The caller adds ServerURL2 and "PDF/" in front of it.
                    retStr = PublicFuction.CNullToStr(dt.Rows[0]["URL"]);
                }
            }
            return retStr;
        }
        /// <summary>
        /// 获取审批单附件
        /// </summary>
        private DataTable GetTaskAttachment(int TaskID)
        {
            // Reads the semicolon-separated FileID list stored on the Sales_ContractApprove row
            // for the task. It turns the list into a quoted SQL list and runs a dynamic query on
            // YZAppAttachment in the database named by BPMDBSetting.DBNameSql. The lookup goes
            // through Sales_ContractApprove even when the task ID comes from a workflow record.
            DataTable dt = new DataTable();
            // Example: a stored "a;b" becomes "'a','b'", so the inner query reads FileID in
            // ('a','b'). A missing row or a null list gives "''", which matches only an empty
            // FileID. Results are ordered by attachment ID.
            string sql = @"declare @FileID varchar(2000) 
select @FileID =isnull(FileID,'')  from Sales_ContractApprove with (nolock) 
where TaskID = @TaskID 
set @FileID =  ''''+REPLACE(isnull(@FileID,''),';',''',''') +'''' 
exec('select FileID,Name from "+ COSystemLib.BPMWorkFlow.BPMDBSetting.DBNameSql +@"YZAppAttachment with (nolock) 
where FileID in ('+@FileID+') 
order by ID  
') 
";
            ParameterList psc = new ParameterList();
            psc.addParameter("@TaskID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt(TaskID));
            // The returned columns are FileID and Name. The callers use them to build handler
            // links and document names.
            COSystemLib.DataSource.Query(sql, psc, dt);
            return dt;
        }
        /// <summary>
        /// 获取合同附件
        /// </summary>
        private DataTable GetContractFileList(long ContractFileID)
        {
            // Returns the System_File rows for one FileID. The FileID > 0 condition returns
            // nothing for a zero ID.
            DataTable dt = new DataTable();
            string sql = @"select * from System_File where FileID = @ContractFileID and FileID > 0 
                ";
            ParameterList psc = new ParameterList();
            psc.addParameter("@ContractFileID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt(ContractFileID));
            COSystemLib.DataSource.Query(sql, psc, dt);
            return dt;
        }
        /// <summary>
        /// 更新合同归档状态
        /// </summary>
        private void UpdatetContractPushStatus(long ID, int PushState, string PushRemark, string IDStr)
        {
            // Apostrophes are stripped from the remark before it is stored. A null remark throws
            // here, before the try, so that exception reaches the caller's catch.
            PushRemark = PushRemark.Replace("'", "");
            DataTable dt = new DataTable();
            // PushState and ID are numeric and written into the text. The push ID and message are
            // passed as NVarChar parameters, and DocumentPushDate is set to the database server's
            // current time.
            string sql = @"update Sales_Contract 
set DocumentPushState = " + PushState.ToString() + @",DocumentPushID=@PushID,DocumentPushMsg = @PushMsg,DocumentPushDate=getdate()  
where ID = " + ID.ToString() + @" 
";
            ParameterList psc = new ParameterList();
            // A null IDStr is stored as an empty string. Failed pushes pass "".
            psc.addParameter("@PushID", SqlDbType.NVarChar, 0, IDStr ?? "");
            psc.addParameter("@PushMsg", SqlDbType.NVarChar, 0, PushRemark);
            // Database errors are swallowed. A failed update leaves the row in its previous state,
            // and the caller is not told.
            try
            {
                COSystemLib.DataSource.Execute(sql, psc);
            }
            catch
            {
                ;
            }
        }
        /// <summary>
        /// 更新流程归档状态
        /// </summary>
        private void UpdatetTaskPushStatus(int TaskType, long TaskID, int PushState, string PushRemark, string IDStr)
        {
            // A null remark throws here, before the try, so the exception reaches the caller's
            // catch.
            PushRemark = PushRemark.Replace("'", "");
            DataTable dt = new DataTable();
            string TableName = "";
            // Each task type maps to the same table its selection query reads, so the status lands
            // on the row that was pushed. Types outside 2 to 9 leave TableName empty.
            switch (TaskType)
            {
                case 2:
                    TableName = "Sales_Quit";
                    break;
                case 3:
                    TableName = "Sales_Change";
                    break;
                case 4:
                    TableName = "Sales_Rename";
                    break;
                case 5:
                    TableName = "Sales_ReserveDelaySignApprove";
                    break;
                case 6:
                    TableName = "Sales_ShouldChargeDelayApprove";
                    break;
                case 7:
                    TableName = "Sales_ReserveUndoApprove";
                    break;
                case 8:
                    TableName = "Sales_ContractAlterApprove";
                    break;
                case 9:
                    TableName = "Sales_DiscountApprove";
                    break;
            }
            // The update is matched on TaskID, not on the row's own ID, so every row of that table
            // sharing the TaskID is updated.
            string sql = @"update " + TableName + @" 
set DocumentPushState = " + PushState.ToString() + @",DocumentPushID=@PushID,DocumentPushMsg = @PushMsg,DocumentPushDate=getdate()  
where TaskID = " + TaskID.ToString() + @" 
";
            ParameterList psc = new ParameterList();
            psc.addParameter("@PushID", SqlDbType.NVarChar, 0, IDStr ?? "");
            psc.addParameter("@PushMsg", SqlDbType.NVarChar, 0, PushRemark);
            // Errors are swallowed, as in the contract status update.
            try
            {
                COSystemLib.DataSource.Execute(sql, psc);
            }
            catch
            {
                ;
            }
        }
        /// <summary>
        /// 增加操作日志
        /// </summary>
        /// <param name="Summary"></param>
        private void AddOperationLog(string Summary)
        {
            // Defaults to 0 for entries written without a known user.
            long UserID = 0;
            try
            {
                // With no current request or no session, as in a scheduled run, this lookup
                // throws, and the entry is written with UserID 0.
                UserID = PublicFuction.CNullToInt64(HttpContext.Current.Session["UserID"]);
            }
            catch
            {
            }
            DataTable dt = new DataTable();
            // IP is stored empty and TypeID is 0 for every entry. The time is the database
            // server's getdate().
            string sql = @"Insert Into System_OperationLog ( UserID,Summary,OperatorDate,IP,TypeID) 
values(" + UserID.ToString() + @",@Summary,getdate(),'',0) 
";
            ParameterList psc = new ParameterList();
            psc.addParameter("@Summary", SqlDbType.NVarChar, 0, Summary ?? "");
            // Insert failures are ignored, so a failing log write never interrupts a push.
            try
            {
                COSystemLib.DataSource.Execute(sql, psc);
            }
            catch
            {
            }
        }
        //请求
        private string HttpRequest(string json, string url)
        {
            // POSTs the string as UTF-8 and returns the response body, or an error text in its
            // place. Callers tell the two apart only by whether the text parses as the expected
            // JSON.
            string result = "";
            var data = System.Text.Encoding.UTF8.GetBytes(json);

            var request = (HttpWebRequest)System.Net.WebRequest.Create(url);
            request.Method = "POST";
            // ContentLength is the UTF-8 byte count, which is larger than the character count when
            // the text contains non-ASCII characters.
            request.ContentLength = data.Length;
            try
            {
                //写入 Post Body Message 部分
                using (System.IO.Stream stream = request.GetRequestStream())
                {
                    stream.Write(data, 0, data.Length);
                }
                //获取服务端返回
                var response = (HttpWebResponse)request.GetResponse();
                //获取响应内容
                if (response.StatusCode != HttpStatusCode.OK)
                {
                    String message = String.Format("POST failed. Received HTTP {0}", response.StatusCode);
                    // The status text is returned in place of a body. It does not parse as JSON,
                    // so callers treat it as a failure.
                    result = message;
                }
                else
                {
                    System.IO.Stream resStream = response.GetResponseStream();
                    System.IO.StreamReader reader = new System.IO.StreamReader(resStream);
                    result = reader.ReadToEnd();
                    reader.Close();
                    resStream.Close();
                }
                response.Close();
            }
            catch (System.Exception ex)
            {
                // Any exception, including a DNS, connection or timeout failure, becomes the
                // returned text.
                result = ex.Message;
            }
            return result;
        }
        //带附件的请求
        private string HttpRequestForFile(NameValueCollection data, string url)
        {
            // Posts the collection as multipart/form-data and returns the body or an error text,
            // the same way HttpRequest does.
            string result = "";
            // Factor out Boundary since it must be the same for each buffer sent
            String sBoundary = "---------------------------" + DateTime.Now.Ticks.ToString("x");
            // Each part starts with CRLF, two dashes, the boundary and CRLF. The closing separator
            // adds two trailing dashes before its final CRLF.
            byte[] bufBoundary = System.Text.Encoding.ASCII.GetBytes("\r\n--" + sBoundary + "\r\n");
            byte[] bufFinalBoundary = System.Text.Encoding.ASCII.GetBytes("\r\n--" + sBoundary + "--\r\n");
            // Create new web request
            HttpWebRequest wr = (HttpWebRequest)WebRequest.Create(url);
            wr.Method = "POST";
            wr.ContentType = "multipart/form-data;boundary=" + sBoundary;
            wr.KeepAlive = true;
            // Lets the request answer an integrated-authentication challenge with the current
            // process identity.
            wr.Credentials = System.Net.CredentialCache.DefaultCredentials;

            try
            {
                // Get request stream
                using (Stream rs = wr.GetRequestStream())
                {
                    // Write each formitem
                    string DataFormat = "Content-Disposition: form-data; name=\"{0}\"\r\n\r\n{1}";
                    // A null collection still produces a valid body that contains only the closing
                    // separator.
                    if (data != null)
                    {
                        // Keys are visited in insertion order, so the service receives token, data
                        // and file in that order. A key added twice would come back from the
                        // indexer as one comma-joined value.
                        foreach (string key in data.Keys)
                        {
                            rs.Write(bufBoundary, 0, bufBoundary.Length);
                            // Example for key "file" with an empty value: the part is
                            // Content-Disposition: form-data; name="file", a blank line, and
                            // nothing else. The next separator's leading CRLF ends the value.
                            // Parts carry no Content-Type header of their own.
                            string item = string.Format(DataFormat, key, data[key]);
                            // Values are encoded as UTF-8 while separators are ASCII. Chinese text
                            // in the data field is sent as multi-byte UTF-8.
                            byte[] dataItem = System.Text.Encoding.UTF8.GetBytes(item);
                            rs.Write(dataItem, 0, dataItem.Length);
                        }
                    }
                    // write Boundary buffer
                    rs.Write(bufFinalBoundary, 0, bufFinalBoundary.Length);
                }

                // As in HttpRequest, 4xx and 5xx replies throw here and are returned as the
                // exception message.
                HttpWebResponse wresp = (HttpWebResponse)wr.GetResponse();
                //获取响应内容
                if (wresp.StatusCode != HttpStatusCode.OK)
                {
                    String message = String.Format("POST failed. Received HTTP {0}", wresp.StatusCode);
                    result = message;
                }
                else
                {
                    System.IO.Stream resStream = wresp.GetResponseStream();
                    System.IO.StreamReader reader = new System.IO.StreamReader(resStream);
                    result = reader.ReadToEnd();
                    reader.Close();
                    resStream.Close();
                }
                wresp.Close();

            }
            catch (System.Exception ex)
            {
                // Callers pass this text to the JSON parser; when parsing fails it is logged and
                // returned as the failure message.
                result = ex.Message;
            }
            return result;
        }
    }
}
