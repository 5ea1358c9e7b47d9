/*
 * Issues, checks and fetches electronic invoices through a remote invoicing platform, using
 * billing rows read from SQL Server and writing outcomes back to it. Every request takes the same
 * path. A JSON body is Base64-encoded, and its SHA-256 hex digest is AES-encrypted into a content
 * key. JsonPost wraps both in an envelope, and Post2Url sends it with a client certificate. A
 * reply whose returnCode is "0000" has its content Base64-decoded and deserialized.
 * PostDZFPBillInfoCxfServerKp builds the invoice from stored-procedure rows, sends it, then polls
 * the query interface. QueryElectricKp and FPCFDZDZPT use only the query step, and buyer details
 * come from instance fields set by the constructors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;
using COSystemLib.Base;
using COSystemLib.Ado;
using System.Security.Cryptography.X509Certificates;
using System.Net;
using System.IO;
using System.Security.Cryptography;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Obtelix.ElecInvoice
{
    public partial class InvoiceGX
    {
        //客户税号
        public string CustomerTaxCode;
        //客户手机号
        public string CustomerAddressPhone;
        //客户银行账号
        public string CustomerBankAccount;
        //发票备注
        public string BillRemark;
        //手机号码
        public string MobilePhone;
        //原发票号码/代码
        public string YFPHM;
        public string YFPDM;
        //邮箱
        public string Email = "";

        //开票人
        public string KPRUserName;
        //复核人
        public string FHRUserName;
        //收款人
        public string SKRUserName;
        //收款备注
        public string skMessage = "";

        /// <summary>
        /// Shared by every instance. Each request and reply below is written both here and through
        /// InsertSystemLog, so the two logs carry the same text.
        /// </summary>
        private static COSystemLib.Log.ILogger dbLog = new COSystemLib.Log.DBLogger();
        /// <summary>
        /// Decrypted once, when the type is first used. If the ConnectionString app setting is
        /// absent, ToString throws inside the static initializer, and the whole type then fails
        /// with a TypeInitializationException.
        /// </summary>
        static string ConnectionString = PublicFuction.Decrypt(ConfigurationSettings.AppSettings["ConnectionString"].ToString());
        /// <summary>
        /// One shared SystemParamValue serves every configurable value in this class. Each value is
        /// fetched with getParamValue(group, item) and converted with CNullToStr or CNullToInt
        /// before use.
        /// </summary>
        private static SystemParamValue paramValue = new SystemParamValue();
        //连接对象
        private SqlConnection conn = new SqlConnection(ConnectionString);

        private static PublicTools t = new PublicTools();

        private string client_id = string.Empty;
        private string client_secret = string.Empty;

        private string elec_ServerIP = string.Empty;
        private string AppID = string.Empty;
        private string access_token = string.Empty;

        private string method = string.Empty;
        private string grant_type = string.Empty;
        /// <summary>
        /// Overwritten with the seller tax number at the start of each entry method, so an instance
        /// holds only the value from its last call.
        /// </summary>
        private string NNtaxnum = string.Empty;

        #region 构造函数

        /// <summary>
        /// Sets the buyer fields to empty strings rather than null. KPRUserName, FHRUserName and
        /// SKRUserName are not set here; when CNullToStr of them is empty, the issue step replaces
        /// them with the logged-in user or "admin".
        /// </summary>
        public InvoiceGX()
        {
            YFPHM = "";
            YFPDM = "";
            CustomerTaxCode = "";
            CustomerAddressPhone = "";
            CustomerBankAccount = "";
            BillRemark = "";
            MobilePhone = "";
        }

        /// <summary>
        /// Constructor for a normal issue: YFPHM stays empty, so billing rows keep their own sign.
        /// Remark must not be null, because Replace is called on it. Spaces, line breaks and tabs
        /// are all removed, even inside words, so "Block A\r\nRoom 3" becomes "BlockARoom3". Email
        /// keeps its empty default.
        /// </summary>
        public InvoiceGX(string TaxCode, string AddressPhone, string BankAccount, string Remark, string kPRUserName, string fHRUserName, string sKRUserName, string mobilePhone)
        {
            CustomerTaxCode = TaxCode;

            CustomerAddressPhone = AddressPhone;

            CustomerBankAccount = BankAccount;

            BillRemark = Remark.Replace(" ", "").Replace("\n", "").Replace("\t", "").Replace("\r", "");
            YFPHM = "";
            YFPDM = "";
            KPRUserName = kPRUserName;
            FHRUserName = fHRUserName;
            SKRUserName = sKRUserName;
            MobilePhone = mobilePhone;
        }
        /// <summary>
        /// Same as the previous constructor, but also sets Email, which becomes the buyer e-mail in
        /// the issue request.
        /// </summary>
        public InvoiceGX(string TaxCode, string AddressPhone, string BankAccount, string Remark, string kPRUserName, string fHRUserName, string sKRUserName, string mobilePhone, string email)
        {
            CustomerTaxCode = TaxCode;

            CustomerAddressPhone = AddressPhone;

            CustomerBankAccount = BankAccount;

            BillRemark = Remark.Replace(" ", "").Replace("\n", "").Replace("\t", "").Replace("\r", "");
            YFPHM = "";
            YFPDM = "";
            KPRUserName = kPRUserName;
            FHRUserName = fHRUserName;
            SKRUserName = sKRUserName;
            MobilePhone = mobilePhone;
            Email = email;
        }

        /// <summary>
        /// Constructor for a reversal. A non-empty yFPHM makes the issue step negate every positive
        /// BillFund, which marks the invoice as negative and fills the original code, number and
        /// date fields. BillRemark is empty, and MobilePhone and the three issuer names are left
        /// null.
        /// </summary>
        public InvoiceGX(string yFPHM, string yFPDM, string TaxCode, string AddressPhone, string BankAccount)
        {
            YFPHM = yFPHM;
            YFPDM = yFPDM;
            CustomerTaxCode = TaxCode;

            CustomerAddressPhone = AddressPhone;

            CustomerBankAccount = BankAccount;

            BillRemark = "";     
        }
        #endregion
         
        #region 删除临时表
        public void DeleteSessionID(string SessionID)
        {
            ParameterList paramList = new ParameterList();
            // Removes the helper rows stored under SessionID on the default data source. In this
            // class it is called only after the platform has accepted an issue.
            paramList.addParameter("@SessionID", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(SessionID));

            string sql = "delete from Wygl_Charge_PaymentHelp where SessionID = @SessionID";
            COSystemLib.DataSource.Execute(sql, paramList);

        }
        #endregion

        #region 更新开票失败的信息
        public void DoFailDzBill(long DzID, int DBID, string remark)
        {
            // DzID is a long, so the concatenated text is a plain number. The three updates run
            // together, and only when row DzID exists with an empty Fpqqlsh. The row is then
            // marked IsBill=2 with the remark, and the payment and prepayment rows pointing at
            // DzID get their DzID set back to 0.
            string cmdText = " if exists(select 1 from Bill_DzBillInfo with(nolock) where ID=" + DzID + " and Fpqqlsh='' ) ";
            cmdText = cmdText + " begin   update Bill_DzBillInfo set IsBill=2,remark=@remark where Fpqqlsh='' and ID=" + DzID;
            cmdText = cmdText + "  update Wygl_Charge_ChargePayment set DzID=0 where DzID=" + DzID;
            cmdText = cmdText + "  update Wygl_Charge_PrePaymentDetail set DzID=0 where DzID=" + DzID;
            cmdText += " end ";
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@remark", SqlDbType.NVarChar, 0, PublicFuction.CNullToStr(remark));
            // A DBID above 1 selects a sub-database: the string t returns for that DBID is
            // decrypted and used as the connection for this batch. DBID 0 and 1 use the default
            // data source.
            if (DBID > 1)
            {
                string SubConnectionString = t.SubConnStringRouteByDBID(DBID);
                SqlConnection conn = new SqlConnection(PublicFuction.Decrypt(SubConnectionString));
                COSystemLib.DataSource.Execute(conn, cmdText, paramList);
            }
            else
            {
                COSystemLib.DataSource.Execute(cmdText, paramList);
            }
        }
        #endregion

        #region 电子发票打印
        /// <summary>
        /// Looks up one invoice by its request serial FPQQLSH and returns its PDF_URL. The seller
        /// tax number and the platform URL come from the tax settings found for BillUsedID. The
        /// query body asks the GP_FPCX interface for FPQQLSH under that seller.
        /// </summary>
        public string FPCFDZDZPT(string FPQQLSH, long BillUsedID)
        {
            GXQueryElectricKpResult result = new GXQueryElectricKpResult();

            string REQUEST_COMMON_FPCX = string.Empty;
            string data = string.Empty;
            string resultStr = string.Empty;
            HouseTaxInfo houseTaxInfo = new HouseTaxInfo();
            houseTaxInfo = t.GetHouseTaxSetting(BillUsedID);
            NNtaxnum = houseTaxInfo.TaxNo;
            string url = houseTaxInfo.dzfpURL;
            // （2）发票查询获取 pdf 文件
            REQUEST_COMMON_FPCX = "{\"REQUEST_COMMON_FPCX\":{\"FPQQLSH\":\"" + FPQQLSH + "\",\"XSF_NSRSBH\":\"" + houseTaxInfo.TaxNo + "\",\"FHQXX\":\"0\"}}";


            //Log日志
            dbLog.LogMessage("国信电子发票查询请求:" + elec_ServerIP + "?order=" + REQUEST_COMMON_FPCX);
            t.InsertSystemLog("国信电子发票查询请求:" + elec_ServerIP + "?order=" + REQUEST_COMMON_FPCX + ",流水号:" + FPQQLSH + ",发票请求流水号" + FPQQLSH);
            #region JsonPost方式pdf请求
            //发送请求
            string kpString1 = "GP_FPCX";
            // Content-key derivation, shared by all three requests. The Base64 body is hashed with
            // SHA-256, and the 64 uppercase hex digits are lowercased. AESEncrypt pads those 64
            // bytes to 80 bytes, because PKCS7 adds a full 16-byte block, and returns them as a
            // 108-character Base64 string.
            string templatedata64b = EncodeBase64(REQUEST_COMMON_FPCX);
            string sha = EncryptSHA256(templatedata64b).ToLower();
            string content_key = AESEncrypt(sha);
            data = JsonPost(kpString1, templatedata64b, content_key, FPQQLSH);
            #endregion
            //解析返回值
            #region Post方式打印
            //解析返回值
            resultStr = Post2Url(houseTaxInfo.dzfpURL, data);
            // An empty reply skips decoding. resultStr stays empty, DeserializeObject then returns
            // null, and reading result.data throws. A reply whose returnCode is not "0000" throws
            // with the platform's returnMessage.
            if (resultStr != "")
            {
                JObject jo = JObject.Parse(resultStr);
                // If interface, returnStateInfo or returnCode is missing, the JObject indexer
                // yields null and the chained lookup throws NullReferenceException instead of the
                // message below.
                if (jo["interface"]["returnStateInfo"]["returnCode"].ToString().Equals("0000"))
                {
                    resultStr = DecodeBase64(jo["interface"]["data"]["content"].ToString());
                }
                else
                {
                    throw new Exception("获取电子发票失败!" + jo["interface"]["returnStateInfo"]["returnMessage"].ToString());
                }
            }
            #endregion
            //Log日志
            dbLog.LogMessage("国信电子发票开票返回:" + resultStr);
            t.InsertSystemLog("国信电子发票开票返回:" + resultStr);
            //解析返回值
            result = JsonConvert.DeserializeObject<GXQueryElectricKpResult>(resultStr);

            // The URL is returned exactly as the platform sent it; nothing here downloads or
            // checks it.
            string pdfUrl = result.data.PDF_URL;
            return pdfUrl;
        }
        #endregion

        #region 电子发票查询          
        /// <summary>
        /// Queries one invoice by FPQQLSH and returns the decoded reply, which may carry a code
        /// other than "0000" or a null data. Tax settings come from paymentIDs, or from preIDs when
        /// paymentIDs is empty.
        /// </summary>
        public GXQueryElectricKpResult QueryElectricKp(string paymentIDs, string preIDs,string identity,string fpqqlsh, string FPQQLSH, long DzID)
        {

            try
            {
                HouseTaxInfo houseTaxInfo = new HouseTaxInfo();
                if (PublicFuction.CNullToStr(paymentIDs) == "")
                {
                    houseTaxInfo = t.GetHouseTaxSetting2(preIDs);
                }
                else
                {
                    houseTaxInfo = t.GetHouseTaxSetting(paymentIDs);
                }
                NNtaxnum = houseTaxInfo.TaxNo;

                GXQueryElectricKpResult result = new GXQueryElectricKpResult();

                string REQUEST_COMMON_FPCX = string.Empty;
                string data = string.Empty;
                string resultStr = string.Empty;
                // （2）发票查询获取 pdf 文件
                REQUEST_COMMON_FPCX = "{\"REQUEST_COMMON_FPCX\":{\"FPQQLSH\":\"" + FPQQLSH + "\",\"XSF_NSRSBH\":\"" + houseTaxInfo.TaxNo + "\",\"FHQXX\":\"0\"}}";

      
                    //Log日志
                    dbLog.LogMessage("国信电子发票查询请求:" + elec_ServerIP + "?order=" + REQUEST_COMMON_FPCX + "," + houseTaxInfo.dzfpURL);
                    t.InsertSystemLog("国信电子发票查询请求:" + elec_ServerIP + "?order=" + REQUEST_COMMON_FPCX + ",流水号:" + FPQQLSH + ",发票请求流水号" + fpqqlsh + "," + houseTaxInfo.dzfpURL);

                    #region JsonPost方式pdf请求
                    //发送请求
                    string kpString1 = "GP_FPCX";
                    string templatedata64b = EncodeBase64(REQUEST_COMMON_FPCX);
                    string sha = EncryptSHA256(templatedata64b).ToLower();
                    string content_key = AESEncrypt(sha);
                    data = JsonPost(kpString1, templatedata64b, content_key, FPQQLSH);
                    #endregion
                    //解析返回值
                    #region Post方式打印
                    //解析返回值
                    resultStr = Post2Url(houseTaxInfo.dzfpURL, data);

                    //Log日志
                    dbLog.LogMessage("国信电子发票开票返回:" + resultStr);
                    t.InsertSystemLog("国信电子发票开票返回:" + resultStr);
                    if (resultStr != "")
                    {
                        JObject jo = JObject.Parse(resultStr);
                        if (jo["interface"]["returnStateInfo"]["returnCode"].ToString().Equals("0000"))
                        {
                            resultStr = DecodeBase64(jo["interface"]["data"]["content"].ToString());
                        }
                        else
                        {
                            throw new Exception("获取电子发票失败!" + jo["interface"]["returnStateInfo"]["returnMessage"].ToString());
                        }
                    }
                
                
                #endregion
                    //解析返回值
                    result = JsonConvert.DeserializeObject<GXQueryElectricKpResult>(resultStr);
                
                return result;
            }
            catch (Exception e)
            {
                // Rethrowing as a new Exception keeps only the message. The original type, inner
                // exception and stack are dropped, so callers cannot tell a network error from a
                // rejected query.
                throw new Exception(e.Message);
            }
        }
        #endregion

        #region 对该期的收费生成国信电子发票（不打印）
        public GXQueryElectricKpResult PostDZFPBillInfoCxfServerKp(string FPQQLSH, string billTitle, string paymentIDs, string preIDs,string SessionID, int DBID, int InvType, string spdetails = "")
        {
            // Same as the main overload, with IsAlipayCharge fixed at 0.
            return PostDZFPBillInfoCxfServerKp(FPQQLSH,billTitle,paymentIDs,preIDs,SessionID,DBID,0,InvType,spdetails);
        }
        /// <param name="DBID">账套ID</param>
        /// <param name="InvType">InvType为账单类型</param>
        /// <param name="spdetails">账单明细</param>
        public GXQueryElectricKpResult PostDZFPBillInfoCxfServerKp(string FPQQLSH, string billTitle, string paymentIDs, string preIDs, string SessionID,int DBID,int IsAlipayCharge,int InvType, string spdetails = "")
        {
            string kpString = "";

            List<BillDetail> lstBillDetails = new List<BillDetail>();

            string REQUEST_COMMON_FPKJ = string.Empty;
            string data = string.Empty;
            string resultStr = string.Empty;

            GXEnterpriseKpOrder g = new GXEnterpriseKpOrder();

            List<GXEnterpriseKpDetail> kd = new List<GXEnterpriseKpDetail>();

            GXEnterpriseKpResult r = new GXEnterpriseKpResult();

            GXQueryElectricKpResult result = new GXQueryElectricKpResult();


            HouseTaxInfo houseTaxInfo = new HouseTaxInfo();
            // The tax settings supply the seller fields, the quota and the platform URL. When
            // paymentIDs is empty they are looked up from preIDs; in both cases the lookup runs
            // within DBID.
            if (PublicFuction.CNullToStr(paymentIDs) == "")
            {
                houseTaxInfo = t.GetHouseTaxSetting2(preIDs, DBID);
            }
            else
            {
                houseTaxInfo = t.GetHouseTaxSetting(paymentIDs, DBID);
            }
            NNtaxnum = houseTaxInfo.TaxNo;


            // StrSPMXGSLB is a template with bracketed placeholders such as [收费项目] and [仪表读数],
            // which each row fills in below.
            string StrSPMXGSLB = PublicFuction.CNullToStr(paramValue.getParamValue("303534090", "1"));

            //自定义证书
            int usagecertificate = PublicFuction.CNullToInt(paramValue.getParamValue("3035200605", "19"));
            // HiddenTotalVolume and HiddenQuantity decide whether quantity, unit price and unit
            // are filled on each line. Type-3 rows need both at 0; other rows need only
            // HiddenTotalVolume at 0.
            int HiddenTotalVolume = PublicFuction.CNullToInt(paramValue.getParamValue("3035200605", "26"));
            int HiddenQuantity = PublicFuction.CNullToInt(paramValue.getParamValue("3035200605", "29"));
            // fs is reset to 1 for every row, and kplx starts as "1". kpid stays 0 until
            // SaveDzBillInfo returns.
            int fs = 1;
            string bz = "";
            decimal se = 0;
            decimal JSHJ = 0;
            decimal hjse = 0;
            string kplx = "1";
            long kpid = 0;

            try
            {
                DataTable dtUseBill = new DataTable();
                ReturnCode rt = new ReturnCode();
                ParameterList paramList = new ParameterList();
                // The ID lists and the detail list go to Charge_Bill_DisplayForDZFP as VarChar,
                // together with the current user's ID. The procedure fills dtUseBill and reports
                // through rt.Code.
                paramList.addParameter("@PaymentIDs", SqlDbType.VarChar, 0, paymentIDs);
                paramList.addParameter("@SessionID", SqlDbType.VarChar, 1000, SessionID);
                paramList.addParameter("@PreIDs", SqlDbType.VarChar, 0, preIDs);
                paramList.addParameter("@spdetails", SqlDbType.VarChar, 0, spdetails);
                paramList.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);

                // A DBID above 1 runs the procedure on the sub-database whose connection string t
                // returns for DBID, after decrypting it. Otherwise the procedure runs on the
                // default data source, after its inputs are logged.
                if (DBID > 1)
                {
                   
                    //通过账套ID路由子库，并执行账单查询
                    string SubConnectionString = t.SubConnStringRouteByDBID(DBID);
                    SqlConnection conn = new SqlConnection(PublicFuction.Decrypt(SubConnectionString));
                    rt = COSystemLib.DataSource.RunProc(conn, "Charge_Bill_DisplayForDZFP", paramList, dtUseBill);
                }
                else
                {
                    dbLog.LogMessage("Charge_Bill_DisplayForDZFP参数:"+paymentIDs+",SessionID:"+SessionID+",preIDs:"+preIDs+",spdetails:"+spdetails);
                    rt = COSystemLib.DataSource.RunProc("Charge_Bill_DisplayForDZFP", paramList, dtUseBill);

                }
                // Rows are turned into invoice lines only when the procedure reports a positive
                // code. Otherwise the issue stops with an exception.
                if (rt.Code > 0)
                {
                    #region 判断是否按自然月生成账单
                    int isshowcalc2 = t.IsShowCalc2();
                    #endregion

                    #region 电子发票开具
                    // Each row becomes one invoice line and one BillDetail, and adds its signed
                    // amounts to the totals. An empty table gives an order with no lines and zero
                    // totals.
                    for (int i = 0; i < dtUseBill.Rows.Count; i++)
                    {


                        DataRow dr = dtUseBill.Rows[i];

                        GXEnterpriseKpDetail kpDetail = new GXEnterpriseKpDetail();

                        decimal BillFund = PublicFuction.CNullToDec(dr["BillFund"]);
                        //红冲
                        if (BillFund > 0 && PublicFuction.CNullToStr(YFPHM) != "")
                        {
                            BillFund = 0 - BillFund;
                        }

                        //判断是否存在负数红冲
                        fs = 1;
                        if (BillFund < 0)
                        {
                            // fs is this row's sign, for its line and its share of the totals.
                            // kplx stays "2" once any row is negative.
                            fs = -1;
                            kplx = "2";
                        }
                        
                        string SL;
                        string XMJE;
                        // TaxRate is held as a percentage: 6 gives 0.06 and the string "0.06", and
                        // the later Math.Round keeps two decimals. XMJE is the pre-tax amount with
                        // the row's sign, e.g. 100 at fs = -1 gives "-100.00".
                        SL = (PublicFuction.CNullToDec(dr["TaxRate"]) / 100).ToString("0.00");
                        XMJE = (PublicFuction.CNullToDec(dr["NotTaxAmount"]) * fs).ToString("0.00");
                        decimal notTaxAmount = PublicFuction.CNullToDec(dr["NotTaxAmount"]);


                        kpDetail.XMMC = PublicFuction.CNullToStr(dr["ChargeItemName"]);

                        if (isshowcalc2 == 0)
                        {
                            kpDetail.XMMC = PublicFuction.CNullToStr(dr["ChargeItemName"]);
                        }
                        if (PublicFuction.CNullToStr(dtUseBill.Rows[i]["CalcDate"]) == "-")
                        {
                            kpDetail.XMMC = PublicFuction.CNullToStr(dr["ChargeItemName"]);
                        }
                        // Item names longer than 40 characters are cut to their first 40.
                        if (kpDetail.XMMC.Length > 40)
                        {
                            kpDetail.XMMC = kpDetail.XMMC.Substring(0, 40);
                        }

                        decimal XMSL = 1;
                        string DW = "";
                        //PeriodCnt
                        if (usagecertificate == 1)
                        {
                            // A PeriodCnt of 0 is replaced by 1, which also keeps the unit-price
                            // division below from dividing by zero.
                            XMSL = PublicFuction.CNullToDec(dr["PeriodCnt"]);
                            if (XMSL == 0) XMSL = 1;
                            DW = PublicFuction.CNullToStr(dr["PriceUnit"]);
                        }
                        kpDetail.SL = Math.Round(PublicFuction.CNullToDec(SL), 2).ToString();
                        kpDetail.GGXH = PublicFuction.CNullToStr(dr["GGXH"]);

                        // Type-3 rows (marked 抄表) get quantity, price and unit only when both
                        // hidden flags are 0. Otherwise those three fields stay null and are
                        // serialized as JSON null.
                        if (PublicFuction.CNullToInt(dr["ChargeItemTypeID"]) == 3)//抄表
                        {
                            if (HiddenTotalVolume == 0 && HiddenQuantity == 0)//总户表
                            {
                                kpDetail.XMSL = (XMSL * fs).ToString();
                                // Unit price = pre-tax amount / quantity to 8 decimals; for
                                // example, 100 / 3 = 33.33333333. A PeriodCnt of 0 counts
                                // as a quantity of 1.
                                kpDetail.XMDJ = Math.Round(notTaxAmount / XMSL, 8).ToString();
                                kpDetail.DW = DW;
                            }
                        }
                        else
                        {
                            if (HiddenTotalVolume == 0)//总户表
                            {
                                // The quantity carries the sign but the unit price does not. A
                                // negative row of 3 units with NotTaxAmount 100 gives XMSL "-3",
                                // XMDJ 33.33333333 and XMJE "-100.00".
                                kpDetail.XMSL = (XMSL * fs).ToString();
                                kpDetail.XMDJ = Math.Round(notTaxAmount / XMSL, 8).ToString();
                                kpDetail.DW = DW;
                            }
                        }



                        kpDetail.SPBM = PublicFuction.CNullToStr(dr["GoodsTaxNo"]);
                        kpDetail.ZXBM = "";
                        kpDetail.FPHXZ = "0";
                        // At a zero TaxRate, YHZCBS, LSLBS and ZZSTSGL are copied from the row's
                        // TaxPre, TaxPreCon and Lslbs columns, in that order. Any other rate sends
                        // "0", "" and "" for them.
                        if (PublicFuction.CNullToDec(dr["TaxRate"]) == 0)
                        {
                            kpDetail.YHZCBS = PublicFuction.CNullToInt(dr["TaxPre"]).ToString();
                            kpDetail.LSLBS = PublicFuction.CNullToStr(dr["TaxPreCon"]);
                            kpDetail.ZZSTSGL = PublicFuction.CNullToInt(dr["Lslbs"]).ToString();
                        }
                        else
                        {
                            kpDetail.YHZCBS = "0";
                            kpDetail.LSLBS = "";
                            kpDetail.ZZSTSGL = "";
                        }

                        // Each line's tax and amount are rounded to two decimals on their own. The
                        // order totals are summed unrounded and rounded once at the end, so the
                        // sum of the lines can differ from the totals by rounding.
                        kpDetail.SE = Math.Round(PublicFuction.CNullToDec(dr["TaxAmount"]) * fs, 2).ToString();
                        kpDetail.XMJE = Math.Round(PublicFuction.CNullToDec(XMJE), 2).ToString();
                        kd.Add(kpDetail);


                        string contentMessage = StrSPMXGSLB;
                        // A positive UseDegrees fills [仪表读数] with the last reading, current
                        // reading and usage, each to two decimals. Otherwise the placeholder is
                        // removed together with one neighbouring comma, and the comma before it is
                        // taken first.
                        if (PublicFuction.CNullToDec(dtUseBill.Rows[i]["UseDegrees"]) > 0)
                        {
                            string meter = "上期读数:" + PublicFuction.CNullToDec(dtUseBill.Rows[i]["LastReadDegree"]).ToString("0.00") + ",本期读数:" + PublicFuction.CNullToDec(dtUseBill.Rows[i]["CurrentReadDegree"]).ToString("0.00") + ",使用度数:" + PublicFuction.CNullToDec(dtUseBill.Rows[i]["UseDegrees"]).ToString("0.00");
                            contentMessage = contentMessage.Replace("[仪表读数]", meter);
                        }
                        else
                        {
                            if (contentMessage.Contains(",[仪表读数]"))
                            {
                                contentMessage = contentMessage.Replace(",[仪表读数]", "");
                            }
                            else
                            {
                                contentMessage = contentMessage.Replace("[仪表读数],", "");
                            }

                        }
                        // The charge item name also carries CalcDate only when IsShowCalc2 returns
                        // 1 and the template has no [计费周期] placeholder of its own.
                        if (t.IsShowCalc2() == 1 && !contentMessage.Contains("[计费周期]"))
                        {
                            contentMessage = contentMessage.Replace("[收费项目]", PublicFuction.CNullToStr(dtUseBill.Rows[i]["ChargeItemName"]) + PublicFuction.CNullToStr(dtUseBill.Rows[i]["CalcDate"]));
                            
                        }
                        else
                        {
                            contentMessage = contentMessage.Replace("[收费项目]", PublicFuction.CNullToStr(dtUseBill.Rows[i]["ChargeItemName"]));
                        }
                        
                        contentMessage = contentMessage.Replace("[计费周期]", PublicFuction.CNullToStr(dtUseBill.Rows[i]["CalcDate"]));
                        contentMessage = contentMessage.Replace("[单价]", "单价:" + PublicFuction.CNullToStr(dtUseBill.Rows[i]["Price"]));
                        contentMessage = contentMessage.Replace("[面积/用量]", "面积/用量:" + PublicFuction.CNullToDec(dtUseBill.Rows[i]["Amount"]).ToString("0.00"));
                        contentMessage = contentMessage.Replace("[面积]", "面积:" + PublicFuction.CNullToDec(dtUseBill.Rows[i]["Amount"]).ToString("0.00"));
                        contentMessage = contentMessage.Replace("[金额]", "金额:" + PublicFuction.CNullToDec(dtUseBill.Rows[i]["BillFund"]).ToString("0.00"));
                        // From the second row on, "[房产全称]," is removed, so only the first row's
                        // text keeps that placeholder when it is followed by a comma.
                        if (i > 0)
                        {
                            contentMessage = contentMessage.Replace("[房产全称],", "");
                        }
                        bz += contentMessage + ";";

                        //合计金额
                        JSHJ = JSHJ + PublicFuction.CNullToDec(dr["NotTaxAmount"]) * fs;

                        //合计税额
                        hjse = hjse + PublicFuction.CNullToDec(dr["TaxAmount"]) * fs;

                        se = se + (PublicFuction.CNullToDec(dr["NotTaxAmount"]) + PublicFuction.CNullToDec(dr["TaxAmount"])) * fs;

                        // BillDetail keeps the truncated name and the signed amounts, while
                        // TaxRate stays a percentage. The list is passed on only if kpid comes
                        // back positive.
                        BillDetail detail = new BillDetail();
                        detail.GoodsTaxNo = PublicFuction.CNullToStr(dr["GoodsTaxNo"]);
                        detail.SPMC = kpDetail.XMMC;
                        detail.NotTaxAmount = PublicFuction.CNullToDec(dr["NotTaxAmount"]) * fs;
                        detail.TaxAmount = PublicFuction.CNullToDec(dr["TaxAmount"]) * fs;
                        detail.TaxRate = PublicFuction.CNullToDec(dr["TaxRate"]);
                        lstBillDetails.Add(detail);
                    }

                    #endregion
                }
                else
                {
                    // A non-positive rt.Code stops the issue before SaveDzBillInfo or any request,
                    // with the code in the message.
                    throw new Exception("获取电子发票开票数据失败:" + rt.Code);
                }

                //单笔不能超过开票最大值
                if (houseTaxInfo.Quota > 0 && houseTaxInfo.Quota < Math.Abs(se))
                {
                 
                    throw new Exception("开具单笔国信电子发票金额最大不能超过" + houseTaxInfo.Quota);
                }
               
                #region 发票备注
                // The remark sent is BillRemark. For a negative invoice it is a fixed text with
                // the original code padded to 12 digits and the number padded to 8, e.g. YFPDM
                // "123" and YFPHM "45" give 000000000123 and 00000045. Either text is cut to 100
                // characters.
                bz = PublicFuction.CNullToStr(BillRemark);
                if (kplx == "2")
                {
                    bz = "对应正数发票代码:" + PublicFuction.CNullToStr(YFPDM).PadLeft(12, '0') + "号码:" + PublicFuction.CNullToStr(YFPHM).PadLeft(8, '0');
                }
                if (bz.Length > 100)
                {
                    bz = bz.Substring(0, 100);
                }

                // Mobile numbers longer than 13 characters are cut to their first 13, which also
                // changes the instance's MobilePhone field.
                if (PublicFuction.CNullToStr(MobilePhone ).Length > 13  )
                {
                    MobilePhone = PublicFuction.CNullToStr(MobilePhone ).Substring(0, 13);
                }

                #endregion

                string SBLX1 = PublicFuction.CNullToStr(paramValue.getParamValue("3035200605", "48"));
                // SBLX falls back to "4" when its setting is empty.
                g.SBLX = ((SBLX1 == "") ? "4" : SBLX1);
                g.GMF_SJH =  ((PublicFuction.CNullToStr(MobilePhone ) == "") ? "" : PublicFuction.CNullToStr(MobilePhone ));
                g.GMF_DZYX = Email;
                //销售方式0－普通销售，1－委托代销，2－代销其他单位货物
                g.ZSFS = "0";
                g.BZ = bz;
                // Each issuer name uses the instance field when set. Otherwise it uses the
                // logged-in user's name when UserID is positive, and "admin" when it is not.
                g.KPR = (PublicFuction.CNullToStr(KPRUserName) == "" ? (SystemUsers.UserID > 0 ? SystemUsers.UserName : "admin") : PublicFuction.CNullToStr(KPRUserName));
                g.FHR = (PublicFuction.CNullToStr(FHRUserName) == "" ? (SystemUsers.UserID > 0 ? SystemUsers.UserName : "admin") : PublicFuction.CNullToStr(FHRUserName));
                g.SKR = (PublicFuction.CNullToStr(SKRUserName) == "" ? (SystemUsers.UserID > 0 ? SystemUsers.UserName : "admin") : PublicFuction.CNullToStr(SKRUserName));
                g.GMF_DZDH = PublicFuction.CNullToStr(CustomerAddressPhone);
                g.GMF_NSRSBH = PublicFuction.CNullToStr(CustomerTaxCode);

                string YFP_RQ = "";
                if (PublicFuction.CNullToStr(YFPHM) != "")
                {
                    try
                    {
                        // For a reversal, the original invoice's use date is read from the
                        // matching used-bill row on the default data source, as an eight-digit
                        // yyyymmdd string (SQL Server style 112). No matching row makes Rows[0]
                        // throw, and any failure leaves YFP_RQ empty.
                        string queryByRevcpysbh = "select  top 1 convert(varchar(10),UsedDate,112) from Bill_BillUsed a with(nolock)\r\n" +
                                                "where BillNum=@BillNum and BillCode=@BillCode and IsUsed=1";
                        ParameterList paramList7 = new ParameterList();
                        paramList7.addParameter("@BillNum", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(YFPHM));
                        paramList7.addParameter("@BillCode", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(YFPDM));
                        DataTable revcpy = new DataTable();

                        COSystemLib.DataSource.Query(queryByRevcpysbh, paramList7, revcpy);

                        YFP_RQ = PublicFuction.CNullToStr(revcpy.Rows[0][0]);
                    }
                    catch
                    {
                        YFP_RQ = "";
                    }
                }

                // The request's KPLX is "0" for a normal invoice and "1" when any row was
                // negative. Only in that case are CHYYDM (configured, default "2") and YFP_LX
                // filled. YFP_LX and FPLXDM are "026" unless InvType is 4, which gives "028".
                g.KPLX = "0";
                g.CHYYDM = "";
                g.YFP_LX = "";
                g.YFP_RQ = YFP_RQ;
                if (kplx == "2")
                {
                    g.KPLX = "1";
                    string CHYYDM = PublicFuction.CNullToStr(paramValue.getParamValue("3035200605", "53"));
                    if (CHYYDM == "")
                    {
                        CHYYDM = "2";
                    }
                    g.CHYYDM = CHYYDM;
                    g.YFP_LX = "026";

                    if (InvType == 4)
                    {
                        g.YFP_LX = "028";
                    }
                }

                g.FPLXDM = "026";

                if (InvType == 4)
                {
                    g.FPLXDM = "028";
                }

                //开票银行账号
                g.XSF_YHZH = houseTaxInfo.BankName + houseTaxInfo.BankNo;
                g.FPQQLSH = FPQQLSH;
                // Angle brackets and the escaped "&gt;" are stripped from the buyer name.
                g.GMF_MC = PublicFuction.CNullToStr(billTitle).Replace(">", "").Replace("<", "").Replace("&gt;", "");
                // The original code and number are zero-padded only when present; an empty value
                // stays empty.
                g.YFP_DM = (PublicFuction.CNullToStr(YFPDM) != "" ? PublicFuction.CNullToStr(YFPDM).PadLeft(12, '0') : "");
                g.YFP_HM = (PublicFuction.CNullToStr(YFPHM) != "" ? PublicFuction.CNullToStr(YFPHM).PadLeft(8, '0') : "");
                g.XSF_DZDH = houseTaxInfo.Address + houseTaxInfo.LinkPhone;
                g.XSF_MC = houseTaxInfo.CompanyName;
                g.GMF_YHZH = PublicFuction.CNullToStr(CustomerBankAccount);
                g.HJJE = Math.Round(PublicFuction.CNullToDec(JSHJ), 2).ToString();
                g.HJSE = Math.Round(PublicFuction.CNullToDec(hjse), 2).ToString();
                g.JSHJ = Math.Round(PublicFuction.CNullToDec(se), 2).ToString();
                g.XSF_NSRSBH = houseTaxInfo.TaxNo;
                g.COMMON_FPKJ_XMXX = kd;
                kpid = 0;

                // SaveDzBillInfo is called before the request goes out, with an empty kpString and
                // flag 0. The kpid it returns links the line details and is what DoFailDzBill
                // receives if the platform rejects the issue.
                kpid = t.SaveDzBillInfo(houseTaxInfo.PrecinctID, paymentIDs, preIDs, SessionID, billTitle, CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount, kpString, FPQQLSH, houseTaxInfo.TaxNo, "", "", bz, 0, DBID, InvType, FHRUserName, SKRUserName, KPRUserName, MobilePhone, Email);
                if (kpid > 0)
                {
                    t.SaveBillDetail(lstBillDetails, kpid, DBID);
                }

                // Newtonsoft serializes the order under a REQUEST_COMMON_FPKJ key, and the
                // property names of GXEnterpriseKpOrder become the JSON keys unchanged.
                REQUEST_COMMON_FPKJ = "{ \"REQUEST_COMMON_FPKJ\":" + JsonConvert.SerializeObject(g) + "}";
                dbLog.LogMessage("国信电子发票开票请求-加密前:" + REQUEST_COMMON_FPKJ);
                t.InsertSystemLog("国信电子发票开票请求-加密前:" + REQUEST_COMMON_FPKJ);

                #region JsonPost方式下载pdf文件
                string kpString1 = "GP_FPKJ";
                string templatedata64b = EncodeBase64(REQUEST_COMMON_FPKJ);
                string sha = EncryptSHA256(templatedata64b).ToLower();
                string content_key = AESEncrypt(sha);
                data = JsonPost(kpString1, templatedata64b, content_key, FPQQLSH);
                #endregion

                dbLog.LogMessage("国信电子发票开票请求-加密后:" + data + ",URL" + houseTaxInfo.dzfpURL);
                t.InsertSystemLog("国信电子发票开票请求-加密后:" + data + ",URL" + houseTaxInfo.dzfpURL);
                #region Post方式开票
                // Unlike the query paths, an empty reply here is an error. A returnCode other than
                // "0000" also throws, with returnMessage. Both reach the catch while r.code is
                // still null, so the record for FPQQLSH is reset and the message is rethrown.
                resultStr = Post2Url(houseTaxInfo.dzfpURL, data);

                dbLog.LogMessage("国信电子发票开票返回:" + resultStr);
                t.InsertSystemLog("国信电子发票开票返回:" + resultStr);
                if (resultStr != "")
                {
                    JObject jo = JObject.Parse(resultStr);
                    if (jo["interface"]["returnStateInfo"]["returnCode"].ToString().Equals("0000"))
                    {
                        resultStr = DecodeBase64(jo["interface"]["data"]["content"].ToString());
                    }
                    else
                    {
                        throw new Exception("电子发票开票失败!" + jo["interface"]["returnStateInfo"]["returnMessage"].ToString());
                    }
                }
                else
                {
                    throw new Exception("访问国信税控平台电子发票接口失败!");
                }
                #endregion

                //解析返回值
                r = JsonConvert.DeserializeObject<GXEnterpriseKpResult>(resultStr);

                // r is the platform's decoded verdict. Any code other than "0000" is logged, the
                // kpid record goes to DoFailDzBill, and the method throws; the catch then adds
                // DoFailDzBillInfo and rethrows the message.
                if (r.code == "0000")
                {
                    // From here on the issue counts as accepted: kpString takes FPQQLSH, and any
                    // later exception no longer fails the call.
                    kpString = FPQQLSH;

                    #region 开票成功后马上查询，再确认一次是否开票成功
                    string REQUEST_COMMON_FPCX = "{\"REQUEST_COMMON_FPCX\":{\"FPQQLSH\":\"" + kpString + "\",\"XSF_NSRSBH\":\"" + houseTaxInfo.TaxNo + "\",\"FHQXX\":\"0\"}}";


                    //Log日志
                    dbLog.LogMessage("国信电子发票查询请求:" + elec_ServerIP + "?order=" + REQUEST_COMMON_FPCX);
                    t.InsertSystemLog("国信电子发票查询请求:" + elec_ServerIP + "?order=" + REQUEST_COMMON_FPCX + ",流水号:" + FPQQLSH + ",发票请求流水号" + kpString);
                    #region JsonPost方式pdf请求
                    //发送请求
                    kpString1 = "GP_FPCX";
                    templatedata64b = EncodeBase64(REQUEST_COMMON_FPCX);
                    sha = EncryptSHA256(templatedata64b).ToLower();
                    content_key = AESEncrypt(sha);
                    // The query envelope is built once, with its requestTime and dataExchangeId,
                    // and resent unchanged on every poll.
                    data = JsonPost(kpString1, templatedata64b, content_key, FPQQLSH);
                    #endregion

                    //Log日志
                    dbLog.LogMessage("国信电子发票开票返回:" + resultStr);
                    t.InsertSystemLog("国信电子发票开票返回:" + resultStr);

                    //开票成功后马上查询，再确认一次是否开票成功,最大查询11次
                    int kpStatusSleepSecond = 0;
                    // The wait between polls is read in seconds, and 0 or less is replaced by 2.
                    // Eleven failed attempts with a 2-second wait after each take at least 22
                    // seconds before the loop gives up.
                    kpStatusSleepSecond = PublicFuction.CNullToInt(paramValue.getParamValue("3035200625", "1"));
                    if(kpStatusSleepSecond <= 0)
                    {
                        kpStatusSleepSecond = 2;
                    }
                    for (int i = 0; i < 11; i++)
                    {
                        #region Post方式打印
                        //解析返回值
                        resultStr = Post2Url(houseTaxInfo.dzfpURL, data);

                        //Log日志
                        dbLog.LogMessage("国信电子发票查询开票返回:" + resultStr);
                        t.InsertSystemLog("国信电子发票查询开票返回:" + resultStr);
                        // An empty reply skips decoding. DeserializeObject then yields null, and
                        // the ?? supplies an empty result whose null code fails the test below, so
                        // the loop waits and retries.
                        if (resultStr != "")
                        {
                            JObject jo = JObject.Parse(resultStr);
                            if (jo["interface"]["returnStateInfo"]["returnCode"].ToString().Equals("0000"))
                            {
                                resultStr = DecodeBase64(jo["interface"]["data"]["content"].ToString());
                            }
                            else
                            {
                                // A non-"0000" envelope is not an error while polling: the loop
                                // waits and tries again.
                                System.Threading.Thread.Sleep(kpStatusSleepSecond * 1000);
                                continue;
                            }
                        }
                        #endregion
                        //解析返回值
                        result = JsonConvert.DeserializeObject<GXQueryElectricKpResult>(resultStr) ?? new GXQueryElectricKpResult();

                        // Success needs code "0000" and a non-empty FP_HM; setting i to 11 then
                        // ends the loop without a wait. A "0000" result with null data throws
                        // here, and the catch treats that as an accepted issue.
                        if (result.code == "0000" && PublicFuction.CNullToStr(result.data.FP_HM) != "")
                        {
                            //成功后直接退出
                            i = 11;
                        }
                        else
                        {
                            System.Threading.Thread.Sleep(kpStatusSleepSecond * 1000);
                            continue;
                        }

                    }
                    #endregion

                }
                else
                {
                    dbLog.LogMessage("国信电子发票开票请求:" + elec_ServerIP + "?order=" + resultStr + ",流水号:" + FPQQLSH + ",缴款明细ID:" + paymentIDs + ",预收款明细ID:" + preIDs + ",国信电子发票请求失败:" + r.message);
                    t.InsertSystemLog("国信电子发票开票请求:" + elec_ServerIP + "?order=" + resultStr + ",流水号:" + FPQQLSH + ",缴款明细ID:" + paymentIDs + ",预收款明细ID:" + preIDs + ",国信电子发票请求失败:" + r.message);
                    DoFailDzBill(kpid, DBID, r.message + "[" + r.code + "]");
                    throw new Exception("国信电子发票开票错误：" + r.message + "["+r.code+"]");

                }

                // After polling, a confirmed FP_HM leads to SaveDzBillInfo with flag 1. An
                // accepted issue without an invoice number uses flag 0 and still reports code
                // "0000". If polling never set result.data, this test throws and the catch takes
                // the flag-0 path.
                if (r.code == "0000" && PublicFuction.CNullToStr(result.data.FP_HM) != "")
                {
                    kpid = t.SaveDzBillInfo(houseTaxInfo.PrecinctID, paymentIDs, preIDs, SessionID, billTitle, CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount, kpString, FPQQLSH, houseTaxInfo.TaxNo, "", bz, "", 1, DBID, InvType, FHRUserName, SKRUserName, KPRUserName, MobilePhone, Email);
                }
                else if (r.code == "0000")
                {
                    result.code = "0000";
                    kpid = t.SaveDzBillInfo(houseTaxInfo.PrecinctID, paymentIDs, preIDs, SessionID, billTitle, CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount, kpString, FPQQLSH, houseTaxInfo.TaxNo, "", bz, "", 0, DBID, InvType, FHRUserName, SKRUserName, KPRUserName, MobilePhone, Email);
                    // The session's helper rows are deleted only on the flag-0 paths; the flag-1
                    // path leaves them in place.
                    DeleteSessionID(SessionID);

                }
                else
                {
                    DoFailDzBillInfo(FPQQLSH, 0);
                }

            }
            catch (Exception ex)
            {
                // Once the platform has accepted the issue, any exception is absorbed.
                // SaveDzBillInfo runs with flag 0, the session rows are deleted, and result is
                // returned with code "0000". Otherwise the record for FPQQLSH is reset and only
                // the message is rethrown.
                if (r.code == "0000" )
                {
                    kpid = 0;
                    result.code = "0000";
                    kpid = t.SaveDzBillInfo(houseTaxInfo.PrecinctID, paymentIDs, preIDs, SessionID, billTitle, CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount, kpString, FPQQLSH, houseTaxInfo.TaxNo, "", bz, "", 0, DBID, InvType, FHRUserName, SKRUserName, KPRUserName, MobilePhone, Email);
                    DeleteSessionID(SessionID);

                }
                else
                {
                    DoFailDzBillInfo(FPQQLSH, 0);
                    throw new Exception(ex.Message);
                }
            }
            return result;
        }
        #endregion

        public void DoFailDzBillInfo(string orderno, int DBID)
        {
            // Moves records for orderno from IsBill 1 back to 0 and leaves rows in any other state
            // untouched. Callers in this class pass DBID 0, so the default data source is used.
            string cmdText = " update Bill_DzBillInfo set IsBill=0 where IsBill=1 and orderno=@orderno";
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@orderno", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(orderno));
            if (DBID > 1)
            {
                // Uses this class's own SubConnStringRouteByDBID, not the helper on t that
                // DoFailDzBill uses.
                string SubConnectionString = SubConnStringRouteByDBID(DBID);
                SqlConnection conn = new SqlConnection(PublicFuction.Decrypt(SubConnectionString));
                COSystemLib.DataSource.Execute(conn, cmdText, paramList);
            }
            else
            {
                COSystemLib.DataSource.Execute(cmdText, paramList);
            }
        }

        private String SubConnStringRouteByDBID(int DBID)
        {
            // Reads the ConnString stored for DBID in Wygl_System_SubConnConfig on the main
            // database and returns it as stored, since callers pass it through Decrypt. With no
            // matching row it returns an empty string.
            string ConnectionString = COSystemLib.Base.PublicFuction.Decrypt(ConfigurationSettings.AppSettings["ConnectionString"].ToString());
            SqlConnection Conn = new SqlConnection(ConnectionString);
            string CashConnection = "";
            string queryByRevcpysbh = "SELECT ConnString FROM Wygl_System_SubConnConfig WHERE DBID=@DBID";
            ParameterList paramList7 = new ParameterList();
            paramList7.addParameter("@DBID", SqlDbType.Int, 0, DBID);
            DataTable revcpy = new DataTable();
            COSystemLib.DataSource.Query(Conn, queryByRevcpysbh, paramList7, revcpy);
            if (revcpy != null && revcpy.Rows.Count > 0)
            {
                CashConnection = PublicFuction.CNullToStr(revcpy.Rows[0]["ConnString"]);
            }
            return CashConnection;
        }

        /// <summary> 
        /// 得到标准的Http网络请求的WebHeaderCollection 
        /// </summary> 
        public static void SetHeaderValue(WebHeaderCollection header, string name, string value)
        {
            // Writes straight into the non-public InnerCollection of WebHeaderCollection through
            // reflection, which skips the validation the public indexer applies. If that property
            // does not exist on the running framework, nothing is set and no error is raised.
            var property = typeof(WebHeaderCollection).GetProperty("InnerCollection",
            System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            if (property != null)
            {
                var collection = property.GetValue(header, null) as System.Collections.Specialized.NameValueCollection;
                collection[name] = value;
            }
        }

        /// <summary>
        /// AES加密
        /// </summary>
        /// <param name="toEncrypt">要加密的字符串</param>
        public static String AESEncrypt(String toEncrypt)
        {
            // The AES key is the UTF-8 bytes of a configured value and must be 16, 24 or 32 bytes
            // long, or setting Key throws CryptographicException. ECB with PKCS7 uses no IV, so
            // equal inputs under one key always give equal output.
            string toEncrypt1 = PublicFuction.CNullToStr(paramValue.getParamValue("3035200605", "52"));
            //把字符串放到byte数组中
            byte[] keyArray = System.Text.Encoding.UTF8.GetBytes(toEncrypt1);
            byte[] toEncryptArray = System.Text.Encoding.UTF8.GetBytes(toEncrypt);

            //RijndaelManaged 是高级加密标准 (AES)的一种实现
            System.Security.Cryptography.RijndaelManaged rDel = new System.Security.Cryptography.RijndaelManaged();
            rDel.Key = keyArray;//设置密钥

            rDel.Mode = System.Security.Cryptography.CipherMode.ECB;

            //填充模式
            rDel.Padding = System.Security.Cryptography.PaddingMode.PKCS7;//填充模式

            var cTransform = rDel.CreateEncryptor();
            var resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
            return Convert.ToBase64String(resultArray);
        }

        /// <summary>
        /// AES解密
        /// </summary>
        public static string AESDecrypt(string toDecrypt)
        {
            // Expects Base64 text that decodes to a hex string. The Base64 layer is removed, hex
            // pairs become bytes, and those bytes are decrypted with a key taken from a string
            // literal, using ECB and PKCS7, then read as UTF-8.
            byte[] keyArray = System.Text.Encoding.UTF8.GetBytes("AES_KEY_16_CHARS");

            string toDecrypt1 = DecodeBase64(System.Text.Encoding.UTF8, toDecrypt);
            byte[] toEncryptArray = strToToHexByte(toDecrypt1);

            System.Security.Cryptography.RijndaelManaged rDel = new System.Security.Cryptography.RijndaelManaged();
            rDel.Key = keyArray;
            rDel.Mode = System.Security.Cryptography.CipherMode.ECB;
            //填充模式
            rDel.Padding = System.Security.Cryptography.PaddingMode.PKCS7;//填充模式

            var cTransform = rDel.CreateDecryptor();
            var resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);

            string result = System.Text.Encoding.UTF8.GetString(resultArray);
            return result;
        }

        public static string DecodeBase64(Encoding encode, string result)
        {
            string decode = "";
            // Invalid Base64 throws FormatException outside the try. The fallback to the input
            // text applies only if GetString itself fails.
            byte[] bytes = Convert.FromBase64String(result);
            try
            {
                decode = encode.GetString(bytes);
            }
            catch
            {
                decode = result;
            }
            return decode;
        }
        public static string DecodeBase64(string source)
        {
            return DecodeBase64(Encoding.UTF8, source);
        }

        //十六进制字符串转换成字节数组

        private static byte[] strToToHexByte(string hexString)

        {

            // Spaces are stripped, and each pair of characters is parsed as one hex byte, e.g. "0A
            // 1B" gives {0x0A, 0x1B}. An odd length gets a trailing space so that halving the
            // length still covers the last character.
            hexString = hexString.Replace(" ", "");

            if ((hexString.Length % 2) != 0)

                hexString += " ";

            byte[] returnBytes = new byte[hexString.Length / 2];

            for (int i = 0; i < returnBytes.Length; i++)

                returnBytes[i] = Convert.ToByte(hexString.Substring(i * 2, 2), 16);

            return returnBytes;
        }

        /// <summary>
        /// 按国信约定组装Json格式字符串
        /// </summary>
        private static string JsonPost(string interfaceCode, string content, string contentKey, string FPQQLSH)
        {
            // requestTime is local time in yyyy-MM-dd HH:mm:ss form. dataExchangeId joins DZFPQZ,
            // the interface code, the 8-digit date and the first 9 characters of FPQQLSH, so an
            // FPQQLSH shorter than 9 characters throws ArgumentOutOfRangeException.
            string time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            string strTime = time.Substring(0, 10).Replace("-", "");
            string strFpqq = FPQQLSH.Substring(0, 9);


            string tempCode = "{\"interface\": {";

            tempCode += "\"globalInfo\":{";
            tempCode += "\"appId\":\"" + paramValue.getParamValue("3035200605", "51") + "\",";
            tempCode += "\"interfaceId\":\"\",";
            tempCode += "\"interfaceCode\":\"" + interfaceCode + "\",";
            tempCode += "\"requestCode\":\"DZFPQZ\",";
            tempCode += "\"requestTime\":\"" + time + "\",";
            tempCode += "\"responseCode\":\"DS\",";
            tempCode += "\"dataExchangeId\":\"DZFPQZ" + interfaceCode + strTime + strFpqq + "\"";
            tempCode += "},";


            tempCode += " \"returnStateInfo\":{";
            tempCode += " \"returnCode\":\"\",";
            tempCode += "\"returnMessage\":\"\"";
            tempCode += " },";

            tempCode += " \"Data\":{";
            tempCode += "\"dataDescription\":{";
            tempCode += " \"zipCode\":\"0\"";
            tempCode += "},";
            // content and contentKey are Base64, whose characters need no JSON escaping. The appId
            // setting above is inserted as is.
            tempCode += "\"content\":\"" + content + "\",";
            tempCode += "\"contentKey\":\"" + contentKey + "\"";
            tempCode += "}}}";
            return tempCode;
        }

        /// <summary>
        /// 不用http直接用POST访问URL
        /// </summary>
        /// <param name="url">URL</param>
        /// <param name="postData">POST 的数据</param>
        private static string Post2Url(string url, string postData)
        {
            //创建WebRequest对象

            try
            {
                string returnStr = string.Empty;
                HttpWebRequest req = null;
                // The https branch also changes ServicePointManager settings: the certificate
                // callback, TLS 1.2 only, revocation checking, a limit of 100 connections and no
                // Expect: 100-continue. These are process-wide, not limited to this request.
                if (url.StartsWith("https", StringComparison.OrdinalIgnoreCase))
                {
                    req = WebRequest.Create(url) as HttpWebRequest;
                    ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(CheckValidationResult);
                    req.ProtocolVersion = System.Net.HttpVersion.Version11;
                    // 这里设置了协议类型。
                    ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                    req.KeepAlive = false;

                    ServicePointManager.CheckCertificateRevocationList = true;
                    ServicePointManager.DefaultConnectionLimit = 100;
                    ServicePointManager.Expect100Continue = false;
                }
                else
                {
                    req = (HttpWebRequest)System.Net.WebRequest.Create(url);
                }
                // The client certificate comes from a configured PFX path and password and is
                // loaded on every call, for http and https alike. A missing file or a wrong
                // password throws here.
                string path1 = PublicFuction.CNullToStr(paramValue.getParamValue("3035200605", "49"));
                string pfxPath = (path1 == null) ? "" : path1;
                string PWD = PublicFuction.CNullToStr(paramValue.getParamValue("3035200605", "50"));

                X509Certificate2 certificate = new X509Certificate2(pfxPath, PWD);
                req.ClientCertificates.Add(certificate);
                req.Method = "POST";
                req.ContentType = "application/json;charset=utf-8";
                // The body is sent as UTF-8 JSON, and the reply is read whole and returned as
                // text.
                byte[] bytesToPost = Encoding.UTF8.GetBytes(postData);
                //添加参数 
                Stream writer = req.GetRequestStream();
                writer.Write(bytesToPost, 0, bytesToPost.Length);
                writer.Close();
                //返回内容 

                HttpWebResponse res = (HttpWebResponse)req.GetResponse();
                Stream s = res.GetResponseStream();
                using (StreamReader reader = new StreamReader(s))
                {
                    returnStr = reader.ReadToEnd();
                }
                return returnStr;
            }
            catch (Exception ex)
            {
                // Every failure, including the WebException that GetResponse throws for a
                // non-success status, is rethrown as a plain Exception that carries only the
                // message.
                throw new Exception(ex.Message);
            }
        }
        private static bool CheckValidationResult(object sender, X509Certificate certificate, X509Chain chain, System.Net.Security.SslPolicyErrors errors)
        {
            // Accepts a server certificate only when the TLS checks report no policy errors.
            return errors == System.Net.Security.SslPolicyErrors.None;
        }
        public static string EncodeBase64(string source)
        {
            // Every request body is encoded as UTF-8. A null source throws from GetBytes, which
            // sits outside the try.
            return EncodeBase64(Encoding.UTF8, source);
        }

        public static string EncodeBase64(Encoding encode, string source)
        {
            string enod = "";
            byte[] bytes = encode.GetBytes(source);
            try
            {
                enod = Convert.ToBase64String(bytes);
            }
            catch
            {
                enod = source;
            }
            return enod;
        }

        //sha-256加密
        public string EncryptSHA256(string data)
        {
            // Returns the digest as 64 uppercase hex characters; callers lowercase it before
            // encrypting.
            byte[] bytes = Encoding.UTF8.GetBytes(data);
            byte[] hash = SHA256.Create().ComputeHash(bytes);
            StringBuilder builder = new StringBuilder();
            for (int i = 0; i < hash.Length; i++)
            {
                builder.Append(hash[i].ToString("X2"));
            }
            return builder.ToString();
        }

        #region 国信企业开票请求JSONObject实体

        /// <summary>
        /// Request body of the issue call. Newtonsoft serializes it with the property names as JSON
        /// keys, so renaming a property changes what the platform receives. Every field is a
        /// string, amounts included, and unset fields go out as JSON null.
        /// </summary>
        public class GXEnterpriseKpOrder
        {
            /// <summary>
            /// 上报类型
            /// </summary>
            private string _SBLX;

            /// <summary>
            /// 发票请求流水号
            /// </summary>
            private string _FPQQLSH;

            /// <summary>
            /// 发票类型代码
            /// </summary>
            private string _FPLXDM;

            /// <summary>
            /// 开票类型
            /// </summary>
            private string _KPLX;

            /// <summary>
            /// 征税方式
            /// </summary>
            private string _ZSFS;

            /// <summary>
            /// 销售方纳税人识别号
            /// </summary>
            private string _XSF_NSRSBH;

            /// <summary>
            /// 销售方纳税人名称
            /// </summary>
            private string _XSF_MC;

            /// <summary>
            /// 销售方地址电话
            /// </summary>
            private string _XSF_DZDH;

            /// <summary>
            /// 销售方银行账户
            /// </summary>
            private string _XSF_YHZH;

            /// <summary>
            /// 购买方名称
            /// </summary>
            private string _GMF_MC;

            /// <summary>
            /// 开票人
            /// </summary>
            private string _KPR;

            /// <summary>
            /// 收款人
            /// </summary>
            private string _SKR;

            /// <summary>
            /// 复核人
            /// </summary>
            private string _FHR;

            /// <summary>
            /// 原发票日期
            /// </summary>
            private string _YFP_RQ;

            /// <summary>
            /// 原发票类型代码
            /// </summary>
            private string _YFP_LX;

            /// <summary>
            /// 冲红原因代码
            /// </summary>
            private string _CHYYDM;

            /// <summary>
            /// 原发票代码
            /// </summary>
            private string _YFP_DM;

            /// <summary>
            /// 原发票号码
            /// </summary>
            private string _YFP_HM;

            /// <summary>
            /// 价税合计
            /// </summary>
            private string _JSHJ;

            /// <summary>
            /// 合计金额
            /// </summary>
            private string _HJJE;

            /// <summary>
            /// 合计税额
            /// </summary>
            private string _HJSE;

            /// <summary>
            /// 备注
            /// </summary>
            private string _BZ;

            /// <summary>
            /// 购买方手机号
            /// </summary>
            private string _GMF_SJH;

            /// <summary>
            /// 购买方电子邮箱
            /// </summary>
            private string _GMF_DZYX;

            /// <summary>
            /// 购买方纳税人识别号
            /// </summary>
            private string _GMF_NSRSBH;

            /// <summary>
            /// 购买方银行账户
            /// </summary>
            private string _GMF_YHZH;

            /// <summary>
            /// 购买方地址电话
            /// </summary>
            private string _GMF_DZDH;

            /// <summary>
            /// 发票项目信息
            /// </summary>
            private List<GXEnterpriseKpDetail> _COMMON_FPKJ_XMXX;


            public string SBLX
            {
                get { return _SBLX; }
                set { _SBLX = value; }
            }
            public string FPQQLSH
            {
                get { return _FPQQLSH; }
                set { _FPQQLSH = value; }
            }
            public string FPLXDM
            {
                get { return _FPLXDM; }
                set { _FPLXDM = value; }
            }
            public string KPLX
            {
                get { return _KPLX; }
                set { _KPLX = value; }
            }
            public string ZSFS
            {
                get { return _ZSFS; }
                set { _ZSFS = value; }
            }
            public string XSF_NSRSBH
            {
                get { return _XSF_NSRSBH; }
                set { _XSF_NSRSBH = value; }
            }
            public string XSF_MC
            {
                get { return _XSF_MC; }
                set { _XSF_MC = value; }
            }
            public string XSF_DZDH
            {
                get { return _XSF_DZDH; }
                set { _XSF_DZDH = value; }
            }
            public string XSF_YHZH
            {
                get { return _XSF_YHZH; }
                set { _XSF_YHZH = value; }
            }
            public string GMF_MC
            {
                get { return _GMF_MC; }
                set { _GMF_MC = value; }
            }
            public string KPR
            {
                get { return _KPR; }
                set { _KPR = value; }
            }
            public string SKR
            {
                get { return _SKR; }
                set { _SKR = value; }
            }
            public string FHR
            {
                get { return _FHR; }
                set { _FHR = value; }
            }
            public string YFP_RQ
            {
                get { return _YFP_RQ; }
                set { _YFP_RQ = value; }
            }
            public string YFP_LX
            {
                get { return _YFP_LX; }
                set { _YFP_LX = value; }
            }
            public string CHYYDM
            {
                get { return _CHYYDM; }
                set { _CHYYDM = value; }
            }
            public string YFP_DM
            {
                get { return _YFP_DM; }
                set { _YFP_DM = value; }
            }
            public string YFP_HM
            {
                get { return _YFP_HM; }
                set { _YFP_HM = value; }
            }
            public string JSHJ
            {
                get { return _JSHJ; }
                set { _JSHJ = value; }
            }
            public string HJJE
            {
                get { return _HJJE; }
                set { _HJJE = value; }
            }
            public string HJSE
            {
                get { return _HJSE; }
                set { _HJSE = value; }
            }
            public string BZ
            {
                get { return _BZ; }
                set { _BZ = value; }
            }
            public string GMF_SJH
            {
                get { return _GMF_SJH; }
                set { _GMF_SJH = value; }
            }
            public string GMF_DZYX
            {
                get { return _GMF_DZYX; }
                set { _GMF_DZYX = value; }
            }
            public string GMF_NSRSBH
            {
                get { return _GMF_NSRSBH; }
                set { _GMF_NSRSBH = value; }
            }
            public string GMF_YHZH
            {
                get { return _GMF_YHZH; }
                set { _GMF_YHZH = value; }
            }
            public string GMF_DZDH
            {
                get { return _GMF_DZDH; }
                set { _GMF_DZDH = value; }
            }
            public List<GXEnterpriseKpDetail> COMMON_FPKJ_XMXX
            {
                get { return _COMMON_FPKJ_XMXX; }
                set { _COMMON_FPKJ_XMXX = value; }
            }
        }
        #endregion

        #region 发票项目信息
        /// <summary>
        /// One invoice line, carried in COMMON_FPKJ_XMXX. Amounts, rates and quantities arrive as
        /// formatted strings. Negative lines carry the minus sign in XMJE, SE and XMSL but not in
        /// XMDJ.
        /// </summary>
        public class GXEnterpriseKpDetail
        {
            /// <summary>
            /// 发票行性质:0-正常行，1-折扣行，2-被折扣行
            /// </summary>
            private string _FPHXZ;

            /// <summary>
            /// 商品编码
            /// </summary>
            private string _SPBM;

            /// <summary>
            /// 项目名称
            /// </summary>
            private string _XMMC;

            /// <summary>
            /// 项目金额
            /// </summary>
            private string _XMJE;

            /// <summary>
            /// 税率
            /// </summary>
            private string _SL;

            /// <summary>
            /// 金额税额
            /// </summary>
            private string _SE;

            /// <summary>
            /// 单位
            /// </summary>
            private string _DW;

            /// <summary>
            /// 规格型号
            /// </summary>
            private string _GGXH;

            /// <summary>
            /// 项目数量
            /// </summary>
            private string _XMSL;

            /// <summary>
            /// 项目单价
            /// </summary>
            private string _XMDJ;

            /// <summary>
            /// 自行编码
            /// </summary>
            private string _ZXBM;

            /// <summary>
            /// 优惠政策类型 0不标记优惠政策 1增值税即征即退 2 免税 3 不征税 4对此项按照100%缴纳的直接减征
            /// </summary>
            private string _YHZCBS;

            /// <summary>
            /// 零税率标识
            /// </summary>
            private string _LSLBS;

            /// <summary>
            /// 增值税特殊管理
            /// </summary>
            private string _ZZSTSGL;

            public string FPHXZ
            {
                get { return _FPHXZ; }
                set { _FPHXZ = value; }
            }
            public string SPBM
            {
                get { return _SPBM; }
                set { _SPBM = value; }
            }
            public string XMMC
            {
                get { return _XMMC; }
                set { _XMMC = value; }
            }
            public string XMJE
            {
                get { return _XMJE; }
                set { _XMJE = value; }
            }
            public string SL
            {
                get { return _SL; }
                set { _SL = value; }
            }
            public string SE
            {
                get { return _SE; }
                set { _SE = value; }
            }
            public string DW
            {
                get { return _DW; }
                set { _DW = value; }
            }
            public string GGXH
            {
                get { return _GGXH; }
                set { _GGXH = value; }
            }
            public string XMSL
            {
                get { return _XMSL; }
                set { _XMSL = value; }
            }
            public string XMDJ
            {
                get { return _XMDJ; }
                set { _XMDJ = value; }
            }
            public string ZXBM
            {
                get { return _ZXBM; }
                set { _ZXBM = value; }
            }
            public string YHZCBS
            {
                get { return _YHZCBS; }
                set { _YHZCBS = value; }
            }
            public string LSLBS
            {
                get { return _LSLBS; }
                set { _LSLBS = value; }
            }
            public string ZZSTSGL
            {
                get { return _ZZSTSGL; }
                set { _ZZSTSGL = value; }
            }
        }
        #endregion

        #region 国信企业开票返回结果实体
        /// <summary>
        /// Deserialized from the decoded issue reply. Only code and message are read, and code
        /// "0000" is what moves the issue on to polling.
        /// </summary>
        public class GXEnterpriseKpResult
        {
            /// <summary>
            /// 返回代码
            /// </summary>
            private string _code;

            /// <summary>
            /// 返回消息
            /// </summary>
            private string _message;

            public string code
            {
                get { return _code; }
                set { _code = value; }
            }
            public string message
            {
                get { return _message; }
                set { _message = value; }
            }
        }
        #endregion

        #region 国信电子发票查询结果实体
        /// <summary>
        /// Deserialized from the decoded query reply and returned to callers. data is null when the
        /// reply has no data object, so callers must check it before reading FP_HM or PDF_URL.
        /// </summary>
        public class GXQueryElectricKpResult
        {
            /// <summary>
            /// 返回代码
            /// </summary>
            private string _code;

            /// <summary>
            /// 返回消息
            /// </summary>
            private string _message;

            /// <summary>
            /// 电子发票信息
            /// </summary>
            private GXElectricKp _data;

            public string code
            {
                get { return _code; }
                set { _code = value; }
            }
            public string message
            {
                get { return _message; }
                set { _message = value; }
            }
            public GXElectricKp data
            {
                get { return _data; }
                set { _data = value; }
            }

        }
        #endregion
        #region 国信电子发票查询电子发票结果实体
        /// <summary>
        /// A non-empty FP_HM is what ends the polling loop, and PDF_URL is the value FPCFDZDZPT
        /// returns.
        /// </summary>
        public class GXElectricKp
        {
            /// <summary>
            /// 发票请求流水号
            /// </summary>
            private string _FPQQLSH;

            /// <summary>
            /// 发票类型代码
            /// </summary>
            private string _FPLXDM;

            /// <summary>
            /// 发票代码
            /// </summary>
            private string _FP_DM;

            /// <summary>
            /// 发票号码
            /// </summary>
            private string _FP_HM;

            /// <summary>
            /// 开票日期
            /// </summary>
            private string _KPRQ;

            /// <summary>
            /// 发票pdf地址
            /// </summary>
            private string _PDF_URL;

            public string FPQQLSH
            {
                get { return _FPQQLSH; }
                set { _FPQQLSH = value; }
            }
            public string FPLXDM
            {
                get { return _FPLXDM; }
                set { _FPLXDM = value; }
            }
            public string FP_DM
            {
                get { return _FP_DM; }
                set { _FP_DM = value; }
            }
            public string FP_HM
            {
                get { return _FP_HM; }
                set { _FP_HM = value; }
            }
            public string KPRQ
            {
                get { return _KPRQ; }
                set { _KPRQ = value; }
            }
            public string PDF_URL
            {
                get { return _PDF_URL; }
                set { _PDF_URL = value; }
            }
        }
        #endregion

        #region 冲红实体类
        /// <summary>
        /// A plain property bag whose two bool flags default to false and whose amounts and rate
        /// are strings.
        /// </summary>
        public class RedDetailList
        {
            //优惠政策标识（是否使用优惠政策）
            private bool _favouredPolicyFlag;

            //商品编码
            private string _goodsCode;

            //商品编码（简码）
            private string _goodsCodeAbb;

            //商品名称
            private string _goodsName;

            //规格型号
            private string _specType;

            //合计税额
            private string _taxAmount;

            //合计金额
            private string _taxExcludedAmount;

            //税率
            private string _taxRate;

            //计量单位
            private string _unit;

            //含税价标识（是否含税）
            private bool _withTaxFlag;

            public bool favouredPolicyFlag
            {
                get { return _favouredPolicyFlag; }
                set { _favouredPolicyFlag = value; }
            }
            public string goodsCode
            {
                get { return _goodsCode; }
                set { _goodsCode = value; }
            }
            public string goodsCodeAbb
            {
                get { return _goodsCodeAbb; }
                set { _goodsCodeAbb = value; }
            }
            public string goodsName
            {
                get { return _goodsName; }
                set { _goodsName = value; }
            }
            public string specType
            {
                get { return _specType; }
                set { _specType = value; }
            }
            public string taxAmount
            {
                get { return _taxAmount; }
                set { _taxAmount = value; }
            }
            public string taxExcludedAmount
            {
                get { return _taxExcludedAmount; }
                set { _taxExcludedAmount = value; }
            }
            public string taxRate
            {
                get { return _taxRate; }
                set { _taxRate = value; }
            }
            public string unit
            {
                get { return _unit; }
                set { _unit = value; }
            }
            public bool withTaxFlag
            {
                get { return _withTaxFlag; }
                set { _withTaxFlag = value; }
            }
        }
        #endregion
    }
}
