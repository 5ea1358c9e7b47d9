/*
 * Holds one piece of check content for a check item as a plain data carrier. Each property reads
 * and writes its own backing field with no validation, so long and decimal members start at 0 and
 * string members at null until set.
 */
namespace SydeBex.Entity.Quality
{
    /// <summary>
    /// ItemID ties the content to its check item and CheckContentID identifies the content itself;
    /// ItemProblemListE carries the same ItemID and CheckContentID pair.
    /// </summary>
    public class CheckContentListE
    {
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
        /// 检查内容ID
        /// </summary>
        private long _CheckContentID;

        public long CheckContentID
        {
            get { return _CheckContentID; }
            set { _CheckContentID = value; }
        }
        /// <summary>
        /// 检查内容
        /// </summary>
        private string _CheckContent;

        public string CheckContent
        {
            get { return _CheckContent; }
            set { _CheckContent = value; }
        }
        /// <summary>
        /// 实施检查方法
        /// </summary>
        private string _CheckMethod;

        public string CheckMethod
        {
            get { return _CheckMethod; }
            set { _CheckMethod = value; }
        }
        /// <summary>
        /// 具体检查方法
        /// </summary>
        private string _CheckMethodDetail;

        public string CheckMethodDetail
        {
            get { return _CheckMethodDetail; }
            set { _CheckMethodDetail = value; }
        }
        /// <summary>
        /// 得分
        /// </summary>
        private decimal _ItemScore;

        /// <summary>
        /// ItemScore is a decimal stored exactly as given; no range, rounding or default score is
        /// applied here.
        /// </summary>
        public decimal ItemScore
        {
            get { return _ItemScore; }
            set { _ItemScore = value; }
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
        /// 是否必检
        /// </summary>
        private int _IsMustItem;

        /// <summary>
        /// IsMustItem is held as an int rather than a bool, so any integer can be stored; nothing
        /// here limits it to two values.
        /// </summary>
        public int IsMustItem
        {
            get { return _IsMustItem; }
            set { _IsMustItem = value; }
        }

        /// <summary>
        /// 检查内容图片文件ID
        /// </summary>
        private long _ItemFileID;

        /// <summary>
        /// ItemFileID stays 0 when no file id has been assigned.
        /// </summary>
        public long ItemFileID
        {
            get { return _ItemFileID; }
            set { _ItemFileID = value; }
        }
    }
}
