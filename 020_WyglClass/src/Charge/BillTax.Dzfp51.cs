/*
 * Issues an electronic invoice for a set of payments or prepayments and returns the outcome in a
 * DZFPResponse. PostDZFPBillInfo51 loads the tax settings and the bill rows from the database. It
 * builds the invoice XML, AES-encrypts it into a signed envelope and posts it to the invoicing
 * service. After an accepted request it polls the query interface for the result. It saves a log
 * record before posting and updates it afterwards. The DealResponse51 overloads parse the service
 * XML into the response, and HMACSHA1Encrypt produces the hex signature that every envelope
 * carries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Net.Security;
using System.Web;
using System.Xml;
using System.Web.Services;
using System.Security.Cryptography;
using System.ServiceModel;
using COSystemLib.Ado;
using COSystemLib.Base;
using System.Security.Cryptography.X509Certificates;
using InvoiceBaiWang;
using SzfsWebserviceV2Api;
using System.Data;
using System.Data.SqlClient;
using Obtelix.ElecInvoice;

namespace WyglClass.Charge
{
    public partial class BillTax
    {
        /// <summary>
        /// 调用电子发票系统开具电子发票
        /// 流程：查询账单明细、组织报文内容、加密签名后请求开票、查询开票结果、更新开票日志表、返回结果
        /// </summary>
        /// <param name="FPQQLSH">请求发票所需的开票流水号</param>
        /// <param name="billTitle">发票抬头</param>
        /// <param name="paymentIDs">缴费批次</param>
        /// <param name="preIDs">预交单批次</param>
        /// <param name="SessionID">缴费报文SessionID</param>
        /// <param name="DBID">数据库分库ID</param>
        public DZFPResponse PostDZFPBillInfo51(string FPQQLSH, string billTitle, string paymentIDs, string preIDs, string SessionID, int DBID, string spdetails = "")
        {
            // The response is filled only by DealResponse51 or by the catch block below; on
            // success ReturnCode is 0 and the invoice fields are set.
            DZFPResponse response = new DZFPResponse();
            //本次缴费的发票明细
            List<BillDetail> lstBillDetail = new List<BillDetail>();
            // lstBillDetail collects one entry per bill row, and these entries are stored against
            // the log record once SaveDzBillInfo returns a positive id.
            string returnValue = string.Empty;
            string resResult = string.Empty;
            HouseTaxInfo houseTaxInfo = new HouseTaxInfo();
            // An empty paymentIDs means the invoice is for prepayments, so the tax settings are
            // looked up by preIDs instead.
            if (COSystemLib.Base.PublicFuction.CNullToStr(paymentIDs) == "")
            {
                houseTaxInfo = GetHouseTaxSetting2(preIDs, DBID);
            }
            else
            {
                houseTaxInfo = GetHouseTaxSetting(paymentIDs, DBID);
            }
            // key and appID play different roles: appID is passed as the AES key for the encrypted
            // content, and key signs the whole envelope with HMAC-SHA1.
            string key;  //秘钥
            string appID;//应用ID
            string uri;  //URI
            COSystemLib.Ado.SystemParamValue valParamValue = new COSystemLib.Ado.SystemParamValue();
            appID = houseTaxInfo.AppID;
            key = houseTaxInfo.AppKey;
            // Per-house settings win, and a blank AppID or AppKey falls back to system parameter
            // 3035200605, items 6 and 7.
            if (string.IsNullOrEmpty(appID)) appID = valParamValue.getParamValue("3035200605", "6");
            if (string.IsNullOrEmpty(key)) key = valParamValue.getParamValue("3035200605", "7");
            // The service address is always read from system parameter 3035200605, item 5, and
            // issuing stops with an exception when it is blank.
            uri = valParamValue.getParamValue("3035200605", "5");
            if (string.IsNullOrEmpty(uri))
            {
                throw new Exception("未设置税控电子开票服务器地址,参数[3035200605]");
            }
            if (string.IsNullOrEmpty(appID))
            {
                throw new Exception("未设置税控电子开票秘钥");
            }
            // codeName is the remark template; placeholders in square brackets are replaced per
            // bill row further down.
            string codeName = COSystemLib.Base.PublicFuction.CNullToStr(valParamValue.getParamValue("303534090", "1")); //发票备注模板
            // When IsShowUnit is 1, each line item takes its quantity and unit from PeriodCnt and
            // PriceUnit; otherwise the quantity is 1 and the unit is blank.
            int IsShowUnit = COSystemLib.Base.PublicFuction.CNullToInt(valParamValue.getParamValue("3035200605", "19"));

            string requestFPKJXX = string.Empty;//报文内容
            string requestContent = string.Empty;//请求的明细内容
            // flagStr multiplies every amount and quantity; it is 1 for a normal (blue) invoice
            // and becomes -1 for a red invoice.
            int flagStr = 1;//红冲标示
            string beiZhu = "";//发票备注
            decimal totalAmount = 0;//不含税总额
            decimal totalTax = 0;//税额总计
            decimal totalAmountAndTax = 0;//含税总计
            // kplxStr is sent as KPLX: "1" for a blue invoice and "2" for a red one.
            string kplxStr = "1";//开票类型
            string beiZhuDetail = "";//明细备注
            DataTable dtFeeresult1 = new DataTable();

            // 定义该方法调用的 SQL 参数集合
            COSystemLib.Base.ParameterList parameters = new COSystemLib.Base.ParameterList();
            COSystemLib.Base.ReturnCode rc1 = new COSystemLib.Base.ReturnCode();
            // The procedure receives the payment batch, prepayment batch, session and optional
            // spdetails together with the current user, and returns one row per invoice line.
            parameters.addParameter("@PaymentIDs", SqlDbType.VarChar, 0, paymentIDs);
            parameters.addParameter("@SessionID", SqlDbType.VarChar, 1000, SessionID);
            parameters.addParameter("@PreIDs", SqlDbType.VarChar, 0, preIDs);
            parameters.addParameter("@spdetails", SqlDbType.VarChar, 0, spdetails);
            parameters.addParameter("@UserID", SqlDbType.BigInt, 0, COSystemLib.Ado.SystemUsers.UserID);
            int iDBID = DBID;

            string targetConnectString;
            SqlConnection connection2;
            // A DBID above 1 runs the procedure on a sub-database, using the decrypted connection
            // string routed by that id; otherwise it runs on the default connection.
            if (iDBID > 1)
            {
                targetConnectString = SubConnStringRouteByDBID(iDBID);
                connection2 = new SqlConnection(COSystemLib.Base.PublicFuction.Decrypt(targetConnectString));
                rc1 = COSystemLib.DataSource.RunProc(connection2, "Charge_Bill_DisplayForDZFP", parameters, dtFeeresult1);
            }

            else
            {
                rc1 = COSystemLib.DataSource.RunProc("Charge_Bill_DisplayForDZFP", parameters, dtFeeresult1);
            }

            // When the procedure returns no success code, the issue stops with an exception.
            if (rc1.Code > 0)
            {
                // isShowCalc controls whether the billing period (CalcDate) is appended to the
                // item name of each line.
                int isShowCalc = IsShowCalc2();
                for (int i = 0; i < dtFeeresult1.Rows.Count; i++)
                {
                    DataRow drFeeResult1 = dtFeeresult1.Rows[i];
                    CxfServerKpDetail kpdetail1 = new CxfServerKpDetail();
                    decimal billfund = PublicFuction.CNullToDec(drFeeResult1["BillFund"]); //账单总金额
                    // When YFPHM (the original invoice number) is set, a positive bill amount is
                    // turned negative, so the request is treated as a red invoice against that
                    // original.
                    if(billfund > 0 && PublicFuction.CNullToStr(YFPHM) != "")
                    {
                        billfund = 0 - billfund;
                    }
                    // A negative amount, from a refund or from the flip above, switches the
                    // request to red-invoice mode.
                    if (billfund < 0)//退款
                    {
                        flagStr = -1;//负数发票
                        kplxStr = "2";//红冲发票的KPLX为2
                    }

                    decimal CLNUM = 1;
                    string CLUNIT = "";
                    if (IsShowUnit == 1)
                    {
                        CLNUM = PublicFuction.CNullToDec(drFeeResult1["PeriodCnt"]);
                        CLUNIT = PublicFuction.CNullToStr(drFeeResult1["PriceUnit"]);
                    }



                    // The stored rate is a percentage, so it is divided by 100; for example 6
                    // becomes "0.06".
                    string taxRate = (PublicFuction.CNullToDec(drFeeResult1["TaxRate"]) / 100).ToString("0.00");//税率
                    string fpje = ((PublicFuction.CNullToDec(drFeeResult1["NotTaxAmount"]) + PublicFuction.CNullToDec(drFeeResult1["TaxAmount"])) * flagStr).ToString("0.00");//价税合计：(不含税金额 + 税额) * 负数标记(退款为-1)
                    // The unit price excludes tax and is rounded to 8 places; for example
                    // NotTaxAmount 100 with CLNUM 3 gives 33.33333333.
                    string xmdj = Math.Round(PublicFuction.CNullToDec(drFeeResult1["NotTaxAmount"]) / CLNUM, 8).ToString();
                    string xmmc1 = PublicFuction.CNullToStr(drFeeResult1["ChargeItemName"]) + PublicFuction.CNullToStr(drFeeResult1["CalcDate"]);
                    if (isShowCalc == 0)
                    {
                        xmmc1 = PublicFuction.CNullToStr(drFeeResult1["ChargeItemName"]);
                    }
                    // A CalcDate of "-" means the row has no billing period, so the bare item name
                    // is used whatever isShowCalc says.
                    if (PublicFuction.CNullToStr(dtFeeresult1.Rows[i]["CalcDate"]) == "-")
                    {
                        xmmc1 = PublicFuction.CNullToStr(drFeeResult1["ChargeItemName"]);
                    }
                    string YHZCBS = "0";
                    string ZZSTSGL = "";
                    string lslbs = "";
                    // The preferential-policy fields YHZCBS, LSLBS and ZZSTSGL are filled only for
                    // zero-rate rows; other rows send "0" and blanks.
                    if (PublicFuction.CNullToDec(drFeeResult1["TaxRate"]) == 0)
                    {
                        YHZCBS = PublicFuction.CNullToInt(drFeeResult1["TaxPre"]).ToString();
                        ZZSTSGL = PublicFuction.CNullToStr(drFeeResult1["TaxPreCon"]);
                        lslbs = PublicFuction.CNullToInt(drFeeResult1["Lslbs"]).ToString();
                    }
                    #region 单笔明细开票请求内容拼接
                    //单笔明细开票请求内容拼接
                    requestContent += "<FPKJXX_XMXX>";
                    // getXmlNode builds each named field of the line item; the fields are appended
                    // in a fixed order inside FPKJXX_XMXX.
                    requestContent += getXmlNode("XMMC", xmmc1);//项目名称
                    requestContent += getXmlNode("XMDW", CLUNIT);//项目单位
                    requestContent += getXmlNode("GGXH", PublicFuction.CNullToStr(drFeeResult1["GGXH"]));//规格型号
                    // The quantity carries the sign, so a red invoice line with CLNUM 1 sends -1.
                    requestContent += getXmlNode("XMSL", (flagStr * CLNUM).ToString());
                    // HSBZ "0" marks XMDJ as a price that excludes tax, which matches xmdj being
                    // derived from NotTaxAmount.
                    requestContent += getXmlNode("HSBZ", "0");
                    requestContent += getXmlNode("XMDJ", xmdj);//单价:不含税金额 / 数量
                    requestContent += getXmlNode("FPHXZ", "0");
                    requestContent += getXmlNode("SPBM", PublicFuction.CNullToStr(drFeeResult1["GoodsTaxNo"]));
                    requestContent += getXmlNode("ZXBM", "");
                    requestContent += getXmlNode("YHZCBS", YHZCBS);
                    requestContent += getXmlNode("LSLBS", lslbs);
                    requestContent += getXmlNode("ZZSTSGL", ZZSTSGL);//零税率标识为1时，此项是‘0%’、‘免税’、‘不征税’中的一个
                    // XMJE and SE are the signed net amount and tax of the row; together they sum
                    // to the signed gross amount of the line.
                    requestContent += getXmlNode("XMJE", (PublicFuction.CNullToDec(drFeeResult1["NotTaxAmount"]) * flagStr).ToString("0.00"));
                    requestContent += getXmlNode("SL", taxRate);
                    requestContent += getXmlNode("SE", (PublicFuction.CNullToDec(drFeeResult1["TaxAmount"]) * flagStr).ToString("0.00")); //税额 * 负数标记(退款为-1)
                    requestContent += getXmlNode("KCE", "");
                    requestContent += "</FPKJXX_XMXX>";
                    #endregion
                    // Each row starts from a fresh copy of the template, so the placeholders are
                    // filled per row and the results are joined with ';' in beiZhuDetail.
                    string beiZhu1String = codeName;
                    // Meter readings fill [仪表读数] only when UseDegrees is positive; otherwise the
                    // placeholder is removed together with its neighbouring comma.
                    if (PublicFuction.CNullToDec(dtFeeresult1.Rows[i]["UseDegrees"]) > 0)
                    {
                        string read = "上期读数:" + PublicFuction.CNullToDec(dtFeeresult1.Rows[i]["LastReadDegree"]).ToString("0.00")
                        + ",本期读数:" + PublicFuction.CNullToDec(dtFeeresult1.Rows[i]["CurrentReadDegree"]).ToString("0.00")
                        + ",使用度数:" + PublicFuction.CNullToDec(dtFeeresult1.Rows[i]["UseDegrees"]).ToString("0.00");
                        beiZhu1String = beiZhu1String.Replace("[仪表读数]", read);
                    }
                    else
                    {
                        if (beiZhu1String.Contains(",[仪表读数]"))
                        {
                            beiZhu1String = beiZhu1String.Replace(",[仪表读数]", "");
                        }
                        else
                        {
                            beiZhu1String = beiZhu1String.Replace("[仪表读数],", "");
                        }
                    }
                    // The period is appended to the item name in the remark only when the item
                    // shows periods and the template has no separate [计费周期] placeholder, so the
                    // period is not printed twice.
                    if (IsShowCalc(PublicFuction.CNullToStr(dtFeeresult1.Rows[i]["ChargeItem"])) == 1 && !beiZhu1String.Contains("[计费周期]"))
                    {
                        beiZhu1String = beiZhu1String.Replace("[收费项目]", PublicFuction.CNullToStr(dtFeeresult1.Rows[i]["ChargeItemName"]) + PublicFuction.CNullToStr(dtFeeresult1.Rows[i]["CalcDate"]));
                    }
                    else
                    {
                        beiZhu1String = beiZhu1String.Replace("[收费项目]", PublicFuction.CNullToStr(dtFeeresult1.Rows[i]["ChargeItemName"]));
                    }
                    beiZhu1String = beiZhu1String.Replace("[计费周期]", PublicFuction.CNullToStr(dtFeeresult1.Rows[i]["CalcDate"]));
                    // Each remaining placeholder becomes a labelled value, for example "[单价]" with
                    // Price 2.5 becomes "单价:2.5".
                    beiZhu1String = beiZhu1String.Replace("[单价]", "单价:" + PublicFuction.CNullToStr(dtFeeresult1.Rows[i]["Price"]));
                    beiZhu1String = beiZhu1String.Replace("[面积/用量]", "面积/用量:" + PublicFuction.CNullToDec(dtFeeresult1.Rows[i]["Amount"]).ToString("0.00"));
                    beiZhu1String = beiZhu1String.Replace("[房间计费面积]", "计费面积:" + PublicFuction.CNullToDec(dtFeeresult1.Rows[i]["ChargeArea"]).ToString("0.00"));
                    beiZhu1String = beiZhu1String.Replace("[面积]", "面积:" + PublicFuction.CNullToDec(dtFeeresult1.Rows[i]["Amount"]).ToString("0.00"));
                    beiZhu1String = beiZhu1String.Replace("[金额]", "金额:" + PublicFuction.CNullToDec(dtFeeresult1.Rows[i]["BillFund"]).ToString("0.00"));
                    // Only the first row keeps "[房产全称],", and that single occurrence is later
                    // replaced with the house list.
                    if (i > 0)
                    {
                        beiZhu1String = beiZhu1String.Replace("[房产全称],", "");
                    }
                    beiZhuDetail += beiZhu1String + ";";
                    // The totals accumulate the signed row amounts, so a red invoice sends
                    // negative KPHJJE, HJBHSJE and HJSE.
                    totalAmount += PublicFuction.CNullToDec(drFeeResult1["NotTaxAmount"]) * flagStr; //不含税总计
                    totalTax += PublicFuction.CNullToDec(drFeeResult1["TaxAmount"]) * flagStr;//税额总计
                    totalAmountAndTax += (PublicFuction.CNullToDec(drFeeResult1["NotTaxAmount"]) + PublicFuction.CNullToDec(drFeeResult1["TaxAmount"])) * flagStr; //含税总计

                    // The detail entry mirrors the line sent in XML (name, price, signed quantity
                    // and amounts), while the tax rate is stored unsigned as a percentage.
                    BillDetail detail1 = new BillDetail();
                    detail1.GoodsTaxNo = PublicFuction.CNullToStr(drFeeResult1["GoodsTaxNo"]);
                    detail1.SPMC = xmmc1;
                    detail1.XMDJ = xmdj;
                    detail1.XMSL = (flagStr * CLNUM).ToString();
                    detail1.NotTaxAmount = PublicFuction.CNullToDec(drFeeResult1["NotTaxAmount"]) * flagStr;
                    detail1.TaxAmount = PublicFuction.CNullToDec(drFeeResult1["TaxAmount"]) * flagStr;
                    detail1.TaxRate = PublicFuction.CNullToDec(drFeeResult1["TaxRate"]);
                    lstBillDetail.Add(detail1);
                } //for (int i = 0; i < dtFeeresult1.Rows.Count; i++)
            } //if (rc1.Code > 0) 
            else
            {
                // A non-positive procedure return code stops issuing before any request is built
                // or any log record is saved.
                throw new Exception("获取电子发票开票数据失败:" + rc1.Code);
            }
            //开票限额检查
            if (houseTaxInfo.Quota > 0 && houseTaxInfo.Quota < Math.Abs(PublicFuction.CNullToDec(totalAmountAndTax.ToString())))//excel请求限额
            {
                throw new Exception("开具单笔电子发票金额最大不能超过" + houseTaxInfo.Quota);
            }

            //处理备注
            if (PublicFuction.CNullToStr(paymentIDs) != "" && PublicFuction.CNullToStr(BillRemark) == "")
            {
                if (beiZhuDetail != "")
                {
                    // This removes the trailing ';' that the loop appended after the last row.
                    beiZhuDetail = beiZhuDetail.Substring(0, beiZhuDetail.Length - 1);
                }
                // The house list replaces the placeholder kept on the first row, and a ';' follows
                // it.
                beiZhu = beiZhuDetail.Replace("[房产全称],", GetHouseList(paymentIDs, DBID) + ";");
            }
            else
            {
                beiZhu = PublicFuction.CNullToStr(BillRemark);
            }
            beiZhu = beiZhu.Replace("->", "-");
            // A red invoice ignores the template and BillRemark; its remark always names the
            // original invoice code and number.
            if (flagStr == -1)
            {
                beiZhu = "对应正数发票代码:" + PublicFuction.CNullToStr(YFPDM) + "号码:" + PublicFuction.CNullToStr(YFPHM);
            }
            // The remark is cut to 100 characters after every replacement, so long templates lose
            // their tail.
            if (beiZhu.Length > 100)
            {
                beiZhu = beiZhu.Substring(0, 100);
            }
            if (PublicFuction.CNullToStr(MobilePhone).Length > 13)
            {
                MobilePhone = PublicFuction.CNullToStr(MobilePhone).Substring(0, 13);
            }
            #region 组织请求内容
            //组织请求内容
            requestFPKJXX += "<REQUEST_FPKJXX>";
            requestFPKJXX += "<FPKJXX_FPTXX>";
            requestFPKJXX += getXmlNode("NSRSBH", houseTaxInfo.TaxNo);//纳税人识别号
            requestFPKJXX += getXmlNode("NSRMC", houseTaxInfo.CompanyName);//纳税人名称
            requestFPKJXX += getXmlNode("DDLSH", houseTaxInfo.TaxNo + FPQQLSH);// 订单流水号
            requestFPKJXX += getXmlNode("DDH", FPQQLSH);//订单号
            requestFPKJXX += getXmlNode("DDDATE", DateTime.Now.ToString("yyyy-MM-dd"));
            requestFPKJXX += getXmlNode("BMB_BBH", "1.0");
            requestFPKJXX += getXmlNode("XHF_DZ", houseTaxInfo.Address);//销售方地址
            requestFPKJXX += getXmlNode("XHF_DH", houseTaxInfo.LinkPhone);
            requestFPKJXX += getXmlNode("XHF_YHZH", houseTaxInfo.BankName + houseTaxInfo.BankNo);//销售方银行账户
            requestFPKJXX += getXmlNode("GHFMC", billTitle);//发票抬头
            requestFPKJXX += getXmlNode("GHF_NSRSBH", PublicFuction.CNullToStr(CustomerTaxCode));
            requestFPKJXX += getXmlNode("GHF_DZ", PublicFuction.CNullToStr(CustomerAddressPhone));
            requestFPKJXX += getXmlNode("GHF_GDDH", "");
            requestFPKJXX += getXmlNode("GHF_SJ", "");
            requestFPKJXX += getXmlNode("GHF_EMAIL", "");
            requestFPKJXX += getXmlNode("GHF_YHZH", PublicFuction.CNullToStr(CustomerBankAccount));//购方开户银行账号
            requestFPKJXX += getXmlNode("KPLY", "999"); //开票来源(注：999-电子发票系统,ECPOS-电子POS系统)
            // Each of drawer, payee and reviewer falls back first to the logged-in user name and
            // then to "admin" when the specific name is blank.
            requestFPKJXX += getXmlNode("KPY", PublicFuction.CNullToStr(KPRUserName) == "" ? PublicFuction.CNullToStr(COSystemLib.Ado.SystemUsers.UserName) == "" ? "admin" : COSystemLib.Ado.SystemUsers.UserName : PublicFuction.CNullToStr(KPRUserName));//开票人
            requestFPKJXX += getXmlNode("SKY", PublicFuction.CNullToStr(SKRUserName) == "" ? PublicFuction.CNullToStr(COSystemLib.Ado.SystemUsers.UserName) == "" ? "admin" : COSystemLib.Ado.SystemUsers.UserName : PublicFuction.CNullToStr(SKRUserName));//收款人
            requestFPKJXX += getXmlNode("FHR", PublicFuction.CNullToStr(FHRUserName) == "" ? PublicFuction.CNullToStr(COSystemLib.Ado.SystemUsers.UserName) == "" ? "admin" : COSystemLib.Ado.SystemUsers.UserName : PublicFuction.CNullToStr(FHRUserName));//复核人
            requestFPKJXX += getXmlNode("KPLX", kplxStr); //开票类型(1：蓝票,2：红票)
            requestFPKJXX += getXmlNode("YFP_DM", PublicFuction.CNullToStr(YFPDM));
            requestFPKJXX += getXmlNode("YFP_HM", PublicFuction.CNullToStr(YFPHM));
            // The three header totals are the accumulated values from the loop, formatted with two
            // decimals.
            requestFPKJXX += getXmlNode("KPHJJE", totalAmountAndTax.ToString("0.00"));//价税合计金额
            requestFPKJXX += getXmlNode("HJBHSJE", totalAmount.ToString("0.00"));//合计不含税金额
            requestFPKJXX += getXmlNode("HJSE", totalTax.ToString("0.00"));//合计税额
            requestFPKJXX += getXmlNode("BZ", beiZhu);
            requestFPKJXX += getXmlNode("BB", "");
            requestFPKJXX += getXmlNode("WB", "");
            requestFPKJXX += getXmlNode("FPZL", "");  //发票种类：0：增值税普通发票，2：增值税专用发票（为空时默认为0：增值税普通发票）
            requestFPKJXX += "</FPKJXX_FPTXX>";
            //明细内容
            requestFPKJXX += "<FPKJXX_XMXXS>";
            // The line items built in the loop go inside FPKJXX_XMXXS after the header block.
            requestFPKJXX += requestContent;
            requestFPKJXX += "</FPKJXX_XMXXS>";
            requestFPKJXX += "</REQUEST_FPKJXX>";
            #endregion

            dbLog.LogMessage("电子发票开票请求明文:" + requestFPKJXX);

            InsertSystemLog("电子发票开票请求明文:" + requestFPKJXX);


            // The plain request is encrypted before it is wrapped, so only the content element of
            // the envelope is ciphertext.
            string enData1 = COSystemLib.AES.Encrypt(requestFPKJXX, appID); //aes加密

            // The envelope names the interface (DZFPKJ to issue, DZFPCX to query) and uses the
            // seller tax number as token with a timestamp in yyyyMMddHHmmss form.
            string dataContent = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>";
            dataContent += "<interface>";
            dataContent += "<globalInfo>";
            dataContent += getXmlNode("version", "4.0");
            dataContent += getXmlNode("interfaceCode", "DZFPKJ");
            dataContent += getXmlNode("token", houseTaxInfo.TaxNo);
            dataContent += getXmlNode("requestTime", DateTime.Now.ToString("yyyyMMddHHmmss"));
            dataContent += "</globalInfo>";
            dataContent += "<Data>";
            dataContent += "<content>";
            dataContent += enData1;
            dataContent += "</content>";
            dataContent += "</Data>";
            dataContent += "</interface>";

            // The signature is the lowercase hex HMAC-SHA1 of the Base64 text of the envelope, so
            // both sides sign exactly the Base64 string that is posted.
            string signature1 = HMACSHA1Encrypt(ToBase64String(dataContent), key); //base64+HamcSha1(不支持GBK，所以用UTF8编码)
            dbLog.LogMessage("电子发票开票请求:" + uri + "?RequestParam=" + dataContent + "&Signature=" + signature1);
            InsertSystemLog("电子发票开票请求:" + uri + "?RequestParam=" + dataContent + "&Signature=" + signature1);
            dbLog.LogMessage("电子发票开票请求:" + uri + "?RequestParam=" + ToBase64String(dataContent) + "&Signature=" + signature1);
            InsertSystemLog("电子发票开票请求:" + uri + "?RequestParam=" + ToBase64String(dataContent) + "&Signature=" + signature1);
            // returnCode2 starts as "9999" so that a failure before any reply does not match the
            // pending codes tested in the catch block.
            string returnCode2 = "9999";
            string fpqqlshReturn = "";
            long li1Return = 0;
            try
            {
                // A log record with status 0 is written before posting, so an attempt is recorded
                // even when the request fails; its id links the bill details.
                li1Return = SaveDzBillInfo(houseTaxInfo.PrecinctID, paymentIDs, preIDs, SessionID, billTitle, CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount, "", FPQQLSH, houseTaxInfo.TaxNo, appID, beiZhu, 0, DBID);
                if (li1Return > 0)
                {
                    SaveBillDetail(lstBillDetail, li1Return, DBID);
                }
                // The Base64 envelope is URL-encoded in UTF-8 and posted as RequestParam together
                // with the Signature field.
                string resultAes = System.Web.HttpUtility.UrlEncode(ToBase64String(dataContent), System.Text.Encoding.UTF8);
                resResult = COSystemLib.Base.DoHttpPost.DoPostUtf8(new Dictionary<string, string> { { "RequestParam", resultAes }, { "Signature", signature1 } }, uri);
                dbLog.LogMessage("电子发票开票返回:" + resResult);
                InsertSystemLog("电子发票开票返回:" + resResult);

                System.Xml.XmlDocument xmldoc = new System.Xml.XmlDocument();
                xmldoc.XmlResolver = null;
                xmldoc.LoadXml(resResult);//测试开票接口返回XML
                // A CODE of "0000" means only that the issue request was accepted; the invoice
                // data is fetched by the query below.
                returnCode2 = xmldoc.DocumentElement.SelectSingleNode("CODE").InnerText;
                fpqqlshReturn = FPQQLSH;
                if (returnCode2 == "0000")
                {
                    #region 查询发票
                    // The query identifies the invoice only by the seller tax number and DDLSH,
                    // and it is encrypted and signed the same way as the issue request.
                    string requestContent2 = "";
                    requestContent2 += "<FPXX>";
                    requestContent2 += getXmlNode("NSRSBH", houseTaxInfo.TaxNo);
                    requestContent2 += getXmlNode("DDLSH", houseTaxInfo.TaxNo + FPQQLSH);
                    requestContent2 += "</FPXX>";
                    string enData2 = COSystemLib.AES.Encrypt(requestContent2, appID); //aes加密

                    string dataContent2 = "";
                    dataContent2 = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>";
                    dataContent2 += "<interface>";
                    dataContent2 += "<globalInfo>";
                    dataContent2 += getXmlNode("version", "4.0");
                    dataContent2 += getXmlNode("interfaceCode", "DZFPCX");
                    dataContent2 += getXmlNode("token", houseTaxInfo.TaxNo);
                    dataContent2 += getXmlNode("requestTime", DateTime.Now.ToString("yyyyMMddHHmmss"));
                    dataContent2 += "</globalInfo>";
                    dataContent2 += "<Data>";
                    dataContent2 += "<content>";
                    dataContent2 += enData2;
                    dataContent2 += "</content>";
                    dataContent2 += "</Data>";
                    dataContent2 += "</interface>";
                    string signature2 = HMACSHA1Encrypt(ToBase64String(dataContent2), key); //base64+HamcSha1(不支持GBK，所以用UTF8编码)
                    // The wait between polls comes from system parameter 3035200625, item 1, in
                    // seconds, and falls back to 2 when it is not positive.
                    int ii2 = PublicFuction.CNullToInt(valParamValue.getParamValue("3035200625", "1")) > 0 ? PublicFuction.CNullToInt(valParamValue.getParamValue("3035200625", "1")) : 2;
                    // The query is polled a bounded number of times and stops as soon as CODE is
                    // "0000"; the listed codes are pending states and trigger the wait first.
                    for (int i = 0; i < 10; i++)
                    {
                        dbLog.LogMessage("电子发票开票请求:" + uri + "?RequestParam=" + dataContent2 + "&Signature=" + signature2);

                        InsertSystemLog("电子发票开票请求:" + uri + "?RequestParam=" + dataContent2 + "&Signature=" + signature2);
                        dbLog.LogMessage("电子发票开票请求:" + uri + "?RequestParam=" + ToBase64String(dataContent2) + "&Signature=" + signature2);
                        InsertSystemLog("电子发票开票请求:" + uri + "?RequestParam=" + ToBase64String(dataContent2) + "&Signature=" + signature2);
                        string resultAes2 = System.Web.HttpUtility.UrlEncode(ToBase64String(dataContent2), System.Text.Encoding.UTF8);
                        // resResult is overwritten on every poll, so after the loop it holds the
                        // last query reply that DealResponse51 parses.
                        resResult = COSystemLib.Base.DoHttpPost.DoPostUtf8(new Dictionary<string, string> { { "RequestParam", resultAes2 }, { "Signature", signature2 } }, uri);
                        dbLog.LogMessage("电子发票开票返回:" + resResult);
                        InsertSystemLog("电子发票开票返回:" + resResult);
                        System.Xml.XmlDocument xmldocAfter = new System.Xml.XmlDocument();
                        xmldocAfter.XmlResolver = null;
                        xmldocAfter.LoadXml(resResult);
                        returnCode2 = xmldocAfter.DocumentElement.SelectSingleNode("CODE").InnerText;
                        if (returnCode2 == "0000")
                        {
                            i = 10;
                        }
                        else if (returnCode2 == "0001" || returnCode2 == "0002" || returnCode2 == "1003" || returnCode2 == "2003" || returnCode2 == "1002")
                        {
                            System.Threading.Thread.Sleep(ii2 * 1000);
                            i++;
                        }
                    }
                    #endregion
                }
                // returnCode1 is the error code from the reply, or the current returnCode2 if the
                // reply was successful or could not be parsed.
                string returnCode1 = DealResponse51(resResult, response, returnCode2); //返回结果
                // On success the log record is saved again with status 1 and the returned serial
                // number.
                if (response.ReturnCode == 0)
                {
                    //更新发票相关信息
                    li1Return =SaveDzBillInfo(houseTaxInfo.PrecinctID, paymentIDs, preIDs, SessionID, billTitle, CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount, fpqqlshReturn, FPQQLSH, houseTaxInfo.TaxNo, appID, beiZhu, 1, DBID);
                }
                else if (returnCode2 == "0001" || returnCode2 == "0002" || returnCode2 == "1003" || returnCode2 == "2003" || returnCode2 == "1002" || returnCode1 == "601") //网络连接失败、接口连接失败、接口返回处理超时、后台开票处理异常等不成功的情形
                {
                    li1Return = SaveDzBillInfo(houseTaxInfo.PrecinctID, paymentIDs, preIDs, SessionID, billTitle, CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount, fpqqlshReturn, FPQQLSH, houseTaxInfo.TaxNo, appID, beiZhu, 0, DBID);
                    // 清除seesionID
                    DeleteSessionID(SessionID);
                }
                else
                {
                    // Other errors mark the record as failed; the exception thrown next is caught
                    // below, so the caller gets ReturnCode -200 and the raw reply text instead of
                    // the exception.
                    DoFailDzBill(li1Return, DBID, response.ReturnMsg);
                    throw new Exception(response.ReturnMsg);
                }
            }
            catch (Exception)
            {
                // Even after an exception, a pending code still keeps the record at status 0 and
                // clears the session, as on the normal path.
                if (returnCode2 == "0001" || returnCode2 == "0002" || returnCode2 == "1003" || returnCode2 == "2003" || returnCode2 == "1002") //网络连接失败、接口连接失败、接口返回处理超时、后台开票处理异常等不成功的情形
                {
                    li1Return = SaveDzBillInfo(houseTaxInfo.PrecinctID, paymentIDs, preIDs, SessionID, billTitle, CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount, fpqqlshReturn, FPQQLSH, houseTaxInfo.TaxNo, appID, beiZhu, 0, DBID);
                    // 清除seesionID
                    DeleteSessionID(SessionID);
                } 
                // Every exception inside the try block ends here, and the last raw service reply
                // is returned as the message.
                response.ReturnCode = -200;
                response.ReturnMsg = resResult;
            }
            return response;
        }

        /// <summary>
        /// Parses a service reply into response: success codes "0000" or "0" fill the invoice
        /// fields, other codes take MESSAGE with -100, and parse errors set -200.
        /// </summary>
        private void DealResponse51(string responseXml, DZFPResponse response)
        {
            try
            {
                XmlDocument xmldoc = new XmlDocument();
                xmldoc.XmlResolver = null;
                xmldoc.LoadXml(responseXml);//测试开票接口返回XML
                string returnCode2 = xmldoc.DocumentElement.SelectSingleNode("CODE").InnerText;
                if (returnCode2 == "0000" || returnCode2 == "0")
                {
                    COSystemLib.Ado.SystemParamValue valParamValue = new COSystemLib.Ado.SystemParamValue();
                    // Item 9 of parameter 3035200605 is the download domain that is prefixed to
                    // the XZM value from the reply.
                    string downloaadDomain = valParamValue.getParamValue("3035200605", "9");
                    response.ReturnCode = 0;
                    response.BillCode = xmldoc.DocumentElement.SelectSingleNode("OUTSTR").SelectSingleNode("FP_DM").InnerText; //发票代码
                    response.BillNum = xmldoc.DocumentElement.SelectSingleNode("OUTSTR").SelectSingleNode("FP_HM").InnerText; //发票号码
                    response.BillType = GetDZBillType();  //发票类型
                    response.BillDate = xmldoc.DocumentElement.SelectSingleNode("OUTSTR").SelectSingleNode("KPRQ").InnerText; //发票开具日期
                    // Both URLs are built from the same XZM value.
                    response.BillPDFUrl = downloaadDomain + xmldoc.DocumentElement.SelectSingleNode("OUTSTR").SelectSingleNode("XZM").InnerText; //发票PDF下载路径
                    response.BillJPGUrl = downloaadDomain + xmldoc.DocumentElement.SelectSingleNode("OUTSTR").SelectSingleNode("XZM").InnerText; //发票图片路径
                }
                else
                {
                    response.ReturnMsg = xmldoc.DocumentElement.SelectSingleNode("MESSAGE").InnerText;
                    response.ReturnCode = -100;
                }
            }
            catch (Exception e)
            {
                response.ReturnCode = -200;
                response.ReturnMsg = e.Message;
            }
        }

        /// <summary>
        /// Does the same as the two-argument overload, but on failure it reads the message from
        /// ErrData/ERRMSG and returns ErrData/ERRCODE, and otherwise returns the returnCode2 it was
        /// given.
        /// </summary>
        private string DealResponse51(string responseXml, DZFPResponse response, string returnCode2)
        {
            try
            {
                XmlDocument xmldoc = new XmlDocument();
                xmldoc.XmlResolver = null;
                xmldoc.LoadXml(responseXml);//测试开票接口返回XML
                string code = xmldoc.DocumentElement.SelectSingleNode("CODE").InnerText;
                // Both "0000" and "0" are treated as success; every invoice field then comes from
                // the OUTSTR element.
                if (code == "0000" || code == "0")
                {
                    COSystemLib.Ado.SystemParamValue valParamValue = new COSystemLib.Ado.SystemParamValue();
                    string downloaadDomain = valParamValue.getParamValue("3035200605", "9");
                    response.ReturnCode = 0;
                    response.BillCode = xmldoc.DocumentElement.SelectSingleNode("OUTSTR").SelectSingleNode("FP_DM").InnerText; //发票代码
                    response.BillNum = xmldoc.DocumentElement.SelectSingleNode("OUTSTR").SelectSingleNode("FP_HM").InnerText; //发票号码
                    response.BillType = GetDZBillType();  //发票类型
                    response.BillDate = xmldoc.DocumentElement.SelectSingleNode("OUTSTR").SelectSingleNode("KPRQ").InnerText; //发票开具日期
                    response.BillPDFUrl = downloaadDomain + xmldoc.DocumentElement.SelectSingleNode("OUTSTR").SelectSingleNode("XZM").InnerText; //发票PDF下载路径
                    response.BillJPGUrl = downloaadDomain + xmldoc.DocumentElement.SelectSingleNode("OUTSTR").SelectSingleNode("XZM").InnerText; //发票图片路径
                }
                else
                {
                    // A reply with no ErrData/ERRMSG throws here, and the catch then reports -200
                    // and leaves the returned code unchanged.
                    response.ReturnMsg = xmldoc.DocumentElement.SelectSingleNode("ErrData").SelectSingleNode("ERRMSG").InnerText;
                    response.ReturnCode = -100;
                    returnCode2 = xmldoc.DocumentElement.SelectSingleNode("ErrData").SelectSingleNode("ERRCODE").InnerText;
                }
            }
            catch (Exception e)
            {
                // A parse failure keeps the caller's code, so a pending code from the polling loop
                // still reaches the retry branch.
                response.ReturnCode = -200;
                response.ReturnMsg = e.Message;
            }
            return returnCode2;
        }
        /// <summary>
        /// 数字签名
        /// </summary>
        /// <param name="EncryptText"></param>
        /// <param name="EncryptKey"></param>
        /// <returns></returns>
        public static string HMACSHA1Encrypt(string EncryptText, string EncryptKey)
        {
            // Key and text are both UTF-8 encoded, so non-ASCII content is signed as UTF-8 bytes.
            HMACSHA1 myHMACSHA1 = new HMACSHA1(Encoding.UTF8.GetBytes(EncryptKey));
            byte[] hashValue = myHMACSHA1.ComputeHash(Encoding.UTF8.GetBytes(EncryptText));

            StringBuilder sb = new StringBuilder();
            foreach (byte b in hashValue)
            {
                // Each hash byte becomes two lowercase hex digits, so the SHA-1 digest always
                // gives a 40-character string.
                sb.AppendFormat("{0:x2}", b);
            }
            return sb.ToString();
        }
    }

   
}
