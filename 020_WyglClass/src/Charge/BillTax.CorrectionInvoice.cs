/*
 * Issues an electronic invoice through one of many numbered channels for a set of payment and
 * prepayment rows, then applies PaymentCorrect and PrePaymentCorrect to each row using the invoice
 * number and code the channel returns. Before issuing, it checks every positive ID and picks the
 * channel number, taking it from a system parameter unless the house tax setting supplies a
 * numeric one. It also derives the request serial OrderNo from the bill. Inside one try block it
 * may reallocate a refund amount, calls the chosen channel, writes the result back and stores
 * links through UpdateCodeJPG. Any failure goes through DoFailDzBillInfo with OrderNo, and the
 * method returns the last message set, or an empty string.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;
using System.Web;
using Obtelix.ElecInvoice;
using Newtonsoft.Json;
using WyglClass;
using System.Security.Cryptography;

using COSystemLib.Base;
using COSystemLib.Ado;

namespace WyglClass.Charge
{
    public partial class BillTax
    {
        /// <summary>
        /// ChargePaymentID and ChargePreID are comma-separated ID lists, and either may be empty.
        /// RevPaid above zero makes UpdateRevPaid rewrite both lists first. UserID and BillUsedID
        /// matter only to channel 1. CustomerID and isCharge reach PaymentCorrect only in channel
        /// 3. squareTypeID is passed only by channels 3 and 1, and reasonType only by channels 12,
        /// 14 and 16. BillNum, BillCode and the three customer tax fields feed the serial lookup
        /// and the client constructors of channels 8 to 21. The returned string is empty on
        /// success; otherwise it holds an error or sync message.
        /// </summary>
        public string PostDZFPBillInfo(string BillNum, string BillCode, string BillTitle, string Remark, string ChargePaymentID, string ChargePreID, string NewBillTitle, string CustomerTaxCode, string CustomerAddressPhone, string CustomerBankAccount, int IsRefunds, string bankCardNumber, long CustomerID, int isCharge, int DBID, decimal RevPaid = 0, string cnapsCode = "", string payBankName = "", string accountName = "", long fileID = 0, long UserID = 0, long BillUsedID = 0,string reasonType="",string squareTypeID="")
        {
            // The payment list is split once here. It is split again only when the refund
            // reallocation below returns new IDs, so every write-back loop uses this array or its
            // replacement.
            string[] strPaymentIDs = ChargePaymentID.Split(',');
            for (int i = 0; i < strPaymentIDs.Length; i++)
            {
                // Only entries whose converted value is above zero are checked. These checks run
                // before the try block, so an exception from them reaches the caller without
                // DoFailDzBillInfo being called and before any channel is contacted.
                if (PublicFuction.CNullToInt64(strPaymentIDs[i]) > 0) CheckCorrect(strPaymentIDs[i], DBID);
            }
            // The prepayment list is split here only for the checks below. The write-back loops
            // split ChargePreID again, so they see the list after any refund reallocation.
            string[] drPreIDs = ChargePreID.Split(',');
            SystemParamValue spv = new SystemParamValue();
            // Item 8 of system parameter 3035200605 gives the default channel number. The same
            // SystemParamValue instance is reused later by channel 3 to read the sync setting.
            int dzfpType = PublicFuction.CNullToInt(spv.getParamValue("3035200605", "8"));

            for (int i = 0; i < drPreIDs.Length; i++)
            {
                // Prepayment IDs get the same positive-value filter as payments, and they are also
                // checked outside the try block.
                if (PublicFuction.CNullToInt64(drPreIDs[i]) > 0) CheckPreCorrect(drPreIDs[i], DBID);
            }

            HouseTaxInfo hsti = new HouseTaxInfo();
            // The tax setting comes from the prepayment IDs when the payment list is empty, and
            // from the payment IDs otherwise. With both lists filled, only the payments decide the
            // house setting.
            if (PublicFuction.CNullToStr(ChargePaymentID) == "")
            {
                hsti = GetHouseTaxSetting2(ChargePreID, 0);
            }
            else
            {
                hsti = GetHouseTaxSetting(ChargePaymentID, 0);
            }
            // A house-level channel overrides the system parameter only when it is a whole number.
            // For example, "12" switches the channel to 12, while an empty string or "abc" leaves
            // the parameter value in place.
            string dzfpTypeStr = hsti.dzfpType;

            if (!string.IsNullOrEmpty(dzfpTypeStr))
            {
                int dzfpTypeHouse = 0;
                if (int.TryParse(dzfpTypeStr, out dzfpTypeHouse))
                {
                    dzfpType = dzfpTypeHouse;
                }
            }

            string return2 = "";
            ParameterList paramList = new ParameterList();
            DataTable dt = new DataTable();

            // A fresh serial is built first and then handed to GetFpqqlshByBillNum as a fallback,
            // so OrderNo ends up as whatever that lookup returns for this bill.
            string OrderNo = GuidTo16String();

            // billType depends only on DBID. Several channels pass it on to the write-back, while
            // others use the bill type from the provider's response or GetBillType(1) instead.
            string billType = GetDZBillType(DBID);
            // OrderNo from here is the key that DoFailDzBillInfo and UpdateCodeJPG use for this
            // request. Channels 16 and 18 may change it further before those calls.
            OrderNo = GetFpqqlshByBillNum(BillNum, BillCode, billType, OrderNo,DBID);
            // Everything from the refund reallocation to the write-back runs inside this try
            // block. An exception that the inner catch blocks do not handle lands in the outer
            // catch, which records the failure with the real DBID.
            try
            {
                // A refund amount makes UpdateRevPaid pick which payments and prepayments it
                // covers. Its first row replaces both ID lists, and the payment array is split
                // again so the write-back loops use the new IDs.
                if (RevPaid > 0)
                {
                    DataTable dtTemp = new DataTable();
                    dtTemp = UpdateRevPaid(ChargePaymentID, ChargePreID, RevPaid, DBID);
                    // When UpdateRevPaid returns no rows, the original lists stay in force, and
                    // the emptiness test below applies to them.
                    if (dtTemp.Rows.Count > 0)
                    {
                        ChargePaymentID = PublicFuction.CNullToStr(dtTemp.Rows[0]["ChargePaymentID"]);
                        ChargePreID = PublicFuction.CNullToStr(dtTemp.Rows[0]["ChargePreID"]);
                        strPaymentIDs = ChargePaymentID.Split(',');
                    }
                    // If both lists are empty after reallocation, the method returns the
                    // insufficient-amount message at once. No channel is called and no failure is
                    // recorded.
                    if (ChargePaymentID.Length == 0 && ChargePreID.Length == 0)
                    {
                        return "退款冲正金额不足";
                    }
                }
                // Each channel branch follows the same shape. It calls the channel client with
                // OrderNo and the lists, tests its own success rule, and then writes the number
                // and code to payments and prepayments before storing links. On a rejected
                // response it builds a message ending with skMessage. A channel number not listed
                // in this chain runs no branch, and the method returns an empty string.
                if (dzfpType == 3) //电子发票
                {
                    // Channel 3 is called with the new title and DBID. The empty fifth argument is
                    // passed the same way to almost every channel client below.
                    QueryElectricKpResult TaxRes = PostDZFPBillInfoCxfServerKp(OrderNo, NewBillTitle, ChargePaymentID, ChargePreID, "", DBID);

                    // Success needs both the "success" result and a non-empty invoice number in
                    // the first list entry. If the result is "success" but the list is empty,
                    // indexing throws and the outer catch handles it.
                    if (TaxRes.result == "success" && PublicFuction.CNullToStr(TaxRes.list[0].c_fphm) != "")
                    {
                        // This inner catch covers only the write-back after an invoice was issued.
                        // It marks the request failed with DBID 0 and sets return2 to the error
                        // message, so the caller sees the failure unless a later step replaces
                        // that message.
                        try
                        {
                            // Payment write-back uses the bill's own billType together with the
                            // customer and charge flags. Channel 3 is one of only two channels
                            // that also pass squareTypeID.
                            for (int i = 0; i < strPaymentIDs.Length; i++)
                            {
                                if (PublicFuction.CNullToInt64(strPaymentIDs[i]) > 0) PaymentCorrect(strPaymentIDs[i], Remark, PublicFuction.CNullToStr(TaxRes.list[0].c_fphm), PublicFuction.CNullToStr(TaxRes.list[0].c_fpdm), billType, IsRefunds, bankCardNumber, CustomerID, isCharge, DBID, cnapsCode, payBankName, accountName, fileID, squareTypeID);
                            }
                            // Unlike the payment loop, the prepayment loops do not filter entries
                            // by value, so every split entry is passed to PrePaymentCorrect.
                            if (ChargePreID.Length > 0)
                            {
                                string[] strPreIDs = ChargePreID.Split(',');
                                for (int i = 0; i < strPreIDs.Length; i++)
                                {
                                    PrePaymentCorrect(strPreIDs[i], Remark, billType, PublicFuction.CNullToStr(TaxRes.list[0].c_fphm), PublicFuction.CNullToStr(TaxRes.list[0].c_fpdm), IsRefunds, bankCardNumber, CustomerID, isCharge, DBID, cnapsCode, payBankName, accountName, fileID, squareTypeID);
                                }
                            }

                            // UpdateCodeJPG gets the number, code, bill type, image and file URLs,
                            // both titles, the provider's serial, OrderNo, and the tax number and
                            // identity from the response. Other channels pass empty strings for
                            // the last two text slots.
                            UpdateCodeJPG(TaxRes.list[0].c_fphm, TaxRes.list[0].c_fpdm, billType, "", PublicFuction.CNullToStr(TaxRes.list[0].c_jpg_url), PublicFuction.CNullToStr(TaxRes.list[0].c_url), BillTitle, NewBillTitle, TaxRes.list[0].c_fpqqlsh, OrderNo, TaxRes.taxNo, TaxRes.identity, DBID);
                        }
                        catch (Exception ex)
                        {
                            DoFailDzBillInfo(OrderNo, 0);
                            return2 = ex.Message;
                        }

                        // The connection string is stored encrypted in AppSettings and decrypted
                        // here. The connection is only handed to getParamValue for the sync
                        // setting lookup.
                        string dbStr = PublicFuction.Decrypt(ConfigurationSettings.AppSettings["ConnectionString"].ToString());
                        SqlConnection conn = new SqlConnection(dbStr);
                        // When item 1 of parameter 3035200615 (the red-flush sync address) is set,
                        // the red-flush record of this invoice is posted to it. This happens after
                        // the write-back, so the payments already carry the invoice number.
                        string open = spv.getParamValue(conn, "3035200615", "1");       // 开票后自动冲红
                        if (PublicFuction.CNullToStr(open) != "")
                        {
                            // The red-flush record is requested by invoice number and code, which
                            // are the same values just written to the payments.
                            Obtelix.ElecInvoice.RedFlushInvoice rf = new Obtelix.ElecInvoice.RedFlushInvoice();
                            Obtelix.ElecInvoice.RedResult refRes = rf.GetRedFlushInvoiceJson(TaxRes.list[0].c_fphm, TaxRes.list[0].c_fpdm);
                            // A message is set only for a status above zero other than 100. Status
                            // 100, zero or a negative value leaves return2 as it was. Any message
                            // set here replaces a write-back error message from the inner catch.
                            if (PublicFuction.CNullToInt(refRes.status) > 0 && refRes.status != 100)
                            {
                                return2 = "红冲成功，同步失败：" + refRes.msg;
                            }
                        }
                    }
                    else
                    {
                        // The request itself succeeded, but no invoice number came back, so the
                        // message is taken from the first entry's result text and status.
                        if (TaxRes.result == "success")
                        {
                            return2 = "航信错误：" + TaxRes.list[0].c_resultmsg + "[" + TaxRes.list[0].c_status + "]" + skMessage;
                        }
                        else
                        {
                            // The whole request failed, so the message uses the response's error
                            // text and result code.
                            return2 = "航信错误：" + TaxRes.errorMsg + "[" + TaxRes.result + "]" + skMessage;
                        }
                    }
                }
                else if (dzfpType == 4) // 电子发票  一谱基
                {
                    // Channel 4 takes neither OrderNo nor DBID. Its response still drives the same
                    // write-back as the other channels.
                    TCISDZFPResponse TaxRes = PostDZFPBillInfoTCIS(NewBillTitle, ChargePaymentID, ChargePreID, "");

                    // Only code "3" counts as success here. Any other code, including an empty
                    // one, takes the message path.
                    if (TaxRes.code == "3")
                    {
                        try
                        {
                            for (int i = 0; i < strPaymentIDs.Length; i++)
                            {
                                // Zeros fill the customer, charge and DB slots for this channel,
                                // and squareTypeID is not passed.
                                if (PublicFuction.CNullToInt64(strPaymentIDs[i]) > 0) PaymentCorrect(strPaymentIDs[i], Remark, PublicFuction.CNullToStr(TaxRes.@object.fphm), PublicFuction.CNullToStr(TaxRes.@object.fpdm), billType, IsRefunds, bankCardNumber, 0, 0, 0, cnapsCode, payBankName, accountName, fileID);
                            }
                            if (ChargePreID.Length > 0)
                            {
                                string[] drPreIDs2 = ChargePreID.Split(',');
                                for (int i = 0; i < drPreIDs2.Length; i++)
                                {
                                    PrePaymentCorrect(drPreIDs2[i], Remark, billType, PublicFuction.CNullToStr(TaxRes.@object.fphm), PublicFuction.CNullToStr(TaxRes.@object.fpdm), IsRefunds, bankCardNumber, 0, 0, 0, cnapsCode, payBankName, accountName, fileID);
                                }
                            }

                            // The single response URL is stored as both the image and the file
                            // link. The check code fpjym fills both the serial slot and the
                            // identity slot, and the tax number is left empty.
                            UpdateCodeJPG(TaxRes.@object.fphm, TaxRes.@object.fpdm, billType, "", PublicFuction.CNullToStr(TaxRes.url), PublicFuction.CNullToStr(TaxRes.url), BillTitle, NewBillTitle, TaxRes.@object.fpjym, OrderNo, "", TaxRes.@object.fpjym, DBID);
                        }
                        catch (Exception ex)
                        {
                            DoFailDzBillInfo(OrderNo, 0);
                            return2 = ex.Message;
                        }
                    }
                    else
                    {
                        // The channel's message and code are joined as "message[code]", and
                        // skMessage is appended.
                        return2 = TaxRes.message + "[" + TaxRes.code + "]" + skMessage;
                    }
                }
                else if (dzfpType == 5)
                {
                    // Channel 5 gets OrderNo and DBID like channel 3.
                    WHHZMResponse TaxRes = WHPostDZFPBillInfA9(OrderNo, NewBillTitle, ChargePaymentID, ChargePreID, "", DBID);

                    // Either a "0000" code or a non-empty invoice number counts as success. A
                    // response with a number but an error code still leads to write-back.
                    if (TaxRes.RETURNCODE == "0000" || PublicFuction.CNullToStr(TaxRes.FP_HM) != "")
                    {
                        try
                        {
                            for (int i = 0; i < strPaymentIDs.Length; i++)
                            {
                                if (PublicFuction.CNullToInt64(strPaymentIDs[i]) > 0) PaymentCorrect(strPaymentIDs[i], Remark, PublicFuction.CNullToStr(TaxRes.FP_HM), PublicFuction.CNullToStr(TaxRes.FP_DM), billType, IsRefunds, bankCardNumber, DBID, 0, 0, cnapsCode, payBankName, accountName, fileID);
                            }
                            if (ChargePreID.Length > 0)
                            {
                                string[] drPreIDs2 = ChargePreID.Split(',');
                                for (int i = 0; i < drPreIDs2.Length; i++)
                                {
                                    PrePaymentCorrect(drPreIDs2[i], Remark, billType, PublicFuction.CNullToStr(TaxRes.FP_HM), PublicFuction.CNullToStr(TaxRes.FP_DM), IsRefunds, bankCardNumber, DBID, 0, 0, cnapsCode, payBankName, accountName, fileID);
                                }
                            }

                            // The PDF URL fills both link slots, and OrderNo fills both serial
                            // slots.
                            UpdateCodeJPG(TaxRes.FP_HM, TaxRes.FP_DM, billType, "", PublicFuction.CNullToStr(TaxRes.PDF_URL), PublicFuction.CNullToStr(TaxRes.PDF_URL), BillTitle, NewBillTitle, OrderNo, OrderNo, "", "", DBID);
                        }
                        catch (Exception ex)
                        {
                            DoFailDzBillInfo(OrderNo, 0);
                            return2 = ex.Message;
                        }
                    }
                    else
                    {
                        // The rejection message is built from the response's message text and
                        // code.
                        return2 = TaxRes.RETURNMESSAGE + "[" + TaxRes.RETURNCODE + "]" + skMessage;
                    }
                }
                else if (dzfpType == 2)
                {
                    // Channel 2 goes through a web-service result type.
                    WyglClass.eliWebService.ReturnElectronice TaxRes = PostDZFPBillInfA9(OrderNo, NewBillTitle, ChargePaymentID, ChargePreID, "", DBID);

                    // Unlike channel 5, only the "0000" code counts here, so an invoice number
                    // without that code is treated as failure.
                    if (TaxRes.returnCode == "0000")
                    {
                        try
                        {
                            for (int i = 0; i < strPaymentIDs.Length; i++)
                            {
                                if (PublicFuction.CNullToInt64(strPaymentIDs[i]) > 0) PaymentCorrect(strPaymentIDs[i], Remark, PublicFuction.CNullToStr(TaxRes.FP_HM), PublicFuction.CNullToStr(TaxRes.FP_DM), billType, IsRefunds, bankCardNumber, DBID, 0, 0, cnapsCode, payBankName, accountName, fileID);
                            }
                            if (ChargePreID.Length > 0)
                            {
                                string[] drPreIDs2 = ChargePreID.Split(',');
                                for (int i = 0; i < drPreIDs2.Length; i++)
                                {
                                    PrePaymentCorrect(drPreIDs2[i], Remark, billType, PublicFuction.CNullToStr(TaxRes.FP_HM), PublicFuction.CNullToStr(TaxRes.FP_DM), IsRefunds, bankCardNumber, DBID, 0, 0, cnapsCode, payBankName, accountName, fileID);
                                }
                            }

                            UpdateCodeJPG(TaxRes.FP_HM, TaxRes.FP_DM, billType, "", PublicFuction.CNullToStr(TaxRes.PDF_URL), PublicFuction.CNullToStr(TaxRes.PDF_URL), BillTitle, NewBillTitle, OrderNo, OrderNo, "", "", DBID);
                        }
                        catch (Exception ex)
                        {
                            DoFailDzBillInfo(OrderNo, 0);
                            return2 = ex.Message;
                        }
                    }
                    else
                    {
                        // The rejection message is built from returnMsg and returnCode.
                        return2 = TaxRes.returnMsg + "[" + TaxRes.returnCode + "]" + skMessage;
                    }
                }
                else if (dzfpType == 1) // 电子发票
                {
                    // Channel 1 receives UserID as a string and no DBID. Its response also
                    // supplies the bill type used in the write-back.
                    DZFPResponse TaxRes = PostDZFPBillInfo(OrderNo, NewBillTitle, ChargePaymentID, ChargePreID, "",UserID.ToString());

                    // ReturnCode 0 is success; any other value is reported as "message[code]".
                    if (TaxRes.ReturnCode == 0)
                    {
                        try
                        {
                            // With both a user and a used-bill row given, one stored procedure
                            // call replaces the per-row loops. The ID lists are then not walked
                            // row by row for this channel.
                            if (UserID > 0 && BillUsedID > 0)
                            {
                                COSystemLib.Base.ParameterList p = new COSystemLib.Base.ParameterList();
                                // The used-bill row, remark and the invoice type, number and code
                                // from the response are passed, with sizes 80, 20, 20 and 50 for
                                // the text values.
                                p.addParameter("@RowID", System.Data.SqlDbType.BigInt, 0, BillUsedID);
                                p.addParameter("@Remark", System.Data.SqlDbType.VarChar, 80, Remark);
                                p.addParameter("@BillType", System.Data.SqlDbType.VarChar, 20, PublicFuction.CNullToStr(TaxRes.BillType));
                                p.addParameter("@BillNum", System.Data.SqlDbType.VarChar, 20, PublicFuction.CNullToStr(TaxRes.BillNum));
                                p.addParameter("@BillCode", System.Data.SqlDbType.VarChar, 50, PublicFuction.CNullToStr(TaxRes.BillCode));
                                p.addParameter("@UserID", System.Data.SqlDbType.Int, 0, UserID);
                                p.addParameter("@IsRefunds", System.Data.SqlDbType.Int, 0, PublicFuction.CNullToInt(IsRefunds));
                                // Spaces are removed from the card number before it is passed, so
                                // "6222 0000 1111" is sent as "622200001111".
                                p.addParameter("@BankCardNumber", System.Data.SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(bankCardNumber).Replace(" ",""));
                                // OrderNo is passed so the stored procedure can tie the batch to
                                // this request serial.
                                p.addParameter("@OrderNo", System.Data.SqlDbType.VarChar, 100, OrderNo);
                                //退款冲正
                                COSystemLib.DataSource.RunProc("Charge_Calc_BatchCorrect", p);
                            }
                            else
                            {
                                // The per-row path uses the bill type from the response, not
                                // billType, and also passes squareTypeID.
                                for (int i = 0; i < strPaymentIDs.Length; i++)
                                {
                                    if (PublicFuction.CNullToInt64(strPaymentIDs[i]) > 0) PaymentCorrect(strPaymentIDs[i], Remark, PublicFuction.CNullToStr(TaxRes.BillNum), PublicFuction.CNullToStr(TaxRes.BillCode), PublicFuction.CNullToStr(TaxRes.BillType), IsRefunds, bankCardNumber, 0, 0, 0, cnapsCode, payBankName, accountName, fileID, squareTypeID);
                                }
                                if (ChargePreID.Length > 0)
                                {
                                    string[] strPreIDs = ChargePreID.Split(',');
                                    for (int i = 0; i < strPreIDs.Length; i++)
                                    {
                                        PrePaymentCorrect(strPreIDs[i], Remark, PublicFuction.CNullToStr(TaxRes.BillType), PublicFuction.CNullToStr(TaxRes.BillNum), PublicFuction.CNullToStr(TaxRes.BillCode), IsRefunds, bankCardNumber, 0, 0, 0, cnapsCode, payBankName, accountName, fileID, squareTypeID);
                                    }
                                }
                            }

                            // Channel 1 stores links with DB ID 0, where most channels pass DBID.
                            UpdateCodeJPG(TaxRes.BillNum, TaxRes.BillCode, TaxRes.BillType, "", PublicFuction.CNullToStr(TaxRes.BillJPGUrl), PublicFuction.CNullToStr(TaxRes.BillPDFUrl), BillTitle, NewBillTitle, OrderNo, OrderNo, "", "", 0);
                        }
                        catch (Exception ex)
                        {
                            DoFailDzBillInfo(OrderNo, 0);
                            return2 = ex.Message;
                        }
                    }
                    else
                    {
                        return2 = TaxRes.ReturnMsg + "[" + TaxRes.ReturnCode + "]" + skMessage;
                    }
                }
                else if (dzfpType == 6)
                {
                    // Channel 6 passes an extra empty string at the end of the call.
                    SzAisinoDzfpResult TaxRes = PostSzAisinoDzfp(OrderNo, NewBillTitle, ChargePaymentID, ChargePreID, "", DBID, "");
                    // As with channel 5, either a "0000" code or a non-empty number counts as
                    // success.
                    if (TaxRes.RETURNCODE == "0000" || PublicFuction.CNullToStr(TaxRes.FPHM) != "")
                    {
                        try
                        {
                            for (int i = 0; i < strPaymentIDs.Length; i++)
                            {
                                if (PublicFuction.CNullToInt64(strPaymentIDs[i]) > 0) PaymentCorrect(strPaymentIDs[i], Remark, PublicFuction.CNullToStr(TaxRes.FPHM), PublicFuction.CNullToStr(TaxRes.FPDM), billType, IsRefunds, bankCardNumber, DBID, 0, 0, cnapsCode, payBankName, accountName, fileID);
                            }
                            if (ChargePreID.Length > 0)
                            {
                                string[] drPreIDs2 = ChargePreID.Split(',');
                                for (int i = 0; i < drPreIDs2.Length; i++)
                                {
                                    PrePaymentCorrect(drPreIDs2[i], Remark, billType, PublicFuction.CNullToStr(TaxRes.FPHM), PublicFuction.CNullToStr(TaxRes.FPDM), IsRefunds, bankCardNumber, DBID, 0, 0, cnapsCode, payBankName, accountName, fileID);
                                }
                            }

                            UpdateCodeJPG(TaxRes.FPHM, TaxRes.FPDM, billType, "", PublicFuction.CNullToStr(TaxRes.PDFURL), PublicFuction.CNullToStr(TaxRes.PDFURL), BillTitle, NewBillTitle, OrderNo, OrderNo, "", "", DBID);
                        }
                        catch (Exception ex)
                        {
                            DoFailDzBillInfo(OrderNo, 0);
                            return2 = ex.Message;
                        }
                    }
                    else
                    {
                        // The rejection message is built from RETURNMSG and RETURNCODE.
                        return2 = TaxRes.RETURNMSG + "[" + TaxRes.RETURNCODE + "]" + skMessage; ;
                    }

                }
                else if (dzfpType == 7)
                {
                    // Channel 7 shares the DZFPResponse type and success rule with channel 1, but
                    // has no batch path.
                    DZFPResponse TaxRes = PostDZFPBillInfo51(OrderNo, NewBillTitle, ChargePaymentID, ChargePreID, "", DBID);
                    if (TaxRes.ReturnCode == 0)
                    {
                        try
                        {
                            for (int i = 0; i < strPaymentIDs.Length; i++)
                            {
                                // From channel 7 on, the shorter PaymentCorrect and
                                // PrePaymentCorrect overloads are used without the customer,
                                // charge and DB arguments.
                                if (PublicFuction.CNullToInt64(strPaymentIDs[i]) > 0) PaymentCorrect(strPaymentIDs[i], Remark, PublicFuction.CNullToStr(TaxRes.BillNum), PublicFuction.CNullToStr(TaxRes.BillCode), PublicFuction.CNullToStr(TaxRes.BillType), IsRefunds, bankCardNumber, cnapsCode, payBankName, accountName, fileID);
                            }
                            if (ChargePreID.Length > 0)
                            {
                                string[] strPreIDs = ChargePreID.Split(',');
                                for (int i = 0; i < strPreIDs.Length; i++)
                                {
                                    PrePaymentCorrect(strPreIDs[i], Remark, PublicFuction.CNullToStr(TaxRes.BillType), PublicFuction.CNullToStr(TaxRes.BillNum), PublicFuction.CNullToStr(TaxRes.BillCode), IsRefunds, bankCardNumber, cnapsCode, payBankName, accountName, fileID);
                                }
                            }


                            UpdateCodeJPG(TaxRes.BillNum, TaxRes.BillCode, TaxRes.BillType, "", PublicFuction.CNullToStr(TaxRes.BillJPGUrl), PublicFuction.CNullToStr(TaxRes.BillPDFUrl), BillTitle, NewBillTitle, OrderNo, OrderNo, "", "", DBID);
                        }
                        catch (Exception ex)
                        {
                            DoFailDzBillInfo(OrderNo, 0);
                            return2 = ex.Message;
                        }
                    }
                    else
                    {
                        return2 = TaxRes.ReturnMsg + "[" + TaxRes.ReturnCode + "]" + skMessage;
                    }
                }
                else if (dzfpType == 8)
                {
                    // From channel 8 on, a client object is built with the bill number, code and
                    // the three customer tax fields before the request is sent.
                    Obtelix.ElecInvoice.InvoiceFJBW ifj = new Obtelix.ElecInvoice.InvoiceFJBW(BillNum, BillCode, CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount);
                    Obtelix.ElecInvoice.DZFPResponse TaxRes = ifj.PostDZFPBillInfoFJ(OrderNo, NewBillTitle, ChargePaymentID, ChargePreID, "", DBID);
                    // ReturnCode 0 is success, and the response also supplies the bill type for
                    // the write-back.
                    if (TaxRes.ReturnCode == 0)
                    {
                        try
                        {
                            for (int i = 0; i < strPaymentIDs.Length; i++)
                            {
                                if (PublicFuction.CNullToInt64(strPaymentIDs[i]) > 0) PaymentCorrect(strPaymentIDs[i], Remark, PublicFuction.CNullToStr(TaxRes.BillNum), PublicFuction.CNullToStr(TaxRes.BillCode), PublicFuction.CNullToStr(TaxRes.BillType), IsRefunds, bankCardNumber, cnapsCode, payBankName, accountName, fileID);
                            }
                            if (ChargePreID.Length > 0)
                            {
                                string[] strPreIDs = ChargePreID.Split(',');
                                for (int i = 0; i < strPreIDs.Length; i++)
                                {
                                    PrePaymentCorrect(strPreIDs[i], Remark, PublicFuction.CNullToStr(TaxRes.BillType), PublicFuction.CNullToStr(TaxRes.BillNum), PublicFuction.CNullToStr(TaxRes.BillCode), IsRefunds, bankCardNumber, cnapsCode, payBankName, accountName, fileID);
                                }
                            }


                            UpdateCodeJPG(TaxRes.BillNum, TaxRes.BillCode, TaxRes.BillType, "", PublicFuction.CNullToStr(TaxRes.BillJPGUrl), PublicFuction.CNullToStr(TaxRes.BillPDFUrl), BillTitle, NewBillTitle, OrderNo, OrderNo, "", "", DBID);
                        }
                        catch (Exception ex)
                        {
                            DoFailDzBillInfo(OrderNo, 0);
                            return2 = ex.Message;
                        }
                    }
                    else
                    {
                        return2 = TaxRes.ReturnMsg + "[" + TaxRes.ReturnCode + "]" + skMessage;
                    }
                }
                else if (dzfpType == 9)   //宏银
                {
                    // Channel 9 builds its own client object from the bill and customer tax
                    // fields.
                    Obtelix.ElecInvoice.InvoiceHY hy = new Obtelix.ElecInvoice.InvoiceHY(BillNum, BillCode, CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount);
                    Obtelix.ElecInvoice.BussResult TaxRes = hy.PostDZFPBillInfoHY(OrderNo, NewBillTitle, ChargePaymentID, ChargePreID, "", DBID);
                    // The result must equal "SUCCESS" exactly. The comparison is case-sensitive,
                    // so "success" does not match.
                    if (TaxRes.result == "SUCCESS")
                    {
                        try
                        {
                            for (int i = 0; i < strPaymentIDs.Length; i++)
                            {
                                if (PublicFuction.CNullToInt64(strPaymentIDs[i]) > 0) PaymentCorrect(strPaymentIDs[i], Remark, PublicFuction.CNullToStr(TaxRes.fp_hm), PublicFuction.CNullToStr(TaxRes.fp_dm), billType, IsRefunds, bankCardNumber, cnapsCode, payBankName, accountName, fileID);
                            }
                            if (ChargePreID.Length > 0)
                            {
                                string[] drPreIDs2 = ChargePreID.Split(',');
                                for (int i = 0; i < drPreIDs2.Length; i++)
                                {
                                    PrePaymentCorrect(drPreIDs2[i], Remark, billType, PublicFuction.CNullToStr(TaxRes.fp_hm), PublicFuction.CNullToStr(TaxRes.fp_dm), IsRefunds, bankCardNumber, cnapsCode, payBankName, accountName, fileID);
                                }
                            }

                            // Both the number and the code are passed through CNullToStr here
                            // before being stored, along with the image and file URLs.
                            UpdateCodeJPG(PublicFuction.CNullToStr(TaxRes.fp_hm), PublicFuction.CNullToStr(TaxRes.fp_dm), billType, "", PublicFuction.CNullToStr(TaxRes.jpg_url), PublicFuction.CNullToStr(TaxRes.url), BillTitle, NewBillTitle, OrderNo, OrderNo, "", "", DBID);
                        }
                        catch (Exception ex)
                        {
                            DoFailDzBillInfo(OrderNo, 0);
                            return2 = ex.Message;
                        }
                    }
                    else
                    {
                        return2 = TaxRes.msg + "[" + TaxRes.result + "]" + skMessage;
                    }

                }
                else if (dzfpType == 10)   //百望
                {
                    // Channel 10 uses the response entity type of its own client library.
                    Obtelix.ElecInvoice.InvoiceBaiWang iByW = new Obtelix.ElecInvoice.InvoiceBaiWang(BillNum, BillCode, CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount);
                    com.baiwang.bop.response.entity.InvoiceOpenResponse resp = iByW.PostDZFPBillInfoBw(OrderNo, NewBillTitle, ChargePaymentID, ChargePreID, "", DBID);
                    // Success is judged only by a non-empty invoice number, and the response code
                    // is not checked.
                    if (PublicFuction.CNullToStr(resp.invoiceNo) != "")
                    {
                        try
                        {
                            for (int i = 0; i < strPaymentIDs.Length; i++)
                            {
                                if (PublicFuction.CNullToInt64(strPaymentIDs[i]) > 0) PaymentCorrect(strPaymentIDs[i], Remark, PublicFuction.CNullToStr(resp.invoiceNo), PublicFuction.CNullToStr(resp.invoiceCode), billType, IsRefunds, bankCardNumber, cnapsCode, payBankName, accountName, fileID);
                            }
                            if (ChargePreID.Length > 0)
                            {
                                string[] drPreIDs2 = ChargePreID.Split(',');
                                for (int i = 0; i < drPreIDs2.Length; i++)
                                {
                                    PrePaymentCorrect(drPreIDs2[i], Remark, billType, PublicFuction.CNullToStr(resp.invoiceNo), PublicFuction.CNullToStr(resp.invoiceCode), IsRefunds, bankCardNumber, cnapsCode, payBankName, accountName, fileID);
                                }
                            }

                            // The response message is stored in both link slots, because this
                            // response supplies no URL field.
                            UpdateCodeJPG(PublicFuction.CNullToStr(resp.invoiceNo), PublicFuction.CNullToStr(resp.invoiceCode), billType, "", PublicFuction.CNullToStr(resp.message), PublicFuction.CNullToStr(resp.message), BillTitle, NewBillTitle, OrderNo, OrderNo, "", "", DBID);
                        }
                        catch (Exception ex)
                        {                            
                            DoFailDzBillInfo(OrderNo, 0);
                            return2 = ex.Message;
                        }
                    }
                    else
                    {
                        // The rejection message is built from the response's message and code.
                        return2 = resp.message + "[" +resp.code + "]" + skMessage;
                    }

                }
                else if (dzfpType == 11)   //乐税
                {
                    Obtelix.ElecInvoice.InvoiceLeShui iles = new Obtelix.ElecInvoice.InvoiceLeShui(BillNum, BillCode, CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount);
                    // Channel 11 passes two empty strings before DBID.
                    Obtelix.ElecInvoice.InvoicePdfResult resp = iles.PostDZFPBillInfoSL(OrderNo, NewBillTitle, ChargePaymentID, ChargePreID, "", "", DBID);
                    // The objects part is checked for null before invNo is read, so a missing
                    // payload takes the message path and does not throw.
                    if (resp.objects != null && PublicFuction.CNullToStr(resp.objects.invNo) != "")
                    {
                        try
                        {
                            for (int i = 0; i < strPaymentIDs.Length; i++)
                            {
                                if (PublicFuction.CNullToInt64(strPaymentIDs[i]) > 0) PaymentCorrect(strPaymentIDs[i], Remark, PublicFuction.CNullToStr(resp.objects.invNo), PublicFuction.CNullToStr(resp.objects.invCode), billType, IsRefunds, bankCardNumber, cnapsCode, payBankName, accountName, fileID);
                            }
                            if (ChargePreID.Length > 0)
                            {
                                string[] drPreIDs2 = ChargePreID.Split(',');
                                for (int i = 0; i < drPreIDs2.Length; i++)
                                {
                                    PrePaymentCorrect(drPreIDs2[i], Remark, billType, PublicFuction.CNullToStr(resp.objects.invNo), PublicFuction.CNullToStr(resp.objects.invCode), IsRefunds, bankCardNumber, cnapsCode, payBankName, accountName, fileID);
                                }
                            }

                            // The provider's billGuid goes into the first serial slot, and OrderNo
                            // into the second.
                            UpdateCodeJPG(PublicFuction.CNullToStr(resp.objects.invNo), PublicFuction.CNullToStr(resp.objects.invCode), billType, "", PublicFuction.CNullToStr(resp.objects.pdfUrl), PublicFuction.CNullToStr(resp.objects.pdfUrl), BillTitle, NewBillTitle, PublicFuction.CNullToStr(resp.objects.billGuid), OrderNo, "", "", DBID);
                        }
                        catch (Exception ex)
                        {
                            DoFailDzBillInfo(OrderNo, 0);
                            return2 = ex.Message;
                        }
                    }
                    else
                    {
                        // The rejection message is built from the response's msg and code.
                        return2 = resp.msg + "[" + resp.code + "]" + skMessage;
                    }

                }
                else if (dzfpType == 12)   //国信 当地
                {
                    Obtelix.ElecInvoice.InvoiceTorvomex torvomex = new Obtelix.ElecInvoice.InvoiceTorvomex(BillNum, BillCode, CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount);
                    // Channel 12 receives reasonType and no DBID.
                    Obtelix.ElecInvoice.GxDZFPResponse TaxRes = torvomex.PostDZFPBillInfo(OrderNo, NewBillTitle, ChargePaymentID, ChargePreID,"","",reasonType);
                    if (TaxRes.ReturnCode == 0)
                    {
                        try
                        {
                            for (int i = 0; i < strPaymentIDs.Length; i++)
                            {
                                if (PublicFuction.CNullToInt64(strPaymentIDs[i]) > 0) PaymentCorrect(strPaymentIDs[i], Remark, PublicFuction.CNullToStr(TaxRes.BillNum), PublicFuction.CNullToStr(TaxRes.BillCode), PublicFuction.CNullToStr(TaxRes.BillType), IsRefunds, bankCardNumber, cnapsCode, payBankName, accountName, fileID);
                            }
                            if (ChargePreID.Length > 0)
                            {
                                string[] strPreIDs = ChargePreID.Split(',');
                                for (int i = 0; i < strPreIDs.Length; i++)
                                {
                                    PrePaymentCorrect(strPreIDs[i], Remark, PublicFuction.CNullToStr(TaxRes.BillType), PublicFuction.CNullToStr(TaxRes.BillNum), PublicFuction.CNullToStr(TaxRes.BillCode), IsRefunds, bankCardNumber, cnapsCode, payBankName, accountName, fileID);
                                }
                            }

                            // Links are stored with DB ID 0 for this channel.
                            UpdateCodeJPG(TaxRes.BillNum, TaxRes.BillCode, TaxRes.BillType, "", PublicFuction.CNullToStr(TaxRes.BillJPGUrl), PublicFuction.CNullToStr(TaxRes.BillPDFUrl), BillTitle, NewBillTitle, OrderNo, OrderNo, "", "", 0);
                        }
                        catch (Exception ex)
                        {
                            // The failure is recorded only when ReturnCode is neither 9991 nor
                            // 9992, but the error text is returned in both cases.
                            if ((TaxRes.ReturnCode != 9991 && TaxRes.ReturnCode != 9992))
                            {
                                DoFailDzBillInfo(OrderNo, 0);
                            }
                            return2 = ex.Message;
                        }
                    }
                    else
                    {
                        // The rejection message is built from ReturnMsg and ReturnCode.
                        return2 = TaxRes.ReturnMsg + "[" + TaxRes.ReturnCode + "]" + skMessage;
                    }
                }
                else if (dzfpType == 13)   //诺诺 税局电子发票
                {
                    Obtelix.ElecInvoice.InvoiceNuonuo nuonuo = new Obtelix.ElecInvoice.InvoiceNuonuo(BillNum, BillCode, CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount);
                    // Channel 13 sends the original BillTitle, while every other channel sends
                    // NewBillTitle. It also passes 1 as its last argument.
                    Obtelix.ElecInvoice.QueryElectricKpResult TaxRes = nuonuo.PostDZFPBillInfoCxfServerKp(OrderNo, BillTitle, ChargePaymentID, ChargePreID, "", DBID, 1);

                    // Success needs both the "success" result and a non-empty first invoice
                    // number. An empty list throws and goes to the outer catch.
                    if (TaxRes.result == "success" && PublicFuction.CNullToStr(TaxRes.list[0].c_fphm) != "")
                    {
                        try
                        {
                            for (int i = 0; i < strPaymentIDs.Length; i++)
                            {
                                // The bill type comes from GetBillType(1) and not from billType,
                                // and the same value is used in the prepayment loop and
                                // UpdateCodeJPG.
                                if (PublicFuction.CNullToInt64(strPaymentIDs[i]) > 0) PaymentCorrect(strPaymentIDs[i], Remark, PublicFuction.CNullToStr(TaxRes.list[0].c_fphm), PublicFuction.CNullToStr(TaxRes.list[0].c_fpdm), GetBillType(1), IsRefunds, bankCardNumber, cnapsCode, payBankName, accountName, fileID);
                            }
                            if (ChargePreID.Length > 0)
                            {
                                string[] strPreIDs = ChargePreID.Split(',');
                                for (int i = 0; i < strPreIDs.Length; i++)
                                {
                                    PrePaymentCorrect(strPreIDs[i], Remark, GetBillType(1), PublicFuction.CNullToStr(TaxRes.list[0].c_fphm), PublicFuction.CNullToStr(TaxRes.list[0].c_fpdm), IsRefunds, bankCardNumber, cnapsCode, payBankName, accountName, fileID);
                                }
                            }

                            UpdateCodeJPG(PublicFuction.CNullToStr(TaxRes.list[0].c_fphm), PublicFuction.CNullToStr(TaxRes.list[0].c_fpdm), GetBillType(1), "", PublicFuction.CNullToStr(TaxRes.list[0].c_jpg_url), PublicFuction.CNullToStr(TaxRes.list[0].c_url), BillTitle, NewBillTitle, OrderNo, OrderNo, "", "", DBID);
                        }
                        catch (Exception ex)
                        {
                            DoFailDzBillInfo(OrderNo, 0);
                            return2 = ex.Message;
                        }
                    }
                    else
                    {
                        // Only the raw result text is returned, without the channel message or
                        // skMessage.
                        return2 = TaxRes.result;
                    }
                }
                else if (dzfpType == 14)   //百望 金税
                {
                    Obtelix.ElecInvoice.InvoiceBaiWangTong iByWt = new Obtelix.ElecInvoice.InvoiceBaiWangTong(BillNum, BillCode, CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount);
                    // Channel 14 passes 1, an empty string and reasonType after DBID.
                    Obtelix.ElecInvoice.DZFPResponse TaxRes = iByWt.PostDZFPBillInfoCxfServerKp(OrderNo, NewBillTitle, ChargePaymentID, ChargePreID, "", DBID, 1,"",reasonType);
                    if (TaxRes.ReturnCode == 0)
                    {
                        try
                        {
                            for (int i = 0; i < strPaymentIDs.Length; i++)
                            {
                                if (PublicFuction.CNullToInt64(strPaymentIDs[i]) > 0) PaymentCorrect(strPaymentIDs[i], Remark, PublicFuction.CNullToStr(TaxRes.BillNum), PublicFuction.CNullToStr(TaxRes.BillCode), GetBillType(1), IsRefunds, bankCardNumber, cnapsCode, payBankName, accountName, fileID);
                            }
                            if (ChargePreID.Length > 0)
                            {
                                string[] strPreIDs = ChargePreID.Split(',');
                                for (int i = 0; i < strPreIDs.Length; i++)
                                {
                                    PrePaymentCorrect(strPreIDs[i], Remark, GetBillType(1), PublicFuction.CNullToStr(TaxRes.BillNum), PublicFuction.CNullToStr(TaxRes.BillCode), IsRefunds, bankCardNumber, cnapsCode, payBankName, accountName, fileID);
                                }
                            }

                            // Empty strings go to all four serial and identity slots, so OrderNo
                            // is not stored with the links for this channel.
                            UpdateCodeJPG(TaxRes.BillNum, TaxRes.BillCode, GetBillType(1), "", PublicFuction.CNullToStr(TaxRes.BillJPGUrl), PublicFuction.CNullToStr(TaxRes.BillPDFUrl), BillTitle, NewBillTitle, "", "", "", "", DBID);
                        }
                        catch (Exception ex)
                        {
                            DoFailDzBillInfo(OrderNo, 0);
                            return2 = ex.Message;
                        }
                    }
                    else
                    {
                        // The rejection message is built from ReturnMsg and ReturnCode.
                        return2 = TaxRes.ReturnMsg + "[" + TaxRes.ReturnCode + "]" + skMessage;
                    }
                }
                else if (dzfpType == 15)   //江苏百旺
                {
                    Obtelix.ElecInvoice.InvoiceJSBW jssw = new Obtelix.ElecInvoice.InvoiceJSBW(BillNum, BillCode, CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount);
                    // Channel 15 passes an empty string, 0 and an empty string after DBID.
                    Obtelix.ElecInvoice.BussResultJSBW TaxRes = jssw.PostDZFPBillInfoHY(OrderNo, NewBillTitle, ChargePaymentID, ChargePreID, "", DBID, "",0,"");
                    // As with channel 9, only an exact "SUCCESS" counts.
                    if (TaxRes.result == "SUCCESS")
                    {
                        try
                        {
                            for (int i = 0; i < strPaymentIDs.Length; i++)
                            {
                                if (PublicFuction.CNullToInt64(strPaymentIDs[i]) > 0) PaymentCorrect(strPaymentIDs[i], Remark, PublicFuction.CNullToStr(TaxRes.fp_hm), PublicFuction.CNullToStr(TaxRes.fp_dm), billType, IsRefunds, bankCardNumber, cnapsCode, payBankName, accountName, fileID);
                            }
                            if (ChargePreID.Length > 0)
                            {
                                string[] drPreIDs2 = ChargePreID.Split(',');
                                for (int i = 0; i < drPreIDs2.Length; i++)
                                {
                                    PrePaymentCorrect(drPreIDs2[i], Remark, billType, PublicFuction.CNullToStr(TaxRes.fp_hm), PublicFuction.CNullToStr(TaxRes.fp_dm), IsRefunds, bankCardNumber, cnapsCode, payBankName, accountName, fileID);
                                }
                            }

                            // The single url field fills both link slots.
                            UpdateCodeJPG(PublicFuction.CNullToStr(TaxRes.fp_hm), PublicFuction.CNullToStr(TaxRes.fp_dm), billType, "", PublicFuction.CNullToStr(TaxRes.url), PublicFuction.CNullToStr(TaxRes.url), BillTitle, NewBillTitle, OrderNo, OrderNo, "", "", DBID);
                        }
                        catch (Exception ex)
                        {
                            DoFailDzBillInfo(OrderNo, 0);
                            return2 = ex.Message;
                        }
                    }
                    else
                    {
                        // The rejection message is built from the response's msg and result.
                        return2 = TaxRes.msg + "[" + TaxRes.result + "]" + skMessage;
                    }
                }
                else if (dzfpType == 16)   //福建 华天金航
                {
                    Obtelix.ElecInvoice.InvoiceHTJH enHTJH = new Obtelix.ElecInvoice.InvoiceHTJH(BillNum, BillCode, CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount);
                    // Channel 16 passes reasonType as its last argument.
                    Obtelix.ElecInvoice.DZFPResponse TaxRes = enHTJH.PostDZFPBillInfoCxfServerKp(OrderNo, NewBillTitle, ChargePaymentID, ChargePreID, "", DBID, 1,"","",reasonType);
                    if (TaxRes.ReturnCode == 0)
                    {
                        // For company ID 262 only, OrderNo becomes the serial returned by the
                        // provider. Every later use, including DoFailDzBillInfo in either catch
                        // and UpdateCodeJPG, then uses that serial.
                        if(SystemCompany.Company.CompanyID==262)
                        {
                            OrderNo = TaxRes.FPQQLSH;
                        }

                        try
                        {
                            for (int i = 0; i < strPaymentIDs.Length; i++)
                            {
                                if (PublicFuction.CNullToInt64(strPaymentIDs[i]) > 0) PaymentCorrect(strPaymentIDs[i], Remark, PublicFuction.CNullToStr(TaxRes.BillNum), PublicFuction.CNullToStr(TaxRes.BillCode), PublicFuction.CNullToStr(TaxRes.BillType), IsRefunds, bankCardNumber, cnapsCode, payBankName, accountName, fileID);
                            }
                            if (ChargePreID.Length > 0)
                            {
                                string[] strPreIDs = ChargePreID.Split(',');
                                for (int i = 0; i < strPreIDs.Length; i++)
                                {
                                    PrePaymentCorrect(strPreIDs[i], Remark, PublicFuction.CNullToStr(TaxRes.BillType), PublicFuction.CNullToStr(TaxRes.BillNum), PublicFuction.CNullToStr(TaxRes.BillCode), IsRefunds, bankCardNumber, cnapsCode, payBankName, accountName, fileID);
                                }
                            }

                            UpdateCodeJPG(TaxRes.BillNum, TaxRes.BillCode, TaxRes.BillType, "", PublicFuction.CNullToStr(TaxRes.BillJPGUrl), PublicFuction.CNullToStr(TaxRes.BillPDFUrl), BillTitle, NewBillTitle, OrderNo, OrderNo, "", "", DBID);
                        }
                        catch (Exception ex)
                        {
                            DoFailDzBillInfo(OrderNo, 0);
                            return2 = ex.Message;
                        }
                    }
                    else
                    {
                        // The rejection message is built from ReturnMsg and ReturnCode.
                        return2 = TaxRes.ReturnMsg + "[" + TaxRes.ReturnCode + "]" + skMessage;
                    }
                }
                else if (dzfpType == 17)   //诺诺 企业电子发票
                {
                    Obtelix.ElecInvoice.InvoiceNuonuoEnterprise nuonuo = new Obtelix.ElecInvoice.InvoiceNuonuoEnterprise(BillNum, BillCode, CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount);
                    // Channel 17 passes 1 and an empty string after DBID.
                    Obtelix.ElecInvoice.NNQueryElectricKpResult TaxRes = nuonuo.PostDZFPBillInfoCxfServerKp(OrderNo, NewBillTitle, ChargePaymentID, ChargePreID, "", DBID, 1,"");

                    // Success needs code "E0000" and a non-empty first invoice number in the
                    // result list.
                    if (TaxRes.code == "E0000" && PublicFuction.CNullToStr(TaxRes.result[0].invoiceNo) != "")
                    {
                        try
                        {
                            for (int i = 0; i < strPaymentIDs.Length; i++)
                            {
                                // The shortest overloads pass an empty string as the last argument
                                // in place of the card number and bank fields.
                                if (PublicFuction.CNullToInt64(strPaymentIDs[i]) > 0) PaymentCorrect(strPaymentIDs[i], Remark, PublicFuction.CNullToStr(TaxRes.result[0].invoiceNo), PublicFuction.CNullToStr(TaxRes.result[0].invoiceCode), GetBillType(1), IsRefunds, "");
                            }
                            if (ChargePreID.Length > 0)
                            {
                                string[] strPreIDs = ChargePreID.Split(',');
                                for (int i = 0; i < strPreIDs.Length; i++)
                                {
                                    PrePaymentCorrect(strPreIDs[i], Remark, GetBillType(1), PublicFuction.CNullToStr(TaxRes.result[0].invoiceNo), PublicFuction.CNullToStr(TaxRes.result[0].invoiceCode), IsRefunds, "");
                                }
                            }

                            // The picture URL and PDF URL fill the two link slots separately.
                            UpdateCodeJPG(TaxRes.result[0].invoiceNo, TaxRes.result[0].invoiceCode, GetBillType(1), "", PublicFuction.CNullToStr(TaxRes.result[0].pictureUrl), PublicFuction.CNullToStr(TaxRes.result[0].pdfUrl), BillTitle, NewBillTitle, OrderNo, OrderNo, "", "", DBID);
                        }
                        catch (Exception ex)
                        {
                            DoFailDzBillInfo(OrderNo, 0);
                            return2 = ex.Message;
                        }
                    }
                    else
                    {
                        // Unlike channels 1 to 16, a rejection is thrown, so the outer catch
                        // records it with the real DBID. With an empty result list, the indexing
                        // itself throws and ends up in the same place.
                        throw new Exception(TaxRes.result[0].statusMsg + "[" + TaxRes.result[0].failCause + "]" + skMessage);
                    }
                }
                else if (dzfpType == 18)   //中数 数电发票
                {
                    // The GUID is formatted as 32 hex characters with the hyphens removed, and
                    // Substring keeps all 32 of them.
                    string backFlag = Guid.NewGuid().ToString().Replace("-", "").Substring(0, 32);
                    // OrderNo is padded to exactly 20 characters. For example, a 16-character
                    // serial gets the first 4 GUID characters appended, while a serial of 20
                    // characters or more is left unchanged.
                    if (OrderNo.Length < 20)
                    {
                        // The padded OrderNo is also the one that DoFailDzBillInfo and
                        // UpdateCodeJPG use later.
                        OrderNo += backFlag.Substring(0, 20 - OrderNo.Length);
                    }
                    Obtelix.ElecInvoice.InvoiceZS zhongshu = new Obtelix.ElecInvoice.InvoiceZS(BillNum, BillCode, CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount);
                    Obtelix.ElecInvoice.InvoiceZS.ZSQueryElectricKpResult TaxRes = zhongshu.PostDZFPBillInfoCxfServerKp(OrderNo, NewBillTitle, ChargePaymentID, ChargePreID, "", DBID, 1,"");

                    // Code "0" and a non-empty invoice number are both required. A null data part
                    // would throw into the outer catch.
                    if (TaxRes.code == "0" && PublicFuction.CNullToStr(TaxRes.data.invoiceNumber) != "")
                    {
                        try
                        {
                            for (int i = 0; i < strPaymentIDs.Length; i++)
                            {
                                if (PublicFuction.CNullToInt64(strPaymentIDs[i]) > 0) PaymentCorrect(strPaymentIDs[i], Remark, PublicFuction.CNullToStr(TaxRes.data.invoiceNumber), PublicFuction.CNullToStr(TaxRes.data.invoiceCode), GetBillType(1), IsRefunds, "");
                            }
                            if (ChargePreID.Length > 0)
                            {
                                string[] strPreIDs = ChargePreID.Split(',');
                                for (int i = 0; i < strPreIDs.Length; i++)
                                {
                                    PrePaymentCorrect(strPreIDs[i], Remark, GetBillType(1), PublicFuction.CNullToStr(TaxRes.data.invoiceNumber), PublicFuction.CNullToStr(TaxRes.data.invoiceCode), IsRefunds, "");
                                }
                            }

                            // The single PDF URL fills both link slots, and the padded OrderNo
                            // fills both serial slots.
                            UpdateCodeJPG(
                                TaxRes.data.invoiceNumber, 
                                TaxRes.data.invoiceCode, 
                                GetBillType(1), "",
                                PublicFuction.CNullToStr(TaxRes.data.PDFUrl), 
                                PublicFuction.CNullToStr(TaxRes.data.PDFUrl), 
                                BillTitle, NewBillTitle, OrderNo, OrderNo, "", "", DBID);
                        }
                        catch (Exception ex)
                        {
                            DoFailDzBillInfo(OrderNo, 0);
                            return2 = ex.Message;
                        }
                    }
                    else
                    {
                        // A rejection is thrown and handled by the outer catch, which records it
                        // with DBID.
                        throw new Exception(TaxRes.message + "[" + TaxRes.code + "]" + skMessage);
                    }
                }
                else if (dzfpType == 19)   //国信 省级平台
                {
                    Obtelix.ElecInvoice.InvoiceGX biling = new Obtelix.ElecInvoice.InvoiceGX(BillNum, BillCode, CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount);
                    // Channel 19 passes 1 and an empty string after DBID, like channels 17 and 18.
                    Obtelix.ElecInvoice.InvoiceGX.GXQueryElectricKpResult TaxRes = biling.PostDZFPBillInfoCxfServerKp(OrderNo, NewBillTitle, ChargePaymentID, ChargePreID, "", DBID, 1,"");

                    // Success needs code "0000" and a non-empty FP_HM.
                    if (TaxRes.code == "0000" && PublicFuction.CNullToStr(TaxRes.data.FP_HM) != "")
                    {
                        try
                        {
                            for (int i = 0; i < strPaymentIDs.Length; i++)
                            {
                                if (PublicFuction.CNullToInt64(strPaymentIDs[i]) > 0) PaymentCorrect(strPaymentIDs[i], Remark, PublicFuction.CNullToStr(TaxRes.data.FP_HM), PublicFuction.CNullToStr(TaxRes.data.FP_DM), GetBillType(1), IsRefunds, "");
                            }
                            if (ChargePreID.Length > 0)
                            {
                                string[] strPreIDs = ChargePreID.Split(',');
                                for (int i = 0; i < strPreIDs.Length; i++)
                                {
                                    PrePaymentCorrect(strPreIDs[i], Remark, GetBillType(1), PublicFuction.CNullToStr(TaxRes.data.FP_HM), PublicFuction.CNullToStr(TaxRes.data.FP_DM), IsRefunds, "");
                                }
                            }

                            UpdateCodeJPG(TaxRes.data.FP_HM, TaxRes.data.FP_DM, GetBillType(1), "", PublicFuction.CNullToStr(TaxRes.data.PDF_URL), PublicFuction.CNullToStr(TaxRes.data.PDF_URL), BillTitle, NewBillTitle, OrderNo, OrderNo, "", "", DBID);
                        }
                        catch (Exception ex)
                        {
                            DoFailDzBillInfo(OrderNo, 0);
                            return2 = ex.Message;
                        }
                    }
                    else
                    {
                        // A rejection is thrown, so the outer catch records the failure and
                        // returns this message.
                        throw new Exception(TaxRes.message + "[" + TaxRes.code + "]" + skMessage);
                    }
                }
                else if (dzfpType == 20)   //上海诺诺
                {
                    Obtelix.ElecInvoice.InvoiceNuonuoBillingNew nuonuo = new Obtelix.ElecInvoice.InvoiceNuonuoBillingNew(BillNum, BillCode, CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount);
                    // Channel 20 shares the response type and success rule of channel 17, with its
                    // own client class.
                    Obtelix.ElecInvoice.NNQueryElectricKpResult TaxRes = nuonuo.PostDZFPBillInfoCxfServerKp(OrderNo, NewBillTitle, ChargePaymentID, ChargePreID, "", DBID, 1,"");

                    if (TaxRes.code == "E0000" && PublicFuction.CNullToStr(TaxRes.result[0].invoiceNo) != "")
                    {
                        try
                        {
                            for (int i = 0; i < strPaymentIDs.Length; i++)
                            {
                                if (PublicFuction.CNullToInt64(strPaymentIDs[i]) > 0) PaymentCorrect(strPaymentIDs[i], Remark, PublicFuction.CNullToStr(TaxRes.result[0].invoiceNo), PublicFuction.CNullToStr(TaxRes.result[0].invoiceCode), GetBillType(1), IsRefunds, "");
                            }
                            if (ChargePreID.Length > 0)
                            {
                                string[] strPreIDs = ChargePreID.Split(',');
                                for (int i = 0; i < strPreIDs.Length; i++)
                                {
                                    PrePaymentCorrect(strPreIDs[i], Remark, GetBillType(1), PublicFuction.CNullToStr(TaxRes.result[0].invoiceNo), PublicFuction.CNullToStr(TaxRes.result[0].invoiceCode), IsRefunds, "");
                                }
                            }


                            UpdateCodeJPG(TaxRes.result[0].invoiceNo, TaxRes.result[0].invoiceCode, GetBillType(1), "", PublicFuction.CNullToStr(TaxRes.result[0].pictureUrl), PublicFuction.CNullToStr(TaxRes.result[0].pdfUrl), BillTitle, NewBillTitle, OrderNo, OrderNo, "", "", DBID);
                        }
                        catch (Exception ex)
                        {
                            DoFailDzBillInfo(OrderNo, 0);
                            return2 = ex.Message;
                        }
                    }
                    else
                    {
                        // With code "E0000" but no number, the first entry's status text and
                        // failure cause form the message. Any other code uses the response's
                        // describe text.
                        if (TaxRes.code == "E0000") {
                            throw new Exception(TaxRes.result[0].statusMsg + "[" + TaxRes.result[0].failCause + "]" + skMessage);
                        }
                        else {

                            throw new Exception(TaxRes.describe + skMessage);
                        }
                    }
                }
                else if (dzfpType == 21)   //华讯 航猫
                {

                    Obtelix.ElecInvoice.InvoiceHXBillingNew nuonuo = new Obtelix.ElecInvoice.InvoiceHXBillingNew(BillNum, BillCode, CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount);
                    // Channel 21 passes 1 and an empty string after DBID.
                    Obtelix.ElecInvoice.InvoiceHXBillingNew.HXQueryElectricKpResult TaxRes = nuonuo.PostDZFPBillInfoCxfServerKp(OrderNo, NewBillTitle, ChargePaymentID, ChargePreID, "", DBID, 1,"");

                    // Success needs code "200" and a non-empty first invoice number.
                    if (TaxRes.code == "200" && PublicFuction.CNullToStr(TaxRes.data[0].invoiceNumber) != "")
                    {
                        try
                        {
                            for (int i = 0; i < strPaymentIDs.Length; i++)
                            {
                                if (PublicFuction.CNullToInt64(strPaymentIDs[i]) > 0) PaymentCorrect(strPaymentIDs[i], Remark, PublicFuction.CNullToStr(TaxRes.data[0].invoiceNumber), PublicFuction.CNullToStr(TaxRes.data[0].invoiceCode), GetBillType(1), IsRefunds, "");
                            }
                            if (ChargePreID.Length > 0)
                            {
                                string[] strPreIDs = ChargePreID.Split(',');
                                for (int i = 0; i < strPreIDs.Length; i++)
                                {
                                    PrePaymentCorrect(strPreIDs[i], Remark, GetBillType(1), PublicFuction.CNullToStr(TaxRes.data[0].invoiceNumber), PublicFuction.CNullToStr(TaxRes.data[0].invoiceCode), IsRefunds, "");
                                }
                            }


                            UpdateCodeJPG(TaxRes.data[0].invoiceNumber, TaxRes.data[0].invoiceCode, GetBillType(1), "", PublicFuction.CNullToStr(TaxRes.data[0].pdfUrl), PublicFuction.CNullToStr(TaxRes.data[0].pdfUrl), BillTitle, NewBillTitle, OrderNo, OrderNo, "", "", DBID);
                        }
                        catch (Exception ex)
                        {
                            DoFailDzBillInfo(OrderNo, 0);
                            return2 = ex.Message;
                        }
                    }
                    else
                    {
                        // With code "200", status 0 means the invoice is still being issued, so
                        // the thrown message tells the user to collect it later from the
                        // pending-invoice query. Status 2 adds the provider's error message, and
                        // any other case uses the top-level message alone.
                        if (TaxRes.code == "200" && TaxRes.data[0].status==0)
                        {
                            throw new Exception(TaxRes.message + "[开票中，请确认税控中开具成功后再到待开票查询中获取]" + skMessage);
                        }
                        else if (TaxRes.code == "200" && TaxRes.data[0].status == 2)
                        {
                            throw new Exception(TaxRes.message + "[" + TaxRes.data[0].errorMessage + "]" + skMessage);
                        }
                        else {
                            throw new Exception(TaxRes.message + skMessage);
                        }
                    }
                }
                
            }
            catch (Exception ex)
            {
                // This catch records the failure with the real DBID, while the inner catch blocks
                // pass 0. Channel exceptions, thrown rejections and failures in UpdateRevPaid all
                // arrive here.
                DoFailDzBillInfo(OrderNo, DBID);
                return2 = ex.Message;
            }
            // The result is empty when every step succeeded. Otherwise it holds the last message
            // set by a rejection, a caught exception or the channel 3 sync check.
            return return2;
        }
    }
}
