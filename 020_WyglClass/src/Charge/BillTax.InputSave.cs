/*
 * Issues an electronic invoice for a set of payment or pre-payment records through one of many
 * provider paths, then stores the outcome. DZFPBillInputSave takes a provider number from a system
 * parameter, lets the house tax setting override it, and may remap the issuing user. One branch of
 * an if-else chain posts the invoice through a client object and tests that client's own success
 * signal. On success the branch fills the shared ParameterList and runs Wygl_APP_Bill_InputSave,
 * whose rows are returned. On failure, branches below 17 set the out Message with skMessage
 * appended, and branches 17 to 21 throw.
 */
using System;
using System.Data;

using COSystemLib;
using COSystemLib.Base;
using COSystemLib.Ado;
using System.Data.SqlClient;
using Obtelix.ElecInvoice;
using static COSystemLib.Base.PublicFuction;

namespace WyglClass.Charge
{
    /// <summary>
    /// 发票接口
    /// </summary>
    public partial class BillTax
    {
        /// <summary>
        /// 发票数据保存
        /// </summary>
        /// <param name="FPQQLSH">发票请求流水号</param>
        /// <param name="CustomerName">客户抬头</param>
        /// <param name="CustomerTaxCode">客户税号</param>
        /// <param name="CustomerAddressPhone">客户单位地址及电话</param>
        /// <param name="CustomerBankAccount">客户单位银行及账户</param>
        /// <param name="Remark">发票备注</param>
        /// <param name="ChargePaymentID">ChargePaymentID列表</param>
        /// <param name="MobilePhone">手机号</param>
        /// 2012-07-26 add SessionID 用于解决接口调用超时后又保存数据
        public DataTable DZFPBillInputSave(string FPQQLSH, string CustomerName,
            string CustomerTaxCode, string CustomerAddressPhone, string CustomerBankAccount,
            string Remark, string ChargePaymentID,string ChargePreID, string kPRUserName, string fHRUserName,
            string sKRUserName, string MobilePhone, string SessionID, int IsAlipayCharge, int DBID
            , string Email,string UID,string ListStandard,long UserID, out string Message, string sslkly = ""
            ,int nBillType = 0,string nCarNum = "")
        {
            // Message starts empty. It stays empty after a successful save, and also when
            // nBillType2 matches no branch. Only the failure paths of the branches that do not
            // throw, and the review case in branch 3, give it text.
            Message = "";
            // The stored procedure fills ls_Table. When nothing is saved, the caller gets this
            // empty table back. That happens on a provider failure, on the review case in branch
            // 3, or when no branch matches.
            DataTable ls_Table = new DataTable();
            
            // Every exception ends in the catch at the bottom, which rethrows it as a plain
            // Exception with the same message text. That covers the deliberate throws in branches
            // 17 to 21 as well as any raised by provider clients, the house setting lookups or the
            // database calls.
            try
            {
                SystemParamValue SPV = new SystemParamValue();
                // The provider number comes from the system parameter under this key, with "8"
                // passed as the fallback to getParamValue. CNullToInt turns that string into the
                // int that the branch chain compares against, unless the house setting below
                // overrides it.
                int nBillType2 = CNullToInt(SPV.getParamValue("3035200605", "8"));
                
                // bt is a second BillTax built from the customer fields, the three lower-case
                // user-name parameters, MobilePhone, Email, ListStandard and this instance's
                // TDYS03. Branches 1, 2, 4, 5, 6 and the later 7 post through bt. Branch 3 posts
                // through the current instance, and every other branch builds its own client from
                // much the same fields.
                BillTax bt = new BillTax(CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount,
                    Remark, kPRUserName, fHRUserName, sKRUserName, MobilePhone, Email, ListStandard, CNullToStr(TDYS03));

                // info supplies two things used further down: the provider override (dzfpType) and
                // the issuing account (KPRUserName). The object created here is always replaced by
                // the result of one of the two lookups that follow.
                HouseTaxInfo info = new HouseTaxInfo();
                //首付款 发票类型优先以设置的为准
                if (CNullToStr(ChargePaymentID) == "")
                {
                    // The choice rests only on ChargePaymentID. When it converts to an empty
                    // string, the setting is looked up from the pre-payment IDs, even if
                    // ChargePreID is empty as well.
                    info = GetHouseTaxSetting2(ChargePreID, 0);
                }
                else
                {
                    // With payment IDs present, they alone drive the setting lookup, and
                    // ChargePreID is not consulted here even when it is also supplied. Both IDs
                    // are still passed to the provider and saved later.
                    info = GetHouseTaxSetting(ChargePaymentID, 0);
                }
                string type = info.dzfpType;
                // The house-level type overrides the system parameter only when it parses as an
                // integer. A dzfpType of "13" makes nBillType2 13 and selects the first branch. A
                // dzfpType of "" or "abc" leaves the parameter value untouched.
                if (!string.IsNullOrEmpty(type))
                {
                    int temp = 0;
                    if (Int32.TryParse(type, out temp))
                    {
                        nBillType2 = temp;
                    }
                }
               
               
                // pl is created once and filled by exactly one branch of the chain, so each
                // parameter name is added a single time. Anything added here, before the chain,
                // would go to every call of Wygl_APP_Bill_InputSave, whichever provider is used.
                ParameterList pl = new ParameterList();
                int isSweep = 1;//二维码扫码开票
                if (nBillType > 0)
                {
                    // isSweep stays 1 unless the caller passes a positive nBillType; then
                    // GetDZTaxType(0, nBillType) decides it. A value of 4 or more enables the user
                    // remapping just below. It also sends provider 7 to the earlier of the two
                    // branches that handle it.
                    isSweep = GetDZTaxType(0, nBillType);
                }
                // The issuing user is remapped only when all three conditions hold: isSweep is at
                // least 4, the caller's UserID is 1 or less, and the current company's ID is 43.
                // For example, UserID 0 with a KPRUserName that matches a System_Users row holding
                // 57 becomes 57, and 57 is what the branches later save.
                if (isSweep >= 4 && CNullToInt64(UserID) <= 1 && SystemCompany.Company.CompanyID == 43)
                {
                    string KPUser = info.KPRUserName;
                    // With no account name in the setting, the user falls back to 1. Because 1 is
                    // positive, the later (UserID > 0) tests keep 1 rather than substituting
                    // SystemUsers.UserID.
                    if (string.IsNullOrEmpty(KPUser))
                    {
                        UserID = 1;
                    }
                    else
                    {
                        // The account is bound through the @Account parameter rather than joined
                        // into the SQL text. WITH(NOLOCK) reads without taking shared locks, so it
                        // can see a row that another transaction is still changing.
                        string sql = "Select UserID From System_Users WITH(NOLOCK) Where Account=@Account";
                        ParameterList ls_Params = new ParameterList();
                        ls_Params.addParameter("@Account", SqlDbType.VarChar, 0, KPUser);
                        DataTable dt = new DataTable();
                        DataSource.Query(sql, ls_Params, dt);
                        // Only the first column of the first row is used if several accounts
                        // match. An account that returns no row falls back to 1, the same as an
                        // empty name.
                        if (dt != null && dt.Rows.Count > 0)
                        {
                            UserID = CNullToInt64(dt.Rows[0][0]);
                        }
                        else
                        {
                            UserID = 1;
                        }
                    }

                }
                     


                // Each branch handles one provider number and follows the same pattern: post the
                // invoice, test the provider's success signal, then either save through
                // Wygl_APP_Bill_InputSave or report the failure. This branch differs in one way:
                // it gives its client the instance members KPRUserName, FHRUserName and
                // SKRUserName, not the lower-case parameters that the other branches pass.
                if (nBillType2 == 13)
                {
                    InvoiceNuonuo bw = new InvoiceNuonuo(CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount, Remark, KPRUserName, FHRUserName, SKRUserName, MobilePhone, Email);
                    // This call has the same shape as the one in branch 3. The difference is that
                    // it passes an empty string in the fifth position, where branch 3 passes
                    // SessionID.
                    Obtelix.ElecInvoice.QueryElectricKpResult res = bw.PostDZFPBillInfoCxfServerKp(FPQQLSH, CustomerName,
                         ChargePaymentID, ChargePreID, "", DBID, 1, "", "");
                    // Success needs both result "success" and a non-empty invoice number in the
                    // first list entry. A "success" with an empty number falls to the else branch
                    // and reports that entry's message and status instead of saving.
                    if (res.result == "success" && CNullToStr(res.list[0].c_fphm) != "")
                    {
                        ReturnCode rtc = new ReturnCode();

                        // The invoice number, code, image and PDF links and the provider's request
                        // serial all come from list[0]. @OrderNo keeps the caller's FPQQLSH, so
                        // the two serial columns can differ in this branch.
                        pl.addParameter("@BillNum", SqlDbType.VarChar, 1000, CNullToStr(res.list[0].c_fphm));
                        pl.addParameter("@BillCode", SqlDbType.VarChar, 1000, CNullToStr(res.list[0].c_fpdm));///电子非这个参数没有
                        pl.addParameter("@BillType", SqlDbType.VarChar, 10, GetDZBillType(DBID));
                        pl.addParameter("@BillTitle", SqlDbType.VarChar, 1000, CNullToStr(CustomerName));
                        pl.addParameter("@ChargePaymentIDs", SqlDbType.VarChar, 0, ChargePaymentID);
                        pl.addParameter("@ChargePreIDs", SqlDbType.VarChar, 0, ChargePreID);
                        // SessionID is saved with the invoice row in every branch. Branch 15 is
                        // the only one that also removes it afterwards, through DeleteSessionID.
                        pl.addParameter("@SessionID", SqlDbType.VarChar, 1000, SessionID);
                        pl.addParameter("@BillJPGUrl", SqlDbType.VarChar, 1000, CNullToStr(res.list[0].c_jpg_url));
                        pl.addParameter("@BillPDFUrl", SqlDbType.VarChar, 1000, CNullToStr(res.list[0].c_url));
                        pl.addParameter("@BillRemark", SqlDbType.VarChar, 1000, CNullToStr(Remark));
                        pl.addParameter("@CustomerTaxCode", SqlDbType.VarChar, 1000, CNullToStr(CustomerTaxCode));
                        pl.addParameter("@CustomerAddressPhone", SqlDbType.VarChar, 1000, CNullToStr(CustomerAddressPhone));
                        pl.addParameter("@CustomerBankAccount", SqlDbType.VarChar, 1000, CNullToStr(CustomerBankAccount));
                        pl.addParameter("@Fpqqlsh", SqlDbType.VarChar, 1000, CNullToStr(res.list[0].c_fpqqlsh));
                        pl.addParameter("@OrderNo", SqlDbType.VarChar, 1000, FPQQLSH);
                        // @TaxNo and @Identity are added only here and in branch 3. Only this
                        // branch converts the invoice date with TimestampToDate (limited to 20
                        // characters). The isSweep path of provider 7 passes its date string
                        // through unchanged.
                        pl.addParameter("@TaxNo", SqlDbType.VarChar, 1000, CNullToStr(res.taxNo));
                        pl.addParameter("@Identity", SqlDbType.VarChar, 1000, CNullToStr(res.identity));
                        pl.addParameter("@Kprq", SqlDbType.VarChar, 20, TimestampToDate(res.list[0].c_kprq));
                        // A positive UserID, which may have been remapped above, wins; zero or a
                        // negative value falls back to the logged-in SystemUsers.UserID. The same
                        // rule recurs in every saving branch except 18 and 19, which always store
                        // SystemUsers.UserID.
                        pl.addParameter("@UserID", SqlDbType.BigInt, 8, UserID > 0 ? UserID : SystemUsers.UserID);

                        // When DBID is above 1, the save runs on a separate database. The routed
                        // connection string is decrypted and wrapped in a new SqlConnection for
                        // RunProc. A DBID of 0 or 1 uses the default DataSource connection. Only
                        // this branch and branch 3 route the save by DBID.
                        if (DBID > 1)
                        {
                            string DBConn;
                            DBConn = SubConnStringRouteByDBID(DBID);
                            SqlConnection conn = new SqlConnection(Decrypt(DBConn));

                            rtc = DataSource.RunProc(conn, "Wygl_APP_Bill_InputSave", pl, ls_Table);
                        }
                        else
                        {
                            rtc = DataSource.RunProc("Wygl_APP_Bill_InputSave", pl, ls_Table);
                        }

                    }
                    else
                    {
                        // When the provider said "success" but returned no invoice number, the
                        // first entry's message and status are shown. Otherwise the top-level
                        // errorMsg and result are shown. skMessage is appended either way, and
                        // nothing is saved.
                        if (res.result == "success")
                        {
                            Message = res.list[0].c_resultmsg + "[" + res.list[0].c_status + "]" + skMessage;
                        }
                        else
                        {
                            Message = res.errorMsg + "[" + res.result + "]" + skMessage;
                        }
                    }
                }
                else if (nBillType2 == 7 && isSweep >= 4)
                {
                    // This test comes before the plain nBillType2 == 7 branch further down.
                    // Provider 7 takes this path only when isSweep is 4 or more. With isSweep
                    // below 4, including every call where nBillType is 0, the later branch 7 runs
                    // instead.
                    ReturnCode rtc = new ReturnCode();
                    Obtelix.ElecInvoice.InvoiceBaiWang bw = new Obtelix.ElecInvoice.InvoiceBaiWang(CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount, Remark, kPRUserName,
                    fHRUserName, sKRUserName, MobilePhone);

                    com.baiwang.bop.response.entity.InvoiceOpenResponse res = bw.PostDZFPBillInfoBwDXQ(FPQQLSH, CustomerName,
                ChargePaymentID, ChargePreID, SessionID,0, isSweep,"","",nCarNum);
                    // Success is judged only by a non-empty invoiceNo. res.code is read only to
                    // build the failure message.
                    if (CNullToStr(res.invoiceNo) != "")
                    {
                        pl.addParameter("@BillNum", SqlDbType.VarChar, 1000, CNullToStr(res.invoiceNo));
                        // This path always saves an empty invoice code. The invoice number is the
                        // only identifier it stores from the response.
                        pl.addParameter("@BillCode", SqlDbType.VarChar, 1000, "");
                        // A positive caller-supplied nBillType is stored as the bill type as it
                        // is; otherwise GetDZBillType(DBID) supplies it. Branches 14, 15, 20 and
                        // 21 repeat this choice. Branch 14 also passes DBID, while 15, 20 and 21
                        // call GetDZBillType with no argument.
                        if(nBillType>0)
                        {
                            pl.addParameter("@BillType", SqlDbType.VarChar, 10, nBillType);
                        }
                        else
                        {
                            pl.addParameter("@BillType", SqlDbType.VarChar, 10, GetDZBillType(DBID));
                        }
                        
                        pl.addParameter("@BillTitle", SqlDbType.VarChar, 1000, CNullToStr(CustomerName));
                        pl.addParameter("@ChargePaymentIDs", SqlDbType.VarChar, 0, ChargePaymentID);
                        pl.addParameter("@ChargePreIDs", SqlDbType.VarChar, 0, ChargePreID);
                        pl.addParameter("@SessionID", SqlDbType.VarChar, 1000, SessionID);
                        // The same res.message value goes into both the JPG and the PDF link
                        // columns, as it does in branch 10.
                        pl.addParameter("@BillJPGUrl", SqlDbType.VarChar, 1000, CNullToStr(res.message));
                        pl.addParameter("@BillPDFUrl", SqlDbType.VarChar, 1000, CNullToStr(res.message));
                        pl.addParameter("@BillRemark", SqlDbType.VarChar, 1000, CNullToStr(Remark));
                        pl.addParameter("@CustomerTaxCode", SqlDbType.VarChar, 1000, CNullToStr(CustomerTaxCode));
                        pl.addParameter("@CustomerAddressPhone", SqlDbType.VarChar, 1000, CNullToStr(CustomerAddressPhone));
                        pl.addParameter("@CustomerBankAccount", SqlDbType.VarChar, 1000, CNullToStr(CustomerBankAccount));
                        pl.addParameter("@Fpqqlsh", SqlDbType.VarChar, 1000, FPQQLSH);
                        pl.addParameter("@OrderNo", SqlDbType.VarChar, 1000, FPQQLSH);
                        pl.addParameter("@UserID", SqlDbType.BigInt, 8, (UserID > 0) ? UserID : SystemUsers.UserID);
                        // @Kprq takes invoiceDate as returned, up to 50 characters. The save then
                        // uses the default DataSource connection whatever DBID is.
                        pl.addParameter("@Kprq", SqlDbType.VarChar, 50, CNullToStr(res.invoiceDate));
                        rtc = DataSource.RunProc("Wygl_APP_Bill_InputSave", pl, ls_Table);
                       

                    }
                    else
                    {
                        // Failure text is message and code in brackets with skMessage appended.
                        // The table returns empty so the caller can show Message.
                        Message = res.message + "[" + res.code + "]" + skMessage;
                    }
                }
                else if (nBillType2 == 14)
                {
                    ReturnCode rtc = new ReturnCode();
                    InvoiceBaiWangTong bw = new InvoiceBaiWangTong(CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount, Remark, kPRUserName,
                    fHRUserName, sKRUserName, MobilePhone);

                    int isSweep1 = 1;//二维码扫码开票
                    if (nBillType > 0)
                    {
                        isSweep1 = GetDZTaxType(0, nBillType);
                    }

                    // isSweep1 repeats the isSweep calculation made before the branch chain. The
                    // last argument is sslkly with a pipe in front: sslkly "X" sends "|X", and the
                    // default "" sends "|" alone.
                    Obtelix.ElecInvoice.DZFPResponse bwres = bw.PostDZFPBillInfoCxfServerKp(FPQQLSH, CustomerName,
                ChargePaymentID, ChargePreID, SessionID, DBID, isSweep1, "", "|" + CNullToStr(sslkly));
                    // ReturnCode 0 is the only success value. Any other code ends in the else
                    // branch, which reports ReturnMsg with the code in brackets.
                    if (bwres.ReturnCode == 0)
                    {
                        pl.addParameter("@BillNum", SqlDbType.VarChar, 1000, CNullToStr(bwres.BillNum));
                        pl.addParameter("@BillCode", SqlDbType.VarChar, 1000, CNullToStr(bwres.BillCode));
                        if(nBillType>0)
                        {
                            pl.addParameter("@BillType", SqlDbType.VarChar, 10, nBillType);
                        }
                        else
                        {
                            pl.addParameter("@BillType", SqlDbType.VarChar, 10, GetDZBillType(DBID));
                        }
                        pl.addParameter("@BillTitle", SqlDbType.VarChar, 1000, CNullToStr(CustomerName));
                        pl.addParameter("@ChargePaymentIDs", SqlDbType.VarChar, 0, ChargePaymentID);
                        pl.addParameter("@ChargePreIDs", SqlDbType.VarChar, 0, ChargePreID);
                        pl.addParameter("@SessionID", SqlDbType.VarChar, 1000, SessionID);
                        pl.addParameter("@BillJPGUrl", SqlDbType.VarChar, 1000, CNullToStr(bwres.BillJPGUrl));
                        pl.addParameter("@BillPDFUrl", SqlDbType.VarChar, 1000, CNullToStr(bwres.BillPDFUrl));
                        pl.addParameter("@BillRemark", SqlDbType.VarChar, 1000, CNullToStr(Remark));
                        pl.addParameter("@CustomerTaxCode", SqlDbType.VarChar, 1000, CNullToStr(CustomerTaxCode));
                        pl.addParameter("@CustomerAddressPhone", SqlDbType.VarChar, 1000, CNullToStr(CustomerAddressPhone));
                        pl.addParameter("@CustomerBankAccount", SqlDbType.VarChar, 1000, CNullToStr(CustomerBankAccount));
                        pl.addParameter("@Fpqqlsh", SqlDbType.VarChar, 1000, FPQQLSH);
                        pl.addParameter("@OrderNo", SqlDbType.VarChar, 1000, FPQQLSH);
                        pl.addParameter("@UserID", SqlDbType.BigInt, 8,  (UserID > 0) ? UserID :  SystemUsers.UserID);

                        rtc = DataSource.RunProc("Wygl_APP_Bill_InputSave", pl, ls_Table);

                    }
                    else
                    {
                        // Nothing is written to the database on this path. The caller sees the
                        // provider's message, and the code it returns, in Message.
                        Message = bwres.ReturnMsg + "[" + bwres.ReturnCode + "]" + skMessage;
                    }
                }
                else if (nBillType2 == 3)
                {
                    QueryElectricKpResult res = PostDZFPBillInfoCxfServerKp(FPQQLSH, CustomerName,
                     ChargePaymentID, ChargePreID, SessionID, DBID, 1, "", "","");
                    // IsCheck 1 is tested before the result. An invoice that goes to review is
                    // reported as a successful payment awaiting approval, and no row is saved,
                    // even if the response carries an invoice number.
                    if (res.IsCheck == 1)
                    {
                        Message = "缴费成功，您的发票已进入待审核流程";
                    }
                    else if (res.result == "success" && CNullToStr(res.list[0].c_fphm) != "")
                    {
                        ReturnCode rtc = new ReturnCode();

                        // The parameters saved here match branch 13, except that no @Kprq is
                        // added. The connection is routed by DBID in the same way.
                        pl.addParameter("@BillNum", SqlDbType.VarChar, 1000, CNullToStr(res.list[0].c_fphm));
                        pl.addParameter("@BillCode", SqlDbType.VarChar, 1000, CNullToStr(res.list[0].c_fpdm));///电子非这个参数没有
                        pl.addParameter("@BillType", SqlDbType.VarChar, 10, GetDZBillType(DBID));
                        pl.addParameter("@BillTitle", SqlDbType.VarChar, 1000, CNullToStr(CustomerName));
                        pl.addParameter("@ChargePaymentIDs", SqlDbType.VarChar, 0, ChargePaymentID);
                        pl.addParameter("@ChargePreIDs", SqlDbType.VarChar, 0, ChargePreID);
                        pl.addParameter("@SessionID", SqlDbType.VarChar, 1000, SessionID);
                        pl.addParameter("@BillJPGUrl", SqlDbType.VarChar, 1000, CNullToStr(res.list[0].c_jpg_url));
                        pl.addParameter("@BillPDFUrl", SqlDbType.VarChar, 1000, CNullToStr(res.list[0].c_url));
                        pl.addParameter("@BillRemark", SqlDbType.VarChar, 1000, CNullToStr(Remark));
                        pl.addParameter("@CustomerTaxCode", SqlDbType.VarChar, 1000, CNullToStr(CustomerTaxCode));
                        pl.addParameter("@CustomerAddressPhone", SqlDbType.VarChar, 1000, CNullToStr(CustomerAddressPhone));
                        pl.addParameter("@CustomerBankAccount", SqlDbType.VarChar, 1000, CNullToStr(CustomerBankAccount));
                        pl.addParameter("@Fpqqlsh", SqlDbType.VarChar, 1000, CNullToStr(res.list[0].c_fpqqlsh));
                        pl.addParameter("@OrderNo", SqlDbType.VarChar, 1000, FPQQLSH);
                        pl.addParameter("@TaxNo", SqlDbType.VarChar, 1000, CNullToStr(res.taxNo));
                        pl.addParameter("@Identity", SqlDbType.VarChar, 1000, CNullToStr(res.identity));
                        pl.addParameter("@UserID", SqlDbType.BigInt, 8, (UserID > 0) ? UserID : SystemUsers.UserID);
                        if (DBID > 1)
                        {
                            string DBConn;
                            DBConn = SubConnStringRouteByDBID(DBID);
                            SqlConnection conn = new SqlConnection(Decrypt(DBConn));

                            rtc = DataSource.RunProc(conn, "Wygl_APP_Bill_InputSave", pl, ls_Table);
                        }
                        else
                        {
                            rtc = DataSource.RunProc("Wygl_APP_Bill_InputSave", pl, ls_Table);
                        }

                    }
                    else
                    {
                        if (res.result == "success")
                        {
                            Message = res.list[0].c_resultmsg + "[" + res.list[0].c_status + "]" + skMessage;
                        }
                        else
                        {
                            Message = res.errorMsg + "[" + res.result + "]" + skMessage;
                        }
                    }
                }
                else if (nBillType2 == 2)
                {
                    ReturnCode rtc = new ReturnCode();

                    // Branch 2 passes DBID to the posting call but always saves on the default
                    // connection. Only a returnCode of exactly "0000" counts as success.
                    eliWebService.ReturnElectronice res = bt.PostDZFPBillInfA9(FPQQLSH, CustomerName, ChargePaymentID, ChargePreID, SessionID, DBID);
                    if (res.returnCode == "0000")
                    {

                        pl.addParameter("@BillNum", SqlDbType.VarChar, 1000, CNullToStr(res.FP_HM));
                        pl.addParameter("@BillCode", SqlDbType.VarChar, 1000, CNullToStr(res.FP_DM));///二维码已经拆分
                        pl.addParameter("@BillType", SqlDbType.VarChar, 10, GetDZBillType());
                        pl.addParameter("@BillTitle", SqlDbType.VarChar, 1000, CNullToStr(CustomerName));
                        pl.addParameter("@ChargePaymentIDs", SqlDbType.VarChar, 0, ChargePaymentID);
                        pl.addParameter("@ChargePreIDs", SqlDbType.VarChar, 0, ChargePreID);
                        pl.addParameter("@SessionID", SqlDbType.VarChar, 1000, SessionID);
                        // This response has a single link, PDF_URL, which is stored as both the
                        // image and the PDF address. The bill type comes from GetDZBillType with
                        // no argument.
                        pl.addParameter("@BillJPGUrl", SqlDbType.VarChar, 1000, CNullToStr(res.PDF_URL));
                        pl.addParameter("@BillPDFUrl", SqlDbType.VarChar, 1000, CNullToStr(res.PDF_URL));
                        pl.addParameter("@BillRemark", SqlDbType.VarChar, 1000, CNullToStr(Remark));
                        pl.addParameter("@CustomerTaxCode", SqlDbType.VarChar, 1000, CNullToStr(CustomerTaxCode));
                        pl.addParameter("@CustomerAddressPhone", SqlDbType.VarChar, 1000, CNullToStr(CustomerAddressPhone));
                        pl.addParameter("@CustomerBankAccount", SqlDbType.VarChar, 1000, CNullToStr(CustomerBankAccount));
                        pl.addParameter("@Fpqqlsh", SqlDbType.VarChar, 1000, FPQQLSH);
                        pl.addParameter("@OrderNo", SqlDbType.VarChar, 1000, FPQQLSH);
                        pl.addParameter("@UserID", SqlDbType.BigInt, 8, (UserID > 0) ? UserID : SystemUsers.UserID);
                        rtc = DataSource.RunProc("Wygl_APP_Bill_InputSave", pl, ls_Table);

                    }
                    else
                    {
                        // On failure the provider's returnMsg and returnCode are combined with
                        // skMessage, and an empty table is returned.
                        Message = res.returnMsg + "[" + res.returnCode + "]" + skMessage;
                    }
                }
                else if (nBillType2 == 5)
                {
                    WHHZMResponse res = bt.WHPostDZFPBillInfA9(FPQQLSH, CustomerName,
                        ChargePaymentID, ChargePreID, SessionID, DBID, "");
                    // Either returnCode "0000" or a non-empty invoice number counts as success. A
                    // response that carries an FP_HM together with some other code is still saved.
                    if (res.RETURNCODE == "0000" || CNullToStr(res.FP_HM) != "")
                    {
                        ReturnCode rtc = new ReturnCode();

                        pl.addParameter("@BillNum", SqlDbType.VarChar, 1000, CNullToStr(res.FP_HM));
                        pl.addParameter("@BillCode", SqlDbType.VarChar, 1000, CNullToStr(res.FP_DM));///二维码已经拆分
                        pl.addParameter("@BillType", SqlDbType.VarChar, 10, GetDZBillType());
                        pl.addParameter("@BillTitle", SqlDbType.VarChar, 1000, CNullToStr(CustomerName));
                        pl.addParameter("@ChargePaymentIDs", SqlDbType.VarChar, 0, ChargePaymentID);
                        pl.addParameter("@ChargePreIDs", SqlDbType.VarChar, 0, ChargePreID);
                        pl.addParameter("@SessionID", SqlDbType.VarChar, 1000, SessionID);
                        pl.addParameter("@BillJPGUrl", SqlDbType.VarChar, 1000, CNullToStr(res.PDF_URL));
                        pl.addParameter("@BillPDFUrl", SqlDbType.VarChar, 1000, CNullToStr(res.PDF_URL));
                        pl.addParameter("@BillRemark", SqlDbType.VarChar, 1000, CNullToStr(Remark));
                        pl.addParameter("@CustomerTaxCode", SqlDbType.VarChar, 1000, CNullToStr(CustomerTaxCode));
                        pl.addParameter("@CustomerAddressPhone", SqlDbType.VarChar, 1000, CNullToStr(CustomerAddressPhone));
                        pl.addParameter("@CustomerBankAccount", SqlDbType.VarChar, 1000, CNullToStr(CustomerBankAccount));
                        pl.addParameter("@Fpqqlsh", SqlDbType.VarChar, 1000, FPQQLSH);
                        pl.addParameter("@OrderNo", SqlDbType.VarChar, 1000, FPQQLSH);
                        pl.addParameter("@UserID", SqlDbType.BigInt, 8, (UserID > 0) ? UserID : SystemUsers.UserID);
                        rtc = DataSource.RunProc("Wygl_APP_Bill_InputSave", pl, ls_Table);
                    }
                    else
                    {
                        Message = res.RETURNMESSAGE + "[" + res.RETURNCODE + "]" + skMessage;
                    }
                }
                else if (nBillType2 == 4)
                {
                    PublicTools pbs = new PublicTools();
                    TCISDZFPResponse res = bt.PostDZFPBillInfoTCIS(CustomerName,
                 ChargePaymentID, ChargePreID, SessionID);
                    // For this provider the string code "3" marks success. The invoice fields sit
                    // in res.@object; the @ prefix is the verbatim identifier form required
                    // because object is a C# keyword.
                    if (res.code == "3")
                    {
                        pl.addParameter("@BillNum", SqlDbType.VarChar, 1000, CNullToStr(res.@object.fphm));
                        pl.addParameter("@BillCode", SqlDbType.VarChar, 1000, CNullToStr(res.@object.fpdm));///电子非这个参数没有
                        pl.addParameter("@BillType", SqlDbType.VarChar, 10, GetDZBillType());
                        pl.addParameter("@BillTitle", SqlDbType.VarChar, 1000, CNullToStr(CustomerName));
                        pl.addParameter("@ChargePaymentIDs", SqlDbType.VarChar, 0, ChargePaymentID);
                        pl.addParameter("@ChargePreIDs", SqlDbType.VarChar, 0, ChargePreID);
                        pl.addParameter("@SessionID", SqlDbType.VarChar, 1000, SessionID);
                        // Both link columns receive res.url, passed with size 0. This branch adds
                        // no @OrderNo parameter, unlike the other saving branches.
                        pl.addParameter("@BillJPGUrl", SqlDbType.VarChar, 0, CNullToStr(res.url));///hcode非这个参数
                        pl.addParameter("@BillPDFUrl", SqlDbType.VarChar, 0, CNullToStr(res.url));
                        pl.addParameter("@BillRemark", SqlDbType.VarChar, 1000, CNullToStr(Remark));
                        pl.addParameter("@CustomerTaxCode", SqlDbType.VarChar, 1000, CNullToStr(CustomerTaxCode));
                        pl.addParameter("@CustomerAddressPhone", SqlDbType.VarChar, 1000, CNullToStr(CustomerAddressPhone));
                        pl.addParameter("@CustomerBankAccount", SqlDbType.VarChar, 1000, CNullToStr(CustomerBankAccount));
                        // @Fpqqlsh takes fpjym from the response, not the caller's FPQQLSH, so the
                        // caller's serial is not stored at all on this path.
                        pl.addParameter("@Fpqqlsh", SqlDbType.VarChar, 1000, CNullToStr(res.@object.fpjym));
                        pl.addParameter("@UserID", SqlDbType.BigInt, 8, (UserID > 0) ? UserID : SystemUsers.UserID);
                        ReturnCode rtc = DataSource.RunProc("Wygl_APP_Bill_InputSave", pl, ls_Table);

                    }
                    else
                    {
                        // Failure is any code other than "3". message and code are reported with
                        // skMessage, and nothing is saved.
                        Message = res.message + "[" + res.code + "]" + skMessage;
                    }
                }
                else if (nBillType2 == 1)
                {
                    ReturnCode rtc = new ReturnCode();

                    DZFPResponse res = null;

                    // With no caller bill type, the plain posting call is used. Otherwise
                    // GetDZTaxType decides, and a value above 3 switches to PostQDZFPBillInfo,
                    // which receives that value. For example, nBillType 0 always posts plainly,
                    // while a bill type that maps to tax type 4 takes the second call.
                    if (CNullToInt(nBillType) == 0)
                    {
                        res = bt.PostDZFPBillInfo(FPQQLSH, CustomerName, ChargePaymentID, ChargePreID, SessionID,"");
                    }
                    else
                    {
                        int isPaper = GetDZTaxType(0, nBillType);
                        if (isPaper > 3)
                        {
                            res = bt.PostQDZFPBillInfo(FPQQLSH, CustomerName, ChargePaymentID, ChargePreID, SessionID, "", isPaper,"");
                        }
                        else
                        {
                            res = bt.PostDZFPBillInfo(FPQQLSH, CustomerName, ChargePaymentID, ChargePreID, SessionID,"");
                        }
                    }
                    
                    // res is assigned on every route above, so this test always reads the response
                    // of the call that ran. ReturnCode 0 means success.
                    if (res.ReturnCode == 0)
                    {
                        pl.addParameter("@BillNum", SqlDbType.VarChar, 1000, CNullToStr(res.BillNum));
                        pl.addParameter("@BillCode", SqlDbType.VarChar, 1000, CNullToStr(res.BillCode));///电子非这个参数没有
                        // Here the bill type comes from the response, not from GetDZBillType or
                        // nBillType. Branches 8, 12, 16 and the later 7 do the same.
                        pl.addParameter("@BillType", SqlDbType.VarChar, 10, CNullToStr(res.BillType));
                        pl.addParameter("@BillTitle", SqlDbType.VarChar, 1000, CNullToStr(CustomerName));
                        pl.addParameter("@ChargePaymentIDs", SqlDbType.VarChar, 0, ChargePaymentID);
                        pl.addParameter("@ChargePreIDs", SqlDbType.VarChar, 0, ChargePreID);
                        pl.addParameter("@SessionID", SqlDbType.VarChar, 1000, SessionID);
                        pl.addParameter("@BillJPGUrl", SqlDbType.VarChar, 1000, CNullToStr(res.BillJPGUrl));
                        pl.addParameter("@BillPDFUrl", SqlDbType.VarChar, 1000, CNullToStr(res.BillPDFUrl));
                        pl.addParameter("@BillRemark", SqlDbType.VarChar, 1000, CNullToStr(Remark));
                        pl.addParameter("@CustomerTaxCode", SqlDbType.VarChar, 1000, CNullToStr(CustomerTaxCode));
                        pl.addParameter("@CustomerAddressPhone", SqlDbType.VarChar, 1000, CNullToStr(CustomerAddressPhone));
                        pl.addParameter("@CustomerBankAccount", SqlDbType.VarChar, 1000, CNullToStr(CustomerBankAccount));
                        pl.addParameter("@Fpqqlsh", SqlDbType.VarChar, 1000, FPQQLSH);
                        pl.addParameter("@OrderNo", SqlDbType.VarChar, 1000, FPQQLSH);

                        pl.addParameter("@UserID", SqlDbType.BigInt, 8, (UserID > 0) ? UserID : SystemUsers.UserID);

                        rtc = DataSource.RunProc("Wygl_APP_Bill_InputSave", pl, ls_Table);

                    }
                    else
                    {
                        Message = res.ReturnMsg + "[" + res.ReturnCode + "]" + skMessage;
                    }
                }
                else if (nBillType2 == 6)
                {
                    // As in branch 5, a non-empty FPHM alone is enough to save, even when
                    // RETURNCODE is not "0000". The single PDFURL fills both link columns.
                    SzAisinoDzfpResult res = bt.PostSzAisinoDzfp(FPQQLSH, CustomerName, ChargePaymentID, ChargePreID, SessionID, DBID, "", "");
                    if (res.RETURNCODE == "0000" || CNullToStr(res.FPHM) != "")
                    {
                        ReturnCode rtc = new ReturnCode();

                        pl.addParameter("@BillNum", SqlDbType.VarChar, 1000, CNullToStr(res.FPHM));///二维码已经拆分
                        pl.addParameter("@BillCode", SqlDbType.VarChar, 1000, CNullToStr(res.FPDM));///二维码已经拆分
                        pl.addParameter("@BillType", SqlDbType.VarChar, 10, GetDZBillType());
                        pl.addParameter("@BillTitle", SqlDbType.VarChar, 1000, CNullToStr(CustomerName));
                        pl.addParameter("@ChargePaymentIDs", SqlDbType.VarChar, 0, ChargePaymentID);
                        pl.addParameter("@ChargePreIDs", SqlDbType.VarChar, 0, ChargePreID);
                        pl.addParameter("@SessionID", SqlDbType.VarChar, 1000, SessionID);
                        pl.addParameter("@BillJPGUrl", SqlDbType.VarChar, 1000, CNullToStr(res.PDFURL));
                        pl.addParameter("@BillPDFUrl", SqlDbType.VarChar, 1000, CNullToStr(res.PDFURL));
                        pl.addParameter("@BillRemark", SqlDbType.VarChar, 1000, CNullToStr(Remark));
                        pl.addParameter("@CustomerTaxCode", SqlDbType.VarChar, 1000, CNullToStr(CustomerTaxCode));
                        pl.addParameter("@CustomerAddressPhone", SqlDbType.VarChar, 1000, CNullToStr(CustomerAddressPhone));
                        pl.addParameter("@CustomerBankAccount", SqlDbType.VarChar, 1000, CNullToStr(CustomerBankAccount));
                        pl.addParameter("@Fpqqlsh", SqlDbType.VarChar, 1000, FPQQLSH);
                        pl.addParameter("@OrderNo", SqlDbType.VarChar, 1000, FPQQLSH);
                        pl.addParameter("@UserID", SqlDbType.BigInt, 8, (UserID > 0) ? UserID : SystemUsers.UserID);
                        rtc = DataSource.RunProc("Wygl_APP_Bill_InputSave", pl, ls_Table);
                    }
                    else
                    {
                        Message = res.RETURNMSG + "[" + res.RETURNCODE + "]" + skMessage;
                    }
                }
                else if (nBillType2 == 7)
                {
                    ReturnCode rtc = new ReturnCode();

                    // This is the provider 7 path reached when isSweep is below 4. Unlike the
                    // earlier branch 7, it posts through bt, passes DBID, and takes the bill type
                    // from the response.
                    DZFPResponse res = bt.PostDZFPBillInfo51(FPQQLSH, CustomerName, ChargePaymentID, ChargePreID, SessionID, DBID,"");
                    if (res.ReturnCode == 0)
                    {
                        pl.addParameter("@BillNum", SqlDbType.VarChar, 1000, CNullToStr(res.BillNum));
                        pl.addParameter("@BillCode", SqlDbType.VarChar, 1000, CNullToStr(res.BillCode));///电子非这个参数没有
                        pl.addParameter("@BillType", SqlDbType.VarChar, 10, CNullToStr(res.BillType));
                        pl.addParameter("@BillTitle", SqlDbType.VarChar, 1000, CNullToStr(CustomerName));
                        pl.addParameter("@ChargePaymentIDs", SqlDbType.VarChar, 0, ChargePaymentID);
                        pl.addParameter("@ChargePreIDs", SqlDbType.VarChar, 0, ChargePreID);
                        pl.addParameter("@SessionID", SqlDbType.VarChar, 1000, SessionID);
                        pl.addParameter("@BillJPGUrl", SqlDbType.VarChar, 1000, CNullToStr(res.BillJPGUrl));
                        pl.addParameter("@BillPDFUrl", SqlDbType.VarChar, 1000, CNullToStr(res.BillPDFUrl));
                        pl.addParameter("@BillRemark", SqlDbType.VarChar, 1000, CNullToStr(Remark));
                        pl.addParameter("@CustomerTaxCode", SqlDbType.VarChar, 1000, CNullToStr(CustomerTaxCode));
                        pl.addParameter("@CustomerAddressPhone", SqlDbType.VarChar, 1000, CNullToStr(CustomerAddressPhone));
                        pl.addParameter("@CustomerBankAccount", SqlDbType.VarChar, 1000, CNullToStr(CustomerBankAccount));
                        pl.addParameter("@Fpqqlsh", SqlDbType.VarChar, 1000, FPQQLSH);
                        pl.addParameter("@OrderNo", SqlDbType.VarChar, 1000, FPQQLSH);

                        pl.addParameter("@UserID", SqlDbType.BigInt, 8, (UserID > 0) ? UserID : SystemUsers.UserID);

                        rtc = DataSource.RunProc("Wygl_APP_Bill_InputSave", pl, ls_Table);

                    }
                    else
                    {
                        Message = res.ReturnMsg + "[" + res.ReturnCode + "]" + skMessage;
                    }
                }
                else if (nBillType2 == 8)
                {

                    ReturnCode rtc = new ReturnCode();

                    // The branch client is built from the same customer and user fields as bt. It
                    // posts with DBID, and success again means ReturnCode 0, with the bill type
                    // taken from the response.
                    InvoiceFJBW bw = new InvoiceFJBW(CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount, Remark, kPRUserName,
                        fHRUserName, sKRUserName, MobilePhone);

                    Obtelix.ElecInvoice.DZFPResponse res = bw.PostDZFPBillInfoFJ(FPQQLSH, CustomerName,
                 ChargePaymentID, ChargePreID, SessionID, DBID,"");
                    if (res.ReturnCode == 0)
                    {
                        pl.addParameter("@BillNum", SqlDbType.VarChar, 1000, CNullToStr(res.BillNum));
                        pl.addParameter("@BillCode", SqlDbType.VarChar, 1000, CNullToStr(res.BillCode));
                        pl.addParameter("@BillType", SqlDbType.VarChar, 10, CNullToStr(res.BillType));
                        pl.addParameter("@BillTitle", SqlDbType.VarChar, 1000, CNullToStr(CustomerName));
                        pl.addParameter("@ChargePaymentIDs", SqlDbType.VarChar, 0, ChargePaymentID);
                        pl.addParameter("@ChargePreIDs", SqlDbType.VarChar, 0, ChargePreID);
                        pl.addParameter("@SessionID", SqlDbType.VarChar, 1000, SessionID);
                        pl.addParameter("@BillJPGUrl", SqlDbType.VarChar, 1000, CNullToStr(res.BillJPGUrl));
                        pl.addParameter("@BillPDFUrl", SqlDbType.VarChar, 1000, CNullToStr(res.BillPDFUrl));
                        pl.addParameter("@BillRemark", SqlDbType.VarChar, 1000, CNullToStr(Remark));
                        pl.addParameter("@CustomerTaxCode", SqlDbType.VarChar, 1000, CNullToStr(CustomerTaxCode));
                        pl.addParameter("@CustomerAddressPhone", SqlDbType.VarChar, 1000, CNullToStr(CustomerAddressPhone));
                        pl.addParameter("@CustomerBankAccount", SqlDbType.VarChar, 1000, CNullToStr(CustomerBankAccount));
                        pl.addParameter("@Fpqqlsh", SqlDbType.VarChar, 1000, FPQQLSH);
                        pl.addParameter("@OrderNo", SqlDbType.VarChar, 1000, FPQQLSH);

                        pl.addParameter("@UserID", SqlDbType.BigInt, 8, (UserID > 0) ? UserID : SystemUsers.UserID);

                        rtc = DataSource.RunProc("Wygl_APP_Bill_InputSave", pl, ls_Table);

                    }
                    else
                    {
                        Message = res.ReturnMsg + "[" + res.ReturnCode + "]" + skMessage;
                    }


                }
                else if (nBillType2 == 9)
                {

                    ReturnCode rtc = new ReturnCode();

                    InvoiceHY bw = new InvoiceHY(CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount, Remark, kPRUserName,
                        fHRUserName, sKRUserName, MobilePhone);

                    BussResult res = bw.PostDZFPBillInfoHY(FPQQLSH, CustomerName,
                 ChargePaymentID, ChargePreID, SessionID, DBID, "");
                    // The provider signals success with the exact upper-case string "SUCCESS". The
                    // image and PDF links are stored separately, from jpg_url and url.
                    if (res.result == "SUCCESS")
                    {
                        pl.addParameter("@BillNum", SqlDbType.VarChar, 1000, CNullToStr(res.fp_hm));
                        pl.addParameter("@BillCode", SqlDbType.VarChar, 1000, CNullToStr(res.fp_dm));
                        pl.addParameter("@BillType", SqlDbType.VarChar, 10, GetDZBillType());
                        pl.addParameter("@BillTitle", SqlDbType.VarChar, 1000, CNullToStr(CustomerName));
                        pl.addParameter("@ChargePaymentIDs", SqlDbType.VarChar, 0, ChargePaymentID);
                        pl.addParameter("@ChargePreIDs", SqlDbType.VarChar, 0, ChargePreID);
                        pl.addParameter("@SessionID", SqlDbType.VarChar, 1000, SessionID);
                        pl.addParameter("@BillJPGUrl", SqlDbType.VarChar, 1000, CNullToStr(res.jpg_url));
                        pl.addParameter("@BillPDFUrl", SqlDbType.VarChar, 1000, CNullToStr(res.url));
                        pl.addParameter("@BillRemark", SqlDbType.VarChar, 1000, CNullToStr(Remark));
                        pl.addParameter("@CustomerTaxCode", SqlDbType.VarChar, 1000, CNullToStr(CustomerTaxCode));
                        pl.addParameter("@CustomerAddressPhone", SqlDbType.VarChar, 1000, CNullToStr(CustomerAddressPhone));
                        pl.addParameter("@CustomerBankAccount", SqlDbType.VarChar, 1000, CNullToStr(CustomerBankAccount));
                        pl.addParameter("@Fpqqlsh", SqlDbType.VarChar, 1000, FPQQLSH);
                        pl.addParameter("@OrderNo", SqlDbType.VarChar, 1000, FPQQLSH);

                        pl.addParameter("@UserID", SqlDbType.BigInt, 8, (UserID > 0) ? UserID : SystemUsers.UserID);

                        rtc = DataSource.RunProc("Wygl_APP_Bill_InputSave", pl, ls_Table);

                    }
                    else
                    {
                        // Any result other than "SUCCESS" reports msg and result, and the table
                        // returns empty.
                        Message = res.msg + "[" + res.result + "]" + skMessage;
                    }


                }
                else if (nBillType2 == 10)
                {

                    ReturnCode rtc = new ReturnCode();

                    Obtelix.ElecInvoice.InvoiceBaiWang bw = new Obtelix.ElecInvoice.InvoiceBaiWang(CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount, Remark, kPRUserName,
                        fHRUserName, sKRUserName, MobilePhone);

                    com.baiwang.bop.response.entity.InvoiceOpenResponse res = bw.PostDZFPBillInfoBw(FPQQLSH, CustomerName,
                 ChargePaymentID, ChargePreID, SessionID, 0,"");
                    // Success means a non-empty invoiceNo. Unlike the isSweep path of provider 7,
                    // this branch also saves invoiceCode and takes the bill type from
                    // GetDZBillType().
                    if (CNullToStr(res.invoiceNo) != "")
                    {
                        pl.addParameter("@BillNum", SqlDbType.VarChar, 1000, CNullToStr(res.invoiceNo));
                        pl.addParameter("@BillCode", SqlDbType.VarChar, 1000, CNullToStr(res.invoiceCode));
                        pl.addParameter("@BillType", SqlDbType.VarChar, 10, GetDZBillType());
                        pl.addParameter("@BillTitle", SqlDbType.VarChar, 1000, CNullToStr(CustomerName));
                        pl.addParameter("@ChargePaymentIDs", SqlDbType.VarChar, 0, ChargePaymentID);
                        pl.addParameter("@ChargePreIDs", SqlDbType.VarChar, 0, ChargePreID);
                        pl.addParameter("@SessionID", SqlDbType.VarChar, 1000, SessionID);
                        pl.addParameter("@BillJPGUrl", SqlDbType.VarChar, 1000, CNullToStr(res.message));
                        pl.addParameter("@BillPDFUrl", SqlDbType.VarChar, 1000, CNullToStr(res.message));
                        pl.addParameter("@BillRemark", SqlDbType.VarChar, 1000, CNullToStr(Remark));
                        pl.addParameter("@CustomerTaxCode", SqlDbType.VarChar, 1000, CNullToStr(CustomerTaxCode));
                        pl.addParameter("@CustomerAddressPhone", SqlDbType.VarChar, 1000, CNullToStr(CustomerAddressPhone));
                        pl.addParameter("@CustomerBankAccount", SqlDbType.VarChar, 1000, CNullToStr(CustomerBankAccount));
                        pl.addParameter("@Fpqqlsh", SqlDbType.VarChar, 1000, FPQQLSH);
                        pl.addParameter("@OrderNo", SqlDbType.VarChar, 1000, FPQQLSH);
                        pl.addParameter("@UserID", SqlDbType.BigInt, 8, (UserID > 0) ? UserID : SystemUsers.UserID);
                        rtc = DataSource.RunProc("Wygl_APP_Bill_InputSave", pl, ls_Table);

                    }
                    else
                    {
                        Message = res.message + "[" + res.code + "]" + skMessage;
                    }
                }
                else if (nBillType2 == 11)
                {

                    ReturnCode rtc = new ReturnCode();

                    InvoiceLeShui bw = new InvoiceLeShui(CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount, Remark, kPRUserName,
                        fHRUserName, sKRUserName, MobilePhone);
                    InvoicePdfResult res = bw.PostDZFPBillInfoSL(FPQQLSH, CustomerName, ChargePaymentID, ChargePreID, SessionID, "", DBID, Email);
                    // Email and DBID go to the posting call. Success needs objects to be present
                    // and to carry an invoice number. Because && stops early, a null objects
                    // reports msg and code and never reads invNo.
                    if (res.objects != null && CNullToStr(res.objects.invNo) != "")
                    {


                        pl.addParameter("@BillNum", SqlDbType.VarChar, 1000, CNullToStr(res.objects.invNo));
                        pl.addParameter("@BillCode", SqlDbType.VarChar, 1000, CNullToStr(res.objects.invCode));
                        pl.addParameter("@BillType", SqlDbType.VarChar, 10, GetDZBillType());
                        pl.addParameter("@BillTitle", SqlDbType.VarChar, 1000, CNullToStr(CustomerName));
                        pl.addParameter("@ChargePaymentIDs", SqlDbType.VarChar, 0, ChargePaymentID);
                        pl.addParameter("@ChargePreIDs", SqlDbType.VarChar, 0, ChargePreID);
                        pl.addParameter("@SessionID", SqlDbType.VarChar, 1000, SessionID);
                        pl.addParameter("@BillJPGUrl", SqlDbType.VarChar, 1000, CNullToStr(res.objects.pdfUrl));
                        pl.addParameter("@BillPDFUrl", SqlDbType.VarChar, 1000, CNullToStr(res.objects.pdfUrl));
                        pl.addParameter("@BillRemark", SqlDbType.VarChar, 1000, CNullToStr(Remark));
                        pl.addParameter("@CustomerTaxCode", SqlDbType.VarChar, 1000, CNullToStr(CustomerTaxCode));
                        pl.addParameter("@CustomerAddressPhone", SqlDbType.VarChar, 1000, CNullToStr(CustomerAddressPhone));
                        pl.addParameter("@CustomerBankAccount", SqlDbType.VarChar, 1000, CNullToStr(CustomerBankAccount));
                        pl.addParameter("@Fpqqlsh", SqlDbType.VarChar, 1000, CNullToStr(res.objects.billGuid));///乐税需要返回的GUID
                        pl.addParameter("@OrderNo", SqlDbType.VarChar, 1000, FPQQLSH);
                        pl.addParameter("@UserID", SqlDbType.BigInt, 8, (UserID > 0) ? UserID : SystemUsers.UserID);
                        // Only this branch adds @Uid, passing the caller's UID on to the
                        // procedure. billGuid, not the caller's serial, becomes @Fpqqlsh.
                        pl.addParameter("@Uid", SqlDbType.VarChar, 1000, UID);
                        rtc = DataSource.RunProc("Wygl_APP_Bill_InputSave", pl, ls_Table);

                    }
                    else
                    {
                        Message = res.msg + "[" + res.code + "]" + skMessage;
                    }
                }
                else if (nBillType2 == 12)
                {
                    ReturnCode rtc = new ReturnCode();

                    InvoiceTorvomex bw = new InvoiceTorvomex(CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount, Remark, kPRUserName,
                        fHRUserName, sKRUserName, MobilePhone);
                    // Unlike branches 14, 15, 20 and 21, isSweep1 is computed by GetDZTaxType even
                    // when nBillType is 0. Its value for a zero bill type therefore depends
                    // entirely on that method.
                    int isSweep1 = GetDZTaxType(0, nBillType);//二维码扫码开票

                    GxDZFPResponse res = new GxDZFPResponse();
                    if (isSweep1 > 3)
                    {
                        // Values above 3 select PostBillInfoSL, which is the only call here that
                        // receives IsAlipayCharge and TDYS03. Otherwise the plain posting call is
                        // used.
                        res = bw.PostBillInfoSL(FPQQLSH, CustomerName, ChargePaymentID, ChargePreID, SessionID, isSweep1, IsAlipayCharge, "", "","",TDYS03);
                    }
                    else
                    {
                        res = bw.PostDZFPBillInfo(FPQQLSH, CustomerName, ChargePaymentID, ChargePreID, SessionID, "","");
                    }
                   

                    if (res.ReturnCode == 0)
                    {
                        pl.addParameter("@BillNum", SqlDbType.VarChar, 1000, CNullToStr(res.BillNum));
                        pl.addParameter("@BillCode", SqlDbType.VarChar, 1000, CNullToStr(res.BillCode));
                        pl.addParameter("@BillType", SqlDbType.VarChar, 10, CNullToStr(res.BillType));
                        pl.addParameter("@BillTitle", SqlDbType.VarChar, 1000, CNullToStr(CustomerName));
                        pl.addParameter("@ChargePaymentIDs", SqlDbType.VarChar, 0, ChargePaymentID);
                        pl.addParameter("@ChargePreIDs", SqlDbType.VarChar, 0, ChargePreID);
                        pl.addParameter("@SessionID", SqlDbType.VarChar, 1000, SessionID);
                        pl.addParameter("@BillJPGUrl", SqlDbType.VarChar, 1000, CNullToStr(res.BillJPGUrl));
                        pl.addParameter("@BillPDFUrl", SqlDbType.VarChar, 1000, CNullToStr(res.BillPDFUrl));
                        pl.addParameter("@BillRemark", SqlDbType.VarChar, 1000, CNullToStr(Remark));
                        pl.addParameter("@CustomerTaxCode", SqlDbType.VarChar, 1000, CNullToStr(CustomerTaxCode));
                        pl.addParameter("@CustomerAddressPhone", SqlDbType.VarChar, 1000, CNullToStr(CustomerAddressPhone));
                        pl.addParameter("@CustomerBankAccount", SqlDbType.VarChar, 1000, CNullToStr(CustomerBankAccount));
                        pl.addParameter("@Fpqqlsh", SqlDbType.VarChar, 1000, FPQQLSH);
                        pl.addParameter("@OrderNo", SqlDbType.VarChar, 1000, FPQQLSH);

                        pl.addParameter("@UserID", SqlDbType.BigInt, 8, (UserID > 0) ? UserID : SystemUsers.UserID);

                        rtc = DataSource.RunProc("Wygl_APP_Bill_InputSave", pl, ls_Table);


                    }
                    else
                    {
                        Message = res.ReturnMsg + "[" + res.ReturnCode + "]" + skMessage;
                    }
                }
                else if (nBillType2 == 15)
                {
                    int isSweep1 = 1;//二维码扫码开票
                    if (nBillType > 0)
                    {
                        isSweep1 = GetDZTaxType(0, nBillType);
                    }
 

                    ReturnCode rtc = new ReturnCode();

                    InvoiceJSBW bw = new InvoiceJSBW(CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount, Remark, kPRUserName,
                        fHRUserName, sKRUserName, MobilePhone);

                    // isSweep1, TDYS03 and DBID go to the posting call. isSweep1 defaults to 1
                    // when no positive nBillType is given.
                    BussResultJSBW res = bw.PostDZFPBillInfoHY(FPQQLSH, CustomerName,
                 ChargePaymentID, ChargePreID, SessionID, DBID, "", isSweep1, TDYS03);
                    
                    // Success needs result "SUCCESS" and an fp_hm that is not the empty string.
                    // Both link columns take res.url.
                    if (res.result == "SUCCESS" && res.fp_hm != "")
                    {
                        pl.addParameter("@BillNum", SqlDbType.VarChar, 1000, CNullToStr(res.fp_hm));
                        pl.addParameter("@BillCode", SqlDbType.VarChar, 1000, CNullToStr(res.fp_dm));
                        if(nBillType>0)
                        {
                            pl.addParameter("@BillType", SqlDbType.VarChar, 10, nBillType);
                        }
                        else
                        {
                            pl.addParameter("@BillType", SqlDbType.VarChar, 10, GetDZBillType());
                        }
                        pl.addParameter("@BillTitle", SqlDbType.VarChar, 1000, CNullToStr(CustomerName));
                        pl.addParameter("@ChargePaymentIDs", SqlDbType.VarChar, 0, ChargePaymentID);
                        pl.addParameter("@ChargePreIDs", SqlDbType.VarChar, 0, ChargePreID);
                        pl.addParameter("@SessionID", SqlDbType.VarChar, 1000, SessionID);
                        pl.addParameter("@BillJPGUrl", SqlDbType.VarChar, 1000, CNullToStr(res.url));
                        pl.addParameter("@BillPDFUrl", SqlDbType.VarChar, 1000, CNullToStr(res.url));
                        pl.addParameter("@BillRemark", SqlDbType.VarChar, 1000, CNullToStr(Remark));
                        pl.addParameter("@CustomerTaxCode", SqlDbType.VarChar, 1000, CNullToStr(CustomerTaxCode));
                        pl.addParameter("@CustomerAddressPhone", SqlDbType.VarChar, 1000, CNullToStr(CustomerAddressPhone));
                        pl.addParameter("@CustomerBankAccount", SqlDbType.VarChar, 1000, CNullToStr(CustomerBankAccount));
                        pl.addParameter("@Fpqqlsh", SqlDbType.VarChar, 1000, FPQQLSH);
                        pl.addParameter("@OrderNo", SqlDbType.VarChar, 1000, FPQQLSH);

                        pl.addParameter("@UserID", SqlDbType.BigInt, 8, (UserID > 0) ? UserID : SystemUsers.UserID);

                        rtc = DataSource.RunProc("Wygl_APP_Bill_InputSave", pl, ls_Table);
                      
                        // This is the only branch that checks the procedure's return. A positive
                        // Code removes the session through DeleteSessionID. A Code of zero or less
                        // marks the request serial failed through DoFailDzBillInfo, passing 0.
                        if(rtc.Code>0)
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
                        // A provider failure also marks the serial failed before Message is set.
                        // Every failure route in this branch therefore calls DoFailDzBillInfo.
                        DoFailDzBillInfo(FPQQLSH, 0);
                        Message = res.msg + "[" + res.result + "]" + skMessage;
                    }
                }
                else if (nBillType2 == 16)
                {

                    ReturnCode rtc = new ReturnCode();

                    InvoiceHTJH bw = new InvoiceHTJH(CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount, Remark, kPRUserName,
                        fHRUserName, sKRUserName, MobilePhone, Email);
                    Obtelix.ElecInvoice.DZFPResponse res = new Obtelix.ElecInvoice.DZFPResponse();
                    int isSweep1 = GetDZTaxType(0, nBillType);
                    // Above 3, the request goes through PostQDZFPBillInfo together with isSweep1,
                    // TDYS03 and Remark. Otherwise it goes through PostDZFPBillInfoCxfServerKp.
                    // Both calls pass DBID and 1.
                    if (isSweep1 > 3)
                    {
                        res = bw.PostQDZFPBillInfo(FPQQLSH, CustomerName, ChargePaymentID, ChargePreID, SessionID, DBID, 1, isSweep1, "", "", TDYS03, 0, Remark);
                    }
                    else
                    {
                       res = bw.PostDZFPBillInfoCxfServerKp(FPQQLSH, CustomerName, ChargePaymentID, ChargePreID, SessionID, DBID, 1, "", "", "");
                    }
                    if (res.ReturnCode == 0)
                    {
                        // For company ID 262, the serial returned by the provider replaces the
                        // caller's FPQQLSH before saving. @Fpqqlsh and @OrderNo then both carry
                        // the provider's value for that company.
                        if (SystemCompany.Company.CompanyID == 262) FPQQLSH = res.FPQQLSH;

                        pl.addParameter("@BillNum", SqlDbType.VarChar, 1000, CNullToStr(res.BillNum));
                        pl.addParameter("@BillCode", SqlDbType.VarChar, 1000, CNullToStr(res.BillCode));
                        pl.addParameter("@BillType", SqlDbType.VarChar, 10, CNullToStr(res.BillType));
                        pl.addParameter("@BillTitle", SqlDbType.VarChar, 1000, CNullToStr(CustomerName));
                        pl.addParameter("@ChargePaymentIDs", SqlDbType.VarChar, 0, ChargePaymentID);
                        pl.addParameter("@ChargePreIDs", SqlDbType.VarChar, 0, ChargePreID);
                        pl.addParameter("@SessionID", SqlDbType.VarChar, 1000, SessionID);
                        pl.addParameter("@BillJPGUrl", SqlDbType.VarChar, 1000, CNullToStr(res.BillJPGUrl));
                        pl.addParameter("@BillPDFUrl", SqlDbType.VarChar, 1000, CNullToStr(res.BillPDFUrl));
                        pl.addParameter("@BillRemark", SqlDbType.VarChar, 1000, CNullToStr(Remark));
                        pl.addParameter("@CustomerTaxCode", SqlDbType.VarChar, 1000, CNullToStr(CustomerTaxCode));
                        pl.addParameter("@CustomerAddressPhone", SqlDbType.VarChar, 1000, CNullToStr(CustomerAddressPhone));
                        pl.addParameter("@CustomerBankAccount", SqlDbType.VarChar, 1000, CNullToStr(CustomerBankAccount));
                        pl.addParameter("@Fpqqlsh", SqlDbType.VarChar, 1000, FPQQLSH);
                        pl.addParameter("@OrderNo", SqlDbType.VarChar, 1000, FPQQLSH);

                        pl.addParameter("@UserID", SqlDbType.BigInt, 8, (UserID > 0) ? UserID : SystemUsers.UserID);

                        rtc = DataSource.RunProc("Wygl_APP_Bill_InputSave", pl, ls_Table);


                    }
                    else
                    {
                        Message = res.ReturnMsg + "[" + res.ReturnCode + "]" + skMessage;
                    }


                }
                else if (nBillType2 == 17)//诺诺制单
                {
                    ReturnCode rtc = new ReturnCode();

                    InvoiceNuonuoEnterprise bw = new InvoiceNuonuoEnterprise(CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount,
                        Remark, kPRUserName, fHRUserName, sKRUserName, MobilePhone, Email);
                    NNQueryElectricKpResult res = bw.PostDZFPBillInfoCxfServerKp(FPQQLSH, CustomerName,
                         ChargePaymentID, ChargePreID, SessionID, DBID, 1, "");
                    // Success means code "E0000" plus a non-empty invoiceNo in the first result.
                    // As in branches 18 and 19, the bill type is GetBillType(1).
                    if (res.code == "E0000" && CNullToStr(res.result[0].invoiceNo) != "")
                    {
                        pl.addParameter("@BillNum", SqlDbType.VarChar, 1000, CNullToStr(res.result[0].invoiceNo));
                        pl.addParameter("@BillCode", SqlDbType.VarChar, 1000, CNullToStr(res.result[0].invoiceCode));///电子非这个参数没有
                        pl.addParameter("@BillType", SqlDbType.VarChar, 10, GetBillType(1));
                        pl.addParameter("@BillTitle", SqlDbType.VarChar, 1000, CNullToStr(CustomerName));
                        pl.addParameter("@ChargePaymentIDs", SqlDbType.VarChar, 0, ChargePaymentID);
                        pl.addParameter("@ChargePreIDs", SqlDbType.VarChar, 0, ChargePreID);
                        pl.addParameter("@SessionID", SqlDbType.VarChar, 1000, SessionID);
                        pl.addParameter("@BillJPGUrl", SqlDbType.VarChar, 1000, CNullToStr(res.result[0].pictureUrl));
                        pl.addParameter("@BillPDFUrl", SqlDbType.VarChar, 1000, CNullToStr(res.result[0].pdfUrl));
                        pl.addParameter("@BillRemark", SqlDbType.VarChar, 1000, CNullToStr(Remark));
                        pl.addParameter("@CustomerTaxCode", SqlDbType.VarChar, 1000, CNullToStr(CustomerTaxCode));
                        pl.addParameter("@CustomerAddressPhone", SqlDbType.VarChar, 1000, CNullToStr(CustomerAddressPhone));
                        pl.addParameter("@CustomerBankAccount", SqlDbType.VarChar, 1000, CNullToStr(CustomerBankAccount));
                        pl.addParameter("@Fpqqlsh", SqlDbType.VarChar, 1000, FPQQLSH);
                        pl.addParameter("@OrderNo", SqlDbType.VarChar, 1000, FPQQLSH);

                        pl.addParameter("@UserID", SqlDbType.BigInt, 8, (UserID > 0) ? UserID : SystemUsers.UserID);

                        rtc = DataSource.RunProc("Wygl_APP_Bill_InputSave", pl, ls_Table);

                    }
                    else
                    {
                        Message = res.result[0].statusMsg + "[" + res.result[0].failCause + "]" + skMessage;
                        // From this branch onward, failures throw instead of returning with
                        // Message. The outer catch passes on the status text and failure cause, so
                        // the caller gets an exception and no table.
                        throw (new Exception(Message));
                    }
                }
                else if (nBillType2 == 18)//中盛制单
                {


                    // The GUID without hyphens is 32 hex characters, and it pads a short serial to
                    // exactly 20. A 6-character FPQQLSH gains the GUID's first 14 characters,
                    // while a serial of 20 or more is left as it is. The padded value is posted
                    // and saved as both @Fpqqlsh and @OrderNo.
                    string guid = Guid.NewGuid().ToString().Replace("-", "").Substring(0, 32);
                    if (FPQQLSH.Length < 20)
                    {
                        FPQQLSH=FPQQLSH + guid.Substring(0, 20 - FPQQLSH.Length);
                    }


                    ReturnCode rtc = new ReturnCode();

                    InvoiceZS bw = new InvoiceZS (CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount,
                        Remark, kPRUserName, fHRUserName, sKRUserName, MobilePhone, Email);
                    InvoiceZS.ZSQueryElectricKpResult res = bw.PostDZFPBillInfoCxfServerKp(FPQQLSH, CustomerName,
                         ChargePaymentID, ChargePreID, SessionID, DBID, 1, "");
                    // Success needs code "0" and a non-empty invoiceNumber in data. PDFUrl fills
                    // both link columns.
                    if (res.code == "0" && CNullToStr(res.data.invoiceNumber) != "")
                    {
                        pl.addParameter("@BillNum", SqlDbType.VarChar, 1000, CNullToStr(res.data.invoiceNumber));
                        pl.addParameter("@BillCode", SqlDbType.VarChar, 1000, CNullToStr(res.data.invoiceCode));///电子非这个参数没有
                        pl.addParameter("@BillType", SqlDbType.VarChar, 10, GetBillType(1));
                        pl.addParameter("@BillTitle", SqlDbType.VarChar, 1000, CNullToStr(CustomerName));
                        pl.addParameter("@ChargePaymentIDs", SqlDbType.VarChar, 0, ChargePaymentID);
                        pl.addParameter("@ChargePreIDs", SqlDbType.VarChar, 0, ChargePreID);
                        pl.addParameter("@SessionID", SqlDbType.VarChar, 1000, SessionID);
                        pl.addParameter("@BillJPGUrl", SqlDbType.VarChar, 1000, CNullToStr(res.data.PDFUrl));
                        pl.addParameter("@BillPDFUrl", SqlDbType.VarChar, 1000, CNullToStr(res.data.PDFUrl));
                        pl.addParameter("@BillRemark", SqlDbType.VarChar, 1000, CNullToStr(Remark));
                        pl.addParameter("@CustomerTaxCode", SqlDbType.VarChar, 1000, CNullToStr(CustomerTaxCode));
                        pl.addParameter("@CustomerAddressPhone", SqlDbType.VarChar, 1000, CNullToStr(CustomerAddressPhone));
                        pl.addParameter("@CustomerBankAccount", SqlDbType.VarChar, 1000, CNullToStr(CustomerBankAccount));
                        pl.addParameter("@Fpqqlsh", SqlDbType.VarChar, 1000, FPQQLSH);
                        pl.addParameter("@OrderNo", SqlDbType.VarChar, 1000, FPQQLSH);

                        // Branches 18 and 19 do not use UserID, not even a value remapped above,
                        // and always save SystemUsers.UserID.
                        pl.addParameter("@UserID", SqlDbType.BigInt, 8, SystemUsers.UserID);

                        rtc = DataSource.RunProc("Wygl_APP_Bill_InputSave", pl, ls_Table);

                    }
                    else
                    {
                        Message = res.message + "[" + res.code + "]" + skMessage;
                        throw (new Exception(Message));
                    }
                }
                else if (nBillType2 == 19)
                {
                    ReturnCode rtc = new ReturnCode();

                    InvoiceGX bw = new InvoiceGX(CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount,
                        Remark, kPRUserName, fHRUserName, sKRUserName, MobilePhone, Email);
                    InvoiceGX.GXQueryElectricKpResult res = bw.PostDZFPBillInfoCxfServerKp(FPQQLSH, CustomerName,
                         ChargePaymentID, ChargePreID, SessionID, DBID, 1, "");
                    // This branch requires code "0000" with a non-empty FP_HM. The rest mirrors
                    // branch 18, including PDF_URL in both link columns and throwing on failure.
                    if (res.code == "0000" && CNullToStr(res.data.FP_HM) != "")
                    {
                        pl.addParameter("@BillNum", SqlDbType.VarChar, 1000, CNullToStr(res.data.FP_HM));
                        pl.addParameter("@BillCode", SqlDbType.VarChar, 1000, CNullToStr(res.data.FP_DM));
                        pl.addParameter("@BillType", SqlDbType.VarChar, 10, GetBillType(1));
                        pl.addParameter("@BillTitle", SqlDbType.VarChar, 1000, CNullToStr(CustomerName));
                        pl.addParameter("@ChargePaymentIDs", SqlDbType.VarChar, 0, ChargePaymentID);
                        pl.addParameter("@ChargePreIDs", SqlDbType.VarChar, 0, ChargePreID);
                        pl.addParameter("@SessionID", SqlDbType.VarChar, 1000, SessionID);
                        pl.addParameter("@BillJPGUrl", SqlDbType.VarChar, 1000, CNullToStr(res.data.PDF_URL));
                        pl.addParameter("@BillPDFUrl", SqlDbType.VarChar, 1000, CNullToStr(res.data.PDF_URL));
                        pl.addParameter("@BillRemark", SqlDbType.VarChar, 1000, CNullToStr(Remark));
                        pl.addParameter("@CustomerTaxCode", SqlDbType.VarChar, 1000, CNullToStr(CustomerTaxCode));
                        pl.addParameter("@CustomerAddressPhone", SqlDbType.VarChar, 1000, CNullToStr(CustomerAddressPhone));
                        pl.addParameter("@CustomerBankAccount", SqlDbType.VarChar, 1000, CNullToStr(CustomerBankAccount));
                        pl.addParameter("@Fpqqlsh", SqlDbType.VarChar, 1000, FPQQLSH);
                        pl.addParameter("@OrderNo", SqlDbType.VarChar, 1000, FPQQLSH);

                        pl.addParameter("@UserID", SqlDbType.BigInt, 8, SystemUsers.UserID);

                        rtc = DataSource.RunProc("Wygl_APP_Bill_InputSave", pl, ls_Table);
                    }
                    else
                    {
                        Message = res.message + "[" + res.code + "]" + skMessage;
                        throw (new Exception(Message));
                    }
                }
                else if (nBillType2 == 20)//诺诺票制单
                {
                    int isSweep1 = 1;
                    if (nBillType > 0)
                    {
                        isSweep1 = GetDZTaxType(0, nBillType);
                    }
                    // For company ID 194, the computed isSweep1 is discarded and forced to 4, and
                    // nBillType is set to 222. The saved @BillType for that company is therefore
                    // always 222.
                    if (SystemCompany.Company.CompanyID == 194)
                    {
                        isSweep1 = 4;//默认必须走税制单的
                        nBillType = 222;
                    }
                    string goodName = "";
                    // goodName depends only on how many pipe-separated parts TDYS03 has.
                    // "a|b|c|d|e|f" splits into 6 parts and takes the first name, while "a|b"
                    // gives 2 parts and takes the second. An empty or null TDYS03 leaves goodName
                    // empty.
                    if (!string.IsNullOrEmpty(TDYS03))
                    {
                        string[] ls_TDYS = TDYS03.Split('|');
                        if (ls_TDYS.Length > 5)
                        {
                            goodName = "不动产经营租赁服务";
                        }
                        else
                        {
                            goodName = "建筑服务";
                        }

                    }

                    ReturnCode rtc = new ReturnCode();

                    InvoiceNuonuoBillingNew bw = new InvoiceNuonuoBillingNew(CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount,
                        Remark, kPRUserName, fHRUserName, sKRUserName, MobilePhone, Email);
                    // goodName, TDYS03, isSweep1 and DBID all go to the posting call, and success
                    // again needs code "E0000" with an invoice number.
                    NNQueryElectricKpResult res = bw.PostDZFPBillInfoCxfServerKp(FPQQLSH, CustomerName,
                         ChargePaymentID, ChargePreID, SessionID, DBID, 1, isSweep1, "", "",TDYS03,goodName,"");
                    if (res.code == "E0000" && CNullToStr(res.result[0].invoiceNo) != "")
                    {
                        pl.addParameter("@BillNum", SqlDbType.VarChar, 1000, CNullToStr(res.result[0].invoiceNo));
                        pl.addParameter("@BillCode", SqlDbType.VarChar, 1000, CNullToStr(res.result[0].invoiceCode));///电子非这个参数没有
                        if(nBillType>0)
                        {
                            pl.addParameter("@BillType", SqlDbType.VarChar, 10, nBillType);
                        }
                        else
                        {
                            pl.addParameter("@BillType", SqlDbType.VarChar, 10, GetDZBillType());
                        }
                        pl.addParameter("@BillTitle", SqlDbType.VarChar, 1000, CNullToStr(CustomerName));
                        pl.addParameter("@ChargePaymentIDs", SqlDbType.VarChar, 0, ChargePaymentID);
                        pl.addParameter("@ChargePreIDs", SqlDbType.VarChar, 0, ChargePreID);
                        pl.addParameter("@SessionID", SqlDbType.VarChar, 1000, SessionID);
                        pl.addParameter("@BillJPGUrl", SqlDbType.VarChar, 1000, CNullToStr(res.result[0].pictureUrl));
                        pl.addParameter("@BillPDFUrl", SqlDbType.VarChar, 1000, CNullToStr(res.result[0].pdfUrl));
                        pl.addParameter("@BillRemark", SqlDbType.VarChar, 1000, CNullToStr(Remark));
                        pl.addParameter("@CustomerTaxCode", SqlDbType.VarChar, 1000, CNullToStr(CustomerTaxCode));
                        pl.addParameter("@CustomerAddressPhone", SqlDbType.VarChar, 1000, CNullToStr(CustomerAddressPhone));
                        pl.addParameter("@CustomerBankAccount", SqlDbType.VarChar, 1000, CNullToStr(CustomerBankAccount));
                        pl.addParameter("@Fpqqlsh", SqlDbType.VarChar, 1000, FPQQLSH);
                        pl.addParameter("@OrderNo", SqlDbType.VarChar, 1000, FPQQLSH);
                        pl.addParameter("@UserID", SqlDbType.BigInt, 8, (UserID > 0) ? UserID : SystemUsers.UserID);
                        rtc = DataSource.RunProc("Wygl_APP_Bill_InputSave", pl, ls_Table);

                    }
                    else
                    {
                        // When the code is "E0000" but there is no invoice number, the first
                        // result's status and failure cause are thrown. Any other code throws with
                        // describe alone. Both routes end in the outer catch.
                        if (res.code == "E0000")
                        {
                            Message = res.result[0].statusMsg + "[" + res.result[0].failCause + "]" + skMessage;
                            throw (new Exception(Message));
                        }
                        else
                        {
                            throw new Exception(res.describe + skMessage);
                        }
                        
                    }
                }
                else if (nBillType2 == 21)//航信票制单
                {
                    int isSweep1 = 1;
                    if (nBillType > 0)
                    {
                        isSweep1 = GetDZTaxType(0, nBillType);
                    }
                    // Companies 194 and 262 always use isSweep1 = 4 in this branch, whatever
                    // nBillType gives.
                    if (SystemCompany.Company.CompanyID == 194 || SystemCompany.Company.CompanyID == 262)//航信模式必用税控开票并且使用云模式
                    {
                        isSweep1 = 4;
                    }

                    ReturnCode rtc = new ReturnCode();

                    InvoiceHXBillingNew bw = new InvoiceHXBillingNew(CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount,
                        Remark, kPRUserName, fHRUserName, sKRUserName, MobilePhone, Email);
                    InvoiceHXBillingNew.HXQueryElectricKpResult res = bw.PostDZFPBillInfoCxfServerKp(FPQQLSH, CustomerName,
                         ChargePaymentID, ChargePreID, SessionID, DBID, 1, isSweep1, "","", TDYS03, "", 0);
                    // Success needs code "200" and a non-empty invoiceNumber in the first data
                    // entry. That entry's pdfUrl fills both link columns.
                    if (res.code == "200" && CNullToStr(res.data[0].invoiceNumber) != "")
                    {
                        pl.addParameter("@BillNum", SqlDbType.VarChar, 1000, CNullToStr(res.data[0].invoiceNumber));
                        pl.addParameter("@BillCode", SqlDbType.VarChar, 1000, CNullToStr(res.data[0].invoiceCode));///电子非这个参数没有
                        // For company 262, nBillType is overwritten only after a successful
                        // response. The saved bill type for that company is therefore 111,
                        // whatever the caller passed.
                        if (SystemCompany.Company.CompanyID == 262)
                        {
                            nBillType = 111;//默认为专票
                        }
                        if(nBillType>0)
                        {
                            pl.addParameter("@BillType", SqlDbType.VarChar, 10, nBillType);
                        }
                        else
                        {
                            pl.addParameter("@BillType", SqlDbType.VarChar, 10, GetDZBillType());
                        }
                        pl.addParameter("@BillTitle", SqlDbType.VarChar, 1000, CNullToStr(CustomerName));
                        pl.addParameter("@ChargePaymentIDs", SqlDbType.VarChar, 0, ChargePaymentID);
                        pl.addParameter("@ChargePreIDs", SqlDbType.VarChar, 0, ChargePreID);
                        pl.addParameter("@SessionID", SqlDbType.VarChar, 1000, SessionID);
                        pl.addParameter("@BillJPGUrl", SqlDbType.VarChar, 1000, CNullToStr(res.data[0].pdfUrl));
                        pl.addParameter("@BillPDFUrl", SqlDbType.VarChar, 1000, CNullToStr(res.data[0].pdfUrl));
                        pl.addParameter("@BillRemark", SqlDbType.VarChar, 1000, CNullToStr(Remark));
                        pl.addParameter("@CustomerTaxCode", SqlDbType.VarChar, 1000, CNullToStr(CustomerTaxCode));
                        pl.addParameter("@CustomerAddressPhone", SqlDbType.VarChar, 1000, CNullToStr(CustomerAddressPhone));
                        pl.addParameter("@CustomerBankAccount", SqlDbType.VarChar, 1000, CNullToStr(CustomerBankAccount));
                        pl.addParameter("@Fpqqlsh", SqlDbType.VarChar, 1000, FPQQLSH);
                        pl.addParameter("@OrderNo", SqlDbType.VarChar, 1000, FPQQLSH);
                        pl.addParameter("@UserID", SqlDbType.BigInt, 8, (UserID > 0) ? UserID : SystemUsers.UserID);

                        rtc = DataSource.RunProc("Wygl_APP_Bill_InputSave", pl, ls_Table);

                    }
                    else
                    {
                        // With code "200" and no invoice number, the outcome depends on status.
                        // Status 0 throws a message asking the user to check later, and status 2
                        // throws with the provider's errorMessage. Any other status or code throws
                        // with message alone, and none of these saves a row.
                        if (res.code == "200" && res.data[0].status == 0)//开票中，请稍候再试
                        {
                            throw (new Exception(res.message + "[开票中，请确认税控中开具成功后再到待开票查询中获取]"+skMessage));
                        }
                      
                        else if (res.code == "200" && res.data[0].status == 2)//失败
                        {
                            Message = res.message + "[" + res.data[0].errorMessage + "]" + skMessage;
                            throw (new Exception(Message));
                        }
                        else
                        {
                            throw (new Exception(res.message + skMessage));
                        }
                    }
                }
                
            }
            catch (Exception se)
            {
                // Only the message text reaches the caller; the original exception's type and
                // stack trace are not carried into the new Exception. This applies to the
                // deliberate throws in branches 17 to 21 as well.
                throw new Exception(se.Message);
            }


            // Reached only when no exception occurred. ls_Table holds whatever
            // Wygl_APP_Bill_InputSave returned. It is empty when the provider failed, when branch
            // 3 sent the invoice to review, or when nBillType2 matched no branch (0 or 22, for
            // example).
            return ls_Table;
        }
    }
}
