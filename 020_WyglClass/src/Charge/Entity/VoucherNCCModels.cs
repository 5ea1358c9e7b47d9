using System.Collections.Generic;

namespace WyglClass.Charge.Entity
{
    /// <summary>
    /// A part of a voucher sent to the NC Cloud (NCC) finance interface as JSON, or its reply; the field names are the interface's.
    /// </summary>
    public class NCCReturn
    {
        public string success { get; set; }
        public string code { get; set; }
        public string message { get; set; }
        public Dictionary<string, string> data { get; set; }
    }

    /// <summary>
    /// A part of a voucher sent to the NC Cloud (NCC) finance interface as JSON, or its reply; the field names are the interface's.
    /// </summary>
    public class NCCass
    {
        public string checktypecode { get; set; }
        public string checkvaluecode { get; set; }
    }

    /// <summary>
    /// A part of a voucher sent to the NC Cloud (NCC) finance interface as JSON, or its reply; the field names are the interface's.
    /// </summary>
    public class NCCdetails
    {
        public string accountCode { get; set; }
        public string amount { get; set; }
        public string localcreditamount { get; set; }
        public string localdebitamount { get; set; }
        public string globaldebitamount { get; set; }
        public string globalcreditamount { get; set; }
        public string groupcreditamount { get; set; }
        public string groupdebitamount { get; set; }
        public string detailindex { get; set; }
        public string explanation { get; set; }
        public string currtypeCode { get; set; }
        public string busidate { get; set; }
        public List<NCCass> ass { get; set; }
    }

    /// <summary>
    /// A part of a voucher sent to the NC Cloud (NCC) finance interface as JSON, or its reply; the field names are the interface's.
    /// </summary>
    public class NCCvoucher
    {
        public string accbookCode { get; set; }
        public string period { get; set; }
        public string vouchertype { get; set; }
        public string attachment { get; set; }
        public string year { get; set; }
        public string prepared { get; set; }
        public string prepareddate { get; set; }
        public string num { get; set; }
        public List<NCCdetails> detail { get; set; }
    }

    /// <summary>
    /// A part of a voucher sent to the NC Cloud (NCC) finance interface as JSON, or its reply; the field names are the interface's.
    /// </summary>
    public class VoucherNCCSendModel
    {
    }
}
