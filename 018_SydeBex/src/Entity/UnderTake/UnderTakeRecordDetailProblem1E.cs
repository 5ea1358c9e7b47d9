/*
 * Holds one rectification entry for a record detail's problem: who rectified it, when, with what
 * remark and file. It also carries display fields such as check position, problem title and
 * status. Values pass straight through the setters with no checks, so callers must supply IDs and
 * text that agree. UnderTakeRecordDetailProblem2E has the same shape for review entries.
 */
namespace SydeBex.Entity.UnderTake
{
    public class UnderTakeRecordDetailProblem1E
    {
        #region Model
        private long _id;
        /// <summary>
        /// Links this entry to a record detail by its long ID; it is 0 when never set.
        /// </summary>
        private long _recorddetailid;
        private long _rectificationuserid;
        /// <summary>
        /// The date is kept as a string, not a DateTime, so no parsing or format check happens
        /// here; the format is whatever the caller stores.
        /// </summary>
        private string _rectificationdate;
        private string _rectificationremark;
        private long _rectificationfileid;
        public long ID
        {
            set { _id = value; }
            get { return _id; }
        }
        public long RecordDetailID
        {
            set { _recorddetailid = value; }
            get { return _recorddetailid; }
        }
        public long RectificationUserID
        {
            set { _rectificationuserid = value; }
            get { return _rectificationuserid; }
        }
        public string RectificationDate
        {
            set { _rectificationdate = value; }
            get { return _rectificationdate; }
        }
        public string RectificationRemark
        {
            set { _rectificationremark = value; }
            get { return _rectificationremark; }
        }
        public long RectificationFileID
        {
            set { _rectificationfileid = value; }
            get { return _rectificationfileid; }
        }

        private string _checkposition;
        private string _problemtitle;
        /// <summary>
        /// Numeric status code; ProblemStatusText holds its display text separately, and nothing
        /// here keeps the two in step.
        /// </summary>
        private int _problemstatus;
        private string _RectificationUserName;
        private string _ProblemStatusText;

       

        /// <summary>
        /// 检查表扣分项名称
        /// </summary>
        public string CheckPosition
        {
            set { _checkposition = value; }
            get { return _checkposition; }
        }
        public string ProblemTitle
        {
            set { _problemtitle = value; }
            get { return _problemtitle; }
        }
        public int ProblemStatus
        {
            set { _problemstatus = value; }
            get { return _problemstatus; }
        }
        /// <summary>
        /// 整改人名称
        /// </summary>
        public string RectificationUserName
        {
            set { _RectificationUserName = value; }
            get { return _RectificationUserName; }
        }
        /// <summary>
        /// 问题状态
        /// </summary>
        public string ProblemStatusText
        {
            set { _ProblemStatusText = value; }
            get { return _ProblemStatusText; }
        }
        #endregion Model
    }
}
