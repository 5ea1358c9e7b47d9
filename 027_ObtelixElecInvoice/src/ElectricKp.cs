/*
 * Carries the outcome of one invoice issue as seventeen string properties, each a bare get/set
 * over its own private field. Nothing here validates, parses or relates the values, so dates,
 * amounts and codes stay text exactly as assigned. A property that was never set reads as null.
 */
namespace Obtelix.ElecInvoice
{
    public class  ElectricKp
    {
		
		private string _c_orderno;
		private string _c_status;
		private string _c_msg;
		private string _c_url;
		private string _c_jpg_url;
		private string _c_kprq;
		private string _c_fpdm;
		private string _c_fphm;
		/// <summary>
		/// c_bhsje and c_hjse are strings, not numbers, so any sum or comparison must parse them
		/// first. Their format is whatever the setter supplied.
		/// </summary>
		private string _c_bhsje;
		private string _c_hjse;
        private string _c_resultmsg;
        private string _c_invoiceid;
        private string _c_buyername;
        private string _c_taxnum;
        private string _c_jym;
        private string _c_fpqqlsh;
        private string _c_invoice_line;

        public string c_orderno
        {
            get { return _c_orderno; }
            set { _c_orderno = value; }
        }

        /// <summary>
        /// c_status, c_msg and c_resultmsg are separate slots. No code in this class derives one
        /// from another or checks that they agree.
        /// </summary>
        public string c_status
        {
            get { return _c_status; }
            set { _c_status = value; }
        }

        public string c_msg
        {
            get { return _c_msg; }
            set { _c_msg = value; }
        }

        /// <summary>
        /// c_url and c_jpg_url are stored as given, with no check that they are well-formed
        /// addresses.
        /// </summary>
        public string c_url
        {
            get { return _c_url; }
            set { _c_url = value; }
        }

        public string c_jpg_url
        {
            get { return _c_jpg_url; }
            set { _c_jpg_url = value; }
        }

        public string c_kprq
        {
            get { return _c_kprq; }
            set { _c_kprq = value; }
        }

        public string c_fpdm
        {
            get { return _c_fpdm; }
            set { _c_fpdm = value; }
        }

        public string c_fphm
        {
            get { return _c_fphm; }
            set { _c_fphm = value; }
        }

        public string c_bhsje
        {
            get { return _c_bhsje; }
            set { _c_bhsje = value; }
        }
        public string c_hjse
        {
            get { return _c_hjse; }
            set { _c_hjse = value; }
        }

        public string c_resultmsg
        {
            get { return _c_resultmsg; }
            set { _c_resultmsg = value; }
        }

        public string c_invoiceid
        {
            get { return _c_invoiceid; }
            set { _c_invoiceid = value; }
        }

        public string c_buyername
        {
            get { return _c_buyername; }
            set { _c_buyername = value; }
        }
        public string c_taxnum
        {
            get { return _c_taxnum; }
            set { _c_taxnum = value; }
        }

        public string c_jym
        {
            get { return _c_jym; }
            set { _c_jym = value; }
        }

        /// <summary>
        /// Like every other property, c_fpqqlsh has no uniqueness check here; keeping it distinct
        /// across requests is up to whoever assigns it.
        /// </summary>
        public string c_fpqqlsh
        {
            get { return _c_fpqqlsh; }
            set { _c_fpqqlsh = value; }
        }

        public string c_invoice_line
        {
            get { return _c_invoice_line; }
            set { _c_invoice_line = value; }
        }

    }
}
