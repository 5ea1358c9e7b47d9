/*
 * Holds the reply to an invoice request as ten string properties, each a bare get/set. They cover
 * the return code and message, the two template keys, the invoice number, code, amount and date,
 * the check code and the PDF link.
 */
namespace Obtelix.ElecInvoice
{
    /// <summary>
    /// 电子发票开票返回结果报文
    /// </summary>
    public class SzAisinoDzfpResult
    {
        private string _RETURNMSG;//返回结果

        public string RETURNMSG
        {
            get { return _RETURNMSG; }
            set { _RETURNMSG = value; }
        }
        /// <summary>
        /// RETURNCODE is text, and nothing in this class interprets it; deciding success from it is
        /// the caller's job.
        /// </summary>
        private string _RETURNCODE;//返回码标志

        public string RETURNCODE
        {
            get { return _RETURNCODE; }
            set { _RETURNCODE = value; }
        }
        private string _GJC1;//开票产品模板1

        public string GJC1
        {
            get { return _GJC1; }
            set { _GJC1 = value; }
        }
        private string _GJC2;//开票产品模板2

        public string GJC2
        {
            get { return _GJC2; }
            set { _GJC2 = value; }
        }
        private string _FPHM;//发票号码
        public string FPHM
        {
            get { return _FPHM; }
            set { _FPHM = value; }
        }
        private string _FPDM;//发票代码

        public string FPDM
        {
            get { return _FPDM; }
            set { _FPDM = value; }
        }
        /// <summary>
        /// FPJE and KPRQ stay strings, so the amount or date must be parsed wherever it is used.
        /// </summary>
        private string _FPJE;//发票金额

        public string FPJE
        {
            get { return _FPJE; }
            set { _FPJE = value; }
        }
        private string _KPRQ;//开票日期

        public string KPRQ
        {
            get { return _KPRQ; }
            set { _KPRQ = value; }
        }
        private string _JYM;//校验码

        public string JYM
        {
            get { return _JYM; }
            set { _JYM = value; }
        }
        /// <summary>
        /// PDFURL is stored as received, with no check that it is a well-formed address.
        /// </summary>
        private string _PDFURL;//pdfurl

        public string PDFURL
        {
            get { return _PDFURL; }
            set { _PDFURL = value; }
        }
    }
}
