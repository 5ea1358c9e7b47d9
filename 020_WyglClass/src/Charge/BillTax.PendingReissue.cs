/*
 * Re-runs the issuing of one pending invoice record, identified by DzID, through whichever
 * invoicing channel is configured, then stores the outcome. BillInputAgain reads the record with
 * QueryElectricKpInfo, resolves the house tax settings, and takes a channel number from a system
 * parameter that the house setting may override. Each channel branch issues or queries the invoice
 * through its own client. It then either writes per-ID correction rows when Remark carries the
 * red-flush marker, or saves the bill through the Wygl_APP_Bill_InputSave procedure. Failures end
 * as ReturnCode -100 with a Summary.
 */
using System;
using System.Linq;
using Obtelix.ElecInvoice;

namespace WyglClass.Charge
{
	public  partial class BillTax
	{

        /// <summary>
        /// Entry point for a reissue. The result starts at Code 100 and a branch that saves
        /// replaces it with the procedure's own ReturnCode. Any exception, including the ones
        /// branches throw on purpose when a provider rejects the request, is caught at the bottom
        /// and turned into Code -100 with the message as Summary. reasonType is forwarded only by
        /// channel 14, as the last argument of its post call; every other branch ignores it, so
        /// callers of other channels can leave the default empty string.
        /// </summary>
        public COSystemLib.Base.ReturnCode BillInputAgain(long DzID, string reasonType = "")
        {
            COSystemLib.Ado.SystemParamValue pm = new COSystemLib.Ado.SystemParamValue();
            // The channel number read here is only a starting value. Further down, the house
            // setting's dzfpType replaces it whenever that text parses as an integer, so a
            // per-house setting wins over the system parameter. CNullToInt turns the parameter
            // text into the int that the long else-if chain compares against; a number that
            // matches none of the branch tests leaves the record untouched and the method returns
            // Code 100.
            int InvoiceTypeDefault = COSystemLib.Base.PublicFuction.CNullToInt(pm.getParamValue("3035200605", "8"));
            //3035200605 开票时电子票、普票 和专票的开票类型默认显示的模式 0原模式   1新模式（默认显示上次开票类型）
            COSystemLib.Base.ReturnCode code = new COSystemLib.Base.ReturnCode();
            // 100 survives to the return in several cases: the pending record has no row, the
            // channel number has no branch, or channel 4 answers with a code other than "1" or
            // "3". It also survives in most red-flush paths that succeed, because those write
            // corrections and links without replacing code. Only the save paths, the BuyAuto path,
            // the failure paths and the outer catch change it.
            code.Code = 100;
            // Everything from the record lookup to the last channel call runs under this one try.
            // A deliberate throw from any branch, a null response object, or an empty result list
            // indexed at [0] all end in the catch at the bottom rather than escaping to the
            // caller, and each becomes Code -100 with the exception message.
            try
            {
                // ht starts as an empty settings object and is replaced by one of the two lookups
                // below. Channels later read AppKey, dzfpURL and UserSalt from it, and dzfpType is
                // read right after the lookup to override the channel number.
                HouseTaxInfo ht = new HouseTaxInfo();
                // Only Rows[0] of this table is read, so if several rows came back for the same
                // DzID the extra ones would be ignored. With zero rows the whole body is skipped
                // and Code stays 100. The same table object is later passed as the result table to
                // several RunProc calls.
                System.Data.DataTable dt = QueryElectricKpInfo(DzID);
                if (dt.Rows.Count > 0)
                {
                    // Title is the buyer name; it goes into each Wygl_APP_Bill_InputSave call as
                    // @BillTitle and into UpdateCodeJPG in both of its title positions.
                    string Title = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["CustomerName"]);
                    // TaxCode, CustomerAddressPhone and CustomerBankAccount are handed to the
                    // channel client constructors and repeated as @CustomerTaxCode,
                    // @CustomerAddressPhone and @CustomerBankAccount in the save calls, so a
                    // change to how these are read affects both the request sent out and the
                    // stored row.
                    string TaxCode = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["CustomerTaxCode"]);
                    string CustomerAddressPhone = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["CustomerAddressPhone"]);
                    string CustomerBankAccount = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["CustomerBankAccount"]);
                    // qqlsh is the request serial from an earlier attempt. An empty value is what
                    // lets channels 13 and 3 post a brand-new request, and lets channel 7 below
                    // invtype 4 call PostDZFPBillInfo51 instead of a query. The channels that
                    // learn a serial from a reply store it with UpdateFpqqlsh against OrderNo, so
                    // the next reissue of the same record queries instead of posting again.
                    string qqlsh = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["Fpqqlsh"]);
                    // OrderNo keys most channel calls, UpdateFpqqlsh and the save's @OrderNo;
                    // channel 16 may overwrite this local with the response's FPQQLSH just before
                    // saving.
                    string OrderNo = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["OrderNo"]);
                    string TaxNo = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["TaxNo"]);
                    // BillIdentity is passed to the query-style clients and to UpdateCodeJPG; in
                    // channels 13 and 6 a non-empty value also triggers ChargeBack after a
                    // positive save result.
                    string BillIdentity = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["BillIdentity"]);
                    // Remark decides the whole post-issue path. When it contains the marker phrase
                    // that the code's own comments tie to red-flush handling, a branch writes
                    // corrections per charge ID and calls UpdateCodeJPG instead of running the
                    // save procedure. Remark is also passed into most client constructors and
                    // stored as @BillRemark.
                    string Remark = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["Remark"]);
                    // When CreateUserID converts to 0, the logged-in user from SystemUsers is used
                    // instead, so saves and corrections get the session user rather than 0.
                    // Example: a record with no creator while session user 57 is logged in saves
                    // with @UserID 57; a record created by user 12 keeps 12 whoever runs the
                    // reissue.
                    long UserID = COSystemLib.Base.PublicFuction.CNullToInt64(dt.Rows[0]["CreateUserID"]) == 0 ? COSystemLib.Ado.SystemUsers.UserID : COSystemLib.Base.PublicFuction.CNullToInt64(dt.Rows[0]["CreateUserID"]);
                    // ChargePaymentID and ChargePreID are comma-separated ID lists, as the
                    // correction loops split them on ','. Which one is non-empty picks the
                    // settings lookup just below and the original-invoice lookup in the red-flush
                    // case.
                    string ChargePaymentID = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["ChargePaymentID"]);
                    string ChargePreID = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["ChargePreID"]);
                    // PrecinctID is only used by channel 7's QueryElectricKp51, channel 11's
                    // GetPdf and its Wygl_APP_Bill_BuyAuto call, and the day closing call for
                    // company 2 in channel 3.
                    long PrecinctID = COSystemLib.Base.PublicFuction.CNullToInt64(dt.Rows[0]["PrecinctID"]);
                    // invtype is the stored invoice kind. It steers the channel 7 split and the
                    // choice of call in channels 12 and 16, is sent to several post calls, and
                    // feeds GetBillType in the channels that use it. It is reassigned for company
                    // 117 and inside channel 15, and later uses see the new value.
                    int invtype = COSystemLib.Base.PublicFuction.CNullToInt(dt.Rows[0]["InvType"]);
                    // alipayCharge is only forwarded by channel 3, when it re-posts through
                    // PostDZFPBillInfoCxfServerKp.
                    int alipayCharge = COSystemLib.Base.PublicFuction.CNullToInt(dt.Rows[0]["IsAlipayCharge"]);
                    // The three user-name columns are passed only to the channel 13 client
                    // constructor and the channel 3 BillTax constructor; the other client
                    // constructors pass empty strings in those positions.
                    string KPRUserName = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["KPRUserName"]);
                    string FHRUserName = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["FHRUserName"]);
                    string SKRUserName = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["SKRUserName"]);
                    // TDYS is only read by channel 16, where PostQDZFPBillInfo receives it for
                    // invtype above 3.
                    string TDYS = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["TDYS"]);
                    // These local MobilePhone and Email values from the record are used only by
                    // the channel 16 client. The other channels pass this.MobilePhone and
                    // this.Email, the instance's own members, which are separate from these
                    // locals.
                    string MobilePhone = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["MobilePhone"]);
                    string Email = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["Email"]);

                    // For company 117 the stored invoice kind is replaced with 4 before any branch
                    // is chosen. With channel number 7 this sends the record into the first
                    // branch, since 4 passes its >= 4 test. It also makes GetBillType receive 4
                    // wherever invtype is used.
                    if (COSystemLib.Ado.SystemCompany.Company.CompanyID == 117)
                    {
                        invtype = 4;
                    }

                    // An empty payment list means the record comes from prepayments, so the
                    // settings are looked up by ChargePreID through GetHouseTaxSetting2; otherwise
                    // GetHouseTaxSetting uses ChargePaymentID. This check runs on the IDs as read
                    // from the record, before the red-flush rewrite further down replaces them.
                    if (COSystemLib.Base.PublicFuction.CNullToStr(ChargePaymentID) == "")
                    {
                        ht = this.GetHouseTaxSetting2(ChargePreID);
                    }
                    else
                    {
                        ht = this.GetHouseTaxSetting(ChargePaymentID);
                    }

                    // dzfpType overrides the system-wide channel only when it is non-empty and
                    // parses as an int. Example: "13" selects channel 13; "abc" or "" leave the
                    // parameter value in place, because InvoiceTypeDefault is assigned only inside
                    // the successful TryParse.
                    string dzfpType = ht.dzfpType;
                    if (!string.IsNullOrEmpty(dzfpType))
                    {
                        int dzfpTypeValue = 0;
                        if (int.TryParse(dzfpType, out dzfpTypeValue))
                        {
                            InvoiceTypeDefault = dzfpTypeValue;
                        }
                    }
                    //红冲蓝票代码和号码
                    string BillNumBlue = "";
                    // Both stay empty unless the red-flush lookup finds the original invoice. The
                    // channels that test BillNumBlue != "" then rebuild their client with the
                    // five-argument constructor from these two values, and that constructor takes
                    // no Remark, user names or phone.
                    string BillCodeBlue = "";
                    //红冲的情况下处理
                    if (Remark.Contains("对应正数发票代码"))
                    {
                        // In the red-flush case both ID lists are rewritten through
                        // GetChargePaymentID and GetChargePreID before anything else uses them.
                        // The original-invoice lookup, the correction loops, the post calls and
                        // the save parameters all see the rewritten lists, not the values read
                        // from the record.
                        ChargePaymentID = GetChargePaymentID(ChargePaymentID);
                        ChargePreID = GetChargePreID(ChargePreID);
                        // Payment IDs take priority: the prepayment lookup runs only when the
                        // rewritten payment list is empty. If both are empty, neither lookup runs
                        // and the original number and code stay empty, so every channel keeps its
                        // normal constructor.
                        if (ChargePaymentID.Length > 0)
                        {
                            // Only the first row of the original-invoice table is used. This
                            // lookup reads the number from a column named BillNo, while the
                            // prepayment lookup below reads BillNum.
                            System.Data.DataTable YBdt = GetYBillInfoBYChargePaymentID(ChargePaymentID);
                            if (YBdt.Rows.Count > 0)
                            {
                                BillNumBlue = COSystemLib.Base.PublicFuction.CNullToStr(YBdt.Rows[0]["BillNo"]);
                                BillCodeBlue = COSystemLib.Base.PublicFuction.CNullToStr(YBdt.Rows[0]["BillCode"]);
                            }
                        }
                        else if (ChargePreID.Length > 0)
                        {
                            System.Data.DataTable YBdt = GetYBillInfoBYChargePreID(ChargePreID);
                            if (YBdt.Rows.Count > 0)
                            {
                                BillNumBlue = COSystemLib.Base.PublicFuction.CNullToStr(YBdt.Rows[0]["BillNum"]);
                                BillCodeBlue = COSystemLib.Base.PublicFuction.CNullToStr(YBdt.Rows[0]["BillCode"]);
                            }
                        }

                    }

                    // Channel 7 is split on invtype. Values 4 and up come here and use the
                    // PostDZFPBillInfoBwDXQCX call, while channel 7 with invtype below 4 falls
                    // through to the later channel 7 branch. Example: company 117 forces invtype
                    // 4, so channel 7 is handled here; a record with invtype 2 reaches the other
                    // branch. This test must stay ahead of the plain InvoiceTypeDefault == 7 test,
                    // or this branch would never be reached.
                    if (InvoiceTypeDefault == 7 && (invtype >= 4)) //百旺盘税通
                    {
                        // The client is first built with customer data and Remark. If an original
                        // invoice was found it is rebuilt with the five-argument constructor, so
                        // the red-flush request carries the original number and code instead of
                        // Remark and phone.
                        Obtelix.ElecInvoice.InvoiceBaiWang BaiWangObj = new Obtelix.ElecInvoice.InvoiceBaiWang(TaxCode, CustomerAddressPhone, CustomerBankAccount, Remark,
                            "", "", "", this.MobilePhone);
                        if (BillNumBlue != "")
                        {
                            BaiWangObj = new Obtelix.ElecInvoice.InvoiceBaiWang(BillNumBlue, BillCodeBlue, TaxCode, CustomerAddressPhone, CustomerBankAccount);
                        }
                        // Success here is judged only by a non-empty invoiceNo in the response.
                        // The response's message field is what the code stores as both the JPG and
                        // PDF links, in UpdateCodeJPG and in the save.
                        com.baiwang.bop.response.entity.InvoiceOpenResponse res = BaiWangObj.PostDZFPBillInfoBwDXQCX(OrderNo, Title, ChargePaymentID, ChargePreID, "", 0, invtype, "", "");
                        if (COSystemLib.Base.PublicFuction.CNullToStr(res.invoiceNo) != "")
                        { 
                            //红冲的情况下处理
                            if (Remark.Contains("对应正数发票代码"))
                            {
                                // Corrections, UpdateCodeJPG and DoCancelFailInfo run inside their
                                // own try, so a failure in any of them reports -100 without
                                // reaching the outer catch. Corrections already written for
                                // earlier IDs before the failure are not undone in this method.
                                try
                                {
                                    if(ChargePaymentID.Length>0){
                                        // Each ID in the comma list gets its own PaymentCorrect
                                        // call with the new invoice number and code. Example:
                                        // "101,102" makes two calls, one per ID. A trailing comma
                                        // as in "101," yields an empty second element that is
                                        // passed on as well, since Split keeps empty entries.
                                        string[] ChargePaymentIDs = ChargePaymentID.Split(',');
                                        for (int i = 0; i < ChargePaymentIDs.Length; i++)
                                        {
                                            PaymentCorrect(UserID, ChargePaymentIDs[i], Remark, COSystemLib.Base.PublicFuction.CNullToStr(res.invoiceNo), COSystemLib.Base.PublicFuction.CNullToStr(res.invoiceCode), this.GetBillType(invtype));
                                        }
                                    }
                                    if (ChargePreID.Length > 0)
                                    {
                                        // Prepayment IDs get the same per-ID treatment through
                                        // PrePaymentCorrect, whose argument order differs from
                                        // PaymentCorrect: the bill type comes before the number
                                        // and code. Both loops run when both lists are non-empty.
                                        string[] ChargePreIDs = ChargePreID.Split(',');
                                        for (int i = 0; i < ChargePreIDs.Length; i++)
                                        {
                                            PrePaymentCorrect(UserID, ChargePreIDs[i], Remark, GetBillType(invtype), COSystemLib.Base.PublicFuction.CNullToStr(res.invoiceNo), COSystemLib.Base.PublicFuction.CNullToStr(res.invoiceCode));
                                        }
                                    }
                                    // UpdateCodeJPG receives the bill title twice, the stored
                                    // serial, the order and tax numbers and BillIdentity from the
                                    // record; in this channel the response message fills both link
                                    // positions.
                                    this.UpdateCodeJPG(res.invoiceNo, res.invoiceCode, GetBillType(invtype), "",
                                        COSystemLib.Base.PublicFuction.CNullToStr(res.message), COSystemLib.Base.PublicFuction.CNullToStr(res.message),
                                        Title, Title, qqlsh, OrderNo, TaxNo, BillIdentity);
                                    // Clearing the failure record comes last, so it happens only
                                    // when every correction and the link update succeeded; a throw
                                    // earlier in the try skips it and records the failure instead.
                                    this.DoCancelFailInfo(DzID);
                                }
                                catch (Exception ex)
                                {
                                    // A failure here is recorded against DzID and reported to
                                    // the caller as Code -100.
                                    DoFailDzBillInfo(DzID, 0);
                                    code.Code = -100;
                                    code.Summary = ex.Message;
                                }
                            }
                            else
                            {
                                // A normal issue (no red-flush marker) saves through
                                // Wygl_APP_Bill_InputSave. In this branch @BillCode is sent empty,
                                // the serial comes from res.requestId rather than qqlsh, and the
                                // issue date comes from res.invoiceDate as @Kprq.
                                COSystemLib.Base.ParameterList p = new COSystemLib.Base.ParameterList();

                                p.addParameter("@BillNum", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(res.invoiceNo));
                                p.addParameter("@BillCode", System.Data.SqlDbType.VarChar, 1000, "");
                                p.addParameter("@BillType", System.Data.SqlDbType.VarChar, 10, GetBillType(invtype));
                                p.addParameter("@BillTitle", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(Title));
                                p.addParameter("@ChargePaymentIDs", System.Data.SqlDbType.VarChar, 0, ChargePaymentID);
                                p.addParameter("@ChargePreIDs", System.Data.SqlDbType.VarChar, 0, ChargePreID);
                                p.addParameter("@SessionID", System.Data.SqlDbType.VarChar, 1000, "");

                                p.addParameter("@BillJPGUrl", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(res.message));
                                p.addParameter("@BillPDFUrl", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(res.message));

                                p.addParameter("@BillRemark", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(Remark));
                                p.addParameter("@CustomerTaxCode", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(TaxCode));
                                p.addParameter("@CustomerAddressPhone", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(CustomerAddressPhone));
                                p.addParameter("@CustomerBankAccount", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(CustomerBankAccount));

                                p.addParameter("@Fpqqlsh", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(res.requestId));
                                p.addParameter("@OrderNo", System.Data.SqlDbType.VarChar, 1000, OrderNo);

                                p.addParameter("@UserID", System.Data.SqlDbType.BigInt, 8, UserID);
                                p.addParameter("@DzID", System.Data.SqlDbType.BigInt, 0, DzID);
                                p.addParameter("@Kprq", System.Data.SqlDbType.VarChar, 50, res.invoiceDate);
                                
                                // The procedure's ReturnCode replaces code entirely, so the caller
                                // gets its Code and Summary. dt, the record table read at the
                                // start, is passed as the result table.
                                code = COSystemLib.DataSource.RunProc("Wygl_APP_Bill_InputSave", p, dt);
                            }
                        }
                        else
                        {
                            // A response without an invoice number becomes an exception carrying
                            // message, code and skMessage; the outer catch turns it into Code -100
                            // with that text as Summary.
                            throw new Exception(res.message + "[" + res.code + "]" + this.skMessage); //百旺开票异常
                        }
                    }
                    else if (InvoiceTypeDefault == 13)  //航信发票云
                    {
                        // Channel 13 first asks for the result of any earlier request under qqlsh
                        // and OrderNo using ht.AppKey. This call passes an empty string as the
                        // last argument, where channel 3 passes ht.dzfpURL.
                        QueryElectricKpResult objRe = this.QueryElectricKp(ht.AppKey, qqlsh, OrderNo, DzID, "");
                        // A new request is posted only when the query did not return "success" and
                        // there was no earlier serial. Example: qqlsh "" with result "fail" posts
                        // anew; qqlsh set with result "fail" does not post, and the failure
                        // summary reports the query error; result "success" never posts.
                        if (objRe.result != "success" && qqlsh == "")//非正常返回才作为错误返回，对返回发票号码为空的判断
                        {
                            Obtelix.ElecInvoice.InvoiceNuonuo NuoNuoObj = new Obtelix.ElecInvoice.InvoiceNuonuo(TaxCode, CustomerAddressPhone, CustomerBankAccount, Remark,
                                KPRUserName, FHRUserName, SKRUserName, this.MobilePhone, this.Email);
                            // The fresh response's fields are copied into the first entry of the
                            // query result, so the shared success test and everything after it
                            // read one object. This needs objRe.list to have at least one entry;
                            // an empty list throws and ends in the outer catch.
                            Obtelix.ElecInvoice.QueryElectricKpResult res = NuoNuoObj.PostDZFPBillInfoCxfServerKp(OrderNo, Title, ChargePaymentID, ChargePreID, "", 0, invtype,
                                "", "");
                            objRe.result = res.result;
                            objRe.list[0].c_fphm = res.list[0].c_fphm;
                            objRe.list[0].c_invoice_line = res.list[0].c_invoice_line;
                            objRe.list[0].c_fpqqlsh = res.list[0].c_fpqqlsh;
                            objRe.list[0].c_fphm = res.list[0].c_fphm;
                            objRe.list[0].c_fpdm = res.list[0].c_fpdm;
                            objRe.list[0].c_url = res.list[0].c_url;
                            objRe.list[0].c_resultmsg = res.list[0].c_resultmsg;
                            objRe.list[0].c_status = res.list[0].c_status;
                            // errorMsg is copied too, so when the new post also fails, the failure
                            // summary below reports the post's error rather than the query's.
                            objRe.errorMsg = res.errorMsg;
                        }
                        // Success needs both "success" and a non-empty invoice number; a "success"
                        // reply that carries no number yet goes to the failure path with its
                        // per-invoice message and status.
                        if (objRe.result == "success" && COSystemLib.Base.PublicFuction.CNullToStr(objRe.list[0].c_fphm) != "")
                        {
                            // The bill type is derived from the text of c_invoice_line: 2 by
                            // default, 1 when it contains the first marker word, 3 when it
                            // contains the second phrase. The second test runs last, so text
                            // containing both gives 3. The result goes through GetBillType for the
                            // corrections, UpdateCodeJPG and the save.
                            int intType = 2;
                            string strType = objRe.list[0].c_invoice_line;
                            if (strType.Contains("电子"))
                            {
                                intType = 1;
                            }
                            if (strType.Contains("专用发票"))
                            {
                                intType = 3;
                            }
                            // On the first successful post the provider's serial becomes qqlsh and
                            // is stored with UpdateFpqqlsh. A later reissue of the same record
                            // then skips the re-post because qqlsh is no longer empty, and the
                            // save below records the same serial.
                            if (qqlsh == "")
                            {
                                qqlsh = objRe.list[0].c_fpqqlsh;
                                this.UpdateFpqqlsh(OrderNo, qqlsh);
                            }
                            //红冲的情况下处理
                            if (Remark.Contains("对应正数发票代码"))
                            {
                                try
                                {
                                    if (ChargePaymentID.Length > 0)
                                    {
                                        string[] ChargePaymentIDs = ChargePaymentID.Split(',');
                                        for (int i = 0; i < ChargePaymentIDs.Length; i++)
                                        {
                                            // Corrections in this channel use the type derived
                                            // from c_invoice_line, with c_fphm as the number and
                                            // c_fpdm as the code.
                                            PaymentCorrect(UserID, ChargePaymentIDs[i], Remark, COSystemLib.Base.PublicFuction.CNullToStr(objRe.list[0].c_fphm), COSystemLib.Base.PublicFuction.CNullToStr(objRe.list[0].c_fpdm), this.GetBillType(intType));
                                        }
                                    }
                                    if (ChargePreID.Length > 0)
                                    {
                                        string[] ChargePreIDs = ChargePreID.Split(',');
                                        for (int i = 0; i < ChargePreIDs.Length; i++)
                                        {
                                            PrePaymentCorrect(UserID, ChargePreIDs[i], Remark, GetBillType(intType), COSystemLib.Base.PublicFuction.CNullToStr(objRe.list[0].c_fphm), COSystemLib.Base.PublicFuction.CNullToStr(objRe.list[0].c_fpdm));
                                        }
                                    }
                                    // c_url is passed in both link positions of UpdateCodeJPG for
                                    // this channel.
                                    this.UpdateCodeJPG(objRe.list[0].c_fphm, objRe.list[0].c_fpdm, GetBillType(intType), "",
                                        COSystemLib.Base.PublicFuction.CNullToStr(objRe.list[0].c_url), COSystemLib.Base.PublicFuction.CNullToStr(objRe.list[0].c_url),
                                        Title, Title, qqlsh, OrderNo, TaxNo, BillIdentity);
                                    this.DoCancelFailInfo(DzID);
                                }
                                catch (Exception ex)
                                {
                                    DoFailDzBillInfo(DzID, 0);
                                    code.Code = -100;
                                    code.Summary = ex.Message;
                                }
                                // After the corrections, even when their try failed, the red-flush
                                // result is synced through RedFlushInvoice with the new number and
                                // code. A positive status other than 100 overwrites Summary with a
                                // sync-failure message but leaves Code as it was. Example: status
                                // 100 or 0 leaves Summary alone; status 200 replaces it, so a -100
                                // from the catch keeps its code but loses its original message.
                                Obtelix.ElecInvoice.RedFlushInvoice RedInvoice = new Obtelix.ElecInvoice.RedFlushInvoice();
                                Obtelix.ElecInvoice.RedResult RedRes = RedInvoice.GetRedFlushInvoiceJson(objRe.list[0].c_fphm, objRe.list[0].c_fpdm);
                                if (COSystemLib.Base.PublicFuction.CNullToInt(RedRes.status) > 0 && RedRes.status != 100)
                                {
                                    code.Summary = "红冲成功，同步失败：" + RedRes.msg;
                                }
                            }
                            else
                            {
                                // Unlike the first channel 7 branch's save, this one passes no
                                // @ChargePaymentIDs, @ChargePreIDs or @SessionID and adds @TaxNo
                                // and @Identity. dtResult is a fresh table that receives any rows
                                // the procedure returns.
                                COSystemLib.Base.ParameterList p = new COSystemLib.Base.ParameterList();
                                System.Data.DataTable dtResult = new System.Data.DataTable();

                                p.addParameter("@BillNum", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(objRe.list[0].c_fphm));
                                p.addParameter("@BillCode", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(objRe.list[0].c_fpdm));
                                p.addParameter("@BillType", System.Data.SqlDbType.VarChar, 10, GetBillType(intType));
                                p.addParameter("@BillTitle", System.Data.SqlDbType.VarChar, 1000, Title);
                                p.addParameter("@DzID", System.Data.SqlDbType.BigInt, 0, DzID);
                                p.addParameter("@BillJPGUrl", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(objRe.list[0].c_url));
                                p.addParameter("@BillPDFUrl", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(objRe.list[0].c_url));

                                p.addParameter("@BillRemark", System.Data.SqlDbType.VarChar, 1000, Remark);
                                p.addParameter("@CustomerTaxCode", System.Data.SqlDbType.VarChar, 1000, TaxCode);
                                p.addParameter("@CustomerAddressPhone", System.Data.SqlDbType.VarChar, 1000, CustomerAddressPhone);
                                p.addParameter("@CustomerBankAccount", System.Data.SqlDbType.VarChar, 1000, CustomerBankAccount);

                                p.addParameter("@Fpqqlsh", System.Data.SqlDbType.VarChar, 1000, qqlsh);
                                p.addParameter("@OrderNo", System.Data.SqlDbType.VarChar, 1000, OrderNo);
                                p.addParameter("@TaxNo", System.Data.SqlDbType.VarChar, 1000, TaxNo);
                                p.addParameter("@Identity", System.Data.SqlDbType.VarChar, 1000, BillIdentity);

                                p.addParameter("@UserID", System.Data.SqlDbType.BigInt, 8, UserID);

                                code = COSystemLib.DataSource.RunProc("Wygl_APP_Bill_InputSave", p, dtResult);

                                // A negative code with at least one returned row takes its Summary
                                // from the first cell of that row. Only a positive code runs
                                // ChargeBack, and only when BillIdentity is non-empty; a zero code
                                // does neither.
                                if (code.Code < 0 && dtResult.Rows.Count > 0)
                                {
                                    code.Summary = COSystemLib.Base.PublicFuction.CNullToStr(dtResult.Rows[0][0]);
                                }
                                else if (code.Code > 0)
                                {
                                    if (COSystemLib.Base.PublicFuction.CNullToStr(BillIdentity) != "")
                                    {
                                        this.ChargeBack(BillIdentity, COSystemLib.Base.PublicFuction.CNullToStr(objRe.list[0].c_fphm), COSystemLib.Base.PublicFuction.CNullToStr(objRe.list[0].c_fpdm), GetBillType(intType));
                                    }
                                }
                            }
                        }
                        else
                        {
                            // The failure summary tells two cases apart. A "success" reply that
                            // lacks a number reports the per-invoice message and status from
                            // list[0]. A failed call reports errorMsg and the result text. Both
                            // append skMessage, and the first form needs list[0] to exist.
                            code.Code = -100;
                            if (objRe.result == "success")
                            {
                                code.Summary = "航信错误：" + objRe.list[0].c_resultmsg + "[" + objRe.list[0].c_status + "]" + this.skMessage;
                            }
                            else
                            {
                                code.Summary = "航信错误：" + objRe.errorMsg + "[" + objRe.result + "]" + this.skMessage;
                            }
                        }
                    }
                    else if (InvoiceTypeDefault == 3)  //电子票
                    {
                        // Channel 3 follows channel 13's query-then-maybe-post pattern, but
                        // queries with ht.dzfpURL. It re-posts through a new BillTax carrying the
                        // original number and code, the record's user names and ListStandard, and
                        // that response replaces objRe whole rather than having fields copied in.
                        QueryElectricKpResult objRe = this.QueryElectricKp(ht.AppKey, qqlsh, OrderNo, DzID,ht.dzfpURL);
                        if (objRe.result != "success" && qqlsh == "")//非正常返回才作为错误返回，对返回发票号码为空的判断
                        {
                            BillTax billobj = new BillTax(BillNumBlue, BillCodeBlue, TaxCode, CustomerAddressPhone, CustomerBankAccount, Remark,
                                KPRUserName, FHRUserName, SKRUserName, this.MobilePhone, this.Email, ListStandard);
                            // alipayCharge is passed at the position where channel 13 passes
                            // invtype, so the posted request carries the record's IsAlipayCharge
                            // value instead of the invoice kind.
                            objRe = billobj.PostDZFPBillInfoCxfServerKp(OrderNo, Title, ChargePaymentID, ChargePreID, "", 0, alipayCharge,
                                "", "", "");
                        }
                        if (objRe.result == "success" && COSystemLib.Base.PublicFuction.CNullToStr(objRe.list[0].c_fphm) != "")
                        {
                            // Channel 3 does not derive a bill type from the response text as
                            // channel 13 does; its corrections, links and save use GetDZBillType
                            // throughout.
                            if (qqlsh == "")
                            {
                                qqlsh = objRe.list[0].c_fpqqlsh;
                                this.UpdateFpqqlsh(OrderNo, qqlsh);
                            }
                            //红冲的情况下处理
                            if (Remark.Contains("对应正数发票代码"))
                            {
                                try
                                {
                                    if (ChargePaymentID.Length > 0)
                                    {
                                        string[] ChargePaymentIDs = ChargePaymentID.Split(',');
                                        for (int i = 0; i < ChargePaymentIDs.Length; i++)
                                        {
                                            PaymentCorrect(UserID, ChargePaymentIDs[i], Remark,
                                                COSystemLib.Base.PublicFuction.CNullToStr(objRe.list[0].c_fphm),
                                                COSystemLib.Base.PublicFuction.CNullToStr(objRe.list[0].c_fpdm), this.GetDZBillType());
                                        }
                                    }
                                    if (ChargePreID.Length > 0)
                                    {
                                        string[] ChargePreIDs = ChargePreID.Split(',');
                                        for (int i = 0; i < ChargePreIDs.Length; i++)
                                        {
                                            PrePaymentCorrect(UserID, ChargePreIDs[i], Remark, GetDZBillType(),
                                                COSystemLib.Base.PublicFuction.CNullToStr(objRe.list[0].c_fphm),
                                                COSystemLib.Base.PublicFuction.CNullToStr(objRe.list[0].c_fpdm));
                                        }
                                    }
                                    // Here the JPG link comes from c_jpg_url and the PDF link from
                                    // c_url, where channel 13 passes c_url for both.
                                    this.UpdateCodeJPG(objRe.list[0].c_fphm, objRe.list[0].c_fpdm, GetDZBillType(), "",
                                        COSystemLib.Base.PublicFuction.CNullToStr(objRe.list[0].c_jpg_url),
                                        COSystemLib.Base.PublicFuction.CNullToStr(objRe.list[0].c_url),
                                        Title, Title, qqlsh, OrderNo, TaxNo, BillIdentity);
                                    this.DoCancelFailInfo(DzID);
                                }
                                catch (Exception ex)
                                {
                                    DoFailDzBillInfo(DzID, 0);
                                    code.Code = -100;
                                    code.Summary = ex.Message;
                                }
                                Obtelix.ElecInvoice.RedFlushInvoice RedInvoice = new Obtelix.ElecInvoice.RedFlushInvoice();
                                Obtelix.ElecInvoice.RedResult RedRes = RedInvoice.GetRedFlushInvoiceJson(objRe.list[0].c_fphm, objRe.list[0].c_fpdm);
                                if (COSystemLib.Base.PublicFuction.CNullToInt(RedRes.status) > 0 && RedRes.status != 100)
                                {
                                    code.Summary = "红冲成功，同步失败：" + RedRes.msg;
                                }
                            }
                            else
                            {
                                COSystemLib.Base.ParameterList p = new COSystemLib.Base.ParameterList();
                                System.Data.DataTable dtResult = new System.Data.DataTable();

                                p.addParameter("@BillNum", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(objRe.list[0].c_fphm));
                                p.addParameter("@BillCode", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(objRe.list[0].c_fpdm));
                                p.addParameter("@BillType", System.Data.SqlDbType.VarChar, 10, GetDZBillType());
                                p.addParameter("@BillTitle", System.Data.SqlDbType.VarChar, 1000, Title);
                                p.addParameter("@DzID", System.Data.SqlDbType.BigInt, 0, DzID);
                                p.addParameter("@BillJPGUrl", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(objRe.list[0].c_jpg_url));
                                p.addParameter("@BillPDFUrl", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(objRe.list[0].c_url));

                                p.addParameter("@BillRemark", System.Data.SqlDbType.VarChar, 1000, Remark);
                                p.addParameter("@CustomerTaxCode", System.Data.SqlDbType.VarChar, 1000, TaxCode);
                                p.addParameter("@CustomerAddressPhone", System.Data.SqlDbType.VarChar, 1000, CustomerAddressPhone);
                                p.addParameter("@CustomerBankAccount", System.Data.SqlDbType.VarChar, 1000, CustomerBankAccount);

                                p.addParameter("@Fpqqlsh", System.Data.SqlDbType.VarChar, 1000, qqlsh);
                                p.addParameter("@OrderNo", System.Data.SqlDbType.VarChar, 1000, OrderNo);
                                p.addParameter("@TaxNo", System.Data.SqlDbType.VarChar, 1000, TaxNo);
                                p.addParameter("@Identity", System.Data.SqlDbType.VarChar, 1000, BillIdentity);

                                // The issue date is converted from c_kprq with TimestampToDate and
                                // sent in a 20-character parameter.
                                p.addParameter("@Kprq", System.Data.SqlDbType.VarChar, 20, TimestampToDate(objRe.list[0].c_kprq));
                                p.addParameter("@UserID", System.Data.SqlDbType.BigInt, 8, UserID);

                                code = COSystemLib.DataSource.RunProc("Wygl_APP_Bill_InputSave", p, dtResult);

                                if (code.Code < 0 && dtResult.Rows.Count > 0)
                                {
                                    code.Summary = COSystemLib.Base.PublicFuction.CNullToStr(dtResult.Rows[0][0]);
                                }
                                // For company 2 the save is followed by PostCWToInterface for the
                                // payment IDs and an automatic day closing for PrecinctID with the
                                // new number and code. Both run whatever code the procedure
                                // returned, and PostCWToInterface is given the session user rather
                                // than the record's UserID.
                                if (COSystemLib.Ado.SystemCompany.Company.CompanyID == 2)
                                {
                                    ExportUFIDAForWygl WyglClass = new ExportUFIDAForWygl();
                                    WyglClass.PostCWToInterface(ChargePaymentID, COSystemLib.Ado.SystemUsers.UserID);
                                    //日结
                                    this.APIDayClosingAuto(COSystemLib.Base.PublicFuction.CNullToStr(objRe.list[0].c_fphm), COSystemLib.Base.PublicFuction.CNullToStr(objRe.list[0].c_fpdm), GetDZBillType(), PrecinctID);
                                }
                            }
                        }
                        else
                        {
                            // Same two-form failure summary as channel 13, so a "success" reply
                            // with an empty list throws here and the outer catch reports that
                            // error instead.
                            code.Code = -100;
                            if (objRe.result == "success")
                            {
                                code.Summary = "航信错误：" + objRe.list[0].c_resultmsg + "[" + objRe.list[0].c_status + "]" + this.skMessage;
                            }
                            else
                            {
                                code.Summary = "航信错误：" + objRe.errorMsg + "[" + objRe.result + "]" + this.skMessage;
                            }
                        }
                    }
                    else if (InvoiceTypeDefault == 7) //51百旺盘税通
                    {
                        // Channel 7 with invtype below 4. res starts as an empty response and is
                        // replaced by whichever of the two calls below runs.
                        DZFPResponse res = new DZFPResponse();

                        BillTax objClass = new BillTax(TaxCode, CustomerAddressPhone, CustomerBankAccount, Remark,
                            "", "", "", this.MobilePhone);
                        if (BillNumBlue != "")
                        {
                            objClass = new BillTax(BillNumBlue, BillCodeBlue, TaxCode, CustomerAddressPhone, CustomerBankAccount);
                        }

                        // With no earlier serial the invoice is posted through the new client;
                        // otherwise the earlier request is queried with QueryElectricKp51 by
                        // precinct, tax number, serial and order number. No serial is written back
                        // in this channel, so a record without one posts again on each reissue.
                        if (qqlsh == "")
                        {
                            res = objClass.PostDZFPBillInfo51(OrderNo, Title, ChargePaymentID, ChargePreID, "", 0, "");
                        }
                        else
                        {
                            res = QueryElectricKp51(PrecinctID, TaxNo, qqlsh, OrderNo, DzID);
                        }
                        // ReturnCode 0 is the only success test in this channel; a reply with code
                        // 0 and an empty BillNum still goes on to corrections or the save.
                        if (res.ReturnCode == 0)
                        {
                            //红冲的情况下处理
                            if (Remark.Contains("对应正数发票代码"))
                            {
                                try
                                {
                                    if (ChargePaymentID.Length > 0)
                                    {
                                        string[] ChargePaymentIDs = ChargePaymentID.Split(',');
                                        for (int i = 0; i < ChargePaymentIDs.Length; i++)
                                        {
                                            PaymentCorrect(UserID, ChargePaymentIDs[i], Remark, COSystemLib.Base.PublicFuction.CNullToStr(res.BillNum), COSystemLib.Base.PublicFuction.CNullToStr(res.BillCode), this.GetDZBillType());
                                        }
                                    }
                                    if (ChargePreID.Length > 0)
                                    {
                                        string[] ChargePreIDs = ChargePreID.Split(',');
                                        for (int i = 0; i < ChargePreIDs.Length; i++)
                                        {
                                            PrePaymentCorrect(UserID, ChargePreIDs[i], Remark, GetDZBillType(), COSystemLib.Base.PublicFuction.CNullToStr(res.BillNum), COSystemLib.Base.PublicFuction.CNullToStr(res.BillCode));
                                        }
                                    }
                                    this.UpdateCodeJPG(res.BillNum, res.BillCode, GetDZBillType(), "", COSystemLib.Base.PublicFuction.CNullToStr(res.BillJPGUrl), COSystemLib.Base.PublicFuction.CNullToStr(res.BillPDFUrl),
                                        Title, Title, qqlsh, OrderNo, TaxNo, BillIdentity);
                                    this.DoCancelFailInfo(DzID);
                                }
                                catch (Exception ex)
                                {
                                    DoFailDzBillInfo(DzID, 0);
                                    code.Code = -100;
                                    code.Summary = ex.Message;
                                }
                            }
                            else
                            {
                                COSystemLib.Base.ParameterList p = new COSystemLib.Base.ParameterList();
                                System.Data.DataTable dtResult = new System.Data.DataTable();

                                p.addParameter("@BillNum", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(res.BillNum));
                                p.addParameter("@BillCode", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(res.BillCode));
                                p.addParameter("@BillType", System.Data.SqlDbType.VarChar, 10, GetDZBillType());
                                p.addParameter("@BillTitle", System.Data.SqlDbType.VarChar, 1000, Title);
                                p.addParameter("@DzID", System.Data.SqlDbType.BigInt, 0, DzID);
                                p.addParameter("@BillJPGUrl", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(res.BillJPGUrl));
                                p.addParameter("@BillPDFUrl", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(res.BillPDFUrl));

                                p.addParameter("@BillRemark", System.Data.SqlDbType.VarChar, 1000, Remark);
                                p.addParameter("@CustomerTaxCode", System.Data.SqlDbType.VarChar, 1000, TaxCode);
                                p.addParameter("@CustomerAddressPhone", System.Data.SqlDbType.VarChar, 1000, CustomerAddressPhone);
                                p.addParameter("@CustomerBankAccount", System.Data.SqlDbType.VarChar, 1000, CustomerBankAccount);

                                p.addParameter("@Fpqqlsh", System.Data.SqlDbType.VarChar, 1000, qqlsh);
                                p.addParameter("@OrderNo", System.Data.SqlDbType.VarChar, 1000, OrderNo);
                                p.addParameter("@TaxNo", System.Data.SqlDbType.VarChar, 1000, TaxNo);
                                p.addParameter("@Identity", System.Data.SqlDbType.VarChar, 1000, BillIdentity);

                                p.addParameter("@UserID", System.Data.SqlDbType.BigInt, 8, UserID);

                                code = COSystemLib.DataSource.RunProc("Wygl_APP_Bill_InputSave", p, dtResult);

                                if (code.Code < 0 && dtResult.Rows.Count > 0)
                                {
                                    code.Summary = COSystemLib.Base.PublicFuction.CNullToStr(dtResult.Rows[0][0]);
                                }
                            }
                        }
                        else
                        {
                            // This channel reports failure by setting code directly instead of
                            // throwing, so Summary carries ReturnMsg, ReturnCode and skMessage
                            // without passing through the outer catch.
                            code.Code = -100;
                            code.Summary = res.ReturnMsg + "[" + res.ReturnCode + "]" + this.skMessage;
                        }
                    }

                    else if (InvoiceTypeDefault == 4) //TCIS开票
                    {
                        // Channel 4 makes a single call to this QueryElectricKp overload, which
                        // receives BillIdentity, TaxNo, OrderNo, both ID lists and qqlsh. Codes
                        // "1" and "3" count as success. Any other code has no else, so the method
                        // returns with Code still 100 and no Summary.
                        TCISDZFPResponse res = this.QueryElectricKp(BillIdentity, TaxNo, OrderNo, ChargePaymentID, ChargePreID, qqlsh);
                        if (res.code == "1" || res.code == "3")
                        {
                            // This channel chooses the correction path by a non-empty qqlsh, not
                            // by the Remark marker the other channels test. A record with a stored
                            // serial therefore gets corrections and UpdateCodeJPG, and one without
                            // gets the save.
                            if (qqlsh != "")
                            {
                                try
                                {
                                    if (ChargePaymentID.Length > 0)
                                    {
                                        string[] ChargePaymentIDs = ChargePaymentID.Split(',');
                                        for (int i = 0; i < ChargePaymentIDs.Length; i++)
                                        {
                                            // res.@object uses the verbatim-identifier prefix
                                            // because object is a C# keyword; the number is read
                                            // from fphm and the code from fpdm.
                                            PaymentCorrect(UserID, ChargePaymentIDs[i], Remark, COSystemLib.Base.PublicFuction.CNullToStr(res.@object.fphm), COSystemLib.Base.PublicFuction.CNullToStr(res.@object.fpdm), this.GetDZBillType());
                                        }
                                    }
                                    if (ChargePreID.Length > 0)
                                    {
                                        string[] ChargePreIDs = ChargePreID.Split(',');
                                        for (int i = 0; i < ChargePreIDs.Length; i++)
                                        {
                                            PrePaymentCorrect(UserID, ChargePreIDs[i], Remark, GetDZBillType(), COSystemLib.Base.PublicFuction.CNullToStr(res.@object.fphm), COSystemLib.Base.PublicFuction.CNullToStr(res.@object.fpdm));
                                        }
                                    }
                                    this.UpdateCodeJPG(res.@object.fphm, res.@object.fpdm, GetDZBillType(), "",
                                        COSystemLib.Base.PublicFuction.CNullToStr(res.url), COSystemLib.Base.PublicFuction.CNullToStr(res.url),
                                        Title, Title, qqlsh, OrderNo, TaxNo, BillIdentity);
                                    this.DoCancelFailInfo(DzID);
                                }
                                catch (Exception ex)
                                {
                                    DoFailDzBillInfo(DzID, 0);
                                    code.Code = -100;
                                    code.Summary = ex.Message;
                                }
                            }
                            else
                            {
                                System.Data.DataTable dtResult = new System.Data.DataTable();
                                COSystemLib.Base.ParameterList p = new COSystemLib.Base.ParameterList();

                                p.addParameter("@BillNum", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(res.@object.fphm));
                                p.addParameter("@BillCode", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(res.@object.fpdm));
                                p.addParameter("@BillType", System.Data.SqlDbType.VarChar, 10, GetDZBillType());
                                p.addParameter("@BillTitle", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(Title));
                                p.addParameter("@ChargePaymentIDs", System.Data.SqlDbType.VarChar, 0, ChargePaymentID);
                                p.addParameter("@ChargePreIDs", System.Data.SqlDbType.VarChar, 0, ChargePreID);
                                p.addParameter("@SessionID", System.Data.SqlDbType.VarChar, 1000, "");
                                // Here res.url fills both links and @Fpqqlsh comes from fpjym in
                                // the response. No @OrderNo, @TaxNo or @Identity is sent in this
                                // channel's save.
                                p.addParameter("@BillJPGUrl", System.Data.SqlDbType.VarChar, 0, COSystemLib.Base.PublicFuction.CNullToStr(res.url));
                                p.addParameter("@BillPDFUrl", System.Data.SqlDbType.VarChar, 0, COSystemLib.Base.PublicFuction.CNullToStr(res.url));

                                p.addParameter("@BillRemark", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(Remark));
                                p.addParameter("@CustomerTaxCode", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(TaxCode));
                                p.addParameter("@CustomerAddressPhone", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(CustomerAddressPhone));
                                p.addParameter("@CustomerBankAccount", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(CustomerBankAccount));

                                p.addParameter("@Fpqqlsh", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(res.@object.fpjym));
                                p.addParameter("@UserID", System.Data.SqlDbType.BigInt, 8, UserID);
                                p.addParameter("@DzID", System.Data.SqlDbType.BigInt, 0, DzID);

                                code = COSystemLib.DataSource.RunProc("Wygl_APP_Bill_InputSave", p, dtResult);

                                if (code.Code < 0 && dtResult.Rows.Count > 0)
                                {
                                    code.Summary = COSystemLib.Base.PublicFuction.CNullToStr(dtResult.Rows[0][0]);
                                }
                            }
                        }
                    }
                    else if (InvoiceTypeDefault == 11) //乐税
                    {
                        // Channel 11 only fetches the PDF result by precinct and order number; no
                        // new request is posted from this method for this channel.
                        Obtelix.ElecInvoice.InvoiceLeShui objLeShui = new Obtelix.ElecInvoice.InvoiceLeShui();
                        Obtelix.ElecInvoice.InvoicePdfResult res = objLeShui.GetPdf(PrecinctID, "", "", OrderNo, "", "", "");
                        // The null check on objects comes first, so a reply without a payload goes
                        // to the failure summary instead of throwing when invNo is read.
                        if (res.objects != null && COSystemLib.Base.PublicFuction.CNullToStr(res.objects.invNo) != "")
                        {
                            //红冲的情况下处理
                            if (Remark.Contains("对应正数发票代码"))
                            {
                                try
                                {
                                    string BuyupToRef = IsRefOrderNo(OrderNo);//用于处理重复开票重新购票用的

                                    // When IsRefOrderNo returns a reference order number, the
                                    // red-flush case is stored through Wygl_APP_Bill_BuyAuto with
                                    // @IsRef 1 and that reference as @OrderNo. No per-ID
                                    // corrections, UpdateCodeJPG or DoCancelFailInfo run on that
                                    // path.
                                    if (BuyupToRef != "")
                                    {
                                        COSystemLib.Base.ParameterList p = new COSystemLib.Base.ParameterList();
                                        System.Data.DataTable dtResult = new System.Data.DataTable();

                                        p.addParameter("@BillNum", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(res.objects.invNo));
                                        p.addParameter("@BillCode", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(res.objects.invCode));
                                        p.addParameter("@BillJPGUrl", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(res.objects.pdfUrl));
                                        p.addParameter("@BillPDFUrl", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(res.objects.pdfUrl));

                                        p.addParameter("@BillType", System.Data.SqlDbType.VarChar, 10, GetDZBillType());
                                        p.addParameter("@PrecinctID", System.Data.SqlDbType.BigInt, 8, PrecinctID);
                                        p.addParameter("@UserID", System.Data.SqlDbType.BigInt, 8, UserID);
                                        p.addParameter("@IsRef", System.Data.SqlDbType.Int, 8, 1);
                                        p.addParameter("@OrderNo", System.Data.SqlDbType.VarChar, 100, BuyupToRef);
                                        p.addParameter("@DzID", System.Data.SqlDbType.BigInt, 0, DzID);

                                        // The BuyAuto procedure's ReturnCode becomes the result,
                                        // which makes this the one red-flush path in the method
                                        // that replaces code on success.
                                        code = COSystemLib.DataSource.RunProc("Wygl_APP_Bill_BuyAuto", p, dtResult);
                                    }
                                    else
                                    {
                                        if (ChargePaymentID.Length > 0)
                                        {
                                            string[] ChargePaymentIDs = ChargePaymentID.Split(',');
                                            for (int i = 0; i < ChargePaymentIDs.Length; i++)
                                            {
                                                PaymentCorrect(UserID, ChargePaymentIDs[i], Remark, COSystemLib.Base.PublicFuction.CNullToStr(res.objects.invNo), COSystemLib.Base.PublicFuction.CNullToStr(res.objects.invCode), this.GetDZBillType());
                                            }
                                        }
                                        if (ChargePreID.Length > 0)
                                        {
                                            string[] ChargePreIDs = ChargePreID.Split(',');
                                            for (int i = 0; i < ChargePreIDs.Length; i++)
                                            {
                                                PrePaymentCorrect(UserID, ChargePreIDs[i], Remark, GetDZBillType(), COSystemLib.Base.PublicFuction.CNullToStr(res.objects.invNo), COSystemLib.Base.PublicFuction.CNullToStr(res.objects.invCode));
                                            }
                                        }
                                        this.UpdateCodeJPG(res.objects.invNo, res.objects.invCode, GetDZBillType(), "", COSystemLib.Base.PublicFuction.CNullToStr(res.objects.pdfUrl), COSystemLib.Base.PublicFuction.CNullToStr(res.objects.pdfUrl),
                                            Title, Title, qqlsh, OrderNo, TaxNo, BillIdentity);
                                        this.DoCancelFailInfo(DzID);
                                    }
                                }
                                catch (Exception ex)
                                {
                                    DoFailDzBillInfo(DzID, 0);
                                    code.Code = -100;
                                    code.Summary = ex.Message;
                                }
                            }
                            else
                            {
                                COSystemLib.Base.ParameterList p = new COSystemLib.Base.ParameterList();
                                System.Data.DataTable dtResult = new System.Data.DataTable();

                                p.addParameter("@BillNum", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(res.objects.invNo));
                                p.addParameter("@BillCode", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(res.objects.invCode));
                                p.addParameter("@BillType", System.Data.SqlDbType.VarChar, 10, GetDZBillType());
                                p.addParameter("@BillTitle", System.Data.SqlDbType.VarChar, 1000, Title);
                                p.addParameter("@DzID", System.Data.SqlDbType.BigInt, 0, DzID);
                                p.addParameter("@BillJPGUrl", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(res.objects.pdfUrl));
                                p.addParameter("@BillPDFUrl", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(res.objects.pdfUrl));

                                p.addParameter("@BillRemark", System.Data.SqlDbType.VarChar, 1000, Remark);
                                p.addParameter("@CustomerTaxCode", System.Data.SqlDbType.VarChar, 1000, TaxCode);
                                p.addParameter("@CustomerAddressPhone", System.Data.SqlDbType.VarChar, 1000, CustomerAddressPhone);
                                p.addParameter("@CustomerBankAccount", System.Data.SqlDbType.VarChar, 1000, CustomerBankAccount);

                                p.addParameter("@Fpqqlsh", System.Data.SqlDbType.VarChar, 1000, qqlsh);
                                p.addParameter("@OrderNo", System.Data.SqlDbType.VarChar, 1000, OrderNo);
                                p.addParameter("@TaxNo", System.Data.SqlDbType.VarChar, 1000, TaxNo);
                                p.addParameter("@Identity", System.Data.SqlDbType.VarChar, 1000, BillIdentity);

                                p.addParameter("@UserID", System.Data.SqlDbType.BigInt, 8, UserID);

                                code = COSystemLib.DataSource.RunProc("Wygl_APP_Bill_InputSave", p, dtResult);

                                if (code.Code < 0 && dtResult.Rows.Count > 0)
                                {
                                    code.Summary = COSystemLib.Base.PublicFuction.CNullToStr(dtResult.Rows[0][0]);
                                }
                            }
                        }
                        else
                        {
                            // A reply without an invoice number fails with the provider's msg and
                            // code; like the second channel 7 branch, this sets code directly
                            // rather than throwing.
                            code.Code = -100;
                            code.Summary = res.msg + "[" + res.code + "]" + this.skMessage;
                        }
                    }
                    else if (InvoiceTypeDefault == 5) //电子票-强华
                    {
                        // Channel 5 reads three prepared XML columns from the record. Only Xml1 is
                        // sent to the service; Xml2 and Xml3 go to WHHZMDealResponse together with
                        // the reply.
                        string Xml1 = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["Xml1"]);
                        string Xml2 = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["Xml2"]);
                        string Xml3 = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["Xml3"]);

                        // InvYS is a count looked up by the serial and handed to WHHZMDealResponse
                        // alongside the reply text.
                        int InvYS = this.QueryElectricKpCount(qqlsh);
                        IEInvWebService.IEInvWebService WS = new IEInvWebService.IEInvWebService();

                        // Request and reply are both written to the system log before parsing, so
                        // a reply that later fails to parse is still on record.
                        InsertSystemLog("电子发票请求:" + Xml1);
                        string kpResult = WS.eiInterface(Xml1);

                        InsertSystemLog("电子发票返回:" + kpResult);
                        // WHKpRes is created empty and filled in place by WHHZMDealResponse; the
                        // success test reads it afterwards.
                        WHHZMResponse WHKpRes=new WHHZMResponse();
                        WHHZMDealResponse(kpResult, WHKpRes, Xml2, Xml3, TaxNo, qqlsh, InvYS, Remark);
                        // Either the "0000" code or a non-empty invoice number counts as success,
                        // so a reply that carries a number under another code is still treated as
                        // issued.
                        if (WHKpRes.RETURNCODE == "0000" || COSystemLib.Base.PublicFuction.CNullToStr(WHKpRes.FP_HM) != "")  //航信返回成功
                        {
                            //退票红冲时处理
                            if (Remark.Contains("对应正数发票代码"))
                            {
                                try
                                {
                                    if (ChargePaymentID.Length > 0)
                                    {
                                        string[] ChargePaymentIDs = ChargePaymentID.Split(',');
                                        for (int i = 0; i < ChargePaymentIDs.Length; i++)
                                        {
                                            PaymentCorrect(UserID, ChargePaymentIDs[i], Remark, COSystemLib.Base.PublicFuction.CNullToStr(WHKpRes.FP_HM),
                                                COSystemLib.Base.PublicFuction.CNullToStr(WHKpRes.FP_DM), this.GetDZBillType());
                                        }
                                    }
                                    if (ChargePreID.Length > 0)
                                    {
                                        string[] ChargePreIDs = ChargePreID.Split(',');
                                        for (int i = 0; i < ChargePreIDs.Length; i++)
                                        {
                                            PrePaymentCorrect(UserID, ChargePreIDs[i], Remark, GetDZBillType(), COSystemLib.Base.PublicFuction.CNullToStr(WHKpRes.FP_HM),
                                                COSystemLib.Base.PublicFuction.CNullToStr(WHKpRes.FP_DM));
                                        }
                                    }
                                    this.UpdateCodeJPG(WHKpRes.FP_HM, WHKpRes.FP_DM, GetDZBillType(), "",
                                         COSystemLib.Base.PublicFuction.CNullToStr(WHKpRes.PDF_URL), COSystemLib.Base.PublicFuction.CNullToStr(WHKpRes.PDF_URL),
                                        Title, Title, qqlsh, OrderNo, TaxNo, BillIdentity);
                                    this.DoCancelFailInfo(DzID);
                                }
                                catch (Exception ex)
                                {
                                    DoFailDzBillInfo(DzID, 0);
                                    code.Code = -100;
                                    code.Summary = ex.Message;
                                }
                            }
                            else
                            {

                                // The two-argument DoCancelFailInfo overload, given the raw reply
                                // text, runs before the save, so it runs even if the procedure
                                // then fails.
                                DoCancelFailInfo(DzID, kpResult);

                                COSystemLib.Base.ParameterList p = new COSystemLib.Base.ParameterList();
                                System.Data.DataTable dtResult = new System.Data.DataTable();

                                p.addParameter("@BillNum", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(WHKpRes.FP_HM));
                                p.addParameter("@BillCode", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(WHKpRes.FP_DM));
                                p.addParameter("@BillType", System.Data.SqlDbType.VarChar, 10, GetDZBillType());
                                p.addParameter("@BillTitle", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(Title));
                                p.addParameter("@DzID", System.Data.SqlDbType.BigInt, 0, DzID);
                                p.addParameter("@BillJPGUrl", System.Data.SqlDbType.VarChar, 1000, WHKpRes.PDF_URL);
                                p.addParameter("@BillPDFUrl", System.Data.SqlDbType.VarChar, 1000, WHKpRes.PDF_URL);

                                p.addParameter("@BillRemark", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(Remark));
                                p.addParameter("@CustomerTaxCode", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(TaxCode));
                                p.addParameter("@CustomerAddressPhone", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(CustomerAddressPhone));
                                p.addParameter("@CustomerBankAccount", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(CustomerBankAccount));

                                p.addParameter("@UserID", System.Data.SqlDbType.BigInt, 8, UserID);

                                p.addParameter("@Fpqqlsh", System.Data.SqlDbType.VarChar, 1000, qqlsh);
                                // In this channel both @Fpqqlsh and @OrderNo receive qqlsh; the
                                // record's OrderNo column is not sent.
                                p.addParameter("@OrderNo", System.Data.SqlDbType.VarChar, 1000, qqlsh);

                                code = COSystemLib.DataSource.RunProc("Wygl_APP_Bill_InputSave", p, dtResult);
                                if (code.Code < 0 && dtResult.Rows.Count > 0)
                                {
                                    code.Summary = COSystemLib.Base.PublicFuction.CNullToStr(dtResult.Rows[0][0]);
                                }
                            }
                        }
                        else
                        {
                            // With neither "0000" nor an invoice number, the reply's message and
                            // code become the exception text for the outer catch.
                            throw new Exception(WHKpRes.RETURNMESSAGE + "[" + WHKpRes.RETURNCODE + "]" + this.skMessage);
                        }
                    }
                    else if (InvoiceTypeDefault == 1) //电子票-强华
                    {
                        // Channel 1 resends the prepared XML from the Xml1 column through
                        // PostDZFPBillInfo together with the serial and both ID lists.
                        string Xml1 = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["Xml1"]);
                        DZFPResponse res = null;
                        res = this.PostDZFPBillInfo(qqlsh, Xml1, ChargePaymentID, ChargePreID);
                        if (res.ReturnCode == 0 || COSystemLib.Base.PublicFuction.CNullToStr(res.BillNum)!="")
                        {
                            //红冲的情况下处理
                            if (Remark.Contains("对应正数发票代码"))
                            {
                                try
                                {
                                    if (ChargePaymentID.Length > 0)
                                    {
                                        string[] ChargePaymentIDs = ChargePaymentID.Split(',');
                                        for (int i = 0; i < ChargePaymentIDs.Length; i++)
                                        {
                                            PaymentCorrect(UserID, ChargePaymentIDs[i], Remark, COSystemLib.Base.PublicFuction.CNullToStr(res.BillNum), COSystemLib.Base.PublicFuction.CNullToStr(res.BillCode), this.GetDZBillType());
                                        }
                                    }
                                    if (ChargePreID.Length > 0)
                                    {
                                        string[] ChargePreIDs = ChargePreID.Split(',');
                                        for (int i = 0; i < ChargePreIDs.Length; i++)
                                        {
                                            PrePaymentCorrect(UserID, ChargePreIDs[i], Remark, GetDZBillType(), COSystemLib.Base.PublicFuction.CNullToStr(res.BillNum), COSystemLib.Base.PublicFuction.CNullToStr(res.BillCode));
                                        }
                                    }
                                    this.UpdateCodeJPG(res.BillNum, res.BillCode, GetDZBillType(), "", COSystemLib.Base.PublicFuction.CNullToStr(res.BillJPGUrl), COSystemLib.Base.PublicFuction.CNullToStr(res.BillPDFUrl),
                                        Title, Title, qqlsh, OrderNo, TaxNo, BillIdentity);
                                    this.DoCancelFailInfo(DzID);
                                }
                                catch (Exception ex)
                                {
                                    DoFailDzBillInfo(DzID, 0);
                                    code.Code = -100;
                                    code.Summary = ex.Message;
                                }
                            }
                            else
                            {
                                COSystemLib.Base.ParameterList p = new COSystemLib.Base.ParameterList();
                                System.Data.DataTable dtResult = new System.Data.DataTable();

                                p.addParameter("@BillNum", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(res.BillNum));
                                p.addParameter("@BillCode", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(res.BillCode));
                                // The bill type saved here is the one the response reports, while
                                // the red-flush path above uses GetDZBillType.
                                p.addParameter("@BillType", System.Data.SqlDbType.VarChar, 10, COSystemLib.Base.PublicFuction.CNullToStr(res.BillType));
                                p.addParameter("@BillTitle", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(Title));
                                p.addParameter("@DzID", System.Data.SqlDbType.BigInt, 0, DzID);
                                p.addParameter("@BillJPGUrl", System.Data.SqlDbType.VarChar, 1000, res.BillJPGUrl);
                                p.addParameter("@BillPDFUrl", System.Data.SqlDbType.VarChar, 1000, res.BillPDFUrl);

                                p.addParameter("@BillRemark", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(Remark));
                                p.addParameter("@CustomerTaxCode", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(TaxCode));
                                p.addParameter("@CustomerAddressPhone", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(CustomerAddressPhone));
                                p.addParameter("@CustomerBankAccount", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(CustomerBankAccount));

                                p.addParameter("@UserID", System.Data.SqlDbType.BigInt, 8, UserID);

                                p.addParameter("@Fpqqlsh", System.Data.SqlDbType.VarChar, 1000, qqlsh);
                                p.addParameter("@OrderNo", System.Data.SqlDbType.VarChar, 1000, qqlsh);

                                code = COSystemLib.DataSource.RunProc("Wygl_APP_Bill_InputSave", p, dtResult);
                                // DoCancelFailInfo runs in the else, which covers every case
                                // except a negative code with returned rows. Example: code -1 with
                                // an empty table still clears the failure record; code -1 with one
                                // row sets Summary from that row and does not clear it.
                                if (code.Code < 0 && dtResult.Rows.Count > 0)
                                {
                                    code.Summary = COSystemLib.Base.PublicFuction.CNullToStr(dtResult.Rows[0][0]);
                                }
                                else
                                {
                                    this.DoCancelFailInfo(DzID);
                                }
                            }
                        }
                        else
                        {
                            throw new Exception(res.ReturnMsg + "[" + res.ReturnCode + "]" + this.skMessage);
                        }
                    }
                    else if (InvoiceTypeDefault == 6) //电子票-强华-51
                    {
                        // Channel 6 issues through DzfpQKpQz with only the order number and the
                        // two ID lists; customer details are not passed to it.
                        SzAisinoDzfpResult res = DzfpQKpQz(OrderNo, ChargePaymentID, ChargePreID);
                        
                        if (res.RETURNCODE == "0000" || COSystemLib.Base.PublicFuction.CNullToStr(res.FPHM) != "")
                        {
                            //红冲的情况下处理
                            if (Remark.Contains("对应正数发票代码"))
                            {
                                try
                                {
                                    if (ChargePaymentID.Length > 0)
                                    {
                                        string[] ChargePaymentIDs = ChargePaymentID.Split(',');
                                        for (int i = 0; i < ChargePaymentIDs.Length; i++)
                                        {
                                            PaymentCorrect(UserID, ChargePaymentIDs[i], Remark, COSystemLib.Base.PublicFuction.CNullToStr(res.FPHM), COSystemLib.Base.PublicFuction.CNullToStr(res.FPDM), this.GetDZBillType());
                                        }
                                    }
                                    if (ChargePreID.Length > 0)
                                    {
                                        string[] ChargePreIDs = ChargePreID.Split(',');
                                        for (int i = 0; i < ChargePreIDs.Length; i++)
                                        {
                                            PrePaymentCorrect(UserID, ChargePreIDs[i], Remark, GetDZBillType(), COSystemLib.Base.PublicFuction.CNullToStr(res.FPHM), COSystemLib.Base.PublicFuction.CNullToStr(res.FPDM));
                                        }
                                    }
                                    this.UpdateCodeJPG(res.FPHM, res.FPDM, GetDZBillType(), "", COSystemLib.Base.PublicFuction.CNullToStr(res.PDFURL), COSystemLib.Base.PublicFuction.CNullToStr(res.PDFURL), 
                                        Title, Title, qqlsh, OrderNo, TaxNo, BillIdentity);
                                    this.DoCancelFailInfo(DzID);
                                }
                                catch (Exception ex)
                                {
                                    DoFailDzBillInfo(DzID, 0);
                                    code.Code = -100;
                                    code.Summary = ex.Message;
                                }
                            }
                            else
                            {
                                COSystemLib.Base.ParameterList p = new COSystemLib.Base.ParameterList();
                              
                                p.addParameter("@BillNum", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(res.FPHM));
                                p.addParameter("@BillCode", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(res.FPDM));
                                p.addParameter("@BillType", System.Data.SqlDbType.VarChar, 10, GetDZBillType());
                                p.addParameter("@BillTitle", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(Title));
                                p.addParameter("@ChargePaymentIDs", System.Data.SqlDbType.VarChar, 0, ChargePaymentID);
                                p.addParameter("@ChargePreIDs", System.Data.SqlDbType.VarChar, 0, ChargePreID);
                                p.addParameter("@SessionID", System.Data.SqlDbType.VarChar, 1000, "");
                                p.addParameter("@BillJPGUrl", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(res.PDFURL));
                                p.addParameter("@BillPDFUrl", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(res.PDFURL));

                                p.addParameter("@BillRemark", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(Remark));
                                p.addParameter("@CustomerTaxCode", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(TaxCode));
                                p.addParameter("@CustomerAddressPhone", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(CustomerAddressPhone));
                                p.addParameter("@CustomerBankAccount", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(CustomerBankAccount));

                                // This channel stores OrderNo as both serial and order number, and
                                // passes dt as the result table. Unlike channels 13 and 3, no row
                                // text is copied into Summary on a negative code.
                                p.addParameter("@Fpqqlsh", System.Data.SqlDbType.VarChar, 1000, OrderNo);
                                p.addParameter("@OrderNo", System.Data.SqlDbType.VarChar, 1000, OrderNo);

                                p.addParameter("@UserID", System.Data.SqlDbType.BigInt, 8, UserID);
                                p.addParameter("@DzID", System.Data.SqlDbType.BigInt, 0, DzID);

                                code = COSystemLib.DataSource.RunProc("Wygl_APP_Bill_InputSave", p, dt);
                                // ChargeBack runs only after a positive procedure code and a
                                // non-empty BillIdentity, with the new number, code and
                                // GetDZBillType.
                                if (code.Code > 0)
                                {
                                    if (COSystemLib.Base.PublicFuction.CNullToStr(BillIdentity) != "")
                                    {
                                        this.ChargeBack(BillIdentity, COSystemLib.Base.PublicFuction.CNullToStr(res.FPHM), COSystemLib.Base.PublicFuction.CNullToStr(res.FPDM), GetDZBillType());
                                    }
                                }
                            }
                        }
                        else
                        {
                            throw new Exception(res.RETURNMSG + "[" + res.RETURNCODE + "]" + this.skMessage);
                        }
                    }
                    else if (InvoiceTypeDefault == 8) //电子票-福建百旺
                    {
                        // Channel 8's client is built with an empty phone argument; when an
                        // original invoice was found it is rebuilt from the original number and
                        // code.
                        Obtelix.ElecInvoice.InvoiceFJBW objClass = new Obtelix.ElecInvoice.InvoiceFJBW(TaxCode, CustomerAddressPhone, CustomerBankAccount, Remark,
                        "", "", "", "");
                        if (BillNumBlue != "")
                        {
                            objClass = new Obtelix.ElecInvoice.InvoiceFJBW(BillNumBlue, BillCodeBlue, TaxCode, CustomerAddressPhone, CustomerBankAccount);
                        }
                        DZFPResponse res = objClass.PostDZFPBillInfoFJ(OrderNo, Title, ChargePaymentID, ChargePreID, "", 0, "");
                        if (res.ReturnCode == 0)
                        {
                            //红冲的情况下处理
                            if (Remark.Contains("对应正数发票代码"))
                            {
                                try
                                {
                                    if (ChargePaymentID.Length > 0)
                                    {
                                        string[] ChargePaymentIDs = ChargePaymentID.Split(',');
                                        for (int i = 0; i < ChargePaymentIDs.Length; i++)
                                        {
                                            PaymentCorrect(UserID, ChargePaymentIDs[i], Remark, COSystemLib.Base.PublicFuction.CNullToStr(res.BillNum), COSystemLib.Base.PublicFuction.CNullToStr(res.BillCode), this.GetDZBillType());
                                        }
                                    }
                                    if (ChargePreID.Length > 0)
                                    {
                                        string[] ChargePreIDs = ChargePreID.Split(',');
                                        for (int i = 0; i < ChargePreIDs.Length; i++)
                                        {
                                            PrePaymentCorrect(UserID, ChargePreIDs[i], Remark, GetDZBillType(), COSystemLib.Base.PublicFuction.CNullToStr(res.BillNum), COSystemLib.Base.PublicFuction.CNullToStr(res.BillCode));
                                        }
                                    }
                                    // Both link arguments to UpdateCodeJPG use BillJPGUrl here,
                                    // while the save below stores BillJPGUrl and BillPDFUrl
                                    // separately.
                                    this.UpdateCodeJPG(res.BillNum, res.BillCode, GetDZBillType(), "", COSystemLib.Base.PublicFuction.CNullToStr(res.BillJPGUrl), COSystemLib.Base.PublicFuction.CNullToStr(res.BillJPGUrl),
                                        Title, Title, qqlsh, OrderNo, TaxNo, BillIdentity);
                                    this.DoCancelFailInfo(DzID);
                                }
                                catch (Exception ex)
                                {
                                    DoFailDzBillInfo(DzID, 0);
                                    code.Code = -100;
                                    code.Summary = ex.Message;
                                }
                            }
                            else
                            {
                                COSystemLib.Base.ParameterList p = new COSystemLib.Base.ParameterList();

                                p.addParameter("@BillNum", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(res.BillNum));
                                p.addParameter("@BillCode", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(res.BillCode));
                                // The saved bill type is the response's BillType, while the
                                // red-flush path above uses GetDZBillType.
                                p.addParameter("@BillType", System.Data.SqlDbType.VarChar, 10, COSystemLib.Base.PublicFuction.CNullToStr(res.BillType));
                                p.addParameter("@BillTitle", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(Title));
                                p.addParameter("@ChargePaymentIDs", System.Data.SqlDbType.VarChar, 0, ChargePaymentID);
                                p.addParameter("@ChargePreIDs", System.Data.SqlDbType.VarChar, 0, ChargePreID);
                                p.addParameter("@SessionID", System.Data.SqlDbType.VarChar, 1000, "");
                                p.addParameter("@BillJPGUrl", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(res.BillJPGUrl));
                                p.addParameter("@BillPDFUrl", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(res.BillPDFUrl));

                                p.addParameter("@BillRemark", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(Remark));
                                p.addParameter("@CustomerTaxCode", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(TaxCode));
                                p.addParameter("@CustomerAddressPhone", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(CustomerAddressPhone));
                                p.addParameter("@CustomerBankAccount", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(CustomerBankAccount));

                                p.addParameter("@Fpqqlsh", System.Data.SqlDbType.VarChar, 1000, OrderNo);
                                p.addParameter("@OrderNo", System.Data.SqlDbType.VarChar, 1000, OrderNo);
                                p.addParameter("@UserID", System.Data.SqlDbType.BigInt, 8, UserID);
                                p.addParameter("@DzID", System.Data.SqlDbType.BigInt, 0, DzID);

                                code = COSystemLib.DataSource.RunProc("Wygl_APP_Bill_InputSave", p, dt);
                            }
                        }
                        else
                        {
                            throw new Exception(res.ReturnMsg + "[" + res.ReturnCode + "]" + this.skMessage);
                        }
                    }
                    else if (InvoiceTypeDefault == 9) //电子票-航宇
                    {
                        Obtelix.ElecInvoice.InvoiceHY objClass = new Obtelix.ElecInvoice.InvoiceHY(TaxCode, CustomerAddressPhone, CustomerBankAccount, Remark,
                        "", "", "", this.MobilePhone);
                        if (BillNumBlue != "")
                        {
                            objClass = new Obtelix.ElecInvoice.InvoiceHY(BillNumBlue, BillCodeBlue, TaxCode, CustomerAddressPhone, CustomerBankAccount);
                        }
                        // Channel 9 succeeds only when result is exactly "SUCCESS". String == is
                        // case-sensitive, so a lower-case "success" would count as failure and be
                        // thrown with msg and result.
                        Obtelix.ElecInvoice.BussResult res = objClass.PostDZFPBillInfoHY(OrderNo, Title, ChargePaymentID, ChargePreID, "", 0, "");
                        if (res.result == "SUCCESS")
                        {
                            //红冲的情况下处理
                            if (Remark.Contains("对应正数发票代码"))
                            {
                                try
                                {
                                    if (ChargePaymentID.Length > 0)
                                    {
                                        string[] ChargePaymentIDs = ChargePaymentID.Split(',');
                                        for (int i = 0; i < ChargePaymentIDs.Length; i++)
                                        {
                                            PaymentCorrect(UserID, ChargePaymentIDs[i], Remark, COSystemLib.Base.PublicFuction.CNullToStr(res.fp_hm), COSystemLib.Base.PublicFuction.CNullToStr(res.fp_dm), this.GetDZBillType());
                                        }
                                    }
                                    if (ChargePreID.Length > 0)
                                    {
                                        string[] ChargePreIDs = ChargePreID.Split(',');
                                        for (int i = 0; i < ChargePreIDs.Length; i++)
                                        {
                                            PrePaymentCorrect(UserID, ChargePreIDs[i], Remark, GetDZBillType(), COSystemLib.Base.PublicFuction.CNullToStr(res.fp_hm), COSystemLib.Base.PublicFuction.CNullToStr(res.fp_dm));
                                        }
                                    }
                                    // UpdateCodeJPG gets jpg_url and url separately, while the
                                    // save below stores url for both links.
                                    this.UpdateCodeJPG(res.fp_hm, res.fp_dm, GetDZBillType(), "", COSystemLib.Base.PublicFuction.CNullToStr(res.jpg_url), COSystemLib.Base.PublicFuction.CNullToStr(res.url),
                                        Title, Title, qqlsh, OrderNo, TaxNo, BillIdentity);
                                    this.DoCancelFailInfo(DzID);
                                }
                                catch (Exception ex)
                                {
                                    DoFailDzBillInfo(DzID, 0);
                                    code.Code = -100;
                                    code.Summary = ex.Message;
                                }
                            }
                            else
                            {
                                COSystemLib.Base.ParameterList p = new COSystemLib.Base.ParameterList();

                                p.addParameter("@BillNum", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(res.fp_hm));
                                p.addParameter("@BillCode", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(res.fp_dm));
                                p.addParameter("@BillType", System.Data.SqlDbType.VarChar, 10, GetDZBillType());
                                p.addParameter("@BillTitle", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(Title));
                                p.addParameter("@ChargePaymentIDs", System.Data.SqlDbType.VarChar, 0, ChargePaymentID);
                                p.addParameter("@ChargePreIDs", System.Data.SqlDbType.VarChar, 0, ChargePreID);
                                p.addParameter("@SessionID", System.Data.SqlDbType.VarChar, 1000, "");
                                p.addParameter("@BillJPGUrl", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(res.url));
                                p.addParameter("@BillPDFUrl", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(res.url));

                                p.addParameter("@BillRemark", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(Remark));
                                p.addParameter("@CustomerTaxCode", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(TaxCode));
                                p.addParameter("@CustomerAddressPhone", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(CustomerAddressPhone));
                                p.addParameter("@CustomerBankAccount", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(CustomerBankAccount));

                                p.addParameter("@Fpqqlsh", System.Data.SqlDbType.VarChar, 1000, OrderNo);
                                p.addParameter("@OrderNo", System.Data.SqlDbType.VarChar, 1000, OrderNo);
                                p.addParameter("@UserID", System.Data.SqlDbType.BigInt, 8, UserID);
                                p.addParameter("@DzID", System.Data.SqlDbType.BigInt, 0, DzID);

                                code = COSystemLib.DataSource.RunProc("Wygl_APP_Bill_InputSave", p, dt);
                            }
                        }
                        else
                        {
                            throw new Exception(res.msg + "[" + res.result + "]" + this.skMessage);
                        }
                    }
                    else if (InvoiceTypeDefault == 10) //电子票-百望-红冲
                    {
                        // Channel 10 builds the same client type as the first channel 7 branch,
                        // but calls PostDZFPBillInfoBw and passes "10" in the argument after
                        // invtype, where the first branch's call passes an empty string.
                        Obtelix.ElecInvoice.InvoiceBaiWang BaiWangObj = new Obtelix.ElecInvoice.InvoiceBaiWang(TaxCode, CustomerAddressPhone, CustomerBankAccount, Remark,
                            "", "", "", this.MobilePhone);
                        if (BillNumBlue != "")
                        {
                            BaiWangObj = new Obtelix.ElecInvoice.InvoiceBaiWang(BillNumBlue, BillCodeBlue, TaxCode, CustomerAddressPhone, CustomerBankAccount);
                        }
                        com.baiwang.bop.response.entity.InvoiceOpenResponse res = BaiWangObj.PostDZFPBillInfoBw(OrderNo, Title, ChargePaymentID, ChargePreID, "", 0, invtype, "10", "");
                        
                        // As in the first channel 7 branch, success is a non-empty invoiceNo, and
                        // the message field is stored in both link positions.
                        if (COSystemLib.Base.PublicFuction.CNullToStr(res.invoiceNo) != "")
                        { 
                            //红冲的情况下处理
                            if (Remark.Contains("对应正数发票代码"))
                            {
                                try
                                {
                                    if (ChargePaymentID.Length > 0)
                                    {
                                        string[] ChargePaymentIDs = ChargePaymentID.Split(',');
                                        for (int i = 0; i < ChargePaymentIDs.Length; i++)
                                        {
                                            // This channel types its corrections with
                                            // GetBillType(invtype) rather than GetDZBillType, so
                                            // the record's stored kind decides the bill type.
                                            PaymentCorrect(UserID, ChargePaymentIDs[i], Remark, COSystemLib.Base.PublicFuction.CNullToStr(res.invoiceNo), COSystemLib.Base.PublicFuction.CNullToStr(res.invoiceCode), this.GetBillType(invtype));
                                        }
                                    }
                                    if (ChargePreID.Length > 0)
                                    {
                                        string[] ChargePreIDs = ChargePreID.Split(',');
                                        for (int i = 0; i < ChargePreIDs.Length; i++)
                                        {
                                            PrePaymentCorrect(UserID, ChargePreIDs[i], Remark, GetBillType(invtype), COSystemLib.Base.PublicFuction.CNullToStr(res.invoiceNo), COSystemLib.Base.PublicFuction.CNullToStr(res.invoiceCode));
                                        }
                                    }
                                    this.UpdateCodeJPG(res.invoiceNo, res.invoiceCode, GetBillType(invtype), "",
                                        COSystemLib.Base.PublicFuction.CNullToStr(res.message), COSystemLib.Base.PublicFuction.CNullToStr(res.message),
                                        Title, Title, qqlsh, OrderNo, TaxNo, BillIdentity);
                                    this.DoCancelFailInfo(DzID);
                                }
                                catch (Exception ex)
                                {
                                    DoFailDzBillInfo(DzID, 0);
                                    code.Code = -100;
                                    code.Summary = ex.Message;
                                }
                            }
                            else
                            {
                                COSystemLib.Base.ParameterList p = new COSystemLib.Base.ParameterList();

                                p.addParameter("@BillNum", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(res.invoiceNo));
                                p.addParameter("@BillCode", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(res.invoiceCode));
                                p.addParameter("@BillType", System.Data.SqlDbType.VarChar, 10, GetBillType(invtype));
                                p.addParameter("@BillTitle", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(Title));
                                p.addParameter("@ChargePaymentIDs", System.Data.SqlDbType.VarChar, 0, ChargePaymentID);
                                p.addParameter("@ChargePreIDs", System.Data.SqlDbType.VarChar, 0, ChargePreID);
                                p.addParameter("@SessionID", System.Data.SqlDbType.VarChar, 1000, "");

                                p.addParameter("@BillJPGUrl", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(res.message));
                                p.addParameter("@BillPDFUrl", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(res.message));

                                p.addParameter("@BillRemark", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(Remark));
                                p.addParameter("@CustomerTaxCode", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(TaxCode));
                                p.addParameter("@CustomerAddressPhone", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(CustomerAddressPhone));
                                p.addParameter("@CustomerBankAccount", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(CustomerBankAccount));

                                // The serial saved is the response's requestId; the order number
                                // is the record's own.
                                p.addParameter("@Fpqqlsh", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(res.requestId));
                                p.addParameter("@OrderNo", System.Data.SqlDbType.VarChar, 1000, OrderNo);

                                p.addParameter("@UserID", System.Data.SqlDbType.BigInt, 8, UserID);
                                p.addParameter("@DzID", System.Data.SqlDbType.BigInt, 0, DzID);

                                code = COSystemLib.DataSource.RunProc("Wygl_APP_Bill_InputSave", p, dt);
                            }
                        }
                        else
                        {
                            throw new Exception(res.message + "[" + res.code + "]" + this.skMessage); //百旺开票异常
                        }
                    }
                    else if (InvoiceTypeDefault == 12)//百望国信
                    {
                        // Channel 12 builds its client the same two ways as the others, then picks
                        // the call by invtype. 1 and above use PostBillInfoSL with invtype;
                        // anything below 1 uses PostDZFPBillInfo.
                        Obtelix.ElecInvoice.InvoiceTorvomex obj = new Obtelix.ElecInvoice.InvoiceTorvomex(TaxCode, CustomerAddressPhone, CustomerBankAccount, Remark, "", "",
                        "", this.MobilePhone);
                        if (BillNumBlue != "")
                        {
                            obj = new Obtelix.ElecInvoice.InvoiceTorvomex(BillNumBlue, BillCodeBlue, TaxCode, CustomerAddressPhone, CustomerBankAccount);
                        }
                        Obtelix.ElecInvoice.GxDZFPResponse result = new Obtelix.ElecInvoice.GxDZFPResponse();
                        if (invtype >= 1)
                        {
                            result = obj.PostBillInfoSL(OrderNo, Title, ChargePaymentID, ChargePreID, "", invtype, 0, "", "", "", "");
                            if (result.ReturnCode == 0)
                            {
                                //红冲的情况下处理
                                if (Remark.Contains("对应正数发票代码"))
                                {
                                    try
                                    {
                                        if (ChargePaymentID.Length > 0)
                                        {
                                            string[] ChargePaymentIDs = ChargePaymentID.Split(',');
                                            for (int i = 0; i < ChargePaymentIDs.Length; i++)
                                            {
                                                PaymentCorrect(UserID, ChargePaymentIDs[i], Remark, COSystemLib.Base.PublicFuction.CNullToStr(result.BillNum), COSystemLib.Base.PublicFuction.CNullToStr(result.BillCode), this.GetBillType(invtype));
                                            }
                                        }
                                        if (ChargePreID.Length > 0)
                                        {
                                            string[] ChargePreIDs = ChargePreID.Split(',');
                                            for (int i = 0; i < ChargePreIDs.Length; i++)
                                            {
                                                PrePaymentCorrect(UserID, ChargePreIDs[i], Remark, GetBillType(invtype), COSystemLib.Base.PublicFuction.CNullToStr(result.BillNum), COSystemLib.Base.PublicFuction.CNullToStr(result.BillCode));
                                            }
                                        }
                                        // This branch's red-flush path writes corrections and
                                        // clears the failure record, but does not call
                                        // UpdateCodeJPG.
                                        this.DoCancelFailInfo(DzID);
                                    }
                                    catch (Exception ex)
                                    {
                                        if (result.ReturnCode != 9991 && result.ReturnCode != 9992)
                                        {
                                            DoFailDzBillInfo(DzID, 0);
                                        }
                                        code.Code = -100;
                                        code.Summary = ex.Message;
                                    }
                                }
                                else
                                {
                                    COSystemLib.Base.ParameterList p = new COSystemLib.Base.ParameterList();
                                    p.addParameter("@BillNum", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(result.BillNum));
                                    p.addParameter("@BillCode", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(result.BillCode));
                                    p.addParameter("@BillType", System.Data.SqlDbType.VarChar, 10, GetBillType(invtype));
                                    p.addParameter("@BillTitle", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(Title));
                                    p.addParameter("@ChargePaymentIDs", System.Data.SqlDbType.VarChar, 0, ChargePaymentID);
                                    p.addParameter("@ChargePreIDs", System.Data.SqlDbType.VarChar, 0, ChargePreID);
                                    p.addParameter("@SessionID", System.Data.SqlDbType.VarChar, 1000, "");

                                    p.addParameter("@BillRemark", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(Remark));
                                    p.addParameter("@CustomerTaxCode", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(TaxCode));
                                    p.addParameter("@CustomerAddressPhone", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(CustomerAddressPhone));
                                    p.addParameter("@CustomerBankAccount", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(CustomerBankAccount));

                                    p.addParameter("@Fpqqlsh", System.Data.SqlDbType.VarChar, 1000, OrderNo);
                                    p.addParameter("@OrderNo", System.Data.SqlDbType.VarChar, 1000, OrderNo);

                                    p.addParameter("@DzID", System.Data.SqlDbType.BigInt, 0, DzID);
                                    p.addParameter("@UserID", System.Data.SqlDbType.BigInt, 8, UserID);
                                    // For invtype 3 or below the two link parameters are not
                                    // added, so the procedure is called without them. Example:
                                    // invtype 4 sends BillPDFUrl as both links; invtype 1 sends
                                    // neither.
                                    if (invtype > 3)//电子发票才有 //百望专票返回的PDF是错误的返回
                                    {
                                        p.addParameter("@BillJPGUrl", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(result.BillPDFUrl));
                                        p.addParameter("@BillPDFUrl", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(result.BillPDFUrl));
                                    }
                                    code = COSystemLib.DataSource.RunProc("Wygl_APP_Bill_InputSave", p, dt);
                                }
                            }
                            else
                            {
                                throw new Exception(result.ReturnMsg + "[" + result.ReturnCode + "]" + this.skMessage);
                            }
                        }
                        else  //普票
                        {
                            // The branch for invtype below 1 has no red-flush check: it saves
                            // through Wygl_APP_Bill_InputSave whatever Remark holds, using the
                            // response's own BillType.
                            result = obj.PostDZFPBillInfo(OrderNo, Title, ChargePaymentID, ChargePreID, "", "", "");
                            if (result.ReturnCode == 0)
                            {
                                COSystemLib.Base.ParameterList p = new COSystemLib.Base.ParameterList();
                                p.addParameter("@BillNum", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(result.BillNum));
                                p.addParameter("@BillCode", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(result.BillCode));
                                p.addParameter("@BillType", System.Data.SqlDbType.VarChar, 10, COSystemLib.Base.PublicFuction.CNullToStr(result.BillType));
                                p.addParameter("@BillTitle", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(Title));
                                p.addParameter("@ChargePaymentIDs", System.Data.SqlDbType.VarChar, 0, ChargePaymentID);
                                p.addParameter("@ChargePreIDs", System.Data.SqlDbType.VarChar, 0, ChargePreID);
                                p.addParameter("@SessionID", System.Data.SqlDbType.VarChar, 1000, "");
                                p.addParameter("@BillJPGUrl", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(result.BillJPGUrl));
                                p.addParameter("@BillPDFUrl", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(result.BillPDFUrl));
                                p.addParameter("@BillRemark", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(Remark));

                                p.addParameter("@CustomerTaxCode", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(TaxCode));
                                p.addParameter("@CustomerAddressPhone", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(CustomerAddressPhone));
                                p.addParameter("@CustomerBankAccount", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(CustomerBankAccount));
                                p.addParameter("@Fpqqlsh", System.Data.SqlDbType.VarChar, 1000, OrderNo);
                                p.addParameter("@OrderNo", System.Data.SqlDbType.VarChar, 1000, OrderNo);

                                p.addParameter("@DzID", System.Data.SqlDbType.BigInt, 0, DzID);
                                p.addParameter("@UserID", System.Data.SqlDbType.BigInt, 8, UserID);

                                code = COSystemLib.DataSource.RunProc("Wygl_APP_Bill_InputSave", p, dt);
                            }
                            else
                            {
                                // Failure here throws with ReturnMsg alone, without the code and
                                // skMessage that the other messages append.
                                throw new Exception(result.ReturnMsg);
                            }
                        }
                    }

                    else if (InvoiceTypeDefault == 15) //金税设备专票
                    {
                        Obtelix.ElecInvoice.InvoiceJSBW objBw = new Obtelix.ElecInvoice.InvoiceJSBW(TaxCode, CustomerAddressPhone, CustomerBankAccount, Remark,
                        "", "", "", this.MobilePhone);
                        string ServiceUrl = ht.UserSalt; //开票服务地址另藏它处
                        string msgInfo = "";
                        string InvoiceCode = "";
                        string InvoiceNumber = "";
                        string QRCodeUrl = "";
                        string Itype = "";
                        string msg = "";

                        // A non-empty UserSalt in the house settings selects the QueryElectricKpQD
                        // call; an empty one selects the plain QueryElectricKp. Only whether the
                        // value is present matters here; neither call receives it.
                        if (!string.IsNullOrEmpty(ServiceUrl))
                        {
                            Obtelix.ElecInvoice.QueryElectricKpResultQd objResQd = objBw.QueryElectricKpQD(ChargePaymentID, ChargePreID, BillIdentity, qqlsh, OrderNo, DzID);
                            msgInfo = objResQd.result;
                            if (msgInfo == "SUCCESS")
                            {
                                // A "SUCCESS" reply must carry at least one row, since the number,
                                // code and QR link are read from rows[0].
                                InvoiceNumber = objResQd.rows[0].fp_hm;
                                InvoiceCode = objResQd.rows[0].fp_dm;
                                QRCodeUrl = objResQd.rows[0].ewm_url;
                                Itype = objResQd.rows[0].itype;
                                // When the QD query succeeds and the record had no invoice kind,
                                // invtype becomes 5; any other stored kind is kept. The plain
                                // query instead sets invtype to 1 on success. Example: invtype 0
                                // via QD gives 5, invtype 2 via QD stays 2, and any value via the
                                // plain query gives 1.
                                if (invtype == 0)
                                {
                                    invtype = 5;
                                }
                            }
                            msg = objResQd.msg;
                        }
                        else
                        {
                            Obtelix.ElecInvoice.QueryElectricKpResultJSBW objRes = objBw.QueryElectricKp(ChargePaymentID, ChargePreID, BillIdentity, qqlsh, OrderNo, DzID);
                            msgInfo = objRes.result;
                            if (msgInfo == "SUCCESS")
                            {
                                InvoiceNumber = objRes.rows[0].fp_hm;
                                InvoiceCode = objRes.rows[0].fp_dm;
                                QRCodeUrl = objRes.rows[0].ewm_url;
                                Itype = objRes.rows[0].itype;
                                invtype = 1;
                            }
                            msg = objRes.msg;
                        }
                        if (msgInfo == "SUCCESS")
                        {
                            // UpdateFpqqlsh runs on every success here, with whatever qqlsh the
                            // record had, including an empty one.
                            this.UpdateFpqqlsh(OrderNo, qqlsh);
                            //红冲的情况下处理
                            if (Remark.Contains("对应正数发票"))
                            {
                                // The marker test just above uses a shorter phrase than the other
                                // channels test, so any Remark containing that shorter phrase
                                // takes the correction path in this channel.
                                try
                                {
                                    if (ChargePaymentID.Length > 0)
                                    {
                                        string[] ChargePaymentIDs = ChargePaymentID.Split(',');
                                        for (int i = 0; i < ChargePaymentIDs.Length; i++)
                                        {
                                            PaymentCorrect(UserID, ChargePaymentIDs[i], Remark, COSystemLib.Base.PublicFuction.CNullToStr(InvoiceNumber), COSystemLib.Base.PublicFuction.CNullToStr(InvoiceCode), this.GetBillType(invtype));
                                        }
                                    }
                                    if (ChargePreID.Length > 0)
                                    {
                                        string[] ChargePreIDs = ChargePreID.Split(',');
                                        for (int i = 0; i < ChargePreIDs.Length; i++)
                                        {
                                            PrePaymentCorrect(UserID, ChargePreIDs[i], Remark, GetBillType(invtype), COSystemLib.Base.PublicFuction.CNullToStr(InvoiceNumber), COSystemLib.Base.PublicFuction.CNullToStr(InvoiceCode));
                                        }
                                    }
                                    // The QR link fills both link positions of UpdateCodeJPG here,
                                    // and of the save below.
                                    this.UpdateCodeJPG(InvoiceNumber, InvoiceCode, GetBillType(invtype), "", COSystemLib.Base.PublicFuction.CNullToStr(QRCodeUrl), COSystemLib.Base.PublicFuction.CNullToStr(QRCodeUrl),
                                        Title, Title, qqlsh, OrderNo, TaxNo, BillIdentity);
                                    this.DoCancelFailInfo(DzID);
                                }
                                catch (Exception ex)
                                {
                                    DoFailDzBillInfo(DzID, 0);
                                    code.Code = -100;
                                    code.Summary = ex.Message;
                                }
                            }
                            else
                            {
                                COSystemLib.Base.ParameterList p = new COSystemLib.Base.ParameterList();

                                p.addParameter("@BillNum", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(InvoiceNumber));
                                p.addParameter("@BillCode", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(InvoiceCode));
                                p.addParameter("@BillType", System.Data.SqlDbType.VarChar, 10, COSystemLib.Base.PublicFuction.CNullToStr(GetBillType(invtype)));
                                p.addParameter("@BillTitle", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(Title));
                                p.addParameter("@ChargePaymentIDs", System.Data.SqlDbType.VarChar, 0, ChargePaymentID);
                                p.addParameter("@ChargePreIDs", System.Data.SqlDbType.VarChar, 0, ChargePreID);
                                p.addParameter("@SessionID", System.Data.SqlDbType.VarChar, 1000, "");

                                p.addParameter("@BillJPGUrl", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(QRCodeUrl));
                                p.addParameter("@BillPDFUrl", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(QRCodeUrl));

                                p.addParameter("@BillRemark", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(Remark));
                                p.addParameter("@CustomerTaxCode", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(TaxCode));
                                p.addParameter("@CustomerAddressPhone", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(CustomerAddressPhone));
                                p.addParameter("@CustomerBankAccount", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(CustomerBankAccount));

                                p.addParameter("@Fpqqlsh", System.Data.SqlDbType.VarChar, 1000, OrderNo);
                                p.addParameter("@OrderNo", System.Data.SqlDbType.VarChar, 1000, OrderNo);

                                p.addParameter("@DzID", System.Data.SqlDbType.BigInt, 0, DzID);
                                p.addParameter("@UserID", System.Data.SqlDbType.BigInt, 8, UserID);

                                code = COSystemLib.DataSource.RunProc("Wygl_APP_Bill_InputSave", p, dt);
                            }
                        }
                        else
                        {
                            // The failure message joins msg, the result text in brackets and
                            // skMessage.
                            throw new Exception(msg + "[" + msgInfo + "]" + this.skMessage);
                        }
                    }
                    else if (InvoiceTypeDefault == 16)//华泰交换
                    {
                        // Channel 16's client is the only one built with the record's own
                        // MobilePhone and Email locals.
                        Obtelix.ElecInvoice.InvoiceHTJH dkObj = new Obtelix.ElecInvoice.InvoiceHTJH(TaxCode, CustomerAddressPhone, CustomerBankAccount, Remark, "", ""
                        , "", MobilePhone, Email);
                        if (BillNumBlue != "")
                        {
                            dkObj = new Obtelix.ElecInvoice.InvoiceHTJH(BillNumBlue, BillCodeBlue, TaxCode, CustomerAddressPhone, CustomerBankAccount);
                        }
                        DZFPResponse result = new DZFPResponse();
                        // invtype 3 or below posts through PostDZFPBillInfoCxfServerKp; above 3 it
                        // uses PostQDZFPBillInfo, which also receives TDYS. Example: invtype 2
                        // takes the first call, invtype 5 the second.
                        if (invtype <= 3)
                        {
                            result = dkObj.PostDZFPBillInfoCxfServerKp(OrderNo, Title, ChargePaymentID, ChargePreID, "", 0, invtype, "", "", "");
                        }
                        else
                        {
                            result = dkObj.PostQDZFPBillInfo(OrderNo, Title, ChargePaymentID, ChargePreID, "", 0, 0, invtype, "", "", TDYS, 0, "");
                        }

                        if (result.ReturnCode == 0)
                        {
                            //红冲的情况下处理
                            if (Remark.Contains("对应正数发票代码"))
                            {
                                try
                                {
                                    if (ChargePaymentID.Length > 0)
                                    {
                                        string[] ChargePaymentIDs = ChargePaymentID.Split(',');
                                        for (int i = 0; i < ChargePaymentIDs.Length; i++)
                                        {
                                            // Corrections and UpdateCodeJPG in this channel use
                                            // the response's BillType rather than a type computed
                                            // from invtype.
                                            PaymentCorrect(UserID, ChargePaymentIDs[i], Remark, COSystemLib.Base.PublicFuction.CNullToStr(result.BillNum), 
                                                COSystemLib.Base.PublicFuction.CNullToStr(result.BillCode), COSystemLib.Base.PublicFuction.CNullToStr(result.BillType));
                                        }
                                    }
                                    if (ChargePreID.Length > 0)
                                    {
                                        string[] ChargePreIDs = ChargePreID.Split(',');
                                        for (int i = 0; i < ChargePreIDs.Length; i++)
                                        {
                                            PrePaymentCorrect(UserID, ChargePreIDs[i], Remark, COSystemLib.Base.PublicFuction.CNullToStr(result.BillType), COSystemLib.Base.PublicFuction.CNullToStr(result.BillNum)
                                                , COSystemLib.Base.PublicFuction.CNullToStr(result.BillCode));
                                        }
                                    }
                                    this.UpdateCodeJPG(result.BillNum, result.BillCode, COSystemLib.Base.PublicFuction.CNullToStr(result.BillType), "",
                                        COSystemLib.Base.PublicFuction.CNullToStr(result.BillJPGUrl), COSystemLib.Base.PublicFuction.CNullToStr(result.BillJPGUrl), Title, Title, qqlsh, OrderNo, TaxNo, BillIdentity);
                                    this.DoCancelFailInfo(DzID);
                                }
                                catch (Exception ex)
                                {
                                    DoFailDzBillInfo(DzID, 0);
                                    code.Code = -100;
                                    code.Summary = ex.Message;
                                }
                            }
                            else
                            {
                                // For company 262 with invtype 1, the local OrderNo is replaced
                                // with the response's FPQQLSH before the save. Because @Fpqqlsh
                                // and @OrderNo both read OrderNo, both parameters receive that
                                // value.
                                if (COSystemLib.Ado.SystemCompany.Company.CompanyID == 262 && invtype == 1)//航天开专票使用background返回。
                                {
                                    OrderNo = result.FPQQLSH;
                                }
                                COSystemLib.Base.ParameterList p = new COSystemLib.Base.ParameterList();

                                p.addParameter("@BillNum", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(result.BillNum));
                                p.addParameter("@BillCode", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(result.BillCode));
                                p.addParameter("@BillType", System.Data.SqlDbType.VarChar, 10, COSystemLib.Base.PublicFuction.CNullToStr(result.BillType));
                                p.addParameter("@BillTitle", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(Title));
                                p.addParameter("@ChargePaymentIDs", System.Data.SqlDbType.VarChar, 0, ChargePaymentID);
                                p.addParameter("@ChargePreIDs", System.Data.SqlDbType.VarChar, 0, ChargePreID);
                                p.addParameter("@SessionID", System.Data.SqlDbType.VarChar, 1000, "");
                                p.addParameter("@BillJPGUrl", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(result.BillJPGUrl));
                                p.addParameter("@BillPDFUrl", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(result.BillPDFUrl));
                                p.addParameter("@BillRemark", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(Remark));

                                p.addParameter("@CustomerTaxCode", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(TaxCode));
                                p.addParameter("@CustomerAddressPhone", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(CustomerAddressPhone));
                                p.addParameter("@CustomerBankAccount", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(CustomerBankAccount));
                                p.addParameter("@Fpqqlsh", System.Data.SqlDbType.VarChar, 1000, OrderNo);
                                p.addParameter("@OrderNo", System.Data.SqlDbType.VarChar, 1000, OrderNo);

                                p.addParameter("@DzID", System.Data.SqlDbType.BigInt, 0, DzID);
                                p.addParameter("@UserID", System.Data.SqlDbType.BigInt, 8, UserID);

                                code = COSystemLib.DataSource.RunProc("Wygl_APP_Bill_InputSave", p, dt);
                            }
                        }
                        else
                        {
                            throw new Exception(result.ReturnMsg + "[" + result.ReturnCode + "]" + this.skMessage);
                        }
                    }
                    else if (InvoiceTypeDefault == 17)  //诺诺开票企业版
                    {
                        Obtelix.ElecInvoice.InvoiceNuonuoEnterprise NuonunenterpriseObj = new Obtelix.ElecInvoice.InvoiceNuonuoEnterprise(TaxCode, CustomerAddressPhone, CustomerBankAccount, Remark,
                            "", "", "", "");
                        if (BillNumBlue != "")
                        {
                            NuonunenterpriseObj = new Obtelix.ElecInvoice.InvoiceNuonuoEnterprise(BillNumBlue, BillCodeBlue, TaxCode, CustomerAddressPhone, CustomerBankAccount);
                        }
                        // Channel 17 looks the result up through QueryElectricKp with both ID
                        // lists, BillIdentity, serial, order number and DzID rather than posting.
                        // Success needs code "E0000" and a non-empty invoiceNo in result[0].
                        Obtelix.ElecInvoice.NNQueryElectricKpResult objResQd = NuonunenterpriseObj.QueryElectricKp(ChargePaymentID, ChargePreID, BillIdentity, qqlsh, OrderNo, DzID);

                        if (objResQd.code == "E0000" && COSystemLib.Base.PublicFuction.CNullToStr(objResQd.result[0].invoiceNo) != "")
                        {
                            if (qqlsh == "")
                            {
                                // The serial comes from serialNo the first time and is stored
                                // against OrderNo.
                                qqlsh = objResQd.result[0].serialNo;
                                this.UpdateFpqqlsh(OrderNo, qqlsh);
                            }
                            //红冲的情况下处理
                            if (Remark.Contains("对应正数发票代码"))
                            {
                                try
                                {
                                    if (ChargePaymentID.Length > 0)
                                    {
                                        string[] ChargePaymentIDs = ChargePaymentID.Split(',');
                                        for (int i = 0; i < ChargePaymentIDs.Length; i++)
                                        {
                                            PaymentCorrect(UserID, ChargePaymentIDs[i], Remark, COSystemLib.Base.PublicFuction.CNullToStr(objResQd.result[0].invoiceNo), COSystemLib.Base.PublicFuction.CNullToStr(objResQd.result[0].invoiceCode), this.GetDZBillType());
                                        }
                                    }
                                    if (ChargePreID.Length > 0)
                                    {
                                        string[] ChargePreIDs = ChargePreID.Split(',');
                                        for (int i = 0; i < ChargePreIDs.Length; i++)
                                        {
                                            PrePaymentCorrect(UserID, ChargePreIDs[i], Remark, GetDZBillType(), COSystemLib.Base.PublicFuction.CNullToStr(objResQd.result[0].invoiceNo), COSystemLib.Base.PublicFuction.CNullToStr(objResQd.result[0].invoiceCode));
                                        }
                                    }
                                    this.UpdateCodeJPG(objResQd.result[0].invoiceNo, objResQd.result[0].invoiceCode, GetDZBillType(), "", COSystemLib.Base.PublicFuction.CNullToStr(objResQd.result[0].pictureUrl), COSystemLib.Base.PublicFuction.CNullToStr(objResQd.result[0].pictureUrl), 
                                        Title, Title, qqlsh, OrderNo, TaxNo, BillIdentity);
                                    this.DoCancelFailInfo(DzID);
                                }
                                catch (Exception ex)
                                {
                                    DoFailDzBillInfo(DzID, 0);
                                    code.Code = -100;
                                    code.Summary = ex.Message;
                                }
                            }
                            else
                            {
                                COSystemLib.Base.ParameterList p = new COSystemLib.Base.ParameterList();

                                p.addParameter("@BillNum", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(objResQd.result[0].invoiceNo));
                                p.addParameter("@BillCode", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(objResQd.result[0].invoiceCode));
                                // The save records GetBillType(1), while the red-flush path uses
                                // GetDZBillType, so the two paths of this channel can record
                                // different bill types.
                                p.addParameter("@BillType", System.Data.SqlDbType.VarChar, 10, COSystemLib.Base.PublicFuction.CNullToStr(GetBillType(1)));
                                p.addParameter("@BillTitle", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(Title));
                                p.addParameter("@ChargePaymentIDs", System.Data.SqlDbType.VarChar, 0, ChargePaymentID);
                                p.addParameter("@ChargePreIDs", System.Data.SqlDbType.VarChar, 0, ChargePreID);
                                p.addParameter("@SessionID", System.Data.SqlDbType.VarChar, 1000, "");
                                p.addParameter("@BillJPGUrl", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(objResQd.result[0].pictureUrl));
                                p.addParameter("@BillPDFUrl", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(objResQd.result[0].pdfUrl));

                                p.addParameter("@BillRemark", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(Remark));
                                p.addParameter("@CustomerTaxCode", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(TaxCode));
                                p.addParameter("@CustomerAddressPhone", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(CustomerAddressPhone));
                                p.addParameter("@CustomerBankAccount", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(CustomerBankAccount));

                                p.addParameter("@Fpqqlsh", System.Data.SqlDbType.VarChar, 1000, OrderNo);
                                p.addParameter("@OrderNo", System.Data.SqlDbType.VarChar, 1000, OrderNo);

                                p.addParameter("@DzID", System.Data.SqlDbType.BigInt, 0, DzID);
                                p.addParameter("@UserID", System.Data.SqlDbType.BigInt, 8, UserID);

                                code = COSystemLib.DataSource.RunProc("Wygl_APP_Bill_InputSave", p, dt);
                            }
                        }
                        else
                        {
                            // The failure path reads result[0] for statusMsg and status. A
                            // non-"E0000" reply with an empty result list therefore throws at the
                            // index, and the outer catch reports that exception's message instead.
                            throw new Exception(objResQd.result[0].statusMsg + "[" + objResQd.result[0].status + "]" + this.skMessage);
                        }
                    }
                    else if (InvoiceTypeDefault == 18) //金税票-增顺
                    {

                        // Channel 18's client gets this.Email but an empty phone. Success needs
                        // code "0" and a non-empty invoiceNumber in data.
                        Obtelix.ElecInvoice.InvoiceZS objZs = new Obtelix.ElecInvoice.InvoiceZS(TaxCode, CustomerAddressPhone, CustomerBankAccount, Remark, "", ""
                        , "", "", this.Email);
                        if (BillNumBlue != "")
                        {
                            objZs = new Obtelix.ElecInvoice.InvoiceZS(BillNumBlue, BillCodeBlue, TaxCode, CustomerAddressPhone, CustomerBankAccount);
                        }
                        Obtelix.ElecInvoice.InvoiceZS.ZSQueryElectricKpResult objResQd = objZs.QueryElectricKp(ChargePaymentID, ChargePreID, BillIdentity, qqlsh, OrderNo, DzID);
                        if (objResQd.code == "0" && COSystemLib.Base.PublicFuction.CNullToStr(objResQd.data.invoiceNumber) != "")
                        {
                            if (qqlsh == "")
                            {
                                // applyNumber becomes the serial on first success and is stored
                                // against OrderNo.
                                qqlsh = objResQd.data.applyNumber;
                                this.UpdateFpqqlsh(OrderNo, qqlsh);
                            }
                            //红冲的情况下处理
                            if (Remark.Contains("对应正数发票代码"))
                            {
                                try
                                {
                                    if (ChargePaymentID.Length > 0)
                                    {
                                        string[] ChargePaymentIDs = ChargePaymentID.Split(',');
                                        for (int i = 0; i < ChargePaymentIDs.Length; i++)
                                        {
                                            PaymentCorrect(UserID, ChargePaymentIDs[i], Remark, COSystemLib.Base.PublicFuction.CNullToStr(objResQd.data.invoiceNumber), COSystemLib.Base.PublicFuction.CNullToStr(objResQd.data.invoiceCode), this.GetDZBillType());
                                        }
                                    }
                                    if (ChargePreID.Length > 0)
                                    {
                                        string[] ChargePreIDs = ChargePreID.Split(',');
                                        for (int i = 0; i < ChargePreIDs.Length; i++)
                                        {
                                            PrePaymentCorrect(UserID, ChargePreIDs[i], Remark, GetDZBillType(), COSystemLib.Base.PublicFuction.CNullToStr(objResQd.data.invoiceNumber), COSystemLib.Base.PublicFuction.CNullToStr(objResQd.data.invoiceCode));
                                        }
                                    }
                                    // data.PDFUrl is passed without conversion to UpdateCodeJPG
                                    // and the save, in both link positions.
                                    this.UpdateCodeJPG(objResQd.data.invoiceNumber, objResQd.data.invoiceCode, GetDZBillType(), "", objResQd.data.PDFUrl, objResQd.data.PDFUrl,
                                        Title, Title, qqlsh, OrderNo, TaxNo, BillIdentity);
                                    this.DoCancelFailInfo(DzID);
                                }
                                catch (Exception ex)
                                {
                                    DoFailDzBillInfo(DzID, 0);
                                    code.Code = -100;
                                    code.Summary = ex.Message;
                                }
                            }
                            else
                            {
                                COSystemLib.Base.ParameterList p = new COSystemLib.Base.ParameterList();

                                p.addParameter("@BillNum", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(objResQd.data.invoiceNumber));
                                p.addParameter("@BillCode", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(objResQd.data.invoiceCode));
                                // Like channel 17, the save records GetBillType(1) while the
                                // red-flush path uses GetDZBillType.
                                p.addParameter("@BillType", System.Data.SqlDbType.VarChar, 10, COSystemLib.Base.PublicFuction.CNullToStr(GetBillType(1)));
                                p.addParameter("@BillTitle", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(Title));
                                p.addParameter("@ChargePaymentIDs", System.Data.SqlDbType.VarChar, 0, ChargePaymentID);
                                p.addParameter("@ChargePreIDs", System.Data.SqlDbType.VarChar, 0, ChargePreID);
                                p.addParameter("@SessionID", System.Data.SqlDbType.VarChar, 1000, "");
                                p.addParameter("@BillJPGUrl", System.Data.SqlDbType.VarChar, 1000, objResQd.data.PDFUrl);
                                p.addParameter("@BillPDFUrl", System.Data.SqlDbType.VarChar, 1000, objResQd.data.PDFUrl);

                                p.addParameter("@BillRemark", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(Remark));
                                p.addParameter("@CustomerTaxCode", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(TaxCode));
                                p.addParameter("@CustomerAddressPhone", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(CustomerAddressPhone));
                                p.addParameter("@CustomerBankAccount", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(CustomerBankAccount));

                                p.addParameter("@Fpqqlsh", System.Data.SqlDbType.VarChar, 1000, OrderNo);
                                p.addParameter("@OrderNo", System.Data.SqlDbType.VarChar, 1000, OrderNo);

                                p.addParameter("@DzID", System.Data.SqlDbType.BigInt, 0, DzID);
                                p.addParameter("@UserID", System.Data.SqlDbType.BigInt, 8, UserID);

                                code = COSystemLib.DataSource.RunProc("Wygl_APP_Bill_InputSave", p, dt);
                            }
                        }
                        else
                        {
                            throw new Exception(objResQd.message + "[" + objResQd.code + "]" + this.skMessage);
                        }
                    }
                    else if (InvoiceTypeDefault == 14)  //百望企业版
                    {
                        Obtelix.ElecInvoice.InvoiceBaiWangTong BaiWangObj = new Obtelix.ElecInvoice.InvoiceBaiWangTong(TaxCode, CustomerAddressPhone, CustomerBankAccount, Remark,
    "", "", "", this.MobilePhone);
                        if (BillNumBlue != "")
                        {
                            BaiWangObj = new Obtelix.ElecInvoice.InvoiceBaiWangTong(BillNumBlue, BillCodeBlue, TaxCode, CustomerAddressPhone, CustomerBankAccount);
                        }

                        // Channel 14 is the only branch that forwards reasonType, as the last
                        // argument of this post call. Success needs ReturnCode 0 and a non-empty
                        // BillNum.
                        DZFPResponse res = BaiWangObj.PostDZFPBillInfoCxfServerKp(OrderNo, Title, ChargePaymentID, ChargePreID, "", 0, invtype,"",reasonType);
                        if (res.ReturnCode == 0 && COSystemLib.Base.PublicFuction.CNullToStr(res.BillNum) != "")
                        {
                            //红冲的情况下处理
                            if (Remark.Contains("对应正数发票代码"))
                            {
                                try
                                {
                                    if (ChargePaymentID.Length > 0)
                                    {
                                        string[] ChargePaymentIDs = ChargePaymentID.Split(',');
                                        for (int i = 0; i < ChargePaymentIDs.Length; i++)
                                        {
                                            PaymentCorrect(UserID, ChargePaymentIDs[i], Remark, COSystemLib.Base.PublicFuction.CNullToStr(res.BillNum), COSystemLib.Base.PublicFuction.CNullToStr(res.BillCode), this.GetBillType(invtype));
                                        }
                                    }
                                    if (ChargePreID.Length > 0)
                                    {
                                        string[] ChargePreIDs = ChargePreID.Split(',');
                                        for (int i = 0; i < ChargePreIDs.Length; i++)
                                        {
                                            PrePaymentCorrect(UserID, ChargePreIDs[i], Remark, GetBillType(invtype), COSystemLib.Base.PublicFuction.CNullToStr(res.BillNum), COSystemLib.Base.PublicFuction.CNullToStr(res.BillCode));
                                        }
                                    }
                                    this.UpdateCodeJPG(res.BillNum, res.BillCode, GetBillType(invtype), "", COSystemLib.Base.PublicFuction.CNullToStr(res.BillJPGUrl), COSystemLib.Base.PublicFuction.CNullToStr(res.BillJPGUrl), 
                                        Title, Title, qqlsh, OrderNo, TaxNo, BillIdentity);
                                    this.DoCancelFailInfo(DzID);
                                }
                                catch (Exception ex)
                                {
                                    DoFailDzBillInfo(DzID, 0);
                                    code.Code = -100;
                                    code.Summary = ex.Message;
                                }
                            }
                            else
                            {
                                COSystemLib.Base.ParameterList p = new COSystemLib.Base.ParameterList();

                                p.addParameter("@BillNum", System.Data.SqlDbType.VarChar, 1000, res.BillNum);
                                p.addParameter("@BillCode", System.Data.SqlDbType.VarChar, 1000, res.BillCode);
                                p.addParameter("@BillType", System.Data.SqlDbType.VarChar, 10, GetBillType(invtype));
                                p.addParameter("@BillTitle", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(Title));
                                p.addParameter("@ChargePaymentIDs", System.Data.SqlDbType.VarChar, 0, ChargePaymentID);
                                p.addParameter("@ChargePreIDs", System.Data.SqlDbType.VarChar, 0, ChargePreID);
                                p.addParameter("@SessionID", System.Data.SqlDbType.VarChar, 1000, "");

                                p.addParameter("@BillJPGUrl", System.Data.SqlDbType.VarChar, 1000, res.BillJPGUrl);
                                p.addParameter("@BillPDFUrl", System.Data.SqlDbType.VarChar, 1000, res.BillPDFUrl);

                                p.addParameter("@BillRemark", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(Remark));
                                p.addParameter("@CustomerTaxCode", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(TaxCode));
                                p.addParameter("@CustomerAddressPhone", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(CustomerAddressPhone));
                                p.addParameter("@CustomerBankAccount", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(CustomerBankAccount));

                                p.addParameter("@Fpqqlsh", System.Data.SqlDbType.VarChar, 1000, OrderNo);
                                p.addParameter("@OrderNo", System.Data.SqlDbType.VarChar, 1000, OrderNo);
                                // @TaxNo and @Identity are sent as empty strings in this channel,
                                // rather than the record's TaxNo and BillIdentity.
                                p.addParameter("@TaxNo", System.Data.SqlDbType.VarChar, 1000, "");
                                p.addParameter("@Identity", System.Data.SqlDbType.VarChar, 1000, "");

                                p.addParameter("@DzID", System.Data.SqlDbType.BigInt, 0, DzID);
                                p.addParameter("@UserID", System.Data.SqlDbType.BigInt, 8, UserID);

                                code = COSystemLib.DataSource.RunProc("Wygl_APP_Bill_InputSave", p, dt);
                            }
                        }
                        else
                        {
                            throw new Exception(res.ReturnMsg + "[" + res.ReturnCode + "]" + this.skMessage);
                        }
                    }
                    else if (InvoiceTypeDefault == 19) //航天机电【高信股份】
                    {

                        Obtelix.ElecInvoice.InvoiceGX objGX = new Obtelix.ElecInvoice.InvoiceGX(TaxCode, CustomerAddressPhone, CustomerBankAccount, Remark, "", ""
                        , "", "");
                        if (BillNumBlue != "")
                        {
                            objGX = new Obtelix.ElecInvoice.InvoiceGX(BillNumBlue, BillCodeBlue, TaxCode, CustomerAddressPhone, CustomerBankAccount);
                        }

                        // Channel 19 queries through its client like channels 17 and 18. Success
                        // needs "0000" and a non-empty FP_HM, and FPQQLSH becomes the serial on
                        // first success.
                        Obtelix.ElecInvoice.InvoiceGX.GXQueryElectricKpResult objResQd = objGX.QueryElectricKp(ChargePaymentID, ChargePreID, BillIdentity, qqlsh, OrderNo, DzID);

                        if (objResQd.code == "0000" && COSystemLib.Base.PublicFuction.CNullToStr(objResQd.data.FP_HM) != "")
                        {
                            if (qqlsh == "")
                            {
                                qqlsh = objResQd.data.FPQQLSH;
                                this.UpdateFpqqlsh(OrderNo, qqlsh);
                            }
                            //红冲的情况下处理
                            if (Remark.Contains("对应正数发票代码"))
                            {
                                try
                                {
                                    if (ChargePaymentID.Length > 0)
                                    {
                                        string[] ChargePaymentIDs = ChargePaymentID.Split(',');
                                        for (int i = 0; i < ChargePaymentIDs.Length; i++)
                                        {
                                            PaymentCorrect(UserID, ChargePaymentIDs[i], Remark, COSystemLib.Base.PublicFuction.CNullToStr(objResQd.data.FP_HM), COSystemLib.Base.PublicFuction.CNullToStr(objResQd.data.FP_DM), this.GetDZBillType());
                                        }
                                    }
                                    if (ChargePreID.Length > 0)
                                    {
                                        string[] ChargePreIDs = ChargePreID.Split(',');
                                        for (int i = 0; i < ChargePreIDs.Length; i++)
                                        {
                                            PrePaymentCorrect(UserID, ChargePreIDs[i], Remark, GetDZBillType(), COSystemLib.Base.PublicFuction.CNullToStr(objResQd.data.FP_HM), COSystemLib.Base.PublicFuction.CNullToStr(objResQd.data.FP_DM));
                                        }
                                    }
                                    this.UpdateCodeJPG(objResQd.data.FP_HM, objResQd.data.FP_DM, GetDZBillType(), "", COSystemLib.Base.PublicFuction.CNullToStr(objResQd.data.PDF_URL), COSystemLib.Base.PublicFuction.CNullToStr(objResQd.data.PDF_URL),
                                        Title, Title, qqlsh, OrderNo, TaxNo, BillIdentity);
                                    this.DoCancelFailInfo(DzID);
                                }
                                catch (Exception ex)
                                {
                                    DoFailDzBillInfo(DzID, 0);
                                    code.Code = -100;
                                    code.Summary = ex.Message;
                                }
                            }
                            else
                            {
                                COSystemLib.Base.ParameterList p = new COSystemLib.Base.ParameterList();

                                p.addParameter("@BillNum", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(objResQd.data.FP_HM));
                                p.addParameter("@BillCode", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(objResQd.data.FP_DM));
                                // The saved bill type is GetBillType(1), while the corrections
                                // above use GetDZBillType; PDF_URL fills both links.
                                p.addParameter("@BillType", System.Data.SqlDbType.VarChar, 10, COSystemLib.Base.PublicFuction.CNullToStr(GetBillType(1)));
                                p.addParameter("@BillTitle", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(Title));
                                p.addParameter("@ChargePaymentIDs", System.Data.SqlDbType.VarChar, 0, ChargePaymentID);
                                p.addParameter("@ChargePreIDs", System.Data.SqlDbType.VarChar, 0, ChargePreID);
                                p.addParameter("@SessionID", System.Data.SqlDbType.VarChar, 1000, "");
                                p.addParameter("@BillJPGUrl", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(objResQd.data.PDF_URL));
                                p.addParameter("@BillPDFUrl", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(objResQd.data.PDF_URL));

                                p.addParameter("@BillRemark", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(Remark));
                                p.addParameter("@CustomerTaxCode", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(TaxCode));
                                p.addParameter("@CustomerAddressPhone", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(CustomerAddressPhone));
                                p.addParameter("@CustomerBankAccount", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(CustomerBankAccount));

                                p.addParameter("@Fpqqlsh", System.Data.SqlDbType.VarChar, 1000, OrderNo);
                                p.addParameter("@OrderNo", System.Data.SqlDbType.VarChar, 1000, OrderNo);

                                p.addParameter("@DzID", System.Data.SqlDbType.BigInt, 0, DzID);
                                p.addParameter("@UserID", System.Data.SqlDbType.BigInt, 8, UserID);

                                code = COSystemLib.DataSource.RunProc("Wygl_APP_Bill_InputSave", p, dt);
                            }
                        }
                        else
                        {
                            throw new Exception(objResQd.message + "[" + objResQd.code + "]" + this.skMessage);
                        }
                    }
                    else if (InvoiceTypeDefault == 20)  //诺诺开票（全电二次开发）
                    {
                        Obtelix.ElecInvoice.InvoiceNuonuoBillingNew NuonuoObj = new Obtelix.ElecInvoice.InvoiceNuonuoBillingNew(TaxCode, CustomerAddressPhone, CustomerBankAccount, Remark,
                            "", "", "", "");
                        if (BillNumBlue != "")
                        {
                            NuonuoObj = new Obtelix.ElecInvoice.InvoiceNuonuoBillingNew(BillNumBlue, BillCodeBlue, TaxCode, CustomerAddressPhone, CustomerBankAccount);
                        }
                        Obtelix.ElecInvoice.NNQueryElectricKpResult objResQd = NuonuoObj.QueryElectricKp(ChargePaymentID, ChargePreID, BillIdentity, qqlsh, OrderNo, DzID);
                        // Channel 20 judges success by code "E0000" together with result[0].status
                        // equal to "2", not by an invoice number. Example: "E0000" with status "2"
                        // saves; "E0000" with status "1" throws statusMsg and failCause; any other
                        // code throws describe.
                        if (objResQd.code == "E0000" && COSystemLib.Base.PublicFuction.CNullToStr(objResQd.result[0].status) == "2")
                        {
                            if (qqlsh == "")
                            {
                                qqlsh = objResQd.result[0].serialNo;
                                this.UpdateFpqqlsh(OrderNo, qqlsh);
                            }
                            //红冲的情况下处理
                            if (Remark.Contains("对应正数发票代码"))
                            {
                                try
                                {
                                    if (ChargePaymentID.Length > 0)
                                    {
                                        string[] ChargePaymentIDs = ChargePaymentID.Split(',');
                                        for (int i = 0; i < ChargePaymentIDs.Length; i++)
                                        {
                                            PaymentCorrect(UserID, ChargePaymentIDs[i], Remark, COSystemLib.Base.PublicFuction.CNullToStr(objResQd.result[0].invoiceNo), COSystemLib.Base.PublicFuction.CNullToStr(objResQd.result[0].invoiceCode), this.GetBillType(invtype));
                                        }
                                    }
                                    if (ChargePreID.Length > 0)
                                    {
                                        string[] ChargePreIDs = ChargePreID.Split(',');
                                        for (int i = 0; i < ChargePreIDs.Length; i++)
                                        {
                                            PrePaymentCorrect(UserID, ChargePreIDs[i], Remark, GetBillType(invtype), COSystemLib.Base.PublicFuction.CNullToStr(objResQd.result[0].invoiceNo), COSystemLib.Base.PublicFuction.CNullToStr(objResQd.result[0].invoiceCode));
                                        }
                                    }
                                    this.UpdateCodeJPG(objResQd.result[0].invoiceNo, objResQd.result[0].invoiceCode, GetBillType(invtype), "", COSystemLib.Base.PublicFuction.CNullToStr(objResQd.result[0].pdfUrl), COSystemLib.Base.PublicFuction.CNullToStr(objResQd.result[0].pdfUrl),
                                        Title, Title, qqlsh, OrderNo, TaxNo, BillIdentity);
                                    this.DoCancelFailInfo(DzID);
                                }
                                catch (Exception ex)
                                {
                                    DoFailDzBillInfo(DzID, 0);
                                    code.Code = -100;
                                    code.Summary = ex.Message;
                                }
                            }
                            else
                            {
                                COSystemLib.Base.ParameterList p = new COSystemLib.Base.ParameterList();

                                p.addParameter("@BillNum", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(objResQd.result[0].invoiceNo));
                                p.addParameter("@BillCode", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(objResQd.result[0].invoiceCode));
                                p.addParameter("@BillType", System.Data.SqlDbType.VarChar, 10, COSystemLib.Base.PublicFuction.CNullToStr(GetBillType(invtype)));
                                p.addParameter("@BillTitle", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(Title));
                                p.addParameter("@ChargePaymentIDs", System.Data.SqlDbType.VarChar, 0, ChargePaymentID);
                                p.addParameter("@ChargePreIDs", System.Data.SqlDbType.VarChar, 0, ChargePreID);
                                p.addParameter("@SessionID", System.Data.SqlDbType.VarChar, 1000, "");
                                p.addParameter("@BillJPGUrl", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(objResQd.result[0].pictureUrl));
                                p.addParameter("@BillPDFUrl", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(objResQd.result[0].pdfUrl));

                                p.addParameter("@BillRemark", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(Remark));
                                p.addParameter("@CustomerTaxCode", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(TaxCode));
                                p.addParameter("@CustomerAddressPhone", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(CustomerAddressPhone));
                                p.addParameter("@CustomerBankAccount", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(CustomerBankAccount));

                                p.addParameter("@Fpqqlsh", System.Data.SqlDbType.VarChar, 1000, OrderNo);
                                p.addParameter("@OrderNo", System.Data.SqlDbType.VarChar, 1000, OrderNo);

                                p.addParameter("@DzID", System.Data.SqlDbType.BigInt, 0, DzID);
                                p.addParameter("@UserID", System.Data.SqlDbType.BigInt, 8, UserID);
                                // The issue date is converted from result[0].invoiceDate with
                                // TimestampToDate, as channel 3 does with c_kprq.
                                p.addParameter("@Kprq", System.Data.SqlDbType.VarChar, 20, TimestampToDate(objResQd.result[0].invoiceDate));

                                code = COSystemLib.DataSource.RunProc("Wygl_APP_Bill_InputSave", p, dt);
                            }
                        }
                        else
                        {
                            // Only an "E0000" reply is read for per-invoice fields; other codes
                            // use the top-level describe text plus skMessage.
                            if (objResQd.code == "E0000")
                            {
                                throw new Exception(objResQd.result[0].statusMsg + "[" + objResQd.result[0].failCause + "]" + this.skMessage);
                            }
                            else
                            {
                                throw new Exception(objResQd.describe + this.skMessage);
                            }
                            
                        }
                    }
                    else if (InvoiceTypeDefault == 21)  //恒希全电二次开发
                    {
                        
                        Obtelix.ElecInvoice.InvoiceHXBillingNew NuonuoObj = new Obtelix.ElecInvoice.InvoiceHXBillingNew(TaxCode, CustomerAddressPhone, CustomerBankAccount, Remark,
                            "", "", "", "");
                        if (BillNumBlue != "")
                        {
                            NuonuoObj = new Obtelix.ElecInvoice.InvoiceHXBillingNew(BillNumBlue, BillCodeBlue, TaxCode, CustomerAddressPhone, CustomerBankAccount);
                        }
                        Obtelix.ElecInvoice.InvoiceHXBillingNew.HXQueryElectricKpResult objResQd = NuonuoObj.QueryElectricKp(ChargePaymentID, ChargePreID, BillIdentity, qqlsh, OrderNo, DzID);
                        // Channel 21 queries with the same argument set as channel 17. Success
                        // needs code "200" and an invoiceNumber in data[0], and orderNo becomes
                        // the serial on first success.
                        if (objResQd.code == "200" && COSystemLib.Base.PublicFuction.CNullToStr(objResQd.data[0].invoiceNumber) != "")
                        {
                            if (qqlsh == "")
                            {
                                qqlsh = objResQd.data[0].orderNo;
                                this.UpdateFpqqlsh(OrderNo, qqlsh);
                            }
                            //红冲的情况下处理
                            if (Remark.Contains("对应正数发票代码"))
                            {
                                try
                                {
                                    if (ChargePaymentID.Length > 0)
                                    {
                                        string[] ChargePaymentIDs = ChargePaymentID.Split(',');
                                        for (int i = 0; i < ChargePaymentIDs.Length; i++)
                                        {
                                            PaymentCorrect(UserID, ChargePaymentIDs[i], Remark, COSystemLib.Base.PublicFuction.CNullToStr(objResQd.data[0].invoiceNumber), COSystemLib.Base.PublicFuction.CNullToStr(objResQd.data[0].invoiceCode), this.GetBillType(invtype));
                                        }
                                    }
                                    if (ChargePreID.Length > 0)
                                    {
                                        string[] ChargePreIDs = ChargePreID.Split(',');
                                        for (int i = 0; i < ChargePreIDs.Length; i++)
                                        {
                                            PrePaymentCorrect(UserID, ChargePreIDs[i], Remark, GetBillType(invtype), COSystemLib.Base.PublicFuction.CNullToStr(objResQd.data[0].invoiceNumber), COSystemLib.Base.PublicFuction.CNullToStr(objResQd.data[0].invoiceCode));
                                        }
                                    }
                                    this.UpdateCodeJPG(objResQd.data[0].invoiceNumber, objResQd.data[0].invoiceCode, GetBillType(invtype), "", COSystemLib.Base.PublicFuction.CNullToStr(objResQd.data[0].pdfUrl), COSystemLib.Base.PublicFuction.CNullToStr(objResQd.data[0].pdfUrl),
                                        Title, Title, qqlsh, OrderNo, TaxNo, BillIdentity);
                                    this.DoCancelFailInfo(DzID);
                                }
                                catch (Exception ex)
                                {
                                    DoFailDzBillInfo(DzID, 0);
                                    code.Code = -100;
                                    code.Summary = ex.Message;
                                }
                            }
                            else
                            {
                                COSystemLib.Base.ParameterList p = new COSystemLib.Base.ParameterList();

                                p.addParameter("@BillNum", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(objResQd.data[0].invoiceNumber));
                                p.addParameter("@BillCode", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(objResQd.data[0].invoiceCode));
                                p.addParameter("@BillType", System.Data.SqlDbType.VarChar, 10, COSystemLib.Base.PublicFuction.CNullToStr(GetBillType(invtype)));
                                p.addParameter("@BillTitle", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(Title));
                                p.addParameter("@ChargePaymentIDs", System.Data.SqlDbType.VarChar, 0, ChargePaymentID);
                                p.addParameter("@ChargePreIDs", System.Data.SqlDbType.VarChar, 0, ChargePreID);
                                p.addParameter("@SessionID", System.Data.SqlDbType.VarChar, 1000, "");
                                p.addParameter("@BillJPGUrl", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(objResQd.data[0].pdfUrl));
                                p.addParameter("@BillPDFUrl", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(objResQd.data[0].pdfUrl));

                                p.addParameter("@BillRemark", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(Remark));
                                p.addParameter("@CustomerTaxCode", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(TaxCode));
                                p.addParameter("@CustomerAddressPhone", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(CustomerAddressPhone));
                                p.addParameter("@CustomerBankAccount", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(CustomerBankAccount));

                                p.addParameter("@Fpqqlsh", System.Data.SqlDbType.VarChar, 1000, OrderNo);
                                p.addParameter("@OrderNo", System.Data.SqlDbType.VarChar, 1000, OrderNo);

                                p.addParameter("@DzID", System.Data.SqlDbType.BigInt, 0, DzID);
                                p.addParameter("@UserID", System.Data.SqlDbType.BigInt, 8, UserID);

                                code = COSystemLib.DataSource.RunProc("Wygl_APP_Bill_InputSave", p, dt);
                            }
                        }
                        else
                        {
                            // When the code is "200", failure is split by data[0].status: 0 throws
                            // a fixed message, 2 throws the provider's errorMessage, and any other
                            // status throws message with skMessage. Any other code also throws
                            // message with skMessage. The && tests the code first, so data[0] is
                            // read only for "200".
                            if (objResQd.code == "200" && objResQd.data[0].status == 0)
                            {
                                throw new Exception("[开票中，请确认税控中开具成功后再到待开票查询中获取]");
                            }
                            else if (objResQd.code == "200" && objResQd.data[0].status == 2)
                            {
                                throw new Exception(objResQd.message + "[" + objResQd.data[0].errorMessage + "]" + this.skMessage);
                            }
                            throw new Exception(objResQd.message + this.skMessage);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception from the branches lands here, including the ones they throw on
                // purpose: Code becomes -100 and Summary the message. A code already set by a save
                // is overwritten if something after it throws, as the company 2 calls in channel 3
                // could.
                code.Code = -100;
                code.Summary = ex.Message;
            }
            // The returned object is either the one created at the start (100, or -100 with a
            // Summary) or the one a RunProc call returned, possibly with Summary rewritten from
            // its result table.
            return code;
        }
    }
}
