using System.Collections.Generic;

namespace WyglClass.Charge.Entity
{
    /// <summary>
    /// A voucher batch pushed as JSON to the NC middle table (receiveNCWYData); the field names are the interface's.
    /// </summary>
    public class VoucherForLSModel
    {
        public int cmd { get; set; }
        public int headkey { get; set; }
        public string headno { get; set; }
        public string bbje { get; set; }
        public string ordercorp { get; set; }
        public string dbilldate { get; set; }
        public string headvnote { get; set; }
        public List<info> info { get; set; }
    }

    /// <summary>
    /// One line of a VoucherForLSModel.
    /// </summary>
    public class info
    {
        public int bodykey { get; set; }
        public string zy { get; set; }
        public string project { get; set; }
        public string sfxm { get; set; }
        public string ybje { get; set; }
        public string bodyvnote { get; set; }
    }

    /// <summary>
    /// The NC middle table's answer: status "error" with its message, else the message of success.
    /// </summary>
    public class VoucherForLSError
    {
        public string status { get; set; }
        public string message { get; set; }
    }

    /// <summary>
    /// The NC answer to queryVoucherNO: the NC voucher number of each voucher batch.
    /// </summary>
    public class VoucherNo
    {
        public string status { get; set; }
        public List<VoucherNoItem> message { get; set; }
    }

    /// <summary>
    /// One voucher batch (ID) and its NC voucher number.
    /// </summary>
    public class VoucherNoItem
    {
        public string ID { get; set; }
        public string NCVoucherNo { get; set; }
    }
}
