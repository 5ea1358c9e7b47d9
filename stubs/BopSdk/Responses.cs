// Stands in for the response classes of the Baiwang open-platform (BOP) .NET SDK: the fields of
// the platform's "response" object.
namespace com.baiwang.bop.response
{
    public class BopResponse
    {
        public bool success { get; set; }

        /// <summary>The platform's error code (empty on success).</summary>
        public string code { get; set; }

        public string message { get; set; }

        /// <summary>The platform's id of the request.</summary>
        public string requestId { get; set; }

        /// <summary>The platform's method (API) name the answer is for.</summary>
        public string method { get; set; }

        /// <summary>The response when it is a plain value (as the format-file URL is).</summary>
        public string data { get; set; }

        /// <summary>The answer's text as it came.</summary>
        [Newtonsoft.Json.JsonIgnore]
        public string body { get; set; }
    }
}

namespace com.baiwang.bop.response.entity
{
    using global::com.baiwang.bop.response;

    public class LoginResponse : BopResponse
    {
        public string access_token { get; set; }

        public string token_type { get; set; }

        public string refresh_token { get; set; }

        public long expires_in { get; set; }
    }

    public class InvoiceOpenResponse : BopResponse
    {
        public string serialNo { get; set; }
        public string invoiceCode { get; set; }
        public string invoiceNo { get; set; }
        public string invoiceDate { get; set; }
        public string invoiceCheckCode { get; set; }
        public string invoiceQrCode { get; set; }
        public string taxControlCode { get; set; }
        public string invoiceTotalPrice { get; set; }
        public string invoiceTotalTax { get; set; }
        public string invoiceTotalPriceTax { get; set; }
    }

    public class InvoicePrintResponse : BopResponse
    {
    }

    public class InvoiceInvalidResponse : BopResponse
    {
        public string invoiceCode { get; set; }
        public string invoiceNo { get; set; }
        public string invoiceInvalidDate { get; set; }
    }

    public class FormatfileBuildResponse : BopResponse
    {
    }
}
