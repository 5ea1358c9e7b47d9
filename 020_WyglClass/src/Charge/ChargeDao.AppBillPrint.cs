/*
 * Turns payment records into invoices: they are found by order number, charge detail IDs, bill
 * number or, failing those, contract number, and the tables the save calls return are merged into
 * one result. AppPrintBillNo collects the charges through AddBillChargeItem and then takes one of
 * three routes. If the order lookup gave a charge type of 1, unbilled charges are split into
 * ordinary and special invoices. For other types, charges are grouped into BillCondition sets.
 * Where no charge was collected, the contract's payments are used and a remark is built from a
 * template. Records are flagged in-progress while being saved and unflagged afterwards or on
 * failure. SafeIdList filters every ID list spliced into SQL text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Data;
using COSystemLib;
using COSystemLib.Base;
using WyglClass.Charge.Entity;
using System.Collections;
using System.Data.SqlClient;
using Obtelix.ElecInvoice;

namespace WyglClass.Charge
{
    public partial class ChargeDao
    {
        /// <summary>
        /// 功能：计费开票打印账单号获取
        /// </summary>
        /// <param name="CustomerTaxCode">纳税人识别号（客户）</param>
        /// <param name="CustomerAddressPhone">地址、电话（客户）</param>
        /// <param name="CustomerBankAccount">开户行及账号（客户）</param>
        /// <param name="KPRUserName">开票人</param>
        /// <param name="FHRUserName">发票复核人</param>
        /// <param name="BillRemark">备注</param>
        /// <param name="code">输出成功失败与否</param>
        /// <returns></returns>
        public DataTable AppPrintBillNo(string OrderNo, string ChargeDetailIDList, string ContractNo, string BillTitle, string CustomerTaxCode, string CustomerAddressPhone, string CustomerBankAccount, string KPRUserName, string FHRUserName, string BillRemark, string DBID, string Email, string Uid, string GmfLxfs, string ListStandard, long UserID, out int code, string sslkly = "", int nBillType = 0, string Tdys = "", string BillNo = "", string carNum = "")
        {
            // code is set to 100 here and nothing later in this method changes it, so callers
            // learn of failure only through the thrown exception.
            code = 100;
            string stre = "";
            string strp = "";//缴款ID
            string strs = "";
            string ctn = "";
            // lst holds the grouped invoice sets. The catch block reads its first nMarked entries,
            // so it must stay declared outside the try.
            List<BillCondition> lst = new List<BillCondition>();
            // 计费收费明细
            List<BillChargeItem> lstCharge = new List<BillChargeItem>();

            // 账单号值
            DataTable dtbill = new DataTable();
            DataTable dt = new DataTable();
            ReturnCode rec = new ReturnCode();
            ReturnCode rec1 = new ReturnCode();
            ParameterList pa = new ParameterList();
            ParameterList pa1 = new ParameterList();
            // Charge type comes only from the first row of the order lookup. It stays 0 when only
            // a bill number or contract is given, which sends those calls to the grouping or
            // contract route.
            int nChargeType = 0;
            // nMarked counts how many groups in lst have been flagged in-progress, so the catch
            // block can reset exactly those.
            int nMarked = 0;
            // Set to true only just before the contract-route payments are flagged. This keeps the
            // catch block from clearing a flag that this call never set.
            bool bContractMarked = false;
            // Copy of the special-invoice payment IDs, kept outside the try so the catch block can
            // clear their in-progress flag.
            string strMarkedZ = "";
            // Per-group message from DZFPBillInputSave. It is copied into stre only when
            // non-empty, so an empty result from a later group does not wipe an earlier message.
            string streGroup = "";
            try
            {
                #region 交易订单的验证
                // 如果验证为第三方的订单交易
                if (PublicFuction.CNullToStr(OrderNo) != "" || PublicFuction.CNullToStr(ChargeDetailIDList) != "")
                {
                    dt = new DataTable();
                    // Both parameters are always passed, empty when not given; the procedure is
                    // sent whichever of the two the caller supplied.
                    pa.addParameter("@OrderNo", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(OrderNo));
                    pa.addParameter("@ChargeDetailIDList", SqlDbType.VarChar, 8000, PublicFuction.CNullToStr(ChargeDetailIDList));
                    // A DBID above 1 routes to another database: the connection string is looked
                    // up, decrypted and opened for this call. ctn is set only here and in the
                    // bill-number path, and stays empty otherwise. Later helpers take an empty ctn
                    // to mean the default connection.
                    if (PublicFuction.CNullToInt(DBID) > 1)
                    {
                        ctn = SubConnStringRouteByDBID(DBID);
                        SqlConnection conn = new SqlConnection(COSystemLib.Base.PublicFuction.Decrypt(ctn));
                        rec = DataSource.RunProc(conn, "Charge_API_ChargeOrderDetailSearch", pa, dt);
                    }
                    else
                    {
                        rec = DataSource.RunProc("Charge_API_ChargeOrderDetailSearch", pa, dt);
                    }
                    // A negative return code from the procedure is reported as a missing order,
                    // whatever the procedure's actual failure was.
                    if (rec.Code < 0)
                    {
                        throw new Exception("订单在系统中不存在：" + OrderNo);
                    }

                    if (dt.Rows.Count > 0)
                    {
                        nChargeType = PublicFuction.CNullToInt(dt.Rows[0]["p3035200647"]);
                        // An existing bill number on the first row blocks re-invoicing only when
                        // the charge type is 0. Type 1 orders go on, and their already-billed rows
                        // are filtered out later by BillNo.
                        if (PublicFuction.CNullToStr(dt.Rows[0]["BillNo"]) != "" && nChargeType == 0)
                        {
                            throw new Exception("订单已开票，请勿重复开票：" + OrderNo);
                        }
                        // 如果订单为单笔且未选择收费明细
                        if (!PublicFuction.CNullToStr(OrderNo).Contains(",") || PublicFuction.CNullToStr(ChargeDetailIDList) == "")
                        {
                            // 判断订单是否全部交款
                            decimal dcSum = 0;
                            // Only rows with a positive ChargePaymentID count as paid. For
                            // example, with OrderAmount 300 and paid rows of 100 and 150, the sum
                            // of 250 is short and the call stops.
                            for (int i = 0; i < dt.Rows.Count; i++)
                            {

                                if (PublicFuction.CNullToInt64(dt.Rows[i]["ChargePaymentID"]) > 0)
                                    dcSum += PublicFuction.CNullToDec(dt.Rows[i]["PaidChargeSum"]);
                            }
                            // The target amount is read from the first row only, so every row of a
                            // single order is expected to carry the same OrderAmount.
                            if (dcSum < PublicFuction.CNullToDec(dt.Rows[0]["OrderAmount"]))
                            {
                                throw new Exception("订单还未支付完成，请稍后再进行开票");
                            }
                        }
                    }
                    if (dt.Rows.Count > 0)
                    {
                        // Rows found here go into lstCharge whether or not the bill-number lookup
                        // below also runs.
                        AddBillChargeItem(lstCharge, dt);
                    }
                }
                #endregion
                #region 通过票据号开票
                // The bill-number path starts pa afresh, so no order parameters carry over. Its
                // charges are appended to lstCharge, not kept separately.
                if (PublicFuction.CNullToStr(BillNo) != "")
                {
                    DataTable dtno = new DataTable();
                    pa = new ParameterList();
                    // Contract and detail list are passed empty, so this lookup is driven by the
                    // bill number alone.
                    pa.addParameter("@BillNo", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(BillNo));
                    pa.addParameter("@ContractNo", SqlDbType.VarChar, 0, "");
                    pa.addParameter("@ChargeDetailIDList", SqlDbType.VarChar, 0, "");
                    if (PublicFuction.CNullToInt(DBID) > 1)
                    {
                        ctn = SubConnStringRouteByDBID(DBID);
                        SqlConnection conn = new SqlConnection(COSystemLib.Base.PublicFuction.Decrypt(ctn));
                        rec = DataSource.RunProc(conn, "Charge_API_ChargeBillNoSearch", pa, dtno);
                    }
                    else
                    {
                        rec = DataSource.RunProc("Charge_API_ChargeBillNoSearch", pa, dtno);
                    }
                    // A negative code here is reported as an already-invoiced bill, with no other
                    // check.
                    if (rec.Code < 0)
                    {
                        throw new Exception("该订单已开票，无法重复开票！");
                    }
                    // 组装计费收费金额
                    AddBillChargeItem(lstCharge, dtno);
                }
                #endregion

                // The payee name is taken from the first collected charge. On the contract route
                // it is filled later from the database or the current user instead.
                string SKRUserName = "";
                if (lstCharge.Count > 0)
                {
                    SKRUserName = lstCharge[0].SKRUserName;
                    // Issuer and reviewer names given by the caller win. Only blank values fall
                    // back to the first charge's stored names.
                    if (PublicFuction.CNullToStr(FHRUserName) == "")
                    {
                        FHRUserName = lstCharge[0].FHRUserName;
                    }
                    if (PublicFuction.CNullToStr(KPRUserName) == "")
                    {
                        KPRUserName = lstCharge[0].KPRUserName;
                    }

                    // The type-1 route sorts charges by the electronic invoice kind on each record
                    // rather than grouping them by customer and tax rate.
                    if (nChargeType == 1)
                    {
                        int nDzBillType = 0;
                        string ChargePaymentIDsZ = "";
                        string ChargePaymentIDsP = "";
                        // A charge with a positive DZTaxType goes to the special list even if
                        // DZReceiptType is also set. A charge with neither is skipped. Only rows
                        // with an empty BillNo are taken. nDzBillType ends up holding the value
                        // from the last ordinary charge.
                        for (int p = 0; p < lstCharge.Count; p++)
                        {
                            if (lstCharge[p].DZTaxType > 0)
                            {
                                // 专票
                                if (lstCharge[p].BillNo == "")
                                {
                                    ChargePaymentIDsZ += lstCharge[p].ChargePaymentID + ",";
                                }
                            }
                            else if (lstCharge[p].DZReceiptType > 0)
                            {
                                // 普票
                                if (lstCharge[p].BillNo == "")
                                {
                                    ChargePaymentIDsP += lstCharge[p].ChargePaymentID + ",";
                                    nDzBillType = lstCharge[p].DzBillType;
                                }
                            }
                        }

                        // The trailing comma is cut before the list is used. Both lists are
                        // checked for an in-progress flag before anything is written, so a clash
                        // leaves no partial invoice behind.
                        if (ChargePaymentIDsP.Length > 0)
                        {
                            ChargePaymentIDsP = ChargePaymentIDsP.Substring(0, ChargePaymentIDsP.Length - 1);
                            if (GetIsBillInput(ChargePaymentIDsP, ctn) == 1)
                            {
                                throw new Exception("正在开票中，请勿重复开票");
                            }
                        }
                        if (ChargePaymentIDsZ.Length > 0)
                        {
                            ChargePaymentIDsZ = ChargePaymentIDsZ.Substring(0, ChargePaymentIDsZ.Length - 1);
                            if (GetIsBillInput(ChargePaymentIDsZ, ctn) == 1)
                            {
                                throw new Exception("正在开票中，请勿重复开票");
                            }
                        }


                        // 如果为普通发票，则直接录入开票
                        if (ChargePaymentIDsP.Length > 0)
                        {
                            dt = new DataTable();
                            ParameterList pa2 = new ParameterList();
                            // The bill type passed is the one from the last ordinary charge found
                            // above, so mixed bill types within one call all go out under that
                            // value.
                            pa2.addParameter("@BillType", SqlDbType.VarChar, 10, nDzBillType);
                            pa2.addParameter("@BillTitle", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(BillTitle));
                            pa2.addParameter("@ChargePaymentIDs", SqlDbType.VarChar, 8000, ChargePaymentIDsP);
                            pa2.addParameter("@BillRemark", SqlDbType.VarChar, 8000, PublicFuction.CNullToStr(BillRemark));
                            // A UserID of 0 or below falls back to the logged-in system user's ID.
                            pa2.addParameter("@UserID", SqlDbType.BigInt, 8, (UserID > 0) ? UserID : COSystemLib.Ado.SystemUsers.UserID);
                            ReturnCode rec2 = new ReturnCode();
                            // ctn is non-empty only when the order or bill lookup routed to
                            // another database, so the save goes to the same database the charges
                            // came from.
                            if (ctn != "")
                            {
                                SqlConnection conn = new SqlConnection(COSystemLib.Base.PublicFuction.Decrypt(ctn));
                                rec2 = DataSource.RunProc(conn, "Wygl_APP_ZBill_InputSave", pa2, dt);
                            }
                            else
                            {
                                rec2 = DataSource.RunProc("Wygl_APP_ZBill_InputSave", pa2, dt);
                            }

                            // Only for company ID 117 is the saved result checked further, and
                            // possibly signed electronically, before it is merged.
                            if (CompanyID == 117)
                            {
                                if (dt.Rows.Count > 0)
                                {
                                    // A BillNum column marks a successful save. Without it, the
                                    // first cell of the first row is taken as an error text and
                                    // thrown.
                                    if (dt.Columns.Contains("BillNum"))
                                    {
                                        string BillNum = PublicFuction.CNullToStr(dt.Rows[0]["BillNum"]);
                                        string BillCode = PublicFuction.CNullToStr(dt.Rows[0]["BillCode"]);
                                        string BillType = PublicFuction.CNullToStr(dt.Rows[0]["BillType"]);
                                        int DZReceiptType = 0;
                                        DataTable dtBillCode = new DataTable();
                                        // Looks up the electronic receipt flag for the returned
                                        // bill type. It is parameterised, and runs on the default
                                        // connection whatever ctn holds.
                                        var sql = "SELECT DZReceiptType FROM Bill_BillBookSerailRule WITH(NOLOCK) WHERE BillType=@BillType";
                                        ParameterList pa3 = new ParameterList();
                                        pa3.addParameter("@BillType", SqlDbType.VarChar, 0, BillType);
                                        DataSource.Query(sql, pa3, dtBillCode);
                                        if (dtBillCode != null && dtBillCode.Rows.Count > 0)
                                        {
                                            DZReceiptType = PublicFuction.CNullToInt(dtBillCode.Rows[0]["DZReceiptType"]);
                                        }
                                        // Signature is called only when the bill type's rule row
                                        // has DZReceiptType 1. A missing rule row leaves the value
                                        // at 0 and skips signing.
                                        if (DZReceiptType == 1)
                                        {
                                            ElecInvoiceReceipt electric = new ElecInvoiceReceipt();
                                            electric.Signature(BillNum, BillCode, BillType, "", "", PublicFuction.CNullToStr(BillTitle), PublicFuction.CNullToStr(GmfLxfs));
                                        }
                                    }
                                    else
                                    {
                                        throw new Exception(PublicFuction.CNullToStr(dt.Rows[0][0]));
                                    }
                                }
                            }

                            // The ordinary-invoice result is merged before the special route runs,
                            // so a call with both kinds returns rows for both.
                            dtbill.Merge(dt);
                        }
                        // 如果为专业发票，则走维护开票信息+电子发票流程
                        if (ChargePaymentIDsZ.Length > 0)
                        {
                            // strMarkedZ is set before the flag is written, so an exception at any
                            // point from here on lets the catch block clear it.
                            strMarkedZ = ChargePaymentIDsZ;
                            UpdateIsBillInput(ChargePaymentIDsZ, 1, ctn);
                            BillTax bt = new BillTax(
                            CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount, BillRemark
                            , PublicFuction.CNullToStr(KPRUserName), PublicFuction.CNullToStr(FHRUserName), SKRUserName
                            , PublicFuction.CNullToStr(GmfLxfs), PublicFuction.CNullToStr(Email)
                            , PublicFuction.CNullToStr(ListStandard), PublicFuction.CNullToStr(Tdys)
                            );
                            dt = new DataTable();
                            // A fresh 16-character GUID string serves as the invoice's order
                            // number unless exactly one order number was passed. In that case the
                            // order number itself is used.
                            string strbillid = GuidTo16String();//新增订单编号
                            //订单编号存在，且为单笔订单
                            if (PublicFuction.CNullToStr(OrderNo) != ""
                             && !OrderNo.Contains(","))
                                strbillid = OrderNo;

                            // Error text from this save comes back through stre. It is not thrown
                            // here; the check after the try does that once all flags are cleared.
                            dt = bt.DZFPBillInputSave(
                            strbillid, BillTitle, CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount, BillRemark
                            , ChargePaymentIDsZ, "", PublicFuction.CNullToStr(KPRUserName), PublicFuction.CNullToStr(FHRUserName)
                            , SKRUserName, PublicFuction.CNullToStr(GmfLxfs), "", 1, PublicFuction.CNullToInt(DBID)
                            , Email, Uid, ListStandard, UserID, out stre, "", nBillType, carNum);

                            dtbill.Merge(dt);
                            // Clears the flag only on the normal path. An exception inside the
                            // save skips this line and relies on the catch block.
                            UpdateIsBillInput(ChargePaymentIDsZ, 0, ctn);
                        }
                    }
                    else
                    {
                        // 组装开票信息
                        for (int i = 0; i < lstCharge.Count; i++)
                        {
                            // Charges whose IsCanBill is 0 are dropped. If every charge is
                            // dropped, the check below refuses the whole request.
                            if (lstCharge[i].IsCanBill == 0)
                            {
                                continue;
                            }
                            // The key is made of tax rate, customer ID and name, house ID,
                            // precinct short name and tax number. IsEquals decides which charges
                            // share one invoice.
                            BillCondition bill = new BillCondition(lstCharge[i].TaxRate, lstCharge[i].CustomerID
                            , lstCharge[i].CustomerName, lstCharge[i].HouseID, lstCharge[i].PrecinctShortName, lstCharge[i].TaxNo);
                            // Both branches add the charge ID the same way. The first charge
                            // always starts a new group, and each later one joins the first equal
                            // group found or starts its own.
                            if (lst.Count == 0)
                            {
                                lst.Add(bill);
                                bill.AddChargeID(lstCharge[i].ChargePaymentID, lstCharge[i].CalcStartDate);
                            }
                            else
                            {
                                BillCondition newbill = null;
                                for (int j = 0; j < lst.Count; j++)
                                {
                                    if (bill.IsEquals(lst[j]))
                                    {
                                        newbill = lst[j];
                                        break;
                                    }
                                }
                                if (newbill == null)
                                {
                                    newbill = bill;
                                    lst.Add(bill);
                                }
                                newbill.AddChargeID(lstCharge[i].ChargePaymentID, lstCharge[i].CalcStartDate);
                            }
                        }
                        // Reached when every collected charge had IsCanBill 0.
                        if (lst.Count == 0)
                        {
                            throw new Exception("该笔费用暂不支持开具电子发票");
                        }
                        for (int i = 0; i < lst.Count; i++)
                        {
                            // Each group is invoiced on its own. nMarked is raised to i + 1 before
                            // the flags are set, so if group 2 of 3 fails, the catch block resets
                            // groups 1 and 2 only.
                            BillCondition bc = lst[i];
                            if (bc.ChargePaymentIDs.Length > 0 || bc.ChargePreIDs.Length > 0)
                            {
                                //如果开票是正在开票中，需提示
                                if (GetIsBillInput(bc.ChargePaymentIDs, ctn) == 1
                                    || GetPreIsBillInput(bc.ChargePreIDs, ctn) == 1)
                                {
                                    throw new Exception("正在开票中，请勿重复开票");
                                }

                                //开票过程中将此记录设成开票中状态
                                nMarked = i + 1;
                                UpdateIsBillInput(bc.ChargePaymentIDs, 1, ctn);
                                if (bc.ChargePreIDs.Length > 0)
                                    UpdatePreIsBillInput(bc.ChargePreIDs, 1, ctn);
                                BillTax bt = new BillTax(
                                CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount, BillRemark
                                , PublicFuction.CNullToStr(KPRUserName), PublicFuction.CNullToStr(FHRUserName), SKRUserName
                                , PublicFuction.CNullToStr(GmfLxfs), PublicFuction.CNullToStr(Email)
                                , PublicFuction.CNullToStr(ListStandard), PublicFuction.CNullToStr(Tdys)
                                );
                                dt = new DataTable();
                                // The order number is used as the invoice ID only when the request
                                // resolved to a single group. Several groups each get their own
                                // GUID so their IDs do not collide.
                                string strbillid = GuidTo16String();//新增订单编号

                                //订单编号存在，且为单笔订单
                                if (lst.Count == 1 && PublicFuction.CNullToStr(OrderNo) != ""
                                 && !OrderNo.Contains(","))
                                    strbillid = OrderNo;

                                // Only this route passes sslkly through; the other
                                // DZFPBillInputSave calls pass an empty string in that place.
                                dt = bt.DZFPBillInputSave(
                                strbillid, BillTitle, CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount, BillRemark
                                , bc.ChargePaymentIDs, bc.ChargePreIDs, PublicFuction.CNullToStr(KPRUserName), PublicFuction.CNullToStr(FHRUserName)
                                , SKRUserName, PublicFuction.CNullToStr(GmfLxfs), "", 1, PublicFuction.CNullToInt(DBID)
                                , Email, Uid, ListStandard, UserID, out streGroup, sslkly, nBillType, carNum);
                                // With several groups, the last non-empty message is the one
                                // thrown after the try.
                                if (streGroup != "") stre = streGroup;

                                dtbill.Merge(dt);
                                // Prepayment flags are cleared only when the group has prepayment
                                // IDs, matching how they were set.
                                UpdateIsBillInput(bc.ChargePaymentIDs, 0, ctn);
                                if (bc.ChargePreIDs.Length > 0)
                                    UpdatePreIsBillInput(bc.ChargePreIDs, 0, ctn);
                            }
                            else
                            {
                                throw new Exception("该订单在系统中未关联明细缴款数据");
                            }
                        }
                    }
                }
                else
                {
                    // Reached when no order or bill number produced charges. The contract's
                    // payment IDs come back as a comma list; ctn is still empty here unless an
                    // earlier lookup set it.
                    strp = GetChargePaymentByContractNo(ContractNo, ctn, 1);

                    // An empty list means the contract has no linked payments, and the request is
                    // refused at the matching else.
                    if (strp.Length > 0)
                    {
                        //如果开票是正在开票中，需提示
                        if (GetIsBillInput(strp, ctn) == 1)
                        {
                            throw new Exception("正在开票中，请勿重复开票");
                        }
                        ArrayList arrbuildName = new ArrayList();
                        // Default payee is the current user; it is replaced below if the precinct
                        // record names one.
                        SKRUserName = COSystemLib.Ado.SystemUsers.UserName;
                        // The payment IDs are spliced in through SafeIdList, so only numeric
                        // tokens reach the IN list. Precinct staff names come from the
                        // CRM_HouseInfo row joined on PrecinctID.
                        string sqlr = "SELECT DISTINCT b.BillTitle,a.CustomerID, b.[CustomerName],c.[HouseName],a.PrecinctID,\r\n b.CustomerTaxCode,b.CustomerBankAccount,b.CustomerAddressPhone,  \r\n p.SKRUserName,p.KPRUserName,p.FHRUserName,b.CustomerAddress,b.CustomerBank   ,CASE WHEN b.CustomerKind=1 THEN ISNULL(f.MobilePhone,'') ELSE ISNULL(gg.LinkPhone,'') END AS MobilePhone\r\nFROM [Wygl_Charge_ChargePayment] a with (nolock) \r\nLEFT JOIN [Wygl_Tenement_CustomerInfo] b  with (nolock) ON b.[ID] = a.[CustomerID]\r\nLEFT JOIN Wygl_Tenement_IndividualInfo f WITH(NOLOCK) on f.CustomerID =b.ID \r\nLEFT JOIN dbo.Wygl_Tenement_GroupInfo gg WITH(NOLOCK) on gg.CustomerID = b.ID\r\nLEFT JOIN [CRM_HouseInfo] c  with (nolock) ON c.[ID] = a.[HouseID]\r\nLEFT JOIN [CRM_HouseInfo] p  with (nolock) ON p.[ID] = a.[PrecinctID]\r\nWHERE a.[ID] IN (" + SafeIdList(strp) + ")";
                        DataTable dtb = new DataTable();
                        DataSource.Query(sqlr, null, dtb);
                        if (dtb.Rows.Count > 0)
                        {
                            // Blank issuer and reviewer names are filled from the first row's
                            // precinct record, then from the current user name.
                            if (PublicFuction.CNullToStr(FHRUserName) == "")
                            {
                                FHRUserName = PublicFuction.CNullToStr(dtb.Rows[0]["FHRUserName"]) != "" ? PublicFuction.CNullToStr(dtb.Rows[0]["FHRUserName"]) : COSystemLib.Ado.SystemUsers.UserName;
                            }
                            if (PublicFuction.CNullToStr(KPRUserName) == "")
                            {
                                KPRUserName = PublicFuction.CNullToStr(dtb.Rows[0]["KPRUserName"]) != "" ? PublicFuction.CNullToStr(dtb.Rows[0]["KPRUserName"]) : COSystemLib.Ado.SystemUsers.UserName;
                            }
                            SKRUserName = PublicFuction.CNullToStr(dtb.Rows[0]["SKRUserName"]) != "" ? PublicFuction.CNullToStr(dtb.Rows[0]["SKRUserName"]) : COSystemLib.Ado.SystemUsers.UserName;

                            string strtemp = "";
                            // Distinct house names are collected in first-seen order and joined
                            // with commas. For example, rows A, B, A give "A,B", which later
                            // replaces the property placeholder in the remark.
                            foreach (DataRow item in dtb.Rows)
                            {
                                strtemp = PublicFuction.CNullToStr(item["HouseName"]);
                                if (!arrbuildName.Contains(strtemp))
                                {
                                    arrbuildName.Add(strtemp);
                                }
                            }
                            string strname = string.Empty;
                            foreach (string line in arrbuildName)
                            {
                                strtemp = line;
                                strname += strtemp + ",";
                            }
                            if (strname.Length > 0)
                            {
                                strname = strname.Substring(0, strname.Length - 1);
                            }
                            BillTax bt = new BillTax(
                            CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount, BillRemark
                            , KPRUserName, FHRUserName, SKRUserName
                            , PublicFuction.CNullToStr(GmfLxfs), PublicFuction.CNullToStr(Email)
                            , PublicFuction.CNullToStr(ListStandard), PublicFuction.CNullToStr(Tdys)
                            );
                            //此处是通过系统参数控制备注绑定数据字段
                            COSystemLib.Ado.SystemParamValue sysvalue = new COSystemLib.Ado.SystemParamValue();
                            // Remark template, the repeat-item switch and the property-name mode
                            // are all read from system parameters; a blank template turns remark
                            // building off.
                            var strPublishTemplate = PublicFuction.CNullToStr(sysvalue.getParamValue("303534090", "1"));
                            int IsShowRes = PublicFuction.CNullToInt(sysvalue.getParamValue("3035200605", "8"));
                            int BillProperty = PublicFuction.CNullToInt(sysvalue.getParamValue("303534090", "3"));
                            // A remark is built only when the template is set and the caller gave
                            // no remark, so a caller-supplied remark is never overwritten.
                            if (strPublishTemplate != ""
                                && PublicFuction.CNullToStr(BillRemark) == "")
                            {
                                //拆分明细费项
                                dtb = new DataTable();
                                ParameterList pa6 = new ParameterList();
                                pa6.addParameter("@PaymentIDs", SqlDbType.VarChar, 0, strp);
                                // Runs on the default connection with the raw payment list. Each
                                // returned row becomes one remark segment.
                                DataSource.RunProc("Charge_Bill_RemarkForDZFP", pa6, dtb);
                                if (dtb.Rows.Count > 0)
                                {
                                    for (int k = 0; k < dtb.Rows.Count; k++)
                                    {
                                        // Every row starts again from the template. Each
                                        // placeholder is replaced or removed along with one
                                        // neighbouring comma, so the separators stay balanced.
                                        string strRemark = strPublishTemplate;
                                        //如果仪表使用用量大于0则显示
                                        if (PublicFuction.CNullToDec(dtb.Rows[k]["UseDegrees"]) > 0)
                                        {
                                            string TableReadMeter = "上期读数:" + PublicFuction.CNullToDec(dtb.Rows[k]["LastReadDegree"]).ToString("0.00")
                                                + ",本期读数:" + PublicFuction.CNullToDec(dtb.Rows[k]["CurrentReadDegree"]).ToString("0.00")
                                                + ",使用度数:" + PublicFuction.CNullToDec(dtb.Rows[k]["UseDegrees"]).ToString("0.00");
                                            // Readings are formatted to two decimals. For example,
                                            // 120 and 135.5 with use 15.5 give
                                            // "上期读数:120.00,本期读数:135.50,使用度数:15.50".
                                            strRemark = strRemark.Replace("[仪表读数]", TableReadMeter);
                                        }
                                        else
                                        {
                                            // The leading-comma form is removed first. Only when
                                            // that is absent is the trailing-comma form tried, so
                                            // a placeholder in the middle loses exactly one comma.
                                            if (strRemark.Contains(",[仪表读数]"))
                                            {
                                                strRemark = strRemark.Replace(",[仪表读数]", "");
                                            }
                                            else
                                            {
                                                strRemark = strRemark.Replace("[仪表读数],", "");

                                            }
                                        }
                                        // When the switch is 1 and this row has the same charge
                                        // item ID as the row before, the item name is left out.
                                        // Consecutive rows for one item then name it only once.
                                        if (IsShowRes == 1 && k > 0 && PublicFuction.CNullToInt64(dtb.Rows[k]["ChargeItemID"])
                                        == PublicFuction.CNullToInt64(dtb.Rows[k - 1]["ChargeItemID"]))
                                        {
                                            if (strRemark.Contains(",[收费项目]"))
                                            {
                                                strRemark = strRemark.Replace(",[收费项目]", "");
                                            }
                                            else
                                            {
                                                strRemark = strRemark.Replace("[收费项目],", "");

                                            }
                                        }
                                        else
                                        {
                                            // The calculation period is added after the item name
                                            // only when IsShowCalc returns 1 and the template has
                                            // no period placeholder of its own, so the period is
                                            // not printed twice.
                                            if (bt.IsShowCalc(PublicFuction.CNullToStr(dtb.Rows[k]["ChargeItem"])) == 1 && !strRemark.Contains("[计费周期]"))
                                            {

                                                strRemark = strRemark.Replace("[收费项目]", PublicFuction.CNullToStr(dtb.Rows[k]["ChargeItemName"]) + PublicFuction.CNullToStr(dtb.Rows[k]["CalcDate"]));
                                            }
                                            else
                                            {
                                                strRemark = strRemark.Replace("[收费项目]", PublicFuction.CNullToStr(dtb.Rows[k]["ChargeItemName"]));
                                            }
                                        }

                                        //计费周期
                                        strRemark = strRemark.Replace("[计费周期]", PublicFuction.CNullToStr(dtb.Rows[k]["CalcDate"]));
                                        //单价
                                        strRemark = strRemark.Replace("[单价]", "单价:" + PublicFuction.CNullToStr(dtb.Rows[k]["Price"]));
                                        //如果仪表使用用量大于0则显示
                                        if (PublicFuction.CNullToDec(dtb.Rows[k]["UseDegrees"]) > 0)
                                        {
                                            // A row with meter use labels its amount as usage;
                                            // otherwise the same Amount value is labelled as area,
                                            // or area/usage.
                                            strRemark = strRemark.Replace("[面积/用量]", "用量:" + PublicFuction.CNullToDec(dtb.Rows[k]["Amount"]).ToString("0.00"));
                                            strRemark = strRemark.Replace("[面积]", "用量:" + PublicFuction.CNullToDec(dtb.Rows[k]["Amount"]).ToString("0.00"));
                                        }
                                        else
                                        {
                                            strRemark = strRemark.Replace("[面积/用量]", "面积/用量:" + PublicFuction.CNullToDec(dtb.Rows[k]["Amount"]).ToString("0.00"));
                                            strRemark = strRemark.Replace("[面积]", "面积:" + PublicFuction.CNullToDec(dtb.Rows[k]["Amount"]).ToString("0.00"));
                                        }
                                        //计费面积
                                        strRemark = strRemark.Replace("[房间计费面积]", "计费面积:" + PublicFuction.CNullToDec(dtb.Rows[k]["ChargeArea"]).ToString("0.00"));
                                        //金额
                                        strRemark = strRemark.Replace("[金额]", "金额:" + PublicFuction.CNullToDec(dtb.Rows[k]["BillFund"]).ToString("0.00"));
                                        //房产名称(1按全程开票，0按楼栋拼接开票)
                                        if (BillProperty == 1)
                                        {
                                            // With mode 1 each segment carries its own full
                                            // property name. In any other mode, only the first
                                            // segment keeps the placeholder, and it is replaced
                                            // with the joined house names after the loop.
                                            strRemark = strRemark.Replace("[房产全称]", PublicFuction.CNullToStr(dtb.Rows[k]["ResName"]));
                                        }
                                        else
                                        {
                                            // Rows after the first drop the placeholder with its
                                            // comma. If the template lacks the trailing comma, the
                                            // placeholder stays as literal text.
                                            if (k > 0)
                                            {
                                                strRemark = strRemark.Replace("[房产全称],", "");
                                            }
                                        }

                                        // Segments are joined with ";". BillRemark was empty on
                                        // entry to this branch, so the result starts with the
                                        // first segment.
                                        BillRemark = BillRemark + strRemark + ";";
                                    }
                                    // Drops the final ";" added after the last segment.
                                    if (BillRemark != "")
                                    {
                                        BillRemark = BillRemark.Substring(0, BillRemark.Length - 1);
                                    }
                                    // With the template "[房产全称],[收费项目],[金额]", items X and Y,
                                    // amounts 10 and 20, and houses A and B, the result is
                                    // "A,B;X,金额:10.00;Y,金额:20.00".
                                    BillRemark = BillRemark.Replace("[房产全称],", strname + ";");

                                }
                            }
                            //开票过程中将此记录设成开票中状态
                            bContractMarked = true;
                            // The flag is set only after the in-progress check and the remark work
                            // above, so a failure earlier leaves bContractMarked false and the
                            // catch block does not touch strp.
                            UpdateIsBillInput(strp, 1);
                            // Contract invoices always get a fresh GUID as their ID. stre carries
                            // back any error text, to be thrown after the try.
                            dt = bt.DZFPBillInputSave(
                            GuidTo16String(), BillTitle, CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount, BillRemark
                            , strp, strs, PublicFuction.CNullToStr(KPRUserName), PublicFuction.CNullToStr(FHRUserName)
                            , SKRUserName, PublicFuction.CNullToStr(GmfLxfs), "", 1, PublicFuction.CNullToInt(DBID)
                            , Email, Uid, ListStandard, UserID, out stre, "", nBillType, carNum);


                            dtbill.Merge(dt);
                            // Clears the flag on success. Failures inside the save are cleared by
                            // the catch block, because bContractMarked is already true.
                            UpdateIsBillInput(strp, 0);
                        }
                        else
                        {
                            // Payments were found but the detail query returned no rows, for
                            // example when none of the IDs passed the numeric filter.
                            throw new Exception("该订单在系统中未关联明细缴款数据");
                        }
                    }
                    else
                    {
                        throw new Exception("该订单在系统中未关联明细缴款数据");
                    }
                }
            }
            catch (Exception ex)
            {
                // On any failure, every group that reached the marking step has its in-progress
                // mark on payment and prepayment IDs reset to 0, so a thrown error leaves none of
                // those records stuck in the "being invoiced" state. Groups that never reached the
                // marking step are left untouched.
                for (int j = 0; j < nMarked; j++)
                {
                    // lst[j] is safe to index here because nMarked never exceeds the number of
                    // groups in lst.
                    UpdateIsBillInput(lst[j].ChargePaymentIDs, 0, ctn);
                    UpdatePreIsBillInput(lst[j].ChargePreIDs, 0, ctn);
                }
                // strp is only non-empty when the contract path ran, so this reset runs only for
                // that path and only once it has set the mark; the special path of nChargeType 1
                // is reset through strMarkedZ.
                if (strMarkedZ.Length > 0)
                {
                    // Covers only the special-invoice list; ordinary invoices on the type-1 route
                    // set no flag of their own.
                    UpdateIsBillInput(strMarkedZ, 0, ctn);
                }
                if (strp.Length > 0 && bContractMarked)
                {
                    UpdateIsBillInput(strp, 0, ctn);
                }
                if (strs.Length > 0)
                {
                    UpdatePreIsBillInput(strs, 0, ctn);
                }
                // The original exception is replaced by a new one carrying only its message, after
                // all the resets above have run.
                throw new Exception(ex.Message);
            }

            // Checked outside the try, so by now every in-progress flag has already been cleared
            // and the merged table is thrown away in favour of the message.
            if (stre != "")
            {
                throw new Exception(stre);
            }
            // Holds the rows merged from every save made in this call, in the order the saves ran.
            return dtbill;
        }

        /// <summary>
        /// 将sql查出来的表格添加到BillChargeItem中
        /// </summary>
        /// <param name="lstCharge"></param>
        /// <param name="dt"></param>
        private void AddBillChargeItem(List<BillChargeItem> lstCharge, DataTable dt)
        {
            // A null or empty table adds nothing. Otherwise every listed column must exist in the
            // result, since DataRow's string indexer throws for an unknown column name.
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    BillChargeItem charge = new BillChargeItem();
                    charge.SKRUserName = PublicFuction.CNullToStr(dt.Rows[i]["SKRUserName"]);
                    charge.KPRUserName = PublicFuction.CNullToStr(dt.Rows[i]["KPRUserName"]);
                    charge.FHRUserName = PublicFuction.CNullToStr(dt.Rows[i]["FHRUserName"]);
                    charge.IsCanBill = PublicFuction.CNullToInt(dt.Rows[i]["IsCanBill"]);
                    charge.TaxRate = PublicFuction.CNullToDec(dt.Rows[i]["TaxRate"]);
                    charge.CustomerID = PublicFuction.CNullToInt64(dt.Rows[i]["CustomerID"]);
                    charge.CustomerName = PublicFuction.CNullToStr(dt.Rows[i]["CustomerName"]);
                    charge.HouseID = PublicFuction.CNullToInt64(dt.Rows[i]["HouseID"]);
                    charge.PrecinctShortName = PublicFuction.CNullToStr(dt.Rows[i]["PrecinctShortName"]);
                    charge.TaxNo = PublicFuction.CNullToStr(dt.Rows[i]["TaxNo"]);
                    // Payment IDs are kept as strings because BillCondition.AddChargeID and the
                    // later comma lists take them in that form.
                    charge.ChargePaymentID = PublicFuction.CNullToStr(dt.Rows[i]["ChargePaymentID"]);
                    charge.CalcStartDate = PublicFuction.CNullToStr(dt.Rows[i]["CalcStartDate"]);
                    charge.DzBillType = PublicFuction.CNullToInt(dt.Rows[i]["DzBillType"]);
                    charge.DZReceiptType = PublicFuction.CNullToInt(dt.Rows[i]["DZReceiptType"]);
                    charge.DZTaxType = PublicFuction.CNullToInt(dt.Rows[i]["DZTaxType"]);
                    charge.BillNo = PublicFuction.CNullToStr(dt.Rows[i]["BillNo"]);
                    // Items are appended, so repeated calls add up the charges from several
                    // lookups in one list.
                    lstCharge.Add(charge);
                }
            }
        }

        /// <summary>
        /// 是否关联订单判断
        /// </summary>
        /// <param name="chargeDetailIds"></param>
        /// <returns>true:关联成功；false:关联失败</returns>
        public bool IsOrderRelation(string chargeDetailIds)
        {
            // Starts as true, so with the check turned off, or a non-positive setting, the charges
            // count as free to use.
            bool IsSuccess = true;

            //首先获取是否配置了超时配置，如果没有配置，默认放行
            COSystemLib.Ado.SystemParamValue sysvalue = new COSystemLib.Ado.SystemParamValue();
            // The parameter value serves both as the on/off switch and as the number of minutes
            // passed to @Minutes.
            string IsCheck = sysvalue.getParamValue("3035151015", "1");
            if (PublicFuction.CNullToInt(IsCheck) > 0)
            {
                //如果配置超时时间，则需要检测订单是否超时
                ParameterList pa = new ParameterList();
                pa.addParameter("@ChargeDetailIds", SqlDbType.VarChar, 1000, chargeDetailIds);
                pa.addParameter("@Minutes", SqlDbType.Int, 8, PublicFuction.CNullToInt(IsCheck));
                // Matches unpaid orders (status 0) whose OrderTime plus the configured minutes is
                // still later than now, linked to any of the given details. With 15 minutes, an
                // order placed at 10:00 matches at 10:10 but not at 10:20.
                var sql = " select 1 from  wygl_charge_Orders o with(nolock)"
                        + " inner join Wygl_Charge_Alipay  a with(nolock) ON o.ID = a.OrderID " +
                          " inner join Wygl_Charge_AlipayRelation b with(nolock) ON  a.ID = b.AlipayID " +
                          " where o.OrderStatus=0 " +
                          " and  DATEADD(MINUTE,@Minutes,OrderTime)>GETDATE() " +
                          " and  b.ChargeDetailID in (" + SafeIdList(chargeDetailIds) + ") ";
                DataTable dt = new DataTable();
                DataSource.Query(sql, pa, dt);
                // Any matching row means one of the details is still held by an unexpired unpaid
                // order, so the result is false.
                if (dt.Rows.Count > 0)
                {
                    IsSuccess = false;
                }
            }
            return IsSuccess;
        }

        /// <summary>
        /// 逗号分隔的ID列表只保留数字ID
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        private static string SafeIdList(string ids)
        {
            // Splits on commas and keeps only tokens that parse as a 64-bit integer after
            // trimming, writing each one back in canonical form. For example, " 12, x,007,," gives
            // "12,7".
            List<string> lstID = new List<string>();
            foreach (string id in PublicFuction.CNullToStr(ids).Split(','))
            {
                long nID;
                if (long.TryParse(id.Trim(), out nID))
                {
                    lstID.Add(nID.ToString());
                }
            }
            // With no valid token, "NULL" is returned, so the caller's IN (NULL) matches no rows
            // instead of producing an empty, invalid list.
            return lstID.Count > 0 ? string.Join(",", lstID) : "NULL";
        }
    }
}
