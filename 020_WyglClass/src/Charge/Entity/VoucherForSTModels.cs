using System.Collections.Generic;

namespace WyglClass.Charge.Entity
{
    /// <summary>
    /// A part of a voucher sent to the finance interface as JSON, or its reply; the field names are the interface's.
    /// </summary>
    public class AuxInfosModel
    {
        public CodeModel AuxAccDepartment { get; set; }
    }

    /// <summary>
    /// A part of a voucher sent to the finance interface as JSON, or its reply; the field names are the interface's.
    /// </summary>
    public class CodeModel
    {
        public string Code { get; set; }
    }

    /// <summary>
    /// A part of a voucher sent to the finance interface as JSON, or its reply; the field names are the interface's.
    /// </summary>
    public class DocTypeModel
    {
        public string Code { get; set; }
        public string Name { get; set; }
    }

    /// <summary>
    /// A part of a voucher sent to the finance interface as JSON, or its reply; the field names are the interface's.
    /// </summary>
    public class EntrysModel
    {
        public string Summary { get; set; }
        public CodeModel Account { get; set; }
        public string OrigAmountDr { get; set; }
        public string AmountDr { get; set; }
        public string OrigAmountCr { get; set; }
        public string AmountCr { get; set; }
        public string ExchangeRate { get; set; }
        public string Quantity { get; set; }
        public CodeModel Currency { get; set; }
        public List<AuxInfosModel> AuxInfos { get; set; }
    }

    /// <summary>
    /// A part of a voucher sent to the finance interface as JSON, or its reply; the field names are the interface's.
    /// </summary>
    public class ReturnModel
    {
        public string code { get; set; }
        public string message { get; set; }
        public bool result { get; set; }
        public string access_token { get; set; }
        public string data { get; set; }
    }

    /// <summary>
    /// A part of a voucher sent to the finance interface as JSON, or its reply; the field names are the interface's.
    /// </summary>
    public class VoucherForSTModel
    {
        public dotModel dto { get; set; }
    }

    /// <summary>
    /// A part of a voucher sent to the finance interface as JSON, or its reply; the field names are the interface's.
    /// </summary>
    public class dotModel
    {
        public string ExternalCode { get; set; }
        public DocTypeModel DocType { get; set; }
        public string Code { get; set; }
        public string AttachedVoucherNum { get; set; }
        public string VoucherDate { get; set; }
        public string Memo { get; set; }
        public List<EntrysModel> Entrys { get; set; }
    }
}
