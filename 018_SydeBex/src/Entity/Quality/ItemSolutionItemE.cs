/*
 * Links a handling method to a check item, with the same shape as ItemProblemListE but naming a
 * solution instead of a problem and carrying no check content id.
 */
namespace SydeBex.Entity.Quality
{
    public class ItemSolutionItemE
    {
        /// <summary>
        /// ID
        /// </summary>
        private long _ID;

        /// <summary>
        /// ID is the link record's own key; SolutionID identifies the handling method.
        /// </summary>
        public long ID
        {
            get { return _ID; }
            set { _ID = value; }
        }
        /// <summary>
        /// 处理方式ID
        /// </summary>
        private long _SolutionID;

        public long SolutionID
        {
            get { return _SolutionID; }
            set { _SolutionID = value; }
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
        /// OrderID is a plain stored position; no sorting happens here.
        /// </summary>
        public int OrderID
        {
            get { return _OrderID; }
            set { _OrderID = value; }
        }
        /// <summary>
        /// 处理方式名称
        /// </summary>
        private string _SolutionName;

        public string SolutionName
        {
            get { return _SolutionName; }
            set { _SolutionName = value; }
        }

        /// <summary>
        /// 任务ID--新增 用来关联到 检查项和检查点的可用性
        /// </summary>
        private long _TaskID;

        /// <summary>
        /// TaskID defaults to 0.
        /// </summary>
        public long TaskID
        {
            get { return _TaskID; }
            set { _TaskID = value; }
        }
    }
}
