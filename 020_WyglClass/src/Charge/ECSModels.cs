using System.Collections.Generic;

namespace WyglClass.Charge
{
    /// <summary>
    /// A part of the ECS finance interface's reimbursement request, posted as JSON; the field names are the interface's.
    /// </summary>
    public class ECSSales
    {
        public string title { get; set; }
        public string busiSysNo { get; set; }
        public string sourceSys { get; set; }
        public string applyName { get; set; }
        public string applyDept { get; set; }
        public string applyTime { get; set; }
        public string propertyPro { get; set; }
        public string busiComp { get; set; }
        public string collNo { get; set; }
        public string paymentAmount { get; set; }
        public string paidAmount { get; set; }
        public string totalCommission { get; set; }
        public string paymentPeriod { get; set; }
        public string remarks { get; set; }
        public List<SalesDetailArea> salesDetailArea { get; set; }
        public string contractNo { get; set; }
        public List<InvoiceDetailArea> invoiceDetailArea { get; set; }
    }

    /// <summary>
    /// A part of the ECS finance interface's reimbursement request, posted as JSON; the field names are the interface's.
    /// </summary>
    public class SalesDetailArea
    {
        public string merchants { get; set; }
        public string chargePro { get; set; }
        public string busiDept { get; set; }
        public string paymentMethod { get; set; }
        public string paymentType { get; set; }
        public string receivableAmount { get; set; }
        public string tariffReat { get; set; }
        public string amountExcludTax { get; set; }
        public string taxAmount { get; set; }
        public string taxcalculation { get; set; }
        public string creditIncome { get; set; }
    }

    /// <summary>
    /// A part of the ECS finance interface's reimbursement request, posted as JSON; the field names are the interface's.
    /// </summary>
    public class ECSRefund
    {
        public string title { get; set; }
        public string busiSysNo { get; set; }
        public string sourceSys { get; set; }
        public string applyName { get; set; }
        public string applyDept { get; set; }
        public string applyTime { get; set; }
        public string propertyPro { get; set; }
        public string busiComp { get; set; }
        public string refundAmount { get; set; }
        public string paymentPeriod { get; set; }
        public string remarks { get; set; }
        public List<RefundInformArea> refundInformArea { get; set; }
        public string fileNo { get; set; }
        public string docId { get; set; }
        public List<DeductionArea> deductionArea { get; set; }
        public List<InvoiceDetailArea2> invoiceDetailArea { get; set; }
        public List<PayArea> payArea { get; set; }
        public List<CollectionArea> collectionArea { get; set; }
    }

    /// <summary>
    /// A part of the ECS finance interface's reimbursement request, posted as JSON; the field names are the interface's.
    /// </summary>
    public class RefundInformArea
    {
        public string merchants { get; set; }
        public string chargePro { get; set; }
        public string refundAmount { get; set; }
        public string tariffReat { get; set; }
        public string amountExcludTax { get; set; }
        public string taxAmount { get; set; }
        public string actualRefundAmount { get; set; }
        public string offsetAmount { get; set; }
        public string taxcalculation { get; set; }
        public string paymentType { get; set; }
        public string originalBillNo { get; set; }
    }

    /// <summary>
    /// A part of the ECS finance interface's reimbursement request, posted as JSON; the field names are the interface's.
    /// </summary>
    public class ECSReceivable
    {
        public string title { get; set; }
        public string busiSysNo { get; set; }
        public string sourceSys { get; set; }
        public string applyName { get; set; }
        public string applyDept { get; set; }
        public string applyTime { get; set; }
        public string propertyPro { get; set; }
        public string busiComp { get; set; }
        public string customer { get; set; }
        public string remarks { get; set; }
        public List<IncomeDetailArea> incomeDetailArea { get; set; }
    }

    /// <summary>
    /// A part of the ECS finance interface's reimbursement request, posted as JSON; the field names are the interface's.
    /// </summary>
    public class IncomeDetailArea
    {
        public string incomeType { get; set; }
        public string chargePro { get; set; }
        public string busiDept { get; set; }
        public string receivableAmount { get; set; }
        public string tariffReat { get; set; }
        public string amountExcludTax { get; set; }
        public string taxAmount { get; set; }
        public string receivableType { get; set; }
    }

    /// <summary>
    /// A part of the ECS finance interface's reimbursement request, posted as JSON; the field names are the interface's.
    /// </summary>
    public class CollectionArea
    {
        public string payee { get; set; }
        public string payeeBank { get; set; }
        public string payeeAccount { get; set; }
        public string payeeBankNumber { get; set; }
    }

    /// <summary>
    /// A part of the ECS finance interface's reimbursement request, posted as JSON; the field names are the interface's.
    /// </summary>
    public class DeductionArea
    {
    }

    /// <summary>
    /// A part of the ECS finance interface's reimbursement request, posted as JSON; the field names are the interface's.
    /// </summary>
    public class ECSTransfer
    {
        public string title { get; set; }
        public string busiSysNo { get; set; }
        public string applyName { get; set; }
        public string applyDept { get; set; }
        public string applyTime { get; set; }
        public string propertyPro { get; set; }
        public string busiComp { get; set; }
        public string refundAmount { get; set; }
        public string remarks { get; set; }
        public List<TransferArea> transferArea { get; set; }
        public List<InvoiceDetailArea2> invoiceDetailArea { get; set; }
    }

    /// <summary>
    /// A part of the ECS finance interface's reimbursement request, posted as JSON; the field names are the interface's.
    /// </summary>
    public class InvoiceDetailArea
    {
        public string invoiceType { get; set; }
        public string amountIncludingTax { get; set; }
        public string amountExcludingTax { get; set; }
        public string taxAmount { get; set; }
        public string invoiceQuantity { get; set; }
    }

    /// <summary>
    /// A part of the ECS finance interface's reimbursement request, posted as JSON; the field names are the interface's.
    /// </summary>
    public class InvoiceDetailArea2
    {
        public string invoiceNumber { get; set; }
        public string invoiceCode { get; set; }
        public string invoiceType { get; set; }
        public string invoiceItem { get; set; }
        public string includeTaxAmount { get; set; }
        public string amountExcludTax { get; set; }
        public string taxAmount { get; set; }
    }

    /// <summary>
    /// A part of the ECS finance interface's reimbursement request, posted as JSON; the field names are the interface's.
    /// </summary>
    public class PayArea
    {
        public string paymentType { get; set; }
        public string suPaymentmethod { get; set; }
        public string paymentMethod { get; set; }
        public string paymentAmount { get; set; }
    }

    /// <summary>
    /// A part of the ECS finance interface's reimbursement request, posted as JSON; the field names are the interface's.
    /// </summary>
    public class TransferArea
    {
        public string merchants { get; set; }
        public string depositOrnot { get; set; }
        public string chargePro { get; set; }
        public string paymentType { get; set; }
        public string refundAmount { get; set; }
        public string tariffReat { get; set; }
        public string amountExcludTax { get; set; }
        public string taxAmount { get; set; }
        public string taxcalculation { get; set; }
        public string originalBillNo { get; set; }
    }
}
