namespace SydeBex.Entity.WyglBuild
{
    /// <summary>
    /// 维修工单管理 - 工单内容列表 - 进度保存实体
    /// </summary>
    public class MaintainPlanItemE_Save
    {

        private long _id;
        /// <summary>
        /// 编号
        /// </summary>
        public long ID
        {
            get { return _id; }
            set { _id = value; }
        }

        /// <summary>
        /// Stored as an int flag rather than a bool, so callers pass a numeric completion value.
        /// </summary>
        private int _isChecked;
        /// <summary>
        /// 是否完成
        /// </summary>
        public int IsChecked
        {
            get { return _isChecked; }
            set { _isChecked = value; }
        }

        private long _projectCompletor;
        /// <summary>
        /// 完成人ID
        /// </summary>
        public long ProjectCompletor
        {
            get { return _projectCompletor; }
            set { _projectCompletor = value; }
        }

        /// <summary>
        /// Kept as text in the form yyyy-mm-dd hh:mm:ss rather than as a DateTime, so the format is
        /// not checked here.
        /// </summary>
        private string _projectCompletTime;
        /// <summary>
        /// 完成时间 yyyy-mm-dd hh:mm:ss
        /// </summary>
        public string ProjectCompletTime
        {
            get { return _projectCompletTime; }
            set { _projectCompletTime = value; }
        }


    }   // end class
}	// end namespace
