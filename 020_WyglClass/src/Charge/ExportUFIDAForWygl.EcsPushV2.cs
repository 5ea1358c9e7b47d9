/*
 * Builds one financial voucher batch into a JSON request, posts it to an external finance service
 * and records the outcome. PostCWToECSInterface reads the batch through the
 * Charge_API_CWECSInterface_GetDetail procedure. It picks one of four request shapes by the
 * batch's VoucherType: receivable income, collection, refund or transfer. It serializes that
 * shape, posts it to a path under a configured base address, then writes a log row through
 * SaveECSLog and updates the batch with a key or the returned error message.
 * CreateCWToECSInterface runs the matching save procedure and returns an ID read from its result,
 * and the last method is a shorter overload for a paged detail query.
 */
using System;
using System.Data;
using COSystemLib.Ado;
using System.Collections;
using System.Collections.Generic;
using COSystemLib.Base;
using COSystemLib;
using Newtonsoft.Json;

namespace WyglClass.Charge
{
    public partial class ExportUFIDAForWygl
    {
        /// <summary>
        /// 推送财务接口2.0
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public ECSSalesResult PostCWToECSInterface(string ID)
        {

            // Returned unchanged whenever no post happens or the response is empty (no header row,
            // blank base address, empty reply), so callers get a freshly constructed result object
            // rather than null.
            ECSSalesResult eCSResult = new ECSSalesResult();//返回结果对象
            // JavaScriptSerializer builds the outgoing body, while Newtonsoft only parses the
            // reply further down; the two are not interchangeable here because of the escape
            // handling applied after each Serialize call.
            System.Web.Script.Serialization.JavaScriptSerializer javaScriptSerializer = new System.Web.Script.Serialization.JavaScriptSerializer();
            // Raised to the largest int so that a batch with many detail or invoice rows does not
            // exceed the serializer's default length limit and throw during serialization.
            javaScriptSerializer.MaxJsonLength = Int32.MaxValue;
            //返回请求信息
            string responseStr = string.Empty;//返回数据
            // Both strings are declared outside the try block so the catch handler can log
            // whatever request was built and whatever reply arrived before the failure.
            string requestStr = string.Empty;//请求数据
            DataSet ds = new DataSet();
            ParameterList pPars = new ParameterList();
            // The string ID is converted to Int64 to fit the BigInt parameter; the current user's
            // ID is passed along with it.
            pPars.addParameter("@ID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(ID));
            pPars.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            // The result is read by position: table 0 is the batch header, of which only the first
            // row is used; table 1 holds detail lines and table 2 invoices. The refund and
            // transfer branches also read table 3. Only Tables.Count > 0 is checked, so the
            // procedure must return at least three tables whenever it returns any, and four for
            // types 3 and 4.
            DataSource.RunProc("Charge_API_CWECSInterface_GetDetail", pPars, ds);
            if (ds.Tables.Count > 0)
            {
                DataTable dtMain = ds.Tables[0];
                DataTable dtDetail = ds.Tables[1];
                DataTable dtInvoice = ds.Tables[2];
                // With no header row nothing is built, posted or logged, and the default result
                // object is returned.
                if (dtMain.Rows.Count > 0)
                {
                    SystemParamValue spv = new SystemParamValue();
                    // Only the base address comes from the system parameter; the endpoint path is
                    // appended inside the try block according to VoucherType.
                    string URL = spv.getParamValue("30320002", "1").ToString();
                    // VoucherType drives two separate branchings: which payload is built here and
                    // which endpoint is chosen in the try block below, so the two must be changed
                    // together. Above 10 gives receivable income, 2 collection, 3 refund, 4
                    // transfer; any other value builds no payload and leaves requestStr empty.
                    int VoucherType = PublicFuction.CNullToInt(dtMain.Rows[0]["VoucherType"]);
                    string VoucherBatchGuid = PublicFuction.CNullToStr(dtMain.Rows[0]["VoucherBatchGuid"]);
                    string VoucherDate = PublicFuction.CNullToStr(dtMain.Rows[0]["VoucherDate"]);
                    if (VoucherType > 10)//应收收入单
                    {
                        // Income type per voucher type: 13 or 15 gives "03", 14 gives "04", and
                        // any other type above 10 (for example 11, 12 or 16) keeps "02". The value
                        // is the same for every detail line in the batch.
                        string incomeType = "02";
                        if (VoucherType == 13 || VoucherType == 15)
                        {
                            incomeType = "03";
                        }
                        if (VoucherType == 14)
                        {
                            incomeType = "04";
                        }
                        ECSReceivable eCSReceivable = new ECSReceivable();
                        // The title joins the voucher date, PreSaleNo, a label and the begin-end
                        // period in brackets, all dates as yyyyMMdd; the other three branches use
                        // the same pattern with a different label, while applyTime uses
                        // yyyy-MM-dd.
                        eCSReceivable.title = PublicFuction.CNullToDate(VoucherDate).ToString("yyyyMMdd") + "-" + PublicFuction.CNullToStr(dtMain.Rows[0]["PreSaleNo"]) + "收入入账【" + PublicFuction.CNullToDate(dtMain.Rows[0]["VoucherBeginDate"]).ToString("yyyyMMdd") + "-" + PublicFuction.CNullToDate(dtMain.Rows[0]["VoucherEndDate"]).ToString("yyyyMMdd") + "】";
                        // VoucherBatchGuid doubles as the business number sent to the service and
                        // as the key for the log rows and batch updates after the reply.
                        eCSReceivable.busiSysNo = VoucherBatchGuid;
                        eCSReceivable.sourceSys = "002";//传递002即可
                        eCSReceivable.applyName = PublicFuction.CNullToStr(dtMain.Rows[0]["Account"]);
                        eCSReceivable.applyDept = PublicFuction.CNullToStr(dtMain.Rows[0]["DepartmentID"]);
                        eCSReceivable.applyTime = PublicFuction.CNullToDate(VoucherDate).ToString("yyyy-MM-dd");
                        eCSReceivable.propertyPro = PublicFuction.CNullToStr(dtMain.Rows[0]["PreSaleNo"]);
                        eCSReceivable.busiComp = PublicFuction.CNullToStr(dtMain.Rows[0]["Org_Code"]);
                        eCSReceivable.customer = "";
                        eCSReceivable.remarks = "";


                        List<IncomeDetailArea> incomeDetailAreaList = new List<IncomeDetailArea>();
                        for (int i = 0; i < dtDetail.Rows.Count; i++)
                        {
                            IncomeDetailArea incomeDetailArea = new IncomeDetailArea();
                            DataRow dr = dtDetail.Rows[i];

                            incomeDetailArea.incomeType = incomeType;
                            incomeDetailArea.chargePro = PublicFuction.CNullToStr(dr["ChargeItemCode"]);
                            // busiDept is taken from the header row, not the detail row, so every
                            // line of the batch carries the same department code.
                            incomeDetailArea.busiDept = PublicFuction.CNullToStr(dtMain.Rows[0]["Dep_Code"]);
                            // All per-line amounts are fixed to two decimals with "0.00", so
                            // 1234.5 is sent as "1234.50" and 0 as "0.00".
                            incomeDetailArea.receivableAmount = PublicFuction.CNullToDec(dr["TotalAmount"]).ToString("0.00");
                            // TaxRate is stored as a percentage and divided by 100 before rounding
                            // to two places, so 6 becomes "0.06". Math.Round on a decimal defaults
                            // to round-half-to-even, so 6.5 gives 0.065 and then "0.06", while
                            // 13.5 gives 0.135 and then "0.14".
                            incomeDetailArea.tariffReat = Math.Round(PublicFuction.CNullToDec(dr["TaxRate"]) / 100, 2).ToString("0.00");
                            incomeDetailArea.amountExcludTax = PublicFuction.CNullToDec(dr["NotTaxAmount"]).ToString("0.00");
                            incomeDetailArea.taxAmount = PublicFuction.CNullToDec(dr["TaxAmount"]).ToString("0.00");
                            // IsModify equal to 1 marks the line YSLX02; any other value,
                            // including 0, gives YSLX01.
                            incomeDetailArea.receivableType = PublicFuction.CNullToInt(dr["IsModify"]) == 1 ? "YSLX02" : "YSLX01";
                            incomeDetailAreaList.Add(incomeDetailArea);
                        }
                        eCSReceivable.incomeDetailArea = incomeDetailAreaList;
                        requestStr = javaScriptSerializer.Serialize(eCSReceivable).Replace(@"\u003e", ">");
                    }
                    else if (VoucherType == 2)//收款交账
                    {
                        ECSSales eCSSales = new ECSSales();
                        eCSSales.title = PublicFuction.CNullToDate(VoucherDate).ToString("yyyyMMdd") + "-" + PublicFuction.CNullToStr(dtMain.Rows[0]["PreSaleNo"]) + "收款交账【" + PublicFuction.CNullToDate(dtMain.Rows[0]["VoucherBeginDate"]).ToString("yyyyMMdd") + "-" + PublicFuction.CNullToDate(dtMain.Rows[0]["VoucherEndDate"]).ToString("yyyyMMdd") + "】";
                        eCSSales.busiSysNo = VoucherBatchGuid;
                        eCSSales.sourceSys = "002";//传递002即可
                        eCSSales.applyName = PublicFuction.CNullToStr(dtMain.Rows[0]["Account"]);
                        eCSSales.applyDept = PublicFuction.CNullToStr(dtMain.Rows[0]["DepartmentID"]);
                        eCSSales.applyTime = PublicFuction.CNullToDate(VoucherDate).ToString("yyyy-MM-dd");
                        eCSSales.propertyPro = PublicFuction.CNullToStr(dtMain.Rows[0]["PreSaleNo"]);
                        eCSSales.busiComp = PublicFuction.CNullToStr(dtMain.Rows[0]["Org_Code"]);
                        eCSSales.collNo = "";
                        // paymentAmount copies the header's VoucherBatchAmount as text without the
                        // "0.00" formatting used on the line amounts, so its decimal places are
                        // whatever the column's string form gives.
                        eCSSales.paymentAmount = PublicFuction.CNullToStr(dtMain.Rows[0]["VoucherBatchAmount"]);
                        eCSSales.paidAmount = "0";
                        eCSSales.totalCommission = "0";
                        // The payment period is the header's begin and end dates as yyyyMMdd
                        // joined by a hyphen, the same range shown in the title.
                        eCSSales.paymentPeriod = PublicFuction.CNullToDate(dtMain.Rows[0]["VoucherBeginDate"]).ToString("yyyyMMdd") + "-" + PublicFuction.CNullToDate(dtMain.Rows[0]["VoucherEndDate"]).ToString("yyyyMMdd");
                        eCSSales.remarks = "";
                        List<SalesDetailArea> salesDetailList = new List<SalesDetailArea>();
                        for (int i = 0; i < dtDetail.Rows.Count; i++)
                        {
                            SalesDetailArea salesDetailArea = new SalesDetailArea();
                            DataRow dr = dtDetail.Rows[i];
                            salesDetailArea.merchants = PublicFuction.CNullToStr(dr["CustomerCode"]);
                            salesDetailArea.chargePro = PublicFuction.CNullToStr(dr["ChargeItemCode"]);
                            salesDetailArea.busiDept = PublicFuction.CNullToStr(dtMain.Rows[0]["Dep_Code"]);
                            salesDetailArea.paymentMethod = PublicFuction.CNullToStr(dr["SquareTypeCode"]);
                            // paymentType prefixes "0" to the detail row's VoucherType, so 2
                            // becomes "02"; a two-digit value such as 12 would become "012".
                            salesDetailArea.paymentType = "0" + PublicFuction.CNullToStr(dr["VoucherType"]);
                            salesDetailArea.receivableAmount = PublicFuction.CNullToDec(dr["TotalAmount"]).ToString("0.00");
                            salesDetailArea.tariffReat = Math.Round(PublicFuction.CNullToDec(dr["TaxRate"]) / 100, 2).ToString("0.00");
                            salesDetailArea.amountExcludTax = PublicFuction.CNullToDec(dr["NotTaxAmount"]).ToString("0.00");
                            salesDetailArea.taxAmount = PublicFuction.CNullToDec(dr["TaxAmount"]).ToString("0.00");
                            salesDetailArea.taxcalculation = PublicFuction.CNullToStr(dr["Taxcalculation"]);
                            // contractNo is set on the header object inside the loop, so after the
                            // loop it holds the last detail row's ChargeItemBusiness; with no
                            // detail rows it is never assigned.
                            eCSSales.contractNo = PublicFuction.CNullToStr(dr["ChargeItemBusiness"]);
                            // creditIncome is YES only when SubjectCode is exactly the string
                            // "300140"; every other code, including an empty one, sends NO.
                            salesDetailArea.creditIncome = PublicFuction.CNullToStr(dr["SubjectCode"]) == "300140" ? "YES" : "NO";
                            salesDetailList.Add(salesDetailArea);
                        }
                        // Each invoice row becomes one summary entry with totals and a BillCount;
                        // the refund and transfer branches instead send InvoiceDetailArea2 entries
                        // carrying the individual invoice number and code.
                        List<InvoiceDetailArea> invoiceDetailList = new List<InvoiceDetailArea>();
                        for (int i = 0; i < dtInvoice.Rows.Count; i++)
                        {
                            InvoiceDetailArea invoiceDetailArea = new InvoiceDetailArea();
                            DataRow dr = dtInvoice.Rows[i];
                            invoiceDetailArea.invoiceType = PublicFuction.CNullToStr(dr["invoiceType"]);
                            invoiceDetailArea.amountIncludingTax = PublicFuction.CNullToDec(dr["TotalAmount"]).ToString("0.00");
                            invoiceDetailArea.amountExcludingTax = PublicFuction.CNullToDec(dr["NotTaxAmount"]).ToString("0.00");
                            invoiceDetailArea.taxAmount = PublicFuction.CNullToDec(dr["TaxAmount"]).ToString("0.00");
                            invoiceDetailArea.invoiceQuantity = PublicFuction.CNullToStr(dr["BillCount"]);
                            invoiceDetailList.Add(invoiceDetailArea);
                        }
                        eCSSales.salesDetailArea = salesDetailList;
                        eCSSales.invoiceDetailArea = invoiceDetailList;
                        requestStr = javaScriptSerializer.Serialize(eCSSales).Replace(@"\u003e", ">");
                    }
                    //退款报账
                    else if (VoucherType == 3)
                    {
                        DataTable dtRef = new DataTable();
                        List<DeductionArea> deductionList = new List<DeductionArea>();
                        ECSRefund eCSRefund = new ECSRefund();
                        eCSRefund.title = PublicFuction.CNullToDate(VoucherDate).ToString("yyyyMMdd") + "-" + PublicFuction.CNullToStr(dtMain.Rows[0]["PreSaleNo"]) + "退款交账【" + PublicFuction.CNullToDate(dtMain.Rows[0]["VoucherBeginDate"]).ToString("yyyyMMdd") + "-" + PublicFuction.CNullToDate(dtMain.Rows[0]["VoucherEndDate"]).ToString("yyyyMMdd") + "】";
                        eCSRefund.busiSysNo = VoucherBatchGuid;
                        eCSRefund.sourceSys = "002";//传递002即可
                        eCSRefund.applyName = PublicFuction.CNullToStr(dtMain.Rows[0]["Account"]);
                        eCSRefund.applyDept = PublicFuction.CNullToStr(dtMain.Rows[0]["DepartmentID"]);
                        eCSRefund.applyTime = PublicFuction.CNullToDate(VoucherDate).ToString("yyyy-MM-dd");
                        eCSRefund.propertyPro = PublicFuction.CNullToStr(dtMain.Rows[0]["PreSaleNo"]);
                        eCSRefund.busiComp = PublicFuction.CNullToStr(dtMain.Rows[0]["Org_Code"]);
                        eCSRefund.refundAmount = PublicFuction.CNullToStr(dtMain.Rows[0]["VoucherBatchAmount"]);
                        eCSRefund.paymentPeriod = PublicFuction.CNullToDate(dtMain.Rows[0]["VoucherBeginDate"]).ToString("yyyyMMdd") + "-" + PublicFuction.CNullToDate(dtMain.Rows[0]["VoucherEndDate"]).ToString("yyyyMMdd");
                        eCSRefund.remarks = "";
                        // fileNo and docId from the header row are sent only in the refund shape.
                        eCSRefund.fileNo = PublicFuction.CNullToStr(dtMain.Rows[0]["fileNo"]);
                        eCSRefund.docId = PublicFuction.CNullToStr(dtMain.Rows[0]["docId"]);
                        List<RefundInformArea> refundInformAreaList = new List<RefundInformArea>();
                        for (int i = 0; i < dtDetail.Rows.Count; i++)
                        {
                            RefundInformArea refundInformArea = new RefundInformArea();
                            DataRow dr = dtDetail.Rows[i];
                            refundInformArea.merchants = PublicFuction.CNullToStr(dr["CustomerCode"]);
                            refundInformArea.chargePro = PublicFuction.CNullToStr(dr["ChargeItemCode"]);                            
                            // refundAmount and actualRefundAmount are both filled from the same
                            // TotalAmount, so they are always equal for each line.
                            refundInformArea.refundAmount = PublicFuction.CNullToDec(dr["TotalAmount"]).ToString("0.00");
                            refundInformArea.actualRefundAmount = PublicFuction.CNullToDec(dr["TotalAmount"]).ToString("0.00");
                            if (dtRef.Rows.Count>0)
                            {
                                refundInformArea.offsetAmount = PublicFuction.CNullToDec(dtRef.Rows[0]["OccurBalance"]).ToString("0.00");
                            }
                            else
                            {
                                refundInformArea.offsetAmount = "0";
                            }
                           
                            refundInformArea.tariffReat = Math.Round(PublicFuction.CNullToDec(dr["TaxRate"]) / 100, 2).ToString("0.00");
                            refundInformArea.amountExcludTax = PublicFuction.CNullToDec(dr["NotTaxAmount"]).ToString("0.00");
                            refundInformArea.taxAmount = PublicFuction.CNullToDec(dr["TaxAmount"]).ToString("0.00");
                            refundInformArea.taxcalculation = PublicFuction.CNullToStr(dr["Taxcalculation"]);
                            refundInformArea.paymentType = "0" + PublicFuction.CNullToStr(dr["VoucherType"]);
                            // originalBillNo links each refund line back to the bill named in
                            // RefBillNum.
                            refundInformArea.originalBillNo = PublicFuction.CNullToStr(dr["RefBillNum"]);
                            refundInformAreaList.Add(refundInformArea);
                        }
                        List<InvoiceDetailArea2> invoiceDetailList = new List<InvoiceDetailArea2>();
                        for (int i = 0; i < dtInvoice.Rows.Count; i++)
                        {
                            InvoiceDetailArea2 invoiceDetailArea = new InvoiceDetailArea2();
                            DataRow dr = dtInvoice.Rows[i];
                            // Every invoice row keeps its own number, code, type and tax goods
                            // code, with amounts formatted to two decimals.
                            invoiceDetailArea.invoiceNumber = PublicFuction.CNullToStr(dr["BillNum"]);
                            invoiceDetailArea.invoiceCode = PublicFuction.CNullToStr(dr["BillCode"]);
                            invoiceDetailArea.invoiceType = PublicFuction.CNullToStr(dr["invoiceType"]);
                            invoiceDetailArea.invoiceItem = PublicFuction.CNullToStr(dr["GoodsTaxNo"]);
                            invoiceDetailArea.includeTaxAmount = PublicFuction.CNullToDec(dr["TotalAmount"]).ToString("0.00");
                            invoiceDetailArea.amountExcludTax = PublicFuction.CNullToDec(dr["NotTaxAmount"]).ToString("0.00");
                            invoiceDetailArea.taxAmount = PublicFuction.CNullToDec(dr["TaxAmount"]).ToString("0.00");
                            invoiceDetailList.Add(invoiceDetailArea);
                        }
                        // Table 3 is read only in the refund and transfer branches, so for types 3
                        // and 4 the procedure has to return a fourth table or this indexing throws
                        // into the caller, outside the try block.
                        DataTable dtPayArea = ds.Tables[3];
                        List<PayArea> payAreaList = new List<PayArea>();
                        for (int i = 0; i < dtPayArea.Rows.Count; i++)
                        {
                            PayArea payArea = new PayArea();
                            DataRow dr = dtPayArea.Rows[i];
                            // Each row of table 3 becomes one pay entry with paymentType fixed at
                            // "02" and paymentMethod fixed at "1"; only the method code and the
                            // amount come from the row.
                            payArea.paymentType = "02";
                            payArea.suPaymentmethod = PublicFuction.CNullToStr(dr["SquareTypeCode"]);
                            payArea.paymentMethod = "1";
                            payArea.paymentAmount = PublicFuction.CNullToDec(dr["TotalAmount"]).ToString("0.00");
                            payAreaList.Add(payArea);
                        }

                        // A second pass over the same table 3 rows builds one collection entry per
                        // pay entry, so both lists have equal length and matching order.
                        List<CollectionArea> collectionAreaList = new List<CollectionArea>();
                        for (int i = 0; i < dtPayArea.Rows.Count; i++)
                        {
                            CollectionArea collectionArea = new CollectionArea();
                            DataRow dr = dtPayArea.Rows[i];
                            // payee and payeeBankNumber come from the header row and repeat on
                            // every collection entry; only the bank and account fields vary per
                            // row.
                            collectionArea.payee = PublicFuction.CNullToStr(dtMain.Rows[0]["BankTypeName"]);
                            collectionArea.payeeBank = PublicFuction.CNullToStr(dr["BankAccount"]);
                            collectionArea.payeeAccount = PublicFuction.CNullToStr(dr["PayBankNo"]);
                            collectionArea.payeeBankNumber = PublicFuction.CNullToStr(dtMain.Rows[0]["BankTypeCode"]);
                            collectionAreaList.Add(collectionArea);
                        }
                        eCSRefund.deductionArea = deductionList;
                        eCSRefund.refundInformArea = refundInformAreaList;
                        eCSRefund.invoiceDetailArea = invoiceDetailList;
                        eCSRefund.payArea = payAreaList;
                        eCSRefund.collectionArea = collectionAreaList;
                        requestStr = javaScriptSerializer.Serialize(eCSRefund).Replace(@"\u003e", ">");
                    }
                    //转账报账
                    else if (VoucherType == 4)
                    {
                        ECSTransfer eCSTransfer = new ECSTransfer();
                        eCSTransfer.title = PublicFuction.CNullToDate(VoucherDate).ToString("yyyyMMdd") + "-" + PublicFuction.CNullToStr(dtMain.Rows[0]["PreSaleNo"]) + "转账交账【" + PublicFuction.CNullToDate(dtMain.Rows[0]["VoucherBeginDate"]).ToString("yyyyMMdd") + "-" + PublicFuction.CNullToDate(dtMain.Rows[0]["VoucherEndDate"]).ToString("yyyyMMdd") + "】";
                        // Unlike the other three shapes, the transfer request sets no sourceSys
                        // here and no payment period, only the title period.
                        eCSTransfer.busiSysNo = VoucherBatchGuid;                        
                        eCSTransfer.applyName = PublicFuction.CNullToStr(dtMain.Rows[0]["Account"]);
                        eCSTransfer.applyDept = PublicFuction.CNullToStr(dtMain.Rows[0]["DepartmentID"]);
                        eCSTransfer.applyTime = PublicFuction.CNullToDate(VoucherDate).ToString("yyyy-MM-dd");
                        eCSTransfer.propertyPro = PublicFuction.CNullToStr(dtMain.Rows[0]["PreSaleNo"]);
                        eCSTransfer.busiComp = PublicFuction.CNullToStr(dtMain.Rows[0]["Org_Code"]);
                        // refundAmount copies the header's batch amount as raw text, without the
                        // two-decimal formatting used for the line amounts below.
                        eCSTransfer.refundAmount = PublicFuction.CNullToStr(dtMain.Rows[0]["VoucherBatchAmount"]);
                        eCSTransfer.remarks = "";
                        List<TransferArea> transferAreaList = new List<TransferArea>();
                        for (int i = 0; i < dtDetail.Rows.Count; i++)
                        {
                            TransferArea transferArea = new TransferArea();
                            DataRow dr = dtDetail.Rows[i];
                            transferArea.merchants = PublicFuction.CNullToStr(dr["CustomerCode"]);
                            // A ChargeItemID above zero marks the line NO; zero or a negative
                            // value marks it YES.
                            transferArea.depositOrnot = PublicFuction.CNullToInt64(dr["ChargeItemID"]) > 0 ? "NO" : "YES";
                            transferArea.chargePro = PublicFuction.CNullToStr(dr["ChargeItemCode"]);
                            // As in the collection and refund shapes, "0" is prefixed to the
                            // line's VoucherType, so 4 becomes "04".
                            transferArea.paymentType = "0" + PublicFuction.CNullToStr(dr["VoucherType"]);
                            transferArea.refundAmount = PublicFuction.CNullToDec(dr["TotalAmount"]).ToString("0.00");
                            transferArea.tariffReat = Math.Round(PublicFuction.CNullToDec(dr["TaxRate"]) / 100, 2).ToString("0.00");
                            transferArea.amountExcludTax = PublicFuction.CNullToDec(dr["NotTaxAmount"]).ToString("0.00");
                            transferArea.taxAmount = PublicFuction.CNullToDec(dr["TaxAmount"]).ToString("0.00");
                            transferArea.taxcalculation = PublicFuction.CNullToStr(dr["Taxcalculation"]);
                            transferArea.originalBillNo = PublicFuction.CNullToStr(dr["RefBillNum"]);

                            transferAreaList.Add(transferArea);
                        }
                        // The transfer invoice list is filled from table 2 first and then table 3
                        // below with the same column mapping, so entries from both tables appear
                        // in that order in one list.
                        List<InvoiceDetailArea2> invoiceDetailList = new List<InvoiceDetailArea2>();
                        for (int i = 0; i < dtInvoice.Rows.Count; i++)
                        {
                            InvoiceDetailArea2 invoiceDetailArea = new InvoiceDetailArea2();
                            DataRow dr = dtInvoice.Rows[i];
                            invoiceDetailArea.invoiceNumber = PublicFuction.CNullToStr(dr["BillNum"]);
                            invoiceDetailArea.invoiceCode = PublicFuction.CNullToStr(dr["BillCode"]);
                            invoiceDetailArea.invoiceType = PublicFuction.CNullToStr(dr["invoiceType"]);
                            invoiceDetailArea.invoiceItem = PublicFuction.CNullToStr(dr["GoodsTaxNo"]);
                            invoiceDetailArea.includeTaxAmount = PublicFuction.CNullToDec(dr["TotalAmount"]).ToString("0.00");
                            invoiceDetailArea.amountExcludTax = PublicFuction.CNullToDec(dr["NotTaxAmount"]).ToString("0.00");
                            invoiceDetailArea.taxAmount = PublicFuction.CNullToDec(dr["TaxAmount"]).ToString("0.00");
                            invoiceDetailList.Add(invoiceDetailArea);
                        }
                        // Table 3 must have the same invoice columns as table 2 (BillNum,
                        // BillCode, invoiceType, GoodsTaxNo and the three amounts) for this loop
                        // to work.
                        DataTable dtInvoice2 = ds.Tables[3];
                        for (int i = 0; i < dtInvoice2.Rows.Count; i++)
                        {
                            InvoiceDetailArea2 invoiceDetailArea = new InvoiceDetailArea2();
                            DataRow dr = dtInvoice2.Rows[i];
                            invoiceDetailArea.invoiceNumber = PublicFuction.CNullToStr(dr["BillNum"]);
                            invoiceDetailArea.invoiceCode = PublicFuction.CNullToStr(dr["BillCode"]);
                            invoiceDetailArea.invoiceType = PublicFuction.CNullToStr(dr["invoiceType"]);
                            invoiceDetailArea.invoiceItem = PublicFuction.CNullToStr(dr["GoodsTaxNo"]);
                            invoiceDetailArea.includeTaxAmount = PublicFuction.CNullToDec(dr["TotalAmount"]).ToString("0.00");
                            invoiceDetailArea.amountExcludTax = PublicFuction.CNullToDec(dr["NotTaxAmount"]).ToString("0.00");
                            invoiceDetailArea.taxAmount = PublicFuction.CNullToDec(dr["TaxAmount"]).ToString("0.00");
                            invoiceDetailList.Add(invoiceDetailArea);
                        }
                        eCSTransfer.transferArea = transferAreaList;
                        eCSTransfer.invoiceDetailArea = invoiceDetailList;
                        requestStr = javaScriptSerializer.Serialize(eCSTransfer).Replace(@"\u003e", ">");
                    }
                    // Building the address, posting, parsing the reply and updating the batch all
                    // sit in one try block, so a failure in any of them reaches the catch handler,
                    // which logs and rethrows.
                    try
                    {
                        string billType = "应收单";
                        // With a blank base address nothing is posted or logged and the default
                        // result object is returned.
                        if (!string.IsNullOrEmpty(URL))
                        {
                            // Endpoint choice: types 1 and below or above 10 go to the receivable
                            // path, 2 to the statement path, 3 to refund reimbursement, and every
                            // type from 4 to 10 to the transfer path. billType only labels the log
                            // text.
                            if (VoucherType <= 1 || VoucherType > 10)
                            {
                                URL = URL + @"/fssc/bill/receivable";
                            }
                            else if (VoucherType == 2)
                            {
                                URL = URL + @"/fssc/bill/receivablesStatement";
                                billType = "收款单";
                            }
                            else if (VoucherType == 3)
                            {
                                URL = URL + @"/fssc/bill/refundReimbursement";
                                billType = "报销单";
                            }
                            else
                            {
                                URL = URL + @"/fssc/bill/transferAccountReimbursement";
                                billType = "转账报账单";
                            }
                            SystemOperationLog systemLog = new SystemOperationLog();
                            // The request is logged to both the operation log and dbLog before
                            // posting, so the payload is on record even when the post itself
                            // throws.
                            systemLog.add("推送财务数据到财务接口请求数据[" + billType + "]:" + requestStr);
                            dbLog.LogMessage("推送财务数据到财务接口请求数据[" + billType + "]:" + requestStr);
                            // The serialized body is sent as JSON to the full endpoint address;
                            // the reply text is kept for logging in every outcome below.
                            responseStr = DoHttpPost.DoPostJson(requestStr, URL);
                            if (PublicFuction.CNullToStr(responseStr) != "")
                            {
                                // The reply is parsed into ECSSalesResult whichever shape was
                                // sent, and only its success flag and message are used to choose
                                // the branch below.
                                eCSResult = JsonConvert.DeserializeObject<ECSSalesResult>(responseStr);
                                if (eCSResult.success)
                                {
                                    SaveECSLog(VoucherBatchGuid, requestStr, responseStr, "成功");//记录财务接口日志
                                    // UpdateReceivePK receives VoucherBatchGuid for both
                                    // arguments, so the stored interface key is the batch's own
                                    // guid, not a value taken from the reply.
                                    UpdateReceivePK(VoucherBatchGuid, VoucherBatchGuid);//更新回传的接口主键
                                    systemLog.add("推送财务数据到财务接口成功[" + billType + "]:" + responseStr);
                                    dbLog.LogMessage("推送财务数据到财务接口成功[" + billType + "]:" + responseStr);
                                }
                                else
                                {
                                    // The service's message is stored twice: as the remark of the
                                    // log row and as the batch remark through UpdateReceiveRemark.
                                    SaveECSLog(VoucherBatchGuid, requestStr, responseStr, eCSResult.message);//记录财务接口日志
                                    UpdateReceiveRemark(VoucherBatchGuid, eCSResult.message);
                                    systemLog.add("推送财务数据到财务接口失败[" + billType + "]:" + responseStr);
                                    dbLog.LogMessage("推送财务数据到财务接口失败[" + billType + "]" + responseStr);
                                }
                            }
                            else
                            {
                                // An empty reply is logged with the remark "没有返回报文", the batch
                                // itself is not updated, and the default result object is
                                // returned.
                                SaveECSLog(VoucherBatchGuid, requestStr, responseStr, "没有返回报文");//记录财务接口日志
                                systemLog.add("推送财务数据到财务接口失败,responseStr:" + responseStr);
                                dbLog.LogMessage("推送财务数据到财务接口失败[" + billType + "]:" + responseStr);

                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // The exception message is kept only in this log row's remark; SaveECSLog
                        // swallows its own errors, so a failed insert cannot replace the exception
                        // thrown below.
                        SaveECSLog(VoucherBatchGuid, requestStr, responseStr, ex.Message);//记录财务接口日志
                        SystemOperationLog systemLog = new SystemOperationLog();
                        systemLog.add("推送财务数据到财务接口失败,postUrl:" + URL);
                        systemLog.add("推送财务数据到财务接口失败,responseStr:" + responseStr);
                        dbLog.LogMessage("推送财务数据到财务接口失败,postUrl:" + URL);
                        dbLog.LogMessage("推送财务数据到财务接口失败,responseStr:" + responseStr);

                        // The new exception's message is only the reply text, which is empty when
                        // the post itself failed, and the caught exception is not attached, so the
                        // cause is found only in the log row written above.
                        throw new Exception(responseStr);
                    }
                }
            }
            // Reached on every path that does not throw, returning either the parsed reply or the
            // default object.
            return eCSResult;
        }


        //保存财务日志
        public void SaveECSLog(string VoucherBatchGuid, string requestStr, string responseStr, string remark)
        {
            // One row per push attempt: the current user, the batch guid, the full request and
            // reply texts, and a remark that is "成功", the service message, "没有返回报文" or an
            // exception message.
            string SQL = @"Insert Into Wygl_Charge_CW_Interface_Main_Log (CreateUserID,VoucherBatchGuid,requestStr,responseStr,remark) values (@UserID,@VoucherBatchGuid,@requestStr,@responseStr,@remark)";
            // Every exception from building parameters or running the insert is swallowed, so a
            // logging failure never interrupts a push or its error handling, but it leaves no
            // record that the row was lost.
            try
            {
                ParameterList pPars = new ParameterList();
                pPars.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
                pPars.addParameter("@VoucherBatchGuid", SqlDbType.VarChar, 0, VoucherBatchGuid);
                pPars.addParameter("@requestStr", SqlDbType.VarChar, 0, requestStr);
                pPars.addParameter("@responseStr", SqlDbType.VarChar, 0, responseStr);
                pPars.addParameter("@remark", SqlDbType.VarChar, 0, remark);
                DataSource.Execute(SQL, pPars);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 生成推送财务数据
        /// </summary>
        /// <param name="BatchType"></param>
        /// <param name="SessionID"></param>
        /// <param name="PrecinctID"></param>
        /// <param name="VoucherNo"></param>
        /// <param name="VoucherBatchGuid"></param>
        /// <returns></returns>
        public int CreateCWToECSInterface(int BatchType, string SessionID, long PrecinctID, string VoucherNo, string VoucherBatchGuid)
        {
            // 0 is returned when the procedure yields fewer than two tables or when anything in
            // the try block throws.
            int resultID = 0;
            try
            {
                ResultData resultData = new ResultData();//返回结果对象
                string responseStr = string.Empty;//返回数据
                string requestStr = string.Empty;//请求数据

                ParameterList pPars = new ParameterList();
                pPars.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
                pPars.addParameter("@VoucherBatchGuid", SqlDbType.VarChar, 50, VoucherBatchGuid);
                pPars.addParameter("@SessionID", SqlDbType.VarChar, 50, SessionID);
                pPars.addParameter("@PrecinctID", SqlDbType.BigInt, 0, PrecinctID);
                pPars.addParameter("@BatchType", SqlDbType.Int, 0, BatchType);
                pPars.addParameter("@VoucherNo", SqlDbType.VarChar, 50, VoucherNo);
                // Flag is fixed at 1 on every call from this method.
                pPars.addParameter("@Flag", SqlDbType.Int, 0, 1);
                DataSet ds = new DataSet();
                // The procedure's second result table is expected to hold the new ID in its first
                // cell; the first table is not read.
                DataSource.RunProc("Charge_API_CWECSInterface_Save", pPars, ds);
                if (ds.Tables.Count > 1)
                {
                    // Reads the first cell of table 1 as an int; if that table has no rows,
                    // Rows[0] throws, the catch below logs it and 0 is returned.
                    resultID = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
                }
            }
            catch (Exception ex)
            {
                // The error is only logged to dbLog and not rethrown, so callers must treat a
                // return value of 0 as failure.
                dbLog.LogMessage("生成NC财务数据失败:" + ex.Message);
            }
            return resultID;
        }


        /// <summary>
        /// Shorter overload that calls the full version and discards its extra DataTable output,
        /// returning only the page table and the total.
        /// </summary>
        public DataTable GetChargeDetail_ForECS(int PageSize, int CurrentPage, Hashtable ht, out int total)
        {
            // This initial instance is replaced, because the called overload must assign its out
            // parameter before returning.
            DataTable tempDt = new DataTable();
            return GetChargeDetail_ForECS(PageSize, CurrentPage, ht, out total, out tempDt);
        }
    }
}
