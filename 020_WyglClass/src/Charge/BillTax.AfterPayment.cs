/*
 * Issues an electronic invoice for received payments and records it. PostDZFPBillInfo picks a
 * provider type, first from a system parameter and then from the house tax setting, and calls that
 * provider with the comma-separated payment and pre-payment IDs. On an accepted response it stores
 * the invoice through the Wygl_APP_Bill_InputSave procedure and normally deletes the session. On a
 * rejected response, back-office requests usually put the payments back to not-invoiced and delete
 * the session before throwing. Every exception inside the main try reaches one catch, which marks
 * the serial failed through DoFailDzBillInfo and rethrows with a fixed prefix.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Xml.XPath;
using System.Transactions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using WyglClass.Properties;
using COSystemLib.Base;
using Ado = COSystemLib.Ado;
using WyglClass.WuYeLLL;
using Newtonsoft.Json.Schema;
using System.Web.Services;
using WyglClass.eliWebService;
using System.Web;
using Obtelix.ElecInvoice;
using DESDZFP;
using SzfsWebserviceV2Api;
using WyglClass.InvoiceHangxin;
using ThoughtWorks.QRCode.Codec;
//航信百旺电子发票服务


namespace WyglClass.Charge
{
    public partial class BillTax
    {
        /// <summary>
        /// 收款成功后请求电子发票
        /// </summary>
        /// <param name="FPQQLSH">与票据流水号一致</param>
        /// <param name="CustomerName">开票的名称(乙方管理单位名称)</param>
        /// <param name="CustomerTaxCode">乙方管理单位识别代码</param>
        /// <param name="CustomerAddressPhone">乙方管理单位的地址和电话</param>
        /// <param name="CustomerBankAccount">乙方管理单位收款账户银行和账号</param>
        /// <param name="Remark">发票备注</param>
        /// <param name="ChargePaymentID">收款ID</param>
        /// <param name="ChargePreID">预收ID</param>
        public void PostDZFPBillInfo(string FPQQLSH, string CustomerName, string CustomerTaxCode, string CustomerAddressPhone, string CustomerBankAccount
            , string Remark, string ChargePaymentID, string ChargePreID, string kPRUserName, string fHRUserName, string sKRUserName, string MobilePhone
            , string SessionID, int IsAlipayCharge, string chargeBacklist, string UnitValue, string Email, string ListStandard, string kce = "", string spdetails = "", long FileID = 0, string reasonType = "", string OpUserID = "")
        {
            // Provider selector read from a system parameter. The per-house setting read below can
            // replace it, so this value only applies when that setting is empty or not numeric.
            COSystemLib.Ado.SystemParamValue sys = new COSystemLib.Ado.SystemParamValue();
            // The method returns nothing. A provider rejection reaches the caller only as an
            // exception, while a failed save (rc.Code not above 0) in most branches just calls
            // DoFailDzBillInfo and returns normally. This parameter read happens before the try
            // block, so an error here is not passed through DoFailDzBillInfo.
            int DzFpType = PublicFuction.CNullToInt(sys.getParamValue("3035200605", "8"));
            //DZFP_type=type值为1 使用：租金版本百旺电子发票对接文档 百旺文档
            //DZFP_type=type值为2 使用：《租金电子发票对接服务》_0630 A9文档
            //DZFP_type=type值为3 使用：租金电子发票接口V2.0航信文档
            //DZFP_type=type值为4 使用：租金电子发票接口V2.3 天诚文档
            //DZFP_type=type值为5 使用：A9电子发票对接服务
            //DZFP_type=type值为6 使用：租改造金接入苏州市政新开票文档
            //DZFP_type=7 接四川国税金财航信
            //DZFP_type = 8 接福州航信
            //DZFP_type = 9 接海鹚百旺天财
            //DZFP_type = 10 接平台百旺内部开票
            //DZFP_type = 11 接乐税
            //DZFP_type = 12 接国信
            //DZFP_type = 13 接诺诺接口 税控服务器接口
            //DZFP_type = 14 接百旺航信 税控服务器接口
            //DZFP_type = 15 接江苏百旺 税控服务器接口
            //DZFP_type = 16 接汇通金航 税控服务器接口
            //DZFP_type = 17 新诺诺接口
            //DZFP_type = 18 接知数电子发票接口
            //DZFP_type = 19 广信
            //DZFP_type = 20 新诺诺计量接口
            //DZFP_type = 21 航信新平台计量接口
            try
            {
                // bill carries the buyer's tax code, address and phone, bank account, remark, the
                // three user names, the mobile phone, Email and ListStandard. It is the provider
                // object for types 1, 2, 4, 5, 6 and 7. Type 3 calls the current instance instead,
                // and the other branches build their own provider objects, none of which receives
                // ListStandard.
                BillTax bill = new BillTax(CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount,
                    Remark, kPRUserName, fHRUserName, sKRUserName, MobilePhone,Email, ListStandard);
                // paraAdd collects the procedure arguments for whichever branch runs, and only one
                // branch runs, so it is filled once. The set differs per branch: TaxNo and
                // Identity, Kprq, FileID and ReasonType appear only in some branches, and type 4
                // sends no OrderNo.
                ParameterList paraAdd = new ParameterList();
                // dt is handed to every RunProc call below and is not read again in this method.
                DataTable dt = new DataTable();
                // The empty HouseTaxInfo is replaced by one of the two lookups below, and only its
                // dzfpType is used afterwards.
                HouseTaxInfo tax = new HouseTaxInfo();
                // An empty payment ID means only pre-payments are being invoiced, so the tax
                // setting is looked up from the first pre-payment instead.
                if (PublicFuction.CNullToStr(ChargePaymentID) == "")
                {
                    // GetHouseTaxSetting2 receives the complete comma-separated pre-payment string
                    // and 0, and that method decides which row supplies the setting.
                    tax = GetHouseTaxSetting2(ChargePreID, 0);
                }
                else
                {
                    // When both lists are given, the payment list decides the house setting and
                    // the pre-payment list is not consulted for it.
                    tax = GetHouseTaxSetting(ChargePaymentID, 0);
                }
                string dzfpType = tax.dzfpType;
                // A numeric house-level provider type overrides the system parameter. A
                // non-numeric or empty value leaves the system default in force.
                if (!string.IsNullOrEmpty(dzfpType))
                {
                    int id = 0;
                    // int.TryParse accepts leading and trailing spaces, so " 13" gives 13, while
                    // "13a" or "8.0" fails and the system value stays. A house value of "0" or
                    // "22" parses but matches no branch below, so no provider is called and
                    // nothing is thrown.
                    if (int.TryParse(dzfpType, out id))
                    {
                        DzFpType = id;
                    }
                }
                // Each branch calls its provider and, on success, saves through
                // Wygl_APP_Bill_InputSave. On failure it undoes the "invoicing" state of the
                // payments when the request came from a back-office user (IsAlipayCharge == 0),
                // then throws. An unknown type matches no branch and returns without doing
                // anything.
                if (DzFpType == 3)
                {
                    //航信（新平台）
                    QueryElectricKpResult robj = PostDZFPBillInfoCxfServerKp(FPQQLSH, CustomerName, ChargePaymentID, ChargePreID, SessionID, 0, kce, spdetails, chargeBacklist);

                    // Invoices held for review are reported as an exception. The outer catch
                    // therefore also runs DoFailDzBillInfo for them.
                    if (robj.IsCheck == 1)
                    {
                        // This throw comes before any reset or session deletion. The payments keep
                        // their invoicing state and the session survives, even for back-office
                        // requests. Only the outer catch's DoFailDzBillInfo runs, and the caller
                        // sees the review message behind the catch's prefix.
                        throw new Exception("您的发票已进入待审核流程");
                    }
                    // Success needs both a "success" result and a non-empty invoice number in the
                    // first list entry. A "success" without a number falls through to the failure
                    // path below.
                    if (robj.result == "success" && PublicFuction.CNullToStr(robj.list[0].c_fphm) != "")
                    {
                        ReturnCode rc = new ReturnCode();
                        // list[0] is indexed only after result equals "success", because && stops
                        // at the first false test. An empty list on a "success" result would throw
                        // in that test and end in the outer catch. Every invoice field of this
                        // branch comes from that first entry, while TaxNo and Identity come from
                        // the top level of the result.
                        paraAdd.addParameter("@BillNum", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(robj.list[0].c_fphm));
                        paraAdd.addParameter("@BillCode", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(robj.list[0].c_fpdm));
                        // The stored bill type here is GetDZBillType(), not a value from the
                        // provider response.
                        paraAdd.addParameter("@BillType", SqlDbType.VarChar, 10, GetDZBillType());
                        // The stored invoice title is the CustomerName argument, the same name
                        // that was sent to the provider.
                        paraAdd.addParameter("@BillTitle", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerName));
                        // Payment and pre-payment IDs are passed as the raw comma-separated lists,
                        // so the procedure handles splitting them.
                        paraAdd.addParameter("@ChargePaymentIDs", SqlDbType.VarChar, 0, ChargePaymentID);
                        // ChargePreID is stored as given, so a payments-only invoice sends an
                        // empty pre-payment list to the procedure.
                        paraAdd.addParameter("@ChargePreIDs", SqlDbType.VarChar, 0, ChargePreID);
                        paraAdd.addParameter("@SessionID", SqlDbType.VarChar, 1000, SessionID);
                        paraAdd.addParameter("@BillJPGUrl", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(robj.list[0].c_jpg_url));
                        paraAdd.addParameter("@BillPDFUrl", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(robj.list[0].c_url));
                        paraAdd.addParameter("@BillRemark", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(Remark));
                        paraAdd.addParameter("@CustomerTaxCode", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerTaxCode));
                        paraAdd.addParameter("@CustomerAddressPhone", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerAddressPhone));
                        paraAdd.addParameter("@CustomerBankAccount", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerBankAccount));
                        // Fpqqlsh keeps the provider's own request serial from c_fpqqlsh, while
                        // OrderNo keeps the caller's FPQQLSH, so the two columns can differ for
                        // this provider.
                        paraAdd.addParameter("@Fpqqlsh", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(robj.list[0].c_fpqqlsh));
                        paraAdd.addParameter("@OrderNo", SqlDbType.VarChar, 1000, FPQQLSH);
                        // Tax number and identity are only sent by this branch, type 13, and (as
                        // empty strings) types 20 and 21.
                        paraAdd.addParameter("@TaxNo", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(robj.taxNo));
                        paraAdd.addParameter("@Identity", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(robj.identity));
                        // The stored user is the logged-in session user. Only type 1 can
                        // substitute OpUserID.
                        paraAdd.addParameter("@UserID", SqlDbType.BigInt, 8, Ado.SystemUsers.UserID);
                        
                        // RunProc's ReturnCode decides the rest. A Code above 0 counts as stored,
                        // and any other Code, including 0, goes to DoFailDzBillInfo without an
                        // exception.
                        rc = COSystemLib.DataSource.RunProc("Wygl_APP_Bill_InputSave", paraAdd, dt);
                        // The session is cleared only after the invoice is stored. If storing
                        // fails, the session is kept and DoFailDzBillInfo records the failure
                        // instead.
                        if (rc.Code > 0)
                        {
                            DeleteSessionID(SessionID);
                            // Charge-back linking only happens in types 3, 6 and 13, and only
                            // after a successful save.
                            if (PublicFuction.CNullToStr(chargeBacklist) != "")
                            {
                                // ChargeBack runs after the invoice was stored and the session
                                // deleted. If it throws, the saved invoice stays, the outer catch
                                // still calls DoFailDzBillInfo for FPQQLSH, and the caller
                                // receives an error for an invoice that was recorded.
                                ChargeBack(chargeBacklist, PublicFuction.CNullToStr(robj.list[0].c_fphm), PublicFuction.CNullToStr(robj.list[0].c_fpdm), GetDZBillType());
                            }
                        }
                        else
                        {
                            // No exception follows, so the method returns normally and the caller
                            // gets no error. The failed save is only recorded by DoFailDzBillInfo.
                            DoFailDzBillInfo(FPQQLSH, 0);
                        }
                    }
                    else
                    {
                        //如果开票失败从后台用户发起开票则将状态恢复为1未开票
                        if (IsAlipayCharge == 0)
                        {
                            // A failure whose message contains "不能重复" leaves the payments in their
                            // current invoicing state. A "success" result without an invoice
                            // number is also not reset.
                            if (robj.result != "success" && !robj.errorMsg.Contains("不能重复"))
                            {
                                // Every ID in the list, including each one in a single-ID list, is
                                // set back to state "1" (not invoiced) under the current user.
                                foreach (string stri in ChargePaymentID.Split(','))
                                {
                                    // The surrounding test reads errorMsg only when result is not
                                    // "success", because && stops early; a null errorMsg at that
                                    // point would throw before any reset. Each ID then gets a
                                    // fresh PaymentInfo and its own call with state "1". An empty
                                    // ChargePaymentID still splits into one empty element, so one
                                    // call is made with whatever CNullToInt64 returns for it. If a
                                    // call throws, earlier IDs stay reset and the session is not
                                    // deleted.
                                    new PaymentInfo().PaymentCancelDzBill(PublicFuction.CNullToInt64(stri), "1", PublicFuction.CNullToInt(Ado.SystemUsers.UserID.ToString()));
                                }
                                // Pre-payments are only reset when there are any. A call for
                                // payments only passes an empty ChargePreID here.
                                if (ChargePreID.Length > 0)
                                {
                                    // ChargePreID must not be null here, since .Length on null
                                    // throws and the outer catch would report that error instead
                                    // of the provider's.
                                    foreach (string str in ChargePreID.Split(','))
                                    {
                                        // CancelByDzBill takes the pre-payment ID and the user ID
                                        // as strings, while PaymentCancelDzBill above takes both
                                        // as numbers. Each pre-payment is reset to "1" by its own
                                        // call.
                                        new ChargePrePaymentSingle().CancelByDzBill(PublicFuction.CNullToStr(str), "1", Ado.SystemUsers.UserID.ToString());
                                    }
                                }
                            }

                            // The session is deleted even when the payments were left untouched.
                            DeleteSessionID(SessionID);

                            // When the overall result is "success", the provider's per-invoice
                            // status message is more specific than errorMsg, so it is used
                            // instead.
                            if (robj.result == "success")
                            {
                                // list[0] is present here: with a "success" result the earlier
                                // test already indexed it, so reaching this line means the entry
                                // was read once. For example, status "2" with message "M" reads
                                // 航信错误：M[2] followed by skMessage.
                                throw new Exception("航信错误：" + robj.list[0].c_resultmsg + "[" + robj.list[0].c_status + "]" + skMessage);
                            }
                            // errorMsg and result are joined as message[result] plus skMessage, a
                            // member of this class. The outer catch then adds "获取电子发票失败：", so
                            // errorMsg "E" with result "fail" reaches the caller as
                            // 获取电子发票失败：航信错误：E[fail] followed by skMessage.
                            throw new Exception("航信错误：" + robj.errorMsg + "[" + robj.result + "]" + skMessage);
                        }
                        else
                        {
                            // Requests not started by a back-office user come here. Nothing is
                            // reset and the session is not deleted, the same messages are thrown,
                            // and the outer catch still calls DoFailDzBillInfo.
                            if (robj.result == "success")
                            {
                                throw new Exception("航信错误：" + robj.list[0].c_resultmsg + "[" + robj.list[0].c_status + "]" + skMessage);
                            }
                            throw new Exception("航信错误：" + robj.errorMsg + "[" + robj.result + "]" + skMessage);
                        }

                    }
                }
                else if (DzFpType == 2)
                {
                    //新的航信A9
                    eliWebService.ReturnElectronice eliobj = bill.PostDZFPBillInfA9(FPQQLSH, CustomerName, ChargePaymentID, ChargePreID, SessionID);
                    // For this provider only "0000" counts as success. A returned invoice number
                    // with another code is treated as failure.
                    if (eliobj.returnCode == "0000")
                    {
                        ReturnCode rc = new ReturnCode();
                        // The invoice number and code are read from FP_HM and FP_DM. This
                        // provider's success test never looks at them, so a "0000" response
                        // without a number is still stored.
                        paraAdd.addParameter("@BillNum", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(eliobj.FP_HM));
                        paraAdd.addParameter("@BillCode", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(eliobj.FP_DM));
                        paraAdd.addParameter("@BillType", SqlDbType.VarChar, 10, GetDZBillType());
                        paraAdd.addParameter("@BillTitle", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerName));
                        paraAdd.addParameter("@ChargePaymentIDs", SqlDbType.VarChar, 0, ChargePaymentID);
                        paraAdd.addParameter("@ChargePreIDs", SqlDbType.VarChar, 0, ChargePreID);
                        paraAdd.addParameter("@SessionID", SqlDbType.VarChar, 1000, SessionID);
                        // This provider returns only a PDF link, so the same URL fills both the
                        // image and PDF columns.
                        paraAdd.addParameter("@BillJPGUrl", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(eliobj.PDF_URL));
                        paraAdd.addParameter("@BillPDFUrl", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(eliobj.PDF_URL));
                        paraAdd.addParameter("@BillRemark", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(Remark));
                        paraAdd.addParameter("@CustomerTaxCode", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerTaxCode));
                        paraAdd.addParameter("@CustomerAddressPhone", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerAddressPhone));
                        paraAdd.addParameter("@CustomerBankAccount", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerBankAccount));
                        paraAdd.addParameter("@UserID", SqlDbType.BigInt, 8, Ado.SystemUsers.UserID);
                        // Fpqqlsh and OrderNo both hold the caller's serial here. Providers with
                        // their own request ID put that in Fpqqlsh instead.
                        paraAdd.addParameter("@Fpqqlsh", SqlDbType.VarChar, 1000, FPQQLSH);
                        paraAdd.addParameter("@OrderNo", SqlDbType.VarChar, 1000, FPQQLSH);

                        // As in type 3, a Code above 0 clears the session. Any other Code,
                        // including 0, calls DoFailDzBillInfo and the method returns without
                        // throwing.
                        rc = COSystemLib.DataSource.RunProc("Wygl_APP_Bill_InputSave", paraAdd, dt);
                        if (rc.Code > 0)
                        {
                            DeleteSessionID(SessionID);
                        }
                        else
                        {

                            DoFailDzBillInfo(FPQQLSH, 0);
                        }
                    }
                    else
                    {
                        //如果开票失败从后台用户发起开票则将状态恢复为1未开票
                        if (IsAlipayCharge == 0)
                        {
                            // This branch resets every payment of a back-office failure without
                            // first checking the response. Type 3 spares "success" and duplicate
                            // results, and type 13 spares "success".
                            foreach (string stri in ChargePaymentID.Split(','))
                            {
                                new PaymentInfo().PaymentCancelDzBill(PublicFuction.CNullToInt64(stri), "1", PublicFuction.CNullToInt(Ado.SystemUsers.UserID.ToString()));
                            }
                            if (ChargePreID.Length > 0)
                            {
                                foreach (string str in ChargePreID.Split(','))
                                {
                                    new ChargePrePaymentSingle().CancelByDzBill(PublicFuction.CNullToStr(str), "1", Ado.SystemUsers.UserID.ToString());
                                }
                            }
                            // The session is deleted only after all resets. If a reset throws,
                            // this line is skipped and the session stays.
                            DeleteSessionID(SessionID);
                            // The message is returnMsg, then returnCode in brackets, then
                            // skMessage. For example, returnMsg "X" with code "1001" becomes
                            // "X[1001]" plus skMessage before the outer catch adds its prefix.
                            throw new Exception(eliobj.returnMsg + "[" + eliobj.returnCode + "]" + skMessage);
                        }
                        else
                        {
                            // Non-back-office failures throw the same text without touching
                            // payments or the session.
                            throw new Exception(eliobj.returnMsg + "[" + eliobj.returnCode + "]" + skMessage);
                        }
                    }
                }
                else if (DzFpType == 4)
                {
                    // No FPQQLSH is sent to this provider. Since OrderNo is not sent either, in
                    // this branch the caller's serial is used only by DoFailDzBillInfo, on a
                    // failed save or in the outer catch.
                    TCISDZFPResponse tcisobj = bill.PostDZFPBillInfoTCIS(CustomerName, ChargePaymentID, ChargePreID, SessionID);
                    // Code "3" is this provider's success value.
                    if (tcisobj.code == "3")//成功
                    {
                        // @object is the C# verbatim form for a member named object. Its fphm and
                        // fpdm become the stored number and code.
                        paraAdd.addParameter("@BillNum", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(tcisobj.@object.fphm));
                        paraAdd.addParameter("@BillCode", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(tcisobj.@object.fpdm));
                        paraAdd.addParameter("@BillType", SqlDbType.VarChar, 10, GetDZBillType());
                        paraAdd.addParameter("@BillTitle", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerName));
                        paraAdd.addParameter("@ChargePaymentIDs", SqlDbType.VarChar, 0, ChargePaymentID);
                        paraAdd.addParameter("@ChargePreIDs", SqlDbType.VarChar, 0, ChargePreID);
                        paraAdd.addParameter("@SessionID", SqlDbType.VarChar, 1000, SessionID);
                        // Size 0 is used for these URL parameters, unlike the 1000 used by the
                        // other branches.
                        paraAdd.addParameter("@BillJPGUrl", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(tcisobj.url));
                        paraAdd.addParameter("@BillPDFUrl", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(tcisobj.url));
                        paraAdd.addParameter("@BillRemark", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(Remark));
                        paraAdd.addParameter("@CustomerTaxCode", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerTaxCode));
                        paraAdd.addParameter("@CustomerAddressPhone", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerAddressPhone));
                        paraAdd.addParameter("@CustomerBankAccount", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerBankAccount));
                        // The check code returned by the provider is stored as Fpqqlsh, and no
                        // OrderNo is sent for this provider.
                        paraAdd.addParameter("@Fpqqlsh", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(tcisobj.@object.fpjym));
                        paraAdd.addParameter("@UserID", SqlDbType.BigInt, 8, Ado.SystemUsers.UserID);

                        // For example, a Code of 5 with an empty url stores the invoice but keeps
                        // the session and records no failure. A Code of -1 calls DoFailDzBillInfo
                        // whatever the url holds.
                        ReturnCode rc = COSystemLib.DataSource.RunProc("Wygl_APP_Bill_InputSave", paraAdd, dt);
                        // The session is cleared only when a download URL came back. A saved
                        // invoice without a URL keeps its session. A return code of exactly 0
                        // triggers neither clearing nor failure handling.
                        if (rc.Code > 0 && PublicFuction.CNullToStr(tcisobj.url) != "")
                        {
                            DeleteSessionID(SessionID);
                        }
                        else if (rc.Code < 0)
                        {
                            DoFailDzBillInfo(FPQQLSH, 0);
                        }
                    }
                    else
                    {
                        //如果开票失败从后台用户发起开票则将状态恢复为1未开票
                        if (IsAlipayCharge == 0)
                        {
                            // Back-office failures here reset unconditionally, for any code other
                            // than "3".
                            foreach (string stri in ChargePaymentID.Split(','))
                            {
                                new PaymentInfo().PaymentCancelDzBill(PublicFuction.CNullToInt64(stri), "1", PublicFuction.CNullToInt(Ado.SystemUsers.UserID.ToString()));
                            }
                            if (ChargePreID.Length > 0)
                            {
                                foreach (string str in ChargePreID.Split(','))
                                {
                                    new ChargePrePaymentSingle().CancelByDzBill(PublicFuction.CNullToStr(str), "1", Ado.SystemUsers.UserID.ToString());
                                }
                            }
                            DeleteSessionID(SessionID);
                            // The error text is message followed by code in brackets, so code "1"
                            // gives "<message>[1]" plus skMessage.
                            throw new Exception(tcisobj.message + "[" + tcisobj.code + "]" + skMessage);
                        }
                        else
                        {
                            throw new Exception(tcisobj.message + "[" + tcisobj.code + "]" + skMessage);
                        }
                    }
                }
                else if (DzFpType == 1)
                {
                    ReturnCode rc = new ReturnCode();
                    // OpUserID is passed through so the provider and the save use the same
                    // operator.
                    DZFPResponse robj = bill.PostDZFPBillInfo(FPQQLSH, CustomerName, ChargePaymentID, ChargePreID, SessionID, OpUserID);

                    // Success is a numeric ReturnCode of exactly 0. Any other value, positive or
                    // negative, is a rejection.
                    if (robj.ReturnCode == 0)
                    {
                        paraAdd.addParameter("@BillNum", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(robj.BillNum));
                        paraAdd.addParameter("@BillCode", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(robj.BillCode));
                        // Types 1, 7, 8, 12 and 16 store the BillType returned by the provider.
                        // Types 17 to 21 use GetBillType(1), and the remaining types use
                        // GetDZBillType().
                        paraAdd.addParameter("@BillType", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(robj.BillType));
                        paraAdd.addParameter("@BillTitle", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerName));
                        paraAdd.addParameter("@ChargePaymentIDs", SqlDbType.VarChar, 0, ChargePaymentID);
                        paraAdd.addParameter("@ChargePreIDs", SqlDbType.VarChar, 0, ChargePreID);
                        paraAdd.addParameter("@SessionID", SqlDbType.VarChar, 1000, SessionID);
                        paraAdd.addParameter("@BillJPGUrl", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(robj.BillJPGUrl));
                        paraAdd.addParameter("@BillPDFUrl", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(robj.BillPDFUrl));
                        paraAdd.addParameter("@BillRemark", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(Remark));
                        paraAdd.addParameter("@CustomerTaxCode", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerTaxCode));
                        paraAdd.addParameter("@CustomerAddressPhone", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerAddressPhone));
                        paraAdd.addParameter("@CustomerBankAccount", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerBankAccount));
                        // Both columns get the caller's serial here, since this response offers no
                        // separate request ID to store.
                        paraAdd.addParameter("@Fpqqlsh", SqlDbType.VarChar, 1000, FPQQLSH);
                        paraAdd.addParameter("@OrderNo", SqlDbType.VarChar, 1000, FPQQLSH);
                        // FileID is only sent by this branch.
                        paraAdd.addParameter("@FileID", SqlDbType.BigInt, 0, FileID);
                        // An explicit OpUserID takes precedence over the logged-in user. An empty
                        // string falls back to the session user.
                        paraAdd.addParameter("@UserID", SqlDbType.BigInt, 8, OpUserID == "" ? Ado.SystemUsers.UserID : PublicFuction.CNullToInt64(OpUserID));

                        // Here a Code of exactly 0 neither deletes the session nor calls
                        // DoFailDzBillInfo. Only a negative Code records a failure, unlike the
                        // branches that treat every non-positive Code as a failure.
                        rc = COSystemLib.DataSource.RunProc("Wygl_APP_Bill_InputSave", paraAdd, dt);
                        if (rc.Code > 0)
                        {
                            DeleteSessionID(SessionID);
                        }
                        else if (rc.Code < 0)
                        {
                            DoFailDzBillInfo(FPQQLSH, 0);
                        }
                    }
                    else
                    {
                        //如果开票失败从后台用户发起开票则将状态恢复为1未开票
                        if (IsAlipayCharge == 0)
                        {
                            // The reset records the logged-in user, not OpUserID, even though the
                            // success path stores OpUserID when one is given.
                            foreach (string stri in ChargePaymentID.Split(','))
                            {
                                new PaymentInfo().PaymentCancelDzBill(PublicFuction.CNullToInt64(stri), "1", PublicFuction.CNullToInt(Ado.SystemUsers.UserID.ToString()));
                            }
                            if (ChargePreID.Length > 0)
                            {
                                foreach (string str in ChargePreID.Split(','))
                                {
                                    new ChargePrePaymentSingle().CancelByDzBill(PublicFuction.CNullToStr(str), "1", Ado.SystemUsers.UserID.ToString());
                                }
                            }
                            DeleteSessionID(SessionID);
                            // ReturnCode is an integer here, so the bracketed part is its decimal
                            // text, for example "[-3]".
                            throw new Exception(robj.ReturnMsg + "[" + robj.ReturnCode + "]" + skMessage);
                        }
                        else
                        {
                            throw new Exception(robj.ReturnMsg + "[" + robj.ReturnCode + "]" + skMessage);
                        }
                    }
                }
                else if (DzFpType == 5)
                {
                    // An empty session ID is passed to this provider, unlike the others.
                    WHHZMResponse whobj = bill.WHPostDZFPBillInfA9(FPQQLSH, CustomerName, ChargePaymentID, ChargePreID, "", 0, spdetails);

                    // Success is accepted either on "0000" or on any returned invoice number, so a
                    // number with an error code is still saved.
                    if (whobj.RETURNCODE == "0000" || PublicFuction.CNullToStr(whobj.FP_HM) != "")
                    {
                        // With the either-or test above, FP_HM can be empty when RETURNCODE is
                        // "0000". An empty number is then stored as it stands.
                        paraAdd.addParameter("@BillNum", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(whobj.FP_HM));
                        paraAdd.addParameter("@BillCode", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(whobj.FP_DM));
                        paraAdd.addParameter("@BillType", SqlDbType.VarChar, 10, GetDZBillType());
                        paraAdd.addParameter("@BillTitle", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerName));
                        paraAdd.addParameter("@ChargePaymentIDs", SqlDbType.VarChar, 0, ChargePaymentID);
                        paraAdd.addParameter("@ChargePreIDs", SqlDbType.VarChar, 0, ChargePreID);
                        paraAdd.addParameter("@SessionID", SqlDbType.VarChar, 1000, SessionID);
                        // PDF_URL is passed without CNullToStr, unlike most fields.
                        paraAdd.addParameter("@BillJPGUrl", SqlDbType.VarChar, 1000, whobj.PDF_URL);
                        paraAdd.addParameter("@BillPDFUrl", SqlDbType.VarChar, 1000, whobj.PDF_URL);
                        paraAdd.addParameter("@BillRemark", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(Remark));
                        paraAdd.addParameter("@CustomerTaxCode", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerTaxCode));
                        paraAdd.addParameter("@CustomerAddressPhone", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerAddressPhone));
                        paraAdd.addParameter("@CustomerBankAccount", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerBankAccount));
                        paraAdd.addParameter("@UserID", SqlDbType.BigInt, 8, Ado.SystemUsers.UserID);
                        paraAdd.addParameter("@Fpqqlsh", SqlDbType.VarChar, 1000, FPQQLSH);
                        paraAdd.addParameter("@OrderNo", SqlDbType.VarChar, 1000, FPQQLSH);

                        // A Code above 0 deletes the stored session ID. The provider itself
                        // received an empty session ID, so SessionID matters here only to storage
                        // and deletion.
                        ReturnCode rc = COSystemLib.DataSource.RunProc("Wygl_APP_Bill_InputSave", paraAdd, dt);
                        if (rc.Code > 0)
                        {
                            DeleteSessionID(SessionID);
                        }
                        else
                        {
                            DoFailDzBillInfo(FPQQLSH, 0);
                        }
                    }
                    else
                    {
                        //如果开票失败从后台用户发起开票则将状态恢复为1未开票
                        if (IsAlipayCharge == 0)
                        {
                            // Any response that is neither "0000" nor carries a number resets all
                            // payments of a back-office request.
                            foreach (string stri in ChargePaymentID.Split(','))
                            {
                                new PaymentInfo().PaymentCancelDzBill(PublicFuction.CNullToInt64(stri), "1", PublicFuction.CNullToInt(Ado.SystemUsers.UserID.ToString()));
                            }
                            if (ChargePreID.Length > 0)
                            {
                                foreach (string str in ChargePreID.Split(','))
                                {
                                    new ChargePrePaymentSingle().CancelByDzBill(PublicFuction.CNullToStr(str), "1", Ado.SystemUsers.UserID.ToString());
                                }
                            }
                            DeleteSessionID(SessionID);
                            // RETURNMESSAGE and RETURNCODE are this provider's upper-case fields,
                            // and the text is RETURNMESSAGE[RETURNCODE] plus skMessage.
                            throw new Exception(whobj.RETURNMESSAGE + "[" + whobj.RETURNCODE + "]" + skMessage);
                        }
                        else
                        {
                            throw new Exception(whobj.RETURNMESSAGE + "[" + whobj.RETURNCODE + "]" + skMessage);
                        }
                    }
                }
                else if (DzFpType == 14)
                {
                    //百旺-航信
                    int BW_HX_Value = PublicFuction.CNullToInt(sys.getParamValue("303534099", "1"));

                    ReturnCode rc = new ReturnCode();
                    // bill14 is a separate provider object built from the same buyer data and user
                    // names. It does not receive Email or ListStandard.
                    InvoiceBaiWangTong bill14 = new InvoiceBaiWangTong(CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount,
                           Remark, kPRUserName, fHRUserName, sKRUserName, MobilePhone);
                    // Passes 1 and reasonType, which this provider receives in addition to the
                    // common arguments.
                    Obtelix.ElecInvoice.DZFPResponse robj = bill14.PostDZFPBillInfoCxfServerKp(FPQQLSH, CustomerName, ChargePaymentID, ChargePreID, SessionID, 0, 1, spdetails, reasonType);
                    // ReturnCode 0 is success. The response is the Obtelix.ElecInvoice
                    // DZFPResponse, written out in full in this branch.
                    if (robj.ReturnCode == 0)
                    {
                        paraAdd.addParameter("@BillNum", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(robj.BillNum));
                        paraAdd.addParameter("@BillCode", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(robj.BillCode));
                        paraAdd.addParameter("@BillType", SqlDbType.VarChar, 10, GetDZBillType());
                        paraAdd.addParameter("@BillTitle", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerName));
                        paraAdd.addParameter("@ChargePaymentIDs", SqlDbType.VarChar, 0, ChargePaymentID);
                        paraAdd.addParameter("@ChargePreIDs", SqlDbType.VarChar, 0, ChargePreID);
                        paraAdd.addParameter("@SessionID", SqlDbType.VarChar, 1000, SessionID);
                        paraAdd.addParameter("@BillJPGUrl", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(robj.BillJPGUrl));
                        paraAdd.addParameter("@BillPDFUrl", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(robj.BillPDFUrl));
                        paraAdd.addParameter("@BillRemark", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(Remark));
                        paraAdd.addParameter("@CustomerTaxCode", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerTaxCode));
                        paraAdd.addParameter("@CustomerAddressPhone", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerAddressPhone));
                        paraAdd.addParameter("@CustomerBankAccount", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerBankAccount));
                        paraAdd.addParameter("@Fpqqlsh", SqlDbType.VarChar, 1000, FPQQLSH);
                        paraAdd.addParameter("@OrderNo", SqlDbType.VarChar, 1000, FPQQLSH);
                        paraAdd.addParameter("@UserID", SqlDbType.BigInt, 8, Ado.SystemUsers.UserID);

                        // Like types 2, 3 and 5, any Code not above 0 goes to DoFailDzBillInfo
                        // without an exception.
                        rc = COSystemLib.DataSource.RunProc("Wygl_APP_Bill_InputSave", paraAdd, dt);
                        if (rc.Code > 0)
                        {
                            DeleteSessionID(SessionID);
                        }
                        else
                        {
                            DoFailDzBillInfo(FPQQLSH, 0);
                        }
                    }
                    else
                    {
                        //如果开票失败从后台用户发起开票则将状态恢复为1未开票
                        if (IsAlipayCharge == 0 && BW_HX_Value == 0)
                        {
                            // Payments are reset only when BW_HX_Value, read from the system
                            // parameter at the start of this branch, is 0. For example,
                            // IsAlipayCharge 0 with BW_HX_Value 1 takes the else branch: the error
                            // is thrown while the payments keep their invoicing state and the
                            // session is not deleted.
                            foreach (string stri in ChargePaymentID.Split(','))
                            {
                                new PaymentInfo().PaymentCancelDzBill(PublicFuction.CNullToInt64(stri), "1", PublicFuction.CNullToInt(Ado.SystemUsers.UserID.ToString()));
                            }
                            if (ChargePreID.Length > 0)
                            {
                                foreach (string str in ChargePreID.Split(','))
                                {
                                    new ChargePrePaymentSingle().CancelByDzBill(PublicFuction.CNullToStr(str), "1", Ado.SystemUsers.UserID.ToString());
                                }
                            }
                            DeleteSessionID(SessionID);
                            throw new Exception(robj.ReturnMsg + "[" + robj.ReturnCode + "]" + skMessage);
                        }
                        else
                        {
                            // This path covers non-back-office requests and any BW_HX_Value other
                            // than 0 alike. Both throw ReturnMsg[ReturnCode] without any reset.
                            throw new Exception(robj.ReturnMsg + "[" + robj.ReturnCode + "]" + skMessage);
                        }
                    }
                }
                else if (DzFpType == 6)
                {
                    ReturnCode rc = new ReturnCode();
                    // chargeBacklist and spdetails go to the provider, and chargeBacklist is used
                    // again after a successful save to link charge-backs.
                    SzAisinoDzfpResult robj6 = bill.PostSzAisinoDzfp(FPQQLSH, CustomerName, ChargePaymentID, ChargePreID, SessionID
                        , chargeBacklist, spdetails);
                    // As with type 5, a returned invoice number alone counts as success regardless
                    // of RETURNCODE.
                    if (robj6.RETURNCODE == "0000" || PublicFuction.CNullToStr(robj6.FPHM) != "")
                    {
                        rc = new ReturnCode();
                        // FPHM and FPDM become the stored number and code, and the same two values
                        // are handed to ChargeBack below.
                        paraAdd.addParameter("@BillNum", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(robj6.FPHM));
                        paraAdd.addParameter("@BillCode", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(robj6.FPDM));
                        paraAdd.addParameter("@BillType", SqlDbType.VarChar, 10, GetDZBillType());
                        paraAdd.addParameter("@BillTitle", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerName));
                        paraAdd.addParameter("@ChargePaymentIDs", SqlDbType.VarChar, 0, ChargePaymentID);
                        paraAdd.addParameter("@ChargePreIDs", SqlDbType.VarChar, 0, ChargePreID);
                        paraAdd.addParameter("@SessionID", SqlDbType.VarChar, 1000, SessionID);
                        // PDFURL fills both the image and the PDF column.
                        paraAdd.addParameter("@BillJPGUrl", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(robj6.PDFURL));
                        paraAdd.addParameter("@BillPDFUrl", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(robj6.PDFURL));
                        paraAdd.addParameter("@BillRemark", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(Remark));
                        paraAdd.addParameter("@CustomerTaxCode", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerTaxCode));
                        paraAdd.addParameter("@CustomerAddressPhone", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerAddressPhone));
                        paraAdd.addParameter("@CustomerBankAccount", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerBankAccount));
                        paraAdd.addParameter("@Fpqqlsh", SqlDbType.VarChar, 1000, FPQQLSH);
                        paraAdd.addParameter("@OrderNo", SqlDbType.VarChar, 1000, FPQQLSH);
                        paraAdd.addParameter("@UserID", SqlDbType.BigInt, 8, Ado.SystemUsers.UserID);

                        rc = COSystemLib.DataSource.RunProc("Wygl_APP_Bill_InputSave", paraAdd, dt);
                        if (rc.Code > 0)
                        {
                            // The session is deleted before ChargeBack runs. A ChargeBack failure
                            // therefore leaves the invoice saved and the session gone, then
                            // reaches the outer catch.
                            DeleteSessionID(SessionID);
                            if (PublicFuction.CNullToStr(chargeBacklist) != "")
                            {
                                ChargeBack(chargeBacklist, PublicFuction.CNullToStr(robj6.FPHM), PublicFuction.CNullToStr(robj6.FPDM), GetDZBillType());
                            }
                        }
                        else
                        {
                            DoFailDzBillInfo(FPQQLSH, 0);
                        }
                    }
                    else
                    {
                        //如果开票失败从后台用户发起开票则将状态恢复为1未开票
                        if (IsAlipayCharge == 0)
                        {
                            // Back-office failures reset every payment and pre-payment regardless
                            // of RETURNCODE.
                            foreach (string stri in ChargePaymentID.Split(','))
                            {
                                new PaymentInfo().PaymentCancelDzBill(PublicFuction.CNullToInt64(stri), "1", PublicFuction.CNullToInt(Ado.SystemUsers.UserID.ToString()));
                            }
                            if (ChargePreID.Length > 0)
                            {
                                foreach (string str in ChargePreID.Split(','))
                                {
                                    new ChargePrePaymentSingle().CancelByDzBill(PublicFuction.CNullToStr(str), "1", Ado.SystemUsers.UserID.ToString());
                                }
                            }
                            DeleteSessionID(SessionID);
                            // The message joins RETURNMSG and RETURNCODE. This provider names its
                            // message field RETURNMSG, unlike type 5's RETURNMESSAGE.
                            throw new Exception(robj6.RETURNMSG + "[" + robj6.RETURNCODE + "]" + skMessage);
                        }
                        else
                        {
                            throw new Exception(robj6.RETURNMSG + "[" + robj6.RETURNCODE + "]" + skMessage);
                        }
                    }
                }
                else if (DzFpType == 7)
                {
                    ReturnCode rc = new ReturnCode();
                    // bill.PostDZFPBillInfo51 receives the serial, buyer name, both ID lists, the
                    // session, 0 and spdetails. Its response has the same DZFPResponse type as
                    // type 1, so the same field names are read below.
                    DZFPResponse robj = bill.PostDZFPBillInfo51(FPQQLSH, CustomerName, ChargePaymentID, ChargePreID, SessionID, 0, spdetails);
                    if (robj.ReturnCode == 0)
                    {
                        paraAdd.addParameter("@BillNum", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(robj.BillNum));
                        paraAdd.addParameter("@BillCode", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(robj.BillCode));
                        paraAdd.addParameter("@BillType", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(robj.BillType));
                        paraAdd.addParameter("@BillTitle", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerName));
                        paraAdd.addParameter("@ChargePaymentIDs", SqlDbType.VarChar, 0, ChargePaymentID);
                        paraAdd.addParameter("@ChargePreIDs", SqlDbType.VarChar, 0, ChargePreID);
                        paraAdd.addParameter("@SessionID", SqlDbType.VarChar, 1000, SessionID);
                        paraAdd.addParameter("@BillJPGUrl", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(robj.BillJPGUrl));
                        paraAdd.addParameter("@BillPDFUrl", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(robj.BillPDFUrl));
                        paraAdd.addParameter("@BillRemark", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(Remark));
                        paraAdd.addParameter("@CustomerTaxCode", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerTaxCode));
                        paraAdd.addParameter("@CustomerAddressPhone", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerAddressPhone));
                        paraAdd.addParameter("@CustomerBankAccount", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerBankAccount));
                        paraAdd.addParameter("@Fpqqlsh", SqlDbType.VarChar, 1000, FPQQLSH);
                        paraAdd.addParameter("@OrderNo", SqlDbType.VarChar, 1000, FPQQLSH);
                        paraAdd.addParameter("@UserID", SqlDbType.BigInt, 8, Ado.SystemUsers.UserID);

                        // Any Code not above 0, including 0, records a failure here, unlike type 1
                        // where 0 is left alone.
                        rc = COSystemLib.DataSource.RunProc("Wygl_APP_Bill_InputSave", paraAdd, dt);
                        if (rc.Code > 0)
                        {
                            DeleteSessionID(SessionID);
                        }
                        else
                        {
                            DoFailDzBillInfo(FPQQLSH, 0);
                        }
                    }
                    else
                    {
                        //如果开票失败从后台用户发起开票则将状态恢复为1未开票
                        if (IsAlipayCharge == 0)
                        {
                            // For a back-office request every listed payment goes back to state
                            // "1" before the session is deleted and the error thrown.
                            foreach (string stri in ChargePaymentID.Split(','))
                            {
                                new PaymentInfo().PaymentCancelDzBill(PublicFuction.CNullToInt64(stri), "1", PublicFuction.CNullToInt(Ado.SystemUsers.UserID.ToString()));
                            }
                            if (ChargePreID.Length > 0)
                            {
                                foreach (string str in ChargePreID.Split(','))
                                {
                                    new ChargePrePaymentSingle().CancelByDzBill(PublicFuction.CNullToStr(str), "1", Ado.SystemUsers.UserID.ToString());
                                }
                            }
                            DeleteSessionID(SessionID);
                            throw new Exception(robj.ReturnMsg + "[" + robj.ReturnCode + "]" + skMessage);
                        }
                        else
                        {
                            throw new Exception(robj.ReturnMsg + "[" + robj.ReturnCode + "]" + skMessage);
                        }
                    }
                }
                else if (DzFpType == 8)
                {
                    //福州华新
                    ReturnCode rc = new ReturnCode();
                    // InvoiceFJBW is built from the buyer data and user names. Email, ListStandard
                    // and FileID are not passed to it.
                    InvoiceFJBW bill8 = new InvoiceFJBW(CustomerTaxCode, CustomerAddressPhone,
                               CustomerBankAccount, Remark, kPRUserName, fHRUserName, sKRUserName, MobilePhone);
                    // This provider fills BillType itself, so its value is stored rather than
                    // GetDZBillType().
                    Obtelix.ElecInvoice.DZFPResponse robj = bill8.PostDZFPBillInfoFJ(FPQQLSH, CustomerName, ChargePaymentID, ChargePreID, SessionID, 0, spdetails);
                    if (robj.ReturnCode == 0)
                    {
                        // Number, code and both URLs are copied from the Obtelix.ElecInvoice
                        // DZFPResponse, each through CNullToStr.
                        paraAdd.addParameter("@BillNum", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(robj.BillNum));
                        paraAdd.addParameter("@BillCode", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(robj.BillCode));
                        paraAdd.addParameter("@BillType", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(robj.BillType));
                        paraAdd.addParameter("@BillTitle", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerName));
                        paraAdd.addParameter("@ChargePaymentIDs", SqlDbType.VarChar, 0, ChargePaymentID);
                        paraAdd.addParameter("@ChargePreIDs", SqlDbType.VarChar, 0, ChargePreID);
                        paraAdd.addParameter("@SessionID", SqlDbType.VarChar, 1000, SessionID);
                        paraAdd.addParameter("@BillJPGUrl", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(robj.BillJPGUrl));
                        paraAdd.addParameter("@BillPDFUrl", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(robj.BillPDFUrl));
                        paraAdd.addParameter("@BillRemark", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(Remark));
                        paraAdd.addParameter("@CustomerTaxCode", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerTaxCode));
                        paraAdd.addParameter("@CustomerAddressPhone", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerAddressPhone));
                        paraAdd.addParameter("@CustomerBankAccount", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerBankAccount));
                        paraAdd.addParameter("@Fpqqlsh", SqlDbType.VarChar, 1000, FPQQLSH);
                        paraAdd.addParameter("@OrderNo", SqlDbType.VarChar, 1000, FPQQLSH);
                        paraAdd.addParameter("@UserID", SqlDbType.BigInt, 8, Ado.SystemUsers.UserID);
                        // Save and follow-up match type 7: a Code above 0 deletes the session and
                        // anything else calls DoFailDzBillInfo.
                        rc = COSystemLib.DataSource.RunProc("Wygl_APP_Bill_InputSave", paraAdd, dt);
                        if (rc.Code > 0)
                        {
                            DeleteSessionID(SessionID);
                        }
                        else
                        {
                            DoFailDzBillInfo(FPQQLSH, 0);
                        }
                    }
                    else
                    {
                        //如果开票失败从后台用户发起开票则将状态恢复为1未开票
                        if (IsAlipayCharge == 0)
                        {
                            // Payments and pre-payments are reset one call per ID. The pre-payment
                            // loop is skipped when ChargePreID is empty.
                            foreach (string stri in ChargePaymentID.Split(','))
                            {
                                new PaymentInfo().PaymentCancelDzBill(PublicFuction.CNullToInt64(stri), "1", PublicFuction.CNullToInt(Ado.SystemUsers.UserID.ToString()));
                            }
                            if (ChargePreID.Length > 0)
                            {
                                foreach (string str in ChargePreID.Split(','))
                                {
                                    new ChargePrePaymentSingle().CancelByDzBill(PublicFuction.CNullToStr(str), "1", Ado.SystemUsers.UserID.ToString());
                                }
                            }
                            DeleteSessionID(SessionID);
                            throw new Exception(robj.ReturnMsg + "[" + robj.ReturnCode + "]" + skMessage);
                        }
                        else
                        {
                            throw new Exception(robj.ReturnMsg + "[" + robj.ReturnCode + "]" + skMessage);
                        }
                    }
                }
                else if (DzFpType == 9)
                {
                    //波宏天财
                    ReturnCode rc = new ReturnCode();
                    InvoiceHY bill9 = new InvoiceHY(CustomerTaxCode, CustomerAddressPhone,
                               CustomerBankAccount, Remark, kPRUserName, fHRUserName, sKRUserName, MobilePhone);
                    // Only result, msg, fp_hm, fp_dm, url and jpg_url of the returned BussResult
                    // are read in this branch.
                    Obtelix.ElecInvoice.BussResult robj = bill9.PostDZFPBillInfoHY(FPQQLSH, CustomerName, ChargePaymentID, ChargePreID, SessionID, 0, spdetails);
                    // Only the exact upper-case "SUCCESS" is accepted.
                    if (robj.result == "SUCCESS")
                    {
                        // Unlike types 3 and 13, success does not require a number, so "SUCCESS"
                        // with an empty fp_hm still stores an empty BillNum.
                        paraAdd.addParameter("@BillNum", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(robj.fp_hm));
                        paraAdd.addParameter("@BillCode", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(robj.fp_dm));
                        paraAdd.addParameter("@BillType", SqlDbType.VarChar, 10, GetDZBillType());
                        paraAdd.addParameter("@BillTitle", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerName));
                        paraAdd.addParameter("@ChargePaymentIDs", SqlDbType.VarChar, 0, ChargePaymentID);
                        paraAdd.addParameter("@ChargePreIDs", SqlDbType.VarChar, 0, ChargePreID);
                        paraAdd.addParameter("@SessionID", SqlDbType.VarChar, 1000, SessionID);
                        // The image and PDF links come from separate fields here.
                        paraAdd.addParameter("@BillJPGUrl", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(robj.jpg_url));
                        paraAdd.addParameter("@BillPDFUrl", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(robj.url));
                        paraAdd.addParameter("@BillRemark", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(Remark));
                        paraAdd.addParameter("@CustomerTaxCode", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerTaxCode));
                        paraAdd.addParameter("@CustomerAddressPhone", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerAddressPhone));
                        paraAdd.addParameter("@CustomerBankAccount", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerBankAccount));
                        paraAdd.addParameter("@Fpqqlsh", SqlDbType.VarChar, 1000, FPQQLSH);
                        paraAdd.addParameter("@OrderNo", SqlDbType.VarChar, 1000, FPQQLSH);
                        paraAdd.addParameter("@UserID", SqlDbType.BigInt, 8, Ado.SystemUsers.UserID);
                        rc = COSystemLib.DataSource.RunProc("Wygl_APP_Bill_InputSave", paraAdd, dt);
                        if (rc.Code > 0)
                        {
                            DeleteSessionID(SessionID);
                        }
                        else
                        {
                            DoFailDzBillInfo(FPQQLSH, 0);
                        }
                    }
                    else
                    {
                        //如果开票失败从后台用户发起开票则将状态恢复为1未开票
                        if (IsAlipayCharge == 0)
                        {
                            // Any result other than "SUCCESS", including "success" in lower case,
                            // resets the payments of a back-office request, because the comparison
                            // is exact.
                            foreach (string stri in ChargePaymentID.Split(','))
                            {
                                new PaymentInfo().PaymentCancelDzBill(PublicFuction.CNullToInt64(stri), "1", PublicFuction.CNullToInt(Ado.SystemUsers.UserID.ToString()));
                            }
                            if (ChargePreID.Length > 0)
                            {
                                foreach (string str in ChargePreID.Split(','))
                                {
                                    new ChargePrePaymentSingle().CancelByDzBill(PublicFuction.CNullToStr(str), "1", Ado.SystemUsers.UserID.ToString());
                                }
                            }
                            DeleteSessionID(SessionID);
                            // The message is msg followed by the result text in brackets, for
                            // example "[FAIL]".
                            throw new Exception(robj.msg + "[" + robj.result + "]" + skMessage);
                        }
                        else
                        {
                            throw new Exception(robj.msg + "[" + robj.result + "]" + skMessage);
                        }
                    }
                }
                else if (DzFpType == 10)
                {
                    //平台百旺内部
                    ReturnCode rc = new ReturnCode();
                    // bill10 is built from the fully qualified Obtelix.ElecInvoice.InvoiceBaiWang
                    // type with the buyer data and user names.
                    Obtelix.ElecInvoice.InvoiceBaiWang bill10 = new Obtelix.ElecInvoice.InvoiceBaiWang(CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount,
                                Remark, kPRUserName, fHRUserName, sKRUserName, MobilePhone);
                    // An empty string is passed where other providers receive spdetails.
                    com.baiwang.bop.response.entity.InvoiceOpenResponse robj = bill10.PostDZFPBillInfoBw(FPQQLSH, CustomerName, ChargePaymentID, ChargePreID, SessionID, 0, "");
                    // There is no status code check. Any non-empty invoice number is success, and
                    // the code is only read for the error message.
                    if (PublicFuction.CNullToStr(robj.invoiceNo) != "")
                    {
                        // invoiceNo was tested non-empty after CNullToStr above, so BillNum is
                        // never empty in this branch.
                        paraAdd.addParameter("@BillNum", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(robj.invoiceNo));
                        paraAdd.addParameter("@BillCode", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(robj.invoiceCode));
                        paraAdd.addParameter("@BillType", SqlDbType.VarChar, 10, GetDZBillType());
                        paraAdd.addParameter("@BillTitle", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerName));
                        paraAdd.addParameter("@ChargePaymentIDs", SqlDbType.VarChar, 0, ChargePaymentID);
                        paraAdd.addParameter("@ChargePreIDs", SqlDbType.VarChar, 0, ChargePreID);
                        paraAdd.addParameter("@SessionID", SqlDbType.VarChar, 1000, SessionID);
                        // The response's message field is stored as the invoice URL for both image
                        // and PDF.
                        paraAdd.addParameter("@BillJPGUrl", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(robj.message));
                        paraAdd.addParameter("@BillPDFUrl", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(robj.message));
                        paraAdd.addParameter("@BillRemark", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(Remark));
                        paraAdd.addParameter("@CustomerTaxCode", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerTaxCode));
                        paraAdd.addParameter("@CustomerAddressPhone", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerAddressPhone));
                        paraAdd.addParameter("@CustomerBankAccount", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerBankAccount));
                        // The provider's request ID, not the caller's serial, is stored as
                        // Fpqqlsh.
                        paraAdd.addParameter("@Fpqqlsh", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(robj.requestId));
                        paraAdd.addParameter("@OrderNo", SqlDbType.VarChar, 1000, FPQQLSH);
                        paraAdd.addParameter("@UserID", SqlDbType.BigInt, 8, Ado.SystemUsers.UserID);
                        rc = COSystemLib.DataSource.RunProc("Wygl_APP_Bill_InputSave", paraAdd, dt);
                        if (rc.Code > 0)
                        {
                            DeleteSessionID(SessionID);
                            //根据参数，增加发送短信的流程
                            string fphmSendTZ = sys.getParamValue("30352009", "1");
                            // Only the exact string "1" enables the message, and any other value,
                            // including an empty one, skips it. This step runs only after a Code
                            // above 0, so a failed save never sends a message.
                            if (fphmSendTZ == "1")
                            {
                                // Runs after the invoice is saved. The constructor without the
                                // list query reads no web session, and SendSmsSydelin only logs
                                // its own failures, so sending never fails the saved invoice.
                                BillUseInfoMuitiple billMuitiple = new BillUseInfoMuitiple("", "");
                                // The message receives the stored invoice number and code and
                                // GetDZBillType().
                                billMuitiple.SendSmsSydelin(PublicFuction.CNullToStr(robj.invoiceNo), PublicFuction.CNullToStr(robj.invoiceCode), GetDZBillType());
                            }
                        }
                        else
                        {
                            DoFailDzBillInfo(FPQQLSH, 0);
                        }
                    }
                    else
                    {
                        //如果开票失败从后台用户发起开票则将状态恢复为1未开票
                        if (IsAlipayCharge == 0)
                        {
                            // Failure here means no invoice number came back, whatever code the
                            // response carries.
                            foreach (string stri in ChargePaymentID.Split(','))
                            {
                                new PaymentInfo().PaymentCancelDzBill(PublicFuction.CNullToInt64(stri), "1", PublicFuction.CNullToInt(Ado.SystemUsers.UserID.ToString()));
                            }
                            if (ChargePreID.Length > 0)
                            {
                                foreach (string str in ChargePreID.Split(','))
                                {
                                    new ChargePrePaymentSingle().CancelByDzBill(PublicFuction.CNullToStr(str), "1", Ado.SystemUsers.UserID.ToString());
                                }
                            }
                            DeleteSessionID(SessionID);
                            // The message field doubles as the URL on success and as the error
                            // text here, followed by code in brackets.
                            throw new Exception(robj.message + "[" + robj.code + "]" + skMessage);
                        }
                        else
                        {
                            throw new Exception(robj.message + "[" + robj.code + "]" + skMessage);
                        }
                    }
                }
                else if (DzFpType == 11)
                {
                    ReturnCode rc = new ReturnCode();
                    // InvoiceLeShui is built from the buyer data and user names. Its
                    // PostDZFPBillInfoSL call also gets UnitValue and 0.
                    InvoiceLeShui bill11 = new InvoiceLeShui(CustomerTaxCode, CustomerAddressPhone,
                               CustomerBankAccount, Remark, kPRUserName, fHRUserName, sKRUserName, MobilePhone);
                    // UnitValue is only used by this provider.
                    InvoicePdfResult robj = bill11.PostDZFPBillInfoSL(FPQQLSH, CustomerName, ChargePaymentID, ChargePreID, SessionID, UnitValue, 0);
                    // A null objects block counts as failure without being dereferenced.
                    if (robj.objects != null && PublicFuction.CNullToStr(robj.objects.invNo) != "")
                    {
                        // Every stored field of this provider comes from robj.objects, which the
                        // test above has shown to be non-null.
                        paraAdd.addParameter("@BillNum", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(robj.objects.invNo));
                        paraAdd.addParameter("@BillCode", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(robj.objects.invCode));
                        paraAdd.addParameter("@BillType", SqlDbType.VarChar, 10, GetDZBillType());
                        paraAdd.addParameter("@BillTitle", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerName));
                        paraAdd.addParameter("@ChargePaymentIDs", SqlDbType.VarChar, 0, ChargePaymentID);
                        paraAdd.addParameter("@ChargePreIDs", SqlDbType.VarChar, 0, ChargePreID);
                        paraAdd.addParameter("@SessionID", SqlDbType.VarChar, 1000, SessionID);
                        paraAdd.addParameter("@BillJPGUrl", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(robj.objects.pdfUrl));
                        paraAdd.addParameter("@BillPDFUrl", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(robj.objects.pdfUrl));
                        paraAdd.addParameter("@BillRemark", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(Remark));
                        paraAdd.addParameter("@CustomerTaxCode", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerTaxCode));
                        paraAdd.addParameter("@CustomerAddressPhone", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerAddressPhone));
                        paraAdd.addParameter("@CustomerBankAccount", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerBankAccount));
                        // The provider's bill GUID is stored as Fpqqlsh.
                        paraAdd.addParameter("@Fpqqlsh", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(robj.objects.billGuid));
                        paraAdd.addParameter("@OrderNo", SqlDbType.VarChar, 1000, FPQQLSH);
                        paraAdd.addParameter("@UserID", SqlDbType.BigInt, 8, Ado.SystemUsers.UserID);

                        // A Code above 0 deletes the session. Any other Code calls
                        // DoFailDzBillInfo, and the method returns normally.
                        rc = COSystemLib.DataSource.RunProc("Wygl_APP_Bill_InputSave", paraAdd, dt);
                        if (rc.Code > 0)
                        {
                            DeleteSessionID(SessionID);
                        }
                        else
                        {
                            DoFailDzBillInfo(FPQQLSH, 0);
                        }
                    }
                    else
                    {
                        //如果开票失败从后台用户发起开票则将状态恢复为1未开票
                        if (IsAlipayCharge == 0)
                        {
                            // Code "200" without an invoice number leaves the payments in their
                            // current state, while the session is still deleted and the error
                            // still thrown.
                            if (robj.code != "200")
                            {
                                // This block is reached only when code is not "200". The objects
                                // block may be null here and is not read.
                                foreach (string stri in ChargePaymentID.Split(','))
                                {
                                    new PaymentInfo().PaymentCancelDzBill(PublicFuction.CNullToInt64(stri), "1", PublicFuction.CNullToInt(Ado.SystemUsers.UserID.ToString()));
                                }
                                if (ChargePreID.Length > 0)
                                {
                                    foreach (string str in ChargePreID.Split(','))
                                    {
                                        new ChargePrePaymentSingle().CancelByDzBill(PublicFuction.CNullToStr(str), "1", Ado.SystemUsers.UserID.ToString());
                                    }
                                }
                            }
                            DeleteSessionID(SessionID);
                            // msg and code form the message for every failure, including code
                            // "200" without a number.
                            throw new Exception(robj.msg + "[" + robj.code + "]" + skMessage);
                        }
                        else
                        {
                            throw new Exception(robj.msg + "[" + robj.code + "]" + skMessage);
                        }
                    }
                }
                else if (DzFpType == 12)
                {
                    ReturnCode rc = new ReturnCode();
                    // InvoiceTorvomex is built from the buyer data and user names. Its
                    // PostDZFPBillInfo call also takes spdetails and reasonType.
                    InvoiceTorvomex torvomex = new InvoiceTorvomex(CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount,
                         Remark, kPRUserName, fHRUserName, sKRUserName, MobilePhone);
                    // reasonType is sent to the provider and also stored below as @ReasonType.
                    GxDZFPResponse robj = torvomex.PostDZFPBillInfo(FPQQLSH, CustomerName, ChargePaymentID, ChargePreID, SessionID, spdetails, reasonType);

                    if (robj.ReturnCode == 0)
                    {
                        paraAdd.addParameter("@BillNum", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(robj.BillNum));
                        paraAdd.addParameter("@BillCode", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(robj.BillCode));
                        paraAdd.addParameter("@BillType", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(robj.BillType));
                        paraAdd.addParameter("@BillTitle", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerName));
                        paraAdd.addParameter("@ChargePaymentIDs", SqlDbType.VarChar, 0, ChargePaymentID);
                        paraAdd.addParameter("@ChargePreIDs", SqlDbType.VarChar, 0, ChargePreID);
                        paraAdd.addParameter("@SessionID", SqlDbType.VarChar, 1000, SessionID);
                        paraAdd.addParameter("@BillJPGUrl", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(robj.BillJPGUrl));
                        paraAdd.addParameter("@BillPDFUrl", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(robj.BillPDFUrl));
                        paraAdd.addParameter("@BillRemark", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(Remark));
                        paraAdd.addParameter("@CustomerTaxCode", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerTaxCode));
                        paraAdd.addParameter("@CustomerAddressPhone", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerAddressPhone));
                        paraAdd.addParameter("@CustomerBankAccount", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerBankAccount));
                        paraAdd.addParameter("@Fpqqlsh", SqlDbType.VarChar, 1000, FPQQLSH);
                        paraAdd.addParameter("@OrderNo", SqlDbType.VarChar, 1000, FPQQLSH);
                        paraAdd.addParameter("@UserID", SqlDbType.BigInt, 8, Ado.SystemUsers.UserID);
                        // ReasonType is stored only by this branch. Type 14 passes reasonType to
                        // its provider but does not store it.
                        paraAdd.addParameter("@ReasonType", SqlDbType.VarChar, 0, reasonType);
                        rc = COSystemLib.DataSource.RunProc("Wygl_APP_Bill_InputSave", paraAdd, dt);
                        if (rc.Code > 0)
                        {
                            DeleteSessionID(SessionID);
                        }
                        else
                        {
                            // The 9991 and 9992 test mirrors the one on the failure path. A failed
                            // save that passes it calls DoFailDzBillInfo without throwing.
                            if (robj.ReturnCode != 9991 && robj.ReturnCode != 9992)
                            {
                                DoFailDzBillInfo(FPQQLSH, 0);
                            }
                        }
                    }
                    else
                    {
                        //如果开票失败从后台用户发起开票则将状态恢复为1未开票
                        if (IsAlipayCharge == 0 && robj.ReturnCode != 9991 && robj.ReturnCode != 9992)
                        {
                            // Return codes 9991 and 9992 skip this block even for back-office
                            // requests. The payments keep their invoicing state, the session is
                            // not deleted, and only the outer catch's DoFailDzBillInfo runs.
                            foreach (string stri in ChargePaymentID.Split(','))
                            {
                                new PaymentInfo().PaymentCancelDzBill(PublicFuction.CNullToInt64(stri), "1", PublicFuction.CNullToInt(Ado.SystemUsers.UserID.ToString()));
                            }
                            if (ChargePreID.Length > 0)
                            {
                                foreach (string str in ChargePreID.Split(','))
                                {
                                    new ChargePrePaymentSingle().CancelByDzBill(PublicFuction.CNullToStr(str), "1", Ado.SystemUsers.UserID.ToString());
                                }
                            }
                            DeleteSessionID(SessionID);
                            throw new Exception(robj.ReturnMsg + "[" + robj.ReturnCode + "]" + skMessage);
                        }
                        else
                        {
                            // This path covers non-back-office requests and codes 9991 and 9992
                            // alike. Both throw ReturnMsg[ReturnCode] without any reset.
                            throw new Exception(robj.ReturnMsg + "[" + robj.ReturnCode + "]" + skMessage);
                        }
                    }
                }
                else if (DzFpType == 13)
                {
                    //开票方式 13 接诺诺接口 税控服务器接口 航信新平台
                    InvoiceNuonuo nuonuo = new InvoiceNuonuo(CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount,
                       Remark, kPRUserName, fHRUserName, sKRUserName, MobilePhone, Email);
                    // chargeBacklist is passed to the provider as well as used for charge-back
                    // linking after the save.
                    Obtelix.ElecInvoice.QueryElectricKpResult qerobj = nuonuo.PostDZFPBillInfoCxfServerKp(FPQQLSH, CustomerName, ChargePaymentID, ChargePreID, SessionID, 0, 1, spdetails, chargeBacklist);
                    // Same success rule and list layout as type 3. The result's first list entry
                    // holds the invoice.
                    if (qerobj.result == "success" && PublicFuction.CNullToStr(qerobj.list[0].c_fphm) != "")
                    {
                        // Fields are copied from list[0] just as in type 3, with the issue date
                        // added below.
                        ReturnCode rc = new ReturnCode();
                        paraAdd.addParameter("@BillNum", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(qerobj.list[0].c_fphm));
                        paraAdd.addParameter("@BillCode", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(qerobj.list[0].c_fpdm));
                        paraAdd.addParameter("@BillType", SqlDbType.VarChar, 10, GetDZBillType());
                        paraAdd.addParameter("@BillTitle", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerName));
                        paraAdd.addParameter("@ChargePaymentIDs", SqlDbType.VarChar, 0, ChargePaymentID);
                        paraAdd.addParameter("@ChargePreIDs", SqlDbType.VarChar, 0, ChargePreID);
                        paraAdd.addParameter("@SessionID", SqlDbType.VarChar, 1000, SessionID);
                        paraAdd.addParameter("@BillJPGUrl", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(qerobj.list[0].c_jpg_url));
                        paraAdd.addParameter("@BillPDFUrl", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(qerobj.list[0].c_url));
                        paraAdd.addParameter("@BillRemark", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(Remark));
                        paraAdd.addParameter("@CustomerTaxCode", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerTaxCode));
                        paraAdd.addParameter("@CustomerAddressPhone", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerAddressPhone));
                        paraAdd.addParameter("@CustomerBankAccount", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerBankAccount));
                        // Fpqqlsh takes c_fpqqlsh from the provider, while OrderNo keeps the
                        // caller's serial.
                        paraAdd.addParameter("@Fpqqlsh", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(qerobj.list[0].c_fpqqlsh));
                        paraAdd.addParameter("@OrderNo", SqlDbType.VarChar, 1000, FPQQLSH);
                        // TaxNo and Identity come from the top level of the result, not from
                        // list[0].
                        paraAdd.addParameter("@TaxNo", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(qerobj.taxNo));
                        paraAdd.addParameter("@Identity", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(qerobj.identity));
                        // The issue date is stored only for this provider, converted from the
                        // provider timestamp by TimestampToDate.
                        paraAdd.addParameter("@Kprq", SqlDbType.VarChar, 20, TimestampToDate(qerobj.list[0].c_kprq));
                        paraAdd.addParameter("@UserID", SqlDbType.BigInt, 8, Ado.SystemUsers.UserID);
                        // Only a Code above 0 clears the session and allows charge-back linking.
                        rc = COSystemLib.DataSource.RunProc("Wygl_APP_Bill_InputSave", paraAdd, dt);
                        if (rc.Code > 0)
                        {
                            DeleteSessionID(SessionID);
                            if (PublicFuction.CNullToStr(chargeBacklist) != "")
                            {
                                // ChargeBack gets the same number and code that were stored, plus
                                // GetDZBillType().
                                ChargeBack(chargeBacklist, PublicFuction.CNullToStr(qerobj.list[0].c_fphm), PublicFuction.CNullToStr(qerobj.list[0].c_fpdm), GetDZBillType());
                            }
                        }
                        else
                        {
                            DoFailDzBillInfo(FPQQLSH, 0);
                        }
                    }
                    else
                    {
                        //如果开票失败从后台用户发起开票则将状态恢复为1未开票
                        if (IsAlipayCharge == 0)
                        {
                            // As in type 3, a "success" result without an invoice number does not
                            // reset the payments.
                            if (qerobj.result != "success")
                            {
                                // Unlike type 3, there is no duplicate-message check, so any
                                // result other than "success" resets the payments of a back-office
                                // request.
                                foreach (string stri in ChargePaymentID.Split(','))
                                {
                                    new PaymentInfo().PaymentCancelDzBill(PublicFuction.CNullToInt64(stri), "1", PublicFuction.CNullToInt(Ado.SystemUsers.UserID.ToString()));
                                }
                                if (ChargePreID.Length > 0)
                                {
                                    foreach (string str in ChargePreID.Split(','))
                                    {
                                        new ChargePrePaymentSingle().CancelByDzBill(PublicFuction.CNullToStr(str), "1", Ado.SystemUsers.UserID.ToString());
                                    }
                                }
                            }

                            DeleteSessionID(SessionID);

                            if (qerobj.result == "success")
                            {
                                // On "success" the first entry's own message and status explain
                                // why no number was returned.
                                throw new Exception("航信错误：" + qerobj.list[0].c_resultmsg + "[" + qerobj.list[0].c_status + "]" + skMessage);
                            }
                            throw new Exception("航信错误：" + qerobj.errorMsg + "[" + qerobj.result + "]" + skMessage);
                        }
                        else
                        {
                            if (qerobj.result == "success")
                            {
                                throw new Exception("航信错误：" + qerobj.list[0].c_resultmsg + "[" + qerobj.list[0].c_status + "]" + skMessage);
                            }
                            throw new Exception("航信错误：" + qerobj.errorMsg + "[" + qerobj.result + "]" + skMessage);
                        }
                    }
                }
                else if (DzFpType == 15)
                {
                    //江苏百旺 税控服务器接口
                    ReturnCode rc = new ReturnCode();
                    // InvoiceJSBW is built from the buyer data and user names. Its
                    // PostDZFPBillInfoHY call also gets spdetails, 0 and an empty string after the
                    // common arguments.
                    InvoiceJSBW bill15 = new InvoiceJSBW(CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount,
                              Remark, kPRUserName, fHRUserName, sKRUserName, MobilePhone);
                    Obtelix.ElecInvoice.BussResultJSBW robj = bill15.PostDZFPBillInfoHY(FPQQLSH, CustomerName, ChargePaymentID, ChargePreID, SessionID, 0, spdetails, 0, "");
                    // Requires "SUCCESS" and a non-empty invoice number.
                    if (robj.result == "SUCCESS" && PublicFuction.CNullToStr(robj.fp_hm) != "")
                    {
                        // Errors while saving are caught here and only marked through
                        // DoFailDzBillInfo. No exception reaches the caller, and the session is
                        // kept.
                        try
                        {
                            // fp_hm and fp_dm become the number and code, and url fills both URL
                            // columns below.
                            paraAdd.addParameter("@BillNum", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(robj.fp_hm));
                            paraAdd.addParameter("@BillCode", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(robj.fp_dm));
                            paraAdd.addParameter("@BillType", SqlDbType.VarChar, 10, GetDZBillType());
                            paraAdd.addParameter("@BillTitle", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerName));
                            paraAdd.addParameter("@ChargePaymentIDs", SqlDbType.VarChar, 0, ChargePaymentID);
                            paraAdd.addParameter("@ChargePreIDs", SqlDbType.VarChar, 0, ChargePreID);
                            paraAdd.addParameter("@SessionID", SqlDbType.VarChar, 1000, SessionID);
                            paraAdd.addParameter("@BillJPGUrl", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(robj.url));
                            paraAdd.addParameter("@BillPDFUrl", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(robj.url));
                            paraAdd.addParameter("@BillRemark", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(Remark));
                            paraAdd.addParameter("@CustomerTaxCode", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerTaxCode));
                            paraAdd.addParameter("@CustomerAddressPhone", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerAddressPhone));
                            paraAdd.addParameter("@CustomerBankAccount", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerBankAccount));
                            paraAdd.addParameter("@Fpqqlsh", SqlDbType.VarChar, 1000, FPQQLSH);
                            paraAdd.addParameter("@OrderNo", SqlDbType.VarChar, 1000, FPQQLSH);
                            paraAdd.addParameter("@UserID", SqlDbType.BigInt, 8, Ado.SystemUsers.UserID);
                            rc = COSystemLib.DataSource.RunProc("Wygl_APP_Bill_InputSave", paraAdd, dt);
                            if (rc.Code > 0)
                            {
                                DeleteSessionID(SessionID);
                            }
                            else
                            {
                                // A non-positive Code calls DoFailDzBillInfo here. An exception
                                // while saving instead reaches the catch below, which calls it
                                // too.
                                DoFailDzBillInfo(FPQQLSH, 0);
                            }
                        }
                        catch (Exception)
                        {
                            DoFailDzBillInfo(FPQQLSH, 0);
                        }
                    }
                    else
                    {
                        //如果开票失败从后台用户发起开票则将状态恢复为1未开票
                        if (IsAlipayCharge == 0)
                        {
                            // A back-office request resets the payments when the result is not
                            // "SUCCESS" and also when "SUCCESS" came without a number.
                            foreach (string stri in ChargePaymentID.Split(','))
                            {
                                new PaymentInfo().PaymentCancelDzBill(PublicFuction.CNullToInt64(stri), "1", PublicFuction.CNullToInt(Ado.SystemUsers.UserID.ToString()));
                            }
                            if (ChargePreID.Length > 0)
                            {
                                foreach (string str in ChargePreID.Split(','))
                                {
                                    new ChargePrePaymentSingle().CancelByDzBill(PublicFuction.CNullToStr(str), "1", Ado.SystemUsers.UserID.ToString());
                                }
                            }
                            DeleteSessionID(SessionID);
                            // The message is msg followed by the result in brackets, so "SUCCESS"
                            // without a number reads as msg[SUCCESS].
                            throw new Exception(robj.msg + "[" + robj.result + "]" + skMessage);
                        }
                        else
                        {
                            throw new Exception(robj.msg + "[" + robj.result + "]" + skMessage);
                        }
                    }
                }
                else if (DzFpType == 16)
                {
                    //开票方式 16 接汇通金航 税控服务器接口 金航
                    ReturnCode rc = new ReturnCode();
                    // InvoiceHTJH is built from the buyer data and user names. Its call gets 0, 1,
                    // spdetails and two empty strings after the common arguments.
                    InvoiceHTJH htjh = new InvoiceHTJH(CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount,
                              Remark, kPRUserName, fHRUserName, sKRUserName, MobilePhone);
                    Obtelix.ElecInvoice.DZFPResponse robj = htjh.PostDZFPBillInfoCxfServerKp(FPQQLSH, CustomerName, ChargePaymentID, ChargePreID, SessionID, 0, 1, spdetails, "","");
                    if (robj.ReturnCode == 0)
                    {
                        // For company 262 the provider's serial replaces the caller's FPQQLSH.
                        // Both Fpqqlsh and OrderNo and any later DoFailDzBillInfo then use that
                        // value.
                        if (Ado.SystemCompany.Company.CompanyID == 262)
                            FPQQLSH = robj.FPQQLSH;

                        paraAdd.addParameter("@BillNum", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(robj.BillNum));
                        paraAdd.addParameter("@BillCode", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(robj.BillCode));
                        paraAdd.addParameter("@BillType", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(robj.BillType));
                        paraAdd.addParameter("@BillTitle", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerName));
                        paraAdd.addParameter("@ChargePaymentIDs", SqlDbType.VarChar, 0, ChargePaymentID);
                        paraAdd.addParameter("@ChargePreIDs", SqlDbType.VarChar, 0, ChargePreID);
                        paraAdd.addParameter("@SessionID", SqlDbType.VarChar, 1000, SessionID);
                        paraAdd.addParameter("@BillJPGUrl", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(robj.BillJPGUrl));
                        paraAdd.addParameter("@BillPDFUrl", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(robj.BillPDFUrl));
                        paraAdd.addParameter("@BillRemark", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(Remark));
                        paraAdd.addParameter("@CustomerTaxCode", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerTaxCode));
                        paraAdd.addParameter("@CustomerAddressPhone", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerAddressPhone));
                        paraAdd.addParameter("@CustomerBankAccount", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerBankAccount));
                        // After the company check above, Fpqqlsh and OrderNo hold the same value,
                        // either the caller's serial or the provider's.
                        paraAdd.addParameter("@Fpqqlsh", SqlDbType.VarChar, 1000, FPQQLSH);
                        paraAdd.addParameter("@OrderNo", SqlDbType.VarChar, 1000, FPQQLSH);
                        paraAdd.addParameter("@UserID", SqlDbType.BigInt, 8, Ado.SystemUsers.UserID);
                        // A Code above 0 clears the session. Otherwise DoFailDzBillInfo receives
                        // FPQQLSH, possibly as replaced above.
                        rc = COSystemLib.DataSource.RunProc("Wygl_APP_Bill_InputSave", paraAdd, dt);
                        if (rc.Code > 0)
                        {
                            DeleteSessionID(SessionID);
                        }
                        else
                        {
                            DoFailDzBillInfo(FPQQLSH, 0);
                        }
                    }
                    else
                    {
                        //如果开票失败从后台用户发起开票则将状态恢复为1未开票
                        if (IsAlipayCharge == 0)
                        {
                            // Rejections reset all listed payments of a back-office request, with
                            // no exempt codes.
                            foreach (string stri in ChargePaymentID.Split(','))
                            {
                                new PaymentInfo().PaymentCancelDzBill(PublicFuction.CNullToInt64(stri), "1", PublicFuction.CNullToInt(Ado.SystemUsers.UserID.ToString()));
                            }
                            if (ChargePreID.Length > 0)
                            {
                                foreach (string str in ChargePreID.Split(','))
                                {
                                    new ChargePrePaymentSingle().CancelByDzBill(PublicFuction.CNullToStr(str), "1", Ado.SystemUsers.UserID.ToString());
                                }
                            }
                            DeleteSessionID(SessionID);
                            // ReturnCode is numeric, so it appears as digits inside the brackets.
                            throw new Exception(robj.ReturnMsg + "[" + robj.ReturnCode + "]" + skMessage);
                        }
                        else
                        {
                            throw new Exception(robj.ReturnMsg + "[" + robj.ReturnCode + "]" + skMessage);
                        }
                    }
                }
                else if (DzFpType == 17)
                {
                    //开票方式 17 接诺诺接口 航信新平台
                    ReturnCode rc = new ReturnCode();

                    // InvoiceNuonuoEnterprise gets the buyer data and user names but no Email,
                    // unlike types 13 and 18 to 21.
                    InvoiceNuonuoEnterprise nuonuoEnterprise = new InvoiceNuonuoEnterprise(CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount,
                       Remark, kPRUserName, fHRUserName, sKRUserName, MobilePhone);
                    Obtelix.ElecInvoice.NNQueryElectricKpResult qerobj = nuonuoEnterprise.PostDZFPBillInfoCxfServerKp(FPQQLSH, CustomerName, ChargePaymentID, ChargePreID, SessionID
                        , 0, 1, spdetails);
                    // "E0000" plus a non-empty number in the first result entry is success.
                    if (qerobj.code == "E0000" && PublicFuction.CNullToStr(qerobj.result[0].invoiceNo) != "")
                    {
                        // result is a list here, and only its first entry is read, for number,
                        // code and the separate picture and PDF links.
                        paraAdd.addParameter("@BillNum", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(qerobj.result[0].invoiceNo));
                        paraAdd.addParameter("@BillCode", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(qerobj.result[0].invoiceCode));
                        // The bill type comes from GetBillType(1) for types 17 to 21, while most
                        // earlier branches use GetDZBillType().
                        paraAdd.addParameter("@BillType", SqlDbType.VarChar, 10, GetBillType(1));
                        paraAdd.addParameter("@BillTitle", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerName));
                        paraAdd.addParameter("@ChargePaymentIDs", SqlDbType.VarChar, 0, ChargePaymentID);
                        paraAdd.addParameter("@ChargePreIDs", SqlDbType.VarChar, 0, ChargePreID);
                        paraAdd.addParameter("@SessionID", SqlDbType.VarChar, 1000, SessionID);
                        paraAdd.addParameter("@BillJPGUrl", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(qerobj.result[0].pictureUrl));
                        paraAdd.addParameter("@BillPDFUrl", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(qerobj.result[0].pdfUrl));
                        paraAdd.addParameter("@BillRemark", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(Remark));
                        paraAdd.addParameter("@CustomerTaxCode", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerTaxCode));
                        paraAdd.addParameter("@CustomerAddressPhone", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerAddressPhone));
                        paraAdd.addParameter("@CustomerBankAccount", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerBankAccount));
                        paraAdd.addParameter("@Fpqqlsh", SqlDbType.VarChar, 1000, FPQQLSH);
                        paraAdd.addParameter("@OrderNo", SqlDbType.VarChar, 1000, FPQQLSH);
                        paraAdd.addParameter("@UserID", SqlDbType.BigInt, 8, Ado.SystemUsers.UserID);
                        rc = COSystemLib.DataSource.RunProc("Wygl_APP_Bill_InputSave", paraAdd, dt);
                        if (rc.Code > 0)
                        {
                            DeleteSessionID(SessionID);
                        }
                        else
                        {
                            DoFailDzBillInfo(FPQQLSH, 0);
                        }
                    }
                    else
                    {
                        //如果开票失败从后台用户发起开票则将状态恢复为1未开票
                        if (IsAlipayCharge == 0)
                        {
                            // A back-office request resets the payments even when the code is
                            // "E0000" and only the number is missing. Type 20, with the same
                            // result type, keeps the payments in that case.
                            foreach (string stri in ChargePaymentID.Split(','))
                            {
                                new PaymentInfo().PaymentCancelDzBill(PublicFuction.CNullToInt64(stri), "1", PublicFuction.CNullToInt(Ado.SystemUsers.UserID.ToString()));
                            }
                            if (ChargePreID.Length > 0)
                            {
                                foreach (string str in ChargePreID.Split(','))
                                {
                                    new ChargePrePaymentSingle().CancelByDzBill(PublicFuction.CNullToStr(str), "1", Ado.SystemUsers.UserID.ToString());
                                }
                            }
                            DeleteSessionID(SessionID);
                            // Failure messages read result[0], so the provider is expected to
                            // return at least one entry even on failure.
                            throw new Exception(qerobj.result[0].statusMsg + "[" + qerobj.result[0].status + "]" + skMessage);
                        }
                        else
                        {
                            throw new Exception(qerobj.result[0].statusMsg + "[" + qerobj.result[0].status + "]" + skMessage);
                        }
                    }
                }
                else if (DzFpType == 18)
                {

                    //开票方式 18 接知数电子发票接口
                    string guid = Guid.NewGuid().ToString().Replace("-", "").Substring(0, 32);

                    // The serial is padded to exactly 20 characters. For example, "PAY20240101"
                    // (11 characters) gets 9 GUID characters appended. Serials of 20 or more
                    // characters are sent unchanged. The padded value is also what gets saved and
                    // what DoFailDzBillInfo receives.
                    if (FPQQLSH.Length < 20)
                        FPQQLSH = FPQQLSH + guid.Substring(0, 20 - FPQQLSH.Length);//往后拼接补齐20位

                    // The padding comes from a 32-character hexadecimal GUID string (the default
                    // format minus its four hyphens), so even an empty serial is filled to 20
                    // characters. A null serial would throw at .Length, and the outer catch would
                    // then call DoFailDzBillInfo with null.
                    ReturnCode rc = new ReturnCode();
                     // InvoiceZS gets the buyer data, user names and Email.
                     InvoiceZS zss = new InvoiceZS(CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount,
                       Remark, kPRUserName, fHRUserName, sKRUserName, MobilePhone, Email);
                    // This provider receives the padded serial, not the caller's original.
                    Obtelix.ElecInvoice.InvoiceZS.ZSQueryElectricKpResult qerobj = zss.PostDZFPBillInfoCxfServerKp(FPQQLSH, CustomerName, ChargePaymentID, ChargePreID, SessionID, 0, 1, spdetails);
                    // Code "0" and a non-empty invoice number are both required.
                    if (qerobj.code == "0" && PublicFuction.CNullToStr(qerobj.data.invoiceNumber) != "")
                    {
                        // data is a single object here, not a list. Its invoiceNumber and
                        // invoiceCode become the number and code, and PDFUrl fills both URL
                        // columns.
                        paraAdd.addParameter("@BillNum", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(qerobj.data.invoiceNumber));
                        paraAdd.addParameter("@BillCode", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(qerobj.data.invoiceCode));
                        paraAdd.addParameter("@BillType", SqlDbType.VarChar, 10, GetBillType(1));
                        paraAdd.addParameter("@BillTitle", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerName));
                        paraAdd.addParameter("@ChargePaymentIDs", SqlDbType.VarChar, 0, ChargePaymentID);
                        paraAdd.addParameter("@ChargePreIDs", SqlDbType.VarChar, 0, ChargePreID);
                        paraAdd.addParameter("@SessionID", SqlDbType.VarChar, 1000, SessionID);
                        paraAdd.addParameter("@BillJPGUrl", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(qerobj.data.PDFUrl));
                        paraAdd.addParameter("@BillPDFUrl", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(qerobj.data.PDFUrl));
                        paraAdd.addParameter("@BillRemark", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(Remark));
                        paraAdd.addParameter("@CustomerTaxCode", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerTaxCode));
                        paraAdd.addParameter("@CustomerAddressPhone", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerAddressPhone));
                        paraAdd.addParameter("@CustomerBankAccount", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerBankAccount));
                        paraAdd.addParameter("@Fpqqlsh", SqlDbType.VarChar, 1000, FPQQLSH);
                        paraAdd.addParameter("@OrderNo", SqlDbType.VarChar, 1000, FPQQLSH);
                        paraAdd.addParameter("@UserID", SqlDbType.BigInt, 8, Ado.SystemUsers.UserID);
                        rc = COSystemLib.DataSource.RunProc("Wygl_APP_Bill_InputSave", paraAdd, dt);
                        if (rc.Code > 0)
                        {
                            DeleteSessionID(SessionID);
                        }
                        else
                        {
                            DoFailDzBillInfo(FPQQLSH, 0);
                        }
                    }
                    else
                    {
                        //如果开票失败从后台用户发起开票则将状态恢复为1未开票
                        if (IsAlipayCharge == 0)
                        {
                            // Back-office requests reset the payments for any code other than "0",
                            // and also for "0" without a number.
                            foreach (string stri in ChargePaymentID.Split(','))
                            {
                                new PaymentInfo().PaymentCancelDzBill(PublicFuction.CNullToInt64(stri), "1", PublicFuction.CNullToInt(Ado.SystemUsers.UserID.ToString()));
                            }
                            if (ChargePreID.Length > 0)
                            {
                                foreach (string str in ChargePreID.Split(','))
                                {
                                    new ChargePrePaymentSingle().CancelByDzBill(PublicFuction.CNullToStr(str), "1", Ado.SystemUsers.UserID.ToString());
                                }
                            }
                            DeleteSessionID(SessionID);
                            // message and code form the error text, so message "M" with code "1"
                            // gives "M[1]" plus skMessage.
                            throw new Exception(qerobj.message + "[" + qerobj.code + "]" + skMessage);
                        }
                        else
                        {
                            throw new Exception(qerobj.message + "[" + qerobj.code + "]" + skMessage);
                        }
                    }
                }
                else if (DzFpType == 19)
                {
                    //19 广信
                    ReturnCode rc = new ReturnCode();
                    // InvoiceGX gets the buyer data, user names and Email. Its call takes 0, 1 and
                    // spdetails after the common arguments.
                    InvoiceGX gx = new InvoiceGX(CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount,
                         Remark, kPRUserName, fHRUserName, sKRUserName, MobilePhone, Email);
                    Obtelix.ElecInvoice.InvoiceGX.GXQueryElectricKpResult qerobj = gx.PostDZFPBillInfoCxfServerKp(FPQQLSH, CustomerName, ChargePaymentID, ChargePreID, SessionID, 0, 1, spdetails);
                    // Code "0000" and a non-empty FP_HM are both required.
                    if (qerobj.code == "0000" && PublicFuction.CNullToStr(qerobj.data.FP_HM) != "")
                    {
                        // data is one object whose FP_HM, FP_DM and PDF_URL are copied, and
                        // PDF_URL fills both URL columns.
                        paraAdd.addParameter("@BillNum", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(qerobj.data.FP_HM));
                        paraAdd.addParameter("@BillCode", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(qerobj.data.FP_DM));
                        paraAdd.addParameter("@BillType", SqlDbType.VarChar, 10, GetBillType(1));
                        paraAdd.addParameter("@BillTitle", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerName));
                        paraAdd.addParameter("@ChargePaymentIDs", SqlDbType.VarChar, 0, ChargePaymentID);
                        paraAdd.addParameter("@ChargePreIDs", SqlDbType.VarChar, 0, ChargePreID);
                        paraAdd.addParameter("@SessionID", SqlDbType.VarChar, 1000, SessionID);
                        paraAdd.addParameter("@BillJPGUrl", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(qerobj.data.PDF_URL));
                        paraAdd.addParameter("@BillPDFUrl", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(qerobj.data.PDF_URL));
                        paraAdd.addParameter("@BillRemark", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(Remark));
                        paraAdd.addParameter("@CustomerTaxCode", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerTaxCode));
                        paraAdd.addParameter("@CustomerAddressPhone", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerAddressPhone));
                        paraAdd.addParameter("@CustomerBankAccount", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerBankAccount));
                        paraAdd.addParameter("@Fpqqlsh", SqlDbType.VarChar, 1000, FPQQLSH);
                        paraAdd.addParameter("@OrderNo", SqlDbType.VarChar, 1000, FPQQLSH);
                        paraAdd.addParameter("@UserID", SqlDbType.BigInt, 8, Ado.SystemUsers.UserID);
                        rc = COSystemLib.DataSource.RunProc("Wygl_APP_Bill_InputSave", paraAdd, dt);
                        if (rc.Code > 0)
                        {
                            DeleteSessionID(SessionID);
                        }
                        else
                        {
                            DoFailDzBillInfo(FPQQLSH, 0);
                        }
                    }
                    else
                    {
                        //如果开票失败从后台用户发起开票则将状态恢复为1未开票
                        if (IsAlipayCharge == 0)
                        {
                            // Every rejection resets a back-office request's payments, including
                            // "0000" without a number.
                            foreach (string stri in ChargePaymentID.Split(','))
                            {
                                new PaymentInfo().PaymentCancelDzBill(PublicFuction.CNullToInt64(stri), "1", PublicFuction.CNullToInt(Ado.SystemUsers.UserID.ToString()));
                            }
                            if (ChargePreID.Length > 0)
                            {
                                foreach (string str in ChargePreID.Split(','))
                                {
                                    new ChargePrePaymentSingle().CancelByDzBill(PublicFuction.CNullToStr(str), "1", Ado.SystemUsers.UserID.ToString());
                                }
                            }
                            DeleteSessionID(SessionID);
                            // message[code] plus skMessage is thrown, and the outer catch adds its
                            // prefix.
                            throw new Exception(qerobj.message + "[" + qerobj.code + "]" + skMessage);
                        }
                        else
                        {
                            throw new Exception(qerobj.message + "[" + qerobj.code + "]" + skMessage);
                        }
                    }
                }
                else if (DzFpType == 20)
                {
                    //开票方式 20 接诺诺计量接口
                    ReturnCode rc = new ReturnCode();

                    // InvoiceNuonuoBillingNew gets the buyer data, user names and Email, and
                    // returns the same NNQueryElectricKpResult type as type 17.
                    InvoiceNuonuoBillingNew newNuonuo = new InvoiceNuonuoBillingNew(CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount
                        , Remark, kPRUserName, fHRUserName, sKRUserName, MobilePhone, Email);
                    Obtelix.ElecInvoice.NNQueryElectricKpResult qerobj = newNuonuo.PostDZFPBillInfoCxfServerKp(FPQQLSH, CustomerName, ChargePaymentID, ChargePreID, SessionID
                        , 0, 1, spdetails);
                    if (qerobj.code == "E0000" && PublicFuction.CNullToStr(qerobj.result[0].invoiceNo) != "")
                    {
                        // These fields are passed without CNullToStr.
                        paraAdd.addParameter("@BillNum", SqlDbType.VarChar, 1000, qerobj.result[0].invoiceNo);
                        paraAdd.addParameter("@BillCode", SqlDbType.VarChar, 1000, qerobj.result[0].invoiceCode);
                        paraAdd.addParameter("@BillType", SqlDbType.VarChar, 10, GetBillType(1));
                        paraAdd.addParameter("@BillTitle", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerName));
                        paraAdd.addParameter("@ChargePaymentIDs", SqlDbType.VarChar, 0, ChargePaymentID);
                        paraAdd.addParameter("@ChargePreIDs", SqlDbType.VarChar, 0, ChargePreID);
                        paraAdd.addParameter("@SessionID", SqlDbType.VarChar, 1000, SessionID);
                        // pictureUrl and pdfUrl of the first entry fill the image and PDF columns
                        // separately.
                        paraAdd.addParameter("@BillJPGUrl", SqlDbType.VarChar, 1000, qerobj.result[0].pictureUrl);
                        paraAdd.addParameter("@BillPDFUrl", SqlDbType.VarChar, 1000, qerobj.result[0].pdfUrl);
                        paraAdd.addParameter("@BillRemark", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(Remark));
                        paraAdd.addParameter("@CustomerTaxCode", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerTaxCode));
                        paraAdd.addParameter("@CustomerAddressPhone", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerAddressPhone));
                        paraAdd.addParameter("@CustomerBankAccount", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerBankAccount));
                        // Fpqqlsh, TaxNo and Identity are stored empty for this provider. Only
                        // OrderNo holds the caller's serial.
                        paraAdd.addParameter("@Fpqqlsh", SqlDbType.VarChar, 1000, "");
                        paraAdd.addParameter("@OrderNo", SqlDbType.VarChar, 1000, FPQQLSH);
                        paraAdd.addParameter("@TaxNo", SqlDbType.VarChar, 1000, "");
                        paraAdd.addParameter("@Identity", SqlDbType.VarChar, 1000, "");
                        paraAdd.addParameter("@UserID", SqlDbType.BigInt, 8, Ado.SystemUsers.UserID);
                        rc = COSystemLib.DataSource.RunProc("Wygl_APP_Bill_InputSave", paraAdd, dt);
                        if (rc.Code > 0)
                        {
                            DeleteSessionID(SessionID);
                        }
                        else
                        {
                            DoFailDzBillInfo(FPQQLSH, 0);
                        }
                    }
                    else
                    {
                        //如果开票失败从后台用户发起开票则将状态恢复为1未开票
                        if (IsAlipayCharge == 0 && qerobj.code != "E0000")
                        {
                            // With code "E0000" but no number this condition fails. The payments
                            // keep their state, the session stays, and the else branch throws
                            // statusMsg[failCause].
                            foreach (string stri in ChargePaymentID.Split(','))
                            {
                                new PaymentInfo().PaymentCancelDzBill(PublicFuction.CNullToInt64(stri), "1", PublicFuction.CNullToInt(Ado.SystemUsers.UserID.ToString()));
                            }
                            if (ChargePreID.Length > 0)
                            {
                                foreach (string str in ChargePreID.Split(','))
                                {
                                    new ChargePrePaymentSingle().CancelByDzBill(PublicFuction.CNullToStr(str), "1", Ado.SystemUsers.UserID.ToString());
                                }
                            }
                            DeleteSessionID(SessionID);

                            // This can only be true in the else branch. The reset branch already
                            // excludes "E0000".
                            if (qerobj.code == "E0000")
                            {
                                throw new Exception(qerobj.result[0].statusMsg + "[" + qerobj.result[0].failCause + "]" + skMessage);
                            }
                            else
                            {
                                // For any code other than "E0000" the message is describe followed
                                // by skMessage, with no code in it.
                                throw new Exception(qerobj.describe + skMessage);
                            }
                        }
                        else
                        {
                            // Non-back-office requests and "E0000" without a number both come
                            // here. The "E0000" case reads result[0], so that response needs at
                            // least one entry or the read throws into the outer catch.
                            if (qerobj.code == "E0000")
                            {
                                throw new Exception(qerobj.result[0].statusMsg + "[" + qerobj.result[0].failCause + "]" + skMessage);
                            }
                            else
                            {
                                throw new Exception(qerobj.describe + skMessage);
                            }
                        }
                    }
                }
                else if (DzFpType == 21)
                {
                    //开票方式 21 接航信计量
                    ReturnCode rc = new ReturnCode();

                    // InvoiceHXBillingNew gets the buyer data, user names and Email. Its call
                    // takes 0, 1 and spdetails after the common arguments.
                    InvoiceHXBillingNew invoice21 = new InvoiceHXBillingNew(CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount
                        , Remark, kPRUserName, fHRUserName, sKRUserName, MobilePhone, Email);
                    Obtelix.ElecInvoice.InvoiceHXBillingNew.HXQueryElectricKpResult qerobj = invoice21.PostDZFPBillInfoCxfServerKp(FPQQLSH, CustomerName, ChargePaymentID, ChargePreID, SessionID, 0, 1, spdetails);
                    // Code "200" and a non-empty number on the first data entry are both required.
                    if (qerobj.code == "200" && PublicFuction.CNullToStr(qerobj.data[0].invoiceNumber) != "")
                    {
                        // data is a list here. Its first entry supplies number, code and the PDF
                        // link, stored without CNullToStr.
                        paraAdd.addParameter("@BillNum", SqlDbType.VarChar, 1000, qerobj.data[0].invoiceNumber);
                        paraAdd.addParameter("@BillCode", SqlDbType.VarChar, 1000, qerobj.data[0].invoiceCode);
                        paraAdd.addParameter("@BillType", SqlDbType.VarChar, 10, GetBillType(1));
                        paraAdd.addParameter("@BillTitle", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerName));
                        paraAdd.addParameter("@ChargePaymentIDs", SqlDbType.VarChar, 0, ChargePaymentID);
                        paraAdd.addParameter("@ChargePreIDs", SqlDbType.VarChar, 0, ChargePreID);
                        paraAdd.addParameter("@SessionID", SqlDbType.VarChar, 1000, SessionID);
                        paraAdd.addParameter("@BillJPGUrl", SqlDbType.VarChar, 1000, qerobj.data[0].pdfUrl);
                        paraAdd.addParameter("@BillPDFUrl", SqlDbType.VarChar, 1000, qerobj.data[0].pdfUrl);
                        paraAdd.addParameter("@BillRemark", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(Remark));
                        paraAdd.addParameter("@CustomerTaxCode", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerTaxCode));
                        paraAdd.addParameter("@CustomerAddressPhone", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerAddressPhone));
                        paraAdd.addParameter("@CustomerBankAccount", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerBankAccount));
                        // As in type 20, Fpqqlsh, TaxNo and Identity are stored empty, and only
                        // OrderNo keeps the caller's serial.
                        paraAdd.addParameter("@Fpqqlsh", SqlDbType.VarChar, 1000, "");
                        paraAdd.addParameter("@OrderNo", SqlDbType.VarChar, 1000, FPQQLSH);
                        paraAdd.addParameter("@TaxNo", SqlDbType.VarChar, 1000, "");
                        paraAdd.addParameter("@Identity", SqlDbType.VarChar, 1000, "");
                        paraAdd.addParameter("@UserID", SqlDbType.BigInt, 8, Ado.SystemUsers.UserID);
                        rc = COSystemLib.DataSource.RunProc("Wygl_APP_Bill_InputSave", paraAdd, dt);
                        if (rc.Code > 0)
                        {
                            DeleteSessionID(SessionID);
                        }
                        else
                        {
                            DoFailDzBillInfo(FPQQLSH, 0);
                        }
                    }
                    else
                    {
                        //如果开票失败从后台用户发起开票则将状态恢复为1未开票
                        if (IsAlipayCharge == 0 && qerobj.code != "200")
                        {
                            // Code "200" without a number skips the reset. The payments keep their
                            // state, the session is not deleted, and the else branch explains the
                            // status.
                            foreach (string stri in ChargePaymentID.Split(','))
                            {
                                new PaymentInfo().PaymentCancelDzBill(PublicFuction.CNullToInt64(stri), "1", PublicFuction.CNullToInt(Ado.SystemUsers.UserID.ToString()));
                            }
                            if (ChargePreID.Length > 0)
                            {
                                foreach (string str in ChargePreID.Split(','))
                                {
                                    new ChargePrePaymentSingle().CancelByDzBill(PublicFuction.CNullToStr(str), "1", Ado.SystemUsers.UserID.ToString());
                                }
                            }
                            DeleteSessionID(SessionID);

                            // Status 0 means the invoice is still being issued and status 2 means
                            // it failed. Any other case reports the provider message alone.
                            if (qerobj.code == "200" && qerobj.data[0].status == 0)
                            {
                                throw new Exception(qerobj.message + "[开票中，请确认税控中开具成功后再到待开票查询中获取]" + skMessage);
                            }
                            else if (qerobj.code == "200" && qerobj.data[0].status == 2)
                            {
                                throw new Exception(qerobj.message + "[" + qerobj.data[0].errorMessage + "]" + skMessage);
                            }
                            else
                            {
                                throw new Exception(qerobj.message + skMessage);
                            }
                        }
                        else
                        {
                            // For example, code "200" with status 0 gives the still-issuing text,
                            // status 2 adds errorMessage in brackets, and status 1 or any other
                            // value falls to the plain message.
                            if (qerobj.code == "200" && qerobj.data[0].status == 0)
                            {
                                throw new Exception(qerobj.message + "[开票中，请确认税控中开具成功后再到待开票查询中获取]" + skMessage);
                            }
                            else if (qerobj.code == "200" && qerobj.data[0].status == 2)
                            {
                                throw new Exception(qerobj.message + "[" + qerobj.data[0].errorMessage + "]" + skMessage);
                            }
                            else
                            {
                                throw new Exception(qerobj.message + skMessage);
                            }
                        }
                    }
                }
            }
            catch (Exception error)
            {
                // Every exception from the try lands here, including those the branches throw
                // after resetting payments, so a back-office failure is both reset and marked
                // failed. Types 16 and 18 may already have changed FPQQLSH, and the changed value
                // is the one marked.
                DoFailDzBillInfo(FPQQLSH, 0);
                // Only the message text is carried over. For example, a provider error "X[1]" plus
                // skMessage reaches the caller as 获取电子发票失败：X[1] followed by skMessage. If
                // DoFailDzBillInfo itself throws, that exception replaces this one.
                throw new Exception("获取电子发票失败：" + error.Message);
            }
        }    

    }
}
