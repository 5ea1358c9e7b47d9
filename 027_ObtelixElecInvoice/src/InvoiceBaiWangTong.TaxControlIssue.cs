/*
 * Issues invoices through a tax-control gateway reached by PostInvoice, and handles the red-letter
 * information tables that reversals need. The issuing method reads gateway settings and seller tax
 * settings, runs the Charge_Bill_DisplayForDZFP procedure for the bill rows, and builds signed
 * line items, totals and a remark from a template. It saves a local record before posting, saves
 * it again with status 1 after success, and then may poll for a PDF link. RedUpload submits a red
 * information table and stores the returned table number on Bill_BillUsed; RedDownLoad confirms
 * that table's status. All three depend on instance fields such as YFPHM, YFPDM, BillRemark, TZDBH
 * and the Customer fields being set before the call, and each gateway reply is unwrapped by string
 * replacement before Newtonsoft.Json deserializes it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Newtonsoft.Json;
using System.Data.SqlClient;
using System.Threading;
using COSystemLib;
using COSystemLib.Base;
using COSystemLib.Ado;

namespace Obtelix.ElecInvoice
{
    public partial class InvoiceBaiWangTong
    {
        /// <summary>
        /// 单张开具数电发票
        /// </summary>
        /// <param name="FPQQLSH"></param>调用批次号
        /// <param name="billTitle"></param>发票抬头
        /// <param name="paymentIDs"></param>缴费编号
        /// <param name="SessionID"></param>缴费会话
        /// <param name="DBID"></param>数据库标识
        /// <param name="InvType"></param>发票类型 2普票,3专票
        /// <param name="spdetails"></param>转化后的账单明细
        /// <param name="reasonType"></param>
        /// <returns></returns>
        public DZFPResponse PostDZFPBillInfoCxfServerKp(string FPQQLSH, string billTitle, string paymentIDs, string preIDs, string SessionID, int DBID, int InvType, string spdetails = "", string reasonType = "")
        {
            // InvType above 3 is handed off whole to PostQDZFPBillInfoCxfServerKp with the same
            // arguments, so the rest of this method only handles InvType 3 and lower.
            if (InvType > 3)
            {
                var dzfp = PostQDZFPBillInfoCxfServerKp(FPQQLSH, billTitle, paymentIDs, preIDs, SessionID, DBID, InvType, spdetails, reasonType);
                return dzfp;
            }
            string redParam = "";//红票开具类型
            string redThrowedParam = "";//红票说明类型
            try
            {
                // reasonType holds the red-issue reason and the adjustment reason joined by '|'.
                // For example, "2|1" gives "2" and "1". Plain "2" has no second part, so [1]
                // throws and the catch keeps "2" with an empty second part. A null reasonType also
                // throws and leaves redParam null.
                redParam = reasonType.Split('|')[0];
                redThrowedParam = reasonType.Split('|')[1];
            }
            catch
            {
                redParam = reasonType;
                redThrowedParam = "";
            }

            // The type code and business code are chosen together. InvType 2 gives
            // "007"/"commonInvoiceOpening" and 3 gives "004"/"specialInvoiceOpening". Any other
            // value up to 3, such as 0 or 1, keeps "026"/"eTicketInvoiceOpening", and only that
            // path later polls for a PDF link.
            string kplxdm = "026";//发票类型 026代表数电票 007 代表普通发票 004代表专票
            string businessCode = "eTicketInvoiceOpening";//业务代码
            if (InvType == 2)
            {
                kplxdm = "007";
            }
            if (InvType == 3)
            {
                kplxdm = "004";
            }
            if (InvType == 2) businessCode = "commonInvoiceOpening";
            if (InvType == 3) businessCode = "specialInvoiceOpening";

            List<BillDetail> bd = new List<BillDetail>();
            SystemParamValue param = new SystemParamValue();
            
            // BI is the gateway address passed to every PostInvoice call in this method; the other
            // connection values come from the same parameter group.
            string BI = param.getParamValue("3035200605", "5");
            //获取配置项是否一张Excel表格展示还是多张Excel表格展示
            int ExcelShowType = PublicFuction.CNullToInt(param.getParamValue("303534099", "1"));

            // These configuration checks sit outside the try block, so a missing value throws to
            // the caller instead of returning a DZFPResponse with ReturnCode 1.
            if (String.IsNullOrEmpty(BI))
            {
                throw new Exception("未设置税控电子开票服务器IP地址");
            }

            string appKey = param.getParamValue("3035200605", "6");
            string token = param.getParamValue("3035200605", "7");
            string partnerCode = param.getParamValue("3035200605", "10");
            string terminalCode = param.getParamValue("3035200605", "21");
            string machineCode = param.getParamValue("3035200605", "22");
            // partnerCode, terminalCode and machineCode are only checked for presence here,
            // because their values are overwritten from HouseTaxInfo further down; appKey and
            // token are used as read.
            if (String.IsNullOrEmpty(appKey)) { throw new Exception("未设置税控电子开票服务器应用ID对应【应用私钥】"); }
            if (String.IsNullOrEmpty(token)) { throw new Exception("未设置税控电子开票服务器应用秘钥对应【平台公钥】"); }
            if (String.IsNullOrEmpty(partnerCode)) { throw new Exception("未设置第三方平台编码对应【企业代码】"); }
            if (String.IsNullOrEmpty(terminalCode)) { throw new Exception("未设置开票终端标识"); }
            if (String.IsNullOrEmpty(machineCode)) { throw new Exception("未设置机器编号"); }

            //创建接口返回类
            DZFPResponse dzfpResponse = new DZFPResponse();

            HouseTaxInfo HouseTaxInfo = new HouseTaxInfo();
            // Seller settings are looked up by payment IDs when present, otherwise by preIDs;
            // RedUpload and RedDownLoad repeat the same choice.
            if (PublicFuction.CNullToStr(paymentIDs) == "")
            {
                HouseTaxInfo = t.GetHouseTaxSetting2(preIDs, DBID);
            }
            else
            {
                HouseTaxInfo = t.GetHouseTaxSetting(paymentIDs, DBID);
            }

            // The values actually sent come from the UserName, Password and InvoiceTerminalCode
            // properties of the seller settings, replacing the configured values checked above.
            machineCode = HouseTaxInfo.UserName;
            partnerCode = HouseTaxInfo.Password;
            terminalCode = HouseTaxInfo.InvoiceTerminalCode;

            // KPLX is the sign multiplier applied to every amount and quantity, while KPLX_red is
            // the flag sent to the gateway; both change together when a negative bill amount is
            // seen.
            int KPLX = 1;//开票类别 1.正票 -1.红票
            string XH = "";//备注栏
            decimal HJJE = 0;//合计金额
            decimal HJSE = 0;//合计税额
            decimal JSHJ = 0;//价税合计

            int KPLX_red = 0;//开票类型 0正票 1红票
            // addRow is the remark template. For each row its bracketed placeholders are filled
            // in, and the results are joined into XH.
            string addRow = PublicFuction.CNullToStr(param.getParamValue("303534090", "1")); //备注模板
            RepnoseCode RepnoseCode = new RepnoseCode();
            // BillId stays 0 until the local record is saved, and that value is what the catch
            // block passes to t.DoFailDzBill.
            long BillId = 0;
            try
            {
                DataTable dt = new DataTable();
                ReturnCode rc = new ReturnCode();
                ParameterList ol = new ParameterList();
                // Size 0 is passed for the ID lists and spdetails, while SessionID is given a size
                // of 1000.
                ol.addParameter("@PaymentIDs", SqlDbType.VarChar, 0, paymentIDs);
                ol.addParameter("@SessionID", SqlDbType.VarChar, 1000, SessionID);
                ol.addParameter("@PreIDs", SqlDbType.VarChar, 0, preIDs);
                ol.addParameter("@spdetails", SqlDbType.VarChar, 0, spdetails);
                ol.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
                // A DBID above 1 sends the stored procedure to a sub-database whose connection
                // string is decrypted first; 1 or lower uses DataSource's default connection.
                if (DBID > 1)
                {
                    string strConn = t.SubConnStringRouteByDBID(DBID);
                    SqlConnection cn = new SqlConnection(PublicFuction.Decrypt(strConn));
                    rc = DataSource.RunProc(cn, "Charge_Bill_DisplayForDZFP", ol, dt);
                }
                else
                {
                    rc = DataSource.RunProc("Charge_Bill_DisplayForDZFP", ol, dt);
                }
                // When rc.Code is 0 or lower nothing is saved or posted, and the method falls
                // through to return the newly constructed response as it is.
                if (rc.Code > 0)
                {
                    //创建一个集合
                    List<fyxm> fyxms = new List<fyxm>();

                    // When ShowCalc is 0, CalcDate is left out of every item name. Otherwise the
                    // name is ChargeItemName followed by CalcDate, unless CalcDate is "-".
                    int ShowCalc = t.IsShowCalc2();
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        DataRow dr = dt.Rows[i];
                        fyxm fyxm = new fyxm();

                        decimal BillFund = PublicFuction.CNullToDec(dr["BillFund"]);
                        // A non-empty original invoice number (YFPHM) marks this call as a red
                        // reversal, so positive bill amounts are negated; for example, BillFund
                        // 100 becomes -100.
                        if (BillFund > 0 && PublicFuction.CNullToStr(YFPHM) != "")
                        {
                            //红冲时转为负数
                            BillFund = 0 - BillFund;
                        }
                        //开具红票金额转为负数
                        if (BillFund < 0)
                        {
                            // Once any row is negative, KPLX stays -1 and KPLX_red stays 1 for all
                            // later rows and for the request header.
                            KPLX = -1;
                            KPLX_red = 1;
                        }

                        decimal PeriodCnt = PublicFuction.CNullToDec(dr["PeriodCnt"]);
                        string PriceUnit = PublicFuction.CNullToStr(dr["PriceUnit"]);
                        // TaxRate is stored as a percentage and sent as a two-decimal fraction. 13
                        // becomes "0.13" and 6 becomes "0.06", while 0 becomes "0.00", which the
                        // next check rewrites to "0".
                        string TaxRate = (PublicFuction.CNullToDec(dr["TaxRate"]) / 100).ToString("0.00");
                        int Lslbs = PublicFuction.CNullToInt(dr["Lslbs"]);
                        int TaxPre = PublicFuction.CNullToInt(dr["TaxPre"]);
                        string TaxPreCon = PublicFuction.CNullToStr(dr["TaxPreCon"]);
                        if (TaxRate == "0.00") TaxRate = "0";
                        // The line amount is tax-inclusive and signed by KPLX. For example,
                        // NotTaxAmount 94.34 plus TaxAmount 5.66 gives "100.00", or "-100.00" on a
                        // red invoice.
                        string hjje = ((PublicFuction.CNullToDec(dr["NotTaxAmount"]) + PublicFuction.CNullToDec(dr["TaxAmount"])) * KPLX).ToString("0.00");
                        // The unit price is the tax-inclusive amount divided by PeriodCnt, rounded
                        // to 6 places and never signed. For example, 100.00 / 3 gives 33.333333;
                        // the quantity carries the sign instead.
                        string price = Math.Round((PublicFuction.CNullToDec(dr["NotTaxAmount"]) + PublicFuction.CNullToDec(dr["TaxAmount"])) / PeriodCnt, 6).ToString();
                        string spmc = PublicFuction.CNullToStr(dr["ChargeItemName"]) + PublicFuction.CNullToStr(dr["CalcDate"]);

                        // HJJE sums only NotTaxAmount, HJSE only TaxAmount, and JSHJ both, each
                        // multiplied by KPLX; the request formats them to two decimals.
                        HJJE += PublicFuction.CNullToDec(dr["NotTaxAmount"]) * KPLX;
                        HJSE += PublicFuction.CNullToDec(dr["TaxAmount"]) * KPLX;
                        JSHJ += PublicFuction.CNullToDec(dr["NotTaxAmount"]) * KPLX + PublicFuction.CNullToDec(dr["TaxAmount"]) * KPLX;

                        //ShowCalc=0时 只显示收费项目的明细
                        if (ShowCalc == 0)
                        {
                            spmc = PublicFuction.CNullToStr(dr["ChargeItemName"]);
                        }
                        //CalcDate是 - 只显示收费项目的明细
                        if (PublicFuction.CNullToStr(dt.Rows[i]["CalcDate"]) == "-")
                        {
                            spmc = PublicFuction.CNullToStr(dr["ChargeItemName"]);
                        }

                        fyxm.xh = (i + 1).ToString();
                        fyxm.fphxz = "0";
                        fyxm.spmc = spmc;
                        fyxm.spsm = "";
                        fyxm.ggxh = PublicFuction.CNullToStr(dr["GGXH"]);
                        fyxm.dw = PriceUnit;
                        fyxm.je = hjje;
                        fyxm.sl = PublicFuction.CNullToDec(TaxRate) == 0 ? "0" : TaxRate;
                        // On a red invoice the quantity becomes negative, e.g. PeriodCnt 2 gives
                        // "-2", so quantity times the positive price still matches the negative
                        // line amount.
                        fyxm.spsl = (KPLX * PeriodCnt).ToString();
                        fyxm.dj = price;
                        fyxm.se = (PublicFuction.CNullToDec(dr["TaxAmount"]) * KPLX).ToString("0.00");
                        fyxm.hsbz = "1";
                        fyxm.spbm = PublicFuction.CNullToStr(dr["GoodsTaxNo"]);
                        fyxm.zxbm = "";
                        // Lslbs is sent only when positive; zero or a negative value becomes an
                        // empty string.
                        if (Lslbs > 0)
                            fyxm.lslbs = Lslbs.ToString();
                        else
                            fyxm.lslbs = "";
                        fyxm.yhzcbs = TaxPre.ToString();
                        fyxm.zzstsgl = TaxPreCon;
                        // Each row starts from a fresh copy of the template, so placeholders are
                        // filled independently for every row.
                        string yqstr = addRow;
                        //拼接仪表读数信息
                        if (PublicFuction.CNullToDec(dt.Rows[i]["UseDegrees"]) > 0)
                        {
                            string strReadCount = "上期读数:" + PublicFuction.CNullToDec(dt.Rows[i]["LastReadDegree"]).ToString("0.00") + ",本期读数:" + PublicFuction.CNullToDec(dt.Rows[i]["CurrentReadDegree"]).ToString("0.00") + ",使用度数:" + PublicFuction.CNullToDec(dt.Rows[i]["UseDegrees"]).ToString("0.00");
                            yqstr = yqstr.Replace("[仪表读数]", strReadCount);
                        }
                        else
                        {
                            if (yqstr.Contains(",[仪表读数]"))
                            {
                                yqstr = yqstr.Replace(",[仪表读数]", "");
                            }
                            else
                            {
                                yqstr = yqstr.Replace("[仪表读数],", "");
                            }
                        }

                        // CalcDate is appended to the charge item name only when t.IsShowCalc
                        // returns 1 for this ChargeItem and the template has no separate "[计费周期]"
                        // placeholder. That placeholder is filled with CalcDate on the next step,
                        // so the period is not printed twice.
                        if (t.IsShowCalc(PublicFuction.CNullToStr(dt.Rows[i]["ChargeItem"])) == 1 && !yqstr.Contains("[计费周期]"))
                        {
                            yqstr = yqstr.Replace("[收费项目]", PublicFuction.CNullToStr(dt.Rows[i]["ChargeItemName"]) + PublicFuction.CNullToStr(dt.Rows[i]["CalcDate"]));
                        }
                        else
                        {
                            yqstr = yqstr.Replace("[收费项目]", PublicFuction.CNullToStr(dt.Rows[i]["ChargeItemName"]));
                        }
                        yqstr = yqstr.Replace("[计费周期]", PublicFuction.CNullToStr(dt.Rows[i]["CalcDate"]));

                        // Price is inserted as stored, while Amount and BillFund are formatted to
                        // two decimals; BillFund here is the raw column, not the negated local
                        // value.
                        yqstr = yqstr.Replace("[单价]", "单价:" + PublicFuction.CNullToStr(dt.Rows[i]["Price"]));
                        yqstr = yqstr.Replace("[面积/用量]", "面积/用量:" + PublicFuction.CNullToDec(dt.Rows[i]["Amount"]).ToString("0.00"));
                        yqstr = yqstr.Replace("[面积]", "面积:" + PublicFuction.CNullToDec(dt.Rows[i]["Amount"]).ToString("0.00"));
                        yqstr = yqstr.Replace("[金额]", "金额:" + PublicFuction.CNullToDec(dt.Rows[i]["BillFund"]).ToString("0.00"));

                        // Only the first row keeps "[房产全称],", so the property name is inserted
                        // once when XH is finished below.
                        if (i > 0)
                        {
                            yqstr = yqstr.Replace("[房产全称],", "");
                        }
                        // Every row's remark ends with ';', so two rows give "A;B;"; the trailing
                        // ';' is cut off later.
                        XH = XH + yqstr + ";";
                        fyxms.Add(fyxm);

                        // BillDetail keeps the signed amounts and the TaxRate percentage but an
                        // unsigned quantity. It is saved only after the header record gets a
                        // positive ID.
                        BillDetail detail = new BillDetail();
                        detail.GoodsTaxNo = PublicFuction.CNullToStr(dr["GoodsTaxNo"]);
                        detail.SPMC = spmc;
                        detail.XMDJ = price;
                        detail.XMSL = PeriodCnt.ToString();
                        detail.NotTaxAmount = (PublicFuction.CNullToDec(dr["NotTaxAmount"]) * KPLX);
                        detail.TaxAmount = (PublicFuction.CNullToDec(dr["TaxAmount"]) * KPLX);
                        detail.TaxRate = PublicFuction.CNullToDec(dr["TaxRate"]);
                        bd.Add(detail);

                    }

                    // A Quota of 0 or below turns the limit off. The check uses the absolute
                    // total, so with Quota 10000 a red total of -12000 is rejected just like
                    // 12000.
                    if (HouseTaxInfo.Quota > 0 && HouseTaxInfo.Quota < Math.Abs(JSHJ))
                    {
                        throw new Exception("开具单笔电子发票金额最大不能超过" + HouseTaxInfo.Quota);
                    }

                    //如果现在缴费编号有值并且备注值为空的情况下，取出房产全称作为备注
                    if (PublicFuction.CNullToStr(paymentIDs) != "" && PublicFuction.CNullToStr(BillRemark) == "")
                    {
                        if (XH != "")
                        {
                            // Drops the ';' left after the last row.
                            XH = XH.Substring(0, (XH.Length - 1));
                        }

                        // The first row's "[房产全称]," is replaced by the text from
                        // t.GetHouseResNameList followed by ';'.
                        XH = XH.Replace("[房产全称],", t.GetHouseResNameList(paymentIDs, DBID) + ";");

                    }
                    else
                    {
                        //客户端传入有备注，优先取传入值
                        XH = PublicFuction.CNullToStr(BillRemark);
                        // A literal backslash-n in the supplied remark becomes a real line break,
                        // and then every remaining backslash is removed.
                        XH = XH.Replace(@"\n", "\n");
                        XH = XH.Replace(@"\", "");
                    }
                    // Red invoices always use a fixed remark naming the original invoice code and
                    // number, which overrides both branches above.
                    if (KPLX == -1)
                    {
                        XH = "对应正数发票代码:" + PublicFuction.CNullToStr(YFPDM) + "号码:" + PublicFuction.CNullToStr(YFPHM);
                    }
                    //备注最多取前160个长度
                    if (XH.Length > 160)
                    {
                        XH = XH.Substring(0, 160);
                    }

                    // Terminal, machine, seller tax number, address and bank come from
                    // HouseTaxInfo, and buyer fields from instance values set before this call.
                    // Each signer name falls back to the current user's name, or to "admin" when
                    // UserID is 0 or lower.
                    InvoiceContent Content = new InvoiceContent
                    {
                        kpzdbs = terminalCode,
                        jqbh = machineCode,
                        fplxdm = kplxdm,
                        fpqqlsh = FPQQLSH,
                        kplx = KPLX_red.ToString(),//开票类型 0正票 1红票
                        tspz = "00",//	特殊票种 00 非特殊票种 01 差额征税 02 农产品收购 03 成品油销售 04 机动车 05 旧车
                        xhdwsbh = HouseTaxInfo.TaxNo,		//销方税号
                        xhdwmc = HouseTaxInfo.CompanyName,		//销方名称
                        xhdwdzdh = HouseTaxInfo.Address + HouseTaxInfo.LinkPhone,//销方地址电话
                        xhdwyhzh = HouseTaxInfo.BankName + HouseTaxInfo.BankNo,//	销方银行
                        ghdwsbh = PublicFuction.CNullToStr(CustomerTaxCode),		//购方税号
                        ghdwdzdh = PublicFuction.CNullToStr(CustomerAddressPhone),//购方地址电话
                        ghdwmc = PublicFuction.CNullToStr(billTitle),			//购方名称		
                        ghdwyhzh = PublicFuction.CNullToStr(CustomerBankAccount),//购货单位银行账户
                        qdbz = "0",				// 清单标志 0表示不封装清单, 1表示折叠清单
                        zsfs = "0",				//征税方式 正常征收
                        hjje = HJJE.ToString("0.00"),				//单价金额合计
                        hjse = HJSE.ToString("0.00"),					//合计税额
                        jshj = JSHJ.ToString("0.00"),					//价税合计
                        skr = PublicFuction.CNullToStr(SKRUserName) == "" ? (SystemUsers.UserID > 0 ? SystemUsers.UserName : "admin") : PublicFuction.CNullToStr(SKRUserName),						//收款人
                        kpr = PublicFuction.CNullToStr(KPRUserName) == "" ? (SystemUsers.UserID > 0 ? SystemUsers.UserName : "admin") : PublicFuction.CNullToStr(KPRUserName),							//开票人
                        fhr = PublicFuction.CNullToStr(FHRUserName) == "" ? (SystemUsers.UserID > 0 ? SystemUsers.UserName : "admin") : PublicFuction.CNullToStr(FHRUserName),	//复核人	
                        bz = XH,			//备注
                        fyxm = fyxms    //明细
                    };
                    //红票对应原票的开票日期、发票代码、发票号码
                    if (KPLX_red == 1)
                    {
                        // CONVERT style 112 returns the original invoice's UsedDate as yyyymmdd,
                        // read from the first matching Bill_BillUsed row with IsUsed=1.
                        string sql = "select CONVERT(varchar(100),UsedDate,112) from Bill_BillUsed with(nolock) where BillNum=@BillNum and BillCode=@BillCode and IsUsed=1";
                        ParameterList redParams = new ParameterList();
                        redParams.addParameter("@BillNum", SqlDbType.VarChar, 100, PublicFuction.CNullToStr(YFPHM));
                        redParams.addParameter("@BillCode", SqlDbType.VarChar, 100, PublicFuction.CNullToStr(YFPDM));
                        DataTable dt_KeyV = new DataTable();
                        DataSource.Query(sql, redParams, dt_KeyV);
                        // The original invoice type yfplx reuses this call's kplxdm rather than
                        // any stored value.
                        Content.yfpdm = PublicFuction.CNullToStr(YFPDM);
                        Content.yfphm = PublicFuction.CNullToStr(YFPHM);
                        Content.yfplx = kplxdm;
                        Content.ykprq = PublicFuction.CNullToStr(dt_KeyV.Rows[0][0]);
                        // chyy takes the first part of reasonType and defaults to "2" when that is
                        // empty; TZDBH is copied as set on the instance.
                        if (!String.IsNullOrEmpty(redParam))
                        {
                            Content.chyy = redParam;
                        }
                        else
                        {
                            Content.chyy = "2";
                        }
                        Content.tzdbh = TZDBH;
                    }
                    //调整事项
                    if (String.IsNullOrEmpty(redThrowedParam))
                    {
                        Content.sslkjly = "2";
                    }
                    else
                    {
                        Content.sslkjly = redThrowedParam;
                    }

                    taxControlEquipment taxControlEquipment = new taxControlEquipment
                    {
                        businessCode = businessCode,
                        content = Content
                    };

                    //向数据库写DzBillInfo表数据
                    BillId = t.SaveDzBillInfo(HouseTaxInfo.PrecinctID, paymentIDs, preIDs, SessionID, billTitle, CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount, "", FPQQLSH, HouseTaxInfo.TaxNo, FPQQLSH, XH, "", 0, DBID, InvType, "", "", "");
                    // The local record is written with status 0 before the gateway is called, so
                    // BillId can reach t.DoFailDzBill if the post or its reply fails.
                    if (BillId > 0)
                    {
                        t.SaveBillDetail(bd, BillId, DBID);
                    }

                    // PostInvoice returns raw text. The replacements unwrap objects sent as quoted
                    // JSON strings and strip backslashes, so "message":"{\"code\":\"0\"}" becomes
                    // "message":{"code":"0"} and the nested message deserializes as an object.
                    string response = PostInvoice(BI, businessCode, appKey, partnerCode, token, taxControlEquipment);
                    response = response.Replace("\"{", "{").Replace("}\"", "}").Replace("\\", "");
                    RepnoseCode = JsonConvert.DeserializeObject<RepnoseCode>(response);
                    // A secureCode other than "0000" is reported with a fixed message. A message
                    // code other than "0" throws the gateway's own text, which the catch below
                    // turns into ReturnMsg.
                    if (RepnoseCode.secureCode != "0000")
                    {
                        throw new Exception("access.jar文件是否没有开启，如果开启了 请查看对应开启的log日志");
                    }
                    if (RepnoseCode.message.code != "0")
                    {
                        throw new Exception(RepnoseCode.message.messages);
                    }

                    //向DzBillInfo表修改开票状态
                    BillId = t.SaveDzBillInfo(HouseTaxInfo.PrecinctID, paymentIDs, preIDs, SessionID, billTitle, CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount, FPQQLSH, FPQQLSH, HouseTaxInfo.TaxNo, "", XH, "", 1, DBID, InvType
                    , "", "", "");
                    // The save call just above passes status 1 and moves FPQQLSH into different
                    // argument positions. From this point ReturnCode 0 and the returned code and
                    // number stand, even if the PDF lookup fails.
                    dzfpResponse.ReturnCode = 0;
                    dzfpResponse.BillCode = RepnoseCode.message.content.fpdm;
                    dzfpResponse.BillNum = RepnoseCode.message.content.fphm;
                    //增加发票文件url路径
                    int ii = 0;
                    // Exceptions in the lookup are swallowed, so the PDF step cannot turn an
                    // issued invoice into a failed response.
                    try
                    {
                        // Only "026" invoices poll "queryPdf", for up to 5 attempts. After each
                        // failure ii rises and the wait is (ii+1)*100 ms: 200, 300, 400, 500 and
                        // 600 ms, 2 seconds in all if no link arrives.
                        while (ii < 5 && kplxdm == "026")
                        {
                            SearchPDF searchPDF = new SearchPDF
                            {
                                fpdm = dzfpResponse.BillCode,
                                fphm = dzfpResponse.BillNum,
                                type = "0"
                            };

                            taxControlEquipment QueryPdf = new taxControlEquipment
                            {
                                businessCode = "queryPdf",
                                content = searchPDF
                            };

                            string sendmsg = PostInvoice(BI, "queryPdf", appKey, partnerCode, token, QueryPdf);
                            sendmsg = sendmsg.Replace("\"{", "{").Replace("}\"", "}").Replace("\\", "");

                            ResponsePDF rscode = JsonConvert.DeserializeObject<ResponsePDF>(sendmsg);

                            // Only a secureCode of "0000" with message code "0" counts as success;
                            // both failure branches retry the same way.
                            if (rscode.secureCode != "0000")
                            {
                                ii++;
                                Thread.Sleep((ii + 1) * 100);
                            }
                            else if (rscode.message.code != "0")
                            {
                                ii++;
                                Thread.Sleep((ii + 1) * 100);
                            }
                            else
                            {
                                dzfpResponse.BillJPGUrl = "http://" + rscode.message.content.pdfurl;
                                dzfpResponse.BillPDFUrl = "http://" + rscode.message.content.pdfurl;
                                break;
                            }
                        };
                    }
                    catch
                    {
                    }
                }


            }
            catch (Exception e)
            {
                // Every exception from the try block becomes ReturnCode 1 with its message,
                // including the quota check and gateway rejections. BillId is still 0 here if the
                // failure came before the local record was saved.
                dzfpResponse.ReturnCode = 1;
                dzfpResponse.ReturnMsg = e.Message;
                if (ExcelShowType == 0)
                {
                    t.DoFailDzBill(BillId, DBID, dzfpResponse.ReturnMsg);
                }
                return dzfpResponse;
            }

            return dzfpResponse;
        }
        /// <summary>
        /// 红冲开具红色发票信息表申请接口
        /// </summary>
        /// <param name="billTitle">客户名称</param>
        /// <param name="paymentIDs">缴费编号</param>
        /// <param name="preIDs"></param>
        /// <param name="SessionID">Session</param>
        /// <param name="DBID">数据库标识</param>
        /// <param name="InvType"></param>
        /// <param name="nCustomerTaxCode">客户纳税人识别号</param>
        /// <returns></returns>
        public string RedUpload(string billTitle, string paymentIDs, string preIDs, string SessionID, int DBID, int InvType, string nCustomerTaxCode)
        {
            // Returns "0|" plus the information table number on success, or "1|" plus a message on
            // failure; a missing gateway address is also reported this way rather than thrown.
            SystemParamValue param = new SystemParamValue();
            string BI = param.getParamValue("3035200605", "5");
            if (String.IsNullOrEmpty(BI))
            {
                return "1|未设置税控电子开票服务器IP地址";
            }
            string appKey = param.getParamValue("3035200605", "6");
            string token = param.getParamValue("3035200605", "7");

            HouseTaxInfo HouseTaxInfo = new HouseTaxInfo();
            if (PublicFuction.CNullToStr(paymentIDs) == "")
            {
                HouseTaxInfo = t.GetHouseTaxSetting2(preIDs, DBID);
            }
            else
            {
                HouseTaxInfo = t.GetHouseTaxSetting(paymentIDs, DBID);
            }
            // Terminal and partner code come only from the seller settings; no configured values
            // are read for them.
            string terminalCode = HouseTaxInfo.InvoiceTerminalCode;
            string partnerCode = HouseTaxInfo.Password;

            try
            {
                // Every amount is negated by KPLX -1, e.g. NotTaxAmount 100 becomes "-100.00".
                int KPLX = -1;//开票类别 -1.红冲票
                DataTable dt = new DataTable();
                ReturnCode rc = new ReturnCode();
                ParameterList ol = new ParameterList();
                ol.addParameter("@PaymentIDs", SqlDbType.VarChar, 0, paymentIDs);
                ol.addParameter("@SessionID", SqlDbType.VarChar, 1000, SessionID);
                ol.addParameter("@PreIDs", SqlDbType.VarChar, 0, preIDs);
                ol.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
                if (DBID > 1)
                {
                    string strConn = t.SubConnStringRouteByDBID(DBID);
                    SqlConnection cn = new SqlConnection(PublicFuction.Decrypt(strConn));
                    rc = DataSource.RunProc(cn, "Charge_Bill_DisplayForDZFP", ol, dt);
                }
                else
                {
                    rc = DataSource.RunProc("Charge_Bill_DisplayForDZFP", ol, dt);
                }
                decimal myHJJE = 0;//合计金额
                decimal myHJSE = 0;//合计税额
                decimal myJSHJ = 0;//价税合计
                if (rc.Code > 0)
                {
                    List<fyxmRed> fyxms = new List<fyxmRed>();
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        DataRow dr = dt.Rows[i];
                        fyxmRed fyxm = new fyxmRed();
                        string TaxRate = (PublicFuction.CNullToDec(dr["TaxRate"]) / 100).ToString("0.00");
                        // Here the line amount je is tax-exclusive, whereas the issuing method
                        // sends tax-inclusive line amounts.
                        string hjje = ((PublicFuction.CNullToDec(dr["NotTaxAmount"]) * KPLX)).ToString("0.00");
                        string price = ((PublicFuction.CNullToDec(dr["NotTaxAmount"]) * KPLX + PublicFuction.CNullToDec(dr["TaxAmount"]) * KPLX)).ToString("0.00");
                        string spmc = PublicFuction.CNullToStr(dr["ChargeItemName"]);

                        myHJJE += PublicFuction.CNullToDec(dr["NotTaxAmount"]) * KPLX;
                        myHJSE += PublicFuction.CNullToDec(dr["TaxAmount"]) * KPLX;
                        myJSHJ += PublicFuction.CNullToDec(dr["NotTaxAmount"]) * KPLX + PublicFuction.CNullToDec(dr["TaxAmount"]) * KPLX;
                        fyxm.count = (i + 1).ToString();
                        fyxm.spmc = spmc;
                        fyxm.ggxh = "";
                        fyxm.dw = "";
                        // Quantity, unit price, unit and specification are sent empty, so each
                        // line carries only the name, amounts, rate and goods tax code.
                        fyxm.spsl = "";
                        fyxm.dj = "";
                        fyxm.je = hjje;
                        fyxm.sl = PublicFuction.CNullToDec(TaxRate) == 0 ? "0" : TaxRate;
                        fyxm.se = (PublicFuction.CNullToDec(dr["TaxAmount"]) * KPLX).ToString("0.00");
                        fyxm.hsbz = "N";
                        fyxm.spbm = PublicFuction.CNullToStr(dr["GoodsTaxNo"]);
                        fyxm.zxbm = "";
                        fyxm.yhzcbs = "";
                        fyxm.lslbs = "";
                        fyxm.zzstsgl = "";
                        fyxms.Add(fyxm);
                    }
                    // The table refers to the original invoice through YFPDM and YFPHM set on the
                    // instance. The buyer comes from billTitle and nCustomerTaxCode, the seller
                    // from HouseTaxInfo.
                    hzxxbxlInfo hzxxbxlInfo = new hzxxbxlInfo();
                    hzxxbxlInfo.xh = "1";
                    hzxxbxlInfo.fpdm = PublicFuction.CNullToStr(YFPDM);
                    hzxxbxlInfo.fphm = PublicFuction.CNullToStr(YFPHM);
                    hzxxbxlInfo.sqlx = "0";
                    hzxxbxlInfo.szlb = "1";
                    hzxxbxlInfo.dslbz = "1";
                    hzxxbxlInfo.gfmc = PublicFuction.CNullToStr(billTitle);
                    hzxxbxlInfo.gfsh = PublicFuction.CNullToStr(nCustomerTaxCode);
                    hzxxbxlInfo.xfmc = HouseTaxInfo.CompanyName;
                    hzxxbxlInfo.xfsh = HouseTaxInfo.TaxNo;
                    hzxxbxlInfo.hjje = myHJJE.ToString("0.00");
                    hzxxbxlInfo.zhsl = "";
                    hzxxbxlInfo.hjse = myHJSE.ToString("0.00");
                    hzxxbxlInfo.sqly = "8";//申请理由
                    hzxxbxlInfo.zsfs = "0";
                    hzxxbxlInfo.fyxm = fyxms;

                    // The type code is fixed at "004" whatever InvType is.
                    RedUploadContent xzbs = new RedUploadContent
                    {
                        kpzdbs = terminalCode,
                        fplxdm = "004",
                        hzxxbxl = hzxxbxlInfo,
                    };

                    taxControlEquipment taxControlEquipment = new taxControlEquipment
                    {
                        businessCode = "redInformationTableUpload",
                        content = xzbs
                    };

                    string response = PostInvoice(BI, "redInformationTableUpload", appKey, partnerCode, token, taxControlEquipment);
                    // Same reply unwrapping as in the issuing method, so nested message and
                    // content parse as objects.
                    response = response.Replace("\"{", "{").Replace("}\"", "}").Replace("\\", "");
                    ReponseCodeHz returnData = JsonConvert.DeserializeObject<ReponseCodeHz>(response);

                    if (returnData.secureCode != "0000")
                    {
                        return "1|access.jar文件是否没有开启，如果开启了 请查看对应开启的log日志";
                    }
                    if (returnData.message.code != "0")
                    {
                        return "1|" + returnData.message.messages;
                    }
                    // Only the first entry of the returned table list is read.
                    string reXXBBH = returnData.message.content.hzxxbxl[0].xxbbh;
                    string ZT = returnData.message.content.hzxxbxl[0].ztmc;//状态
                    // Bill_BillUsed is marked and given the table number only when the status
                    // equals "TZD0000"; for any other status the method still returns "0|" with
                    // the number.
                    if (ZT == "TZD0000")
                    {
                        string sql = "update Bill_BillUsed set IsRedUpload=1,XXBBH=@XXBBH where BillNum=@BillNum and BillCode=@BillCode";
                        ParameterList updateParams = new ParameterList();
                        updateParams.addParameter("@XXBBH", SqlDbType.VarChar, 100, PublicFuction.CNullToStr(reXXBBH));
                        updateParams.addParameter("@BillNum", SqlDbType.VarChar, 100, PublicFuction.CNullToStr(YFPHM));
                        updateParams.addParameter("@BillCode", SqlDbType.VarChar, 100, PublicFuction.CNullToStr(YFPDM));
                        DataSource.Execute(sql, updateParams);
                    }

                    return "0|" + reXXBBH;
                }
                else
                {
                    // When rc.Code is 0 or lower, nothing is posted and a no-data message is
                    // returned with "1|".
                    return "1|没有查到数据";
                }
            }
            catch (Exception e)
            {
                // Any exception, including a failed settings lookup or reply parse, becomes "1|"
                // plus its message.
                return "1|" + e.Message;
            }
        }

        /// <summary>
        /// 下载红色发票通知单信息接口
        /// </summary>
        /// <param name="BillNum">发票号码</param>
        /// <param name="BillCode">发票代码</param>
        /// <param name="paymentIDs">缴费编号</param>
        /// <param name="preIDs"></param>
        /// <param name="DBID">DBID</param>
        /// <param name="nCustomerTaxCode">客户纳税人识别号</param>
        /// <param name="nXXBBH">信息表编号</param>
        /// <returns></returns>
        public string RedDownLoad(string BillNum, string BillCode, string paymentIDs, string preIDs, int DBID, string nCustomerTaxCode, string nXXBBH)
        {
            // Lists the red information tables for this terminal, seller and buyer, and succeeds
            // only if the entry whose number matches nXXBBH has status "TZD0000".
            SystemParamValue param = new SystemParamValue();
            string BI = param.getParamValue("3035200605", "5");
            if (String.IsNullOrEmpty(BI))
            {
                return "未设置税控电子开票服务器IP地址";
            }
            try
            {
                string appKey = param.getParamValue("3035200605", "6");
                string token = param.getParamValue("3035200605", "7");

                HouseTaxInfo HouseTaxInfo = new HouseTaxInfo();
                if (PublicFuction.CNullToStr(paymentIDs) == "")
                {
                    HouseTaxInfo = t.GetHouseTaxSetting2(preIDs, DBID);
                }
                else
                {
                    HouseTaxInfo = t.GetHouseTaxSetting(paymentIDs, DBID);
                }
                string terminalCode = HouseTaxInfo.InvoiceTerminalCode;
                string partnerCode = HouseTaxInfo.Password;

                // The range sent in tkrq_q and tkrq_z is today's date at both ends, in yyyy-MM-dd
                // form.
                string tDate = DateTime.Now.ToString("yyyy-MM-dd");
                // The type code "004" and page "1" are fixed; nXXBBH is sent as xxbbh and is also
                // matched locally below.
                DownLoadContent listdownload = new DownLoadContent
                {
                    kpzdbs = terminalCode, //开票终端标识
                    fplxdm = "004", //发票类型代码
                    yqzt = "N", //逾期状态
                    tkrq_q = tDate,
                    tkrq_z = tDate,
                    gfsh = nCustomerTaxCode, //购方税号
                    xfsh = HouseTaxInfo.TaxNo,//销方税号
                    xxbbh = nXXBBH, //信息表编号
                    xxbfw = "0",
                    yh = "1",//页号,此参数可选
                    ys = "",//页数,此参数可选
                };

                taxControlEquipment downloadRedTax = new taxControlEquipment
                {
                    businessCode = "redInformationTableDownload",
                    content = listdownload
                };

                string msg = PostInvoice(BI, "redInformationTableDownload", appKey, partnerCode, token, downloadRedTax);
                // Same unwrapping as the other gateway replies before deserializing into
                // ReponseCodeHz.
                msg = msg.Replace("\"{", "{").Replace("}\"", "}").Replace("\\", "");
                ReponseCodeHz rscode = JsonConvert.DeserializeObject<ReponseCodeHz>(msg);
                if (rscode.secureCode != "0000")
                {
                    return "1|access.jar文件是否没有开启，如果开启了 请查看对应开启的log日志";
                }
                else if (rscode.message.code != "0")
                {
                    return "1|" + rscode.message.messages;
                }
                else
                {
                    //查找对应信息表编号的记录
                    if (rscode.message.content.hzxxbxl.Find(u => u.xxbbh == nXXBBH).xxbzt == "TZD0000")
                    {
                        // Success returns the caller's own table number in the same "0|" form that
                        // RedUpload uses.
                        return "0|" + nXXBBH;
                    }
                    else
                    {
                        return "1|没有在下载列表找到此票据号码";
                    }

                }
            }
            catch (Exception e)
            {
                // Any exception, including a failed lookup or parse, is returned as "1|" plus its
                // message.
                return "1|" + e.Message;
            }
        }
        /// <summary>
        /// 删除Session
        /// </summary>
        /// <param name="SessionID"></param>
        public void DeleteSessionID(string SessionID)
        {
            // Removes every Wygl_Charge_PaymentHelp row for this SessionID; a null ID is passed
            // through CNullToStr before it is bound.
            ParameterList ol = new ParameterList();
            ol.addParameter("@SessionID", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(SessionID));
            string counter = "delete from Wygl_Charge_PaymentHelp where SessionID = @SessionID";
            DataSource.Execute(counter, ol);
        }
    }
}
