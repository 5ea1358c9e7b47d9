/*
 * Holds one batch record: header values such as bank, batch and corp numbers, submission date, fee
 * item, transaction code, currency and name flag, plus a total amount, a total count and a list of
 * detail entities. Every property reads and writes its backing field directly, with no checks or
 * conversions. Nothing here derives totalmoney or totalnum from details, so whoever fills the
 * object must keep them in line.
 */
namespace WyglClass.Charge
{
    public class BatchAcpEntity
    {
        private string _bankno;
        private string _batno;
        private string _corpno;
        private string _subdate;
        private string _feeitem;
        /// <summary>
        /// Money is kept as decimal, so amounts carry no binary rounding error.
        /// </summary>
        private decimal _totalmoney;
        private int _totalnum;
        private string _transcode;
        private string _currency;
        private string _nameflag;
        /// <summary>
        /// Starts as null; nothing in this class creates the list, so callers must assign it before
        /// adding details.
        /// </summary>
        private System.Collections.Generic.List<BatchTrnDetailEntity> _details;

        public string bankno
        {
            get { return _bankno; }
            set { _bankno = value; }
        }
        public string batno
        {
            get { return _batno; }
            set { _batno = value; }
        }
        public string corpno
        {
            get { return _corpno; }
            set { _corpno = value; }
        }
        public string subdate
        {
            get { return _subdate; }
            set { _subdate = value; }
        }
        public string feeitem
        {
            get { return _feeitem; }
            set { _feeitem = value; }
        }
        public decimal totalmoney
        {
            get { return _totalmoney; }
            set { _totalmoney = value; }
        }
        public int totalnum
        {
            get { return _totalnum; }
            set { _totalnum = value; }
        }	
        public string transcode
        {
            get { return _transcode; }
            set { _transcode = value; }
        }
        public string currency
        {
            get { return _currency; }
            set { _currency = value; }
        }
        public string nameflag
        {
            get { return _nameflag; }
            set { _nameflag = value; }
        }
        public System.Collections.Generic.List<BatchTrnDetailEntity> details
        {
            get { return _details; }
            set { _details = value; }
        }
    }
}
