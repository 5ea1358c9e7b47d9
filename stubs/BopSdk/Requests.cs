// Stands in for the request classes of the Baiwang open-platform (BOP) .NET SDK: each names the
// platform method it calls; its properties are the JSON body.
using System.Collections.Generic;
using Newtonsoft.Json;

namespace com.baiwang.bop.request
{
    public interface IBopRequest
    {
        string getMethod();
    }
}

namespace com.baiwang.bop.request.impl
{
    public class LoginRequest
    {
        public string appkey { get; set; }

        public string appSecret { get; set; }

        public string userName { get; set; }

        public string passwordMd5 { get; set; }

        public string userSalt { get; set; }
    }
}

namespace com.baiwang.bop.request.Impl.invoice.common
{
    /// <summary>One goods line of an invoice.</summary>
    public class InvoiceDetails
    {
        public string goodsLineNo { get; set; }
        public string goodsLineNature { get; set; }
        public string goodsCode { get; set; }
        public string goodsExtendCode { get; set; }
        public string goodsName { get; set; }
        public string goodsTaxItem { get; set; }
        public string goodsSpecification { get; set; }
        public string goodsUnit { get; set; }
        public string goodsQuantity { get; set; }
        public string goodsPrice { get; set; }
        public string goodsTotalPrice { get; set; }
        public string goodsTotalTax { get; set; }
        public string goodsTaxRate { get; set; }
        public string goodsDiscountLineNo { get; set; }
        public string priceTaxMark { get; set; }
        public string vatSpecialManagement { get; set; }
        public string freeTaxMark { get; set; }
        public string preferentialMark { get; set; }
    }
}

namespace com.baiwang.bop.request.Impl.invoice.impl
{
    using global::com.baiwang.bop.request;
    using global::com.baiwang.bop.request.Impl.invoice.common;

    public class InvoiceOpenRequest : IBopRequest
    {
        public string getMethod()
        {
            return "baiwang.invoice.open";
        }

        public string sellerTaxNo { get; set; }
        public string deviceType { get; set; }
        public string organizationCode { get; set; }
        public string serialNo { get; set; }
        public string invoiceSpecialMark { get; set; }
        public string invoiceTypeCode { get; set; }
        public string invoiceTerminalCode { get; set; }
        public string buyerTaxNo { get; set; }
        public string buyerName { get; set; }
        public string buyerAddressPhone { get; set; }
        public string buyerBankAccount { get; set; }
        public string drawer { get; set; }
        public string checker { get; set; }
        public string payee { get; set; }
        public string invoiceType { get; set; }
        public string invoiceListMark { get; set; }
        public string redInfoNo { get; set; }
        public string originalInvoiceCode { get; set; }
        public string originalInvoiceNo { get; set; }
        public string taxationMode { get; set; }
        public string deductibleAmount { get; set; }
        public string invoiceTotalPrice { get; set; }
        public string invoiceTotalTax { get; set; }
        public string invoiceTotalPriceTax { get; set; }
        public string signatureParameter { get; set; }
        public string taxDiskNo { get; set; }
        public string taxDiskKey { get; set; }
        public string taxDiskPassword { get; set; }
        public string goodsCodeVersion { get; set; }
        public string consolidatedTaxRate { get; set; }
        public string notificationNo { get; set; }
        public string remarks { get; set; }
        public List<InvoiceDetails> invoiceDetailsList { get; set; }
    }

    public class InvoicePrintRequest : IBopRequest
    {
        public string getMethod()
        {
            return "baiwang.invoice.print";
        }

        public string sellerTaxNo { get; set; }
        public string deviceType { get; set; }
        public string serialNo { get; set; }
        public string invoiceTypeCode { get; set; }
        public string invoiceTerminalCode { get; set; }
        public string taxDiskNo { get; set; }
        public string invoiceCode { get; set; }
        public string invoiceNo { get; set; }
        public string invoicePrintType { get; set; }
        public string invoicePrintMode { get; set; }
    }

    public class InvoiceInvalidRequest : IBopRequest
    {
        public string getMethod()
        {
            return "baiwang.invoice.invalid";
        }

        public string deviceType { get; set; }
        public string invoiceInvalidType { get; set; }
        public string sellerTaxNo { get; set; }
        public string invoiceTypeCode { get; set; }
        public string invoiceTerminalCode { get; set; }
        public string invoiceCode { get; set; }
        public string invoiceNo { get; set; }
        public string taxDiskNo { get; set; }
        public string invoiceInvalidOperator { get; set; }
    }

    public class FormatfileBuildRequest : IBopRequest
    {
        public string getMethod()
        {
            return "baiwang.invoice.formatfile.build";
        }

        public string sellerTaxNo { get; set; }
        public string serialNo { get; set; }
        public string invoiceCode { get; set; }
        public string invoiceNo { get; set; }
        public string pushType { get; set; }
    }
}
