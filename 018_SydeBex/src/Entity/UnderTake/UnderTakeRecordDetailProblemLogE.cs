/*
 * Records one operation on a problem: who acted and when, the remark and attachment, the operation
 * type and the status at that moment. This type is the element type of LogList in
 * UnderTakeRecordDetailProblemE and points back through ProblemID, though nothing here enforces
 * that link.
 */
namespace SydeBex.Entity.UnderTake
{
    /// <summary>
    /// 承接查验问题操作日志 - 实体类
    /// </summary>
    public class UnderTakeRecordDetailProblemLogE
    {
        private long _ID;
        /// <summary>
        /// 编码
        /// </summary>
        public long ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        private long _ProblemID;
        /// <summary>
        /// 承接查验详情问题ID
        /// </summary>
        public long ProblemID
        {
            get { return _ProblemID; }
            set { _ProblemID = value; }
        }

        private long _OpUserID;
        /// <summary>
        /// 操作人
        /// </summary>
        public long OpUserID
        {
            get { return _OpUserID; }
            set { _OpUserID = value; }
        }

        /// <summary>
        /// Stored beside OpUserID rather than looked up from it, so the two can disagree if only
        /// one of them is set.
        /// </summary>
        private string _OpUserName;
        /// <summary>
        /// 操作人
        /// </summary>
        public string OpUserName
        {
            get { return _OpUserName; }
            set { _OpUserName = value; }
        }

        private string _OpDate;
        /// <summary>
        /// 操作时间
        /// </summary>
        public string OpDate
        {
            get { return _OpDate; }
            set { _OpDate = value; }
        }

        private string _OpRemark;
        /// <summary>
        /// 操作备注
        /// </summary>
        public string OpRemark
        {
            get { return _OpRemark; }
            set { _OpRemark = value; }
        }

        private long _OpFileID;
        /// <summary>
        /// 操作附件
        /// </summary>
        public long OpFileID
        {
            get { return _OpFileID; }
            set { _OpFileID = value; }
        }

        /// <summary>
        /// A long code with no validation, so any value outside the ones listed is stored as given.
        /// </summary>
        private long _OpType;
        /// <summary>
        /// 操作类型 1-撤销 2-驳回 3-挂单 4-报单 5-恢复
        /// </summary>
        public long OpType
        {
            get { return _OpType; }
            set { _OpType = value; }
        }

        /// <summary>
        /// A long here, while ProblemStatus on the problem class is int, so copying this value into
        /// ProblemStatus needs an explicit cast.
        /// </summary>
        private long _OpStatus;
        /// <summary>
        /// 操作时状态
        /// </summary>
        public long OpStatus
        {
            get { return _OpStatus; }
            set { _OpStatus = value; }
        }
    }
}
