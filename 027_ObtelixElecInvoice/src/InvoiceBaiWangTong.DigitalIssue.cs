/*
 * Builds a fully digital electronic invoice request from a set of payment or pre-payment records,
 * submits it, and polls for the asynchronous result. Bill lines come from the
 * Charge_Bill_DisplayForDZFP procedure, run on a sub-database connection when DBID > 1. Each row
 * becomes a request line item (fyxmList) and a BillDetail, and the rows are summed into untaxed,
 * tax and total amounts and rendered into a remark through a template. A pending bill record is
 * saved before the request is posted through PostInvoiceQ. After an accepted issue response, the
 * method queries the task result once and then polls up to seven more times, saving the bill again
 * on success and returning the invoice number and PDF URL. Exceptions raised inside the main try
 * are caught and returned as ReturnCode 100, and the saved bill is marked failed unless the
 * only-create-xml parameter is nonzero.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using COSystemLib.Base;

namespace Obtelix.ElecInvoice
{
    public partial class InvoiceBaiWangTong
    {
        /// <summary>
        /// Setup failures before the try block are thrown to the caller: missing URL or key
        /// parameters, and failures while reading the house tax settings. Failures after that point
        /// are returned in the DZFPResponse. If the stored procedure reports Code &lt;= 0, or the
        /// issue response carries an accepted code other than "0" or "060000", the method returns a
        /// response with no fields set here.
        /// </summary>
        public DZFPResponse PostQDZFPBillInfoCxfServerKp(string FPQQLSH, string billTitle, string paymentIDs, string preIDs, string SessionID, Int32 DBID, Int32 InvType, string spdetails = "", string reasonType = "")
        {
            // A non-empty YFPHM field sends the whole call, with the same arguments, to the HC
            // variant, and none of the code below runs.
            if (COSystemLib.Base.PublicFuction.CNullToStr(YFPHM) != "") {
                return PostQDZFPBillInfoCxfServerKpHC(FPQQLSH, billTitle, paymentIDs, preIDs, SessionID, DBID, InvType, spdetails, reasonType);
            }
            string lsYFPDM = "";
            string lsYFPHM = "";
            // reasonType is expected as "code|number". For example, "123|456" gives "123" and
            // "456". For "123" with no '|', index [1] throws, and the catch keeps "123" as the
            // code and leaves the number empty.
            try {
              lsYFPDM = reasonType.Split('|')[0];
              lsYFPHM = reasonType.Split('|')[1];
            } catch {
              lsYFPDM = reasonType;
              lsYFPHM = "";
            }
            // This code is sent as fplxdm in the issue request and reused as bsrysfzjhm and fplxdm
            // in the later queries. Any InvType above 4 selects the other code.
            string BusinessFPLXDM = "82";
            // Sent as the businessCode of the issue request and again as interfaceType when
            // polling that request's task.
            string BusinessInterfaceType = "invoiceOpening";
            if (InvType > 4) {
              BusinessFPLXDM = "81";
            }

            object oLock = new object();
            List<BillDetail> lstBillDetail = new List<BillDetail>();
            COSystemLib.Ado.SystemParamValue pvalue = new COSystemLib.Ado.SystemParamValue();

            // Entries of parameter group 30350261 supply the service URL (index 1), platform
            // public key (index 2) and client private key (index 3).
            string Url = pvalue.getParamValue("30350261", "1");
            // When this is 0, the catch block marks the saved bill as failed through DoFailDzBill;
            // any other value skips that step.
            Int32 OnlyCreateXml = COSystemLib.Base.PublicFuction.CNullToInt(pvalue.getParamValue("303534099", "1"));
            // A value of "1" sets gfxxconfirm to "0" in the request; otherwise it stays empty.
            string FPGSType = COSystemLib.Base.PublicFuction.CNullToStr(pvalue.getParamValue("30350206", "1"));

            // These checks sit outside the try block, so a missing setting throws out of the
            // method instead of producing a ReturnCode 100 response.
            if (string.IsNullOrEmpty(Url)) {
                throw new Exception("未设置税控电子开票服务器IP地址");
            }

            string spsmjhwcBz = "";
            string clientPrivateKey = pvalue.getParamValue("30350261", "3");
            string platePublicKey = pvalue.getParamValue("30350261", "2");
            // This parameter must be non-empty to pass the check below, but the value later passed
            // to PostInvoiceQ is monthinfo.Password.
            string integratorTaxCode = pvalue.getParamValue("3035200605", "10");

            if (string.IsNullOrEmpty(clientPrivateKey)) {
                throw new Exception("未设置税控电子开票服务器应用ID对应【应用私钥】");
            }
            if (string.IsNullOrEmpty(platePublicKey)) {
                throw new Exception("未设置税控电子开票服务器应用秘钥对应【平台公钥】");
            }
            if (string.IsNullOrEmpty(integratorTaxCode)) {
                throw new Exception("未设置第三方平台编码对应【企业代码】");
            }

            DZFPResponse dzpr = new DZFPResponse();
            HouseTaxInfo monthinfo = new HouseTaxInfo();
            // Seller settings are looked up by preIDs when paymentIDs is empty, otherwise by
            // paymentIDs. That matches how the stored procedure and SaveDzBillInfo receive both
            // lists.
            if (COSystemLib.Base.PublicFuction.CNullToStr(paymentIDs) == "") {
                monthinfo = t.GetHouseTaxSetting2(preIDs, DBID);
            }
            else {
                monthinfo = t.GetHouseTaxSetting(paymentIDs, DBID);
            }
            // From here on the integrator code sent with every PostInvoiceQ call is the password
            // from the seller settings.
            integratorTaxCode = monthinfo.Password;

            // Sign multiplier for amounts and quantities. It becomes -1 at the first row with a
            // negative BillFund and stays -1 for that row and every later row, while rows already
            // processed keep sign 1.
            Int32 selPayment4 = 1;
            string remarkBz = "";
            // Running totals over all rows: jshjs is untaxed plus tax, bhsjes is untaxed, sejes is
            // tax. Each is signed by selPayment4 at the time the row is read.
            decimal jshjs = 0;
            decimal bhsjes = 0;
            decimal sejes = 0;
            Int32 jse = 0;
            // Remark template holding bracketed placeholders, copied and filled in once per row
            // below.
            string Tax = COSystemLib.Base.PublicFuction.CNullToStr(pvalue.getParamValue("303534090", "1"));
            // Stays 0 until the pending bill is saved, so failures before that point pass 0 to
            // DoFailDzBill.
            long billid = 0;
            try {
                System.Data.DataTable dt = new System.Data.DataTable();
                COSystemLib.Base.ReturnCode result = new COSystemLib.Base.ReturnCode();
                COSystemLib.Base.ParameterList PS = new COSystemLib.Base.ParameterList();
                PS.addParameter("@PaymentIDs", System.Data.SqlDbType.VarChar, 0, paymentIDs);
                PS.addParameter("@SessionID", System.Data.SqlDbType.VarChar, 1000, SessionID);
                PS.addParameter("@PreIDs", System.Data.SqlDbType.VarChar, 0, preIDs);
                PS.addParameter("@spdetails", System.Data.SqlDbType.VarChar, 0, spdetails);
                PS.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, COSystemLib.Ado.SystemUsers.UserID);
                // DBID 0 or 1 uses the default connection. Higher values use a decrypted
                // per-database connection string.
                if (DBID > 1) {
                    string hxstr = t.SubConnStringRouteByDBID(DBID);
                    System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(COSystemLib.Base.PublicFuction.Decrypt(hxstr));
                    result = COSystemLib.DataSource.RunProc(conn, "Charge_Bill_DisplayForDZFP", PS, dt);
                }
                else {
                    result = COSystemLib.DataSource.RunProc("Charge_Bill_DisplayForDZFP", PS, dt);
                }
                string CalcStartDate = "";
                string CalcEndDate = "";
                string bdcdz = "";
                string bdcxxdz = "";
                Int32 bdcf = 0;
                // Only a positive procedure result builds and sends a request; otherwise control
                // drops to the final return.
                if (result.Code > 0) {
                    List<fyxmList> fyxmls = new List<fyxmList>();
                    // A value of 0 drops the CalcDate suffix from the line item name for every
                    // row.
                    Int32 selPayment3 = t.IsShowCalc2();
                    for (Int32 g = 0; g < dt.Rows.Count; g++) {
                        // Only the first row supplies the calculation period and the property
                        // addresses used in the property service block.
                        if (g == 0) {
                            CalcStartDate = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[g]["NCalcStartDate"]);
                            CalcEndDate = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[g]["NCalcEndDate"]);
                            bdcdz = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[g]["bdcdz"]);
                            bdcxxdz = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[g]["bdcxxdz"]);
                        }
                        // A single row with IsBdc above 1 is enough to attach the property service
                        // block to the request.
                        if (COSystemLib.Base.PublicFuction.CNullToInt(dt.Rows[g]["IsBdc"]) > 1) 
                        {
                            bdcf = 1;

                        }
                        System.Data.DataRow ddr = dt.Rows[g];
                        fyxmList fy = new fyxmList();
                        decimal BillFund = COSystemLib.Base.PublicFuction.CNullToDec(ddr["BillFund"]);
                        if (BillFund > 0 && (COSystemLib.Base.PublicFuction.CNullToStr(YFPHM)) != "") {
                            BillFund = 0 - BillFund;
                        }
                        // A negative fund flips the sign multiplier for this and all later rows.
                        if (BillFund < 0) {
                            selPayment4 = -1;
                            jse = 1;
                        }
                        // The PeriodCnt column is used as the line quantity, and the PriceUnit
                        // column is used as the unit text.
                        decimal PriceUnit = COSystemLib.Base.PublicFuction.CNullToDec(ddr["PeriodCnt"]);
                        string itemunit = COSystemLib.Base.PublicFuction.CNullToStr(ddr["PriceUnit"]);
                        // TaxRate is stored as a percentage, for example 13 gives "0.13" and 0
                        // gives "0.00", which the next check turns into "0".
                        string itemtax = (COSystemLib.Base.PublicFuction.CNullToDec(ddr["TaxRate"]) / 100).ToString("0.00");
                        Int32 Lslbs = COSystemLib.Base.PublicFuction.CNullToInt(ddr["Lslbs"]);
                        Int32 TaxPre = COSystemLib.Base.PublicFuction.CNullToInt(ddr["TaxPre"]);
                        string TaxPreCon = COSystemLib.Base.PublicFuction.CNullToStr(ddr["TaxPreCon"]);
                        if (itemtax == "0.00") {
                            itemtax = "0";
                        }
                        // Signed tax-inclusive line amount, for example untaxed 100 plus tax 6
                        // gives "106.00", or "-106.00" once the multiplier is -1.
                        string itemAmount = ((COSystemLib.Base.PublicFuction.CNullToDec(ddr["NotTaxAmount"]) + COSystemLib.Base.PublicFuction.CNullToDec(ddr["TaxAmount"])) * selPayment4).ToString("0.00");
                        // Unit price is the unsigned tax-inclusive amount divided by quantity,
                        // rounded to 6 places. For example, 106 / 3 gives 35.333333. A zero
                        // PeriodCnt throws a divide-by-zero, which the catch turns into ReturnCode
                        // 100.
                        string itemname = Math.Round((COSystemLib.Base.PublicFuction.CNullToDec(ddr["NotTaxAmount"]) + COSystemLib.Base.PublicFuction.CNullToDec(ddr["TaxAmount"])) / PriceUnit, 6).ToString();
                        // The item name is ChargeItemName plus CalcDate. It falls back to the bare
                        // name when selPayment3 is 0 or the row's CalcDate is "-".
                        string shfgm = COSystemLib.Base.PublicFuction.CNullToStr(ddr["ChargeItemName"]) + COSystemLib.Base.PublicFuction.CNullToStr(ddr["CalcDate"]);
                        bhsjes += COSystemLib.Base.PublicFuction.CNullToDec(ddr["NotTaxAmount"]) * selPayment4;
                        sejes += COSystemLib.Base.PublicFuction.CNullToDec(ddr["TaxAmount"]) * selPayment4;
                        jshjs += COSystemLib.Base.PublicFuction.CNullToDec(ddr["NotTaxAmount"]) * selPayment4 + COSystemLib.Base.PublicFuction.CNullToDec(ddr["TaxAmount"]) * selPayment4;
                        if (selPayment3 == 0) {
                            shfgm = COSystemLib.Base.PublicFuction.CNullToStr(ddr["ChargeItemName"]);
                        }
                        if (COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[g]["CalcDate"]) == "-") {
                            shfgm = COSystemLib.Base.PublicFuction.CNullToStr(ddr["ChargeItemName"]);
                        }

                        // xh is the 1-based row position, so line items keep the procedure's row
                        // order.
                        fy.xh = (g + 1).ToString();
                        fy.fphxz = "0";
                        fy.xmmc = shfgm;
                        fy.ggxh = COSystemLib.Base.PublicFuction.CNullToStr(ddr["GGXH"]);
                        fy.dw = itemunit;
                        fy.je = itemAmount;
                        // A zero rate is sent as "0"; any other rate is sent as its two-decimal
                        // fraction string.
                        fy.slv = (COSystemLib.Base.PublicFuction.CNullToDec(itemtax) == 0 ? "0" : (itemtax));
                        // Signed quantity, for example 3 becomes "-3" on a negative invoice.
                        fy.spsl = (selPayment4 * PriceUnit).ToString();
                        fy.dj = itemname;
                        fy.se = (COSystemLib.Base.PublicFuction.CNullToDec(ddr["TaxAmount"]) * selPayment4).ToString("0.00");
                        fy.ssflbm = COSystemLib.Base.PublicFuction.CNullToStr(ddr["GoodsTaxNo"]);
                        fy.tdzsfsdm = "";
                        fy.zzstsgldm = "";
                        // Only rows marked with this collection method get the two special codes;
                        // all other rows send both fields empty.
                        if (COSystemLib.Base.PublicFuction.CNullToStr(ddr["ZZSTSGL"]) == "简易征收") {
                            fy.tdzsfsdm = "05";
                            fy.zzstsgldm = "01";
                        }

                        string variant = Tax;
                        // With a positive UseDegrees, the meter placeholder becomes the last,
                        // current and used readings. Otherwise the placeholder is removed together
                        // with one adjacent comma, trying the ",[仪表读数]" form first.
                        if (COSystemLib.Base.PublicFuction.CNullToDec(dt.Rows[g]["UseDegrees"]) > 0) {
                            string ReadStatus = "上期读数:" + COSystemLib.Base.PublicFuction.CNullToDec(dt.Rows[g]["LastReadDegree"]).ToString("0.00") + ",本期读数:" + COSystemLib.Base.PublicFuction.CNullToDec(dt.Rows[g]["CurrentReadDegree"]).ToString("0.00") + ",使用度数:" + COSystemLib.Base.PublicFuction.CNullToDec(dt.Rows[g]["UseDegrees"]).ToString("0.00");
                            variant = variant.Replace("[仪表读数]", ReadStatus);
                        } else {
                            if (variant.Contains(",[仪表读数]")) {
                                variant = variant.Replace(",[仪表读数]", "");
                            } else {
                                variant = variant.Replace("[仪表读数],", "");
                            }
                        }
                        // CalcDate is appended to the charge item text only when the template has
                        // no separate [计费周期] placeholder, so the period is not printed twice.
                        if (t.IsShowCalc(COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[g]["ChargeItem"])) == 1 && variant.Contains("[计费周期]") == false) {
                            variant = variant.Replace("[收费项目]", COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[g]["ChargeItemName"]) + COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[g]["CalcDate"]));
                        }
                        else
                        {
                            variant = variant.Replace("[收费项目]", COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[g]["ChargeItemName"]));
                        }
                        variant = variant.Replace("[计费周期]", COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[g]["CalcDate"]));
                        variant = variant.Replace("[单价]", "单价:" + COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[g]["Price"]));
                        variant = variant.Replace("[面积/用量]", "面积/用量:" + COSystemLib.Base.PublicFuction.CNullToDec(dt.Rows[g]["Amount"]).ToString("0.00"));
                        variant = variant.Replace("[面积]", "面积:" + COSystemLib.Base.PublicFuction.CNullToDec(dt.Rows[g]["Amount"]).ToString("0.00"));
                        // The amount text uses the raw BillFund from the row, not the amount
                        // signed by selPayment4.
                        variant = variant.Replace("[金额]", "金额:" + COSystemLib.Base.PublicFuction.CNullToDec(dt.Rows[g]["BillFund"]).ToString("0.00"));

                        // The property name placeholder survives only in the first row's text, so
                        // the replacement at the remark step inserts the property names once.
                        if (g > 0) {
                            variant = variant.Replace("[房产全称],", "");
                        }
                        // Each row's filled template is appended with a trailing ';', and the last
                        // one is trimmed before use.
                        spsmjhwcBz = spsmjhwcBz + variant + ";";
                        fyxmls.Add(fy);
                        // BillDetail records the same line with signed amounts. TaxRate stays a
                        // percentage here, and the details are saved only after the pending bill
                        // exists.
                        BillDetail tempBD = new BillDetail();
                        tempBD.GoodsTaxNo = COSystemLib.Base.PublicFuction.CNullToStr(ddr["GoodsTaxNo"]);
                        tempBD.SPMC = shfgm;
                        tempBD.XMDJ = itemname;
                        tempBD.XMSL = PriceUnit.ToString();
                        tempBD.NotTaxAmount = COSystemLib.Base.PublicFuction.CNullToDec(ddr["NotTaxAmount"]) * selPayment4;
                        tempBD.TaxAmount = COSystemLib.Base.PublicFuction.CNullToDec(ddr["TaxAmount"]) * selPayment4;
                        tempBD.TaxRate = COSystemLib.Base.PublicFuction.CNullToDec(ddr["TaxRate"]);
                        lstBillDetail.Add(tempBD);
                    }

                    // A positive Quota caps the absolute tax-inclusive total, and zero or below
                    // disables the cap. For example, a Quota of 10000 and a total of -12000
                    // throws, and the catch reports it.
                    if (monthinfo.Quota > 0) {
                        if (monthinfo.Quota < Math.Abs(jshjs)) {
                            throw new Exception("开具单笔电子发票金额最大不能超过" + monthinfo.Quota);
                        }
                    }
                    // The generated remark is used only for payment-based bills with no
                    // BillRemark. Otherwise BillRemark is used, with literal "\n" sequences turned
                    // into newlines and any other backslashes removed.
                    if ((COSystemLib.Base.PublicFuction.CNullToStr(paymentIDs) != "") && (COSystemLib.Base.PublicFuction.CNullToStr(BillRemark) == "")) {
                        if (spsmjhwcBz != "") {
                            spsmjhwcBz = spsmjhwcBz.Substring(0, spsmjhwcBz.Length - 1);
                        }
                        // The property name placeholder is replaced by the house names for the
                        // payments followed by ';'.
                        remarkBz = spsmjhwcBz.Replace("[房产全称],", t.GetHouseResNameList(paymentIDs, DBID) + ";");
                    }
                    else {
                        remarkBz = COSystemLib.Base.PublicFuction.CNullToStr(BillRemark);
                        remarkBz = remarkBz.Replace("\\n", "\n"); remarkBz = remarkBz.Replace("\\", "");
                    }
                    // On a negative invoice, the whole remark is replaced by a reference to the
                    // YFPDM and YFPHM fields, discarding the text built above.
                    if (selPayment4 == -1) {
                        remarkBz = "对应正数发票代码:" + COSystemLib.Base.PublicFuction.CNullToStr(YFPDM) + "号码:" + COSystemLib.Base.PublicFuction.CNullToStr(YFPHM);
                    }
                    // The remark is cut to its first 160 characters.
                    if (remarkBz.Length > 160) {
                        remarkBz = remarkBz.Substring(0, 160);
                    }
                    string acctName = "";
                    // The value is read as "name_account". For example, "BankA_6222" gives the
                    // name "BankA" and the account "6222". Without a '_', the whole value is the
                    // account and the name stays empty, and parts after a second '_' are ignored.
                    string acctNo = CustomerBankAccount;
                    if (COSystemLib.Base.PublicFuction.CNullToStr(CustomerBankAccount) != "") {
                        string[] CustomerBankAccounts = CustomerBankAccount.Split('_');
                        if (CustomerBankAccounts.Length > 1) {
                            acctName = CustomerBankAccounts[0];
                            acctNo = CustomerBankAccounts[1];
                        }
                    }
                    InvoiceContentQ incq = new InvoiceContentQ();
                    incq.fplxdm = BusinessFPLXDM;//发票类型代码
                    // Each copy of FPQQLSH is right-padded with '0' to 16 characters and the two
                    // are joined. For example, "12345" gives "1234500000000000" twice, 32
                    // characters in all. Longer values are not cut, giving twice their length.
                    incq.fpqqlsh = (FPQQLSH.PadRight(16, '0') + FPQQLSH.PadRight(16, '0'));//发票请求唯一流水号    
                    incq.fyxmList = fyxmls;
                    incq.nsrsbh = monthinfo.TaxNo;//销方税号
                    incq.xsfdz = monthinfo.Address;//销方地址   
                    incq.xsfkhh = monthinfo.BankName;//销方银行开户行    
                    incq.xsflxdh = monthinfo.LinkPhone;//销方联系电话    
                    incq.xsfmc = monthinfo.CompanyName;//销方名称    
                    incq.xsfyhzh = monthinfo.BankNo;//销方银行账号    
                    incq.gfkhdh = COSystemLib.Base.PublicFuction.CNullToStr(MobilePhone);//接收方手机号
                    incq.gfkhyx = "";//接收方邮箱
                    incq.gmfdz = "";//购买方地址
                    incq.gmfkhh = acctName;//购买方开户行
                    incq.gmflxdh = "";//购方联系电话
                    incq.gmfmc = COSystemLib.Base.PublicFuction.CNullToStr(billTitle); //购买方名称    
                    incq.gmfnsrsbh = COSystemLib.Base.PublicFuction.CNullToStr(CustomerTaxCode);//购买方纳税人识别号
                    incq.gmfyhzh = acctNo;//购买方银行账号
                    incq.hsbz = "2";//含税标志2是含税，默认1不含税
                    incq.loginName = monthinfo.KprUserName1;
                    incq.tdyslxdm = "";  //应用类别 填码值 
                    incq.hjje = bhsjes.ToString("0.00");//合计金额    
                    incq.gfxxconfirm = "";//购方信息是否确认
                    incq.hjse = sejes.ToString("0.00");//合计税额    
                    incq.jshj = jshjs.ToString("0.00");//价税合计    
                    // The payee falls back to the logged-in user name when UserID > 0, and to
                    // "admin" otherwise. The reviewer on the next line follows the same rule.
                    incq.skr = COSystemLib.Base.PublicFuction.CNullToStr(SKRUserName) == "" ? (COSystemLib.Ado.SystemUsers.UserID > 0 ? COSystemLib.Ado.SystemUsers.UserName : "admin") : COSystemLib.Base.PublicFuction.CNullToStr(SKRUserName); //收款人    
                    incq.fhr = COSystemLib.Base.PublicFuction.CNullToStr(FHRUserName) == "" ? (COSystemLib.Ado.SystemUsers.UserID > 0 ? COSystemLib.Ado.SystemUsers.UserName : "admin") : COSystemLib.Base.PublicFuction.CNullToStr(FHRUserName); //复核人    
                    incq.bz = remarkBz;//备注
                    if (FPGSType == "1") {
                        incq.gfxxconfirm = "0";
                    }
                    // The property service block uses the first row's period and addresses, with
                    // fixed certificate text, no copy flag, and square metres as the area unit.
                    if (bdcf == 1) {
                        incq.tdyslxdm = "06";//应用类别 填码值 06-）不动产经营服务（不动产物业管理服务、不动产销售、不动产租赁服务）
                        Bdcfw bdcfw = new Bdcfw();
                        bdcfw.fwcqzshm = "无";
                        bdcfw.bdcdz = bdcdz;
                        bdcfw.bdcxxdz = bdcxxdz;
                        bdcfw.zlqq = CalcStartDate;
                        bdcfw.zlqz = CalcEndDate;
                        //房产证抄送标志 Y-抄送-N-不抄送
                        bdcfw.kdsbz = "N";
                        //计量单位
                        bdcfw.mjdw = "平方米";
                        Tdywxx tdywxx = new Tdywxx();
                        tdywxx.bdcfw = bdcfw;
                        incq.tdywxx = tdywxx;
                    }  
                    
                    // Wrapper pairing an interface code with its content object. PostInvoiceQ also
                    // receives the interface code as a separate argument.
                    taxControlEquipment tce = new taxControlEquipment();
                    tce.businessCode = BusinessInterfaceType;//接口类型码
                    tce.content = incq;

                    // Pending bill record saved before the service call, with empty issue date and
                    // status argument 0. Its id is needed by SaveBillDetail here and by
                    // DoFailDzBill in the catch.
                    billid = t.SaveDzBillInfo(monthinfo.PrecinctID, paymentIDs, preIDs, SessionID, billTitle, CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount, "", FPQQLSH, monthinfo.TaxNo, FPQQLSH, remarkBz, "", 0, DBID, InvType, "", "", "");
                    if (billid > 0) t.SaveBillDetail(lstBillDetail, billid, DBID);
                    
                    string responseBodyQ = PostInvoiceQ(Url, BusinessInterfaceType, clientPrivateKey, integratorTaxCode, platePublicKey, tce);
                    // Response normalization: quotes around embedded JSON objects are stripped and
                    // all backslashes removed, so that a nested message string parses as an
                    // object. For example, "message":"{\"code\":\"0\"}" becomes
                    // "message":{"code":"0"}.
                    responseBodyQ = responseBodyQ.Replace("\"{","{").Replace("}\"","}").Replace("\\","");
                    JObject joKp = JObject.Parse(responseBodyQ);
                    // Any secureCode other than "0000" aborts with a hint to check the local
                    // access service and its log.
                    if(PublicFuction.CNullToStr(joKp["secureCode"]) != "0000") {
                        throw new Exception("access.jar文件是否没有开启，如果开启了 请查看对应开启的log日志");
                    }
                    // These six codes are accepted and any other throws the service's messages
                    // text. Only "0" and "060000" carry a task to poll, so the others end at the
                    // final return.
                    if(PublicFuction.CNullToStr(joKp["message"]["code"]) != "0" 
                    && PublicFuction.CNullToStr(joKp["message"]["code"]) != "060000"
                    && PublicFuction.CNullToStr(joKp["message"]["code"]) != "T300" 
                    && PublicFuction.CNullToStr(joKp["message"]["code"]) != "T3000" 
                    && PublicFuction.CNullToStr(joKp["message"]["code"]) != "302" 
                    && PublicFuction.CNullToStr(joKp["message"]["code"]) != "DK1001")
                    {
                        throw new Exception(PublicFuction.CNullToStr(joKp["message"]["messages"]));
                    }
                    if (PublicFuction.CNullToStr(joKp["message"]["code"]) == "0" || PublicFuction.CNullToStr(joKp["message"]["code"]) == "060000")
                    {
                        // Task id of the asynchronous issue job, which the result query must echo
                        // back along with the original interface type.
                        string taskID = PublicFuction.CNullToStr(joKp["message"]["content"]["taskID"]);
                        
                        QueryAsyn qasyn = new QueryAsyn();
                        qasyn.nsrsbh = monthinfo.TaxNo;//销方税号
                        qasyn.bsrysfzjhm = BusinessFPLXDM;
                        qasyn.taskID = taskID;
                        qasyn.interfaceType = BusinessInterfaceType;
                        qasyn.loginName = monthinfo.KprUserName1;
                        
                        taxControlEquipment tcea = new taxControlEquipment();
                        tcea.businessCode = "queryAsynResult"; //接口类型码
                        tcea.content = qasyn;
                        
                        // The first result query is sent immediately without waiting.
                        string responseBodyQa = PostInvoiceQ(Url, "queryAsynResult", clientPrivateKey, integratorTaxCode, platePublicKey, tcea);
                        responseBodyQa = responseBodyQa.Replace("\"{","{").Replace("}\"","}").Replace("\\","");
                        JObject joKpA = JObject.Parse(responseBodyQa);
                        if(PublicFuction.CNullToStr(joKpA["secureCode"]) != "0000") {
                            throw new Exception("access.jar文件是否没有开启，如果开启了 请查看对应开启的log日志");
                        }
                        if(PublicFuction.CNullToStr(joKpA["message"]["code"]) != "0"
                        && PublicFuction.CNullToStr(joKpA["message"]["code"]) != "060000"
                        && PublicFuction.CNullToStr(joKpA["message"]["code"]) != "T300"
                        && PublicFuction.CNullToStr(joKpA["message"]["code"]) != "T3000"
                        && PublicFuction.CNullToStr(joKpA["message"]["code"]) != "302"
                        && PublicFuction.CNullToStr(joKpA["message"]["code"]) != "DK1001"
                        )	
                        {
                            throw new Exception(PublicFuction.CNullToStr(joKpA["message"]["messages"]));
                        }
                        
                        // Code "0" means the invoice was issued. The bill is saved again with the
                        // issue date and status 1. Other accepted codes fall through to the
                        // polling loop below.
                        if (PublicFuction.CNullToStr(joKpA["message"]["code"]) == "0") {
                            billid = t.SaveDzBillInfo(monthinfo.PrecinctID, paymentIDs, preIDs, SessionID, billTitle, CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount, FPQQLSH, FPQQLSH, monthinfo.TaxNo, "", remarkBz, PublicFuction.CNullToStr(joKpA["message"]["content"]["kprq"]), 1, DBID, InvType, "", "", "");
                            
                            dzpr.ReturnCode = 0;
                            dzpr.BillCode = "";
                            // BillCode is left empty, and both the image and PDF URLs take the
                            // same pdfUrl value.
                            dzpr.BillNum = PublicFuction.CNullToStr(joKpA["message"]["content"]["fphm"]);
                            dzpr.BillJPGUrl = PublicFuction.CNullToStr(joKpA["message"]["content"]["pdfUrl"]);
                            dzpr.BillPDFUrl = PublicFuction.CNullToStr(joKpA["message"]["content"]["pdfUrl"]);
                            // When no PDF URL came back and the company id matches, a separate
                            // download-URL request is made. Any failure in it still returns the
                            // issued invoice with ReturnCode 0.
                            if (PublicFuction.CNullToStr(dzpr.BillJPGUrl) == "" && new COSystemLib.Ado.SystemCompany().CompanyID == 186) {
                                try {
                                    DownLoadPDFQ qdpq = new DownLoadPDFQ();
                                    qdpq.nsrsbh = monthinfo.TaxNo;//销方税号
                                    qdpq.bsrysfzjhm = BusinessFPLXDM;
                                    qdpq.fphm = PublicFuction.CNullToStr(joKpA["message"]["content"]["fphm"]);
                                    
                                    // The issue date string is parsed and re-sent in
                                    // yyyyMMddHHmmss form.
                                    qdpq.kprq = PublicFuction.CNullToDate(joKpA["message"]["content"]["kprq"]).ToString("yyyyMMddHHmmss");
                                    qdpq.fplxdm = BusinessFPLXDM;
                                    qdpq.loginName = monthinfo.KprUserName1;
                                    qdpq.gjbq = "1";
                                    
                                    taxControlEquipment tceq = new taxControlEquipment();
                                    tceq.businessCode = "queryInvoiceDownloadUrl"; 
                                    tceq.content = qdpq;
                                    
                                    string responseBodyQq = PostInvoiceQ(Url, "queryInvoiceDownloadUrl", clientPrivateKey, integratorTaxCode, platePublicKey, tceq);
                                    responseBodyQq = responseBodyQq.Replace("\"{","{").Replace("}\"","}").Replace("\\","");
                                    JObject joKpQ = JObject.Parse(responseBodyQq);
                                    if(PublicFuction.CNullToStr(joKpQ["secureCode"]) != "0000") {
                                        throw new Exception("access.jar文件是否没有开启，如果开启了 请查看对应开启的log日志");
                                    }
                                    // This step accepts a narrower set of codes than the issue
                                    // request. A "T300" passes here but skips the task query
                                    // below, leaving the URL empty.
                                    if(PublicFuction.CNullToStr(joKpQ["message"]["code"]) != "0" 
                                    && PublicFuction.CNullToStr(joKpQ["message"]["code"]) != "060000"
                                    && PublicFuction.CNullToStr(joKpQ["message"]["code"]) != "T300" )	
                                    {
                                        throw new Exception(PublicFuction.CNullToStr(joKpQ["message"]["messages"]));
                                    }
                                    if(PublicFuction.CNullToStr(joKpQ["message"]["code"]) == "0" || PublicFuction.CNullToStr(joKpQ["message"]["code"]) == "060000") {
                                        string taskIDq = PublicFuction.CNullToStr(joKpQ["message"]["content"]["taskID"]);
                                        
                                        QueryAsyn qasynq = new QueryAsyn();
                                        qasynq.nsrsbh = monthinfo.TaxNo;//销方税号
                                        qasynq.bsrysfzjhm = BusinessFPLXDM;
                                        qasynq.taskID = taskIDq;
                                        qasynq.interfaceType = "queryInvoiceDownloadUrl";
                                        qasynq.loginName = monthinfo.KprUserName1;
                                        
                                        taxControlEquipment tceq2 = new taxControlEquipment();
                                        tceq2.businessCode = "queryAsynResult"; //接口类型码
                                        tceq2.content = qasynq;
                                        
                                        string responseBodyQq2 = PostInvoiceQ(Url, "queryAsynResult", clientPrivateKey, integratorTaxCode, platePublicKey, tceq2);
                                        responseBodyQq2 = responseBodyQq2.Replace("\"{","{").Replace("}\"","}").Replace("\\","");
                                        JObject joKpQ2 = JObject.Parse(responseBodyQq2);
                                        if(PublicFuction.CNullToStr(joKpQ2["secureCode"]) != "0000") {
                                            throw new Exception("access.jar文件是否没有开启，如果开启了 请查看对应开启的log日志");
                                        }
                                        // The download task result accepts only "0" or "060000".
                                        // "060000" goes to the retry loop.
                                        if(PublicFuction.CNullToStr(joKpQ2["message"]["code"]) != "0"
                                        && PublicFuction.CNullToStr(joKpQ2["message"]["code"]) != "060000"
                                        )	
                                        {
                                            throw new Exception(PublicFuction.CNullToStr(joKpQ2["message"]["messages"]));
                                        }
                                        
                                        if (PublicFuction.CNullToStr(joKpQ2["message"]["code"]) == "0") {
                                            dzpr.BillJPGUrl = PublicFuction.CNullToStr(joKpQ2["message"]["content"]["pdfUrl"]);
                                            dzpr.BillPDFUrl = PublicFuction.CNullToStr(joKpQ2["message"]["content"]["pdfUrl"]);
                                        } else {
                                            // Up to 12 more polls, sleeping 6, 7 … 17 seconds, 138
                                            // seconds in all. Non-success responses are not
                                            // treated as errors here, and the loop simply ends
                                            // without a URL.
                                            for (int i = 0; i < 12; i++) {
                                                System.Threading.Thread.Sleep((i + 6) * 1000);
                                                
                                                string responseBodyQqa = PostInvoiceQ(Url, "queryAsynResult", clientPrivateKey, integratorTaxCode, platePublicKey, tceq2);
                                                responseBodyQqa = responseBodyQqa.Replace("\"{","{").Replace("}\"","}").Replace("\\","");
                                                JObject joKpQA = JObject.Parse(responseBodyQqa);
                        
                                                if(PublicFuction.CNullToStr(joKpQA["secureCode"]) == "0000" && PublicFuction.CNullToStr(joKpQA["message"]["code"]) == "0") {
                                                    dzpr.BillJPGUrl = PublicFuction.CNullToStr(joKpQA["message"]["content"]["pdfUrl"]);
                                                    dzpr.BillPDFUrl = PublicFuction.CNullToStr(joKpQA["message"]["content"]["pdfUrl"]);
                                                    return dzpr;
                                                }
                                            }
                                        }
                                    }
                                }
                                catch (Exception) {
                                    // Failures while fetching the PDF URL do not undo the issued
                                    // invoice, so the response keeps ReturnCode 0 and its number.
                                    return dzpr;
                                }
                            }
                            
                            return dzpr;
                        }
                        // Reached when the first result query returned an accepted code other than
                        // "0". It polls up to 7 times with the same request, sleeping 6 to 12
                        // seconds, 63 seconds in all.
                        Int32 queryTimes = 0;
                        for (; queryTimes < 7; queryTimes++) {
                            System.Threading.Thread.Sleep((queryTimes + 6) * 1000);
                            
                            responseBodyQa = PostInvoiceQ(Url, "queryAsynResult", clientPrivateKey, integratorTaxCode, platePublicKey, tcea);
                            responseBodyQa = responseBodyQa.Replace("\"{","{").Replace("}\"","}").Replace("\\","");
                            joKpA = JObject.Parse(responseBodyQa);
                            // Unlike the download retries, each poll here checks both codes and
                            // throws on a rejected response, which the outer catch reports.
                            if(PublicFuction.CNullToStr(joKpA["secureCode"]) != "0000") {
                                throw new Exception("access.jar文件是否没有开启，如果开启了 请查看对应开启的log日志");
                            }
                            if(PublicFuction.CNullToStr(joKpA["message"]["code"]) != "0"
                            && PublicFuction.CNullToStr(joKpA["message"]["code"]) != "060000"
                            && PublicFuction.CNullToStr(joKpA["message"]["code"]) != "T300"
                            && PublicFuction.CNullToStr(joKpA["message"]["code"]) != "T3000"
                            && PublicFuction.CNullToStr(joKpA["message"]["code"]) != "302"
                            && PublicFuction.CNullToStr(joKpA["message"]["code"]) != "DK1001"
                            )	
                            {
                                throw new Exception(PublicFuction.CNullToStr(joKpA["message"]["messages"]));
                            }
                            
                            // A successful poll follows the same save-and-return path as an
                            // immediate success, including the PDF URL fallback.
                            if (PublicFuction.CNullToStr(joKpA["secureCode"]) == "0000" && PublicFuction.CNullToStr(joKpA["message"]["code"]) == "0") {
                                billid = t.SaveDzBillInfo(monthinfo.PrecinctID, paymentIDs, preIDs, SessionID, billTitle, CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount, FPQQLSH, FPQQLSH, monthinfo.TaxNo, "", remarkBz, PublicFuction.CNullToStr(joKpA["message"]["content"]["kprq"]), 1, DBID, InvType, "", "", "");
                                
                                dzpr.ReturnCode = 0;
                                dzpr.BillCode = "";
                                dzpr.BillNum = PublicFuction.CNullToStr(joKpA["message"]["content"]["fphm"]);
                                dzpr.BillJPGUrl = PublicFuction.CNullToStr(joKpA["message"]["content"]["pdfUrl"]);
                                dzpr.BillPDFUrl = PublicFuction.CNullToStr(joKpA["message"]["content"]["pdfUrl"]);
                                // Same download-URL fallback as above: skipped when a URL was
                                // returned, and failures keep ReturnCode 0.
                                if (PublicFuction.CNullToStr(dzpr.BillJPGUrl) == "" && new COSystemLib.Ado.SystemCompany().CompanyID == 186) {
                                    try {
                                        DownLoadPDFQ qdpq = new DownLoadPDFQ();
                                        qdpq.nsrsbh = monthinfo.TaxNo;//销方税号
                                        qdpq.bsrysfzjhm = BusinessFPLXDM;
                                        qdpq.fphm = PublicFuction.CNullToStr(joKpA["message"]["content"]["fphm"]);
                                        
                                        qdpq.kprq = PublicFuction.CNullToDate(joKpA["message"]["content"]["kprq"]).ToString("yyyyMMddHHmmss");
                                        qdpq.fplxdm = BusinessFPLXDM;
                                        qdpq.loginName = monthinfo.KprUserName1;
                                        qdpq.gjbq = "1";
                                        
                                        taxControlEquipment tceq = new taxControlEquipment();
                                        tceq.businessCode = "queryInvoiceDownloadUrl"; 
                                        tceq.content = qdpq;
                                        
                                        string responseBodyQq = PostInvoiceQ(Url, "queryInvoiceDownloadUrl", clientPrivateKey, integratorTaxCode, platePublicKey, tceq);
                                        responseBodyQq = responseBodyQq.Replace("\"{","{").Replace("}\"","}").Replace("\\","");
                                        JObject joKpQ = JObject.Parse(responseBodyQq);
                                        if(PublicFuction.CNullToStr(joKpQ["secureCode"]) != "0000") {
                                            throw new Exception("access.jar文件是否没有开启，如果开启了 请查看对应开启的log日志");
                                        }
                                        if(PublicFuction.CNullToStr(joKpQ["message"]["code"]) != "0" 
                                        && PublicFuction.CNullToStr(joKpQ["message"]["code"]) != "060000"
                                        && PublicFuction.CNullToStr(joKpQ["message"]["code"]) != "T300" )	
                                        {
                                            throw new Exception(PublicFuction.CNullToStr(joKpQ["message"]["messages"]));
                                        }
                                        
                                        if(PublicFuction.CNullToStr(joKpQ["message"]["code"]) == "0" || PublicFuction.CNullToStr(joKpQ["message"]["code"]) == "060000") {
                                            string taskIDq = PublicFuction.CNullToStr(joKpQ["message"]["content"]["taskID"]);
                                            
                                            QueryAsyn qasynq = new QueryAsyn();
                                            qasynq.nsrsbh = monthinfo.TaxNo;//销方税号
                                            qasynq.bsrysfzjhm = BusinessFPLXDM;
                                            qasynq.taskID = taskIDq;
                                            qasynq.interfaceType = "queryInvoiceDownloadUrl";
                                            qasynq.loginName = monthinfo.KprUserName1;
                                            
                                            taxControlEquipment tceq2 = new taxControlEquipment();
                                            tceq2.businessCode = "queryAsynResult"; //接口类型码
                                            tceq2.content = qasynq;
                                            
                                            string responseBodyQq2 = PostInvoiceQ(Url, "queryAsynResult", clientPrivateKey, integratorTaxCode, platePublicKey, tceq2);
                                            responseBodyQq2 = responseBodyQq2.Replace("\"{","{").Replace("}\"","}").Replace("\\","");
                                            JObject joKpQ2 = JObject.Parse(responseBodyQq2);
                                            if(PublicFuction.CNullToStr(joKpQ2["secureCode"]) != "0000") {
                                                throw new Exception("access.jar文件是否没有开启，如果开启了 请查看对应开启的log日志");
                                            }
                                            if(PublicFuction.CNullToStr(joKpQ2["message"]["code"]) != "0"
                                            && PublicFuction.CNullToStr(joKpQ2["message"]["code"]) != "060000"
                                            )	
                                            {
                                                throw new Exception(PublicFuction.CNullToStr(joKpQ2["message"]["messages"]));
                                            }
                                            
                                            if (PublicFuction.CNullToStr(joKpQ2["message"]["code"]) == "0") {
                                                dzpr.BillJPGUrl = PublicFuction.CNullToStr(joKpQ2["message"]["content"]["pdfUrl"]);
                                                dzpr.BillPDFUrl = PublicFuction.CNullToStr(joKpQ2["message"]["content"]["pdfUrl"]);
                                            } else {
                                                // Same 12-step retry as above, sleeping 6 to 17
                                                // seconds per attempt.
                                                for (int i2 = 0; i2 < 12; i2++) {
                                                    System.Threading.Thread.Sleep((i2 + 6) * 1000);
                                                    
                                                    string responseBodyQqa = PostInvoiceQ(Url, "queryAsynResult", clientPrivateKey, integratorTaxCode, platePublicKey, tceq2);
                                                    responseBodyQqa = responseBodyQqa.Replace("\"{","{").Replace("}\"","}").Replace("\\","");
                                                    JObject joKpQA = JObject.Parse(responseBodyQqa);
                                            
                                                    if(PublicFuction.CNullToStr(joKpQA["secureCode"]) == "0000" && PublicFuction.CNullToStr(joKpQA["message"]["code"]) == "0") {
                                                        dzpr.BillJPGUrl = PublicFuction.CNullToStr(joKpQA["message"]["content"]["pdfUrl"]);
                                                        dzpr.BillPDFUrl = PublicFuction.CNullToStr(joKpQA["message"]["content"]["pdfUrl"]);
                                                        return dzpr;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    catch (Exception) {
                                        return dzpr;
                                    }
                                }
                                
                                return dzpr;
                            }
                        }
                        // All polls used without an issued result yields ReturnCode 100. This
                        // return bypasses the catch, so DoFailDzBill is not called.
                        if (queryTimes >= 7) {
                            dzpr.ReturnCode = 100;
                            dzpr.ReturnMsg = "税控系统开票中返回异常";
                            return dzpr;
                        }
                    }
                }
            }
            catch (Exception ec) {
                // billid is 0 when the failure came before the pending bill was saved.
                dzpr.ReturnCode = 100; dzpr.ReturnMsg = ec.Message;
                if (OnlyCreateXml == 0) {
                    t.DoFailDzBill(billid, DBID, dzpr.ReturnMsg);
                }
                return dzpr;
            }
            // Reached when the procedure returned no usable result or the issue response was
            // accepted without a task to poll.
            return dzpr;
        }
    }
}
