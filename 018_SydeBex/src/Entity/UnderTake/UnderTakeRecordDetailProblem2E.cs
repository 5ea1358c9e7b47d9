/*
 * Holds one review entry for a record detail's problem: reviewer ID and name, review date, remark
 * and file ID, alongside check position, problem title and status. The setters store values
 * unchanged. The shape parallels UnderTakeRecordDetailProblem1E, with review fields in place of
 * rectification ones.
 */
namespace SydeBex.Entity.UnderTake
{
    public class UnderTakeRecordDetailProblem2E
    {
        #region Model
        private long _id;
        private long _recorddetailid;
        private long _reviewuserid;
        /// <summary>
        /// Kept as a string rather than a DateTime; this class neither parses nor validates it.
        /// </summary>
        private string _reviewdate;
        private string _reviewremark;
        /// <summary>
        /// Long file reference; 0 is both the default and what an entry with no file set reports.
        /// </summary>
        private long _reviewfileid;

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
        public long ReviewUserID
        {
            set { _reviewuserid = value; }
            get { return _reviewuserid; }
        }
        public string ReviewDate
        {
            set { _reviewdate = value; }
            get { return _reviewdate; }
        }
        public string ReviewRemark
        {
            set { _reviewremark = value; }
            get { return _reviewremark; }
        }
        public long ReviewFileID
        {
            set { _reviewfileid = value; }
            get { return _reviewfileid; }
        }

        private string _checkposition;
        private string _problemtitle;
        private int _problemstatus;
        /// <summary>
        /// Display name beside ReviewUserID; the class does not derive one from the other, so the
        /// caller must fill both.
        /// </summary>
        private string _ReviewUserName;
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
        /// 复查人名称
        /// </summary>
        public string ReviewUserName
        {
            set { _ReviewUserName = value; }
            get { return _ReviewUserName; }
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
