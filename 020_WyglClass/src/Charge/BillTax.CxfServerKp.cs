/*
 * Issues an electronic invoice through a remote HTTP invoicing service for a set of payment or
 * prepayment records; it is one method of the partial BillTax class. It resolves the seller's tax
 * settings, key and server address, then runs the stored procedure Charge_Bill_DisplayForDZFP to
 * fetch the billable rows. Each row becomes one invoice line, plus an optional discount line,
 * while totals are summed and a remark is built. The bill is saved through SaveDzBillInfo and
 * SaveBillDetail before the order is serialized to JSON, encrypted and posted. On status 0000 it
 * polls a query endpoint and saves again with the server's serial number; on a rejection it calls
 * DoFailDzBill and returns. It reads instance fields such as YFPHM, YFPDM, BillRemark,
 * MobilePhone, Email and SKRUserName, and may overwrite MobilePhone and SKRUserName.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using Obtelix.ElecInvoice;

namespace WyglClass.Charge
{
    public partial class BillTax
    {
        /// <summary>
        /// 电子发票开票(网络传飞)
        /// </summary>
        public QueryElectricKpResult PostDZFPBillInfoCxfServerKp(string FPQQLSH, string billTitle, string paymentIDs, string preIDs, string SessionID, int DBID, int IsAlipayCharge, string kce = "", string spdetails = "", string chargeBacklist = "")
        {
            // Mirror of every invoice line, discount lines included, kept with signed amounts so
            // SaveBillDetail can store them under the saved bill's id.
            List<BillDetail> BillDetailList = new List<BillDetail>();

            string postUrlBD = string.Empty;
            string callBackStr = string.Empty;
            // cxfServerKpOrder holds the order body; cxfServerKpOrders is the outer object that
            // pairs it with the key, and only the outer object is serialized and posted.
            CxfServerKpOrderSync cxfServerKpOrder = new CxfServerKpOrderSync();
            CxfServerKpOrder cxfServerKpOrders = new CxfServerKpOrder();
            List<CxfServerKpDetail> cxfServerKpDetails = new List<CxfServerKpDetail>();
            // Created up front so the catch block can safely read its status even when the
            // exception happens before any server reply; until a reply is deserialized the status
            // is not "0000".
            CxfServerKpResult cxfServerKpResult = new CxfServerKpResult();
            QueryElectricKpResult queryElectricKpResult = new QueryElectricKpResult();
            HouseTaxInfo houseTaxInfo = new HouseTaxInfo();
            COSystemLib.Ado.SystemParamValue spv = new COSystemLib.Ado.SystemParamValue();
            // Decides whether the method stops after saving the bill (1) or goes on to post it
            // (0); it can only become 1 on the paymentIDs branch below.
            int IsResend = 0;
            // The tax setting comes from the prepayment ids when no payment ids are given,
            // otherwise from the payment ids; the returned HouseTaxInfo supplies the seller data,
            // key, URL, quota and customer ids used later.
            if (COSystemLib.Base.PublicFuction.CNullToStr(paymentIDs) == "")
            {
                houseTaxInfo = GetHouseTaxSetting2(preIDs, DBID);
            }
            else
            {
                houseTaxInfo = GetHouseTaxSetting(paymentIDs, DBID);
                // IsResend is read from a system parameter only when CustomerKind is 2, YFPHM is
                // empty and CustomerID differs from YCustomerID; in every other case it stays 0.
                if (houseTaxInfo.CustomerKind == 2 && COSystemLib.Base.PublicFuction.CNullToStr(YFPHM) == "" && houseTaxInfo.CustomerID != houseTaxInfo.YCustomerID)
                {
                    IsResend = COSystemLib.Base.PublicFuction.CNullToInt(spv.getParamValue("303534095", "1"));
                }
                else
                {
                    IsResend = 0;
                }
            }
            // The key from the house setting wins; the system parameter is only a fallback when
            // that key is empty.
            string key = string.Empty;
            key = houseTaxInfo.AppKey;
            if (string.IsNullOrEmpty(key))
            {
                key = spv.getParamValue("3035200605", "7");
            }
            // The system parameter gives the default server address and a non-empty dzfpURL from
            // the house setting replaces it, which is the opposite order from how the key is
            // looked up.
            string dzfpURL = spv.getParamValue("3035200605", "5");
            string dzfpURLT = houseTaxInfo.dzfpURL;
            if (!string.IsNullOrEmpty(dzfpURLT))
            {
                dzfpURL = dzfpURLT;
            }
            string url = "";
            string urlQuery = "";
            // Both endpoints share one base address: the order path receives the invoice request
            // and the query path is polled for the result.
            if (!string.IsNullOrEmpty(dzfpURL))
            {
                url = dzfpURL + "/cxfKp/cxfServerKpOrderSync.action";
                urlQuery = dzfpURL + "/ecOd/queryElectricKp.action";
            }
            else
            {
                throw new Exception("未设置税控电子开票服务器地址,参数[3035200605]");
            }
            // The key is checked only after the URL, so a setting missing both reports the missing
            // address first.
            if (string.IsNullOrEmpty(key))
            {
                throw new Exception("未设置税控电子开票秘钥");
            }
            // This parameter value is used as the per-row remark template whose bracketed
            // placeholders are replaced inside the loop.
            string localAddress = COSystemLib.Base.PublicFuction.CNullToStr(spv.getParamValue("303534090", "1"));
            // IsMarked, IsZero and IsChargeItemDisplay are read once and control whether quantity,
            // unit price and unit are filled on each line.
            int IsMarked = COSystemLib.Base.PublicFuction.CNullToInt(spv.getParamValue("3035200605", "19"));
            int IsZero = COSystemLib.Base.PublicFuction.CNullToInt(spv.getParamValue("3035200605", "26"));
            int IsChargeItemDisplay = COSystemLib.Base.PublicFuction.CNullToInt(spv.getParamValue("3035200605", "29"));//显示计费项目
            string KPRUserName1 = COSystemLib.Base.PublicFuction.CNullToStr(spv.getParamValue("3035200605", "34"));//开票人员
            string billType = "";
            // Sign multiplier applied to every amount and quantity; it flips to -1 when a row's
            // fund is negative and is never reset inside the loop, so it applies to that row and
            // every later row.
            int billJq = 1;//开票标记
            string billRemarkAppend = "";//票样相关
            // Running totals over all lines, discount lines included; they feed the quota check
            // and every SaveDzBillInfo call.
            decimal totalNotTaxAmount = 0;
            decimal totalTaxAmount = 0;
            decimal totalAmount = 0;
            // Sent as kptype; it becomes "2" together with billJq turning -1.
            string AutomaticRecognitionSign = "1";//机动车识别标识
            // Overwritten on each row, so the value saved with the bill is the last row's
            // HouseList.
            string XMXQ = "";

            try
            {
                DataTable dtBill = new System.Data.DataTable();
                COSystemLib.Base.ReturnCode returnCode = new COSystemLib.Base.ReturnCode();
                COSystemLib.Base.ParameterList parameterlist = new COSystemLib.Base.ParameterList();
                // Length 0 is passed for the id lists, session-size limits only apply to
                // SessionID.
                parameterlist.addParameter("@PaymentIDs", System.Data.SqlDbType.VarChar, 0, paymentIDs);
                parameterlist.addParameter("@SessionID", System.Data.SqlDbType.VarChar, 1000, SessionID);
                parameterlist.addParameter("@PreIDs", System.Data.SqlDbType.VarChar, 0, preIDs);
                parameterlist.addParameter("@spdetails", System.Data.SqlDbType.VarChar, 0, spdetails);
                parameterlist.addParameter("@ChargeBacklist", System.Data.SqlDbType.VarChar, 0, COSystemLib.Base.PublicFuction.CNullToStr(chargeBacklist));
                parameterlist.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, COSystemLib.Ado.SystemUsers.UserID);
                // A DBID above 1 runs the procedure on a separate company database whose
                // connection string is routed by DBID and decrypted; DBID 0 or 1 uses the default
                // connection.
                if (DBID > 1)
                {
                    string connCompany = SubConnStringRouteByDBID(DBID);
                    SqlConnection conn = new SqlConnection(COSystemLib.Base.PublicFuction.Decrypt(connCompany));
                    returnCode = COSystemLib.DataSource.RunProc(conn, "Charge_Bill_DisplayForDZFP", parameterlist, dtBill);
                }
                else
                {
                    returnCode = COSystemLib.DataSource.RunProc("Charge_Bill_DisplayForDZFP", parameterlist, dtBill);
                }
                // A positive code means the procedure succeeded and dtBill is filled; any other
                // code aborts with the code in the message, and that exception is rethrown by the
                // catch because no server status exists yet.
                if (returnCode.Code > 0)
                {
                    // Read once for all rows; 0 means the calculation period is not added to line
                    // names.
                    int IsShowCalcDate = IsShowCalc2();
                    for (int i = 0; i < dtBill.Rows.Count; i++)
                    {
                        DataRow row = dtBill.Rows[i];
                        XMXQ = COSystemLib.Base.PublicFuction.CNullToStr(row["HouseList"]);
                        CxfServerKpDetail cxfServerKpDetail = new CxfServerKpDetail();
                        decimal BillFund = COSystemLib.Base.PublicFuction.CNullToDec(row["BillFund"]);
                        // When YFPHM is set, a positive fund is turned negative, so a non-empty
                        // YFPHM always drives the invoice to the negative branch below; the
                        // flipped BillFund is only used to pick the sign, amounts still come from
                        // NotTaxAmount and TaxAmount.
                        if (BillFund > 0 && COSystemLib.Base.PublicFuction.CNullToStr(YFPHM) != "")
                        {
                            BillFund = 0 - BillFund;
                        }
                        if (BillFund < 0)
                        {
                            billJq = -1;
                            AutomaticRecognitionSign = "2";
                        }

                        // For rows whose ChargeItemInTypeID is 2 the configured person name
                        // overrides the SKRUserName field, which later becomes the order's payee.
                        if (KPRUserName1 != "" && COSystemLib.Base.PublicFuction.CNullToInt(row["ChargeItemInTypeID"]) == 2)
                        {
                            SKRUserName = KPRUserName1;
                        }

                        // The stored rate is a percentage, so a TaxRate of 6 is sent as "0.06".
                        string taxRate = (COSystemLib.Base.PublicFuction.CNullToDec(row["TaxRate"]) / 100).ToString("0.00");
                        // taxamt is the signed gross amount for the service, while currentTaxamt
                        // stays unsigned for the unit price; e.g. 94.34 net and 5.66 tax with
                        // billJq -1 give taxamt "-100.00" and currentTaxamt 100.00.
                        string taxamt = ((COSystemLib.Base.PublicFuction.CNullToDec(row["NotTaxAmount"]) + COSystemLib.Base.PublicFuction.CNullToDec(row["TaxAmount"])) * billJq).ToString("0.00");
                        decimal currentTaxamt = COSystemLib.Base.PublicFuction.CNullToDec(row["NotTaxAmount"]) + COSystemLib.Base.PublicFuction.CNullToDec(row["TaxAmount"]);
                        // Name precedence: it starts as item name plus CalcDate and is cut back to
                        // the bare item name when periods are hidden, when HouseCount exceeds 1
                        // for company 2, or when CalcDate is "-".
                        cxfServerKpDetail.goodsname = COSystemLib.Base.PublicFuction.CNullToStr(row["ChargeItemName"]) + COSystemLib.Base.PublicFuction.CNullToStr(row["CalcDate"]);
                        if (IsShowCalcDate == 0) //不显示计费周期
                        {
                            cxfServerKpDetail.goodsname = COSystemLib.Base.PublicFuction.CNullToStr(row["ChargeItemName"]);
                        }

                        if (COSystemLib.Base.PublicFuction.CNullToInt(row["HouseCount"]) > 1 && COSystemLib.Ado.SystemCompany.Company.CompanyID == 2)//不显示计费周期
                        {
                            cxfServerKpDetail.goodsname = COSystemLib.Base.PublicFuction.CNullToStr(row["ChargeItemName"]);
                        }

                        if (COSystemLib.Base.PublicFuction.CNullToStr(dtBill.Rows[i]["CalcDate"]) == "-") //一次性收费项目
                        {
                            cxfServerKpDetail.goodsname = COSystemLib.Base.PublicFuction.CNullToStr(row["ChargeItemName"]);
                        }

                        // Line names longer than 40 characters are cut to their first 40.
                        if (cxfServerKpDetail.goodsname.Length > 40)
                        {
                            cxfServerKpDetail.goodsname = cxfServerKpDetail.goodsname.Substring(0, 40);
                        }

                        // Without IsMarked every line is quantity 1, so the unit price equals the
                        // gross amount; with IsMarked the quantity is PeriodCnt and the unit comes
                        // from PriceUnit.
                        decimal num = 1;
                        string unit = "";
                        if (IsMarked == 1)
                        {
                            num = COSystemLib.Base.PublicFuction.CNullToDec(row["PeriodCnt"]);
                            unit = COSystemLib.Base.PublicFuction.CNullToStr(row["PriceUnit"]);//单位
                        }

                        // Items of type 3 need both IsZero and IsChargeItemDisplay at 0 to get
                        // quantity, price and unit; other items only need IsZero at 0. When
                        // skipped, these fields keep whatever CxfServerKpDetail starts with.
                        if (COSystemLib.Base.PublicFuction.CNullToInt(row["ChargeItemTypeID"]) == 3)
                        {
                            if (IsZero == 0 && IsChargeItemDisplay == 0)
                            {
                                cxfServerKpDetail.num = (num * billJq).ToString();
                                // Price is gross over quantity to 8 decimals; e.g. 300.00 over 3
                                // periods gives 100, and the quantity sign carries the negative,
                                // not the price.
                                cxfServerKpDetail.price = (Math.Round(currentTaxamt / num, 8)).ToString();
                                cxfServerKpDetail.unit = unit;
                            }
                        }
                        else
                        {
                            if (IsZero == 0)
                            {
                                cxfServerKpDetail.num = (num * billJq).ToString();
                                cxfServerKpDetail.price = (Math.Round(currentTaxamt / num, 8)).ToString();
                                cxfServerKpDetail.unit = unit;
                            }
                        }

                        // hsbz "1" goes with taxamt holding the tax-inclusive amount.
                        cxfServerKpDetail.hsbz = "1";
                        cxfServerKpDetail.taxrate = taxRate;
                        cxfServerKpDetail.spec = COSystemLib.Base.PublicFuction.CNullToStr(row["GGXH"]);
                        cxfServerKpDetail.spbm = COSystemLib.Base.PublicFuction.CNullToStr(row["GoodsTaxNo"]);//商品编码
                        // The same kce value is applied to every line; if converting it throws,
                        // the line gets an empty kce instead of failing the invoice.
                        if (!string.IsNullOrEmpty(kce)) //控制额
                        {
                            try
                            {
                                cxfServerKpDetail.kce = COSystemLib.Base.PublicFuction.CNullToDec(kce).ToString("0.00");
                            }
                            catch
                            {
                                cxfServerKpDetail.kce = "";
                            }
                        }
                        cxfServerKpDetail.zsbm = ""; //税收编码

                        // Only zero-rate lines carry the preferential policy flags taken from
                        // TaxPre, TaxPreCon and Lslbs; taxed lines get "0" and empty strings.
                        if (COSystemLib.Base.PublicFuction.CNullToDec(row["TaxRate"]) == 0)
                        {
                            //优惠政策
                            cxfServerKpDetail.yhzcbs = COSystemLib.Base.PublicFuction.CNullToInt(row["TaxPre"]).ToString();
                            cxfServerKpDetail.zzstsgl = COSystemLib.Base.PublicFuction.CNullToStr(row["TaxPreCon"]);
                            //零税率
                            cxfServerKpDetail.lslbs = COSystemLib.Base.PublicFuction.CNullToInt(row["Lslbs"]).ToString();
                        }
                        else
                        {
                            cxfServerKpDetail.yhzcbs = "0";
                            cxfServerKpDetail.zzstsgl = "";
                            cxfServerKpDetail.lslbs = "";
                        }
                        // The signed net and tax parts are formatted to two decimals and, together
                        // with taxamt, make the line's three amount fields.
                        cxfServerKpDetail.taxfreeamt = (COSystemLib.Base.PublicFuction.CNullToDec(row["NotTaxAmount"]) * billJq).ToString("0.00");
                        cxfServerKpDetail.tax = (COSystemLib.Base.PublicFuction.CNullToDec(row["TaxAmount"]) * billJq).ToString("0.00");
                        cxfServerKpDetail.taxamt = taxamt;

                        // A positive DisCount marks this line as the discounted line ("2"); a
                        // separate negative line marked "1" is appended right after it further
                        // down.
                        decimal discount = COSystemLib.Base.PublicFuction.CNullToDec(row["DisCount"]);
                        if (discount > 0)
                        {
                            cxfServerKpDetail.fphxz = "2";//折扣行
                        }
                        else
                        {
                            cxfServerKpDetail.fphxz = "0";//正常行
                        }
                        // The line is added before the discount line is built, so the discount
                        // line always directly follows the line it reduces.
                        cxfServerKpDetails.Add(cxfServerKpDetail);

                        //备注
                        string billRemarkTemplate = localAddress;
                        // When usage exists, the meter placeholder is replaced by last, current
                        // and used readings; otherwise it is removed together with one
                        // neighbouring comma so the remark has no empty item.
                        if (COSystemLib.Base.PublicFuction.CNullToDec(dtBill.Rows[i]["UseDegrees"]) > 0)
                        {
                            string dataList = "上期读数:" + COSystemLib.Base.PublicFuction.CNullToDec(dtBill.Rows[i]["LastReadDegree"]).ToString("0.00") + ",本期读数:" + COSystemLib.Base.PublicFuction.CNullToDec(dtBill.Rows[i]["CurrentReadDegree"]).ToString("0.00") + ",使用度数:" + COSystemLib.Base.PublicFuction.CNullToDec(dtBill.Rows[i]["UseDegrees"]).ToString("0.00");
                            billRemarkTemplate = billRemarkTemplate.Replace("[仪表读数]", dataList);
                        }
                        else
                        {
                            if (billRemarkTemplate.Contains(",[仪表读数]"))
                            {
                                billRemarkTemplate = billRemarkTemplate.Replace(",[仪表读数]", "");
                            }
                            else
                            {
                                billRemarkTemplate = billRemarkTemplate.Replace("[仪表读数],", "");
                            }
                        }


                        // The item-name placeholder also gets CalcDate only when IsShowCalc
                        // returns 1 for this item and the template has no separate period
                        // placeholder, so the period is never shown twice.
                        if (IsShowCalc(COSystemLib.Base.PublicFuction.CNullToStr(dtBill.Rows[i]["ChargeItem"])) == 1 && !billRemarkTemplate.Contains("[计费周期]"))
                        {
                            billRemarkTemplate = billRemarkTemplate.Replace("[收费项目]", COSystemLib.Base.PublicFuction.CNullToStr(dtBill.Rows[i]["ChargeItemName"]) + COSystemLib.Base.PublicFuction.CNullToStr(dtBill.Rows[i]["CalcDate"]));
                        }
                        else
                        {
                            billRemarkTemplate = billRemarkTemplate.Replace("[收费项目]", COSystemLib.Base.PublicFuction.CNullToStr(dtBill.Rows[i]["ChargeItemName"]));
                        }
                        billRemarkTemplate = billRemarkTemplate.Replace("[计费周期]", COSystemLib.Base.PublicFuction.CNullToStr(dtBill.Rows[i]["CalcDate"]));
                        // Price is inserted as stored, while area, amount and charge area are
                        // formatted to two decimals.
                        billRemarkTemplate = billRemarkTemplate.Replace("[单价]", "单价:" + COSystemLib.Base.PublicFuction.CNullToStr(dtBill.Rows[i]["Price"]));
                        billRemarkTemplate = billRemarkTemplate.Replace("[面积/用量]", "面积/用量:" + COSystemLib.Base.PublicFuction.CNullToDec(dtBill.Rows[i]["Amount"]).ToString("0.00"));
                        billRemarkTemplate = billRemarkTemplate.Replace("[房间计费面积]", "计费面积:" + COSystemLib.Base.PublicFuction.CNullToDec(dtBill.Rows[i]["ChargeArea"]).ToString("0.00"));
                        billRemarkTemplate = billRemarkTemplate.Replace("[面积]", "面积:" + COSystemLib.Base.PublicFuction.CNullToDec(dtBill.Rows[i]["Amount"]).ToString("0.00"));
                        // Uses the raw BillFund column minus the discount, not the sign-flipped
                        // local; e.g. BillFund 100 and DisCount 10 give "金额:90.00".
                        billRemarkTemplate = billRemarkTemplate.Replace("[金额]", "金额:" + (COSystemLib.Base.PublicFuction.CNullToDec(dtBill.Rows[i]["BillFund"]) - discount).ToString("0.00"));
                        // The property-name placeholder and its comma are kept only in the first
                        // row's remark, so it appears once in the joined text.
                        if (i > 0)
                        {
                            billRemarkTemplate = billRemarkTemplate.Replace("[房产全称],", "");
                        }
                        // Each row's remark ends with ";", and the last one is trimmed when the
                        // message is assembled.
                        billRemarkAppend += billRemarkTemplate + ";";

                        // Totals use the same billJq-signed amounts as the line fields, so a
                        // negative invoice has negative totals.
                        totalNotTaxAmount += COSystemLib.Base.PublicFuction.CNullToDec(row["NotTaxAmount"]) * billJq;
                        totalTaxAmount += COSystemLib.Base.PublicFuction.CNullToDec(row["TaxAmount"]) * billJq;
                        totalAmount += (COSystemLib.Base.PublicFuction.CNullToDec(row["NotTaxAmount"]) + COSystemLib.Base.PublicFuction.CNullToDec(row["TaxAmount"])) * billJq;

                        //添加条目到返回集合
                        BillDetail billDetail = new BillDetail();
                        // The mirror copies the already truncated name and the price and quantity
                        // strings, which are left at their defaults when the quantity rules above
                        // skipped them.
                        billDetail.GoodsTaxNo = COSystemLib.Base.PublicFuction.CNullToStr(row["GoodsTaxNo"]);
                        billDetail.SPMC = cxfServerKpDetail.goodsname;
                        billDetail.XMDJ = cxfServerKpDetail.price;
                        billDetail.XMSL = cxfServerKpDetail.num;
                        billDetail.NotTaxAmount = COSystemLib.Base.PublicFuction.CNullToDec(row["NotTaxAmount"]) * billJq;
                        billDetail.TaxAmount = COSystemLib.Base.PublicFuction.CNullToDec(row["TaxAmount"]) * billJq;
                        billDetail.TaxRate = COSystemLib.Base.PublicFuction.CNullToDec(row["TaxRate"]);
                        BillDetailList.Add(billDetail);
                        //折扣行
                        if (discount > 0)
                        {
                            // The discount is made negative; e.g. DisCount 10 at 6% gives -10, a
                            // net part of round(-10 / 1.06, 2) = -9.43 and a tax part of -10 -
                            // (-9.43) = -0.57, so the parts add back to the gross exactly.
                            discount = discount * -1;
                            CxfServerKpDetail cxfServerKpDiscount = new CxfServerKpDetail();
                            decimal discountNotTaxAmount = Math.Round(discount / (1 + COSystemLib.Base.PublicFuction.CNullToDec(row["TaxRate"]) / 100), 2);
                            decimal discountTaxAmount = discount - Math.Round(discount / (1 + COSystemLib.Base.PublicFuction.CNullToDec(row["TaxRate"]) / 100), 2);

                            // The discount line has no quantity, price or unit and copies the
                            // name, rate, codes and policy flags of the line it follows.
                            cxfServerKpDiscount.fphxz = "1";//折扣行
                            cxfServerKpDiscount.goodsname = cxfServerKpDetail.goodsname;
                            cxfServerKpDiscount.num = "";
                            cxfServerKpDiscount.price = "";
                            cxfServerKpDiscount.unit = "";
                            cxfServerKpDiscount.hsbz = "1";
                            cxfServerKpDiscount.taxrate = taxRate;
                            cxfServerKpDiscount.spec = COSystemLib.Base.PublicFuction.CNullToStr(row["GGXH"]);
                            cxfServerKpDiscount.spbm = COSystemLib.Base.PublicFuction.CNullToStr(row["GoodsTaxNo"]);//商品编码
                            cxfServerKpDiscount.zsbm = ""; //税收编码
                            cxfServerKpDiscount.yhzcbs = cxfServerKpDetail.yhzcbs;//优惠政策
                            cxfServerKpDiscount.zzstsgl = cxfServerKpDetail.zzstsgl;
                            cxfServerKpDiscount.lslbs = cxfServerKpDetail.lslbs;
                            // The gross is written with the default decimal format while the net
                            // and tax parts use "0.00"; none of the three is multiplied by billJq.
                            cxfServerKpDiscount.taxamt = discount.ToString();
                            cxfServerKpDiscount.taxfreeamt = discountNotTaxAmount.ToString("0.00");
                            cxfServerKpDiscount.tax = discountTaxAmount.ToString("0.00");
                            cxfServerKpDetails.Add(cxfServerKpDiscount);

                            // Discount amounts reduce the running totals, so the totals match the
                            // sum of all lines sent.
                            totalNotTaxAmount += discountNotTaxAmount;
                            totalTaxAmount += discountTaxAmount;
                            totalAmount += discount;

                            // In the mirror the discount counts as quantity 1 at the negative
                            // discount price.
                            BillDetail billDetailD = new BillDetail();
                            billDetailD.GoodsTaxNo = COSystemLib.Base.PublicFuction.CNullToStr(row["GoodsTaxNo"]);
                            billDetailD.SPMC = cxfServerKpDiscount.goodsname;
                            billDetailD.XMDJ = discount.ToString();
                            billDetailD.XMSL = "1";
                            billDetailD.NotTaxAmount = discountNotTaxAmount;
                            billDetailD.TaxAmount = discountTaxAmount;
                            billDetailD.TaxRate = COSystemLib.Base.PublicFuction.CNullToDec(row["TaxRate"]);
                            BillDetailList.Add(billDetailD);
                        }
                    }
                }
                else
                {
                    // Thrown inside the try, so the catch rethrows it as a new Exception carrying
                    // the same message.
                    throw new Exception("获取电子发票开票数据失败:" + returnCode.Code);
                }
                // Quota 0 or below means no limit; otherwise the absolute gross total is checked,
                // so negative invoices are held to the same ceiling.
                if (houseTaxInfo.Quota > 0 && houseTaxInfo.Quota < Math.Abs(totalAmount))
                {
                    throw new Exception("开具单笔电子发票金额最大不能超过" + houseTaxInfo.Quota);
                }

                // The generated remark is used only for payment ids with no BillRemark,
                // IsAlipayCharge 1 and company 2; in every other case BillRemark is sent as it is.
                if (COSystemLib.Base.PublicFuction.CNullToStr(paymentIDs) != ""
                && COSystemLib.Base.PublicFuction.CNullToStr(BillRemark) == ""
                && IsAlipayCharge == 1 //支付宝缴费
                && COSystemLib.Ado.SystemCompany.Company.CompanyID == 2)
                {
                    if (billRemarkAppend != "")
                    {
                        // Drops the trailing ";" from the last row; on an empty text billType
                        // stays empty.
                        billType = billRemarkAppend.Substring(0, billRemarkAppend.Length - 1);
                    }
                    // Replaces the property-name placeholder kept in the first row with the house
                    // list for the payments, followed by ";".
                    billType = billType.Replace("[房产全称],", GetHouseList(paymentIDs, DBID) + ";");
                }
                else
                {
                    billType = COSystemLib.Base.PublicFuction.CNullToStr(BillRemark);
                }

                // For a negative invoice the whole message is replaced by a reference to YFPDM and
                // YFPHM, left-padded with zeros to 12 and 8 characters.
                if (billJq == -1)
                {
                    billType = "对应正数发票代码:" + COSystemLib.Base.PublicFuction.CNullToStr(YFPDM).PadLeft(12, '0') + "号码:" + COSystemLib.Base.PublicFuction.CNullToStr(YFPHM).PadLeft(8, '0');
                }

                // Message is cut to its first 100 characters and the phone field to 13; the
                // truncated phone is written back to the MobilePhone field.
                if (billType.Length > 100)
                {
                    billType = billType.Substring(0, 100);
                }
                if (COSystemLib.Base.PublicFuction.CNullToStr(MobilePhone).Length > 13)
                {
                    MobilePhone = COSystemLib.Base.PublicFuction.CNullToStr(MobilePhone).Substring(0, 13);
                }

                // identity carries the unmasked key to the service; only log lines replace it with
                // "***".
                cxfServerKpOrders.identity = key;

                cxfServerKpOrder.buyername = COSystemLib.Base.PublicFuction.CNullToStr(billTitle);
                cxfServerKpOrder.taxnum = COSystemLib.Base.PublicFuction.CNullToStr(CustomerTaxCode);
                cxfServerKpOrder.phone = COSystemLib.Base.PublicFuction.CNullToStr(MobilePhone);
                cxfServerKpOrder.address = COSystemLib.Base.PublicFuction.CNullToStr(CustomerAddressPhone);
                cxfServerKpOrder.account = COSystemLib.Base.PublicFuction.CNullToStr(CustomerBankAccount);
                cxfServerKpOrder.orderno = FPQQLSH;
                // The invoice date is the local server time at the moment the order is built.
                cxfServerKpOrder.invoicedate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                // Clerk, payee and checker each fall back to the current user's name when their
                // field is empty, or to "admin" when no user is logged in (UserID 0 or less).
                cxfServerKpOrder.clerk = (COSystemLib.Base.PublicFuction.CNullToStr(KPRUserName) == "" ? (COSystemLib.Ado.SystemUsers.UserID > 0 ? COSystemLib.Ado.SystemUsers.UserName : "admin") : COSystemLib.Base.PublicFuction.CNullToStr(KPRUserName));
                cxfServerKpOrder.payee = (COSystemLib.Base.PublicFuction.CNullToStr(SKRUserName) == "" ? (COSystemLib.Ado.SystemUsers.UserID > 0 ? COSystemLib.Ado.SystemUsers.UserName : "admin") : COSystemLib.Base.PublicFuction.CNullToStr(SKRUserName));
                cxfServerKpOrder.checker = (COSystemLib.Base.PublicFuction.CNullToStr(FHRUserName) == "" ? (COSystemLib.Ado.SystemUsers.UserID > 0 ? COSystemLib.Ado.SystemUsers.UserName : "admin") : COSystemLib.Base.PublicFuction.CNullToStr(FHRUserName));
                // Bank name and account number are joined with no separator.
                cxfServerKpOrder.saleaccount = (houseTaxInfo.BankName + houseTaxInfo.BankNo);
                cxfServerKpOrder.salephone = houseTaxInfo.LinkPhone;
                cxfServerKpOrder.saleaddress = houseTaxInfo.Address;
                cxfServerKpOrder.saletaxnum = houseTaxInfo.TaxNo;
                cxfServerKpOrder.kptype = AutomaticRecognitionSign;
                cxfServerKpOrder.message = billType;
                // fpdm and fphm are padded the same way as in the negative-invoice message, and
                // stay empty when their source is empty.
                cxfServerKpOrder.fpdm = COSystemLib.Base.PublicFuction.CNullToStr(YFPDM) != "" ? COSystemLib.Base.PublicFuction.CNullToStr(YFPDM).PadLeft(12, '0') : "";
                cxfServerKpOrder.fphm = COSystemLib.Base.PublicFuction.CNullToStr(YFPHM) != "" ? COSystemLib.Base.PublicFuction.CNullToStr(YFPHM).PadLeft(8, '0') : "";
                cxfServerKpOrder.email = COSystemLib.Base.PublicFuction.CNullToStr(Email);

                // tsfs is "2" with both phone and email, "1" with phone only, "0" with email only
                // and "-1" with neither.
                if (COSystemLib.Base.PublicFuction.CNullToStr(MobilePhone) != "" && COSystemLib.Base.PublicFuction.CNullToStr(Email) != "")
                {
                    cxfServerKpOrder.tsfs = "2";
                }
                else if (COSystemLib.Base.PublicFuction.CNullToStr(MobilePhone) != "" && COSystemLib.Base.PublicFuction.CNullToStr(Email) == "")
                {
                    cxfServerKpOrder.tsfs = "1";
                }
                else if (COSystemLib.Base.PublicFuction.CNullToStr(MobilePhone) == "" && COSystemLib.Base.PublicFuction.CNullToStr(Email) != "")
                {
                    cxfServerKpOrder.tsfs = "0";
                }
                else
                {
                    cxfServerKpOrder.tsfs = "-1";
                }
                // These fields are always sent with fixed values in this method; the department
                // comes from the house setting.
                cxfServerKpOrder.qdbz = "0";
                cxfServerKpOrder.qdxmmc = "";
                cxfServerKpOrder.telephone = "";
                cxfServerKpOrder.dkbz = "0";
                cxfServerKpOrder.deptid = houseTaxInfo.AppDepartment;
                cxfServerKpOrder.clerkid = "";
                // The detail list now holds every normal line and discount line in row order.
                cxfServerKpOrder.detail = cxfServerKpDetails;
                cxfServerKpOrders.order = cxfServerKpOrder;

                // The first save runs before anything is posted, with an empty string where later
                // calls pass the server's fpqqlsh and a final flag of 0; the returned id links the
                // line details.
                long outID = 0;
                outID = SaveDzBillInfo(0, IsAlipayCharge, totalAmount, totalNotTaxAmount, totalTaxAmount, houseTaxInfo.CustomerID, XMXQ, cxfServerKpOrder.checker, cxfServerKpOrder.payee, cxfServerKpOrder.clerk, COSystemLib.Base.PublicFuction.CNullToStr(MobilePhone),
            COSystemLib.Base.PublicFuction.CNullToStr(Email), COSystemLib.Base.PublicFuction.CNullToStr(ListStandard), IsResend, houseTaxInfo.PrecinctID,
                paymentIDs, preIDs, SessionID, billTitle, CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount, "", FPQQLSH, houseTaxInfo.TaxNo, key, billType, houseTaxInfo.CompanyName
                , 0, DBID);

                // Line details are stored only when the save returned a positive id; the failure
                // path below still passes outID to DoFailDzBill.
                if (outID > 0)
                {
                    SaveBillDetail(BillDetailList, outID, DBID);
                }

                #region 开票调试
                // With IsResend at 1 the bill and its lines are already saved but nothing is
                // posted; the caller gets IsCheck 1 and no server result.
                if (IsResend == 1)
                {
                    queryElectricKpResult.IsCheck = 1;
                    return queryElectricKpResult;
                }
                #endregion 开票调试


                // The posted object is the wrapper holding identity and order, so the key travels
                // inside the encrypted payload.
                postUrlBD = Newtonsoft.Json.JsonConvert.SerializeObject(cxfServerKpOrders);

                // Every request log replaces the key with "***" before writing, both to dbLog and
                // to the system log.
                dbLog.LogMessage("电子发票开票请求:" + url + "?order=" + postUrlBD.Replace(key, "***"));
                InsertSystemLog("电子发票开票请求:" + url + "?order=" + postUrlBD.Replace(key, "***"));

                // The encrypted text logged here is of the masked JSON, so it differs from the
                // body actually sent, which is the encrypted unmasked JSON posted as a form field
                // named order.
                dbLog.LogMessage("电子发票开票请求:" + url + "?order=" + new com.aisino.DESDZFP().Encrypt(postUrlBD.Replace(key, "***")));
                InsertSystemLog("电子发票开票请求:" + url + "?order=" + new com.aisino.DESDZFP().Encrypt(postUrlBD.Replace(key, "***")));

                //开票调用方法
                callBackStr = COSystemLib.Base.DoHttpPost.DoPostUrlencoded("order=" + new com.aisino.DESDZFP().Encrypt(postUrlBD), url);

                // The reply is logged raw before parsing, so an unparsable reply is still recorded
                // before the deserializer throws.
                dbLog.LogMessage("电子发票开票返回:" + callBackStr);
                InsertSystemLog("电子发票开票返回:" + callBackStr);

                cxfServerKpResult = Newtonsoft.Json.JsonConvert.DeserializeObject<CxfServerKpResult>(callBackStr);

                // Only status "0000" counts as accepted; any other status goes to the failure
                // branch, and from here on the catch treats the invoice as issued.
                if (cxfServerKpResult.status == "0000")
                {
                    #region 开票成功查询

                    dbLog.LogMessage("电子发票开票请求:" + url + "?order=" + postUrlBD.Replace(key, "***"));
                    InsertSystemLog("电子发票开票请求:" + url + "?order=" + postUrlBD.Replace(key, "***") + ",流水号:" + FPQQLSH + ",缴款明细ID:" + paymentIDs + ",预收款明细ID:" + preIDs + ",电子发票请求成功:" + cxfServerKpResult.message + ",发票请求流水号" + cxfServerKpResult.fpqqlsh);

                    // The query asks for the server's fpqqlsh returned in the order reply, not the
                    // FPQQLSH passed in, using the same key and encryption.
                    QueryElectricKp queryElect = new QueryElectricKp();
                    queryElect.identity = key;
                    List<string> queryElectList = new List<string>();
                    queryElectList.Add(cxfServerKpResult.fpqqlsh);
                    queryElect.fpqqlsh = queryElectList;
                    postUrlBD = Newtonsoft.Json.JsonConvert.SerializeObject(queryElect);

                    // Seconds to wait between polls come from a system parameter, and a value of 0
                    // or less falls back to 2.
                    int Intervals = COSystemLib.Base.PublicFuction.CNullToInt(spv.getParamValue("3035200625", "1")) > 0 ? COSystemLib.Base.PublicFuction.CNullToInt(spv.getParamValue("3035200625", "1")) : 2;
                    // Polling stops early when the reply has result "success" and the first list
                    // entry has c_status "2"; otherwise the thread sleeps and the loop advances.
                    // The last reply, finished or not, stays in queryElectricKpResult.
                    for (int i = 0; i < 11; i++)
                    {
                        callBackStr = COSystemLib.Base.DoHttpPost.DoPostUrlencoded("order=" + new com.aisino.DESDZFP().Encrypt(postUrlBD), urlQuery);
                        dbLog.LogMessage("电子发票开票返回:" + callBackStr);
                        InsertSystemLog("电子发票开票返回:" + callBackStr);

                        queryElectricKpResult = Newtonsoft.Json.JsonConvert.DeserializeObject<QueryElectricKpResult>(callBackStr);
                        if (queryElectricKpResult.result == "success" && COSystemLib.Base.PublicFuction.CNullToStr(queryElectricKpResult.list[0].c_status) == "2")
                        {
                            i = 11;
                        }
                        else
                        {
                            System.Threading.Thread.Sleep(Intervals * 1000);
                            i++;
                        }
                    }

                    // Only the log text differs by outcome; the last query reply is kept either
                    // way for the saves below.
                    if (queryElectricKpResult.result == "success")
                    {
                        dbLog.LogMessage("电子发票查询请求:" + urlQuery + "?order=" + postUrlBD.Replace(key, "***"));
                        InsertSystemLog("电子发票查询请求:" + urlQuery + "?order=" + postUrlBD.Replace(key, "***") + ",流水号:" + FPQQLSH + ",缴款明细ID:" + paymentIDs + ",预收款明细ID:" + preIDs + ",电子发票请求成功:" + queryElectricKpResult.errorMsg + ",发票请求流水号" + cxfServerKpResult.fpqqlsh);
                    }
                    else
                    {
                        dbLog.LogMessage("电子发票查询请求:" + urlQuery + "?order=" + postUrlBD.Replace(key, "***"));
                        InsertSystemLog("电子发票查询请求:" + urlQuery + "?order=" + postUrlBD.Replace(key, "***") + ",流水号:" + FPQQLSH + ",缴款明细ID:" + paymentIDs + ",预收款明细ID:" + preIDs + ",电子发票请求失败:" + queryElectricKpResult.errorMsg + ",发票请求流水号" + cxfServerKpResult.fpqqlsh);
                    }

                    #endregion 开票成功查询
                }
                else
                {
                    // Rejection path: the saved bill is marked failed with the service message and
                    // status in brackets, and the caller gets that status as result, which is
                    // never "success" here.
                    dbLog.LogMessage("电子发票开票请求:" + url + "?order=" + postUrlBD.Replace(key, "***"));
                    InsertSystemLog("电子发票开票请求:" + url + "?order=" + postUrlBD.Replace(key, "***") + ",流水号:" + FPQQLSH + ",缴款明细ID:" + paymentIDs + ",预收款明细ID:" + preIDs + ",电子发票请求失败:" + cxfServerKpResult.message);

                    //更新失败状态
                    DoFailDzBill(outID, DBID, cxfServerKpResult.message + "[" + cxfServerKpResult.status + "]");
                    queryElectricKpResult.errorMsg = cxfServerKpResult.message;
                    queryElectricKpResult.result = cxfServerKpResult.status;
                    return queryElectricKpResult;
                }

                // Seller tax number and key are set on the returned result only on the accepted
                // path.
                queryElectricKpResult.taxNo = houseTaxInfo.TaxNo;
                queryElectricKpResult.identity = key;

                // When the query returned an invoice number the bill is saved again with the
                // server serial and a final flag of 1; SessionID is left in place on this path.
                if (queryElectricKpResult.result == "success" && COSystemLib.Base.PublicFuction.CNullToStr(queryElectricKpResult.list[0].c_fphm) != "")
                {
                    //更新发票号码
                    outID = SaveDzBillInfo(0, IsAlipayCharge, totalAmount, totalNotTaxAmount, totalTaxAmount, houseTaxInfo.CustomerID, XMXQ, cxfServerKpOrder.checker, cxfServerKpOrder.payee, cxfServerKpOrder.clerk, COSystemLib.Base.PublicFuction.CNullToStr(MobilePhone),
                    COSystemLib.Base.PublicFuction.CNullToStr(Email), COSystemLib.Base.PublicFuction.CNullToStr(ListStandard), IsResend, houseTaxInfo.PrecinctID,
                        paymentIDs, preIDs, SessionID, billTitle, CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount, cxfServerKpResult.fpqqlsh, FPQQLSH, houseTaxInfo.TaxNo, key,
                        billType, houseTaxInfo.CompanyName, 1, DBID);
                }
                else if (cxfServerKpResult.status == "0000")
                {
                    // Accepted but no invoice number yet: the result is still reported as
                    // "success", the bill is saved with flag 0 and the session is removed.
                    queryElectricKpResult.result = "success";
                    //更新发票号码
                    outID = SaveDzBillInfo(0, IsAlipayCharge, totalAmount, totalNotTaxAmount, totalTaxAmount, houseTaxInfo.CustomerID, XMXQ, cxfServerKpOrder.checker, cxfServerKpOrder.payee, cxfServerKpOrder.clerk, COSystemLib.Base.PublicFuction.CNullToStr(MobilePhone),
                    COSystemLib.Base.PublicFuction.CNullToStr(Email), COSystemLib.Base.PublicFuction.CNullToStr(ListStandard), IsResend, houseTaxInfo.PrecinctID,
                        paymentIDs, preIDs, SessionID, billTitle, CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount, cxfServerKpResult.fpqqlsh, FPQQLSH, houseTaxInfo.TaxNo, key,
                        billType, houseTaxInfo.CompanyName, 0, DBID);
                    DeleteSessionID(SessionID);
                }
            }
            catch (Exception ex)
            {
                //开票成功查询失败,继续保存发票
                if (cxfServerKpResult.status == "0000")
                {
                    // An exception after the service accepted the order, for example during
                    // polling, still reports success and saves the bill with flag 0 instead of
                    // failing the call.
                    long outID = 0;
                    queryElectricKpResult.result = "success";
                    //更新发票号码
                    outID = SaveDzBillInfo(0, IsAlipayCharge, totalAmount, totalNotTaxAmount, totalTaxAmount, houseTaxInfo.CustomerID, XMXQ, cxfServerKpOrder.checker, cxfServerKpOrder.payee, cxfServerKpOrder.clerk, COSystemLib.Base.PublicFuction.CNullToStr(MobilePhone),
                    COSystemLib.Base.PublicFuction.CNullToStr(Email), COSystemLib.Base.PublicFuction.CNullToStr(ListStandard), IsResend, houseTaxInfo.PrecinctID,
                        paymentIDs, preIDs, SessionID, billTitle, CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount, cxfServerKpResult.fpqqlsh, FPQQLSH, houseTaxInfo.TaxNo, key,
                        billType, houseTaxInfo.CompanyName, 0, DBID);

                    DeleteSessionID(SessionID);
                }
                else
                {
                    // Any earlier failure is rethrown as a plain Exception with only the message,
                    // so the original type and stack are not carried to the caller.
                    throw new Exception(ex.Message);
                }
            }

            // Reached on the accepted path and after the catch handled an accepted order; the
            // result then holds the last query reply or the forced "success".
            return queryElectricKpResult;
        }

    }
}
