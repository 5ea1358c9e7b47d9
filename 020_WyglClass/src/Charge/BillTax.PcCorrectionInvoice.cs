/*
 * Issues or reissues an invoice for a set of payment and advance-payment IDs and records the
 * result against those IDs. PostBillInfo checks each positive ID, settles a request serial
 * (Fpqqlsh) and may narrow the IDs through a refund offset. It then picks a provider mode, kpType,
 * from a system parameter, which the house tax setting can override, and sends one request through
 * the matching invoice client or through this class's own PostQDZFPBillInfo. On a usable reply it
 * writes the invoice number and code to each payment with PaymentCorrect and to each advance with
 * PrePaymentCorrect, and then stores the links with UpdateCodeJPG under the same serial. Recording
 * errors and provider messages come back as the returned string. The repeated-flow refusal is
 * thrown.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using COSystemLib;
using COSystemLib.Ado;
using COSystemLib.Base;
using Obtelix.BasicSettingClass;
using Obtelix.ElecInvoice;
using Newtonsoft.Json;
using WyglClass.BasicSetting;
using WyglClass.Publics;

namespace WyglClass.Charge
{
    /// <summary>
    /// 发票管理
    /// </summary>
    public partial class BillTax
    {
        /// <summary>
        /// 发票开票，PC版调用该方法
        /// </summary>
        /// <param name="BillNum">其他情况留空，错票重开时为之前发票号码</param>
        /// <param name="BillCode">其他情况留空，错票重开时为之前发票代码</param>
        /// <param name="BillTitle">发票抬头</param>
        /// <param name="Remark">备注</param>
        /// <param name="ChargePaymentID">收款ID，多个以英文逗号分割</param>
        /// <param name="ChargePreID">预收款ID，多个以英文逗号分割</param>
        /// <param name="NewBillTitle">发票内容</param>
        /// <param name="CustomerTaxCode">纳税人识别代码</param>
        /// <param name="CustomerAddressPhone">客户地址</param>
        /// <param name="CustomerBankAccount">客户开户行</param>
        /// <param name="IsRefunds">1为协议退款（北京特有）</param>
        /// <param name="bankCardNumber">退款卡号</param>
        /// <param name="CustomerID">客户ID</param>
        /// <returns></returns>
        public string PostBillInfo(string BillNum, string BillCode, string BillTitle,
           string Remark, string ChargePaymentID, string ChargePreID, string NewBillTitle, string CustomerTaxCode, string CustomerAddressPhone, string CustomerBankAccount,
           int IsRefunds, string bankCardNumber, long CustomerID, int isCharge, int DBID, int invType, string TZDBH,decimal RevPaid=0, string cnapsCode = "", string payBankName = "", string accountName = "",long fileID=0,string reasonType="", long UserID=0, long BillUsedID=0, string SquareTypeID = "")
        {
            // Both ID lists are split on commas with no trimming, so callers must pass plain
            // comma-joined IDs without spaces. Split is called directly on both strings, so
            // neither may be null.
            string[] zjArray = ChargePaymentID.Split(',');
            //检查收款最新启用的票据是否错票
            for (int i = 0; i < zjArray.Length; i++)
            {
                // Only elements that convert to a positive number are checked. For example,
                // "12,,0,35" calls CheckCorrect for "12" and "35" and skips the empty element and
                // the zero. Every check runs before any serial is created or any provider is
                // contacted.
                if (PublicFuction.CNullToInt64(zjArray[i]) > 0) this.CheckCorrect(zjArray[i], DBID);
            }

            // The advance-payment list gets the same comma split and positive-ID filter as the
            // payment list. It is checked with CheckPreCorrect instead of CheckCorrect.
            string[] yszjArray = ChargePreID.Split(',');
            //检查预收款最新启用的票据是否错票
            for (int i = 0; i < yszjArray.Length; i++)
            {
                // The check receives the same DBID as the payment checks, so both lists are
                // validated against the same database context before anything else happens.
                if (PublicFuction.CNullToInt64(yszjArray[i]) > 0) this.CheckPreCorrect(yszjArray[i], DBID);
            }

            // strReturn stays empty unless a branch below assigns the provider's or the recording
            // step's message to it. It is the method's single return value apart from the early
            // refund-offset return.
            string strReturn = "";
            ParameterList p = new ParameterList();
            DataTable dt = new DataTable();

            // A fresh serial is generated first because GetFpqqlshByBillNum takes it as a fallback
            // argument. The value it returns replaces this one, so every request and recording
            // call below uses whatever that lookup returns.
            string Fpqqlsh = GuidTo16String();

            // The electronic bill type is derived from DBID here only so that it can feed the
            // serial lookup on the next call.
            var dzType = this.GetDZBillType(DBID);

            //判断数据库是否存在流水
            Fpqqlsh = this.GetFpqqlshByBillNum(BillNum, BillCode, dzType, Fpqqlsh, DBID);

            // RevPaid defaults to 0, so ordinary calls skip the offset. Any positive amount
            // triggers UpdateRevPaid before the mode is chosen, so the house setting lookup below
            // already sees the narrowed IDs.
            if (RevPaid > 0)
            {
                // The refund offset can drop IDs from ChargePaymentID and ChargePreID. zjArray is
                // split again after the offset, so the payment loops below walk only the narrowed
                // payment IDs. The advance-payment loops re-split ChargePreID and see only the
                // narrowed list.
                var jeData = this.UpdateRevPaid(ChargePaymentID,ChargePreID, RevPaid,DBID);

                // The replacement IDs are read only from the first row. If no row comes back, the
                // original IDs stay in force.
                if (jeData.Rows.Count > 0)
                {
                    ChargePaymentID = PublicFuction.CNullToStr(jeData.Rows[0]["ChargePaymentID"]);
                    ChargePreID = PublicFuction.CNullToStr(jeData.Rows[0]["ChargePreID"]);
                    zjArray = ChargePaymentID.Split(',');
                }
                // This runs whether or not a row came back. If both lists are empty after the
                // offset, the method returns the text below before any provider is contacted, and
                // no serial is marked failed.
                if (ChargePaymentID.Length == 0 && ChargePreID.Length == 0)
                {
                    return "退款冲正金额不足";
                }
            }

            var s = new SystemParamValue();
            // kpType starts from the system parameter and can be overridden by the house tax
            // setting below. Its final value picks exactly one branch of the else-if chain further
            // down.
            var kpType = PublicFuction.CNullToInt(s.getParamValue("3035200605", "8"));
            //房屋的收款信息单开
            var houseInfo = new HouseTaxInfo();
            // The house setting is looked up from the payment IDs when any exist. Only when
            // ChargePaymentID is empty does it come from the advance-payment IDs through
            // GetHouseTaxSetting2.
            if (PublicFuction.CNullToStr(ChargePaymentID) == "")
            {
                houseInfo = this.GetHouseTaxSetting2(ChargePreID, 0);
            }
            else
            {
                houseInfo = this.GetHouseTaxSetting(ChargePaymentID, 0);
            }

            // dzfpType lets a house override the system-wide mode. For example, "14" sets kpType
            // to 14. An empty value or a non-numeric one such as "abc" leaves the system parameter
            // value unchanged.
            string typeId = houseInfo.dzfpType;
            if (!string.IsNullOrEmpty(typeId))
            {
                int typeIdResult = 0;
                if (int.TryParse(typeId, out typeIdResult))
                {
                    kpType = typeIdResult;
                }
            }
            // When this parameter is "1", a bill number that already has a recorded correction
            // flow is refused. The refusal is thrown rather than returned as a string, so callers
            // must handle it as an exception.
            var ifReaptInvoiceFlow = PublicFuction.CNullToStr(s.getParamValue("3035200605", "55"));

            if (ifReaptInvoiceFlow == "1")
            {
                // The check runs after any refund offset above has already been applied.
                var correctCheck = this.IsCorrectCheck(BillNum);//错票重开下，部分个旧客户manage要求发票号码只能开具一次发票流水

                if (correctCheck.Rows.Count > 0)
                {
                    throw new Exception("该发票已经发起过红冲申请禁止重复发起,请待开票查询查看已发起流水号!");
                }
            }
            // invType 129 bypasses every provider. The invoice details are passed in through
            // bankCardNumber instead of being issued here, and because this is the head of the
            // else-if chain, no kpType branch runs for it.
            if (invType == 129)
            {
                // bankCardNumber must hold at least three non-empty parts separated by '|',
                // because empty parts are removed before indexing. For example, "2|A123|xyz" gives
                // a bill type of 2, a number of "A123" and a QR value of "xyz". With fewer parts
                // the indexing throws outside any try block.
                var temp = bankCardNumber.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                var paperUrl = PublicFuction.CNullToStr(temp[1]);
                var elecQrCodeValue = PublicFuction.CNullToStr(temp[2]);
                var billType = PublicFuction.CNullToInt(temp[0]);
                // The second part is used as the invoice number in every recording call below,
                // with an empty invoice code. An empty second part returns the "number does not
                // exist" text instead.
                if (PublicFuction.CNullToStr(paperUrl) != "")
                {
                    try
                    {
                        // The bill type for recording comes from the first part of bankCardNumber,
                        // not from invType. The bank card text itself is not forwarded to
                        // PaymentCorrect in this branch; an empty string is passed instead.
                        for (int i = 0; i < zjArray.Length; i++)
                        {
                            if (PublicFuction.CNullToInt64(zjArray[i]) > 0) this.PaymentCorrect(zjArray[i], Remark, paperUrl, "", this.GetBillType(billType), IsRefunds, "", cnapsCode, payBankName, accountName, fileID);
                        }
                        // Advance-payment IDs are passed on without the positive-ID filter used
                        // for payments. Every split element is recorded, but only when the list is
                        // non-empty.
                        if (ChargePreID.Length > 0)
                        {
                            string[] yszjArr = ChargePreID.Split(',');
                            for (int i = 0; i < yszjArr.Length; i++)
                            {
                                this.PrePaymentCorrect(yszjArr[i], Remark, this.GetBillType(billType), paperUrl, "", IsRefunds, "", cnapsCode, payBankName, accountName, fileID);
                            }
                        }

                        // The QR value fills both link slots, the same slots that carry the image
                        // and PDF links in other branches. The serial is passed twice, as in most
                        // branches.
                        this.UpdateCodeJPG(paperUrl, "", this.GetBillType(billType), "", elecQrCodeValue, elecQrCodeValue, BillTitle, NewBillTitle, Fpqqlsh, Fpqqlsh,"","", DBID);
                    }
                    catch (Exception ex)
                    {
                        // The flow is marked failed and the error message is returned to the
                        // caller, so a recording failure is not reported as success.
                        this.DoFailDzBillInfo(Fpqqlsh);
                        strReturn = ex.Message;
                    }
                }
                else
                {
                    // No serial is marked failed on this path. Only the message is returned.
                    strReturn = "票据号码不存在";
                }
            }
            else if (kpType == 7 && invType >= 4)
            {
                //队形
                var paymentDxq = new Obtelix.ElecInvoice.InvoiceBaiWang(BillNum, BillCode, CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount);

                // The provider request sits outside the try block, so an exception thrown by the
                // client leaves PostBillInfo directly without marking the serial failed. The same
                // holds for every provider branch below.
                var dzData = paymentDxq.PostDZFPBillInfoBwDXQ(Fpqqlsh, BillTitle, ChargePaymentID, ChargePreID, "", 0, invType, "", "","");

                //baiwang
                if (PublicFuction.CNullToStr(dzData.invoiceNo) != "")
                {
                    try
                    {
                        // Recording order is the same in every successful branch: payments first,
                        // then advances, then UpdateCodeJPG. An exception at any step skips the
                        // rest and marks the serial failed.
                        for (int i = 0; i < zjArray.Length; i++)
                        {
                            if (PublicFuction.CNullToInt64(zjArray[i]) > 0) this.PaymentCorrect(zjArray[i], Remark, PublicFuction.CNullToStr(dzData.invoiceNo), PublicFuction.CNullToStr(dzData.invoiceCode), this.GetBillType(invType), IsRefunds, bankCardNumber, cnapsCode, payBankName, accountName, fileID);
                        }
                        if (ChargePreID.Length > 0)
                        {
                            string[] yszjArr = ChargePreID.Split(',');
                            for (int i = 0; i < yszjArr.Length; i++)
                            {
                                this.PrePaymentCorrect(yszjArr[i], Remark, this.GetBillType(invType), PublicFuction.CNullToStr(dzData.invoiceNo), PublicFuction.CNullToStr(dzData.invoiceCode), IsRefunds, bankCardNumber, cnapsCode, payBankName, accountName, fileID);
                            }
                        }
                        // For invType above 3 the reply's message field is stored in both link
                        // slots. For lower types the slots are left empty.
                        if (invType > 3)
                        {
                            this.UpdateCodeJPG(PublicFuction.CNullToStr(dzData.invoiceNo), PublicFuction.CNullToStr(dzData.invoiceCode), this.GetBillType(invType), "", PublicFuction.CNullToStr(dzData.message), PublicFuction.CNullToStr(dzData.message), BillTitle, NewBillTitle, Fpqqlsh, Fpqqlsh, "","", DBID);
                        }
                        else
                        {
                            this.UpdateCodeJPG(PublicFuction.CNullToStr(dzData.invoiceNo), PublicFuction.CNullToStr(dzData.invoiceCode), this.GetBillType(invType), "", "", "", BillTitle, NewBillTitle, Fpqqlsh, Fpqqlsh, "","", DBID);
                        }
                    }
                    catch (Exception ex)
                    {
                        this.DoFailDzBillInfo(Fpqqlsh);
                        strReturn = ex.Message;
                    }
                }
                else
                {
                    // When no invoice number comes back, the reply's method field becomes the
                    // returned text and the serial is left as it is.
                    strReturn = dzData.method;
                }
            }
            else if (kpType == 10)
            {
                var paymentDxq = new Obtelix.ElecInvoice.InvoiceBaiWang(BillNum, BillCode, CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount);

                // This branch calls PostDZFPBillInfoBw on the same client class as mode 7. That
                // call takes no trailing argument for the third empty string passed by mode 7, and
                // this branch is not limited by invType.
                var dzData = paymentDxq.PostDZFPBillInfoBw(Fpqqlsh, BillTitle, ChargePaymentID, ChargePreID, "", 0, invType, "", "");

                //baiwang
                if (PublicFuction.CNullToStr(dzData.invoiceNo) != "")
                {
                    try
                    {
                        for (int i = 0; i < zjArray.Length; i++)
                        {
                            if (PublicFuction.CNullToInt64(zjArray[i]) > 0) this.PaymentCorrect(zjArray[i], Remark, PublicFuction.CNullToStr(dzData.invoiceNo), PublicFuction.CNullToStr(dzData.invoiceCode), this.GetBillType(invType), IsRefunds, bankCardNumber, cnapsCode, payBankName, accountName, fileID);
                        }
                        if (ChargePreID.Length > 0)
                        {
                            string[] yszjArr = ChargePreID.Split(',');
                            for (int i = 0; i < yszjArr.Length; i++)
                            {
                                this.PrePaymentCorrect(yszjArr[i], Remark, this.GetBillType(invType), PublicFuction.CNullToStr(dzData.invoiceNo), PublicFuction.CNullToStr(dzData.invoiceCode), IsRefunds, bankCardNumber, cnapsCode, payBankName, accountName, fileID);
                            }
                        }
                        if (invType > 3)
                        {
                            this.UpdateCodeJPG(PublicFuction.CNullToStr(dzData.invoiceNo), PublicFuction.CNullToStr(dzData.invoiceCode), this.GetBillType(invType), "",PublicFuction.CNullToStr(dzData.message), PublicFuction.CNullToStr(dzData.message), BillTitle, NewBillTitle, Fpqqlsh, Fpqqlsh, "","", DBID);
                        }
                        else
                        {
                            this.UpdateCodeJPG(PublicFuction.CNullToStr(dzData.invoiceNo), PublicFuction.CNullToStr(dzData.invoiceCode), this.GetBillType(invType), "", "", "", BillTitle, NewBillTitle, Fpqqlsh, Fpqqlsh, "","", DBID);
                        }
                    }
                    catch (Exception ex)
                    {
                        this.DoFailDzBillInfo(Fpqqlsh);
                        strReturn = ex.Message;
                    }
                }
                else
                {
                    // The reply's method field is returned as the error text, as in mode 7, and
                    // the serial is not marked failed.
                    strReturn = dzData.method;
                }
            }
            // This continues the chain above. When invType is 129, only the paper branch runs and
            // no branch below is taken, so only one request is made.
            else if (kpType == 11)
            {
                var oSiDZFP = new InvoiceLeShui(BillNum, BillCode, CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount);
                // Success requires a non-null objects member as well as an invoice number. The
                // null test comes first, so a reply without objects falls to the msg branch
                // instead of throwing.
                var DZDate = oSiDZFP.PostBillInfoSL(Fpqqlsh, BillTitle, ChargePaymentID, ChargePreID, "", "", invType, 0);

                if (DZDate.objects != null && PublicFuction.CNullToStr(DZDate.objects.invNo) != "")
                {
                    try
                    {
                        for (int i = 0; i < zjArray.Length; i++)
                        {
                            if (PublicFuction.CNullToInt64(zjArray[i]) > 0) this.PaymentCorrect(zjArray[i], Remark, PublicFuction.CNullToStr(DZDate.objects.invNo), PublicFuction.CNullToStr(DZDate.objects.invCode), this.GetBillType(invType), IsRefunds, bankCardNumber, cnapsCode, payBankName, accountName, fileID);
                        }
                        if (ChargePreID.Length > 0)
                        {
                            string[] yszjArr = ChargePreID.Split(',');
                            for (int i = 0; i < yszjArr.Length; i++)
                            {
                                this.PrePaymentCorrect(yszjArr[i], Remark, this.GetBillType(invType), PublicFuction.CNullToStr(DZDate.objects.invNo), PublicFuction.CNullToStr(DZDate.objects.invCode), IsRefunds, bankCardNumber, cnapsCode, payBankName, accountName, fileID);
                            }
                        }
                        // This branch stores the provider's billGuid in the first serial slot and
                        // the local Fpqqlsh in the second; every other branch passes Fpqqlsh in
                        // both. No links are stored.
                        this.UpdateCodeJPG(PublicFuction.CNullToStr(DZDate.objects.invNo), PublicFuction.CNullToStr(DZDate.objects.invCode), this.GetBillType(invType), "", "", "", BillTitle, NewBillTitle, PublicFuction.CNullToStr(DZDate.objects.billGuid), Fpqqlsh, "","", DBID);
                    }
                    catch (Exception ex)
                    {
                        this.DoFailDzBillInfo(Fpqqlsh);
                        strReturn = ex.Message;
                    }
                }
                else
                {
                    // The reply's msg becomes the returned text. The serial stays unmarked.
                    strReturn = DZDate.msg;
                }
            }
            else if (kpType == 12)
            {
                var oTorvoMexFP = new InvoiceTorvomex(BillNum, BillCode, CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount);
                // The change-notice number TZDBH and reasonType are forwarded to this provider,
                // which is needed for red-letter reissues that refer to an earlier notice.
                var DZDate = oTorvoMexFP.PostBillInfoSL(Fpqqlsh, BillTitle, ChargePaymentID, ChargePreID, "", invType, 0, TZDBH, "",reasonType, "");

                // Success needs both a zero ReturnCode and a non-empty BillNum. A zero code with
                // an empty number still takes the ReturnMsg path.
                if (DZDate.ReturnCode == 0 && PublicFuction.CNullToStr(DZDate.BillNum) != "")
                {
                    try
                    {
                        for (int i = 0; i < zjArray.Length; i++)
                        {
                            if (PublicFuction.CNullToInt64(zjArray[i]) > 0) this.PaymentCorrect(zjArray[i], Remark, PublicFuction.CNullToStr(DZDate.BillNum), PublicFuction.CNullToStr(DZDate.BillCode), this.GetBillType(invType), IsRefunds, bankCardNumber, cnapsCode, payBankName, accountName, fileID);
                        }
                        if (ChargePreID.Length > 0)
                        {
                            string[] yszjArr = ChargePreID.Split(',');
                            for (int i = 0; i < yszjArr.Length; i++)
                            {
                                this.PrePaymentCorrect(yszjArr[i], Remark, this.GetBillType(invType), PublicFuction.CNullToStr(DZDate.BillNum), PublicFuction.CNullToStr(DZDate.BillCode), IsRefunds, bankCardNumber, cnapsCode, payBankName, accountName, fileID);
                            }
                        }
                        if (invType > 3)
                        {
                            // When invType is above 3, the provider's PDF link fills both link
                            // slots.
                            UpdateCodeJPG(PublicFuction.CNullToStr(DZDate.BillNum), PublicFuction.CNullToStr(DZDate.BillCode), this.GetBillType(invType), "", PublicFuction.CNullToStr(DZDate.BillPDFUrl), PublicFuction.CNullToStr(DZDate.BillPDFUrl), BillTitle, NewBillTitle, Fpqqlsh, Fpqqlsh, "","", DBID);
                        }
                        else
                        {
                            UpdateCodeJPG(PublicFuction.CNullToStr(DZDate.BillNum), PublicFuction.CNullToStr(DZDate.BillCode), this.GetBillType(invType), "", "", "", BillTitle, NewBillTitle, Fpqqlsh, Fpqqlsh, "","", DBID);
                        }
                    }
                    catch (Exception ex)
                    {
                        if (DZDate.ReturnCode != 9991 && DZDate.ReturnCode != 9992)
                        {
                            this.DoFailDzBillInfo(Fpqqlsh);
                        }
                        strReturn = ex.Message;
                    }
                }
                else
                {
                    // ReturnMsg is returned, and the serial is left unmarked so that a later call
                    // can look it up again.
                    strReturn = DZDate.ReturnMsg;
                }
            }
            else if (kpType == 13)
            {
                var orderDzfp = new InvoiceNuonuo(BillNum, BillCode, CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount);
                // Unlike the modes above, DBID is forwarded to the provider call itself, not only
                // to UpdateCodeJPG.
                var csx = orderDzfp.PostDZFPBillInfoCxfServerKp(Fpqqlsh, BillTitle, ChargePaymentID, ChargePreID, "", DBID, invType, "", "");

                // The result must be exactly "success". The first list entry is read only after
                // that test passes, because the && stops early when the result differs.
                if (csx.result == "success" && PublicFuction.CNullToStr(csx.list[0].c_fphm) != "")
                {
                    try
                    {
                        for (int i = 0; i < zjArray.Length; i++)
                        {
                            if (PublicFuction.CNullToInt64(zjArray[i]) > 0) this.PaymentCorrect(zjArray[i], Remark, PublicFuction.CNullToStr(csx.list[0].c_fphm), PublicFuction.CNullToStr(csx.list[0].c_fpdm), this.GetBillType(invType), IsRefunds, bankCardNumber, cnapsCode, payBankName, accountName, fileID);
                        }
                        if (ChargePreID.Length > 0)
                        {
                            string[] yszjArr = ChargePreID.Split(',');
                            for (int i = 0; i < yszjArr.Length; i++)
                            {
                                this.PrePaymentCorrect(yszjArr[i], Remark, this.GetBillType(invType), PublicFuction.CNullToStr(csx.list[0].c_fphm), PublicFuction.CNullToStr(csx.list[0].c_fpdm), IsRefunds, bankCardNumber, cnapsCode, payBankName, accountName, fileID);
                            }
                        }
                        // This is the one branch that stores distinct links from a single reply:
                        // c_jpg_url goes in the first link slot and c_url in the second.
                        this.UpdateCodeJPG(PublicFuction.CNullToStr(csx.list[0].c_fphm), PublicFuction.CNullToStr(csx.list[0].c_fpdm), this.GetBillType(invType), "", PublicFuction.CNullToStr(csx.list[0].c_jpg_url), PublicFuction.CNullToStr(csx.list[0].c_url), BillTitle, NewBillTitle, Fpqqlsh, Fpqqlsh, "", "", DBID);
                    }
                    catch (Exception ex)
                    {
                        this.DoFailDzBillInfo(Fpqqlsh);
                        strReturn = ex.Message;
                    }
                }
                else
                {
                    // The result word itself is returned as the error text, so callers see the
                    // provider's status value rather than a longer description.
                    strReturn = csx.result;
                }
            }
            else if (kpType == 14)
            {
                var model = new InvoiceBaiWangTong(BillNum, BillCode, CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount, TZDBH);
                // TZDBH goes into the client's constructor here rather than into the request call,
                // and reasonType is forwarded as the last argument.
                var dzData = model.PostDZFPBillInfoCxfServerKp(Fpqqlsh, BillTitle, ChargePaymentID, ChargePreID, "", DBID, invType, "", reasonType);

                // As with mode 12, both a zero ReturnCode and a non-empty BillNum are required
                // before anything is recorded.
                if (dzData.ReturnCode == 0 && PublicFuction.CNullToStr(dzData.BillNum) != "")
                {
                    try
                    {
                        for (int i = 0; i < zjArray.Length; i++)
                        {
                            // The number and code are passed through without CNullToStr, unlike in
                            // modes 7 to 13.
                            if (PublicFuction.CNullToInt64(zjArray[i]) > 0) this.PaymentCorrect(zjArray[i], Remark, dzData.BillNum, dzData.BillCode, this.GetBillType(invType), IsRefunds, bankCardNumber, cnapsCode, payBankName, accountName, fileID);
                        }
                        if (ChargePreID.Length > 0)
                        {
                            string[] yszjArr = ChargePreID.Split(',');
                            for (int i = 0; i < yszjArr.Length; i++)
                            {
                                this.PrePaymentCorrect(yszjArr[i], Remark, this.GetBillType(invType), dzData.BillNum, dzData.BillCode, IsRefunds, bankCardNumber, cnapsCode, payBankName, accountName, fileID);
                            }
                        }
                        // Separate JPG and PDF links from the reply fill the two link slots.
                        this.UpdateCodeJPG(dzData.BillNum, dzData.BillCode, this.GetBillType(invType), "", dzData.BillJPGUrl, dzData.BillPDFUrl, BillTitle, NewBillTitle, Fpqqlsh, Fpqqlsh, "", "", DBID);
                    }
                    catch (Exception ex)
                    {
                        this.DoFailDzBillInfo(Fpqqlsh);
                        strReturn = ex.Message;
                    }
                }
                else
                {
                    strReturn = dzData.ReturnMsg;
                }
            }
            else if (kpType == 15)
            {
                var dztb = new InvoiceJSBW(BillNum, BillCode, CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount);

                // DBID and TZDBH are both forwarded, and invType sits in a different position than
                // in the other clients' calls.
                var dzData = dztb.PostDZFPBillInfoHY(Fpqqlsh, BillTitle, ChargePaymentID, ChargePreID, "", DBID, "", invType, TZDBH);

                // The comparison with "SUCCESS" is exact and case-sensitive, so a lowercase
                // "success" from this provider counts as a failure.
                if (dzData.result == "SUCCESS" && PublicFuction.CNullToStr(dzData.fp_hm) != "")
                {
                    try
                    {
                        for (int i = 0; i < zjArray.Length; i++)
                        {
                            // The shorter PaymentCorrect overload is used here, so the bank card,
                            // bank details and fileID are not recorded for this mode.
                            if (PublicFuction.CNullToInt64(zjArray[i]) > 0) this.PaymentCorrect(zjArray[i], Remark, dzData.fp_hm, dzData.fp_dm, this.GetBillType(invType), IsRefunds, "");
                        }
                        if (ChargePreID.Length > 0)
                        {
                            string[] yszjArr = ChargePreID.Split(',');
                            for (int i = 0; i < yszjArr.Length; i++)
                            {
                                this.PrePaymentCorrect(yszjArr[i], Remark, this.GetBillType(invType), dzData.fp_hm, dzData.fp_dm, IsRefunds, "");
                            }
                        }
                        this.UpdateCodeJPG(dzData.fp_hm, dzData.fp_dm, this.GetBillType(invType), "", PublicFuction.CNullToStr(dzData.url), PublicFuction.CNullToStr(dzData.url), BillTitle, NewBillTitle, Fpqqlsh, Fpqqlsh, "", "", DBID);
                    }
                    catch (Exception ex)
                    {
                        this.DoFailDzBillInfo(Fpqqlsh);
                        strReturn = ex.Message;
                    }
                }
                else
                {
                    // This is the only failure path that marks the serial failed when the provider
                    // returns no invoice number. A retry therefore does not find the serial as
                    // pending.
                    this.DoFailDzBillInfo(Fpqqlsh);
                    strReturn = dzData.msg;
                }
            }
            else if (kpType == 16)
            {
                // CheckQDDzTaxType is a class member read here and by modes 20 and 21. This client
                // receives it in its constructor.
                var dztb = new InvoiceHTJH(BillNum, BillCode, CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount, CheckQDDzTaxType);

                Obtelix.ElecInvoice.DZFPResponse dzData = new Obtelix.ElecInvoice.DZFPResponse();
                // invType 3 and below uses the standard issuing call. Higher types go through
                // PostQDZFPBillInfo, which takes extra arguments, including TZDBH in a different
                // position.
                if (invType <= 3)
                {
                    dzData = dztb.PostDZFPBillInfoCxfServerKp(Fpqqlsh, BillTitle, ChargePaymentID, ChargePreID, "", DBID, invType, TZDBH, "", "");

                }
                else
                {
                    dzData = dztb.PostQDZFPBillInfo(Fpqqlsh, BillTitle, ChargePaymentID, ChargePreID, "", DBID, 0, invType, "", TZDBH, "", 0, "");
                }
                // Both request paths return the same response type, so a single success test
                // covers them.
                if (dzData.ReturnCode == 0 && PublicFuction.CNullToStr(dzData.BillNum) != "")
                {

                    //航天信息兼XX征收局定制这家企业开票均使用了自己流水
                    if (SystemCompany.Company.CompanyID == 262)
                    {
                        // For this company the provider's own serial replaces the local one before
                        // recording. UpdateCodeJPG and DoFailDzBillInfo in the catch block then
                        // both use the provider's serial.
                        Fpqqlsh = dzData.FPQQLSH;
                    }

                    try
                    {
                        for (int i = 0; i < zjArray.Length; i++)
                        {
                            if (PublicFuction.CNullToInt64(zjArray[i]) > 0) this.PaymentCorrect(zjArray[i], Remark, dzData.BillNum, dzData.BillCode, this.GetBillType(invType), IsRefunds, bankCardNumber, cnapsCode, payBankName, accountName, fileID);
                        }
                        if (ChargePreID.Length > 0)
                        {
                            string[] yszjArr = ChargePreID.Split(',');
                            for (int i = 0; i < yszjArr.Length; i++)
                            {
                                this.PrePaymentCorrect(yszjArr[i], Remark, this.GetBillType(invType), dzData.BillNum, dzData.BillCode, IsRefunds, bankCardNumber, cnapsCode, payBankName, accountName, fileID);
                            }
                        }
                        // Separate JPG and PDF links from the reply are stored, as in mode 14.
                        this.UpdateCodeJPG(dzData.BillNum, dzData.BillCode, this.GetBillType(invType), "", dzData.BillJPGUrl, dzData.BillPDFUrl, BillTitle, NewBillTitle, Fpqqlsh, Fpqqlsh, "", "", DBID);
                    }
                    catch (Exception ex)
                    {
                        this.DoFailDzBillInfo(Fpqqlsh);
                        strReturn = ex.Message;
                    }
                }
                else
                {
                    strReturn = dzData.ReturnMsg;
                }
            }
            else if (kpType == 17) // 贵州御券
            {
                var dztb = new InvoiceNuonuoEnterprise(BillNum, BillCode, CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount);

                // TZDBH is forwarded, but reasonType is not.
                var dzData = dztb.PostDZFPBillInfoCxfServerKp(Fpqqlsh, BillTitle, ChargePaymentID, ChargePreID, "", DBID, invType, TZDBH);

                // The invoice number, code and links all come from result[0]. The failure branch
                // reads result[0].statusMsg for the message only when the code is "E0000".
                if (dzData.code == "E0000" && PublicFuction.CNullToStr(dzData.result[0].invoiceNo) != "")
                {
                    try
                    {
                        for (int i = 0; i < zjArray.Length; i++)
                        {
                            // The short overloads are used for both payments and advances in this
                            // branch, so no bank details or fileID are recorded.
                            if (PublicFuction.CNullToInt64(zjArray[i]) > 0) this.PaymentCorrect(zjArray[i], Remark, dzData.result[0].invoiceNo, dzData.result[0].invoiceCode, this.GetBillType(invType), IsRefunds, "");
                        }
                        if (ChargePreID.Length > 0)
                        {
                            string[] yszjArr = ChargePreID.Split(',');
                            for (int i = 0; i < yszjArr.Length; i++)
                            {
                                this.PrePaymentCorrect(yszjArr[i], Remark, this.GetBillType(invType), dzData.result[0].invoiceNo, dzData.result[0].invoiceCode, IsRefunds, "");
                            }
                        }
                        // The picture link and the PDF link from the first result fill the two
                        // link slots.
                        this.UpdateCodeJPG(dzData.result[0].invoiceNo, dzData.result[0].invoiceCode, this.GetBillType(invType), "", dzData.result[0].pictureUrl, dzData.result[0].pdfUrl, BillTitle, NewBillTitle, Fpqqlsh, Fpqqlsh, "", "", DBID);
                    }
                    catch (Exception ex)
                    {
                        this.DoFailDzBillInfo(Fpqqlsh);
                        strReturn = ex.Message;
                    }
                }
                else
                {
                    strReturn = dzData.code == "E0000" ? dzData.result[0].statusMsg : dzData.describe;
                }
            }
            else if (kpType == 18)// 众赏科技
            {
                // NewGuid without dashes is 32 hex characters, so Substring(0, 32) keeps all of
                // them and the padding below always has enough characters.
                var uid = System.Guid.NewGuid().ToString().Replace("-", "").Substring(0, 32);
                // Serials shorter than 20 characters are padded to exactly 20. For example, a
                // 16-character serial gets the first 4 GUID characters appended, and an empty one
                // becomes 20 GUID characters. Serials of 20 or more characters are left as they
                // are.
                if (Fpqqlsh.Length < 20)
                {
                    // The padded serial replaces Fpqqlsh for the rest of the call, so the request,
                    // UpdateCodeJPG and DoFailDzBillInfo all see the same 20-character value
                    // rather than the looked-up one.
                    Fpqqlsh += uid.Substring(0, 20 - Fpqqlsh.Length);
                }
                var dztb = new InvoiceZS(BillNum, BillCode, CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount);

                var dzData = dztb.PostDZFPBillInfoCxfServerKp(Fpqqlsh, BillTitle, ChargePaymentID, ChargePreID, "", DBID, invType, TZDBH); ;

                // The success code is the string "0". The data member is read only after the code
                // matches.
                if (dzData.code == "0" && PublicFuction.CNullToStr(dzData.data.invoiceNumber) != "")
                {
                    try
                    {
                        for (int i = 0; i < zjArray.Length; i++)
                        {
                            if (PublicFuction.CNullToInt64(zjArray[i]) > 0) this.PaymentCorrect(zjArray[i], Remark, dzData.data.invoiceNumber, dzData.data.invoiceCode, this.GetBillType(invType), IsRefunds, "");
                        }
                        if (ChargePreID.Length > 0)
                        {
                            string[] yszjArr = ChargePreID.Split(',');
                            for (int i = 0; i < yszjArr.Length; i++)
                            {
                                this.PrePaymentCorrect(yszjArr[i], Remark, this.GetBillType(invType), dzData.data.invoiceNumber, dzData.data.invoiceCode, IsRefunds, "");
                            }
                        }
                        // The reply's PDFUrl fills both link slots.
                        this.UpdateCodeJPG(dzData.data.invoiceNumber, dzData.data.invoiceCode, this.GetBillType(invType), "", dzData.data.PDFUrl, dzData.data.PDFUrl, BillTitle, NewBillTitle, Fpqqlsh, Fpqqlsh, "", "", DBID);
                    }
                    catch (Exception ex)
                    {
                        this.DoFailDzBillInfo(Fpqqlsh);
                        strReturn = ex.Message;
                    }
                }
                else
                {
                    // The reply's message field is returned, and the serial is left unmarked.
                    strReturn = dzData.message;
                }
            }
            else if (kpType == 19)
            {
                var dztb = new InvoiceGX(BillNum, BillCode, CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount);

                // The call shape matches mode 18, with DBID, invType and TZDBH forwarded.
                var dzData = dztb.PostDZFPBillInfoCxfServerKp(Fpqqlsh, BillTitle, ChargePaymentID, ChargePreID, "", DBID, invType, TZDBH); ;

                // The code must be exactly "0000" and FP_HM must be non-empty. FP_DM is then used
                // as the invoice code.
                if (dzData.code == "0000" && PublicFuction.CNullToStr(dzData.data.FP_HM) != "")
                {
                    try
                    {
                        for (int i = 0; i < zjArray.Length; i++)
                        {
                            if (PublicFuction.CNullToInt64(zjArray[i]) > 0) this.PaymentCorrect(zjArray[i], Remark, dzData.data.FP_HM, dzData.data.FP_DM, this.GetBillType(invType), IsRefunds, "");
                        }
                        if (ChargePreID.Length > 0)
                        {
                            string[] yszjArr = ChargePreID.Split(',');
                            for (int i = 0; i < yszjArr.Length; i++)
                            {
                                this.PrePaymentCorrect(yszjArr[i], Remark, this.GetBillType(invType), dzData.data.FP_HM, dzData.data.FP_DM, IsRefunds, "");
                            }
                        }
                        // PDF_URL fills both link slots.
                        this.UpdateCodeJPG(dzData.data.FP_HM, dzData.data.FP_DM, this.GetBillType(invType), "", dzData.data.PDF_URL, dzData.data.PDF_URL, BillTitle, NewBillTitle, Fpqqlsh, Fpqqlsh, "", "", DBID);
                    }
                    catch (Exception ex)
                    {
                        this.DoFailDzBillInfo(Fpqqlsh);
                        strReturn = ex.Message;
                    }
                }
                else
                {
                    strReturn = dzData.message;
                }
            }
            else if (kpType == 1)
            { //电子发票系统
                ReturnCode xx = new ReturnCode();
                // This mode uses this class's own PostQDZFPBillInfo instead of a client object,
                // and it is the only branch that sends NewBillTitle rather than BillTitle as the
                // request title.
                var DZDate = PostQDZFPBillInfo(Fpqqlsh, NewBillTitle, ChargePaymentID, ChargePreID, "", "", invType, TZDBH);

                // Only ReturnCode is tested here; there is no check for a non-empty BillNum as in
                // modes 12, 14 and 16.
                if (DZDate.ReturnCode == 0)
                {
                    try
                    {
                        //退款。参数
                        if (UserID > 0 && BillUsedID > 0)
                        {
                            // When both UserID and BillUsedID are positive, one stored procedure
                            // call replaces the per-ID PaymentCorrect and PrePaymentCorrect loops.
                            // The comma-separated ID lists are not sent to it, and the row is
                            // identified by BillUsedID.
                            ParameterList pL = new ParameterList();
                            pL.addParameter("@RowID", SqlDbType.BigInt, 0, BillUsedID);
                            // The VarChar lengths set the limits the parameters are declared with:
                            // 80 for the remark, 20 for bill type and number, 50 for code and 1000
                            // for the card text.
                            pL.addParameter("@Remark", SqlDbType.VarChar, 80, Remark);
                            pL.addParameter("@BillType", SqlDbType.VarChar, 20, PublicFuction.CNullToStr(DZDate.BillType));
                            pL.addParameter("@BillNum", SqlDbType.VarChar, 20, PublicFuction.CNullToStr(DZDate.BillNum));
                            pL.addParameter("@BillCode", SqlDbType.VarChar, 50, PublicFuction.CNullToStr(DZDate.BillCode));
                            pL.addParameter("@UserID",SqlDbType.Int ,0, UserID);
                            pL.addParameter("@IsRefunds", SqlDbType.Int, 0, PublicFuction.CNullToInt(IsRefunds));
                            // All spaces are removed from the card text before it is sent, so
                            // "6222 0000 1111" is stored as "622200001111". On this path the card
                            // number reaches the database; the loop path below passes an empty
                            // string.
                            pL.addParameter("@BankCardNumber", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(bankCardNumber.Replace(" ", "")));
                            // The serial is passed as the order number, which ties the batch
                            // correction to the same serial that UpdateCodeJPG records below.
                            pL.addParameter("@OrderNo", SqlDbType.VarChar, 100, Fpqqlsh);

                            // The procedure runs inside the try block, so a database error marks
                            // the serial failed and its message is returned like any other
                            // recording failure.
                            DataSource.RunProc("Charge_Calc_BatchCorrect", pL);
                        }
                        else
                        {
                            for (int i = 0; i < zjArray.Length; i++)
                            {
                                // The long overload is used here so that SquareTypeID can be
                                // passed. The bank fields are given empty or zero values.
                                if (PublicFuction.CNullToInt64(zjArray[i]) > 0) this.PaymentCorrect(zjArray[i], Remark, DZDate.BillNum, DZDate.BillCode, GetBillType(invType), IsRefunds, "", 0,0,0,"","","",0, PublicFuction.CNullToStr(SquareTypeID));
                            }
                            if (ChargePreID.Length > 0)
                            {
                                string[] yszjArr = ChargePreID.Split(',');
                                for (int i = 0; i < yszjArr.Length; i++)
                                {
                                    this.PrePaymentCorrect(yszjArr[i], Remark, GetBillType(invType), DZDate.BillNum, DZDate.BillCode, IsRefunds, "", 0, 0, 0, "", "", "", 0, PublicFuction.CNullToStr(SquareTypeID));
                                }
                            }
                        }

                        // The PDF link fills both link slots, whichever of the two recording paths
                        // ran.
                        this.UpdateCodeJPG(DZDate.BillNum, DZDate.BillCode, this.GetBillType(invType), "", DZDate.BillPDFUrl, DZDate.BillPDFUrl, BillTitle, NewBillTitle, Fpqqlsh, Fpqqlsh, "", "", DBID);
                    }
                    catch (Exception ex)
                    {
                        this.DoFailDzBillInfo(Fpqqlsh);
                        strReturn = ex.Message;
                    }
                }
                else
                {
                    strReturn = DZDate.ReturnMsg;
                }
            }
            else if (kpType == 20 && CheckQDDzTaxType==0) // 贵州御券票捷
            {
                var dztb = new InvoiceNuonuoBillingNew(BillNum, BillCode, CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount);

                // This is the normal issuing path for mode 20, used when CheckQDDzTaxType is 0.
                // The branch below handles positive values.
                var dzData = dztb.PostDZFPBillInfoCxfServerKp(Fpqqlsh, BillTitle, ChargePaymentID, ChargePreID, "", DBID,0, invType, "", TZDBH, "", "", "");

                // The test has the same shape as in mode 17: code "E0000" and a non-empty invoice
                // number in the first result.
                if (dzData.code == "E0000" && PublicFuction.CNullToStr(dzData.result[0].invoiceNo) != "")
                {
                    try
                    {
                        for (int i = 0; i < zjArray.Length; i++)
                        {
                            // UserID is passed to PaymentCorrect as the last argument in this mode
                            // and the next one. The advance loop uses the short overload without
                            // it.
                            if (PublicFuction.CNullToInt64(zjArray[i]) > 0) this.PaymentCorrect(zjArray[i], Remark, dzData.result[0].invoiceNo, dzData.result[0].invoiceCode, this.GetBillType(invType), IsRefunds, "",0,0,0,"","","",0,"", UserID);
                        }
                        if (ChargePreID.Length > 0)
                        {
                            string[] yszjArr = ChargePreID.Split(',');
                            for (int i = 0; i < yszjArr.Length; i++)
                            {
                                this.PrePaymentCorrect(yszjArr[i], Remark, this.GetBillType(invType), dzData.result[0].invoiceNo, dzData.result[0].invoiceCode, IsRefunds, "");
                            }
                        }
                        // Only pdfUrl is stored, in both link slots, unlike mode 17, which also
                        // stores pictureUrl.
                        this.UpdateCodeJPG(dzData.result[0].invoiceNo, dzData.result[0].invoiceCode, this.GetBillType(invType), "", dzData.result[0].pdfUrl, dzData.result[0].pdfUrl, BillTitle, NewBillTitle, Fpqqlsh, Fpqqlsh, "", "", DBID);
                    }
                    catch (Exception ex)
                    {
                        this.DoFailDzBillInfo(Fpqqlsh);
                        strReturn = ex.Message;
                    }
                }
                else
                {
                    // Only describe is returned. The statusMsg fallback used in mode 17 is not
                    // used here.
                    strReturn = dzData.describe;
                }
            }
            else if (kpType == 20 && CheckQDDzTaxType>0)  //贵州御券  票加捷开红票
            {
                var dztb = new InvoiceNuonuoBillingNew(BillNum, BillCode, CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount);

                // With a positive CheckQDDzTaxType, mode 20 issues a red invoice through
                // FastInvoiceRed on the same client class. TZDBH and the trailing text arguments
                // are not passed.
                var dzData = dztb.FastInvoiceRed(Fpqqlsh, BillTitle, ChargePaymentID, ChargePreID, "", DBID,0, invType);

                if (dzData.code == "E0000" && PublicFuction.CNullToStr(dzData.result[0].invoiceNo) != "")
                {
                    try
                    {
                        for (int i = 0; i < zjArray.Length; i++)
                        {
                            // Recording follows the same pattern as the normal mode 20 branch,
                            // including UserID on payments only.
                            if (PublicFuction.CNullToInt64(zjArray[i]) > 0) this.PaymentCorrect(zjArray[i], Remark, dzData.result[0].invoiceNo, dzData.result[0].invoiceCode, this.GetBillType(invType), IsRefunds, "", 0, 0, 0, "","","",0,"", UserID);
                        }
                        if (ChargePreID.Length > 0)
                        {
                            string[] yszjArr = ChargePreID.Split(',');
                            for (int i = 0; i < yszjArr.Length; i++)
                            {
                                this.PrePaymentCorrect(yszjArr[i], Remark, this.GetBillType(invType), dzData.result[0].invoiceNo, dzData.result[0].invoiceCode, IsRefunds, "");
                            }
                        }
                        this.UpdateCodeJPG(dzData.result[0].invoiceNo, dzData.result[0].invoiceCode, this.GetBillType(invType), "", dzData.result[0].pdfUrl, dzData.result[0].pdfUrl, BillTitle, NewBillTitle, Fpqqlsh, Fpqqlsh, "", "", DBID);
                    }
                    catch (Exception ex)
                    {
                        this.DoFailDzBillInfo(Fpqqlsh);
                        strReturn = ex.Message;
                    }
                }
                else
                {
                    // The failure text comes from describe, as in the normal mode 20 branch.
                    strReturn = dzData.describe;
                }
            }

            else if (kpType == 21 && CheckQDDzTaxType == 0) // 赣州华兴票捷
            {
                var dztb = new InvoiceHXBillingNew(BillNum, BillCode, CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount);

                // This is the normal issuing path for mode 21, used when CheckQDDzTaxType is 0.
                // TZDBH is forwarded, and a trailing 0 is passed in place of the text arguments
                // used by mode 20.
                var dzData = dztb.PostDZFPBillInfoCxfServerKp(Fpqqlsh, BillTitle, ChargePaymentID, ChargePreID, "", DBID,  0, invType, "", TZDBH, "","",0);

                // Success here is the code string "200" together with a non-empty invoiceNumber in
                // the first data entry.
                if (dzData.code == "200" && PublicFuction.CNullToStr(dzData.data[0].invoiceNumber) != "")
                {
                    try
                    {
                        for (int i = 0; i < zjArray.Length; i++)
                        {
                            // The short PaymentCorrect overload is used, so no bank details,
                            // fileID or UserID are recorded for mode 21.
                            if (PublicFuction.CNullToInt64(zjArray[i]) > 0) this.PaymentCorrect(zjArray[i], Remark, dzData.data[0].invoiceNumber, dzData.data[0].invoiceCode, this.GetBillType(invType), IsRefunds, "");
                        }
                        if (ChargePreID.Length > 0)
                        {
                            string[] yszjArr = ChargePreID.Split(',');
                            for (int i = 0; i < yszjArr.Length; i++)
                            {
                                this.PrePaymentCorrect(yszjArr[i], Remark, this.GetBillType(invType), dzData.data[0].invoiceNumber, dzData.data[0].invoiceCode, IsRefunds, "");
                            }
                        }
                        // The first data entry's pdfUrl fills both link slots.
                        this.UpdateCodeJPG(dzData.data[0].invoiceNumber, dzData.data[0].invoiceCode, this.GetBillType(invType), "", dzData.data[0].pdfUrl, dzData.data[0].pdfUrl, BillTitle, NewBillTitle, Fpqqlsh, Fpqqlsh, "", "", DBID);
                    }
                    catch (Exception ex)
                    {
                        this.DoFailDzBillInfo(Fpqqlsh);
                        strReturn = ex.Message;
                    }
                }
                else
                {
                    // The reply's message field becomes the returned text.
                    strReturn = dzData.message;
                }
            }
            else if (kpType == 21 && CheckQDDzTaxType > 0)  //赣州华兴 票加捷开红票
            {
                var dztb = new InvoiceHXBillingNew(BillNum, BillCode, CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount);

                // With a positive CheckQDDzTaxType, mode 21 issues a red invoice through
                // FastInvoiceRed, which takes the same arguments as the mode 20 red call.
                var dzData = dztb.FastInvoiceRed(Fpqqlsh, BillTitle, ChargePaymentID, ChargePreID, "", DBID,  0, invType);

                if (dzData.code == "200" && PublicFuction.CNullToStr(dzData.data[0].invoiceNumber) != "")
                {
                    try
                    {
                        for (int i = 0; i < zjArray.Length; i++)
                        {
                            if (PublicFuction.CNullToInt64(zjArray[i]) > 0) this.PaymentCorrect(zjArray[i], Remark, dzData.data[0].invoiceNumber, dzData.data[0].invoiceCode, this.GetBillType(invType), IsRefunds, "");
                        }
                        if (ChargePreID.Length > 0)
                        {
                            string[] yszjArr = ChargePreID.Split(',');
                            for (int i = 0; i < yszjArr.Length; i++)
                            {
                                this.PrePaymentCorrect(yszjArr[i], Remark, this.GetBillType(invType), dzData.data[0].invoiceNumber, dzData.data[0].invoiceCode, IsRefunds, "");
                            }
                        }
                        // The red invoice is recorded exactly like the normal mode 21 result,
                        // under the same serial.
                        this.UpdateCodeJPG(dzData.data[0].invoiceNumber, dzData.data[0].invoiceCode, this.GetBillType(invType), "", dzData.data[0].pdfUrl, dzData.data[0].pdfUrl, BillTitle, NewBillTitle, Fpqqlsh, Fpqqlsh, "", "", DBID);
                    }
                    catch (Exception ex)
                    {
                        this.DoFailDzBillInfo(Fpqqlsh);
                        strReturn = ex.Message;
                    }
                }
                else
                {
                    // The message is returned without marking the serial failed, consistent with
                    // every failure path except mode 15.
                    strReturn = dzData.message;
                }
            }
            // An empty string means issued and recorded. Any other value is the provider's
            // message, a recording failure's message, or the refund-offset or missing-number text.
            return strReturn;
        }
    }
}
