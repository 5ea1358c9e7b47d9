/*
 * Retries electronic invoice issuance for records that earlier failed. FailBillInput loads the
 * failed rows and hands them to a BillInputAgain overload. For each row, BillInputAgain asks the
 * provider selected by dzType whether an invoice now exists. When one exists, the row's charge
 * records are either corrected in place or a new bill is saved through Wygl_APP_Bill_InputSave,
 * and the failure record is cleared or cancelled. The connection overloads thread one
 * SqlConnection through every call, while the parameterless overloads run only for specific
 * company IDs. Exceptions raised while handling a row are caught so the remaining rows are still
 * processed.
 */
using System;
using System.Linq;
using System.Data;
using System.Security.Cryptography;
using System.Xml.Serialization;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using COSystemLib;
using COSystemLib.Ado;
using COSystemLib.Base;
using System.Data.SqlClient;
using ThoughtWorks.QRCode.Codec;
using Obtelix.ElecInvoice;
using com.chinatax.dzfp;
using com.chinatax.dzfp.request;
using com.chinatax.dzfp.request.main;
using com.chinatax.dzfp.response.main;
using Newtonsoft.Json;
using WyglBLL;

namespace WyglClass.Charge
{
    public partial class BillTax
    {
        /// <summary>
        /// 发票开具历史数据
        /// </summary>
        public void BillInputAgain(DataTable dt,SqlConnection cnn,int dbID = 0)
        {
            // The default provider type comes from a system parameter. Only the values 13, 10, 3
            // and 11 have a branch below, so a row that ends up with any other dzType is read but
            // nothing is written for it.
            SystemParamValue v = new SystemParamValue();
            int dzTypeDefault = PublicFuction.CNullToInt(v.getParamValue("3035200605", "8"));
            int dzType = dzTypeDefault;
            // The outer catch is empty, so an exception outside the per-row try (for example dt
            // being null) ends the whole run without any record being marked.
            try
            {
                // An empty table does nothing: no provider calls and no database writes.
                if (dt.Rows.Count > 0)
                {
                    // h is overwritten for every row, so a setting from one row never leaks into
                    // the next.
                    HouseTaxInfo h = new HouseTaxInfo();
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        // This per-row try ends in an empty catch, so a row that throws is simply
                        // skipped and its failure record is left as it was.
                        try
                        {
                        // id is the failed record's key; it is passed as @DzID and to
                        // DoCancelFailInfo, DoFailInfo and DoCancel to update that record.
                        long id = PublicFuction.CNullToInt64(dt.Rows[i]["ID"]);
                        string customname = PublicFuction.CNullToStr(dt.Rows[i]["CustomerName"]);
                        string customertaxcode = PublicFuction.CNullToStr(dt.Rows[i]["CustomerTaxCode"]);
                        string customeraddressphone = PublicFuction.CNullToStr(dt.Rows[i]["CustomerAddressPhone"]);
                        string customerbankaccount = PublicFuction.CNullToStr(dt.Rows[i]["CustomerBankAccount"]);
                        string serno = PublicFuction.CNullToStr(dt.Rows[i]["Fpqqlsh"]);
                        string orderno = PublicFuction.CNullToStr(dt.Rows[i]["OrderNo"]);
                        string taxno = PublicFuction.CNullToStr(dt.Rows[i]["TaxNo"]);
                        string identity = PublicFuction.CNullToStr(dt.Rows[i]["BillIdentity"]);
                        string remark = PublicFuction.CNullToStr(dt.Rows[i]["Remark"]);
                        // A missing or zero CreateUserID falls back to the current
                        // SystemUsers.UserID; for example CreateUserID 0 with current user 57
                        // gives userId 57, while CreateUserID 12 gives 12.
                        long userId = PublicFuction.CNullToInt64(dt.Rows[i]["CreateUserID"]) == 0 ? SystemUsers.UserID : PublicFuction.CNullToInt64(dt.Rows[i]["CreateUserID"]);
                        string chargepaymentid = PublicFuction.CNullToStr(dt.Rows[i]["ChargePaymentID"]);
                        string chargepreid = PublicFuction.CNullToStr(dt.Rows[i]["ChargePreID"]);
                        long precinctId = PublicFuction.CNullToInt64(dt.Rows[i]["PrecinctID"]);
                        int invType = PublicFuction.CNullToInt(dt.Rows[i]["InvType"]);
                        // strSessionId is never assigned after this, so the type 13 and type 3
                        // branches always pass an empty session ID to UpdateCodeJPG.
                        string strSessionId = "";
                        // The tax setting is looked up by payment IDs when the row has any;
                        // otherwise it is looked up by prepayment IDs.
                        if (PublicFuction.CNullToStr(chargepaymentid) == "")
                        {
                            h = GetHouseTaxSetting2(chargepreid, dbID);
                        }
                        else
                        {
                            h = GetHouseTaxSetting(chargepaymentid, dbID);
                        }
                        dzType = dzTypeDefault;
                        string dzTypeinfo = h.dzfpType;
                        // Only a dzfpType that parses as an integer overrides the default; an
                        // empty value or text such as "x" leaves the default in place.
                        if (!string.IsNullOrEmpty(dzTypeinfo))
                        {
                            int ss = 0;
                            if (int.TryParse(dzTypeinfo, out ss))
                            {
                                // dzType is reset to the parameter default for each row, so an
                                // override applies only to the row whose house setting sets it.
                                dzType = ss;
                            }
                        }
                        // Type 13 only queries the provider for an invoice that may already have
                        // been issued; it does not request a new one.
                        if (dzType == 13)
                        {
                            // The row id is passed so QueryElectricKp can relate the lookup to the
                            // failed record.
                            QueryElectricKpResult response = QueryElectricKp(identity, serno, orderno, id);
                            // Success needs both a "success" result and a non-empty invoice number
                            // in the first list entry. If the list is empty, list[0] throws and
                            // the per-row catch skips the row.
                            if (response.result == "success" && PublicFuction.CNullToStr(response.list[0].c_fphm) != "")
                            {
                                // When the failed record has no serial number, the one returned by
                                // the provider is adopted and persisted first, so the writes that
                                // follow all carry it.
                                if (serno == "")
                                {
                                    serno = response.list[0].c_fpqqlsh;
                                    UpdateFpqqlsh(orderno, serno, cnn);
                                }
                                // A remark containing this marker takes the correction path: the
                                // existing payment and prepayment records are updated with the
                                // returned number and code, instead of a new bill being saved.
                                if (remark.Contains("对应正数发票代码"))
                                {
                                    try
                                    {
                                        if (chargepaymentid.Length > 0)
                                        {
                                            // The IDs are comma-separated. For "101,102",
                                            // PaymentCorrect runs twice; a trailing comma yields
                                            // an empty last element, which is still passed on.
                                            string[] chargepaymentids = chargepaymentid.Split(',');
                                            for (int ii = 0; ii < chargepaymentids.Length; ii++)
                                            {
                                                // GetDZBillType(cnn) is evaluated again on every
                                                // iteration; its result is passed as the bill type.
                                                PaymentCorrect(userId, chargepaymentids[ii], remark, PublicFuction.CNullToStr(response.list[0].c_fphm), PublicFuction.CNullToStr(response.list[0].c_fpdm), GetDZBillType(cnn), cnn);
                                            }
                                        }
                                        if (chargepreid.Length > 0)
                                        {
                                            string[] chargepreids = chargepreid.Split(',');
                                            for (int ii = 0; ii < chargepreids.Length; ii++)
                                            {
                                                PrePaymentCorrect(userId, chargepreids[ii], remark, GetDZBillType(cnn), PublicFuction.CNullToStr(response.list[0].c_fphm), PublicFuction.CNullToStr(response.list[0].c_fpdm), cnn);
                                            }
                                        }
                                        // The invoice image and PDF links are stored only after
                                        // every payment and prepayment correction has succeeded;
                                        // customname is passed for both name arguments.
                                        UpdateCodeJPG(response.list[0].c_fphm, response.list[0].c_fpdm, GetDZBillType(cnn), PublicFuction.CNullToStr(strSessionId), PublicFuction.CNullToStr(response.list[0].c_jpg_url), PublicFuction.CNullToStr(response.list[0].c_url), customname, customname, serno, orderno, taxno, identity, cnn);
                                        // The failure record is cleared only when all preceding
                                        // corrections completed without throwing.
                                        DoCancelFailInfo(id, cnn);
                                    }
                                    catch (Exception ex)
                                    {
                                        // Any exception from the corrections or the link update
                                        // marks the record as failed again through DoFailInfo,
                                        // using the same connection.
                                        DoFailInfo(id, cnn);
                                    }
                                }
                                else
                                {
                                    // Without the marker, a new bill is saved. @DzID ties the
                                    // saved bill to the failed record, and the procedure's result
                                    // table dt1 is not read afterwards.
                                    DataTable dt1 = new DataTable();
                                    ParameterList p = new ParameterList();
                                    p.addParameter("@BillNum", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(response.list[0].c_fphm));
                                    p.addParameter("@BillCode", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(response.list[0].c_fpdm));
                                    p.addParameter("@BillType", SqlDbType.VarChar, 10, GetDZBillType(cnn));
                                    p.addParameter("@BillTitle", SqlDbType.VarChar, 1000, customname);
                                    p.addParameter("@DzID", SqlDbType.BigInt, 0, id);
                                    p.addParameter("@BillJPGUrl", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(response.list[0].c_jpg_url));
                                    p.addParameter("@BillPDFUrl", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(response.list[0].c_url));
                                    p.addParameter("@BillRemark", SqlDbType.VarChar, 1000, remark);
                                    p.addParameter("@CustomerTaxCode", SqlDbType.VarChar, 1000, customertaxcode);
                                    p.addParameter("@CustomerAddressPhone", SqlDbType.VarChar, 1000, customeraddressphone);
                                    p.addParameter("@CustomerBankAccount", SqlDbType.VarChar, 1000, customerbankaccount);
                                    p.addParameter("@Fpqqlsh", SqlDbType.VarChar, 1000, serno);
                                    p.addParameter("@OrderNo", SqlDbType.VarChar, 1000, orderno);
                                    p.addParameter("@TaxNo", SqlDbType.VarChar, 1000, taxno);
                                    p.addParameter("@Identity", SqlDbType.VarChar, 1000, identity);
                                    // The provider's issue date c_kprq is converted by
                                    // TimestampToDate and sent as a string of up to 20 characters.
                                    p.addParameter("@Kprq", SqlDbType.VarChar, 20, TimestampToDate(response.list[0].c_kprq));
                                    p.addParameter("@UserID", SqlDbType.BigInt, 8, userId);
                                    DataSource.RunProc(cnn, "Wygl_APP_Bill_InputSave", p, dt1);
                                }
                            }

                        }
                        else if (dzType == 10)
                        {
                          // Unlike type 13, this branch does not look up an earlier invoice. It
                          // calls PostDZFPBillInfoBw with the order number, both ID lists, dbID
                          // and invType, and takes its response as the result.
                          Obtelix.ElecInvoice.InvoiceBaiWang invoice = new Obtelix.ElecInvoice.InvoiceBaiWang(customertaxcode, customeraddressphone, customerbankaccount, remark, "", "", "",MobilePhone);
                          com.baiwang.bop.response.entity.InvoiceOpenResponse response = invoice.PostDZFPBillInfoBw(orderno, customname, chargepaymentid, chargepreid, "", dbID, invType, "10", "");
                          // Success is judged only by a non-empty invoiceNo. An empty one writes
                          // nothing and leaves the failure record untouched for a later retry.
                          if (PublicFuction.CNullToStr(response.invoiceNo) != "")
                          {
                              if (remark.Contains("对应正数发票代码"))
                              {
                                  try
                                  {
                                      if (chargepaymentid.Length > 0)
                                      {
                                          string[] chargepaymentids = chargepaymentid.Split(',');
                                          for (int ii = 0; ii < chargepaymentids.Length; ii++)
                                          {
                                              // This branch takes its bill type from
                                              // GetBillType(dbID, invType) instead of
                                              // GetDZBillType, so the type depends on the row's
                                              // InvType.
                                              PaymentCorrect(userId, chargepaymentids[ii], remark, PublicFuction.CNullToStr(response.invoiceNo), PublicFuction.CNullToStr(response.invoiceCode), GetBillType(dbID, invType), cnn);
                                          }
                                      }
                                      if (chargepreid.Length > 0)
                                      {
                                          string[] chargepreids = chargepreid.Split(',');
                                          for (int ii = 0; ii < chargepreids.Length; ii++)
                                          {
                                              PrePaymentCorrect(userId, chargepreids[ii], remark, GetBillType(dbID, invType), PublicFuction.CNullToStr(response.invoiceNo), PublicFuction.CNullToStr(response.invoiceCode), cnn);
                                          }
                                      }
                                      // response.message is stored as both the image link and the
                                      // PDF link.
                                      UpdateCodeJPG(response.invoiceNo, response.invoiceCode, GetBillType(dbID, invType), "", PublicFuction.CNullToStr(response.message), PublicFuction.CNullToStr(response.message), customname, customname, serno, orderno, taxno, identity, cnn);
                                      DoCancelFailInfo(id, cnn);
                                  }
                                  catch (Exception ex)
                                  {
                                      // Failure is recorded through DoFailDzBillInfo with dbID
                                      // rather than through DoFailInfo with cnn.
                                      DoFailDzBillInfo(id, dbID);
                                  }
                              }
                              else
                              {
                                  // The save here passes the ID lists and an empty session ID
                                  // instead of TaxNo, Identity and Kprq. The serial number stored
                                  // is the response's requestId, not the row's Fpqqlsh.
                                  ParameterList p = new ParameterList();
                                  p.addParameter("@BillNum", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(response.invoiceNo));
                                  p.addParameter("@BillCode", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(response.invoiceCode));
                                  p.addParameter("@BillType", SqlDbType.VarChar, 10, GetBillType(dbID, invType));
                                  p.addParameter("@BillTitle", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(customname));
                                  p.addParameter("@ChargePaymentIDs", SqlDbType.VarChar, 0, chargepaymentid);
                                  p.addParameter("@ChargePreIDs", SqlDbType.VarChar, 0, chargepreid);
                                  p.addParameter("@SessionID", SqlDbType.VarChar, 1000, "");
                                  p.addParameter("@BillJPGUrl", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(response.message));
                                  p.addParameter("@BillPDFUrl", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(response.message));
                                  p.addParameter("@BillRemark", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(remark));
                                  p.addParameter("@CustomerTaxCode", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(customertaxcode));
                                  p.addParameter("@CustomerAddressPhone", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(customeraddressphone));
                                  p.addParameter("@CustomerBankAccount", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(customerbankaccount));
                                  p.addParameter("@Fpqqlsh", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(response.requestId));
                                  p.addParameter("@OrderNo", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(orderno));
                                  p.addParameter("@UserID", SqlDbType.BigInt, 8, userId);
                                  p.addParameter("@DzID", SqlDbType.BigInt, 0, id);
                                  DataSource.RunProc(cnn, "Wygl_APP_Bill_InputSave", p,dt);
                              }
                          }
                        }
                        else if (dzType == 3)
                        {
                            // Type 3 uses the same query and handling as type 13. It adds a ledger
                            // push for company 2 and cancels the record when the provider reports
                            // that the invoice is missing.
                            var response = QueryElectricKp(identity, serno, orderno, id);
                            if (response.result == "success" && PublicFuction.CNullToStr(response.list[0].c_fphm) != "")
                            {
                                if (serno == "")
                                {
                                    serno = response.list[0].c_fpqqlsh;
                                    UpdateFpqqlsh(orderno, serno, cnn);
                                }
                                if (remark.Contains("对应正数发票代码"))
                                {
                                    try
                                    {
                                        if (chargepaymentid.Length > 0)
                                        {
                                            string[] chargepaymentids = chargepaymentid.Split(',');
                                            for (int ii = 0; ii < chargepaymentids.Length; ii++)
                                            {
                                                PaymentCorrect(userId, chargepaymentids[ii], remark, PublicFuction.CNullToStr(response.list[0].c_fphm), PublicFuction.CNullToStr(response.list[0].c_fpdm), GetDZBillType(cnn), cnn);
                                            }
                                        }
                                        if (chargepreid.Length > 0)
                                        {
                                            string[] chargepreids = chargepreid.Split(',');
                                            for (int ii = 0; ii < chargepreids.Length; ii++)
                                            {
                                                PrePaymentCorrect(userId, chargepreids[ii], remark, GetDZBillType(cnn), PublicFuction.CNullToStr(response.list[0].c_fphm), PublicFuction.CNullToStr(response.list[0].c_fpdm), cnn);
                                            }
                                        }
                                        UpdateCodeJPG(response.list[0].c_fphm, response.list[0].c_fpdm, GetDZBillType(cnn), PublicFuction.CNullToStr(strSessionId), PublicFuction.CNullToStr(response.list[0].c_jpg_url), PublicFuction.CNullToStr(response.list[0].c_url), customname, customname, serno, orderno, taxno, identity, cnn);
                                        DoCancelFailInfo(id, cnn);
                                    }
                                    catch (Exception ex)
                                    {
                                        DoFailInfo(id, cnn);
                                    }
                                }
                                else
                                {
                                    DataTable dt1 = new DataTable();
                                    ParameterList p = new ParameterList();
                                    p.addParameter("@BillNum", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(response.list[0].c_fphm));
                                    p.addParameter("@BillCode", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(response.list[0].c_fpdm));
                                    p.addParameter("@BillType", SqlDbType.VarChar, 10, GetDZBillType(cnn));
                                    p.addParameter("@BillTitle", SqlDbType.VarChar, 1000, customname);
                                    p.addParameter("@DzID", SqlDbType.BigInt, 0, id);
                                    p.addParameter("@BillJPGUrl", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(response.list[0].c_jpg_url));
                                    p.addParameter("@BillPDFUrl", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(response.list[0].c_url));
                                    p.addParameter("@BillRemark", SqlDbType.VarChar, 1000, remark);
                                    p.addParameter("@CustomerTaxCode", SqlDbType.VarChar, 1000, customertaxcode);
                                    p.addParameter("@CustomerAddressPhone", SqlDbType.VarChar, 1000, customeraddressphone);
                                    p.addParameter("@CustomerBankAccount", SqlDbType.VarChar, 1000, customerbankaccount);
                                    p.addParameter("@Fpqqlsh", SqlDbType.VarChar, 1000, serno);
                                    p.addParameter("@OrderNo", SqlDbType.VarChar, 1000, orderno);
                                    p.addParameter("@TaxNo", SqlDbType.VarChar, 1000, taxno);
                                    p.addParameter("@Identity", SqlDbType.VarChar, 1000, identity);
                                    p.addParameter("@Kprq", SqlDbType.VarChar, 20, TimestampToDate(response.list[0].c_kprq));
                                    p.addParameter("@UserID", SqlDbType.BigInt, 8, userId);
                                    DataSource.RunProc(cnn, "Wygl_APP_Bill_InputSave", p, dt1);
                                    // The extra pushes run only when the current company's ID is
                                    // 2, and only on the new-bill path.
                                    if (SystemCompany.Company.CompanyID == 2)
                                    {
                                        // PostCWToInterface runs synchronously before the
                                        // invoice-relation push starts, so the payment push always
                                        // goes first.
                                        ExportUFIDAForWygl J = new ExportUFIDAForWygl();
                                        //这里场合需要单独推送收款
                                        J.PostCWToInterface(cnn, chargepaymentid, SystemUsers.UserID);
                                        // The ledger push is waited for before this loop moves on
                                        // to the next row, so it does not share the connection
                                        // with later commands.
                                        System.Action act = delegate() {
                                            // Task.Run given an async delegate returns a task that
                                            // completes when PostTicketRelateToUfidaMideBex
                                            // completes, so Wait blocks until the whole post has
                                            // finished; a fault would come out wrapped in an
                                            // AggregateException.
                                            System.Threading.Tasks.Task.Run(() => PostTicketRelateToUfidaMideBex(cnn, chargepaymentid, SystemUsers.UserID)).Wait();
                                        };
                                        // Any exception from the push surfaces here; it does not
                                        // mark the row as failed.
                                        act();
                                    }
                                }
                            }
                            else if (response.errorMsg == "发票不存在")
                            {
                                // When the provider says the invoice does not exist ("发票不存在"), the
                                // failed record is cancelled rather than retried. This happens
                                // only in the type 3 branch.
                                DoCancel(id, cnn);
                            }
                        }
                        //乐税电子发票
                        else if (dzType == 11)
                        {
                            // Type 11 fetches the invoice's PDF data from InvoiceLeShui by
                            // precinct and order number; the empty strings fill the lookup
                            // arguments that are not used here.
                            var invoice = new InvoiceLeShui();
                            var response = invoice.GetPdf(precinctId, "", "", orderno, "", "", "", cnn);
                            // objects is checked for null first, so a response without data is
                            // skipped quietly instead of throwing.
                            if (response.objects != null && PublicFuction.CNullToStr(response.objects.invNo) != "")
                            {
                                if (remark.Contains("对应正数发票代码"))
                                {
                                    try
                                    {
                                        // When IsRefOrderNo returns a related order number,
                                        // Wygl_APP_Bill_BuyAuto is run for that order with @IsRef
                                        // = 1. The per-payment corrections, the link update and
                                        // DoCancelFailInfo are all skipped in that case.
                                        string tmpOrderNo = IsRefOrderNo(orderno, cnn);
                                        if (tmpOrderNo != "")
                                        {
                                            ParameterList p = new ParameterList();
                                            DataTable dt1 = new DataTable();
                                            p.addParameter("@BillNum", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(response.objects.invNo));
                                            p.addParameter("@BillCode", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(response.objects.invCode));
                                            // This call uses the overload of GetDZBillType that
                                            // takes no connection, while the rest of this branch
                                            // passes cnn.
                                            p.addParameter("@BillType", SqlDbType.VarChar, 10, GetDZBillType());
                                            p.addParameter("@PrecinctID", SqlDbType.BigInt, 8, precinctId);
                                            p.addParameter("@UserID", SqlDbType.BigInt, 8, userId);
                                            p.addParameter("@IsRef", SqlDbType.Int, 8, 1);
                                            p.addParameter("@OrderNo", SqlDbType.VarChar, 100, tmpOrderNo);
                                            DataSource.RunProc(cnn, "Wygl_APP_Bill_BuyAuto", p, dt1);
                                        }
                                        else
                                        {
                                            if (chargepaymentid.Length > 0)
                                            {
                                                string[] chargepaymentids = chargepaymentid.Split(',');
                                                for (int ii = 0; ii < chargepaymentids.Length; ii++)
                                                {
                                                    // Unlike the type 13 and type 3 branches, these
                                                    // correction calls use the PaymentCorrect and
                                                    // PrePaymentCorrect overloads without a connection
                                                    // argument.
                                                    PaymentCorrect(userId, chargepaymentids[ii], remark, PublicFuction.CNullToStr(response.objects.invNo), PublicFuction.CNullToStr(response.objects.invCode), GetDZBillType(cnn));
                                                }
                                            }
                                            if (chargepreid.Length > 0)
                                            {
                                                string[] chargepreids = chargepreid.Split(',');
                                                for (int ii = 0; ii < chargepreids.Length; ii++)
                                                {
                                                    PrePaymentCorrect(userId, chargepreids[ii], remark, GetDZBillType(cnn), PublicFuction.CNullToStr(response.objects.invNo), PublicFuction.CNullToStr(response.objects.invCode));
                                                }
                                            }
                                            // pdfUrl is stored as both the image link and the PDF
                                            // link.
                                            UpdateCodeJPG(response.objects.invNo, response.objects.invCode, GetDZBillType(cnn), "", PublicFuction.CNullToStr(response.objects.pdfUrl), PublicFuction.CNullToStr(response.objects.pdfUrl), customname, customname, serno, orderno, taxno, identity, cnn);
                                            DoCancelFailInfo(id, cnn);
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        DoFailInfo(id, cnn);
                                    }
                                }
                                else
                                {
                                    // This save omits @Kprq, which the type 13 and type 3 saves
                                    // send.
                                    DataTable dt1 = new DataTable();
                                    ParameterList p = new ParameterList();
                                    p.addParameter("@BillNum", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(response.objects.invNo));
                                    p.addParameter("@BillCode", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(response.objects.invCode));
                                    p.addParameter("@BillType", SqlDbType.VarChar, 10, GetDZBillType(cnn));
                                    p.addParameter("@BillTitle", SqlDbType.VarChar, 1000, customname);
                                    p.addParameter("@DzID", SqlDbType.BigInt, 0, id);
                                    p.addParameter("@BillJPGUrl", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(response.objects.pdfUrl));
                                    p.addParameter("@BillPDFUrl", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(response.objects.pdfUrl));
                                    p.addParameter("@BillRemark", SqlDbType.VarChar, 1000, remark);
                                    p.addParameter("@CustomerTaxCode", SqlDbType.VarChar, 1000, customertaxcode);
                                    p.addParameter("@CustomerAddressPhone", SqlDbType.VarChar, 1000, customeraddressphone);
                                    p.addParameter("@CustomerBankAccount", SqlDbType.VarChar, 1000, customerbankaccount);
                                    p.addParameter("@Fpqqlsh", SqlDbType.VarChar, 1000, serno);
                                    p.addParameter("@OrderNo", SqlDbType.VarChar, 1000, orderno);
                                    p.addParameter("@TaxNo", SqlDbType.VarChar, 1000, taxno);
                                    p.addParameter("@Identity", SqlDbType.VarChar, 1000, identity);
                                    p.addParameter("@UserID", SqlDbType.BigInt, 8, userId);
                                    DataSource.RunProc(cnn, "Wygl_APP_Bill_InputSave", p, dt1);
                                }
                            }
                        }
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
            catch (Exception ex) {

            }
        }
        /// <summary>
        /// This overload works without a connection and makes one provider query per row with the
        /// tax number and both ID lists. Rows that throw are skipped through the per-row catch.
        /// </summary>
        public void BillInputAgain(DataTable dt)
        {
            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    long id = PublicFuction.CNullToInt64(dt.Rows[i]["ID"]);
                    string customname = PublicFuction.CNullToStr(dt.Rows[i]["CustomerName"]);
                    string customertaxcode = PublicFuction.CNullToStr(dt.Rows[i]["CustomerTaxCode"]);
                    string customeraddressphone = PublicFuction.CNullToStr(dt.Rows[i]["CustomerAddressPhone"]);
                    string customerbankaccount = PublicFuction.CNullToStr(dt.Rows[i]["CustomerBankAccount"]);
                    string serno = PublicFuction.CNullToStr(dt.Rows[i]["Fpqqlsh"]);
                    string orderno = PublicFuction.CNullToStr(dt.Rows[i]["OrderNo"]);
                    string taxno = PublicFuction.CNullToStr(dt.Rows[i]["TaxNo"]);
                    string identity = PublicFuction.CNullToStr(dt.Rows[i]["BillIdentity"]);
                    string remark = PublicFuction.CNullToStr(dt.Rows[i]["Remark"]);
                    // Same fallback as the connection overload: a zero or missing creator ID
                    // becomes the current user's ID.
                    long userId = PublicFuction.CNullToInt64(dt.Rows[i]["CreateUserID"]) == 0 ? SystemUsers.UserID : PublicFuction.CNullToInt64(dt.Rows[i]["CreateUserID"]);
                    string chargepaymentid = PublicFuction.CNullToStr(dt.Rows[i]["ChargePaymentID"]);
                    string chargepreid = PublicFuction.CNullToStr(dt.Rows[i]["ChargePreID"]);
                    try
                    {
                        // This QueryElectricKp overload takes six arguments and returns a response
                        // with code, @object and url, rather than the result/list shape used
                        // above.
                        var response = QueryElectricKp(identity, taxno, orderno, chargepaymentid, chargepreid, serno);
                        // Codes "1" and "3" are both handled as an existing invoice; any other
                        // code writes nothing, and the row stays in its failed state.
                        if (response.code == "1" || response.code == "3")
                        {
                            // Here the choice between correcting records and saving a new bill
                            // depends on whether the row already has a serial number, not on the
                            // remark marker.
                            if (serno != "")
                            {
                                try
                                {
                                    if (chargepaymentid.Length > 0)
                                    {
                                        string[] chargepaymentids = chargepaymentid.Split(',');
                                        for (int ii = 0; ii < chargepaymentids.Length; ii++)
                                        {
                                            // All the writes in this path use the overloads
                                            // without a connection, consistent with this method
                                            // having no cnn.
                                            PaymentCorrect(userId, chargepaymentids[ii], remark, PublicFuction.CNullToStr(response.@object.fphm), PublicFuction.CNullToStr(response.@object.fpdm), GetDZBillType());
                                        }
                                    }
                                    if (chargepreid.Length > 0)
                                    {
                                        string[] chargepreids = chargepreid.Split(',');
                                        for (int ii = 0; ii < chargepreids.Length; ii++)
                                        {
                                            PrePaymentCorrect(userId, chargepreids[ii], remark, GetDZBillType(), PublicFuction.CNullToStr(response.@object.fphm), PublicFuction.CNullToStr(response.@object.fpdm));
                                        }
                                    }
                                    // response.url is stored as both the image link and the PDF
                                    // link.
                                    UpdateCodeJPG(response.@object.fphm, response.@object.fpdm, GetDZBillType(), "", PublicFuction.CNullToStr(response.url), PublicFuction.CNullToStr(response.url), customname, customname, serno, orderno, taxno, identity);
                                    DoCancelFailInfo(id);
                                }
                                catch (Exception ex)
                                {
                                    // A failure in the corrections is recorded through
                                    // DoFailDzBillInfo with a dbID of 0.
                                    DoFailDzBillInfo(id,0);
                                }
                            }
                            else
                            {
                                // The new bill's serial number is taken from @object.fpjym, not
                                // from the row's Fpqqlsh, which is empty on this path.
                                ParameterList p = new ParameterList();
                                p.addParameter("@BillNum", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(response.@object.fphm));
                                p.addParameter("@BillCode", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(response.@object.fpdm));
                                p.addParameter("@BillType", SqlDbType.VarChar, 10, GetDZBillType());
                                p.addParameter("@BillTitle", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(customname));
                                p.addParameter("@ChargePaymentIDs", SqlDbType.VarChar, 0, chargepaymentid);
                                p.addParameter("@ChargePreIDs", SqlDbType.VarChar, 0, chargepreid);
                                p.addParameter("@SessionID", SqlDbType.VarChar, 1000, "");
                                p.addParameter("@BillJPGUrl", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(response.url));
                                p.addParameter("@BillPDFUrl", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(response.url));
                                p.addParameter("@BillRemark", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(remark));
                                p.addParameter("@CustomerTaxCode", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(customertaxcode));
                                p.addParameter("@CustomerAddressPhone", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(customeraddressphone));
                                p.addParameter("@CustomerBankAccount", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(customerbankaccount));
                                p.addParameter("@Fpqqlsh", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(response.@object.fpjym));
                                p.addParameter("@UserID", SqlDbType.BigInt, 8, userId);
                                p.addParameter("@DzID", SqlDbType.BigInt, 0, id);
                                // RunProc is called without a connection, and its result is loaded
                                // into dt, the table this loop is reading.
                                DataSource.RunProc("Wygl_APP_Bill_InputSave", p, dt);
                            }
                        }
                    }
                    catch (Exception ex)
                    {

                    }
                }
            }
        }
        /// <summary>
        /// 失败开票重新开具
        /// </summary>
        public void FailBillInput(SqlConnection cnn,int dbID = 0)
        {
            // Loads the failed records over the given connection and retries them all with the
            // same connection and dbID.
            DataTable dt = QueryElectricKpFailInfo(cnn);
            BillInputAgain(dt,cnn,dbID);
        }

        /// <summary>
        /// The two company checks are independent. ID 45 retries through the connection-free path,
        /// ID 172 runs DataSyncBillInput instead, and any other company does nothing.
        /// </summary>
        public void FailBillInput()
        {
            if (SystemCompany.Company.CompanyID == 45)
            {
                DataTable dt = QueryElectricKpFailInfo();
                BillInputAgain(dt);
            }
            if (SystemCompany.Company.CompanyID == 172)
            {
                DataSyncBillInput();
            }
        }

        /// <summary>
        /// 推送收款的发票关联到用友财务中台：缴费明细的发票号码/代码/类型（Wygl_Charge_ChargePayment），
        /// 发往财务接口地址（系统参数30320002）
        /// </summary>
        /// <param name="cnn">数据库连接</param>
        /// <param name="ChargePaymentID">缴费明细ID</param>
        /// <param name="UserID">操作用户ID</param>
        private async System.Threading.Tasks.Task PostTicketRelateToUfidaMideBex(SqlConnection cnn, string ChargePaymentID, long UserID)
        {
            // All of the work runs on a thread-pool task, so the caller's thread is not used for
            // the database query or the HTTP post.
            await System.Threading.Tasks.Task.Run(() =>
            {
                // The target URL is read from the main server's database, while the payment rows
                // are read over the caller's cnn.
                SqlConnection mainConn = new SqlConnection(new DBAccessPageUrl().GetMainServer());
                string postUrl = PublicFuction.CNullToStr(new SystemParamValue().getParamValue(mainConn, "30320002", "1"));
                // An empty URL parameter turns off the push: the method returns without querying
                // or posting anything.
                if (string.IsNullOrEmpty(postUrl))
                {
                    return;
                }
                ParameterList pl = new ParameterList();
                pl.addParameter("@PaymentIDs", SqlDbType.VarChar, 0, ChargePaymentID);
                DataTable dt = new DataTable();
                // f_splitstr turns the comma list into rows, so "101,102" selects both payments.
                // The columns are renamed to the field names the receiver reads.
                DataSource.Query(cnn, "SELECT ID AS paymentid,BillNo AS invoiceno,BillCode AS invoicecode,BillType AS invoicetype FROM dbo.Wygl_Charge_ChargePayment WITH(NOLOCK) WHERE ID IN(Select F1 From dbo.f_splitstr(@PaymentIDs,','))", pl, dt);
                // When none of the IDs match a payment, nothing is posted or logged.
                if (dt.Rows.Count == 0)
                {
                    return;
                }
                // Newtonsoft serializes a DataTable as a JSON array with one object per row, for
                // example [{"paymentid":101,"invoiceno":"…","invoicecode":"…","invoicetype":"…"}].
                string postStr = JsonConvert.SerializeObject(dt);
                // The request body and the user ID are logged before the post, so the log shows
                // the attempt even if the post throws.
                InsertSystemLog("推送发票关联到财务接口请求数据:" + postStr + ",UserID:" + UserID);
                // The JSON body is posted to the configured base URL with /relateGatherBillInvoice
                // appended; the reply is only logged and never checked.
                string responseStr = DoHttpPost.DoPost(postStr, postUrl + "/relateGatherBillInvoice", "text/xml");
                InsertSystemLog("推送发票关联到财务接口返回:" + responseStr);
            });
        }
    }
}
