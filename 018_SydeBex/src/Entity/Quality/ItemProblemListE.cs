/*
 * Links a problem to a check item, with the problem's name, a sort position, a task id and a check
 * content id, as one row in a list of problems for that item.
 */
namespace SydeBex.Entity.Quality
{
    public class ItemProblemListE
    {
        /// <summary>
        /// ID
        /// </summary>
        private long _ID;

        /// <summary>
        /// ID is this link record's own key and is separate from ProblemID, which identifies the
        /// problem itself.
        /// </summary>
        public long ID
        {
            get { return _ID; }
            set { _ID = value; }
        }
        /// <summary>
        /// 问题ID
        /// </summary>
        private long _ProblemID;

        public long ProblemID
        {
            get { return _ProblemID; }
            set { _ProblemID = value; }
        }
        /// <summary>
        /// 检查项ID
        /// </summary>
        private long _ItemID;

        public long ItemID
        {
            get { return _ItemID; }
            set { _ItemID = value; }
        }
        /// <summary>
        /// 排序
        /// </summary>
        private int _OrderID;

        /// <summary>
        /// OrderID is stored as given; this class does not sort by it.
        /// </summary>
        public int OrderID
        {
            get { return _OrderID; }
            set { _OrderID = value; }
        }
        /// <summary>
        /// 问题名称
        /// </summary>
        private string _ProblemName;

        public string ProblemName
        {
            get { return _ProblemName; }
            set { _ProblemName = value; }
        }
        /// <summary>
        /// 任务ID--新增 用来关联到 检查项和检查点的可用性
        /// </summary>
        private long _TaskID;

        public long TaskID
        {
            get { return _TaskID; }
            set { _TaskID = value; }
        }

        /// <summary>
        /// 检查内容ID
        /// </summary>
        private long _CheckContentID;

        /// <summary>
        /// CheckContentID has the same name and type as the property on CheckContentListE and stays
        /// 0 when unset.
        /// </summary>
        public long CheckContentID
        {
            get { return _CheckContentID; }
            set { _CheckContentID = value; }
        }
    }
}
