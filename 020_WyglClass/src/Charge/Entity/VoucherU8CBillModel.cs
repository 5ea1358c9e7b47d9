/*
 * Plain data holders with no logic: VoucherU8CBillDeleteModel bundles a U8Cdeleteinfo, a
 * U8Cqueryinfo and a trantype string, and U8CReturn separately carries status, data, taskNumber
 * and error fields. Every leaf value is a string with no validation, and every member starts as
 * null.
 */
namespace WyglClass.Charge.Entity
{
    /// <summary>
    /// Neither deleteinfo nor queryinfo is created here, so both stay null until a caller assigns
    /// them; reading something like deleteinfo.coperator before that throws NullReferenceException.
    /// </summary>
    public class VoucherU8CBillDeleteModel
    {

        private U8Cdeleteinfo _deleteinfo;
        public U8Cdeleteinfo deleteinfo
        {
            get { return _deleteinfo; }
            set { _deleteinfo = value; }
        }
        private U8Cqueryinfo _queryinfo;
        public U8Cqueryinfo queryinfo
        {
            get { return _queryinfo; }
            set { _queryinfo = value; }
        }
        /// <summary>
        /// trantype accepts any text, including null or empty, with no check.
        /// </summary>
        private string _trantype;
        public string trantype
        {
            get { return _trantype; }
            set { _trantype = value; }
        }
    }

    public class U8Cdeleteinfo
    {
        private string _coperator;
        public string coperator
        {
            get { return _coperator; }
            set { _coperator = value; }
        }
        private string _dateDelete;
        /// <summary>
        /// date_delete is typed as string rather than DateTime, so no date format is enforced and
        /// whatever text is set is returned unchanged.
        /// </summary>
        public string date_delete
        {
            get { return _dateDelete; }
            set { _dateDelete = value; }
        }
    }

    /// <summary>
    /// All members, even the paging ones, are strings; nothing here parses or range-checks them, so
    /// values such as "0" or "abc" for page_size are stored as given.
    /// </summary>
    public class U8Cqueryinfo
    {
        private string _deptid;
        public string deptid
        {
            get { return _deptid; }
            set { _deptid = value; }
        }
        private string _djbhFrom;
        /// <summary>
        /// djbh_from and djbh_to form a range pair, but nothing checks their order, so a from value
        /// greater than the to value is kept as is; the same holds for djrq_from and djrq_to.
        /// </summary>
        public string djbh_from
        {
            get { return _djbhFrom; }
            set { _djbhFrom = value; }
        }
        private string _djbhTo;
        public string djbh_to
        {
            get { return _djbhTo; }
            set { _djbhTo = value; }
        }
        private string _djrqFrom;
        public string djrq_from
        {
            get { return _djrqFrom; }
            set { _djrqFrom = value; }
        }
        private string _djrqTo;
        public string djrq_to
        {
            get { return _djrqTo; }
            set { _djrqTo = value; }
        }
        private string _djzt;
        public string djzt
        {
            get { return _djzt; }
            set { _djzt = value; }
        }
        private string _dwbm;
        public string dwbm
        {
            get { return _dwbm; }
            set { _dwbm = value; }
        }
        private string _hbbm;
        public string hbbm
        {
            get { return _hbbm; }
            set { _hbbm = value; }
        }
        private string _lrr;
        public string lrr
        {
            get { return _lrr; }
            set { _lrr = value; }
        }
        private string _pageNow;
        /// <summary>
        /// The property is named page_now while its field is _pageNow, so code that matches members
        /// by name sees the underscore form.
        /// </summary>
        public string page_now
        {
            get { return _pageNow; }
            set { _pageNow = value; }
        }
        private string _pageSize;
        public string page_size
        {
            get { return _pageSize; }
            set { _pageSize = value; }
        }
        private string _shr;
        public string shr
        {
            get { return _shr; }
            set { _shr = value; }
        }
        private string _wldx;
        public string wldx
        {
            get { return _wldx; }
            set { _wldx = value; }
        }
        private string _ywybm;
        public string ywybm
        {
            get { return _ywybm; }
            set { _ywybm = value; }
        }
    }

    /// <summary>
    /// status, errorcode and errormsg are independent strings; nothing ties a status value to
    /// whether the error fields are set.
    /// </summary>
    public class U8CReturn
    {
        private string _status;
        public string status
        {
            get { return _status; }
            set { _status = value; }
        }
        private string _data;
        /// <summary>
        /// data is a plain string, so any structured content it carries is not parsed or checked
        /// here.
        /// </summary>
        public string data
        {
            get { return _data; }
            set { _data = value; }
        }
        private string _taskNumber;
        public string taskNumber
        {
            get { return _taskNumber; }
            set { _taskNumber = value; }
        }
        private string _errorcode;
        public string errorcode
        {
            get { return _errorcode; }
            set { _errorcode = value; }
        }
        private string _errormsg;
        public string errormsg
        {
            get { return _errormsg; }
            set { _errormsg = value; }
        }
    }
}
