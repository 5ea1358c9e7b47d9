/*
 * Holds one news item attached to a project through ProjectID, carrying ProductName alongside. Its
 * other fields are the same title, text, ordering, status, view and audit fields as NewsInfo.
 * Every field except Details has an initializer, so a new object has empty strings, zeros, Status
 * AUDIT and creation-time dates.
 */
using System;

namespace Zalbevo.Model
{
    [Serializable]
    public class ProjectNewsInfo
    {
        #region Model
        /// <summary>
        /// _details has no initializer, so Details is null on a new object while every other string
        /// field starts as "". Code that reads Details must allow for null.
        /// </summary>
        private string _details;
        private int _newsid = 0;
        /// <summary>
        /// ProjectID is an int link to the project and ProductName is a separate string, so this
        /// class does not keep the two in step.
        /// </summary>
        private int _projectid = 0;
        private string _ProductName = "";
        /// <summary>
        /// ClassID is held as an int ID and defaults to 0.
        /// </summary>
        private int _classid = 0;
        private string _title = "";
        private string _title2 = "";
        private string _images = "";
        private string _author = "";
        private string _source = "";
        private string _summary = "";
        /// <summary>
        /// OrderID is a float, so ordering values can be fractional; for example, 0.5 sorts before
        /// 1.
        /// </summary>
        private float _orderid = 0;
        /// <summary>
        /// Items start as AUDIT until another StatusType value is assigned.
        /// </summary>
        private StatusType _status = StatusType.AUDIT;
        private int _veiws = 0;
        private string _recommend = "";
        /// <summary>
        /// The three timestamps read DateTime.Now for each instance, so they hold the local
        /// creation time until set.
        /// </summary>
        private DateTime _publishtime = DateTime.Now;
        /// <summary>
        /// User IDs are int here, as in NewsInfo, not long as in ProductInfo.
        /// </summary>
        private int _createuserid = 0;
        private DateTime _createdate = DateTime.Now;
        private int _updateuserid = 0;
        private DateTime _updatedate = DateTime.Now;
        public int NewsID
        {
            set { _newsid = value; }
            get { return _newsid; }
        }
        /// <summary>
        /// 楼盘ID
        /// </summary>
        public int ProjectID
        {
            set { _projectid = value; }
            get { return _projectid; }
        }
        public string ProductName
        {
            set { _ProductName = value; }
            get { return _ProductName; }
        }
        /// <summary>
        /// 分栏名称
        /// </summary>
        public int ClassID
        {
            set { _classid = value; }
            get { return _classid; }
        }
        /// <summary>
        /// 标题
        /// </summary>
        public string Title
        {
            set { _title = value; }
            get { return _title; }
        }
        /// <summary>
        /// 副标题
        /// </summary>
        public string Title2
        {
            set { _title2 = value; }
            get { return _title2; }
        }
        public string Images
        {
            set { _images = value; }
            get { return _images; }
        }
        /// <summary>
        /// 作者
        /// </summary>
        public string Author
        {
            set { _author = value; }
            get { return _author; }
        }
        /// <summary>
        /// 来源
        /// </summary>
        public string Source
        {
            set { _source = value; }
            get { return _source; }
        }
        /// <summary>
        /// 摘要
        /// </summary>
        public string Summary
        {
            set { _summary = value; }
            get { return _summary; }
        }
        public string Details
        {
            // Assigning null keeps Details null; nothing here converts it to an empty string.
            set { _details = value; }
            get { return _details; }
        }
        /// <summary>
        /// 排序值
        /// </summary>
        public float OrderID
        {
            set { _orderid = value; }
            get { return _orderid; }
        }
        /// <summary>
        /// AUDIT           等待审核
        /// REVIEW          完成审核
        /// FLOWED          流程终止
        /// APPROVED        批准新闻
        /// DELETED         删除新闻
        /// UNAPPROVED      拒绝新
        /// </summary>
        public StatusType Status
        {
            set { _status = value; }
            get { return _status; }
        }
        /// <summary>
        /// 浏览数
        /// </summary>
        public int Veiws
        {
            // Veiws starts at 0 and changes only when assigned.
            set { _veiws = value; }
            get { return _veiws; }
        }
        /// <summary>
        /// 是否推荐
        /// </summary>
        public string Recommend
        {
            // Recommend is text, so the flag is whatever string is stored, and it is empty by
            // default.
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
        /// 创建人ID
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
        /// 更新人
        /// </summary>
        public int UpdateUserID
        {
            set { _updateuserid = value; }
            get { return _updateuserid; }
        }
        /// <summary>
        /// 更新时间
        /// </summary>
        public DateTime UpdateDate
        {
            set { _updatedate = value; }
            get { return _updatedate; }
        }
        #endregion
    }
}
