/*
 * Builds electronic-invoice issue requests from charge records. For the SDFPKJ variant it also
 * posts them to a remote tax service and records the outcome. PostQDZFPBillInfo picks the seller
 * tax settings, then GetRequesetQXml calls GetPaymentDetailInfoQ, which runs a stored procedure,
 * turns each row into an item node, sums the totals and wraps them with GetContentXmlQ and
 * GetContentHeadXml; the content then passes through ToBase64String inside a globalInfo envelope.
 * GetRequesetXml, GetPaymentDetailInfo and GetContentXml form the matching FPKJ chain and share
 * GetContentHeadXml. One DZFPResponse flows through the chain; its ReturnCode, set to 0 by the
 * detail builder, is what allows the post, while header, remark and original-invoice values come
 * from members of the partial class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Security.Cryptography;

using COSystemLib;
using COSystemLib.Base;

using Obtelix.InvoiceCommon;
using COSystemLib.Ado;
using DZFPLib;
using System.Data;
using WyglClass.SyncCommon;
using WyglClass.Work;
using Obtelix.ElecInvoice;

namespace WyglClass.Charge
{
    public partial class BillTax
    {
        /// <summary>
        /// 解析电子发票
        /// </summary>
        /// <param name="FPQQLSH"></param>
        /// <param name="billTitle"></param>
        /// <param name="paymentIDs"></param>
        /// <param name="SessionID"></param>
        /// <returns></returns>
        public DZFPResponse PostQDZFPBillInfo(string FPQQLSH, string billTitle, string paymentIDs, string preIDs, string SessionID, string KpyUserName,int invType,string XXBBH="")
        {
            // ReturnCode stays -1 unless the detail builder reaches its success branch, so the
            // post below runs only when request building succeeded; the same object later carries
            // the service result read by DealResponseQ.
            DZFPResponse response = new DZFPResponse();
            response.ReturnCode = -1;
            HouseTaxInfo houseTaxInfo = new HouseTaxInfo();
            // Payment IDs take priority: only when paymentIDs is null or empty are the seller
            // settings looked up from the prepayment IDs instead.
            if (PublicFuction.CNullToStr(paymentIDs) == "")
            {
                houseTaxInfo = GetHouseTaxSetting2(preIDs); 
            }
            else
            {
                houseTaxInfo = GetHouseTaxSetting(paymentIDs);
            }
            
            // An operator name from the caller wins; an empty one falls back to KpyUserName1 of
            // the tax settings, and GetRequesetQXml later keeps only the part after the first
            // underscore.
            if (PublicFuction.CNullToStr(KpyUserName) == "")
            {
                KpyUserName = houseTaxInfo.KpyUserName1;
            }

            // This call also sets response.ReturnCode; an exception thrown for an over-quota total
            // is not caught here and leaves this method.
            string requestXml = GetRequesetQXml(houseTaxInfo, paymentIDs, preIDs, billTitle, response, SessionID, FPQQLSH, KpyUserName,invType,XXBBH);
            if (response.ReturnCode == 0)
            {
                SystemParamValue spv = new SystemParamValue();
                string TrustUrl = spv.getParamValue("3035200605", "5");
                // The wait between retries, in seconds, comes from a system parameter; a value of
                // 0 or less gives 2, so a setting of 3 makes each retry sleep 3000 ms.
                int WaitTime = PublicFuction.CNullToInt(spv.getParamValue("3035200625", "1")) > 0 ? PublicFuction.CNullToInt(spv.getParamValue("3035200625", "1")) : 2; //等待时间，默认2秒
             
                string retuenXml = string.Empty;
                // First attempt; if it throws, the catch sleeps and posts once more, and an
                // exception from that second post is not caught here.
                try
                {
                    retuenXml = COSystemLib.Service.DoPostHttps.DoHttpPost(requestXml, TrustUrl);
                    InsertSystemLog("发票抬头:" + billTitle + ",缴款明细ID:" + paymentIDs + ",预收款明细ID:" + preIDs + ",电子发票返回报文:" + retuenXml);
                }
                catch (Exception er)
                {
                    
                    System.Threading.Thread.Sleep(WaitTime * 1000);
                    retuenXml = COSystemLib.Service.DoPostHttps.DoHttpPost(requestXml, TrustUrl);
                    InsertSystemLog("发票抬头（重试）:" + billTitle + ",缴款明细ID:" + paymentIDs + ",预收款明细ID:" + preIDs + ",电子发票返回报文:" + retuenXml);
                }
                // Only a reply equal to this exact message text triggers another delayed post; any
                // other error text goes straight on to the XML check.
                if (retuenXml == "无法连接到远程服务器")
                {
                    System.Threading.Thread.Sleep(WaitTime * 1000);
                    retuenXml = COSystemLib.Service.DoPostHttps.DoHttpPost(requestXml, TrustUrl);
                    InsertSystemLog("发票抬头（重试2）:" + billTitle + ",缴款明细ID:" + paymentIDs + ",预收款明细ID:" + preIDs + ",电子发票返回报文:" + retuenXml);
                }
                // Parsing only tests whether the reply is well-formed XML and the parsed document
                // is discarded; on failure one more delayed post is made, and its reply is not
                // checked again before DealResponseQ.
                try
                {
                    XmlDocument receiveDoc = new XmlDocument();
                    receiveDoc.LoadXml(retuenXml);
                }
                catch (Exception er)
                {
                    System.Threading.Thread.Sleep(WaitTime * 1000);
                    retuenXml = COSystemLib.Service.DoPostHttps.DoHttpPost(requestXml, TrustUrl);
                    InsertSystemLog("发票抬头（重试3）:" + billTitle + ",缴款明细ID:" + paymentIDs + ",预收款明细ID:" + preIDs + ",电子发票返回报文:" + retuenXml);
                }
                // The fields read below, ReturnCode, ReturnMsg and BillNum, are taken as
                // DealResponseQ leaves them in response.
                DealResponseQ(retuenXml, response,invType);
                try
                {
                    // For a failed issue tied to a queue order, the service message is written to
                    // that order's Remark; any database error is swallowed so the response is
                    // still returned.
                    if (response.ReturnCode != 0 && !string.IsNullOrEmpty(SessionID))
                    {
                        string sql = "update Wygl_Charge_ChargeMQueue set Remark=@Remark where OrderNo=@OrderNo";
                        ParameterList sqlParams = new ParameterList();
                        sqlParams.addParameter("@Remark", System.Data.SqlDbType.NVarChar, 0, PublicFuction.CNullToStr(response.ReturnMsg));
                        sqlParams.addParameter("@OrderNo", System.Data.SqlDbType.VarChar, 1000, SessionID);
                        DataSource.Execute(sql, sqlParams);
                    }
                }
                catch { }
                // A non-empty invoice number counts as success and triggers saving the invoice
                // record together with the request XML; FPQQLSH is passed in two argument
                // positions.
                if (PublicFuction.CNullToStr(response.BillNum) != "")
                {
                    long DZBillMid = SaveDzBillInfo(houseTaxInfo.PrecinctID, paymentIDs, preIDs, SessionID, billTitle, CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount, FPQQLSH, FPQQLSH, houseTaxInfo.TaxNo, "", "", requestXml, "", "", 1, 0);
                }
            }
            return response;
        }
        
        /// <summary>
        /// Builds the SDFPKJ envelope around the detail content; the detail call runs first, so
        /// response.ReturnCode is already set when the envelope is returned.
        /// </summary>
        private string GetRequesetQXml(HouseTaxInfo houseTaxInfo, string paymentIDs, string preIDs, string billTitle, DZFPResponse response, string SessionID, string FPQQLSH, string kpyCodeStr, int invType, string XXBBH = "")
        {
            string AppID = string.Empty;
            string AppKey = string.Empty;
            string kpyCode = "";
            // The operator code is the part after the first underscore: "ab_123" gives "123",
            // "a_b_c" gives "b"; a value without an underscore makes the index fail and is then
            // used as given.
            try
            {
                kpyCode = kpyCodeStr.Split('_')[1];
            }
            catch
            {
                kpyCode = kpyCodeStr;
            }

            SystemParamValue spv = new SystemParamValue();
            AppID = houseTaxInfo.AppID;
            AppKey = houseTaxInfo.AppKey;
            // Values from the tax record win; an empty AppID or AppKey falls back to the system
            // parameter values.
            if (string.IsNullOrEmpty(AppID))
            {
                AppID = spv.getParamValue("3035200605", "6");
            }
            if (string.IsNullOrEmpty(AppKey))
            {
                AppKey = spv.getParamValue("3035200605", "7");
            }
            string requestXml = string.Empty;
            // Built even when the stored procedure fails, in which case the detail is an empty
            // string and the envelope carries empty content; the caller checks ReturnCode before
            // posting.
            string requestXmlDetail = GetPaymentDetailInfoQ(houseTaxInfo, paymentIDs, preIDs, billTitle, response, SessionID, FPQQLSH, invType, XXBBH);
            string detailRequestXml = ToBase64String(requestXmlDetail);
            // One timestamp serves both requestTime and dataExchangeId; the id is AppID, "SDFPKJ",
            // the 14-digit yyyyMMddHHmmss stamp and a fixed "001", so two requests in the same
            // second with the same AppID get the same id.
            DateTime dt = DateTime.Now;
            
            
            requestXml = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>";
            requestXml += "<interface version=\"1.0\">";
            requestXml += "<globalInfo>";
            requestXml += getXmlNode("appId", "DZFPQZ");
            requestXml += getXmlNode("interfaceId", "");
            requestXml += getXmlNode("interfaceCode", "SDFPKJ");
            requestXml += getXmlNode("requestCode", AppID);
            requestXml += getXmlNode("requestSecret", AppKey);
            requestXml += getXmlNode("kpyCode", kpyCode);//开票员代码，登陆用户名
            requestXml += getXmlNode("requestTime", dt.ToString("yyyy-MM-dd HH:mm:ss"));
            requestXml += getXmlNode("responseCode", "DZFPQZ");
            // siteId is derived from the current login user via GetBW_BillCode, unlike the FPKJ
            // envelope, which can take an explicit operator.
            requestXml += getXmlNode("siteId", GetBW_BillCode(SystemUsers.UserID));
            requestXml += getXmlNode("dataExchangeId", AppID + "SDFPKJ" + dt.ToString("yyyyMMddHHmmss") + "001");
            requestXml += "</globalInfo>";
            requestXml += "<Data> ";

            requestXml += "<content>";
            requestXml += detailRequestXml;
            requestXml += "</content>";
            requestXml += "</Data>";
            requestXml += "</interface>";
            // The logged copy swaps the exact requestSecret node for a masked one; the returned
            // text that gets posted is unchanged.
            InsertSystemLog("发票抬头:" + billTitle + ",缴款明细ID:" + paymentIDs + ",预收款明细ID:" + preIDs + ",电子发票请求报文:" + requestXml.Replace(getXmlNode("requestSecret", AppKey), getXmlNode("requestSecret", "******")));
            
            return requestXml;
        }

        /// <summary>
        /// 获取发票报文中明细部分
        /// </summary>
        /// <param name="paymentIDs"></param>
        /// <returns></returns>
        private string GetPaymentDetailInfoQ(HouseTaxInfo houseTaxInfo, string paymentIDs, string preIDs, string billTitle, DZFPResponse response, string SessionID, string FPQQLSH, int invType, string XXBBH = "")
        {
            // For each stored-procedure row one COMMON_SDFPKJ_XMXX item is appended and amounts
            // are summed; CheckType is 1 for a positive invoice and -1 flips the sign of every
            // amount written.
            string detailRequestXml = string.Empty;//数据报文
            string itemDetailXml = string.Empty; 
            int CheckType = 1;//校验负数为-1
            string reMarkStr = "";
            decimal TotalCapitalFee = new decimal(0); //总费用---总发票金额（费用）
            decimal TotalTax = new decimal(0);  //总的税额

            decimal TotalAmountFee = new decimal(0); //总发票金额（费用+税额）
            string SFHXYF = "0";//是否核销预付

            DataTable dt = new DataTable();
            ReturnCode rt = new ReturnCode();
            ParameterList paramList = new ParameterList();
            // The procedure receives both ID lists, the session and the current user; rt.Code
            // above zero marks success and dt then holds one row per invoice item.
            paramList.addParameter("@PaymentIDs", System.Data.SqlDbType.VarChar, 0, paymentIDs);
            paramList.addParameter("@SessionID", System.Data.SqlDbType.VarChar, 1000, SessionID);
            paramList.addParameter("@PreIDs", System.Data.SqlDbType.VarChar, 0, preIDs);
            paramList.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, SystemUsers.UserID);
            rt = DataSource.RunProc("Charge_Bill_DisplayForDZFP", paramList, dt);
            if (rt.Code > 0)
            {
                #region 明细处理
                List<BillDetail> BillList = new List<BillDetail>();
                for (int j = 0; j < dt.Rows.Count; j++)
                {
                    DataRow dr = dt.Rows[j];
                    decimal BillFund = PublicFuction.CNullToDec(dr["BillFund"]);
                    // A positive fund becomes negative when an original invoice number (YFPHM) is
                    // set, so issuing against an original invoice produces negative amounts.
                    if (BillFund > 0)
                    {
                        if (PublicFuction.CNullToStr(YFPHM) != "")
                        {
                            BillFund = (-1) * BillFund;
                        }
                        
                    }

                    // CheckType is not reset in the loop, so once a row is negative it stays -1
                    // for this and every later row, and SFHXYF becomes "1".
                    if (BillFund < 0)
                    {
                        CheckType = -1;
                        SFHXYF = "1";
                    }
                    
                    // The row holds a percentage: 13 becomes "0.13", 6 becomes "0.06", and 0
                    // becomes "0.00", which the check below rewrites to "0".
                    string TaxRate = (PublicFuction.CNullToDec(dr["TaxRate"]) / 100).ToString("0.00");
                    string YHZCBS = "0";
                    string cs = "";
                    string LSLBS = "";
                    // LSLBS is filled only for a zero rate; for other rates it is sent as an empty
                    // node.
                    if (PublicFuction.CNullToDec(dr["TaxRate"]) == 0)
                    {
                        LSLBS = PublicFuction.CNullToInt(dr["Lslbs"]).ToString();
                    }
                    if (TaxRate == "0.00")
                        TaxRate = "0";
                    // Any non-empty ZZSTSGL text sets YHZCBS to "1" whatever the rate, unlike the
                    // FPKJ builder, which reads its preference values only for zero-rate rows.
                    cs = PublicFuction.CNullToStr(dr["ZZSTSGL"]);
                    if (PublicFuction.CNullToStr(cs) != "")
                    {
                        YHZCBS = "1";
                    }

                    itemDetailXml += "<COMMON_SDFPKJ_XMXX>";
                    itemDetailXml += getXmlNode("FPHXZ", "0"); //红字发票标识  Y 为0
                    itemDetailXml += getXmlNode("SPBM", PublicFuction.CNullToStr(dr["GoodsTaxNo"]));
                    itemDetailXml += getXmlNode("ZXBM", "");
                    itemDetailXml += getXmlNode("YHZCBS", YHZCBS); //优惠政策标识0/1
                    itemDetailXml += getXmlNode("LSLBS", LSLBS); //零税率标识
                    itemDetailXml += getXmlNode("ZZSTSGL", cs); //增值税特殊管理
                    itemDetailXml += getXmlNode("XMMC", PublicFuction.CNullToStr(dr["ChargeItemName"]) + PublicFuction.CNullToStr(dr["CalcDate"]));
                    itemDetailXml += getXmlNode("DW", "");
                    itemDetailXml += getXmlNode("GGXH", "");
                    // Quantity 1 and a unit price equal to the pre-tax amount are sent only when
                    // TDYS03 splits on '|' into more than five parts, that is, holds at least five
                    // separators; otherwise both nodes are empty.
                    if (!string.IsNullOrEmpty(TDYS03) && TDYS03.Split('|').Length > 5)
                    {
                        itemDetailXml += getXmlNode("XMSL", "1");
                        itemDetailXml += getXmlNode("XMDJ", (PublicFuction.CNullToDec(dr["NotTaxAmount"]) * CheckType).ToString("0.00"));
                    }
                    else
                    {
                        itemDetailXml += getXmlNode("XMSL", "");
                        itemDetailXml += getXmlNode("XMDJ", "");
                    }

                    // Signed amounts: with CheckType -1, a row of NotTaxAmount 100 and TaxAmount 6
                    // is written as XMJE "-100.00" and SE "-6.00".
                    itemDetailXml += getXmlNode("XMJE", (PublicFuction.CNullToDec(dr["NotTaxAmount"]) * CheckType).ToString("0.00"));
                    itemDetailXml += getXmlNode("SL", TaxRate);
                    itemDetailXml += getXmlNode("SE", (PublicFuction.CNullToDec(dr["TaxAmount"]) * CheckType).ToString("0.00"));
                    
                    itemDetailXml += "</COMMON_SDFPKJ_XMXX>";

                    #region 电子发票使用度数改变备注
                    // Meter-reading or area detail text is built only while CheckType is 1.
                    if (CheckType == 1)
                    {
                        if (PublicFuction.CNullToDec(dr["UseDegrees"]) > 0)
                        {
                            reMarkStr += "," + PublicFuction.CNullToStr(dr["ChargeItemName"]) + ",上期读数:" + PublicFuction.CNullToDec(dr["LastReadDegree"]) + ",本期读数:" + PublicFuction.CNullToDec(dr["CurrentReadDegree"]) + ",使用度数:" + PublicFuction.CNullToDec(dr["UseDegrees"]) + ",单价:" + PublicFuction.CNullToStr(dr["Price"]);
                        }
                        else
                        {
                            reMarkStr += "," + PublicFuction.CNullToStr(dr["ChargeItemName"]) + ",面积:" + PublicFuction.CNullToStr(dr["Amount"]) + ",单价:" + PublicFuction.CNullToStr(dr["Price"]);
                        }
                    }
                    #endregion

                    // The remark passed on is BillRemark, set again on each row and cut to 300
                    // characters.
                    reMarkStr = PublicFuction.CNullToStr(BillRemark);  //改造属性备注，对公备注
                    if (reMarkStr.Length > 300)
                        reMarkStr = reMarkStr.Substring(0, 300);

                    // Totals use the same CheckType as the item nodes, so the example row adds
                    // -100, -6 and -106 to the pre-tax, tax and gross totals; the sign of the
                    // gross total later decides KPLX.
                    TotalCapitalFee += PublicFuction.CNullToDec(dr["NotTaxAmount"]) * CheckType;
                    TotalTax += PublicFuction.CNullToDec(dr["TaxAmount"]) * CheckType;
                    TotalAmountFee += (PublicFuction.CNullToDec(dr["NotTaxAmount"]) + PublicFuction.CNullToDec(dr["TaxAmount"])) * CheckType;

                    BillDetail bdl = new BillDetail();
                    bdl.GoodsTaxNo = PublicFuction.CNullToStr(dr["GoodsTaxNo"]);
                    bdl.SPMC = PublicFuction.CNullToStr(dr["ChargeItemName"]) + PublicFuction.CNullToStr(dr["CalcDate"]);
                    bdl.XMDJ = (PublicFuction.CNullToDec(dr["NotTaxAmount"]) * CheckType).ToString();
                    bdl.XMSL = "1";
                    bdl.NotTaxAmount = PublicFuction.CNullToDec(dr["NotTaxAmount"]) * CheckType;
                    bdl.TaxAmount = PublicFuction.CNullToDec(dr["TaxAmount"]) * CheckType;
                    bdl.TaxRate = PublicFuction.CNullToDec(dr["TaxRate"]);
                    BillList.Add(bdl);
                }
                // A positive Quota caps the absolute gross total: Quota 10000 with a total of
                // -10600 throws, while a Quota of 0 or less turns the check off; the exception is
                // not caught in this file.
                if (houseTaxInfo.Quota > 0 && houseTaxInfo.Quota < Math.Abs(PublicFuction.CNullToDec(TotalAmountFee.ToString())))
                {
                    throw new Exception("开具单笔电子发票金额最大不能超过"+houseTaxInfo.Quota);
                }
                // rowCount is the table row count, which matches the number of item nodes because
                // each row adds exactly one.
                detailRequestXml = GetContentXmlQ(houseTaxInfo, billTitle, TotalCapitalFee, TotalTax, TotalAmountFee, reMarkStr, itemDetailXml, SFHXYF, dt.Rows.Count, FPQQLSH, invType, XXBBH);
                InsertSystemLog("发票抬头:" + billTitle + ",缴款明细ID:" + paymentIDs + ",预收款明细ID:" + preIDs + ",发票请求报文发票明细:" + detailRequestXml);
                // Setting 0 here is what lets PostQDZFPBillInfo post, and it is reached only after
                // the quota check passes.
                response.ReturnCode = 0;
                #endregion
            }
            else
            {
                // A non-positive procedure code and its summary are copied into response and an
                // empty detail string is returned; the caller posts only when ReturnCode is 0.
                response.ReturnCode = rt.Code;
                response.ReturnMsg = rt.Summary;
            }
            return detailRequestXml;
        }

        /// <summary>
        /// Builds the FPKJ envelope; unlike the SDFPKJ one it sends no kpyCode, adds a
        /// dataDescription with zipCode 0, and takes siteId from OpUserID.
        /// </summary>
        private string GetRequesetXml(HouseTaxInfo houseTaxInfo, string paymentIDs, string preIDs, string billTitle, DZFPResponse response, string SessionID, string FPQQLSH, string OpUserID="")
        {
            // An OpUserID that CNullToInt64 turns into 0 falls back to the current login user.
            if (PublicFuction.CNullToInt64(OpUserID) == 0)
            {
                OpUserID = SystemUsers.UserID.ToString();
            }
            string AppID = string.Empty;
            string AppKey = string.Empty;
            SystemParamValue spv = new SystemParamValue();
            AppID = houseTaxInfo.AppID;
            AppKey = houseTaxInfo.AppKey;
            if (string.IsNullOrEmpty(AppID))
            {
                AppID = spv.getParamValue("3035200605", "6");
            }
            if (string.IsNullOrEmpty(AppKey))
            {
                AppKey = spv.getParamValue("3035200605", "7");
            }
            string requestXml = string.Empty;
            // As in the SDFPKJ path, the detail call sets response.ReturnCode and yields empty
            // content when the procedure fails.
            string requestXmlDetail = GetPaymentDetailInfo(houseTaxInfo, paymentIDs, preIDs, billTitle, response, SessionID, FPQQLSH);
            string detailRequestXml = ToBase64String(requestXmlDetail);
            DateTime dt = DateTime.Now;
            requestXml = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>";
            requestXml += "<interface version=\"1.0\">";
            requestXml += "<globalInfo>";
            requestXml += getXmlNode("appId", "DZFPQZ");
            requestXml += getXmlNode("interfaceId", "");
            requestXml += getXmlNode("interfaceCode", "FPKJ");
            requestXml += getXmlNode("requestCode", AppID);
            requestXml += getXmlNode("requestSecret", AppKey);
            requestXml += getXmlNode("requestTime", dt.ToString("yyyy-MM-dd HH:mm:ss"));
            requestXml += getXmlNode("responseCode", "DZFPQZ");
            requestXml += getXmlNode("siteId",GetBW_BillCode(PublicFuction.CNullToInt64(OpUserID)));
            // Same id pattern as the SDFPKJ envelope with "FPKJ" in the middle, sharing the
            // timestamp with requestTime.
            requestXml += getXmlNode("dataExchangeId", AppID + "FPKJ" + dt.ToString("yyyyMMddHHmmss") + "001");
            requestXml += "</globalInfo>";
            requestXml += "<Data> ";
            requestXml += "<dataDescription><zipCode>0</zipCode></dataDescription>";
            requestXml += "<content>";
            requestXml += detailRequestXml;
            requestXml += "</content>";
            requestXml += "</Data>";
            requestXml += "</interface>";
            InsertSystemLog("发票抬头:" + billTitle + ",缴款明细ID:" + paymentIDs + ",预收款明细ID:" + preIDs + ",电子发票请求报文:" + requestXml.Replace(getXmlNode("requestSecret", AppKey), getXmlNode("requestSecret", "******")));
            return requestXml;
        }
        /// <summary>
        /// 获取发票报文中明细部分
        /// </summary>
        /// <param name="paymentIDs"></param>
        /// <returns></returns>
        private string GetPaymentDetailInfo(HouseTaxInfo houseTaxInfo, string paymentIDs, string preIDs, string billTitle, DZFPResponse response, string SessionID, string FPQQLSH)
        {
            // FPKJ counterpart of GetPaymentDetailInfoQ over the same stored procedure; items are
            // COMMON_FPKJ_XMXX nodes, quantity and unit price are always empty, and the remark is
            // not cut to 300 characters.
            string detailRequestXml = string.Empty;//数据报文
            string itemDetailXml = string.Empty;
            int CheckType = 1;//校验负数为-1
            string reMarkStr = "";
            decimal TotalCapitalFee = new decimal(0); //总费用---总发票金额（费用）
            decimal TotalTax = new decimal(0);  //总的税额

            decimal TotalAmountFee = new decimal(0); //总发票金额（费用+税额）
            string SFHXYF = "0";//是否核销预付

            DataTable dt = new DataTable();
            ReturnCode rt = new ReturnCode();
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@PaymentIDs", System.Data.SqlDbType.VarChar, 0, paymentIDs);
            paramList.addParameter("@SessionID", System.Data.SqlDbType.VarChar, 1000, SessionID);
            paramList.addParameter("@PreIDs", System.Data.SqlDbType.VarChar, 0, preIDs);
            paramList.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, SystemUsers.UserID);
            rt = DataSource.RunProc("Charge_Bill_DisplayForDZFP", paramList, dt);
            if (rt.Code > 0)
            {
                #region 明细处理
                List<BillDetail> BillList = new List<BillDetail>();
                for (int j = 0; j < dt.Rows.Count; j++)
                {
                    DataRow dr = dt.Rows[j];
                    decimal BillFund = PublicFuction.CNullToDec(dr["BillFund"]);
                    if (BillFund > 0)
                    {
                        if (PublicFuction.CNullToStr(YFPHM) != "")
                        {
                            BillFund = (-1) * BillFund;
                        }

                    }

                    if (BillFund < 0)
                    {
                        CheckType = -1;
                        SFHXYF = "1";
                    }
                    
                    string TaxRate = (PublicFuction.CNullToDec(dr["TaxRate"]) / 100).ToString("0.00");
                    string YHZCBS = "0";
                    string cs = "";
                    string LSLBS = "";
                    // For zero-rate rows the preference flag, special-management text and
                    // zero-rate flag come from TaxPre, TaxPreCon and Lslbs; for other rates YHZCBS
                    // stays "0" and the other two are sent empty.
                    if (PublicFuction.CNullToDec(dr["TaxRate"]) == 0)
                    {
                        YHZCBS = PublicFuction.CNullToInt(dr["TaxPre"]).ToString();
                        cs = PublicFuction.CNullToStr(dr["TaxPreCon"]);
                        LSLBS = PublicFuction.CNullToInt(dr["Lslbs"]).ToString();
                    }
                    if (TaxRate == "0.00")
                        TaxRate = "0";
                    // This element name must stay paired with the COMMON_FPKJ_XMXXS wrapper built
                    // in GetContentXml.
                    itemDetailXml += "<COMMON_FPKJ_XMXX>";
                    itemDetailXml += getXmlNode("FPHXZ", "0"); //红字发票标识  Y 为0
                    itemDetailXml += getXmlNode("SPBM", PublicFuction.CNullToStr(dr["GoodsTaxNo"]));
                    itemDetailXml += getXmlNode("ZXBM", "");
                    itemDetailXml += getXmlNode("YHZCBS", YHZCBS); //优惠政策标识0/1
                    itemDetailXml += getXmlNode("LSLBS", LSLBS); //零税率标识
                    itemDetailXml += getXmlNode("ZZSTSGL", cs); //增值税特殊管理
                    itemDetailXml += getXmlNode("XMMC", PublicFuction.CNullToStr(dr["ChargeItemName"]) + PublicFuction.CNullToStr(dr["CalcDate"]));
                    itemDetailXml += getXmlNode("DW", "");
                    itemDetailXml += getXmlNode("GGXH", "");
                    itemDetailXml += getXmlNode("XMSL", "");
                    itemDetailXml += getXmlNode("XMDJ", "");
                    itemDetailXml += getXmlNode("XMJE", (PublicFuction.CNullToDec(dr["NotTaxAmount"]) * CheckType).ToString("0.00"));
                    itemDetailXml += getXmlNode("SL", TaxRate);
                    itemDetailXml += getXmlNode("SE", (PublicFuction.CNullToDec(dr["TaxAmount"]) * CheckType).ToString("0.00"));
                    itemDetailXml += "</COMMON_FPKJ_XMXX>";

                    if (CheckType == 1)
                    {
                        if (PublicFuction.CNullToDec(dr["UseDegrees"]) > 0)
                        {
                            reMarkStr += "," + PublicFuction.CNullToStr(dr["ChargeItemName"]) + ",上期读数:" + PublicFuction.CNullToDec(dr["LastReadDegree"]) + ",本期读数:" + PublicFuction.CNullToDec(dr["CurrentReadDegree"]) + ",使用度数:" + PublicFuction.CNullToDec(dr["UseDegrees"]) + ",单价:" + PublicFuction.CNullToStr(dr["Price"]);
                        }
                        else
                        {
                            reMarkStr += "," + PublicFuction.CNullToStr(dr["ChargeItemName"]) + ",面积:" + PublicFuction.CNullToStr(dr["Amount"]) + ",单价:" + PublicFuction.CNullToStr(dr["Price"]);
                        }
                    }

                    // As in the SDFPKJ builder, the remark passed on is BillRemark, here with no
                    // length limit.
                    reMarkStr = PublicFuction.CNullToStr(BillRemark);
                    
                    TotalCapitalFee += PublicFuction.CNullToDec(dr["NotTaxAmount"]) * CheckType;
                    TotalTax += PublicFuction.CNullToDec(dr["TaxAmount"]) * CheckType;
                    TotalAmountFee += (PublicFuction.CNullToDec(dr["NotTaxAmount"]) + PublicFuction.CNullToDec(dr["TaxAmount"])) * CheckType;

                    BillDetail bdl = new BillDetail();
                    bdl.GoodsTaxNo = PublicFuction.CNullToStr(dr["GoodsTaxNo"]);
                    bdl.SPMC = PublicFuction.CNullToStr(dr["ChargeItemName"])+PublicFuction.CNullToStr(dr["CalcDate"]);
                    bdl.XMDJ = (PublicFuction.CNullToDec(dr["NotTaxAmount"])*CheckType).ToString();
                    bdl.XMSL = "1";
                    bdl.NotTaxAmount = PublicFuction.CNullToDec(dr["NotTaxAmount"]) * CheckType;
                    bdl.TaxAmount = PublicFuction.CNullToDec(dr["TaxAmount"]) * CheckType;
                    bdl.TaxRate = PublicFuction.CNullToDec(dr["TaxRate"]);
                    BillList.Add(bdl);
                }
                // Same quota rule as the SDFPKJ path, applied to the absolute gross total.
                if (houseTaxInfo.Quota > 0 && houseTaxInfo.Quota < Math.Abs(PublicFuction.CNullToDec(TotalAmountFee.ToString())))
                {
                    throw new Exception("开具单笔电子发票金额最大不能超过" + houseTaxInfo.Quota);
                }
                detailRequestXml = GetContentXml(houseTaxInfo, billTitle, TotalCapitalFee, TotalTax, TotalAmountFee, reMarkStr, itemDetailXml, SFHXYF, dt.Rows.Count, FPQQLSH);
                InsertSystemLog("发票抬头:" + billTitle + ",缴款明细ID:" + paymentIDs + ",预收款明细ID:" + preIDs + ",电子发票请求报文发票明细:" + detailRequestXml);
                response.ReturnCode = 0;
                #endregion
            }
            else
            {
                response.ReturnCode = rt.Code;
                response.ReturnMsg = rt.Summary;
            }
            return detailRequestXml;
        }

        /// <summary>
        /// 发票开具（FPKJ）报文内容：发票头、项目明细
        /// </summary>
        private string GetContentXml(HouseTaxInfo houseTaxInfo, string billTitle, decimal TotalCapitalFee, decimal TotalTax, decimal TotalAmountFee, string reMarkStr, string itemDetailXml, string SFHXYF, int rowCount, string FPQQLSH)
        {
            // Wraps the shared head fields and the item nodes into the FPKJ content document; the
            // size attribute is the row count passed in.
            string contentXml = "<?xml version=\"1.0\" encoding=\"utf-8\"?>";
            contentXml += "<REQUEST_COMMON_FPKJ class=\"REQUEST_COMMON_FPKJ\">";
            contentXml += "<COMMON_FPKJ_FPT class=\"COMMON_FPKJ_FPT\">";
            contentXml += GetContentHeadXml(houseTaxInfo, billTitle, TotalCapitalFee, TotalTax, TotalAmountFee, reMarkStr, SFHXYF, FPQQLSH);
            contentXml += "</COMMON_FPKJ_FPT>";
            contentXml += "<COMMON_FPKJ_XMXXS class=\"COMMON_FPKJ_XMXX\" size=\"" + rowCount + "\">";
            contentXml += itemDetailXml;
            contentXml += "</COMMON_FPKJ_XMXXS>";
            contentXml += "</REQUEST_COMMON_FPKJ>";
            return contentXml;
        }

        /// <summary>
        /// 数电发票开具（SDFPKJ）报文内容：发票头、项目明细；XXBBH为红字信息表编号
        /// </summary>
        private string GetContentXmlQ(HouseTaxInfo houseTaxInfo, string billTitle, decimal TotalCapitalFee, decimal TotalTax, decimal TotalAmountFee, string reMarkStr, string itemDetailXml, string SFHXYF, int rowCount, string FPQQLSH, int invType, string XXBBH)
        {
            // SDFPKJ content: invType 4 maps FPLXDM to "01" and every other value to "02", and
            // HZXXBBH carries XXBBH, empty when none is given, ahead of the shared head fields.
            string contentXml = "<?xml version=\"1.0\" encoding=\"utf-8\"?>";
            contentXml += "<REQUEST_COMMON_SDFPKJ class=\"REQUEST_COMMON_SDFPKJ\">";
            contentXml += "<COMMON_SDFPKJ_FPT class=\"COMMON_SDFPKJ_FPT\">";
            contentXml += getXmlNode("FPLXDM", invType == 4 ? "01" : "02");
            contentXml += getXmlNode("HZXXBBH", PublicFuction.CNullToStr(XXBBH));
            contentXml += GetContentHeadXml(houseTaxInfo, billTitle, TotalCapitalFee, TotalTax, TotalAmountFee, reMarkStr, SFHXYF, FPQQLSH);
            contentXml += "</COMMON_SDFPKJ_FPT>";
            contentXml += "<COMMON_SDFPKJ_XMXXS class=\"COMMON_SDFPKJ_XMXX\" size=\"" + rowCount + "\">";
            contentXml += itemDetailXml;
            contentXml += "</COMMON_SDFPKJ_XMXXS>";
            contentXml += "</REQUEST_COMMON_SDFPKJ>";
            return contentXml;
        }

        /// <summary>
        /// 发票头：销售方取开票设置，购买方取客户抬头；合计为负数时开红票（对应原发票代码/号码）
        /// </summary>
        private string GetContentHeadXml(HouseTaxInfo houseTaxInfo, string billTitle, decimal TotalCapitalFee, decimal TotalTax, decimal TotalAmountFee, string reMarkStr, string SFHXYF, string FPQQLSH)
        {
            // Head fields shared by both content builders; issuer, payee and reviewer names
            // default to the login user name, or to "admin" when that is empty.
            string userName = PublicFuction.CNullToStr(SystemUsers.UserName) == "" ? "admin" : SystemUsers.UserName;
            string headXml = getXmlNode("FPQQLSH", FPQQLSH);
            // KPLX is "1" only when the gross total is negative, so the sign set through CheckType
            // in the detail builders decides it; a zero total gives "0".
            headXml += getXmlNode("KPLX", TotalAmountFee < 0 ? "1" : "0");
            headXml += getXmlNode("ZSFS", "0");
            // The seller address-phone and bank-account nodes are plain concatenations with no
            // separator, such as Address followed directly by LinkPhone.
            headXml += getXmlNode("XSF_NSRSBH", houseTaxInfo.TaxNo);
            headXml += getXmlNode("XSF_MC", houseTaxInfo.CompanyName);
            headXml += getXmlNode("XSF_DZDH", houseTaxInfo.Address + houseTaxInfo.LinkPhone);
            headXml += getXmlNode("XSF_YHZH", houseTaxInfo.BankName + houseTaxInfo.BankNo);
            headXml += getXmlNode("GMF_NSRSBH", PublicFuction.CNullToStr(CustomerTaxCode));
            headXml += getXmlNode("GMF_MC", PublicFuction.CNullToStr(billTitle));
            headXml += getXmlNode("GMF_DZDH", PublicFuction.CNullToStr(CustomerAddressPhone));
            headXml += getXmlNode("GMF_YHZH", PublicFuction.CNullToStr(CustomerBankAccount));
            headXml += getXmlNode("GMF_SJH", PublicFuction.CNullToStr(MobilePhone));
            headXml += getXmlNode("GMF_DZYX", PublicFuction.CNullToStr(Email));
            headXml += getXmlNode("KPR", PublicFuction.CNullToStr(KPRUserName) == "" ? userName : KPRUserName);
            headXml += getXmlNode("SKR", PublicFuction.CNullToStr(SKRUserName) == "" ? userName : SKRUserName);
            headXml += getXmlNode("FHR", PublicFuction.CNullToStr(FHRUserName) == "" ? userName : FHRUserName);
            // The original invoice code and number come from class members; YFP_HM is the same
            // YFPHM that makes the detail builders negate amounts.
            headXml += getXmlNode("YFP_DM", PublicFuction.CNullToStr(YFPDM));
            headXml += getXmlNode("YFP_HM", PublicFuction.CNullToStr(YFPHM));
            headXml += getXmlNode("SFHXYF", SFHXYF);
            // Totals are formatted with two decimals and keep their sign, so a negative invoice
            // sends, for example, JSHJ "-106.00".
            headXml += getXmlNode("JSHJ", TotalAmountFee.ToString("0.00"));
            headXml += getXmlNode("HJJE", TotalCapitalFee.ToString("0.00"));
            headXml += getXmlNode("HJSE", TotalTax.ToString("0.00"));
            headXml += getXmlNode("BZ", PublicFuction.CNullToStr(reMarkStr));
            return headXml;
        }
    }

   
}
