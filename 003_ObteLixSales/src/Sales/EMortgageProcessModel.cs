/*
 * Holds the data of one electronic mortgage process for a contract as plain get/set properties
 * over private backing fields, with no validation or logic. Each attached document is kept as two
 * strings, a file value and a matching Name value, and the class never ties the two together, so
 * whatever fills the model must set both. The numeric status fields are plain ints whose meanings
 * come from the code that reads and writes them.
 */
namespace ObteLix.Sales.Sales
{
    public class EMortgageProcessModel
    {
        /// <summary>
        /// The contract is identified twice, by this numeric ID and by the string cno, and nothing
        /// here checks that both refer to the same contract.
        /// </summary>
        private long _ContractID;
        /// <summary>
        /// 合同ID
        /// </summary>
        public long ContractID
        {
            get { return _ContractID; }
            set { _ContractID = value; }
        }

        private string _cno;
        /// <summary>
        /// 合同编号
        /// </summary>
        public string cno
        {
            get { return _cno; }
            set { _cno = value; }
        }

        /// <summary>
        /// Like filestatus and loanstatus, this int starts at 0 when never assigned, so a reader
        /// cannot tell an unset value from an explicit 0.
        /// </summary>
        private int _result;
        public int result
        {
            get { return _result; }
            set { _result = value; }
        }
        /// <summary>
        /// All string fields start as null rather than an empty string, so a reader must handle
        /// null for any document that was never set.
        /// </summary>
        private string _borfile;
        /// <summary>
        /// 借款人签字照
        /// </summary>
        public string borfile
        {
            get { return _borfile; }
            set { _borfile = value; }
        }
        private string _borfileName;
        /// <summary>
        /// 借款人签字照
        /// </summary>
        public string borfileName
        {
            get { return _borfileName; }
            set { _borfileName = value; }
        }
        private string _selfile;
        /// <summary>
        /// 出售人签字照
        /// </summary>
        public string selfile
        {
            get { return _selfile; }
            set { _selfile = value; }
        }
        private string _selfileName;
        /// <summary>
        /// 出售人签字照
        /// </summary>
        public string selfileName
        {
            get { return _selfileName; }
            set { _selfileName = value; }
        }
        private string _housefile;
        /// <summary>
        /// 房屋出售人签字照
        /// </summary>
        public string housefile
        {
            get { return _housefile; }
            set { _housefile = value; }
        }
        private string _housefileName;
        /// <summary>
        /// 房屋出售人签字照
        /// </summary>
        public string housefileName
        {
            get { return _housefileName; }
            set { _housefileName = value; }
        }
        private string _loanfile;
        /// <summary>
        /// 贷款申请表
        /// </summary>
        public string loanfile
        {
            get { return _loanfile; }
            set { _loanfile = value; }
        }
        private string _loanfileName;
        /// <summary>
        /// 贷款申请表
        /// </summary>
        public string loanfileName
        {
            get { return _loanfileName; }
            set { _loanfileName = value; }
        }
        private string _resfile;
        /// <summary>
        /// 授权查询及个人信用报告附件
        /// </summary>
        public string resfile
        {
            get { return _resfile; }
            set { _resfile = value; }
        }
        private string _resfileName;
        /// <summary>
        /// 授权查询及个人信用报告附件
        /// </summary>
        public string resfileName
        {
            get { return _resfileName; }
            set { _resfileName = value; }
        }
        /// <summary>
        /// This single value stands for every upload, but nothing here updates it when a file
        /// property changes, so the caller must keep it in step with the individual documents.
        /// </summary>
        private int _filestatus;
        /// <summary>
        /// 所有文件上传状态
        /// </summary>
        public int filestatus
        {
            get { return _filestatus; }
            set { _filestatus = value; }
        }

        private int _loanstatus;
        public int loanstatus
        {
            get { return _loanstatus; }
            set { _loanstatus = value; }
        }
        /// <summary>
        /// Follows the same file and Name pairing as the other documents, with loanrecordName
        /// beside it.
        /// </summary>
        private string _loanrecord;
        /// <summary>
        /// 抵押贷款情况
        /// </summary>
        public string loanrecord
        {
            get { return _loanrecord; }
            set { _loanrecord = value; }
        }

        private string _loanrecordName;
        /// <summary>
        /// 抵押贷款情况
        /// </summary>
        public string loanrecordName
        {
            get { return _loanrecordName; }
            set { _loanrecordName = value; }
        }
    }
}
