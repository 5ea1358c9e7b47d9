/*
 * Issues an electronic invoice for one source bill and records the result. ChargeDzBill reads the
 * bill's detail rows through Charge_API_GetChargeBillDetail and sorts their IDs into
 * comma-separated lists. It uses those lists to look up a house tax setting, which may replace the
 * platform code read from a system parameter. It then builds one shared parameter list for
 * Charge_API_ChargeBillDetail and calls the invoicing client that matches the platform code. When
 * that client reports success, it adds the returned invoice number, invoice code and image and PDF
 * links, and runs the procedure, whose rows are returned. The order matters: the lists must exist
 * before the tax setting is read, and the shared parameters must be added before any branch
 * appends its result fields.
 */
using System;
using System.Data;
using WyglClass.yilai;
using WyglClass.yilai.WLSdemo;
using System.Timers;
using ThoughtWorks.QRCode.Codec;
using System.Drawing.Imaging;
using Obtelix.ElecInvoice;
namespace WyglClass.Charge
{
    public partial class BillTax
    {
        /// <summary>
        /// 根据状态生成发票
        /// </summary>
        /// <param name="FPQQLSH">发票请求流水号</param>
        /// <param name="CustomerName">抬头</param>
        /// <param name="CustomerTaxCode">税号</param>
        /// <param name="CustomerAddressPhone">地址电话(可不填)</param>
        /// <param name="CustomerBankAccount">银行账户(可不填)</param>
        /// <param name="Remark">备注(可不填)</param>
        /// <param name="SourBillCode">代码</param>
        /// <param name="SourBillNum">号码</param>
        /// <param name="SourBillType">票类型</param>
        /// <param name="Email">邮箱(可不填)</param>
        /// <returns></returns>
        public System.Data.DataTable ChargeDzBill(string FPQQLSH, string CustomerName, string CustomerTaxCode, string CustomerAddressPhone, string CustomerBankAccount, string Remark, string SourBillType, string SourBillNum, string SourBillCode, string Email = "")
        {
            // Reads system-wide parameters; only one value is taken from it in this method.
            COSystemLib.Ado.SystemParamValue sysparamvalue = new COSystemLib.Ado.SystemParamValue();
            // CNullToInt turns the stored value into the platform code that selects a branch
            // below. This is only the default: a numeric dzfpType in the house tax setting
            // replaces it further down.
            int dztype = COSystemLib.Base.PublicFuction.CNullToInt(sysparamvalue.getParamValue("3035200605", "8"));//dztype系统参数：0航信平台，1航信测试，2诺诺平台，3航信平台，4天创票通平台
            // Invoice type sent as @DestBillType by every branch except code 10, which adds that
            // parameter itself and may use GetBillType(4) instead.
            string DestBillType = GetBillType(1);//开票类型

            // retcode is reused for both stored procedure calls. A negative Code from either one
            // stops the method, with its Summary as the exception message.
            COSystemLib.Base.ReturnCode retcode = new COSystemLib.Base.ReturnCode();
            // Filled only by a branch's Charge_API_ChargeBillDetail call, and returned at the end.
            DataTable billData = new DataTable();
            string snex = GuidTo16String();
            // m, n and o take the KPRUserName, FHRUserName and SKRUserName columns of the last row
            // read. They are passed to every platform client's constructor.
            string m = "";
            string n = "";
            string o = "";
            string SourList = "";//ListType=1 账单
            string SourList1 = "";//ListType=2 账单核销
            string SourList2 = "";//ListType=3 押金
            // Collects the BillDetailID of every row whose IsUseDzBill is 1 and is sent as
            // @DestList. If it stays empty, the method ends with an exception before any platform
            // is called.
            string dest_list = "";
            // Taken from the last row read, like m, n and o, and sent as @PrecinctID.
            long precinctid = 0;
            #region 获取账单明细列表
            DataTable retdata = new DataTable();
            // The bill is identified by its type, number and code, the same three values later
            // sent as @SourBillType, @SourBillNum and @SourBillCode.
            COSystemLib.Base.ParameterList pars = new COSystemLib.Base.ParameterList();
            pars.addParameter("@BillType", SqlDbType.VarChar, 20, SourBillType);
            pars.addParameter("@BillNum", SqlDbType.VarChar, 20, SourBillNum);
            pars.addParameter("@BillCode", SqlDbType.VarChar, 50, SourBillCode);
            retcode = COSystemLib.DataSource.RunProc("Charge_API_GetChargeBillDetail", pars, retdata);
            // A failed lookup ends the method before any list is built or any platform is
            // contacted.
            if (retcode.Code < 0)
            {
                throw new Exception(retcode.Summary);
            }
            if (retdata.Rows.Count > 0)
            {
                // Example: rows (ID 10, BillDetailID 100, IsUseDzBill 1, Flag 1), (ID 11,
                // BillDetailID 101, IsUseDzBill 1, Flag 2) and (ID 12, BillDetailID 102,
                // IsUseDzBill 0) give dest_list "100,101,", SourList "10,", SourList1 "11," and
                // SourList2 "102," before the trailing commas are cut.
                for (int i = 0; i < retdata.Rows.Count; i++)
                {
                    int IsUseDzBill = COSystemLib.Base.PublicFuction.CNullToInt(retdata.Rows[i]["IsUseDzBill"]);
                    int billsmode = COSystemLib.Base.PublicFuction.CNullToInt(retdata.Rows[i]["Flag"]);//1费用，2押金（0VIP余额 3装修保证金 4礼物押金）
                    // These four values are overwritten on every pass, so precinctid and the three
                    // user names end up holding the last row's values.
                    precinctid = COSystemLib.Base.PublicFuction.CNullToInt64(retdata.Rows[i]["PrecinctID"]);
                    m = COSystemLib.Base.PublicFuction.CNullToStr(retdata.Rows[i]["KPRUserName"]);
                    n = COSystemLib.Base.PublicFuction.CNullToStr(retdata.Rows[i]["FHRUserName"]);
                    o = COSystemLib.Base.PublicFuction.CNullToStr(retdata.Rows[i]["SKRUserName"]);
                    // Rows with IsUseDzBill 1 add their BillDetailID to dest_list and, depending
                    // on Flag, their ID to SourList or SourList1. All other rows go only to
                    // SourList2, by BillDetailID.
                    if (IsUseDzBill == 1)
                    {
                        dest_list = dest_list + COSystemLib.Base.PublicFuction.CNullToStr(retdata.Rows[i]["BillDetailID"]) + ",";
                        // A row with IsUseDzBill 1 and a Flag other than 1 or 2 still joins
                        // dest_list, but joins neither SourList nor SourList1.
                        if (billsmode == 1)
                        {
                            // SourList carries the row's ID, not its BillDetailID. These IDs are
                            // what the platform clients and GetHouseTaxSetting receive.
                            SourList = SourList + COSystemLib.Base.PublicFuction.CNullToStr(retdata.Rows[i]["ID"]) + ",";
                        }
                        if (billsmode == 2)
                        {
                            SourList1 = SourList1 + COSystemLib.Base.PublicFuction.CNullToStr(retdata.Rows[i]["ID"]) + ",";
                        }
                    }
                    else
                    {
                        // SourList2 is sent to the procedure as @SourList and is never passed to a
                        // platform client.
                        SourList2 = SourList2 + COSystemLib.Base.PublicFuction.CNullToStr(retdata.Rows[i]["BillDetailID"]) + ",";
                    }
                }
            }
            // Each list is built with a trailing comma, and Substring drops the last character, so
            // "100,101," becomes "100,101".
            if (dest_list != "")
            {
                dest_list = dest_list.Substring(0, dest_list.Length - 1);
            }
            else
            {
                // Raised when the lookup returned no rows, or none with IsUseDzBill 1. The message
                // says nothing can be invoiced or invoicing is already under way, and points the
                // user to the pending-invoice query.
                throw new Exception("没有可开票的记录或已在开票中,请去待开票查询里面获取发票");
            }
            // Unlike dest_list, the remaining lists may stay empty without stopping the method.
            if (SourList2 != "")
            {
                SourList2 = SourList2.Substring(0, SourList2.Length - 1);
            }
            if (SourList != "")
            {
                SourList = SourList.Substring(0, SourList.Length - 1);
            }
            if (SourList1 != "")
            {
                SourList1 = SourList1.Substring(0, SourList1.Length - 1);
            }
            HouseTaxInfo htax = new HouseTaxInfo();
            // The tax setting is looked up from the Flag 1 IDs when there are any. Otherwise it
            // comes from the Flag 2 IDs through GetHouseTaxSetting2, and SourList1 may itself be
            // empty at this point.
            if (COSystemLib.Base.PublicFuction.CNullToStr(SourList) == "")
            {
                htax = GetHouseTaxSetting2(SourList1, 0);
            }
            else
            {
                htax = GetHouseTaxSetting(SourList, 0);
            }         
            // A dzfpType that parses as an integer overrides the system parameter and sets mts to
            // 1. An empty or non-numeric value leaves dztype as it was and mts at 0. Example:
            // parameter 3 with dzfpType "10" gives dztype 10 and mts 1; with dzfpType "abc" it
            // stays 3 and mts 0.
            string dztypestr = htax.dzfpType;
            // mts is read only in branch 10, where for CompanyID 221 it chooses the invoice type
            // and the call form.
            int mts = 0;
            if (!string.IsNullOrEmpty(dztypestr))
            {
                int dztypeint = 0;
                if (int.TryParse(dztypestr, out dztypeint))
                {
                    dztype = dztypeint;
                    mts = 1;
                }
            }
            #endregion
            #region 开票参数
            // pars2 holds every parameter shared by all branches. Each successful branch appends
            // four result parameters to it before running Charge_API_ChargeBillDetail.
            COSystemLib.Base.ParameterList pars2 = new COSystemLib.Base.ParameterList();
            pars2.addParameter("@SourBillType", SqlDbType.VarChar, 20, SourBillType);
            pars2.addParameter("@SourBillNum", SqlDbType.VarChar, 20, SourBillNum);
            pars2.addParameter("@SourBillCode", SqlDbType.VarChar, 50, SourBillCode);
            // Branch 10 adds @DestBillType itself on every path. Skipping it here keeps the
            // parameter from being added twice and lets that branch choose the type.
            if (dztype != 10)
            {
                pars2.addParameter("@DestBillType", SqlDbType.VarChar, 20, DestBillType);
            }
            // The detail IDs not marked for invoicing go in as @SourList, and the marked ones as
            // @DestList.
            pars2.addParameter("@SourList", SqlDbType.VarChar, 0, SourList2);
            pars2.addParameter("@DestList", SqlDbType.VarChar, 0, dest_list);
            pars2.addParameter("@BillTitle", SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(CustomerName));
            pars2.addParameter("@CustomerTaxCode", SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(CustomerTaxCode));
            pars2.addParameter("@CustomerAddressPhone", SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(CustomerAddressPhone));
            pars2.addParameter("@CustomerBankAccount", SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(CustomerBankAccount));
            // The request serial number is stored twice, as @Fpqqlsh and @OrderNo. Both take its
            // value here, so the padding done in branch 18 reaches only that platform call, not
            // these parameters.
            pars2.addParameter("@Fpqqlsh", SqlDbType.VarChar, 1000, FPQQLSH);
            pars2.addParameter("@OrderNo", SqlDbType.VarChar, 1000, FPQQLSH);
            pars2.addParameter("@PrecinctID", SqlDbType.BigInt, 0, precinctid);
            // The current user comes from COSystemLib.Ado.SystemUsers, not from a method argument.
            pars2.addParameter("@UserID", SqlDbType.Int, 0, COSystemLib.Ado.SystemUsers.UserID);

            // GetData56 is a second BillTax built from the customer details and the three user
            // names. Branches 3, 4, 1, 5, 6 and 7 call their platform through it; the others
            // construct their own client from similar arguments.
            BillTax GetData56 = new BillTax(CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount, Remark, m, n, o, "");
            #endregion
            #region 航信平台
            // Every branch follows one pattern. It calls the platform and tests that platform's
            // own success signal. On success it adds @DestBillNum, @DestBillCode, @BillJPGUrl and
            // @BillPDFUrl and runs Charge_API_ChargeBillDetail. Otherwise it throws the platform's
            // message and code followed by skMessage, and nothing is written. Code 13 needs the
            // lower-case result "success" and a non-empty c_fphm on the first list item, and only
            // that item is recorded.
            if (dztype == 13)   //诺诺企业版
            {
                Obtelix.ElecInvoice.InvoiceNuonuo Demo = new Obtelix.ElecInvoice.InvoiceNuonuo(CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount, Remark, m, n, o, "", "");
                var result = Demo.PostDZFPBillInfoCxfServerKp(FPQQLSH, CustomerName, SourList, SourList1, "", 0, 1, "", "");
                if (result.result == "success" && COSystemLib.Base.PublicFuction.CNullToStr(result.list[0].c_fphm) != "")
                {
                    pars2.addParameter("@DestBillNum", SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(result.list[0].c_fphm));
                    pars2.addParameter("@DestBillCode", SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(result.list[0].c_fpdm));
                    pars2.addParameter("@BillJPGUrl", SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(result.list[0].c_jpg_url));
                    pars2.addParameter("@BillPDFUrl", SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(result.list[0].c_url));
                    retcode = COSystemLib.DataSource.RunProc("Charge_API_ChargeBillDetail", pars2, billData);
                    if (retcode.Code < 0)
                    {
                        throw new Exception(retcode.Summary);
                    }
                }
                else
                {
                    throw new Exception("航信错误：" + result.errorMsg + "[" + result.result + "]" + skMessage);
                }
            }
            else if (dztype == 3)   //航信平台
            {
                // Same test and fields as code 13, but the call goes through GetData56 and passes
                // "" where code 13 passes 1.
                var result = GetData56.PostDZFPBillInfoCxfServerKp(FPQQLSH, CustomerName, SourList, SourList1, "", 0, "", "", "");
                if (result.result == "success" && COSystemLib.Base.PublicFuction.CNullToStr(result.list[0].c_fphm) != "")
                {
                    pars2.addParameter("@DestBillNum", SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(result.list[0].c_fphm));
                    pars2.addParameter("@DestBillCode", SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(result.list[0].c_fpdm));
                    pars2.addParameter("@BillJPGUrl", SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(result.list[0].c_jpg_url));
                    pars2.addParameter("@BillPDFUrl", SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(result.list[0].c_url));
                    retcode = COSystemLib.DataSource.RunProc("Charge_API_ChargeBillDetail", pars2, billData);
                    if (retcode.Code < 0)
                    {
                        throw new Exception(retcode.Summary);
                    }
                }
                else
                {
                    throw new Exception("航信错误：" + result.errorMsg + "[" + result.result + "]" + skMessage);
                }
            }
            else if (dztype == 4)//天创票通
            {
                TCISDZFPResponse objResDZFP;
                objResDZFP = GetData56.PostDZFPBillInfoTCIS(CustomerName, SourList, SourList1, "");
                // Only code "3" counts as success. The single url field is stored as both the
                // image link and the PDF link.
                if (objResDZFP.code == "3")
                {
                    pars2.addParameter("@DestBillNum", SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(objResDZFP.@object.fphm));
                    pars2.addParameter("@DestBillCode", SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(objResDZFP.@object.fpdm));
                    pars2.addParameter("@BillJPGUrl", SqlDbType.VarChar, 0, COSystemLib.Base.PublicFuction.CNullToStr(objResDZFP.url));
                    pars2.addParameter("@BillPDFUrl", SqlDbType.VarChar, 0, COSystemLib.Base.PublicFuction.CNullToStr(objResDZFP.url));
                    retcode = COSystemLib.DataSource.RunProc("Charge_API_ChargeBillDetail", pars2, billData);
                    if (retcode.Code < 0)
                    {
                        throw new Exception(retcode.Summary);
                    }
                }
                else
                {
                    throw new Exception(objResDZFP.message + "[" + objResDZFP.code + "]" + skMessage);
                }
            }
            else if (dztype == 1)   //(兆恪平台)
            {
                DZFPResponse objResDZFP;
                // Succeeds only on ReturnCode 0 and stores the BillNum, BillCode, BillJPGUrl and
                // BillPDFUrl fields of the response directly.
                objResDZFP = GetData56.PostDZFPBillInfo(FPQQLSH, CustomerName, SourList, SourList1, "", "");
                if (objResDZFP.ReturnCode == 0)
                {
                    pars2.addParameter("@DestBillNum", SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(objResDZFP.BillNum));
                    pars2.addParameter("@DestBillCode", SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(objResDZFP.BillCode));
                    pars2.addParameter("@BillJPGUrl", SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(objResDZFP.BillJPGUrl));
                    pars2.addParameter("@BillPDFUrl", SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(objResDZFP.BillPDFUrl));
                    retcode = COSystemLib.DataSource.RunProc("Charge_API_ChargeBillDetail", pars2, billData);
                    if (retcode.Code < 0)
                    {
                        throw new Exception(retcode.Summary);
                    }
                }
                else
                {
                    throw new Exception(objResDZFP.ReturnMsg + "[" + objResDZFP.ReturnCode + "]" + skMessage);
                }
            }
            else if (dztype == 5)   //五恒实时国税请求接口
            {
                WHHZMResponse objResDZFP;
                objResDZFP = GetData56.WHPostDZFPBillInfA9(FPQQLSH, CustomerName, SourList, SourList1, "", 0, "");
                // Either RETURNCODE "0000" or a non-empty FP_HM is enough, so a response that
                // carries a number under another code is still recorded. PDF_URL fills both links
                // and, unlike the other fields, is not passed through CNullToStr.
                if (objResDZFP.RETURNCODE == "0000" || COSystemLib.Base.PublicFuction.CNullToStr(objResDZFP.FP_HM) != "")
                {
                    pars2.addParameter("@DestBillNum", SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(objResDZFP.FP_HM));
                    pars2.addParameter("@DestBillCode", SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(objResDZFP.FP_DM));
                    pars2.addParameter("@BillJPGUrl", SqlDbType.VarChar, 1000, objResDZFP.PDF_URL);
                    pars2.addParameter("@BillPDFUrl", SqlDbType.VarChar, 1000, objResDZFP.PDF_URL);
                    retcode = COSystemLib.DataSource.RunProc("Charge_API_ChargeBillDetail", pars2, billData);
                    if (retcode.Code < 0)
                    {
                        throw new Exception(retcode.Summary);
                    }
                }
                else
                {
                    throw new Exception(objResDZFP.RETURNMESSAGE + "[" + objResDZFP.RETURNCODE + "]" + skMessage);
                }
            }
            else if (dztype == 6)   //艾信诺安全平台(税盘)脚本
            {
                SzAisinoDzfpResult objResDZFP;
                objResDZFP = GetData56.PostSzAisinoDzfp(FPQQLSH, CustomerName, SourList, SourList1, "", "", "");
                // Uses the same either-or test as code 5, applied to RETURNCODE and FPHM. PDFURL
                // fills both links.
                if (objResDZFP.RETURNCODE == "0000" || COSystemLib.Base.PublicFuction.CNullToStr(objResDZFP.FPHM) != "")
                {
                    pars2.addParameter("@DestBillNum", SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(objResDZFP.FPHM));
                    pars2.addParameter("@DestBillCode", SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(objResDZFP.FPDM));
                    pars2.addParameter("@BillJPGUrl", SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(objResDZFP.PDFURL));
                    pars2.addParameter("@BillPDFUrl", SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(objResDZFP.PDFURL));
                    retcode = COSystemLib.DataSource.RunProc("Charge_API_ChargeBillDetail", pars2, billData);
                    if (retcode.Code < 0)
                    {
                        throw new Exception(retcode.Summary);
                    }
                }
                else
                {
                    throw new Exception(objResDZFP.RETURNMSG + "[" + objResDZFP.RETURNCODE + "]" + skMessage);
                }
            }
            else if (dztype == 7)   //航天信息
            {
                DZFPResponse objResDZFP;
                // Uses PostDZFPBillInfo51 with the same ReturnCode 0 test and response fields as
                // code 1.
                objResDZFP = GetData56.PostDZFPBillInfo51(FPQQLSH, CustomerName, SourList, SourList1, "", 0, "");
                if (objResDZFP.ReturnCode == 0)
                {
                    pars2.addParameter("@DestBillNum", SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(objResDZFP.BillNum));
                    pars2.addParameter("@DestBillCode", SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(objResDZFP.BillCode));
                    pars2.addParameter("@BillJPGUrl", SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(objResDZFP.BillJPGUrl));
                    pars2.addParameter("@BillPDFUrl", SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(objResDZFP.BillPDFUrl));
                    retcode = COSystemLib.DataSource.RunProc("Charge_API_ChargeBillDetail", pars2, billData);
                    if (retcode.Code < 0)
                    {
                        throw new Exception(retcode.Summary);
                    }
                }
                else
                {
                    throw new Exception(objResDZFP.ReturnMsg + "[" + objResDZFP.ReturnCode + "]" + skMessage);
                }
            }
            else if (dztype == 8)   //福建百旺
            {
                // Builds its own client from the customer details and user names. ReturnCode 0
                // decides success.
                Obtelix.ElecInvoice.InvoiceFJBW Demo = new Obtelix.ElecInvoice.InvoiceFJBW(CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount, Remark, m, n, o, "");
                var result = Demo.PostDZFPBillInfoFJ(FPQQLSH, CustomerName, SourList, SourList1, "", 0, "");
                if (result.ReturnCode == 0)
                {
                    pars2.addParameter("@DestBillNum", SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(result.BillNum));
                    pars2.addParameter("@DestBillCode", SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(result.BillCode));
                    pars2.addParameter("@BillJPGUrl", SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(result.BillJPGUrl));
                    pars2.addParameter("@BillPDFUrl", SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(result.BillPDFUrl));
                    retcode = COSystemLib.DataSource.RunProc("Charge_API_ChargeBillDetail", pars2, billData);
                    if (retcode.Code < 0)
                    {
                        throw new Exception(retcode.Summary);
                    }
                }
                else
                {
                    throw new Exception(result.ReturnMsg + "[" + result.ReturnCode + "]" + skMessage);
                }
            }
            else if (dztype == 9)   //湖仪
            {
                Obtelix.ElecInvoice.InvoiceHY Demo = new Obtelix.ElecInvoice.InvoiceHY(CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount, Remark, m, n, o, "");
                var result = Demo.PostDZFPBillInfoHY(FPQQLSH, CustomerName, SourList, SourList1, "", 0, "");
                // Only the upper-case result "SUCCESS" is tested, and fp_hm is recorded without a
                // non-empty check. The image and PDF links come from jpg_url and url.
                if (result.result == "SUCCESS")
                {
                    pars2.addParameter("@DestBillNum", SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(result.fp_hm));
                    pars2.addParameter("@DestBillCode", SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(result.fp_dm));
                    pars2.addParameter("@BillJPGUrl", SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(result.jpg_url));
                    pars2.addParameter("@BillPDFUrl", SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(result.url));
                    retcode = COSystemLib.DataSource.RunProc("Charge_API_ChargeBillDetail", pars2, billData);
                    if (retcode.Code < 0)
                    {
                        throw new Exception(retcode.Summary);
                    }
                }
                else
                {
                    throw new Exception(result.msg + "[" + result.result + "]" + skMessage);
                }
            }
            else if (dztype == 10)   //百望
            {
                Obtelix.ElecInvoice.InvoiceBaiWang Demo = new Obtelix.ElecInvoice.InvoiceBaiWang(CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount, Remark, m, n, o, "");
                // result starts as an empty response, so the invoiceNo test below reads whichever
                // call filled it.
                com.baiwang.bop.response.entity.InvoiceOpenResponse result = new com.baiwang.bop.response.entity.InvoiceOpenResponse();
                // Outside CompanyID 221, the default type from GetBillType(1) is used. For 221,
                // mts 0 does the same, while mts 1 uses GetBillType(4) and the call form that also
                // passes 4 and Email.
                if (COSystemLib.Ado.SystemCompany.Company.CompanyID != 221)
                {
                    pars2.addParameter("@DestBillType", SqlDbType.VarChar, 20, DestBillType);
                    result = Demo.PostDZFPBillInfoBw(FPQQLSH, CustomerName, SourList, SourList1, "", 0, "");
                }
                else
                {
                    if (mts == 0)
                    {
                        pars2.addParameter("@DestBillType", SqlDbType.VarChar, 20, DestBillType);
                        result = Demo.PostDZFPBillInfoBw(FPQQLSH, CustomerName, SourList, SourList1, "", 0, "");
                    }
                    else
                    {
                        string newDestBillType = GetBillType(4);//开票类型
                        pars2.addParameter("@DestBillType", SqlDbType.VarChar, 20, newDestBillType);
                        result = Demo.PostDZFPBillInfoBw(FPQQLSH, CustomerName, SourList, SourList1, "", 0, 4, "", Email);
                    }
                }

                // Success is judged only by a non-empty invoiceNo. The message field is stored in
                // both link parameters, and on failure message and code form the exception text.
                if (COSystemLib.Base.PublicFuction.CNullToStr(result.invoiceNo) != "")
                {
                    pars2.addParameter("@DestBillNum", SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(result.invoiceNo));
                    pars2.addParameter("@DestBillCode", SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(result.invoiceCode));
                    pars2.addParameter("@BillJPGUrl", SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(result.message));
                    pars2.addParameter("@BillPDFUrl", SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(result.message));
                    retcode = COSystemLib.DataSource.RunProc("Charge_API_ChargeBillDetail", pars2, billData);
                    if (retcode.Code < 0)
                    {
                        throw new Exception(retcode.Summary);
                    }
                }
                else
                {
                    throw new Exception(result.message + "[" + result.code + "]" + skMessage);
                }
            }
            else if (dztype == 12)   //国信
            {
                Obtelix.ElecInvoice.InvoiceTorvomex Demo = new Obtelix.ElecInvoice.InvoiceTorvomex(CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount, Remark, m, n, o, "");
                // Passes two empty strings after SourList1 and succeeds on ReturnCode 0.
                var result = Demo.PostDZFPBillInfo(FPQQLSH, CustomerName, SourList, SourList1, "", "", "");
                if (result.ReturnCode == 0)
                {
                    pars2.addParameter("@DestBillNum", SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(result.BillNum));
                    pars2.addParameter("@DestBillCode", SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(result.BillCode));
                    pars2.addParameter("@BillJPGUrl", SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(result.BillJPGUrl));
                    pars2.addParameter("@BillPDFUrl", SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(result.BillPDFUrl));
                    retcode = COSystemLib.DataSource.RunProc("Charge_API_ChargeBillDetail", pars2, billData);
                    if (retcode.Code < 0)
                    {
                        throw new Exception(retcode.Summary);
                    }
                }
                else
                {
                    throw new Exception(result.ReturnMsg + "[" + result.ReturnCode + "]" + skMessage);
                }
            }
            else if (dztype == 14)   //百望通税通
            {
                Obtelix.ElecInvoice.InvoiceBaiWangTong Demo = new Obtelix.ElecInvoice.InvoiceBaiWangTong(CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount, Remark, m, n, o, "");
                // Takes ReturnCode 0 as success and stores the response's bill number, code and
                // both links.
                var result = Demo.PostDZFPBillInfoCxfServerKp(FPQQLSH, CustomerName, SourList, SourList1, "", 0, 1, "", "");
                if (result.ReturnCode == 0)
                {
                    pars2.addParameter("@DestBillNum", SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(result.BillNum));
                    pars2.addParameter("@DestBillCode", SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(result.BillCode));
                    pars2.addParameter("@BillJPGUrl", SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(result.BillJPGUrl));
                    pars2.addParameter("@BillPDFUrl", SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(result.BillPDFUrl));
                    retcode = COSystemLib.DataSource.RunProc("Charge_API_ChargeBillDetail", pars2, billData);
                    if (retcode.Code < 0)
                    {
                        throw new Exception(retcode.Summary);
                    }
                }
                else
                {
                    throw new Exception(result.ReturnMsg + "[" + result.ReturnCode + "]" + skMessage);
                }
            }
            else if (dztype == 15)   //济南百旺
            {
                Obtelix.ElecInvoice.InvoiceJSBW Demo = new Obtelix.ElecInvoice.InvoiceJSBW(CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount, Remark, m, n, o, "");
                var result = Demo.PostDZFPBillInfoHY(FPQQLSH, CustomerName, SourList, SourList1, "", 0, "", 0, "");
                // Needs "SUCCESS" and a non-empty fp_hm. url fills both links.
                if (result.result == "SUCCESS" && COSystemLib.Base.PublicFuction.CNullToStr(result.fp_hm) != "")
                {
                    pars2.addParameter("@DestBillNum", SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(result.fp_hm));
                    pars2.addParameter("@DestBillCode", SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(result.fp_dm));
                    pars2.addParameter("@BillJPGUrl", SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(result.url));
                    pars2.addParameter("@BillPDFUrl", SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(result.url));
                    retcode = COSystemLib.DataSource.RunProc("Charge_API_ChargeBillDetail", pars2, billData);
                    if (retcode.Code < 0)
                    {
                        throw new Exception(retcode.Summary);
                    }
                }
                else
                {
                    throw new Exception(result.msg + "[" + result.result + "]" + skMessage);
                }
            }
            else if (dztype == 16)   //CA数科
            {
                Obtelix.ElecInvoice.InvoiceHTJH Demo = new Obtelix.ElecInvoice.InvoiceHTJH(CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount, Remark, m, n, o, "");
                // Passes one more trailing empty string than code 14 and takes ReturnCode 0 as
                // success.
                var result = Demo.PostDZFPBillInfoCxfServerKp(FPQQLSH, CustomerName, SourList, SourList1, "", 0, 1, "", "", "");
                if (result.ReturnCode == 0)
                {
                    pars2.addParameter("@DestBillNum", SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(result.BillNum));
                    pars2.addParameter("@DestBillCode", SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(result.BillCode));
                    pars2.addParameter("@BillJPGUrl", SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(result.BillJPGUrl));
                    pars2.addParameter("@BillPDFUrl", SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(result.BillPDFUrl));
                    retcode = COSystemLib.DataSource.RunProc("Charge_API_ChargeBillDetail", pars2, billData);
                    if (retcode.Code < 0)
                    {
                        throw new Exception(retcode.Summary);
                    }
                }
                else
                {
                    throw new Exception(result.ReturnMsg + "[" + result.ReturnCode + "]" + skMessage);
                }
            }
            else if (dztype == 17)  //诺诺企业生产
            {
                Obtelix.ElecInvoice.InvoiceNuonuoEnterprise Demo = new Obtelix.ElecInvoice.InvoiceNuonuoEnterprise(CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount, Remark, m, n, o, "");
                var result = Demo.PostDZFPBillInfoCxfServerKp(FPQQLSH, CustomerName, SourList, SourList1, "", 0, 1, "");
                // Success needs code "E0000" and a number on the first result item. The failure
                // message reads the first result item only when the code is "E0000".
                if (result.code == "E0000" && COSystemLib.Base.PublicFuction.CNullToStr(result.result[0].invoiceNo) != "")
                {
                    pars2.addParameter("@DestBillNum", SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(result.result[0].invoiceNo));
                    pars2.addParameter("@DestBillCode", SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(result.result[0].invoiceCode));
                    pars2.addParameter("@BillJPGUrl", SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(result.result[0].pictureUrl));
                    pars2.addParameter("@BillPDFUrl", SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(result.result[0].pdfUrl));
                    retcode = COSystemLib.DataSource.RunProc("Charge_API_ChargeBillDetail", pars2, billData);
                    if (retcode.Code < 0)
                    {
                        throw new Exception(retcode.Summary);
                    }
                }
                else
                {
                    // In that case the first item's statusMsg and failCause form the text. Any
                    // other code uses describe and the code itself.
                    if (result.code == "E0000")
                    {
                        throw new Exception(result.result[0].statusMsg + "[" + result.result[0].failCause + "]" + skMessage);
                    }
                    else
                    {
                        throw new Exception(result.describe + "[" + result.code + "]" + skMessage);
                    }
                }
            }
            else if (dztype == 18)  //中盛科技
            {
                // Makes a 32-character hex string from a new Guid with its dashes removed. A
                // serial number shorter than 20 characters is padded from it to exactly 20, for
                // example 12 characters gain 8. Longer ones are left unchanged.
                string newOrderNo = Guid.NewGuid().ToString().Replace("-", "").Substring(0, 32);
                if (FPQQLSH.Length < 20)
                {
                    FPQQLSH = FPQQLSH + newOrderNo.Substring(0, 20 - FPQQLSH.Length);
                }
                // This client receives Email through its constructor rather than through the call.
                Obtelix.ElecInvoice.InvoiceZS Demo = new Obtelix.ElecInvoice.InvoiceZS(CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount, Remark, m, n, o, "",Email);
                var result = Demo.PostDZFPBillInfoCxfServerKp(FPQQLSH, CustomerName, SourList, SourList1, "", 0, 1, "");
                // Success needs code "0" and a non-empty data.invoiceNumber. data.PDFUrl fills
                // both links.
                if (result.code == "0" && COSystemLib.Base.PublicFuction.CNullToStr(result.data.invoiceNumber)!="")
                {
                    pars2.addParameter("@DestBillNum", SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(result.data.invoiceNumber));
                    pars2.addParameter("@DestBillCode", SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(result.data.invoiceCode));
                    pars2.addParameter("@BillJPGUrl", SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(result.data.PDFUrl));
                    pars2.addParameter("@BillPDFUrl", SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(result.data.PDFUrl));
                    retcode = COSystemLib.DataSource.RunProc("Charge_API_ChargeBillDetail", pars2, billData);
                    if (retcode.Code < 0)
                    {
                        throw new Exception(retcode.Summary);
                    }
                }
                else
                {
                    throw new Exception(result.message + "[" + result.code + "]" + skMessage);
                }
            }
            else if (dztype == 19)  //国信测试
            {
                // Also passes Email to the constructor. Success needs code "0000" and a non-empty
                // data.FP_HM, whose PDF_URL fills both links.
                Obtelix.ElecInvoice.InvoiceGX Demo = new Obtelix.ElecInvoice.InvoiceGX(CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount, Remark, m, n, o, "",Email);
                var result = Demo.PostDZFPBillInfoCxfServerKp(FPQQLSH, CustomerName, SourList, SourList1, "", 0, 1, "");
                if (result.code == "0000" && COSystemLib.Base.PublicFuction.CNullToStr(result.data.FP_HM) != "")
                {
                    pars2.addParameter("@DestBillNum", SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(result.data.FP_HM));
                    pars2.addParameter("@DestBillCode", SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(result.data.FP_DM));
                    pars2.addParameter("@BillJPGUrl", SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(result.data.PDF_URL));
                    pars2.addParameter("@BillPDFUrl", SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(result.data.PDF_URL));
                    retcode = COSystemLib.DataSource.RunProc("Charge_API_ChargeBillDetail", pars2, billData);
                    if (retcode.Code < 0)
                    {
                        throw new Exception(retcode.Summary);
                    }
                }
                else
                {
                    throw new Exception(result.message + "[" + result.code + "]" + skMessage);
                }
            }
            else if (dztype == 20)   //电子诺诺
            {
                Obtelix.ElecInvoice.InvoiceNuonuoBillingNew Demo = new Obtelix.ElecInvoice.InvoiceNuonuoBillingNew(CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount, Remark, m, n, o, "");
                var result = Demo.PostDZFPBillInfoCxfServerKp(FPQQLSH, CustomerName, SourList, SourList1, "", 0, 1, "");
                // Uses the same success test and first-item fields as code 17.
                if (result.code == "E0000" && COSystemLib.Base.PublicFuction.CNullToStr(result.result[0].invoiceNo) != "")
                {
                    pars2.addParameter("@DestBillNum", SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(result.result[0].invoiceNo));
                    pars2.addParameter("@DestBillCode", SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(result.result[0].invoiceCode));
                    pars2.addParameter("@BillJPGUrl", SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(result.result[0].pictureUrl));
                    pars2.addParameter("@BillPDFUrl", SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(result.result[0].pdfUrl));
                    retcode = COSystemLib.DataSource.RunProc("Charge_API_ChargeBillDetail", pars2, billData);
                    if (retcode.Code < 0)
                    {
                        throw new Exception(retcode.Summary);
                    }
                }
                else
                {
                    if (result.code == "E0000")
                    {
                        throw new Exception(result.result[0].statusMsg + "[" + result.result[0].failCause + "]" + skMessage);
                    }
                    else
                    {
                        // Unlike code 17, a failure with a code other than E0000 reports describe
                        // without the code.
                        throw new Exception(result.describe + skMessage);
                    }
                }
            }
            else if (dztype == 21)   //华兴科技电票
            {
                Obtelix.ElecInvoice.InvoiceHXBillingNew Demo = new Obtelix.ElecInvoice.InvoiceHXBillingNew(CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount, Remark, m, n, o, "");
                var result = Demo.PostDZFPBillInfoCxfServerKp(FPQQLSH, CustomerName, SourList, SourList1, "", 0, 1, "");
                // Success needs code "200" and a non-empty invoiceNumber on the first data item,
                // whose pdfUrl fills both links.
                if (result.code == "200" && COSystemLib.Base.PublicFuction.CNullToStr(result.data[0].invoiceNumber) != "")
                {
                    pars2.addParameter("@DestBillNum", SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(result.data[0].invoiceNumber));
                    pars2.addParameter("@DestBillCode", SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(result.data[0].invoiceCode));
                    pars2.addParameter("@BillJPGUrl", SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(result.data[0].pdfUrl));
                    pars2.addParameter("@BillPDFUrl", SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(result.data[0].pdfUrl));
                    retcode = COSystemLib.DataSource.RunProc("Charge_API_ChargeBillDetail", pars2, billData);
                    if (retcode.Code < 0)
                    {
                        throw new Exception(retcode.Summary);
                    }
                }
                else
                {
                    // With code 200 but no number, the first item's status picks the message.
                    // Status 0 tells the user invoicing is still running and to fetch the result
                    // from the pending-invoice query once the tax control system confirms it.
                    // Status 2 adds its errorMessage. Any other case reports message alone.
                    if (result.code == "200" && result.data[0].status == 0)
                    {
                        throw new Exception(result.message + "[开票中，请确认税控中开具成功后再到待开票查询中获取]" + skMessage);
                    }
                    else if (result.code == "200" && result.data[0].status == 2)
                    {
                        throw new Exception(result.message + "[" + result.data[0].errorMessage + "]" + skMessage);
                    }
                    else
                    {
                        throw new Exception(result.message + skMessage);
                    }
                }
            }
            #endregion
            // If dztype matches none of the codes above, no platform is called, nothing is
            // recorded and the table comes back empty.
            return billData;
        }
    }
}
