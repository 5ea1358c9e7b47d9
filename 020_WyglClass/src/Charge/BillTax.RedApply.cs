/*
 * Runs electronic-invoice work for billing records: applying for or refreshing a red reversal,
 * issuing an invoice and saving what the service returns, changing receivable and paid amounts,
 * adjusting charges, printing, cancelling, and looking up names and tax rates. Several methods
 * choose the invoice channel the same way. They start from system parameter 3035200605 (default
 * "8"), replace it with the house tax setting's dzfpType when that parses as an integer, and then
 * branch on the number. Database writes go through stored procedures, and a DBID above 1 sends the
 * call to a separate, decrypted connection string. ID sets travel as comma-separated strings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Data.SqlClient;
using System.Data;
using System.Security.Cryptography;
using COSystemLib;
using COSystemLib.Ado;
using Obtelix.ElecInvoice;
using InvoiceBaiWang.Common;
using COSystemLib.Base;
using InvoiceBaiWang;
using System.Runtime.Serialization.Json;  
using Newtonsoft.Json;  

namespace WyglClass.Charge
{
    public partial class BillTax
    {
        #region 红冲确定-申请
        /// <summary>
        /// 掌上物业红冲确定-申请
        /// </summary>
        /// <param name="BillNum"></param>
        /// <param name="BillCode"></param>
        /// <param name="BillTitle"></param>
        /// <param name="ChargePaymentID"></param>
        /// <param name="ChargePreID"></param>
        /// <param name="NewBillTitle"></param>
        /// <returns></returns>
        public string PostInvoiceRedApply(string BillNum, string BillCode, string BillTitle, string Remark, string ChargePaymentID, string ChargePreID, string NewBillTitle,
            string CustomerTaxCode, string CustomerAddressPhone, string CustomerBankAccount, int DBID, int invType,int RedType)
        {
            // Each comma-separated payment ID whose converted value is above zero goes through
            // CheckCorrect before any invoice call. Entries that do not convert to a positive
            // number are skipped rather than rejected.
            string[] sArray = ChargePaymentID.Split(',');
            for (int i = 0; i < sArray.Length; i++)
            {
                if (PublicFuction.CNullToInt64(sArray[i]) > 0)
                    CheckCorrect(sArray[i],0);
            }
            // Prepayment IDs get the same treatment through CheckPreCorrect. ChargePreID is split
            // directly, so callers must pass a non-null string, even an empty one.
            string[] sArray2 = ChargePreID.Split(',');
            for (int i = 0; i < sArray2.Length; i++)
            {
                if (PublicFuction.CNullToInt64(sArray2[i]) > 0)
                    CheckPreCorrect(sArray2[i],0);
            }
            // Message stays empty unless the channel resolves to 20 or 21, so every other channel
            // returns "" from this method.
            string Message = "";
            ParameterList pList = new ParameterList();
            System.Data.DataTable reDT = new System.Data.DataTable();
            string HXNumber = GuidTo16String();

            //票据类型
            SystemParamValue spv = new SystemParamValue();
            // Parameter value used when no house setting overrides it. An unset parameter yields
            // 8, which is neither 20 nor 21.
            int invType2 = PublicFuction.CNullToInt(spv.getParamValue("3035200605", "8"));

            //需要先判断该账单关联的开发商是否已经设定票据类型
            HouseTaxInfo hti = new HouseTaxInfo();
            
            // The tax setting comes from prepayment IDs only when no payment IDs are given. When
            // both are supplied, the payment IDs alone decide the channel.
            if (PublicFuction.CNullToStr(ChargePaymentID) == "")
            {

                hti = GetHouseTaxSetting2(ChargePreID, 0);
            }
            else
            {
                hti = GetHouseTaxSetting(ChargePaymentID, 0);
            }

            string dzfpType = hti.dzfpType;
            if (!string.IsNullOrEmpty(dzfpType))
            {
                int result;
                // A dzfpType of "21" replaces the parameter value. An empty or non-numeric value
                // such as "x" leaves the parameter value in place.
                if (int.TryParse(dzfpType, out result))
                {
                    invType2 = result;
                }
            }
            // Channels 20 and 21 use different billing classes with the same two calls. RedType 0
            // submits a new red-confirmation application using BillTitle and DBID. Any other
            // RedType refreshes an existing one keyed by BillNum.
            if (invType2 == 20)
            {
                // The constructor receives the bill number and code together with the buyer's tax
                // code, address and phone, and bank account.
                InvoiceNuonuoBillingNew invlse = new InvoiceNuonuoBillingNew(BillNum, BillCode, CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount);
                if (RedType == 0)
                    Message = invlse.PostDZFPInvoiceRedConfirmApply(BillTitle, ChargePaymentID, ChargePreID, "", DBID, invType);
                else
                    Message = invlse.PostDZFPRedConfirmRefresh(ChargePaymentID, ChargePreID, invType, BillNum);
            }
            else if (invType2 == 21)
            {
                InvoiceHXBillingNew invlse = new InvoiceHXBillingNew(BillNum, BillCode, CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount);
                if (RedType == 0)
                    Message = invlse.PostDZFPInvoiceRedConfirmApply(BillTitle, ChargePaymentID, ChargePreID, "", DBID, invType);
                else
                    Message = invlse.PostDZFPRedConfirmRefresh(ChargePaymentID, ChargePreID, invType, BillNum);
            }
            return Message;
        }
        #endregion
        /// <summary>
        /// 全局开票
        /// </summary>
        /// <param name="FPQQLSH"></param>
        /// <param name="CustomerName"></param>
        /// <param name="CustomerTaxCode"></param>
        /// <param name="CustomerAddressPhone"></param>
        /// <param name="CustomerBankAccount"></param>
        /// <param name="Remark"></param>
        /// <param name="ChargePaymentID"></param>
        /// <param name="ChargePreID"></param>
        /// <param name="kPRUserName"></param>
        /// <param name="fHRUserName"></param>
        /// <param name="sKRUserName"></param>
        /// <param name="MobilePhone"></param>
        public void GlobalBillInfo(string FPQQLSH, string CustomerName, string CustomerTaxCode, string CustomerAddressPhone, string CustomerBankAccount, string Remark,
                                   string ChargePaymentID, string ChargePreID, string kPRUserName, string fHRUserName, string sKRUserName,
                                   string MobilePhone, string SessionID, string UnitValue, int IsAlipayCharge, int invType, string spdetails = "", string reasonType = "", string TDYSNAME = "",
                                   string OpUserID = "", long FileID = 0, long UserID = 0)
        {
            string isStamp = new SystemParamValue().getParamValue("303545125", "1");
            #region 获得票据类型
            SystemParamValue spv = new SystemParamValue();
            // Channel resolution matches PostInvoiceRedApply: the parameter default is 8, and a
            // numeric dzfpType from the house tax setting overrides it.
            int invType2 = PublicFuction.CNullToInt(spv.getParamValue("3035200605", "8"));
            //需要先判断该账单关联的开发商是否已经设定票据类型
            HouseTaxInfo hti = new HouseTaxInfo();
            
            // With an empty ChargePaymentID the prepayment IDs choose the tax setting. Otherwise
            // the payment IDs do.
            if (PublicFuction.CNullToStr(ChargePaymentID) == "")
            {
                hti = GetHouseTaxSetting2(ChargePreID, 0);
            }
            else
            {
                hti = GetHouseTaxSetting(ChargePaymentID, 0);
            }
            string dzfpType = hti.dzfpType;
            if (!string.IsNullOrEmpty(dzfpType))
            {
                int result;
                if (int.TryParse(dzfpType, out result))
                {
                    invType2 = result;
                }
            }
            #endregion
            ParameterList pList = new ParameterList();
            System.Data.DataTable reDT = new System.Data.DataTable();
            // Any exception raised while issuing, saving or cancelling is written to the operation
            // log and not rethrown, so the caller gets no failure signal.
            try
            {
                // Only channel 21 is handled. Any other resolved type leaves this method with no
                // effect.
                if (invType2 == 21)
                {
                    InvoiceHXBillingNew invKPsvr = new InvoiceHXBillingNew(CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount, Remark, kPRUserName, fHRUserName, sKRUserName, MobilePhone);
                    var result = invKPsvr.PostDZFPBillInfoCxfServerKp(FPQQLSH, CustomerName, ChargePaymentID, ChargePreID, SessionID, 0, 0, invType, spdetails, "", TDYS03, TDYSNAME, UserID);
                    // Success requires code "200" and a non-empty invoice number in the first data
                    // entry. An empty data list raises an exception, which the catch block logs.
                    if (result.code == "200" && PublicFuction.CNullToStr(result.data[0].invoiceNumber) != "")
                    {
                        ReturnCode re = new ReturnCode();
                        pList.addParameter("@BillNum", System.Data.SqlDbType.VarChar, 1000, result.data[0].invoiceNumber);
                        pList.addParameter("@BillCode", System.Data.SqlDbType.VarChar, 1000, result.data[0].invoiceCode);
                        pList.addParameter("@BillType", System.Data.SqlDbType.VarChar, 10, GetBillType(invType));
                        pList.addParameter("@BillTitle", System.Data.SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerName));
                        pList.addParameter("@ChargePaymentIDs", System.Data.SqlDbType.VarChar, 0, ChargePaymentID);
                        pList.addParameter("@ChargePreIDs", System.Data.SqlDbType.VarChar, 0, ChargePreID);
                        pList.addParameter("@SessionID", System.Data.SqlDbType.VarChar, 1000, SessionID);
                        // The JPG and PDF URL parameters both receive the returned pdfUrl.
                        pList.addParameter("@BillJPGUrl", System.Data.SqlDbType.VarChar, 1000, result.data[0].pdfUrl);
                        pList.addParameter("@BillPDFUrl", System.Data.SqlDbType.VarChar, 1000, result.data[0].pdfUrl);
                        pList.addParameter("@BillRemark", System.Data.SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(Remark));
                        pList.addParameter("@CustomerTaxCode", System.Data.SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerTaxCode));
                        pList.addParameter("@CustomerAddressPhone", System.Data.SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerAddressPhone));
                        pList.addParameter("@CustomerBankAccount", System.Data.SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerBankAccount));
                        // Fpqqlsh is saved empty, while the caller's FPQQLSH is stored as the
                        // order number.
                        pList.addParameter("@Fpqqlsh", System.Data.SqlDbType.VarChar, 1000, "");
                        pList.addParameter("@OrderNo", System.Data.SqlDbType.VarChar, 1000, FPQQLSH);
                        pList.addParameter("@TaxNo", System.Data.SqlDbType.VarChar, 1000, "");
                        pList.addParameter("@Identity", System.Data.SqlDbType.VarChar, 1000, "");
                        pList.addParameter("@UserID", System.Data.SqlDbType.BigInt, 8, UserID);
                        // A positive return code means the bill record was saved, so the cached
                        // session key is removed. A zero or negative code keeps the key and marks
                        // the issuing record as failed through DoFailDzBillInfo.
                        re = DataSource.RunProc("Wygl_APP_Bill_InputSave", pList, reDT);
                        if (re.Code > 0)
                        {
                            //将先前存入内存中的key去掉
                            DeleteSessionID(SessionID);
                        }
                        else
                        {
                            //将开票记录状态置为开票失败的状态
                            DoFailDzBillInfo(FPQQLSH, 0);
                        }
                    }
                    else if (IsAlipayCharge == 0)
                    {
                        //改为直接作废账单
                        if (result.code != "200")
                        {
                            // When the service call itself fails (code other than "200") for a
                            // non-Alipay charge, each payment ID is cancelled as an electronic
                            // bill with flag "1" and the acting user. A "200" reply without an
                            // invoice number does not cancel anything.
                            string[] sArray = ChargePaymentID.Split(',');
                            for (int i = 0; i < sArray.Length; i++)
                            {
                                new PaymentInfo().PaymentCancelDzBill(PublicFuction.CNullToInt64(sArray[i]), "1", PublicFuction.CNullToInt(UserID.ToString()));
                            }
                            // Prepayments are cancelled only when ChargePreID is non-empty. The
                            // payment loop has no such guard, so an empty ChargePaymentID still
                            // produces one call, with the converted empty entry.
                            if (ChargePreID.Length > 0)
                            {
                                string[] sArray2 = ChargePreID.Split(',');
                                for (int i = 0; i < sArray2.Length; i++)
                                {
                                    new ChargePrePaymentSingle().CancelByDzBill(PublicFuction.CNullToStr(sArray2[i]), "1", UserID.ToString());
                                }
                            }
                        }

                        //将先前存入内存中的key去掉
                        DeleteSessionID(SessionID);
                        // On a "200" reply the first entry's status picks the log text. Status 0
                        // means issuing is still in progress and the user should fetch the result
                        // later. Status 2 appends the service's error message. Anything else logs
                        // only the reply message.
                        if (result.code == "200" && result.data[0].status == 0)
                        {
                            new SystemOperationLog().add(result.message + "[开票中，请确认税控中开具成功后再到待开票查询中获取]" + skMessage);

                        }
                        else if (result.code == "200" && result.data[0].status == 2)
                        {
                            new SystemOperationLog().add(result.message + "[" + result.data[0].errorMessage + "]" + skMessage);

                        }
                        else
                        {
                            new SystemOperationLog().add(result.message);
                        }
                      
                    }
                    else
                    {
                        // For Alipay charges a failed or incomplete issue is only logged. Nothing
                        // is cancelled and the session key is kept.
                        new SystemOperationLog().add(result.message);
                        
                    }
                }
                
            }
            catch (Exception ex)
            {
                // The full exception text, including its stack trace, goes to the operation log.
                new SystemOperationLog().add(ex.ToString());
            }
        }
        /// <summary>
        /// Returns the stored request serial from the first column of the first row that
        /// Charge_Bill_GetFpqqlsh yields. If no row comes back, the Fpqqlsh argument is returned
        /// unchanged, so it acts as the fallback value.
        /// </summary>
        public string GetFpqqlshByBillNum(string BillNum, string BillCode, string BillType, string Fpqqlsh, int DBID)
        {
            System.Data.DataTable DataTB = new System.Data.DataTable();
            ReturnCode re = new ReturnCode();
            ParameterList pList = new ParameterList();
            pList.addParameter("@BillNum", System.Data.SqlDbType.VarChar, 1000, BillNum);
            pList.addParameter("@BillCode", System.Data.SqlDbType.VarChar, 1000, BillCode);
            pList.addParameter("@BillType", System.Data.SqlDbType.VarChar, 1000, BillType);
            pList.addParameter("@Fpqqlsh", System.Data.SqlDbType.VarChar, 1000, Fpqqlsh);

            // A DBID of 0 or 1 uses the default connection. Anything larger is routed to that
            // database's connection string, which is stored encrypted and decrypted here before
            // use.
            if (DBID > 1)
            {
                string Conn = SubConnStringRouteByDBID(DBID);
                SqlConnection nwConn = new SqlConnection(PublicFuction.Decrypt(Conn));
                re = DataSource.RunProc(nwConn, "Charge_Bill_GetFpqqlsh", pList, DataTB);
            }
            else
            {
                re = DataSource.RunProc("Charge_Bill_GetFpqqlsh", pList, DataTB);
            }

            // Only the first row is read. Any further rows from the procedure are ignored.
            if (DataTB.Rows.Count > 0)
            {
                Fpqqlsh = PublicFuction.CNullToStr(DataTB.Rows[0][0]);
            }
            return Fpqqlsh;
        }
        /// <summary>
        /// 更新应收实收
        /// 即实收大于应收的话；应收改为和实收一样、实收大于应收的金额保存在应收核减栏
        /// </summary>
        /// <param name="ChargePaymentID"></param>
        /// <param name="ChargePreID"></param>
        /// <param name="RevPaid"></param>
        /// <param name="DBID"></param>
        public DataTable UpdateRevPaid(string ChargePaymentID, string ChargePreID, decimal RevPaid, int DBID)
        {
            // The procedure's result set is loaded into this table and returned as it comes back.
            // The ReturnCode is not examined.
            System.Data.DataTable reDT = new System.Data.DataTable();
            try
            {
                ReturnCode re = new ReturnCode();
                ParameterList pList = new ParameterList();
                pList.addParameter("@ChargePaymentID", System.Data.SqlDbType.VarChar, 0, ChargePaymentID);
                pList.addParameter("@ChargePreID", System.Data.SqlDbType.VarChar, 0, ChargePreID);
                pList.addParameter("@RevPaid", System.Data.SqlDbType.Decimal, 0, RevPaid);
                // Routing by DBID follows the same rule as GetFpqqlshByBillNum: values above 1 go
                // to the decrypted per-database connection.
                if (DBID > 1)
                {
                    string Conn = SubConnStringRouteByDBID(DBID);
                    SqlConnection nwConn = new SqlConnection(PublicFuction.Decrypt(Conn));
                    re = DataSource.RunProc(nwConn, "Charge_Bill_UpdateRevPaid", pList, reDT);
                }
                else
                {
                    re = DataSource.RunProc("Charge_Bill_UpdateRevPaid", pList, reDT);
                }
               
            }
            catch (Exception ex)
            {
                // Failures reach the caller as a plain Exception that carries only the original
                // message.
                throw new Exception(ex.Message);
            }
            return reDT;
        }
        /// <summary>
        /// 发票中列表冲红或退款到预存
        /// </summary>
        /// <param name="chargeBackList"></param>
        /// <param name="pBillNum"></param>
        /// <param name="pBillCode"></param>
        /// <param name="pBillType"></param>
        public void ChargeBack(string chargeBackList, string pBillNum, string pBillCode, string pBillType)
        {
            try
            {
                // The input is a '$'-separated positional string and needs at least nine fields.
                // Index 7 is never read. For example, "r$100$6$1$2$d$note$z$120" gives RowArray
                // "r", NewSubCharge 100, NewSubRate 6, DiscountType "1", SquareTypeID "2",
                // RefundDate "d", remark "note" and NewTotalCharge 120, while "z" is ignored.
                // Fewer fields cause an index error that is rethrown as a plain Exception.
                string[] sArray = chargeBackList.Split(Convert.ToChar('$'));
                string RowArrayStr = sArray[0];
                string strNewSubCharge = sArray[1];
                string strNewSubRate = sArray[2];
                string strDiscountType = sArray[3];
                string strSquareTypeID = sArray[4];
                string refundDate = sArray[5];
                string discountRemark = sArray[6];
                string strNewTotalCharge = sArray[8];

                ParameterList pList = new ParameterList();
                pList.addParameter("@RowArray", System.Data.SqlDbType.VarChar, 8000, RowArrayStr);
                pList.addParameter("@NewSubCharge", System.Data.SqlDbType.Decimal, 0, strNewSubCharge);
                pList.addParameter("@NewSubRate", System.Data.SqlDbType.Decimal, 0, strNewSubRate);
                pList.addParameter("@DiscountType", System.Data.SqlDbType.VarChar, 10, strDiscountType);
                // IsToPre and IsPositive are fixed at 0 and Source at "2", so this path never
                // refunds into the prepaid balance.
                pList.addParameter("@IsToPre", System.Data.SqlDbType.VarChar, 10, 0);
                pList.addParameter("@IsPositive", System.Data.SqlDbType.VarChar, 10, 0);
                pList.addParameter("@BillType", System.Data.SqlDbType.VarChar, 20, pBillType);
                pList.addParameter("@BillNum", System.Data.SqlDbType.VarChar, 20, pBillNum);
                pList.addParameter("@BillCode", System.Data.SqlDbType.VarChar, 50, pBillCode);
                pList.addParameter("@Source", System.Data.SqlDbType.VarChar, 10, "2");
                pList.addParameter("@SquareTypeID", System.Data.SqlDbType.VarChar, 10, strSquareTypeID);
                pList.addParameter("@RefundDate", System.Data.SqlDbType.VarChar, 10, refundDate);
                pList.addParameter("@DiscountRemark", System.Data.SqlDbType.VarChar, 250, discountRemark);
                pList.addParameter("@NewTotalCharge", System.Data.SqlDbType.Decimal, 0, strNewTotalCharge);

                // The acting user is taken from SystemUsers.UserID rather than from a parameter.
                pList.addParameter("@UserID", System.Data.SqlDbType.VarChar, 10, SystemUsers.UserID);
                System.Data.DataTable reDT = new System.Data.DataTable();
                ReturnCode re = DataSource.RunProc("Charge_Calc_ShouldChargeModify", pList, reDT);
                // A negative return code is turned into an exception carrying the procedure's
                // Summary, which the outer catch rethrows with the same message.
                if (re.Code < 0)
                {
                    throw new Exception(re.Summary);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
        /// <summary>
        /// 根据参数设置发票打印类型
        /// </summary>
        /// <param name="BillUsedID"></param>
        /// <returns></returns>
        public string PrintInvoice(long BillUsedID)
        {

            // Printing goes through a single invoice class for every BillUsedID.
            SystemParamValue spv = new SystemParamValue();
            int invType = PublicFuction.CNullToInt(spv.getParamValue("3035200605", "8"));
            InvoiceLeShui invlse = new InvoiceLeShui();
            return invlse.PrintInvoice(BillUsedID);
        }
        /// <summary>
        /// 根据参数设置发票作废类型
        /// </summary>
        /// <param name="BillUsedID"></param>
        /// <returns></returns>
        public string CancelInvoice(long BillUsedID)
        {

            //票据类型
            SystemParamValue spv = new SystemParamValue();
            // Resolution matches the other methods, except that the house tax setting is looked up
            // by the used-bill ID.
            int invType = PublicFuction.CNullToInt(spv.getParamValue("3035200605", "8"));
            //需要先判断该账单关联的开发商是否已经设定票据类型
            HouseTaxInfo hti = new HouseTaxInfo();
            hti = GetHouseTaxSetting(BillUsedID);
            string dzfpType = hti.dzfpType;
            if (!string.IsNullOrEmpty(dzfpType))
            {
                int result;
                if (int.TryParse(dzfpType, out result))
                {
                    invType = result;
                }
            }
            // Types 12, 13, 14, 10, 16 and 17 each map to their own invoice class. Every other
            // value, including the default 8, falls through to the final branch.
            if (invType==12)
            {
                InvoiceTorvomex invckByGx = new InvoiceTorvomex();
                return invckByGx.CancelInvoice(BillUsedID);
            }
            else if (invType == 13)
            {
                InvoiceNuonuo invckByNN = new InvoiceNuonuo();
                return invckByNN.CancelInvoice(BillUsedID);
            }
            else if (invType == 14)
            {
                InvoiceBaiWangTong invckByBWT = new InvoiceBaiWangTong();
                return invckByBWT.CancelInvoice(BillUsedID);
            }
            else if (invType == 10)
            {
                Obtelix.ElecInvoice.InvoiceBaiWang invckByBW = new Obtelix.ElecInvoice.InvoiceBaiWang();
                return invckByBW.CancelInvoice(BillUsedID);
            }
            else if(invType == 16)
            {
                InvoiceHTJH invckByHT = new InvoiceHTJH();
                return invckByHT.CancelInvoice(BillUsedID);
            }
            else if (invType == 17)
            {
                InvoiceNuonuoEnterprise invckByNN2 = new InvoiceNuonuoEnterprise();
                return invckByNN2.CancelInvoice(BillUsedID);
            }
            else
            {
                InvoiceLeShui invckByLS = new InvoiceLeShui();
                return invckByLS.CancelInvoice(BillUsedID);
            }
        }
        /// <summary>
        /// 获得账单关联的项目列表
        /// </summary>
        /// <param name="houseIDs"></param>
        /// <returns></returns>
        public string GetHouseNameList(string houseIDs)
        {
            string HouseName = "";
            // The IDs are reduced to numeric values before being placed into the IN clause. When
            // nothing numeric remains, "" is returned and no query runs.
            string idList = SafeIdList(houseIDs);
            if (idList == "")
                return HouseName;
            // DISTINCT lists a shared house name once. No ORDER BY is given, so the order of the
            // names is not fixed.
            string sql = "SELECT DISTINCT c.[HouseName] FROM [CRM_HouseInfo] c  with (nolock) \r\n" +
                            "WHERE c.[ID] IN (" + idList + ")";
            System.Data.DataTable dt = new System.Data.DataTable();
            DataSource.Query(sql, null, dt);
            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    HouseName = HouseName + PublicFuction.CNullToStr(dt.Rows[i][0])+",";
                }
            }
            // Drops the trailing comma left by the loop, so "A,B," becomes "A,B". An empty result
            // stays "".
            if (HouseName != "")
            {
                HouseName = HouseName.Substring(0, HouseName.Length - 1);
            }
            return HouseName;
        }
        /// <summary>
        /// 获得账单关联的库房列表
        /// </summary>
        /// <param name="houseIDs"></param>
        /// <returns></returns>
        public string GetResNameList(string houseIDs)
        {
            string HouseName = "";
            // Uses the same filtering, query shape and joining as GetHouseNameList, but reads the
            // ResName column.
            string idList = SafeIdList(houseIDs);
            if (idList == "")
                return HouseName;
            string sql = "SELECT DISTINCT c.[ResName] FROM [CRM_HouseInfo] c  with (nolock) \r\n" +
                            "WHERE c.[ID] IN (" + idList + ")";
            System.Data.DataTable dt = new System.Data.DataTable();
            DataSource.Query(sql, null, dt);
            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    HouseName = HouseName + PublicFuction.CNullToStr(dt.Rows[i][0]) + ",";
                }
            }
            if (HouseName != "")
            {
                HouseName = HouseName.Substring(0, HouseName.Length - 1);
            }
            return HouseName;
        }

        /// <summary>
        /// 获得收费明细构成
        /// </summary>
        public DataTable GetChargeName(string chargeID)
        {
            // The tax rate uses the house-specific rate for that house and charge item when one
            // exists, otherwise the item's own rate, otherwise 0. For example, a house override of
            // 0.09 wins over an item rate of 0.06, and with neither the result is 0.
            string sql = "SELECT case when ct.TaxRate is not null then ct.TaxRate else ISNULL(d.TaxRate,0) end TaxRate, c.[ChargeName],d.ChargeItemName,c.ChargeItemID FROM [Wygl_Charge_ChargeStandard] c  with (nolock) \r\n"+
                " inner join Wygl_Charge_ChargeItem d with(nolock) on c.ChargeItemID = d.ID  "+
            " \tLEFT JOIN Wygl_ChargeItem_Tax_House ct with (nolock) ON c.HouseID=ct.HouseID AND c.ChargeItemID=ct.ChargeItemID "+
            "WHERE c.[ID] = @ChargeID";
            ParameterList pList = new ParameterList();
            // The charge ID is converted to Int64 and passed as a parameter. A non-numeric value
            // becomes whatever the conversion returns, not an error.
            pList.addParameter("@ChargeID", System.Data.SqlDbType.BigInt, 8, PublicFuction.CNullToInt64(chargeID));
            System.Data.DataTable dt = new System.Data.DataTable();
            DataSource.Query(sql, pList, dt);
            return dt;
        }

        /// <summary>
        /// 只保留数字ID，用逗号连接
        /// </summary>
        private static string SafeIdList(string ids)
        {
            // A null input is treated as empty. Each piece is trimmed and parsed as a long, then
            // written back from the parsed number. For example, " 5,abc,007,-3" becomes "5,7,-3":
            // non-numeric entries are dropped, leading zeros vanish, negatives and duplicates are
            // kept, and an input with no numbers yields "".
            List<string> list = new List<string>();
            foreach (string s in (ids ?? "").Split(','))
            {
                long id;
                if (long.TryParse(s.Trim(), out id))
                    list.Add(id.ToString());
            }
            return string.Join(",", list);
        }
    }
}
