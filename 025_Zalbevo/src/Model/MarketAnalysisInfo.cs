/*
 * Holds one market analysis article: titles, semicolon-separated image and file lists, change
 * status, ordering, publication state, view counters and audit fields. Each property is a get/set
 * over a field with a non-null default. A static parser turns stored text into ChangeStatusType
 * and falls back to UNTREATED, which is also the value a new instance starts with. Nothing in the
 * class updates the view counters; they hold whatever the caller assigns.
 */
using System;

namespace Zalbevo.Model
{
    /// <summary>
    /// 实体类 MarketAnalysisInfo 。(属性说明自动提取数据库字段的描述信息)
    /// </summary>
    [Serializable]
    public class MarketAnalysisInfo
    {
        public MarketAnalysisInfo()
        { }
        #region Model
        private int _analyid = 0;
        private string _analycode = "";
        private string _typeid = "";
        private string _title = "";
        private string _title2 = "";
        /// <summary>
        /// A semicolon-separated list such as "a.jpg;b.jpg", stored as one string and never split
        /// here.
        /// </summary>
        private string _images = "";
        private string _author = "";
        private string _source = "";
        private string _summary = "";
        /// <summary>
        /// Semicolon-separated file references. The property's comment says the first entry is
        /// opened by default, so reordering the list changes which file opens.
        /// </summary>
        private string _filepath = "";
        private string _flashpath = "";
        /// <summary>
        /// New articles start UNTREATED, the same value StringToChangeStatusType returns for null
        /// or unknown text.
        /// </summary>
        private ChangeStatusType _changestatus = ChangeStatusType.UNTREATED;
        /// <summary>
        /// A float order allows fractional positions between two existing values.
        /// </summary>
        private float _orderid = 0;
        /// <summary>
        /// New articles start in the AUDIT state.
        /// </summary>
        private StatusType _status = StatusType.AUDIT;
        /// <summary>
        /// Read count and reading-user count are separate counters, both starting at 0. Nothing
        /// here keeps them consistent with each other.
        /// </summary>
        private int _veiws = 0;
        private int _veiwusers = 0;
        private string _recommend = "";
        private DateTime _publishtime = DateTime.Now;
        private int _createuserid = 0;
        private DateTime _createdate = DateTime.Now;
        /// <summary>
        /// Per the UpdateUserID comment, 0 marks a change made by the user and a positive ID marks
        /// one made by staff. The default 0 therefore counts as a user change until it is set.
        /// </summary>
        private int _updateuserid = 0;
        private DateTime _updatedate = DateTime.Now;
        /// <summary>
        /// 表记录唯一标识
        /// </summary>
        public int AnalyID
        {
            set { _analyid = value; }
            get { return _analyid; }
        }
        /// <summary>
        /// 文章编码
        /// </summary>
        public string AnalyCode
        {
            set { _analycode = value; }
            get { return _analycode; }
        }
        /// <summary>
        /// 文章类别
        /// </summary>
        public string TypeID
        {
            set { _typeid = value; }
            get { return _typeid; }
        }
        /// <summary>
        /// 文章标题
        /// </summary>
        public string Title
        {
            set { _title = value; }
            get { return _title; }
        }
        /// <summary>
        /// 文章副标题
        /// </summary>
        public string Title2
        {
            set { _title2 = value; }
            get { return _title2; }
        }
        /// <summary>
        /// 文章图片（多个图片，分隔），格式<图片1>;<图片2>;<图片3>，分隔符“;”
        /// </summary>
        public string Images
        {
            set { _images = value; }
            get { return _images; }
        }
        /// <summary>
        /// 文章作者
        /// </summary>
        public string Author
        {
            set { _author = value; }
            get { return _author; }
        }
        /// <summary>
        /// 文章来源
        /// </summary>
        public string Source
        {
            set { _source = value; }
            get { return _source; }
        }
        /// <summary>
        /// 文章简介
        /// </summary>
        public string Summary
        {
            set { _summary = value; }
            get { return _summary; }
        }
        /// <summary>
        /// 文章相关文件（多个文件索引\）分隔，分隔符“;”,如果为多个索引，第一个文件作为默认的打开
        /// </summary>
        public string FilePath
        {
            set { _filepath = value; }
            get { return _filepath; }
        }
        /// <summary>
        /// 文章相关flash文件名
        /// </summary>
        public string FlashPath
        {
            set { _flashpath = value; }
            get { return _flashpath; }
        }
        /// <summary>
        /// 文章变更状态
        /// </summary>
        public ChangeStatusType ChangeStatus
        {
            set { _changestatus = value; }
            get { return _changestatus; }
        }
        /// <summary>
        /// 文章排序
        /// </summary>
        public float OrderID
        {
            set { _orderid = value; }
            get { return _orderid; }
        }
        /// <summary>
        /// 数据状态1，正常，0无效，-2未审核
        /// </summary>
        public StatusType Status
        {
            set { _status = value; }
            get { return _status; }
        }
        /// <summary>
        /// 文章阅读数量
        /// </summary>
        public int Veiws
        {
            set { _veiws = value; }
            get { return _veiws; }
        }
        /// <summary>
        /// 文章阅读用户数器
        /// </summary>
        public int VeiwUsers
        {
            set { _veiwusers = value; }
            get { return _veiwusers; }
        }
        /// <summary>
        /// 推荐项目
        /// </summary>
        public string Recommend
        {
            set { _recommend = value; }
            get { return _recommend; }
        }
        /// <summary>
        /// 发布时间
        /// </summary>
        public DateTime PublishTime
        {
            set { _publishtime = value; }
            get { return _publishtime; }
        }
        /// <summary>
        /// 创建人编号
        /// </summary>
        public int CreateUserID
        {
            set { _createuserid = value; }
            get { return _createuserid; }
        }
        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime CreateDate
        {
            set { _createdate = value; }
            get { return _createdate; }
        }
        /// <summary>
        /// 修改人编号 如果为0：表示用户交易，大于0是客服操作
        /// </summary>
        public int UpdateUserID
        {
            set { _updateuserid = value; }
            get { return _updateuserid; }
        }
        /// <summary>
        /// 修改时间
        /// </summary>
        public DateTime UpdateDate
        {
            set { _updatedate = value; }
            get { return _updatedate; }
        }
        #endregion Model

        /// <summary>
        /// Trims and upper-cases the value before matching, so " processing " gives PROCESSING.
        /// Null returns UNTREATED at once. Any text other than the three names falls to the default
        /// case, also UNTREATED, so a misspelled code cannot be told apart from an untreated
        /// article.
        /// </summary>
        public static ChangeStatusType StringToChangeStatusType(Object obj)
        {
            // Checked first because calling ToString on null would throw.
            if (obj == null) return ChangeStatusType.UNTREATED;
            string val = obj.ToString().Trim().ToUpper();

            ChangeStatusType type = ChangeStatusType.UNTREATED;
            switch (val)
            {
                case "UNTREATED":
                    type = ChangeStatusType.UNTREATED;
                    break;
                case "PROCESSING":
                    type = ChangeStatusType.PROCESSING;
                    break;
                case "DISPOSED":
                    type = ChangeStatusType.DISPOSED;
                    break;
                default:
                    type = ChangeStatusType.UNTREATED;
                    break;
            }
            return type;
        }
    }
}
