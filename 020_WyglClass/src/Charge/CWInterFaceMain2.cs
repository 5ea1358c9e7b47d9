using System.Collections.Generic;

namespace WyglClass.Charge
{
    /// <summary>
    /// A receipt batch sent to the finance interface: the same header as CWInterFaceMain (a
    /// receivable batch), keyed by receiptid, with its lines in receiptdetail.
    /// </summary>
    public class CWInterFaceMain2
    {
        public string receiptid { get; set; }
        public string raetype { get; set; }
        public string org_code { get; set; }
        public string dept_code { get; set; }
        public string billdate { get; set; }
        public string creator { get; set; }
        public string allpaymny { get; set; }
        public string billcount { get; set; }
        public string batchmny { get; set; }
        public string batchsno { get; set; }
        public string servicetype { get; set; }
        public string business { get; set; }
        public List<CWInterFaceDetail> receiptdetail { get; set; }
    }
}
