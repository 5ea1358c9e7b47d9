/*
 * Issues, prints, cancels and fetches invoices through an external invoicing platform's JSON HTTP
 * API, working from charge rows that a stored procedure returns. PostDZFPBillInfoSL and
 * PostBillInfoSL share the same path: resolve seller tax settings and operator names, build a
 * signed request with an MD5 token, post it, and save the local invoice record and its detail
 * lines through PublicTools on success. GetPdf and FPCFDZDZPT ask the platform's result endpoint
 * for the layout file URL, and PrintInvoice and CancelInvoice act on an invoice already recorded
 * under a BillUsedID. The buyer fields, the source-invoice number and code, the remark and the
 * operator names live on the instance, so the constructor that is called decides whether a
 * positive or a negative issue follows. Every request and response is logged twice, through dbLog
 * and through t.InsertSystemLog.
 */
using System;
using System.Collections.Generic;
using System.Text;
using COSystemLib.Base;
using COSystemLib;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using COSystemLib.Ado;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using DESDZFP;

namespace Obtelix.ElecInvoice
{
    public class InvoiceLeShui
    {
        /// <summary>
        /// One static logger is shared by every instance and thread. Each request JSON and each raw
        /// response string is written through it just before the matching InsertSystemLog call.
        /// </summary>
        private static COSystemLib.Log.ILogger dbLog = new COSystemLib.Log.DBLogger();


        /// <summary>
        /// Sets all buyer, remark and source-invoice strings to "" so the issue methods can compare
        /// them to "" and concatenate them. KPRUserName, FHRUserName and SKRUserName are left null,
        /// and the issue methods fill them later from the tax settings or the current user.
        /// </summary>
        public InvoiceLeShui()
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
        /// This PublicTools instance is static and shared by all calls. It supplies the settings
        /// lookups, the timestamp, the GUIDs, the database routing and the saving of the invoice
        /// record and its details.
        /// </summary>
        private static PublicTools t = new PublicTools();

        /// <summary>
        /// 开票的时候手机号传空值。
        /// </summary>
        public String MobilePhone;
        /// <summary>
        /// 购买方纳税人识别号
        /// </summary>
        public String CustomerTaxCode;

        /// <summary>
        /// 购买方地址、电话
        /// </summary>
        public String CustomerAddressPhone;

        /// <summary>
        /// 购买方开户行及账号
        /// </summary>
        public String CustomerBankAccount;

        /// <summary>
        /// 对应蓝字发票的号码
        /// </summary>
        public String YFPHM;
        /// <summary>
        /// 对应蓝字发票的代码
        /// </summary>
        public String YFPDM;

        /// <summary>
        /// 备注信息
        /// </summary>
        public String BillRemark;

        /// <summary>
        /// 开票人
        /// </summary>
        public String KPRUserName;
        /// <summary>
        /// 复核人
        /// </summary>
        public String FHRUserName;
        /// <summary>
        /// 收款人
        /// </summary>
        public String SKRUserName;
        /// <summary>
        /// Builds an instance for a positive issue, since YFPHM and YFPDM are empty. Remark must
        /// not be null, because Replace is called on it directly. Spaces, newlines, tabs and
        /// carriage returns are removed, so "Fee  for\r\nMay" becomes "FeeforMay". Empty operator
        /// names passed here are filled in later by the issue methods.
        /// </summary>
        public InvoiceLeShui(String TaxCode, String AddressPhone, String BankAccount, String Remark, String kPRUserName,String fHRUserName,String sKRUserName, String mobilePhone)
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
        /// Builds an instance for a negative issue against an earlier invoice. A non-empty yFPHM
        /// makes every positive charge row count as negative in the issue loops. Operator names and
        /// MobilePhone stay null, so the issue methods fall back to the tax settings and then to
        /// the current user.
        /// </summary>
        public InvoiceLeShui(String yFPHM, String yFPDM, String TaxCode, String AddressPhone, String BankAccount)
        {
            YFPHM = yFPHM;
            YFPDM = yFPDM;
            CustomerTaxCode = TaxCode;
            CustomerAddressPhone = AddressPhone;
            CustomerBankAccount = BankAccount;
            BillRemark="";
        }

        /// <summary>
        /// Same as the full overload below, with an empty buyer e-mail.
        /// </summary>
        public InvoicePdfResult PostDZFPBillInfoSL(String FPQQLSH, String billTitle, string paymentIDs, String preIDs, String SessionID, string UnitValue, int DBID)
        {
            return PostDZFPBillInfoSL(FPQQLSH, billTitle, paymentIDs, preIDs, SessionID, UnitValue, DBID, "");
        }
        /// <summary>
        /// Issues one invoice with the fixed type "51" through the sendElectronicInv endpoint, then
        /// fetches its layout file through GetPdf. The returned InvoicePdfResult carries the PDF
        /// data when that succeeds, or the platform's code and msg when it does not. Errors thrown
        /// inside the try end up only in result.msg.
        /// </summary>
        public InvoicePdfResult PostDZFPBillInfoSL(String FPQQLSH, String billTitle, string paymentIDs, String preIDs, String SessionID, string UnitValue, int DBID, String Email)
        {

            InvoicePdfResult result=new InvoicePdfResult();

                List<BillDetail> bdList = new List<BillDetail>();
                //获取小区开票配置
                HouseTaxInfo hti = new HouseTaxInfo();
                // Seller settings are looked up by preIDs when paymentIDs is empty, otherwise by
                // paymentIDs, so at least one of the two must identify the charges being invoiced.
                if (PublicFuction.CNullToStr(paymentIDs) == "")
                {
                    hti = t.GetHouseTaxSetting2(preIDs, DBID);
                }
                else
                {
                    hti = t.GetHouseTaxSetting(paymentIDs,DBID);
                }
                // Operator names given to the constructor win. Empty ones take the values from the
                // tax settings, and anything still empty falls back again when the request is
                // built.
                if (PublicFuction.CNullToStr(SKRUserName) == "")
                {
                    SKRUserName = hti.SKRUserName;
                }
                if (PublicFuction.CNullToStr(FHRUserName) == "")
                {
                    FHRUserName = hti.FHRUserName;
                }

                string AppKey = hti.AppKey;
                string AppID = hti.AppID;



                SystemParamValue param = new SystemParamValue();
                // A missing AppKey or AppID in the settings falls back to system parameters of the
                // same group. The token below is built from whichever values end up here.
                if (string.IsNullOrEmpty(AppKey))
                {
                    AppKey = param.getParamValue("3035200605", "7");
                }
                if (string.IsNullOrEmpty(AppID))
                {
                    AppID = param.getParamValue("3035200605", "6");
                }

                // This base address is used for both the issue call and the GetPdf result call;
                // PostBillInfoSL, PrintInvoice and CancelInvoice use parameter "2" instead.
                String AddressUrl = param.getParamValue("3035200605", "5");//请求电子发票开票平台的地址

                // The token is the lower-case 32-character MD5 of AppID, AppKey and this timestamp
                // string joined in that order. The same time and token are sent in the request and
                // later passed to GetPdf and SaveDzBillInfo.
                String t_time = t.ConvertDataTimeToLong(DateTime.Now).ToString();
                String t_token = Util.MD5_32(AppID + AppKey + t_time).ToLower();

                // Created before the try block so that the catch can check whether the platform
                // had already answered with code "200".
                ElectronicInvResult result2Bill = new ElectronicInvResult();

                List<ElectronicInvDetail> indList = new List<ElectronicInvDetail>();

                // Only when this parameter equals 1 does each line carry a quantity from PeriodCnt
                // and a unit from PriceUnit. Otherwise the quantity stays 1 and the unit empty, so
                // unit prices equal the line amounts.
                int IsCount = PublicFuction.CNullToInt(param.getParamValue("3035200605", "19"));
                // a is the sign multiplier applied to every amount, and negativeFlag is sent as
                // the request's negative marker. Both start positive and switch to -1 and 1 as
                // soon as a row turns out negative.
                int a = 1; String GoodsVersion = ""; String bilRemark = "";
                decimal hjje = 0, hjse = 0,BillFund=0; int negativeFlag = 0;;

                try
                {
                    DataTable dt = new DataTable();
                    ReturnCode code = new ReturnCode();
                    ParameterList pa = new ParameterList();
                    pa.addParameter("@PaymentIDs", SqlDbType.VarChar, 0, paymentIDs);
                    pa.addParameter("@SessionID", SqlDbType.VarChar, 1000, SessionID);
                    pa.addParameter("@PreIDs", SqlDbType.VarChar, 0, preIDs);
                    pa.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
                    // DBID values above 1 run the procedure on a separate database whose encrypted
                    // connection string is looked up by DBID and decrypted. DBID 0 or 1 uses the
                    // default connection.
                    if (DBID > 1)
                    {
                        String connString = t.SubConnStringRouteByDBID((int)DBID);
                        SqlConnection conn =
                            new SqlConnection(PublicFuction.Decrypt(connString));
                        code = DataSource.RunProc(conn, "Charge_Bill_DisplayForDZFP", pa, dt);
                    }
                    else
                    {
                        code = DataSource.RunProc("Charge_Bill_DisplayForDZFP", pa, dt);
                    }

                    // A non-positive return code aborts with an exception that the catch below
                    // turns into result.msg. Nothing is posted or saved in that case.
                    if (code.Code > 0)
                    {
                        // This flag only changes the name stored in the local detail (bd.SPMC).
                        // The name sent to the platform (eid.goodsName) is always the bare
                        // ChargeItemName.
                        int isShowCalc = t.IsShowCalc2();//当opgdv参数值为0或无此参数时：不显示具体计算过程；为1时：显示具体计算过程；
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            CxfServerKpDetail cxkp = new CxfServerKpDetail();
                            DataRow bdrin = dt.Rows[i];
                            decimal rowBillFund = PublicFuction.CNullToDec(bdrin["BillFund"]);
                            // When a source invoice number is set, a positive BillFund is treated
                            // as negative. The first row then switches a to -1, and every row of
                            // the bill is sent with negated amounts.
                            if (rowBillFund > 0 && PublicFuction.CNullToStr(YFPHM) != "")
                            {
                                rowBillFund = new decimal(0) - rowBillFund;
                            }

                            // Once a becomes -1 it is never reset within this loop, so it applies
                            // to this row and to every later row.
                            if (rowBillFund < 0)
                            {
                                a = -1;
                                negativeFlag = 1;
                            }

                            //单价、数量
                            decimal lUnitPrice = 1;
                            String pUnitPrice = "";
                            // Example: PeriodCnt 3 and PriceUnit "month" give a quantity of 3 and
                            // a unit of "month". With the flag off, the quantity stays 1 and the
                            // unit stays "".
                            if (IsCount == 1)
                            {
                                lUnitPrice = PublicFuction.CNullToDec(bdrin["PeriodCnt"]);
                                pUnitPrice = PublicFuction.CNullToStr(bdrin["PriceUnit"]);
                            }

                            String ChargeItemName = PublicFuction.CNullToStr(bdrin["ChargeItemName"]) + PublicFuction.CNullToStr(bdrin["CalcDate"]);
                            if (isShowCalc == 0)
                            {
                                ChargeItemName = PublicFuction.CNullToStr(bdrin["ChargeItemName"]);
                            }
                            String CalcDate = PublicFuction.CNullToStr(dt.Rows[i]["CalcDate"]);
                            // A CalcDate of "-" also drops the date suffix from the local detail
                            // name, whatever the isShowCalc flag is.
                            if (PublicFuction.CNullToStr(dt.Rows[i]["CalcDate"]) == "-")
                            {
                                CalcDate = "";
                                ChargeItemName = PublicFuction.CNullToStr(bdrin["ChargeItemName"]);
                            }

                            ElectronicInvDetail eid = new ElectronicInvDetail();
                            // Each line gets a fresh identifier from GuidTo16String, so resending
                            // the same charges produces new line identifiers.
                            eid.dtsGuid = t.GuidTo16String();
                            eid.goodsName = PublicFuction.CNullToStr(bdrin["ChargeItemName"]);//项目原称
                            eid.goodsDesc = "";
                            eid.number = lUnitPrice;
                            // Example: NotTaxAmount 100, TaxAmount 6, quantity 2 and a = 1 give
                            // taxPrice 53, withoutTaxPrice 50, amountWithTax 106, amountWithoutTax
                            // 100 and taxAmount 6. With a = -1 the prices and amounts become -53,
                            // -50, -106, -100 and -6, while number stays 2. Unit prices are
                            // rounded to 8 places and amounts to 2.
                            eid.taxPrice = Math.Round((PublicFuction.CNullToDec(bdrin["NotTaxAmount"]) + PublicFuction.CNullToDec(bdrin["TaxAmount"])) * a / lUnitPrice, 8);
                            eid.withoutTaxPrice = Math.Round(PublicFuction.CNullToDec(bdrin["NotTaxAmount"]) * a / lUnitPrice, 8);
                            eid.amountWithTax = Math.Round((PublicFuction.CNullToDec(bdrin["NotTaxAmount"]) + PublicFuction.CNullToDec(bdrin["TaxAmount"])) * a, 2);
                            eid.amountWithoutTax = Math.Round(PublicFuction.CNullToDec(bdrin["NotTaxAmount"]) * a, 2);
                            // The tax rate is converted to an int, so any fractional part in
                            // TaxRate is not carried into the request, while bd.TaxRate keeps the
                            // decimal value.
                            eid.rate = PublicFuction.CNullToInt(bdrin["TaxRate"]);  //税率
                            eid.taxTypeCode = PublicFuction.CNullToStr(bdrin["GoodsTaxNo"]);

                            eid.discountFlag = "0";
                            eid.discountType = "";//折扣类型
                            eid.standard = "";  //规格
                            eid.unit = pUnitPrice;  //单位
                            eid.discountNote = "";  //折扣说明
                            eid.rowIndex = (i + 1).ToString();  //序号
                            eid.taxAmount = Math.Round(PublicFuction.CNullToDec(bdrin["TaxAmount"]) * a, 2);  //税额
                            eid.discountFlage = "0";//是否含有折扣： 0：不含折扣 1：含折扣
                            eid.discountAmountWithoutTax = 0;//折扣金额（不含税）
                            eid.discountRate = 0;//折扣比例
                            eid.discountTaxAmount = 0;//折扣金额（含税）

                            eid.taxZeroRate = "";//增值税特殊管理

                            indList.Add(eid);
                            // The totals are summed from unrounded signed row values and rounded
                            // only once, when they are placed on the bill below.
                            hjje += PublicFuction.CNullToDec(bdrin["NotTaxAmount"]) * a;
                            hjse += PublicFuction.CNullToDec(bdrin["TaxAmount"]) * a;
                            BillFund += (PublicFuction.CNullToDec(bdrin["NotTaxAmount"]) + PublicFuction.CNullToDec(bdrin["TaxAmount"])) * a;
                            BillDetail bd = new BillDetail();
                            bd.GoodsTaxNo = PublicFuction.CNullToStr(bdrin["GoodsTaxNo"]);
                            bd.SPMC = ChargeItemName;
                            // The local unit price is the untaxed amount divided by the quantity,
                            // signed and unrounded, stored as the decimal's default string form.
                            bd.XMDJ = (PublicFuction.CNullToDec(bdrin["NotTaxAmount"]) * a / lUnitPrice).ToString();
                            bd.XMSL = lUnitPrice.ToString();
                            bd.NotTaxAmount = PublicFuction.CNullToDec(bdrin["NotTaxAmount"]) * a;
                            bd.TaxAmount = PublicFuction.CNullToDec(bdrin["TaxAmount"]) * a;
                            bd.TaxRate = PublicFuction.CNullToDec(bdrin["TaxRate"]);
                            bdList.Add(bd);
                        }
                    }
                    else
                    {
                        throw new Exception("获取电子发票开票数据失败:" + code.Code);
                    }

                    // A quota of 0 or less disables the check. Example: a quota of 1000 and a
                    // BillFund of -1200 give Abs 1200 > 1000, so the issue is refused before
                    // anything is posted.
                    if (hti.Quota > 0 && hti.Quota < Math.Abs(PublicFuction.CNullToDec(BillFund.ToString())))
                    {
                        throw new Exception("开具单笔电子发票金额最大不能超过" + hti.Quota);
                    }

                    bilRemark = PublicFuction.CNullToStr(BillRemark);
                    // For a negative issue, the user's remark is replaced by a reference to the
                    // source invoice code and number.
                    if (a == -1)
                    {
                        bilRemark = "对应正数发票代码:" + PublicFuction.CNullToStr(YFPDM) + "号码:" + PublicFuction.CNullToStr(YFPHM);
                    }
                    // The remark is cut to its first 100 characters, so a 130-character remark
                    // loses its last 30.
                    if (bilRemark.Length > 100)
                    {
                        bilRemark = bilRemark.Substring(0, 100);
                    }

                    #region 业务系统发票开具请求参数
                    ElectronicInvRequest eir = new ElectronicInvRequest();
                    List<ElectronicInvBills> bills = new List<ElectronicInvBills>();
                    ElectronicInvBills bill = new ElectronicInvBills();

                    eir.appID = AppID;
                    eir.time = t_time;
                    eir.token = t_token;

                    // FPQQLSH is used as both the bill GUID and the bill number. GetPdf later
                    // finds the result by this same GUID, so it must be unique for each issue.
                    bill.billGuid = FPQQLSH;
                    bill.billNo = FPQQLSH;
                    bill.billType = "";
                    // This method always requests type "51". The other types are only reachable
                    // through PostBillInfoSL.
                    bill.invType = "51";
                    bill.billSource = "物业系统";
                    bill.bizDate = DateTime.Now.ToString("yyyy-MM-dd");
                    bill.buyName = billTitle;
                    bill.buyTaxNo = PublicFuction.CNullToStr(CustomerTaxCode);
                    bill.buyBankAccount = PublicFuction.CNullToStr(CustomerBankAccount);
                    bill.buyAddrTel = PublicFuction.CNullToStr(CustomerAddressPhone);
                    // An empty Email from the shorter overload is sent as "".
                    bill.buyEmail = Email;

                    bill.note = bilRemark;
                    bill.sellName = hti.CompanyName;
                    bill.sellTaxNo = hti.TaxNo;
                    // Address and phone, and bank name and account, are joined with no separator,
                    // exactly as stored in the settings.
                    bill.sellAddrTel = hti.Address + hti.LinkPhone;
                    bill.sellBankAccount = hti.BankName + hti.BankNo;
                    bill.goodsVersion = GoodsVersion;
                    // Each operator name is resolved in the same order: the instance field, then
                    // the logged-in user's name, then the literal "admin".
                    bill.cashier = PublicFuction.CNullToStr(SKRUserName) == "" ? (PublicFuction.CNullToStr(SystemUsers.UserName) == "" ? "admin" : SystemUsers.UserName) : PublicFuction.CNullToStr(SKRUserName);
                    bill.checker = PublicFuction.CNullToStr(FHRUserName) == "" ? (PublicFuction.CNullToStr(SystemUsers.UserName) == "" ? "admin" : SystemUsers.UserName) : PublicFuction.CNullToStr(FHRUserName);
                    bill.invoicer = PublicFuction.CNullToStr(KPRUserName) == "" ? (PublicFuction.CNullToStr(SystemUsers.UserName) == "" ? "admin" : SystemUsers.UserName) : PublicFuction.CNullToStr(KPRUserName);
                    // The line amounts were rounded to 2 places one by one while these totals were
                    // rounded once. Example: three rows of 33.335 each give rounded lines of 33.34
                    // each (100.02 in total), while the total sent here is 100.00.
                    bill.totalTaxAmount = Math.Round(hjse, 2);
                    bill.totalAmount = Math.Round(BillFund, 2);
                    bill.totalAmountWithoutTax = Math.Round(hjje, 2);

                    // For a positive issue both source fields are empty and negativeFlag is 0. For
                    // a negative issue they point at the invoice being offset and negativeFlag is
                    // 1.
                    bill.sourceInvCode = PublicFuction.CNullToStr(YFPDM);
                    bill.sourceInvNo = PublicFuction.CNullToStr(YFPHM);
                    bill.negativeFlag = negativeFlag;
                    bill.negNativeNo = "";
                    bill.custConfirm = 0;

                    bill.details = indList;


                    bills.Add(bill);

                    eir.bills = bills;
                    #endregion
                    // The JSON is built from the request object's own property names, so renaming
                    // a property changes the field sent to the platform.
                    string jsonString = JsonConvert.SerializeObject(eir);

                    dbLog.LogMessage("电子发票开票请求:" + jsonString);
                    t.InsertSystemLog("电子发票开票请求:" + jsonString);

                    //此处调用乐税的接口进行开票

                    var strResult = DoHttpPost.DoPostJson(jsonString, AddressUrl + "/api/bill/sendElectronicInv.shtml");


                    dbLog.LogMessage("电子发票开票返回:" + strResult);
                    t.InsertSystemLog("电子发票开票返回:" + strResult);

                    // Only code, msg and objects are read from the response. The outer code and
                    // the first object's code must both be "200" for the invoice to be saved.
                    result2Bill = JsonConvert.DeserializeObject<ElectronicInvResult>(strResult);
                    //保存到发票日志表和发票表明细表

                    if (PublicFuction.CNullToStr(result2Bill.code) == "200")
                    {
                        // If the outer code is "200" but objects is null or empty, no branch
                        // assigns result, so the InvoicePdfResult created at the top is returned
                        // unchanged.
                        if (result2Bill.objects != null)
                        {
                            if (result2Bill.objects.Count > 0)
                            {
                                if (result2Bill.objects[0].code == "200")
                                {
                                    long billid = 0;
                                    // PrecinctID 0 makes GetPdf reuse this request's AppID, time
                                    // and token instead of looking up settings and signing again.
                                    // The PDF response then replaces result.
                                    result=GetPdf(0, hti.CompanyName, hti.TaxNo, FPQQLSH, t_token, t_time, AppID);
                                    // The invoice is saved in either case, with status 1 when the
                                    // PDF result came back with "200" and 0 otherwise, so a failed
                                    // PDF fetch still leaves a local record.
                                    if (result.code == "200")
                                    {
                                        billid = t.SaveDzBillInfo(hti.PrecinctID, paymentIDs, preIDs, SessionID, billTitle, CustomerTaxCode,
                                       CustomerAddressPhone, CustomerBankAccount,
                                     FPQQLSH, FPQQLSH, hti.TaxNo, t_token, bilRemark, t_time, 1, DBID);
                                    }
                                    else
                                    {
                                        billid = t.SaveDzBillInfo(hti.PrecinctID, paymentIDs, preIDs, SessionID, billTitle, CustomerTaxCode,
                                       CustomerAddressPhone, CustomerBankAccount,
                                     FPQQLSH, FPQQLSH, hti.TaxNo, t_token, bilRemark, t_time, 0, DBID);
                                    }
                                    // Detail lines are saved only when SaveDzBillInfo returned a
                                    // positive id. They are the locally built bdList, not the
                                    // lines sent to the platform.
                                    if (billid > 0)
                                    {
                                        t.SaveBillDetail(bdList, billid, DBID);
                                    }

                                    // The code is forced to "200" because the invoice itself was
                                    // accepted. A failed PDF fetch is reflected only in the saved
                                    // status and in the other fields that GetPdf returned.
                                    result.code = "200";
                                }
                                else
                                {
                                    // The first object's code and message are passed back when the
                                    // platform rejected that bill.
                                    result.code = result2Bill.objects[0].code;
                                    result.msg = result2Bill.objects[0].msg;
                                }
                            }
                        }
                    }
                    else
                    {
                        // A non-"200" outer code is passed back with its message, and nothing is
                        // saved.
                        result.code = result2Bill.code;
                        result.msg = result2Bill.msg;
                    }
                }
                catch (Exception ex)
                {
                    // If the platform had already accepted the invoice before the exception (for
                    // example while fetching the PDF or saving), the invoice is still recorded
                    // with status 0 and the call reports "200".
                    if (PublicFuction.CNullToStr(result2Bill.code) == "200")
                    {
                        //调用电子发票网关失败,保存到数据库
                        long billid = t.SaveDzBillInfo(hti.PrecinctID, paymentIDs, preIDs, SessionID, billTitle, CustomerTaxCode,
                            CustomerAddressPhone, CustomerBankAccount,
                          FPQQLSH, FPQQLSH, hti.TaxNo, t_token, bilRemark, t_time, 0, DBID);
                        if (billid > 0)
                        {
                            t.SaveBillDetail(bdList, billid, DBID);
                        }

                        result.code = "200";

                    }
                    // The exception message is always placed in msg, including when the code above
                    // was set to "200".
                    result.msg = ex.Message;
                }

                return result;
        }

        /// <summary>
        /// With PrecinctID 0 the caller's credentials and seller fields are sent as they are. Any
        /// other value loads the settings for that precinct, falls back to the system parameters
        /// and signs afresh, so the sellName and sellTaxNo arguments are then ignored. There is no
        /// try block, so HTTP or JSON errors reach the caller.
        /// </summary>
        public InvoicePdfResult GetPdf(long PrecinctID, String sellName, String sellTaxNo, String billGuid, String token, String time, String appID)
        {
            SystemParamValue param = new SystemParamValue();
            String AddressUrl = param.getParamValue("3035200605", "5");//请求电子发票开票平台的地址
            String result = "";
            InvoicePdfResult result2Bill = new InvoicePdfResult();
            InvoicePdfResultRequest gpr = new InvoicePdfResultRequest();
            // Reusing the caller's time and token only holds while the caller passes the same
            // values it signed with.
            if (PrecinctID == 0)
            {
                gpr.appID = appID;
                gpr.time = time;
                gpr.token = token;
                gpr.billGuid = billGuid;
                gpr.sellName = sellName;
                gpr.sellTaxNo = sellTaxNo;
            }
            else
            {
                HouseTaxInfo hti = GetHouseTaxSettingP(PrecinctID);
                string AppKey = hti.AppKey;
                string AppID = hti.AppID;
                if (string.IsNullOrEmpty(AppKey))
                {
                    AppKey = param.getParamValue("3035200605", "7");
                }
                if (string.IsNullOrEmpty(AppID))
                {
                    AppID = param.getParamValue("3035200605", "6");
                }
                String t_time = t.ConvertDataTimeToLong(DateTime.Now).ToString();
                String t_token = Util.MD5_32(AppID + AppKey + t_time).ToLower();
                gpr.appID = AppID;
                gpr.time = t_time;
                gpr.token = t_token;
                gpr.billGuid = billGuid;
                gpr.sellName = hti.CompanyName;
                gpr.sellTaxNo = hti.TaxNo;
            }
                result = JsonConvert.SerializeObject(gpr);
                dbLog.LogMessage("电子发票获取开票结果:" + result);
                t.InsertSystemLog("电子发票获取开票结果:" + result);


                var strResult2 = DoHttpPost.DoPostJson(result, AddressUrl + "/api/invoice/getInvoiceResult.shtml");


                dbLog.LogMessage("电子发票开票返回:" + strResult2);
                t.InsertSystemLog("电子发票开票返回:" + strResult2);

                result2Bill = JsonConvert.DeserializeObject<InvoicePdfResult>(strResult2);
                return result2Bill;
            
        }

        /// <summary>
        /// Same lookup as the overload above, but the system parameters and the precinct settings
        /// are read through the given connection. The HTTP call itself does not use it.
        /// </summary>
        public InvoicePdfResult GetPdf(long PrecinctID, String sellName, String sellTaxNo, String billGuid, String token, String time, String appID, SqlConnection cnn)
        {
            SystemParamValue param = new SystemParamValue();
            // Parameter "5" is read here too, the same base address as the electronic issue path.
            String AddressUrl = param.getParamValue(cnn, "3035200605", "5");//请求电子发票开票平台的地址
            String result = "";
            InvoicePdfResult result2Bill = new InvoicePdfResult();
            InvoicePdfResultRequest gpr = new InvoicePdfResultRequest();
            if (PrecinctID == 0)
            {
                gpr.appID = appID;
                gpr.time = time;
                gpr.token = token;
                gpr.billGuid = billGuid;
                gpr.sellName = sellName;
                gpr.sellTaxNo = sellTaxNo;
            }
            else
            {
                // The settings query runs on cnn, which lets a caller working on a routed database
                // read that database's settings.
                HouseTaxInfo hti = GetHouseTaxSettingP(PrecinctID,cnn);
                string AppKey = hti.AppKey;
                string AppID = hti.AppID;
                if (string.IsNullOrEmpty(AppKey))
                {
                    AppKey = param.getParamValue(cnn, "3035200605", "7");
                }
                if (string.IsNullOrEmpty(AppID))
                {
                    AppID = param.getParamValue(cnn, "3035200605", "6");
                }
                String t_time = t.ConvertDataTimeToLong(DateTime.Now).ToString();
                String t_token = Util.MD5_32(AppID + AppKey + t_time).ToLower();
                gpr.appID = AppID;
                gpr.time = t_time;
                gpr.token = t_token;
                gpr.billGuid = billGuid;
                gpr.sellName = hti.CompanyName;
                gpr.sellTaxNo = hti.TaxNo;
            }
            result = JsonConvert.SerializeObject(gpr);
            dbLog.LogMessage("电子发票获取开票结果:" + result);
            t.InsertSystemLog("电子发票获取开票结果:" + result);


            var strResult2 = DoHttpPost.DoPostJson(result, AddressUrl + "/api/invoice/getInvoiceResult.shtml");


            dbLog.LogMessage("电子发票开票返回:" + strResult2);
            t.InsertSystemLog("电子发票开票返回:" + strResult2);

            result2Bill = JsonConvert.DeserializeObject<InvoicePdfResult>(strResult2);
            return result2Bill;
        }
        /// <summary>
        /// 开具普通发票与增值税专用发票
        /// </summary>
        /// <param name="FPQQLSH"></param>
        /// <param name="billTitle"></param>
        /// <param name="paymentIDs"></param>
        /// <param name="preIDs"></param>
        /// <param name="SessionID"></param>
        /// <returns></returns>
        public InvoiceResult PostBillInfoSL(String FPQQLSH, String billTitle, String paymentIDs, String preIDs, String SessionID, string UnitValue, int invType,int DBID)
        {
            // Differs from PostDZFPBillInfoSL in its endpoint (sendInvoice under parameter "2"),
            // in sending a terminal number, in mapping invType to the platform's codes, and in how
            // quantity and sign are placed on each line. It returns the platform's InvoiceResult
            // deserialized directly, with msg overwritten by any exception message.
            InvoiceResult result = new InvoiceResult();
                List<BillDetail> bdList = new List<BillDetail>();
                //获取小区开票配置
                HouseTaxInfo hti = new HouseTaxInfo();
                if (PublicFuction.CNullToStr(paymentIDs) == "")
                {
                    hti = t.GetHouseTaxSetting2(preIDs, DBID);
                }
                else
                {
                    hti = t.GetHouseTaxSetting(paymentIDs, DBID);
                }

                if (PublicFuction.CNullToStr(SKRUserName) == "")
                {
                    SKRUserName = hti.SKRUserName;
                }
                if (PublicFuction.CNullToStr(FHRUserName) == "")
                {
                    FHRUserName = hti.FHRUserName;
                }

                string AppKey = hti.AppKey;
                string AppID = hti.AppID;



                SystemParamValue param = new SystemParamValue();
                if (string.IsNullOrEmpty(AppKey))
                {
                    AppKey = param.getParamValue("3035200605", "7");
                }
                if (string.IsNullOrEmpty(AppID))
                {
                    AppID = param.getParamValue("3035200605", "6");
                }

                //查询开票终端号
                String MachineNo = t.GetBW_BillCode(SystemUsers.UserID);
                // The terminal number is resolved in this order: the value bound to the current
                // user by GetBW_BillCode, then the terminal code in the tax settings, then system
                // parameter "18".
                if (string.IsNullOrEmpty(MachineNo))
                {
                    MachineNo = hti.InvoiceTerminalCode;
                }
                if (string.IsNullOrEmpty(MachineNo))
                {
                    MachineNo = param.getParamValue("3035200605", "18");
                }
                // Parameter "2" is a different base address from the "5" used by the electronic
                // path.
                String AddressUrl = param.getParamValue("3035200605", "2");//请求发票开票平台的地址

                String t_time = t.ConvertDataTimeToLong(DateTime.Now).ToString();
                String t_token = Util.MD5_32(AppID + AppKey + t_time).ToLower();

                List<InvoiceDetail> indList = new List<InvoiceDetail>();
                int a = 1; String GoodsVersion = "";
                decimal hjje = 0, hjse = 0, BillFund = 0;
                int negativeFlag = 0;
                try
                {
                    DataTable dt = new DataTable();
                    ReturnCode code = new ReturnCode();
                    ParameterList pa = new ParameterList();
                    pa.addParameter("@PaymentIDs", SqlDbType.VarChar, 0, paymentIDs);
                    pa.addParameter("@SessionID", SqlDbType.VarChar, 1000, SessionID);
                    pa.addParameter("@PreIDs", SqlDbType.VarChar, 0, preIDs);
                    pa.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
                    if (DBID > 1)
                    {
                        String connString = t.SubConnStringRouteByDBID((int)DBID);
                        SqlConnection conn =
                            new SqlConnection(PublicFuction.Decrypt(connString));
                        code = DataSource.RunProc(conn, "Charge_Bill_DisplayForDZFP", pa, dt);
                    }
                    else
                    {
                        code = DataSource.RunProc("Charge_Bill_DisplayForDZFP", pa, dt);
                    }
                    if (code.Code > 0)
                    {
                        int isShowCalc = t.IsShowCalc2();//当opgdv参数值为0或无此参数时：不显示具体计算过程；为1时：显示具体计算过程；
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            CxfServerKpDetail cxkp = new CxfServerKpDetail();
                            DataRow bdrin = dt.Rows[i];
                            decimal rowBillFund = PublicFuction.CNullToDec(bdrin["BillFund"]);
                            if (rowBillFund > 0 && PublicFuction.CNullToStr(YFPHM) != "")
                            {
                                rowBillFund = new decimal(0) - rowBillFund;
                            }
                            if (rowBillFund < 0)
                            {
                                a = -1;
                                negativeFlag = 1;
                            }

                            // The quantity always comes from PeriodCnt here, with no parameter
                            // switch, so a zero PeriodCnt makes the unit-price division throw and
                            // the catch reports it in result.msg.
                            decimal lUnitPrice = PublicFuction.CNullToDec(bdrin["PeriodCnt"]);
                            String ChargeItemName = PublicFuction.CNullToStr(bdrin["ChargeItemName"]) + PublicFuction.CNullToStr(bdrin["CalcDate"]);
                            if (isShowCalc == 0)
                            {
                                ChargeItemName = PublicFuction.CNullToStr(bdrin["ChargeItemName"]);
                            }
                            String CalcDate = PublicFuction.CNullToStr(dt.Rows[i]["CalcDate"]);
                            if (PublicFuction.CNullToStr(dt.Rows[i]["CalcDate"]) == "-")
                            {
                                CalcDate = "";
                                ChargeItemName = PublicFuction.CNullToStr(bdrin["ChargeItemName"]);
                            }
                            InvoiceDetail eid = new InvoiceDetail();
                            eid.dtsGuid = t.GuidTo16String();
                            eid.goodsName = PublicFuction.CNullToStr(bdrin["ChargeItemName"]);
                            // Unlike the electronic path, the sign goes on the quantity and not on
                            // the unit prices. Example: NotTaxAmount 100, TaxAmount 6, PeriodCnt 2
                            // and a = -1 give number -2, taxPrice 53, withoutTaxPrice 50 and
                            // amountWithTax -106.
                            eid.number = a * lUnitPrice;
                            eid.taxPrice = Math.Round((PublicFuction.CNullToDec(bdrin["NotTaxAmount"]) + PublicFuction.CNullToDec(bdrin["TaxAmount"])) / lUnitPrice, 8);
                            eid.withoutTaxPrice = Math.Round(PublicFuction.CNullToDec(bdrin["NotTaxAmount"]) / lUnitPrice, 8);
                            eid.amountWithTax = Math.Round((PublicFuction.CNullToDec(bdrin["NotTaxAmount"]) + PublicFuction.CNullToDec(bdrin["TaxAmount"])) * a, 2);
                            eid.amountWithoutTax = Math.Round(PublicFuction.CNullToDec(bdrin["NotTaxAmount"]) * a, 2);
                            eid.rate = PublicFuction.CNullToInt(bdrin["TaxRate"]);  //税率
                            eid.taxTypeCode = PublicFuction.CNullToStr(bdrin["GoodsTaxNo"]);

                            eid.discountFlag = "0";
                            eid.discountType = "";//折扣类型
                            eid.standard = "";  //规格
                            // Every line gets the unit passed in by the caller, not a per-row
                            // unit.
                            eid.unit = PublicFuction.CNullToStr(UnitValue);  //单位
                            eid.discountNote = "";  //折扣说明
                            eid.rowIndex = (i + 1).ToString();  //序号
                            eid.taxAmount = Math.Round(PublicFuction.CNullToDec(bdrin["TaxAmount"]) * a, 2);  //税额
                            eid.discountFlage = "0";//是否含有折扣： 0：不含折扣 1：含折扣
                            eid.discountAmountWithoutTax = 0;//折扣金额（不含税）
                            eid.discountRate = 0;//折扣比例
                            eid.discountTaxAmount = 0;//折扣金额（含税）

                            eid.taxZeroRate = "";//增值税特殊管理

                            indList.Add(eid);
                            hjje += PublicFuction.CNullToDec(bdrin["NotTaxAmount"]) * a;
                            hjse += PublicFuction.CNullToDec(bdrin["TaxAmount"]) * a;
                            BillFund += (PublicFuction.CNullToDec(bdrin["NotTaxAmount"]) + PublicFuction.CNullToDec(bdrin["TaxAmount"])) * a;
                            BillDetail bd = new BillDetail();
                            bd.GoodsTaxNo = PublicFuction.CNullToStr(bdrin["GoodsTaxNo"]);
                            bd.SPMC = ChargeItemName;
                            // Here the local detail stores the unsigned untaxed amount to two
                            // decimals as its price and the sign itself ("1" or "-1") as its
                            // quantity. Example: 100 and a = -1 give "100.00" and "-1".
                            bd.XMDJ = PublicFuction.CNullToDec(bdrin["NotTaxAmount"]).ToString("0.00");
                            bd.XMSL = a.ToString();
                            bd.NotTaxAmount = PublicFuction.CNullToDec(bdrin["NotTaxAmount"]) * a;
                            bd.TaxAmount = PublicFuction.CNullToDec(bdrin["TaxAmount"]) * a;
                            bd.TaxRate = PublicFuction.CNullToDec(bdrin["TaxRate"]);
                            bdList.Add(bd);
                        }
                    }
                    else
                    {
                        throw new Exception("获取电子发票开票数据失败:" + code.Code);
                    }

                    if (hti.Quota > 0 && hti.Quota < Math.Abs(PublicFuction.CNullToDec(BillFund.ToString())))
                    {
                        throw new Exception("开具单笔电子发票金额最大不能超过" + hti.Quota);
                    }

                    String bilRemark = PublicFuction.CNullToStr(BillRemark);
                    if (a == -1)
                    {
                        bilRemark = "对应正数发票代码:" + PublicFuction.CNullToStr(YFPDM) + "号码:" + PublicFuction.CNullToStr(YFPHM);
                    }
                    if (bilRemark.Length > 100)
                    {
                        bilRemark = bilRemark.Substring(0, 100);
                    }

                    #region 业务系统发票开具请求参数
                    InvoiceRequest ir = new InvoiceRequest();

                    ir.appID = AppID;
                    ir.time = t_time;
                    ir.token = t_token;

                    ir.billGuid = FPQQLSH;
                    ir.billNo = FPQQLSH;
                    ir.billType = "";
                    

                    // invType 3 maps to "0", invType 1 to "51", and any other value to "2". The
                    // same "0"/"2" choice appears in PrintInvoice and CancelInvoice, based on
                    // DZTaxType.
                    ir.invType = invType == 3 ? "0" : "2";
                    if (invType == 1)//如果开电子普票
                    {
                        ir.invType = "51";
                    }
                    ir.billSource = "物业系统";
                    ir.bizDate = DateTime.Now.ToString("yyyy-MM-dd");
                    ir.buyName = billTitle;
                    ir.buyTaxNo = PublicFuction.CNullToStr(CustomerTaxCode);
                    ir.buyBankAccount = PublicFuction.CNullToStr(CustomerBankAccount);
                    ir.buyAddrTel = PublicFuction.CNullToStr(CustomerAddressPhone);
                    ir.buyEmail = "";//乐税会统一发

                    ir.note = bilRemark;
                    // The terminal number resolved above is sent only on this paper-style request,
                    // not on the electronic one.
                    ir.sellMachineNo = MachineNo;
                    ir.sellName = hti.CompanyName;
                    ir.sellTaxNo = hti.TaxNo;
                    ir.sellAddrTel = hti.Address + hti.LinkPhone;
                    ir.sellBankAccount = hti.BankName + hti.BankNo;
                    ir.goodsVersion = GoodsVersion;
                    ir.cashier = PublicFuction.CNullToStr(SKRUserName) == "" ? (PublicFuction.CNullToStr(SystemUsers.UserName) == "" ? "admin" : SystemUsers.UserName) : PublicFuction.CNullToStr(SKRUserName);
                    ir.checker = PublicFuction.CNullToStr(FHRUserName) == "" ? (PublicFuction.CNullToStr(SystemUsers.UserName) == "" ? "admin" : SystemUsers.UserName) : PublicFuction.CNullToStr(FHRUserName);
                    ir.invoicer = PublicFuction.CNullToStr(KPRUserName) == "" ? (PublicFuction.CNullToStr(SystemUsers.UserName) == "" ? "admin" : SystemUsers.UserName) : PublicFuction.CNullToStr(KPRUserName);
                    ir.totalTaxAmount = Math.Round(hjse, 2);
                    ir.totalAmount = Math.Round(BillFund, 2);
                    ir.totalAmountWithoutTax = Math.Round(hjje, 2);
                    ir.sourceinvCode = PublicFuction.CNullToStr(YFPDM);
                    ir.sourceinvNo = PublicFuction.CNullToStr(YFPHM);
                    ir.negativeFlag = negativeFlag;
                    ir.negNativeNo = "";
                    ir.details = indList;

                    #endregion
                    string jsonString = JsonConvert.SerializeObject(ir);

                    dbLog.LogMessage("纸质发票开票请求:" + jsonString);
                    t.InsertSystemLog("纸质发票开票请求:" + jsonString);

                    //发票开票
                    var strResult = DoHttpPost.DoPostJson(jsonString, AddressUrl + "/api/bill/sendInvoice.shtml");
        
                    dbLog.LogMessage("纸质发票开票返回:" + strResult);
                    t.InsertSystemLog("纸质发票开票返回:" + strResult);

                    //保存到发票日志表和发票表明细表
                    result = JsonConvert.DeserializeObject<InvoiceResult>(strResult);

                    // The record is saved with status 1 only when the platform returns "200". Any
                    // other code saves nothing and hands back the platform's response as it is.
                    if (PublicFuction.CNullToStr(result.code) == "200")
                    {
                        long billid = t.SaveDzBillInfo(hti.PrecinctID, paymentIDs, preIDs, SessionID, billTitle, CustomerTaxCode,
                             CustomerAddressPhone, CustomerBankAccount,
                           FPQQLSH, FPQQLSH, hti.TaxNo, t_token, bilRemark, t_time, 1,DBID);
                        if (billid > 0)
                        {
                            t.SaveBillDetail(bdList, billid,DBID);
                        }
                    }

                    // For invType 1 the layout file is requested with this request's own token and
                    // time, whatever code the issue call returned. Its pdfUrl is copied onto the
                    // result only when GetPdf reports "200".
                    if (invType == 1)
                    {
                        //如果开普通电子票，开票完成后，需要调用获取版式文件接口获取pdf地址返回给前端进行打印
                        InvoicePdfResult result2 = GetPdf(0, hti.CompanyName, hti.TaxNo, FPQQLSH, t_token, t_time, AppID);
                        if (result2.code == "200")
                        {
                            result.objects.pdfUrl = result2.objects.pdfUrl;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // The catch keeps whatever result already holds, either the platform response
                    // or the empty initial object, and only replaces msg.
                    result.msg = ex.Message;
                }
                return result;
        }

        /// <summary>
        /// 打印
        /// </summary>
        /// <param name="BillUsedID"></param>
        public String PrintInvoice(long BillUsedID)
        {
            // Prints an invoice that was already issued. Seller settings, invoice number, invoice
            // code and DZTaxType all come from t.GetHouseTaxSetting for this BillUsedID. The
            // method returns "200" on success and the platform's or the exception's message
            // otherwise, so callers must compare the string with "200".
            ElectronicInvResult result2Bill = new ElectronicInvResult();
            HouseTaxInfo hti = new HouseTaxInfo();
            hti = t.GetHouseTaxSetting(BillUsedID);
            string AppKey = hti.AppKey;
            string AppID = hti.AppID;

            SystemParamValue param = new SystemParamValue();
            if (string.IsNullOrEmpty(AppKey))
            {
                AppKey = param.getParamValue("3035200605", "7");
            }
            if (string.IsNullOrEmpty(AppID))
            {
                AppID = param.getParamValue("3035200605", "6");
            }
            // The terminal number falls back in the same order as in PostBillInfoSL: per-user
            // value, then settings, then parameter "18".
            String MachineNo = t.GetBW_BillCode(SystemUsers.UserID);
            if (string.IsNullOrEmpty(MachineNo))
            {
                MachineNo = hti.InvoiceTerminalCode;
            }
            if (string.IsNullOrEmpty(MachineNo))
            {
                MachineNo = param.getParamValue("3035200605", "18");
            }
            String AddressUrl = param.getParamValue("3035200605", "2");//请求发票开票平台的地址

            String t_time = t.ConvertDataTimeToLong(DateTime.Now).ToString();
            String t_token = Util.MD5_32(AppID + AppKey + t_time).ToLower();

            try
            {
                // A DZTaxType of 3 sends "0", and any other value sends "2".
                String invType = hti.DZTaxType == 3 ? "0" : "2";
                InvoicePrintRequest ipr = new InvoicePrintRequest();
                ipr.appID = AppID;
                ipr.time = t_time;
                ipr.token = t_token;
                ipr.sellName = hti.CompanyName;
                ipr.sellTaxNo = hti.TaxNo;
                ipr.sellMachineNo = MachineNo;
                ipr.invType = invType;
                // The number and code identify the invoice on the platform, so the settings lookup
                // must have found the issued bill for this BillUsedID.
                ipr.invNo = hti.BillNum;
                ipr.invCode = hti.BillCode;
                ipr.printType = "0";//1：直接打印 0：弹出确认打印窗口
                ipr.confirmWin = "0";//确认窗口  1：是  0：否

                string jsonString = JsonConvert.SerializeObject(ipr);

                dbLog.LogMessage("纸质发票打印请求:" + jsonString);
                t.InsertSystemLog("纸质发票打印请求:" + jsonString);


                // The print call uses parameter "2" as its base address.
                var StrResult = DoHttpPost.DoPostJson(jsonString, AddressUrl + "/api/cert/printInvoice.shtml");


                dbLog.LogMessage("纸质发票打印返回:" + StrResult);
                t.InsertSystemLog("纸质发票打印返回:" + StrResult);

                result2Bill = JsonConvert.DeserializeObject<ElectronicInvResult>(StrResult);
            }
            catch (Exception ex)
            {
                // The exception text stays on the same object whose code is checked below, so a
                // failure before deserialization returns that text.
                result2Bill.msg = ex.Message;
            }
            // A "200" code from the platform is returned as the string "200", and any other
            // outcome returns msg.
            if (result2Bill.code == "200")
            {
                return "200";
            }
            else
            {
                return result2Bill.msg;
            }
        }
        /// <summary>
        /// 作废
        /// </summary>
        /// <param name="BillUsedID"></param>
        public String CancelInvoice(long BillUsedID)
        {
            // Cancels an issued invoice, resolving credentials, terminal and invoice identity
            // exactly as PrintInvoice does and differing only in the request type and endpoint. It
            // returns "200" or an error message in the same way.
            ElectronicInvResult result2Bill = new ElectronicInvResult();
            HouseTaxInfo hti = new HouseTaxInfo();
            hti = t.GetHouseTaxSetting(BillUsedID);
            string AppKey = hti.AppKey;
            string AppID = hti.AppID;

            SystemParamValue param = new SystemParamValue();
            if (string.IsNullOrEmpty(AppKey))
            {
                AppKey = param.getParamValue("3035200605", "7");
            }
            if (string.IsNullOrEmpty(AppID))
            {
                AppID = param.getParamValue("3035200605", "6");
            }

            String MachineNo = t.GetBW_BillCode(SystemUsers.UserID);
            if (string.IsNullOrEmpty(MachineNo))
            {
                MachineNo = hti.InvoiceTerminalCode;
            }
            if (string.IsNullOrEmpty(MachineNo))
            {
                MachineNo = param.getParamValue("3035200605", "18");
            }
            String AddressUrl = param.getParamValue("3035200605", "2");//请求发票开票平台的地址

            String t_time = t.ConvertDataTimeToLong(DateTime.Now).ToString();
            String t_token = Util.MD5_32(AppID + AppKey + t_time).ToLower();

            try
            {
                // The type is chosen the same way as in PrintInvoice: DZTaxType 3 gives "0",
                // anything else "2".
                String invType = hti.DZTaxType == 3 ? "0" : "2";
                InvoiceCancelRequest icr = new InvoiceCancelRequest();
                icr.appID = AppID;
                icr.time = t_time;
                icr.token = t_token;
                icr.sellName = hti.CompanyName;
                icr.sellTaxNo = hti.TaxNo;
                icr.sellMachineNo = MachineNo;
                icr.invType = invType;
                icr.invNo = hti.BillNum;
                icr.invCode = hti.BillCode;


                string jsonString = JsonConvert.SerializeObject(icr);

                dbLog.LogMessage("纸质发票作废请求:" + jsonString);
                t.InsertSystemLog("纸质发票作废请求:" + jsonString);


                // The cancel call also uses the parameter "2" base address.
                var StrResult = DoHttpPost.DoPostJson(jsonString, AddressUrl + "/api/invoice/cancelInvoice.shtml");


                dbLog.LogMessage("纸质发票作废返回:" + StrResult);
                t.InsertSystemLog("纸质发票作废返回:" + StrResult);

                result2Bill = JsonConvert.DeserializeObject<ElectronicInvResult>(StrResult);
            }
            catch (Exception ex)
            {
                result2Bill.msg = ex.Message;
            }
            // The outcome is reported as a string, like PrintInvoice, and nothing local is updated
            // here.
            if (result2Bill.code == "200")
            {
                return "200";
            }
            else
            {
                return result2Bill.msg;
            }
        }

        /// <summary>
        /// 按小区获取发票抬头，纳税人识别号
        /// </summary>
        /// <param name="PrecinctID"></param>
        /// <returns></returns>
        private HouseTaxInfo GetHouseTaxSettingP(long PrecinctID)
        {
            // Reads the seller tax settings and the precinct's operator names by following tax
            // setting, then department, then house record where the house id equals PrecinctID.
            // Only the first row is read. When no row matches, the returned object keeps its
            // defaults and callers fall back to the system parameters for AppKey and AppID.
            StringBuilder sbSql = new StringBuilder();
            ParameterList pl = new ParameterList();
            // The long id is bound as a VarChar parameter and is also echoed back as the
            // PrecinctID column.
            pl.addParameter("@PrecinctID", SqlDbType.VarChar, 0, PrecinctID);
            sbSql.AppendLine(@"SELECT DISTINCT @PrecinctID AS PrecinctID,a.CompanyName,RTRIM(LTRIM(a.TaxNo)) AS TaxNo,a.Address,a.LinkPhone,a.BankName,a.BankNo,a.AppIPAddress,a.AppID,a.AppKey,a.AppDepartment ");
            sbSql.AppendLine(@",h.KPRUserName,h.SKRUserName,h.FHRUserName FROM dbo.Wygl_System_TaxSetting a WITH(NOLOCK)");
            sbSql.AppendLine(@"INNER JOIN dbo.System_Department b WITH(NOLOCK) ON a.DepartmentID=b.DepartmentID");
            sbSql.AppendLine(@"INNER JOIN dbo.CRM_HouseInfo h WITH(NOLOCK) ON h.DepartmentID=b.ID");
            sbSql.AppendLine(@"WHERE h.id=@PrecinctID");

            DataTable dt = new DataTable();
            // This runs on the default connection. The overload taking a SqlConnection is used
            // when another database is needed.
            DataSource.Query(sbSql.ToString(), pl, dt);
            HouseTaxInfo hi = new HouseTaxInfo();
            if (dt.Rows.Count > 0)
            {
                hi.PrecinctID = PublicFuction.CNullToInt64(dt.Rows[0]["PrecinctID"]);
                hi.CompanyName = PublicFuction.CNullToStr(dt.Rows[0]["CompanyName"]);
                hi.TaxNo = PublicFuction.CNullToStr(dt.Rows[0]["TaxNo"]);
                hi.Address = PublicFuction.CNullToStr(dt.Rows[0]["Address"]);
                hi.LinkPhone = PublicFuction.CNullToStr(dt.Rows[0]["LinkPhone"]);
                hi.BankName = PublicFuction.CNullToStr(dt.Rows[0]["BankName"]);
                hi.BankNo = PublicFuction.CNullToStr(dt.Rows[0]["BankNo"]);
                hi.AppIPAddress = PublicFuction.CNullToStr(dt.Rows[0]["AppIPAddress"]);
                hi.AppID = PublicFuction.CNullToStr(dt.Rows[0]["AppID"]);
                hi.AppKey = PublicFuction.CNullToStr(dt.Rows[0]["AppKey"]);
                hi.KPRUserName = PublicFuction.CNullToStr(dt.Rows[0]["KPRUserName"]);
                hi.FHRUserName = PublicFuction.CNullToStr(dt.Rows[0]["FHRUserName"]);
                hi.SKRUserName = PublicFuction.CNullToStr(dt.Rows[0]["SKRUserName"]);
            }

            return hi;
        }

        /// <summary>
        /// 按票据获取发票抬头，纳税人识别号
        /// </summary>
        /// <param name="BillUsedID"></param>
        /// <returns></returns>
        private HouseTaxInfo GetHouseTaxSetting(long BillUsedID)
        {
            // Finds the precinct, invoice number and code, date, amount and DZTaxType for an
            // issued bill. It looks first through charge payments and, if that finds no precinct,
            // through prepayment details, then returns the tax settings of that precinct. Only the
            // seller and credential columns are copied into the result, which is all FPCFDZDZPT
            // uses.
            StringBuilder sbSql = new StringBuilder();
            sbSql.AppendLine("DECLARE @PrecinctID BIGINT ");
            sbSql.AppendLine("DECLARE @BillNum varchar(100) ");
            sbSql.AppendLine("DECLARE @BillCode varchar(100) ");
            sbSql.AppendLine("DECLARE @BillDate varchar(100) ");
            sbSql.AppendLine("DECLARE @BillFund decimal(18,2) ");
            sbSql.AppendLine("DECLARE @DZTaxType int ");
            sbSql.AppendLine("SELECT TOP 1 @PrecinctID=a.PrecinctID,@BillNum=b.BillNum,@BillCode=b.BillCode,@BillDate=d.BillDate,@BillFund=b.BillFund,@DZTaxType=s.DZTaxType  FROM dbo.Wygl_Charge_ChargePayment a WITH(NOLOCK) ");
            sbSql.AppendLine(" inner join bill_billused b with(nolock) on a.Billno=b.BillNum and a.billtype=b.billtype and a.billcode=b.billcode ");
            sbSql.AppendLine(" inner join Bill_BillBookSerailRule s with(nolock) on s.BillType=b.BillType  ");
            sbSql.AppendLine(" left join Bill_DzBillInfo d with(nolock) on b.BillOrderNo=d.OrderNo  WHERE b.ID=" + BillUsedID);
            // The second lookup runs only when the first left @PrecinctID null or 0, so a bill
            // found among charge payments never reaches the prepayment branch.
            sbSql.AppendLine("if isnull(@PrecinctID,0)=0  ");
            sbSql.AppendLine("SELECT TOP 1 @PrecinctID=a.PrecinctID,@BillNum=b.BillNum,@BillCode=b.BillCode,@BillDate=d.BillDate,@BillFund=b.BillFund,@DZTaxType=s.DZTaxType  FROM dbo.Wygl_Charge_PrePaymentDetail a WITH(NOLOCK) ");
            sbSql.AppendLine(" inner join bill_billused b with(nolock) on a.BillNum=b.BillNum and a.billtype=b.billtype and a.billcode=b.billcode ");
            sbSql.AppendLine(" inner join Bill_BillBookSerailRule s with(nolock) on s.BillType=b.BillType  ");
            sbSql.AppendLine(" left join Bill_DzBillInfo d with(nolock) on b.BillOrderNo=d.OrderNo  WHERE b.ID=" + BillUsedID);
            sbSql.AppendLine(@"SELECT DISTINCT @PrecinctID AS PrecinctID,@BillNum as BillNum,@BillCode as BillCode,@BillDate as BillDate,@BillFund as BillFund,a.CompanyName,RTRIM(LTRIM(a.TaxNo)) AS TaxNo,a.Address,a.LinkPhone,a.BankName,a.BankNo,a.AppIPAddress,a.AppID,a.AppKey ");
            sbSql.AppendLine(@",a.UserName,a.Password,a.UserSalt,a.InvoiceTerminalCode,@DZTaxType as DZTaxType FROM dbo.Wygl_System_TaxSetting a WITH(NOLOCK)");
            sbSql.AppendLine(@"INNER JOIN dbo.System_Department b WITH(NOLOCK) ON a.DepartmentID=b.DepartmentID");
            sbSql.AppendLine(@"INNER JOIN dbo.CRM_HouseInfo h WITH(NOLOCK) ON h.DepartmentID=b.ID");
            sbSql.AppendLine(@"WHERE h.id=@PrecinctID");


            DataTable dt = new DataTable();
            // No parameter list is passed because BillUsedID, a long, is written straight into the
            // SQL text.
            DataSource.Query(sbSql.ToString(), (ParameterList)null, dt);
            HouseTaxInfo hi = new HouseTaxInfo();
            // Columns such as BillNum, BillCode, DZTaxType and InvoiceTerminalCode are selected
            // but not copied, so they keep their defaults on the returned object.
            if (dt.Rows.Count > 0)
            {
                hi.PrecinctID = PublicFuction.CNullToInt64(dt.Rows[0]["PrecinctID"]);
                hi.CompanyName = PublicFuction.CNullToStr(dt.Rows[0]["CompanyName"]);
                hi.TaxNo = PublicFuction.CNullToStr(dt.Rows[0]["TaxNo"]);
                hi.Address = PublicFuction.CNullToStr(dt.Rows[0]["Address"]);
                hi.LinkPhone = PublicFuction.CNullToStr(dt.Rows[0]["LinkPhone"]);
                hi.BankName = PublicFuction.CNullToStr(dt.Rows[0]["BankName"]);
                hi.BankNo = PublicFuction.CNullToStr(dt.Rows[0]["BankNo"]);
                hi.AppIPAddress = PublicFuction.CNullToStr(dt.Rows[0]["AppIPAddress"]);
                hi.AppID = PublicFuction.CNullToStr(dt.Rows[0]["AppID"]);
                hi.AppKey = PublicFuction.CNullToStr(dt.Rows[0]["AppKey"]);
            }

            return hi;
        }



        /// <summary>
        /// Same query and field mapping as GetHouseTaxSettingP(long), run through the caller's
        /// connection so that routed databases can be read.
        /// </summary>
        private HouseTaxInfo GetHouseTaxSettingP(long PrecinctID, SqlConnection cnn)
        {
            StringBuilder sbSql = new StringBuilder();
            ParameterList pl = new ParameterList();
            pl.addParameter("@PrecinctID", SqlDbType.VarChar, 0, PrecinctID);
            sbSql.AppendLine(@"SELECT DISTINCT @PrecinctID AS PrecinctID,a.CompanyName,RTRIM(LTRIM(a.TaxNo)) AS TaxNo,a.Address,a.LinkPhone,a.BankName,a.BankNo,a.AppIPAddress,a.AppID,a.AppKey,a.AppDepartment ");
            sbSql.AppendLine(@",h.KPRUserName,h.SKRUserName,h.FHRUserName FROM dbo.Wygl_System_TaxSetting a WITH(NOLOCK)");
            sbSql.AppendLine(@"INNER JOIN dbo.System_Department b WITH(NOLOCK) ON a.DepartmentID=b.DepartmentID");
            sbSql.AppendLine(@"INNER JOIN dbo.CRM_HouseInfo h WITH(NOLOCK) ON h.DepartmentID=b.ID");
            sbSql.AppendLine(@"WHERE h.id=@PrecinctID");

            DataTable dt = new DataTable();
            DataSource.Query(cnn, sbSql.ToString(), pl, dt);
            HouseTaxInfo hi = new HouseTaxInfo();
            if (dt.Rows.Count > 0)
            {
                hi.PrecinctID = PublicFuction.CNullToInt64(dt.Rows[0]["PrecinctID"]);
                hi.CompanyName = PublicFuction.CNullToStr(dt.Rows[0]["CompanyName"]);
                hi.TaxNo = PublicFuction.CNullToStr(dt.Rows[0]["TaxNo"]);
                hi.Address = PublicFuction.CNullToStr(dt.Rows[0]["Address"]);
                hi.LinkPhone = PublicFuction.CNullToStr(dt.Rows[0]["LinkPhone"]);
                hi.BankName = PublicFuction.CNullToStr(dt.Rows[0]["BankName"]);
                hi.BankNo = PublicFuction.CNullToStr(dt.Rows[0]["BankNo"]);
                hi.AppIPAddress = PublicFuction.CNullToStr(dt.Rows[0]["AppIPAddress"]);
                hi.AppID = PublicFuction.CNullToStr(dt.Rows[0]["AppID"]);
                hi.AppKey = PublicFuction.CNullToStr(dt.Rows[0]["AppKey"]);
                hi.KPRUserName = PublicFuction.CNullToStr(dt.Rows[0]["KPRUserName"]);
                hi.FHRUserName = PublicFuction.CNullToStr(dt.Rows[0]["FHRUserName"]);
                hi.SKRUserName = PublicFuction.CNullToStr(dt.Rows[0]["SKRUserName"]);
            }
            return hi;
        }

        /// <summary>
        /// 获取电子发票版式文件地址
        /// </summary>
        /// <param name="Fpqqlsh"></param>
        /// <returns></returns>
        public String FPCFDZDZPT(String Fpqqlsh, long BillUsedID)
        {
            // Returns the layout file URL for an issued electronic invoice by resending the result
            // request with its original serial number. Credentials and seller fields come from
            // this class's own GetHouseTaxSetting(long). A non-"200" answer throws with the
            // platform's message, and HTTP or JSON errors also reach the caller because there is
            // no try block.
            string downLoadUrl = "";
            SystemParamValue param = new SystemParamValue();
            String AddressUrl = param.getParamValue("3035200605", "5");//请求电子发票开票平台的地址
            String result = "";
            InvoicePdfResult result2Bill = new InvoicePdfResult();

            HouseTaxInfo hti = new HouseTaxInfo();
            // This calls the private lookup in this class, not the PublicTools one used by
            // PrintInvoice and CancelInvoice.
            hti = GetHouseTaxSetting(BillUsedID);
            string AppKey = hti.AppKey;
            string AppID = hti.AppID;
            if (string.IsNullOrEmpty(AppKey))
            {
                AppKey = param.getParamValue("3035200605", "7");
            }
            if (string.IsNullOrEmpty(AppID))
            {
                AppID = param.getParamValue("3035200605", "6");
            }
            String t_time = t.ConvertDataTimeToLong(DateTime.Now).ToString();
            // A fresh timestamp and token are made for each call, so the original issue token is
            // not needed.
            String t_token = Util.MD5_32(AppID + AppKey + t_time).ToLower();

            InvoicePdfResultRequest gpr = new InvoicePdfResultRequest();
            gpr.appID = AppID;
            gpr.time = t_time;
            gpr.token = t_token;
            gpr.billGuid = Fpqqlsh;
            gpr.sellName = hti.CompanyName;
            gpr.sellTaxNo = hti.TaxNo;
            result = JsonConvert.SerializeObject(gpr);
            dbLog.LogMessage("电子发票获取开票结果:" + result);
            t.InsertSystemLog("电子发票获取开票结果:" + result);


            var strResult = DoHttpPost.DoPostJson(result, AddressUrl + "/api/invoice/getInvoiceResult.shtml");


            dbLog.LogMessage("电子发票开票返回:" + strResult);
            t.InsertSystemLog("电子发票开票返回:" + strResult);

            result2Bill = JsonConvert.DeserializeObject<InvoicePdfResult>(strResult);
            // Only a "200" code yields a URL. Any other code becomes an exception carrying the
            // platform's msg, so callers must catch it.
            if (result2Bill.code == "200")
            {
                downLoadUrl = result2Bill.objects.pdfUrl;
            }
            else
            {
                throw new Exception(result2Bill.msg);
            }
            return downLoadUrl;
        }

    }
}
