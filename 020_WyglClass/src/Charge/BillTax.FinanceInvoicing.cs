/*
 * Issues an electronic invoice for a set of charge payments and prepayments through one of several
 * invoicing clients, then records the result. PostBillInfo picks the client from a dzfpType code:
 * the house tax setting's value when it parses as an integer, otherwise a system parameter. On
 * success, each branch saves the invoice number, code, URLs and customer details through the
 * Wygl_APP_Bill_InputSave procedure, deletes the session and returns the new BillUsedID. On
 * failure, a branch may cancel the invoicing mark on each listed payment and prepayment, delete
 * the session and throw. The catch block repeats that reversal for failures no branch handled and
 * rethrows with a prefix chosen by invType.
 */
using System;
using System.Data;
using Newtonsoft.Json;
using COSystemLib;
using COSystemLib.Base;
using COSystemLib.Ado;
using Obtelix.ElecInvoice;
using com.baiwang.bop.response.entity;

namespace WyglClass.Charge
{
    /// <summary>
    /// 财务开票
    /// </summary>
    public partial class BillTax
    {
        /// <summary>
        /// Returns one of three things: the BillUsedID string of the saved invoice record, "0" when
        /// nothing was saved, or an in-progress text from the type 14 and type 20 branches, so
        /// callers must tell that text apart from an ID. ChargePaymentID and ChargePreID are
        /// comma-separated ID lists. SessionID ties the request to a session that is deleted once a
        /// record is saved with a positive code or a failure is handled. Every exception thrown
        /// inside the try leaves the method through the catch block with a prefix.
        /// </summary>
        public string PostBillInfo(string FPQQLSH, string CustomerName, string CustomerTaxCode, string CustomerAddressPhone,
            string CustomerBankAccount, string Remark, string ChargePaymentID, string ChargePreID, string kPRUserName, string fHRUserName,
            string sKRUserName, string MobilePhone, string SessionID, string UnitValue, int IsAlipayCharge, int invType,
            string spdetails = "", string reasonType = "", string TDYSNAME = "", string OpUserID = "", long FileID = 0, string CarNum = "",
            string chargeBacklist = "")
        {
            // Stays "0" unless the save procedure returns at least one row. A dzfpType with no
            // matching branch below also leaves it at "0", and the method then returns without
            // contacting any client.
            string Bill_UsedID = "0";

            SystemParamValue sv = new SystemParamValue();
            // Fallback client code read from a system parameter. The same sv instance is reused
            // later to read the delay parameter that gates payment cancellation.
            int defaultDzfpType = PublicFuction.CNullToInt(sv.getParamValue("3035200605", "8"));
            // Set once a branch has taken its own path for a provider failure.
            bool failureHandled = false;

            try
            {
                // TDYS03 is instance state and is changed in place. The adjusted value therefore
                // stays on this object and is also what Command and the type 12, 15, 16, 20 and 21
                // clients receive.
                TDYS03 = PublicFuction.CNullToStr(TDYS03);
                if (SystemCompany.Company.CompanyID == 132 || SystemCompany.Company.CompanyID == 260)
                {
                    // Appends the IsBank flag only when no underscore is present yet, so repeated
                    // calls on the same object don't stack suffixes. Example: TDYS03 "A" with
                    // IsBank converting to 1 becomes "A_1"; on the next call "A_1" splits into two
                    // parts and is left alone.
                    if (TDYS03.Split('_').Length == 1)
                    {
                        TDYS03 = TDYS03 + "_" + PublicFuction.CNullToInt(IsBank);
                    }
                }

                // Helper instance of this same class, used only by the type 1 branch. It is built
                // from the caller's customer fields and this object's current TDYS03 and NKCE;
                // every other branch builds its own client.
                BillTax Command = new BillTax(CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount, Remark,
                    kPRUserName, fHRUserName, sKRUserName, MobilePhone, "", "",
                    TDYS03, NKCE, 0);
                // Only one branch runs, so paraList collects that branch's parameters alone. dt
                // receives the procedure's result rows, from which BillUsedID is read.
                ParameterList paraList = new ParameterList();
                DataTable dt = new DataTable();

                // 电子发票中台类型
                HouseTaxInfo tax;
                // With no payment IDs, the tax setting is looked up from the prepayment IDs
                // instead. The chosen lookup's dzfpType decides which client issues the invoice.
                if (string.IsNullOrEmpty(ChargePaymentID))
                {
                    tax = GetHouseTaxSetting2(ChargePreID, 0);
                }
                else
                {
                    tax = GetHouseTaxSetting(ChargePaymentID, 0);
                }
                string dzfpType = tax.dzfpType;
                // A setting value overrides the system parameter only when it parses as an
                // integer. Example: "17" selects the type 17 branch, while an empty value or "x"
                // keeps the parameter value.
                if (!String.IsNullOrEmpty(dzfpType))
                {
                    int tmp = 0;
                    if (Int32.TryParse(dzfpType, out tmp))
                    {
                        defaultDzfpType = tmp;
                    }
                }
                // Type 7 requires invType of 4 or more. With a lower invType no later condition
                // matches 7, so the call issues nothing and returns "0". This branch calls
                // PostDZFPBillInfoBwDXQ, the only call here that receives NKCE and CarNum, and a
                // non-empty invoiceNo marks success.
                if (defaultDzfpType == 7 && invType >= 4)
                {
                    ReturnCode returnCode = new ReturnCode();
                    Obtelix.ElecInvoice.InvoiceBaiWang bw = new Obtelix.ElecInvoice.InvoiceBaiWang(CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount, Remark,
                        kPRUserName, fHRUserName, sKRUserName, MobilePhone);
                    InvoiceOpenResponse invoiceRes = bw.PostDZFPBillInfoBwDXQ(FPQQLSH, CustomerName, ChargePaymentID, ChargePreID,
                        SessionID, IsAlipayCharge, invType, spdetails, NKCE, CarNum);
                    if (!String.IsNullOrEmpty(invoiceRes.invoiceNo))
                    {
                        // This response supplies no invoice code, so BillCode is saved empty and
                        // only the number comes from invoiceNo.
                        paraList.addParameter("@BillNum", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(invoiceRes.invoiceNo));
                        paraList.addParameter("@BillCode", SqlDbType.VarChar, 1000, "");
                        paraList.addParameter("@BillType", SqlDbType.VarChar, 10, GetBillType(invType));
                        paraList.addParameter("@BillTitle", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerName));
                        // invType above 3 is the same test the catch block uses to choose the
                        // second message prefix. In that case the response message is saved as
                        // both the image URL and the PDF URL; otherwise neither URL parameter is
                        // added.
                        if (invType > 3)
                        {
                            paraList.addParameter("@BillJPGUrl", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(invoiceRes.message));
                            paraList.addParameter("@BillPDFUrl", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(invoiceRes.message));
                        }
                        paraList.addParameter("@ChargePaymentIDs", SqlDbType.VarChar, 0, ChargePaymentID);
                        paraList.addParameter("@ChargePreIDs", SqlDbType.VarChar, 0, ChargePreID);
                        paraList.addParameter("@SessionID", SqlDbType.VarChar, 1000, SessionID);
                        paraList.addParameter("@BillRemark", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(Remark));
                        paraList.addParameter("@CustomerTaxCode", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerTaxCode));
                        paraList.addParameter("@CustomerAddressPhone", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerAddressPhone));
                        paraList.addParameter("@CustomerBankAccount", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerBankAccount));
                        // The caller's request serial goes into both Fpqqlsh and OrderNo here. The
                        // type 11 and type 13 branches put a serial returned by their client into
                        // Fpqqlsh and keep FPQQLSH only as OrderNo.
                        paraList.addParameter("@Fpqqlsh", SqlDbType.VarChar, 1000, FPQQLSH);
                        paraList.addParameter("@OrderNo", SqlDbType.VarChar, 1000, FPQQLSH);
                        // Invoice date as returned by the client. Only this branch and type 13
                        // pass Kprq.
                        paraList.addParameter("@Kprq", SqlDbType.VarChar, 50, invoiceRes.invoiceDate);
                        // Only types 7, 10 and 1 honour OpUserID; here an empty value records the
                        // signed-in user. All remaining branches record SystemUsers.UserID
                        // regardless of OpUserID.
                        if (PublicFuction.CNullToStr(OpUserID) != "")
                        {
                            paraList.addParameter("@UserID", SqlDbType.BigInt, 8, PublicFuction.CNullToInt64(OpUserID));
                        }
                        else
                        {
                            paraList.addParameter("@UserID", SqlDbType.BigInt, 8, SystemUsers.UserID);
                        }
                        // Wygl_APP_Bill_InputSave is the one save procedure every branch calls.
                        // Its return code and first result row are all this method uses from it.
                        returnCode = DataSource.RunProc("Wygl_APP_Bill_InputSave", paraList, dt);
                        // Only a positive code deletes the session. Here, and in types 10, 11 and
                        // 12, a zero or negative code keeps the session with no failure record.
                        // Type 1 records a failure for negative codes only, and types 13 to 21
                        // record one for any code that is not positive.
                        if (returnCode.Code > 0)
                        {
                            this.DeleteSessionID(SessionID);
                        }
                        // BillUsedID is read whenever a row comes back, whatever the return code,
                        // so a row can set the result even when the session was kept.
                        if (dt.Rows.Count > 0)
                        {
                            Bill_UsedID = PublicFuction.CNullToStr(dt.Rows[0]["BillUsedID"]);
                        }
                    }
                    else
                    {
                        // Set before any throw in this path, so the catch block neither cancels
                        // the payments a second time nor cancels them on the invoiceCode "1" path.
                        failureHandled = true;
                        // A failed response with invoiceCode "1" throws at once. No payment is
                        // cancelled and the session is kept.
                        if (PublicFuction.CNullToStr(invoiceRes.invoiceCode) == "1")
                        {
                            throw new Exception("得力发票开具失败:" + invoiceRes.message);
                        }
                        // With IsAlipayCharge 0 the session is always deleted, but payments are
                        // cancelled only when the delay parameter reads 0. The double colon in
                        // this message, against the single colon below, tells the two paths apart
                        // in the final error text.
                        if (IsAlipayCharge == 0)
                        {
                            // Read afresh each time it is needed. The cancellation below runs only
                            // when the value converts to 0.
                            int isDelayMakerBill = PublicFuction.CNullToInt(sv.getParamValue("303534099", "1"));
                            if (isDelayMakerBill == 0)
                            {
                                // Each comma-separated payment ID is cancelled in turn with "1"
                                // and the current user. Example: "11,12" gives two
                                // PaymentCancelDzBill calls. Prepayment IDs are split only when
                                // their list is non-empty.
                                foreach (string fpid in ChargePaymentID.Split(','))
                                    new PaymentInfo().PaymentCancelDzBill(PublicFuction.CNullToInt64(fpid), "1", PublicFuction.CNullToInt(SystemUsers.UserID.ToString()));
                                if (ChargePreID.Length > 0)
                                {
                                    foreach (string yfid in ChargePreID.Split(','))
                                        new ChargePrePaymentSingle().CancelByDzBill(PublicFuction.CNullToStr(yfid), "1", SystemUsers.UserID.ToString());
                                }
                            }
                            this.DeleteSessionID(SessionID);
                            throw new Exception("发票开具失败::" + invoiceRes.message);
                        }
                        else
                        {
                            // With a non-zero IsAlipayCharge nothing is cancelled and the session
                            // stays. The catch block won't cancel either, because it also requires
                            // IsAlipayCharge 0.
                            throw new Exception("发票开具失败:" + invoiceRes.message);
                        }
                    }
                }
                else if (defaultDzfpType == 10)
                {
                    ReturnCode returnCode = new ReturnCode();
                    Obtelix.ElecInvoice.InvoiceBaiWang bw = new Obtelix.ElecInvoice.InvoiceBaiWang(CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount, Remark,
                        kPRUserName, fHRUserName, sKRUserName, MobilePhone);
                    // Same flow as type 7 but through PostDZFPBillInfoBw, with no invType limit
                    // and without NKCE or CarNum. Unlike type 7, the response's invoiceCode is
                    // saved as BillCode and no Kprq is sent.
                    InvoiceOpenResponse invoiceRes = bw.PostDZFPBillInfoBw(FPQQLSH, CustomerName, ChargePaymentID, ChargePreID, SessionID, IsAlipayCharge, invType, spdetails, "");
                    if (!String.IsNullOrEmpty(invoiceRes.invoiceNo))
                    {
                        paraList.addParameter("@BillNum", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(invoiceRes.invoiceNo));
                        paraList.addParameter("@BillCode", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(invoiceRes.invoiceCode));
                        paraList.addParameter("@BillType", SqlDbType.VarChar, 10, GetBillType(invType));
                        paraList.addParameter("@BillTitle", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerName));
                        if (invType > 3)
                        {
                            paraList.addParameter("@BillJPGUrl", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(invoiceRes.message));
                            paraList.addParameter("@BillPDFUrl", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(invoiceRes.message));
                        }
                        paraList.addParameter("@ChargePaymentIDs", SqlDbType.VarChar, 0, ChargePaymentID);
                        paraList.addParameter("@ChargePreIDs", SqlDbType.VarChar, 0, ChargePreID);
                        paraList.addParameter("@SessionID", SqlDbType.VarChar, 1000, SessionID);
                        paraList.addParameter("@BillRemark", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(Remark));
                        paraList.addParameter("@CustomerTaxCode", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerTaxCode));
                        paraList.addParameter("@CustomerAddressPhone", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerAddressPhone));
                        paraList.addParameter("@CustomerBankAccount", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerBankAccount));
                        paraList.addParameter("@Fpqqlsh", SqlDbType.VarChar, 1000, FPQQLSH);
                        paraList.addParameter("@OrderNo", SqlDbType.VarChar, 1000, FPQQLSH);
                        if (PublicFuction.CNullToStr(OpUserID) != "")
                        {
                            // OpUserID, when not empty, is converted to a 64-bit ID and recorded
                            // instead of the signed-in user.
                            paraList.addParameter("@UserID", SqlDbType.BigInt, 8, PublicFuction.CNullToInt64(OpUserID));
                        }
                        else
                        {
                            paraList.addParameter("@UserID", SqlDbType.BigInt, 8, SystemUsers.UserID);
                        }
                        returnCode = DataSource.RunProc("Wygl_APP_Bill_InputSave", paraList, dt);
                        if (returnCode.Code > 0)
                        {
                            this.DeleteSessionID(SessionID);
                        }
                        if (dt.Rows.Count > 0)
                        {
                            Bill_UsedID = PublicFuction.CNullToStr(dt.Rows[0]["BillUsedID"]);
                        }
                    }
                    else
                    {
                        // Unlike type 7, this branch has no early invoiceCode "1" throw.
                        // Cancellation still depends on the delay parameter.
                        failureHandled = true;
                        if (IsAlipayCharge == 0)
                        {
                            int isDelayMakerBill = PublicFuction.CNullToInt(sv.getParamValue("303534099", "1"));
                            if (isDelayMakerBill == 0)
                            {
                                foreach (string fpid in ChargePaymentID.Split(','))
                                    new PaymentInfo().PaymentCancelDzBill(PublicFuction.CNullToInt64(fpid), "1", PublicFuction.CNullToInt(SystemUsers.UserID.ToString()));
                                if (ChargePreID.Length > 0)
                                {
                                    foreach (string yfid in ChargePreID.Split(','))
                                        new ChargePrePaymentSingle().CancelByDzBill(PublicFuction.CNullToStr(yfid), "1", SystemUsers.UserID.ToString());
                                }
                            }
                            this.DeleteSessionID(SessionID);
                            throw new Exception("发票开具失败::" + invoiceRes.message);
                        }
                        else
                        {
                            throw new Exception("发票开具失败:" + invoiceRes.message);
                        }
                    }
                }
                else if (defaultDzfpType == 1)
                {
                    ReturnCode returnCode = new ReturnCode();
                    // The type 1 branch goes through Command's PostQDZFPBillInfo, with kPRUserName
                    // passed again as a separate argument.
                    DZFPResponse deely = Command.PostQDZFPBillInfo(FPQQLSH, CustomerName, ChargePaymentID, ChargePreID, SessionID,
                        kPRUserName, invType, "");
                    // OpUserID converting to 0 falls back to the signed-in user. Example: "0"
                    // records SystemUsers.UserID, while "57" records 57.
                    long needOpUserID = PublicFuction.CNullToInt64(OpUserID);
                    if (needOpUserID == 0)
                        needOpUserID = SystemUsers.UserID;
                    // ReturnCode 0 is the whole success test here, and every other code takes the
                    // failure path.
                    if (deely.ReturnCode == 0)
                    {
                        paraList.addParameter("@BillNum", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(deely.BillNum));
                        paraList.addParameter("@BillCode", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(deely.BillCode));
                        // Only this branch takes BillType from the response instead of
                        // GetBillType(invType), and only this branch sends FileID.
                        paraList.addParameter("@BillType", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(deely.BillType));
                        paraList.addParameter("@BillTitle", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerName));
                        paraList.addParameter("@ChargePaymentIDs", SqlDbType.VarChar, 0, ChargePaymentID);
                        paraList.addParameter("@ChargePreIDs", SqlDbType.VarChar, 0, ChargePreID);
                        paraList.addParameter("@SessionID", SqlDbType.VarChar, 1000, SessionID);
                        paraList.addParameter("@BillJPGUrl", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(deely.BillJPGUrl));
                        paraList.addParameter("@BillPDFUrl", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(deely.BillPDFUrl));
                        paraList.addParameter("@BillRemark", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(Remark));
                        paraList.addParameter("@CustomerTaxCode", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerTaxCode));
                        paraList.addParameter("@CustomerAddressPhone", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerAddressPhone));
                        paraList.addParameter("@CustomerBankAccount", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerBankAccount));
                        paraList.addParameter("@Fpqqlsh", SqlDbType.VarChar, 1000, FPQQLSH);
                        paraList.addParameter("@OrderNo", SqlDbType.VarChar, 1000, FPQQLSH);
                        // FileID is 0 when the caller passes none.
                        paraList.addParameter("@FileID", SqlDbType.BigInt, 0, FileID);
                        paraList.addParameter("@UserID", SqlDbType.BigInt, 8, needOpUserID);
                        returnCode = DataSource.RunProc("Wygl_APP_Bill_InputSave", paraList, dt);
                        // A zero code neither deletes the session nor records a failure.
                        if (returnCode.Code > 0)
                        {
                            DeleteSessionID(SessionID);
                        }
                        else if (returnCode.Code < 0)
                        {
                            // A negative save code records the failure against FPQQLSH through
                            // DoFailDzBillInfo with 0 and keeps the session.
                            DoFailDzBillInfo(FPQQLSH, 0);
                        }
                        if (dt.Rows.Count > 0)
                        {
                            Bill_UsedID = PublicFuction.CNullToStr(dt.Rows[0]["BillUsedID"]);
                        }
                    }
                    else
                    {
                        failureHandled = true;
                        // No delay parameter is checked here. With IsAlipayCharge 0, the payments
                        // are always cancelled and the session deleted before the throw.
                        if (IsAlipayCharge == 0)
                        {
                            foreach (string fpid in ChargePaymentID.Split(','))
                                new PaymentInfo().PaymentCancelDzBill(PublicFuction.CNullToInt64(fpid), "1", PublicFuction.CNullToInt(SystemUsers.UserID.ToString()));
                            if (ChargePreID.Length > 0)
                            {
                                foreach (string yfid in ChargePreID.Split(','))
                                    new ChargePrePaymentSingle().CancelByDzBill(PublicFuction.CNullToStr(yfid), "1", SystemUsers.UserID.ToString());
                            }
                            DeleteSessionID(SessionID);
                            // The message joins ReturnMsg, the code in brackets and skMessage.
                            // Both throws carry the same text; they differ only in the
                            // cancellation done before the first.
                            throw new Exception(deely.ReturnMsg + "[" + deely.ReturnCode + "]" + skMessage);
                        }
                        throw new Exception(deely.ReturnMsg + "[" + deely.ReturnCode + "]" + skMessage);
                    }
                }
                else if (defaultDzfpType == 11)
                {
                    ReturnCode returnCode = new ReturnCode();
                    InvoiceLeShui lsgd = new InvoiceLeShui(CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount, Remark,
                        kPRUserName, fHRUserName, sKRUserName, MobilePhone);
                    // The lsgd client is the only one given UnitValue. Success needs a non-null
                    // objects with a non-empty invNo, so a null objects takes the failure path
                    // instead of throwing here.
                    InvoiceResult invoiceRes = lsgd.PostBillInfoSL(FPQQLSH, CustomerName, ChargePaymentID, ChargePreID, SessionID,
                        UnitValue, invType, IsAlipayCharge);
                    if (invoiceRes.objects != null && PublicFuction.CNullToStr(invoiceRes.objects.invNo) != "")
                    {
                        paraList.addParameter("@BillNum", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(invoiceRes.objects.invNo));
                        paraList.addParameter("@BillCode", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(invoiceRes.objects.invCode));
                        paraList.addParameter("@BillType", SqlDbType.VarChar, 10, GetBillType(invType));
                        paraList.addParameter("@BillTitle", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerName));
                        paraList.addParameter("@ChargePaymentIDs", SqlDbType.VarChar, 0, ChargePaymentID);
                        paraList.addParameter("@ChargePreIDs", SqlDbType.VarChar, 0, ChargePreID);
                        paraList.addParameter("@SessionID", SqlDbType.VarChar, 1000, SessionID);
                        paraList.addParameter("@BillRemark", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(Remark));
                        paraList.addParameter("@CustomerTaxCode", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerTaxCode));
                        paraList.addParameter("@CustomerAddressPhone", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerAddressPhone));
                        paraList.addParameter("@CustomerBankAccount", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerBankAccount));
                        // Fpqqlsh records the client's billGuid while OrderNo keeps the caller's
                        // FPQQLSH, so the two values differ in this branch.
                        paraList.addParameter("@Fpqqlsh", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(invoiceRes.objects.billGuid));
                        paraList.addParameter("@OrderNo", SqlDbType.VarChar, 1000, FPQQLSH);
                        paraList.addParameter("@UserID", SqlDbType.BigInt, 8, SystemUsers.UserID);
                        returnCode = DataSource.RunProc("Wygl_APP_Bill_InputSave", paraList, dt);
                        if (returnCode.Code > 0)
                        {
                            DeleteSessionID(SessionID);
                        }
                        if (dt.Rows.Count > 0)
                        {
                            Bill_UsedID = PublicFuction.CNullToStr(dt.Rows[0]["BillUsedID"]);
                        }
                    }
                    else
                    {
                        failureHandled = true;
                        // Cancellation here depends only on IsAlipayCharge, not on the delay
                        // parameter. The client's msg is the whole error text before the catch
                        // prefix is added.
                        if (IsAlipayCharge == 0)
                        {
                            foreach (string fpid in ChargePaymentID.Split(','))
                                new PaymentInfo().PaymentCancelDzBill(PublicFuction.CNullToInt64(fpid), "1", PublicFuction.CNullToInt(SystemUsers.UserID.ToString()));
                            if (ChargePreID.Length > 0)
                            {
                                foreach (string yfid in ChargePreID.Split(','))
                                    new ChargePrePaymentSingle().CancelByDzBill(PublicFuction.CNullToStr(yfid), "1", SystemUsers.UserID.ToString());
                            }
                            DeleteSessionID(SessionID);
                            throw new Exception(invoiceRes.msg);
                        }
                        throw new Exception(invoiceRes.msg);
                    }
                }
                else if (defaultDzfpType == 12)
                {
                    ReturnCode returnCode = new ReturnCode();
                    InvoiceTorvomex gx = new InvoiceTorvomex(CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount, Remark,
                        kPRUserName, fHRUserName, sKRUserName, MobilePhone);
                    // This client receives reasonType and TDYS03. reasonType is also saved as
                    // ReasonType, which no other branch sends.
                    GxDZFPResponse invoiceRes = gx.PostBillInfoSL(FPQQLSH, CustomerName, ChargePaymentID, ChargePreID, SessionID,
                        invType, IsAlipayCharge, "", spdetails, reasonType, TDYS03);
                    // ReturnCode 0 alone marks success in this branch.
                    if (invoiceRes.ReturnCode == 0)
                    {
                        paraList.addParameter("@BillNum", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(invoiceRes.BillNum));
                        paraList.addParameter("@BillCode", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(invoiceRes.BillCode));
                        paraList.addParameter("@BillType", SqlDbType.VarChar, 10, GetBillType(invType));
                        paraList.addParameter("@BillTitle", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerName));
                        paraList.addParameter("@ChargePaymentIDs", SqlDbType.VarChar, 0, ChargePaymentID);
                        paraList.addParameter("@ChargePreIDs", SqlDbType.VarChar, 0, ChargePreID);
                        paraList.addParameter("@SessionID", SqlDbType.VarChar, 1000, SessionID);
                        paraList.addParameter("@BillRemark", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(Remark));
                        paraList.addParameter("@CustomerTaxCode", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerTaxCode));
                        paraList.addParameter("@CustomerAddressPhone", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerAddressPhone));
                        paraList.addParameter("@CustomerBankAccount", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerBankAccount));
                        paraList.addParameter("@Fpqqlsh", SqlDbType.VarChar, 1000, FPQQLSH);
                        paraList.addParameter("@OrderNo", SqlDbType.VarChar, 1000, FPQQLSH);
                        paraList.addParameter("@UserID", SqlDbType.BigInt, 8, SystemUsers.UserID);
                        paraList.addParameter("@ReasonType", SqlDbType.VarChar, 0, reasonType);
                        // Both URL parameters take BillPDFUrl, and only when invType is above 3.
                        if (invType > 3)
                        {
                            paraList.addParameter("@BillJPGUrl", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(invoiceRes.BillPDFUrl));
                            paraList.addParameter("@BillPDFUrl", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(invoiceRes.BillPDFUrl));
                        }
                        returnCode = DataSource.RunProc("Wygl_APP_Bill_InputSave", paraList, dt);
                        if (returnCode.Code > 0)
                        {
                            DeleteSessionID(SessionID);
                        }
                        if (dt.Rows.Count > 0)
                        {
                            Bill_UsedID = PublicFuction.CNullToStr(dt.Rows[0]["BillUsedID"]);
                        }
                    }
                    else
                    {
                        failureHandled = true;
                        // Return codes 9991 and 9992 skip cancellation and session deletion even
                        // with IsAlipayCharge 0. Because failureHandled is already set, the catch
                        // block skips them too. Example: ReturnCode 5 with IsAlipayCharge 0
                        // cancels and deletes, while ReturnCode 9991 only throws.
                        if (IsAlipayCharge == 0 && invoiceRes.ReturnCode != 9991 && invoiceRes.ReturnCode != 9992)
                        {
                            foreach (string fpid in ChargePaymentID.Split(','))
                                new PaymentInfo().PaymentCancelDzBill(PublicFuction.CNullToInt64(fpid), "1", PublicFuction.CNullToInt(SystemUsers.UserID.ToString()));
                            if (ChargePreID.Length > 0)
                            {
                                foreach (string yfid in ChargePreID.Split(','))
                                    new ChargePrePaymentSingle().CancelByDzBill(PublicFuction.CNullToStr(yfid), "1", SystemUsers.UserID.ToString());
                            }
                            DeleteSessionID(SessionID);
                            throw new Exception(invoiceRes.ReturnMsg);
                        }
                        throw new Exception(invoiceRes.ReturnMsg);
                    }
                }
                else if (defaultDzfpType == 13)  // 金税诺诺主从环境
                {
                    // This client also receives the Email member, as do the type 16 and type 18
                    // clients.
                    Obtelix.ElecInvoice.InvoiceNuonuo nuonuo = new Obtelix.ElecInvoice.InvoiceNuonuo(CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount, Remark,
                        kPRUserName, fHRUserName, sKRUserName, MobilePhone, Email);
                    QueryElectricKpResult dzfp = nuonuo.PostDZFPBillInfoCxfServerKp(FPQQLSH, CustomerName, ChargePaymentID, ChargePreID, SessionID, 0, invType, spdetails, "");
                    // Success needs result "success" and a non-empty number in the first list
                    // entry. The serial the client returns in c_fpqqlsh is saved as Fpqqlsh.
                    if (dzfp.result == "success" && PublicFuction.CNullToStr(dzfp.list[0].c_fphm) != "")
                    {
                        ReturnCode returnCode = new ReturnCode();
                        paraList.addParameter("@BillNum", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(dzfp.list[0].c_fphm));
                        paraList.addParameter("@BillCode", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(dzfp.list[0].c_fpdm));
                        paraList.addParameter("@BillType", SqlDbType.VarChar, 10, GetBillType(invType));
                        paraList.addParameter("@BillTitle", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerName));
                        paraList.addParameter("@ChargePaymentIDs", SqlDbType.VarChar, 0, ChargePaymentID);
                        paraList.addParameter("@ChargePreIDs", SqlDbType.VarChar, 0, ChargePreID);
                        paraList.addParameter("@SessionID", SqlDbType.VarChar, 1000, SessionID);
                        paraList.addParameter("@BillJPGUrl", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(dzfp.list[0].c_url));
                        paraList.addParameter("@BillPDFUrl", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(dzfp.list[0].c_url));
                        paraList.addParameter("@BillRemark", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(Remark));
                        paraList.addParameter("@CustomerTaxCode", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerTaxCode));
                        paraList.addParameter("@CustomerAddressPhone", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerAddressPhone));
                        paraList.addParameter("@CustomerBankAccount", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerBankAccount));
                        paraList.addParameter("@Fpqqlsh", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(dzfp.list[0].c_fpqqlsh));
                        paraList.addParameter("@OrderNo", SqlDbType.VarChar, 1000, FPQQLSH);
                        // TaxNo and Identity are filled from the response only in this branch.
                        // Types 14 and 16 to 21 send them empty.
                        paraList.addParameter("@TaxNo", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(dzfp.taxNo));
                        paraList.addParameter("@Identity", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(dzfp.identity));
                        paraList.addParameter("@Kprq", SqlDbType.VarChar, 20, TimestampToDate(dzfp.list[0].c_kprq));
                        paraList.addParameter("@UserID", SqlDbType.BigInt, 8, SystemUsers.UserID);
                        returnCode = DataSource.RunProc("Wygl_APP_Bill_InputSave", paraList, dt);
                        // From this branch on, any save code that is not positive records the
                        // failure with DoFailDzBillInfo(FPQQLSH, 0) and keeps the session.
                        if (returnCode.Code > 0)
                        {
                            this.DeleteSessionID(SessionID);
                        }
                        else
                        {
                            DoFailDzBillInfo(FPQQLSH, 0);
                        }
                        if (dt.Rows.Count > 0)
                        {
                            Bill_UsedID = PublicFuction.CNullToStr(dt.Rows[0]["BillUsedID"]);
                        }
                    }
                    else
                    {
                        // failureHandled is set only inside this IsAlipayCharge 0 block. With a
                        // non-zero IsAlipayCharge the catch block skips cancellation anyway, so
                        // the outcome is the same.
                        if (IsAlipayCharge == 0)
                        {
                            failureHandled = true;
                            // A "success" result that lacks an invoice number is not cancelled,
                            // but the session is still deleted. Example: result "success" with an
                            // empty c_fphm throws the first entry's c_resultmsg and c_status. Any
                            // other result cancels the payments and throws errorMsg and result.
                            if (dzfp.result != "success")
                            {
                                foreach (string fpid in ChargePaymentID.Split(','))
                                    new PaymentInfo().PaymentCancelDzBill(PublicFuction.CNullToInt64(fpid), "1", PublicFuction.CNullToInt(SystemUsers.UserID.ToString()));
                                if (ChargePreID.Length > 0)
                                {
                                    foreach (string yfid in ChargePreID.Split(','))
                                        new ChargePrePaymentSingle().CancelByDzBill(PublicFuction.CNullToStr(yfid), "1", SystemUsers.UserID.ToString());
                                }
                            }
                            this.DeleteSessionID(SessionID);
                            if (dzfp.result == "success")
                            {
                                throw new Exception("航信错误：" + dzfp.list[0].c_resultmsg + "[" + dzfp.list[0].c_status + "]" + skMessage);
                            }
                            throw new Exception("航信错误：" + dzfp.errorMsg + "[" + dzfp.result + "]" + skMessage);
                        }
                        if (dzfp.result == "success")
                        {
                            throw new Exception("航信错误：" + dzfp.list[0].c_resultmsg + "[" + dzfp.list[0].c_status + "]" + skMessage);
                        }
                        throw new Exception("航信错误：" + dzfp.errorMsg + "[" + dzfp.result + "]" + skMessage);
                    }
                }
                else if (defaultDzfpType == 14) // 税控百旺金赋
                {
                    // Read before the call, unlike the branches that read it only on failure. It
                    // gates both cancellation and session deletion below.
                    int isDelayMakerBill = PublicFuction.CNullToInt(sv.getParamValue("303534099", "1"));
                    ReturnCode returnCode = new ReturnCode();
                    Obtelix.ElecInvoice.InvoiceBaiWangTong dzfp = new Obtelix.ElecInvoice.InvoiceBaiWangTong(CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount, Remark,
                        kPRUserName, fHRUserName, sKRUserName, MobilePhone);
                    Obtelix.ElecInvoice.DZFPResponse invoiceRes = dzfp.PostDZFPBillInfoCxfServerKp(FPQQLSH, CustomerName, ChargePaymentID, ChargePreID, SessionID, 0, invType, spdetails, reasonType);
                    // Success needs ReturnCode 0 and a non-empty BillNum. BillNum, BillCode and
                    // the URLs are passed as returned, without the CNullToStr conversion applied
                    // to other fields.
                    if (invoiceRes.ReturnCode == 0 && PublicFuction.CNullToStr(invoiceRes.BillNum) != "")
                    {
                        paraList.addParameter("@BillNum", SqlDbType.VarChar, 1000, invoiceRes.BillNum);
                        paraList.addParameter("@BillCode", SqlDbType.VarChar, 1000, invoiceRes.BillCode);
                        paraList.addParameter("@BillType", SqlDbType.VarChar, 10, GetBillType(invType));
                        paraList.addParameter("@BillTitle", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerName));
                        paraList.addParameter("@ChargePaymentIDs", SqlDbType.VarChar, 0, ChargePaymentID);
                        paraList.addParameter("@ChargePreIDs", SqlDbType.VarChar, 0, ChargePreID);
                        paraList.addParameter("@SessionID", SqlDbType.VarChar, 1000, SessionID);
                        paraList.addParameter("@BillJPGUrl", SqlDbType.VarChar, 1000, invoiceRes.BillJPGUrl);
                        paraList.addParameter("@BillPDFUrl", SqlDbType.VarChar, 1000, invoiceRes.BillPDFUrl);
                        paraList.addParameter("@BillRemark", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(Remark));
                        paraList.addParameter("@CustomerTaxCode", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerTaxCode));
                        paraList.addParameter("@CustomerAddressPhone", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerAddressPhone));
                        paraList.addParameter("@CustomerBankAccount", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerBankAccount));
                        paraList.addParameter("@Fpqqlsh", SqlDbType.VarChar, 1000, "");
                        paraList.addParameter("@OrderNo", SqlDbType.VarChar, 1000, FPQQLSH);
                        paraList.addParameter("@TaxNo", SqlDbType.VarChar, 1000, "");
                        paraList.addParameter("@Identity", SqlDbType.VarChar, 1000, "");
                        paraList.addParameter("@UserID", SqlDbType.BigInt, 8, SystemUsers.UserID);
                        returnCode = DataSource.RunProc("Wygl_APP_Bill_InputSave", paraList, dt);
                        if (returnCode.Code > 0)
                        {
                            this.DeleteSessionID(SessionID);
                        }
                        else
                        {
                            DoFailDzBillInfo(FPQQLSH, 0);
                        }
                        if (dt.Rows.Count > 0)
                        {
                            Bill_UsedID = PublicFuction.CNullToStr(dt.Rows[0]["BillUsedID"]);
                        }
                    }
                    else
                    {
                        failureHandled = true;
                        // ReturnCode 100 with that exact message returns the in-progress text as
                        // the method's result instead of throwing. No payment is cancelled, the
                        // session is kept, and the catch block is never entered.
                        if (invoiceRes.ReturnCode == 100 && PublicFuction.CNullToStr(invoiceRes.ReturnMsg) == "税控系统开票中返回异常")
                        {
                            return "税控开票中,未开票成功,";
                        }
                        // Both IsAlipayCharge and the delay parameter must be 0 for anything to be
                        // undone. Within that, payments are cancelled only when ReturnCode is not
                        // 0, so ReturnCode 0 with an empty BillNum only deletes the session before
                        // throwing.
                        if (IsAlipayCharge == 0 && isDelayMakerBill == 0)
                        {
                            if (invoiceRes.ReturnCode != 0)
                            {
                                foreach (string fpid in ChargePaymentID.Split(','))
                                    new PaymentInfo().PaymentCancelDzBill(PublicFuction.CNullToInt64(fpid), "1", PublicFuction.CNullToInt(SystemUsers.UserID.ToString()));
                                if (ChargePreID.Length > 0)
                                {
                                    foreach (string yfid in ChargePreID.Split(','))
                                        new ChargePrePaymentSingle().CancelByDzBill(PublicFuction.CNullToStr(yfid), "1", SystemUsers.UserID.ToString());
                                }
                            }
                            this.DeleteSessionID(SessionID);
                            if (invoiceRes.ReturnCode == 0)
                            {
                                throw new Exception("百旺错误：" + invoiceRes.ReturnMsg + "[" + invoiceRes.ReturnCode + "]" + skMessage);
                            }
                            throw new Exception("百旺错误：" + invoiceRes.ReturnMsg + "[" + invoiceRes.ReturnCode + "]" + skMessage);
                        }
                        if (invoiceRes.ReturnCode == 0)
                        {
                            throw new Exception("百旺信错误：" + invoiceRes.ReturnMsg + "[" + invoiceRes.ReturnCode + "]" + skMessage);
                        }
                        throw new Exception("百旺错误：" + invoiceRes.ReturnMsg + "[" + invoiceRes.ReturnCode + "]" + skMessage);
                    }
                }
                else if (defaultDzfpType == 15) // 税控江苏百旺
                {
                    ReturnCode returnCode = new ReturnCode();
                    InvoiceJSBW dzfp = new InvoiceJSBW(CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount, Remark,
                        kPRUserName, fHRUserName, sKRUserName, MobilePhone);
                    // This client takes spdetails before invType and also receives TDYS03.
                    BussResultJSBW invoiceRes = dzfp.PostDZFPBillInfoHY(FPQQLSH, CustomerName, ChargePaymentID, ChargePreID, SessionID, 0,
                        spdetails, invType, TDYS03);
                    // Success needs result exactly "SUCCESS" in upper case and a non-empty fp_hm.
                    // The single url then fills both URL parameters.
                    if (invoiceRes.result == "SUCCESS" && PublicFuction.CNullToStr(invoiceRes.fp_hm) != "")
                    {
                        paraList.addParameter("@BillNum", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(invoiceRes.fp_hm));
                        paraList.addParameter("@BillCode", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(invoiceRes.fp_dm));
                        paraList.addParameter("@BillType", SqlDbType.VarChar, 10, GetBillType(invType));
                        paraList.addParameter("@BillTitle", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerName));
                        paraList.addParameter("@ChargePaymentIDs", SqlDbType.VarChar, 0, ChargePaymentID);
                        paraList.addParameter("@ChargePreIDs", SqlDbType.VarChar, 0, ChargePreID);
                        paraList.addParameter("@SessionID", SqlDbType.VarChar, 1000, SessionID);
                        paraList.addParameter("@BillJPGUrl", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(invoiceRes.url));
                        paraList.addParameter("@BillPDFUrl", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(invoiceRes.url));
                        paraList.addParameter("@BillRemark", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(Remark));
                        paraList.addParameter("@CustomerTaxCode", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerTaxCode));
                        paraList.addParameter("@CustomerAddressPhone", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerAddressPhone));
                        paraList.addParameter("@CustomerBankAccount", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerBankAccount));
                        paraList.addParameter("@Fpqqlsh", SqlDbType.VarChar, 1000, FPQQLSH);
                        paraList.addParameter("@OrderNo", SqlDbType.VarChar, 1000, FPQQLSH);
                        paraList.addParameter("@UserID", SqlDbType.BigInt, 8, SystemUsers.UserID);
                        returnCode = DataSource.RunProc("Wygl_APP_Bill_InputSave", paraList, dt);
                        if (returnCode.Code > 0)
                        {
                            this.DeleteSessionID(SessionID);
                        }
                        else
                        {
                            DoFailDzBillInfo(FPQQLSH, 0);
                        }
                        if (dt.Rows.Count > 0)
                        {
                            Bill_UsedID = PublicFuction.CNullToStr(dt.Rows[0]["BillUsedID"]);
                        }
                    }
                    else
                    {
                        failureHandled = true;
                        // Cancellation and session deletion happen only for a non-"SUCCESS" result
                        // with IsAlipayCharge 0. Any other failure, such as "SUCCESS" with an
                        // empty fp_hm or a non-zero IsAlipayCharge, records DoFailDzBillInfo and
                        // keeps the session.
                        if (invoiceRes.result != "SUCCESS" && IsAlipayCharge == 0)
                        {
                            foreach (string fpid in ChargePaymentID.Split(','))
                                new PaymentInfo().PaymentCancelDzBill(PublicFuction.CNullToInt64(fpid), "1", PublicFuction.CNullToInt(SystemUsers.UserID.ToString()));
                            if (ChargePreID.Length > 0)
                            {
                                foreach (string yfid in ChargePreID.Split(','))
                                    new ChargePrePaymentSingle().CancelByDzBill(PublicFuction.CNullToStr(yfid), "1", SystemUsers.UserID.ToString());
                            }
                            DeleteSessionID(SessionID);
                            throw new Exception(invoiceRes.msg + "[" + invoiceRes.result + "]" + skMessage);
                        }
                        DoFailDzBillInfo(FPQQLSH, 0);
                        throw new Exception(invoiceRes.msg + "[" + invoiceRes.result + "]" + skMessage);
                    }
                }
                else if (defaultDzfpType == 16) // 税控航天金航
                {
                    Obtelix.ElecInvoice.InvoiceHTJH htjh = new Obtelix.ElecInvoice.InvoiceHTJH(CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount, Remark,
                        kPRUserName, fHRUserName, sKRUserName, MobilePhone, Email);
                    Obtelix.ElecInvoice.DZFPResponse dzfp = new Obtelix.ElecInvoice.DZFPResponse();
                    // invType 3 or less goes through PostDZFPBillInfoCxfServerKp. Above 3 the call
                    // is PostQDZFPBillInfo, which also receives TDYS03, IsBank and Remark,
                    // matching the invType split used for the catch prefix.
                    if (invType <= 3)
                    {
                        dzfp = htjh.PostDZFPBillInfoCxfServerKp(FPQQLSH, CustomerName, ChargePaymentID, ChargePreID, SessionID, 0, invType, spdetails, "", "");
                    }
                    else
                    {
                        dzfp = htjh.PostQDZFPBillInfo(FPQQLSH, CustomerName, ChargePaymentID, ChargePreID, SessionID, 0, 0, invType, "", "", TDYS03, PublicFuction.CNullToInt(IsBank), Remark);
                    }
                    // Success needs ReturnCode 0 and a non-empty BillNum from whichever of the two
                    // calls ran.
                    if (dzfp.ReturnCode == 0 && PublicFuction.CNullToStr(dzfp.BillNum) != "")
                    {
                        // For company 262 with invType 1, FPQQLSH is replaced by the serial the
                        // client returns. OrderNo and any DoFailDzBillInfo call below then use
                        // that value.
                        if (SystemCompany.Company.CompanyID == 262 && invType == 1) FPQQLSH = dzfp.FPQQLSH;
                        ReturnCode returnCode = new ReturnCode();
                        paraList.addParameter("@BillNum", SqlDbType.VarChar, 1000, dzfp.BillNum);
                        paraList.addParameter("@BillCode", SqlDbType.VarChar, 1000, dzfp.BillCode);
                        paraList.addParameter("@BillType", SqlDbType.VarChar, 10, GetBillType(invType));
                        paraList.addParameter("@BillTitle", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerName));
                        paraList.addParameter("@ChargePaymentIDs", SqlDbType.VarChar, 0, ChargePaymentID);
                        paraList.addParameter("@ChargePreIDs", SqlDbType.VarChar, 0, ChargePreID);
                        paraList.addParameter("@SessionID", SqlDbType.VarChar, 1000, SessionID);
                        paraList.addParameter("@BillJPGUrl", SqlDbType.VarChar, 1000, dzfp.BillJPGUrl);
                        paraList.addParameter("@BillPDFUrl", SqlDbType.VarChar, 1000, dzfp.BillPDFUrl);
                        paraList.addParameter("@BillRemark", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(Remark));
                        paraList.addParameter("@CustomerTaxCode", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerTaxCode));
                        paraList.addParameter("@CustomerAddressPhone", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerAddressPhone));
                        paraList.addParameter("@CustomerBankAccount", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerBankAccount));
                        paraList.addParameter("@Fpqqlsh", SqlDbType.VarChar, 1000, "");
                        paraList.addParameter("@OrderNo", SqlDbType.VarChar, 1000, FPQQLSH);
                        paraList.addParameter("@TaxNo", SqlDbType.VarChar, 1000, "");
                        paraList.addParameter("@Identity", SqlDbType.VarChar, 1000, "");
                        paraList.addParameter("@UserID", SqlDbType.BigInt, 8, SystemUsers.UserID);
                        returnCode = DataSource.RunProc("Wygl_APP_Bill_InputSave", paraList, dt);
                        if (returnCode.Code > 0)
                        {
                            this.DeleteSessionID(SessionID);
                        }
                        else
                        {
                            DoFailDzBillInfo(FPQQLSH, 0);
                        }
                        if (dt.Rows.Count > 0)
                        {
                            Bill_UsedID = PublicFuction.CNullToStr(dt.Rows[0]["BillUsedID"]);
                        }
                    }
                    else
                    {
                        failureHandled = true;
                        if (IsAlipayCharge == 0)
                        {
                            // Everything here, session deletion included, sits under the delay
                            // parameter. A non-zero value keeps the session and cancels nothing.
                            // With the value at 0, ReturnCode 0 with an empty BillNum only deletes
                            // the session.
                            int isDelayMakerBill = PublicFuction.CNullToInt(sv.getParamValue("303534099", "1"));
                            if (isDelayMakerBill == 0)
                            {
                                if (dzfp.ReturnCode != 0)
                                {
                                    foreach (string fpid in ChargePaymentID.Split(','))
                                        new PaymentInfo().PaymentCancelDzBill(PublicFuction.CNullToInt64(fpid), "1", PublicFuction.CNullToInt(SystemUsers.UserID.ToString()));
                                    if (ChargePreID.Length > 0)
                                    {
                                        foreach (string yfid in ChargePreID.Split(','))
                                            new ChargePrePaymentSingle().CancelByDzBill(PublicFuction.CNullToStr(yfid), "1", SystemUsers.UserID.ToString());
                                    }
                                }
                                this.DeleteSessionID(SessionID);
                            }
                            throw new Exception(dzfp.ReturnMsg);
                        }
                        throw new Exception(dzfp.ReturnMsg);
                    }
                }
                else if (defaultDzfpType == 17)  // 金税诺诺企业版
                {
                    Obtelix.ElecInvoice.InvoiceNuonuoEnterprise nnqy = new Obtelix.ElecInvoice.InvoiceNuonuoEnterprise(CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount, Remark,
                        kPRUserName, fHRUserName, sKRUserName, MobilePhone);
                    NNQueryElectricKpResult dzfp = nnqy.PostDZFPBillInfoCxfServerKp(FPQQLSH, CustomerName, ChargePaymentID, ChargePreID, SessionID, 0, invType, spdetails);
                    // Success is code "E0000" with a non-empty first invoiceNo. Image and PDF URLs
                    // are saved separately, from pictureUrl and pdfUrl.
                    if (dzfp.code == "E0000" && PublicFuction.CNullToStr(dzfp.result[0].invoiceNo) != "")
                    {
                        ReturnCode returnCode = new ReturnCode();
                        paraList.addParameter("@BillNum", SqlDbType.VarChar, 1000, dzfp.result[0].invoiceNo);
                        paraList.addParameter("@BillCode", SqlDbType.VarChar, 1000, dzfp.result[0].invoiceCode);
                        paraList.addParameter("@BillType", SqlDbType.VarChar, 10, GetBillType(invType));
                        paraList.addParameter("@BillTitle", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerName));
                        paraList.addParameter("@ChargePaymentIDs", SqlDbType.VarChar, 0, ChargePaymentID);
                        paraList.addParameter("@ChargePreIDs", SqlDbType.VarChar, 0, ChargePreID);
                        paraList.addParameter("@SessionID", SqlDbType.VarChar, 1000, SessionID);
                        paraList.addParameter("@BillJPGUrl", SqlDbType.VarChar, 1000, dzfp.result[0].pictureUrl);
                        paraList.addParameter("@BillPDFUrl", SqlDbType.VarChar, 1000, dzfp.result[0].pdfUrl);
                        paraList.addParameter("@BillRemark", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(Remark));
                        paraList.addParameter("@CustomerTaxCode", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerTaxCode));
                        paraList.addParameter("@CustomerAddressPhone", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerAddressPhone));
                        paraList.addParameter("@CustomerBankAccount", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerBankAccount));
                        paraList.addParameter("@Fpqqlsh", SqlDbType.VarChar, 1000, "");
                        paraList.addParameter("@OrderNo", SqlDbType.VarChar, 1000, FPQQLSH);
                        paraList.addParameter("@TaxNo", SqlDbType.VarChar, 1000, "");
                        paraList.addParameter("@Identity", SqlDbType.VarChar, 1000, "");
                        paraList.addParameter("@UserID", SqlDbType.BigInt, 8, SystemUsers.UserID);
                        returnCode = DataSource.RunProc("Wygl_APP_Bill_InputSave", paraList, dt);
                        if (returnCode.Code > 0)
                        {
                            this.DeleteSessionID(SessionID);
                        }
                        else
                        {
                            DoFailDzBillInfo(FPQQLSH, 0);
                        }
                        if (dt.Rows.Count > 0)
                        {
                            Bill_UsedID = PublicFuction.CNullToStr(dt.Rows[0]["BillUsedID"]);
                        }
                    }
                    else
                    {
                        // With IsAlipayCharge 0, payments are cancelled only when the code is not
                        // "E0000", and the session is deleted in either case. failureHandled is
                        // set after these steps, so an exception thrown by them reaches the catch
                        // block with the flag still false.
                        if (IsAlipayCharge == 0)
                        {
                            if (dzfp.code != "E0000")
                            {
                                foreach (string fpid in ChargePaymentID.Split(','))
                                    new PaymentInfo().PaymentCancelDzBill(PublicFuction.CNullToInt64(fpid), "1", PublicFuction.CNullToInt(SystemUsers.UserID.ToString()));
                                if (ChargePreID.Length > 0)
                                {
                                    foreach (string yfid in ChargePreID.Split(','))
                                        new ChargePrePaymentSingle().CancelByDzBill(PublicFuction.CNullToStr(yfid), "1", SystemUsers.UserID.ToString());
                                }
                            }
                            this.DeleteSessionID(SessionID);
                            failureHandled = true;
                            // The failure message reads result[0] only when the code is "E0000".
                            if (dzfp.code == "E0000")
                            {
                                throw new Exception(dzfp.result[0].statusMsg + "[" + dzfp.result[0].failCause + "]" + skMessage);
                            }
                            throw new Exception(dzfp.describe + "[" + dzfp.code + "]" + skMessage);
                        }
                        if (dzfp.code == "E0000")
                        {
                            throw new Exception(dzfp.result[0].statusMsg + "[" + dzfp.result[0].failCause + "]" + skMessage);
                        }
                        throw new Exception(dzfp.describe + "[" + dzfp.code + "]" + skMessage);
                    }
                }
                else if (defaultDzfpType == 18)
                {
                    Obtelix.ElecInvoice.InvoiceZS zs = new Obtelix.ElecInvoice.InvoiceZS(CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount, Remark,
                        kPRUserName, fHRUserName, sKRUserName, MobilePhone, Email);
                    Obtelix.ElecInvoice.InvoiceZS.ZSQueryElectricKpResult dzfp = zs.PostDZFPBillInfoCxfServerKp(FPQQLSH, CustomerName, ChargePaymentID, ChargePreID, SessionID, 0, invType, spdetails);
                    // Success is code "0" with a non-empty data.invoiceNumber, and PDFUrl fills
                    // both URL parameters.
                    if (dzfp.code == "0" && PublicFuction.CNullToStr(dzfp.data.invoiceNumber) != "")
                    {
                        ReturnCode returnCode = new ReturnCode();
                        paraList.addParameter("@BillNum", SqlDbType.VarChar, 1000, dzfp.data.invoiceNumber);
                        paraList.addParameter("@BillCode", SqlDbType.VarChar, 1000, dzfp.data.invoiceCode);
                        paraList.addParameter("@BillType", SqlDbType.VarChar, 10, GetBillType(invType));
                        paraList.addParameter("@BillTitle", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerName));
                        paraList.addParameter("@ChargePaymentIDs", SqlDbType.VarChar, 0, ChargePaymentID);
                        paraList.addParameter("@ChargePreIDs", SqlDbType.VarChar, 0, ChargePreID);
                        paraList.addParameter("@SessionID", SqlDbType.VarChar, 1000, SessionID);
                        paraList.addParameter("@BillJPGUrl", SqlDbType.VarChar, 1000, dzfp.data.PDFUrl);
                        paraList.addParameter("@BillPDFUrl", SqlDbType.VarChar, 1000, dzfp.data.PDFUrl);
                        paraList.addParameter("@BillRemark", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(Remark));
                        paraList.addParameter("@CustomerTaxCode", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerTaxCode));
                        paraList.addParameter("@CustomerAddressPhone", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerAddressPhone));
                        paraList.addParameter("@CustomerBankAccount", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerBankAccount));
                        paraList.addParameter("@Fpqqlsh", SqlDbType.VarChar, 1000, "");
                        paraList.addParameter("@OrderNo", SqlDbType.VarChar, 1000, FPQQLSH);
                        paraList.addParameter("@TaxNo", SqlDbType.VarChar, 1000, "");
                        paraList.addParameter("@Identity", SqlDbType.VarChar, 1000, "");
                        paraList.addParameter("@UserID", SqlDbType.BigInt, 8, SystemUsers.UserID);
                        returnCode = DataSource.RunProc("Wygl_APP_Bill_InputSave", paraList, dt);
                        if (returnCode.Code > 0)
                        {
                            this.DeleteSessionID(SessionID);
                        }
                        else
                        {
                            DoFailDzBillInfo(FPQQLSH, 0);
                        }
                        if (dt.Rows.Count > 0)
                        {
                            Bill_UsedID = PublicFuction.CNullToStr(dt.Rows[0]["BillUsedID"]);
                        }
                    }
                    else
                    {
                        // Same failure shape as type 13. Cancellation happens only for a code
                        // other than "0", and the session is deleted whenever IsAlipayCharge is 0.
                        // The message joins message, the code in brackets and skMessage.
                        if (IsAlipayCharge == 0)
                        {
                            failureHandled = true;
                            if (dzfp.code != "0")
                            {
                                foreach (string fpid in ChargePaymentID.Split(','))
                                    new PaymentInfo().PaymentCancelDzBill(PublicFuction.CNullToInt64(fpid), "1", PublicFuction.CNullToInt(SystemUsers.UserID.ToString()));
                                if (ChargePreID.Length > 0)
                                {
                                    foreach (string yfid in ChargePreID.Split(','))
                                        new ChargePrePaymentSingle().CancelByDzBill(PublicFuction.CNullToStr(yfid), "1", SystemUsers.UserID.ToString());
                                }
                            }
                            this.DeleteSessionID(SessionID);
                            throw new Exception(dzfp.message + "[" + dzfp.code + "]" + skMessage);
                        }
                        throw new Exception(dzfp.message + "[" + dzfp.code + "]" + skMessage);
                    }
                }
                else if (defaultDzfpType == 19) // 国信
                {
                    Obtelix.ElecInvoice.InvoiceGX gx = new Obtelix.ElecInvoice.InvoiceGX(CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount, Remark,
                        kPRUserName, fHRUserName, sKRUserName, MobilePhone);
                    Obtelix.ElecInvoice.InvoiceGX.GXQueryElectricKpResult dzfp = gx.PostDZFPBillInfoCxfServerKp(FPQQLSH, CustomerName, ChargePaymentID, ChargePreID, SessionID, 0, invType, spdetails);
                    // Success is code "0000" with a non-empty data.FP_HM. FP_DM becomes the bill
                    // code, and PDF_URL fills both URL parameters.
                    if (dzfp.code == "0000" && PublicFuction.CNullToStr(dzfp.data.FP_HM) != "")
                    {
                        ReturnCode returnCode = new ReturnCode();
                        paraList.addParameter("@BillNum", SqlDbType.VarChar, 1000, dzfp.data.FP_HM);
                        paraList.addParameter("@BillCode", SqlDbType.VarChar, 1000, dzfp.data.FP_DM);
                        paraList.addParameter("@BillType", SqlDbType.VarChar, 10, GetBillType(invType));
                        paraList.addParameter("@BillTitle", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerName));
                        paraList.addParameter("@ChargePaymentIDs", SqlDbType.VarChar, 0, ChargePaymentID);
                        paraList.addParameter("@ChargePreIDs", SqlDbType.VarChar, 0, ChargePreID);
                        paraList.addParameter("@SessionID", SqlDbType.VarChar, 1000, SessionID);
                        paraList.addParameter("@BillJPGUrl", SqlDbType.VarChar, 1000, dzfp.data.PDF_URL);
                        paraList.addParameter("@BillPDFUrl", SqlDbType.VarChar, 1000, dzfp.data.PDF_URL);
                        paraList.addParameter("@BillRemark", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(Remark));
                        paraList.addParameter("@CustomerTaxCode", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerTaxCode));
                        paraList.addParameter("@CustomerAddressPhone", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerAddressPhone));
                        paraList.addParameter("@CustomerBankAccount", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerBankAccount));
                        paraList.addParameter("@Fpqqlsh", SqlDbType.VarChar, 1000, "");
                        paraList.addParameter("@OrderNo", SqlDbType.VarChar, 1000, FPQQLSH);
                        paraList.addParameter("@TaxNo", SqlDbType.VarChar, 1000, "");
                        paraList.addParameter("@Identity", SqlDbType.VarChar, 1000, "");
                        paraList.addParameter("@UserID", SqlDbType.BigInt, 8, SystemUsers.UserID);
                        returnCode = DataSource.RunProc("Wygl_APP_Bill_InputSave", paraList, dt);
                        if (returnCode.Code > 0)
                        {
                            this.DeleteSessionID(SessionID);
                        }
                        else
                        {
                            DoFailDzBillInfo(FPQQLSH, 0);
                        }
                        if (dt.Rows.Count > 0)
                        {
                            Bill_UsedID = PublicFuction.CNullToStr(dt.Rows[0]["BillUsedID"]);
                        }
                    }
                    else
                    {
                        // Failure handling mirrors type 18, keyed on code "0000" instead of "0".
                        if (IsAlipayCharge == 0)
                        {
                            failureHandled = true;
                            if (dzfp.code != "0000")
                            {
                                foreach (string fpid in ChargePaymentID.Split(','))
                                    new PaymentInfo().PaymentCancelDzBill(PublicFuction.CNullToInt64(fpid), "1", PublicFuction.CNullToInt(SystemUsers.UserID.ToString()));
                                if (ChargePreID.Length > 0)
                                {
                                    foreach (string yfid in ChargePreID.Split(','))
                                        new ChargePrePaymentSingle().CancelByDzBill(PublicFuction.CNullToStr(yfid), "1", SystemUsers.UserID.ToString());
                                }
                            }
                            this.DeleteSessionID(SessionID);
                            throw new Exception(dzfp.message + "[" + dzfp.code + "]" + skMessage);
                        }
                        throw new Exception(dzfp.message + "[" + dzfp.code + "]" + skMessage);
                    }
                }
                else if (defaultDzfpType == 20)  // 诺诺全电
                {
                    Obtelix.ElecInvoice.InvoiceNuonuoBillingNew ninew = new Obtelix.ElecInvoice.InvoiceNuonuoBillingNew(CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount, Remark,
                        kPRUserName, fHRUserName, sKRUserName, MobilePhone);
                    // The ninew client is given TDYS03, TDYSNAME and chargeBacklist.
                    // chargeBacklist is used again only after a positive save.
                    NNQueryElectricKpResult dzfp = ninew.PostDZFPBillInfoCxfServerKp(FPQQLSH, CustomerName, ChargePaymentID, ChargePreID, SessionID, 0, 0, invType, spdetails,
                        "", TDYS03, TDYSNAME, chargeBacklist);
                    // Success is code "E0000" with a non-empty first invoiceNo. pictureUrl and
                    // pdfUrl are saved separately, as in type 17.
                    if (dzfp.code == "E0000" && PublicFuction.CNullToStr(dzfp.result[0].invoiceNo) != "")
                    {
                        ReturnCode returnCode = new ReturnCode();
                        paraList.addParameter("@BillNum", SqlDbType.VarChar, 1000, dzfp.result[0].invoiceNo);
                        paraList.addParameter("@BillCode", SqlDbType.VarChar, 1000, dzfp.result[0].invoiceCode);
                        paraList.addParameter("@BillType", SqlDbType.VarChar, 10, GetBillType(invType));
                        paraList.addParameter("@BillTitle", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerName));
                        paraList.addParameter("@ChargePaymentIDs", SqlDbType.VarChar, 0, ChargePaymentID);
                        paraList.addParameter("@ChargePreIDs", SqlDbType.VarChar, 0, ChargePreID);
                        paraList.addParameter("@SessionID", SqlDbType.VarChar, 1000, SessionID);
                        paraList.addParameter("@BillJPGUrl", SqlDbType.VarChar, 1000, dzfp.result[0].pictureUrl);
                        paraList.addParameter("@BillPDFUrl", SqlDbType.VarChar, 1000, dzfp.result[0].pdfUrl);
                        paraList.addParameter("@BillRemark", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(Remark));
                        paraList.addParameter("@CustomerTaxCode", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerTaxCode));
                        paraList.addParameter("@CustomerAddressPhone", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerAddressPhone));
                        paraList.addParameter("@CustomerBankAccount", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerBankAccount));
                        paraList.addParameter("@Fpqqlsh", SqlDbType.VarChar, 1000, "");
                        paraList.addParameter("@OrderNo", SqlDbType.VarChar, 1000, FPQQLSH);
                        paraList.addParameter("@TaxNo", SqlDbType.VarChar, 1000, "");
                        paraList.addParameter("@Identity", SqlDbType.VarChar, 1000, "");
                        paraList.addParameter("@UserID", SqlDbType.BigInt, 8, SystemUsers.UserID);
                        returnCode = DataSource.RunProc("Wygl_APP_Bill_InputSave", paraList, dt);
                        if (returnCode.Code > 0)
                        {
                            this.DeleteSessionID(SessionID);
                            // ChargeBack runs only after a positive save code with a non-empty
                            // chargeBacklist. It receives the first result's invoice number and
                            // code plus GetBillType(invType). A non-positive code skips it and
                            // records the failure instead.
                            if (PublicFuction.CNullToStr(chargeBacklist) != "")
                            {
                                ChargeBack(chargeBacklist, PublicFuction.CNullToStr(dzfp.result[0].invoiceNo), dzfp.result[0].invoiceCode, GetBillType(invType));
                            }
                        }
                        else
                        {
                            DoFailDzBillInfo(FPQQLSH, 0);
                        }
                        if (dt.Rows.Count > 0)
                        {
                            Bill_UsedID = PublicFuction.CNullToStr(dt.Rows[0]["BillUsedID"]);
                        }
                    }
                    else
                    {
                        if (IsAlipayCharge == 0)
                        {
                            if (dzfp.code != "E0000")
                            {
                                foreach (string fpid in ChargePaymentID.Split(','))
                                    new PaymentInfo().PaymentCancelDzBill(PublicFuction.CNullToInt64(fpid), "1", PublicFuction.CNullToInt(SystemUsers.UserID.ToString()));
                                if (ChargePreID.Length > 0)
                                {
                                    foreach (string yfid in ChargePreID.Split(','))
                                        new ChargePrePaymentSingle().CancelByDzBill(PublicFuction.CNullToStr(yfid), "1", SystemUsers.UserID.ToString());
                                }
                            }
                            this.DeleteSessionID(SessionID);
                            failureHandled = true;
                            if (dzfp.code == "E0000")
                            {
                                // A first result with status "20" returns the in-progress text.
                                // Payments are not cancelled because the code is "E0000", but the
                                // session has already been deleted, unlike the type 14 in-progress
                                // return.
                                if (PublicFuction.CNullToStr(dzfp.result[0].status) == "20")
                                {
                                    return "税控开票中,未开票成功,";
                                }
                                throw new Exception(dzfp.result[0].statusMsg + "[" + dzfp.result[0].failCause + "]" + skMessage);
                            }
                            // A code other than "E0000" throws describe and skMessage, with no
                            // code in brackets.
                            throw new Exception(dzfp.describe + skMessage);
                        }
                        if (dzfp.code == "E0000")
                        {
                            throw new Exception(dzfp.result[0].statusMsg + "[" + dzfp.result[0].failCause + "]" + skMessage);
                        }
                        throw new Exception(dzfp.describe + skMessage);
                    }
                }
                else if (defaultDzfpType == 21)  // 航信全电
                {
                    Obtelix.ElecInvoice.InvoiceHXBillingNew hxnew = new Obtelix.ElecInvoice.InvoiceHXBillingNew(CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount, Remark,
                        kPRUserName, fHRUserName, sKRUserName, MobilePhone);
                    Obtelix.ElecInvoice.InvoiceHXBillingNew.HXQueryElectricKpResult dzfp = hxnew.PostDZFPBillInfoCxfServerKp(FPQQLSH, CustomerName, ChargePaymentID, ChargePreID, SessionID, 0, 0, invType, spdetails,
                        "", TDYS03, TDYSNAME, 0);
                    // Success is code "200" with a non-empty first invoiceNumber. That entry's
                    // invoiceCode becomes the bill code, and pdfUrl fills both URL parameters.
                    if (dzfp.code == "200" && PublicFuction.CNullToStr(dzfp.data[0].invoiceNumber) != "")
                    {
                        ReturnCode returnCode = new ReturnCode();
                        paraList.addParameter("@BillNum", SqlDbType.VarChar, 1000, dzfp.data[0].invoiceNumber);
                        paraList.addParameter("@BillCode", SqlDbType.VarChar, 1000, dzfp.data[0].invoiceCode);
                        paraList.addParameter("@BillType", SqlDbType.VarChar, 10, GetBillType(invType));
                        paraList.addParameter("@BillTitle", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerName));
                        paraList.addParameter("@ChargePaymentIDs", SqlDbType.VarChar, 0, ChargePaymentID);
                        paraList.addParameter("@ChargePreIDs", SqlDbType.VarChar, 0, ChargePreID);
                        paraList.addParameter("@SessionID", SqlDbType.VarChar, 1000, SessionID);
                        paraList.addParameter("@BillJPGUrl", SqlDbType.VarChar, 1000, dzfp.data[0].pdfUrl);
                        paraList.addParameter("@BillPDFUrl", SqlDbType.VarChar, 1000, dzfp.data[0].pdfUrl);
                        paraList.addParameter("@BillRemark", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(Remark));
                        paraList.addParameter("@CustomerTaxCode", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerTaxCode));
                        paraList.addParameter("@CustomerAddressPhone", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerAddressPhone));
                        paraList.addParameter("@CustomerBankAccount", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerBankAccount));
                        paraList.addParameter("@Fpqqlsh", SqlDbType.VarChar, 1000, "");
                        paraList.addParameter("@OrderNo", SqlDbType.VarChar, 1000, FPQQLSH);
                        paraList.addParameter("@TaxNo", SqlDbType.VarChar, 1000, "");
                        paraList.addParameter("@Identity", SqlDbType.VarChar, 1000, "");
                        paraList.addParameter("@UserID", SqlDbType.BigInt, 8, SystemUsers.UserID);
                        returnCode = DataSource.RunProc("Wygl_APP_Bill_InputSave", paraList, dt);
                        if (returnCode.Code > 0)
                        {
                            this.DeleteSessionID(SessionID);
                        }
                        else
                        {
                            DoFailDzBillInfo(FPQQLSH, 0);
                        }
                        if (dt.Rows.Count > 0)
                        {
                            Bill_UsedID = PublicFuction.CNullToStr(dt.Rows[0]["BillUsedID"]);
                        }
                    }
                    else
                    {
                        if (IsAlipayCharge == 0)
                        {
                            failureHandled = true;
                            if (dzfp.code != "200")
                            {
                                foreach (string fpid in ChargePaymentID.Split(','))
                                    new PaymentInfo().PaymentCancelDzBill(PublicFuction.CNullToInt64(fpid), "1", PublicFuction.CNullToInt(SystemUsers.UserID.ToString()));
                                if (ChargePreID.Length > 0)
                                {
                                    foreach (string yfid in ChargePreID.Split(','))
                                        new ChargePrePaymentSingle().CancelByDzBill(PublicFuction.CNullToStr(yfid), "1", SystemUsers.UserID.ToString());
                                }
                            }
                            this.DeleteSessionID(SessionID);
                            // With code "200", data status 0 gives an issuing-in-progress message,
                            // and status 2 adds the entry's errorMessage. Any other status or code
                            // throws message and skMessage only. Payments were cancelled above
                            // only when the code is not "200".
                            if (dzfp.code == "200" && dzfp.data[0].status == 0)
                            {
                                throw new Exception(dzfp.message + "[开票中，请确认税控中开具成功后再到待开票查询中获取]" + skMessage);
                            }
                            if (dzfp.code == "200" && dzfp.data[0].status == 2)
                            {
                                throw new Exception(dzfp.message + "[" + dzfp.data[0].errorMessage + "]" + skMessage);
                            }
                            throw new Exception(dzfp.message + skMessage);
                        }
                        // Same three messages when IsAlipayCharge is not 0, without cancellation
                        // or session deletion.
                        if (dzfp.code == "200" && dzfp.data[0].status == 0)
                        {
                            throw new Exception(dzfp.message + "[开票中，请确认税控中开具成功后再到待开票查询中获取]" + skMessage);
                        }
                        if (dzfp.code == "200" && dzfp.data[0].status == 2)
                        {
                            throw new Exception(dzfp.message + "[" + dzfp.data[0].errorMessage + "]" + skMessage);
                        }
                        throw new Exception(dzfp.message + skMessage);
                    }
                }
            }
            catch (Exception ex)
            {
                // Every exception thrown above ends here. The payments are reversed here only when
                // IsAlipayCharge and the delay parameter are both 0 and no branch has already
                // handled the provider failure. The marker text from the invoiceCode "1" throw in
                // the type 7 branch skips the reversal.
                int isDelayMakerBill = PublicFuction.CNullToInt(sv.getParamValue("303534099", "1"));
                // Exceptions can reach here with failureHandled still false. That includes those
                // thrown by a client call itself, by the save procedure, by ChargeBack, or by
                // DeleteSessionID on the success path; with both 0 conditions they trigger the
                // reversal below. Example: a type 18 client call that throws, with IsAlipayCharge
                // 0 and the parameter at 0, cancels every listed payment and deletes the session
                // here.
                if (IsAlipayCharge == 0 && isDelayMakerBill == 0 && !ex.Message.Contains("得力") && !failureHandled)
                {
                    // Same reversal as in the branches: each comma-separated payment ID is
                    // cancelled, and prepayments only when their list is non-empty.
                    foreach (string fpid in ChargePaymentID.Split(','))
                        new PaymentInfo().PaymentCancelDzBill(PublicFuction.CNullToInt64(fpid), "1", PublicFuction.CNullToInt(SystemUsers.UserID.ToString()));
                    if (ChargePreID.Length > 0)
                    {
                        foreach (string yfid in ChargePreID.Split(','))
                            new ChargePrePaymentSingle().CancelByDzBill(PublicFuction.CNullToStr(yfid), "1", SystemUsers.UserID.ToString());
                    }
                    DeleteSessionID(SessionID);
                }
                // Every error leaves with one of two prefixes chosen by invType. Example: type 11
                // failing with msg "E" and invType 1 gives the first prefix followed by "E", and
                // invType 4 gives the second. Only the message text is carried into the new
                // exception.
                string errorPrefix = "获取纸质发票失败：";
                if (invType > 3)
                {
                    errorPrefix = "获取全电发票失败：";
                }
                throw new Exception(errorPrefix + ex.Message);
            }
            // Reached only on paths that neither throw nor take one of the two in-progress
            // returns. The value is "0" or the BillUsedID from the save procedure's first row.
            return Bill_UsedID;
        }
    }
}
