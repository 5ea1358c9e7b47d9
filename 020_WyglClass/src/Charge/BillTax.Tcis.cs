/*
 * Issues electronic tax invoices through an HTTP tax-control service, and provides a few billing
 * helpers. PostDZFPBillInfoTCIS drives the main path: it loads the house tax settings, gets a
 * request key and seller tax number from GetTCISToken, and builds form parameters with one of the
 * two GetRequeset overloads. It then posts them, polls a result endpoint, fetches the invoice
 * layout-file URL, and records the outcome through SaveDzBillInfo. The instance fields act as
 * shared input and must be set before that call: the customer header fields and BillRemark feed a
 * normal issue, and a non-empty YFPHM (with YFPDM) switches the whole flow to reversing an
 * existing invoice. The other helpers write a QR image file, update the stored invoice image name,
 * and clear payment-helper rows for a session.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Threading;

using COSystemLib;
using COSystemLib.Ado;
using COSystemLib.Base;
using System.Security.Cryptography;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using TCISDZFPapi;
using WyglClass.DzfpTcisService;
using System.Drawing;
using ThoughtWorks.QRCode;
using ThoughtWorks.QRCode.Codec;
using System.Web;
using WyglClass.InvoiceServiceA9;
using WyglClass.HBInvoice;
using WyglClass.eliWebService;
using Obtelix.ElecInvoice;
namespace WyglClass.Charge
{
    public partial class BillTax : PublicTools
    {
        /// <summary>
        /// 客户抬头中的税务编号
        /// </summary>
        public string CustomerTaxCode;
        /// <summary>
        /// 客户抬头中的地址电话
        /// </summary>
        public string CustomerAddressPhone;
        /// <summary>
        /// 客户抬头中的开户行及账号
        /// </summary>
        public string CustomerBankAccount;
        /// <summary>
        /// 电子发票备注
        /// </summary>
        public string BillRemark;
  
      

        /// <summary>
        /// 用于电子专票红票冲红
        /// </summary>
        public string YFPHM;
        /// <summary>
        /// 用于电子专票红票冲红
        /// </summary>
        public string YFPDM;


  

        /// <summary>
        /// Encodes the given text as a QR code bitmap, writes it as a file under the site's ~/dzfp/
        /// folder, and returns only the generated file name.
        /// </summary>
        private string DoCodeJPG(string enCodeString)
        {
            string codeJPG = string.Empty;
            QRCodeEncoder encoder = new QRCodeEncoder();
            //设置编码模式
            encoder.QRCodeEncodeMode = QRCodeEncoder.ENCODE_MODE.BYTE;
            //设置编码测量度
            encoder.QRCodeScale = 3;
            //设置编码版本
            encoder.QRCodeVersion = 8;
            //设置错误校验
            encoder.QRCodeErrorCorrect = QRCodeEncoder.ERROR_CORRECTION.H;
            // Text is encoded as UTF-8 bytes. With version fixed at 8 and the highest
            // error-correction level, the amount of text that fits is limited.
            System.Drawing.Bitmap bm = encoder.Encode(enCodeString, System.Text.Encoding.UTF8);
            // The name is a 14-digit local timestamp, a literal "0000", and a random number from 1
            // to 9999 with no padding. For example, a timestamp followed by 0000 and 57 gives a
            // name ending in "000057".
            string billCode = DateTime.Now.ToString("yyyyMMddHHmmss") + "0000" + new Random().Next(1, 10000).ToString();
            codeJPG = billCode + ".jpg";
            // MapPath goes through HttpContext.Current, so this method needs an active web
            // request. The folder is created on first use.
            string path = HttpContext.Current.Server.MapPath("~/dzfp/");
            if (!Directory.Exists(path))
            {
                //不存在，创建路径
                Directory.CreateDirectory(path);
            }
            bm.Save(path + codeJPG);
            // Callers get a bare file name and must prefix the ~/dzfp/ folder themselves to locate
            // the image.
            return codeJPG;
        }

    

        /// <summary>
        /// 更新发票票面JPG图像
        /// </summary>
        /// <param name="BillNum">发票号码</param>
        /// <param name="BillCode">发票代码</param>
        /// <param name="BillType">发票类型</param>
        /// <param name="BillJPG">发票票面JPG图像</param>
        public void UpdateCodeJPG(string BillNum, string BillCode, string BillType, string BillJPG)
        {
            // Passing 0 as DBID makes the overload below use the default connection.
            UpdateCodeJPG(BillNum, BillCode, BillType, BillJPG, 0);
        }
        /// <summary>
        /// 更新发票票面JPG图像
        /// </summary>
        /// <param name="BillNum">发票号码</param>
        /// <param name="BillCode">发票代码</param>
        /// <param name="BillType">发票类型</param>
        /// <param name="BillJPG">发票票面JPG图像</param>
        /// <param name="DBID">房间ID</param>
        public void UpdateCodeJPG(string BillNum, string BillCode, string BillType, string BillJPG,int DBID)
        {
            DataTable dt = new DataTable();
            ParameterList paams = new ParameterList();
            // CNullToStr turns null arguments into strings before binding, so every parameter
            // always gets a value.
            paams.addParameter("@BillNum", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(BillNum));
            paams.addParameter("@BillCode", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(BillCode));
            paams.addParameter("@BillType", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(BillType));
            paams.addParameter("@BillJPG", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(BillJPG));
            // Rows are matched on type, number and code together. If nothing matches, zero rows
            // change and no error is raised.
            string sql = @"update Bill_BillUsed set BillJPG=@BillJPG  where BillType = @BillType and BillNum = @BillNum and BillCode = @BillCode";
            // Only DBID values above 1 route to a per-database connection; 0 and 1 both fall
            // through to the default DataSource connection.
            if (DBID > 1)
            {
                string sqlConn = SubConnStringRouteByDBID(DBID);
                // The routed connection string is kept encrypted and is decrypted here before the
                // connection is built.
                SqlConnection conn1 = new SqlConnection(PublicFuction.Decrypt(sqlConn));
                DataSource.Execute(conn1, sql, paams);
            }
            else
            {
                DataSource.Execute(sql, paams);
            }
        }
  
        /// <summary>
        /// 删除缴款辅助表中指定会话的记录
        /// </summary>
        /// <param name="SessionID"></param>
        public void DeleteSessionID(string SessionID)
        {
            // Removes every Wygl_Charge_PaymentHelp row tagged with this session. An empty or null
            // SessionID is bound as a string and deletes only rows with that exact value.
            ParameterList paams = new ParameterList();
            paams.addParameter("@SessionID", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(SessionID));
            string sqlBill = @"delete from Wygl_Charge_PaymentHelp where SessionID = @SessionID";
            DataSource.Execute(sqlBill, paams);
        }
       

     
   

        /// <summary>
        /// 新增调用系统对接电子发票[开具版式文件]/[开具红字通知单]
        /// </summary>
        /// <param name="billTitle">发票抬头</param>
        /// <param name="paymentIDs">多笔缴款ID,用逗号连接</param>
        /// <param name="preIDs">多笔预收款ID,用逗号连接</param>
        /// <param name="SessionID">请求唯一标识码</param>
        public TCISDZFPResponse PostDZFPBillInfoTCIS(string billTitle, string paymentIDs, string preIDs, string SessionID)
        {
            string BackMessage = string.Empty;
            TCISDZFPResponse backTCISDZFPResponse = new TCISDZFPResponse();
             HouseTaxInfo houseTaxInfo = new HouseTaxInfo();
           
            // With no payment IDs, tax settings come from the prepayment IDs instead. The two
            // lookups take different ID lists.
            if (PublicFuction.CNullToStr(paymentIDs) == "")
            {
                houseTaxInfo = GetHouseTaxSetting2(preIDs);
            }
            else
            {
                houseTaxInfo = GetHouseTaxSetting(paymentIDs);
            }
            // The token is requested before the server address check below. If parameter
            // 3035200605/5 is empty, GetTCISToken returns an empty response and the exception
            // further down is what reports it.
            ObjectResponse objectResponse = GetTCISToken(houseTaxInfo);

            SystemParamValue sysA = new SystemParamValue();
            string dzfpurlName = sysA.getParamValue("3035200605","5");
             // Polling interval in seconds from parameter 3035200625/1; zero, negative or
             // unparsable values fall back to 2. For example, "5" gives 5-second waits and "0"
             // gives 2.
             int sleepTimes = (PublicFuction.CNullToInt(sysA.getParamValue("3035200625", "1")) > 0 ? PublicFuction.CNullToInt(sysA.getParamValue("3035200625", "1")) : 2);//隔多少秒去查看结果
           
            if (!string.IsNullOrEmpty(dzfpurlName))
            {
                Dictionary<string, string> Parameters = new Dictionary<string, string>();
                 // All endpoints share the configured base address: openfp issues, queryKpResult
                 // polls, and getFp returns the layout file.
                 string url = dzfpurlName + "/advSer/inv/openfp";//用于判断是开具还是查询，最后返回不同值
                string urlQeryResult = dzfpurlName + "/advSer/inv/queryKpResult";//用于判断是开具还是查询，最后返回不同值
                string urlExtra = dzfpurlName + "/advSer/inv/getFp";//用于电子发票取值的Url
                // A non-empty original invoice number means a reversal. The request goes to
                // insertZf and carries only the original code and number, not billing rows.
                if (PublicFuction.CNullToStr(YFPHM) != "")
                {
                    url = dzfpurlName + "/advSer/inv/insertZf";
                    Parameters = GetRequeset(houseTaxInfo, objectResponse);
                }
                else
                {
                    Parameters = GetRequeset(houseTaxInfo, paymentIDs, preIDs, billTitle, objectResponse, SessionID);
                }
                // Both flows post a flat string dictionary. The response text is logged and then
                // parsed into TCISDZFPResponse.
                BackMessage = DoHttpPost.DoPost(Parameters, url);
               

                InsertSystemLog("url:" + url + ",发票抬头:" + billTitle + ",缴款明细ID:" + paymentIDs + ",预收款明细ID:" + preIDs + ",电子发票[开具电子发票]返回报文:" + BackMessage);
               

                backTCISDZFPResponse = JsonConvert.DeserializeObject<TCISDZFPResponse>(BackMessage);//反序列化到对象中；

             



                if (PublicFuction.CNullToStr(YFPHM) != "")
                {
                    // Reversal results come from queryZfList, filtered to the original code/number
                    // with status 1 and the first page of 10.
                    urlQeryResult = dzfpurlName + "/advSer/inv/queryZfList";
                    if (PublicFuction.CNullToInt(backTCISDZFPResponse.code) == 1)      //开具发票成功
                    {
                        Dictionary<string, string> Parameters2 = new Dictionary<string, string>();
                        Parameters2.Add("fpdm", YFPDM);
                        Parameters2.Add("fphm", YFPHM);
                        Parameters2.Add("status",  "1");  //状态 开具成功
                        Parameters2.Add("pageNo", "0");
                        Parameters2.Add("pageSize",  "10"); 
                        Parameters2.Add("pkey", objectResponse.pkey);
                  
                        //请求结果获取
                        try
                        {
                            TCISDZFPRResponse RFPTCISDZFPRResponse = new TCISDZFPRResponse();

                            //此处添加循环，检测5次，隔2秒
                            for (int j = 0; j < 5; j++)
                            {
                                // The wait comes before each query, so even a first successful
                                // poll costs one full interval.
                                Thread.Sleep(sleepTimes * 1000);//休息2秒 
                               
                                BackMessage = DoHttpPost.DoPost(Parameters2, urlQeryResult);


                                InsertSystemLog("url:" + urlQeryResult + ",发票抬头:" + billTitle + ",缴款明细ID:" + paymentIDs + ",预收款明细ID:" + preIDs + ",电子发票[查询红字发票]返回报文:" + BackMessage);
                               

                                // Each failed poll increments j in the else branch as well as in
                                // the loop header. With the limit of 5, polls happen only at j =
                                // 0, 2 and 4, so at most three times.
                                RFPTCISDZFPRResponse = JsonConvert.DeserializeObject<TCISDZFPRResponse>(BackMessage);//反序列化到对象中；

                                //开票成功，则跳出循环
                                if (PublicFuction.CNullToInt(RFPTCISDZFPRResponse.code) == 1)
                                {
                                    // Setting j to 5 ends the loop immediately after a code 1
                                    // reply.
                                    j = 5;
                                }
                                else
                                { j++; }//开票失败，继续循环

                            }
                            //开票成功
                            if (PublicFuction.CNullToInt(RFPTCISDZFPRResponse.code) == 1)
                            {
                                // Uses the first entry of the query result list. If that list is
                                // empty or null, the exception lands in the catch below.
                                Dictionary<string, string> Parameters3 = new Dictionary<string, string>();
                                Parameters3.Add("fpdm", RFPTCISDZFPRResponse.@object[0].fpdm);
                                Parameters3.Add("fphm", RFPTCISDZFPRResponse.@object[0].fphm);
                                Parameters3.Add("nsrsbh", objectResponse.nsrsbh);
                                Parameters3.Add("pkey", objectResponse.pkey);

                                // The GetfpRequest object mirrors Parameters3 only so the request
                                // can be logged as JSON; the dictionary is what gets posted.
                                GetfpRequest getfp = new GetfpRequest();
                                getfp.fpdm = RFPTCISDZFPRResponse.@object[0].fpdm;
                                getfp.fphm = RFPTCISDZFPRResponse.@object[0].fphm;
                                getfp.nsrsbh = objectResponse.nsrsbh;
                                getfp.pkey = objectResponse.pkey;
                                string json = JsonConvert.SerializeObject(getfp); //序列化

                                TCISDZFPResponse backTCISDZFPResponse1 = new TCISDZFPResponse();

                                InsertSystemLog("url:" + urlExtra + ",发票抬头:" + billTitle + ",缴款明细ID:" + paymentIDs + ",预收款明细ID:" + preIDs + ",电子发票[提取发票电子版式文件]请求报文发票明细:" + json);
                               
                                   
                                BackMessage = DoHttpPost.DoPost(Parameters3, urlExtra);


                                InsertSystemLog("url:" + urlExtra + ",发票抬头:" + billTitle + ",缴款明细ID:" + paymentIDs + ",预收款明细ID:" + preIDs + ",电子发票[提取发票电子版式文件]返回报文:" + BackMessage);
                              

                                backTCISDZFPResponse1 = JsonConvert.DeserializeObject<TCISDZFPResponse>(BackMessage);//反序列化到对象中；

                                ObjectResponse backResponse = new ObjectResponse();
                                backResponse.fpdm = RFPTCISDZFPRResponse.@object[0].fpdm;
                                backResponse.fphm = RFPTCISDZFPRResponse.@object[0].fphm;
                                backTCISDZFPResponse.@object = backResponse;
                                // On success the returned response is rebuilt: code becomes "3",
                                // and object holds the new invoice code and number. The url is
                                // filled only when getFp itself answered "1".
                                backTCISDZFPResponse.code = "3";
                                //成功的话，返回文件路径
                                if (backTCISDZFPResponse1.code == "1")
                                {
                                    backTCISDZFPResponse.url = backTCISDZFPResponse1.@object.url;
                                }


                                // Recorded with status 1 once the query reported success, even if
                                // fetching the layout file failed.
                                SaveDzBillInfo(houseTaxInfo.PrecinctID, paymentIDs, preIDs, SessionID, billTitle, CustomerTaxCode,
                                    CustomerAddressPhone, CustomerBankAccount, PublicFuction.CNullToStr(YFPHM),
                                    objectResponse.pkey, objectResponse.nsrsbh, PublicFuction.CNullToStr(YFPDM),
                                    PublicFuction.CNullToStr(YFPHM), 1, 0);


                            }

                        }
                        catch (Exception ex)
                        {
                            // Any exception in polling or extraction, including network or JSON
                            // errors, is recorded with status 0. It is not rethrown, so the caller
                            // still receives the insertZf response.
                            SaveDzBillInfo(houseTaxInfo.PrecinctID, paymentIDs, preIDs, SessionID, billTitle, CustomerTaxCode,
                                   CustomerAddressPhone, CustomerBankAccount, PublicFuction.CNullToStr(YFPHM),
                                  objectResponse.pkey, houseTaxInfo.TaxNo, PublicFuction.CNullToStr(YFPDM),
                                  PublicFuction.CNullToStr(YFPHM), 0, 0);

                        }
                    }
                }
                else
                {
                    // The issue request must return code 1 with an object carrying the task id.
                    // Otherwise nothing is polled or saved and the raw response is returned.
                    if (PublicFuction.CNullToInt(backTCISDZFPResponse.code) == 1 && backTCISDZFPResponse.@object != null)   //发起开票请求
                    {
                        // queryKpResult is only serialized for the log, but its id, nsrsbh and
                        // pkey are reused when saving the result below.
                        queryKpResult queryKpResult = new queryKpResult();
                        queryKpResult.id = PublicFuction.CNullToStr(backTCISDZFPResponse.@object.id);
                        queryKpResult.nsrsbh = objectResponse.nsrsbh;
                        queryKpResult.pkey = objectResponse.pkey;
                       string json1 = JsonConvert.SerializeObject(queryKpResult); //序列化

                        Dictionary<string, string> Parameters1 = new Dictionary<string, string>();
                        Parameters1.Add("id", PublicFuction.CNullToStr(backTCISDZFPResponse.@object.id));
                        Parameters1.Add("nsrsbh", objectResponse.nsrsbh);
                         Parameters1.Add("pkey", objectResponse.pkey);
                      


                        //此处添加循环，检测5次，隔2秒
                        for (int j = 0; j < 10; j++)
                        {
                            // Code "4" means the invoice is still being issued and polling
                            // continues; any other code stops it. Since "4" adds an extra
                            // increment, at most five polls run (j = 0, 2, 4, 6, 8).
                            Thread.Sleep(sleepTimes * 1000);//休息2秒 

                            InsertSystemLog("url:" + urlQeryResult + ",发票抬头:" + billTitle + ",缴款明细ID:" + paymentIDs + ",预收款明细ID:" + preIDs + ",电子发票[查询开票结果]请求报文发票明细:" + json1);
                            
                            BackMessage = DoHttpPost.DoPost(Parameters1, urlQeryResult);
                            // backTCISDZFPResponse is overwritten by each poll, so everything
                            // after the loop sees only the last reply.
                            backTCISDZFPResponse = JsonConvert.DeserializeObject<TCISDZFPResponse>(BackMessage);//反序列化到对象中；

                            //还正在开票中，则继续循环
                            if (backTCISDZFPResponse.code == "4")
                            {
                                j++;
                            }
                            else
                            {
                                j = 10;
                            }

                        }

                        // Only the final poll's reply is logged here; earlier replies are
                        // discarded.
                        InsertSystemLog("url:" + urlQeryResult + ",发票抬头:" + billTitle + ",缴款明细ID:" + paymentIDs + ",预收款明细ID:" + preIDs + ",电子发票[查询开票结果]返回报文:" + BackMessage);
                       
                        //最终查询结果
                        if (backTCISDZFPResponse.@object != null)
                        {
                        // When the last reply names an invoice, getFp is called with its code and
                        // number to obtain the layout-file URL.
                        Dictionary<string, string> Parameters3 = new Dictionary<string, string>();
                        Parameters3.Add("fpdm", backTCISDZFPResponse.@object.fpdm);
                        Parameters3.Add("fphm", backTCISDZFPResponse.@object.fphm);
                        Parameters3.Add("nsrsbh", objectResponse.nsrsbh);
                        Parameters3.Add("pkey", objectResponse.pkey);

                        GetfpRequest getfp = new GetfpRequest();
                        getfp.fpdm = backTCISDZFPResponse.@object.fpdm;
                        getfp.fphm = backTCISDZFPResponse.@object.fphm;
                        getfp.nsrsbh = objectResponse.nsrsbh;
                        getfp.pkey = objectResponse.pkey;
                        string json = JsonConvert.SerializeObject(getfp); //序列化

                        TCISDZFPResponse backTCISDZFPResponse1 = new TCISDZFPResponse();

                        InsertSystemLog("url:" + urlExtra + ",发票抬头:" + billTitle + ",缴款明细ID:" + paymentIDs + ",预收款明细ID:" + preIDs + ",电子发票[提取发票电子版式文件]请求报文发票明细:" + json);
                       
                        BackMessage = DoHttpPost.DoPost(Parameters3, urlExtra);


                        InsertSystemLog("url:" + urlExtra + ",发票抬头:" + billTitle + ",缴款明细ID:" + paymentIDs + ",预收款明细ID:" + preIDs + ",电子发票[提取发票电子版式文件]返回报文:" + BackMessage);

                        backTCISDZFPResponse1 = JsonConvert.DeserializeObject<TCISDZFPResponse>(BackMessage);//反序列化到对象中；

                        //成功的话，返回文件路径
                        if (backTCISDZFPResponse1.code == "1")
                        {
                            backTCISDZFPResponse.url = backTCISDZFPResponse1.@object.url;
                        }


                        }

                        // Only a final code of "3" is recorded as status 1. A timeout still at
                        // "4", or any other code, is recorded as status 0.
                        if (backTCISDZFPResponse.code == "3")
                        {
                           
                           
                                // Parameters["memo"] always exists on this path because the
                                // issue-request builder adds it unconditionally.
                                SaveDzBillInfo(houseTaxInfo.PrecinctID, paymentIDs, preIDs, SessionID, billTitle, CustomerTaxCode,
                                CustomerAddressPhone, CustomerBankAccount, PublicFuction.CNullToStr(YFPHM),
                                queryKpResult.id, queryKpResult.nsrsbh, queryKpResult.pkey,
                                Parameters["memo"], 1, 0);
                           
                        }
                        else
                        {
                          
                                SaveDzBillInfo(houseTaxInfo.PrecinctID, paymentIDs, preIDs, SessionID, billTitle, CustomerTaxCode,
                                CustomerAddressPhone, CustomerBankAccount, PublicFuction.CNullToStr(YFPHM),
                                queryKpResult.id, queryKpResult.nsrsbh, queryKpResult.pkey,
                                Parameters["memo"], 0, 0);
                           

                        }
                    }
                }

            }
            else
            {
                // Reached only when the server address parameter is empty.
                throw new Exception("获取电子发票失败：未设置税控电子开票服务器地址,参数[3035200605]");
            }
            // For a new invoice this is the last query reply, possibly with url added. For a
            // reversal it is the insertZf reply, or the rebuilt code "3" response on success.
            return backTCISDZFPResponse;
        }


        /// <summary>
        /// Builds the form for a new invoice. A stored procedure returns one row per charge line,
        /// each row becomes a goods entry, and signed totals are accumulated for the header.
        /// </summary>
        private Dictionary<string, string> GetRequeset(HouseTaxInfo houseTaxInfo, string paymentIDs, string preIDs, string billTitle, ObjectResponse objectResponse, string SessionID)
        {
            SystemParamValue sysA = new SystemParamValue();
            //需要在json格式中赋值的
            string TCISRestrict = string.Empty;
            Dictionary<string, string> Parameters = new Dictionary<string, string>();
            // Set per row: -1 when that row has a negative amount, otherwise 1. Quantity, tax and
            // totals are all multiplied by it.
            int flag = 1;//用来判断是蓝票还是红票，1是蓝票，－1是红票
            string remark = "";
            decimal allMoney = 0m;
            decimal allTax = 0m;
            decimal allTaxIn = 0m;

            //判断是否是按计划期间开票
            int dzfpPeriodflag = PublicFuction.CNullToInt(sysA.getParamValue("3035200605", "19"));

            TCISDZFPRequest json = new TCISDZFPRequest();
            DataTable dt = new DataTable();
            ParameterList paams = new ParameterList();
            // ID lists are passed as whole comma-joined strings; splitting them is left to the
            // procedure.
            paams.addParameter("@PaymentIDs", SqlDbType.VarChar, 0, paymentIDs);
            paams.addParameter("@SessionID", SqlDbType.VarChar, 0, SessionID);
            paams.addParameter("@PreIDs", SqlDbType.VarChar, 0, preIDs);
            paams.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            // Any non-positive return code aborts with an exception carrying that code.
            ReturnCode rc = DataSource.RunProc("Charge_Bill_DisplayForDZFP", paams, dt);
            if (rc.Code > 0)
            {
                List<Spobj> newSpobj = new List<Spobj>();
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DataRow dr = dt.Rows[i];
                    decimal BillFund = PublicFuction.CNullToDec(dr["BillFund"]);
                    // When an original invoice number is set, positive amounts are negated so
                    // every line is issued as a reversal.
                    if (BillFund > 0 && PublicFuction.CNullToStr(YFPHM) != "")//更正专票的，全部冲红
                    {
                        BillFund = 0 - BillFund;
                    }
                    // The sign is chosen per row, so a mix of positive and negative rows produces
                    // mixed line signs within one invoice.
                    if (BillFund < 0)
                    {
                        flag = -1;
                    }
                    else
                    {
                        flag = 1;
                    }
                    // The stored rate is a percentage, so 6 becomes "0.06" and 13 becomes "0.13".
                    string taxrate = (PublicFuction.CNullToDec(dr["TaxRate"]) / 100).ToString("0.00");
                    decimal tempPeriodCnt = 1;
                    string tempPriceUnit = "";
                    // Only when parameter 3035200605/19 equals 1 do the period count and unit come
                    // from the row; otherwise each line counts as 1 period with an empty unit.
                    if (dzfpPeriodflag == 1)
                    {//开具发票需要按照计划来
                        tempPeriodCnt = PublicFuction.CNullToDec(dr["PeriodCnt"]);
                        tempPriceUnit = PublicFuction.CNullToStr(dr["PriceUnit"]);
                    }

                    // Quantity and unit price are left blank when DummyMeterID is positive.
                    // Otherwise quantity is flag × periods as an integer, and unit price is gross
                    // amount / periods rounded to 8 places. For example, 300 net + 18 tax over 3
                    // periods gives price 106 and quantity "3", or "-3" for a negative row.
                    Spobj MyJsonSpobj = new Spobj()
                    {
                        //每条发票货物明细
                        spmc = PublicFuction.CNullToStr(dr["ChargeItemName"]),//商品名称
                        spbm = PublicFuction.CNullToStr(dr["GoodsTaxNo"]),//商品编码
                        ggxh = PublicFuction.CNullToStr(dr["CalcDate"]),//规格型号,用来显示业务月份
                        dw = tempPriceUnit,//单位，用来显示单价，//数量，用来显示月数
                        sl = (PublicFuction.CNullToInt(dr["DummyMeterID"]) > 0 ? "" : PublicFuction.CNullToInt((flag * tempPeriodCnt)).ToString()),//数量
                        dj = (PublicFuction.CNullToInt(dr["DummyMeterID"]) > 0 ? "" : Math.Round((PublicFuction.CNullToDec(dr["NotTaxAmount"]) + PublicFuction.CNullToDec(dr["TaxAmount"])) / tempPeriodCnt, 8).ToString()),//单价
                        je = BillFund.ToString("0.00"),//金额
                        slv = taxrate,//税率
                        se = (PublicFuction.CNullToDec(dr["TaxAmount"]) * flag).ToString("0.00"),//税额
				
                    };
                    newSpobj.Add(MyJsonSpobj);

                    //每条发票明细的税额
                    allMoney = allMoney + PublicFuction.CNullToDec(dr["NotTaxAmount"]) * flag;
                    // Tax and gross are multiplied by the row's sign, so the totals are net sums.
                    // For example, rows of 318 and -106 gross give allTaxIn 212.
                    allTax = allTax + PublicFuction.CNullToDec(dr["TaxAmount"]) * flag;
                    allTaxIn = allTaxIn + (PublicFuction.CNullToDec(dr["NotTaxAmount"]) + PublicFuction.CNullToDec(dr["TaxAmount"])) * flag;

                }


                // A positive Quota caps the absolute gross total; zero or less disables the check.
                // With Quota 10000, a total of -12000 throws.
                if(houseTaxInfo.Quota > 0 && houseTaxInfo.Quota < Math.Abs(PublicFuction.CNullToDec(allTaxIn.ToString())))
                {
                    throw new Exception("开具单笔电子发票金额最大不能超过" + houseTaxInfo.Quota);
                }
                remark = PublicFuction.CNullToStr(BillRemark);
                // The goods list travels as a JSON string inside a single form field, not as
                // separate fields.
                string SpobjJson = JsonConvert.SerializeObject(newSpobj);  //序列化可能是数组的
                Parameters.Add("xfnsrsbh", objectResponse.nsrsbh);
                Parameters.Add("gfnsrsbh", PublicFuction.CNullToStr(CustomerTaxCode));
                Parameters.Add("gfmc", billTitle);
                Parameters.Add("gfyhmczh", PublicFuction.CNullToStr(CustomerBankAccount));
                // The buyer address/phone field is filled from the house list for the payment IDs,
                // with '>' characters removed.
                Parameters.Add("gfdzdh", PublicFuction.CNullToStr(GetHouseList(paymentIDs, 0)).Replace(">", ""));
                Parameters.Add("jehj", allTaxIn.ToString());
                Parameters.Add("spobj", SpobjJson);
                Parameters.Add("phone", "");
                Parameters.Add("email", "");
                Parameters.Add("wechat", "");
                Parameters.Add("kpr", "");
                Parameters.Add("skr", "");
                Parameters.Add("fhr", "");
                Parameters.Add("memo", remark);
                Parameters.Add("pkey", objectResponse.pkey);
                Parameters.Add("type", "00XX0200");
                Parameters.Add("taxType", "1");

                // This typed object duplicates the posted dictionary and exists only to be logged
                // as JSON. Changing it does not change the request.
                json.xfnsrsbh = objectResponse.nsrsbh;
                json.gfnsrsbh = PublicFuction.CNullToStr(CustomerTaxCode);
                json.gfmc = billTitle;
                json.gfyhmczh = PublicFuction.CNullToStr(CustomerBankAccount);
                json.gfdzdh = PublicFuction.CNullToStr(GetHouseList(paymentIDs, 0)).Replace(">", "");
                json.jehj = allTaxIn.ToString();
                json.spobj = SpobjJson;
                json.phone ="";
                json.email = "";
                json.wechat ="";
                json.kpr ="";
                json.skr ="";
                json.fhr ="";
                json.memo = remark;
                json.pkey = objectResponse.pkey;
                json.type = "00XX0200";


                json.taxType = 1;
                TCISRestrict = JsonConvert.SerializeObject(json); //序列化
                InsertSystemLog("发票抬头:" + billTitle + ",缴款明细ID:" + paymentIDs + ",预收款明细ID:" + preIDs + ",电子发票[开具电子发票]请求报文发票明细:" + TCISRestrict);
              
            }
            else
            {
                // The message includes the procedure's return code for diagnosis.
                throw new Exception("获取电子发票开票数据失败:" + rc.Code);
            }
            return Parameters;
        }
        private Dictionary<string, string> GetRequeset(HouseTaxInfo houseTaxInfo, ObjectResponse objectResponse)
        {
            SystemParamValue sysA = new SystemParamValue();
            //需要在json格式中赋值的
            string KjXxbSws = string.Empty;
        

            // Builds the reversal form: seller tax number, original invoice code and number, and
            // the request key. No line items are sent.
            Dictionary<string, string> Parameters = new Dictionary<string, string>();

            TCISDZFPRequestHz json = new TCISDZFPRequestHz();
     
         

            Parameters.Add("nsrsbh", objectResponse.nsrsbh);
            Parameters.Add("fpdm", PublicFuction.CNullToStr(YFPDM));
            Parameters.Add("fphm", PublicFuction.CNullToStr(YFPHM));


            Parameters.Add("pkey", objectResponse.pkey);
        
            json.nsrsbh = objectResponse.nsrsbh;
            json.fpdm = PublicFuction.CNullToStr(YFPDM);
            json.fphm = PublicFuction.CNullToStr(YFPHM);

            json.pkey = objectResponse.pkey;
          
            KjXxbSws = JsonConvert.SerializeObject(json); //序列化
            InsertSystemLog("电子发票[开具红字电子发票]请求报文发票明细:" + KjXxbSws);
        
            return Parameters;
        }

     
	    /// <summary>
        /// 获取电子发票请求密钥
        /// </summary>
        /// <returns>请求密钥信息</returns>
        public ObjectResponse GetTCISToken(HouseTaxInfo houseTaxInfo)
	    {

            // Per-house AppID and AppKey take priority. Each one that is empty falls back
            // separately to system parameters 3035200605/6 and /7.
            ObjectResponse backResponse = new ObjectResponse();

            string BackMessage = "";
            string appId = string.Empty;
            string appSecret = string.Empty;
            SystemParamValue sysA = new SystemParamValue();

            appId = houseTaxInfo.AppID;
            appSecret = houseTaxInfo.AppKey;

            if (string.IsNullOrEmpty(appId))
            {
                appId = sysA.getParamValue("3035200605", "6");
            }

            if (string.IsNullOrEmpty(appSecret))
            {
                appSecret = sysA.getParamValue("3035200605", "7");
            }
            // If the server address is empty, no request is made and an empty ObjectResponse is
            // returned.
            string dzfpurlName = sysA.getParamValue("3035200605", "5");
            if (!string.IsNullOrEmpty(dzfpurlName))
            {
                TCISDZFPResponse m = new TCISDZFPResponse();

                string getTokenUrl = dzfpurlName + "/advSer/getToken";

                //公共参数
                Dictionary<string, string> Parameters = new Dictionary<string, string>();
                Parameters.Add("appId", appId);
                Parameters.Add("appSecret", appSecret);
                GetTokenRequest getToken = new GetTokenRequest();
                getToken.appId =appId;
                // The secret is replaced with asterisks in the logged JSON whenever it is
                // non-empty.
                getToken.appSecret = string.IsNullOrEmpty(appSecret) ? appSecret : "******";
               
                string json = JsonConvert.SerializeObject(getToken); //序列化
                InsertSystemLog("url:" + getTokenUrl + ",电子发票[获取请求密钥]请求报文:" + json);
               
                BackMessage = DoHttpPost.DoPost(Parameters, getTokenUrl);

                InsertSystemLog("url:" + getTokenUrl + ",电子发票[获取请求密钥]返回报文:" + BackMessage);
               
                m = JsonConvert.DeserializeObject<TCISDZFPResponse>(BackMessage);//反序列化到对象中；
                // Success requires code "1" and a non-null map. The map supplies the nsrsbh and
                // pkey that every later request in this class sends.
                if (m.code == "1" && m.map != null)
                {

                    backResponse = m.map;
                }
                else
                {
                    throw new Exception("获取电子发票请求密钥失败：" + m.message);
                }
            }
            return backResponse;
	    }


        /// <summary>
        /// 冲正
        /// </summary>
        /// <param name="FPQQLSH">电子发票交易流水</param>
        /// <param name="billTitle">发票抬头</param>
        /// <param name="paymentIDs">缴款ID</param>
        /// <param name="preIDs">预收款ID</param>
        /// <param name="SessionID">会话ID</param>
        /// <returns></returns>
        public WyglClass.eliWebService.ReturnElectronice PostDZFPBillInfA9(string FPQQLSH, string billTitle, string paymentIDs, string preIDs, string SessionID)
        {
            // Delegates to the six-argument overload, passing 0 as the final argument, and returns
            // its result unchanged.
            return PostDZFPBillInfA9(FPQQLSH, billTitle, paymentIDs, preIDs, SessionID, 0);
        }
   
    }
}
