/*
 * Issues an electronic invoice for the record identified by DzID and stores the result.
 * BillInputCheck reads the record through QueryElectricKpInfo. When a system parameter equals 3,
 * it builds a second BillTax from the customer fields and calls PostDZFPBillInfoCxfServerKp. A
 * reply of "success" with a non-empty c_fphm is saved through the Wygl_APP_Bill_InputSave
 * procedure, and company 2 also gets an accounting export and an automatic day closing. Any other
 * reply gives Code -100 with a message, and for non-Alipay records a failed call also runs the
 * cancel methods on each linked payment and prepayment ID.
 */
using System;
using System.Data;
using System.Data.Sql;
using System.Data.SqlClient;

using COSystemLib.Base;
using COSystemLib.Ado;
using DESDZFP;
using WyglClass.Charge;
using Obtelix.ElecInvoice;


namespace WyglClass.Charge
{
    public partial class BillTax
    {
        #region 缴费单电子发票相关

        public ReturnCode BillInputCheck(long DzID)
        {
            SystemParamValue pValue = new SystemParamValue();
            // The parameter is read with "8" as its second argument, and the result is converted
            // to int. Only the value 3 leads to any work below.
            int iBillType = PublicFuction.CNullToInt(pValue.getParamValue("3035200605", "8"));

            // Code 100 is what the caller gets when nothing is attempted: either the query returns
            // no rows or the parameter is not 3.
            ReturnCode rc = new ReturnCode();
            rc.Code = 100;
            try
            {
                // Only the first row is read. Every field is passed through the CNull converters,
                // so a missing value turns into an empty string or zero rather than a null.
                DataTable tTable = this.QueryElectricKpInfo(DzID);
                if (tTable.Rows.Count > 0)
                {
                    string InvTaitou = PublicFuction.CNullToStr(tTable.Rows[0]["CustomerName"]);
                    string CustomerTaxCode = PublicFuction.CNullToStr(tTable.Rows[0]["CustomerTaxCode"]);
                    string CustomerAddressPhone = PublicFuction.CNullToStr(tTable.Rows[0]["CustomerAddressPhone"]);
                    string CustomerBankAccount = PublicFuction.CNullToStr(tTable.Rows[0]["CustomerBankAccount"]);
                    string Fpqqlsh = PublicFuction.CNullToStr(tTable.Rows[0]["Fpqqlsh"]);
                    string OrderNo = PublicFuction.CNullToStr(tTable.Rows[0]["OrderNo"]);
                    string TaxNo = PublicFuction.CNullToStr(tTable.Rows[0]["TaxNo"]);
                    string BillIdentity = PublicFuction.CNullToStr(tTable.Rows[0]["BillIdentity"]);
                    string Remark = PublicFuction.CNullToStr(tTable.Rows[0]["Remark"]);
                    // A stored CreateUserID that converts to 0 falls back to the current session
                    // user. The saved record therefore always carries a non-zero creator when one
                    // is logged in.
                    long UserID = PublicFuction.CNullToInt64(tTable.Rows[0]["CreateUserID"]) == 0 ? SystemUsers.UserID : PublicFuction.CNullToInt64(tTable.Rows[0]["CreateUserID"]);

                    string ChargePaymentID = PublicFuction.CNullToStr(tTable.Rows[0]["ChargePaymentID"]);
                    string ChargePreID = PublicFuction.CNullToStr(tTable.Rows[0]["ChargePreID"]);
                    long PrecinctID = PublicFuction.CNullToInt64(tTable.Rows[0]["PrecinctID"]);
                    int InvType = PublicFuction.CNullToInt(tTable.Rows[0]["InvType"]);

                    string KPRUserName = PublicFuction.CNullToStr(tTable.Rows[0]["KPRUserName"]);
                    string FHRUserName = PublicFuction.CNullToStr(tTable.Rows[0]["FHRUserName"]);
                    string SKRUserName = PublicFuction.CNullToStr(tTable.Rows[0]["SKRUserName"]);
                    string MobilePhone = PublicFuction.CNullToStr(tTable.Rows[0]["MobilePhone"]);                    
                    string Email = PublicFuction.CNullToStr(tTable.Rows[0]["Email"]);
                    string Remail = PublicFuction.CNullToStr(tTable.Rows[0]["Email"]);
                    int isAlipayCharge = PublicFuction.CNullToInt(tTable.Rows[0]["IsAlipayCharge"]);

                    if (iBillType == 3)//航信开票
                    {
                        //电子发票开票
                        BillTax billTax = new BillTax(CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount, Remark, KPRUserName, FHRUserName, SKRUserName, MobilePhone, Email, Remail);
                        // The instance built above holds the customer details. The order number,
                        // title and the comma-separated payment and prepayment IDs are passed
                        // here, with blanks and 0 for the remaining arguments.
                        QueryElectricKpResult RetResult = billTax.PostDZFPBillInfoCxfServerKp(OrderNo, InvTaitou, ChargePaymentID, ChargePreID, "", 0, isAlipayCharge, "", "", "");
                        // Success needs both a "success" result and a non-empty invoice number in
                        // the first list entry. A "success" reply with an empty number takes the
                        // failure branch below without rolling anything back.
                        if (RetResult.result == "success" && PublicFuction.CNullToStr(RetResult.list[0].c_fphm) != "")
                        {
                            ParameterList PList = new ParameterList();
                            DataTable tDataTable = new DataTable();
                            PList.addParameter("@BillNum", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(RetResult.list[0].c_fphm));
                            PList.addParameter("@BillCode", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(RetResult.list[0].c_fpdm));
                            // GetDZBillType is evaluated here and again for the day closing, so
                            // both calls receive the same kind of bill type value.
                            PList.addParameter("@BillType", SqlDbType.VarChar, 10, GetDZBillType());
                            PList.addParameter("@BillTitle", SqlDbType.VarChar, 1000, InvTaitou);
                            PList.addParameter("@DzID", SqlDbType.BigInt, 0, DzID);
                            PList.addParameter("@BillJPGUrl", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(RetResult.list[0].c_jpg_url));
                            PList.addParameter("@BillPDFUrl", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(RetResult.list[0].c_url));
                            PList.addParameter("@BillRemark", SqlDbType.VarChar, 1000, Remark);

                            PList.addParameter("@CustomerTaxCode", SqlDbType.VarChar, 1000, CustomerTaxCode);
                            PList.addParameter("@CustomerAddressPhone", SqlDbType.VarChar, 1000, CustomerAddressPhone);
                            PList.addParameter("@CustomerBankAccount", SqlDbType.VarChar, 1000, CustomerBankAccount);
                            PList.addParameter("@Fpqqlsh", SqlDbType.VarChar, 1000, Fpqqlsh);
                            PList.addParameter("@OrderNo", SqlDbType.VarChar, 1000, OrderNo);
                            PList.addParameter("@TaxNo", SqlDbType.VarChar, 1000, TaxNo);
                            PList.addParameter("@Identity", SqlDbType.VarChar, 1000, BillIdentity);
                            PList.addParameter("@UserID", SqlDbType.BigInt, 8, UserID);

                            // The procedure's ReturnCode replaces rc, so its Code becomes the
                            // method's result on this path.
                            rc = COSystemLib.DataSource.RunProc("Wygl_APP_Bill_InputSave", PList, tDataTable);
                            // When the save fails and the procedure returned rows, the first cell
                            // is taken as the error text shown to the caller.
                            if (rc.Code < 0 && tDataTable.Rows.Count > 0)
                            {
                                rc.Summary = PublicFuction.CNullToStr(tDataTable.Rows[0][0]);
                            }

                            // This block runs whenever the company ID is 2, whatever Code the save
                            // produced. It uses the session user, not the record's creator.
                            if (SystemCompany.Company.CompanyID == 2)
                            {
                                ExportUFIDAForWygl exportUFIDAForWygl = new ExportUFIDAForWygl();
                                exportUFIDAForWygl.PostCWToInterface(ChargePaymentID, SystemUsers.UserID);

                                APIDayClosingAuto(PublicFuction.CNullToStr(RetResult.list[0].c_fphm), PublicFuction.CNullToStr(RetResult.list[0].c_fpdm),
                                    GetDZBillType(), PrecinctID);
                            }


                        }
                        else
                        {
                            // Both branches end with Code -100 and a message built the same way.
                            // Non-Alipay records throw, and the catch at the bottom turns the
                            // exception into that result; Alipay records set the summary directly.
                            if (isAlipayCharge == 0)
                            {
                                // Rollback happens only when the call itself failed. An accepted
                                // call without an invoice number leaves the payment and prepayment
                                // states untouched.
                                if (RetResult.result != "success")//和航信通信失败，回退缴费单和预收单开票状态
                                {
                                    // ChargePaymentID is split on commas without a length check,
                                    // so an empty string still yields one element. ChargePreID
                                    // below is split only when it is non-empty.
                                    string[] ArrayChargePaymentID = ChargePaymentID.Split(',');
                                    for (int index = 0; index < ArrayChargePaymentID.Length; index++)
                                    {
                                        new PaymentInfo().PaymentCancelDzBill(PublicFuction.CNullToInt64(ArrayChargePaymentID[index]), "1", PublicFuction.CNullToInt(SystemUsers.UserID.ToString()));
                                    }

                                    if (ChargePreID.Length > 0)
                                    {
                                        string[] ArrayChargePreID = ChargePreID.Split(',');
                                        for (int index = 0; index < ArrayChargePreID.Length; index++)
                                        {
                                            new ChargePrePaymentSingle().CancelByDzBill(PublicFuction.CNullToStr(ArrayChargePreID[index]), "1", SystemUsers.UserID.ToString());
                                        }
                                    }
                                }

                                // This value is set again in the catch block, because the throw
                                // that follows always reaches it.
                                rc.Code = -100;
                                if (RetResult.result == "success")
                                {
                                    // For a "success" reply the message uses the first list
                                    // entry's result text and status. For a failed call it uses
                                    // errorMsg and the result string.
                                    throw new Exception("航信错误：" + RetResult.list[0].c_resultmsg + "[" + RetResult.list[0].c_status + "]" + skMessage);
                                }
                                else
                                {
                                    throw new Exception("航信错误：" + RetResult.errorMsg + "[" + RetResult.result + "]" + skMessage);
                                }
                            }
                            else
                            {
                                rc.Code = -100;
                                if (RetResult.result == "success")
                                {
                                    rc.Summary = "航信错误：" + RetResult.list[0].c_resultmsg + "[" + RetResult.list[0].c_status + "]" + skMessage;
                                }
                                else
                                {
                                    rc.Summary = "航信错误：" + RetResult.errorMsg + "[" + RetResult.result + "]" + skMessage;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Every exception in the method ends here, including the deliberate throws above,
                // so the caller always gets a ReturnCode and never an exception.
                rc.Code = -100;
                rc.Summary = e.Message;
            }

            return rc;
        }

        #endregion
    }
}
