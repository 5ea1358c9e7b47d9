/*
 * Issues an electronic VAT invoice for a set of charges and then requests its signed PDF.
 * WHPostDZFPBillInfA9 loads tax settings and charge rows, turns each row (plus a negative line for
 * any discount) into two parallel item XML lists, totals them, and posts a base64 inner request
 * inside an interface envelope. It also builds the still-open header of a signing request;
 * WHHZMDealResponse parses the issuing reply, completes that header with the returned invoice
 * data, appends the second item list and posts it for signing. Whether the company ID is 224 picks
 * the endpoint, the signing client and several field values. The outcome is saved through
 * SaveDzBillInfo and SaveBillDetail: status 1 after a reply with success or an invoice number,
 * status 0 when sending a normal invoice throws.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Xml;
using COSystemLib;
using COSystemLib.Base;
using SZFSWebserviceV2Api;
using COSystemLib.Ado;
using WyglClass.CAClass;
using Newtonsoft.Json.Linq;
using WyglClass;
using WyglClass.Common;
using WyglClass.EleInvWS;
using WyglClass.IEInvWebService;
using WyglClass.IEInvWebServiceLLQ;
using WyglClass.AiwivWebService;
using WyglClass.eInvWS;
using COSystemLib.Wt;
using ThoughtWorks.QRCode.Codec;
using System.Web.Script.Serialization;
using System.Data.Common;
using WyglClass.Signature;
using InvoiceBaiWang;
using InvoiceBaiWang.RequestObject;
using InvoiceBaiWang.ResponseObject;
using InvoiceBaiWang.ResponseObject.Invoice;
using Obtelix.ElecInvoice;

namespace WyglClass.Charge
{
    public partial class BillTax
    {
        /// <summary>
        /// 网上发票
        /// </summary>
        /// <param name="FPQQLSH">批次号</param>
        /// <param name="billTitle">抬头</param>
        /// <param name="paymentIDs">paymentIDs</param>
        /// <param name="preIDs">preIDs</param>
        /// <param name="SessionID">SessionID</param>
        /// <param name="DBID">DBID</param>
        /// <param name="spdetails"></param>
        /// <returns></returns>
        public WHHZMResponse WHPostDZFPBillInfA9(string FPQQLSH, string billTitle, string paymentIDs , string preIDs  , string SessionID, int DBID, string spdetails = "")
        {
            string InvoiceTerminalCode = string.Empty;
            COSystemLib.Ado.SystemParamValue spv = new COSystemLib.Ado.SystemParamValue();
            // Platform base URL from system parameter 5; only the company 224 branch posts to it,
            // with the seller tax number appended as a path segment.
            string 电子发票平台接口 = spv.getParamValue("3035200605", "5");

            List<BillDetail> pChargeDetail = new List<BillDetail>();
            string strXml = string.Empty;
            string getDetailXml = string.Empty;//商品明细
            string getDetailXml2 = string.Empty;//签章方式商品明细
            HouseTaxInfo holdTaxInfo = new HouseTaxInfo();
            // Tax settings (seller name, tax number, bank, address, quota, terminal code,
            // precinct) come from the payments when paymentIDs is given, otherwise from the
            // prepayment IDs; a null paymentIDs counts as empty here.
            if (PublicFuction.CNullToStr(paymentIDs) == "")
            {
                holdTaxInfo = GetHouseTaxSetting2(preIDs, DBID);
            }
            else
            {
                holdTaxInfo = GetHouseTaxSetting(paymentIDs, DBID);
            }

            InvoiceTerminalCode = holdTaxInfo.InvoiceTerminalCode;
            // A blank terminal code on the tax settings falls back to system parameter 14; the
            // result goes into the fjh field of the issuing envelope.
            if (string.IsNullOrEmpty(InvoiceTerminalCode))
            {
                InvoiceTerminalCode = spv.getParamValue("3035200605", "14");
            }

            string cwbbh = "";
            // Price style 1 takes quantity and unit from each row's PeriodCnt and PriceUnit; any
            // other value keeps quantity 1 and an empty unit.
            int priceStyle = PublicFuction.CNullToInt(spv.getParamValue("3035200605", "19"));

            decimal dquantity;

            // qno is the sign applied to every sent amount and quantity: 1 for a normal invoice,
            // -1 for a reversal.
            int qno = 1;
            // Counts discount lines so the signing list size can be rows plus discounts.
            int discntcnt = 0;
            string strBz = "";//红字发票入参代码

            double totalAmt = 0;
            double totalTax = 0;
            double total = 0;
            // Sent as KPLX; stays "0" unless a negative row sets it to "1" together with qno = -1.
            string fplx = "0";
            string details = "";
            DataTable DT = new DataTable();
            ReturnCode ret = new ReturnCode();
            ParameterList Pm = new ParameterList();
            Pm.addParameter("@PaymentIDs", SqlDbType.VarChar, 0, paymentIDs);
            Pm.addParameter("@SessionID", SqlDbType.VarChar, 1000, SessionID);
            Pm.addParameter("@PreIDs", SqlDbType.VarChar, 0, preIDs);
            Pm.addParameter("@spdetails", SqlDbType.VarChar, 0, spdetails);
            Pm.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID); 
        
            // DBID above 1 runs the same procedure on a subordinate database whose connection
            // string is looked up by DBID and decrypted first; DBID 0 or 1 uses the default
            // connection.
            if (DBID > 1)
            {
                String SubConn = this.SubConnStringRouteByDBID(DBID);
                SqlConnection SubConnection = new SqlConnection(PublicFuction.Decrypt(SubConn));

                ret = DataSource.RunProc(SubConnection, "Charge_Bill_DisplayForDZFP", Pm, DT);//根据单据加载下级账套电子发票 替换下级库名
            }
            else
            {
                ret = DataSource.RunProc("Charge_Bill_DisplayForDZFP", Pm, DT);
            }
            // A Code of 0 or below throws with that code; an empty result set passes and yields no
            // lines and zero totals.
            if (ret.Code > 0)
            {
                for (int i = 0; i < DT.Rows.Count; i++)
                {
                    DataRow dr = DT.Rows[i];

                    decimal BillFund = PublicFuction.CNullToDec(dr["BillFund"]);
                    // When an original invoice number is set, a positive fund is flipped so the
                    // check below switches the invoice to reversal mode; BillFund only decides the
                    // sign and is not sent as an amount.
                    if (BillFund > 0 && PublicFuction.CNullToStr(this.YFPHM) != "")//红冲票据是负数
                    {
                        BillFund = 0 - BillFund;
                    }

                    // Reversal mode is set by the first negative row and is never cleared, so
                    // every later row is negated too; rows read before it keep qno 1.
                    if (BillFund < 0)
                    {
                        qno = -1;
                        fplx = "1";
                    }

                    dquantity = 1;
                    string unitType = "";
                    if (priceStyle == 1)
                    {
                        //若收费标准中存在单价为0的标准，则PeriodCnt会为decimal.MaxValue
                        dquantity = PublicFuction.CNullToDec(dr["PeriodCnt"]);
                        unitType = PublicFuction.CNullToStr(dr["PriceUnit"]);
                    }

                    // Rate is a percentage in the row and is sent as a fraction with two decimals:
                    // TaxRate 13 gives "0.13", TaxRate 6 gives "0.06".
                    string strTaxRate = (PublicFuction.CNullToDec(dr["TaxRate"]) / 100).ToString("0.00");
                    string smc = PublicFuction.CNullToStr(dr["ChargeItemName"]);
                    // Item name is the tax category wrapped in asterisks followed by the charge
                    // item name, e.g. category A and item B give "*A*B".
                    string tspmc = "*" + PublicFuction.CNullToStr(dr["GoodsTaxName"]) + "*"
                     + smc;
                    string sSM = "";
                    string sSL = strTaxRate;
                    string sGGXH = PublicFuction.CNullToStr(dr["GGXH"]);
                    string sJLDW = unitType;
                    // Quantity carries the sign; unit price stays positive as untaxed amount over
                    // quantity rounded to 8 places, and the line amount is untaxed amount times
                    // qno at 2 places. Example: NotTaxAmount 300, PeriodCnt 3, qno -1 gives SPSL
                    // -3, SPDJ 100, SPJE -300. A PeriodCnt of 0 makes the division throw
                    // DivideByZeroException out of the method.
                    double sSPSL = double.Parse((qno * dquantity).ToString());
                    double sSPDJ = double.Parse(System.Math.Round(PublicFuction.CNullToDec(dr["NotTaxAmount"]) / dquantity, 8).ToString());
                    double sSPJE = double.Parse((PublicFuction.CNullToDec(dr["NotTaxAmount"]) * qno).ToString("0.00"));
                    string sHSJBZ = "0";
                    string sFPHXZ = "1";

                    // Tax is taken from the row, signed and rounded to two places; it is not
                    // recomputed from the rate.
                    double sSE = double.Parse((PublicFuction.CNullToDec(dr["TaxAmount"]) * qno).ToString("0.00"));
                    string sSPBM = PublicFuction.CNullToStr(dr["GoodsTaxNo"]);
                    string sZXBM = "";
                    string sYHZCBS = "0";
                    string sLSLBS = "";
                    string sZZSTSGL = "";

                    // Zero-rated lines carry the preferential-policy flag, policy text and
                    // zero-rate flag from the row; taxed lines send "0" and two empty strings.
                    if (PublicFuction.CNullToDec(dr["TaxRate"]) == 0)
                    {
                        sYHZCBS = PublicFuction.CNullToInt(dr["TaxPre"]).ToString();
                        sZZSTSGL = PublicFuction.CNullToStr(dr["TaxPreCon"]);
                        sLSLBS = PublicFuction.CNullToInt(dr["Lslbs"]).ToString();
                    }
                    double NotTaxAmt = sSPJE;
                    // A positive DisCount adds a second, negative line right after this one in
                    // both XML lists and in pChargeDetail.
                    decimal discnt = PublicFuction.CNullToDec(dr["DisCount"]);
                    if (PublicFuction.CNullToDec(DT.Rows[i]["UseDegrees"]) > 0)
                    {
                        string ss = ",上期读数:" + PublicFuction.CNullToDec(DT.Rows[i]["LastReadDegree"]).ToString("0.00")
                        + ",本期读数:" + PublicFuction.CNullToDec(DT.Rows[i]["CurrentReadDegree"]).ToString("0.00")
                        + ",使用度数:" + PublicFuction.CNullToDec(DT.Rows[i]["UseDegrees"]).ToString("0.00");
                        details = details + PublicFuction.CNullToStr(DT.Rows[i]["ChargeItemName"]) + ss + ",单价:" + PublicFuction.CNullToDec(DT.Rows[i]["Price"]).ToString("0.00") + ",金额:" + PublicFuction.CNullToDec(DT.Rows[i]["BillFund"]).ToString("0.00");
                    }
                    else
                    {
                        details = details + PublicFuction.CNullToStr(DT.Rows[i]["ChargeItemName"]) + ",面积:" + PublicFuction.CNullToDec(DT.Rows[i]["Amount"]).ToString("0.00") + ",单价:" + PublicFuction.CNullToDec(DT.Rows[i]["Price"]).ToString("0.00") + ",金额:" + PublicFuction.CNullToDec(DT.Rows[i]["BillFund"]).ToString("0.00");
                    }
                
                    if (PublicFuction.CNullToStr(DT.Rows[i]["CalcDate"]) == "-")
                    {
                        details = details + ";";
                    }
                    else
                    {
                        details = details + ",周期：" + PublicFuction.CNullToStr(DT.Rows[i]["CalcDate"]) + ";";
                    }

                    // Each row is rounded to two places before it is added and carries qno, so a
                    // reversal accumulates negative totals that become JSHJ, HJJE and HJSE.
                    totalAmt += double.Parse((PublicFuction.CNullToDec(dr["NotTaxAmount"]) * qno).ToString("0.00"));
                    totalTax += double.Parse((PublicFuction.CNullToDec(dr["TaxAmount"]) * qno).ToString("0.00"));
                    total += double.Parse(((PublicFuction.CNullToDec(dr["NotTaxAmount"]) + PublicFuction.CNullToDec(dr["TaxAmount"])) * qno).ToString("0.00"));
                    // One FP_KJMX element per line for the issuing request; the same values go
                    // into an FPQZ_XMXX element below for signing, and the signing size attribute
                    // counts those elements, so both lists must stay in step.
                    getDetailXml = getDetailXml + "<FP_KJMX>";
                    getDetailXml = getDetailXml + getXmlNode("SPMC", tspmc);
                    getDetailXml = getDetailXml + getXmlNode("SM", sSM);
                    getDetailXml = getDetailXml + getXmlNode("SL", sSL);
                    getDetailXml = getDetailXml + getXmlNode("GGXH", sGGXH);
                    getDetailXml = getDetailXml + getXmlNode("JLDW", sJLDW);
                    getDetailXml = getDetailXml + getXmlNode("SPSL", sSPSL.ToString());
                    getDetailXml = getDetailXml + getXmlNode("SPDJ", sSPDJ.ToString());
                    getDetailXml = getDetailXml + getXmlNode("SPJE", sSPJE.ToString());

                    // A discounted line is marked 2 and the discount line that follows it is
                    // marked 1; lines without a discount get 0.
                    getDetailXml = getDetailXml + getXmlNode("FPHXZ", discnt > 0 ? "2" : "0");
                    getDetailXml = getDetailXml + getXmlNode("HSJBZ", sHSJBZ.ToString());
                    getDetailXml = getDetailXml + getXmlNode("SE", sSE.ToString());
                    getDetailXml = getDetailXml + getXmlNode("SPBM", sSPBM);
                    getDetailXml = getDetailXml + getXmlNode("ZXBM", sZXBM);
                    getDetailXml = getDetailXml + getXmlNode("YHZCBS", sYHZCBS);
                    getDetailXml = getDetailXml + getXmlNode("LSLBS", sLSLBS);
                    getDetailXml = getDetailXml + getXmlNode("ZZSTSGL", sZZSTSGL);
                    getDetailXml = getDetailXml + "</FP_KJMX>";

                    getDetailXml2 = getDetailXml2 + "<FPQZ_XMXX>";
                    getDetailXml2 = getDetailXml2 + getXmlNode("XMMC", tspmc);
                    getDetailXml2 = getDetailXml2 + getXmlNode("GGXH", sGGXH);
                    getDetailXml2 = getDetailXml2 + getXmlNode("DW", sJLDW);
                    getDetailXml2 = getDetailXml2 + getXmlNode("XMSL", sSPSL.ToString());
                    getDetailXml2 = getDetailXml2 + getXmlNode("XMDJ", sSPDJ.ToString());
                    getDetailXml2 = getDetailXml2 + getXmlNode("XMJE", sSPJE.ToString());
                    getDetailXml2 = getDetailXml2 + getXmlNode("SL", sSL);
                    getDetailXml2 = getDetailXml2 + getXmlNode("SE", sSE.ToString());
                    if (COSystemLib.Ado.SystemCompany.Company.CompanyID == 224)
                    {
                        getDetailXml2 = getDetailXml2 + getXmlNode("HSBZ", "0");//含税标志只能填0
                    }
                    else
                    {
                        getDetailXml2 = getDetailXml2 + getXmlNode("HSBZ", sHSJBZ);
                    }    
                    getDetailXml2 = getDetailXml2 + getXmlNode("FPHXZ", discnt > 0 ? "2" : "0");
                    getDetailXml2 = getDetailXml2 + getXmlNode("SPBM", sSPBM);

                    getDetailXml2 = getDetailXml2 + getXmlNode("YHZCBS", sYHZCBS.ToString());
                    getDetailXml2 = getDetailXml2 + getXmlNode("LSLBS", sLSLBS);
                    getDetailXml2 = getDetailXml2 + getXmlNode("ZZSTSGL", sZZSTSGL);
                    getDetailXml2 = getDetailXml2 + "</FPQZ_XMXX>";

                    // This list mirrors the sent lines with signed decimal amounts and the rate as
                    // a percentage; it is written only after SaveDzBillInfo returns a positive id.
                    BillDetail bd = new BillDetail();
                    bd.GoodsTaxNo = PublicFuction.CNullToStr(dr["GoodsTaxNo"]);
                    bd.SPMC = tspmc;
                    bd.XMDJ = sSPDJ.ToString();
                    bd.XMSL = sSPSL.ToString();
                    bd.NotTaxAmount = (PublicFuction.CNullToDec(dr["NotTaxAmount"]) * qno);
                    bd.TaxAmount = PublicFuction.CNullToDec(dr["TaxAmount"]) * qno;
                    bd.TaxRate = (PublicFuction.CNullToDec(dr["TaxRate"]));
                  
                    pChargeDetail.Add(bd);

                    if (discnt > 0)
                    {
                        discntcnt += 1;
                        // Discount is treated as tax-inclusive and split at the row's rate:
                        // DisCount 11.30 at TaxRate 13 gives 11.30 / 1.13 = 10.00 untaxed and
                        // 11.30 - 10.00 = 1.30 tax. Taking the tax as the remainder makes the two
                        // parts add back to the discount exactly.
                        decimal TempdiscntNonTaxAmt = System.Math.Round(discnt / (PublicFuction.CNullToDec(dr["TaxRate"]) / 100 + 1), 2);
                        decimal TempdiscntTaxAmt = discnt - System.Math.Round(discnt / (PublicFuction.CNullToDec(dr["TaxRate"]) / 100 + 1), 2);

                        getDetailXml = getDetailXml + "<FP_KJMX>";
                        getDetailXml = getDetailXml + getXmlNode("SPMC", tspmc);
                        getDetailXml = getDetailXml + getXmlNode("SM", sSM);
                        getDetailXml = getDetailXml + getXmlNode("SL", sSL);
                        getDetailXml = getDetailXml + getXmlNode("GGXH", sGGXH);
                        getDetailXml = getDetailXml + getXmlNode("JLDW", sJLDW);
                        getDetailXml = getDetailXml + getXmlNode("SPSL", "");
                        getDetailXml = getDetailXml + getXmlNode("SPDJ", "");
                        // Discount lines leave quantity and unit price empty and send the amount
                        // and tax negated and multiplied by qno, as the totals below are, so a
                        // reversal's discount line is positive against its negative lines.
                        getDetailXml = getDetailXml + getXmlNode("SPJE", (-1 * TempdiscntNonTaxAmt * qno).ToString());


                        getDetailXml = getDetailXml + getXmlNode("FPHXZ", "1");
                        getDetailXml = getDetailXml + getXmlNode("HSJBZ", sHSJBZ.ToString());
                        getDetailXml = getDetailXml + getXmlNode("SE", (-1 * TempdiscntTaxAmt * qno).ToString());
                        getDetailXml = getDetailXml + getXmlNode("SPBM", sSPBM);
                        getDetailXml = getDetailXml + getXmlNode("ZXBM", sZXBM);
                        getDetailXml = getDetailXml + getXmlNode("YHZCBS", sYHZCBS);
                        getDetailXml = getDetailXml + getXmlNode("LSLBS", sLSLBS);
                        getDetailXml = getDetailXml + getXmlNode("ZZSTSGL", sZZSTSGL);
                        getDetailXml = getDetailXml + "</FP_KJMX>";




                        getDetailXml2 = getDetailXml2 + "<FPQZ_XMXX>";
                        getDetailXml2 = getDetailXml2 + getXmlNode("XMMC", tspmc);
                        getDetailXml2 = getDetailXml2 + getXmlNode("GGXH", sGGXH);
                        getDetailXml2 = getDetailXml2 + getXmlNode("DW", sJLDW);
                        getDetailXml2 = getDetailXml2 + getXmlNode("XMSL", "");
                        getDetailXml2 = getDetailXml2 + getXmlNode("XMDJ", "");
                        getDetailXml2 = getDetailXml2 + getXmlNode("XMJE", (-1 * TempdiscntNonTaxAmt * qno).ToString());
                        getDetailXml2 = getDetailXml2 + getXmlNode("SL", sSL);
                        getDetailXml2 = getDetailXml2 + getXmlNode("SE", (-1 * TempdiscntTaxAmt * qno).ToString());
                        getDetailXml2 = getDetailXml2 + getXmlNode("HSBZ", sHSJBZ);
                        getDetailXml2 = getDetailXml2 + getXmlNode("FPHXZ", "1");
                        getDetailXml2 = getDetailXml2 + getXmlNode("SPBM", sSPBM);


                        getDetailXml2 = getDetailXml2 + getXmlNode("YHZCBS", sYHZCBS.ToString());
                        getDetailXml2 = getDetailXml2 + getXmlNode("LSLBS", sLSLBS);
                        getDetailXml2 = getDetailXml2 + getXmlNode("ZZSTSGL", sZZSTSGL);
                        getDetailXml2 = getDetailXml2 + "</FPQZ_XMXX>";


                        // Discount parts come off the totals, times qno, matching the amounts sent
                        // on the discount line: with the 11.30 example on a normal invoice, HJJE
                        // falls by 10.00, HJSE by 1.30 and JSHJ by 11.30.
                        totalAmt -= double.Parse((TempdiscntNonTaxAmt * qno).ToString("0.00"));
                        totalTax -= double.Parse((TempdiscntTaxAmt * qno).ToString("0.00"));
                        total -= double.Parse(((TempdiscntTaxAmt + TempdiscntNonTaxAmt) * qno).ToString("0.00"));

                        // The discount detail reuses the parent line's price and quantity text,
                        // while its amounts are the negated discount parts.
                        BillDetail bda = new BillDetail();
                        bda.GoodsTaxNo = PublicFuction.CNullToStr(dr["GoodsTaxNo"]);
                        bda.SPMC = tspmc;
                        bda.XMDJ = sSPDJ.ToString();
                        bda.XMSL = sSPSL.ToString();
                        bda.NotTaxAmount = (-1) * TempdiscntNonTaxAmt * qno;
                        bda.TaxAmount = (-1) * TempdiscntTaxAmt * qno;
                        bda.TaxRate = (PublicFuction.CNullToDec(dr["TaxRate"]));
                        
                        pChargeDetail.Add(bda);

                    }
                }
            }
            else
            {
                throw new Exception("获取电子发票开票数据失败:" + ret.Code);
            }

            // A positive Quota caps the absolute grand total, so reversals are checked too: Quota
            // 10000 with total -12000 throws; Quota 0 or below disables the check. This runs
            // before anything is sent or saved.
            if (holdTaxInfo.Quota > 0 && holdTaxInfo.Quota < System.Math.Abs(PublicFuction.CNullToDec(total.ToString())))
                throw new Exception("开具单笔电子发票金额最大不能超过" + holdTaxInfo.Quota);

            // Remark goes into BZ of the issuing request and, through WHHZMDealResponse, of the
            // signing request; a reversal replaces it with the original invoice code and number,
            // and either is cut to 100 characters.
            String _bz = PublicFuction.CNullToStr(BillRemark);
            //非正数发票时
            if (qno == -1)
            {
                _bz = "对应正数发票代码:" + PublicFuction.CNullToStr(YFPDM) + "号码:" + PublicFuction.CNullToStr(YFPHM);
            }
            if (_bz.Length > 100)
            {
                _bz = _bz.Substring(0, 100);
            }
            string sFPQQLSH = FPQQLSH;
            string sSellerName = holdTaxInfo.CompanyName;
            string sSellerTaxCode = holdTaxInfo.TaxNo;
            string sBuyerName = PublicFuction.CNullToStr(billTitle);
            string sBuyerTaxCode = PublicFuction.CNullToStr(CustomerTaxCode); ;
            string sBuyerBankAccount = PublicFuction.CNullToStr(CustomerBankAccount);
            string sBuyerAddrTele = PublicFuction.CNullToStr(CustomerAddressPhone);
            // Seller bank and address fields each join two settings with a single space, so empty
            // settings still leave that space.
            string sSellerBankAccount = holdTaxInfo.BankName + " " + holdTaxInfo.BankNo;
            string sSellerAddrTel = holdTaxInfo.Address + " " + holdTaxInfo.LinkPhone;

            string sFPZL_DM = "51"; //默认发票种类为增值税电子发票
            string sYFP_DM = PublicFuction.CNullToStr(YFPDM);//原发票代码
            string sYFP_HM = PublicFuction.CNullToStr(YFPHM);//原发票号码
            string sBZ = _bz;
            // Drawer, reviewer and payee each use the name set on this object, else the logged-in
            // user's name when UserID is positive, else "admin".
            string sKPY = PublicFuction.CNullToStr(this.KPRUserName) == "" ? (SystemUsers.UserID > 0 ? SystemUsers.UserName : "admin") : PublicFuction.CNullToStr(this.KPRUserName);
            string sFHR = PublicFuction.CNullToStr(this.FHRUserName) == "" ? (SystemUsers.UserID > 0 ? SystemUsers.UserName : "admin") : PublicFuction.CNullToStr(this.FHRUserName);
            string sSKY = PublicFuction.CNullToStr(this.SKRUserName) == "" ? (SystemUsers.UserID > 0 ? SystemUsers.UserName : "admin") : PublicFuction.CNullToStr(this.SKRUserName);
            string sky = "0";//小企业标识默认否
            string sKPLX = fplx;
            // Code table version is "34.0" for company 224 and "18.0" otherwise; it is sent in
            // both the issuing and signing requests.
            string sBMB_BBH = "18.0";
            if (COSystemLib.Ado.SystemCompany.Company.CompanyID == 224)
            {
                sBMB_BBH = "34.0";
            }

            #region 电子发票服平台上传数据
            // Inner issuing request: buyer and seller details, original invoice fields (empty for
            // a normal invoice), signed totals and the FP_KJMX list built above.
            strXml = "<REQUEST_FPKJ class=\"REQUEST_FPKJ\">";
            strXml += getXmlNode("GHFMC", sBuyerName);
            strXml += getXmlNode("GHF_NSRSBH", sBuyerTaxCode);
            strXml += getXmlNode("FKFKHYH_FKFYHZH", sBuyerBankAccount);//付款方开户行账号
            strXml += getXmlNode("FKFDZ_FKFDH", sBuyerAddrTele);
            strXml += getXmlNode("XHFKHYH_SKFYHZH", sSellerBankAccount);
            strXml += getXmlNode("XHFDZ_XHFDH", sSellerAddrTel);
            strXml += getXmlNode("FPZL_DM", sFPZL_DM);
            strXml += getXmlNode("YFP_DM", sYFP_DM);
            strXml += getXmlNode("YFP_HM", sYFP_HM);
            strXml += getXmlNode("BZ", sBZ);
            strXml += getXmlNode("KPY", sKPY);
            strXml += getXmlNode("FHR", sFHR);
            strXml += getXmlNode("SKY", sSKY);
            // Company 224 adds XHQD here and SPBMJCBZ below, and the original invoice fields to
            // the signing header; other companies leave them out.
            if (COSystemLib.Ado.SystemCompany.Company.CompanyID == 224)
                strXml += getXmlNode("XHQD", sky);
            strXml += getXmlNode("FPQQLSH", sFPQQLSH);
            strXml += getXmlNode("KPLX", sKPLX);
            strXml += getXmlNode("JSHJ", total.ToString("0.00"));
            strXml += getXmlNode("HJJE", totalAmt.ToString("0.00"));
            strXml += getXmlNode("HJSE", totalTax.ToString("0.00"));
            strXml += getXmlNode("BMB_BBH", sBMB_BBH);
            if (COSystemLib.Ado.SystemCompany.Company.CompanyID == 224)
            {
                strXml += getXmlNode("SPBMJCBZ", "0");//暂不开简税
            }
            strXml += "<FP_KJMXS class=\"FP_KJMX;\" size=\"1\">";
            strXml += getDetailXml;
            strXml += "</FP_KJMXS>";
            strXml += "</REQUEST_FPKJ>";
            #endregion


            string fpkjStr = "";
            // The inner XML travels base64-encoded in content; dataDescription declares it neither
            // zipped nor encrypted, userName is the seller tax number and the serial FPQQLSH is
            // reused as dataExchangeId.
            fpkjStr = ToBase64String(strXml);

            string requestStr = "";
            string RequestTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss fff");
            requestStr = "<?xml version=\"1.0\" encoding=\"utf-8\"?>";
            requestStr += "<interface xmlns=\"\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xsi:schemaLocation=\"http://www.chinatax.gov.cn/tirip/dataspec/interfaces.xsd\" version=\"DZFP1.0\" >";
            requestStr += "<globalInfo>";
            requestStr += getXmlNode("appId", "ZZSDZFP");
            requestStr += getXmlNode("interfaceCode", "EI.FPKJ.U.EC.INTRA");
            requestStr += getXmlNode("userName", sSellerTaxCode);
            requestStr += getXmlNode("passWord", "");
            requestStr += getXmlNode("requestCode", "");
            requestStr += getXmlNode("requestTime", RequestTime);
            requestStr += getXmlNode("responseCode", "");
            requestStr += getXmlNode("dataExchangeId", FPQQLSH);
            requestStr += getXmlNode("fjh", InvoiceTerminalCode);
            requestStr += getXmlNode("jqbh", "");
            requestStr += "</globalInfo>";
            requestStr += "<returnStateInfo>";
            requestStr += getXmlNode("returnCode", "0000");
            requestStr += getXmlNode("returnMessage", "");
            requestStr += "</returnStateInfo>";
            requestStr += "<Data>";
            requestStr += "<dataDescription>";
            requestStr += getXmlNode("zipCode", "0");
            requestStr += getXmlNode("encryptCode", "0");
            requestStr += getXmlNode("codeType", "0");
            requestStr += "</dataDescription>";
            requestStr += getXmlNode("content", fpkjStr);
            requestStr += "</Data>";
            requestStr += "</interface>";

            #region 增加签章提交数据
            string requestStr1 = "";
            // Signing header, left open: WHHZMDealResponse appends totals, remark and the returned
            // invoice code, number and check data, closes FPQZ_FPT and adds the item list, so it
            // must reach that method unchanged.
            requestStr1 = "<REQUEST_FPQZ class=\"REQUEST_FPQZ\">";
            requestStr1 += getXmlNode("FPQZ_INFO", "U0pMWQIwNgNGUExYAjE=");
            requestStr1 += "<FPQZ_FPT class=\"FPQZ_FPT\">";
            requestStr1 += getXmlNode("FPQQLSH", FPQQLSH);
            requestStr1 += getXmlNode("KPLX", sKPLX);
            requestStr1 += getXmlNode("BMB_BBH", sBMB_BBH);
            requestStr1 += getXmlNode("QD_BZ", sky);
            requestStr1 += getXmlNode("XSF_NSRSBH", sSellerTaxCode);
            requestStr1 += getXmlNode("XSF_MC", sSellerName);
            requestStr1 += getXmlNode("XSF_DZDH", sSellerAddrTel);
            requestStr1 += getXmlNode("XSF_YHZH", sSellerBankAccount);
            requestStr1 += getXmlNode("GMF_NSRSBH", sBuyerTaxCode);
            requestStr1 += getXmlNode("GMF_MC", sBuyerName);
            requestStr1 += getXmlNode("GMF_DZDH", sBuyerAddrTele);
            requestStr1 += getXmlNode("GMF_YHZH", sBuyerBankAccount);
            requestStr1 += getXmlNode("KPR", sKPY);
            requestStr1 += getXmlNode("SKR", sSKY);
            requestStr1 += getXmlNode("FHR", sFHR);
            //红票数据
            if (COSystemLib.Ado.SystemCompany.Company.CompanyID == 224)
            {
                requestStr1 += getXmlNode("YFP_DM", sYFP_DM);
                requestStr1 += getXmlNode("YFP_HM", sYFP_HM);
            }  
            requestStr1 += getXmlNode("JSHJ", total.ToString("0.00"));
            // Logs the inner item list and both layers of the issuing request before sending.
            this.InsertSystemLog("电子发票请求商品开票内内层明细:" + getDetailXml);
            this.InsertSystemLog("电子发票开票内层请求:" + strXml);
            this.InsertSystemLog("电子发票开票外层请求:" + requestStr);
            #endregion
            string ret1 = "";
            try
            {
                // Company 224 posts the envelope over HTTPS to the configured platform URL plus
                // tax number; others call the web service client. Either way the raw reply is
                // logged.
                if (COSystemLib.Ado.SystemCompany.Company.CompanyID == 224)
                {
                    ret1 = COSystemLib.Service.DoPostHttps.DoHttpPost(requestStr, 电子发票平台接口 + @"/" + holdTaxInfo.TaxNo);
                }
                else
                {
                    IEInvWebService.IEInvWebService ws = new IEInvWebService.IEInvWebService();
                    ret1 = ws.eiInterface(requestStr);
                }
                this.InsertSystemLog("电子发票返回:" + ret1);
            }
            catch (Exception)
            {
                // On a send failure only a normal invoice is saved, with status 0 and the outgoing
                // request stored where the reply otherwise goes, and its session is deleted; a
                // reversal saves nothing. Nothing is rethrown, so ret1 stays empty and the reply
                // parse below ends with an empty RETURNCODE.
                if (qno == 1)//正票 异常系统才保存
                {
                    long drs = 0;
                    drs = this.SaveDzBillInfo(holdTaxInfo.PrecinctID, paymentIDs, preIDs, SessionID, billTitle, CustomerTaxCode,
                               CustomerAddressPhone, CustomerBankAccount, FPQQLSH, FPQQLSH,
                               holdTaxInfo.TaxNo, "", _bz, requestStr, requestStr1, getDetailXml2, 0, DBID);
                    if (drs > 0)
                    {
                        this.SaveBillDetail(pChargeDetail, drs, DBID);
                    }
                    this.DeleteSessionID(SessionID);//电子发票请求异常时删除会话ID
                }
            }


            WHHZMResponse resp = new WHHZMResponse();
            // Signing list size: one FPQZ_XMXX per row plus one per discount line, e.g. 3 rows
            // with one discount give 4.
            int count = DT.Rows.Count + discntcnt;
            WHHZMDealResponse(ret1, resp, requestStr1, getDetailXml2, sSellerTaxCode, FPQQLSH, count, _bz);

            // An invoice number alone is enough, so an invoice that was issued but whose signing
            // failed (RETURNCODE 100 with FP_HM filled) is still saved, with status 1 and the
            // reply text.
            if (resp.RETURNCODE == "0000" || PublicFuction.CNullToStr(resp.FP_HM) != "")
            {
                //保存发票信息到数据库
                //将开票信息保存表
                //附件票据写入附件表

                long drs = 0;
                drs = this.SaveDzBillInfo(holdTaxInfo.PrecinctID, paymentIDs, preIDs, SessionID, billTitle, CustomerTaxCode,
                           CustomerAddressPhone, CustomerBankAccount, FPQQLSH, FPQQLSH,
                           holdTaxInfo.TaxNo, "", _bz, ret1, requestStr1, getDetailXml2, 1, DBID);
                if (drs > 0)
                {
                    this.SaveBillDetail(pChargeDetail, drs, DBID);
                }
            }

            return resp;
        }

        #region 新电子发票 返回数据 私有方法
        /// <summary>
        /// Parses the issuing reply into response and, when it reports 0000, requests signing;
        /// every exception is caught, so failures come back only through RETURNCODE and
        /// RETURNMESSAGE. j is the signing item count and BZ the remark.
        /// </summary>
        private void WHHZMDealResponse(string responseXml, WHHZMResponse response, String requestStr1,
         string getDetailXml2, string taxcode, string FPQQLSH, int j, string BZ)
        {
            #region 根据配置判断使用什么平台

            string InvoiceTerminalCode = string.Empty;
            COSystemLib.Ado.SystemParamValue spv = new COSystemLib.Ado.SystemParamValue();

            // Terminal code from parameter 10, sent as requestCode in the signing envelope; the
            // issuing envelope uses a different parameter.
            InvoiceTerminalCode = spv.getParamValue("3035200605", "10");

            string 智增API接口 = spv.getParamValue("3035200605", "9");

            #endregion

            string strcode = ""; //返回码
            try
            {
                XmlDocument doc = new XmlDocument();
                // A null XmlResolver stops LoadXml from fetching external DTDs or entities named
                // in the reply.
                doc.XmlResolver = null;
                doc.LoadXml(responseXml);
                // A missing element makes SelectSingleNode return null and the next access throw;
                // the catch then reports whatever strcode held, empty if this line did not finish.
                strcode = doc.SelectSingleNode("//returnStateInfo").SelectSingleNode("returnCode").InnerText;
                //返回成功
                if (strcode == "0000")
                {
                    string content = doc.SelectSingleNode("//Data").SelectSingleNode("content").InnerText;
                    // Success content is base64 XML whose root must hold every field read below; a
                    // missing one throws into the catch with strcode already "0000".
                    string xml = FromBase64String(content);
                    this.InsertSystemLog("电子发票返回票据信息报文:" + xml);
                    XmlDocument doc1 = new XmlDocument();
                    doc1.XmlResolver = null;
                    doc1.LoadXml(xml);
                    response.RETURNCODE = "0000";
                    response.RETCODE = doc1.DocumentElement.SelectSingleNode("RETCODE").InnerText;
                    response.FP_DM = doc1.DocumentElement.SelectSingleNode("FP_DM").InnerText;
                    response.FP_HM = doc1.DocumentElement.SelectSingleNode("FP_HM").InnerText;
                    response.KPRQ = doc1.DocumentElement.SelectSingleNode("KPRQ").InnerText;
                    response.HJBHSJE = Convert.ToDouble(doc1.DocumentElement.SelectSingleNode("HJBHSJE").InnerText);
                    response.HJSE = Convert.ToDouble(doc1.DocumentElement.SelectSingleNode("HJSE").InnerText);
                    response.SSYF = doc1.DocumentElement.SelectSingleNode("SSYF").InnerText;
                    response.FWMW = doc1.DocumentElement.SelectSingleNode("FWMW").InnerText;
                    response.JYM = doc1.DocumentElement.SelectSingleNode("JYM").InnerText;
                    response.SZQM = doc1.DocumentElement.SelectSingleNode("SZQM").InnerText;
                    response.EWM = doc1.DocumentElement.SelectSingleNode("EWM").InnerText;
                    //对数据进行签章
                    string signXml = "";
                    // Completes the header from WHPostDZFPBillInfA9 with the totals, invoice code,
                    // number and check data returned by the issuer, so the signed document carries
                    // the issued values rather than local ones.
                    signXml += requestStr1;
                    signXml += getXmlNode("HJJE", response.HJBHSJE.ToString());
                    signXml += getXmlNode("HJSE", response.HJSE.ToString());
                    signXml += getXmlNode("BZ", BZ);
                    signXml += getXmlNode("FPZT", "0"); //0正常 1失控 2作废 3冲红 8异常
                    signXml += getXmlNode("JQBH", "661701097384");
                    signXml += getXmlNode("FP_DM", response.FP_DM);
                    signXml += getXmlNode("FP_HM", response.FP_HM);
                    signXml += getXmlNode("KPRQ", response.KPRQ);
                    // Cipher text is written by hand with < and > turned into entities so it stays
                    // text inside FP_MW.
                    signXml += "<FP_MW>" + response.FWMW.Replace("<", "&lt;").Replace(">", "&gt;") + "</FP_MW>";
                    signXml += getXmlNode("JYM", response.JYM);
                    signXml += getXmlNode("EWM", response.EWM);
                    if (COSystemLib.Ado.SystemCompany.Company.CompanyID == 224)
                    {
                        signXml += getXmlNode("PDF_XZFS", "2"); //1为正常PDF，2为差额征收PDF，3为文字版PDF
                    }
                    else
                    {
                        signXml += getXmlNode("PDF_XZFS", "3"); //1为正常PDF，2为差额征收PDF，3为文字版PDF
                    }

                    signXml += "</FPQZ_FPT>";
                    // size must equal the number of FPQZ_XMXX elements in getDetailXml2, which the
                    // caller passes as rows plus discount lines.
                    signXml += "<FPQZ_XMXXS size=\"" + j + "\" class=\"FPQZ_XMXX;\">";
                    signXml += getDetailXml2;

                    signXml += "</FPQZ_XMXXS>";
                    signXml += "</REQUEST_FPQZ>";

                    //请求签章后获取pdf_URL
                    //调用API
                    //根据纳税人识别号取后10位获得对公证书序列号
                    string certnoShow = PublicFuction.CNullToStr(spv.getParamValue("3035200605", "16"));

                    // With parameter 16 blank, the certificate serial is the last ten characters
                    // of the tax code: an 18-character code drops its first 8. A code shorter than
                    // ten makes Remove throw, which ends in the catch.
                    if (certnoShow == "")
                    {
                        certnoShow = taxcode.Remove(0, taxcode.Length - 10);
                    }
                    string fpkjStr1 = "";

                    // Company 224 sends the signing XML only base64-encoded; others encrypt it
                    // with CAEnCode1, passing the application base directory, tax code and
                    // certificate serial, then base64 the bytes. The envelope below declares CA
                    // encryption in both cases.
                    if (COSystemLib.Ado.SystemCompany.Company.CompanyID == 224)
                    {
                        fpkjStr1 = ToBase64String(signXml);
                    }
                    else
                    {
                        byte[] encOut = CAEnCode1(signXml, AppDomain.CurrentDomain.BaseDirectory, taxcode, certnoShow);
                        fpkjStr1 = ToBase64String2(encOut);
                    }


                    // Signing envelope: identifies the taxpayer by tax code and reuses FPQQLSH as
                    // dataExchangeId, as the issuing request did.
                    string RequestTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss fff");
                    string requestStr = "";
                    requestStr = "<?xml version=\"1.0\" encoding=\"utf-8\"?>";
                    requestStr += "<interface xmlns=\"\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xsi:schemaLocation=\"http://www.chinatax.gov.cn/tirip/dataspec/interfaces.xsd\" version=\"DZFP1.0\" >";
                    requestStr += "<globalInfo>";
                    requestStr += getXmlNode("terminalCode", "1"); //终端类型
                    requestStr += getXmlNode("appId", "YOUR_APP_ID");
                    requestStr += getXmlNode("version", "2.0");
                    requestStr += getXmlNode("interfaceCode", "ECXML.FPQZ.BC.E.INV");
                    requestStr += getXmlNode("userName", "P0000001");
                    requestStr += getXmlNode("passWord", "");
                    requestStr += getXmlNode("taxpayerId", taxcode);
                    requestStr += getXmlNode("authorizationCode", "YOUR_AUTHORIZATION_CODE");
                    requestStr += getXmlNode("requestCode", InvoiceTerminalCode);
                    requestStr += getXmlNode("requestTime", RequestTime);
                    requestStr += getXmlNode("responseCode", "");
                    requestStr += getXmlNode("dataExchangeId", FPQQLSH);
                    requestStr += "</globalInfo>";
                    requestStr += "<returnStateInfo>";
                    requestStr += getXmlNode("returnCode", "0000");
                    requestStr += getXmlNode("returnMessage", "");
                    requestStr += "</returnStateInfo>";
                    requestStr += "<Data>";
                    requestStr += "<dataDescription>";
                    requestStr += getXmlNode("zipCode", "0"); //报文是否压缩  0---不压缩1----压缩
                    requestStr += getXmlNode("encryptCode", "2"); //报文是否加密 0------不加密 1------国密方式加密 2------CA方式加密
                    requestStr += getXmlNode("codeType", "CA"); //字符集
                    requestStr += "</dataDescription>";
                    requestStr += getXmlNode("content", fpkjStr1);
                    requestStr += "</Data>";
                    requestStr += "</interface>";

                    this.InsertSystemLog("电子发票请求商品签章内内层明细:" + getDetailXml2);
                    this.InsertSystemLog("电子发票签章内层请求:" + signXml);
                    this.InsertSystemLog("电子发票签章外层请求:" + requestStr);
                    //签章

                    eInvWS.IEInvWebService ws1 = new eInvWS.IEInvWebService();
                    dbLog.LogMessage("签章请求:" + requestStr);

                    this.InsertSystemLog("签章请求:" + requestStr);
                    string ret = "";
                    // Company 224 signs through the SOAP client and expects JSON with pdf_url;
                    // others go through the web service and WHHZMSignDealResponse. A missing URL
                    // sets RETURNCODE 100 but leaves the invoice fields filled, which the caller
                    // still saves.
                    if (COSystemLib.Ado.SystemCompany.Company.CompanyID == 224)
                    {
                        SignatureSoapClient signB = new SignatureSoapClient();
                        ret = signB.signature(requestStr, taxcode);

                        this.InsertSystemLog("签章返回:" + ret);

                        // A reply that is not JSON makes JObject.Parse throw, ending in the catch
                        // with RETURNCODE "0000" and the parse message.
                        var jsonobj = JObject.Parse(ret);
                        if (jsonobj["pdf_url"] != null)
                            response.PDF_URL = PublicFuction.CNullToStr(jsonobj["pdf_url"]);
                        else
                        {
                            response.RETURNCODE = "100";
                            response.RETURNMESSAGE = "签章失败" + ret;
                        }
                    }
                    else
                    {
                        ret = ws1.eiInterface(requestStr);
                        this.InsertSystemLog("签章返回:" + ret);
                        WHHZMSignResponse response1 = new WHHZMSignResponse();
                        //处理签章返回信息
                        WHHZMSignDealResponse(ret, response1, taxcode);
                        if (response1.RETURNCODE == "0000")
                            response.PDF_URL = response1.PDF_URL;
                        else
                        {
                            response.RETURNCODE = "100";
                            response.RETURNMESSAGE = "签章失败" + response1.RETURNMESSAGE;
                        }
                    }
                }
                else
                {
                    // Failure replies carry a base64 returnMessage, decoded here; RETURNCODE
                    // becomes 100 and the issuer's own code is not kept.
                    response.RETURNMESSAGE = FromBase64String(doc.SelectSingleNode("//returnStateInfo").SelectSingleNode("returnMessage").InnerText);
                    response.RETURNCODE = "100";
                }
            }
            catch (Exception e)
            {
                // Reports the return code read so far (empty when the outer reply did not parse,
                // "0000" when a later step failed) with the exception text; nothing is rethrown.
                response.RETURNCODE = strcode;

                response.RETURNMESSAGE = e.Message;
            }
        }
        #endregion        

    }

}
