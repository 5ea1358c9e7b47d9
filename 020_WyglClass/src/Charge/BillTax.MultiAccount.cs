/*
 * Issues an electronic invoice for a charge through the provider integration chosen by a numeric
 * tax type. When a reprint is requested, it can first issue a red (reversing) invoice against an
 * existing source bill. ChargeDzBill builds one shared ParameterList from the bill and buyer
 * details, reads the tax type from a system parameter, lets the house tax setting's dzfpType
 * override it, and then branches on that number. In most branches a successful red invoice adds
 * its number and code to the shared list as the opposing bill. The blue invoice is then issued
 * under the caller's request serial, its number, code and links are added, and
 * Charge_Bill_ChargeBillDetail is run. The method returns nothing, so finishing without an
 * exception is how a caller sees success; most provider and procedure failures are raised as an
 * Exception that combines the returned message and code.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using COSystemLib;
using COSystemLib.Base;
using ThoughtWorks.QRCode.Codec;
using COSystemLib.Ado;
using Obtelix.ElecInvoice;

namespace WyglClass.Charge
{
    public partial class BillTax
    {
        #region 多账户电子发票开票
        /// <summary>
        /// Issues one electronic invoice and records it. IsdztaxType above zero asks every branch
        /// to issue a red invoice for SourBillNum and SourBillCode before the blue one. dztaxType
        /// is forwarded to several provider calls, and in the TaxType 11, 12 and 16 branches it
        /// also picks which provider method runs. FPQQLSH is the request serial for the blue
        /// invoice. Mobile and Email are used only by the branches whose provider constructors take
        /// them. nTDYS03 goes to the shared BillTax instance and to the TaxType 16 calls.
        /// </summary>
        public void ChargeDzBill(
            string FPQQLSH,     //发票请求流水号
            string CustomerName,
            string CustomerTaxCode,
            string CustomerAddressPhone,
            string CustomerBankAccount,
            string Remark,
            string ChargePaymentID,
            string ChargePreID,
            string kPRUserName,
            string fHRUserName,
            string sKRUserName,
            string SourBillType,
            string SourBillNum,
            string SourBillCode,
            string SourList,
            string DestBillType,
            string DestList,
            string BillProcessState,
            string OpposeBillType,
            string OpposeBillNum,
            string OpposeBillCode,
            string IsSourToDest,
            string IsDestToSour,
            Int64 PrecinctID,
            int dztaxType,
            string UnitValue,
            int IsdztaxType,
            string Mobile = "",     //发票推送手机号码
            string nTDYS03 = "",    //通道类型
            string Email = ""        //发票推送邮箱地址
            )
        {

            // The system parameter gives the default tax type. "8" is the fallback string handed
            // to getParameter, and CNullToInt turns the result into the int that the branch chain
            // tests, unless dzfpType replaces it below.
            SystemParamValue sv = new SystemParamValue();
            int TaxType = PublicFuction.CNullToInt(sv.getParamValue("3035200605", "8"));
            // Holds the result of whichever stored procedure runs last. Every RunProc call below
            // overwrites it, and each call is checked right away, so a negative Code from any of
            // them becomes an Exception carrying Summary.
            ReturnCode returncode = new ReturnCode();
            // Receives the rows that Charge_Bill_ChargeBillDetail or
            // Charge_Bill_ChargeDzBillDetail returns. After the detail procedure runs, a non-empty
            // first cell of the first row is treated as an error text and thrown, even when the
            // procedure's return code is not negative.
            DataTable dst = new DataTable();
            // This list is shared by every branch. It starts with the bill and buyer values, and
            // the branches append @OpposeBill* and @DestBill* entries from provider replies. It
            // must therefore be passed to Charge_Bill_ChargeBillDetail only after both provider
            // calls have returned.
            ParameterList plm = new ParameterList();
            plm.addParameter("@SourBillType", SqlDbType.VarChar, 20, SourBillType);
            plm.addParameter("@SourBillNum", SqlDbType.VarChar, 20, SourBillNum);
            plm.addParameter("@SourBillCode", SqlDbType.VarChar, 50, SourBillCode);
            // SourList is bound with size 0, unlike the other VarChar entries, which carry
            // explicit lengths.
            plm.addParameter("@SourList", SqlDbType.VarChar, 0, SourList);
            plm.addParameter("@DestBillType", SqlDbType.VarChar, 20, DestBillType);
            plm.addParameter("@DestList", SqlDbType.VarChar, -1, DestList);
            // BillProcessState arrives as a string but is declared Int. The low-dztaxType path of
            // the TaxType 11 branch ignores it and sends a fixed 3 through its own list.
            plm.addParameter("@BillProcessState", SqlDbType.Int, 0, BillProcessState);
            plm.addParameter("@OpposeBillType", SqlDbType.VarChar, 20, OpposeBillType);
            // The caller's opposing number and code are added here only when no red invoice is
            // requested. When IsdztaxType is above zero, the red invoice step in each branch adds
            // @OpposeBillNum and @OpposeBillCode from the provider's reply instead, so each name
            // goes into plm once.
            if (IsdztaxType == 0)
            {
                plm.addParameter("@OpposeBillNum", SqlDbType.VarChar, 20, OpposeBillNum);
                plm.addParameter("@OpposeBillCode", SqlDbType.VarChar, 100, OpposeBillCode);
            }
            plm.addParameter("@IsSourToDest", SqlDbType.VarChar, 1, IsSourToDest);
            plm.addParameter("@IsDestToSour", SqlDbType.VarChar, 1, IsDestToSour);
            // The buyer name is stored under @BillTitle. CNullToStr normalizes this and the three
            // fields after it, so null input is not bound as null.
            plm.addParameter("@BillTitle", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerName));
            plm.addParameter("@CustomerTaxCode", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerTaxCode));
            plm.addParameter("@CustomerAddressPhone", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerAddressPhone));
            plm.addParameter("@CustomerBankAccount", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerBankAccount));
            // The same caller serial fills both @Fpqqlsh and @OrderNo. The blue invoice in each
            // branch is posted under this value (or under a padded copy of it in TaxType 18).
            plm.addParameter("@Fpqqlsh", SqlDbType.VarChar, 1000, FPQQLSH);
            plm.addParameter("@OrderNo", SqlDbType.VarChar, 1000, FPQQLSH);
            // PrecinctID is an Int64 but is bound as VarChar, so its decimal text is what gets
            // passed.
            plm.addParameter("@PrecinctID", SqlDbType.VarChar, 1000, PrecinctID);
            // The acting user comes from SystemUsers.UserID. Every parameter list in this method,
            // including the second lists built for Charge_Bill_ChargeDzBillDetail, uses the same
            // value.
            plm.addParameter("@UserID", SqlDbType.Int, 0, SystemUsers.UserID);

            // A separate serial is generated for red invoice requests, so the reversal does not
            // share the blue invoice's FPQQLSH. Every red call below passes FPQQLSH2. The TaxType
            // 11 low path also links the two serials through SaveRefOrderNo, and TaxType 18 pads
            // this value to 20 characters.
            string FPQQLSH2 = GuidTo16String();//防止20位长度问题，某些税控方式不支持20位订单号
            // These copies start as the caller's buyer details. They are replaced below when the
            // source bill already has recorded invoice details, and most red invoice calls send
            // these copies rather than the raw parameters.
            string CustomerName2 = PublicFuction.CNullToStr(CustomerName);
            string CustomerTaxCode2 = PublicFuction.CNullToStr(CustomerTaxCode);
            string CustomerAddressPhone2 = PublicFuction.CNullToStr(CustomerAddressPhone);
            string CustomerBankAccount2 = PublicFuction.CNullToStr(CustomerBankAccount);

            //新需求 带出发票抬头，统一数据
            string sql = " select b.CustomerName,b.CustomerTaxCode,b.CustomerAddressPhone,b.CustomerBankAccount   from  Bill_BillUsed  a with(nolock)  inner join Bill_DzBillInfo b with(nolock)  on a.BillOrderNo=b.OrderNo  where a.BillNum=@BillNum" +
                      "  and a.BillCode=@BillCode  and a.BillType=@BillType ";
            // Looks up the buyer details recorded for the source bill. Bill_BillUsed is matched on
            // number, code and type, then joined to Bill_DzBillInfo through BillOrderNo = OrderNo,
            // so a red invoice can carry the same title data as the invoice it reverses.
            ParameterList plq = new ParameterList();
            plq.addParameter("@BillNum", SqlDbType.VarChar, 20, SourBillNum);
            plq.addParameter("@BillCode", SqlDbType.VarChar, 50, SourBillCode);
            plq.addParameter("@BillType", SqlDbType.VarChar, 20, SourBillType);
            DataTable dv = new DataTable();

            // The query fills dv. It is run before any branch, even when no red invoice is
            // requested, and it is needed only by the reversal calls.
            COSystemLib.DataSource.Query(sql, plq, dv);

            // Only the first row is read. For example, if the source bill has a recorded invoice
            // under the name "A" and the caller passes "B", red invoices use "A" and the blue
            // invoice uses "B". With no matching row, both use "B".
            if (dv.Rows.Count > 0)
            {
                CustomerName2 = PublicFuction.CNullToStr(dv.Rows[0]["CustomerName"]);
                CustomerTaxCode2 = PublicFuction.CNullToStr(dv.Rows[0]["CustomerTaxCode"]);
                CustomerAddressPhone2 = PublicFuction.CNullToStr(dv.Rows[0]["CustomerAddressPhone"]);
                CustomerBankAccount2 = PublicFuction.CNullToStr(dv.Rows[0]["CustomerBankAccount"]);
            }
            // Shared BillTax instance built from the caller's buyer and operator fields, with two
            // empty strings and nTDYS03. The TaxType 1, 2, 3, 4, 5, 6 and 7 branches issue their
            // blue invoice through it. The other branches build their own provider objects.
            BillTax bl = new BillTax(CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount, Remark, kPRUserName, fHRUserName, sKRUserName, "", "", nTDYS03);

            // The default instance is replaced on both paths. An empty or null ChargePaymentID
            // selects the prepayment lookup by ChargePreID; otherwise the payment lookup by
            // ChargePaymentID is used. Both are called with 0.
            HouseTaxInfo ch = new HouseTaxInfo();
            if (PublicFuction.CNullToStr(ChargePaymentID) == "")
            {
                ch = GetHouseTaxSetting2(ChargePreID, 0);
            }
            else
            {
                ch = GetHouseTaxSetting(ChargePaymentID, 0);
            }

            // A numeric dzfpType on the house setting overrides the system parameter. For example,
            // "13" sets TaxType to 13, while an empty, null or non-numeric value such as "x"
            // leaves the parameter's value in place.
            String dzfpType = ch.dzfpType;
            if (!String.IsNullOrEmpty(dzfpType))
            {
                int dzfpTypeInt = 0;
                if (int.TryParse(dzfpType, out dzfpTypeInt))
                {
                    TaxType = dzfpTypeInt;
                }
            }

            // The chain covers every TaxType from 1 to 21. Any other value, for example 0, matches
            // no branch, so the method returns without calling a provider, writing to the database
            // or throwing.
            if (TaxType == 11)
            {
                /*乐税*/
                Obtelix.ElecInvoice.InvoiceLeShui bt = new Obtelix.ElecInvoice.InvoiceLeShui(CustomerTaxCode,
                                       CustomerAddressPhone,
                                       CustomerBankAccount,
                                       Remark,
                                       kPRUserName,
                                       fHRUserName,
                                       sKRUserName,
                                       ""
                                  );

                // With dztaxType above 1, this branch uses PostBillInfoSL for the blue invoice and
                // records through Charge_Bill_ChargeBillDetail. With 0 or 1 it takes the else
                // path, which records through Charge_Bill_ChargeDzBillDetail instead.
                if (dztaxType > 1)
                {
                    //重打需要开具红票
                    if (IsdztaxType > 0)
                    {
                        // The reversal object is built from the source bill's number and code plus
                        // the caller's raw buyer fields. This branch does not use the looked-up
                        // copies.
                        Obtelix.ElecInvoice.InvoiceLeShui bt2 = new Obtelix.ElecInvoice.InvoiceLeShui(
                                       SourBillNum, SourBillCode,
                                       CustomerTaxCode,
                                       CustomerAddressPhone,
                                       CustomerBankAccount
                                   );

                        // The red invoice is posted under FPQQLSH2 with the caller's CustomerName
                        // and a trailing 0. Its reply decides whether the opposing bill is
                        // recorded or the whole call stops.
                        var resp0 = bt2.PostDZFPBillInfoSL(FPQQLSH2, CustomerName, ChargePaymentID, ChargePreID, "", "", 0);

                        // Success needs a non-null objects and a non-empty invNo. Then invNo and
                        // invCode become @OpposeBillNum and @OpposeBillCode, and both are bound at
                        // size 20.
                        if (resp0.objects != null && PublicFuction.CNullToStr(resp0.objects.invNo) != "")
                        {
                            plm.addParameter("@OpposeBillNum", SqlDbType.VarChar, 20, PublicFuction.CNullToStr(resp0.objects.invNo));
                            plm.addParameter("@OpposeBillCode", SqlDbType.VarChar, 20, PublicFuction.CNullToStr(resp0.objects.invCode));
                        }
                        else
                        {
                            // A failed reversal stops the method before the blue invoice is
                            // requested. The message is msg followed by the code in brackets,
                            // without skMessage.
                            throw new Exception(resp0.msg + "[" + resp0.code + "]");
                        }
                    }

                    //发蓝票
                    var resp = bt.PostBillInfoSL(
                                        FPQQLSH,
                                        CustomerName,
                                        ChargePaymentID,
                                        ChargePreID,
                                        "",
                                        "",
                                        dztaxType,
                                        0
                                    );

                    // The blue invoice counts as issued only when objects is present and invNo is
                    // non-empty. Unlike most branches, the destination number and code are bound
                    // at sizes 20 and 50 rather than 1000, and no image or PDF link is added.
                    if (resp.objects != null && PublicFuction.CNullToStr(resp.objects.invNo) != "")
                    {
                        plm.addParameter("@DestBillNum", SqlDbType.VarChar, 20, PublicFuction.CNullToStr(resp.objects.invNo));
                        plm.addParameter("@DestBillCode", SqlDbType.VarChar, 50, PublicFuction.CNullToStr(resp.objects.invCode));

                        // By this point plm holds the bill fields, the buyer fields, the opposing
                        // bill (from the caller or the red reply) and the destination bill, so one
                        // procedure call records the whole outcome.
                        returncode = DataSource.RunProc("Charge_Bill_ChargeBillDetail", plm, dst);
                        if (returncode.Code < 0)
                        {
                            throw new Exception(returncode.Summary);
                        }
                        if (dst.Rows.Count > 0)
                        {
                            // A non-empty first cell is how the procedure reports a business
                            // error. Its text is thrown as it stands, so a caller sees the same
                            // message the database produced.
                            if (dst.Rows[0][0].ToString().Length > 0)
                            {
                                throw new Exception(dst.Rows[0][0].ToString());
                            }
                        }
                    }
                    else
                    {
                        // A blue invoice without a number is reported as msg plus the bracketed
                        // code. No database record is written on this path.
                        throw new Exception(resp.msg + "[" + resp.code + "]");
                    }
                }
                else
                {
                    //重打需要开具红票
                    if (IsdztaxType > 0)
                    {
                        // The reversal uses the same constructor arguments as in the path above.
                        // On this path, however, its reply is checked only through code, and no
                        // number is read from it.
                        Obtelix.ElecInvoice.InvoiceLeShui bt2 = new Obtelix.ElecInvoice.InvoiceLeShui(
                                       SourBillNum, SourBillCode,
                                       CustomerTaxCode,
                                       CustomerAddressPhone,
                                       CustomerBankAccount
                                   );

                        var resp = bt2.PostDZFPBillInfoSL(FPQQLSH2, CustomerName, ChargePaymentID, ChargePreID, "", "", 0);
                        // Only code "200" lets the blue invoice go ahead. The red invoice's number
                        // is never added to plm or pl on this path.
                        if (resp.code != "200")
                        {
                            throw new Exception(resp.msg + "[" + resp.code + "]");
                        }
                    }

                    //开具蓝票
                    var resp1 = bt.PostDZFPBillInfoSL(FPQQLSH,
                                        CustomerName,
                                        ChargePaymentID,
                                        ChargePreID,
                                        "",
                                        UnitValue,
                                        0
                                    );
                    // The blue result is checked only for code "200". Any other code ends the
                    // branch without throwing and without a database write, so the caller cannot
                    // tell that outcome apart from success.
                    if (resp1.code == "200")
                    {
                        if (IsdztaxType > 0)
                        {
                            // For a reprint, the red request serial FPQQLSH2 is linked to the blue
                            // serial FPQQLSH, so the reversal can be traced from the new invoice's
                            // order number.
                            SaveRefOrderNo(FPQQLSH2, FPQQLSH);
                        }

                        // A separate list is built because the procedure here takes a different
                        // parameter set from plm: it has @FPQQLSH and no buyer fields. It sends
                        // the caller's OpposeBillNum and OpposeBillCode even when a reversal was
                        // issued.
                        ParameterList pl = new ParameterList();
                        pl.addParameter("@SourBillType", SqlDbType.VarChar, 20, SourBillType);
                        pl.addParameter("@SourBillNum", SqlDbType.VarChar, 20, SourBillNum);
                        pl.addParameter("@SourBillCode", SqlDbType.VarChar, 50, SourBillCode);
                        pl.addParameter("@FPQQLSH", SqlDbType.VarChar, 100, FPQQLSH);
                        pl.addParameter("@DestBillType", SqlDbType.VarChar, 20, DestBillType);
                        pl.addParameter("@DestList", SqlDbType.VarChar, -1, DestList);
                        pl.addParameter("@BillProcessState", SqlDbType.Int, 0, 3);
                        pl.addParameter("@OpposeBillType", SqlDbType.VarChar, 20, OpposeBillType);
                        pl.addParameter("@OpposeBillNum", SqlDbType.VarChar, 20, OpposeBillNum);
                        pl.addParameter("@OpposeBillCode", SqlDbType.VarChar, 100, OpposeBillCode);
                        pl.addParameter("@UserID", SqlDbType.Int, 0, SystemUsers.UserID);
                        // On this path the blue invoice's number is not read from the reply. Only
                        // the request serial and the bill identifiers are recorded.
                        returncode = DataSource.RunProc("Charge_Bill_ChargeDzBillDetail", pl, dst);
                        if (returncode.Code < 0)
                        {
                            throw new Exception(returncode.Summary);
                        }
                    }
                }


            }
            else if (TaxType == 13)
            {
                /*航信新*/
                Obtelix.ElecInvoice.InvoiceNuonuo bt = new Obtelix.ElecInvoice.InvoiceNuonuo(CustomerTaxCode,
                                       CustomerAddressPhone,
                                       CustomerBankAccount,
                                       Remark,
                                       kPRUserName,
                                       fHRUserName,
                                       sKRUserName,
                                       Mobile,
                                       Email
                                  );

                //重打需要开具红票
                if (IsdztaxType > 0)
                {
                    // The TaxType 13 reversal uses the buyer details looked up from the source
                    // bill. Its provider object is a separate instance from bt, which carries the
                    // caller's fields plus Mobile and Email.
                    Obtelix.ElecInvoice.InvoiceNuonuo bt1 = new Obtelix.ElecInvoice.InvoiceNuonuo(SourBillNum, SourBillCode, CustomerTaxCode2, CustomerAddressPhone2, CustomerBankAccount2);
                    // The red request passes a fixed 1 in the argument position where the blue
                    // request below passes dztaxType. Both requests pass 0 and empty strings for
                    // the remaining options.
                    var resp1 = bt1.PostDZFPBillInfoCxfServerKp(
                                        FPQQLSH2,
                                        CustomerName2,
                                        ChargePaymentID,
                                        ChargePreID,
                                        "",
                                        0,
                                        1, "", ""
                                    );
                    // Success needs result "success" and a non-empty number in list[0]. The
                    // number, code, image link and PDF link are then stored as the opposing bill.
                    if (resp1.result == "success" && PublicFuction.CNullToStr(resp1.list[0].c_fphm) != "")
                    {
                        plm.addParameter("@OpposeBillNum", SqlDbType.VarChar, 20, PublicFuction.CNullToStr(resp1.list[0].c_fphm));
                        plm.addParameter("@OpposeBillCode", SqlDbType.VarChar, 20, PublicFuction.CNullToStr(resp1.list[0].c_fpdm));
                        plm.addParameter("@OpposeBillJPGUrl", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(resp1.list[0].c_jpg_url));
                        plm.addParameter("@OpposeBillPDFUrl", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(resp1.list[0].c_url));
                    }
                    else
                    {
                        // The cause is read from two places. When the call returned "success" but
                        // no number, the per-invoice message and status in list[0] explain why.
                        // Otherwise the top-level errorMsg and result are used.
                        if (resp1.result == "success")
                        {
                            throw new Exception("航信错误：" + resp1.list[0].c_resultmsg + "[" + resp1.list[0].c_status + "]" + skMessage);
                        }
                        else
                        {
                            throw new Exception("航信错误：" + resp1.errorMsg + "[" + resp1.result + "]" + skMessage);
                        }
                    }
                }

                // The blue invoice for TaxType 13 is posted under the caller's FPQQLSH and
                // CustomerName with dztaxType. The reply shape is the same as for the reversal, so
                // the same list[0] fields are read.
                var resp = bt.PostDZFPBillInfoCxfServerKp(
                                    FPQQLSH,
                                    CustomerName,
                                    ChargePaymentID,
                                    ChargePreID,
                                    "",
                                    0,
                                    dztaxType, "", ""
                                );
                // Destination values are bound at size 1000, and the JPG and PDF links come from
                // separate reply fields, c_jpg_url and c_url.
                if (resp.result == "success" && PublicFuction.CNullToStr(resp.list[0].c_fphm) != "")
                {
                    plm.addParameter("@DestBillNum", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(resp.list[0].c_fphm));
                    plm.addParameter("@DestBillCode", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(resp.list[0].c_fpdm));
                    plm.addParameter("@BillJPGUrl", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(resp.list[0].c_jpg_url));
                    plm.addParameter("@BillPDFUrl", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(resp.list[0].c_url));

                    returncode = DataSource.RunProc("Charge_Bill_ChargeBillDetail", plm, dst);
                    if (returncode.Code < 0)
                    {
                        throw new Exception(returncode.Summary);
                    }
                    if (dst.Rows.Count > 0)
                    {
                        if (dst.Rows[0][0].ToString().Length > 0)
                        {
                            throw new Exception(dst.Rows[0][0].ToString());
                        }
                    }
                }
                else
                {
                    // A "success" reply without an invoice number is recorded before the error is
                    // raised. Charge_Bill_ChargeDzBillDetail receives the request serial and the
                    // caller's BillProcessState, so the pending request stays on record, and then
                    // the list[0] message is thrown.
                    if (resp.result == "success")
                    {
                        ParameterList pl = new ParameterList();
                        pl.addParameter("@SourBillType", SqlDbType.VarChar, 20, SourBillType);
                        pl.addParameter("@SourBillNum", SqlDbType.VarChar, 20, SourBillNum);
                        pl.addParameter("@SourBillCode", SqlDbType.VarChar, 50, SourBillCode);
                        pl.addParameter("@FPQQLSH", SqlDbType.VarChar, 100, FPQQLSH);
                        pl.addParameter("@DestBillType", SqlDbType.VarChar, 20, DestBillType);
                        pl.addParameter("@DestList", SqlDbType.VarChar, -1, DestList);
                        pl.addParameter("@BillProcessState", SqlDbType.Int, 0, BillProcessState);
                        pl.addParameter("@OpposeBillType", SqlDbType.VarChar, 20, OpposeBillType);
                        pl.addParameter("@OpposeBillNum", SqlDbType.VarChar, 20, OpposeBillNum);
                        pl.addParameter("@UserID", SqlDbType.Int, 0, SystemUsers.UserID);
                        returncode = DataSource.RunProc("Charge_Bill_ChargeDzBillDetail", pl, dst);
                        if (returncode.Code < 0)
                        {
                            throw new Exception(returncode.Summary);
                        }
                        // This throw runs after the record is written, and it still ends the call
                        // with an exception. Callers therefore see a failure even though the
                        // request serial has been stored.
                        throw new Exception("航信错误：" + resp.list[0].c_resultmsg + "[" + resp.list[0].c_status + "]" + skMessage);
                    }
                    else
                    {
                        // A reply other than "success" is not recorded, so only the exception
                        // reports the attempt.
                        throw new Exception("航信错误：" + resp.errorMsg + "[" + resp.result + "]" + skMessage);
                    }
                }

            }
            else if (TaxType == 3)
            {

                /*航信*/
                //重打需要开具红票
                if (IsdztaxType > 0)
                {
                    // TaxType 3 issues its reversal through a BillTax instance built from the
                    // source bill and the looked-up buyer details, rather than through a class in
                    // the ElecInvoice namespace.
                    BillTax bt = new BillTax(SourBillNum, SourBillCode, CustomerTaxCode2, CustomerAddressPhone2, CustomerBankAccount2);

                    // Unlike TaxType 13, this overload takes three trailing strings after the 0,
                    // and it passes no dztaxType.
                    var resp1 = bt.PostDZFPBillInfoCxfServerKp(
                       FPQQLSH2,
                       CustomerName2,
                       ChargePaymentID,
                       ChargePreID,
                       "",
                       0, "", "", ""
                   );
                    // The success test and the stored fields match the TaxType 13 reversal: result
                    // "success" plus a non-empty c_fphm in list[0].
                    if (resp1.result == "success" && PublicFuction.CNullToStr(resp1.list[0].c_fphm) != "")
                    {
                        plm.addParameter("@OpposeBillNum", SqlDbType.VarChar, 20, PublicFuction.CNullToStr(resp1.list[0].c_fphm));
                        plm.addParameter("@OpposeBillCode", SqlDbType.VarChar, 20, PublicFuction.CNullToStr(resp1.list[0].c_fpdm));
                        plm.addParameter("@OpposeBillJPGUrl", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(resp1.list[0].c_jpg_url));
                        plm.addParameter("@OpposeBillPDFUrl", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(resp1.list[0].c_url));
                    }
                    else
                    {
                        if (resp1.result == "success")
                        {
                            throw new Exception("航信错误：" + resp1.list[0].c_resultmsg + "[" + resp1.list[0].c_status + "]" + skMessage);
                        }
                        else
                        {
                            throw new Exception("航信错误：" + resp1.errorMsg + "[" + resp1.result + "]" + skMessage);
                        }
                    }
                }

                // The blue invoice uses the shared bl instance, which carries the caller's buyer
                // fields, Remark, the three operator names and nTDYS03.
                var resp = bl.PostDZFPBillInfoCxfServerKp(
                  FPQQLSH,
                  CustomerName,
                  ChargePaymentID,
                  ChargePreID,
                  "",
                  0, "", "", ""
                );
                if (resp.result == "success" && PublicFuction.CNullToStr(resp.list[0].c_fphm) != "")
                {
                    plm.addParameter("@DestBillNum", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(resp.list[0].c_fphm));
                    plm.addParameter("@DestBillCode", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(resp.list[0].c_fpdm));
                    plm.addParameter("@BillJPGUrl", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(resp.list[0].c_jpg_url));
                    plm.addParameter("@BillPDFUrl", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(resp.list[0].c_url));

                    returncode = DataSource.RunProc("Charge_Bill_ChargeBillDetail", plm, dst);
                    if (returncode.Code < 0)
                    {
                        throw new Exception(returncode.Summary);
                    }
                    if (dst.Rows.Count > 0)
                    {
                        if (dst.Rows[0][0].ToString().Length > 0)
                        {
                            throw new Exception(dst.Rows[0][0].ToString());
                        }
                    }

                }
                else
                {
                    // Unlike TaxType 13, every blue failure here is recorded through
                    // Charge_Bill_ChargeDzBillDetail before the exception, whether or not the
                    // provider answered "success".
                    ParameterList pl = new ParameterList();
                    pl.addParameter("@SourBillType", SqlDbType.VarChar, 20, SourBillType);
                    pl.addParameter("@SourBillNum", SqlDbType.VarChar, 20, SourBillNum);
                    pl.addParameter("@SourBillCode", SqlDbType.VarChar, 50, SourBillCode);
                    pl.addParameter("@FPQQLSH", SqlDbType.VarChar, 100, FPQQLSH);
                    pl.addParameter("@DestBillType", SqlDbType.VarChar, 20, DestBillType);
                    pl.addParameter("@DestList", SqlDbType.VarChar, -1, DestList);
                    pl.addParameter("@BillProcessState", SqlDbType.Int, 0, BillProcessState);
                    pl.addParameter("@OpposeBillType", SqlDbType.VarChar, 20, OpposeBillType);
                    pl.addParameter("@OpposeBillNum", SqlDbType.VarChar, 20, OpposeBillNum);
                    pl.addParameter("@UserID", SqlDbType.Int, 0, SystemUsers.UserID);
                    returncode = DataSource.RunProc("Charge_Bill_ChargeDzBillDetail", pl, dst);
                    if (returncode.Code < 0)
                    {
                        throw new Exception(returncode.Summary);
                    }

                    // The thrown message always uses the top-level errorMsg and result, even when
                    // result was "success" and only the number was missing.
                    throw new Exception("航信错误：" + resp.errorMsg + "[" + resp.result + "]" + skMessage);
                }
            }
            else if (TaxType == 2)
            {
                /*A9*/
                if (IsdztaxType > 0)
                {
                    // TaxType 2 builds the reversal on BillTax with the source bill and the
                    // looked-up buyer fields. The call takes the red serial and no dztaxType.
                    BillTax bt = new BillTax(SourBillNum, SourBillCode, CustomerTaxCode2, CustomerAddressPhone2, CustomerBankAccount2);

                    var resp1 = bt.PostDZFPBillInfA9(
                        FPQQLSH2,
                        CustomerName2,
                        ChargePaymentID,
                        ChargePreID,
                        ""
                    );
                    // Only returnCode "0000" is tested; no separate number check is made. The
                    // reply's PDF_URL is stored as both the JPG and the PDF link, so the two
                    // columns hold the same value.
                    if (resp1.returnCode == "0000")
                    {
                        plm.addParameter("@OpposeBillNum", SqlDbType.VarChar, 20, PublicFuction.CNullToStr(resp1.FP_HM));
                        plm.addParameter("@OpposeBillCode", SqlDbType.VarChar, 20, PublicFuction.CNullToStr(resp1.FP_DM));
                        plm.addParameter("@OpposeBillJPGUrl", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(resp1.PDF_URL));
                        plm.addParameter("@OpposeBillPDFUrl", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(resp1.PDF_URL));
                    }
                    else
                    {
                        throw new Exception(resp1.returnMsg + "[" + resp1.returnCode + "]" + skMessage);
                    }
                }

                // The blue invoice goes through bl under the caller's serial and name, with the
                // same trailing empty string as the reversal.
                var resp = bl.PostDZFPBillInfA9(
                    FPQQLSH,
                    CustomerName,
                    ChargePaymentID,
                    ChargePreID,
                    ""
                );
                // On "0000", FP_HM and FP_DM become the destination number and code, PDF_URL fills
                // both link parameters, and the detail procedure runs.
                if (resp.returnCode == "0000")
                {
                    plm.addParameter("@DestBillNum", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(resp.FP_HM));
                    plm.addParameter("@DestBillCode", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(resp.FP_DM));
                    plm.addParameter("@BillJPGUrl", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(resp.PDF_URL));
                    plm.addParameter("@BillPDFUrl", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(resp.PDF_URL));

                    returncode = DataSource.RunProc("Charge_Bill_ChargeBillDetail", plm, dst);
                    if (returncode.Code < 0)
                    {
                        throw new Exception(returncode.Summary);
                    }
                    if (dst.Rows.Count > 0)
                    {
                        if (dst.Rows[0][0].ToString().Length > 0)
                        {
                            throw new Exception(dst.Rows[0][0].ToString());
                        }
                    }

                }
                else
                {
                    // A non-"0000" code throws returnMsg and the bracketed code. Nothing is
                    // recorded.
                    throw new Exception(resp.returnMsg + "[" + resp.returnCode + "]" + skMessage);
                }
            }
            else if (TaxType == 4)
            {
                //重打需要开具红票
                if (IsdztaxType > 0)
                {
                    // The TaxType 4 reversal call takes no request serial at all, so FPQQLSH2 is
                    // not sent to this provider.
                    var bt = new BillTax(SourBillNum, SourBillCode, CustomerTaxCode2, CustomerAddressPhone2, CustomerBankAccount2);
                    TCISDZFPResponse resp1 = bt.PostDZFPBillInfoTCIS(
                        CustomerName2,
                        ChargePaymentID,
                        ChargePreID,
                        ""
                    );
                    // Code "3" is the only success value here. Number and code are read from the
                    // nested object, whose member name is the escaped keyword @object.
                    if (resp1.code == "3")
                    {
                        plm.addParameter("@OpposeBillNum", SqlDbType.VarChar, 20, PublicFuction.CNullToStr(resp1.@object.fphm));
                        plm.addParameter("@OpposeBillCode", SqlDbType.VarChar, 20, PublicFuction.CNullToStr(resp1.@object.fpdm));
                        // The single url field fills both link parameters. These bindings use size
                        // 0, unlike the 1000 used for links in most other branches.
                        plm.addParameter("@OpposeBillJPGUrl", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(resp1.url));
                        plm.addParameter("@OpposeBillPDFUrl", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(resp1.url));
                    }
                    else
                    {
                        throw new Exception(resp1.message + "[" + resp1.code + "]" + skMessage);
                    }
                }

                // The blue invoice also omits the request serial. It goes through bl with the
                // caller's CustomerName.
                var resp = bl.PostDZFPBillInfoTCIS(
                    CustomerName,
                    ChargePaymentID,
                    ChargePreID,
                    ""
                );
                // The blue invoice follows the same rule as the reversal: only code "3" is
                // success, and url is stored as both links.
                if (resp.code == "3")
                {
                    plm.addParameter("@DestBillNum", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(resp.@object.fphm));
                    plm.addParameter("@DestBillCode", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(resp.@object.fpdm));
                    plm.addParameter("@BillJPGUrl", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(resp.url));
                    plm.addParameter("@BillPDFUrl", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(resp.url));

                    returncode = DataSource.RunProc("Charge_Bill_ChargeBillDetail", plm, dst);
                    if (returncode.Code < 0)
                    {
                        throw new Exception(returncode.Summary);
                    }
                    if (dst.Rows.Count > 0)
                    {
                        if (dst.Rows[0][0].ToString().Length > 0)
                        {
                            throw new Exception(dst.Rows[0][0].ToString());
                        }
                    }
                }
                else
                {
                    throw new Exception(resp.message + "[" + resp.code + "]" + skMessage);
                }
            }
            else if (TaxType == 1)
            {
                //行业常用方式
                //重打需要开具红票
                if (IsdztaxType > 0)
                {
                    // TaxType 1 uses BillTax.PostDZFPBillInfo with the red serial, the looked-up
                    // buyer name and two empty strings.
                    BillTax bt = new BillTax(SourBillNum, SourBillCode, CustomerTaxCode2, CustomerAddressPhone2, CustomerBankAccount2);

                    DZFPResponse resp1 = bt.PostDZFPBillInfo(
                      FPQQLSH2,
                      CustomerName2,
                      ChargePaymentID,
                      ChargePreID,
                      "",
                      ""
                    );
                    // ReturnCode is an int here, and 0 means success. Separate JPG and PDF links
                    // are taken from BillJPGUrl and BillPDFUrl.
                    if (resp1.ReturnCode == 0)
                    {
                        plm.addParameter("@OpposeBillNum", SqlDbType.VarChar, 20, PublicFuction.CNullToStr(resp1.BillNum));
                        plm.addParameter("@OpposeBillCode", SqlDbType.VarChar, 20, PublicFuction.CNullToStr(resp1.BillCode));
                        plm.addParameter("@OpposeBillJPGUrl", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(resp1.BillJPGUrl));
                        plm.addParameter("@OpposeBillPDFUrl", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(resp1.BillPDFUrl));
                    }
                    else
                    {
                        throw new Exception(resp1.ReturnMsg + "[" + resp1.ReturnCode + "]" + skMessage);
                    }
                }

                // The blue call mirrors the reversal but goes through bl with the caller's serial
                // and name.
                DZFPResponse resp = bl.PostDZFPBillInfo(
                  FPQQLSH,
                  CustomerName,
                  ChargePaymentID,
                  ChargePreID,
                  "",
                  ""
                );

                // Any non-zero ReturnCode skips the database write and throws ReturnMsg with the
                // code in brackets.
                if (resp.ReturnCode == 0)
                {
                    plm.addParameter("@DestBillNum", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(resp.BillNum));
                    plm.addParameter("@DestBillCode", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(resp.BillCode));
                    plm.addParameter("@BillJPGUrl", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(resp.BillJPGUrl));
                    plm.addParameter("@BillPDFUrl", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(resp.BillPDFUrl));

                    returncode = DataSource.RunProc("Charge_Bill_ChargeBillDetail", plm, dst);
                    if (returncode.Code < 0)
                    {
                        throw new Exception(returncode.Summary);
                    }
                    if (dst.Rows.Count > 0)
                    {
                        if (dst.Rows[0][0].ToString().Length > 0)
                        {
                            throw new Exception(dst.Rows[0][0].ToString());
                        }
                    }

                }
                else
                {
                    throw new Exception(resp.ReturnMsg + "[" + resp.ReturnCode + "]" + skMessage);
                }
            }
            else if (TaxType == 5)
            {
                //卫宏展商
                //重打需要开具红票
                if (IsdztaxType > 0)
                {
                    // TaxType 5 reversal: WHPostDZFPBillInfA9 is called with the red serial, the
                    // looked-up buyer name, an empty string, 0 and another empty string.
                    BillTax bt = new BillTax(SourBillNum, SourBillCode, CustomerTaxCode2, CustomerAddressPhone2, CustomerBankAccount2);

                    WHHZMResponse resp1 = bt.WHPostDZFPBillInfA9(
                       FPQQLSH2,
                       CustomerName2,
                       ChargePaymentID,
                       ChargePreID, "", 0, ""
                    );
                    // Either condition is enough. RETURNCODE "0000" passes even with an empty
                    // number, and a non-empty FP_HM passes whatever the code is. For example, code
                    // "9999" with FP_HM "123" is stored as success.
                    if (resp1.RETURNCODE == "0000" || PublicFuction.CNullToStr(resp1.FP_HM) != "")
                    {
                        plm.addParameter("@OpposeBillNum", SqlDbType.VarChar, 20, PublicFuction.CNullToStr(resp1.FP_HM));
                        plm.addParameter("@OpposeBillCode", SqlDbType.VarChar, 20, PublicFuction.CNullToStr(resp1.FP_DM));
                        // PDF_URL is bound without CNullToStr here, unlike the number and code,
                        // and it fills both link parameters.
                        plm.addParameter("@OpposeBillJPGUrl", SqlDbType.VarChar, 1000, resp1.PDF_URL);
                        plm.addParameter("@OpposeBillPDFUrl", SqlDbType.VarChar, 1000, resp1.PDF_URL);
                    }
                    else
                    {
                        throw new Exception(resp1.RETURNMESSAGE + "[" + resp1.RETURNCODE + "]" + skMessage);
                    }
                }

                // The blue invoice goes through bl with the caller's serial and name, using the
                // same argument pattern as the reversal.
                WHHZMResponse resp = bl.WHPostDZFPBillInfA9(
                  FPQQLSH,
                  CustomerName,
                  ChargePaymentID,
                  ChargePreID, "", 0, ""
                );
                // Like the reversal, either a "0000" code or a non-empty FP_HM counts as issued.
                if (resp.RETURNCODE == "0000" || PublicFuction.CNullToStr(resp.FP_HM) != "")
                {
                    plm.addParameter("@DestBillNum", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(resp.FP_HM));
                    plm.addParameter("@DestBillCode", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(resp.FP_DM));
                    plm.addParameter("@BillJPGUrl", SqlDbType.VarChar, 1000, resp.PDF_URL);
                    plm.addParameter("@BillPDFUrl", SqlDbType.VarChar, 1000, resp.PDF_URL);

                    returncode = DataSource.RunProc("Charge_Bill_ChargeBillDetail", plm, dst);
                    if (returncode.Code < 0)
                    {
                        throw new Exception(returncode.Summary);
                    }
                    if (dst.Rows.Count > 0)
                    {
                        if (dst.Rows[0][0].ToString().Length > 0)
                        {
                            throw new Exception(dst.Rows[0][0].ToString());
                        }
                    }
                }
                else
                {
                    // Only when both the code differs from "0000" and FP_HM is empty does the call
                    // fail with RETURNMESSAGE and the code.
                    throw new Exception(resp.RETURNMESSAGE + "[" + resp.RETURNCODE + "]" + skMessage);
                }
            }
            else if (TaxType == 6)
            {
                //爱信诺
                //重打需要开具红票
                if (IsdztaxType > 0)
                {
                    // TaxType 6 reversal through PostSzAisinoDzfp, which takes the red serial, the
                    // looked-up name and three empty strings.
                    BillTax bt = new BillTax(SourBillNum, SourBillCode, CustomerTaxCode2, CustomerAddressPhone2, CustomerBankAccount2);

                    SzAisinoDzfpResult resp1 = bt.PostSzAisinoDzfp(
                       FPQQLSH2,
                       CustomerName2,
                       ChargePaymentID,
                       ChargePreID, "", "", ""
                    );
                    // As in TaxType 5, either RETURNCODE "0000" or a non-empty FPHM is accepted.
                    // PDFURL then fills both link parameters.
                    if (resp1.RETURNCODE == "0000" || PublicFuction.CNullToStr(resp1.FPHM) != "")
                    {
                        plm.addParameter("@OpposeBillNum", SqlDbType.VarChar, 20, PublicFuction.CNullToStr(resp1.FPHM));
                        plm.addParameter("@OpposeBillCode", SqlDbType.VarChar, 20, PublicFuction.CNullToStr(resp1.FPDM));
                        plm.addParameter("@OpposeBillJPGUrl", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(resp1.PDFURL));
                        plm.addParameter("@OpposeBillPDFUrl", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(resp1.PDFURL));
                    }
                    else
                    {
                        throw new Exception(resp1.RETURNMSG + "[" + resp1.RETURNCODE + "]" + skMessage);
                    }
                }

                // The blue invoice goes through bl with the caller's serial and name.
                SzAisinoDzfpResult resp = bl.PostSzAisinoDzfp(
                    FPQQLSH,
                    CustomerName,
                    ChargePaymentID,
                    ChargePreID, "", "", ""
                );
                // The same either-or rule applies to the blue invoice before the destination
                // values are added and the detail procedure runs.
                if (resp.RETURNCODE == "0000" || PublicFuction.CNullToStr(resp.FPHM) != "")
                {
                    plm.addParameter("@DestBillNum", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(resp.FPHM));
                    plm.addParameter("@DestBillCode", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(resp.FPDM));
                    plm.addParameter("@BillJPGUrl", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(resp.PDFURL));
                    plm.addParameter("@BillPDFUrl", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(resp.PDFURL));

                    returncode = DataSource.RunProc("Charge_Bill_ChargeBillDetail", plm, dst);
                    if (returncode.Code < 0)
                    {
                        throw new Exception(returncode.Summary);
                    }
                    if (dst.Rows.Count > 0)
                    {
                        if (dst.Rows[0][0].ToString().Length > 0)
                        {
                            throw new Exception(dst.Rows[0][0].ToString());
                        }
                    }
                }
                else
                {
                    throw new Exception(resp.RETURNMSG + "[" + resp.RETURNCODE + "]" + skMessage);
                }
            }
            else if (TaxType == 7)
            {
                //重打需要开具红票
                if (IsdztaxType > 0)
                {
                    // TaxType 7 reversal through PostDZFPBillInfo51. It has the same reply type as
                    // TaxType 1, and ReturnCode 0 means success.
                    BillTax bt = new BillTax(SourBillNum, SourBillCode, CustomerTaxCode2, CustomerAddressPhone2, CustomerBankAccount2);

                    DZFPResponse resp1 = bt.PostDZFPBillInfo51(

                        FPQQLSH2,
                        CustomerName2,
                        ChargePaymentID,
                        ChargePreID,
                        "", 0, ""
                    );
                    if (resp1.ReturnCode == 0)
                    {
                        plm.addParameter("@OpposeBillNum", SqlDbType.VarChar, 20, PublicFuction.CNullToStr(resp1.BillNum));
                        plm.addParameter("@OpposeBillCode", SqlDbType.VarChar, 20, PublicFuction.CNullToStr(resp1.BillCode));
                        plm.addParameter("@OpposeBillJPGUrl", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(resp1.BillJPGUrl));
                        plm.addParameter("@OpposeBillPDFUrl", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(resp1.BillPDFUrl));
                    }
                    else
                    {
                        throw new Exception(resp1.ReturnMsg + "[" + resp1.ReturnCode + "]" + skMessage);
                    }
                }

                // The blue invoice uses bl with the caller's serial and name. The trailing
                // arguments match the reversal: an empty string, 0 and another empty string.
                DZFPResponse resp = bl.PostDZFPBillInfo51(
                       FPQQLSH,
                       CustomerName,
                       ChargePaymentID,
                       ChargePreID,
                       "", 0, ""
                );
                // Success is read the same way as in TaxType 1: an int ReturnCode of 0, with
                // BillNum, BillCode and the two separate links.
                if (resp.ReturnCode == 0)
                {
                    plm.addParameter("@DestBillNum", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(resp.BillNum));
                    plm.addParameter("@DestBillCode", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(resp.BillCode));
                    plm.addParameter("@BillJPGUrl", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(resp.BillJPGUrl));
                    plm.addParameter("@BillPDFUrl", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(resp.BillPDFUrl));

                    returncode = DataSource.RunProc("Charge_Bill_ChargeBillDetail", plm, dst);
                    if (returncode.Code < 0)
                    {
                        throw new Exception(returncode.Summary);
                    }
                    if (dst.Rows.Count > 0)
                    {
                        if (dst.Rows[0][0].ToString().Length > 0)
                        {
                            throw new Exception(dst.Rows[0][0].ToString());
                        }
                    }
                }
                else
                {
                    throw new Exception(resp.ReturnMsg + "[" + resp.ReturnCode + "]" + skMessage);
                }
            }
            else if (TaxType == 8)
            {
                //福建伯为
                //重打需要开具红票
                if (IsdztaxType > 0)
                {
                    // TaxType 8 reversal through InvoiceFJBW, built from the source bill and the
                    // looked-up buyer fields.
                    Obtelix.ElecInvoice.InvoiceFJBW bt = new Obtelix.ElecInvoice.InvoiceFJBW(SourBillNum, SourBillCode, CustomerTaxCode2, CustomerAddressPhone2, CustomerBankAccount2);
                    var resp1 = bt.PostDZFPBillInfoFJ(
                        FPQQLSH2,
                        CustomerName2,
                        ChargePaymentID,
                        ChargePreID,
                        "", 0, ""
                    );

                    // ReturnCode 0 marks success, and the number, code and two links go into the
                    // opposing bill parameters.
                    if (resp1.ReturnCode == 0)
                    {
                        plm.addParameter("@OpposeBillNum", SqlDbType.VarChar, 20, PublicFuction.CNullToStr(resp1.BillNum));
                        plm.addParameter("@OpposeBillCode", SqlDbType.VarChar, 20, PublicFuction.CNullToStr(resp1.BillCode));
                        plm.addParameter("@OpposeBillJPGUrl", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(resp1.BillJPGUrl));
                        plm.addParameter("@OpposeBillPDFUrl", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(resp1.BillPDFUrl));
                    }
                    else
                    {
                        throw new Exception(resp1.ReturnMsg + "[" + resp1.ReturnCode + "]" + skMessage);
                    }

                }

                // The blue provider object is built from the caller's buyer fields, Remark, the
                // three operator names and an empty string, not from bl.
                Obtelix.ElecInvoice.InvoiceFJBW bt2 = new Obtelix.ElecInvoice.InvoiceFJBW
                    (CustomerTaxCode,
                     CustomerAddressPhone,
                     CustomerBankAccount,
                     Remark,
                     kPRUserName,
                     fHRUserName,
                     sKRUserName, ""
                    );

                var resp = bt2.PostDZFPBillInfoFJ(
                    FPQQLSH,
                    CustomerName,
                    ChargePaymentID,
                    ChargePreID,
                    "", 0, ""
                );

                // A zero ReturnCode records the destination bill. Any other value throws ReturnMsg
                // with the code.
                if (resp.ReturnCode == 0)
                {
                    plm.addParameter("@DestBillNum", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(resp.BillNum));
                    plm.addParameter("@DestBillCode", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(resp.BillCode));
                    plm.addParameter("@BillJPGUrl", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(resp.BillJPGUrl));
                    plm.addParameter("@BillPDFUrl", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(resp.BillPDFUrl));

                    returncode = DataSource.RunProc("Charge_Bill_ChargeBillDetail", plm, dst);
                    if (returncode.Code < 0)
                    {
                        throw new Exception(returncode.Summary);
                    }
                    if (dst.Rows.Count > 0)
                    {
                        if (dst.Rows[0][0].ToString().Length > 0)
                        {
                            throw new Exception(dst.Rows[0][0].ToString());
                        }
                    }
                }
                else
                {
                    throw new Exception(resp.ReturnMsg + "[" + resp.ReturnCode + "]" + skMessage);
                }
            }
            else if (TaxType == 9)
            {
                /*海虹控股*/
                if (IsdztaxType > 0)
                {
                    // TaxType 9 reversal through InvoiceHY with the source bill and the looked-up
                    // buyer fields. The reply is an ElecInvoice.BussResult.
                    Obtelix.ElecInvoice.InvoiceHY bt = new Obtelix.ElecInvoice.InvoiceHY(SourBillNum, SourBillCode, CustomerTaxCode2, CustomerAddressPhone2, CustomerBankAccount2);
                    Obtelix.ElecInvoice.BussResult resp1 = bt.PostDZFPBillInfoHY(
                        FPQQLSH2,
                        CustomerName2,
                        ChargePaymentID,
                        ChargePreID,
                        "", 0, ""
                    );

                    // Success is the upper-case string "SUCCESS"; a lower-case "success" fails
                    // this test. jpg_url and url fill the two link parameters separately.
                    if (resp1.result == "SUCCESS")
                    {
                        plm.addParameter("@OpposeBillNum", SqlDbType.VarChar, 20, PublicFuction.CNullToStr(resp1.fp_hm));
                        plm.addParameter("@OpposeBillCode", SqlDbType.VarChar, 20, PublicFuction.CNullToStr(resp1.fp_dm));
                        plm.addParameter("@OpposeBillJPGUrl", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(resp1.jpg_url));
                        plm.addParameter("@OpposeBillPDFUrl", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(resp1.url));
                    }
                    else
                    {
                        throw new Exception(resp1.msg + "[" + resp1.result + "]" + skMessage);
                    }
                }

                // The blue object takes the caller's buyer and operator fields with an empty last
                // argument, in the same pattern as the TaxType 8 branch.
                Obtelix.ElecInvoice.InvoiceHY bt2 = new Obtelix.ElecInvoice.InvoiceHY(CustomerTaxCode,
                  CustomerAddressPhone,
                  CustomerBankAccount,
                  Remark,
                  kPRUserName,
                  fHRUserName,
                  sKRUserName, ""
                 );

                Obtelix.ElecInvoice.BussResult resp = bt2.PostDZFPBillInfoHY(
                    FPQQLSH,
                    CustomerName,
                    ChargePaymentID,
                    ChargePreID,
                    "", 0, ""
                );

                // Only result is tested, so a "SUCCESS" reply with an empty fp_hm is still
                // recorded as issued, with an empty destination number.
                if (resp.result == "SUCCESS")
                {
                    plm.addParameter("@DestBillNum", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(resp.fp_hm));
                    plm.addParameter("@DestBillCode", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(resp.fp_dm));
                    plm.addParameter("@BillJPGUrl", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(resp.jpg_url));
                    plm.addParameter("@BillPDFUrl", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(resp.url));

                    returncode = DataSource.RunProc("Charge_Bill_ChargeBillDetail", plm, dst);
                    if (returncode.Code < 0)
                    {
                        throw new Exception(returncode.Summary);
                    }
                    if (dst.Rows.Count > 0)
                    {
                        if (dst.Rows[0][0].ToString().Length > 0)
                        {
                            throw new Exception(dst.Rows[0][0].ToString());
                        }
                    }
                }
                else
                {
                    throw new Exception(resp.msg + "[" + resp.result + "]" + skMessage);
                }
            }
            else if (TaxType == 10)
            {
                /*百旺金穗*/
                if (IsdztaxType > 0)
                {
                    // TaxType 10 reversal through InvoiceBaiWang with the source bill and the
                    // looked-up buyer fields.
                    Obtelix.ElecInvoice.InvoiceBaiWang bt = new Obtelix.ElecInvoice.InvoiceBaiWang(SourBillNum, SourBillCode, CustomerTaxCode2, CustomerAddressPhone2, CustomerBankAccount2);
                    // This reversal forwards dztaxType, unlike most other branches, which send a
                    // fixed value or none for the red request.
                    var resp1 = bt.PostDZFPBillInfoBw(

                        FPQQLSH2,
                        CustomerName2,
                        ChargePaymentID,
                        ChargePreID,
                        "", 0, dztaxType, "", ""
                    );

                    // Success depends only on a non-empty invoiceNo; code is read only to build
                    // the error text.
                    if (PublicFuction.CNullToStr(resp1.invoiceNo) != "")
                    {
                        plm.addParameter("@OpposeBillNum", SqlDbType.VarChar, 20, PublicFuction.CNullToStr(resp1.invoiceNo));
                        plm.addParameter("@OpposeBillCode", SqlDbType.VarChar, 20, PublicFuction.CNullToStr(resp1.invoiceCode));
                        // The reply's message field is stored as both the JPG and the PDF link, on
                        // success as well as in the error text.
                        plm.addParameter("@OpposeBillJPGUrl", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(resp1.message));
                        plm.addParameter("@OpposeBillPDFUrl", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(resp1.message));
                    }
                    else
                    {
                        throw new Exception(resp1.message + "[" + resp1.code + "]" + skMessage);
                    }
                }

                // The blue object takes Mobile as its last argument; Email is not passed in this
                // branch.
                Obtelix.ElecInvoice.InvoiceBaiWang bt2 = new Obtelix.ElecInvoice.InvoiceBaiWang(CustomerTaxCode,
                              CustomerAddressPhone,
                              CustomerBankAccount,
                              Remark,
                              kPRUserName,
                              fHRUserName,
                              sKRUserName,
                              Mobile
                );

                var resp = bt2.PostDZFPBillInfoBw(
                    FPQQLSH,
                    CustomerName,
                    ChargePaymentID,
                    ChargePreID,
                    "", 0, dztaxType, "", ""
                );

                // As with the reversal, a non-empty invoiceNo alone decides success, and message
                // fills both link parameters.
                if (PublicFuction.CNullToStr(resp.invoiceNo) != "")
                {
                    plm.addParameter("@DestBillNum", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(resp.invoiceNo));
                    plm.addParameter("@DestBillCode", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(resp.invoiceCode));
                    plm.addParameter("@BillJPGUrl", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(resp.message));
                    plm.addParameter("@BillPDFUrl", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(resp.message));

                    returncode = DataSource.RunProc("Charge_Bill_ChargeBillDetail", plm, dst);
                    if (returncode.Code < 0)
                    {
                        throw new Exception(returncode.Summary);
                    }
                    if (dst.Rows.Count > 0)
                    {
                        if (dst.Rows[0][0].ToString().Length > 0)
                        {
                            throw new Exception(dst.Rows[0][0].ToString());
                        }
                    }
                }
                else
                {
                    throw new Exception(resp.message + "[" + resp.code + "]" + skMessage);
                }
            }
            else if (TaxType == 12)
            {
                /*国信金穗*/
                if (IsdztaxType > 0)
                {
                    // TaxType 12 reversal through InvoiceTorvomex, built from the source bill and
                    // the looked-up buyer fields.
                    Obtelix.ElecInvoice.InvoiceTorvomex bt = new Obtelix.ElecInvoice.InvoiceTorvomex(SourBillNum, SourBillCode, CustomerTaxCode2, CustomerAddressPhone2, CustomerBankAccount2);

                    Obtelix.ElecInvoice.GxDZFPResponse resp1 = new Obtelix.ElecInvoice.GxDZFPResponse();
                    // dztaxType picks the method. Values above 3 use PostQBillInfoSL, which also
                    // receives dztaxType, and values of 3 or less use PostDZFPBillInfo. For
                    // example, 4 takes the first path and 3 the second. Both return
                    // GxDZFPResponse, so the checks below apply to either.
                    if (dztaxType > 3)
                    {
                        resp1 = bt.PostQBillInfoSL(
                            FPQQLSH2,
                            CustomerName2,
                            ChargePaymentID,
                            ChargePreID,
                            "", dztaxType, 0, "", "", "", ""
                        );
                    }
                    else
                    {
                        resp1 = bt.PostDZFPBillInfo(
                            FPQQLSH2,
                            CustomerName2,
                            ChargePaymentID,
                            ChargePreID,
                            "", "", ""
                        );
                    }

                    // ReturnCode 0 records the reversal's number, code and two links. Any other
                    // value throws ReturnMsg and the code.
                    if (resp1.ReturnCode == 0)
                    {
                        plm.addParameter("@OpposeBillNum", SqlDbType.VarChar, 20, PublicFuction.CNullToStr(resp1.BillNum));
                        plm.addParameter("@OpposeBillCode", SqlDbType.VarChar, 20, PublicFuction.CNullToStr(resp1.BillCode));
                        plm.addParameter("@OpposeBillJPGUrl", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(resp1.BillJPGUrl));
                        plm.addParameter("@OpposeBillPDFUrl", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(resp1.BillPDFUrl));
                    }
                    else
                    {
                        throw new Exception(resp1.ReturnMsg + "[" + resp1.ReturnCode + "]" + skMessage);
                    }
                }

                // The blue object takes the caller's buyer and operator fields with an empty last
                // argument.
                Obtelix.ElecInvoice.InvoiceTorvomex bt2 = new Obtelix.ElecInvoice.InvoiceTorvomex
                    (CustomerTaxCode,
                     CustomerAddressPhone,
                     CustomerBankAccount,
                     Remark,
                     kPRUserName,
                     fHRUserName,
                     sKRUserName, ""
                    );

                Obtelix.ElecInvoice.GxDZFPResponse resp = new Obtelix.ElecInvoice.GxDZFPResponse();
                // The test is written as below 4 here and above 3 for the reversal. For an int
                // these select the same split, so both invoices go through the same method family.
                // For example, dztaxType 2 uses PostDZFPBillInfo for both invoices.
                if (dztaxType < 4)
                {
                    resp = bt2.PostDZFPBillInfo(
                    FPQQLSH,
                    CustomerName,
                    ChargePaymentID,
                    ChargePreID,
                    "", "", ""
                );
                }
                else
                {
                    resp = bt2.PostQBillInfoSL(
                    FPQQLSH,
                    CustomerName,
                    ChargePaymentID,
                    ChargePreID,
                    "", dztaxType, 0, "", "", "", ""
                );
                }


                // The blue reply is read through the same GxDZFPResponse fields whichever method
                // produced it.
                if (resp.ReturnCode == 0)
                {
                    plm.addParameter("@DestBillNum", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(resp.BillNum));
                    plm.addParameter("@DestBillCode", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(resp.BillCode));
                    plm.addParameter("@BillJPGUrl", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(resp.BillJPGUrl));
                    plm.addParameter("@BillPDFUrl", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(resp.BillPDFUrl));

                    returncode = DataSource.RunProc("Charge_Bill_ChargeBillDetail", plm, dst);
                    if (returncode.Code < 0)
                    {
                        throw new Exception(returncode.Summary);
                    }
                    if (dst.Rows.Count > 0)
                    {
                        if (dst.Rows[0][0].ToString().Length > 0)
                        {
                            throw new Exception(dst.Rows[0][0].ToString());
                        }
                    }
                }
                else
                {
                    throw new Exception(resp.ReturnMsg + "[" + resp.ReturnCode + "]" + skMessage);
                }
            }
            else if (TaxType == 14)
            {
                /*百旺金穗 航信*/
                if (IsdztaxType > 0)
                {
                    // TaxType 14 reversal through InvoiceBaiWangTong with the source bill and the
                    // looked-up buyer fields.
                    Obtelix.ElecInvoice.InvoiceBaiWangTong bt = new Obtelix.ElecInvoice.InvoiceBaiWangTong(SourBillNum, SourBillCode, CustomerTaxCode2, CustomerAddressPhone2, CustomerBankAccount2);

                    // Both this call and the blue call below pass a fixed 1 after the 0, so
                    // dztaxType has no effect in this branch.
                    var resp1 = bt.PostDZFPBillInfoCxfServerKp(
                       FPQQLSH2,
                       CustomerName2,
                       ChargePaymentID,
                       ChargePreID,
                       "", 0, 1
                      , "", ""
                   );

                    // ReturnCode 0 is success, and the number, code and two links are added as the
                    // opposing bill.
                    if (resp1.ReturnCode == 0)
                    {
                        plm.addParameter("@OpposeBillNum", SqlDbType.VarChar, 20, PublicFuction.CNullToStr(resp1.BillNum));
                        plm.addParameter("@OpposeBillCode", SqlDbType.VarChar, 20, PublicFuction.CNullToStr(resp1.BillCode));
                        plm.addParameter("@OpposeBillJPGUrl", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(resp1.BillJPGUrl));
                        plm.addParameter("@OpposeBillPDFUrl", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(resp1.BillPDFUrl));
                    }
                    else
                    {
                        throw new Exception(resp1.ReturnMsg + "[" + resp1.ReturnCode + "]" + skMessage);
                    }

                }

                // The blue object takes the caller's buyer and operator fields plus an empty
                // string.
                Obtelix.ElecInvoice.InvoiceBaiWangTong bt2 = new Obtelix.ElecInvoice.InvoiceBaiWangTong
                    (CustomerTaxCode,
                     CustomerAddressPhone,
                     CustomerBankAccount,
                     Remark,
                     kPRUserName,
                     fHRUserName,
                     sKRUserName, ""
                    );

                var resp = bt2.PostDZFPBillInfoCxfServerKp(
                    FPQQLSH,
                    CustomerName,
                    ChargePaymentID,
                    ChargePreID,
                    "", 0, 1
                         , "", ""
                );

                // A zero ReturnCode records the destination bill through the shared list.
                if (resp.ReturnCode == 0)
                {
                    plm.addParameter("@DestBillNum", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(resp.BillNum));
                    plm.addParameter("@DestBillCode", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(resp.BillCode));
                    plm.addParameter("@BillJPGUrl", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(resp.BillJPGUrl));
                    plm.addParameter("@BillPDFUrl", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(resp.BillPDFUrl));

                    returncode = DataSource.RunProc("Charge_Bill_ChargeBillDetail", plm, dst);
                    if (returncode.Code < 0)
                    {
                        throw new Exception(returncode.Summary);
                    }
                    if (dst.Rows.Count > 0)
                    {
                        if (dst.Rows[0][0].ToString().Length > 0)
                        {
                            throw new Exception(dst.Rows[0][0].ToString());
                        }
                    }
                }
                else
                {
                    throw new Exception(resp.ReturnMsg + "[" + resp.ReturnCode + "]" + skMessage);
                }
            }
            else if (TaxType == 15)
            {
                /*江苏百旺*/
                if (IsdztaxType > 0)
                {
                    // TaxType 15 reversal through InvoiceJSBW. Its method is named
                    // PostDZFPBillInfoHY and takes extra trailing arguments: an empty string, 0
                    // and an empty string.
                    Obtelix.ElecInvoice.InvoiceJSBW bt = new Obtelix.ElecInvoice.InvoiceJSBW(SourBillNum, SourBillCode, CustomerTaxCode2, CustomerAddressPhone2, CustomerBankAccount2);
                    var resp1 = bt.PostDZFPBillInfoHY(
                        FPQQLSH2,
                        CustomerName2,
                        ChargePaymentID,
                        ChargePreID,
                        "", 0, "", 0, ""
                    );

                    // The reversal needs both "SUCCESS" and a non-empty fp_hm. The single url
                    // field fills both link parameters.
                    if (resp1.result == "SUCCESS" && PublicFuction.CNullToStr(resp1.fp_hm) != "")
                    {
                        plm.addParameter("@OpposeBillNum", SqlDbType.VarChar, 20, PublicFuction.CNullToStr(resp1.fp_hm));
                        plm.addParameter("@OpposeBillCode", SqlDbType.VarChar, 20, PublicFuction.CNullToStr(resp1.fp_dm));
                        plm.addParameter("@OpposeBillJPGUrl", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(resp1.url));
                        plm.addParameter("@OpposeBillPDFUrl", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(resp1.url));
                    }
                    else
                    {
                        throw new Exception(resp1.msg + "[" + resp1.result + "]" + skMessage);
                    }

                }

                // The blue object is built from the caller's buyer and operator fields with an
                // empty last argument.
                Obtelix.ElecInvoice.InvoiceJSBW bt2 = new Obtelix.ElecInvoice.InvoiceJSBW
                    (CustomerTaxCode,
                     CustomerAddressPhone,
                     CustomerBankAccount,
                    Remark,
                     kPRUserName,
                     fHRUserName,
                     sKRUserName, ""
                );

                var resp = bt2.PostDZFPBillInfoHY(
                    FPQQLSH,
                    CustomerName,
                    ChargePaymentID,
                    ChargePreID,
                    "", 0, "", 0, ""
                );

                // The blue invoice is checked only for "SUCCESS". Unlike the reversal above, an
                // empty fp_hm still leads to the detail procedure.
                if (resp.result == "SUCCESS")
                {
                    plm.addParameter("@DestBillNum", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(resp.fp_hm));
                    plm.addParameter("@DestBillCode", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(resp.fp_dm));
                    plm.addParameter("@BillJPGUrl", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(resp.url));
                    plm.addParameter("@BillPDFUrl", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(resp.url));

                    returncode = DataSource.RunProc("Charge_Bill_ChargeBillDetail", plm, dst);
                    if (returncode.Code < 0)
                    {
                        throw new Exception(returncode.Summary);
                    }

                    if (dst.Rows.Count > 0)
                    {
                        if (dst.Rows[0][0].ToString().Length > 0)
                        {
                            throw new Exception(dst.Rows[0][0].ToString());
                        }
                    }
                }
                else
                {
                    throw new Exception(resp.msg + "[" + resp.result + "]" + skMessage);
                }
            }
            else if (TaxType == 16)
            {
                /*海泰捷华*/
                if (IsdztaxType > 0)
                {
                    // TaxType 16 reversal through InvoiceHTJH with the source bill and the
                    // looked-up buyer fields.
                    Obtelix.ElecInvoice.InvoiceHTJH bt = new Obtelix.ElecInvoice.InvoiceHTJH(SourBillNum, SourBillCode, CustomerTaxCode2, CustomerAddressPhone2, CustomerBankAccount2);

                    Obtelix.ElecInvoice.DZFPResponse resp0 = new Obtelix.ElecInvoice.DZFPResponse();
                    if (dztaxType > 3)
                    {
                        // The red invoice in this branch is sent with FPQQLSH2, not with FPQQLSH,
                        // which the blue invoice uses below.
                        resp0 = bt.PostQDZFPBillInfo(FPQQLSH2, CustomerName2, ChargePaymentID, ChargePreID, "", 0, 0, dztaxType, "", "", nTDYS03, 0, "");
                    }
                    else
                    {
                        // For dztaxType of 3 or less, the reversal uses
                        // PostDZFPBillInfoCxfServerKp, which still receives dztaxType but not
                        // nTDYS03.
                        resp0 = bt.PostDZFPBillInfoCxfServerKp(FPQQLSH2, CustomerName2, ChargePaymentID, ChargePreID, "", 0, dztaxType, "", "", "");
                    }

                    // Success is decided only by a non-empty BillNum. ReturnMsg and ReturnCode are
                    // read only for the error text.
                    if (PublicFuction.CNullToStr(resp0.BillNum) != "")
                    {
                        plm.addParameter("@OpposeBillNum", SqlDbType.VarChar, 20, PublicFuction.CNullToStr(resp0.BillNum));
                        plm.addParameter("@OpposeBillCode", SqlDbType.VarChar, 20, PublicFuction.CNullToStr(resp0.BillCode));
                        plm.addParameter("@OpposeBillJPGUrl", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(resp0.BillJPGUrl));
                        plm.addParameter("@OpposeBillPDFUrl", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(resp0.BillPDFUrl));
                    }
                    else
                    {
                        throw new Exception(resp0.ReturnMsg + "[" + resp0.ReturnCode + "]" + skMessage);
                    }

                }

                // This blue object is among the few built with both Mobile and Email.
                Obtelix.ElecInvoice.InvoiceHTJH bt2 = new Obtelix.ElecInvoice.InvoiceHTJH(CustomerTaxCode,
                                                                                        CustomerAddressPhone,
                                                                                         CustomerBankAccount,
                                                                                         Remark,
                                                                                         kPRUserName,
                                                                                         fHRUserName,
                                                                                         sKRUserName,
                                                                                         Mobile,
                                                                                         Email);

                Obtelix.ElecInvoice.DZFPResponse resp = new Obtelix.ElecInvoice.DZFPResponse();
                // The split matches the reversal. Above 3, PostQDZFPBillInfo receives dztaxType
                // and nTDYS03; otherwise the CxfServerKp method receives dztaxType alone. For
                // example, 5 goes to the first and 1 to the second.
                if (dztaxType > 3)
                {
                    resp = bt2.PostQDZFPBillInfo(FPQQLSH, CustomerName, ChargePaymentID, ChargePreID, "", 0, 0, dztaxType, "", "", nTDYS03, 0, "");
                }
                else
                {
                    resp = bt2.PostDZFPBillInfoCxfServerKp(FPQQLSH, CustomerName, ChargePaymentID, ChargePreID, "", 0, dztaxType, "", "", "");
                }

                // As with the reversal, a non-empty BillNum is the only success test before the
                // destination values are stored.
                if (PublicFuction.CNullToStr(resp.BillNum) != "")
                {
                    plm.addParameter("@DestBillNum", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(resp.BillNum));
                    plm.addParameter("@DestBillCode", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(resp.BillCode));
                    plm.addParameter("@BillJPGUrl", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(resp.BillJPGUrl));
                    plm.addParameter("@BillPDFUrl", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(resp.BillPDFUrl));

                    returncode = DataSource.RunProc("Charge_Bill_ChargeBillDetail", plm, dst);
                    if (returncode.Code < 0)
                    {
                        throw new Exception(returncode.Summary);
                    }
                    if (dst.Rows.Count > 0)
                    {
                        if (dst.Rows[0][0].ToString().Length > 0)
                        {
                            throw new Exception(dst.Rows[0][0].ToString());
                        }
                    }
                }
                else
                {
                    throw new Exception(resp.ReturnMsg + "[" + resp.ReturnCode + "]" + skMessage);
                }
            }
            else if (TaxType == 17)
            {
                if (IsdztaxType > 0)
                {
                    // TaxType 17 reversal through InvoiceNuonuoEnterprise with the source bill and
                    // the looked-up buyer fields. It passes dztaxType.
                    Obtelix.ElecInvoice.InvoiceNuonuoEnterprise bt = new Obtelix.ElecInvoice.InvoiceNuonuoEnterprise(SourBillNum, SourBillCode, CustomerTaxCode2, CustomerAddressPhone2, CustomerBankAccount2);

                    var resp1 = bt.PostDZFPBillInfoCxfServerKp(

                       FPQQLSH2,
                       CustomerName2,
                       ChargePaymentID,
                       ChargePreID,
                       "",
                       0, dztaxType, ""
                   );
                    // Code "E0000" with a non-empty invoice number in result[0] is success.
                    // Failures read statusMsg and failCause from result[0] only when the code is
                    // "E0000".
                    if (resp1.code == "E0000" && PublicFuction.CNullToStr(resp1.result[0].invoiceNo) != "")
                    {
                        // Only the number and code are added for this reversal. No opposing image
                        // or PDF link parameter is bound in this branch.
                        plm.addParameter("@OpposeBillNum", SqlDbType.VarChar, 20, PublicFuction.CNullToStr(resp1.result[0].invoiceNo));
                        plm.addParameter("@OpposeBillCode", SqlDbType.VarChar, 20, PublicFuction.CNullToStr(resp1.result[0].invoiceCode));
                    }
                    else if (resp1.code == "E0000")
                    {
                        throw new Exception(resp1.result[0].statusMsg + "[" + resp1.result[0].failCause + "]" + skMessage);
                    }
                    else
                    {
                        throw new Exception(resp1.describe + "[" + resp1.code + "]" + skMessage);
                    }
                }

                // The blue object takes Mobile but not Email.
                Obtelix.ElecInvoice.InvoiceNuonuoEnterprise bt2 = new Obtelix.ElecInvoice.InvoiceNuonuoEnterprise(CustomerTaxCode,
                              CustomerAddressPhone,
                              CustomerBankAccount,
                              Remark,
                              kPRUserName,
                              fHRUserName,
                              sKRUserName,
                              Mobile
                );

                var resp = bt2.PostDZFPBillInfoCxfServerKp(
                    FPQQLSH,
                    CustomerName,
                    ChargePaymentID,
                    ChargePreID,
                    "",
                    0, dztaxType, ""
                );

                // The blue invoice is checked only for code "E0000", so result[0] is read without
                // testing invoiceNo. A reply of "E0000" with an empty number is still recorded.
                if (resp.code == "E0000")
                {
                    plm.addParameter("@DestBillNum", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(resp.result[0].invoiceNo));
                    plm.addParameter("@DestBillCode", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(resp.result[0].invoiceCode));
                    plm.addParameter("@BillJPGUrl", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(resp.result[0].pictureUrl));
                    plm.addParameter("@BillPDFUrl", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(resp.result[0].pdfUrl));

                    returncode = DataSource.RunProc("Charge_Bill_ChargeBillDetail", plm, dst);
                    if (returncode.Code < 0)
                    {
                        throw new Exception(returncode.Summary);
                    }
                    if (dst.Rows.Count > 0)
                    {
                        if (dst.Rows[0][0].ToString().Length > 0)
                        {
                            throw new Exception(dst.Rows[0][0].ToString());
                        }
                    }
                }
                else
                {
                    // A code other than "E0000" throws the top-level describe text with the code
                    // in brackets.
                    throw new Exception(resp.describe + "[" + resp.code + "]" + skMessage);
                }
            }
            else if (TaxType == 18)
            {
                // Builds 32 hex characters from a new Guid by removing its hyphens. Both request
                // serials are padded from this string to exactly 20 characters when they are
                // shorter.
                string guid32 = System.Guid.NewGuid().ToString().Replace("-", "").Substring(0, 32);

                // Padding fills only the gap. For example, a 14-character serial gets the first 6
                // characters of guid32 appended. A serial of 20 or more characters is left as it
                // is. The red serial is padded from the same guid32.
                if (FPQQLSH.Length < 20)
                {
                    FPQQLSH += guid32.Substring(0, 20 - FPQQLSH.Length);
                }
                if (FPQQLSH2.Length < 20)
                {
                    FPQQLSH2 += guid32.Substring(0, 20 - FPQQLSH2.Length);
                }

                if (IsdztaxType > 0)
                {
                    // The TaxType 18 reversal uses the caller's raw buyer fields and CustomerName,
                    // not the looked-up copies that most other reversals send.
                    Obtelix.ElecInvoice.InvoiceZS bt = new Obtelix.ElecInvoice.InvoiceZS(SourBillNum, SourBillCode, CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount);

                    var resp1 = bt.PostDZFPBillInfoCxfServerKp(

                       FPQQLSH2,
                       CustomerName,
                       ChargePaymentID,
                       ChargePreID,
                       "",
                       0, dztaxType, ""
                   );
                    // Code "0" is success. The number and code come from data.invoiceNumber and
                    // data.invoiceCode, and no link is stored for the reversal.
                    if (resp1.code == "0")
                    {
                        plm.addParameter("@OpposeBillNum", SqlDbType.VarChar, 20, PublicFuction.CNullToStr(resp1.data.invoiceNumber));
                        plm.addParameter("@OpposeBillCode", SqlDbType.VarChar, 20, PublicFuction.CNullToStr(resp1.data.invoiceCode));
                    }
                    else
                    {
                        throw new Exception(resp1.message + "[" + resp1.code + "]" + skMessage);
                    }
                }

                // The blue object receives both Mobile and Email.
                Obtelix.ElecInvoice.InvoiceZS bt2 = new Obtelix.ElecInvoice.InvoiceZS(CustomerTaxCode,
                              CustomerAddressPhone,
                              CustomerBankAccount,
                              Remark,
                              kPRUserName,
                              fHRUserName,
                              sKRUserName,
                              Mobile, Email
                );

                var resp = bt2.PostDZFPBillInfoCxfServerKp(
                    FPQQLSH,
                    CustomerName,
                    ChargePaymentID,
                    ChargePreID,
                    "",
                    0, dztaxType, ""
                );

                // On code "0", the destination number and code are added, and data.PDFUrl is bound
                // to both links without CNullToStr.
                if (resp.code == "0")
                {
                    plm.addParameter("@DestBillNum", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(resp.data.invoiceNumber));
                    plm.addParameter("@DestBillCode", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(resp.data.invoiceCode));
                    plm.addParameter("@BillJPGUrl", SqlDbType.VarChar, 1000, resp.data.PDFUrl);
                    plm.addParameter("@BillPDFUrl", SqlDbType.VarChar, 1000, resp.data.PDFUrl);

                    returncode = DataSource.RunProc("Charge_Bill_ChargeBillDetail", plm, dst);
                    if (returncode.Code < 0)
                    {
                        throw new Exception(returncode.Summary);
                    }
                    if (dst.Rows.Count > 0)
                    {
                        if (dst.Rows[0][0].ToString().Length > 0)
                        {
                            throw new Exception(dst.Rows[0][0].ToString());
                        }
                    }
                }
                else
                {
                    // Any other code throws message with the code in brackets. Nothing is
                    // recorded.
                    throw new Exception(resp.message + "[" + resp.code + "]" + skMessage);
                }
            }
            else if (TaxType == 19) //广信新兴
            {
                if (IsdztaxType > 0)
                {
                    // TaxType 19 also sends the caller's raw buyer fields to the reversal, as
                    // TaxType 18 does.
                    Obtelix.ElecInvoice.InvoiceGX bt = new Obtelix.ElecInvoice.InvoiceGX(SourBillNum, SourBillCode, CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount);

                    var resp1 = bt.PostDZFPBillInfoCxfServerKp(
                       FPQQLSH2,
                       CustomerName,
                       ChargePaymentID,
                       ChargePreID,
                       "",
                       0, dztaxType, ""
                   );
                    // Code "0000" is success, with FP_HM and FP_DM under data. Only the number and
                    // code are stored as the opposing bill.
                    if (resp1.code == "0000")
                    {
                        plm.addParameter("@OpposeBillNum", SqlDbType.VarChar, 20, PublicFuction.CNullToStr(resp1.data.FP_HM));
                        plm.addParameter("@OpposeBillCode", SqlDbType.VarChar, 20, PublicFuction.CNullToStr(resp1.data.FP_DM));
                    }
                    else
                    {
                        throw new Exception(resp1.message + "[" + resp1.code + "]" + skMessage);
                    }
                }

                // The blue object receives Mobile and Email, in the same order as in the TaxType
                // 18 branch.
                Obtelix.ElecInvoice.InvoiceGX bt2 = new Obtelix.ElecInvoice.InvoiceGX(CustomerTaxCode,
                              CustomerAddressPhone,
                              CustomerBankAccount,
                              Remark,
                              kPRUserName,
                              fHRUserName,
                              sKRUserName,
                              Mobile, Email
                );

                var resp = bt2.PostDZFPBillInfoCxfServerKp(
                    FPQQLSH,
                    CustomerName,
                    ChargePaymentID,
                    ChargePreID,
                    "",
                    0, dztaxType, ""
                );

                // On "0000", data.PDF_URL fills both link parameters without CNullToStr, and the
                // detail procedure runs.
                if (resp.code == "0000")
                {
                    plm.addParameter("@DestBillNum", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(resp.data.FP_HM));
                    plm.addParameter("@DestBillCode", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(resp.data.FP_DM));
                    plm.addParameter("@BillJPGUrl", SqlDbType.VarChar, 1000, resp.data.PDF_URL);
                    plm.addParameter("@BillPDFUrl", SqlDbType.VarChar, 1000, resp.data.PDF_URL);

                    returncode = DataSource.RunProc("Charge_Bill_ChargeBillDetail", plm, dst);
                    if (returncode.Code < 0)
                    {
                        throw new Exception(returncode.Summary);
                    }
                    if (dst.Rows.Count > 0)
                    {
                        if (dst.Rows[0][0].ToString().Length > 0)
                        {
                            throw new Exception(dst.Rows[0][0].ToString());
                        }
                    }
                }
                else
                {
                    throw new Exception(resp.message + "[" + resp.code + "]" + skMessage);
                }
            }
            else if (TaxType == 20)
            {
                /*诺诺开票 B2C*/
                if (IsdztaxType > 0)
                {
                    // TaxType 20 reversal through InvoiceNuonuoBillingNew with the source bill and
                    // the looked-up buyer fields.
                    Obtelix.ElecInvoice.InvoiceNuonuoBillingNew bt = new Obtelix.ElecInvoice.InvoiceNuonuoBillingNew(SourBillNum, SourBillCode, CustomerTaxCode2, CustomerAddressPhone2, CustomerBankAccount2);

                    var resp1 = bt.PostDZFPBillInfoCxfServerKp(

                       FPQQLSH2,
                       CustomerName2,
                       ChargePaymentID,
                       ChargePreID,
                       "",
                       0, dztaxType, ""
                   );
                    // The reversal needs "E0000" plus a non-empty invoiceNo in result[0]. Only the
                    // number and code are kept.
                    if (resp1.code == "E0000" && PublicFuction.CNullToStr(resp1.result[0].invoiceNo) != "")
                    {
                        plm.addParameter("@OpposeBillNum", SqlDbType.VarChar, 20, PublicFuction.CNullToStr(resp1.result[0].invoiceNo));
                        plm.addParameter("@OpposeBillCode", SqlDbType.VarChar, 20, PublicFuction.CNullToStr(resp1.result[0].invoiceCode));
                    }
                    else
                    {
                        // An "E0000" reply without a number explains itself through
                        // result[0].statusMsg and failCause. Any other code falls to describe.
                        if (resp1.code == "E0000")
                        {
                            throw new Exception(resp1.result[0].statusMsg + "[" + resp1.result[0].failCause + "]" + skMessage);
                        }
                        else
                        {
                            // This message carries no bracketed code, unlike the equivalent throw
                            // in the TaxType 17 branch.
                            throw new Exception(resp1.describe + skMessage);
                        }
                    }
                }

                // The blue object takes Mobile but not Email.
                Obtelix.ElecInvoice.InvoiceNuonuoBillingNew bt2 = new Obtelix.ElecInvoice.InvoiceNuonuoBillingNew(CustomerTaxCode,
                              CustomerAddressPhone,
                              CustomerBankAccount,
                              Remark,
                              kPRUserName,
                              fHRUserName,
                              sKRUserName,
                              Mobile
                );

                var resp = bt2.PostDZFPBillInfoCxfServerKp(
                    FPQQLSH,
                    CustomerName,
                    ChargePaymentID,
                    ChargePreID,
                    "",
                    0, dztaxType, ""
                );

                // Unlike TaxType 17, the blue invoice needs a non-empty invoiceNo as well as
                // "E0000". The picture and PDF links are read from result[0] separately.
                if (resp.code == "E0000" && PublicFuction.CNullToStr(resp.result[0].invoiceNo) != "")
                {
                    plm.addParameter("@DestBillNum", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(resp.result[0].invoiceNo));
                    plm.addParameter("@DestBillCode", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(resp.result[0].invoiceCode));
                    plm.addParameter("@BillJPGUrl", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(resp.result[0].pictureUrl));
                    plm.addParameter("@BillPDFUrl", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(resp.result[0].pdfUrl));

                    returncode = DataSource.RunProc("Charge_Bill_ChargeBillDetail", plm, dst);
                    if (returncode.Code < 0)
                    {
                        throw new Exception(returncode.Summary);
                    }
                    if (dst.Rows.Count > 0)
                    {
                        if (dst.Rows[0][0].ToString().Length > 0)
                        {
                            throw new Exception(dst.Rows[0][0].ToString());
                        }
                    }
                }
                else
                {
                    // The failure text follows the same two cases as the reversal: the per-invoice
                    // status and cause for "E0000", otherwise describe alone.
                    if (resp.code == "E0000")
                    {
                        throw new Exception(resp.result[0].statusMsg + "[" + resp.result[0].failCause + "]" + skMessage);
                    }
                    else
                    {
                        throw new Exception(resp.describe + skMessage);
                    }
                }
            }
            else if (TaxType == 21)
            {
                /*航信慧云开票 B2C*/
                if (IsdztaxType > 0)
                {
                    // TaxType 21 reversal through InvoiceHXBillingNew with the source bill and the
                    // looked-up buyer fields.
                    Obtelix.ElecInvoice.InvoiceHXBillingNew bt = new Obtelix.ElecInvoice.InvoiceHXBillingNew(SourBillNum, SourBillCode, CustomerTaxCode2, CustomerAddressPhone2, CustomerBankAccount2);

                    var resp1 = bt.PostDZFPBillInfoCxfServerKp(

                       FPQQLSH2,
                       CustomerName2,
                       ChargePaymentID,
                       ChargePreID,
                       "",
                       0, dztaxType, ""
                   );
                    // Code "200" with a non-empty invoiceNumber in data[0] records the opposing
                    // number and code. No links are stored for the reversal.
                    if (resp1.code == "200" && PublicFuction.CNullToStr(resp1.data[0].invoiceNumber) != "")
                    {
                        plm.addParameter("@OpposeBillNum", SqlDbType.VarChar, 20, PublicFuction.CNullToStr(resp1.data[0].invoiceNumber));
                        plm.addParameter("@OpposeBillCode", SqlDbType.VarChar, 20, PublicFuction.CNullToStr(resp1.data[0].invoiceCode));
                    }
                    else
                    {
                        // data[0].status tells the remaining "200" cases apart. Status 0 gets a
                        // fixed message asking the user to confirm issue in the tax control system
                        // and then fetch the invoice from the pending query. Status 2 appends the
                        // provider's errorMessage. Any other case uses message alone.
                        if (resp1.code == "200" && resp1.data[0].status == 0)
                        {
                            throw new Exception(resp1.message + "[开票中，请确认税控中开具成功后再到待开票查询中获取]" + skMessage);
                        }
                        else if (resp1.code == "200" && resp1.data[0].status == 2)
                        {
                            throw new Exception(resp1.message + "[" + resp1.data[0].errorMessage + "]" + skMessage);
                        }
                        else
                        {
                            throw new Exception(resp1.message + skMessage);
                        }
                    }
                }

                // The blue object takes Mobile but not Email.
                Obtelix.ElecInvoice.InvoiceHXBillingNew bt2 = new Obtelix.ElecInvoice.InvoiceHXBillingNew(CustomerTaxCode,
                              CustomerAddressPhone,
                              CustomerBankAccount,
                              Remark,
                              kPRUserName,
                              fHRUserName,
                              sKRUserName,
                              Mobile
                );

                var resp = bt2.PostDZFPBillInfoCxfServerKp(
                    FPQQLSH,
                    CustomerName,
                    ChargePaymentID,
                    ChargePreID,
                    "",
                    0, dztaxType, ""
                );

                // Code "200" with an invoice number in data[0] is success; a pending or failed
                // blue invoice goes to the branch below.
                if (resp.code == "200" && PublicFuction.CNullToStr(resp.data[0].invoiceNumber) != "")
                {
                    // data[0].pdfUrl is the only link read in this branch, so it fills both the
                    // JPG and the PDF parameter.
                    plm.addParameter("@DestBillNum", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(resp.data[0].invoiceNumber));
                    plm.addParameter("@DestBillCode", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(resp.data[0].invoiceCode));
                    plm.addParameter("@BillJPGUrl", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(resp.data[0].pdfUrl));
                    plm.addParameter("@BillPDFUrl", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(resp.data[0].pdfUrl));

                    returncode = DataSource.RunProc("Charge_Bill_ChargeBillDetail", plm, dst);
                    // Here the negative-code check sits on one line, but it behaves the same as
                    // the braced checks in the other branches.
                    if (returncode.Code < 0) throw new Exception(returncode.Summary);
                    if (dst.Rows.Count > 0)
                    {
                        if (dst.Rows[0][0].ToString().Length > 0)
                        {
                            throw new Exception(dst.Rows[0][0].ToString());
                        }
                    }
                }
                else
                {
                    // The blue failure uses the same status split as the reversal. A pending
                    // invoice (status 0) still ends in an exception, and nothing is recorded for
                    // it.
                    if (resp.code == "200" && resp.data[0].status == 0)
                    {
                        throw new Exception(resp.message + "[开票中，请确认税控中开具成功后再到待开票查询中获取]" + skMessage);
                    }
                    else if (resp.code == "200" && resp.data[0].status == 2)
                    {
                        throw new Exception(resp.message + "[" + resp.data[0].errorMessage + "]" + skMessage);
                    }
                    else
                    {
                        // Any other reply, including codes other than "200", throws the provider's
                        // message followed by skMessage.
                        throw new Exception(resp.message + skMessage);
                    }
                }
            }
        }

        #endregion 多账户电子发票开票
    #pragma warning disable 1591
    }
}
