namespace WyglClass.Charge
{
    /// <summary>
    /// A receivable line sent with a voucher to the finance interface (the JSON field names the
    /// interface expects); every value goes as text, amounts with four decimals.
    /// </summary>
    public class CWInterFaceDetail
    {
        public string customertype { get; set; }

        public string project { get; set; }

        public string bankaccount { get; set; }

        public string settlementmethod { get; set; }

        public string customer { get; set; }

        public string invoiceno { get; set; }

        public string paymentno { get; set; }

        public string paymentdate { get; set; }

        public string remark { get; set; }

        public string othermoney { get; set; }

        public string taxrate { get; set; }

        public string taxmny { get; set; }

        public string taxcount { get; set; }

        public string yearmount { get; set; }

        public string yeartaxmny { get; set; }

        public string yeartaxcount { get; set; }

        public string pamount { get; set; }

        public string pataxmny { get; set; }

        public string pataxcount { get; set; }

        public string aamount { get; set; }

        public string aataxmny { get; set; }

        public string aataxcount { get; set; }
    }
}
