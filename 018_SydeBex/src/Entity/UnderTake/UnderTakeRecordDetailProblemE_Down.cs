/*
 * Carries one problem as supplied for display and pairs each code with a ready-made name:
 * PositionID with PositionName, SeverityStatus with SeverityStatusText, and RectificationUserID
 * with RectificationUserName. Each pair is two independent fields, so the class neither looks up
 * the names nor keeps them in step with the codes. Apart from ID and the three names, every field
 * matches one in UnderTakeRecordDetailE_Save_Problem by name and type, which allows a direct
 * field-by-field copy between the two.
 */
namespace SydeBex.Entity.UnderTake
{
    /// <summary>
    /// 承接查验详情问题 - 实体类 - 用于提供下项数据 - 无ID,不可增删改查
    /// </summary>
    public class UnderTakeRecordDetailProblemE_Down
    {
        /// <summary>
        /// Stays 0 unless assigned, so the class offers no way to tell a new problem from one whose
        /// ID is 0.
        /// </summary>
        private long _ID;
        /// <summary>
        /// 编码（不提供增删改）
        /// </summary>
        public long ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        private long _DetailID;
        /// <summary>
        /// 对应来源
        /// </summary>
        public long DetailID
        {
            get { return _DetailID; }
            set { _DetailID = value; }
        }

        private string _CheckPosition;
        /// <summary>
        /// 检查位置
        /// </summary>
        public string CheckPosition
        {
            get { return _CheckPosition; }
            set { _CheckPosition = value; }
        }

        private int _PositionID;
        /// <summary>
        /// 位置类型
        /// </summary>
        public int PositionID
        {
            get { return _PositionID; }
            set { _PositionID = value; }
        }
        private string _PositionName;
        /// <summary>
        /// 位置名称
        /// </summary>
        public string PositionName
        {
            get { return _PositionName; }
            set { _PositionName = value; }
        }

        private int _SeverityStatus;
        /// <summary>
        /// 问题类型
        /// </summary>
        public int SeverityStatus
        {
            get { return _SeverityStatus; }
            set { _SeverityStatus = value; }
        }
        private string _SeverityStatusText;
        /// <summary>
        /// 问题类型名称
        /// </summary>
        public string SeverityStatusText
        {
            get { return _SeverityStatusText; }
            set { _SeverityStatusText = value; }
        }

        private string _ProblemDescribe;
        /// <summary>
        /// 问题描述
        /// </summary>
        public string ProblemDescribe
        {
            get { return _ProblemDescribe; }
            set { _ProblemDescribe = value; }
        }

        /// <summary>
        /// A string, so the limit is kept as text in whatever form the source used, with no unit or
        /// range check here.
        /// </summary>
        private string _ReviseLimit;
        /// <summary>
        /// 整改限时
        /// </summary>
        public string ReviseLimit
        {
            get { return _ReviseLimit; }
            set { _ReviseLimit = value; }
        }

        private string _ProblemAdvise;
        /// <summary>
        /// 问题建议
        /// </summary>
        public string ProblemAdvise
        {
            get { return _ProblemAdvise; }
            set { _ProblemAdvise = value; }
        }

        private long _ProblemFileID;
        /// <summary>
        /// 关联查验照片
        /// </summary>
        public long ProblemFileID
        {
            get { return _ProblemFileID; }
            set { _ProblemFileID = value; }
        }

        /// <summary>
        /// The save class documents -1 for "no user", but here a new instance carries 0, and the
        /// class treats neither value specially.
        /// </summary>
        private long _RectificationUserID;
        /// <summary>
        /// 整改责任人
        /// </summary>
        public long RectificationUserID
        {
            get { return _RectificationUserID; }
            set { _RectificationUserID = value; }
        }
        private string _RectificationUserName;
        /// <summary>
        /// 整改责任人名称
        /// </summary>
        public string RectificationUserName
        {
            get { return _RectificationUserName; }
            set { _RectificationUserName = value; }
        }
    }
}
